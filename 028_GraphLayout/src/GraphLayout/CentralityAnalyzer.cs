/*
 * Passes a graph, optionally narrowed to filtered nodes and edges, to AlgorithmHost.gxeE together
 * with Depth and optional per-node values and per-edge weights, and returns each PathSubgraph it
 * yields as an ElementSet of the original graph's elements. Calculate and CalculateAsync both
 * build a fresh CalculationContext through PrepareContext, then call RunCalculation, which builds
 * a SubgraphView, runs gxeE on view.Subgraph and maps the results back through the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GraphLayout
{
    public class CentralityAnalyzer
    {
        private DataMap<global::zaldaNia.Graph.INode, object> nodeValues;
        private DataMap<global::GraphCore.IEdge, double> edgeWeights;
        private ItemFilter<global::zaldaNia.Graph.INode> sourceNodes;
        private ItemFilter<global::GraphCore.IEdge> sourceEdges;
        /// <summary>
        /// Defaults to 3, matching the initializer of the depth field; the setter checks no range,
        /// so gxeE receives whatever value was set.
        /// </summary>
        [global::System.ComponentModel.DefaultValue(3)]
        public int Depth
        {
            get
            {
                return depth;
            }
            set
            {
                depth = value;
            }
        }
        [global::GraphCore.NotNull]
        public DataMap<global::zaldaNia.Graph.INode, object> NodeValues
        {
            get
            {
                // Created on first read, so callers can fill the map without assigning one.
                // PrepareContext reads the field directly, so the field stays null if this
                // property is never read or set.
                return nodeValues ?? (nodeValues = new global::GraphLayout.DataMap<global::zaldaNia.Graph.INode, object>());
            }
            set
            {
                // Null is rejected here, unlike SourceNodes and SourceEdges, whose setters accept
                // null.
                if (value == null)
                {
                    throw new global::System.ArgumentNullException("value");
                }
                nodeValues = value;
            }
        }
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
        [global::GraphCore.NotNull]
        public CentralityResult Calculate([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
        {
            // A new context per call keeps one run's selection and copied values apart from
            // another run's.
            global::GraphLayout.CentralityAnalyzer.CalculationContext context = new global::GraphLayout.CentralityAnalyzer.CalculationContext();
            PrepareContext(graph, context);
            return RunCalculation(graph, context);
        }
        [global::GraphCore.NotNull]
        public Task<CentralityResult> CalculateAsync([global::GraphCore.NotNull] global::GraphCore.IGraph graph)
        {
            var context = new global::GraphLayout.CentralityAnalyzer.CalculationContext();
            // PrepareContext, with the filtering and CopyMapperValues calls, runs on the calling
            // thread before the task is created; only RunCalculation is deferred, and it reads
            // depth when it runs.
            PrepareContext(graph, context);
            return global::GraphCore.TaskRunner<CentralityResult>.CVyG(() => RunCalculation(graph, context));
        }
        private CentralityResult RunCalculation(global::GraphCore.IGraph graph, global::GraphLayout.CentralityAnalyzer.CalculationContext context)
        {
            try
            {
                // The selected nodes or edges are passed only where the context flags that filter
                // as active, and null is passed otherwise; the view later maps subgraph elements
                // back to the original graph.
                var view = new global::GraphLayout.SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
                // A null value or weight map from PrepareContext becomes a null provider; the gxeE
                // result is cast to IList<object> and each item to PathSubgraph.
                return new CentralityResult(
                    ((global::System.Collections.Generic.IList<object>)global::AlgorithmCore.AlgorithmHost.gxeE(view.Subgraph, depth, context.NodeValues != null ? view.AsDataProvider<global::zaldaNia.Graph.INode, object>(context.NodeValues) : null, context.EdgeWeights != null ? view.AsDataProvider<global::GraphCore.IEdge, double>(context.EdgeWeights) : null))
                        .Select(item => CreateElementSet((global::AlgorithmCore.PathSubgraph)item, view)));
            }
            catch (global::System.Exception exception)
            {
                // Failures raised inside the try leave as InvalidOperationException with the same
                // message and the original exception as the inner one.
                throw new InvalidOperationException(exception.Message, exception);
            }
        }
        private ElementSet CreateElementSet(global::AlgorithmCore.PathSubgraph subgraph, global::GraphLayout.SubgraphView view)
        {
            // The three lists go in this order: Sx01 nodes, then Rx0A edges, then hx0p edges, each
            // translated from view.Subgraph back to the original graph's elements.
            return new ElementSet(
                ListWrapper<global::zaldaNia.Graph.INode>.FromEnumerable(subgraph.Sx01().Select(node => view.ToOriginalNode(node))),
                ListWrapper<global::GraphCore.IEdge>.FromEnumerable(subgraph.Rx0A().Select(edge => view.ToOriginalEdge(edge))),
                ListWrapper<global::GraphCore.IEdge>.FromEnumerable(subgraph.hx0p().Select(edge => view.ToOriginalEdge(edge))));
        }
        [global::GraphCore.NotNull]
        public ItemFilter<global::zaldaNia.Graph.INode> SourceNodes
        {
            get
            {
                // Null may be assigned; the next read creates a new filter, but PrepareContext
                // passes the field itself, which may then be null.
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
        private void PrepareContext(global::GraphCore.IGraph graph, global::GraphLayout.CentralityAnalyzer.CalculationContext context)
        {
            // Both copies read context.Nodes and context.Edges, so they must run after Initialize.
            context.Initialize(graph, sourceNodes, sourceEdges);
            context.NodeValues = global::GraphLayout.MappingExtensions.CopyMapperValues<global::zaldaNia.Graph.INode, object>(nodeValues, context.Nodes);
            context.EdgeWeights = global::GraphLayout.MappingExtensions.CopyMapperValues<global::GraphCore.IEdge, double>(edgeWeights, context.Edges);
        }
        private int depth = 3;
        /// <summary>
        /// Adds the copied node values and edge weights to the inherited selection; a null map
        /// means gxeE gets no provider of that kind.
        /// </summary>
        private sealed class CalculationContext : global::GraphLayout.ElementSelection
        {
            public global::GraphCore.EdgeBoundMap<global::zaldaNia.Graph.INode, object> NodeValues;
            public global::GraphCore.EdgeBoundMap<global::GraphCore.IEdge, double> EdgeWeights;
            public CalculationContext()
            {
            }
        }
        public sealed class CentralityResult
        {
            private ListWrapper<global::GraphLayout.ElementSet> values;
            internal CentralityResult(System.Collections.Generic.IEnumerable<global::GraphLayout.ElementSet> items)
            {
                // Values is set once here; the private setter keeps other code from replacing the
                // list.
                Values = ListWrapper<global::GraphLayout.ElementSet>.FromEnumerable(items);
            }
            [global::GraphCore.NotNull]
            public ListWrapper<global::GraphLayout.ElementSet> Values
            {
                get
                {
                    return values;
                }
                private set
                {
                    values = value;
                }
            }
        }
    }
}
