using System;
using System.ComponentModel;
using System.Threading.Tasks;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    /// <summary>
    /// An algorithm that checks whether a directed <see cref="IGraph"/> instance is acyclic and
    /// assigns a potential to each node if it is.
    /// </summary>
    public class CycleRanker
    {
        /// <summary>
        /// This tolerance is passed unchanged to the acyclicity check.
        /// </summary>
        private double epsilon = 0.001;
        private ItemFilter<INode> nodeSelection;
        private ItemFilter<IEdge> edgeSelection;

        /// <summary>
        /// Gets or sets the tolerance used by the check.
        /// </summary>
        [DefaultValue(0.001)]
        public double Epsilon {
            get { return epsilon; }
            set { epsilon = value; }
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

        /// <summary>
        /// Checks the given <see cref="IGraph"/> instance.
        /// </summary>
        /// <param name="graph">The graph to check.</param>
        /// <returns>An <see cref="AcyclicResult"/> that tells whether the graph is acyclic.</returns>
        [NotNull]
        public AcyclicResult Check([NotNull] IGraph graph) {
            AcyclicContext context = new AcyclicContext();
            Initialize(graph, context);
            return InternalRun(graph, context);
        }

        /// <summary>
        /// Checks the given <see cref="IGraph"/> instance asynchronously.
        /// </summary>
        /// <param name="graph">The graph to check.</param>
        /// <returns>A <see cref="Task{T}"/> which gives access to the <see cref="AcyclicResult"/>.</returns>
        [NotNull]
        public Task<AcyclicResult> CheckAsync([NotNull] IGraph graph) {
            AcyclicContext context = new AcyclicContext();
            Initialize(graph, context);
            // Epsilon is read inside the task, so changing it before the task finishes can affect
            // this run.
            return TaskRunner<AcyclicResult>.StartNew(() => InternalRun(graph, context));
        }

        private void Initialize(IGraph graph, AcyclicContext context) {
            // Only the selection needs preparing here; Epsilon is not validated.
            context.Initialize(graph, nodeSelection, edgeSelection);
        }

        private AcyclicResult InternalRun(IGraph graph, AcyclicContext context) {
            try {
                SubgraphView view = new SubgraphView(graph, context.filterNodes ? context.Nodes : null, context.filterEdges ? context.Edges : null);
                NodeDictionary<INode, double> potentials = new NodeDictionary<INode, double>();
                // The check fills the potentials through the view's node map and returns whether
                // the subgraph is acyclic.
                bool acyclic = AcyclicityCheck.Compute(view.Subgraph, view.AsNodeDataMap<double>(potentials), Epsilon);
                // When a cycle is found, any partly written potentials are discarded and an empty
                // map is returned instead.
                AcyclicResult result = new AcyclicResult {Potentials = acyclic ? new ReadOnlyMap<INode, double>(potentials) : ReadOnlyMap<INode, double>.Empty};
                result.SetAcyclic(acyclic);
                return result;
            } catch (Exception e) {
                // Failures are rethrown as InvalidOperationException with the original message and
                // inner exception.
                throw new InvalidOperationException(e.Message, e);
            }
        }

        /// <summary>
        /// Holds only the selection of a single run. Each call creates a new instance.
        /// </summary>
        private sealed class AcyclicContext : ElementSelection
        {
        }

        /// <summary>
        /// Captures the result of the acyclicity check.
        /// </summary>
        public sealed class AcyclicResult
        {
            private ReadOnlyMap<INode, double> potentials;
            private bool isAcyclic;

            internal AcyclicResult() {
            }

            /// <summary>
            /// Gets the node potentials; empty if the graph is not acyclic.
            /// </summary>
            [NotNull]
            public ReadOnlyMap<INode, double> Potentials {
                get { return potentials; }
                internal set { potentials = value; }
            }

            /// <summary>
            /// Gets a value indicating whether the graph is acyclic.
            /// </summary>
            public bool IsAcyclic() {
                return isAcyclic;
            }

            internal void SetAcyclic(bool value) {
                isAcyclic = value;
            }
        }
    }
}
