// Stand-in for the platform's maps of a key-value database: each map, by its name, is kept for as long as the database,
// its values written and read back through the marshallers given.
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Application.PersistentMap
{
  /// <summary>
  /// Keeps each named map of a database in memory, in a table tied weakly to the database object,
  /// so a second GetMap with the same name returns the same map, with the marshallers it was first
  /// made with. Values are kept as the bytes the value marshaller writes and are read back on each
  /// access, while keys are held as they are. Unlike the platform, whose maps persist in the
  /// database's files, nothing here reaches disk.
  /// </summary>
  public static class KeyValueDbEx
  {
    private static readonly ConditionalWeakTable<IKeyValueDb, Dictionary<string, object>> ourMaps = new ConditionalWeakTable<IKeyValueDb, Dictionary<string, object>>();

    /// <summary>The map of the name; the flag (whether the map is checked on open) is for reading only.</summary>
    public static IPersistentSortedMap<TKey, TValue> GetMap<TKey, TValue>(this IKeyValueDb db, string name, IUnsafeMarshaller<TKey> keyMarshaller,
      IUnsafeMarshaller<TValue> valueMarshaller, bool checkOnOpen)
    {
      var maps = ourMaps.GetOrCreateValue(db);
      lock (maps)
      {
        if (!maps.TryGetValue(name, out var map))
          maps[name] = map = new Map<TKey, TValue>(keyMarshaller, valueMarshaller);
        return (IPersistentSortedMap<TKey, TValue>) map;
      }
    }

    /// <summary>Keys and values stored as the marshallers write them.</summary>
    private sealed class Map<TKey, TValue> : IPersistentSortedMap<TKey, TValue>
    {
      private readonly SortedDictionary<TKey, byte[]> myValues = new SortedDictionary<TKey, byte[]>();
      private readonly IUnsafeMarshaller<TKey> myKeyMarshaller;
      private readonly IUnsafeMarshaller<TValue> myValueMarshaller;

      public Map(IUnsafeMarshaller<TKey> keyMarshaller, IUnsafeMarshaller<TValue> valueMarshaller)
      {
        myKeyMarshaller = keyMarshaller;
        myValueMarshaller = valueMarshaller;
      }

      private byte[] Write(TValue value)
      {
        var stream = new MemoryStream();
        using (var writer = new UnsafeWriter(stream))
          myValueMarshaller.Marshal(writer, value);
        return stream.ToArray();
      }

      private TValue Read(byte[] bytes) => myValueMarshaller.Unmarshal(new UnsafeReader(new MemoryStream(bytes)));

      public void AddRange(IEnumerable<KeyValuePair<TKey, TValue>> pairs)
      {
        foreach (var pair in pairs)
          this[pair.Key] = pair.Value;
      }

      public TValue this[TKey key]
      {
        get
        {
          lock (myValues)
            return Read(myValues[key]);
        }
        set
        {
          var bytes = Write(value);
          lock (myValues)
            myValues[key] = bytes;
        }
      }

      public ICollection<TKey> Keys
      {
        get
        {
          lock (myValues)
            return new List<TKey>(myValues.Keys);
        }
      }

      public ICollection<TValue> Values
      {
        get
        {
          var values = new List<TValue>();
          foreach (var pair in this)
            values.Add(pair.Value);
          return values;
        }
      }

      public int Count
      {
        get
        {
          lock (myValues)
            return myValues.Count;
        }
      }

      public bool IsReadOnly => false;

      public void Add(TKey key, TValue value)
      {
        var bytes = Write(value);
        lock (myValues)
          myValues.Add(key, bytes);
      }

      public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

      public void Clear()
      {
        lock (myValues)
          myValues.Clear();
      }

      public bool Contains(KeyValuePair<TKey, TValue> item) => TryGetValue(item.Key, out var value) && Equals(value, item.Value);

      public bool ContainsKey(TKey key)
      {
        lock (myValues)
          return myValues.ContainsKey(key);
      }

      public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
      {
        foreach (var pair in this)
          array[arrayIndex++] = pair;
      }

      public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
      {
        List<KeyValuePair<TKey, byte[]>> pairs;
        lock (myValues)
          pairs = new List<KeyValuePair<TKey, byte[]>>(myValues);
        foreach (var pair in pairs)
          yield return new KeyValuePair<TKey, TValue>(pair.Key, Read(pair.Value));
      }

      public bool Remove(TKey key)
      {
        lock (myValues)
          return myValues.Remove(key);
      }

      public bool Remove(KeyValuePair<TKey, TValue> item) => Contains(item) && Remove(item.Key);

      public bool TryGetValue(TKey key, out TValue value)
      {
        byte[] bytes;
        lock (myValues)
          if (!myValues.TryGetValue(key, out bytes))
          {
            value = default(TValue);
            return false;
          }
        value = Read(bytes);
        return true;
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
  }
}
