/*
 * Scores label candidates by blending weighted terms into one value, normalised by the sum of the
 * weights, and can mix in a second model's value. The constructor finds the largest candidate
 * area, numbers every candidate across the groups, sizes one slot per candidate in each score
 * array, and then fills the distance and placement scores. The Add methods are called afterwards
 * to accumulate overlap totals into those slots. PjEX turns those totals into free shares and
 * combines them, so it only reflects overlaps added before it is called.
 */
namespace qAP9
{
    using System;
    using System.Collections.Generic;

    internal class LabelCandidateProfitModel : aV4M
    {
        /// <summary>
        /// Clamps the share given to the inner model into [0, 1], so 1.5 is stored as 1 and -0.2 as
        /// 0.
        /// </summary>
        public virtual double InnerModelRatio
        {
            get
            {
                return this.innerModelRatio;
            }

            set
            {
                if (value < 0)
                {
                    this.innerModelRatio = 0;
                }
                else if (value > 1)
                {
                    this.innerModelRatio = 1;
                }
                else
                {
                    this.innerModelRatio = value;
                }
            }
        }

        private readonly XqXT distanceProvider;

        /// <summary>
        /// Maps each candidate to its slot in every per-candidate array below; filled once by
        /// IndexCandidates.
        /// </summary>
        private IDictionary<object, object> candidateIndices;

        /// <summary>
        /// Maps each candidate to the group it was read from, which PjEX uses for the
        /// candidate-count term.
        /// </summary>
        private IDictionary<object, object> candidateGroups;

        /// <summary>
        /// Each overlap array holds a running total per candidate; PjEX scores 1 minus the total,
        /// or 0 once the total passes 1.
        /// </summary>
        private double[] nodeOverlaps;

        private double[] nodeHaloOverlaps;

        private double[] edgeOverlaps;

        private double[] labelOverlaps;

        private double[] segmentOverlaps;

        private double[] boxOverlaps;

        private double[] preferredAreaOverlaps;

        /// <summary>
        /// Default weights; with VjD7 and KjDd both 1 they add up to 17.5, the divisor in PjEX.
        /// </summary>
        private double nodeOverlapWeight = 3;

        private double nodeHaloOverlapWeight = 3;

        private double edgeOverlapWeight = 1.5;

        private double labelOverlapWeight = 1;

        private double segmentOverlapWeight = 1;

        private double boxOverlapWeight = 1;

        private double preferredAreaWeight = 1;

        private double sizeWeight = 1;

        private double candidateCountWeight = 2;

        private double placementWeight = 1;

        private double distanceWeight = 1;

        private double profitWeight = 1;

        private double innerModelRatio = 0.1;

        /// <summary>
        /// Largest Vj2V times Aj2A product over all candidates; PjEX divides each candidate's area
        /// by it to get the size term.
        /// </summary>
        private double maxCandidateArea;

        private double[] distanceScores;

        private double[] placementScores;

        private aV4M innerProfitModel;

        public LabelCandidateProfitModel(hVSi[] groups, LqyC graph, XqXT distances)
        {
            this.distanceProvider = distances;
            this.candidateIndices = new Bqwq();
            this.candidateGroups = new Bqwq();
            // The area and the indices must be known before the arrays are sized, because the
            // count returned by IndexCandidates is the array length.
            this.maxCandidateArea = this.GetMaxCandidateArea(groups);
            int count = this.IndexCandidates(groups);
            this.nodeOverlaps = new double[count];
            this.nodeHaloOverlaps = new double[count];
            this.edgeOverlaps = new double[count];
            this.labelOverlaps = new double[count];
            this.distanceScores = new double[count];
            this.segmentOverlaps = new double[count];
            this.boxOverlaps = new double[count];
            this.preferredAreaOverlaps = new double[count];
            this.placementScores = new double[count];
            // Runs last because it writes distance and placement scores into slots that only exist
            // once the arrays above are allocated.
            this.InitializeScores(groups, graph);
        }

        public virtual double NodeOverlapWeight
        {
            get
            {
                return this.nodeOverlapWeight;
            }

            set
            {
                this.nodeOverlapWeight = value;
            }
        }

