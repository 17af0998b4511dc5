using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Application.ExceptionReport;
using JetBrains.Application.PerformanceTracking;
using JetBrains.Application.Hosting;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.Test.Integration.FrameworkCommon.Server;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace JetBrains.IntegrationTestsServer.Tests
{
  /// <summary>The product started in the in-test server's mode serves the tests that a client sends it.</summary>
  [TestFixture]
  public class IntegrationTestsServerTests
  {
    /// <summary>The IDE's hooks and main window, which the host hands in; the window is none of Windows Forms.</summary>
    private sealed class Host : IWindowsHookManager, IMainWindow
    {
      public IWin32Window GetPrimaryWindow() => new NativeWindow();
    }

    [Test]
    public void TheServerModeSwitchActivatesTheServersZone()
    {
      Assert.That(new InTestServerZoneActivator(new HostCommandLine(FileSystemPath.Parse("/"), new[] {"/IntegrationTestsServerMode"})).ActivatorEnabled());
      Assert.That(new InTestServerZoneActivator(new HostCommandLine(FileSystemPath.Parse("/"), new[] {"/Other"})).ActivatorEnabled(), Is.False);
      Assert.That(new InTestServerZoneActivator(null).ActivatorEnabled(), Is.False);
    }

    [Test]
    public void ATestSentToTheServerRunsThereAndReportsItsResultAndOnlyItsErrors()
    {
      Lifetime.Using(lifetime =>
      {
        var threading = new ShellThreading();
        var container = new ComponentContainer(lifetime, "Shell");
        var exceptionReport = new ShellExceptionReportComponent();
        container.Register(new PerformanceTracking());
        container.Register(exceptionReport);
        container.Register(threading);
        var host = new Host();
        IIntegrationTestsServer server = new IntegrationTestsServer.Server.IntegrationTestsServer(lifetime, threading, host,
          new HostInfo("Test", "Test", 1, false), container, exceptionReport, new SettingsStore(), host);

        // The service's calls come on a thread of their own, while the main thread runs its dispatcher.
        TaskResult Run(string method, params object[] arguments)
        {
          var call = Task.Run(() => server.RunTest("Suite." + method, TestClassInfo.Build(typeof(ServedTests)),
            TestMethodInfo.Build(typeof(ServedTests).GetMethod(method), arguments), 0, TimeSpan.FromMinutes(1)));
          JetDispatcher.Run(() => !call.IsCompleted, TimeSpan.FromMinutes(1));
          return call.Result;
        }

        // The method takes its argument from the client and the rest from the shell's container.
        var described = Run(nameof(ServedTests.Describe), "served");
        Assert.That(described.Response, Is.EqualTo("served with threading"));
        var failed = Run(nameof(ServedTests.LogsAnError));
        Assert.That(() => failed.ThrowIfUnsuccessful(), Throws.InvalidOperationException.With.Message.Contains("served test failed"));
        // Each test reports only its own errors. (The first may also report the service's registration, which fails
        // under Mono: WPF's dispatcher synchronization context is not implemented there.)
        Assert.That(Run(nameof(ServedTests.Describe), "again").IsSuccessful);
      });
    }
  }

  public class ServedTests
  {
    public string Describe(string name, IThreading threading) => name + (threading != null ? " with threading" : "");

    public void LogsAnError() => Logger.GetLogger<ServedTests>().Error("served test failed");
  }
}
