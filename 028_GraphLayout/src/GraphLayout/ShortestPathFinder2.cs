/*
 * Computes a shortest path distance for every node of a graph, with optional node and edge
 * filters, per-edge weights and minimum lengths, and a time limit. Calculate and CalculateAsync
 * both run Check on the caller's thread to fill a Parameters object, then Compute, the async form
 * inside TaskRunner. Compute builds a SubgraphView, lets AlgorithmCore.ShortestDistances write one
 * int per node into a NodeDictionary, and groups nodes with equal distance into DistanceGroup
 * objects. ShortestPathResult exposes per-node distances, per-node groups and per-distance groups
 * as read-only maps.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GraphCore;
using Graph = zaldaNia.Graph;


namespace GraphLayout
{
    /// <summary>
    /// An algorithm that calculates shortest path distances between nodes in a <see cref="IGraph">graph</see>.
    /// </summary>
    public class ShortestPathFinder2
    {
        private DataMap<IEdge, int> weights;

        /// <summary>
        /// Zero, the default, means no time limit; Compute turns any other value into whole
        /// milliseconds.
        /// </summary>
        private TimeSpan timeout;

        public TimeSpan GetTimeout()
        {
            return timeout;
        }

        public void SetTimeout(TimeSpan a)
        {
            timeout = a;
        }

        /// <summary>
        /// Per-edge weights; Check rejects any negative value among the selected edges.
        /// </summary>
        [NotNull]
        public DataMap<IEdge, int> Weights
        {
            get { return weights ?? (weights = new DataMap<IEdge, int>()); }
            set { weights = value; }
        }


        /// <summary>
        /// Per-edge minimum lengths, checked for negative values in the same way as the weights.
        /// </summary>
        private DataMap<IEdge, int> min_lengths;

        [NotNull]
        public DataMap<IEdge, int> MinimumLengths
        {
            get { return min_lengths ?? (min_lengths = new DataMap<IEdge, int>()); }
            set { min_lengths = value; }
        }

        [NotNull]
        public ShortestPathResult Calculate([NotNull] IGraph graph)
        {
            Parameters data = new Parameters();

            Check(graph, data);

            return Compute(graph, data);
        }

        /// <summary>
        /// Calculates the <see cref="ShortestPathResult"/> on a background task.
        /// </summary>
        [NotNull]
        public Task<ShortestPathResult> CalculateAsync([NotNull] IGraph graph)
        {
            Parameters data = new Parameters();

            // Check runs before the task starts, so validation errors are thrown directly by
            // CalculateAsync and not through the returned task.
            Check(graph, data);

            return TaskRunner<ShortestPathResult>.Run(() => Compute(graph, data));
        }
       
        /// <summary>
        /// Inputs for one calculation: the inherited selection plus the edge values and timeout
        /// that Check reads.
        /// </summary>
        private sealed class Parameters
            : ElementSelection
        {
            public EdgeBoundMap<IEdge, int> Weights;

            public EdgeBoundMap<IEdge, int> MinimumLengths;

            public TimeSpan Timeout;
        }


        private ItemFilter<Graph.INode> nodeFilter;
        [NotNull]
        public ItemFilter<Graph.INode> NodeFilter
        {
            get { return nodeFilter ?? (nodeFilter = new ItemFilter<Graph.INode>()); }
            set
            {
                nodeFilter = value;
            }
        }


        private ItemFilter<IEdge> edgeFilter;
        [NotNull]
        public ItemFilter<IEdge> EdgeFilter
        {
            get { return edgeFilter ?? (edgeFilter = new ItemFilter<IEdge>()); }
            set
            {
                edgeFilter = value;
            }
        }

        /// <summary>
        /// Resolves the node and edge selection and checks the edge values.
        /// </summary>
        private void Check(IGraph graph, Parameters data)
        {
            // Initialize fills data.Edges, which the value lookups and the checks below iterate.
            data.Initialize(graph, nodeFilter, edgeFilter);

            // Weights are taken only for the selected edges; when the result is null the negative
            // check is skipped.
            data.Weights = MappingExtensions.CopyMapperValues<IEdge, int>(weights, data.Edges);
            if (data.Weights != null)
            {
                foreach (IEdge current in data.Edges)
                {
                    // A single negative value aborts the whole call, e.g. weights 3, 0, -1 fail on
                    // the third edge; zero is accepted.
                    if (data.Weights[current] < 0)
                    {
                        throw new InvalidOperationException("Edge weights must not be negative.");
                    }
                }
            }
            data.MinimumLengths = MappingExtensions.CopyMapperValues<IEdge, int>(min_lengths, data.Edges);
            if (data.MinimumLengths != null)
            {
                foreach (IEdge current in data.Edges)
                {
                    if (data.MinimumLengths[current] < 0)
                    {
                        throw new InvalidOperationException("Minimum edge lengths must not be negative.");
                    }
                }
            }

            // The timeout is read here, so a later SetTimeout does not affect a calculation
            // already started.
            data.Timeout = GetTimeout();
        }

        private static ShortestPathResult Compute(IGraph a, Parameters c)
        {
            try
            {
                // Null for nodes or edges lets the view span all elements of that kind in the
                // graph.
                SubgraphView ic = new SubgraphView(a, c.filterNodes ? c.Nodes : null, c.filterEdges ? c.Edges : null);
                NodeDictionary<Graph.INode, int> dict = new NodeDictionary<Graph.INode, int>();
                // The node data map writes into dict, so the distances computed below end up in
                // dict keyed by original node.
                AlgorithmCore.Cost nodeKeysAttachedToGraph = ic.AsNodeDataMap(dict);
                // Weights and minimum lengths reach the algorithm through edge providers over the
                // subgraph.
                AlgorithmCore.Capacity edgeWeightsAttachedToEdgeMap = MappingExtensions.ToEdgeProvider<int>(ic, c.Weights);
                AlgorithmCore.Capacity edgeMinLengthsAttachedToEdgeMap = MappingExtensions.ToEdgeProvider<int>(ic, c.MinimumLengths);
                // Example: 2.5 seconds is 25,000,000 ticks, divided by 10,000 ticks per
                // millisecond gives 2500; TimeSpan.Zero becomes long.MaxValue.
                long timeoutMillis = c.Timeout == TimeSpan.Zero ? long.MaxValue : c.Timeout.Ticks / TimeSpan.TicksPerMillisecond;
                // Calculate the actual solution.
                AlgorithmCore.ShortestDistances.Compute(ic.Subgraph, nodeKeysAttachedToGraph, edgeWeightsAttachedToEdgeMap, edgeMinLengthsAttachedToEdgeMap, timeoutMillis);
                // Invert the key mapping obtained above.
                Dictionary<int, List<Graph.INode>> dictionary = new Dictionary<int, List<Graph.INode>>();
                NodeDictionary<Graph.INode, DistanceGroup> d = new NodeDictionary<Graph.INode, DistanceGroup>();
                // Groups nodes by distance: distances A=0, B=2, C=2 give {0: [A], 2: [B, C]}.
                foreach (KeyValuePair<Graph.INode, int> current in dict.Entries())
                {
                    List<Graph.INode> list;
                    if (!dictionary.TryGetValue(current.Value, out list))
                    {
                        list = dictionary[current.Value] = new List<Graph.INode>();
                    }
                    list.Add(current.Key);
                }
                NodeDictionary<int, DistanceGroup> d2 = new NodeDictionary<int, DistanceGroup>();
                // One DistanceGroup per distinct distance; every node with that distance maps to
                // the same group object in d, so B and C above share one group.
                foreach (KeyValuePair<int, List<Graph.INode>> current2 in dictionary)
                {
                    DistanceGroup group = new DistanceGroup();
                    group.SetDistance(current2.Key);
                    group.Nodes = ListWrapper<Graph.INode>.FromList(current2.Value);
                    d2[current2.Key] = group;
                    foreach (Graph.INode node in current2.Value)
                    {
                        d[node] = group;
                    }
                }
                // The node maps are keyed over all nodes of the graph, while DistanceGroups is
                // keyed over the distances that occurred.
                return new ShortestPathResult
                {
                    NodeDistances = new ReadOnlyMap<Graph.INode, int>(dict, a.GetNodes()),
                    DistanceGroups = new ReadOnlyMap<int, DistanceGroup>(d2, dictionary.Keys),
                    NodeGroups = new ReadOnlyMap<Graph.INode, DistanceGroup>(d, a.GetNodes())
                };
            }
            catch (Exception ex)
            {
                // Failures inside the computation surface as InvalidOperationException keeping the
                // original message and inner exception.
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        /// <summary>
        /// The shortest path distances of all <see cref="IGraph">graph</see> nodes.
        /// </summary>
        public sealed class ShortestPathResult
        {
            /// <summary>
            /// Compute creates the instance and sets all three maps through the internal setters.
            /// </summary>
            internal ShortestPathResult()
            {
            }

            private ReadOnlyMap<Graph.INode, int> Cze;

            /// <summary>
            /// Gets a snapshot of the shortest path lengths for all nodes in the graph.
            /// </summary>
            [NotNull]
            public ReadOnlyMap<Graph.INode, int> NodeDistances
            {
                get { return Cze; }
                internal set { Cze = value; }
            }

            private ReadOnlyMap<Graph.INode, DistanceGroup> EzM;

            /// <summary>
            /// Gets the distance group of each node in the graph.
            /// </summary>
            [NotNull]
            public ReadOnlyMap<Graph.INode, DistanceGroup> NodeGroups
            {
                get { return EzM; }
                internal set { EzM = value; }
            }

            private ReadOnlyMap<int, DistanceGroup> VzB;

            /// <summary>
            /// Gets the group of nodes for each distinct distance in the graph.
            /// </summary>
            /// <see cref="NodeGroups"/>
            /// <see cref="NodeDistances"/>
            [NotNull]
            public ReadOnlyMap<int, DistanceGroup> DistanceGroups
            {
                get { return VzB; }
                internal set { VzB = value; }
            }
        }

        #region SPResult
        /// <summary>
        /// The nodes that share the same shortest path length.
        /// </summary>
        public sealed class DistanceGroup
        {
            /// <summary>
            /// Compute creates one instance per distinct distance and sets Nodes and the distance.
            /// </summary>
            internal DistanceGroup()
            {
            }

            private ListWrapper<Graph.INode> azf;

            /// <summary>
            /// Gets the nodes that have this distance.
            /// </summary>
            [NotNull]
            public ListWrapper<Graph.INode> Nodes
            {
                get { return azf; }
                internal set { azf = value; }
            }

            /// <summary>
            /// The distance shared by all nodes in Nodes, set through SetDistance.
            /// </summary>
            private int Yzd;

            /// <summary>
            /// Gets the shortest path length of the nodes in this group.
            /// </summary>
            public int GetDistance()
            {
                return Yzd;
            }

            internal void SetDistance(int a)
            {
                Yzd = a;
            }
        }
        #endregion
    }
}
