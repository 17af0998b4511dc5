// Stand-in for the memory unit-testing framework's set of objects that a query keeps: their count and size.
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit
{
  public sealed class ObjectSet
  {
    private readonly MemoryInfo myInfo;

    internal ObjectSet(MemoryInfo info)
    {
      myInfo = info;
    }

    public int ObjectsCount => myInfo.ObjectsCount;

    public long SizeInBytes => myInfo.SizeInBytes;
  }
}
