/*
 * Holds the configuration and input wiring of an input mode, built on StateMachineInputMode, that
 * lets a user create edges interactively on a canvas. Mouse and touch gestures are described by
 * swappable event filters, and the private Is...Requested helpers pass a sender and arguments
 * straight to the matching filter. The constructor installs default gestures, cursors, hit
 * testers, the flags that match the DefaultValue attributes, and a command binding.
 * RegisterCanvasEvents subscribes canvas mouse and touch events so that LastPrimaryLocation stays
 * current, and IsBendCreationHit then hit-tests that point. Candidate port owners come from the
 * graph, either flat or through its node hierarchy, and include edges only when edge-to-edge
 * connections are enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.jalsaTro.UI.PortLocationModels;

namespace zaldaNia.jalsaTro.UI.Input
{
    public partial class EdgeCreationInputMode : StateMachineInputMode
    {
        private const double Epsilon = 0.001;
        /// <summary>
        /// Created lazily by the DummyEdge getter through CreateDummyEdge, so later reads return
        /// the same instance until DummyEdge is assigned again.
        /// </summary>
        private IEdge dummyEdge;
        /// <summary>
        /// Backs SourcePortCandidate, which only this class and its subclasses can set.
        /// </summary>
        private IPortCandidate currentHandle;
        private IPortCandidate targetCandidate;
        private IEnumerable<IPortCandidate> candidateNodes;

        /// <summary>
        /// Starts at 20 to match the DefaultValue on SnapDistance; only assignments through the
        /// property are checked for being non-negative.
        /// </summary>
        private double snapDistance = 20d;

        private DefaultNode dummyNode;
        private bool isSnappingActive;
        private IVisualCreator selectionStyle;

        private ICanvasObject canvas;
        private IHitTestable beginHitTestable;
        private IHitTestable endHitTestable;
        private IHitTestable beginHitTestable2;

        private IMutablePoint edgeLocation;
        private IMutablePoint dragPoint;

        /// <summary>
        /// Two separate descriptor instances, so configuring one leaves the other unchanged; the
        /// one for the closest candidate differs only by the CandidateSize of 4 set in its
        /// initializer.
        /// </summary>
        private ICanvasObjectDescriptor candidateDescriptor = new DefaultPortCandidateDescriptor();
        private ICanvasObjectDescriptor closestCandidateDescriptor = new DefaultPortCandidateDescriptor
                                                        {
                                                            CandidateSize = 4
                                                        };
        private bool showPortCandidatesFlag = true;
        /// <summary>
        /// Backs SelfloopCreationAllowed, not EdgeToEdgeConnectionsAllowed, and starts true.
        /// </summary>
        private bool edgeToEdgeConnectionsAllowedValue = true;
        private bool bendCreationAllowed = true;
        /// <summary>
        /// Backs UseHitNodeTargetCandidatesOnly and starts true to match its DefaultValue.
        /// </summary>
        private bool useCandidateResolution = true;

        private Cursor validBeginCursorField;
        private Cursor validBendCursorField;
        private Cursor validEndCursorField;

        /// <summary>
        /// Event filters for each gesture; each is exposed through a property (defaultRecognizer
        /// through PrepareRecognizerTouch) and each gets a default in the constructor.
        /// </summary>
        private IEventFilter disableSnappingRecognizer;
        private IEventFilter enableSnappingRecognizer;
        private IEventFilter toggleSegmentOrientationRecognizer;
        private IEventFilter finishRecognizer;
        private IEventFilter prepareRecognizer;
        private IEventFilter draggedRecognizer;
        private IEventFilter movedOrDraggedRecognizer;
        private IEventFilter createBendRecognizer;
        private IEventFilter cancelRecognizer;
        private IEventFilter removeBendRecognizer;
        private IEventFilter portCandidateResolutionRecognizer;
        private IEventFilter finishRecognizerTouch;
        private IEventFilter defaultRecognizer;
        private IEventFilter draggedRecognizerTouch;
        private IEventFilter createBendRecognizerTouch;
        private IEventFilter cancelRecognizerTouch;
        private IEventFilter removeBendRecognizerTouch;

        /// <summary>
        /// These start at the language defaults of false and 0; the constructor sets
        /// ShowPortCandidates, ForceSnapToCandidate, both Resolve flags, NodeBorderWidthRatio and
        /// PreferredMinimalEdgeDistance so they match their DefaultValue attributes, while
        /// EdgeToEdgeConnectionsAllowed, ConnectToCandidatesOnly and OrthogonalEdgeCreation stay
        /// false.
        /// </summary>
        private bool showPortCandidates;
        private bool edgeToEdgeConnectionsAllowed;
        private bool connectToCandidatesOnly;
        private bool forceSnapToCandidate;
        private bool orthogonalEdgeCreation;
        private double preferredMinimalEdgeDistance;
        private bool resolveSourcePortCandidates;
        private bool resolveTargetPortCandidates;
        private double nodeBorderWidthRatio;

        private static Predicate<IPortCandidate> candidateFilter;
        private static Predicate<IPortCandidate> defaultCandidateFilter;
        private static EventFilterPredicate cachedAction;
        private static Comparison<PointD> sortByX;
        private static Comparison<PointD> sortByY;

        /// <summary>
        /// Cursors are plain fields with no checks; the constructor sets begin and end to Hand and
        /// bend to Arrow.
        /// </summary>
        public System.Windows.Input.Cursor ValidBeginCursor
        {
            get { return validBeginCursorField; }
            set { validBeginCursorField = value; }
        }

        public Cursor ValidBendCursor
        {
            get { return validBendCursorField; }
            set { validBendCursorField = value; }
        }

        public Cursor ValidEndCursor
        {
            get { return validEndCursorField; }
            set { validEndCursorField = value; }
        }

        /// <summary>
        /// The NotNull contract is not enforced by the setter; IsDisableSnappingRequested calls
        /// Filter on this value directly, so it must hold a filter before that helper runs.
        /// </summary>
        [NotNull]
        public IEventFilter DisableSnappingRecognizer
        {
            get { return disableSnappingRecognizer; }
            set { disableSnappingRecognizer = value; }
        }

        /// <summary>
        /// Passes the sender and arguments unchanged to the configured filter and returns its
        /// verdict; each Is...Requested helper below follows the same pattern with its own
        /// recognizer.
        /// </summary>
        private bool IsDisableSnappingRequested(object source, EventArgs args)
        {
            return DisableSnappingRecognizer.Filter(source, args);
        }

        /// <summary>
        /// Defaults to InputGestures.CtrlUp, while DisableSnappingRecognizer defaults to
        /// InputGestures.CtrlDown.
        /// </summary>
        [NotNull]
        public IEventFilter EnableSnappingRecognizer
        {
            get { return enableSnappingRecognizer; }
            set { enableSnappingRecognizer = value; }
        }

        private bool IsEnableSnappingRequested(object source, EventArgs args)
        {
            return EnableSnappingRecognizer.Filter(source, args);
        }

        /// <summary>
        /// Defaults to a KeyEventTrigger that fires when the Space key is pressed.
        /// </summary>
        [NotNull]
        public IEventFilter ToggleSegmentOrientationRecognizer
        {
            get { return toggleSegmentOrientationRecognizer; }
            set { toggleSegmentOrientationRecognizer = value; }
        }

        /// <summary>
        /// Defaults to MouseLeftReleased, the same filter CreateBendRecognizer receives, so an
        /// event that satisfies one of them satisfies the other as well.
        /// </summary>
        [NotNull]
        public IEventFilter FinishRecognizer
        {
            get { return finishRecognizer; }
            set { finishRecognizer = value; }
        }

        private bool IsFinishRequested(object source, EventArgs args)
        {
            return FinishRecognizer.Filter(source, args);
        }

        /// <summary>
        /// Defaults to MouseLeftPressed.
        /// </summary>
        [NotNull]
        public IEventFilter PrepareRecognizer
        {
            get { return prepareRecognizer; }
            set { prepareRecognizer = value; }
        }

        private bool IsPrepareRequested(object source, EventArgs args)
        {
            return PrepareRecognizer.Filter(source, args);
        }

        /// <summary>
        /// Defaults to MouseDragged, whereas MovedOrDraggedRecognizer defaults to
        /// MouseMovedOrDragged and so also accepts moves with no button held.
        /// </summary>
        [NotNull]
        public IEventFilter DraggedRecognizer
        {
            get { return draggedRecognizer; }
            set { draggedRecognizer = value; }
        }

        private bool IsDraggedRequested(object source, EventArgs args)
        {
            return DraggedRecognizer.Filter(source, args);
        }

        [NotNull]
        public IEventFilter MovedOrDraggedRecognizer
        {
            get { return movedOrDraggedRecognizer; }
            set { movedOrDraggedRecognizer = value; }
        }

        private bool IsMovedOrDraggedRequested(object source, EventArgs args)
        {
            return MovedOrDraggedRecognizer.Filter(source, args);
        }

        [NotNull]
        public IEventFilter CreateBendRecognizer
        {
            get { return createBendRecognizer; }
            set { createBendRecognizer = value; }
        }

        private bool IsCreateBendRequested(object source, EventArgs args)
        {
            return CreateBendRecognizer.Filter(source, args);
        }

        /// <summary>
        /// The default combines IsCancelEvent and CanCancelOrRemoveBend through
        /// RecognizerFactory.AllOf.
        /// </summary>
        [NotNull]
        public IEventFilter CancelRecognizer
        {
            get { return cancelRecognizer; }
            set { cancelRecognizer = value; }
        }

        private bool IsCancelRequested(object source, EventArgs args)
        {
            return CancelRecognizer.Filter(source, args);
        }

        /// <summary>
        /// Defaults to MouseRightReleased.
        /// </summary>
        [NotNull]
        public IEventFilter RemoveBendRecognizer
        {
            get { return removeBendRecognizer; }
            set { removeBendRecognizer = value; }
        }

        /// <summary>
        /// Defaults to InputGestures.ShiftPressed and is evaluated by IsPortCandidateResolutionHit
        /// against the last recorded mouse event.
        /// </summary>
        [NotNull]
        public IEventFilter PortCandidateResolutionRecognizer
        {
            get { return portCandidateResolutionRecognizer; }
            set { portCandidateResolutionRecognizer = value; }
        }

        #region touch recognizers
        /// <summary>
        /// Touch defaults: prepare on a primary long press, drag on a primary move, bend creation
        /// and finish both on a primary touch up, cancel on a secondary multi-tap, remove bend on a
        /// secondary long press.
        /// </summary>
        [NotNull]
        public IEventFilter FinishRecognizerTouch
        {
            get { return finishRecognizerTouch; }
            set { finishRecognizerTouch = value; }
        }

        private bool IsFinishTouchRequested(object source, EventArgs args)
        {
            return FinishRecognizerTouch.Filter(source, args);
        }

        /// <summary>
        /// Stored in the defaultRecognizer field rather than in a field named after the property.
        /// </summary>
        [NotNull]
        public IEventFilter PrepareRecognizerTouch
        {
            get { return defaultRecognizer; }
            set { defaultRecognizer = value; }
        }

        private bool IsPrepareTouchRequested(object source, EventArgs args)
        {
            return PrepareRecognizerTouch.Filter(source, args);
        }

        [NotNull]
        public IEventFilter DraggedRecognizerTouch
        {
            get { return draggedRecognizerTouch; }
            set { draggedRecognizerTouch = value; }
        }

        private bool IsDraggedTouchRequested(object source, EventArgs args)
        {
            return DraggedRecognizerTouch.Filter(source, args);
        }

        [NotNull]
        public IEventFilter CreateBendRecognizerTouch
        {
            get { return createBendRecognizerTouch; }
            set { createBendRecognizerTouch = value; }
        }

        private bool IsCreateBendTouchRequested(object source, EventArgs args)
        {
            return CreateBendRecognizerTouch.Filter(source, args);
        }

        [NotNull]
        public IEventFilter CancelRecognizerTouch
        {
            get { return cancelRecognizerTouch; }
            set { cancelRecognizerTouch = value; }
        }

        private bool IsCancelTouchRequested(object source, EventArgs args)
        {
            return CancelRecognizerTouch.Filter(source, args);
        }

        [NotNull]
        public IEventFilter RemoveBendRecognizerTouch
        {
            get { return removeBendRecognizerTouch; }
            set { removeBendRecognizerTouch = value; }
        }

        #endregion touch recognizers
        /// <summary>
        /// Gets or sets whether or not to enable the display of port candidates.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowPortCandidates
        {
            get { return showPortCandidates; }
            set { showPortCandidates = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to enable connections between edges.
        /// </summary>
        /// <value> 
        /// <c>true</c> if connections between edges are allowed, <c>false</c> otherwise.
        /// </value>
        [DefaultValue(false)]
        public bool EdgeToEdgeConnectionsAllowed
        {
            // The backing field starts false, matching the attribute; while it is false,
            // GetCandidateEdges offers only nodes.
            get { return edgeToEdgeConnectionsAllowed; }
            set { edgeToEdgeConnectionsAllowed = value; }
        }

        /// <summary>
        /// Gets or sets the snap distance.
        /// </summary>
        /// <value> The distance defaults to 20 and must be non-negative.
        /// </value>
        [DefaultValue(20d)]
        public double SnapDistance
        {
            get { return snapDistance; }
            set
            {
                // Only negative values are rejected and zero is accepted; for example, assigning
                // -1 throws ArgumentOutOfRangeException and keeps the previous distance.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value", "The distance must be non-negative.");
                snapDistance = value;
            }
        }

        #region candidate provider

        /// <summary>
        /// Backs CandidateProvider and may be null, in which case CreateBreakRecognizer passes null
        /// on to SnapContext.FindHandler.
        /// </summary>
        private SnapContext breakRecognizerProperty;

        [CanBeNull]
        public SnapContext CandidateProvider
        {
            get { return breakRecognizerProperty; }
            set { breakRecognizerProperty = value; }
        }

        /// <summary>
        /// Passes the configured provider, null or not, together with InputModeContext to
        /// SnapContext.FindHandler and returns what that call resolves.
        /// </summary>
        [NotNull]
        private SnapContext CreateBreakRecognizer()
        {
            return SnapContext.FindHandler(this.CandidateProvider, InputModeContext);
        }

        #endregion

        #region visual hints

        [NotNull]
        public ICanvasObjectDescriptor CandidateDescriptor
        {
            get { return candidateDescriptor; }
            set { candidateDescriptor = value; }
        }

        [NotNull]
        public ICanvasObjectDescriptor ClosestCandidateDescriptor
        {
            get { return closestCandidateDescriptor; }
            set { closestCandidateDescriptor = value; }
        }

        #endregion

        #region Constraints

        /// <summary>
        /// Starts at 5 to match the DefaultValue; the setter below applies the same non-negative
        /// rule as SnapDistance.
        /// </summary>
        private double orthogonalSnapDistance = 5d;

        /// <summary>
        /// Gets or sets the orthogonal snap distance.
        /// </summary>
        [DefaultValue(5d)]
        public double OrthogonalSnapDistance
        {
            get { return orthogonalSnapDistance; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value", "The distance must be non-negative.");
                orthogonalSnapDistance = value;
            }
        }

        [DefaultValue(false)]
        public bool ConnectToCandidatesOnly
        {
            get { return connectToCandidatesOnly; }
            set { connectToCandidatesOnly = value; }
        }

        [DefaultValue(true)]
        public bool ForceSnapToCandidate
        {
            get { return forceSnapToCandidate; }
            set { forceSnapToCandidate = value; }
        }

        /// <summary>
        /// Backed by useCandidateResolution, which starts true.
        /// </summary>
        [DefaultValue(true)]
        public bool UseHitNodeTargetCandidatesOnly { get => useCandidateResolution; set => useCandidateResolution = value; }

        public bool OrthogonalEdgeCreation
        {
            get { return orthogonalEdgeCreation; }
            set { orthogonalEdgeCreation = value; }
        }

        /// <summary>
        /// Gets or sets the preferred minimal length for edges.
        /// </summary>
        /// <remarks>
        /// The default value is 10.0.
        /// </remarks>
        [DefaultValue(10d)]
        public double PreferredMinimalEdgeDistance
        {
            get { return preferredMinimalEdgeDistance; }
            set { preferredMinimalEdgeDistance = value; }
        }

        [DefaultValue(true)]
        public bool ResolveSourcePortCandidates
        {
            get { return resolveSourcePortCandidates; }
            set { resolveSourcePortCandidates = value; }
        }

        [DefaultValue(true)]
        public bool ResolveTargetPortCandidates
        {
            get { return resolveTargetPortCandidates; }
            set { resolveTargetPortCandidates = value; }
        }

        /// <summary>
        /// Returns false until a mouse event has been recorded in LastMouse2DEventArgs; otherwise
        /// the filter receives the canvas as sender, or this mode when no canvas is attached.
        /// </summary>
        protected virtual bool IsPortCandidateResolutionHit()
        {
            return LastMouse2DEventArgs != null && PortCandidateResolutionRecognizer.Filter((object)Canvas ?? this, LastMouse2DEventArgs);
        }

        #endregion

        #region DerivedCandidates

        private List<PointD> pointsX;
        private List<PointD> pointsY;

        #endregion

        private bool isMouseDown;

        private EventHandler<ItemEventArgs<IEdge>> edgeCreatedHandler;

        private SelectionChangedHandler<IPort> itemChangedEvents;

        [CanBeNull]
        private IEdgeStyle currentEdgeStyle;

        private IGraph currentGraph;

        private EventHandler<InputContextEventArgs> disableSnappingHandler;
        private EventHandler<InputContextEventArgs> enableSnappingHandler;
        private EventHandler<InputContextEventArgs> finishHandler;
        private EventHandler<InputContextEventArgs> gestureStartedHandler;
        private EventHandler<InputContextEventArgs> draggedHandler;
        private EventHandler<InputContextEventArgs> movedHandler;
        private EventHandler<InputContextEventArgs> createBendHandler;
        private EventHandler<InputContextEventArgs> cancelHandler;
        private EventHandler<ItemEventArgs<IEdge>> edgeCreationStartedHandler;

        private IComparer<INode> nodeComparer;

        private IComparer<IPortOwner> edgeComparer;

        private IGraph graph;

        private IInputModeContext inputContext;

        private State draggingState;

        /// <summary>
        /// The default wraps the static CreateEdgeFromNodes, and the setter refuses null, so this
        /// creator is never null.
        /// </summary>
        private EdgeCreator nodeBasedEdgeCreator = new EdgeCreator(CreateEdgeFromNodes);

        [NotNull]
        public EdgeCreator NodeBasedEdgeCreator
        {
            get => nodeBasedEdgeCreator; set
            {
                if (value == null) throw new System.ArgumentNullException();
                nodeBasedEdgeCreator = value;
            }
        }

        /// <summary>
        /// Same contract as NodeBasedEdgeCreator: the default wraps the static CreateEdgeFromPorts
        /// and null assignments throw.
        /// </summary>
        private EdgeCreationCallback portBasedEdgeCreator = new EdgeCreationCallback(CreateEdgeFromPorts);

        [NotNull]
        public EdgeCreationCallback PortBasedEdgeCreator
        {
            get => portBasedEdgeCreator; set
            {
                if (value == null) throw new System.ArgumentNullException();
                portBasedEdgeCreator = value;
            }
        }

        protected virtual IEnumerable<INode> GetCandidateNodes()
        {
            // Graph is read once here; with no graph the shared empty sequence is returned.
            IGraph graph = Graph;
            if (graph != null)
            {
                // When the graph supplies an IHierarchy<INode>, candidates come from
                // GetDescendantsBottomUp starting at the hierarchy root instead of from the flat
                // node list.
                IHierarchy<INode> hierarchy = graph.Get<IHierarchy<INode>>();
                if (hierarchy == null)
                {
                    return graph.Nodes;
                }
                return HierarchyExtensions.GetDescendantsBottomUp(hierarchy, hierarchy.Root);
            }
            return EmptyEnumerable<INode>.Instance;
        }

        [NotNull]
        protected virtual IEnumerable<IPortOwner> GetCandidateEdges()
        {
            // With edge-to-edge connections off, only nodes are offered, viewed as IPortOwner;
            // Graph is not checked on this path, but GetCandidateNodes already yields an empty
            // sequence when it is null.
            if (!EdgeToEdgeConnectionsAllowed)
            {
                return new CovariantEnumerable<INode, IPortOwner>(GetCandidateNodes());
            }
            IGraph graph = Graph;
            if (graph != null)
            {
                // Nodes come first and then every edge of the graph, so anything walking the
                // sequence meets all node candidates before any edge.
                return new ConcatenatedEnumerable<IPortOwner, INode, IEdge>(GetCandidateNodes(), graph.Edges);
            }
            return EmptyEnumerable<IPortOwner>.Instance;
        }

        /// <summary>
        /// Backed by edgeToEdgeConnectionsAllowedValue, which starts true and is independent of
        /// EdgeToEdgeConnectionsAllowed.
        /// </summary>
        [DefaultValue(true)]
        public bool SelfloopCreationAllowed
        {
            get { return edgeToEdgeConnectionsAllowedValue; }
            set { edgeToEdgeConnectionsAllowedValue = value; }
        }

        /// <summary>
        /// BendCreationAllowed gates every path. The extra hit test runs only when
        /// beginHitTestable2 is set and a canvas is attached, and it tests LastPrimaryLocation.
        /// Example: with bends allowed, a hit testable set but no canvas, the result is true
        /// without any hit test.
        /// </summary>
        protected virtual bool IsBendCreationHit(object source, System.EventArgs args)
        {
            if (beginHitTestable2 != null)
            {
                if (this.Canvas == null)
                {
                    return bendCreationAllowed;
                }
                return bendCreationAllowed && beginHitTestable2.IsHit(LastPrimaryLocation, GetCanvasContext());
            }
            return bendCreationAllowed;
        }

        public bool BendCreationAllowed
        {
            get { return bendCreationAllowed; }
            set { bendCreationAllowed = value; }
        }

        /// <summary>
        /// The first read calls CreateDummyEdge and caches the result; assigning null makes the
        /// next read create a new edge.
        /// </summary>
        public IEdge DummyEdge
        {
            get { return dummyEdge ?? (dummyEdge = CreateDummyEdge()); }
            set { dummyEdge = value; }
        }

        [CanBeNull]
        public IPortCandidate SourcePortCandidate
        {
            get { return currentHandle; }
            protected set { currentHandle = value; }
        }

        /// <summary>
        /// Readonly port placed with NodeCenterAnchored on its own new DefaultNode, separate from
        /// any graph node.
        /// </summary>
        private readonly Port candidateLabelPort = new Port(NodeScaledPortLocationModel.NodeCenterAnchored, new DefaultNode());

        /// <summary>
        /// Starts as InputGestures.ControlPressed.
        /// </summary>
        private IEventFilter controlPressedRecognizer = InputGestures.ControlPressed;

        private zaldaNia.Canvas.Input.SnapContext dragHandler;

        private bool isBendArmed;

        private bool cancelEditFlag = true;

        /// <summary>
        /// Readonly, so the binding created in the constructor is the only one this instance ever
        /// holds.
        /// </summary>
        private readonly System.Windows.Input.CommandBinding beginEdgeCreationBinding;

        /// <summary>
        /// The backing field starts at 0; the constructor assigns the documented 0.1.
        /// </summary>
        [DefaultValue(0.1d)]
        public double NodeBorderWidthRatio
        {
            get { return nodeBorderWidthRatio; }
            set { nodeBorderWidthRatio = value; }
        }

        /// <summary>
        /// Chains to the graph constructor with null, so the graph field starts null and every
        /// default comes from that constructor.
        /// </summary>
        public EdgeCreationInputMode()
            : this(null)
        {
        }

        public EdgeCreationInputMode([CanBeNull] IGraph graph)
        {
            // Defaults are assigned through the public properties, so the same setters and checks
            // that callers use apply here.
            ForceSnapToCandidate = true;
            ShowPortCandidates = true;
            PortCandidateResolutionRecognizer = InputGestures.ShiftPressed;

            RemoveBendRecognizer = MouseRecognizers.MouseRightReleased;
            CreateBendRecognizer = MouseRecognizers.MouseLeftReleased;
            MovedOrDraggedRecognizer = MouseRecognizers.MouseMovedOrDragged;
            DraggedRecognizer = MouseRecognizers.MouseDragged;
            PrepareRecognizer = MouseRecognizers.MouseLeftPressed;

            PrepareRecognizerTouch = TouchRecognizers.TouchLongPressedPrimary;
            DraggedRecognizerTouch = TouchRecognizers.TouchMovedPrimary;
            CreateBendRecognizerTouch = TouchRecognizers.TouchUpPrimary;
            FinishRecognizerTouch = TouchRecognizers.TouchUpPrimary;
            CancelRecognizerTouch = TouchRecognizers.TouchMultiTappedSecondary;
            RemoveBendRecognizerTouch = TouchRecognizers.TouchLongPressedSecondary;

            ValidEndCursor = Cursors.Hand;
            ValidBendCursor = Cursors.Arrow;
            ValidBeginCursor = Cursors.Hand;
            ToggleSegmentOrientationRecognizer = new KeyEventTrigger(KeyEventKind.Pressed, Key.Space);
            EnableSnappingRecognizer = InputGestures.CtrlUp;
            DisableSnappingRecognizer = InputGestures.CtrlDown;
            ResolveSourcePortCandidates = true;
            ResolveTargetPortCandidates = true;

            // The graph is stored before the hit testers are created; begin and end each get their
            // own EdgeHitTester bound to this mode, while HitTests.Always lets a bend be placed at
            // any location.
            this.graph = graph;
            BeginHitTestable = new EdgeHitTester(this);
            ValidBendHitTestable = HitTests.Always;
            EndHitTestable = new EdgeHitTester(this);

            // Both predicates are method groups of this instance, so the default cancel filter
            // consults this mode each time it is evaluated.
            CancelRecognizer = RecognizerFactory.AllOf(new[]
                                           {
                                               RecognizerFactory.Create(IsCancelEvent),
                                               RecognizerFactory.Create(CanCancelOrRemoveBend)
                                           });
            // Finishing by mouse defaults to the left release only, so it does not fire on the
            // press.
            FinishRecognizer = MouseRecognizers.MouseLeftReleased;

            // Routes BeginEdgeCreationCommand to OnExecuteCommand and OnCanExecuteCommand; the
            // readonly field can only be assigned here.
            beginEdgeCreationBinding = new CommandBinding(
               GraphCommands.BeginEdgeCreationCommand,
               OnExecuteCommand,
               OnCanExecuteCommand);
            // Set explicitly because the backing fields would otherwise stay at 0 rather than the
            // documented 0.1 and 10.
            NodeBorderWidthRatio = 0.1d;
            PreferredMinimalEdgeDistance = 10d;
        }

        /// <summary>
        /// All five mouse events share OnCanvasMouse2D and all three touch events share
        /// OnCanvasTouch2D; without a canvas nothing is subscribed, but the base registration still
        /// runs afterwards.
        /// </summary>
        protected override void RegisterCanvasEvents()
        {
            if (this.Canvas != null)
            {
                this.Canvas.Mouse2DClicked += this.OnCanvasMouse2D;
                this.Canvas.Mouse2DDragged += this.OnCanvasMouse2D;
                this.Canvas.Mouse2DMoved += this.OnCanvasMouse2D;
                this.Canvas.Mouse2DPressed += this.OnCanvasMouse2D;
                this.Canvas.Mouse2DReleased += this.OnCanvasMouse2D;
                this.Canvas.Touch2DDown += this.OnCanvasTouch2D;
                this.Canvas.Touch2DUp += this.OnCanvasTouch2D;
                this.Canvas.Touch2DMoved += this.OnCanvasTouch2D;
            }

            base.RegisterCanvasEvents();
        }

        /// <summary>
        /// Only the primary touch updates LastPrimaryLocation, so a secondary finger, which drives
        /// the default cancel and remove-bend gestures, does not move the point used for bend hit
        /// tests.
        /// </summary>
        private void OnCanvasTouch2D(object source, Touch2DEventArgs args)
        {
            if (args.Device.IsPrimaryDevice)
            {
                LastPrimaryLocation = args.Location;
            }
        }

        /// <summary>
        /// Every subscribed mouse event, clicks and releases included, overwrites
        /// LastPrimaryLocation with its location.
        /// </summary>
        private void OnCanvasMouse2D(object source, MouseInputEventArgs args)
        {
            LastPrimaryLocation = args.Location;
        }
    }
}
