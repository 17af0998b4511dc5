/*
 * Picks the edges to reroute, ranks them by how they cross each other, and checks whether route
 * segments have room for their tracks. CollectEdgesInOrder relies on MarkSelectedEdges for both
 * its edge set and its count. It then cuts each edge's point path into vertical and horizontal
 * pieces, matches the pieces up and charges every crossing to one of the two edges. The remaining
 * helpers read router state such as graphData, currentStep, gridOrigin and the segment maps.
 * TryAssignTracks combines CountGridCrossings, RemoveDuplicateSegments and CreateGridPositions,
 * and writes LargeValue into costMap for the edges of any segment node that lacks room.
 */
using System;
using Math = System.Math;
using IComparer = System.Collections.IComparer;
using IList = zaldaNia.jalsaTro.Util.IList;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;


namespace zaldaNia.jalsaTro.Layout.Router
{

    public partial class OrthogonalEdgeRouter
    {
        /// <summary>
        /// Sets a true entry in markMap for each edge picked by edgeState and returns how many it
        /// set. State 2 takes the edges flagged in the SelectedEdgesDpKey map. State 4 takes the
        /// edges whose source or target is flagged in the SelectedNodesDpKey map. Any other state
        /// takes every edge.
        /// </summary>
        internal virtual int MarkSelectedEdges(IEdgeMap markMap)
        {
            int markedEdges = 0;
            IDataMapReader nodesCrossingMap = graphData.jhnrddgjtljrbas(SelectedNodesDpKey);
            IDataMapReader edgeMap = graphData.jhnrddgjtljrbas(SelectedEdgesDpKey);
            IEdgeCursor nodesCrossingCursor = graphData.qetabofqmmnpr();
            while (nodesCrossingCursor.IsValid)
            {
                if (edgeState == 2)
                {
                    if (edgeMap.GetBool(nodesCrossingCursor.Edge))
                    {
                        markMap.SetBool(nodesCrossingCursor.Edge, true);
                        markedEdges++;
                    }
                }
                else if (edgeState == 4)
                {
                    Edge edge = nodesCrossingCursor.Edge;
                    // An edge that is already true in markMap is neither marked again nor counted
                    // in this mode.
                    if ((nodesCrossingMap.GetBool(edge.Source) || nodesCrossingMap.GetBool(edge.Target)) && !markMap.GetBool(edge))
                    {
                        markMap.SetBool(edge, true);
                        markedEdges++;
                    }
                }
                else
                {
                    markMap.SetBool(nodesCrossingCursor.Edge, true);
                    markedEdges++;
                }
                nodesCrossingCursor.Next();
            }
            return markedEdges;
        }

