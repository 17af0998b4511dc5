using System;
using System.Threading.Tasks;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    /// <summary>
    /// An algorithm that calculates a feedback edge set of a directed <see cref="IGraph"/> instance.
    /// </summary>
    /// <remarks>
    /// A feedback edge set is a set of edges whose removal from the given graph leaves an acyclic graph.
    /// </remarks>
    public sealed class FeedbackEdgeSet
    {
        /// <summary>
        /// Stays null until the getter or setter is used. Initialize reads the field directly, so
        /// it does not create an empty map.
        /// </summary>
        private DataMap<IEdge, double> edgeCosts;
        private ItemFilter<INode> nodeSelection;
        private ItemFilter<IEdge> edgeSelection;

        /// <summary>
        /// Gets or sets the edge costs.
        /// </summary>
        /// <remarks>Edge costs must not be negative.</remarks>
        /// <exception cref="ArgumentNullException">If set to <see langword="null"/>.</exception>
        [NotNull]
        public DataMap<IEdge, double> EdgeCosts {
            get { return edgeCosts ?? (edgeCosts = new DataMap<IEdge, double>()); }
            set {
                if (value == null) {
                    // Null is rejected so the getter only ever creates the map once.
                    throw new ArgumentNullException("value");
                }
                edgeCosts = value;
            }
        }

        /// <summary>
        /// Computes a feedback edge set for the given <see cref="IGraph"/> instance.
        /// </summary>
        /// <param name="graph">The graph to compute a feedback edge set for.</param>
        /// <returns>A <see cref="FeedbackResult"/> that contains the edges of the feedback edge set.</returns>
        [NotNull]
        public FeedbackResult ComputeFeedbackEdges([NotNull] IGraph graph) {
            FeedbackContext context = new FeedbackContext();
            // Costs are checked before the calculation, so a negative cost throws here.
            Initialize(graph, context);
            return InternalRun(graph, context);
        }

        /// <summary>
        /// Computes a feedback edge set for the given <see cref="IGraph"/> instance asynchronously.
        /// </summary>
        /// <param name="graph">The graph to compute a feedback edge set for.</param>
        /// <returns>A <see cref="Task{T}"/> which gives access to the <see cref="FeedbackResult"/>.</returns>
        /// <seealso cref="ComputeFeedbackEdges(IGraph)"/>
        [NotNull]
        public Task<FeedbackResult> ComputeFeedbackEdgesAsync([NotNull] IGraph graph) {
            FeedbackContext context = new FeedbackContext();
            // Initialize runs on the caller's thread, so a negative cost throws synchronously
            // instead of faulting the task.
            Initialize(graph, context);
            return TaskRunner<FeedbackResult>.StartNew(() => InternalRun(graph, context));
        }

        private FeedbackResult InternalRun(IGraph graph, FeedbackContext context) {
            try {
                SubgraphView view = new SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
                NodeDictionary<IEdge, bool> feedbackFlags = new NodeDictionary<IEdge, bool>();
                // Edges that are never flagged read false, so they are not part of the result.
                feedbackFlags.SetDefaultValue(false);
                Capacity flagMap = view.AsEdgeDataMap<bool>(feedbackFlags);
                // Without copied costs the calculation runs with no costs at all.
                if (context.edgeCosts != null) {
                    Capacity costMap = view.AsEdgeDataMap<double>(context.edgeCosts);
                    FeedbackSetCalculator.Calculate(view.Subgraph, flagMap, (IDataProvider)costMap);
                } else {
                    FeedbackSetCalculator.Calculate(view.Subgraph, flagMap);
                }
                // The result lists exactly the edges whose flag is true.
                return new FeedbackResult {FeedbackEdges = ListWrapper<IEdge>.FromPredicate(feedbackFlags)};
            } catch (Exception ex) {
                // Every failure is rethrown as InvalidOperationException that keeps the message
                // and the inner exception, so callers handle one exception type.
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets or sets the filter that determines which nodes are considered.
        /// </summary>
        /// <see cref="EdgeSelection"/>
        [NotNull]
        public ItemFilter<INode> NodeSelection {
            get { return nodeSelection ?? (nodeSelection = new ItemFilter<INode>()); }
            set { nodeSelection = value; }
        }

        /// <summary>
        /// Gets or sets the filter that determines which edges are considered.
        /// </summary>
        /// <see cref="NodeSelection"/>
        [NotNull]
        public ItemFilter<IEdge> EdgeSelection {
            get { return edgeSelection ?? (edgeSelection = new ItemFilter<IEdge>()); }
            set { edgeSelection = value; }
        }

        private void Initialize(IGraph graph, FeedbackContext context) {
            context.Initialize(graph, nodeSelection, edgeSelection);
            context.edgeCosts = MappingExtensions.CopyMapperValues<IEdge, double>(edgeCosts, context.Edges);
            if (context.edgeCosts != null) {
                foreach (IEdge edge in context.Edges) {
                    // Zero costs are allowed; only negative costs are rejected.
                    if (context.edgeCosts[edge] < 0) {
                        throw new InvalidOperationException("Edge costs for feedback edge set must not be negative.");
                    }
                }
            }
        }

        /// <summary>
        /// Holds the state of a single run. Each call creates its own instance, so concurrent runs
        /// do not share it.
        /// </summary>
        private sealed class FeedbackContext : ElementSelection
        {
            public EdgeBoundMap<IEdge, double> edgeCosts;
        }

        /// <summary>
        /// Captures the result of the feedback edge set calculation.
        /// </summary>
        public sealed class FeedbackResult
        {
            private ListWrapper<IEdge> feedbackEdges;

            internal FeedbackResult() {
            }

            /// <summary>
            /// Gets the edges of the feedback edge set.
            /// </summary>
            [NotNull]
            public ListWrapper<IEdge> FeedbackEdges {
                get { return feedbackEdges; }
                internal set { feedbackEdges = value; }
            }
        }
    }
}