        public virtual double DistanceWeight
        {
            get
            {
                return this.distanceWeight;
            }

            set
            {
                this.distanceWeight = value;
            }
        }

        public virtual double EdgeOverlapWeight
        {
            get
            {
                return this.edgeOverlapWeight;
            }

            set
            {
                this.edgeOverlapWeight = value;
            }
        }

        public virtual double SizeWeight
        {
            get
            {
                return this.sizeWeight;
            }

            set
            {
                this.sizeWeight = value;
            }
        }

        public virtual double CandidateCountWeight
        {
            get
            {
                return this.candidateCountWeight;
            }

            set
            {
                this.candidateCountWeight = value;
            }
        }

        public virtual double PlacementWeight
        {
            get
            {
                return this.placementWeight;
            }

            set
            {
                this.placementWeight = value;
            }
        }

        public virtual double ProfitWeight
        {
            get
            {
                return this.profitWeight;
            }

            set
            {
                this.profitWeight = value;
            }
        }

        public virtual double NodeHaloOverlapWeight
        {
            get
            {
                return this.nodeHaloOverlapWeight;
            }

            set
            {
                this.nodeHaloOverlapWeight = value;
            }
        }

        public virtual double LabelOverlapWeight
        {
            get
            {
                return this.labelOverlapWeight;
            }

            set
            {
                this.labelOverlapWeight = value;
            }
        }

        public virtual double SegmentOverlapWeight
        {
            get
            {
                return this.segmentOverlapWeight;
            }

            set
            {
                this.segmentOverlapWeight = value;
            }
        }

        public virtual double BoxOverlapWeight
        {
            get
            {
                return this.boxOverlapWeight;
            }

            set
            {
                this.boxOverlapWeight = value;
            }
        }

        public virtual double PreferredAreaWeight
        {
            get
            {
                return this.preferredAreaWeight;
            }

            set
            {
                this.preferredAreaWeight = value;
            }
        }

        public virtual double PjEX(dq4m candidate)
        {
            // The edge and node weights are scaled by the same candidate factors used for their
            // score terms, so a candidate with no penalties can reach 1. With the defaults and
            // both factors at 1 the sum is 17.5.
            double totalWeight = this.nodeOverlapWeight * candidate.VjD7() + this.edgeOverlapWeight * candidate.KjDd() + this.placementWeight + this.candidateCountWeight + this.sizeWeight + this.distanceWeight + this.profitWeight
                   + this.nodeHaloOverlapWeight + this.labelOverlapWeight + this.SegmentOverlapWeight + this.BoxOverlapWeight + this.PreferredAreaWeight;
            // Stops the division below from running when every weight sums to zero.
            if (totalWeight == 0)
            {
                return 0;
            }

            double score = candidate.qjD6() * this.profitWeight;
            int index = gqw7.b((IConvertible)this.candidateIndices[candidate]);
            score = score + this.placementScores[index] * this.placementWeight + this.distanceScores[index] * this.distanceWeight;

            // Turns the accumulated overlap into a free share: a total of 0.25 gives 0.75, and any
            // total above 1 gives 0.
            double free = this.edgeOverlaps[index] > 1 ? 0 : 1 - this.edgeOverlaps[index];
            score = score + free * this.edgeOverlapWeight * candidate.KjDd();
            free = this.nodeOverlaps[index] > 1 ? 0 : 1 - this.nodeOverlaps[index];
            score = score + free * this.nodeOverlapWeight * candidate.VjD7();
            free = this.nodeHaloOverlaps[index] > 1 ? 0 : 1 - this.nodeHaloOverlaps[index];
            score = score + free * this.nodeHaloOverlapWeight;
            free = this.labelOverlaps[index] > 1 ? 0 : 1 - this.labelOverlaps[index];
            score = score + free * this.labelOverlapWeight;
            free = this.segmentOverlaps[index] > 1 ? 0 : 1 - this.segmentOverlaps[index];
            score = score + free * this.SegmentOverlapWeight;
            free = this.boxOverlaps[index] > 1 ? 0 : 1 - this.boxOverlaps[index];
            // The preferred-area total is added directly rather than as a free share, so more
            // overlap with a preferred area raises the score.
            score = score + free * this.BoxOverlapWeight + this.preferredAreaOverlaps[index] * this.PreferredAreaWeight;

            hVSi group = (hVSi)this.candidateGroups[candidate];
            // Adds the candidate-count weight divided by the Count of the group's b(), so a
            // candidate in a group with four entries gets a quarter of that weight.
            score = score + 1.0 / group.b().Count * this.candidateCountWeight;
            double relativeSize = candidate.FjDe.Vj2V * candidate.FjDe.Aj2A / this.maxCandidateArea;
            // With default weights, both factors 1, no overlaps, profit, placement and distance
            // all 1, no preferred-area overlap, a group Count of 1 and the largest area, the score
            // is 16.5 and the result is 16.5 / 17.5, about 0.943.
            double result = (score + relativeSize * this.sizeWeight) / totalWeight;
            if (this.innerProfitModel != null && this.innerModelRatio > 0)
            {
                // With the default ratio of 0.1 the result is 10% from the inner model and 90%
                // from this model.
                result = this.innerProfitModel.PjEX(candidate) * this.innerModelRatio + result * (1 - this.innerModelRatio);
            }

            return result;
        }