        /// <summary>
        /// Returns the marked edges that are involved in priority-ranked crossings, in the order
        /// given by mt over the crossing counts, with at most about a tenth of the edges.
        /// </summary>
        internal virtual EdgeList CollectEdgesInOrder()
        {
            // Crossing charges per edge, indexed by Edge.Index.
            int[] counts = new int[graphData.E];
            IEdgeMap discretep = nfts.rpjoijdgibrrtrrbta(new bool[graphData.E]);
            // The map starts all false, so the returned count equals the number of true entries
            // and sizes the array exactly.
            int c = MarkSelectedEdges(discretep);
            Edge[] array = new Edge[c];
            IEdgeCursor nodesCrossingCursor = graphData.qetabofqmmnpr();
            while (nodesCrossingCursor.IsValid)
            {
                if (discretep.GetBool(nodesCrossingCursor.Edge))
                {
                    // Filling from the back stores the marked edges in reverse cursor order.
                    array[--c] = nodesCrossingCursor.Edge;
                }
                nodesCrossingCursor.Next();
            }
            IList vertical = new ObjectList(graphData.E);
            IList horizontal = new ObjectList(graphData.E);

            for (int i = 0; i < array.Length; i++)
            {
                Edge edge = array[i];
                PointPath orthogonalEdgePath = graphData.mlosqasosbd(edge);
                Point2D end = (Point2D)orthogonalEdgePath.bkdcdnr();
                Point2D last = (Point2D)orthogonalEdgePath.Last;
                INodeLayout layout = graphData.jotpadker(edge.Target);
                // Moves the end point onto the side of the target box that the previous point lies
                // beyond; only the first matching test applies. Example: with X=100 and Width=50,
                // a previous point at x=80 puts the end at (100, end.b).
                if (last.a < layout.X)
                {
                    end = new Point2D(layout.X, end.b);
                }
                else if (last.a > layout.X + layout.Width)
                {
                    end = new Point2D(layout.X + layout.Width, end.b);
                }
                else if (last.b < layout.Y)
                {
                    end = new Point2D(end.a, layout.Y);
                }
                else if (last.b > layout.Y + layout.Height)
                {
                    end = new Point2D(end.a, layout.Y + layout.Height);
                }
                orthogonalEdgePath.Add(end);

                // The source end is clipped the same way against the source node box, using the
                // path's new first point.
                Point2D source = (Point2D)orthogonalEdgePath.Pop();
                last = (Point2D)orthogonalEdgePath.First;
                layout = graphData.jotpadker(edge.Source);
                if (last.a < layout.X)
                {
                    source = new Point2D(layout.X, source.b);
                }
                else if (last.a > layout.X + layout.Width)
                {
                    source = new Point2D(layout.X + layout.Width, source.b);
                }
                else if (last.b < layout.Y)
                {
                    source = new Point2D(source.a, layout.Y);
                }
                else if (last.b > layout.Y + layout.Height)
                {
                    source = new Point2D(source.a, layout.Y + layout.Height);
                }
                while (!orthogonalEdgePath.Empty)
                {
                    Point2D next = (Point2D)orthogonalEdgePath.Pop();
                    mu segment = new mu(source, next, edge);
                    // A piece whose x values differ by less than Epsilon counts as vertical; every
                    // other piece, even a sloped one, counts as horizontal.
                    if (Math.Abs(source.a - next.a) < Epsilon)
                    {
                        vertical.Add(segment);
                    }
                    else
                    {
                        horizontal.Add(segment);
                    }
                    source = next;
                }
            }

            // Sorting by ms lets each vertical piece binary-search the horizontal list. lowerKey
            // and upperKey are reused, and only their a field is set to the piece's lower and
            // upper end.
            IComparer idComparer = new ms();
            jomflltdoib.Sort(horizontal, idComparer);
            mu lowerKey = new mu(null, null, null);
            mu upperKey = new mu(null, null, null);
            for (int i = 0; i < vertical.Count; i++)
            {
                mu segment = (mu)vertical.Get(i);
                int priority = ((EdgeCandidate)edgeData.Get(segment.c)).o;
                double xPosition = segment.a.a;
                double minY;
                double maxY;
                if (segment.a.b < segment.b.b)
                {
                    minY = segment.a.b;
                    maxY = segment.b.b;
                    lowerKey.a = segment.a;
                    upperKey.a = segment.b;
                }
                else
                {
                    minY = segment.b.b;
                    maxY = segment.a.b;
                    lowerKey.a = segment.b;
                    upperKey.a = segment.a;
                }
                int from = CollectionUtil.a(horizontal, lowerKey, idComparer);
                if (from < 0)
                {
                    // A negative search result encodes the insertion point as -(point)-1, so it is
                    // turned back into an index; the pair gives the half-open range [from, to).
                    from = -from - 1;
                }
                int to = CollectionUtil.a(horizontal, upperKey, idComparer);
                if (to < 0)
                {
                    to = -to - 1;
                }
                for (int j = from; j < to; j++)
                {
                    mu crossing = (mu)horizontal.Get(j);
                    // Only strict crossings count. A horizontal piece at the same height as a
                    // vertical end, or ending exactly at xPosition, is skipped.
                    if (crossing.a.b <= minY || crossing.a.b >= maxY)
                    {
                        continue;
                    }
                    double left = crossing.a.a;
                    double right = crossing.b.a;
                    if (left > right)
                    {
                        right = crossing.a.a;
                        left = crossing.b.a;
                    }
                    if (!(left < xPosition && right > xPosition))
                    {
                        continue;
                    }
                    int otherPriority = ((EdgeCandidate)edgeData.Get(crossing.c)).o;
                    // A crossing is charged to the edge with the smaller o value. Equal values
                    // charge neither edge, and neither do two pieces of the same edge.
                    if (priority > otherPriority)
                    {
                        counts[crossing.c.Index]++;
                    }
                    else if (priority < otherPriority)
                    {
                        counts[segment.c.Index]++;
                    }
                }
            }

            jomflltdoib.Sort(array, new mt(counts));
            EdgeList result = new EdgeList();
            // Example: 200 edges give a limit of 20. The test runs before each Add, so up to 21
            // edges are returned. With 30 edges the floor of 5 applies and up to 6 edges are
            // returned.
            double maxCount = Math.Max(0.1 * graphData.E, 5.0);
            for (int i = 0; i < array.Length; i++)
            {
                Edge edge = array[i];
                // Taking edges stops at the first edge with no charged crossings.
                if (counts[edge.Index] == 0)
                {
                    break;
                }
                if (result.Count > maxCount)
                {
                    break;
                }
                result.Add(edge);
            }
            return result;
        }

