// Stand-in for the memory unit-testing framework's result of an object query: the objects' count and size.
using System;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  [Serializable]
  public struct MemoryInfo
  {
    public MemoryInfo(long sizeInBytes, int objectsCount)
    {
      SizeInBytes = sizeInBytes;
      ObjectsCount = objectsCount;
    }

    public long SizeInBytes { get; }

    public int ObjectsCount { get; }

    public override string ToString() => $"{ObjectsCount} objects, {SizeInBytes} bytes";
  }
}
