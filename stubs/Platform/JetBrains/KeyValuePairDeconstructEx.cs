// Stand-in for the platform's deconstruction of a dictionary's pair into its key and value, found from any namespace
// of the platform.
using System.Collections.Generic;

namespace JetBrains
{
  public static class KeyValuePairDeconstructEx
  {
    public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
    {
      key = pair.Key;
      value = pair.Value;
    }
  }
}
