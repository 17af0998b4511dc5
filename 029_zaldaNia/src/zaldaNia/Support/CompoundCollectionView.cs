using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;

namespace zaldaNia.Support
{
  /// <summary>
  /// Provides a type-safe view on top of a collection, containing only those
  /// elements that fit the given type and in addition fulfill the criteria that
  /// have been passed in.
  /// </summary>
  /// <remarks>
  /// This class will only work if the predicate function passed into its constructor does not change its result
  /// during the lifetime of this instance.
  /// </remarks>
  /// <typeparam name="T">The (super) type that contains the items within this collection.</typeparam>
  public class FilteredCollectionView<T> : IObservableCollection<T>, IDisposable
  {

    /// <summary>
    /// Source of truth for all mutations; set to null by Dispose, after which every member that
    /// touches it throws.
    /// </summary>
    private IObservableCollection<T> inner;

    /// <summary>
    /// Only the items of inner that pass Accepts, kept in the order they arrived; Count, Contains
    /// and enumeration read this list, never inner.
    /// </summary>
    private List<T> items; // a cached version of all elements in this collection

    private readonly Predicate<T> predicate;

    #region collection events

    /// <summary>
    /// fired whenever an item is added to the collection (via the 
    /// <see cref="IObservableCollection{T}.Add"/> method).
    /// </summary>
    public event SelectionChangedHandler<T> ItemAdded
    {
      // Same effect as += on the field; add and remove here keep the delegate fields private so
      // only this class can raise the events.
      add { itemAdded = (SelectionChangedHandler<T>)Delegate.Combine(itemAdded, value); }
      remove { itemAdded = (SelectionChangedHandler<T>)Delegate.Remove(itemAdded, value); }
    }

    public event SelectionChangedHandler<T> ItemRemoved
    {
      add { itemRemoved += value; }
      remove { itemRemoved -= value; }
    }

    public event SelectionChangedHandler<T> ItemChanged
    {
      add { itemChanged += value; }
      remove { itemChanged -= value; }
    }

    private SelectionChangedHandler<T> itemAdded;
    private SelectionChangedHandler<T> itemRemoved;
    private SelectionChangedHandler<T> itemChanged;
    #endregion


    /// <summary>
    /// Takes a snapshot of the matching items and then subscribes, so items already in inner are
    /// not reported again as added.
    /// </summary>
    public FilteredCollectionView(IObservableCollection<T> inner, Predicate<T> itemPredicate)
    {
      this.inner = inner;
      predicate = itemPredicate;

      items = new List<T>();

      foreach (T item in inner)
      {
        if (itemPredicate(item))
        {
          items.Add(item);
        }
      }

      // These subscriptions keep this view reachable from inner until Dispose removes them.
      inner.ItemAdded += OnInnerItemAdded;
      inner.ItemChanged += OnInnerItemChanged;
      inner.ItemRemoved += OnInnerItemRemoved;
    }

    /// <summary>
    /// Items the filter rejected were never cached, so their removal is not reported to listeners
    /// of this view.
    /// </summary>
    private void OnInnerItemRemoved(object sender, ItemEventArgs<T> args)
    {
      // Only one matching copy is removed, even if inner held a duplicate that passed the filter
      // twice.
      if (Contains(args.Item))
      {
        items.Remove(args.Item);
        OnItemRovedInBackingStore(args);
      }
    }

    /// <summary>
    /// Raises the <see cref="IObservableCollection{T}.ItemRemoved"/> event for the passed eventArgs after the item has been removed from the backing collection.
    /// Override this method to add any other necessary processing for the removed item in derived classes.
    /// </summary>
    /// <param name="itemEventArgs">The event arguments that will be passed to an 
    /// <see cref="IObservableCollection{T}.ItemRemoved"/> event method.</param>
    protected virtual void OnItemRovedInBackingStore([NotNull]ItemEventArgs<T> itemEventArgs)
    {
      OnItemRemoved(itemEventArgs);
    }

    protected virtual void OnItemRemoved(ItemEventArgs<T> evt)
    {
      if (itemRemoved != null)
      {
        itemRemoved(this, evt);
      }
    }

