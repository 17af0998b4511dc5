using System;
using System.Collections;
using System.Collections.Generic;

namespace zxGs {
  /// <summary>
  /// Wraps another collection to filter its contents.
  /// </summary>
  internal class HVif<T> : mVGL<T>, ICollection<T>, IEnumerable<T>, IEnumerable, IDisposable {
    /// <summary>
    /// Holds matching items in the order they became matching, not in the order of the wrapped
    /// collection.
    /// </summary>
    List<T> filteredItems;
    mVGL<T> wrappedCollection;
    readonly Predicate<T> predicate;


    /// <summary>The event raised whenever an item is added to the wrapped collection or one of the items changed so that it matches the predicate.</summary>
    public event EventHandler<vxXj<T>> ItemAdded;

    /// <summary>The event raised whenever an item is removed from the wrapped collection.</summary>
    public event EventHandler<vxXj<T>> ItemRemoved;

    /// <summary>The event raised whenever an item is changed in the wrapped collection.</summary>
    public event EventHandler<vxXj<T>> ItemChanged;

    /// <summary>Initializes a new instance of <see cref="T:zaldaNia.Utils.FilteredCollection`1" />.</summary>
    /// <param name="collection">The wrapped collection.</param>
    /// <param name="predicate">The predicate.</param>
    public HVif(mVGL<T> collection, Predicate<T> predicate) {
      this.wrappedCollection = collection;
      this.predicate = predicate;
      filteredItems = new List<T>();
      // Initial contents are a snapshot. After this, only the wrapped collection's events keep the
      // list in step.
      foreach (T item in collection) {
        if (predicate(item))
          filteredItems.Add(item);
      }
      // These subscriptions make the wrapped collection reference this instance until Dispose
      // removes them.
      collection.ItemAdded += new EventHandler<vxXj<T>>(OnItemAdded);
      collection.ItemChanged += new EventHandler<vxXj<T>>(OnItemChanged);
      collection.ItemRemoved += new EventHandler<vxXj<T>>(OnItemRemoved);
    }

    void OnItemRemoved(object sender, vxXj<T> args) {
      // Removals of items that never matched are not forwarded.
      if (!Contains(args.Item))
        return;
      // List.Remove drops only the first occurrence of an item held more than once.
      filteredItems.Remove(args.Item);
      a(args);
    }

    /// <summary>Hook for subclasses to control the firing of events.</summary>
    /// <param name="args">The arguments</param>
    protected virtual void a([Fxfb] vxXj<T> args) {
      b(args);
    }

    /// <summary>Hook for subclasses to control the <see cref="E:zaldaNia.Utils.FilteredCollection`1.ItemRemoved" /> event.</summary>
    protected virtual void b(vxXj<T> args) {
      if (ItemRemoved == null)
        return;
      ItemRemoved(this, args);
    }

    void OnItemChanged(object sender, vxXj<T> args) {
      // A change never re-runs the predicate here. Call c(item) or a() when a change may alter
      // whether an item matches.
      if (!Contains(args.Item))
        return;
      c(args);
    }

    /// <summary>Hook for subclasses to control the firing of events.</summary>
    /// <param name="args">The arguments</param>
    protected virtual void c(vxXj<T> args) {
      if (ItemChanged == null)
        return;
      ItemChanged(this, args);
    }

    void OnItemAdded(object sender, vxXj<T> args) {
      // The predicate is tested through the overridable a(T). There is no Contains check, so an
      // item added twice to the source is held twice.
      if (!a(args.Item))
        return;
      filteredItems.Add(args.Item);
      d(args);
    }

    /// <summary>Determines whether an item should be added to this collection.</summary>
    internal virtual bool a(T item) {
      return b(item);
    }

    /// <summary>Hook for subclasses to control the firing of events.</summary>
    /// <param name="args">The arguments</param>
    protected virtual void d([Fxfb] vxXj<T> args) {
      e(args);
    }

    /// <summary>Hook for subclasses to control the <see cref="E:zaldaNia.Utils.FilteredCollection`1.ItemAdded" /> event.</summary>
    protected virtual void e(vxXj<T> args) {
      if (ItemAdded == null)
        return;
      ItemAdded(this, args);
    }

