/*
 * Moves chosen edge labels onto the vertical segment where an edge crosses the top or bottom side
 * of a reference node's box, placing them just past that node's margin, and then backs out moves
 * that collide. Labels are registered first with AddCandidate. Shift then computes per-node top
 * and bottom limits and runs ShiftLabelsAtNode for the outgoing and incoming edges of qualifying
 * nodes. Each move is recorded as a LabelMove together with a LabelBox that holds the label's box
 * from before the move. If anything moved, node, edge-segment and fixed-label boxes join the same
 * list, lAu0.MAu6 feeds pairs to OverlapCollector, and Undo reverts moves in three passes.
 */
using System;
using zaldaNia.Algorithms;

namespace qAP9
{
    internal sealed class LabelShifter
    {
        private readonly LqyC graph;
        private readonly jqed layoutData;
        /// <summary>
        /// Labels allowed to move; ShiftLabelsAtNode skips any edge label that was not added here
        /// through AddCandidate, so candidates must be registered before Shift runs.
        /// </summary>
        private readonly oqwb candidateLabels;
        private readonly wqYi grouping;

        internal LabelShifter(LqyC graph, jqed layoutData, wqYi grouping)
        {
            this.graph = graph;
            this.layoutData = layoutData;
            this.candidateLabels = new oqwb(graph.vAmy());
            this.grouping = grouping;
        }

        internal void AddCandidate(YlAN label)
        {
            this.candidateLabels.Add(label);
        }

        internal void Shift(pVhg nodeInfo)
        {
            // labelMap yields each edge's YlAN[] labels, or null for an edge with none; marginMap
            // feeds node margins into wqFz.a for the limits below.
            IDataProvider labelMap = this.graph.ijb7(DlAc.flAd);
            IDataProvider marginMap = this.graph.ijb7(Wlql.LlqP);
            // Gathers everything the overlap pass compares: LabelMove and pre-move LabelBox
            // entries from ShiftLabelsAtNode, a NodeBox per node, and later the edge segments and
            // unmoved labels.
            qqOh boxes = new qqOh();
            // The edge loop below uses this so that a moved label is represented only by its
            // LabelMove and its pre-move LabelBox, never by a third box.
            oqwb movedLabels = new oqwb(this.graph.vAmy());
            NqCc topLimits = this.graph.IjbT();
            NqCc bottomLimits = this.graph.IjbT();
            // Limits are set only for nodes listed in layoutData.cqeX; ShiftLabelsAtNode reads
            // them for the reference node.
            for (int index = 0; index < this.layoutData.cqeX.Length; ++index)
            {
                rAp6 node = this.layoutData.cqeX[index].vqeZ;
                eAYX nodeBox = this.graph.yj2l(node);
                Wlql margins = wqFz.a(this.graph, node, marginMap, null);
                // The top limit sits 1.0 beyond the top margin: box Y 100 and top margin 5 give
                // 94. The bottom limit works the same way: Y 100, height 40 and bottom margin 5
                // give 146.
                topLimits.SetDouble(node, nodeBox.Y - margins.ilqY - 1.0);
                bottomLimits.SetDouble(node, nodeBox.Y + nodeBox.Vj2V + margins.Mlq3 + 1.0);
            }
            bool shifted = false;
            gqJh nodes = this.graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                oVhv nodeData = nodeInfo.rjgw(node);
                // Only nodes passing both checks get label shifts, but every node still gets a
                // NodeBox below.
                if (nodeData.Wjg7 == 0 && this.layoutData.b(node, nodeData))
                {
                    // Both directions always run, and |= keeps shifted true once either call has
                    // moved a label.
                    shifted |= this.ShiftLabelsAtNode(node, true, labelMap, movedLabels, topLimits, bottomLimits, boxes);
                    shifted |= this.ShiftLabelsAtNode(node, false, labelMap, movedLabels, topLimits, bottomLimits, boxes);
                }
                boxes.Add(new NodeBox(node, this.graph.QjaU(node)));
                nodes.fj57();
            }
            // With no move there is nothing to check, so the overlap pass is skipped; the limit
            // maps are still released below.
            if (shifted)
            {
                fqJR edges = this.graph.Cjbp();
                while (edges.vj5N())
                {
                    Edge edge = edges.SjnK;
                    // Each segment of every edge path becomes an EdgeSegmentBox tagged with its
                    // edge, so a move conflicts only with segments of other edges.
                    for (ohmq segments = this.graph.hja6(edge).ShpT(); segments.vj5N(); segments.fj57())
                    {
                        AA4F segment = segments.xYv3;
                        boxes.Add(new EdgeSegmentBox(edge, segment));
                    }
                    YlAN[] labels = (YlAN[])labelMap.Get(edge);
                    if (labels != null)
                    {
                        foreach (YlAN label in labels)
                        {
                            // Unmoved labels enter as fixed obstacles with a null Move, so any
                            // overlap with them counts as a plain conflict.
                            if (!movedLabels.Contains(label))
                                boxes.Add(new LabelBox(label, label.zj8T, null));
                        }
                    }
                    edges.fj57();
                }
                OverlapCollector collector = new OverlapCollector(this.grouping);
                // lAu0.MAu6 hands pairs of the collected boxes to collector.Ej2q, which sorts the
                // pairs involving a move into three lists.
                lAu0.MAu6(boxes, collector);
                // First pass: moves that hit another edge's segment, a node the grouping rejects,
                // or an unmoved label are reverted unconditionally.
                for (int index = 0; index < collector.ConflictingMoves.Count; ++index)
                    this.Undo((LabelMove)collector.ConflictingMoves[index]);
                // Second pass: of two moved labels that overlap, First is reverted, unless either
                // one was already undone, since undoing one move already separates them.
                for (int index = 0; index < collector.OverlappingMoves.Count; ++index)
                {
                    MovePair pair = (MovePair)collector.OverlappingMoves[index];
                    if (!pair.First.Undone && !pair.Second.Undone)
                        this.Undo(pair.First);
                }
                // Third pass, repeated while it changes anything: if a move's label overlaps
                // another move's pre-move box, that move is reverted once the other move is
                // undone, because the other label returns to that box. One undo can expose
                // another, which is why the pass repeats.
                bool undone;
                do
                {
                    undone = false;
                    for (int index = 0; index < collector.DependentMoves.Count; ++index)
                    {
                        MovePair pair = (MovePair)collector.DependentMoves[index];
                        if (pair.Second.Undone && !pair.First.Undone)
                        {
                            this.Undo(pair.First);
                            undone = true;
                        }
                    }
                }
                while (undone);
            }
            // The maps from graph.IjbT are handed back in the reverse order of their creation.
            this.graph.Djb6(bottomLimits);
            this.graph.Djb6(topLimits);
        }

