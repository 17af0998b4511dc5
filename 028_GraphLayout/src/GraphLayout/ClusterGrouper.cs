using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using zaldaNia.Graph;
using IEdge = GraphCore.IEdge;
using IGraph = GraphCore.IGraph;

namespace GraphLayout
{
    /// <summary>
    /// Groups the nodes of a graph, taking optional node groups, node weights, edge weights and edge capacities into account.
    /// </summary>
    public class ClusterGrouper
    {

        #region Properties

        private DataMap<INode, int> nodeGroups;

        /// <summary>
        /// Gets or sets a node map that specifies initial group ids for each node.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if this property is set to null.</exception>
        [GraphCore.NotNull]
        public DataMap<INode, int> NodeGroups
        {
            get { return nodeGroups ?? (nodeGroups = new DataMap<INode, int>()); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                nodeGroups = value;
            }
        }

        private DataMap<INode, double> nodeWeights;

        /// <summary>
        /// Gets or sets a node map that specifies a weight for each node.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if this property is set to null.</exception>
        [GraphCore.NotNull]
        public DataMap<INode, double> NodeWeights
        {
            get { return nodeWeights ?? (nodeWeights = new DataMap<INode, double>()); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                nodeWeights = value;
            }
        }

        private DataMap<IEdge, double> edgeWeights;

        /// <summary>
        /// Gets or sets an edge map that specifies a weight for each edge.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if this property is set to null.</exception>
        [GraphCore.NotNull]
        public DataMap<IEdge, double> EdgeWeights
        {
            get { return edgeWeights ?? (edgeWeights = new DataMap<IEdge, double>()); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                edgeWeights = value;
            }
        }

        private DataMap<IEdge, double> edgeCapacities;

