// Stand-in for the protocol framework's map (the newer namespace): an entry put or removed on one side is put or
// removed on the other; a value that is itself bindable is bound for as long as it stays in the map.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Rd.Base;
using JetBrains.Rd.Reflection;
using JetBrains.Serialization;

namespace JetBrains.Rd.Impl
{
  /// <summary>
  /// Keeps the entries in a collection of its own. Each put is sent as a true flag, the key and the
  /// value, and each removal as a false flag and the key. Unlike the protocol framework's map,
  /// there is no master side, no version and no acknowledgement. A change that comes in is applied
  /// at once, and nothing is sent back for it.
  /// </summary>
  public class RdMap<TKey, TValue> : RdReactiveBase, IViewableMap<TKey, TValue>
  {
    private readonly ViewableCollection<TKey, TValue> myEntries = new ViewableCollection<TKey, TValue>();

    public CtxReadDelegate<TKey> ReadKey { get; set; }

    public CtxWriteDelegate<TKey> WriteKey { get; set; }

    public CtxReadDelegate<TValue> ReadValue { get; set; }

    public CtxWriteDelegate<TValue> WriteValue { get; set; }

    public TValue this[TKey key]
    {
      get => TryGetValue(key, out var value) ? value : throw new KeyNotFoundException(key + " is not in the map");
      set
      {
        Put(key, value);
        Send((ctx, writer) =>
        {
          writer.Write(true);
          WriteKey(ctx, writer, key);
          WriteValue(ctx, writer, value);
        });
      }
    }

    public ICollection<TKey> Keys => myEntries.Snapshot().Select(entry => entry.Key).ToList();

    public ICollection<TValue> Values => myEntries.Snapshot().Select(entry => entry.Value).ToList();

    public int Count => myEntries.Count;

    public bool IsReadOnly => false;

    public void Add(TKey key, TValue value)
    {
      if (ContainsKey(key))
        throw new ArgumentException(key + " is in the map already");
      this[key] = value;
    }

    public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

    public bool Remove(TKey key)
    {
      if (!Take(key))
        return false;
      Send((ctx, writer) =>
      {
        writer.Write(false);
        WriteKey(ctx, writer, key);
      });
      return true;
    }

    public bool Remove(KeyValuePair<TKey, TValue> item) => Contains(item) && Remove(item.Key);

    public void Clear()
    {
      foreach (var key in Keys)
        Remove(key);
    }

    public bool ContainsKey(TKey key) => myEntries.IndexOfKey(key) >= 0;

    public bool Contains(KeyValuePair<TKey, TValue> item) => TryGetValue(item.Key, out var value) && EqualityComparer<TValue>.Default.Equals(value, item.Value);

    public bool TryGetValue(TKey key, out TValue value)
    {
      lock (myEntries.Lock)
      {
        var index = myEntries.IndexOfKey(key);
        value = index < 0 ? default(TValue) : myEntries.At(index).Value;
        return index >= 0;
      }
    }

    public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => myEntries.Snapshot().CopyTo(array, arrayIndex);

    public void View(Lifetime lifetime, Action<Lifetime, TKey, TValue> handler) => myEntries.View(lifetime, handler);

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => myEntries.Snapshot().GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>The entries put before the binding are sent once bound.</summary>
    protected override void Init(Lifetime lifetime)
    {
      base.Init(lifetime);
      foreach (var entry in myEntries.Snapshot())
      {
        Take(entry.Key);
        this[entry.Key] = entry.Value;
      }
    }

    protected override void OnWireReceived(UnsafeReader reader)
    {
      var ctx = Ctx;
      var put = reader.ReadBoolean();
      var key = ReadKey(ctx, reader);
      if (put)
        Put(key, ReadValue(ctx, reader));
      else
        Take(key);
    }

    internal override void UseSerializers(ReflectionSerializers serializers)
    {
      ReadKey = ReadKey ?? serializers.GetReader<TKey>();
      WriteKey = WriteKey ?? serializers.GetWriter<TKey>();
      ReadValue = ReadValue ?? serializers.GetReader<TValue>();
      WriteValue = WriteValue ?? serializers.GetWriter<TValue>();
    }

    private void Put(TKey key, TValue value)
    {
      Take(key);
      var entryLifetime = myEntries.Insert(-1, key, value);
      if (IsBound)
        BindValue(value, entryLifetime);
    }

    private bool Take(TKey key)
    {
      int index;
      lock (myEntries.Lock)
      {
        index = myEntries.IndexOfKey(key);
        if (index < 0)
          return false;
      }
      myEntries.RemoveAt(index);
      return true;
    }
  }
}