        /// <summary>
        /// Moves the label back by the stored deltas and zeroes them. A move whose deltas are both
        /// zero is left untouched and is never marked Undone, so it never triggers the dependent
        /// pass.
        /// </summary>
        private void Undo(LabelMove move)
        {
            if (move.DeltaX != 0.0 || move.DeltaY != 0.0)
            {
                YlAN label = move.Label;
                label.Hje1(label.X - move.DeltaX, label.Y - move.DeltaY);
                move.DeltaX = 0.0;
                move.DeltaY = 0.0;
                move.Undone = true;
            }
        }

        /// <summary>
        /// Moves the candidate labels of each outgoing or incoming edge of node, as one group, onto
        /// that edge's crossing segment at the reference node, just past its top or bottom limit;
        /// returns true if at least one label moved.
        /// </summary>
        private bool ShiftLabelsAtNode(
          rAp6 node,
          bool outgoing,
          IDataProvider labelMap,
          oqwb movedLabels,
          NqCc topLimits,
          NqCc bottomLimits,
          qqOh boxes)
        {
            // Nothing is done when node.XApW() (outgoing) or node.YAp5() (incoming) is zero.
            if (outgoing ? node.XApW() == 0 : node.YAp5() == 0)
                return false;
            bool shifted = false;
            rAp6 referenceNode = this.layoutData.b(node);
            fqJR edges = outgoing ? node.BApE(null) : node.mApB(null);
            while (edges.vj5N())
            {
                Edge edge = edges.SjnK;
                YlAN[] labels = (YlAN[])labelMap.Get(edge);
                if (labels != null)
                {
                    fhpl[] points = this.graph.hja6(edge).Fhp9();
                    Lqf3 candidates = new Lqf3(labels.Length);
                    // Holds the single path segment that all candidates share; it stays -1 until
                    // the first candidate is located.
                    int segmentIndex = -1;
                    for (int index = 0; index < labels.Length; ++index)
                    {
                        YlAN label = labels[index];
                        if (!this.candidateLabels.Contains(label))
                            continue;
                        YlRY model = label.mj2H;
                        // The label model must allow the relevant end: KjfB or AjfM for outgoing
                        // edges, Sjfb or sjf7 for incoming ones; other labels stay where they are.
                        if (outgoing ? !(model.KjfB() || model.AjfM()) : !(model.Sjfb() || model.sjf7()))
                            continue;
                        int labelSegment = this.FindSegmentIndex(points, label);
                        // All or nothing per edge: if any candidate lies on no vertical segment,
                        // or on a different one than earlier candidates, the labels collected so
                        // far are dropped and the edge moves none.
                        if (labelSegment < 0 || (segmentIndex != -1 && labelSegment != segmentIndex))
                        {
                            candidates.Clear();
                            break;
                        }
                        segmentIndex = labelSegment;
                        candidates.Add(label);
                    }
                    if (candidates.Count != 0)
                    {
                        AA4F crossing = null;
                        int crossingIndex = -1;
                        // A straight two-point edge is its own crossing segment at index 0, and no
                        // box test is made.
                        if (points.Length == 2)
                        {
                            crossingIndex = 0;
                            crossing = new AA4F(points[0], points[1]);
                        }
                        else
                        {
                            // Otherwise the crossing is the first vertical segment that cuts the
                            // top or bottom side of the reference node's box. Outgoing edges keep
                            // the part from the hit point to the segment end; incoming edges keep
                            // the part from the segment start to the hit point.
                            eAYX box = this.graph.yj2l(referenceNode);
                            fhpl topLeft = new fhpl(box.X, box.Y);
                            fhpl topRight = new fhpl(box.X + box.Aj2A, box.Y);
                            fhpl bottomLeft = new fhpl(box.X, box.Y + box.Vj2V);
                            fhpl bottomRight = new fhpl(box.X + box.Aj2A, box.Y + box.Vj2V);
                            for (int index = 0; index < points.Length - 1; ++index)
                            {
                                fhpl start = points[index];
                                fhpl end = points[index + 1];
                                if (!IsVertical(start, end))
                                    continue;
                                fhpl intersection = IntersectHorizontal(topLeft, topRight, start, end);
                                if (intersection == null)
                                    intersection = IntersectHorizontal(bottomLeft, bottomRight, start, end);
                                if (intersection == null)
                                    continue;
                                crossingIndex = index;
                                crossing = outgoing ? new AA4F(intersection, end) : new AA4F(start, intersection);
                                break;
                            }
                        }
                        if (crossing != null)
                        {
                            // downward is the sign of crossing.Wjxg(); below it is compared with
                            // the vertical direction of the labels' own segment.
                            bool downward = crossing.Wjxg() > 0.0;
                            vAxE bounds = this.GetBounds(candidates);
                            bool onCrossingSegment = segmentIndex == crossingIndex;
                            // Labels already on the crossing segment always qualify. Labels
                            // elsewhere need a group height no larger than |crossing.Wjxg()| and a
                            // segment running the same vertical way, e.g. height 20 passes with
                            // Wjxg 30 but fails with 15.
                            if (onCrossingSegment || (bounds.Height <= Math.Abs(crossing.Wjxg()) && points[segmentIndex + 1].LhpO - points[segmentIndex].LhpO > 0.0 == downward))
                            {
                                // Labels off the crossing segment also shift sideways by the x gap
                                // between the crossing's start point mjxT and the start of their
                                // own segment.
                                double dx = onCrossingSegment ? 0.0 : crossing.mjxT.rhp3 - points[segmentIndex].rhp3;
                                // When downward and outgoing differ, the group's bottom is placed
                                // on the top limit; otherwise the group's top goes on the bottom
                                // limit. For example, top limit 94 with group bounds Y 50 and
                                // height 20 gives dy = 94 - 70 = 24. Every label shares dx and dy,
                                // so the group keeps its arrangement.
                                double dy = downward != outgoing
                                    ? topLimits.GetDouble(referenceNode) - (bounds.Y + bounds.Height)
                                    : bottomLimits.GetDouble(referenceNode) - bounds.Y;
                                for (int index = 0; index < candidates.Count; ++index)
                                {
                                    YlAN label = (YlAN)candidates[index];
                                    LabelMove move = new LabelMove(edge, label, node, dx, dy);
                                    // This box is built before the move, so it keeps the label's
                                    // pre-move box; the overlap pass checks other moves against it
                                    // to find dependencies.
                                    LabelBox original = new LabelBox(label, new nhmK(label.zj8T), move);
                                    label.Hje1(label.X + dx, label.Y + dy);
                                    // A label that no longer matches the crossing segment after
                                    // moving is put back and not recorded.
                                    if (this.FindSegmentIndex(points, label) != crossingIndex)
                                    {
                                        label.Hje1(label.X - dx, label.Y - dy);
                                        continue;
                                    }
                                    movedLabels.Add(label);
                                    boxes.Add(move);
                                    boxes.Add(original);
                                    shifted = true;
                                }
                            }
                        }
                    }
                }
                edges.fj57();
            }
            return shifted;
        }

