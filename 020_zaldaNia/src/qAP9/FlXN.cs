/*
 * Removes overlaps between the node boxes of a graph, optionally after another layouter has run
 * first. Arrange turns each box into an integer rectangle grown by half the minimum distance.
 * Compact then moves rectangles along y in the order of the nodes array, placing each against a
 * skyline of those already placed, and Transpose and Mirror reuse that one routine for the x axis
 * and for the opposite direction. In full mode ShrinkOverlaps first narrows pairs it separates
 * horizontally so the y pass leaves them alone, and RestoreWidths undoes that before the x pass.
 * The rectangles, nodes and fixed-node fields are set at the start of Arrange and cleared at its
 * end, so the private helpers rely on being called from it.
 */
using System;
using System.Collections.Generic;
using qAP9;

namespace qAP9
{
    /// <summary>
    /// compactAroundFixedNodes is only assigned by its initializer, so the mirrored passes around
    /// fixed nodes depend only on whether a fixed-node provider is found.
    /// </summary>
    public class FlXN : mqZr, jAYF
    {
        /// <summary>
        /// Defaults are a distance of 5, which gives a margin of 2.5 per side, full mode, and
        /// overlap criterion 2, the rule that checks containment before comparing the overlap's
        /// width and height.
        /// </summary>
        public FlXN()
        {
            minimumNodeDistance = 5d;
            simpleMode = false;
            overlapCriterion = 2;
        }

        /// <summary>
        /// coreLayouter runs first when it is set, so overlap removal works on its result. Arrange
        /// runs only when graph.qAm8() is positive.
        /// </summary>
        public virtual void ApplyLayout([NotNull] LqyC graph)
        {
            if (coreLayouter != null)
                coreLayouter.ApplyLayout(graph);
            if (graph.qAm8() > 0)
                Arrange(graph);
        }

        public virtual jAYF jjMd()
        {
            return coreLayouter;
        }

        /// <summary>
        /// Passing null makes ApplyLayout skip the first stage.
        /// </summary>
        public virtual void cjMx(jAYF f)
        {
            coreLayouter = f;
        }

        public virtual HlgW XYjI()
        {
            return (HlgW) overlapCriterion;
        }

        /// <summary>
        /// Only 0, 1 and 2 are accepted after the cast to sbyte. They select the rules in
        /// OverlapHandler.Ej2q: 0 compares the overlap's width and height, 1 compares center
        /// offsets, and 2 adds a containment check.
        /// </summary>
        public virtual void oYjf(HlgW f)
        {
            sbyte b = (sbyte) f;
            if (b != 2 && b != 0 && b != 1)
                throw new ArgumentException("Unknown overlap criterion: " + ((sbyte) f).ToString());
            overlapCriterion = (sbyte) f;
        }

        public virtual double ojcJ()
        {
            return minimumNodeDistance;
        }

        /// <summary>
        /// Zero is allowed, and with no per-node distances it makes Arrange use the boxes with no
        /// margin at all.
        /// </summary>
        public virtual void bjcK(double f)
        {
            if (f < 0.0)
                throw new ArgumentException("Minimum node distance must be non-negative");
            minimumNodeDistance = f;
        }

        public virtual bool cYjZ()
        {
            return simpleMode;
        }

        /// <summary>
        /// Simple mode runs only the y pass and skips ShrinkOverlaps and the x pass.
        /// </summary>
        public virtual void MYjy(bool f)
        {
            simpleMode = f;
        }

