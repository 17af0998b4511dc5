/*
 * Static helpers that read and rewrite the geometry of an LqyC graph and that arrange arrays of
 * DqDb rectangles. Graph helpers walk edges through fqJR cursors and nodes through gqJh cursors,
 * calling vj5N to test, SjnK or qjnJ to read and fj57 to advance. Several helpers take the
 * caller's cursor and leave it at its end, so GetBounds calls nj5c before walking the same cursors
 * a second time. Path helpers turn port offsets into absolute points, cut paths at node boxes
 * through ClipPath and GetBorderPoint, build offset copies in glVM, and round or move coordinates.
 * Rectangle arrangement runs through three internal a overloads: a uniform grid, a row packer
 * built on FillRow, and a greedy row builder that falls back to the grid when sizes are nearly
 * equal; each tries several widths and keeps the best attempt. Bounds helpers mark an empty result
 * with a negative Aj2A, which qlVj tests before merging.
 */
namespace qAP9
{
    using System.Collections.Generic;

    /// <summary>
    /// Provides general convenience methods for graph layouts and for arranging rectangles.
    /// </summary>
    public static class VlAI
    {
        /// <summary>
        /// Passes the call straight through to ijau on the graph and adds nothing of its own.
        /// </summary>
        [NotNull]
        public static flHX zlAf([NotNull] LqyC graph)
        {
            return graph.ijau();
        }

        /// <summary>
        /// Determines the direction in which most segments of the considered edges point.
        /// </summary>
        /// <param name="graph">The graph to examine.</param>
        /// <param name="considerEdges">The edges to take into account or <see langword="null"/> for all edges.</param>
        /// <returns>the dominating direction, or <c>-1</c> if no direction dominates.</returns>
        public static Nqzh dlAw([NotNull] LqyC graph, [CanBeNull] IDataProvider considerEdges)
        {
            // segmentCount grows by EhpF() - 1 for each considered edge and is the total against
            // which GetMainDirection tests its 30% share; directionCounts holds one counter per
            // index 0 to 3, filled by CountDirection.
            int segmentCount = 0;
            int[] directionCounts = new int[4];
            fqJR cur = graph.Cjbp();
            while (cur.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cur.SjnK;
                // A null considerEdges means every edge counts; otherwise only edges for which
                // GetBool returns true add segments.
                if (considerEdges == null || considerEdges.GetBool(edge))
                {
                    mhpm path = graph.hja6(edge);
                    segmentCount += path.EhpF() - 1;
                    ohmq pit = path.ShpT();
                    while (pit.vj5N())
                    {
                        CountDirection(pit.xYv3, directionCounts);
                        pit.fj57();
                    }
                }

                cur.fj57();
            }

            // GetMainDirection yields an index 0 to 3 or -1, and that sbyte is cast directly to
            // Nqzh, so the -1 case arrives as a value outside the four counter indices.
            return (Nqzh)GetMainDirection(directionCounts, segmentCount);
        }

        /// <summary>
        /// Returns whether the considered edges are (predominantly) routed orthogonally.
        /// </summary>
        /// <param name="graph">The graph to examine.</param>
        /// <param name="considerEdges">The edges to take into account or <see langword="null"/> for all edges.</param>
        public static bool qlAZ([NotNull] LqyC graph, [CanBeNull] IDataProvider considerEdges)
        {
            // Mode 1 makes IsMostlyAligned reject any segment whose two absolute deltas are both
            // above 0.0001, so only segments parallel to an axis count as aligned.
            return IsMostlyAligned(graph, considerEdges, 1);
        }

        /// <summary>
        /// Returns whether the considered edges are (predominantly) routed octilinearly.
        /// </summary>
        /// <param name="graph">The graph to examine.</param>
        /// <param name="considerEdges">The edges to take into account or <see langword="null"/> for all edges.</param>
        public static bool vlAy([NotNull] LqyC graph, [CanBeNull] IDataProvider considerEdges)
        {
            // Mode 0 also accepts segments whose absolute deltas differ by at most 0.0001, so a
            // segment with deltas 5 and 5 counts as aligned along with axis-parallel ones.
            return IsMostlyAligned(graph, considerEdges, 0);
        }

        /// <summary>
        /// Counts the considered edges, the edges whose path has EhpF() equal to 2, and the edges
        /// whose every segment passes the test for mode; an edge is marked unaligned at its first
        /// failing segment, and the segment walk stops there.
        /// </summary>
        private static bool IsMostlyAligned(LqyC graph, IDataProvider considerEdges, sbyte mode)
        {
            int edgeCount = 0;
            int alignedCount = 0;
            int straightCount = 0;
            fqJR cur = graph.Cjbp();
            while (cur.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cur.SjnK;
                if (considerEdges == null || considerEdges.GetBool(edge))
                {
                    ++edgeCount;
                    mhpm path = graph.hja6(edge);
                    if (path.EhpF() == 2)
                        ++straightCount;
                    bool aligned = true;
                    ohmq pit = path.ShpT();
                    while (pit.vj5N())
                    {
                        AA4F segment = pit.xYv3;
                        double dx = System.Math.Abs(segment.zjxd());
                        double dy = System.Math.Abs(segment.Wjxg());
                        // Both deltas above the tolerance means the segment is diagonal; in mode 1
                        // that alone fails it, in mode 0 it fails only if the deltas also differ
                        // by more than the tolerance. A segment with both deltas under the
                        // tolerance never fails.
                        if (dx > 0.0001 && dy > 0.0001 && (mode == 1 || System.Math.Abs(dx - dy) > 0.0001))
                        {
                            aligned = false;
                            break;
                        }

                        pit.fj57();
                    }

                    if (aligned)
                        ++alignedCount;
                }

                cur.fj57();
            }

            // All considered edges aligned gives true, which includes the case where no edge is
            // considered and both counts are 0. Otherwise aligned edges must outnumber the edges
            // with EhpF() of 2 and make up more than half: 10 edges with 6 aligned and 4 such
            // edges give true, 6 aligned and 6 such edges give false.
            if (alignedCount == edgeCount)
                return true;
            if (alignedCount <= straightCount)
                return false;
            return alignedCount > 0.5 * edgeCount;
        }

        /// <summary>
        /// Finds the least-used counter by testing indices 2, 0, 3 and 1 in turn, pairing each with
        /// its opposite (2 with 0, 3 with 1); a tie keeps the earlier candidate. The opposite index
        /// wins only if its count exceeds 30% of segmentCount and five times the least count.
        /// Example: counts [10, 0, 0, 2] with segmentCount 10 keep least at 2, so index 0 is
        /// tested: 10 &gt; 3 and 10 &gt; 0, and 0 is returned.
        /// </summary>
        private static sbyte GetMainDirection(int[] counts, int segmentCount)
        {
            sbyte least = 2;
            sbyte opposite = 0;
            if (counts[least] > counts[0])
            {
                least = 0;
                opposite = 2;
            }

            if (counts[least] > counts[3])
            {
                least = 3;
                opposite = 1;
            }

            if (counts[least] > counts[1])
            {
                least = 1;
                opposite = 3;
            }

            // A least count of 0 makes the five-times test pass for any positive opposite count,
            // which leaves only the 30% test.
            if (counts[opposite] > 0.3 * segmentCount && counts[opposite] > 5 * counts[least])
                return opposite;
            return -1;
        }

        /// <summary>
        /// Each segment adds to at most two counters: index 1 or 3 from comparing the rhp3 values
        /// of its ends, index 0 or 2 from comparing LhpO; equal values add nothing, so a diagonal
        /// segment counts on both axes and a zero-length one on neither.
        /// </summary>
        private static void CountDirection(AA4F segment, int[] counts)
        {
            fhpl start = segment.mjxT;
            fhpl end = segment.djx6;
            if (start.rhp3 < end.rhp3)
                ++counts[1];
            else if (start.rhp3 > end.rhp3)
                ++counts[3];
            if (start.LhpO < end.LhpO)
                ++counts[0];
            else if (start.LhpO > end.LhpO)
                ++counts[2];
        }

        /// <summary>
        /// Returns the Euclidean distance between the centers of two nodes.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="node1">The source node of the distance.</param>
        /// <param name="node2">The target node of the distance.</param>
        /// <returns>
        /// the Euclidean distance between the centers of the two nodes.
        /// </returns>
        public static double llAS([NotNull] LqyC graph, [NotNull] rAp6 node1, [NotNull] rAp6 node2)
        {
            // Reads ajKU and EjKF for each node and returns the straight-line distance between the
            // two pairs through fhpl.Distance.
            double x1 = graph.ajKU(node1);
            double y1 = graph.EjKF(node1);
            double x2 = graph.ajKU(node2);
            double y2 = graph.EjKF(node2);
            return fhpl.Distance(x1, y1, x2, y2);
        }

