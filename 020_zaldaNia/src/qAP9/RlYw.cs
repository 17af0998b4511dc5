/*
 * Places each child of a local root, collects the children's bounds into the root's bounds, then
 * applies modification flags chosen by the layout direction and the node's connection status. njbw
 * starts from Tjbz of the local root and passes every child's bounds from SjiH to ojSx on that
 * result. It obtains an edge place from njb4 for each connecting edge. Both the leaf path and the
 * non-leaf path end with UpdateModifications. ajbZ returns an assignment object; once Tji1 is
 * called on it, it stores this same placer in the given map for every descendant of the chosen
 * root.
 */
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Maps;
using zaldaNia.Algorithms.Tools.Lists;
using zaldaNia;

namespace qAP9
{
    public class RlYw : KAFY
    {
        public RlYw() : base(KAFY.Ql1F.Default)
        {
        }

        /// <summary>
        /// Every child gets hl3A.None, whatever node is passed in.
        /// </summary>
        protected override hl3A bjby([NotNull] rAp6 child)
        {
            return hl3A.None;
        }

        [NotNull]
        protected override jl1W njbw([NotNull] rAp6 localRoot, hl3A b)
        {
            jl1W returnValue = Tjbz(localRoot);
            // A node whose XApW() is 0 skips the child loop but still gets its modifications, so
            // leaves and inner nodes end the same way.
            if (localRoot.XApW() == 0)
            {
                UpdateModifications(localRoot, (sbyte)b, returnValue);
                return returnValue;
            }

            // The loop tests vj5N() before each pass and calls fj57() at its end, so children are
            // visited in the enumerator's order.
            fqJR enumerator = localRoot.BApE(null);
            while (enumerator.vj5N())
            {
                zaldaNia.Algorithms.Edge curEdge = enumerator.SjnK;
                // Get the bounds of the end vertex of the outgoing edge.
                rAp6 child = curEdge.Target;
                jl1W nextBounds = SjiH(child);
                returnValue.ojSx(nextBounds);
                // The edge place is built from the child's bounds after they were added to the
                // result, and ljSd on those bounds runs between f(0) and b() on the place.
                tA9R.pA9U targetPlace = njb4(curEdge, nextBounds);
                targetPlace.f(0);
                nextBounds.ljSd();
                targetPlace.b();
                enumerator.fj57();
            }

            UpdateModifications(localRoot, (sbyte)b, returnValue);
            return returnValue;
        }

        /// <summary>
        /// Returns at once, without calling ljSd, when CApn is null. Otherwise the direction (0 to
        /// 3) picks a branch, and the exact status value from BjIn (1, 2, 4 or 8) picks extra
        /// calls. Other status values get only the branch's closing call, and a direction outside
        /// 0–3 gets none. Example: direction 2 with status 1 calls d(0, true), then c(1, true),
        /// then g(1), then ljSd.
        /// </summary>
        private void UpdateModifications(rAp6 node, sbyte direction, jl1W bounds)
        {
            if (node.CApn == null)
            {
                return;
            }

            // Get the actual connection status of the node.
            Jlly connection = NjiA(node);

            tA9R.VA96 modification = WjbQ(node, bounds);

            switch (direction)
            {
                case 0:
                    switch ((sbyte)connection.BjIn())
                    {
                        case 2:
                            modification.e(0, true);
                            modification.c(0, true);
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
                        case 1:
                            modification.d(1, true);
                            break;
                        case 2:
                            modification.e(0, true);
                            break;
                        case 8:
                            modification.c(0, true);
                            modification.d(1, true);
                            break;
                    }

                    modification.d(1);
                    break;
                case 2:
                    switch ((sbyte)connection.BjIn())
                    {
                        case 1:
                            modification.d(0, true);
                            modification.c(1, true);
                            break;
                        case 4:
                            modification.b(0, true);
                            break;
                        case 8:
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
                            break;
                        case 4:
                            modification.b(0, true);
                            modification.d(1, true);
                            break;
                    }

                    modification.e(1);
                    break;
            }

            bounds.ljSd();
        }

        /// <summary>
        /// layouter and graph are not used, and the result is never null.
        /// </summary>
        [CanBeNull]
        public override SAFK ajbZ([NotNull] IlmA layouter, [NotNull] LqyC graph, [NotNull] rAp6 currentRoot)
        {
            return new RlYw.DescendantPlacerAssignment(this, currentRoot);
        }

        private sealed class DescendantPlacerAssignment : SAFK
        {
            private readonly rAp6 root;
            private readonly RlYw placer;
            public DescendantPlacerAssignment(RlYw b, rAp6 c)
            {
                placer = b;
                root = c;
            }

            /// <summary>
            /// Only the first map is used; c and d are ignored.
            /// </summary>
            public void Tji1(CAMh b, CAMh c, CAMh d)
            {
                AssignPlacer(root, b);
            }

            /// <summary>
            /// Depth-first walk from GApt through each gAyd sibling. Each child is stored in the
            /// map before its own children, and the node passed in is not stored itself. For root →
            /// A → A1 and root → B, the order is A, A1, B.
            /// </summary>
            internal void AssignPlacer(rAp6 node, CAMh placerMap)
            {
                zaldaNia.Algorithms.Edge cur_edge = node.GApt;
                while (cur_edge != null)
                {
                    placerMap.Set(cur_edge.Target, placer);
                    AssignPlacer(cur_edge.Target, placerMap);
                    cur_edge = cur_edge.gAyd;
                }
            }

            public void ojim()
            {
            }
        }
    }
}
