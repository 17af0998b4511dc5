/*
 * Computes a tree map layout: each node of a tree-shaped graph gets a rectangle nested inside its
 * parent's, with area driven by the node's own weight plus its descendants' weights. ApplyLayout
 * picks or builds a single root, fills per-node weight maps, then lays the tree out level by level
 * with either a squarified or a slice-and-dice tiling; both end in LayoutRow or LayoutColumn,
 * which size each child and record its offset from its parent. While spacing or insets had to
 * shrink, or the average node is still below the minimum size, the preferred size is enlarged and
 * the layout repeated. Relative offsets are then turned into absolute positions top-down, and
 * Cleanup removes every temporary map, edge and node. The maps live in fields that ApplyLayout
 * sets and clears, so they are only valid during one call.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
    public class Il9X : jAYF
    {
        /// <summary>
        /// Comparer used to order siblings before tiling; it negates aA0I.uA6H applied to the two
        /// nodes' values in Weights, and treats every pair as equal (returns 0) while Weights is
        /// unset.
        /// </summary>
        public class Nl94 : IComparer<object>
        {
            public virtual int Compare(object e, object f)
            {
                return
                    Weights == null
                        ? 0
                        : -aA0I.uA6H(
                            Weights.GetDouble(e),
                            Weights.GetDouble(f));
            }

            /// <summary>
            /// Set by ApplyLayout to the summed-weight map and reset to null in Cleanup, so it only
            /// has values while a layout runs.
            /// </summary>
            internal NqCc Weights;
        }

        /// <summary>
        /// Holds a pl30 value cast to sbyte; LjQh only lets the two supported tiling values in.
        /// </summary>
        private sbyte tilingPolicy;
        /// <summary>
        /// Target ratio passed to Squarify; kept at 1 or more by Ijwz.
        /// </summary>
        private double aspectRatio = 1.0;
        /// <summary>
        /// Gap between sibling rectangles; LayoutRow and LayoutColumn reserve it between children,
        /// and GetSpacing may shrink it per node.
        /// </summary>
        private double spacing = 5.0;
        private Bhm5 minimumNodeSize;
        private Bhm5 preferredSize;
        private IComparer<object> comparer;
        private NqCc nodeWeights;
        /// <summary>
        /// Per node, its own weight plus the summed weights of all its children, filled by
        /// CalculateSummedWeights.
        /// </summary>
        private NqCc summedWeights;
        /// <summary>
        /// Each placed node's position minus its parent's position at placement time; ApplyOffsets
        /// adds these back onto final parent positions.
        /// </summary>
        private NqCc relativeOffsets;
        private IDataProvider insetsProvider;
        private Phhn dummyEdges;
        private rAp6 dummyRoot;
        private chOO edgeHider;
        private static readonly Insets ZeroInsets = new Insets(0.0, 0.0, 0.0, 0.0);
        /// <summary>
        /// Set whenever GetSpacing or GetContentBounds had to shrink a gap or inset during the
        /// current pass; LayoutTree clears it, and ApplyLayout keeps enlarging while it stays set.
        /// </summary>
        private bool spaceConstrained;
        /// <summary>
        /// Data provider key under which callers supply per-node weights, read in
        /// InitializeWeights.
        /// </summary>
        [NotNull] public static readonly ThhK<double> Hl9J = new ThhK<double>(typeof(Il9X), "TreeMapLayout", "NodeWeightDpKey");

        public Il9X()
        {
            minimumNodeSize = new Bhm5(10.0, 10.0);
            preferredSize = new Bhm5(600.0, 600.0);
            comparer = new Nl94();
        }

        public virtual pl30 hjQl()
        {
            return (pl30) tilingPolicy;
        }

        public virtual void LjQh(pl30 e)
        {
            // Only the two tiling values that LayoutTree can dispatch are accepted.
            if (e != pl30.mAIy && e != pl30.tAIh)
            {
                throw new ArgumentException("Unknown tiling policy specified.");
            }
            tilingPolicy = (sbyte) e;
        }

        [NotNull]
        public virtual IComparer<object> rjQR
        {
            get { return comparer; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("Given comparator must not be null");
                }
                comparer = value;
            }
        }

        [NotNull]
        public virtual Bhm5 vjQj
        {
            get { return minimumNodeSize; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("Minimum size must not be null.");
                }
                // Each dimension must be at least 5; smaller values throw.
                if (value.Width < 5.0)
                {
                    throw new ArgumentException("Minimum node width must be greater than or equal to 5");
                }
                if (value.Height < 5.0)
                {
                    throw new ArgumentException("Minimum node height must be greater than or equal to 5");
                }
                minimumNodeSize = value;
            }
        }

        [NotNull]
        public virtual Bhm5 rjxz
        {
            get { return preferredSize; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("Preferred size must not be null");
                }
                if (value.Width <= 0.0 || value.Height <= 0.0)
                {
                    throw new ArgumentException(
                        "Preferred size width and height values must be greater than zero.");
                }
                preferredSize = value;
            }
        }

        public virtual double fjwQ()
        {
            return aspectRatio;
        }

        public virtual void Ijwz(double e)
        {
            // Squarify measures shape as longer side over shorter side, which is never below 1, so
            // smaller targets are rejected.
            if (e < 1.0)
            {
                throw new ArgumentException(
                    "Desired 'squarify' aspect ratio must not be smaller than 1");
            }
            aspectRatio = e;
        }

        public virtual double rjiP()
        {
            return spacing;
        }

        public virtual void Gjij(double e)
        {
            if (e < 0.0)
            {
                throw new ArgumentException("Spacing must not be negative");
            }
            spacing = e;
        }

        public virtual void ApplyLayout([NotNull] LqyC graph)
        {
            // Nothing to lay out; returning here also keeps CalculateSizeRatio from dividing by a
            // yAmf() of zero.
            if (graph.yAmf() == 0)
            {
                return;
            }

            // When flag is true, CreateRoot skips grouping and LayoutTree ignores insets.
            var flag = ahuU.Rhuv(graph);
            var master = CreateRoot(graph, !flag);
            try
            {
                InitializeWeights(graph);
                insetsProvider = graph.ijb7(LlQv.TlQ2);
                // CalculateSummedWeights reads each child's summed weight while handling a node,
                // so this list must place every child before its parent.
                Cqsf node = hA0t.a(master);
                summedWeights = graph.IjbT();
                CalculateSummedWeights(node);
                relativeOffsets = uhOT.chOk();
                // Only the default comparer is given the summed weights; a custom comparer set
                // through rjQR does not receive them.
                if (comparer is Nl94)
                {
                    ((Nl94) comparer).Weights = summedWeights;
                }
                LayoutTree(graph, master, flag);
                // The loop below overwrites rjxz each pass; the original value is saved here and
                // restored after the loop.
                var size = rjxz;
                // The first check requires minimum size plus spacing; later checks inside the loop
                // pass a gap of 0.
                double ratio = CalculateSizeRatio(graph, spacing);
                var width = size.Width;
                var height = size.Height;
                var abortHandler = khli.shl7(graph);
                // Each pass grows both dimensions by the ratio, or by at least 10%: ratio 1.05
                // turns 600x600 into 660x660, and ratio 2 turns it into 1200x1200. Once the ratio
                // drops to 1 or below it is not recomputed, so only spaceConstrained keeps the
                // loop going.
                while (spaceConstrained || ratio > 1.0)
                {
                    abortHandler.nYq9();
                    var factor = ratio > 1.1 ? ratio : 1.1;
                    width *= factor;
                    height *= factor;
                    rjxz = new Bhm5(width, height);
                    // The root must be resized before relaying out, because GetContentBounds reads
                    // each parent's current size.
                    graph.Mjem(master, width, height);
                    LayoutTree(graph, master, flag);
                    if (ratio > 1.0)
                    {
                        ratio = CalculateSizeRatio(graph, 0.0);
                    }
                }

                rjxz = size;
                ApplyOffsets(graph, master);
            }
            finally
            {
                // Runs even when layout throws, so dummy edges, the dummy root, hidden edges and
                // the maps are always removed.
                Cleanup(graph);
            }
        }

        private void LayoutTree(LqyC graph, rAp6 root, bool ignoreInsets)
        {
            // Cleared first so the flag reflects only this pass.
            spaceConstrained = false;
            switch (hjQl())
            {
                case pl30.mAIy:
                    LayoutSquarified(graph, root, ignoreInsets);
                    break;
                case pl30.tAIh:
                    LayoutSliceAndDice(graph, root, ignoreInsets);
                    break;
                default:
                    throw new InvalidOperationException("Unknown tree map tiling policy specified");
            }
        }

        private void ApplyOffsets(LqyC graph, rAp6 root)
        {
            // Breadth-first from the root, so each parent already has its final absolute position
            // before its children are moved; the root itself keeps its position.
            var queue = new Cqsf(root);
            while (!queue.kqOp())
            {
                var parent = queue.GqsS();
                if (parent.XApW() > 0)
                {
                    var origin = graph.Oja1(parent);
                    for (var cursor = parent.LApb(); cursor.vj5N(); cursor.fj57())
                    {
                        var child = cursor.qjnJ;
                        var offset = (fhpl) relativeOffsets.Get(child);
                        graph.Hje1(child, origin.X + offset.X, origin.Y + offset.Y);
                        queue.zqOU(child);
                    }
                }
            }
        }

        private rAp6 CreateRoot(LqyC graph, bool useGrouping)
        {
            rAp6 root = null;
            if (useGrouping)
            {
                // With edges present, they are hidden while dummy edges are added, and restored by
                // edgeHider.xY6i in Cleanup.
                if (graph.vAmy() > 0)
                {
                    edgeHider = new chOO(graph);
                    edgeHider.uY6E();
                }

                var grouping = new klQi(graph);
                var roots = new Cqsf();
                dummyEdges = new Phhn();
                for (var cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
                {
                    var node = cursor.qjnJ;
                    // A node with no group parent is a top-level node.
                    if (grouping.MYUt(node) == null)
                    {
                        roots.Add(node);
                    }

                    if (grouping.vYUD(node))
                    {
                        // Each group node gets a dummy edge to every member, which turns the
                        // grouping into tree edges for the layout.
                        for (var children = grouping.aYUs(node).iqsw(); children.vj5N(); children.fj57())
                        {
                            dummyEdges.Add(graph.fjbV(node, children.qjnJ));
                        }
                    }
                }

                grouping.TjeK();
                // Several top-level nodes get a new common parent placed at (0,0), connected by
                // dummy edges that Cleanup deletes along with the node.
                if (roots.Count > 1)
                {
                    root = graph.tjbA();
                    for (var cursor = roots.iqsw(); cursor.vj5N(); cursor.fj57())
                    {
                        dummyEdges.Add(graph.fjbV(root, cursor.qjnJ));
                    }

                    dummyRoot = root;
                    graph.Hje1(dummyRoot, 0.0, 0.0);
                }
                else
                {
                    root = ahuU.vhui(graph);
                }
            }
            else
            {
                root = ahuU.vhui(graph);
            }

            // The root's size is the area the whole tree map fills.
            graph.Mjem(root, preferredSize.Width, preferredSize.Height);
            return root;
        }

        private void InitializeWeights(LqyC graph)
        {
            var weights = graph.ijb7(Hl9J);
            nodeWeights = graph.IjbT();
            if (weights != null)
            {
                for (var cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
                {
                    var node = cursor.qjnJ;
                    double weight = weights.GetDouble(node);
                    // Negative weights are rejected, and a leaf with weight zero would get no
                    // area, so that case is rejected too; inner nodes may weigh zero.
                    if (weight < 0.0)
                    {
                        throw new ArgumentException("Node weights must not be negative.");
                    }

                    if (node.XApW() == 0 && weight == 0.0)
                    {
                        throw new ArgumentException("Leaf node must not have a weight value of zero.");
                    }

                    nodeWeights.SetDouble(node, weight);
                }
            }
            else
            {
                for (var cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
                {
                    var node = cursor.qjnJ;
                    // Without a provider, leaves weigh 1 and inner nodes 0, so each summed weight
                    // equals the number of leaves below the node, e.g. a parent of three leaves
                    // sums to 3.
                    nodeWeights.SetDouble(node, node.XApW() != 0 ? 0.0 : 1.0);
                }
            }
        }

        private void Cleanup(LqyC graph)
        {
            if (dummyEdges != null)
            {
                // Dummy edges are removed before the dummy root they may touch.
                for (var cursor = dummyEdges.thhs(); cursor.vj5N(); cursor.fj57())
                {
                    graph.kjbl(cursor.SjnK);
                }

                dummyEdges = null;
            }

            if (dummyRoot != null)
            {
                graph.ejbq(dummyRoot);
                dummyRoot = null;
            }

            if (nodeWeights != null)
            {
                graph.Djb6(nodeWeights);
                nodeWeights = null;
            }

            if (comparer is Nl94)
            {
                ((Nl94) comparer).Weights = null;
            }

            if (summedWeights != null)
            {
                graph.Djb6(summedWeights);
                summedWeights = null;
            }

            if (relativeOffsets != null)
            {
                graph.Djb6(relativeOffsets);
                relativeOffsets = null;
            }

            if (edgeHider != null)
            {
                edgeHider.xY6i();
                edgeHider = null;
            }

            VlAI.blAz(graph, true);
        }

        private void CalculateSummedWeights(Cqsf nodes)
        {
            for (var cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
            {
                var node = cursor.qjnJ;
                var sum = nodeWeights.GetDouble(node);
                // Adds the summed weight of each edge target. Example: two leaves of 1 under an
                // inner node of 0 give 2; a parent of that node and one more leaf gets 3.
                for (var edges = node.BApE(null); edges.vj5N(); edges.fj57())
                {
                    var target = edges.SjnK.Target;
                    sum += summedWeights.GetDouble(target);
                }

                summedWeights.SetDouble(node, sum);
            }
        }

        private double GetSpacing(double width, double height)
        {
            double result = spacing;
            // The gap is cut to whatever is left over after the minimum width, clamped at 0. With
            // spacing 5, minimum 10 and width 12, the gap becomes 2.
            if (width < spacing + minimumNodeSize.Width)
            {
                result = Math.Max(0.0, width - minimumNodeSize.Width);
                spaceConstrained = true;
            }

            if (height < spacing + minimumNodeSize.Height)
            {
                // The smaller of the two reduced gaps wins when both dimensions are too small.
                result = Math.Max(0.0, Math.Min(result, height - minimumNodeSize.Height));
                spaceConstrained = true;
            }

            return result;
        }

        private double GetWeight(rAp6 node)
        {
            // Outside a layout run the map is null and every weight reads as 0.
            return summedWeights == null
                ? 0.0
                : summedWeights.GetDouble(node);
        }

        private Insets GetInsets(rAp6 node)
        {
            if (insetsProvider != null)
            {
                var insets = (Insets) insetsProvider.Get(node);
                if (insets != null)
                {
                    return insets;
                }
            }

            // Used when no inset provider is registered or it has no value for the node.
            return ZeroInsets;
        }

        private double GetTotalWeight(Cqsf nodes)
        {
            double sum = 0.0;
            for (var cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
            {
                sum += GetWeight(cursor.qjnJ);
            }

            return sum;
        }

        private double CalculateSizeRatio(LqyC graph, double gap)
        {
            // Sizes below 1 are treated as 1 in the divisions below, which avoids dividing by zero
            // for collapsed nodes.
            var minimumExtent = 1.0;
            var total = 0.0;
            for (var cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
            {
                var node = cursor.qjnJ;
                var size = graph.Hja9(node);
                double requiredHeight = minimumNodeSize.Height + gap;
                var requiredWidth = minimumNodeSize.Width + gap;
                // Factor by which the node would have to grow in its worse dimension. With minimum
                // 10x10, gap 5 and a 15x6 node, height needs 15/6 = 2.5 and width 15/15, so the
                // factor is 2.5.
                double factor = 1.0;
                if (size.Height < requiredHeight)
                {
                    factor = Math.Max(factor, requiredHeight / Math.Max(minimumExtent, size.Height));
                }

                if (size.Width < requiredWidth)
                {
                    factor = Math.Max(factor, requiredWidth / Math.Max(minimumExtent, size.Width));
                }

                total += factor;
            }

            // The result is the average over all nodes, dummy root included, so a few small nodes
            // among many may still give 1 or less.
            return total / graph.yAmf();
        }

        private void SortChildren(Cqsf nodes)
        {
            var comparator = rjQR;
            if (comparator != null)
            {
                nodes.iqOg(comparator);
            }
        }

        private void LayoutSliceAndDice(LqyC graph, rAp6 root, bool ignoreInsets)
        {
            var depths = graph.IjbT();
            // hhlL.AhlD fills depths and returns node layers starting from the root; parents are
            // handled before children because GetContentBounds needs each parent's final size.
            Cqsf[] layers = hhlL.AhlD(graph, new Cqsf(root), depths);
            for (var index = 0; index < layers.Length; ++index)
            {
                for (var cursor = layers[index].iqsw(); cursor.vj5N(); cursor.fj57())
                {
                    var node = cursor.qjnJ;
                    if (node.XApW() > 0)
                    {
                        var children = new Cqsf(node.LApb());
                        SortChildren(children);
                        var rectangle = GetContentBounds(graph, node, ignoreInsets);
                        // Direction alternates by depth: odd depths split the parent across its
                        // width, even depths down its height.
                        if (depths.GetInt(node) % 2 != 0)
                        {
                            // The parent's summed weight includes its own weight, so when the
                            // parent has its own weight the children do not fill the whole area;
                            // own weight 2 with children 1 and 1 leaves half the length unused.
                            LayoutRow(graph, children, rectangle, GetWeight(node));
                        }
                        else
                        {
                            LayoutColumn(graph, children, rectangle, GetWeight(node));
                        }
                    }
                }
            }

            graph.Djb6(depths);
        }

        private vAxE GetContentBounds(LqyC graph, rAp6 node, bool ignoreInsets)
        {
            eAYX bounds = graph.yj2l(node);
            Insets insets = ignoreInsets
                ? ZeroInsets
                : GetInsets(node);
            var left = insets.Left;
            var right = insets.Right;
            var top = insets.Top;
            var bottom = insets.Bottom;
            // The insets may use at most the space left over after one minimum-size node.
            double availableWidth = bounds.Aj2A - minimumNodeSize.Width;
            double availableHeight = bounds.Vj2V - minimumNodeSize.Height;
            if (left + right > availableWidth)
            {
                // The overflow is taken evenly from both sides. With width 30 and minimum 10,
                // available is 20; insets of 15 and 15 lose 5 each, leaving a content width of 10.
                var excess = (left + right - availableWidth) * 0.5;
                left = Math.Max(0.0, left - excess);
                right = Math.Max(0.0, right - excess);
                spaceConstrained = true;
            }

            if (top + bottom > availableHeight)
            {
                var excess = (top + bottom - availableHeight) * 0.5;
                top = Math.Max(0.0, top - excess);
                bottom = Math.Max(0.0, bottom - excess);
                spaceConstrained = true;
            }

            return new vAxE(bounds.X + left, bounds.Y + top, bounds.Aj2A - (left + right), bounds.Vj2V - (top + bottom));
        }

        private void PlaceNode(LqyC graph, rAp6 node, double x, double y, double width, double height)
        {
            graph.Mjem(node, width, height);
            // The parent is the source of the node's incoming edge, so the root, which has none,
            // is never passed here.
            var parentPosition = graph.Oja1(node.CApn.Source);
            // The offset is stored rather than the position, because the parent may still move
            // when the layout grows or when ApplyOffsets runs.
            relativeOffsets.Set(node, new fhpl(x - parentPosition.X, y - parentPosition.Y));
        }

        private void LayoutColumn(LqyC graph, Cqsf nodes, vAxE bounds, double totalWeight)
        {
            // Gaps are reserved first, then the rest is split by weight. Height 100, three nodes
            // and spacing 5 leave 90; weights 1, 2 and 3 give scale 15 and heights 15, 30 and 45.
            var available = bounds.Height - (nodes.Count - 1) * spacing;
            double scale;
            if (totalWeight == 0.0)
            {
                // With zero total weight every child gets height 0.
                scale = 0.0;
            }
            else
            {
                scale = available / totalWeight;
            }

            var width = bounds.Width;
            var y = bounds.Y;
            for (var cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
            {
                var node = cursor.qjnJ;
                var height = GetWeight(node) * scale;
                var gap = GetSpacing(width, height);
                PlaceNode(graph, node, bounds.X, y, width, height);
                // The next child starts below this one plus its possibly reduced gap.
                y += height + gap;
            }
        }

        private void LayoutRow(LqyC graph, Cqsf nodes, vAxE bounds, double totalWeight)
        {
            // The same split as LayoutColumn, along the width: gaps are reserved, then the rest is
            // divided by weight.
            var available = bounds.Width - (nodes.Count - 1) * spacing;
            double scale;
            if (totalWeight == 0.0)
            {
                scale = 0.0;
            }
            else
            {
                scale = available / totalWeight;
            }

            var height = bounds.Height;
            var x = bounds.X;
            for (var cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
            {
                var node = cursor.qjnJ;
                var width = GetWeight(node) * scale;
                var gap = GetSpacing(width, height);
                PlaceNode(graph, node, x, bounds.Y, width, height);
                x += width + gap;
            }
        }

        private void LayoutSquarified(LqyC graph, rAp6 root, bool ignoreInsets)
        {
            // Layers come from the root down, so each parent is sized before its children are
            // tiled.
            foreach (var layer in hhlL.lhln(graph, new Cqsf(root)))
            {
                for (var cursor = layer.iqsw(); cursor.vj5N(); cursor.fj57())
                {
                    var node = cursor.qjnJ;
                    if (node.XApW() > 0)
                    {
                        var children = new Cqsf(node.LApb());
                        Squarify(graph, node, children, GetContentBounds(graph, node, ignoreInsets), fjwQ());
                    }
                }
            }
        }

        private void Squarify(LqyC graph, rAp6 parent, Cqsf children, vAxE bounds, double targetRatio)
        {
            SortChildren(children);
            var count = children.Count;
            rAp6[] nodes = children.Mqs4();
            var rowStart = 0;
            var index = 0;
            var x = bounds.X;
            var y = bounds.Y;
            // Starts from the parent's summed weight and drops by each finished row's weight, so
            // it always matches the remaining rectangle.
            var remainingWeight = GetWeight(parent);
            while (rowStart < nodes.Length)
            {
                var row = new Cqsf();
                // The remaining free rectangle runs from the current corner (x, y) to the parent's
                // content edge.
                var width = bounds.X + bounds.Width - x;
                var height = bounds.Y + bounds.Height - y;
                var first = nodes[index];
                row.Add(first);
                var rowWeight = GetWeight(first);
                ++index;
                // Scales weights so the worst-shape test below compares them against the remaining
                // area and the target ratio.
                var factor = Math.Max(height / width, width / height) / (remainingWeight * targetRatio);
                var maxWeight = rowWeight;
                var minWeight = rowWeight;
                var squared = rowWeight * rowWeight * factor;
                // Worst shape of the current row. With a 100x100 area, remaining weight 4 and
                // target 1, factor is 0.25; a first child of weight 2 gives squared 1 and worst 2.
                var worst = Math.Max(maxWeight / squared, squared / minWeight);
                while (index < count)
                {
                    var candidate = nodes[index];
                    var weight = GetWeight(candidate);
                    minWeight = Math.Min(weight, minWeight);
                    maxWeight = Math.Max(weight, maxWeight);
                    var newRowWeight = rowWeight + weight;
                    var newSquared = newRowWeight * newRowWeight * factor;
                    var newWorst = Math.Max(maxWeight / newSquared, newSquared / minWeight);
                    // Children join the row until one would worsen its shape. Adding weight 1 to
                    // the example gives newSquared 2.25 and newWorst 2.25 > 2, so the row closes.
                    if (newWorst > worst)
                    {
                        break;
                    }

                    ++index;
                    worst = newWorst;
                    rowWeight = newRowWeight;
                    row.Add(candidate);
                }

                // The row is laid along the shorter side of the free rectangle: a band across the
                // top when it is taller than wide, otherwise a column at the left.
                if (width < height)
                {
                    // The band's height is its share of the remaining weight, e.g. height 100 with
                    // row weight 4 of 10 gives 40, and y then advances by 40 plus spacing.
                    var rowHeight = height * rowWeight / remainingWeight;
                    LayoutRow(graph, row, new vAxE(x, y, bounds.Width - (x - bounds.X), rowHeight), GetTotalWeight(row));
                    y += rowHeight + spacing;
                }
                else
                {
                    var columnWidth = width * rowWeight / remainingWeight;
                    LayoutColumn(graph, row, new vAxE(x, y, columnWidth, bounds.Height - (y - bounds.Y)), GetTotalWeight(row));
                    x += columnWidth + spacing;
                }

                remainingWeight -= rowWeight;
                // index already points at the first child not yet placed, so the next row starts
                // there.
                rowStart = index;
            }
        }
    }
}
