// Stand-in for the platform's collection helpers.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public static class CollectionUtil
  {
    /// <summary>Returns the value under the key, first adding the given value when there is none.</summary>
    public static TValue GetOrCreateValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
      TValue existing;
      if (dictionary.TryGetValue(key, out existing))
        return existing;
      dictionary.Add(key, value);
      return value;
    }

    /// <summary>Returns the value under the key, first adding one that the factory makes when there is none.</summary>
    public static TValue GetOrCreateValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, System.Func<TValue> factory)
    {
      TValue existing;
      if (dictionary.TryGetValue(key, out existing))
        return existing;
      var value = factory();
      dictionary.Add(key, value);
      return value;
    }

    public static bool IsEmpty<T>(this IEnumerable<T> items) => !System.Linq.Enumerable.Any(items);

    public static void ForEach<T>(this IEnumerable<T> items, System.Action<T> action)
    {
      foreach (var item in items)
        action(item);
    }

    /// <summary>The items in their default order.</summary>
    public static IEnumerable<T> OrderBy<T>(this IEnumerable<T> items) => System.Linq.Enumerable.OrderBy(items, item => item);

    /// <summary>The texts joined by the separator.</summary>
    public static string AggregateString(this IEnumerable<string> items, string separator) => string.Join(separator, items);

    /// <summary>The items as an array; an array is returned as it is.</summary>
    public static T[] AsArray<T>(this IEnumerable<T> items) => items as T[] ?? System.Linq.Enumerable.ToArray(items);

    /// <summary>Lets a key and value pair be taken apart as (key, value).</summary>
    public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
    {
      key = pair.Key;
      value = pair.Value;
    }

    /// <summary>The items' texts joined by the separator.</summary>
    public static string ObjectsToString<T>(this IEnumerable<T> items, string separator) => string.Join(separator, items);
  }
}
