// Stand-in for the memory profiler's allocations between two collections, grouped by type.
using JetBrains.Common.Util;
using JetBrains.dotMemory.Dal.Interface;

namespace JetBrains.dotMemory.Model.Interface.Traffic
{
  public interface ITypeTrafficAggregator
  {
    TypeAggregate Aggregate(GCNumber from, GCNumber to, IExecutionController executionController);
  }
}
