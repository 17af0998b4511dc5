/*
 * Keeps items in a doubly linked chain of ListCell nodes and exposes it both as an IList<T> and
 * through its cells, so a caller holding a cell can insert or remove next to it without an index
 * search. Each add and remove path relinks first and last, bumps count and modificationCount, then
 * raises a Count PropertyChanged and an Add or Remove CollectionChanged carrying the item's index.
 * Index-based members walk the chain from the head, so their cost grows with the position.
 * Enumerators snapshot modificationCount and fail once the chain has changed under them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace zaldaNia.Support
{
    /// <summary>
    /// The class constraint on T lets the indexer getter return null for an index outside the list.
    /// </summary>
    public class CellList<T> : INotifyCollectionChanged, INotifyPropertyChanged, IList<T> where T : class
    {
        public int Count
        {
            get { return (count); }
        }

        public bool IsSynchronized
        {
            // No member here takes a lock; only the event accessors update their handler fields
            // atomically.
            get { return false; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        /// <summary>
        /// Writes each item from index onward through Array.SetValue, so the array needs at least
        /// index + Count slots and an element type that accepts T.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            ListCell<T> cell = first;

            while (cell != null)
            {
                array.SetValue(cell.data, index);
                cell = cell.next;
                index++;
            }
        }

        public CellList()
        {
        }

        /// <summary>
        /// Adds from the last element backwards with AddFirst, so the array's order is kept: for
        /// [a, b, c] it adds c, then b, then a, giving a, b, c. Each step raises its own Add event
        /// at index 0.
        /// </summary>
        public CellList(T[] a)
        {
            int i;
            for (i = a.Length - 1; i >= 0; --i)
            {
              AddFirst(a[i]);
            }
        }

        /// <summary>
        /// Links a new cell at the head; on an empty list that cell becomes both first and last,
        /// and the Add event reports index 0.
        /// </summary>
        public ListCell<T> AddFirst(T o)
        {
            ListCell<T> cell = CreateCell(o);
            if (first == null)
            {
                first = last = cell;
            }
            else
            {
                first.previous = cell;
                cell.next = first;
                first = cell;
            }
            count++;
            modificationCount++;
            if (propertyChanged != null)
            {
                propertyChanged(this, countChangedArgs);
            }
            if (collectionChanged != null)
            {
                collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, o, 0));
            }
            return cell;
        }

        /// <summary>
        /// Steps index times from the head. Index 0, or any negative index, returns first; an index
        /// equal to Count returns null, because the step past last reads last.next.
        /// </summary>
        public ListCell<T> GetCell(int index)
        {
            ListCell<T> cell = first;
            while (index > 0)
            {
                cell = cell.next;
                index--;
            }
            return cell;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        /// <summary>
        /// Links a new cell after last. The event index is count - 1 taken after the increment, so
        /// appending to a two-item list reports index 2.
        /// </summary>
        public ListCell<T> AddLast(T o)
        {
            ListCell<T> cell = CreateCell(o);
            if (last == null)
            {
                first = last = cell;
            }
            else
            {
                last.next = cell;
                cell.previous = last;
                last = cell;
            }
            count++;
            modificationCount++;
            if (propertyChanged != null)
            {
                propertyChanged(this, countChangedArgs);
            }
            if (collectionChanged != null)
            {
                collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, o, count - 1));
            }
            return cell;
        }

        /// <summary>
        /// Reuses a cell supplied by the caller and clears its links first, so no pointers from
        /// another chain are carried in. The cell must not still be linked elsewhere, because its
        /// old neighbours are left untouched.
        /// </summary>
        public void AddLastCell(ListCell<T> cell)
        {
            cell.previous = null; cell.next = null;
            if (last == null)
            {
                first = last = cell;
            }
            else
            {
                last.next = cell;
                cell.previous = last;
                last = cell;
            }
            count++;
            modificationCount++;
            if (propertyChanged != null)
            {
                propertyChanged(this, countChangedArgs);
            }
            if (collectionChanged != null)
            {
                collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, cell.data, count - 1));
            }
        }

        /// <summary>
        /// Mirrors AddLastCell at the head and reports index 0.
        /// </summary>
        public void AddFirstCell(ListCell<T> cell)
        {
            cell.previous = null;
            cell.next = null;
            if (first == null)
            {
                first = last = cell;
            }
            else
            {

                first.previous = cell;
                cell.next = first;
                first = cell;
            }
            count++;
            modificationCount++;
            if (propertyChanged != null)
            {
                propertyChanged(this, countChangedArgs);
            }
            if (collectionChanged != null)
            {
                collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, cell.data, 0));
            }
        }

        public void Add(T o)
        {
            AddLast(o);
        }

        /// <summary>
        /// On an empty list a null refCell also equals first, so AddFirst handles it. With items,
        /// null means append.
        /// </summary>
        public ListCell<T> InsertBefore(T o, ListCell<T> refCell)
        {
            if (refCell == first) return AddFirst(o);
            if (refCell == null) return AddLast(o);
            ListCell<T> cell = CreateCell(o);
            InsertCellBefore(cell, refCell);
            return cell;
        }

        /// <summary>
        /// A null refCell appends, and refCell == first goes to AddFirstCell. Otherwise the cell is
        /// spliced between refCell.previous and refCell, and the event index comes from GetIndex,
        /// one more walk from the head after linking.
        /// </summary>
        public void InsertCellBefore(ListCell<T> cellToInsert, ListCell<T> refCell)
        {
            if (refCell == null)
            {
                AddLastCell(cellToInsert);
                return;
            } else if (refCell == first)
            {
                AddFirstCell(cellToInsert);
                return;
            }
            else if (last == null)
            {
                // Reached only when refCell is neither null nor first while the list is empty; the
                // cell becomes the sole element.
                cellToInsert.previous = null;
                cellToInsert.next = null;
                first = last = cellToInsert;
            }
            else
            {
                // The old predecessor is saved before refCell.previous is overwritten. It is
                // non-null because refCell is not first.
                ListCell<T> cell = refCell.previous;
                refCell.previous = cellToInsert;
                cellToInsert.next = refCell;
                cell.next = cellToInsert;
                cellToInsert.previous = cell;
            }
            count++;
            modificationCount++;
            if (propertyChanged != null)
                propertyChanged(this, countChangedArgs);
            if (collectionChanged != null)
                collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, cellToInsert.data, GetIndex(cellToInsert)));
        }

        /// <summary>
        /// Mirror of InsertCellBefore, except that a null refCell inserts at the head, not the end,
        /// and refCell == last appends.
        /// </summary>
        public void InsertCellAfter(ListCell<T> cellToInsert, ListCell<T> refCell)
        {
            if (refCell == null)
            {
                AddFirstCell(cellToInsert);
                return;
            }
            else if (refCell == last)
            {
                AddLastCell(cellToInsert);
                return;
            }
            else if (first == null)
            {
                cellToInsert.previous = null;
                cellToInsert.next = null;
                first = last = cellToInsert;
            }
            else
            {
                // refCell.next is saved before it is overwritten. It is non-null because refCell
                // is not last.
                ListCell<T> cell = refCell.next;
                refCell.next = cellToInsert;
                cellToInsert.next = cell;
                cell.previous = cellToInsert;
                cellToInsert.previous = refCell;
            }
            count++;
            modificationCount++;
            if (propertyChanged != null)
                propertyChanged(this, countChangedArgs);
            if (collectionChanged != null)
                collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, cellToInsert.data, GetIndex(cellToInsert)));
        }

        /// <summary>
        /// last is checked before null, so on an empty list (last == null) a null refCell appends.
        /// With items, null inserts at the head.
        /// </summary>
        public ListCell<T> InsertAfter(T o, ListCell<T> refCell)
        {
            if (refCell == last) return AddLast(o);
            if (refCell == null) return AddFirst(o);
            ListCell<T> cell = CreateCell(o);
            InsertCellAfter(cell, refCell);
            return cell;
        }

        public bool IsEmpty
        {
            get { return count == 0; }
        }

        /// <summary>
        /// Drops the chain by resetting first and last without unlinking cells from each other, so
        /// a ListCell held by a caller still points at its old neighbours. The Count change and a
        /// Reset event are raised only when the list had items.
        /// </summary>
        public void Clear()
        {
			first = last = null;
			if (count != 0)
			{
				count = 0;
				if (propertyChanged != null)
				{
					propertyChanged(this, countChangedArgs);
				}
				if (collectionChanged != null)
				{
					collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
				}
			}
        }

        public T First
        {
            // Reads first.data, so the list must not be empty; Pop and Peek rely on this.
            get { return first.data; }
        }

        /// <summary>
        /// Push and Pop both work at the head, so together they act as a stack.
        /// </summary>
        public T Pop()
        {
            T o = First;
            RemoveCell(first);
            return o;
        }

        public ListCell<T> Push(T o)
        {
            return AddFirst(o);
        }

        public T Peek()
        {
            return First;
        }

        public T Last
        {
            get { return last.data; }
        }

        /// <summary>
        /// Removes and returns the tail item; the list must not be empty.
        /// </summary>
        public T RemoveLast()
        {
            return RemoveCell(last);
        }

        public T this[int i]
        {
            get
            {
                int j = 0;
                ListCell<T> cell = first;
                while (cell != null)
                {
                    if (i == j)
                    {
                        return cell.data;
                    }
                    cell = cell.next;
                    j++;
                }
                // Any index outside 0 to Count - 1 yields null rather than an exception.
                return null;
            }
            set
            {
                // Negative and too-large indexes throw IndexOutOfRangeException. Only the data in
                // the existing cell is swapped, so count and modificationCount stay as they are
                // and only a Replace event with the new and old values is raised.
                if (i < 0) throw new IndexOutOfRangeException();
                if (i < count)
                {
                    int j = 0;
                    ListCell<T> cell = first;
                    while (cell != null)
                    {
                        if (i == j)
                        {
                            object oldValue = cell.data;
                            cell.data = value;
                            if (collectionChanged != null)
                            {
                                collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldValue, j));
                            }
                            return;
                        }
                        cell = cell.next;
                        j++;
                    }
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }

        public ListCell<T> FirstCell
        {
            get { return first; }
        }

        public ListCell<T> LastCell
        {
            get { return last; }
        }

        /// <summary>
        /// c must be a cell of this list. Its neighbours, or first and last, are pointed past it,
        /// while the cell itself keeps its own next and previous links.
        /// </summary>
        public T RemoveCell(ListCell<T> c)
        {
            // A middle cell's index is found before unlinking, while GetIndex can still reach it,
            // and only when a CollectionChanged listener needs it. Head and tail set the index
            // directly: removing the only cell sets 0, then count - 1, which is also 0; removing
            // the tail of three items gives 2.
            int removed = -1;
            if (collectionChanged != null && c != first && c != last)
            {
                removed = GetIndex(c);
            }
            if (c == first)
            {
                first = c.next;
                removed = 0;
            }
            else
            {
                c.previous.next = c.next;
            }
            if (c == last)
            {
                last = c.previous;
                removed = count - 1;
            }
            else
            {
                c.next.previous = c.previous;
            }
            // As on the add paths, a Count property change is raised here.
            count--;
            modificationCount++;
            if (propertyChanged != null)
            {
                propertyChanged(this, countChangedArgs);
            }
            if (collectionChanged != null)
            {
                collectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, c.data, removed));
            }
            return c.data;
        }

        /// <summary>
        /// Null matches only null data; otherwise a match is reference identity first, then
        /// o.Equals(cell.data). Returns the first match from the head, or null.
        /// </summary>
        public ListCell<T> FindCell(T o)
        {
            ListCell<T> cell = first;
            while (cell != null)
            {
                if (o == null ? cell.data == null : (object)cell.data == (object)o || o.Equals(cell.data))
                {
                    return cell;
                }
                cell = cell.next;
            }
            return null;
        }

        /// <summary>
        /// Compares cells by reference, so two cells holding equal items are told apart. Returns -1
        /// when the cell is not in this chain.
        /// </summary>
        public int GetIndex(ListCell<T> cell)
        {
            int index = 0;
            ListCell<T> current = first;
            while (current != null)
            {
                if (current == cell)
                {
                    return index;
                }
                index++;
                current = current.next;
            }
            return -1;
        }

        public int IndexOf(T o)
        {
            int index = 0;
            ListCell<T> cell = first;
            while (cell != null)
            {
                // Same match rule as FindCell; the result is -1 when nothing matches.
                if (o == null ? cell.data == null : (object) cell.data == (object) o || o.Equals(cell.data))
                {
                    return index;
                }
                cell = cell.next;
                ++index;
            }
            return -1;
        }

        /// <summary>
        /// Inserts before the element at index. An index equal to Count yields a null cell and
        /// appends. An index past Count throws from GetCell.
        /// </summary>
        public void Insert(int index, T o)
        {
            ListCell<T> cell = GetCell(index);
            if (cell != null)
            {
                InsertBefore(o, cell);
            }
            else if (index == count)
            {
                AddLast(o);
            }
            else
            {
                // Reached when GetCell returns null for an index other than Count, such as a
                // negative index on an empty list. On a non-empty list a negative index returns
                // first and inserts at the head.
                throw new InvalidOperationException();
            }
        }

        public T[] ToArray()
        {
            // The array is sized from count, so count must equal the number of linked cells.
            T[] array = new T[count];
            int i = 0;
            ListCell<T> cell = first;

            while (cell != null)
            {
                array[i] = cell.data;
                cell = cell.next;
                i++;
            }
            return array;
        }

        private ListCell<T> CreateCell(T o)
        {
            return new ListCell<T>(o);
        }

        /// <summary>
        /// Holds any object a caller attaches; no member of the list reads it.
        /// </summary>
        public object UserObject
        {
            get { return userObject; }
            set { userObject = value; }
        }

        /// <summary>
        /// Removes only the first match under FindCell's rule and returns false when nothing
        /// matches.
        /// </summary>
        public bool Remove(T o)
        {
            ListCell<T> cell = FindCell(o);
            if (cell != null)
            {
                RemoveCell(cell);
                return true;
            }
            return false;
        }

        public void RemoveAt(int index)
        {
            // Walks to the cell by position, then raises the same events as RemoveCell.
            RemoveCell(GetCell(index));
        }

        public IEnumerator<T> GetEnumerator()
        {
            // The enumerator captures the current modificationCount and head. Any add or remove
            // after that makes its MoveNext and Current throw InvalidOperationException.
            return new CellEnumerator(this, modificationCount, first);
        }

        public bool Contains(T item)
        {
            ListCell<T> cell = first;
            while (cell != null)
            {
                if (item == null ? cell.data == null : (object)cell.data == (object)item || item.Equals(cell.data))
                {
                    return true;
                }
                cell = cell.next;
            }
            return false;
        }

        public void CopyTo(T[] array, int index)
        {
            ListCell<T> cell = first;

            while (cell != null)
            {
                array[index] = cell.data;
                cell = cell.next;
                index++;
            }
        }


        /// <summary>
        /// A struct, so each copy keeps its own position. It starts before the first cell, and the
        /// first MoveNext only clears that flag.
        /// </summary>
        private struct CellEnumerator : IEnumerator<T>
        {
            private readonly ListCell<T> start;
            private readonly long expectedModificationCount;

            private ListCell<T> current;

            private bool beforeStart;

            private CellList<T> list;

            public CellEnumerator(CellList<T> list, long modificationCount, ListCell<T> start)
            {
                this.list = list;
                this.start = this.current = start;
                this.expectedModificationCount = modificationCount;
                this.beforeStart = true;
            }

            /// <summary>
            /// Returns to the captured head without re-reading the list's version, so a list that
            /// has changed still fails on the next MoveNext.
            /// </summary>
            public void Reset()
            {
                this.current = this.start;
                this.beforeStart = true;
            }

            public T Current
            {
                get
                {
                    // The version is checked before the start flag, so a changed list reports as
                    // changed even before the first MoveNext.
                    if (list.modificationCount != expectedModificationCount) throw new InvalidOperationException();
                    if (this.beforeStart) throw new InvalidOperationException();
                    return current.Value;
                }
            }

            public bool MoveNext()
            {
                if (list.modificationCount != expectedModificationCount) throw new InvalidOperationException();
                // The first call stays on start and reports whether the list had a head; later
                // calls step to Next.
                if (this.beforeStart)
                {
                    this.beforeStart = false;
                    return (this.current != null);
                }
                else
                {
                    this.current = this.current.Next;
                    return (this.current != null);
                }
            }

            public void Dispose()
            {
                this.list = null;
            }

            object IEnumerator.Current
            {
                // Reads the cell's data directly, without the version and start checks of the
                // generic Current.
                get { return this.current.data; }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Adds and removes handlers without a lock. Each pass combines with the handler it read,
        /// and CompareExchange stores the result only if the field still holds that handler;
        /// otherwise the loop retries with the newer value, so a concurrent subscription is not
        /// lost.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                NotifyCollectionChangedEventHandler comparand = collectionChanged;
                NotifyCollectionChangedEventHandler previous;
                do
                {
                    previous = comparand;
                    NotifyCollectionChangedEventHandler combined = (NotifyCollectionChangedEventHandler)Delegate.Combine(previous, value);
                    comparand = Interlocked.CompareExchange <NotifyCollectionChangedEventHandler>(ref collectionChanged, combined, previous);
                }
                while (comparand != previous);
            }
            remove
            {
                NotifyCollectionChangedEventHandler comparand = collectionChanged;
                NotifyCollectionChangedEventHandler previous;
                do
                {
                    previous = comparand;
                    NotifyCollectionChangedEventHandler remaining =
                      (NotifyCollectionChangedEventHandler)Delegate.Remove(previous, value);
                    comparand =
                      Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref collectionChanged, remaining, previous);
                }
                while (comparand != previous);
            }
        }


        /// <summary>
        /// Same compare-and-retry loop as CollectionChanged, here for the Count notifications.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler comparand = propertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = comparand;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    comparand = Interlocked.CompareExchange <PropertyChangedEventHandler>(ref propertyChanged, combined, previous);
                }
                while (comparand != previous);
            }
            remove
            {
                PropertyChangedEventHandler comparand = propertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = comparand;
                    PropertyChangedEventHandler remaining =
                      (PropertyChangedEventHandler) Delegate.Remove(previous, value);
                    comparand =
                      Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, remaining, previous);
                }
                while (comparand != previous);
            }
        }


        /// <summary>
        /// One shared args instance naming Count, reused for every count change.
        /// </summary>
        private readonly static PropertyChangedEventArgs countChangedArgs = new PropertyChangedEventArgs("Count");

        private object userObject;

        private int count;

        /// <summary>
        /// Bumped by each add and remove; enumerators compare it with their snapshot.
        /// </summary>
        private long modificationCount;

        /// <summary>
        /// Head and tail of the chain; both become null when the last cell is removed or on Clear.
        /// </summary>
        private ListCell<T> first;

        private ListCell<T> last;

        private NotifyCollectionChangedEventHandler collectionChanged;

        private PropertyChangedEventHandler propertyChanged;
    }

    /// <summary>
    /// Node of the doubly linked chain. The links are internal, so only this assembly can relink
    /// cells, but Value can be set by anyone and does not raise the list's events.
    /// </summary>
    public class ListCell<T>
    {
        internal ListCell<T> next;
        internal ListCell<T> previous;
        internal T data;

        internal ListCell(T o)
        {
            data = o;
        }

        public ListCell<T> Next
        {
            get { return next; }
        }

        public ListCell<T> Previous
        {
            get { return previous; }
        }

        public T Value
        {
            get { return data; }
            set { data = value; }
        }
    }

    public sealed class EmptyEnumerator<T> : IEnumerator<T>
    {
        /// <summary>
        /// The enumerator holds no state, so one shared instance per T serves every caller.
        /// </summary>
        public readonly static IEnumerator<T> Instance = new EmptyEnumerator<T>();
        public T Current
        {
            get { throw new InvalidOperationException(); }
        }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            // Always false, so Current is never valid and throws.
            return false;
        }

        public void Reset()
        {
        }

        object IEnumerator.Current
        {
            get { throw new InvalidOperationException(); }
        }
    }
}