        /// <summary>
        /// Rates how close the candidate's smallest distance to its own edge path is to the
        /// descriptor's ejf0 value, which is floored at 0. Candidates whose owner is not a PAYe get
        /// 0.
        /// </summary>
        private double GetDistanceScore(LqyC graph, dq4m candidate)
        {
            CAY2 owner = candidate.Owner;
            if (!(owner is PAYe))
            {
                return 0;
            }

            // The minimum is taken over every point from nhmK.uhmC against every segment formed by
            // consecutive path points.
            fhpl[] corners = nhmK.uhmC(candidate.FjDe);
            double minDistance = double.MaxValue;
            zaldaNia.Algorithms.Edge edge = LabelCandidateProfitModel.GetEdge(owner, graph);
            qhmN points = graph.hja6(edge).Points();
            fhpl previous = points.CjDf;
            points.fj57();
            // If the loop body never runs, minDistance stays double.MaxValue, the deviation
            // exceeds 100, and the method returns 0.
            while (points.vj5N())
            {
                AA4F segment = new AA4F(previous, points.CjDf);
                for (int i = 0; i < corners.Length; i++)
                {
                    double distance = nV4N.a(segment, corners[i]);
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                    }
                }

                previous = points.CjDf;
                points.fj57();
            }

            double preferredDistance = Math.Max(0, ((PAYe)owner).mj2H.ejf0());
            double deviation = Math.Abs(minDistance - preferredDistance);
            // Linear falloff over 100 units: a deviation of 30 gives 0.7, and 100 or more gives 0.
            if (deviation > 100)
            {
                return 0;
            }

            return 1 - deviation / 100;
        }

        private static zaldaNia.Algorithms.Edge GetEdge(CAY2 owner, LqyC graph)
        {
            return graph.AjLW((PAYe)owner);
        }

        /// <summary>
        /// Selects one of four distances stored for the edge according to the descriptor's flags,
        /// then clamps it. It throws if the provider has no entry for the edge.
        /// </summary>
        internal static double GetPreferredDistance(LqyC graph, zaldaNia.Algorithms.Edge edge, YlRY descriptor, XqXT distanceProvider)
        {
            double[] distances = (double[])distanceProvider.Get(edge);
            if (distances == null)
            {
                throw new System.InvalidOperationException("No distances found!");
            }

            double distance = 0;
            // The first branch is taken when AjfM is set without KjfB, or sjf7 without Sjfb. With
            // AjfM it uses entry 0, or the larger of entries 0 and 2 when sjf7 is also set;
            // otherwise it uses entry 2.
            if ((descriptor.AjfM() && !descriptor.KjfB()) || (descriptor.sjf7() && !descriptor.Sjfb()))
            {
                if (descriptor.AjfM())
                {
                    distance = descriptor.sjf7() ? Math.Max(distances[0], distances[2]) : distances[0];
                }
                else
                {
                    distance = distances[2];
                }
            }
            else if (descriptor.KjfB())
            {
                distance = descriptor.sjf7() ? Math.Max(distances[1], distances[3]) : distances[1];
            }
            else if (descriptor.Sjfb())
            {
                distance = distances[3];
            }

            double minDistance = 0;
            if (descriptor.sjfe())
            {
                // When sjfe is set the lower bound is 0.3 times the Ylr1.a value, but at least
                // 100; a value of 200 gives max(60, 100) = 100.
                minDistance = Math.Max(Ylr1.a(graph, edge) * 0.3, 100);
            }

            // The result never exceeds 800, even when the lower bound is higher. A distance of 50
            // with a bound of 100 gives 100, and a distance of 900 gives 800.
            return Math.Min(Math.Max(distance, minDistance), 800);
        }

