/*
 * Groups the edges at each node by a per-endpoint group id and gives every edge of a group one
 * shared candidate, passed to an Iqqv sink. The constructor keeps the graph's RlhF and vlhT
 * providers; b() installs lookups that read those first and then the ylh9 or qlhU provider, and
 * a() puts the kept ones back. a(pVhg) builds UqFH groups into nodeGroups and registers, under
 * XqUa and nqUD, each non-master edge's master; a(pVhg, Iqqv) must run after it, since it reads
 * nodeGroups and removes those two providers. The seven-argument a handles nodes for which sides.f
 * holds, choosing a direction by edge votes and an averaged opposite coordinate.
 */
namespace qAP9 {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using zaldaNia.Algorithms;
    using rlDQ = qoUk.sl8H;
    using eqUe = lOUO.wqU2;
    using Ulh1 = nOU6.Ulh7;

    /// <summary>
    /// Holds the graph, the RlhF and vlhT providers as they were at construction, and the per-node
    /// group lists that connect a(pVhg) to a(pVhg, Iqqv).
    /// </summary>
    internal class HqUs {
        private readonly LqyC graph;
        /// <summary>
        /// May be null. SourceGroupLookup reads it on every Get, and a() reinstalls it.
        /// </summary>
        private readonly IDataProvider sourceGroups;
        private readonly IDataProvider targetGroups;
        /// <summary>
        /// Node to list of UqFH groups. Filled only by a(pVhg), so nodes it skipped give null in
        /// a(pVhg, Iqqv).
        /// </summary>
        private readonly NqCc nodeGroups;

        /// <summary>
        /// Reads the providers before b() can replace them, so a() can later restore exactly these
        /// instances.
        /// </summary>
        public HqUs(LqyC c) {
            graph = c;
            sourceGroups = c.ijb7(Ulh1.RlhF);
            targetGroups = c.ijb7(Ulh1.vlhT);
            nodeGroups = uhOT.chOk();
        }

        /// <summary>
        /// For each side, acts only when the graph currently has a provider that is a different
        /// instance from the kept one: it reinstalls the kept one, or removes the key if none was
        /// kept. If the key is currently absent, it stays absent.
        /// </summary>
        public virtual void a() {
            IDataProvider currentSource = graph.ijb7(Ulh1.RlhF);
            if (currentSource != null && !ReferenceEquals(currentSource, sourceGroups)) {
                if (sourceGroups != null) {
                    graph.ujeh(Ulh1.RlhF, sourceGroups);
                } else {
                    graph.Ijbk(Ulh1.RlhF);
                }
            }

            IDataProvider currentTarget = graph.ijb7(Ulh1.vlhT);
            if (currentTarget != null && !ReferenceEquals(currentTarget, targetGroups)) {
                if (targetGroups != null) {
                    graph.ujeh(Ulh1.vlhT, targetGroups);
                } else {
                    graph.Ijbk(Ulh1.vlhT);
                }
            }
        }

        /// <summary>
        /// A side whose fallback provider (ylh9 or qlhU) is absent keeps its RlhF or vlhT provider
        /// unchanged. If no provider was kept at construction, the fallback is installed directly
        /// rather than wrapped.
        /// </summary>
        public virtual void b() {
            IDataProvider sourceFallback = graph.ijb7(Ulh1.ylh9);
            if (sourceFallback != null) {
                IDataProvider sourceLookup;
                if (sourceGroups != null) {
                    sourceLookup = new SourceGroupLookup(this, sourceFallback);
                } else {
                    sourceLookup = sourceFallback;
                }

                graph.ujeh(Ulh1.RlhF, sourceLookup);
            }

            IDataProvider targetFallback = graph.ijb7(Ulh1.qlhU);
            if (targetFallback != null) {
                IDataProvider targetLookup;
                if (targetGroups != null) {
                    targetLookup = new TargetGroupLookup(this, targetFallback);
                } else {
                    targetLookup = targetFallback;
                }

                graph.ujeh(Ulh1.vlhT, targetLookup);
            }
        }

