// Stand-in for the memory profiler's number of a garbage collection in the profiled process.
using System;

namespace JetBrains.dotMemory.Dal.Interface
{
  [Serializable]
  public readonly struct GCNumber : IEquatable<GCNumber>
  {
    public GCNumber(int value)
    {
      Value = value;
    }

    public int Value { get; }

    public static implicit operator int(GCNumber number) => number.Value;

    public static explicit operator GCNumber(int value) => new GCNumber(value);

    public bool Equals(GCNumber other) => Value == other.Value;

    public override bool Equals(object obj) => obj is GCNumber other && Equals(other);

    public override int GetHashCode() => Value;

    public override string ToString() => "GC#" + Value;
  }
}
