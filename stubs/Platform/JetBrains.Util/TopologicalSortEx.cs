// Stand-in for the platform's order of items that a partial order compares (null: not comparable): each item comes
// after those that come before it, and otherwise in the order given.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Util
{
  public static class TopologicalSortEx
  {
    public static IList<T> TopoSort<T>(this IEnumerable<T> items, Func<T, T, int?> compare)
    {
      var pending = items.ToList();
      var sorted = new List<T>(pending.Count);
      while (pending.Count > 0)
      {
        // The first item that none comes before; the first of all when they come before one another in a circle.
        var index = Math.Max(0, pending.FindIndex(item => !pending.Any(other => compare(other, item) < 0)));
        sorted.Add(pending[index]);
        pending.RemoveAt(index);
      }
      return sorted;
    }
  }
}