        /// <summary>
        /// Returns the largest extent among the segments at the far ends of the node's out- and
        /// in-edges. When aa() is true on the node's own segment, the extent is measured in y;
        /// otherwise it is measured in x. The node must have a segment in edgeRouteSelection.
        /// Self-loops and neighbours without a segment are skipped. The result is 0 when nothing
        /// larger is found.
        /// </summary>
        private double GetMaxSegmentLength(Node node)
        {
            double max = 0.0;
            RouteSegment segment = (RouteSegment)edgeRouteSelection.Get(node);
            bool isHorizontal = segment.aa();
            for (Edge firstOutEdge = node.namgsalcjlat; firstOutEdge != null; firstOutEdge = firstOutEdge.NextOutEdge)
            {
                if (firstOutEdge.SelfLoop)
                {
                    continue;
                }

                RouteSegment neighbor = (RouteSegment)edgeRouteSelection.Get(firstOutEdge.ronektcm(node));
                if (neighbor == null)
                {
                    continue;
                }

                double length = isHorizontal ? (neighbor.b.b - neighbor.deq.b) : (neighbor.b.a - neighbor.deq.a);
                if (!(length > max))
                {
                    continue;
                }
                max = length;
            }
            for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
            {
                if (edge.SelfLoop)
                {
                    continue;
                }

                RouteSegment neighbor = (RouteSegment)edgeRouteSelection.Get(edge.ronektcm(node));
                if (neighbor == null)
                {
                    continue;
                }

                double length = isHorizontal ? (neighbor.b.b - neighbor.deq.b) : (neighbor.b.a - neighbor.deq.a);
                if (!(length > max))
                {
                    continue;
                }
                max = length;
            }
            return max;
        }

        /// <summary>
        /// Joins two predecessor/successor chains into one path. It walks predEdgeMap back from
        /// middle to start and reverses that part so it runs start to middle. It then walks
        /// succEdgeMap forward from middle to end. Both chains must reach their node. When middle
        /// equals start or end, that half is empty.
        /// </summary>
        private EdgeList GetPathEdges(Node start, Node middle, Node end)
        {
            EdgeList edges = new EdgeList();


            for (Node node = middle; node != start; node = ((Edge)predEdgeMap.Get(node)).ronektcm(node))
            {
                Edge item = (Edge)predEdgeMap.Get(node);
                edges.Add(item);
            }
            edges.Reverse();

            for (Node node = middle; node != end; node = ((Edge)succEdgeMap.Get(node)).ronektcm(node))
            {
                Edge item = (Edge)succEdgeMap.Get(node);
                edges.Add(item);
            }
            return edges;
        }

        /// <summary>
        /// Stores a simple orthogonal route for the edge that ignores obstacles. A non-loop edge
        /// gets at most one bend, at (source x, target y), so it runs vertically first.
        /// </summary>
        private void BuildEdgeRoute(Edge edge)
        {
            Node source = edge.Source;
            Node target = edge.Target;
            PointPath path = new PointPath();
            Point2D point = graphData.heilddfhheishihtq(edge);
            Point2D point2 = graphData.jitkhgmpcaojqaeeq(edge);
            path.Add(point);
            if (!edge.SelfLoop)
            {
                if (point.a != point2.a && point.b != point2.b)
                {
                    path.Add(new Point2D(point.a, point2.b));
                }
            }
            else
            {
                // A self-loop leaves the node box by at least 10 units, or by bendPenalty when
                // that is larger. Example: Y=0, Height=40 and a source point below the value
                // jjdradtjfl gives put the loop at y=50. The loop then runs through (point.a, y),
                // (x, y) and (x, point2.b).
                double distance = Math.Max(10.0, bendPenalty);
                INodeLayout layout = graphData.jotpadker(source);
                double y;
                if (point.b > graphData.jjdradtjfl(source))
                {
                    y = layout.Y + layout.Height + distance;
                }
                else
                {
                    y = layout.Y - distance;
                }
                layout = graphData.jotpadker(target);
                double x;
                if (point2.a > graphData.esnghqqrop(target))
                {
                    x = layout.X + layout.Width + distance;
                }
                else
                {
                    x = layout.X - distance;
                }
                path.Add(new Point2D(point.a, y));
                path.Add(new Point2D(x, y));
                path.Add(new Point2D(x, point2.b));
            }
            path.Add(point2);
            graphData.peifhji(edge, path);
        }

