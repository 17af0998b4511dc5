// Stand-in for the platform's helpers of collections: a sequence taken as a collection, and adding or removing several
// items.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Util
{
  public static class CollectionEx
  {
    /// <summary>The sequence itself when it is a collection already, else its items gathered once.</summary>
    public static ICollection<T> AsCollection<T>(this IEnumerable<T> items) => items as ICollection<T> ?? items.ToList();

    /// <summary>Adds each of the items to the collection.</summary>
    public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
      foreach (var item in items.ToList())
        collection.Add(item);
    }

    /// <summary>Removes each of the items from the collection.</summary>
    public static void RemoveRange<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
      foreach (var item in items.ToList())
        collection.Remove(item);
    }
  }
}
