namespace GraphLayout
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using AlgorithmCore;
    using GraphCore;
    using INode = zaldaNia.Graph.INode;
    
    /// <summary>
    /// Provides methods for analyzing a given graph that is assumed to represent a tree structure.
    /// </summary>
    public sealed class TreeAnalyzer
    {
        private ItemSelector<INode> _rootSelector;
        private ItemFilter<INode> _nodeProvider;
        private ItemFilter<IEdge> _edgeProvider;

        /// <summary>
        /// Analyzes the provided graph.
        /// </summary>
        /// <param name="graph">The graph to be analyzed.</param>
        /// <returns>The result of the analysis.</returns>
        /// <exception cref="InvalidOperationException">If the graph could not be analyzed due to any unexpected structural properties.</exception>
        [List]
        public TreeAnalysisResult Analyze([List]IGraph graph)
        {
            // Filters and the root are resolved on the calling thread, so later changes to the
            // providers or selector do not affect an analysis that is already running.
            var context = new AnalysisContext();
            ApplyIgnoredElements(graph, context);
            return ComputeAnalysisResult(graph, context);
        }

        /// <summary>
        /// Analyzes the provided graph as an asynchronous operation.
        /// </summary>
        /// <param name="graph">The graph to be analyzed.</param>
        /// <returns>A task that yields the result of the analysis.</returns>
        /// <exception cref="InvalidOperationException">If the graph could not be analyzed due to any unexpected structural properties.</exception>
        [List]
        public Task<TreeAnalysisResult> AnalyzeAsync([List]IGraph graph)
        {
            // The context is filled before the background task starts, so the task only reads the
            // graph and this snapshot, never the analyzer's provider fields.
            var context = new AnalysisContext();
            ApplyIgnoredElements(graph, context);
            return TaskRunner<TreeAnalysisResult>.Run(() => ComputeAnalysisResult(graph, context));
        }
        
        private TreeAnalysisResult ComputeAnalysisResult(IGraph graph, AnalysisContext context)
        {
            try
            {
                // An empty graph gives a result with no subtree view, and every query on that
                // result takes its IsEmpty path instead of touching the view.
                if (graph.GetNodes().Count == 0)
                {
                    var emptyResult = new TreeAnalysisResult(null, null);
                    emptyResult.SetTrivial(true);
                    emptyResult.Edges = ListWrapper<IEdge>.Empty;
                    emptyResult.Root = null;
                    return emptyResult;
                }

                // Filtering is applied only when the context asks for it, so a null collection
                // here means that kind of element is not restricted.
                var tree = new SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
                // The tree check runs on the filtered subgraph, so a graph that is a tree only
                // after elements are left out still passes.
                if (!StructureChecks.IsTree(tree.Subgraph))
                {
                    throw new InvalidGraphException("Analyzed graph is not a tree!");
                }

                NodeRef treeRoot;
                EdgeCollection reorientedEdges = null;
                // A selected root always leads to directing the tree from that node, even when its
                // edges already point away from it.
                if (context.SelectedRoot != null)
                {
                    treeRoot = tree.ToSubNode(context.SelectedRoot);
                    reorientedEdges = StructureChecks.DirectTree(tree.Subgraph, treeRoot);
                }
                else
                {
                    // Exactly one node without incoming edges means the edges already run from
                    // root to leaves, so no reorientation is requested.
                    var roots = tree.Subgraph.GetNodes().Where(v => v.InDegree() == 0).ToList();
                    if (roots.Count == 1)
                    {
                        treeRoot = roots.FirstOrDefault();
                    }
                    else
                    {
                        // With zero or several in-degree-0 nodes, the root is found structurally
                        // and the edges are directed from it; the reported edges are what make the
                        // result non-trivial.
                        treeRoot = StructureChecks.FindRoot(tree.Subgraph, null);
                        reorientedEdges = StructureChecks.DirectTree(tree.Subgraph, treeRoot);
                    }
                }

                // Trivial means no edges were reported: either no direction pass ran or it
                // returned an empty set.
                bool isTrivial = reorientedEdges == null || reorientedEdges.IsEmpty();
                
                var depths = new NodeDictionary<INode, int>();
                var depthMap = tree.AsNodeDataMap<int>(depths);
                // Depth values are reset before layering so every node of the subgraph starts from
                // the same value. Depths are taken from the root, for example root 0, its children
                // 1 and grandchildren 2.
                StructureChecks.ResetValues(tree.Subgraph, depthMap);
                LayerBuilder.AssignLayers(tree.Subgraph, new NodeGroup(treeRoot), depthMap);
                
                // Depths are stored under original nodes through the data map, while the view
                // still holds the directed subgraph that parents, children and leaves are read
                // from.
                var result = new TreeAnalysisResult(tree, depths) { Root = tree.ToOriginalNode(treeRoot) };
                result.SetTrivial(isTrivial);
                result.Edges = reorientedEdges != null
                    ? ListWrapper<IEdge>.FromEnumerable(reorientedEdges.GetEdges().Select(edge => tree.ToOriginalEdge(edge)))
                    : ListWrapper<IEdge>.Empty;
                return result;
            }
            catch (Exception ex)
            {
                // Every failure, including the not-a-tree case, is rethrown as
                // InvalidOperationException, which is the only exception the documentation
                // promises; the message and inner exception are kept.
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        private void ApplyIgnoredElements(IGraph graph, AnalysisContext context)
        {
            // The selector only sees the nodes that survived filtering, so a node that was
            // filtered out cannot become the root.
            context.Initialize(graph, _nodeProvider, _edgeProvider);
            INode selectedRoot;
            if (_rootSelector == null)
            {
                selectedRoot = null;
            }
            else
            {
                selectedRoot = _rootSelector.SelectFrom(context.Nodes);
            }
            context.SelectedRoot = selectedRoot;
        }

        /// <summary>
        /// Gets or sets the selector that determines the root node of the analyzed tree.
        /// </summary>
        /// <value>The root selector.</value>
        /// <exception cref="ArgumentNullException">If the value to set is <c>null</c>.</exception>
        [List]
        public ItemSelector<INode> RootSelector
        {
            // The getter creates a default selector on first read. From then on Analyze passes it
            // to root selection instead of leaving the root to the structure.
            get => _rootSelector ?? (_rootSelector = new ItemSelector<INode>());
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _rootSelector = value;
            }
        }

        /// <summary>
        /// Gets or sets the filter that determines the nodes taken into account by the analysis.
        /// </summary>
        /// <value>A filter of nodes.</value>
        [List]
        public ItemFilter<INode> NodeProvider {
            // Reading the property also creates a default filter. Setting null is allowed and
            // resets the filter to absent until the next read.
            get => _nodeProvider ?? (_nodeProvider = new ItemFilter<INode>());
            set => _nodeProvider = value;
        }

        /// <summary>
        /// Gets or sets the filter that determines the edges taken into account by the analysis.
        /// </summary>
        /// <value>A filter of edges.</value>
        [List]
        public ItemFilter<IEdge> EdgeProvider {
            get => _edgeProvider ?? (_edgeProvider = new ItemFilter<IEdge>());
            set => _edgeProvider = value;
        }

        private sealed class AnalysisContext : ElementSelection
        {
            public INode SelectedRoot;
        }
        
        /// <summary>
        /// Represents the result of the analysis performed by <see cref="TreeAnalyzer"/>.
        /// </summary>
        public sealed class TreeAnalysisResult
        {
            /// <summary>
            /// Both fields are null for an empty graph, and IsEmpty relies on the view being null.
            /// </summary>
            private readonly SubgraphView _tree;
            private readonly NodeDictionary<INode, int> _depths;
            
            /// <summary>
            /// The leaf list is built lazily on first access and then cached, so later reads return
            /// the same wrapper.
            /// </summary>
            private ListWrapper<INode> _leafNodes;
            private bool _isTrivial;
            
            internal TreeAnalysisResult(SubgraphView tree = null, NodeDictionary<INode, int> depths = null)
            {
                _tree = tree;
                _depths = depths;
            }

            /// <summary>
            /// Gets the root node of the analyzed tree.
            /// </summary>
            /// <value>The root node or <c>null</c> if the analyzed graph is empty.</value>
            [CanBeNull]
            public INode Root { get; internal set; }

            /// <summary>
            /// Gets a value indicating whether the analyzed tree needed no reorientation of edges.
            /// </summary>
            /// <returns><c>true</c> if no edges were reported while directing the tree from its root; otherwise, <c>false</c>.</returns>
            public bool IsTrivial()
            {
                return _isTrivial;
            }

            internal void SetTrivial(bool value)
            {
                _isTrivial = value;
            }

            /// <summary>
            /// Gets the edges reported while directing the analyzed tree from its root.
            /// </summary>
            /// <value>A collection of edges.</value>
            [List]
            public ListWrapper<IEdge> Edges { get; internal set; }

            /// <summary>
            /// Gets the leaf nodes of the analyzed tree.
            /// </summary>
            /// <value>A collection of nodes without child nodes.</value>
            [List]
            public ListWrapper<INode> Nodes =>
                !IsEmpty()
                    ? _leafNodes ?? (_leafNodes = ListWrapper<INode>.FromEnumerable(_tree.Subgraph.GetNodes().Where(node => node.OutDegree() == 0).Select(_tree.ToOriginalNode)))
                    : ListWrapper<INode>.Empty;

            /// <summary>
            /// Retrieves the parent of a node depending on <see cref="Root"/>.
            /// </summary>
            /// <param name="node">The node to retrieve its parent.</param>
            /// <returns>The parent of <c>node</c> or <c>null</c> if <c>node</c> is the root.</returns>
            /// <exception cref="ArgumentNullException">If the argument is <c>null</c>.</exception>
            /// <exception cref="ArgumentException">If the argument is not a node of the analyzed graph.</exception>
            public INode GetParent([List]INode node)
            {
                if (!IsEmpty())
                {
                    ValidateNode(node);
                    
                    // The root has no incoming edge in the directed subgraph, so it must be
                    // handled before FirstInEdge is used.
                    if (node == Root)
                    {
                        return null;
                    }
                    // After directing, every node except the root has exactly one incoming edge,
                    // and its source is the parent.
                    var result = _tree.ToOriginalNode(_tree.ToSubNode(node).FirstInEdge().Source());
                    return result;
                }
                return null;
            }

            /// <summary>
            /// Retrieves the depth of the node inside the represented tree from selected root.
            /// </summary>
            /// <param name="node">The node whose depth in the analyzed tree should be returned.</param>
            /// <returns>An integer representing the depth of a node inside a tree from selected root.</returns>
            /// <exception cref="ArgumentNullException">If the argument is <c>null</c>.</exception>
            /// <exception cref="ArgumentException">If the argument is not a node of the analyzed graph.</exception>
            public int GetDepth([List]INode node)
            {
                // For an empty result any node, even null, gets depth 0, because validation is
                // skipped.
                if (IsEmpty())
                {
                    return 0;
                }

                ValidateNode(node);
                return _depths[node];
            }

            /// <summary>
            /// Retrieves the child nodes of an underlying node inside the represented tree from selected root.
            /// </summary>
            /// <param name="node">The node whose child nodes to return.</param>
            /// <returns>A collection of child nodes.</returns>
            /// <exception cref="ArgumentNullException">If the argument is <c>null</c>.</exception>
            /// <exception cref="ArgumentException">If the argument is not a node of the analyzed graph.</exception>
            [List]
            public ListWrapper<INode> GetChildren([List]INode node)
            {
                if (IsEmpty())
                {
                    return ListWrapper<INode>.Empty;
                }

                ValidateNode(node);

                return ListWrapper<INode>.FromEnumerable(_tree.ToSubNode(node).Successors().Select(_tree.ToOriginalNode));
            }
            
            /// <summary>
            /// Retrieves the subtree rooted at the given node.
            /// </summary>
            /// <param name="root">The root node of the subtree to return.</param>
            /// <returns>A <see cref="SubtreeResult"/> containing the root node of the subtree, the collected nodes and their outgoing edges.</returns>
            /// <exception cref="ArgumentNullException">If <c>root</c> is null.</exception>
            /// <exception cref="ArgumentException">If <c>root</c> is not contained in the analyzed graph.</exception>
            [List]
            public SubtreeResult GetSubtree([List]INode root)
            {
                return CollectSubtree(root, false);
            }

            /// <summary>
            /// Retrieves the subtree rooted at the given node, starting the collection with the node itself.
            /// </summary>
            /// <param name="subtreeRoot">The root node of the subtree to return.</param>
            /// <returns>A <see cref="SubtreeResult"/> containing the root node of the subtree, the collected nodes and their outgoing edges.</returns>
            /// <exception cref="ArgumentNullException">If <c>subtreeRoot</c> is null.</exception>
            /// <exception cref="ArgumentException">If <c>subtreeRoot</c> is not contained in the analyzed graph.</exception>
            [List]
            public SubtreeResult GetSubtreeFrom([List]INode subtreeRoot)
            {
                return CollectSubtree(subtreeRoot, true);
            }

            private SubtreeResult CollectSubtree(INode subtreeRoot, bool includeRoot)
            {
                // For an empty result the given root is echoed back without validation, with empty
                // node and edge lists.
                if (IsEmpty())
                {
                    return new SubtreeResult(subtreeRoot, ListWrapper<INode>.Empty, ListWrapper<IEdge>.Empty);
                }

                ValidateNode(subtreeRoot, "subtreeRoot");
                var subtreeNode = _tree.ToSubNode(subtreeRoot);
                // When includeRoot is false the group starts empty, so whether the root itself
                // appears depends on what CollectSubtree adds.
                var group = includeRoot ? new NodeGroup(subtreeNode) : new NodeGroup();
                StructureChecks.CollectSubtree(subtreeNode, group);

                var nodesInSubtree = new List<INode>();
                var edgesInSubtree = new List<IEdge>();
                foreach (var node in group)
                {
                    nodesInSubtree.Add(_tree.ToOriginalNode(node));
                    // Only outgoing edges of collected nodes are taken, so the edge entering the
                    // subtree root from its parent is not included.
                    edgesInSubtree.AddRange(node.OutEdges().Select(_tree.ToOriginalEdge));
                }
                return new SubtreeResult(subtreeRoot, ListWrapper<INode>.FromList(nodesInSubtree), ListWrapper<IEdge>.FromList(edgesInSubtree));
            }

            /// <summary>
            /// Determines the lowest common ancestor of a set of nodes inside the represented tree.
            /// </summary>
            /// <param name="nodes">The nodes.</param>
            /// <returns>The node that is the lowest common ancestor of the nodes in this tree.</returns>
            /// <exception cref="ArgumentNullException"><c>nodes</c> or any of its items is <c>null</c>.</exception>
            /// <exception cref="ArgumentException">Any of the nodes is not a node of the analyzed graph.</exception>
            [CanBeNull]
            public INode GetLowestCommonAncestor([List] params INode[] nodes)
            {
                return GetLowestCommonAncestor((IEnumerable<INode>)nodes);
            }

            /// <summary>
            /// Determines the lowest common ancestor of a set of nodes inside the represented tree.
            /// </summary>
            /// <param name="nodes">The nodes.</param>
            /// <returns>The node that is the lowest common ancestor of the nodes in this tree.</returns>
            /// <exception cref="ArgumentNullException"><c>nodes</c> or any of its items is <c>null</c>.</exception>
            /// <exception cref="ArgumentException">Any of the nodes is not a node of the analyzed graph.</exception>
            [CanBeNull]
            public INode GetLowestCommonAncestor([List] IEnumerable<INode> nodes)
            {
                if (IsEmpty())
                {
                    return null;
                }

                if (nodes == null)
                {
                    throw new ArgumentNullException("nodes");
                }

                // The queue also serves as the work list: pairs are replaced by their ancestor
                // until one node is left. Duplicates are kept, and equal nodes resolve at once.
                var queue = new WorkQueue<INode>(nodes);
                if (queue.Count == 0)
                {
                    return null;
                }

                foreach (var node in queue)
                {
                    ValidateNode(node, "nodes");
                }

                // A single node is its own lowest common ancestor.
                if (queue.Count == 1)
                {
                    return queue.Dequeue();
                }

                // The visited set is shared across all pair merges, so a walk that hits a node
                // climbed in an earlier merge stops there.
                var visitedNodes = new HashSet<NodeRef>();
                while (queue.Count > 1)
                {
                    var ancestor = FindCommonAncestor(queue.Dequeue(), queue.Dequeue(), visitedNodes);
                    // Once the root is reached no deeper ancestor is possible, so the remaining
                    // nodes need not be processed.
                    if (ancestor == Root)
                    {
                        return Root;
                    }
                    queue.Enqueue(ancestor);
                }
                return queue.Dequeue();
            }
            
            private void ValidateNode(INode node, string paramName = null)
            {
                if (node == null)
                {
                    throw new ArgumentNullException(paramName ?? "node");
                }

                // A node outside the filtered subgraph maps to null and is rejected here, even if
                // it belongs to the original graph.
                if (_tree.ToSubNode(node) == null)
                {
                    throw new ArgumentException("Node was not contained in the analyzed graph", paramName ?? "node");
                }
            }

            private bool IsEmpty() => _tree == null;

            private INode FindCommonAncestor(INode node1, INode node2, HashSet<NodeRef> visitedNodes)
            {
                if (node1 == node2)
                {
                    return node1;
                }
                // The root is an ancestor of every node, so pairing anything with it yields the
                // root.
                if (node1 == Root || node2 == Root)
                {
                    return Root;
                }

                var first = new NodeDepth(_tree.ToSubNode(node1), GetDepth(node1));
                var second = new NodeDepth(_tree.ToSubNode(node2), GetDepth(node2));

                // Only the deeper node climbs, so both nodes reach equal depth before they can
                // meet. For example, with depths 3 and 1, the deeper node climbs twice.
                var deeper = first.depth < second.depth ? second : first;
                var shallower = first.depth < second.depth ? first : second;

                while (true)
                {
                    // A node already visited by an earlier climb lies above a previous merge, and
                    // the shallower side is returned in that case.
                    if (visitedNodes.Contains(deeper.node))
                    {
                        return _tree.ToOriginalNode(shallower.node);
                    }
                    if (deeper.node == shallower.node)
                    {
                        return _tree.ToOriginalNode(shallower.node);
                    }
                    if (deeper.node.InDegree() == 0)
                    {
                        return Root;
                    }
                    // Roles swap when the climbing node has passed above the other, so the lower
                    // node always moves next.
                    if (deeper.depth < shallower.depth)
                    {
                        var temp = shallower;
                        shallower = deeper;
                        deeper = temp;
                        continue;
                    }
                    visitedNodes.Add(deeper.node);
                    deeper.MoveToParent();
                }
            }

            private sealed class NodeDepth
            {
                internal NodeRef node;
                internal int depth;

                internal NodeDepth(NodeRef node, int depth)
                {
                    this.node = node;
                    this.depth = depth;
                }

                /// <summary>
                /// Depth is kept equal to the distance from the root by decreasing it on each step
                /// to the source of the single incoming edge.
                /// </summary>
                internal void MoveToParent()
                {
                    depth--;
                    node = node.FirstInEdge().Source();
                }
            }
        }
    }

    /// <summary>
    /// Represents a subtree of an analyzed tree.
    /// </summary>
    public sealed class SubtreeResult
    {
        // Fields
        private INode _root;
        private ListWrapper<INode> _nodes;
        private ListWrapper<IEdge> _edges;

        internal SubtreeResult(INode root, ListWrapper<INode> nodes, ListWrapper<IEdge> edges)
        {
            Root = root;
            Nodes = nodes;
            Edges = edges;
        }

        /// <summary>
        /// Gets the root node of this subtree.
        /// </summary>
        /// <value>The node that is at the root position of this tree.</value>
        [List]
        public INode Root
        {
            get => _root;
            private set => _root = value;
        }

        /// <summary>
        /// Gets the nodes.
        /// </summary>
        /// <value>The nodes.</value>
        [List]
        public ListWrapper<INode> Nodes
        {
            get => _nodes;
            private set => _nodes = value;
        }

        /// <summary>
        /// Gets the edges.
        /// </summary>
        /// <value>The edges.</value>
        [List]
        public ListWrapper<IEdge> Edges
        {
            get => _edges;
            private set => _edges = value;
        }
    }
}