        /// <summary>
        /// Requires a(pVhg) to have filled nodeGroups and registered XqUa and nqUD. Returning early
        /// here also skips removing those two keys.
        /// </summary>
        public virtual void a(pVhg result, Iqqv sink) {
            IDataProvider sourceIds = graph.ijb7(Ulh1.RlhF);
            IDataProvider targetIds = graph.ijb7(Ulh1.vlhT);
            jqed layers = jqed.a((Graph)graph);
            if (sourceIds == null && targetIds == null) {
                return;
            }

            var nodes = graph.Vjbm();
            while (nodes.vj5N()) {
                var node = nodes.qjnJ;
                var groups = (IList<object>)nodeGroups.Get(node);
                if (groups != null) {
                    var groupCursor = mqf8.c<object>(groups);
                    while (groupCursor.HasNext()) {
                        var group = (UqFH)groupCursor.Next();
                        // Groups of one edge get no candidate and no sink call.
                        if (group.b() <= 1) {
                            continue;
                        }

                        zaldaNia.Algorithms.Edge master = group.c();
                        // One candidate per group, taken from the master edge, is shared by every
                        // edge in the group.
                        Jlly candidate = CalculateMasterCandidate(master, node, result, graph, layers);
                        var edges = group.a();
                        while (edges.vj5N()) {
                            zaldaNia.Algorithms.Edge edge = edges.SjnK;
                            bool atSource = ReferenceEquals(edge.Source, node);
                            // Only non-master edges are moved, and only when the candidate's VjIt
                            // holds. The port is the master's port at this node's end: Fja2 if the
                            // node is the master's source, otherwise Wjab.
                            if (!ReferenceEquals(edge, master) && candidate.VjIt()) {
                                fhpl port = ReferenceEquals(master.Source, node) ? graph.Fja2(master) : graph.Wjab(master);
                                if (atSource) {
                                    graph.sjai(edge, port);
                                } else {
                                    graph.PjaM(edge, port);
                                }
                            }

                            // Every group edge reaches the sink, the master included, whether or
                            // not it was moved.
                            sink.jjt3(edge, atSource, candidate);
                            edges.fj57();
                        }
                    }
                }

                nodes.fj57();
            }

            // Drops the master-edge providers that a(pVhg) registered; they are only valid between
            // the two calls.
            graph.Ijbk(XqUa);
            graph.Ijbk(nqUD);
        }

        /// <summary>
        /// A candidate already on the master at this end whose vjIS is false is returned unchanged.
        /// Otherwise a new one is built, and strong keeps VjIt only from an existing vjIS
        /// candidate. The side follows the opposite node's JjgX minus the node's: node 10 and
        /// opposite 40 give delta 30 and (Nqzi)2, while delta -30 gives (Nqzi)1. A zero delta falls
        /// to the layers test, then to an ajKU comparison that gives 4 or 8.
        /// </summary>
        private static Jlly CalculateMasterCandidate(zaldaNia.Algorithms.Edge edge, rAp6 node, pVhg result, LqyC graph, jqed layers) {
            var info = result.Ajgf(edge);
            var atSource = ReferenceEquals(edge.Source, node);
            var candidate = atSource ? info.yjt7() : info.yjtk();
            if (candidate != null && !candidate.vjIS()) {
                return candidate;
            }

            var strong = candidate != null && candidate.vjIS() && candidate.VjIt();
            var nodeLayout = result.rjgw(node);
            var opposite = edge.jAye(node);
            var delta = result.rjgw(opposite).JjgX() - nodeLayout.JjgX();
            if (delta > 0) {
                return Jlly.Create((Nqzi)2, strong);
            }

            if (delta < 0) {
                return Jlly.Create((Nqzi)1, strong);
            }

            // The chosen endpoint is the edge's end at node, so this asks whether layers has an
            // entry for the node itself. pjtc then picks the side.
            if (layers != null && layers.b(atSource ? edge.Source : edge.Target) != null) {
                return Jlly.Create(info.pjtc() ? (Nqzi)1 : (Nqzi)2, strong);
            }

            if (graph.ajKU(node) < graph.ajKU(opposite)) {
                return Jlly.Create((Nqzi)4, strong);
            }

            return Jlly.Create((Nqzi)8, strong);
        }

