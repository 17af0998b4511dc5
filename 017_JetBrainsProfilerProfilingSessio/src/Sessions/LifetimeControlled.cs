/*
 * Ties a profiling session to a lifetime and reports its lifecycle through signals. The first
 * OnCoreConnected, or an explicit StartNewSession, creates the session from the configuration
 * given earlier to SetProfileConfiguration and fires SessionCreated. Each finished snapshot is
 * turned into a recent-snapshot entry and announced through SnapshotDone. When the lifetime
 * terminates, the session is taken from the tracker and SessionFinished fires.
 */
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Host;
using JetBrains.Profiler.ProfilingSessions.RecentSnapshots;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Profiler.Identities;
using JetBrains.Profiler.Profile;
using JetBrains.ProfilingInstance;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  public class LifetimeControlled : ICurrentSessionController, IProfilerResultsHandler
  {
    private readonly ILogger myLogger = Logger.GetLogger<LifetimeControlled>();
    protected readonly CurrentSessionTracker myTracker;
    protected ProfileConfiguration myConfig;

    public LifetimeControlled(Lifetime lifetime, CurrentSessionTracker tracker)
    {
      myTracker = tracker;
      SnapshotDone = new Signal<Pair<IRecentSnapshot, ProfileeProcessInfo>>($"{nameof(LifetimeControlled)}.{nameof(SnapshotDone)}");
      SessionFinished = new Signal<IProfilingSession>($"{nameof(LifetimeControlled)}.{nameof(SessionFinished)}");
      SessionCreated = new Signal<IProfilingSession>($"{nameof(LifetimeControlled)}.{nameof(SessionCreated)}");
      // Runs once, at lifetime termination; FinishCurrentSession clears the tracker, so
      // SessionFinished fires only if a session was active.
      lifetime.OnTermination(() =>
        {
          var data = myTracker.FinishCurrentSession();
          if (data != null)
            SessionFinished.Fire(data);
        }
      );
    }

    public ISignal<IProfilingSession> SessionCreated { get; }

    public ISignal<IProfilingSession> SessionFinished { get; }


    public ISignal<Pair<IRecentSnapshot, ProfileeProcessInfo>> SnapshotDone { get; }

    public IProfilingSession Data
    {
      get
      {
        // Throws ApplicationException instead of returning null when no session is active.
        if (!myTracker.HasActiveSession)
          throw new System.ApplicationException(
            "Unable to access session data when the session is not active");
        return myTracker.Data;
      }
    }

    public void SetProfileConfiguration(ProfileConfiguration config)
    {
      myConfig = config;
    }

    public void OnSnapshotDone(SnapshotDoneEventArgs args, ProfileeProcessInfo profileeProcessInfo)
    {
      myLogger.Verbose("OnSnapshotDone");
      // Throws when no session is active, because CreateArtefact requires one.
      var artifacts = myTracker.CreateArtefact(args, profileeProcessInfo);

      SnapshotDone.Fire(Pair.Of(artifacts, profileeProcessInfo));
    }

    public void StartNewSession()
    {
      myLogger.Verbose("StartNewSession");
      // Does nothing if a session already exists, so repeated calls and several connecting
      // processes share one session. If SetProfileConfiguration was never called, myConfig is null
      // and the ProfilingSession constructor throws ArgumentNullException.
      if (!myTracker.HasActiveSession)
      {
        var session = myTracker.StartNewSession(myConfig);
        SessionCreated.Fire(session);
      }
    }

    public void OnCoreConnected(CoreIdentity coreIdentity, ProfileeProcessInfo profileeProcessInfo)
    {
      myLogger.Verbose("OnCoreConnected");
      if (!myTracker.HasActiveSession)
      {
        StartNewSession();
      }

      // Called after the session check, so a session is always active when the process is
      // recorded.
      myTracker.AddProfiledProcess(coreIdentity.CoreGuid, profileeProcessInfo.Executable);
    }

    public virtual void OnProfilingFinished(ExitCodeGetter exitCodeGetter)
    {
      myLogger.Verbose("OnProfilingFinished");
    }

    public void OnHostAlert(AlertEventArgs args)
    {
    }

    public void OnCoreAlert(AlertEventArgs args, int processId, string executable)
    {
    }

    public void OnLogDone(LogDoneEventArgs args, ProfileeProcessInfo processInfo)
    {
    }
  }
}
