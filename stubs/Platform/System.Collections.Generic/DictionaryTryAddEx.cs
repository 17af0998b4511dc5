// Stand-in for .NET's CollectionExtensions.TryAdd, which .NET Framework 4.8 lacks: adds the value under the key unless
// the key is there already.
namespace System.Collections.Generic
{
  public static class DictionaryTryAddEx
  {
    /// <summary>True when the value was added; false, and nothing changed, when the key was there.</summary>
    public static bool TryAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
      if (dictionary.ContainsKey(key))
        return false;
      dictionary.Add(key, value);
      return true;
    }
  }
}
