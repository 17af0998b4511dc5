// Stand-in for the memory unit-testing framework's description of a type in a grouped result: its module, full name,
// generic arguments (as indexes into the result's type table) and array ranks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.dotMemoryUnit.ByTypeGrouping
{
  [Serializable]
  public class TypeInfo
  {
    public TypeInfo(Guid moduleGuid, string fullName, int[] genericArguments, int[] arrayRanks)
    {
      ModuleGuid = moduleGuid;
      FullName = fullName;
      GenericArguments = genericArguments;
      ArrayRanks = arrayRanks;
    }

    public Guid ModuleGuid { get; }

    public string FullName { get; }

    /// <summary>Null for a type that is not generic.</summary>
    public int[] GenericArguments { get; }

    /// <summary>Null for a type that is no array.</summary>
    public int[] ArrayRanks { get; }

    /// <summary>The result's type table.</summary>
    [Serializable]
    public class ChunkArray
    {
      public ChunkArray(IEnumerable<TypeInfo> items)
      {
        Items = items.ToArray();
      }

      public TypeInfo[] Items { get; }
    }
  }
}
