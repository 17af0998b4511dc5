/*
 * Keeps objects in a doubly linked chain of LinkedNode cells from headCell to tailCell, and
 * exposes the chain through the project's own list, cursor and iterator interfaces and through the
 * standard non-generic and generic collection and list interfaces. Inside a cell, the previous
 * link points one step toward the tail and next points one step toward the head, so every
 * head-to-tail walk follows previous. Structural changes increment modificationCount. CellIterator
 * and CellListIterator record that count when created, throw once it no longer matches, and resync
 * only after their own edits. Index-based calls find their cell through GetCell, and sorting moves
 * values between cells instead of relinking them.
 */
namespace zaldaNia.jalsaTro.Algorithms {
	using System;
	using Array = System.Array;
	using zaldaNia.jalsaTro.Util;
	
	public class DoublyLinkedList : IList {
		/// <summary>
		/// Updated by hand in every add, insert, remove and splice path; Count returns it, and
		/// GetCell uses it to choose which end to walk from.
		/// </summary>
		internal int cellCount = 0;
		internal LinkedNode headCell = null;
		internal LinkedNode tailCell = null;
		/// <summary>
		/// Starts at Int32.MinValue and may wrap in the default unchecked arithmetic; iterators
		/// only compare it for equality, so its absolute value never matters.
		/// </summary>
		internal int modificationCount = System.Int32.MinValue;
		
		/// <summary>
		/// Walks cells without modification checks; Ok turns false once the cursor steps past
		/// either end.
		/// </summary>
		public class CellCursor : ICursor {
			internal LinkedNode currentCell;
			private readonly DoublyLinkedList owner;
			
			protected internal CellCursor(DoublyLinkedList _enclosing) {
				this.owner = _enclosing;
				this.Reset2();
			}
			
			public virtual bool Ok { get { return this.currentCell != null; } }
			
			/// <summary>
			/// Moves one cell toward the tail by following previous; calling it when Ok is false
			/// throws NullReferenceException.
			/// </summary>
			public virtual void Next() {
				this.currentCell = this.currentCell.previous;
			}
			
			/// <summary>
			/// Moves one cell toward the head by following next.
			/// </summary>
			public virtual void Previous2() {
				this.currentCell = this.currentCell.next;
			}
			
			public virtual void Reset2() {
				this.currentCell = this.owner.headCell;
			}
			
			public virtual void SeekToEnd() {
				this.currentCell = this.owner.tailCell;
			}
			
			public virtual int Size { get { return this.owner.cellCount; } }
			
			public virtual object Current { get { return this.currentCell.info; } }
		}
		
		/// <summary>
		/// Forward-only iterator whose nextCell is the cell the next call to Next will return, or
		/// null after the tail.
		/// </summary>
		internal sealed class CellIterator : IIterator {
			private LinkedNode nextCell;
			private readonly DoublyLinkedList owner;
			private int expectedModificationCount;
			
			internal CellIterator(DoublyLinkedList list, LinkedNode start) {
				this.nextCell = start;
				this.owner = list;
				this.expectedModificationCount = list.modificationCount;
			}
			
			private void CheckForModification() {
				if(this.expectedModificationCount != this.owner.modificationCount) throw new qAP9.ConcurrentModificationException();
			}
			
			public bool HasNext2 { get {
				this.CheckForModification();
				return this.nextCell != null;
			} }
			
			bool IIterator.HasNext { get { return this.HasNext2; } }
			
			/// <summary>
			/// Removes the cell just head-ward of nextCell, which is the one the last Next
			/// returned; when iteration has finished, that cell is the tail.
			/// </summary>
			public void Remove() {
				this.CheckForModification();
				if(this.nextCell == null) {
					if(this.owner.tailCell == null) throw new System.InvalidOperationException();
					this.owner.RemoveCell(this.owner.tailCell);
				}
				else if(this.nextCell.next != null) this.owner.RemoveCell(this.nextCell.next); else throw new System.InvalidOperationException();
				// Resyncing here keeps the iterator's own removal from tripping the next
				// modification check.
				this.expectedModificationCount = this.owner.modificationCount;
			}
			
