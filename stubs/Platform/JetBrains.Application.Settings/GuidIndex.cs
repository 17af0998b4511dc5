// Stand-in for the platform's index of a settings key instance that is a new unique value.
using System;

namespace JetBrains.Application.Settings
{
  public sealed class GuidIndex
  {
    public GuidIndex(Guid value)
    {
      Value = value;
    }

    public Guid Value { get; }

    public static GuidIndex NewGuid() => new GuidIndex(Guid.NewGuid());

    /// <summary>The index of none.</summary>
    public static readonly GuidIndex Empty = new GuidIndex(Guid.Empty);

    public override bool Equals(object obj) => obj is GuidIndex other && other.Value == Value;

    public override int GetHashCode() => Value.GetHashCode();

    public override string ToString() => Value.ToString();
  }
}