        /// <summary>
        /// Builds the grouping key. It returns null when gAy7 holds or when the id at this end is
        /// null; vjte is read at the source end and Fjt2 at the target end. Pairing the node with
        /// the id keeps equal ids at different nodes in different groups.
        /// </summary>
        internal static MqFY a(rAp6 node, zaldaNia.Algorithms.Edge edge, pVhg result) {
            if (edge.gAy7()) {
                return null;
            }

            object groupId = ReferenceEquals(edge.Source, node) ? result.Ajgf(edge).vjte() : result.Ajgf(edge).Fjt2();
            if (groupId == null) {
                return null;
            }

            return new MqFY(node, groupId);
        }

        /// <summary>
        /// Does nothing unless sides.t holds. Every exit after sides.d() calls sides.c().
        /// </summary>
        public virtual void a(pVhg result, Iqqv sink, wqYi sides, sbyte mode, int offset, XqXT sourceMarks, XqXT targetMarks) {
            if (!sides.t()) {
                return;
            }

            sides.d();
            // First pass: an edge whose SjtE().xj7F() holds and that lqT7 does not exclude is
            // marked at each end that satisfies sides.f and the sides.a test against the other
            // end.
            var excludedEdges = lqT7.a((Graph)graph);
            var edges = graph.Cjbp();
            while (edges.vj5N()) {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                bool constrained = result.Ajgf(edge).SjtE().xj7F();
                bool excluded = excludedEdges != null && excludedEdges.a(edge);
                rAp6 target = edge.Target;
                rAp6 source = edge.Source;
                if (constrained && !excluded) {
                    if (sides.f(source) && sides.a(target, source)) {
                        sourceMarks.SetBool(edge, true);
                    }

                    if (sides.f(target) && sides.a(source, target)) {
                        targetMarks.SetBool(edge, true);
                    }
                }

                edges.fj57();
            }

            IDataProvider sourceIds = graph.ijb7(Ulh1.RlhF);
            IDataProvider targetIds = graph.ijb7(Ulh1.vlhT);
            // The marks set above remain even when there are no group ids to process.
            if (sourceIds == null && targetIds == null) {
                sides.c();
                return;
            }

            IDataProvider candidateData = graph.ijb7(eqUe.wqU2);
            var candidateFactory = new LqU3(mode, offset, result, candidateData);
            // One dictionary serves all nodes. Keys include the node, so groups never mix across
            // nodes.
            var groups = new Bqwq();
            IDataProvider weights = graph.ijb7(rlDQ.sl8H);
            var nodes = graph.Vjbm();
            while (nodes.vj5N()) {
                rAp6 node = nodes.qjnJ;
                if (sides.f(node)) {
                    var nodeGroupList = new Lqf3();
                    var nodeEdges = node.QApv();
                    while (nodeEdges.vj5N()) {
                        zaldaNia.Algorithms.Edge nodeEdge = nodeEdges.SjnK;
                        MqFY key = a(node, nodeEdge, result);
                        if (key != null) {
                            var group = (Phhn)groups.get_Item(key);
                            if (group == null) {
                                group = new Phhn();
                                groups.set_Item(key, group);
                                nodeGroupList.Add(group);
                            }

                            group.Add(nodeEdge);
                        }

                        nodeEdges.fj57();
                    }

                    vqjC side = sides.BjeZ(node);
                    var groupCursor = nodeGroupList.ri();
                    while (groupCursor.HasNext()) {
                        var edgeGroup = (Phhn)groupCursor.Next();
                        if (edgeGroup.Count <= 1) {
                            continue;
                        }

                        // The direction, the average and the candidate are each computed once per
                        // group, before any edge is sent to the sink.
                        sbyte direction = DetermineDirection(edgeGroup, node, result, sides, weights);
                        int average = CalculateAverageCoordinate(node, edgeGroup, result, sides);
                        var firstEdge = edgeGroup.Vhha();
                        Jlly candidate = CalculateGroupCandidate(side, firstEdge, result, candidateFactory, average, direction);
                        var conflictingIds = new oqwb();
                        var markedEdges = new Phhn();
                        var groupEdges = edgeGroup.thhs();
                        while (groupEdges.vj5N()) {
                            zaldaNia.Algorithms.Edge groupEdge = groupEdges.SjnK;
                            bool atSource = ReferenceEquals(groupEdge.Source, node);
                            sink.jjt3(groupEdge, atSource, candidate);
                            var info = result.Ajgf(groupEdge);
                            // The id read here is Gjtb at the source end and Pjti at the target
                            // end, not the grouping id from a(node, edge, result).
                            object id = atSource ? info.Gjtb() : info.Pjti();
                            bool marked = atSource ? sourceMarks.GetBool(groupEdge) : targetMarks.GetBool(groupEdge);
                            // An edge with a null id is neither collected nor counted. A marked
                            // edge goes into markedEdges, and an unmarked edge adds its id to
                            // conflictingIds.
                            if (id != null) {
                                if (marked) {
                                    markedEdges.Add(groupEdge);
                                } else {
                                    conflictingIds.Add(id);
                                }
                            }

                            groupEdges.fj57();
                        }

                        // When conflictingIds.rr() holds, no mark in this group is cleared.
                        if (conflictingIds.rr()) {
                            continue;
                        }

                        var markedCursor = markedEdges.thhs();
                        while (markedCursor.vj5N()) {
                            zaldaNia.Algorithms.Edge markedEdge = markedCursor.SjnK;
                            bool markedAtSource = ReferenceEquals(markedEdge.Source, node);
                            object markedId = markedAtSource ? result.Ajgf(markedEdge).Gjtb() : result.Ajgf(markedEdge).Pjti();
                            // A mark is cleared when an unmarked edge of the same group has the
                            // same id. For example, e1 marked with id X and e2 unmarked with id X
                            // clear e1's mark, while e3 marked with id Y and no unmarked Y keeps
                            // its mark.
                            if (conflictingIds.Contains(markedId)) {
                                if (markedAtSource) {
                                    sourceMarks.SetBool(markedEdge, false);
                                } else {
                                    targetMarks.SetBool(markedEdge, false);
                                }
                            }

                            markedCursor.fj57();
                        }
                    }
                }

                nodes.fj57();
            }

            sides.c();
        }