			public object Next() {
				this.CheckForModification();
				if(this.nextCell != null) {
					object result = this.nextCell.Info;
					this.nextCell = this.nextCell.Previous();
					return result;
				} else throw new System.InvalidOperationException();
			}
		}
		
		/// <summary>
		/// index is always the list position of nextCell; a null nextCell means the cursor sits
		/// past the tail with index equal to Count.
		/// </summary>
		internal sealed class CellListIterator : IListIterator {
			internal readonly DoublyLinkedList owner;
			private int index;
			private int expectedModificationCount;
			private LinkedNode lastReturned = null;
			private LinkedNode nextCell;
			
			internal CellListIterator(DoublyLinkedList list, int startIndex, LinkedNode start) {
				this.owner = list;
				this.index = startIndex;
				this.nextCell = start;
				this.expectedModificationCount = list.modificationCount;
			}
			
			private void CheckForModification() {
				if(this.expectedModificationCount != this.owner.modificationCount) throw new qAP9.ConcurrentModificationException();
			}
			
			public void Set(object o) {
				this.CheckForModification();
				if(this.lastReturned != null) {
					this.lastReturned.Info = o;
				} else throw new System.InvalidOperationException();
			}
			
			/// <summary>
			/// The new element goes just before nextCell, or is appended at the end, so a following
			/// Next still returns the same element it would have returned. lastReturned is cleared,
			/// so Set and Remove need a fresh Next or Previous first.
			/// </summary>
			public void Add(object o) {
				this.CheckForModification();
				if(this.nextCell == null) {
					this.owner.Add(o);
				}
				else {
					this.owner.InsertBefore(o, this.nextCell);
				}
				this.expectedModificationCount = this.owner.modificationCount;
				this.index++;
				this.lastReturned = null;
			}
			
			public void Remove() {
				this.CheckForModification();
				if(this.lastReturned == null) throw new System.InvalidOperationException();
				// A cell returned by Next lies just head-ward of nextCell, so removing it shifts
				// the cursor index down by one. A cell returned by Previous is
				// nextCell itself, so the index stays the same and nextCell moves past it.
				if(this.lastReturned.previous == this.nextCell) {
					this.index--;
				}
				else {
					this.nextCell = this.lastReturned.previous;
				}
				this.owner.RemoveCell(this.lastReturned);
				this.lastReturned = null;
				this.expectedModificationCount = this.owner.modificationCount;
			}
			
			public int PreviousIndex() {
				this.CheckForModification();
				return this.index - 1;
			}
			
			/// <summary>
			/// Steps head-ward. From past the tail it lands on tailCell; otherwise it moves to
			/// nextCell.next. The cell it lands on becomes both nextCell and lastReturned, and
			/// index drops by one.
			/// </summary>
			public object Previous() {
				this.CheckForModification();
				if(this.nextCell == null) {
					this.nextCell = this.owner.tailCell;
					if(this.nextCell == null) throw new System.InvalidOperationException();
					this.lastReturned = this.nextCell;
				}
				else if(this.nextCell.next == null) throw new System.InvalidOperationException();
				else {
					this.nextCell = this.nextCell.next;
					this.lastReturned = this.nextCell;
				}
				this.index--;
				return this.nextCell.info;
			}
			
			public int NextIndex() {
				this.CheckForModification();
				return this.index;
			}
			
			public object Next() {
				this.CheckForModification();
				if(this.nextCell != null) {
					object result = this.nextCell.Info;
					this.lastReturned = this.nextCell;
					this.index++;
					this.nextCell = this.nextCell.Previous();
					return result;
				} else throw new System.InvalidOperationException();
			}
			
			/// <summary>
			/// True when a cell lies head-ward of nextCell, or when the cursor is past the tail of
			/// a non-empty list.
			/// </summary>
			public bool HasPrevious2 { get {
				this.CheckForModification();
				if(this.nextCell != null) {
					return this.nextCell.next != null;
				} else if(this.owner.tailCell != null) return true; else return false;
			} }
			
			public bool HasNext3 { get {
				this.CheckForModification();
				return this.nextCell != null;
			} }
			
			bool IIterator.HasNext { get { return this.HasNext3; } }
			
			bool IListIterator.HasPrevious { get { return this.HasPrevious2; } }
		}
		
		static DoublyLinkedList() {
		}
		
