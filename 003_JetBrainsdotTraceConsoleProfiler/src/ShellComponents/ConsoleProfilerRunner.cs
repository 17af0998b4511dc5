/*
 * Runs one profiling session from a finished configuration and blocks until it ends. It wires a
 * result handler and a snapshot directory controller into a MeasureProfilingInstance, then waits
 * with an optional time limit. When the limit expires it asks the core to stop and exit, then
 * waits again. A cancel signal kills the cores and turns the run into an exception. On success it
 * logs the duration and the snapshots the strategy collected, and returns the exit code the
 * handler captured.
 */
using System;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Profiler;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Launcher;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.ProfilingInstance;
using JetBrains.Util;
using JetBrains.Util.Special.GeneralUtil;

namespace JetBrains.dotTrace.ConsoleProfiler.ShellComponents
{
  [ShellComponent]
  public class ConsoleProfilerRunner
  {
    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    private readonly IThreading myThreading;
    private readonly IHostManager myHostManager;
    [NotNull] private readonly IResultsHandlersModifier myModifier;

    public ConsoleProfilerRunner(Lifetime lifetime, [NotNull] ILogger logger, [NotNull] IThreading threading,
      [NotNull] IHostManager hostManager, [NotNull] IResultsHandlersModifier modifier)
    {
      myLifetime = lifetime;
      myLogger = logger ?? throw new ArgumentNullException(nameof(logger));
      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));
      myHostManager = hostManager ?? throw new ArgumentNullException(nameof(hostManager));
      myModifier = modifier ?? throw new ArgumentNullException(nameof(modifier));
    }

    public int? RunProfiler(ProfileConfiguration configuration, IDoneStrategy strategy, TimeSpan timeout,
      ISimpleSignal cancel)
    {
      try
      {
        // Attach mode is recognised only by the argument's runtime type; any other argument counts
        // as launch.
        var isAttach = configuration.Argument is AttachArgument;
        var handler = new ConsoleToolsResultHandler(strategy);
        // The strategy's snapshot directory is passed for both directory parameters.
        var customSnapshotDirectoriesController = new CustomSnapshotDirectoriesController(strategy.SaveSnapshotDirPath, strategy.SaveSnapshotDirPath, null, null);
        var profilingInstance = new MeasureProfilingInstance(configuration, isAttach, myHostManager, NoHostUI.Instance, myThreading, NullProgressIndicator.Create(), handler, myModifier, new ICustomProfilingViewer[] { customSnapshotDirectoriesController });

        var watch = new Stopwatch();
        var profilerWasStoppedByUser = false;
        // The subscription lasts as long as the component's lifetime, not just this call. The flag
        // is read only after the waits return.
        cancel.Advise(myLifetime, () =>
        {
          profilerWasStoppedByUser = true;
          profilingInstance.KillAllCores();
        });

        watch.Start();
        var profilingTimeoutExpired = false;
        // A zero timeout means no limit. WaitForProfilingFinished returns false only when the time
        // runs out.
        if (!profilingInstance.WaitForProfilingFinished(timeout == TimeSpan.Zero ? TimeSpan.MaxValue : timeout))
        {
          profilingTimeoutExpired = true;
          // Measurement is stopped before the core is told to exit. The second wait has no limit,
          // so the method continues only after the session has fully ended.
          profilingInstance.ExecuteOrQueueCoreCommand(MeasureCoreCommand.StopMeasure);
          profilingInstance.ExecuteOrQueueCoreCommand(MeasureCoreCommand.ExitCore);
          profilingInstance.WaitForProfilingFinished(TimeSpan.MaxValue);
        }

        watch.Stop();

        // A user cancel is reported only after the waits finish, and it takes priority over the
        // timeout message.
        if (profilerWasStoppedByUser)
          throw new Exception("Profiling was terminated by user");

        if (profilingTimeoutExpired)
          myLogger.Info("Profiling is successfully finished by timeout in {0} seconds", watch.ElapsedMilliseconds / 1000.0);
        else
          myLogger.Info("Profiling is successfully finished in {0} seconds", watch.ElapsedMilliseconds / 1000.0);
        
        if (strategy.TakenSnapshotsCount == 0)
        {
          myLogger.Info("No snapshots have been collected");
        }
        else if (strategy.TakenSnapshotsCount == 1)
        {
          myLogger.Info("Collected snapshot: {0}", strategy.TakenSnapshots.First().QuoteIfNeeded());
        }
        else
        {
          myLogger.Info("Collected snapshots:");
          foreach (var takenSnapshot in strategy.TakenSnapshots)
          {
            myLogger.Info("{0}", takenSnapshot.QuoteIfNeeded());
          }
        }

        // This is null until the handler's OnProfilingFinished has stored a value.
        return handler.ExitCode;
      }
      catch (LauncherException e)
      {
        // Only the launcher's message is kept, with a full stop added; the original exception is
        // not attached.
        throw new Exception(e.Message + ".");
      }
    }
  }
}
