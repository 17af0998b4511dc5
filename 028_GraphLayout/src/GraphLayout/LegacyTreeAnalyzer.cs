namespace GraphLayout
{
    using System;
    using System.Collections.Generic;
    using GraphCore;
    using zaldaNia.Utils;
    using INode = zaldaNia.Graph.INode;
    
    /// <summary>
    /// Provides methods for analyzing a given <see cref="IGraph">graph</see> that is assumed to represent a tree structure.
    /// </summary>
    [Obsolete("It is recommended to use the TreeAnalysis class which offers more features instead.")]
    public sealed class LegacyTreeAnalyzer
    {
        [NotNull]
        private readonly IGraph _graph;

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyTreeAnalyzer"/> class.
        /// </summary>
        /// <param name="graph">The graph to be analyzed.</param>
        /// <exception cref="System.ArgumentNullException"><c>graph</c> is <c>null</c>.</exception>
        public LegacyTreeAnalyzer([NotNull] IGraph graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            _graph = graph;
        }

        /// <summary>
        /// Determines the lowest common ancestor of a set of nodes inside the tree represented by the underlying graph or any subtree.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        /// <returns>The node that is the lowest common ancestor of the nodes in the underlying tree.</returns>
        /// <exception cref="ArgumentNullException"><c>nodes</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Any of the nodes in <c>nodes</c> is <c>null</c> or not in the underlying graph.</exception>
        /// <exception cref="InvalidOperationException">The underlying graph is not a tree.</exception>
        [Nullable]
        public INode LowestCommonAncestor([NotNull] params INode[] nodes)
        {
            return LowestCommonAncestor((IEnumerable<INode>)nodes);
        }

        /// <summary>
        /// Determines the lowest common ancestor of a set of nodes inside the tree represented by the underlying graph or any subtree.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        /// <returns>The node that is the lowest common ancestor of the nodes in the underlying tree.</returns>
        /// <exception cref="ArgumentNullException"><c>nodes</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Any of the nodes in <c>nodes</c> is <c>null</c> or not in the underlying graph.</exception>
        /// <exception cref="InvalidOperationException">The underlying graph is not a tree.</exception>
        [Nullable]
        public INode LowestCommonAncestor([NotNull] IEnumerable<INode> nodes)
        {
            if (nodes == null)
                throw new ArgumentNullException("nodes");
            INode lca = null;
            var nodeOrders = new NodeDictionary<INode, int>();
            var visitedNodes = new HashSet<INode>();
            foreach (var node in nodes)
            {
                if (node == null)
                    throw new ArgumentException("Nodes contain a null value", "nodes");
                if (!_graph.Contains(node))
                    throw new ArgumentException("Nodes contain a node not in the graph", "nodes");

                // A repeated current ancestor cannot change the result.
                if (lca == node)
                    continue;

                INode traveling;
                // The first node's path to the root is numbered 1, 2, 3 and so on upward, so a
                // higher number means closer to the root. Revisiting a node on that path means
                // there is a cycle.
                if (lca == null)
                {
                    //Traverse path to root to compute order of its nodes
                    var order = 1;
                    traveling = node;
                    while (traveling != null)
                    {
                        if (!visitedNodes.Add(traveling))
                            throw new InvalidOperationException("Graph is not a tree");
                        nodeOrders[traveling] = order++;
                        traveling = GetParent(traveling);
                    }
                    lca = node;
                    // The set is cleared because it is reused as a cycle guard for each later
                    // node's climb.
                    visitedNodes.Clear();
                }

                //Walk up until a node on the path of the first node is reached
                traveling = node;
                // Nodes off the recorded path read as 0 from the dictionary, so each later node
                // climbs until it meets the path. Climbed nodes are marked 1 so they are not
                // walked again.
                while (nodeOrders[traveling] == 0)
                {
                    visitedNodes.Add(traveling);
                    nodeOrders[traveling] = 1;
                    traveling = GetParent(traveling);
                    if (traveling == null)
                        throw new InvalidOperationException("Graph is not a tree");
                }
                if (!visitedNodes.Add(traveling))
                    throw new InvalidOperationException("Graph is not a tree");
                visitedNodes.Clear();

                //A node higher up on that path becomes the new lowest common ancestor
                if (nodeOrders[traveling] > nodeOrders[lca])
                    lca = traveling;
            }
            return lca;
        }

        /// <summary>
        /// Retrieves the root node of the represented tree.
        /// </summary>
        /// <returns>The root node of the tree or <c>null</c> if the graph is empty.</returns>
        /// <exception cref="InvalidOperationException">The graph is not a tree.</exception>
        /// <remarks>The root node has no ingoing edges.</remarks>
        [Nullable]
        public INode GetRoot()
        {
            return GetRootNode(null);
        }
        
        private INode GetRootNode(ICollection<INode> leaves = null)
        {
            // Every query that derives a root checks first that the whole graph is a tree, which
            // makes GetRoot and GetRoots cost a full check each call.
            if (!GraphExtensions.CreateWrapper(_graph).IsTree(true))
                throw new InvalidOperationException("Graph is not a tree");
            var nodes = _graph.GetNodes();
            if (nodes.Count == 0)
                return null;
            INode result = null;
            foreach (var node in nodes)
            {
                // If several nodes have in-degree 0, the last one enumerated is returned.
                if (EdgeEndpoints.InDegree(_graph, node) == 0)
                    result = node;
                if (EdgeEndpoints.OutDegree(_graph, node) == 0 && leaves != null)
                    leaves.Add(node);
            }
            return result;
        }

        /// <summary>
        /// Retrieves the parent of a node inside the represented tree.
        /// </summary>
        /// <param name="node">The node to retrieve its parent.</param>
        /// <returns>The parent of <c>node</c> or <c>null</c> if the node has no ingoing edges.</returns>
        /// <exception cref="ArgumentNullException"><c>node</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">The node is not contained in the graph.</exception>
        /// <exception cref="InvalidOperationException">The graph is not a tree.</exception>
        [Nullable]
        public INode GetParent([NotNull]INode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (!_graph.Contains(node))
                throw new ArgumentException("Node is not contained in the graph", "node");
            var inDegree = EdgeEndpoints.InDegree(_graph, node);
            if (inDegree == 0)
                return null;
            // More than one incoming edge means the node has several parents, so the graph is not
            // a tree.
            if (inDegree != 1)
                throw new InvalidOperationException("Graph is not a tree.");
            var parent = EdgeEndpoints.GetSourceIndex(SequenceHelper.First<IEdge>(EdgeEndpoints.InEdgesAt(_graph, node)));
            // A self-loop or a missing source is also treated as not being a tree.
            if (parent == node || parent == null)
                throw new InvalidOperationException("Graph is not a tree.");
            return parent;
        }

        /// <summary>
        /// Retrieves the direct child nodes of a node inside the represented tree.
        /// </summary>
        /// <param name="node">The node whose child nodes to return.</param>
        /// <returns>An enumerable collection of child nodes.</returns>
        /// <exception cref="ArgumentNullException"><c>node</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">The node is not contained in the graph.</exception>
        [NotNull]
        public IListEnumerable<INode> GetChildren([NotNull]INode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (!_graph.Contains(node))
            {
                throw new ArgumentException("Node is not contained in the graph", "node");
            }
            // A reachability search limited to depth 1 along outgoing edges returns the direct
            // successors. Whether the start node itself is included depends on that algorithm.
            return new ReachabilityAlgorithm
            {
                Direction = EdgeDirection.Outgoing,
                MaximumDepth = 1,
                StartNodes = { Item = node }
            }.Find(_graph).Nodes;
        }

        /// <summary>
        /// Retrieves all nodes of the represented tree that have no outgoing edges.
        /// </summary>
        /// <returns>An enumerable collection of nodes.</returns>
        /// <exception cref="InvalidOperationException">The graph is not a tree.</exception>
        [NotNull]
        public IListEnumerable<INode> GetRoots()
        {
            var nodes = new List<INode>();
            // The root is discarded; only the out-degree-0 nodes gathered during the scan are
            // returned, so this yields leaves despite its name.
            GetRootNode(nodes);
            return new BendList<INode>(nodes);
        }
        
        /// <summary>
        /// Retrieves all nodes in the subtree rooted at the given node.
        /// </summary>
        /// <param name="subtreeRoot">The node to retrieve all nodes that are reachable from it.</param>
        /// <returns>An enumerable collection of the node and all nodes reachable from it.</returns>
        /// <exception cref="ArgumentNullException"><c>subtreeRoot</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><c>subtreeRoot</c> is not contained in the graph.</exception>
        /// <exception cref="InvalidOperationException">The graph is not a tree.</exception>
        [NotNull]
        public IListEnumerable<INode> GetSubtreeNodes([NotNull]INode subtreeRoot)
        {
            if (subtreeRoot == null)
                throw new ArgumentNullException("subtreeRoot");
            if (!_graph.Contains(subtreeRoot))
                throw new ArgumentException("Node is not contained in the graph", "subtreeRoot");
            var nodesInSubtree = new HashSet<INode>();
            var queue = new WorkQueue<INode>();
            queue.Add(subtreeRoot);
            while (queue.Count > 0)
            {
                var node = queue.GetItem();
                queue.RemoveAt(0);
                // Reaching a node twice from the start means it has two paths into it, which is
                // reported as not a tree.
                if (!nodesInSubtree.Add(node))
                    throw new InvalidOperationException("Graph is not a tree.");

                foreach (var outEdge in EdgeEndpoints.OutEdgesAt(_graph, node))
                {
                    queue.Add(EdgeEndpoints.GetTargetIndex(outEdge));
                }
            }
            return new BendList<INode>(nodesInSubtree);
        }
        
        /// <summary>
        /// Retrieves the depth of the specified node inside the represented tree.
        /// </summary>
        /// <param name="node">The node whose depth should be computed.</param>
        /// <returns>The number of ancestors of the node.</returns>
        /// <exception cref="ArgumentNullException"><c>node</c> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><c>node</c> is not contained in the graph.</exception>
        /// <exception cref="InvalidOperationException">The graph is not a tree.</exception>
        public int GetDepth([NotNull]INode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (!_graph.Contains(node))
                throw new ArgumentException("Node is not contained in the graph", "node");
            try
            {
                var nodesVisited = new HashSet<INode>();
                var level = 0;
                var traveling = node;
                while (true)
                {
                    var n = GetParent(traveling);
                    if (n == null)
                        break;
                    // Each climbed node is recorded so that a cycle throws instead of looping
                    // forever.
                    if (!nodesVisited.Add(traveling))
                        throw new InvalidOperationException("Graph is not a tree.");

                    level++;
                    traveling = n;
                }
                return level;
            }
            catch (Exception ex)
            {
                // Errors from GetParent, including argument errors, are rethrown as
                // InvalidOperationException with the original kept as the inner exception.
                throw new InvalidOperationException(ex.Message, ex);
            }
        }
    }
}
