/*
 * Gives each distinct type id a sequential index and stores its TypeInfo at that position. Persist
 * exposes the accumulated list.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemoryUnit.ByTypeGrouping;
using JetBrains.dotMemoryUnit.Server.Model.Interface;
using JetBrains.Util.DataStructures;
using Armature;

namespace JetBrains.dotMemoryUnit.Server.Model {
  [UsedImplicitly]
  internal class TypePersister : ITypePersister {
    [NotNull] readonly ITypeInfoService myTypeInfoService;
    [NotNull] readonly ChunkList<TypeInfo> myTypeInfos = new ChunkList<TypeInfo>(4);
    [NotNull] readonly Dictionary<TypeId, int> myTypeInfosIndex = new Dictionary<TypeId, int>();


    public TypePersister([NotNull] ITypeInfoService typeInfoService) {
      if (typeInfoService == null)
        throw new ArgumentNullException("typeInfoService");

      myTypeInfoService = typeInfoService;
    }

    /// <summary>
    /// Generic arguments are indexed first through the recursive callback, so they always get lower
    /// indices than the type that uses them. For List&lt;int&gt; on an empty persister, int gets 0
    /// and List&lt;int&gt; gets 1. Count is read after the recursion for this reason, which keeps
    /// each index equal to the TypeInfo's position in myTypeInfos.
    /// </summary>
    public int GetTypeIndex(TypeId typeId) {
      int res;

      if (!myTypeInfosIndex.TryGetValue(typeId, out res)) {
        var typeInfo = myTypeInfoService.GetTypeInfo(typeId, GetTypeIndex);

        myTypeInfos.Add(typeInfo);
        res = myTypeInfosIndex.Count;
        myTypeInfosIndex.Add(typeId, res);
      }

      return res;
    }

    public TypeInfo.ChunkArray Persist() {
      return new TypeInfo.ChunkArray(myTypeInfos);
    }
  }
}
