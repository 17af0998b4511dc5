/*
 * Edge labels are placed together with the edge routes, and edges whose labels collide with other
 * graph elements are rerouted. The entry point b runs a first labeling pass through a, then, when
 * Sjcu() is positive, gathers nodes, node labels, edge segments and edge labels as Item objects.
 * ConflictCollector receives pairs of these items from lAu0.MAu6 and sorts them into edges that
 * must be rerouted and pairwise conflicts between edges. BuildConflictGraph and
 * ComputeIndependentSet turn those conflicts into a set of edges to keep. The remaining edges are
 * rerouted, with the penalty sum from GetRouteCost compared before and after to decide on a second
 * routing and labeling pass. The shared state is the growing fixedEdges set, which the
 * UnfixedEdges and SelectedLabels providers read by reference while the routers run.
 */
namespace qAP9
{
    using System;
    using System.Collections.Generic;
    using zaldaNia.Algorithms;
    using zaldaNia.Algorithms.Geometry;
    using zaldaNia.Layout;
    using zaldaNia.Layout.Router;

    /// <summary>
    /// Places edge labels together with the edge routes and reroutes edges whose labels are in conflict.
    /// </summary>
    internal class kAt7
    {
        /// <summary>
        /// All members are static; the private constructor prevents instances.
        /// </summary>
        private kAt7()
        {
        }

        /// <summary>
        /// Axis-aligned box of one path segment, used only by CountCrossings to detect
        /// self-crossings of a single edge path.
        /// </summary>
        private class Segment : pAuO
        {
            /// <summary>
            /// Index of the segment's first point in the path's point array, not the position among
            /// the collected segments.
            /// </summary>
            internal readonly int Index;
            /// <summary>
            /// minX through maxY form the box used by Intersects, widened by 1.0 on one axis so
            /// that segments of zero extent on that axis can still overlap.
            /// </summary>
            private readonly double minX;
            private readonly double minY;
            private readonly double maxX;
            private readonly double maxY;
            /// <summary>
            /// Unwidened box reported through sjev.
            /// </summary>
            private readonly vAxE bounds;

            /// <summary>
            /// The constructor orders the two points' coordinates per axis, so the box is the same
            /// whichever endpoint comes first.
            /// </summary>
            internal Segment(int index, fhpl p, fhpl q, bool swapped)
            {
                this.Index = index;
                double lowX = Math.Min(p.rhp3, q.rhp3);
                double highX = Math.Max(p.rhp3, q.rhp3);
                double lowY = Math.Min(p.LhpO, q.LhpO);
                double highY = Math.Max(p.LhpO, q.LhpO);
                // Example: p and q both with rhp3 5 and LhpO 0 and 10, swapped false, give an
                // intersection box of x 4 to 6 and y 0 to 10, while bounds keeps width 0.
                if (!swapped)
                {
                    this.minX = lowX - 1.0d;
                    this.maxX = highX + 1.0d;
                    this.minY = lowY;
                    this.maxY = highY;
                }
                else
                {
                    this.minX = lowX;
                    this.maxX = highX;
                    this.minY = lowY - 1.0d;
                    this.maxY = highY + 1.0d;
                }

                this.bounds = new vAxE(lowX, lowY, highX - lowX, highY - lowY);
            }

            public virtual vAxE sjev
            {
                get
                {
                    return this.bounds;
                }
            }

            /// <summary>
            /// Closed-box overlap test on the widened extents of both segments through ih1s.Xh1Q.
            /// </summary>
            public virtual bool Intersects(kAt7.Segment other)
            {
                return ih1s.Xh1Q(this.minX, this.minY, this.maxX, this.maxY, other.minX, other.minY, other.maxX, other.maxY);
            }
        }

        /// <summary>
        /// Callback for lAu0.MAu6 that tallies overlapping segment pairs of one path.
        /// </summary>
        private class CrossingCounter : lAu0.wAuB
        {
            /// <summary>
            /// The number of crossings between non-adjacent segments
            /// </summary>
            internal int Count;

            /// <summary>
            /// Pairs whose indices differ by at most one are skipped because consecutive segments
            /// share an endpoint. Example: segments with index 0 and 2 that overlap add one to
            /// Count, while 0 and 1 never do.
            /// </summary>
            public virtual void Ej2q(object first, object second)
            {
                kAt7.Segment p1 = (kAt7.Segment)first;
                kAt7.Segment p2 = (kAt7.Segment)second;
                if (Math.Abs(p1.Index - p2.Index) > 1 && p1.Intersects(p2))
                {
                    this.Count++;
                }
            }
        }

        /// <summary>
        /// Counts how often non-adjacent segments of one path overlap; GetRouteCost multiplies this
        /// by the group node crossing penalty.
        /// </summary>
        private static int CountCrossings(mhpm path)
        {
            // Paths whose Khp2() is below 4 yield zero without any geometry work.
            if (path.Khp2() < 4)
            {
                return 0;
            }

            qqOh segments = new qqOh();
            fhpl[] points = path.Fhp9();
            for (int i = 0; i < points.Length - 1; i++)
            {
                fhpl p = points[i];
                fhpl q = points[i + 1];
                // The result of TA4T picks the widened axis in the Segment constructor; only
                // segments passing TA4T or RA40 are collected, so the indices may have gaps.
                bool swapped = AA4F.TA4T(p, q);
                if (swapped || AA4F.RA40(p, q))
                {
                    segments.Add(new kAt7.Segment(i, p, q, swapped));
                }
            }

            // check intersections of the segments
            kAt7.CrossingCounter counter = new kAt7.CrossingCounter();
            lAu0.MAu6(segments, counter);
            return counter.Count;
        }

