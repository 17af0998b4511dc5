using System;
using System.Collections.Generic;
using System.Linq;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    /// <summary>
    /// Provides various graph analysis methods with a less error-prone and more convenient interface.
    /// </summary>
    /// <remarks>
    /// This class is a wrapper around <see cref="IGraph"/>. The analyses only consider the nodes and edges
    /// accepted by <see cref="SelectedNodes"/> and <see cref="SelectedEdges"/>.
    /// </remarks>
    public sealed class GraphSelection
    {
        private readonly IGraph graph;
        private ItemFilter<INode> nodePredicate;
        private ItemFilter<IEdge> edgePredicate;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphSelection"/> class
        /// with the given graph.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="graph"/> is null</exception>
        public GraphSelection([NotNull] IGraph graph)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }
            this.graph = graph;
        }

        /// <summary>
        /// Gets or sets the filter that determines the nodes that are considered.
        /// </summary>
        /// <value>The node filter; a new filter is created on first access if none has been set.</value>
        [NotNull]
        public ItemFilter<INode> SelectedNodes
        {
            // The filter is created lazily. Reading the property therefore sets the backing field,
            // and an active filter is later detected by that field being non-null.
            get { return nodePredicate ?? (nodePredicate = new ItemFilter<INode>()); }
            set { nodePredicate = value; }
        }

        /// <summary>
        /// Gets or sets the filter that determines the edges that are considered.
        /// </summary>
        /// <value>The edge filter; a new filter is created on first access if none has been set.</value>
        [NotNull]
        public ItemFilter<IEdge> SelectedEdges
        {
            get { return edgePredicate ?? (edgePredicate = new ItemFilter<IEdge>()); }
            set { edgePredicate = value; }
        }

        /// <summary>Gets the algorithm graph of the filtered subgraph.</summary>
        private zaldaNia.Algorithms.Graph AlgorithmGraph
        {
            // Each access builds a fresh subgraph view from the current filters, so filter changes
            // take effect on the next call. Repeated access in one call repeats that work.
            get { return CreateSubgraphView().Subgraph; }
        }

        /// <summary>Creates a view of the subgraph defined by the filters.</summary>
        /// <returns>The subgraph view.</returns>
        [NotNull]
        private SubgraphView CreateSubgraphView()
        {
            ElementSelection selection = new ElementSelection(graph, nodePredicate, edgePredicate);
            // A null node or edge list tells the view not to filter that kind of element.
            return new SubgraphView(graph, selection.filterNodes ? selection.Nodes : null, selection.filterEdges ? selection.Edges : null);
        }

        /// <summary>
        /// Determines whether the graph is a forest.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the underlying model is invalid.</exception>
        public bool IsForest(bool directed = true)
        {
            try
            {
                // The directed case passes an array with one slot per graph node, not per filtered
                // node. The undirected case checks that no considered edge closes a cycle.
                return directed ? ComponentAlgorithms.XxSe(AlgorithmGraph, new int[graph.j0l1().Count]) : IsUndirectedForest();
            }
            catch (Exception e)
            {
                // Any failure of the underlying algorithm is rethrown as InvalidOperationException
                // with the original as inner exception, so callers handle a single type. The other
                // checks follow the same pattern.
                throw new InvalidOperationException(e.Message, e);
            }
        }

        private bool IsUndirectedForest()
        {
            Dictionary<object, object> parents = new Dictionary<object, object>();
            foreach (IEdge edge in new ElementSelection(graph, nodePredicate, edgePredicate).Edges)
            {
                object source = FindRoot(parents, edge.SourcePort.Owner);
                object target = FindRoot(parents, edge.TargetPort.Owner);
                if (source == target)
                {
                    return false;
                }
                parents[source] = target;
            }
            return true;
        }

        private static object FindRoot(Dictionary<object, object> parents, object item)
        {
            object parent;
            while (parents.TryGetValue(item, out parent))
            {
                item = parent;
            }
            return item;
        }

        /// <summary>
        /// Determines whether the graph contains a cycle, i.e. whether it is not a forest.
        /// </summary>
        public bool HasCycle(bool directed = true)
        {
            return !IsForest(directed);
        }

        /// <summary>
        /// Determines whether the graph is connected.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the underlying model is invalid.</exception>
        public bool IsConnected()
        {
            try
            {
                return new ConnectivityChecker().a(AlgorithmGraph);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }

        /// <summary>
        /// Determines whether the graph is planar.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the underlying model is invalid.</exception>
        public bool IsPlanar()
        {
            try
            {
                return ComponentSplitter.nx3X(AlgorithmGraph);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }

        /// <summary>
        /// Determines whether the graph is biconnected.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the underlying model is invalid.</exception>
        public bool IsBiconnected()
        {
            try
            {
                return ComponentSplitter.MxVP(AlgorithmGraph);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }

        /// <summary>
        /// Determines whether the graph is simple.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the underlying model is invalid.</exception>
        public bool IsSimple()
        {
            try
            {
                return ComponentSplitter.ex3F(AlgorithmGraph);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }

        /// <summary>
        /// Determines whether the graph is orthogonal.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the underlying model is invalid.</exception>
        public bool IsOrthogonal()
        {
            try
            {
                return PlanarityChecks.Gxwh(AlgorithmGraph);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }

        /// <summary>
        /// Determines whether the graph is k-connected.
        /// </summary>
        /// <param name="k">The connectivity to check.</param>
        /// <exception cref="System.InvalidOperationException">If the underlying model is invalid.</exception>
        public bool IsKConnected(int k)
        {
            try
            {
                return StructureChecks.mxey(AlgorithmGraph, k);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }

        /// <summary>
        /// Determines whether the graph is Eulerian.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the underlying model is invalid.</exception>
        public bool IsEulerian(bool directed = true)
        {
            try
            {
                return directed ? StructureChecks.mxeZ(AlgorithmGraph) : StructureChecks.kxel(AlgorithmGraph);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }

        /// <summary>
        /// Determines whether the graph is strongly connected.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the underlying model is invalid.</exception>
        public bool IsStronglyConnected(bool directed = true)
        {
            try
            {
                return StructureChecks.yxeo(AlgorithmGraph, directed);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }

        /// <summary>
        /// Determines whether any of the considered edges passes the endpoint check of <see cref="EdgeEndpoints"/>.
        /// </summary>
        public bool AllEdgesSatisfy()
        {
            foreach (IEdge edge in new ElementSelection(graph, nodePredicate, edgePredicate).Edges)
            {
                if (EdgeEndpoints.Lx6A(edge))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the considered edges connect nodes only, are no self-loops and have no parallel edges.
        /// </summary>
        public bool HasNoParallelEdges()
        {
            ElementSelection selection = new ElementSelection(graph, nodePredicate, edgePredicate);
            HashSet<EdgeKey> keys = new HashSet<EdgeKey>();
            foreach (IEdge edge in selection.Edges)
            {
                // Edges whose endpoint is another edge rather than a node make the result false at
                // once.
                if (!(edge.SourcePort.Owner is INode) || !(edge.TargetPort.Owner is INode))
                {
                    return false;
                }
                // A self-loop, or a second edge between the same ordered pair of nodes, ends the
                // check with false. Keys here are always directed.
                if (EdgeEndpoints.Lx6A(edge) || !keys.Add(new EdgeKey(edge, false)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Determines whether two of the considered edges connect the same endpoints.
        /// </summary>
        public bool HasDuplicateEdges(bool directed = true)
        {
            ElementSelection selection = new ElementSelection(graph, nodePredicate, edgePredicate);
            HashSet<EdgeKey> keys = new HashSet<EdgeKey>();
            foreach (IEdge edge in selection.Edges)
            {
                // HashSet.Add returns false when an equal key already exists. The first repeat of
                // a pair is enough to answer.
                if (!keys.Add(new EdgeKey(edge, directed)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Retrieves the groups of parallel edges of the graph.
        /// </summary>
        /// <returns>A collection of edge sets, each containing more than one edge between the same nodes.</returns>
        [NotNull]
        public IEnumerable<IEnumerable<IEdge>> GetParallelEdgeGroups(bool directed = true)
        {
            ElementSelection selection = new ElementSelection(graph, nodePredicate, edgePredicate);
            // A null exclusion set means "no filter", so lookups are skipped. This avoids building
            // a full set of nodes or edges when nothing is filtered.
            HashSet<INode> excludedNodes = null;
            if (selection.filterNodes)
            {
                excludedNodes = new HashSet<INode>(graph.j0l1());
                foreach (INode node in selection.Nodes)
                {
                    excludedNodes.Remove(node);
                }
            }
            HashSet<IEdge> excludedEdges = null;
            if (selection.filterEdges)
            {
                excludedEdges = new HashSet<IEdge>(graph.USoA());
                foreach (IEdge edge in selection.Edges)
                {
                    excludedEdges.Remove(edge);
                }
            }

            List<ISet<IEdge>> groups = new List<ISet<IEdge>>();
            HashSet<INode> visitedNodes = new HashSet<INode>();
            // Only considered nodes act as a starting point. Neighbours outside the node filter
            // are dropped below, so both ends of a grouped edge pass the filter.
            foreach (INode node in selection.Nodes)
            {
                Dictionary<INode, ISet<IEdge>> edgesByNeighbor = new Dictionary<INode, ISet<IEdge>>();
                IEnumerable<IEdge> edges = directed ? EdgeEndpoints.wxva(graph, node) : graph.D0lF(node, EdgeDirection.Both);
                foreach (IEdge edge in edges)
                {
                    if (excludedEdges != null && excludedEdges.Contains(edge))
                    {
                        continue;
                    }
                    INode neighbor = EdgeEndpoints.QxvE(edge, node) as INode;
                    if (neighbor == null)
                    {
                        // Grouping is by neighbouring node. An edge whose other end is not a node
                        // cannot be grouped, so the whole call fails rather than returning a
                        // partial result.
                        throw new InvalidOperationException("Graph has edge to edge connections");
                    }
                    if (excludedNodes != null && excludedNodes.Contains(neighbor))
                    {
                        continue;
                    }
                    // In undirected mode a pair of nodes is seen from both ends. Skipping
                    // neighbours whose own pass is already done means each group is reported once,
                    // from the first endpoint visited.
                    if (!directed && visitedNodes.Contains(neighbor))
                    {
                        continue;
                    }
                    ISet<IEdge> group;
                    if (!edgesByNeighbor.TryGetValue(neighbor, out group))
                    {
                        group = new HashSet<IEdge>();
                        edgesByNeighbor[neighbor] = group;
                    }
                    group.Add(edge);
                }
                foreach (ISet<IEdge> edgeGroup in edgesByNeighbor.Values)
                {
                    // A neighbour reached by only one edge has no parallel edges, so only groups
                    // of two or more are kept.
                    if (edgeGroup.Count > 1)
                    {
                        groups.Add(edgeGroup);
                    }
                }
                // A node is marked visited only after its own grouping, so edges between it and
                // later nodes are still collected here. Self-loops of a node are not skipped,
                // because the node is not yet in the set while its edges are scanned.
                if (!directed)
                {
                    visitedNodes.Add(node);
                }
            }
            return groups;
        }

        /// <summary>
        /// Retrieves the groups of parallel edges at the given node.
        /// </summary>
        /// <param name="node">The node</param>
        /// <param name="directed">If true, incoming and outgoing edges are grouped separately.</param>
        /// <returns>A collection of edge sets, each containing more than one edge to the same neighbor.</returns>
        [NotNull]
        public IEnumerable<IEnumerable<IEdge>> GetEdgeGroupsAt([NotNull] INode node, bool directed = true)
        {
            ElementSelection selection = new ElementSelection(graph, nodePredicate, edgePredicate);
            List<ISet<IEdge>> groups = new List<ISet<IEdge>>();
            // With no filter active this stays null, so every edge at the node counts without
            // building a set.
            HashSet<IEdge> selectedEdges = selection.filterNodes || selection.filterEdges ? new HashSet<IEdge>(selection.Edges) : null;
            // In directed mode incoming and outgoing edges are grouped in separate passes. Edges
            // to the same neighbour in opposite directions therefore never end up in one group.
            if (directed)
            {
                CollectEdgeGroups(node, EdgeEndpoints.Pxv8(graph, node), groups, selectedEdges);
                CollectEdgeGroups(node, EdgeEndpoints.wxva(graph, node), groups, selectedEdges);
            }
            else
            {
                CollectEdgeGroups(node, graph.D0lF(node, EdgeDirection.Both), groups, selectedEdges);
            }
            return groups;
        }

        private void CollectEdgeGroups(INode node, IEnumerable<IEdge> edges, IList<ISet<IEdge>> groups, HashSet<IEdge> selectedEdges)
        {
            Dictionary<INode, ISet<IEdge>> edgesByNeighbor = new Dictionary<INode, ISet<IEdge>>();
            foreach (IEdge edge in edges)
            {
                if (selectedEdges != null && !selectedEdges.Contains(edge))
                {
                    continue;
                }
                INode neighbor = EdgeEndpoints.QxvE(edge, node) as INode;
                if (neighbor == null)
                {
                    throw new InvalidOperationException("Graph has edge to edge connections");
                }
                ISet<IEdge> group;
                if (!edgesByNeighbor.TryGetValue(neighbor, out group))
                {
                    group = new HashSet<IEdge>();
                    edgesByNeighbor[neighbor] = group;
                }
                group.Add(edge);
            }
            foreach (ISet<IEdge> edgeGroup in edgesByNeighbor.Values)
            {
                if (edgeGroup.Count > 1)
                {
                    groups.Add(edgeGroup);
                }
            }
        }

        /// <summary>
        /// Retrieves the edges that are parallel to the given edge.
        /// </summary>
        /// <param name="edge">The edge</param>
        /// <param name="directed">If true, only edges with the same direction are considered.</param>
        /// <returns>The parallel edges, without the given edge.</returns>
        [NotNull]
        public IEnumerable<IEdge> GetParallelEdges([NotNull] IEdge edge, bool directed = true)
        {
            List<IEdge> parallelEdges = new List<IEdge>();
            // Both ends must be nodes, because parallel edges are found by walking the source's
            // edges and comparing the far end with the target.
            INode source = EdgeEndpoints.GetSourceIndex(edge);
            INode target = EdgeEndpoints.GetTargetIndex(edge);
            if (source == null || target == null)
            {
                throw new InvalidOperationException("Graph has edge to edge connections");
            }
            IEnumerable<IEdge> edges = directed ? EdgeEndpoints.wxva(graph, source) : graph.D0lF(source, EdgeDirection.Both);
            foreach (IEdge other in edges)
            {
                // The given edge is excluded by reference, so the result never contains it.
                if (other == edge)
                {
                    continue;
                }
                INode opposite = EdgeEndpoints.QxvE(other, source) as INode;
                if (opposite == null)
                {
                    throw new InvalidOperationException("Graph has edge to edge connections");
                }
                if (opposite == target)
                {
                    parallelEdges.Add(other);
                }
            }
            // Parallel edges are collected from the whole graph first, and the filters are applied
            // only when something was found. This skips building the selection in the common case
            // of no parallel edges.
            if (parallelEdges.Count > 0)
            {
                ElementSelection selection = new ElementSelection(graph, nodePredicate, edgePredicate);
                // If either endpoint of the given edge is filtered out, none of its parallel edges
                // count, whatever the edge filter says.
                if (selection.filterNodes && (!selection.Nodes.Contains(source) || !selection.Nodes.Contains(target)))
                {
                    parallelEdges.Clear();
                }
                if (parallelEdges.Count > 0 && selection.filterEdges)
                {
                    HashSet<IEdge> selectedEdges = new HashSet<IEdge>(selection.Edges);
                    parallelEdges.RemoveAll(other => !selectedEdges.Contains(other));
                }
            }
            return parallelEdges;
        }

        /// <summary>
        /// Retrieves the nodes in topological order.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">If the graph is not acyclic or has edge to edge connections.</exception>
        [NotNull]
        public IEnumerable<INode> GetTopologicalOrder()
        {
            // With any filter set, the order is computed on the subgraph view and mapped back to
            // the original nodes. The hand-written pass below runs only on the unfiltered graph.
            if (nodePredicate != null || edgePredicate != null)
            {
                SubgraphView view = CreateSubgraphView();
                NodeGroup nodeGroup = ComponentAlgorithms.SxSM(view.Subgraph);
                return view.ToOriginalNodes(nodeGroup);
            }

            // The unfiltered path uses Kahn's method: nodes with in-degree zero are ready, and
            // taking a node lowers its targets' in-degree. The list is used as a stack, which
            // gives one valid order among several.
            Dictionary<INode, int> inDegrees = new Dictionary<INode, int>();
            Dictionary<INode, int> indices = new Dictionary<INode, int>();
            List<INode> ready = new List<INode>();
            foreach (INode node in graph.j0l1())
            {
                int inDegree = EdgeEndpoints.Yxvg(graph, node);
                inDegrees[node] = inDegree;
                if (inDegree == 0)
                {
                    ready.Add(node);
                }
                // A node left at -1 was never taken. That only happens on a cycle, which the count
                // check below detects before the indices are used.
                indices[node] = -1;
            }

            int count = 0;
            while (ready.Count > 0)
            {
                INode current = ready[ready.Count - 1];
                ready.RemoveAt(ready.Count - 1);
                indices[current] = count++;
                foreach (IEdge edge in EdgeEndpoints.wxva(graph, current))
                {
                    INode target = EdgeEndpoints.GetTargetIndex(edge);
                    if (target == null)
                    {
                        throw new InvalidOperationException("Graph contains edge-to-edge connections.");
                    }
                    // Parallel edges each lower the count, so a target with two edges from the
                    // same source becomes ready only after both are processed.
                    int remaining = inDegrees[target] - 1;
                    inDegrees[target] = remaining;
                    if (remaining == 0)
                    {
                        ready.Add(target);
                    }
                }
            }

            // Nodes on a cycle never reach in-degree zero. Fewer taken nodes than graph nodes
            // therefore means the graph is not acyclic.
            if (count != graph.j0l1().Count)
            {
                throw new InvalidOperationException("Graph must be acyclic.");
            }
            // Each node is placed at the position it was taken. For example, if A was taken first
            // and C second, then order[0] = A and order[1] = C.
            INode[] order = new INode[graph.j0l1().Count];
            foreach (INode node in graph.j0l1())
            {
                order[indices[node]] = node;
            }
            return order;
        }

        /// <summary>
        /// Computes the ratio of considered edges to considered nodes, doubled for undirected graphs.
        /// </summary>
        public double GetDensity(bool directed = true)
        {
            ElementSelection selection = new ElementSelection(graph, nodePredicate, edgePredicate);
            // Without filters the graph counts are read directly instead of enumerating the
            // selection.
            int edgeCount = selection.filterNodes || selection.filterEdges ? selection.Edges.Count() : graph.USoA().Count;
            int nodeCount = selection.filterNodes ? selection.Nodes.Count() : graph.j0l1().Count;
            int factor = directed ? 1 : 2;
            // With zero nodes this is a floating-point division by zero. It gives NaN for zero
            // edges and is never an exception. Example: 6 edges, 4 nodes, undirected gives 2 × 1.5
            // = 3.
            return factor * ((double)edgeCount / nodeCount);
        }

        /// <summary>
        /// Computes the sum of the weights of the considered edges per considered node, doubled for undirected graphs.
        /// </summary>
        /// <param name="edgeWeights">The weight of each edge.</param>
        /// <param name="directed">If false, the result is doubled.</param>
        public double GetAverageWeight([NotNull] EdgeBoundMap<IEdge, double> edgeWeights, bool directed = true)
        {
            ElementSelection selection = new ElementSelection(graph, nodePredicate, edgePredicate);
            double sum = 0d;
            foreach (IEdge edge in selection.Edges)
            {
                sum += edgeWeights[edge];
            }
            double factor = directed ? 1 : 2;
            int nodeCount = selection.filterNodes ? selection.Nodes.Count() : graph.j0l1().Count;
            // Example: weights 2, 3 and 5 over 5 nodes give 2.0 directed and 4.0 undirected. With
            // zero nodes the result is NaN.
            return factor * (sum / nodeCount);
        }

        /// <summary>
        /// Computes the shortest path cost of the filtered subgraph.
        /// </summary>
        /// <param name="edgeCosts">The cost of each edge.</param>
        /// <param name="directed">Whether edges are treated as directed.</param>
        public double GetShortestPathCost([NotNull] EdgeBoundMap<IEdge, double> edgeCosts, bool directed = true)
        {
            SubgraphView view = CreateSubgraphView();
            return PathAlgorithms.fx3H(view.Subgraph, directed, view.AsEdgeDataMap<double>(edgeCosts));
        }

        /// <summary>
        /// Computes the number of bridges of the filtered subgraph.
        /// </summary>
        public double GetBridgeCount(bool directed = true)
        {
            return PathAlgorithms.Ax3J(AlgorithmGraph, directed);
        }

        private struct EdgeKey : IEquatable<EdgeKey>
        {
            private readonly IEdge edge;
            private readonly bool directed;

            public EdgeKey(IEdge edge, bool directed)
            {
                this.edge = edge;
                this.directed = directed;
            }

            /// <summary>
            /// In undirected mode an edge equals another when it joins the same two owners in
            /// either order, so A→B and B→A share a key. Directed keys match only when source and
            /// target match in the same order.
            /// </summary>
            public bool Equals(EdgeKey other)
            {
                bool sameDirection = edge.SourcePort.Owner == other.edge.SourcePort.Owner
                    && edge.TargetPort.Owner == other.edge.TargetPort.Owner;
                if (directed || sameDirection)
                {
                    return sameDirection;
                }
                return edge.SourcePort.Owner == other.edge.TargetPort.Owner
                    && edge.TargetPort.Owner == other.edge.SourcePort.Owner;
            }

            public override bool Equals(object obj)
            {
                return obj is EdgeKey && Equals((EdgeKey)obj);
            }

            public override int GetHashCode()
            {
                if (directed)
                {
                    return edge.SourcePort.Owner.GetHashCode() * 31 + edge.TargetPort.Owner.GetHashCode();
                }
                // The undirected hash is a sum, which does not change when source and target are
                // swapped. This keeps it consistent with Equals for reversed edges. The directed
                // hash multiplies by 31 so that A→B and B→A usually hash differently.
                return edge.SourcePort.Owner.GetHashCode() + edge.TargetPort.Owner.GetHashCode();
            }
        }
    }
}
