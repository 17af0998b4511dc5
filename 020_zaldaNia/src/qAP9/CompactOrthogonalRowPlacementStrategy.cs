/*
 * Two row-placement strategies work out candidate heights and widths for a root node and its
 * children. Each passes acceptable candidates, with the three row arrays, to the inherited mjba.
 * qA0L places the children two to a row. uA0n tries one candidate width after another and asks the
 * coordinate provider how tall each child becomes at that width. Both read bounds from the same
 * DA9c, and uA0n keeps that provider in a field so its edge comparer can reach it. ujb8 returns 2
 * for qA0L and 1 for uA0n.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
namespace qAP9
{
    internal class qA0L : zA9V
    {
        /// <summary>
        /// Sums every child's height and groups the children in pairs to find the widest pair. It
        /// then halves the summed height and rounds it up to a multiple of the last child's height.
        /// </summary>
        public override void pjbs(rAp6 rootNode, IntArray preferredRowHeigth, IntArray maximumRowHeigth, IntArray[] maximumRowWidths, DA9c coordinateProvider)
        {
            int totalHeight = 0;
            int maxRowWidth = 0;
            int rowWidth = 0;
            int count = 0;
            int lastHeight = 0;
            rAp6[] children = new Cqsf(rootNode.LApb()).Mqs4();

            for (int i = 0; i < children.Length; i++)
            {
                Bhm5 childBounds = coordinateProvider.f(children[i]);
                totalHeight = (int)((double)totalHeight + childBounds.Height);
                // Only the final child's height is kept after the loop, and it becomes the step
                // the halved height is rounded up to.
                lastHeight = gqw7.a(childBounds.Height);
                // Every even index starts a new pair: widths 10, 20 and 15 give rows of 30 and 15,
                // so maxRowWidth ends as 30.
                if (count % 2 == 0)
                {
                    maxRowWidth = System.Math.Max(maxRowWidth, rowWidth);
                    rowWidth = 0;
                }
                rowWidth = (int)((double)rowWidth + childBounds.Width);
                count++;
            }
            // The last pair is never closed inside the loop, so its width is folded in here.
            maxRowWidth = System.Math.Max(maxRowWidth, rowWidth);

            Bhm5 rootBounds = coordinateProvider.f(rootNode);
            // Halved and rounded up, then stepped: heights 30, 30 and 30 sum to 90 and give 45,
            // and with a last height of 30 the loop below raises 45 to 60.
            totalHeight = gqw7.a(System.Math.Ceiling((double)totalHeight * 0.5));
            while (totalHeight % lastHeight != 0)
            {
                totalHeight++;
            }
            // The root's own height is added on top of the children's block.
            int height = gqw7.a(totalHeight + rootBounds.Height);
            // The candidate is recorded only when this total stays below the value
            // maximumRowHeigth.a() returns.
            if (height < maximumRowHeigth.a())
            {
                mjba(height, maxRowWidth, maximumRowHeigth, preferredRowHeigth, maximumRowWidths);
            }
        }

        /// <summary>
        /// Empty, so this strategy changes no node after placement.
        /// </summary>
        public override void ijbD(rAp6 node, Bhm5 oldNodeBound, DA9c coordinateProvider)
        {
        }

        public override int ujb8()
        {
            return 2;
        }
    }
    internal class uA0n : zA9V
    {
        /// <summary>
        /// Set at the start of pjbs and read by ChildOrderComparer, so the comparer must only be
        /// used once pjbs has stored it.
        /// </summary>
        private DA9c provider;
        /// <summary>
        /// Tests each width from one past the root width up to the bound from
        /// coordinateProvider.d(), stacking the children's heights under the root's height. A
        /// width/height pair is recorded only when it meets all three checks below.
        /// </summary>
        public override void pjbs(rAp6 rootNode, IntArray preferredRowHeigth, IntArray maximumRowHeigth, IntArray[] maximumRowWidths, DA9c coordinateProvider)
        {
            provider = coordinateProvider;
            a(coordinateProvider, rootNode, new uA0n.ChildOrderComparer(this));
            Bhm5 rootBounds = coordinateProvider.f(rootNode);
            int rootWidth = gqw7.a(rootBounds.Width);
            int rootHeight = gqw7.a(rootBounds.Height);
            rAp6[] children = new Cqsf(rootNode.LApb()).Mqs4();
            IntArray[] widthFunctions = new IntArray[children.Length];
            IntArray[] heightFunctions = new IntArray[children.Length];
            coordinateProvider.a(children, heightFunctions, widthFunctions);
            for (int width = rootWidth + 1; width < coordinateProvider.d(); width++)
            {
                int height = rootHeight;
                int usedWidth = rootWidth;
                for (int i = 0; i < children.Length; i++)
                {
                    // Each child is given the width left beside the root, and the running height
                    // is the root height plus the sum of the child heights.
                    int childHeight = coordinateProvider.b(children[i], width - rootWidth, heightFunctions[i]);
                    height += childHeight;
                    // Once the running height reaches the bound from e(), later children no longer
                    // widen usedWidth; such a candidate is then rejected by the height test below.
                    if (height < coordinateProvider.e())
                    {
                        usedWidth = System.Math.Max(usedWidth, widthFunctions[i].a(childHeight) + rootWidth);
                    }
                }
                // usedWidth <= width keeps only candidates whose widest child, placed next to the
                // root, fits the width under test.
                if (height < coordinateProvider.e() && usedWidth < coordinateProvider.d() && usedWidth <= width)
                {
                    mjba(height, usedWidth, maximumRowHeigth, preferredRowHeigth, maximumRowWidths);
                }
            }
        }

        /// <summary>
        /// Re-derives the node's size from its stored functions. The width left after subtracting
        /// the parent's width gives a height, that height gives a width, and that width selects a
        /// mode from the function at index sA9l.
        /// </summary>
        public override void ijbD(rAp6 node, Bhm5 oldNodeBound, DA9c coordinateProvider)
        {
            IntArray[] modeFunctions = coordinateProvider.e(node);
            IntArray heightFunction = coordinateProvider.d(node);
            IntArray widthFunction = coordinateProvider.c(node);
            Bhm5 parentBounds = coordinateProvider.f(node.cAp2().qjnJ);
            int availableWidth = gqw7.a(oldNodeBound.Width - parentBounds.Width);
            int height = heightFunction.a(availableWidth);
            int width = widthFunction.a(height);
            int mode = modeFunctions[this.sA9l].a(width);
            // Only mode 3 pushes the per-child values from coordinateProvider.b(width, node) onto
            // every child. The node's own mode and bounds are stored below in every case.
            if (mode == 3)
            {
                NqCc childValues = coordinateProvider.b(width, node);
                gqJh cursor = node.LApb();
                while (cursor.vj5N())
                {
                    rAp6 child = cursor.qjnJ;
                    coordinateProvider.b(child, childValues.GetInt(child));
                    cursor.fj57();
                }
            }
            coordinateProvider.a(node, mode);
            coordinateProvider.a(node, new Bhm5((double)width, (double)height));
        }
        public override int ujb8()
        {
            return 1;
        }
        /// <summary>
        /// Orders edges ascending by the BjeZ value of their target nodes, read through the owning
        /// strategy's stored provider.
        /// </summary>
        private class ChildOrderComparer : IComparer<object>
        {
            private readonly uA0n owner;

            public int Compare(object x, object y)
            {
                Edge edge = (Edge)x;
                Edge edge2 = (Edge)y;
                rAp6 target = edge.Target;
                rAp6 target2 = edge2.Target;
                return aA0I.a(owner.provider.BjeZ(target), owner.provider.BjeZ(target2));
            }
            internal ChildOrderComparer(uA0n strategy)
            {
                owner = strategy;
            }
        }
    }
}
