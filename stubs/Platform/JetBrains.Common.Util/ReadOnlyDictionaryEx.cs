// Stand-in for the common helpers of read-only dictionaries: a key's value, or the default given.
using System.Collections.Generic;

namespace JetBrains.Common.Util
{
  public static class ReadOnlyDictionaryEx
  {
    public static TValue GetValueSafe<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) =>
      dictionary.TryGetValue(key, out var value) ? value : defaultValue;
  }
}
