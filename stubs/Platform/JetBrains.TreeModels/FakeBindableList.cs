// Stand-in for the platform's list of a tree model's nodes that tells of the items added and removed.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using JetBrains.UI.BindableLinq.Interfaces;

namespace JetBrains.TreeModels
{
  public class FakeBindableList<T> : IBindableCollection<T>
  {
    private readonly List<T> myItems = new List<T>();

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public int Count => myItems.Count;

    public void Add(T item)
    {
      myItems.Add(item);
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, myItems.Count - 1));
    }

    public IEnumerator<T> GetEnumerator() => myItems.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
