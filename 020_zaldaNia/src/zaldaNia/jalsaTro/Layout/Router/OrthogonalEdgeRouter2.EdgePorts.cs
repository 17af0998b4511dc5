/*
 * Decides where edge ends may attach to their nodes and turns those choices into connections in
 * the routing graph. PrepareEdgePorts stores filtered port candidates on each edge's
 * EdgeRouteRequest from edgeDataMap, and gives a node's own BorderPortTable candidates to ends
 * that are empty or unrestricted. AssignPortOffsets then ties fixed candidates to side slots as
 * group entries; RouteAllEdges runs both through InitializeEdgeFlags before it routes the edges in
 * SegmentPlanner order. BuildRoute reads those requests to link an end's routing node with slot
 * nodes and side segments, widening its choice in stages while the result is empty.
 * HasFreePortCapacity and CanPlacePort check the per-node tables in nodePortData, which
 * ComputeEdgePortSides fills with the sides and points that finished paths use; side codes here
 * are 1 north, 2 south, 4 east and 8 west.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router
{
    public partial class OrthogonalEdgeRouter2 : LayoutStage
    {
        /**
		 * Collects the port candidates of all edges and hands the candidates of a node
		 * to those edge ends that are not restricted yet.
		 */
        private void PrepareEdgePorts()
        {
            // First pass: for every edge in the geometry, the source and target candidate
            // collections are each fetched, then filtered, then stored on the edge's route
            // request.
            IEdgeCursor ec = this.geometry.CreateEdgeCursor();
            while (ec.Ok)
            {
                Edge edge = ec.Edge;
                // The cast assumes edgeDataMap already holds an EdgeRouteRequest for each edge of
                // the geometry, since request is used below without a null check.
                EdgeRouteRequest request = (EdgeRouteRequest)this.edgeDataMap.Get(edge);
                ICollection sourceCandidates = EdgePathCollector.GetPortCandidates(this.geometry, edge, true);
                sourceCandidates = EdgePathCollector.FilterPortCandidates(this.geometry, edge, sourceCandidates, true);
                ICollection targetCandidates = EdgePathCollector.GetPortCandidates(this.geometry, edge, false);
                targetCandidates = EdgePathCollector.FilterPortCandidates(this.geometry, edge, targetCandidates, false);
                // Matching self-loop candidates needs both collections to exist, so a null side is
                // replaced by an empty one-slot list, and the matched lists are what get stored.
                if (edge.SelfLoop)
                {
                    if (sourceCandidates == null)
                    {
                        sourceCandidates = new ObjectList(1);
                    }
                    if (targetCandidates == null)
                    {
                        targetCandidates = new ObjectList(1);
                    }
                    EdgePathCollector.MatchSelfLoopCandidates(this.geometry, edge, sourceCandidates, targetCandidates);
                }
                request.SetPortCandidates(true, sourceCandidates);
                request.SetPortCandidates(false, targetCandidates);
                ec.Next();
            }

            // The second pass runs only when the geometry offers per-node SlotCounts under
            // NodeDpKey; without that provider every end keeps the candidates set in the first
            // pass.
            IDataAccessor nodeCandidates = this.geometry.GetDataProvider(SlotCounts.NodeDpKey);
            if (nodeCandidates == null)
            {
                return;
            }
            INodeCursor nc = this.geometry.CreateNodeCursor();
            while (nc.Ok)
            {
                Node node = nc.Node;
                // Nodes without SlotCounts are skipped, so this pass creates tables only for nodes
                // that carry such data.
                if (nodeCandidates.Get(node) != null)
                {
                    BorderPortTable table = this.GetOrCreateNodePorts(node);
                    IEdgeCursor nodeEdges = node.CreateEdgeCursor();
                    while (nodeEdges.Ok)
                    {
                        Edge edge = nodeEdges.Edge;
                        EdgeRouteRequest request = (EdgeRouteRequest)this.edgeDataMap.Get(edge);
                        // For a self loop Source equals the node, so atSource is true each time
                        // this loop meets that edge, and only its source end is rewritten here.
                        bool atSource = edge.Source.Equals(node);
                        ICollection candidates = request.GetPortCandidates(atSource);
                        // HasFreeSide is true when the end already has a fixed or
                        // direction-restricted candidate, and such ends keep theirs. Ends with
                        // null, empty or fully unrestricted candidates receive every candidate of
                        // the node's table and are flagged as using node candidates.
                        if (!HasFreeSide(candidates))
                        {
                            request.SetPortCandidates(atSource, (ICollection)table.GetAllCandidates());
                            request.SetNodeCandidates(true, atSource);
                        }
                        nodeEdges.Next();
                    }
                }
                nc.Next();
            }
        }

        /**
		 * Returns true if one of the candidates is fixed or does not allow all four directions.
		 */
        private static bool HasFreeSide(ICollection candidates)
        {
            // Null or empty counts as unrestricted, which lets PrepareEdgePorts replace the
            // collection with the node's candidates.
            if (candidates == null || candidates.Empty)
            {
                return false;
            }
            // Stops at the first candidate that is fixed or lacks any of the four directions; if
            // no candidate is fixed and each allows all four, the result is false.
            IIterator it = candidates.GetIterator();
            while (it.HasNext)
            {
                PortCandidate candidate = (PortCandidate)it.Next();
                if (candidate.Fixed)
                {
                    return true;
                }
                if (!candidate.HasDirection(PortDirections.North)
                        || !candidate.HasDirection(PortDirections.South)
                        || !candidate.HasDirection(PortDirections.East)
                        || !candidate.HasDirection(PortDirections.West))
                {
                    return true;
                }
            }
            return false;
        }

        private void InitializeEdgeFlags()
        {
            // Candidates must be prepared first, because AssignPortOffsets and ClearFixedPorts
            // read them back from the route requests.
            this.PrepareEdgePorts();
            // Marks which edges belong to edgeGraph; the map comes from the geometry and is handed
            // back with DisposeEdgeMap at the end.
            IEdgeMap handled = this.geometry.CreateEdgeMap();
            IEdgeCursor ec = this.edgeGraph.Edges();
            while (ec.Ok)
            {
                Edge edge = ec.Edge;
                // Only edges of edgeGraph get their fixed candidates registered at side slots,
                // both ends each.
                this.AssignPortOffsets(edge, true);
                this.AssignPortOffsets(edge, false);
                handled.SetBool(edge, true);
                ec.Next();
            }
            // Edges that are in the geometry but not in edgeGraph are not registered at slots;
            // ClearFixedPorts may instead mark their ends fixed.
            IEdgeCursor allEdges = this.geometry.CreateEdgeCursor();
            while (allEdges.Ok)
            {
                Edge edge = allEdges.Edge;
                if (!handled.GetBool(edge))
                {
                    this.ClearFixedPorts(edge, true);
                    this.ClearFixedPorts(edge, false);
                }
                allEdges.Next();
            }
            this.geometry.DisposeEdgeMap(handled);
        }

        /**
		 * Registers the fixed port candidates of an edge end at the matching node side slots.
		 */
        private void AssignPortOffsets(Edge edge, bool atSource)
        {
            EdgeRouteRequest request = (EdgeRouteRequest)this.edgeDataMap.Get(edge);
            Node node = atSource ? edge.Source : edge.Target;
            ICollection candidates = request.GetPortCandidates(atSource);
            // The list is created before the emptiness check; an end without candidates returns
            // with its group entries left as they were.
            DoublyLinkedList entries = new DoublyLinkedList();
            if (candidates == null || candidates.Empty)
            {
                return;
            }
            bool allFixed = true;
            IIterator it = candidates.GetIterator();
            while (it.HasNext)
            {
                PortCandidate candidate = (PortCandidate)it.Next();
                // Free candidates register nothing here; they only clear allFixed, which decides
                // what happens when no slot is found.
                if (!candidate.Fixed)
                {
                    allFixed = false;
                    continue;
                }
                // A slot is looked up at the coordinate along that side (x for north and south, y
                // for east and west), and AddEdge receives the opposite side's code, e.g. 2 for a
                // north slot. A candidate allowing several directions can yield one entry per
                // direction.
                if (candidate.HasDirection(PortDirections.North))
                {
                    // Example: a node center x of 100 and an XOffset of -20 look up the north slot
                    // at x 80.
                    double x = this.geometry.GetCenterX(node) + candidate.XOffset;
                    EdgeRouteInfo slot = this.FindSideSlot(node, x, (sbyte)1);
                    if (slot != null)
                    {
                        ((BendPenaltyInfo)(object)slot).AddEdge(edge, x, (sbyte)2, atSource);
                        entries.Add(new EdgeRouteRequest.GroupEntry(slot, candidate));
                    }
                }
                if (candidate.HasDirection(PortDirections.South))
                {
                    double x = this.geometry.GetCenterX(node) + candidate.XOffset;
                    EdgeRouteInfo slot = this.FindSideSlot(node, x, (sbyte)2);
                    if (slot != null)
                    {
                        ((BendPenaltyInfo)(object)slot).AddEdge(edge, x, (sbyte)1, atSource);
                        entries.Add(new EdgeRouteRequest.GroupEntry(slot, candidate));
                    }
                }
                if (candidate.HasDirection(PortDirections.East))
                {
                    double y = this.geometry.GetCenterY(node) + candidate.YOffset;
                    EdgeRouteInfo slot = this.FindSideSlot(node, y, (sbyte)4);
                    if (slot != null)
                    {
                        ((BendPenaltyInfo)(object)slot).AddEdge(edge, y, (sbyte)8, atSource);
                        entries.Add(new EdgeRouteRequest.GroupEntry(slot, candidate));
                    }
                }
                if (candidate.HasDirection(PortDirections.West))
                {
                    double y = this.geometry.GetCenterY(node) + candidate.YOffset;
                    EdgeRouteInfo slot = this.FindSideSlot(node, y, (sbyte)8);
                    if (slot != null)
                    {
                        ((BendPenaltyInfo)(object)slot).AddEdge(edge, y, (sbyte)4, atSource);
                        entries.Add(new EdgeRouteRequest.GroupEntry(slot, candidate));
                    }
                }
            }
            // When every candidate is fixed but none found a slot, the edge goes to reroutedEdges
            // and its end gets no group entries.
            if (allFixed && entries.Empty)
            {
                reroutedEdges.Add(edge);
                return;
            }
            // With at least one free candidate and no slot, the end keeps no entries, and
            // BuildRoute works from the free candidates alone.
            if (entries.Empty)
            {
                return;
            }
            // The stored slot and candidate pairs are what BuildRoute later connects to slot nodes
            // through nodeMap.
            request.SetGroupEntries(atSource, entries);
        }

        private void ClearFixedPorts(Edge edge, bool atSource)
        {
            EdgeRouteRequest request = (EdgeRouteRequest)this.edgeDataMap.Get(edge);
            ICollection candidates = request.GetPortCandidates(atSource);
            // The end is marked fixed only when its collection holds exactly one candidate and
            // that candidate is fixed; every other case leaves the request unchanged.
            if (candidates != null && candidates.Count == 1
                    && ((PortCandidate)candidates.GetIterator().Next()).Fixed)
            {
                request.SetFixed(atSource, true);
            }
        }

        private void RouteAllEdges()
        {
            // Counters and buffers are reset so that each call starts from zero.
            this.horizontalCount = 0;
            this.badEdgeCount = 0;
            dijkstraRunCount = 0;
            this.conflictSegments = new RoutingBuffer(false);
            this.allEdgesTime = new RoutingBuffer();
            // Must run before the planner, so every request already carries its candidates and
            // group entries before any edge is routed.
            this.InitializeEdgeFlags();
            SegmentPlanner planner = new SegmentPlanner(this.geometry, this.edgeGraph, this);
            EdgeList order = planner.CreateRoutingOrder();
            // Edges are routed one at a time in the order the planner returns; Stop is called on
            // allEdgesTime after the last one.
            IEdgeCursor ec = order.Edges();
            while (ec.Ok)
            {
                Edge edge = ec.Edge;
                RouteEdge(edge);
                ec.Next();
            }
            this.allEdgesTime.Stop();
        }

        /**
		 * Creates the edges that connect the routing node of an edge end with the side segments of its node.
		 */
        private EdgeList BuildRoute(Edge edge, Node node, Node routingNode, bool atSource)
        {
            // Collects new graph edges from routingNode toward slot nodes or side segments; when a
            // candidate is involved it is stored for the new edge in edgeOffsets or passed to
            // AddEdgesForSegments.
            EdgeList result = new EdgeList();
            EdgeRouteRequest request = (EdgeRouteRequest)this.edgeDataMap.Get(edge);
            ICollection candidates = request.GetPortCandidates(atSource);
            if (candidates == null || candidates.Empty)
            {
                // Without candidates the layout mode picks the sides: 2 links west and east
                // segments, 1 links north and south, any other value defers to CreateSegmentEdges.
                if (this.layoutMode == 2)
                {
                    NodeSideLists sides = (NodeSideLists)this.nodeBoxes.Get(node);
                    this.AddEdgesForSegments(sides.WestSegments, routingNode, result, null);
                    this.AddEdgesForSegments(sides.EastSegments, routingNode, result, null);
                }
                else if (this.layoutMode == 1)
                {
                    NodeSideLists sides = (NodeSideLists)this.nodeBoxes.Get(node);
                    this.AddEdgesForSegments(sides.NorthSegments, routingNode, result, null);
                    this.AddEdgesForSegments(sides.SouthSegments, routingNode, result, null);
                }
                else
                {
                    this.CreateSegmentEdges(node, routingNode, result);
                }
            }
            else
            {
                // Modes 1 and 3 try north and south here, modes 2 and 3 try west and east below,
                // so mode 3 tries all four sides.
                if (this.layoutMode == 1 || this.layoutMode == 3)
                {
                    // A side is allowed only when the other node lies entirely beyond it, with Y
                    // plus height as the lower edge. Example at the source end: source Y 100
                    // height 30, target Y 20 height 40; 60 < 100 allows north, while 130 < 20
                    // fails, so south is not allowed.
                    bool allowNorth = atSource
                            ? this.geometry.GetY(edge.Target) + this.geometry.GetHeight(edge.Target) < this.geometry.GetY(edge.Source)
                            : this.geometry.GetY(edge.Source) + this.geometry.GetHeight(edge.Source) < this.geometry.GetY(edge.Target);
                    bool allowSouth = atSource
                            ? this.geometry.GetY(edge.Source) + this.geometry.GetHeight(edge.Source) < this.geometry.GetY(edge.Target)
                            : this.geometry.GetY(edge.Target) + this.geometry.GetHeight(edge.Target) < this.geometry.GetY(edge.Source);
                    if (allowNorth || allowSouth)
                    {
                        // Slot entries from AssignPortOffsets are linked first, but only for an
                        // allowed direction and only when CanPlacePort finds room.
                        DoublyLinkedList entries = request.GetGroupEntries(atSource);
                        if (entries != null)
                        {
                            ICursor cursor = entries.Cursor();
                            while (cursor.Ok)
                            {
                                EdgeRouteRequest.GroupEntry entry = (EdgeRouteRequest.GroupEntry)cursor.Current;
                                if ((allowNorth && entry.Candidate.HasDirection(PortDirections.North)
                                        || allowSouth && entry.Candidate.HasDirection(PortDirections.South))
                                        && this.CanPlacePort(node, entry))
                                {
                                    // nodeMap turns the slot into its routing-graph node, and the
                                    // candidate is kept in edgeOffsets for the new edge.
                                    Node slotNode = (Node)nodeMap.Get(entry.Slot);
                                    Edge routingEdge = graph.CreateEdge(routingNode, slotNode);
                                    edgeOffsets.Put(routingEdge, entry.Candidate);
                                    result.Add(routingEdge);
                                }
                                cursor.Next();
                            }
                        }
                        NodeSideLists sides = (NodeSideLists)this.nodeBoxes.Get(node);
                        IIterator it = candidates.GetIterator();
                        while (it.HasNext)
                        {
                            PortCandidate candidate = (PortCandidate)it.Next();
                            // Fixed candidates are reached only through group entries, so each
                            // candidate loop skips them.
                            if (candidate.Fixed)
                            {
                                continue;
                            }
                            // For a free candidate that allows both, north wins when it is allowed
                            // and has capacity; south is tried only otherwise.
                            if (allowNorth && candidate.HasDirection(PortDirections.North) && this.HasFreePortCapacity(node, 1))
                            {
                                this.AddEdgesForSegments(sides.NorthSegments, routingNode, result, candidate);
                            }
                            else if (allowSouth && candidate.HasDirection(PortDirections.South) && this.HasFreePortCapacity(node, 2))
                            {
                                this.AddEdgesForSegments(sides.SouthSegments, routingNode, result, candidate);
                            }
                        }
                    }
                }
                if (this.layoutMode == 2 || this.layoutMode == 3)
                {
                    // The same test along x with X plus width as the right edge: at the source end
                    // west is allowed when the target lies wholly left of the source.
                    bool allowWest = atSource
                            ? this.geometry.GetX(edge.Target) + this.geometry.GetWidth(edge.Target) < this.geometry.GetX(edge.Source)
                            : this.geometry.GetX(edge.Source) + this.geometry.GetWidth(edge.Source) < this.geometry.GetX(edge.Target);
                    bool allowEast = atSource
                            ? this.geometry.GetX(edge.Source) + this.geometry.GetWidth(edge.Source) < this.geometry.GetX(edge.Target)
                            : this.geometry.GetX(edge.Target) + this.geometry.GetWidth(edge.Target) < this.geometry.GetX(edge.Source);
                    if (allowWest || allowEast)
                    {
                        DoublyLinkedList entries = request.GetGroupEntries(atSource);
                        if (entries != null)
                        {
                            ICursor cursor = entries.Cursor();
                            while (cursor.Ok)
                            {
                                EdgeRouteRequest.GroupEntry entry = (EdgeRouteRequest.GroupEntry)cursor.Current;
                                if ((allowWest && entry.Candidate.HasDirection(PortDirections.West)
                                        || allowEast && entry.Candidate.HasDirection(PortDirections.East))
                                        && this.CanPlacePort(node, entry))
                                {
                                    Node slotNode = (Node)nodeMap.Get(entry.Slot);
                                    Edge routingEdge = graph.CreateEdge(routingNode, slotNode);
                                    edgeOffsets.Put(routingEdge, entry.Candidate);
                                    result.Add(routingEdge);
                                }
                                cursor.Next();
                            }
                        }
                        NodeSideLists sides = (NodeSideLists)this.nodeBoxes.Get(node);
                        IIterator it = candidates.GetIterator();
                        while (it.HasNext)
                        {
                            PortCandidate candidate = (PortCandidate)it.Next();
                            if (candidate.Fixed)
                            {
                                continue;
                            }
                            // As above, west is preferred over east for a candidate allowing both.
                            if (allowWest && candidate.HasDirection(PortDirections.West) && this.HasFreePortCapacity(node, 8))
                            {
                                this.AddEdgesForSegments(sides.WestSegments, routingNode, result, candidate);
                            }
                            else if (allowEast && candidate.HasDirection(PortDirections.East) && this.HasFreePortCapacity(node, 4))
                            {
                                this.AddEdgesForSegments(sides.EastSegments, routingNode, result, candidate);
                            }
                        }
                    }
                }
                // usedEntries records every group entry seen in the first fallback, placeable or
                // not, so the last fallback can link them all.
                DoublyLinkedList usedEntries = new DoublyLinkedList();
                // First fallback when the direction-filtered passes found nothing, or the mode is
                // outside 1 to 3: entries passing CanPlacePort, then each free candidate on each
                // of its sides that has capacity, no longer restricted by where the nodes lie.
                if (result.Empty)
                {
                    DoublyLinkedList allEntries = request.GetGroupEntries(atSource);
                    if (allEntries != null)
                    {
                        ICursor cursor = allEntries.Cursor();
                        while (cursor.Ok)
                        {
                            EdgeRouteRequest.GroupEntry entry = (EdgeRouteRequest.GroupEntry)cursor.Current;
                            usedEntries.Add(entry);
                            if (this.CanPlacePort(node, entry))
                            {
                                Node slotNode = (Node)nodeMap.Get(entry.Slot);
                                Edge routingEdge = graph.CreateEdge(routingNode, slotNode);
                                edgeOffsets.Put(routingEdge, entry.Candidate);
                                result.Add(routingEdge);
                            }
                            cursor.Next();
                        }
                    }
                    NodeSideLists sides = (NodeSideLists)this.nodeBoxes.Get(node);
                    IIterator it = candidates.GetIterator();
                    while (it.HasNext)
                    {
                        PortCandidate candidate = (PortCandidate)it.Next();
                        if (candidate.Fixed)
                        {
                            continue;
                        }
                        if (candidate.HasDirection(PortDirections.North) && this.HasFreePortCapacity(node, 1))
                        {
                            this.AddEdgesForSegments(sides.NorthSegments, routingNode, result, candidate);
                        }
                        if (candidate.HasDirection(PortDirections.South) && this.HasFreePortCapacity(node, 2))
                        {
                            this.AddEdgesForSegments(sides.SouthSegments, routingNode, result, candidate);
                        }
                        if (candidate.HasDirection(PortDirections.West) && this.HasFreePortCapacity(node, 8))
                        {
                            this.AddEdgesForSegments(sides.WestSegments, routingNode, result, candidate);
                        }
                        if (candidate.HasDirection(PortDirections.East) && this.HasFreePortCapacity(node, 4))
                        {
                            this.AddEdgesForSegments(sides.EastSegments, routingNode, result, candidate);
                        }
                    }
                    // Last fallback ignores capacity: all recorded entries and all sides of all
                    // free candidates are linked.
                    if (result.Empty)
                    {
                        ICursor usedCursor = usedEntries.Cursor();
                        while (usedCursor.Ok)
                        {
                            EdgeRouteRequest.GroupEntry entry = (EdgeRouteRequest.GroupEntry)usedCursor.Current;
                            Node slotNode = (Node)nodeMap.Get(entry.Slot);
                            Edge routingEdge = graph.CreateEdge(routingNode, slotNode);
                            edgeOffsets.Put(routingEdge, entry.Candidate);
                            result.Add(routingEdge);
                            usedCursor.Next();
                        }
                        NodeSideLists allSides = (NodeSideLists)this.nodeBoxes.Get(node);
                        IIterator allIt = candidates.GetIterator();
                        while (allIt.HasNext)
                        {
                            PortCandidate candidate = (PortCandidate)allIt.Next();
                            if (candidate.Fixed)
                            {
                                continue;
                            }
                            if (candidate.HasDirection(PortDirections.North))
                            {
                                this.AddEdgesForSegments(allSides.NorthSegments, routingNode, result, candidate);
                            }
                            if (candidate.HasDirection(PortDirections.South))
                            {
                                this.AddEdgesForSegments(allSides.SouthSegments, routingNode, result, candidate);
                            }
                            if (candidate.HasDirection(PortDirections.West))
                            {
                                this.AddEdgesForSegments(allSides.WestSegments, routingNode, result, candidate);
                            }
                            if (candidate.HasDirection(PortDirections.East))
                            {
                                this.AddEdgesForSegments(allSides.EastSegments, routingNode, result, candidate);
                            }
                        }
                    }
                }
            }
            // DistributeEdges with 1 and 0.5 is used when orientation is fixed, when balanced with
            // node-center preference, or when direct routes are allowed; otherwise
            // SetBucketWeights is called with 1.
            if (this.isFixedOrientation || (isBalanced && this.preferNodeCenter) || allowDirectRoutes)
            {
                this.DistributeEdges(result, node, routingNode, edge, 1d, 0.5);
            }
            else
            {
                this.SetBucketWeights(result, 1d);
            }
            return result;
        }

        /// <summary>
        /// True when both ends' x values differ by less than epsilon, so the segment runs parallel
        /// to the y axis; ComputeEdgePortSides picks north or south sides from it.
        /// </summary>
        private static bool IsNearlyHorizontal(LineSegment segment, double epsilon)
        {
            return Math.Abs(segment.FirstEndPoint.XValue - segment.SecondEndPoint.XValue) < epsilon;
        }

        /// <summary>
        /// Compares y values when vertical is true, else x values; true only when the coordinate
        /// grows from first to second end point, so equal values give false.
        /// </summary>
        private static bool CompareSegmentEnds(LineSegment segment, bool vertical)
        {
            if (vertical)
            {
                return segment.FirstEndPoint.YValue < segment.SecondEndPoint.YValue;
            }
            return segment.FirstEndPoint.XValue < segment.SecondEndPoint.XValue;
        }

        /// <summary>
        /// A node without a table is unlimited. Otherwise there is room while the connection count
        /// exceeds the registered candidates on those sides: count 3 with 2 registered gives true,
        /// with 3 registered false.
        /// </summary>
        private bool HasFreePortCapacity(Node node, int sides)
        {
            BorderPortTable table = (BorderPortTable)this.nodePortData.Get(node);
            if (table == null)
            {
                return true;
            }
            return table.ConnectionCountForSides(sides) > table.GetPortCandidatesForSides(sides).Count;
        }

        private bool CanPlacePort(Node node, EdgeRouteRequest.GroupEntry entry)
        {
            PortCandidate candidate = entry.Candidate;
            // A free candidate only needs room on its Direction, taken as a side code.
            if (!candidate.Fixed)
            {
                return this.HasFreePortCapacity(node, (int)candidate.Direction);
            }
            BorderPortTable table = (BorderPortTable)this.nodePortData.Get(node);
            if (table == null)
            {
                return true;
            }
            DoublyLinkedList ports = table.GetPortCandidatesForSides((int)candidate.Direction);
            // A fixed candidate is checked at its position; -1 means no count is set there, in
            // which case the side must still have room and the position allows one port.
            int capacity = table.ConnectionCountAt(candidate.XOffset, candidate.YOffset);
            if (capacity == -1)
            {
                if (!this.HasFreePortCapacity(node, (int)candidate.Direction))
                {
                    return false;
                }
                capacity = 1;
            }
            int used = 0;
            // Counts registered points within distance 2 of the candidate's offsets and fails once
            // the count reaches capacity. Example: capacity 2 with points 1.0 and 1.5 away fails
            // at the second; a single close point passes.
            ICursor cursor = ports.Cursor();
            while (cursor.Ok)
            {
                Point2D point = (Point2D)cursor.Current;
                if (Point2D.Distance(point.XValue, point.YValue, candidate.XOffset, candidate.YOffset) < 2d)
                {
                    used++;
                    if (used >= capacity)
                    {
                        return false;
                    }
                }
                cursor.Next();
            }
            return true;
        }

        private BorderPortTable GetOrCreateNodePorts(Node node)
        {
            // Created on first request, from the node's SlotCounts when the provider has them,
            // else with defaults; kept in nodePortData so later calls share one table.
            if (this.nodePortData.Get(node) == null)
            {
                IDataAccessor nodeCandidates = this.geometry.GetDataProvider(SlotCounts.NodeDpKey);
                BorderPortTable table;
                if (nodeCandidates == null || nodeCandidates.Get(node) == null)
                {
                    table = new BorderPortTable();
                }
                else
                {
                    table = new BorderPortTable((SlotCounts)nodeCandidates.Get(node));
                }
                this.nodePortData.Set(node, table);
                return table;
            }
            return (BorderPortTable)this.nodePortData.Get(node);
        }

        /**
		 * Determines the sides at which the first and last segment of an edge path leave their nodes
		 * and registers the end points as used ports.
		 */
        private void ComputeEdgePortSides(Edge edge, LayoutGraph layout)
        {
            // Only the path's first and last segments matter; ports are registered at the absolute
            // end points of the edge.
            PointPath path = layout.GetPath(edge);
            BorderPortTable sourceTable = this.GetOrCreateNodePorts(edge.Source);
            LineSegment first = path.GetLineSegment(0);
            LinkedNode sourcePort;
            // A first segment parallel to the y axis leaves through north (1) when y does not
            // increase from its first to its second point, else south (2); one along x leaves west
            // (8) when x does not increase, else east (4).
            if (IsNearlyHorizontal(first, OrthogonalEdgeRouter2.Epsilon))
            {
                if (!CompareSegmentEnds(first, true))
                {
                    sourcePort = sourceTable.AddPortCandidate(layout.GetSourcePointAbs(edge), 1);
                }
                else
                {
                    sourcePort = sourceTable.AddPortCandidate(layout.GetSourcePointAbs(edge), 2);
                }
            }
            else
            {
                if (!CompareSegmentEnds(first, false))
                {
                    sourcePort = sourceTable.AddPortCandidate(layout.GetSourcePointAbs(edge), 8);
                }
                else
                {
                    sourcePort = sourceTable.AddPortCandidate(layout.GetSourcePointAbs(edge), 4);
                }
            }
            // The LinkedNode handles returned by AddPortCandidate are kept per edge; the
            // registered ports also count against HasFreePortCapacity for later routes.
            this.edgeStartPorts.Set(edge, sourcePort);

            BorderPortTable targetTable = this.GetOrCreateNodePorts(edge.Target);
            // The last segment is read at Length() - 2, and codes are mirrored because the path
            // arrives at the target. Example: from (50,200) to (50,100) y decreases, so the port
            // is on side 2; growing x gives side 8.
            LineSegment last = path.GetLineSegment(path.Length() - 2);
            LinkedNode targetPort;
            if (IsNearlyHorizontal(last, OrthogonalEdgeRouter2.Epsilon))
            {
                if (!CompareSegmentEnds(last, true))
                {
                    targetPort = targetTable.AddPortCandidate(layout.GetTargetPointAbs(edge), 2);
                }
                else
                {
                    targetPort = targetTable.AddPortCandidate(layout.GetTargetPointAbs(edge), 1);
                }
            }
            else
            {
                if (!CompareSegmentEnds(last, false))
                {
                    targetPort = targetTable.AddPortCandidate(layout.GetTargetPointAbs(edge), 4);
                }
                else
                {
                    targetPort = targetTable.AddPortCandidate(layout.GetTargetPointAbs(edge), 8);
                }
            }
            this.edgeEndPorts.Set(edge, targetPort);
        }
    }
}