        /// <summary>
        /// The segment start's x must lie within the line's x range and the line's y within the
        /// segment's y range. The hit is at the segment start's x and the line's y; otherwise the
        /// result is null. Callers pass only segments that pass IsVertical, so the start x stands
        /// for the whole segment.
        /// </summary>
        private static fhpl IntersectHorizontal(fhpl lineStart, fhpl lineEnd, fhpl segmentStart, fhpl segmentEnd)
        {
            return segmentStart.X >= Math.Min(lineStart.rhp3, lineEnd.rhp3) && segmentStart.X <= Math.Max(lineStart.rhp3, lineEnd.rhp3) && (lineStart.Y >= Math.Min(segmentStart.LhpO, segmentEnd.LhpO) && lineStart.Y <= Math.Max(segmentStart.LhpO, segmentEnd.LhpO)) ? new fhpl(segmentStart.rhp3, lineStart.LhpO) : null;
        }

        private static bool IsVertical(fhpl start, fhpl end)
        {
            // Tolerance is under 0.99 in x: (10,0) to (10.5,40) counts as vertical, but (10,0) to
            // (11,40) does not.
            return Math.Abs(start.X - end.X) < 0.99;
        }

        /// <summary>
        /// Returns the index of the first vertical path segment the label is attached to, or -1. A
        /// label is attached when it touches the segment, for models where Ljfx holds. It is also
        /// attached when it overlaps the segment's y range and its distance to the line is within
        /// 0.01 of the model offset ejf0; e.g. offset 5 accepts distances from 4.99 to 5.01.
        /// </summary>
        private int FindSegmentIndex(fhpl[] points, YlAN label)
        {
            nhmK box = label.zj8T;
            vAxE bounds = box.Oje4;
            YlRY model = label.mj2H;
            for (int index = 0; index < points.Length - 1; ++index)
            {
                fhpl start = points[index];
                fhpl end = points[index + 1];
                if (!IsVertical(start, end))
                    continue;
                double distance = this.GetDistance(box, start, end);
                // An exact touch at box.NYl1 returns early, before the y-overlap test.
                if (distance == 0.0 && model.Ljfx() && IntersectsPoint(start, end, box.NYl1))
                    return index;
                double minY = Math.Min(start.LhpO, end.LhpO);
                double maxY = Math.Max(start.LhpO, end.LhpO);
                // If the box starts above minY, its bottom must reach minY; otherwise maxY must
                // lie below the box top.
                bool overlapsVertically = bounds.Y < minY ? bounds.Y + bounds.Height >= minY : maxY > bounds.Y;
                if (!overlapsVertically)
                    continue;
                if (model.Ljfx() && distance < 0.01)
                    return index;
                double offset = model.ejf0();
                // A negative offset is matched by a distance near zero instead of by the offset.
                if (offset < 0.0 && Math.Abs(distance) < 0.01)
                    return index;
                if (Math.Abs(distance - offset) < 0.01)
                    return index;
            }
            return -1;
        }

