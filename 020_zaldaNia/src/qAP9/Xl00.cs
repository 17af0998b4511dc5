/*
 * Assigns parallel segments to numbered tracks between two bounding coordinates and converts each
 * track back to a coordinate. uYHT sets the bounds, and the constructor calls it. Callers then
 * register single segments with LYH0 and grouped ones with AYH6, and call EYHe; track queries
 * reflect the assignment only after that. EYHe merges each group into one spanning segment and
 * sorts all segments with SegmentComparer, by which side of the center their ends lie on and by
 * how their spans nest. It then stacks them on a shared height profile so overlapping segments get
 * increasing tracks. Lookups go through segmentsByKey and fall back from a member key to its
 * group's merged segment.
 */
namespace qAP9
{
    public class Xl00
    {
        /// <summary>
        /// Holds the al6i argument cast to sbyte. When it is 0, LYH0 and AYH6 swap the coordinates
        /// of each incoming point with fhpl.Swap before using it.
        /// </summary>
        private sbyte orientation;
        /// <summary>
        /// Maps a single segment's key to its Segment. After EYHe it also maps each group object to
        /// its merged Segment.
        /// </summary>
        private System.Collections.Generic.IDictionary<object, object> segmentsByKey;
        /// <summary>
        /// Every Segment to be sorted and tracked, including the merged group segments that
        /// AddGroupSegments appends.
        /// </summary>
        private System.Collections.Generic.IList<object> segments;
        /// <summary>
        /// minCoordinate and maxCoordinate are the ordered bounds given to uYHT, and sYH2 spreads
        /// tracks linearly between them.
        /// </summary>
        private double minCoordinate;
        /// <summary>
        /// Midpoint of the bounds. GetSide compares the cross coordinates of segment ends against
        /// it.
        /// </summary>
        private double centerCoordinate;
        private double maxCoordinate;
        /// <summary>
        /// Highest track assigned so far, or -1 after a reset.
        /// </summary>
        private int maxTrack;
        /// <summary>
        /// Maps a group id to its qqOh member list.
        /// </summary>
        private System.Collections.Generic.IDictionary<object, object> groupsById;
        private System.Collections.Generic.IList<object> groups;
        /// <summary>
        /// Maps a member key to its group list, so GetSegment can resolve a member to the group's
        /// merged segment.
        /// </summary>
        private System.Collections.Generic.IDictionary<object, object> groupByKey;
        /// <summary>
        /// Keys of registered single segments, plus the member keys of every group once EYHe has
        /// run.
        /// </summary>
        private System.Collections.Generic.ISet<object> keys;
        /// <summary>
        /// With collapseShortSegments set, AssignTrack puts any segment whose two rhp3 values
        /// differ by less than shortSegmentThreshold straight onto track 0.
        /// </summary>
        private bool collapseShortSegments = true;
        private double shortSegmentThreshold = 0.5;
        /// <summary>
        /// Creates empty containers and delegates bound setup to uYHT, so a new instance starts in
        /// the same state as a reset one.
        /// </summary>
        public Xl00(double b, double c, al6i d = al6i.Horizontal)
        {
            groupsById = new Bqwq();
            groups = new Lqf3();
            groupByKey = new Bqwq();
            keys = new oqwb();
            segmentsByKey = new Bqwq(11);
            segments = new Lqf3(62);
            uYHT(b, c, d);
        }
        /// <summary>
        /// Clears all registrations and earlier results and sets the bounds. The bounds may come in
        /// either order, e.g. 100 and 20 give min 20, max 100 and center 60.
        /// </summary>
        public virtual void uYHT(double b, double c, al6i d = al6i.Horizontal)
        {
            keys.Clear();
            groupByKey.Clear();
            groups.Clear();
            groupsById.Clear();
            minCoordinate = System.Math.Min(b, c);
            maxCoordinate = System.Math.Max(b, c);
            centerCoordinate = (b + c) / 2d;
            orientation = (sbyte)d;
            segmentsByKey.Clear();
            segments.Clear();
            maxTrack = -1;
        }
        /// <summary>
        /// Registers one independent segment, storing its ends so that Start.rhp3 is not greater
        /// than End.rhp3. Registering the same key again overwrites the map entry but appends
        /// another Segment to segments.
        /// </summary>
        public virtual void LYH0([NotNull] object key, [NotNull] fhpl p1, [NotNull] fhpl p2)
        {
            // The swap happens before the ordering test, so the ordering uses the swapped
            // coordinates.
            if (orientation == 0) {
                p1 = fhpl.Swap(p1);
                p2 = fhpl.Swap(p2);
            }
            Segment segment;
            if (p1.rhp3 > p2.rhp3) {
                segment = new Segment(key, p2, p1);
            } else {
                segment = new Segment(key, p1, p2);
            }
            segmentsByKey[key] = segment;
            segments.Add(segment);
            keys.Add(key);
        }
        /// <summary>
        /// Adds a member segment to the group named by groupId. Members live only in the group list
        /// until EYHe merges them into one Segment stored under the group object.
        /// </summary>
        public virtual void AYH6([NotNull] object key, [NotNull] object groupId, [NotNull] fhpl p1, [NotNull] fhpl p2)
        {
            if (orientation == 0) {
                p1 = fhpl.Swap(p1);
                p2 = fhpl.Swap(p2);
            }
            // A null lookup result is taken as an unknown id, and the group list is created then.
            qqOh group = (qqOh)groupsById[groupId];
            if (group == null) {
                group = new qqOh();
                groupsById[groupId] = group;
                groups.Add(group);
            }
            if (p1.rhp3 > p2.rhp3) {
                group.Add(new Segment(key, p2, p1));
            } else {
                group.Add(new Segment(key, p1, p2));
            }
            // Lets GetSegment map this member key to its group.
            groupByKey[key] = group;
        }
        /// <summary>
        /// Iterates the registered keys. Group member keys appear here only after EYHe.
        /// </summary>
        internal virtual IIterator SYHv()
        {
            return mqf8.c<object>(keys);
        }
        public virtual bool yYHB([NotNull] object key)
        {
            return keys.Contains(key);
        }
        /// <summary>
        /// True only once EYHe has stored a merged segment under the group object, not merely after
        /// the id was used in AYH6.
        /// </summary>
        public virtual bool qYHE([NotNull] object groupId)
        {
            object group = groupsById[groupId];
            return group != null && segmentsByKey.ContainsKey(group);
        }
        /// <summary>
        /// Merges the groups, sorts every segment, then assigns tracks in sorted order against one
        /// shared profile.
        /// </summary>
        public virtual void EYHe()
        {
            if (groupsById.Count > 0) {
                AddGroupSegments();
            }
            // The copy also records the lowest start and the highest end over all segments, which
            // become the profile's sentinels.
            Segment[] sorted = new Segment[segments.Count];
            double minStart = double.MaxValue;
            double maxEnd = double.MinValue;
            for (int i = segments.Count - 1; i >= 0; i--) {
                sorted[i] = (Segment)segments[i];
                maxEnd = System.Math.Max(maxEnd, sorted[i].End.rhp3);
                minStart = System.Math.Min(minStart, sorted[i].Start.rhp3);
            }
            Mqfm.a((System.Array)sorted, (System.Collections.Generic.IComparer<object>)new SegmentComparer(this));
            // The profile starts as two sentinel points at height -1 covering every segment, so a
            // segment that crosses nothing gets height -1 + 1 = 0.
            qqOh profile = new qqOh();
            profile.bqOR(new ProfilePoint(minStart, -1d));
            profile.XqOG(new ProfilePoint(maxEnd, -1d));
            for (int i = 0; i < sorted.Length; i++) {
                AssignTrack(profile, sorted[i]);
            }
        }
        /// <summary>
        /// Builds one Segment per group covering the smallest member start to the largest member
        /// end, stores it under the group object and appends it to segments.
        /// </summary>
        private void AddGroupSegments()
        {
            for (int groupIndex = groups.Count - 1; groupIndex >= 0; groupIndex--) {
                double minStart = double.MaxValue;
                double maxEnd = double.MinValue;
                // minCross starts at double.MaxValue and maxCross at double.MinValue, so the first
                // member sets both.
                double minCross = minStart;
                double maxCross = maxEnd;
                // Both side flags default to the low side. The member with the smallest start sets
                // the first flag, and the one with the largest end sets the second.
                bool startOnLowSide = true;
                bool endOnLowSide = true;
                qqOh group = (qqOh)groups[groupIndex];
                HhGx cell;
                for (cell = group.kqOD; cell != null; cell = cell.ShGg()) {
                    Segment member = (Segment)cell.AhGX;
                    if (member.Start.LhpO < minCross) {
                        minCross = member.Start.LhpO;
                    }
                    if (member.End.LhpO < minCross) {
                        minCross = member.End.LhpO;
                    }
                    if (member.Start.LhpO > maxCross) {
                        maxCross = member.Start.LhpO;
                    }
                    if (member.End.LhpO > maxCross) {
                        maxCross = member.End.LhpO;
                    }
                    if (member.Start.rhp3 < minStart) {
                        minStart = member.Start.rhp3;
                        // startOnLowSide becomes true when this member starts below the center,
                        // which is sides 0 and 1.
                        sbyte startSide = member.GetSide(centerCoordinate);
                        startOnLowSide = startSide == 1 || startSide == 0;
                    }
                    if (member.End.rhp3 > maxEnd) {
                        maxEnd = member.End.rhp3;
                        sbyte endSide = member.GetSide(centerCoordinate);
                        // endOnLowSide becomes true when this member ends below the center, which
                        // is sides 0 and 2.
                        endOnLowSide = endSide == 2 || endSide == 0;
                    }
                    // Member keys become visible through SYHv and yYHB from here on.
                    keys.Add(member.Key);
                }
                // Each end of the merged segment takes the cross extreme of its side. For example,
                // with cross values from 10 to 40 and a low-side start, the start's cross value is
                // 10.
                fhpl start = new fhpl(minStart, startOnLowSide ? minCross : maxCross);
                fhpl end = new fhpl(maxEnd, endOnLowSide ? minCross : maxCross);
                Segment groupSegment = new Segment(group, start, end);
                segmentsByKey[group] = groupSegment;
                segments.Add(groupSegment);
            }
        }
        /// <summary>
        /// Maps the key's track linearly onto the bounds. With bounds 0 and 100 and maxTrack 4,
        /// track 1 gives 25; with only track 0, the result is the midpoint.
        /// </summary>
        public virtual double sYH2([NotNull] object key)
        {
            if (maxTrack == 0) {
                return (minCoordinate + maxCoordinate) * 0.5;
            }
            return minCoordinate + (double)qYHM(key) / maxTrack * (maxCoordinate - minCoordinate);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual int SYHi()
        {
            // Number of tracks. It is 0 before any assignment because maxTrack starts at -1.
            return maxTrack + 1;
        }
        public virtual int qYHM([NotNull] object key)
        {
            return GetSegment(key).Track;
        }
        /// <summary>
        /// Resolves the id to the group object, because the merged segment is keyed by that object
        /// in segmentsByKey.
        /// </summary>
        public virtual int zYHN([NotNull] object groupId)
        {
            return qYHM(groupsById[groupId]);
        }
        /// <summary>
        /// Places one segment on the profile, a list of points whose Y is the height in effect from
        /// that point on. The track is the highest height under the segment's span plus one.
        /// </summary>
        private void AssignTrack(qqOh profile, Segment segment)
        {
            // Short segments skip the profile entirely, so they neither raise it nor block later
            // segments.
            if (collapseShortSegments && System.Math.Abs(segment.Start.rhp3 - segment.End.rhp3) < shortSegmentThreshold) {
                segment.Track = 0;
                maxTrack = System.Math.Max(maxTrack, 0);
                return;
            }
            // The start point is marked low-side when the segment starts below the center, and the
            // end point when it ends below it. These flags drive the neighbour checks further
            // down.
            sbyte side = segment.GetSide(centerCoordinate);
            ProfilePoint start = new ProfilePoint(segment.Start.X, segment.Start.Y, side == 0 || side == 1);
            ProfilePoint end = new ProfilePoint(segment.End.X, segment.End.Y, side == 2 || side == 0);
            HhGx cell = profile.kqOD;
            ProfilePoint point = (ProfilePoint)cell.AhGX;
            double height = point.Y;
            // Walks to the first profile point not before start.X, remembering the height of the
            // last point passed.
            while (start.X > point.X) {
                height = point.Y;
                cell = cell.ShGg();
                point = (ProfilePoint)cell.AhGX;
            }
            // start goes into the profile at that position. Its height is replaced once the final
            // height is known.
            HhGx inserted = profile.qqO3(start, cell);
            double lastHeight = height;
            // Each profile point up to end.X is handed to WqOM, while the loop collects the
            // highest height covered and the height of the last such point. The loop stops early
            // if the list runs out.
            while (end.X >= point.X) {
                lastHeight = point.Y;
                height = System.Math.Max(lastHeight, height);
                profile.WqOM(cell);
                cell = cell.ShGg();
                if (cell == null) {
                    break;
                }
                point = (ProfilePoint)cell.AhGX;
            }
            // If the point before start lies within 5 units and belongs to the other side, the
            // height of the point before that one is also taken into the maximum.
            if (inserted.dhG5() != null) {
                ProfilePoint previous = (ProfilePoint)inserted.dhG5().AhGX;
                if (previous.X + 5d > start.X && previous.onLowSide != start.onLowSide && inserted.dhG5().dhG5() != null) {
                    previous = (ProfilePoint)inserted.dhG5().dhG5().AhGX;
                    height = System.Math.Max(height, previous.Y);
                }
            }
            // Likewise, a following point within 5 units past end that belongs to the other side
            // raises height to its own height.
            if (inserted.ShGg() != null) {
                ProfilePoint next = (ProfilePoint)inserted.ShGg().AhGX;
                if (next.X - 5d < end.X && next.onLowSide != end.onLowSide) {
                    height = System.Math.Max(height, next.Y);
                }
            }
            // The span gets height + 1. A point added at its end restores lastHeight, the height
            // in effect where the span ends.
            inserted.AhGX = new ProfilePoint(segment.Start.X, height + 1d, start.onLowSide);
            profile.WqOm(new ProfilePoint(segment.End.X, lastHeight, end.onLowSide), inserted);
            // For example, a first segment over the -1 sentinels gets height 0, and a second
            // segment overlapping it then finds 0 and gets 1.
            segment.Track = (int)gqw7.d(height + 1d);
            maxTrack = System.Math.Max(maxTrack, segment.Track);
        }
        /// <summary>
        /// Tries the single-segment map first, then the key's group. A member key finds a segment
        /// only after EYHe has stored its group's merged segment, and a key known to neither throws
        /// ArgumentException.
        /// </summary>
        private Segment GetSegment(object key)
        {
            Segment segment = (Segment)segmentsByKey[key];
            if (segment != null) {
                return segment;
            }
            object group = groupByKey[key];
            if (group == null) {
                throw new System.ArgumentException("No such key registered!");
            }
            return (Segment)segmentsByKey[group];
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool UYHk()
        {
            return collapseShortSegments;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void qYHc(bool b)
        {
            // Takes effect at the next EYHe.
            collapseShortSegments = b;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual double aYHx()
        {
            return shortSegmentThreshold;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void pYHg(double b)
        {
            // Any value is accepted. At 0 or below, no segment counts as short, because the span
            // is compared with <.
            shortSegmentThreshold = b;
        }
        /// <summary>
        /// Profile entry whose Y is a height. onLowSide records whether the point came from a
        /// segment end below the center; the two-argument form defaults it to true, as the
        /// sentinels use.
        /// </summary>
        private class ProfilePoint : fl0g
        {
            internal bool onLowSide;
            public ProfilePoint(double x, double y) : this(x, y, true) { }
            internal ProfilePoint(double x, double y, bool onLowSide) : base(x, y) { this.onLowSide = onLowSide; }
        }
        /// <summary>
        /// Orders segments first by GetSide code, then within one side by how their spans overlap,
        /// nest or are disjoint.
        /// </summary>
        private class SegmentComparer : System.Collections.Generic.IComparer<object>, aA0I.pA6A
        {
            private readonly Xl00 router;
            public virtual int Compare(object b, object c)
            {
                Segment first = (Segment)b;
                Segment second = (Segment)c;
                sbyte firstSide = first.GetSide(router.centerCoordinate);
                sbyte secondSide = second.GetSide(router.centerCoordinate);
                if (firstSide != secondSide) {
                    // Segments with different side codes are ordered by aA0I.a on the codes, which
                    // keeps each side together.
                    return aA0I.a(firstSide, secondSide);
                }
                double firstStart = first.Start.rhp3;
                double firstEnd = first.End.rhp3;
                double secondStart = second.Start.rhp3;
                double secondEnd = second.End.rhp3;
                switch (firstSide) {
                // Both ends at or above the center: an enclosing span comes before the span it
                // encloses. Of two disjoint spans, the one that ends before the other starts comes
                // first.
                case 3:
                    if (firstStart < secondStart) {
                        if (firstEnd > secondEnd) {
                            return -1;
                        }
                    }
                    if (secondStart < firstStart) {
                        if (secondEnd > firstEnd) {
                            return 1;
                        }
                    }
                    if (firstEnd < secondStart) {
                        return -1;
                    }
                    if (secondEnd < firstStart) {
                        return 1;
                    }
                    return CompareByExtent(first, second);
                // Start below and end above: of two staggered spans, the one starting and ending
                // later comes first, e.g. [2,8] before [1,6]. Nested spans with distinct ends put
                // the earlier start first, equal ends put the later start first, and equal starts
                // put the later end first.
                case 1:
                    if (firstStart > secondStart) {
                        if (firstEnd > secondEnd) {
                            return -1;
                        }
                    }
                    if (secondStart > firstStart) {
                        if (secondEnd > firstEnd) {
                            return 1;
                        }
                    }
                    if (firstStart != secondStart) {
                        if (firstEnd != secondEnd) {
                            return firstStart <= secondStart ? -1 : 1;
                        }
                        return firstStart > secondStart ? -1 : 1;
                    }
                    return firstEnd > secondEnd ? -1 : 1;
                // Start above and end below: staggered spans put the earlier one first, e.g. [1,6]
                // before [2,8]. Nested spans with distinct ends put the later start first, equal
                // ends put the earlier start first, and equal starts put the earlier end first.
                case 2:
                    if (firstStart < secondStart) {
                        if (firstEnd < secondEnd) {
                            return -1;
                        }
                    }
                    if (secondStart < firstStart) {
                        if (secondEnd < firstEnd) {
                            return 1;
                        }
                    }
                    if (firstStart != secondStart) {
                        if (firstEnd != secondEnd) {
                            return firstStart >= secondStart ? -1 : 1;
                        }
                        return firstStart < secondStart ? -1 : 1;
                    }
                    return firstEnd < secondEnd ? -1 : 1;
                // Both ends below the center: an enclosed span comes before the span enclosing it,
                // the reverse of side 3. Disjoint spans still put the earlier one first.
                case 0:
                    if (firstStart > secondStart) {
                        if (firstEnd < secondEnd) {
                            return -1;
                        }
                    }
                    if (secondStart > firstStart) {
                        if (secondEnd < firstEnd) {
                            return 1;
                        }
                    }
                    if (firstEnd < secondStart) {
                        return -1;
                    }
                    if (secondEnd < firstStart) {
                        return 1;
                    }
                    return CompareByExtent(first, second);
                default:
                    return CompareByExtent(first, second);
                }
            }
            /// <summary>
            /// Compares starts and ends with aA0I.uA6H. When both differ, the start order decides;
            /// when only the starts differ, that order is inverted; when the starts tie, the end
            /// order decides.
            /// </summary>
            private static int CompareByExtent(Segment first, Segment second)
            {
                int startOrder = aA0I.uA6H(first.Start.rhp3, second.Start.rhp3);
                int endOrder = aA0I.uA6H(first.End.rhp3, second.End.rhp3);
                if (startOrder != 0) {
                    return endOrder != 0 ? startOrder : -startOrder;
                }
                return endOrder;
            }
            internal SegmentComparer(Xl00 router) { this.router = router; }
        }
        /// <summary>
        /// A key with its two end points in ascending rhp3 order, plus the track that AssignTrack
        /// gives it.
        /// </summary>
        internal class Segment
        {
            internal object Key;
            internal fhpl Start;
            internal fhpl End;
            internal int Track;
            internal Segment(object key, fhpl start, fhpl end)
            {
                Key = key;
                Start = start;
                End = end;
            }
            /// <summary>
            /// Codes where the ends lie relative to center by their LhpO values: 0 means both
            /// below, 1 start below and end at or above, 2 start at or above and end below, 3 both
            /// at or above.
            /// </summary>
            internal virtual sbyte GetSide(double center)
            {
                if (Start.LhpO < center) {
                    return End.LhpO < center ? (sbyte)0 : (sbyte)1;
                }
                return End.LhpO < center ? (sbyte)2 : (sbyte)3;
            }
        }
    }
}
