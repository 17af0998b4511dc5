/*
 * Finds cycle-related edge sets in a graph. FindCycleEdges repeatedly takes the node whose cheaper
 * side (total in-edge or out-edge cost) is smallest and marks the edges on that side.
 * FindCycleEdgesDfs marks edges by comparing DFS numbers. FindCycle returns one concrete cycle
 * through the nested CycleDfs. FindAllCycleEdges uses strongly connected components for directed
 * graphs and biconnected components for undirected ones. Results are written into the caller's
 * edge map or returned as a new EdgeList.
 */
using System;
using zaldaNia.Algorithms;

namespace zaldaNia.Layout
{
    /// <summary>
    /// Provides algorithms that find cycles and cycle edges in a graph.
    /// </summary>
    public static class Cycles
    {
        /// <summary>
        /// Marks edges whose reversal makes the graph acyclic, weighing each edge with the given costs.
        /// </summary>
        public static void FindCycleEdges([NotNull] Graph graph, [NotNull] IEdgeMap cycleEdges, [NotNull] IDataProvider costDP = null)
        {
            // Without costs every edge weighs 1, so the priorities become plain edge counts.
            if (costDP == null)
            {
                costDP = DataProviders.CreateConstant(1d);
            }
            // Every mark is cleared first, so the map ends up holding only this run's choices.
            for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
            {
                cycleEdges.SetBool(ec.Edge, false);
            }

            // handled keeps each edge from being charged or marked twice, since the edge is met
            // from both of its endpoints. outCost and inCost hold, per node, the weight of its
            // still unhandled edges.
            bool[] handled = new bool[graph.E];
            double[] outCost = new double[graph.N];
            double[] inCost = new double[graph.N];
            NodePriorityQueue queue = new NodePriorityQueue(graph);

            for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next())
            {
                Node node = nc.Node;
                double inSum = 0d;
                double outSum = 0d;
                for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                {
                    outSum += costDP.GetDouble(edge);
                }
                for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
                {
                    inSum += costDP.GetDouble(edge);
                }
                // The priority is the cheaper side: a node with out weight 2 and in weight 3
                // enters the queue with 2.
                queue.Add(node, Math.Min(outSum, inSum));
                outCost[node.Index] = outSum;
                inCost[node.Index] = inSum;
            }