        /// <summary>
        /// Owners that are not a PAYe score 0. Otherwise the position and side scores are combined
        /// according to which descriptor flags constrain the candidate.
        /// </summary>
        private double GetPlacementScore(LqyC graph, dq4m candidate)
        {
            CAY2 owner = candidate.Owner;
            if (!(owner is PAYe))
            {
                return 0;
            }

            YlRY descriptor = ((PAYe)owner).mj2H;
            zaldaNia.Algorithms.Edge edge = LabelCandidateProfitModel.GetEdge(owner, graph);

            bool positionConstrained;
            // Setting all three of KjfB, sjfe and Sjfb counts as no position constraint; any other
            // non-empty mix of the five flags counts as one.
            if (descriptor.KjfB() && descriptor.sjfe() && descriptor.Sjfb())
            {
                positionConstrained = false;
            }
            else
            {
                positionConstrained = descriptor.KjfB() || descriptor.sjfe() || descriptor.Sjfb() || descriptor.AjfM() || descriptor.sjf7();
            }

            bool sideConstrained;
            // Likewise, setting all three side flags counts as no side constraint.
            if (descriptor.Ujfc() && descriptor.Gjf5() && descriptor.Ljfx())
            {
                sideConstrained = false;
            }
            else
            {
                sideConstrained = descriptor.Ujfc() || descriptor.Gjf5() || descriptor.Ljfx();
            }

            if (positionConstrained && sideConstrained)
            {
                double positionScore = this.GetPositionScore(graph, edge, candidate, descriptor);
                double sideScore = this.GetSideScore(graph, edge, candidate, descriptor);
                // The side score counts twice: a position score of 0.4 and a side score of 1 give
                // 1.8 / 3 = 0.6.
                return (positionScore + 2 * sideScore) / 3;
            }

            if (positionConstrained)
            {
                return this.GetPositionScore(graph, edge, candidate, descriptor);
            }

            if (sideConstrained)
            {
                return this.GetSideScore(graph, edge, candidate, descriptor);
            }

            // With neither constraint, placement is fully satisfied.
            return 1;
        }

        /// <summary>
        /// For each flagged reference point nearer than the preferred distance, factor is
        /// multiplied by distance over preferred distance, and the result is 1 minus factor. A
        /// preferred distance of 50 with distances of 20 and 25 gives factor 0.4 × 0.5 = 0.2 and a
        /// result of 0.8. If no reference point is nearer, the result is 0.
        /// </summary>
        private double GetPositionScore(LqyC graph, zaldaNia.Algorithms.Edge edge, dq4m candidate, YlRY descriptor)
        {
            double factor = 1;
            double nearThreshold = 10;
            double preferredDistance = LabelCandidateProfitModel.GetPreferredDistance(graph, edge, descriptor, this.distanceProvider);
            nhmK box = candidate.FjDe;
            if (descriptor.AjfM())
            {
                mhpm clipped = VlAI.VlVT(graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target), 0);
                // Uses UhpB of the clipped path when that path has any EhpF entries, and otherwise
                // falls back to graph.ajbS.
                fhpl sourcePoint = clipped.EhpF() > 0 ? clipped.UhpB : graph.ajbS(edge);
                double distance = nV4N.a(box, sourcePoint);
                // Being within 5 of this point, or within nearThreshold of the endpoint checks
                // below, returns 1 at once and ignores any later flags.
                if (Math.Abs(distance) <= 5)
                {
                    return 1;
                }

                if (distance < preferredDistance)
                {
                    factor *= distance / preferredDistance;
                }
            }

