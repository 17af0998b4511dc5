using System;
using System.Collections;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Router
{
    public partial class OrthogonalEdgeRouter2 : LayoutStage
    {
        private sealed partial class EdgeOrderComparer : IComparer
        {
            public int Compare(Object o1, Object o2)
            {
                var e1 = (Edge)o1;
                var e2 = (Edge)o2;
                Node s1 = e1.GetOpposite(AnchorNode);
                Node s2 = e2.GetOpposite(AnchorNode);
                var n1 = (EdgeRouteInfo)Router.infoMap.Get(s1);
                var n2 = (EdgeRouteInfo)Router.infoMap.Get(s2);
                // Edges without route info are placed by a geometry value of the source or target
                // node, depending on whether the opposite node is the reference node.
                Node t1 = s1 == ReferenceNode ? Router.sourceNode : Router.targetNode;
                Node t2 = s2 == ReferenceNode ? Router.sourceNode : Router.targetNode;
                // Edges with route info are ordered by the midpoint of the two values from their
                // info.
                double p1 = n1 != null ? 0.5*(n1.z() + n1.q()) : (RouteInfo.aa() ? Router.geometry.bbqcgsllfo(t1) : Router.geometry.rpfjjhppok(t1));
                double p2 = n2 != null ? 0.5*(n2.z() + n2.q()) : (RouteInfo.aa() ? Router.geometry.bbqcgsllfo(t2) : Router.geometry.rpfjjhppok(t2));
                if (p1 > p2) return 1; else if (p1 < p2) return -1; else return 0;
            }
        }
        private sealed class SegmentEndpointComparer : IComparer
        {
            public SegmentEndpointComparer()
            {
            }
            public int Compare(Object o1, Object o2)
            {
                var h1 = (EdgeSegment)o1;
                var h2 = (EdgeSegment)o2;
                // Segments are ordered by start Y only. Their end points are not compared.
                return SortHelper.Compare(h1.Start.YValue, h2.Start.YValue);
            }
        }

        private sealed class CrossingCountComparer : IComparer
        {
            readonly int[] Indexes;
            public CrossingCountComparer(int[] indexes)
            {
                Indexes = indexes;
            }
            public int Compare(Object o1, Object o2)
            {
                Edge d1 = (Edge)o1;
                Edge d2 = (Edge)o2;
                // The arguments are swapped, so edges with higher mapped values sort first.
                return SortHelper.Compare(Indexes[d2.Index], Indexes[d1.Index]);
            }
        }

        internal class EdgeSegment
        {
            internal Point2D Start;
            internal Point2D End;
            internal Edge SourceEdge;

            internal EdgeSegment(Point2D start, Point2D end, Edge sourceEdge)
            {
                Start = start;
                End = end;
                SourceEdge = sourceEdge;
            }
        }
    }

    /// <summary>
    /// Assigns sub channels to the connections registered in a channel.
    /// 
    /// Connections whose intervals overlap along the channel are put into
    /// different sub channels, so that they do not share the same coordinate.
    /// Connections may be registered as part of a group, in which case the whole
    /// group occupies a single sub channel.
    /// </summary>
    public class SubChannelAssigner
    {
        private sbyte channelOrientation;
        private DataMap channelSegments;
        private zaldaNia.jalsaTro.Util.IList segmentList;
        private double minValue;
        private double centerValue;
        private double maxValue;
        private int maxSubChannel;
        private DataMap groupLists;
        private zaldaNia.jalsaTro.Util.IList groupListList;
        private DataMap keyToGroupList;
        private ISet registeredKeys;
        private bool epsilonChannelIgnored = true;
        private double epsilon = 0.5;

        /// <summary>
        /// This method constructs a <see cref="SubChannelAssigner"/> instance.
        /// </summary>
        /// <param name="min">The minimum value of the channel</param>
        /// <param name="max">The maximum value of the channel</param>
        public SubChannelAssigner(double min, double max) : this(min, max, LineOrientation.Horizontal)
        {
        }

        /// <summary>
        /// This method constructs a <see cref="SubChannelAssigner"/> instance.
        /// </summary>
        /// <param name="min">The minimum value of the channel</param>
        /// <param name="max">The maximum value of the channel</param>
        /// <param name="orientation">
        /// Indicates whether the <see cref="SubChannelAssigner"/> instance is used for determining
        /// either horizontal positions in a vertical channel or
        /// if it is used for determining vertical positions in a horizontal channel.
        /// </param>
        public SubChannelAssigner(double min, double max, LineOrientation orientation)
        {
            groupLists = new BusMap();
            groupListList = new ObjectList();
            keyToGroupList = new BusMap();
            registeredKeys = new NodeSet();
            channelSegments = new BusMap(11);
            segmentList = new ObjectList(62);
            Initialize(min, max, orientation);
        }

        /// <summary>
        /// Resets the instance to process a new channel.
        /// </summary>
        /// <param name="min">The minimum value of the new channel</param>
        /// <param name="max">The maximum value of the new channel</param>
        /// <param name="orientation">
        /// Indicates whether the <see cref="SubChannelAssigner"/> instance is used for determining
        /// either horizontal positions in a vertical channel or
        /// if it is used for determining vertical positions in a horizontal channel.
        /// </param>
        public virtual void Initialize(double min, double max, LineOrientation orientation)
        {
            this.registeredKeys.Clear();
            this.keyToGroupList.Clear();
            this.groupListList.Clear();
            groupLists.Clear();
            // Min and max are normalized, so the channel bounds may be given in either order.
            minValue = Math.Min(min, max);
            this.maxValue = Math.Max(min, max);
            this.centerValue = (min + max)*0.5d;
            channelOrientation = (sbyte) orientation;
            channelSegments.Clear();
            segmentList.Clear();
            // -1 marks that no lane has been assigned yet, so SubChannelCount is 0 before
            // AssignSubChannels.
            maxSubChannel = -1;
        }

        /// <summary>
        /// Registers an connection between two points and an element it belongs to
        /// in question.
        /// </summary>
        /// <param name="key">
        /// The key for identifying the element this connection belongs to. If the connection
        /// belongs to an edge, the key is the edge instance.
        /// </param>
        /// <param name="p1">
        /// One endpoint of the connection this process should try to assign a space in the channel to.
        /// </param>
        /// <param name="p2">
        /// The other endpoint of the connection this method should try to assign a space in the channel to.
        /// </param>
        public virtual void AddSegment(Object key, Point2D p1, Point2D p2)
        {
            ChannelSegment q;
            // For orientation 0 the points are transposed, so that X always runs along the channel
            // and Y across it.
            if (channelOrientation == 0)
            {
                p1 = Point2D.Transpose(p1);
                p2 = Point2D.Transpose(p2);
            }
            // Start is kept at the smaller X, and the interval logic relies on this.
            if (p1.XValue <= p2.XValue)
            {
                q = new ChannelSegment(key, p1, p2);
            }
            else
            {
                q = new ChannelSegment(key, p2, p1);
            }
            // A key added twice replaces the earlier map entry, but both segments stay in
            // segmentList.
            channelSegments.Put(key, q);
            segmentList.Add(q);
            registeredKeys.Add(key);
        }

        /// <summary>
        /// Registers an connection between two points and an element it belongs to
        /// in question specifying a group whose path this connection should fit in.
        /// </summary>
        /// <param name="key">
        /// The key for identifying the element this connection belongs to. If the connection
        /// belongs to an edge, the key is the edge instance.
        /// </param>
        /// <param name="groupId">The key for identifying the group this connection belongs to</param>
        /// <param name="p1">
        /// One endpoint of the connection this process should try to assign a space in the channel to.
        /// </param>
        /// <param name="p2">
        /// The other endpoint of the connection this method should try to assign a space in the channel to.
        /// </param>
        public virtual void AddGroupedSegment(Object key, Object groupId, Point2D p1, Point2D p2)
        {
            DoublyLinkedList q;
            if (channelOrientation == 0)
            {
                p1 = Point2D.Transpose(p1);
                p2 = Point2D.Transpose(p2);
            }
            q = (DoublyLinkedList) groupLists.Get(groupId);
            if (q == null)
            {
                q = new DoublyLinkedList();
                groupLists.Put(groupId, q);
                groupListList.Add(q);
            }
            if (p1.XValue <= p2.XValue)
            {
                q.Add(new ChannelSegment(key, p1, p2));
            }
            else
            {
                q.Add(new ChannelSegment(key, p2, p1));
            }
            // Every member key maps to its group list, which is how FindSegment resolves a member
            // to the merged group segment.
            keyToGroupList.Put(key, q); // maps id to cell-list
        }

        public virtual IIterator GetKeys()
        {
            return registeredKeys.GetIterator();
        }

        /// <summary>
        /// Returns whether a certain key has been registered in this channel.
        /// </summary>
        /// <param name="key">A registered key</param>
        /// <returns>
        /// true if a connection with this id has been registered in this channel
        /// </returns>
        public virtual bool ContainsKey(Object key)
        {
            return registeredKeys.Contains(key);
        }

        /// <summary>
        /// Returns whether the group with the given key has been combined into a single connection of this channel.
        /// </summary>
        /// <param name="groupKey">The key identifying the group</param>
        /// <returns>true if the group has been registered and combined</returns>
        public virtual bool ContainsGroup(Object groupKey)
        {
            Object l = groupLists.Get(groupKey);
            return l != null && channelSegments.ContainsKey(l);
        }

        /// <summary>
        /// Determines the sub channel that should be occupied by any connections
        /// in this channel.
        /// </summary>
        public virtual void AssignSubChannels()
        {
            // Each group is first merged into one spanning segment. It is added to segmentList so
            // it takes part in the sort and the lane assignment like any single connection.
            if (groupLists.Size() > 0)
            {
                for (int l = groupListList.Count - 1; l >= 0; l--)
                {
                    CreateGroupSegment((DoublyLinkedList) groupListList.Get(l));
                }
            }
            ChannelSegment[] chs = new ChannelSegment[segmentList.Count];
            double min = double.MaxValue;
            double max = double.MinValue;
            for (int l = segmentList.Count - 1; l >= 0; l--)
            {
                chs[l] = (ChannelSegment) segmentList.Get(l);
                max = Math.Max(max, chs[l].End.XValue);
                min = Math.Min(min, chs[l].Start.XValue);
            }
            // Order matters: the comparer places segments whose ends bend the same way next to
            // each other. Nested segments are placed so that the enclosing one is inserted first
            // or last, and this decides which lane each segment gets.
            SortHelper.Sort(chs, new SegmentOrderComparer(this));
            var s = new DoublyLinkedList();
            // Sentinel boundaries at the overall extent start at level -1, so InsertSegment always
            // finds a cell to stop at.
            s.AddFirst(new FlaggedPoint(min, -1d));
            s.AddLast(new FlaggedPoint(max, -1d));
            for (int l = 0; l < chs.Length; l++)
            {
                InsertSegment(s, chs[l]);
            }
        }

        /// <summary>
        /// Combines the connections of one group into a single connection
        /// that spans all of them.
        /// </summary>
        /// <param name="bundle">
        /// A <see cref="DoublyLinkedList"/> of <see cref="SubChannelAssigner.ChannelSegment"/> objects
        /// that all belong to one group.
        /// </param>
        private void CreateGroupSegment(DoublyLinkedList bundle)
        {
            double low = double.MaxValue;
            double high = double.MinValue;
            double llow = low;
            double hhigh = high;
            bool tack = true;
            bool hack = true;
            // Walks the list using Previous from FirstCell, in the same way InsertSegment walks
            // its level list.
            for (LinkedNode pc = bundle.FirstCell; pc != null; pc = pc.Previous())
            {
                ChannelSegment ch = (ChannelSegment) pc.Info;
                if (ch.Start.YValue < llow)
                {
                    llow = ch.Start.YValue;
                }
                if (ch.End.YValue < llow)
                {
                    llow = ch.End.YValue;
                }
                if (ch.Start.YValue > hhigh)
                {
                    hhigh = ch.Start.YValue;
                }
                if (ch.End.YValue > hhigh)
                {
                    hhigh = ch.End.YValue;
                }
                // The side each end bends to is taken from the member that reaches furthest in
                // that direction. That member's end classification decides whether the merged end
                // uses the lowest or highest Y.
                if (ch.Start.XValue < low)
                {
                    low = ch.Start.XValue;
                    sbyte p = ch.ClassifyAgainst(centerValue);
                    tack = p == ChannelSegment.FirstBelow || p == ChannelSegment.BothBelow;
                }
                if (ch.End.XValue > high)
                {
                    high = ch.End.XValue;
                    sbyte q = ch.ClassifyAgainst(centerValue);
                    hack = q == ChannelSegment.SecondBelow || q == ChannelSegment.BothBelow;
                }
                // Member keys are registered here rather than in AddGroupedSegment, so ContainsKey
                // only sees them after AssignSubChannels.
                registeredKeys.Add(ch.Key);
            }
            // For example, if the leftmost member starts below the center, the merged start uses
            // the lowest Y of the group. Otherwise it uses the highest Y.
            Point2D s = new Point2D(low, tack ? llow : hhigh);
            Point2D t = new Point2D(high, hack ? llow : hhigh);
            ChannelSegment ucb = new ChannelSegment(bundle, s, t);
            channelSegments.Put(bundle, ucb);
            segmentList.Add(ucb);
        }

        /// <summary>
        /// Returns the real position of a connection this channel determines a position for.
        /// </summary>
        /// <param name="key">
        /// The key for identifying the connection in question.
        /// </param>
        /// <returns>The coordinate value the connection in question should have.</returns>
        public virtual double GetCoordinate(Object key)
        {
            // With a single lane the connection is centered, which also keeps the division below
            // from using zero.
            if (maxSubChannel == 0)
            {
                return (minValue + this.maxValue)*0.5d;
            }
            // Spreads the lanes evenly from min to max. For example, with min 0, max 30 and
            // maxSubChannel 3, lane 2 maps to 20. Lane 0 is at min and the highest lane is at max.
            return minValue + (double) GetSubChannel(key)/maxSubChannel*(this.maxValue - minValue);
        }

        /// <summary>
        /// Returns the number of subchannels this channel is split into by
        /// <see cref="AssignSubChannels"/>
        /// </summary>
        public virtual int SubChannelCount
        {
            get { return maxSubChannel + 1; }
        }

        /// <summary>
        /// The index of the subset this connection has been put into by the last call to
        /// <see cref="AssignSubChannels"/>.
        /// </summary>
        /// <param name="key">
        /// A key that identifes a connection previously registered in this channel using
        /// <see cref="AddSegment"/>
        /// </param>
        /// <returns>an integer value between 0 and <see cref="SubChannelCount"/></returns>
        public virtual int GetSubChannel(Object key)
        {
            var l = FindSegment(key);
            return l.SubChannel;
        }

        public virtual int GetGroupSubChannel(Object groupKey)
        {
            // Group segments are keyed by their list, so the group key is first mapped to that
            // list.
            return GetSubChannel(groupLists.Get(groupKey));
        }

        /// <summary>
        /// Determines the sub channel of a connection from the levels
        /// already occupied along the channel and registers the interval
        /// of the connection as occupied.
        /// </summary>
        /// <param name="levels">
        /// The <see cref="DoublyLinkedList"/> holding the occupied levels along the channel.
        /// </param>
        /// <param name="segment">The connection to place.</param>
        private void InsertSegment(DoublyLinkedList levels, ChannelSegment segment)
        {
            // A connection shorter than epsilon along the channel takes lane 0 and claims no
            // interval. Other connections may therefore share its lane.
            if (epsilonChannelIgnored && Math.Abs(segment.Start.XValue - segment.End.XValue) < epsilon)
            {
                segment.SubChannel = 0;
                maxSubChannel = Math.Max(maxSubChannel, 0);
                return;
            }
            sbyte type = segment.ClassifyAgainst(centerValue);
            FlaggedPoint low = new FlaggedPoint(segment.Start.X, segment.Start.Y, type == ChannelSegment.BothBelow || type == ChannelSegment.FirstBelow);
            FlaggedPoint high = new FlaggedPoint(segment.End.X, segment.End.Y, type == ChannelSegment.SecondBelow || type == ChannelSegment.BothBelow);
            LinkedNode cell = levels.FirstCell;
            FlaggedPoint current = (FlaggedPoint) cell.Info;
            double level = current.Y;
            // Advances to the first level point at or right of the segment start. The level in
            // force there is carried in "level". The sentinel at max stops the walk, since every
            // start is at most max.
            while (low.X > current.X)
            {
                level = current.Y;
                cell = cell.Previous();
                current = (FlaggedPoint) cell.Info;
            }
            // The new start point goes in before the first boundary at or beyond the start. Its
            // level is filled in later, after the maximum over the covered span is known.
            LinkedNode inserted = levels.InsertBefore(low, cell);
            double endLevel = level;
            // Removes every boundary point covered by the segment and raises "level" to the
            // highest level found. "endLevel" keeps the level in force just past the segment end,
            // so that level can be restored there.
            while (high.X >= current.X)
            {
                endLevel = current.Y;
                level = Math.Max(endLevel, level);
                levels.RemoveCell(cell);
                cell = cell.Previous();
                // The end sentinel can be removed when the segment reaches max, so the walk has to
                // stop at the end of the list.
                if (cell == null)
                {
                    break;
                }
                current = (FlaggedPoint) cell.Info;
            }
            if (inserted.Next() != null)
            {
                FlaggedPoint neighbor = (FlaggedPoint) inserted.Next().Info;
                // A neighbouring boundary within 5 units that bends to the other side of the
                // center counts as touching. The level beyond it then also counts, so bends that
                // face each other do not share a lane.
                if (neighbor.X + 5d > low.X && neighbor.IsLowerBound != low.IsLowerBound && inserted.Next().Next() != null)
                {
                    neighbor = (FlaggedPoint) inserted.Next().Next().Info;
                    level = Math.Max(level, neighbor.Y);
                }
            }
            if (inserted.Previous() != null)
            {
                FlaggedPoint neighbor = (FlaggedPoint) inserted.Previous().Info;
                if (neighbor.X - 5d < high.X && neighbor.IsLowerBound != high.IsLowerBound)
                {
                    level = Math.Max(level, neighbor.Y);
                }
            }
            // The segment takes the next lane above everything it overlaps. The point after it
            // restores the previous level, so later segments only see this lane inside its
            // interval.
            inserted.Info = new FlaggedPoint(segment.Start.X, level + 1d, low.IsLowerBound);
            levels.InsertAfter(new FlaggedPoint(segment.End.X, endLevel, high.IsLowerBound), inserted);
            // For example, if the levels covered are -1 and 0, level becomes 0 and the segment
            // gets sub channel 1. The first segment in an empty channel gets 0, because the
            // sentinels hold -1.
            segment.SubChannel = (int) ConvertUtil.d(level + 1d);
            maxSubChannel = Math.Max(maxSubChannel, segment.SubChannel);
        }

        /// <summary>
        /// Translates the key-value to a <see cref="ChannelSegment"/>-instance.
        /// </summary>
        /// <param name="key">
        /// Maybe a group key or the Edge itself.
        /// </param>
        /// <returns>The encapsulated edge information</returns>
        private ChannelSegment FindSegment(Object key)
        {
            var l = (ChannelSegment) channelSegments.Get(key);
            if (l == null)
            {
                Object list = keyToGroupList.Get(key);
                if (list == null)
                {
                    // Thrown when the key is neither a single segment nor a grouped member.
                    // Grouped members also fail this way until AssignSubChannels has merged their
                    // group.
                    throw new ArgumentException("No such key registered!");
                }
                return (ChannelSegment) channelSegments.Get(list);
            }
            return l;
        }

        /// <summary>
        /// A flag indicating whether connections shorter than <see cref="Epsilon"/>
        /// are put into the first sub channel without occupying space.
        /// </summary>
        /// <value>Whether short connections are ignored.</value>
        public virtual bool EpsilonChannelIgnored
        {
            get { return epsilonChannelIgnored; }
            set { epsilonChannelIgnored = value; }
        }

        /// <summary>
        /// Specifies how the constant <code>Epsilon</code> is set.
        /// It is noted that distances smaller than <code>Epsilon</code>
        /// are neglected.
        /// </summary>
        /// <value>Defaults to <code>0.5</code>.</value>
        public virtual double Epsilon
        {
            get { return epsilon; }
            set { epsilon = value; }
        }

        private class FlaggedPoint : AbstractPoint.Double
        {
            internal bool IsLowerBound;

            public FlaggedPoint(double x, double y) : this(x, y, true)
            {
            }

            internal FlaggedPoint(double x, double y, bool isLowerBound) : base(x, y)
            {
                IsLowerBound = isLowerBound;
            }
        }

        private class SegmentOrderComparer : IComparer, SortHelper.IStableComparer
        {
            readonly SubChannelAssigner assigner;
            public virtual int Compare(Object o1, Object o2)
            {
                ChannelSegment b1 = (ChannelSegment) o1;
                ChannelSegment b2 = (ChannelSegment) o2;
                sbyte b1Num = b1.ClassifyAgainst(this.assigner.centerValue);
                sbyte b2Num = b2.ClassifyAgainst(this.assigner.centerValue);
                // Segments are first grouped by which side of the center their ends lie on, in
                // BothBelow, FirstBelow, SecondBelow, BothAbove order.
                if (b1Num != b2Num)
                {
                    return SortHelper.Compare(b1Num, b2Num);
                }
                double s1 = b1.Start.XValue;
                double e1 = b1.End.XValue;
                double s2 = b2.Start.XValue;
                double e2 = b2.End.XValue;
                switch (b1Num)
                {
                    // When both ends are above, a segment that encloses another sorts first.
                    // Disjoint segments sort from left to right.
                    case ChannelSegment.BothAbove:
                    {
                        if (s1 < s2 && e1 > e2)
                        {
                            return -1;
                        }
                        if (s2 < s1 && e2 > e1)
                        {
                            return 1;
                        }
                        if (e1 < s2)
                        {
                            return -1;
                        }
                        if (e2 < s1)
                        {
                            return 1;
                        }
                        break;
                    }
                    // When only the start is below, segments that lie further right sort first.
                    // Ties on one end are broken by the other end.
                    case ChannelSegment.FirstBelow:
                    {
                        if (s1 > s2 && e1 > e2)
                        {
                            return -1;
                        }
                        if (s2 > s1 && e2 > e1)
                        {
                            return 1;
                        }
                        if (s1 == s2)
                        {
                            return e1 > e2 ? -1 : 1;
                        }
                        if (e1 == e2)
                        {
                            return s1 > s2 ? -1 : 1;
                        }
                        return s1 <= s2 ? -1 : 1;
                    }
                    // This mirrors FirstBelow: segments that lie further left sort first.
                    case ChannelSegment.SecondBelow:
                    {
                        if (s1 < s2 && e1 < e2)
                        {
                            return -1;
                        }
                        if (s2 < s1 && e2 < e1)
                        {
                            return 1;
                        }
                        if (s1 == s2)
                        {
                            return e1 < e2 ? -1 : 1;
                        }
                        if (e1 == e2)
                        {
                            return s1 < s2 ? -1 : 1;
                        }
                        return s1 >= s2 ? -1 : 1;
                    }
                    // When both ends are below, the enclosed segment sorts first, the reverse of
                    // BothAbove.
                    case ChannelSegment.BothBelow:
                    {
                        if (s1 > s2 && e1 < e2)
                        {
                            return -1;
                        }
                        if (s2 > s1 && e2 < e1)
                        {
                            return 1;
                        }
                        if (e1 < s2)
                        {
                            return -1;
                        }
                        if (e2 < s1)
                        {
                            return 1;
                        }
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
                // Otherwise the comparer falls back to start X and then end X. The comparer is
                // also marked stable, so equal segments keep their order in the list.
                int comp = SortHelper.Compare(s1, s2);
                if (comp != 0)
                {
                    return comp;
                }
                comp = SortHelper.Compare(e1, e2);
                if (comp != 0)
                {
                    return comp;
                }
                return 0;
            }

            internal SegmentOrderComparer(SubChannelAssigner assigner)
            {
                this.assigner = assigner;
            }
        }

        internal class ChannelSegment
        {
            internal const sbyte BothBelow = 0, FirstBelow = 1, SecondBelow = 2, BothAbove = 3;
            internal Object Key;
            internal Point2D Start;
            internal Point2D End;
            internal int SubChannel;

            internal ChannelSegment(Object key, Point2D start, Point2D end)
            {
                Key = key;
                Start = start;
                End = end;
            }

            /// <summary>
            /// Gives which ends lie below "value". A Y equal to the value counts as above.
            /// </summary>
            internal virtual sbyte ClassifyAgainst(double value)
            {
                if (Start.YValue < value)
                {
                    if (End.YValue < value)
                    {
                        return BothBelow;
                    }
                    else
                    {
                        return FirstBelow;
                    }
                }
                else
                {
                    if (End.YValue < value)
                    {
                        return SecondBelow;
                    }
                }
                return BothAbove;
            }
        }
    }
}
