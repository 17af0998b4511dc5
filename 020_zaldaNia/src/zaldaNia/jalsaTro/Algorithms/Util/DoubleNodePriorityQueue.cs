namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// Priority queue implementation that handles double priorities
	/// and can remember for each node in the queue its current position in the queue.
	/// </summary>
	public class DoubleNodePriorityQueue : IDoublePriorityQueue
	{
		private DoubleHeap heap;
		private DoubleHeapNode[] heapNodes;
		public DoubleNodePriorityQueue(Graph graph)
		{
			// Sized for the current node count; heapNodes grows when a node with a higher index is
			// added.
			this.heap = new DoubleHeap(graph.NodeCount);
			this.heapNodes = new DoubleHeapNode[graph.NodeCount];
		}

		/// <summary>
		/// Adds the given node with specified priority to the queue.
		/// </summary>
		/// <param name="v"> the item to be added to this queue </param>
		/// <param name="value"> the added node's priority </param>
		public virtual void Add(Node v, double value)
		{
			DoubleHeapNode heapNode = this.heap.Add(value, v);
			if (v.Index < this.heapNodes.Length)
			{
				this.heapNodes[v.Index] = heapNode;
				return;
			}
			// At least doubles, so repeated adds of growing indices cost amortised constant time.
			// Example: a length of 4 with index 10 gives a new length of max(8, 11) = 11.
			DoubleHeapNode[] grown = new DoubleHeapNode[System.Math.Max(2 * this.heapNodes.Length, v.Index + 1)];
			System.Array.Copy(this.heapNodes, 0, grown, 0, this.heapNodes.Length);
			this.heapNodes = grown;
			this.heapNodes[v.Index] = heapNode;
		}

		/// <summary>
		/// Lowers the priority value of the given node.
		/// </summary>
		/// <param name="v"> the node whose priority should be updated </param>
		/// <param name="priority"> the node's new priority </param>
		public virtual void DecreasePriority(Node v, double priority)
		{
			DoubleHeapNode heapNode = this.heapNodes[v.Index];
			this.heap.DecreaseKey(heapNode, priority);
		}

		/// <summary>
		/// Raises the priority value of the given node.
		/// </summary>
		/// <param name="v"> the node whose priority should be updated </param>
		/// <param name="priority"> the node's new priority </param>
		public virtual void IncreasePriority(Node v, double priority)
		{
			DoubleHeapNode heapNode = this.heapNodes[v.Index];
			this.heap.IncreaseKey(heapNode, priority);
		}

		/// <summary>
		/// Update the currently set priority of the given node either using
		/// an decreasing or increasing priority update.
		/// </summary>
		/// <param name="v"> the node whose priority should be updated </param>
		/// <param name="p"> the node's new priority </param>
		public virtual void SetPriority(Node v, double p)
		{
			this.heap.ChangeKey(this.heapNodes[v.Index], p);
		}

		/// <summary>
		/// Removes the item at the head of this queue.
		/// </summary>
		/// <returns>  The item at the head of this queue. </returns>
		public virtual Node RemoveMin()
		{
			DoubleHeapNode heapNode = this.heap.PeekMin();
			this.heap.Remove(heapNode);
			Node node = (Node) heapNode.Data;
			// A cleared slot is how Contains reports that a node is no longer queued.
			this.heapNodes[node.Index] = null;
			return node;
		}

		/// <summary>
		/// The item at the head of this queue without removing it.
		/// </summary>
		public virtual Node Min
		{
			get
			{
				// PeekMin is used on the heap directly, so the queue must not be empty.
				return (Node) this.heap.PeekMin().Data;
			}
		}

		/// <summary>
		/// Returns the priority of the item at the head of this queue.
		/// </summary>
		public virtual double MinPriority
		{
			get
			{
				return this.heap.PeekMin().Priority;
			}
		}

		/// <summary>
		/// Checks whether the given node was added to the queue already, but has not been
		/// removed yet.
		/// </summary>
		public virtual bool Contains(Node v)
		{
			// An index at or beyond the array length means the node was never added, because only
			// Add grows the array.
			return v.Index < this.heapNodes.Length && this.heapNodes[v.Index] != null;
		}

		/// <summary>
		/// Checks whether the queue contains no node anymore.
		/// </summary>
		public virtual bool Empty
		{
			get
			{
				return this.heap.IsEmpty();
			}
		}

		/// <summary>
		/// Returns the number of items in this queue.
		/// </summary>
		public virtual int Size()
		{
			return this.heap.Size();
		}

		/// <summary>
		/// Returns the currently stored priority for the given node.
		/// </summary>
		public virtual double GetPriority(Node v)
		{
			return this.heapNodes[v.Index].Priority;
		}

		/// <summary>
		/// Removes an item from the queue without returning it.
		/// </summary>
		public virtual void Remove(Node v)
		{
			this.heap.Remove(this.heapNodes[v.Index]);
			this.heapNodes[v.Index] = null;
		}

		/// <summary>
		/// Drops all stored items in the queue.
		/// </summary>
		public virtual void Clear()
		{
			// The whole array is cleared, so a queued node that has since left the graph keeps no
			// stale entry.
			System.Array.Clear(this.heapNodes, 0, this.heapNodes.Length);
			this.heap.Clear();
		}

		public virtual void Dispose()
		{
		}
	}
}
