// Stand-in for the platform's look-up of a dictionary's value with a default for a key that it does not hold.
using System.Collections.Generic;

namespace JetBrains.Util
{
  public static class DictionaryDefaultValueEx
  {
    public static TValue TryGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) =>
      dictionary.TryGetValue(key, out var value) ? value : defaultValue;
  }
}
