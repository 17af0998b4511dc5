/*
 * Lays out the segments of edge routes in channels of segments that clash with each other, and
 * gives each segment a coordinate within its channel. EYHe drives this in one or two passes. Each
 * pass sets segment spacing, sweeps the segments into channels (CYV2 segments apart from the
 * rest), sorts and groups each channel, and may split a pair of segments that share a coordinate
 * by splicing a connector and a shifted segment into a route. segmentToChannel is refilled on
 * every pass and is read when movement ranges are computed. After the passes, coordinates are
 * stored, grouped members take back their representative's place, and each edge's route result
 * goes to the graph; Initialize must run before EYHe.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
    public class hl2B
    {
        /// <summary>
        /// Shared, stateless comparer that orders segments by the fYlu end of dYVT(); the channel
        /// sweep in CreateChannels needs this order.
        /// </summary>
        private static readonly IComparer<object> startComparer = new SegmentStartComparer();

        private class SegmentStartComparer : IComparer<object>
        {
            /// <summary>
            /// Returns -1, 0 or 1 from the sign of the key difference, so a fractional gap such as
            /// 0.4 still yields 1 rather than being treated as equal.
            /// </summary>
            public virtual int Compare(object x, object y)
            {
                ql7P first = (ql7P)x;
                ql7P second = (ql7P)y;
                double difference = first.dYVT().fYlu() - second.dYVT().fYlu();
                if (difference == 0.0)
                {
                    return 0;
                }
                else if (difference < 0)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Orders GroupSegments candidates by the fYlu end of jYVm(), or by the BYlO end of tYVU()
        /// for a segment without jYVm, and compares the two keys with aA0I.uA6H.
        /// </summary>
        private sealed class SegmentPositionComparer : IComparer<object>
        {
            public int Compare(object x, object y)
            {
                ql7P first = (ql7P)x;
                ql7P second = (ql7P)y;
                double firstValue = first.jYVm() != null ? first.jYVm().fYlu() : first.tYVU().BYlO();
                double secondValue = second.jYVm() != null ? second.jYVm().fYlu() : second.tYVU().BYlO();
                return aA0I.uA6H(firstValue, secondValue);
            }
        }

        /// <summary>
        /// Set by Initialize and cleared by ajeM; GetGraph and every pass dereference it, so it
        /// must be set before EYHe runs.
        /// </summary>
        private QlNU routingContext;

        /// <summary>
        /// Maps each segment and each group representative to the channel that holds it. It is
        /// cleared and rebuilt on every pass, and GetMovementRange returns null when a neighbour is
        /// missing from it.
        /// </summary>
        private Bqwq segmentToChannel;

        /// <summary>
        /// Built from the graph on each EYHe call; while its nYq9() is true, the optional
        /// improvement and optimisation steps are skipped.
        /// </summary>
        private khli abortHandler;

        public hl2B()
        {
            segmentToChannel = new Bqwq();
        }

        public virtual void Initialize(QlNU context)
        {
            routingContext = context;
        }

        /// <summary>
        /// After this, EYHe needs a new Initialize call, because GetGraph dereferences the now null
        /// context.
        /// </summary>
        public virtual void ajeM()
        {
            segmentToChannel.Clear();
            routingContext = null;
        }

        protected virtual QlNU XjNv()
        {
            return routingContext;
        }

        private LqyC GetGraph()
        {
            return routingContext.XjKM;
        }

        /// <summary>
        /// Runs at most two passes. A second pass happens only when the first pass's
        /// ImproveChannels changed a route; shifted is then true, so no later pass tries to improve
        /// again. Coordinates come from the channels of the last pass.
        /// </summary>
        public virtual void EYHe(Phhn edgeSource, NlNJ routes)
        {
            LqyC graph = this.GetGraph();
            // An empty graph returns at once: nothing is written to the graph and OYhn is never
            // called.
            if (graph.vAmy() == 0)
            {
                return;
            }

            qqOh channels = null;
            bool shifted = false;

            abortHandler = khli.shl7(graph);

            // Trace: pass 0 changes a route, so shifted=true and done=false. Pass 1 skips the
            // improvement step, and the loop ends after i=1 unless pass 1 breaks early.
            for (int i = 0; i < 2; i++)
            {
                segmentToChannel.Clear();
                this.ApplyEdgeSpacing(routes);
                channels = this.CreateAllChannels(routes);
                this.OptimizeChannels(channels, routes);

                // No improvement is attempted once the run is aborted or when iYhj() is 0.
                bool done = abortHandler.nYq9() || routingContext.iYhj() == 0;
                if (!done && !shifted)
                {
                    shifted = this.ImproveChannels(channels, routes);
                    done = !shifted;
                }

                // Runs on every pass, including the last, and resets mYRA to null on each listed
                // segment. The groups that ExpandSegmentGroups later reads stay registered on the
                // channels through GYVJ.
                this.ClearSegmentGroups(channels);
                if (done)
                {
                    break;
                }
            }

            this.AssignCoordinates(channels);
            // These edges come from edgeSource, while the passes read the graph's Cjbp(); wYhr
            // must yield a route for each of them, because its aYlH() is called directly.
            fqJR edges = edgeSource.thhs();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                ElbN route = routes.wYhr(edge);
                graph.HjaB(edge, route.aYlH());
                edges.fj57();
            }

            // Passes on whether any route was changed by segment shifting.
            routes.OYhn(shifted);
        }

        private void ClearSegmentGroups(qqOh channels)
        {
            for (HhGx node = channels.kqOD; node != null; node = node.ShGg())
            {
                sl2m channel = (sl2m)node.AhGX;
                lqaY segments = channel.lYVo();
                for (int i = 0; i < segments.a(); i++)
                {
                    ((ql7P)segments.b(i)).mYRA(null);
                }
            }
        }

        /// <summary>
        /// The |= operator always evaluates ImproveChannel, so every channel is processed even
        /// after one of them reports a change.
        /// </summary>
        private bool ImproveChannels(qqOh channels, NlNJ routes)
        {
            bool changed = false;
            for (HhGx node = channels.kqOD; node != null; node = node.ShGg())
            {
                sl2m channel = (sl2m)node.AhGX;
                changed |= this.ImproveChannel(channel, routes);
            }
            return changed;
        }

        /// <summary>
        /// True when there is no route, when the segment is first or last on it, or when the
        /// direction of the segment before differs from the HqSk of the direction after.
        /// </summary>
        private static bool HasNoUTurn(ql7P segment, ElbN route)
        {
            ql7P before = (route != null) ? route.fYqf(segment) : null;
            ql7P after = (route != null) ? route.nYqI(segment) : null;
            if (before == null || after == null)
            {
                return true;
            }
            return !before.WjI7().Equals(after.WjI7().HqSk);
        }

        /// <summary>
        /// A segment may be moved only if HYVE() and rl71 are both false and it has no LYRH group.
        /// </summary>
        private static bool IsMovable(ql7P segment)
        {
            return !segment.HYVE() && !segment.rl71 && segment.LYRH() == null;
        }

        /// <summary>
        /// Walks neighbours in channel order. A pair qualifies when both carry an edge, at least
        /// one is movable, they are not in one LYVk group, and their channel coordinates differ by
        /// less than 1.0. For such a pair, one segment is moved off the shared coordinate by
        /// editing its route.
        /// </summary>
        private bool ImproveChannel(sl2m channel, NlNJ routes)
        {
            bool changed = false;
            lqaY segments = channel.lYVo();
            ql7P previous = null;
            for (int i = 0; i < segments.a(); i++)
            {
                ql7P current = (ql7P)segments.b(i);
                if (previous != null && previous.SjnK != null && current.SjnK != null && (IsMovable(previous) || IsMovable(current)) && AreNotGrouped(previous, current) && HaveSameCoordinate(previous, current, channel))
                {
                    ElbN previousRoute = this.GetRoute(previous, routes);
                    ElbN currentRoute = this.GetRoute(current, routes);
                    if (HasNoUTurn(previous, previousRoute) && HasNoUTurn(current, currentRoute))
                    {
                        vliw previousRange = this.GetMovementRange(previous, previousRoute);
                        vliw currentRange = this.GetMovementRange(current, currentRoute);
                        // Both movement ranges must exist and must intersect within 1E-06; a range
                        // is null when a route neighbour has no channel in segmentToChannel.
                        if (previousRange != null && currentRange != null && previousRange.vjxN(currentRange, 1E-06))
                        {
                            vliw common = vliw.YliZ(previousRange, currentRange);
                            // Goes on only when common has a smaller lj5o than both ranges.
                            if (common.lj5o < previousRange.lj5o && common.lj5o < currentRange.lj5o)
                            {
                                // The segment whose range has the smaller fYlu end counts as
                                // lower; on a tie, current is the lower one.
                                bool previousFirst = previousRange.fYlu() < currentRange.fYlu();
                                ql7P lower = previousFirst ? previous : current;
                                ql7P upper = previousFirst ? current : previous;
                                // Either range may be null, and CanShift then reports false for
                                // that segment.
                                vliw lowerRange = GetRangeBefore(common, lower);
                                vliw upperRange = GetRangeAfter(common, upper);
                                // The lower segment shifts toward its previous route neighbour
                                // when it is not increasing; the upper one does so when it is
                                // increasing.
                                bool lowerTowardsPrevious = !this.IsIncreasing(lower);
                                bool lowerMovable = this.CanShift(lower, lowerRange, lowerTowardsPrevious, routes);
                                bool upperTowardsPrevious = this.IsIncreasing(upper);
                                bool upperMovable = this.CanShift(upper, upperRange, upperTowardsPrevious, routes);
                                if (lowerMovable || upperMovable)
                                {
                                    // When both segments can shift, the one whose free range has
                                    // the larger lj5o moves; on equal values, the lower one moves.
                                    bool useLower = lowerMovable;
                                    if (lowerMovable && upperMovable)
                                    {
                                        useLower = lowerRange.lj5o >= upperRange.lj5o;
                                    }
                                    ql7P moved = useLower ? lower : upper;
                                    bool movedIncreasing = this.IsIncreasing(moved);
                                    // The XOR selects the moved segment's own route. Lower is
                                    // previous exactly when previousFirst is true, so
                                    // useLower=true with previousFirst=true gives false, which is
                                    // previousRoute.
                                    bool useCurrentRoute = useLower ^ previousFirst;
                                    ElbN route = useCurrentRoute ? currentRoute : previousRoute;
                                    bool towardsPrevious = useLower ? lowerTowardsPrevious : upperTowardsPrevious;
                                    int adjacentIndex = towardsPrevious ? (moved.lYVM() - 1) : (moved.lYVM() + 1);
                                    vliw targetRange = useLower ? lowerRange : upperRange;
                                    ql7P adjacent = route.VYq8(adjacentIndex);
                                    bool adjacentIncreasing = this.IsIncreasing(adjacent);
                                    // Example: moving an increasing lower segment gives
                                    // shiftedFirst=false, so its shifted copy gets index lYVM()+2,
                                    // past the connector at lYVM()+1. connectAtLower flips once
                                    // more if adjacent is increasing.
                                    bool shiftedFirst = useLower ^ movedIncreasing;
                                    bool connectAtLower = shiftedFirst ^ adjacentIncreasing;
                                    this.ReplaceSegments(moved, adjacent, connectAtLower, shiftedFirst, targetRange, common, routes);
                                    changed = true;
                                }
                            }
                        }
                    }
                }
                previous = current;
            }
            return changed;
        }

        /// <summary>
        /// Without jYVm, the result runs from range's BYlO end to the BYlO end of tYVU(); range
        /// (3,5) with tYVU (0,10) gives vliw(5,10). With jYVm, it is Dli4 of jYVm and range, but
        /// only when range's BYlO end is below jYVm's fYlu end; otherwise the result is null.
        /// </summary>
        private static vliw GetRangeAfter(vliw range, ql7P segment)
        {
            vliw result = null;
            if (segment.jYVm() != null)
            {
                if (range.BYlO() < segment.jYVm().fYlu())
                {
                    result = vliw.Dli4(segment.jYVm(), range);
                }
            }
            else
            {
                result = new vliw(range.BYlO(), segment.tYVU().BYlO());
            }
            return result;
        }

        /// <summary>
        /// Mirrors GetRangeAfter. Without jYVm, it runs from tYVU's fYlu end to range's fYlu end,
        /// so (3,5) with (0,10) gives vliw(0,3). With jYVm, it is Dli4 only when jYVm's BYlO end is
        /// below range's fYlu end; otherwise null.
        /// </summary>
        private static vliw GetRangeBefore(vliw range, ql7P segment)
        {
            vliw result = null;
            if (segment.jYVm() != null)
            {
                if (segment.jYVm().BYlO() < range.fYlu())
                {
                    result = vliw.Dli4(segment.jYVm(), range);
                }
            }
            else
            {
                result = new vliw(segment.tYVU().fYlu(), range.fYlu());
            }
            return result;
        }

        private static bool HaveSameCoordinate(ql7P first, ql7P second, sl2m channel)
        {
            // Coordinates 4.3 and 5.2 count as the same; 4.0 and 5.0 do not.
            return Math.Abs(channel.dYVt(first) - channel.dYVt(second)) < 1.0;
        }

        private static bool AreNotGrouped(ql7P first, ql7P second)
        {
            // A first segment without a group always passes; a grouped one passes only if the
            // second segment is not in that same group object.
            return first.LYVk() == null || !ReferenceEquals(first.LYVk(), second.LYVk());
        }

        /// <summary>
        /// The group comes from whichever of segment and adjacent has the lower lYVM(). Without a
        /// group, only one route is edited. With a group, every member's route gets the same edit
        /// at the same two indices, and the new segments are gathered into a connector group and a
        /// shifted group.
        /// </summary>
        private void ReplaceSegments(ql7P segment, ql7P adjacent, bool connectAtLower, bool shiftedFirst, vliw targetRange, vliw common, NlNJ routes)
        {
            int segmentIndex = segment.lYVM(), adjacentIndex = adjacent.lYVM();
            Ul7q group = segmentIndex < adjacentIndex ? segment.LYVk() : adjacent.LYVk();
            if (group == null)
            {
                ElbN route = routes.wYhr(segment.SjnK);
                ql7P connector = this.CreateConnectingSegment(segment, adjacent, connectAtLower, targetRange);
                ql7P shifted = this.CreateShiftedSegment(segment, adjacent, shiftedFirst, targetRange, common);
                vliw range = segment.jYVm();
                if (range != null)
                {
                    // The segment's jYVm shrinks to a single point. For example, shiftedFirst=true
                    // on an increasing segment evaluates to false, which keeps the BYlO end.
                    double value = shiftedFirst ^ this.IsIncreasing(segment) ? range.fYlu() : range.BYlO();
                    segment.OYVp(new vliw(value, value));
                }
                range = adjacent.jYVm();
                if (range != null)
                {
                    // Adjacent's jYVm shrinks to its BYlO end when connecting at the lower side,
                    // and to its fYlu end otherwise.
                    double value = connectAtLower ? range.BYlO() : range.fYlu();
                    adjacent.OYVp(new vliw(value, value));
                }
                route.qYlA(connector, shifted);
            }
            else
            {
                IList<object> connectors = new Lqf3(group.JYhS().Count);
                Ul7q connectorGroup = new Ul7q(targetRange, connectors);
                Lqf3 shiftedSegments = new Lqf3(group.JYhS().Count);
                // Starts without a range because the bounds are known only after every shifted
                // segment exists; dYhZ sets them after the loop.
                Ul7q shiftedGroup = new Ul7q(null, shiftedSegments);
                double min = Double.MaxValue, max = Double.MinValue;
                IIterator iterator = mqf8.c(group.JYhS());
                while (iterator.HasNext())
                {
                    ql7P member = (ql7P)iterator.Next();
                    zaldaNia.Algorithms.Edge edge = member.SjnK;
                    ElbN route = routes.wYhr(edge);
                    // Members whose route yields null at either index are skipped and their route
                    // is left untouched.
                    ql7P first = route.VYq8(segmentIndex), second = route.VYq8(adjacentIndex);
                    if (first != null && second != null)
                    {
                        ql7P connector = this.CreateConnectingSegment(first, second, connectAtLower, targetRange);
                        connector.IYVc(connectorGroup);
                        connectors.Add(connector);
                        ql7P shifted = this.CreateShiftedSegment(first, second, shiftedFirst, targetRange, common);
                        shiftedSegments.Add(shifted);
                        // min and max track the outermost fYlu and BYlO ends of all shifted dYVT
                        // ranges; these become the shifted group's range.
                        min = Math.Min(min, shifted.dYVT().fYlu());
                        max = Math.Max(max, shifted.dYVT().BYlO());
                        vliw range = first.jYVm();
                        if (range != null)
                        {
                            double value = shiftedFirst ^ this.IsIncreasing(first) ? range.fYlu() : range.BYlO();
                            first.OYVp(new vliw(value, value));
                        }
                        range = second.jYVm();
                        if (range != null)
                        {
                            double value = connectAtLower ? range.BYlO() : range.fYlu();
                            second.OYVp(new vliw(value, value));
                        }
                        route.qYlA(connector, shifted);
                    }
                }
                connectorGroup.fYhz();
                shiftedGroup.dYhZ(new vliw(min, max));
                for (int i = 0; i < shiftedSegments.get_Count(); i++)
                {
                    ((ql7P)shiftedSegments.get_Item(i)).IYVc(shiftedGroup);
                }
                shiftedGroup.fYhz();
            }
        }

        /// <summary>
        /// The shifted copy keeps the segment's edge and direction, takes common as its dYVT, and
        /// spans adjacent's tYVU shrunk by 1.0 at each end, so (2,20) becomes (3,19). Its index is
        /// lYVM() when it goes first, otherwise lYVM()+2.
        /// </summary>
        private ql7P CreateShiftedSegment(ql7P segment, ql7P adjacent, bool first, vliw range, vliw common)
        {
            vliw extent = new vliw(adjacent.tYVU().fYlu() + 1.0, adjacent.tYVU().BYlO() - 1.0);
            return new ql7P(segment.SjnK, first ? segment.lYVM() : segment.lYVM() + 2, segment.WjI7(), extent, common, vliw.xliy(range, common), null);
        }

        /// <summary>
        /// The connector takes adjacent's direction and targetRange, sits at a point on adjacent's
        /// tYVU (the fYlu end when atLower, else the BYlO end), and always gets index
        /// segment.lYVM()+1.
        /// </summary>
        private ql7P CreateConnectingSegment(ql7P segment, ql7P adjacent, bool atLower, vliw range)
        {
            vliw position = atLower ? new vliw(adjacent.tYVU().fYlu(), adjacent.tYVU().fYlu()) : new vliw(adjacent.tYVU().BYlO(), adjacent.tYVU().BYlO());
            return new ql7P(segment.SjnK, segment.lYVM() + 1, adjacent.WjI7(), range, position, adjacent.tYVU(), null);
        }

        /// <summary>
        /// A movable ungrouped segment can shift whenever a range exists. A grouped one also needs
        /// every member's route to have a segment at the neighbour index, and all those neighbours
        /// must share one WjI7 direction.
        /// </summary>
        private bool CanShift(ql7P segment, vliw range, bool towardsPrevious, NlNJ routes)
        {
            if (range == null)
            {
                return false;
            }
            if (!IsMovable(segment))
            {
                return false;
            }
            Ul7q group = segment.LYVk();
            if (group == null)
            {
                return true;
            }
            hqSe direction = null;
            // The index is -1 when a first segment would move toward its previous neighbour.
            int index = towardsPrevious ? segment.lYVM() - 1 : segment.lYVM() + 1;
            if (index < 0)
            {
                return false;
            }
            IIterator iterator = mqf8.c(group.JYhS());
            while (iterator.HasNext())
            {
                ql7P member = (ql7P)iterator.Next();
                ElbN route = routes.wYhr(member.SjnK);
                if (route.SegmentCount() <= index)
                {
                    return false;
                }
                hqSe memberDirection = route.VYq8(index).WjI7();
                if (direction != null && !direction.Equals(memberDirection))
                {
                    return false;
                }
                direction = memberDirection;
            }
            return true;
        }

        /// <summary>
        /// A segment without an edge is resolved through the first member of its LYVk group,
        /// recursively.
        /// </summary>
        private ElbN GetRoute(ql7P segment, NlNJ routes)
        {
            if (segment.SjnK != null)
            {
                return routes.wYhr(segment.SjnK);
            }
            else
            {
                ql7P first = (ql7P)segment.LYVk().JYhS()[0];
                return this.GetRoute(first, routes);
            }
        }

        /// <summary>
        /// Only hqSe.Right and hqSe.nqSg count as increasing.
        /// </summary>
        private bool IsIncreasing(ql7P segment)
        {
            return segment.WjI7() == hqSe.Right || segment.WjI7() == hqSe.nqSg;
        }

        /// <summary>
        /// The range runs from the coordinate of the previous route neighbour to that of the next
        /// one. At a route end, the segment's own tYVU end is used instead, picked by direction: an
        /// increasing first segment starts at its fYlu end. The method returns null if a neighbour
        /// has no known channel.
        /// </summary>
        private vliw GetMovementRange(ql7P segment, ElbN route)
        {
            int index = segment.lYVM();
            double min, max;
            if (index == 0)
            {
                min = this.IsIncreasing(segment) ? segment.tYVU().fYlu() : segment.tYVU().BYlO();
            }
            else
            {
                ql7P previous = route.VYq8(index - 1);
                // A grouped neighbour is looked up through its group's representative, LYRH first
                // and then LYVk, because CreateSegmentGroups registers representatives in
                // segmentToChannel.
                if (previous.LYRH() != null)
                {
                    previous = previous.LYRH().DYhQ();
                }
                else if (previous.LYVk() != null)
                {
                    previous = previous.LYVk().DYhQ();
                }

                sl2m channel = (sl2m)segmentToChannel.get_Item(previous);
                if (channel == null)
                {
                    return null;
                }
                // A channel with OYVC() set yields the neighbour's stored NjDB; any other channel
                // computes the value with dYVt.
                min = channel.OYVC() ? previous.NjDB : channel.dYVt(previous);
            }
            if (index == route.SegmentCount() - 1)
            {
                max = this.IsIncreasing(segment) ? segment.tYVU().BYlO() : segment.tYVU().fYlu();
            }
            else
            {
                ql7P next = route.VYq8(index + 1);
                if (next.LYRH() != null)
                {
                    next = next.LYRH().DYhQ();
                }
                else if (next.LYVk() != null)
                {
                    next = next.LYVk().DYhQ();
                }

                sl2m channel = (sl2m)segmentToChannel.get_Item(next);
                if (channel == null)
                {
                    return null;
                }
                max = channel.OYVC() ? next.NjDB : channel.dYVt(next);
            }
            return new vliw(min, max);
        }

        /// <summary>
        /// Gives each segment the spacing (via JYRh) that routingContext.AjcI reports for its edge;
        /// this runs before the channels are built on each pass.
        /// </summary>
        private void ApplyEdgeSpacing(NlNJ routes)
        {
            fqJR edges = this.GetGraph().Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                ElbN route = routes.wYhr(edge);
                if (route != null)
                {
                    for (int i = 0; i < route.SegmentCount(); i++)
                    {
                        ql7P segment = route.VYq8(i);
                        qAKz descriptor = routingContext.AjcI.Ljk0(segment.SjnK);
                        segment.JYRh(descriptor.KjNz());
                    }
                }
                edges.fj57();
            }
        }

        /// <summary>
        /// Overridable factory for the comparer that cYVa uses to order a channel's segments.
        /// </summary>
        protected virtual IComparer<object> OYVs(qqOh channels, NlNJ routes, QlNU context)
        {
            return new gA4S(channels, routes, context);
        }

        private static bool Overlap(ql7P first, ql7P second)
        {
            // Two segments clash when their tYVU ranges intersect at tolerance 0 and the GYlp of
            // their dYVT ranges is below the larger kYRl. Example: spacings 2 and 3 with a GYlp of
            // 2.5 clash.
            return first.tYVU().vjxN(second.tYVU(), 0) && first.dYVT().GYlp(second.dYVT()) < Math.Max(first.kYRl(), second.kYRl());
        }

        private static bool OverlapsChannel(sl2m channel, ql7P segment)
        {
            lqaY segments = channel.lYVo();
            for (int i = 0; i < segments.a(); i++)
            {
                ql7P member = (ql7P)segments.b(i);
                if (Overlap(segment, member))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sweeps segments in dYVT start order. Each segment joins the one active channel it
        /// clashes with, merges several clashing channels into a new one, or opens a channel of its
        /// own. Channels that end, plus spacing, before the segment's start are moved to finished.
        /// </summary>
        private qqOh CreateChannels(IList<object> segments)
        {
            // Retiring a channel is final because of this order: every later segment starts at
            // least as far along.
            Eqfc.a(segments, startComparer);
            qqOh finished = new qqOh(), active = new qqOh();
            IIterator iterator = mqf8.c(segments);
            while (iterator.HasNext())
            {
                ql7P segment = (ql7P)iterator.Next();
                vliw range = segment.dYVT(), extent = segment.tYVU();
                sl2m merged = null;
                HhGx first = null, node = active.kqOD;
                while (node != null)
                {
                    sl2m channel = (sl2m)node.AhGX;
                    // The required gap is the larger of the channel's dl2v and the segment's kYRl.
                    double spacing = Math.Max(channel.dl2v, segment.kYRl());
                    // Scanning stops at the first channel whose zYV5 starts beyond this segment's
                    // extent; a newly opened channel is inserted before that node.
                    if (channel.zYV5().fYlu() > extent.BYlO())
                    {
                        break;
                    }
                    // Example: a channel ending at 10 with spacing 2 is retired for a segment
                    // starting at 13, but kept for one starting at 12.
                    if (channel.TYVx().BYlO() + spacing < range.fYlu())
                    {
                        HhGx done = node;
                        node = node.ShGg();
                        finished.Add(active.WqOM(done));
                    }
                    else if (!channel.zYV5().vjxN(extent, 0) || !OverlapsChannel(channel, segment))
                    {
                        node = node.ShGg();
                    }
                    else if (first == null)
                    {
                        // The first clashing channel is only remembered; the segment joins it
                        // after the scan unless a merge happens.
                        first = node;
                        node = node.ShGg();
                    }
                    else
                    {
                        HhGx next = node.ShGg();
                        if (merged == null)
                        {
                            // On the second clash, a channel built from the segment takes the
                            // first channel's node and absorbs that channel through mYVn. Every
                            // further clashing channel is removed from active and absorbed as
                            // well.
                            merged = new sl2m(segment);
                            sl2m firstChannel = (sl2m)first.AhGX;
                            first.AhGX = merged;
                            merged.mYVn(firstChannel);
                        }
                        sl2m removed = (sl2m)active.WqOM(node);
                        merged.mYVn(removed);
                        node = next;
                    }
                }
                // When merged is set, the segment already belongs to it through the constructor,
                // so LYH0 is needed only in the unmerged case.
                if (first != null)
                {
                    if (merged == null)
                    {
                        ((sl2m)first.AhGX).LYH0(segment);
                    }
                }
                else
                {
                    sl2m created = new sl2m(segment);
                    if (node != null)
                    {
                        active.qqO3(created, node);
                    }
                    else
                    {
                        active.Add(created);
                    }
                }
            }
            // Once sqOo joins the remaining active channels, each member is mapped to its channel,
            // and dYVr receives true only when HYVE() holds for every member.
            finished.sqOo(active);
            IIterator channels = finished.b();
            while (channels.HasNext())
            {
                sl2m channel = (sl2m)channels.Next();
                bool allFixed = true;
                lqaY channelSegments = channel.lYVo();
                for (int i = 0; i < channelSegments.a(); i++)
                {
                    ql7P member = (ql7P)channelSegments.b(i);
                    segmentToChannel.set_Item(member, channel);
                    if (!member.HYVE())
                    {
                        allFixed = false;
                    }
                }
                channel.dYVr(allFixed);
            }
            return finished;
        }

        /// <summary>
        /// Segments with CYV2 set are channelled apart from the others, so the two kinds never
        /// share a channel; the regular channels come first.
        /// </summary>
        private qqOh CreateAllChannels(NlNJ routes)
        {
            Lqf3 regular = new Lqf3(), special = new Lqf3();
            fqJR edges = this.GetGraph().Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                ElbN route = routes.wYhr(edge);
                if (route == null)
                {
                    // The iterator must be advanced before continue, or the loop would keep
                    // returning to the same edge.
                    edges.fj57();
                    continue;
                }
                for (int i = 0; i < route.SegmentCount(); i++)
                {
                    ql7P segment = route.VYq8(i);
                    if (segment.CYV2)
                    {
                        special.Add(segment);
                    }
                    else
                    {
                        regular.Add(segment);
                    }
                }
                edges.fj57();
            }
            qqOh channels = this.CreateChannels(regular);
            qqOh specialChannels = this.CreateChannels(special);
            channels.sqOo(specialChannels);
            return channels;
        }

        /// <summary>
        /// Channels with OYVC() set are skipped. A channel goes to the bArg fallback when the run
        /// is aborted, when iYhj() is 0, or when iYhj() is below 1000 and the channel has more than
        /// 30 segments; for example, iYhj()=500 with 31 segments. The fallback is created at most
        /// once per call.
        /// </summary>
        private void OptimizeChannels(qqOh channels, NlNJ routes)
        {
            IComparer<object> comparer = null;
            // The comparer stays null when the run is aborted or when iYhj() is not positive.
            if (!abortHandler.nYq9() && XjNv().iYhj() > 0)
            {
                comparer = this.OYVs(channels, routes, routingContext);
            }

            bArg fallback = null;
            for (HhGx node = channels.kqOD; node != null; node = node.ShGg())
            {
                sl2m channel = (sl2m)node.AhGX;
                if (channel.OYVC())
                {
                    continue;
                }
                if (abortHandler.nYq9() || XjNv().iYhj() == 0 || (XjNv().iYhj() < 1000 && channel.SegmentCount() > 30))
                {
                    if (fallback == null)
                    {
                        fallback = new bArg(routes, routingContext.AjcI.mjkI);
                    }
                    fallback.c(channel);
                }
                else
                {
                    this.OptimizeChannel(channel, comparer);
                }
            }
        }

        /// <summary>
        /// Sorting comes before grouping because CreateSegmentGroups places each representative
        /// from its members' places in the sorted list. aYVD and nYVI run only when not aborted and
        /// iYhj() is above 100; VYV8 always runs.
        /// </summary>
        private void OptimizeChannel(sl2m channel, IComparer<object> comparer)
        {
            lqaY segments = channel.lYVo();
            this.cYVa(segments.c(), comparer);
            this.CreateSegmentGroups(channel);
            if (!abortHandler.nYq9() && routingContext.iYhj() > 100)
            {
                this.aYVD(channel);
            }
            this.VYV8(channel);
            if (!abortHandler.nYq9() && routingContext.iYhj() > 100)
            {
                this.nYVI(channel);
            }
        }

        /// <summary>
        /// An insertion sort into a linked list. Each scan starts at TqOI and follows dhG5,
        /// stopping at the first node the segment compares greater than. The last node compared
        /// less on the way becomes the insertion point, and equal nodes are passed over. With no
        /// such node, XqOG adds the segment. The original list is then refilled in the sorted
        /// order.
        /// </summary>
        protected virtual void cYVa(IList<object> segments, IComparer<object> comparer)
        {
            qqOh sorted = new qqOh();
            IIterator iterator = mqf8.c(segments);
            while (iterator.HasNext())
            {
                ql7P segment = (ql7P)iterator.Next();
                HhGx insertBefore = null;
                for (HhGx node = sorted.TqOI; node != null; node = node.dhG5())
                {
                    int comparison = comparer.Compare(segment, node.AhGX);
                    if (comparison > 0)
                    {
                        break;
                    }
                    if (comparison < 0)
                    {
                        insertBefore = node;
                    }
                }
                if (insertBefore == null)
                {
                    sorted.XqOG(segment);
                }
                else
                {
                    sorted.qqO3(segment, insertBefore);
                }
            }
            segments.Clear();
            mqf8.b((ICollection<object>)segments, (IEnumerable<object>)sorted);
        }

        /// <summary>
        /// Within each channel, coordinates are assigned before groups expand, because expansion
        /// copies each representative's NjDB to its members.
        /// </summary>
        private void AssignCoordinates(qqOh channels)
        {
            IIterator iterator = channels.b();
            while (iterator.HasNext())
            {
                sl2m channel = (sl2m)iterator.Next();
                this.AssignSegmentCoordinates(channel);
                this.ExpandSegmentGroups(channel);
            }
        }

        /// <summary>
        /// Collects each group already on a segment (via LYVk) once, and builds new groups from
        /// runs of consecutive XjIk segments with equal NjDB (within 1E-06). Each representative's
        /// spacing becomes the largest kYRl among it and its members. The representative then
        /// replaces its members in the channel list, and the group is registered on the channel.
        /// </summary>
        private void CreateSegmentGroups(sl2m channel)
        {
            lqaY segments = channel.lYVo();
            Lqf3 groups = new Lqf3();
            Bqwq groupMap = new Bqwq();
            ql7P previous = null;
            Lqf3 candidates = new Lqf3();
            for (int i = 0; i < segments.a(); i++)
            {
                ql7P segment = (ql7P)segments.b(i);
                Ul7q group = segment.LYVk();
                // groupMap serves here as a seen set; CreateGroup later uses it to record which
                // group absorbed which.
                if (group != null && !groupMap.ContainsKey(group))
                {
                    groupMap.set_Item(group, group);
                    groups.Add(group);
                }
                if (segment.XjIk)
                {
                    // A change in NjDB ends the current run, which goes to GroupSegments before
                    // this segment starts a new run.
                    if (previous != null && Math.Abs(segment.NjDB - previous.NjDB) >= 1E-06)
                    {
                        GroupSegments(candidates, groups, groupMap);
                        candidates.Clear();
                    }
                    candidates.Add(segment);
                    previous = segment;
                }
            }
            GroupSegments(candidates, groups, groupMap);
            candidates.Clear();
            IIterator groupIterator = groups.ri();
            while (groupIterator.HasNext())
            {
                Ul7q group = (Ul7q)groupIterator.Next();
                double spacing = group.DYhQ().kYRl();
                IIterator memberIterator = mqf8.c(group.JYhS());
                while (memberIterator.HasNext())
                {
                    ql7P member = (ql7P)memberIterator.Next();
                    spacing = Math.Max(spacing, member.kYRl());
                }
                group.DYhQ().JYRh(spacing);
            }
            for (int i = 0; i < groups.get_Count(); i++)
            {
                Ul7q group = (Ul7q)groups.get_Item(i);
                int position = 0;
                IList<object> members = group.JYhS();
                IIterator memberIterator = mqf8.c(members);
                while (memberIterator.HasNext())
                {
                    ql7P member = (ql7P)memberIterator.Next();
                    // The representative's place is the mean of its members' segments.c values,
                    // with negatives counted as 0, using integer division: values 2 and 5 give 3.
                    position += Math.Max(0, segments.c(member));
                }
                position /= members.Count;
                ql7P representative = group.DYhQ();
                // Registering the representative lets GetMovementRange find this channel for
                // grouped neighbours.
                segmentToChannel.set_Item(representative, channel);
                segments.b(position, representative);
                IIterator removalIterator = mqf8.c(members);
                while (removalIterator.HasNext())
                {
                    segments.b(removalIterator.Next());
                }
                channel.GYVJ(group);
            }
        }

        /// <summary>
        /// Splits a run into clusters. A segment with jYVm joins the cluster while its fYlu end
        /// stays within 1E-06 of the running max; otherwise it opens a new cluster. A segment
        /// without jYVm that starts beyond the max closes the cluster, and one lying strictly
        /// inside (min,max) joins it. Clusters of two or more become groups.
        /// </summary>
        private static void GroupSegments(Lqf3 candidates, Lqf3 groups, Bqwq groupMap)
        {
            if (candidates.get_Count() <= 1)
            {
                return;
            }
            // Every group built from this run gets the dYVT of the run's first candidate, read
            // before sorting.
            vliw range = ((ql7P)candidates.get_Item(0)).dYVT();
            Eqfc.a(candidates, new SegmentPositionComparer());
            Lqf3 current = new Lqf3();
            double min = Double.MaxValue, max = Double.MinValue;
            IIterator iterator = candidates.ri();
            while (iterator.HasNext())
            {
                ql7P segment = (ql7P)iterator.Next();
                if (segment.jYVm() != null)
                {
                    // Example: with a cluster max of 5, a jYVm starting at 5.0000005 joins the
                    // cluster, while one starting at 6 opens a new cluster.
                    if (segment.jYVm().fYlu() - max > 1E-06)
                    {
                        if (current.get_Count() > 1)
                        {
                            CreateGroup(current, groups, groupMap, range);
                        }
                        current.Clear();
                        current.Add(segment);
                        min = segment.jYVm().fYlu();
                        max = segment.jYVm().BYlO();
                    }
                    else
                    {
                        current.Add(segment);
                        min = Math.Min(min, segment.jYVm().fYlu());
                        max = Math.Max(max, segment.jYVm().BYlO());
                    }
                }
                else if (segment.tYVU().fYlu() - max > 1E-06)
                {
                    if (current.get_Count() > 1)
                    {
                        CreateGroup(current, groups, groupMap, range);
                    }
                    current.Clear();
                    // Resetting to the extremes makes the next jYVm segment open a cluster and
                    // keeps segments without jYVm from joining until then.
                    min = Double.MaxValue;
                    max = Double.MinValue;
                }
                else if (segment.tYVU().fYlu() - min > 1E-06 && max - segment.tYVU().BYlO() > 1E-06)
                {
                    current.Add(segment);
                }
            }

            if (current.get_Count() > 1)
            {
                CreateGroup(current, groups, groupMap, range);
            }
        }

        /// <summary>
        /// Ungrouped segments join the new group directly. A segment from an existing group brings
        /// all of that group's members, and the old group is removed from groups and mapped to the
        /// new one. A group that is already mapped elsewhere is skipped, so its members are not
        /// moved twice.
        /// </summary>
        private static void CreateGroup(IList<object> segments, IList<object> groups, Bqwq groupMap, vliw range)
        {
            Ul7q group = new Ul7q(range, new qqOh());
            groupMap.set_Item(group, group);
            groups.Add(group);
            IIterator iterator = mqf8.c(segments);
            while (iterator.HasNext())
            {
                ql7P segment = (ql7P)iterator.Next();
                Ul7q existing = segment.LYVk();
                if (existing != null)
                {
                    if (ReferenceEquals(existing, groupMap.get_Item(existing)))
                    {
                        groupMap.set_Item(existing, group);
                        groups.Remove(existing);
                        IIterator memberIterator = mqf8.c(existing.JYhS());
                        while (memberIterator.HasNext())
                        {
                            ql7P member = (ql7P)memberIterator.Next();
                            member.mYRA(group);
                            group.JYhS().Add(member);
                        }
                    }
                }
                else
                {
                    group.JYhS().Add(segment);
                    segment.mYRA(group);
                }
            }
            // When mqf8.b reports true for the member list, the new group is withdrawn and mapped
            // to null instead of being finalised.
            if (mqf8.b((ICollection<object>)group.JYhS()))
            {
                groups.Remove(group);
                groupMap.set_Item(group, null);
                return;
            }
            group.fYhz();
            ql7P representative = group.DYhQ();
            // After fYhz, the representative's NjDB is taken from the NYl1 of its dYVT().
            representative.NjDB = representative.dYVT().NYl1;
        }

        /// <summary>
        /// Overridable step that hands the channel and context to a new CASp.
        /// </summary>
        protected virtual void aYVD(sl2m channel)
        {
            new CASp(channel, routingContext).d();
        }

        protected virtual void VYV8(sl2m channel)
        {
            new CASp(channel, routingContext).e();
        }

        protected virtual void nYVI(sl2m channel)
        {
            CASp.a(channel, routingContext);
        }

        /// <summary>
        /// Segments with XjIk set keep the NjDB they already carry; all others take their channel's
        /// dYVt value.
        /// </summary>
        private void AssignSegmentCoordinates(sl2m channel)
        {
            lqaY segments = channel.lYVo();
            for (int i = 0; i < segments.a(); i++)
            {
                ql7P segment = (ql7P)segments.b(i);
                if (!segment.XjIk)
                {
                    double coordinate = channel.dYVt(segment);
                    segment.NjDB = coordinate;
                }
            }
        }

        /// <summary>
        /// Puts each group's members, in JYhS order, where its representative stands; members
        /// without XjIk inherit the representative's NjDB.
        /// </summary>
        private void ExpandSegmentGroups(sl2m channel)
        {
            lqaY segments = channel.lYVo();
            int i = 0, count = channel.UYVX();
            for (; i < count; i++)
            {
                Ul7q group = channel.rYVK(i);
                ql7P representative = group.DYhQ();
                int position = segments.c(representative);
                // Representatives for which segments.c gives a negative value are skipped.
                if (position <= -1)
                {
                    continue;
                }
                segments.a(position);
                IIterator memberIterator = mqf8.c(group.JYhS());
                while (memberIterator.HasNext())
                {
                    ql7P member = (ql7P)memberIterator.Next();
                    if (!member.XjIk)
                    {
                        member.NjDB = representative.NjDB;
                    }
                    segments.b(position++, member);
                }
            }
        }
    }
}
