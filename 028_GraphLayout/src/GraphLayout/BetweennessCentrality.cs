/*
 * Computes per-node and per-edge values for a graph and returns them in a BetweennessResult,
 * together with versions scaled by the largest value and the minimum and maximum of each. Each run
 * first prepares a WeightContext: it applies the node and edge selections, copies the configured
 * edge weights and rejects weights that are not finite and positive. The filtered subgraph and
 * weights then go to AcyclicityCheck.Compute, which fills node and edge dictionaries that
 * Calculate reads back, scans and packages. ComputeAsync prepares on the calling thread and runs
 * only Calculate through TaskRunner.
 */
#pragma warning disable

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using zaldaNia.Algorithms;
using zaldaNia.Graph;

namespace GraphLayout
{
    /// <summary>
    /// Measures for each node the share it has on all shortest paths of the graph. For each edge the same is returned as well.
    /// </summary>
    public class BetweennessCentrality
    {
        /// <summary>
        /// The getter creates an empty map on first read, and the setter rejects null. Prepare
        /// reads the backing field rather than this property.
        /// </summary>
        [GraphCore.NotNullAttribute]
        public DataMap<GraphCore.IEdge, double> EdgeWeights { get { return edgeWeights ?? (edgeWeights = new DataMap<GraphCore.IEdge, double>()); } set { if (value == null) { throw new ArgumentNullException(nameof(value)); } edgeWeights = value; } }
        private DataMap<GraphCore.IEdge, double> edgeWeights;

        /// <summary>
        /// Only forwarded to AcyclicityCheck.Compute; the normalized maps in the result are built
        /// by Calculate whatever this flag is.
        /// </summary>
        [DefaultValue(true)]
        public bool Normalized { get { return normalized; } set { normalized = value; } }
        private bool normalized = true;

        /// <summary>
        /// Unlike EdgeWeights, the setter accepts null, and the next read of the getter then
        /// creates a fresh empty filter.
        /// </summary>
        [GraphCore.NotNullAttribute]
        public ItemFilter<zaldaNia.Graph.INode> NodeKeys { get { return nodeKeys ?? (nodeKeys = new ItemFilter<zaldaNia.Graph.INode>()); } set { nodeKeys = value; } }
        private ItemFilter<zaldaNia.Graph.INode> nodeKeys;

        [GraphCore.NotNullAttribute]
        public ItemFilter<GraphCore.IEdge> EdgeKeys { get { return edgeKeys ?? (edgeKeys = new ItemFilter<GraphCore.IEdge>()); } set { edgeKeys = value; } }
        private ItemFilter<GraphCore.IEdge> edgeKeys;

        [return: GraphCore.NotNullAttribute]
        public BetweennessResult Compute([GraphCore.NotNullAttribute] GraphCore.IGraph graph)
        {
            // A fresh context per call means repeated or parallel calls share no preparation
            // state.
            WeightContext context = new WeightContext();
            Prepare(graph, context);
            return Calculate(graph, context);
        }

        [return: GraphCore.NotNullAttribute]
        public Task<BetweennessResult> ComputeAsync([GraphCore.NotNullAttribute] GraphCore.IGraph graph)
        {
            // The closure carries the instance, graph and prepared context into the task, because
            // Calculate needs all three.
            BetweennessClosure closure = new BetweennessClosure();
            closure.owner = this;
            closure.graph = graph;
            closure.context = new WeightContext();
            // Preparing before Run makes invalid-weight exceptions come straight from ComputeAsync
            // rather than from the returned task.
            Prepare(closure.graph, closure.context);
            return GraphCore.TaskRunner<BetweennessResult>.Run(new Func<BetweennessResult>(closure.Invoke));
        }

        private void Prepare(GraphCore.IGraph graph, WeightContext context)
        {
            // Calculate later reads context.Nodes, context.Edges and the filterNodes and
            // filterEdges flags from this context.
            context.Initialize(graph, nodeKeys, edgeKeys);
            context.Weights = MappingExtensions.CopyMapperValues(edgeWeights, context.Edges);
            // Without a weight map no validation runs, and the null Weights reaches ToEdgeProvider
            // in Calculate.
            if (context.Weights != null)
            {
                foreach (GraphCore.IEdge edge in context.Edges)
                {
                    double weight = context.Weights[edge];
                    // This rejects zero, negative and NaN weights.
                    if (weight <= 0.0 || double.IsNaN(weight))
                    {
                        throw new InvalidOperationException("Edge weights for betweenness centrality must be finite and positive.");
                    }

                    // Positive infinity passes the first test, because it is greater than zero and
                    // not NaN, so it is caught here; negative infinity already failed the first
                    // test.
                    if (double.IsInfinity(weight))
                    {
                        throw new InvalidOperationException("Edge weights for betweenness centrality must be finite and positive.");
                    }
                }
            }
        }

