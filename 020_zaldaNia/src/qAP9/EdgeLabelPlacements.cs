/*
 * Works out, for one base edge, on which side its labels may lie at each of four rotation indices,
 * and uses that to count label placements of another edge against it. The constructor reads the
 * rotation index at each end of the base edge. It stores a fixed side for every rotation strictly
 * between those two indices. For the two end indices it stores boundary pairs built from the base
 * edge's segments and the HYAt extent. DetermineLabelPlacements looks up a fixed side for each end
 * of the given edge, asks GetSide where none was stored, and turns the two sides into a
 * LabelIntersections position. LabelIntersections and LabelAlignedBoundingBox carry open
 * candidates from one call to the next.
 */
using System;

namespace qAP9 {
    /// <summary>
    /// Determines on which side of an edge its labels may be placed, depending on the
    /// orientations at both ends of the edge.
    /// </summary>
    internal class EdgeLabelPlacements {

        /// <summary>
        /// Fills the tables in the constructor, and its Wjg7 and Item are also read on every
        /// DetermineLabelPlacements call.
        /// </summary>
        private ulb3 baseEdge;
        /// <summary>
        /// Set when either end orientation is null, or when equal end rotations have coinciding
        /// boundaries; DetermineLabelPlacements then answers position 0 at once.
        /// </summary>
        private bool invalid;

