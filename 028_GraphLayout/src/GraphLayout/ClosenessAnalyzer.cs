/*
 * Computes a closeness value for each node of the selected subgraph and reports raw values, values
 * divided by the largest one, and the minimum and maximum. Analyze and AnalyzeAsync both call
 * Preprocess first, which builds the selection and the weights for the selected edges and checks
 * that each weight is positive. GetResults then builds a SubgraphView and lets
 * AcyclicityCheck.Yxxw write into a node dictionary through a cost map, then assembles a
 * ClosenessResult. A one-node subgraph and single-node components get the value 1 without running
 * Yxxw. When the subgraph splits into several components, each larger one is prepared through a
 * BxBR instance before Yxxw runs again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlgorithmCore;
using GraphCore;
using Graph = zaldaNia.Algorithms.Graph;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    /// <summary>
    /// Computes the closeness centrality of the nodes in a graph.
    /// </summary>
    /// <remarks>
    /// Each connected component is analyzed separately. Nodes that form a component of their own
    /// get the value 1. Optional edge weights must be positive.
    /// </remarks>
	public 
           class ClosenessAnalyzer
    {
        /// <summary>
        /// Edge weights. Preprocess reads this field directly, so it is null there unless
        /// EdgeWeights was read or set.
        /// </summary>
        private DataMap<IEdge, double> edgeWeights;

        private ItemFilter<INode> nodeSelection;

        private ItemFilter<IEdge> edgeSelection;

        /// <summary>
        /// Passed to AcyclicityCheck.Yxxw. NormalizedValues in the result is computed whether or
        /// not this is true.
        /// </summary>
        private bool normalized = true;

        /// <summary>
        /// Gets or sets the weights assigned to the edges.
        /// </summary>
        [NotNull]
        public 
                     DataMap<IEdge, double> 
                    EdgeWeights {
                     get {
                        return edgeWeights ?? (edgeWeights = new DataMap<IEdge, double>());
                    }
                     set {
                        if (value == null)
                        {
                            throw new ArgumentNullException("value");
                        }
                        edgeWeights = value;
                    }
                }

        /// <summary>
        /// Gets or sets whether the closeness values are normalized.
        /// </summary>
        [DefaultValue(true)]
        public 
                bool 
            Normalized {
             get {
                return normalized;
            }
             set {
                normalized = value;
            }
        }

        [NotNull]
        public 
                                                          ClosenessResult 
                Analyze( [NotNull] IGraph graph)
        {
            ClosenessOptions pre = new ClosenessOptions(); 
            Preprocess(graph, pre);
            return GetResults(graph, pre);
        }

        [NotNull]
        public 
                                                          System.Threading.Tasks.Task<ClosenessResult> 
                AnalyzeAsync( [NotNull] IGraph graph)
        {
            // Preprocess, including the positive-weight check, runs before the task starts. A zero
            // or negative weight therefore throws from AnalyzeAsync itself, not from the returned
            // task.
            var pre = new ClosenessOptions();
            Preprocess(graph, pre);
            return TaskRunner<ClosenessResult>.CVyG(() => GetResults(graph, pre));    
        }
        
        private ClosenessResult GetResults(IGraph graph, ClosenessOptions pre)
        {
            try
            {
                // create a new data provider / wrapper
                var dataProvider = new SubgraphView(graph,
                    pre.filterNodes ? pre.Nodes : null,
                    pre.filterEdges ? pre.Edges : null);
                Graph subgraph = dataProvider.Subgraph;

                // Yxxw writes through cost, which wraps this dictionary for the subgraph's nodes.
                // Everything after the computation reads its results from closeness.
                var closeness = new NodeDictionary<INode, double>();
                Cost cost = dataProvider.AsNodeDataMap<double>(closeness);
                // pre.edgeWeights may be null when Preprocess produced no weights, and it is
                // passed on as is.
                Capacity weights = MappingExtensions.ToEdgeProvider<double>(dataProvider, pre.edgeWeights);

                // A subgraph of exactly one node skips component splitting and Yxxw, and that node
                // gets 1. With zero nodes this branch is not taken.
                if (subgraph.NPRn() == 1)
                {
                    closeness[dataProvider.ToOriginalNode(subgraph.JPGg().First())] = 1d;
                }
                else
                {
                    // Qx3k yields the node groups of the subgraph. With a single group, the whole
                    // subgraph goes to Yxxw in one call.
                    NodeGroup[] components = ComponentSplitter.Qx3k(subgraph);
                    if (components.Length > 1)
                    {
                        // analyze each component on its own
                        var hider = new BxBR(subgraph);
                        foreach (NodeGroup component in components)
                        {
                            // Singleton components get 1 directly, the same value a one-node
                            // subgraph gets.
                            if (component.Count == 1)
                            {
                                closeness[dataProvider.ToOriginalNode(component.kcTh())] = 1d;
                            }
                            else
                            {
                                // Yxxw is given the whole subgraph rather than the component, so
                                // the s0d4 call and then the v0d7 call for the current component
                                // come first on every pass.
                                hider.s0d4();
                                hider.v0d7(component, true);
                                AcyclicityCheck.Yxxw(subgraph, cost, Normalized, (IDataProvider) weights);
                            }
                        }
                    }
                    else
                    {
                        AcyclicityCheck.Yxxw(subgraph, cost, Normalized, (IDataProvider) weights);
                    }
                }

                // Both output dictionaries are given -1 through p3YL before any node value is
                // stored.
                var values = new NodeDictionary<INode, double>();
                values.p3YL(-1d);
                var normalizedValues = new NodeDictionary<INode, double>();
                normalizedValues.p3YL(-1d);
                // The start values ensure the first real value replaces them. If closeness holds
                // no entries, the result reports positive infinity as minimum and negative
                // infinity as maximum.
                double dmin = double.PositiveInfinity, dmax = double.NegativeInfinity;

                foreach (KeyValuePair<INode, double> current in closeness.m3Ya())
                {
                    values[current.Key] = current.Value;
                    if (dmax < current.Value) dmax = current.Value;
                    if (dmin > current.Value) dmin = current.Value;
                }

                // Example: raw values 0.5, 0.25 and 0.2 give dmax 0.5 and normalized values 1, 0.5
                // and 0.4. If the largest value is 0, the raw values are kept to avoid dividing by
                // zero.
                foreach (KeyValuePair<INode, double> current in closeness.m3Ya())
                {
                    normalizedValues[current.Key] = dmax != 0d ? current.Value / dmax : current.Value;
                }

                var result = new ClosenessResult()
                    {
                        Values = new ReadOnlyMap<INode, double>(values),
                        NormalizedValues = new ReadOnlyMap<INode, double>(normalizedValues)
                    };
                result.SetMinimum(dmin);
                result.SetMaximum(dmax);
                return result;
            }
            catch (Exception exception)
            {
                // Any failure is rethrown as InvalidOperationException, with the same message and
                // the caught exception as inner exception.
                throw new InvalidOperationException(exception.Message, exception);
            }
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

        /// <summary>
        /// The order matters: the weights are built from pre.Edges, which Initialize fills, and the
        /// check then walks those same edges.
        /// </summary>
        private void Preprocess(IGraph graph, ClosenessOptions pre)
        {
            pre.Initialize(graph, nodeSelection, edgeSelection);
            pre.edgeWeights = MappingExtensions.CopyMapperValues(edgeWeights, pre.Edges);
            if (pre.edgeWeights != null)
            {
                foreach (IEdge edge in pre.Edges)
                {
                    // Every selected edge must weigh more than zero. A single weight of 0 or
                    // below, such as 0 or -2, aborts the whole analysis before any computation.
                    if (pre.edgeWeights[edge] <= 0d)
                    {
                        throw new InvalidOperationException("Edge weights for closeness centrality must be positive.");
                    }
                }
            }
        }

        /// <summary>
        /// Per-call selection plus the weights built for it. A null edgeWeights skips the
        /// positivity check.
        /// </summary>
        private 
                     sealed 
                    class ClosenessOptions : ElementSelection
        {
            public EdgeBoundMap<IEdge, double> edgeWeights;
        }

        /// <summary>
        /// The output of this algorithm. Clients can query the <see cref="Values" /> and
        /// <see cref="NormalizedValues"/> properties to get the information of interest.
        /// </summary>
        public 
             sealed 
            class ClosenessResult
        {
            private 
                 ReadOnlyMap<INode, double> 
                    values;

            private 
                 ReadOnlyMap<INode, double> 
                    normalizedValues;

            /// <summary>
            /// Set by GetResults from dmin. For a result with no entries it is positive infinity.
            /// </summary>
            private 
                     double 
                    minimum;

            /// <summary>
            /// Set by GetResults from dmax. For a result with no entries it is negative infinity.
            /// </summary>
            private 
                     double 
                    maximum;

            /// <summary>
            /// Only GetResults creates results, and it fills them through the internal setters and
            /// SetMinimum and SetMaximum.
            /// </summary>
            internal ClosenessResult()
            {
            }

            /// <summary>
            /// Gets the closeness value of each node.
            /// </summary>
            [NotNull]
            public 
                     ReadOnlyMap<INode, double> 
                Values {
                 get {
                    return values;
                }
                internal set {
                    values = value;
                }
            }

            /// <summary>
            /// Gets the closeness value of each node divided by the largest value.
            /// </summary>
            [NotNull]
            public 
                     ReadOnlyMap<INode, double> 
                NormalizedValues {
                 get {
                    return normalizedValues;
                }
                internal set {
                    normalizedValues = value;
                }
            }

            /// <summary>
            /// Returns the smallest closeness value.
            /// </summary>
            public double GetMinimum()
            {
                return minimum;
            }

            internal void SetMinimum(double value)
            {
                minimum = value;
            }

            /// <summary>
            /// Returns the largest closeness value.
            /// </summary>
            public double GetMaximum()
            {
                return maximum;
            }

            internal void SetMaximum(double value)
            {
                maximum = value;
            }
        }
    }
}