        private void Arrange(LqyC graph)
        {
            // Rectangles are stored at position k of this array but later looked up by
            // node.mApJ(), so the two must agree for each node.
            nodes = graph.DAmL();
            rectangles = new CqDv[graph.qAm8()];
            // sizes and locations hold each box's original width/height and X/Y at 2k and 2k+1.
            // They are used at the end to restore sizes and to keep fixed nodes where they were.
            var sizes = new double[graph.qAm8()*2];
            var locations = new double[graph.qAm8()*2];
            fixedNodes = graph.ijb7(klXk);
            IDataProvider distanceProvider = graph.ijb7(AlX7);
            var distance = ojcJ();
            // With no margin, each rectangle just covers its box, with edges rounded outward by
            // Floor and Ceiling.
            if (distance == 0.0 && distanceProvider == null)
            {
                for (var k = nodes.Length - 1; k >= 0; --k)
                {
                    var box = graph.yj2l(nodes[k]);
                    sizes[k*2] = box.Aj2A;
                    sizes[k*2 + 1] = box.Vj2V;
                    locations[k*2] = box.X;
                    locations[k*2 + 1] = box.Y;
                    var left = gqw7.a(Math.Floor(box.X));
                    var top = gqw7.a(Math.Floor(box.Y));
                    var right = gqw7.a(Math.Ceiling(box.X + box.Aj2A));
                    var bottom = gqw7.a(Math.Ceiling(box.Y + box.Vj2V));
                    rectangles[k] = new CqDv(left, top, right - left, bottom - top);
                }
            }
            else
            {
                for (var k = nodes.Length - 1; k >= 0; --k)
                {
                    // Each side gets half the distance, so two neighbours together keep the full
                    // distance. A positive per-node value overrides it, while zero or negative
                    // values keep the default. Example: X=10.3, width 20, margin 2.5 give
                    // Floor(7.8)=7 and Ceiling(32.8)=33 as the edges handed to gqw7.a.
                    var margin = distance*0.5;
                    if (distanceProvider != null)
                    {
                        double nodeDistance = distanceProvider.GetDouble(nodes[k]);
                        if (nodeDistance > 0.0)
                            margin = nodeDistance*0.5;
                    }
                    var box = graph.yj2l(nodes[k]);
                    sizes[k*2] = box.Aj2A;
                    sizes[k*2 + 1] = box.Vj2V;
                    locations[k*2] = box.X;
                    locations[k*2 + 1] = box.Y;
                    var left = gqw7.a(Math.Floor(box.X - margin));
                    var top = gqw7.a(Math.Floor(box.Y - margin));
                    var right = gqw7.a(Math.Ceiling(box.X + box.Aj2A + margin));
                    var bottom = gqw7.a(Math.Ceiling(box.Y + box.Vj2V + margin));
                    rectangles[k] = new CqDv(left, top, right - left, bottom - top);
                }
            }

            // The comparer reads the live rectangles, so each Mqfm.a call on nodes sees the
            // positions left by the step before it.
            comparer = new NodeComparer(this);
            if (cYjZ())
            {
                if (!averageCompaction)
                {
                    Mqfm.a(nodes, comparer);
                    Compact();
                }
                else
                {
                    // Average compaction runs the y pass twice from the same start, once directly
                    // and once on the mirrored layout. It then takes the midpoint of the two
                    // results.
                    var oldX = new int[rectangles.Length];
                    var oldY = new int[rectangles.Length];
                    var newX = new int[rectangles.Length];
                    var newY = new int[rectangles.Length];
                    CopyPositions(rectangles, oldX, oldY);
                    Mqfm.a(nodes, comparer);
                    Compact();
                    CopyPositions(rectangles, newX, newY);
                    // Resetting to oldX/oldY makes the mirrored pass start from the uncompacted
                    // layout rather than from the first result.
                    SetPositions(oldX, oldY, rectangles);
                    Mirror();
                    // Mirror negates every center y, which reverses the y order, so Reverse flips
                    // the existing node order instead of calling Mqfm.a again.
                    Reverse(nodes);
                    Compact();
                    Mirror();
                    AveragePositions(newX, newY, rectangles);
                }
            }
            else if (!averageCompaction)
            {
                // Full mode narrows pairs chosen for horizontal separation, removes the rest of
                // the overlaps along y, then restores the widths and repeats the pass along x.
                ShrinkOverlaps();
                Mqfm.a(nodes, comparer);
                Compact();
                // Compact alone never moves a rectangle toward smaller y. The mirrored passes
                // added for fixed nodes let free rectangles move that way too, past a fixed one.
                var hasFixedNodes = compactAroundFixedNodes && fixedNodes != null;
                if (hasFixedNodes)
                {
                    Mirror();
                    Mqfm.a(nodes, comparer);
                    Compact();
                    Mirror();
                }
                // This puts back the widths and x values saved by ShrinkOverlaps, so the x pass
                // sees the real extents.
                RestoreWidths();
                // After Transpose the y-only Compact works along x; the second Transpose swaps the
                // axes back.
                Transpose();
                Mqfm.a(nodes, comparer);
                Compact();
                if (hasFixedNodes)
                {
                    Mirror();
                    Mqfm.a(nodes, comparer);
                    Compact();
                    Mirror();
                }
                Transpose();
                if (hasFixedNodes)
                {
                    Mqfm.a(nodes, comparer);
                    Compact();
                    Mirror();
                    Mqfm.a(nodes, comparer);
                    Compact();
                    Mirror();
                }
            }
            else
            {
                // Full average mode applies the direct-plus-mirrored averaging to both axes.
                var oldX = new int[rectangles.Length];
                var oldY = new int[rectangles.Length];
                var newX = new int[rectangles.Length];
                var newY = new int[rectangles.Length];

                // Each ScaleUp doubles all coordinates and sizes. The two calls are matched by the
                // two ScaleDown calls at the end.
                ScaleUp(rectangles);
                ShrinkOverlaps();
                CopyPositions(rectangles, oldX, oldY);
                Mqfm.a(nodes, comparer);
                Compact();
                CopyPositions(rectangles, newX, newY);
                SetPositions(oldX, oldY, rectangles);
                Mirror();
                Reverse(nodes);
                Compact();
                Mirror();
                AveragePositions(newX, newY, rectangles);
                // savedWidths were taken after the first ScaleUp, so they come back in the same
                // doubled units.
                RestoreWidths();

                // Second doubling before the x pass, so values are now four times the original.
                ScaleUp(rectangles);
                Transpose();
                CopyPositions(rectangles, oldX, oldY);
                Mqfm.a(nodes, comparer);
                Compact();
                CopyPositions(rectangles, newX, newY);
                SetPositions(oldX, oldY, rectangles);
                Mirror();
                Reverse(nodes);
                Compact();
                Mirror();
                AveragePositions(newX, newY, rectangles);
                Transpose();

                // Two halvings undo the two doublings; the arithmetic shift drops odd remainders,
                // rounding toward negative infinity.
                ScaleDown(rectangles);
                ScaleDown(rectangles);
            }

            // Every node gets its original size back. A fixed node gets its original X and Y. A
            // free node gets the center of its rectangle, which the symmetric margin keeps at the
            // box center up to rounding.
            for (var m = nodes.Length - 1; m >= 0; --m)
            {
                var node = nodes[m];
                var index = node.mApJ();
                graph.Mjem(node, sizes[index*2], sizes[index*2 + 1]);
                if (IsFixed(node))
                    graph.Hje1(node, locations[index*2], locations[index*2 + 1]);
                else
                    graph.djKu(node, rectangles[index].hqDB + rectangles[index].HqD2*0.5,
                        rectangles[index].RqDE + rectangles[index].VqDe*0.5);
            }

            // Dropping the per-run arrays leaves no rectangles or providers held between calls.
            nodes = null;
            rectangles = null;
            fixedNodes = null;
        }

