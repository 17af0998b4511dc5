/*
 * Finds overlaps among the nodes, node labels, edge segments and edge labels of a laid-out graph
 * and reports each one as an AlHn, whose first constructor argument codes the kind of pair. ulAq
 * wraps every requested element as a plane object holding a box and an affected flag. It then
 * pairs the objects, directly when only one object is affected and through lAu0.MAu6 otherwise,
 * and CrossingCollector turns each pair into a crossing by a finer geometric test. Segment
 * crossings are also filed per edge in a map taken from the graph. RemoveDuplicateCrossings reads
 * that map before the map is passed to graph.Fjbv.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Algorithms;

namespace qAP9 {
    ///<summary>
    /// Utility class that allows finding edge crossings and node overlapping.
    /// Applies only for straight-line representation of (possibly poly-line) edges.
    /// </summary>
    ///<exclude/>
    public static class blAV {

        /// <summary>
        /// Returns only crossings in which at least one object is affected. With affectedItems
        /// null, every collected object counts as affected; otherwise an object counts as affected
        /// when affectedSet.c accepts it. The bits of c choose which kinds of object take part.
        /// </summary>
        [NotNull]
        public static IList<AlHn> ulAq([NotNull] LqyC graph, PlaneObjectTypes c, [CanBeNull] IEnumerable<object> affectedItems) {
            // affected is filled by CollectPlaneObjects as a side effect and always holds a subset
            // of the objects in all.
            qqOh affected = new qqOh();
            qqOh all = CollectPlaneObjects(graph, (sbyte)c, affected, affectedItems);
            // With nothing affected, no pair can pass the affected check in the collector, so the
            // search is skipped and a new empty list is returned.
            if (affected.Count == 0) {
                return new List<AlHn>();
            }
            // Maps each edge to a list of its segment crossings; CreateSegmentCrossing fills it
            // and RemoveDuplicateCrossings reads it, so it must live for the whole call.
            XqXT crossingsByEdge = graph.Cjb0();
            // The 30 only sets the starting capacity of the result list; it puts no limit on how
            // many crossings are found.
            Lqf3 crossings = new Lqf3(30);
            Lqf3 sameEdgeCrossings = new Lqf3();
            blAV.CrossingCollector collector = new blAV.CrossingCollector(crossings, sameEdgeCrossings, crossingsByEdge);
            // A single affected object is tested against every other object in a linear scan, so a
            // larger pairing pass over all objects is not needed.
            if (affected.Count == 1) {
                FindCrossingsWith((pAuO)affected.HqOL, all, collector);
            } else {
                // lAu0.MAu6 receives all objects and calls collector.Ej2q for the pairs it
                // produces; the collector itself drops pairs where neither object is affected.
                lAu0.MAu6(all, collector);
            }
            // Only crossings between overlapping segments of two different edges are put in
            // sameEdgeCrossings, so the cleanup runs only when such an overlap was found.
            if (sameEdgeCrossings.get_Count() > 0) {
                RemoveDuplicateCrossings(crossings, sameEdgeCrossings, crossingsByEdge);
            }
            // The per-edge map is passed back to the graph only after the cleanup, because
            // RemoveDuplicateCrossings still reads it.
            graph.Fjbv(crossingsByEdge);
            return crossings.Cast<AlHn>().ToList();
        }

        /// <summary>
        /// Walks the linked cells of all from kqOD through ShGg. It hands a pair to the collector
        /// when the two boxes pass vAxE.jAx2, skipping the object itself by reference. planeObject
        /// is always passed as the first argument.
        /// </summary>
        private static void FindCrossingsWith(pAuO planeObject, qqOh all, blAV.CrossingCollector collector) {
            vAxE box = planeObject.Oje4;
            HhGx cell = all.kqOD;
            while (cell != null) {
                pAuO other = (pAuO)cell.AhGX;
                // For two nodes this box test is the only test made, because CrossNodes checks no
                // geometry of its own.
                if (other != planeObject && vAxE.jAx2(box, other.Oje4)) {
                    collector.Ej2q(planeObject, other);
                }
                cell = cell.ShGg();
            }
        }

        /// <summary>
        /// Builds one plane object per node, per node label, per segment of each edge path and per
        /// edge label. Each object is added to all, and also to affected when its flag is set. The
        /// bits of flags are 1 for nodes, 2 for edges, 4 for node labels and 8 for edge labels.
        /// </summary>
        private static qqOh CollectPlaneObjects(LqyC graph, sbyte flags, qqOh affected, IEnumerable<object> affectedItems) {
            Iqap affectedSet = affectedItems == null ? null : new Iqap(affectedItems);
            bool nodes = (flags & 1) != 0;
            bool nodeLabels = (flags & 4) != 0;
            bool edges = (flags & 2) != 0;
            bool edgeLabels = (flags & 8) != 0;
            // When these data providers are present, labels are read from them as YlAN arrays;
            // when they are null, the graph's own label objects are placed through their label
            // models.
            IDataProvider nodeLabelMap = graph.ijb7(DlAc.dlAx);
            IDataProvider edgeLabelMap = graph.ijb7(DlAc.flAd);
            qqOh all = new qqOh();
            if (nodes || nodeLabels) {
                gqJh nodeCursor = graph.Vjbm();
                while (nodeCursor.vj5N()) {
                    rAp6 node = nodeCursor.qjnJ;
                    eAYX layout = graph.yj2l(node);
                    double x = layout.X;
                    double y = layout.Y;
                    double height = layout.Vj2V;
                    double width = layout.Aj2A;
                    // The node box grows by 0.001 on every side, so nodes that only touch still
                    // overlap. For example, a node at x 0 with width 10 gets the span -0.001 to
                    // 10.001, and a node at x 10 then starts at 9.999. The growth is even on all
                    // sides, so the center of the box stays the center of the node.
                    vAxE box = new vAxE(x - 0.001, y - 0.001, width + 0.002,
                                                    height + 0.002);
                    if (nodes) {
                        // The same flag is reused for the node's labels only through their own
                        // affectedSet.c test; a label is not affected just because its node is.
                        bool isAffected = affectedSet == null || affectedSet.c(node);
                        blAV.NodeObject nodeObject = new blAV.NodeObject(node, box, isAffected);
                        all.Add(nodeObject);
                        if (isAffected) {
                            affected.Add(nodeObject);
                        }
                    }
                    if (nodeLabels) {
                        if (nodeLabelMap == null) {
                            // Each label's bounds come from its model's HjEM, using the label
                            // size, the node layout and the label's own parameter. The label
                            // object then gets the enlarged copy as its box, while alA2 keeps the
                            // unenlarged bounds.
                            gAYd[] labels = graph.bjL5(node);
                            for (int index = 0; index < labels.Length; index++) {
                                gAYd label = labels[index];
                                Bhm5 labelSize = label.CjeS.lj5o;
                                nhmK labelBounds = label.hjez.HjEM(
                                    labelSize, graph.yj2l(node),
                                    label.djeQ);
                                nhmK enlargedBounds = Enlarge(labelBounds);
                                bool isAffected = affectedSet == null || affectedSet.c(label);
                                blAV.LabelObject labelObject = new blAV.LabelObject(
                                    new blAV.alA2((CAY2)label, labelBounds),
                                    enlargedBounds, isAffected);
                                all.Add(labelObject);
                                if (isAffected) {
                                    affected.Add(labelObject);
                                }
                            }
                        } else {
                            // A null entry means the node has no label requests, and nothing is
                            // added for it.
                            YlAN[] labels = (YlAN[])nodeLabelMap.Get(node);
                            if (labels != null) {
                                for (int index = 0; index < labels.Length; index++) {
                                    YlAN label = labels[index];
                                    // The request box is passed to GYv7 together with the center
                                    // of the enlarged node box, which is also the node's own
                                    // center.
                                    nhmK labelBounds = label.zj8T.GYv7(box.X + box.Width * 0.5,
                                        box.Y + box.Height * 0.5);
                                    nhmK enlargedBounds = Enlarge(labelBounds);
                                    bool isAffected = affectedSet == null || affectedSet.c(label);
                                    blAV.LabelObject labelObject = new blAV.LabelObject(
                                        new blAV.alA2(label, labelBounds),
                                        enlargedBounds, isAffected);
                                    all.Add(labelObject);
                                    if (isAffected) {
                                        affected.Add(labelObject);
                                    }
                                }
                            }
                        }
                    }
                    nodeCursor.fj57();
                }
            }
            if (edges || edgeLabels) {
                fqJR edgeCursor = graph.Cjbp();
                while (edgeCursor.vj5N()) {
                    zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                    if (edges) {
                        // Segments are built from the path after redundant points have been
                        // dropped, so segment indices count segments of the reduced path, not the
                        // original bend list.
                        mhpm path = RemoveRedundantPoints(graph.njav(edge));
                        // The index runs from 0 along the path. CrossSegments and RemoveDuplicates
                        // rely on neighbouring segments differing by exactly 1.
                        int segmentIndex = 0;
                        ohmq segmentCursor = path.ShpT();
                        while (segmentCursor.vj5N()) {
                            AA4F segment = segmentCursor.xYv3;
                            // Every segment of an edge gets the same affected value, because the
                            // test is made on the edge, not on the segment.
                            bool isAffected = affectedSet == null || affectedSet.c(edge);
                            blAV.SegmentObject segmentObject = new blAV.SegmentObject(edge, segment, segmentIndex++, isAffected);
                            all.Add(segmentObject);
                            if (isAffected) {
                                affected.Add(segmentObject);
                            }
                            segmentCursor.fj57();
                        }
                    }
                    if (edgeLabels) {
                        if (edgeLabelMap == null) {
                            PAYe[] labels = graph.bjL5(edge);
                            for (int index = 0; index < labels.Length; index++) {
                                PAYe label = labels[index];
                                Bhm5 labelSize = label.CjeS.lj5o;
                                nhmK labelBounds = label.hjez.HjEM(labelSize,
                                        graph.Pj2h(edge),
                                        graph.yj2l(edge.Source),
                                        graph.yj2l(edge.Target),
                                        label.djeQ);
                                nhmK enlargedBounds = Enlarge(labelBounds);
                                bool isAffected = affectedSet == null || affectedSet.c(label);
                                blAV.LabelObject labelObject = new blAV.LabelObject(new blAV.alA2((CAY2)label,
                                            labelBounds), enlargedBounds, isAffected);
                                all.Add(labelObject);
                                if (isAffected) {
                                    affected.Add(labelObject);
                                }
                            }
                        } else {
                            // Unlike node label requests, each edge label request box is copied as
                            // it stands, with no reference to the edge's geometry.
                            YlAN[] labels = (YlAN[])edgeLabelMap.Get(edge);
                            if (labels != null) {
                                for (int index = 0; index < labels.Length; index++) {
                                    YlAN label = labels[index];
                                    nhmK labelBounds = new nhmK(label.zj8T);
                                    nhmK enlargedBounds = Enlarge(labelBounds);
                                    bool isAffected = affectedSet == null || affectedSet.c(label);
                                    blAV.LabelObject labelObject = new blAV.LabelObject(
                                        new blAV.alA2(label, labelBounds), enlargedBounds,
                                        isAffected);
                                    all.Add(labelObject);
                                    if (isAffected) {
                                        affected.Add(labelObject);
                                    }
                                }
                            }
                        }
                    }
                    edgeCursor.fj57();
                }
            }
            return all;
        }

        /// <summary>
        /// Removes cells from the list it is given, in place. It walks the points three at a time:
        /// a middle point is dropped when IsRedundant holds for it. The walk starts at the first
        /// point and its successor, so the list needs at least two points.
        /// </summary>
        private static mhpm RemoveRedundantPoints(qqOh points) {
            HhGx first = points.kqOD;
            fhpl previous = (fhpl)first.AhGX;
            HhGx currentCell = first.ShGg();
            fhpl current = (fhpl)currentCell.AhGX;
            HhGx nextCell = currentCell.ShGg();
            while (nextCell != null) {
                fhpl next = (fhpl)nextCell.AhGX;
                HhGx afterNext = nextCell.ShGg();
                // After a removal, previous stays at the last kept point, so a run of redundant
                // points is each tested against the same earlier point.
                if (IsRedundant(previous, current, next)) {
                    points.WqOM(currentCell);
                }
                else {
                    previous = current;
                }
                currentCell = nextCell;
                current = next;
                nextCell = afterNext;
            }
            return new mhpm(points);
        }

        /// <summary>
        /// A point is redundant only when ih1s.sh18 holds for the triple and IsBetween also holds,
        /// so a path that turns back on itself keeps the turning point.
        /// </summary>
        private static bool IsRedundant(fhpl previous, fhpl current, fhpl next) {
            return ih1s.sh18(previous, current, next) && IsBetween(previous, current, next);
        }

        /// <summary>
        /// Holds when x moves in one direction through the three points, and y does as well. Equal
        /// values count as not greater. For (0,0), (5,0), (10,0) both tests hold, so the middle
        /// point is between. For (0,0), (10,0), (5,0) the x test gives false against true, so the
        /// middle point is kept.
        /// </summary>
        private static bool IsBetween(fhpl previous, fhpl current, fhpl next) {
            return previous.rhp3 > current.rhp3 == current.rhp3 > next.rhp3 &&
                previous.LhpO > current.LhpO == current.LhpO > next.LhpO;
        }

        /// <summary>
        /// For each overlap crossing between two edges, it removes from crossings the point
        /// crossings of those edges that the overlap already covers. handled gets each processed
        /// crossing that has a single point, so a point crossing is removed at most once.
        /// </summary>
        private static void RemoveDuplicateCrossings(Lqf3 crossings, Lqf3 sameEdgeCrossings, XqXT crossingsByEdge) {
            Iqap handled = new Iqap(sameEdgeCrossings.get_Count());
            for (int index = 0; index < sameEdgeCrossings.get_Count(); index++) {
                AlHn crossing = (AlHn)sameEdgeCrossings.get_Item(index);
                fhpl point = null;
                System.Collections.Generic.IList<object> points = crossing.cj89;
                // A crossing with fewer than two points is keyed by its single point and marked
                // handled first. When its own edge lists are searched, that mark stops it from
                // removing itself.
                if (points.Count < 2) {
                    point = (fhpl)points[0];
                    handled.b(crossing);
                }
                zaldaNia.Algorithms.Edge firstEdge = (zaldaNia.Algorithms.Edge)crossing.Bj8O;
                zaldaNia.Algorithms.Edge secondEdge = (zaldaNia.Algorithms.Edge)crossing.ej8m;
                Lqf3 firstEdgeCrossings = (Lqf3)crossingsByEdge.Get(firstEdge);
                Lqf3 secondEdgeCrossings = (Lqf3)crossingsByEdge.Get(secondEdge);
                // Both edges' lists are searched, because a duplicate may be filed under only one
                // of them.
                RemoveDuplicates(crossing, firstEdge, secondEdge, crossings, point, firstEdgeCrossings, handled);
                RemoveDuplicates(crossing, firstEdge, secondEdge, crossings, point, secondEdgeCrossings, handled);
            }
        }

        /// <summary>
        /// Two modes, chosen by point. With point null, the overlap spans a stretch, and a
        /// single-point candidate is removed when all of these hold: it joins the same two edges in
        /// either order, it lies on a segment next to one of the overlap's segments (indices
        /// differing by 1), and its point passes SjbO on mlH4 or FlHQ. With a point given, any
        /// unhandled single-point candidate at the same point is removed.
        /// </summary>
        private static void RemoveDuplicates(AlHn crossing, zaldaNia.Algorithms.Edge firstEdge,
                zaldaNia.Algorithms.Edge secondEdge, Lqf3 crossings, fhpl point,
                Lqf3 candidates, Iqap handled) {
            for (int index = 0; index < candidates.get_Count(); index++) {
                AlHn candidate = (AlHn)candidates.get_Item(index);
                System.Collections.Generic.IList<object> points = candidate.cj89;
                if (points.Count < 2) {
                    // Candidate indices are reordered to match the crossing's edge order before
                    // comparing. This way a candidate stored as (second, first) is compared index
                    // to index.
                    if (point == null) {
                        zaldaNia.Algorithms.Edge candidateFirst =
                            (zaldaNia.Algorithms.Edge)candidate.Bj8O;
                        zaldaNia.Algorithms.Edge candidateSecond =
                            (zaldaNia.Algorithms.Edge)candidate.ej8m;
                        if ((candidateFirst.Equals(firstEdge) && candidateSecond.Equals(secondEdge)) ||
                            (candidateFirst.Equals(secondEdge) && candidateSecond.Equals(firstEdge))) {
                            int firstIndex = crossing.ClHz;
                            int secondIndex = crossing.zlAH;
                            int candidateFirstIndex = candidateFirst.Equals(firstEdge) ? candidate.ClHz
                                : candidate.zlAH;
                            int candidateSecondIndex = candidateFirst.Equals(firstEdge) ? candidate.zlAH : candidate.ClHz;
                            if (Math.Abs(firstIndex - candidateFirstIndex) == 1 ||
                                Math.Abs(secondIndex - candidateSecondIndex) == 1) {
                                fhpl candidatePoint = (fhpl)points[0];
                                if (crossing.mlH4.SjbO(candidatePoint) ||
                                    crossing.FlHQ.SjbO(candidatePoint)) {
                                    crossings.Remove(candidate);
                                }
                            }
                        }
                    }
                    else if (!handled.c(candidate) && point.Equals(points[0])) {
                        // Only the list of results changes; the candidate stays in the per-edge
                        // lists, and the handled entry stops it from being matched again.
                        crossings.Remove(candidate);
                        handled.b(candidate);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the bounds and grows width and height by 0.002. The anchor NYl1 is read before
        /// the resize and written back after it, so the grown box keeps the original anchor. The
        /// input bounds are left as they were.
        /// </summary>
        private static nhmK Enlarge(nhmK bounds) {
            nhmK enlarged = new nhmK(bounds);
            fhpl anchor = enlarged.NYl1;
            enlarged.Mjem(bounds.Aj2A + 0.002,
                    bounds.Vj2V + 0.002);
            enlarged.NYl1 = anchor;
            return enlarged;
        }

        /// <summary>
        /// Returns the point from AA4F.NA4E. When that is null, it returns an endpoint of A_1 that
        /// A_0.SjbO accepts, then one of A_0 that A_1.SjbO accepts, and otherwise null. So segments
        /// that only touch at an endpoint still yield a point.
        /// </summary>
        internal static fhpl b(AA4F A_0, AA4F A_1) {
            fhpl c = AA4F.NA4E(A_0, A_1);
            if (c == null) {
                c = EndPointOn(A_0, A_1);
            }
            if (c == null) {
                c = EndPointOn(A_1, A_0);
            }
            return c;
        }

        /// <summary>
        /// Tests the start of other before its end, so when both pass, the start is returned.
        /// </summary>
        private static fhpl EndPointOn(AA4F segment, AA4F other) {
            fhpl start = other.mjxT;
            if (segment.SjbO(start)) {
                return start;
            }
            fhpl end = other.djx6;
            return segment.SjbO(end) ? end : null;
        }

        /// <summary>
        /// Adds the affected flag to pAuO, so the collector can skip pairs of unaffected objects
        /// without knowing their concrete type.
        /// </summary>
        private interface IPlaneObject : pAuO {
            bool IsAffected();
        }

        /// <summary>
        /// A node with its enlarged box; the box serves both for pairing and for the node-segment
        /// and node-label tests.
        /// </summary>
        private class NodeObject : blAV.IPlaneObject {
            private readonly rAp6 node;
            private readonly vAxE box;
            private readonly bool affected;

            internal NodeObject(rAp6 node, vAxE box, bool affected) {
                this.node = node;
                this.box = box;
                this.affected = affected;
            }

            public virtual vAxE Oje4 {
                get { return this.box; }
            }

            internal virtual rAp6 GetNode() {
                return this.node;
            }

            public virtual bool IsAffected() {
                return this.affected;
            }
        }

        /// <summary>
        /// A label holding its enlarged bounds for the tests, while the alA2 it carries keeps the
        /// unenlarged bounds for the result.
        /// </summary>
        private class LabelObject : blAV.IPlaneObject {
            private readonly blAV.alA2 label;
            private readonly nhmK bounds;
            private readonly bool affected;

            internal LabelObject(blAV.alA2 label, nhmK bounds, bool affected) {
                this.label = label;
                this.bounds = bounds;
                this.affected = affected;
            }

            internal virtual blAV.alA2 GetLabel() {
                return this.label;
            }

            internal virtual nhmK GetBounds() {
                return this.bounds;
            }

            /// <summary>
            /// The box used for pairing is the box of the enlarged bounds, so labels that only
            /// touch still reach the collector.
            /// </summary>
            public virtual vAxE Oje4 {
                get { return this.bounds.Oje4; }
            }

            public virtual bool IsAffected() {
                return this.affected;
            }
        }

        /// <summary>
        /// One straight piece of an edge path, with its position along the reduced path and an
        /// axis-aligned box around its two endpoints.
        /// </summary>
        private class SegmentObject : blAV.IPlaneObject {
            private readonly zaldaNia.Algorithms.Edge edge;
            private readonly AA4F segment;
            internal readonly int Index;
            private readonly vAxE box;
            private readonly bool affected;

            internal SegmentObject(zaldaNia.Algorithms.Edge edge, AA4F segment, int index, bool affected) {
                this.edge = edge;
                this.segment = segment;
                this.Index = index;
                this.box = BoundsOf(segment);
                this.affected = affected;
            }

            internal virtual zaldaNia.Algorithms.Edge GetEdge() {
                return this.edge;
            }

            internal virtual AA4F GetSegment() {
                return this.segment;
            }

            public virtual vAxE Oje4 {
                get { return this.box; }
            }

            /// <summary>
            /// The box is not enlarged, so a horizontal or vertical segment gets a zero height or
            /// width. For example, (10,5) to (2,8) gives x 2, y 5, width 8 and height 3.
            /// </summary>
            private static vAxE BoundsOf(AA4F segment) {
                fhpl start = segment.mjxT;
                fhpl end = segment.djx6;
                double minX = Math.Min(start.rhp3, end.rhp3);
                double maxX = Math.Max(start.rhp3, end.rhp3);
                double minY = Math.Min(start.LhpO, end.LhpO);
                double maxY = Math.Max(start.LhpO, end.LhpO);
                return new vAxE(minX, minY, maxX - minX, maxY - minY);
            }

            public virtual bool IsAffected() {
                return this.affected;
            }
        }

        /// <summary>
        /// Receives candidate pairs, adds confirmed crossings to crossings, files segment crossings
        /// per edge in crossingsByEdge, and also puts overlaps between two edges in
        /// sameEdgeCrossings.
        /// </summary>
        private class CrossingCollector : lAu0.wAuB {
            private readonly Lqf3 crossings;
            private readonly Lqf3 sameEdgeCrossings;
            private readonly XqXT crossingsByEdge;

            internal CrossingCollector(Lqf3 crossings, Lqf3 sameEdgeCrossings, XqXT crossingsByEdge) {
                this.crossings = crossings;
                this.sameEdgeCrossings = sameEdgeCrossings;
                this.crossingsByEdge = crossingsByEdge;
            }

            /// <summary>
            /// The outer switch picks on the first object's kind and the inner one on the second,
            /// so mixed pairs reach the same method in either order. Each method sorts out its
            /// arguments by type, and a null result means the finer test failed.
            /// </summary>
            public virtual void Ej2q(object first, object second) {
                if (((blAV.IPlaneObject)first).IsAffected() || ((blAV.IPlaneObject)second).IsAffected()) {
                    sbyte firstKind = this.KindOf(first);
                    sbyte secondKind = this.KindOf(second);
                    AlHn crossing = null;
                    switch (firstKind) {
                        case 0:
                            switch (secondKind) {
                                case 0:
                                    crossing = this.CrossNodes(first, second);
                                    break;
                                case 1:
                                    crossing = this.CrossNodeAndSegment(first, second);
                                    break;
                                case 2:
                                    crossing = this.CrossNodeAndLabel(first, second);
                                    break;
                            }
                            break;
                        case 1:
                            switch (secondKind) {
                                case 0:
                                    crossing = this.CrossNodeAndSegment(first, second);
                                    break;
                                case 1:
                                    crossing = this.CrossSegments(first, second);
                                    break;
                                case 2:
                                    crossing = this.CrossSegmentAndLabel(first, second);
                                    break;
                            }
                            break;
                        case 2:
                            switch (secondKind) {
                                case 0:
                                    crossing = this.CrossNodeAndLabel(first, second);
                                    break;
                                case 1:
                                    crossing = this.CrossSegmentAndLabel(first, second);
                                    break;
                                case 2:
                                    crossing = this.CrossLabels(first, second);
                                    break;
                            }
                            break;
                    }
                    if (crossing != null) {
                        this.crossings.Add(crossing);
                    }
                }
            }

            /// <summary>
            /// Codes 0, 1 and 2 drive the dispatch in Ej2q; any other object type throws, so only
            /// the three wrapper classes may be collected.
            /// </summary>
            private sbyte KindOf(object planeObject) {
                if (planeObject is blAV.NodeObject) {
                    return 0;
                }
                if (planeObject is blAV.SegmentObject) {
                    return 1;
                }
                if (planeObject is blAV.LabelObject) {
                    return 2;
                }
                throw new System.InvalidOperationException(
                    "Unknown plane object!");
            }

            /// <summary>
            /// Kind 0. It makes no geometric test, so whether two nodes overlap rests on the box
            /// test made by whatever produced the pair.
            /// </summary>
            private AlHn CrossNodes(object first, object second) {
                rAp6 firstNode = ((blAV.NodeObject)first).GetNode();
                rAp6 secondNode = ((blAV.NodeObject)second).GetNode();
                return new AlHn(0, firstNode, secondNode);
            }

            /// <summary>
            /// Kind 1. No crossing is made when blAV.b finds no common point. For segments of one
            /// edge, neighbours meeting at their shared bend are not a crossing, but any other
            /// self-contact is one.
            /// </summary>
            private AlHn CrossSegments(object first, object second) {
                blAV.SegmentObject firstObject = (blAV.SegmentObject)first;
                blAV.SegmentObject secondObject = (blAV.SegmentObject)second;
                AA4F firstSegment = firstObject.GetSegment();
                AA4F secondSegment = secondObject.GetSegment();
                zaldaNia.Algorithms.Edge firstEdge = firstObject.GetEdge();
                zaldaNia.Algorithms.Edge secondEdge = secondObject.GetEdge();
                int firstIndex = firstObject.Index;
                int secondIndex = secondObject.Index;
                fhpl point = blAV.b(firstSegment, secondSegment);
                if (point == null) {
                    return null;
                }
                fhpl firstStart = firstSegment.mjxT;
                fhpl firstEnd = firstSegment.djx6;
                fhpl secondStart = secondSegment.mjxT;
                fhpl secondEnd = secondSegment.djx6;
                // Example: segments 2 and 3 of one edge meet where segment 2 ends and segment 3
                // starts. When that bend is the common point, nothing is reported.
                if (firstEdge.Equals(secondEdge)) {
                    if (Math.Abs(firstIndex - secondIndex) == 1 &&
                        (firstEnd.Equals(secondStart) && firstEnd.Equals(point) ||
                        secondEnd.Equals(firstStart) && secondEnd.Equals(point))) {
                        return null;
                    }
                    return this.CreateSegmentCrossing(firstSegment, secondSegment, firstEdge, secondEdge, firstIndex, secondIndex);
                }
                // Overlapping segments of different edges are reported and also queued in
                // sameEdgeCrossings, so that point crossings along the same stretch can be removed
                // later.
                if (this.Overlap(firstSegment, secondSegment)) {
                    AlHn crossing = this.CreateSegmentCrossing(firstSegment, secondSegment, firstEdge, secondEdge, firstIndex, secondIndex);
                    this.sameEdgeCrossings.Add(crossing);
                    return crossing;
                }
                // A common point at the start of any segment after the first is also the end of
                // the previous segment of that edge, which reports it. Example: edge A bends at P
                // between segments 0 and 1 and edge B passes through P. Segment 0 reports P, and
                // segment 1 is skipped.
                if (firstIndex > 0 && point.Equals(firstStart) ||
                    secondIndex > 0 && point.Equals(secondStart)) {
                    return null;
                }
                return this.CreateSegmentCrossing(firstSegment, secondSegment, firstEdge, secondEdge, firstIndex, secondIndex);
            }

            /// <summary>
            /// Only segments with equal ujxi values can overlap. Those pass when their endpoints
            /// match in either order, or when some endpoint of one is accepted by SjbO of the
            /// other.
            /// </summary>
            private bool Overlap(AA4F first, AA4F second) {
                if (first.ujxi() == second.ujxi()) {
                    fhpl firstStart = first.mjxT;
                    fhpl firstEnd = first.djx6;
                    fhpl secondStart = second.mjxT;
                    fhpl secondEnd = second.djx6;
                    if (firstStart.Equals(secondStart) && firstEnd.Equals(secondEnd) || firstStart.Equals(secondEnd) &&
                        firstEnd.Equals(secondStart)) {
                        return true;
                    }
                    return first.SjbO(secondStart) || first.SjbO(secondEnd) ||
                        second.SjbO(firstStart) || second.SjbO(firstEnd);
                }
                return false;
            }

            /// <summary>
            /// Builds an AlHn of kind 1 and adds it to both edges' lists, creating a list for an
            /// edge the first time it is needed. When both edges are the same, the crossing is
            /// added twice to that one list.
            /// </summary>
            private AlHn CreateSegmentCrossing(AA4F firstSegment, AA4F secondSegment, zaldaNia.Algorithms.Edge firstEdge,
                    zaldaNia.Algorithms.Edge secondEdge, int firstIndex, int secondIndex) {
                AlHn crossing = new AlHn(1, firstEdge, secondEdge, firstSegment, secondSegment, firstIndex, secondIndex);
                Lqf3 firstEdgeCrossings = (Lqf3)this.crossingsByEdge.Get(firstEdge);
                if (firstEdgeCrossings == null) {
                    firstEdgeCrossings = new Lqf3();
                    this.crossingsByEdge.Set(firstEdge, firstEdgeCrossings);
                }
                Lqf3 secondEdgeCrossings = (Lqf3)this.crossingsByEdge.Get(secondEdge);
                if (secondEdgeCrossings == null) {
                    secondEdgeCrossings = new Lqf3();
                    this.crossingsByEdge.Set(secondEdge, secondEdgeCrossings);
                }
                firstEdgeCrossings.Add(crossing);
                secondEdgeCrossings.Add(crossing);
                return crossing;
            }

            /// <summary>
            /// Kind 2. It tests the enlarged bounds of both labels with nhmK.shmt and a tolerance
            /// of 0.001, and the result carries the alA2 of each label.
            /// </summary>
            private AlHn CrossLabels(object first, object second) {
                blAV.LabelObject firstLabel = (blAV.LabelObject)first;
                blAV.LabelObject secondLabel = (blAV.LabelObject)second;
                if (nhmK.shmt(firstLabel.GetBounds(), secondLabel.GetBounds(), 0.001)) {
                    blAV.alA2 firstInfo = firstLabel.GetLabel();
                    blAV.alA2 secondInfo = secondLabel.GetLabel();
                    return new AlHn(2, firstInfo, secondInfo);
                }
                else {
                    return null;
                }
            }

            /// <summary>
            /// Kind 3. The pair is put into node-then-segment order whichever way it arrived, and
            /// the crossing holds the node, the segment's edge and the segment.
            /// </summary>
            private AlHn CrossNodeAndSegment(object first, object second) {
                blAV.NodeObject nodeObject;
                blAV.SegmentObject segmentObject;
                if (first is blAV.NodeObject) {
                    nodeObject = (blAV.NodeObject)first;
                    segmentObject = (blAV.SegmentObject)second;
                }
                else {
                    nodeObject = (blAV.NodeObject)second;
                    segmentObject = (blAV.SegmentObject)first;
                }
                vAxE box = nodeObject.Oje4;
                AA4F segment = segmentObject.GetSegment();
                if (segment.vjxN(box)) {
                    rAp6 node = nodeObject.GetNode();
                    zaldaNia.Algorithms.Edge edge = segmentObject.GetEdge();
                    return new AlHn(3, node, edge, segment);
                }
                else {
                    return null;
                }
            }

            /// <summary>
            /// Kind 4. It tests the label's enlarged bounds against the node's enlarged box with
            /// nhmK.YhmL and a tolerance of 0.001.
            /// </summary>
            private AlHn CrossNodeAndLabel(object first, object second) {
                blAV.NodeObject nodeObject;
                blAV.LabelObject labelObject;
                if (first is blAV.NodeObject) {
                    nodeObject = (blAV.NodeObject)first;
                    labelObject = (blAV.LabelObject)second;
                }
                else {
                    nodeObject = (blAV.NodeObject)second;
                    labelObject = (blAV.LabelObject)first;
                }
                vAxE box = nodeObject.Oje4;
                if (nhmK.YhmL(labelObject.GetBounds(), box, 0.001)) {
                    blAV.alA2 label = labelObject.GetLabel();
                    return new AlHn(4, nodeObject.GetNode(), label);
                }
                else {
                    return null;
                }
            }

            /// <summary>
            /// Kind 5. It tests the label's enlarged bounds against the segment with nhmK.dhmD and
            /// a tolerance of 0.001; the crossing holds the edge, the label and the segment.
            /// </summary>
            private AlHn CrossSegmentAndLabel(object first, object second) {
                blAV.SegmentObject segmentObject;
                blAV.LabelObject labelObject;
                if (first is blAV.SegmentObject) {
                    segmentObject = (blAV.SegmentObject)first;
                    labelObject = (blAV.LabelObject)second;
                }
                else {
                    segmentObject = (blAV.SegmentObject)second;
                    labelObject = (blAV.LabelObject)first;
                }
                AA4F segment = segmentObject.GetSegment();
                if (nhmK.dhmD(labelObject.GetBounds(), segment, 0.001)) {
                    zaldaNia.Algorithms.Edge edge = segmentObject.GetEdge();
                    blAV.alA2 label = labelObject.GetLabel();
                    return new AlHn(5, edge, label, segment);
                }
                else {
                    return null;
                }
            }
        }
        /// <summary>
        /// Result-side view of a label. It holds either a graph label or a YlAN request, never both
        /// as built here, together with the label's unenlarged bounds.
        /// </summary>
        internal sealed class alA2 {
            private CAY2 labelElement;
            private YlAN labelRequest;
            private readonly nhmK bounds;

            internal alA2(CAY2 c, nhmK d) {
                this.labelElement = c;
                this.bounds = d;
            }

            internal alA2(YlAN c, nhmK d) {
                this.labelRequest = c;
                this.bounds = d;
            }

            public nhmK a() {
                return this.bounds;
            }

            /// <summary>
            /// Returns the graph label when one was given, and otherwise the YlAN request.
            /// </summary>
            public object b() {
                return this.labelElement != null ? (object)this.labelElement : (object)this.labelRequest;
            }
        }
	}
}
