/*
 * Runs a core layout, then shifts the whole result so that a chosen anchor of the fixed nodes'
 * bounding box is back where it was before. PerformLayout collects the nodes marked true by the
 * FixedNodeDpKey provider and asks GetAnchorPoint for their anchor before and after the core. It
 * then moves all nodes by the difference. CalculateBounds decides whether edges between fixed
 * nodes and labels widen that box, and Anchor chooses its upper-left corner or its center.
 */
namespace zaldaNia.jalsaTro.Layout
{
    public class FixNodeLayoutStage : CoreDelegatingLayouter
    {
        private bool includingEdges;
        private bool includingLabels;
        /// <summary>
        /// Holds an AnchorPosition value as an sbyte; it starts as the center of the bounds.
        /// </summary>
        private sbyte anchor = (sbyte) AnchorPosition.Center;
        public FixNodeLayoutStage() {
        }

        public FixNodeLayoutStage(zaldaNia.jalsaTro.Layout.ILayoutStage core) : base(core) {
        }

        public virtual zaldaNia.jalsaTro.Layout.AnchorPosition Anchor {
            get {
                return (AnchorPosition) this.anchor;
            }
            set {
                // Only Center and UpperLeft are accepted; any other value throws and leaves the
                // previous anchor in place.
                switch (value) {
                    case AnchorPosition.Center:
                    case AnchorPosition.UpperLeft: {
                        this.anchor = (sbyte) value;
                        return;
                    }
                    default: {
                        throw new System.ArgumentException("Invalid policy: " + (sbyte) value);
                    }
                }
            }
        }

        public virtual bool IncludingEdges {
            get {
                return this.includingEdges;
            }
            set {
                this.includingEdges = value;
            }
        }

        public virtual bool IncludingLabels {
            get {
                return this.includingLabels;
            }
            set {
                this.includingLabels = value;
            }
        }

        public override bool CanLayout(zaldaNia.jalsaTro.Layout.LayoutGraph graph) {
            return CanApplyCoreLayout(graph);
        }

        public override void PerformLayout(zaldaNia.jalsaTro.Layout.LayoutGraph graph) {
            zaldaNia.jalsaTro.Algorithms.IDataAccessor @fixed = graph.GetDataProvider(FixedNodeDpKey);
            if (@fixed != null) {
                zaldaNia.jalsaTro.Algorithms.NodeList nodes = new zaldaNia.jalsaTro.Algorithms.NodeList();
                zaldaNia.jalsaTro.Algorithms.INodeCursor nc = graph.CreateNodeCursor();
                for (;nc.Ok;nc.Next()) {
                    if (@fixed.GetBool(nc.Node)) {
                        nodes.Add(nc.Node);
                    }
                }
                // The same node list is measured before and after the core, so both anchors
                // describe one set of nodes.
                zaldaNia.jalsaTro.Algorithms.Geometry.Point2D oldLocation = GetAnchorPoint(graph,nodes);
                ApplyCoreLayout(graph);
                zaldaNia.jalsaTro.Algorithms.Geometry.Point2D newLocation = GetAnchorPoint(graph,nodes);
                // Example: an anchor at (100,50) before and (130,20) after moves every node by
                // (-30,+30). A null anchor, as produced for an empty fixed set, skips the move.
                if (oldLocation != null&&newLocation!=null) {
                    LayoutHelper.MoveSubgraph(graph,graph.CreateNodeCursor(),oldLocation.X-newLocation.X,oldLocation.Y-newLocation.Y);
                }
            } else {
                ApplyCoreLayout(graph);
            }
        }

        protected virtual zaldaNia.jalsaTro.Algorithms.Geometry.Point2D GetAnchorPoint(zaldaNia.jalsaTro.Layout.LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.NodeList @fixed) {
            return GetAnchorPoint(CalculateBounds(graph,@fixed));
        }
        /// <summary>
        /// Returns null for a null box or a negative width or height, which is how the empty-set
        /// box from CalculateBounds leads to no move.
        /// </summary>
        protected virtual zaldaNia.jalsaTro.Algorithms.Geometry.Point2D GetAnchorPoint(zaldaNia.jalsaTro.Util.Geom.RectangleBase bounds) {
            if (bounds != null&&!(bounds.Width<0)&&!(bounds.Height<0)) {
                AnchorPosition policy = this.Anchor;
                switch (policy) {
                    case AnchorPosition.UpperLeft: {
                        return new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(bounds.X,bounds.Y);
                    }
                    case AnchorPosition.Center: {
                        return new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(bounds.CenterX,bounds.CenterY);
                    }
                }
                // Reached only if Anchor holds a value other than the two handled above.
                throw new System.ArgumentException("Invalid policy: "+ (sbyte) policy);
            }
            return null;
            
        }
        protected virtual zaldaNia.jalsaTro.Util.Geom.RectangleBase CalculateBounds(zaldaNia.jalsaTro.Layout.LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.NodeList @fixed) {
            // With no fixed nodes, a box of width and height -1 marks the bounds as empty.
            if (@fixed.Empty) {
                return new zaldaNia.jalsaTro.Util.Geom.RectangleBase.Double(0,0,-1,-1);
            } else {
                zaldaNia.jalsaTro.Algorithms.EdgeList edges = new zaldaNia.jalsaTro.Algorithms.EdgeList();
                zaldaNia.jalsaTro.Algorithms.NodeSet nset;
                zaldaNia.jalsaTro.Algorithms.NodeSet eset;
                zaldaNia.jalsaTro.Algorithms.IEdgeCursor ec;
                // Only edges with both ends fixed can widen the box; with IncludingEdges off, the
                // edge list stays empty and only the fixed nodes, plus labels if IncludingLabels,
                // count.
                if (IncludingEdges) {
                    nset = new zaldaNia.jalsaTro.Algorithms.NodeSet(@fixed);
                    eset = new zaldaNia.jalsaTro.Algorithms.NodeSet();
                    for (ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next()) {
                        zaldaNia.jalsaTro.Algorithms.Edge edge = ec.Edge;
                        // An edge already in eset is skipped, so each edge is added at most once.
                        if (!eset.Add(edge)) {
                            continue;
                        }
                        if (nset.Contains(edge.Source)) {
                            if (nset.Contains(edge.Target)) {
                                edges.Add(edge);
                            }
                        }
                    }
                }
                return LayoutHelper.GetBoundingBox(graph, @fixed.Nodes(), edges.Edges(), IncludingLabels);
            }
        }

        /// <summary>
        /// Key of a node provider whose true values mark fixed nodes; without it, the core layout
        /// runs with no shift.
        /// </summary>
        public static readonly object FixedNodeDpKey = @"y.layout.FixNodeLayoutStage.FIXED_NODE_DPKEY";
    }
}
