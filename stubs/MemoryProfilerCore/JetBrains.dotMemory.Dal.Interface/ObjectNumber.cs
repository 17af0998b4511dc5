// Stand-in for the memory profiler's number of an object in a snapshot: its index in the snapshot's object table.
using System;

namespace JetBrains.dotMemory.Dal.Interface
{
  [Serializable]
  public readonly struct ObjectNumber : IEquatable<ObjectNumber>
  {
    public ObjectNumber(int index)
    {
      Index = index;
    }

    public int Index { get; }

    public static explicit operator int(ObjectNumber number) => number.Index;

    public bool Equals(ObjectNumber other) => Index == other.Index;

    public override bool Equals(object obj) => obj is ObjectNumber other && Equals(other);

    public override int GetHashCode() => Index;
  }
}
