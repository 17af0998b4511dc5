// Stand-in for the platform's list for views: read-only to them, changed by its owner as a whole, after which the views
// are told that it was reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace JetBrains.Common.Util.ViewModel
{
  public class ListChangingNotifier<T> : IReadOnlyList<T>, INotifyCollectionChanged
  {
    private readonly IList<T> myList;

    public ListChangingNotifier(IList<T> list)
    {
      myList = list;
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    /// <summary>Lets the action change the list, then tells the views.</summary>
    public void ChangeCollection(Action<IList<T>> change)
    {
      change(myList);
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    /// <summary>Lets the action change the list, then tells the views what changed.</summary>
    public void ChangeCollection(Action<IList<T>> change, NotifyCollectionChangedEventArgs args)
    {
      change(myList);
      CollectionChanged?.Invoke(this, args);
    }

    public int Count => myList.Count;

    public T this[int index] => myList[index];

    public IEnumerator<T> GetEnumerator() => myList.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
