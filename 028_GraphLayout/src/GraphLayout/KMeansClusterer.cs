using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using IEdge = GraphCore.IEdge;
using IGraph = GraphCore.IGraph;

namespace GraphLayout
{
    /// <summary>
    /// This algorithm determines a k-means clustering for a given graph.
    /// </summary>
    public class KMeansClusterer
    {
        #region Properties

        private DistanceMetric metric;

        /// <summary>
        /// Gets or sets the metric which should be used by this algorithm.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown if this property is set to an unknown enum value.</exception>
        [DefaultValue(DistanceMetric.SquaredEuclidean)]
        public DistanceMetric Metric
        {
            get { return metric; }
            set
            {
                // Only the three named values are accepted, because any integer can be cast to the
                // enum.
                if (value != DistanceMetric.SquaredEuclidean
                    && value != DistanceMetric.Euclidean
                    && value != DistanceMetric.Manhattan)
                {
                    throw new ArgumentException("Metric must be a valid DistanceMetric", "value");
                }
                metric = value;
            }
        }

        private int clusterCount = 1;

        /// <summary>
        /// Gets or sets the number of clusters which this algorithm generates.
        /// </summary>
        /// <value>The number of clusters that will be generated. The default value is 1.</value>
        /// <exception cref="ArgumentException">Thrown if this property is set to a non-positive value.</exception>
        [DefaultValue(1)]
        public int ClusterCount
        {
            get { return clusterCount; }
            set
            {
                // Zero and negative counts are rejected; counts larger than the node count are
                // allowed and are capped when clustering.
                if (value <= 0)
                    throw new ArgumentException("Number of clusters may not be 0 or negative.");
                clusterCount = value;
            }
        }

        private int maxIterations = 100;

        /// <summary>
        /// Gets or sets the number of iterations that will be performed by this algorithm.
        /// </summary>
        /// <value>The default value is 100.</value>
        [DefaultValue(100)]
        public int MaxIterations
        {
            get { return maxIterations; }
            set { maxIterations = value; }
        }

        private IEnumerable<PointD> initialCentroids;

