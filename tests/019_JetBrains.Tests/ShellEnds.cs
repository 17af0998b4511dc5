using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.VisualStudio.Protocol.Marshallers.ProjectModel;
using JetBrains.ProjectModel.Properties;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Rd;
using JetBrains.Rd.Impl;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  /// <summary>
  /// The editor's two processes as their hosts connect them: the frontend (the IDE's side) listens on a port of this
  /// machine, the backend connects to it, and each side makes its protocol shell over its end of the connection, with
  /// the project model's marshallers.
  /// </summary>
  public sealed class ShellEnds : IDisposable
  {
    public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();

    public ShellEnds()
    {
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      var accepted = listener.AcceptSocketAsync();
      var backendWire = SocketWire.Connect(Lifetime, ((IPEndPoint) listener.LocalEndpoint).Port);
      Assert.That(accepted.Wait(Timeout), Is.True, "the backend did not connect");
      listener.Stop();
      Frontend = new RdShell(new Protocol(new Serializers(), new Identities(true), new SocketWire(Lifetime, accepted.Result)), Configurators);
      Backend = new RdShell(new Protocol(new Serializers(), new Identities(false), backendWire), Configurators);
    }

    /// <summary>What both hosts configure their serializers with: the project model's descriptors and properties.</summary>
    private static IRdConfigurator[] Configurators =>
      new IRdConfigurator[] {new RdProjectModelMarshallers(new ProjectPropertiesFactory(), new ProjectFilePropertiesFactory())};

    public Lifetime Lifetime => myLifetime.Lifetime;

    public RdShell Frontend { get; }

    public RdShell Backend { get; }

    public static void WaitFor(Func<bool> condition, string message)
    {
      var watch = Stopwatch.StartNew();
      while (!condition())
      {
        Assert.That(watch.Elapsed, Is.LessThan(Timeout), message);
        Thread.Sleep(20);
      }
    }

    public void Dispose() => myLifetime.Terminate();
  }
}
