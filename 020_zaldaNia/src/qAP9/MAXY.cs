/*
 * Keeps, for one node, the path segments registered with it, and answers whether candidate segment
 * ranges still fit among them; tAXX orders edges. A MAXY holds one sorted list of segment entries
 * per axis. LAXM registrations fill and empty these lists, sharing an entry between segments with
 * the same key through a use count. Each change adjusts per-side limits, marks the bounds of
 * affected neighbours dirty and drops cached blocked ranges. A query refreshes the side bounds
 * from neighbour limits, then rebuilds blocked ranges by packing the segments spacing apart from
 * both ends, and finally tests each candidate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace qAP9
{
    using zaldaNia.Algorithms;
    using Grid = zaldaNia.Layout.Router.Polyline.Grid;

    /// <summary>
    /// Each node has its own instance. Other nodes' instances, reached through their sYlc(), have
    /// their limits read and their boundsDirty flags set from here.
    /// </summary>
    internal class MAXY
    {
        private readonly wlMu node;
        private readonly Grid grid;
        private qqOh paths;
        private lqaY registrations;
        private qqOh ySegments;
        private qqOh xSegments;
        private readonly double spacing;
        /// <summary>
        /// Sorted, non-overlapping intervals along x where no candidate may lie. They are
        /// meaningful only while blockedXRangesValid is true, and are rebuilt on the next query
        /// after b(true).
        /// </summary>
        private qqOh blockedXRanges;
        private bool blockedXRangesValid;
        private qqOh blockedYRanges;
        private bool blockedYRangesValid;
        /// <summary>
        /// Per-side limits, indexed like bounds, that neighbours read when refreshing their own
        /// bounds. Lower sides start at -MaxValue and upper sides at +MaxValue, so a tracker
        /// without segments never narrows anyone.
        /// </summary>
        private readonly double[] limits;
        /// <summary>
        /// Usable extent of each side, starting at the node's own coordinates. Sides 0 and 2 bound
        /// the x axis; sides 1 and 3 bound the y axis.
        /// </summary>
        private readonly double[] bounds;
        private readonly bool[] boundsDirty;
        private lqaY[] neighbors;

        internal MAXY(wlMu node, double minimumSpacing, Grid grid)
        {
            this.node = node;
            this.grid = grid;
            // With a grid, spacing is rounded up to a whole number of grid steps: a minimum of 7
            // on a grid of 5 gives 2 steps, so 10. Without a grid, the minimum is used as given.
            this.spacing = (grid != null) ? (grid.Vlin() * Math.Ceiling(minimumSpacing / grid.Vlin())) : minimumSpacing;
            this.limits = new double[]
            {
                -1.7976931348623157E+308,
                -1.7976931348623157E+308,
                1.7976931348623157E+308,
                1.7976931348623157E+308
            };
            this.bounds = new double[]
            {
                node.Ajs6(),
                node.ojsB(),
                node.rjse(),
                node.sjsb()
            };
            this.boundsDirty = new bool[]
            {
                true,
                true,
                true,
                true
            };
        }

        internal qqOh b()
        {
            if (this.ySegments == null)
            {
                this.ySegments = new qqOh();
            }
            return this.ySegments;
        }

        internal qqOh c()
        {
            if (this.xSegments == null)
            {
                this.xSegments = new qqOh();
            }
            return this.xSegments;
        }

        private static int Opposite(int side)
        {
            return (side + 2) % 4;
        }

        /// <summary>
        /// Sides 0 and 1 are the low ends of their axes, so their bounds and limits move up through
        /// Max; sides 2 and 3 move down through Min.
        /// </summary>
        private static bool IsLowerSide(int side)
        {
            return side <= 1;
        }

        private static bool IsYSide(int side)
        {
            return side == 1 || side == 3;
        }

        private lqaY[] GetNeighbors()
        {
            if (this.neighbors == null)
            {
                this.neighbors = new lqaY[4];
                // The query area comes from the node's Ajs6 and ojsB less spacing, and its Aj2A
                // and Vj2V plus twice spacing.
                vAxE area = new vAxE(this.node.Ajs6() - this.spacing, this.node.ojsB() - this.spacing, this.node.Aj2A + 2.0 * this.spacing, this.node.Vj2V + 2.0 * this.spacing);
                lqaY nodes = this.FindNodes(area);
                for (int i = 0; i < nodes.a(); i++)
                {
                    wlMu other = (wlMu)nodes.b(i);
                    if (!ReferenceEquals(this.node, other))
                    {
                        // A node wholly past one edge lands on that side. One past two edges,
                        // diagonally, lands on both, and one overlapping on both axes lands on
                        // none.
                        if (this.node.ojsB() >= other.sjsb())
                        {
                            this.AddNeighbor(other, 1);
                        }
                        if (this.node.sjsb() <= other.ojsB())
                        {
                            this.AddNeighbor(other, 3);
                        }
                        if (this.node.rjse() <= other.Ajs6())
                        {
                            this.AddNeighbor(other, 2);
                        }
                        if (this.node.Ajs6() >= other.rjse())
                        {
                            this.AddNeighbor(other, 0);
                        }
                    }
                }
            }
            return this.neighbors;
        }

        private lqaY FindNodes(vAxE area)
        {
            if (this.node.Ujc9() is El27)
            {
                return ((El27)this.node.Ujc9()).KYqm(area);
            }
            return new lqaY((ICollection<object>)this.node.Ujc9().kYqO(area));
        }

        private void AddNeighbor(wlMu other, int side)
        {
            lqaY list = this.neighbors[side];
            if (list == null)
            {
                list = (this.neighbors[side] = new lqaY());
            }
            list.a(other);
        }

        private double GetCoordinate(wlMu target, int side)
        {
            switch (side)
            {
                case 0:
                    return target.Ajs6();

                case 1:
                    return target.ojsB();

                case 2:
                    return target.rjse();
            }
            return target.sjsb();
        }

        [SpecialName]
        public virtual qqOh d()
        {
            return this.paths;
        }

        [SpecialName]
        public virtual lqaY e()
        {
            return this.registrations;
        }

        /// <summary>
        /// Answers, per candidate, whether it can still be placed. The first candidate's CYV2 sets
        /// the axis for all of them, so the array must be non-empty and uniform. A null exact means
        /// no candidate is exact. Stale bounds and blocked ranges are refreshed first.
        /// </summary>
        public virtual bool[] a(QlMh[] candidates, bool[] exact)
        {
            bool[] result = new bool[candidates.Length];
            bool alongX = !candidates[0].CYV2;
            this.UpdateBounds(alongX);
            if (alongX && !this.blockedXRangesValid)
            {
                this.RebuildBlockedRanges(new vliw(this.bounds[0], this.bounds[2]), true);
            }
            if (!alongX && !this.blockedYRangesValid)
            {
                this.RebuildBlockedRanges(new vliw(this.bounds[1], this.bounds[3]), false);
            }
            for (int i = 0; i < candidates.Length; i++)
            {
                qqOh blocked = alongX ? this.blockedXRanges : this.blockedYRanges;
                bool isExact = exact != null && exact[i];
                result[i] = this.IsFree(candidates[i], blocked, isExact);
            }
            return result;
        }

        /// <summary>
        /// Same test as the overload above, but against blocked ranges built fresh from a copy of
        /// this node's segments plus each same-oriented member of others. The cached blocked ranges
        /// are neither read nor rebuilt.
        /// </summary>
        internal virtual bool[] a(QlMh[] candidates, bool[] exact, lqaY others)
        {
            bool alongY = candidates[0].CYV2;
            qqOh existing = alongY ? this.ySegments : this.xSegments;
            qqOh segments = (existing != null) ? new qqOh((IEnumerable<object>)existing) : new qqOh();
            for (int i = 0; i < others.a(); i++)
            {
                QlMh other = (QlMh)others.b(i);
                if (other.CYV2 == alongY)
                {
                    this.a(new MAXY.sAXd(other, this.grid), segments);
                }
            }
            this.UpdateBounds(!alongY);
            vliw range = alongY ? new vliw(this.bounds[1], this.bounds[3]) : new vliw(this.bounds[0], this.bounds[2]);
            qqOh blocked = new qqOh();
            this.CollectBlockedRanges(blocked, range, segments, !alongY);
            bool[] result = new bool[candidates.Length];
            for (int j = 0; j < candidates.Length; j++)
            {
                bool isExact = exact != null && exact[j];
                result[j] = this.IsFree(candidates[j], blocked, isExact);
            }
            return result;
        }

        /// <summary>
        /// A candidate is free when its range, grid-snapped unless exact and then clipped to the
        /// node's bounds, is not fully covered by a blocked interval. For a clipped range [20, 40],
        /// a blocked [10, 50] makes it not free, while [30, 35] or [10, 20] leave it free.
        /// </summary>
        private bool IsFree(QlMh candidate, qqOh blocked, bool exact)
        {
            bool alongX = !candidate.CYV2;
            vliw range = (this.grid != null && !exact) ? this.grid.b(candidate.wYlE, alongX) : candidate.wYlE;
            if (range == null)
            {
                return false;
            }
            double start = Math.Max(range.fYlu(), alongX ? this.bounds[0] : this.bounds[1]);
            double end = Math.Min(range.BYlO(), alongX ? this.bounds[2] : this.bounds[3]);
            if (start > end)
            {
                return false;
            }
            // Blocked intervals are sorted and disjoint, so only the first one ending after start
            // can cover the range; any later one starts beyond start.
            for (HhGx current = blocked.kqOD; current != null; current = current.ShGg())
            {
                vliw interval = (vliw)current.AhGX;
                if (interval.BYlO() > start)
                {
                    return !(interval.fYlu() < start && interval.BYlO() > end);
                }
            }
            return true;
        }

        /// <summary>
        /// The non-short-circuit | refreshes both sides of the axis even when the first one already
        /// changed.
        /// </summary>
        private void UpdateBounds(bool alongX)
        {
            if (alongX)
            {
                if (this.RefreshBound(0) | this.RefreshBound(2))
                {
                    this.b(true);
                }
            }
            else
            {
                if (this.RefreshBound(1) | this.RefreshBound(3))
                {
                    this.b(false);
                }
            }
        }

        /// <summary>
        /// Drops the cached blocked ranges of one axis. If that cache was never built there is
        /// nothing to do, because its valid flag is still false.
        /// </summary>
        internal void b(bool alongX)
        {
            if (alongX)
            {
                if (this.blockedXRanges != null)
                {
                    this.blockedXRanges.Clear();
                    this.blockedXRangesValid = false;
                }
            }
            else
            {
                if (this.blockedYRanges != null)
                {
                    this.blockedYRanges.Clear();
                    this.blockedYRangesValid = false;
                }
            }
        }

        /// <summary>
        /// Recomputes a dirty side as the node's own coordinate pulled inward by each neighbour's
        /// limit on that side. For example, node Ajs6 100 with neighbour limits 80 and 130 gives
        /// 130 on side 0. Returns true only when the stored bound moved.
        /// </summary>
        private bool RefreshBound(int side)
        {
            if (this.boundsDirty[side])
            {
                double bound = this.GetCoordinate(this.node, side);
                lqaY sideNeighbors = this.GetNeighbors()[side];
                if (sideNeighbors != null)
                {
                    for (int i = 0; i < sideNeighbors.a(); i++)
                    {
                        double limit = ((wlMu)sideNeighbors.b(i)).sYlc().limits[side];
                        if (MAXY.IsLowerSide(side))
                        {
                            bound = Math.Max(bound, limit);
                        }
                        else
                        {
                            bound = Math.Min(bound, limit);
                        }
                    }
                }
                // The dirty flag is cleared only when the value moves, so an unchanged side is
                // recomputed again on the next query.
                if (this.bounds[side] != bound)
                {
                    this.bounds[side] = bound;
                    this.boundsDirty[side] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the path's segments to this tracker first, then files the registration under key in
        /// the graph's map and in registrations.
        /// </summary>
        public virtual void a(ulb3 path, object key, Graph graph)
        {
            MAXY.LAXM registration = new MAXY.LAXM(this, path);
            registration.a();
            this.Register(registration, key, graph);
        }

        private void Register(MAXY.LAXM registration, object key, Graph graph)
        {
            CAMh map = (CAMh)graph.ijb7(bALm.DALB);
            if (map == null)
            {
                return;
            }
            if (this.registrations == null)
            {
                this.registrations = new lqaY();
            }
            // Each key maps to an Lqf3 of registrations, created on first use, so several paths
            // can share one key.
            Lqf3 list = (Lqf3)map.Get(key);
            if (list == null)
            {
                list = new Lqf3(5);
                map.Set(key, list);
            }
            list.Add(registration);
            this.registrations.a(registration);
        }

        /// <summary>
        /// Inserts an entry so the list stays ordered by interval end, then start, placing it after
        /// entries with an equal end and start; returns the new list node. With entries (2, 10) and
        /// (4, 10), a new (3, 10) goes between them.
        /// </summary>
        internal HhGx a(MAXY.sAXd segment, qqOh segments)
        {
            vliw interval = segment.vAX5;
            double start = interval.fYlu();
            double end = interval.BYlO();
            HhGx current = segments.kqOD;
            while (current != null)
            {
                vliw other = ((MAXY.sAXd)current.AhGX).vAX5;
                if (other == null || !(other.BYlO() < end || (other.BYlO() == end && other.fYlu() <= start)))
                {
                    break;
                }
                current = current.ShGg();
            }
            if (current == null)
            {
                return segments.XqOG(segment);
            }
            return segments.qqO3(segment, current);
        }

        /// <summary>
        /// For a lower side, returns the smallest start among the segments on that side's axis; for
        /// an upper side, the largest end. With no segments it returns +MaxValue or -MaxValue.
        /// </summary>
        internal double f(int side)
        {
            bool ySide = MAXY.IsYSide(side);
            bool lowerSide = MAXY.IsLowerSide(side);
            double result = lowerSide ? 1.7976931348623157E+308 : (-1.7976931348623157E+308);
            qqOh segments = ySide ? this.ySegments : this.xSegments;
            HhGx current = (segments != null) ? segments.kqOD : null;
            while (current != null)
            {
                MAXY.sAXd segment = (MAXY.sAXd)current.AhGX;
                if (lowerSide)
                {
                    result = Math.Min(result, segment.vAX5.fYlu());
                }
                else
                {
                    result = Math.Max(result, segment.vAX5.BYlO());
                }
                current = current.ShGg();
            }
            return result;
        }

        /// <summary>
        /// Unforced, a lower limit only rises and an upper limit only falls; forced, any different
        /// value is taken. Neighbours beyond the opposite side are dirtied only if the old or new
        /// limit passes this node's opposite coordinate, because their own edge lies beyond it. On
        /// side 0 with rjse 200, a rise to 250 dirties them, but a rise to 150 does not.
        /// </summary>
        internal void a(int side, double value, bool force)
        {
            double previous = this.limits[side];
            bool changed;
            if (force)
            {
                changed = (value != previous);
            }
            else if (MAXY.IsLowerSide(side))
            {
                changed = (value > previous);
            }
            else
            {
                changed = (value < previous);
            }
            if (changed)
            {
                this.limits[side] = value;
                double opposite = this.GetCoordinate(this.node, MAXY.Opposite(side));
                int direction = MAXY.IsLowerSide(side) ? 1 : (-1);
                if (direction * opposite < direction * previous || direction * opposite < direction * value)
                {
                    this.InvalidateNeighbors(side);
                }
            }
        }

        /// <summary>
        /// Neighbours beyond the opposite side have this node on their own side with this index, so
        /// their bound for that index is marked dirty.
        /// </summary>
        private void InvalidateNeighbors(int side)
        {
            lqaY opposite = this.GetNeighbors()[MAXY.Opposite(side)];
            if (opposite != null)
            {
                for (int i = 0; i < opposite.a(); i++)
                {
                    ((wlMu)opposite.b(i)).sYlc().boundsDirty[side] = true;
                }
            }
        }

        /// <summary>
        /// Creates or clears the axis cache, fills it and marks it valid; callers check the valid
        /// flag first.
        /// </summary>
        private void RebuildBlockedRanges(vliw range, bool alongX)
        {
            if (alongX)
            {
                if (this.blockedXRanges == null)
                {
                    this.blockedXRanges = new qqOh();
                }
                else
                {
                    this.blockedXRanges.Clear();
                }
                this.CollectBlockedRanges(this.blockedXRanges, range, this.xSegments, true);
                this.blockedXRangesValid = true;
            }
            else
            {
                if (this.blockedYRanges == null)
                {
                    this.blockedYRanges = new qqOh();
                }
                else
                {
                    this.blockedYRanges.Clear();
                }
                this.CollectBlockedRanges(this.blockedYRanges, range, this.ySegments, false);
                this.blockedYRangesValid = true;
            }
        }

        /// <summary>
        /// Adds to blocked the merged intervals, within range, where a further segment would sit
        /// too close to this node's segments on that axis. A null or empty segment list adds
        /// nothing.
        /// </summary>
        private void CollectBlockedRanges(qqOh blocked, vliw range, qqOh segments, bool alongX)
        {
            if (segments == null || segments.kqOp())
            {
                return;
            }
            vliw snapped = (this.grid != null) ? this.grid.b(range, alongX) : range;
            if (snapped == null)
            {
                // When the grid leaves no position in range, the whole range, widened by spacing
                // at both ends, is blocked.
                blocked.Add(new vliw(range.fYlu() - this.spacing, range.BYlO() + this.spacing));
                return;
            }
            this.AssignPositions(segments, snapped, alongX);
            for (HhGx segmentNode = segments.kqOD; segmentNode != null; segmentNode = segmentNode.ShGg())
            {
                MAXY.sAXd segment = (MAXY.sAXd)segmentNode.AhGX;
                // A segment whose latest and earliest packed positions are less than twice spacing
                // apart leaves no room around it. For example, earliest 10, latest 14 and spacing
                // 5 block [9, 15].
                if (segment.hAXW - segment.NAXo < 2.0 * this.spacing)
                {
                    double start = segment.hAXW - this.spacing;
                    double end = segment.NAXo + this.spacing;
                    HhGx insertBefore = null;
                    HhGx current = blocked.kqOD;
                    // Intervals ending at or before start are passed over. The first one starting
                    // at or after end marks the insertion point. Any overlapping interval is
                    // removed and absorbed, while intervals that merely touch stay separate.
                    while (current != null)
                    {
                        vliw interval = (vliw)current.AhGX;
                        if (interval.fYlu() >= end)
                        {
                            insertBefore = current;
                            break;
                        }
                        if (interval.BYlO() <= start)
                        {
                            current = current.ShGg();
                        }
                        else
                        {
                            start = Math.Min(start, interval.fYlu());
                            end = Math.Max(end, interval.BYlO());
                            HhGx merged = current;
                            current = current.ShGg();
                            blocked.WqOM(merged);
                        }
                    }
                    vliw blockedRange = new vliw(start, end);
                    if (insertBefore == null)
                    {
                        blocked.XqOG(blockedRange);
                    }
                    else
                    {
                        blocked.qqO3(blockedRange, insertBefore);
                    }
                }
            }
        }

        /// <summary>
        /// Packs the segments twice, each within its own interval. Ascending from range's low end,
        /// each gets an earliest position NAXo at least spacing after the previous one, rounded up
        /// to the grid. Descending from the high end, each gets a latest position hAXW, rounded
        /// down. For example, low 0, spacing 10 and segments [0, 100] and [5, 100] give earliest
        /// positions 0 and 10.
        /// </summary>
        private void AssignPositions(qqOh segments, vliw range, bool alongX)
        {
            lqaY ascending = new lqaY(segments.Count);
            lqaY descending = new lqaY(segments.Count);
            HhGx current = segments.kqOD;
            while (current != null)
            {
                ascending.a(current.AhGX);
                descending.a(current.AhGX);
                current = current.ShGg();
            }
            double position = range.fYlu();
            while (ascending.a() > 0)
            {
                MAXY.sAXd lowest = this.RemoveLowest(ascending, position);
                double low = Math.Max(position, lowest.vAX5.fYlu());
                // Clamped to the segment's interval, so a crowded segment sits at its end even if
                // that is closer than spacing.
                low = Math.Min(low, lowest.vAX5.BYlO());
                lowest.NAXo = low;
                position = MAXY.b(low + this.spacing, alongX, this.grid);
            }
            position = range.BYlO();
            while (descending.a() > 0)
            {
                MAXY.sAXd highest = this.RemoveHighest(descending, position);
                double high = Math.Min(position, highest.vAX5.BYlO());
                high = Math.Max(high, highest.vAX5.fYlu());
                highest.hAXW = high;
                position = MAXY.a(high - this.spacing, alongX, this.grid);
            }
        }

        /// <summary>
        /// Removes and returns a segment with the lowest start. It stops at the first segment, in
        /// list order, whose start is at or below threshold, since that one can take the current
        /// position anyway.
        /// </summary>
        private MAXY.sAXd RemoveLowest(lqaY candidates, double threshold)
        {
            double lowest = 1.7976931348623157E+308;
            int index = 0;
            for (int i = 0; i < candidates.a(); i++)
            {
                MAXY.sAXd candidate = (MAXY.sAXd)candidates.b(i);
                if (candidate.vAX5.fYlu() < lowest)
                {
                    lowest = candidate.vAX5.fYlu();
                    index = i;
                    if (lowest <= threshold)
                    {
                        break;
                    }
                }
            }
            return (MAXY.sAXd)candidates.a(index);
        }

        private MAXY.sAXd RemoveHighest(lqaY candidates, double threshold)
        {
            double highest = -1.7976931348623157E+308;
            int index = 0;
            for (int i = candidates.a() - 1; i >= 0; i--)
            {
                MAXY.sAXd candidate = (MAXY.sAXd)candidates.b(i);
                if (candidate.vAX5.BYlO() > highest)
                {
                    highest = candidate.vAX5.BYlO();
                    index = i;
                    if (highest >= threshold)
                    {
                        break;
                    }
                }
            }
            return (MAXY.sAXd)candidates.a(index);
        }

        /// <summary>
        /// Rounds up to the next grid line on the axis, measured from the grid origin: origin 0,
        /// step 10 and value 23 give 30; a.() rounds down, giving 20.
        /// </summary>
        internal static double b(double value, bool alongX, Grid grid)
        {
            if (grid != null)
            {
                double origin = alongX ? grid.JliC() : grid.nlit();
                return Math.Ceiling((value - origin) / grid.Vlin()) * grid.Vlin() + origin;
            }
            return value;
        }

        internal static double a(double value, bool alongX, Grid grid)
        {
            if (grid != null)
            {
                double origin = alongX ? grid.JliC() : grid.nlit();
                return Math.Floor((value - origin) / grid.Vlin()) * grid.Vlin() + origin;
            }
            return value;
        }

        internal class sAXd
        {
            internal Ul7q lAXx;

            internal int IAXg;

            internal readonly vliw vAX5;

            internal double NAXo;

            internal double hAXW;

            /// <summary>
            /// Path segments and QlMh candidates snap with opposite CYV2 senses, so a path segment
            /// with CYV2 true and a candidate with CYV2 false both snap along x.
            /// </summary>
            internal sAXd(sl2H segment, Grid grid)
            {
                this.vAX5 = this.Snap(segment.dYVT(), grid, segment.CYV2);
                this.IAXg = 1;
            }

            internal sAXd(QlMh segment, Grid grid)
            {
                this.vAX5 = this.Snap(segment.wYlE, grid, !segment.CYV2);
                this.IAXg = 1;
            }

            private vliw Snap(vliw range, Grid grid, bool alongX)
            {
                if (grid != null)
                {
                    vliw snapped = grid.b(range, alongX);
                    if (snapped != null)
                    {
                        return snapped;
                    }
                }
                return range;
            }
        }

        /// <summary>
        /// Ties one path to one tracker: a() adds its segments, and c() takes them out again using
        /// the list nodes kept in between.
        /// </summary>
        internal class LAXM
        {
            private readonly ulb3 path;

            private HhGx pathNode;

            private lqaY segmentNodes;

            private readonly MAXY tracker;

            internal LAXM(MAXY tracker, ulb3 path)
            {
                this.tracker = tracker;
                this.path = path;
            }

            internal virtual void a()
            {
                // Re-registering first removes the earlier registration, so the use counts do not
                // double.
                if (this.pathNode != null)
                {
                    this.c();
                }
                if (this.tracker.paths == null)
                {
                    this.tracker.paths = new qqOh();
                }
                sl2H[] segments = this.path.OYqt();
                this.pathNode = this.tracker.paths.XqOG(this.path);
                this.segmentNodes = new lqaY(segments.Length);
                for (int i = 0; i < segments.Length; i++)
                {
                    sl2H segment = segments[i];
                    qqOh list = segment.CYV2 ? this.tracker.c() : this.tracker.b();
                    this.AddSegment(segment, list);
                    vliw range = segment.dYVT();
                    // Unforced, the lower limit on the segment's axis takes the interval start
                    // plus spacing only if that is higher. The upper limit takes the end less
                    // spacing only if that is lower.
                    if (segment.CYV2)
                    {
                        this.tracker.a(0, range.fYlu() + this.tracker.spacing, false);
                        this.tracker.a(2, range.BYlO() - this.tracker.spacing, false);
                    }
                    else
                    {
                        this.tracker.a(1, range.fYlu() + this.tracker.spacing, false);
                        this.tracker.a(3, range.BYlO() - this.tracker.spacing, false);
                    }
                    this.tracker.b(segment.CYV2);
                }
            }

            /// <summary>
            /// A segment with a key reuses an entry created with the same key object, matched by
            /// reference, and raises its count. Otherwise a new entry is inserted in order.
            /// </summary>
            private void AddSegment(sl2H segment, qqOh list)
            {
                object key = segment.LYVk();
                if (key != null)
                {
                    for (HhGx current = list.kqOD; current != null; current = current.ShGg())
                    {
                        MAXY.sAXd existing = (MAXY.sAXd)current.AhGX;
                        if (ReferenceEquals(existing.lAXx, key))
                        {
                            existing.IAXg++;
                            this.segmentNodes.a(current);
                            return;
                        }
                    }
                }
                MAXY.sAXd created = new MAXY.sAXd(segment, this.tracker.grid);
                // A key that is not an Ul7q is stored as null, so later segments carrying that key
                // never find this entry.
                created.lAXx = key as Ul7q;
                HhGx createdNode = this.tracker.a(created, list);
                this.segmentNodes.a(createdNode);
            }

            [SpecialName]
            public virtual ulb3 b()
            {
                return this.path;
            }

            /// <summary>
            /// Undoes a(): does nothing when not registered; otherwise drops the path and one use
            /// of each segment's entry.
            /// </summary>
            internal virtual void c()
            {
                if (this.pathNode != null)
                {
                    this.tracker.paths.WqOM(this.pathNode);
                    this.pathNode = null;
                    sl2H[] segments = this.path.OYqt();
                    for (int i = 0; i < segments.Length; i++)
                    {
                        sl2H segment = segments[i];
                        // Relies on OYqt() returning the same segments in the same order as when
                        // a() ran.
                        HhGx segmentNode = (HhGx)this.segmentNodes.b(i);
                        MAXY.sAXd entry = (MAXY.sAXd)segmentNode.AhGX;
                        entry.IAXg--;
                        if (entry.IAXg == 0)
                        {
                            // Once an entry is unused, it leaves its axis list, that axis's
                            // blocked ranges are dropped, and both limits are recomputed from the
                            // remaining segments. The recompute is forced so the limits can move
                            // back outward; with no segments left they return to their unbounded
                            // starting values.
                            if (segment.CYV2)
                            {
                                this.tracker.xSegments.WqOM(segmentNode);
                                this.tracker.b(true);
                                double upper = this.tracker.f(0) - this.tracker.spacing;
                                this.tracker.a(2, upper, true);
                                double lower = this.tracker.f(2) + this.tracker.spacing;
                                this.tracker.a(0, lower, true);
                            }
                            else
                            {
                                this.tracker.ySegments.WqOM(segmentNode);
                                this.tracker.b(false);
                                double upper = this.tracker.f(1) - this.tracker.spacing;
                                this.tracker.a(3, upper, true);
                                double lower = this.tracker.f(3) + this.tracker.spacing;
                                this.tracker.a(1, lower, true);
                            }
                        }
                    }
                    this.segmentNodes = null;
                }
            }
        }
    }

    /// <summary>
    /// Orders edges by distance band with closer ends first, then by higher port score, then by
    /// shorter length.
    /// </summary>
    internal class tAXX : IComparer<object>
    {
        private readonly XqXT portScores;

        private readonly LqyC layout;

        /// <summary>
        /// Walks each edge from layout.Cjbp() and stores the sum of its source and target port
        /// scores. Each side scores 0, 1 or 3, so totals range from 0 to 6.
        /// </summary>
        public tAXX(LqyC layout, QlNU constraints)
        {
            this.layout = layout;
            this.portScores = uhOT.ahOd();
            fqJR cursor = layout.Cjbp();
            while (cursor.vj5N())
            {
                Edge edge = cursor.SjnK;
                FAwc ports = constraints.AjkV(edge);
                IList<object> sourcePorts = ports.a(true);
                IList<object> targetPorts = ports.a(false);
                int score = this.ScorePorts(sourcePorts) + this.ScorePorts(targetPorts);
                this.portScores.SetInt(edge, score);
                cursor.fj57();
            }
        }

        /// <summary>
        /// Bands lengths below 100 as 3, below 1000 as 2, and all others as 1; a higher band sorts
        /// first.
        /// </summary>
        private int DistanceCategory(double distance)
        {
            if (distance < 100.0)
            {
                return 3;
            }
            if (distance < 1000.0)
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// A side scores 0 when it has no port list, when mqf8.b holds for it, or when any port's
        /// WjI7() is 255. Otherwise it scores 1 if any port has XjIk false, and 3 if all have it
        /// true.
        /// </summary>
        private int ScorePorts(IList<object> ports)
        {
            if (ports == null || mqf8.b<object>(ports))
            {
                return 0;
            }
            bool hasUnfixed = false;
            IIterator cursor = mqf8.c<object>(ports);
            while (cursor.HasNext())
            {
                LllN port = (LllN)cursor.Next();
                if (port.WjI7() == (lqzF)255)
                {
                    return 0;
                }
                if (!port.XjIk)
                {
                    hasUnfixed = true;
                }
            }
            return hasUnfixed ? 1 : 3;
        }

        /// <summary>
        /// Lengths are recomputed from JjK9 on every call, while scores come from the constructor.
        /// Lengths 50 and 500 fall in bands 3 and 2, so the first sorts first whatever the scores.
        /// With equal bands and scores, the shorter edge leads.
        /// </summary>
        public virtual int Compare(object x, object y)
        {
            Edge first = (Edge)x;
            Edge second = (Edge)y;
            double firstLength = fhpl.Distance(this.layout.JjK9(first.Source), this.layout.JjK9(first.Target));
            double secondLength = fhpl.Distance(this.layout.JjK9(second.Source), this.layout.JjK9(second.Target));
            int firstCategory = this.DistanceCategory(firstLength);
            int secondCategory = this.DistanceCategory(secondLength);
            if (firstCategory < secondCategory)
            {
                return 1;
            }
            if (secondCategory < firstCategory)
            {
                return -1;
            }
            int firstScore = this.portScores.GetInt(first);
            int secondScore = this.portScores.GetInt(second);
            if (firstScore < secondScore)
            {
                return 1;
            }
            if (secondScore < firstScore)
            {
                return -1;
            }
            if (firstLength < secondLength)
            {
                return -1;
            }
            if (secondLength < firstLength)
            {
                return 1;
            }
            return 0;
        }
    }
}
