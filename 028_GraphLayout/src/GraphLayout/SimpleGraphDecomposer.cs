namespace GraphLayout
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using AlgorithmCore;
    using GraphCore;
    using INode = zaldaNia.Graph.INode;

    /// <summary>
    /// Splits a graph that has no parallel edges into chains of nodes.
    /// </summary>
    public class SimpleGraphDecomposer
    {
        private ItemFilter<INode> nodeSelection;
        private ItemFilter<IEdge> edgeSelection;

        /// <summary>
        /// Returns the chains found in the given <paramref name="graph"/>.
        /// </summary>
        [NotNull]
        public DecompositionResult Decompose([NotNull] IGraph graph)
        {
            // The simple-graph check and the filter snapshot run on the calling thread, so a graph
            // with parallel edges throws here instead of inside Compute.
            var data = new DecompositionData();
            InitData(graph, data);
            return Compute(graph, data);
        }

        /// <summary>
        /// Returns a task that computes the chains found in the given <paramref name="graph"/>.
        /// </summary>
        [NotNull]
        public Task<DecompositionResult> DecomposeAsync([NotNull] IGraph graph)
        {
            // Data is captured before the task starts, so later changes to NodeSelection or
            // EdgeSelection do not affect this run.
            var data = new DecompositionData();
            InitData(graph, data);
            return TaskRunner<DecompositionResult>.CVyG(() => Compute(graph, data));
        }

        /// <summary>
        /// Any failure, including from the chain search, surfaces as InvalidOperationException with
        /// the original as inner exception.
        /// </summary>
        private static DecompositionResult Compute(IGraph graph, DecompositionData data)
        {
            try
            {
                // A null item set means no filtering for that item kind, so the view keeps every
                // node or edge.
                IEnumerable<INode> nodes = data.filterNodes ? data.Nodes : null;
                IEnumerable<IEdge> edges = data.filterEdges ? data.Edges : null;
                var view = new SubgraphView(graph, nodes, edges);
                NodeGroup[] groups = HxVq.ixVO(view.Subgraph);

                var chains = new List<Chain>();
                var nodeChains = new NodeDictionary<INode, Chain>();
                var nodeIndices = new NodeDictionary<INode, int>();
                // Nodes left out of every chain, such as those removed by the node filter, read -1
                // here.
                nodeIndices.p3YL(-1);
                // The value stored per node is the chain's position in groups, so a node in the
                // third chain reads 2.
                for (int index = 0; index < groups.Length; index++)
                {
                    var chainNodes = new List<INode>();
                    var chain = new Chain();
                    // Chain members are mapped back from the subgraph view so the result holds the
                    // caller's own nodes.
                    foreach (INode node in view.ToOriginalNodes(groups[index]))
                    {
                        chainNodes.Add(node);
                        nodeIndices[node] = index;
                        nodeChains[node] = chain;
                    }
                    chain.Nodes = ListWrapper<INode>.FromList(chainNodes);
                    chains.Add(chain);
                }
                return new DecompositionResult {Chains = ListWrapper<Chain>.FromList(chains), NodeChains = new ReadOnlyMap<INode, Chain>(nodeChains), NodeIndices = new ReadOnlyMap<INode, int>(nodeIndices)};
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }

        /// <summary>
        /// Gets/sets the filter for the nodes that take part in the decomposition.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> NodeSelection
        {
            get => nodeSelection ?? (nodeSelection = new ItemFilter<INode>());
            set { nodeSelection = value; }
        }

        /// <summary>
        /// Gets/sets the filter for the edges that take part in the decomposition.
        /// </summary>
        [NotNull]
        public ItemFilter<IEdge> EdgeSelection
        {
            get => edgeSelection ?? (edgeSelection = new ItemFilter<IEdge>());
            set { edgeSelection = value; }
        }

        private void InitData(IGraph graph, DecompositionData data)
        {
            // Only parallel edges are rejected here; the whole graph is checked, not just the
            // selected items.
            if (!new GraphSelection(graph).HasNoParallelEdges())
                throw new InvalidOperationException("The graph must be simple.");

            // The raw fields are passed, so a filter never read through its property arrives as
            // null.
            data.Initialize(graph, nodeSelection, edgeSelection);
        }

        private sealed class DecompositionData : ElementSelection
        {
        }

        /// <summary>
        /// Result of <see cref="SimpleGraphDecomposer.Decompose(IGraph)"/>.
        /// </summary>
        public sealed class DecompositionResult
        {
            private ReadOnlyMap<INode, int> nodeIndices;
            private ReadOnlyMap<INode, Chain> nodeChains;
            private ListWrapper<Chain> chains;
            internal DecompositionResult() { }

            /// <summary>
            /// Gets the index of the chain each node belongs to.
            /// </summary>
            [NotNull]
            public ReadOnlyMap<INode, int> NodeIndices
            {
                get => nodeIndices;
                internal set { nodeIndices = value; }
            }

            /// <summary>
            /// Gets the chain each node belongs to.
            /// </summary>
            [NotNull]
            public ReadOnlyMap<INode, Chain> NodeChains
            {
                get => nodeChains;
                internal set { nodeChains = value; }
            }

            /// <summary>
            /// Gets all found chains.
            /// </summary>
            [NotNull]
            public ListWrapper<Chain> Chains
            {
                get => chains;
                internal set { chains = value; }
            }
        }

        /// <summary>
        /// A single chain of the graph with its nodes.
        /// </summary>
        public sealed class Chain
        {
            private ListWrapper<INode> nodes;
            internal Chain() { }

            /// <summary>
            /// The nodes of the chain.
            /// </summary>
            [NotNull]
            public ListWrapper<INode> Nodes
            {
                get => nodes;
                internal set { nodes = value; }
            }
        }
    }
}
