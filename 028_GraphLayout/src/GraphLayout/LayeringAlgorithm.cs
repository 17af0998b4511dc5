using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using AlgorithmCore;
using GraphCore;
using zaldaNia.Algorithms;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using IEdge = GraphCore.IEdge;
using IGraph = GraphCore.IGraph;

namespace GraphLayout
{
    /// <summary>
    /// A component that assigns the nodes of the graph to hierarchical layers starting from the specified
    /// core nodes of the graph.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The goal of this component is to order the nodes in hierarchical layers starting with the
    /// <see cref="CoreNodes"/> and then radiating out to the rest of the graph.
    /// </para>
    /// <para>
    /// For directed graphs, you can set the <see cref="Direction">Direction</see> to indicate along which
    /// edges the layers should go.
    /// </para>
    /// </remarks>
    public class LayeringAlgorithm
    {
        /// <summary>
        /// Holds the value of LayerCount, which rejects negatives; zero or less means no limit, and
        /// every later check tests layersToBuild &lt;= 0 to choose the unlimited path.
        /// </summary>
        private int layersToBuild; // 0 - infinite
        private ItemFilter<INode> coreNodes;
        private EdgeDirection direction = EdgeDirection.Undirected;
        private ItemFilter<INode> ShortCoreNodes;
        private ItemFilter<IEdge> edgeData;

        /// <summary>
        /// Gets or sets the nodes to be used as roots when layering the graph.
        /// </summary>
        /// <value>The nodes used as roots.</value>
        /// <remarks>
        /// <para>
        /// These nodes will be in layer 0.
        /// </para>
        /// <para>At least one core node must be provided.</para>
        /// </remarks>
        [NotNull]
        public ItemFilter<INode> CoreNodes
        {
            get { return coreNodes ?? (coreNodes = new ItemFilter<INode>()); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                coreNodes = value;
            }
        }

