using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// A binary min-heap of items whose priorities are ordered by a comparer; its entries stay valid
	/// handles while the item is held, so that its priority can be changed or the item removed. The
	/// heap of double priorities (<see cref="DoubleHeap"/>) and that of object priorities
	/// (<see cref="ObjectHeap"/>) are this heap over their comparers.
	/// </summary>
	public abstract class PriorityHeap<TNode, TPriority> where TNode : PriorityHeapNode<TPriority>
	{
		private readonly List<TNode> entries;
		private readonly IComparer<TPriority> comparer;

		protected PriorityHeap(int capacity, IComparer<TPriority> comparer)
		{
			entries = new List<TNode>(capacity);
			this.comparer = comparer;
		}

		protected TNode Add(TNode node)
		{
			node.position = entries.Count;
			entries.Add(node);
			Up(node.position);
			return node;
		}

		public TNode PeekMin()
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
			foreach (TNode node in entries)
			{
				node.position = -1;
			}
			entries.Clear();
		}

		public void Remove(TNode node)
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

		public void DecreaseKey(TNode node, TPriority priority)
		{
			node.Priority = priority;
			Up(node.position);
		}

		public void IncreaseKey(TNode node, TPriority priority)
		{
			node.Priority = priority;
			Down(node.position);
		}

		public void ChangeKey(TNode node, TPriority priority)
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
			TNode a = entries[i];
			TNode b = entries[j];
			entries[i] = b;
			entries[j] = a;
			b.position = i;
			a.position = j;
		}
	}

	/// <summary>An entry of a <see cref="PriorityHeap{TNode, TPriority}"/>: an item with its priority.</summary>
	public abstract class PriorityHeapNode<TPriority>
	{
		internal int position;

		protected PriorityHeapNode(TPriority priority, object data)
		{
			Priority = priority;
			Data = data;
		}

		public TPriority Priority { get; internal set; }

		public object Data { get; }
	}
}
