// Stand-in for the protocol framework's set: an item added or removed on one side is added or removed on the other;
// an item that is itself bindable is bound for as long as it stays in the set.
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
  public class RdSet<T> : RdReactiveBase, IViewableSet<T>
  {
    private readonly ViewableCollection<T, T> myItems = new ViewableCollection<T, T>();

    public CtxReadDelegate<T> ReadValue { get; set; }

    public CtxWriteDelegate<T> WriteValue { get; set; }

    public int Count => myItems.Count;

    public bool IsReadOnly => false;

    public bool Add(T item)
    {
      if (!Put(item))
        return false;
      Send((ctx, writer) =>
      {
        writer.Write(true);
        WriteValue(ctx, writer, item);
      });
      return true;
    }

    void ICollection<T>.Add(T item) => Add(item);

    public bool Remove(T item)
    {
      if (!Take(item))
        return false;
      Send((ctx, writer) =>
      {
        writer.Write(false);
        WriteValue(ctx, writer, item);
      });
      return true;
    }

    public void Clear()
    {
      foreach (var item in this.ToList())
        Remove(item);
    }

    public bool Contains(T item) => myItems.IndexOfKey(item) >= 0;

    public void CopyTo(T[] array, int arrayIndex) => myItems.Snapshot().Select(item => item.Value).ToList().CopyTo(array, arrayIndex);

    public void View(Lifetime lifetime, Action<Lifetime, T> handler) => myItems.View(lifetime, (itemLifetime, key, value) => handler(itemLifetime, value));

    public IEnumerator<T> GetEnumerator() => myItems.Snapshot().Select(item => item.Value).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>The items added before the binding are sent once bound.</summary>
    protected override void Init(Lifetime lifetime)
    {
      base.Init(lifetime);
      foreach (var item in this.ToList())
      {
        Take(item);
        Add(item);
      }
    }

    protected override void OnWireReceived(UnsafeReader reader)
    {
      var add = reader.ReadBoolean();
      var item = ReadValue(Ctx, reader);
      if (add)
        Put(item);
      else
        Take(item);
    }

    internal override void UseSerializers(ReflectionSerializers serializers)
    {
      ReadValue = ReadValue ?? serializers.GetReader<T>();
      WriteValue = WriteValue ?? serializers.GetWriter<T>();
    }

    private bool Put(T item)
    {
      lock (myItems.Lock)
        if (myItems.IndexOfKey(item) >= 0)
          return false;
      var itemLifetime = myItems.Insert(-1, item, item);
      if (IsBound)
        BindValue(item, itemLifetime);
      return true;
    }

    private bool Take(T item)
    {
      int index;
      lock (myItems.Lock)
      {
        index = myItems.IndexOfKey(item);
        if (index < 0)
          return false;
      }
      myItems.RemoveAt(index);
      return true;
    }
  }
}
