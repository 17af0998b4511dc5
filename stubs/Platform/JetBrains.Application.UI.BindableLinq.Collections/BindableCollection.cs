// Stand-in for the platform's bindable collection: a list guarded by its read and write locks, which tells of each item
// added or removed, and is emptied when disposed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace JetBrains.Application.UI.BindableLinq.Collections
{
  public class BindableCollection<T> : IList<T>, INotifyCollectionChanged, IDisposable
  {
    private readonly IList<T> myItems;
    private readonly object myReadLock;
    private readonly object myWriteLock;

    /// <summary>The locks are those of the model the collection belongs to; the stand-in guards the list itself.</summary>
    public BindableCollection(IList<T> items, object readLock, object writeLock)
    {
      myItems = items;
      myReadLock = readLock;
      myWriteLock = writeLock;
    }

    /// <summary>A collection of a copy of the items, read and written under the one lock.</summary>
    public BindableCollection(IEnumerable<T> items, object @lock) : this(items.ToList(), @lock, @lock)
    {
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public void AddRange(IEnumerable<T> items)
    {
      foreach (var item in items.ToList())
        Add(item);
    }

    public void RemoveRange(IEnumerable<T> items)
    {
      foreach (var item in items.ToList())
        Remove(item);
    }

    public void Add(T item)
    {
      int index;
      lock (myItems)
      {
        index = myItems.Count;
        myItems.Add(item);
      }
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
    }

    public bool Remove(T item)
    {
      int index;
      lock (myItems)
      {
        index = myItems.IndexOf(item);
        if (index < 0)
          return false;
        myItems.RemoveAt(index);
      }
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
      return true;
    }

    public void Clear()
    {
      while (Count > 0)
        RemoveAt(Count - 1);
    }

    public int Count
    {
      get
      {
        lock (myItems)
          return myItems.Count;
      }
    }

    public bool IsReadOnly => false;

    public T this[int index]
    {
      get
      {
        lock (myItems)
          return myItems[index];
      }
      set
      {
        RemoveAt(index);
        Insert(index, value);
      }
    }

    public int IndexOf(T item)
    {
      lock (myItems)
        return myItems.IndexOf(item);
    }

    public void Insert(int index, T item)
    {
      lock (myItems)
        myItems.Insert(index, item);
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
    }

    public void RemoveAt(int index)
    {
      T item;
      lock (myItems)
      {
        item = myItems[index];
        myItems.RemoveAt(index);
      }
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
    }

    public bool Contains(T item) => IndexOf(item) >= 0;

    public void CopyTo(T[] array, int arrayIndex)
    {
      lock (myItems)
        myItems.CopyTo(array, arrayIndex);
    }

    /// <summary>A copy of the items, so the list may change while it is walked.</summary>
    public IEnumerator<T> GetEnumerator()
    {
      lock (myItems)
        return myItems.ToList().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public void Dispose() => Clear();
  }
}