        /// <summary>
        /// Returns the BjIn of the first edge whose existing candidate has JjIa or XjI8, without
        /// counting the rest. Edges with weight exactly 0.0 give no vote. An opposite range lying
        /// wholly below the node's lower bound votes first, and one lying wholly above the upper
        /// bound votes second. Overlapping ranges vote by orientation.
        /// </summary>
        private static sbyte DetermineDirection(Phhn group, rAp6 node, pVhg result, wqYi sides, IDataProvider weights) {
            var side = sides.BjeZ(node);
            var lower = side.Hqjn.jjg4();
            var upper = side.Jqjs.jjg4();
            int firstVotes = 0, secondVotes = 0;
            var edges = group.thhs();
            while (edges.vj5N()) {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                var info = result.Ajgf(edge);
                bool atSource = ReferenceEquals(edge.Source, node);
                Jlly candidate = atSource ? info.yjt7() : info.yjtk();
                if (candidate != null && (candidate.JjIa() || candidate.XjI8())) {
                    return (sbyte)candidate.BjIn();
                }

                if (weights != null && weights.GetDouble(edge) == 0.0) {
                    edges.fj57();
                    continue;
                }

                bool reversed = info.njtM();
                rAp6 opposite = atSource ? edge.Target : edge.Source;
                var range = GetCoordinateRange(opposite, result, sides);
                if (range[1] < lower) {
                    firstVotes++;
                    edges.fj57();
                    continue;
                }

                if (range[0] > upper) {
                    secondVotes++;
                    edges.fj57();
                    continue;
                }

                // Only an edge whose SjtE().xj7F() holds can be inverted, through sides.a of the
                // opposite end against node.
                bool inverted;
                if (!info.SjtE().xj7F()) {
                    inverted = false;
                } else if (atSource) {
                    inverted = sides.a(edge.Target, node);
                } else {
                    inverted = sides.a(edge.Source, node);
                }

                // Example: atSource true and reversed false make atSource != !reversed false, so a
                // non-inverted edge votes second and an inverted edge votes first.
                if (inverted) {
                    if (atSource != !reversed) {
                        secondVotes++;
                    } else {
                        firstVotes++;
                    }
                } else {
                    if (atSource != !reversed) {
                        firstVotes++;
                    } else {
                        secondVotes++;
                    }
                }

                edges.fj57();
            }

            // A tie such as 2 against 2 returns 0, which makes CalculateGroupCandidate fall back
            // to the average coordinate.
            if (firstVotes > secondVotes) {
                return 1;
            }

            if (firstVotes >= secondVotes) {
                return 0;
            }

            return 2;
        }

