/*
 * Sorts the graph's edges into source and target edges for one node and one key, by matching the
 * key against the values edgeMap.c and edgeMap.d give for each edge end. While sorting, the
 * constructor passes null to edgeMap.b for target edges when onEdgeElementsOutgoing is true, and
 * to edgeMap.a for source edges when it is false. Afterwards the model answers membership queries
 * and swaps ends on request. It also holds group representatives and locked edges with their
 * paths, which callers set later.
 */
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9 {
    internal class SingleEdgeLabelsORLModel {

        private readonly rAp6 node;
        private readonly Phhn graph;

        /// <summary>
        /// Equals is called on this against edgeMap values, so it must be non-null.
        /// </summary>
        private readonly object key;
        private rAp6 labelBasedGroupRepresentative;
        private Edge nodeLabelingGroupRepresentative;
        private bool onEdgeElementsOutgoing;
        private bool considerNodeLabels;
        /// <summary>
        /// After construction each edge is flagged in at most one of these; SwitchEnds is the only
        /// later change.
        /// </summary>
        private XqXT sourceEdges;
        private XqXT targetEdges;
        /// <summary>
        /// Created on the first AddLockedEdgeForMetaLabeling call.
        /// </summary>
        private XqXT lockedEdgePaths;
        private JleK lockedEdges;

        /// <summary>
        /// Creates a new instance of this class to be used for a given node and the given key.
        /// </summary>
        /// <param name="node"> node to associate with </param>
        /// <param name="graph"> underlying graph </param>
        /// <param name="onEdgeElementsOutgoing"> determines whether the given node is the source or target
        ///                                   node of all the elements with the key </param>
        /// <param name="considerNodeLabels"> whether node labels are taken into account </param>
        /// <param name="key"> the key the edges are matched against </param>
        /// <param name="edgeMap"> the map holding the keys of the edges </param>
        internal SingleEdgeLabelsORLModel(rAp6 node, Phhn graph, bool onEdgeElementsOutgoing,
            bool considerNodeLabels, object key, eAsJ edgeMap) {
            this.node = node;
            this.key = key;
            this.graph = graph;
            this.onEdgeElementsOutgoing = onEdgeElementsOutgoing;
            this.considerNodeLabels = considerNodeLabels;

            sourceEdges = uhOT.ahOd();
            targetEdges = uhOT.ahOd();
            // Each edge is tested against c(o,false), then c(o,true), then, with node labels, d at
            // the end touching node. The first test that matches decides, and the later ones are
            // skipped.
            fqJR n = graph.thhs();
            for (; n.vj5N(); n.fj57()) {
                Edge o = n.SjnK;
                if (key.Equals(edgeMap.c(o, false))) {
                    // With node labels, the edge's end at node decides: a c(o,false) match is a
                    // target edge if it ends at node, and otherwise a source edge, even if it does
                    // not start at node.
                    if (considerNodeLabels) {
                        if (o.Target == node) {
                            targetEdges.SetBool(o, true);
                            if (onEdgeElementsOutgoing)
                                edgeMap.b(o, null, false);
                        } else {
                            sourceEdges.SetBool(o, true);
                            if (!onEdgeElementsOutgoing)
                                edgeMap.a(o, null, true);
                        }
                    } else if (onEdgeElementsOutgoing) {
                        // Without node labels an outgoing model keeps a c(o,false) match only as a
                        // target edge, and an incoming one keeps a c(o,true) match only as a
                        // source edge.
                        targetEdges.SetBool(o, true);
                        edgeMap.b(o, null, false);
                    }
                } else if (key.Equals(edgeMap.c(o, true))) {
                    if (considerNodeLabels) {
                        if (o.Source == node) {
                            sourceEdges.SetBool(o, true);
                            if (!onEdgeElementsOutgoing)
                                edgeMap.a(o, null, true);
                        } else {
                            targetEdges.SetBool(o, true);
                            if (onEdgeElementsOutgoing)
                                edgeMap.b(o, null, true);
                        }
                    } else if (!onEdgeElementsOutgoing) {
                        sourceEdges.SetBool(o, true);
                        edgeMap.a(o, null, true);
                    }
                } else if (considerNodeLabels) {
                    // A key found only through edgeMap.d counts just when the edge touches node,
                    // and d is read at node's end.
                    if (o.Source == node) {
                        if (key.Equals(edgeMap.d(o, true))) {
                            sourceEdges.SetBool(o, true);
                            if (!onEdgeElementsOutgoing)
                                edgeMap.a(o, null, true);
                        }
                    } else if (o.Target == node) {
                        if (key.Equals(edgeMap.d(o, false))) {
                            targetEdges.SetBool(o, true);
                            if (onEdgeElementsOutgoing)
                                edgeMap.b(o, null, true);
                        }
                    }
                }
            }
        }

        internal virtual object GetKey() {
            return key;
        }

        internal virtual bool GetConsiderNodeLabels() {
            return considerNodeLabels;
        }

        internal virtual rAp6 GetNode() {
            return node;
        }

        internal virtual Phhn GetGraph() {
            return graph;
        }

        internal virtual bool IsSourceEdge(Edge edge) {
            return sourceEdges.GetBool(edge);
        }

        internal virtual bool IsTargetEdge(Edge edge) {
            return targetEdges.GetBool(edge);
        }

        /// <summary>
        /// Swaps the two flags, e.g. source true and target false become source false and target
        /// true.
        /// </summary>
        internal virtual void SwitchEnds(Edge edge) {
            bool g = sourceEdges.GetBool(edge);
            bool h = targetEdges.GetBool(edge);

            targetEdges.SetBool(edge, g);
            sourceEdges.SetBool(edge, h);
        }

        /// <summary>
        /// The constructor leaves both representatives null; only the setters fill them.
        /// </summary>
        internal virtual rAp6 GetLabelBasedGroupRepresentative() {
            return labelBasedGroupRepresentative;
        }

        internal virtual bool HasLabelBasedGroupRepresentative() {
            return labelBasedGroupRepresentative != null;
        }

        internal virtual void SetLabelBasedGroupRepresentative(rAp6 representative) {
            labelBasedGroupRepresentative = representative;
        }

        internal virtual Edge GetNodeLabelingGroupRepresentative() {
            return nodeLabelingGroupRepresentative;
        }

        internal virtual void SetNodeLabelingGroupRepresentative(Edge edge) {
            nodeLabelingGroupRepresentative = edge;
        }

        internal virtual bool GetOnEdgeElementsOutgoing() {
            return onEdgeElementsOutgoing;
        }

        internal virtual void
            AddLockedEdgeForMetaLabeling(Edge lockedEdge, Path path) {
            if (lockedEdgePaths == null) {
                lockedEdgePaths = uhOT.ahOd();
            }
            lockedEdgePaths.Set(lockedEdge, path);
        }


        /// <summary>
        /// Returns null until a path has been added; the stored value is cast to Path.
        /// </summary>
        internal virtual Path GetLockedEdgePathForMetaLabeling(Edge edge) {
            if (lockedEdgePaths != null) {
                return ((Path) lockedEdgePaths.Get(edge));
            }
            return null;
        }

        internal virtual void
            SetLockedEdgesForMetaLabeling(JleK edges) {
            lockedEdges = edges;
        }

        /// <summary>
        /// Returns null until SetLockedEdgesForMetaLabeling has been called.
        /// </summary>
        internal virtual JleK GetLockedEdgesForMetaLabeling() {
            return lockedEdges;
        }
    }
}
