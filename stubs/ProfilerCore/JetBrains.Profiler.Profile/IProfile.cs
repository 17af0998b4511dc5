// Stand-in for the profiler's running profile of a program: the cores that connect to its processes, the snapshots
// they save, and its end with the exit code of the program.
using JetBrains.DataFlow;

namespace JetBrains.Profiler.Profile
{
  public interface IProfile
  {
    ISignal<CoreConnectedEventArgs> CoreConnected { get; }

    ISignal<ResponsibilityEventArgs<SnapshotDoneEventArgs>> SnapshotDone { get; }

    /// <summary>Fired once, with the exit code of the program, when no profiled process is left.</summary>
    ISignal<int> Finished { get; }
  }
}