        private BetweennessResult Calculate(GraphCore.IGraph graph, WeightContext context)
        {
            try
            {
                // A side whose filter flag is unset gets null instead of the selected elements.
                SubgraphView subgraph = new SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
                GraphCore.NodeDictionary<zaldaNia.Graph.INode, double> nodeValues = new GraphCore.NodeDictionary<zaldaNia.Graph.INode, double>();
                // Values that Compute writes through nodeCost and edgeCapacity are read back from
                // nodeValues and edgeValues below.
                AlgorithmCore.Cost nodeCost = subgraph.AsNodeDataMap(nodeValues);
                GraphCore.NodeDictionary<GraphCore.IEdge, double> edgeValues = new GraphCore.NodeDictionary<GraphCore.IEdge, double>();
                AlgorithmCore.Capacity edgeCapacity = subgraph.AsEdgeDataMap(edgeValues);
                AlgorithmCore.Capacity weightProvider = MappingExtensions.ToEdgeProvider(subgraph, context.Weights);
                AlgorithmCore.AcyclicityCheck.Compute(subgraph.Subgraph, nodeCost, edgeCapacity, Normalized, weightProvider);
                GraphCore.NodeDictionary<zaldaNia.Graph.INode, double> nodeCentrality = new GraphCore.NodeDictionary<zaldaNia.Graph.INode, double>();
                GraphCore.NodeDictionary<GraphCore.IEdge, double> edgeCentrality = new GraphCore.NodeDictionary<GraphCore.IEdge, double>();
                GraphCore.NodeDictionary<zaldaNia.Graph.INode, double> nodeNormalized = new GraphCore.NodeDictionary<zaldaNia.Graph.INode, double>();
                GraphCore.NodeDictionary<GraphCore.IEdge, double> edgeNormalized = new GraphCore.NodeDictionary<GraphCore.IEdge, double>();
                // The minima start at positive infinity and the maxima at negative infinity, so
                // with no entries these sentinels end up in the result unchanged.
                double minNode = double.PositiveInfinity;
                double minEdge = double.PositiveInfinity;
                double maxNode = double.NegativeInfinity;
                double maxEdge = double.NegativeInfinity;
                foreach (KeyValuePair<GraphCore.IEdge, double> entry in edgeValues.Entries())
                {
                    edgeCentrality[entry.Key] = entry.Value;
                    // For edge values 3, 1 and 5 the scan ends with minEdge 1 and maxEdge 5.
                    if (maxEdge < entry.Value)
                    {
                        maxEdge = entry.Value;
                    }

                    if (minEdge > entry.Value)
                    {
                        minEdge = entry.Value;
                    }
                }

                foreach (KeyValuePair<zaldaNia.Graph.INode, double> entry in nodeValues.Entries())
                {
                    nodeCentrality[entry.Key] = entry.Value;
                    if (maxNode < entry.Value)
                    {
                        maxNode = entry.Value;
                    }

                    if (minNode > entry.Value)
                    {
                        minNode = entry.Value;
                    }
                }

                // Scaling divides by the maximum, not by the range: values 2, 4 and 8 give 0.25,
                // 0.5 and 1. When the maximum is exactly zero, every entry gets 0 instead of
                // dividing by zero.
                foreach (KeyValuePair<GraphCore.IEdge, double> entry in edgeValues.Entries())
                {
                    edgeNormalized[entry.Key] = ((maxEdge == 0.0) ? 0.0 : (entry.Value / maxEdge));
                }

                foreach (KeyValuePair<zaldaNia.Graph.INode, double> entry in nodeValues.Entries())
                {
                    nodeNormalized[entry.Key] = ((maxNode == 0.0) ? 0.0 : (entry.Value / maxNode));
                }

                // Each of the four maps and four extremes is set here, so the result carries no
                // unset map for a caller to read.
                BetweennessResult result = new BetweennessResult();
                result.NodeCentrality = new ReadOnlyMap<zaldaNia.Graph.INode, double>(nodeCentrality);
                result.NodeNormalizedCentrality = new ReadOnlyMap<zaldaNia.Graph.INode, double>(nodeNormalized);
                result.SetMinNodeCentrality(minNode);
                result.SetMaxNodeCentrality(maxNode);
                result.EdgeCentrality = new ReadOnlyMap<GraphCore.IEdge, double>(edgeCentrality);
                result.EdgeNormalizedCentrality = new ReadOnlyMap<GraphCore.IEdge, double>(edgeNormalized);
                result.SetMinEdgeCentrality(minEdge);
                result.SetMaxEdgeCentrality(maxEdge);
                return result;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as InvalidOperationException with the same message and
                // the original as inner exception; on the async path this happens inside the task.
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Adds the copied edge weights to the selection state, so one object carries everything
        /// Prepare hands to Calculate.
        /// </summary>
        private sealed class WeightContext : ElementSelection
        {
            public GraphCore.EdgeBoundMap<GraphCore.IEdge, double> Weights;
        }

        /// <summary>
        /// Holds the state that the parameterless delegate given to TaskRunner needs.
        /// </summary>
        private sealed class BetweennessClosure
        {
            public BetweennessCentrality owner;

            public GraphCore.IGraph graph;

            public WeightContext context;

            internal BetweennessResult Invoke()
            {
                // The context was prepared by ComputeAsync, so only the calculation runs on the
                // task.
                return owner.Calculate(graph, context);
            }
        }

        /// <summary>
        /// Contains information about the node and edge betweenness centrality of all nodes and edges of a graph.
        /// </summary>
        public sealed class BetweennessResult
        {
            /// <summary>
            /// Only Calculate builds results, so callers receive filled instances and never
            /// construct their own.
            /// </summary>
            internal BetweennessResult()
            {
            }

            /// <summary>
            /// For an empty node set this returns positive infinity, the starting sentinel in
            /// Calculate.
            /// </summary>
            [SpecialName]
            public double GetMinNodeCentrality()
            {
                return minNodeCentrality;
            }

            /// <summary>
            /// Internal setters keep the extremes writable by Calculate alone, so callers see them
            /// as read-only.
            /// </summary>
            [SpecialName]
            internal void SetMinNodeCentrality(double value)
            {
                minNodeCentrality = value;
            }

            [SpecialName]
            public double GetMaxNodeCentrality()
            {
                // For an empty node set this returns negative infinity.
                return maxNodeCentrality;
            }

            [SpecialName]
            internal void SetMaxNodeCentrality(double value)
            {
                maxNodeCentrality = value;
            }

            [SpecialName]
            public double GetMinEdgeCentrality()
            {
                // For an empty edge set this returns positive infinity, and GetMaxEdgeCentrality
                // returns negative infinity.
                return minEdgeCentrality;
            }

            [SpecialName]
            internal void SetMinEdgeCentrality(double value)
            {
                minEdgeCentrality = value;
            }

            [SpecialName]
            public double GetMaxEdgeCentrality()
            {
                return maxEdgeCentrality;
            }

            [SpecialName]
            internal void SetMaxEdgeCentrality(double value)
            {
                maxEdgeCentrality = value;
            }

            /// <summary>
            /// Retrieves a map which associates every <see cref="P:zaldaNia.Graph.IGraph.Nodes" /> with its node betweenness centrality.
            /// </summary>
            [GraphCore.NotNullAttribute]
            public ReadOnlyMap<zaldaNia.Graph.INode, double> NodeCentrality
            {
                // Holds the values exactly as read back from the computation, with no scaling.
                get
                {
                    return nodeCentrality;
                }
                internal set
                {
                    nodeCentrality = value;
                }
            }

            private ReadOnlyMap<zaldaNia.Graph.INode, double> nodeCentrality;

            /// <summary>
            /// Retrieves a map which associates every <see cref="P:zaldaNia.Graph.IGraph.Nodes" /> with its normalized node betweenness centrality. The values range between 0 and 1.
            /// </summary>
            [GraphCore.NotNullAttribute]
            public ReadOnlyMap<zaldaNia.Graph.INode, double> NodeNormalizedCentrality
            {
                // Each value is the raw value divided by the largest node value, or 0 when that
                // largest value is zero.
                get
                {
                    return nodeNormalizedCentrality;
                }
                internal set
                {
                    nodeNormalizedCentrality = value;
                }
            }

            private ReadOnlyMap<zaldaNia.Graph.INode, double> nodeNormalizedCentrality;

            private double minNodeCentrality;

            private double maxNodeCentrality;

            /// <summary>
            /// Retrieves a map which associates every <see cref="P:zaldaNia.Graph.IGraph.Edges" /> with its edge betweenness centrality.
            /// </summary>
            [GraphCore.NotNullAttribute]
            public ReadOnlyMap<GraphCore.IEdge, double> EdgeCentrality
            {
                get
                {
                    return edgeCentrality;
                }
                internal set
                {
                    edgeCentrality = value;
                }
            }

            private ReadOnlyMap<GraphCore.IEdge, double> edgeCentrality;

            /// <summary>
            /// Retrieves a map which associates every <see cref="P:zaldaNia.Graph.IGraph.Edges" /> with its normalized edge betweenness centrality. The values range between 0 and 1.
            /// </summary>
            [GraphCore.NotNullAttribute]
            public ReadOnlyMap<GraphCore.IEdge, double> EdgeNormalizedCentrality
            {
                // Each value is the raw value divided by the largest edge value, or 0 when that
                // largest value is zero.
                get
                {
                    return edgeNormalizedCentrality;
                }
                internal set
                {
                    edgeNormalizedCentrality = value;
                }
            }

            private ReadOnlyMap<GraphCore.IEdge, double> edgeNormalizedCentrality;

            private double minEdgeCentrality;

            private double maxEdgeCentrality;
        }
    }
}
