// Stand-in for the memory profiler's unique id that the ids of its entities convert to.
using System;

namespace JetBrains.dotMemory.Core
{
  [Serializable]
  public readonly struct Uid : IEquatable<Uid>
  {
    public Uid(Guid guid)
    {
      Guid = guid;
    }

    public Guid Guid { get; }

    public bool Equals(Uid other) => Guid == other.Guid;

    public override bool Equals(object obj) => obj is Uid other && Equals(other);

    public override int GetHashCode() => Guid.GetHashCode();

    public static bool operator ==(Uid left, Uid right) => left.Equals(right);

    public static bool operator !=(Uid left, Uid right) => !left.Equals(right);

    public override string ToString() => Guid.ToString();
  }
}