        /// <summary>
        /// Finds a segment on the given side whose [z(), q()] range holds position. Side must be 1,
        /// 2, 4 or 8. Sides 1 and 2 use hkab as the centre and sides 4 and 8 use ffaj.
        /// </summary>
        private RouteSegment FindNearestSegment(Node node, double position, sbyte side)
        {
            PointPath primary = null;
            PointPath secondary = null;
            double center = 0.0;
            bool found = false;
            RouteSegment result = null;
            NodeEdgeLists lists = (NodeEdgeLists)groupMap.Get(node);
            switch (side)
            {
                case 1:
                    primary = lists.dbv;
                    secondary = lists.dbw;
                    center = graphData.hkab(node);
                    break;
                case 4:
                    primary = lists.dcb;
                    secondary = lists.dcc;
                    center = graphData.ffaj(node);
                    break;
                case 2:
                    primary = lists.dbx;
                    secondary = lists.dby;
                    center = graphData.hkab(node);
                    break;
                case 8:
                    primary = lists.dbz;
                    secondary = lists.dca;
                    center = graphData.ffaj(node);
                    break;
            }

            // The first matching segment in the primary list wins outright.
            for (ICursor cursor = primary.Cursor(); cursor.IsValid && !found; cursor.Next())
            {
                RouteSegment segment = (RouteSegment)cursor.Current;
                if (position >= segment.z() && position <= segment.q())
                {
                    result = segment;
                    found = true;
                }
            }
            if (found)
            {
                return result;
            }
            double bestDistance = double.MaxValue;
            for (ICursor cursor = secondary.Cursor(); cursor.IsValid; cursor.Next())
            {
                RouteSegment segment = (RouteSegment)cursor.Current;
                // Among matching segments in the secondary list, the one whose u() is nearest the
                // centre wins. Because of <=, a tie goes to the later segment. The result is null
                // when nothing matches.
                if (position >= segment.z() && position <= segment.q()
                    && Math.Abs(center - segment.u()) <= bestDistance)
                {
                    bestDistance = Math.Abs(center - segment.u());
                    result = segment;
                }
            }
            return result;
        }

        /// <summary>
        /// Lists the grid lines origin + k*currentStep that lie in [low, high). Example: origin 0,
        /// step 10, low 12 and high 40 give first 20 and last 30, so the path is 20, 30. When no
        /// line fits, first exceeds last and the path comes back empty.
        /// </summary>
        private PointPath CreateGridPositions(double low, double high, bool useX)
        {
            double origin;
            if (useX)
            {
                origin = gridOrigin.a;
            }
            else
            {
                origin = gridOrigin.b;
            }
            int index = ConvertUtil.a(Math.Floor((low - origin) / currentStep));
            double first = index * currentStep + origin;
            if (first < low)
            {
                first += currentStep;
            }
            index = ConvertUtil.a(Math.Floor((high - origin) / currentStep));
            double last = index * currentStep + origin;
            if (last >= high)
            {
                last -= currentStep;
            }
            // The negated tests also return null when a bound is NaN.
            if (!(first >= low) || !(last < high))
            {
                return null;
            }
            PointPath positions = new PointPath();
            for (double position = first; position <= last; position += currentStep)
            {
                positions.Add(position);
            }
            return positions;
        }

        private PointPath GetGridPositions(RouteSegment segment)
        {
            return CreateGridPositions(segment.z(), segment.q(), segment.aa());
        }

