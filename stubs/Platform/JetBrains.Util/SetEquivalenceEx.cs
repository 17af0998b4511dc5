// Stand-in for the platform's test of two sets holding the same items.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public static class SetEquivalenceEx
  {
    public static bool IsEquivalentTo<T>(this ISet<T> set, IEnumerable<T> other) => other != null && set.SetEquals(other);
  }
}
