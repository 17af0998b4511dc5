namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// Bucket based priority queue for nodes with int priorities
	/// between zero and a given maximum value.
	/// </summary>
	public class NodeBucketQueue : IIntPriorityQueue
	{
		/// <summary>
		/// Bucket index equals priority, so every priority must lie in 0..maxSize.
		/// </summary>
		private INodeMap valueMap;
		private bool ownsValueMap;
		private DoublyLinkedList[] buckets;
		private DoublyLinkedList nodeList;
		private NodeBucketQueue.NodeCell[] cells;
		private Node minNode;
		private int minValue;
		private Graph graph;

		public NodeBucketQueue(Graph _graph, int maxSize)
		{
			// A map created here is owned by this queue and is released in Dispose.
			INodeMap map = _graph.CreateNodeMap();
			Init(_graph, map, maxSize);
			this.ownsValueMap = true;
		}

		public NodeBucketQueue(Graph _graph, IDataAccessor _initValues)
		{
			valueMap = _graph.CreateNodeMap();
			// Starts at 0, so the bucket array always has at least one slot, even when the graph
			// is empty.
			int maxValue = 0;
			INodeCursor nc = _graph.CreateNodeCursor();
			while (nc.Ok)
			{
				int value = _initValues.GetInt(nc.Node);
				maxValue = System.Math.Max(value, maxValue);
				nc.Next();
			}
			Init(_graph, valueMap, maxValue);
			// Init has already set the graph field.
			INodeCursor addCursor = graph.CreateNodeCursor();
			while (addCursor.Ok)
			{
				Add(addCursor.Node, _initValues.GetInt(addCursor.Node));
				addCursor.Next();
			}
			this.ownsValueMap = true;
		}

		public NodeBucketQueue(Graph _graph, INodeMap _valueMap, int maxSize)
		{
			Init(_graph, _valueMap, maxSize);
			this.ownsValueMap = false;
		}

		private void Init(Graph _graph, INodeMap _valueMap, int maxSize)
		{
			graph = _graph;
			valueMap = _valueMap;
			// One bucket per priority, from 0 up to and including maxSize; buckets are created
			// only when first used.
			this.buckets = new DoublyLinkedList[maxSize + 1];
			this.minNode = null;
			nodeList = new DoublyLinkedList();
			// Cells are indexed by Node.Index, so node indices must be dense and below the node
			// count taken at this moment.
			this.cells = new NodeBucketQueue.NodeCell[graph.NodeCount];
			int i = 0;
			DoublyLinkedList cellFactory = new DoublyLinkedList();
			INodeCursor nc = graph.CreateNodeCursor();
			while (nc.Ok)
			{
				this.cells[i] = new NodeBucketQueue.NodeCell(nc.Node, cellFactory);
				i++;
				nc.Next();
			}
		}

		/// <summary>
		/// Drops all stored items in the queue.
		/// </summary>
		public virtual void Clear()
		{
			ICursor cursor = nodeList.Cursor();
			while (cursor.Ok)
			{
				Node node = (Node) cursor.Current;
				// Clears every bucket that holds a queued node; buckets are reused on later adds.
				this.buckets[valueMap.GetInt(node)].Clear();
				this.cells[node.Index].contained = false;
				cursor.Next();
			}
			nodeList.Clear();
			this.minNode = null;
		}

		/// <summary>
		/// Checks whether the queue contains no node anymore.
		/// </summary>
		public virtual bool Empty
		{
			get
			{
				return nodeList.Count == 0;
			}
		}

		/// <summary>
		/// Checks whether the given node is part of this queue.
		/// </summary>
		public virtual bool Contains(Node n)
		{
			return this.cells[n.Index].contained;
		}

		/// <summary>
		/// Adds the given node with specified priority to the queue.
		/// </summary>
		public virtual void Add(Node n, int value)
		{
			int index = n.Index;
			valueMap.SetInt(n, value);
			this.cells[index].contained = true;
			DoublyLinkedList bucket = GetOrCreateBucket(value);
			bucket.AddLastCell(this.cells[index].bucketCell);
			nodeList.AddLastCell(this.cells[index].listCell);
			// The queue minimum only moves down on add; when priorities are equal, the node added
			// first stays the minimum.
			if (this.minNode == null || value < minValue)
			{
				this.minNode = n;
				minValue = value;
			}
		}

		/// <summary>
		/// Removes an item from the queue.
		/// </summary>
		public virtual void Remove(Node n)
		{
			int index = n.Index;
			this.cells[index].contained = false;
			DoublyLinkedList bucket = this.buckets[valueMap.GetInt(n)];
			bucket.RemoveCell(this.cells[index].bucketCell);
			nodeList.RemoveCell(this.cells[index].listCell);
			if (nodeList.Count <= 0)
			{
				this.minNode = null;
				return;
			}
			// Scans upward from the old minimum. This is valid because no bucket below minValue is
			// ever filled without minValue also being lowered.
			while (minValue < this.buckets.Length && (this.buckets[minValue] == null || this.buckets[minValue].Count <= 0))
			{
				minValue++;
			}
			this.minNode = (Node) this.buckets[minValue].First;
			if (!this.cells[this.minNode.Index].contained)
			{
				throw new System.Exception("Consistency check failed: Tried to make " + this.minNode + " with " + minValue + " to new minimal node which is not part of the actual list !");
			}
		}

		/// <summary>
		/// The node with the smallest priority in this queue, or null if this queue is empty.
		/// </summary>
		public virtual Node Min
		{
			get
			{
				return this.minNode;
			}
		}

		/// <summary>
		/// Lowers the priority of the given node.
		/// </summary>
		public virtual void DecreasePriority(Node n, int value)
		{
			// The node must already be queued; its cell moves buckets without being re-created.
			DoublyLinkedList bucket = this.buckets[valueMap.GetInt(n)];
			LinkedNode cell = this.cells[n.Index].bucketCell;
			bucket.RemoveCell(cell);
			GetOrCreateBucket(value).AddLastCell(cell);
			valueMap.SetInt(n, value);
			if (value < minValue)
			{
				this.minNode = n;
				minValue = value;
			}
		}

		/// <summary>
		/// Raises the priority of the given node.
		/// </summary>
		public virtual void IncreasePriority(Node n, int value)
		{
			int oldValue = valueMap.GetInt(n);
			DoublyLinkedList bucket = this.buckets[oldValue];
			LinkedNode cell = this.cells[n.Index].bucketCell;
			bucket.RemoveCell(cell);
			GetOrCreateBucket(value).AddLastCell(cell);
			valueMap.SetInt(n, value);
			if (n == this.minNode)
			{
				// The new bucket has already been filled, so the scan stops at the new value if
				// every bucket between is empty.
				while (bucket == null || bucket.Empty)
				{
					bucket = this.buckets[++oldValue];
				}
				this.minNode = (Node) bucket.First;
				minValue = oldValue;
			}
		}

		/// <summary>
		/// Updates the priority of the given node either by decreasing or by increasing it.
		/// </summary>
		public virtual void SetPriority(Node n, int value)
		{
			int oldValue = GetPriority(n);
			if (value < oldValue)
			{
				DecreasePriority(n, value);
			}
			else if (value > oldValue)
			{
				IncreasePriority(n, value);
			}
		}

		/// <summary>
		/// Removes the node with the smallest priority and returns it.
		/// </summary>
		public virtual Node RemoveMin()
		{
			// Calling this on an empty queue passes null to Remove.
			Node min = this.minNode;
			Remove(min);
			return min;
		}

		/// <summary>
		/// Returns the currently stored priority for the given node.
		/// </summary>
		public virtual int GetPriority(Node v)
		{
			return valueMap.GetInt(v);
		}

		/// <summary>
		/// Releases the priority map if it was created by this queue.
		/// </summary>
		public virtual void Dispose()
		{
			if (this.ownsValueMap)
			{
				graph.DisposeNodeMap(valueMap);
			}
		}

		protected virtual DoublyLinkedList GetOrCreateBucket(int value)
		{
			if (this.buckets[value] == null)
			{
				this.buckets[value] = new DoublyLinkedList();
			}
			return this.buckets[value];
		}

		internal class NodeCell
		{
			internal LinkedNode bucketCell;
			internal LinkedNode listCell;
			internal bool contained;

			internal NodeCell(Node node, DoublyLinkedList cellFactory)
			{
				// Each cell is taken from a temporary list and then detached, which leaves it free
				// to be linked into a bucket or into nodeList.
				this.listCell = cellFactory.AddLast(node);
				this.bucketCell = cellFactory.AddLast(node);
				cellFactory.RemoveCell(this.listCell);
				cellFactory.RemoveCell(this.bucketCell);
				cellFactory.Clear();
			}
		}
	}
}
