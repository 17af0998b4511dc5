/*
 * Keeps a set of elements in two structures: a hash set answers membership and turns away
 * duplicates, and a list holds the same elements in the order they were added. The list backs
 * iteration, copying and counting. Every change goes through Add, Remove or Clear, which update
 * both together, so the bulk operations and the iterator agree with the hash set.
 */
using System;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// A set of nodes (or other elements), each held once, iterated in insertion order.
	/// </summary>
	public class NodeSet : ISet
	{
		private readonly List<object> items = new List<object>();
		private readonly HashSet<object> lookup = new HashSet<object>();

		public NodeSet()
		{
		}

		/// <summary>An empty set; the capacity is only a hint.</summary>
		public NodeSet(int capacity)
		{
		}

		/// <summary>A set of the elements of c.</summary>
		public NodeSet(zaldaNia.jalsaTro.Util.ICollection c)
		{
			AddAll(c);
		}

		public bool Add(object o)
		{
			// The hash set is checked first, so a duplicate returns false and never reaches the
			// list.
			if (!lookup.Add(o))
			{
				return false;
			}
			items.Add(o);
			return true;
		}

		public bool AddAll(zaldaNia.jalsaTro.Util.ICollection c)
		{
			bool changed = false;
			for (IIterator it = c.GetIterator(); it.HasNext; )
			{
				// The |= keeps changed true once any element was new, and still adds every
				// element.
				changed |= Add(it.Next());
			}
			return changed;
		}

		public void Clear()
		{
			items.Clear();
			lookup.Clear();
		}

		public bool Contains(object o)
		{
			return lookup.Contains(o);
		}

		public bool ContainsAll(zaldaNia.jalsaTro.Util.ICollection c)
		{
			for (IIterator it = c.GetIterator(); it.HasNext; )
			{
				if (!Contains(it.Next()))
				{
					return false;
				}
			}
			return true;
		}

		public bool Empty
		{
			get { return items.Count == 0; }
		}

		public IIterator GetIterator()
		{
			return new Iterator(this);
		}

		public bool Remove(object o)
		{
			if (!lookup.Remove(o))
			{
				return false;
			}
			// List removal scans from the front, so its cost grows with the set's size.
			items.Remove(o);
			return true;
		}

		public bool RemoveAll(zaldaNia.jalsaTro.Util.ICollection c)
		{
			bool changed = false;
			for (IIterator it = c.GetIterator(); it.HasNext; )
			{
				changed |= Remove(it.Next());
			}
			return changed;
		}

		public bool RetainAll(zaldaNia.jalsaTro.Util.ICollection c)
		{
			int before = items.Count;
			// Loops over a copy because Remove changes the list during the loop. With items a, b,
			// c and c holding only b, a and c are removed and true is returned.
			foreach (object o in items.ToArray())
			{
				if (!c.Contains(o))
				{
					Remove(o);
				}
			}
			return before != items.Count;
		}

		public int Count
		{
			get { return items.Count; }
		}

		public object[] ToArray()
		{
			return items.ToArray();
		}

		public Array ToArray(Array a)
		{
			if (a.Length < items.Count)
			{
				// A new array is made only when a is too short; otherwise the elements are written
				// into a from index 0.
				a = ArrayFactory.AsInsets(a.GetType().GetElementType(), items.Count);
			}
			CopyTo(a, 0);
			return a;
		}

		public void CopyTo(Array array, int index)
		{
			foreach (object o in items)
			{
				array.SetValue(o, index++);
			}
		}

		public void CopyTo(object[] array, int index)
		{
			items.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return this; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		void ICollection<object>.Add(object item)
		{
			Add(item);
		}

		public IEnumerator<object> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private sealed class Iterator : IIterator
		{
			private readonly NodeSet owner;
			private int next;

			internal Iterator(NodeSet owner)
			{
				this.owner = owner;
			}

			public bool HasNext
			{
				get { return next < owner.items.Count; }
			}

			public object Next()
			{
				return owner.items[next++];
			}

			public void Remove()
			{
				// Steps back to the element last returned, so the next call to Next yields the
				// element that moved into its place.
				owner.Remove(owner.items[--next]);
			}
		}
	}
}
