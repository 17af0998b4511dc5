/*
 * Places the ring of nodes held in xVoH on the border of a rectangle that is described by
 * horizontal and vertical half-extensions. pjWx fixes the ring's order by shifting every entry's
 * angle so that the entry nearest 2π − deltaAngle lands just below 2π, then re-sorting the
 * entries. The a(h, v) overload splits that order into four sides by equal steps around the
 * perimeter. YjWd then either spaces the positions evenly along the perimeter or packs each side
 * by node size; on calls after the first, the packed variant re-derives the extensions from where
 * the nodes currently sit. Positions go out through borderRectangle.ghpj.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
    internal class eVKx : kV5z.oVoI
    {
        /// <summary>
        /// This flag stays true until the packed overload first runs. That first call keeps the
        /// given extensions, and later calls replace them with measured averages.
        /// </summary>
        private bool isFirstRun = true;

        internal eVKx(kVKC.HVK8 aspectRatioPolicy, kV5z.jVoV expansion)
            : base(aspectRatioPolicy, expansion)
        {
        }

        protected override void pjWx(fhpl borderRectangle, double deltaAngle)
        {
            kV5z.oVoI.EVKS[] entries = this.a(borderRectangle);
            double closestAngle = 0.0;
            int index1 = 0;
            // The first entry seeds the search, and a later entry wins only when it is strictly
            // closer to 2π − deltaAngle, so ties keep the earlier entry.
            while (index1 < entries.Length)
            {
                kV5z.oVoI.EVKS entry = entries[index1];
                if (index1 == 0)
                    closestAngle = entry.qVK4;
                else if (Math.Abs(6.2831853071795862 - deltaAngle - entry.qVK4) < Math.Abs(6.2831853071795862 - deltaAngle - closestAngle))
                    closestAngle = entry.qVK4;
                ++index1;
            }
            // Example: with closestAngle 1.0 the shift is about 5.2732. That entry becomes 6.2732,
            // while an entry at 2.0 becomes 7.2732 and wraps to 0.99.
            deltaAngle = 6.2831853071795862 - closestAngle - 0.01;
            foreach (kV5z.oVoI.EVKS entry in entries)
            {
                double angle = entry.qVK4 + deltaAngle;
                // Exactly one full turn is removed from a result at or above 2π.
                if (angle >= 6.2831853071795862)
                    angle -= 6.2831853071795862;
                entry.qVK4 = angle;
            }
            Mqfm.a((Array)entries, new AngleComparer());
            // xVoH is rebuilt from scratch in the sorted order, and every placement method reads
            // it in that order.
            this.xVoH = new Cqsf();
            for (int index2 = 0; index2 < entries.Length; ++index2)
                this.xVoH.Add(entries[index2].VVKQ);
        }

        /// <summary>
        /// Assigns xVoH nodes, in order, to sides by the perimeter position each would take with
        /// equal spacing: positions below width go to side 0, below width + height to side 1, below
        /// 2·width + height to side 2, and the rest to side 3. With h = v = 1 and five nodes the
        /// step is 8/5 = 1.6, so positions 0 and 1.6 go to side 0, 3.2 to side 1, 4.8 to side 2 and
        /// 6.4 to side 3.
        /// </summary>
        internal virtual Cqsf[] a(double horizontalExtension, double verticalExtension)
        {
            Cqsf[] sides = new Cqsf[4]
            {
                new Cqsf(),
                new Cqsf(),
                new Cqsf(),
                new Cqsf()
            };
            double width = 2.0 * horizontalExtension;
            double height = 2.0 * verticalExtension;
            double perimeter = 2.0 * width + 2.0 * height;
            double position = 0.0;
            double step = perimeter / this.xVoH.Count;
            gqJh cursor = this.xVoH.iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                if (position < width)
                    sides[0].Add(node);
                else if (position < height + width)
                    sides[1].Add(node);
                else if (position < height + 2.0 * width)
                    sides[2].Add(node);
                else
                    sides[3].Add(node);
                position += step;
                cursor.fj57();
            }
            // Sides left empty are topped up before returning, because the packed overload divides
            // by each side's count and reads a node from the next side.
            this.FillEmptySides(sides);
            return sides;
        }

        /// <summary>
        /// Empty sides are noted once before anything changes. An empty side takes the node from
        /// previous.NqOT() when the previous side has more than one node and at least as many as
        /// the next side, so the previous side wins ties. Otherwise it takes next.WqO9() if the
        /// next side has more than one node. When neither neighbour qualifies, the opposite side
        /// feeds the previous side first.
        /// </summary>
        private void FillEmptySides(Cqsf[] sides)
        {
            bool[] isEmpty = new bool[4];
            bool anyEmpty = false;
            for (int index = 0; index < sides.Length; ++index)
            {
                if (sides[index].Count == 0)
                {
                    isEmpty[index] = true;
                    anyEmpty = true;
                }
            }
            if (!anyEmpty)
                return;
            for (int index = 0; index < isEmpty.Length; ++index)
            {
                if (!isEmpty[index])
                    continue;
                Cqsf side = sides[index];
                Cqsf previous = sides[(index + 3) % 4];
                Cqsf next = sides[(index + 1) % 4];
                if (previous.Count >= next.Count && previous.Count > 1)
                {
                    side.Add(previous.NqOT());
                }
                else if (next.Count > 1)
                {
                    side.Add(next.WqO9());
                }
                else
                {
                    Cqsf opposite = sides[(index + 2) % 4];
                    previous.Add(opposite.NqOT());
                    side.Add(previous.WqO9());
                }
            }
        }

        /// <summary>
        /// Sides 1 and 3 compare rhp3 with b(node).flgH, and sides 0 and 2 compare LhpO with SlgA.
        /// Index 0 holds the mean for sides 1 and 3, which the caller uses as the horizontal
        /// extension; index 1 holds the mean for sides 0 and 2. A group with no nodes yields 0, and
        /// the caller then keeps its old value.
        /// </summary>
        private double[] AverageExtensions(fhpl borderRectangle, Cqsf[] sides)
        {
            int verticalCount = 0;
            int horizontalCount = 0;
            double verticalSum = 0.0;
            double horizontalSum = 0.0;
            for (int index = 0; index < 4; ++index)
            {
                for (gqJh cursor = sides[index].iqsw(); cursor.vj5N(); cursor.fj57())
                {
                    rAp6 node = cursor.qjnJ;
                    if (index == 1 || index == 3)
                    {
                        verticalSum += Math.Abs(borderRectangle.rhp3 - this.b(node).flgH);
                        ++verticalCount;
                    }
                    else
                    {
                        horizontalSum += Math.Abs(borderRectangle.LhpO - this.b(node).SlgA);
                        ++horizontalCount;
                    }
                }
            }
            verticalSum = verticalCount == 0 ? 0.0 : verticalSum / verticalCount;
            horizontalSum = horizontalCount == 0 ? 0.0 : horizontalSum / horizontalCount;
            return new double[2]
            {
                verticalSum,
                horizontalSum
            };
        }

        /// <summary>
        /// Four nodes is the minimum that XjWc also checks. The packed overload runs when a() on
        /// oVof, read as kVKC.aVKw, returns true; otherwise the evenly spaced overload runs.
        /// </summary>
        protected override lqaY YjWd(fhpl borderRectangle, double horizontalExtension, double verticalExtension, sbyte displacementOrientation)
        {
            if (this.xVoH.Count < 4)
                throw new InvalidOperationException("Rectangle structure may not be defined on less than four nodes");
            return ((kVKC.aVKw)(object)this.oVof).a() ? this.a(borderRectangle, horizontalExtension, verticalExtension, displacementOrientation) : this.a(borderRectangle, horizontalExtension, verticalExtension);
        }

        /// <summary>
        /// Walks the perimeter in equal steps from (h, −v). Side 0 runs toward −h, side 1 runs
        /// along x = −h toward v, side 2 runs along y = v toward h, and side 3 runs back along x =
        /// h. Example: h = 2, v = 1 and six nodes give a step of 2 and the points (2,−1), (0,−1),
        /// (−2,−1), (−2,1), (0,1), (2,1).
        /// </summary>
        internal virtual lqaY a(fhpl borderRectangle, double horizontalExtension, double verticalExtension)
        {
            double width = 2.0 * horizontalExtension;
            double height = 2.0 * verticalExtension;
            double perimeter = 2.0 * width + 2.0 * height;
            double position = 0.0;
            double x = 0.0;
            double y = 0.0;
            lqaY lqaY = new lqaY();
            double step = perimeter / this.xVoH.Count;
            for (int index = 0; index < this.xVoH.Count; ++index)
            {
                // The later sides are tested first, so each branch needs only a lower bound on
                // position.
                if (position >= height + 2.0 * width)
                {
                    x = horizontalExtension;
                    y = verticalExtension - (position - height - width * 2.0);
                }
                else if (position >= height + width)
                {
                    x = -horizontalExtension + (position - height - width);
                    y = verticalExtension;
                }
                else if (position >= width)
                {
                    x = -horizontalExtension;
                    y = -verticalExtension + (position - width);
                }
                else
                {
                    x = horizontalExtension - position;
                    y = -verticalExtension;
                }
                lqaY.a((object)borderRectangle.ghpj(x, y));
                position += step;
            }
            return lqaY;
        }

        internal virtual lqaY a(
          fhpl borderRectangle,
          double horizontalExtension,
          double verticalExtension,
          sbyte displacementOrientation)
        {
            lqaY lqaY = new lqaY();
            Cqsf[] sides = this.a(horizontalExtension, verticalExtension);
            // From the second call on, positive measured averages replace the passed extensions.
            // vVoy then ties the two together: with displacementOrientation 0 the vertical
            // extension becomes horizontal / vVoy, and otherwise the horizontal extension becomes
            // vertical / vVoy.
            if (!this.isFirstRun)
            {
                double[] averages = this.AverageExtensions(borderRectangle, sides);
                horizontalExtension = averages[0] > 0.0 ? averages[0] : horizontalExtension;
                verticalExtension = averages[1] > 0.0 ? averages[1] : verticalExtension;
                if (displacementOrientation == 0)
                    verticalExtension = horizontalExtension / this.vVoy;
                else
                    horizontalExtension = verticalExtension / this.vVoy;
            }
            else
                this.isFirstRun = false;
            double width = 2.0 * horizontalExtension;
            double height = 2.0 * verticalExtension;
            for (int side = 0; side < sides.Length; ++side)
            {
                // occupied sums the nodes' extents along the side, using EhmX on sides 0 and 2 and
                // rhmJ on sides 1 and 3, plus half of a corner node taken from the next side;
                // sides[0] supplies it after side 3.
                double occupied = 0.0;
                Cqsf nodes = sides[side];
                gqJh cursor = nodes.iqsw();
                while (cursor.vj5N())
                {
                    vAxE size = this.c(cursor.qjnJ).Hj2B();
                    occupied += side % 2 == 0 ? size.EhmX : size.rhmJ;
                    cursor.fj57();
                }
                rAp6 cornerNode = side == 3 ? sides[0].CqsZ() : sides[side + 1].mqsy();
                vAxE cornerSize = this.c(cornerNode).Hj2B();
                occupied += side % 2 == 0 ? cornerSize.EhmX / 2.0 : cornerSize.rhmJ / 2.0;
                // Example: on side 0 with width 10, two nodes of EhmX 2 and a corner node of EhmX
                // 2 give occupied 5 and gap 2.5. Starting at x = 5, the second node lands at 5 − 1
                // − 2.5 − 1 = 0.5. When the nodes do not fit, gap is negative and neighbours sit
                // closer than their sizes.
                double gap = ((side % 2 == 0 ? width : height) - occupied) / nodes.Count;
                // Each side starts at its own corner: side 0 at (h, −v), side 1 at (−h, −v), side
                // 2 at (−h, v) and side 3 at (h, v), the same walk directions as the evenly spaced
                // overload.
                double x = side == 0 || side == 3 ? horizontalExtension : -horizontalExtension;
                double y = side == 0 || side == 1 ? -verticalExtension : verticalExtension;
                rAp6[] nodeArray = nodes.Mqs4();
                for (int index = 0; index < nodeArray.Length; ++index)
                {
                    rAp6 node = nodeArray[index];
                    lqaY.a((object)borderRectangle.ghpj(x, y));
                    if (index + 1 < nodeArray.Length)
                    {
                        rAp6 nextNode = nodeArray[index + 1];
                        vAxE size1 = this.c(node).Hj2B();
                        vAxE size2 = this.c(nextNode).Hj2B();
                        // Each step between centres is half of this node, then the gap, then half
                        // of the next node, taken in the side's direction.
                        if (side == 0)
                        {
                            x -= size1.EhmX / 2.0;
                            x -= gap;
                            x -= size2.EhmX / 2.0;
                        }
                        else if (side == 1)
                        {
                            y += size1.rhmJ / 2.0;
                            y += gap;
                            y += size2.rhmJ / 2.0;
                        }
                        else if (side == 2)
                        {
                            x += size1.EhmX / 2.0;
                            x += gap;
                            x += size2.EhmX / 2.0;
                        }
                        else
                        {
                            y -= size1.rhmJ / 2.0;
                            y -= gap;
                            y -= size2.rhmJ / 2.0;
                        }
                    }
                }
            }
            return lqaY;
        }

        internal override bool XjWc()
        {
            return this.xVoH.Count >= 4;
        }

        /// <summary>
        /// Compare passes y's angle to aA0I.uA6H before x's, the reverse of its own argument order.
        /// </summary>
        private sealed class AngleComparer : IComparer<object>
        {
            public AngleComparer()
            {
            }

            public int Compare(object x, object y)
            {
                kV5z.oVoI.EVKS first = (kV5z.oVoI.EVKS)x;
                return aA0I.uA6H(((kV5z.oVoI.EVKS)y).qVK4, first.qVK4);
            }
        }
    }
}
