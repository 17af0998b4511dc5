using System;

namespace zaldaNia.Algorithms
{
    /// <summary>
    /// This class provides various algorithms for computing clustered node sets for arbitrary graph structures.
    /// </summary>
    public static class Groups
    {
        private const sbyte EuclideanDistance = 0;
        private const sbyte SquaredEuclideanDistance = 1;
        private const sbyte ManhattanDistance = 2;
        private const sbyte ChebyshevDistance = 3;

        private const sbyte SingleLinkage = 0;
        private const sbyte CompleteLinkage = 1;
        private const sbyte AverageLinkage = 2;

        /// <summary>
        /// Groups the nodes of the graph so that the number of groups lies between the given minimum and maximum,
        /// taking the given edge costs into account.
        /// </summary>
        /// <param name="graph">The input graph that should be clustered.</param>
        /// <param name="clusterIDs">The result of the clustering algorithm. After calling this method, clusterID[v] provides the cluster ID of node v.</param>
        /// <param name="considerCutInCost">A flag that is passed on to the clustering algorithm.</param>
        /// <param name="minGroupCount">The minimum number of groups that should be returned by the algorithm.</param>
        /// <param name="maxGroupCount">The maximum number of groups that can be returned by the algorithm.</param>
        /// <param name="edgeCosts">The costs of the edges, or null if all edges are treated equal.</param>
        /// <returns>The number of clusters found, or 0 if the graph is empty.</returns>
        public static int groupsByCostMinimization([qAP9.NotNull] Graph graph, [qAP9.NotNull] qAP9.NqCc clusterIDs, bool considerCutInCost,
            int minGroupCount, int maxGroupCount, [qAP9.CanBeNull] qAP9.IDataProvider edgeCosts)
        {
            if (graph.fAm4())
            {
                return 0;
            }
            if (minGroupCount > maxGroupCount)
            {
                throw new ArgumentException("minGroupCount (" + minGroupCount + ") must not be greater than maxGroupCount ("
                    + maxGroupCount + ")");
            }
            if (minGroupCount > graph.qAm8())
            {
                throw new ArgumentException("minGroupCount (" + minGroupCount + ") must not be greater than graph.N() (" + graph.qAm8()
                    + ")");
            }
            if (maxGroupCount <= 0)
            {
                throw new ArgumentException("maxGroupCount (" + maxGroupCount + ") must be greater than 0");
            }
            qAP9.pqWq graphCopy = new qAP9.pqWq(graph);
            qAP9.khli.Hhlk(graph, graphCopy);

            qAP9.XqXT edgeWeights = null;
            if (edgeCosts != null)
            {
                edgeWeights = graphCopy.Cjb0();
                graphCopy.b((qAP9.WVYw)graphCopy.Cjbp(), edgeCosts, (qAP9.CAMh)edgeWeights);
            }
            qAP9.NqCc copyClusterIDs = graphCopy.IjbT();
            graphCopy.a((qAP9.WVYw)graphCopy.Vjbm(), (qAP9.IDataProvider)clusterIDs, (qAP9.CAMh)copyClusterIDs);
            int groupCount = new qAP9.EqoC().a(graphCopy, copyClusterIDs, minGroupCount, maxGroupCount, considerCutInCost,
                (qAP9.IDataProvider)edgeWeights);
            graphCopy.c(graph.Vjbm(), copyClusterIDs, clusterIDs);
            return groupCount;
        }

        /// <summary>
        /// Groups the nodes of the graph so that the number of groups lies between the given minimum and maximum.
        /// </summary>
        /// <param name="graph">The graph instance to be clustered.</param>
        /// <param name="clusterIDs">The node map to integer IDs of the communities in which the node is contained.
        /// Its values are also used as the initial grouping.</param>
        /// <param name="performanceLimit">A value between 0 and 1 that is passed on to the clustering algorithm.
        /// Values outside of this range are replaced by 0.5.</param>
        /// <param name="minGroupCount">Specifies the minimum number of final clusters.</param>
        /// <param name="maxGroupCount">Specifies the maximum number of final clusters.</param>
        /// <param name="respectInitialGroups">Specifies whether edges between nodes of different initial groups are
        /// ignored.</param>
        /// <returns>The number of communities found, or 0 if the graph is empty.</returns>
        public static int groupsByModularity([qAP9.NotNull] Graph graph, [qAP9.NotNull] qAP9.NqCc clusterIDs, double performanceLimit,
            int minGroupCount, int maxGroupCount, bool respectInitialGroups)
        {
            if (graph.fAm4())
            {
                return 0;
            }
            if (minGroupCount > maxGroupCount)
            {
                throw new ArgumentException("minGroupCount (" + minGroupCount + ") must not be greater than maxGroupCount ("
                    + maxGroupCount + ")");
            }
            if (minGroupCount > graph.qAm8())
            {
                throw new ArgumentException("minGroupCount (" + minGroupCount + ") must not be greater than graph.N() (" + graph
                    .qAm8() + ")");
            }
            if (maxGroupCount <= 0)
            {
                throw new ArgumentException("maxGroupCount (" + maxGroupCount + ") must be greater than 0");
            }
            qAP9.pqWq graphCopy = new qAP9.pqWq(graph);
            qAP9.khli.Hhlk(graph, graphCopy);

            qAP9.NqCc copyClusterIDs = graphCopy.IjbT();
            graphCopy.a((qAP9.WVYw)graphCopy.Vjbm(), (qAP9.IDataProvider)clusterIDs, (qAP9.CAMh)copyClusterIDs);
            qAP9.chOO hider = new qAP9.chOO(graphCopy);
            hider.uY62();
            if (respectInitialGroups)
            {
                for (qAP9.fqJR edgeCursor = graphCopy.Cjbp(); edgeCursor.vj5N(); edgeCursor.fj57())
                {
                    Edge edge = edgeCursor.SjnK;
                    if (copyClusterIDs.GetInt(edge.Source) != copyClusterIDs.GetInt(edge.Target))
                    {
                        hider.xjbP(edge);
                    }
                }
            }
            qAP9.SqW7 builder = new qAP9.SqW7();
            double limit;
            if (performanceLimit < 0.0 || performanceLimit > 1.0)
            {
                limit = 0.5;
            }
            else
            {
                limit = performanceLimit;
            }
            builder.a(limit);
            builder.c(minGroupCount);
            builder.b(maxGroupCount);
            int groupCount = builder.a(graphCopy, copyClusterIDs);
            graphCopy.c(graph.Vjbm(), copyClusterIDs, clusterIDs);
            return groupCount;
        }

