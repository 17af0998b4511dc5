using System;

using YGraph = zaldaNia.Algorithms.Graph;

namespace qAP9
{
	/// <summary>
	/// Priority queue for nodes with integer priorities. Each priority value
	/// has its own bucket, and the queue keeps track of the minimal node.
	/// </summary>
    internal class IqnJ : lqnD
	{
		internal class NodeEntry
		{
			internal HhGx bucketCell;
			internal HhGx memberCell;
			internal bool contained;

			internal NodeEntry(rAp6 node, qqOh scratch)
			{
				bucketCell = null;
				memberCell = null;
				memberCell = scratch.XqOG((object) node);
				bucketCell = scratch.XqOG((object) node);
				scratch.WqOM(memberCell);
				scratch.WqOM(bucketCell);
				scratch.Clear();
			}
		}

		private NqCc values;
		private bool ownsValues;
		private qqOh[] buckets;
		private qqOh members;
		private NodeEntry[] entries;
		private rAp6 minNode;
		private int minValue;
		private YGraph graph;

        /// <summary>
		/// The priority queue receives its contents from the specified
		/// Graph.<br></br>
		/// The map that holds the values is created internally.
		/// </summary>
		/// <param name="graph">the graph the priority queue gets its contents from</param>
		/// <param name="maxValue">the largest value that may be used</param>
		public IqnJ(YGraph graph, int maxValue)
		{
			values = null;
			buckets = null;
			members = null;
			entries = null;
			minNode = null;
			NqCc map = graph.IjbT();
			Initialize(graph, map, maxValue);
			ownsValues = true;
		}

        /// <summary>
		/// The priority queue receives its contents from the specified
		/// Graph and every node is inserted with the value the specified
		/// provider gives for it.<br></br>
		/// </summary>
		/// <param name="graph">the graph the priority queue gets its contents from</param>
		/// <param name="valueProvider">
		/// the provider that gives the initial integer value of the keys (the
		/// nodes)
		/// </param>
		public IqnJ(YGraph graph, IDataProvider valueProvider)
		{
			values = null;
			buckets = null;
			members = null;
			entries = null;
			minNode = null;
			values = graph.IjbT();
			int maxValue = 0;
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				maxValue = System.Math.Max(valueProvider.GetInt(nodes.qjnJ), maxValue);
				nodes.fj57();
			}
			Initialize(graph, values, maxValue);
			gqJh cursor = this.graph.Vjbm();
			while (cursor.vj5N())
			{
				BjnI(cursor.qjnJ, valueProvider.GetInt(cursor.qjnJ));
				cursor.fj57();
			}
			ownsValues = true;
		}

        /// <summary>
		/// The priority queue receives its contents from the specified
		/// Graph and stores the values in the specified map.
		/// </summary>
		/// <param name="graph">The graph</param>
		/// <param name="map">The node map</param>
		/// <param name="maxValue">The largest value that may be used</param>
		public IqnJ(YGraph graph, NqCc map, int maxValue)
		{
			values = null;
			buckets = null;
			members = null;
			entries = null;
			minNode = null;
			Initialize(graph, map, maxValue);
			ownsValues = false;
		}

        /// <summary>
		/// Shares code with the public constructors, in particular
		/// initializing the entries array.
		/// </summary>
        private void Initialize(YGraph graph, NqCc map, int maxValue)
		{
			this.graph = graph;
			values = map;
			buckets = new qqOh[maxValue + 1];
			minNode = null;
			members = new qqOh();
			entries = new NodeEntry[this.graph.yAmf()];
			int index = 0;
			qqOh scratch = new qqOh();
			gqJh cursor = this.graph.Vjbm();
			while (cursor.vj5N())
			{
				entries[index] = new NodeEntry(cursor.qjnJ, scratch);
				index++;
				cursor.fj57();
			}
		}

		/// <summary>
		/// Clears this priority queue completely.
		/// </summary>
        public virtual void ljnD()
		{
			WVYw cursor = members.Cursor();
			while (cursor.vj5N())
			{
				rAp6 node = (rAp6) cursor.sj55;
				buckets[values.GetInt((object) node)].Clear();
				entries[node.mApJ()].contained = false;
				cursor.fj57();
			}
			members.Clear();
			minNode = null;
		}

		/// <summary>
		/// Answers if this priority queue contains at least one object or not.
		/// </summary>
		/// <returns>true if and only if the priority queue contains no object</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool dr()
		{
			return members.Count == 0;
		}

		/// <summary>
		/// Answers if the corresponding node is contained in the queue or not.
		/// </summary>
		/// <param name="node">the node to question containment</param>
		/// <returns>true if the node <code>node</code> is contained</returns>
        public virtual bool vjn8(rAp6 node)
		{
			return entries[node.mApJ()].contained;
		}

