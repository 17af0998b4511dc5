namespace zaldaNia.jalsaTro.UI.Input {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Windows.Shapes;
    using Path = System.Windows.Shapes.Path;
    using Point = System.Windows.Point;
    using Size = System.Windows.Size;
    using Rect = System.Windows.Rect;
    using Matrix = System.Windows.Media.Matrix;
    using zaldaNia.Support;
    using zaldaNia.Support.Annotations;
    using zaldaNia.Support.Extensions;
    using zaldaNia.Canvas;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Canvas.Input;
    using zaldaNia.Canvas.Model;
    using zaldaNia.Canvas.Geometry;
    using zaldaNia.jalsaTro.UI.Model;

    /// <summary>
    /// Keeps edges orthogonal while their bends, ports and adjacent nodes are being dragged.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Movements of bends, ports and edge ends are recorded between <see cref="InitializeDrag"/> and
    /// <see cref="FinishInitialization"/>. When the initialization is finished, the bends that are needed
    /// to keep the affected edges orthogonal are inserted.
    /// </para>
    /// </remarks>
    /// <see cref="MovePorts"/>
    /// <see cref="LockedPortEdges"/>
    public class OrthogonalEdgeEditingInputMode {
        internal const double SnapEpsilon = 0.01d;

        /// <summary>
        /// Saves the input mode context that is required by a couple of internal methods.
        /// </summary>
        /// <remarks>
        /// After <see cref="InitializeDrag"/> and before either <see cref="DragFinished"/> or <see cref="CancelDrag"/>
        /// is called this is the current input mode context.
        /// </remarks>
        private IInputModeContext currentContext;

        /// <summary>
        /// Saves the input mode context that is required by a couple of internal methods.
        /// </summary>
        /// <remarks>
        /// After <see cref="InitializeDrag"/> and before either <see cref="DragFinished"/> or <see cref="CancelDrag"/>
        /// is called this is the current input mode context.
        /// </remarks>
        [CanBeNull]
        protected IInputModeContext CurrentInputModeContext { get { return currentContext; } }

        private SnapController snapController;

        private bool isInitializing;
        private bool orthogonalEdgeEditing;
        private bool movePorts;
        private bool isInitialized;

        private readonly Dictionary<IBend, BendMoveDrag> implicitBendMoves = new Dictionary<IBend, BendMoveDrag>();
        private readonly Dictionary<IBend, BendMoveDrag> explicitBendMoves = new Dictionary<IBend, BendMoveDrag>();
        private readonly Dictionary<IPort, PortMove> portMoves = new Dictionary<IPort, PortMove>();
        private readonly Dictionary<IEdge, EdgeEndMove> sourceEndMoves = new Dictionary<IEdge, EdgeEndMove>();
        private readonly Dictionary<IEdge, EdgeEndMove> targetEndMoves = new Dictionary<IEdge, EdgeEndMove>();
        private readonly List<IBend> addedBends = new List<IBend>();
        private readonly System.Collections.Generic.HashSet<IPortOwner> transformedPortOwners = new System.Collections.Generic.HashSet<IPortOwner>();
        private readonly zaldaNia.Support.HashSet<IEdge> lockedPortEdges = new zaldaNia.Support.HashSet<IEdge>();

        /// <summary>
        /// Occurs after the drag has been finished or canceled and the recorded data has been cleaned up.
        /// </summary>
        public event EventHandler<EventArgs> CleanedUp;

        /// <summary>
        /// Occurs when the initialization is started.
        /// </summary>
        public event EventHandler<EventArgs> Initializing;

        /// <summary>
        /// Occurs when the initialization is finished.
        /// </summary>
        public event EventHandler<EventArgs> Initialized;

        /// <summary>
        /// Gets whether this instance is currently being initialized.
        /// </summary>
        public bool IsInitializing {
            get { return isInitializing; }
            private set { isInitializing = value; }
        }

        /// <summary>
        /// Gets/sets whether edited edges should maintain orthogonality by adding and removing bends. The default is <c>true</c>
        /// </summary>
        public bool OrthogonalEdgeEditing {
            get { return orthogonalEdgeEditing; }
            set { orthogonalEdgeEditing = value; }
        }

        /// <summary>
        /// Gets/sets whether the end location of an edge should follow the owning node when dragging.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The default is <see langword="true"/>.
        /// </para>
        /// </remarks>
        /// <see cref="LockedPortEdges"/>
        [DefaultValue(true)]
        public bool MovePorts {
            get { return movePorts; }
            set { movePorts = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrthogonalEdgeEditingInputMode"/> class.
        /// </summary>
        public OrthogonalEdgeEditingInputMode() {
            OrthogonalEdgeEditing = true;
            MovePorts = true;
        }

        /// <summary>
        /// Clears all recorded movements, added bends, transformed port owners and locked port edges.
        /// </summary>
        protected virtual void CleanUp() {
            implicitBendMoves.Clear();
            this.explicitBendMoves.Clear();
            portMoves.Clear();
            this.addedBends.Clear();
            sourceEndMoves.Clear();
            this.targetEndMoves.Clear();
            transformedPortOwners.Clear();
            lockedPortEdges.Clear();
        }

        /// <summary>
        /// Initializes the editing.
        /// </summary>
        /// <param name="context">The input mode context to use.</param>
        public virtual void InitializeDrag([NotNull] IInputModeContext context) {
            if (context == null) {
                throw new ArgumentNullException("context");
            }
            if (IsInitialized) {
                throw new InvalidOperationException("This context is already initialized.");
            }
            if (IsInitializing) {
                throw new InvalidOperationException("This context is currently being initialized.");
            }

            // The flags are set before CleanUp and the Initializing event. RecordAddedBend accepts
            // bends only while initializing or initialized.
            IsInitializing = true;
            IsInitialized = false;
            CleanUp();
            OnInitializing(EventArgs.Empty);

            currentContext = context;
            // A snap context that is not a SnapController is ignored. A controller from an earlier
            // drag is cleared by Reset.
            var controller = LookupExtensions.Get<SnapContext>(context) as SnapController;
            if (controller != null) {
                snapController = controller;
            }
        }

        private void Reset() {
            CleanUp();
            OnCleanedUp(EventArgs.Empty);
            IsInitialized = false;
            IsInitializing = false;
            currentContext = null;
            snapController = null;
        }

        /// <summary>
        /// Raises the <see cref="CleanedUp"/> event.
        /// </summary>
        /// <param name="eventArgs">The event arguments to be used for the event.</param>
        protected virtual void OnCleanedUp([NotNull] EventArgs eventArgs) {
            var h = CleanedUp;
            if (h != null) {
                h(this, eventArgs);
            }
        }

        /// <summary>
        /// Fixes the current configuration as the changes that should persist and clears the cache.
        /// </summary>
        public virtual void DragFinished() {
            if (!IsInitialized) {
                return;
            }

            // Cleanup runs only on edges that were recorded as moved or received added bends, and
            // it must happen before Reset clears those records.
            var graph = GraphExtensions.GetGraph(currentContext);
            if (graph != null) {
                OnDragFinished(graph);
            }
            this.Reset();
        }

        /// <summary>
        /// Called after <see cref="DragFinished"/> with the graph that is being edited.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This is called before the cleanup, so <see cref="AddedBends"/> and all other protected properties containing
        /// record of data or state are still valid.
        /// </para>
        /// </remarks>
        /// <param name="graph">The graph.</param>
        protected virtual void OnDragFinished([NotNull] IGraph graph) {
            var modifiedEdges = new System.Collections.Generic.HashSet<IEdge>();
            foreach (var bi in explicitBendMoves) {
                modifiedEdges.Add(bi.Key.Owner);
            }
            foreach (var addedBendInfo in implicitBendMoves) {
                modifiedEdges.Add(addedBendInfo.Key.Owner);
            }
            foreach (var addedBend in AddedBends) {
                modifiedEdges.Add(addedBend.Owner);
            }
            foreach (var edge in modifiedEdges) {
                this.CleanUpEdgePath(graph, edge);
            }
        }

        /// <summary>
        /// Cleans up the edge path in the given edge, removing unnecessary bends and ports.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="modifiedEdge">The modified edge.</param>
        protected virtual void CleanUpEdgePath([NotNull] IGraph graph, [NotNull] IEdge modifiedEdge) {
            // Without an editor in the edge lookup, the shared default handler does the bend
            // reset.
            var grouping = this.GetOrthogonalEdgeEditor(modifiedEdge);
            (grouping ?? OrthogonalEdgeBendHandler.Instance).ResetBends(currentContext, graph, modifiedEdge);
        }

        /// <summary>
        /// Gets whether <see cref="FinishInitialization"/> has been called but neither <see cref="DragFinished"/> or <see cref="CancelDrag"/>.
        /// </summary>
        public bool IsInitialized {
            get { return isInitialized; }
            private set { isInitialized = value; }
        }

        /// <summary>
        /// Undos the current dragging transformation and clears the cache.
        /// </summary>
        public virtual void CancelDrag() {
            if (!IsInitialized) {
                return;
            }

            var graph = GraphExtensions.GetGraph(currentContext);
            if (graph != null) {
                OnDragCanceled(graph, AddedBends);
            }
            // The list is emptied before Reset so that the removed bends are not reported in any
            // state seen during the CleanedUp event. Reset would clear it as well.
            this.addedBends.Clear();
            this.Reset();
        }

        /// <summary>
        /// Called after <see cref="CancelDrag"/> with the graph that is being edited and all bends
        /// that have been recorded as added.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This is called before the cleanup, so <see cref="AddedBends"/> and all other protected properties containing
        /// record of data or state are still valid.
        /// </para>
        /// </remarks>
        /// <param name="graph">The graph.</param>
        /// <param name="addedBends">The added bends.</param>
        protected virtual void OnDragCanceled([NotNull] IGraph graph, [NotNull] IEnumerable<IBend> addedBends) {
            foreach (var addedBend in addedBends) {
                // A bend may already have been removed, for instance together with its edge.
                // Removing it again must be avoided.
                if (!graph.Contains(addedBend)) {
                    continue;
                }
                graph.Remove(addedBend);
            }
        }

        /// <summary>
        /// Ends the initialization.
        /// </summary>
        public virtual void FinishInitialization() {
            if (!IsInitializing) {
                throw new InvalidOperationException("This instance is not currently being initialized.");
            }

            // IsInitializing is still true here. Bends added by OnInitializationFinished are
            // recorded because RecordAddedBend also accepts them while initializing. If
            // the flag order changes, check that path.
            var graph = GraphExtensions.GetGraph(currentContext);
            if (graph != null) {
                OnInitializationFinished(graph);
            }
            IsInitializing = false;
            IsInitialized = true;
            OnInitialized(EventArgs.Empty);
        }

        /// <summary>
        /// Called at the end of <see cref="FinishInitialization"/> with the graph that is to be edited.
        /// </summary>
        /// <param name="graph">The graph.</param>
        protected virtual void OnInitializationFinished([NotNull] IGraph graph) {
            var edges = this.CollectModifiedEdges(graph);
            foreach (var edge in edges) {
                InitializeEdgeLayout(graph, edge, this.GetSegmentOrientations(edge), this.GetEdgePath(edge));
            }
        }

        private SegmentOrientation[] GetSegmentOrientations(IEdge edge) {
            // An edge with n bends has n+1 segments. Segment i runs between anchor i and anchor
            // i+1 of GetEdgePath.
            var orientations = new SegmentOrientation[edge.Bends.Count + 1];
            for (int i = 0; i < orientations.Length; i++) {
                orientations[i] = GetSegmentOrientation(edge, i);
            }
            return orientations;
        }

        /// <summary>
        /// Inserts the bends that are needed to keep the given edge path orthogonal.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <param name="edge">The edge.</param>
        /// <param name="orientations">The target orientation for the given edge's segments.</param>
        /// <param name="infos">the anchor point information for all ports and all existing bends</param>
        /// <remarks>
        /// <para>This method is called internally and should usually not be called by clients.</para>
        /// </remarks>
        protected virtual void InitializeEdgeLayout([NotNull] IGraph graph, [NotNull] IEdge edge,
                                                      [NotNull] SegmentOrientation[] orientations,
                                                      [NotNull] MoveAnchor[] infos) {
            this.InsertOrthogonalBends(graph, edge, orientations, infos, null);
        }

        [CanBeNull]
        internal IEnumerable<IBend> CreateOrthogonalBends(
            [NotNull] IInputModeContext context, [NotNull] IEdge edge, MoveAnchor[] anchors) {
            IGraph graph = GraphExtensions.GetGraph(context);
            if (graph != null && graph.Contains(edge)) {
                // Missing end anchors are filled in as fixed ports so that IsConstrained compares
                // bends against a stationary end. The caller's array is changed in place.
                if (anchors[0] == null) {
                    anchors[0] = new PortMove(edge.SourcePort, PortMovementModes.Fixed);
                }
                if (anchors[anchors.Length - 1] == null) {
                    anchors[anchors.Length - 1] = new PortMove(edge.TargetPort, PortMovementModes.Fixed);
                }
                // Bends made here go to the returned list and are not recorded as added, so
                // CancelDrag will not remove them.
                List<IBend> createdBends = new List<IBend>(2);
                this.InsertOrthogonalBends(
                    graph, edge, this.GetSegmentOrientations(edge), anchors, createdBends);
                return createdBends;
            }
            return null;
        }

        private void InsertOrthogonalBends([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] SegmentOrientation[] orientations, [NotNull] MoveAnchor[] anchors, [CanBeNull] List<IBend> createdBends) {
            IListEnumerable<IBend> bends = edge.Bends;
            var originalLocations = new PointD[bends.Count + 2];

            //init location array with original anchor locations and current locations of all other bends
            for (int i = 0; i < anchors.Length; i++) {
                // Anchors and originalLocations share one layout: index 0 is the source end, the
                // last index is the target end, and index i in between is bend i-1. A null anchor
                // means that bend is not being moved, so its current location is used instead.
                originalLocations[i] = anchors[i] != null ? anchors[i].OriginalLocation : PointExtensions.ToPointD(edge.Bends[i - 1].Location);
            }

            // With no bends there is a single segment, and both ends are ports. The only possible
            // repair is the pair of start bends, so the loop and the end handling below must not
            // run, or the same segment would get bends twice.
            if (orientations.Length == 1) {
                if (IsConstrained(orientations[0], anchors[0], anchors[1])) {
                    this.AddStartBends(graph, edge, originalLocations, 0, orientations[0], createdBends);
                }
                return;
            }

            // Offset counts the bends inserted so far in front of the original bends. An original
            // index i-1 becomes i-1+offset, so every insertion must increase it, or later bends
            // land at the wrong position in the bend list.
            int offset = 0;
            if (IsConstrained(orientations[0], anchors[0], anchors[1])) {
                offset = this.AddStartBends(graph, edge, originalLocations, offset, orientations[0], createdBends);
            }

            for (int i = 1; i < orientations.Length; i++) {
                var orientation = orientations[i - 1];
                var nextOrientation = orientations[i];
                // A bend is needed only where two consecutive segments have the same orthogonal
                // orientation. If the bend between them moves, both segments would move together
                // along one axis, and inserting a copy of the bend at its original location keeps
                // each segment straight.
                if (nextOrientation == SegmentOrientation.NonOrthogonal || orientation != nextOrientation) {
                    continue;
                }
                // A bend that is itself anchored (being dragged) is not duplicated. Only a
                // stationary bend that sits next to a moving anchor gets a companion bend.
                if (anchors[i] != null) {
                    continue;
                }
                // The i > 1 guard leaves out the source port at index 0 as a previous anchor; that
                // end is handled by IsConstrained and AddStartBends. The next-anchored check does
                // count the target port.
                bool previousAnchored = i > 1 && anchors[i - 1] != null;
                bool nextAnchored = i < anchors.Length - 1 && anchors[i + 1] != null;
                if (!previousAnchored && !nextAnchored) {
                    continue;
                }
                // The new bend goes before bend i-1, shifted by offset. It sits at the original
                // location of that bend, so the stationary part of the path keeps its corner while
                // the original bend follows the drag.
                this.CollectBend(graph.AddBend(edge, i - 1 + offset, originalLocations[i]), createdBends);
                offset++;
            }

            //move port bends
            if (IsConstrained(orientations[orientations.Length - 1], anchors[anchors.Length - 2], anchors[anchors.Length - 1])) {
                this.AddEndBends(graph, edge, originalLocations, orientations[orientations.Length - 1], createdBends);
            }
        }

        /// <summary>
        /// Records a bend that has been added to the graph.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The bend is only recorded while this instance is initializing or initialized.
        /// </para>
        /// </remarks>
        /// <param name="bend">The bend.</param>
        protected void RecordAddedBend([NotNull] IBend bend) {
            if (IsInitialized) {
                this.addedBends.Add(bend);
            } else {
                if (IsInitializing) {
                    this.addedBends.Add(bend);
                }
            }
        }

        private void CollectBend([NotNull] IBend bend, [CanBeNull] List<IBend> createdBends) {
            // With no list given, the bend counts as part of the current drag and is removed if
            // the drag is cancelled.
            if ((createdBends == null)) {
                this.RecordAddedBend(bend);
            } else {
                createdBends.Add(bend);
            }
        }

        /// <summary>
        /// Gets the bends that have been created.
        /// </summary>
        protected IEnumerable<IBend> AddedBends {
            get { return this.addedBends; }
        }

        /// <summary>
        /// Gets the target anchor type/location/move type info for the source/target port
        /// and all bends of the given edge.
        /// </summary>
        /// <param name="edge">The edge.</param>
        /// <remarks>
        /// The counts of bends must not be modified by an overriding implementation.
        /// </remarks>
        protected virtual MoveAnchor[] GetEdgePath([NotNull] IEdge edge) {
            IListEnumerable<IBend> bends = edge.Bends;

            var result = new MoveAnchor[bends.Count + 2];

            result[0] = this.GetEndAnchor(edge, true);

            result[result.Length - 1] = this.GetEndAnchor(edge, false);

            for (int i = 1; i < result.Length - 1; ++i) {
                IBend bend = bends[i - 1];
                BendMoveDrag movementInfo;
                // Explicit moves take precedence over implicit ones for the same bend.
                if (this.explicitBendMoves.TryGetValue(bend, out movementInfo)) {
                    result[i] = movementInfo;
                } else {
                    if (implicitBendMoves.TryGetValue(bend, out movementInfo)) {
                        result[i] = movementInfo;
                    } else {
                        result[i] = null;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Determines whether the given orientation is constrained by the given anchor infos
        /// in such a way that it cannot maintain that orientation.
        /// </summary>
        /// <param name="orientation">The orientation.</param>
        /// <param name="sourceAnchor">The source info.</param>
        /// <param name="targetAnchor">The target info.</param>
        /// <returns></returns>
        private static bool IsConstrained(SegmentOrientation orientation, [CanBeNull] MoveAnchor sourceAnchor, [CanBeNull] MoveAnchor targetAnchor) {
            if (orientation == SegmentOrientation.NonOrthogonal) {
                return false;
            }
            if (sourceAnchor == null) {
                if (targetAnchor == null) {
                    return false;
                }
                // The segment is broken exactly when the single moving end is free along the axis
                // that would tilt it. For a vertical segment that axis is X; for a horizontal one
                // it is Y. For example, a horizontal segment whose target may move in Y is
                // constrained.
                return orientation != SegmentOrientation.Horizontal ? (targetAnchor.MoveType & PortMovementModes.MovementX) != PortMovementModes.Fixed : (targetAnchor.MoveType & PortMovementModes.MovementY) != PortMovementModes.Fixed;
            }
            if (targetAnchor == null) {
                return orientation != SegmentOrientation.Horizontal ? (sourceAnchor.MoveType & PortMovementModes.MovementX) != PortMovementModes.Fixed : (sourceAnchor.MoveType & PortMovementModes.MovementY) != PortMovementModes.Fixed;
            }
            // With both ends anchored, the segment survives only if the two anchors move
            // compatibly along the axis across the segment. Incompatible moves, such as one end
            // fixed and the other free in Y, call for extra bends.
            return orientation != SegmentOrientation.Horizontal ? !sourceAnchor.IsHorizontalMoveCompatible(targetAnchor) : !sourceAnchor.IsVerticalMoveCompatible(targetAnchor);
        }

        private MoveAnchor GetEndAnchor(IEdge edge, bool sourceEnd) {
            PortMove portMoverMode;
            IPort port = sourceEnd ? edge.SourcePort : edge.TargetPort;

            // An edge end move is ignored when the owner of its port is being transformed as a
            // whole. In that case the port move, or a fixed anchor at the current port location,
            // takes precedence.
            if (!this.transformedPortOwners.Contains(port.Owner)) {
                EdgeEndMove edgeInfo;
                if (((sourceEnd) ? this.sourceEndMoves : this.targetEndMoves).TryGetValue(edge, out edgeInfo)) {
                    return edgeInfo;
                }
            }

            if (portMoves.TryGetValue(port, out portMoverMode)) {
                return portMoverMode;
            } else {
                // If nothing is recorded for an end, that end is treated as fixed at the current
                // port location. The anchor is never null, which IsConstrained and the location
                // array depend on.
                return new EdgeEndMove(edge, sourceEnd, PointExtensions.ToPointD(port.Location), PortMovementModes.Fixed, port.Location);
            }
        }

        private IEnumerable<IEdge> CollectModifiedEdges([NotNull] IGraph graph) {
            System.Collections.Generic.HashSet<IEdge> result = new System.Collections.Generic.HashSet<IEdge>();

            //add explicitly modified edges
            foreach (var bi in implicitBendMoves) {
                result.Add(bi.Key.Owner);
            }
            foreach (var bi in explicitBendMoves) {
                result.Add(bi.Key.Owner);
            }
            foreach (var pi in portMoves) {
                // Ports no longer in the graph are skipped, because GetEdges would not be
                // meaningful for them.
                if (graph.Contains(pi.Key)) {
                    foreach (IEdge edge in
                        GraphExtensions.GetEdges(graph, pi.Key)) {
                        result.Add(edge);
                    }
                }
            }
            foreach (var pi in sourceEndMoves) {
                result.Add(pi.Key);
            }
            foreach (var pi in targetEndMoves) {
                result.Add(pi.Key);
            }

            return result;
        }

        private int AddStartBends(IGraph graph, IEdge edge, PointD[] locations, int offset, SegmentOrientation orientation, [CanBeNull] List<IBend> createdBends) {
            // Both start bends share one coordinate across the segment, which forms a step shape:
            // source, bend, bend, next point. The first bend is inserted at index 0 and the second
            // at index 1, right after the first.
            double sharedMagicCoordinate = ComputeSharedCoordinate(0, locations, edge, orientation);
            if (orientation == SegmentOrientation.Horizontal) {
                // Two bends are always added, so the offset grows by 2. InsertOrthogonalBends
                // depends on exactly this count.
                this.CollectBend(graph.AddBend(edge, 0, new PointD(sharedMagicCoordinate, locations[0].Y)), createdBends);
                this.CollectBend(graph.AddBend(edge, 1, new PointD(sharedMagicCoordinate, locations[1].Y)), createdBends);
            } else {
                this.CollectBend(graph.AddBend(edge, 0, new PointD(locations[0].X, sharedMagicCoordinate)), createdBends);
                this.CollectBend(graph.AddBend(edge, 1, new PointD(locations[1].X, sharedMagicCoordinate)), createdBends);
            }
            offset += 2;
            return offset;
        }

        private double ComputeSharedCoordinate(int segmentIndex, PointD[] locations, IEdge edge, SegmentOrientation orientation) {
            RectD sourceNodeLayout;
            sourceNodeLayout = default(RectD);
            if (segmentIndex == 0) {
                INode owner = GraphExtensions.GetSourceNode(edge);
                if (owner != null) {
                    sourceNodeLayout = RectangleExtensions.ToRectD(owner.Layout);
                }
            }
            RectD targetNodeLayout;
            targetNodeLayout = default(RectD);
            if (segmentIndex == locations.Length - 2) {
                INode owner = GraphExtensions.GetTargetNode(edge);
                if (owner != null) {
                    targetNodeLayout = RectangleExtensions.ToRectD(owner.Layout);
                }
            }
            PointD start = locations[segmentIndex];
            PointD end = locations[segmentIndex + 1];

            if (orientation == SegmentOrientation.Horizontal) {
                // If the two node layouts overlap, clipping to node borders makes no sense, so the
                // plain midpoint is used. Default (empty) layouts stand for "no node at this end".
                if (sourceNodeLayout.Intersects(targetNodeLayout)) {
                    return (start.X + end.X) * 0.5;
                }
                // When the start lies inside the source node, it is moved to the node border that
                // faces the end. The midpoint then falls into the free space between the nodes,
                // not inside a node. Example: source spans X 0..100, start.X is 50 and end.X is
                // 300; start.X becomes 100, so the midpoint is 200, not 175.
                if (sourceNodeLayout.Contains(start)) {
                    if (end.X > sourceNodeLayout.MaxX) {
                        start.X = sourceNodeLayout.MaxX;
                    } else if (end.X < sourceNodeLayout.X) {
                        start.X = sourceNodeLayout.X;
                    }
                }
                if (targetNodeLayout.Contains(end)) {
                    if (start.X > targetNodeLayout.MaxX) {
                        end.X = targetNodeLayout.MaxX;
                    } else if (start.X < targetNodeLayout.X) {
                        end.X = targetNodeLayout.X;
                    }
                }
                if (currentContext != null) {
                    SnapController gridConstraintProvider = LookupExtensions.Get<SnapController>(currentContext);
                    if (gridConstraintProvider != null && gridConstraintProvider.BendGridConstraintProvider != null) {
                        // The midpoint candidate is passed to the bend grid constraint provider.
                        // Only the X coordinate snaps, to the nearest grid line, and the snapped X
                        // is the shared coordinate.
                        var bendLocation = new zaldaNia.Canvas.Geometry.Point((start.X + end.X) * 0.5, start.Y);
                        gridConstraintProvider.BendGridConstraintProvider.SnapToGrid(currentContext, new OwnedLocation(edge, bendLocation), bendLocation, SnapPolicy.ToNearest, SnapPolicy.NoSnapping);
                        return bendLocation.X;
                    }
                }
                return (start.X + end.X) * 0.5;
            } else {
                if (sourceNodeLayout.Intersects(targetNodeLayout)) {
                    return (start.Y + end.Y) * 0.5;
                }
                if (sourceNodeLayout.Contains(start)) {
                    if (end.Y > sourceNodeLayout.MaxY) {
                        start.Y = sourceNodeLayout.MaxY;
                    } else if (end.Y < sourceNodeLayout.Y) {
                        start.Y = sourceNodeLayout.Y;
                    }
                }
                if (targetNodeLayout.Contains(end)) {
                    if (start.Y > targetNodeLayout.MaxY) {
                        end.Y = targetNodeLayout.MaxY;
                    } else if (start.Y < targetNodeLayout.Y) {
                        end.Y = targetNodeLayout.Y;
                    }
                }
                if (currentContext != null) {
                    SnapController gridConstraintProvider = LookupExtensions.Get<SnapController>(currentContext);
                    if (gridConstraintProvider != null && gridConstraintProvider.BendGridConstraintProvider != null) {
                        var bendLocation = new zaldaNia.Canvas.Geometry.Point(start.X, (start.Y + end.Y) * 0.5);
                        gridConstraintProvider.BendGridConstraintProvider.SnapToGrid(currentContext, new OwnedLocation(edge, bendLocation), bendLocation, SnapPolicy.NoSnapping, SnapPolicy.ToNearest);
                        return bendLocation.Y;
                    }
                }
            }
            //Fallback
            return (start.Y + end.Y) * 0.5;
        }

        private void AddEndBends([NotNull] IGraph graph, [NotNull] IEdge edge, [NotNull] PointD[] locations, SegmentOrientation orientation, [CanBeNull] List<IBend> createdBends) {
            // The last segment index is locations.Length-2, so the target node layout takes part
            // in the clipping. AddBend without an index appends, so the bends keep the order
            // prevPos-side first, then target-side.
            var sharedMagicCoordinate = this.ComputeSharedCoordinate(locations.Length - 2, locations, edge, orientation);
            var prevPos = locations[locations.Length - 2];
            var pos = locations[locations.Length - 1];
            if (orientation == SegmentOrientation.Horizontal) {
                this.CollectBend(GraphExtensions.AddBend(graph, edge,
                                          new PointD(sharedMagicCoordinate,
                                                     prevPos.Y)), createdBends);
                this.CollectBend(GraphExtensions.AddBend(graph, edge,
                                          new PointD(sharedMagicCoordinate,
                                                     pos.Y)), createdBends);
            } else {
                this.CollectBend(GraphExtensions.AddBend(graph, edge,
                                          new PointD(prevPos.X,
                                                     sharedMagicCoordinate)), createdBends);
                this.CollectBend(GraphExtensions.AddBend(graph, edge,
                                          new PointD(pos.X,
                                                     sharedMagicCoordinate)), createdBends);
            }
        }

        /// <summary>
        /// Raises the <see cref="Initialized"/> event.
        /// </summary>
        /// <param name="eventArgs">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void OnInitialized([NotNull] EventArgs eventArgs) {
            var h = Initialized;
            if (h != null) {
                h(this, eventArgs);
            }
        }


        /// <summary>
        /// Raises the <see cref="Initializing"/> event.
        /// </summary>
        /// <param name="eventArgs">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void OnInitializing([NotNull] EventArgs eventArgs) {
            var h = Initializing;
            if (h != null) {
                h(this, eventArgs);
            }
        }

        /// <summary>
        /// Checks whether the given edge should be edited orthogonally.
        /// </summary>
        /// <param name="inputModeContext">The input mode context.</param>
        /// <param name="edge">The edge.</param>
        /// <returns></returns>
        public virtual bool ShouldEditOrthogonally([NotNull] IInputModeContext inputModeContext, [NotNull] IEdge edge) {
            if (OrthogonalEdgeEditing) {
                IOrthogonalEdgeEditor grouping = GetOrthogonalEdgeEditor(edge);
                if (grouping == null) {
                    return true;
                }
                return grouping.CanEditEdge(inputModeContext, edge);
            }
            return false;
        }

        /// <summary>
        /// Checks whether a port movement should be recorded.
        /// </summary>
        /// <param name="edge">The edge.</param>
        /// <param name="sourceSide">if set to <c>true</c> [source side].</param>
        /// <returns></returns>
        public virtual bool IsEndpointEditable([NotNull] IEdge edge, bool sourceSide) {
            if (!MovePorts) {
                return false;
            }
            if (lockedPortEdges.Contains(edge)) {
                return false;
            }
            IPortOwner portOwner = sourceSide ? edge.SourcePort.Owner : edge.TargetPort.Owner;
            INode owner = portOwner as INode;
            if (owner != null) {
                if (transformedPortOwners.Contains(portOwner)) {
                    return false;
                }
                // Ends at a node that the snap controller moves are left to the node move and are
                // not edited as separate endpoints.
                if (snapController != null && snapController.IsInitialized
                    && snapController.GetNodeMove(owner).MoveType != PortMovementModes.Fixed) {
                    return false;
                }
            }
            IOrthogonalEdgeEditor editor = GetOrthogonalEdgeEditor(edge);
            if ((editor != null) && currentContext != null) {
                return editor.IsEndpointEditable(currentContext, edge, sourceSide);
            }
            return true;
        }

        /// <summary>
        /// Gets the editor that performs the orthogonal path layout.
        /// </summary>
        /// <param name="edge">The edge.</param>
        /// <returns>
        /// <b>null</b> if the default fallback logic via <see cref="OrthogonalEdgeBendHandler.Instance"/> should be used.
        /// </returns>
        [CanBeNull]
        protected virtual IOrthogonalEdgeEditor GetOrthogonalEdgeEditor([NotNull] IEdge edge) {
            return LookupExtensions.Get<IOrthogonalEdgeEditor>(edge);
        }

        /// <summary>
        /// Gets the segment orientation for the given segment.
        /// </summary>
        /// <param name="edge">The edge.</param>
        /// <param name="segmentIndex">Index of the segment.</param>
        /// <returns></returns>
        public virtual SegmentOrientation GetSegmentOrientation([NotNull] IEdge edge, int segmentIndex) {
            IOrthogonalEdgeEditor grouping = this.GetOrthogonalEdgeEditor(edge);
            if (grouping != null && currentContext != null) {
                return grouping.GetSegmentOrientation(currentContext, edge, segmentIndex);
            } else {
                return OrthogonalEdgeBendHandler.ComputeSegmentOrientation(edge, segmentIndex);
            }
        }

        /// <summary>
        /// Returns the cached movement info for the given bend if it exists. If
        /// the bend is already being dragged explicitly, <b>null</b> is returned.
        /// Otherwise the infos will be updated according to the <paramref name="horizontalAdjacentInfo"/>
        /// and <paramref name="verticalAdjacentInfo"/>; if no info is cached yet, a new mover will be created and added
        /// to the cache.
        /// </summary>
        /// <param name="implicitlyMovedBend">The implicitly moved bend.</param>
        /// <param name="horizontalAdjacentInfo">The horizontal adjacent info.</param>
        /// <param name="verticalAdjacentInfo">The vertical adjacent info.</param>
        /// <returns></returns>
        [CanBeNull]
        public BendMoveDrag GetImplicitBendMove([NotNull] IBend implicitlyMovedBend, [CanBeNull] MoveAnchor horizontalAdjacentInfo, [CanBeNull] MoveAnchor verticalAdjacentInfo) {
            // A bend that is dragged explicitly keeps its own move. Null tells the caller not to
            // add an implicit one.
            if (this.explicitBendMoves.ContainsKey(implicitlyMovedBend)) {
                return null;
            }
            BendMoveDrag result;
            if (!implicitBendMoves.TryGetValue(implicitlyMovedBend, out result)) {
                result = new BendMoveDrag(implicitlyMovedBend, PortMovementModes.Fixed);
                if (horizontalAdjacentInfo != null) {
                    result.HorizontalAnchor = horizontalAdjacentInfo;
                }
                if (verticalAdjacentInfo != null) {
                    result.VerticalAnchor = verticalAdjacentInfo;
                }
                implicitBendMoves[implicitlyMovedBend] = result;
            } else {
                if (horizontalAdjacentInfo != null) {
                    result.HorizontalAnchor = horizontalAdjacentInfo;
                }

                if (verticalAdjacentInfo != null) {
                    result.VerticalAnchor = verticalAdjacentInfo;
                }
            }
            return result;
        }

        /// <summary>
        /// Records the movement of a bend that is dragged explicitly.
        /// </summary>
        /// <param name="movementInfo">The movement info.</param>
        public void AddExplicitBendMove([NotNull] BendMoveDrag movementInfo) {
            this.explicitBendMoves[movementInfo.Bend] = movementInfo;
        }

        /// <summary>
        /// Records the movement of a port.
        /// </summary>
        /// <param name="movementInfo">The movement info.</param>
        public void AddPortMove([NotNull] PortMove movementInfo) {
            portMoves[movementInfo.Port] = movementInfo;
        }

        /// <summary>
        /// Records the movement of an implicitly moved bend, combining its movement mode with
        /// an already recorded one.
        /// </summary>
        /// <param name="movementInfo">The movement info.</param>
        [NotNull]
        public BendMoveDrag MergeImplicitBendMove([NotNull] BendMoveDrag movementInfo) {
            BendMoveDrag existingInfo;
            if (implicitBendMoves.TryGetValue(movementInfo.Bend, out existingInfo)) {
                // Move types are bit flags. OR-ing them gives a bend all axes it must follow. For
                // example, X from one neighbour and Y from another lets it move in both.
                existingInfo.MoveType = existingInfo.MoveType | movementInfo.MoveType;
            } else {
                implicitBendMoves[movementInfo.Bend] = movementInfo;
                return movementInfo;
            }
            return existingInfo;
        }

        /// <summary>
        /// Records the movement of the source or target end of an edge.
        /// </summary>
        /// <param name="movementInfo">The movement info.</param>
        public void AddEdgeEndMove([NotNull] EdgeEndMove movementInfo) {
            if (movementInfo.SourceEnd) {
                sourceEndMoves[movementInfo.Edge] = movementInfo;
            } else {
                this.targetEndMoves[movementInfo.Edge] = movementInfo;
            }
        }

        /// <summary>
        /// List of port owners whose ports are moved.
        /// </summary>
        protected IEnumerable<IPortOwner> TransformedPortOwners {
            get { return transformedPortOwners; }
        }

        /// <summary>
        /// Gets the list of edges whose port location will not be changed by graph changes.
        /// </summary>
        protected internal IEnumerable<IEdge> LockedPortEdges {
            get { return lockedPortEdges; }
        }

        /// <summary>
        /// Adds a port owner whose ports are moved.
        /// </summary>
        /// <param name="portOwner">The port owner.</param>
        public void AddTransformedPortOwner([NotNull] IPortOwner portOwner) {
            this.transformedPortOwners.Add(portOwner);
        }

        /// <summary>
        /// Adds an edge whose port locations will not be changed.
        /// </summary>
        /// <param name="edge">The edge.</param>
        public void AddLockedPortEdge([NotNull] IEdge edge) {
            lockedPortEdges.Add(edge);
        }

        internal sealed class LockedPortEdgeBridge {
            private readonly OrthogonalEdgeEditingInputMode mode;

            internal LockedPortEdgeBridge(OrthogonalEdgeEditingInputMode mode) {
                this.mode = mode;
            }

            internal ICollection<IEdge> GetLockedPortEdges() {
                // Outside a mode, or if the set is not an ICollection, an empty collection is
                // returned instead of null.
                ICollection<IEdge> edges = mode != null ? mode.LockedPortEdges as ICollection<IEdge> : null;
                if (edges == null) {
                    edges = EmptyCollection<IEdge>.Instance;
                }
                return edges;
            }

            internal void LockPortEdge([NotNull] IEdge edge) {
                // Locks are kept only during a drag. Outside one they would outlive the drag,
                // since only CleanUp clears them.
                if (mode != null && (mode.IsInitializing || mode.IsInitialized)) {
                    mode.AddLockedPortEdge(edge);
                }
            }
        }
    }
}