        /// <summary>
        /// Groups the nodes of the given graph based on its connected and biconnected components.
        /// </summary>
        /// <param name="graph">The given graph.</param>
        /// <param name="groupIDs">The result after calling this method. After calling this method,
        /// groupID[v] provides the group ID of node v.</param>
        /// <returns>The number of groups.</returns>
        public static int findGroupsOfNodes([qAP9.NotNull] Graph graph, [qAP9.NotNull] qAP9.NqCc groupIDs)
        {
            if (qAP9.ihRE.nhRi(graph))
            {
                return findGroupsInConnectedGraph(graph, groupIDs);
            }
            qAP9.pqWq graphCopy = new qAP9.pqWq(graph);
            qAP9.NqCc copyGroupIDs = graphCopy.IjbT();
            qAP9.NqCc componentIDs = graphCopy.IjbT();
            int componentCount = qAP9.AhRC.qhRt(graphCopy, componentIDs);
            qAP9.GhOA componentHider = new qAP9.GhOA(graphCopy, componentIDs);
            componentHider.bY6B();
            int groupCount = 0;
            int offset = 0;
            for (int i = 0; i < componentCount; i++)
            {
                componentHider.OY6v((object)i);
                int componentGroups = findGroupsInConnectedGraph(graphCopy, copyGroupIDs);
                if (componentGroups == 0)
                {
                    componentGroups = 1;
                }
                groupCount += componentGroups;
                for (qAP9.gqJh nodeCursor = graphCopy.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
                {
                    qAP9.rAp6 node = nodeCursor.qjnJ;
                    copyGroupIDs.SetInt(node, copyGroupIDs.GetInt(node) + offset);
                }
                offset = groupCount;
            }
            componentHider.xY6i();
            graphCopy.c(graph.Vjbm(), copyGroupIDs, groupIDs);
            return groupCount;
        }

        private static int findGroupsInConnectedGraph(Graph graph, qAP9.NqCc groupIDs)
        {
            qAP9.NqCc componentOfNode = qAP9.uhOT.WhOe(new object[graph.qAm8()]);
            qAP9.NqCc isCutNode = qAP9.uhOT.EhOE(new bool[graph.qAm8()]);
            qAP9.XqXT componentOfEdge = qAP9.uhOT.KhOi(new int[graph.E]);
            int componentCount = qAP9.AhRC.WhRD(graph, componentOfEdge, isCutNode);
            if (componentCount < 1)
            {
                return 0;
            }
            qAP9.Phhn[] components = qAP9.AhRC.IhR8(graph, componentOfEdge, componentCount);
            qAP9.Mqfm.a((System.Array)components, (System.Collections.Generic.IComparer<object>)new ComponentSizeComparer());
            for (int i = 0; i < components.Length; i++)
            {
                qAP9.Phhn component = components[i];
                if (component.Count > 1)
                {
                    for (qAP9.fqJR edgeCursor = component.thhs(); edgeCursor.vj5N(); edgeCursor.fj57())
                    {
                        Edge edge = edgeCursor.SjnK;
                        object representative = component.Vhha();
                        componentOfNode.Set(edge.Source, representative);
                        componentOfNode.Set(edge.Target, representative);
                    }
                }
            }
            System.Collections.Generic.IDictionary<object, object> groupOfRepresentative = new qAP9.Bqwq();
            int groupCount = 0;
            for (qAP9.gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
            {
                object representative = componentOfNode.Get(nodeCursor.qjnJ);
                int? group;
                if (representative == null)
                {
                    group = groupCount++;
                }
                else
                {
                    group = (int?)groupOfRepresentative[representative];
                    if (!group.HasValue)
                    {
                        group = groupCount++;
                        groupOfRepresentative[representative] = group;
                    }
                }
                groupIDs.SetInt(nodeCursor.qjnJ, qAP9.gqw7.b((IConvertible)group));
            }
            return groupCount;
        }

        /// <summary>
        /// Computes groups of nodes by label propagation.
        /// </summary>
        /// <param name="graph">The graph that should be clustered.</param>
        /// <param name="finalLabel">The resulting node labels.</param>
        /// <param name="initialLabel">Optional map for mapping nodes to their initial label,
        /// may be <see langword="null"/>.</param>
        /// <param name="nodeWeight">Optional weights of the nodes, may be <see langword="null"/>.</param>
        /// <param name="edgeWeight">Optional weights of the edges, may be <see langword="null"/>.</param>
        /// <param name="edgeDirectedness">Optional directedness values of the edges, may be
        /// <see langword="null"/>.</param>
        /// <returns>The number of clusters found.</returns>
        public static int groupsByLabelPropagation([qAP9.NotNull] Graph graph, [qAP9.NotNull] qAP9.NqCc finalLabel,
            [qAP9.CanBeNull] qAP9.IDataProvider initialLabel = null, [qAP9.CanBeNull] qAP9.IDataProvider nodeWeight = null, [qAP9.CanBeNull] qAP9.IDataProvider edgeWeight = null,
            [qAP9.CanBeNull] qAP9.IDataProvider edgeDirectedness = null)
        {
            return qAP9.DqJD.a(graph, initialLabel, nodeWeight, edgeWeight, edgeDirectedness, finalLabel,
                100);
        }

        /// <summary>
        /// Detects the community structure of the graph based on edge betweenness.
        /// </summary>
        /// <param name="graph">The input graph.</param>
        /// <param name="communityIndex">Holds the community indices after applying this method.</param>
        /// <param name="edgeWeight">The edge weights. Optional, may be <see langword="null"/>.</param>
        /// <returns>The number of communities found.</returns>
        public static int groupsByEdgeBetweenness([qAP9.NotNull] Graph graph, [qAP9.NotNull] qAP9.NqCc communityIndex,
            [qAP9.CanBeNull] qAP9.IDataProvider edgeWeight = null)
        {
            return new qAP9.QqJS().a(graph, communityIndex, edgeWeight, (qAP9.IDataAcceptor)null);
        }

        /// <summary>
        /// Computes the modularity of the given assignment of nodes to communities.
        /// </summary>
        /// <param name="graph">Graph instance that holds the supplied information.</param>
        /// <param name="communityIndex">Node data provider that stores the community indices.</param>
        /// <param name="edgeWeight">Edge data provider that stores weight values. If not specified, all edges are
        /// assumed to have weight of 1.</param>
        /// <returns>The modularity, or 0 if the graph has no nodes.</returns>
        public static double communitySubgraphQuality([qAP9.NotNull] Graph graph, [qAP9.NotNull] qAP9.IDataProvider communityIndex,
            [qAP9.CanBeNull] qAP9.IDataProvider edgeWeight = null)
        {
            if (communityIndex == null)
            {
                throw new ArgumentException(
                    "No valid data provider for the community indices is given.");
            }
            if (graph.yAmf() == 0)
            {
                return 0.0;
            }
            qAP9.IDataProvider weights;
            if (edgeWeight != null)
            {
                weights = edgeWeight;
            }
            else
            {
                weights = qAP9.Jh3E.oh3x((object)1d);
            }
            qAP9.chOO hider = new qAP9.chOO(graph);
            hider.UY6e();
            qAP9.Bqwq nodesOfCommunity = new qAP9.Bqwq();
            qAP9.NqCc weightedDegree = qAP9.uhOT.chOk();
            qAP9.NqCc clusterIndex = qAP9.uhOT.chOk();
            normalizeCommunityIndices(graph, communityIndex, clusterIndex);

            int communityCount = int.MinValue;
            for (qAP9.gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
            {
                qAP9.rAp6 node = nodeCursor.qjnJ;
                int index = clusterIndex.GetInt(node);
                communityCount = Math.Max(communityCount, index);
                if (nodesOfCommunity[index] == null)
                {
                    nodesOfCommunity[index] = new qAP9.Cqsf();
                }
                ((qAP9.Cqsf)nodesOfCommunity[index]).Add(node);
                double degree = 0.0;
                for (qAP9.fqJR edgeCursor = node.QApv(); edgeCursor.vj5N(); edgeCursor.fj57())
                {
                    degree += weights.GetDouble(edgeCursor.SjnK);
                }
                weightedDegree.SetDouble(node, degree);
            }
            communityCount++;

            qAP9.Bqwq internalWeight = new qAP9.Bqwq();
            qAP9.Bqwq degreeSum = new qAP9.Bqwq();
            for (int i = 0; i < communityCount; i++)
            {
                internalWeight[i] = 0d;
                degreeSum[i] = 0d;
                for (qAP9.gqJh nodeCursor = ((qAP9.Cqsf)nodesOfCommunity[i]).iqsw(); nodeCursor.vj5N(); nodeCursor.fj57())
                {
                    addValue(degreeSum, i, weightedDegree.GetDouble(nodeCursor.qjnJ));
                }
            }

            double totalWeight = 0.0;
            for (qAP9.fqJR edgeCursor = graph.Cjbp(); edgeCursor.vj5N(); edgeCursor.fj57())
            {
                Edge edge = edgeCursor.SjnK;
                double weight = weights.GetDouble(edge);
                int sourceIndex = clusterIndex.GetInt(edge.Source);
                int targetIndex = clusterIndex.GetInt(edge.Target);
                if (sourceIndex == targetIndex)
                {
                    addValue(internalWeight, sourceIndex, weight);
                }
                totalWeight += weight;
            }

            double modularity = 0.0;
            qAP9.Cqsf[] communities = qAP9.QqJS.a(graph, (qAP9.IDataProvider)clusterIndex, communityCount);
            for (int i = 0; i < communities.Length; i++)
            {
                qAP9.Cqsf nodes = (qAP9.Cqsf)nodesOfCommunity[i];
                if (totalWeight > 0.0 && nodes.Count > 0)
                {
                    double inner = qAP9.gqw7.f((IConvertible)(double?)internalWeight[i]);
                    double degrees = qAP9.gqw7.f((IConvertible)(double?)degreeSum[i]);
                    modularity += inner / totalWeight - Math.Pow(degrees / (2d * totalWeight), 2d);
                }
            }
            hider.xY6i();
            return modularity;
        }

        private static void addValue(qAP9.Bqwq map, int key, double value)
        {
            double sum = qAP9.gqw7.f((IConvertible)(double?)map[key]) + value;
            map[key] = sum;
        }

        private static int normalizeCommunityIndices(Graph graph, qAP9.IDataProvider communityIndex, qAP9.NqCc clusterIndex)
        {
            int nextIndex = 0;
            if (graph.yAmf() != 0)
            {
                qAP9.Bqwq indices = new qAP9.Bqwq();
                for (qAP9.gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
                {
                    qAP9.rAp6 node = nodeCursor.qjnJ;
                    int key = communityIndex.GetInt(node);
                    if (indices[key] == null)
                    {
                        indices[key] = nextIndex;
                        nextIndex++;
                    }
                    int? index = (int?)indices[key];
                    clusterIndex.SetInt(node, qAP9.gqw7.b((IConvertible)index));
                }
            }
            return nextIndex - 1;
        }

        private static double averageClusteringCoefficient(Graph graph, bool directed, qAP9.IDataProvider coefficientMap)
        {
            double weightedSum = 0.0;
            int weightSum = 0;
            for (qAP9.gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
            {
                qAP9.rAp6 n = nodeCursor.qjnJ;
                double weight;
                if (n.EApx() > 1)
                {
                    if (!directed)
                    {
                        weight = n.EApx() * (n.EApx() - 1) * 0.5;
                    }
                    else
                    {
                        weight = n.EApx() * (n.EApx() - 1);
                    }
                }
                else
                {
                    weight = 1.0;
                }
                weightSum = (int)(weightSum + weight);
                weightedSum += weight * coefficientMap.GetDouble(n);
            }
            return weightedSum / weightSum;
        }

        /// <summary>
        /// Builds the hierarchy of clusters of the given graph using the given distances and linkage.
        /// </summary>
        /// <param name="graph">The graph to be clustered.</param>
        /// <param name="distances">Specifies the distance for any two nodes in the graph.</param>
        /// <param name="linkageMetric">Specifies the linkage used to compute distances between clusters.</param>
        /// <returns>The resulting cluster hierarchy, or <see langword="null"/> if the graph is empty.</returns>
        [qAP9.CanBeNull]
        public static Dendrogram groupsByHierarchicalClustering([qAP9.NotNull] Graph graph, [qAP9.NotNull] Distances distances,
            qAP9.LhRP linkageMetric)
        {
            return HierarchicalClustering.buildDendrogram(graph, distances, (sbyte) linkageMetric);
        }

        /// <summary>
        /// Computes clusters by cutting the cluster hierarchy at the given distance threshold.
        /// </summary>
        /// <param name="graph">The graph to be clustered.</param>
        /// <param name="clusterIDs">The NodeMap where the results of the clustering will be placed.</param>
        /// <param name="distances">Specifies the distance for any two nodes in the graph.</param>
        /// <param name="linkageMetric">Specifies the linkage used to compute distances between clusters.</param>
        /// <param name="distanceThreshold">The distance threshold. Negative values are treated as zero.</param>
        /// <returns>The number of clusters found.</returns>
        public static int groupsByCompleteLinkage(
            [qAP9.NotNull] Graph graph,
            [qAP9.NotNull] qAP9.NqCc clusterIDs,
            [qAP9.NotNull] Distances distances,
            qAP9.LhRP linkageMetric,
            double distanceThreshold)
        {
            return HierarchicalClustering.clusterByThreshold(graph, clusterIDs, distances, distanceThreshold, (sbyte) linkageMetric);
        }

        /// <summary>
        /// Computes the given number of clusters by cutting the cluster hierarchy.
        /// </summary>
        /// <param name="graph">The graph to be clustered.</param>
        /// <param name="k">The number of clusters, must be greater than zero and not larger than the number of nodes.</param>
        /// <param name="clusterIDs">The NodeMap where the results of the clustering will be placed.</param>
        /// <param name="distances">Specifies the distance for any two nodes in the graph.</param>
        /// <param name="linkageMetric">Specifies the linkage used to compute distances between clusters.</param>
        /// <returns>The number of clusters found.</returns>
        public static int groupsBySingleLinkage(
            [qAP9.NotNull] Graph graph,
            int k,
            [qAP9.NotNull] qAP9.NqCc clusterIDs,
            [qAP9.NotNull] Distances distances,
            qAP9.LhRP linkageMetric)
        {
            return HierarchicalClustering.clusterByCount(graph, k, clusterIDs, distances, (sbyte) linkageMetric);
        }

        /// <summary>
        /// Generates a partitioning of the given graph based on a k-means method.
        /// </summary>
        /// <param name="graph">The graph to be clustered.</param>
        /// <param name="clusterIDs">The NodeMap where the results of the clustering are to be placed.</param>
        /// <param name="nodePositions">The node map for the 2D node coordinates used for node distance computation.</param>
        /// <param name="metric">The distance metric used for node distance computation.</param>
        /// <param name="k">The number of clusters.</param>
        /// <param name="recalculateInterval">The maximum number of times the algorithm re-calculates the centroids
        /// and assigns the nodes to their closest centroid.</param>
        /// <param name="centroids">The initial centroids; if not all of them are given, the centroids are chosen
        /// from the node positions.</param>
        /// <returns>The number of clusters found.</returns>
        public static int groupsByKMeansClustering(
            [qAP9.NotNull] Graph graph,
            [qAP9.NotNull] qAP9.NqCc clusterIDs,
            [qAP9.NotNull] qAP9.IDataProvider nodePositions,
            qAP9.ihRq metric,
            int k,
            int recalculateInterval = 100,
            [qAP9.NotNull] qAP9.fhpl[] centroids = null)
        {
            if (centroids == null)
            {
                centroids = new qAP9.fhpl[k];
            }
            return new KMeansClustering(graph, clusterIDs, nodePositions, (sbyte) metric, k, recalculateInterval, centroids).run();
        }

        /// <summary>
        /// Computes the clustering coefficient of the nodes of the given graph.
        /// </summary>
        /// <param name="graph">The graph for which we compute the coefficient.</param>
        /// <param name="coefficientMap">The result after calling this method.</param>
        /// <param name="isDirected">Specifies whether the graph is directed.</param>
        /// <returns>The clustering coefficient of the graph.</returns>
        public static double clusteringCoefficient([qAP9.NotNull] Graph graph, [qAP9.NotNull] qAP9.NqCc coefficientMap, bool isDirected)
        {
            return qAP9.Wqon.a(graph, coefficientMap, isDirected, (qAP9.IDataProvider)null);
        }

        internal static double computeDistance(qAP9.fhpl first, qAP9.fhpl second, sbyte metric)
        {
            switch (metric)
            {
                case ChebyshevDistance:
                    return Math.Max(Math.Abs(first.rhp3 - second.rhp3), Math.Abs(first.LhpO - second.LhpO));
                case SquaredEuclideanDistance:
                    return Math.Pow(first.rhp3 - second.rhp3, 2) + Math.Pow(first.LhpO - second.LhpO, 2);
                case EuclideanDistance:
                    return first.XhpR(second);
                case ManhattanDistance:
                    return Math.Abs(first.rhp3 - second.rhp3) + Math.Abs(first.LhpO - second.LhpO);
                default:
                    throw new ArgumentException("Unsupported distance metric: " + metric.ToString());
            }
        }

        private sealed class ComponentSizeComparer : System.Collections.Generic.IComparer<object>
        {
            public ComponentSizeComparer()
            {
            }

            public int Compare(object first, object second)
            {
                return ((qAP9.Phhn) first).Count - ((qAP9.Phhn) second).Count;
            }
        }

        private class KMeansClustering
        {
            #region Fields

            private Graph graph;
            private qAP9.NqCc clusterIDs;
            private qAP9.IDataProvider nodePositions;
            private sbyte metric;
            private int clusterCount;
            private int maxIterations;
            private qAP9.fhpl[] centroids;

            #endregion

            public KMeansClustering(Graph graph, qAP9.NqCc clusterIDs, qAP9.IDataProvider nodePositions, sbyte metric, int k,
                int maxIterations, qAP9.fhpl[] centroids)
            {
                this.graph = graph;
                this.clusterIDs = clusterIDs;
                this.nodePositions = nodePositions;
                this.metric = metric;
                if (k > graph.yAmf())
                {
                    clusterCount = graph.yAmf() <= 2
                        ? 2
                        : graph.yAmf()/2;
                }
                else
                {
                    clusterCount = k;
                }
                this.maxIterations = maxIterations;
                this.centroids = centroids;
            }

            public virtual int run()
            {
                qAP9.Lqf3 clusters = new qAP9.Lqf3();
                initClusters(clusters);
                initCentroids();
                assignNodes(clusters);
                bool changed = true;
                int iteration = 0;
                while (changed && iteration < maxIterations)
                {
                    for (int i = 0; i < clusters.Count; i++)
                    {
                        qAP9.Lqf3 cluster = (qAP9.Lqf3) clusters[i];
                        centroids[i] = computeCentroid(cluster);
                    }
                    clearClusters(clusters);
                    changed = assignNodes(clusters);
                    iteration++;
                }
                removeEmptyClusters(clusters);
                for (int k = 0; k < clusters.Count; ++k)
                {
                    qAP9.Lqf3 cluster = (qAP9.Lqf3) clusters[k];
                    for (int m = 0; m < cluster.Count; ++m)
                    {
                        qAP9.rAp6 node = (qAP9.rAp6) cluster[m];
                        clusterIDs.SetInt(node, k);
                    }
                }
                return clusters.Count;
            }

            #region Private functions

            private void clearClusters(qAP9.Lqf3 clusters)
            {
                qAP9.IIterator iterator = clusters.ri();
                while (iterator.HasNext())
                {
                    ((qAP9.Lqf3) iterator.Next()).Clear();
                }
            }

            private void initClusters(qAP9.Lqf3 clusters)
            {
                for (int i = 0; i < clusterCount; ++i)
                {
                    clusters.Add(new qAP9.Lqf3());
                }
                for (qAP9.gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
                {
                    clusterIDs.SetInt(nodeCursor.qjnJ, 0);
                }
            }

            private void initCentroids()
            {
                int definedCentroids = 0;
                for (int i = 0; i < centroids.Length; i++)
                {
                    if (centroids[i] != null)
                    {
                        definedCentroids++;
                    }
                }
                if (definedCentroids == clusterCount)
                {
                    return;
                }
                centroids = new qAP9.fhpl[clusterCount];
                qAP9.rAp6[] nodes = graph.DAmL();
                qAP9.SqD1 random = new qAP9.SqD1(42L);
                for (int j = 0; j < clusterCount; j++)
                {
                    centroids[j] = (qAP9.fhpl) nodePositions.Get(nodes[random.ejsh(nodes.Length)]);
                }
            }

            private qAP9.fhpl computeCentroid(qAP9.Lqf3 cluster)
            {
                double sumX = 0.0;
                double sumY = 0.0;
                int count = cluster.Count;
                for (int i = 0; i < count; ++i)
                {
                    qAP9.rAp6 node = (qAP9.rAp6) cluster[i];
                    sumX += ((qAP9.fhpl) nodePositions.Get(node)).rhp3;
                    sumY += ((qAP9.fhpl) nodePositions.Get(node)).LhpO;
                }
                if (count == 0)
                {
                    return new qAP9.fhpl(0.0, 0.0);
                }
                return new qAP9.fhpl(sumX/count, sumY/count);
            }

            private bool assignNodes(qAP9.Lqf3 clusters)
            {
                bool changed = false;
                for (qAP9.gqJh nodeCursor = graph.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
                {
                    qAP9.rAp6 node = nodeCursor.qjnJ;
                    qAP9.fhpl position = (qAP9.fhpl) nodePositions.Get(node);
                    double minDistance = Groups.computeDistance(position, centroids[0], metric);
                    int closest = 0;
                    for (int l = 1; l < centroids.Length; l++)
                    {
                        double distance = Groups.computeDistance(position, centroids[l], metric);
                        if (minDistance >= distance)
                        {
                            minDistance = distance;
                            closest = l;
                        }
                    }
                    ((qAP9.Lqf3) clusters[closest]).Add(node);
                    if (closest != clusterIDs.GetInt(node))
                    {
                        clusterIDs.SetInt(node, closest);
                        changed = true;
                    }
                }
                return changed;
            }

            private void removeEmptyClusters(qAP9.Lqf3 clusters)
            {
                qAP9.IIterator iterator = clusters.ri();
                while (iterator.HasNext())
                {
                    if (((qAP9.Lqf3) iterator.Next()).rr())
                    {
                        iterator.Remove();
                    }
                }
            }

            #endregion
        }

        private class HierarchicalClustering
        {
            internal static int clusterByCount(Graph graph, int clusterCount, qAP9.NqCc clusterIDs, Distances distances, sbyte linkage)
            {
                Dendrogram dendrogram = buildDendrogram(graph, distances, linkage);
                if (clusterCount <= 0 || clusterCount > graph.qAm8())
                {
                    throw new ArgumentException("Maximum number of clusters must be greater than zero and smaller than" +
                        "or equal to the number of nodes in the given graph.");
                }
                if (dendrogram == null)
                {
                    return 0;
                }
                if (clusterCount == 1)
                {
                    for (qAP9.gqJh nodeCursor = dendrogram.nodes(); nodeCursor.vj5N(); nodeCursor.fj57())
                    {
                        qAP9.rAp6 original = dendrogram.getOriginalNode(nodeCursor.qjnJ);
                        if (original != null)
                        {
                            clusterIDs.SetInt(original, 0);
                        }
                    }
                    return 1;
                }
                int count = 1;
                while (count < clusterCount)
                {
                    dendrogram.removeNode(dendrogram.lastNode());
                    qAP9.Cqsf[] components = dendrogram.getComponents();
                    count = components.Length;
                    if (count >= clusterCount)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            for (qAP9.gqJh nodeCursor = components[i].iqsw(); nodeCursor.vj5N(); nodeCursor.fj57())
                            {
                                qAP9.rAp6 original = dendrogram.getOriginalNode(nodeCursor.qjnJ);
                                if (original != null)
                                {
                                    clusterIDs.SetInt(original, i);
                                }
                            }
                        }
                    }
                }
                return count;
            }

            internal static int clusterByThreshold(Graph graph, qAP9.NqCc clusterIDs, Distances distances, double threshold, sbyte linkage)
            {
                Dendrogram dendrogram = buildDendrogram(graph, distances, linkage);
                if (dendrogram == null)
                {
                    return 0;
                }
                if (threshold < 0.0)
                {
                    threshold = 0.0;
                }
                for (qAP9.gqJh nodeCursor = dendrogram.nodes(); nodeCursor.vj5N(); nodeCursor.fj57())
                {
                    qAP9.rAp6 node = nodeCursor.qjnJ;
                    if (dendrogram.getDissimilarityValue(node) > threshold)
                    {
                        dendrogram.removeNode(node);
                    }
                }
                qAP9.Cqsf[] components = dendrogram.getComponents();
                for (int i = 0; i < components.Length; i++)
                {
                    for (qAP9.gqJh nodeCursor = components[i].iqsw(); nodeCursor.vj5N(); nodeCursor.fj57())
                    {
                        qAP9.rAp6 node = nodeCursor.qjnJ;
                        if (dendrogram.getOriginalNode(node) != null)
                        {
                            clusterIDs.SetInt(dendrogram.getOriginalNode(node), i);
                        }
                    }
                }
                return components.Length;
            }

            internal static Dendrogram buildDendrogram(Graph graph, Distances distances, sbyte linkage)
            {
                if (linkage != AverageLinkage && linkage != SingleLinkage && linkage != CompleteLinkage)
                {
                    throw new ArgumentException("Unknown linkage");
                }
                if (graph.fAm4())
                {
                    return null;
                }
                int nodeCount = graph.yAmf();
                double[][] distanceMatrix = (double[][])qAP9.gqw7.a(typeof(double), nodeCount, nodeCount);
                int row = 0;
                for (qAP9.gqJh rowCursor = graph.Vjbm(); rowCursor.vj5N(); rowCursor.fj57())
                {
                    qAP9.rAp6 source = rowCursor.qjnJ;
                    int column = 0;
                    for (qAP9.gqJh columnCursor = graph.Vjbm(); columnCursor.vj5N(); columnCursor.fj57())
                    {
                        double distance = distances.getDistance(source, columnCursor.qjnJ);
                        distanceMatrix[row][column] = distance >= 0.0 ? distance : 0.0;
                        column++;
                    }
                    row++;
                }
                double[] dissimilarities = new double[graph.qAm8()];
                double[][] matrix = copyMatrix(distanceMatrix);
                qAP9.Bqwq clusterOfIndex = new qAP9.Bqwq();
                Dendrogram dendrogram = new Dendrogram();
                System.Collections.Generic.IDictionary<object, object> clustersOfLevel = new qAP9.Bqwq();
                qAP9.Bqwq dendrogramNodeOfCluster = new qAP9.Bqwq();
                int level = 0;
                qAP9.rAp6[] nodes = graph.DAmL();
                qAP9.Lqf3 initialClusters = new qAP9.Lqf3();
                for (int i = 0; i < matrix.Length; i++)
                {
                    qAP9.Cqsf clusterNodes = new qAP9.Cqsf();
                    qAP9.rAp6 node = nodes[i];
                    clusterNodes.Add(node);
                    Cluster cluster = new Cluster(clusterNodes, 0);
                    cluster.level = level;
                    initialClusters.Add(cluster);
                    clusterOfIndex[i] = cluster;
                    qAP9.rAp6 leaf = dendrogram.createNode();
                    dendrogram.setLevel(leaf, i);
                    dendrogram.setDissimilarityValue(leaf, dissimilarities[i]);
                    dendrogram.setOriginalNode(leaf, node);
                    qAP9.Cqsf[] leafNodes = new qAP9.Cqsf[1];
                    leafNodes[0] = new qAP9.Cqsf(node);
                    dendrogram.setClusterNodes(leaf, leafNodes);
                    dendrogramNodeOfCluster[cluster] = leaf;
                }
                clustersOfLevel[level] = initialClusters;
                dissimilarities[0] = 0.0;
                int[] nearest = findNearestNeighbors(matrix, linkage);
                for (int step = 0; step < matrix.Length - 1; step++)
                {
                    level++;
                    qAP9.fl0g pair = new qAP9.fl0g();
                    double dissimilarity = findClosestPair(matrix, pair);
                    if (linkage == AverageLinkage)
                    {
                        dissimilarity /= 2.0;
                    }
                    dissimilarities[level] = dissimilarity;
                    int first = qAP9.gqw7.a(pair.X);
                    int second = qAP9.gqw7.a(pair.Y);
                    Cluster firstCluster = (Cluster)clusterOfIndex[first];
                    Cluster secondCluster = (Cluster)clusterOfIndex[second];
                    qAP9.Lqf3 previousClusters = (qAP9.Lqf3)clustersOfLevel[level - 1];
                    qAP9.Lqf3 currentClusters = new qAP9.Lqf3();
                    for (int i = 0; i < previousClusters.Count; ++i)
                    {
                        Cluster cluster = (Cluster)previousClusters[i];
                        if (!cluster.Equals(firstCluster) && !cluster.Equals(secondCluster))
                        {
                            currentClusters.Add(cluster);
                        }
                    }
                    Cluster merged = firstCluster.copy();
                    merged.addAll(secondCluster);
                    currentClusters.Add(merged);
                    clustersOfLevel[level] = currentClusters;
                    clusterOfIndex[second] = merged;
                    qAP9.rAp6 firstChild = (qAP9.rAp6)dendrogramNodeOfCluster[firstCluster];
                    qAP9.rAp6 secondChild = (qAP9.rAp6)dendrogramNodeOfCluster[secondCluster];
                    qAP9.rAp6 parent = dendrogram.createNode();
                    dendrogram.setDissimilarityValue(parent, dissimilarity);
                    dendrogram.setLevel(parent, level);
                    dendrogram.createEdge(parent, firstChild);
                    dendrogram.createEdge(parent, secondChild);
                    qAP9.Cqsf[] childNodes = new qAP9.Cqsf[2];
                    childNodes[0] = firstCluster.nodes;
                    childNodes[1] = secondCluster.nodes;
                    dendrogramNodeOfCluster[merged] = parent;
                    dendrogram.setClusterNodes(parent, childNodes);
                    for (int i = 0; i < matrix.Length; i++)
                    {
                        qAP9.Cqsf otherNodes = ((Cluster)clusterOfIndex[i]).nodes;
                        qAP9.Cqsf secondNodes = secondCluster.nodes;
                        qAP9.Cqsf firstNodes = firstCluster.nodes;
                        double distance;
                        if (linkage == AverageLinkage)
                        {
                            distance = mergedDistance(distanceMatrix, otherNodes, secondNodes, firstNodes, linkage);
                        }
                        else
                        {
                            distance = mergedDistance(matrix, otherNodes, secondNodes, firstNodes, linkage);
                        }
                        if (matrix[i][second] == double.PositiveInfinity)
                        {
                            continue;
                        }
                        if (linkage == AverageLinkage)
                        {
                            matrix[i][second] = distance / (otherNodes.Count * (firstNodes.Count + secondNodes.Count));
                        }
                        else
                        {
                            matrix[i][second] = distance;
                        }
                        matrix[second][i] = matrix[i][second];
                    }
                    matrix[second][second] = double.PositiveInfinity;
                    for (int i = 0; i < matrix.Length; i++)
                    {
                        matrix[i][first] = double.PositiveInfinity;
                        matrix[first][i] = double.PositiveInfinity;
                    }
                    for (int i = 0; i < matrix.Length; i++)
                    {
                        if (nearest[i] == first)
                        {
                            nearest[i] = second;
                        }
                        int current = nearest[second];
                        bool closer = linkage == CompleteLinkage
                            ? matrix[second][i] > matrix[second][current]
                            : matrix[second][i] < matrix[second][current];
                        if (closer)
                        {
                            nearest[second] = i;
                        }
                    }
                }
                dendrogram.setRoot(dendrogram.getNodeArray()[dendrogram.NodeCount - 1]);
                return dendrogram;
            }

            private static double[][] copyMatrix(double[][] matrix)
            {
                double[][] copy = new double[matrix.Length][];
                for (int c = 0; c < matrix.Length; c++)
                {
                    copy[c] = new double[matrix[c].Length];
                    for (int d = 0; d < matrix[c].Length; d++)
                    {
                        copy[c][d] = matrix[c][d];
                    }
                }
                return copy;
            }

            private static double mergedDistance(double[][] matrix, qAP9.Cqsf cluster, qAP9.Cqsf first, qAP9.Cqsf second, sbyte linkage)
            {
                double result;
                if (linkage != SingleLinkage)
                {
                    if (linkage != CompleteLinkage)
                    {
                        result = 0.0;
                    }
                    else
                    {
                        result = double.Epsilon;
                    }
                }
                else
                {
                    result = double.MaxValue;
                }
                double c = linkageDistance(matrix, cluster, first, linkage, result);
                double d = linkageDistance(matrix, cluster, second, linkage, result);
                if (linkage != SingleLinkage)
                {
                    if (linkage != CompleteLinkage)
                    {
                        result = c + d;
                    }
                    else
                    {
                        result = Math.Max(c, d);
                    }
                }
                else
                {
                    result = Math.Min(c, d);
                }
                return result;
            }

            private static double linkageDistance(double[][] matrix, qAP9.Cqsf first, qAP9.Cqsf second, sbyte linkage, double value)
            {
                for (qAP9.gqJh e = first.iqsw(); e.vj5N(); e.fj57())
                {
                    qAP9.rAp6 f = e.qjnJ;
                    for (qAP9.gqJh g = second.iqsw(); g.vj5N(); g.fj57())
                    {
                        qAP9.rAp6 h = g.qjnJ;
                        double i = matrix[f.mApJ()][h.mApJ()];
                        if (linkage != SingleLinkage)
                        {
                            if (linkage != CompleteLinkage)
                            {
                                value += i;
                            }
                            else if (matrix[f.mApJ()][h.mApJ()] != double.PositiveInfinity)
                            {
                                value = Math.Max(i, value);
                            }
                        }
                        else
                        {
                            value = Math.Min(i, value);
                        }
                    }
                }
                return value;
            }

            private static int[] findNearestNeighbors(double[][] matrix, sbyte linkage)
            {
                int[] nearest = new int[matrix.Length];
                for (int row = 0; row < matrix.Length; row++)
                {
                    int best = 0;
                    for (int column = 0; column < matrix[row].Length; column++)
                    {
                        if (linkage == SingleLinkage
                            || (linkage == CompleteLinkage && matrix[row][column] > matrix[row][best])
                            || (linkage == AverageLinkage && matrix[row][column] < matrix[row][best]))
                        {
                            best = column;
                        }
                    }
                    nearest[row] = best;
                }
                return nearest;
            }

            private static double findClosestPair(double[][] matrix, qAP9.fl0g pair)
            {
                double minimum = 2147483647.0;
                for (int c = 0; c < matrix.Length; c++)
                {
                    for (int d = 0; d < c; d++)
                    {
                        if (!(matrix[c][d] < minimum))
                        {
                            continue;
                        }
                        minimum = matrix[c][d];
                        pair.Hje1(c, d);
                    }
                }
                return minimum;
            }
        }

        private class Cluster
        {
            internal qAP9.Cqsf nodes;
            internal int level;

            private Cluster()
            {
                nodes = new qAP9.Cqsf();
                level = 0;
            }

            internal Cluster(qAP9.Cqsf nodes, int level)
            {
                this.nodes = nodes;
                this.level = level;
            }

            internal Cluster copy()
            {
                Cluster copy = new Cluster();
                copy.level = level;
                qAP9.gqJh cursor = Nodes.iqsw();
                while (cursor.vj5N())
                {
                    qAP9.rAp6 node = cursor.qjnJ;
                    copy.add(node);
                    cursor.fj57();
                }
                return copy;
            }

            public virtual qAP9.Cqsf Nodes
            {
                get { return nodes; }
            }

            internal void addAll(Cluster other)
            {
                qAP9.gqJh cursor = other.nodes.iqsw();
                while (cursor.vj5N())
                {
                    qAP9.rAp6 node = cursor.qjnJ;
                    nodes.Add(node);
                    cursor.fj57();
                }
            }

            private void add(qAP9.rAp6 node)
            {
                nodes.Add(node);
            }
        }

        /// <summary>
        /// Holds the hierarchy of clusters computed by the hierarchical clustering.
        /// </summary>
        public class Dendrogram
        {
            private readonly Graph graph;
            private qAP9.rAp6 root;
            private qAP9.NqCc levels;
            private qAP9.Bqwq nodeOfLevel;
            private qAP9.NqCc originalNodes;
            private qAP9.NqCc dissimilarityValues;
            private qAP9.NqCc clusterNodes;
            private int maxLevel;

            internal Dendrogram()
            {
                graph = new Graph();
                levels = qAP9.uhOT.chOk();
                nodeOfLevel = new qAP9.Bqwq();
                originalNodes = qAP9.uhOT.chOk();
                dissimilarityValues = qAP9.uhOT.chOk();
                clusterNodes = qAP9.uhOT.chOk();
            }

            /// <summary>
            /// Gets the root node of the hierarchy.
            /// </summary>
            [qAP9.NotNull]
            public virtual qAP9.rAp6 Root
            {
                get { return root; }
            }

            internal void setRoot(qAP9.rAp6 node)
            {
                root = node;
            }

            /// <summary>
            /// Returns the child nodes of the given node.
            /// </summary>
            /// <param name="parent">The parent node.</param>
            /// <returns>The children of the parent node.</returns>
            [qAP9.NotNull]
            public virtual qAP9.Cqsf getChildren([qAP9.NotNull] qAP9.rAp6 parent)
            {
                return new qAP9.Cqsf(parent.LApb());
            }

            internal void setLevel(qAP9.rAp6 node, int level)
            {
                maxLevel = Math.Max(maxLevel, level);
                levels.SetInt(node, level);
                nodeOfLevel[level] = node;
            }

            /// <summary>
            /// Returns the level of a given node.
            /// </summary>
            /// <param name="node">The node whose level is to be determined.</param>
            /// <returns>The level of the node.</returns>
            public virtual int getLevel([qAP9.NotNull] qAP9.rAp6 node)
            {
                return levels.GetInt(node);
            }

            /// <summary>
            /// Returns the node of the given level.
            /// </summary>
            /// <param name="level">The level.</param>
            /// <returns>The node of the given level.</returns>
            [qAP9.CanBeNull]
            public virtual qAP9.rAp6 getNodeOfLevel(int level)
            {
                if (level < 0)
                {
                    throw new ArgumentException("Invalid level input");
                }
                else if (level > NodeCount - 1)
                {
                    throw new ArgumentException("Invalid level input");
                }
                else
                {
                    return (qAP9.rAp6) nodeOfLevel[level];
                }
            }

            internal void setOriginalNode(qAP9.rAp6 node, qAP9.rAp6 original)
            {
                originalNodes.Set(node, original);
            }

            /// <summary>
            /// Gets the node of the clustered graph that the given leaf node stands for.
            /// </summary>
            /// <param name="node">A node of the hierarchy.</param>
            /// <returns>The node of the clustered graph, or <see langword="null"/> if the given node is not a leaf.</returns>
            [qAP9.CanBeNull]
            public virtual qAP9.rAp6 getOriginalNode([qAP9.NotNull] qAP9.rAp6 node)
            {
                return (qAP9.rAp6) originalNodes.Get(node);
            }

            internal void setDissimilarityValue(qAP9.rAp6 node, double value)
            {
                dissimilarityValues.SetDouble(node, value);
            }

            /// <summary>
            /// Returns the distance at which the clusters of the given node were merged.
            /// </summary>
            /// <param name="node">The cluster node.</param>
            /// <returns>The distance value of the given node.</returns>
            public virtual double getDissimilarityValue([qAP9.NotNull] qAP9.rAp6 node)
            {
                return dissimilarityValues.GetDouble(node);
            }

            internal void setClusterNodes(qAP9.rAp6 node, qAP9.Cqsf[] nodes)
            {
                clusterNodes.Set(node, nodes);
            }

            /// <summary>
            /// Returns the node sets of the clusters that were merged into the given node.
            /// </summary>
            /// <param name="node">The cluster node.</param>
            /// <returns>The node sets of the merged clusters.</returns>
            [qAP9.NotNull]
            public virtual qAP9.Cqsf[] getClusterNodes([qAP9.NotNull] qAP9.rAp6 node)
            {
                return (qAP9.Cqsf[]) clusterNodes.Get(node);
            }

            /// <summary>
            /// Checks whether the given node is a leaf of the hierarchy.
            /// </summary>
            /// <param name="node">The node to check.</param>
            /// <returns><see langword="true" /> if the node stands for a node of the clustered graph; otherwise,
            /// <see langword="false" />.</returns>
            /// <seealso cref="getOriginalNode"/>
            public virtual bool isLeaf([qAP9.NotNull] qAP9.rAp6 node)
            {
                return getOriginalNode(node) != null;
            }

            /// <summary>
            /// Gets the number of nodes of the hierarchy.
            /// </summary>
            public virtual int NodeCount
            {
                get { return graph.yAmf(); }
            }

            /// <summary>
            /// Gets the number of levels of the hierarchy.
            /// </summary>
            public virtual int LevelCount
            {
                get { return maxLevel + 1; }
            }

            internal qAP9.rAp6 lastNode()
            {
                return graph.FApl;
            }

            internal void removeNode(qAP9.rAp6 node)
            {
                graph.ejbq(node);
            }

            internal qAP9.rAp6 createNode()
            {
                return graph.tjbA();
            }

            internal Edge createEdge(qAP9.rAp6 source, qAP9.rAp6 target)
            {
                return graph.fjbV(source, target);
            }

            internal qAP9.gqJh nodes()
            {
                return graph.Vjbm();
            }

            internal virtual qAP9.rAp6[] getNodeArray()
            {
                return graph.DAmL();
            }

            internal qAP9.Cqsf[] getComponents()
            {
                return qAP9.AhRC.XhRr(graph);
            }
        }

        /// <summary>
        /// Computes the distance between any two nodes.
        /// </summary>
        public interface Distances
        {
            double getDistance([qAP9.NotNull] qAP9.rAp6 n1, [qAP9.NotNull] qAP9.rAp6 n2);
        }
    }
}