        /// <summary>
        /// Which end to read is decided from side.Qqjt, not from the node passed to the caller. A
        /// missing candidate is created by candidateFactory only when its b allows it.
        /// </summary>
        private Jlly CalculateGroupCandidate(vqjC side, zaldaNia.Algorithms.Edge edge, pVhg result, LqU3 candidateFactory, int average, sbyte direction) {
            var info = result.Ajgf(edge);
            var atSource = ReferenceEquals(edge.Source, side.Qqjt);
            Jlly candidate = atSource ? info.yjt7() : info.yjtk();
            if (candidate == null && candidateFactory.b(edge, atSource)) {
                candidate = candidateFactory.a(edge, graph, atSource);
            }

            if (candidate != null && !candidate.vjIS()) {
                return candidate;
            }

            bool strong = candidate != null && candidate.vjIS() && candidate.VjIt();
            // A nonzero direction (1 or 2 from DetermineDirection) is cast straight to Nqzi.
            if (direction != 0) {
                return Jlly.Create((Nqzi)direction, strong);
            }

            int lower = side.Hqjn.jjg4();
            int upper = side.Jqjs.jjg4();
            if (average < lower) {
                return Jlly.Create((Nqzi)1, strong);
            }

            if (average > upper) {
                return Jlly.Create((Nqzi)2, strong);
            }

            // An average inside [lower, upper] picks the nearer bound, and ties go to 2. With
            // bounds 0 and 100, an average of 30 gives 1 and an average of 50 gives 2.
            int lowerDistance = Math.Abs(lower - average);
            int upperDistance = Math.Abs(upper - average);
            Nqzi nearest = lowerDistance < upperDistance ? (Nqzi)1 : (Nqzi)2;
            return Jlly.Create(nearest, strong);
        }

        /// <summary>
        /// Each opposite range adds one value to the sum. A point range adds its coordinate. A
        /// range starting at or after upper adds its start. A range overlapping (lower, upper) adds
        /// the midpoint of the clipped overlap. Any other range adds its end. With bounds [10,50],
        /// the ranges [0,20], [60,80] and [5,5] add 15, 60 and 5, so 80/3 floors to 26. Callers
        /// pass groups of more than one edge, so Count is never zero here.
        /// </summary>
        private static int CalculateAverageCoordinate(rAp6 node, Phhn group, pVhg result, wqYi sides) {
            if (group.kqOp()) {
                return 0;
            }

            var side = sides.BjeZ(node);
            int lower = side.Hqjn.jjg4();
            int upper = side.Jqjs.jjg4();
            double sum = 0;
            var edges = group.thhs();
            while (edges.vj5N()) {
                int[] range = GetCoordinateRange(edges.SjnK.jAye(node), result, sides);
                if (range[0] != range[1]) {
                    if (range[0] >= upper) {
                        sum += range[0];
                    } else if (range[1] > lower) {
                        int overlapStart = Math.Max(lower, range[0]);
                        int overlapEnd = Math.Min(upper, range[1]);
                        sum += (overlapEnd + overlapStart) * 0.5;
                    } else {
                        sum += range[1];
                    }
                } else {
                    sum += range[0];
                }

                edges.fj57();
            }

            return gqw7.a(Math.Floor(sum / group.Count));
        }

        /// <summary>
        /// Nodes for which sides.f holds span their side's bounds. Other nodes give the one-point
        /// range [JjgX, JjgX].
        /// </summary>
        private static int[] GetCoordinateRange(rAp6 node, pVhg result, wqYi sides) {
            if (sides.f(node)) {
                var side = sides.BjeZ(node);
                return new int[] { side.Hqjn.jjg4(), side.Jqjs.jjg4() };
            }

            var coordinate = result.rjgw(node).JjgX();
            return new int[] { coordinate, coordinate };
        }

