// Stand-in for the profiler's identity of a snapshot: the process it was taken of.
using System;
using JetBrains.Profiler.Identities;

namespace JetBrains.Profiler.Profile.Bridge
{
  public class SnapshotIdentity
  {
    /// <summary>The snapshot of the core, the given one of those it saved.</summary>
    public SnapshotIdentity(CoreIdentity coreIdentity, Guid snapshotGuid, uint sequenceIndex, int processId, string processName) : this(processId, processName)
    {
      CoreIdentity = coreIdentity;
      SnapshotGuid = snapshotGuid;
      SequenceIndex = sequenceIndex;
    }

    public SnapshotIdentity(int processId, string processName)
    {
      ProcessId = processId;
      ProcessName = processName;
    }

    public int ProcessId { get; }

    public CoreIdentity CoreIdentity { get; }

    public Guid SnapshotGuid { get; }

    /// <summary>The order of the snapshot among those of its core, from 0.</summary>
    public uint SequenceIndex { get; }

    public string ProcessName { get; }

    /// <summary>The identity as a log appends it to a message.</summary>
    public string ToLog() => $" process={ProcessId} ({ProcessName})";
  }
}
