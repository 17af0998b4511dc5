/*
 * Turns a bus's orthogonal line segments into a graph of junction points and routes each bus edge
 * through that graph. CalculateBusGraph splits the segments where they cross each other or cross
 * obstacle node boxes. It then creates one bus-graph edge and one sized bus node in the layout
 * graph per distinct piece, and rejects a disconnected result. ConnectBusEdges breaks each piece
 * at the source points of the layout edges leaving its bus node and records which bus-graph node
 * each such edge attaches to. CalculatePath and CalculateSubPaths run shortest paths and
 * depth-first walks over that refined graph, and UpdatePath writes one polyline for the bus into
 * its BusInfo.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geometry;
using zaldaNia.Layout;

namespace layout.orthogonal
{
	/// <summary>
	/// Per-bus routing state: the input bus edges, the segment edges recorded for each side, and
	/// the bus graph whose node coordinates live in the x and y maps.
	/// </summary>
	class BusRouter
	{
        private readonly BusInfo busInfo;
        /// <summary>
        /// The bus edges passed to the constructor; endNodes is derived from them once and is not
        /// recomputed later.
        /// </summary>
        private readonly EdgeList busEdges;
        /// <summary>
        /// Every distinct source and target node of busEdges, in first-seen order, with each edge's
        /// source added before its target.
        /// </summary>
        private readonly NodeList endNodes;

        // Maps a bus edge to the segment edge at its source or target side
        private IDataMap sourceBusNodeMap;
        private IDataMap targetBusNodeMap;

        /// <summary>
        /// Geometric graph of the bus: one node per distinct segment end point, plus one node per
        /// distinct attachment position added by ConnectBusEdges.
        /// </summary>
        private Graph busGraph;
	    /// <summary>
	    /// X coordinate of each bus-graph node; together with y it is written only through SetPos,
	    /// and both maps are disposed in CleanUp.
	    /// </summary>
	    private INodeMap x;
	    private INodeMap y;
	    /// <summary>
	    /// One BusSegment per bus-graph edge created in CalculateBusGraph, pairing that edge with
	    /// its split segment, its bus node in the layout graph and the input segment it came from.
	    /// </summary>
	    private ArrayList busSegments;
	    private int busWidth;
	    /// <summary>
	    /// Filled by ConnectBusEdges with layout edge to bus-graph node entries and read by
	    /// CalculatePath, so it is null until ConnectBusEdges has run.
	    /// </summary>
	    private IDataMap edgeToBusNode;
	    /// <summary>
	    /// Cache of Euclidean bus-graph edge lengths, indexed by edge index; it is built lazily by
	    /// GetEdgeLengths and dropped by CleanUp.
	    /// </summary>
	    private double[] edgeLengths;

        internal BusRouter(EdgeList busEdges, BusInfo busInfo)
	    {
            this.busInfo = busInfo;
            this.busEdges = busEdges;
            this.sourceBusNodeMap = Maps.CreateHashedDataMap();
            this.targetBusNodeMap = Maps.CreateHashedDataMap();
            this.busWidth = 1;
            // The visited set removes duplicates, so a node shared by several bus edges enters
            // endNodes once.
            HashSet visited = new HashSet();
            this.endNodes = new NodeList();
            for (IEdgeCursor ec = busEdges.Edges(); ec.Ok; ec.Next())
            {
                Edge edge = ec.Edge;
                if (visited.Add(edge.Source))
                {
                    endNodes.Add(edge.Source);
                }
                if (visited.Add(edge.Target))
                {
                    endNodes.Add(edge.Target);
                }
            }
	    }

        internal virtual int GetBusWidth()
        {
            return busWidth;
        }

        internal virtual void SetBusWidth(int busWidth)
	    {
	        this.busWidth = busWidth;
	    }

	    internal virtual BusInfo GetBusInfo()
	    {
	        return busInfo;
	    }

	    internal virtual YPointPath GetPath()
	    {
	        return busInfo.Path;
	    }

	    internal virtual EdgeList GetBusEdges()
	    {
	        return busEdges;
	    }

	    internal virtual NodeList GetEndNodes()
	    {
	        return endNodes;
	    }

	    /// <summary>
	    /// Records the segment edge that a bus edge uses at its source side (source true) or its
	    /// target side; a second call for the same edge and side replaces the first entry.
	    /// </summary>
	    internal virtual void SetBusEdges(Edge busEgde, Edge segmentEdge, bool source)
	    {
	        if (source)
	        {
	            sourceBusNodeMap.Set(busEgde, segmentEdge);
	            return;
	        }
	        targetBusNodeMap.Set(busEgde, segmentEdge);
	    }

	    /// <summary>
	    /// Returns null when SetBusEdges was never called for this edge and side.
	    /// </summary>
	    internal virtual Edge GetSegmentEdge(Edge busEdge, bool source)
	    {
	        return source ? (Edge) sourceBusNodeMap.Get(busEdge) : (Edge) targetBusNodeMap.Get(busEdge);
	    }

	    /// <summary>
	    /// Expects CalculateBusGraph to have run, because busGraph is dereferenced to dispose the
	    /// coordinate maps. After this call any method that reads busGraph, x, y or the side maps
	    /// can no longer be used.
	    /// </summary>
	    internal virtual void CleanUp()
	    {
	        sourceBusNodeMap = null;
	        targetBusNodeMap = null;

	        busGraph.DisposeNodeMap(x);
	        busGraph.DisposeNodeMap(y);
	        busGraph = null;

	        edgeToBusNode = null;
	        edgeLengths = null;
	    }

	    /// <summary>
	    /// Order matters: crossings are split first, then obstacle splits act on those pieces, and
	    /// both record each piece's input segment in originals. Equal end points share one
	    /// bus-graph node, so pieces meeting at a point become adjacent edges.
	    /// </summary>
	    internal virtual void CalculateBusGraph(LayoutGraph graph, YList segments, BusStructure structure)
	    {
	        HashMap originals = new HashMap();
	        segments = SplitAtCrossings(segments, originals);
	        segments = SplitAtNodes(graph, segments, originals);

	        busGraph = new Graph();
	        x = busGraph.CreateNodeMap();
	        y = busGraph.CreateNodeMap();

	        busSegments = new ArrayList();
	        HashMap pointToNode = new HashMap();

	        IIterator segmentIterator = segments.Iterator();
	        while (segmentIterator.HasNext())
	        {
	            LineSegment segment = (LineSegment) segmentIterator.Next();
	            YPoint start = segment.FirstEndPoint;
	            Node source;
	            // YPoint is the hash key here, so two pieces share a node only when their end
	            // points are equal keys.
	            if (pointToNode.ContainsKey(start))
	            {
	                source = (Node) pointToNode[start];
	            }
	            else
	            {
	                source = busGraph.CreateNode();
	                pointToNode[start] = source;
	                SetPos(source, start.X, start.Y);
	            }
	            YPoint end = segment.SecondEndPoint;
	            Node target;
	            if (pointToNode.ContainsKey(end))
	            {
	                target = (Node) pointToNode[end];
	            }
	            else
	            {
	                target = busGraph.CreateNode();
	                pointToNode[end] = target;
	                SetPos(target, end.X, end.Y);
	            }
	            // A second piece with the same two end points is skipped, so it creates neither a
	            // bus-graph edge nor a bus node.
	            if (source.GetEdgeTo(target) != null)
	            {
	                continue;
	            }
	            Edge edge = busGraph.CreateEdge(source, target);
	            // The bus node is created at the origin and placed afterwards. For example, piece
	            // (0,0)-(10,0) gives bounds x 0, y -0.5, width 10 and height 1, so its center is
	            // (5,0).
	            Node busNode = structure.CreateBusNode(YPoint.Origin);
	            LineSegment original = GetOriginalSegment(segment, originals);
	            busSegments.Add(new BusSegment(edge, segment, busNode, original));
	            YRectangle bounds = GetBounds(segment.FirstEndPoint, segment.SecondEndPoint, 1d);
	            YPoint center = new YPoint(bounds.X + bounds.Width * 0.5, bounds.Y + bounds.Height * 0.5);
	            graph.SetSize(busNode, bounds.Width, bounds.Height);
	            graph.SetCenter(busNode, center);
	        }
	        // Reached only after all pieces are added; a bus whose pieces do not form one
	        // connected graph is rejected instead of being routed.
	        if (!GraphConnectivity.IsConnected(busGraph)) {
	            throw new InvalidOperationException("Bus graph is not connected!");
	        }
	    }

        /// <summary>
        /// True only for a stored path that has a positive length. It chooses whether
        /// SplitAtCrossings merges collinear segments, and whether it keeps every segment or only
        /// the longest one when nothing crosses.
        /// </summary>
        internal virtual bool HasPath() {
            return GetPath() != null && GetPath().Length() > 0;
	    }

        private void SetPos(Node node, double xPos, double yPos)
        {
            x.SetDouble(node, xPos);
            y.SetDouble(node, yPos);
        }

        private double GetXPos(Node n)
        {
            return x.GetDouble(n);
        }

        private double GetYPos(Node node)
        {
            return y.GetDouble(node);
        }

        /// <summary>
        /// Returns the segments split at every point where they cross or touch another segment, and
        /// records each new piece in originals. Fewer than two segments are returned unchanged.
        /// </summary>
        private YList SplitAtCrossings(YList segments, HashMap originals)
        {
            if (segments.Count < 2)
            {
                return segments;
            }
            // With a stored path, overlapping collinear pieces are merged first, horizontal then
            // vertical, so overlaps do not reach the sweep line as separate segments.
            if (HasPath())
            {
                segments = MergeCollinearSegments(segments, true);
                segments = MergeCollinearSegments(segments, false);
            }

            HashMap splitPoints = new HashMap();
            CrossingHandler handler = new CrossingHandler(splitPoints);
            SweepLine.Calculate(segments, handler);
            if (!handler.HasCrossings())
            {
                if (HasPath())
                {
                    return segments;
                }
                // Without crossings and without a path, only the longest segment survives. The
                // first segment is popped as the initial candidate and a later one replaces it
                // only when strictly longer, so ties keep the earlier segment.
                YList longest = new YList();
                longest.Add(segments.Pop());
                double maxLength = ((LineSegment) longest.Last).Length();
                IIterator iterator = segments.Iterator();
                while (iterator.HasNext())
                {
                    LineSegment segment = (LineSegment) iterator.Next();
                    if (segment.Length() > maxLength)
                    {
                        longest.Pop();
                        longest.Add(segment);
                        maxLength = segment.Length();
                    }
                }
                return longest;
            }

            YList result = new YList();
            IIterator segmentIterator = segments.Iterator();
            while (segmentIterator.HasNext())
            {
                LineSegment segment = (LineSegment) segmentIterator.Next();
                YList points = (YList) splitPoints[segment];
                if (points == null)
                {
                    result.Add(segment);
                    continue;
                }
                // Split points are sorted along the segment's own direction and framed by its end
                // points. For example, (0,0)-(10,0) with splits at x 7 and 3 yields (0,0)-(3,0),
                // (3,0)-(7,0) and (7,0)-(10,0).
                Sorting.Sort(points, new PointOrderComparer(segment));
                points.AddFirst(segment.FirstEndPoint);
                points.Add(segment.SecondEndPoint);
                YPoint previous = null;
                IIterator pointIterator = points.Iterator();
                while (pointIterator.HasNext())
                {
                    YPoint current = (YPoint) pointIterator.Next();
                    if (previous != null)
                    {
                        LineSegment part = new LineSegment(previous, current);
                        // Looking up the original of the piece being split keeps the chain
                        // pointing at the first input segment.
                        originals[part] = GetOriginalSegment(segment, originals);
                        result.AddFirst(part);
                    }
                    previous = current;
                }
            }
            return result;
        }

        /// <summary>
        /// Merges overlapping intervals that lie on the same line, for horizontal or for vertical
        /// segments only. Segments of the other orientation pass through untouched.
        /// </summary>
        private YList MergeCollinearSegments(YList segments, bool horizontal)
        {
            ArrayList allIntervals = new ArrayList();
            IIterator iterator = segments.Iterator();
            while (iterator.HasNext())
            {
                LineSegment segment = (LineSegment) iterator.Next();
                YPoint start = segment.FirstEndPoint;
                YPoint end = segment.SecondEndPoint;
                if (horizontal && segment.IsHorizontal())
                {
                    allIntervals.Add(new SegmentInterval(start.X, end.X, start.Y, false));
                }
                else if (!horizontal && segment.IsVertical())
                {
                    allIntervals.Add(new SegmentInterval(start.Y, end.Y, start.X, true));
                }
            }
            if (allIntervals.IsEmpty())
            {
                return segments;
            }

            // A coordinate enters sharedCoordinates at the moment its second interval arrives, so
            // it holds exactly those lines with two or more intervals, each listed once.
            ArrayList sharedCoordinates = new ArrayList();
            HashMap byCoordinate = new HashMap();
            IIterator intervalIterator = allIntervals.Iterator();
            while (intervalIterator.HasNext())
            {
                SegmentInterval interval = (SegmentInterval) intervalIterator.Next();
                double coordinate = interval.Coordinate;
                if (!byCoordinate.ContainsKey(coordinate))
                {
                    byCoordinate[coordinate] = new ArrayList();
                }
                ArrayList sameCoordinate = (ArrayList) byCoordinate[coordinate];
                if (sameCoordinate.Count == 1)
                {
                    sharedCoordinates.Add(coordinate);
                }
                sameCoordinate.Add(interval);
            }
            if (sharedCoordinates.IsEmpty())
            {
                return segments;
            }

            YList merged = new YList();
            IIterator coordinateIterator = sharedCoordinates.Iterator();
            while (coordinateIterator.HasNext())
            {
                double coordinate = (double) coordinateIterator.Next();
                ArrayList sameCoordinate = (ArrayList) byCoordinate[coordinate];
                // After sorting by minimum, each interval either merges into the running interval
                // or closes it. For example, at y 5 the intervals [0,4], [3,8] and [10,12] become
                // [0,8] and [10,12].
                Sorting.Sort(sameCoordinate, new IntervalComparer());
                Interval current = ((SegmentInterval) sameCoordinate[0]).Interval;
                for (int i = 1; i < sameCoordinate.Count; i++)
                {
                    SegmentInterval next = (SegmentInterval) sameCoordinate[i];
                    if (next.Interval.Intersects(current, 0d))
                    {
                        current = Interval.Merge(next.Interval, current);
                    }
                    else
                    {
                        merged.Add(CreateSegment(current, next.Coordinate, horizontal));
                        current = next.Interval;
                    }
                    // The last interval of the line is emitted here whether or not it was just
                    // merged, because the loop has no later step that would flush it.
                    if (i == sameCoordinate.Count - 1)
                    {
                        merged.Add(CreateSegment(current, next.Coordinate, horizontal));
                    }
                }
            }

            IIterator segmentIterator = segments.Iterator();
            while (segmentIterator.HasNext())
            {
                LineSegment segment = (LineSegment) segmentIterator.Next();
                double? coordinate = null;
                if (horizontal)
                {
                    if (segment.IsHorizontal())
                    {
                        coordinate = segment.FirstEndPoint.Y;
                    }
                }
                else if (segment.IsVertical())
                {
                    coordinate = segment.FirstEndPoint.X;
                }
                if (coordinate.HasValue)
                {
                    // Removes every input segment on a shared line, since the merged list already
                    // replaces all of them. Segments alone on their line stay as they were.
                    ArrayList sameCoordinate = (ArrayList) byCoordinate[coordinate.Value];
                    if (sameCoordinate != null && sameCoordinate.Count > 1)
                    {
                        segmentIterator.Remove();
                    }
                }
            }
            // The merged segments go after the kept ones; later steps do not depend on this order.
            segments.Splice(merged);
            return segments;
        }

        /// <summary>
        /// Builds the merged segment from the interval's minimum to its maximum, so it always runs
        /// left to right or top to bottom whatever the inputs' directions.
        /// </summary>
        private static LineSegment CreateSegment(Interval interval, double coordinate, bool horizontal)
        {
            if (horizontal)
            {
                return new LineSegment(new YPoint(interval.GetMin(), coordinate), new YPoint(interval.GetMax(), coordinate));
            }
            return new LineSegment(new YPoint(coordinate, interval.GetMin()), new YPoint(coordinate, interval.GetMax()));
        }

        /// <summary>
        /// Returns a band of the given width centered on the segment's axis. Coordinates differing
        /// by less than 1e-06 count as equal, and a segment that is neither horizontal nor vertical
        /// throws.
        /// </summary>
        private static YRectangle GetBounds(YPoint start, YPoint end, double width)
        {
            if (Math.Abs(end.Y - start.Y) < 1e-06)
            {
                YPoint left = end.X < start.X ? end : start;
                // Reference comparison picks the other end point, so equal coordinates still give
                // one left and one right point.
                YPoint right = ReferenceEquals(left, end) ? start : end;
                return new YRectangle(left.X, left.Y - width * 0.5, right.X - left.X, width);
            }
            if (Math.Abs(end.X - start.X) < 1e-06)
            {
                YPoint top = end.Y < start.Y ? end : start;
                YPoint bottom = ReferenceEquals(top, end) ? start : end;
                return new YRectangle(top.X - width * 0.5, top.Y, width, bottom.Y - top.Y);
            }
            throw new InvalidOperationException("Non-orthogonal bus segment");
        }

        internal virtual IList<object> GetBusSegments()
        {
            return busSegments;
        }

        /// <summary>
        /// Expects ConnectBusEdges to have run, since both ends come from edgeToBusNode through the
        /// segment edge stored for each side. Every node on the returned path is marked with this
        /// edge in nodeToEdge.
        /// </summary>
        internal virtual NodeList CalculatePath(Edge edge, EdgeList pathEdges, INodeMap nodeToEdge)
        {
            Node source = (Node) edgeToBusNode.Get(GetSegmentEdge(edge, true));
            Node target = (Node) edgeToBusNode.Get(GetSegmentEdge(edge, false));
            // Both sides attach at the same bus-graph node, so the path is that single node.
            if (source == target)
            {
                nodeToEdge.Set(source, edge);
                return new NodeList(source);
            }

            Edge[] predecessors = new Edge[busGraph.NodeCount()];
            // Runs an undirected shortest path over Euclidean edge lengths. The predecessors
            // array, indexed by node index, holds for each reached node the edge it was reached
            // by.
            ShortestPaths.SingleSourceSingleSink(busGraph, source, target, false, GetEdgeLengths(), predecessors);
            NodeList path = new NodeList();
            // The path is walked back from the target, so nodes are prepended and pathEdges
            // receives edges in target-to-source order.
            Node node = predecessors[target.Index()].Opposite(target);
            if (pathEdges != null)
            {
                pathEdges.Add(predecessors[target.Index()]);
            }
            nodeToEdge.Set(target, edge);
            path.Add(target);
            while (node != source)
            {
                path.AddFirst(node);
                nodeToEdge.Set(node, edge);
                Edge predecessor = predecessors[node.Index()];
                node = predecessor.Opposite(node);
                if (pathEdges != null)
                {
                    pathEdges.Add(predecessor);
                }
            }
            path.AddFirst(source);
            nodeToEdge.Set(source, edge);
            return path;
        }

        /// <summary>
        /// Lengths are computed on the first call and then reused, so they match the bus-graph
        /// edges present at that first call. That is why ConnectBusEdges must finish before any
        /// CalculatePath.
        /// </summary>
        private double[] GetEdgeLengths()
        {
            if (edgeLengths == null)
            {
                edgeLengths = new double[busGraph.EdgeCount()];
                for (IEdgeCursor ec = busGraph.GetEdgeCursor(); ec.Ok; ec.Next())
                {
                    Edge edge = ec.Edge;
                    YPoint source = new YPoint(GetXPos(edge.Source), GetYPos(edge.Source));
                    YPoint target = new YPoint(GetXPos(edge.Target), GetYPos(edge.Target));
                    edgeLengths[edge.Index()] = source.DistanceTo(target);
                }
            }
            return edgeLengths;
        }

        /// <summary>
        /// Returns the bus-graph coordinates of the given nodes in list order.
        /// </summary>
        internal virtual YList GetPoints(NodeList nodes)
        {
            YList points = new YList();
            for (INodeCursor nc = nodes.Nodes(); nc.Ok; nc.Next())
            {
                points.Add(new YPoint(GetXPos(nc.Node), GetYPos(nc.Node)));
            }
            return points;
        }

        /// <summary>
        /// Removes from the layout graph the bus node created for each segment in
        /// CalculateBusGraph.
        /// </summary>
        internal virtual void RemoveBusNodes(LayoutGraph graph)
        {
            IIterator iterator = Iterators.Create<object>(GetBusSegments());
            while (iterator.HasNext())
            {
                BusSegment segment = (BusSegment) iterator.Next();
                graph.RemoveNode(segment.GetBusNode());
            }
        }

        /// <summary>
        /// Runs once per bus segment. It first straightens the start of each bus edge leaving the
        /// segment's bus node, then replaces the segment's single bus-graph edge with a chain
        /// through every distinct attachment position.
        /// </summary>
        internal virtual void ConnectBusEdges(LayoutGraph graph, BusStructure structure)
        {
            edgeToBusNode = Maps.CreateHashedDataMap();
            IIterator iterator = Iterators.Create<object>(GetBusSegments());
            while (iterator.HasNext())
            {
                BusSegment segment = (BusSegment) iterator.Next();
                Node busNode = segment.GetBusNode();
                bool horizontal = segment.IsHorizontal();
                for (IEdgeCursor ec = busNode.GetOutEdgeCursor(null); ec.Ok; ec.Next())
                {
                    Edge edge = ec.Edge;
                    if (structure.IsBusEdge(edge))
                    {
                        AdjustEdgeStart(graph, edge, busNode, horizontal);
                    }
                }
                // Out-edges are ordered by their absolute source point along the segment, so
                // neighbouring attachments are adjacent in the edge order.
                busNode.SortOutEdges(new EdgePositionComparer(graph, horizontal));

                Node source = segment.GetEdge().Source;
                Node target = segment.GetEdge().Target;
                // The segment's edge is removed, and the chain built below connects the same two
                // end nodes through the attachment nodes.
                busGraph.RemoveEdge(segment.GetEdge());
                HashMap nodeAtPosition = new HashMap();
                // Positions are keyed by X on a horizontal segment and by Y on a vertical one, so
                // an attachment at an end coordinate reuses that end node.
                nodeAtPosition[horizontal ? GetXPos(source) : GetYPos(source)] = source;
                nodeAtPosition[horizontal ? GetXPos(target) : GetYPos(target)] = target;
                NodeList nodes = new NodeList();
                nodes.Add(source);
                nodes.Add(target);

                for (IEdgeCursor ec = busNode.GetOutEdgeCursor(null); ec.Ok; ec.Next())
                {
                    Edge edge = ec.Edge;
                    if (!structure.IsBusEdge(edge))
                    {
                        continue;
                    }
                    YPoint point = graph.GetSourcePointAbs(edge);
                    double position = horizontal ? point.X : point.Y;
                    Node node;
                    // Exact double keys decide reuse: edges attaching at the same position share
                    // one node, while any difference creates a new node.
                    if (!nodeAtPosition.ContainsKey(position))
                    {
                        node = busGraph.CreateNode();
                        SetPos(node, point.X, point.Y);
                        nodeAtPosition[position] = node;
                        nodes.Add(node);
                    }
                    else
                    {
                        node = (Node) nodeAtPosition[position];
                    }
                    edgeToBusNode.Set(edge, node);
                }

                // For example, a horizontal segment from x 0 to 10 with attachments at x 7 and 3
                // ends up with edges 0-3, 3-7 and 7-10.
                nodes.Sort(new NodePositionComparer(this, horizontal));
                Node previous = null;
                for (INodeCursor nc = nodes.Nodes(); nc.Ok; nc.Next())
                {
                    Node node = nc.Node;
                    if (previous != null)
                    {
                        busGraph.CreateEdge(previous, node);
                    }
                    previous = node;
                }
            }
        }

        /// <summary>
        /// Stores a polyline for the bus in BusInfo. An existing path is set again unchanged;
        /// otherwise the walk over the current bus graph is rotated to start at its leftmost, then
        /// topmost node and then simplified.
        /// </summary>
        private void UpdatePath()
        {
            BusInfo info = GetBusInfo();
            if (info.Path != null)
            {
                info.SetPath(info.Path);
                return;
            }

            NodeList nodes = new NodeList();
            // With exactly two nodes both are taken in cursor order; otherwise a depth-first walk
            // starts from the node of highest degree, and among equal degrees the first one in the
            // cursor wins.
            if (busGraph.NodeCount() == 2)
            {
                nodes.AddAll(busGraph.GetNodeCursor());
            }
            else
            {
                Node start = null;
                for (INodeCursor nc = busGraph.GetNodeCursor(); nc.Ok; nc.Next())
                {
                    Node node = nc.Node;
                    if (start == null || node.Degree() > start.Degree())
                    {
                        start = node;
                    }
                }
                BusPathCollector collector = new BusPathCollector(nodes);
                collector.SetDirectedMode(false);
                collector.Start(busGraph, start);
            }

            Node topLeft = nodes.FirstNode();
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            for (INodeCursor nc = nodes.Nodes(); nc.Ok; nc.Next())
            {
                Node node = nc.Node;
                double nodeX = x.GetDouble(node);
                double nodeY = y.GetDouble(node);
                // Lowest X wins, and on equal X the lower Y wins.
                if (nodeX < minX || (nodeX == minX && nodeY < minY))
                {
                    topLeft = node;
                    minX = nodeX;
                    minY = nodeY;
                }
            }
            // Moves leading nodes to the end until topLeft is first, then appends topLeft again so
            // the walk returns to where it starts.
            while (nodes.FirstNode() != topLeft)
            {
                nodes.AddLast(nodes.PopNode());
            }
            nodes.AddLast(topLeft);

            YList points = new YList();
            for (INodeCursor nc = nodes.Nodes(); nc.Ok; nc.Next())
            {
                Node node = nc.Node;
                points.Add(new YPoint(x.GetDouble(node), y.GetDouble(node)));
            }
            RemoveCollinearBends(points);
            TrimMirroredEnd(points);
            info.SetPath(new YPointPath(points));
        }

        /// <summary>
        /// Drops as many points from the end as mirror the start. For example, A B C B A gives two
        /// matches, at i 0 and i 1, so the last two points are removed and A B C remains.
        /// </summary>
        private static void TrimMirroredEnd(YList points)
        {
            int count = points.Count;
            YPoint[] array = (YPoint[]) points.ToArray(new YPoint[count]);
            int matching = 0;
            for (int i = 0; i < count / 2 && array[i].Equals(array[count - i - 1]); i++)
            {
                matching++;
            }
            for (int i = 0; i < matching; i++)
            {
                points.RemoveCell(points.LastCell);
            }
        }

        /// <summary>
        /// Needs at least two points, since the second cell is read without a check. A middle point
        /// is removed when it lies on the straight run between its neighbours; after a removal the
        /// previous point stays so the next triple spans the gap.
        /// </summary>
        private static void RemoveCollinearBends(YList points)
        {
            ListCell firstCell = points.FirstCell;
            YPoint previous = (YPoint) firstCell.Info;
            ListCell middleCell = firstCell.Succ();
            YPoint middle = (YPoint) middleCell.Info;
            ListCell nextCell;
            for (ListCell cell = middleCell.Succ(); cell != null; cell = nextCell)
            {
                YPoint current = (YPoint) cell.Info;
                nextCell = cell.Succ();
                if (IsRedundant(previous, middle, current))
                {
                    points.RemoveCell(middleCell);
                }
                else
                {
                    previous = middle;
                }
                middleCell = cell;
                middle = current;
            }
        }

        private static bool IsRedundant(YPoint p, YPoint q, YPoint r)
        {
            return GeometryUtil.IsCollinear(p, q, r) && IsBetween(p, q, r);
        }

        /// <summary>
        /// Q lies between P and R when each axis moves the same way on both steps. Along x 0 to 5
        /// to 10 both comparisons are false, so Q counts as between; for 0 to 10 to 5 they differ,
        /// so a reversal is kept.
        /// </summary>
        private static bool IsBetween(YPoint p, YPoint q, YPoint r)
        {
            return (p.X > q.X) == (q.X > r.X) && (p.Y > q.Y) == (q.Y > r.Y);
        }

        /// <summary>
        /// Splits the bus graph into closed walks that cover what remains after the used edges are
        /// set aside. Returns null when none is found, and every hidden edge is shown again before
        /// returning.
        /// </summary>
        internal virtual IList<object> CalculateSubPaths(EdgeList usedEdges, INodeMap nodeToEdge)
        {
            GraphHider hider = new GraphHider(busGraph);
            ArrayList result = null;
            for (INodeCursor nc = busGraph.GetNodeCursor(); nc.Ok; nc.Next())
            {
                Node node = nc.Node;
                // Repeatedly hides dangling chains whose end node no path uses, walking inward
                // until a node of another degree or one marked in nodeToEdge is reached.
                while (node.Degree() == 1 && nodeToEdge.Get(node) == null)
                {
                    Edge edge = node.GetEdgeCursor().Edge;
                    hider.Hide(edge);
                    node = edge.Opposite(node);
                }
            }

            // Runs while dangling chains are hidden, so the bus path is built only from the part
            // of the graph that paths use.
            UpdatePath();
            HashSet usedNodes = new HashSet();
            // Used edges that belong to the bus graph are hidden, and their end nodes become the
            // possible starting points for the walks.
            for (IEdgeCursor ec = usedEdges.Edges(); ec.Ok; ec.Next())
            {
                Edge edge = ec.Edge;
                if (busGraph.Contains(edge))
                {
                    usedNodes.Add(edge.Source);
                    usedNodes.Add(edge.Target);
                    hider.Hide(edge);
                }
            }

            NodeList candidates = new NodeList();
            for (INodeCursor nc = busGraph.GetNodeCursor(); nc.Ok; nc.Next())
            {
                Node node = nc.Node;
                if (node.Degree() > 0 && usedNodes.Contains(node))
                {
                    candidates.Add(node);
                }
            }

            while (busGraph.EdgeCount() > 0 && !candidates.IsEmpty())
            {
                Node start = candidates.PopNode();
                // Earlier walks may already have hidden every edge at this node.
                if (start.Degree() == 0)
                {
                    continue;
                }
                NodeList path = new NodeList();
                SubPathCollector collector = new SubPathCollector(path);
                collector.SetDirectedMode(false);
                collector.Start(busGraph, start);
                if (path.IsEmpty())
                {
                    continue;
                }
                Node previous = null;
                // Each edge between consecutive walk nodes is hidden so that later walks cannot
                // repeat it.
                for (INodeCursor pc = path.Nodes(); pc.Ok; pc.Next())
                {
                    Node node = pc.Node;
                    if (previous != null)
                    {
                        Edge edge = node.GetEdgeTo(previous);
                        if (edge != null)
                        {
                            hider.Hide(edge);
                        }
                    }
                    previous = node;
                }
                // The start node is added at both ends, so each walk begins and ends at the node
                // where it joins the used edges.
                path.AddFirst(start);
                path.Add(start);
                if (result == null)
                {
                    result = new ArrayList();
                }
                result.Add(path);
            }
            hider.UnhideAll();
            return result;
        }

        /// <summary>
        /// Requires the edge to leave the bus node. When the edge's last step runs parallel to the
        /// bus but off its axis, two bends one unit before the end point lead it onto the bus axis.
        /// When it runs across the bus, its relative source point is centered on the bus axis.
        /// </summary>
        private static void AdjustEdgeStart(LayoutGraph graph, Edge edge, Node busNode, bool horizontal)
        {
            if (edge.Source != busNode)
            {
                throw new InvalidOperationException("Bus node not at source side!");
            }
            YList path = graph.GetPathList(edge);
            YPoint secondPoint = (YPoint) path.FirstCell.Succ().Info;
            YPoint endPoint = (YPoint) path.Last;
            // The orientation of the edge is judged by its second and last points, using the same
            // 1e-06 tolerance as GetBounds.
            bool endHorizontal = Math.Abs(endPoint.Y - secondPoint.Y) < 1e-06;
            if (endHorizontal == horizontal)
            {
                double busCoordinate = horizontal ? graph.GetCenterY(busNode) : graph.GetCenterX(busNode);
                double edgeCoordinate = endHorizontal ? endPoint.Y : endPoint.X;
                if (Math.Abs(busCoordinate - edgeCoordinate) > 1e-06)
                {
                    YList points = graph.GetPoints(edge);
                    if (horizontal)
                    {
                        bool rightwards = endPoint.X > secondPoint.X;
                        // For example, a horizontal bus at y 0 with second point (0,5) and end
                        // (10,5) runs rightwards. The bends become (9,0) then (9,5), and the
                        // source point is finally set to (10,0).
                        double bendX = rightwards ? endPoint.X - 1d : endPoint.X + 1d;
                        points.AddFirst(new YPoint(bendX, endPoint.Y));
                        points.AddFirst(new YPoint(bendX, busCoordinate));
                        graph.SetSourcePointAbs(edge, new YPoint(rightwards ? endPoint.X + 1d : endPoint.X - 1d, busCoordinate));
                        graph.SetSourcePointAbs(edge, new YPoint(endPoint.X, busCoordinate));
                    }
                    else
                    {
                        double bendY = endPoint.Y > secondPoint.Y ? endPoint.Y - 1d : endPoint.Y + 1d;
                        points.AddFirst(new YPoint(endPoint.X, bendY));
                        points.AddFirst(new YPoint(busCoordinate, bendY));
                        graph.SetSourcePointAbs(edge, new YPoint(busCoordinate, endPoint.Y));
                    }
                    graph.SetPoints(edge, points);
                }
            }
            else
            {
                // The relative source point keeps its offset along the bus and loses the offset
                // across it, so the edge starts on the bus center line.
                YPoint sourcePoint = graph.GetSourcePointRel(edge);
                graph.SetSourcePointRel(edge, new YPoint(endHorizontal ? 0d : sourcePoint.X, endHorizontal ? sourcePoint.Y : 0d));
            }
        }

	    /// <summary>
	    /// Exact equality with no tolerance; CrossingHandler uses it and IsSameValue to recognise
	    /// touching end points.
	    /// </summary>
	    internal static bool IsSamePoint(YPoint p, YPoint q) {
	        return (p.X == q.X && p.Y == q.Y);
	    }

	    internal static bool IsSameValue(double v, double w) {
	        return (v == w);
	    }

        /// <summary>
        /// Splits segments where they cross the boxes of obstacle nodes, which are the nodes for
        /// which the data provider under ObstacleNodesKey returns true. Without that provider, or
        /// with no such node, the segments are returned unchanged.
        /// </summary>
        private YList SplitAtNodes(LayoutGraph graph, YList segments, HashMap originals)
        {
            IDataProvider obstacles = graph.GetDataProvider(BusRouterKeys.ObstacleNodesKey);
            if (obstacles == null)
            {
                return segments;
            }

            YList objects = new YList();
            for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
            {
                Node node = nc.Node;
                if (obstacles.GetBool(node))
                {
                    objects.Add(new NodeBox(graph, node));
                }
            }
            if (objects.IsEmpty())
            {
                return segments;
            }

            ArrayList items = new ArrayList(segments.Count);
            IIterator segmentIterator = segments.Iterator();
            while (segmentIterator.HasNext())
            {
                SegmentItem item = new SegmentItem((LineSegment) segmentIterator.Next());
                // Boxes and segment items share one sweep. NodeCrossingHandler ignores pairs that
                // are not a box with a segment, and records the split points on the item.
                objects.Add(item);
                items.Add(item);
            }

            SweepLine.Calculate(objects, new NodeCrossingHandler());
            YList result = new YList();
            IIterator itemIterator = items.Iterator();
            while (itemIterator.HasNext())
            {
                SegmentItem item = (SegmentItem) itemIterator.Next();
                LineSegment segment = item.GetSegment();
                YList points = item.GetSplitPoints();
                if (points == null)
                {
                    result.Add(segment);
                    continue;
                }
                Sorting.Sort(points, new PointOrderComparer(segment));
                points.AddFirst(segment.FirstEndPoint);
                points.Add(segment.SecondEndPoint);
                YPoint previous = null;
                IIterator pointIterator = points.Iterator();
                while (pointIterator.HasNext())
                {
                    YPoint current = (YPoint) pointIterator.Next();
                    if (previous != null)
                    {
                        LineSegment part = new LineSegment(previous, current);
                        originals[part] = GetOriginalSegment(segment, originals);
                        result.AddFirst(part);
                    }
                    previous = current;
                }
            }
            return result;
        }

        /// <summary>
        /// Follows one step through originals. Because each piece stores the original of its
        /// parent, a piece split twice still maps to the first input segment; a segment never split
        /// maps to itself.
        /// </summary>
        private static LineSegment GetOriginalSegment(LineSegment segment, HashMap originals)
        {
            LineSegment original = (LineSegment) originals[segment];
            if (original != null)
            {
                return original;
            }
            return segment;
        }

        /// <summary>
        /// Orders intervals by their minimum only, which is what the merge loop in
        /// MergeCollinearSegments needs.
        /// </summary>
        private sealed class IntervalComparer : IComparer<object>
        {
            public int Compare(object a, object b)
            {
                SegmentInterval first = (SegmentInterval) a;
                SegmentInterval second = (SegmentInterval) b;
                return Comparers.Compare(first.GetMin(), second.GetMin());
            }
        }

        /// <summary>
        /// Orders edges by the X (horizontal) or Y (vertical) of their absolute source point.
        /// </summary>
        private sealed class EdgePositionComparer : IComparer<object>
        {
            private readonly LayoutGraph graph;
            private readonly bool horizontal;

            public EdgePositionComparer(LayoutGraph graph, bool horizontal)
            {
                this.graph = graph;
                this.horizontal = horizontal;
            }

            public int Compare(object a, object b)
            {
                YPoint first = graph.GetSourcePointAbs((Edge) a);
                YPoint second = graph.GetSourcePointAbs((Edge) b);
                if (horizontal)
                {
                    return Comparers.Compare(first.X, second.X);
                }
                return Comparers.Compare(first.Y, second.Y);
            }
        }

        /// <summary>
        /// Orders bus-graph nodes by X or Y through the router's coordinate maps, matching the keys
        /// used in ConnectBusEdges.
        /// </summary>
        private sealed class NodePositionComparer : IComparer<object>
        {
            private readonly bool horizontal;
            private readonly BusRouter router;

            public NodePositionComparer(BusRouter router, bool horizontal)
            {
                this.router = router;
                this.horizontal = horizontal;
            }

            public int Compare(object a, object b)
            {
                double first = horizontal ? router.GetXPos((Node) a) : router.GetYPos((Node) a);
                double second = horizontal ? router.GetXPos((Node) b) : router.GetYPos((Node) b);
                return Comparers.Compare(first, second);
            }
        }

        /// <summary>
        /// Depth-first collector that appends a node when it is first visited and again whenever
        /// the traversal returns to it, skipping an immediate repeat. The result is a walk along
        /// bus-graph edges.
        /// </summary>
        private sealed class BusPathCollector : Dfs
        {
            /// <summary>
            /// The last node appended, compared with the next one to avoid consecutive duplicates.
            /// </summary>
            internal Node lastNode;
            private readonly NodeList nodes;

            public BusPathCollector(NodeList nodes)
            {
                this.nodes = nodes;
            }

            protected override void PreVisit(Node node, int dfsNumber)
            {
                nodes.Add(node);
                lastNode = node;
            }

            protected override void PostVisit(Node node, int dfsNumber, int completionNumber)
            {
                if (lastNode != node)
                {
                    nodes.Add(node);
                }
                lastNode = node;
            }

            protected override void PostTraverse(Edge edge, Node node)
            {
                Node opposite = edge.Opposite(node);
                if (lastNode != opposite)
                {
                    nodes.Add(opposite);
                }
                lastNode = opposite;
            }
        }

        /// <summary>
        /// Same walk rules as BusPathCollector, used by CalculateSubPaths on the graph with hidden
        /// edges.
        /// </summary>
        private sealed class SubPathCollector : Dfs
        {
            internal Node lastNode;
            private readonly NodeList nodes;

            public SubPathCollector(NodeList nodes)
            {
                this.nodes = nodes;
            }

            protected override void PreVisit(Node node, int dfsNumber)
            {
                nodes.Add(node);
                lastNode = node;
            }

            protected override void PostVisit(Node node, int dfsNumber, int completionNumber)
            {
                if (lastNode != node)
                {
                    nodes.Add(node);
                }
                lastNode = node;
            }

            protected override void PostTraverse(Edge edge, Node node)
            {
                Node opposite = edge.Opposite(node);
                if (lastNode != opposite)
                {
                    nodes.Add(opposite);
                }
                lastNode = opposite;
            }
        }

        /// <summary>
        /// Collects, for each segment, the points where the sweep line found it crossing or
        /// touching another segment.
        /// </summary>
        private class CrossingHandler : SweepLine.IIntersectionHandler
        {
            private readonly HashMap splitPoints;
            private bool hasCrossings;

            internal CrossingHandler(HashMap splitPoints)
            {
                this.splitPoints = splitPoints;
                this.hasCrossings = false;
            }

            internal virtual bool HasCrossings()
            {
                return hasCrossings;
            }

            public virtual void HandleIntersection(object a, object b)
            {
                LineSegment first = (LineSegment) a;
                LineSegment second = (LineSegment) b;
                YPoint intersection = LineSegment.GetIntersection(first, second);
                // Only a horizontal and a vertical segment may meet, so a reported pair of equal
                // orientation is rejected.
                if (first.IsHorizontal() == second.IsHorizontal())
                {
                    throw new InvalidOperationException("'Intersection' between segments of same orientation");
                }

                YPoint firstSplit = null;
                YPoint secondSplit = null;
                if (intersection != null)
                {
                    firstSplit = intersection;
                    secondSplit = intersection;
                }
                else
                {
                    // Without a proper intersection the pair is checked for a T-junction, where an
                    // end point of one segment lies on the other segment's line.
                    LineSegment vertical = first.IsVertical() ? first : second;
                    LineSegment horizontal = ReferenceEquals(first, vertical) ? second : first;
                    YPoint horizontalStart = horizontal.FirstEndPoint;
                    YPoint horizontalEnd = horizontal.SecondEndPoint;
                    double crossY = horizontalStart.Y;
                    YPoint verticalStart = vertical.FirstEndPoint;
                    YPoint verticalEnd = vertical.SecondEndPoint;
                    double crossX = verticalStart.X;

                    // The horizontal segment is split when a vertical end point has its Y and is
                    // not one of its own end points. For example, vertical (5,0)-(5,8) splits
                    // horizontal (0,0)-(10,0) at (5,0), while the vertical segment stays whole.
                    bool splitHorizontal =
                        (IsSameValue(verticalStart.Y, crossY) && !IsSamePoint(verticalStart, horizontalStart) && !IsSamePoint(verticalStart, horizontalEnd))
                        || (IsSameValue(verticalEnd.Y, crossY) && !IsSamePoint(verticalEnd, horizontalStart) && !IsSamePoint(verticalEnd, horizontalEnd));
                    bool splitVertical =
                        (IsSameValue(horizontalStart.X, crossX) && !IsSamePoint(horizontalStart, verticalStart) && !IsSamePoint(horizontalStart, verticalEnd))
                        || (IsSameValue(horizontalEnd.X, crossX) && !IsSamePoint(horizontalEnd, verticalStart) && !IsSamePoint(horizontalEnd, verticalEnd));

                    // At most one of the two segments is split, with the horizontal split tried
                    // first.
                    if (splitHorizontal)
                    {
                        if (!ReferenceEquals(first, vertical))
                        {
                            firstSplit = new YPoint(crossX, crossY);
                        }
                        else
                        {
                            secondSplit = new YPoint(crossX, crossY);
                        }
                    }
                    else if (splitVertical)
                    {
                        if (!ReferenceEquals(first, vertical))
                        {
                            secondSplit = new YPoint(crossX, crossY);
                        }
                        else
                        {
                            firstSplit = new YPoint(crossX, crossY);
                        }
                    }
                }

                // Any recorded split point marks the run as having crossings, which
                // SplitAtCrossings uses to choose between splitting and its no-crossing cases.
                if (firstSplit != null)
                {
                    hasCrossings = true;
                    if (!splitPoints.ContainsKey(first))
                    {
                        splitPoints[first] = new YList();
                    }
                    ((YList) splitPoints[first]).Add(firstSplit);
                }
                if (secondSplit != null)
                {
                    hasCrossings = true;
                    if (!splitPoints.ContainsKey(second))
                    {
                        splitPoints[second] = new YList();
                    }
                    ((YList) splitPoints[second]).Add(secondSplit);
                }
            }
        }

        /// <summary>
        /// The bounding box is read once at construction, so it reflects the node's bounds at that
        /// moment.
        /// </summary>
        private class NodeBox : IPlaneObject
        {
            private readonly YRectangle bounds;

            internal NodeBox(LayoutGraph graph, Node node)
            {
                bounds = graph.GetBoundingBox(node);
            }

            public virtual YRectangle BoundingBox
            {
                get { return bounds; }
            }
        }

        /// <summary>
        /// Wraps a segment for the sweep line and gathers its split points; the split list stays
        /// null until the first point is added.
        /// </summary>
        private class SegmentItem : IPlaneObject
        {
            private readonly LineSegment segment;
            private YList splitPoints;

            internal SegmentItem(LineSegment segment)
            {
                this.segment = segment;
            }

            public virtual YRectangle BoundingBox
            {
                get { return segment.BoundingBox; }
            }

            internal virtual LineSegment GetSegment()
            {
                return segment;
            }

            internal virtual void AddSplitPoint(YPoint point)
            {
                // Null is skipped, so a box side that misses the segment adds nothing.
                if (point != null)
                {
                    if (splitPoints == null)
                    {
                        splitPoints = new YList();
                    }
                    splitPoints.Add(point);
                }
            }

            internal virtual YList GetSplitPoints()
            {
                return splitPoints;
            }
        }

        /// <summary>
        /// Splits a segment at the box sides that run across it: the left and right sides for a
        /// horizontal segment, the top and bottom for a vertical one.
        /// </summary>
        private class NodeCrossingHandler : SweepLine.IIntersectionHandler
        {
            public virtual void HandleIntersection(object a, object b)
            {
                NodeBox box;
                SegmentItem item;
                if (a is NodeBox && b is SegmentItem)
                {
                    box = (NodeBox) a;
                    item = (SegmentItem) b;
                }
                else if (a is SegmentItem && b is NodeBox)
                {
                    box = (NodeBox) b;
                    item = (SegmentItem) a;
                }
                else
                {
                    return;
                }

                YRectangle bounds = box.BoundingBox;
                LineSegment segment = item.GetSegment();
                if (segment.IsHorizontal())
                {
                    LineSegment left = new LineSegment(new YPoint(bounds.X, bounds.Y), new YPoint(bounds.X, bounds.Y + bounds.Height));
                    item.AddSplitPoint(LineSegment.GetIntersection(left, segment));
                    LineSegment right = new LineSegment(new YPoint(bounds.X + bounds.Width, bounds.Y), new YPoint(bounds.X + bounds.Width, bounds.Y + bounds.Height));
                    item.AddSplitPoint(LineSegment.GetIntersection(right, segment));
                }
                else
                {
                    LineSegment top = new LineSegment(new YPoint(bounds.X, bounds.Y), new YPoint(bounds.X + bounds.Width, bounds.Y));
                    item.AddSplitPoint(LineSegment.GetIntersection(top, segment));
                    LineSegment bottom = new LineSegment(new YPoint(bounds.X, bounds.Y + bounds.Height), new YPoint(bounds.X + bounds.Width, bounds.Y + bounds.Height));
                    item.AddSplitPoint(LineSegment.GetIntersection(bottom, segment));
                }
            }
        }

        /// <summary>
        /// Orders points along the segment from its first end point toward its second. For example,
        /// for (10,0)-(0,0) the comparison is reversed, so x 7 sorts before x 3.
        /// </summary>
        private class PointOrderComparer : IComparer<object>
        {
            private readonly LineSegment segment;

            public PointOrderComparer(LineSegment segment)
            {
                this.segment = segment;
            }

            public virtual int Compare(object a, object b)
            {
                YPoint first = (YPoint) a;
                YPoint second = (YPoint) b;
                if (segment.IsHorizontal())
                {
                    if (segment.FirstEndPoint.X < segment.SecondEndPoint.X)
                    {
                        return Comparers.Compare(first.X, second.X);
                    }
                    return -Comparers.Compare(first.X, second.X);
                }
                if (segment.FirstEndPoint.Y < segment.SecondEndPoint.Y)
                {
                    return Comparers.Compare(first.Y, second.Y);
                }
                return -Comparers.Compare(first.Y, second.Y);
            }
        }
	}
}
