// Stand-in for the platform's dictionary helper that gives a default for a missing key.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public static class DictionaryEx
  {
    /// <summary>The value of the key; the default given when there is none.</summary>
    public static TValue GetValueSafe<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) =>
      dictionary.TryGetValue(key, out var value) ? value : defaultValue;
  }
}
