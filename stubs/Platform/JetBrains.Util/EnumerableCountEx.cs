// Stand-in for the platform's count tests of sequences.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Util
{
  public static class EnumerableCountEx
  {
    /// <summary>Whether the sequence has the count of items or more (it is read no further).</summary>
    public static bool HasAtLeast<T>(this IEnumerable<T> items, int count) => items.Take(count).Count() == count;
  }
}
