// Stand-in for the protocol framework's helpers of its viewable collections: an item added for a lifetime, a list's
// items viewed with their indices, a map's entries viewed as pairs.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public static class ViewableCollectionEx
  {
    /// <summary>Adds the item and removes it when the lifetime ends.</summary>
    public static void Add<T>(this IViewableSet<T> set, Lifetime lifetime, T item)
    {
      set.Add(item);
      lifetime.OnTermination(() => set.Remove(item));
    }

    /// <summary>Views each item of the list with its index when it is viewed.</summary>
    public static void View<T>(this IViewableList<T> list, Lifetime lifetime, Action<Lifetime, int, T> handler) =>
      list.View(lifetime, (itemLifetime, item) => handler(itemLifetime, list.IndexOf(item), item));

    /// <summary>Views each entry of the map as a pair.</summary>
    public static void View<TKey, TValue>(this IViewableMap<TKey, TValue> map, Lifetime lifetime, Action<Lifetime, KeyValuePair<TKey, TValue>> handler) =>
      map.View(lifetime, (entryLifetime, key, value) => handler(entryLifetime, new KeyValuePair<TKey, TValue>(key, value)));
  }
}
