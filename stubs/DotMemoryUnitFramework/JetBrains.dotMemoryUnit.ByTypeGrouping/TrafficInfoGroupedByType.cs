// Stand-in for the memory unit-testing framework's result of a traffic query grouped by type: the total, the traffic
// per type, and the table of the types.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit.ByTypeGrouping
{
  [Serializable]
  public class TrafficInfoGroupedByType
  {
    public TrafficInfoGroupedByType(TrafficInfo total, TypeRefTrafficInfo.ChunkArray byType, TypeInfo.ChunkArray types)
    {
      Total = total;
      ByType = byType;
      Types = types;
    }

    public TrafficInfo Total { get; }

    public TypeRefTrafficInfo.ChunkArray ByType { get; }

    public TypeInfo.ChunkArray Types { get; }

    [Serializable]
    public struct TypeRefTrafficInfo
    {
      /// <summary>The type by its index in the result's type table.</summary>
      public TypeRefTrafficInfo(int typeIndex, TrafficInfo trafficInfo)
      {
        TypeIndex = typeIndex;
        TrafficInfo = trafficInfo;
      }

      public int TypeIndex { get; }

      public TrafficInfo TrafficInfo { get; }

      [Serializable]
      public class ChunkArray
      {
        public ChunkArray(int count, IEnumerable<TypeRefTrafficInfo> items)
        {
          Items = items.Take(count).ToArray();
        }

        public TypeRefTrafficInfo[] Items { get; }
      }
    }
  }
}
