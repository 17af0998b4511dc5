/*
 * Answers structural questions about a graph and computes simple measures. Most checks forward to
 * dedicated algorithm classes. The self-loop and multi-edge checks scan the edges directly.
 * GetDensity temporarily hides multi-edges with a GraphHider, counts the remaining edges, then
 * restores them.
 */
using System;
using zaldaNia.Algorithms;

namespace zaldaNia.Layout
{
    /// <summary>
    /// Provides checks and measures of a graph's structure.
    /// </summary>
    public static class GraphChecker
    {
        public static bool IsAcyclic([NotNull] Graph graph)
        {
            // TopologicalOrder reports whether a full order exists; the order array serves only as
            // scratch space here.
            return NodeOrders.TopologicalOrder(graph, new int[graph.NodeCount]);
        }

        public static bool IsCyclic([NotNull] Graph graph)
        {
            return !IsAcyclic(graph);
        }

        public static bool IsPlanar([NotNull] Graph graph)
        {
            return new PlanarityTest().IsPlanar(graph);
        }

        public static bool IsConnected([NotNull] Graph graph)
        {
            return GraphConnectivity.IsConnected(graph);
        }

        public static bool IsBiconnected([NotNull] Graph graph)
        {
            return GraphConnectivity.IsBiconnected(graph);
        }

        public static bool IsStronglyConnected([NotNull] Graph graph)
        {
            return GraphConnectivity.IsStronglyConnected(graph);
        }

        public static bool IsBipartite([NotNull] Graph graph)
        {
            return Bipartitions.IsBipartite(graph);
        }

        public static bool IsNaryTree([NotNull] Graph graph, int n)
        {
            return Trees.IsNaryTree(graph, n);
        }

        public static bool IsTree([NotNull] Graph graph)
        {
            return Trees.IsTree(graph);
        }

        public static bool IsForest([NotNull] Graph graph)
        {
            return Trees.IsForest(graph);
        }

        public static bool IsRootedTree([NotNull] Graph graph)
        {
            return Trees.IsRootedTree(graph);
        }

        public static bool IsSelfLoopFree([NotNull] Graph graph)
        {
            for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
            {
                if (ec.Edge.IsSelfLoop)
                {
                    return false;
                }
            }
            return true;
        }

        public static bool IsDirectedMultiEdgeFree([NotNull] Graph graph)
        {
            // mark[i] records the stamp of the last node that reached node i, so the array never
            // needs clearing between nodes.
            int[] mark = new int[graph.N];
            for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
            {
                Node node = nc.Node;
                // Index + 1 keeps stamps nonzero: node 0 uses stamp 1 and so cannot match the
                // array's initial zeros.
                int stamp = node.Index + 1;
                for (INodeCursor successors = node.GetSuccessorCursor(); successors.Ok; successors.Next())
                {
                    int index = successors.Node.Index;
                    // Meeting the same successor twice under one stamp means two edges run from
                    // this node to the same node.
                    if (mark[index] == stamp)
                    {
                        return false;
                    }
                    mark[index] = stamp;
                }
            }
            return true;
        }

        public static bool IsUndirectedMultiEdgeFree([NotNull] Graph graph)
        {
            int[] mark = new int[graph.N];
            for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
            {
                Node node = nc.Node;
                int stamp = node.Index + 1;
                Edge selfLoop = null;
                for (IEdgeCursor ec = node.GetEdgeCursor(); ec.Ok; ec.Next())
                {
                    Edge edge = ec.Edge;
                    if (edge.IsSelfLoop)
                    {
                        // The same loop may come up again in this node's edge cursor and is
                        // accepted by identity. A second, distinct loop at the node counts as a
                        // multi-edge.
                        if (selfLoop != null && selfLoop != edge)
                        {
                            return false;
                        }
                        selfLoop = edge;
                    }
                    else
                    {
                        // Direction is ignored: the opposite end is stamped whether the edge goes
                        // out or comes in.
                        int index = edge.Opposite(node).Index;
                        if (mark[index] == stamp)
                        {
                            return false;
                        }
                        mark[index] = stamp;
                    }
                }
            }
            return true;
        }

