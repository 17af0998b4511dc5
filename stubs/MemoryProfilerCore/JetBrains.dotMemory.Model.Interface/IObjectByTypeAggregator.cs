// Stand-in for the memory profiler's grouping of an object set by type.
using JetBrains.Common.Util;

namespace JetBrains.dotMemory.Model.Interface
{
  public interface IObjectByTypeAggregator
  {
    TypeAggregate Aggregate(IObjectSetReference objectSet, IExecutionController executionController);
  }
}
