// Stand-in for the memory profiler's record of one object of a snapshot's heap.
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Dal.Interface.Metadata;

namespace JetBrains.dotMemory.Model
{
  public sealed class HeapObject
  {
    public HeapObject(long address, TypeId typeId, long size, GCNumber allocatedAfter)
    {
      Address = address;
      TypeId = typeId;
      Size = size;
      AllocatedAfter = allocatedAfter;
    }

    public long Address { get; }

    public TypeId TypeId { get; }

    public long Size { get; }

    /// <summary>The last collection before the object was allocated.</summary>
    public GCNumber AllocatedAfter { get; }
  }
}
