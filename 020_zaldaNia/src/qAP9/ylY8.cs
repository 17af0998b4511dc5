/*
 * Places a local root's first child on its own and the remaining children two at a time, then
 * aligns the root and widens the result to cover every placed child. njbw keeps two lines,
 * firstChildCenter and lastChildCenter, and joins each placed child's bounds to them through pjSa
 * and JjSD. It also keeps a min/max of each child's hjS2(), which later sets the span of the line
 * given to kjSy. The first child's bounds collect every later child through ojSx and are added to
 * the result at the end. cjyd sets the ratio of BAF3 used as the distance for the first member of
 * each pair.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Maps;
using zaldaNia.Algorithms.Tools.Lists;

namespace qAP9
{
    public class ylY8 : KAFY
    {
        /// <summary>
        /// Never null after construction: the constructor sets Center, and the cjZz setter rejects
        /// null.
        /// </summary>
        private KAFY.kl3C rootAlignment;
        public ylY8() : this(KAFY.Ql1F.Default)
        {
        }

        /// <summary>
        /// Multiplies BAF3 to give the distance of the first member of each pair from its layer
        /// line; 0.33 with BAF3 20 gives 6.6.
        /// </summary>
        private double spacingRatio = 0.33;
        public ylY8([NotNull] KAFY.Ql1F modificationMatrix) : base(modificationMatrix)
        {
            rootAlignment = KAFY.kl3C.Center;
        }

        protected override hl3A bjby([NotNull] rAp6 child)
        {
            return (hl3A)0;
        }

        [NotNull]
        protected override jl1W njbw([NotNull] rAp6 localRoot, hl3A b)
        {
            // A leaf returns its own bounds after modifications. The rest of the method reads
            // GApt.Target without a null test, so it relies on XApW() being non-zero.
            jl1W returnValue = Tjbz(localRoot);
            if (localRoot.XApW() == 0)
            {
                UpdateModifications(localRoot, (sbyte)b, returnValue);
                return returnValue;
            }

            zh1E rootCenter = new zh1E(0.0), firstChildCenter = new zh1E(0.0), lastChildCenter = new zh1E(rootCenter.BY6y());
            returnValue.kjSt(rootCenter, 0.0);
            returnValue.WjSr();
            double minPosition = double.MaxValue;
            double maxPosition = double.MinValue;

            zaldaNia.Algorithms.Edge previousOutEdge = localRoot.GApt;
            jl1W nextBounds = SjiH(previousOutEdge.Target);
            nextBounds.ljSd();
            nextBounds.XjSs(rootCenter, BAF3);
            nextBounds.bjSn(firstChildCenter, BAF3 / 2.0);
            tA9R.pA9U targetPlace = njb4(previousOutEdge, nextBounds);
            targetPlace.f(0);
            targetPlace.b();
            minPosition = System.Math.Min(minPosition, nextBounds.hjS2());
            maxPosition = System.Math.Max(maxPosition, nextBounds.hjS2());

            // outerBorder keeps the second coordinate of the first child's edge place, and later
            // becomes the position of the line passed to kjSy.
            double outerBorder = targetPlace.a().Y;
            // Every placed child ends the same way: ljSd, then joining firstChildCenter with pjSa
            // and lastChildCenter with JjSD (the order of the two joins varies).
            nextBounds.ljSd();
            nextBounds.pjSa(firstChildCenter);
            nextBounds.JjSD(lastChildCenter);
            jl1W curNodeBounds = nextBounds;
            double beginTerMinal = BAF3 * ijyc();
            zaldaNia.Algorithms.Edge curEdge = localRoot.GApt;
            // After the first child, the loop walks the children two edges at a time. Each pass
            // handles childEdge (the edge after curEdge) and pairedEdge (the edge after that),
            // then continues from pairedEdge. With 3 children the loop runs once and stops at the
            // break. With 2 children pairedEdge is null, the pair is a single child, and curEdge
            // becomes null. With 1 child it breaks at once.
            while (curEdge != null)
            {
                zaldaNia.Algorithms.Edge childEdge = curEdge.gAyd;
                if (childEdge == null)
                {
                    break;
                }

                zaldaNia.Algorithms.Edge pairedEdge = childEdge.gAyd;
                jl1W childBounds = SjiH(childEdge.Target);
                jl1W pairedBounds = null;
                if (pairedEdge != null)
                {
                    pairedBounds = SjiH(pairedEdge.Target);
                }

                zh1E layerPosition;
                // The second member of a pair is placed against rootCenter with BAF3, like the
                // first child. Its layer line then sits at the larger PjSi() of it and the
                // previous second member (or the first child); without a partner, only the
                // previous bounds count.
                if (pairedBounds != null)
                {
                    pairedBounds.XjSs(rootCenter, BAF3);
                    layerPosition = new zh1E(System.Math.Max(curNodeBounds.PjSi(), pairedBounds.PjSi()));
                }
                else
                {
                    layerPosition = new zh1E(curNodeBounds.PjSi());
                }

                // The first member of the pair sits beginTerMinal from that layer line. It is then
                // moved through EjSX by the smaller of two distances from firstChildCenter, less
                // half of BAF3: the distance to its side 3, and the distance to a segment from
                // rootCenter's position to the layer position at its hjS2(). firstChildCenter is
                // then extended over that segment.
                childBounds.XjSs(layerPosition, beginTerMinal);
                double distanceToSide = firstChildCenter.UYvP(childBounds.VjS6(3));
                double distanceToSegment = firstChildCenter.UYvP(new zh1E(rootCenter.BY6y(), layerPosition.BY6y(), childBounds.hjS2()));
                childBounds.EjSX(System.Math.Min(distanceToSide, distanceToSegment) - BAF3 / 2.0);
                firstChildCenter.QY6n(rootCenter.BY6y(), layerPosition.BY6y(), childBounds.hjS2());

                if (pairedBounds != null)
                {
                    pairedBounds.bjSn(firstChildCenter, BAF3 / 2.0);
                    tA9R.pA9U child2Place = njb4(pairedEdge, pairedBounds);
                    child2Place.f(0);
                    child2Place.b();
                    minPosition = System.Math.Min(minPosition, pairedBounds.hjS2());
                    maxPosition = System.Math.Max(maxPosition, pairedBounds.hjS2());
                    pairedBounds.ljSd();
                    pairedBounds.pjSa(firstChildCenter);
                    pairedBounds.JjSD(lastChildCenter);
                    nextBounds.ojSx(pairedBounds);
                }

                // Calculate the target place of the edge according to the bounds of the two connected nodes.
                tA9R.pA9U child1Place = njb4(childEdge, childBounds);
                child1Place.f(0);
                child1Place.b();
                minPosition = System.Math.Min(minPosition, childBounds.hjS2());
                maxPosition = System.Math.Max(maxPosition, childBounds.hjS2());
                childBounds.ljSd();
                childBounds.JjSD(lastChildCenter);
                childBounds.pjSa(firstChildCenter);
                nextBounds.ojSx(childBounds);

                // curNodeBounds becomes null only when pairedEdge is null, and then curEdge is
                // null too, so the loop ends before curNodeBounds is read.
                curEdge = pairedEdge;
                curNodeBounds = pairedBounds;
            }

            // When IlmA.b(localRoot, iAFO) is false, the configured alignment runs with half of
            // BAF3; otherwise the fixed alignment sl3a runs with the full BAF3.
            if (!IlmA.b(localRoot, iAFO))
            {
                rootAlignment.a(returnValue, rAF9, BAF3 / 2.0, fjiu(), iAFO);
            }
            else
            {
                KAFY.kl3C.sl3a.a(returnValue, rAF9, BAF3);
            }

            // The span widens to cover the result's own KjSN() and PjSM(). Example: children at 5
            // and 45, with the result spanning 0 to 40, give a line from 0 to 45 at outerBorder.
            minPosition = System.Math.Min(minPosition, returnValue.KjSN());
            maxPosition = System.Math.Max(maxPosition, returnValue.PjSM());
            zh1E center = new zh1E(minPosition, maxPosition, outerBorder);
            returnValue.kjSy(center);
            // nextBounds, the first child's bounds, already holds every later child through ojSx,
            // so this one call adds all the children.
            returnValue.ojSx(nextBounds);
            UpdateModifications(localRoot, (sbyte)b, returnValue);
            return returnValue;
        }

        /// <summary>
        /// Fetches the modification and calls ljSd before the CApn test, so ljSd runs even for a
        /// node with null CApn, and runs a second time at the end otherwise. In directions 1, 2 and
        /// 3, every status, including unmatched ones, gets d(0, true). Example: direction 2 with
        /// status 8 calls c(0, true), d(0, true) and c(1, true), then g(1).
        /// </summary>
        private void UpdateModifications(rAp6 node, sbyte direction, jl1W bounds)
        {
            tA9R.VA96 modification = WjbQ(node, bounds);
            bounds.ljSd();
            if (node.CApn == null)
            {
                return;
            }

            // Get the actual connection status of the node.
            Jlly connection = NjiA(node);

            switch (direction)
            {
                case 0:
                    switch ((sbyte)connection.BjIn())
                    {
                        case 2:
                            modification.e(0, true);
                            modification.b(0, true);
                            break;
                        case 4:
                            modification.b(0, true);
                            break;
                        case 8:
                            modification.c(0, true);
                            break;
                    }

                    modification.f(1);
                    break;
                case 1:
                    switch ((sbyte)connection.BjIn())
                    {
                        case 2:
                            modification.e(0, true);
                            modification.b(0, true);
                            modification.d(0, true);
                            break;
                        case 4:
                            modification.b(0, true);
                            modification.d(0, true);
                            break;
                        case 8:
                            modification.c(0, true);
                            modification.d(0, true);
                            break;
                        default:
                            modification.d(0, true);
                            break;
                    }

                    modification.d(1);
                    break;
                case 2:
                    switch ((sbyte)connection.BjIn())
                    {
                        case 2:
                            modification.e(0, true);
                            modification.b(0, true);
                            modification.d(0, true);
                            modification.b(1, true);
                            break;
                        case 4:
                            modification.b(0, true);
                            modification.d(0, true);
                            modification.b(1, true);
                            break;
                        case 8:
                            modification.c(0, true);
                            modification.d(0, true);
                            modification.c(1, true);
                            break;
                        default:
                            modification.d(0, true);
                            modification.c(1, true);
                            break;
                    }

                    modification.g(1);
                    break;
                case 3:
                    switch ((sbyte)connection.BjIn())
                    {
                        case 1:
                            modification.d(0, true);
                            break;
                        case 2:
                            modification.e(0, true);
                            modification.c(0, true);
                            modification.d(0, true);
                            break;
                        case 4:
                            modification.b(0, true);
                            modification.d(0, true);
                            break;
                        default:
                            modification.c(0, true);
                            modification.d(0, true);
                            break;
                    }

                    modification.e(1);
                    break;
            }

            bounds.ljSd();
        }

        [NotNull]
        public virtual KAFY.kl3C cjZz
        {
            get
            {
                return rootAlignment;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentException("Root alignment must not be null!");
                }

                rootAlignment = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual double ijyc()
        {
            return spacingRatio;
        }

        /// <summary>
        /// No range check is made; njbw reads the value through ijyc each time it runs.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void cjyd(double b)
        {
            spacingRatio = b;
        }
    }
}
