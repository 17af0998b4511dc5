// Stand-in for the protocol framework's core of its viewable collections: the items, each with a lifetime that ends
// when the item leaves, and the viewers that get each item with a lifetime nested in both theirs and the item's.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public class ViewableCollection<TKey, TValue>
  {
    private readonly List<KeyValuePair<TKey, TValue>> myItems = new List<KeyValuePair<TKey, TValue>>();
    private readonly List<LifetimeDefinition> myItemLifetimes = new List<LifetimeDefinition>();
    private readonly List<KeyValuePair<Lifetime, Action<Lifetime, TKey, TValue>>> myViewers = new List<KeyValuePair<Lifetime, Action<Lifetime, TKey, TValue>>>();

    public object Lock => myItems;

    public int Count
    {
      get
      {
        lock (myItems)
          return myItems.Count;
      }
    }

    public List<KeyValuePair<TKey, TValue>> Snapshot()
    {
      lock (myItems)
        return new List<KeyValuePair<TKey, TValue>>(myItems);
    }

    public int IndexOfKey(TKey key)
    {
      lock (myItems)
        return myItems.FindIndex(item => EqualityComparer<TKey>.Default.Equals(item.Key, key));
    }

    public KeyValuePair<TKey, TValue> At(int index)
    {
      lock (myItems)
        return myItems[index];
    }

    /// <summary>Puts the item at the index (the end for -1) and shows it to the viewers; returns its lifetime.</summary>
    public Lifetime Insert(int index, TKey key, TValue value)
    {
      var definition = new LifetimeDefinition();
      KeyValuePair<Lifetime, Action<Lifetime, TKey, TValue>>[] viewers;
      lock (myItems)
      {
        if (index < 0)
          index = myItems.Count;
        myItems.Insert(index, new KeyValuePair<TKey, TValue>(key, value));
        myItemLifetimes.Insert(index, definition);
        viewers = myViewers.ToArray();
      }
      foreach (var viewer in viewers)
        Show(viewer.Key, viewer.Value, definition, key, value);
      return definition.Lifetime;
    }

    public void RemoveAt(int index)
    {
      LifetimeDefinition definition;
      lock (myItems)
      {
        definition = myItemLifetimes[index];
        myItems.RemoveAt(index);
        myItemLifetimes.RemoveAt(index);
      }
      definition.Terminate();
    }

    public void View(Lifetime lifetime, Action<Lifetime, TKey, TValue> handler)
    {
      KeyValuePair<TKey, TValue>[] items;
      LifetimeDefinition[] itemLifetimes;
      lock (myItems)
      {
        myViewers.Add(new KeyValuePair<Lifetime, Action<Lifetime, TKey, TValue>>(lifetime, handler));
        items = myItems.ToArray();
        itemLifetimes = myItemLifetimes.ToArray();
      }
      lifetime.OnTermination(() =>
      {
        lock (myItems)
          myViewers.RemoveAll(viewer => viewer.Value == handler);
      });
      for (var i = 0; i < items.Length; i++)
        Show(lifetime, handler, itemLifetimes[i], items[i].Key, items[i].Value);
    }

    private static void Show(Lifetime lifetime, Action<Lifetime, TKey, TValue> handler, LifetimeDefinition item, TKey key, TValue value)
    {
      if (!lifetime.IsAlive || !item.IsAlive)
        return;
      var definition = Lifetime.Define(lifetime, "item");
      item.Lifetime.OnTermination(definition.Terminate);
      handler(definition.Lifetime, key, value);
    }
  }
}
