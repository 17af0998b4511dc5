/*
 * Maps TypeIds to int indexes, and Persist produces a TypeInfo.ChunkArray.
 */
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemoryUnit.ByTypeGrouping;

namespace JetBrains.dotMemoryUnit.Server.Model.Interface
{
  internal interface ITypePersister
  {
    int GetTypeIndex(TypeId typeId);

    TypeInfo.ChunkArray Persist();
  }
}
