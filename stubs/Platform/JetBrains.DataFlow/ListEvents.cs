// Stand-in for the platform's list whose changes can be followed: items are added for good or for a lifetime, and
// removed when it ends; the list is emptied when its own lifetime ends. A list made read-only with a token changes only
// through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public class ListEvents<T> : IListEvents<T>, IViewable<T>
  {
    private readonly IList<T> myItems;

    /// <summary>A list for as long as the application runs; the name is for reading only.</summary>
    public ListEvents(string name) : this(Lifetime.Eternal, name)
    {
    }

    /// <summary>The name is for reading only.</summary>
    public ListEvents(Lifetime lifetime, string name) : this(lifetime, name, new List<T>())
    {
    }

    /// <summary>A list kept in the given storage, with the items it holds already; the name is for reading only.</summary>
    protected ListEvents(Lifetime lifetime, string name, IList<T> storage)
    {
      myItems = storage;
      lifetime.OnTermination(() =>
      {
        T[] items;
        lock (myItems)
          items = new List<T>(myItems).ToArray();
        foreach (var item in items)
          RemoveItem(item);
      });
    }

    private StandardPreconditions.ReadonlyToken myReadonlyToken;

    /// <summary>Whether adding an item held already, or removing one not held, is passed over rather than reported as an
    /// error; the stand-in reports neither.</summary>
    public bool SuppressItemErrors { get; set; }

    /// <summary>Only the token given may change the list from now on.</summary>
    internal void MakeReadonly(StandardPreconditions.ReadonlyToken token)
    {
      if (myReadonlyToken != null && myReadonlyToken != token)
        throw new InvalidOperationException($"The list is read-only already; {myReadonlyToken} changes it.");
      myReadonlyToken = token;
    }

    private void CheckToken(StandardPreconditions.ReadonlyToken token)
    {
      if (myReadonlyToken != null && myReadonlyToken != token)
        throw new InvalidOperationException($"The list is read-only; {myReadonlyToken} changes it.");
    }

    /// <summary>Adds the item through the token that the list was made read-only with.</summary>
    public void Add(T item, StandardPreconditions.ReadonlyToken token)
    {
      CheckToken(token);
      AddItem(item);
    }

    /// <summary>Removes the item through the token that the list was made read-only with.</summary>
    public bool Remove(T item, StandardPreconditions.ReadonlyToken token)
    {
      CheckToken(token);
      return RemoveItem(item);
    }

    public AddRemoveSignal<T> AddRemove { get; } = new AddRemoveSignal<T>();

    /// <summary>Each item added or removed, with its index.</summary>
    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public void Add(T item)
    {
      CheckToken(null);
      AddItem(item);
    }

    private void AddItem(T item)
    {
      int index;
      lock (myItems)
      {
        index = myItems.Count;
        myItems.Add(item);
      }
      AddRemove.Fire(new AddRemoveEventArgs<T>(item, true));
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
    }

    /// <summary>Adds the item until the lifetime ends.</summary>
    public void Add(Lifetime lifetime, T item)
    {
      Add(item);
      lifetime.OnTermination(() => RemoveItem(item));
    }

    public bool Remove(T item)
    {
      CheckToken(null);
      return RemoveItem(item);
    }

    private bool RemoveItem(T item)
    {
      int index;
      lock (myItems)
      {
        index = myItems.IndexOf(item);
        if (index < 0)
          return false;
        myItems.RemoveAt(index);
      }
      AddRemove.Fire(new AddRemoveEventArgs<T>(item, false));
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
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
      CheckToken(null);
      lock (myItems)
        myItems.Insert(index, item);
      AddRemove.Fire(new AddRemoveEventArgs<T>(item, true));
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
    }

    public void RemoveAt(int index)
    {
      CheckToken(null);
      T item;
      lock (myItems)
      {
        item = myItems[index];
        myItems.RemoveAt(index);
      }
      AddRemove.Fire(new AddRemoveEventArgs<T>(item, false));
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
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
        items = new List<T>(myItems).ToArray();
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