        /// <summary>
        /// Gets or sets an edge map that specifies a capacity for each edge.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if this property is set to null.</exception>
        [GraphCore.NotNull]
        public DataMap<IEdge, double> EdgeCapacities
        {
            get { return edgeCapacities ?? (edgeCapacities = new DataMap<IEdge, double>()); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                edgeCapacities = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Groups the nodes of the given graph.
        /// </summary>
        /// <param name="graph">The graph to be grouped.</param>
        /// <returns>The grouping result and its overall cost.</returns>
        [GraphCore.NotNull]
        public GroupingResult Group([GraphCore.NotNull] IGraph graph)
        {
            GroupingContext c = new GroupingContext();
            SetupDataProviders(graph, c);
            return DoGroup(graph, c);
        }

        /// <summary>
        /// Groups the nodes of the given graph in a background task.
        /// </summary>
        /// <param name="graph">The graph to be grouped.</param>
        /// <returns>A task that yields the grouping result and its overall cost.</returns>
        [GraphCore.NotNull]
        public Task<GroupingResult> GroupAsync([GraphCore.NotNull] IGraph graph)
        {
            GroupingContext c = new GroupingContext();
            SetupDataProviders(graph, c);
            return GraphCore.TaskRunner<GroupingResult>.CVyG(() => DoGroup(graph, c));
        }

        private GroupingResult DoGroup(IGraph graph, GroupingContext c)
        {
            try
            {
                SubgraphView d = new SubgraphView(graph, c.filterNodes ? c.Nodes : null, c.filterEdges ? c.Edges : null);

                var layers = new GraphCore.NodeDictionary<INode, int>();
                // The -1 default lets nodes without a group be told apart from group 0.
                layers.p3YL(-1);
                AlgorithmCore.Cost layer = d.AsNodeDataMap<int>(layers);

                // Each optional map becomes a provider only if it was set; null tells the
                // algorithm the input is not given.
                AlgorithmCore.IDataProvider groups = c.NodeGroups != null ? d.AsDataProvider<INode, int>(c.NodeGroups) : null;
                AlgorithmCore.IDataProvider weights = c.EdgeWeights != null ? d.AsDataProvider<IEdge, double>(c.EdgeWeights) : null;
                AlgorithmCore.IDataProvider nodeWeightProvider = c.NodeWeights != null ? d.AsDataProvider<INode, double>(c.NodeWeights) : null;
                AlgorithmCore.IDataProvider capacities = c.EdgeCapacities != null ? d.AsDataProvider<IEdge, double>(c.EdgeCapacities) : null;

                int groupCount = zaldaNia.Algorithms.Groups.Vc1Q(d.Subgraph, layer, groups, nodeWeightProvider, weights, capacities);
                // The cost uses the same edge weights that were used for grouping.
                double cost = zaldaNia.Algorithms.Groups.Yc1q(d.Subgraph, (AlgorithmCore.IDataProvider)layer, weights);
                var actuals = new Dictionary<int, int>();
                // The -1 entry maps to itself, so unassigned nodes keep -1 and use up no new
                // index.
                actuals.Add(-1, -1);

                var map = new GraphCore.NodeDictionary<INode, int>();
                map.p3YL(-1);

                // Indices are numbered in order of first appearance while walking the nodes; for
                // example, raw groups 7, 3, 7, 5 become 0, 1, 0, 2.
                int next = 0;
                foreach (AlgorithmCore.NodeRef pair in d.Subgraph.JPGg())
                {
                    var node = d.ToOriginalNode(pair);
                    var value = layer.JSZN((object)pair);
                    int actual;
                    if (!actuals.TryGetValue(value, out actual))
                    {
                        actual = next++;
                        actuals.Add(value, actual);
                    }
                    map[node] = actual;
                }
                // The group count from the algorithm sizes the groups, while the renumbered map is
                // used to fill them.
                var groupingResult = new GroupingResult(groupCount, new ReadOnlyMap<INode, int>(layers), new ReadOnlyMap<INode, int>(map), cost);
                return groupingResult;
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }
        #endregion // Methods

        #region Data Providers

        private ItemFilter<INode> nodeSelection;
        private ItemFilter<IEdge> edgeSelection;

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

        private void SetupDataProviders(IGraph graph, GroupingContext c)
        {
            c.Initialize(graph, nodeSelection, edgeSelection);

            // The maps are copied for the selected items before any task starts, so edits to the
            // properties during an async run have no effect on it.
            c.EdgeWeights = MappingExtensions.CopyMapperValues<IEdge, double>(edgeWeights, c.Edges);
            c.NodeWeights = MappingExtensions.CopyMapperValues<INode, double>(nodeWeights, c.Nodes);
            c.EdgeCapacities = MappingExtensions.CopyMapperValues<IEdge, double>(edgeCapacities, c.Edges);
            c.NodeGroups = MappingExtensions.CopyMapperValues<INode, int>(nodeGroups, c.Nodes);
        }

        #endregion // Data Providers

        #region Support Classes

        private sealed class GroupingContext : ElementSelection
        {
            public GraphCore.EdgeBoundMap<INode, double> NodeWeights;
            public GraphCore.EdgeBoundMap<IEdge, double> EdgeWeights;
            public GraphCore.EdgeBoundMap<IEdge, double> EdgeCapacities;
            public GraphCore.EdgeBoundMap<INode, int> NodeGroups;
        }

        /// <summary>
        /// Provides the grouping results of this algorithm.
        /// </summary>
        public sealed class GroupingResult
        {

            #region Properties

            private ReadOnlyMap<INode, int> nodeGroupIndex;

            /// <summary>
            /// Gets the group index that the algorithm assigned to each node.
            /// </summary>
            [GraphCore.NotNull]
            public ReadOnlyMap<INode, int> NodeGroupIndex
            {
                get { return nodeGroupIndex; }
                internal set { nodeGroupIndex = value; }
            }

            private ReadOnlyMap<INode, int> nodeOrder;

            /// <summary>
            /// Gets the renumbered group index of each node, numbered in order of first occurrence.
            /// </summary>
            [GraphCore.NotNull]
            public ReadOnlyMap<INode, int> NodeOrder
            {
                get { return nodeOrder; }
                internal set { nodeOrder = value; }
            }

            private ReadOnlyMap<INode, Cluster> nodeGroups;

            /// <summary>
            /// Gets the group of each node.
            /// </summary>
            [GraphCore.NotNull]
            public ReadOnlyMap<INode, Cluster> NodeGroups
            {
                get { return nodeGroups; }
                internal set { nodeGroups = value; }
            }

            private ListWrapper<Cluster> groups;

            /// <summary>
            /// Gets all groups with the nodes assigned to them.
            /// </summary>
            [GraphCore.NotNull]
            public ListWrapper<Cluster> Groups
            {
                get { return groups; }
                internal set { groups = value; }
            }
            #endregion

            #region Constructors

            internal GroupingResult(int c, ReadOnlyMap<INode, int> d, ReadOnlyMap<INode, int> e, double f)
            {
                // The renumbered map, not the raw indices, decides which group a node is in.
                NodeOrder = e;
                NodeGroupIndex = d;
                var actualValues = new List<List<INode>>(c);

                for (int i = 0; i < c; i++)
                {
                    actualValues.Add(new List<INode>());
                }
                // With a count of zero, no node is placed in a group and the group list stays
                // empty.
                if (c > 0)
                {
                    // Nodes marked -1 are skipped; every other index must be below c, or the
                    // indexing throws.
                    foreach (KeyValuePair<INode, int> pair in e.Where(pair => pair.Value > -1))
                    {
                        actualValues[pair.Value].Add(pair.Key);
                    }
                }
                // Groups are built once and reused in the node lookup, so each node refers to the
                // same group object that appears in Groups.
                List<Cluster> actual = actualValues.Select(li => new Cluster { Nodes = ListWrapper<INode>.FromList(li) }).ToList();
                var clusterInfoByNode = new GraphCore.NodeDictionary<INode, Cluster>();
                if (c > 0)
                {
                    foreach (KeyValuePair<INode, int> pair in e.Where(pair => pair.Value > -1))
                    {
                        clusterInfoByNode[pair.Key] = actual[pair.Value];
                    }
                }
                NodeGroups = new ReadOnlyMap<INode, Cluster>(clusterInfoByNode);
                Groups = ListWrapper<Cluster>.FromList(actual);
                SetCost(f);
            }
            #endregion

            /// <summary>
            /// Gets the overall cost that was computed during the grouping process.
            /// </summary>
            public double GetCost()
            {
                return cost;
            }

            private double cost;

            internal void SetCost(double c)
            {
                cost = c;
            }
        }

        #endregion
    }
}
