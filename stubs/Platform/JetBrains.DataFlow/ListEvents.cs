// Stand-in for the platform's list whose changes can be followed: items are added for good or for a lifetime, and
// removed when it ends; the list is emptied when its own lifetime ends.
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public class ListEvents<T> : IListEvents<T>
  {
    private readonly List<T> myItems = new List<T>();

    /// <summary>A list for as long as the application runs; the name is for reading only.</summary>
    public ListEvents(string name) : this(Lifetime.Eternal, name)
    {
    }

    /// <summary>The name is for reading only.</summary>
    public ListEvents(Lifetime lifetime, string name)
    {
      lifetime.OnTermination(() =>
      {
        T[] items;
        lock (myItems)
          items = myItems.ToArray();
        foreach (var item in items)
          Remove(item);
      });
    }

    public AddRemoveSignal<T> AddRemove { get; } = new AddRemoveSignal<T>();

    public void Add(T item)
    {
      lock (myItems)
        myItems.Add(item);
      AddRemove.Fire(new AddRemoveEventArgs<T>(item, true));
    }

    /// <summary>Adds the item until the lifetime ends.</summary>
    public void Add(Lifetime lifetime, T item)
    {
      Add(item);
      lifetime.OnTermination(() => Remove(item));
    }

    public bool Remove(T item)
    {
      lock (myItems)
        if (!myItems.Remove(item))
          return false;
      AddRemove.Fire(new AddRemoveEventArgs<T>(item, false));
      return true;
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

    public bool Contains(T item) => IndexOf(item) >= 0;

    public void CopyTo(T[] array, int arrayIndex)
    {
      lock (myItems)
        myItems.CopyTo(array, arrayIndex);
    }

    public void Insert(int index, T item)
    {
      lock (myItems)
        myItems.Insert(index, item);
      AddRemove.Fire(new AddRemoveEventArgs<T>(item, true));
    }

    public void RemoveAt(int index)
    {
      T item;
      lock (myItems)
      {
        item = myItems[index];
        myItems.RemoveAt(index);
      }
      AddRemove.Fire(new AddRemoveEventArgs<T>(item, false));
    }

    /// <summary>Removes the items one by one, last first.</summary>
    public void Clear()
    {
      while (Count > 0)
        RemoveAt(Count - 1);
    }

    public void ForEachItem(Lifetime lifetime, Action<Lifetime, T> handler)
    {
      var itemLifetimes = new Dictionary<T, LifetimeDefinition>();
      void Added(T item)
      {
        var definition = new LifetimeDefinition();
        lifetime.OnTermination(definition.Terminate);
        lock (itemLifetimes)
          itemLifetimes[item] = definition;
        handler(definition.Lifetime, item);
      }
      T[] items;
      lock (myItems)
        items = myItems.ToArray();
      AddRemove.Advise(lifetime, args =>
      {
        if (args.IsAdding)
          Added(args.Value);
        else
        {
          LifetimeDefinition definition;
          lock (itemLifetimes)
            if (itemLifetimes.TryGetValue(args.Value, out definition))
              itemLifetimes.Remove(args.Value);
          definition?.Terminate();
        }
      });
      foreach (var item in items)
        Added(item);
    }

    public IEnumerator<T> GetEnumerator()
    {
      lock (myItems)
        return new List<T>(myItems).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
