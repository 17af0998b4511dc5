// Stand-in for the memory profiler's scope of one snapshot: the factory of the snapshot's model services.
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Dal.Interface;

namespace JetBrains.dotMemory.Model.Interface
{
  public interface ISnapshotScope : IFactory
  {
    SnapshotId SnapshotId { get; }
  }
}