        /// <summary>
        /// Swaps pairs from the middle down to index 0. For length 5 it swaps 2 with itself, then 1
        /// with 3 and 0 with 4. For length 4 it swaps 1 with 2, then 0 with 3.
        /// </summary>
        private void Reverse(object[] items)
        {
            var index = (items.Length - 1) / 2;

            while (index >= 0)
            {
                var item = items[index];
                items[index] = items[(items.Length - 1) - index];
                items[(items.Length - 1) - index] = item;
                index--;
            }
        }

        /// <summary>
        /// Reads savedWidths and savedX by rectangle index and then drops them, so each call needs
        /// a fresh ShrinkOverlaps before it.
        /// </summary>
        private void RestoreWidths()
        {
            for (var i = nodes.Length - 1; i >= 0; --i)
            {
                rectangles[i].HqD2 = savedWidths[i];
                rectangles[i].hqDB = savedX[i];
            }
            savedWidths = null;
            savedX = null;
        }

        /// <summary>
        /// A left shift by one doubles position and size of every rectangle.
        /// </summary>
        private void ScaleUp(CqDv[] items)
        {
            var i = items.Length - 1;
            while (i >= 0)
            {
                items[i].hqDB <<= 1;
                items[i].RqDE <<= 1;
                items[i].HqD2 <<= 1;
                items[i].VqDe <<= 1;
                i--;
            }
        }

