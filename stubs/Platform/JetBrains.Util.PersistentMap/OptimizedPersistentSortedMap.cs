// Stand-in for the platform's persistent sorted map of an index: the map is kept in memory, read from its file when it
// is made and written to it (keys and values through their marshallers) when its lifetime ends.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using JetBrains.Lifetimes;

namespace JetBrains.Util.PersistentMap
{
  public class OptimizedPersistentSortedMap<TKey, TValue> : IPersistentSortedMap<TKey, TValue>
  {
    private readonly SortedDictionary<TKey, TValue> myMap = new SortedDictionary<TKey, TValue>();

    public OptimizedPersistentSortedMap(Lifetime lifetime, string path, IUnsafeMarshaller<TKey> keyMarshaller,
      IUnsafeMarshaller<TValue> valueMarshaller)
    {
      if (File.Exists(path))
        using (var stream = File.OpenRead(path))
        using (var reader = new UnsafeReader(stream))
          for (var count = reader.ReadInt32(); count > 0; count--)
          {
            var key = keyMarshaller.Unmarshal(reader);
            myMap[key] = valueMarshaller.Unmarshal(reader);
          }

      lifetime.OnTermination(() =>
      {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (var stream = File.Create(path))
        using (var writer = new UnsafeWriter(stream))
        {
          writer.Write(myMap.Count);
          foreach (var pair in myMap)
          {
            keyMarshaller.Marshal(writer, pair.Key);
            valueMarshaller.Marshal(writer, pair.Value);
          }
        }
      });
    }

    public TValue this[TKey key]
    {
      get => myMap[key];
      set => myMap[key] = value;
    }

    public ICollection<TKey> Keys => myMap.Keys;
    public ICollection<TValue> Values => myMap.Values;
    public int Count => myMap.Count;
    public bool IsReadOnly => false;

    public void Add(TKey key, TValue value) => myMap.Add(key, value);

    public void AddRange(IEnumerable<KeyValuePair<TKey, TValue>> pairs)
    {
      foreach (var pair in pairs)
        myMap.Add(pair.Key, pair.Value);
    }

    public bool ContainsKey(TKey key) => myMap.ContainsKey(key);

    public bool Remove(TKey key) => myMap.Remove(key);

    public bool TryGetValue(TKey key, out TValue value) => myMap.TryGetValue(key, out value);

    /// <summary>The value of the key, or the default when it holds none.</summary>
    public TValue TryGetValue(TKey key) => myMap.TryGetValue(key, out var value) ? value : default(TValue);

    public void Clear() => myMap.Clear();

    public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

    public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>) myMap).Contains(item);

    public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => myMap.CopyTo(array, arrayIndex);

    public bool Remove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>) myMap).Remove(item);

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => myMap.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
