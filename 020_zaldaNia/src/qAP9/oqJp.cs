namespace qAP9
{
	using System;
	using System.Collections.Generic;
	using Graph = zaldaNia.Algorithms.Graph;
	using Edge = zaldaNia.Algorithms.Edge;
	/// <summary>
	/// 	<para>
	/// Enumerates the shortest paths between two nodes of a graph in order of increasing cost.</para>
	/// </summary>
	/// <remarks>
	/// 	<para>
	/// A shortest path tree towards the target node is computed first. Every other edge is a sidetrack whose cost is the
	/// additional cost of leaving the tree. The sidetracks of each node are kept in persistent heaps that share the heaps
	/// of the node's tree successors, and further paths are taken from a priority queue over these heaps.</para>
	/// </remarks>
	internal class oqJp
	{
		private oqJp.HeapNode[] heaps;
		private rAp6[] nodes;
		private XqXT sidetrackCosts;
		private XqXT isSidetrack;
		/// <summary>
		/// 	<para>
		/// Computes the shortest paths from the source node to the target node.</para>
		/// </summary>
		/// <param name="graph">The graph in which the paths are searched.</param>
		/// <param name="costs">The cost of each edge.</param>
		/// <param name="fromNode">The source node.</param>
		/// <param name="toNode">The target node.</param>
		/// <param name="maxSize">The maximum number of paths to compute.</param>
		/// <returns>
		/// A list with one edge list per path, in order of increasing cost.
		/// </returns>
		public virtual qqOh a(Graph graph, IDataProvider costs, rAp6 fromNode, rAp6 toNode, int maxSize)
		{
			qqOh path = new qqOh();
			path.LqOu(new PathCursor(this, graph, costs, fromNode, toNode, maxSize, maxSize));
			return path;
		}
		/// <summary>
		/// 	<para>
		/// Returns a cursor that computes the shortest paths from the source node to the target node on demand.</para>
		/// </summary>
		/// <param name="graph">The graph in which the paths are searched.</param>
		/// <param name="costs">The cost of each edge.</param>
		/// <param name="fromNode">The source node.</param>
		/// <param name="toNode">The target node.</param>
		/// <param name="maxSize">The maximum number of paths the cursor delivers.</param>
		/// <returns>
		/// A cursor whose elements are edge lists of the paths, in order of increasing cost.
		/// </returns>
		public virtual WVYw b(Graph graph, IDataProvider costs, rAp6 fromNode, rAp6 toNode, int maxSize)
		{
			return new PathCursor(this, graph, costs, fromNode, toNode, 31, maxSize);
		}
		/// <summary>
		/// Builds the sidetrack heap of a node and inserts it into the heap of its successor in the shortest path tree.
		/// </summary>
		internal virtual void BuildHeap(int node, int treeParent)
		{
			HeapNode parentHeap = treeParent != - 1 ? heaps[treeParent] : null;
			int count = 0;
			Edge minEdge = null;
			for (Edge edge = nodes[node].GApt; edge != null; edge = edge.gAyd)
			{
				bool sidetrack = isSidetrack.GetBool(edge);
				double cost = sidetrackCosts.GetDouble(edge);
				if (sidetrack)
				{
					if (minEdge == null)
					{
						minEdge = edge;
					}
					else
					{
						if (cost < sidetrackCosts.GetDouble(minEdge))
						{
							minEdge = edge;
						}
						count++;
					}
				}
			}
			if (minEdge == null)
			{
				heaps[node] = parentHeap;
				return;
			}
			heaps[node] = new HeapNode();
			heaps[node].MinEdge = minEdge;
			heaps[node].SideEdgeCount = count;
			heaps[node].NodeIndex = node;
			if (count > 0)
			{
				Edge[] others = new Edge[count];
				int index = 0;
				for (Edge edge = nodes[node].GApt; edge != null; edge = edge.gAyd)
				{
					if (isSidetrack.GetBool(edge) && (object)edge != (object)minEdge)
					{
						others[index++] = edge;
					}
				}
				FqCT heap = new FqCT();
				for (int i = 0; i < others.Length; i++)
				{
					Edge other = others[i];
					heap.a(sidetrackCosts.GetDouble(other), other);
				}
				heaps[node].SideEdges = heap;
			}
			else
			{
				heaps[node].SideEdges = null;
			}
			heaps[node] = Insert(parentHeap, heaps[node]);
		}
		/// <summary>
		/// Appends the edges of the shortest path tree that lead from one node to another.
		/// </summary>
		internal virtual void AppendTreePath(rAp6 from, rAp6 to, IDataProvider treeEdges, Phhn path)
		{
			rAp6 s = from;
			while (true)
			{
				if ((object)s == (object)to)
				{
					break;
				}
				Edge edge = (Edge)treeEdges.Get(s);
				path.Add(edge);
				s = edge.Target;
			}
		}
		/// <summary>
		/// Inserts a node into a heap without changing the given heap; returns the root of the new heap.
		/// </summary>
		internal virtual HeapNode Insert(HeapNode heap, HeapNode node)
		{
			if (heap == null)
			{
				node.Left = node.Right = null;
				node.Size = 0;
				return node;
			}
			HeapNode copy = (HeapNode)heap.Clone();
			copy.Size++;
			bool toLeft;
			if (copy.Left == null)
			{
				toLeft = true;
			}
			else if (copy.Right == null)
			{
				toLeft = false;
			}
			else
			{
				toLeft = copy.Right.Size > copy.Left.Size;
			}
			if (sidetrackCosts.GetDouble(copy.MinEdge) > sidetrackCosts.GetDouble(node.MinEdge))
			{
				node.Left = copy.Left;
				node.Right = copy.Right;
				node.Size = copy.Size;
				if (toLeft)
				{
					node.Left = Insert(node.Left, copy);
				}
				else
				{
					node.Right = Insert(node.Right, copy);
				}
				return node;
			}
			if (toLeft)
			{
				copy.Left = Insert(copy.Left, node);
			}
			else
			{
				copy.Right = Insert(copy.Right, node);
			}
			return copy;
		}
		public oqJp()
		{
		}
		internal class PathCursor : WVYw
		{
			internal Graph graph;
			internal IDataProvider costs;
			internal rAp6 source;
			internal rAp6 target;
			internal int pathCapacity;
			internal int maxPaths;
			internal int pathCount;
			internal PathEntry current;
			internal NqCc treeEdges;
			internal NqCc distances;
			internal FqCT candidates;
			internal PathEntry[] visited;
			internal int visitedCount;
			internal Phhn currentPath;
			private readonly oqJp outer;
			internal PathCursor(oqJp outer, Graph graph, IDataProvider costs, rAp6 source, rAp6 target, int pathCapacity, int maxPaths) : base()
			{
				this.outer = outer;
				this.graph = graph;
				this.costs = costs;
				this.source = source;
				this.target = target;
				this.pathCapacity = pathCapacity;
				this.maxPaths = maxPaths;
				Initialize();
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual bool vj5N()
			{
				return currentPath != null;
			}
			public virtual void fj57()
			{
				ComputeNext();
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual object Mj5x()
			{
				return currentPath;
			}
			internal virtual void Initialize()
			{
				currentPath = null;
				this.treeEdges = uhOT.WhOe(new Edge[this.graph.qAm8()]);
				this.distances = uhOT.JhOv(new double[this.graph.qAm8()]);
				for (fqJR step = this.graph.Cjbp(); step.vj5N(); step.fj57())
				{
					this.graph.ReverseEdge(step.SjnK);
				}
				JhYG.xhYm(graph, target, true, costs, distances, treeEdges);
				for (fqJR step = this.graph.Cjbp(); step.vj5N(); step.fj57())
				{
					this.graph.ReverseEdge(step.SjnK);
				}
				Phhn result = new Phhn();
				if (treeEdges.Get(source) == null && (object)source != (object)target)
				{
					return;
				}
				this.outer.AppendTreePath(source, target, (IDataProvider)treeEdges, result);
				currentPath = result;
				if (pathCapacity > 1)
				{
					this.outer.nodes = this.graph.DAmL();
					this.outer.heaps = new HeapNode[this.graph.qAm8()];
					this.outer.sidetrackCosts = uhOT.hhOb(new double[this.graph.E]);
					this.outer.isSidetrack = uhOT.BhOM(new bool[this.graph.E]);
					for (gqJh it = this.graph.Vjbm(); it.vj5N(); it.fj57())
					{
						rAp6 n = it.qjnJ;
						Edge treeEdge = (Edge)this.treeEdges.Get(n);
						for (Edge e = n.GApt; e != null; e = e.gAyd)
						{
							if ((object)e == (object)treeEdge)
							{
								continue;
							}
							if (this.distances.GetDouble(e.Target) < double.MaxValue)
							{
								double w = this.costs.GetDouble(e) - (this.distances.GetDouble(n) - this.distances.GetDouble(e.Target));
								this.outer.sidetrackCosts.SetDouble(e, w);
								this.outer.isSidetrack.SetBool(e, true);
							}
						}
					}
					FixedCapacityStack queue = new FixedCapacityStack(this.graph.qAm8());
					queue.Push(target);
					while (!queue.IsEmpty())
					{
						rAp6 n = (rAp6)queue.Pop();
						Edge treeEdge = (Edge)this.treeEdges.Get(n);
						this.outer.BuildHeap(n.mApJ(), treeEdge == null ? - 1 : treeEdge.Target.mApJ());
						for (Edge e = n.CApn; e != null; e = e.cAyg)
						{
							rAp6 child = e.Source;
							if (this.treeEdges.Get(child) == (object)e)
							{
								queue.Push(child);
							}
						}
					}
					if (this.outer.heaps[source.mApJ()] != null)
					{
						visited = new PathEntry[pathCapacity + 1];
						visitedCount = 0;
						current = new PathEntry();
						current.Cost = this.outer.sidetrackCosts.GetDouble(this.outer.heaps[source.mApJ()].MinEdge);
						current.Position = - 1;
						current.Heap = this.outer.heaps[source.mApJ()];
						current.Parent = null;
						candidates = new FqCT();
						candidates.a(current.Cost, current.Clone());
					}
				}
				this.pathCount++;
			}
			internal virtual void ComputeNext()
			{
				currentPath = null;
				if (candidates == null || candidates.e())
				{
					return;
				}
				if (++pathCount > maxPaths)
				{
					return;
				}
				PathEntry entry = (PathEntry)candidates.a().d();
				Phhn sidetracks = new Phhn();
				Edge edge = entry.Position != - 1 ? (Edge)entry.Heap.SideEdges.d(entry.Position).d() : entry.Heap.MinEdge;
				sidetracks.zqOU(edge);
				PathEntry child = entry;
				PathEntry parent;
				while ((parent = child.Parent) != null)
				{
					bool heapStep;
					if (parent.Position == - 1 && (child.Position == 0 || child.Heap == parent.Heap.Left || child.Heap == parent.Heap.Right))
					{
						heapStep = true;
					}
					else
					{
						heapStep = parent.Position >= 0 && child.Position != - 1;
					}
					if (!heapStep)
					{
						edge = parent.Position != - 1 ? (Edge)parent.Heap.SideEdges.d(parent.Position).d() : parent.Heap.MinEdge;
						sidetracks.zqOU(edge);
					}
					child = parent;
				}
				Phhn path = new Phhn();
				rAp6 n = source;
				for (fqJR it = sidetracks.thhs(); it.vj5N(); it.fj57())
				{
					Edge sidetrack = it.SjnK;
					outer.AppendTreePath(n, sidetrack.Source, (IDataProvider)treeEdges, path);
					n = sidetrack.Target;
					path.Add(sidetrack);
				}
				outer.AppendTreePath(n, target, (IDataProvider)treeEdges, path);
				currentPath = path;
				if (visited.Length <= visitedCount)
				{
					PathEntry[] grown = new PathEntry[visited.Length + Math.Min(visited.Length, 1024)];
					Array.Copy(visited, 0, grown, 0, visited.Length);
					visited = grown;
				}
				visited[visitedCount++] = current.Parent = (PathEntry)candidates.b().d();
				int position = current.Parent.Position;
				HeapNode heap = current.Parent.Heap;
				double ds = current.Parent.Cost;
				if (position == - 1)
				{
					edge = heap.MinEdge;
					current.Position = - 1;
					if (heap.Left != null)
					{
						current.Heap = heap.Left;
						current.Cost = ds + outer.sidetrackCosts.GetDouble(current.Heap.MinEdge) - outer.sidetrackCosts.GetDouble(edge);
						candidates.a(current.Cost, current.Clone());
					}
					if (heap.Right != null)
					{
						current.Heap = heap.Right;
						current.Cost = ds + outer.sidetrackCosts.GetDouble(current.Heap.MinEdge) - outer.sidetrackCosts.GetDouble(edge);
						candidates.a(current.Cost, current.Clone());
					}
					if (heap.SideEdgeCount > 0)
					{
						current.Position = 0;
						current.Heap = heap;
						current.Cost = ds + outer.sidetrackCosts.GetDouble(current.Heap.SideEdges.d(0).d()) - outer.sidetrackCosts.GetDouble(edge);
						candidates.a(current.Cost, current.Clone());
					}
				}
				else
				{
					edge = (Edge)heap.SideEdges.d(position).d();
					current.Heap = heap;
					int k = 2 * position + 1;
					if (heap.SideEdgeCount > k)
					{
						current.Position = k;
						current.Cost = ds + outer.sidetrackCosts.GetDouble(current.Heap.SideEdges.d(k).d()) - outer.sidetrackCosts.GetDouble(edge);
						candidates.a(current.Cost, current.Clone());
						if (heap.SideEdgeCount > ++k)
						{
							current.Position = k;
							current.Cost = ds + outer.sidetrackCosts.GetDouble(current.Heap.SideEdges.d(k).d()) - outer.sidetrackCosts.GetDouble(edge);
							candidates.a(current.Cost, current.Clone());
						}
					}
				}
				HeapNode targetHeap = outer.heaps[edge.Target.mApJ()];
				if (targetHeap != null)
				{
					current.Position = - 1;
					current.Heap = targetHeap;
					current.Cost = ds + outer.sidetrackCosts.GetDouble(current.Heap.MinEdge);
					candidates.a(current.Cost, current.Clone());
				}
			}
			public virtual void pj5k()
			{
				throw new System.NotSupportedException("prev() not supported");
			}
			public virtual void nj5c()
			{
				throw new System.NotSupportedException("toFirst() not supported");
			}
			public virtual void wj5d()
			{
				throw new System.NotSupportedException("toLast() not supported");
			}
			[System.Runtime.CompilerServices.SpecialName]
			public virtual int Qjek()
			{
				throw new System.NotSupportedException("size() not supported");
			}
			private sealed class CostComparer : System.Collections.Generic.IComparer<object>
			{
				public CostComparer() : base()
				{
				}
				public int Compare(object first, object second)
				{
					return aA0I.uA6H(((PathEntry)first).Cost, ((PathEntry)second).Cost);
				}
			}
		}
		/// <summary>
		/// Node of a persistent heap of sidetrack edges.
		/// </summary>
		internal class HeapNode : System.ICloneable
		{
			internal oqJp.HeapNode Left;
			internal oqJp.HeapNode Right;
			internal int Size;
			internal Edge MinEdge;
			internal FqCT SideEdges;
			internal int SideEdgeCount;
			internal int NodeIndex;
			public virtual object Clone()
			{
				return MemberwiseClone();
			}
			public HeapNode() : base()
			{
			}
		}
		internal class PathEntry : System.ICloneable
		{
			internal oqJp.HeapNode Heap;
			internal int Position;
			internal oqJp.PathEntry Parent;
			internal double Cost;
			public virtual object Clone()
			{
				return MemberwiseClone();
			}
			public PathEntry() : base()
			{
			}
		}
	}
}