        /// <summary>
        /// The arithmetic right shift halves every value and rounds toward negative infinity, so -3
        /// becomes -2.
        /// </summary>
        private void ScaleDown(CqDv[] items)
        {
            var i = items.Length - 1;
            while (i >= 0)
            {
                items[i].hqDB >>= 1;
                items[i].RqDE >>= 1;
                items[i].HqD2 >>= 1;
                items[i].VqDe >>= 1;
                i--;
            }
        }

        /// <summary>
        /// Saves each rectangle's width and x for RestoreWidths and wraps each rectangle in a
        /// RectangleItem. The collection goes to lAu0.MAu6 with an OverlapHandler, whose Ej2q
        /// narrows pairs it chooses to separate horizontally.
        /// </summary>
        private void ShrinkOverlaps()
        {
            savedWidths = new int[rectangles.Length];
            savedX = new int[rectangles.Length];
            Mqfm.a(nodes, comparer);
            var items = new qqOh();
            for (var i = nodes.Length - 1; i >= 0; --i)
            {
                savedWidths[i] = rectangles[i].HqD2;
                savedX[i] = rectangles[i].hqDB;
                items.Add(new RectangleItem(rectangles[i]));
            }
            lAu0.MAu6(items, new OverlapHandler(this));
        }

        /// <summary>
        /// Swaps x with y and width with height; a second call restores the original rectangle.
        /// </summary>
        private void Transpose()
        {
            for (var i = rectangles.Length - 1; i >= 0; --i)
            {
                var rect = rectangles[i];
                var x = rect.hqDB;
                var y = rect.RqDE;
                var width = rect.HqD2;
                var height = rect.VqDe;
                rect.hqDB = y;
                rect.RqDE = x;
                rect.HqD2 = height;
                rect.VqDe = width;
            }
        }

        private void AveragePositions(int[] xs, int[] ys, CqDv[] items)
        {
            for (var i = items.Length - 1; i >= 0; --i)
            {
                // Addition binds tighter than the shift, so this is (current + saved) >> 1. For 7
                // and 10 that gives 8, and for -3 and -4 it gives -4.
                items[i].hqDB = items[i].hqDB + xs[i] >> 1;
                items[i].RqDE = items[i].RqDE + ys[i] >> 1;
            }
        }

        private void CopyPositions(CqDv[] items, int[] xs, int[] ys)
        {
            for (var i = items.Length - 1; i >= 0; --i)
            {
                xs[i] = items[i].hqDB;
                ys[i] = items[i].RqDE;
            }
        }

        private void SetPositions(int[] xs, int[] ys, CqDv[] items)
        {
            for (var i = items.Length - 1; i >= 0; --i)
            {
                items[i].hqDB = xs[i];
                items[i].RqDE = ys[i];
            }
        }

