/*
 * Moves orthogonal edge segments, stored as EdgeRouteInfo, so they run around node boxes, and
 * creates the RouteBuilder that the router uses. RouteAllEdges visits each unmarked node and
 * passes the longest segment on each of four sides to RouteEdgeAroundNode. That method walks the
 * graph neighbours of the segment's own graph node. It clips, trims or splits each neighbour
 * segment until it reaches one that stays clear of the box plus a distance. Split pieces get new
 * graph nodes through CreateDummyChain. nodeMap maps a segment to its graph node and infoMap maps
 * the node back, so both must be updated together; the two side-list helpers keep the paired side
 * lists in nodeBoxes and nodePorts in step.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Router
{
    public partial class OrthogonalEdgeRouter2
    {
        /// <summary>
        /// Calls RouteEdgeAroundNode at most once per side for each unmarked node, with
        /// edgesOffDist as the gap kept between the box and the pushed segments.
        /// </summary>
        private void RouteAllEdges(double edgesOffDist)
        {
            INodeCursor nodeCursor = geometry.GetNodeCursor();

            while (nodeCursor.Ok)
            {
                Node v = nodeCursor.Node;

                // Nodes that carry a role mark keep their segments as they are.
                if (!HasNodeRoleMark(v))
                {
                    // One comparer is built per node from its center, and each RouteEdgeAroundNode
                    // call re-anchors it before sorting.
                    NodeOrderComparer comparer = new NodeOrderComparer(geometry.GetCenter(v), infoMap);
                    NodeSideLists sideLists = (NodeSideLists)nodeBoxes.Get(v);

                    // Sides are handled in the order 1, 2, 8, 4, so changes made for one side are
                    // already in place when the next side's longest segment is looked up; a null
                    // result means that side has nothing to route.
                    EdgeRouteInfo segment = FindLongestSegment(sideLists.SideList1);
                    if (segment != null)
                        RouteEdgeAroundNode(v, segment, comparer, edgesOffDist);

                    segment = FindLongestSegment(sideLists.SideList2);
                    if (segment != null)
                        RouteEdgeAroundNode(v, segment, comparer, edgesOffDist);

                    segment = FindLongestSegment(sideLists.SideList8);
                    if (segment != null)
                        RouteEdgeAroundNode(v, segment, comparer, edgesOffDist);

                    segment = FindLongestSegment(sideLists.SideList4);
                    if (segment != null)
                        RouteEdgeAroundNode(v, segment, comparer, edgesOffDist);
                }

                nodeCursor.Next();
            }
        }

        private void RouteEdgeAroundNode(Node node, EdgeRouteInfo info, NodeOrderComparer comparer, double distance)
        {
            // The graph node that stands for the chosen segment; its edges lead to the
            // neighbouring segments that may have to move.
            Node infoNode = (Node)nodeMap.Get(info);
            comparer.SetAnchor(infoNode);
            EdgeList sortedEdges = new EdgeList(infoNode.CreateEdgeCursor());
            // Neighbours are visited in the order the comparer gives for this anchor and the
            // node's center.
            sortedEdges.Sort(comparer);

            // Box bounds: top and left are the smaller coordinates, so a Y below top lies on the
            // upper side of the box.
            double left = geometry.GetX(node);
            double right = geometry.GetX(node) + geometry.GetWidth(node);
            double top = geometry.GetY(node);
            double bottom = geometry.GetY(node) + geometry.GetHeight(node);

            if (info.IsHorizontal())
            {
                // The limit lies distance beyond the box edge on the segment's side, e.g. Y 100,
                // height 40 and distance 10 give 90 when the line is at a smaller Y than the
                // center and 150 otherwise.
                bool beforeCenter = info.GetLineY() < geometry.GetCenter(node).YValue;
                double limit = beforeCenter ? top - distance : bottom + distance;
                bool done = false;
                IEdgeCursor cursor = sortedEdges.Edges();
                // The loop ends when the edges run out, or once a neighbour that does not cross
                // the limit has been rerouted and sets done.
                while (cursor.Ok && !done)
                {
                    Edge edge = cursor.Edge;
                    // An edge whose far node has no segment is not rerouted, but
                    // RemoveRedundantEdges still runs for that node below.
                    EdgeRouteInfo segment = (EdgeRouteInfo)infoMap.Get(edge.GetOpposite(infoNode));
                    if (segment != null)
                    {
                        // A neighbour already reaching past the limit on this side ends the whole
                        // method at once, so later neighbours are left alone and
                        // RemoveRedundantEdges is not called for this edge.
                        bool beyondLimit = beforeCenter ? segment.GetMinimum() <= limit : segment.GetMaximum() >= limit;
                        if (beyondLimit)
                            return;

                        // With the limit at 90 on the upper side, a segment spanning 95 to 120 is
                        // not beyond the limit, and its maximum of 120 is at least 90, so it
                        // counts as crossing.
                        bool crossesLimit = beforeCenter ? segment.GetMaximum() >= limit : segment.GetMinimum() <= limit;

                        // Four-point path from the segment start through the box's left and right
                        // X to its end, with the first two points at the start Y and the last two
                        // at the end Y.
                        double[] xs = new double[] { segment.Start.XValue, left, right, segment.End.XValue };
                        double[] ys = new double[] { segment.Start.YValue, segment.Start.YValue, segment.End.YValue, segment.End.YValue };

                        BendPenaltyInfo part;
                        if (crossesLimit)
                        {
                            // Coverage needs a strict span across the box edge, e.g. start X 50
                            // and end X 130 over a box from 80 to 120 cover both edges, while a
                            // start X of exactly 80 does not cover the left edge.
                            bool coversLeft = segment.Start.XValue < left && segment.End.XValue > left;
                            bool coversRight = segment.End.XValue > right && segment.Start.XValue < right;

                            // When both sides may be routed, the segment is cut back to its part
                            // outside the box instead of being split into new pieces.
                            if (routeBothSides && (coversLeft || coversRight))
                            {
                                if (coversLeft && coversRight)
                                {
                                    // Covering both edges: the vertical pieces are routed from the
                                    // path, the segment's side-8 links are dropped, and it then
                                    // starts at the right edge.
                                    RouteVerticalSegments(segment, xs, ys, segment.IsHorizontal());
                                    ClearEdgeSideLists(segment, 8);
                                    segment.Start = new Point2D(right, segment.Start.YValue);
                                }
                                else if (coversLeft)
                                {
                                    // Only the left edge is covered, so the segment ends at left
                                    // and gives up its side-4 links.
                                    segment.End = new Point2D(left, segment.End.YValue);
                                    ClearEdgeSideLists(segment, 4);
                                }
                                else
                                {
                                    segment.Start = new Point2D(right, segment.Start.YValue);
                                    ClearEdgeSideLists(segment, 8);
                                }
                            }
                            else
                            {
                                // With routeBothSides off, the parts outside the left and right
                                // edges become separate pieces, each with its own graph node.
                                if (!routeBothSides)
                                {
                                    if (coversLeft)
                                    {
                                        part = new BendPenaltyInfo(segment.Start.XValue, segment.Start.YValue, left, segment.End.YValue, segment.IsHorizontal());
                                        // Side code 8 is passed to ReassignCellsByType only when
                                        // the segment spans the whole box; otherwise
                                        // ReassignCellEndpoints is used. The flag given to
                                        // PropagatePathInfo is true for the left piece and false
                                        // for the right piece.
                                        if (coversRight)
                                            ReassignCellsByType(segment, part, 8);
                                        else
                                            ReassignCellEndpoints(segment, part);
                                        PropagatePathInfo(segment, part, segment.IsHorizontal(), true);
                                        // Gives the piece a graph node linked to those neighbours
                                        // of the segment's node whose range overlaps the piece.
                                        CreateDummyChain(segment, part);
                                    }
                                    if (coversRight)
                                    {
                                        // Right piece: it runs from the box's right edge to the
                                        // original end, mirroring the left piece.
                                        part = new BendPenaltyInfo(right, segment.Start.YValue, segment.End.XValue, segment.End.YValue, segment.IsHorizontal());
                                        if (coversLeft)
                                            ReassignCellsByType(segment, part, 4);
                                        else
                                            ReassignCellEndpoints(segment, part);
                                        PropagatePathInfo(segment, part, segment.IsHorizontal(), false);
                                        CreateDummyChain(segment, part);
                                    }
                                }

                                // In compact layout the segment then runs exactly from left to
                                // right at its start Y. The end uses Start.YValue after Start has
                                // been replaced, which is the same Y.
                                if (compactLayout)
                                {
                                    segment.Start = new Point2D(left, segment.Start.YValue);
                                    segment.End = new Point2D(right, segment.Start.YValue);
                                }
                                else
                                {
                                    // Otherwise the segment is flattened onto its start Y while
                                    // keeping its end X.
                                    segment.End = new Point2D(segment.End.XValue, segment.Start.YValue);
                                }
                            }
                        }
                        else
                        {
                            // A neighbour that does not cross is bent to the limit. With
                            // routeBothSides the inner Y values of the path are rewritten in
                            // place; otherwise firstY and secondY hold the Y range of the split
                            // pieces, and the limit replaces the Y on the side the line is on.
                            double firstY = 0.0;
                            double secondY = 0.0;
                            if (routeBothSides)
                            {
                                if (beforeCenter)
                                {
                                    ys[1] = limit;
                                    ys[2] = segment.End.YValue;
                                }
                                else
                                {
                                    ys[1] = segment.Start.YValue;
                                    ys[2] = limit;
                                }
                            }
                            else if (beforeCenter)
                            {
                                firstY = limit;
                                secondY = segment.End.YValue;
                            }
                            else
                            {
                                firstY = segment.Start.YValue;
                                secondY = limit;
                            }

                            bool coversLeft = segment.Start.XValue < left && segment.End.XValue > left;
                            bool coversRight = segment.End.XValue > right && segment.Start.XValue < right;

                            // The left edge is routed with RouteVerticalSegments and the right
                            // edge with RouteHorizontalSegments on the rewritten path, then the
                            // segment's end on this side is moved onto the limit.
                            if (routeBothSides)
                            {
                                if (coversLeft)
                                    RouteVerticalSegments(segment, xs, ys, segment.IsHorizontal());
                                if (coversRight)
                                    RouteHorizontalSegments(segment, xs, ys, segment.IsHorizontal());

                                if (beforeCenter)
                                    segment.End = new Point2D(segment.End.XValue, limit);
                                else
                                    segment.Start = new Point2D(segment.Start.XValue, limit);
                            }
                            else
                            {
                                if (coversLeft)
                                {
                                    // Pieces outside the box edges use the same reassignment
                                    // pattern as above, but with the Y range bent to the limit.
                                    part = new BendPenaltyInfo(segment.Start.XValue, firstY, left, secondY, segment.IsHorizontal());
                                    if (coversRight)
                                        ReassignCellsByType(segment, part, 8);
                                    else
                                        ReassignCellEndpoints(segment, part);
                                    PropagatePathInfo(segment, part, segment.IsHorizontal(), true);
                                    CreateDummyChain(segment, part);
                                }
                                if (coversRight)
                                {
                                    part = new BendPenaltyInfo(right, firstY, segment.End.XValue, secondY, segment.IsHorizontal());
                                    if (coversLeft)
                                        ReassignCellsByType(segment, part, 4);
                                    else
                                        ReassignCellEndpoints(segment, part);
                                    PropagatePathInfo(segment, part, segment.IsHorizontal(), false);
                                    CreateDummyChain(segment, part);
                                }

                                // firstY equals the limit on the upper side and secondY on the
                                // lower side, so either branch places the near end on the limit.
                                if (beforeCenter)
                                    segment.End = new Point2D(segment.End.XValue, firstY);
                                else
                                    segment.Start = new Point2D(segment.Start.XValue, secondY);
                            }
                            // Only one non-crossing neighbour is bent for each call; the
                            // neighbours after it stay unchanged.
                            done = true;
                        }
                    }
                    // Runs after each visited edge, including neighbours that were clipped but did
                    // not end the loop.
                    RemoveRedundantEdges(edge.GetOpposite(infoNode));
                    cursor.Next();
                }
            }
            else
            {
                // Mirror of the horizontal case with X and Y swapped: left and right become top
                // and bottom, the limit is distance outside the left or right edge, and side codes
                // 1 and 2 replace 8 and 4.
                bool beforeCenter = info.GetLineX() < geometry.GetCenter(node).XValue;
                double limit = beforeCenter ? left - distance : right + distance;
                bool done = false;
                IEdgeCursor cursor = sortedEdges.Edges();
                while (cursor.Ok && !done)
                {
                    Edge edge = cursor.Edge;
                    EdgeRouteInfo segment = (EdgeRouteInfo)infoMap.Get(edge.GetOpposite(infoNode));
                    if (segment != null)
                    {
                        bool beyondLimit = beforeCenter ? segment.GetMinimum() <= limit : segment.GetMaximum() >= limit;
                        if (beyondLimit)
                            return;

                        bool crossesLimit = beforeCenter ? segment.GetMaximum() >= limit : segment.GetMinimum() <= limit;

                        // Four-point path keeping the start X for the first two points and the end
                        // X for the last two, passing through the box's top and bottom Y.
                        double[] xs = new double[] { segment.Start.XValue, segment.Start.XValue, segment.End.XValue, segment.End.XValue };
                        double[] ys = new double[] { segment.Start.YValue, top, bottom, segment.End.YValue };

                        BendPenaltyInfo part;
                        if (crossesLimit)
                        {
                            bool coversTop = segment.Start.YValue < top && segment.End.YValue > top;
                            bool coversBottom = segment.End.YValue > bottom && segment.Start.YValue < bottom;

                            if (routeBothSides && (coversTop || coversBottom))
                            {
                                if (coversTop && coversBottom)
                                {
                                    // Spanning the box vertically: the pieces are routed, side-1
                                    // links are dropped, and the segment then starts at bottom.
                                    RouteVerticalSegments(segment, xs, ys, segment.IsHorizontal());
                                    ClearEdgeSideLists(segment, 1);
                                    segment.Start = new Point2D(segment.Start.XValue, bottom);
                                }
                                else if (coversTop)
                                {
                                    segment.End = new Point2D(segment.End.XValue, top);
                                    ClearEdgeSideLists(segment, 2);
                                }
                                else
                                {
                                    segment.Start = new Point2D(segment.Start.XValue, bottom);
                                    ClearEdgeSideLists(segment, 1);
                                }
                            }
                            else
                            {
                                if (!routeBothSides)
                                {
                                    if (coversTop)
                                    {
                                        // The upper piece runs from the original start down to
                                        // top, the lower piece from bottom to the original end,
                                        // and side codes 1 and 2 are passed when both are covered.
                                        part = new BendPenaltyInfo(segment.Start.XValue, segment.Start.YValue, segment.End.XValue, top, segment.IsHorizontal());
                                        if (coversBottom)
                                            ReassignCellsByType(segment, part, 1);
                                        else
                                            ReassignCellEndpoints(segment, part);
                                        PropagatePathInfo(segment, part, segment.IsHorizontal(), true);
                                        CreateDummyChain(segment, part);
                                    }
                                    if (coversBottom)
                                    {
                                        part = new BendPenaltyInfo(segment.Start.XValue, bottom, segment.End.XValue, segment.End.YValue, segment.IsHorizontal());
                                        if (coversTop)
                                            ReassignCellsByType(segment, part, 2);
                                        else
                                            ReassignCellEndpoints(segment, part);
                                        PropagatePathInfo(segment, part, segment.IsHorizontal(), false);
                                        CreateDummyChain(segment, part);
                                    }
                                }

                                if (compactLayout)
                                {
                                    // In compact layout the segment runs exactly from top to
                                    // bottom at its start X.
                                    segment.Start = new Point2D(segment.Start.XValue, top);
                                    segment.End = new Point2D(segment.Start.XValue, bottom);
                                }
                                else
                                {
                                    segment.End = new Point2D(segment.Start.XValue, segment.End.YValue);
                                }
                            }
                        }
                        else
                        {
                            // firstX and secondX hold the X range of the split pieces, with the
                            // limit replacing the X on the side the line is on.
                            double firstX = 0.0;
                            double secondX = 0.0;
                            if (routeBothSides)
                            {
                                if (beforeCenter)
                                {
                                    xs[1] = limit;
                                    xs[2] = segment.End.XValue;
                                }
                                else
                                {
                                    xs[1] = segment.Start.XValue;
                                    xs[2] = limit;
                                }
                            }
                            else if (beforeCenter)
                            {
                                firstX = limit;
                                secondX = segment.End.XValue;
                            }
                            else
                            {
                                firstX = segment.Start.XValue;
                                secondX = limit;
                            }

                            bool coversTop = segment.Start.YValue < top && segment.End.YValue > top;
                            bool coversBottom = segment.End.YValue > bottom && segment.Start.YValue < bottom;

                            if (routeBothSides)
                            {
                                if (coversTop)
                                    RouteVerticalSegments(segment, xs, ys, segment.IsHorizontal());
                                if (coversBottom)
                                    RouteHorizontalSegments(segment, xs, ys, segment.IsHorizontal());

                                if (beforeCenter)
                                    segment.End = new Point2D(limit, segment.End.YValue);
                                else
                                    segment.Start = new Point2D(limit, segment.Start.YValue);
                            }
                            else
                            {
                                if (coversTop)
                                {
                                    part = new BendPenaltyInfo(firstX, segment.Start.YValue, secondX, top, segment.IsHorizontal());
                                    if (coversBottom)
                                        ReassignCellsByType(segment, part, 1);
                                    else
                                        ReassignCellEndpoints(segment, part);
                                    PropagatePathInfo(segment, part, segment.IsHorizontal(), true);
                                    CreateDummyChain(segment, part);
                                }
                                if (coversBottom)
                                {
                                    part = new BendPenaltyInfo(firstX, bottom, secondX, segment.End.YValue, segment.IsHorizontal());
                                    if (coversTop)
                                        ReassignCellsByType(segment, part, 2);
                                    else
                                        ReassignCellEndpoints(segment, part);
                                    PropagatePathInfo(segment, part, segment.IsHorizontal(), false);
                                    CreateDummyChain(segment, part);
                                }

                                // As in the horizontal case, both branches move the near end onto
                                // the limit.
                                if (beforeCenter)
                                    segment.End = new Point2D(firstX, segment.End.YValue);
                                else
                                    segment.Start = new Point2D(secondX, segment.Start.YValue);
                            }
                            done = true;
                        }
                    }
                    RemoveRedundantEdges(edge.GetOpposite(infoNode));
                    cursor.Next();
                }
            }
        }

        /// <summary>
        /// Matches entries to info by reference, not by value.
        /// </summary>
        private void RemoveEdgeFromList(DoublyLinkedList list, EdgeRouteInfo info)
        {
            ICursor cursor = list.Cursor();
            while (cursor.Ok)
            {
                if (cursor.Current == info)
                    list.RemoveAt(cursor);
                cursor.Next();
            }
        }

        /// <summary>
        /// For each node in nodes, looks up its side lists in nodeBoxes and removes info from the
        /// list chosen by side; a side code outside the eight listed leaves every list unchanged.
        /// </summary>
        private void AddEdgeToSideLists(DoublyLinkedList nodes, EdgeRouteInfo info, sbyte side)
        {
            ICursor cursor = nodes.Cursor();
            while (cursor.Ok)
            {
                NodeSideLists sideLists = (NodeSideLists)nodeBoxes.Get((Node)cursor.Current);
                switch (side)
                {
                    case 1:
                        RemoveEdgeFromList(sideLists.SideList1, info);
                        break;
                    case 2:
                        RemoveEdgeFromList(sideLists.SideList2, info);
                        break;
                    case 4:
                        RemoveEdgeFromList(sideLists.SideList4, info);
                        break;
                    case 8:
                        RemoveEdgeFromList(sideLists.SideList8, info);
                        break;
                    case 10:
                        RemoveEdgeFromList(sideLists.SideList10, info);
                        break;
                    case 20:
                        RemoveEdgeFromList(sideLists.SideList20, info);
                        break;
                    case 40:
                        RemoveEdgeFromList(sideLists.SideList40, info);
                        break;
                    case 80:
                        RemoveEdgeFromList(sideLists.SideList80, info);
                        break;
                }
                cursor.Next();
            }
        }

        private void ClearEdgeSideLists(EdgeRouteInfo info, sbyte side)
        {
            // The segment's own side lists come from nodePorts; a segment with no entry there has
            // no links to clear.
            NodeSideLists sideLists = (NodeSideLists)nodePorts.Get(info);
            if (sideLists == null)
                return;

            // Sides are paired 1 with 2, 10 with 20, 4 with 8 and 40 with 80. Each node in the
            // segment's list on the given side loses info from its opposite list, and only then is
            // the segment's own list cleared, because the removal walks that list. Other side
            // values do nothing.
            switch (side)
            {
                case 1:
                    AddEdgeToSideLists(sideLists.SideList1, info, 2);
                    sideLists.SideList1.Clear();
                    AddEdgeToSideLists(sideLists.SideList10, info, 20);
                    sideLists.SideList10.Clear();
                    break;
                case 2:
                    AddEdgeToSideLists(sideLists.SideList2, info, 1);
                    sideLists.SideList2.Clear();
                    AddEdgeToSideLists(sideLists.SideList20, info, 10);
                    sideLists.SideList20.Clear();
                    break;
                case 4:
                    AddEdgeToSideLists(sideLists.SideList4, info, 8);
                    sideLists.SideList4.Clear();
                    AddEdgeToSideLists(sideLists.SideList40, info, 80);
                    sideLists.SideList40.Clear();
                    break;
                case 8:
                    AddEdgeToSideLists(sideLists.SideList8, info, 4);
                    sideLists.SideList8.Clear();
                    AddEdgeToSideLists(sideLists.SideList80, info, 40);
                    sideLists.SideList80.Clear();
                    break;
            }
        }

        /// <summary>
        /// Creates a graph node for target and connects it to the neighbours of source's graph node
        /// whose segments overlap target's bound range.
        /// </summary>
        private void CreateDummyChain(EdgeRouteInfo source, EdgeRouteInfo target)
        {
            double[] range = new double[2];
            double lowerBound = target.GetLowerBound();
            double upperBound = target.GetUpperBound();
            Node sourceNode = (Node)nodeMap.Get(source);
            Node newNode = graph.CreateNode();
            // Both maps are written so the new piece can be found from its node and its node from
            // the piece; source's node and edges are kept.
            infoMap.Set(newNode, target);
            nodeMap.Put(target, newNode);

            IEdgeCursor cursor = sourceNode.CreateEdgeCursor();
            while (cursor.Ok)
            {
                Edge edge = cursor.Edge;
                Node opposite = edge.GetOpposite(sourceNode);
                EdgeRouteInfo oppositeInfo = (EdgeRouteInfo)infoMap.Get(opposite);
                if (oppositeInfo != null)
                {
                    // A vertical source compares neighbours on their X range and a horizontal one
                    // on Y. The test is strict: bounds 10 to 20 link a neighbour spanning 15 to
                    // 30, but not one spanning 20 to 30.
                    if (!source.IsHorizontal())
                    {
                        range[0] = oppositeInfo.Start.XValue;
                        range[1] = oppositeInfo.End.XValue;
                    }
                    else
                    {
                        range[0] = oppositeInfo.Start.YValue;
                        range[1] = oppositeInfo.End.YValue;
                    }

                    if (range[0] < upperBound && range[1] > lowerBound)
                    {
                        Edge newEdge = graph.CreateEdge(newNode, opposite);
                        // The new edge takes the weight of the edge it was derived from.
                        edgeWeights.Set(newEdge, edgeWeights.Get(edge));
                    }
                }
                cursor.Next();
            }
        }

        /// <summary>
        /// Replaces routingBuffer with a new one and returns a builder whose distances come from
        /// the border capacity and spacing settings.
        /// </summary>
        private RouteBuilder CreateRouteBuilder()
        {
            routingBuffer = new RoutingBuffer();
            RouteBuilder builder;
            // When layoutMode2 is nonzero, the first list from SplitEdgesByMark is kept in
            // edgeGraph and the second is passed to the builder, unless emptyGraph is set, in
            // which case the builder gets an empty list.
            if (layoutMode2 != 0)
            {
                EdgeList[] splitEdges = SplitEdgesByMark();
                edgeGraph = splitEdges[0];
                EdgeList remainingEdges = splitEdges[1];
                if (!emptyGraph)
                    builder = new RouteBuilder(geometry, remainingEdges);
                else
                    builder = new RouteBuilder(geometry, new EdgeList());
            }
            else
            {
                builder = new RouteBuilder(geometry, new EdgeList());
            }

            routingBuffer.Reset();

            // The capacity defaults to 5, e.g. without grid routing and with baseSpacing 3 this
            // gives a border distance of 5 × 2 × 3 = 30, while grid routing with gridSpacing 4
            // gives 20.
            int capacity = useCustomBorderCapacityFlag ? customBorderCapacityValue : 5;
            double borderDistance;
            if (gridRouting)
                borderDistance = capacity * gridSpacing;
            else
                borderDistance = capacity * 2 * baseSpacing;

            double nodeDistance = borderDistance;
            // Unless distances are coupled, MinimumDistanceToNode is added, so a 30 border with a
            // minimum of 10 sets the node distance to 40.
            if (!CoupledDistances)
                nodeDistance += MinimumDistanceToNode;
            builder.SetNodeDistance(nodeDistance);

            // Grid routing uses a fixed segment spacing of 0.5 instead of baseSpacing.
            double spacing = gridRouting ? 0.5 : baseSpacing;
            builder.SetSegmentSpacing(spacing);
            builder.SetEnabled(true);
            builder.SetSide(8);
            return builder;
        }
    }
}
