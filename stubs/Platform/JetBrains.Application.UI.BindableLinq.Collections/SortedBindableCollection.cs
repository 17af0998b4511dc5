// Stand-in for the platform's bindable collection kept sorted by a comparer: an item goes in at its place; the order is
// made again when asked (after the items' keys changed). Each change is told, under its write lock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace JetBrains.Application.UI.BindableLinq.Collections
{
  /// <summary>
  /// Add binary-searches with the comparer and inserts at the gap or just after a match: keys 1,5
  /// plus 3 gives ~1, so index 1; Insert and the indexer's setter throw. Each change runs under a
  /// monitor on the list, then raises Count's PropertyChanged and CollectionChanged outside it,
  /// where a further change throws. Clear and Resort report Reset.
  /// </summary>
  public class SortedBindableCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
  {
    private readonly List<T> myItems = new List<T>();
    private readonly IComparer<T> myComparer;
    private bool myChanging;

    public SortedBindableCollection(IComparer<T> comparer)
    {
      myComparer = comparer;
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public event PropertyChangedEventHandler PropertyChanged;

    public int Count => myItems.Count;

    public bool IsReadOnly => false;

    public T this[int index]
    {
      get => myItems[index];
      set => throw new NotSupportedException("The collection places its items itself.");
    }

    public void Add(T item) => Change(() =>
    {
      var index = myItems.BinarySearch(item, myComparer);
      index = index < 0 ? ~index : index + 1;
      myItems.Insert(index, item);
      return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
    });

    public bool Remove(T item)
    {
      var index = myItems.IndexOf(item);
      if (index < 0)
        return false;
      RemoveAt(index);
      return true;
    }

    public void RemoveAt(int index) => Change(() =>
    {
      var item = myItems[index];
      myItems.RemoveAt(index);
      return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index);
    });

    public void Clear() => Change(() =>
    {
      myItems.Clear();
      return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
    });

    /// <summary>Puts the items in order again.</summary>
    public void Resort() => Change(() =>
    {
      myItems.Sort(myComparer);
      return new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
    });

    public void Insert(int index, T item) => throw new NotSupportedException("The collection places its items itself.");

    public int IndexOf(T item) => myItems.IndexOf(item);

    public bool Contains(T item) => myItems.Contains(item);

    public void CopyTo(T[] array, int arrayIndex) => myItems.CopyTo(array, arrayIndex);

    public IEnumerator<T> GetEnumerator() => myItems.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e) => CollectionChanged?.Invoke(this, e);

    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);

    /// <summary>Held while the collection changes.</summary>
    protected virtual IDisposable WriteLock()
    {
      System.Threading.Monitor.Enter(myItems);
      return JetBrains.DataFlow.Disposable.CreateAction(() => System.Threading.Monitor.Exit(myItems));
    }

    /// <summary>Throws when the collection is changed while it tells of a change.</summary>
    protected virtual void CheckReentrancy()
    {
      if (myChanging)
        throw new InvalidOperationException("The collection is changed while it tells of a change.");
    }

    private void Change(Func<NotifyCollectionChangedEventArgs> change)
    {
      CheckReentrancy();
      NotifyCollectionChangedEventArgs args;
      using (WriteLock())
        args = change();
      myChanging = true;
      try
      {
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        OnCollectionChanged(args);
      }
      finally
      {
        myChanging = false;
      }
    }
  }
}
