// Stand-in for the profiler's identity of a snapshot: the process it was taken of.
namespace JetBrains.Profiler.Profile.Bridge
{
  public class SnapshotIdentity
  {
    public SnapshotIdentity(int processId, string processName)
    {
      ProcessId = processId;
      ProcessName = processName;
    }

    public int ProcessId { get; }

    public string ProcessName { get; }

    /// <summary>The identity as a log appends it to a message.</summary>
    public string ToLog() => $" process={ProcessId} ({ProcessName})";
  }
}
