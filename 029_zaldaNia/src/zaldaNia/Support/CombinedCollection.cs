using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using zaldaNia.Canvas.Model;

namespace zaldaNia.Support
{
  /// <summary>
  /// Allows merging two <see cref="T:zaldaNia.Canvas.Model.IObservableCollection`1" /> into one view.
  /// </summary>
  /// <typeparam name="T">The element type.</typeparam>
  public class CombinedCollection<T> : IDisposable, IObservableCollection<T>
  {
// Fields
    private readonly IObservableCollection<T> firstCollection;
    private readonly IObservableCollection<T> secondCollection;
    private SelectionChangedHandler<T> addedHandlers;
    private SelectionChangedHandler<T> itemRemovedHandlers;
    private SelectionChangedHandler<T> changedHandlers;

// Constructors
    /// <summary>
    /// Creates a new instance with two collections
    /// </summary>
    /// <param name="collection1">The first collection.</param>
    /// <param name="collection2">The second collection.</param>
    public CombinedCollection(IObservableCollection<T> collection1, IObservableCollection<T> collection2)
    {
      firstCollection = collection1;
      secondCollection = collection2;
      // Both sources keep a reference to this view through these handlers until Dispose detaches
      // them.
      firstCollection.ItemAdded += ForwardItemAdded;
      secondCollection.ItemAdded += ForwardItemAdded;
      firstCollection.ItemRemoved += ForwardItemRemoved;
      secondCollection.ItemRemoved += ForwardItemRemoved;
      firstCollection.ItemChanged += ForwardItemChanged;
      secondCollection.ItemChanged += ForwardItemChanged;
    }

    private void ForwardItemAdded(object sender, ItemEventArgs<T> args)
    {
      if (addedHandlers == null)
        return;
      // Listeners see this combined collection as the sender, not the source collection that
      // raised the event.
      addedHandlers(this, args);
    }

    private void ForwardItemChanged(object sender, ItemEventArgs<T> args)
    {
      if (changedHandlers == null)
        return;
      changedHandlers(this, args);
    }

    private void ForwardItemRemoved(object sender, ItemEventArgs<T> args)
    {
      if (itemRemovedHandlers == null)
        return;
      itemRemovedHandlers(this, args);
    }

// Properties
    /// <summary>
    /// Informs registered listeners when this collection changes.
    /// </summary>
    public event SelectionChangedHandler<T> ItemAdded {
      add {
        SelectionChangedHandler<T> previous;
        SelectionChangedHandler<T> comparand = addedHandlers;
        do {
          previous = comparand;
          SelectionChangedHandler<T> combined = (SelectionChangedHandler<T>) Delegate.Combine(
              previous, value);
          comparand = Interlocked.CompareExchange(ref addedHandlers, combined, previous);
        } while (comparand != previous);
      }
      remove {
        SelectionChangedHandler<T> previous;
        SelectionChangedHandler<T> comparand = addedHandlers;
        do {
          previous = comparand;
          SelectionChangedHandler<T> remaining = (SelectionChangedHandler<T>) Delegate.Remove(
            previous, value);
          comparand = Interlocked.CompareExchange(ref addedHandlers, remaining, previous);
        } while (comparand != previous);
      }
    }

    /// <summary>
    /// Informs registered listeners when this collection changes.
    /// </summary>
    public event SelectionChangedHandler<T> ItemRemoved {
      add {
        SelectionChangedHandler<T> previous;
        SelectionChangedHandler<T> comparand = itemRemovedHandlers;
        do {
          previous = comparand;
          SelectionChangedHandler<T> combined = (SelectionChangedHandler<T>) Delegate.Combine(
              previous, value);
          comparand = Interlocked.CompareExchange(ref itemRemovedHandlers, combined, previous);
        } while (comparand != previous);
      }
      remove {
        SelectionChangedHandler<T> previous;
        SelectionChangedHandler<T> comparand = itemRemovedHandlers;
        do {
          previous = comparand;
          SelectionChangedHandler<T> remaining = (SelectionChangedHandler<T>) Delegate.Remove(
            previous, value);
          comparand = Interlocked.CompareExchange(ref itemRemovedHandlers, remaining, previous);
        } while (comparand != previous);
      }
    }

