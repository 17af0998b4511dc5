// Stand-in for the platform's view of a list whose changes can be followed: a handler of each item there and added, and
// one of each item removed, while the lifetime lasts.
using System;
using System.Linq;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class CollectionEventsViewEx
  {
    public static void View<T>(this ListEvents<T> list, Lifetime lifetime, Action<T> added, Action<T> removed)
    {
      list.AddRemove.Advise(lifetime, args =>
      {
        if (args.IsAdding)
          added(args.Value);
        else
          removed(args.Value);
      });
      foreach (var item in list.ToList())
        added(item);
    }
  }
}