        private static bool IntersectsPoint(fhpl start, fhpl end, fhpl point)
        {
            // Passes a 0.02 by 0.02 square, extending from the point toward larger x and y,
            // together with the segment ends to AA4F.DA4B.
            return AA4F.DA4B(point.rhp3, point.LhpO, point.rhp3 + 0.02, point.LhpO + 0.02, start.rhp3, start.LhpO, end.rhp3, end.LhpO);
        }

        /// <summary>
        /// The result is zero when nhmK.Shm8 reports the box touching the segment. Otherwise it is
        /// the smallest distance from the box's four corners to the infinite line through start and
        /// end, which is why FindSegmentIndex also tests y overlap.
        /// </summary>
        private double GetDistance(nhmK box, fhpl start, fhpl end)
        {
            if (nhmK.Shm8(box, start, end, 0.0))
                return 0.0;
            double width = box.Aj2A;
            double height = box.Vj2V;
            double upX = box.BYvb();
            double upY = box.lYvM();
            double anchorX = box.qYv6();
            double anchorY = box.QYvB();
            // Corners are built from the anchor, the up vector scaled by height, and (-upY, upX)
            // scaled by width. For example, anchor (0,10), up (0,-1), width 30 and height 10 give
            // (0,0), (30,0) and (30,10).
            double upperLeftX = anchorX + upX * height;
            double upperLeftY = anchorY + upY * height;
            double upperRightX = anchorX + upX * height - upY * width;
            double upperRightY = anchorY + upY * height + upX * width;
            double lowerRightX = anchorX - upY * width;
            double lowerRightY = anchorY + upX * width;
            return Math.Min(Math.Min(Math.Min(this.GetDistanceToLine(start, end, anchorX, anchorY), this.GetDistanceToLine(start, end, upperLeftX, upperLeftY)), this.GetDistanceToLine(start, end, upperRightX, upperRightY)), this.GetDistanceToLine(start, end, lowerRightX, lowerRightY));
        }

