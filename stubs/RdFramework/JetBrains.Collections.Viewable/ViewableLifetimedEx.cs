// Stand-in for the protocol framework's items and entries that stand while a lifetime lasts: added now, removed when it
// ends.
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public static class ViewableLifetimedEx
  {
    public static void AddLifetimed<T>(this IViewableSet<T> set, Lifetime lifetime, T item)
    {
      set.Add(item);
      lifetime.OnTermination(() => set.Remove(item));
    }

    public static void Add<TKey, TValue>(this IViewableMap<TKey, TValue> map, Lifetime lifetime, TKey key, TValue value)
    {
      map[key] = value;
      lifetime.OnTermination(() => map.Remove(key));
    }
  }
}
