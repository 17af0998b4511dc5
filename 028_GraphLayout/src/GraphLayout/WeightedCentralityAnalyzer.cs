/*
 * Scores each selected node by summing the weights of the edges it leaves, enters, or both, as
 * chosen by the two Consider flags; when no weights are supplied, each edge counts as 1. Calculate
 * and CalculateAsync build a WeightContext through PrepareContext, which requires at least one
 * direction, applies the SourceNodes and SourceEdges filters, and copies and checks the weights.
 * RunCalculation then adds up the raw scores, gives unconnected nodes 0, tracks the minimum and
 * maximum, and divides by the maximum to produce normalized scores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GraphLayout
{
    public class WeightedCentralityAnalyzer
    {
        private DataMap<global::GraphCore.IEdge, double> edgeWeights;
        /// <summary>
        /// False by default, while considerIncomingEdges starts true, so an untouched analyzer
        /// counts only incoming edges.
        /// </summary>
        private bool considerOutgoingEdges;
        private ItemFilter<global::zaldaNia.Graph.INode> sourceNodes;
        private ItemFilter<global::GraphCore.IEdge> sourceEdges;
        [global::GraphCore.NotNull]
        public DataMap<global::GraphCore.IEdge, double> EdgeWeights
        {
            get
            {
                return edgeWeights ?? (edgeWeights = new global::GraphLayout.DataMap<global::GraphCore.IEdge, double>());
            }
            set
            {
                if (value == null)
                {
                    throw new global::System.ArgumentNullException("value");
                }
                edgeWeights = value;
            }
        }
        public bool GetConsiderOutgoingEdges()
        {
            return considerOutgoingEdges;
        }
        public void SetConsiderOutgoingEdges(bool value)
        {
            considerOutgoingEdges = value;
        }
        public bool GetConsiderIncomingEdges()
        {
            return considerIncomingEdges;
        }
        public void SetConsiderIncomingEdges(bool value)
        {
            considerIncomingEdges = value;
        }
        [global::GraphCore.NotNull]
        public ItemFilter<global::zaldaNia.Graph.INode> SourceNodes
        {
            get
            {
                return sourceNodes ?? (sourceNodes = new global::GraphLayout.ItemFilter<global::zaldaNia.Graph.INode>());
            }
            set
            {
                sourceNodes = value;
            }
        }
        [global::GraphCore.NotNull]
        public ItemFilter<global::GraphCore.IEdge> SourceEdges
        {
            get
            {
                return sourceEdges ?? (sourceEdges = new global::GraphLayout.ItemFilter<global::GraphCore.IEdge>());
            }
            set
            {
                sourceEdges = value;
            }
        }
        [global::GraphCore.NotNull]
        public WeightedCentralityResult Calculate([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
        {
            global::GraphLayout.WeightedCentralityAnalyzer.WeightContext context = new global::GraphLayout.WeightedCentralityAnalyzer.WeightContext();
            PrepareContext(graph, context);
            return RunCalculation(graph, context);
        }
        [global::GraphCore.NotNull]
        public Task<WeightedCentralityResult> CalculateAsync([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
        {
            var context = new global::GraphLayout.WeightedCentralityAnalyzer.WeightContext();
            PrepareContext(graph, context);
            // PrepareContext runs synchronously here, so its validation exceptions are thrown by
            // this call itself, not through the returned task.
            return global::GraphCore.TaskRunner<WeightedCentralityResult>.CVyG(() => RunCalculation(graph, context));
        }
        private void PrepareContext(global::GraphCore.IGraph graph, global::GraphLayout.WeightedCentralityAnalyzer.WeightContext context)
        {
            // At least one direction is required; otherwise an InvalidOperationException is thrown
            // before the context is initialized.
            if (GetConsiderOutgoingEdges() || GetConsiderIncomingEdges())
            {
                context.Initialize(graph, sourceNodes, sourceEdges);
                context.Weights = global::GraphLayout.MappingExtensions.CopyMapperValues<global::GraphCore.IEdge, double>(edgeWeights, context.Edges);
                // A null weight map makes RunCalculation count each edge as 1. Otherwise every
                // selected edge's weight must be strictly positive, so a weight of 0 fails just as
                // a negative one does.
                if (context.Weights != null)
                {
                    foreach (var edge in context.Edges)
                    {
                        if (context.Weights[edge] <= 0)
                        {
                            throw new InvalidOperationException("Edge weights for weight centrality must be positive.");
                        }
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("ConsiderIncomingEdges and ConsiderOutgoingEdges may not both be false.");
            }
        }
        private WeightedCentralityResult RunCalculation(global::GraphCore.IGraph graph, global::GraphLayout.WeightedCentralityAnalyzer.WeightContext context)
        {
            var scores = new global::GraphCore.NodeDictionary<global::zaldaNia.Graph.INode, double>();
            var minimum = double.PositiveInfinity;
            var maximum = double.NegativeInfinity;
            var unweighted = context.Weights == null;
            foreach (var edge in context.Edges)
            {
                if (GetConsiderOutgoingEdges())
                {
                    // An edge whose source endpoint is not a node yields null here and aborts the
                    // run with InvalidGraphException.
                    var source = global::GraphCore.EdgeEndpoints.GetSourceIndex(edge);
                    if (source == null)
                    {
                        throw new global::AlgorithmCore.InvalidGraphException("Graph contains edge to edge connections");
                    }
                    // Example with both directions on: edge A→B of weight 2 adds 2 to A here and 2
                    // to B below, and a self-loop on A of weight 1 adds 1 twice, giving A a total
                    // of 2.
                    scores[source] = scores[source] + (unweighted ? 1 : context.Weights[edge]);
                }
                if (GetConsiderIncomingEdges())
                {
                    var target = global::GraphCore.EdgeEndpoints.GetTargetIndex(edge);
                    if (target == null)
                    {
                        throw new global::AlgorithmCore.InvalidGraphException("Graph contains edge to edge connections");
                    }
                    scores[target] = scores[target] + (unweighted ? 1 : context.Weights[edge]);
                }
            }
            // Records which nodes received a score so that the next loop can give the remaining
            // context nodes 0; the minimum and maximum here are taken over the scored entries
            // only.
            var scoredNodes = new HashSet<global::zaldaNia.Graph.INode>();
            foreach (var entry in scores.m3Ya())
            {
                scoredNodes.Add(entry.Key);
                var value = entry.Value;
                if (maximum < value)
                {
                    maximum = value;
                }
                if (minimum > value)
                {
                    minimum = value;
                }
            }
            foreach (var node in context.Nodes)
            {
                if (!scoredNodes.Contains(node))
                {
                    // A selected node with no counted edge gets 0, and the minimum drops to 0,
                    // since every accumulated score is positive.
                    scores[node] = 0;
                    minimum = 0;
                }
            }
            // Both bounds are still infinite when nothing was scored, for example with an empty
            // selection, and they collapse to 0. With nodes but no counted edges, the minimum is
            // already 0 and only the maximum is reset.
            if (minimum == double.PositiveInfinity)
            {
                minimum = 0;
            }
            if (maximum == double.NegativeInfinity)
            {
                maximum = 0;
            }
            scores.p3YL(-1d);
            var normalizedScores = new global::GraphCore.NodeDictionary<global::zaldaNia.Graph.INode, double>();
            normalizedScores.p3YL(-1d);
            foreach (var entry in scores.m3Ya())
            {
                // Each score is divided by the largest, so the top node gets 1. Example: A 5, B 2,
                // C 3 and isolated D 0 give a maximum of 5, a minimum of 0, and normalized scores
                // 1, 0.4, 0.6 and 0. A maximum of 0 means no edge was counted, and every
                // normalized score is set to 0 rather than divided.
                normalizedScores[entry.Key] = maximum == 0 ? 0 : entry.Value / maximum;
            }
            // Both maps are exposed only through ReadOnlyMap wrappers, and the bounds are stored
            // through internal setters.
            var result = new WeightedCentralityResult
            {
                NodeScores = new global::GraphLayout.ReadOnlyMap<global::zaldaNia.Graph.INode, double>(scores),
                NormalizedScores = new global::GraphLayout.ReadOnlyMap<global::zaldaNia.Graph.INode, double>(normalizedScores),
            };
            result.SetMinimum(minimum);
            result.SetMaximum(maximum);
            return result;
        }
        private bool considerIncomingEdges = true;
        /// <summary>
        /// Adds the copied edge weights to the inherited selection; null means each edge counts as
        /// 1.
        /// </summary>
        private class WeightContext : ElementSelection
        {
            public global::GraphCore.EdgeBoundMap<global::GraphCore.IEdge, double> Weights;
        }
        /// <summary>
        /// Holds the raw and normalized node scores and the bounds from one run; its setters are
        /// internal, so only the analyzer fills it.
        /// </summary>
        public sealed class WeightedCentralityResult
        {
            private ReadOnlyMap<global::zaldaNia.Graph.INode, double> nodeScores;
            private ReadOnlyMap<global::zaldaNia.Graph.INode, double> normalizedScores;
            private double maximum;
            private double minimum;
            internal WeightedCentralityResult()
            {
            }
            [global::GraphCore.NotNull]
            public ReadOnlyMap<global::zaldaNia.Graph.INode, double> NodeScores
            {
                get
                {
                    return nodeScores;
                }
                internal set
                {
                    nodeScores = value;
                }
            }
            [global::GraphCore.NotNull]
            public ReadOnlyMap<global::zaldaNia.Graph.INode, double> NormalizedScores
            {
                get
                {
                    return normalizedScores;
                }
                internal set
                {
                    normalizedScores = value;
                }
            }
            public double GetMaximum()
            {
                return maximum;
            }
            internal void SetMaximum(double value)
            {
                maximum = value;
            }
            public double GetMinimum()
            {
                return minimum;
            }
            internal void SetMinimum(double value)
            {
                minimum = value;
            }
        }
    }
}