    /// <summary>
    /// Adds an item to the wrapped collection.
    /// </summary>
    /// <param name="item"></param>
    public virtual void Add(T item) {
      // Writes go to the wrapped collection. The filtered list changes only when that collection
      // raises its events.
      wrappedCollection.Add(item);
    }

    /// <summary>
    /// Removes all elements from the wrapped collection.
    /// </summary>
    public virtual void Clear() {
      wrappedCollection.Clear();
    }

    /// <summary>
    /// Determines whether the filtered collection contains an item.
    /// </summary>
    /// <param name="item">item to locate in the filtered collection</param>
    public virtual bool Contains(T item) {
      return filteredItems.Contains(item);
    }

    /// <summary>Tests whether an item matches the predicate.</summary>
    protected virtual bool b(T item) {
      return predicate(item);
    }

    /// <summary>
    /// Releases all resources used by the <see cref="T:zaldaNia.Utils.FilteredCollection`1" />.
    /// </summary>
    public virtual void Dispose() {
      // After the first call, Dispose does nothing. Later use of Count, Contains or enumeration
      // throws NullReferenceException because the list is null.
      if (wrappedCollection == null)
        return;
      // A new delegate for the same target and method compares equal, so these lines remove the
      // handlers added in the constructor.
      wrappedCollection.ItemAdded -= new EventHandler<vxXj<T>>(OnItemAdded);
      wrappedCollection.ItemRemoved -= new EventHandler<vxXj<T>>(OnItemRemoved);
      wrappedCollection.ItemChanged -= new EventHandler<vxXj<T>>(OnItemChanged);
      filteredItems = null;
      wrappedCollection = null;
    }

    /// <summary>Forces re-evaluation of all items.</summary>
    public virtual void a() {
      // Walking a copy backwards means each RemoveAt leaves the indices of not-yet-visited items
      // valid.
      T[] array = new T[filteredItems.Count];
      filteredItems.CopyTo(array, 0);
      for (int index = array.Length - 1; index >= 0; --index) {
        if (!b(array[index])) {
          filteredItems.RemoveAt(index);
          f(new vxXj<T>(array[index]));
        }
      }
      // Newly matching items are appended at the end. The Contains check keeps already held items
      // from being added twice.
      foreach (T item in wrappedCollection) {
        if (b(item) && !Contains(item)) {
          filteredItems.Add(item);
          g(new vxXj<T>(item));
        }
      }
    }

    /// <summary>Hook for subclasses to control the firing of events.</summary>
    /// <param name="args">The arguments</param>
    protected virtual void f([Fxfb] vxXj<T> args) {
      // Removals found by re-evaluation raise ItemRemoved through the same hook as source
      // removals.
      b(args);
    }

    /// <summary>Hook for subclasses to control the firing of events.</summary>
    /// <param name="args">The arguments</param>
    protected virtual void g([Fxfb] vxXj<T> args) {
      e(args);
    }

    /// <summary>
    /// Forces re-evaluation of the inclusion of the specified item.
    /// </summary>
    public virtual void c(T item) {
      // An event fires only when inclusion actually changes.
      bool flag = b(item);
      if (flag == Contains(item))
        return;
      UpdateInclusion(item, flag, new vxXj<T>(item));
    }

    void UpdateInclusion(T item, bool include, vxXj<T> args) {
      if (include) {
        filteredItems.Add(item);
        g(args);
      } else {
        filteredItems.Remove(item);
        f(args);
      }
    }

    public void CopyTo(T[] array, int arrayIndex) {
      filteredItems.CopyTo(array, arrayIndex);
    }

    public virtual bool Remove(T item) {
      return wrappedCollection.Remove(item);
    }

    /// <summary>
    /// Counts only matching items, not the whole wrapped collection.
    /// </summary>
    public int Count {
      get {
        return filteredItems.Count;
      }
    }

    public bool IsReadOnly {
      get {
        return false;
      }
    }

    public IEnumerator<T> GetEnumerator() {
      return filteredItems.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }
  }
}
