using System.Collections.Generic;

namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// A binary min-heap of items with double priorities, whose entries (<see cref="DoubleHeapNode"/>) stay
	/// valid handles while the item is held, so that its priority can be changed or the item removed.
	/// Written from its caller, <see cref="DoubleNodePriorityQueue"/>.
	/// </summary>
	public sealed class DoubleHeap
	{
		private readonly List<DoubleHeapNode> entries;

		public DoubleHeap(int capacity)
		{
			entries = new List<DoubleHeapNode>(capacity);
		}

		public DoubleHeapNode Add(double priority, object data)
		{
			DoubleHeapNode node = new DoubleHeapNode(priority, data);
			node.position = entries.Count;
			entries.Add(node);
			Up(node.position);
			return node;
		}

		public DoubleHeapNode PeekMin()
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
			foreach (DoubleHeapNode node in entries)
			{
				node.position = -1;
			}
			entries.Clear();
		}

		public void Remove(DoubleHeapNode node)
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

		public void DecreaseKey(DoubleHeapNode node, double priority)
		{
			node.Priority = priority;
			Up(node.position);
		}

		public void IncreaseKey(DoubleHeapNode node, double priority)
		{
			node.Priority = priority;
			Down(node.position);
		}

		public void ChangeKey(DoubleHeapNode node, double priority)
		{
			node.Priority = priority;
			Up(node.position);
			Down(node.position);
		}

		private void Up(int i)
		{
			while (i > 0)
			{
				int parent = (i - 1) / 2;
				if (entries[parent].Priority <= entries[i].Priority)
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
				if (left < entries.Count && entries[left].Priority < entries[smallest].Priority)
				{
					smallest = left;
				}
				if (right < entries.Count && entries[right].Priority < entries[smallest].Priority)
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
			DoubleHeapNode a = entries[i];
			DoubleHeapNode b = entries[j];
			entries[i] = b;
			entries[j] = a;
			b.position = i;
			a.position = j;
		}
	}

	/// <summary>An entry of a <see cref="DoubleHeap"/>: an item with its priority.</summary>
	public sealed class DoubleHeapNode
	{
		internal int position;

		internal DoubleHeapNode(double priority, object data)
		{
			Priority = priority;
			Data = data;
		}

		public double Priority { get; internal set; }

		public object Data { get; }
	}
}
