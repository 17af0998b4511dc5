// Stand-in for the protocol framework's list: an item put in, replaced or taken out at an index on one side is so on
// the other; an item that is itself bindable is bound for as long as it stays in the list.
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
  /// Keeps the items in a list of its own and sends each change as its kind, its index and, except
  /// for a removal, the value. Unlike the protocol framework's list, the message carries no
  /// version. A change that comes in is applied at its index as it stands, with no check that both
  /// sides agree on the list.
  /// </summary>
  public class RdList<T> : RdReactiveBase, IViewableList<T>
  {
    private const int Inserted = 0;
    private const int Removed = 1;
    private const int Replaced = 2;

    private readonly ViewableCollection<int, T> myItems = new ViewableCollection<int, T>();

    public CtxReadDelegate<T> ReadValue { get; set; }

    public CtxWriteDelegate<T> WriteValue { get; set; }

    public int Count => myItems.Count;

    public bool IsReadOnly => false;

    public T this[int index]
    {
      get => myItems.At(index).Value;
      set
      {
        Apply(Replaced, index, value);
        SendChange(Replaced, index, value);
      }
    }

    public void Add(T item) => Insert(-1, item);

    public void Insert(int index, T item)
    {
      if (index < 0)
        index = Count;
      Apply(Inserted, index, item);
      SendChange(Inserted, index, item);
    }

    public void RemoveAt(int index)
    {
      Apply(Removed, index, default(T));
      SendChange(Removed, index, default(T));
    }

    public bool Remove(T item)
    {
      var index = IndexOf(item);
      if (index < 0)
        return false;
      RemoveAt(index);
      return true;
    }

    public void Clear()
    {
      while (Count > 0)
        RemoveAt(Count - 1);
    }

    public int IndexOf(T item) => myItems.Snapshot().FindIndex(entry => EqualityComparer<T>.Default.Equals(entry.Value, item));

    public bool Contains(T item) => IndexOf(item) >= 0;

    public void CopyTo(T[] array, int arrayIndex) => myItems.Snapshot().Select(entry => entry.Value).ToList().CopyTo(array, arrayIndex);

    public void View(Lifetime lifetime, Action<Lifetime, T> handler) => myItems.View(lifetime, (itemLifetime, key, value) => handler(itemLifetime, value));

    public IEnumerator<T> GetEnumerator() => myItems.Snapshot().Select(entry => entry.Value).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>The items put in before the binding are sent once bound.</summary>
    protected override void Init(Lifetime lifetime)
    {
      base.Init(lifetime);
      var items = this.ToList();
      while (myItems.Count > 0)
        myItems.RemoveAt(0);
      foreach (var item in items)
        Add(item);
    }

    protected override void OnWireReceived(UnsafeReader reader)
    {
      var change = reader.ReadInt32();
      var index = reader.ReadInt32();
      Apply(change, index, change == Removed ? default(T) : ReadValue(Ctx, reader));
    }

    internal override void UseSerializers(ReflectionSerializers serializers)
    {
      ReadValue = ReadValue ?? serializers.GetReader<T>();
      WriteValue = WriteValue ?? serializers.GetWriter<T>();
    }

    private void SendChange(int change, int index, T item) => Send((ctx, writer) =>
    {
      writer.Write(change);
      writer.Write(index);
      if (change != Removed)
        WriteValue(ctx, writer, item);
    });

    private void Apply(int change, int index, T item)
    {
      if (change != Inserted)
        myItems.RemoveAt(index);
      if (change == Removed)
        return;
      var itemLifetime = myItems.Insert(index, 0, item);
      if (IsBound)
        BindValue(item, itemLifetime);
    }
  }
}
