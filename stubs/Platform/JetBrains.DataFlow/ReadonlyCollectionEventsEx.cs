// Stand-in for the platform's view of a collection with events: the handler gets each item, present or added later,
// with a lifetime that lasts while the item stays.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class ReadonlyCollectionEventsEx
  {
    public static void View<T>(this IReadonlyCollectionEvents<T> collection, Lifetime lifetime, Action<Lifetime, T> handler)
    {
      collection.ForEachItem(lifetime, handler);
    }
  }
}