        /// <summary>
        /// Registers fresh master providers under XqUa and nqUD before grouping. If both RlhF and
        /// vlhT are null, it returns first and registers neither.
        /// </summary>
        public virtual void a(pVhg result) {
            IDataProvider sourceIds = graph.ijb7(Ulh1.RlhF);
            IDataProvider targetIds = graph.ijb7(Ulh1.vlhT);
            if (sourceIds == null && targetIds == null) {
                return;
            }

            XqXT sourceMasters = uhOT.ahOd();
            graph.ujeh(XqUa, sourceMasters);
            XqXT targetMasters = uhOT.ahOd();
            graph.ujeh(nqUD, targetMasters);
            var groups = new Bqwq();
            var nodes = graph.Vjbm();
            while (nodes.vj5N()) {
                rAp6 node = nodes.qjnJ;
                // Only nodes whose Wjg7 is 0 get an entry in nodeGroups, even an empty one.
                // a(pVhg, Iqqv) skips all other nodes.
                if ((sbyte)result.rjgw(node).Wjg7 == 0) {
                    var nodeGroupList = new Lqf3();
                    nodeGroups.Set(node, nodeGroupList);
                    var edges = node.QApv();
                    while (edges.vj5N()) {
                        zaldaNia.Algorithms.Edge edge = edges.SjnK;
                        MqFY key = a(node, edge, result);
                        if (key != null) {
                            var group = (UqFH)groups.get_Item(key);
                            if (group == null) {
                                group = new UqFH(node, result);
                                groups.set_Item(key, group);
                                nodeGroupList.Add(group);
                            }

                            // Adding an edge also updates the group's master selection, so the
                            // master is final only after all edges of the node have been added.
                            group.b(edge);
                        }

                        edges.fj57();
                    }

                    var groupCursor = nodeGroupList.ri();
                    while (groupCursor.HasNext()) {
                        var edgeGroup = (UqFH)groupCursor.Next();
                        if (edgeGroup.b() <= 1) {
                            continue;
                        }

                        zaldaNia.Algorithms.Edge master = edgeGroup.c();
                        var groupEdges = edgeGroup.a();
                        while (groupEdges.vj5N()) {
                            zaldaNia.Algorithms.Edge groupEdge = groupEdges.SjnK;
                            // The master gets no entry. Each other edge maps to it in the source
                            // or target provider, depending on which of its ends is this node.
                            if (!ReferenceEquals(groupEdge, master)) {
                                if (ReferenceEquals(groupEdge.Source, node)) {
                                    sourceMasters.Set(groupEdge, master);
                                } else {
                                    targetMasters.Set(groupEdge, master);
                                }
                            }

                            groupEdges.fj57();
                        }
                    }
                }

                nodes.fj57();
            }
        }

        /// <summary>
        /// The object keys under which a(pVhg) registers the master-edge providers and a(pVhg,
        /// Iqqv) removes them.
        /// </summary>
        internal static readonly object XqUa = "PortGroupHelper.SOURCE_PORT_GROUP_MASTER_EDGE_DPKEY";

        internal static readonly object nqUD = "PortGroupHelper.TARGET_PORT_GROUP_MASTER_EDGE_DPKEY";

        /// <summary>
        /// Installed by b() only when targetGroups was non-null at construction. Get returns the
        /// kept provider's non-null value first, otherwise the fallback's value.
        /// </summary>
        private sealed class TargetGroupLookup : DataProviderBase {
            private readonly IDataProvider fallback;
            private readonly HqUs owner;
            public TargetGroupLookup(HqUs c, IDataProvider d) {
                owner = c;
                fallback = d;
            }

            public override object Get(object c) {
                var d = owner.targetGroups.Get(c);
                if (d != null) {
                    return d;
                }

                return fallback.Get(c);
            }
        }

        /// <summary>
        /// Same lookup order as TargetGroupLookup, over sourceGroups and the ylh9 provider.
        /// </summary>
        private sealed class SourceGroupLookup : DataProviderBase {
            private readonly IDataProvider fallback;
            private readonly HqUs owner;
            public SourceGroupLookup(HqUs c, IDataProvider d) {
                owner = c;
                fallback = d;
            }

