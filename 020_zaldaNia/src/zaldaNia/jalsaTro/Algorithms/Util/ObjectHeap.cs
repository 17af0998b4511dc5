using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// A binary min-heap of items whose priorities are objects ordered by a comparer; its entries
	/// (<see cref="ObjectHeapNode"/>) stay valid handles while the item is held, so that its priority
	/// can be changed or the item removed. Written from its caller, <see cref="ObjectNodePriorityQueue"/>.
	/// </summary>
	public sealed class ObjectHeap : PriorityHeap<ObjectHeapNode, object>
	{
		public ObjectHeap(int capacity, IComparer comparer) : base(capacity, Comparer<object>.Create(comparer.Compare))
		{
		}

		public ObjectHeapNode Add(object data, object priority)
		{
			return Add(new ObjectHeapNode(priority, data));
		}
	}

	/// <summary>An entry of an <see cref="ObjectHeap"/>: an item with its priority.</summary>
	public sealed class ObjectHeapNode : PriorityHeapNode<object>
	{
		internal ObjectHeapNode(object priority, object data) : base(priority, data)
		{
		}
	}
}
