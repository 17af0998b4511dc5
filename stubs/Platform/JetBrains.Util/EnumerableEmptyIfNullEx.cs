// Stand-in for the platform's reading of items that may be missing: none when they are.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Util
{
  public static class EnumerableEmptyIfNullEx
  {
    public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> items) => items ?? Enumerable.Empty<T>();
  }
}