		public DoublyLinkedList() {
			this.modificationCount = System.Int32.MinValue;
		}
		
		/// <summary>
		/// Chains to the iterator constructor, so the collection's own iterator decides the order.
		/// </summary>
		public DoublyLinkedList(zaldaNia.jalsaTro.Util.ICollection c) : this(c.GetIterator()) {
		}
		
		/// <summary>
		/// AddLast bumps modificationCount for each element, so it is reset once filling ends.
		/// </summary>
		public DoublyLinkedList(IIterator it) {
			while(it.HasNext) this.AddLast(it.Next());
			this.modificationCount = System.Int32.MinValue;
		}
		
		public DoublyLinkedList(System.Collections.IEnumerator e) {
			while(e.MoveNext()) this.AddLast(e.Current);
			this.modificationCount = System.Int32.MinValue;
		}
		
		public DoublyLinkedList(ICursor c) {
			for(c.Reset2(); c.Ok; c.Next()) {
				this.AddLast(c.Current);
			}
			this.modificationCount = System.Int32.MinValue;
		}
		
		/// <summary>
		/// Only elements for which predicate.GetBool returns true are appended, in cursor order.
		/// </summary>
		public DoublyLinkedList(ICursor c, IDataAccessor predicate) {
			for(c.Reset2(); c.Ok; c.Next()) {
				if(predicate.GetBool(c.Current)) this.AddLast(c.Current);
			}
			this.modificationCount = System.Int32.MinValue;
		}
		
		public DoublyLinkedList(object[] a) {
			// Walking the array backwards with AddFirst keeps its order: for {a,b,c} it adds c,
			// then b, then a, giving a,b,c.
			for(int i = a.Length-1; i >= 0; i--) {
				this.AddFirst(a[i]);
			}
			this.modificationCount = System.Int32.MinValue;
		}
		
		public static DoublyLinkedList NewInstance(System.Collections.ICollection c) {
			return new DoublyLinkedList(c.GetEnumerator());
		}
		
		public static DoublyLinkedList NewInstance<T>(System.Collections.Generic.ICollection<T> c) {
			// The generic enumerator goes to the constructor that takes a non-generic IEnumerator.
			return new DoublyLinkedList(c.GetEnumerator());
		}
		
		public virtual LinkedNode AddFirst(object o) {
			LinkedNode cell = NewCell(o);
			if(headCell != null) {
				headCell.next = cell;
				cell.previous = headCell;
				headCell = cell;
			}
			else {
				headCell = this.tailCell = cell;
			}
			cellCount++;
			++this.modificationCount;
			return cell;
		}
		
		public virtual LinkedNode AddLast(object o) {
			LinkedNode cell = NewCell(o);
			if(this.tailCell != null) {
				this.tailCell.previous = cell;
				cell.next = this.tailCell;
				this.tailCell = cell;
			}
			else {
				headCell = this.tailCell = cell;
			}
			cellCount++;
			++this.modificationCount;
			return cell;
		}
		
		/// <summary>
		/// The cell's own links are cleared before it is attached, but its former neighbours are
		/// not touched, so it must already be detached from any list.
		/// </summary>
		public virtual void AddLastCell(LinkedNode cell) {
			cell.next = null;
			cell.previous = null;
			if(this.tailCell != null) {
				this.tailCell.previous = cell;
				cell.next = this.tailCell;
				this.tailCell = cell;
			}
			else {
				headCell = this.tailCell = cell;
			}
			++this.modificationCount;
			++cellCount;
		}
		public virtual void AddFirstCell(LinkedNode cell) {
			cell.next = null;
			cell.previous = null;
			if(headCell != null) {
				headCell.next = cell;
				cell.previous = headCell;
				headCell = cell;
			}
			else {
				headCell = this.tailCell = cell;
			}
			++this.modificationCount;
			++cellCount;
		}
		
		public virtual bool Add(object o) {
			this.AddLast(o);
			return true;
		}
		
