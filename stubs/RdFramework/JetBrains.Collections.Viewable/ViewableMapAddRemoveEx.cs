// Stand-in for the protocol framework's advice of a map's changes while the lifetime lasts: each entry there now or put
// later as added, and as removed when it leaves the map or is replaced.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public static class ViewableMapAddRemoveEx
  {
    public static void AdviseAddRemove<TKey, TValue>(this IViewableMap<TKey, TValue> map, Lifetime lifetime, Action<AddRemove, TKey, TValue> handler) =>
      map.View(lifetime, (entryLifetime, key, value) =>
      {
        handler(AddRemove.Add, key, value);
        entryLifetime.OnTermination(() =>
        {
          if (lifetime.IsAlive)
            handler(AddRemove.Remove, key, value);
        });
      });
  }
}
