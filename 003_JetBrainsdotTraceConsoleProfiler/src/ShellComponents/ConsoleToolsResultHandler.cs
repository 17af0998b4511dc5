/*
 * Receives profiler callbacks for the console tool. Host and core alerts are logged as errors when
 * fatal and as warnings otherwise. Log and snapshot completions are passed to the done strategy,
 * and any exception they throw is logged rather than let out. When profiling finishes, the
 * profilee's exit code is stored for the runner to return.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Interop.WinApi;
using JetBrains.Profiler;
using JetBrains.Profiler.Host;
using JetBrains.Profiler.Identities;
using JetBrains.Profiler.Profile;
using JetBrains.ProfilingInstance;
using JetBrains.Util;

namespace JetBrains.dotTrace.ConsoleProfiler.ShellComponents
{
  public class ConsoleToolsResultHandler : IProfilerResultsHandler
  {
    private readonly ILogger myLogger = Logging.Logger.GetLogger<ConsoleToolsResultHandler>();
    private readonly IDoneStrategy myStrategy;

    public int? ExitCode { get; private set; }

    public ConsoleToolsResultHandler(IDoneStrategy strategy)
    {
      myStrategy = strategy;
    }

    public void OnHostAlert(AlertEventArgs args)
    {
      if (args.Severity == AlertSeverity.Fatal)
        myLogger.Error(args.Message);
      else
        myLogger.Warn(args.Message);
    }

    public void OnCoreAlert(AlertEventArgs args, int processId, string executable)
    {
      if (args.Severity == AlertSeverity.Fatal)
        myLogger.Error(args.Message);
      else
        myLogger.Warn(args.Message);
    }

    public void OnCoreConnected(CoreIdentity coreIdentity, ProfileeProcessInfo profileeProcessInfo)
    {
    }

    /// <summary>
    /// Exceptions from the strategy are logged here so they do not escape into the profiler's
    /// callback.
    /// </summary>
    public void OnLogDone(LogDoneEventArgs args, ProfileeProcessInfo processInfo)
    {
      try
      {
        myStrategy.OnLogDone(args);
      }
      catch (Exception e)
      {
        myLogger.LogOuterDataException(e);
      }
    }

    public void OnSnapshotDone(SnapshotDoneEventArgs args, ProfileeProcessInfo processInfo)
    {
      try
      {
        myStrategy.OnSnapshotDone(args);
      }
      catch (Exception e)
      {
        myLogger.LogOuterDataException(e);
      }
    }

    public void OnProfilingFinished(ExitCodeGetter exitCodeGetter)
    {
      // Waits up to ten seconds for the exit code, and stores whatever the getter returns, null
      // included.
      ExitCode = exitCodeGetter(TimeSpan.FromSeconds(10));
    }
  }
}
