// Stand-in for the platform's map of a key-value database, sorted by its keys.
using System.Collections.Generic;

namespace JetBrains.Util.PersistentMap
{
  public interface IPersistentSortedMap<TKey, TValue> : IDictionary<TKey, TValue>
  {
    void AddRange(IEnumerable<KeyValuePair<TKey, TValue>> pairs);
  }
}
