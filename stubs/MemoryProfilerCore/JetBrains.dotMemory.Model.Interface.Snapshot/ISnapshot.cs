// Stand-in for the memory profiler's snapshot as the model sees it: the garbage collection it was taken after.
using JetBrains.dotMemory.Dal.Interface;

namespace JetBrains.dotMemory.Model.Interface.Snapshot
{
  public interface ISnapshot
  {
    GCNumber GCNumber { get; }
  }
}
