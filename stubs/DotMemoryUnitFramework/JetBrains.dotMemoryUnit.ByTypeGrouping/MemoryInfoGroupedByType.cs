// Stand-in for the memory unit-testing framework's result of an object query grouped by type: the total, the count and
// size per type, and the table of the types.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit.ByTypeGrouping
{
  [Serializable]
  public class MemoryInfoGroupedByType
  {
    public MemoryInfoGroupedByType(MemoryInfo total, TypeRefMemoryInfo.ChunkArray byType, TypeInfo.ChunkArray types)
    {
      Total = total;
      ByType = byType;
      Types = types;
    }

    public MemoryInfo Total { get; }

    public TypeRefMemoryInfo.ChunkArray ByType { get; }

    public TypeInfo.ChunkArray Types { get; }

    [Serializable]
    public struct TypeRefMemoryInfo
    {
      /// <summary>The type by its index in the result's type table.</summary>
      public TypeRefMemoryInfo(int typeIndex, MemoryInfo memoryInfo)
      {
        TypeIndex = typeIndex;
        MemoryInfo = memoryInfo;
      }

      public int TypeIndex { get; }

      public MemoryInfo MemoryInfo { get; }

      [Serializable]
      public class ChunkArray
      {
        public ChunkArray(int count, IEnumerable<TypeRefMemoryInfo> items)
        {
          Items = items.Take(count).ToArray();
        }

        public TypeRefMemoryInfo[] Items { get; }
      }
    }
  }
}
