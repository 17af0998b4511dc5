/*
 * Picks the coordinate of a routing point inside an interval and builds a graph over routing
 * intervals for path search. ComputeNodeRoutingPoint reads the mode fields (gridRouting,
 * isBalanced, isFixedOrientation, allowDirectRoutes, preferNodeCenter, innerPortsEnabled) and
 * passes one axis to SnapToGrid, ChooseGridLine or FindNearestGridLineAlongAxis; SnapToGrid may
 * then move its result through FindFreeGridPosition. The grid pickers compare against lines
 * already recorded on the interval for this.currentEdge and this.isSourceRouting, so those fields
 * must be set before they run. BuildRoutingGraph replaces graph, nodeMap, infoMap and the per-node
 * and per-edge maps. The edge helpers, CollectAdjacentItems and AddEdgesForSegments read nodeMap,
 * infoMap and graph, so they depend on BuildRoutingGraph having run first.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util.Geom;
    public partial class OrthogonalEdgeRouter2: LayoutStage
    {
        /// <summary>
        /// Snaps one axis of the interval to the grid of spacing this.bendLimit shifted by
        /// gridOffset. An increasing snap gives the first grid value at or above the low coordinate
        /// (info.dpg). A decreasing snap gives the last grid value strictly below the high
        /// coordinate (info.b). With offset 5 and spacing 10, an increasing snap from dpg.X = 23
        /// gives 25, and a decreasing snap from b.X = 35 gives 25.
        /// </summary>
        private double SnapToGrid(EdgeRouteInfo info, bool alongX, bool increasing)
        {
            int index;
            double position;
            if(alongX)
            {
                if(increasing)
                {
                    // The floored quotient gives the grid index at or below dpg. With 23, offset 5
                    // and spacing 10 this is floor(1.8) = 1, which gives position 15.
                    index = ConvertUtil.a(Math.Floor((info.dpg.XValue - this.gridOffset.XValue) / this.bendLimit));
                    position = index * this.bendLimit + this.gridOffset.XValue;
                    // Flooring can land below dpg, so the position moves up one step: 15 < 23
                    // becomes 25. A value already on the grid, such as 25, stays where it is.
                    if(position < info.dpg.XValue)
                    {
                        position = position + this.bendLimit;
                    }
                }
                else
                {
                    // The same flooring is applied to the high coordinate b.
                    index = ConvertUtil.a(Math.Floor((info.b.XValue - this.gridOffset.XValue) / this.bendLimit));
                    position = index * this.bendLimit + this.gridOffset.XValue;
                    // The comparison uses >= so a position equal to b also moves down: b.X = 35
                    // floors to 35 and becomes 25, so the result stays strictly below b.
                    if(position >= info.b.XValue)
                    {
                        position = position - this.bendLimit;
                    }
                }
            }
            else
            {
                if(increasing)
                {
                    index = ConvertUtil.a(Math.Floor((info.dpg.YValue - this.gridOffset.YValue) / this.bendLimit));
                    position = index * this.bendLimit + this.gridOffset.YValue;
                    if(position < info.dpg.YValue)
                    {
                        position = position + this.bendLimit;
                    }
                }
                else
                {
                    index = ConvertUtil.a(Math.Floor((info.b.YValue - this.gridOffset.YValue) / this.bendLimit));
                    position = index * this.bendLimit + this.gridOffset.YValue;
                    if(position >= info.b.YValue)
                    {
                        position = position - this.bendLimit;
                    }
                }
            }
            // Only boxes whose j() is true go through FindFreeGridPosition, which can move the
            // snapped value one step away from a line that is already taken.
            if(((BendPenaltyInfo)info).j())
            {
                position = this.FindFreeGridPosition(position, info, increasing);
            }
            return position;
        }

        /// <summary>
        /// Takes s() or r() as the desired coordinate, depending on aa(), and matches it against
        /// evenly spaced values. It does not use the recorded lines that ChooseGridLine filters.
        /// </summary>
        private double FindNearestGridLine(EdgeRouteInfo info)
        {
            double coordinate;
            if(info.aa())
            {
                coordinate = info.s();
            }
            else
            {
                coordinate = info.r();
            }
            return this.FindClosestGridValue(info, coordinate);
        }
        // Returns a candidate grid line that deviates the least from the desired coordinate.
    
        private double FindClosestGridValue(EdgeRouteInfo info, double desired)
        {
            // Candidate values are regenerated on every call and are not cached.
            DoublyLinkedList candidates = new DoublyLinkedList();
            double start;
            if(info.aa())
            {
                start = info.dpg.XValue;
            }
            else
            {
                start = info.dpg.YValue;
            }
            // The first candidate sits cornerDistance inside the low end. Candidates then repeat
            // every 2 * cornerDistance up to and including the high end. With a low end of 0, a
            // high end of 20 and cornerDistance 3, the candidates are 3, 9 and 15.
            start += cornerDistance;
            // best starts at the first candidate. If start already exceeds end, the list stays
            // empty and this value is returned.
            double best = start;
            double end;
            if(info.aa())
            {
                end = info.b.XValue;
            }
            else
            {
                end = info.b.YValue;
            }
            for(double value = start; value <= end; value += 2d * cornerDistance)
            {
                candidates.Add(value);
            }
            double bestDistance = Math.Abs(desired - best);
            keinrga cursor = candidates.Cursor();
            while(cursor.Ok)
            {
                double value = ConvertUtil.f((IConvertible)cursor.Current);
                // The strict < keeps the earlier candidate on ties. A desired value of 6 with
                // candidates 3 and 9 returns 3, and a desired value of 11 returns 9.
                if(Math.Abs(desired - value) < bestDistance)
                {
                    bestDistance = Math.Abs(desired - value);
                    best = value;
                }
                cursor.Next();
            }
            return best;
        }

        /// <summary>
        /// Uses the same choice of s() or r() as FindNearestGridLine, but sends it to
        /// ChooseGridLine, which can reuse or avoid recorded lines.
        /// </summary>
        private double FindNearestGridLineAlongAxis(EdgeRouteInfo info)
        {
            double coordinate;
            if(info.aa())
            {
                coordinate = info.s();
            }
            else
            {
                coordinate = info.r();
            }
            return this.ChooseGridLine(info, coordinate);
        }
        // Gets an existing grid line closest to the desired coordinate for the direction of the interval.

        private double ChooseGridLine(EdgeRouteInfo info, double desired)
        {
            BendPenaltyInfo box = (BendPenaltyInfo)info;
            // Candidates come from h(info). This method throws instead of falling back when h
            // returns null or when filtering leaves nothing.
            DoublyLinkedList candidates = h(info);
            if(candidates == null)
            {
                throw new System.InvalidOperationException("No grid lines available.");
            }
            double result = desired;
            // Recorded lines are consulted only when the box's j() is true. Otherwise the nearest
            // candidate to the desired value is taken directly.
            if(box.j())
            {
                DoublyLinkedList lines = box.k();
                keinrga lineCursor = lines.Cursor();
                bool found = false;
                // Gathers the recorded lines that belong to this.currentEdge, so that the edge can
                // reuse a coordinate it already holds.
                DoublyLinkedList ownLines = new DoublyLinkedList();
                while(lineCursor.Ok)
                {
                    BendPenaltyInfo.akc line = (BendPenaltyInfo.akc)lineCursor.Current;
                    if(line.a == this.currentEdge)
                    {
                        ownLines.Add(line);
                    }
                    lineCursor.Next();
                }
                // With exactly one own line, that line is reused whatever its d flag is. With
                // several, only the first whose d equals this.isSourceRouting is reused, and if
                // none matches, the code falls through to the free-candidate search.
                if(ownLines.Count == 1)
                {
                    BendPenaltyInfo.akc line = (BendPenaltyInfo.akc)ownLines.First;
                    if(line.a == this.currentEdge)
                    {
                        found = true;
                        result = line.b;
                    }
                }
                else
                {
                    keinrga cursor = ownLines.Cursor();
                    while(cursor.Ok && !found)
                    {
                        BendPenaltyInfo.akc line = (BendPenaltyInfo.akc)cursor.Current;
                        if(line.a == this.currentEdge && line.d == this.isSourceRouting)
                        {
                            found = true;
                            result = line.b;
                        }
                        cursor.Next();
                    }
                }
                // A reused line returns at once and skips both the filtering and the
                // nearest-candidate search.
                if(found)
                {
                    return result;
                }
                // Goes back over every recorded line, including those of other edges, and drops
                // each candidate within 0.5 of a used coordinate. For example, a used line at 40
                // removes candidates at 39.6 and 40.5 but keeps 41. This stops early once no
                // candidates remain.
                lineCursor.Reset2();
                while(lineCursor.Ok && !candidates.Empty)
                {
                    double used = ((BendPenaltyInfo.akc)lineCursor.Current).b;
                    keinrga cursor = candidates.Cursor();
                    while(cursor.Ok)
                    {
                        double value = ConvertUtil.f((IConvertible)cursor.Current);
                        if(Math.Abs(used - value) <= 0.5)
                        {
                            candidates.RemoveAt(cursor);
                        }
                        cursor.Next();
                    }
                    lineCursor.Next();
                }
            }
            // If every candidate is taken by a recorded line, no grid value is left to choose, and
            // this throws.
            if(candidates.Empty)
            {
                throw new System.InvalidOperationException("All grid lines removed.");
            }
            // The search starts from positive infinity, so the first candidate always wins at
            // first. Later candidates replace it only when strictly closer, which means ties keep
            // the earlier one.
            double bestDistance = double.PositiveInfinity;
            result = desired;
            keinrga candidateCursor = candidates.Cursor();
            while(candidateCursor.Ok)
            {
                double value = ConvertUtil.f((IConvertible)candidateCursor.Current);
                if(Math.Abs(value - desired) < bestDistance)
                {
                    bestDistance = Math.Abs(value - desired);
                    result = value;
                }
                candidateCursor.Next();
            }
            return result;
        }
    
        /// <summary>
        /// Moves a snapped position one grid step when another recorded line already sits on it.
        /// The result must stay within [z(), q()) of the interval, or the move is undone.
        /// </summary>
        private double FindFreeGridPosition(double position, EdgeRouteInfo info, bool increasing)
        {
            double lower = info.z();
            double upper = info.q();
            BendPenaltyInfo box = (BendPenaltyInfo)info;
            DoublyLinkedList lines = box.k();
            bool done = false;
            keinrga cursor = lines.Cursor();
            // If this edge already recorded exactly this position with the same source flag, the
            // position belongs to it and is kept unchanged.
            while(cursor.Ok && !done)
            {
                BendPenaltyInfo.akc line = (BendPenaltyInfo.akc)cursor.Current;
                if(line.a == this.currentEdge && line.b == position && line.d == this.isSourceRouting)
                {
                    done = true;
                }
                cursor.Next();
            }
            // original holds the snapped value so it can be restored if the step leaves the
            // interval.
            if(!done)
            {
                double original = position;
                cursor.Reset2();
                while(cursor.Ok && !done)
                {
                    BendPenaltyInfo.akc line = (BendPenaltyInfo.akc)cursor.Current;
                    // Only the first recorded line found at the exact position causes a shift. The
                    // loop then stops, so the shifted value is not checked again against other
                    // lines.
                    if(line.b == position)
                    {
                        double start = position;
                        int step;
                        if(increasing)
                        {
                            step = this.bendLimit;
                        }
                        else
                        {
                            step = -this.bendLimit;
                        }
                        position = start + step;
                        // The lower bound is inclusive and the upper bound is exclusive. With z()
                        // = 0, q() = 30, spacing 10 and an increasing snap at 20, the shift to 30
                        // fails this test, so 20 is returned even though it is taken.
                        if(position < lower || position >= upper)
                        {
                            position = original;
                        }
                        done = true;
                    }
                    cursor.Next();
                }
            }
            return position;
        }

        /// <summary>
        /// Builds the point where a route meets node within the interval. When aa() is true, the
        /// interval chooses x and the node's geometry chooses y; otherwise the roles swap. The mode
        /// fields are tested in a fixed order, with isBalanced before isFixedOrientation or
        /// allowDirectRoutes, so a balanced router never reaches the later branches.
        /// </summary>
        private Point2D ComputeNodeRoutingPoint(Node node, EdgeRouteInfo info, Point2D reference)
        {
            double x = 0d;
            double y = 0d;
            if(info.aa())
            {
                // Grid mode takes x from the grid helpers instead of placing it cornerDistance
                // inside the interval.
                if(gridRouting)
                {
                    // The balanced mode snaps from whichever end of the interval is nearer to
                    // reference. A tie counts as nearer to dpg and snaps upward.
                    if(isBalanced)
                    {
                        if(preferNodeCenter)
                        {
                            x = this.ChooseGridLine(info, this.geometry.rpfjjhppok(node));
                        }
                        else if(Math.Abs(info.dpg.XValue - reference.XValue) <= Math.Abs(info.b.XValue - reference.XValue))
                        {
                            x = this.SnapToGrid(info, true, true);
                        }
                        else
                        {
                            x = this.SnapToGrid(info, true, false);
                        }
                    }
                    else if(isFixedOrientation || allowDirectRoutes)
                    {
                        if(preferNodeCenter)
                        {
                            x = this.ChooseGridLine(info, this.geometry.rpfjjhppok(node));
                        }
                        else
                        {
                            x = this.FindNearestGridLineAlongAxis(info);
                        }
                    }
                    else
                    {
                        // With no mode flag set, the default is the first grid value at or above
                        // dpg.X.
                        x = this.SnapToGrid(info, true, true);
                    }
                }
                else if(isBalanced)
                {
                    // Without a grid, preferNodeCenter aims at the node's rpfjjhppok value, kept
                    // at least cornerDistance from both ends when that is possible.
                    if(preferNodeCenter)
                    {
                        double center = this.geometry.rpfjjhppok(node);
                        // If the center fits with a margin of cornerDistance, it is used as is. If
                        // it only fails the far margin, x is pulled to b.X - cornerDistance;
                        // otherwise it is pushed to dpg.X + cornerDistance. With ends 0 and 10,
                        // cornerDistance 2 and a center of 9, the result is 8.
                        if(center - cornerDistance >= info.dpg.XValue && center + cornerDistance <= info.b.XValue)
                        {
                            x = center;
                        }
                        else if(center - cornerDistance >= info.dpg.XValue)
                        {
                            x = info.b.XValue - cornerDistance;
                        }
                        else
                        {
                            x = info.dpg.XValue + cornerDistance;
                        }
                        // When the interval is narrower than the margin, the pulled value can fall
                        // outside it. For ends 0 and 1 with cornerDistance 2, x becomes 2, so the
                        // code falls back to s().
                        if(x < info.dpg.XValue || x > info.b.XValue)
                        {
                            x = info.s();
                        }
                    }
                    else if(Math.Abs(info.dpg.XValue - reference.XValue) <= Math.Abs(info.b.XValue - reference.XValue))
                    {
                        // The end nearer to reference is chosen, with ties going to dpg, and x is
                        // placed cornerDistance inside that end.
                        x = info.dpg.XValue + cornerDistance;
                    }
                    else
                    {
                        x = info.b.XValue - cornerDistance;
                    }
                }
                else if(isFixedOrientation || allowDirectRoutes)
                {
                    // This applies the same clamping as the balanced branch, but the target is s()
                    // when preferNodeCenter is off.
                    double center;
                    if(preferNodeCenter)
                    {
                        center = this.geometry.rpfjjhppok(node);
                    }
                    else
                    {
                        center = info.s();
                    }
                    if(center - cornerDistance >= info.dpg.XValue && center + cornerDistance <= info.b.XValue)
                    {
                        x = center;
                    }
                    else if(center - cornerDistance >= info.dpg.XValue)
                    {
                        x = info.b.XValue - cornerDistance;
                    }
                    else
                    {
                        x = info.dpg.XValue + cornerDistance;
                    }
                    if(x < info.dpg.XValue || x > info.b.XValue)
                    {
                        x = info.s();
                    }
                }
                else
                {
                    // The plain non-grid default places x cornerDistance inside the low end.
                    x = info.dpg.XValue + cornerDistance;
                }
                // With inner ports, y comes from bbqcgsllfo(node). Otherwise the comparison of
                // dpg.Y with mtpk(node) selects mtpk(node) or mtpk(node) + mojdeinfh(node) as y.
                if(innerPortsEnabled)
                {
                    y = this.geometry.bbqcgsllfo(node);
                }
                else if(info.dpg.YValue < this.geometry.mtpk(node))
                {
                    y = this.geometry.mtpk(node);
                }
                else
                {
                    y = this.geometry.mtpk(node) + this.geometry.mojdeinfh(node);
                }
            }
            else
            {
                // This mirror of the branch above works on y and the Y values, uses bbqcgsllfo and
                // r() in place of rpfjjhppok and s(), and then derives x from tmkp and gbgmjmil.
                if(gridRouting)
                {
                    if(isBalanced)
                    {
                        if(preferNodeCenter)
                        {
                            // Unlike the horizontal branch, this vertical branch takes the
                            // nearest grid line rather than the one at the node coordinate.
                            y = this.FindNearestGridLineAlongAxis(info);
                        }
                        else if(Math.Abs(info.dpg.YValue - reference.YValue) <= Math.Abs(info.b.YValue - reference.YValue))
                        {
                            y = this.SnapToGrid(info, false, true);
                        }
                        else
                        {
                            y = this.SnapToGrid(info, false, false);
                        }
                    }
                    else if(isFixedOrientation || allowDirectRoutes)
                    {
                        if(preferNodeCenter)
                        {
                            y = this.ChooseGridLine(info, this.geometry.bbqcgsllfo(node));
                        }
                        else
                        {
                            y = this.FindNearestGridLineAlongAxis(info);
                        }
                    }
                    else
                    {
                        y = this.SnapToGrid(info, false, true);
                    }
                }
                else if(isBalanced)
                {
                    if(preferNodeCenter)
                    {
                        double center = this.geometry.bbqcgsllfo(node);
                        if(center - cornerDistance >= info.dpg.YValue && center + cornerDistance <= info.b.YValue)
                        {
                            y = center;
                        }
                        else if(center - cornerDistance >= info.dpg.YValue)
                        {
                            y = info.b.YValue - cornerDistance;
                        }
                        else
                        {
                            y = info.dpg.YValue + cornerDistance;
                        }
                        if(y < info.dpg.YValue || y > info.b.YValue)
                        {
                            y = info.r();
                        }
                    }
                    else if(Math.Abs(info.dpg.YValue - reference.YValue) <= Math.Abs(info.b.YValue - reference.YValue))
                    {
                        y = info.dpg.YValue + cornerDistance;
                    }
                    else
                    {
                        y = info.b.YValue - cornerDistance;
                    }
                }
                else if(isFixedOrientation || allowDirectRoutes)
                {
                    double center;
                    if(preferNodeCenter)
                    {
                        center = this.geometry.bbqcgsllfo(node);
                    }
                    else
                    {
                        center = info.r();
                    }
                    if(center - cornerDistance >= info.dpg.YValue && center + cornerDistance <= info.b.YValue)
                    {
                        y = center;
                    }
                    else if(center - cornerDistance >= info.dpg.YValue)
                    {
                        y = info.b.YValue - cornerDistance;
                    }
                    else
                    {
                        y = info.dpg.YValue + cornerDistance;
                    }
                    if(y < info.dpg.YValue || y > info.b.YValue)
                    {
                        y = info.r();
                    }
                }
                else
                {
                    // The same non-grid default applies on this axis: cornerDistance above dpg.Y.
                    y = info.dpg.YValue + cornerDistance;
                }
                // The other coordinate comes from the node. It is either bbqcgsllfo's counterpart
                // rpfjjhppok, tmkp(node), or tmkp(node) + gbgmjmil(node), chosen by comparing
                // dpg.X with tmkp(node).
                if(innerPortsEnabled)
                {
                    x = this.geometry.rpfjjhppok(node);
                }
                else if(info.dpg.XValue < this.geometry.tmkp(node))
                {
                    x = this.geometry.tmkp(node);
                }
                else
                {
                    x = this.geometry.tmkp(node) + this.geometry.gbgmjmil(node);
                }
            }
            return new Point2D(x, y);
        }

        /// <summary>
        /// Builds a fresh graph with one node per usable interval. Edges are added only for
        /// intervals in the list returned by builder.aa(), and they link an interval to neighbours
        /// whose rectangles intersect its own. The search maps are allocated only after the graph
        /// is complete.
        /// </summary>
        private void BuildRoutingGraph()
        {
            RouteBuilder builder = this.CreateRouteBuilder();
            // builder.ac() is called between creating this RoutingBuffer and calling e() on it,
            // and the interval lists are read from the builder afterwards.
            this.sweeplineRunningTime = new RoutingBuffer();
            builder.ac();
            this.sweeplineRunningTime.e();
            DoublyLinkedList secondIntervals = builder.aa();
            DoublyLinkedList firstIntervals = builder.z();
            IDataAccessor neighbours = builder.ab();
            this.nodePorts = builder.ad();
            this.nodeBoxes = builder.ae();
            if(ar)
            {
                Console.Out.Write(builder.af());
            }
            this.rigPreparationTime = new RoutingBuffer();
            // The previous graph and its map are passed through olrqiaqbmqbflh before new ones
            // replace them. On the first call both are null, so this step is skipped.
            if(infoMap != null && graph != null)
            {
                graph.olrqiaqbmqbflh(infoMap);
            }
            graph = new Graph();
            infoMap = graph.ekaggqcndrslh();
            nodeMap = new DummyNodeMap();
            this.rigPreparationTime.e();
            rigBuildingTime = new RoutingBuffer();
            {
                // Intervals from builder.z() get nodes but no edges here. They are processed
                // first, so they are already in nodeMap when the second loop looks up neighbours.
                keinrga cursor = firstIntervals.Cursor();
                while(cursor.Ok)
                {
                    EdgeRouteInfo interval = (EdgeRouteInfo)cursor.Current;
                    // When layoutMode2 is nonzero, intervals that ShouldRouteInterval rejects get
                    // no node and only have their sides marked.
                    if(layoutMode2 != 0 && !this.ShouldRouteInterval(interval))
                    {
                        this.MarkIntervalSides(interval);
                    }
                    else if(interval.z() != interval.q())
                    {
                        // An interval gets a node only when z() differs from q(). The mapping is
                        // recorded in both directions, interval to node in nodeMap and node to
                        // interval in infoMap.
                        Node node = graph.agiigfnmdc();
                        nodeMap.a(interval, node);
                        infoMap.Set(node, interval);
                    }
                    cursor.Next();
                }
            }
            {
                keinrga cursor = secondIntervals.Cursor();
                while(cursor.Ok)
                {
                    EdgeRouteInfo interval = (EdgeRouteInfo)cursor.Current;
                    if(layoutMode2 != 0 && !this.ShouldRouteInterval(interval))
                    {
                        this.MarkIntervalSides(interval);
                    }
                    else if(interval.z() != interval.q())
                    {
                        Node node = graph.agiigfnmdc();
                        nodeMap.a(interval, node);
                        infoMap.Set(node, interval);
                        // The rectangle spans from dpg to b, so its width is b.X - dpg.X and its
                        // height is b.Y - dpg.Y.
                        RectangleBase.Double bounds = new RectangleBase.Double(interval.dpg.XValue, interval.dpg.YValue, interval.b.XValue - interval.dpg.XValue, interval.b.YValue - interval.dpg.YValue);
                        keinrga neighbourCursor = ((DoublyLinkedList)neighbours.Get(interval)).Cursor();
                        while(neighbourCursor.Ok)
                        {
                            EdgeRouteInfo neighbour = (EdgeRouteInfo)neighbourCursor.Current;
                            // A neighbour is skipped when its z() equals its q(), because such
                            // intervals never get a node.
                            if(neighbour.z() != neighbour.q())
                            {
                                RectangleBase.Double neighbourBounds = new RectangleBase.Double(neighbour.dpg.XValue, neighbour.dpg.YValue, neighbour.b.XValue - neighbour.dpg.XValue, neighbour.b.YValue - neighbour.dpg.YValue);
                                Node neighbourNode = (Node)nodeMap.Get(neighbour);
                                // A null node means the neighbour was filtered out or has not been
                                // visited yet in this loop. An edge is created only when both
                                // nodes exist and the rectangles intersect.
                                if(neighbourNode != null && bounds.IntersectsRect(neighbourBounds))
                                {
                                    graph.CreateEdge(node, (Node)nodeMap.Get(neighbour));
                                }
                            }
                            neighbourCursor.Next();
                        }
                    }
                    cursor.Next();
                }
            }
            rigBuildingTime.e();
            rigInitialNodes = graph.NodeCount;
            rigInitialEdges = graph.EdgeCount;
            // The node and edge maps are created on the finished graph and reset on every rebuild.
            // splitMap and splitNodeFactory are recreated only when crossing cost is enabled;
            // otherwise they keep their previous values.
            nodeStates = new MapFactory.NodeStateMap((DoubleDataProvider)graph.ekaggqcndrslh(), 0);
            backwardPredecessorMap = graph.ekaggqcndrslh();
            forwardPredecessorMap = graph.ekaggqcndrslh();
            backwardCost = new MapFactory.EdgeDistanceMap((DoubleDataProvider)graph.ekaggqcndrslh(), 0d);
            forwardCost = new MapFactory.EdgeDistanceMap((DoubleDataProvider)graph.ekaggqcndrslh(), 0d);
            edgeLength = new MapFactory.EdgeDistanceMap((DoubleDataProvider)graph.fofokjmrpfmkb(), 0d);
            edgeWeights = new MapFactory.EdgeDistanceMap((DoubleDataProvider)graph.fofokjmrpfmkb(), 0d);
            if(IsCrossingCostEnabled())
            {
                splitMap = graph.ekaggqcndrslh();
                splitNodeFactory = new SplitNodeFactory(graph);
            }
        }
    
        /// <summary>
        /// Writes value onto every edge of graph and returns the same map, so the call can be
        /// chained. A graph with no edges leaves the map untouched.
        /// </summary>
        internal virtual IEdgeMap FillEdgeMap(Graph graph, IEdgeMap map, double value)
        {
            catmolopqhi edges = graph.ogaojdoselrcr();
            while(edges.Ok)
            {
                map.SetDouble(edges.Edge, value);
                edges.Next();
            }
            return map;
        }
        
        /// <summary>
        /// Deletes the given temporary edges first, then any edges still attached to node, so the
        /// node is left with no edges.
        /// </summary>
        private void RemoveNodeEdges(Node node, EdgeList edges)
        {
            catmolopqhi cursor = edges.Edges();
            while(cursor.Ok)
            {
                graph.RemoveEdge(cursor.Edge);
                cursor.Next();
            }
            if(node.Degree > 0)
            {
                catmolopqhi nodeEdges = node.CreateEdgeCursor();
                while(nodeEdges.Ok)
                {
                    graph.RemoveEdge(nodeEdges.Edge);
                    nodeEdges.Next();
                }
            }
        }
    
        /// <summary>
        /// Connects source to the interval nodes in all four side lists stored for node in
        /// nodeBoxes. No offset is attached to these edges.
        /// </summary>
        private void CreateSegmentEdges(Node node, Node source, EdgeList createdEdges)
        {
            NodeSideLists sides = (NodeSideLists)nodeBoxes.Get(node);
            this.AddEdgesForSegments(sides.dgw, source, createdEdges, null);
            this.AddEdgesForSegments(sides.dgy, source, createdEdges, null);
            this.AddEdgesForSegments(sides.dha, source, createdEdges, null);
            this.AddEdgesForSegments(sides.dhc, source, createdEdges, null);
        }
    
        /// <summary>
        /// Adds an edge from source to each qualifying segment's node, collects the new edges in
        /// createdEdges and, when offset is not null, stores it in edgeOffsets under each edge. An
        /// empty list returns at once.
        /// </summary>
        private void AddEdgesForSegments(DoublyLinkedList segments, Node source, EdgeList createdEdges, rsifagflsroka offset)
        {
            if(segments.Count == 0)
            {
                return;
            }
            if(gridRouting)
            {
                keinrga gridCursor = segments.Cursor();
                while(gridCursor.Ok)
                {
                    EdgeRouteInfo segment = (EdgeRouteInfo)gridCursor.Current;
                    // In grid mode, a segment qualifies when this.a(z(), q()) is positive. Null
                    // entries are skipped.
                    if(segment != null && this.a(segment.z(), segment.q()) > 0)
                    {
                        Node node = (Node)nodeMap.Get(segment);
                        Edge edge = graph.CreateEdge(source, node);
                        createdEdges.Add(edge);
                        if(offset != null)
                        {
                            edgeOffsets.Put(edge, offset);
                        }
                    }
                    gridCursor.Next();
                }
                return;
            }
            // Outside grid mode, a segment qualifies when p() is at least cornerDistance + 1 or
            // when f is set. With cornerDistance 3, p() must be at least 4.
            double minLength = cornerDistance + 1d;
            keinrga cursor = segments.Cursor();
            while(cursor.Ok)
            {
                EdgeRouteInfo segment = (EdgeRouteInfo)cursor.Current;
                if(segment != null && (segment.p() >= minLength || segment.f))
                {
                    Node node = (Node)nodeMap.Get(segment);
                    Edge edge = graph.CreateEdge(source, node);
                    createdEdges.Add(edge);
                    if(offset != null)
                    {
                        edgeOffsets.Put(edge, offset);
                    }
                }
                cursor.Next();
            }
        }
    
        /// <summary>
        /// Follows edges in list order from start, each step moving to the far end of the next
        /// edge. It collects the interval stored in infoMap for each node reached. The edges must
        /// form a chain from start, since each opposite is taken from the previous node.
        /// </summary>
        private DoublyLinkedList CollectAdjacentItems(EdgeList edges, Node start)
        {
            DoublyLinkedList items = new DoublyLinkedList();
            Node current = start;
            catmolopqhi cursor = edges.Edges();
            while(cursor.Ok)
            {
                Edge edge = cursor.Edge;
                Node next = edge.GetOpposite(current);
                EdgeRouteInfo item = (EdgeRouteInfo)infoMap.Get(next);
                // The walk stops at the first node with no interval in infoMap, and only the items
                // gathered before it are returned. For example, a chain from start through A and B
                // to a node without an interval returns the intervals of A and B.
                if(item == null)
                {
                    break;
                }
                items.Add(item);
                current = next;
                cursor.Next();
            }
            return items;
        }

        private EdgeList[] SplitEdgesByMark()
        {
            // The array gives one flag for each of the geometry's E edges. tdamgairmcoiismgl fills
            // the flags before they are read.
            IEdgeMap marks = MapFactory.lrmejkedgmspomamrc(new bool[this.geometry.E]);
            tdamgairmcoiismgl(marks);
            EdgeList[] lists = new EdgeList[2];
            lists[0] = new EdgeList();
            lists[1] = new EdgeList();
            catmolopqhi edges = this.geometry.ogaojdoselrcr();
            while(edges.Ok)
            {
                // Marked edges go to lists[0] and the rest to lists[1], so each edge of the
                // geometry ends up in exactly one of the two lists.
                if(marks.GetBool(edges.Edge))
                {
                    lists[0].Add(edges.Edge);
                }
                else
                {
                    lists[1].Add(edges.Edge);
                }
                edges.Next();
            }
            return lists;
        }
    }
}
