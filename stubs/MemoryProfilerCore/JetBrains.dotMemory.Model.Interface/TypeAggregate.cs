// Stand-in for the memory profiler's objects or traffic grouped by type, with the totals over the groups.
using System.Linq;
using JetBrains.Util.DataStructures;

namespace JetBrains.dotMemory.Model.Interface
{
  public readonly struct TypeAggregate
  {
    public TypeAggregate(ChunkList<TypeStatistics> groups)
    {
      Groups = groups;
      TotalMemoryAmount = groups.Sum(group => (long) group.BytesCount);
      TotalObjectsCount = groups.Sum(group => (int) group.ObjectsCount);
    }

    public ChunkList<TypeStatistics> Groups { get; }

    public long TotalMemoryAmount { get; }

    public int TotalObjectsCount { get; }
  }
}
