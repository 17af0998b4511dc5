// Stand-in for the protocol framework's id of an entity: a model's members get ids mixed from their owner's id and
// their names, so both sides name them alike; other entities get the next free id of their side.
using System;

namespace JetBrains.Rd
{
  public readonly struct RdId : IEquatable<RdId>
  {
    public RdId(long value)
    {
      Value = value;
    }

    public long Value { get; }

    public static RdId Root => new RdId(1);

    public bool IsNil => Value == 0;

    /// <summary>The id of a member named so, below this one: an FNV-1a hash of this id and the name.</summary>
    public RdId Mix(string name)
    {
      var hash = 14695981039346656037UL ^ (ulong) Value;
      foreach (var c in name)
        hash = (hash ^ c) * 1099511628211UL;
      return new RdId(hash == 0 ? 1 : (long) hash);
    }

    public bool Equals(RdId other) => Value == other.Value;

    public override bool Equals(object obj) => obj is RdId other && Equals(other);

    public override int GetHashCode() => Value.GetHashCode();

    public override string ToString() => Value.ToString();
  }
}
