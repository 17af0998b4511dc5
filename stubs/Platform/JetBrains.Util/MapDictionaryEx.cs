// Stand-in for the platform's map of items by a key taken from each: the items of each key, in the order given.
using System;
using System.Collections.Generic;

namespace JetBrains.Util
{
  public static class MapDictionaryEx
  {
    public static IDictionary<TKey, IList<T>> MapDictionary<T, TKey>(this IEnumerable<T> items, Func<T, TKey> key)
    {
      var map = new Dictionary<TKey, IList<T>>();
      foreach (var item in items)
      {
        if (!map.TryGetValue(key(item), out var list))
          map[key(item)] = list = new List<T>();
        list.Add(item);
      }
      return map;
    }
  }
}
