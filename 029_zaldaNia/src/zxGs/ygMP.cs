/*
 * Holds the configuration and shared state of an input mode that lets the user draw edges on a
 * canvas: the edge under construction, its ports, bends and port candidates, plus the gestures,
 * cursors and snapping rules that apply. Concurrency with other input modes is handed to one SVjn
 * object built in the constructor. Exclusive, Enabled, Controller, TryStop, Cancel and the canvas
 * mouse and touch handlers all go through that object. Most properties are plain stores read
 * elsewhere in the class. The cursor, descriptor, port-candidate and direction setters also push
 * the new value to a running controller, candidate renderer or edge. Recognizer properties are
 * delegates that the private Is... wrappers invoke, so replacing one changes a gesture without
 * touching the state logic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.PortLocationModels;

namespace zxGs
{
    /// <summary>
    /// Implements an input mode that allows the user to create edges interactively by
    /// indicating the desired places with the mouse.
    /// </summary>
    public partial class ygMP : qx6N
    {
        /// <summary>
        /// Assigned once, in the constructor. Every concurrency-related member below forwards to
        /// it, so it must exist before any of them is used.
        /// </summary>
        private readonly SVjn concurrencySupport;
        private ex9E inputModeContext;
        private vx7n inputModeEventArgs;
        private int priority;
        private ox6I graph;
        private txO9 dummyEdge;
        private YxZ2 sourcePort;
        private YxZ2 targetPort;
        private YxZ2 dummySourcePort;
        private YxZ2 dummyTargetPort;
        private exsO sourcePortCandidate;
        private exsO targetPortCandidate;
        private bool creationStarted;
        private O3K4 previewItem;
        private ix1k portOwnerHitTestable;
        private ix1k nodeHitTestable;
        private ix1k edgeHitTestable;
        private ix1k bendHitTestable;
        private ix1k beginHitTestable;
        private jxOa snapResults;
        private List<PointD> bendLocations;
        private List<PointD> originalBendLocations;
        private bool listenersRegistered;
        private TVyb<txO9> createdEdges;
        private dVfz enforceBendCreationRecognizer;
        private dVfz switchCandidateRecognizer;
        private dVfz toggleSegmentOrientationRecognizer;
        private dVfz cancelRecognizer;
        private dVfz endPointMovedRecognizer;
        private dVfz draggedRecognizer;
        private dVfz createBendRecognizer;
        private dVfz finishRecognizer;
        private dVfz movedRecognizer;
        private dVfz stopRecognizer;
        private dVfz prepareRecognizer;
        private dVfz portCandidateResolutionRecognizer;
        private dVfz createBendRecognizerTouch;
        private dVfz prepareRecognizerTouch;
        private dVfz draggedRecognizerTouch;
        private dVfz finishRecognizerTouch;
        private dVfz removeBendRecognizerTouch;
        private dVfz cancelRecognizerTouch;
        private bool allowEdgeToEdgeConnections;
        private NxC9 snapContext;
        private bool useHitItemsCandidatesOnly;
        private QVom orthogonalEdgeCreation;
        private double orthogonalSnapDistance;
        private bool allowCreateBend;
        private bool allowRemoveBend;
        private bSBX directionPolicy;
        private double minimumSegmentLength;
        private bool forcePortSnapping;
        private EventHandler<vxXj<exsO>> sourcePortCandidateChangedHandler;
        private EventHandler<vxXj<exsO>> targetPortCandidateChangedHandler;
        private EventHandler<c3SV> edgeCreatingHandler;
        private EventHandler<vxXj<YxZ2>> portAddedHandler;
        private HashSet<exsO> highlightedCandidates;
        private INode startNode;
        private bool finishing;
        private double dragDistance;
        private dVfz snapRecognizer;
        private bool bendCreated;
        private Lx9w sourceOwner;
        private ox6I previewGraph;
        private EventHandler<vx7n> gestureStartingHandler;
        private EventHandler<vx7n> gestureStartedHandler;
        private EventHandler<vx7n> movingHandler;
        private EventHandler<vx7n> movedHandler;
        private EventHandler<vx7n> gestureFinishingHandler;
        private EventHandler<vx7n> gestureFinishedHandler;
        private EventHandler<vx7n> gestureCanceledHandler;
        private EventHandler<vx7n> gestureCancelingHandler;
        private EventHandler<c3SV> edgeCreatedHandler;
        private ex9E childInputModeContext;
        private nVfk startState;
        private nVfk validBeginState;
        private nVfk preparedState;
        private nVfk validEndState;
        private nVfk finishedState;
        private nVfk invalidEndState;
        private readonly CommandBinding beginEdgeCreationBinding;
        private NxC9 activeSnapContext;
        private bool snapContextInitialized;
        private uVeZ stateMachine;
        private EVBN<exsO> candidateRenderer;
        private dSRE showPortCandidates;
        private bool reversedDirection;

        /// <summary>
        /// The constructor reads Exclusive before anything else runs, so this initializer is the
        /// first value the support object receives.
        /// </summary>
        private bool exclusive = true;
        /// <summary>
        /// Default for CandidateSnapDistance. That setter rejects negative values but accepts zero.
        /// </summary>
        private double candidateSnapDistance = 20d;
        private TV0D candidateDescriptor = new DefaultPortCandidateDescriptor();
        /// <summary>
        /// Differs from the ordinary descriptor by marking the current candidate and using a size
        /// of 5, so the closest candidate can be drawn apart from the rest.
        /// </summary>
        private TV0D closestCandidateDescriptor = new DefaultPortCandidateDescriptor() { CurrentCandidate = true, Size = 5d };
        private bool snapToCandidates = true;
        private bool resolveTargetCandidates = true;
        private bool allowBegin = true;
        private bool allowSelfLoops = true;
        private PxrR defaults = new PxrR();
        /// <summary>
        /// Starts non-null, and the EdgeCreator setter refuses null.
        /// </summary>
        private rSBF edgeCreator = new rSBF(KgMr);
        private double minimumBendDistance = 5d;
        private Cursor draggingCursor = Cursors.Arrow;
        private Cursor invalidEndCursor = Cursors.Arrow;
        private Cursor validBeginCursor = Cursors.Hand;
        private Cursor validEndCursor = Cursors.Hand;
        private Cursor prepareCursor = Cursors.Arrow;
        private bool showPreview = true;
        /// <summary>
        /// A fixed candidate anchored at a node's center through
        /// FreeNodePortLocationModel.NodeCenterAnchored.
        /// </summary>
        private readonly p3BL nodeCenterCandidate = new p3BL(new S3Co(), FreeNodePortLocationModel.NodeCenterAnchored);
        private dVfz disableSnappingRecognizer = dgi9.Vgik;
        private bool showCandidates = true;

        public int Priority {
            get { return priority; }
            set {
                // Nothing happens for an unchanged value. A changed value calls lVaL on the
                // controller, but only while a controller is attached.
                if (priority != value) {
                    priority = value;
                    if (Controller != null) {
                        Controller.lVaL();
                    }
                }
            }
        }

        public bool Exclusive {
            get { return exclusive; }
            set {
                // Only a real change is forwarded to the support object.
                if (exclusive != value) {
                    exclusive = value;
                    concurrencySupport.b(exclusive);
                }
            }
        }

        public virtual bool TryStop() {
            // The result of the support object is passed straight through. The OnStopped hook runs
            // only when it reports success.
            bool stopped = concurrencySupport.DV83();
            if (stopped) {
                OnStopped();
            }
            return stopped;
        }

        public virtual void Cancel() {
            // The whole cancel step is left to the support object. OnCanceled is not called from
            // here.
            concurrencySupport.QV8V();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public virtual bool Enabled {
            // No field backs this property; the enabled state lives entirely in the support
            // object.
            get { return concurrencySupport.p(); }
            set { concurrencySupport.a(value); }
        }

        public ex9E InputModeContext {
            get { return inputModeContext; }
        }

        internal CanvasControl Canvas {
            get { return inputModeContext.Q0Zo; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [CanBeNull]
        protected CVaG Controller {
            get { return concurrencySupport.z(); }
        }

        [Fxfb]
        private vx7n GetInputModeEventArgs() {
            // Created on first use and then cached, so every later event raised by this mode
            // receives the same args instance.
            return inputModeEventArgs ?? (inputModeEventArgs = new vx7n(SVoF.YVou(this)));
        }

        private void UpdateCanvasCommands() {
            // Both the context and its canvas may be missing. In that case there is nothing to
            // update and the call is skipped.
            if (inputModeContext != null && inputModeContext.Q0Zo != null) {
                inputModeContext.Q0Zo.rxNS();
            }
        }

        protected virtual void OnControllerActivated() {}

        protected virtual void OnControllerDeactivated() {
            // Clears the controller cursor that the cursor setters below write through JVaO.
            Controller.JVaO = null;
        }

        protected virtual void OnStopped() {}

        protected virtual void OnCanceled() {}

        [CanBeNull]
        public Cursor ValidBeginCursor {
            get { return validBeginCursor; }
            set {
                // The new cursor is shown at once only when a controller exists and NgMN holds for
                // the matching state. Otherwise it is only stored for later use.
                CVaG currentController = Controller;
                if (currentController != null && NgMN(validBeginState)) {
                    currentController.JVaO = value;
                }
                validBeginCursor = value;
            }
        }

        [CanBeNull]
        public Cursor PrepareCursor {
            get { return prepareCursor; }
            set {
                CVaG currentController = Controller;
                if (currentController != null && NgMN(preparedState)) {
                    currentController.JVaO = value;
                }
                prepareCursor = value;
            }
        }

        [CanBeNull]
        public Cursor DraggingCursor {
            get { return draggingCursor; }
            set {
                CVaG currentController = Controller;
                // Unlike the other cursor setters, this one checks WgMI() instead of a single
                // state.
                if (currentController != null && WgMI()) {
                    currentController.JVaO = value;
                }
                draggingCursor = value;
            }
        }

        [CanBeNull]
        public Cursor InvalidEndCursor {
            get { return invalidEndCursor; }
            set {
                CVaG currentController = Controller;
                if (currentController != null && NgMN(invalidEndState)) {
                    currentController.JVaO = value;
                }
                invalidEndCursor = value;
            }
        }

        [CanBeNull]
        public Cursor ValidEndCursor {
            get { return validEndCursor; }
            set {
                CVaG currentController = Controller;
                if (currentController != null && NgMN(validEndState)) {
                    currentController.JVaO = value;
                }
                validEndCursor = value;
            }
        }

        [Fxfb]
        public dVfz EnforceBendCreationRecognizer {
            get { return enforceBendCreationRecognizer; }
            set { enforceBendCreationRecognizer = value; }
        }

        private bool IsBendCreationEnforced(object sender, EventArgs e) {
            // These wrappers read the property on every call, so a recognizer replaced at run time
            // takes effect at the next event.
            return EnforceBendCreationRecognizer.Invoke(sender, e);
        }

        [Fxfb]
        public dVfz SwitchCandidateRecognizer {
            get { return switchCandidateRecognizer; }
            set { switchCandidateRecognizer = value; }
        }

        private bool IsCandidateSwitchRequested(object sender, EventArgs e) {
            return SwitchCandidateRecognizer.Invoke(sender, e);
        }

        [Fxfb]
        public dVfz ToggleSegmentOrientationRecognizer {
            get { return toggleSegmentOrientationRecognizer; }
            set { toggleSegmentOrientationRecognizer = value; }
        }

        [Fxfb]
        public dVfz CancelRecognizer {
            get { return cancelRecognizer; }
            set { cancelRecognizer = value; }
        }

        [Fxfb]
        public dVfz EndPointMovedRecognizer {
            get { return endPointMovedRecognizer; }
            set { endPointMovedRecognizer = value; }
        }

        private bool IsEndPointMoved(object sender, EventArgs e) {
            return EndPointMovedRecognizer.Invoke(sender, e);
        }

        [Fxfb]
        public dVfz DraggedRecognizer {
            get { return draggedRecognizer; }
            set { draggedRecognizer = value; }
        }

        private bool IsDragged(object sender, EventArgs e) {
            return DraggedRecognizer.Invoke(sender, e);
        }

        [Fxfb]
        public dVfz CreateBendRecognizer {
            get { return createBendRecognizer; }
            set { createBendRecognizer = value; }
        }

        private bool IsCreateBendRequested(object sender, EventArgs e) {
            return CreateBendRecognizer.Invoke(sender, e);
        }

        [Fxfb]
        public dVfz FinishRecognizer {
            get { return finishRecognizer; }
            set { finishRecognizer = value; }
        }

        private bool IsFinishRequested(object sender, EventArgs e) {
            return FinishRecognizer.Invoke(sender, e);
        }

        [Fxfb]
        public dVfz MovedRecognizer {
            get { return movedRecognizer; }
            set { movedRecognizer = value; }
        }

        private bool IsMoved(object sender, EventArgs e) {
            return MovedRecognizer.Invoke(sender, e);
        }

        [Fxfb]
        public dVfz StopRecognizer {
            get { return stopRecognizer; }
            set { stopRecognizer = value; }
        }

        private bool IsStopRequested(object sender, EventArgs e) {
            // The support object's check runs first. The stop recognizer is consulted only when
            // that check returns false.
            return concurrencySupport.d(sender, e) || StopRecognizer.Invoke(sender, e);
        }

        [Fxfb]
        public dVfz PrepareRecognizer {
            get { return prepareRecognizer; }
            set { prepareRecognizer = value; }
        }

        [Fxfb]
        public dVfz PortCandidateResolutionRecognizer {
            get { return portCandidateResolutionRecognizer; }
            set { portCandidateResolutionRecognizer = value; }
        }

        [Fxfb]
        public dVfz CreateBendRecognizerTouch {
            get { return createBendRecognizerTouch; }
            set { createBendRecognizerTouch = value; }
        }

        private bool IsCreateBendRequestedTouch(object sender, EventArgs e) {
            return CreateBendRecognizerTouch.Invoke(sender, e);
        }

        [Fxfb]
        public dVfz PrepareRecognizerTouch {
            get { return prepareRecognizerTouch; }
            set { prepareRecognizerTouch = value; }
        }

        private bool IsPrepareRequestedTouch(object sender, EventArgs e) {
            return PrepareRecognizerTouch.Invoke(sender, e);
        }

        [Fxfb]
        public dVfz DraggedRecognizerTouch {
            get { return draggedRecognizerTouch; }
            set { draggedRecognizerTouch = value; }
        }

        private bool IsDraggedTouch(object sender, EventArgs e) {
            return DraggedRecognizerTouch.Invoke(sender, e);
        }

        [Fxfb]
        public dVfz FinishRecognizerTouch {
            get { return finishRecognizerTouch; }
            set { finishRecognizerTouch = value; }
        }

        private bool IsFinishRequestedTouch(object sender, EventArgs e) {
            return FinishRecognizerTouch.Invoke(sender, e);
        }

        [Fxfb]
        public dVfz RemoveBendRecognizerTouch {
            get { return removeBendRecognizerTouch; }
            set { removeBendRecognizerTouch = value; }
        }

        private bool IsRemoveBendRequestedTouch(object sender, EventArgs e) {
            return RemoveBendRecognizerTouch.Invoke(sender, e);
        }

        [Fxfb]
        public dVfz CancelRecognizerTouch {
            get { return cancelRecognizerTouch; }
            set { cancelRecognizerTouch = value; }
        }

        [DefaultValue(dSRE.Target)]
        public dSRE ShowPortCandidates {
            get { return showPortCandidates; }
            set {
                // The value is always stored. The renderer's e method is called whenever a
                // renderer exists, even when the value did not change.
                showPortCandidates = value;
                if (candidateRenderer != null) {
                    candidateRenderer.e();
                }
            }
        }

        [DefaultValue(false)]
        public bool AllowEdgeToEdgeConnections {
            get { return allowEdgeToEdgeConnections; }
            set { allowEdgeToEdgeConnections = value; }
        }

        [DefaultValue(20d)]
        public double CandidateSnapDistance {
            get { return candidateSnapDistance; }
            set {
                // Zero is allowed. Only negative distances throw.
                if (value < 0d) {
                    throw new ArgumentOutOfRangeException("value", "The distance must be non-negative.");
                }
                candidateSnapDistance = value;
            }
        }

        [CanBeNull]
        public NxC9 SnapContext {
            get { return snapContext; }
            set { snapContext = value; }
        }

        [CanBeNull]
        private NxC9 GetSnapContext() {
            // An explicitly set SnapContext wins; otherwise one is looked up from the input mode
            // context. A disabled context is turned into null, so callers see the same result for
            // a missing context and a disabled one.
            NxC9 context = SnapContext ?? (InputModeContext != null ? PxaH.TxaJ<NxC9>(InputModeContext) : null);
            return context != null && context.Enabled ? context : null;
        }

        [Fxfb]
        public TV0D CandidateDescriptor {
            get { return candidateDescriptor; }
            set {
                // The renderer receives the new descriptor before the field is updated. The same
                // order is kept in ClosestCandidateDescriptor.
                if (candidateRenderer != null) {
                    candidateRenderer.a(value);
                }
                candidateDescriptor = value;
            }
        }

        [Fxfb]
        public TV0D ClosestCandidateDescriptor {
            get { return closestCandidateDescriptor; }
            set {
                if (candidateRenderer != null) {
                    candidateRenderer.b(value);
                }
                closestCandidateDescriptor = value;
            }
        }

        [DefaultValue(5d)]
        public double MinimumBendDistance {
            get { return minimumBendDistance; }
            set {
                // Like CandidateSnapDistance, zero is accepted and negatives throw.
                if (value < 0d) {
                    throw new ArgumentOutOfRangeException("value", "The distance must be non-negative.");
                }
                minimumBendDistance = value;
            }
        }

        [DefaultValue(true)]
        public bool UseHitItemsCandidatesOnly {
            get { return useHitItemsCandidatesOnly; }
            set { useHitItemsCandidatesOnly = value; }
        }

        [DefaultValue(true)]
        public bool AllowSelfLoops {
            get { return allowSelfLoops; }
            set { allowSelfLoops = value; }
        }

        [DefaultValue(QVom.Auto)]
        public QVom OrthogonalEdgeCreation {
            get { return orthogonalEdgeCreation; }
            set { orthogonalEdgeCreation = value; }
        }

        private bool IsOrthogonalEdgeCreation() {
            // Always means true. Auto defers to the fxOv service in the context and is true only
            // when that service exists and is enabled. Any other setting, or Auto without a
            // context, gives false.
            if (OrthogonalEdgeCreation == QVom.Always) {
                return true;
            }
            if (OrthogonalEdgeCreation == QVom.Auto && InputModeContext != null) {
                fxOv orthogonalContext = PxaH.TxaJ<fxOv>(InputModeContext);
                return orthogonalContext != null && orthogonalContext.Enabled;
            }
            return false;
        }

        [DefaultValue(10d)]
        public double OrthogonalSnapDistance {
            get { return orthogonalSnapDistance; }
            set { orthogonalSnapDistance = value; }
        }

        [DefaultValue(true)]
        public bool AllowCreateBend {
            get { return allowCreateBend; }
            set { allowCreateBend = value; }
        }

        [DefaultValue(true)]
        public bool AllowRemoveBend {
            get { return allowRemoveBend; }
            set { allowRemoveBend = value; }
        }

        [DefaultValue(default(bSBX))]
        public bSBX DirectionPolicy {
            get { return directionPolicy; }
            set { directionPolicy = value; }
        }

        [DefaultValue(false)]
        public bool ReversedDirection {
            get { return reversedDirection; }
            set {
                if (reversedDirection != value) {
                    // Since value is known to differ from the current flag, negating the flag
                    // gives the same result as assigning value. The edge is flipped only when
                    // R0kG() holds.
                    reversedDirection = !reversedDirection;
                    if (R0kG()) {
                        ReverseEdge();
                    }
                }
            }
        }

        protected virtual void ReverseEdge() {
            if (dummyEdge != null) {
                // The source and target ports are swapped first. The bend order is then reversed
                // so that the path still runs the same way geometrically.
                BgRh.x0ln(hgRn, hgRn.TargetPort, hgRn.SourcePort);
                // With zero or one bend, the order cannot change, so reversal is skipped.
                if (dummyEdge.Bends.Count > 1) {
                    // Locations are copied out first because writing them back in place would
                    // overwrite positions that have not been read yet.
                    PointD[] locations = hgRn.Bends.Select<WxLX, PointD>(bend => bend.Location.ToPointD()).ToArray();
                    for (int i = locations.Length - 1; i >= 0; i--) {
                        // Example with bends at A, B, C: i=2 receives A (locations[0]), i=1 keeps
                        // B, and i=0 receives C.
                        BgRh.U0oa(hgRn.Bends[i], locations[locations.Length - 1 - i]);
                    }
                }
            }
        }

        private bool IsPortCandidateResolutionRequested() {
            // Resolution can only be requested while the support object's f() yields event args.
            // The canvas is the sender, or this mode when there is no canvas.
            if (concurrencySupport.f() != null) {
                return PortCandidateResolutionRecognizer.Invoke((object)Canvas ?? this, concurrencySupport.f());
            }
            return false;
        }

        [DefaultValue(0.1)]
        public double MinimumSegmentLength {
            get { return minimumSegmentLength; }
            // Not validated, unlike the distance properties.
            set { minimumSegmentLength = value; }
        }

        public ygMP() {
            // The support object is configured with the current Exclusive value before it is
            // stored in the readonly field.
            SVjn support = new SVjn();
            support.b(Exclusive);
            concurrencySupport = support;
            DirectionPolicy = default(bSBX);
            UseHitItemsCandidatesOnly = true;
            ShowPortCandidates = dSRE.Target;
            PortCandidateResolutionRecognizer = dgi9.VgiJ;
            PrepareRecognizer = UVdE.iVdy;
            MovedRecognizer = UVdE.IVdd;
            FinishRecognizer = UVdE.jVdS;
            CreateBendRecognizer = UVdE.fVdZ;
            DraggedRecognizer = UVdE.zVdf;
            agGq = new dVfz(e);
            // The touch defaults are a separate set from the mouse recognizers. Finish and
            // create-bend share pVd9.pVdI on touch.
            PrepareRecognizerTouch = pVd9.dVdJ;
            DraggedRecognizerTouch = pVd9.iVdq;
            FinishRecognizerTouch = pVd9.pVdI;
            CreateBendRecognizerTouch = pVd9.pVdI;
            RemoveBendRecognizerTouch = pVd9.XVdX;
            CancelRecognizerTouch = pVd9.fVds;
            // Pressing Space with no modifier toggles the segment orientation.
            ToggleSegmentOrientationRecognizer = dgi9.dgiq(gVLP.Pressed, Key.Space, ModifierKeys.None);
            CancelRecognizer = RVdn.EVdz;
            SwitchCandidateRecognizer = dgi9.NgiX;
            EnforceBendCreationRecognizer = dgi9.wgip;
            AllowCreateBend = true;
            AllowRemoveBend = true;
            fgG0 = new eSBh(this);
            TgGB = new eSBh(this);
            cgGd = Vxka.Uxkd;
            xgGG = new eSBh(this);
            GgG8 = Vxka.Yxkf;
            // These two wrap methods, not library recognizers. The default EndPointMovedRecognizer
            // accepts either a move or a drag.
            StopRecognizer = new dVfz(ogMT);
            EndPointMovedRecognizer = new dVfz(IsMovedOrDragged);
            // The binding for the BeginEdgeCreation command is created once here, and the field is
            // readonly.
            beginEdgeCreationBinding = new CommandBinding(GraphCommands.BeginEdgeCreation, new ExecutedRoutedEventHandler(AgMF), new CanExecuteRoutedEventHandler(VgMn));
            MinimumSegmentLength = 0.1;
            OrthogonalSnapDistance = 10d;
            OrthogonalEdgeCreation = QVom.Auto;
            ogGZ = false;
            XgGo = 5d;
        }

        private void RegisterCanvasListeners() {
            // Every mouse event goes to OnMouse and every touch event goes to OnTouch. Without a
            // canvas, nothing is subscribed.
            if (Canvas != null) {
                Canvas.Mouse2DClicked += new EventHandler<I3LX>(OnMouse);
                Canvas.Mouse2DDragged += new EventHandler<I3LX>(OnMouse);
                Canvas.Mouse2DMoved += new EventHandler<I3LX>(OnMouse);
                Canvas.Mouse2DPressed += new EventHandler<I3LX>(OnMouse);
                Canvas.Mouse2DReleased += new EventHandler<I3LX>(OnMouse);
                Canvas.Touch2DDown += new EventHandler<T3y8>(OnTouch);
                Canvas.Touch2DUp += new EventHandler<T3y8>(OnTouch);
                Canvas.Touch2DMoved += new EventHandler<T3y8>(OnTouch);
            }
        }

        private void UnregisterCanvasListeners() {
            // Removing freshly built delegates works because delegate equality compares target and
            // method. It must run while the same canvas is current, or the old subscriptions stay
            // in place.
            if (Canvas != null) {
                Canvas.Mouse2DClicked -= new EventHandler<I3LX>(OnMouse);
                Canvas.Mouse2DDragged -= new EventHandler<I3LX>(OnMouse);
                Canvas.Mouse2DMoved -= new EventHandler<I3LX>(OnMouse);
                Canvas.Mouse2DPressed -= new EventHandler<I3LX>(OnMouse);
                Canvas.Mouse2DReleased -= new EventHandler<I3LX>(OnMouse);
                Canvas.Touch2DDown -= new EventHandler<T3y8>(OnTouch);
                Canvas.Touch2DUp -= new EventHandler<T3y8>(OnTouch);
                Canvas.Touch2DMoved -= new EventHandler<T3y8>(OnTouch);
            }
        }

        private void OnTouch(object sender, T3y8 args) {
            // Touch locations are forwarded only when hVBP holds for the touch device, while mouse
            // locations are always forwarded.
            if (args.x3yy.hVBP()) {
                concurrencySupport.b(args.Location);
            }
        }

        private void OnMouse(object sender, I3LX args) {
            concurrencySupport.b(args.Location);
        }

        [Fxfb]
        public rSBF EdgeCreator {
            get { return edgeCreator; }
            set {
                // A null creator is rejected, so the field keeps its last valid value.
                if (value == null) {
                    throw new ArgumentNullException();
                }
                edgeCreator = value;
            }
        }

        private IEnumerable<INode> GetNodes() {
            ox6I currentGraph = Graph;
            // Without a graph, an empty sequence is returned instead of null.
            if (currentGraph == null) {
                return xxDX<INode>.YxDD;
            }
            // When the yxzO wrapper of the graph reports CxzK(), nodes come from its Rxz5(null);
            // otherwise the graph's own node collection is used.
            return zxzq.yxzO(currentGraph).CxzK() ? zxzq.yxzO(currentGraph).Rxz5(null) : currentGraph.bS6c;
        }

        [Fxfb]
        protected virtual IEnumerable<Lx9w> GetPortOwners() {
            // Edges become possible port owners only when edge-to-edge connections are allowed.
            // Otherwise only nodes are returned.
            if (!AllowEdgeToEdgeConnections) {
                return GetNodes();
            }
            ox6I currentGraph = Graph;
            if (currentGraph == null) {
                return xxDX<Lx9w>.YxDD;
            }
            // Combines the node sequence with the graph's VSok collection into one sequence of
            // owners.
            return new TVin<Lx9w, Lx9w, txO9>(GetNodes(), currentGraph.VSok);
        }

        private static bool IsMovedOrDragged(object sender, EventArgs e) {
            // Static and stateless: it tests the default moved recognizer first and then the
            // default dragged recognizer.
            return UVdE.IVdd.Invoke(sender, e) || UVdE.zVdf.Invoke(sender, e);
        }

        [DefaultValue(true)]
        public bool ResolveTargetCandidates {
            get { return resolveTargetCandidates; }
            set { resolveTargetCandidates = value; }
        }

        private bool IsValidBeginHit(object sender, EventArgs e) {
            // When there is no begin hit-testable or no canvas, AllowBegin decides alone.
            // Otherwise AllowBegin must be true and the hit test must succeed at QgM9().
            if (beginHitTestable != null && Canvas != null) {
                if (!allowBegin) {
                    return false;
                }
                return beginHitTestable.IsHit(QgM9(), concurrencySupport.h());
            }
            return allowBegin;
        }

        private bool IsPortSnappingForced(object sender, EventArgs e) {
            // Has the recognizer signature so the flag can be used as a gesture condition. The
            // sender and args are ignored.
            return ForcePortSnapping;
        }

        public bool ForcePortSnapping {
            get { return forcePortSnapping; }
            set { forcePortSnapping = value; }
        }

        public bool AllowBegin {
            get { return allowBegin; }
            set { allowBegin = value; }
        }

        [CanBeNull]
        public exsO SourcePortCandidate {
            get { return sourcePortCandidate; }
            set {
                // Candidates are compared by reference, so setting the same instance again neither
                // calls l0kB nor raises c01z.
                if (!ReferenceEquals(sourcePortCandidate, value)) {
                    sourcePortCandidate = value;
                    l0kB(sourcePortCandidate);
                    c01z(new vxXj<exsO>(sourcePortCandidate));
                }
            }
        }

        [CanBeNull]
        public exsO TargetPortCandidate {
            get { return targetPortCandidate; }
            set {
                if (!ReferenceEquals(targetPortCandidate, value)) {
                    // u01u receives the old and the new candidate before the field is overwritten,
                    // because the old one is lost after the assignment.
                    u01u(targetPortCandidate, value);
                    targetPortCandidate = value;
                    o0kb(targetPortCandidate);
                    v0kW(new vxXj<exsO>(targetPortCandidate));
                }
            }
        }
    }
}
