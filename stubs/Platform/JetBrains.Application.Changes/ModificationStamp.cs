// Stand-in for the platform's modification stamp of a document, which each change moves on.
using System;

namespace JetBrains.Application.Changes
{
  /// <summary>A document's stamp: equal stamps name one version of the document.</summary>
  public readonly struct ModificationStamp : IEquatable<ModificationStamp>
  {
    public ModificationStamp(long value)
    {
      Value = value;
    }

    public long Value { get; }

    public bool Equals(ModificationStamp other) => Value == other.Value;

    public override bool Equals(object obj) => obj is ModificationStamp other && Equals(other);

    public override int GetHashCode() => Value.GetHashCode();

    public static bool operator ==(ModificationStamp left, ModificationStamp right) => left.Equals(right);

    public static bool operator !=(ModificationStamp left, ModificationStamp right) => !left.Equals(right);

    public override string ToString() => "Stamp " + Value;
  }
}
