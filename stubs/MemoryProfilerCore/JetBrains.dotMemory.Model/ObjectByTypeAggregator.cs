// Stand-in for the memory profiler's grouping of an object set of a snapshot by type.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.Util.DataStructures;

namespace JetBrains.dotMemory.Model
{
  public sealed class ObjectByTypeAggregator : IObjectByTypeAggregator
  {
    private readonly SnapshotHeap myHeap;

    public ObjectByTypeAggregator(SnapshotHeap heap)
    {
      myHeap = heap;
    }

    public TypeAggregate Aggregate(IObjectSetReference objectSet, IExecutionController executionController)
    {
      using (var lifetime = new TransientLifetime("Aggregate"))
        return Group(objectSet.GetEntity(executionController, lifetime).Select(number => myHeap.Objects[(int) number]));
    }

    internal static TypeAggregate Group(IEnumerable<HeapObject> objects) =>
      new TypeAggregate(new ChunkList<TypeStatistics>(objects.GroupBy(o => o.TypeId)
        .Select(group => new TypeStatistics(group.Key, (uint) group.Count(), (ulong) group.Sum(o => o.Size))), 4));
  }
}
