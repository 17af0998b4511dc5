// Stand-in for the protocol framework's map: an entry put or removed on one side is put or removed on the other;
// a value that is itself bindable is bound for as long as it stays in the map.
using System;
using System.Collections.Generic;
using System.IO;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Platform.RdFramework.Impl
{
  public class RdMap<TKey, TValue> : RdReactiveBase, IViewableMap<TKey, TValue>
  {
    private readonly CtxReadDelegate<TKey> myReadKey;
    private readonly CtxWriteDelegate<TKey> myWriteKey;
    private readonly CtxReadDelegate<TValue> myReadValue;
    private readonly CtxWriteDelegate<TValue> myWriteValue;
    private readonly Dictionary<TKey, TValue> myMap = new Dictionary<TKey, TValue>();
    private readonly Dictionary<TKey, LifetimeDefinition> myEntryLifetimes = new Dictionary<TKey, LifetimeDefinition>();
    private readonly List<KeyValuePair<Lifetime, Action<Lifetime, TKey, TValue>>> myViewers = new List<KeyValuePair<Lifetime, Action<Lifetime, TKey, TValue>>>();

    public RdMap(CtxReadDelegate<TKey> readKey, CtxWriteDelegate<TKey> writeKey, CtxReadDelegate<TValue> readValue, CtxWriteDelegate<TValue> writeValue)
    {
      myReadKey = readKey;
      myWriteKey = writeKey;
      myReadValue = readValue;
      myWriteValue = writeValue;
    }

    /// <summary>Keys and values through the registry of the protocol's serializers.</summary>
    public RdMap() : this(Polymorphic<TKey>.Read, Polymorphic<TKey>.Write, Polymorphic<TValue>.Read, Polymorphic<TValue>.Write)
    {
    }

    /// <summary>A map inside a value: its id is what is written; its entries come over the wire once bound.</summary>
    public static RdMap<TKey, TValue> Read(SerializationCtx ctx, UnsafeReader reader) => Read(ctx, reader, Polymorphic<TKey>.Read, Polymorphic<TKey>.Write, Polymorphic<TValue>.Read, Polymorphic<TValue>.Write);

    public static RdMap<TKey, TValue> Read(SerializationCtx ctx, UnsafeReader reader, CtxReadDelegate<TKey> readKey, CtxWriteDelegate<TKey> writeKey, CtxReadDelegate<TValue> readValue, CtxWriteDelegate<TValue> writeValue) =>
      new RdMap<TKey, TValue>(readKey, writeKey, readValue, writeValue).Static(reader.ReadInt64());

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdMap<TKey, TValue> value) => writer.Write(value.RdId);

    public bool OptimizeNested { get; set; }

    public TValue this[TKey key]
    {
      // Unlike the protocol framework's map, which fires and sends nothing when the key already
      // holds an equal value, this setter always sends and puts again, so viewers see the old
      // entry end and a new one begin.
      set
      {
        // A bindable value gets its ids before it is written, so that both sides name its members alike.
        if (IsBound)
          (value as IRdBindable).IdentifyEx(Protocol.Identities);
        Send((ctx, writer) =>
        {
          writer.Write(true);
          myWriteKey(ctx, writer, key);
          myWriteValue(ctx, writer, value);
        });
        Put(key, value);
      }
    }

    /// <summary>
    /// Unlike the protocol framework's map, which sends a removal only when the key was present,
    /// this stub sends one whether or not the key is there; the return value still tells whether it
    /// was.
    /// </summary>
    public bool Remove(TKey key)
    {
      Send((ctx, writer) =>
      {
        writer.Write(false);
        myWriteKey(ctx, writer, key);
      });
      return Take(key);
    }

    public void View(Lifetime lifetime, Action<Lifetime, TKey, TValue> handler)
    {
      KeyValuePair<TKey, TValue>[] entries;
      lock (myMap)
      {
        myViewers.Add(new KeyValuePair<Lifetime, Action<Lifetime, TKey, TValue>>(lifetime, handler));
        entries = new List<KeyValuePair<TKey, TValue>>(myMap).ToArray();
      }
      foreach (var entry in entries)
        Show(lifetime, handler, entry.Key, entry.Value);
    }

    public override void OnWireReceived(UnsafeReader reader)
    {
      var ctx = Ctx;
      var put = reader.ReadBoolean();
      var key = myReadKey(ctx, reader);
      if (put)
        Put(key, myReadValue(ctx, reader));
      else
        Take(key);
    }

    private void Put(TKey key, TValue value)
    {
      Take(key);
      KeyValuePair<Lifetime, Action<Lifetime, TKey, TValue>>[] viewers;
      lock (myMap)
      {
        myMap[key] = value;
        myEntryLifetimes[key] = new LifetimeDefinition();
        if (IsBound)
        {
          BindLifetime.OnTermination(myEntryLifetimes[key].Terminate);
          BindValue(value, myEntryLifetimes[key].Lifetime);
        }
        viewers = myViewers.ToArray();
      }
      foreach (var viewer in viewers)
        Show(viewer.Key, viewer.Value, key, value);
    }

    private bool Take(TKey key)
    {
      LifetimeDefinition entry;
      lock (myMap)
      {
        if (!myEntryLifetimes.TryGetValue(key, out entry))
          return false;
        myEntryLifetimes.Remove(key);
        myMap.Remove(key);
      }
      entry.Terminate();
      return true;
    }

    private void Show(Lifetime lifetime, Action<Lifetime, TKey, TValue> handler, TKey key, TValue value)
    {
      LifetimeDefinition entry;
      lock (myMap)
        if (!myEntryLifetimes.TryGetValue(key, out entry) || !lifetime.IsAlive)
          return;
      var viewLifetime = JetBrains.DataFlow.Lifetimes.Define(lifetime);
      entry.Lifetime.OnTermination(viewLifetime.Terminate);
      handler(viewLifetime.Lifetime, key, value);
    }

    public override void Print(PrettyPrinter printer)
    {
      lock (myMap)
        printer.PrintValue(new List<KeyValuePair<TKey, TValue>>(myMap));
    }
  }
}
