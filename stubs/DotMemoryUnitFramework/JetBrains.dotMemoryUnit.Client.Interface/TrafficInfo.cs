// Stand-in for the memory unit-testing framework's result of a traffic query: what was allocated and what of it was
// collected.
using System;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  [Serializable]
  public struct TrafficInfo
  {
    public TrafficInfo(MemoryInfo allocatedMemory, MemoryInfo collectedMemory)
    {
      AllocatedMemory = allocatedMemory;
      CollectedMemory = collectedMemory;
    }

    public MemoryInfo AllocatedMemory { get; }

    public MemoryInfo CollectedMemory { get; }
  }
}