        /// <summary>
        /// Reflects each rectangle across y = 0 by setting y to -(y + height), so the bottom edge
        /// becomes the top. With y=10 and height 5, y becomes -15, and a second call gives -(-15 +
        /// 5) = 10, so two calls cancel.
        /// </summary>
        private void Mirror()
        {
            for (var i = rectangles.Length - 1; i >= 0; --i)
            {
                var rect = rectangles[i];
                rect.RqDE = -(rect.RqDE + rect.VqDe);
            }
        }

        /// <summary>
        /// Places rectangles one at a time in the current order of nodes against a skyline. The
        /// skyline is a list of Segment objects over consecutive x ranges, each holding the largest
        /// bottom edge placed over that range so far. A free rectangle moves to the larger of its
        /// own y and the skyline over its span, never toward smaller y. A fixed one keeps its y and
        /// only raises the skyline.
        /// </summary>
        private void Compact()
        {
            var minX = int.MaxValue;
            var minY = minX;
            var maxX = int.MinValue;
            var maxY = maxX;
            for (var m = rectangles.Length - 1; m >= 0; --m)
            {
                var rect = rectangles[m];
                if (rect.hqDB < minX)
                    minX = rect.hqDB;
                if (rect.RqDE < minY)
                    minY = rect.RqDE;
                if (rect.hqDB + rect.HqD2 > maxX)
                    maxX = rect.hqDB + rect.HqD2;
                if (rect.RqDE + rect.VqDe > maxY)
                    maxY = rect.RqDE + rect.VqDe;
            }
            var bounds = new CqDv(minX, minY, maxX - minX, maxY - minY);
            var skyline = new qqOh();
            // The skyline starts as one segment at the smallest top, reaching 10 past the bounds
            // on each side. Every rectangle's span therefore lies inside it, and both searches
            // below find a cell.
            skyline.Add(new Segment(bounds.RqDE, bounds.hqDB - 10, bounds.hqDB + bounds.HqD2 + 10));
            for (var o = 0; o < nodes.Length; o++)
            {
                var rect = rectangles[nodes[o].mApJ()];
                var top = rect.RqDE;
                var left = rect.hqDB;
                var right = rect.hqDB + rect.HqD2;
                // first is the first segment ending after left, and last the first from there
                // ending at or after right. A segment ending exactly at left is skipped, so
                // edge-touching rectangles do not push each other. level is the largest Y over
                // first through last.
                HhGx first = null;
                HhGx last = null;
                var level = bounds.RqDE;
                var cell = skyline.kqOD;
                while (cell != null)
                {
                    var segment = (Segment) cell.AhGX;
                    if (left < segment.End)
                    {
                        first = cell;
                        level = Math.Max(level, segment.Y);
                        break;
                    }
                    cell = cell.ShGg();
                }
                while (cell != null)
                {
                    var segment = (Segment) cell.AhGX;
                    level = Math.Max(level, segment.Y);
                    if (right <= segment.End)
                    {
                        last = cell;
                        break;
                    }
                    cell = cell.ShGg();
                }

                // A fixed rectangle that overlaps the skyline stays put. The skyline is raised to
                // its bottom only where its Y is smaller, so later free rectangles are pushed past
                // it.
                if (IsFixed(nodes[o]) && level > top)
                {
                    var bottom = top + rect.VqDe;
                    var raised = new Segment(bottom, left, right);
                    var firstSegment = (Segment) first.AhGX;
                    var lastSegment = (Segment) last.AhGX;
                    // With one segment, it is split into the part left of the rectangle, the
                    // raised part and the part to the right, but only if its Y is below bottom.
                    // Zero-width end parts are removed.
                    if (first == last)
                    {
                        if (firstSegment.Y < raised.Y)
                        {
                            if (firstSegment.Start == left && firstSegment.End == right)
                            {
                                first.AhGX = raised;
                            }
                            else
                            {
                                lastSegment = new Segment(firstSegment.Y, right, firstSegment.End);
                                firstSegment.End = left;
                                last = skyline.WqOm(lastSegment, first);
                                skyline.WqOm(raised, first);
                                if (firstSegment.End == firstSegment.Start)
                                    skyline.WqOM(first);
                                if (lastSegment.End == lastSegment.Start)
                                    skyline.WqOM(last);
                            }
                        }
                    }
                    else
                    {
                        // With several segments, an end segment is split only if its Y is below
                        // bottom. Inner segments with Y at most bottom are set to bottom and
                        // merged into the previous one when that already sits at bottom.
                        var previous = firstSegment;
                        var next = first.ShGg();
                        if (firstSegment.Y < raised.Y)
                        {
                            skyline.WqOm(previous = new Segment(bottom, left, firstSegment.End), first);
                            firstSegment.End = left;
                        }
                        if (lastSegment.Y < raised.Y)
                        {
                            skyline.qqO3(new Segment(bottom, lastSegment.Start, right), last);
                            lastSegment.Start = right;
                        }
                        cell = next;
                        while (cell != last)
                        {
                            var segment = (Segment) cell.AhGX;
                            if (segment.Y <= bottom)
                            {
                                segment.Y = bottom;
                                if (previous.Y == bottom)
                                {
                                    skyline.WqOM(cell);
                                    previous.End = segment.End;
                                }
                                else
                                {
                                    previous = segment;
                                }
                            }
                            else
                            {
                                previous = segment;
                            }
                            cell = cell.ShGg();
                        }
                        if (firstSegment.End == firstSegment.Start)
                            skyline.WqOM(first);
                        if (lastSegment.End == lastSegment.Start)
                            skyline.WqOM(last);
                    }
                }
                else
                {
                    // A free rectangle moves down to level only when level exceeds its y. A fixed
                    // one with level at or below its y also lands here and keeps its y.
                    var y = Math.Max(top, level);
                    var bottom = y + rect.VqDe;
                    rect.RqDE = y;
                    var placed = new Segment(bottom, left, right);
                    var firstSegment = (Segment) first.AhGX;
                    var lastSegment = (Segment) last.AhGX;
                    // One segment is replaced outright when its span matches the rectangle;
                    // otherwise it is split around the new segment, and zero-width leftovers are
                    // removed.
                    if (first == last)
                    {
                        if (firstSegment.Start == left && firstSegment.End == right)
                        {
                            first.AhGX = placed;
                        }
                        else
                        {
                            lastSegment = new Segment(firstSegment.Y, right, firstSegment.End);
                            firstSegment.End = left;
                            last = skyline.WqOm(lastSegment, first);
                            skyline.WqOm(placed, first);
                            if (firstSegment.End == firstSegment.Start)
                                skyline.WqOM(first);
                            if (lastSegment.End == lastSegment.Start)
                                skyline.WqOM(last);
                        }
                    }
                    else
                    {
                        // first is trimmed to end at left and last to start at right, and the
                        // cells between are dropped. The new segment goes in after first, which
                        // holds because bottom is at least every Y in the span.
                        firstSegment.End = left;
                        lastSegment.Start = right;
                        cell = first.ShGg();
                        while (cell != last)
                        {
                            skyline.WqOM(cell);
                            cell = cell.ShGg();
                        }
                        skyline.WqOm(placed, first);
                        if (firstSegment.End == firstSegment.Start)
                            skyline.WqOM(first);
                        if (lastSegment.End == lastSegment.Start)
                            skyline.WqOM(last);
                    }
                }
            }
        }