    /// <summary>
    /// Changes are forwarded only for items currently in the view; a change never re-runs the
    /// predicate, so call PredicateChanged if it affects membership.
    /// </summary>
    private void OnInnerItemChanged(object sender, ItemEventArgs<T> args)
    {
      if (Contains(args.Item))
      {
        OnItemChanged(args);
      }
    }

    /// <summary>
    /// Fires the <see cref="IObservableCollection{T}.ItemChanged"/> event for the passed eventArgs.
    /// </summary>
    /// <param name="evt">The arguments with which to fire the event.</param>
    protected virtual void OnItemChanged(ItemEventArgs<T> evt)
    {
      if (itemChanged != null)
      {
        itemChanged(this, evt);
      }
    }

    /// <summary>
    /// Items added to inner are tested once here, and the test is not repeated when they change
    /// later.
    /// </summary>
    private void OnInnerItemAdded(object sender, ItemEventArgs<T> args)
    {
      if (AcceptsForAdd(args.Item))
      {
        items.Add(args.Item);
        OnItemAddedInBackingStore(args);
      }
    }

    /// <summary>
    /// Separate hook from Accepts so that subclasses in this assembly can use a different rule for
    /// new items than for refreshes.
    /// </summary>
    internal virtual bool AcceptsForAdd(T item)
    {
      return Accepts(item);
    }

    /// <summary>
    /// Raises the <see cref="IObservableCollection{T}.ItemAdded"/> event for the passed eventArgs after the item has been added to the collection.
    /// Override this method to add any other necessary processing for the newly added item in derived classes.
    /// </summary>
    /// <param name="itemEventArgs">The event arguments that will be passed to an 
    /// <see cref="IObservableCollection{T}.ItemAdded"/> event method.</param>
    protected virtual void OnItemAddedInBackingStore([NotNull] ItemEventArgs<T> itemEventArgs)
    {
      OnItemAdded(itemEventArgs);
    }

    protected virtual void OnItemAdded(ItemEventArgs<T> evt)
    {
      if (itemAdded != null)
        itemAdded(this, evt);
    }

    #region collection logic

    /// <summary>
    /// Adds the item to the backing collection even if this item does not fit the predicate that has been passed
    /// into this instance of the <see cref="FilteredCollectionView{T}"/>.
    /// </summary>
    /// <param name="item">The object to add to the <see cref="ICollection{T}"/>.</param>
    public virtual void Add(T item)
    {
      inner.Add(item);
    }

    /// <summary>
    /// Removes all items in the backing collection.
    /// </summary>
    public virtual void Clear()
    {
      inner.Clear();
    }


    /// <summary>
    /// Determines whether this collection contains the specified item.
    /// </summary>
    /// <remarks>This method uses the default equality comparer for all the items.</remarks>
    /// <param name="item">The T to locate in this collection.</param>
    /// <returns>True if the collection contains the value, false otherwise.</returns>
    public virtual bool Contains(T item)
    {
      return items.Contains(item);
    }

    protected virtual bool Accepts(T item)
    {
      return predicate(item);
    }

    /// <summary>
    /// Refreshes the entire collection based on the <see cref="Predicate{T}"/> which has been passed into the constructor.
    /// </summary>
    /// <remarks>Use this method if the Predicate has changed its result since the collection has been created.
    /// This method raises the <see cref="IObservableCollection{T}.ItemAdded"/> and <see cref="IObservableCollection{T}.ItemRemoved"/> events 
    /// of all items that did not fit the Predicate (or whose Predicate has been enabled).</remarks>
    public virtual void PredicateChanged()
    {
      // Works on a copy so the loop can remove from items by index and still read the removed
      // element for the event.
      T[] snapshot = new T[items.Count];
      items.CopyTo(snapshot, 0);
      // Walks backwards so that RemoveAt(i) does not shift the indices still to be visited.
      for (int i = snapshot.Length - 1; i>=0; i--)
        if (!Accepts(snapshot[i]))
        {
          items.RemoveAt(i);
          OnItemRemovedByFilter(new ItemEventArgs<T>(snapshot[i]));
        }
      // Items newly accepted are appended after the kept ones, so their order can differ from the
      // order in inner.
      foreach (T item in inner)
        if (Accepts(item) && !Contains(item))
        {
          items.Add(item);
          OnItemAddedByFilter(new ItemEventArgs<T>(item));
        }
    }

