/*
 * Builds a planar triangulation of points attached to graph nodes and can then refine it into a
 * Delaunay triangulation by flipping edges. Each undirected edge is stored as two opposite
 * directed edges that a reverse edge map links both ways. The order of a node's outgoing edges is
 * its cyclic order, which NextInFace and PrevInFace use to walk around faces. Points are sorted
 * and inserted one by one, each joined to the hull corners it can see. The returned edge lies on
 * the outer face and starts the hull walk in MakeDelaunay.
 */
using System.Collections;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
    public class Triangulator
    {
        /// <summary>
        /// Discards every edge of the graph and retriangulates its existing nodes, reading each
        /// node's point from pointData.
        /// </summary>
        public static Edge Triangulate(Graph result, IDataAccessor pointData, IEdgeMap reverseEdgeMap)
        {
            for (IEdgeCursor cursor = result.CreateEdgeCursor(); cursor.Ok; cursor.Next())
            {
                result.RemoveEdge(cursor.Edge);
            }
            NodeList nodes = new NodeList(result.CreateNodeCursor());
            nodes.Sort(new PointComparer(pointData));
            return TriangulateSorted(result, nodes, pointData, reverseEdgeMap);
        }

        /// <summary>
        /// Clears the graph and creates one node per point. The points are copied before sorting,
        /// so the caller's list keeps its order, and nodes are created in sorted order so the node
        /// cursor yields them sorted.
        /// </summary>
        public static Edge Triangulate(DoublyLinkedList points, Graph result, INodeMap resultMap, IEdgeMap reverseEdgeMap)
        {
            result.Clear();
            points = new DoublyLinkedList(points.Cursor());
            points.Sort();
            for (ICursor cursor = points.Cursor(); cursor.Ok; cursor.Next())
            {
                resultMap.Set(result.CreateNode(), cursor.Current);
            }
            return TriangulateSorted(result, new NodeList(result.CreateNodeCursor()), resultMap, reverseEdgeMap);
        }

        /// <summary>
        /// With a null revMap a temporary map is created and disposed before returning; a caller
        /// passing a map keeps the reverse links of the final triangulation.
        /// </summary>
        public static Edge CalcDelaunayTriangulation(Graph result, IDataAccessor pointData, IEdgeMap revMap)
        {
            bool ownMap = false;
            if (revMap == null)
            {
                revMap = result.CreateEdgeMap();
                ownMap = true;
            }
            Edge hullEdge = Triangulate(result, pointData, revMap);
            if (hullEdge != null)
            {
                MakeDelaunay(result, pointData, revMap, hullEdge);
            }
            if (ownMap)
            {
                result.DisposeEdgeMap(revMap);
            }
            return hullEdge;
        }

        /// <summary>
        /// Flips interior edges that fail the InCircle test, starting with every edge on a stack
        /// and pushing the four outer edges of each flipped quadrilateral for another check.
        /// Returns the number of flips.
        /// </summary>
        private static int MakeDelaunay(Graph graph, IDataAccessor pointData, IEdgeMap revMap, Edge hullEdge)
        {
            // Three points or fewer form at most one triangle, so there is nothing to flip.
            if (graph.NodeCount <= 3)
            {
                return 0;
            }
            // Flips reattach the existing edge objects, so the edge count and the indices stay
            // within this array.
            bool[] isHullEdge = new bool[graph.EdgeCount];
            Edge edge = hullEdge;
            // Walks the outer face from the hull edge and marks each edge on it; only one
            // direction of each hull edge is marked, so the test below checks both.
            do
            {
                isHullEdge[edge.Index] = true;
                edge = NextInFace(edge, revMap);
            } while (hullEdge != edge);

            EdgeList stack = new EdgeList(graph.CreateEdgeCursor());
            int flipCount = 0;
            while (!stack.Empty)
            {
                Edge current = stack.PopEdge();
                Edge reverse = (Edge)revMap.Get(current);
                // Hull edges border only one triangle and cannot be flipped.
                if (isHullEdge[current.Index] || isHullEdge[reverse.Index])
                {
                    continue;
                }
                // For edge a->b, the face after b->a yields a->c (p1 = a, p2 = c) and the face
                // after a->b yields b->d (p3 = b, p4 = d), so p1 to p4 run around the
                // quadrilateral a, c, b, d.
                Edge firstFaceEdge = NextInFace(reverse, revMap);
                Edge secondFaceEdge = NextInFace(current, revMap);
                Point2D p1 = (Point2D)pointData.Get(firstFaceEdge.Source);
                Point2D p2 = (Point2D)pointData.Get(firstFaceEdge.Target);
                Point2D p3 = (Point2D)pointData.Get(secondFaceEdge.Source);
                Point2D p4 = (Point2D)pointData.Get(secondFaceEdge.Target);
                // Both ends of the shared edge must be left turns, i.e. the quadrilateral is
                // convex there; otherwise the new diagonal would leave it.
                if (!AngleConverter.IsLeftTurn(p4, p1, p2) || !AngleConverter.IsLeftTurn(p2, p3, p4))
                {
                    continue;
                }
                // A positive InCircle value triggers the flip. The four outer edges are pushed for
                // rechecking, then current and reverse are reattached so that they join the other
                // two corners.
                if (AngleConverter.InCircle(p1, p2, p3, p4) > 0)
                {
                    Edge firstNext = NextInFace(firstFaceEdge, revMap);
                    Edge secondNext = NextInFace(secondFaceEdge, revMap);
                    stack.Push(firstFaceEdge);
                    stack.Push(firstNext);
                    stack.Push(secondFaceEdge);
                    stack.Push(secondNext);
                    graph.ChangeEdge(current, firstNext, secondFaceEdge, RelativePlacement.After, RelativePlacement.After);
                    graph.ChangeEdge(reverse, secondNext, firstFaceEdge, RelativePlacement.After, RelativePlacement.After);
                    flipCount++;
                }
            }
            return flipCount;
        }

        /// <summary>
        /// Expects nodes in sorted point order. Joins the first two distinct points, then handles
        /// each further point from the previous point's last edge. It backs up along the hull past
        /// the edges the new point sees, then walks forward adding an edge pair to each corner
        /// until the next edge is not visible.
        /// </summary>
        private static Edge TriangulateSorted(Graph graph, NodeList nodes, IDataAccessor pointData, IEdgeMap revMap)
        {
            if (graph.Empty)
            {
                return null;
            }
            bool ownMap = false;
            if (revMap == null)
            {
                revMap = graph.CreateEdgeMap();
                ownMap = true;
            }

            // Points equal to the first are dropped, so the first edge joins two distinct points;
            // if all points are equal, no edge is made and null is returned.
            Node last = nodes.PopNode();
            Point2D lastPoint = (Point2D)pointData.Get(last);
            while (!nodes.Empty && lastPoint.Equals(pointData.Get(nodes.First)))
            {
                nodes.Pop();
            }
            if (!nodes.Empty)
            {
                Node second = nodes.PopNode();
                lastPoint = (Point2D)pointData.Get(second);
                Edge forward = graph.CreateEdge(last, second);
                Edge backward = graph.CreateEdge(second, last);
                revMap.Set(forward, backward);
                revMap.Set(backward, forward);
                last = second;
            }

            for (INodeCursor cursor = nodes.Nodes(); cursor.Ok; cursor.Next())
            {
                // The previous node's last outgoing edge is the starting point of the hull walk.
                Edge hullEdge = last.LastOutEdge;
                Point2D point = (Point2D)pointData.Get(cursor.Node);
                // Compared only with the previous point: after sorting, equal points are adjacent,
                // so each duplicate is logged and gets no edges.
                if (point.Equals(lastPoint))
                {
                    Logger.Log("PRECONDITION VIOLATED! Identical points given to Triangulator!");
                    continue;
                }
                last = cursor.Node;
                lastPoint = point;
                do
                {
                    hullEdge = PrevInFace(hullEdge, revMap);
                } while (IsVisible(point, hullEdge, pointData));
                do
                {
                    Edge faceEdge = NextInFace(hullEdge, revMap);
                    // toNode is placed right after faceEdge in its source's edge order, which
                    // keeps the cyclic orders and face walks consistent.
                    Edge toNode = graph.CreateEdge(faceEdge.Source, faceEdge, last, null, RelativePlacement.After, RelativePlacement.After);
                    Edge fromNode = graph.CreateEdge(last, faceEdge.Source);
                    revMap.Set(toNode, fromNode);
                    revMap.Set(fromNode, toNode);
                    hullEdge = faceEdge;
                } while (IsVisible(point, hullEdge, pointData));
            }

            if (ownMap)
            {
                graph.DisposeEdgeMap(revMap);
            }
            if (graph.EdgeCount == 0)
            {
                return null;
            }
            // The last edge joins the last point, the rightmost, to the last hull corner it sees: it lies on
            // the outer face. The first edge, between the two leftmost points, lies inside the hull whenever
            // they are no neighbours on it.
            return graph.LastEdge;
        }

        /// <summary>
        /// Takes the next outgoing edge at this edge's source, wrapping to the first, and returns
        /// its reverse, which ends at that source.
        /// </summary>
        private static Edge PrevInFace(Edge edge, IDataAccessor revMap)
        {
            Edge next = edge.NextOutEdge;
            if (next == null)
            {
                next = edge.Source.FirstOutEdge;
            }
            return (Edge)revMap.Get(next);
        }

        /// <summary>
        /// Takes the outgoing edge before the reverse at this edge's target, wrapping to the last;
        /// the result starts where this edge ends.
        /// </summary>
        private static Edge NextInFace(Edge edge, IDataAccessor revMap)
        {
            Edge reverse = (Edge)revMap.Get(edge);
            Edge previous = reverse.PrevOutEdge;
            if (previous != null)
            {
                return previous;
            }
            return reverse.Source.LastOutEdge;
        }

        /// <summary>
        /// Only positive orientation counts, so a point collinear with the edge does not see it.
        /// </summary>
        private static bool IsVisible(Point2D point, Edge edge, IDataAccessor pointData)
        {
            return AngleConverter.Orientation(point, (Point2D)pointData.Get(edge.Source), (Point2D)pointData.Get(edge.Target)) > 0;
        }

        /// <summary>
        /// Orders nodes by their attached points through Point2D.CompareTo.
        /// </summary>
        private sealed class PointComparer : IComparer
        {
            private readonly IDataAccessor pointData;

            public PointComparer(IDataAccessor pointData)
            {
                this.pointData = pointData;
            }

            public int Compare(object o1, object o2)
            {
                return ((Point2D)this.pointData.Get(o1)).CompareTo(this.pointData.Get(o2));
            }
        }
    }
}
