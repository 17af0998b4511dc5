// Stand-in for the memory profiler's count and size of the objects of one type.
using System;
using JetBrains.dotMemory.Dal.Interface.Metadata;

namespace JetBrains.dotMemory.Model.Interface
{
  [Serializable]
  public readonly struct TypeStatistics
  {
    public TypeStatistics(TypeId typeId, uint objectsCount, ulong bytesCount)
    {
      TypeId = typeId;
      ObjectsCount = objectsCount;
      BytesCount = bytesCount;
    }

    public TypeId TypeId { get; }

    public uint ObjectsCount { get; }

    public ulong BytesCount { get; }
  }
}