		public virtual bool AddAll(zaldaNia.jalsaTro.Util.ICollection collection) {
			bool res = false;
			// Fast path for another DoublyLinkedList, walking its cells directly instead of
			// creating an iterator.
			if(collection is DoublyLinkedList) {
				LinkedNode cell = ((DoublyLinkedList) collection).FirstCell;
				// The loop runs for the count read at the start, so adding a list to itself copies
				// its elements once and stops. With this class's Add, res ends true exactly when
				// at least one element was added.
				for(int remaining = ((DoublyLinkedList) collection).cellCount; remaining-- > 0; cell = cell.Previous()) {
					if(this.Add(cell.Info)) res = true;
				}
			}
			else {
				IIterator it = collection.GetIterator();
				while(it.HasNext) {
					if(this.Add(it.Next())) res = true;
				}
			}
			return res;
		}
		
		/// <summary>
		/// Appends from the cursor's current position without resetting it, and leaves the cursor
		/// past the end.
		/// </summary>
		public virtual void AddAll(ICursor c) {
			while(c.Ok) {
				this.AddLast(c.Current);
				c.Next();
			}
		}
		
		/// <summary>
		/// A null refCell appends, while refCell equal to headCell prepends; otherwise the new cell
		/// goes just head-ward of refCell.
		/// </summary>
		public virtual LinkedNode InsertBefore(object o, LinkedNode refCell) {
			if(refCell == headCell) return AddFirst(o);
			if(refCell == null) return AddLast(o);
			LinkedNode cell = NewCell(o);
			InsertCellBefore(cell, refCell);
			return cell;
		}
		
		/// <summary>
		/// Unlike InsertBefore, a null refCell here puts the cell at the head.
		/// </summary>
		public virtual void InsertCellBefore(LinkedNode cellToInsert, LinkedNode refCell) {
			if(refCell == null || refCell == headCell) {
				AddFirstCell(cellToInsert);
				return;
			}
			if(this.tailCell != null) {
				// s is the head-ward neighbour; the new cell is spliced between s and refCell, and
				// all four links are rewritten.
				LinkedNode s = refCell.next;
				refCell.next = cellToInsert;
				cellToInsert.previous = refCell;
				s.previous = cellToInsert;
				cellToInsert.next = s;
			}
			else {
				cellToInsert.next = null;
				cellToInsert.previous = null;
				headCell = this.tailCell = cellToInsert;
			}
			cellCount++;
			++this.modificationCount;
		}
		
		/// <summary>
		/// Inserts tail-ward of refCell; a null refCell or the tail appends through AddLastCell.
		/// </summary>
		public virtual void InsertCellAfter(LinkedNode cellToInsert, LinkedNode refCell) {
			if(refCell == null || refCell == this.tailCell) {
				AddLastCell(cellToInsert);
				return;
			}
			if(headCell != null) {
				// r is the tail-ward neighbour; the new cell is spliced between refCell and r.
				LinkedNode r = refCell.previous;
				refCell.previous = cellToInsert;
				cellToInsert.previous = r;
				r.next = cellToInsert;
				cellToInsert.next = refCell;
			}
			else {
				cellToInsert.next = null;
				cellToInsert.previous = null;
				headCell = this.tailCell = cellToInsert;
			}
			cellCount++;
			++this.modificationCount;
		}
		
		/// <summary>
		/// Matching refCell against the tail comes first, so on an empty list a null refCell equals
		/// tailCell and appends.
		/// </summary>
		public virtual LinkedNode InsertAfter(object o, LinkedNode refCell) {
			if(refCell == this.tailCell) return AddLast(o);
			if(refCell == null) return AddFirst(o);
			LinkedNode cell = NewCell(o);
			InsertCellAfter(cell, refCell);
			return cell;
		}
		
		public virtual int Count { get {
			return cellCount;
		} }
		
		public virtual bool Empty { get {
			return cellCount == 0;
		} }
		
		public virtual void Clear() {
			// Clearing an empty list leaves modificationCount alone, so open iterators stay valid.
			if(cellCount > 0) {
				headCell = this.tailCell = null;
				cellCount = 0;
				++this.modificationCount;
			}
		}
		
		/// <summary>
		/// On an empty list headCell is null, so this throws NullReferenceException; Pop and Peek
		/// inherit that behaviour.
		/// </summary>
		public virtual object First { get {
			return headCell.info;
		} }
		
		public virtual object Pop() {
			object O = First;
			RemoveCell(FirstCell);
			return O;
		}
		