        /// <summary>
        /// Returns the total length of a polyline edge, taking its bends into account.
        /// </summary>
        /// <param name="graph">the graph.</param>
        /// <param name="edge">the edge.</param>
        /// <returns>the length of the edge.</returns>
        public static double TlA4([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
        {
            // Walks from the ajbS point through each bend kje9 in index order to the wjaN point,
            // summing the leg lengths. Example: start (0,0), one bend (3,0), end (3,4) gives 3 + 4
            // = 7; with no bends the loop is skipped and only the direct distance remains.
            fhpl start = graph.ajbS(edge);
            double x1 = start.rhp3;
            double y1 = start.LhpO;
            RAY7 layout = graph.OjLx(edge);
            double length = 0.0;
            for (int index = 0; index < layout.Jjep(); ++index)
            {
                fhpl bend = layout.kje9(index);
                double x2 = bend.rhp3;
                double y2 = bend.LhpO;
                length += fhpl.Distance(x1, y1, x2, y2);
                x1 = x2;
                y1 = y2;
            }

            fhpl end = graph.wjaN(edge);
            double endX = end.rhp3;
            double endY = end.LhpO;
            return length + fhpl.Distance(x1, y1, endX, endY);
        }

        /// <summary>
        /// Reverses the given edge layout. The order of the bends is reversed and the
        /// source and target points are exchanged.
        /// </summary>
        /// <param name="el">the edge layout.</param>
        public static void klAQ([NotNull] RAY7 el)
        {
            // The bends are read into a separate list from last to first before tjeT is called and
            // the layout is refilled with ojeF, because the new order is built from the old one;
            // with no bends this block is skipped and only the two end points are exchanged.
            if (el.Jjep() > 0)
            {
                IList<object> points = new Lqf3(el.Jjep());
                for (int index = el.Jjep() - 1; index >= 0; --index)
                    points.Add(el.kje9(index));
                el.tjeT();
                for (int index = 0; index < points.Count; ++index)
                {
                    fhpl point = (fhpl)points[index];
                    el.ojeF(point.X, point.Y);
                }
            }

            // The temporary is needed because SourcePoint is overwritten before TargetPoint
            // receives its old value.
            fhpl sourcePoint = el.SourcePoint;
            el.SourcePoint = el.TargetPoint;
            el.TargetPoint = sourcePoint;
        }

        /// <summary>
        /// Removes all bends of all edges of <code>graph</code>.
        /// If <paramref name="resetPorts"/> is set, the source and target ports of the edges are reset as well.
        /// </summary>
        public static void blAz([NotNull] LqyC graph, bool resetPorts = true)
        {
            // Both branches hand every edge the same shared EmptyPath instance through hjaE; the
            // reset branch also sets both ports to the shared ZeroPoint via sjai and PjaM before
            // the path is replaced.
            fqJR enumerator;
            if (!resetPorts)
            {
                enumerator = graph.Cjbp();
                while (enumerator.vj5N())
                {
                    graph.hjaE(enumerator.SjnK, EmptyPath);
                    enumerator.fj57();
                }
            }
            else
            {
                enumerator = graph.Cjbp();
                while (enumerator.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = enumerator.SjnK;
                    graph.sjai(edge, ZeroPoint);
                    graph.PjaM(edge, ZeroPoint);
                    graph.hjaE(edge, EmptyPath);
                    enumerator.fj57();
                }
            }
        }

        /// <summary>
        /// Removes all bends of the given edge.
        /// If <paramref name="resetPorts"/> is set, the source and target ports of the edge are reset as well.
        /// </summary>
        public static void KlVH([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge, bool resetPorts = true)
        {
            // Ports are written before the path, in the same order blAz uses for each edge.
            if (resetPorts)
            {
                graph.sjai(edge, ZeroPoint);
                graph.PjaM(edge, ZeroPoint);
            }

            graph.hjaE(edge, EmptyPath);
        }

        /// <summary>
        /// Removes duplicate consecutive points from the paths of all edges in the graph.
        /// </summary>
        /// <param name="graph">The graph.</param>
        public static void hlVA([NotNull] LqyC graph)
        {
            // Runs slVV once for each edge of the graph.
            fqJR enumerator = graph.Cjbp();
            while (enumerator.vj5N())
            {
                slVV(graph, enumerator.SjnK);
                enumerator.fj57();
            }
        }

        /// <summary>Removes duplicate consecutive points from the path of the given edge.</summary>
        public static void slVV([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
        {
            // First scans the bends, starting from the ajbS point, for a bend equal to its
            // predecessor and, if none is found, compares the last bend with the wjaN point; only
            // when one of these matches is the path rebuilt. An edge without bends is left
            // untouched, even if its two end points are equal.
            RAY7 layout = graph.Pj2h(edge);
            bool duplicateFound = false;
            fhpl previous = graph.ajbS(edge);
            if (layout.Jjep() > 0)
            {
                for (int index = 0; index < layout.Jjep(); ++index)
                {
                    fhpl bend = layout.kje9(index);
                    if (previous.Equals(bend))
                    {
                        duplicateFound = true;
                        break;
                    }

                    previous = bend;
                }

                if (!duplicateFound && !previous.Equals(graph.wjaN(edge)))
                    return;
                // The list from njav is walked from its second cell, and each cell whose value
                // equals the previous one is removed with WqOM. last then takes the removed cell's
                // value, which equals the kept value, so a run of three or more equal points
                // shrinks to one. The shortened list is written back with HjaB.
                qqOh points = graph.njav(edge);
                fhpl last = (fhpl)points.kqOD.AhGX;
                HhGx cell = points.kqOD.ShGg();
                while (cell != null)
                {
                    if (cell.AhGX.Equals(last))
                        points.WqOM(cell);
                    last = (fhpl)cell.AhGX;
                    cell = cell.ShGg();
                }

                graph.HjaB(edge, points);
            }
        }

        /// <summary>Moves the bends of the specified edge by the given offset.</summary>
        public static void SlVq([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge, double dx, double dy)
        {
            // Adds dx and dy to every bend through YjeU; the source and target ports are not
            // changed, and the order of the walk has no effect on the result.
            RAY7 layout = graph.Pj2h(edge);
            for (int index = layout.Jjep() - 1; index >= 0; --index)
            {
                fhpl location = layout.kje9(index);
                layout.YjeU(index, location.rhp3 + dx, location.LhpO + dy);
            }
        }

        /// <summary>Moves the bends of the specified edges by the given offset.</summary>
        public static void klVl([NotNull] LqyC graph, [NotNull] fqJR edges, double dx, double dy)
        {
            // Consumes the caller's cursor: after the call it stands at its end.
            while (edges.vj5N())
            {
                RAY7 layout = graph.Pj2h(edges.SjnK);
                for (int index = layout.Jjep() - 1; index >= 0; --index)
                {
                    fhpl location = layout.kje9(index);
                    layout.YjeU(index, location.rhp3 + dx, location.LhpO + dy);
                }

                edges.fj57();
            }
        }

        /// <summary>Moves the specified node by the given offset.</summary>
        public static void HlVh([NotNull] LqyC graph, [NotNull] rAp6 node, double dx, double dy)
        {
            // Calls Hje1 with X and Y shifted by the offset; dx and dy of 0 write the position
            // back unchanged.
            eAYX eayx = graph.yj2l(node);
            eayx.Hje1(eayx.X + dx, eayx.Y + dy);
        }

        /// <summary>Moves the specified nodes by the given offset.</summary>
        public static void FlVR([NotNull] LqyC graph, [NotNull] gqJh nodes, double dx, double dy)
        {
            // Like klVl, this walks the caller's cursor to its end.
            while (nodes.vj5N())
            {
                eAYX eayx = graph.yj2l(nodes.qjnJ);
                eayx.Hje1(eayx.X + dx, eayx.Y + dy);
                nodes.fj57();
            }
        }

        /// <summary>Moves the specified edges and their end nodes by the given offset.</summary>
        public static void VlVG([NotNull] LqyC graph, [NotNull] fqJR edges, double dx, double dy)
        {
            // Collecting the end nodes in a set first means a node shared by several edges is
            // moved once rather than once per edge; the bends of each edge are moved while the
            // edges are read.
            ISet<object> endNodes = new oqwb();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                endNodes.Add(edge.Source);
                endNodes.Add(edge.Target);
                SlVq(graph, edge, dx, dy);
                edges.fj57();
            }

            IIterator iterator = mqf8.c<object>(endNodes);
            while (iterator.HasNext())
            {
                rAp6 node = (rAp6)iterator.Next();
                HlVh(graph, node, dx, dy);
            }
        }

        /// <summary>Moves the specified nodes and the bends of their adjacent edges by the given offset.</summary>
        public static void clVP([NotNull] LqyC graph, [NotNull] gqJh nodes, double dx, double dy)
        {
            // Nodes are moved first and recorded; then every edge of the graph is checked, and
            // only edges with both ends in the moved set get their bends shifted, so an edge with
            // one moved end keeps its bends where they were.
            ISet<object> movedNodes = new oqwb();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                HlVh(graph, node, dx, dy);
                movedNodes.Add(node);
                nodes.fj57();
            }

            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                if (movedNodes.Contains(edge.Source) && movedNodes.Contains(edge.Target))
                    SlVq(graph, edge, dx, dy);
                edgeCursor.fj57();
            }
        }

        /// <summary>
        /// Returns the bounds necessary to draw all the specified nodes and edges.
        /// </summary>
        /// <param name="graph">the graph.</param>
        /// <param name="nodes">the nodes.</param>
        /// <param name="edges">the edges.</param>
        [NotNull]
        public static DqDb qlVj([NotNull] LqyC graph, [NotNull] gqJh nodes, [NotNull] fqJR edges)
        {
            // slVu and VlVO return a box with Aj2A of -1 when their cursor yields nothing, so a
            // negative Aj2A marks that part as empty and the other box is returned alone; if both
            // are empty the edge box (0, 0, -1, -1) comes back.
            DqDb bounds = slVu(graph, nodes);
            DqDb edgeBounds = VlVO(graph, edges);
            if (bounds.Aj2A < 0.0)
                return edgeBounds;
            if (edgeBounds.Aj2A < 0.0)
                return bounds;
            bounds.Add(edgeBounds);
            return bounds;
        }

        /// <summary>Returns the bounds of the given node.</summary>
        /// <param name="graph">The graph.</param>
        /// <param name="node">A node.</param>
        [NotNull]
        public static DqDb jlVY([NotNull] LqyC graph, [NotNull] rAp6 node)
        {
            // Builds a new DqDb from X, Y, Aj2A and Vj2V of the node's layout, so changing the
            // returned box does not move the node.
            eAYX eayx = graph.OjLx(node);
            return new DqDb(eayx.X, eayx.Y, eayx.Aj2A, eayx.Vj2V);
        }

        /// <summary>
        /// Returns the enclosing bounds for the specified nodes.
        /// </summary>
        /// <param name="graph">the graph.</param>
        /// <param name="nodes">the nodes.</param>
        [NotNull]
        public static DqDb slVu([NotNull] LqyC graph, [NotNull] gqJh nodes)
        {
            // An empty cursor returns (0, 0, -1, -1), the empty marker qlVj tests. Otherwise the
            // extremes start at MaxValue and MinValue, and each node widens them to X, Y and X +
            // Aj2A, Y + Vj2V. Example: nodes at (0,0) and (20,5), both 10 by 10, give (0, 0, 30,
            // 15).
            double x;
            double y;
            double xMax;
            double yMax;
            if (nodes.vj5N())
            {
                x = double.MaxValue;
                y = double.MaxValue;
                xMax = double.MinValue;
                yMax = double.MinValue;
            }
            else
                return new DqDb(0.0, 0.0, -1.0, -1.0);
            while (nodes.vj5N())
            {
                eAYX eayx = graph.OjLx(nodes.qjnJ);
                x = System.Math.Min(x, eayx.X);
                y = System.Math.Min(y, eayx.Y);
                xMax = System.Math.Max(xMax, eayx.X + eayx.Aj2A);
                yMax = System.Math.Max(yMax, eayx.Y + eayx.Vj2V);
                nodes.fj57();
            }

            return new DqDb(x, y, xMax - x, yMax - y);
        }

        /// <summary>
        /// Returns the enclosing bounds for the specified edge.
        /// </summary>
        /// <param name="graph">the graph.</param>
        /// <param name="edge">the edge.</param>
        [NotNull]
        public static DqDb NlV3([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
        {
            // Starts the box at the ajbS point and extends it by the wjaN point and every bend; an
            // edge whose points all coincide gives a box with zero extent.
            fhpl point = graph.ajbS(edge);
            double minX = point.rhp3;
            double maxX = point.rhp3;
            double minY = point.LhpO;
            double maxY = point.LhpO;
            point = graph.wjaN(edge);
            minX = System.Math.Min(minX, point.rhp3);
            maxX = System.Math.Max(maxX, point.rhp3);
            minY = System.Math.Min(minY, point.LhpO);
            maxY = System.Math.Max(maxY, point.LhpO);
            RAY7 layout = graph.OjLx(edge);
            for (int index = layout.Jjep() - 1; index >= 0; --index)
            {
                point = layout.kje9(index);
                minX = System.Math.Min(minX, point.rhp3);
                maxX = System.Math.Max(maxX, point.rhp3);
                minY = System.Math.Min(minY, point.LhpO);
                maxY = System.Math.Max(maxY, point.LhpO);
            }

            return new DqDb(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Returns the enclosing bounds for the specified edges.
        /// </summary>
        /// <param name="graph">the graph.</param>
        /// <param name="edges">the edges.</param>
        [NotNull]
        public static DqDb VlVO([NotNull] LqyC graph, [NotNull] fqJR edges)
        {
            fhpl point;
            double minX;
            double maxX;
            double minY;
            double maxY;
            // The first edge's ajbS point seeds the extremes, so no infinite starting values
            // appear in the result; each edge, the first included, then adds its bends, ajbS and
            // wjaN points.
            if (edges.vj5N())
            {
                point = graph.ajbS(edges.SjnK);
                minX = point.rhp3;
                maxX = point.rhp3;
                minY = point.LhpO;
                maxY = point.LhpO;
            }
            else
                return new DqDb(0.0, 0.0, -1.0, -1.0);
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                RAY7 layout = graph.OjLx(edge);
                for (int index = layout.Jjep() - 1; index >= 0; --index)
                {
                    point = layout.kje9(index);
                    minX = System.Math.Min(minX, point.rhp3);
                    maxX = System.Math.Max(maxX, point.rhp3);
                    minY = System.Math.Min(minY, point.LhpO);
                    maxY = System.Math.Max(maxY, point.LhpO);
                }

                point = graph.ajbS(edge);
                minX = System.Math.Min(minX, point.rhp3);
                maxX = System.Math.Max(maxX, point.rhp3);
                minY = System.Math.Min(minY, point.LhpO);
                maxY = System.Math.Max(maxY, point.LhpO);
                point = graph.wjaN(edge);
                minX = System.Math.Min(minX, point.rhp3);
                maxX = System.Math.Max(maxX, point.rhp3);
                minY = System.Math.Min(minY, point.LhpO);
                maxY = System.Math.Max(maxY, point.LhpO);
                edges.fj57();
            }

            return new DqDb(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Returns the bounds necessary to display the given graph elements and, if requested, their labels.
        /// </summary>
        /// <param name="graph">the graph.</param>
        /// <param name="nodes">the nodes.</param>
        /// <param name="edges">the edges.</param>
        /// <param name="labels">whether to consider the node and edge labels.</param>
        [NotNull]
        public static DqDb klV1([NotNull] LqyC graph, [NotNull] gqJh nodes, [NotNull] fqJR edges, bool labels)
        {
            return GetBounds(graph, nodes, edges, labels, labels);
        }

        private static DqDb GetBounds(LqyC graph, gqJh nodes, fqJR edges, bool nodeLabels, bool edgeLabels)
        {
            // qlVj has already walked nodes and edges to their end, so nj5c is called on each
            // cursor before its labels are read.
            DqDb bounds = qlVj(graph, nodes, edges);
            if (nodeLabels)
            {
                nodes.nj5c();
                while (nodes.vj5N())
                {
                    // For every label, HjEM on hjez receives CjeS.lj5o, the node layout and djeQ;
                    // both corners of the resulting Oje4 box, (BAxN, cAx7) and (BAxN + EhmX, cAx7
                    // + rhmJ), are added to the bounds. Null or empty label arrays add nothing.
                    gAYd[] labels = graph.Ej2R(nodes.qjnJ);
                    eAYX nodeLayout = graph.OjLx(nodes.qjnJ);
                    if (labels != null && labels.Length != 0)
                    {
                        for (int index = 0; index < labels.Length; ++index)
                        {
                            vAxE box = labels[index].hjez.HjEM(labels[index].CjeS.lj5o, nodeLayout, labels[index].djeQ).Oje4;
                            bounds.Add(box.BAxN, box.cAx7);
                            bounds.Add(box.BAxN + box.EhmX, box.cAx7 + box.rhmJ);
                        }
                    }

                    nodes.fj57();
                }
            }

            if (edgeLabels)
            {
                edges.nj5c();
                while (edges.vj5N())
                {
                    // Edge labels are measured the same way, except that HjEM also receives the
                    // edge path and the layouts of both end nodes.
                    PAYe[] labels = graph.tj2G(edges.SjnK);
                    RAY7 edgeLayout = graph.Pj2h(edges.SjnK);
                    eAYX sourceLayout = graph.yj2l(edges.SjnK.Source);
                    eAYX targetLayout = graph.yj2l(edges.SjnK.Target);
                    if (labels != null && labels.Length != 0)
                    {
                        for (int index = 0; index < labels.Length; ++index)
                        {
                            vAxE box = labels[index].hjez.HjEM(labels[index].CjeS.lj5o, edgeLayout, sourceLayout, targetLayout, labels[index].djeQ).Oje4;
                            bounds.Add(box.BAxN, box.cAx7);
                            bounds.Add(box.BAxN + box.EhmX, box.cAx7 + box.rhmJ);
                        }
                    }

                    edges.fj57();
                }
            }

            return bounds;
        }

        /// <summary>
        /// Returns the bounds necessary to display the given graph elements and their labels (if the boolean variables are <see langword="true" />).
        /// </summary>
        /// <param name="graph">the graph.</param>
        /// <param name="nodes">the nodes.</param>
        /// <param name="edges">the edges.</param>
        /// <param name="nodeLabels">whether to consider the node labels.</param>
        /// <param name="edgeLabels">whether to consider the edge labels.</param>
        /// <param name="includeNodeMargins">whether to consider the additional space reserved around the nodes.</param>
        [NotNull]
        public static DqDb tlVm([NotNull] LqyC graph, [NotNull] gqJh nodes, [NotNull] fqJR edges, bool nodeLabels, bool edgeLabels, bool includeNodeMargins = false)
        {
            DqDb bounds = GetBounds(graph, nodes, edges, nodeLabels, edgeLabels);
            // Margins are read only when Wlql.nlqh holds for the graph, and nodes whose margins
            // equal Wlql.Alqj are skipped. Otherwise the bounds receive the corner X - plqu, Y -
            // ilqY and the corner X + Aj2A + ilqO, Y + Vj2V + Mlq3.
            if (includeNodeMargins && Wlql.nlqh(graph))
            {
                nodes.nj5c();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    Wlql margins = Wlql.xlqR(graph, node);
                    if (!Wlql.Alqj.Equals(margins))
                    {
                        eAYX layout = graph.OjLx(node);
                        bounds.Add(layout.X - margins.plqu, layout.Y - margins.ilqY);
                        bounds.Add(layout.X + layout.Aj2A + margins.ilqO, layout.Y + layout.Vj2V + margins.Mlq3);
                    }

                    nodes.fj57();
                }
            }

            return bounds;
        }

        /// <summary>Calculates the location for the given label.</summary>
        /// <param name="model">The label model to use.</param>
        /// <param name="labelSize">The size of the label.</param>
        /// <param name="nodeLayout">The layout of the label's owner node.</param>
        /// <param name="param">The parameter to the lookup.</param>
        /// <returns>the calculated location.</returns>
        [NotNull]
        public static fhpl FlVp([NotNull] uq4l model, [NotNull] Bhm5 labelSize, [NotNull] eAYX nodeLayout, [NotNull] object param)
        {
            // Returns the Location of the Oje4 box that model.HjEM computes; no graph state is
            // read.
            return model.HjEM(labelSize, nodeLayout, param).Oje4.Location;
        }

        /// <summary>Calculates the location for the given label.</summary>
        /// <param name="model">The label model to use.</param>
        /// <param name="labelSize">The size of the label.</param>
        /// <param name="edgeLayout">The layout of the label's owner edge.</param>
        /// <param name="sourceLayout">The layout of the label's owner edge's source node.</param>
        /// <param name="targetLayout">The layout of the label's owner edge's target node.</param>
        /// <param name="param">The parameter to the lookup.</param>
        /// <returns>the calculated location.</returns>
        [NotNull]
        public static fhpl WlV9([NotNull] DqSw model, [NotNull] Bhm5 labelSize, [NotNull] RAY7 edgeLayout, [NotNull] eAYX sourceLayout, [NotNull] eAYX targetLayout, [NotNull] object param)
        {
            return model.HjEM(labelSize, edgeLayout, sourceLayout, targetLayout, param).Oje4.Location;
        }

        /// <summary>
        /// Resets the source and target ports of all edges.
        /// </summary>
        /// <param name="graph">the graph to operate on.</param>
        public static void DlVU([NotNull] LqyC graph)
        {
            // Resets ports as blAz does but leaves every bend in place.
            fhpl zero = fhpl.qhp1;
            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                graph.sjai(edge, zero);
                graph.PjaM(edge, zero);
                edgeCursor.fj57();
            }
        }

        /// <summary>
        /// Gets the path of an edge clipped at the borders of its source and target node.
        /// </summary>
        /// <param name="graph">the graph.</param>
        /// <param name="edge">the edge.</param>
        [NotNull]
        public static mhpm YlVF([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
        {
            return VlVT(graph.OjLx(edge), graph.OjLx(edge.Source), graph.OjLx(edge.Target), 0d);
        }

        /// <summary>Gets the path of an edge clipped at the borders of its source and target node.</summary>
        /// <param name="edge">The edge.</param>
        /// <param name="source">The edge's source node.</param>
        /// <param name="target">The edge's target node.</param>
        /// <param name="width">The margin by which the node boxes are enlarged or <code>0</code> for the plain boxes.</param>
        [NotNull]
        public static mhpm VlVT([NotNull] RAY7 edge, [NotNull] eAYX source, [NotNull] eAYX target, double width = 0d)
        {
            // Each node box is grown by width on every side. The port offsets are added to the
            // grown box's center, which equals the plain center because the margin cancels: X 10,
            // Aj2A 20 and width 5 give 5 + 30 / 2 = 20 = 10 + 20 / 2. The list holds the absolute
            // source port, the bends and the absolute target port, and ClipPath cuts it at the
            // grown boxes.
            fhpl location1 = new fhpl(source.X - width, source.Y - width);
            Bhm5 size1 = new Bhm5(source.Aj2A + 2.0 * width, source.Vj2V + 2.0 * width);
            fhpl location2 = new fhpl(target.X - width, target.Y - width);
            Bhm5 size2 = new Bhm5(target.Aj2A + 2.0 * width, target.Vj2V + 2.0 * width);
            Lqf3 points = new Lqf3(edge.Jjep() + 2);
            fhpl sourcePoint = new fhpl(edge.SourcePoint.X + location1.X + size1.Width / 2.0, edge.SourcePoint.Y + location1.Y + size1.Height / 2.0);
            points.Add(sourcePoint);
            for (int index = 0; index < edge.Jjep(); ++index)
                points.Add(edge.kje9(index));
            fhpl targetPoint = new fhpl(edge.TargetPoint.X + location2.X + size2.Width / 2.0, edge.TargetPoint.Y + location2.Y + size2.Height / 2.0);
            points.Add(targetPoint);
            return ClipPath(points, location1, size1, location2, size2);
        }

        /// <summary>Gets the given path clipped at the borders of the given boxes.</summary>
        /// <param name="path">The path.</param>
        /// <param name="sourceBox">The box that is used for the source.</param>
        /// <param name="targetBox">The box that is used for the target.</param>
        [NotNull]
        public static mhpm xlV0([NotNull] mhpm path, [NotNull] vAxE sourceBox, [NotNull] vAxE targetBox)
        {
            // Copies the path into an indexable list; each box is passed as its Location plus the
            // box cast to Bhm5.
            Lqf3 points = new Lqf3(path.EhpF());
            WVYw cursor = path.Cursor();
            while (cursor.vj5N())
            {
                points.Add(cursor.sj55);
                cursor.fj57();
            }

            return ClipPath(points, sourceBox.Location, (Bhm5)sourceBox, targetBox.Location, (Bhm5)targetBox);
        }

        /// <summary>
        /// Drops leading points inside the source box and trailing points inside the target box,
        /// then joins each kept end to the box border with GetBorderPoint on the segment from the
        /// nearest dropped point. Example: points (0,0), (50,0), (100,0) with a source box spanning
        /// -10 to 10 and a target box spanning 90 to 110 on both axes give (10,0), (50,0), (90,0).
        /// If every point lies in the source box an empty mhpm is returned.
        /// </summary>
        private static mhpm ClipPath(Lqf3 points, fhpl sourceLocation, Bhm5 sourceSize, fhpl targetLocation, Bhm5 targetSize)
        {
            IList<object> pointList = points;
            Lqf3 result = new Lqf3();
            int first = 0;
            while (IsInside(sourceLocation, sourceSize, (fhpl)pointList[first]))
            {
                ++first;
                if (first == pointList.Count)
                    return new mhpm();
            }

            if (first > 0)
                result.Add(GetBorderPoint(sourceLocation, sourceSize, (fhpl)pointList[first - 1], (fhpl)pointList[first]));
            int last = pointList.Count - 1;
            // last never drops below first, so a point already kept at the source end cannot be
            // removed by the target test.
            while (last >= first && IsInside(targetLocation, targetSize, (fhpl)pointList[last]))
                --last;
            for (int index = first; index <= last; ++index)
                result.Add(pointList[index]);
            // If the final point lies outside the target box nothing was cut at that end and no
            // border point is added.
            if (last == pointList.Count - 1)
                return new mhpm((IList<object>)result);
            // When rr() holds for result, the uncut input list is returned instead; otherwise the
            // border point is taken on the segment from the first dropped trailing point toward
            // the last kept point.
            if (result.rr())
            {
                result = points;
            }
            else
            {
                IList<object> resultList = result;
                result.Add(GetBorderPoint(targetLocation, targetSize, (fhpl)pointList[last + 1], (fhpl)resultList[resultList.Count - 1]));
            }

            return new mhpm((IList<object>)result);
        }

        /// <summary>
        /// Returns whether the path of the edge leaves both its source and its target node.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="edge">The edge.</param>
        public static bool KlV6([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
        {
            // Tests the edge against the plain node boxes, with slack 0.
            return zlVv(graph.OjLx(edge), graph.OjLx(edge.Source), graph.OjLx(edge.Target), 0.0);
        }

        /// <summary>
        /// Returns whether the path of the edge leaves both its source and its target node.
        /// </summary>
        /// <param name="edge">the edge layout.</param>
        /// <param name="source">the layout of the source node.</param>
        /// <param name="target">the layout of the target node.</param>
        /// <param name="slack">the margin by which the node boxes are enlarged.</param>
        public static bool zlVv([NotNull] RAY7 edge, [NotNull] eAYX source, [NotNull] eAYX target, double slack)
        {
            // Builds the same absolute point list as VlVT. If the source port lies outside the
            // source box, that box's center is inserted at the front, and likewise the target box
            // center is appended. The result is true only if some point lies outside the source
            // box and some point lies outside the target box; an edge whose ports and bends all
            // lie where the two boxes overlap gives false.
            fhpl location1 = new fhpl(source.X - slack, source.Y - slack);
            Bhm5 size1 = new Bhm5(source.Aj2A + 2.0 * slack, source.Vj2V + 2.0 * slack);
            fhpl location2 = new fhpl(target.X - slack, target.Y - slack);
            Bhm5 size2 = new Bhm5(target.Aj2A + 2.0 * slack, target.Vj2V + 2.0 * slack);
            Lqf3 points = new Lqf3(edge.Jjep() + 2);
            fhpl sourcePoint = new fhpl(edge.SourcePoint.X + location1.X + size1.Width / 2.0, edge.SourcePoint.Y + location1.Y + size1.Height / 2.0);
            points.Add(sourcePoint);
            for (int index = 0; index < edge.Jjep(); ++index)
                points.Add(edge.kje9(index));
            fhpl targetPoint = new fhpl(edge.TargetPoint.X + location2.X + size2.Width / 2.0, edge.TargetPoint.Y + location2.Y + size2.Height / 2.0);
            points.Add(targetPoint);
            // pointList is the same list object as points, so the centers inserted below are seen
            // by the loop; first and last are read before those insertions.
            IList<object> pointList = points;
            fhpl first = (fhpl)pointList[0];
            fhpl last = (fhpl)pointList[pointList.Count - 1];
            if (!IsInside(location1, size1, first))
                points.Insert(0, new fhpl(location1.X + size1.Width / 2.0, location1.Y + size1.Height / 2.0));
            if (!IsInside(location2, size2, last))
                points.Add(new fhpl(location2.X + size2.Width / 2.0, location2.Y + size2.Height / 2.0));
            bool outsideSource = false;
            bool outsideTarget = false;
            for (int index = 0; index < pointList.Count; ++index)
            {
                fhpl point = (fhpl)pointList[index];
                if (!IsInside(location1, size1, point))
                    outsideSource = true;
                if (!IsInside(location2, size2, point))
                    outsideTarget = true;
            }

            return outsideTarget & outsideSource;
        }

        /// <summary>
        /// Clips the paths of all edges of the specified graph at the borders of their source and target nodes.
        /// </summary>
        /// <param name="graph">the graph.</param>
        public static void YlVB([NotNull] LqyC graph)
        {
            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                UlVE(graph, edge);
                edgeCursor.fj57();
            }
        }

        /// <summary>
        /// Clips the path of the given edge at the borders of its source and target nodes.
        /// </summary>
        /// <param name="graph">the graph containing the edge.</param>
        /// <param name="edge">the edge.</param>
        public static void UlVE([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
        {
            // Ija7 and djak receive the first and last clipped points; after mqf8.a is called with
            // the last index and then with index 0, the list becomes the new path set with hjaE.
            // Nothing is written when mqf8.b holds for the list.
            IList<object> points = YlVF(graph, edge).Jhpp();
            if (!mqf8.b<object>(points))
            {
                graph.Ija7(edge, (fhpl)points[0]);
                graph.djak(edge, (fhpl)points[points.Count - 1]);
                mqf8.a<object>(points, points.Count - 1);
                mqf8.a<object>(points, 0);
                graph.hjaE(edge, new mhpm(points));
            }
        }

        /// <summary>
        /// Returns a string listing the points of the path of the given edge.
        /// </summary>
        [NotNull]
        public static string klVe([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
        {
            // Writes one line "X: … Y: …" per point of VjaT's path; the numbers come from
            // double.ToString(), which follows the current culture.
            System.Text.StringBuilder buf = new System.Text.StringBuilder();
            WVYw cursor = graph.VjaT(edge).Cursor();
            while (cursor.vj5N())
            {
                fhpl point = (fhpl)cursor.sj55;
                buf.Append("X: " + point.X.ToString() + " Y: " + point.Y.ToString() + "\n");
                cursor.fj57();
            }

            return buf.ToString();
        }

        /// <summary>
        /// Rounds the size and the location of the specified node to whole numbers.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="node">The node.</param>
        public static void vlV2([NotNull] LqyC graph, [NotNull] rAp6 node)
        {
            // The size is rounded and set through Mjem before the location through Hje1; both go
            // through Round.
            Bhm5 size = graph.Hja9(node);
            graph.Mjem(node, Round(size));
            fhpl location = graph.Oja1(node);
            graph.Hje1(node, Round(location));
        }

        /// <summary>
        /// Rounds the bends and the ports of the specified edge to whole numbers.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="edge">The edge.</param>
        public static void QlVb([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
        {
            // The path points and then both ports from Fja2 and Wjab are rounded and written back;
            // the rounded points go into a new list, and the list from Jhpp is not changed.
            IList<object> points = graph.VjaT(edge).Jhpp();
            Lqf3 rounded = new Lqf3(points.Count);
            for (int index = 0; index < points.Count; ++index)
                rounded.Add(Round((fhpl)points[index]));
            graph.hjaE(edge, new mhpm((IList<object>)rounded));
            graph.sjai(edge, Round(graph.Fja2(edge)));
            graph.PjaM(edge, Round(graph.Wjab(edge)));
        }

        /// <summary>
        /// Rounds the layouts of all edges and nodes of the given graph to whole numbers.
        /// </summary>
        /// <param name="graph">The graph.</param>
        public static void TlVi([NotNull] LqyC graph)
        {
            // Edges are rounded before nodes; each step reads and writes only the values of its
            // own element.
            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                QlVb(graph, edgeCursor.SjnK);
                edgeCursor.fj57();
            }

            gqJh nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                vlV2(graph, nodeCursor.qjnJ);
                nodeCursor.fj57();
            }
        }

        /// <summary>
        /// Copy the given edge path to a new edge path but calculate parallel positions for the new edge path.
        /// </summary>
        /// <param name="graph">The graph containing both edges.</param>
        /// <param name="edge1">The edge to copy the edge path from.</param>
        /// <param name="edge2">The edge to copy the edge path to.</param>
        /// <param name="dist">The distance of the edge paths to each other.</param>
        public static void glVM([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge1, [NotNull] zaldaNia.Algorithms.Edge edge2, double dist, bool directed = false, double xDiff = 0d, double yDiff = 0d)
        {
            // The first pass copies edge1's path into points, skipping a point equal to the last
            // kept one; when ih1s.sh18 holds for the two last kept points and the new one, the new
            // point replaces the last kept one instead of being appended. The array has the full
            // point count, which count never exceeds.
            int pointCount = graph.hja6(edge1).EhpF();
            fhpl[] points = new fhpl[pointCount];
            int count = 0;
            WVYw cursor = graph.hja6(edge1).Cursor();
            while (cursor.vj5N())
            {
                fhpl point = (fhpl)cursor.sj55;
                if (count <= 0 || !point.Equals(points[count - 1]))
                {
                    if (count > 1 && ih1s.sh18(points[count - 2], points[count - 1], point))
                    {
                        points[count - 1] = new fhpl(point.X, point.Y);
                    }
                    else
                    {
                        points[count] = new fhpl(point.X, point.Y);
                        ++count;
                    }
                }

                cursor.fj57();
            }

            pointCount = count;
            // With fewer than two kept points, or two points closer than 0.0001, there is no
            // segment to offset, so edge2 only loses its bends and ports through KlVH.
            if (pointCount < 2 || (pointCount == 2 && fhpl.Distance(points[0], points[1]) < 0.0001))
            {
                KlVH(graph, edge2, true);
                return;
            }

            // firstOffset is nhpx.whpo of the first segment's nhpx, then EjfS(dist); previousEnd
            // is points[1] shifted by it, the end of the shifted first segment that the inner loop
            // intersects with the next shifted segment.
            qqOh bends = new qqOh();
            nhpx firstDirection = new nhpx(points[1], points[0]);
            nhpx firstOffset = nhpx.whpo(firstDirection);
            firstOffset.EjfS(dist);
            fhpl previousEnd = nhpx.Add(points[1], firstOffset);
            fhpl extraSourcePoint = null;
            fhpl sourcePoint;
            // In the directed case the source port stays at points[0] and the shift goes into an
            // extra bend. ratio equals yDiff + xDiff / bjxM(): yDiff 0, xDiff 10 and bjxM() 100
            // give 0.1, and a single-segment path caps it at 0.5. The extra bend is skipped, and
            // the crossing of the first two shifted segments becomes previousEnd, when
            // sourceShift's bjxM() exceeds toSource's.
            if (directed)
            {
                nhpx sourceShift = new nhpx(firstDirection);
                bool addSourcePoint = true;
                double length = sourceShift.bjxM();
                double ratio = (yDiff * length + xDiff) / length;
                if (pointCount == 2 && ratio > 0.5)
                    ratio = 0.5;
                sourceShift.EjfS(ratio);
                sourceShift.Add(firstOffset);
                if (pointCount > 2)
                {
                    nhpx secondOffset = nhpx.whpo(new nhpx(points[2], points[1]));
                    secondOffset.EjfS(dist);
                    fhpl crossing = ih1s.Uh1S(nhpx.Add(points[1], firstOffset), nhpx.Add(points[0], firstOffset), nhpx.Add(points[2], secondOffset), nhpx.Add(points[1], secondOffset));
                    if (crossing != null)
                    {
                        nhpx toSource = new nhpx(crossing, points[0]);
                        if (sourceShift.bjxM() > toSource.bjxM())
                        {
                            addSourcePoint = false;
                            previousEnd = crossing;
                        }
                    }
                }

                if (addSourcePoint)
                {
                    extraSourcePoint = nhpx.Add(points[0], sourceShift);
                    bends.Add(extraSourcePoint);
                }

                sourcePoint = points[0];
            }
            else
                sourcePoint = nhpx.Add(points[0], firstOffset);

            // The inner loop shifts each segment from points[index] to points[index + 1] by its
            // own whpo-based offset and adds the crossing of the previous shifted segment with
            // this one as a bend; when ih1s.Uh1S returns null, that corner gets no bend. Without
            // an extra directed bend the first shifted segment starts at sourcePoint.
            fhpl previousStart = extraSourcePoint != null ? extraSourcePoint : sourcePoint;
            for (int index = 1; index < pointCount - 1; ++index)
            {
                nhpx offset = nhpx.whpo(new nhpx(points[index + 1], points[index]));
                offset.EjfS(dist);
                fhpl start = nhpx.Add(points[index], offset);
                fhpl end = nhpx.Add(points[index + 1], offset);
                fhpl crossing = ih1s.Uh1S(previousStart, previousEnd, start, end);
                if (crossing != null)
                    bends.Add(crossing);
                previousStart = start;
                previousEnd = end;
            }

            nhpx lastDirection = new nhpx(points[pointCount - 1], points[pointCount - 2]);
            nhpx lastOffset = nhpx.whpo(lastDirection);
            lastOffset.EjfS(dist);
            fhpl targetPoint;
            // The target end mirrors the source end with EjfS(-ratio); for a single segment with
            // ratio above 0.5 the extra target bend is dropped, so only the source end gets one.
            // It is also dropped when targetShift's bjxM() exceeds toTarget's.
            if (directed)
            {
                nhpx targetShift = new nhpx(lastDirection);
                bool addTargetPoint = true;
                double length = targetShift.bjxM();
                double ratio = (yDiff * length + xDiff) / length;
                if (pointCount == 2 && ratio > 0.5)
                {
                    ratio = 0.5;
                    addTargetPoint = false;
                }

                targetShift.EjfS(-ratio);
                targetShift.Add(lastOffset);
                if (pointCount > 2)
                {
                    nhpx previousOffset = nhpx.whpo(new nhpx(points[pointCount - 2], points[pointCount - 3]));
                    previousOffset.EjfS(dist);
                    fhpl crossing = ih1s.Uh1S(nhpx.Add(points[pointCount - 2], previousOffset), nhpx.Add(points[pointCount - 3], previousOffset), nhpx.Add(points[pointCount - 1], lastOffset), nhpx.Add(points[pointCount - 2], lastOffset));
                    if (crossing != null)
                    {
                        nhpx toTarget = new nhpx(crossing, points[pointCount - 1]);
                        if (targetShift.bjxM() > toTarget.bjxM())
                            addTargetPoint = false;
                    }
                }

                if (addTargetPoint)
                    bends.Add(nhpx.Add(points[pointCount - 1], targetShift));
                targetPoint = points[pointCount - 1];
            }
            else
                targetPoint = nhpx.Add(points[pointCount - 1], lastOffset);

            // If edge2 starts at the same node as edge1, bends and ports are used in their order;
            // otherwise the bend list is reversed with LqOx and the two ports are swapped, so the
            // copy runs from edge2's own source.
            if (edge1.Source.Equals(edge2.Source))
            {
                graph.hjaE(edge2, bends);
                graph.djae(edge2, sourcePoint, targetPoint);
                return;
            }

            bends.LqOx();
            graph.hjaE(edge2, bends);
            graph.djae(edge2, targetPoint, sourcePoint);
        }

        /// <summary>
        /// Routes the given edges parallel to the reference edge, alternating on both of its sides.
        /// </summary>
        /// <param name="graph">The graph containing the edges.</param>
        /// <param name="edge">The reference edge.</param>
        /// <param name="edges">The edges to route parallel to the reference edge.</param>
        /// <param name="distance">The distance between neighboring edges.</param>
        /// <param name="moveReferenceEdge">Whether the reference edge is moved as well so that the bundle is centered.</param>
        public static void KlVN([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] Phhn edges, double distance, bool moveReferenceEdge = false, bool directed = false, double xDiff = 0d, double yDiff = 0d)
        {
            // Offsets alternate sides and grow with every second edge: distance 10 gives 10, -10,
            // 20, -20, 30 for the first five edges. With moveReferenceEdge and an odd count every
            // offset is reduced by half a distance and the reference edge itself is moved by
            // -distance / 2, so a single parallel edge at 10 ends at 5 and the reference at -5,
            // centered on the old path. An even count is already symmetric and nothing extra
            // moves.
            double offset = distance;
            double shift = 0d;
            if (moveReferenceEdge && edges.Count % 2 == 1)
                shift -= distance * 0.5;
            fqJR edgeCursor = edges.thhs();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge parallelEdge = edgeCursor.SjnK;
                glVM(graph, edge, parallelEdge, offset + shift, directed, xDiff, yDiff);
                if (offset < 0d)
                    offset -= distance;
                offset = -offset;
                edgeCursor.fj57();
            }

            if (moveReferenceEdge && edges.Count % 2 == 1)
                glVM(graph, edge, edge, -distance * 0.5, directed, xDiff, yDiff);
        }

        /// <summary>
        /// Removes the points that lie on a straight line between their neighbors.
        /// </summary>
        internal static qqOh c(qqOh points)
        {
            // Fewer than three points have no middle point and are returned as they are; otherwise
            // the list is changed in place and returned.
            if (points.Count < 3)
                return points;
            HhGx firstCell = points.kqOD;
            fhpl previous = (fhpl)firstCell.AhGX;
            HhGx middleCell = firstCell.ShGg();
            fhpl middle = (fhpl)middleCell.AhGX;
            HhGx nextCell = middleCell.ShGg();
            // previous only advances to a kept point; when the middle point is removed, previous
            // stays, so a run of collinear points collapses to its two ends: (0,0), (1,0), (2,0),
            // (3,0) keeps (0,0) and (3,0).
            while (nextCell != null)
            {
                fhpl next = (fhpl)nextCell.AhGX;
                if (IsCollinear(previous, middle, next))
                    points.WqOM(middleCell);
                else
                    previous = middle;
                middleCell = nextCell;
                middle = next;
                nextCell = nextCell.ShGg();
            }

            return points;
        }

        /// <summary>
        /// Each coordinate is multiplied by 100, passed through gqw7.e and divided by 100 before
        /// ih1s.Orientation is tested for 0.
        /// </summary>
        private static bool IsCollinear(fhpl first, fhpl second, fhpl third)
        {
            double x1 = gqw7.e(first.rhp3 * 100.0) / 100.0;
            double y1 = gqw7.e(first.LhpO * 100.0) / 100.0;
            double x2 = gqw7.e(second.rhp3 * 100.0) / 100.0;
            double y2 = gqw7.e(second.LhpO * 100.0) / 100.0;
            double x3 = gqw7.e(third.rhp3 * 100.0) / 100.0;
            double y3 = gqw7.e(third.LhpO * 100.0) / 100.0;
            return ih1s.Orientation(x1, y1, x2, y2, x3, y3) == 0;
        }

        /// <summary>
        /// Routes the given self-loop around the upper left corner of its node.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="edge">The self-loop.</param>
        public static void llV7([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge)
        {
            // The port sits a quarter of the node's Width and Height in from its location, and the
            // three bends lie 20 units beyond the location on each axis: location (0,0) with size
            // 40 by 40 gives port (10,10) and bends (10,-20), (-20,-20), (-20,10). Both ends of
            // the loop use the same port.
            Lqf3 bends = new Lqf3();
            fhpl location = graph.Oja1(edge.Source);
            Bhm5 size = graph.Hja9(edge.Source);
            fhpl port = new fhpl(location.X + size.Width / 4d, location.Y + size.Height / 4d);
            bends.Add(new fhpl(location.X + size.Width / 4d, location.Y - 20d));
            bends.Add(new fhpl(location.X - 20d, location.Y - 20d));
            bends.Add(new fhpl(location.X - 20d, location.Y + size.Height / 4d));
            graph.hjaE(edge, new mhpm((IList<object>)bends));
            graph.Ija7(edge, port);
            graph.djak(edge, port);
        }

        /// <summary>
        /// Sets the path of the first edge to the path of the second edge with source and target points exchanged.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="edge1">The edge to copy to.</param>
        /// <param name="edge2">The edge to copy from.</param>
        public static void SlVk([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge1, [NotNull] zaldaNia.Algorithms.Edge edge2)
        {
            // edge1 gets edge2's wjaN point through Ija7, the ajbS point through djak and the path
            // AhpU() of VjaT; nothing of edge1's own path is kept.
            graph.Ija7(edge1, graph.wjaN(edge2));
            graph.djak(edge1, graph.ajbS(edge2));
            graph.hjaE(edge1, graph.VjaT(edge2).AhpU());
        }

        /// <summary>
        /// Returns a string describing the node positions for debugging.
        /// </summary>
        /// <param name="graph">The graph.</param>
        [NotNull]
        public static string rlVc([NotNull] LqyC graph)
        {
            // Each line holds the node's ToString and its Oja1 position; the null-conditional
            // calls print empty text where either is null.
            System.Text.StringBuilder buf = new System.Text.StringBuilder("Node Positions:\n");
            gqJh cursor = graph.Vjbm();
            while (cursor.vj5N())
            {
                buf.Append(string.Concat(cursor.qjnJ?.ToString(), " ", graph.Oja1(cursor.qjnJ)?.ToString(), "\n"));
                cursor.fj57();
            }

            return buf.ToString();
        }

        /// <summary>
        /// Puts every node at (0,0) via Hje1, then runs blAz with port reset, so all bends and
        /// ports are cleared as well.
        /// </summary>
        internal static void b([NotNull] LqyC graph)
        {
            gqJh nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                graph.Hje1(nodeCursor.qjnJ, new fhpl(0.0, 0.0));
                nodeCursor.fj57();
            }

            blAz(graph, true);
        }

        /// <summary>
        /// The test includes the border: a point lying exactly on a side of the box counts as
        /// inside.
        /// </summary>
        private static bool IsInside(fhpl location, Bhm5 size, fhpl point)
        {
            return point.rhp3 >= location.rhp3 && point.LhpO >= location.LhpO && point.rhp3 <= location.rhp3 + size.Width && point.LhpO <= location.LhpO + size.Height;
        }

        private static fhpl GetBorderPoint(fhpl location, Bhm5 size, fhpl inside, fhpl other)
        {
            fl0g result = GetBorderPoint(location.rhp3, location.LhpO, size.Width, size.Height, inside.rhp3, inside.LhpO, other.rhp3, other.LhpO, (fl0g)null);
            return new fhpl(result.jl0o, result.tl0W);
        }

        /// <summary>
        /// If the inside point lies in the box, the border point along the ray toward other is
        /// returned; a ray with dx or dy of 0 meets the y or y + height side, or the x or x + width
        /// side, directly, otherwise the crossing with the side facing dx is used unless it falls
        /// outside that side's span, in which case the y or y + height side is used. Example: box
        /// (0,0,10,10), inside (5,5), other (25,15): slope 0.5, side value 7.5, result (10, 7.5).
        /// An inside point outside the box is returned unchanged.
        /// </summary>
        private static fl0g GetBorderPoint(double x, double y, double width, double height, double insideX, double insideY, double otherX, double otherY, fl0g result)
        {
            if (result == null)
                result = new fl0g();
            if (insideX >= x && insideY >= y && insideX <= x + width && insideY <= y + height)
            {
                double dx = otherX - insideX;
                double dy = otherY - insideY;
                if (dx == 0.0)
                {
                    result.jl0o = insideX;
                    result.tl0W = dy < 0.0 ? y : y + height;
                    return result;
                }

                if (dy == 0.0)
                {
                    result.jl0o = dx < 0.0 ? x : x + width;
                    result.tl0W = insideY;
                    return result;
                }

                double slope = dy / dx;
                if (dx > 0.0)
                {
                    double rightY = insideY + slope * (x + width - insideX);
                    if (rightY < y)
                    {
                        result.jl0o = insideX + (y - insideY) / slope;
                        result.tl0W = y;
                    }
                    else if (rightY <= y + height)
                    {
                        result.jl0o = x + width;
                        result.tl0W = rightY;
                    }
                    else
                    {
                        result.jl0o = insideX + (y + height - insideY) / slope;
                        result.tl0W = y + height;
                    }

                    return result;
                }

                double leftY = insideY + slope * (x - insideX);
                if (leftY < y)
                {
                    result.jl0o = insideX + (y - insideY) / slope;
                    result.tl0W = y;
                }
                else if (leftY <= y + height)
                {
                    result.jl0o = x;
                    result.tl0W = leftY;
                }
                else
                {
                    result.jl0o = insideX + (y + height - insideY) / slope;
                    result.tl0W = y + height;
                }

                return result;
            }

            result.jl0o = insideX;
            result.tl0W = insideY;
            return result;
        }

        private static fhpl Round(fhpl point)
        {
            return new fhpl(Round(point.X), Round(point.Y));
        }

        private static Bhm5 Round(Bhm5 size)
        {
            return new Bhm5(Round(size.Width), Round(size.Height));
        }

        /// <summary>
        /// Returns the value rounded to the next integer.
        /// </summary>
        /// <param name="value">the value to round.</param>
        /// <returns>the original value rounded to the next integer</returns>
        private static double Round(double value)
        {
            // Math.Floor(value + 0.5) rounds halves upward: 2.5 gives 3, -2.5 gives -2, and 2.4
            // gives 2.
            return System.Math.Floor(value + 0.5);
        }

        /// <summary>
        /// Arranges the rectangles in a grid whose cells are as large as the largest Aj2A and Vj2V
        /// among them. The target grid width follows from the total cell area and aspectRatio; the
        /// column count is tried rounded down (at least 1) and rounded up, and the one needing
        /// fewer cells wins, ties going to more columns. Example: 5 cells of 10 by 10 and
        /// aspectRatio 2 give width 31.6, so 3 or 4 columns, each needing 2 rows; 6 cells beat 8
        /// and 3 columns are used.
        /// </summary>
        internal static void a(WApz[] rectangles, DqDb finalRect, double aspectRatio, int[] gridSize)
        {
            // A null or empty array writes a zero box into finalRect and a 0 by 0 grid into
            // gridSize.
            if (rectangles == null || rectangles.Length < 1)
            {
                if (finalRect != null)
                    finalRect.Mjsp(0.0, 0.0, 0.0, 0.0);
                gridSize[1] = 0;
                gridSize[0] = 0;
                return;
            }

            double cellWidth = 0.0;
            double cellHeight = 0.0;
            for (int index = 0; index < rectangles.Length; ++index)
            {
                DqDb rect = rectangles[index].b();
                cellWidth = System.Math.Max(cellWidth, rect.Aj2A);
                cellHeight = System.Math.Max(cellHeight, rect.Vj2V);
            }

            double area = cellWidth * cellHeight * rectangles.Length;
            double height = System.Math.Sqrt(area / aspectRatio);
            double width = area / height;
            int fewerColumns = System.Math.Max(1, gqw7.a(System.Math.Floor(width / cellWidth)));
            int moreColumns = gqw7.a(System.Math.Ceiling(width / cellWidth));
            int rowsForFewer = gqw7.a(System.Math.Ceiling((double)rectangles.Length / (double)fewerColumns));
            int rowsForMore = gqw7.a(System.Math.Ceiling((double)rectangles.Length / (double)moreColumns));
            int columns;
            int rows;
            if (fewerColumns * rowsForFewer >= moreColumns * rowsForMore)
            {
                columns = moreColumns;
                rows = rowsForMore;
            }
            else
            {
                columns = fewerColumns;
                rows = rowsForFewer;
            }

            int row = 0;
            int column = 0;
            double maxX = 0.0;
            double maxY = 0.0;
            // Cells wider than high are filled row by row, others column by column; each rectangle
            // keeps its own size at its cell's corner, and finalRect later gets the largest rjse()
            // and sjsb() found.
            if (cellWidth > cellHeight)
            {
                for (int index = 0; index < rectangles.Length; ++index)
                {
                    DqDb rect = rectangles[index].b();
                    rect.Mjsp(column * cellWidth, row * cellHeight, rect.Aj2A, rect.Vj2V);
                    maxX = System.Math.Max(maxX, rect.rjse());
                    maxY = System.Math.Max(maxY, rect.sjsb());
                    ++column;
                    if (column >= columns)
                    {
                        ++row;
                        column = 0;
                    }
                }
            }
            else
            {
                for (int index = 0; index < rectangles.Length; ++index)
                {
                    DqDb rect = rectangles[index].b();
                    rect.Mjsp(column * cellWidth, row * cellHeight, rect.Aj2A, rect.Vj2V);
                    maxX = System.Math.Max(maxX, rect.rjse());
                    maxY = System.Math.Max(maxY, rect.sjsb());
                    ++row;
                    if (row >= rows)
                    {
                        ++column;
                        row = 0;
                    }
                }
            }

            if (finalRect != null)
                finalRect.Mjsp(0.0, 0.0, maxX, maxY);
            // gridSize[0] holds the row count and gridSize[1] the column count.
            gridSize[0] = rows;
            gridSize[1] = columns;
        }

        /// <summary>
        /// Arranges the given rectangles in a grid whose shape approximates the preferred aspect ratio.
        /// </summary>
        /// <returns>the dimensions of the grid.</returns>
        [NotNull]
        public static Bhm5 GlVd([CanBeNull] DqDb[] rectangles, [CanBeNull] DqDb finalRect, double preferredAspectRatio)
        {
            // A non-positive ratio throws before any rectangle is touched.
            if (preferredAspectRatio <= 0.0)
                throw new System.ArgumentException("The aspect ratio must be greater than 0");
            int[] gridSize = new int[2];
            a(Wrap(rectangles), finalRect, preferredAspectRatio, gridSize);
            // The returned Bhm5 carries the row count first and the column count second.
            return new Bhm5(gridSize[0], gridSize[1]);
        }

        /// <summary>
        /// Arranges the given rectangles in rows, taking the preferred width and height into account.
        /// </summary>
        /// <returns>the number of rows.</returns>
        public static int WlVx([CanBeNull] DqDb[] rectangles, [CanBeNull] DqDb finalRect, double preferredWidth, double preferredHeight, bool compact, mqzl ordering, pqzH alignment = pqzH.Leading)
        {
            // ordering and alignment are cast to the numeric codes the internal overload switches
            // on; passing false for sortByGroup keeps group-first sorting off.
            return a(Wrap(rectangles), finalRect, preferredWidth, preferredHeight, compact, (sbyte)ordering, (int)alignment, false);
        }

        /// <summary>
        /// Places the rectangles in rows by repeated trials and returns the row count of the kept
        /// trial. ordering 2 fills rows of preferredWidth once, 1 searches a row width that keeps
        /// the total height within preferredHeight, any other value widens rows until the shape
        /// nears preferredWidth / preferredHeight. Each trial writes into xs and ys; an accepted
        /// trial swaps those arrays with bestXs and bestYs, so the kept result survives the next
        /// trial without copying, and only at the end are positions written to the rectangles.
        /// </summary>
        internal static int a(WApz[] rectangles, DqDb finalRect, double preferredWidth, double preferredHeight, bool compact, sbyte ordering, int alignment, bool sortByGroup)
        {
            if (rectangles == null || rectangles.Length < 1)
            {
                if (finalRect != null)
                    finalRect.Mjsp(0.0, 0.0, 0.0, 0.0);
                return 0;
            }

            int count = rectangles.Length;
            double totalArea = 0.0;
            double maxWidth = 0.0;
            double minWidth = double.MaxValue;
            WApz[] sorted = new WApz[count];
            for (int index = 0; index < count; ++index)
            {
                sorted[index] = rectangles[index];
                DqDb rect = rectangles[index].b();
                double rectWidth = rect.Aj2A;
                double rectHeight = rect.Vj2V;
                totalArea += rectWidth * rectHeight;
                maxWidth = System.Math.Max(maxWidth, rectWidth);
                minWidth = System.Math.Min(minWidth, rectWidth);
            }

            // Group ranks exist only when at least two groups occur; rectangles are ordered group
            // first only in ordering 0 with sortByGroup set, and by SizeFirstComparer otherwise.
            IDataProvider groupRanks = GetGroupRanksByCount(sorted);
            bool groupFirst = (groupRanks != null && ordering == 0) & sortByGroup;
            if (groupFirst)
                Mqfm.a((System.Array)sorted, (IComparer<object>)new GroupFirstComparer(groupRanks));
            else
                Mqfm.a((System.Array)sorted, (IComparer<object>)new SizeFirstComparer(groupRanks));

            double[] xs = new double[count];
            double[] ys = new double[count];
            double[] bestXs = new double[count];
            double[] bestYs = new double[count];
            double[] rowSize = new double[2];
            double totalHeight = 0.0;
            double totalWidth = 0.0;
            double bestWidth = 0.0;
            double bestHeight = 0.0;
            int rowCount = 0;
            int iterations = 50;
            // A row in which FillRow places nothing (rowSize[0] of 0) means the next rectangle
            // does not fit preferredWidth; it is put alone at x 0 on its own line, so the walk
            // always advances.
            if (ordering == 2)
            {
                int next = 0;
                int rows = 0;
                while (next < count)
                {
                    next = FillRow(rowSize, sorted, xs, ys, new Bhm5(preferredWidth, 0.0), 0.0, totalHeight, next, null, alignment);
                    if (rowSize[0] != 0.0)
                    {
                        totalWidth = System.Math.Max(totalWidth, rowSize[0]);
                        totalHeight += rowSize[1];
                    }
                    else
                    {
                        DqDb rect = sorted[next].b();
                        xs[next] = 0.0;
                        ys[next] = totalHeight;
                        ++next;
                        totalHeight += rect.Vj2V;
                    }

                    ++rows;
                }

                double[] swap = bestXs;
                bestXs = xs;
                xs = swap;
                swap = bestYs;
                bestYs = ys;
                ys = swap;
                bestWidth = totalWidth;
                bestHeight = totalHeight;
                rowCount = rows;
            }
            else if (ordering == 1)
            {
                // tooHigh holds when the first sorted rectangle is taller than preferredHeight.
                // Then the leading rectangles taller than preferredHeight are set side by side at
                // y 0; the walk stops at the first one that is not, whose Aj2A is added to offset
                // and rowWidth before firstOffset subtracts it again.
                bool tooHigh = sorted[0].b().Vj2V > preferredHeight;
                if (compact | tooHigh)
                {
                    double rowWidth = maxWidth;
                    int placed = 0;
                    double offset = 0.0;
                    if (tooHigh)
                    {
                        for (int index = 0; index < count; ++index)
                        {
                            DqDb rect = sorted[index].b();
                            if (!(rect.Vj2V > preferredHeight))
                            {
                                offset += rect.Aj2A;
                                break;
                            }

                            xs[index] = offset;
                            ys[index] = 0.0;
                            offset += rect.Aj2A;
                            ++placed;
                        }

                        rowWidth = offset;
                    }

                    if (placed < sorted.Length)
                    {
                        double firstOffset = offset == 0.0 ? 0.0 : offset - sorted[placed].b().Aj2A;
                        int attempts = iterations;
                        // Each attempt fills rows of width rowWidth and height preferredHeight
                        // from index placed onward; with tooHigh only one row is filled. An
                        // attempt that places every rectangle within preferredHeight is kept and
                        // ends the loop; otherwise rowWidth grows to the larger of 1.1 times
                        // itself and minRowWidth, for at most 50 attempts.
                        while (attempts-- > 0)
                        {
                            totalHeight = totalWidth = 0.0;
                            int next = placed;
                            int rows = 0;
                            double minRowWidth = double.MaxValue;
                            Bhm5 rowBox = new Bhm5(rowWidth, preferredHeight);
                            while (next < count)
                            {
                                next = FillRow(rowSize, sorted, xs, ys, rowBox, firstOffset, totalHeight, next, null, alignment);
                                minRowWidth = System.Math.Min(minRowWidth, rowSize[0]);
                                totalWidth = System.Math.Max(totalWidth, rowSize[0]);
                                totalHeight += rowSize[1];
                                ++rows;
                                if (tooHigh)
                                    break;
                            }

                            if (next == count && !(totalHeight > preferredHeight))
                            {
                                double[] swap = bestXs;
                                bestXs = xs;
                                xs = swap;
                                swap = bestYs;
                                bestYs = ys;
                                ys = swap;
                                bestWidth = totalWidth;
                                bestHeight = totalHeight;
                                rowCount = rows;
                                break;
                            }

                            if (minRowWidth < double.MaxValue)
                                rowWidth = System.Math.Max(1.1 * rowWidth, minRowWidth);
                            else
                                rowWidth *= 1.1;
                        }
                    }
                    else
                    {
                        // Every rectangle was taller than preferredHeight and already sits in one
                        // row, so the positions in xs and ys are kept directly.
                        bestXs = xs;
                        bestYs = ys;
                        rowCount = 1;
                    }
                }
                else
                {
                    // Without compact or tooHigh, the row width is found by bisection between
                    // minWidth and maxWidth times the count: a result taller than preferredHeight
                    // raises the lower bound, a fitting one is kept and lowers the upper bound.
                    // The search ends once upperWidth / rowWidth drops below 1.1 or after 50
                    // steps; bounds 10 and 100 try 55 first.
                    int attempts = iterations;
                    double lowerWidth = minWidth;
                    double upperWidth = maxWidth * count;
                    while (attempts-- > 0)
                    {
                        double rowWidth = (upperWidth + lowerWidth) / 2.0;
                        totalHeight = totalWidth = 0.0;
                        int next = 0;
                        int rows = 0;
                        Bhm5 rowBox = new Bhm5(rowWidth, 0.0);
                        while (next < count)
                        {
                            next = FillRow(rowSize, sorted, xs, ys, rowBox, 0.0, totalHeight, next, null, alignment);
                            if (rowSize[0] != 0.0)
                            {
                                totalWidth = System.Math.Max(totalWidth, rowSize[0]);
                                totalHeight += rowSize[1];
                            }
                            else
                            {
                                DqDb rect = sorted[next].b();
                                xs[next] = 0.0;
                                ys[next] = totalHeight;
                                ++next;
                                totalHeight += rect.Vj2V;
                            }

                            ++rows;
                        }

                        if (!(totalHeight <= preferredHeight))
                        {
                            lowerWidth = rowWidth;
                        }
                        else
                        {
                            double[] swap = bestXs;
                            bestXs = xs;
                            xs = swap;
                            swap = bestYs;
                            bestYs = ys;
                            ys = swap;
                            bestHeight = totalHeight;
                            bestWidth = totalWidth;
                            rowCount = rows;
                            if (upperWidth / rowWidth < 1.1)
                                break;
                            upperWidth = rowWidth;
                        }
                    }
                }
            }
            else
            {
                // The first row width is 0.9 × aspectRatio × sqrt(totalArea / aspectRatio), raised
                // to maxWidth if that is larger: totalArea 10000 and ratio 1 give 0.9 × 100 = 90.
                double aspectRatio = preferredWidth / preferredHeight;
                double rowWidth = System.Math.Max(maxWidth, 0.9 * (aspectRatio * System.Math.Sqrt(totalArea / aspectRatio)));
                double bestRatio = double.MaxValue;
                int attempts = iterations;
                bool done = false;
                while (!done && attempts-- > 0)
                {
                    totalHeight = totalWidth = 0.0;
                    int next = 0;
                    int rows = 0;
                    double minRowWidth = double.MaxValue;
                    Bhm5 rowBox = new Bhm5(rowWidth, 0.0);
                    do
                    {
                        // With groupFirst, each row only takes rectangles of the same group as its
                        // first rectangle, checked by BelongsToGroup inside FillRow.
                        object group = groupFirst ? sorted[next].a() : null;
                        next = FillRow(rowSize, sorted, xs, ys, rowBox, 0.0, totalHeight, next, group, alignment);
                        minRowWidth = System.Math.Min(minRowWidth, rowSize[0]);
                        totalWidth = System.Math.Max(totalWidth, rowSize[0]);
                        totalHeight += rowSize[1];
                        ++rows;
                    }
                    while (next < count);

                    // The deviation divides the larger of the reached and the wanted ratio by the
                    // smaller, so 2 against 1 and 0.5 against 1 both give 2; the attempt with the
                    // smallest deviation is kept.
                    double ratio = totalWidth / totalHeight;
                    if (ratio > 0.0)
                    {
                        double deviation = System.Math.Max(ratio, aspectRatio) / System.Math.Min(ratio, aspectRatio);
                        if (deviation < bestRatio)
                        {
                            double[] swap = bestXs;
                            bestXs = xs;
                            xs = swap;
                            swap = bestYs;
                            bestYs = ys;
                            ys = swap;
                            bestRatio = deviation;
                            bestWidth = totalWidth;
                            bestHeight = totalHeight;
                            rowCount = rows;
                        }
                    }

                    done = true;
                    // While the result is taller than the ratio asks and has more than one row,
                    // the row width grows by at least 10%, or to minRowWidth if that is larger,
                    // and another attempt runs.
                    if (aspectRatio * totalHeight > totalWidth && rows > 1)
                    {
                        done = false;
                        if (minRowWidth < double.MaxValue)
                            rowWidth = System.Math.Max(1.1 * rowWidth, minRowWidth);
                        else
                            rowWidth *= 1.1;
                    }
                }
            }

            // The compact pass bisects between maxWidth and bestWidth for the narrowest row width
            // whose total height does not exceed bestHeight, swapping each such result into bestXs
            // and bestYs. It stops after 50 steps or once the interval is no wider than minWidth;
            // rowCount keeps the value from the earlier pass.
            if (compact && ordering != 1 && !groupFirst)
            {
                double upper = bestWidth;
                double lower = maxWidth;
                double middle = (upper + lower) / 2.0;
                for (int step = 0; step < iterations && upper - lower > minWidth; ++step)
                {
                    int next = 0;
                    totalHeight = 0.0;
                    Bhm5 rowBox = new Bhm5(middle, 0.0);
                    while (next < count)
                    {
                        next = FillRow(rowSize, sorted, xs, ys, rowBox, 0.0, totalHeight, next, null, alignment);
                        totalHeight += rowSize[1];
                    }

                    if (!(totalHeight > bestHeight))
                    {
                        upper = middle;
                        double[] swap = bestXs;
                        bestXs = xs;
                        xs = swap;
                        swap = bestYs;
                        bestYs = ys;
                        ys = swap;
                    }
                    else
                        lower = middle;
                    middle = (upper + lower) / 2.0;
                }
            }

            // The kept positions are written to the sorted rectangles with their own Aj2A and
            // Vj2V, and finalRect spans from (0,0) to the largest x + Aj2A and y + Vj2V.
            double resultWidth = 0.0;
            double resultHeight = 0.0;
            for (int index = 0; index < count; ++index)
            {
                DqDb rect = sorted[index].b();
                double x = bestXs[index];
                double y = bestYs[index];
                rect.Mjsp(x, y, rect.Aj2A, rect.Vj2V);
                resultWidth = System.Math.Max(resultWidth, x + rect.Aj2A);
                resultHeight = System.Math.Max(resultHeight, y + rect.Vj2V);
            }

            if (finalRect != null)
                finalRect.Mjsp(0.0, 0.0, resultWidth, resultHeight);
            return rowCount;
        }

        /// <summary>
        /// Places rectangles from index onward into one row of width box.Width starting at (x, y)
        /// and returns the first index not placed. rowSize[0] receives the width used and
        /// rowSize[1] the row height, or 0 if nothing fit. The row height is box.Height, or the
        /// Vj2V of the first rectangle when box.Height is 0; a box width of 0 returns at once
        /// without writing rowSize.
        /// </summary>
        private static int FillRow(double[] rowSize, WApz[] rectangles, double[] xs, double[] ys, Bhm5 box, double x, double y, int index, object group, int alignment)
        {
            double remainingWidth = box.Width;
            if (remainingWidth == 0.0)
                return index;
            int start = index;
            double currentX = x;
            double rowHeight = box.Height == 0.0 ? rectangles[index].b().Vj2V : box.Height;
            while (index < rectangles.Length && BelongsToGroup(rectangles[index], group))
            {
                DqDb rect = rectangles[index].b();
                // The row ends at the first rectangle that is wider than the remaining width or
                // taller than the row, even if a later rectangle would fit.
                if (!(remainingWidth - rect.Aj2A >= 0.0) || !(rect.Vj2V <= rowHeight))
                    break;
                // When this rectangle and the next fit on top of each other within the row height,
                // a stack is built: a recursive call fills a sub-row as high as this rectangle,
                // and further sub-rows, each as high as its first rectangle, follow at increasing
                // y while the stacked heights still fit. The stack then uses up the width of its
                // widest sub-row.
                if (index < rectangles.Length - 1 && rectangles[index + 1].b().Vj2V + rect.Vj2V <= rowHeight)
                {
                    double[] stackSize = new double[2];
                    int stackStart = index;
                    index = FillRow(stackSize, rectangles, xs, ys, new Bhm5(remainingWidth, rect.Vj2V), currentX, y, index, group, alignment);
                    double stackHeight = stackSize[1];
                    double stackWidth = stackSize[0];
                    while (index < rectangles.Length && BelongsToGroup(rectangles[index], group) && stackHeight + rectangles[index].b().Vj2V <= rowHeight)
                    {
                        double stackY = y + stackHeight;
                        // With alignment 1, before each further sub-row the earlier rectangles of
                        // this row after index start are scanned; any whose x lies left of
                        // currentX and whose y + Vj2V is below stackY lets the sub-row start at
                        // that x, and its Aj2A is added back to remainingWidth.
                        if (alignment == 1)
                        {
                            double reclaimed = 0.0;
                            for (int previous = stackStart - 1; previous > start; --previous)
                            {
                                if (xs[previous] < currentX && ys[previous] + rectangles[previous].b().Vj2V < stackY)
                                {
                                    currentX = xs[previous];
                                    reclaimed += rectangles[previous].b().Aj2A;
                                }
                            }

                            remainingWidth += reclaimed;
                        }

                        index = FillRow(stackSize, rectangles, xs, ys, new Bhm5(remainingWidth, rectangles[index].b().Vj2V), currentX, stackY, index, group, alignment);
                        // A sub-row that places nothing ends the stack, so the loop cannot repeat
                        // on a rectangle that does not fit.
                        if (stackSize[0] == 0.0)
                            break;
                        stackWidth = System.Math.Max(stackWidth, stackSize[0]);
                        stackHeight += stackSize[1];
                    }

                    remainingWidth -= stackWidth;
                    currentX += stackWidth;
                }
                else
                {
                    xs[index] = currentX;
                    ys[index] = y;
                    // A rectangle lower than the row keeps y except for codes 2 and 4: 2 adds the
                    // full height difference to its y and 4 half of it, so row height 30 and Vj2V
                    // 10 give +20 or +10.
                    if (rect.Vj2V < rowHeight)
                    {
                        if (alignment == 2)
                            ys[index] += rowHeight - rect.Vj2V;
                        else if (alignment == 4)
                            ys[index] += (rowHeight - rect.Vj2V) / 2.0;
                    }

                    ++index;
                    remainingWidth -= rect.Aj2A;
                    currentX += rect.Aj2A;
                }
            }

            double usedWidth = box.Width - remainingWidth;
            rowSize[0] = usedWidth;
            rowSize[1] = usedWidth == 0.0 ? 0.0 : rowHeight;
            return index;
        }

        /// <summary>
        /// A null group accepts every rectangle; otherwise the group must equal the value a()
        /// returns for the rectangle.
        /// </summary>
        private static bool BelongsToGroup(WApz rectangle, object group)
        {
            if (group == null)
                return true;
            return group.Equals(rectangle.a());
        }

        /// <summary>
        /// Arranges the given rectangles in rows so that the result approximates the preferred aspect ratio.
        /// </summary>
        /// <param name="rectangles">the rectangles to arrange.</param>
        /// <param name="finalRect">the rectangle which receives the bounds of the arrangement.</param>
        /// <param name="preferredAspectRatio">the preferred ratio of width to height.</param>
        /// <param name="alignment">the alignment of the rectangles within their rows.</param>
        /// <returns>the number of rows which have been arranged</returns>
        [NotNull]
        public static int PlVg([CanBeNull] DqDb[] rectangles, [CanBeNull] DqDb finalRect, double preferredAspectRatio, pqzH alignment = pqzH.Leading)
        {
            // Forwards to the greedy row builder with the alignment enum cast to its numeric code.
            return a(Wrap(rectangles), finalRect, preferredAspectRatio, (int)alignment);
        }

        /// <summary>
        /// Wraps each DqDb in a new WApz, keeping the input order.
        /// </summary>
        private static WApz[] Wrap(DqDb[] rectangles)
        {
            WApz[] wrapped = new WApz[rectangles.Length];
            for (int index = 0; index < wrapped.Length; ++index)
                wrapped[index] = new WApz(rectangles[index]);
            return wrapped;
        }

        internal static int a(WApz[] rectangles, DqDb finalRect, double viewRatio, int alignment)
        {
            // The ratio is checked before the empty test, so even an empty array throws for a
            // ratio of 0 or less.
            if (viewRatio <= 0.0)
                throw new System.ArgumentException("View ratio needs to be greater than 0");
            if (rectangles == null || rectangles.Length < 1)
            {
                if (finalRect != null)
                    finalRect.Mjsp(0.0, 0.0, 0.0, 0.0);
                return 0;
            }

            double minWidth;
            double maxWidth;
            double minHeight;
            double maxHeight;
            minWidth = maxWidth = rectangles[0].b().Aj2A;
            minHeight = maxHeight = rectangles[0].b().Vj2V;
            for (int index = 1; index < rectangles.Length; ++index)
            {
                double rectWidth = rectangles[index].b().Aj2A;
                minWidth = System.Math.Min(minWidth, rectWidth);
                maxWidth = System.Math.Max(maxWidth, rectWidth);
                double rectHeight = rectangles[index].b().Vj2V;
                minHeight = System.Math.Min(minHeight, rectHeight);
                maxHeight = System.Math.Max(maxHeight, rectHeight);
            }

            // When every width and every height is above 95% of its maximum, the grid arrangement
            // is used instead, on a copy sorted group first when at least two groups occur, and
            // the grid's row count is returned.
            if (minHeight / maxHeight > 0.95 && minWidth / maxWidth > 0.95)
            {
                int[] gridSize = new int[2];
                IDataProvider groupRanks = GetGroupRanksByCount(rectangles);
                if (groupRanks != null)
                {
                    WApz[] sorted = new WApz[rectangles.Length];
                    System.Array.Copy((System.Array)rectangles, 0, (System.Array)sorted, 0, rectangles.Length);
                    Mqfm.a((System.Array)sorted, (IComparer<object>)new GroupFirstComparer(groupRanks));
                    a(sorted, finalRect, viewRatio, gridSize);
                }
                else
                    a(rectangles, finalRect, viewRatio, gridSize);
                return gridSize[0];
            }

            // Otherwise the rectangles are sorted group first by the ranks from
            // GetGroupRanksByHeight and split into rows greedily against rowLimit, which starts
            // like the first row width of the row packer and grows between attempts.
            qqOh remaining = new qqOh();
            double totalArea = 0.0;
            for (int index = 0; index < rectangles.Length; ++index)
            {
                remaining.Add(rectangles[index]);
                DqDb rect = rectangles[index].b();
                totalArea += rect.Aj2A * rect.Vj2V;
            }

            IDataProvider heightRanks = GetGroupRanksByHeight(rectangles);
            remaining.iqOg(new GroupFirstComparer(heightRanks));
            double arrangedWidth = 0.0;
            double arrangedHeight = 0.0;
            double rowLimit = System.Math.Max(maxWidth, 0.9 * (viewRatio * System.Math.Sqrt(totalArea / viewRatio)));
            double rowHeightSum = 0.0;
            double widestRow = 0.0;
            double rowWidth = 0.0;
            double bestDeviation = double.MaxValue;
            qqOh best = null;
            qqOh rows = new qqOh();
            bool done = false;
            int attempts = 0;
            int rowCount = 0;
            do
            {
                ++attempts;
                double minOverflow = double.MaxValue;
                qqOh row = new qqOh();
                rows.Add(row);
                widestRow = 0.0;
                rowHeightSum = 0.0;
                rowWidth = 0.0;
                for (HhGx cell = remaining.kqOD; cell != null; cell = cell.ShGg())
                {
                    DqDb rect = ((WApz)cell.AhGX).b();
                    // A rectangle starts a new row when it would push the row past rowLimit and
                    // the row is not empty, so a rectangle wider than rowLimit still gets a row of
                    // its own. minOverflow records the smallest row width that caused a break, the
                    // next candidate for rowLimit.
                    if (rowWidth + rect.Aj2A > rowLimit && row.Count > 0)
                    {
                        minOverflow = System.Math.Min(rowWidth + rect.Aj2A, minOverflow);
                        widestRow = System.Math.Max(widestRow, rowWidth);
                        row = new qqOh();
                        row.Add(rect);
                        rows.Add(row);
                        rowWidth = rect.Aj2A;
                    }
                    else
                    {
                        row.Add(rect);
                        rowWidth += rect.Aj2A;
                    }

                    // When a row has just received its first entry, the Vj2V of row.HqOL is added
                    // to rowHeightSum; later entries of that row add nothing.
                    if (row.Count == 1)
                        rowHeightSum += ((DqDb)row.HqOL).Vj2V;
                    widestRow = System.Math.Max(widestRow, rowWidth);
                }

                rowCount = rows.Count;
                double ratio = widestRow / rowHeightSum;
                if (ratio > 0.0)
                {
                    double deviation = System.Math.Max(ratio, viewRatio) / System.Math.Min(ratio, viewRatio);
                    // The kept rows list is stored in best and rows is replaced by a new list, so
                    // the rows.Clear() of the next attempt cannot empty the kept result.
                    if (deviation < bestDeviation)
                    {
                        bestDeviation = deviation;
                        best = rows;
                        rows = new qqOh();
                    }
                }

                done = true;
                // Too tall for viewRatio with more than one row leads to another attempt with a
                // wider limit; once attempts exceeds 50 the loop stops regardless.
                if (viewRatio * rowHeightSum > widestRow && rowCount > 1)
                {
                    done = false;
                    rows.Clear();
                    if (minOverflow < double.MaxValue)
                        rowLimit = System.Math.Max(1.1 * rowLimit, minOverflow);
                    else
                        rowLimit *= 1.1;
                }

                if (attempts > 50)
                    done = true;
            }
            while (!done);

            if (best != null)
                rows = best;
            // Rows are placed starting at y 0, each packed from x 0; the next row's y grows by
            // GetMaxHeight of the current one, and arrangedWidth becomes the widest row.
            double rowY = 0.0;
            WVYw rowCursor = rows.Cursor();
            while (rowCursor.vj5N())
            {
                double x = 0.0;
                qqOh row = (qqOh)rowCursor.sj55;
                WVYw cursor = row.Cursor();
                while (cursor.vj5N())
                {
                    DqDb rect = (DqDb)cursor.sj55;
                    rect.Mjsp(x, rowY, rect.Aj2A, rect.Vj2V);
                    x += rect.Aj2A;
                    cursor.fj57();
                }

                arrangedWidth = System.Math.Max(arrangedWidth, x);
                rowY += GetMaxHeight(row);
                arrangedHeight = System.Math.Max(arrangedHeight, rowY);
                rowCursor.fj57();
            }

            // Codes 2, 3 and 4 adjust each row against arrangedWidth: 2 shifts it by the whole
            // free width, 4 by half of it, and 3 spreads it with equal gaps so it spans
            // arrangedWidth. Example for 3: arrangedWidth 100 with rectangles 20 and 30 wide gives
            // a gap of 50, so x 0 and 70. Under 3 a row with one rectangle is left alone; other
            // codes change nothing.
            switch (alignment)
            {
                case 2:
                    {
                        WVYw cursor = rows.Cursor();
                        while (cursor.vj5N())
                        {
                            qqOh row = (qqOh)cursor.sj55;
                            double shift = arrangedWidth - GetTotalWidth(row);
                            for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
                            {
                                DqDb rect = (DqDb)cell.AhGX;
                                rect.Mjsp(rect.X + shift, rect.Y, rect.Aj2A, rect.Vj2V);
                            }

                            cursor.fj57();
                        }

                        break;
                    }
                case 3:
                    {
                        WVYw cursor = rows.Cursor();
                        while (cursor.vj5N())
                        {
                            double x = 0.0;
                            qqOh row = (qqOh)cursor.sj55;
                            if (row.Count > 1)
                            {
                                double gap = (arrangedWidth - GetTotalWidth(row)) / (row.Count - 1);
                                for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
                                {
                                    DqDb rect = (DqDb)cell.AhGX;
                                    rect.Mjsp(x, rect.Y, rect.Aj2A, rect.Vj2V);
                                    x += rect.Aj2A + gap;
                                }
                            }

                            cursor.fj57();
                        }

                        break;
                    }
                case 4:
                    {
                        WVYw cursor = rows.Cursor();
                        while (cursor.vj5N())
                        {
                            qqOh row = (qqOh)cursor.sj55;
                            double shift = (arrangedWidth - GetTotalWidth(row)) / 2.0;
                            for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
                            {
                                DqDb rect = (DqDb)cell.AhGX;
                                rect.Mjsp(rect.X + shift, rect.Y, rect.Aj2A, rect.Vj2V);
                            }

                            cursor.fj57();
                        }

                        break;
                    }
            }

            if (finalRect != null)
                finalRect.Mjsp(0.0, 0.0, arrangedWidth, arrangedHeight);
            return rows.Count;
        }

        /// <summary>
        /// Groups are recorded in first-seen order with a list of their DqDb entries; fewer than
        /// two groups give null. Each group's entry in members is then replaced by its average Vj2V
        /// (heights 10 and 30 give 20), the groups are sorted by DescendingValueComparer over those
        /// values, and GetRanks numbers them.
        /// </summary>
        private static IDataProvider GetGroupRanksByHeight(WApz[] rectangles)
        {
            Lqf3 groups = new Lqf3();
            CAMh members = uhOT.ehOg();
            for (int index = 0; index < rectangles.Length; ++index)
            {
                object group = rectangles[index].a();
                // A null lookup marks a group that has not been seen yet.
                if (members.Get(group) == null)
                {
                    groups.Add(group);
                    Lqf3 list = new Lqf3();
                    list.Add(rectangles[index].b());
                    members.Set(group, list);
                }
                else
                    ((Lqf3)members.Get(group)).Add(rectangles[index].b());
            }

            if (((IList<object>)groups).Count < 2)
                return null;
            IIterator groupIterator = groups.ri();
            while (groupIterator.HasNext())
            {
                object group = groupIterator.Next();
                Lqf3 list = (Lqf3)members.Get(group);
                double heightSum = 0.0;
                IIterator memberIterator = list.ri();
                while (memberIterator.HasNext())
                    heightSum += ((DqDb)memberIterator.Next()).Vj2V;
                double averageHeight = heightSum / ((IList<object>)list).Count;
                members.SetDouble(group, averageHeight);
            }

            Eqfc.a((IList<object>)groups, (IComparer<object>)new DescendingValueComparer(members));
            return GetRanks(groups);
        }

        /// <summary>
        /// Counts rectangles per group in first-seen order; fewer than two groups give null,
        /// otherwise the groups are sorted with DescendingCountComparer and numbered by GetRanks.
        /// </summary>
        private static IDataProvider GetGroupRanksByCount(WApz[] rectangles)
        {
            Lqf3 groups = new Lqf3();
            CAMh counts = uhOT.ehOg();
            for (int index = 0; index < rectangles.Length; ++index)
            {
                object group = rectangles[index].a();
                if (counts.Get(group) == null)
                {
                    groups.Add(group);
                    counts.SetInt(group, 1);
                }
                else
                    counts.SetInt(group, counts.GetInt(group) + 1);
            }

            if (((IList<object>)groups).Count < 2)
                return null;
            Eqfc.a((IList<object>)groups, (IComparer<object>)new DescendingCountComparer(counts));
            return GetRanks(groups);
        }

        /// <summary>
        /// Gives rank 1 to the first group in list order, 2 to the next and so on, so the ranks
        /// follow whatever order the caller sorted.
        /// </summary>
        private static CAMh GetRanks(Lqf3 groups)
        {
            CAMh ranks = uhOT.ehOg();
            int rank = 1;
            IIterator iterator = groups.ri();
            while (iterator.HasNext())
                ranks.SetInt(iterator.Next(), rank++);
            return ranks;
        }

        /// <summary>
        /// Returns 0 for an empty row; the greedy builder uses it as the step between row
        /// positions.
        /// </summary>
        private static double GetMaxHeight(qqOh row)
        {
            double maxHeight = 0.0;
            for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
                maxHeight = System.Math.Max(((DqDb)cell.AhGX).Vj2V, maxHeight);
            return maxHeight;
        }

        /// <summary>
        /// Sums the Aj2A of a row's entries; the alignment codes subtract it from arrangedWidth.
        /// </summary>
        private static double GetTotalWidth(qqOh row)
        {
            double totalWidth = 0.0;
            for (HhGx cell = row.kqOD; cell != null; cell = cell.ShGg())
                totalWidth += ((DqDb)cell.AhGX).Aj2A;
            return totalWidth;
        }

        /// <summary>
        /// Returns whether a segment of the path of the given edge intersects the given rectangle.
        /// </summary>
        public static bool GlV5([NotNull] LqyC graph, [NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] DqDb rect)
        {
            // Takes points from the njav list one at a time with WqO9 until kqOp() holds, testing
            // each pair of consecutive points with bjsF on rect; the first pair that hits returns
            // true.
            qqOh points = graph.njav(edge);
            fhpl previous = (fhpl)points.WqO9();
            while (!points.kqOp())
            {
                fhpl current = (fhpl)points.WqO9();
                if (rect.bjsF(previous.rhp3, previous.LhpO, current.rhp3, current.LhpO))
                    return true;
                previous = current;
            }

            return false;
        }

        /// <summary>
        /// Copies the node layouts, the edge paths and the label parameters of the given layout to the graph.
        /// </summary>
        internal static void a([NotNull] LqyC graph, [NotNull] hAuk source)
        {
            // For each node with a layout in source, Mjem and Hje1 copy its Aj2A, Vj2V, X and Y to
            // the graph. Labels are matched by index up to the shorter array, copying djeQ and
            // calling cY6s on CjeS.
            gqJh nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N())
            {
                rAp6 node = nodeCursor.qjnJ;
                eAYX sourceLayout = source.yj2l(node);
                if (sourceLayout != null)
                {
                    graph.yj2l(node);
                    graph.Mjem(node, sourceLayout.Aj2A, sourceLayout.Vj2V);
                    graph.Hje1(node, sourceLayout.X, sourceLayout.Y);
                }

                gAYd[] sourceLabels = source.Ej2R(node);
                gAYd[] labels = graph.Ej2R(node);
                if (sourceLabels != null && labels != null)
                {
                    for (int index = 0; index < sourceLabels.Length && index < labels.Length; ++index)
                    {
                        labels[index].djeQ = sourceLabels[index].djeQ;
                        labels[index].CjeS.cY6s(sourceLabels[index].CjeS);
                    }
                }

                nodeCursor.fj57();
            }

            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                // Ports are always copied; bends are updated in place with YjeU when both paths
                // have the same bend count, and otherwise the graph path is rebuilt with tjeT and
                // ojeF in source order.
                RAY7 sourcePath = source.Pj2h(edge);
                if (sourcePath != null)
                {
                    RAY7 path = graph.Pj2h(edge);
                    path.SourcePoint = sourcePath.SourcePoint;
                    path.TargetPoint = sourcePath.TargetPoint;
                    if (path.Jjep() == sourcePath.Jjep())
                    {
                        for (int index = 0; index < sourcePath.Jjep(); ++index)
                        {
                            fhpl bend = sourcePath.kje9(index);
                            path.YjeU(index, bend.X, bend.Y);
                        }
                    }
                    else
                    {
                        path.tjeT();
                        for (int index = 0; index < sourcePath.Jjep(); ++index)
                        {
                            fhpl bend = sourcePath.kje9(index);
                            path.ojeF(bend.X, bend.Y);
                        }
                    }
                }

                PAYe[] sourceLabels = source.tj2G(edge);
                PAYe[] labels = graph.tj2G(edge);
                if (sourceLabels != null && labels != null)
                {
                    for (int index = 0; index < sourceLabels.Length && index < labels.Length; ++index)
                    {
                        labels[index].djeQ = sourceLabels[index].djeQ;
                        labels[index].CjeS.cY6s(sourceLabels[index].CjeS);
                    }
                }

                edgeCursor.fj57();
            }
        }

        /// <summary>
        /// Aligns or distributes the given nodes horizontally or vertically. The alignment refers to the
        /// reference node if one is given and to the bounds of the nodes otherwise.
        /// </summary>
        /// <param name="graph">the graph.</param>
        /// <param name="nodes">the nodes to align.</param>
        /// <param name="referenceNode">the node to align to or <see langword="null"/>.</param>
        /// <param name="vertical">whether the nodes are aligned along the vertical axis.</param>
        /// <param name="alignment">the kind of alignment.</param>
        public static void glVo([NotNull] LqyC graph, [NotNull] Cqsf nodes, [CanBeNull] rAp6 referenceNode, bool vertical, PqzP alignment)
        {
            // Fewer than two nodes leave everything as it is. The first pass measures along the
            // chosen axis: the smallest start, the largest end and the sum of node sizes, which
            // Distributed uses for its gaps.
            if (nodes.Count <= 1)
                return;
            double min = double.MaxValue;
            double max = double.MinValue;
            double sizeSum = 0.0;
            gqJh measureCursor = nodes.iqsw();
            while (measureCursor.vj5N())
            {
                eAYX layout = graph.yj2l(measureCursor.qjnJ);
                if (!vertical)
                {
                    sizeSum += layout.Aj2A;
                    min = System.Math.Min(min, layout.X);
                    max = System.Math.Max(max, layout.X + layout.Aj2A);
                }
                else
                {
                    sizeSum += layout.Vj2V;
                    min = System.Math.Min(min, layout.Y);
                    max = System.Math.Max(max, layout.Y + layout.Vj2V);
                }

                measureCursor.fj57();
            }

            // A reference node replaces the measured span as the target for Trailing, Center and
            // Leading; Distributed does not read it.
            eAYX reference = referenceNode != null ? graph.yj2l(referenceNode) : null;
            switch (alignment)
            {
                // Each node is placed so that its Y + Vj2V, or X + Aj2A when not vertical, equals
                // the reference's value or the measured max; the other coordinate is kept.
                case PqzP.Trailing:
                    {
                        if (vertical)
                        {
                            double bottom = reference != null ? reference.Y + reference.Vj2V : max;
                            gqJh cursor = nodes.iqsw();
                            while (cursor.vj5N())
                            {
                                eAYX layout = graph.yj2l(cursor.qjnJ);
                                layout.Hje1(layout.X, bottom - layout.Vj2V);
                                cursor.fj57();
                            }
                        }
                        else
                        {
                            double right = reference != null ? reference.X + reference.Aj2A : max;
                            gqJh cursor = nodes.iqsw();
                            while (cursor.vj5N())
                            {
                                eAYX layout = graph.yj2l(cursor.qjnJ);
                                layout.Hje1(right - layout.Aj2A, layout.Y);
                                cursor.fj57();
                            }
                        }

                        break;
                    }
                case PqzP.Distributed:
                    {
                        // Nodes are sorted by NodeCenterComparer and laid out from the first
                        // node's position with gaps of the free span divided by count - 1;
                        // overlapping nodes get gap 0. Example: three nodes 10 wide at X 0, 15 and
                        // 50 give span 60, free 30, gap 15 and new X 0, 25, 50.
                        nodes.iqOg(new NodeCenterComparer(graph, vertical));
                        double free = max - min - sizeSum;
                        double gap;
                        if (!(free <= 0.0))
                            gap = free / (nodes.Count - 1);
                        else
                            gap = 0.0;
                        if (!vertical)
                        {
                            double position = graph.yj2l(nodes.CqsZ()).X;
                            gqJh cursor = nodes.iqsw();
                            while (cursor.vj5N())
                            {
                                eAYX layout = graph.yj2l(cursor.qjnJ);
                                layout.Hje1(position, layout.Y);
                                position += layout.Aj2A + gap;
                                cursor.fj57();
                            }
                        }
                        else
                        {
                            double position = graph.yj2l(nodes.CqsZ()).Y;
                            gqJh cursor = nodes.iqsw();
                            while (cursor.vj5N())
                            {
                                eAYX layout = graph.yj2l(cursor.qjnJ);
                                layout.Hje1(layout.X, position);
                                position += layout.Vj2V + gap;
                                cursor.fj57();
                            }
                        }

                        break;
                    }
                // Each node's middle goes to the reference node's middle or to the midpoint of min
                // and max; only one coordinate changes.
                case PqzP.Center:
                    {
                        if (!vertical)
                        {
                            double center = reference != null ? reference.X + reference.Aj2A * 0.5 : (min + max) * 0.5;
                            gqJh cursor = nodes.iqsw();
                            while (cursor.vj5N())
                            {
                                eAYX layout = graph.yj2l(cursor.qjnJ);
                                layout.Hje1(center - layout.Aj2A * 0.5, layout.Y);
                                cursor.fj57();
                            }
                        }
                        else
                        {
                            double center = reference != null ? reference.Y + reference.Vj2V * 0.5 : (min + max) * 0.5;
                            gqJh cursor = nodes.iqsw();
                            while (cursor.vj5N())
                            {
                                eAYX layout = graph.yj2l(cursor.qjnJ);
                                layout.Hje1(layout.X, center - layout.Vj2V * 0.5);
                                cursor.fj57();
                            }
                        }

                        break;
                    }
                // Each node's X or Y is set to the reference's value or to min, keeping the other
                // coordinate.
                case PqzP.Leading:
                    {
                        if (!vertical)
                        {
                            double left = reference != null ? reference.X : min;
                            gqJh cursor = nodes.iqsw();
                            while (cursor.vj5N())
                            {
                                eAYX layout = graph.yj2l(cursor.qjnJ);
                                layout.Hje1(left, layout.Y);
                                cursor.fj57();
                            }
                        }
                        else
                        {
                            double top = reference != null ? reference.Y : min;
                            gqJh cursor = nodes.iqsw();
                            while (cursor.vj5N())
                            {
                                eAYX layout = graph.yj2l(cursor.qjnJ);
                                layout.Hje1(layout.X, top);
                                cursor.fj57();
                            }
                        }

                        break;
                    }
                // Any other alignment value leaves the nodes unchanged.
                default:
                    return;
            }
        }

        /// <summary>
        /// Returns whether any value of the given oriented rectangle is not a number.
        /// </summary>
        internal static bool a(nhmK rect)
        {
            // True if any of the six values read from the rectangle is NaN.
            return double.IsNaN(rect.qYv6()) || double.IsNaN(rect.QYvB()) || double.IsNaN(rect.Aj2A) || double.IsNaN(rect.Vj2V) || double.IsNaN(rect.BYvb()) || double.IsNaN(rect.lYvM());
        }

        /// <summary>
        /// Inverts the up vector of the given oriented rectangle if its second component is positive;
        /// the anchor stays in place.
        /// </summary>
        /// <returns>whether the rectangle has been changed.</returns>
        public static bool JlVW([NotNull] nhmK rect)
        {
            // When lYvM() is positive, UYve receives the negated BYvb() and lYvM() values; NYl1 is
            // saved before and written back afterwards, so it stays where it was.
            double upY = rect.lYvM();
            if (upY > 0.0)
            {
                fhpl anchor = rect.NYl1;
                rect.UYve(-rect.BYvb(), -upY);
                rect.NYl1 = anchor;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks that all nodes of the graph have a positive width and height.
        /// </summary>
        internal static void a(LqyC graph)
        {
            // The graph serves both as the source of nodes and as the source of their layouts.
            CheckNodeSizes(graph, graph);
        }

        private static void CheckNodeSizes(ti graph, hAuk layouts)
        {
            // Nodes for which the provider under LlQv.KlQe returns true get the group-node
            // message; when the graph has no such provider, Jh3E.oh3x(false) is used in its place.
            IDataProvider groupNodes = graph.ijb7(LlQv.KlQe);
            if (groupNodes == null)
                groupNodes = Jh3E.oh3x((object)false);
            IIterator iterator = mqf8.a(graph);
            while (iterator.HasNext())
            {
                object node = iterator.Next();
                if (groupNodes.GetBool(node))
                    a(layouts, node);
                else
                    b(layouts, node);
            }
        }

        internal static void b(hAuk layouts, object node)
        {
            CheckNodeSize(layouts, node, "Graph contains nodes with zero or negative width/height. Please enlarge those nodes manually or by using MinimumNodeSizeStage.");
        }

        internal static void a(hAuk layouts, object node)
        {
            CheckNodeSize(layouts, node, "Graph contains group nodes with zero or negative width/height. Please enlarge those nodes manually or by using MinimumNodeSizeStage.");
        }

        /// <summary>
        /// Throws ArgumentException with the given text when Aj2A or Vj2V is 0 or less.
        /// </summary>
        private static void CheckNodeSize(hAuk layouts, object node, string message)
        {
            eAYX layout = layouts.yj2l(node);
            if (layout.Aj2A <= 0.0 || layout.Vj2V <= 0.0)
                throw new System.ArgumentException(message);
        }

        /// <summary>
        /// Shared instances handed to every edge by blAz and KlVH; ZeroPoint holds fhpl.qhp1.
        /// </summary>
        private static readonly mhpm EmptyPath = new mhpm();
        private static readonly fhpl ZeroPoint = fhpl.qhp1;
    }
}
