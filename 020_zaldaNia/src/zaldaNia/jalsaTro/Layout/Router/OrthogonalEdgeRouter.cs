/*
 * Routes the edges of a large graph in two passes on top of a core layouter chain that contains an
 * OrthogonalEdgeRouter2. Nodes are split into patches by halving them again and again in
 * alternating x and y order. The patch size is picked by trying several sizes and keeping the one
 * with the fewest grid-based free regions. Edges between patches are routed first, with every
 * other edge hidden and rectangles standing in for the free regions. Then each patch is routed
 * with only the edges inside patches selected, while the router's scope and selection provider are
 * changed for that pass and set back afterwards.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	using System;
	using zaldaNia.jalsaTro.Algorithms.Geometry;
	using zaldaNia.jalsaTro.Algorithms.Util;
	using zaldaNia.jalsaTro.Util.Geom;
	using zaldaNia.jalsaTro.Algorithms;
    using zaldaNia.jalsaTro.Util;
    using IList = zaldaNia.jalsaTro.Util.IList;
    using IComparer = System.Collections.IComparer;

    /// <summary>
    /// Layout stage that routes the edges of large graphs patch by patch: edges between patches are
    /// routed first, then each patch is routed on its own.
    /// </summary>
	public class OrthogonalEdgeRouter : CoreDelegatingLayouter 
	{
        private const bool USE_ORIG_NODE_CENTERS = false;
	    /// <summary>
	    /// Compared against the node count plus the edge count; graphs below it go unchanged to the
	    /// core layouter.
	    /// </summary>
	    private int activationThreshold = 1000;

        /// <summary>
        /// Initializes an instance of the <see cref="OrthogonalEdgeRouter"/> class with the given core layouter.
        /// </summary>
		public OrthogonalEdgeRouter(ILayoutStage coreLayouter) 
		{
			this.CoreLayouter = coreLayouter;
		}

        /// <summary>
        /// Determines whether the core layouter can handle the graph.
        /// </summary>
		public override bool CanLayout(LayoutGraph graph) 
		{
			// Delegates entirely; the search for the router in the chain happens only in
			// PerformLayout.
			return CoreLayouter.CanLayout(graph);
		}

        /// <summary>
        /// Gets or sets the number of nodes and edges from which on the graph is routed patch by patch.
        /// </summary>
        public virtual int ActivationThreshold
	    {
	        get { return this.activationThreshold; }
	        set { this.activationThreshold = value; }
	    }

        /// <summary>
        /// Routes the graph patch by patch if it is large enough. Otherwise the core layout algorithm is used directly.
        /// </summary>
		public override void PerformLayout(LayoutGraph graph)
		{
			// The router is needed both to decide on patch routing and to switch its scope later,
			// and a chain without one stops the layout before the graph is changed.
			OrthogonalEdgeRouter2 router = FindOrthogonalRouter();
			if (router == null) throw new InvalidOperationException("No OrthogonalEdgeRouter in coreLayouter");
			
			if (!ShouldUseOrthogonalRouting(graph, router))
			{
				CoreLayouter.PerformLayout(graph);
				return;
			}

			// Holds each node's patch id; every AssignPatchIds call overwrites it, and
			// SelectPatchNodes and the remover read it.
			INodeMap patchIdMap = graph.CreateNodeMap();
			int bestRegionCount = int.MaxValue;
			// With the default threshold of 1000 the search starts at 250 capped to 200; a
			// small threshold is raised to 2, so doubling always grows the size and every split
			// range shrinks.
			int minStepSize = System.Math.Max(2, System.Math.Min(this.ActivationThreshold / 4, 200));
			int bestMaxCount = minStepSize;
			int maxCount = minStepSize;

			// find the patch size that yields the fewest free regions
			while (maxCount <= Math.Max(minStepSize, 2000))
			{
				// With a step size of 200 the loop tries 200, 400, 800 and 1600 nodes per patch
				// and stops at 3200. AssignPatchIds returns at least 1, so the division below is
				// never by zero.
				int patchCount = AssignPatchIds(graph, patchIdMap, maxCount);
				int nodesPerPatch = graph.N / patchCount;
				ISet regions = SelectPatchNodes(graph, patchIdMap);
				// A size replaces the best one only if it yields free regions and both its region
				// count and its average nodes per patch are below the best region count so far; if
				// no size yields regions, the smallest size is kept.
				if (regions != null && regions.Count < bestRegionCount && nodesPerPatch < bestRegionCount)
				{
					bestRegionCount = regions.Count;
					bestMaxCount = maxCount;
				}
				maxCount = (int)(maxCount * 2d);
			}

			// The map is filled again because the last search iteration left the ids of the
			// largest size tried in it.
			int partitionCount = AssignPatchIds(graph, patchIdMap, bestMaxCount);
			ISet freeRegions = SelectPatchNodes(graph, patchIdMap);
			// These mark the edges whose end nodes carry different patch ids, and those end nodes;
			// longEdges keeps the same edges for the patch pass.
			INodeMap crossingNodes = graph.CreateNodeMap();
			IEdgeMap crossingEdges = graph.CreateEdgeMap();
			EdgeList longEdges = new EdgeList();

			// remember the edges that connect different patches
			for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
			{
				Edge edge = ec.Edge;
				if (patchIdMap.GetInt(edge.Source) == patchIdMap.GetInt(edge.Target)) continue;
				crossingEdges.SetBool(edge, true);
				longEdges.Add(edge);
				crossingNodes.SetBool(edge.Source, true);
				crossingNodes.SetBool(edge.Target, true);
			}

			// hide everything that is not part of an edge between patches
			GraphHider edgeHider = new GraphHider(graph);
			for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
			{
				if (!crossingEdges.GetBool(ec.Edge)) edgeHider.HideEdge(ec.Edge);
			}
			// Nodes are hidden with a second hider after all non-crossing edges are gone, so the
			// two can be unhidden in reverse order below.
			GraphHider nodeHider = new GraphHider(graph);
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
			{
				if (!crossingNodes.GetBool(nc.Node)) nodeHider.HideNode(nc.Node);
			}

			// insert placeholder nodes for the free regions
			IList helperNodes = null;
			// Each free region becomes a node with the region's size and position, so the first
			// routing pass treats that area as occupied.
			if (freeRegions != null)
			{
				helperNodes = new ObjectList(freeRegions.Count);
				for (IIterator it = freeRegions.GetIterator(); it.HasNext; )
				{
					RectangleBase region = (RectangleBase)it.Next();
					Node helperNode = graph.CreateNode();
					helperNodes.Add(helperNode);
					graph.SetSize(helperNode, region.Width, region.Height);
					graph.SetTopLeft(helperNode, region.X, region.Y);
				}
			}

			// route the edges between patches
			CoreLayouter.PerformLayout(graph);
			// The placeholders are deleted before anything is unhidden, so they are absent from
			// the patch pass.
			if (helperNodes != null)
			{
				for (IIterator it = helperNodes.GetIterator(); it.HasNext; )
					graph.RemoveNode((Node)it.Next());
			}

			// Nodes come back before edges, the reverse of the hiding order, so every edge finds
			// its end nodes in the graph.
			nodeHider.UnhideAll();
			edgeHider.UnhideAll();

			// route each patch on its own, keeping the edges between patches fixed
			RoutingScope oldScope = router.Scope;
			object selectedEdgesKey = router.SelectedEdgesDpKey;
			// The previous provider under the same key, possibly null, is kept so it can be put
			// back after the patch pass.
			IDataAccessor oldSelection = graph.GetDataProvider(selectedEdgesKey);
			router.Scope = RoutingScope.RouteSelectedEdges;
			graph.AddDataProvider(selectedEdgesKey, DataProviderFactory.CreateNegatedDataProvider(crossingEdges));

			// The remover works on the ids in patchIdMap, which run from 0 to partitionCount - 1
			// as assigned by AssignPatchIds; that is why the loop boxes i as the partition key.
			PartitionedGraphRemover remover = new PartitionedGraphRemover(graph, patchIdMap);
			remover.RemoveAllNodes();
			NodeList relevantLongEdgeNodes = new NodeList();
			EdgeList relevantLongEdges = new EdgeList();
			for (int i = 0; i < partitionCount; i++)
			{
				object partition = i;
				remover.RemovePartition(partition);
				// Long edges passing near the current patch are shown only for this layout call
				// and hidden again right after it, so the two lists are refilled for every patch.
				ExtractRelevantLongEdges(relevantLongEdges, relevantLongEdgeNodes, longEdges, graph);
				CoreLayouter.PerformLayout(graph);
				RestoreLongEdgeElements(relevantLongEdges, relevantLongEdgeNodes, graph);
				remover.RemovePartitionNodes(partition);
			}
			remover.FlushPendingCells();

			// Removing the provider when none existed on entry leaves the graph's providers as
			// they were before the call.
			if (oldSelection == null)
				graph.RemoveDataProvider(selectedEdgesKey);
			else
				graph.AddDataProvider(selectedEdgesKey, oldSelection);
			router.Scope = oldScope;
			graph.DisposeEdgeMap(crossingEdges);
			graph.DisposeNodeMap(crossingNodes);
			graph.DisposeNodeMap(patchIdMap);
		}

        internal virtual OrthogonalEdgeRouter2 FindOrthogonalRouter()
        {
            ILayoutStage l = CoreLayouter;
            // The chain of delegating layouters is searched; the non-delegating core ending it is
            // returned if it is the router itself.
            while (l is DelegatingLayouter)
            {
                if (l is OrthogonalEdgeRouter2) return (OrthogonalEdgeRouter2)l;
                l = ((DelegatingLayouter)l).CoreLayouter;
            }
            // Returns null if no stage in the chain is the router.
            return l as OrthogonalEdgeRouter2;
        }

        /// <summary>
        /// Hides again each edge and then each node that ExtractRelevantLongEdges unhid, emptying
        /// both lists; edges go first while their end nodes are still in the graph.
        /// </summary>
        internal virtual void RestoreLongEdgeElements(EdgeList edgeList, NodeList nodeList, LayoutGraph graph)
        {
            while (!edgeList.Empty)
                graph.Hide(edgeList.PopEdge());
            while (!nodeList.Empty)
                graph.Hide(nodeList.PopNode());
        }

        /// <summary>
        /// Finds the long edges whose route passes within 10 units of the bounding box of the nodes
        /// now in the graph, unhides them and their hidden end nodes, and records all of them for
        /// RestoreLongEdgeElements. Checking Graph for null before unhiding keeps a node already
        /// shown for an earlier edge from being recorded twice.
        /// </summary>
        internal virtual void ExtractRelevantLongEdges(EdgeList relevantLongEdges, NodeList relevantLongEdgeNodes,
            EdgeList longEdgeList, LayoutGraph graph)
        {
            RectangleBase nodeBox = new RectangleBase.Double();
            relevantLongEdges.Clear();
            relevantLongEdgeNodes.Clear();

            // border
            RectangleBase border = LayoutHelper.GetBoundingBox(graph, graph.GetNodeCursor());
            // Example: a box at (100, 50) of size 200 x 80 becomes a box at (90, 40) of size 220 x
            // 100.
            border.SetFrame(border.X - 10d, border.Y - 10d, border.Width + 20d, border.Height + 20d);
            for (IEdgeCursor ec = longEdgeList.Edges(); ec.Ok; ec.Next())
            {
                Edge e = ec.Edge;
                DoublyLinkedList path = graph.GetFullPathPoints(e);

                // an edge whose route passes the border region is needed with both end nodes
                for (ICursor pc = path.Cursor(); pc.Ok; pc.Next())
                {
                    Point2D point = (Point2D)pc.Current;
                    if (!border.Contains(point.XValue, point.YValue)) continue;

                    relevantLongEdges.Add(e);
                    if (e.Source.Graph == null)
                    {
                        graph.Unhide(e.Source);
                        relevantLongEdgeNodes.Add(e.Source);
                    }
                    if (e.Target.Graph == null)
                    {
                        graph.Unhide(e.Target);
                        relevantLongEdgeNodes.Add(e.Target);
                    }
                    graph.Unhide(e);
                    // One point inside the border is enough; the remaining points of the route are
                    // not checked.
                    break;
                }

                // end nodes that overlap the border region are needed as obstacles
                INodeLayout sourceLayout = graph.GetLayout(e.Source);
                nodeBox.SetFrame(sourceLayout.X, sourceLayout.Y, sourceLayout.Width, sourceLayout.Height);
                if (e.Source.Graph == null && border.IntersectsRect(nodeBox))
                {
                    graph.Unhide(e.Source);
                    relevantLongEdgeNodes.Add(e.Source);
                }
                INodeLayout targetLayout = graph.GetLayout(e.Target);
                nodeBox.SetFrame(targetLayout.X, targetLayout.Y, targetLayout.Width, targetLayout.Height);
                if (e.Target.Graph == null && border.IntersectsRect(nodeBox))
                {
                    graph.Unhide(e.Target);
                    relevantLongEdgeNodes.Add(e.Target);
                }
            }
        }

	    /// <summary>
	    /// Starts the recursive split on all nodes with x order first and id 0; the result is the
	    /// number of patches.
	    /// </summary>
	    internal virtual int AssignPatchIds(LayoutGraph graph, INodeMap patchIdMap, int maxCount)
        { 
          Node[] nodes = graph.GetNodeArray();

	    IComparer xComp = new NodeComparer(graph, true);

	    IComparer yComp = new NodeComparer(graph, false);

	    return AssignPatchIds(patchIdMap, maxCount, nodes, 0, nodes.Length, xComp, yComp, true, 0);
        }

        /// <summary>
        /// Splits nodes[from, to) like a k-d tree: ranges of at most maxCount nodes become one
        /// patch, larger ones are sorted on the current axis and halved, and the halves use the
        /// other axis. The return value is the next free id. Example with 5 nodes and maxCount 2:
        /// halves of 2 and 3 nodes; the 2 form patch 0, the 3 are sorted by y and split into
        /// patches 1 and 2, giving 3.
        /// </summary>
        internal virtual int AssignPatchIds(INodeMap patchIdMap, int maxCount, Node[] nodes, int from, int to, IComparer xComp, IComparer yComp, bool useXComp, int nextId)
        {
            // Size is the node count minus one, so a range of up to maxCount nodes counts as small
            // enough; an empty range still uses up one id.
            int size = to - from - 1;
            if (size < maxCount) // recursion basis
            {
                // all nodes get same patch id
                for (int n = from; n < to; n++)
                {
                    patchIdMap.SetInt(nodes[n], nextId);
                }
                nextId++; // for following patches
            } // divide input into two halfs -> by sorting 
            else
            {
                IComparer c = useXComp ? xComp : yComp;
                // Only the range is sorted, so ranges already assigned elsewhere in the shared
                // array keep their order.
                SortHelper.Sort(nodes, from, to, c);

                // handle both halves
                nextId = AssignPatchIds(patchIdMap, maxCount, nodes, from, from + size / 2, xComp, yComp, !useXComp, nextId);
                nextId = AssignPatchIds(patchIdMap, maxCount, nodes, from + size / 2, to, xComp, yComp, !useXComp, nextId);
            }
            return nextId;
        }

        /// <summary>
        /// Calculates the average side length of the nodes.
        /// </summary>
        internal virtual double AverageDegree(LayoutGraph graph)
        {
            // Each node adds its width plus its height, so dividing by twice the node count gives
            // the mean side; for nodes of 30 x 10 and 50 x 30 it is (40 + 80) / 4 = 30.
            double area = 0.0d;
            if (!graph.Empty)
            {
                for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
                {
                    area += graph.GetWidth(nc.Node);
                    area += graph.GetHeight(nc.Node);
                }
                return area / (2.0d * graph.N);
            }
            return 0.0d;
        }

        /// <summary>
        /// Flags the nodes that have an edge into another patch, then picks the grid cell size with
        /// the fewest free regions and returns the regions for that size, or null if the average
        /// node size yields none.
        /// </summary>
        internal virtual ISet SelectPatchNodes(LayoutGraph graph, IDataAccessor patchIdMap)
        {
            double avgNodeSize = AverageDegree(graph);

            // Index map sized to the current node count, so it depends on node indices staying
            // below graph.N.
            INodeMap nodeHasNeighbourInOtherPatch = MapFactory.CreateIndexNodeMap(new bool[graph.N]);
            // for all edges ...
            for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
            {
                Edge edgeI = ec.Edge;
                // ...if source -  and target - node are in different patches ...
                if (patchIdMap.GetInt(edgeI.Source) != patchIdMap.GetInt(edgeI.Target))
                {
                    // ... remember this for both end nodes
                    nodeHasNeighbourInOtherPatch.SetBool(edgeI.Source, true);
                    nodeHasNeighbourInOtherPatch.SetBool(edgeI.Target, true);
                }
            }
            ISet result = SelectPatchNodes(graph, nodeHasNeighbourInOtherPatch, avgNodeSize);
            if (result == null) return null;

            // With an average of 40, the smaller loop tries only 20 and the bigger loop tries 80,
            // 160, 320 and 640; a tie keeps the size found earlier.
            double bestDim = avgNodeSize;
            double bestCount = result.Count;

            // try smaller cells
            for (double tDim = avgNodeSize / 2d; tDim > 10d; tDim /= 2d)
            {
                result = SelectPatchNodes(graph, nodeHasNeighbourInOtherPatch, tDim);
                if (result != null && result.Count < bestCount)
                {
                    bestCount = result.Count;
                    bestDim = tDim;
                }
            }

            // try bigger cells
            for (double tDim = avgNodeSize * 2d; tDim < 1000d; tDim *= 2d)
            {
                result = SelectPatchNodes(graph, nodeHasNeighbourInOtherPatch, tDim);
                if (result != null && result.Count < bestCount)
                {
                    bestCount = result.Count;
                    bestDim = tDim;
                }
            }
            // The best size is computed once more because result holds the set of the last size
            // tried, not the best one.
            return SelectPatchNodes(graph, nodeHasNeighbourInOtherPatch, bestDim);
        }

	    /// <summary>
	    /// Lays a square grid of side tDim over the nodes. Cells touched by flagged nodes are
	    /// blocked, and cells touched by the other nodes become candidate regions; a node that
	    /// reaches a blocked cell adds its whole bounds instead. The candidates are then joined
	    /// into larger rectangles.
	    /// </summary>
	    internal virtual ISet SelectPatchNodes(LayoutGraph graph, IDataAccessor excludedNodes, double tDim)
	    {
	        // these rectangles form the region that is free for placeholder nodes
	        ISet insert = new NodeSet();
	        // these rectangles are covered by nodes that connect different patches
	        ISet blockedCells = new NodeSet();
	        RectangleBase.Double tmp = new RectangleBase.Double();
	        for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
	        {
	            Node node = nc.Node;
	            if (!excludedNodes.GetBool(node))
	            {
	                continue;
	            }
	            double x = graph.GetX(node);
	            double y = graph.GetY(node);
	            double width = graph.GetWidth(node);
	            double height = graph.GetHeight(node);

	            // Example: x = 25, width 30 and tDim 20 give cells starting at 20 and 40, because
	            // 60 is not below 55.
	            for (double curX = Math.Floor(x / tDim) * tDim; curX < x + width; curX += tDim)
	            {
	                for (double curY = Math.Floor(y / tDim) * tDim; curY < y + height; curY += tDim)
	                {
	                    tmp.SetFrame(curX, curY, tDim, tDim);
	                    if (!blockedCells.Contains(tmp))
	                        blockedCells.Add(tmp.Bounds2D);
	                }
	            }
	        }

	        // insert the cells of all other nodes
	        for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
	        {
	            Node node = nc.Node;
	            if (excludedNodes.GetBool(node))
	            {
	                continue;
	            }
	            double x = graph.GetX(node);
	            double y = graph.GetY(node);
	            double width = graph.GetWidth(node);
	            double height = graph.GetHeight(node);

	            bool blocked = false;
	            // Stopping at the first blocked cell leaves the cells added before it in the set,
	            // next to the node's own bounds.
	            for (double curX = Math.Floor(x / tDim) * tDim; !blocked && curX < x + width; curX += tDim)
	            {
	                for (double curY = Math.Floor(y / tDim) * tDim; curY < y + height; curY += tDim)
	                {
	                    tmp.SetFrame(curX, curY, tDim, tDim);
	                    if (blockedCells.Contains(tmp))
	                    {
	                        // use the bounds of the whole node instead
	                        tmp.SetFrame(x, y, width, height);
	                        insert.Add(tmp.Bounds2D);
	                        blocked = true;
	                        break;
	                    }
	                    if (!insert.Contains(tmp))
	                        insert.Add(tmp.Bounds2D);
	                }
	            }
	        }

	        // return null when no region is available
	        if (insert.Empty)
	        {
	            return null;
	        }

	        // merge horizontally adjacent rectangles
	        RectangleBase.Double[] fits = (RectangleBase.Double[])insert.ToArray(new RectangleBase.Double[insert.Count]);
	        // Y-then-x order puts each row's rectangles next to each other from left to right,
	        // which the single pass below depends on.
	        SortHelper.Sort(fits, new YThenXComparer());
	        // After sorting by y then x, a rectangle is joined to its right neighbour only when
	        // both share top and bottom edges; the merged rectangle keeps absorbing further neighbours in
	        // the same row.
	        RectangleBase.Double bestFit = fits[0];
	        for (int i = 1; i < fits.Length; i++)
	        {
	            RectangleBase.Double bdf = fits[i];
	            // Example: (0, 0, 20, 20) followed by (20, 0, 20, 20) share top and bottom and
	            // touch at x = 20, giving (0, 0, 40, 20).
	            if (bestFit.MaxX != bdf.MinX || bestFit.MinY != bdf.MinY || bestFit.MaxY != bdf.MaxY)
	            {
	                bestFit = bdf;
	                continue;
	            }
	            // The rectangle is taken out and added back after its frame changes, so the set
	            // holds the merged bounds in place of both pieces.
	            insert.Remove(bestFit);
	            insert.Remove(bdf);
	            bestFit.SetFrame(bestFit.x, bestFit.y, bestFit.width + bdf.width, bestFit.height);
	            insert.Add(bestFit);
	        }

	        // merge vertically adjacent rectangles
	        RectangleBase.Double[] fits2 = (RectangleBase.Double[])insert.ToArray(new RectangleBase.Double[insert.Count]);
	        // X-then-y order lines up each column from top to bottom; only rectangles with the
	        // same left and right edges join, so widths left by the row pass must match exactly.
	        SortHelper.Sort(fits2, new XThenYComparer());
	        bestFit = fits2[0];
	        for (int i = 1; i < fits2.Length; i++)
	        {
	            RectangleBase.Double bdf = fits2[i];
	            if (bestFit.MaxY != bdf.MinY || bestFit.MinX != bdf.MinX || bestFit.MaxX != bdf.MaxX)
	            {
	                bestFit = bdf;
	                continue;
	            }
	            insert.Remove(bestFit);
	            insert.Remove(bdf);
	            bestFit.SetFrame(bestFit.x, bestFit.y, bestFit.width, bestFit.height + bdf.height);
	            insert.Add(bestFit);
	        }
	        return insert;
	    }

        internal virtual bool ShouldUseOrthogonalRouting(LayoutGraph graph, OrthogonalEdgeRouter2 router)
        {
            // Example with the default of 1000: 600 nodes and 399 edges give 999 and go straight
            // to the core layouter, and any scope other than all edges does the same at every
            // size.
            if (router.Scope != RoutingScope.RouteAllEdges)
                return false;
            if (graph.N + graph.E < ActivationThreshold)
                return false;
            return true;
        }

        /// <summary>
        /// Orders rectangles by top edge and then by left edge, for the row merge.
        /// </summary>
        private sealed class YThenXComparer : IComparer
        {
            public YThenXComparer()
            {
            }

            public int Compare(object a, object b)
            {
                RectangleBase.Double first = (RectangleBase.Double)a;
                RectangleBase.Double second = (RectangleBase.Double)b;
                int i = SortHelper.Compare(first.y, second.y);
                if (i != 0)
                {
                    return i;
                }
                i = SortHelper.Compare(first.x, second.x);
                return i;
            }
        }

        /// <summary>
        /// Orders rectangles by left edge and then by top edge, for the column merge.
        /// </summary>
        private sealed class XThenYComparer : IComparer
        {
            public XThenYComparer()
            {
            }

            public int Compare(object a, object b)
            {
                RectangleBase.Double first = (RectangleBase.Double)a;
                RectangleBase.Double second = (RectangleBase.Double)b;
                int i = SortHelper.Compare(first.x, second.x);
                if (i != 0)
                {
                    return i;
                }
                i = SortHelper.Compare(first.y, second.y);
                return i;
            }
        }

        /// <summary>
        /// Orders nodes by the coordinate sortByX chooses and breaks ties with the other one,
        /// giving AssignPatchIds a full order on either axis.
        /// </summary>
        internal class NodeComparer : IComparer
	    {
	        internal LayoutGraph layoutGraph;
	        internal bool sortByX;

	        internal NodeComparer(LayoutGraph layoutGraph, bool sortByX) 
            { 
                 this.layoutGraph = layoutGraph; 
                 this.sortByX = sortByX;
            }

            public virtual int Compare(object a, object b)
	        {
                int r = sortByX
                    ? SortHelper.Compare(layoutGraph.GetX((Node)a), layoutGraph.GetX((Node)b))
                    : SortHelper.Compare(layoutGraph.GetY((Node)a), layoutGraph.GetY((Node)b));
                if (r != 0) return r;
		        return sortByX
                    ? SortHelper.Compare(layoutGraph.GetY((Node)a), layoutGraph.GetY((Node)b))
                    : SortHelper.Compare(layoutGraph.GetX((Node)a), layoutGraph.GetX((Node)b));
	        }
        }
    }
}
