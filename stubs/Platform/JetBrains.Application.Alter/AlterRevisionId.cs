// Stand-in for the platform's id of a revision of the alters' history.
using System;
using JetBrains.Util.Maths;

namespace JetBrains.Application.Alter
{
  /// <summary>A revision named by a 128-bit hash; equal hashes name one revision.</summary>
  public readonly struct AlterRevisionId : IEquatable<AlterRevisionId>
  {
    /// <summary>The revision that every history starts from.</summary>
    public static readonly AlterRevisionId Initial = new AlterRevisionId(default(OWORD));

    public AlterRevisionId(OWORD id)
    {
      Id = id;
    }

    public OWORD Id { get; }

    public bool Equals(AlterRevisionId other) => Id.Equals(other.Id);

    public override bool Equals(object obj) => obj is AlterRevisionId other && Equals(other);

    public override int GetHashCode() => Id.GetHashCode();

    public static bool operator ==(AlterRevisionId left, AlterRevisionId right) => left.Equals(right);

    public static bool operator !=(AlterRevisionId left, AlterRevisionId right) => !left.Equals(right);

    public override string ToString() => Id.ToString();
  }
}