    /// <summary>
    /// Informs registered listeners when this collection changes.
    /// </summary>
    public event SelectionChangedHandler<T> ItemChanged {
      add {
        SelectionChangedHandler<T> previous;
        SelectionChangedHandler<T> comparand = changedHandlers;
        do {
          previous = comparand;
          SelectionChangedHandler<T> combined = (SelectionChangedHandler<T>) Delegate.Combine(
              previous, value);
          comparand = Interlocked.CompareExchange(ref changedHandlers, combined, previous);
        } while (comparand != previous);
      }
      remove {
        SelectionChangedHandler<T> previous;
        SelectionChangedHandler<T> comparand = changedHandlers;
        do {
          previous = comparand;
          SelectionChangedHandler<T> remaining = (SelectionChangedHandler<T>) Delegate.Remove(
            previous, value);
          comparand = Interlocked.CompareExchange(ref changedHandlers, remaining, previous);
        } while (comparand != previous);
      }
    }

    /// <summary>
    /// This method always throws a <see cref="T:System.NotSupportedException" />.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <exception cref="T:System.NotSupportedException">
    /// Always since this operation is not supported.
    /// </exception>
    public void Add(T item)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Clears both underlying collections.
    /// </summary>
    public void Clear()
    {
      firstCollection.Clear();
      secondCollection.Clear();
    }

    /// <summary>
    /// Checks if the item is contained in this collection
    /// </summary>
    /// <param name="item">The item to look for.</param>
    /// <returns>Whether one of the collections contains the item.</returns>
    public bool Contains(T item)
    {
      // The larger collection is searched first, which favors a hit in the collection more likely
      // to hold the item.
      if (firstCollection.Count < secondCollection.Count)
      {
        if (secondCollection.Contains(item))
          return true;
        return firstCollection.Contains(item);
      }
      if (firstCollection.Contains(item))
        return true;
      return secondCollection.Contains(item);
    }

    /// <summary>
    /// Copies the contents of this collection into the given array.
    /// </summary>
    /// <remarks>Throws an exception if the array is not large enough.</remarks>
    /// <param name="array">The target array.</param>
    /// <param name="arrayIndex">The index to start copying to.</param>
    public void CopyTo(T[] array, int arrayIndex)
    {
      // Example: 4 and 3 items need array.Length of at least arrayIndex + 7, so with index 2 the
      // array needs 9 slots.
      if (array.Length < arrayIndex + Count)
        throw new ArgumentException("Array too small!");
      using (IEnumerator<T> enumerator = GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          T t = enumerator.Current;
          array[arrayIndex++] = t;
        }
      }
    }

    /// <summary>
    /// This method always throws a <see cref="T:System.NotSupportedException" />.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>Never returns.</returns>
    /// <exception cref="T:System.NotSupportedException">
    /// Always since this operation is not supported.
    /// </exception>
    public bool Remove(T item)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Returns the total amount of items in this collection.
    /// </summary>
    public int Count {
      // An item present in both sources is counted twice, matching the enumeration, which yields
      // the first collection and then the second.
      get { return firstCollection.Count + secondCollection.Count; }
    }

    /// <summary>
    /// This collection is always read-only.
    /// </summary>
    public bool IsReadOnly {
      get { return true; }
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>
    /// A System.Collections.Generic.IEnumerator{T} that can be used to iterate 
    /// through the collection.
    /// </returns>
    public IEnumerator<T> GetEnumerator()
    {
      // The items of the first collection are enumerated before those of the second.
      return new CombinedEnumerator<T, T, T>(firstCollection.GetEnumerator(), secondCollection.GetEnumerator());
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return new CombinedEnumerator<T, T, T>(firstCollection.GetEnumerator(), secondCollection.GetEnumerator());
    }

    /// <summary>
    /// Removes all event handlers.
    /// </summary>
    public void Dispose()
    {
      firstCollection.ItemAdded -= ForwardItemAdded;
      secondCollection.ItemAdded -= ForwardItemAdded;
      firstCollection.ItemRemoved -= ForwardItemRemoved;
      secondCollection.ItemRemoved -= ForwardItemRemoved;
      firstCollection.ItemChanged -= ForwardItemChanged;
      secondCollection.ItemChanged -= ForwardItemChanged;
    }
  }
}
