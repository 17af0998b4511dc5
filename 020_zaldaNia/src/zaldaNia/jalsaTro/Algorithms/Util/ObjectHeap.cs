using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// A binary min-heap of items whose priorities are objects ordered by a comparer; its entries
	/// (<see cref="ObjectHeapNode"/>) stay valid handles while the item is held, so that its priority
	/// can be changed or the item removed. Written from its caller, <see cref="ObjectNodePriorityQueue"/>,
	/// as <see cref="DoubleHeap"/> is for double priorities.
	/// </summary>
	public sealed class ObjectHeap
	{
		private readonly List<ObjectHeapNode> entries;
		private readonly IComparer comparer;

		public ObjectHeap(int capacity, IComparer comparer)
		{
			entries = new List<ObjectHeapNode>(capacity);
			this.comparer = comparer;
		}

		public ObjectHeapNode Add(object data, object priority)
		{
			ObjectHeapNode node = new ObjectHeapNode(priority, data);
			node.position = entries.Count;
			entries.Add(node);
			Up(node.position);
			return node;
		}

		public ObjectHeapNode PeekMin()
		{
			return entries[0];
		}

		public bool IsEmpty()
		{
			return entries.Count == 0;
		}

		public int Size()
		{
			return entries.Count;
		}

		public void Clear()
		{
			foreach (ObjectHeapNode node in entries)
			{
				node.position = -1;
			}
			entries.Clear();
		}

		public void Remove(ObjectHeapNode node)
		{
			int i = node.position;
			int last = entries.Count - 1;
			Swap(i, last);
			entries.RemoveAt(last);
			node.position = -1;
			if (i < entries.Count)
			{
				Down(i);
				Up(i);
			}
		}

		public void DecreaseKey(ObjectHeapNode node, object priority)
		{
			node.Priority = priority;
			Up(node.position);
		}

		public void IncreaseKey(ObjectHeapNode node, object priority)
		{
			node.Priority = priority;
			Down(node.position);
		}

		public void ChangeKey(ObjectHeapNode node, object priority)
		{
			node.Priority = priority;
			Up(node.position);
			Down(node.position);
		}

		private bool Less(int i, int j)
		{
			return comparer.Compare(entries[i].Priority, entries[j].Priority) < 0;
		}

		private void Up(int i)
		{
			while (i > 0)
			{
				int parent = (i - 1) / 2;
				if (!Less(i, parent))
				{
					return;
				}
				Swap(i, parent);
				i = parent;
			}
		}

		private void Down(int i)
		{
			while (true)
			{
				int smallest = i;
				int left = 2 * i + 1;
				int right = left + 1;
				if (left < entries.Count && Less(left, smallest))
				{
					smallest = left;
				}
				if (right < entries.Count && Less(right, smallest))
				{
					smallest = right;
				}
				if (smallest == i)
				{
					return;
				}
				Swap(i, smallest);
				i = smallest;
			}
		}

		private void Swap(int i, int j)
		{
			ObjectHeapNode a = entries[i];
			ObjectHeapNode b = entries[j];
			entries[i] = b;
			entries[j] = a;
			b.position = i;
			a.position = j;
		}
	}

	/// <summary>An entry of an <see cref="ObjectHeap"/>: an item with its priority.</summary>
	public sealed class ObjectHeapNode
	{
		internal int position;

		internal ObjectHeapNode(object priority, object data)
		{
			Priority = priority;
			Data = data;
		}

		public object Priority { get; internal set; }

		public object Data { get; }
	}
}
