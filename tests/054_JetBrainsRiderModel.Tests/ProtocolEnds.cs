using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Rd;
using JetBrains.Rd.Impl;
using NUnit.Framework;

namespace JetBrains.Rider.Model.Tests
{
  /// <summary>
  /// The two processes of the IDE, as the hosts connect them: the frontend listens on a port of this machine, the
  /// backend connects to it, and each side has its own protocol over the connection.
  /// </summary>
  public sealed class ProtocolEnds : IDisposable
  {
    public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();

    public ProtocolEnds()
    {
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      var accepted = listener.AcceptSocketAsync();
      var backendWire = SocketWire.Connect(Lifetime, ((IPEndPoint) listener.LocalEndpoint).Port);
      Assert.That(accepted.Wait(Timeout), Is.True, "the backend did not connect");
      listener.Stop();
      Frontend = new Protocol(new Serializers(), new Identities(true), new SocketWire(Lifetime, accepted.Result));
      Backend = new Protocol(new Serializers(), new Identities(false), backendWire);
    }

    public Lifetime Lifetime => myLifetime.Lifetime;

    public IProtocol Frontend { get; }

    public IProtocol Backend { get; }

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