        /// <summary>
        /// Gets or sets the direction in which to build the layers.
        /// </summary>
        /// <value>One of the options of the <see cref="EdgeDirection">Direction</see> enum.</value>
        /// <remarks>
        /// <para>
        /// The default value for this property is <code>EdgeDirection.Undirected</code>.
        /// </para>
        /// <para>
        /// This setting changes which way the graph expands from layer 0.
        /// </para>
        /// </remarks>
        [DefaultValue(EdgeDirection.Undirected)]
        public EdgeDirection Direction
        {
            get { return direction; }
            set
            {
                if (value != EdgeDirection.Both && value != EdgeDirection.Successor && value != EdgeDirection.Predecessor && value != EdgeDirection.Undirected)
                {
                    throw new ArgumentException("Direction must be one of Predecessor, Successor, Both, or Undirected",
                        "value");
                }
                direction = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of layers that this algorithm should create.
        /// </summary>
        /// <value>An <code>int</code> that represents the maximum number of layers, or 0 for no limit.</value>
        [DefaultValue(0)]
        public int LayerCount
        {
            get { return layersToBuild; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value", "The number of layers must be non-negative.");
                }
                layersToBuild = value;
            }
        }

        /// <summary>
        /// Optional filter for the nodes of the graph to consider.
        /// </summary>
        [NotNull]
        public ItemFilter<INode> SourceNodes
        {
            get { return ShortCoreNodes ?? (ShortCoreNodes = new ItemFilter<INode>()); }
            set { ShortCoreNodes = value; }
        }

        /// <summary>
        /// Optional filter for the edges of the graph to consider.
        /// </summary>
        [NotNull]
        public ItemFilter<IEdge> EdgeData
        {
            get { return edgeData ?? (edgeData = new ItemFilter<IEdge>()); }
            set { edgeData = value; }
        }

        /// <summary>
        /// Assigns the nodes of the specified graph to layers.
        /// </summary>
        /// <param name="graph">The graph to calculate the layers for.</param>
        /// <returns>The computed layers and the node to layer mappings.</returns>
        /// <exception cref="InvalidOperationException">If no <see cref="CoreNodes"/> were provided.</exception>
        [NotNull]
        public LayeringResult ComputeLayers([NotNull] IGraph graph)
        {
            var layoutInfo = new LayeringInput();
            DetermineCoreNodes(graph, layoutInfo);
            return DoLayout(graph, layoutInfo);
        }

        /// <summary>
        /// Assigns the nodes of the specified graph to layers in the background.
        /// </summary>
        /// <param name="graph">The graph to calculate the layers for.</param>
        /// <returns>A task to retrieve the layers when the computation has been finished</returns>
        /// <exception cref="InvalidOperationException">If no <see cref="CoreNodes"/> were provided.</exception>
        [NotNull]
        public Task<LayeringResult> ComputeLayersAsync([NotNull] IGraph graph)
        {
            var layoutInfo = new LayeringInput();
            DetermineCoreNodes(graph, layoutInfo);
            return TaskRunner<LayeringResult>.CVyG(() => DoLayout(graph, layoutInfo));
        }

        private void DetermineCoreNodes(IGraph graph, LayeringInput layoutInfo)
        {
            layoutInfo.Initialize(graph, ShortCoreNodes, edgeData);
            // The core nodes are limited to the nodes that survive the SourceNodes filter. A core
            // node excluded there does not count, so the check below can fail even when CoreNodes
            // is non-empty.
            layoutInfo.Nodes2 = coreNodes != null ? coreNodes.ApplyExcludes(layoutInfo.Nodes) : null;
            // The check runs on the caller's thread before any background work starts, so
            // ComputeLayersAsync throws directly instead of returning a faulted task.
            if (layoutInfo.Nodes2 == null || !layoutInfo.Nodes2.Any())
            {
                throw new InvalidOperationException("CoreNodes must be provided.");
            }
        }

        private LayeringResult DoLayout(IGraph graph, LayeringInput layoutInfo)
        {
            try
            {
                // A null node or edge set means no filtering on that side, so the subgraph then
                // keeps every node or every edge.
                var ygraph = new SubgraphView(graph, layoutInfo.filterNodes ? layoutInfo.Nodes : null, layoutInfo.filterEdges ? layoutInfo.Edges : null);
                var nodes = ygraph.ToSubNodeList(layoutInfo.Nodes2);

                var coreNode2LayerIndexMap = new NodeDictionary<INode, int>();
                int layersCount;
                Func<int, IEnumerable<INode>> getLayer;
                List<Layer> layers;
                NodeDictionary<INode, Layer> layerMap;
                // Both is handled here because GetDirection has no case for it. The layers are
                // built from two separate one-way searches, one per direction, and then merged.
                if (direction == EdgeDirection.Both)
                {
                    //Compute shortest paths to core nodes along predecessors and successors separately.
                    var predCoreNodes2MinDistMap = new NodeDictionary<INode, int>();
                    // Without a limit the search writes straight into the distance map. With a
                    // limit, LayerLimitedMap records -1 for every node at or past the limit.
                    EdgeBoundMap<INode, int> predLimitedMap = layersToBuild <= 0
                        ? predCoreNodes2MinDistMap
                        : new LayerLimitedMap(predCoreNodes2MinDistMap, layersToBuild);
                    var predToSuccSelector = LayerBuilder.Nxwn(ygraph.Subgraph, nodes, AlgorithmCore.EdgeDirection.Outgoing, ygraph.AsNodeDataMap(predLimitedMap), layersToBuild);

                    var succCoreNodes2MinDistMap = new NodeDictionary<INode, int>();
                    EdgeBoundMap<INode, int> succLimitedMap = layersToBuild <= 0
                        ? succCoreNodes2MinDistMap
                        : new LayerLimitedMap(succCoreNodes2MinDistMap, layersToBuild);
                    var succToPredSelector =
                        LayerBuilder.Nxwn(ygraph.Subgraph, nodes, AlgorithmCore.EdgeDirection.Incoming, ygraph.AsNodeDataMap(succLimitedMap),
                                  layersToBuild);

                    // The merged layer count is the larger of the two searches, so every index
                    // taken from either map has a list below.
                    layersCount = Math.Max(predToSuccSelector.Length,
                                              succToPredSelector.Length);

                    var layersAsLists = new List<INode>[layersCount];
                    for (var i = 0; i < layersCount; i++)
                    {
                        layersAsLists[i] = new List<INode>();
                    }

                    // This walks every node that passed the SourceNodes filter. A node that
                    // neither search reached has a negative distance in both maps and is left out
                    // of every layer.
                    foreach (INode n in layoutInfo.Nodes)
                    {
                        var pi = predCoreNodes2MinDistMap[n];
                        var si = succCoreNodes2MinDistMap[n];

                        // The node takes the smaller non-negative distance of the two directions.
                        // For example, pi = 3 and si = 1 gives layer 1, and pi = -1 and si = 2
                        // gives layer 2.
                        int index;
                        if (pi < 0)
                        {
                            // Both distances can be negative here, and then the node keeps -1 and
                            // is reported as unassigned.
                            index = si; // could be negative
                        }
                        else if (si < 0)
                        {
                            index = pi;
                        }
                        else if (pi <= si)
                        {
                            index = pi;
                        }
                        else
                        {
                            index = si;
                        }

                        coreNode2LayerIndexMap[n] = index;
                        if (index >= 0)
                        {
                            layersAsLists[index].Add(n);
                        }
                    }
                    // The lists already hold original graph nodes, so this branch needs no mapping
                    // back from the subgraph.
                    getLayer = i => layersAsLists[i];
                }
                else
                {
                    // Compute shortest paths to core nodes.
                    EdgeBoundMap<INode, int> limitedMap = layersToBuild <= 0
                        ? coreNode2LayerIndexMap
                        : new LayerLimitedMap(coreNode2LayerIndexMap, layersToBuild);
                    Cost coreNodes2MinDistMap;
                    coreNodes2MinDistMap = ygraph.AsNodeDataMap(limitedMap);
                    var layerSelector = LayerBuilder.Nxwn(ygraph.Subgraph, nodes, GetDirection(direction), coreNodes2MinDistMap,
                                        layersToBuild);
                    layersCount = layerSelector.Length;
                    // The single-direction result holds subgraph nodes, which are mapped back to
                    // the original graph here.
                    getLayer = i => ygraph.ToOriginalNodes(layerSelector[i]);
                }

                layers = new List<Layer>(layersCount);

                //Assign layer indices and store them in a map.
                layerMap = new NodeDictionary<INode, Layer>();
                // Layer i gets index i, so LayerList is ordered by distance from the core nodes,
                // with the core nodes in layer 0.
                for (var i = 0; i < layersCount; i++)
                {
                    var nl = getLayer(i);
                    var layer = new Layer();
                    layer.SetIndex(i);
                    layer.Nodes = ListWrapper<INode>.FromEnumerable(nl);
                    layers.Add(layer);
                    foreach (var node in nl)
                    {
                        layerMap[node] = layer;
                    }
                }

                // -1 is set as the default for nodes with no stored entry, so filtered-out or
                // unreached nodes read as unassigned. The unassigned list below selects nodes by
                // this same -1 value.
                coreNode2LayerIndexMap.p3YL(-1);

                return new LayeringResult
                {
                    LayerIndexMap = new ReadOnlyMap<INode, int>(coreNode2LayerIndexMap, layoutInfo.Nodes),
                    LayerList = ListWrapper<Layer>.FromList(layers),
                    NodeLayerMap = new ReadOnlyMap<INode, Layer>(layerMap, layoutInfo.Nodes),
                    UnassignedNodes =
                        ListWrapper<INode>.FromList(
                        coreNode2LayerIndexMap.m3Ya().Where(pair => pair.Value == -1).Select(pair => pair.Key).ToList())
                };
            } catch (Exception exception)
            {
                throw new InvalidOperationException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Both has no case here and must be handled before this call. DoLayout sends only the
        /// other three values to this method.
        /// </summary>
        private static AlgorithmCore.EdgeDirection GetDirection(EdgeDirection direction)
        {
            switch (direction)
            {
                case EdgeDirection.Predecessor:
                    return AlgorithmCore.EdgeDirection.Incoming;
                case EdgeDirection.Successor:
                    return AlgorithmCore.EdgeDirection.Outgoing;
                case EdgeDirection.Undirected:
                    return AlgorithmCore.EdgeDirection.Undirected;
                default:
                    throw new ArgumentException("Unknown direction", "direction");
            }
        }

        private sealed class LayeringInput : ElementSelection
        {
            public IEnumerable<INode> Nodes2;
        }

        /// <summary>
        /// Marks the nodes that lie beyond the maximum number of layers as unassigned.
        /// </summary>
        private class LayerLimitedMap : EdgeBoundMap<INode, int>
        {
            private EdgeBoundMap<INode, int> wrapped;
            private readonly int maxSteps;
            private readonly EdgeBoundMap<INode, int> xrappee = new NodeDictionary<INode, int>();

            public LayerLimitedMap(EdgeBoundMap<INode, int> wrapped, int maxSteps)
            {
                this.wrapped = wrapped;
                this.maxSteps = maxSteps;
            }

            public int this[INode node]
            {
                get { return xrappee[node]; }
                set
                {
                    xrappee[node] = value;
                    // maxSteps is always positive here, because a wrapper is created only when
                    // layersToBuild > 0.
                    wrapped[node] = maxSteps >= 0 && value >= maxSteps ? -1 : value;
                }
            }
        }

        /// <summary>
        /// Contains the result of this algorithm's computation.
        /// </summary>
        public sealed class LayeringResult
        {
            internal LayeringResult()
            {
            }

            /// <summary>
            /// Provides access to the result of the node to layer assignment.
            /// </summary>
            /// <value>A data provider that contains the <see cref="INode">node</see> to layer index mapping.</value>
            [NotNull]
            public ReadOnlyMap<INode, int> LayerIndexMap { get; internal set; }

            /// <summary>
            /// Provides access to the layer computation result.
            /// </summary>
            /// <value>A data provider that contains the <see cref="INode">node</see> to <see cref="Layer">layer</see> mapping.</value>
            [NotNull]
            public ReadOnlyMap<INode, Layer> NodeLayerMap { get; internal set; }

            /// <summary>
            /// Daten des Layerings für je ein Layer
            /// </summary>
            [NotNull]
            public ListWrapper<Layer> LayerList { get; internal set; }

            /// <summary>
            /// Gets the nodes that were not assigned to any layer.
            /// </summary>
            [NotNull]
            public ListWrapper<INode> UnassignedNodes { get; internal set; }
        }

        /// <summary>
        /// Represents a single layer of the node layering.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Layers are numbered with an index from 0 to the number of layers.
        /// They can be retrieved from the <see cref="LayeringResult"/>.
        /// </para>
        /// </remarks>
        public sealed class Layer
        {
            private int index;

            internal Layer()
            {
            }

            /// <summary>
            /// Gets the index of this layer.
            /// </summary>
            /// <returns>The index of this layer.</returns>
            public int Index()
            {
                return index;
            }

            internal void SetIndex(int i)
            {
                index = i;
            }

            /// <summary>
            /// Gets the nodes in this layer.
            /// </summary>
            /// <value>A list that contains the nodes in this layer.</value>
            [NotNull]
            public ListWrapper<INode> Nodes { get; internal set; }
        }
    }
}
