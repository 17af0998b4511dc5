// Stand-in for the platform's adding of items to a collection with events for as long as a lifetime lasts.
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class CollectionEventsAddRangeEx
  {
    /// <summary>Each item is added.</summary>
    public static void AddRange<T>(this ICollectionEvents<T> collection, IEnumerable<T> items)
    {
      foreach (var item in items)
        collection.Add(item);
    }

    /// <summary>Each item is added now and removed when the lifetime ends.</summary>
    public static void AddRange<T>(this ICollectionEvents<T> collection, Lifetime lifetime, IEnumerable<T> items)
    {
      foreach (var item in items)
      {
        collection.Add(item);
        lifetime.OnTermination(() => collection.Remove(item));
      }
    }
  }
}
