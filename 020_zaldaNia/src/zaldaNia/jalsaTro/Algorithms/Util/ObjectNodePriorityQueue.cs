namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// Priority queue implementation that handles arbitrary priority objects.
	/// </summary>
	public class ObjectNodePriorityQueue : IObjectPriorityQueue
	{
		private ObjectHeap heap;
		private INodeMap heapNodeMap;
		private Graph graph;

		/// <summary>
		/// The default map is an index array that is sized for the current node count, so nodes
		/// added to the graph later are not covered by it.
		/// </summary>
		public ObjectNodePriorityQueue(Graph graph, System.Collections.IComparer c) : this(graph, c, MapFactory.CreateNodeMap(new ObjectHeapNode[graph.N]))
		{
		}

		/// <summary>
		/// The caller supplies a map that must accept every node that will be queued; null marks a
		/// node as not queued.
		/// </summary>
		public ObjectNodePriorityQueue(Graph graph, System.Collections.IComparer c, INodeMap dynamicMap)
		{
			this.graph = graph;
			this.heap = new ObjectHeap(graph.N, c);
			this.heapNodeMap = dynamicMap;
		}

		/// <summary>
		/// Adds the given node with specified priority to the queue.
		/// </summary>
		/// <param name="v"> the item to be added to this queue </param>
		/// <param name="priority"> the added node's priority </param>
		public virtual void Add(Node v, object priority)
		{
			// The arguments are passed in the order (node, priority), which is the reverse of the
			// numeric heaps.
			ObjectHeapNode heapNode = this.heap.Add(v, priority);
			this.heapNodeMap.Set(v, heapNode);
		}

		/// <summary>
		/// Lowers the priority value of the given node.
		/// </summary>
		public virtual void DecreasePriority(Node v, object priority)
		{
			this.heap.DecreaseKey((ObjectHeapNode) this.heapNodeMap.Get(v), priority);
		}

		/// <summary>
		/// Raises the priority value of the given node.
		/// </summary>
		public virtual void IncreasePriority(Node v, object priority)
		{
			this.heap.IncreaseKey((ObjectHeapNode) this.heapNodeMap.Get(v), priority);
		}

		/// <summary>
		/// Update the currently set priority of the given node either using
		/// an decreasing or increasing priority update.
		/// </summary>
		public virtual void SetPriority(Node v, object priority)
		{
			this.heap.ChangeKey((ObjectHeapNode) this.heapNodeMap.Get(v), priority);
		}

		/// <summary>
		/// Removes the item at the head of this queue.
		/// </summary>
		/// <returns>  The item at the head of this queue. </returns>
		public virtual Node RemoveMin()
		{
			ObjectHeapNode heapNode = this.heap.PeekMin();
			this.heap.Remove(heapNode);
			Node node = (Node) heapNode.Data;
			// Storing null in the map is what makes Contains false for this node.
			this.heapNodeMap.Set(node, null);
			return node;
		}

		/// <summary>
		/// The item at the head of this queue without removing it.
		/// </summary>
		public virtual Node Min
		{
			get
			{
				return (Node) this.heap.PeekMin().Data;
			}
		}

		/// <summary>
		/// Returns the priority of the item at the head of this queue.
		/// </summary>
		/// <value>  the priority of the item at the head of the queue. </value>
		public virtual object MinPriority
		{
			get
			{
				return this.heap.PeekMin().Priority;
			}
		}

		/// <summary>
		/// Removes an item from the queue without returning it.
		/// </summary>
		/// <param name="v"> the item to be removed from the queue. </param>
		public virtual void Remove(Node v)
		{
			this.heap.Remove((ObjectHeapNode) this.heapNodeMap.Get(v));
			this.heapNodeMap.Set(v, null);
		}

		/// <summary>
		/// Drops all stored items in the queue.
		/// </summary>
		public virtual void Clear()
		{
			INodeCursor nc = this.graph.CreateNodeCursor();
			while (nc.Ok)
			{
				if (Contains(nc.Node))
				{
					this.heapNodeMap.Set(nc.Node, null);
				}
				nc.Next();
			}
			this.heap.Clear();
		}

		/// <summary>
		/// Checks whether the given node was added to the queue already, but has not been
		/// removed yet.
		/// </summary>
		public virtual bool Contains(Node v)
		{
			return this.heapNodeMap.Get(v) != null;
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
		public virtual object GetPriority(Node v)
		{
			return ((ObjectHeapNode) this.heapNodeMap.Get(v)).Priority;
		}
	}
}
