// Stand-in for the profiler's ordering of a history list: valid entries only, newest first, one of each.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Profiler.Util
{
  public static class CollectionReorderUtil
  {
    /// <summary>The valid items by descending key, each kept once (the newest of those the comparer finds equal).</summary>
    public static IEnumerable<T> Reorder<T>(this IEnumerable<T> items, Func<T, bool> isValid, IEqualityComparer<T> comparer, Func<T, long> key) =>
      items.Where(isValid).OrderByDescending(key).Distinct(comparer).ToList();
  }
}
