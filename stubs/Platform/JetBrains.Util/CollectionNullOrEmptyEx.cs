// Stand-in for the platform's check of a collection that may be null: null or without items.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public static class CollectionNullOrEmptyEx
  {
    public static bool IsNullOrEmpty<T>(this ICollection<T> items) => items == null || items.Count == 0;

    public static bool IsNullOrEmpty<T>(this IEnumerable<T> items) => items == null || !System.Linq.Enumerable.Any(items);
  }
}