        /// <summary>
        /// Perpendicular distance to the infinite line, found as the squared offset length minus
        /// its squared projection. For line (0,0)-(0,10) and point (3,4) this gives 25 - 16 = 9, so
        /// the distance is 3. The clamp guards against rounding pushing the value below zero.
        /// </summary>
        private double GetDistanceToLine(fhpl start, fhpl end, double x, double y)
        {
            double dx = end.rhp3 - start.rhp3;
            double dy = end.LhpO - start.LhpO;
            double px = x - start.rhp3;
            double py = y - start.LhpO;
            double dot = px * dx + py * dy;
            // A zero-length segment makes this 0/0, which is NaN; NaN fails every comparison in
            // FindSegmentIndex, so such a segment never matches.
            double projectionSquared = dot * dot / (dx * dx + dy * dy);
            double distanceSquared = px * px + py * py - projectionSquared;
            if (distanceSquared < 0.0)
                distanceSquared = 0.0;
            return Math.Sqrt(distanceSquared);
        }

        /// <summary>
        /// Union of the labels' bounding rectangles; it is called only with a non-empty candidate
        /// list, since an empty one would leave the MaxValue and MinValue seeds in place.
        /// </summary>
        private vAxE GetBounds(Lqf3 labels)
        {
            double minY = double.MaxValue;
            double maxY = double.MinValue;
            double minX = double.MaxValue;
            double maxX = double.MinValue;
            for (int index = 0; index < labels.Count; ++index)
            {
                YlAN label = (YlAN)labels[index];
                vAxE bounds = label.zj8T.Oje4;
                minY = Math.Min(minY, bounds.Y);
                maxY = Math.Max(maxY, bounds.Y + bounds.Height);
                minX = Math.Min(minX, bounds.X);
                maxX = Math.Max(maxX, bounds.X + bounds.Width);
            }
            return new vAxE(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Label entry for the overlap pass: Box is the box given at construction, and Move is the
        /// move that produced it, or null for a label that was not moved.
        /// </summary>
        private sealed class LabelBox : pAuO
        {
            internal readonly YlAN Label;
            internal readonly nhmK Box;
            internal readonly LabelShifter.LabelMove Move;

            internal LabelBox(YlAN label, nhmK box, LabelShifter.LabelMove move)
            {
                this.Label = label;
                this.Box = box;
                this.Move = move;
            }

            public vAxE sjev()
            {
                return this.Box.Oje4;
            }
        }

        /// <summary>
        /// Sorts each reported pair that involves at least one LabelMove into conflicts, overlaps
        /// of two moves, or dependencies; pairs of two non-move boxes are ignored.
        /// </summary>
        private sealed class OverlapCollector : lAu0.wAuB
        {
            private readonly wqYi grouping;
            internal readonly Lqf3 ConflictingMoves;
            internal readonly Lqf3 DependentMoves;
            internal readonly Lqf3 OverlappingMoves;

            internal OverlapCollector(wqYi grouping)
            {
                this.grouping = grouping;
                this.ConflictingMoves = new Lqf3(20);
                this.DependentMoves = new Lqf3(20);
                this.OverlappingMoves = new Lqf3(20);
            }

            public void Ej2q(object first, object second)
            {
                bool firstIsMove = first is LabelShifter.LabelMove;
                bool secondIsMove = second is LabelShifter.LabelMove;
                if (!(firstIsMove | secondIsMove))
                    return;
                if (firstIsMove & secondIsMove)
                {
                    // Two moves are recorded only when nhmK.shmt reports their label boxes
                    // intersecting.
                    if (!nhmK.shmt(((LabelShifter.LabelMove)first).Label.zj8T, ((LabelShifter.LabelMove)second).Label.zj8T, 0.0))
                        return;
                    this.OverlappingMoves.Add(new LabelShifter.MovePair((LabelShifter.LabelMove)first, (LabelShifter.LabelMove)second));
                }
                else
                {
                    LabelShifter.LabelMove move;
                    object other;
                    if (firstIsMove)
                    {
                        move = (LabelShifter.LabelMove)first;
                        other = second;
                    }
                    else
                    {
                        other = first;
                        move = (LabelShifter.LabelMove)second;
                    }
                    if (other is LabelShifter.EdgeSegmentBox)
                    {
                        LabelShifter.EdgeSegmentBox segmentBox = (LabelShifter.EdgeSegmentBox)other;
                        // A move that touches segments of its own edge is allowed.
                        if (segmentBox.OwnerEdge != move.OwnerEdge)
                            this.ConflictingMoves.Add(move);
                    }
                    else if (other is LabelShifter.NodeBox)
                    {
                        rAp6 node = ((LabelShifter.NodeBox)other).Node;
                        // Against a node, the move is kept only when both grouping.a(move.Node,
                        // node) and grouping.f(node) hold.
                        if (!this.grouping.a(move.Node, node))
                            this.ConflictingMoves.Add(move);
                        else if (!this.grouping.f(node))
                            this.ConflictingMoves.Add(move);
                    }
                    else
                    {
                        if (!(other is LabelShifter.LabelBox))
                            return;
                        LabelShifter.LabelBox labelBox = (LabelShifter.LabelBox)other;
                        // A move paired with its own pre-move box is ignored.
                        if (labelBox.Label == move.Label)
                            return;
                        if (!nhmK.shmt(move.Label.zj8T, labelBox.Box, 0.0))
                            return;
                        // Overlap with another move's pre-move box holds only while that move
                        // stays in place; overlap with an unmoved label's box is a plain conflict.
                        if (labelBox.Move != null)
                            this.DependentMoves.Add(new LabelShifter.MovePair(move, labelBox.Move));
                        else
                            this.ConflictingMoves.Add(move);
                    }
                }
            }
        }

        /// <summary>
        /// In DependentMoves, First has to be undone once Second is undone; in OverlappingMoves,
        /// First is the one reverted.
        /// </summary>
        private sealed class MovePair
        {
            internal readonly LabelShifter.LabelMove First;
            internal readonly LabelShifter.LabelMove Second;

            internal MovePair(LabelShifter.LabelMove first, LabelShifter.LabelMove second)
            {
                this.First = first;
                this.Second = second;
            }
        }

        /// <summary>
        /// Its bounds follow the label's current box, so they show the label after the move. Undo
        /// subtracts DeltaX and DeltaY, and only Undo sets Undone.
        /// </summary>
        private sealed class LabelMove : pAuO
        {
            internal readonly Edge OwnerEdge;
            internal readonly YlAN Label;
            internal readonly rAp6 Node;
            internal double DeltaX;
            internal double DeltaY;
            internal bool Undone;

            internal LabelMove(Edge ownerEdge, YlAN label, rAp6 node, double deltaX, double deltaY)
            {
                this.OwnerEdge = ownerEdge;
                this.Label = label;
                this.Node = node;
                this.DeltaX = deltaX;
                this.DeltaY = deltaY;
            }

            public vAxE sjev()
            {
                return this.Label.zj8T.Oje4;
            }
        }

        private sealed class EdgeSegmentBox : pAuO
        {
            /// <summary>
            /// These are the bounds of the segment passed to the constructor.
            /// </summary>
            private readonly vAxE bounds;
            internal readonly Edge OwnerEdge;

            internal EdgeSegmentBox(Edge ownerEdge, AA4F segment)
            {
                this.OwnerEdge = ownerEdge;
                this.bounds = segment.Oje4;
            }

            public vAxE sjev()
            {
                return this.bounds;
            }
        }

        private sealed class NodeBox : pAuO
        {
            internal readonly rAp6 Node;
            private readonly vAxE bounds;

            internal NodeBox(rAp6 node, vAxE bounds)
            {
                this.Node = node;
                this.bounds = bounds;
            }

            public vAxE sjev()
            {
                return this.bounds;
            }
        }
    }
}