        /// <summary>
        /// Entry point. Order of steps: first labeling pass, item collection, conflict detection,
        /// choice of kept edges, cost snapshot, rerouting, cost comparison and an optional second
        /// routing and labeling pass, then cleanup of the graph keys.
        /// </summary>
        internal static void b(LqyC graph, bALm settings)
        {
            // The copy lets the scope and selection key be changed for rerouting without touching
            // the caller's settings.
            bALm routerSettings = CopySettings(settings);
            // Together with the selection key set further down, this restricts rerouting to edges
            // the UnfixedEdges provider reports as true.
            routerSettings.Qjkg = Scope.RouteAffectedEdges;

            // initialFixedEdges stays unchanged as the edges the caller's scope excludes;
            // fixedEdges starts as an equal copy and only grows until the unfixing loop below.
            oqwb initialFixedEdges = GetFixedEdges(graph, settings);
            oqwb fixedEdges = new oqwb((System.Collections.Generic.ICollection<object>) initialFixedEdges);

            IlCw labelingRouter = CreateLabelingRouter(settings);

            // In this first pass both sets hold the same edges, so SelectedLabels never rejects a
            // label for being fixed only later.
            a(graph, settings, labelingRouter, initialFixedEdges, fixedEdges);

            // All conflict analysis and rerouting runs only when Sjcu() is positive; otherwise
            // only the first labeling pass takes effect.
            if (settings.Sjcu() > 0L)
            {
                qqOh items = new qqOh();
                klQi hierarchy = new klQi(graph);

                for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    // Node items are never fixed; node labels are added only when CjMj() is true
                    // on the copied settings.
                    items.Add(new kAt7.Item((pAuO) graph.QjaU(node), node, (nhmK) null));
                    if (!routerSettings.CjMj())
                    {
                        continue;
                    }

                    gAYd[] nodeLabels = graph.Ej2R(node);
                    if (nodeLabels == null)
                    {
                        continue;
                    }

                    eAYX nodeLayout = graph.yj2l(node);
                    for (int i = 0; i < nodeLabels.Length; i++)
                    {
                        nhmK labelBounds = GetNodeLabelBounds(nodeLabels[i], nodeLayout);
                        items.Add(new kAt7.Item((pAuO) labelBounds.Oje4, node, labelBounds));
                    }
                }

                // Edges from GetEdgesToKeep join the fixed set before the segment and label items
                // are built, so their items are marked fixed.
                fixedEdges.ro(GetEdgesToKeep(graph, hierarchy, routerSettings));

                for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    bool isFixed = fixedEdges.Contains(edge);
                    sA54 route = settings.Fjc3(edge);
                    Lqf3 markedSegments = route != null ? route.d() : null;
                    mhpm path = graph.hja6(edge);
                    int segmentIndex = 0;
                    for (ohmq segments = path.ShpT(); segments.vj5N(); segments.fj57())
                    {
                        AA4F segment = segments.xYv3;
                        // A segment of a non-fixed edge counts as fixed when the edge has a route
                        // and the route's d() list lacks the segment index. Example: d() holding
                        // only 1 marks segments 0 and 2 fixed and leaves segment 1 free.
                        bool segmentFixed = !isFixed && route != null && markedSegments != null &&
                                            !markedSegments.Contains((object) segmentIndex);
                        items.Add(new kAt7.Item((pAuO) segment, edge, isFixed | segmentFixed, (nhmK) null));
                        segmentIndex++;
                    }

                    PAYe[] labels = graph.tj2G(edge);
                    if (labels == null)
                    {
                        continue;
                    }

                    RAY7 edgeLayout = graph.Pj2h(edge);
                    eAYX sourceLayout = graph.yj2l(edge.Source);
                    eAYX targetLayout = graph.yj2l(edge.Target);
                    for (int i = 0; i < labels.Length; i++)
                    {
                        nhmK labelBounds = VAKp.a(labels[i], edgeLayout, sourceLayout, targetLayout);
                        // A label is fixed when its edge has a route and route.d(i) is false; the
                        // same test selects the labels whose bounds ApplyStoredRoutes keeps.
                        bool labelFixed = route != null && !route.d(i);
                        items.Add(new kAt7.Item((pAuO) labelBounds.Oje4, edge, isFixed | labelFixed, labelBounds));
                    }
                }

                kAt7.ConflictCollector collector = new kAt7.ConflictCollector(graph, hierarchy);
                // After this call the collector holds both the edges that must move and the list
                // of edge-to-edge conflicts.
                lAu0.MAu6(items, collector);

                hierarchy.TjeK();

                // The set returned is the collector's own, so edges added in the next loop also
                // reach BuildConflictGraph.
                Phhn edgesToReroute = collector.GetEdgesToReroute();
                for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    if (fixedEdges.Contains(edge) || !HasLabels(edge, graph))
                    {
                        continue;
                    }

                    PenaltySettings costs = routerSettings.Ljk0(edge).xj7x;
                    // Unfixed labeled edges whose minimum group node distance penalty exceeds ten
                    // times the bend penalty are always rerouted. Example: bend penalty 1 and
                    // distance penalty 11 qualifies, 10 does not.
                    if (costs.GetMinimumGroupNodeToEdgeDistancePenalty() > 10d * costs.GetBendPenalty())
                    {
                        edgesToReroute.Add(edge);
                    }
                }

                System.Collections.Generic.IList<object> conflicts = collector.GetConflicts();
                NqCc conflictEdges = uhOT.chOk();
                NqCc conflictWeights = uhOT.chOk();
                // Edges in the weighted independent set of the conflict graph are kept; edges
                // removed from that graph or adjacent to a chosen node are left to be rerouted.
                System.Collections.Generic.ISet<object> keptEdges = GetKeptEdges(
                    BuildConflictGraph(conflicts, edgesToReroute, conflictEdges, graph, conflictWeights),
                    (IDataProvider) conflictEdges, (IDataProvider) conflictWeights);
                fixedEdges.ro(keptEdges);
                // When every edge is fixed there is nothing to reroute, so the method stops before
                // the selection key is registered.
                if (fixedEdges.Count >= graph.vAmy())
                {
                    return;
                }

                XqXT routeCosts = uhOT.ahOd();
                DqDb graphBounds = VlAI.slVu(graph, graph.Vjbm());
                // Divisor for the path-length term of GetRouteCost, so lengths are measured
                // relative to the sum of the two graph-bound values.
                double normalization = graphBounds.Aj2A + graphBounds.Vj2V;
                Phhn reroutedEdges = new Phhn();
                oqwb reroutedEnds = new oqwb();
                // Each unfixed edge is recorded for rerouting with its cost before rerouting, and
                // its end nodes are collected.
                for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    if (fixedEdges.Contains(edge))
                    {
                        continue;
                    }

