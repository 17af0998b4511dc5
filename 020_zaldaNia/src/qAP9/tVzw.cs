/*
 * Adds port constraints to edges whose layer span runs against the sign of their direction weight.
 * Layer indices are recorded first. Each such edge then gets a constraint at every end
 * IsConstrained reports as free, on a side chosen from the direction. For an Any candidate with
 * XjIk set, a point computed from style and orientation is also passed to the graph.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
    internal class tVzw
    {
        internal static void a(LqyC graph, TVhJ layers, pVhg layoutData, Iqqv portConstraints, sbyte style, int orientation)
        {
            NqCc layerIndices = uhOT.chOk();
            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                gqJh layerNodes = layers.Hjgy(layerIndex).fj5h.iqsw();
                while (layerNodes.vj5N())
                {
                    layerIndices.SetInt(layerNodes.qjnJ, layerIndex);
                    layerNodes.fj57();
                }
            }

            // May be null, in which case every edge's weight is 1 before any njtM negation.
            IDataProvider directionWeights = graph.ijb7(rlDQ.sl8H);
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                Edge edge = edges.SjnK;
                if (PointsAgainstLayering(edge, layerIndices, layoutData, directionWeights))
                {
                    EqhX edgeData = layoutData.Ajgf(edge);
                    double direction = GetDirection(edge, layoutData, directionWeights);
                    // CreatePortConstraint is reached only for an end that IsConstrained reports
                    // as free, so any existing constraint it meets has vjIS() true.
                    if (!IsConstrained(edgeData, true))
                    {
                        portConstraints.jjt3(edge, true, CreatePortConstraint(edgeData, true, graph, edge, style, orientation, direction));
                    }
                    if (!IsConstrained(edgeData, false))
                    {
                        portConstraints.jjt3(edge, false, CreatePortConstraint(edgeData, false, graph, edge, style, orientation, direction));
                    }
                }
                edges.fj57();
            }
        }

        /// <summary>
        /// Side 2 goes to the source when direction is positive and to the target otherwise, and
        /// the other end gets side 1; direction 1 gives source 2 and target 1, while direction -1
        /// gives source 1 and target 2.
        /// </summary>
        private static Jlly CreatePortConstraint(EqhX edgeData, bool atSource, LqyC graph, Edge edge, sbyte style, int orientation, double direction)
        {
            sbyte side = 1;
            if (atSource == (direction > 0d))
            {
                side = 2;
            }

            Jlly existing = atSource ? edgeData.yjt7() : edgeData.yjtk();
            if (existing != null)
            {
                // An existing constraint keeps its VjIt flag and only gets the new side.
                return Jlly.Create((Nqzi)side, existing.VjIt());
            }

            LllN candidate = GetAnySideCandidate(edgeData, atSource);
            if (candidate == null)
            {
                return Jlly.Create((Nqzi)side, false);
            }

            // Only when XjIk is set is a point computed and passed to sjai for the source or PjaM
            // for the target; the returned constraint carries the same XjIk flag.
            if (candidate.XjIk)
            {
                double x = candidate.hjIJ((YqQ4)style, (Wqzp)orientation);
                double y = candidate.mjIK((YqQ4)style, (Wqzp)orientation);
                if (atSource)
                {
                    graph.sjai(edge, new fhpl(x, y));
                }
                else
                {
                    graph.PjaM(edge, new fhpl(x, y));
                }
            }
            return Jlly.Create((Nqzi)side, candidate.XjIk);
        }

        /// <summary>
        /// Examines only the first element that mqf8.c yields and returns it only when its WjI7 is
        /// lqzF.Any, otherwise null.
        /// </summary>
        private static LllN GetAnySideCandidate(EqhX edgeData, bool atSource)
        {
            ICollection<object> candidates = atSource ? edgeData.Oj7z() : edgeData.rjkA();
            LllN candidate;
            if (candidates == null || mqf8.b<object>(candidates))
            {
                candidate = null;
            }
            else
            {
                candidate = (LllN)mqf8.c<object>(candidates).Next();
            }

            if (candidate != null && candidate.WjI7() == lqzF.Any)
            {
                return candidate;
            }
            return null;
        }

        /// <summary>
        /// An end is free when its constraint has vjIS() true, when it has no candidates, or when
        /// its single candidate is Any; two or more candidates always count as constrained.
        /// </summary>
        private static bool IsConstrained(EqhX edgeData, bool atSource)
        {
            Jlly existing = atSource ? edgeData.yjt7() : edgeData.yjtk();
            if (existing != null)
            {
                return !existing.vjIS();
            }

            ICollection<object> candidates = atSource ? edgeData.Oj7z() : edgeData.rjkA();
            if (candidates == null || mqf8.b<object>(candidates))
            {
                return false;
            }
            if (candidates.Count == 1)
            {
                return ((LllN)mqf8.c<object>(candidates).Next()).WjI7() != lqzF.Any;
            }
            return true;
        }

        private static double GetDirection(Edge edge, pVhg layoutData, IDataProvider directionWeights)
        {
            double value = directionWeights != null ? directionWeights.GetDouble(edge) : 1d;
            // njtM flips the sign, so a weight of 2 becomes -2.
            if (layoutData.Ajgf(edge).njtM())
            {
                return -value;
            }
            return value;
        }

        /// <summary>
        /// Edges touching a bph node and edges with direction zero never qualify. Otherwise span is
        /// target layer minus source layer. Direction 1 from layer 4 to layer 2 gives span -2 and
        /// qualifies, and direction -1 from layer 2 to layer 4 gives span 2 and qualifies.
        /// Same-layer edges never qualify.
        /// </summary>
        private static bool PointsAgainstLayering(Edge edge, NqCc layerIndices, pVhg layoutData, IDataProvider directionWeights)
        {
            if (layoutData.rjgw(edge.Source).Wjg7 == HierarchicNodeType.bph || layoutData.rjgw(edge.Target).Wjg7 == HierarchicNodeType.bph)
            {
                return false;
            }

            double direction = GetDirection(edge, layoutData, directionWeights);
            if (direction == 0d)
            {
                return false;
            }

            int span = layerIndices.GetInt(edge.Target) - layerIndices.GetInt(edge.Source);
            if (direction > 0d && span < 0)
            {
                return true;
            }
            if (direction < 0d)
            {
                return span > 0;
            }
            return false;
        }
    }
}
