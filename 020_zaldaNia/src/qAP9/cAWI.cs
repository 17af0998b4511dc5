using System;
using System.Collections.Generic;

namespace qAP9
{
    internal class cAWI : qAoN
    {
        /// <summary>
        /// Set by Initialize from context.Hjkq().cjdR(); every instance override checks it for null
        /// first, so a context without a bus structure disables the extra candidate logic.
        /// </summary>
        private jAWH busStructure;
        /// <summary>
        /// Edges at bus nodes that pass busNode.a(), without duplicates and in discovery order;
        /// FjNU offers them as candidates.
        /// </summary>
        private Lqf3 crossingEdges;
        /// <summary>
        /// Maps each edge in crossingEdges to the bus node it was found at, so QjNc can reattach
        /// the layout edge to that node. The first bus node to report an edge wins, because the
        /// seen set blocks later entries.
        /// </summary>
        private Bqwq edgeToBusNode;
        /// <summary>
        /// Shared group id for BusEdgeKey when an edge end has no id of its own and its group
        /// passes rYAC(); every such end at the same node then maps to one bus edge.
        /// </summary>
        private static readonly object DefaultEdgeGroupId = "DEFAULT_EDGE_GROUP_ID";

        /// <summary>
        /// Receives pairs of segment items and adds an edge in the overlap graph between the nodes
        /// of their owning edges, so connected components of that graph are sets of edges whose
        /// routes touch.
        /// </summary>
        private sealed class IntersectionHandler : lAu0.wAuB
        {
            private readonly zaldaNia.Algorithms.Graph graph;

            public IntersectionHandler(zaldaNia.Algorithms.Graph graph)
            {
                this.graph = graph;
            }

            public void Ej2q(object first, object second)
            {
                SegmentItem firstItem = (SegmentItem) first;
                SegmentItem secondItem = (SegmentItem) second;
                // Consecutive segments of one route share an end point, so pairs from the same
                // node are skipped to avoid self-loops.
                if (firstItem.GetNode() != secondItem.GetNode())
                {
                    graph.fjbV(firstItem.GetNode(), secondItem.GetNode());
                }
            }
        }

        /// <summary>
        /// Pairs one route segment with the overlap-graph node of the edge that owns it, so a
        /// reported pair can be traced back to two edges.
        /// </summary>
        private class SegmentItem : pAuO
        {
            private readonly AA4F segment;
            private readonly rAp6 node;

            internal SegmentItem(AA4F segment, rAp6 node)
            {
                this.segment = segment;
                this.node = node;
            }

            public virtual vAxE sjev()
            {
                return segment.Oje4;
            }

            public virtual bool GetSegmentFlag()
            {
                return segment.njx9();
            }

            public virtual AA4F GetSegment()
            {
                return segment;
            }

            public virtual rAp6 GetNode()
            {
                return node;
            }
        }

        /// <summary>
        /// Dictionary key that identifies one end of a bus edge by its end node plus a group id.
        /// Ends with equal keys share a single bus edge in ConnectEdgeToBus and SplitAtBus.
        /// </summary>
        private class BusEdgeKey
        {
            private readonly rAp6 node;
            private readonly object groupId;

            internal BusEdgeKey(zaldaNia.Algorithms.Edge edge, eAsJ edgeData, dleg group, bool atSource)
            {
                node = atSource ? edge.Source : edge.Target;
                // The per-end id from edgeData takes priority. Without one, the default id is used
                // if the group passes rYAC(). Otherwise the id is a Cons of this edge and side, so
                // the key stays separate for each edge end unless Cons values compare equal.
                object id = edgeData.c(edge, atSource);
                if (id != null)
                {
                    groupId = id;
                }
                else if (group.rYAC())
                {
                    groupId = DefaultEdgeGroupId;
                }
                else
                {
                    groupId = Cons.Create(edge, atSource);
                }
            }

