// Stand-in for the memory unit-testing framework's pair of snapshots that a comparison or traffic query spans.
using System;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  [Serializable]
  public class SnapshotPair
  {
    public SnapshotPair(int snapshot1Id, int snapshot2Id)
    {
      Snapshot1Id = snapshot1Id;
      Snapshot2Id = snapshot2Id;
    }

    /// <summary>The older snapshot.</summary>
    public int Snapshot1Id { get; }

    public int Snapshot2Id { get; }

    public override string ToString() => $"{Snapshot1Id}..{Snapshot2Id}";
  }
}
