// Stand-in for the protocol framework's local list whose items can be followed: a viewer gets each item, there now or
// added later, with a lifetime that ends when the item is removed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public class ViewableList<T> : IViewableList<T>
  {
    private readonly List<T> myItems = new List<T>();
    private readonly List<LifetimeDefinition> myLifetimes = new List<LifetimeDefinition>();
    private readonly Signal<(T Item, LifetimeDefinition Lifetime)> myAdded = new Signal<(T, LifetimeDefinition)>();

    public T this[int index]
    {
      get
      {
        lock (myItems)
          return myItems[index];
      }
      set
      {
        // Setting an index in this stub removes the old item and inserts the new value, so viewers
        // see the old item's lifetime end and the value arrive as a new item. The protocol
        // framework's own list instead reports a single update at that index.
        RemoveAt(index);
        Insert(index, value);
      }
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

    public void Add(T item) => Insert(Count, item);

    public void Insert(int index, T item)
    {
      var itemLifetime = new LifetimeDefinition();
      lock (myItems)
      {
        myItems.Insert(index, item);
        myLifetimes.Insert(index, itemLifetime);
      }
      myAdded.Fire((item, itemLifetime));
    }

    public void RemoveAt(int index)
    {
      LifetimeDefinition itemLifetime;
      lock (myItems)
      {
        itemLifetime = myLifetimes[index];
        myItems.RemoveAt(index);
        myLifetimes.RemoveAt(index);
      }
      itemLifetime.Terminate();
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

    public void View(Lifetime lifetime, Action<Lifetime, T> handler)
    {
      List<(T, LifetimeDefinition)> present;
      lock (myItems)
        present = myItems.Zip(myLifetimes, (item, itemLifetime) => (item, itemLifetime)).ToList();
      myAdded.Advise(lifetime, added => handler(Both(lifetime, added.Lifetime), added.Item));
      foreach (var (item, itemLifetime) in present)
        handler(Both(lifetime, itemLifetime), item);
    }

    /// <summary>A lifetime that ends with either.</summary>
    private static Lifetime Both(Lifetime lifetime, LifetimeDefinition itemLifetime)
    {
      var both = Lifetime.Define(lifetime);
      itemLifetime.Lifetime.OnTermination(both.Terminate);
      return both.Lifetime;
    }

    public IEnumerator<T> GetEnumerator()
    {
      lock (myItems)
        return myItems.ToList().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