        /// <summary>
        /// Gets or sets a list of points which this algorithm should use as initial cluster centroids.
        /// </summary>
        /// <value>The default value is <b>null</b>.</value>
        [GraphCore.Nullable]
        public IEnumerable<PointD> InitialCentroids
        {
            get { return initialCentroids; }
            set { initialCentroids = value; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Clusters the nodes of the given graph by their positions.
        /// </summary>
        /// <param name="graph">The graph to be clustered.</param>
        /// <returns>The clustering result and the overall distortion.</returns>
        [GraphCore.NotNull]
        public ClusterResult Cluster([GraphCore.NotNull] IGraph graph)
        {
            ClusterContext context = new ClusterContext();
            SetupDataProviders(graph, context);
            return DoCluster(graph, context);
        }

        /// <summary>
        /// Clusters the nodes of the given graph by their positions in a background task.
        /// </summary>
        /// <param name="graph">The graph to be clustered.</param>
        /// <returns>A task that yields the clustering result and the overall distortion.</returns>
        [GraphCore.NotNull]
        public Task<ClusterResult> ClusterAsync([GraphCore.NotNull] IGraph graph)
        {
            ClusterContext context = new ClusterContext();
            SetupDataProviders(graph, context);
            return GraphCore.TaskRunner<ClusterResult>.CVyG(() => DoCluster(graph, context));
        }

        private ClusterResult DoCluster(IGraph graph, ClusterContext context)
        {
            try
            {
                SubgraphView view = new SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
                var clusters = new GraphCore.NodeDictionary<INode, int>();
                // The -1 default tells nodes without a cluster apart from cluster 0.
                clusters.p3YL(-1);

                AlgorithmCore.Cost clusterIndex = view.AsNodeDataMap<int>(clusters);
                AlgorithmCore.Cost positions = view.AsNodeDataMapFromGetter<AlgorithmCore.LayoutPoint>(
                    node => GeometryExtensions.ToPointModel(GraphCore.GeometryHelper.qxov(node.Layout)));
                AlgorithmCore.Rx3x algorithmMetric = ToAlgorithmMetric(Metric);
                // The cluster count is capped at the number of selected nodes; for example, 10
                // requested clusters on 4 nodes gives 4.
                int cc = Math.Min(ClusterCount, context.Nodes.Count());
                // Null initial centroids are passed on as null; otherwise every point is converted
                // at this moment, so changing the source afterwards has no effect on this run.
                AlgorithmCore.LayoutPoint[] ccs = InitialCentroids != null ? InitialCentroids.Select(p => GeometryExtensions.ToPointModel(p)).ToArray() : null;
                int resultCount = zaldaNia.Algorithms.Groups.yc1N(view.Subgraph, clusterIndex, (AlgorithmCore.IDataProvider)positions, algorithmMetric, cc, MaxIterations, ccs);

                // Distortion is computed from the final assignment, with no edge weights.
                double distortion = zaldaNia.Algorithms.Groups.Yc1q(view.Subgraph, (AlgorithmCore.IDataProvider)clusterIndex, (AlgorithmCore.IDataProvider)null);

                var collections = new List<List<INode>>(resultCount);
                var actualClusters = new List<Cluster>(resultCount);
                // One list is created per cluster the algorithm returns, which can be fewer than
                // requested, so empty clusters still get a slot.
                for (int i = 0; i < resultCount; i++)
                {
                    var l = new List<INode>();
                    collections.Add(l);
                    actualClusters.Add(new Cluster { Nodes = ListWrapper<INode>.FromList(l) });
                }

                var actualAssignment = new GraphCore.NodeDictionary<INode, Cluster>();
                foreach (KeyValuePair<INode, int> entry in clusters.m3Ya())
                {
                    // Each index is used directly as a list position, so it must be between 0 and
                    // resultCount - 1; a remaining -1 would throw here.
                    collections[entry.Value].Add(entry.Key);
                    actualAssignment[entry.Key] = actualClusters[entry.Value];
                }

                // Centroids are kept in the same order as the clusters, so Centroids[i] belongs to
                // Clusters[i].
                List<PointD> actualCentroids = new List<PointD>(resultCount);
                var clusterCentroids = new GraphCore.NodeDictionary<Cluster, PointD>();
                foreach (Cluster cluster in actualClusters)
                {
                    // The centroid is the mean of the node centres and is recomputed here, not
                    // taken from the algorithm.
                    var centroid = ComputeCentroid(cluster);
                    actualCentroids.Add(centroid);
                    clusterCentroids[cluster] = centroid;
                }

                return new ClusterResult(clusterCentroids, distortion)
                {
                    NodeClusterIndex = new ReadOnlyMap<INode, int>(clusters),
                    NodeClusterMap = new ReadOnlyMap<INode, Cluster>(actualAssignment),
                    Clusters = ListWrapper<Cluster>.FromList(actualClusters),
                    Centroids = ListWrapper<PointD>.FromList(actualCentroids)
                };
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }

        private static PointD ComputeCentroid(Cluster cluster)
        {
            int num = cluster.Nodes.Count;
            // An empty cluster gets the origin, which avoids a division by zero.
            if (num == 0)
                return PointD.Origin;
            double sumX = 0, sumY = 0;
            cluster.Nodes.ForEach(node => {
                PointD c = GraphCore.GeometryHelper.qxov(node.Layout);
                sumX += c.X; sumY += c.Y; }
            );
            // Example: centres (0,0) and (4,2) give a centroid of (2,1).
            return new PointD(sumX / num, sumY / num);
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

        private void SetupDataProviders(IGraph graph, ClusterContext context)
        {
            context.Initialize(graph, nodeSelection, edgeSelection);
        }

        #endregion // Data Providers

        #region Supporting Classes and Enums

        /// <summary>
        /// The distance metrics supported by this algorithm.
        /// </summary>
        public enum DistanceMetric
        {
            SquaredEuclidean = 0,
            Euclidean = 1,
            Manhattan = 2
        }

        private static AlgorithmCore.Rx3x ToAlgorithmMetric(DistanceMetric value)
        {
            switch (value)
            {
                case DistanceMetric.SquaredEuclidean:
                    return AlgorithmCore.Rx3x.SquaredEuclidean;
                case DistanceMetric.Manhattan:
                    return AlgorithmCore.Rx3x.Manhattan;
                case DistanceMetric.Euclidean:
                    return AlgorithmCore.Rx3x.Euclidean;
                default:
                    // This is reached only if the field holds a value the setter would not accept.
                    throw new ArgumentException("Unknown metric", "metric");
            }
        }

        private sealed class ClusterContext : ElementSelection
        {
        }

        /// <summary>
        /// Provides the cluster results and computed clustering properties for this algorithm.
        /// </summary>
        public sealed class ClusterResult
        {
            #region Properties

            private readonly GraphCore.NodeDictionary<Cluster, PointD> centroidByCluster;

            private ReadOnlyMap<INode, int> nodeClusterIndex;

            private ReadOnlyMap<INode, Cluster> nodeClusterMap;

            private ListWrapper<Cluster> clusters;

            private ListWrapper<PointD> centroids;

            private double distortion;

            /// <summary>
            /// A cluster index for each node.
            /// </summary>
            [GraphCore.NotNull]
            public ReadOnlyMap<INode, int> NodeClusterIndex
            {
                get { return nodeClusterIndex; }
                internal set { nodeClusterIndex = value; }
            }

            /// <summary>
            /// A cluster assignment for each node.
            /// </summary>
            [GraphCore.NotNull]
            public ReadOnlyMap<INode, Cluster> NodeClusterMap
            {
                get { return nodeClusterMap; }
                internal set { nodeClusterMap = value; }
            }

            /// <summary>
            /// Provides all clusters that were generated by this algorithm.
            /// </summary>
            [GraphCore.NotNull]
            public ListWrapper<Cluster> Clusters
            {
                get { return clusters; }
                internal set { clusters = value; }
            }

            /// <summary>
            /// Provides the centroids of all clusters that were generated by this algorithm.
            /// </summary>
            [GraphCore.NotNull]
            public ListWrapper<PointD> Centroids
            {
                get { return centroids; }
                internal set { centroids = value; }
            }
            #endregion

            #region Methods
            /// <summary>
            /// Returns the centroid of a cluster.
            /// </summary>
            /// <param name="cluster">the cluster for which to query this information.</param>
            /// <returns>the location of the centroid point of specified cluster.</returns>
            [GraphCore.NotNull]
            public PointD GetCentroid([GraphCore.NotNull] Cluster cluster)
            {
                // The lookup uses the cluster instances from this result; a cluster from another
                // result is not a key.
                return centroidByCluster[cluster];
            }

            /// <summary>
            /// Returns the overall distortion that was computed during the clustering process.
            /// </summary>
            public double GetDistortion()
            {
                return distortion;
            }

            internal void SetDistortion(double value)
            {
                distortion = value;
            }

            #endregion // Methods

            #region Constructors

            internal ClusterResult([GraphCore.NotNull] GraphCore.NodeDictionary<Cluster, PointD> centroidByCluster, double distortion)
            {
                this.centroidByCluster = centroidByCluster;
                SetDistortion(distortion);
            }
            #endregion // Constructors
        }

        #endregion // Supporting Classes and Enums
    }
}