		/// <summary>
		/// Adds the specified node to the priority queue, so that a subsequent
		/// invocation of min() will return the node with minimal value and
		/// the specified node will be a candidate for it.
		/// </summary>
		/// <param name="node">the node to add</param>
		/// <param name="value">the value of the specified node</param>
        public virtual void BjnI(rAp6 node, int value)
		{
			int index = node.mApJ();
			values.SetInt((object) node, (object) value);
			entries[index].contained = true;
			GetBucket(value).MqOP((object) entries[index].bucketCell);
			members.MqOP((object) entries[index].memberCell);
			if (minNode == null || value < minValue)
			{
				minNode = node;
				minValue = value;
			}
		}

		/// <summary>
		/// Removes the specified node from this priority queue, so that no
		/// subsequent invocation of min() will return the specified node.
		/// </summary>
		/// <param name="node">node to remove</param>
        public virtual void a(rAp6 node)
		{
			int index = node.mApJ();
			entries[index].contained = false;
			buckets[values.GetInt((object) node)].WqOM(entries[index].bucketCell);
			members.WqOM(entries[index].memberCell);
			// Search for new minimal node
			if (members.Count > 0)
			{
				while (minValue < buckets.Length && (buckets[minValue] == null || buckets[minValue].Count <= 0))
				{
					minValue++;
				}
				minNode = (rAp6) buckets[minValue].HqOL;
				if (!entries[minNode.mApJ()].contained)
				{
					throw new System.Exception("Consistency check failed: Tried to make " + minNode?.ToString() + " with " + minValue + " to new minimal node which is not part of the actual list !");
				}
			}
			else
			{
				minNode = null;
			}
		}

		/// <summary>
		/// Returns the node whose value is minimal. This node will not be
		/// removed from the priority queue.
		/// </summary>
		/// <returns>the node with the minimal value on this priority queue</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual rAp6 du()
		{
			return minNode;
		}

		/// <summary>
		/// Sets the value of the specified node to the specified value.<br></br>
		/// If the new value is lower than the minimal one before, the specified
		/// node will be the new minimal node.
		/// </summary>
		/// <param name="node">node whose value will be set</param>
		/// <param name="value">new value.</param>
        public virtual void Yjnf(rAp6 node, int value)
		{
			qqOh bucket = buckets[values.GetInt((object) node)];
			HhGx cell = entries[node.mApJ()].bucketCell;
			bucket.WqOM(cell);
			GetBucket(value).MqOP(cell);
			values.SetInt((object) node, (object) value);
			if (value < minValue)
			{
				minNode = node;
				minValue = value;
			}
		}

		/// <summary>
		/// Increases the value of the specified node. If the specified node
		/// was the minimal node, the next non-empty bucket is searched for the
		/// new minimal node.
		/// </summary>
		/// <param name="node">node whose value will be increased</param>
		/// <param name="value">new (higher) value of the node</param>
        public virtual void a(rAp6 node, int value)
		{
			int bucketIndex = values.GetInt((object) node);
			qqOh bucket = buckets[bucketIndex];
			HhGx cell = entries[node.mApJ()].bucketCell;
			bucket.WqOM(cell);
			GetBucket(value).MqOP(cell);
			values.SetInt((object) node, (object) value);
			if ((object) node == (object) minNode)
			{
				while (bucket == null || bucket.kqOp())
				{
					bucket = buckets[bucketIndex = bucketIndex + 1];
				}
				minNode = (rAp6) bucket.HqOL;
				minValue = bucketIndex;
			}
		}

		/// <summary>
		/// Lowers the value of the specified node if the new value is lower
		/// than the current one.
		/// </summary>
		/// <param name="node">node whose value will decrease</param>
		/// <param name="value">new value of the node</param>
        public virtual void b(rAp6 node, int value)
		{
			int current = BjnZ(node);
			if (value < current)
			{
				Yjnf(node, value);
			}
		}

		/// <summary>
		/// Removes the node with the lowest value from the priority queue
		/// and returns it.
		/// </summary>
		/// <returns>the node with the lowest value</returns>
        public virtual rAp6 ojnw()
		{
			rAp6 node = minNode;
			a(node);
			return node;
		}

		/// <summary>
		/// Returns the value of a specified node.
		/// </summary>
		/// <param name="node">
		/// node
		/// </param>
		/// <returns>the value of the specified node</returns>
        public virtual int BjnZ(rAp6 node)
		{
			return values.GetInt((object) node);
		}

		/// <summary>
		/// Releases the value map if this queue created it.
		/// </summary>
        public virtual void fjny()
		{
			if (ownsValues)
			{
				graph.Djb6(values);
			}
		}

		/* Get the bucket for a value, creating it if needed
		*/
		protected virtual qqOh GetBucket(int value)
		{
			if (buckets[value] == null)
			{
				buckets[value] = new qqOh();
			}
			return buckets[value];
		}
	}
}