        // Side of the labels for each of the four rotations, or null where the side has to be
        // computed from the boundaries.
        private object[] sideByRotation;
        // First boundary for each of the four rotations
        private vliw[] firstBoundaries;
        /// <summary>
        /// True when equal end rotations were merged and the merged span went into firstBoundaries,
        /// so GetSide tests the first boundary as the merged one.
        /// </summary>
        internal bool mergedIntoFirst;
        // Second boundary for each of the four rotations
        private vliw[] secondBoundaries;
        /// <summary>
        /// Mirror of mergedIntoFirst for secondBoundaries; at most one of the two flags is set, and
        /// neither when the end rotations differ.
        /// </summary>
        internal bool mergedIntoSecond;

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="edge">the edge whose end orientations define the placements</param>
        public EdgeLabelPlacements(ulb3 edge)
        {
            // Four slots, one per rotation index; the wrap-around loops below index them modulo 4.
            sideByRotation = new object[4];
            firstBoundaries = new vliw[4];
            secondBoundaries = new vliw[4];

            baseEdge = edge;

            hqSe sourceOrientation = edge.VYAw();
            hqSe targetOrientation = edge.WYqC();

            // Without both orientations no side can be derived, so the tables stay empty.
            if (sourceOrientation == null || targetOrientation == null) {
                invalid = true;
                return;
            }

            int firstSide = sourceOrientation.xqS2();
            int secondSide = targetOrientation.HqSk.xqS2();
            // Equal indices leave a single open slot, into which both end segments are merged
            // below; otherwise each end gets its own slot.
            if (firstSide == secondSide) {
                vliw g = baseEdge.PYA8().wYlE;
                vliw h = baseEdge.vYqJ().wYlE;

                // The tolerance is 1e-6 unless either lj5o is smaller, e.g. lj5o values 0.5 and
                // 1e-8 give 1e-8.
                if (g.vjxN(h, Math.Min(1e-6d, Math.Min(g.lj5o, h.lj5o)))) {
                    // both boundaries coincide, so the sides cannot be told apart
                    invalid = true;
                    return;
                }
                bool p;
                // p compares g and h by fYlu() for the orientations Right and cqSx, and by BYlO()
                // for any other; true selects LeftSide and puts the merged span into the first
                // boundaries.
                if (ReferenceEquals(sourceOrientation, hqSe.Right) || ReferenceEquals(sourceOrientation, hqSe.cqSx)) {
                    p = g.fYlu() < h.fYlu();
                } else {
                    p = g.BYlO() > h.BYlO();
                }

                object q = p ? LeftSide : RightSide;

                // Every rotation except firstSide gets the fixed side q, so GetSide is consulted
                // only for firstSide.
                for (int s = 0; s < 4; s++) {
                    if (s == firstSide) {
                        // m runs from the smaller BYlO() to the larger fYlu() of both segments,
                        // and n comes from vliw.xliy of the same two.
                        vliw m = new vliw(Math.Min(g.BYlO(), h.BYlO()), Math.Max(g.fYlu(), h.fYlu()));
                        vliw n = vliw.xliy(g, h);
                        if (p) {
                            mergedIntoFirst = true;
                            firstBoundaries[s] = m;
                            secondBoundaries[s] = n;
                        } else {
                            mergedIntoSecond = true;
                            secondBoundaries[s] = m;
                            firstBoundaries[s] = n;
                        }
                    } else {
                        sideByRotation[s] = q;
                    }
                }
                return;
            }

            // Rotations strictly after firstSide up to secondSide, wrapping past 3, become
            // LeftSide, and the second loop makes those after secondSide up to firstSide
            // RightSide. Example: firstSide 0 and secondSide 2 set slot 1 Left and slot 3 Right;
            // firstSide 3 and secondSide 0 set slots 1 and 2 Right. Only the two end slots stay
            // null.
            int end = secondSide < firstSide ? secondSide + 4 : secondSide;
            for (int t = firstSide + 1; t < end; t++) {
                sideByRotation[t % 4] = LeftSide;
            }
            end = firstSide < secondSide ? firstSide + 4 : firstSide;
            for (int t = secondSide + 1; t < end; t++) {
                sideByRotation[t % 4] = RightSide;
            }

            // Each end's slot splits o's extent at that end's segment. For firstSide 0, the first
            // boundary runs from o.X to PYA8().BYlO() and the second from PYA8().fYlu() to o.X +
            // o.Width. Rotations 2 and 3 swap the halves, and 1 and 3 use Y and Height.
            vAxE o = baseEdge.HYAt.hj80();
            switch (firstSide) {
            case 0:
                firstBoundaries[firstSide] = new vliw(o.X, baseEdge.PYA8().BYlO());
                secondBoundaries[firstSide] = new vliw(baseEdge.PYA8().fYlu(), o.X + o.Width);
                break;
            case 1:
                firstBoundaries[firstSide] = new vliw(o.Y, baseEdge.PYA8().BYlO());
                secondBoundaries[firstSide] = new vliw(baseEdge.PYA8().fYlu(), o.Y + o.Height);
                break;
            case 2:
                firstBoundaries[firstSide] = new vliw(baseEdge.PYA8().fYlu(), o.X + o.Width);
                secondBoundaries[firstSide] = new vliw(o.X, baseEdge.PYA8().BYlO());
                break;
            case 3:
                firstBoundaries[firstSide] = new vliw(baseEdge.PYA8().fYlu(), o.Y + o.Height);
                secondBoundaries[firstSide] = new vliw(o.Y, baseEdge.PYA8().BYlO());
                break;
            default:
                firstBoundaries[firstSide] = null;
                secondBoundaries[firstSide] = null;
                break;
            }
            // The target end uses vYqJ() and gives the halves the opposite roles to the source end
            // with the same index, so for index 0 the half starting at o.X goes to
            // secondBoundaries.
            switch (secondSide) {
            case 0:
                secondBoundaries[secondSide] = new vliw(o.X, baseEdge.vYqJ().BYlO());
                firstBoundaries[secondSide] = new vliw(baseEdge.vYqJ().fYlu(), o.X + o.Width);
                break;
            case 1:
                secondBoundaries[secondSide] = new vliw(o.Y, baseEdge.vYqJ().BYlO());
                firstBoundaries[secondSide] = new vliw(baseEdge.vYqJ().fYlu(), o.Y + o.Height);
                break;
            case 2:
                secondBoundaries[secondSide] = new vliw(baseEdge.vYqJ().fYlu(), o.X + o.Width);
                firstBoundaries[secondSide] = new vliw(o.X, baseEdge.vYqJ().BYlO());
                break;
            case 3:
                secondBoundaries[secondSide] = new vliw(baseEdge.vYqJ().fYlu(), o.Y + o.Height);
                firstBoundaries[secondSide] = new vliw(o.Y, baseEdge.vYqJ().BYlO());
                break;
            default:
                firstBoundaries[secondSide] = null;
                secondBoundaries[secondSide] = null;
                break;
            }
        }

