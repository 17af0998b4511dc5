/*
 * Runs an iterative grouping on the selected part of a graph and returns each group as its nodes
 * plus two edge lists, mapped back to the input graph. Analyze and AnalyzeAsync share one
 * pipeline. Preprocess fills a fresh CentralityOptions from the node and edge filters and the
 * value maps. GetResults then builds a SubgraphView, calls AlgorithmHost.Oxex with the iteration
 * count and any value providers, and converts every returned group with ToElementSet. The filter
 * and value-map fields stay null until their getter is first read or they are set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    /// <summary>
    /// Divides a graph into groups of elements, optionally taking node and edge values into account.
    /// </summary>
	public 
           class CentralityAnalyzer
    {
        /// <summary>
        /// Per-node values. Preprocess reads this field directly rather than the property, so it
        /// can reach CopyMapperValues as null if NodeValues was never touched.
        /// </summary>
        private DataMap<INode, object> nodeValues;

        /// <summary>
        /// Per-edge values, created lazily by EdgeValues. Like nodeValues, Preprocess reads the
        /// field as is, so it may be null.
        /// </summary>
        private DataMap<IEdge, double> edgeValues;

        /// <summary>
        /// Node filter. Unlike the value maps, its setter accepts null, and the getter then creates
        /// a new empty filter on the next read.
        /// </summary>
        private ItemFilter<INode> nodeSelection;

        private ItemFilter<IEdge> edgeSelection;

        /// <summary>
        /// Passed unchanged to AlgorithmHost.Oxex as the iteration count. The setter does no range
        /// check.
        /// </summary>
        private int iterations = 3;

        /// <summary>
        /// Gets or sets the number of iterations.
        /// </summary>
        [DefaultValue(3)]
        public int Iterations
        {
            get
            {
                return iterations;
            }
            set
            {
                iterations = value;
            }
        }

        /// <summary>
        /// Gets or sets the values assigned to the nodes.
        /// </summary>
        [NotNull]
        public DataMap<INode, object> NodeValues
        {
            get
            {
                // Creates and keeps an empty map on first read, so callers can fill the returned
                // map in place.
                return nodeValues ?? (nodeValues = new DataMap<INode, object>());
            }
            set
            {
                // Null is rejected here, so this field can only be null before its first read or
                // write.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                nodeValues = value;
            }
        }

        /// <summary>
        /// Gets or sets the values assigned to the edges.
        /// </summary>
        [NotNull]
        public DataMap<IEdge, double> EdgeValues
        {
            get
            {
                return edgeValues ?? (edgeValues = new DataMap<IEdge, double>());
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                edgeValues = value;
            }
        }

        /// <summary>
        /// Executes the algorithm for the given graph.
        /// </summary>
        /// <param name="graph">The graph to use.</param>
        /// <returns>A <see cref="CentralityResult"/> instance that holds the groups found in the original graph.</returns>
        [NotNull]
        public 
                                                                                                    CentralityResult 
                    Analyze( [NotNull] IGraph graph)
        {
            // Each call builds a new options object, so separate analyses share no selection or
            // value state.
            CentralityOptions pre = new CentralityOptions(); 
            Preprocess(graph, pre);
            return GetResults(graph, pre);
        }

        /// <summary>
        /// Preprocess runs on the calling thread before the task is created, so its exceptions are
        /// thrown by this call itself. Only GetResults is deferred through TaskRunner.CVyG.
        /// </summary>
        [NotNull]
        public 
                                                                                                    System.Threading.Tasks.Task<CentralityResult> 
                AnalyzeAsync( [NotNull] IGraph graph)
        {
            var pre = new CentralityOptions();
            Preprocess(graph, pre);
            return TaskRunner<CentralityResult>.CVyG(() => GetResults(graph, pre));    
        }

        private CentralityResult GetResults(IGraph graph, CentralityOptions properties)
        {
            try
            {
                // When a filter flag is false, null is passed instead of the selected set for that
                // kind of element.
                var dataProvider = new SubgraphView(graph,
                    properties.filterNodes ? properties.Nodes : null,
                    properties.filterEdges ? properties.Edges : null);

                // Value providers are built only when Preprocess produced a map; otherwise null is
                // passed for that argument. The result is cast to IList<object>.
                var groups = (IList<object>) AlgorithmHost.Oxex(dataProvider.Subgraph, iterations,
                    properties.nodeValues != null ? dataProvider.AsDataProvider<INode, object>(properties.nodeValues) : null,
                    properties.edgeValues != null ? dataProvider.AsDataProvider<IEdge, double>(properties.edgeValues) : null);

                // Each group must be a PathSubgraph, or the cast throws. The catch below then
                // turns that into InvalidOperationException.
                return new CentralityResult(groups.Select(group => ToElementSet((PathSubgraph) group, dataProvider)));
            }
            catch (Exception exception)
            {
                // Any failure, including cast and mapping errors, is rethrown with the same
                // message and the caught exception as inner exception.
                throw new InvalidOperationException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Maps a group's nodes and its two edge lists from subgraph elements back to the input
        /// graph. By constructor order, the Rx0A edges become ElementSet.InEdges and the hx0p edges
        /// become OutEdges.
        /// </summary>
        private ElementSet ToElementSet(PathSubgraph group, SubgraphView dataProvider)
        {
            return new ElementSet(
                ListWrapper<INode>.FromEnumerable(group.Sx01().Select<NodeRef, INode>(node => dataProvider.ToOriginalNode(node))),
                ListWrapper<IEdge>.FromEnumerable(group.Rx0A().Select<zaldaNia.Algorithms.Edge, IEdge>(edge => dataProvider.ToOriginalEdge(edge))),
                ListWrapper<IEdge>.FromEnumerable(group.hx0p().Select<zaldaNia.Algorithms.Edge, IEdge>(edge => dataProvider.ToOriginalEdge(edge))));
        }

        /// <summary>
        /// Gets or sets the filter that selects the nodes to analyze.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> NodeSelection
        {
            get
            {
                return nodeSelection ?? (nodeSelection = new ItemFilter<INode>());
            }
            set
            {
                nodeSelection = value;
            }
        }

        /// <summary>
        /// Gets or sets the filter that selects the edges to analyze.
        /// </summary>
        [NotNull]
        public ItemFilter<IEdge> EdgeSelection
        {
            get
            {
                return edgeSelection ?? (edgeSelection = new ItemFilter<IEdge>());
            }
            set
            {
                edgeSelection = value;
            }
        }

        private void Preprocess(IGraph graph, CentralityOptions pre)
        {
            // Initialize must run first, because the two lines below read pre.Nodes and pre.Edges.
            pre.Initialize(graph, nodeSelection, edgeSelection);
            pre.nodeValues = MappingExtensions.CopyMapperValues(nodeValues, pre.Nodes);
            pre.edgeValues = MappingExtensions.CopyMapperValues(edgeValues, pre.Edges);
        }

        /// <summary>
        /// Per-call selection state plus the value maps built from pre.Nodes and pre.Edges. A null
        /// map means no provider is handed to Oxex.
        /// </summary>
        private sealed class CentralityOptions : ElementSelection
        {
            public EdgeBoundMap<INode, object> nodeValues;

            public EdgeBoundMap<IEdge, double> edgeValues;
        }

        /// <summary>
        /// Holds the groups of elements computed by the algorithm.
        /// </summary>
        public 
             sealed 
            class CentralityResult
        {
            private 
                 ListWrapper<ElementSet> 
                    elements;

            /// <summary>
            /// The Elements reference is set only here, since its setter is private.
            /// </summary>
            internal CentralityResult(IEnumerable<ElementSet> elements)
            {
                Elements = ListWrapper<ElementSet>.FromEnumerable(elements);
            }
            
            /// <summary>
            /// Gets the groups of elements.
            /// </summary>
            [NotNull]
            public 
                     ListWrapper<ElementSet> 
                Elements {
                 get {
                    return elements;
                }
                private set {
                    elements = value;
                }
            }
        }
    }
}
