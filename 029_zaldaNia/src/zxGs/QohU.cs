/*
 * Provides a doubly linked list that raises a Count property notice and a collection-change notice
 * after structural changes, and a wrapper collection that raises item added, removed and changed
 * events over any ICollection. The list keeps head, tail, count and a version counter. Each
 * mutation relinks nodes, bumps version, raises PropertyChanged for Count, then raises
 * CollectionChanged with the affected index. The nested enumerator stores the version it started
 * with and throws once the list has moved past it. DefaultObservableCollection forwards storage
 * calls to its inner collection and raises its own event after each change; its Clear picks a
 * removal path by the inner collection's concrete type, and one of those types is this list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Collections.Specialized;

namespace zxGs
{
	/// <summary>
	/// Head and tail make insertion and removal at either end constant time. Index-based members
	/// walk from head, so their cost grows with the index.
	/// </summary>
	internal class ObservableLinkedList<T> : INotifyCollectionChanged, INotifyPropertyChanged, IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable
	{
		/// <summary>
		/// Holds the node to start from. The first MoveNext only checks that this node exists. Each
		/// later MoveNext replaces current with current.a() and reports whether the result is
		/// non-null.
		/// </summary>
		private sealed class Enumerator : IEnumerator<T>, IEnumerator, IDisposable
		{
			private readonly nV6b<T> start;

			/// <summary>
			/// Snapshot of the list's version at creation, compared against list.version in Current
			/// and MoveNext.
			/// </summary>
			private readonly long version;

			private nV6b<T> current;

			private bool beforeStart;

			private ObservableLinkedList<T> list;

			/// <summary>
			/// Reads pV6K directly and skips the version and beforeStart checks that the generic
			/// Current makes.
			/// </summary>
			Object IEnumerator.Current
			{
				get
				{
					return current.pV6K;
				}
			}

			public T Current
			{
				get
				{
					if (list.version != version)
					{
						throw new InvalidOperationException("The list has been modified.");
					}
					if (beforeStart)
					{
						throw new InvalidOperationException("The enumerator has not been initialized. Call MoveNext(), first.");
					}
					return current.c();
				}
			}

			public Enumerator(ObservableLinkedList<T> owner, Int64 listVersion, nV6b<T> first)
			{
				list = owner;
				start = (current = first);
				version = listVersion;
				beforeStart = true;
			}

			/// <summary>
			/// Returns to the start node and rearms beforeStart. It keeps the old version snapshot,
			/// so after a list change MoveNext still throws.
			/// </summary>
			public void Reset()
			{
				current = start;
				beforeStart = true;
			}

			public bool MoveNext()
			{
				if (list.version != version)
				{
					throw new InvalidOperationException("The list has been modified.");
				}
				if (beforeStart)
				{
					beforeStart = false;
					// For an empty list first is null, so the first MoveNext returns false at
					// once.
					return current != null;
				}
				current = current.a();
				return current != null;
			}

			public void Dispose()
			{
				list = null;
			}
		}

		/// <summary>
		/// Stays null until assigned through the SyncRoot setter; the list itself never locks on
		/// it.
		/// </summary>
		private Object syncRoot;

		private Int32 count;

		private static readonly PropertyChangedEventArgs CountChangedArgs = new PropertyChangedEventArgs("Count");

		/// <summary>
		/// Incremented by every add, insert and remove, and by a Clear of a non-empty list;
		/// enumerators compare against it to detect changes.
		/// </summary>
		private Int64 version;

		/// <summary>
		/// Head and tail are both null when the list is empty. Nodes link forward through AV6R and
		/// backward through BV6G.
		/// </summary>
		private nV6b<T> head;

		private nV6b<T> tail;

		private NotifyCollectionChangedEventHandler collectionChanged;

		private PropertyChangedEventHandler propertyChanged;

		public Int32 Count => count;

		/// <summary>
		/// Writes values in head-to-tail order into consecutive slots starting at index;
		/// Array.SetValue throws if a slot is out of range or the type does not match.
		/// </summary>
		public void CopyTo(Array array, Int32 index)
		{
			for (nV6b<T> node = head; node != null; node = node.AV6R)
			{
				array.SetValue(node.pV6K, index++);
			}
		}

		public ObservableLinkedList()
		{
		}

		public ObservableLinkedList(T[] items)
		{
			// Walks the array backward with AddFirst so the final order matches the array: for [a,
			// b, c] it adds c, then b, then a, giving a, b, c.
			for (Int32 num = items.Length - 1; num >= 0; num--)
			{
				AddFirst(items[num]);
			}
		}

		public ObservableLinkedList(IEnumerable<T> items)
		{
			foreach (T item in items)
			{
				Add(item);
			}
		}

		public nV6b<T> AddFirst(T item)
		{
			nV6b<T> node = CreateNode(item);
			if (head != null)
			{
				// The old head gets the new node as its BV6G neighbour, and the new node points
				// forward to the old head.
				head.BV6G = node;
				node.AV6R = head;
				head = node;
			}
			else
			{
				// In an empty list the single node is both head and tail.
				head = (tail = node);
			}
			count++;
			version++;
			// Count listeners are notified before collection listeners; both see the count already
			// updated.
			if (propertyChanged != null)
			{
				propertyChanged(this, ObservableLinkedList<T>.CountChangedArgs);
			}
			if (collectionChanged != null)
			{
				NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, item, 0);
				collectionChanged(this, e);
			}
			return node;
		}

		/// <summary>
		/// Follows AV6R from head index times, so 0 or a negative index yields head. An index equal
		/// to Count yields null, which Insert treats as no entry.
		/// </summary>
		public nV6b<T> GetNode(Int32 index)
		{
			nV6b<T> node = head;
			while (index > 0)
			{
				node = node.AV6R;
				index--;
			}
			return node;
		}

		public Boolean IsReadOnly => false;

		public Boolean IsSynchronized => false;

		public nV6b<T> AddLast(T item)
		{
			nV6b<T> node = CreateNode(item);
			if (tail != null)
			{
				tail.AV6R = node;
				node.BV6G = tail;
				tail = node;
			}
			else
			{
				head = (tail = node);
			}
			count++;
			version++;
			if (propertyChanged != null)
			{
				propertyChanged(this, ObservableLinkedList<T>.CountChangedArgs);
			}
			if (collectionChanged != null)
			{
				// Count has already been incremented, so count - 1 is the new last position: a
				// list of 3 becomes 4 and reports index 3.
				NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, item, count - 1);
				collectionChanged(this, e);
			}
			return node;
		}

		/// <summary>
		/// Clears the node's links first so a node moved from elsewhere carries no stale neighbours
		/// into this list.
		/// </summary>
		public void AddLastNode(nV6b<T> node)
		{
			node.BV6G = null;
			node.AV6R = null;
			if (tail != null)
			{
				tail.AV6R = node;
				node.BV6G = tail;
				tail = node;
			}
			else
			{
				head = (tail = node);
			}
			count++;
			version++;
			if (propertyChanged != null)
			{
				propertyChanged(this, ObservableLinkedList<T>.CountChangedArgs);
			}
			if (collectionChanged != null)
			{
				NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, node.pV6K, count - 1);
				collectionChanged(this, e);
			}
		}

		/// <summary>
		/// Same pattern as AddLastNode, but mirrored at the head, and the notice always reports
		/// index 0.
		/// </summary>
		public void AddFirstNode(nV6b<T> node)
		{
			node.BV6G = null;
			node.AV6R = null;
			if (head != null)
			{
				head.BV6G = node;
				node.AV6R = head;
				head = node;
			}
			else
			{
				head = (tail = node);
			}
			count++;
			version++;
			if (propertyChanged != null)
			{
				propertyChanged(this, ObservableLinkedList<T>.CountChangedArgs);
			}
			if (collectionChanged != null)
			{
				NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, node.pV6K, 0);
				collectionChanged(this, e);
			}
		}

		public void Add(T item)
		{
			AddLast(item);
		}

		/// <summary>
		/// Checks for head first, so inserting before head goes through AddFirst. A null reference
		/// means "before nothing" and appends at the end.
		/// </summary>
		public nV6b<T> InsertBefore(T item, nV6b<T> reference)
		{
			if (reference == head)
			{
				return AddFirst(item);
			}
			if (reference == null)
			{
				return AddLast(item);
			}
			nV6b<T> node = CreateNode(item);
			InsertNodeBefore(node, reference);
			return node;
		}

		/// <summary>
		/// Takes an existing node and splices it in ahead of reference. It routes head to
		/// AddFirstNode and null to AddLastNode, so only interior positions and tail are handled
		/// here.
		/// </summary>
		public void InsertNodeBefore(nV6b<T> node, nV6b<T> reference)
		{
			if (reference != null)
			{
				if (reference != head)
				{
					if (tail != null)
					{
						// Reference is not head here, so it has a predecessor to splice between.
						nV6b<T> previous = reference.BV6G;
						reference.BV6G = node;
						node.AV6R = reference;
						previous.AV6R = node;
						node.BV6G = previous;
					}
					else
					{
						node.BV6G = null;
						node.AV6R = null;
						head = (tail = node);
					}
					count++;
					version++;
					if (propertyChanged != null)
					{
						propertyChanged(this, ObservableLinkedList<T>.CountChangedArgs);
					}
					if (collectionChanged != null)
					{
						// Position is found by a fresh walk from head after linking, so this
						// notice costs a full scan up to the node.
						NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, node.pV6K, IndexOfNode(node));
						collectionChanged(this, e);
					}
				}
				else
				{
					AddFirstNode(node);
				}
			}
			else
			{
				AddLastNode(node);
			}
		}

		/// <summary>
		/// Mirror of InsertNodeBefore: tail goes to AddLastNode, and a null reference inserts at
		/// the front.
		/// </summary>
		public void InsertNodeAfter(nV6b<T> node, nV6b<T> reference)
		{
			if (reference != null)
			{
				if (reference != tail)
				{
					if (head != null)
					{
						// Reference is not tail here, so next is non-null and its back link can be
						// set.
						nV6b<T> next = reference.AV6R;
						reference.AV6R = node;
						node.AV6R = next;
						next.BV6G = node;
						node.BV6G = reference;
					}
					else
					{
						node.BV6G = null;
						node.AV6R = null;
						head = (tail = node);
					}
					count++;
					version++;
					if (propertyChanged != null)
					{
						propertyChanged(this, ObservableLinkedList<T>.CountChangedArgs);
					}
					if (collectionChanged != null)
					{
						NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, node.pV6K, IndexOfNode(node));
						collectionChanged(this, e);
					}
				}
				else
				{
					AddLastNode(node);
				}
			}
			else
			{
				AddFirstNode(node);
			}
		}

		/// <summary>
		/// A null reference means "after nothing" and inserts at the front, the opposite of
		/// InsertBefore's null case.
		/// </summary>
		public nV6b<T> InsertAfter(T item, nV6b<T> reference)
		{
			if (reference == tail)
			{
				return AddLast(item);
			}
			if (reference == null)
			{
				return AddFirst(item);
			}
			nV6b<T> node = CreateNode(item);
			InsertNodeAfter(node, reference);
			return node;
		}

		public Boolean IsEmpty => count == 0;

		/// <summary>
		/// Drops both ends unconditionally. Count, version and notices change only when there were
		/// items, and the Reset notice carries no items or index.
		/// </summary>
		public void Clear()
		{
			head = (tail = null);
			if (count != 0)
			{
				count = 0;
				version++;
				if (propertyChanged != null)
				{
					propertyChanged(this, ObservableLinkedList<T>.CountChangedArgs);
				}
				if (collectionChanged != null)
				{
					collectionChanged(this, new NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
				}
			}
		}

		public T First => head.pV6K;

		/// <summary>
		/// Reads the value before RemoveNode moves head forward.
		/// </summary>
		public T Pop()
		{
			T value = First;
			RemoveNode(head);
			return value;
		}

		/// <summary>
		/// Push, Pop and Peek all act at head, giving last-in, first-out order.
		/// </summary>
		public nV6b<T> Push(T item)
		{
			return AddFirst(item);
		}

		public T Peek()
		{
			return First;
		}

		public T Last => tail.pV6K;

		public T RemoveLast()
		{
			return RemoveNode(tail);
		}

		/// <summary>
		/// Linear scan from head. Any index outside 0..Count-1, negative included, returns
		/// default(T) instead of throwing.
		/// </summary>
		public T this[Int32 index]
		{
			get
			{
				Int32 num = 0;
				nV6b<T> node = head;
				while (node != null)
				{
					if (index == num)
					{
						return node.pV6K;
					}
					node = node.AV6R;
					num++;
				}
				return default(T);
			}
			// Replaces the value in place. Count and version are left unchanged, so open
			// enumerators stay valid, and only a Replace collection notice is raised.
			set
			{
				if (index < 0 || index >= count)
				{
					throw new IndexOutOfRangeException();
				}
				Int32 num = 0;
				nV6b<T> node = head;
				while (node != null)
				{
					if (index == num)
					{
						Object oldValue = node.pV6K;
						node.pV6K = value;
						if (collectionChanged != null)
						{
							NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, oldValue, num);
							collectionChanged(this, e);
						}
						break;
					}
					node = node.AV6R;
					num++;
				}
			}
		}

		public nV6b<T> FirstNode => head;

		public nV6b<T> LastNode => tail;

		/// <summary>
		/// Computes the notice index before unlinking. An interior node needs a walk, done only
		/// when collection listeners exist. Head gives 0. Tail gives count - 1, taken before the
		/// decrement, and it wins for a single-node list: with 5 items, removing tail reports index
		/// 4.
		/// </summary>
		public T RemoveNode(nV6b<T> node)
		{
			Int32 index = -1;
			if (collectionChanged != null && node != head && node != tail)
			{
				index = IndexOfNode(node);
			}
			if (node == head)
			{
				head = node.AV6R;
				index = 0;
			}
			else
			{
				// Not head, so the predecessor's forward link skips over the node.
				node.BV6G.AV6R = node.AV6R;
			}
			if (node == tail)
			{
				tail = node.BV6G;
				index = count - 1;
			}
			else
			{
				// Not tail, so the successor's back link skips over the node.
				node.AV6R.BV6G = node.BV6G;
			}
			count--;
			version++;
			if (propertyChanged != null)
			{
				propertyChanged(this, ObservableLinkedList<T>.CountChangedArgs);
			}
			if (collectionChanged != null)
			{
				NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, node.pV6K, index);
				collectionChanged(this, e);
			}
			// The removed node keeps its own links; AddFirstNode and AddLastNode clear them if the
			// node is reused.
			return node.pV6K;
		}

		/// <summary>
		/// Returns the first node whose value matches under EqualityComparer&lt;T&gt;.Default, or
		/// null.
		/// </summary>
		public nV6b<T> FindNode(T item)
		{
			nV6b<T> node = head;
			while (node != null)
			{
				if (EqualityComparer<T>.Default.Equals(node.pV6K, item))
				{
					return node;
				}
				node = node.AV6R;
			}
			return null;
		}

		/// <summary>
		/// Matches by node reference, not by value, and returns -1 when the node is not in the
		/// list.
		/// </summary>
		public Int32 IndexOfNode(nV6b<T> target)
		{
			Int32 num = 0;
			nV6b<T> node = head;
			while (node != null)
			{
				if (node == target)
				{
					return num;
				}
				num++;
				node = node.AV6R;
			}
			return -1;
		}

		public Int32 IndexOf(T item)
		{
			Int32 num = 0;
			nV6b<T> node = head;
			while (node != null)
			{
				if (EqualityComparer<T>.Default.Equals(node.pV6K, item))
				{
					return num;
				}
				node = node.AV6R;
				num++;
			}
			return -1;
		}

		/// <summary>
		/// On an empty list any index appends. Otherwise the item goes before the node at index, so
		/// index 0 reaches AddFirst through InsertBefore.
		/// </summary>
		public void Insert(Int32 index, T item)
		{
			if (Count == 0)
			{
				Add(item);
				return;
			}
			nV6b<T> node = GetNode(index);
			if (node != null)
			{
				InsertBefore(item, node);
				return;
			}
			throw new InvalidOperationException("No entry at " + index);
		}

		public T[] ToArray()
		{
			T[] array = new T[count];
			Int32 num = 0;
			for (nV6b<T> node = head; node != null; node = node.AV6R)
			{
				array[num] = node.pV6K;
				num++;
			}
			return array;
		}

		private nV6b<T> CreateNode(T item)
		{
			return new nV6b<T>(item);
		}

		public Object SyncRoot
		{
			get
			{
				return syncRoot;
			}
			set
			{
				syncRoot = value;
			}
		}

		/// <summary>
		/// Only the first equal value is removed; later duplicates stay.
		/// </summary>
		public Boolean Remove(T item)
		{
			nV6b<T> node = FindNode(item);
			if (node == null)
			{
				return false;
			}
			RemoveNode(node);
			return true;
		}

		public void RemoveAt(Int32 index)
		{
			RemoveNode(GetNode(index));
		}

		/// <summary>
		/// The enumerator captures the current version and head, so any later mutation makes it
		/// throw.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			return new Enumerator(this, version, head);
		}

		public Boolean Contains(T item)
		{
			for (nV6b<T> node = head; node != null; node = node.AV6R)
			{
				if (EqualityComparer<T>.Default.Equals(node.pV6K, item))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same head-to-tail copy as the Array overload, going through SetValue.
		/// </summary>
		public void CopyTo(T[] array, Int32 index)
		{
			for (nV6b<T> node = head; node != null; node = node.AV6R)
			{
				array.SetValue(node.pV6K, index++);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Compare-and-swap loop: it reads the field, combines in the handler, and retries if
		/// another thread replaced the field between the read and the swap, so concurrent
		/// subscriptions are not lost.
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged
		{
			add
			{
				NotifyCollectionChangedEventHandler notifyCollectionChangedEventHandler = collectionChanged;
				NotifyCollectionChangedEventHandler notifyCollectionChangedEventHandler2;
				do
				{
					notifyCollectionChangedEventHandler2 = notifyCollectionChangedEventHandler;
					NotifyCollectionChangedEventHandler value2 = (NotifyCollectionChangedEventHandler)Delegate.Combine(notifyCollectionChangedEventHandler2, value);
					notifyCollectionChangedEventHandler = Interlocked.CompareExchange(ref collectionChanged, value2, notifyCollectionChangedEventHandler2);
				}
				while (notifyCollectionChangedEventHandler != notifyCollectionChangedEventHandler2);
			}
			remove
			{
				NotifyCollectionChangedEventHandler notifyCollectionChangedEventHandler = collectionChanged;
				NotifyCollectionChangedEventHandler notifyCollectionChangedEventHandler2;
				do
				{
					notifyCollectionChangedEventHandler2 = notifyCollectionChangedEventHandler;
					NotifyCollectionChangedEventHandler value2 = (NotifyCollectionChangedEventHandler)Delegate.Remove(notifyCollectionChangedEventHandler2, value);
					notifyCollectionChangedEventHandler = Interlocked.CompareExchange(ref collectionChanged, value2, notifyCollectionChangedEventHandler2);
				}
				while (notifyCollectionChangedEventHandler != notifyCollectionChangedEventHandler2);
			}
		}

		/// <summary>
		/// Same compare-and-swap subscription pattern as CollectionChanged.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while (propertyChangedEventHandler != propertyChangedEventHandler2);
			}
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
				}
				while (propertyChangedEventHandler != propertyChangedEventHandler2);
			}
		}
	}

	/// <summary>
	/// Raises each event only after the inner collection call returns. If that call throws, no
	/// event is raised.
	/// </summary>
	public class DefaultObservableCollection<T> : mVGL<T>, ICollection<T>, IEnumerable<T>, IEnumerable
	{
		/// <summary>
		/// Set once by the constructor; the parameterless constructor supplies a new List&lt;T&gt;.
		/// </summary>
		private readonly ICollection<T> items;

		private EventHandler<vxXj<T>> itemAdded;

		private EventHandler<vxXj<T>> itemRemoved;

		private EventHandler<vxXj<T>> itemChanged;

		public event EventHandler<vxXj<T>> ItemAdded
		{
			add
			{
				EventHandler<vxXj<T>> eventHandler = itemAdded;
				EventHandler<vxXj<T>> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<vxXj<T>> value2 = (EventHandler<vxXj<T>>)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref itemAdded, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<vxXj<T>> eventHandler = itemAdded;
				EventHandler<vxXj<T>> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<vxXj<T>> value2 = (EventHandler<vxXj<T>>)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref itemAdded, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
		}

		public event EventHandler<vxXj<T>> ItemRemoved
		{
			add
			{
				EventHandler<vxXj<T>> eventHandler = itemRemoved;
				EventHandler<vxXj<T>> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<vxXj<T>> value2 = (EventHandler<vxXj<T>>)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref itemRemoved, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<vxXj<T>> eventHandler = itemRemoved;
				EventHandler<vxXj<T>> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<vxXj<T>> value2 = (EventHandler<vxXj<T>>)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref itemRemoved, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
		}

		public event EventHandler<vxXj<T>> ItemChanged
		{
			add
			{
				EventHandler<vxXj<T>> eventHandler = itemChanged;
				EventHandler<vxXj<T>> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<vxXj<T>> value2 = (EventHandler<vxXj<T>>)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref itemChanged, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<vxXj<T>> eventHandler = itemChanged;
				EventHandler<vxXj<T>> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<vxXj<T>> value2 = (EventHandler<vxXj<T>>)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange(ref itemChanged, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
		}

		public virtual void Add(T item)
		{
			items.Add(item);
			OnItemAdded(item);
		}

		/// <summary>
		/// Removes items one at a time so that each raises ItemRemoved, rather than clearing in
		/// bulk.
		/// </summary>
		public virtual void Clear()
		{
			if (items is List<T> list)
			{
				// Removing from the end avoids shifting the remaining elements, so ItemRemoved
				// fires in reverse list order.
				for (Int32 num = list.Count - 1; num >= 0; num--)
				{
					T item = list[num];
					list.RemoveAt(num);
					OnItemRemoved(item);
				}
				return;
			}
			if (items is ObservableLinkedList<T> observableList)
			{
				// Always removes the current head; each RemoveNode also raises the list's own
				// Count and Remove notices before ItemRemoved fires here.
				while (observableList.Count > 0)
				{
					nV6b<T> node = observableList.FirstNode;
					observableList.RemoveNode(node);
					OnItemRemoved(node.c());
				}
				return;
			}
			// Removes the first node each pass and reports its value after unlinking.
			if (items is LinkedList<T> linkedList)
			{
				while (linkedList.Count > 0)
				{
					LinkedListNode<T> first = linkedList.First;
					linkedList.Remove(first);
					OnItemRemoved(first.Value);
				}
				return;
			}
			// Snapshots into an array first so removals do not disturb an enumeration of items.
			// Each copy is removed once, so duplicates each raise their own ItemRemoved.
			T[] array = new T[items.Count];
			items.CopyTo(array, 0);
			for (Int32 num2 = 0; num2 < array.Length; num2++)
			{
				T item2 = array[num2];
				items.Remove(item2);
				OnItemRemoved(item2);
			}
		}

		public virtual Boolean Contains(T item)
		{
			return items.Contains(item);
		}

		public void CopyTo(T[] array, Int32 arrayIndex)
		{
			items.CopyTo(array, arrayIndex);
		}

		public virtual Boolean Remove(T item)
		{
			// ItemRemoved is raised only when the inner collection reports that something was
			// removed.
			Boolean num = items.Remove(item);
			if (num)
			{
				OnItemRemoved(item);
			}
			return num;
		}

		public Int32 Count => items.Count;

		public Boolean IsReadOnly => items.IsReadOnly;

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public DefaultObservableCollection()
			: this(new List<T>())
		{
		}

		/// <summary>
		/// Stores the given collection as is. Changes made to it directly, for example through
		/// GetItems, raise none of this class's events.
		/// </summary>
		public DefaultObservableCollection([Fxfb] ICollection<T> items)
		{
			this.items = items;
		}

		[Fxfb]
		public ICollection<T> GetItems()
		{
			return items;
		}

		/// <summary>
		/// Changes nothing. It raises ItemChanged only if the inner collection contains the item,
		/// using that collection's own equality.
		/// </summary>
		public void PublishItemChanged([CanBeNull] T item)
		{
			if (items.Contains(item))
			{
				OnItemChanged(item);
			}
		}

		protected virtual void OnItemChanged([CanBeNull] T item)
		{
			// Copies the field to a local so a handler removed between the null check and the call
			// cannot cause a null invocation.
			EventHandler<vxXj<T>> eventHandler = itemChanged;
			if (eventHandler != null)
			{
				eventHandler(this, new vxXj<T>(item));
			}
		}

		protected virtual void OnItemRemoved([CanBeNull] T item)
		{
			EventHandler<vxXj<T>> eventHandler = itemRemoved;
			if (eventHandler != null)
			{
				eventHandler(this, new vxXj<T>(item));
			}
		}

		protected virtual void OnItemAdded([CanBeNull] T item)
		{
			EventHandler<vxXj<T>> eventHandler = itemAdded;
			if (eventHandler != null)
			{
				eventHandler(this, new vxXj<T>(item));
			}
		}

		/// <summary>
		/// Relies on the inner collection's ToString; the null-conditional yields an empty
		/// insertion if items is null.
		/// </summary>
		public override String ToString()
		{
			return "DefaultObservableCollection[" + items?.ToString() + "]";
		}
	}
}
