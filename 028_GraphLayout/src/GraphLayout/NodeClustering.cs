using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    /// <summary>
    /// An algorithm that partitions the nodes of an <see cref="IGraph"/> instance into clusters.
    /// </summary>
    public class NodeClustering
    {
        private bool useCostWeights = true;
        /// <summary>
        /// A negative value stands for "use the node count" when the run is initialised.
        /// </summary>
        private int maximumClusterCount = -1;
        private int minimumClusterCount;
        private double quality = 1d;
        private DataMap<IEdge, double> edgeWeights;
        private ItemFilter<INode> nodeSelection;
        private ItemFilter<IEdge> edgeSelection;

        /// <summary>
        /// Gets or sets a value indicating whether edge weights are used as costs when the
        /// clustering is computed with full quality.
        /// </summary>
        /// <see cref="EdgeWeights"/>
        [DefaultValue(true)]
        public bool UseCostWeights {
            get { return useCostWeights; }
            set { useCostWeights = value; }
        }

        /// <summary>
        /// Gets or sets the minimum cluster count.
        /// </summary>
        [DefaultValue(0)]
        public int MinimumClusterCount {
            get { return minimumClusterCount; }
            set { minimumClusterCount = value; }
        }

        /// <summary>
        /// Gets or sets the maximum cluster count; a negative value means that the number of nodes is used.
        /// </summary>
        [DefaultValue(-1)]
        public int MaximumClusterCount {
            get { return maximumClusterCount; }
            set { maximumClusterCount = value; }
        }

        /// <summary>
        /// Gets or sets the edge weights.
        /// </summary>
        /// <remarks>
        /// Edge weights have to be finite and larger than 0.
        /// </remarks>
        /// <exception cref="ArgumentNullException">If set to <see langword="null"/>.</exception>
        [NotNull]
        public DataMap<IEdge, double> EdgeWeights {
            get { return edgeWeights ?? (edgeWeights = new DataMap<IEdge, double>()); }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                edgeWeights = value;
            }
        }

        /// <summary>
        /// Controls the tradeoff between computation time and quality of the result.
        /// </summary>
        /// <value>
        /// A number between 0 and 1. Values below 1 use a faster computation that ignores edge weights.
        /// </value>
        [DefaultValue(1d)]
        public double Quality {
            get { return quality; }
            set {
                // Both 0 and 1 are accepted.
                if (value > 1 || value < 0) {
                    throw new ArgumentOutOfRangeException("value", "Quality must be between 0 and 1 (inclusive).");
                }
                quality = value;
            }
        }

        /// <summary>
        /// Runs this algorithm on the <see cref="IGraph"/> instance.
        /// </summary>
        /// <param name="graph">The graph whose nodes are clustered.</param>
        /// <returns>An instance of type <see cref="ClusteringResult"/> that allows
        /// for retrieval of the node to cluster mapping as well as the clusters.</returns>
        [NotNull]
        public ClusteringResult Cluster([NotNull] IGraph graph) {
            ClusterContext context = new ClusterContext();
            Initialize(graph, context);
            return InternalRun(graph, context);
        }

        /// <summary>
        /// Runs this algorithm on the <see cref="IGraph"/> instance asynchronously.
        /// </summary>
        /// <param name="graph">The graph whose nodes are clustered.</param>
        /// <returns>A <see cref="Task{T}"/> that can be used to asynchronously compute the result.</returns>
        /// <seealso cref="Cluster(IGraph)"/>
        [NotNull]
        public Task<ClusteringResult> ClusterAsync([NotNull] IGraph graph) {
            // Settings are checked and counts are derived on the caller's thread, so invalid
            // counts or weights throw before the task starts.
            ClusterContext context = new ClusterContext();
            Initialize(graph, context);
            return TaskRunner<ClusteringResult>.StartNew(() => InternalRun(graph, context));
        }

        private ClusteringResult InternalRun(IGraph graph, ClusterContext context) {
            try {
                SubgraphView view = new SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
                NodeDictionary<INode, int> clusterIds = new NodeDictionary<INode, int>();
                // Nodes that are not written by the algorithm read -1.
                clusterIds.SetDefaultValue(-1);
                Cost clusterIdMap = view.AsNodeDataMap<int>(clusterIds);
                int count;
                double modularity;
                // Any quality below 1 takes the faster path, which ignores edge weights both for
                // clustering and for the modularity score.
                if (Quality < 1d) {
                    count = zaldaNia.Algorithms.Groups.EdgeBetweennessClustering(view.Subgraph, clusterIdMap, Quality, context.TargetClusterCount, context.MaximumClusters, false);
                    modularity = zaldaNia.Algorithms.Groups.ComputeModularity(view.Subgraph, (IDataProvider)clusterIdMap, (IDataProvider)null);
                } else {
                    // Only the full-quality path reads the copied weights. They feed both the
                    // clustering, depending on UseCostWeights, and the modularity score.
                    Capacity weights = MappingExtensions.ToEdgeProvider<double>(view, context.EdgeCosts);
                    count = zaldaNia.Algorithms.Groups.EdgeBetweennessClustering(view.Subgraph, clusterIdMap, UseCostWeights, context.TargetClusterCount, context.MaximumClusters, (IDataProvider)weights);
                    modularity = zaldaNia.Algorithms.Groups.ComputeModularity(view.Subgraph, (IDataProvider)clusterIdMap, (IDataProvider)weights);
                }
                return new ClusteringResult(count, new ReadOnlyMap<INode, int>(clusterIds), modularity);
            } catch (Exception e) {
                // All failures are rethrown as InvalidOperationException that keeps the original
                // message and inner exception.
                throw new InvalidOperationException(e.Message, e);
            }
        }

        /// <summary>
        /// Gets or sets the filter that determines which nodes are considered.
        /// </summary>
        /// <see cref="EdgeSelection"/>
        [NotNull]
        public ItemFilter<INode> NodeSelection {
            get { return nodeSelection ?? (nodeSelection = new ItemFilter<INode>()); }
            set { nodeSelection = value; }
        }

        /// <summary>
        /// Gets or sets the filter that determines which edges are considered.
        /// </summary>
        /// <see cref="NodeSelection"/>
        [NotNull]
        public ItemFilter<IEdge> EdgeSelection {
            get { return edgeSelection ?? (edgeSelection = new ItemFilter<IEdge>()); }
            set { edgeSelection = value; }
        }

        private void Initialize(IGraph graph, ClusterContext context) {
            context.Initialize(graph, nodeSelection, edgeSelection);
            // This enumerates the selected nodes once just to count them.
            int nodeCount = context.Nodes.Count();
            // The minimum is clamped to the range 0 to node count. With 6 nodes, a minimum of 10
            // becomes 6 and a minimum of -3 becomes 0.
            context.TargetClusterCount = Math.Max(0, Math.Min(nodeCount, minimumClusterCount));
            // A negative maximum becomes the node count; with 6 nodes, -1 becomes 6. A
            // non-negative maximum is used unchanged.
            context.MaximumClusters = maximumClusterCount < 0 ? nodeCount : maximumClusterCount;
            // The check compares the raw settings and is skipped when the maximum is negative. For
            // example, a minimum of 5 and a maximum of 3 throws, while 5 and -1 does not.
            if (MinimumClusterCount > MaximumClusterCount && MaximumClusterCount >= 0) {
                throw new InvalidOperationException("MinimumClusterCount may not be greater then MaximumClusterCount.");
            }
            context.EdgeCosts = MappingExtensions.CopyMapperValues<IEdge, double>(edgeWeights, context.Edges);
            if (context.EdgeCosts != null) {
                foreach (IEdge edge in context.Edges) {
                    double edgeCost = context.EdgeCosts[edge];
                    // Zero, negative, infinite and NaN weights are rejected, because the weights are
                    // used as betweenness costs.
                    if ((edgeCost <= 0) || (double.IsPositiveInfinity(edgeCost)) || double.IsNaN(edgeCost)) {
                        throw new InvalidOperationException("Edge weights for edge betweenness centrality must be finite and positive.");
                    }
                }
            }
        }

        /// <summary>
        /// Holds the state of a single run, derived in Initialize and read inside InternalRun.
        /// </summary>
        private sealed class ClusterContext : ElementSelection
        {
            public int TargetClusterCount;
            public int MaximumClusters;
            public EdgeBoundMap<IEdge, double> EdgeCosts;
        }

        /// <summary>
        /// Captures the result of the clustering.
        /// </summary>
        public sealed class ClusteringResult
        {
            private ReadOnlyMap<INode, int> clusterIndexByNode;
            private ReadOnlyMap<INode, Cluster> clusterByNode;
            private ListWrapper<Cluster> clusters;
            private double modularity;

            /// <summary>
            /// Each id in clusterIds is used as an index into the per-cluster lists, so it must lie
            /// between 0 and count - 1.
            /// </summary>
            internal ClusteringResult(int count, ReadOnlyMap<INode, int> clusterIds, double quality) {
                ClusterIndexByNode = clusterIds;
                List<List<INode>> nodeLists = new List<List<INode>>(count);
                for (int i = 0; i < count; i++) {
                    nodeLists.Add(new List<INode>());
                }
                // When count is 0 the map is not read, which leaves no clusters and an empty
                // ClusterByNode map.
                if (count > 0) {
                    foreach (KeyValuePair<INode, int> entry in clusterIds) {
                        nodeLists[entry.Value].Add(entry.Key);
                    }
                }
                // The list order follows the ids, so Clusters[i] is the cluster whose id is i.
                List<Cluster> clusterList = nodeLists.Select(nodes => new Cluster {Nodes = ListWrapper<INode>.FromList(nodes)}).ToList();
                NodeDictionary<INode, Cluster> clusterMap = new NodeDictionary<INode, Cluster>();
                if (count > 0) {
                    foreach (KeyValuePair<INode, int> entry in clusterIds) {
                        clusterMap[entry.Key] = clusterList[entry.Value];
                    }
                }
                ClusterByNode = new ReadOnlyMap<INode, Cluster>(clusterMap);
                Clusters = ListWrapper<Cluster>.FromList(clusterList);
                // Despite its name, SetQuality stores the modularity score that Modularity()
                // returns.
                SetQuality(quality);
            }

            /// <summary>
            /// Gets the map from nodes to the index of their cluster.
            /// </summary>
            [NotNull]
            public ReadOnlyMap<INode, int> ClusterIndexByNode {
                get { return clusterIndexByNode; }
                internal set { clusterIndexByNode = value; }
            }

            /// <summary>
            /// Gets the map from nodes to their cluster.
            /// </summary>
            [NotNull]
            public ReadOnlyMap<INode, Cluster> ClusterByNode {
                get { return clusterByNode; }
                internal set { clusterByNode = value; }
            }

            /// <summary>
            /// Gets the computed clusters.
            /// </summary>
            [NotNull]
            public ListWrapper<Cluster> Clusters {
                get { return clusters; }
                internal set { clusters = value; }
            }

            /// <summary>
            /// Gets the modularity of the computed clustering.
            /// </summary>
            public double Modularity() {
                return modularity;
            }

            internal void SetQuality(double value) {
                modularity = value;
            }
        }
    }
}
