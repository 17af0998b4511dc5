/*
 * Runs a core layout on a graph whose marked edges are temporarily turned around, then turns them
 * back. Before the core runs, PerformLayout detaches the source and target port-constraint and
 * group-id providers. It re-registers them with source and target swapped for each reversed edge,
 * so every constraint stays attached to the same node end, and afterwards restores the originals.
 * ReverseMarkedEdges and ReverseEdge do the flipping while keeping label boxes in place.
 * MarkBackEdges can fill the marker read through ReverseEdgesDpKey from a layering around a root
 * node.
 */
namespace zaldaNia.jalsaTro.Layout
{
    public class EdgeReversalStage : CoreDelegatingLayouter
    {

        public EdgeReversalStage() : this(null) {
        }

        public EdgeReversalStage(zaldaNia.jalsaTro.Layout.ILayoutStage core) : base(core) {
        }

        /// <summary>
        /// Adds no condition of its own; the answer is whatever the wrapped core reports.
        /// </summary>
        public override bool CanLayout(zaldaNia.jalsaTro.Layout.LayoutGraph graph) {
            return CanApplyCoreLayout(graph);
        }

        public override void PerformLayout(zaldaNia.jalsaTro.Layout.LayoutGraph graph) {
            // The four providers are captured before removal so the originals can be put back
            // unchanged after the core layout, whatever is done to the temporary ones.
            zaldaNia.jalsaTro.Algorithms.IDataAccessor sourcePC = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
            zaldaNia.jalsaTro.Algorithms.IDataAccessor targetPC = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
            zaldaNia.jalsaTro.Algorithms.IDataAccessor srcGroup = graph.GetDataProvider(PortConstraintKeys.SourceGroupIdDpKey);
            zaldaNia.jalsaTro.Algorithms.IDataAccessor tgtGroup = graph.GetDataProvider(PortConstraintKeys.TargetGroupIdDpKey);
            // The keys are cleared first so they can be re-registered under swapped roles; leaving
            // them in place would let the core see constraints on the wrong end of reversed edges.
            graph.RemoveDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
            graph.RemoveDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
            graph.RemoveDataProvider(PortConstraintKeys.SourceGroupIdDpKey);
            graph.RemoveDataProvider(PortConstraintKeys.TargetGroupIdDpKey);
            zaldaNia.jalsaTro.Algorithms.IDataAccessor reversedEdges = graph.GetDataProvider(ReverseEdgesDpKey);
            // With a marker only some edges flip, so values are split per edge into fresh maps;
            // without one, every edge flips and whole providers can simply trade keys.
            if (reversedEdges != null) {
                zaldaNia.jalsaTro.Util.HashMapping srcPort = new zaldaNia.jalsaTro.Util.HashMapping();
                zaldaNia.jalsaTro.Util.HashMapping tgtPort = new zaldaNia.jalsaTro.Util.HashMapping();
                zaldaNia.jalsaTro.Util.HashMapping srcGr = new zaldaNia.jalsaTro.Util.HashMapping();
                zaldaNia.jalsaTro.Util.HashMapping tgtGr = new zaldaNia.jalsaTro.Util.HashMapping();
                zaldaNia.jalsaTro.Algorithms.IEdgeCursor ec = graph.CreateEdgeCursor();
                for (;ec.Ok;ec.Next()) {
                    zaldaNia.jalsaTro.Algorithms.Edge edge = ec.Edge;
                    // After reversal a marked edge's old source end is its target end, so its
                    // source constraint and group go into the target maps and vice versa; unmarked
                    // edges keep their roles.
                    if (reversedEdges.GetBool(edge)) {
                        CopyValue(edge, sourcePC, tgtPort);
                        CopyValue(edge, targetPC, srcPort);
                        CopyValue(edge, srcGroup, tgtGr);
                        CopyValue(edge, tgtGroup, srcGr);
                    } else {
                        CopyValue(edge, sourcePC, srcPort);
                        CopyValue(edge, targetPC, tgtPort);
                        CopyValue(edge, srcGroup, srcGr);
                        CopyValue(edge, tgtGroup, tgtGr);
                    }
                }
                // A map that received no values is not registered, so during the core layout that
                // key has no provider at all.
                if (!srcPort.Empty) {
                    graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateDataProvider(srcPort));
                }
                if (!tgtPort.Empty) {
                    graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateDataProvider(tgtPort));
                }
                if (!srcGr.Empty) {
                    graph.AddDataProvider(PortConstraintKeys.SourceGroupIdDpKey, zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateDataProvider(srcGr));
                }
                if (!tgtGr.Empty) {
                    graph.AddDataProvider(PortConstraintKeys.TargetGroupIdDpKey, zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateDataProvider(tgtGr));
                }
            } else {
					// Every edge is reversed in this branch, so swapping the keys of whole
					// providers gives the same result as the per-edge swap above.
					if (sourcePC != null) {
						graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, sourcePC);
					}
					if (targetPC != null) {
						graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, targetPC);
					}
					if (srcGroup != null) {
						graph.AddDataProvider(PortConstraintKeys.TargetGroupIdDpKey, srcGroup);
					}
					if (tgtGroup != null) {
						graph.AddDataProvider(PortConstraintKeys.SourceGroupIdDpKey, tgtGroup);
					}
				}
            // The first call flips edges for the core and the second flips the same set back, so
            // the caller sees the original directions; both calls read the same marker, which must
            // not change in between.
            ReverseMarkedEdges(graph);
            ApplyCoreLayout(graph);
            ReverseMarkedEdges(graph);
            // Drops the swapped or rebuilt providers before the originals captured at the start
            // are restored; keys that had no provider stay without one.
            graph.RemoveDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
            graph.RemoveDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
            graph.RemoveDataProvider(PortConstraintKeys.SourceGroupIdDpKey);
            graph.RemoveDataProvider(PortConstraintKeys.TargetGroupIdDpKey);
            if (sourcePC != null) {
                graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, sourcePC);
            }
            if (targetPC != null) {
                graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, targetPC);
            }
            if (srcGroup != null) {
                graph.AddDataProvider(PortConstraintKeys.SourceGroupIdDpKey, srcGroup);
            }
            if (tgtGroup != null) {
                graph.AddDataProvider(PortConstraintKeys.TargetGroupIdDpKey, tgtGroup);
            }
        }

        /// <summary>
        /// Reverses every edge when no ReverseEdgesDpKey provider is registered, otherwise only
        /// edges whose marker is true. Calling it twice with the same marker restores the original
        /// directions.
        /// </summary>
        public virtual void ReverseMarkedEdges(zaldaNia.jalsaTro.Layout.LayoutGraph graph) {
            zaldaNia.jalsaTro.Algorithms.IDataAccessor reversedEdges = graph.GetDataProvider(ReverseEdgesDpKey);
            if (reversedEdges == null) {
                zaldaNia.jalsaTro.Algorithms.IEdgeCursor ec = graph.CreateEdgeCursor();
                for (;ec.Ok;ec.Next()) {
                    ReverseEdge(graph, ec.Edge);
                }
            } else {
                zaldaNia.jalsaTro.Algorithms.IEdgeCursor ec = graph.CreateEdgeCursor();
                for (;ec.Ok;ec.Next()) {
                    if (reversedEdges.GetBool(ec.Edge)) {
                        ReverseEdge(graph, ec.Edge);
                    }
                }
            }
        }

        /// <summary>
        /// Label boxes are read before the edge turns, because label parameters are computed
        /// relative to the edge and its source and target nodes, which swap below.
        /// </summary>
        public virtual void ReverseEdge(zaldaNia.jalsaTro.Layout.LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Edge edge) {
            zaldaNia.jalsaTro.Layout.IEdgeLabelLayout[] edgeLabels = graph.GetEdgeLabelLayouts(edge);
            zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle[] obs = new zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle[edgeLabels.Length];
            for (int i = 0; i < edgeLabels.Length; i++) {
                obs[i] = edgeLabels[i].OrientedBox;
            }
            // Swaps the edge ends in the graph structure, then reverses the edge's path geometry
            // so the drawing matches the new direction.
            graph.ReverseEdge(edge);
            LayoutHelper.ReverseEdgePath(graph.GetEdgeLayout(edge));
            // Each label's model builds a new parameter from the label's old box and the reversed
            // edge, so the label keeps its place in the drawing.
            for (int i = 0; i < edgeLabels.Length; i++) {
                edgeLabels[i].UserData = edgeLabels[i].LabelModel.CreateParameter(obs[i], graph.GetLayout(edge), graph.GetNodeLayout(edge.Source), graph.GetNodeLayout(edge.Target));
            }
        }

        /// <summary>
        /// Key of an edge provider whose true values mark the edges to reverse; when no provider is
        /// registered, every edge is reversed.
        /// </summary>
        public static readonly object ReverseEdgesDpKey = @"y.layout.EdgeReversalStage.REVERSE_EDGES_DPKEY";

        /// <summary>
        /// Bfs first stores each node's layer from root in the node map, then an undirected Dfs
        /// from root visits edges and ReversalDfs sets true for each edge whose source lies in a
        /// higher-numbered layer than its target. Example: root in layer 0, A in layer 1, edge A to
        /// root: 1 &gt; 0, so it is marked; an edge between two nodes of the same layer is not.
        /// </summary>
        public static void MarkBackEdges(zaldaNia.jalsaTro.Layout.LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node root, zaldaNia.jalsaTro.Algorithms.IDataWriter reversedEdges) {
            // A null root, or one from another graph, is rejected before any state is built.
            if (root == null || root.Graph != graph) {
                throw new System.ArgumentException("Root node does not belong to graph");
            }
            zaldaNia.jalsaTro.Algorithms.INodeMap dfsNumbering = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateIndexNodeMap(new int[graph.NodeCount]);
            zaldaNia.jalsaTro.Algorithms.Bfs.ComputeLayers(graph, new zaldaNia.jalsaTro.Algorithms.NodeList(root), false, dfsNumbering);
            zaldaNia.jalsaTro.Algorithms.Dfs dfs = new ReversalDfs(dfsNumbering,reversedEdges);
            dfs.DirectedMode = false;
            dfs.LookFurtherMode = false;
            dfs.Start(graph, root);
        }

        /// <summary>
        /// Copies only when a provider exists and returns a non-null value for the edge, so a null
        /// result leaves the edge out of the map.
        /// </summary>
        private static void CopyValue(zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.IDataAccessor provider, zaldaNia.jalsaTro.Util.DataMap map) {
            if (provider != null) {
                object value = provider.Get(edge);
                if (value != null) {
                    map.Put(edge, value);
                }
            }
        }

        /// <summary>
        /// Compares the precomputed layers of an edge's two ends each time an edge is visited and
        /// writes true for edges leading to a lower layer. It never writes false, so markings
        /// already in the writer stay.
        /// </summary>
        private sealed class ReversalDfs : zaldaNia.jalsaTro.Algorithms.Dfs
        {
            private readonly zaldaNia.jalsaTro.Algorithms.INodeMap layers;
            private readonly zaldaNia.jalsaTro.Algorithms.IDataWriter reversedEdges;

            public ReversalDfs(zaldaNia.jalsaTro.Algorithms.INodeMap layers, zaldaNia.jalsaTro.Algorithms.IDataWriter reversedEdges) {
                this.layers = layers;
                this.reversedEdges = reversedEdges;
            }

            protected override void OnEdgeVisited(zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.Node node, bool treeEdge) {
                if (this.layers.GetInt(edge.Source) > this.layers.GetInt(edge.Target)) {
                    this.reversedEdges.SetBool(edge, true);
                }
            }
        }
    }
}