        /// <summary>
        /// A node is fixed only when a klXk provider was found and it reports true for that node.
        /// </summary>
        internal bool IsFixed(rAp6 node)
        {
            return fixedNodes != null && fixedNodes.GetBool(node);
        }

        public virtual bool JYj4()
        {
            return averageCompaction;
        }

        public virtual void kYjQ(bool f)
        {
            averageCompaction = f;
        }

        /// <summary>
        /// True when both have positive width and height and inner lies within outer, edges
        /// included, so equal rectangles contain each other.
        /// </summary>
        internal static bool Contains(CqDv outer, CqDv inner)
        {
            return outer.HqD2 > 0 && outer.VqDe > 0 && inner.hqDB + inner.HqD2 <= outer.hqDB + outer.HqD2 && inner.hqDB >= outer.hqDB &&
                   inner.HqD2 > 0 && inner.RqDE + inner.VqDe <= outer.RqDE + outer.VqDe && inner.RqDE >= outer.RqDE && inner.VqDe > 0;
        }

        /// <summary>
        /// Graph data key for per-node minimum distances. A positive value replaces
        /// minimumNodeDistance when building that node's margin.
        /// </summary>
        [NotNull]
        public static readonly ThhK<double> AlX7 = new ThhK<double>(typeof(FlXN), "ShuffleLayout",
            "MinimumDistanceDpKey");

