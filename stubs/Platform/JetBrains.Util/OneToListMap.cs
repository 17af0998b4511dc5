// Stand-in for the platform's one-to-many map: each key holds a list of values; the keys are compared by the given
// comparer, and the map lists its keys with their values in the order the keys were first added.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Util
{
  public class OneToListMap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, IList<TValue>>>
  {
    private readonly Dictionary<TKey, List<TValue>> myMap;
    private readonly List<TKey> myKeys = new List<TKey>();

    public OneToListMap() : this(EqualityComparer<TKey>.Default)
    {
    }

    public OneToListMap(IEqualityComparer<TKey> comparer)
    {
      myMap = new Dictionary<TKey, List<TValue>>(comparer);
    }

    public void Add(TKey key, TValue value)
    {
      List<TValue> values;
      if (!myMap.TryGetValue(key, out values))
      {
        myMap[key] = values = new List<TValue>();
        myKeys.Add(key);
      }
      values.Add(value);
    }

    public void AddValue(TKey key, TValue value) => Add(key, value);

    public void AddValueRange(TKey key, IEnumerable<TValue> values)
    {
      foreach (var value in values)
        Add(key, value);
    }

    public bool ContainsKey(TKey key) => myMap.ContainsKey(key);

    /// <summary>Takes the value from the key's list; the key goes with its last value.</summary>
    public void Remove(TKey key, TValue value)
    {
      if (!myMap.TryGetValue(key, out var values) || !values.Remove(value) || values.Count > 0)
        return;
      myMap.Remove(key);
      myKeys.Remove(key);
    }

    public void Clear()
    {
      myMap.Clear();
      myKeys.Clear();
    }

    /// <summary>The keys, in the order they were first added.</summary>
    public IEnumerable<TKey> Keys => myKeys.ToList();

    /// <summary>The values under the key, in the order added; empty when there are none.</summary>
    public IList<TValue> this[TKey key]
    {
      get
      {
        List<TValue> values;
        return myMap.TryGetValue(key, out values) ? values : (IList<TValue>) new TValue[0];
      }
    }

    public IEnumerator<KeyValuePair<TKey, IList<TValue>>> GetEnumerator() =>
      myKeys.Select(key => new KeyValuePair<TKey, IList<TValue>>(key, myMap[key])).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>The values of all keys, key by key.</summary>
    public IEnumerable<TValue> Values => myKeys.SelectMany(key => myMap[key]);

    /// <summary>Drops the key with its values.</summary>
    public void RemoveKey(TKey key)
    {
      if (myMap.Remove(key))
        myKeys.RemoveAll(k => myMap.Comparer.Equals(k, key));
    }
  }
}
