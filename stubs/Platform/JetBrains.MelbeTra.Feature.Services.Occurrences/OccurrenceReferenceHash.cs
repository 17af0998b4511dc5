// Stand-in for the product's comparer of occurrences (and other items of a browser) by their identity.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public sealed class OccurrenceReferenceHash : IEqualityComparer<object>
  {
    public static readonly OccurrenceReferenceHash Instance = new OccurrenceReferenceHash();

    public new bool Equals(object x, object y) => ReferenceEquals(x, y);

    public int GetHashCode(object obj) => obj == null ? 0 : RuntimeHelpers.GetHashCode(obj);
  }
}
