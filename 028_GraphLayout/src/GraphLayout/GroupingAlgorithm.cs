using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlgorithmCore;
using GraphCore;
using zaldaNia.Algorithms;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using IEdge = GraphCore.IEdge;
using IGraph = GraphCore.IGraph;

namespace GraphLayout
{
    /// <summary>
    /// Partitions the nodes of a graph into groups.
    /// </summary>
    public class GroupingAlgorithm
    {

        private ItemFilter<INode> coreNodes;
        private ItemFilter<IEdge> visitors;

        /// <summary>
        /// Partitions the nodes of the specified graph into groups.
        /// </summary>
        [NotNull]
        public GroupingResult Group([NotNull] IGraph graph)
        {
            var layoutInfo = new GroupingInput();

            DetermineCoreNodes(graph, layoutInfo);
            return DoLayout(graph, layoutInfo);
        }

        /// <summary>
        /// Partitions the nodes of the specified graph into groups in the background.
        /// </summary>
        [NotNull]
        public Task<GroupingResult> GroupAsync([NotNull] IGraph graph)
        {
            var layoutInfo = new GroupingInput();

            DetermineCoreNodes(graph, layoutInfo);
            return TaskRunner<GroupingResult>.CVyG(() => DoLayout(graph, layoutInfo));
        }

        private static GroupingResult DoLayout(IGraph g, GroupingInput info)
        {
            try
            {
                var ygraph = new SubgraphView(g, info.filterNodes ? info.Nodes : null, info.filterEdges ? info.Edges : null
                );

                var groupIndexMap = new NodeDictionary<INode, int>();
                // -1 is set as the default for nodes with no stored entry, so nodes outside the
                // filtered subgraph read as -1.
                groupIndexMap.p3YL(-1);
                Cost intAdapter = ygraph.AsNodeDataMap(groupIndexMap);
                // The return value is used as the number of groups, and each node's group index is
                // written into groupIndexMap through the adapter.
                var layerIndexes = zaldaNia.Algorithms.Groups.pc19(ygraph.Subgraph, intAdapter);
                // The result becomes the value that GetQuality reports.
                var numOfLeaves = zaldaNia.Algorithms.Groups.Yc1q(ygraph.Subgraph, intAdapter, null);

                return new GroupingResult(layerIndexes, new ReadOnlyMap<INode, int>(groupIndexMap, info.Nodes), numOfLeaves);
            } catch (Exception exception)
            {
                throw new InvalidOperationException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Optional filter for the nodes of the graph to consider.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> CoreNodes
        {
            get { return coreNodes ?? (coreNodes = new ItemFilter<INode>()); }
            set { coreNodes = value; }
        }

        /// <summary>
        /// Optional filter for the edges of the graph to consider.
        /// </summary>
        [NotNull]
        public ItemFilter<IEdge> EdgeData
        {
            get { return visitors ?? (visitors = new ItemFilter<IEdge>()); }
            set { visitors = value; }
        }

        /// <summary>
        /// No validation happens here, so an empty selection is passed on to the grouping call
        /// without error.
        /// </summary>
        private void DetermineCoreNodes(IGraph graph, GroupingInput info)
        {
            info.Initialize(graph, coreNodes, visitors);
        }

        private sealed class GroupingInput : ElementSelection
        {
        }

        /// <summary>
        /// Contains the result of the grouping.
        /// </summary>
        public sealed class GroupingResult
        {
            private double quality;

            /// <summary>
            /// Provides access to the result of the node to group assignment.
            /// </summary>
            /// <value>A data provider that contains the <see cref="INode">node</see> to group index mapping.</value>
            [NotNull]
            public ReadOnlyMap<INode, int> GroupIndex { get; internal set; }

            /// <summary>
            /// Provides access to the group computation result.
            /// </summary>
            /// <value>A data provider that contains the <see cref="INode">node</see> to <see cref="Cluster">group</see> mapping.</value>
            [NotNull]
            public ReadOnlyMap<INode, Cluster> NodeGroups { get; internal set; }

            /// <summary>
            /// Gets the groups.
            /// </summary>
            [NotNull]
            public ListWrapper<Cluster> GroupList { get; internal set; }

            internal GroupingResult(int layerCount, ReadOnlyMap<INode, int> nodeToLayerIndexesMap, double numOfLeaves)
            {
                GroupIndex = nodeToLayerIndexesMap;
                var layersAsLists = new List<List<INode>>(layerCount);
                for (var i = 0; i < layerCount; ++i)
                {
                    layersAsLists.Add(new List<INode>());
                }

                // With zero groups, the map is skipped, so an empty graph yields empty lists and
                // an empty node-to-group map.
                if (layerCount > 0)
                {
                    // Every group index in the map must lie in 0 to layerCount - 1. A node left at
                    // the default -1 would make the list indexer throw.
                    foreach (var iEntry in nodeToLayerIndexesMap)
                    {
                        layersAsLists[iEntry.Value].Add(iEntry.Key);
                    }
                }

                // Cluster objects are created once and shared, so NodeGroups and GroupList refer
                // to the same instances.
                var layers = layersAsLists.Select(list => new Cluster { Nodes = ListWrapper<INode>.FromList(list) }).ToList();
                var mapTmp = new NodeDictionary<INode, Cluster>();
                if (layerCount > 0)
                {
                    foreach (var entry in nodeToLayerIndexesMap)
                    {
                        mapTmp[entry.Key] = layers[entry.Value];
                    }
                }
                NodeGroups = new ReadOnlyMap<INode, Cluster>(mapTmp);
                GroupList = ListWrapper<Cluster>.FromList(layers);
                SetQuality(numOfLeaves);
            }

            /// <summary>
            /// Gets the quality of the grouping.
            /// </summary>
            public double GetQuality()
            {
                return quality;
            }

            internal void SetQuality(double value)
            {
                quality = value;
            }
        }

    }
}
