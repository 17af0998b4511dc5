// Stand-in for the platform's conversion of a sequence into a hash set.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.Collections
{
  public static class JetHashSetEx
  {
    public static JetHashSet<T> ToJetHashSet<T>(this IEnumerable<T> items)
    {
      var set = new JetHashSet<T>();
      set.AddRange(items);
      return set;
    }
  }
}
