namespace zaldaNia.jalsaTro.Layout.Organic
{
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Algorithms.Geometry;
	using zaldaNia.jalsaTro.Algorithms.Util;

	/// <summary>
	/// Layout stage that splits long edges into chains of small proxy nodes before the
	/// core layout is invoked and joins them again afterwards.
	/// 
	/// <para>
	/// Each edge whose path is longer than <seealso cref="SplitSegmentLength"/> is replaced
	/// by a chain of proxy nodes of size <seealso cref="ProxyNodeSize"/>. After the core layout
	/// the original edge is restored and its path runs through the positions of the proxy nodes.
	/// </para>
	/// </summary>
	public class EdgeSplittingLayouter : ILayoutStage
	{

		/// <summary>
		/// The key under which the node data for the core layouter is registered.
		/// </summary>
		internal object nodesDpKey;

		/// <summary>
		/// The key used to lookup the edge data that is reported for proxy nodes.
		/// </summary>
		internal object edgesDpKey;

		/// <summary>
		/// The width and height of the proxy nodes of split edges.
		/// </summary>
		internal double proxyNodeSize;

		/// <summary>
		/// The layout stage that is invoked on the graph with split edges.
		/// </summary>
		internal ILayoutStage coreLayouter;

		/// <summary>
		/// The maximum length for edges that have been split to equalize the edge length. </summary>
		internal double splitSegmentLength = 100;

		/// <summary>
		/// Creates a new instance of <code>EdgeSplittingLayouter</code>.
		/// </summary>
		public EdgeSplittingLayouter()
		{
			nodesDpKey = LayouterKeys.SelectedNodesDpKey;
			this.edgesDpKey = LayouterKeys.SelectedEdgesDpKey;
		}

		/// <summary>
		/// Data provider key used to lookup the edge data that is reported for the proxy
		/// nodes of a split edge.
		/// </summary>
		public virtual object SplitEdgesDpKey
		{
			get
			{
				return this.edgesDpKey;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("null");
				}
				this.edgesDpKey = value;
			}
		}


