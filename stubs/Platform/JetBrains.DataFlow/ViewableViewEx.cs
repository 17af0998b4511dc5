// Stand-in for the platform's view of a viewable collection: a handler of each item there and added, and one of each
// item removed, while the lifetime lasts (the stand-ins' viewable collection is the list of ListEvents).
using System;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class ViewableViewEx
  {
    public static void View<T>(this IViewable<T> viewable, Lifetime lifetime, Action<T> added, Action<T> removed) =>
      ((ListEvents<T>)viewable).View(lifetime, added, removed);
  }
}
