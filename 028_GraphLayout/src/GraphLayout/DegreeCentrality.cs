using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    /// <summary>
    /// An algorithm which calculates the degree centrality for nodes of a <see cref="IGraph"/>.
    /// </summary>
    public class DegreeCentrality {
        private bool considerIncomingEdges;
        private bool considerOutgoingEdges;
        private ItemFilter<INode> nodeSelection;
        private ItemFilter<IEdge> edgeSelection;

        /// <summary>
        /// Gets or sets a value indicating whether incoming edges of the nodes are taken into consideration.
        /// </summary>
        /// <remarks>
        /// At least one of <see cref="ConsiderOutgoingEdges"/> or <see cref="ConsiderIncomingEdges"/> must be true,
        /// otherwise an <see cref="InvalidOperationException"/> is thrown upon running the algorithm.
        /// </remarks>
        [DefaultValue(false)]
        public bool ConsiderIncomingEdges {
            get { return considerIncomingEdges; }
            set { considerIncomingEdges = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether outgoing edges of the nodes are taken into consideration.
        /// </summary>
        [DefaultValue(true)]
        public bool ConsiderOutgoingEdges {
            get { return considerOutgoingEdges; }
            set { considerOutgoingEdges = value; }
        }

        /// <summary>
        /// Incoming edges start disabled and outgoing edges enabled, which matches the DefaultValue
        /// attributes on both properties.
        /// </summary>
        public DegreeCentrality() {
            ConsiderOutgoingEdges = true;
        }

        /// <summary>
        /// Calculates the degree centrality for the given <see cref="IGraph"/> instance.
        /// </summary>
        /// <param name="graph">the IGraph</param>
        /// <returns>An <see cref="DegreeResult"/> instance which provides the calculation result.</returns>
        [NotNull]
        public DegreeResult ComputeDegrees([NotNull] IGraph graph) {
            // Validation runs before any work, so a call with both directions disabled throws
            // before a scope is built.
            Initialize();
            return InternalRun(graph, new GraphScope(graph, NodeSelection, EdgeSelection));
        }

        /// <summary>
        /// Asynchronously calculates the degree centrality for the given <see cref="IGraph"/> instance.
        /// </summary>
        /// <param name="graph">the IGraph</param>
        /// <returns>A <see cref="Task{T}"/> instance which gives access to the actual result.</returns>
        [NotNull]
        public Task<DegreeResult> ComputeDegreesAsync([NotNull] IGraph graph) {
            // Validation happens on the caller's thread, so an invalid flag combination throws
            // here instead of faulting the returned task.
            Initialize();
            // The scope and the direction flags are read inside the task, so changing the flags or
            // selections before the task finishes can affect this run.
            return TaskRunner<DegreeResult>.StartNew(() => InternalRun(graph, new GraphScope(graph, NodeSelection, EdgeSelection)));
        }

        private void Initialize() {
            if (!ConsiderIncomingEdges && !ConsiderOutgoingEdges) {
                throw new InvalidOperationException("ConsiderIncomingEdges and ConsiderOutgoingEdges may not both be false.");
            }
        }

        private DegreeResult InternalRun(IGraph graph, GraphScope scope) {
            NodeDictionary<INode, double> centralityMap = new NodeDictionary<INode, double>();
            // Only nodes in the scope are written below, so a lookup for any other node yields -1
            // instead of a degree.
            centralityMap.SetDefaultValue(-1d);
            // The bounds start at the infinities so the first node sets both. With an empty scope
            // they stay +infinity and -infinity and are reported that way.
            double minCentrality = double.PositiveInfinity;
            double maxCentrality = double.NegativeInfinity;

            // calculate all centrality values for all nodes, and store them in the map along with the range of centrality values

            foreach (INode node in scope.Nodes) {
                // The degree is the sum of the enabled directions. For example, 2 incoming and 3
                // outgoing edges give 5 with both flags set and 3 with only outgoing.
                int centrality = (ConsiderIncomingEdges ? GetInDegree(graph, node, scope) : 0)
                                 + (ConsiderOutgoingEdges ? GetOutDegree(graph, node, scope) : 0);
                centralityMap[node] = centrality;
                if (maxCentrality < centrality) {
                    maxCentrality = centrality;
                }
                if (minCentrality > centrality) {
                    minCentrality = centrality;
                }
            }

            // calculate normalized centrality values for all nodes

            NodeDictionary<INode, double> normalizedCentralityMap = new NodeDictionary<INode, double>();
            // Nodes outside the scope read -1 here as well, not a normalised value.
            normalizedCentralityMap.SetDefaultValue(-1d);
            foreach (KeyValuePair<INode, double> kvp in centralityMap.GetEntries()) {
                // Each degree is divided by the largest one, so degrees 1, 2 and 4 become 0.25,
                // 0.5 and 1. A maximum of 0 means every degree is 0, so all values become 0
                // instead of NaN.
                double normalized = maxCentrality != 0 ? kvp.Value / maxCentrality : 0;
                normalizedCentralityMap[kvp.Key] = normalized;
            }

            // wrap the map and ranges of normalized and centrality values in a result class

            DegreeResult result = new DegreeResult {Degrees = new ReadOnlyMap<INode, double>(centralityMap), NormalizedDegrees = new ReadOnlyMap<INode, double>(normalizedCentralityMap)};
            // Minimum and maximum are raw degrees, not normalised values.
            result.SetMinimum(minCentrality);
            result.SetMaximum(maxCentrality);
            return result;
        }

        private static int GetInDegree(IGraph graph, IPortOwner owner, GraphScope scope) {
            if (!graph.Contains((GraphElement)owner)) throw new ArgumentException("Port owner is not in this graph.", "owner");
            // A node with no edges at all gets 0 without the directed edge lookup.
            if (owner.GetAdjacentEdges().Count == 0) return 0;
            zaldaNia.Utils.IListEnumerable<IEdge> edges = graph.EdgesAt(owner, EdgeDirection.Incoming);
            // When a node or edge filter is active, Edges is always a HashSet, so each membership test is
            // a hash lookup.
            if (scope.hasEdgeFilter || scope.hasNodeFilter) return edges.Count(e => scope.Edges.Contains(e));
            return edges.Count;
        }

        private static int GetOutDegree(IGraph graph, IPortOwner owner, GraphScope scope) {
            if (!graph.Contains((GraphElement)owner)) throw new ArgumentException("Port owner is not in this graph.", "owner");
            if (owner.GetAdjacentEdges().Count == 0) return 0;
            zaldaNia.Utils.IListEnumerable<IEdge> edges = graph.EdgesAt(owner, EdgeDirection.Outgoing);
            if (scope.hasEdgeFilter || scope.hasNodeFilter) return edges.Count(e => scope.Edges.Contains(e));
            return edges.Count;
        }

        /// <summary>
        /// Gets or sets the filter that determines which nodes are considered.
        /// </summary>
        /// <see cref="EdgeSelection"/>
        [NotNull]
        public ItemFilter<INode> NodeSelection {
            // The getter creates an empty filter on demand, so it never returns null, even after
            // null has been assigned.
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
        /// Holds the nodes and edges that one run works on. Without filters it uses the graph's own
        /// collections instead of copies.
        /// </summary>
        private sealed class GraphScope {

            internal IEnumerable<INode> Nodes;
            internal IEnumerable<IEdge> Edges;
            internal bool hasNodeFilter;
            internal bool hasEdgeFilter;

            public GraphScope([NotNull] IGraph graph, [NullableAttribute] ItemFilter<INode> nodeFilter, [NullableAttribute] ItemFilter<IEdge> edgeFilter) {
                Initialize(graph, nodeFilter, edgeFilter);
            }

            private void Initialize([NotNull] IGraph graph, [NullableAttribute] ItemFilter<INode> nodeFilter, [NullableAttribute] ItemFilter<IEdge> edgeFilter) {
                // A filter only counts when it is non-null and actually has filters set.
                hasNodeFilter = nodeFilter != null && nodeFilter.HasFilters();
                hasEdgeFilter = edgeFilter != null && edgeFilter.HasFilters();
                if (hasNodeFilter) {
                    // Nodes must be assigned before the next statement, because IsValidEdge reads
                    // it while the HashSet constructor enumerates the candidates.
                    Nodes = new HashSet<INode>(nodeFilter.ApplyExcludes(graph.GetNodes()));
                    IEnumerable<IEdge> candidates = hasEdgeFilter ? edgeFilter.ApplyExcludes(graph.GetEdges()) : graph.GetEdges();
                    // With a node filter, an edge is kept only if both of its ends are among the
                    // kept nodes.
                    Edges = new HashSet<IEdge>(candidates.Where(IsValidEdge));
                } else {
                    Nodes = graph.GetNodes();
                    Edges = hasEdgeFilter ? new HashSet<IEdge>(edgeFilter.ApplyExcludes(graph.GetEdges())) : graph.GetEdges();
                }
            }

            private bool IsValidEdge(IEdge e) {
                return Nodes.Contains(EdgeEndpoints.GetSourceIndex(e)) && Nodes.Contains(EdgeEndpoints.GetTargetIndex(e));
            }
        }

        /// <summary>
        /// Captures the results of the degree calculation.
        /// </summary>
        public sealed class DegreeResult {
            /// <summary>
            /// Degrees are whole counts, but they are stored as doubles so the same map type serves
            /// both the raw and the normalised values.
            /// </summary>
            private ReadOnlyMap<INode, double> degrees;
            private ReadOnlyMap<INode, double> normalizedDegrees;
            private double minimum;
            private double maximum;

            internal DegreeResult() {
            }

            /// <summary>
            /// Gets the map from nodes to their respective degree values.
            /// </summary>
            [NotNull]
            public ReadOnlyMap<INode, double> Degrees {
                get { return degrees; }
                internal set { degrees = value; }
            }

            /// <summary>
            /// Gets the map from nodes to their degree values divided by the maximum degree.
            /// </summary>
            [NotNull]
            public ReadOnlyMap<INode, double> NormalizedDegrees {
                get { return normalizedDegrees; }
                internal set { normalizedDegrees = value; }
            }

            /// <summary>
            /// Gets the minimum degree value that was computed for the graph.
            /// </summary>
            public double Minimum() {
                return minimum;
            }

            internal void SetMinimum(double value) {
                minimum = value;
            }

            /// <summary>
            /// Gets the maximum degree value that was computed for the graph.
            /// </summary>
            public double Maximum() {
                return maximum;
            }

            internal void SetMaximum(double value) {
                maximum = value;
            }
        }
    }
}
