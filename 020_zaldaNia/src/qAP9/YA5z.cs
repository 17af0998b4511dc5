/*
 * Prepares and runs a selective rerouting pass for the router `bALm`, on top of the base behaviour
 * in `qAEz`. `vjML` copies router settings into inherited flags and lets the pass run only when a
 * selected edge is configured to reroute as needed. For each cell that `cAWI.a` forms, `tjMn`
 * sorts the cell's edges. Some edges are marked at once with `a(true)`; the rest become fixed or
 * candidate edges for `a(graph, fixed, candidates)`. Edges that call returns are hidden from the
 * grouping data through a wrapping provider, so `ejMs` stops treating them as grouped with other
 * edges.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9
{
    internal partial class YA5z : qAEz
    {
        private readonly bALm router;
        /// <summary>
        /// Group data currently in use; `tjMn` may replace it with an `ExcludingGroupProvider`.
        /// </summary>
        private IDataProvider groupProvider;
        /// <summary>
        /// Group data as read in `vjML`; excluding providers delegate to it for edges they do not
        /// hide.
        /// </summary>
        private IDataProvider originalGroupProvider;
        internal YA5z(bALm router)
        {
            this.router = router;
            EAeu = 1e-06;
        }
        internal virtual bool a()
        {
            return xAem;
        }
        /// <summary>
        /// Returns false, and so skips the pass, unless at least one selected edge has a descriptor
        /// of `PathAsNeeded` or `SegmentsAsNeeded`. The router flags are copied before that check,
        /// so they are set either way.
        /// </summary>
        protected override bool vjML(LqyC graph, jAYF data, IDataProvider selection)
        {
            dAeP = !router.njM3() && !router.Ejkv();
            aAeG = !router.CjMj();
            GAe3 = false;
            HAeY = router.Ejkv();
            // `KAej` is true only when `WjkU()` is below 1000, so a value of 999 sets it and 1000
            // clears it.
            if (router.WjkU() < 1000L)
            {
                KAej = true;
            }
            else
            {
                KAej = false;
            }
            Grid grid = router.mjkI;
            // With no grid, `xAe1` becomes 0 and `SAeO` keeps whatever value it already had.
            if (grid != null)
            {
                xAe1 = grid.Vlin();
                SAeO = new fhpl(grid.JliC(), grid.nlit());
            }
            else
            {
                xAe1 = 0;
            }
            bool reroutesAsNeeded = false;
            // The scan stops at the first matching selected edge; unselected edges never affect
            // the result.
            for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
            {
                Edge edge = cursor.SjnK;
                if (selection.GetBool(edge))
                {
                    qAKz descriptor = router.Ljk0(edge);
                    if (descriptor.Bj7v() == Il6E.PathAsNeeded || descriptor.Bj7v() == Il6E.SegmentsAsNeeded)
                    {
                        reroutesAsNeeded = true;
                        break;
                    }
                }
            }
            if (!reroutesAsNeeded)
            {
                return false;
            }
            // Both fields start out holding the same provider, read from the graph under the
            // `bALm.OALF` key.
            groupProvider = graph.ijb7(bALm.OALF);
            originalGroupProvider = groupProvider;
            return true;
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected override double br()
        {
            return router.Ojky();
        }
        protected override AAEX BjMa(IDataProvider selection, Edge edge)
        {
            // The new edge info records the router's descriptor for the edge and whether the edge
            // is selected.
            return new sA54(router.Ljk0(edge), selection.GetBool(edge));
        }
        protected internal override AAEX PjMr(Edge edge)
        {
            return (sA54)base.PjMr(edge);
        }
        protected internal override int FjMt(Edge edge)
        {
            // The descriptor value is cast to `sbyte`. Values 1 and 2 pass through unchanged, and
            // every other value maps to 0.
            var value = (sbyte)((sA54)PjMr(edge)).a().Wj7h();
            switch (value)
            {
                case 1:
                    {
                        return 1;
                    }

                case 2:
                    {
                        return 2;
                    }

                default:
                    {
                        return 0;
                    }
            }
        }
        /// <summary>
        /// Two edges share a group only when the first has a non-null group value that equals the
        /// second's. A missing provider or a null value for the first edge gives false.
        /// </summary>
        protected override bool ejMs(Edge first, Edge second)
        {
            if (groupProvider != null && groupProvider.Get(first) != null)
            {
                return groupProvider.Get(first).Equals(groupProvider.Get(second));
            }
            return false;
        }
        protected override void tjMn(LqyC graph)
        {
            var groups = new Bqwq();
            IList<object> cells = cAWI.a(graph, groups);
            // Returns early when no cells were produced.
            if (mqf8.b<object>(cells))
            {
                return;
            }
            IIterator cellCursor = mqf8.c<object>(cells);
            while (cellCursor.HasNext())
            {
                dleg cell = (dleg)cellCursor.Next();
                Phhn cellEdges = (Phhn)groups[cell];
                mhpm cellSegments = cell.lYAc;
                var fixedEdges = new Phhn();
                var candidateEdges = new Phhn();
                for (fqJR edgeCursor = cellEdges.thhs(); edgeCursor.vj5N(); edgeCursor.fj57())
                {
                    Edge edge = edgeCursor.SjnK;
                    sA54 info = (sA54)PjMr(edge);
                    // Edges that meet either of the first two tests, or whose route has no overlap
                    // with the cell's segments, are marked with `a(true)` and passed over.
                    // Unselected edges become fixed, and all remaining edges become candidates.
                    if (info.c())
                    {
                        info.a(true);
                        continue;
                    }
                    if (info.d() != null)
                    {
                        info.a(true);
                        continue;
                    }
                    if (!info.b())
                    {
                        fixedEdges.Add(edge);
                        continue;
                    }
                    // When a cell has no segments there is nothing to compare, so every selected
                    // edge that reaches this point becomes a candidate.
                    if (cellSegments == null)
                    {
                        candidateEdges.Add(edge);
                        continue;
                    }
                    if (!HaveOverlappingSegments(graph.hja6(edge), cellSegments))
                    {
                        info.a(true);
                        continue;
                    }
                    candidateEdges.Add(edge);
                }
                oqwb excluded = a(graph, fixedEdges, candidateEdges);
                // A new excluding provider is stored on the graph only when the returned set holds
                // at least one edge.
                if (excluded != null && !excluded.rr())
                {
                    groupProvider = new ExcludingGroupProvider(this, excluded);
                    graph.ujeh(bALm.OALF, groupProvider);
                }
            }
        }
        /// <summary>
        /// The edge's segments and the cell's segments carry different tags, so a match is counted
        /// only between an edge segment and a cell segment, never between two segments from the
        /// same source.
        /// </summary>
        private static bool HaveOverlappingSegments(mhpm edgeSegments, mhpm cellSegments)
        {
            var segments = new qqOh();
            for (ohmq cursor = edgeSegments.ShpT(); cursor.vj5N(); cursor.fj57())
            {
                segments.Add(new TaggedSegment(cursor.xYv3, "qAP9.GqGl"));
            }
            for (ohmq cursor = cellSegments.ShpT(); cursor.vj5N(); cursor.fj57())
            {
                segments.Add(new TaggedSegment(cursor.xYv3, "qAP9.IqGv"));
            }
            var detector = new OverlapDetector();
            // `lAu0.MAu6` reports pairs of segments to the detector, which records whether any
            // reported pair matches.
            lAu0.MAu6(segments, detector);
            return detector.a();
        }
        private sealed class ExcludingGroupProvider : DataProviderBase
        {
            private readonly oqwb excludedEdges;
            private readonly YA5z owner;
            public ExcludingGroupProvider(YA5z owner, oqwb excludedEdges)
            {
                this.owner = owner;
                this.excludedEdges = excludedEdges;
            }
            /// <summary>
            /// Edges in the excluded set get null, which makes `ejMs` return false for them when
            /// they are passed as its first argument.
            /// </summary>
            public override Object Get(Object item)
            {
                if (excludedEdges.Contains(item))
                {
                    return null;
                }
                return owner.originalGroupProvider.Get(item);
            }
        }
        private class OverlapDetector : lAu0.wAuB
        {
            private bool overlapFound;
            public virtual void Ej2q(Object first, Object second)
            {
                var firstSegment = (TaggedSegment)first;
                var secondSegment = (TaggedSegment)second;
                // A pair counts only when both segments have the same orientation and come from
                // different sources.
                if (firstSegment.a(secondSegment) && firstSegment.b(secondSegment))
                {
                    overlapFound = true;
                }
            }
            internal virtual bool a()
            {
                return overlapFound;
            }
        }
        private class TaggedSegment : pAuO
        {
            private readonly AA4F segment;
            private readonly Object tag;
            internal TaggedSegment(AA4F segment, Object tag)
            {
                this.segment = segment;
                this.tag = tag;
            }
            [System.Runtime.CompilerServices.SpecialName] public virtual vAxE sjev()
            {
                return segment.Oje4;
            }
            /// <summary>
            /// Two near-vertical segments match. Otherwise the pair matches only if both are
            /// near-horizontal. A segment that is near-vertical and near-horizontal at once, such
            /// as a very short one, is tested against both cases in that order.
            /// </summary>
            internal virtual bool a(TaggedSegment other)
            {
                if (YA5z.b(segment) && YA5z.b(other.segment))
                {
                    return true;
                }
                if (YA5z.a(segment))
                {
                    return YA5z.a(other.segment);
                }
                return false;
            }
            internal virtual bool b(TaggedSegment other)
            {
                return !tag.Equals(other.tag);
            }
        }
        internal static bool b(AA4F segment)
        {
            // A segment counts as vertical when its end X values differ by less than 0.51. For
            // example, (10,0) to (10.3,50) qualifies because 0.3 < 0.51, but a difference of 0.6
            // does not.
            return Math.Abs(segment.mjxT.X - segment.djx6.X) < 0.51;
        }
        internal static bool a(AA4F segment)
        {
            // Uses the same 0.51 tolerance on the Y values to test whether a segment is
            // horizontal.
            return Math.Abs(segment.mjxT.Y - segment.djx6.Y) < 0.51;
        }
    }
}
