/*
 * Sets up and runs one server session. Run creates the App, a profiling lifetime under it that
 * Ctrl+C terminates, and a snapshots temp directory that is deleted when the app ends. A
 * ShellScope builds the service and the profiling launcher. Update checks run unless turned off.
 * The service is exposed through a named-pipe WCF host that opens and closes with the app
 * lifetime, and its address is published in an environment variable. The test runner is then
 * launched under the profiler, and Run blocks in App.Run until the app is closed.
 */
using System;
using System.ServiceModel;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.dotMemoryUnit.ClientController;
using JetBrains.dotMemoryUnit.Interface;
using JetBrains.dotMemoryUnit.Interop.Console;
using JetBrains.dotMemoryUnit.Server.Assembler;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.dotMemory.Core;
using JetBrains.Common.Util.TeamCity;
using JetBrains.Common.Util.Updates;
using JetBrains.Lifetimes;

namespace JetBrains.dotMemoryUnit.Server
{
  [UsedImplicitly]
  public sealed class DotMemoryUnitRunner
  {
    private const string ConsoleRunnerMode = "ConsoleRunner";
    private const string ConsoleRunnerUnderTeamCityMode = "ConsoleRunnerUnderTeamCity";
  
    private static readonly ILogger ourLogger = Logger.GetLogger<DotMemoryUnitRunner>();

    [STAThread]
    public static int Run(IDotMemoryUnitOptions options)
    {
      ourLogger.Info("Server started: {0}", options.Internals.InstanceName);

      var app = new App(options.Internals.InstanceName);

      var profilingLifeTimeDefinition = Lifetime.Define(app.Lifetime, "profiling");

      Console.CancelKeyPress += (sender, args) =>
      {
        // Cancel keeps Ctrl+C from ending this process; only the profiling lifetime is terminated.
        args.Cancel = true;
        profilingLifeTimeDefinition.Terminate();
      };

      Client.Contract.SetDotMemoryUnitFrameworkProxyType(typeof(DotMemoryUnitClientFactory));

      var snapshotsTempDir = options.SnapshotsTempDir.CreateDirectory();
      // Deleting on app termination ties the temp directory's life to the session.
      app.Lifetime.OnTermination(() => { snapshotsTempDir.Delete(); });

      ourLogger.Info("Snapshots temp directory: {0}", snapshotsTempDir);

      // The scope gets both the app-wide lifetime and the shorter profiling lifetime.
      var shellScope = new ShellScope(app.MainThread, options, app.Lifetime, profilingLifeTimeDefinition.Lifetime);

      if (!options.NoCheckForUpdates)
      {
        var usageMode = options.Internals.UsageMode;
        // With no usage mode given, the mode depends on whether the process runs under TeamCity.
        if (string.IsNullOrEmpty(usageMode))
        {
          usageMode = TeamCityDetector.IsUnderTeamCity() ? ConsoleRunnerUnderTeamCityMode : ConsoleRunnerMode;
        }

        var productDetails = ProductDetails.CreateDotMemoryUnit(usageMode, DotMemoryUnitConstants.Version);
        InstantUpdatesTracker.CheckForUpdates(productDetails, ConsoleUpdatesHandler.Instance);
      }

      var service = shellScope.Create<DotMemoryUnitService>();
      // The launcher gets a callback that closes the app with a given exit code, which App.Run
      // then returns.
      var profilingLauncher = shellScope.Create<ProfilingLauncher>(new Action<int>(exitCode => app.Close(exitCode)));
      var wcfServiceHost = new ServiceHost(service);

      // runner.exe can connect to us using this channel. We need to close connection and wait for completion when killing runner.exe using Ctrl+C
      AddServiceEndpoint<IDotMemoryUnitService>(wcfServiceHost, options.Internals.InstanceName);

      // runner.exe will retrieve our I*Proxy-s using this channel
      var dotMemoryUnitService = wcfServiceHost.Description.Endpoints.Find(typeof(IDotMemoryUnitService));
      // Set at process level before the runner is launched below, so the address is already in the
      // environment that child processes inherit.
      Environment.SetEnvironmentVariable(
        "FrameworkServiceAddressEnvironmentVariable",
        dotMemoryUnitService.Address.ToString(),
        EnvironmentVariableTarget.Process);

      // Open runs now, and Close runs when the app lifetime terminates.
      app.Lifetime.AddBracket(() =>
      {
        wcfServiceHost.Open();
        ourLogger.Info("WCF host is up");
      }, () =>
      {
        wcfServiceHost.Close();
        ourLogger.Info("WCF host is closed");
      });

      // The launch comes after the WCF host is open and its address is published.
      StartUnitTestRunnerUnderProfiler(options, profilingLauncher);

      return app.Run();
    }

    private static void AddServiceEndpoint<T>(ServiceHost serviceHost, string instanceName)
    {
      var address = CommunicationContract.CreateAddress<T>(instanceName);
      ourLogger.Info("AddServiceEndpoint: " + address);
      // The endpoint uses the shared binding and an address made from the contract name and the
      // instance name.
      serviceHost.AddServiceEndpoint(typeof(T), CommunicationContract.Binding, address);
    }

    private static void StartUnitTestRunnerUnderProfiler(IDotMemoryUnitOptions options, ProfilingLauncher profilingLauncher)
    {
      var executable = options.Executable.FullPath;
      var args = options.Arguments;
      // The working directory is optional, and null is passed on when none is set.
      var workingDir = options.WorkingDir?.FullPath;
      var isExitCodePropagated = options.IsExitCodePropagated;
      var isNoInheritConsole = options.DoNotInheritConsole;
      var isInstrumentationDisabled = options.IsInstrumentationDisabled;
      var coreOptions = options.CoreOptions;

      profilingLauncher.LaunchProcess(
        executable,
        args,
        workingDir,
        isExitCodePropagated,
        isNoInheritConsole,
        isInstrumentationDisabled,
        coreOptions);
    }
  }
}