        /// <summary>
        /// Graph data key marking fixed nodes, which keep their original location and are never
        /// moved by Compact.
        /// </summary>
        [NotNull]
        public static readonly ThhK<bool> klXk =
            new ThhK<bool>(typeof(FlXN), "ShuffleLayout", "FixedNodeDpKey");

        /// <summary>
        /// Optional layouter that ApplyLayout runs before removing overlaps.
        /// </summary>
        private jAYF coreLayouter;
        private double minimumNodeDistance;
        private bool compactAroundFixedNodes = true;
        private bool simpleMode;
        /// <summary>
        /// One of 0, 1 or 2, as checked by oYjf.
        /// </summary>
        private sbyte overlapCriterion;
        /// <summary>
        /// Per-run state, set and cleared inside Arrange.
        /// </summary>
        private CqDv[] rectangles;
        /// <summary>
        /// Width and x of each rectangle, kept from ShrinkOverlaps until RestoreWidths.
        /// </summary>
        private int[] savedWidths;
        private int[] savedX;
        private rAp6[] nodes;
        private IComparer<object> comparer;
        private bool averageCompaction;
        private IDataProvider fixedNodes;
        internal sealed class NodeComparer : IComparer<object>, aA0I.pA6A
        {
            /// <summary>
            /// When exactly one node is fixed and the x ranges touch or overlap, the free one comes
            /// first only if its bottom is strictly less than the fixed one's top. Example: fixed
            /// y=20, free y=5 height 10 gives bottom 15, so the free one comes first. Other pairs
            /// are ordered by center y with aA0I.uA6H. A result of 0 is replaced by aA0I.a with the
            /// two indices in reversed argument order.
            /// </summary>
            public int Compare(object f, object g)
            {
                var firstNode = (rAp6) f;
                var first = layouter.rectangles[firstNode.mApJ()];
                var secondNode = (rAp6) g;
                var second = layouter.rectangles[secondNode.mApJ()];
                var firstFixed = layouter.IsFixed(firstNode);
                var secondFixed = layouter.IsFixed(secondNode);
                if (firstFixed != secondFixed && first.hqDB <= second.hqDB + second.HqD2 &&
                    first.hqDB + first.HqD2 >= second.hqDB)
                {
                    if (firstFixed)
                        return second.RqDE + second.VqDe < first.RqDE ? 1 : -1;
                    return first.RqDE + first.VqDe < second.RqDE ? -1 : 1;
                }
                var result = aA0I.uA6H(first.RqDE + first.VqDe*0.5, second.RqDE + second.VqDe*0.5);
                if (result == 0)
                    return aA0I.a(secondNode.mApJ(), firstNode.mApJ());
                return result;
            }
            internal NodeComparer(FlXN f)
            {
                layouter = f;
            }
            private readonly FlXN layouter;
        }
        private sealed class OverlapHandler : lAu0.wAuB
        {
            public OverlapHandler(FlXN f)
            {
                layouter = f;
            }

