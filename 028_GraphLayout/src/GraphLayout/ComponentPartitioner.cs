using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using zaldaNia.Graph;
using IEdge = GraphCore.IEdge;
using IGraph = GraphCore.IGraph;

namespace GraphLayout
{
    /// <summary>
    /// Partitions a graph and assigns a partition index to each node.
    /// </summary>
    public sealed class ComponentPartitioner
    {
        private ItemFilter<INode> nodeSelection;
        private ItemFilter<IEdge> edgeSelection;

        /// <summary>
        /// Partitions the given graph.
        /// </summary>
        /// <param name="graph">The graph to partition.</param>
        /// <returns>The partition index of each node and the number of partitions.</returns>
        [GraphCore.NotNull]
        public PartitionResult Partition([GraphCore.NotNull] IGraph graph)
        {
            // The context is filled here, on the calling thread, so later changes to the selection
            // properties do not affect a partition already under way.
            PartitionContext context = new PartitionContext();
            SetupDataProviders(graph, context);
            return DoPartition(graph, context);
        }

        /// <summary>
        /// Partitions the given graph in a background task.
        /// </summary>
        /// <param name="graph">The graph to partition.</param>
        /// <returns>A task that yields the partition index of each node and the number of partitions.</returns>
        [GraphCore.NotNull]
        public Task<PartitionResult> PartitionAsync([GraphCore.NotNull] IGraph graph)
        {
            // The selection is read before the task is started, so the background work sees the
            // filters as they were at the time of this call.
            PartitionContext context = new PartitionContext();
            SetupDataProviders(graph, context);
            return GraphCore.TaskRunner<PartitionResult>.CVyG(() => DoPartition(graph, context));
        }

        private static PartitionResult DoPartition(IGraph graph, PartitionContext context)
        {
            try
            {
                // A filter is passed only when the context reports one; null means the whole node
                // or edge set is used.
                SubgraphView view = new SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
                var partitionIndex = new GraphCore.NodeDictionary<INode, int>();
                // Every node starts at -1, so a node the splitter does not reach keeps -1 instead
                // of the default 0, which is a valid partition index.
                partitionIndex.p3YL(-1);

                int partitionCount = AlgorithmCore.ComponentSplitter.ixVE(view.Subgraph, view.AsNodeDataMap<int>(partitionIndex));

                return new PartitionResult(new ReadOnlyMap<INode, int>(partitionIndex), partitionCount);
            }
            catch (Exception e)
            {
                // Any failure is rethrown as InvalidOperationException with the same message, and
                // the original exception is kept as the inner exception.
                throw new InvalidOperationException(e.Message, e);
            }
        }

        [GraphCore.NotNull]
        public ItemFilter<INode> NodeSelection
        {
            get { return nodeSelection ?? (nodeSelection = new ItemFilter<INode>()); }
            set { nodeSelection = value; }
        }

        [GraphCore.NotNull]
        public ItemFilter<IEdge> EdgeSelection
        {
            get { return edgeSelection ?? (edgeSelection = new ItemFilter<IEdge>()); }
            set { edgeSelection = value; }
        }

        private void SetupDataProviders(IGraph graph, PartitionContext context)
        {
            // The fields are passed, not the properties, so a filter that was never read stays
            // null here instead of being created empty.
            context.Initialize(graph, nodeSelection, edgeSelection);
        }

        private sealed class PartitionContext : ElementSelection
        {
        }

        /// <summary>
        /// Provides the partition results of this algorithm.
        /// </summary>
        public sealed class PartitionResult
        {
            #region Properties

            private int count;
            private ReadOnlyMap<INode, int> nodeIndex;

            /// <summary>
            /// Gets the partition index of each node.
            /// </summary>
            [GraphCore.NotNull]
            public ReadOnlyMap<INode, int> NodeIndex
            {
                get { return nodeIndex; }
                private set { nodeIndex = value; }
            }

            #endregion // Properties

            #region Methods

            /// <summary>
            /// Helper method for easier enumeration of nodes.
            /// </summary>
            /// <param name="minimumIndex">the smallest partition index for which to return the matching nodes.</param>
            /// <returns>All nodes whose partition index is at least the specified index.</returns>
            [GraphCore.NotNull]
            public ListWrapper<INode> NodesAtOrAbove(int minimumIndex)
            {
                var nodes = new List<INode>();
                foreach (KeyValuePair<INode, int> entry in NodeIndex)
                {
                    // Passing 0 leaves out nodes that still hold -1; passing -1 returns every node
                    // in the map.
                    if (entry.Value >= minimumIndex)
                    {
                        nodes.Add(entry.Key);
                    }
                }
                return ListWrapper<INode>.FromList(nodes);
            }

            /// <summary>
            /// Gets the number of partitions.
            /// </summary>
            public int GetCount()
            {
                return count;
            }

            private void SetCount(int value)
            {
                count = value;
            }

            #endregion

            #region Constructors

            internal PartitionResult(ReadOnlyMap<INode, int> nodeIndex, int partitionCount)
            {
                NodeIndex = nodeIndex;
                SetCount(partitionCount);
            }

            #endregion
        }
    }
}
