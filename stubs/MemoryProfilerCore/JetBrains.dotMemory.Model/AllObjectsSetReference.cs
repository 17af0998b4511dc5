// Stand-in for the memory profiler's reference to all the objects of a snapshot.
using System.Linq;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.Lifetimes;
using JetBrains.Util.DataStructures;

namespace JetBrains.dotMemory.Model
{
  public sealed class AllObjectsSetReference : IAllObjectsSetReference
  {
    private readonly SnapshotHeap myHeap;

    public AllObjectsSetReference(SnapshotHeap heap)
    {
      myHeap = heap;
    }

    public ObjectSetId Id { get; } = ObjectSetId.NewId();

    public IObjectSet GetEntity(IExecutionController executionController, Lifetime lifetime) =>
      new ObjectSet(Enumerable.Range(0, myHeap.Objects.Count).Select(index => new ObjectNumber(index)));

    private sealed class ObjectSet : ChunkList<ObjectNumber>, IObjectSet
    {
      public ObjectSet(System.Collections.Generic.IEnumerable<ObjectNumber> numbers) : base(numbers, 4)
      {
      }
    }
  }
}
