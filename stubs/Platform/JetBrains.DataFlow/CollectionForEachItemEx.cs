// Stand-in for the platform's following of a collection's items through its plain interface: a collection with events
// gives each item, present or added later, with a lifetime that lasts while it stays; another gives the items it holds
// now, for the whole lifetime.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class CollectionForEachItemEx
  {
    public static void ForEachItem<T>(this ICollection<T> collection, Lifetime lifetime, Action<Lifetime, T> handler)
    {
      if (collection is IReadonlyCollectionEvents<T> events)
      {
        events.ForEachItem(lifetime, handler);
        return;
      }
      foreach (var item in collection.ToList())
        handler(lifetime, item);
    }
  }
}
