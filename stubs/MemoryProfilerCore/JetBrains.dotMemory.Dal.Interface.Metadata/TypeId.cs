// Stand-in for the memory profiler's id of a type in a snapshot: its index in the snapshot's type table.
using System;

namespace JetBrains.dotMemory.Dal.Interface.Metadata
{
  [Serializable]
  public readonly struct TypeId : IEquatable<TypeId>, IComparable<TypeId>
  {
    public TypeId(int index)
    {
      Index = index;
    }

    public int Index { get; }

    public bool Equals(TypeId other) => Index == other.Index;

    public override bool Equals(object obj) => obj is TypeId other && Equals(other);

    public override int GetHashCode() => Index;

    public int CompareTo(TypeId other) => Index.CompareTo(other.Index);

    public override string ToString() => "Type#" + Index;
  }
}