            /// <summary>
            /// Two keys are equal when they are the same object, or of the same type with equal
            /// nodes and equal group ids.
            /// </summary>
            public override bool Equals(object other)
            {
                if (this != other)
                {
                    if (other == null)
                    {
                        return false;
                    }

                    if (GetType() != other.GetType())
                    {
                        return false;
                    }

                    var key = (BusEdgeKey) other;
                    if (!node.Equals(key.node))
                    {
                        return false;
                    }

                    if (!groupId.Equals(key.groupId))
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Combines the same two fields Equals compares, so equal keys hash alike; for example
            /// node hash 5 and group hash 7 give 31 * 5 + 7 = 162.
            /// </summary>
            public override int GetHashCode()
            {
                var hash = node.GetHashCode();
                hash = 31 * hash + groupId.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Result of FindClosestHit: the bus node whose bounds a segment meets, the meeting point,
        /// and that point's distance from the segment start.
        /// </summary>
        private class BusHit
        {
            private readonly rAp6 node;
            private readonly fhpl point;
            private readonly double distance;

            internal BusHit(rAp6 node, fhpl point, double distance)
            {
                this.node = node;
                this.point = point;
                this.distance = distance;
            }

            public virtual double GetDistance()
            {
                return distance;
            }

            public virtual rAp6 GetNode()
            {
                return node;
            }

            public virtual fhpl GetPoint()
            {
                return point;
            }
        }

        /// <summary>
        /// Collects the edges that cross bus nodes once per run, before any candidate hook runs; if
        /// the context has no bus structure, the lists stay null and the other overrides do
        /// nothing.
        /// </summary>
        protected internal override void Initialize(QlNU context)
        {
            base.Initialize(context);

            busStructure = context.Hjkq().cjdR();

            if (busStructure != null)
            {
                var edgeMap = context.AjcI.ijcp;

                crossingEdges = new Lqf3();
                edgeToBusNode = new Bqwq();

                var seen = new oqwb();

                // Only bus nodes passing busNode.a() contribute edges; for those, every edge that
                // edgeMap.kYqO lists for the node is considered.
                IIterator busCursor = mqf8.c<object>(busStructure.sj2T());
                while (busCursor.HasNext())
                {
                    var busNode = (PAWL) busCursor.Next();

                    if (busNode.a())
                    {
                        IIterator edgeCursor = mqf8.c<object>(edgeMap.kYqO(busNode.e()));

                        while (edgeCursor.HasNext())
                        {
                            var edge = (wlMu) edgeCursor.Next();
                            // seen.Add returns false for an edge already taken from an earlier bus
                            // node, so each edge enters crossingEdges and edgeToBusNode once.
                            if (seen.Add(edge))
                            {
                                crossingEdges.Add(edge);
                                edgeToBusNode.set_Item(edge, busNode.e());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the candidate set from crossingEdges, preferring edges that do not belong to
        /// the current target group.
        /// </summary>
        protected internal override void FjNU(DlNB candidates)
        {
            if (busStructure != null)
            {
                candidates.BYhc();
                YlMA group = candidates.gYh9().Target;
                IIterator cursor = crossingEdges.ri();
                while (cursor.HasNext())
                {
                    var edge = (wlMu) cursor.Next();
                    if (!IsEdgeOfGroup(edge, group))
                    {
                        candidates.RYhv(edge);
                    }
                }

                // If every crossing edge belongs to the group, the filtered set is empty, so all
                // crossing edges are offered instead; with no crossing edges at all, the set stays
                // empty.
                if (candidates.qYh6() == 0)
                {
                    IIterator allCursor = crossingEdges.ri();
                    while (allCursor.HasNext())
                    {
                        candidates.RYhv((wlMu) allCursor.Next());
                    }
                }
            }
        }

        /// <summary>
        /// For each edge in HjNB, adds a candidate for every related edge from tYqu that is not
        /// itself in HjNB, narrowed to a single point at the middle of their shared interval.
        /// </summary>
        protected internal override void ajNb(IList<object> candidates)
        {
            if (busStructure != null)
            {
                var nodes = HjNB;
                for (int index = 0, count = nodes.qYh6(); index < count; index++)
                {
                    wlMu groupEdge = nodes.YYhB(index);
                    var source = new JleK(groupEdge);
                    IList<object> edges = XjNv().AjcI.ijcp.tYqu(groupEdge);
                    for (var edgeIndex = 0; edgeIndex < edges.Count; edgeIndex++)
                    {
                        wlMu edge = (wlMu) edges[edgeIndex];
                        // Edges already in HjNB are skipped, so an edge is never offered as its
                        // own candidate.
                        if (nodes.wYhE(edge))
                        {
                            continue;
                        }

                        QlMh interval = vlMK.b(groupEdge, edge);
                        // Only intervals whose wYlE.lj5o lies within 1e-6 of 1 are used; any other
                        // value drops the pair.
                        if (!(Math.Abs(interval.wYlE.lj5o - 1d) < 1e-6))
                        {
                            continue;
                        }

                        // For example, fYlu() = 4 and lj5o = 1 give center 4.5, and the new
                        // interval runs from 4.5 to 4.5 with the original's NjDB and CYV2.
                        double center = interval.fYlu() + interval.wYlE.lj5o * 0.5;
                        QlMh centerInterval = new QlMh(center, center, interval.NjDB, interval.CYV2);

                        JleK candidate = new JleK(edge);
                        candidate.BYAa(source);
                        candidate.EYAI(centerInterval);
                        candidate.aYAZ(vlMK.a(source, edge));
                        candidates.Add(candidate);
                    }
                }
            }
        }

        /// <summary>
        /// Gives an extra cost only while a bus structure is present and the candidate's interval
        /// has wYlE.lj5o within 1e-6 of 1; otherwise it returns 0.
        /// </summary>
        protected internal override double cjNi(JleK candidate)
        {
            if (busStructure != null)
            {
                if (!(Math.Abs(candidate.PYA8().wYlE.lj5o - 1d) < 1e-6))
                {
                    return 0.0;
                }
            }
            else
            {
                return 0.0;
            }

            // The cost is twice the bend penalty taken from HjNB.NYh0().xj7x; for example, a
            // penalty of 3 gives 6.
            return HjNB.NYh0().xj7x.GetBendPenalty() * 2d;
        }


        /// <summary>
        /// Checks membership in the group list that ijcp.HYq3 gives for the edge, using that list's
        /// Contains.
        /// </summary>
        private bool IsEdgeOfGroup(wlMu edge, YlMA group)
        {
            IList<object> groups = XjNv().AjcI.ijcp.HYq3(edge);
            return groups.Contains(group);
        }

        /// <summary>
        /// Finds the bus node stored for the chosen candidate's first edge and reconnects the
        /// layout edge from HjNB.RYh1() so that it starts there.
        /// </summary>
        protected internal override void QjNc(DlNB candidates)
        {
            if (busStructure != null)
            {
                LqyC graph = XjNv().XjKM;
                wlMu edge = candidates.wYhY.oYly(candidates.RYh1()).nYlK(0).HYAt;
                rAp6 busNode = (rAp6) edgeToBusNode.get_Item(edge);
                zaldaNia.Algorithms.Edge layoutEdge = HjNB.RYh1();
                // Skipped when the edge has no stored bus node or when the layout edge already
                // starts at that node; otherwise xjbG receives the bus node and the edge's current
                // target.
                if (busNode != null && layoutEdge.Source != busNode)
                {
                    graph.xjbG(layoutEdge, busNode, layoutEdge.Target);
                }
            }
        }

        /// <summary>
        /// Drops the per-run state, so a later call sees busStructure as null and skips all bus
        /// logic until Initialize runs again.
        /// </summary>
        protected internal override void ajeM()
        {
            busStructure = null;
            crossingEdges = null;
            edgeToBusNode = null;
        }

        /// <summary>
        /// Fills groupEdges with the edges of each group found through the bALm.OALF data provider,
        /// in cursor order, and returns the groups with enough edges for a bus. If the provider is
        /// missing, both stay empty.
        /// </summary>
        internal static IList<object> a(LqyC graph, IDictionary<object, object> groupEdges)
        {
            var result = new Lqf3();
            IDataProvider groupMap = graph.ijb7(bALm.OALF);
            if (groupMap == null)
            {
                return result;
            }

            var cursor = graph.Cjbp();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                dleg group = (dleg) groupMap.Get(edge);
                if (group != null)
                {
                    if (!groupEdges.ContainsKey(group))
                    {
                        groupEdges[group] = new Phhn();
                    }

                    var edges = (Phhn) groupEdges[group];
                    edges.Add(edge);

                    mhpm fixedPath = group.lYAc;
                    // A group counts as fixed when its lYAc path exists and its EhpF() is above
                    // zero.
                    bool isFixed = fixedPath != null && fixedPath.EhpF() > 0;
                    // Each group is added once, at the moment its edge count reaches the
                    // threshold: one edge for a fixed group, two for others. For example, an
                    // unfixed group with edges e1, e2 and e3 is added when e2 arrives and not
                    // again for e3.
                    if ((edges.Count == 2 && !isFixed) || (edges.Count == 1 && isFixed))
                    {
                        result.Add(group);
                    }
                }

                cursor.fj57();
            }

            return result;
        }


        /// <summary>
        /// Builds one jAWH for each qualifying group that has at least one edge with edgeData.fjbI
        /// true; groups without such an edge get no bus.
        /// </summary>
        internal static IList<object> a(LqyC graph, eAsJ edgeData)
        {
            var groupEdges = new Bqwq();
            IList<object> groups = a(graph, groupEdges);
            var result = new Lqf3(groups.Count);
            IIterator cursor = mqf8.c<object>(groups);
            while (cursor.HasNext())
            {
                var group = (dleg) cursor.Next();
                var edges = (Phhn) groupEdges.get_Item(group);
                if (!HasFixedEdge(edges, edgeData))
                {
                    continue;
                }

                // A group with an lYAc path is passed to edgeData.a and keeps all its edges. A
                // group without one and with edges on both sides of fjbI has its non-overlapping
                // unfixed edges removed before the bus is built.
                if (group.lYAc != null)
                {
                    edgeData.a(group);
                }
                else if (HasUnfixedEdge(edges, edgeData))
                {
                    ISet<object> conflicts = FindConflictingEdges(graph, edges, edgeData);
                    // The removal loop runs only when FindConflictingEdges found something; it
                    // removes matching edges through the cursor so iteration continues over the
                    // remaining list.
                    if (!mqf8.b<object>(conflicts))
                    {
                        fqJR edgeCursor = edges.thhs();
                        while (edgeCursor.vj5N())
                        {
                            zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                            if (conflicts.Contains(edge))
                            {
                                edges.GqON(edgeCursor);
                            }

                            edgeCursor.fj57();
                        }
                    }
                }

                var bus = new jAWH(edges, group);
                result.Add(bus);
            }

            return result;
        }

        /// <summary>
        /// Returns the edges with fjbI false whose routes cannot join the main overlapping cluster:
        /// edges with no usable route, plus all edges outside the largest group of mutually
        /// touching routes.
        /// </summary>
        private static ISet<object> FindConflictingEdges(LqyC graph, Phhn edges, eAsJ edgeData)
        {
            var segments = new qqOh();

            var overlapGraph = new zaldaNia.Algorithms.Graph();
            NqCc nodeToEdge = overlapGraph.IjbT();
            var conflicts = new oqwb();

            fqJR cursor = edges.thhs();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                // Edges with fjbI true get no node in the overlap graph and are never returned;
                // with a null edgeData, every edge is examined.
                if (edgeData == null || !edgeData.fjbI(edge))
                {
                    qqOh path;
                    if (bALm.f(edge, graph))
                    {
                        path = graph.njav(edge);
                    }
                    else if (bALm.c(edge, graph))
                    {
                        path = lAb4.d(edge, graph);
                    }
                    else
                    {
                        // An edge that passes neither bALm.f nor bALm.c has no route to compare,
                        // so it is a conflict at once; the cursor is advanced here because
                        // continue skips the advance at the loop end.
                        conflicts.Add(edge);
                        cursor.fj57();
                        continue;
                    }

                    rAp6 node = overlapGraph.tjbA();
                    nodeToEdge.Set(node, edge);

                    // A route of n points gives n - 1 segments; a route with fewer than two points
                    // gives none, which leaves its node isolated in its own component.
                    fhpl[] points = (fhpl[]) path.fqOd(new fhpl[path.Count]);
                    for (var index = 1; index < points.Length; index++)
                    {
                        AA4F segment = new AA4F(points[index - 1], points[index]);
                        segments.Add(new SegmentItem(segment, node));
                    }
                }

                cursor.fj57();
            }

            // After this call, the overlap graph holds an edge between every pair of route owners
            // that the handler received.
            lAu0.MAu6(segments, new IntersectionHandler(overlapGraph));

            Cqsf[] components = AhRC.XhRr(overlapGraph);
            // With zero or one component, the overlapping routes already form a single cluster, so
            // only the edges without a route are conflicts.
            if (components.Length <= 1)
            {
                return conflicts;
            }

            // The strict greater-than keeps the earliest component on ties; for sizes 2, 3 and 3
            // the component at index 1 is kept.
            var largest = 0;
            for (var index = 1; index < components.Length; index++)
            {
                if (components[index].Count > components[largest].Count)
                {
                    largest = index;
                }
            }

            /* all edges outside the largest connected component are in conflict */

            for (var index = 0; index < components.Length; index++)
            {
                // The nodes of every other component map back through nodeToEdge to their edges,
                // which are all added as conflicts.
                if (index == largest)
                {
                    continue;
                }

                gqJh nodeCursor = components[index].iqsw();
                while (nodeCursor.vj5N())
                {
                    conflicts.Add(nodeToEdge.Get(nodeCursor.qjnJ));
                    nodeCursor.fj57();
                }
            }

            return conflicts;
        }

        /// <summary>
        /// True as soon as one edge has fjbI false; an empty list gives false.
        /// </summary>
        private static bool HasUnfixedEdge(Phhn edges, eAsJ edgeData)
        {
            fqJR cursor = edges.thhs();
            while (cursor.vj5N())
            {
                if (edgeData.fjbI(cursor.SjnK))
                {
                    cursor.fj57();
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True as soon as one edge has fjbI true; an empty list gives false.
        /// </summary>
        private static bool HasFixedEdge(Phhn edges, eAsJ edgeData)
        {
            fqJR cursor = edges.thhs();
            while (cursor.vj5N())
            {
                if (!edgeData.fjbI(cursor.SjnK))
                {
                    cursor.fj57();
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces one free edge by two edges that run from its end nodes to the first points
        /// where its route meets a bus node, and records each in busEdges, originalEdges and the
        /// bus.
        /// </summary>
        private static void ConnectEdgeToBus(zaldaNia.Algorithms.Edge edge, LqyC graph, jAWH bus, eAsJ edgeData, IDictionary<object, object> busEdges, XqXT originalEdges)
        {
            mhpm path = graph.hja6(edge);

            // A route that starts or ends inside a bus node is left unchanged.
            if (IsInsideBus(graph, bus, path.UhpB))
            {
                return;
            }

            if (IsInsideBus(graph, bus, path.ihpe))
            {
                return;
            }

            // Collects the route from its start point, then each segment's end point, until a
            // segment meets a bus node. The meeting point closes the list, so the new edge stops
            // at the bus border.
            qqOh sourcePoints = new qqOh();
            sourcePoints.bqOR(path.UhpB);
            BusHit sourceHit = null;

            ohmq sourceCursor = path.ShpT();
            while (sourceCursor.vj5N())
            {
                AA4F segment = sourceCursor.xYv3;
                sourceHit = FindClosestHit(graph, bus, segment);
                if (sourceHit != null)
                {
                    sourcePoints.bqOR(sourceHit.GetPoint());
                    break;
                }

                sourcePoints.bqOR(segment.djx6);
                sourceCursor.fj57();
            }

            // If no segment meets the bus, the edge is left as it was and nothing is created.
            if (sourceHit == null)
            {
                return;
            }

            zaldaNia.Algorithms.Edge sourceEdge = edgeData.b(sourceHit.GetNode(), edge.Source);
            graph.HjaB(sourceEdge, sourcePoints);
            edgeData.f(sourceEdge);
            edgeData.e(sourceEdge, false);
            // The new edge represents only this edge; SplitAtBus adds further edges to the lists
            // it creates itself.
            originalEdges.Set(sourceEdge, new Phhn(edge));
            // Storing the key lets SplitAtBus reuse this edge for a fixed edge whose end has the
            // same node and group id.
            BusEdgeKey sourceKey = new BusEdgeKey(edge, edgeData, bus.d(), true);
            busEdges[sourceKey] = sourceEdge;
            bus.a(edge, sourceEdge, true);

            // The target side repeats the search on the reversed route, so the walk starts at the
            // target end.
            mhpm reversedPath = path.AhpU();
            qqOh targetPoints = new qqOh();
            targetPoints.bqOR(reversedPath.UhpB);
            BusHit targetHit = null;

            ohmq targetCursor = reversedPath.ShpT();
            while (targetCursor.vj5N())
            {
                AA4F segment = targetCursor.xYv3;
                targetHit = FindClosestHit(graph, bus, segment);
                if (targetHit != null)
                {
                    targetPoints.bqOR(targetHit.GetPoint());
                    break;
                }

                targetPoints.bqOR(segment.djx6);
                targetCursor.fj57();
            }

            // Returning here leaves the source part in place and the original edge in the graph,
            // because xjbP is reached only after both sides succeed.
            if (targetHit == null)
            {
                return;
            }

            zaldaNia.Algorithms.Edge targetEdge = edgeData.b(targetHit.GetNode(), edge.Target);
            graph.HjaB(targetEdge, targetPoints);
            edgeData.f(targetEdge);
            edgeData.e(targetEdge, false);
            originalEdges.Set(targetEdge, new Phhn(edge));
            BusEdgeKey targetKey = new BusEdgeKey(edge, edgeData, bus.d(), false);
            busEdges[targetKey] = targetEdge;
            bus.a(edge, targetEdge, false);
            // Both parts now stand for the edge, so the original is passed to xjbP.
            graph.xjbP(edge);
        }

        /// <summary>
        /// True if the point lies inside the bounds that QjaU gives for any bus node.
        /// </summary>
        private static bool IsInsideBus(LqyC graph, jAWH bus, fhpl point)
        {
            IIterator cursor = mqf8.c<object>(bus.sj2T());
            while (cursor.HasNext())
            {
                var busNode = (PAWL) cursor.Next();
                if (graph.QjaU(busNode.e()).SjbO(point))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tests the segment against the bounds of every bus node with tolerance 1e-06 and keeps
        /// the hit nearest to the segment start mjxT; it returns null when no node is met.
        /// </summary>
        private static BusHit FindClosestHit(LqyC graph, jAWH bus, AA4F segment)
        {
            BusHit closest = null;
            var start = segment.mjxT;

            IIterator cursor = mqf8.c<object>(bus.sj2T());
            while (cursor.HasNext())
            {
                var busNode = (PAWL) cursor.Next();
                fhpl hit = nhmK.ehmI(new nhmK(graph.QjaU(busNode.e())), segment, 1e-06);
                if (hit == null)
                {
                    continue;
                }

                var distance = fhpl.Distance(start, hit);

                // A hit replaces the current one only if it is strictly closer; for distances 5, 3
                // and 3, the first node at distance 3 is kept.
                if (closest != null && !(closest.GetDistance() > distance))
                {
                    continue;
                }
                closest = new BusHit(busNode.e(), hit, distance);
            }

            return closest;
        }

        /// <summary>
        /// Computes the bus path, then connects free edges to it and splits fixed edges at the
        /// first bus node. Afterwards it turns each bus edge at that node into a single edge whose
        /// layout data covers all edges it represents.
        /// </summary>
        internal static void a(LqyC graph, eAsJ edgeData, bALm router, jAWH bus, double spacing)
        {
            CalculateBus(graph, bus, router, edgeData, spacing);

            IDictionary<object, object> busEdges = new Bqwq();
            XqXT originalEdges = uhOT.ahOd();

            // The first bus node from sj2T() anchors every edge that SplitAtBus creates; this
            // assumes the bus has at least one node.
            rAp6 busNode = ((PAWL) mqf8.c<object>(bus.sj2T()).Next()).e();

            // Free edges are connected before fixed edges are split, so SplitAtBus can reuse bus
            // edges that ConnectEdgeToBus has stored under a matching key.
            fqJR freeCursor = CollectFreeEdges(bus, edgeData, graph).thhs();
            while (freeCursor.vj5N())
            {
                ConnectEdgeToBus(freeCursor.SjnK, graph, bus, edgeData, busEdges, originalEdges);
                freeCursor.fj57();
            }

            // Only edges with fjbI true are split; each gets a source part and a target part
            // before xjbP is applied to the original.
            fqJR fixedCursor = bus.f().thhs();
            while (fixedCursor.vj5N())
            {
                var edge = fixedCursor.SjnK;
                if (edgeData.fjbI(edge))
                {
                    SplitAtBus(edgeData, bus, graph, busEdges, originalEdges, busNode, edge, true);
                    SplitAtBus(edgeData, bus, graph, busEdges, originalEdges, busNode, edge, false);
                    graph.xjbP(edge);
                }

                fixedCursor.fj57();
            }

            // Only edges at the first bus node that have a non-empty represented list are changed;
            // others keep their data.
            fqJR busEdgeCursor = busNode.QApv();
            while (busEdgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge busEdge = busEdgeCursor.SjnK;
                var represented = (Phhn) originalEdges.Get(busEdge);
                // The layout data starts as a copy of the first represented edge's data, taken
                // through YjbH, with Ej75 cleared and oj7T set to false.
                if (represented != null && !represented.kqOp())
                {
                    qAKz busEdgeData = edgeData.b(represented.Vhha()).YjbH();
                    busEdgeData.Ej75 = null;
                    busEdgeData.oj7T(false);
                    double distance = 0d;

                    fqJR representedCursor = represented.thhs();
                    while (representedCursor.vj5N())
                    {
                        zaldaNia.Algorithms.Edge original = representedCursor.SjnK;
                        qAKz originalData = edgeData.b(original);
                        // The value read depends on which end of the original the bus edge
                        // reaches: ljNy when it ends at the original's source, ajN4 otherwise. The
                        // largest value over all represented edges is kept, so originals reading 2
                        // and 5 give 5.
                        if (busEdge.Target == original.Source)
                        {
                            distance = Math.Max(distance, originalData.ljNy());
                        }
                        else
                        {
                            distance = Math.Max(distance, originalData.ajN4());
                        }

                        representedCursor.fj57();
                    }

                    busEdgeData.IjNQ(distance);
                    // Fixed values of 3 for OjNS and 0 for xj7V replace whatever the copied data
                    // held.
                    busEdgeData.OjNS(3d);
                    busEdgeData.xj7V(0d);

                    edgeData.b(busEdge, busEdgeData);
                    CopyPortConstraints(represented.Vhha(), busEdge, edgeData);
                }

                busEdgeCursor.fj57();
            }
        }

        /// <summary>
        /// Links one end of a fixed edge to the shared bus edge for its end node and group id,
        /// creating that bus edge on first use.
        /// </summary>
        private static void SplitAtBus(eAsJ edgeData, jAWH bus, LqyC graph, IDictionary<object, object> busEdges, XqXT originalEdges, rAp6 busNode, zaldaNia.Algorithms.Edge edge, bool atSource)
        {
            var key = new BusEdgeKey(edge, edgeData, bus.d(), atSource);
            zaldaNia.Algorithms.Edge busEdge = (zaldaNia.Algorithms.Edge) busEdges[key];

            // A null lookup means no bus edge exists for the key yet. The new edge runs from
            // busNode to the end node and gets the end point of the fixed edge on that side
            // through PjaM, plus an empty represented list.
            if (busEdge == null)
            {
                rAp6 endNode = atSource ? edge.Source : edge.Target;
                busEdge = edgeData.b(busNode, endNode);

                fhpl endPoint = atSource ? graph.Fja2(edge) : graph.Wjab(edge);

                graph.PjaM(busEdge, endPoint);

                edgeData.f(busEdge);
                edgeData.e(busEdge, true);
                busEdges[key] = busEdge;
                originalEdges.Set(busEdge, new Phhn());
            }

            // Every fixed edge end is appended to the represented list of its bus edge, whether
            // that edge was reused or just created.
            bus.a(edge, busEdge, atSource);
            ((Phhn) originalEdges.Get(busEdge)).Add(edge);
        }

        /// <summary>
        /// Copies the end constraint and the candidate set of source to target, choosing the source
        /// side or the target side of source by whether target ends at source's source node.
        /// </summary>
        private static void CopyPortConstraints(zaldaNia.Algorithms.Edge source, zaldaNia.Algorithms.Edge target, eAsJ edgeData)
        {
            // Consistent with the bus edges built in SplitAtBus, which run from the bus node to
            // the original's end node.
            var atSource = target.Target == source.Source;
            Jlly constraint = edgeData.b(source, atSource);
            if (constraint != null)
            {
                edgeData.a(target, constraint, false);
            }

            ICollection<object> candidates = edgeData.a(source, atSource);
            if (candidates != null)
            {
                edgeData.a(target, candidates, false);
            }
        }

        /// <summary>
        /// Gets the bus segments either from an existing path or by running hAbi, then hands them
        /// to bus.a; an empty result throws InvalidOperationException.
        /// </summary>
        private static void CalculateBus(LqyC graph, jAWH bus, bALm router, eAsJ edgeData, double spacing)
        {
            qqOh segments = null;
            // When bus.i() holds, the segments of bus.e() are taken as they are, with no routing.
            if (bus.i())
            {
                segments = new qqOh();
                ohmq cursor = bus.e().ShpT();
                while (cursor.vj5N())
                {
                    segments.Add(cursor.xYv3);
                    cursor.fj57();
                }
            }
            else
            {
                // The bus edges are hidden while the backbone is computed and restored afterwards
                // by hider.xY6i.
                var hider = new chOO(graph);
                hider.xjbP(bus.f());

                // Nodes grow by the largest end distance of the bus edges during the calculation,
                // so the backbone keeps that distance from them; they are restored before the
                // edges are unhidden.
                NqCc originalSizes = EnlargeNodes(graph, bus, edgeData);
                double minimumDistance = bus.d().BYHh();

                var calculator = new hAbi(router, minimumDistance, bus.c(), spacing);
                Phhn freeEdges = CollectFreeEdges(bus, edgeData, graph);
                // Without free edges, hAbi routes across the bus nodes using xj7x of the first bus
                // edge's data; otherwise the backbone is built from the free edges' routes.
                if (freeEdges.kqOp())
                {
                    zaldaNia.Algorithms.Edge firstEdge = bus.f().Vhha();
                    qAKz firstEdgeData = edgeData.b(firstEdge);
                    segments = (qqOh) calculator.a(graph, bus.Vjew().iqsw(), firstEdgeData.xj7x);
                }
                else
                {
                    segments = (qqOh) CalculateBackbone(graph, freeEdges, calculator);
                }

                RestoreNodeSizes(graph, bus, originalSizes);
                hider.xY6i();
            }

            // A null or empty result stops the whole bus step with an exception.
            if (segments == null || segments.kqOp())
            {
                throw new InvalidOperationException("No backbone/bus segments!");
            }

            bus.a(graph, segments, edgeData);
        }

        /// <summary>
        /// Selects the edges with fjbI false that also pass bALm.c.
        /// </summary>
        private static Phhn CollectFreeEdges(jAWH bus, eAsJ edgeData, LqyC graph)
        {
            var result = new Phhn();

            fqJR cursor = bus.f().thhs();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                if (!edgeData.fjbI(edge) && bALm.c(edge, graph))
                {
                    result.Add(edge);
                }

                cursor.fj57();
            }

            return result;
        }

        /// <summary>
        /// Gathers a route for each edge, clipped to its end nodes' bounds widened by 1, and passes
        /// the lists from lAb4.a to the calculator. Edges passing neither bALm.f nor bALm.c add
        /// nothing.
        /// </summary>
        private static IList<object> CalculateBackbone(LqyC graph, Phhn edges, hAbi calculator)
        {
            IList<object> paths = new Lqf3();
            IList<object>[] segmentLists;

            fqJR cursor = edges.thhs();
            while (cursor.vj5N())
            {
                var edge = cursor.SjnK;
                if (bALm.f(edge, graph))
                {
                    // Clipping against the widened bounds keeps the parts of the route that run
                    // inside either end node out of the backbone input.
                    mhpm clippedPath = VlAI.xlV0(graph.hja6(edge), GetEnlargedBounds(edge.Source, graph), GetEnlargedBounds(edge.Target, graph));
                    paths.Add(clippedPath.Fhp9());
                }
                else if (bALm.c(edge, graph))
                {
                    mhpm clippedRoute = VlAI.xlV0(new mhpm(lAb4.d(edge, graph)), GetEnlargedBounds(edge.Source, graph), GetEnlargedBounds(edge.Target, graph));
                    paths.Add(clippedRoute.Fhp9());
                }

                cursor.fj57();
            }

            segmentLists = lAb4.a(paths, 0d);

            return calculator.a(segmentLists);
        }

        /// <summary>
        /// Subtracts 1 from the first two values of the bounds and adds 2 to the last two; for
        /// example, 10, 20, 30, 40 becomes 9, 19, 32, 42.
        /// </summary>
        private static vAxE GetEnlargedBounds(rAp6 node, LqyC graph)
        {
            vAxE bounds = graph.QjaU(node);
            return new vAxE(bounds.BAxN - 1d, bounds.cAx7 - 1d, bounds.EhmX + 2d, bounds.rhmJ + 2d);
        }

        /// <summary>
        /// Undoes EnlargeNodes; a null map means no node was enlarged, so nothing changes.
        /// </summary>
        private static void RestoreNodeSizes(LqyC graph, jAWH bus, NqCc originalSizes)
        {
            if (originalSizes != null)
            {
                gqJh cursor = bus.Vjew().iqsw();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    var size = (Bhm5) originalSizes.Get(node);
                    // The center is read before resizing and set again afterwards, so each node
                    // shrinks around its current center.
                    fhpl center = graph.JjK9(node);
                    graph.Mjem(node, size.Width, size.Height);
                    graph.djKu(node, center);
                    cursor.fj57();
                }

                graph.Djb6(originalSizes);
            }
        }

        /// <summary>
        /// Enlarges every bus node by the largest ljNy or ajN4 among the bus edges on each side,
        /// keeping its center, and returns the old sizes for RestoreNodeSizes.
        /// </summary>
        private static NqCc EnlargeNodes(LqyC graph, jAWH bus, eAsJ edgeData)
        {
            double border = 0d;

            fqJR edgeCursor = bus.f().thhs();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                var layoutData = edgeData.b(edge);

                border = Math.Max(border, layoutData.ljNy());
                border = Math.Max(border, layoutData.ajN4());

                edgeCursor.fj57();
            }

            // With a border of 0, nodes stay as they are and null is returned, which
            // RestoreNodeSizes treats as nothing to restore.
            if (border > 0d)
            {
                NqCc originalSizes = graph.IjbT();
                /* remember node size and position and change node size according to border width */

                gqJh nodeCursor = bus.Vjew().iqsw();
                while (nodeCursor.vj5N())
                {
                    rAp6 node = nodeCursor.qjnJ;
                    Bhm5 size = graph.Hja9(node);
                    fhpl center = graph.JjK9(node);

                    originalSizes.Set(node, size);

                    // Border 5 turns a 40 by 30 node into 50 by 40; djKu then moves its center
                    // back to where it was.
                    graph.Mjem(node, size.Width + border * 2d, size.Height + border * 2d);
                    graph.djKu(node, center);

                    nodeCursor.fj57();
                }

                return originalSizes;
            }

            return null;
        }

        /// <summary>
        /// Rebuilds each fixed edge as one path through its source part, the bus points and its
        /// target part, then restores the other edges and relays out the whole set.
        /// </summary>
        internal static void a(LqyC graph, jAWH bus, eAsJ edgeData)
        {
            Phhn edges = bus.f();
            bus.a(graph, edgeData);

            var crossings = new Phhn();

            XqXT edgePaths = graph.Cjb0();
            NqCc nodeToEdge = uhOT.chOk();
            fqJR edgeCursor = edges.thhs();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                // Paths come from the bus only for edges with fjbI true; along the way, bus.a
                // fills crossings and nodeToEdge, which the next step needs.
                if (edgeData.fjbI(edge))
                {
                    Cqsf path = bus.a(edge, crossings, nodeToEdge);
                    edgePaths.Set(edge, path);
                }

                edgeCursor.fj57();
            }

            // Each crossing path starts at a node that nodeToEdge maps to the edge it crosses;
            // that node is searched for in the crossed edge's stored path.
            IList<object> crossingPaths = bus.a(crossings, nodeToEdge);
            if (crossingPaths != null)
            {
                IIterator pathCursor = mqf8.c<object>(crossingPaths);
                while (pathCursor.HasNext())
                {
                    var crossingPath = (Cqsf) pathCursor.Next();

                    rAp6 crossingNode = crossingPath.GqsS();
                    zaldaNia.Algorithms.Edge crossedEdge = (zaldaNia.Algorithms.Edge) nodeToEdge.Get(crossingNode);

                    var crossedPath = (Cqsf) edgePaths.Get(crossedEdge);
                    HhGx cell = crossedPath.kqOD;
                    while (cell != null)
                    {
                        if ((rAp6) cell.AhGX == crossingNode)
                        {
                            gqJh nodeCursor = crossingPath.iqsw();
                            while (nodeCursor.vj5N())
                            {
                                // After the crossing node is found, each node of the crossing path
                                // is passed to WqOm with the current cell, and the returned cell
                                // becomes the anchor for the next node.
                                cell = crossedPath.WqOm(nodeCursor.qjnJ, cell);
                                nodeCursor.fj57();
                            }

                            break;
                        }

                        cell = cell.ShGg();
                    }
                }
            }

            // Merging runs only after all crossing paths are inserted, so bus.a(path) sees the
            // completed node lists.
            fqJR finalCursor = edges.thhs();
            while (finalCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = finalCursor.SjnK;
                if (edgeData.fjbI(edge))
                {
                    var path = (Cqsf) edgePaths.Get(edge);
                    zaldaNia.Algorithms.Edge sourcePart = bus.a(edge, true);
                    MergeEdgePath(graph, edge, sourcePart, bus.a(edge, false), bus.a(path));
                }

                // Edges that the graph no longer reports through SjbO, such as those removed
                // during splitting, are passed to Ajbj.
                if (!graph.SjbO(edge))
                {
                    graph.Ajbj(edge);
                }

                finalCursor.fj57();
            }

            bus.a(graph);
            bus.BjeZ();

            RelayoutEdges(graph, edges);

            // edgePaths is released only after the merge loop and the relayout, since both rely on
            // the stored paths.
            graph.Fjbv(edgePaths);
        }

        /// <summary>
        /// Runs an slR2 layout with FjwA(true) on the bus edges, after using the hider on all
        /// others and on edges with gAy7() whose path has EhpF() of 2, and calls hider.xY6i
        /// afterwards.
        /// </summary>
        private static void RelayoutEdges(LqyC graph, Phhn edges)
        {
            var hider = new chOO(graph);
            hider.uY6E();
            hider.XY6N(edges);

            fqJR cursor = edges.thhs();
            while (cursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = cursor.SjnK;
                if (edge.gAy7() && graph.VjaT(edge).EhpF() == 2)
                {
                    hider.xjbP(edge);
                }

                cursor.fj57();
            }

            var layouter = new slR2();
            layouter.FjwA(true);
            layouter.ApplyLayout(graph);
            hider.xY6i();
        }

        /// <summary>
        /// Concatenates the route of sourcePart, the bus points and the route of targetPart into
        /// the new path of edge.
        /// </summary>
        private static void MergeEdgePath(LqyC graph, zaldaNia.Algorithms.Edge edge, zaldaNia.Algorithms.Edge sourcePart, zaldaNia.Algorithms.Edge targetPart, qqOh busPoints)
        {
            var points = new qqOh();

            qqOh sourcePoints = graph.njav(sourcePart);
            // Each part is reversed with LqOx when it runs the other way, so the points always go
            // from edge.Source toward edge.Target.
            if (sourcePart.Source != edge.Source)
            {
                sourcePoints.LqOx();
            }

            sourcePoints.NqOT();
            points.WqOY(sourcePoints);
            points.WqOY(busPoints);

            qqOh targetPoints = graph.njav(targetPart);
            if (targetPart.Target != edge.Target)
            {
                targetPoints.LqOx();
            }

            targetPoints.WqO9();
            points.WqOY(targetPoints);
            // When edge passes gAy7() and the merged path has exactly three points, the middle
            // point is passed to WqOm together with its own cell, the same call used above to
            // insert path nodes next to a cell.
            if (edge.gAy7() && points.Count == 3)
            {
                HhGx middle = points.CqOX(1);
                fhpl point = (fhpl) middle.AhGX;

                points.WqOm(point, middle);
            }

            graph.HjaB(edge, points);
        }
    }
}
