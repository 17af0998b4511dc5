/*
 * Keeps a set of selected items and raises ItemSelectionChanged each time an item actually enters
 * or leaves it. The set is an mVGL built over a private ItemCollection, which keeps a dictionary
 * from item to node beside a node list, so membership tests are dictionary lookups. SetSelected is
 * the single place that changes the set and fires the event. Filter, Clear and RemoveDomainItem
 * all deselect through it, so listeners see every removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace zxGs
{
    public class SelectionModel<T> : VVGO<T>, IEnumerable<T>
    {
        private readonly mVGL<T> selection;
        private Predicate<T> selectionFilter;

        /// <summary>
        /// Creates a new selection.
        /// </summary>
        public SelectionModel()
        {
            selection = new cVje<T>(new ItemCollection());
            // The filter is only applied inside the Filter setter. SetSelected never checks it, so
            // this reject-all default deselects nothing until a filter is assigned.
            selectionFilter = delegate { return false; };
        }

        public Predicate<T> Filter
        {
            get { return selectionFilter; }
            set
            {
                selectionFilter = value;
                // Assigning null stores the null and leaves the current selection unchanged.
                if (selectionFilter != null)
                {
                    // deselect selected elements that do not match filter
                    List<T> todeselect = new List<T>();
                    foreach (T o in Selection)
                    {
                        if (!selectionFilter(o)) todeselect.Add(o);
                    }
                    // Misses are collected first and deselected afterwards, because each
                    // SetSelected call removes from the collection being enumerated above.
                    foreach (T o in todeselect) SetSelected(o, false);
                }
            }
        }

        public void OnDomainItemRemoved(object source, vxXj<T> evt)
        {
            // Forwards a removed domain item so that it does not stay selected.
            RemoveDomainItem(evt.Item);
        }

        public virtual void RemoveDomainItem(T item)
        {
            if (IsSelected(item))    // update selection to visual changes:
                SetSelected(item, false);
        }

        public mVGL<T> Selection
        {
            get { return selection; }
        }

        /// <summary>
        /// Determines whether the specified item is marked as being selected.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <returns>
        /// 	<code>true</code> if the item is selected; otherwise, <code>false</code>.
        /// </returns>
        public virtual bool IsSelected(T item)
        {
            return selection.Contains(item);
        }

        /// <summary>
        /// Marks an item as being selected or unselected.
        /// </summary>
        /// <param name="item">The item to mark.</param>
        /// <param name="selected">If set to <c>true</c> the item will be marked as selected;
        /// otherwise as unselected.</param>
        public virtual void SetSelected(T item, bool selected)
        {
            if (selected)
            {
                // Selecting an item that is already selected does nothing and raises no event.
                if (!selection.Contains(item))
                {
                    selection.Add(item);
                    OnItemSelectionChanged(item, true);
                }
            }
            else if (selection.Remove(item))
            {
                // Remove returns false for an item that was not selected, so no event fires in
                // that case.
                OnItemSelectionChanged(item, false);
            }
        }

        protected virtual void OnItemSelectionChanged(T item, bool selected)
        {
            if (itemSelectionChanged != null) itemSelectionChanged(this, new cVGU<T>(item, selected));
        }

        public virtual int Count
        {
            get { return selection.Count; }
        }



        public virtual void Clear()
        {
            // Copies into an array before deselecting, because SetSelected removes from selection
            // during the loop. With three items selected, the loop raises three events, each with
            // false.
            T[] ee = new T[selection.Count];
            selection.CopyTo(ee, 0);
            foreach (T e in ee) SetSelected(e, false);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return selection.GetEnumerator();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return selection.GetEnumerator();
        }

        private EventHandler<cVGU<T>> itemSelectionChanged;

        public event EventHandler<cVGU<T>> ItemSelectionChanged
        {
            add { itemSelectionChanged += value; }
            remove { itemSelectionChanged -= value; }
        }


        /// <summary>
        /// Holds a dictionary and a node list that must stay in step. Add and Remove update both,
        /// and Clear empties both.
        /// </summary>
        private class ItemCollection : ICollection<T>
        {
            public IEnumerator<T> GetEnumerator()
            {
                return items.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return items.GetEnumerator();
            }

            public void Add(T item)
            {
                // Adding a duplicate is ignored, so Count and the list stay unchanged.
                if (!itemToNode.ContainsKey(item))
                {
                    nV6b<T> node = new nV6b<T>(item);
                    items.GVKn(node);
                    itemToNode.Add(item, node);
                }
            }

            public void Clear()
            {
                itemToNode.Clear();
                items.Clear();
            }

            public bool Contains(T item)
            {
                return itemToNode.ContainsKey(item);
            }

            public void CopyTo(T[] array, int arrayIndex)
            {
                items.CopyTo(array, arrayIndex);
            }

            public bool Remove(T item)
            {
                if (itemToNode.ContainsKey(item))
                {
                    // Uses the node stored at Add time, so the list is handed the exact node
                    // created for this item.
                    nV6b<T> node = itemToNode[item];
                    items.aVjW(node);
                    itemToNode.Remove(item);
                    return true;
                }
                return false;
            }

            public int Count
            {
                get { return items.Count; }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            private readonly fVKp<T> items = new fVKp<T>();
            /// <summary>
            /// Keys use T's default equality. A null item makes ContainsKey throw
            /// ArgumentNullException.
            /// </summary>
            private readonly Dictionary<T, nV6b<T>> itemToNode = new Dictionary<T, nV6b<T>>();
        }
    }
}
