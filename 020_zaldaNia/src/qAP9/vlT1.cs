using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9 {
    public partial class vlT1 {

        /// <summary>
        /// Data provider key that holds the source id of each edge of a bus representation.
        /// </summary>
        [NotNull]
        public static readonly phhg<object> BlTF =
            new phhg<object>(typeof(vlT1), "BusRepresentations", "SourceIdDpKey");
        /// <summary>
        /// Data provider key that holds the target id of each edge of a bus representation.
        /// </summary>
        [NotNull]
        public static readonly phhg<object> dlTT =
            new phhg<object>(typeof(vlT1), "BusRepresentations", "TargetIdDpKey");

        private vlT1() {
        }

        /// <summary>
        /// Determines the groups of edges that build a bus and returns them.
        /// Every edge that connects two non-hub nodes forms a group of its own.
        /// All edges that are connected to each other through hub nodes are assigned to the same group.
        /// </summary>
        /// <param name="graph">The input graph.</param>
        /// <param name="hubMarker">A marker for hub nodes.</param>
        /// <returns>An array of lists, each of which contains the edges of one group.</returns>
        [NotNull]
        public static Phhn[] tlTm([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] IDataProvider hubMarker) {
            IList<object> buses = new qqOh();
            var nodeCursor = graph.IjbT();
            var edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N()) {
                var edge = edgeCursor.SjnK;
                // edges without a hub node form a group of their own
                if (!hubMarker.GetBool(edge.Source) && !hubMarker.GetBool(edge.Target)) {
                    var single = new Phhn();
                    single.Add(edge);
                    buses.Add(single);
                }
                edgeCursor.fj57();
            }

            var hubCursor = graph.Vjbm();
            while (hubCursor.vj5N()) {
                var hub = hubCursor.qjnJ;
                if (hubMarker.GetBool(hub) && !nodeCursor.GetBool(hub)) {
                    // collect all edges that are reachable from this hub through other hub nodes
                    var busEdges = new Phhn();
                    var nodesToVisit = new Cqsf();
                    nodesToVisit.Add(hub);
                    while (!nodesToVisit.kqOp()) {
                        var next = nodesToVisit.GqsS();
                        if (nodeCursor.GetBool(next))
                            continue;
                        nodeCursor.SetBool(next, true);
                        var adjEdgeCursor = next.QApv();
                        while (adjEdgeCursor.vj5N()) {
                            var node = adjEdgeCursor.SjnK.jAye(next);
                            if (hubMarker.GetBool(node)) {
                                // edges to hubs that were already visited have been added before
                                if (!nodeCursor.GetBool(node)) {
                                    nodesToVisit.XqOG(node);
                                    busEdges.Add(adjEdgeCursor.SjnK);
                                }
                            } else {
                                busEdges.Add(adjEdgeCursor.SjnK);
                            }
                            adjEdgeCursor.fj57();
                        }
                    }
                    if (!busEdges.kqOp())
                        buses.Add(busEdges);
                }
                hubCursor.fj57();
            }
            graph.Djb6(nodeCursor);
            return (Phhn[]) (object) mqf8.a<object>((ICollection<object>) buses, new Phhn[buses.Count]);
        }

        /// <summary>
        /// Determines the groups of edges that build a bus and transforms each of them
        /// into a bus representation. No edge is treated as fixed.
        /// </summary>
        /// <param name="graph">The input graph.</param>
        /// <param name="hubMarker">A marker for hub nodes.</param>
        /// <param name="descriptorAcceptor">Acceptor for the descriptors of the created edges.</param>
        /// <returns>A list of all edges of the bus representations.</returns>
        [NotNull]
        public static Phhn plTp([NotNull] LqyC graph, [NotNull] IDataProvider hubMarker, [NotNull] IDataAcceptor descriptorAcceptor) {
            return alT9(graph, tlTm(graph, hubMarker), hubMarker, Jh3E.oh3x(false), descriptorAcceptor);
        }

        /// <summary>
        /// Transforms each of the given groups of edges into a bus representation.
        /// For each group with at least two non-hub nodes, every pair of these nodes is connected
        /// by a new edge that is routed along the original edges; the hub nodes are removed afterwards.
        /// </summary>
        /// <param name="graph">The input graph.</param>
        /// <param name="hubEdgesLists">The groups of edges that build a bus.</param>
        /// <param name="hubMarker">A marker for hub nodes.</param>
        /// <param name="fixedMarker">A marker for fixed edges.</param>
        /// <param name="descriptorAcceptor">Acceptor for the descriptors of the created edges.</param>
        /// <returns>A list of all edges of the bus representations.</returns>
        [NotNull]
        public static Phhn alT9([NotNull] LqyC graph, [NotNull] Phhn[] hubEdgesLists, [NotNull] IDataProvider hubMarker, [NotNull] IDataProvider fixedMarker, [NotNull] IDataAcceptor descriptorAcceptor) {
            return hubEdgesLists.Length == 0 ? new Phhn() : a(graph, hubEdgesLists, hubMarker, fixedMarker, descriptorAcceptor);
        }

        /// <summary>
        /// Transforms the given groups of edges into bus representations.
        /// </summary>
        /// <param name="graph">The input graph.</param>
        /// <param name="hubEdgesLists">The groups of edges that build a bus.</param>
        /// <param name="hubMarker">A marker for hub nodes.</param>
        /// <param name="fixedMarker">A marker for fixed edges.</param>
        /// <param name="descriptorAcceptor">Acceptor for the descriptors of the created edges.</param>
        /// <returns>A list of all edges of the bus representations.</returns>
        private static Phhn a(LqyC graph, Phhn[] hubEdgesLists, IDataProvider hubMarker, IDataProvider fixedMarker, IDataAcceptor descriptorAcceptor) {
            IDataProvider sourceIds = graph.ijb7(BlTF);
            IDataProvider targetIds = graph.ijb7(dlTT);
            IDataAcceptor sourceIdAcceptor;
            IDataAcceptor targetIdAcceptor;
            if (sourceIds is IDataAcceptor && targetIds is IDataAcceptor) {
                sourceIdAcceptor = (IDataAcceptor) sourceIds;
                targetIdAcceptor = (IDataAcceptor) targetIds;
            } else {
                sourceIdAcceptor = null;
                targetIdAcceptor = null;
            }
            var sourceEdgeMap = graph.Cjb0();
            var targetEdgeMap = graph.Cjb0();
            var hider = new chOO(graph);
            hider.uY6E();
            var result = new Phhn();
            var allHubNodes = new Cqsf();
            for (var groupIndex = 0; groupIndex < hubEdgesLists.Length; groupIndex++) {
                var hubEdges = hubEdgesLists[groupIndex];
                object groupId = groupIndex;
                hider.XY6N(hubEdges);
                if (hubEdges.kqOp())
                    continue;

                var hubNodes = new Cqsf();
                var terminals = new Cqsf();
                var nodeCursor = graph.Vjbm();
                while (nodeCursor.vj5N()) {
                    var node = nodeCursor.qjnJ;
                    if (node.EApx() != 0) {
                        if (hubMarker.GetBool(node))
                            hubNodes.Add(node);
                        else
                            terminals.Add(node);
                    }
                    nodeCursor.fj57();
                }
                allHubNodes.WqOY(hubNodes);

                if (terminals.Count < 2) {
                    hider.xjbP(hubNodes.iqsw());
                    continue;
                }
                if (hubEdges.Count == 1) {
                    var edge = hubEdges.Vhha();
                    result.Add(edge);
                    descriptorAcceptor.Set(edge, new PlTG(groupId, fixedMarker.GetBool(edge), 0, 0));
                    hider.xjbP(edge);
                    continue;
                }

                var terminalArray = terminals.Mqs4();
                var terminalEdges = new Phhn[terminalArray.Length];
                for (var i = 0; i < terminalArray.Length; i++)
                    terminalEdges[i] = new Phhn(terminalArray[i].QApv());

                // connect each pair of terminal edges by a new edge
                var busEdges = new Phhn();
                for (var i = 0; i < terminalArray.Length; i++) {
                    var source = terminalArray[i];
                    var sourceEdgeIndex = 0;
                    var sourceEdgeCursor = terminalEdges[i].thhs();
                    while (sourceEdgeCursor.vj5N()) {
                        var sourceEdge = sourceEdgeCursor.SjnK;
                        var sourceAtSource = source.Equals(sourceEdge.Source);
                        var sourcePoint = sourceAtSource ? graph.Fja2(sourceEdge) : graph.Wjab(sourceEdge);
                        for (var j = i + 1; j < terminalArray.Length; j++) {
                            var target = terminalArray[j];
                            var targetEdgeIndex = 0;
                            var targetEdgeCursor = terminalEdges[j].thhs();
                            while (targetEdgeCursor.vj5N()) {
                                var targetEdge = targetEdgeCursor.SjnK;
                                var targetAtSource = target.Equals(targetEdge.Source);
                                var targetPoint = targetAtSource ? graph.Fja2(targetEdge) : graph.Wjab(targetEdge);
                                var busEdge = graph.fjbV(source, target);
                                graph.sjai(busEdge, sourcePoint);
                                graph.PjaM(busEdge, targetPoint);
                                var isFixed = fixedMarker.GetBool(sourceEdge) && fixedMarker.GetBool(targetEdge);
                                descriptorAcceptor.Set(busEdge, new PlTG(groupId, isFixed, sourceEdgeIndex, targetEdgeIndex));
                                sourceEdgeMap.Set(busEdge, sourceEdge);
                                targetEdgeMap.Set(busEdge, targetEdge);
                                busEdges.Add(busEdge);
                                if (sourceIdAcceptor != null) {
                                    var sourceId = sourceAtSource ? sourceIds.Get(sourceEdge) : targetIds.Get(sourceEdge);
                                    var targetId = targetAtSource ? sourceIds.Get(targetEdge) : targetIds.Get(targetEdge);
                                    sourceIdAcceptor.Set(busEdge, sourceId);
                                    targetIdAcceptor.Set(busEdge, targetId);
                                }
                                targetEdgeCursor.fj57();
                                targetEdgeIndex++;
                            }
                        }
                        sourceEdgeCursor.fj57();
                        sourceEdgeIndex++;
                    }
                }

                result.WqOY(busEdges);
                hider.xjbP(busEdges);
                var edgeMap = graph.Cjb0();
                var busGraph = a(graph, hubMarker, edgeMap);
                hider.XY6N(busEdges);
                var busEdgeCursor = busEdges.thhs();
                while (busEdgeCursor.vj5N()) {
                    var busEdge = busEdgeCursor.SjnK;
                    sourceEdgeMap.Set(busEdge, edgeMap.Get(sourceEdgeMap.Get(busEdge)));
                    targetEdgeMap.Set(busEdge, edgeMap.Get(targetEdgeMap.Get(busEdge)));
                    busEdgeCursor.fj57();
                }
                var router = new ElTi();
                router.a(false);
                router.a(busEdges.thhs(), busGraph, sourceEdgeMap, targetEdgeMap, null);
                graph.Fjbv(edgeMap);
                hider.xjbP(hubNodes.iqsw());
                hider.uY6E();
            }
            hider.xY6i();
            var hubNodeCursor = allHubNodes.iqsw();
            while (hubNodeCursor.vj5N()) {
                graph.ejbq(hubNodeCursor.qjnJ);
                hubNodeCursor.fj57();
            }
            graph.Fjbv(sourceEdgeMap);
            graph.Fjbv(targetEdgeMap);
            return result;
        }

        /// <summary>
        /// Reverts the bus representation of the given edges.
        /// </summary>
        /// <param name="graph">The graph to transform.</param>
        /// <param name="edgeCursor">The edges of the bus representation.</param>
        /// <param name="descriptorProvider">Provides the descriptors of the bus edges.</param>
        /// <param name="busIDAcceptor">Acceptor for the bus ids.</param>
        public static void llTU([NotNull] LqyC graph, [NotNull] fqJR edgeCursor, [CanBeNull] IDataProvider descriptorProvider, [CanBeNull] IDataAcceptor busIDAcceptor) {
            a(graph, edgeCursor, descriptorProvider, busIDAcceptor);
        }

        /// <summary>
        /// Routes all edges whose end points both belong to a bus along that bus.
        /// </summary>
        /// <param name="context">The routing context.</param>
        /// <param name="edges">Edges whose paths are added to the point lookup.</param>
        /// <param name="segments">Additional segments for the point lookup, can be null.</param>
        /// <returns>The edges that were not routed along a bus.</returns>
        internal static Phhn a(lAb4.CAip context, Phhn edges, ICollection<object> segments) {
            var graph = context.d();
            var lookup = new lAb4.WAi5();
            if (segments != null) {
                var segmentCursor = mqf8.c<object>(segments);
                while (segmentCursor.HasNext()) {
                    var segment = (AA4F) segmentCursor.Next();
                    lookup.a(segment.mjxT, segment.djx6, true);
                }
            }
            var edgeCursor = edges.thhs();
            while (edgeCursor.vj5N()) {
                lookup.a(lAb4.a(graph.hja6(edgeCursor.SjnK).Fhp9()));
                edgeCursor.fj57();
            }
            var contextEdgeCursor = context.e();
            while (contextEdgeCursor.vj5N()) {
                var edge = contextEdgeCursor.SjnK;
                lookup.b(context.b(edge).e());
                lookup.b(context.c(edge).e());
                contextEdgeCursor.fj57();
            }
            lookup.Kj26();

            var sourceEdgeMap = graph.Cjb0();
            var targetEdgeMap = graph.Cjb0();
            var result = new Phhn();
            var busEdges = new Phhn();
            var routedEdgeCursor = context.Vjew();
            while (routedEdgeCursor.vj5N()) {
                var edge = routedEdgeCursor.SjnK;
                var sourceNode = (rAp6) lookup.JAiK[context.b(edge).e()];
                var targetNode = (rAp6) lookup.JAiK[context.c(edge).e()];
                if (sourceNode != null && sourceNode.CApn != null && targetNode != null && targetNode.CApn != null) {
                    busEdges.Add(edge);
                    sourceEdgeMap.Set(edge, sourceNode.CApn);
                    targetEdgeMap.Set(edge, targetNode.CApn);
                } else {
                    result.Add(edge);
                }
                routedEdgeCursor.fj57();
            }
            var router = new ElTi();
            router.a(true);
            router.a(busEdges.thhs(), lookup.LAiJ, sourceEdgeMap, targetEdgeMap, (IDataProvider) lookup.SAit);
            graph.Fjbv(sourceEdgeMap);
            graph.Fjbv(targetEdgeMap);
            return result;
        }

        /// <summary>
        /// Maps the source and target points of the given edges to their end nodes.
        /// </summary>
        private static IDictionary<object, object> a(LqyC graph, fqJR edgeCursor) {
            IDictionary<object, object> pointToNode = new Bqwq();
            edgeCursor.nj5c();
            while (edgeCursor.vj5N()) {
                var edge = edgeCursor.SjnK;
                pointToNode[lAb4.a(graph.ajbS(edge))] = edge.Source;
                pointToNode[lAb4.a(graph.wjaN(edge))] = edge.Target;
                edgeCursor.fj57();
            }
            return pointToNode;
        }

        /// <summary>
        /// Builds a graph that contains a copy of each hub node and, for each edge, a chain of
        /// small nodes along the edge's path. Edges that end at a non-hub node are mapped to the
        /// chain edge at that end.
        /// </summary>
        private static LqyC a(LqyC graph, IDataProvider hubMarker, IDataAcceptor edgeMap) {
            LqyC busGraph = new vqgT();
            var nodeMap = graph.IjbT();
            var size = new Bhm5(10d, 10d);
            var nodeCursor = graph.Vjbm();
            while (nodeCursor.vj5N()) {
                var node = nodeCursor.qjnJ;
                if (hubMarker.GetBool(node)) {
                    var copy = busGraph.tjbA();
                    busGraph.Mjem(copy, graph.Hja9(node));
                    busGraph.Hje1(copy, graph.Oja1(node));
                    nodeMap.Set(node, copy);
                }
                nodeCursor.fj57();
            }
            var edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N()) {
                var edge = edgeCursor.SjnK;
                rAp6 source;
                if (!hubMarker.GetBool(edge.Source)) {
                    source = busGraph.tjbA();
                    busGraph.Mjem(source, size);
                    busGraph.djKu(source, lAb4.a(graph.ajbS(edge)));
                } else {
                    source = (rAp6) nodeMap.Get(edge.Source);
                }
                rAp6 target;
                if (!hubMarker.GetBool(edge.Target)) {
                    target = busGraph.tjbA();
                    busGraph.Mjem(target, size);
                    busGraph.djKu(target, lAb4.a(graph.wjaN(edge)));
                } else {
                    target = (rAp6) nodeMap.Get(edge.Target);
                }
                var points = graph.hja6(edge).Fhp9();
                var path = new Phhn();
                var last = source;
                for (var i = 1; i < points.Length - 1; i++) {
                    var bend = busGraph.tjbA();
                    busGraph.Mjem(bend, size);
                    busGraph.djKu(bend, lAb4.a(points[i]));
                    path.Add(busGraph.fjbV(last, bend));
                    last = bend;
                }
                path.Add(busGraph.fjbV(last, target));
                if (!hubMarker.GetBool(edge.Source)) {
                    var first = path.Vhha();
                    busGraph.ReverseEdge(first);
                    edgeMap.Set(edge, first);
                } else if (!hubMarker.GetBool(edge.Target)) {
                    var lastEdge = path.RhhD();
                    edgeMap.Set(edge, lastEdge);
                }
                edgeCursor.fj57();
            }
            graph.Djb6(nodeMap);
            return busGraph;
        }

        /// <summary>
        /// Helper class that recreates the edges of a graph from a bus graph.
        /// </summary>
        private class rlT0 {

            private LqyC busGraph;
            private LqyC targetGraph;
            private IDictionary<object, object> idNodes;
            private readonly IDictionary<object, object> createdNodes;
            private NqCc idNodeMarker;
            private CAMh current;
            private Phhn createdEdges;

            internal rlT0() {
                createdNodes = new Bqwq();
            }

            /// <summary>
            /// Initializes this instance for a new run.
            /// </summary>
            private void Init(LqyC graph, LqyC bus, IDictionary<object, object> nodes) {
                busGraph = bus;
                targetGraph = graph;
                idNodes = nodes;
                createdEdges = new Phhn();
                idNodeMarker = graph.IjbT();
                current = null;
            }

            /// <summary>
            /// Removes the information of the last run.
            /// </summary>
            private void Reset() {
                createdNodes.Clear();
                targetGraph.Djb6(idNodeMarker);
                current = null;
                busGraph = null;
                targetGraph = null;
                idNodes = null;
            }

            /// <summary>
            /// Creates an edge in <paramref name="graph"/> for each edge of <paramref name="bus"/>.
            /// </summary>
            /// <param name="graph">The graph in which the edges are created.</param>
            /// <param name="bus">The bus graph.</param>
            /// <param name="nodes">Maps the points of the bus graph to existing nodes, can be null.</param>
            /// <param name="ids">Maps the points of the bus graph to ids, can be null.</param>
            /// <returns>All created edges.</returns>
            internal virtual Phhn a(LqyC graph, LqyC bus, IDictionary<object, object> nodes, IDictionary<object, object> ids) {
                Init(graph, bus, nodes);
                IDataAcceptor sourceIds;
                IDataAcceptor targetIds;
                if (targetGraph.ijb7(BlTF) is IDataAcceptor && targetGraph.ijb7(dlTT) is IDataAcceptor) {
                    sourceIds = (IDataAcceptor) targetGraph.ijb7(BlTF);
                    targetIds = (IDataAcceptor) targetGraph.ijb7(dlTT);
                } else {
                    sourceIds = null;
                    targetIds = null;
                }
                var edgeCursor = bus.Cjbp();
                while (edgeCursor.vj5N()) {
                    var busEdge = edgeCursor.SjnK;
                    var source = GetEndNode(busEdge.Source);
                    var target = GetEndNode(busEdge.Target);
                    var edge = graph.fjbV(source, target);
                    createdEdges.Add(edge);
                    if (idNodeMarker.GetBool(source)) {
                        var sourcePoint = bus.JjK9(busEdge.Source);
                        graph.Ija7(edge, sourcePoint);
                        if (ids != null && sourceIds != null)
                            sourceIds.Set(edge, ids[sourcePoint]);
                    }
                    if (idNodeMarker.GetBool(target)) {
                        var targetPoint = bus.JjK9(busEdge.Target);
                        graph.djak(edge, targetPoint);
                        if (ids != null && targetIds != null)
                            targetIds.Set(edge, ids[targetPoint]);
                    }
                    edgeCursor.fj57();
                }
                Reset();
                return createdEdges;
            }

            private rAp6 GetEndNode(rAp6 busNode) {
                var point = busGraph.JjK9(busNode);
                if (idNodes != null && idNodes.ContainsKey(point)) {
                    if (busNode.EApx() == 1) {
                        var idNode = (rAp6) idNodes[point];
                        idNodeMarker.SetBool(idNode, true);
                        return idNode;
                    }
                    if (createdNodes.ContainsKey(point))
                        return (rAp6) createdNodes[point];
                    var node = GetNode(busNode);
                    var existing = (rAp6) idNodes[point];
                    var edge = targetGraph.fjbV(node, existing);
                    targetGraph.djak(edge, point);
                    createdEdges.Add(edge);
                    return node;
                }
                return GetNode(busNode);
            }

            private rAp6 GetNode(rAp6 busNode) {
                var point = busGraph.JjK9(busNode);
                if (createdNodes.ContainsKey(point))
                    return (rAp6) createdNodes[point];
                var node = targetGraph.tjbA();
                targetGraph.djKu(node, point);
                createdNodes[point] = node;
                return node;
            }
        }

        /// <summary>
        /// Routes edges along the tree structure of a bus graph.
        /// </summary>
        internal class ElTi {
            private LqyC originalGraph;
            private LqyC busGraph;
            private IDataProvider endNodeMarker;
            private IDictionary<object, object> nodesById;
            private IDictionary<object, object> pointToEdge;
            private zlTK pendingEdges;
            private NqCc levels;
            private Phhn failedEdges;
            private bool attachPending;
            private NqCc parentEdges;
            private IDataProvider sourceEdgeMap;
            private IDataProvider targetEdgeMap;

            internal ElTi() {
                attachPending = true;
            }

            internal virtual bool d() {
                return attachPending;
            }

            internal virtual void a(bool value) {
                attachPending = value;
            }

            internal virtual Phhn e() {
                return failedEdges;
            }

            /// <summary>
            /// Routes the specified edges along the bus graph.
            /// </summary>
            /// <param name="edgeCursor">The edges to route.</param>
            /// <param name="graph">The bus graph.</param>
            /// <param name="sourceEdges">Maps each edge to the bus edge at its source.</param>
            /// <param name="targetEdges">Maps each edge to the bus edge at its target.</param>
            /// <param name="excludedEdges">Marks bus edges that need not be attached, can be null.</param>
            internal virtual void a(fqJR edgeCursor, LqyC graph, IDataProvider sourceEdges, IDataProvider targetEdges, IDataProvider excludedEdges) {
                if (edgeCursor.lj5o == 0)
                    return;
                edgeCursor.nj5c();
                if (!(edgeCursor.SjnK.Graph is LqyC))
                    throw new InvalidOperationException("Edges must be part of a LayoutGraph.");

                originalGraph = (LqyC) edgeCursor.SjnK.Graph;
                busGraph = graph;
                sourceEdgeMap = sourceEdges;
                targetEdgeMap = targetEdges;
                Initialize();
                AssignLevels();
                var cursor = graph.Cjbp();
                while (cursor.vj5N()) {
                    var edge = cursor.SjnK;
                    if (excludedEdges == null || !excludedEdges.GetBool(edge))
                        pendingEdges.Add(edge);
                    cursor.fj57();
                }
                edgeCursor.nj5c();
                while (edgeCursor.vj5N()) {
                    Route(edgeCursor.SjnK);
                    edgeCursor.fj57();
                }
                var parentEdgeMap = CalculateParentEdges(graph, pointToEdge);
                if (attachPending) {
                    while (!pendingEdges.IsEmpty())
                        Attach((Edge) pendingEdges.GetCursor().Next(), pointToEdge, parentEdgeMap);
                }
                Cleanup();
            }

            /// <summary>
            /// Maps each edge of the bus graph to the edge that leads towards the start node.
            /// </summary>
            private IDataProvider CalculateParentEdges(LqyC graph, IDictionary<object, object> points) {
                var parentEdgeMap = uhOT.ahOd();
                var layerMap = uhOT.chOk();
                var root = FindStartNode(graph, points);
                if (root == null)
                    return parentEdgeMap;
                var layers = hhlL.Fhl8(graph, new Cqsf(root), false, layerMap, 0);
                for (var layer = 1; layer < layers.Length; layer++) {
                    var nodeCursor = layers[layer].iqsw();
                    while (nodeCursor.vj5N()) {
                        var node = nodeCursor.qjnJ;
                        var parentEdge = GetParentEdge(node, (IDataProvider) layerMap);
                        if (parentEdge != null) {
                            var childCursor = GetChildEdges(node, (IDataProvider) layerMap).thhs();
                            while (childCursor.vj5N()) {
                                parentEdgeMap.Set(childCursor.SjnK, parentEdge);
                                childCursor.fj57();
                            }
                        }
                        nodeCursor.fj57();
                    }
                }
                return parentEdgeMap;
            }

            /// <summary>
            /// Returns the first node whose point is contained in the given mapping.
            /// </summary>
            private static rAp6 FindStartNode(LqyC graph, IDictionary<object, object> points) {
                var nodeCursor = graph.Vjbm();
                while (nodeCursor.vj5N()) {
                    var node = nodeCursor.qjnJ;
                    if (points.ContainsKey(graph.JjK9(node)))
                        return node;
                    nodeCursor.fj57();
                }
                return null;
            }

            /// <summary>
            /// Returns an edge of the given node that leads to a node on a lower layer.
            /// </summary>
            private static Edge GetParentEdge(rAp6 node, IDataProvider layerMap) {
                var layer = layerMap.GetInt(node);
                var edgeCursor = node.QApv();
                while (edgeCursor.vj5N()) {
                    var edge = edgeCursor.SjnK;
                    if (layerMap.GetInt(edge.jAye(node)) < layer)
                        return edge;
                    edgeCursor.fj57();
                }
                return null;
            }

            /// <summary>
            /// Returns all edges of the given node that lead to a node on a higher layer.
            /// </summary>
            private static Phhn GetChildEdges(rAp6 node, IDataProvider layerMap) {
                var edgeList = new Phhn();
                var layer = layerMap.GetInt(node);
                var edgeCursor = node.QApv();
                while (edgeCursor.vj5N()) {
                    var edge = edgeCursor.SjnK;
                    if (layerMap.GetInt(edge.jAye(node)) > layer)
                        edgeList.Add(edge);
                    edgeCursor.fj57();
                }
                return edgeList;
            }

            private void Initialize() {
                parentEdges = busGraph.IjbT();
                levels = busGraph.IjbT();
                nodesById = new Bqwq();
                pointToEdge = new Bqwq();
                pendingEdges = new zlTK();
                failedEdges = new Phhn();
                endNodeMarker = new DegreeOneNodeMarker();
            }

            private void Cleanup() {
                busGraph.Djb6(levels);
                busGraph.Djb6(parentEdges);
                pendingEdges = null;
                pointToEdge = null;
                sourceEdgeMap = null;
                targetEdgeMap = null;
                busGraph = null;
            }

            /// <summary>
            /// Routes the given edge along the bus; edges that cannot be routed are collected.
            /// </summary>
            private void Route(Edge edge) {
                try {
                    var source = ((Edge) sourceEdgeMap.Get(edge)).Target;
                    var target = ((Edge) targetEdgeMap.Get(edge)).Target;
                    var path = source.Equals(target) ? CreateLoopPath(source) : CreatePath(source, target);
                    originalGraph.HjaB(edge, path);
                    var pointCursor = path.Cursor();
                    while (pointCursor.vj5N()) {
                        var point = (fhpl) pointCursor.sj55;
                        pointToEdge[point] = edge;
                        pointCursor.fj57();
                    }
                } catch (InvalidOperationException) {
                    failedEdges.Add(edge);
                }
            }

            /// <summary>
            /// Attaches a bus edge that is not part of any route to a routed edge
            /// by adding a branch to that edge's path.
            /// </summary>
            private void Attach(Edge edge, IDictionary<object, object> points, IDataProvider parentEdgeMap) {
                if (points.ContainsKey(busGraph.JjK9(edge.Source)) || points.ContainsKey(busGraph.JjK9(edge.Target))) {
                    fhpl knownPoint;
                    fhpl newPoint;
                    if (points.ContainsKey(busGraph.JjK9(edge.Source))) {
                        knownPoint = busGraph.JjK9(edge.Source);
                        newPoint = busGraph.JjK9(edge.Target);
                    } else {
                        knownPoint = busGraph.JjK9(edge.Target);
                        newPoint = busGraph.JjK9(edge.Source);
                    }
                    var routedEdge = (Edge) points[knownPoint];
                    points[newPoint] = routedEdge;
                    pendingEdges.Remove(edge);
                    var oldPath = lAb4.a(originalGraph.hja6(routedEdge).Fhp9());
                    var newPath = new fhpl[oldPath.Length + 2];
                    var index = 0;
                    var branchPoint = lAb4.a(knownPoint);
                    while (!oldPath[index].Equals(branchPoint)) {
                        newPath[index] = oldPath[index];
                        index++;
                    }
                    newPath[index] = branchPoint;
                    newPath[index + 1] = newPoint;
                    for (; index < oldPath.Length; index++)
                        newPath[index + 2] = oldPath[index];
                    originalGraph.HjaB(routedEdge, new mhpm(newPath));
                    return;
                }
                var parentEdge = (Edge) parentEdgeMap.Get(edge);
                if (parentEdge == null) {
                    pendingEdges.Remove(edge);
                    return;
                }
                Attach(parentEdge, points, parentEdgeMap);
                Attach(edge, points, parentEdgeMap);
            }

            /// <summary>
            /// Returns a path that leads from the given node to its parent and back.
            /// </summary>
            private qqOh CreateLoopPath(rAp6 node) {
                var path = new qqOh();
                path.Add(busGraph.JjK9(node));
                path.Add(busGraph.JjK9(node.CApn.Source));
                path.Add(busGraph.JjK9(node.CApn.Source));
                path.Add(busGraph.JjK9(node));
                pendingEdges.Remove(node.CApn);
                return path;
            }

            /// <summary>
            /// Returns the points of the path that connects the two given nodes.
            /// </summary>
            /// <param name="source">The one node.</param>
            /// <param name="target">The other node.</param>
            /// <returns>The points of the path that connects the two given nodes.</returns>
            private qqOh CreatePath(rAp6 source, rAp6 target) {
                var sourceLevel = levels.GetInt(source);
                var targetLevel = levels.GetInt(target);
                if (sourceLevel == 0 || targetLevel == 0)
                    throw new InvalidOperationException("Reached level '0' which is not used in the template graph.");
                if (targetLevel < sourceLevel) {
                    var sourceParent = (Edge) parentEdges.Get(source);
                    if (sourceParent == null)
                        throw new InvalidOperationException("No parent edge for node 'point1' found.");
                    pendingEdges.Remove(sourceParent);
                    var edgeList = CreatePath(sourceParent.jAye(source), target);
                    edgeList.bqOR(busGraph.JjK9(source));
                    return edgeList;
                }
                if (sourceLevel < targetLevel) {
                    var targetParent = (Edge) parentEdges.Get(target);
                    if (targetParent == null)
                        throw new InvalidOperationException("No parent edge for node 'point2' found.");
                    pendingEdges.Remove(targetParent);
                    var edgeList = CreatePath(source, targetParent.jAye(target));
                    edgeList.XqOG(busGraph.JjK9(target));
                    return edgeList;
                }
                if (source.Equals(target))
                    return new qqOh {busGraph.JjK9(source)};

                var parent1 = (Edge) parentEdges.Get(source);
                if (parent1 == null)
                    throw new InvalidOperationException("No parent edge for node 'point1' found.");
                pendingEdges.Remove(parent1);
                var parent2 = (Edge) parentEdges.Get(target);
                if (parent2 == null)
                    throw new InvalidOperationException("No parent edge for node 'point2' found.");
                pendingEdges.Remove(parent2);
                var path = CreatePath(parent1.jAye(source), parent2.jAye(target));
                path.bqOR(busGraph.JjK9(source));
                path.XqOG(busGraph.JjK9(target));
                return path;
            }

            /// <summary>
            /// Assigns a level to every node of the bus graph, starting at nodes of degree one,
            /// and stores the parent edge of every other reached node.
            /// </summary>
            private void AssignLevels() {
                var queue = new Cqsf();
                var nodeCursor = busGraph.Vjbm();
                while (nodeCursor.vj5N()) {
                    var start = nodeCursor.qjnJ;
                    if (levels.GetInt(start) <= 0 && endNodeMarker.GetBool(start)) {
                        levels.SetInt(start, 1);
                        nodesById[busGraph.JjK9(start)] = start;
                        queue.XqOG(start);
                        while (!queue.kqOp()) {
                            var node = queue.GqsS();
                            var level = levels.GetInt(node) + 1;
                            var edgeCursor = node.QApv();
                            while (edgeCursor.vj5N()) {
                                var edge = edgeCursor.SjnK;
                                var opposite = edge.jAye(node);
                                if (levels.GetInt(opposite) == 0) {
                                    parentEdges.Set(opposite, edge);
                                    levels.SetInt(opposite, level);
                                    nodesById[busGraph.JjK9(opposite)] = opposite;
                                    if (!endNodeMarker.GetBool(opposite))
                                        queue.XqOG(opposite);
                                }
                                edgeCursor.fj57();
                            }
                        }
                    }
                    nodeCursor.fj57();
                }
            }

            /// <summary>
            /// Marks the nodes of degree one.
            /// </summary>
            private sealed class DegreeOneNodeMarker : DataProviderBase {
                public override object Get(object item) {
                    return GetBool(item);
                }

                public override bool GetBool(object item) {
                    return item is rAp6 && ((rAp6) item).EApx() == 1;
                }
            }
        }

        private class zlTK {
            /// <summary>
            /// Maps each contained object to its entry in <see cref="order"/>.
            /// </summary>
            internal readonly IDictionary<object, object> entries;

            /// <summary>
            /// Holds all contained objects.
            /// </summary>
            internal readonly qqOh order;

            internal zlTK() {
                entries = new Bqwq();
                order = new qqOh();
            }

            internal virtual void Clear() {
                entries.Clear();
                order.Clear();
            }

            internal virtual void Add(object item) {
                if (!entries.ContainsKey(item)) {
                    HhGx entry = order.bqOR(item);
                    entries[item] = entry;
                }
            }

            internal virtual void Remove(object item) {
                if (entries.ContainsKey(item)) {
                    var entry = (HhGx) mqf8.a<object, object>(entries, item);
                    order.WqOM(entry);
                }
            }

            internal virtual IIterator GetCursor() {
                return order.b();
            }

            internal virtual bool IsEmpty() {
                return mqf8.b<object, object>(entries);
            }
        }
    }
}