        /// <summary>
        /// Counts the free grid positions of the segment that an existing entry already occupies,
        /// within 0.5 units. Each position is removed at most once. It returns 0 when j() is false
        /// or no position list exists.
        /// </summary>
        private int RemoveDuplicateSegments(RouteSegment segment)
        {
            int removed = 0;
            EdgeListHolder holder = (EdgeListHolder)(object)segment;
            if (!holder.j())
            {
                return removed;
            }

            PointPath positions = GetGridPositions(segment);
            if (positions == null)
            {
                return removed;
            }
            PointPath entries = holder.k();
            for (ICursor entryCursor = entries.Cursor(); entryCursor.IsValid; entryCursor.Next())
            {
                if (positions.Empty)
                {
                    return removed;
                }
                double coordinate = ((EdgeListHolder.GridLineEntry)entryCursor.Current).b;
                for (ICursor positionCursor = positions.Cursor(); positionCursor.IsValid; positionCursor.Next())
                {
                    double position = ConvertUtil.e((IConvertible)positionCursor.Current);
                    if (Math.Abs(coordinate - position) <= 0.5)
                    {
                        positions.RemoveAt(positionCursor);
                        removed++;
                    }
                }
            }
            return removed;
        }

        /// <summary>
        /// Counts the multiples of currentStep in [low, high), measured from 0 rather than from
        /// gridOrigin. A bound that lies exactly on a line is included at low and excluded at high.
        /// Example: step 10, low 20 and high 50 give 5-2+1-1 = 3, for 20, 30 and 40.
        /// </summary>
        private int CountGridCrossings(double low, double high)
        {
            int correction = 0;
            double lower = low / (double)currentStep;
            lower = Math.Floor(lower);
            if (low - lower * (double)currentStep == 0.0)
            {
                correction++;
            }
            double upper = high / (double)currentStep;
            upper = Math.Floor(upper);
            if (high - upper * (double)currentStep == 0.0)
            {
                correction--;
            }
            return ConvertUtil.a(upper - lower) + correction;
        }

        /// <summary>
        /// Checks each segment between the fixed ends for room. A segment's own f flag fixes that
        /// end, and fixed ends are not checked. For a segment without room, every edge of its
        /// gridRouter node is set to LargeValue in costMap, and the node is flagged in nodeBoxes
        /// when skipRefinement is set. Returns false if any segment lacked room or the list is
        /// empty.
        /// </summary>
        private bool TryAssignTracks(PointPath segments, bool fixedStart, bool fixedEnd)
        {
            if (segments.Empty)
            {
                return false;
            }

            RouteSegment segment = (RouteSegment)segments.First;
            if (segment.f)
            {
                fixedStart = true;
            }
            segment = (RouteSegment)segments.Last;
            if (segment.f)
            {
                fixedEnd = true;
            }
            bool success = true;
            int first = fixedStart ? 1 : 0;
            int last = segments.Count - (fixedEnd ? 1 : 0);
            if (gridRouting)
            {
                for (int i = first; i < last; i++)
                {
                    RouteSegment current = (RouteSegment)segments.ElementAt(i);
                    if (current == null)
                    {
                        continue;
                    }

                    Node node = (Node)gridRouter.Get(current);
                    int freeLines = CountGridCrossings(current.z(), current.q());
                    // Grid lines already taken by entries are not free, so a segment needs at
                    // least one unused line.
                    freeLines -= RemoveDuplicateSegments(current);
                    if (freeLines >= 1)
                    {
                        continue;
                    }
                    for (IEdgeCursor cursor = node.qetabofqmmnpr(); cursor.IsValid; cursor.Next())
                    {
                        costMap.SetDouble(cursor.Edge, LargeValue);
                    }
                    if (skipRefinement)
                    {
                        nodeBoxes.SetBool(node, true);
                    }
                    success = false;
                }
            }
            else
            {
                // Without a grid, a segment of width p() below 2*borderCapacity must be placed by
                // TryPlaceSegment. That is tried only when p() is at least borderCapacity + 1.
                // Example: with borderCapacity 5, p()=8 is tried, but p()=5.5 is penalized at
                // once.
                double minWidth = 2.0 * borderCapacity;
                for (int i = first; i < last; i++)
                {
                    RouteSegment current = (RouteSegment)segments.ElementAt(i);
                    if (current == null)
                    {
                        continue;
                    }

                    Node node = (Node)gridRouter.Get(current);
                    if (!(current.p() < minWidth))
                    {
                        continue;
                    }
                    if (!(current.p() < borderCapacity + 1.0) && TryPlaceSegment(segments, minWidth, i))
                    {
                        continue;
                    }
                    for (IEdgeCursor cursor = node.qetabofqmmnpr(); cursor.IsValid; cursor.Next())
                    {
                        costMap.SetDouble(cursor.Edge, LargeValue);
                    }
                    if (skipRefinement)
                    {
                        nodeBoxes.SetBool(node, true);
                    }
                    success = false;
                }
            }
            return success;
        }
    }
}
