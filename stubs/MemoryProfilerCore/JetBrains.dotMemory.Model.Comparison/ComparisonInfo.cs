// Stand-in for the memory profiler's comparison of two snapshots of a process.
using JetBrains.dotMemory.Model.Interface;

namespace JetBrains.dotMemory.Model.Comparison
{
  public sealed class ComparisonInfo
  {
    public ComparisonInfo(ISnapshotScope oldSnapshot, ISnapshotScope newSnapshot)
    {
      OldSnapshot = oldSnapshot;
      NewSnapshot = newSnapshot;
    }

    public ISnapshotScope OldSnapshot { get; }

    public ISnapshotScope NewSnapshot { get; }
  }
}
