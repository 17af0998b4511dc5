using System;
using System.Diagnostics;
using JetBrains.Annotations;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Concurrency.Timer;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server.Components
{
  /// <summary>
  /// Ends the current process once its launcher is gone, so a test server is not left running after
  /// the runner dies.
  /// </summary>
  public class ParentProcessWatchdog
  {
    private static readonly ILogger ourLogger = Logger.GetLogger<ParentProcessWatchdog>();
    /// <summary>
    /// The shutdown is asynchronous and gets one minute to finish gracefully.
    /// </summary>
    private static readonly TimeSpan ourGracefulShutdownTimeout = TimeSpan.FromMinutes(1);
    private static readonly TimeSpan ourCheckInterval = TimeSpan.FromSeconds(1);

    [CanBeNull]
    private Process myProcessParent;
    [CanBeNull]
    private Process myProcessGrandParent;
    private readonly ThreadPoolTimer myTimer;

    public ParentProcessWatchdog([NotNull] Lifetime lifetime)
    {
      lifetime.AddBracket(() => ourLogger.Verbose("Started."), () => ourLogger.Verbose("Stopped."));

      // If parent lookup fails, the parent stays null and the first tick starts shutdown.
      Logger.CatchSilent(() =>
        {
          myProcessParent = ProcessUtil.GetParent(Process.GetCurrentProcess());
          //We want to check the process grandparent when DevEnv is a parent

          //If the integration tests runner process is elevated and the TaskRunner process is low - Windows does not
          //populate the parent pid of integration test runner process correctly. The test runner with high integrity
          //won't be able to attach to the TaskRunner and will lead to the shutdown process, because it lost the "parent"
          //process.
          //
          //For TaskRunner parent, there is no need to check the grand parent, because we already know the parent.
          if (myProcessParent != null && !myProcessParent.ProcessName.Contains("TaskRunner"))
            myProcessGrandParent = ProcessUtil.GetParent(myProcessParent);
        }
      );

      // Polls once a second; the timer stops with the lifetime.
      myTimer = new ThreadPoolTimer(lifetime, OnTimer, false);
      myTimer.Start(ourCheckInterval);
    }

    private void OnTimer()
    {
      ourLogger.Catch(() =>
      {
        // A null parent counts as lost, as does an exited parent or an exited grandparent when one
        // was found.
        if (myProcessParent == null
          || myProcessParent.HasExited
          || (myProcessGrandParent != null && myProcessGrandParent.HasExited))
        {
          ourLogger.Verbose("We've lost the parent process. Initiated async self shutdown.");
          // The timer is stopped first so later ticks cannot request shutdown again while the
          // first request is still running.
          myTimer.Stop();
          ProcessUtil.ShutdownGracefully(Process.GetCurrentProcess(), ProcessUtil.ShutdownFlags.Async, ourGracefulShutdownTimeout, ourLogger);
        }
      });
    }
  }
}