        /// <summary>
        /// Source orientations map straight to xqS2(), while target orientations are turned by two,
        /// e.g. xqS2() 3 gives (3+2)%4 = 1.
        /// </summary>
        private int GetRotation(hqSe orientation, bool atSource) {
            if (atSource) {
                return orientation.xqS2();
            } else {
                return ((orientation.xqS2() + 2)%4);
            }
        }

        // Label placement markers used for source and target placement
        private static readonly object LeftSide = "LEFT_SIDE";
        private static readonly object RightSide = "RIGHT_SIDE";
        private static readonly object BothSides = "BOTH_SIDES";

        /// <summary>
        /// A label candidate with its placements, its side of orientation and its position.
        /// </summary>
        internal class LabelAlignedBoundingBox
        {
            /// <summary>
            /// IntersectWith lowers this count in place when part of it is settled against a
            /// candidate on the other side.
            /// </summary>
            private int boundingBoxPosition;

            internal readonly object PlacementSourceOrOnEdge;
            internal readonly object PlacementTargetOrParallel;
            /// <summary>
            /// Must be non-null wherever Equals is called on it, in DiffersSideOfOrientation and in
            /// DetermineLabelPlacements.
            /// </summary>
            internal object SideOfOrientation;

            internal LabelAlignedBoundingBox(object placementSourceOrOnEdge, object placementTargetOrParallel, object sideOfOrientation, int position) {
                PlacementSourceOrOnEdge = placementSourceOrOnEdge;
                PlacementTargetOrParallel = placementTargetOrParallel;
                SideOfOrientation = sideOfOrientation;
                boundingBoxPosition = position;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual object GetLabelPlacementTargetOrParallel() {
                return PlacementTargetOrParallel;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual object GetLabelPlacementSourceOrOnEdge() {
                return PlacementSourceOrOnEdge;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual int GetBoundingBoxPosition() {
                return boundingBoxPosition;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual void SetBoundingBoxPosition(int position) {
                boundingBoxPosition = position;
            }

            public virtual bool DiffersSideOfOrientation(LabelAlignedBoundingBox other) {
                // Sides are compared by value, and this box's side must not be null.
                return !SideOfOrientation.Equals(other.SideOfOrientation);
            }
        }

        /// <summary>
        /// A position together with the label candidates that are still open for intersection.
        /// </summary>
        internal class LabelIntersections
        {
            /// <summary>
            /// IntersectWith adds to this the part settled between opposing candidates.
            /// </summary>
            private int position;
            /// <summary>
            /// Holds at most one open candidate, or null when none is open.
            /// </summary>
            private LabelAlignedBoundingBox intersectingCandidates;

            public LabelIntersections(int position) : this(position, null) {
            }

            public LabelIntersections(int position, LabelAlignedBoundingBox candidates) {
                this.position = position;
                intersectingCandidates = candidates;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual int GetPosition() {
                return position;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual LabelAlignedBoundingBox GetIntersectingCandidates() {
                return intersectingCandidates;
            }

            public virtual bool HasIntersectingCandidates() {
                return intersectingCandidates != null;
            }

            /// <summary>
            /// An empty holder adopts other, even a null one. Otherwise only a candidate on the
            /// opposite side settles anything: the smaller position is added and the larger keeps
            /// the rest. Example: own 3 and theirs 1 add 1 and leave own at 2; own 1 and theirs 3
            /// add 1 and keep other's copy with 2; equal values leave nothing open.
            /// </summary>
            public virtual void IntersectWith(LabelAlignedBoundingBox other) {
                if (intersectingCandidates == null) {
                    intersectingCandidates = other;
                    return;
                }
                if (other != null && intersectingCandidates.DiffersSideOfOrientation(other)) {
                    int own = intersectingCandidates.GetBoundingBoxPosition();
                    int theirs = other.GetBoundingBoxPosition();
                    int s = Math.Min(own, theirs);
                    position += s;
                    if (theirs > s) {
                        // The remainder on other's side goes into a new box so other is not
                        // changed, while the own case below changes the held box in place.
                        intersectingCandidates = new LabelAlignedBoundingBox(other.PlacementSourceOrOnEdge, other.PlacementTargetOrParallel, other.SideOfOrientation, theirs - s);
                    } else if (own > s) {
                        intersectingCandidates.SetBoundingBoxPosition(own - s);
                    } else {
                        intersectingCandidates = null;
                    }
                }
            }
        }

        /// <summary>
        /// Determines the label placements for the given edge and intersects them with the
        /// given candidates.
        /// </summary>
        /// <param name="edge"> the edge whose labels are placed </param>
        /// <param name="candidates"> the previous label candidates, may be null </param>
        /// <param name="sourceBounds"> the bounds at the source end </param>
        /// <param name="targetBounds"> the bounds at the target end </param>
        /// <returns> the resulting label intersections </returns>
        public virtual LabelIntersections DetermineLabelPlacements(ulb3 edge, LabelAlignedBoundingBox candidates,
            vliw sourceBounds, vliw targetBounds) {
            // Invalid tables give no placement, and any candidates are dropped.
            if (invalid)
                return new LabelIntersections(0);

            if (edge.VYAw() == null || edge.WYqC() == null) {
                return new LabelIntersections(0);
            }
            vliw b = null;
            // A null sideByRotation slot for c or e is one of the base edge's two end rotations,
            // whose boundaries the constructor filled for GetSide.
            int c = GetRotation(edge.VYAw(), true);

            object d;
            if (sideByRotation[c] != null) {
                d = sideByRotation[c];
            } else {
                vliw g;
                // For Generic edges one vliw.YliZ of both bounds serves both ends; it is kept in b
                // so the target end reuses it.
                if (edge.Wjg7 == Olie.Generic)
                    g = b = vliw.YliZ(sourceBounds, targetBounds);
                else
                    g = sourceBounds;
                d = GetSide(c, g);
            }

            int e = GetRotation(edge.WYqC(), false);

            object f;
            if (sideByRotation[e] != null) {
                f = sideByRotation[e];
            } else {
                vliw h;
                if (edge.Wjg7 == Olie.Generic)
                    h = b != null ? b : vliw.YliZ(sourceBounds, targetBounds);
                else
                    h = targetBounds;
                f = GetSide(e, h);
            }

            // A null side means the bounds met neither boundary at that end.
            if (d == null || f == null) {
                return new LabelIntersections(0);
            }
            // With both ends free, the given candidates pass through unchanged.
            if (d == BothSides && f == BothSides) {
                return new LabelIntersections(0, candidates);
            }
            if (d == BothSides || f == BothSides) {
                // The side of the fixed end becomes a new candidate of position 1 and is settled
                // against the given candidates. Example: opposing candidates with position 2 yield
                // position 1, leaving a copy of them open with 1.
                object side = d != BothSides ? d : f;
                LabelIntersections result = new LabelIntersections(0, new LabelAlignedBoundingBox(edge.Item, baseEdge.Item, side, 1));
                result.IntersectWith(candidates);
                return result;
            }

            // k takes over the open count of candidates on a side other than d; otherwise it is 0,
            // and candidates are not carried further.
            int k = (candidates != null && !candidates.SideOfOrientation.Equals(d)) ? candidates.GetBoundingBoxPosition() : 0;

            // Ends on different sides add one placement, e.g. k 2 gives position 3.
            if (d != f) {
                return new LabelIntersections(1 + k);
            }
            // Two extra placements are possible only if both edges are Parallel and both sides
            // came from the fixed table.
            if (baseEdge.Wjg7 != Olie.Parallel || edge.Wjg7 != Olie.Parallel
                || sideByRotation[c] == null || sideByRotation[e] == null) {
                return new LabelIntersections(k);
            }

            double l;
            double m;
            int n;
            int o;
            // For a Horizontal source orientation, l is read from targetBounds and m from
            // sourceBounds, o comes from the source's HqSk and n from the target. Otherwise the
            // bounds trade places, and so do n and o.
            if (edge.VYAw().Horizontal) {
                l = targetBounds.CYlU(edge.PYA8().NjDB);
                m = sourceBounds.CYlU(edge.vYqJ().NjDB);
                o = edge.VYAw().HqSk.xqS2();
                n = edge.WYqC().xqS2();
            } else {
                l = sourceBounds.CYlU(edge.vYqJ().NjDB);
                m = targetBounds.CYlU(edge.PYA8().NjDB);
                n = edge.VYAw().HqSk.xqS2();
                o = edge.WYqC().xqS2();
            }

            // LeftSide tests firstBoundaries and RightSide tests secondBoundaries; two placements
            // are added only if SjbO holds for neither.
            if (d == LeftSide && !firstBoundaries[o].SjbO(m) && !firstBoundaries[n].SjbO(l)) {
                return new LabelIntersections(k + 2);
            }
            if (d == RightSide && !secondBoundaries[o].SjbO(m) && !secondBoundaries[n].SjbO(l)) {
                return new LabelIntersections(k + 2);
            }
            return new LabelIntersections(k);
        }

        /// <summary>
        /// For the given rotation and line this method returns LEFT_SIDE, RIGHT_SIDE, BOTH_SIDES
        /// or null if the line meets none of the boundaries.
        /// </summary>
        /// <param name="rotation"> index of the rotation (in [0,4)) </param>
        /// <param name="line"> the line to test </param>
        private object GetSide(int rotation, vliw line) {
            double b;
            // A line whose lj5o is at most 1e-6 is tested with tolerance 0.
            if (line.lj5o > 1e-6d) {
                b = 1e-6d;
            } else {
                b = 0d;
            }

            // A hit on the merged span gives RightSide if line.jYl9 holds against it, else
            // BothSides. A miss gives BothSides if the xliy part is hit, else LeftSide.
            if (mergedIntoFirst) {
                vliw c = secondBoundaries[rotation];
                vliw d = firstBoundaries[rotation];
                bool secondHit = c.vjxN(line, b);

                if (d.vjxN(line, b)) {
                    if (line.jYl9(d, 1e-6d)) {
                        return RightSide;
                    } else {
                        return BothSides;
                    }
                } else {
                    return secondHit ? BothSides : LeftSide;
                }

            } else if (mergedIntoSecond) {
                // Mirror case with the merged span in secondBoundaries: a hit gives LeftSide when
                // jYl9 holds, else BothSides, and a miss gives BothSides or RightSide depending on
                // the first boundary.
                vliw e = secondBoundaries[rotation];
                bool f = firstBoundaries[rotation].vjxN(line, b);

                if (e.vjxN(line, b)) {
                    if (line.jYl9(e, 1e-6d)) {
                        return LeftSide;
                    } else {
                        return BothSides;
                    }
                } else {
                    return f ? BothSides : RightSide;
                }
            } else {
                // Neither hit yields null, which DetermineLabelPlacements turns into position 0.
                bool g = firstBoundaries[rotation].vjxN(line, b);
                bool h = secondBoundaries[rotation].vjxN(line, b);

                if (h && g) {
                    return BothSides;
                } else {
                    return h ? RightSide : g ? LeftSide : null;
                }
            }
        }
    }
}