    protected virtual void OnItemRemovedByFilter([NotNull]ItemEventArgs<T> itemEventArgs)
    {
      OnItemRemoved(itemEventArgs);
    }

    protected virtual void OnItemAddedByFilter([NotNull]ItemEventArgs<T> itemEventArgs)
    {
      OnItemAdded(itemEventArgs);
    }

    /// <summary>
    /// Update just a single item in the collection. Raises the <see cref="IObservableCollection{T}.ItemAdded"/> or <see cref="IObservableCollection{T}.ItemRemoved"/> event
    /// if the item has fitted the Predicate or not.
    /// </summary>
    /// <remarks>Use this method if only the result of the Predicate for this specific item has changed.</remarks>
    /// <param name="forItem">The item whose Predicate result has changed.</param>
    public virtual void PredicateChanged(T forItem)
    {
      // Returns early when membership already matches, so no event fires for an item whose state
      // is unchanged.
      bool fits = Accepts(forItem);
      if (fits == Contains(forItem))
        return;
      
      SetMembership(forItem, fits, new ItemEventArgs<T>(forItem));
    }

    /// <summary>
    /// Adds or removes without checking the current state; a caller that skips that check can
    /// duplicate items or remove one that is not there.
    /// </summary>
    internal void SetMembership(T item, bool contained, ItemEventArgs<T> args)
    {
      if (contained)
      {
        items.Add(item);
        OnItemAddedByFilter(args);
      }
      else
      {
        items.Remove(item);
        OnItemRemovedByFilter(args);
      }
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
      items.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Removal goes through inner; items only leave the view when inner raises ItemRemoved.
    /// </summary>
    public virtual bool Remove(T item)
    {
      return inner.Remove(item);
    }

    #endregion

    #region statistics

    public int Count
    {
      get { return items.Count; }
    }


    public bool IsReadOnly
    {
      get { return false; }
    }
    #endregion

    #region IEnumerable<T> Members

    public IEnumerator<T> GetEnumerator()
    {
      return items.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
      return items.GetEnumerator();
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Sets the inner collection to null so that no changes will be detected from now on using this collection. 
    /// All methods will cause a null reference exception here after this method has been called.
    /// </summary>
    public virtual void Dispose()
    {
      // Guarded by the null check, so calling Dispose twice does nothing the second time.
      if (inner != null)
      {
        inner.ItemAdded -= OnInnerItemAdded;
        inner.ItemRemoved -= OnInnerItemRemoved;
        inner.ItemChanged -= OnInnerItemChanged;
        items = null;
        inner = null;
      }
    }
    #endregion
  }

  /// <summary>
  /// Yields only the elements of backing for which predicate is true; Current is meaningful only
  /// after MoveNext returned true.
  /// </summary>
  public sealed class FilteringEnumerator<T> : IEnumerator<T>
  {

    private readonly IEnumerator<T> backing;

    private readonly Predicate<T> predicate;

    public FilteringEnumerator(IEnumerator<T> backing, Predicate<T> predicate)
    {
      this.backing = backing;
      this.predicate = predicate;
    }

    public void Dispose()
    {
      backing.Dispose();
    }

    /// <summary>
    /// Skips rejected elements; for example, with backing 1,2,3,4 and an even-number predicate the
    /// calls yield 2 and 4, then false.
    /// </summary>
    public bool MoveNext()
    {
      while (backing.MoveNext())
        if (predicate(backing.Current))
          return true;
      return false;
    }

    public void Reset()
    {
      // Resets backing only; the next MoveNext filters again from the start.
      backing.Reset();
    }

    object IEnumerator.Current
    {
      get { return Current; }
    }

    public T Current
    {
      get { return backing.Current; }
    }
  }
}
