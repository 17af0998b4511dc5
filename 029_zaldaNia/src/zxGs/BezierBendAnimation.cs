/*
 * Animates an edge whose bends form a chain of cubic bezier segments: 3n−1 bends describe n
 * segments between the ports, and each bend at an index 3k+2 joins two segments. When the current
 * and target bend counts both fit this pattern, F045 and T04o make the shorter chain as long as
 * the other. They cut its segments with de Casteljau subdivision and pick which segments to cut by
 * comparing normalized join positions. T04e stores each join's relative place between its
 * neighbors in both states, and K044 keeps every join on the line through its neighbors while they
 * move. b04M places the bends on the stored target locations once the counts match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Geometry;

namespace zxGs
{
    /// <summary>
    /// Animates edges whose bends form chains of cubic bezier segments.
    /// Segments are split where the other state has more segments, so that the curve shape is kept.
    /// </summary>
    internal class BezierBendAnimation : QxmI
    {
        /// <summary>
        /// Set by T04o when it pads the target chain; b04M uses it to place the bends once the
        /// edge's bend count equals its length.
        /// </summary>
        private IList<PointD> targetBendLocations;
        /// <summary>
        /// Keyed by join index (2, 5, 8, …) and filled by T04e from Bxm1; K044 looks entries up by
        /// index, so T04e must have run for those joins.
        /// </summary>
        private readonly IDictionary<int, double> sourceRatios = new Dictionary<int, double>();
        /// <summary>
        /// Counterpart of sourceRatios, computed from vxmk.
        /// </summary>
        private readonly IDictionary<int, double> targetRatios = new Dictionary<int, double>();

        protected override void T04o(ox6I graph, txO9 edge, PointD[] sourceLocations, PointD[] targetLocations, IList<PointD> points, IList<WxLX> bends)
        {
            int bendCount = axmD.Count;
            int targetCount = targetLocations.Length;
            // Only non-empty chains of 3n−1 bends on both sides are handled here; every other case
            // goes to the base implementation.
            if (bendCount != 0 && IsBezierCount(bendCount) && IsBezierCount(targetCount))
            {
                targetBendLocations = targetLocations;
                // Here the target locations are the shorter chain, so the points list is padded
                // until it matches the source, with QxmA and axmT closing the first and last
                // segment.
                InsertBends(points, targetLocations, sourceLocations,
                    (index, location) => points[index] = location,
                    (index, location) =>
                    {
                        // A new join lands at an index of the form 3k+2; when one is inserted, the
                        // three items of axmD around that index are appended to bends.
                        if (index % 3 == 2)
                        {
                            bends.Add(axmD[index - 1]);
                            bends.Add(axmD[index]);
                            bends.Add(axmD[index + 1]);
                        }
                        points.Insert(index, location);
                    },
                    QxmA, axmT);
                return;
            }
            base.T04o(graph, edge, sourceLocations, targetLocations, points, bends);
        }

        protected override void F045(ox6I graph, txO9 edge, PointD[] sourceLocations, PointD[] targetLocations)
        {
            int bendCount = axmD.Count;
            int targetCount = targetLocations.Length;
            PointD sourceLocation = Xx6i.yxvw(edge.SourcePort);
            PointD targetLocation = Xx6i.yxvw(edge.TargetPort);

            if (bendCount == 0 && IsBezierCount(targetCount))
            {
                // place the new bends on the straight line between the ports
                PointD delta = targetLocation - sourceLocation;
                for (int n = 1; n <= targetCount; n++)
                {
                    // With targetCount 2 the factors are 1/3 and 2/3, so the bends split the line
                    // into equal thirds.
                    Sxm2(graph, edge, sourceLocation + n / (targetCount + 1.0) * delta, -1);
                }
                return;
            }

            if (IsBezierCount(bendCount) && IsBezierCount(targetCount))
            {
                // A new list of the current locations, kept in step with every move and insertion,
                // so later splits read positions that include earlier ones.
                List<PointD> points = axmD.Select(bend => cxou.Ux5E(bend.Location)).ToList();
                // Here the source chain is shorter, so existing bends are moved and new bends
                // created until the count matches targetLocations.
                InsertBends(points, sourceLocations, targetLocations,
                    (index, location) =>
                    {
                        graph.U0oa(axmD[index], location);
                        points[index] = location;
                    },
                    (index, location) =>
                    {
                        Sxm2(graph, edge, location, index);
                        points.Insert(index, location);
                    },
                    sourceLocation, targetLocation);
                return;
            }

            base.F045(graph, edge, sourceLocations, targetLocations);
        }

        private void InsertBends(IList<PointD> points, PointD[] fewer, PointD[] more, Action<int, PointD> replace, Action<int, PointD> insert, PointD start, PointD end)
        {
            // A single segment is just cut into (more.Length − 2) / 3 + 1 pieces; e.g. 8 target
            // points give 2 splits and 3 segments.
            if (fewer.Length == 2)
            {
                SplitSegment(new[] { start, fewer[0], fewer[1], end }, 0, (more.Length - 2) / 3, replace, insert);
                return;
            }

            // counts[n] is how many extra joins of the longer chain fall inside segment n of the
            // shorter one.
            int[] splitCounts = GetSplitCounts(fewer, more);
            int inserted = 0;
            for (int n = 0; n < splitCounts.Length; n++)
            {
                int count = splitCounts[n];
                if (count > 0)
                {
                    // Each earlier split added three points, so segment n now starts at (n +
                    // inserted) × 3; the point before it is the previous join, or start for the
                    // first segment.
                    int index = (n + inserted) * 3;
                    PointD[] segment = new PointD[4];
                    segment[0] = n == 0 ? start : points[index - 1];
                    segment[1] = points[index];
                    segment[2] = points[index + 1];
                    segment[3] = points[index + 2];
                    SplitSegment(segment, index, count, replace, insert);
                    inserted += count;
                }
            }

            // Extra joins of the longer chain that were not matched to a segment all go into the
            // final segment, which ends at end.
            int remaining = (more.Length - fewer.Length) / 3 - inserted;
            if (remaining > 0)
            {
                // points.Count − 2 is the first control point of the last segment, and the point
                // before it is the last join.
                int index = points.Count - 2;
                SplitSegment(new[] { points[index - 1], points[index], points[index + 1], end }, index, remaining, replace, insert);
            }
        }

        private static int[] GetSplitCounts(PointD[] fewer, PointD[] more)
        {
            // Each chain is reduced to the positions of its joins along its control polygon,
            // normalized to 0..1.
            return DistributeSplits(GetRelativePositions(fewer), GetRelativePositions(more));
        }

        /// <summary>
        /// Matches each join of the shorter chain, in order, to the last unused join of the longer
        /// chain before its position, and counts the unused joins skipped before that match as
        /// splits. E.g. fewer [0.5] and more [0.2, 0.4, 0.7]: k stops at 0.7, end = 1, so 0.4 is
        /// matched, 0.2 gives counts[0] = 1, and 0.7 is left for the remaining count in
        /// InsertBends.
        /// </summary>
        private static int[] DistributeSplits(double[] fewer, double[] more)
        {
            int[] counts = new int[fewer.Length];
            int next = 0;
            for (int h = 0; h < fewer.Length; h++)
            {
                double position = fewer[h];
                // last keeps one join of the longer chain in reserve for each later join of the
                // shorter one.
                int last = more.Length - (fewer.Length - h);
                for (int k = next; k <= last; k++)
                {
                    bool isLast = k == last;
                    if (more[k] >= position || isLast)
                    {
                        // If even the reserved last candidate lies before position, it becomes the
                        // match itself instead of the join before it.
                        int end = isLast && more[k] < position ? k : k - 1;
                        // Math.Max covers a first candidate already at or past position: end is
                        // then next − 1, so that candidate is matched with zero splits.
                        int m = Math.Max(next, end);
                        counts[h] = m - next;
                        next = m + 1;
                        break;
                    }
                }
            }
            return counts;
        }

        private static double[] GetRelativePositions(PointD[] points)
        {
            // One entry per join: a chain of 3n−1 points has n−1 joins, e.g. 5 points give one.
            double[] positions = new double[(points.Length - 2) / 3];
            double length = 0;
            PointD previous = points[0];
            for (int h = 1; h < points.Length; h++)
            {
                PointD current = points[h];
                // Distances between consecutive control points are summed, so positions are
                // measured along the control polygon, not along the curve itself.
                length += previous.sxyG(current);
                if (h % 3 == 2)
                {
                    positions[(h - 2) / 3] = length;
                }
                previous = current;
            }
            for (int j = 0; j < positions.Length; j++)
            {
                // Dividing by the full polygon length gives a join halfway along the polygon the
                // value 0.5.
                positions[j] /= length;
            }
            return positions;
        }

        /// <summary>
        /// Cuts the segment whose first control point is at index into count + 1 pieces of equal
        /// parameter length, cutting the remainder at t = 1/(parts + 1) each round. E.g. count 2
        /// cuts at t = 1/3 and then the right part at 1/2, which is 2/3 of the original.
        /// </summary>
        private void SplitSegment(PointD[] segment, int index, int count, Action<int, PointD> replace, Action<int, PointD> insert)
        {
            PointD[] left = new PointD[4];
            PointD[] right = new PointD[4];
            int parts = count;
            for (int l = 0; l < count; l++)
            {
                Split(1.0 / (parts + 1), segment, left, right);
                // Each round inserts three points after index; the old second control point shifts
                // from index + 1 to index + 4 and is replaced there, while the segment's end join
                // keeps its place.
                replace(index, left[1]);
                insert(index + 1, left[2]);
                insert(index + 2, left[3]);
                insert(index + 3, right[1]);
                replace(index + 4, right[2]);
                parts--;
                // The right half is the next piece to cut; its first control point now sits at
                // index + 3.
                index += 3;
                segment = new[] { left[3], right[1], right[2], segment[3] };
            }
        }

        private static bool IsBezierCount(int count)
        {
            // 3n−1 control points describe n cubic segments between the two ports: 2, 5, 8 and so
            // on.
            return count % 3 == 2;
        }

        public override void b04M(ox6I graph, txO9 edge)
        {
            // Read before the base call so that a change in the bend count made by it can be
            // detected.
            int bendCount = edge.Bends.Count;
            base.b04M(graph, edge);
            // Only when the count changed and now equals the stored target chain are the bends
            // set, in order, to those locations.
            if (targetBendLocations != null && bendCount != targetBendLocations.Count && edge.Bends.Count == targetBendLocations.Count)
            {
                int g = 0;
                foreach (WxLX bend in edge.Bends)
                {
                    graph.U0oa(bend, targetBendLocations[g]);
                    g++;
                }
            }
        }

        public override void T04e(ox6I graph, txO9 edge, jxy3[] ports, PointD sourceLocation, PointD targetLocation)
        {
            base.T04e(graph, edge, ports, sourceLocation, targetLocation);
            // Ratios are stored only for bezier-shaped chains and only at join indices below
            // Length − 1.
            if (IsBezierCount(Bxm1.Length))
            {
                for (int i = 2; i < Bxm1.Length - 1; i += 3)
                {
                    sourceRatios[i] = GetRatio(i, Bxm1);
                    targetRatios[i] = GetRatio(i, vxmk);
                }
            }
        }

        /// <summary>
        /// Gives where the join lies between its two neighbors as a fraction of their distance;
        /// e.g. neighbors (0,0) and (4,0) with the join at (1,0) give 0.25. Coincident neighbors
        /// give 0.5 instead of a division by zero.
        /// </summary>
        private double GetRatio(int index, PointD[] locations)
        {
            double length = (locations[index + 1] - locations[index - 1]).VectorLength;
            if (length == 0)
            {
                return 0.5;
            }
            return (locations[index] - locations[index - 1]).VectorLength / length;
        }

        protected override void K044(ox6I graph, int index, double progress)
        {
            int bendCount = axmD.Count;
            // From progress 1 on, and for chains that are not bezier-shaped, every bend moves by
            // the base rule.
            if (!IsBezierCount(bendCount) || progress >= 1)
            {
                base.K044(graph, index, progress);
                return;
            }

            // The first and last bends sit next to the ports and have no join to follow.
            if (index == 0 || index == bendCount - 1)
            {
                base.K044(graph, index, progress);
                return;
            }

            // Each non-end index of a 3n−1 chain is next to exactly one join and is moved in that
            // join's call below, so its own call does nothing.
            if (index % 3 != 2)
            {
                return;
            }

            // keep the middle bend between its neighbours so the curve stays smooth
            base.K044(graph, index - 1, progress);
            base.K044(graph, index + 1, progress);
            // The ratio comes from cxmJ with progress and both stored ratios, and the join is
            // placed at that fraction from the previous to the next neighbor; ratio 0.25 between
            // (0,0) and (4,0) gives (1,0).
            double ratio = cxmJ(progress, 1 - progress, sourceRatios[index], targetRatios[index]);
            double x1 = axmD[index - 1].Location.X;
            double y1 = axmD[index - 1].Location.Y;
            double x2 = axmD[index + 1].Location.X;
            double y2 = axmD[index + 1].Location.Y;
            double x = (1 - ratio) * x1 + ratio * x2;
            double y = (1 - ratio) * y1 + ratio * y2;
            graph.U0oa(axmD[index], new PointD(x, y));
        }

        private static void Split(double t, [Fxfb] PointD[] curve, [Fxfb] PointD[] left, [Fxfb] PointD[] right)
        {
            // De Casteljau subdivision at t: left[3], shared as right[0], is the curve point at t,
            // so the two halves together trace the same curve as the input.
            PointD middle = (1 - t) * curve[1] + t * curve[2];
            left[0] = curve[0];
            right[3] = curve[3];
            left[1] = (1 - t) * left[0] + t * curve[1];
            right[2] = (1 - t) * curve[2] + t * right[3];
            left[2] = (1 - t) * left[1] + t * middle;
            right[1] = (1 - t) * middle + t * right[2];
            right[0] = left[3] = (1 - t) * left[2] + t * right[1];
        }
    }
}