		/// <summary>
		/// Data provider key under which the node data for the core layouter is registered.
		/// </summary>
		public virtual object SplitNodesDpKey
		{
			get
			{
				return nodesDpKey;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("null");
				}
				nodesDpKey = value;
			}
		}


		/// <summary>
		/// The length up to which edge segments are split during edge length equalization.
		/// </summary>
		public virtual double SplitSegmentLength
		{
			get
			{
				return this.splitSegmentLength;
			}
			set
			{
				this.splitSegmentLength = value;
			}
		}


		/// <summary>
		/// Specifies the size of the proxy nodes that are created for split edges. </summary>
		public virtual double ProxyNodeSize
		{
			get
			{
				return this.proxyNodeSize;
			}
			set
			{
				this.proxyNodeSize = value;
			}
		}


		/// <summary>
		/// Checks if this stage can be applied on graph.
		/// </summary>
		/// <param name="graph"> the graph to be layouted </param>
		/// <returns> always true </returns>
		public virtual bool CanLayout(LayoutGraph graph)
		{
			return true;
		}

		/// <summary>
		/// Splits long edges, invokes the core layouter and joins the split edges again. </summary>
		public virtual void PerformLayout(LayoutGraph graph)
		{
			if (coreLayouter != null)
			{
				// The node map records the original edge for each proxy node; JoinEdges and the
				// filter both rely on it.
				INodeMap splitNodeMap = graph.CreateNodeMap();
				IEdgeMap splitEdgeMap = graph.CreateEdgeMap();

				// split edges 
				SplitEdges(graph, splitNodeMap, splitEdgeMap, SplitSegmentLength);

				object nodesKey = SplitNodesDpKey;
				IDataAccessor splitEdgesDp = graph.GetDataProvider(SplitEdgesDpKey);
				IDataAccessor splitNodesDp = graph.GetDataProvider(nodesKey);
				// While the core layout runs, proxy nodes report the value that the split-edges
				// provider gives for their original edge, and other nodes keep the value of the
				// previous node provider.
				IDataAccessor filter = new SplitEdgeFilter(splitNodeMap, splitEdgesDp, splitNodesDp);
				graph.AddDataProvider(nodesKey, filter);

				// invoke the core layout 
				coreLayouter.PerformLayout(graph);
				// The previous provider is put back before joining, so callers see the same
				// registration they passed in.
				graph.RemoveDataProvider(nodesKey);
				if (splitNodesDp != null)
				{
					graph.AddDataProvider(nodesKey, splitNodesDp);
				}

				// join the edges (after the core layout it is now safe to join)
				JoinEdges(graph, splitNodeMap);
				graph.DisposeNodeMap(splitNodeMap);
				graph.DisposeEdgeMap(splitEdgeMap);
			}
		}

		/// <summary>
		/// Splits the edges of the given graph further into segments.
		/// </summary>
		/// <param name="graph"> the instance to be treated </param>
		/// <param name="nodeMap"> a map that stores the original edge for each created proxy node </param>
		/// <param name="edgeMap"> a map that stores the original edge for each created edge </param>
		/// <param name="maximumSplitSegmentLength"> the maximum length up to which
		///                      the edges of the instance will be split further into segments </param>
		private void SplitEdges(LayoutGraph graph, INodeMap nodeMap, IEdgeMap edgeMap, double maximumSplitSegmentLength)
		{
			Edge[] edges = graph.GetEdgeArray();
			for (int i = 0; i < edges.Length; i++)
			{
				// split the edge into parts and store it in the replacement maps
				SplitEdge(graph, edges[i], nodeMap, edgeMap, maximumSplitSegmentLength);
			}
		}

		private void SplitEdge(LayoutGraph graph, Edge e, INodeMap nodeMap, IEdgeMap edgeMap, double maximumSplitSegmentLength)
		{
			double length = LayoutHelper.GetEdgePathLength(graph, e);
			// Number of pieces, at least one. Example: a path of 250 with a limit of 100 gives 3
			// pieces, each 250 / 3 ≈ 83.3 long; a path of 100 or shorter is left unsplit.
			int splitEdges = zaldaNia.jalsaTro.Util.MathUtils.Ceil(length / maximumSplitSegmentLength);
			if (splitEdges <= 1)
			{
				return;
			}
			// From here on, the pieces are of equal length and no longer use the configured limit.
			maximumSplitSegmentLength = length / splitEdges;

			DoublyLinkedList bends = graph.GetFullPathPoints(e);
			Point2D next = (Point2D) bends.Pop();
			Node oldTarget = e.Source;
			Edge first;
			// If the edge was itself produced by an earlier split, its chain is mapped to that
			// edge rather than to this one.
			if (edgeMap.Get(e) != null)
			{
				first = (Edge) edgeMap.Get(e);
			}
			else
			{
				first = e;
			}
			// Distance already walked since the last proxy node; it carries over across bends so
			// that the spacing is measured along the path.
			double restLength = 0;

			while (!bends.Empty)
			{
				Point2D cur = next;
				next = (Point2D) bends.Pop();
				double dist = Point2D.Distance(cur, next);
				// Unit direction of the current segment. Two equal consecutive points give a zero
				// distance here.
				double dx = (next.XValue - cur.XValue) / dist;
				double dy = (next.YValue - cur.YValue) / dist;
				double offset = maximumSplitSegmentLength - restLength;

				if (offset < dist)
				{
					// cut the segment every maximumSplitSegmentLength and create new nodes
					while (offset < dist)
					{
						Node center = graph.CreateNode();
						graph.SetSize(center, proxyNodeSize, proxyNodeSize);
						graph.SetCenter(center, cur.XValue + offset * dx, cur.YValue + offset * dy);
						nodeMap.Set(center, first); // map proxy node to original edge for later join
						Edge newEdge = graph.CreateEdge(oldTarget, center);
						edgeMap.Set(newEdge, first); // map result edge to original edge for later join
						oldTarget = center;
						offset += maximumSplitSegmentLength;
					}
					// Part of this segment that lies past the last proxy node, carried into the
					// next segment.
					restLength = dist - (offset - maximumSplitSegmentLength);
				}
				else
				{
					restLength += dist;
				}
			}
			Edge lastEdge = graph.CreateEdge(oldTarget, e.Target);
			edgeMap.Set(lastEdge, first); // map result edge to original edge for later join

			// The original edge is hidden rather than removed, so that JoinEdges can unhide it and
			// give it a new path.
			graph.Hide(e);
		}


		/// <summary>
		/// Repair all changes done in <seealso cref="SplitEdges"/>.
		/// The original edges are restored with a path along their proxy nodes and the
		/// proxy nodes are removed.
		/// </summary>
		/// <param name="graph"> the instance that was subject to <seealso cref="SplitEdges"/> </param>
		/// <param name="nodeMap"> the map that stores the original edge for each proxy node </param>
		private void JoinEdges(LayoutGraph graph, INodeMap nodeMap)
		{
			INodeCursor nc = graph.CreateNodeCursor();
			while (nc.Ok)
			{
				Node proxy = nc.Node;
				Edge original = (Edge) nodeMap.Get(proxy);
				// Only the first proxy node of each chain that is met does the restoring; once the
				// original edge is unhidden, Contains is true and later proxy nodes of the same
				// chain are skipped.
				if (original != null && !graph.Contains(original))
				{
					// find the first proxy node of the chain
					Node source = proxy.CreateInEdgeCursor().Edge.Source;
					while (nodeMap.Get(source) != null)
					{
						proxy = source;
						source = proxy.CreateInEdgeCursor().Edge.Source;
					}
					graph.Unhide(original);

					// collect the points along the chain
					Edge segment = proxy.FirstInEdge;
					DoublyLinkedList path = new DoublyLinkedList();
					Point2D lastPoint = null;
					while (true)
					{
						Point2D sourcePoint = graph.GetAbsoluteSourcePoint(segment);
						// The shared end point of two adjacent chain segments is added only once.
						if (!sourcePoint.Equals(lastPoint))
						{
							path.Add(sourcePoint);
						}
						path.AppendAll(graph.GetEdgePathPoints(segment));
						lastPoint = graph.GetAbsoluteTargetPoint(segment);
						if (!lastPoint.Equals(sourcePoint))
						{
							path.Add(lastPoint);
						}
						if (nodeMap.Get(segment.Target) == null)
						{
							break;
						}
						// Every proxy node has one out-edge, which leads to the next link of the
						// chain.
						segment = segment.Target.FirstOutEdge;
					}
					graph.SetPath(original, path);
				}
				nc.Next();
			}

			// remove the proxy nodes
			INodeCursor removeCursor = graph.CreateNodeCursor();
			while (removeCursor.Ok)
			{
				if (nodeMap.Get(removeCursor.Node) != null)
				{
					graph.RemoveNode(removeCursor.Node);
				}
				removeCursor.Next();
			}
		}

		/// <summary>
		/// Calculates the average distance between source and target of the edges. </summary>
		/// <returns> the average length of all edges in the graph. </returns>
		internal virtual double GetAverageEdgeLength(LayoutGraph graph)
		{
			double realLocalEdgeLengthSum = 0;
			IEdgeCursor ec = graph.CreateEdgeCursor();
			while (ec.Ok)
			{
				realLocalEdgeLengthSum += GetEdgeLength(graph, ec.Edge);
				ec.Next();
			}
			// With no edges this is 0 / 0 and gives NaN.
			return realLocalEdgeLengthSum / graph.E;
		}

		internal virtual double GetEdgeLength(LayoutGraph graph, Edge e)
		{
			return LayoutHelper.GetNodeDistance(graph, e.Source, e.Target);
		}

		/// <summary>
		/// The layout stage that is invoked on the graph with split edges.
		/// </summary>
		public virtual ILayoutStage CoreLayouter
		{
			get
			{
				return coreLayouter;
			}
			set
			{
				coreLayouter = value;
			}
		}


		private sealed class SplitEdgeFilter : DataAccessor
		{
			private readonly INodeMap nodeMap;
			private readonly IDataAccessor splitEdgesDp;
			private readonly IDataAccessor splitNodesDp;

			public SplitEdgeFilter(INodeMap nodeMap, IDataAccessor splitEdgesDp, IDataAccessor splitNodesDp)
			{
				this.nodeMap = nodeMap;
				this.splitEdgesDp = splitEdgesDp;
				this.splitNodesDp = splitNodesDp;
			}

			public override bool GetBool(object o)
			{
				object edgeInfo = nodeMap.Get(o);
				if (edgeInfo != null)
				{
					if (splitEdgesDp == null)
					{
						return false;
					}
					return splitEdgesDp.GetBool(edgeInfo);
				}
				// A non-proxy node reports false when no node provider is registered under the
				// nodes key.
				if (splitNodesDp == null)
				{
					return false;
				}
				return splitNodesDp.GetBool(o);
			}
		}
	}

}