        public static double GetAverageDegree([NotNull] Graph graph, bool directed)
        {
            // An undirected degree counts each edge at both of its ends. For example, 3 edges on 2
            // nodes give 1.5 when directed and 3 when undirected. With no nodes the division
            // yields NaN.
            int factor = directed ? 1 : 2;
            return factor * ((double)graph.EdgeCount / (double)graph.NodeCount);
        }

        public static double GetAverageWeightedDegree([NotNull] Graph graph, bool directed, [NotNull] IDataProvider edgeWeight)
        {
            double weight = 0d;
            for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
            {
                weight += edgeWeight.GetDouble(ec.Edge);
            }
            int factor = directed ? 1 : 2;
            // Uses the same scheme as GetAverageDegree, with the summed edge weights in place of
            // the edge count.
            return factor * (weight / graph.NodeCount);
        }

        public static double GetDiameter([NotNull] Graph graph, bool directed, [NotNull] IDataProvider edgeCost)
        {
            double[] cost = new double[graph.EdgeCount];
            int edgeIndex = 0;
            for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
            {
                cost[edgeIndex++] = edgeCost.GetDouble(ec.Edge);
            }

            int nodeCount = graph.NodeCount;
            // distances is a full n by n matrix that AllPairs fills.
            double[][] distances = new double[nodeCount][];
            for (int i = 0; i < nodeCount; i++)
            {
                distances[i] = new double[nodeCount];
            }
            ShortestPaths.AllPairs(graph, directed, cost, distances);

            // Starting just below zero lets any finite distance, including zero, replace the start
            // value. Unreachable pairs stay infinite and are skipped, so the result spans only
            // pairs that can reach each other.
            double diameter = -double.Epsilon;
            for (int i = 0; i < nodeCount; i++)
            {
                for (int j = 0; j < nodeCount; j++)
                {
                    if (!double.IsInfinity(distances[i][j]))
                    {
                        diameter = Math.Max(diameter, distances[i][j]);
                    }
                }
            }
            return diameter;
        }

        public static double GetDensity([NotNull] Graph graph, bool directed)
        {
            GraphHider hider = new GraphHider(graph);
            // Multi-edges are hidden before counting and unhidden right after, because the hider
            // changes the caller's graph.
            HideMultiEdges(graph, directed, hider);
            int edgeCount = CountNonSelfLoopEdges(graph);
            hider.UnhideAll();
            int factor = directed ? 1 : 2;
            // Density compares the simple edges with the n(n-1) possible ordered pairs, and
            // undirected edges count twice. For example, 4 nodes with 6 undirected edges give
            // 2*6/12 = 1.
            return factor * ((double)edgeCount / (double)(graph.NodeCount * (graph.NodeCount - 1)));
        }

        private static int CountNonSelfLoopEdges(Graph graph)
        {
            int count = 0;
            for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
            {
                if (!ec.Edge.IsSelfLoop)
                {
                    count++;
                }
            }
            return count;
        }

        private static void HideMultiEdges(Graph graph, bool directed, GraphHider hider)
        {
            // A null map means no multi-edges were found, so nothing is hidden.
            IEdgeMap multiEdges = MultiEdges.FindMultiEdges(graph, directed);
            if (multiEdges == null)
            {
                return;
            }
            for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
            {
                Edge edge = ec.Edge;
                // Only edges mapped to a list are processed, and every edge in that list is
                // hidden.
                if (multiEdges.Get(edge) == null)
                {
                    continue;
                }
                for (IEdgeCursor lc = ((EdgeList)multiEdges.Get(edge)).Edges(); lc.Ok; lc.Next())
                {
                    hider.Hide(lc.Edge);
                }
            }
        }
    }
}
