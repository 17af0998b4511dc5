// Stand-in for the profiler's receiver of what a profiling session brings: alerts, connected cores, logs, snapshots,
// and the end of the session.
using JetBrains.Profiler.Host;
using JetBrains.Profiler.Identities;
using JetBrains.Profiler.Profile;

namespace JetBrains.ProfilingInstance
{
  public interface IProfilerResultsHandler
  {
    void OnHostAlert(AlertEventArgs args);

    void OnCoreAlert(AlertEventArgs args, int processId, string executable);

    void OnCoreConnected(CoreIdentity coreIdentity, ProfileeProcessInfo profileeProcessInfo);

    void OnLogDone(LogDoneEventArgs args, ProfileeProcessInfo processInfo);

    void OnSnapshotDone(SnapshotDoneEventArgs args, ProfileeProcessInfo processInfo);

    void OnProfilingFinished(ExitCodeGetter exitCodeGetter);
  }
}
