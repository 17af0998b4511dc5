// Stand-in for the platform's collection helpers.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public static class CollectionUtil
  {
    /// <summary>The list as a read-only collection.</summary>
    public static IReadOnlyCollection<T> AsReadOnlyCollection<T>(this IList<T> items) => items as IReadOnlyCollection<T> ?? new List<T>(items);

    /// <summary>Whether both arrays are null, or hold equal items in the same order.</summary>
    public static bool StructuralEquals<T>(this T[] items, T[] other)
    {
      if (items == null || other == null)
        return items == other;
      if (items.Length != other.Length)
        return false;
      for (var i = 0; i < items.Length; i++)
        if (!EqualityComparer<T>.Default.Equals(items[i], other[i]))
          return false;
      return true;
    }

    /// <summary>The items as a read-only list: the sequence itself when it is one, else a new list of them.</summary>
    public static IReadOnlyList<T> ToIReadOnlyList<T>(this IEnumerable<T> items) => items as IReadOnlyList<T> ?? new List<T>(items);

    /// <summary>The items as a list: the sequence itself when it is one, else a new list of them.</summary>
    /// <summary>Whether there are more items than the count.</summary>
    public static bool HasMoreThan<T>(this IEnumerable<T> items, int count) => System.Linq.Enumerable.Any(System.Linq.Enumerable.Skip(items, count));

    public static IList<T> AsList<T>(this IEnumerable<T> items) => items as IList<T> ?? new List<T>(items);

    /// <summary>The items as a list: the sequence itself when it is one, else a new list of them.</summary>
    public static IList<T> AsIList<T>(this IEnumerable<T> items) => items as IList<T> ?? new List<T>(items);

    /// <summary>Whether one of the items equals the one given.</summary>
    public static bool Contains<T>(IEnumerable<T> items, T item)
    {
      foreach (var other in items)
        if (EqualityComparer<T>.Default.Equals(other, item))
          return true;
      return false;
    }

    /// <summary>The items but those equal to the one given.</summary>
    public static IEnumerable<T> Except<T>(this IEnumerable<T> items, T item)
    {
      foreach (var other in items)
        if (!EqualityComparer<T>.Default.Equals(other, item))
          yield return other;
    }

    /// <summary>Throws unless the two hold the same items, each as many times, in any order.</summary>
    public static void AssertEquivalentTo<T>(IEnumerable<T> actual, IEnumerable<T> expected)
    {
      var counts = new Dictionary<T, int>();
      foreach (var item in expected)
        counts[item] = counts.TryGetValue(item, out var count) ? count + 1 : 1;
      foreach (var item in actual)
      {
        if (!counts.TryGetValue(item, out var count) || count == 0)
          throw new System.InvalidOperationException("Unexpected item " + item);
        counts[item] = count - 1;
      }
      foreach (var left in counts)
        if (left.Value > 0)
          throw new System.InvalidOperationException("Missing item " + left.Key);
    }

    /// <summary>The item, then the items.</summary>
    public static IEnumerable<T> Prepend<T>(IEnumerable<T> items, T item)
    {
      yield return item;
      foreach (var other in items)
        yield return other;
    }

    /// <summary>The item, then what the step gives from it, and so on, until the step gives null.</summary>
    public static IEnumerable<T> TraverseAcross<T>(this T item, System.Func<T, T> step) where T : class
    {
      for (var current = item; current != null; current = step(current))
        yield return current;
    }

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

    /// <summary>The value under the key, or the default when there is none.</summary>
    public static TValue GetValueSafe<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
    {
      TValue value;
      return dictionary.TryGetValue(key, out value) ? value : default(TValue);
    }

    /// <summary>The value under the key, or the default when there is none.</summary>
    public static TValue TryGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) => dictionary.GetValueSafe(key);

    /// <summary>The results of the selector that are not null.</summary>
    public static IEnumerable<TResult> SelectNotNull<T, TResult>(this IEnumerable<T> items, System.Func<T, TResult> selector) where TResult : class
    {
      foreach (var item in items)
      {
        var result = selector(item);
        if (result != null)
          yield return result;
      }
    }

    /// <summary>Whether there is an item (not an extension, beside LINQ's).</summary>
    public static bool Any<T>(IEnumerable<T> items) => System.Linq.Enumerable.Any(items);

    /// <summary>The only item that matches, or the default when none or more than one does.</summary>
    public static T SingleItem<T>(this IEnumerable<T> items, System.Func<T, bool> predicate) => System.Linq.Enumerable.Where(items, predicate).SingleItem();

    /// <summary>The only item, or the default when there are none or more than one.</summary>
    public static T SingleItem<T>(this IEnumerable<T> items)
    {
      var list = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Take(items, 2));
      return list.Count == 1 ? list[0] : default(T);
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

    /// <summary>The first item that is not null; null when there is none.</summary>
    public static T FirstNotNull<T>(this IEnumerable<T> items) where T : class => System.Linq.Enumerable.FirstOrDefault(items, item => item != null);

    /// <summary>The items that are not null.</summary>
    public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> items) where T : class => System.Linq.Enumerable.Where(items, item => item != null);

    /// <summary>The items that are not null and that fit the condition.</summary>
    public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> items, System.Func<T, bool> condition) where T : class =>
      System.Linq.Enumerable.Where(items, item => item != null && condition(item));

    /// <summary>The items, the first of each key only. (A selector of a typed key takes JetBrains.Collections'.)</summary>
    public static IEnumerable<T> Distinct<T>(this IEnumerable<T> items, System.Func<T, object> key) =>
      System.Linq.Enumerable.Select(System.Linq.Enumerable.GroupBy(items, key), group => System.Linq.Enumerable.First(group));

    /// <summary>True when there is exactly one item.</summary>
    public static bool IsSingle<T>(this IEnumerable<T> items) => System.Linq.Enumerable.Count(System.Linq.Enumerable.Take(items, 2)) == 1;

    public static JetHashSet<T> ToJetHashSet<T>(this IEnumerable<T> items)
    {
      var set = new JetHashSet<T>();
      set.AddRange(items);
      return set;
    }

    /// <summary>A hash of the items in their order, so that lists with equal items hash alike.</summary>
    public static int GetHashCode<T>(IEnumerable<T> items)
    {
      unchecked
      {
        var hash = 0;
        foreach (var item in items)
          hash = hash * 31 + (item == null ? 0 : item.GetHashCode());
        return hash;
      }
    }
  
    public static bool IsNullOrEmpty<T>(ICollection<T> items) => items == null || items.Count == 0;

    /// <summary>The value of the key; when there is none, the factory makes it from the key and it is added.</summary>
    public static TValue GetOrCreateValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, System.Func<TKey, TValue> factory)
    {
      if (!dictionary.TryGetValue(key, out var value))
        dictionary[key] = value = factory(key);
      return value;
    }

    /// <summary>True when there are two items or more.</summary>
    public static bool HasMultiple<T>(this IEnumerable<T> items) => System.Linq.Enumerable.Count(System.Linq.Enumerable.Take(items, 2)) == 2;

    /// <summary>The items, each quoted where needed, in braces: {a, "b c"}; "(null)" for no collection.</summary>
    public static string QuoteSetIfNeeded<T>(this IEnumerable<T> items) =>
      items == null ? "(null)" : "{" + string.Join(", ", System.Linq.Enumerable.Select(items, item => item == null ? "null" : item.ToString().QuoteIfNeeded())) + "}";

    /// <summary>The items, each quoted where needed, separated by commas.</summary>
    public static string QuoteListIfNeeded<T>(this IEnumerable<T> items) =>
      string.Join(", ", System.Linq.Enumerable.Select(items, item => item == null ? "null" : item.ToString().QuoteIfNeeded()));

    /// <summary>The items written by the appender, separated.</summary>
    public static string AggregateString<T>(this IEnumerable<T> items, string separator, System.Func<System.Text.StringBuilder, T, System.Text.StringBuilder> append) =>
      items.AggregateString("", separator, append);

    /// <summary>The header, then the items as the function appends them, with the separator between them.</summary>
    public static string AggregateString<T>(this IEnumerable<T> items, string header, string separator, System.Func<System.Text.StringBuilder, T, System.Text.StringBuilder> append)
    {
      var builder = new System.Text.StringBuilder(header);
      var first = true;
      foreach (var item in items)
      {
        if (!first)
          builder.Append(separator);
        first = false;
        append(builder, item);
      }
      return builder.ToString();
    }

    /// <summary>The only item, else the first; fails with the message when there is none.</summary>
    public static T SingleOrFirstOrDefaultErr<T>(this IEnumerable<T> items, string message)
    {
      foreach (var item in items)
        return item;
      throw new System.InvalidOperationException(message);
    }

    /// <summary>The only item; the first one, with the formatted message logged as an error, when there are more; the
    /// default when there is none.</summary>
    public static T SingleOrFirstOrDefaultErr<T>(this IEnumerable<T> items, string format, params object[] args)
    {
      var two = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Take(items, 2));
      if (two.Count > 1)
        JetBrains.Util.Logging.Logger.LogError(format, args);
      return two.Count > 0 ? two[0] : default;
    }

    /// <summary>The first item, or the given value when there is none.</summary>
    public static T FirstOrDefault<T>(this IEnumerable<T> items, T defaultValue)
    {
      foreach (var item in items)
        return item;
      return defaultValue;
    }
      public static bool IsNullOrEmpty<T>(this T[] items) => items == null || items.Length == 0;

    /// <summary>The items, then the one more.</summary>
    public static IEnumerable<T> Concat<T>(this IEnumerable<T> items, T item) => System.Linq.Enumerable.Concat(items, new[] {item});
}
}
