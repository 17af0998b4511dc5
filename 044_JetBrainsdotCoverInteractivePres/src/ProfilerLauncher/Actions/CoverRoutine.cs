/*
 * Starts a coverage run for a configuration and reacts to its outcome. RunConfiguration first
 * records the configuration in history when a history component is present. It then applies the
 * NGen setting, builds a controller starter, a results handler and a WPF host UI, and passes them
 * to the profiler launcher. Failures at start are logged and shown to the user. The nested handler
 * collects alert messages, opens each finished snapshot on the main thread, and, if profiling ends
 * with no snapshot, shows either the collected errors or a notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Progress;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.Components;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Controller;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.Lifetimes;
using JetBrains.Profiler;
using JetBrains.Profiler.Host;
using JetBrains.Profiler.InternalLauncher;
using JetBrains.Profiler.InternalLauncher.InternalLauncher;
using JetBrains.Profiler.Launcher;
using JetBrains.Profiler.Profile;
using JetBrains.ProfilingInstance;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Actions
{
  [ShellComponent]
  internal class CoverRoutine : ICoverRoutine
  {
    private readonly ILogger myLogger;
    private readonly IProfilerLauncher myProfilerLauncher;
    private readonly IOpenSnapshotRoutine myOpenSnapshotRoutine;
    private readonly ICoverageConfigurationsHistory myCoverageConfigurationsHistory;
    private readonly IUIApplication myUIApplication;
    private readonly InternalLauncherUiFactory myInternalLauncherUiFactory;
    private readonly IThreading myThreading;
    private readonly IContextBoundSettingsStoreLive myContextBoundSettingsStore;

    /// <summary>
    /// Only coverageConfigurationsHistory is marked optional and may be null; it is used through a
    /// null-conditional call.
    /// </summary>
    public CoverRoutine(Lifetime lifetime,
      [NotNull] ILogger logger,
      [NotNull] IProfilerLauncher profilerLauncher,
      [NotNull] IOpenSnapshotRoutine openSnapshotRoutine,
      [Optional] [CanBeNull] ICoverageConfigurationsHistory coverageConfigurationsHistory,
      [NotNull] IUIApplication uiApplication,
      [NotNull] InternalLauncherUiFactory internalLauncherUiFactory,
      [NotNull] ISettingsStore settingsStore,
      [NotNull] IThreading threading)
    {
      if (settingsStore == null) throw new ArgumentNullException(nameof(settingsStore));

      myLogger=logger ?? throw new ArgumentNullException(nameof(logger));
      myProfilerLauncher=profilerLauncher ?? throw new ArgumentNullException(nameof(profilerLauncher));
      myOpenSnapshotRoutine=openSnapshotRoutine ?? throw new ArgumentNullException(nameof(openSnapshotRoutine));
      myCoverageConfigurationsHistory=coverageConfigurationsHistory;
      myUIApplication=uiApplication ?? throw new ArgumentNullException(nameof(uiApplication));
      myInternalLauncherUiFactory=internalLauncherUiFactory;
      myThreading=threading ?? throw new ArgumentNullException(nameof(threading));

      // Bound application-wide for the component's lifetime, so each run reads the current
      // UseNGenImages value rather than one cached here.
      myContextBoundSettingsStore=settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);
    }

    public void RunConfiguration(ICoverageConfiguration configuration)
    {
      // History is updated before the try block, so the configuration is recorded even if starting
      // it then fails.
      myCoverageConfigurationsHistory?.HandleConfigurationAdded(configuration);

      try
      {
        configuration.SetUseNGenImages(myContextBoundSettingsStore.GetValue((GeneralSettingsKey k) => k.UseNGenImages));

        ICustomProfilingViewer customProfilingViewer=new CoverageControllerStarter(myInternalLauncherUiFactory, myThreading);

        var handler=new ProfilerResultsHandler(myLogger, myOpenSnapshotRoutine, configuration, myThreading);

        IHostUI ui=new WpfHostUI(myThreading, myUIApplication.WindowBranding.ProductDisplayName, myUIApplication.MainWindow);

        // The handler, viewer and UI go to the launcher here. From then on, snapshots and alerts
        // reach this routine only through the handler's callbacks.
        myProfilerLauncher.StartProfiling(configuration, handler, customProfilingViewer, ui);
      }
      catch (Exception ex)
      {
        // strip exception log on expected error
        if (ex is LauncherException)
          myLogger.LogExceptionSilently(ex);
        else
          myLogger.Error(ex);
        // The user sees the exception message either way; only the logging differs by exception
        // type.
        MessageBox.ShowError(ex.Message);
      }
    }

    /// <summary>
    /// Gathers results for one run. One instance is created per RunConfiguration call, so errors
    /// and the snapshot flag never carry over between runs.
    /// </summary>
    private class ProfilerResultsHandler : IProfilerResultsHandler
    {
      private readonly ILogger myLogger;
      private readonly IOpenSnapshotRoutine myOpenSnapshotRoutine;
      private readonly ICoverageConfiguration myConfiguration;
      private readonly IThreading myThreading;
      /// <summary>
      /// Shared by the alert callbacks and OnProfilingFinished, and locked on itself at every
      /// access.
      /// </summary>
      private readonly ICollection<string> myErrors;
      /// <summary>
      /// Volatile because OnSnapshotDone writes it and OnProfilingFinished reads it without a lock.
      /// </summary>
      private volatile bool mySnapshotsCreated;

      public ProfilerResultsHandler(ILogger logger, IOpenSnapshotRoutine openSnapshotRoutine, ICoverageConfiguration configuration, IThreading threading)
      {
        myLogger=logger;
        myOpenSnapshotRoutine=openSnapshotRoutine;
        myConfiguration=configuration;
        myThreading=threading;
        myErrors=new List<string>();
      }

      public void OnHostAlert(AlertEventArgs args)
      {
        // HResult is logged twice: once as formatted by its own type and once cast to a raw int.
        myLogger.Verbose("HostAlert event received: {0}, {1}, \"{2}\", HResult={3} ({4})", args.DateTime, args.Severity, args.Message, args.HResult, (int) args.HResult);
        lock (myErrors)
          myErrors.Add(args.Message);
      }

      /// <summary>
      /// Core alerts are handled the same way as host alerts. The process id and executable name
      /// are not recorded.
      /// </summary>
      public void OnCoreAlert(AlertEventArgs args, int processId, string executable)
      {
        myLogger.Verbose("CoreAlert event received: {0}, {1}, \"{2}\", HResult={3} ({4})", args.DateTime, args.Severity, args.Message, args.HResult, (int) args.HResult);
        lock (myErrors)
          myErrors.Add(args.Message);
      }

      /// <summary>
      /// A core connecting needs no action here.
      /// </summary>
      public void OnCoreConnected(Profiler.Identities.CoreIdentity coreIdentity, ProfileeProcessInfo profileeProcessInfo)
      {
      }

      public void OnLogDone(LogDoneEventArgs args, ProfileeProcessInfo processInfo)
      {
        myLogger.Verbose("LogDone event received from {0}: {1}", args.LogSource, args.LogFile);

        // The profiler log is merged into the main log only when file logging is enabled, and the
        // merge runs on a free-threaded task rather than inside this callback.
        if (Logger.IsFileLoggingEnabled)
        {
          ITaskHostEx2.StartNew(myThreading.Tasks, Lifetime.Eternal, Scheduling.FreeThreaded, () =>
          {
            LoggingUtils.EmbedProfilerLogIntoMainLog(args.LogFile.FullPath, args.LogSource);
          });
        }
      }

      public void OnSnapshotDone(SnapshotDoneEventArgs args, ProfileeProcessInfo processInfo)
      {
        myLogger.Verbose("SnapshotDone event received: {0}", args.IndexFile);
        // Set before the open is scheduled, so OnProfilingFinished skips its message even if the
        // open is still queued.
        mySnapshotsCreated = true;

        // Opening the snapshot is scheduled under the main-thread guard, and this run's
        // configuration is passed along with the index file path.
        ITaskHostEx2.StartNew(myThreading.Tasks, Lifetime.Eternal, Scheduling.MainGuard, () =>
        {
          myOpenSnapshotRoutine.OpenSnapshot(args.IndexFile.FullPath, true, myConfiguration);
        });
      }

      public void OnProfilingFinished(ExitCodeGetter exitCodeGetter)
      {
        myLogger.Verbose("Finished event received");

        // Any snapshot counts as success, so alerts collected along the way are not shown.
        if (mySnapshotsCreated)
          return;

        string message;

        lock (myErrors)
          message = myErrors.Any() ? "Coverage analysis failed.\n" + string.Join("; ", myErrors) : "Coverage analysis finished but no snapshots created";

        // The same text is logged at info level and shown in an exclamation box.
        myLogger.Info(message);
        MessageBox.ShowExclamation(message);
      }
    }
  }
}
