// Stand-in for the protocol framework's advice of a list's changes while the lifetime lasts: each item there now or added
// later as added, with its index, and as removed (with the index it was added at) when it leaves the list.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public static class ViewableListAddRemoveEx
  {
    public static void AdviseAddRemove<T>(this IViewableList<T> list, Lifetime lifetime, Action<AddRemove, int, T> handler) =>
      list.View(lifetime, (itemLifetime, item) =>
      {
        var index = list.IndexOf(item);
        handler(AddRemove.Add, index, item);
        itemLifetime.OnTermination(() =>
        {
          if (lifetime.IsAlive)
            handler(AddRemove.Remove, index, item);
        });
      });
  }
}
