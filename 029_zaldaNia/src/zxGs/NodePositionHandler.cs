/*
 * Moves a single node during an interactive drag, changing only its top-left position and keeping
 * its size. InitializeDrag must run first: it takes an optional grid constraint provider and snap
 * context from the drag context, adds the node to the moved items, opens a drag session and
 * records the node's current bounds. HandleMove then applies each new location, grid-snapped when
 * a provider exists, while snap-result collection works from the recorded bounds. CancelDrag or
 * DragFinished then drops the provider, the snap subscription and the session.
 */
namespace zxGs {
    internal sealed class NodePositionHandler : Fx5n, Gx5F {
        /// <summary>
        /// Bounds recorded at drag start; snap suggestions are these bounds shifted by a delta, so
        /// they must not follow the node while it moves.
        /// </summary>
        private zaldaNia.Geometry.RectD originalBounds;
        private readonly ox5h.lx4U node;
        private Rx4v snapResultProvider;
        private hx42 dragSession;
        private Ex9P<zaldaNia.Graph.INode> gridConstraintProvider;
        public NodePositionHandler(zaldaNia.Graph.INode node) {
            this.node = (ox5h.lx4U)node;
            originalBounds = mxor.cxoI(this.node.Layout);
        }
        public jxy3 Location {
            get {
                return node.Layout;
            }
        }
        /// <summary>
        /// Writes only when X or Y differ, and passes the current width and height so the node
        /// moves without being resized.
        /// </summary>
        private void SetLocation(zaldaNia.Geometry.PointD location) {
            if (node.Layout.X != location.X || node.Layout.Y != location.Y)
                node.gx4N(location.X, location.Y, node.Layout.Width, node.Layout.Height);
        }
        public void InitializeDrag(ex9E context) {
            gridConstraintProvider = PxaH.TxaJ<Ex9P<zaldaNia.Graph.INode>>(context);
            InitializeSnapping(context);
            Wx9c movedItems = PxaH.TxaJ<Wx9c>(context);
            if (movedItems != null)
                movedItems.Add(node);
            dragSession = hx42.jx4p(context, node, true);
            // Read again here because the node may have moved since construction, and snap
            // suggestions for this drag are built from it.
            originalBounds = mxor.cxoI(node.Layout);
        }
        private void InitializeSnapping(ex9E context) {
            Tx9x snapContext = PxaH.TxaJ<NxC9>(context) as Tx9x;
            // Snapping is set up only when a snap context exists and TxCU() returns true;
            // otherwise snapResultProvider stays null and OnCollectSnapResults does nothing.
            if (snapContext != null && snapContext.TxCU()) {
                snapContext.M0ym(new wxq5(node, Uxq4.Both));
                snapResultProvider = PxaH.TxaJ<Rx4v>(node);
                snapContext.XxqP(new System.EventHandler<QxOc>(OnCollectSnapResults));
            }
        }
        public void HandleMove(ex9E context, zaldaNia.Geometry.PointD originalLocation, zaldaNia.Geometry.PointD newLocation) {
            try {
                if (gridConstraintProvider != null) {
                    PxrR snappedLocation = new PxrR(newLocation.X, newLocation.Y);
                    // Both axes round to the nearest grid point and snappedLocation is updated in
                    // place; when SnapToGrid returns false the unsnapped location is used.
                    if (gridConstraintProvider.SnapToGrid(context, node, snappedLocation, ExOf.ToNearest, ExOf.ToNearest))
                        SetLocation(new zaldaNia.Geometry.PointD(snappedLocation.X, snappedLocation.Y));
                    else
                        SetLocation(newLocation);
                    return;
                }
                SetLocation(newLocation);
            } finally {
                // Runs after every move whenever a session is open, including after the grid
                // branch returns early.
                if (dragSession != null)
                    dragSession.d();
            }
        }
        public void CancelDrag(ex9E context, zaldaNia.Geometry.PointD originalLocation) {
            // Restores the location the caller passes in, not the recorded bounds.
            SetLocation(originalLocation);
            gridConstraintProvider = null;
            CleanupSnapping(context);
            if (dragSession != null) {
                dragSession.e();
                dragSession = null;
            }
        }
        public void DragFinished(ex9E context, zaldaNia.Geometry.PointD originalLocation, zaldaNia.Geometry.PointD newLocation) {
            gridConstraintProvider = null;
            CleanupSnapping(context);
            if (dragSession != null) {
                dragSession.Fx4T();
                dragSession = null;
            }
            // Shifts the recorded bounds by the whole drag offset so the next drag starts from the
            // new place; for example, bounds at (10,20) dragged from (0,0) to (5,-3) become
            // (15,17) with the same size.
            originalBounds = new zaldaNia.Geometry.RectD(originalBounds.TopLeft + newLocation - originalLocation, originalBounds.Size);
        }
        private void CleanupSnapping(ex9E context) {
            Tx9x snapContext = PxaH.TxaJ<NxC9>(context) as Tx9x;
            if (snapContext != null) {
                snapContext.DxqE(new System.EventHandler<QxOc>(OnCollectSnapResults));
                snapResultProvider = null;
            }
        }
        public void OnCollectSnapResults(object sender, QxOc args) {
            if (snapResultProvider != null) {
                // nxOg() is added to the drag-start top-left and the size is kept, so each
                // suggestion is relative to where the drag began, not to the node's current
                // position.
                zaldaNia.Geometry.RectD suggestedBounds = new zaldaNia.Geometry.RectD(originalBounds.TopLeft + args.nxOg(), originalBounds.Size);
                snapResultProvider.J0yU((Tx9x)sender, args, suggestedBounds, node);
            }
        }
    }
}
