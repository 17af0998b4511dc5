using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlgorithmCore;
using GraphCore;
using Edge = zaldaNia.Algorithms.Edge;
using Graph = zaldaNia.Algorithms.Graph;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    /// <summary>
    /// Finds the components of a graph up to a given depth, optionally taking node values into account.
    /// </summary>
    public 
           class ComponentFinder
    {
        private DataMap<INode, object> nodeValues;

        private ItemFilter<INode> nodeSelection;

        private ItemFilter<IEdge> edgeSelection;

        private int depth = 3;

        /// <summary>
        /// Gets or sets the depth of the search.
        /// </summary>
        [DefaultValue(3)]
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

        /// <summary>
        /// Gets or sets the values assigned to the nodes.
        /// </summary>
        [NotNull]
        public DataMap<INode, object> NodeValues
        {
            get
            {
                return nodeValues ?? (nodeValues = new DataMap<INode, object>());
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                nodeValues = value;
            }
        }

        /// <summary>
        /// Executes the algorithm for the given graph.
        /// </summary>
        /// <param name="graph">The graph to use.</param>
        /// <returns>A <see cref="ComponentResult"/> instance that holds the components found in the original graph.</returns>
        [NotNull]
        public 
                    ComponentResult 
                Analyze( [NotNull] IGraph graph)
        {
            // Filters and node values are copied here, before any background work, so the run does
            // not depend on later property changes.
            ComponentOptions pre = new ComponentOptions();
            Preprocess(graph, pre);
            return GetResults(graph, pre);
        }

        [NotNull]
        public 
                    System.Threading.Tasks.Task<ComponentResult> 
                AnalyzeAsync( [NotNull] IGraph graph)
        {
            // Preprocessing runs on the caller's thread; only the component search runs inside the
            // task.
            var pre = new ComponentOptions();
            Preprocess(graph, pre);
            return TaskRunner<ComponentResult>.CVyG(() => GetResults(graph, pre));
        }

        /// <summary>
        /// Searches the filtered subgraph for components up to the Depth read in Preprocess and maps
        /// them back to the original graph. Any failure is rethrown as InvalidOperationException
        /// with the same message and the cause as inner exception.
        /// </summary>
        private ComponentResult GetResults(IGraph graph, ComponentOptions options)
        {
            try
            {
                var dataProvider = new SubgraphView(graph,
                    options.filterNodes ? options.Nodes : null,
                    options.filterEdges ? options.Edges : null);
                Graph subgraph = dataProvider.Subgraph;
                // Without copied node values, null is passed so the search runs without them.
                IDataProvider values = options.nodeValues == null
                    ? null
                    : dataProvider.AsDataProvider<INode, object>(options.nodeValues);

                var components = (IList<object>) AlgorithmHost.axeP(subgraph, options.depth, values);

                // Each component is expected to be a PathSubgraph; any other type fails the cast
                // and ends up as InvalidOperationException.
                return new ComponentResult(components.Select(component => ToElementSet((PathSubgraph) component, dataProvider)));
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Converts one component into an ElementSet that refers to original nodes and edges.
        /// </summary>
        private ElementSet ToElementSet(PathSubgraph component, SubgraphView dataProvider)
        {
            return new ElementSet(
                ListWrapper<INode>.FromEnumerable(component.Sx01().Select<NodeRef, INode>(node => dataProvider.ToOriginalNode(node))),
                ListWrapper<IEdge>.FromEnumerable(component.Rx0A().Select<Edge, IEdge>(edge => dataProvider.ToOriginalEdge(edge))),
                ListWrapper<IEdge>.FromEnumerable(component.hx0p().Select<Edge, IEdge>(edge => dataProvider.ToOriginalEdge(edge))));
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

        private void Preprocess(IGraph graph, ComponentOptions pre)
        {
            pre.Initialize(graph, nodeSelection, edgeSelection);
            // Only values of the selected nodes are copied.
            pre.nodeValues = MappingExtensions.CopyMapperValues(nodeValues, pre.Nodes);
            pre.depth = depth;
        }

        private sealed class ComponentOptions : ElementSelection
        {
            public EdgeBoundMap<INode, object> nodeValues;
            public int depth;
        }

        /// <summary>
        /// Holds the components computed by the algorithm.
        /// </summary>
        public 
             sealed 
            class ComponentResult
        {
            private 
                 ListWrapper<ElementSet> 
                    components;

            internal ComponentResult(IEnumerable<ElementSet> components)
            {
                Components = ListWrapper<ElementSet>.FromEnumerable(components);
            }

            /// <summary>
            /// Gets the components.
            /// </summary>
            [NotNull]
            public 
                     ListWrapper<ElementSet> 
                Components {
                 get {
                    return components;
                }
                private set {
                    components = value;
                }
            }
        }
    }
}
