// Stand-in for the platform's dictionary helpers: a default for a missing key, and an entry kept for a lifetime.
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.Util
{
  public static class DictionaryEx
  {
    /// <summary>The value of the key; the default given when there is none.</summary>
    public static TValue GetValueSafe<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) =>
      dictionary.TryGetValue(key, out var value) ? value : defaultValue;

    /// <summary>The same for a dictionary itself, which is also read-only's (so the call is not ambiguous beside the
    /// read-only dictionaries' helper).</summary>
    public static TValue GetValueSafe<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) =>
      dictionary.TryGetValue(key, out var value) ? value : defaultValue;

    /// <summary>Adds the entry (throwing when the key is there already) and removes it when the lifetime ends.</summary>
    public static void Add<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Lifetime lifetime, TKey key, TValue value)
    {
      dictionary.Add(key, value);
      lifetime.OnTermination(() => dictionary.Remove(key));
    }
  }
}