            if (descriptor.sjf7())
            {
                mhpm clipped = VlAI.VlVT(graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target), 0);
                fhpl targetPoint = clipped.EhpF() > 0 ? clipped.ihpe : graph.wjaN(edge);
                double distance = nV4N.a(box, targetPoint);
                if (Math.Abs(distance) <= 5)
                {
                    return 1;
                }

                if (distance < preferredDistance)
                {
                    factor *= distance / preferredDistance;
                }
            }

            if (descriptor.KjfB())
            {
                double distance = nV4N.a(Wlql.hlqG(graph, edge.Source), box);
                if (distance <= nearThreshold)
                {
                    return 1;
                }

                if (distance < preferredDistance)
                {
                    factor *= distance / preferredDistance;
                }
            }

            if (descriptor.Sjfb())
            {
                double distance = nV4N.a(Wlql.hlqG(graph, edge.Target), box);
                if (distance <= nearThreshold)
                {
                    return 1;
                }

                if (distance < preferredDistance)
                {
                    factor *= distance / preferredDistance;
                }
            }

            if (descriptor.sjfe())
            {
                mhpm path = graph.hja6(edge);
                // Picks the middle segment by floor((EhpF - 1) / 2); an EhpF of 5 gives index 2.
                // This check has no early return.
                int middle = gqw7.a(Math.Floor((path.EhpF() - 1) * 0.5));
                AA4F segment = path.chp0(middle);
                fhpl center = fhpl.WhpP(segment.mjxT, segment.djx6);
                double distance = nV4N.a(box, center);
                if (distance < preferredDistance)
                {
                    factor *= distance / preferredDistance;
                }
            }

            return 1 - factor;
        }

        /// <summary>
        /// Returns the best match among path segments: 1 for a near, overlapping, correct-side
        /// parallel segment, 0.5 for a non-parallel one, and 0 if none qualify.
        /// </summary>
        private double GetSideScore(LqyC graph, zaldaNia.Algorithms.Edge edge, dq4m candidate, YlRY descriptor)
        {
            mhpm path = graph.hja6(edge);
            // When Khp2 is at most 1, only the side test on segment 0 decides, with no distance or
            // parallel check.
            if (path.Khp2() <= 1)
            {
                return LabelCandidateProfitModel.IsOnPreferredSide(candidate, path.chp0(0)) ? 1 : 0;
            }

            double score = 0;
            // A negative ejf0 means a fixed reach of 40; otherwise the reach is ejf0 plus 1.02, so
            // 10 gives 11.02.
            double maxDistance = descriptor.ejf0() < 0 ? 40 : descriptor.ejf0() + 1.02;
            ohmq segments = path.ShpT();
            while (segments.vj5N())
            {
                AA4F segment = segments.xYv3;
                if (nV4N.a(candidate.FjDe, segment) < maxDistance
                    && LabelCandidateProfitModel.OverlapsSegmentRange(candidate.Oje4, segment)
                    && LabelCandidateProfitModel.IsOnPreferredSide(candidate, segment))
                {
                    if (LabelCandidateProfitModel.IsParallel(segment, candidate))
                    {
                        score = Math.Max(score, 1);
                    }
                    else
                    {
                        score = Math.Max(score, 0.5);
                    }
                }

                segments.fj57();
            }

            return score;
        }

        /// <summary>
        /// Tests whether the two boxes' extents overlap on each axis. A box that starts first must
        /// reach the other's start inclusively, while the other direction needs a strict reach. For
        /// bounds with Y 0 and Height 10 and a segment at Y 10, the result is true.
        /// </summary>
        private static bool OverlapsSegmentRange(vAxE bounds, AA4F segment)
        {
            vAxE segmentBounds = segment.Oje4;
            bool overlapsVertically;
            if (bounds.Y < segmentBounds.Y)
            {
                overlapsVertically = bounds.Y + bounds.Height >= segmentBounds.Y;
            }
            else
            {
                overlapsVertically = segmentBounds.Y + segmentBounds.Height > bounds.Y;
            }

            bool overlapsHorizontally;
            if (bounds.X < segmentBounds.X)
            {
                overlapsHorizontally = bounds.X + bounds.Width >= segmentBounds.X;
            }
            else
            {
                overlapsHorizontally = segmentBounds.X + segmentBounds.Width > bounds.X;
            }

            // A segment box thinner than 0.51 on one axis is judged only by overlap along the
            // other axis; otherwise overlap on either axis suffices.
            if (segmentBounds.Width < 0.51)
            {
                return overlapsVertically;
            }

            if (segmentBounds.Height < 0.51)
            {
                return overlapsHorizontally;
            }

            return overlapsVertically | overlapsHorizontally;
        }

        private static bool IsParallel(AA4F segment, dq4m candidate)
        {
            nhmK box = candidate.FjDe;
            // A box with BYvb 0 and lYvM -1 counts as parallel to every segment.
            if (box.BYvb() == 0 && box.lYvM() == -1)
            {
                return true;
            }

            // Compares the segment's Bjx7 direction with the vector (-lYvM, BYvb). A value from
            // ih1s.dh1Z within 0.51 of 0, 180 or 360 counts as parallel.
            double angle = ih1s.dh1Z(nhpx.Angle(segment.Bjx7(), new nhpx(-box.lYvM(), box.BYvb())));
            if (angle < 0.51)
            {
                return true;
            }

            if (Math.Abs(angle - 180) < 0.51)
            {
                return true;
            }

            return Math.Abs(angle - 360) < 0.51;
        }

        /// <summary>
        /// Non-PAYe owners always pass. For PAYe owners the answer depends on the descriptor's side
        /// flags and on where the box's NYl1 point lies relative to the segment.
        /// </summary>
        private static bool IsOnPreferredSide(dq4m candidate, AA4F segment)
        {
            if (!(candidate.Owner is PAYe))
            {
                return true;
            }

            YlRY descriptor = ((PAYe)candidate.Owner).mj2H;
            nhmK box = candidate.FjDe;
            fhpl anchor = box.NYl1;
            // The sign of zjxd sets the horizontal direction; a Wjxg beyond ±0.51 marks the
            // segment as rising or falling, and anything in between counts as horizontal.
            bool towardsLeft = segment.zjxd() < 0;
            bool towardsRight = segment.zjxd() > 0;
            bool upward = segment.Wjxg() < -0.51;
            bool downward = segment.Wjxg() > 0.51;
            bool horizontal = !upward && !downward;
            bool flowRelative = descriptor.Jjf8();
            bool northLeft = descriptor.Ejff();
            bool northRight = descriptor.yjfZ();
            bool leftSide = descriptor.Ujfc();
            bool rightSide = descriptor.Gjf5();
            bool onEdge = descriptor.Ljfx();
            // When nhmK.dhmD holds for the box and segment with -1.02, only the Ljfx flag decides.
            if (nhmK.dhmD(box, segment, -1.02))
            {
                return onEdge;
            }

            // Horizontal segments compare the anchor's Y with the segment's mjxT Y. The northLeft
            // and northRight flags fix which side is wanted, while flowRelative also depends on
            // zjxd's sign.
            if (horizontal)
            {
                double segmentY = segment.mjxT.Y;
                double anchorY = anchor.Y;
                if (leftSide && northLeft && anchorY < segmentY)
                {
                    return true;
                }

                if (leftSide && northRight && anchorY > segmentY)
                {
                    return true;
                }

                if (leftSide && flowRelative && towardsRight && anchorY < segmentY)
                {
                    return true;
                }

                if (leftSide && flowRelative && towardsLeft && anchorY > segmentY)
                {
                    return true;
                }

                if (rightSide && northLeft && anchorY > segmentY)
                {
                    return true;
                }

                if (rightSide && northRight && anchorY < segmentY)
                {
                    return true;
                }

                if (rightSide && flowRelative && towardsRight && anchorY > segmentY)
                {
                    return true;
                }

                return rightSide && flowRelative && towardsLeft && anchorY < segmentY;
            }

            // Orders the end points so that start-to-end always has the same vertical sense; the
            // orientation sign then selects one of two flag tables. A zero result falls to the
            // second table.
            fhpl start = upward ? segment.mjxT : segment.djx6;
            fhpl end = upward ? segment.djx6 : segment.mjxT;
            if (LabelCandidateProfitModel.Orientation(start.rhp3, start.LhpO, end.rhp3, end.LhpO, anchor.rhp3, anchor.LhpO) > 0)
            {
                return (northLeft && leftSide)
                    || (northRight && leftSide)
                    || (flowRelative && upward && leftSide)
                    || (flowRelative && downward && rightSide);
            }

            return (northLeft && rightSide)
                || (northRight && rightSide)
                || (flowRelative && upward && rightSide)
                || (flowRelative && downward && leftSide);
        }

        /// <summary>
        /// Returns the sign of the cross product of (p - p1) and (p2 - p1). For collinear points it
        /// returns -1 before p1, 0 from p1 to p2, and 1 beyond p2.
        /// </summary>
        internal static int Orientation(double x1, double y1, double x2, double y2, double px, double py)
        {
            x2 -= x1;
            y2 -= y1;
            px -= x1;
            py -= y1;
            double orientation = px * y2 - py * x2;
            if (orientation == 0)
            {
                // For the segment (0,0)-(2,0): the point (1,0) has dot 2, and then -2 relative to
                // p2, giving 0. The point (3,0) gives 6 and then 2, returning 1. The point (-1,0)
                // gives dot -2, returning -1.
                orientation = px * x2 + py * y2;
                if (orientation > 0)
                {
                    px -= x2;
                    py -= y2;
                    orientation = px * x2 + py * y2;
                    if (orientation < 0)
                    {
                        orientation = 0;
                    }
                }
            }

            if (orientation < 0)
            {
                return -1;
            }

            return orientation > 0 ? 1 : 0;
        }

        private void InitializeScores(hVSi[] groups, LqyC graph)
        {
            for (int i = 0; i < groups.Length; i++)
            {
                hVSi group = groups[i];
                // Candidates from a group whose c() returns true get full distance and placement
                // scores without any geometry being evaluated.
                bool fixedScores = group.c();
                WVYw cursor = group.b().Cursor();
                while (cursor.vj5N())
                {
                    dq4m candidate = (dq4m)cursor.sj55;
                    int index = gqw7.b((IConvertible)this.candidateIndices[candidate]);
                    if (fixedScores)
                    {
                        this.distanceScores[index] = 1;
                        this.placementScores[index] = 1;
                    }
                    else
                    {
                        this.distanceScores[index] = this.GetDistanceScore(graph, candidate);
                        this.placementScores[index] = this.GetPlacementScore(graph, candidate);
                    }

                    cursor.fj57();
                }
            }
        }

        /// <summary>
        /// Numbers candidates consecutively across the groups in array order. A candidate seen
        /// twice keeps its later index and group, but both numbers are counted, so one slot goes
        /// unused.
        /// </summary>
        private int IndexCandidates(hVSi[] groups)
        {
            int count = 0;
            for (int i = 0; i < groups.Length; i++)
            {
                hVSi group = groups[i];
                WVYw cursor = group.b().Cursor();
                while (cursor.vj5N())
                {
                    dq4m candidate = (dq4m)cursor.sj55;
                    this.candidateIndices[candidate] = count++;
                    this.candidateGroups[candidate] = group;
                    cursor.fj57();
                }
            }

            return count;
        }

        internal virtual void AddNodeOverlap(dq4m candidate, rAp6 node, vAxE bounds)
        {
            int index = gqw7.b((IConvertible)this.candidateIndices[candidate]);
            double overlap = sVQa.a(candidate.FjDe, bounds);
            this.nodeOverlaps[index] += overlap;
        }

        internal virtual void AddLabelOverlap(dq4m candidate, nhmK box, vAxE bounds)
        {
            int index = gqw7.b((IConvertible)this.candidateIndices[candidate]);
            double overlap = sVQa.a(box, bounds);
            this.labelOverlaps[index] += overlap;
        }

        internal virtual void AddNodeHaloOverlap(dq4m candidate, rAp6 node, vAxE nodeBounds, vAxE haloBounds)
        {
            int index = gqw7.b((IConvertible)this.candidateIndices[candidate]);
            nhmK box = candidate.FjDe;
            double nodeOverlap = sVQa.a(box, nodeBounds);
            double haloOverlap = sVQa.a(box, haloBounds);
            // Adds the halo value minus the node value. The total drops when the node value is
            // larger, and a negative total makes the free share in PjEX exceed 1.
            this.nodeHaloOverlaps[index] += haloOverlap - nodeOverlap;
        }

        internal virtual void AddSegmentOverlap(dq4m candidate, AA4F segment)
        {
            int index = gqw7.b((IConvertible)this.candidateIndices[candidate]);
            double overlap = sVQa.a(candidate.FjDe, segment);
            this.segmentOverlaps[index] += overlap;
        }

        internal virtual void AddBoxOverlap(dq4m candidate, vAxE bounds)
        {
            int index = gqw7.b((IConvertible)this.candidateIndices[candidate]);
            double overlap = sVQa.a(candidate.FjDe, bounds);
            this.boxOverlaps[index] += overlap;
        }

        internal virtual void AddPreferredAreaOverlap(dq4m candidate, vAxE bounds)
        {
            int index = gqw7.b((IConvertible)this.candidateIndices[candidate]);
            double overlap = sVQa.a(candidate.FjDe, bounds);
            this.preferredAreaOverlaps[index] += overlap;
        }

        internal virtual void AddEdgeOverlap(dq4m candidate, zaldaNia.Algorithms.Edge edge, AA4F segment)
        {
            int index = gqw7.b((IConvertible)this.candidateIndices[candidate]);
            double overlap = sVQa.a(candidate.FjDe, segment);
            // An overlap with the edge that owns this label is halved, so 0.6 is recorded as 0.3.
            if (candidate.Owner != null && candidate.Owner is PAYe)
            {
                PAYe edgeLabel = (PAYe)candidate.Owner;
                if (edge.Graph != null && edge.Graph is LqyC)
                {
                    zaldaNia.Algorithms.Edge ownEdge = ((LqyC)edge.Graph).AjLW(edgeLabel);
                    if (edge.Equals(ownEdge))
                    {
                        overlap /= 2;
                    }
                }
            }

            this.edgeOverlaps[index] += overlap;
        }

        internal virtual void AddLabelSegmentOverlap(dq4m candidate, nhmK box, AA4F segment)
        {
            double overlap = sVQa.a(box, segment);
            int index = gqw7.b((IConvertible)this.candidateIndices[candidate]);
            // PAYe owners take the full value and gAYd owners a third of it; any other owner adds
            // nothing.
            if (candidate.Owner is PAYe)
            {
                this.labelOverlaps[index] += overlap;
            }
            else if (candidate.Owner is gAYd)
            {
                this.labelOverlaps[index] += overlap * 0.33;
            }
        }

        internal virtual void AddCandidateConflict(dq4m first, dq4m second, double overlap)
        {
            // Only overlaps strictly above 0.5 count. Each one adds 0.1 to both candidates, so ten
            // such conflicts bring a candidate's label term in PjEX to 0.
            if (overlap > 0.5)
            {
                this.labelOverlaps[gqw7.b((IConvertible)this.candidateIndices[first])] += 0.1;
                this.labelOverlaps[gqw7.b((IConvertible)this.candidateIndices[second])] += 0.1;
            }
        }

        private double GetMaxCandidateArea(hVSi[] groups)
        {
            double maxArea = 0;
            for (int i = 0; i < groups.Length; i++)
            {
                qqOh candidates = groups[i].b();
                // Groups whose kqOp() is true are skipped; with no candidates at all the result is
                // 0.
                if (candidates.kqOp())
                {
                    continue;
                }

                IIterator iterator = candidates.b();
                while (iterator.HasNext())
                {
                    dq4m candidate = (dq4m)iterator.Next();
                    double area = candidate.FjDe.Vj2V * candidate.FjDe.Aj2A;
                    if (area > maxArea)
                    {
                        maxArea = area;
                    }
                }
            }

            return maxArea;
        }

        /// <summary>
        /// Write-only; leaving it null, or setting the ratio to 0, keeps PjEX to this model's own
        /// score.
        /// </summary>
        public virtual aV4M InnerProfitModel
        {
            set
            {
                this.innerProfitModel = value;
            }
        }
    }
}
