// Stand-in for the platform's map of each key to a set of values.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Util
{
  public class OneToSetMap<TKey, TValue>
  {
    private readonly Dictionary<TKey, HashSet<TValue>> myMap;

    public OneToSetMap() : this(EqualityComparer<TKey>.Default)
    {
    }

    /// <summary>A map whose keys are told apart by the comparer.</summary>
    public OneToSetMap(IEqualityComparer<TKey> comparer)
    {
      myMap = new Dictionary<TKey, HashSet<TValue>>(comparer);
    }

    /// <summary>Each key with its values.</summary>
    public IEnumerator<KeyValuePair<TKey, IReadOnlyCollection<TValue>>> GetEnumerator() =>
      myMap.Keys.ToList().Select(key => new KeyValuePair<TKey, IReadOnlyCollection<TValue>>(key, GetReadOnlyValues(key))).GetEnumerator();

    /// <summary>The number of keys that have values.</summary>
    public int Count => myMap.Count;

    /// <summary>The key's values; none when it has none.</summary>
    public IEnumerable<TValue> this[TKey key] => GetReadOnlyValues(key);

    public bool ContainsKey(TKey key) => myMap.ContainsKey(key);

    /// <summary>The keys that have values.</summary>
    public ICollection<TKey> Keys => myMap.Keys;

    /// <summary>Whether the key holds the value.</summary>
    public bool ContainsPair(TKey key, TValue value) => myMap.TryGetValue(key, out var values) && values.Contains(value);

    public IReadOnlyCollection<TValue> GetReadOnlyValues(TKey key) =>
      myMap.TryGetValue(key, out var values) ? values.ToList() : (IReadOnlyCollection<TValue>) new TValue[0];

    /// <summary>Adds the value to the key's; false when it has it already.</summary>
    public bool Add(TKey key, TValue value)
    {
      if (!myMap.TryGetValue(key, out var values))
        myMap[key] = values = new HashSet<TValue>();
      return values.Add(value);
    }

    /// <summary>Removes the value from the key's (and the key, once it has none); false when it hadn't it.</summary>
    public bool Remove(TKey key, TValue value)
    {
      if (!myMap.TryGetValue(key, out var values) || !values.Remove(value))
        return false;
      if (values.Count == 0)
        myMap.Remove(key);
      return true;
    }

    public void Clear() => myMap.Clear();

    public void AddRange(TKey key, IEnumerable<TValue> values)
    {
      foreach (var value in values)
        Add(key, value);
    }

    /// <summary>Removes the key with its values; false when it had none.</summary>
    public bool RemoveKey(TKey key) => myMap.Remove(key);
  }
}