		public virtual LinkedNode Push(object o) {
			return AddFirst(o);
		}
		
		public virtual object Peek() {
			return First;
		}
		
		public virtual object Last { get {
			return this.tailCell.info;
		} }
		
		public virtual object RemoveLast() {
			return RemoveCell(this.tailCell);
		}
		
		/// <summary>
		/// Returns null for an out-of-range index, whereas Get throws IndexOutOfRangeException.
		/// </summary>
		public virtual object ElementAt(int i) {
			if(i >= 0) {
				if(i < Count) {
					int j = 0;
					LinkedNode cell = headCell;
					while(cell != null) {
						if(i == j) return cell.info;
						cell = cell.previous;
						j++;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// A null element matches only a null argument; otherwise the stored element's Equals
		/// decides. Returns -1 when nothing matches.
		/// </summary>
		public virtual int IndexOf(object obj) {
			int i = 0;
			LinkedNode cell = headCell;
			while(cell != null) {
				if(cell.info != null) {
					if(cell.info.Equals(obj)) return i;
				} else {
					if(cell.info == obj) return i;
				}
				cell = cell.previous;
				i++;
			}
			return -1;
		}
		
		public virtual LinkedNode FirstCell { get {
			return headCell;
		} }
		
		public virtual LinkedNode LastCell { get {
			return this.tailCell;
		} }
		
		/// <summary>
		/// Returns the tail-ward neighbour, or null for the tail.
		/// </summary>
		public virtual LinkedNode GetPreviousCell(LinkedNode c) {
			return c.previous;
		}
		
		/// <summary>
		/// Returns the head-ward neighbour, or null for the head.
		/// </summary>
		public virtual LinkedNode GetNextCell(LinkedNode c) {
			return c.next;
		}
		
		/// <summary>
		/// Wraps from the tail back to the head instead of returning null.
		/// </summary>
		public virtual LinkedNode GetPreviousOrHead(LinkedNode c) {
			return c.previous == null ? headCell : c.previous;
		}
		
		/// <summary>
		/// Wraps from the head around to the tail instead of returning null.
		/// </summary>
		public virtual LinkedNode GetNextOrTail(LinkedNode c) {
			return c.next == null ? this.tailCell : c.next;
		}
		
		public virtual object GetCellValue(LinkedNode c) {
			return c.info;
		}
		
		public virtual void SetCellValue(LinkedNode c, object value) {
			c.info = value;
		}
		
		public virtual bool Remove(object o) {
			LinkedNode cell = FindCell(o);
			if(cell != null) {
				RemoveCell(cell);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// A collection that is not an ISet is wrapped in a NodeSet so that each Contains test goes
		/// through a set. The result is true when the count changed.
		/// </summary>
		public virtual bool RemoveAll(zaldaNia.jalsaTro.Util.ICollection collection) {
			int s = Count;
			ISet collSet;
			if(collection is ISet) {
				collSet = (ISet) collection;
			} else collSet = new NodeSet(collection);
			LinkedNode cell = FirstCell;
			while(cell != null) {
				if(collSet.Contains(cell.Info)) {
					RemoveCell(cell);
				}
				// RemoveCell leaves the removed cell's own links in place, so stepping on from it
				// still reaches the next cell.
				cell = cell.Previous();
			}
			return s != Count;
		}
		
		public virtual bool RetainAll(zaldaNia.jalsaTro.Util.ICollection collection) {
			int s = Count;
			ISet collSet;
			if(collection is ISet) {
				collSet = (ISet) collection;
			} else collSet = new NodeSet(collection);
			LinkedNode cell = FirstCell;
			while(cell != null) {
				if(!collSet.Contains(cell.Info)) {
					RemoveCell(cell);
				}
				cell = cell.Previous();
			}
			return s != Count;
		}
		
		/// <summary>
		/// Unlinks c by pointing its neighbours, or headCell and tailCell, past it. For a one-cell
		/// list both branches set head and tail to null. c's own links and value stay as they are,
		/// and c is assumed to belong to this list.
		/// </summary>
		public virtual object RemoveCell(LinkedNode c) {
			if(c == headCell) {
				headCell = c.previous;
			} else c.next.previous = c.previous;
			if(c == this.tailCell) {
				this.tailCell = c.next;
			} else c.previous.next = c.next;
			++this.modificationCount;
			--cellCount;
			return c.info;
		}
		
		/// <summary>
		/// Only a CellCursor is accepted; other cursors fail the cast. The cursor still points at
		/// the removed cell, whose intact links let its Next move on.
		/// </summary>
		public virtual object RemoveAt(ICursor c) {
			return RemoveCell(((CellCursor) c).currentCell);
		}
		
		public virtual ICursor Cursor() {
			return new CellCursor(this);
		}
		
		public virtual IIterator GetIterator() {
			return new CellIterator(this, headCell);
		}
		
		public virtual IListIterator GetListIterator() {
			return new CellListIterator(this, 0, headCell);
		}
		
		public virtual bool Contains(object o) {
			return FindCell(o) != null;
		}
		
		public virtual bool ContainsAll(zaldaNia.jalsaTro.Util.ICollection collection) {
			IIterator it = collection.GetIterator();
			while(it.HasNext) {
				object o = it.Next();
				if(!Contains(o)) return false;
			}
			return true;
		}
		
		public virtual LinkedNode FindCell(object o) {
			LinkedNode cell = headCell;
			while(cell != null) {
				if(cell.info != null) {
					if(cell.info.Equals(o)) return cell;
				}
				else {
					if(cell.info == o) return cell;
				}
				cell = cell.previous;
			}
			return null;
		}
		
		public override string ToString() {
			System.Text.StringBuilder builder = new System.Text.StringBuilder(80);
			builder.Append('[');
			LinkedNode cell = headCell;
			// Appends every cell before the tail with a trailing comma, then the tail itself, so
			// [1,2] prints as "[1,2]" and an empty list as "[]".
			while(cell != this.tailCell) {
				builder.Append(cell.info);
				builder.Append(',');
				cell = cell.previous;
			}
			if(this.tailCell != null) builder.Append(this.tailCell.info);
			builder.Append(']');
			return builder.ToString();
		}
		
		public virtual object[] ToArray() {
			object[] os = new object[Count];
			int i = 0;
			LinkedNode cell = headCell;
			while(cell != null) {
				os[i] = cell.info;
				cell = cell.previous;
				i++;
			}
			return os;
		}
		
		/// <summary>
		/// A too-small array is replaced by one from ArrayFactory.AsInsets with the same element
		/// type and length Count; a larger array is filled in place.
		/// </summary>
		public virtual Array ToArray(Array a) {
			if(a.Length < cellCount) {
				a = ArrayFactory.AsInsets(a.GetType().GetElementType(), cellCount);
			}
			int i = 0;
			LinkedNode cell = headCell;
			while(cell != null) {
				a.SetValue(cell.info, i++);
				cell = cell.previous;
			}
			// If room remains, the slot right after the last element is set to null; for a
			// length-5 array and 3 elements slot 3 becomes null and slot 4 is untouched.
			if(a.Length > i) a.SetValue(null, i);
			return a;
		}
		
		/// <summary>
		/// Swaps the two links of each cell, then swaps headCell and tailCell, so every old
		/// head-to-tail walk now runs tail-to-head.
		/// </summary>
		public virtual void Reverse() {
			LinkedNode cell = headCell;
			while(cell != null) {
				LinkedNode h  = cell.previous;
				cell.previous = cell.next;
				cell.next = h;
				// After the swap, next holds the old previous link, so this still advances toward
				// the old tail.
				cell = cell.next;
			}
			// vertausche ersten und letzten
			cell = headCell;
			headCell = this.tailCell;
			this.tailCell = cell;
			++this.modificationCount;
		}
		
		/// <summary>
		/// With two elements and a comparer, the values are swapped directly. In other cases the
		/// values are copied out, sorted by SortHelper and written back in order. Cells keep their
		/// identity, and modificationCount is not changed.
		/// </summary>
		public virtual void Sort(System.Collections.IComparer comp) {
			if(cellCount > 1) {
				if(cellCount == 2 && comp != null) {
					if(comp.Compare(headCell.info, this.tailCell.info) > 0) {
						object o = headCell.info;
						headCell.info = this.tailCell.info;
						this.tailCell.info = o;
					}
				} else {
					object[] os = ToArray();
					zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Sort(os, comp);
					int i = 0;
					LinkedNode cell = headCell;
					while(cell != null) {
						cell.info = os[i];
						cell = cell.previous;
						i++;
					}
				}
			}
		}
		
		/// <summary>
		/// Same copy, sort and write-back as above, with a null comparer passed to SortHelper.
		/// </summary>
		public virtual void Sort() {
			if(cellCount > 1) {
				object[] os = ToArray();
				zaldaNia.jalsaTro.Algorithms.Util.SortHelper.Sort(os, null);
				int i = 0;
				LinkedNode cell = headCell;
				while(cell != null) {
					cell.info = os[i];
					cell = cell.previous;
					i++;
				}
			}
		}
		
		/// <summary>
		/// Splices the other list's cells onto this tail without copying, then empties the other
		/// list and bumps both modification counts.
		/// </summary>
		public virtual void AppendAll(DoublyLinkedList list) {
			if(list.cellCount > 0) {
				if(headCell != null) {
					if(list.headCell != null) {
						this.tailCell.previous = list.headCell;
						list.headCell.next = this.tailCell;
						this.tailCell = list.tailCell;
					}
					cellCount += list.cellCount;
					list.headCell = list.tailCell = null;
					list.cellCount = 0;
					++list.modificationCount;
					++this.modificationCount;
				} else {
					headCell = list.headCell;
					this.tailCell = list.tailCell;
					cellCount += list.cellCount;
					list.headCell = list.tailCell = null;
					list.cellCount = 0;
					++list.modificationCount;
					++this.modificationCount;
				}
			}
		}
		
		private LinkedNode NewCell(object value) {
			return new LinkedNode(value);
		}
		
		/// <summary>
		/// GetCell throws for index outside 0 to Count-1. New elements go tail-ward of the cell at
		/// index, each after the one added before it, so they keep the collection's order. At the
		/// tail this is the same as appending. The result reports whether c was non-empty.
		/// </summary>
		public virtual bool AddAll(int index, zaldaNia.jalsaTro.Util.ICollection c) {
			LinkedNode cell = GetCell(index);
			if(cell.previous != null) { // insert between
				IIterator it1 = c.GetIterator();
				while(it1.HasNext) {
					cell = InsertAfter(it1.Next(), cell);
				}
			} else { // append
				IIterator it2 = c.GetIterator();
				while(it2.HasNext) {
					Add(it2.Next());
				}
			}
			return !c.Empty;
		}
		
		/// <summary>
		/// Walks from the nearer end. With 10 cells, index 7 starts at the tail (position 9) and
		/// steps head-ward twice; index 5 is at most 10/2, so it walks five steps from the head.
		/// </summary>
		public LinkedNode GetCell(int index) {
			if(index < 0) throw new System.IndexOutOfRangeException(System.Convert.ToString(index));
			if(index >= cellCount) throw new System.IndexOutOfRangeException(System.Convert.ToString(index));
			if(index <= cellCount / 2) {
				LinkedNode cell = headCell;
				while(index > 0) {
					index--;
					cell = cell.previous;
				}
				return cell;
			}
			int i = cellCount-1;
			LinkedNode k = this.tailCell;
			while(i > index) {
				i--;
				k = k.next;
			}
			return k;
		}
		
		/// <summary>
		/// Scans from the tail via next with the same null-aware matching as IndexOf.
		/// </summary>
		public virtual int LastIndexOf(object o) {
			int i = cellCount - 1;
			LinkedNode cell = this.tailCell;
			while(cell != null) {
				if(cell.info != null) {
					if(cell.info.Equals(o)) return i;
				} else {
					if(cell.info == o) return i;
				}
				cell = cell.next;
				i--;
			}
			return -1;
		}
		
		public virtual object Set(int index, object element) {
			LinkedNode cell = GetCell(index);
			object old = cell.info;
			cell.info = element;
			return old;
		}
		
		public virtual object Remove(int index) {
			return RemoveCell(GetCell(index));
		}
		
		/// <summary>
		/// For index equal to Count on a non-empty list, the iterator starts on the tail at Count-1
		/// and one Next moves it past the end. For other indices GetCell enforces the range.
		/// </summary>
		public virtual IListIterator GetListIterator(int index) {
			if(index == cellCount) {
				if(cellCount == 0) return new CellListIterator(this, 0, null);
				IListIterator sit = new CellListIterator(this, index-1, this.tailCell);
				sit.Next();
				return sit;
			}
			return new CellListIterator(this, index, GetCell(index));
		}
		
		public virtual object Get(int index) {
			return GetCell(index).info;
		}
		
		/// <summary>
		/// Index equal to Count appends; any other index must pass GetCell and the element goes
		/// before that cell.
		/// </summary>
		public virtual void Add(int index, object element) {
			if(index == cellCount) {
				AddLast(element);
			}
			else {
				InsertBefore(element, GetCell(index));
			}
		}
		
		public virtual IList SubList(int fromIndex, int toIndex) {
			throw new System.NotSupportedException();
		}
		
		/// <summary>
		/// Equal to any IList with the same count and pairwise equal elements in order, compared by
		/// reference first and then with the other list's element's Equals.
		/// </summary>
		public override bool Equals(Object other) {
			if(!(other is IList)) return false;
			if(other == this) return true;
			IList otherList = (IList) other;
			if(otherList.Count != cellCount) return false;
			LinkedNode cell = headCell;
			IIterator it = otherList.GetIterator();
			object o;
			while(it.HasNext) {
				o = it.Next();
				if(o != cell.info) {
					if(o == null || !o.Equals(cell.info)) return false;
				}
				cell = cell.previous;
			}
			return true;
		}
		/// <summary>
		/// Folds element hashes as res*31 + hash, with null counting as 0, starting from 1: an
		/// empty list gives 1, and [a,b] gives (31 + hash(a))*31 + hash(b).
		/// </summary>
		public override int GetHashCode() {
			int res = 1;
			LinkedNode cell = headCell;
			while(cell != null) {
				object o = cell.info;
				res = res*31 + (o == null ? 0 : o.GetHashCode());
				cell = cell.Previous();
			}
			return res;
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
		/// <summary>
		/// Copying goes through CollectionHelper.CopyTo with this list as the source.
		/// </summary>
		public virtual void CopyTo(System.Array array, int index) { CollectionHelper.CopyTo(this, array, index); }
		
		// System.Collections.ICollection implementation
		public object SyncRoot {
			get { return this; }
			
		}
		
		public bool IsSynchronized {
			get { return false; }
			
		}
		
		// System.Collections.Generic.ICollection implementation (T = object)
		public System.Collections.Generic.IEnumerator<object> GetEnumerator() {
			// Adapts the modification-checking CellIterator, so the standard enumerator walks from
			// head to tail.
			return new CollectionHelper.EnumeratorAdapter<object>(this.GetIterator());
		}
		
		void System.Collections.Generic.ICollection<object>.Add(object item) {
			Add(item);
		}
		
		public void CopyTo(object[] array, int arrayIndex) {
			CopyTo((Array) array, arrayIndex);
		}
		
		bool System.Collections.Generic.ICollection<object>.IsReadOnly {
			get { return false; }
			
		}
		
		
		// System.Collections.IList implementation
		int System.Collections.IList.Add(object value) {
			// The element is appended, so its index is the new Count minus one.
			Add(value);
			return Count - 1;
		}
		
		public void Insert(int index, object value) {
			Add(index, value);
		}
		
		void System.Collections.IList.Remove(object value) {
			Remove(value);
		}
		void System.Collections.IList.RemoveAt(int index) {
			Remove(index);
		}
		object System.Collections.IList.this[int index] {
			set {
				Set(index, value);
			}
			get {
				return Get(index);
			}
		}
		bool System.Collections.IList.IsReadOnly {
			get { return false; }
		}
		
		public bool IsFixedSize {
			get { return false; }
		}
		
		
		// System.Collections.Generic.IList implementation
		void System.Collections.Generic.IList<object>.Insert(int index, object item) {
			Insert(index, item);
		}
		
		void System.Collections.Generic.IList<object>.RemoveAt(int index) {
			Remove(index);
		}
		
		public object this[int index] {
			get {
				return Get(index);
			}
			set {
				Set(index, value);
			}
		}
	}
}
