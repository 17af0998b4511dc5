/*
 * Builds a triangulation over the hVXE points that A_0.b() returns, and reports each resulting
 * edge pair through A_0.a(source, target). The points are ordered by k() and then by j(), and
 * points that share a k() are nudged apart. BuildConvexHull then sweeps them in that order,
 * joining each new point to every hull edge it sees, and FlipEdges swaps interior diagonals that
 * fail the InCircle test, in the manner of a Delaunay triangulation. An XqXT map pairs every edge
 * with its opposite twin, and NextInFace and PreviousInFace walk faces through that map.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
    internal class BVCG
    {
        private BVCG()
        {
        }

        public static void a(bVXY A_0)
        {
            hVXE[] points = A_0.b();
            // The order matters because the sweep in BuildConvexHull needs each new point to lie
            // beyond the hull built from the points before it.
            Mqfm.a((Array)points, new PointComparer());
            // num1 and num2 hold the previous point's k() and its possibly nudged j(). Because
            // they start at double.MinValue, the first point is never changed.
            double num1 = double.MinValue;
            double num2 = double.MinValue;
            for (int index1 = 0; index1 < points.Length; ++index1)
            {
                hVXE hVxe = points[index1];
                double num3 = hVxe.k();
                double num4 = hVxe.j();
                // This separates points that share a k(). For j() values 2, 2, 2 at one k(), the
                // loop writes 2, 2.1, 2.2, because each point is compared with its predecessor's
                // already nudged j(). Coincident points would otherwise make orientation tests
                // return zero.
                if (num1 == num3 && num4 <= num2)
                {
                    num4 = num2 + 0.1;
                    hVxe.c(num4);
                }
                num1 = num3;
                num2 = num4;
            }
            LqyC graph = A_0.a();
            // BuildConvexHull fills this map with both directions of every edge it creates.
            // FlipEdges and the face walks read it, and it is handed back to the graph through
            // Fjbv once flipping is done.
            XqXT reverseEdges = graph.Cjb0();
            zaldaNia.Algorithms.Edge hullEdge = BVCG.BuildConvexHull(A_0, points, reverseEdges);
            // hullEdge is null when there are fewer than two points; no edges were made in that
            // case, so flipping is skipped.
            if (hullEdge != null)
                BVCG.FlipEdges(A_0, reverseEdges, hullEdge);
            graph.Fjbv(reverseEdges);
            A_0.i();
            zaldaNia.Algorithms.Edge[] edges = graph.yAmn();
            for (int index1 = 0; index1 < edges.Length; ++index1)
            {
                zaldaNia.Algorithms.Edge edge = edges[index1];
                // Each twin pair is reported once, from the end with the smaller mApJ() value.
                // Both edges are still removed by kjbl, so the graph ends without these edges.
                if (edge.Source.mApJ() < edge.Target.mApJ())
                {
                    hVXE source = A_0.b(edge.Source);
                    hVXE target = A_0.b(edge.Target);
                    A_0.a(source, target);
                }
                graph.kjbl(edge);
            }
        }

        /// <summary>
        /// Hull edges are marked first and never flipped. Every edge is pushed onto a stack, and
        /// each popped interior edge whose two neighbouring triangles form a convex quadrilateral
        /// is flipped when InCircle is positive. The four edges around a flipped quadrilateral are
        /// pushed again, so the loop stops only when the stack is empty.
        /// </summary>
        private static void FlipEdges(bVXY A_0, XqXT A_1, zaldaNia.Algorithms.Edge A_2)
        {
            if (A_0.d() <= 3)
                return;
            LqyC graph = A_0.a();
            bool[] isHullEdge = new bool[graph.vAmy()];
            zaldaNia.Algorithms.Edge edge1 = A_2;
            // This walks the outer face from A_2 until it returns to A_2, marking each edge by its
            // nAyb() index; isHullEdge is sized by vAmy().
            do
            {
                isHullEdge[edge1.nAyb()] = true;
                edge1 = BVCG.NextInFace(edge1, (IDataProvider)A_1);
            }
            while ((object)A_2 != (object)edge1);
            // Edges can sit on the stack more than once; a re-checked edge that no longer fails
            // the test is simply not flipped.
            Lqf3 lqf3 = new Lqf3(graph.qAm8() * 6);
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                lqf3.Add(edges.SjnK);
                edges.fj57();
            }
            while (!lqf3.rr())
            {
                zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)lqf3.rm(lqf3.Count - 1);
                zaldaNia.Algorithms.Edge reverse = (zaldaNia.Algorithms.Edge)A_1.Get(edge);
                // An edge counts as a hull edge when either it or its twin was marked, because the
                // walk marks only one direction of each hull pair.
                if (isHullEdge[edge.nAyb()] || isHullEdge[reverse.nAyb()])
                    continue;
                zaldaNia.Algorithms.Edge edges0_1 = BVCG.NextInFace(reverse, (IDataProvider)A_1);
                zaldaNia.Algorithms.Edge edges1_1 = BVCG.NextInFace(edge, (IDataProvider)A_1);
                hVXE h = A_0.b(edges0_1.Source);
                hVXE hVxe1 = A_0.b(edges0_1.Target);
                hVXE hVxe2 = A_0.b(edges1_1.Source);
                hVXE hVxe3 = A_0.b(edges1_1.Target);
                // Both orientation tests must be strictly positive; a collinear corner blocks the
                // flip, just as a reflex corner does.
                if (BVCG.IsLeftTurn(hVxe3, h, hVxe1) && BVCG.IsLeftTurn(hVxe1, hVxe2, hVxe3))
                {
                    if (BVCG.InCircle(h, hVxe1, hVxe2, hVxe3) > 0)
                    {
                        zaldaNia.Algorithms.Edge e2 = BVCG.NextInFace(edges0_1, (IDataProvider)A_1);
                        zaldaNia.Algorithms.Edge edges1_2 = BVCG.NextInFace(edges1_1, (IDataProvider)A_1);
                        lqf3.Add(edges0_1);
                        lqf3.Add(e2);
                        lqf3.Add(edges1_1);
                        lqf3.Add(edges1_2);
                        // xjbG re-links edge and its twin to the two opposite corners, so the old
                        // diagonal becomes the new one. The same edge objects stay in the twin
                        // map.
                        graph.xjbG(edge, e2, edges1_1, default(WhRH), default(WhRH));
                        graph.xjbG(reverse, edges1_2, edges0_1, default(WhRH), default(WhRH));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the sign of the in-circle determinant after translating the points so that A_0
        /// is at the origin, using rows (dk, dj, dk² + dj²) for A_1, A_2 and A_3. For the triple
        /// (0,0), (1,0), (0,1), A_3 = (0.5,0.5) gives 0.5 + 0.5 − 0.5 = 0.5, so the result is 1.
        /// A_3 = (1,1) gives 1 + 1 − 2 = 0, so the result is 0.
        /// </summary>
        private static int InCircle(hVXE A_0, hVXE A_1, hVXE A_2, hVXE A_3)
        {
            double num1 = A_0.k();
            double num2 = A_0.j();
            double num3 = A_1.k() - num1;
            double num4 = A_1.j() - num2;
            double num5 = num3 * num3 + num4 * num4;
            double num6 = A_2.k() - num1;
            double num7 = A_2.j() - num2;
            double num8 = num6 * num6 + num7 * num7;
            double num9 = num7 * num5 - num4 * num8;
            double num10 = num3 * num8 - num6 * num5;
            double num11 = num4 * num6 - num3 * num7;
            double num12 = A_3.k() - num1;
            double num13 = A_3.j() - num2;
            double num14 = num12 * num12 + num13 * num13;
            double num15 = num9 * num12 + num10 * num13 + num11 * num14;
            if (num15 == 0.0)
                return 0;
            return num15 > 0.0 ? 1 : -1;
        }

        /// <summary>
        /// The first two points get an edge pair. For each later point, the walk starts at the
        /// previous point's LApa edge and steps back with PreviousInFace while the new point is
        /// left of the edge. It then steps forward, adding a forward and backward pair per edge,
        /// until the point is no longer left of the next edge. Returns graph.zApR, or null when
        /// there are fewer than two points.
        /// </summary>
        private static zaldaNia.Algorithms.Edge BuildConvexHull(bVXY A_0, hVXE[] A_1, XqXT A_2)
        {
            if (A_1.Length < 2)
                return (zaldaNia.Algorithms.Edge)null;
            LqyC graph = A_0.a();
            hVXE first = A_1[0];
            hVXE current = A_1[1];
            zaldaNia.Algorithms.Edge edge1 = graph.fjbV(first.a(), current.a());
            zaldaNia.Algorithms.Edge edgeE2 = graph.fjbV(current.a(), first.a());
            // Both directions are recorded because every NextInFace and PreviousInFace step
            // resolves through this map.
            A_2.Set(edge1, edgeE2);
            A_2.Set(edgeE2, edge1);
            for (int index = 2; index < A_1.Length; ++index)
            {
                zaldaNia.Algorithms.Edge edge = current.a().LApa;
                current = A_1[index];
                do
                {
                    edge = BVCG.PreviousInFace(edge, A_2);
                }
                while (BVCG.IsLeftOf(current, edge, A_0));
                do
                {
                    zaldaNia.Algorithms.Edge next = BVCG.NextInFace(edge, (IDataProvider)A_2);
                    // The six-argument fjbV places the new edge relative to next, unlike the
                    // two-argument call that creates its twin.
                    zaldaNia.Algorithms.Edge forward = graph.fjbV(next.Source, next, current.a(), (zaldaNia.Algorithms.Edge)null, default(WhRH), default(WhRH));
                    zaldaNia.Algorithms.Edge backward = graph.fjbV(current.a(), next.Source);
                    A_2.Set(forward, backward);
                    A_2.Set(backward, forward);
                    edge = next;
                }
                while (BVCG.IsLeftOf(current, edge, A_0));
            }
            return graph.zApR;
        }

        /// <summary>
        /// Takes the edge's gAyd link, falling back to the source's GApt when that link is null so
        /// the order wraps around, and returns that edge's twin from the map.
        /// </summary>
        private static zaldaNia.Algorithms.Edge PreviousInFace(zaldaNia.Algorithms.Edge A_0, IDataProvider A_1)
        {
            zaldaNia.Algorithms.Edge C_2 = A_0.gAyd;
            if (C_2 == null)
                C_2 = A_0.Source.GApt;
            return (zaldaNia.Algorithms.Edge)A_1.Get(C_2);
        }

        /// <summary>
        /// This is the mirror of PreviousInFace: it moves to the twin and then to the twin's YAyo
        /// successor, wrapping to LApa of the twin's source when YAyo is null.
        /// </summary>
        private static zaldaNia.Algorithms.Edge NextInFace(zaldaNia.Algorithms.Edge A_0, IDataProvider A_1)
        {
            zaldaNia.Algorithms.Edge C_1 = (zaldaNia.Algorithms.Edge)A_1.Get(A_0);
            zaldaNia.Algorithms.Edge C_2 = C_1.YAyo;
            if (C_2 != null)
                return C_2;
            return C_1.Source.LApa;
        }

        /// <summary>
        /// Only a strictly positive orientation counts, so collinear triples return false.
        /// </summary>
        private static bool IsLeftTurn(hVXE A_0, hVXE A_1, hVXE A_2)
        {
            return ih1s.Orientation(A_0.k(), A_0.j(), A_1.k(), A_1.j(), A_2.k(), A_2.j()) > 0;
        }

        /// <summary>
        /// A point on the edge's line returns false, and that ends either sweep loop in
        /// BuildConvexHull.
        /// </summary>
        private static bool IsLeftOf(hVXE A_0, zaldaNia.Algorithms.Edge A_1, bVXY A_2)
        {
            hVXE h1 = A_2.b(A_1.Source);
            hVXE h2 = A_2.b(A_1.Target);
            return ih1s.Orientation(A_0.k(), A_0.j(), h1.k(), h1.j(), h2.k(), h2.j()) > 0;
        }

        /// <summary>
        /// Orders points by k() and breaks ties by j(); equal pairs compare as 0.
        /// </summary>
        private sealed class PointComparer : IComparer<object>
        {
            public PointComparer()
            {
            }

            public int Compare(object x, object y)
            {
                hVXE hVxe1 = (hVXE)x;
                hVXE hVxe2 = (hVXE)y;
                if (hVxe1.k() < hVxe2.k())
                    return -1;
                if (hVxe1.k() > hVxe2.k())
                    return 1;
                if (hVxe1.j() < hVxe2.j())
                    return -1;
                if (hVxe1.j() > hVxe2.j())
                    return 1;
                return 0;
            }
        }
    }
}
