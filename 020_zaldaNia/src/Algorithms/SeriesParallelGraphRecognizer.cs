/*
 * Decides whether a directed graph is series-parallel by repeatedly contracting nodes that have
 * one incoming and one outgoing edge, and can build a decomposition tree in a second graph. The
 * public entry points either run the core test on the whole graph or, when NodeData is supplied,
 * unhide one component at a time together with its separator and test each one. The core test
 * ranks nodes topologically and records one predecessor and one successor per rank in arrays. It
 * then pops contraction candidates from a stack, or from buckets indexed by the rank span of their
 * neighbours, and applies series or parallel steps to those arrays rather than to the graph. When
 * a reduced graph is given, each step adds Edge, Series and Parallel nodes to it, and a dictionary
 * keyed by ordered node pairs is shared across components so a pair's existing subtree is reused.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Util;

namespace Algorithms
{
    /// <summary>
    /// A class for recognizing Series-Parallel Graphs.
    /// </summary>
    internal class SeriesParallelGraphRecognizer
    {
        /// <summary>
        /// Data provider key under which the reduced graph maps each of its nodes to a
        /// DecompositionNode; Recognize registers a hashed node map for it before any reduction
        /// runs.
        /// </summary>
        internal static readonly DpKey<DecompositionNode> DecompositionNodesDpKey = new DpKey<DecompositionNode>(typeof(SeriesParallelGraphRecognizer), "SeriesParallelGraph", "DecompositionNodesDpKey");

        /// <summary>
        /// Decomposition types stored in DecompositionNode: a plain edge between two nodes, a
        /// series chain through one middle node, and a parallel merge of several branches between
        /// the same pair.
        /// </summary>
        private const int TypeEdge = 0;
        private const int TypeSeries = 1;
        private const int TypeParallel = 2;

        /// <summary>
        /// Checks whether the input graph is a series-parallel graph and returns the result.
        /// </summary>
        public static bool Recognize(zaldaNia.Algorithms.Graph g)
        {
            // The NodeData is created, used for the per-component path, then has its decomposition
            // data removed from g and is disposed, so the caller's graph gets no extra data from
            // this overload.
            NodeData nodeGenerator = new NodeData(g, null);
            bool result = Recognize(g, null, nodeGenerator);

            nodeGenerator.RemoveDecompositionData(g);
            nodeGenerator.Dispose();

            return result;
        }

        /// <summary>
        /// Checks whether the input graph is a series-parallel graph.
        /// </summary>
        /// <param name="g">The graph to check.</param>
        /// <param name="reducedGraph">Optional graph parameter enabling this method to also determine the reduced graph. The
        /// reduced graph stores the series-parallel decomposition.</param>
        /// <param name="nodeData">Optional decomposition data; if it is null, the graph is checked as a whole.</param>
        /// <returns>True if the graph input is a series-parallel graph, else false</returns>
        public static bool Recognize(zaldaNia.Algorithms.Graph g, zaldaNia.Algorithms.Graph reducedGraph, NodeData nodeData)
        {
            // The reduced graph is cleared and given a fresh decomposition map before any work, so
            // results from an earlier call never mix with this one.
            bool reduce = reducedGraph != null;
            if (reduce)
            {
                reducedGraph.Clear();
                reducedGraph.AddDataProvider(DecompositionNodesDpKey, Maps.CreateHashedNodeMap());
            }
            // Maps an ordered (from, to) node pair to the reduced-graph node that currently stands
            // for the contracted connection between them; it is shared across all components.
            IDictionary<object, object> cleanupDataMap = new Dictionary<object, object>();
            // The whole graph is tested at once when there is no decomposition data, or when
            // ComponentNode.IsParallelGraph reports true for g; otherwise each component is tested
            // separately.
            if (nodeData == null || ComponentNode.IsParallelGraph(g))
            {
                return Recognize(g, reducedGraph, cleanupDataMap, reduce);
            }
            return Recognize(g, reducedGraph, reduce, cleanupDataMap, nodeData);
        }

        /// <summary>
        /// Tests g component by component: everything is hidden, and each tree node's component
        /// plus its separator nodes is unhidden and passed to the core test; the first failing
        /// component ends the whole check.
        /// </summary>
        private static bool Recognize(zaldaNia.Algorithms.Graph g, zaldaNia.Algorithms.Graph reducedGraph, bool reduce, IDictionary<object, object> cleanupDataMap, NodeData nodeData)
        {
            ComponentNode root = nodeData.CreateRoot();
            NodeList treeNodes = NodeData.CreateNodeList(root);
            treeNodes.Add(root.ActualNode);
            nodeData.CollectNodes(g, root, treeNodes);
            // The hider changes g itself, so every return path must call UnhideAll to give the
            // caller back the full graph.
            GraphHider hider = new GraphHider(g);
            hider.HideAll();

            for (INodeCursor nc = treeNodes.Nodes(); nc.Ok; nc.Next())
            {
                zaldaNia.Algorithms.Node treeNode = nc.Node;
                NodeList component = nodeData.GetComponentNodes(treeNode, root);
                hider.UnhideNodes(component, true);
                NodeList separator = nodeData.GetSeparationNodes(treeNode);
                if (separator != null)
                {
                    hider.UnhideNodes(separator, true);
                    // With a two-node separator, the edge joining the pair is hidden while its
                    // component is tested.
                    if (separator.Count == 2)
                    {
                        hider.Hide(separator.FirstNode().GetEdgeTo(separator.LastNode()));
                    }
                }
                // An empty visible graph (a component with no nodes) is skipped rather than
                // tested, so it never causes a failure.
                if (!g.Empty && !Recognize(g, reducedGraph, cleanupDataMap, reduce))
                {
                    hider.UnhideAll();
                    if (reduce)
                    {
                        reducedGraph.Clear();
                    }
                    return false;
                }
                // Hiding the component and separator again keeps the next iteration's view limited
                // to its own component.
                hider.Hide(component);
                if (separator != null)
                {
                    hider.Hide(separator);
                }
            }
            hider.UnhideAll();

            return true;
        }

        /// <summary>
        /// Core test on the visible graph. It fails if no topological order exists, if there is not
        /// exactly one node with no incoming edges, if the neighbour arrays cannot be built, or if
        /// a popped node fits no series or parallel step. It passes only if contraction leaves two
        /// counted nodes.
        /// </summary>
        private static bool Recognize(zaldaNia.Algorithms.Graph g, zaldaNia.Algorithms.Graph reducedGraph, IDictionary<object, object> cleanupDataMap, bool reduce)
        {
            int nodeCount = g.NodeCount;
            int[] order = new int[nodeCount];
            if (!TopologicalOrder.Compute(g, order))
            {
                return false;
            }

            INodeMap rankMap = Maps.CreateHashedNodeMap();
            TopologicalOrder.FillRankMap(g, order, rankMap);
            // The source is the unique node with in-degree zero; with none or several,
            // GetPreviousNode returns null and the test fails.
            zaldaNia.Algorithms.Node source = GetPreviousNode(g);
            zaldaNia.Algorithms.Node[] predecessors = new zaldaNia.Algorithms.Node[nodeCount];
            zaldaNia.Algorithms.Node[] successors = new zaldaNia.Algorithms.Node[nodeCount];
            int[] degrees = new int[nodeCount];
            // The arrays are indexed by topological rank rather than by node, so every lookup goes
            // through rankMap.
            if (source == null || !BuildNeighborArrays(source, predecessors, successors, degrees, rankMap))
            {
                if (reduce)
                {
                    reducedGraph.Clear();
                }
                return false;
            }

            // Candidates pops nodes that can be contracted right away, queued keeps any node from
            // entering that stack twice, and buckets holds nodes under the rank span between their
            // recorded predecessor and successor.
            YList candidates = new YList();
            HashSet<zaldaNia.Algorithms.Node> queued = new HashSet<zaldaNia.Algorithms.Node>();
            YList[] buckets = new YList[nodeCount];
            for (IEdgeCursor ec = g.GetEdgeCursor(); ec.Ok; ec.Next())
            {
                zaldaNia.Algorithms.Edge edge = ec.Edge;
                zaldaNia.Algorithms.Node edgeSource = edge.Source;
                zaldaNia.Algorithms.Node edgeTarget = edge.Target;
                int sourceRank = GetRank(rankMap, edgeSource);
                // Only the source end of an edge is examined, and only when it has exactly one
                // incoming and one outgoing edge, so each such node is examined once, through its
                // single outgoing edge.
                if (edgeSource.InDegree != 1 || edgeSource.OutDegree != 1)
                {
                    continue;
                }
                // If the node is its target's recorded predecessor, it is pushed onto the stack.
                // Otherwise it is bucketed by span, but only when its recorded successor is this
                // edge's target.
                if (edgeSource == predecessors[GetRank(rankMap, edgeTarget)])
                {
                    if (queued.Add(edgeSource))
                    {
                        candidates.Push(edgeSource);
                    }
                }
                else if (successors[sourceRank] == edgeTarget)
                {
                    // Example: for a→b, b→c, a→c ranked a0, b1, c2, with a's out-edges ordered b
                    // before c, c's recorded predecessor is a, so b lands in bucket 2 − 0 = 2.
                    int bucketIndex = GetRank(rankMap, successors[sourceRank]) - GetRank(rankMap, predecessors[sourceRank]);
                    if (buckets[bucketIndex] == null)
                    {
                        buckets[bucketIndex] = new YList();
                    }
                    buckets[bucketIndex].Push(edgeSource);
                }
            }

            // Remaining counts nodes not yet contracted away, and level is the smallest bucket
            // index that may still hold entries; level only moves upward.
            int remaining = nodeCount;
            int level = 0;
            // Stack entries are always taken before bucket entries; the loop ends once both are
            // used up.
            while (!candidates.IsEmpty() || level < nodeCount)
            {
                zaldaNia.Algorithms.Node node = null;
                if (!candidates.IsEmpty())
                {
                    node = (zaldaNia.Algorithms.Node) candidates.Pop();
                }
                while (node == null && level < nodeCount)
                {
                    YList bucket = buckets[level];
                    if (bucket == null || bucket.IsEmpty())
                    {
                        level++;
                        continue;
                    }
                    zaldaNia.Algorithms.Node candidate = (zaldaNia.Algorithms.Node) bucket.Pop();
                    int candidateRank = GetRank(rankMap, candidate);
                    // Bucket entries can be stale, so one is used only if its node still belongs
                    // to a graph and its current rank span still equals the bucket index;
                    // otherwise it is dropped.
                    if (candidate.Graph != null
                        && GetRank(rankMap, successors[candidateRank]) - GetRank(rankMap, predecessors[candidateRank]) == level)
                    {
                        node = candidate;
                    }
                }
                if (node == null)
                {
                    break;
                }

                int nodeRank = GetRank(rankMap, node);
                zaldaNia.Algorithms.Node predecessor = predecessors[nodeRank];
                zaldaNia.Algorithms.Node successor = successors[nodeRank];
                int predecessorRank = GetRank(rankMap, predecessor);
                int successorRank = GetRank(rankMap, successor);
                // Parallel means that predecessor and successor are already joined another way:
                // the successor's recorded predecessor is the predecessor, or the predecessor's
                // recorded successor is the successor.
                bool parallel = predecessor == predecessors[successorRank] || successor == successors[predecessorRank];

                if (parallel)
                {
                    // In a parallel case where the node itself is still the successor's recorded
                    // predecessor, the test fails.
                    if (node == predecessors[successorRank])
                    {
                        if (reduce)
                        {
                            reducedGraph.Clear();
                        }
                        return false;
                    }
                    // A parallel merge removes the node and one branch between predecessor and
                    // successor, so each loses one from its degree counter. In the example, b is
                    // popped from bucket 2 and merged, leaving a and c at degree 1 and remaining
                    // at 2.
                    degrees[predecessorRank]--;
                    degrees[successorRank]--;
                    remaining--;
                    if (reduce)
                    {
                        Reduce(reducedGraph, node, predecessor, successor, true, cleanupDataMap);
                    }
                }
                else if (node == predecessors[successorRank])
                {
                    // Series step from the successor's side: the node is bypassed by making its
                    // predecessor the successor's recorded predecessor.
                    predecessors[successorRank] = predecessor;
                    remaining--;
                    if (reduce)
                    {
                        Reduce(reducedGraph, node, predecessor, successor, false, cleanupDataMap);
                    }
                }
                else if (predecessor == predecessors[GetRank(rankMap, successors[predecessorRank])])
                {
                    // Series step from the predecessor's side: it applies only if the predecessor
                    // is its recorded successor's recorded predecessor, and the successor becomes
                    // the predecessor's recorded successor.
                    successors[predecessorRank] = successor;
                    remaining--;
                    if (reduce)
                    {
                        Reduce(reducedGraph, node, predecessor, successor, false, cleanupDataMap);
                    }
                }
                else
                {
                    if (reduce)
                    {
                        reducedGraph.Clear();
                    }
                    return false;
                }

                // After any step, a predecessor still pointing at the removed node is moved on to
                // the successor.
                if (successors[predecessorRank] == node)
                {
                    successors[predecessorRank] = successor;
                }

                // A neighbour whose degree counter has dropped to two and whose two neighbours are
                // both known becomes a new candidate. It goes on the stack if it is its
                // successor's recorded predecessor, otherwise into the bucket for its rank span.
                if (degrees[predecessorRank] == 2 && predecessors[predecessorRank] != null && successors[predecessorRank] != null)
                {
                    if (predecessor == predecessors[GetRank(rankMap, successors[predecessorRank])])
                    {
                        if (queued.Add(predecessor))
                        {
                            candidates.Push(predecessor);
                        }
                    }
                    else
                    {
                        int bucketIndex = GetRank(rankMap, successors[predecessorRank]) - GetRank(rankMap, predecessors[predecessorRank]);
                        if (buckets[bucketIndex] == null)
                        {
                            buckets[bucketIndex] = new YList();
                        }
                        buckets[bucketIndex].Push(predecessor);
                    }
                }

                // Same re-enqueueing rule as above, applied to the successor.
                if (degrees[successorRank] == 2 && predecessors[successorRank] != null && successors[successorRank] != null)
                {
                    if (successor == predecessors[GetRank(rankMap, successors[successorRank])])
                    {
                        if (queued.Add(successor))
                        {
                            candidates.Push(successor);
                        }
                    }
                    else
                    {
                        int bucketIndex = GetRank(rankMap, successors[successorRank]) - GetRank(rankMap, predecessors[successorRank]);
                        if (buckets[bucketIndex] == null)
                        {
                            buckets[bucketIndex] = new YList();
                        }
                        buckets[bucketIndex].Push(successor);
                    }
                }
            }

            // In the example, remaining is 2 and c, the last rank, has a as its recorded
            // predecessor, which is the source, so the graph passes.
            return IsReducedToSingleEdge(remaining, source, predecessors);
        }

        /// <summary>
        /// Fills the rank-indexed arrays from a worklist started at the source. The first node to
        /// reach a successor becomes that successor's predecessor and adds it to the worklist, so
        /// each node is added at most once. Returns false on a conflict.
        /// </summary>
        private static bool BuildNeighborArrays(
            zaldaNia.Algorithms.Node source,
            zaldaNia.Algorithms.Node[] predecessors,
            zaldaNia.Algorithms.Node[] successors,
            int[] degrees,
            INodeMap rankMap)
        {
            YList queue = new YList();
            queue.Add(source);
            while (!queue.IsEmpty())
            {
                zaldaNia.Algorithms.Node node = (zaldaNia.Algorithms.Node) queue.Pop();
                int nodeRank = GetRank(rankMap, node);
                // Degrees are copied from the graph here, and then only the contraction loop
                // changes them.
                degrees[nodeRank] = node.Degree;
                // Out-edges are sorted by target rank, so the first successor recorded for a node
                // follows the comparer's rank order.
                node.SortOutEdges(new TargetRankComparer(rankMap));
                for (INodeCursor nc = node.GetSuccessorCursor(); nc.Ok; nc.Next())
                {
                    zaldaNia.Algorithms.Node successor = nc.Node;
                    int successorRank = GetRank(rankMap, successor);
                    degrees[successorRank] = successor.Degree;
                    if (predecessors[successorRank] == null)
                    {
                        predecessors[successorRank] = node;
                        queue.Add(successor);
                        if (successors[nodeRank] == null)
                        {
                            successors[nodeRank] = successor;
                        }
                    }
                    else
                    {
                        // When a successor already has a predecessor, the node's recorded
                        // successor must still have this node as its predecessor; otherwise the
                        // arrays would be inconsistent, and recognition fails.
                        if (successors[nodeRank] != null && node != predecessors[GetRank(rankMap, successors[nodeRank])])
                        {
                            return false;
                        }
                        successors[nodeRank] = successor;
                    }
                }
            }
            return true;
        }

        private static int GetRank(INodeMap rankMap, zaldaNia.Algorithms.Node node)
        {
            return rankMap.GetInt(node);
        }

        /// <summary>
        /// Returns the only node with in-degree zero. It returns null when there is no such node,
        /// and stops early with null as soon as a second one is found.
        /// </summary>
        public static zaldaNia.Algorithms.Node GetPreviousNode(zaldaNia.Algorithms.Graph g)
        {
            zaldaNia.Algorithms.Node previousNode = null;
            for (INodeCursor nc = g.GetNodeCursor(); nc.Ok; nc.Next())
            {
                zaldaNia.Algorithms.Node fNode = nc.Node;
                if (fNode.InDegree != 0)
                {
                    continue;
                }
                if (previousNode == null)
                {
                    previousNode = fNode;
                }
                else
                {
                    previousNode = null;
                    break;
                }
            }
            return previousNode;
        }

        private static bool IsReducedToSingleEdge(int remaining, zaldaNia.Algorithms.Node source, zaldaNia.Algorithms.Node[] predecessors)
        {
            // The last array slot belongs to the highest-ranked node; success needs exactly two
            // counted nodes left and that node's recorded predecessor to equal the source.
            return remaining == 2 && predecessors[predecessors.Length - 1].Equals(source);
        }

        /// <summary>
        /// Records one contraction in the reduced graph as a Series node over the (predecessor,
        /// node) and (node, successor) parts, reusing cached nodes for those pairs. For a parallel
        /// step, it also merges that Series node with whatever already stands for the
        /// predecessor–successor pair.
        /// </summary>
        private static void Reduce(
            zaldaNia.Algorithms.Graph reducedGraph,
            zaldaNia.Algorithms.Node node,
            zaldaNia.Algorithms.Node predecessor,
            zaldaNia.Algorithms.Node successor,
            bool parallel,
            IDictionary<object, object> cleanupDataMap)
        {
            IDataMap decompositionNodes = (IDataMap) reducedGraph.GetDataProvider(DecompositionNodesDpKey);
            YPair pair = new YPair(predecessor, successor);

            zaldaNia.Algorithms.Node existing;
            // The pair's earlier representative is looked up before the new Series node overwrites
            // its cache entry; a direct edge in g produces a fresh Edge node instead.
            if (cleanupDataMap.ContainsKey(pair))
            {
                existing = (zaldaNia.Algorithms.Node) cleanupDataMap[pair];
            }
            else if (predecessor.GetEdgeTo(successor) != null)
            {
                existing = reducedGraph.CreateNode();
                decompositionNodes.Set(existing, new DecompositionNode(TypeEdge, predecessor, successor));
            }
            else
            {
                existing = null;
            }

            zaldaNia.Algorithms.Node series = reducedGraph.CreateNode();
            decompositionNodes.Set(series, new DecompositionNode(TypeSeries, predecessor, successor));
            cleanupDataMap[pair] = series;

            // Each part reuses the subtree cached for its pair, so earlier contractions nest under
            // this one; parts with no cache entry become new Edge leaves.
            YPair firstPair = new YPair(predecessor, node);
            zaldaNia.Algorithms.Node first;
            if (cleanupDataMap.ContainsKey(firstPair))
            {
                first = (zaldaNia.Algorithms.Node) cleanupDataMap[firstPair];
            }
            else
            {
                first = reducedGraph.CreateNode();
                decompositionNodes.Set(first, new DecompositionNode(TypeEdge, predecessor, node));
            }

            YPair secondPair = new YPair(node, successor);
            zaldaNia.Algorithms.Node second;
            if (cleanupDataMap.ContainsKey(secondPair))
            {
                second = (zaldaNia.Algorithms.Node) cleanupDataMap[secondPair];
            }
            else
            {
                second = reducedGraph.CreateNode();
                decompositionNodes.Set(second, new DecompositionNode(TypeEdge, node, successor));
            }

            reducedGraph.CreateEdge(series, first);
            reducedGraph.CreateEdge(series, second);
            // A series step ends here, with the new Series node cached as the pair's
            // representative.
            if (!parallel)
            {
                return;
            }

            // If the pair is already a Parallel node, the new branch is added under it and it
            // stays cached, so repeated merges build one flat Parallel node. Example: merging b
            // between a and c with edge a→c gives Parallel(a,c) over Series(a,c) and Edge(a,c).
            if (((DecompositionNode) decompositionNodes.Get(existing)).GetDecompositionType() == TypeParallel)
            {
                cleanupDataMap[pair] = existing;
                reducedGraph.CreateEdge(existing, series);
                return;
            }

            zaldaNia.Algorithms.Node parallelNode = reducedGraph.CreateNode();
            decompositionNodes.Set(parallelNode, new DecompositionNode(TypeParallel, predecessor, successor));
            cleanupDataMap[pair] = parallelNode;
            reducedGraph.CreateEdge(parallelNode, series);
            reducedGraph.CreateEdge(parallelNode, existing);
        }

        /// <summary>
        /// Orders out-edges by the rank of their targets, using Comparers.Compare on the two ranks
        /// read from the rank map.
        /// </summary>
        private sealed class TargetRankComparer : IComparer<object>
        {
            private readonly INodeMap rankMap;

            public TargetRankComparer(INodeMap rankMap)
            {
                this.rankMap = rankMap;
            }

            public int Compare(object x, object y)
            {
                zaldaNia.Algorithms.Node firstTarget = ((zaldaNia.Algorithms.Edge) x).Target;
                zaldaNia.Algorithms.Node secondTarget = ((zaldaNia.Algorithms.Edge) y).Target;
                return Comparers.Compare(rankMap.GetInt(firstTarget), rankMap.GetInt(secondTarget));
            }
        }

        /// <summary>
        /// Dictionary key for an ordered node pair, so (a,b) and (b,a) are different keys. Equality
        /// and hashing both rely on the nodes' own Equals and GetHashCode and accept null members.
        /// </summary>
        private class YPair
        {
            private readonly zaldaNia.Algorithms.Node first;
            private readonly zaldaNia.Algorithms.Node second;

            public YPair(zaldaNia.Algorithms.Node first, zaldaNia.Algorithms.Node second)
            {
                this.first = first;
                this.second = second;
            }

            public override bool Equals(object obj)
            {
                if (this == obj)
                {
                    return true;
                }
                if (obj == null || GetType() != obj.GetType())
                {
                    return false;
                }
                YPair pair = (YPair) obj;
                // A null first member matches only another null first member; otherwise the nodes'
                // Equals decides.
                if (first != null ? !first.Equals(pair.first) : pair.first != null)
                {
                    return false;
                }
                return second != null ? second.Equals(pair.second) : pair.second == null;
            }

            public override int GetHashCode()
            {
                int num = first == null ? 0 : first.GetHashCode();
                // The usual 31-multiplier combination makes the hash depend on the order of the
                // two members, matching Equals.
                return 31 * num + (second == null ? 0 : second.GetHashCode());
            }
        }
    }
}
