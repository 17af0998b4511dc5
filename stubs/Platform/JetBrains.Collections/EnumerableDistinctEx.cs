// Stand-in for the platform's collection helper that keeps one item per key.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Collections
{
  public static class EnumerableDistinctEx
  {
    /// <summary>The items, the first of each key only.</summary>
    public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> items, Func<T, TKey> key) => items.GroupBy(key).Select(group => group.First());
  }
}
