using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Support;

namespace zaldaNia.Canvas.Model
{
    /// <summary>
    /// A default implementation of {@link ISelectionModel}.
    /// This implementation should be suitable for most cases. If the need arises, clients may want
    /// create a subclass to act upon selection and highlight state changes individually by
    /// overriding {@link #onItemSelected} and {@link #onItemDeselected}.
    /// </summary>
    /// <typeparam name="T">The type of the items in this model.</typeparam>
    public class DefaultSelectionModel<T> : ISelectionModel<T>
    {
        /// <summary>
        /// Holds each selected item once, because SetSelected checks Contains before adding.
        /// </summary>
        private readonly IObservableCollection<T> selection;
        /// <summary>
        /// Null means no domain, and selected items are then never pruned.
        /// </summary>
        private IObservableCollection<T> domain;

        private SelectionChangedHandler<T> itemSelected;
        private SelectionChangedHandler<T> itemDeselected;

        /// <summary>
        /// Creates a new instance of <see cref="DefaultSelectionModel{T}"/>.
        /// </summary>
        public DefaultSelectionModel()
        {
            selection = new DefaultCollectionModel<T>();
        }

        /// <summary>
        /// Gets or sets the set of domain objects this model
        /// operates on. All selected items that are not part of the <code>domain</code> anymore get deselected
        /// while all items included in the new domain are handled by this model.
        /// </summary>
        public IObservableCollection<T> Domain
        {
            get { return domain; }
            set
            {
                // Unsubscribe first so removals from the old domain no longer deselect anything.
                if (domain != null) {
                    domain.ItemRemoved -= OnItemRemoved;
                }

                domain = value;

                // A null domain skips the pruning, so clearing the domain deselects nothing.
                if (domain != null) {
                    domain.ItemRemoved += OnItemRemoved;
                    // Items to drop are gathered first and deselected afterwards, because
                    // SetSelected removes from the selection being enumerated.
                    List<T> l = new List<T>();
                    foreach (T item in Selection)
                    {
                        if (!domain.Contains(item)) {
                            l.Add(item);
                        }
                    }
                    foreach (T t in l)
                    {
                        // Raises ItemDeselected once per pruned item.
                        SetSelected(t, false);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the selection a subset of the domain after an item is removed from it.
        /// </summary>
        void OnItemRemoved(object sender, ItemEventArgs<T> e)
        {
            if (IsSelected(e.Item))
            {
                SetSelected(e.Item, false);
            }
        }

        /// <summary>
        /// Returns the underlying selection model.
        /// </summary>
        public IObservableCollection<T> Selection
        {
            get { return selection; }
        }

        /// <summary>
        /// Indicates whether this set already contains the given item.
        /// </summary>
        /// <param name="o">The item to query.</param>
        /// <returns><code>true</code> if the set contains the given item; <code>false</code> otherwise</returns>
        public virtual bool IsSelected(T o)
        {
            return selection.Contains(o);
        }

        /// <summary>
        /// Ensures that this set contains the specified item or not.
        /// </summary>
        /// <param name="o">Item to be added to or removed from the set.</param>
        /// <param name="selected">if set to <c>true</c> the given item must be contained by this set.</param>
        public virtual void SetSelected(T o, bool selected)
        {
            // Remove reports whether the item was present, so deselecting an unselected item
            // raises no event.
            if (!selected)
            {
                if (selection.Remove(o))
                {
                   // Raised after the removal, so handlers already see the item as deselected.
                   OnItemDeselected(o);
                }
            } else
            {
                // Selecting an item twice adds it once and raises ItemSelected once.
                if (!selection.Contains(o))
                {
                    selection.Add(o);
                    // Raised after the add, so handlers already see the item as selected.
                    OnItemSelected(o);
                }
            }
        }

        /// <summary>
        /// Gets invoked whenever an item got deselected.
        /// </summary>
        /// <param name="o">The item that was deselected.</param>
        protected virtual void OnItemDeselected(T o)
        {
            if (itemDeselected != null)
            {
                itemDeselected(this, new ItemEventArgs<T>(o));
            }
        }

        /// <summary>
        /// Gets invoked whenever an item got selected.
        /// </summary>
        /// <param name="o">The item that was selected.</param>
        protected virtual void OnItemSelected(T o)
        {
            if (itemSelected != null)
            {
                itemSelected(this, new ItemEventArgs<T>(o));
            }
        }

        /// <summary>
        /// Returns the number of items in the set.
        /// </summary>
        public virtual int Count
        {
            get { return selection.Count; }
        }

        /// <summary>
        /// Removes all elements from this set.
        /// </summary>
        public virtual void Clear()
        {
            // Copied into an array because each SetSelected call removes from selection. An empty
            // selection gives an empty array and no events.
            T[] array = new T[selection.Count];
            selection.CopyTo(array, 0);
            foreach (T o in array)
            {
                SetSelected(o, false);
            }
        }
        
        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return selection.GetEnumerator();
        }

        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return selection.GetEnumerator();
        }

        /// <summary>
        /// Fired when a new item is selected.
        /// </summary>
        /// <remarks>
        /// This event is fired after an item has been added to the selection.
        /// </remarks>
        public event SelectionChangedHandler<T> ItemSelected
        {
            // Lock-free subscribe: retry the combine until the field still holds the snapshot it
            // was built from, so concurrent subscriptions are not lost.
            add
            {
                SelectionChangedHandler<T> comparand = itemSelected;
                SelectionChangedHandler<T> previous;
                do
                {
                    previous = comparand;
                    SelectionChangedHandler<T> combined = (SelectionChangedHandler<T>) System.Delegate.Combine(previous, value);
                    comparand = System.Threading.Interlocked.CompareExchange(ref itemSelected, combined, previous);
                }
                while (comparand != previous);
            }
            // Same loop with Remove; removing an unknown handler leaves the list unchanged.
            remove
            {
                SelectionChangedHandler<T> comparand = itemSelected;
                SelectionChangedHandler<T> previous;
                do
                {
                    previous = comparand;
                    SelectionChangedHandler<T> remaining = (SelectionChangedHandler<T>) System.Delegate.Remove(previous, value);
                    comparand = System.Threading.Interlocked.CompareExchange(ref itemSelected, remaining, previous);
                }
                while (comparand != previous);
            }
        }
        /// <summary>
        /// Fired when an item is unselected.
        /// </summary>
        /// <remarks>
        /// This event is fired after an item has been removed from the selection.
        /// </remarks>
        public event SelectionChangedHandler<T> ItemDeselected
        {
            // Same compare-and-swap pattern as ItemSelected.
            add
            {
                SelectionChangedHandler<T> comparand = itemDeselected;
                SelectionChangedHandler<T> previous;
                do
                {
                    previous = comparand;
                    SelectionChangedHandler<T> combined = (SelectionChangedHandler<T>) System.Delegate.Combine(previous, value);
                    comparand = System.Threading.Interlocked.CompareExchange(ref itemDeselected, combined, previous);
                }
                while (comparand != previous);
            }
            remove
            {
                SelectionChangedHandler<T> comparand = itemDeselected;
                SelectionChangedHandler<T> previous;
                do
                {
                    previous = comparand;
                    SelectionChangedHandler<T> remaining = (SelectionChangedHandler<T>) System.Delegate.Remove(previous, value);
                    comparand = System.Threading.Interlocked.CompareExchange(ref itemDeselected, remaining, previous);
                }
                while (comparand != previous);
            }
        }
        #endregion

    }
}