            /// <summary>
            /// Returns at once when first.d(second) has zero width or height. Criterion 0 picks
            /// horizontal when the overlap is narrower than tall. Criterion 1 picks it when centers
            /// lie farther apart in x than in y, since x1 - x2 + (w1 - w2)/2 is the center offset.
            /// Criterion 2, on containment, compares the shorter way out along x with the shorter
            /// way out along y; otherwise it uses rule 0.
            /// </summary>
            public void Ej2q(object f, object g)
            {
                var first = ((RectangleItem) f).Rectangle;
                var second = ((RectangleItem) g).Rectangle;
                var overlap = first.d(second);
                if (overlap.HqD2 == 0 || overlap.VqDe == 0)
                    return;
                bool horizontal;
                if (layouter.overlapCriterion == 0)
                {
                    horizontal = overlap.HqD2 < overlap.VqDe;
                }
                else if (layouter.overlapCriterion == 1)
                {
                    horizontal = Math.Abs(first.hqDB - second.hqDB + (first.HqD2 - second.HqD2)/2) >
                                 Math.Abs(first.RqDE - second.RqDE + (first.VqDe - second.VqDe)/2);
                }
                else if (FlXN.Contains(first, second))
                {
                    var num = Math.Min(second.RqDE + second.VqDe - first.RqDE, first.RqDE + first.VqDe - second.RqDE);
                    horizontal = Math.Min(second.hqDB + second.HqD2 - first.hqDB, first.hqDB + first.HqD2 - second.hqDB) < num;
                }
                else if (FlXN.Contains(second, first))
                {
                    var num = Math.Min(first.RqDE + first.VqDe - second.RqDE, second.RqDE + second.VqDe - first.RqDE);
                    horizontal = Math.Min(first.hqDB + first.HqD2 - second.hqDB, second.hqDB + second.HqD2 - first.hqDB) < num;
                }
                else
                {
                    horizontal = overlap.HqD2 < overlap.VqDe;
                }
                // Only horizontal separation happens here; pairs chosen for vertical separation
                // are left to the y pass in Compact.
                if (!horizontal)
                    return;

                // When second's left edge lies inside first, each gives up num = (1 + overlap)/2.
                // First at x 0 width 10 and second at x 6 width 10 give num 2, leaving 0..8 and
                // 8..16. Nothing changes if num would use up either width.
                if (second.hqDB >= first.hqDB && second.hqDB < first.hqDB + first.HqD2)
                {
                    var num = (1 + first.hqDB + first.HqD2 - second.hqDB)/2;
                    if (num < first.HqD2 && num < second.HqD2)
                    {
                        first.HqD2 -= num;
                        second.hqDB += num;
                        second.HqD2 -= num;
                    }
                }
                else if (first.hqDB >= second.hqDB && first.hqDB < second.hqDB + second.HqD2)
                {
                    // Same split with the roles swapped, when first's left edge lies inside
                    // second.
                    var num = (1 + second.hqDB + second.HqD2 - first.hqDB)/2;
                    if (num < first.HqD2 && num < second.HqD2)
                    {
                        second.HqD2 -= num;
                        first.hqDB += num;
                        first.HqD2 -= num;
                    }
                }
            }
            private readonly FlXN layouter;
        }

        /// <summary>
        /// One piece of the skyline: Y is the largest bottom edge placed so far over x from Start
        /// to End.
        /// </summary>
        internal class Segment
        {
            internal Segment(int y, int start, int end)
            {
                Y = y;
                Start = start;
                End = end;
            }

            public override string ToString()
            {
                return "y=" + Y + " x1=" + Start + " x2=" + End;
            }

            internal int Y;
            internal int Start;
            internal int End;
        }
        /// <summary>
        /// Holds the rectangle for OverlapHandler and a vAxE built from its values at construction.
        /// sjev returns that vAxE, which later changes to Rectangle do not update.
        /// </summary>
        internal class RectangleItem : pAuO
        {
            internal RectangleItem(CqDv f)
            {
                Rectangle = f;
                bounds = new vAxE(f.hqDB, f.RqDE, f.HqD2, f.VqDe);
            }
            public virtual vAxE sjev()
            {
                return bounds;
            }
            public CqDv Rectangle;
            private vAxE bounds;
        }
    }
}
