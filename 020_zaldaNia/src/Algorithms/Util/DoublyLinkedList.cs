/*
 * Implements a mutable doubly linked list of object values that also serves as an IList<object>, a
 * stack and a deque. Each element sits in a ListCell whose next and prev links the add, insert,
 * remove and splice methods keep in step with firstCell, lastCell and size, and callers may hold
 * returned cells as positions for later inserts and removals. Each structural change increments
 * modCount, which the nested CellIterator and CellListIterator record when created and compare on
 * every call, throwing when the list was changed by anything other than themselves. ListCursor
 * walks the same cells without that check, and index-based access walks the chain from the nearer
 * end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Algorithms.Util
{
    public class DoublyLinkedList : IList<object>, ICollection<object>, IEnumerable<object>, IEnumerable
    {
        /// <summary>
        /// Number of linked cells, updated by every method that links or unlinks a cell and used by
        /// Count, GetCell and the index range checks.
        /// </summary>
        internal int size;

        /// <summary>
        /// Head of the chain; null together with lastCell when the list is empty, otherwise its
        /// prev is null.
        /// </summary>
        internal ListCell firstCell;

        /// <summary>
        /// Tail of the chain; its next is null whenever the list is non-empty.
        /// </summary>
        internal ListCell lastCell;

        /// <summary>
        /// Change counter compared by the iterators; only equality matters, so its starting value
        /// and wrap-around are irrelevant.
        /// </summary>
        internal int modCount;

        public DoublyLinkedList()
        {
            modCount = int.MinValue;
        }

        public DoublyLinkedList([NotNull] IEnumerable<object> c) : this(CollectionUtil.CreateIterator(c))
        {
        }

        internal DoublyLinkedList([NotNull] IListIterator iterator)
        {
            while (iterator.HasNext)
            {
                AddLast(iterator.Next());
            }
            // Reset after filling, so the AddLast increments are discarded and every new list
            // starts its counter at int.MinValue.
            modCount = int.MinValue;
        }

        public DoublyLinkedList([NotNull] IEnumerator enumerator)
        {
            while (enumerator.MoveNext())
            {
                AddLast(enumerator.Current);
            }
            modCount = int.MinValue;
        }

        public DoublyLinkedList([NotNull] ICursor c)
        {
            // The cursor is rewound first, so the whole sequence is copied no matter where the
            // cursor stood.
            c.ToFirst();
            while (c.IsValid)
            {
                AddLast(c.Current);
                c.MoveNext();
            }
            modCount = int.MinValue;
        }

        public DoublyLinkedList([NotNull] ICursor c, [NotNull] IObjectFilter predicate)
        {
            c.ToFirst();
            while (c.IsValid)
            {
                // Only elements the filter accepts are appended, keeping their cursor order.
                if (predicate.Accept(c.Current))
                {
                    AddLast(c.Current);
                }
                c.MoveNext();
            }
            modCount = int.MinValue;
        }

        public DoublyLinkedList([NotNull] object[] a)
        {
            // Walking the array backwards and prepending keeps the array order: for a, b, c it
            // prepends c, then b, then a, giving a, b, c.
            for (int i = a.Length - 1; i >= 0; i--)
            {
                AddFirst(a[i]);
            }
            modCount = int.MinValue;
        }

        [NotNull]
        public ListCell AddFirst([CanBeNull] object o)
        {
            // The new cell is returned so callers can keep it as a handle for InsertBefore,
            // InsertAfter or RemoveCell.
            ListCell cell = CreateCell(o);
            if (firstCell == null)
            {
                firstCell = lastCell = cell;
            }
            else
            {
                firstCell.prev = cell;
                cell.next = firstCell;
                firstCell = cell;
            }
            size++;
            modCount++;
            return cell;
        }

        [NotNull]
        public ListCell AddLast([CanBeNull] object o)
        {
            ListCell cell = CreateCell(o);
            if (lastCell == null)
            {
                firstCell = lastCell = cell;
            }
            else
            {
                lastCell.next = cell;
                cell.prev = lastCell;
                lastCell = cell;
            }
            size++;
            modCount++;
            return cell;
        }

        public void AddLastCell([NotNull] ListCell cell)
        {
            // Only the cell's own links are reset, so the cell must already be detached from any
            // list; a cell still linked elsewhere would corrupt that other chain.
            cell.prev = null;
            cell.next = null;
            if (lastCell == null)
            {
                firstCell = lastCell = cell;
            }
            else
            {
                lastCell.next = cell;
                cell.prev = lastCell;
                lastCell = cell;
            }
            modCount++;
            size++;
        }

        public void AddFirstCell([NotNull] ListCell cell)
        {
            cell.prev = null;
            cell.next = null;
            if (firstCell == null)
            {
                firstCell = lastCell = cell;
            }
            else
            {
                firstCell.prev = cell;
                cell.next = firstCell;
                firstCell = cell;
            }
            modCount++;
            size++;
        }

        /// <summary>
        /// Appending always succeeds, so the result is always true, as the collection contract
        /// expects.
        /// </summary>
        public bool Add([CanBeNull] object o)
        {
            AddLast(o);
            return true;
        }

        public bool AddAll([NotNull] ICollection<object> collection)
        {
            bool changed = false;
            DoublyLinkedList other = collection as DoublyLinkedList;
            if (other != null)
            {
                // The walk is bounded by the size read before any Add, so adding a list to itself
                // copies its original elements once and stops instead of chasing the newly
                // appended cells.
                int remaining = other.size;
                for (ListCell cell = other.FirstCell; remaining-- > 0; cell = cell.Successor())
                {
                    if (Add(cell.Info))
                    {
                        changed = true;
                    }
                }
            }
            else
            {
                IListIterator iterator = CollectionUtil.CreateCollectionIterator<object>(collection);
                while (iterator.HasNext)
                {
                    if (Add(iterator.Next()))
                    {
                        changed = true;
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Unlike the cursor constructor, this does not rewind: copying starts at the cursor's
        /// current position and leaves the cursor invalid at the end.
        /// </summary>
        public void AddAll([NotNull] ICursor c)
        {
            while (c.IsValid)
            {
                AddLast(c.Current);
                c.MoveNext();
            }
        }

        [NotNull]
        public ListCell InsertBefore([CanBeNull] object o, [CanBeNull] ListCell refCell)
        {
            // Checking firstCell first also covers the empty list with a null refCell, which then
            // becomes AddFirst; on a non-empty list a null refCell means append at the end.
            if (refCell == firstCell)
            {
                return AddFirst(o);
            }
            if (refCell == null)
            {
                return AddLast(o);
            }
            ListCell cell = CreateCell(o);
            InsertCellBefore(cell, refCell);
            return cell;
        }

        public void InsertCellBefore([NotNull] ListCell cellToInsert, [CanBeNull] ListCell refCell)
        {
            // Here a null refCell prepends, unlike InsertBefore where null appends.
            if (refCell == null || refCell == firstCell)
            {
                AddFirstCell(cellToInsert);
                return;
            }
            if (lastCell == null)
            {
                cellToInsert.prev = null;
                cellToInsert.next = null;
                firstCell = lastCell = cellToInsert;
            }
            else
            {
                // refCell is not the head here, so its prev exists; four links are rewired to
                // place the new cell between previous and refCell.
                ListCell previous = refCell.prev;
                refCell.prev = cellToInsert;
                cellToInsert.next = refCell;
                previous.next = cellToInsert;
                cellToInsert.prev = previous;
            }
            size++;
            modCount++;
        }

        public void InsertCellAfter([NotNull] ListCell cellToInsert, [CanBeNull] ListCell refCell)
        {
            // A null refCell or the tail appends; on a non-empty list the following cell exists,
            // so the else branch can rewire both neighbours.
            if (refCell == null || refCell == lastCell)
            {
                AddLastCell(cellToInsert);
                return;
            }
            if (firstCell == null)
            {
                cellToInsert.prev = null;
                cellToInsert.next = null;
                firstCell = lastCell = cellToInsert;
            }
            else
            {
                ListCell following = refCell.next;
                refCell.next = cellToInsert;
                cellToInsert.next = following;
                following.prev = cellToInsert;
                cellToInsert.prev = refCell;
            }
            size++;
            modCount++;
        }

        [NotNull]
        public ListCell InsertAfter([CanBeNull] object o, [CanBeNull] ListCell refCell)
        {
            // Tested before null, so an empty list with a null refCell appends; a null refCell on
            // a non-empty list prepends.
            if (refCell == lastCell)
            {
                return AddLast(o);
            }
            if (refCell == null)
            {
                return AddFirst(o);
            }
            ListCell cell = CreateCell(o);
            InsertCellAfter(cell, refCell);
            return cell;
        }

        public int Count
        {
            get
            {
                return size;
            }
        }

        public bool IsEmpty()
        {
            return size == 0;
        }

        public void Clear()
        {
            // The counter is bumped only when cells are actually dropped, so clearing an empty
            // list does not invalidate live iterators.
            if (size > 0)
            {
                firstCell = lastCell = null;
                size = 0;
                modCount++;
            }
        }

        [CanBeNull]
        public object First
        {
            // Requires a non-empty list, since firstCell is dereferenced without a check.
            get
            {
                return firstCell.info;
            }
        }

        [CanBeNull]
        public object Pop()
        {
            // The value is read before unlinking; an empty list fails in First before any cell is
            // touched.
            object result = First;
            RemoveCell(FirstCell);
            return result;
        }

        [NotNull]
        public ListCell Push([CanBeNull] object o)
        {
            return AddFirst(o);
        }

        [CanBeNull]
        public object Peek()
        {
            return First;
        }

        [CanBeNull]
        public object Last
        {
            get
            {
                return lastCell.info;
            }
        }

        [CanBeNull]
        public object PopLast()
        {
            // RemoveCell returns the unlinked cell's value, which is the last element; the list
            // must be non-empty.
            return RemoveCell(lastCell);
        }

        [CanBeNull]
        public object GetOrNull(int index)
        {
            // Out-of-range indexes yield null instead of throwing, so the result cannot tell an
            // invalid index from a stored null.
            if (index < 0 || index >= Count)
            {
                return null;
            }
            int i = 0;
            for (ListCell cell = firstCell; cell != null; cell = cell.next)
            {
                if (index == i)
                {
                    return cell.info;
                }
                i++;
            }
            return null;
        }

        public int IndexOf(object o)
        {
            int index = 0;
            for (ListCell cell = firstCell; cell != null; cell = cell.next)
            {
                // A match is the same reference or info.Equals(o); a null info therefore matches
                // only a null argument.
                if (cell.info == o || (cell.info != null && cell.info.Equals(o)))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        [CanBeNull]
        public ListCell FirstCell
        {
            get
            {
                return firstCell;
            }
        }

        [CanBeNull]
        public ListCell LastCell
        {
            get
            {
                return lastCell;
            }
        }

        [CanBeNull]
        public ListCell NextCell([NotNull] ListCell c)
        {
            return c.next;
        }

        [CanBeNull]
        public ListCell PreviousCell([NotNull] ListCell c)
        {
            return c.prev;
        }

        [NotNull]
        public ListCell CyclicNext([NotNull] ListCell c)
        {
            // Wraps from the tail back to the head, so repeated calls cycle through the list
            // endlessly; a single-cell list returns the same cell.
            if (c.next == null)
            {
                return firstCell;
            }
            return c.next;
        }

        [NotNull]
        public ListCell CyclicPrevious([NotNull] ListCell c)
        {
            if (c.prev == null)
            {
                return lastCell;
            }
            return c.prev;
        }

        [CanBeNull]
        public object GetInfo([NotNull] ListCell c)
        {
            return c.info;
        }

        public void SetInfo([NotNull] ListCell c, [CanBeNull] object value)
        {
            c.info = value;
        }

        public bool Remove(object o)
        {
            ListCell cell = FindCell(o);
            if (cell != null)
            {
                RemoveCell(cell);
                return true;
            }
            return false;
        }

        public bool RemoveAll([NotNull] ICollection<object> collection)
        {
            int oldCount = Count;
            // The argument is turned into a set once, so each membership test is a lookup rather
            // than a scan of the collection; the result is true only if at least one cell was
            // removed.
            ISet<object> set = collection as ISet<object> ?? new HashObjectSet(collection);
            // Removing the current cell inside the loop works because RemoveCell leaves the
            // removed cell's own next link untouched.
            for (ListCell cell = FirstCell; cell != null; cell = cell.Successor())
            {
                if (set.Contains(cell.Info))
                {
                    RemoveCell(cell);
                }
            }
            return oldCount != Count;
        }

        public bool RetainAll([NotNull] ICollection<object> collection)
        {
            int oldCount = Count;
            ISet<object> set = collection as ISet<object> ?? new HashObjectSet(collection);
            for (ListCell cell = FirstCell; cell != null; cell = cell.Successor())
            {
                if (!set.Contains(cell.Info))
                {
                    RemoveCell(cell);
                }
            }
            return oldCount != Count;
        }

        [CanBeNull]
        public object RemoveCell([NotNull] ListCell c)
        {
            // The neighbours are bypassed, but the removed cell keeps its own prev and next, which
            // lets cursors standing on it still step onward; c must belong to this list.
            if (c == firstCell)
            {
                firstCell = c.next;
            }
            else
            {
                c.prev.next = c.next;
            }
            if (c == lastCell)
            {
                lastCell = c.prev;
            }
            else
            {
                c.next.prev = c.prev;
            }
            modCount++;
            size--;
            return c.info;
        }

        [CanBeNull]
        public object RemoveAtCursor([NotNull] ICursor c)
        {
            // Only cursors made by this class's Cursor method work here; other ICursor types fail
            // the cast.
            return RemoveCell(((ListCursor)c).cell);
        }

        [NotNull]
        public ICursor Cursor()
        {
            return new ListCursor(this);
        }

        [NotNull]
        internal IListIterator Iterator()
        {
            return new CellIterator(this, firstCell);
        }

        [NotNull]
        internal IBidirectionalIterator ListIterator()
        {
            return new CellListIterator(this, 0, firstCell);
        }

        public bool Contains(object o)
        {
            return FindCell(o) != null;
        }

        public bool ContainsAll([NotNull] ICollection<object> collection)
        {
            // Each element is checked with Contains, a linear scan, so the cost is the product of
            // both sizes.
            IListIterator iterator = CollectionUtil.CreateCollectionIterator<object>(collection);
            while (iterator.HasNext)
            {
                if (!Contains(iterator.Next()))
                {
                    return false;
                }
            }
            return true;
        }

        [CanBeNull]
        public ListCell FindCell([CanBeNull] object o)
        {
            // Returns the first cell in head-to-tail order that matches under the same equality
            // rule as IndexOf.
            for (ListCell cell = firstCell; cell != null; cell = cell.next)
            {
                if (cell.info == o || (cell.info != null && cell.info.Equals(o)))
                {
                    return cell;
                }
            }
            return null;
        }

        [NotNull]
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder(80);
            builder.Append('[');
            ListCell cell = firstCell;
            // Every cell but the last is followed by a comma; an empty list has both ends null, so
            // the loop is skipped and the result is "[]", while a, b gives "[a,b]".
            while (cell != lastCell)
            {
                builder.Append(cell.info);
                builder.Append(',');
                cell = cell.next;
            }
            if (lastCell != null)
            {
                builder.Append(lastCell.info);
            }
            builder.Append(']');
            return builder.ToString();
        }

        [NotNull]
        public object[] ToArray()
        {
            object[] result = new object[Count];
            int i = 0;
            for (ListCell cell = firstCell; cell != null; cell = cell.next)
            {
                result[i] = cell.info;
                i++;
            }
            return result;
        }

        [NotNull]
        public Array ToArray([NotNull] Array a)
        {
            // A too-small array is replaced by a new one of the same element type and exactly size
            // length.
            if (a.Length < size)
            {
                a = ArrayUtil.NewInstance(a.GetType().GetElementType(), size);
            }
            int i = 0;
            for (ListCell cell = firstCell; cell != null; cell = cell.next)
            {
                a.SetValue(cell.info, i++);
            }
            // When the array has spare room, the slot right after the last element is set to null
            // as an end marker; a five-slot array holding three elements gets null at index 3 and
            // keeps index 4 as it was.
            if (a.Length > i)
            {
                a.SetValue(null, i);
            }
            return a;
        }

        public void Reverse()
        {
            ListCell swap;
            ListCell cell = firstCell;
            while (cell != null)
            {
                // Each cell's next and prev are swapped; the old next now sits in prev, so
                // stepping to prev advances through the original order.
                swap = cell.next;
                cell.next = cell.prev;
                cell.prev = swap;
                cell = cell.prev;
            }
            // After every link is flipped the two ends trade places.
            swap = firstCell;
            firstCell = lastCell;
            lastCell = swap;
            modCount++;
        }

        public void Sort([CanBeNull] IComparer<object> comp)
        {
            if (size <= 1)
            {
                return;
            }
            // Two elements with a comparator are handled by swapping the payloads directly;
            // without a comparator the general path below is used.
            if (size == 2 && comp != null)
            {
                if (comp.Compare(firstCell.info, lastCell.info) > 0)
                {
                    object swap = firstCell.info;
                    firstCell.info = lastCell.info;
                    lastCell.info = swap;
                }
                return;
            }
            // Values are copied out, sorted and written back into the existing cells in order, so
            // the cells keep their positions and any held ListCell handle now shows a different
            // value.
            object[] elements = ToArray();
            SortUtil.Sort(elements, comp);
            int i = 0;
            for (ListCell cell = firstCell; cell != null; cell = cell.next)
            {
                cell.info = elements[i];
                i++;
            }
        }

        public void Sort()
        {
            if (size <= 1)
            {
                return;
            }
            object[] elements = ToArray();
            SortUtil.Sort(elements, (IComparer<object>)null);
            int i = 0;
            for (ListCell cell = firstCell; cell != null; cell = cell.next)
            {
                cell.info = elements[i];
                i++;
            }
        }

        public void Splice([NotNull] DoublyLinkedList list)
        {
            // Moves every cell of the other list onto the end of this one by relinking the two
            // boundary cells, so the cost does not depend on length.
            if (list.size <= 0)
            {
                return;
            }
            if (firstCell == null)
            {
                firstCell = list.firstCell;
                lastCell = list.lastCell;
            }
            else if (list.firstCell != null)
            {
                lastCell.next = list.firstCell;
                list.firstCell.prev = lastCell;
                lastCell = list.lastCell;
            }
            size += list.size;
            // The source is left empty and both counters are bumped, so iterators over either list
            // fail on their next call.
            list.firstCell = list.lastCell = null;
            list.size = 0;
            list.modCount++;
            modCount++;
        }

        private ListCell CreateCell(object o)
        {
            return new ListCell(o);
        }

        public bool InsertAll(int index, [NotNull] ICollection<object> c)
        {
            // An empty collection returns false before the index is checked.
            if (CollectionUtil.IsEmpty<object>(c))
            {
                return false;
            }
            if (index < 0 || index > Count)
            {
                throw new IndexOutOfRangeException(Convert.ToString(index));
            }
            // Index 0 prepends the first element and then chains InsertAfter on each returned
            // cell; otherwise elements go after the cell at index - 1, so for a, b, c and
            // InsertAll(1, [x, y]) the result is a, x, y, b, c.
            IListIterator iterator = CollectionUtil.CreateCollectionIterator<object>(c);
            if (index == 0)
            {
                ListCell inserted = AddFirst(iterator.Next());
                while (iterator.HasNext)
                {
                    inserted = InsertAfter(iterator.Next(), inserted);
                }
            }
            else
            {
                ListCell refCell = GetCell(index - 1);
                // When the reference cell is the tail, including index equal to Count, the
                // elements are simply appended.
                if (refCell.next != null)
                {
                    while (iterator.HasNext)
                    {
                        refCell = InsertAfter(iterator.Next(), refCell);
                    }
                }
                else
                {
                    while (iterator.HasNext)
                    {
                        Add(iterator.Next());
                    }
                }
            }
            return true;
        }

        [NotNull]
        public ListCell GetCell(int index)
        {
            if (index < 0 || index >= size)
            {
                throw new IndexOutOfRangeException(Convert.ToString(index));
            }
            // Walks from the nearer end: with size 5, index 2 satisfies 2 <= 2 and takes two steps
            // from the head, while index 3 takes one step back from the tail.
            if (index <= size / 2)
            {
                ListCell fromStart = firstCell;
                for (int i = index; i > 0; i--)
                {
                    fromStart = fromStart.next;
                }
                return fromStart;
            }
            ListCell fromEnd = lastCell;
            for (int i = size - 1; i > index; i--)
            {
                fromEnd = fromEnd.prev;
            }
            return fromEnd;
        }

        public int LastIndexOf([CanBeNull] object o)
        {
            // Scans from the tail with a descending index, so the first match found is the last
            // occurrence.
            int index = size - 1;
            for (ListCell cell = lastCell; cell != null; cell = cell.prev)
            {
                if (cell.info == o || (cell.info != null && cell.info.Equals(o)))
                {
                    return index;
                }
                index--;
            }
            return -1;
        }

        [CanBeNull]
        public object Set(int index, [CanBeNull] object element)
        {
            ListCell cell = GetCell(index);
            object old = cell.info;
            cell.info = element;
            return old;
        }

        [CanBeNull]
        internal object RemoveCellAt(int index)
        {
            return RemoveCell(GetCell(index));
        }

        [NotNull]
        internal IBidirectionalIterator ListIterator(int index)
        {
            // For index equal to size on a non-empty list, the iterator is built on the tail at
            // size - 1 and advanced once, leaving it past the end with nextIndex equal to size.
            if (index == size)
            {
                if (lastCell == null)
                {
                    return new CellListIterator(this, index, null);
                }
                CellListIterator iterator = new CellListIterator(this, index - 1, lastCell);
                iterator.Next();
                return iterator;
            }
            return new CellListIterator(this, index, GetCell(index));
        }

        [CanBeNull]
        public object Get(int index)
        {
            return GetCell(index).info;
        }

        public void Insert(int index, [CanBeNull] object element)
        {
            // Index equal to size appends; any other index must name an existing cell, which
            // GetCell checks, and the element is placed before it.
            if (index == size)
            {
                AddLast(element);
                return;
            }
            InsertBefore(element, GetCell(index));
        }

        public override bool Equals(object obj)
        {
            // Any IList<object> with the same values in the same order is equal; the size check
            // comes first, so the walk never runs off the end of this chain.
            IList<object> other = obj as IList<object>;
            if (other == null)
            {
                return false;
            }
            if (obj == this)
            {
                return true;
            }
            if (other.Count != size)
            {
                return false;
            }
            ListCell cell = firstCell;
            IListIterator iterator = CollectionUtil.CreateCollectionIterator<object>(other);
            while (iterator.HasNext)
            {
                object element = iterator.Next();
                // Equality is tested from the other list's side with element.Equals, and a null
                // element matches only a null value here.
                if (cell.info != element && (element == null || !element.Equals(cell.info)))
                {
                    return false;
                }
                cell = cell.next;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Order-sensitive hash: each step multiplies by 31 and adds the element's hash, with
            // null adding 0; one null gives 31, and elements hashing to 2 and 3 give (1*31+2)*31+3
            // = 1026.
            int hash = 1;
            for (ListCell cell = firstCell; cell != null; cell = cell.Successor())
            {
                object element = cell.info;
                if (element != null)
                {
                    hash = hash * 31 + element.GetHashCode();
                }
                else
                {
                    hash *= 31;
                }
            }
            return hash;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public virtual void CopyTo([NotNull] Array array, int index)
        {
            CollectionSupport.CopyTo(this, array, index);
        }

        public IEnumerator<object> GetEnumerator()
        {
            // Enumeration goes through CellIterator, so changing the list while enumerating throws
            // on the next step.
            return new CollectionSupport.IteratorEnumerator<object>(Iterator());
        }

        void ICollection<object>.Add(object o)
        {
            Add(o);
        }

        public void CopyTo(object[] array, int index)
        {
            CopyTo((Array)array, index);
        }

        bool ICollection<object>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        [CanBeNull]
        public object RemoveAt(int index)
        {
            return RemoveCellAt(index);
        }

        void IList<object>.RemoveAt(int index)
        {
            RemoveCellAt(index);
        }

        public object this[int index]
        {
            get
            {
                return Get(index);
            }
            set
            {
                Set(index, value);
            }
        }

        /// <summary>
        /// A lightweight position over the cells with no change check; it stays usable across
        /// removals made through RemoveAtCursor.
        /// </summary>
        internal class ListCursor : ICursor
        {
            internal ListCell cell;

            private readonly DoublyLinkedList list;

            internal ListCursor(DoublyLinkedList list)
            {
                this.list = list;
                ToFirst();
            }

            public bool IsValid
            {
                get
                {
                    return cell != null;
                }
            }

            public void MoveNext()
            {
                // Requires IsValid, since the current cell is dereferenced; moving past either end
                // makes the cursor invalid.
                cell = cell.next;
            }

            public void MovePrevious()
            {
                cell = cell.prev;
            }

            public void ToFirst()
            {
                cell = list.firstCell;
            }

            public void ToLast()
            {
                cell = list.lastCell;
            }

            public int Size
            {
                get
                {
                    return list.size;
                }
            }

            public object Current
            {
                get
                {
                    return cell.info;
                }
            }
        }

        /// <summary>
        /// Forward-only iterator that holds the next cell to return and fails fast when the list's
        /// counter no longer matches its own record.
        /// </summary>
        internal sealed class CellIterator : IListIterator
        {
            private ListCell nextCell;

            private readonly DoublyLinkedList list;

            private int expectedModCount;

            internal CellIterator(DoublyLinkedList list, ListCell start)
            {
                nextCell = start;
                this.list = list;
                expectedModCount = list.modCount;
            }

            private void CheckForModification()
            {
                if (expectedModCount != list.modCount)
                {
                    throw new ConcurrentModificationException();
                }
            }

            public bool HasNext
            {
                get
                {
                    CheckForModification();
                    return nextCell != null;
                }
            }

            public void Remove()
            {
                CheckForModification();
                // The cell to remove is the one before nextCell, the last one returned; when the
                // iterator is exhausted that is the tail, and with no such cell the call throws.
                if (nextCell == null)
                {
                    if (list.lastCell == null)
                    {
                        throw new InvalidOperationException();
                    }
                    list.RemoveCell(list.lastCell);
                }
                else
                {
                    if (nextCell.prev == null)
                    {
                        throw new InvalidOperationException();
                    }
                    list.RemoveCell(nextCell.prev);
                }
                // The record is refreshed after its own removal, so only outside changes trip the
                // check.
                expectedModCount = list.modCount;
            }

            public object Next()
            {
                CheckForModification();
                if (nextCell != null)
                {
                    object result = nextCell.Info;
                    nextCell = nextCell.Successor();
                    return result;
                }
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Bidirectional iterator tracking nextCell, its index and lastReturned, the cell that Set
        /// and Remove act on.
        /// </summary>
        internal sealed class CellListIterator : IBidirectionalIterator, IListIterator
        {
            internal readonly DoublyLinkedList list;

            private int nextIndex;

            private int expectedModCount;

            /// <summary>
            /// Set by Next and Previous and cleared by Add and Remove, so Set and Remove require a
            /// fresh step in between.
            /// </summary>
            private ListCell lastReturned;

            private ListCell nextCell;

            internal CellListIterator(DoublyLinkedList list, int index, ListCell start)
            {
                this.list = list;
                nextIndex = index;
                nextCell = start;
                expectedModCount = list.modCount;
            }

            private void CheckForModification()
            {
                if (expectedModCount != list.modCount)
                {
                    throw new ConcurrentModificationException();
                }
            }

            public void Set(object o)
            {
                CheckForModification();
                if (lastReturned != null)
                {
                    lastReturned.Info = o;
                    return;
                }
                throw new InvalidOperationException();
            }

            public void Add(object o)
            {
                CheckForModification();
                // New elements go before nextCell, or at the end when past the tail, so a
                // following Next is not affected by the insert.
                if (nextCell == null)
                {
                    list.Add(o);
                }
                else
                {
                    list.InsertBefore(o, nextCell);
                }
                expectedModCount = list.modCount;
                nextIndex++;
                lastReturned = null;
            }

            public void Remove()
            {
                CheckForModification();
                if (lastReturned == null)
                {
                    throw new InvalidOperationException();
                }
                // After Next, lastReturned.next is nextCell and the index drops by one; after
                // Previous, nextCell equals lastReturned, so nextCell moves to the following cell
                // and the index stays.
                if (lastReturned.next == nextCell)
                {
                    nextIndex--;
                }
                else
                {
                    nextCell = lastReturned.next;
                }
                list.RemoveCell(lastReturned);
                lastReturned = null;
                expectedModCount = list.modCount;
            }

            public int PreviousIndex()
            {
                CheckForModification();
                return nextIndex - 1;
            }

            public object Previous()
            {
                CheckForModification();
                // A null nextCell means the iterator is past the end, so stepping back yields the
                // tail; an empty list throws.
                if (nextCell == null)
                {
                    nextCell = list.lastCell;
                    if (nextCell == null)
                    {
                        throw new InvalidOperationException();
                    }
                    lastReturned = nextCell;
                    nextIndex--;
                    return nextCell.info;
                }
                if (nextCell.prev == null)
                {
                    throw new InvalidOperationException();
                }
                nextCell = nextCell.prev;
                lastReturned = nextCell;
                nextIndex--;
                return nextCell.info;
            }

            public int NextIndex()
            {
                CheckForModification();
                return nextIndex;
            }

            public object Next()
            {
                CheckForModification();
                if (nextCell != null)
                {
                    object result = nextCell.Info;
                    lastReturned = nextCell;
                    nextIndex++;
                    nextCell = nextCell.Successor();
                    return result;
                }
                throw new InvalidOperationException();
            }

            public bool HasPrevious
            {
                get
                {
                    CheckForModification();
                    // Past the end there is a previous element exactly when the list is non-empty.
                    if (nextCell == null)
                    {
                        return list.lastCell != null;
                    }
                    return nextCell.prev != null;
                }
            }

            public bool HasNext
            {
                get
                {
                    CheckForModification();
                    return nextCell != null;
                }
            }
        }
    }
}