            public override object Get(object c) {
                var d = owner.sourceGroups.Get(c);
                if (d != null) {
                    return d;
                }

                return fallback.Get(c);
            }
        }

        /// <summary>
        /// Collects the edges of one node that share a key and picks the master among them. The
        /// node's coordinate is read once, when the group is constructed.
        /// </summary>
        internal class UqFH {
            private readonly rAp6 node;
            private readonly int nodeCoordinate;
            private readonly Phhn edges;
            private readonly pVhg result;
            private zaldaNia.Algorithms.Edge master;
            private bool hasFixedMaster;
            private int greaterCount;
            private int lessCount;
            private int equalCount;

            public UqFH(rAp6 d, pVhg e) {
                node = d;
                nodeCoordinate = e.rjgw(d).JjgX();
                result = e;
                edges = new Phhn();
            }

            /// <summary>
            /// The first edge with a fixed candidate becomes master, and later edges neither
            /// replace it nor are tallied. Before that, each edge is tallied by the sign of its
            /// opposite node's coordinate minus this node's, and becomes master when its tally
            /// leads. Greater wins ties, less wins ties only against equal, and equal must lead
            /// strictly. The first edge always qualifies, so the master is set after one add.
            /// Deltas +5, -3, -2 make the first edge master, keep it at 1 against 1, then switch to
            /// the third edge at 2 against 1.
            /// </summary>
            public virtual void b(zaldaNia.Algorithms.Edge edge) {
                if (!hasFixedMaster) {
                    if (HasFixedCandidate(edge)) {
                        master = edge;
                        hasFixedMaster = true;
                    } else {
                        rAp6 opposite = edge.jAye(node);
                        int delta = result.rjgw(opposite).JjgX() - nodeCoordinate;
                        if (delta == 0) {
                            equalCount++;
                            if (equalCount > greaterCount && equalCount > lessCount) {
                                master = edge;
                            }
                        } else if (delta > 0) {
                            greaterCount++;
                            if (greaterCount >= equalCount && greaterCount >= lessCount) {
                                master = edge;
                            }
                        } else {
                            lessCount++;
                            if (lessCount >= equalCount && lessCount > greaterCount) {
                                master = edge;
                            }
                        }
                    }
                }

                edges.Add(edge);
            }

            /// <summary>
            /// Uses the same not-vjIS test as CalculateMasterCandidate, so a fixed master's
            /// candidate is returned there unchanged.
            /// </summary>
            private bool HasFixedCandidate(zaldaNia.Algorithms.Edge edge) {
                var atSource = ReferenceEquals(edge.Source, node);
                var info = result.Ajgf(edge);
                Jlly candidate = atSource ? info.yjt7() : info.yjtk();
                return candidate != null && !candidate.vjIS();
            }

            public virtual fqJR a() {
                return edges.thhs();
            }

            public virtual int b() {
                return edges.Count;
            }

            public virtual zaldaNia.Algorithms.Edge c() {
                return master;
            }
        }

        /// <summary>
        /// Grouping key with value equality on both fields, which requires the exact same type.
        /// a(node, edge, result) builds it only with a non-null id.
        /// </summary>
        internal class MqFY {
            internal readonly object MqFu;
            internal readonly object iqF3;
            internal MqFY(object c, object d) {
                MqFu = c;
                iqF3 = d;
            }

            public override bool Equals(object c) {
                if ((object)this == c) {
                    return true;
                }

                if (c == null || GetType() != c.GetType()) {
                    return false;
                }

                MqFY d = (MqFY)c;
                if (!MqFu.Equals(d.MqFu)) {
                    return false;
                }

                return iqF3.Equals(d.iqF3);
            }

            /// <summary>
            /// Combines the two hashes as 31 * hash(MqFu) + hash(iqF3), matching the field-by-field
            /// Equals.
            /// </summary>
            public override int GetHashCode() {
                int c = MqFu.GetHashCode();
                c = 31 * c + iqF3.GetHashCode();
                return c;
            }
        }
    }
}
