/*
 * Lets a user drag a table row or column onto another stripe, either as a child or before or after
 * it, and optionally into a different table node. InitializeDrag records the source table, its
 * node and hit tester and shows a drag-source visual. HandleMove hit-tests the pointer, asks the
 * IStripeReparentHandler found in the context which gesture is allowed, and updates a drop-target
 * highlight. DragFinished removes the visuals and runs SetPosition inside an undoable edit to do
 * the reparenting. Around each hierarchy change, nodes and bends overlapping the affected stripes
 * are cached, then shifted by how far their stripe moved, and the table nodes are resized. The
 * wrapped context stored from InitializeDrag until DragFinished or CancelDrag is how lookups reach
 * this instance and the last gesture.
 */
namespace zaldaNia.jalsaTro.UI.Input {
    /// <summary>
    /// Acts as a position handle whose Location reports how far the pointer has moved since the
    /// drag started, not the stripe's absolute position.
    /// </summary>
    public class StripeReparentMode2
    : zaldaNia.Canvas.Input.IPositionHandle, zaldaNia.Canvas.Geometry.IPoint {
        private zaldaNia.Canvas.ICanvasObject originalVisualization;
        /// <summary>
        /// Offset of the current pointer location from the drag start, updated in HandleMove and
        /// reset to the origin when a drag starts or ends; the explicit IPoint.X and IPoint.Y read
        /// it.
        /// </summary>
        private zaldaNia.Canvas.Geometry.Structs.PointD delta;
        private zaldaNia.Canvas.ICanvasObject targetVisualization;
        private zaldaNia.Canvas.Input.IInputModeContext inputModeContext;
        private zaldaNia.jalsaTro.UI.Model.ITable sourceTable;
        private zaldaNia.jalsaTro.UI.Model.INode tableNode;
        private zaldaNia.jalsaTro.UI.Drawing.TableHitTester descriptorHitTester;
        /// <summary>
        /// The stripe the drop-target visual was last built for; UpdateTargetVisual compares
        /// against it by reference to decide whether to rebuild the visual.
        /// </summary>
        private zaldaNia.jalsaTro.UI.Model.IStripe targetOfReparenting;
        private System.EventHandler<zaldaNia.Canvas.Model.ItemEventArgs<zaldaNia.jalsaTro.UI.Model.IStripe>> stripeChanged;
        private zaldaNia.jalsaTro.UI.Model.IStripe movedStripe;
        /// <summary>
        /// When false, hit testing is limited to the stripes of the source table node; when true,
        /// any table node under the pointer can receive the stripe.
        /// </summary>
        private bool reparentToDifferentTableAllowed;
        /// <summary>
        /// Returns this instance, so callers see the drag offset through the IPoint members at the
        /// end of the class.
        /// </summary>
        public zaldaNia.Canvas.Geometry.IPoint Location {
            get { return this; }
        }
        /// <summary>
        /// Gesture chosen by the most recent HandleMove, exposed through the context lookup as a
        /// nullable ReparentGesture; it starts as Invalid and falls back to Invalid whenever no
        /// target is found.
        /// </summary>
        private ReparentGesture lastGesture = ReparentGesture.Invalid;
        public StripeReparentMode2(zaldaNia.jalsaTro.UI.Model.IStripe movedStripe) {
            MovedStripe = movedStripe;
        }
        public zaldaNia.jalsaTro.UI.Model.IStripe MovedStripe {
            get { return movedStripe; }
            private set { movedStripe = value; }
        }
        /// <summary>
        /// Does nothing when no stripe is set. The order matters: the wrapped context must be
        /// stored before GetTableNode, which reads the graph from it, and the table node must be
        /// found before the hit tester and drag-source visual, which both depend on it.
        /// </summary>
        public void InitializeDrag(zaldaNia.Canvas.Input.IInputModeContext inputModeContext) {
            if (MovedStripe != null) {
                // Stores a wrapped context whose lookup answers for this instance, the resize
                // marker key and LastGesture; later calls go through the InputModeContext property
                // to reach it.
                this.inputModeContext = GetDefaultMode(inputModeContext);
                delta = zaldaNia.Canvas.Geometry.Structs.PointD.Origin;
                sourceTable = MovedStripe.Table;
                tableNode = GetTableNode(sourceTable);
                descriptorHitTester = GetHitTester(tableNode);
                InitializeVisualization(inputModeContext);
            }
        }
        /// <summary>
        /// Returns the table hit tester looked up on the table node, or null when there is no node.
        /// </summary>
        private static zaldaNia.jalsaTro.UI.Drawing.TableHitTester GetHitTester(zaldaNia.jalsaTro.UI.Model.INode tableNode) {
            if (tableNode != null) {
                return zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.jalsaTro.UI.Drawing.TableHitTester>(tableNode);
            }
            else {
                return null;
            }
        }
        /// <summary>
        /// Finds the first graph node whose lookup yields this exact table instance, or null when
        /// the table is null or no node carries it; it reads the graph from the stored context, so
        /// that context must already be set.
        /// </summary>
        private zaldaNia.jalsaTro.UI.Model.INode GetTableNode(zaldaNia.jalsaTro.UI.Model.ITable table) {
            if (table == null) {
                return null;
            }
            return System.Linq.Enumerable.FirstOrDefault<zaldaNia.jalsaTro.UI.Model.INode>(
                 zaldaNia.jalsaTro.UI.Model.GraphExtensions.GetGraph(inputModeContext).Nodes,
                 delegate(zaldaNia.jalsaTro.UI.Model.INode n) { return zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.jalsaTro.UI.Model.ITable>(n) == table; });
        }
        /// <summary>
        /// Builds a highlight for a candidate drop stripe using the stripe's ITableVisualProvider
        /// with the DropTarget role, and adds it to the input mode's canvas group. Returns null
        /// when the stripe is null, it has no visual provider, or the context has no canvas
        /// control.
        /// </summary>
        protected virtual zaldaNia.Canvas.ICanvasObject CreateDropTargetVisual(
      zaldaNia.Canvas.Input.IInputModeContext inputModeContext, zaldaNia.jalsaTro.UI.Model.IStripe stripe) {
            if (stripe != null) {
                zaldaNia.jalsaTro.UI.Model.ITableVisualProvider visualProvider = zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.jalsaTro.UI.Model.ITableVisualProvider>(stripe);
                if (visualProvider != null) {
                    zaldaNia.jalsaTro.UI.Model.INode node = GetTableNode(stripe.Table);
                    // The visual creator is obtained through the stored wrapped context and the
                    // node holding the stripe's table, while the group and canvas come from the
                    // context passed in.
                    zaldaNia.Canvas.Drawing.IVisualCreator creator = visualProvider.GetVisualCreator(InputModeContext, node, zaldaNia.jalsaTro.UI.Model.VisualRole.DropTarget);
                    zaldaNia.Canvas.ICanvasObjectGroup group = StripeSelectionInputMode.GetInputModeGroup(inputModeContext);
                    if (inputModeContext.CanvasControl != null) {
                        return inputModeContext.CanvasControl.Add(creator, zaldaNia.Canvas.CanvasStyleDescriptor.Instance, group);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Only creates the drag-source visual when the source table node was found, so a stripe
        /// whose table has no node gets no source visual.
        /// </summary>
        private void InitializeVisualization(zaldaNia.Canvas.Input.IInputModeContext inputModeContext) {
            if (tableNode != null) {
                this.originalVisualization = CreateDragSourceVisual(inputModeContext);
            }
        }
        /// <summary>
        /// Builds the drag-source visual from the moved stripe's visual provider with the
        /// DragSource role, relative to the source table node, in the same canvas group as the
        /// drop-target visual; returns null without a canvas control.
        /// </summary>
        protected virtual zaldaNia.Canvas.ICanvasObject CreateDragSourceVisual(zaldaNia.Canvas.Input.IInputModeContext inputModeContext) {
            zaldaNia.jalsaTro.UI.Model.ITableVisualProvider visualProvider = zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.jalsaTro.UI.Model.ITableVisualProvider>(MovedStripe);
            zaldaNia.Canvas.Drawing.IVisualCreator creator = visualProvider.GetVisualCreator(InputModeContext, tableNode, zaldaNia.jalsaTro.UI.Model.VisualRole.DragSource);
            zaldaNia.Canvas.ICanvasObjectGroup group = StripeSelectionInputMode.GetInputModeGroup(inputModeContext);
            if (inputModeContext.CanvasControl != null) {
                return inputModeContext.CanvasControl.Add(creator, zaldaNia.Canvas.CanvasStyleDescriptor.Instance, group);
            }
            return null;
        }
        /// <summary>
        /// Read back through the lookup of the wrapped context so other handlers can see which
        /// gesture the current drag would apply.
        /// </summary>
        internal ReparentGesture LastGesture {
            get { return this.lastGesture; }
            set { this.lastGesture = value; }
        }
        /// <summary>
        /// Returns true whenever a stripe is being dragged, even when no valid target lies under
        /// the pointer; false only when there is no moved stripe. It only updates feedback and
        /// LastGesture and never changes the table.
        /// </summary>
        public bool HandleMove(
            zaldaNia.Canvas.Input.IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD originalLocation, zaldaNia.Canvas.Geometry.Structs.PointD newLocation
        ) {
            if (MovedStripe != null) {
                // Example: a drag started at (10, 10) and now at (25, 40) gives a delta of (15,
                // 30), which the IPoint members then report.
                delta = newLocation - originalLocation;
                zaldaNia.jalsaTro.UI.Model.INode targetNode;
                zaldaNia.jalsaTro.UI.Model.LabelStripeBinding descriptor = FindReparentTarget(
                  newLocation, out targetNode);
                // With no target the highlight is hidden or dropped by passing a null stripe and
                // Invalid gesture, and LastGesture is reset so lookups see that a drop now would
                // do nothing.
                if (descriptor == null) {
                    UpdateTargetVisual(targetVisualization, null, ReparentGesture.Invalid, zaldaNia.Canvas.Geometry.Structs.RectD.Empty, inputModeContext);
                    UpdateSourceVisual(originalVisualization, null, ReparentGesture.Invalid, inputModeContext);
                    LastGesture = ReparentGesture.Invalid;
                    return true;
                }
                else {
                    // The target stripe's bounds are taken relative to the table node that was
                    // hit, so DetermineGesture can compare the pointer to their centre.
                    zaldaNia.Canvas.Geometry.Structs.RectD targetBounds = zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetBoundsRelativeTo(descriptor.Stripe, targetNode, inputModeContext);
                    ReparentGesture gesture = DetermineGesture(inputModeContext, newLocation, MovedStripe, descriptor, targetBounds);
                    LastGesture = gesture;
                    // The bounds are narrowed to the part of the target the gesture refers to
                    // before being passed on to the visual update.
                    targetBounds = ComputeDropBounds(targetBounds, gesture, descriptor.Stripe);
                    targetVisualization = UpdateTargetVisual(targetVisualization, descriptor.Stripe, gesture, targetBounds, inputModeContext);
                    originalVisualization = UpdateSourceVisual(originalVisualization, MovedStripe, gesture, inputModeContext);
                    return true;
                }
            }
            LastGesture = ReparentGesture.Invalid;
            return false;
        }
        /// <summary>
        /// Keeps one drop-target visual alive while the pointer stays over the same stripe and only
        /// toggles its visibility; when the target stripe changes, or no visual exists yet, the old
        /// visual is removed from its group and a new one is created. Returns the visual to keep,
        /// which may be null.
        /// </summary>
        protected virtual zaldaNia.Canvas.ICanvasObject UpdateTargetVisual(
            zaldaNia.Canvas.ICanvasObject targetVisualization, zaldaNia.jalsaTro.UI.Model.IStripe targetStripe, ReparentGesture reparentGesture, zaldaNia.Canvas.Geometry.Structs.RectD targetBounds,
            zaldaNia.Canvas.Input.IInputModeContext inputModeContext) {
            // Stripes are compared by reference, so a different stripe object in the same place
            // still causes a rebuild.
            if (targetVisualization == null || !object.ReferenceEquals(targetStripe, targetOfReparenting)) {
                if (targetVisualization != null && targetVisualization.Group != null) {
                    targetVisualization.Remove();
                }
                targetVisualization = CreateDropTargetVisual(inputModeContext, targetStripe);
                if (targetVisualization != null) {
                    // The highlight stays on the canvas but is hidden while the gesture is
                    // Invalid, so hovering over a rejected target shows nothing.
                    targetVisualization.Visible = (reparentGesture != ReparentGesture.Invalid);
                    targetVisualization.Invalidate();
                }
            }
            else {
                targetVisualization.Visible = reparentGesture != ReparentGesture.Invalid;
                targetVisualization.Invalidate();
            }
            // Remembered even when the stripe is null, so the next valid target always differs and
            // triggers a fresh visual.
            targetOfReparenting = targetStripe;
            return targetVisualization;
        }
        /// <summary>
        /// Hook for changing the drag-source visual as the gesture changes; here it returns the
        /// given visual unchanged, and HandleMove stores whatever it returns.
        /// </summary>
        protected virtual zaldaNia.Canvas.ICanvasObject UpdateSourceVisual(
            zaldaNia.Canvas.ICanvasObject targetVisualization, zaldaNia.jalsaTro.UI.Model.IStripe targetStripe, ReparentGesture reparentGesture,
            zaldaNia.Canvas.Input.IInputModeContext inputModeContext) {
            return targetVisualization;
        }
        /// <summary>
        /// Chooses between the two hit-testing routes in FindReparentTarget.
        /// </summary>
        internal bool ReparentToDifferentTableAllowed {
            get { return reparentToDifferentTableAllowed; }
            set { reparentToDifferentTableAllowed = value; }
        }
        /// <summary>
        /// Finds the stripe part under a point in whatever table node lies there and returns it, or
        /// null; the node holding the table is returned through selectedNode, which is null
        /// whenever the result is null.
        /// </summary>
        [zaldaNia.Support.Annotations.CanBeNull]
        private zaldaNia.jalsaTro.UI.Model.LabelStripeBinding GetDescriptorFrom(
          zaldaNia.Canvas.Geometry.Structs.PointD newLocation,
          out zaldaNia.jalsaTro.UI.Model.INode selectedNode
      ) {
            selectedNode = null;
            zaldaNia.Canvas.Input.IInputModeContext inputModeContext = InputModeContext;
            System.Collections.Generic.IEnumerator<zaldaNia.jalsaTro.UI.Model.INode> enumerator = null;
            // Prefers a node hit enumerator offered by the context's lookup; only when none is
            // found does it fall back to hit-testing canvas objects directly.
            if (inputModeContext != null) {
                zaldaNia.Canvas.Drawing.IHitEnumerator<zaldaNia.jalsaTro.UI.Model.INode> hittable =
                    zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.Canvas.Drawing.IHitEnumerator<zaldaNia.jalsaTro.UI.Model.INode>>(inputModeContext);
                if (hittable != null) {
                    enumerator = zaldaNia.Canvas.Input.IInputModeOwner.EnumerateHits<zaldaNia.jalsaTro.UI.Model.INode>(hittable,
                                                        newLocation, inputModeContext).GetEnumerator();
                }
            }
            zaldaNia.Canvas.CanvasControl canvasControl = InputModeContext.CanvasControl;
            // The fallback walks canvas objects under the point, keeping only those whose user
            // object is a node, and wraps them so they are read as nodes; without a canvas control
            // there is nothing to hit-test and the search ends.
            if (enumerator == null) {
                if (canvasControl != null) {
                    enumerator = new HitNodeEnumerator(canvasControl.EnumerateHits(newLocation, canvasControl.Root,
                         new System.Predicate<zaldaNia.Canvas.ICanvasObject>(Filter),
                         zaldaNia.Canvas.Input.IInputModeOwner.WrapContext(inputModeContext.ParentInputMode, inputModeContext)));
                }
                else {
                    selectedNode = null;
                    return null;
                }
            }

            // Only the first node hit is considered. If it is not itself a table node, the
            // grouping hierarchy is searched from that node towards the root, and the first
            // ancestor carrying a table is taken, so a node nested inside a table node still leads
            // to that table.
            if (enumerator.MoveNext()) {
                zaldaNia.jalsaTro.UI.Model.INode node = enumerator.Current;
                if (zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.jalsaTro.UI.Model.ITable>(node) != null) {
                    selectedNode = node;
                }
                else {
                    zaldaNia.jalsaTro.UI.Model.IGroupingSupport grouping = zaldaNia.jalsaTro.UI.Model.GroupNodeExtensions.GetGroupedGraph(InputModeContext);
                    if (grouping != null && grouping.Hierarchy.Contains(node)) {
                        System.Collections.Generic.IList<zaldaNia.jalsaTro.UI.Model.INode> tableNodes
                               = zaldaNia.jalsaTro.UI.Model.HierarchyExtensions.GetPathToRoot<zaldaNia.jalsaTro.UI.Model.INode>(grouping.Hierarchy, node);
                        System.Collections.Generic.IEnumerator<zaldaNia.jalsaTro.UI.Model.INode> nodeEnumerator =
                            tableNodes.GetEnumerator();
                        try {
                            while (nodeEnumerator.MoveNext()) {
                                zaldaNia.jalsaTro.UI.Model.INode pathNode = nodeEnumerator.Current;
                                // Null entries on the path are skipped rather than ending the
                                // search.
                                if (pathNode == null) {
                                    continue;
                                }
                                zaldaNia.jalsaTro.UI.Model.ITable table = zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.jalsaTro.UI.Model.ITable>(pathNode);
                                if (table != null) {
                                    selectedNode = pathNode;
                                    break;
                                }
                            }
                        }
                        finally {
                            if (nodeEnumerator != null)
                                nodeEnumerator.Dispose();
                        }
                    }
                }
            }
            // When neither the hit node nor any of its ancestors holds a table, no target exists.
            if (selectedNode == null) {
                return null;
            }
            else {
                zaldaNia.jalsaTro.UI.Drawing.TableHitTester hitTester
                       = GetHitTester(selectedNode);
                zaldaNia.Canvas.ICanvasContext context = canvasControl == null
                                                 ? zaldaNia.Canvas.HitTestContext.Default
                                                 : canvasControl.Context;
                // A table node without a TableHitTester cannot be searched, so both the result and
                // selectedNode are cleared.
                if (hitTester == null) {
                    selectedNode = null;
                    return null;
                }
                // Returns the first stripe part under the point that Filter accepts, that is a
                // stripe body or header of the same kind, row or column, as the moved stripe.
                return System.Linq.Enumerable.FirstOrDefault<zaldaNia.jalsaTro.UI.Model.LabelStripeBinding>(
                    hitTester.EnumerateHits(context, newLocation, selectedNode), Filter);
            }
        }

        /// <summary>
        /// Finds the stripe part under the pointer that could receive the moved stripe and the
        /// table node it belongs to. When moves between tables are not allowed, only the source
        /// table node is searched, using the hit tester captured in InitializeDrag, and
        /// targetTableNode is always the source node.
        /// </summary>
        protected virtual zaldaNia.jalsaTro.UI.Model.LabelStripeBinding FindReparentTarget(
            zaldaNia.Canvas.Geometry.Structs.PointD newLocation, out zaldaNia.jalsaTro.UI.Model.INode targetTableNode
        ) {
            // This route relies on InitializeDrag having set the table node and hit tester for the
            // moved stripe.
            if (ReparentToDifferentTableAllowed == false) {
                targetTableNode = tableNode;
                zaldaNia.Canvas.ICanvasContext context = InputModeContext.CanvasControl == null
                                                      ? zaldaNia.Canvas.HitTestContext.Default
                                                      : InputModeContext.CanvasControl.Context;
                return System.Linq.Enumerable.FirstOrDefault<zaldaNia.jalsaTro.UI.Model.LabelStripeBinding>(
                  descriptorHitTester.EnumerateHits(context, newLocation, targetTableNode), Predicate);
            }
            else {
                return GetDescriptorFrom(newLocation, out targetTableNode);
            }
        }

        /// <summary>
        /// Narrows the target bounds to the area matching the gesture: for AddChild the stripe's
        /// own insets are taken off across its length, and for InsertBefore or InsertAfter half of
        /// the stripe along the stacking direction is removed. Returns RectD.Empty for Invalid or
        /// for stripes that are neither rows nor columns.
        /// </summary>
        protected virtual zaldaNia.Canvas.Geometry.Structs.RectD ComputeDropBounds(
            zaldaNia.Canvas.Geometry.Structs.RectD originalTargetBounds, ReparentGesture gesture, zaldaNia.jalsaTro.UI.Model.IStripe targetStripe
        ) {
            switch (gesture) {
                case ReparentGesture.AddChild:
                    zaldaNia.Canvas.Geometry.Structs.InsetsD targetInsets = targetStripe.Insets;
                    // For a row, the left and right insets are subtracted so the area excludes the
                    // header side; for a column the top and bottom insets are removed instead.
                    if (targetStripe is zaldaNia.jalsaTro.UI.Model.IRow) {
                        return originalTargetBounds.InflateByInsets(new zaldaNia.Canvas.Geometry.Structs.InsetsD(
                          -targetInsets.Left, 0, -targetInsets.Right, 0));
                    }
                    else {
                        if (targetStripe is zaldaNia.jalsaTro.UI.Model.IColumn) {
                            return originalTargetBounds.InflateByInsets(new zaldaNia.Canvas.Geometry.Structs.InsetsD(
                              0,
                              -targetInsets.Top, 0, -targetInsets.Bottom));
                        }
                    }
                    break;
                // InsertAfter keeps the later half: a row at y 100 with height 40 has its top cut
                // by 20, and a column loses the left half of its width.
                case ReparentGesture.InsertAfter:
                    if (targetStripe is zaldaNia.jalsaTro.UI.Model.IRow) {
                        return originalTargetBounds.InflateByInsets(new zaldaNia.Canvas.Geometry.Structs.InsetsD(
                          0, -originalTargetBounds.Height / 2, 0, 0));
                    }
                    else {
                        if (targetStripe is zaldaNia.jalsaTro.UI.Model.IColumn) {
                            return originalTargetBounds.InflateByInsets(new zaldaNia.Canvas.Geometry.Structs.InsetsD(
                              -originalTargetBounds.Width / 2, 0, 0, 0));
                        }
                    }
                    break;
                // InsertBefore keeps the earlier half: the bottom half of a row or the right half
                // of a column is removed.
                case ReparentGesture.InsertBefore:
                    if (targetStripe is zaldaNia.jalsaTro.UI.Model.IRow) {
                        return originalTargetBounds.InflateByInsets(new zaldaNia.Canvas.Geometry.Structs.InsetsD(
                          0, 0, 0, -originalTargetBounds.Height / 2));
                    }
                    else {
                        if (targetStripe is zaldaNia.jalsaTro.UI.Model.IColumn) {
                            return originalTargetBounds.InflateByInsets(new zaldaNia.Canvas.Geometry.Structs.InsetsD(
                              0, 0, -originalTargetBounds.Width / 2, 0));
                        }
                    }
                    break;
            }
            return zaldaNia.Canvas.Geometry.Structs.RectD.Empty;
        }

        /// <summary>
        /// Decides which reparent, if any, the pointer position would cause. It needs an
        /// IStripeReparentHandler in the context and its consent for the moved stripe. A hit on the
        /// stripe body means AddChild, and a hit on a header means insert before or after,
        /// depending on which side of the centre the pointer is on. The chosen gesture and its
        /// target index are then checked by the handler.
        /// </summary>
        protected virtual ReparentGesture DetermineGesture(zaldaNia.Canvas.Input.IInputModeContext inputModeContext,
            zaldaNia.Canvas.Geometry.IPoint newLocation, zaldaNia.jalsaTro.UI.Model.IStripe sourceStripe,
            zaldaNia.jalsaTro.UI.Model.LabelStripeBinding targetDescriptor, zaldaNia.Canvas.Geometry.Structs.RectD targetBounds
        ) {
            if (targetDescriptor != null) {
                // Without a reparent handler no reparenting is possible, so every target is
                // rejected.
                var policy = zaldaNia.Support.Extensions.LookupExtensions.Get<IStripeReparentHandler>(inputModeContext);
                if (policy == null) {
                    return ReparentGesture.Invalid;
                }
                else {
                    if (!policy.CanReparent(inputModeContext, MovedStripe)) {
                        return ReparentGesture.Invalid;
                    }
                    else {
                        zaldaNia.jalsaTro.UI.Model.IStripe targetStripe = targetDescriptor.Stripe;
                        ReparentGesture gesture = ReparentGesture.Invalid;
                        // A header hit picks before or after from the pointer position; the body
                        // of the stripe means the stripe becomes a child of the target.
                        if (targetDescriptor.Subregion != zaldaNia.jalsaTro.UI.Model.StripeHitParts.Stripe) {
                            gesture = FindGestureForHitTargetInsets(
                              targetStripe,
                              newLocation, targetBounds, gesture);
                        }
                        else {
                            gesture = ReparentGesture.AddChild;
                        }
                        // The index is computed against the target's parent, as an insert gesture
                        // would use it, and passed to the handler's validity check.
                        zaldaNia.jalsaTro.UI.Model.IStripe parent = zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetParent(targetStripe);
                        int index = GetIndex(MovedStripe, targetStripe, gesture, parent);
                        if (!policy.IsValidParent(inputModeContext, MovedStripe,
                          targetDescriptor.Stripe, index,
                          gesture)) {
                            // When the handler refuses AddChild, the same position is tried as an
                            // insert before or after; only if that is also refused is the gesture
                            // Invalid. Refused insert gestures get no fallback.
                            if (gesture == ReparentGesture.AddChild) {
                                ReparentGesture insertGesture = FindGestureForHitTargetInsets(targetStripe, newLocation, targetBounds, gesture);
                                index = GetIndex(MovedStripe, targetStripe, insertGesture, parent);
                                if (!policy.IsValidParent(inputModeContext, MovedStripe, targetDescriptor.Stripe, index,
                                       insertGesture)) {
                                    return ReparentGesture.Invalid;
                                }
                                else {
                                    return insertGesture;
                                }
                            }
                            else {
                                return ReparentGesture.Invalid;
                            }
                        }
                        else {
                            return gesture;
                        }
                    }
                }
            }
            else {
                return ReparentGesture.Invalid;
            }
        }
        /// <summary>
        /// Chooses InsertBefore or InsertAfter by which half of the target bounds holds the
        /// pointer, along Y for rows and X for columns. Example: a row with bounds top 100 and
        /// height 40 has its centre at 120, so a pointer at Y 130 gives InsertAfter and at Y 120
        /// gives InsertBefore. For any other stripe type the passed gesture is returned unchanged.
        /// </summary>
        private ReparentGesture FindGestureForHitTargetInsets(zaldaNia.jalsaTro.UI.Model.IStripe stripe,
          zaldaNia.Canvas.Geometry.IPoint newLocation, zaldaNia.Canvas.Geometry.Structs.RectD targetBounds, ReparentGesture gesture) {
            if (stripe is zaldaNia.jalsaTro.UI.Model.IRow) {
                if (newLocation.Y > zaldaNia.Support.Extensions.RectangleExtensions.GetCenterPoint(targetBounds).Y) {
                    gesture = ReparentGesture.InsertAfter;
                }
                else {
                    gesture = ReparentGesture.InsertBefore;
                }
            }
            else {
                if (stripe is zaldaNia.jalsaTro.UI.Model.IColumn) {
                    if (newLocation.X > zaldaNia.Support.Extensions.RectangleExtensions.GetCenterPoint(targetBounds).X) {
                        gesture = ReparentGesture.InsertAfter;
                    }
                    else {
                        gesture = ReparentGesture.InsertBefore;
                    }
                }
            }
            return gesture;
        }

        /// <summary>
        /// Wraps the given context so lookups made through it can answer for the resize marker key,
        /// this mode and the last gesture.
        /// </summary>
        private zaldaNia.Canvas.Input.IInputModeContext GetDefaultMode(zaldaNia.Canvas.Input.IInputModeContext context) {
            return zaldaNia.Canvas.Input.InputModeContext2.Create(context.ParentInputMode, context,
                      new zaldaNia.Support.LookupHandler(GetInteractiveModeServiceHelper));
        }

        /// <summary>
        /// Removes both feedback visuals if they are still attached to a group and clears all
        /// per-drag state, so the next drag must start with InitializeDrag. The table is not
        /// changed.
        /// </summary>
        public void CancelDrag(
            zaldaNia.Canvas.Input.IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD originalLocation
        ) {
            this.inputModeContext = GetDefaultMode(inputModeContext);
            if (originalVisualization != null) {
                if (originalVisualization.Group != null) {
                    originalVisualization.Remove();
                }
            }
            if (targetVisualization != null) {
                if (targetVisualization.Group != null) {
                    targetVisualization.Remove();
                }
            }
            targetOfReparenting = null;
            originalVisualization = null;
            delta = zaldaNia.Canvas.Geometry.Structs.PointD.Origin;
            targetVisualization = null;
            MovedStripe = null;
            SetPosition(originalLocation);
            tableNode = null;
            sourceTable = null;
            this.inputModeContext = null;
        }

        /// <summary>
        /// Removes the feedback visuals, then applies the drop inside an undoable edit labelled
        /// "Reparent Stripe", so the whole hierarchy change and the resulting node moves can be
        /// undone as one step. Afterwards all per-drag state is cleared.
        /// </summary>
        public void DragFinished(
            zaldaNia.Canvas.Input.IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.PointD originalLocation, zaldaNia.Canvas.Geometry.Structs.PointD newLocation
        ) {
            this.inputModeContext = GetDefaultMode(inputModeContext);
            if (originalVisualization != null) {
                if (originalVisualization.Group != null) {
                    originalVisualization.Remove();
                }
            }
            if (targetVisualization != null) {
                if (targetVisualization.Group != null) {
                    targetVisualization.Remove();
                }
            }
            targetOfReparenting = null;
            // Start and Commit bracket SetPosition so every change it makes, including table
            // resizes and node moves, falls inside the same edit.
            UndoableStripeEdit edit
                = new UndoableStripeEdit("Reparent Stripe", "Reparent Stripe");
            edit.Start(InputModeContext);
            SetPosition(newLocation);
            edit.Commit(InputModeContext);
            originalVisualization = null;
            delta = zaldaNia.Canvas.Geometry.Structs.PointD.Origin;
            targetVisualization = null;
            tableNode = null;
            sourceTable = null;
            MovedStripe = null;
            this.inputModeContext = null;
        }
        /// <summary>
        /// Holds the wrapped context created by GetDefaultMode and is null outside a drag.
        /// </summary>
        protected zaldaNia.Canvas.Input.IInputModeContext InputModeContext {
            get { return inputModeContext; }
        }
        /// <summary>
        /// Performs the reparenting for a final pointer location: it finds the target the same way
        /// HandleMove does, chooses the gesture again and dispatches to AddAsChild or InsertAround.
        /// Nothing happens when there is no moved stripe, no target, or the gesture is Invalid.
        /// </summary>
        public void SetPosition(zaldaNia.Canvas.Geometry.Structs.PointD location) {
            if (MovedStripe != null) {
                zaldaNia.jalsaTro.UI.Model.INode targetNode;
                zaldaNia.jalsaTro.UI.Model.LabelStripeBinding descriptor =
                          FindReparentTarget(location, out targetNode);
                if (descriptor != null) {
                    // Here the target's bounds come from GetRelativeBounds relative to the target
                    // node, which DetermineGesture uses for the before or after split.
                    zaldaNia.Canvas.Geometry.Structs.RectD bounds = zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetRelativeBounds(descriptor.Stripe, targetNode);
                    ReparentGesture gesture = DetermineGesture(InputModeContext, location, MovedStripe, descriptor,
                                                                     bounds);
                    switch(gesture) {
                        case ReparentGesture.AddChild:
                            AddAsChild(descriptor.Stripe, gesture, targetNode);
                            break;
                        case ReparentGesture.InsertBefore:
                        case ReparentGesture.InsertAfter:
                            InsertAround(descriptor.Stripe, gesture, targetNode);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Restores a table node's outer frame after its insets may have changed. The resize
        /// gesture was initialized before the change and newBounds and insets are the values
        /// captured then. The new layout keeps the table's size and shifts its top-left by the
        /// change in insets. Example: old bounds at (100, 50), old left inset 10 and new left inset
        /// 30 give x = 100 - (30 - 10) = 80. Does nothing without a resize gesture.
        /// </summary>
        private static void MoveTableTo(zaldaNia.jalsaTro.UI.Model.ITable table, zaldaNia.Canvas.Input.IResizeGesture resizeGesture, zaldaNia.Canvas.Geometry.Structs.RectD newBounds, zaldaNia.Canvas.Geometry.Structs.InsetsD insets, zaldaNia.Canvas.Input.IInputModeContext inputModeContext) {
            if (resizeGesture != null) {
                zaldaNia.Canvas.Geometry.Structs.InsetsD tableInsets = zaldaNia.jalsaTro.UI.Model.TableExtensions.GetTableInsets(table);
                zaldaNia.Canvas.Geometry.Structs.PointD xy = newBounds.TopLeft - new zaldaNia.Canvas.Geometry.Structs.PointD(tableInsets.Left - insets.Left, tableInsets.Top - insets.Top);
                zaldaNia.Canvas.Geometry.Structs.SizeD size = zaldaNia.Support.Extensions.RectangleExtensions.GetSize(table.Layout);
                zaldaNia.Canvas.Geometry.Structs.RectD layout = new zaldaNia.Canvas.Geometry.Structs.RectD(xy, new zaldaNia.Canvas.Geometry.Structs.SizeD(size.Width, size.Height));
                // HandleResize followed by ResizeFinished completes the resize in one step, using
                // the captured bounds as the new node bounds.
                resizeGesture.HandleResize(inputModeContext, newBounds, layout);
                resizeGesture.ResizeFinished(inputModeContext, newBounds, layout);
            }
        }
        /// <summary>
        /// Makes the moved stripe a child of the target at index 0. The order is required:
        /// positions of overlapping items and the table frames are captured first, then the handler
        /// reparents and StripeChanged is raised, then both table nodes are restored, items are
        /// shifted by how far their stripes moved, and finally each node is checked so its table
        /// fills it.
        /// </summary>
        private void AddAsChild(zaldaNia.jalsaTro.UI.Model.IStripe targetStripe, ReparentGesture reparentGesture, zaldaNia.jalsaTro.UI.Model.INode targetNode) {
            var reparentHandler = zaldaNia.Support.Extensions.LookupExtensions.Get<IStripeReparentHandler>(inputModeContext);
            if (reparentHandler == null) {
                return;
            }
            var stripesToMove = new System.Collections.Generic.Dictionary<zaldaNia.jalsaTro.UI.Model.IStripe, StripeDescriptor>();
            // Must run before the hierarchy change, because it records where the affected stripes
            // and their overlapping nodes and bends are now.
            PrepareLocationsBeforeChangingHierarchy(targetStripe, stripesToMove, inputModeContext);
            zaldaNia.jalsaTro.UI.Model.ITable targetTable;
            zaldaNia.Canvas.Input.IResizeGesture targetResizeGesture;
            zaldaNia.Canvas.Geometry.Structs.RectD sourceBounds;
            zaldaNia.Canvas.Geometry.Structs.InsetsD sourceInsets;
            zaldaNia.Canvas.Geometry.Structs.RectD targetBounds;
            zaldaNia.Canvas.Geometry.Structs.InsetsD targetInsets;
            // Initializes resize gestures for the source node and, if different, the target node
            // while their old bounds are still valid.
            zaldaNia.Canvas.Input.IResizeGesture sourceResizeGesture = GetResizeGestures(targetStripe, targetNode, out targetTable, out targetResizeGesture,
                                       out sourceBounds, out sourceInsets,
                                       out targetBounds, out targetInsets);
            reparentHandler.Reparent(inputModeContext, MovedStripe, targetStripe, 0, ReparentGesture.AddChild);
            OnStripeChanged(new zaldaNia.Canvas.Model.ItemEventArgs<zaldaNia.jalsaTro.UI.Model.IStripe>(MovedStripe));
            // Both table moves run after the reparent and before items are shifted, so the shift
            // is measured against the restored frames.
            MoveTableTo(sourceTable, sourceResizeGesture, sourceBounds, sourceInsets, inputModeContext);
            MoveTableTo(targetTable, targetResizeGesture, targetBounds, targetInsets, inputModeContext);
            // Items are shifted relative to the source table node; entries cached for the target
            // table keep their own target node in their descriptors.
            MoveLocationsAfterChangingHierarchy(stripesToMove, tableNode, MovedStripe, inputModeContext);
            AdjustTableToNode(tableNode, sourceTable);
            AdjustTableToNode(targetNode, targetTable);
        }

        /// <summary>
        /// Adds a new row or column under the parent at the given index inside an undoable "Add
        /// Stripe" edit. It uses the same capture, change, restore and shift sequence as a
        /// reparent, and returns the new stripe.
        /// </summary>
        internal static zaldaNia.jalsaTro.UI.Model.IStripe AddStripe(
          zaldaNia.jalsaTro.UI.Model.ITable table, zaldaNia.jalsaTro.UI.Model.IStripe parent, int index, double size,
          zaldaNia.jalsaTro.UI.Model.INode tableNode, zaldaNia.Canvas.Input.IInputModeContext inputModeContext) {
            zaldaNia.Canvas.Input.IInputMode parentMode = inputModeContext.ParentInputMode;
            zaldaNia.Canvas.Input.IInputModeContext context = inputModeContext;
            // This wrapped context's lookup only answers for the resize marker key, as there is no
            // reparent mode instance here.
            zaldaNia.Canvas.Input.IInputModeContext defaultMode
                = zaldaNia.Canvas.Input.InputModeContext2.Create(parentMode, context, new zaldaNia.Support.LookupHandler(LookupResizeMarker));
            UndoableStripeEdit edit = new UndoableStripeEdit("Add Stripe", "Add Stripe");
            edit.Start(defaultMode);
            System.Collections.Generic.IDictionary<zaldaNia.jalsaTro.UI.Model.IStripe, StripeDescriptor> stripesToMove
                = new System.Collections.Generic.Dictionary<zaldaNia.jalsaTro.UI.Model.IStripe, StripeDescriptor>();
            // Records the current leaves under the parent and their overlapping items before the
            // new stripe shifts them.
            PrepareLocationsBeforeChangingHierarchy(parent, tableNode, stripesToMove, defaultMode);
            zaldaNia.Canvas.Geometry.Structs.RectD bounds;
            zaldaNia.Canvas.Geometry.Structs.InsetsD insets;
            zaldaNia.Canvas.Input.IResizeGesture resizeGesture = GetResizeGesture(table, tableNode, defaultMode, out bounds, out insets);
            zaldaNia.jalsaTro.UI.Model.IStripe newStripe;
            // A column parent gets a new column; any other parent is treated as a row.
            if (parent is zaldaNia.jalsaTro.UI.Model.IColumn) {
                newStripe = zaldaNia.jalsaTro.UI.Model.TableExtensions.AddColumn(table, (zaldaNia.jalsaTro.UI.Model.IColumn)parent, index, size);
            }
            else {
                newStripe = zaldaNia.jalsaTro.UI.Model.TableExtensions.AddRow(table, (zaldaNia.jalsaTro.UI.Model.IRow)parent, index, size);
            }
            MoveTableTo(table, resizeGesture, bounds, insets, defaultMode);
            MoveLocationsAfterChangingHierarchy(stripesToMove, tableNode, newStripe, defaultMode);
            AdjustTableToNode(tableNode, table);
            edit.Commit(defaultMode);
            return newStripe;
        }
        /// <summary>
        /// Grows the table's last leaf row or column so the table reaches the node's edge when the
        /// node is larger than the table plus its offset. Example: node height 300, table height
        /// 250 and relative Y 20 give a height delta of 70, so the last leaf row is set to its
        /// required height plus 70. It never shrinks anything and does nothing when the node or
        /// table is null.
        /// </summary>
        private static void AdjustTableToNode(zaldaNia.jalsaTro.UI.Model.INode node, zaldaNia.jalsaTro.UI.Model.ITable table) {
            if (node == null || table == null) {
                return;
            }
            zaldaNia.Canvas.Geometry.IRectangle tableLayout = table.Layout;
            zaldaNia.Canvas.Geometry.IRectangle nodeLayout = node.Layout;
            double heightDelta = nodeLayout.Height - tableLayout.Height + table.RelativeLocation.Y;
            double widthDelta = nodeLayout.Width - tableLayout.Width + table.RelativeLocation.X;
            // Only positive deltas are applied; a node smaller than its table leaves the stripes
            // as they are.
            if (heightDelta > 0) {
                zaldaNia.jalsaTro.UI.Model.IRow lastRow = System.Linq.Enumerable.LastOrDefault<zaldaNia.jalsaTro.UI.Model.IRow>(
                    zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetLeafRows(table.RootRow));
                if (lastRow != null) {
                    table.SetSize(lastRow, zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetRequiredHeight(lastRow) + heightDelta);
                }
            }
            if (widthDelta > 0) {
                zaldaNia.jalsaTro.UI.Model.IColumn lastColumn = System.Linq.Enumerable.LastOrDefault<zaldaNia.jalsaTro.UI.Model.IColumn>(
                    zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetLeafColumns(table.RootColumn));
                if (lastColumn != null) {
                    table.SetSize(lastColumn, zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetRequiredWidth(lastColumn) + widthDelta);
                }
            }
        }
        /// <summary>
        /// Prepares resize gestures for the source and target table nodes before a reparent and
        /// captures their current bounds and table insets. The source gesture is returned and the
        /// target values come back through out parameters. Each stays empty or null when its table,
        /// node or resize gesture is missing.
        /// </summary>
        private zaldaNia.Canvas.Input.IResizeGesture GetResizeGestures(zaldaNia.jalsaTro.UI.Model.IStripe targetStripe, zaldaNia.jalsaTro.UI.Model.INode targetNode, out zaldaNia.jalsaTro.UI.Model.ITable targetTable,
            out zaldaNia.Canvas.Input.IResizeGesture targetResizeGesture, out zaldaNia.Canvas.Geometry.Structs.RectD sourceBounds, out zaldaNia.Canvas.Geometry.Structs.InsetsD sourceInsets, out zaldaNia.Canvas.Geometry.Structs.RectD targetBounds, out zaldaNia.Canvas.Geometry.Structs.InsetsD targetInsets) {
            zaldaNia.Canvas.Input.IResizeGesture sourceResizeGesture = null;
            sourceBounds = zaldaNia.Canvas.Geometry.Structs.RectD.Empty;
            sourceInsets = zaldaNia.Canvas.Geometry.Structs.InsetsD.Empty;
            targetResizeGesture = null;
            targetInsets = zaldaNia.Canvas.Geometry.Structs.InsetsD.Empty;
            targetBounds = zaldaNia.Canvas.Geometry.Structs.RectD.Empty;
            if (sourceTable != null && tableNode != null) {
                sourceInsets = zaldaNia.jalsaTro.UI.Model.TableExtensions.GetTableInsets(sourceTable);
                sourceResizeGesture = zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.Canvas.Input.IResizeGesture>(tableNode);
                if (sourceResizeGesture != null) {
                    sourceResizeGesture.InitializeResize(InputModeContext);
                    sourceBounds = zaldaNia.Support.Extensions.RectangleExtensions.ToRectD(sourceResizeGesture.Bounds);
                }
            }
            targetTable = null;
            // A target table is only handled when the target node exists and differs from the
            // source node, so a move within one table resizes that node once.
            if (targetNode != null && tableNode != targetNode) {
                targetTable = targetStripe.Table;
            }
            if (targetTable != null) {
                targetInsets = zaldaNia.jalsaTro.UI.Model.TableExtensions.GetTableInsets(targetTable);
                targetResizeGesture = zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.Canvas.Input.IResizeGesture>(targetNode);
                if (targetResizeGesture != null) {
                    targetResizeGesture.InitializeResize(InputModeContext);
                    targetBounds = zaldaNia.Support.Extensions.RectangleExtensions.ToRectD(targetResizeGesture.Bounds);
                }
            }
            return sourceResizeGesture;
        }
        /// <summary>
        /// Single-table form of GetResizeGestures used by AddStripe; it initializes the node's
        /// resize gesture and returns it with the node's current bounds and the table's insets, or
        /// null with empty values when the table, node or gesture is missing.
        /// </summary>
        private static zaldaNia.Canvas.Input.IResizeGesture GetResizeGesture(zaldaNia.jalsaTro.UI.Model.ITable table, zaldaNia.jalsaTro.UI.Model.INode tableNode, zaldaNia.Canvas.Input.IInputModeContext defaultMode, out zaldaNia.Canvas.Geometry.Structs.RectD oldBounds, out zaldaNia.Canvas.Geometry.Structs.InsetsD oldInsets) {
            zaldaNia.Canvas.Input.IResizeGesture resizeGesture = null;
            oldBounds = zaldaNia.Canvas.Geometry.Structs.RectD.Empty;
            oldInsets = zaldaNia.Canvas.Geometry.Structs.InsetsD.Empty;
            if (table != null && tableNode != null) {
                oldInsets = zaldaNia.jalsaTro.UI.Model.TableExtensions.GetTableInsets(table);
                resizeGesture = zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.Canvas.Input.IResizeGesture>(tableNode);
                if (resizeGesture != null) {
                    resizeGesture.InitializeResize(defaultMode);
                    oldBounds = zaldaNia.Support.Extensions.RectangleExtensions.ToRectD(resizeGesture.Bounds);
                }
            }
            return resizeGesture;
        }
        /// <summary>
        /// After a hierarchy change, works out how far each cached stripe moved and shifts the
        /// nodes and bends that overlapped it by that amount. Stripes that moved by the same offset
        /// are merged into one group so each distinct offset needs only one simulated drag.
        /// </summary>
        private static void MoveLocationsAfterChangingHierarchy(
            System.Collections.Generic.IDictionary<zaldaNia.jalsaTro.UI.Model.IStripe, StripeDescriptor> stripesToMove,
            zaldaNia.jalsaTro.UI.Model.INode tableNode, zaldaNia.jalsaTro.UI.Model.IStripe movedStripe,
            zaldaNia.Canvas.Input.IInputModeContext inputModeContext) {
            // Columns move items only along X and rows only along Y.
            bool horizontal = movedStripe is zaldaNia.jalsaTro.UI.Model.IColumn;
            System.Collections.Generic.IDictionary<zaldaNia.Canvas.Geometry.Structs.PointD, PositionGroup> movingStuffByDelta =
              new System.Collections.Generic.Dictionary<zaldaNia.Canvas.Geometry.Structs.PointD, PositionGroup>();
            foreach (zaldaNia.jalsaTro.UI.Model.IStripe stripe in stripesToMove.Keys) {
                AddMoveDelta(movingStuffByDelta, stripesToMove, stripe, horizontal, inputModeContext);
            }
            foreach (zaldaNia.Canvas.Geometry.Structs.PointD moveDelta in movingStuffByDelta.Keys) {
                MoveItems(moveDelta, movingStuffByDelta[moveDelta], tableNode, inputModeContext);
            }
        }
        /// <summary>
        /// Records each leaf under the moved stripe relative to the source node and, when the
        /// target stripe belongs to a different table that has a node, each leaf under the target
        /// stripe relative to that node. If the target table is the source table or null, only the
        /// moved stripe's leaves are recorded. A stripe seen twice keeps its last entry.
        /// </summary>
        private void PrepareLocationsBeforeChangingHierarchy(zaldaNia.jalsaTro.UI.Model.IStripe targetStripe,
          System.Collections.Generic.IDictionary<zaldaNia.jalsaTro.UI.Model.IStripe, StripeDescriptor> stripesToMove, zaldaNia.Canvas.Input.IInputModeContext context) {
            zaldaNia.jalsaTro.UI.Model.ITable targetTable = targetStripe.Table;
            if (tableNode != null) {
                foreach (zaldaNia.jalsaTro.UI.Model.IStripe stripe in zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetRootLeaves(MovedStripe)) {
                    stripesToMove[stripe] = CreateMoveInfo(stripe, tableNode, context);
                }
            }
            // Only a move into another table shifts that table's stripes, so within one table the
            // target's leaves need no extra record.
            if (targetTable == sourceTable || targetTable == null) {
                return;
            }
            zaldaNia.jalsaTro.UI.Model.INode targetNode = GetTableNode(targetTable);
            if (targetNode != null) {
                foreach (zaldaNia.jalsaTro.UI.Model.IStripe stripe in zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetRootLeaves(targetStripe)) {
                    stripesToMove[stripe] = CreateMoveInfo(stripe, targetNode, context);
                }
            }
        }
        /// <summary>
        /// Records the leaves under the given stripe relative to a single table node; used when
        /// adding a stripe, where there is no moved stripe.
        /// </summary>
        private static void PrepareLocationsBeforeChangingHierarchy(zaldaNia.jalsaTro.UI.Model.IStripe targetStripe, zaldaNia.jalsaTro.UI.Model.INode tableNode,
          System.Collections.Generic.IDictionary<zaldaNia.jalsaTro.UI.Model.IStripe, StripeDescriptor> stripesToMove, zaldaNia.Canvas.Input.IInputModeContext context) {
            foreach (zaldaNia.jalsaTro.UI.Model.IStripe stripe in zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetRootLeaves(targetStripe)) {
                stripesToMove[stripe] = CreateMoveInfo(stripe, tableNode, context);
            }
        }
        /// <summary>
        /// Inserts the moved stripe before or after the target, as a sibling under the target's
        /// parent. It follows the same capture, reparent, restore and shift order as AddAsChild,
        /// with the index taken from GetIndex.
        /// </summary>
        private void InsertAround(zaldaNia.jalsaTro.UI.Model.IStripe targetStripe, ReparentGesture targetGesture, zaldaNia.jalsaTro.UI.Model.INode node) {
            IStripeReparentHandler reparentHandler = zaldaNia.Support.Extensions.LookupExtensions.Get<IStripeReparentHandler>(inputModeContext);
            if (reparentHandler == null) {
                return;
            }
            var stripesToMove = new System.Collections.Generic.Dictionary<zaldaNia.jalsaTro.UI.Model.IStripe, StripeDescriptor>();
            PrepareLocationsBeforeChangingHierarchy(targetStripe, stripesToMove, inputModeContext);
            zaldaNia.jalsaTro.UI.Model.ITable targetTable;
            zaldaNia.Canvas.Input.IResizeGesture targetResizeGesture;
            zaldaNia.Canvas.Geometry.Structs.RectD sourceBounds;
            zaldaNia.Canvas.Geometry.Structs.InsetsD sourceInsets;
            zaldaNia.Canvas.Geometry.Structs.RectD targetBounds;
            zaldaNia.Canvas.Geometry.Structs.InsetsD targetInsets;
            zaldaNia.Canvas.Input.IResizeGesture sourceResizeGesture = GetResizeGestures(targetStripe, node, out targetTable, out targetResizeGesture,
                                       out sourceBounds, out sourceInsets,
                                       out targetBounds, out targetInsets);
            zaldaNia.jalsaTro.UI.Model.IStripe parentOfTarget = zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetParent(targetStripe);
            // The index is adjusted for the moved stripe leaving its old slot when both share a
            // parent.
            int index = GetIndex(MovedStripe, targetStripe, targetGesture, parentOfTarget);
            reparentHandler.Reparent(inputModeContext, MovedStripe, parentOfTarget, index, targetGesture);
            OnStripeChanged(new zaldaNia.Canvas.Model.ItemEventArgs<zaldaNia.jalsaTro.UI.Model.IStripe>(MovedStripe));
            MoveTableTo(sourceTable, sourceResizeGesture, sourceBounds, sourceInsets, inputModeContext);
            MoveTableTo(targetTable, targetResizeGesture, targetBounds, targetInsets, inputModeContext);
            MoveLocationsAfterChangingHierarchy(stripesToMove, tableNode, MovedStripe, inputModeContext);
            AdjustTableToNode(tableNode, sourceTable);
            AdjustTableToNode(node, targetTable);
        }
        /// <summary>
        /// Converts a target stripe and insert gesture into the index the moved stripe should take
        /// under the parent. The index is adjusted for the moved stripe being removed from the same
        /// parent first. AddChild and Invalid return the target's own index unchanged.
        /// </summary>
        private static int GetIndex(zaldaNia.jalsaTro.UI.Model.IStripe movedStripe, zaldaNia.jalsaTro.UI.Model.IStripe targetStripe, ReparentGesture targetGesture, zaldaNia.jalsaTro.UI.Model.IStripe parent) {
            int index = zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetIndex(targetStripe);
            // Same parent, target index 2 and moved index 4: inserting after gives 3. With moved
            // index 1, removing it shifts the target to 1 and after it is 2, so the index stays 2.
            // Under a different parent the index is always one past the target.
            if (targetGesture == ReparentGesture.InsertAfter) {
                if (parent == zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetParent(movedStripe)) {
                    int movedIndex = zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetIndex(movedStripe);
                    if (index < movedIndex) {
                        index++;
                    }
                }
                else {
                    index++;
                }
            }
            else {
                // Same parent, target index 3 and moved index 1: removing the moved stripe shifts
                // the target to 2, so the stripe is inserted at 2. When the moved stripe comes
                // after the target, the target index is used as is.
                if (targetGesture == ReparentGesture.InsertBefore) {
                    if (parent == zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetParent(movedStripe)) {
                        int movedIndex = zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetIndex(movedStripe);
                        if (index > movedIndex) {
                            index--;
                        }
                    }
                }
            }
            return index;
        }
        /// <summary>
        /// Raised right after the reparent handler changes the hierarchy, before tables and items
        /// are repositioned. The delegate is copied to a local first so a handler removed during
        /// the call cannot cause a null call.
        /// </summary>
        protected virtual void OnStripeChanged([zaldaNia.Support.Annotations.NotNull] zaldaNia.Canvas.Model.ItemEventArgs<zaldaNia.jalsaTro.UI.Model.IStripe> args) {
            var ch = stripeChanged;
            if (ch != null) {
                ch(this, args);
            }
        }
        /// <summary>
        /// Explicit accessors combine and remove handlers on the private stripeChanged field that
        /// OnStripeChanged reads.
        /// </summary>
        public event System.EventHandler<zaldaNia.Canvas.Model.ItemEventArgs<zaldaNia.jalsaTro.UI.Model.IStripe>> StripeChanged {
            add {
                this.stripeChanged = (System.EventHandler<zaldaNia.Canvas.Model.ItemEventArgs<zaldaNia.jalsaTro.UI.Model.IStripe>>)
                System.Delegate.Combine(this.stripeChanged, value);
            }
            remove {
                this.stripeChanged = (System.EventHandler<zaldaNia.Canvas.Model.ItemEventArgs<zaldaNia.jalsaTro.UI.Model.IStripe>>)
                System.Delegate.Remove(this.stripeChanged, value);
            }
        }
        /// <summary>
        /// Snapshots one stripe before a hierarchy change: its bounds relative to the table node,
        /// that node, and the nodes and bends that intersect it. The sets remove duplicates before
        /// they are copied into the lists.
        /// </summary>
        private static StripeDescriptor CreateMoveInfo(zaldaNia.jalsaTro.UI.Model.IStripe stripe,
          zaldaNia.jalsaTro.UI.Model.INode tableNode,
          zaldaNia.Canvas.Input.IInputModeContext context) {
            System.Collections.Generic.HashSet<zaldaNia.jalsaTro.UI.Model.INode> nodes
                = new System.Collections.Generic.HashSet<zaldaNia.jalsaTro.UI.Model.INode>();
            System.Collections.Generic.HashSet<zaldaNia.jalsaTro.UI.Model.IBend> bends
                = new System.Collections.Generic.HashSet<zaldaNia.jalsaTro.UI.Model.IBend>();
            System.Collections.Generic.ICollection<zaldaNia.jalsaTro.UI.Model.IStripe> stripes = new System.Collections.Generic.List<zaldaNia.jalsaTro.UI.Model.IStripe> { stripe };
            zaldaNia.jalsaTro.UI.Model.StripeExtensions.CollectIntersectingItems(context, stripes, nodes, bends, tableNode);
            StripeDescriptor cachedLocation = new StripeDescriptor {
                Bounds = zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetBoundsRelativeTo(stripe, tableNode, context),
                TargetNode = tableNode
            };
            cachedLocation.Elements.AddRange(bends);
            cachedLocation.Nodes.AddRange(nodes);
            return cachedLocation;
        }
        /// <summary>
        /// Moves the given nodes and bends by moveDelta through their position handlers, relative
        /// to the table node, by simulating a drag from the origin to the origin plus the delta.
        /// The simulator must be prepared before the handler starts and initialized after it, then
        /// finished last.
        /// </summary>
        private static void MoveItems(zaldaNia.Canvas.Geometry.Structs.PointD moveDelta, PositionGroup group,
          zaldaNia.jalsaTro.UI.Model.INode tableNode, zaldaNia.Canvas.Input.IInputModeContext context) {
            zaldaNia.Canvas.Input.CompositePositionHandler<zaldaNia.Canvas.Model.IModelItem> handler
                = new zaldaNia.Canvas.Input.CompositePositionHandler<zaldaNia.Canvas.Model.IModelItem>();
            foreach (zaldaNia.jalsaTro.UI.Model.INode node in group.Nodes) {
                handler.AddPositionHandler(tableNode, node);
            }
            foreach (zaldaNia.jalsaTro.UI.Model.IBend bend in group.Elements) {
                // Bends are only moved while the graph still contains them, since the reparenting
                // may have removed some.
                if (zaldaNia.jalsaTro.UI.Model.GraphExtensions.GetGraph(context).Contains(bend)) {
                    handler.AddPositionHandler(tableNode, bend);
                }
            }
            DragSimulator simulator = new DragSimulator();
            simulator.Prepare(context);
            handler.InitializeDrag(context);
            simulator.Initialize(context);
            handler.HandleMove(context, zaldaNia.Canvas.Geometry.Structs.PointD.Origin, zaldaNia.Canvas.Geometry.Structs.PointD.Origin + moveDelta);
            handler.DragFinished(context, zaldaNia.Canvas.Geometry.Structs.PointD.Origin, zaldaNia.Canvas.Geometry.Structs.PointD.Origin + moveDelta);
            simulator.Finish(context);
        }
        /// <summary>
        /// Compares a stripe's current top-left, relative to its cached node, with the cached value
        /// and adds that stripe's items to the group for the resulting offset. Example: a row
        /// cached at (0, 40) and now at (0, 80) files its items under (0, 40). Stripes without a
        /// cached entry, or that did not move, add nothing.
        /// </summary>
        private static void AddMoveDelta(
          System.Collections.Generic.IDictionary<zaldaNia.Canvas.Geometry.Structs.PointD, PositionGroup> movingStuffByDelta,
          System.Collections.Generic.IDictionary<zaldaNia.jalsaTro.UI.Model.IStripe, StripeDescriptor> stripesToMove,
          zaldaNia.jalsaTro.UI.Model.IStripe stripe, bool horizontal,
          zaldaNia.Canvas.Input.IInputModeContext context) {
            StripeDescriptor enterInfo = stripesToMove[stripe];
            // A missing descriptor skips the stripe; the indexer itself requires the key to be
            // present.
            if (enterInfo == null) {
                return;
            }
            zaldaNia.Canvas.Geometry.Structs.RectD bounds
                = zaldaNia.jalsaTro.UI.Model.StripeExtensions.GetBoundsRelativeTo(stripe, enterInfo.TargetNode, context);
            zaldaNia.Canvas.Geometry.Structs.PointD oldLocation = enterInfo.Bounds.TopLeft;
            // Unmoved stripes are skipped, so their items are not dragged by a zero offset.
            if (bounds.TopLeft == oldLocation) {
                return;
            }
            zaldaNia.Canvas.Geometry.Structs.PointD relativeDelta;
            if (horizontal) {
                relativeDelta = new zaldaNia.Canvas.Geometry.Structs.PointD(bounds.TopLeft.X - oldLocation.X, 0);
            }
            else {
                relativeDelta = new zaldaNia.Canvas.Geometry.Structs.PointD(0, bounds.TopLeft.Y - oldLocation.Y);
            }
            PositionGroup moveInfo;
            // Grouping by offset lets all items shifted by the same amount be moved by one
            // simulated drag.
            if (movingStuffByDelta.TryGetValue(relativeDelta, out moveInfo) == false) {
                moveInfo = new PositionGroup();
                movingStuffByDelta[relativeDelta] = moveInfo;
            }
            moveInfo.Nodes.AddRange(enterInfo.Nodes);
            moveInfo.Elements.AddRange(enterInfo.Elements);
        }
        /// <summary>
        /// Reports the drag offset rather than an absolute position, matching Location.
        /// </summary>
        double zaldaNia.Canvas.Geometry.IPoint.X {
            get {
                return delta.X;
            }
        }

        double zaldaNia.Canvas.Geometry.IPoint.Y {
            get {
                return delta.Y;
            }
        }
        /// <summary>
        /// Keeps only canvas objects that draw a node, so HitNodeEnumerator can cast their user
        /// objects to nodes.
        /// </summary>
        private static bool Filter(zaldaNia.Canvas.ICanvasObject g) {
            return g.UserObject is zaldaNia.jalsaTro.UI.Model.INode;
        }
        /// <summary>
        /// Accepts a hit on a stripe body or any part including a header, and only when it is the
        /// same kind, row or column, as the moved stripe; used in the cross-table search.
        /// </summary>
        private bool Filter(zaldaNia.jalsaTro.UI.Model.LabelStripeBinding descriptor) {
            if (descriptor.Subregion == zaldaNia.jalsaTro.UI.Model.StripeHitParts.Stripe
                || (descriptor.Subregion & zaldaNia.jalsaTro.UI.Model.StripeHitParts.Header) != 0) {
                if (MovedStripe is zaldaNia.jalsaTro.UI.Model.IRow && descriptor.Stripe is zaldaNia.jalsaTro.UI.Model.IRow) {
                    return true;
                }
                return MovedStripe is zaldaNia.jalsaTro.UI.Model.IColumn && descriptor.Stripe is zaldaNia.jalsaTro.UI.Model.IColumn;
            }
            else {
                return false;
            }
        }
        /// <summary>
        /// Applies the same rule as Filter, for the same-table search in FindReparentTarget.
        /// </summary>
        private bool Predicate(zaldaNia.jalsaTro.UI.Model.LabelStripeBinding descriptor) {
            if (descriptor.Subregion == zaldaNia.jalsaTro.UI.Model.StripeHitParts.Stripe
                || (descriptor.Subregion & zaldaNia.jalsaTro.UI.Model.StripeHitParts.Header) != 0) {
                if (MovedStripe is zaldaNia.jalsaTro.UI.Model.IRow && descriptor.Stripe is zaldaNia.jalsaTro.UI.Model.IRow) {
                    return true;
                }
                return MovedStripe is zaldaNia.jalsaTro.UI.Model.IColumn && descriptor.Stripe is zaldaNia.jalsaTro.UI.Model.IColumn;
            }
            else {
                return false;
            }
        }
        /// <summary>
        /// Lookup behind the wrapped context: answers the resize marker key with its shared
        /// instance, this mode type with this instance, and the nullable gesture type with
        /// LastGesture; null for everything else.
        /// </summary>
        private object GetInteractiveModeServiceHelper(object forItem, System.Type serviceType) {
            if (serviceType == typeof(TableResizeHandler.MarkerKey)) {
                return TableResizeHandler.MarkerKey.Instance;
            }
            else {
                if (serviceType == typeof(StripeReparentMode2)) {
                    return this;
                }
                else {
                    if (serviceType == typeof(ReparentGesture?)) {
                        return LastGesture;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Reduced lookup for AddStripe that only answers the resize marker key.
        /// </summary>
        private static object LookupResizeMarker(object forItem, System.Type serviceType) {
            if (serviceType == typeof(TableResizeHandler.MarkerKey)) {
                return TableResizeHandler.MarkerKey.Instance;
            }
            return null;
        }
        /// <summary>
        /// Presents a sequence of canvas objects as the nodes they draw; Current casts each user
        /// object to a node, so the source must only yield node visuals, as the Filter predicate
        /// ensures.
        /// </summary>
        private class HitNodeEnumerator : System.Collections.Generic.IEnumerator<zaldaNia.jalsaTro.UI.Model.INode> {
            private readonly System.Collections.Generic.IEnumerator<zaldaNia.Canvas.ICanvasObject> canvasObjects;
            public HitNodeEnumerator(System.Collections.Generic.IEnumerator<zaldaNia.Canvas.ICanvasObject> canvasObjects) {
                this.canvasObjects = canvasObjects;
            }
            public void Dispose() {
                canvasObjects.Dispose();
            }
            public bool MoveNext() {
                return canvasObjects.MoveNext();
            }
            public void Reset() {
                canvasObjects.Reset();
            }
            object System.Collections.IEnumerator.Current {
                get { return Current; }
            }
            public zaldaNia.jalsaTro.UI.Model.INode Current {
                get { return (zaldaNia.jalsaTro.UI.Model.INode)canvasObjects.Current.UserObject; }
            }
        }
        /// <summary>
        /// Cached state of one stripe before a hierarchy change: its bounds relative to TargetNode,
        /// and the nodes and bends that overlapped it then.
        /// </summary>
        private class StripeDescriptor {
            public zaldaNia.Canvas.Geometry.Structs.RectD Bounds;
            public zaldaNia.jalsaTro.UI.Model.INode TargetNode;
            public readonly System.Collections.Generic.List<zaldaNia.jalsaTro.UI.Model.INode>
                Nodes = new System.Collections.Generic.List<zaldaNia.jalsaTro.UI.Model.INode>();
            public readonly System.Collections.Generic.List<zaldaNia.jalsaTro.UI.Model.IBend>
                Elements = new System.Collections.Generic.List<zaldaNia.jalsaTro.UI.Model.IBend>();
        }
        /// <summary>
        /// Collects the nodes and bends that are all shifted by the same offset.
        /// </summary>
        private class PositionGroup {
            public readonly System.Collections.Generic.List<zaldaNia.jalsaTro.UI.Model.INode>
                Nodes = new System.Collections.Generic.List<zaldaNia.jalsaTro.UI.Model.INode>();
            public readonly System.Collections.Generic.List<zaldaNia.jalsaTro.UI.Model.IBend>
                Elements = new System.Collections.Generic.List<zaldaNia.jalsaTro.UI.Model.IBend>();
        }
    }
}
