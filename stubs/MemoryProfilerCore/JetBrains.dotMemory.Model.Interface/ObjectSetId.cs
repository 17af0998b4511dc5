// Stand-in for the memory profiler's id of an object set.
using System;

namespace JetBrains.dotMemory.Model.Interface
{
  public sealed class ObjectSetId
  {
    private readonly Guid myGuid;

    private ObjectSetId(Guid guid)
    {
      myGuid = guid;
    }

    public static ObjectSetId NewId() => new ObjectSetId(Guid.NewGuid());

    public override string ToString() => myGuid.ToString();
  }
}
