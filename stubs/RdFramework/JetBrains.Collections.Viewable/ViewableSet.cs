// Stand-in for the protocol framework's local set whose items can be followed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;

namespace JetBrains.Collections.Viewable
{
  public class ViewableSet<T> : IViewableSet<T>
  {
    private readonly ViewableCollection<T, T> myItems = new ViewableCollection<T, T>();

    public int Count => myItems.Count;

    public bool IsReadOnly => false;

    public bool Add(T item)
    {
      lock (myItems.Lock)
        if (myItems.IndexOfKey(item) >= 0)
          return false;
      myItems.Insert(-1, item, item);
      return true;
    }

    void ICollection<T>.Add(T item) => Add(item);

    public bool Remove(T item)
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

    public void Clear()
    {
      foreach (var item in this.ToList())
        Remove(item);
    }

    public bool Contains(T item) => myItems.IndexOfKey(item) >= 0;

    public void CopyTo(T[] array, int arrayIndex) => this.ToList().CopyTo(array, arrayIndex);

    public void View(Lifetime lifetime, Action<Lifetime, T> handler) => myItems.View(lifetime, (itemLifetime, key, value) => handler(itemLifetime, value));

    public IEnumerator<T> GetEnumerator() => myItems.Snapshot().Select(item => item.Value).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
