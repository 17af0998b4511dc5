using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// The items of a <see cref="NodeValuePriorityQueue"/> kept in the order of a comparer (a sorted
	/// set: the comparer must tell distinct items apart), written from that queue's calls: an item is
	/// taken out before its value changes and put back after.
	/// </summary>
	public sealed class ValueHeap
	{
		private readonly SortedSet<object> items;

		public ValueHeap(IComparer comparer)
		{
			items = new SortedSet<object>(Comparer<object>.Create(comparer.Compare));
		}

		public void Add(object item)
		{
			items.Add(item);
		}

		public void Remove(object item)
		{
			items.Remove(item);
		}

		public bool Contains(object item)
		{
			return items.Contains(item);
		}

		/// <summary>The least item.</summary>
		public object Min()
		{
			return items.Min;
		}

		public bool IsEmpty()
		{
			return items.Count == 0;
		}

		public void Clear()
		{
			items.Clear();
		}
	}
}
