// Stand-in for the memory profiler's traffic of a snapshot: whether the allocations between two collections are known.
using JetBrains.Common.Util;
using JetBrains.dotMemory.Dal.Interface;

namespace JetBrains.dotMemory.Model.Interface.Traffic
{
  public interface ITrafficService
  {
    bool CanBeCalculated(GCNumber from, GCNumber to, IExecutionController executionController);
  }
}
