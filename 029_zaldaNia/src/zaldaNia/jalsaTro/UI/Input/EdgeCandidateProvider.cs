namespace zaldaNia.jalsaTro.UI.Input {
    using System.Collections.Generic;
    using System.ComponentModel;
    using zaldaNia.Canvas.Geometry;
    using zaldaNia.Canvas.Input;
    using zaldaNia.jalsaTro.UI.Model;
    using zaldaNia.Canvas;
    using zaldaNia.Support;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Support.Annotations;
    using zaldaNia.jalsaTro.UI.Drawing;

    /// <summary>
    /// Implementation of <see cref="ICandidateProvider"/> that collects the candidates
    /// of the nodes and, optionally, the edges of the graph.
    /// </summary>
    public class EdgeCandidateProvider : ICandidateProvider {
        /// <summary>
        /// Gets or sets whether the candidates provided by the edges are added
        /// to those provided by the nodes.
        /// </summary>
        [DefaultValue(false)]
        public bool AddEdgeCandidates { get; set; }

        /// <summary>
        /// Provides the incoming <see cref="IPortCandidate">IPortCandidates</see> of all nodes of the graph
        /// of the given context, and of all edges if <see cref="AddEdgeCandidates"/> is set.
        /// </summary>
        /// <returns>An enumeration of <see cref="IPortCandidate">IPortCandidates</see>.</returns>
        public IEnumerable<IPortCandidate> GetIncomingCandidates(IInputModeContext context) {
            // A new list is built on each call; nothing is cached between calls.
            var candidates = new List<IPortCandidate>();

            // If the context has no graph, the result is an empty list.
            var graph = GraphExtensions.GetGraph(context);
            if (graph != null) {
                foreach (var node in graph.Nodes) {
                    // Nodes without an IFilteredCandidateProvider add nothing.
                    var provider = node.Lookup(typeof(IFilteredCandidateProvider)) as IFilteredCandidateProvider;
                    if (provider != null) {
                        candidates.AddRange(provider.GetIncomingCandidates(context));
                    }
                }
                // Edge candidates are appended after all node candidates, and only when
                // AddEdgeCandidates is set; the property defaults to false.
                if (AddEdgeCandidates) {
                    foreach (var edge in graph.Edges) {
                        var provider = edge.Lookup(typeof(IFilteredCandidateProvider)) as IFilteredCandidateProvider;
                        if (provider != null) {
                            candidates.AddRange(provider.GetIncomingCandidates(context));
                        }
                    }
                }
            }
            return candidates;
        }

        /// <summary>
        /// Provides the outgoing <see cref="IPortCandidate">IPortCandidates</see> of all nodes of the graph
        /// of the given context, and of all edges if <see cref="AddEdgeCandidates"/> is set.
        /// </summary>
        /// <returns>An enumeration of <see cref="IPortCandidate">IPortCandidates</see>.</returns>
        public IEnumerable<IPortCandidate> GetOutgoingCandidates(IInputModeContext context) {
            // This mirrors GetIncomingCandidates but calls GetOutgoingCandidates, in the same
            // order of nodes first, then edges.
            var candidates = new List<IPortCandidate>();

            var graph = GraphExtensions.GetGraph(context);
            if (graph != null) {
                foreach (var node in graph.Nodes) {
                    var provider = node.Lookup(typeof(IFilteredCandidateProvider)) as IFilteredCandidateProvider;
                    if (provider != null) {
                        candidates.AddRange(provider.GetOutgoingCandidates(context));
                    }
                }
                if (AddEdgeCandidates) {
                    foreach (var edge in graph.Edges) {
                        var provider = edge.Lookup(typeof(IFilteredCandidateProvider)) as IFilteredCandidateProvider;
                        if (provider != null) {
                            candidates.AddRange(provider.GetOutgoingCandidates(context));
                        }
                    }
                }
            }
            return candidates;
        }
    }

    /// <summary>
    /// A port candidate provider that provides one candidate at the port location
    /// the graph uses for new ports at the owner.
    /// </summary>
    public class NodePortCandidateProvider : PortCandidateProviderBase {
        /// <summary>
        /// Creates a new instance based on the given <see cref="IPortOwner" />.
        /// </summary>
        /// <param name="portOwner">The owner of the ports.</param>
        public NodePortCandidateProvider([NotNull]IPortOwner portOwner) {
            this.portOwner = portOwner;
        }

        protected override IEnumerable<IPortCandidate> GetPortCandidates(IInputModeContext context) {
            // Without a graph in the context, no parameter or style can be obtained, so no
            // candidates are returned.
            var graph = GraphExtensions.GetGraph(context);
            if (graph == null) {
                return EmptyEnumerable<IPortCandidate>.Instance;
            }

            // Exactly one candidate is returned. Its location parameter and style come from the
            // graph's settings for new ports at this owner, read again on each call.
            return new IPortCandidate[] { new PortCandidate(portOwner, GraphExtensions.GetPortLocationParameter(graph, portOwner)) { Style = GraphExtensions.GetPortStyle(graph, portOwner) } };
        }
    }
}