                    reroutedEdges.Add(edge);
                    routeCosts.SetDouble(edge, GetRouteCost(edge, graph, routerSettings, normalization));
                    reroutedEnds.Add(edge.Source);
                    reroutedEnds.Add(edge.Target);
                }

                // Unlabeled edges at the collected end nodes that are fixed only because of this
                // method, not the caller's scope, are released too, so they can move around the
                // rerouted edges.
                for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
                {
                    rAp6 node = nodes.qjnJ;
                    if (!reroutedEnds.Contains(node))
                    {
                        continue;
                    }

                    for (fqJR nodeEdges = node.QApv(); nodeEdges.vj5N(); nodeEdges.fj57())
                    {
                        zaldaNia.Algorithms.Edge edge = nodeEdges.SjnK;
                        if (!HasLabels(edge, graph) && fixedEdges.Contains(edge) && !initialFixedEdges.Contains(edge))
                        {
                            fixedEdges.Remove(edge);
                            reroutedEdges.Add(edge);
                            routeCosts.SetDouble(edge, GetRouteCost(edge, graph, routerSettings, normalization));
                        }
                    }
                }

                object selectionKey = "internalRouter#selectedEdges";
                // UnfixedEdges holds fixedEdges by reference, so the later additions to fixedEdges
                // change which edges the second routing pass selects.
                graph.ujeh(selectionKey, new kAt7.UnfixedEdges(fixedEdges));
                routerSettings.yALS = true;
                routerSettings.PjkK = selectionKey;
                // Stored routes are applied to the unfixed edges before routing.
                ApplyStoredRoutes(graph, settings, reroutedEdges, fixedEdges);
                routerSettings.ApplyLayout(graph);

                long timeLimit = settings.Sjcu();
                // The copy keeps the fixed set separate from the edges whose cost rose; if Sjcu()
                // returned zero here, both names would share one set.
                System.Collections.Generic.ISet<object> testedEdges = timeLimit > 0L
                    ? new oqwb((System.Collections.Generic.ICollection<object>) fixedEdges)
                    : fixedEdges;
                if (timeLimit > 0L)
                {
                    bool rerouteAgain = false;
                    for (fqJR edges = reroutedEdges.thhs(); edges.vj5N(); edges.fj57())
                    {
                        zaldaNia.Algorithms.Edge edge = edges.SjnK;
                        PAYe[] labels = graph.tj2G(edge);
                        // Unlabeled rerouted edges are frozen for any second pass.
                        if (labels == null || labels.Length == 0)
                        {
                            fixedEdges.Add(edge);
                            continue;
                        }

                        PenaltySettings costs = routerSettings.Ljk0(edge).xj7x;
                        // An edge is tested again when its cost grew by more than its minimum
                        // group node distance penalty. Example: cost 2.0 before, 4.5 after and
                        // penalty 2 gives growth 2.5, so the edge stays free and is recorded in
                        // testedEdges.
                        if (GetRouteCost(edge, graph, routerSettings, normalization) - routeCosts.GetDouble(edge) > costs.GetMinimumGroupNodeToEdgeDistancePenalty())
                        {
                            rerouteAgain = true;
                            testedEdges.Add(edge);
                        }
                        else
                        {
                            fixedEdges.Add(edge);
                        }
                    }

                    if (rerouteAgain)
                    {
                        // Router settings are changed before the second routing pass, which covers
                        // only the edges left out of fixedEdges above.
                        routerSettings.wjkB(false);
                        routerSettings.sjMO(true);
                        routerSettings.wjkF(timeLimit);
                        ApplyStoredRoutes(graph, settings, reroutedEdges, fixedEdges);
                        routerSettings.ApplyLayout(graph);

                        // The second labeling pass uses CopyIntraLayoutsForNodes instead of the
                        // CopyLabelsForEdges mode set at creation, and the time limit is reset.
                        labelingRouter.MjCE(FlCn.CopyIntraLayoutsForNodes);
                        labelingRouter.wjkF(Math.Max(0L, settings.Sjcu()));
                        a(graph, settings, labelingRouter, initialFixedEdges, fixedEdges);
                    }
                }

                // The selection map is removed only on this path; the early return above exits
                // before it is registered.
                graph.Ijbk(selectionKey);
                MarkTestedEdges(graph, testedEdges);
            }
        }

        /// <summary>
        /// Runs one labeling pass: the SelectedLabels provider decides which labels may move, and
        /// the map is removed again after the router finishes.
        /// </summary>
        internal static void a(LqyC graph, bALm settings, IlCw labelingRouter, oqwb initialFixedEdges, oqwb fixedEdges)
        {
            // The map must be registered under LabelingKey because CreateLabelingRouter points the
            // router's CYur at that key.
            graph.ujeh(LabelingKey, new kAt7.SelectedLabels(graph, fixedEdges, initialFixedEdges, settings));

            IlCw router;
            if (labelingRouter == null)
            {
                // Without a given router a new one is built from the settings, so callers may pass
                // null.
                router = kAt7.CreateLabelingRouter(settings);
            }
            else
            {
                router = labelingRouter;
            }

            router.ApplyLayout(graph);

            // Remove the helper map
            graph.Ijbk(kAt7.LabelingKey);
        }

        /// <summary>
        /// Builds the router for label placement: it reads the label selection from LabelingKey and
        /// gets a time limit from Sjcu() clamped to zero or above.
        /// </summary>
        private static IlCw CreateLabelingRouter(bALm settings)
        {
            IlCw router = new IlCw(){CYur = kAt7.LabelingKey};

            router.MjCE(FlCn.CopyLabelsForEdges);

            router.BYu5(false);
            router.EjCN(false);
            router.VjCb(false);
            router.JYuX(false);
            router.uYuC(true);
            router.wjkF(Math.Max(0L, settings.Sjcu()));

            router.aYGQ(true);

            return router;
        }

        /// <summary>
        /// Replaces the path of each unfixed edge with a stored route while keeping the bounds of
        /// labels for which route.d(j) is false.
        /// </summary>
        private static void ApplyStoredRoutes(LqyC graph, bALm settings, Phhn edges, oqwb fixedEdges)
        {
            for (fqJR cursor = edges.thhs(); cursor.vj5N(); cursor.fj57())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                if (fixedEdges.Contains(edge))
                {
                    continue;
                }

                sA54 route = settings.Fjc3(edge);

                // Edges with no route, with route.c() true, or with a null d() keep their current
                // path.
                if (route == null || route.c() || route.d() == null)
                {
                    continue;
                }

                // A missing label array is treated as empty, so the edge path is still replaced.
                PAYe[] labels = graph.tj2G(edge) ?? new PAYe[0];
                nhmK[] oldBounds = new nhmK[labels.Length];

                for (int j = 0; j < labels.Length; j++)
                {
                    PAYe label = labels[j];
                    if (route.d(j))
                    {
                        continue;
                    }

                    // Bounds are computed before HjaB changes the path; doing this afterwards
                    // would compute them from the new edge layout.
                    oldBounds[j] = label.hjez.HjEM(label.CjeS.lj5o, graph.Pj2h(edge),
                        graph.yj2l(edge.Source), graph.yj2l(edge.Target), label.djeQ);
                }

                // The path is replaced with route.f() between the two label loops.
                graph.HjaB(edge, route.f());

                for (int j = 0; j < labels.Length; j++)
                {
                    PAYe label = labels[j];
                    nhmK bounds = oldBounds[j];
                    // Null entries are labels skipped in the first loop; their parameter is left
                    // as it was.
                    if (bounds == null)
                    {
                        continue;
                    }

                    // A new parameter is derived from the kept bounds against the new edge layout,
                    // and both parameter and bounds are written back to the label.
                    object parameter = label.hjez.GjEb(bounds, graph.Pj2h(edge),
                        graph.yj2l(edge.Source), graph.yj2l(edge.Target));
                    label.djeQ = parameter;
                    label.CjeS.cY6s(bounds);
                }
            }
        }

        /// <summary>
        /// A label counts as selected only when its edge has a route and route.b returns true for
        /// the label's position in the edge's label array.
        /// </summary>
        private static bool IsLabelSelected(LqyC graph, sA54 route, PAYe label)
        {
            if (route == null)
            {
                return false;
            }

            int index = kAt7.GetLabelIndex(graph, label);
            return route.b(index);
        }

        /// <summary>
        /// Returns the label's position in its edge's label array by reference comparison, throwing
        /// when the label is not found.
        /// </summary>
        private static int GetLabelIndex(LqyC graph, PAYe label)
        {
            zaldaNia.Algorithms.Edge edge = graph.AjLW(label);
            PAYe[] labels = graph.tj2G(edge);


            int i;
            for (i = 0; i < labels.Length; i++)
            {
                if ((object) labels[i] != (object) label) continue;
                break;
            }

            if (i == labels.Length)
            {
                throw new System.InvalidOperationException("Label does not belong to edge");
            }

            return i;
        }

        /// <summary>
        /// Treats both a null and an empty label array as no labels.
        /// </summary>
        private static bool HasLabels(zaldaNia.Algorithms.Edge edge, LqyC graph)
        {
            PAYe[] labels = graph.tj2G(edge);

            return labels != null && labels.Length > 0;
        }

        /// <summary>
        /// Penalty sum of the edge's current path, computed the same way before and after rerouting
        /// so the two values can be compared. Example: bend penalty 1 with 3 bends, crossing
        /// penalty 5 with 1 crossing, length penalty 2 with length 100 and normalization 400 gives
        /// 3 + 5 + 0.5 = 8.5.
        /// </summary>
        private static double GetRouteCost(zaldaNia.Algorithms.Edge edge, LqyC graph, bALm settings, double normalization)
        {
            PenaltySettings costs = settings.Ljk0(edge).xj7x;

            mhpm path = graph.hja6(edge);

            double pathLength = path.Ahp6();

            return costs.GetBendPenalty()*kAt7.CountBends(path) + costs.GetGroupNodeCrossingPenalty()*kAt7.CountCrossings(path) + costs.GetEdgeLengthPenalty()*pathLength/normalization;
        }

        /// <summary>
        /// Counts segments for which njx9() or KjxF() holds and subtracts one; a path with no such
        /// segment yields -1.
        /// </summary>
        private static int CountBends(mhpm path)
        {
            int num = 0;

            for (ohmq segments = path.ShpT(); segments.vj5N(); segments.fj57())
            {
                AA4F segment = segments.xYv3;

                if (segment.njx9() || segment.KjxF())
                {
                    num++;
                }
            }

            return num - 1;
        }

        /// <summary>
        /// Builds the caller's fixed set from the scope. For RouteAffectedEdges, edges not marked
        /// true in the PjkK map are fixed, and all edges when that map is missing. For
        /// RouteEdgesAtAffectedNodes, edges with neither end marked in the ujkW map are fixed. Any
        /// other scope fixes nothing.
        /// </summary>
        private static oqwb GetFixedEdges(LqyC graph, bALm settings)
        {
            oqwb fixedEdges = new oqwb();

            IDataProvider selected = graph.ijb7(settings.PjkK);

            if (settings.Qjkg == Scope.RouteAffectedEdges)
            {
                for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
                {
                    zaldaNia.Algorithms.Edge e = edges.SjnK;
                    if (selected == null || !selected.GetBool(e))
                    {
                        fixedEdges.Add(e);
                    }
                }
            }
            else if (settings.Qjkg == Scope.RouteEdgesAtAffectedNodes)
            {
                IDataProvider affectedNodes = graph.ijb7(settings.ujkW);
                for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
                {
                    zaldaNia.Algorithms.Edge e = edges.SjnK;
                    if (affectedNodes == null || (!affectedNodes.GetBool(e.Source) && !affectedNodes.GetBool(e.Target)))
                    {
                        fixedEdges.Add(e);
                    }
                }
            }

            return fixedEdges;
        }

        /// <summary>
        /// True only when the map exists and holds a non-null value for the edge.
        /// </summary>
        private static bool HasValue(zaldaNia.Algorithms.Edge edge, IDataProvider map)
        {
            return map != null && map.Get(edge) != null;
        }

        /// <summary>
        /// Collects edges that stay in place during rerouting: edges with any value in the OALF
        /// map, nesting edges when the descriptor's xj7F() holds, and edges whose minimum group
        /// node distance penalty is at most the bend penalty.
        /// </summary>
        private static System.Collections.Generic.ISet<object> GetEdgesToKeep(LqyC graph, klQi hierarchy, bALm settings)
        {
            IDataProvider fixedMap = graph.ijb7(bALm.OALF);
            System.Collections.Generic.ISet<object> edgesToKeep = new oqwb();

            for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                qAKz descriptor = settings.Ljk0(edge);

                if (kAt7.HasValue(edge, fixedMap))
                {
                    edgesToKeep.Add(edge);
                    continue;
                }

                if (descriptor.xj7F() && kAt7.IsNestingEdge(edge, hierarchy))
                {
                    edgesToKeep.Add(edge);
                    continue;
                }

                PenaltySettings costs = descriptor.xj7x;
                if (costs.GetMinimumGroupNodeToEdgeDistancePenalty() <= costs.GetBendPenalty())
                {
                    edgesToKeep.Add(edge);
                }
            }

            return edgesToKeep;
        }

        /// <summary>
        /// Builds the router settings: a DescriptorSettings wrapping YjbH() of the caller's PjkT,
        /// with the listed options copied, the time limit clamped to zero or above, and the
        /// caller's stored routes exposed through a StoredRoutes provider.
        /// </summary>
        private static bALm CopySettings(bALm settings)
        {
            kAt7.DescriptorSettings copy = new kAt7.DescriptorSettings(settings.PjkT.YjbH());
            copy.sjMO(settings.njM3());
            copy.wjkB(settings.Ejkv());
            copy.HjMY(settings.CjMj());
            copy.Tjkt = settings.Tjkt;
            copy.mjkI = settings.mjkI;
            copy.Jjk8(settings.rjkD());
            copy.Djkx(settings.Pjkd());
            copy.ijkS(settings.Ojky());
            copy.PjkK = settings.PjkK;
            copy.ujkW = settings.ujkW;
            copy.wjkF(Math.Max(0L, settings.Sjcu()));

            copy.jjc1(new kAt7.StoredRoutes(settings));

            return copy;
        }

        /// <summary>
        /// Node label bounds come from the label model applied to the label size, the node layout
        /// and the label's current parameter.
        /// </summary>
        private static nhmK GetNodeLabelBounds(gAYd label, eAYX nodeLayout)
        {
            Bhm5 size = label.CjeS.lj5o;

            return label.hjez.HjEM(size, nodeLayout, label.djeQ);
        }

        /// <summary>
        /// Maps each node of the independent set back to the edge it stands for through edgeMap.
        /// </summary>
        private static System.Collections.Generic.ISet<object> GetKeptEdges(zaldaNia.Algorithms.Graph conflictGraph, IDataProvider edgeMap, IDataProvider weights)
        {
            System.Collections.Generic.ISet<object> keptEdges = new oqwb();

            gqJh nodes = kAt7.ComputeIndependentSet(conflictGraph, weights).iqsw();

            while (nodes.vj5N())
            {
                keptEdges.Add(edgeMap.Get(nodes.qjnJ));
                nodes.fj57();
            }

            return keptEdges;
        }

        /// <summary>
        /// Greedy weighted independent set. Each node starts with its degree plus its weight as
        /// key. A node taken from the queue is added to the result, and its unvisited neighbors are
        /// removed from the queue and marked visited, so no two chosen nodes are adjacent. Isolated
        /// nodes are always chosen.
        /// </summary>
        private static Cqsf ComputeIndependentSet(zaldaNia.Algorithms.Graph conflictGraph, IDataProvider weights)
        {
            Cqsf result = new Cqsf();

            WqaV queue = new WqaV(conflictGraph);

            for (gqJh nodes = conflictGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
            {
                rAp6 node = nodes.qjnJ;

                queue.BjnI(node, node.EApx() + weights.GetInt(node));
            }

            NqCc visited = uhOT.EhOE(new bool[conflictGraph.yAmf()]);

            while (!queue.dr())
            {
                rAp6 node = queue.ojnw();
                result.Add(node);
                visited.SetBool(node, true);

                // Before the neighbors are removed, every unvisited node next to them has its key
                // lowered by one for each such neighbor, so keys follow the remaining degree.
                // Example: a node adjacent to two removed neighbors drops by 2.
                for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
                {
                    rAp6 neighbor = neighbors.qjnJ;
                    if (visited.GetBool(neighbor))
                    {
                        continue;
                    }

                    for (gqJh secondNeighbors = neighbor.HApe(); secondNeighbors.vj5N(); secondNeighbors.fj57())
                    {
                        rAp6 secondNeighbor = secondNeighbors.qjnJ;
                        if (visited.GetBool(secondNeighbor))
                        {
                            continue;
                        }

                        queue.Yjnf(secondNeighbor, queue.BjnZ(secondNeighbor) - 1);
                    }
                }

                for (gqJh neighbors = node.HApe(); neighbors.vj5N(); neighbors.fj57())
                {
                    rAp6 neighbor = neighbors.qjnJ;
                    if (visited.GetBool(neighbor))
                    {
                        continue;
                    }

                    // Removal happens in a second loop so the key updates above still see these
                    // neighbors as unvisited.
                    queue.a(neighbor);
                    visited.SetBool(neighbor, true);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one conflict-graph node per edge of the layout graph, records the largest item
        /// weight seen for each edge, and links edges that conflict, adding at most one link per
        /// pair.
        /// </summary>
        private static zaldaNia.Algorithms.Graph BuildConflictGraph(System.Collections.Generic.IList<object> conflicts, Phhn edgesToReroute, NqCc edgeMap, LqyC graph,
            NqCc weights)
        {
            XqXT nodeMap = uhOT.ahOd();

            zaldaNia.Algorithms.Graph conflictGraph = new zaldaNia.Algorithms.Graph();

            for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                rAp6 node = conflictGraph.tjbA();
                nodeMap.Set(edge, node);
                edgeMap.Set(node, edge);
            }

            IIterator cursor = mqf8.c<object>(conflicts);
            while (cursor.HasNext())
            {
                kAt7.Conflict conflict = (kAt7.Conflict) cursor.Next();

                rAp6 first = (rAp6) nodeMap.Get(conflict.GetFirstElement());
                int firstWeight = conflict.GetFirstWeight();
                // Weights keep the maximum over all conflicts. Example: an edge whose label
                // conflicts as a free edge label (100) and whose segment conflicts as a free
                // segment (10000) ends with weight 10000.
                if (firstWeight > weights.GetInt(first))
                {
                    weights.SetInt(first, firstWeight);
                }

                rAp6 second = (rAp6) nodeMap.Get(conflict.GetSecondElement());
                int secondWeight = conflict.GetSecondWeight();
                if (secondWeight > weights.GetInt(second))
                {
                    weights.SetInt(second, secondWeight);
                }

                // A pair is skipped when first.MApN(second) already returns a link.
                if (first.MApN(second) != null)
                {
                    continue;
                }

                conflictGraph.fjbV(first, second);
            }

            // Edges that must be rerouted lose their node, so they cannot enter the independent
            // set; setting the map entry to null makes repeated entries hit the null check.
            for (fqJR edges = edgesToReroute.thhs(); edges.vj5N(); edges.fj57())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                rAp6 node = (rAp6) nodeMap.Get(edge);
                if (node == null)
                {
                    continue;
                }

                conflictGraph.ejbq(node);
                nodeMap.Set(edge, null);
            }

            return conflictGraph;
        }

        /// <summary>
        /// True when one end passes vYUD and the other end lies below it in the hierarchy, or is
        /// the same node.
        /// </summary>
        private static bool IsNestingEdge(zaldaNia.Algorithms.Edge edge, klQi hierarchy)
        {
            rAp6 source = edge.Source;
            rAp6 target = edge.Target;

            if (hierarchy.vYUD(source) && kAt7.IsAncestor(target, source, hierarchy))
            {
                return true;
            }

            if (hierarchy.vYUD(target))
            {
                return kAt7.IsAncestor(source, target, hierarchy);
            }

            return false;
        }

        /// <summary>
        /// Walks the MYUt chain from node; the node itself counts as its own ancestor, and the walk
        /// ends at a null parent.
        /// </summary>
        private static bool IsAncestor(rAp6 node, rAp6 ancestor, klQi hierarchy)
        {
            rAp6 c = node;


            while (c != null)
            {
                if ((object) c == (object) ancestor)
                {
                    return true;
                }

                c = hierarchy.MYUt(c);
            }

            return false;
        }

        /// <summary>
        /// Sets true in the TestDataKey map for every edge outside testedEdges; nothing happens
        /// when that map is missing or cannot accept values.
        /// </summary>
        private static void MarkTestedEdges(LqyC graph, System.Collections.Generic.ISet<object> testedEdges)
        {
            IDataProvider map = graph.ijb7(kAt7.TestDataKey);
            if (!(map is IDataAcceptor))
            {
                return;
            }

            IDataAcceptor flags = (IDataAcceptor) ((object) map);

            fqJR f = graph.Cjbp();
            while (f.vj5N())
            {
                zaldaNia.Algorithms.Edge q = f.SjnK;
                if (!testedEdges.Contains(q))
                {
                    flags.SetBool(q, true);
                }

                f.fj57();
            }
        }

        /// <summary>
        /// Overlap test between label bounds and a box, with zero tolerance.
        /// </summary>
        internal static bool a(nhmK bounds, vAxE box)
        {
            return nhmK.YhmL(bounds, box, 0d);
        }

        /// <summary>
        /// Overlap test between two label bounds. Equal bounds overlap at once. Otherwise a copy of
        /// first, with Aj2A and Vj2V reduced by 0.000002, is checked for containing all corners of
        /// second, for being fully inside second, or for a side of second meeting it.
        /// </summary>
        internal static bool a(nhmK first, nhmK second)
        {
            if (first.Equals(second))
            {
                return true;
            }

            // The copy takes BYvb(), lYvM() and NYl1 from first; the later tests use only this
            // copy, never first itself.
            nhmK oldBounds = new nhmK(0d, 0d, first.Aj2A - 0.000002d, first.Vj2V - 0.000002d, first.BYvb(), first.lYvM());
            oldBounds.NYl1 = first.NYl1;

            fhpl[] oldCorners = nhmK.uhmC(oldBounds);
            fhpl[] newCorners = nhmK.uhmC(second);

            if (kAt7.ContainsAllPoints(oldBounds, newCorners))
            {
                return true;
            }

            if (kAt7.ContainsAllPoints(second, oldCorners))
            {
                return true;
            }

            // The four tests walk the sides of second in corner order, closing back from corner 3
            // to corner 0.
            if (nhmK.Shm8(oldBounds, newCorners[0], newCorners[1], 0d) || nhmK.Shm8(oldBounds, newCorners[1], newCorners[2], 0d) || nhmK.Shm8(oldBounds, newCorners[2], newCorners[3], 0d) || nhmK.Shm8(oldBounds, newCorners[3], newCorners[0], 0d))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Key under which a passes the SelectedLabels provider to the labeling router.
        /// </summary>
        private static readonly object LabelingKey = "IntegratedLabelingPostprocessing.LABELING_KEY";

        /// <summary>
        /// Whether all given points lie within the rectangle, including borders and corners
        /// </summary>
        private static bool ContainsAllPoints(nhmK rectangle, fhpl[] points)
        {
            // Expects at least four points; only the first four are tested, each with zero
            // tolerance.
            if (!nhmK.Yhmn(rectangle, points[0], 0d))
            {
                return false;
            }

            if (!nhmK.Yhmn(rectangle, points[1], 0d))
            {
                return false;
            }

            if (!nhmK.Yhmn(rectangle, points[2], 0d))
            {
                return false;
            }

            if (!nhmK.Yhmn(rectangle, points[3], 0d))
            {
                return false;
            }

            return true;
        }

        private static readonly object TestDataKey = "IntegratedLabelingPostprocessing.YTF_TEST_DPKEY";

        /// <summary>
        /// Selection provider for the rerouting pass: an edge is selected exactly when it is absent
        /// from the shared fixed set.
        /// </summary>
        private sealed class UnfixedEdges : DataProviderBase
        {
            private readonly oqwb fixedEdges;

            public UnfixedEdges(oqwb fixedEdges)
            {
                this.fixedEdges = fixedEdges;
            }


            public override bool GetBool(object dataHolder)
            {
                return !this.fixedEdges.Contains(dataHolder);
            }
        }

        /// <summary>
        /// Label selection provider read by the labeling router under LabelingKey.
        /// </summary>
        private sealed class SelectedLabels : DataProviderBase
        {
            private readonly LqyC graph;
            private readonly oqwb fixedEdges;
            private readonly oqwb initialFixedEdges;
            private readonly bALm settings;

            public SelectedLabels(LqyC graph, oqwb fixedEdges, oqwb initialFixedEdges, bALm settings)
            {
                this.graph = graph;
                this.fixedEdges = fixedEdges;
                this.initialFixedEdges = initialFixedEdges;
                this.settings = settings;
            }

            /// <summary>
            /// Only edge labels can be selected. Labels of edges fixed by this method but not by
            /// the caller's scope stay put, labels selected by the stored route may move, labels of
            /// other fixed edges stay, and labels of free edges move when the edge has no route or
            /// a route with a null d().
            /// </summary>
            public override bool GetBool(object dataHolder)
            {
                if (dataHolder is PAYe)
                {
                    PAYe label = (PAYe) dataHolder;
                    zaldaNia.Algorithms.Edge edge = graph.AjLW(label);

                    if (fixedEdges != null && fixedEdges.Contains(edge) && !initialFixedEdges.Contains(edge))
                    {
                        return false;
                    }

                    sA54 route = settings.Fjc3(edge);

                    if (kAt7.IsLabelSelected(graph, route, label))
                    {
                        return true;
                    }

                    if (fixedEdges == null || fixedEdges.Contains(edge))
                    {
                        return false;
                    }

                    return route == null || route.d() == null;
                }

                return false;
            }
        }

        /// <summary>
        /// Exposes each edge's stored route from the caller's settings through Fjc3, so the copied
        /// settings look up the same routes.
        /// </summary>
        private sealed class StoredRoutes : DataProviderBase
        {
            private readonly bALm settings;

            public StoredRoutes(bALm settings)
            {
                this.settings = settings;
            }


            public override object Get(object dataHolder)
            {
                return this.settings.Fjc3((zaldaNia.Algorithms.Edge) dataHolder);
            }
        }

        /// <summary>
        /// A pair of overlapping items from different edges, weighted so that BuildConflictGraph
        /// can keep the heavier element's edge weight.
        /// </summary>
        private class Conflict
        {
            private readonly kAt7.Item first;
            private readonly kAt7.Item second;

            internal Conflict(kAt7.Item first, kAt7.Item second)
            {
                this.first = first;
                this.second = second;
            }

            internal virtual int GetFirstWeight()
            {
                return GetWeight(first);
            }

            internal virtual int GetSecondWeight()
            {
                return GetWeight(second);
            }

            /// <summary>
            /// Fixed items weigh 0, free edge labels 100, and any other free item 10000.
            /// </summary>
            private int GetWeight(kAt7.Item item)
            {
                return item.IsFixed() ? 0 : item.IsEdgeLabel() ? 100 : 10000;
            }

            internal virtual object GetFirstElement()
            {
                return first.GetElement();
            }

            internal virtual object GetSecondElement()
            {
                return second.GetElement();
            }
        }

        /// <summary>
        /// Sorts each reported item pair into edges that must be rerouted or conflicts between two
        /// edges; pairs without an edge label are ignored.
        /// </summary>
        private class ConflictCollector : lAu0.wAuB
        {
            private readonly IDataProvider sourceGroups;
            private readonly IDataProvider targetGroups;
            private readonly klQi hierarchy;
            private readonly Bqwq descendants;
            private readonly System.Collections.Generic.IList<object> conflicts;
            private readonly Phhn edgesToReroute;

            internal ConflictCollector(LqyC graph, klQi hierarchy)
            {
                // Group-id maps for edge sources and targets; when both are missing, MayConflict
                // treats every label and segment pair as a conflict.
                sourceGroups = graph.ijb7(Ulh1.ylh9);
                targetGroups = graph.ijb7(Ulh1.qlhU);
                this.hierarchy = hierarchy;

                descendants = new Bqwq();
                conflicts = new Lqf3();
                edgesToReroute = new Phhn();
            }

            internal virtual Phhn GetEdgesToReroute()
            {
                return edgesToReroute;
            }

            internal virtual System.Collections.Generic.IList<object> GetConflicts()
            {
                return conflicts;
            }

            public virtual void Ej2q(object first, object second)
            {
                kAt7.Item firstItem = (kAt7.Item) first;
                kAt7.Item secondItem = (kAt7.Item) second;

                if (!firstItem.IsEdgeLabel() && !secondItem.IsEdgeLabel())
                {
                    return;
                }

                // one of them is always an edge label
                kAt7.Item label = firstItem.IsEdgeLabel() ? firstItem : secondItem;
                kAt7.Item other = firstItem.IsEdgeLabel() ? secondItem : firstItem;

                // Overlapping labels of the same edge force that edge to move, unless the first
                // label is fixed.
                if (other.IsEdgeLabel() && label.GetElement() == other.GetElement())
                {
                    // labels of the same edge
                    if (!label.IsFixed() && kAt7.a(label.LabelBounds, other.LabelBounds))
                    {
                        edgesToReroute.Add(label.GetElement());
                    }

                    return;
                }

                // Edge labels overlapping a node force a reroute, except when the edge starts at,
                // ends at, or lies inside that node as a group.
                if (other.IsNode())
                {
                    if (!label.IsFixed() &&
                        !this.IsInsideGroup((rAp6) other.GetElement(), (zaldaNia.Algorithms.Edge) label.GetElement()) &&
                        kAt7.a(label.LabelBounds, other.sjev))
                    {
                        edgesToReroute.Add(label.GetElement());
                    }

                    return;
                }

                if (other.IsNodeLabel())
                {
                    if (!label.IsFixed() && kAt7.a(label.LabelBounds, other.LabelBounds))
                    {
                        edgesToReroute.Add(label.GetElement());
                    }

                    return;
                }

                // A label overlapping a segment of its own edge is accepted.
                if (label.GetElement() == other.GetElement())
                {
                    return;
                }

                // Pairs where both items are fixed cannot be resolved by moving either, so they
                // are dropped.
                if (other.IsFixed() && label.IsFixed())
                {
                    return;
                }

                if (other.IsEdgeSegment())
                {
                    if (this.MayConflict((zaldaNia.Algorithms.Edge) label.GetElement(), (zaldaNia.Algorithms.Edge) other.GetElement()) &&
                        kAt7.a(label.LabelBounds, other.sjev))
                    {
                        // The conflict keeps the order in which the pair arrived, not the
                        // label-first order used above.
                        conflicts.Add(new kAt7.Conflict(firstItem, secondItem));
                    }

                    return;
                }

                // What remains is two labels of different edges.
                if (kAt7.a(label.LabelBounds, other.LabelBounds))
                {
                    conflicts.Add(new kAt7.Conflict(firstItem, secondItem));
                }
            }

            /// <summary>
            /// True only when gYU8 holds for the node and an end of the edge is the node itself or
            /// one of its descendants.
            /// </summary>
            private bool IsInsideGroup(rAp6 node, zaldaNia.Algorithms.Edge edge)
            {
                if (this.hierarchy.gYU8(node))
                {
                    if ((object) edge.Source == (object) node || (object) edge.Target == (object) node)
                    {
                        return true;
                    }

                    oqwb nodeDescendants = this.GetDescendants(node);
                    if (nodeDescendants.Contains(edge.Source) || nodeDescendants.Contains(edge.Target))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Descendant sets are built once per node and cached, since the same group may be
            /// tested against many labels.
            /// </summary>
            private oqwb GetDescendants(rAp6 node)
            {
                if (!descendants.ContainsKey(node))
                {
                    descendants[node] = new oqwb((System.Collections.Generic.ICollection<object>) hierarchy.wYUa(node));
                }

                return (oqwb) descendants[node];
            }

            /// <summary>
            /// Label and segment of two edges conflict unless the edges share an end node and carry
            /// the same non-null group id at it. Example: two edges sharing a source, both with
            /// source group id A, do not conflict.
            /// </summary>
            private bool MayConflict(zaldaNia.Algorithms.Edge first, zaldaNia.Algorithms.Edge second)
            {
                if (this.sourceGroups == null && this.targetGroups == null)
                {
                    return true;
                }

                rAp6 commonNode = ConflictCollector.GetCommonNode(first, second);
                if (commonNode == null)
                {
                    return true;
                }

                return !ConflictCollector.AreEqual(this.GetGroupId(first, commonNode), this.GetGroupId(second, commonNode));
            }

            /// <summary>
            /// Returns the source group id when the node is the edge's source, else the target
            /// group id when it is the target, else null; a missing map also gives null.
            /// </summary>
            private object GetGroupId(zaldaNia.Algorithms.Edge edge, rAp6 node)
            {
                if ((object) edge.Source == (object) node)
                {
                    if (this.sourceGroups != null)
                    {
                        return this.sourceGroups.Get(edge);
                    }
                }
                else if ((object) edge.Target == (object) node)
                {
                    if (this.targetGroups != null)
                    {
                        return this.targetGroups.Get(edge);
                    }
                }

                return null;
            }

            /// <summary>
            /// Two null ids count as different, so ungrouped edges sharing a node still conflict.
            /// </summary>
            private static bool AreEqual(object first, object second)
            {
                return first != null && first.Equals(second);
            }

            /// <summary>
            /// Checks source-source, source-target, target-target and target-source in that order,
            /// returning the first shared node or null.
            /// </summary>
            private static rAp6 GetCommonNode(zaldaNia.Algorithms.Edge first, zaldaNia.Algorithms.Edge second)
            {
                if ((object) first.Source == (object) second.Source)
                {
                    return first.Source;
                }

                if ((object) first.Source == (object) second.Target)
                {
                    return first.Source;
                }

                if ((object) first.Target == (object) second.Target)
                {
                    return first.Target;
                }

                if ((object) first.Target == (object) second.Source)
                {
                    return first.Target;
                }

                return null;
            }
        }

        /// <summary>
        /// One element passed to conflict detection: its shape supplies the box, and kind encodes 0
        /// for edge label, 1 for node, 2 for edge segment and 3 for node label.
        /// </summary>
        private class Item : pAuO
        {
            private readonly bool isFixed;
            private readonly pAuO shape;
            private readonly object element;
            private readonly sbyte kind;
            private nhmK labelBounds;

            /// <summary>
            /// Node items are never fixed; passing label bounds makes the item a node label instead
            /// of a node.
            /// </summary>
            internal Item(pAuO shape, rAp6 node, nhmK labelBounds)
            {
                this.shape = shape;
                element = node;
                isFixed = false;
                kind = labelBounds == null ? (sbyte) 1 : (sbyte) 3;
                this.labelBounds = labelBounds;
            }

            /// <summary>
            /// Passing label bounds makes the item an edge label, otherwise an edge segment.
            /// </summary>
            internal Item(pAuO shape, zaldaNia.Algorithms.Edge edge, bool isFixed, nhmK labelBounds)
            {
                this.shape = shape;
                element = edge;
                this.isFixed = isFixed;
                kind = labelBounds == null ? (sbyte) 2 : (sbyte) 0;
                this.labelBounds = labelBounds;
            }

            /// <summary>
            /// Box of the wrapped shape; for labels this is the shape built from the label bounds.
            /// </summary>
            public virtual vAxE sjev
            {
                get
                {
                    return shape.Oje4;
                }
            }

            /// <summary>
            /// Null for nodes and edge segments.
            /// </summary>
            public virtual nhmK LabelBounds
            {
                get
                {
                    return labelBounds;
                }
            }

            internal virtual bool IsNode()
            {
                return kind == 1;
            }

            internal virtual bool IsNodeLabel()
            {
                return kind == 3;
            }

            internal virtual bool IsEdgeLabel()
            {
                return kind == 0;
            }

            internal virtual bool IsEdgeSegment()
            {
                return kind == 2;
            }

            internal virtual bool IsFixed()
            {
                return isFixed;
            }

            internal virtual object GetElement()
            {
                return element;
            }
        }

        /// <summary>
        /// Settings whose Yjkp returns the given descriptor, used for the copied router settings.
        /// </summary>
        private class DescriptorSettings : bALm
        {
            private readonly qAKz descriptor;

            internal DescriptorSettings(qAKz descriptor) : base(null)
            {
                this.descriptor = descriptor;
            }


            public override qAKz Yjkp
            {
                get
                {
                    return descriptor;
                }
            }
        }
    }
}
