using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// A binary min-heap of items with double priorities, whose entries (<see cref="DoubleHeapNode"/>) stay
	/// valid handles while the item is held, so that its priority can be changed or the item removed.
	/// Written from its caller, <see cref="DoubleNodePriorityQueue"/>.
	/// </summary>
	public sealed class DoubleHeap : PriorityHeap<DoubleHeapNode, double>
	{
		public DoubleHeap(int capacity) : base(capacity, Comparer<double>.Default)
		{
		}

		public DoubleHeapNode Add(double priority, object data)
		{
			return Add(new DoubleHeapNode(priority, data));
		}
	}

	/// <summary>An entry of a <see cref="DoubleHeap"/>: an item with its priority.</summary>
	public sealed class DoubleHeapNode : PriorityHeapNode<double>
	{
		internal DoubleHeapNode(double priority, object data) : base(priority, data)
		{
		}
	}
}
