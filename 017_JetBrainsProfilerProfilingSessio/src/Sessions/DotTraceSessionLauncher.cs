using System;
using System.IO;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Threading;
using JetBrains.Common.Util.Snapshot.Recent;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Launcher;
using JetBrains.Profiler.ProfilingSessions.RecentSnapshots;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.ProfilingInstance;
using JetBrains.Util;
using JetBrains.Util.Special.GeneralUtil;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  /// <summary>
  /// Starts a profiling session of a configuration. The core profiles into a folder of the session; the session
  /// tracker moves each snapshot from there into the snapshot store and adds it to the recent snapshots. The session
  /// stays in the session collection from the first connected core until profiling ends. A product of profiling
  /// sessions has it (with its errors handler); the coverage runner's shell has neither.
  /// </summary>
  [ShellComponent]
  [ZoneMarker(typeof(IPerformanceSnapshotManagementZone))]
  public class DotTraceSessionLauncher
  {
    private readonly Lifetime myLifetime;
    private readonly IThreading myThreading;
    private readonly IHostManager myHostManager;
    private readonly ISessionErrorsHandler myErrorsHandler;
    private readonly ISessionCollection mySessions;
    private readonly IRecentSnapshotsStorage mySnapshotsStorage;
    private readonly IRecentSnapshotInfoReader myInfoReader;
    private readonly ISnapshotsSettingsProvider mySettingsProvider;
    private readonly ISnapshotUtils mySnapshotUtils;

    public DotTraceSessionLauncher(Lifetime lifetime, [NotNull] IThreading threading, [NotNull] IHostManager hostManager,
      [NotNull] ISessionErrorsHandler errorsHandler, [NotNull] ISessionCollection sessions,
      [NotNull] IRecentSnapshotsStorage snapshotsStorage, [NotNull] IRecentSnapshotInfoReader infoReader,
      [NotNull] ISnapshotsSettingsProvider settingsProvider, [NotNull] ISnapshotUtils snapshotUtils)
    {
      myLifetime = lifetime;
      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));
      myHostManager = hostManager ?? throw new ArgumentNullException(nameof(hostManager));
      myErrorsHandler = errorsHandler ?? throw new ArgumentNullException(nameof(errorsHandler));
      mySessions = sessions ?? throw new ArgumentNullException(nameof(sessions));
      mySnapshotsStorage = snapshotsStorage ?? throw new ArgumentNullException(nameof(snapshotsStorage));
      myInfoReader = infoReader ?? throw new ArgumentNullException(nameof(infoReader));
      mySettingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
      mySnapshotUtils = snapshotUtils ?? throw new ArgumentNullException(nameof(snapshotUtils));
    }

    /// <summary>
    /// Returns once the core has started; the results come on the main thread. A core that cannot start is reported
    /// to the errors handler.
    /// </summary>
    public void StartNewSession([NotNull] ProfileConfiguration configuration)
    {
      var sessionDefinition = DataFlow.Lifetimes.Define(myLifetime);
      var sessionFolder = FileSystemPath.Parse(Path.GetTempPath()).Combine(Path.GetRandomFileName()).CreateDirectory();
      var tracker = new CurrentSessionTracker(sessionFolder, myErrorsHandler, mySnapshotsStorage, myInfoReader, mySettingsProvider, mySnapshotUtils);
      ICurrentSessionController controller = new LifetimeControlled(sessionDefinition.Lifetime, tracker);
      controller.SetProfileConfiguration(configuration);
      controller.SessionCreated.Advise(myLifetime, mySessions.Register);
      controller.SessionFinished.Advise(myLifetime, mySessions.Unregister);
      try
      {
        new MeasureProfilingInstance(configuration, configuration.Argument is AttachArgument, myHostManager, NoHostUI.Instance, myThreading,
          NoUiLauncher.Instance.GetProgressor(sessionDefinition.Lifetime), new MainThreadResultHandler(myThreading, controller), null,
          new ICustomProfilingViewer[]
          {
            new CustomSnapshotDirectoriesController(sessionFolder, sessionFolder, null, null),
            new LifetimeTerminator(sessionDefinition, myThreading)
          });
      }
      catch (LauncherException e)
      {
        sessionDefinition.Terminate();
        myErrorsHandler.FailedProfile(e.Message);
      }
    }
  }
}