            // Each pass removes one node and settles all of its unhandled edges, so every edge is
            // handled as soon as its first endpoint leaves the queue.
            while (!queue.IsEmpty)
            {
                Node node = queue.RemoveMin();
                int nodeIndex = node.Index;
                // Ties go to the out side. With in weight 3 and out weight 2, the outgoing edges
                // are marked and the incoming ones are only settled.
                if (inCost[nodeIndex] >= outCost[nodeIndex])
                {
                    for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                    {
                        int edgeIndex = edge.Index;
                        if (handled[edgeIndex])
                        {
                            continue;
                        }
                        Node target = edge.Target;
                        int targetIndex = target.Index;
                        inCost[targetIndex] -= costDP.GetDouble(edge);
                        cycleEdges.SetBool(edge, true);
                        // A self-loop's target is the removed node itself, which is no longer in
                        // the queue, so its priority is left alone.
                        if (target != node)
                        {
                            queue.ChangePriority(target, Math.Min(inCost[targetIndex], outCost[targetIndex]));
                        }
                        handled[edgeIndex] = true;
                    }
                    for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
                    {
                        int edgeIndex = edge.Index;
                        if (handled[edgeIndex])
                        {
                            continue;
                        }
                        // Self-loops were already handled in the out-edge loop, so the source here
                        // is never the removed node and needs no check.
                        Node source = edge.Source;
                        int sourceIndex = source.Index;
                        outCost[sourceIndex] -= costDP.GetDouble(edge);
                        queue.ChangePriority(source, Math.Min(inCost[sourceIndex], outCost[sourceIndex]));
                        handled[edgeIndex] = true;
                    }
                }
                else
                {
                    // Mirror case: the in side is cheaper, so only incoming edges are marked. A
                    // self-loop is settled in this out-edge loop first and therefore stays
                    // unmarked.
                    for (Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
                    {
                        int edgeIndex = edge.Index;
                        if (handled[edgeIndex])
                        {
                            continue;
                        }
                        Node target = edge.Target;
                        int targetIndex = target.Index;
                        inCost[targetIndex] -= costDP.GetDouble(edge);
                        if (target != node)
                        {
                            queue.ChangePriority(target, Math.Min(inCost[targetIndex], outCost[targetIndex]));
                        }
                        handled[edgeIndex] = true;
                    }
                    for (Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
                    {
                        int edgeIndex = edge.Index;
                        if (handled[edgeIndex])
                        {
                            continue;
                        }
                        Node source = edge.Source;
                        int sourceIndex = source.Index;
                        outCost[sourceIndex] -= costDP.GetDouble(edge);
                        cycleEdges.SetBool(edge, true);
                        queue.ChangePriority(source, Math.Min(inCost[sourceIndex], outCost[sourceIndex]));
                        handled[edgeIndex] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Marks edges whose reversal makes the graph acyclic, based on a depth first search.
        /// </summary>
        public static void FindCycleEdgesDfs([NotNull] Graph graph, [NotNull] IEdgeMap cycleEdges)
        {
            // order receives one number per node index from NodeOrders.Dfs. An edge is marked when
            // its source's number is smaller than its target's.
            int[] order = new int[graph.N];
            NodeOrders.Dfs(graph, order);
            for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
            {
                Edge edge = ec.Edge;
                cycleEdges.SetBool(edge, false);
                if (order[edge.Source.Index] < order[edge.Target.Index])
                {
                    cycleEdges.SetBool(edge, true);
                }
            }
        }

        /// <summary>
        /// Returns the edges of a cycle in the graph, or an empty list if there is none.
        /// </summary>
        [NotNull]
        public static EdgeList FindCycle([NotNull] Graph graph, bool directed)
        {
            // CycleDfs fills cycle in place while it runs, honouring the directed flag.
            EdgeList cycle = new EdgeList();
            CycleDfs dfs = new CycleDfs(cycle);
            dfs.DirectedMode = directed;
            dfs.Start(graph);
            return cycle;
        }

        /// <summary>
        /// Returns all edges that belong to some cycle in the graph.
        /// </summary>
        [NotNull]
        public static EdgeList FindAllCycleEdges([NotNull] Graph graph, bool directed)
        {
            if (directed)
            {
                return FindAllCycleEdgesDirected(graph);
            }
            return FindAllCycleEdgesUndirected(graph);
        }

        internal static EdgeList FindAllCycleEdgesDirected(Graph graph)
        {
            EdgeList result = new EdgeList();
            // component maps each node index to its strongly connected component number.
            INodeMap component = Maps.CreateIndexNodeMap(new int[graph.N]);
            GraphConnectivity.StronglyConnectedComponents(graph, component);
            for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
            {
                Edge edge = ec.Edge;
                // When both ends lie in one strongly connected component, the edge lies on a
                // cycle. A self-loop always passes because both of its ends are the same node.
                if (component.GetInt(edge.Source) == component.GetInt(edge.Target))
                {
                    result.Add(edge);
                }
            }
            return result;
        }

        internal static EdgeList FindAllCycleEdgesUndirected(Graph graph)
        {
            IEdgeMap component = Maps.CreateIndexEdgeMap(new int[graph.E]);
            // BiconnectedComponents labels each edge with a component number and returns the
            // component count, which is used to size componentSize.
            int[] componentSize = new int[GraphConnectivity.BiconnectedComponents(graph, component, null)];
            for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
            {
                Edge edge = ec.Edge;
                // Only non-self-loop edges are counted toward the component sizes.
                if (!edge.IsSelfLoop)
                {
                    componentSize[component.GetInt(edge)]++;
                }
            }

            EdgeList result = new EdgeList();
            for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next())
            {
                Edge edge = ec.Edge;
                // A component with a single counted edge is a bridge and lies on no cycle.
                // Components with two or more edges lie on shared cycles. Self-loops form a cycle
                // on their own and are always kept.
                if (edge.IsSelfLoop || componentSize[component.GetInt(edge)] > 1)
                {
                    result.Add(edge);
                }
            }
            return result;
        }

        /// <summary>
        /// A depth-first search that keeps the tree edges of the current path in cycle. When it
        /// reaches a node in the Gray state, it cuts that path down to the closed cycle.
        /// </summary>
        private sealed class CycleDfs : Dfs
        {
            /// <summary>
            /// Once this flag is set, PreTraverse and PostTraverse stop changing cycle, so the list
            /// is kept as the result.
            /// </summary>
            internal bool cycleFound;

            private readonly EdgeList cycle;

            public CycleDfs(EdgeList cycle)
            {
                this.cycle = cycle;
                cycleFound = false;
            }

            protected override void PreTraverse(Edge edge, Node node, bool treeEdge)
            {
                if (cycleFound)
                {
                    return;
                }
                if (StateMap.Get(node) == Gray)
                {
                    cycleFound = true;
                    Cancel();
                    // Walk back from the last path edge until one touches node, counting position
                    // down. With three path edges where the third touches node, position stays 3.
                    int position = cycle.Count;
                    IEdgeCursor cursor = cycle.Edges();
                    cursor.ToLast();
                    while (cursor.Ok && cursor.Edge.Source != node && cursor.Edge.Target != node)
                    {
                        cursor.Prev();
                        position--;
                    }
                    // A self-loop is a cycle by itself, so the stored path is discarded.
                    if (edge.IsSelfLoop)
                    {
                        cycle.Clear();
                    }
                    else
                    {
                        // Pop runs position - 1 times, once for each path edge before the matching
                        // one; in the example above that is two calls. The closing edge is then
                        // appended.
                        while (--position > 0)
                        {
                            cycle.Pop();
                        }
                    }
                    cycle.AddLast(edge);
                }
                else if (treeEdge)
                {
                    // Tree edges extend the current path.
                    cycle.AddLast(edge);
                }
            }

            /// <summary>
            /// When the search backs out of an edge, the last path edge is dropped. After a cycle
            /// is found, the list is kept instead.
            /// </summary>
            protected override void PostTraverse(Edge edge, Node node)
            {
                if (!cycleFound)
                {
                    cycle.RemoveCell(cycle.LastCell);
                }
            }
        }
    }
}
