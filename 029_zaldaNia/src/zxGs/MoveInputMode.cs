/*
 * Moves items on a canvas with a press-and-drag gesture, run by a state machine whose transitions
 * are wired once in InitializeStateMachine. The usual path goes from the idle state returned by
 * machine.e() to armed (hovering over a hit item), then to prepared (pressed), then to dragging,
 * with a snapping-off state reachable while dragging. BeginMove picks a snap context and a
 * position handler, and ContinueMove sends each pointer location through the snap context to that
 * handler. FinishMove ends the drag with the final location and CancelMove restores the start
 * location; both clear the shared drag state. StartMove enters the same path from code and returns
 * a task whose completion source both of those methods fill.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using zaldaNia.Geometry;

namespace zxGs {
    public class MoveInputMode : qx6N {
        /// <summary>
        /// Created in the constructor, but its state machine gets states and transitions only on
        /// the first Install.
        /// </summary>
        private readonly SVjn stateMachineMode;

        private int priority;

        /// <summary>
        /// Used by BeginMove only when no QueryPositionHandler subscriber supplies a handler; if
        /// this is also null, a DefaultPositionHandler is created.
        /// </summary>
        private Fx5n positionHandler;

        /// <summary>
        /// Captured in Prepare at press time, so every move is measured from the press point rather
        /// than from where the drag was recognized; CancelMove hands it back to the handler.
        /// </summary>
        private PointD startLocation;

        /// <summary>
        /// Set by Install and cleared by Uninstall; BeginMove replaces it with a child context
        /// built from its current value, and later handler and snap calls receive that child.
        /// </summary>
        [CanBeNull]
        private ex9E inputModeContext;

        /// <summary>
        /// Non-null only for a move begun by StartMove; FinishMove completes it with AffectedItems,
        /// CancelMove with null, and both then drop it.
        /// </summary>
        private TVyb<IEnumerable<GxZi>> moveCompletionSource;

        private dVfz disableSnappingRecognizer;

        private dVfz enableSnappingRecognizer;

        private dVfz pressedRecognizer;

        private dVfz hoverRecognizer;

        private dVfz draggedRecognizer;

        private dVfz cancelRecognizer;

        private dVfz releasedRecognizer;

        private dVfz pressedRecognizerTouch;

        private dVfz draggedRecognizerTouch;

        private dVfz releasedRecognizerTouch;

        /// <summary>
        /// Snap context of the running drag, or null when GetSnapContext found none enabled;
        /// FinishMove and CancelMove reset it.
        /// </summary>
        private NxC9 snapContext;

        /// <summary>
        /// True while in the snapping-off state and passed to the snap context on every move;
        /// Prepare resets it, so each drag starts with snapping on.
        /// </summary>
        private bool snappingDisabled;

        /// <summary>
        /// Both states are kept so that IsInArmedState can compare against the current state and
        /// StartMove can force the machine into dragging.
        /// </summary>
        private nVfk armedState;

        private nVfk draggingState;

        /// <summary>
        /// Built lazily by GetEventArgs and reset in BeginMove, so all events of one drag share a
        /// single args object.
        /// </summary>
        private vx7n eventArgs;

        /// <summary>
        /// Set through SnapContext; GetSnapContext prefers it over the one looked up from the input
        /// mode context.
        /// </summary>
        private NxC9 configuredSnapContext;

        public event EventHandler<DSWa> QueryPositionHandler;

        /// <summary>
        /// Active position handler; IsDragging reports a drag by this being non-null, BeginMove
        /// sets it and FinishMove or CancelMove clears it.
        /// </summary>
        private Fx5n handler;

        /// <summary>
        /// Keeps InitializeStateMachine to the first Install, so installing again does not add a
        /// second set of transitions.
        /// </summary>
        private bool initialized;

        public event EventHandler<vx7n> DragFinishing;

        public event EventHandler<vx7n> DragFinished;

        public event EventHandler<vx7n> DragStarting;

        public event EventHandler<vx7n> DragStarted;

        public event EventHandler<vx7n> Dragging;

        public event EventHandler<vx7n> Dragged;

        public event EventHandler<vx7n> DragCanceled;

        public event EventHandler<vx7n> DragCanceling;

        /// <summary>
        /// OnStopped runs only when stateMachineMode.DV83 returns true, and that result is passed
        /// on to the caller.
        /// </summary>
        public virtual bool g0l2() {
            bool a = stateMachineMode.DV83();
            if (a) {
                OnStopped();
            }

            return a;
        }

        public virtual void NS9s() {
            stateMachineMode.QV8V();
        }

        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual bool Enabled {
            get { return stateMachineMode.p(); }
            set { stateMachineMode.a(value); }
        }

        public ex9E g0lH {
            get { return inputModeContext; }
        }

        /// <summary>
        /// Reads through inputModeContext, so using it while uninstalled throws a
        /// NullReferenceException.
        /// </summary>
        internal zaldaNia.Controls.CanvasControl Canvas {
            get { return inputModeContext.Q0Zo; }
        }

        /// <summary>
        /// The context is stored before the machine is wired and handed to stateMachineMode, so the
        /// recognizers can read it from the first event on.
        /// </summary>
        public virtual void Install(ex9E a, CVaG c) {
            inputModeContext = a;
            if (!initialized) {
                initialized = true;
                InitializeStateMachine();
            }

            stateMachineMode.LV8c(a, c);
        }

        public virtual void Uninstall(ex9E a) {
            stateMachineMode.qV8M(a);
            inputModeContext = null;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [CanBeNull]
        protected CVaG Controller {
            get { return stateMachineMode.z(); }
        }

        public int RSkr() {
            return priority;
        }

        /// <summary>
        /// Only a real change is stored, and the controller is told through lVaL only while
        /// installed.
        /// </summary>
        public void SetPriority(int a) {
            if (priority != a) {
                priority = a;
                if (Controller != null) {
                    Controller.lVaL();
                }
            }
        }

        /// <summary>
        /// Changes are forwarded to stateMachineMode; the constructor forwards the initial value.
        /// </summary>
        public bool Exclusive {
            get { return exclusive; }
            set {
                if (exclusive != value) {
                    exclusive = value;
                    stateMachineMode.b(exclusive);
                }
            }
        }

        protected virtual void OnConcurrencyControllerActivated() {
        }

        protected virtual void OnConcurrencyControllerDeactivated() {
            // Clears the cursor; Controller is read without a null check here.
            Controller.JVaO = null;
        }

        protected virtual void OnStopped() {
        }

        protected virtual void OnCanceled() {
        }

        /// <summary>
        /// Field initializers run before the constructor body, so mode.b(Exclusive) in the
        /// constructor sees true.
        /// </summary>
        private bool exclusive = true;

        private Cursor moveCursor = Cursors.SizeAll;

        private Cursor armedCursor = Cursors.SizeAll;

        /// <summary>
        /// A null value makes IsValidStartLocation fail every location, so the mode then never arms
        /// or starts a touch drag.
        /// </summary>
        private ix1k hitTestable = Vxka.Yxkf;

        /// <summary>
        /// The child context hands this collector out for Wx9c lookups; CreateChildContext clears
        /// it when a drag begins, and FinishMove and CancelMove clear it when the drag ends.
        /// </summary>
        private readonly AVj5 affectedItemsCollector = new AVj5(new J3Mk<GxZi>());

        /// <summary>
        /// The hover recognizer defaults to IsHoveringOverItem, so the armed state is reached only
        /// over an item that passes the hit test.
        /// </summary>
        public MoveInputMode() {
            var mode = new SVjn();
            mode.b(Exclusive);
            stateMachineMode = mode;
            ReleasedRecognizer = UVdE.IVdd;
            CancelRecognizer = Agmq.BgmU(dgi9.Ugiv, UVdE.uVdM);
            DraggedRecognizer = UVdE.fVdZ;
            PressedRecognizer = UVdE.zVdf;
            EnableSnappingRecognizer = dgi9.NgiX;
            DisableSnappingRecognizer = dgi9.wgip;
            HoverRecognizer = new dVfz(IsHoveringOverItem);
            ReleasedRecognizerTouch = pVd9.pVdI;
            DraggedRecognizerTouch = pVd9.iVdq;
            PressedRecognizerTouch = pVd9.dVdJ;
        }

        [Fxfb]
        public dVfz DisableSnappingRecognizer {
            get { return disableSnappingRecognizer; }
            set { disableSnappingRecognizer = value; }
        }

        /// <summary>
        /// The machine calls these wrappers rather than the recognizers themselves, and the
        /// wrappers read the properties at each event, so a recognizer replaced after Install takes
        /// effect on the next event.
        /// </summary>
        private bool IsDisableSnapping(object a, EventArgs c) {
            return DisableSnappingRecognizer.Invoke(a, c);
        }

        [Fxfb]
        public dVfz EnableSnappingRecognizer {
            get { return enableSnappingRecognizer; }
            set { enableSnappingRecognizer = value; }
        }

        private bool IsEnableSnapping(object a, EventArgs c) {
            return EnableSnappingRecognizer.Invoke(a, c);
        }

        [Fxfb]
        public dVfz PressedRecognizer {
            get { return pressedRecognizer; }
            set { pressedRecognizer = value; }
        }

        private bool IsPressed(object a, EventArgs c) {
            return PressedRecognizer.Invoke(a, c);
        }

        [Fxfb]
        public dVfz HoverRecognizer {
            get { return hoverRecognizer; }
            set { hoverRecognizer = value; }
        }

        private bool IsHovering(object sender, EventArgs args) {
            return HoverRecognizer.Invoke(sender, args);
        }

        [Fxfb]
        public dVfz DraggedRecognizer {
            get { return draggedRecognizer; }
            set { draggedRecognizer = value; }
        }

        private bool IsDragged(object a, EventArgs c) {
            return DraggedRecognizer.Invoke(a, c);
        }

        [Fxfb]
        public dVfz CancelRecognizer {
            get { return cancelRecognizer; }
            set { cancelRecognizer = value; }
        }

        private bool IsCancel(object a, EventArgs c) {
            // stateMachineMode.d is asked first, so a drag also cancels when it reports true,
            // whatever CancelRecognizer says.
            return stateMachineMode.d(a, c) || CancelRecognizer.Invoke(a, c);
        }

        [Fxfb]
        public dVfz ReleasedRecognizer {
            get { return releasedRecognizer; }
            set { releasedRecognizer = value; }
        }

        private bool IsReleased(object a, EventArgs c) {
            return ReleasedRecognizer.Invoke(a, c);
        }

        [Fxfb]
        public dVfz PressedRecognizerTouch {
            get { return pressedRecognizerTouch; }
            set { pressedRecognizerTouch = value; }
        }

        [Fxfb]
        public dVfz DraggedRecognizerTouch {
            get { return draggedRecognizerTouch; }
            set { draggedRecognizerTouch = value; }
        }

        private bool IsDraggedTouch(object sender, EventArgs args) {
            return DraggedRecognizerTouch.Invoke(sender, args);
        }

        [Fxfb]
        public dVfz ReleasedRecognizerTouch {
            get { return releasedRecognizerTouch; }
            set { releasedRecognizerTouch = value; }
        }

        private bool IsReleasedTouch(object sender, EventArgs args) {
            return ReleasedRecognizerTouch.Invoke(sender, args);
        }

        /// <summary>
        /// WVf0 transitions carry an action, while OVfS transitions only change state; machine.e()
        /// serves as the idle state that cancel and release return to.
        /// </summary>
        private void InitializeStateMachine() {
            var machine = stateMachineMode.r();
            var armed = machine.uVf3();
            armedState = armed;
            var dragging = machine.uVf3();
            draggingState = dragging;
            var snappingOff = machine.uVf3();
            var prepared = machine.uVf3();
            // On the idle state, deactivation and activation loop back to idle and only call the
            // concurrency hooks; activation while already hovering goes straight to armed.
            machine.WVf0(machine.e(), machine.e(), stateMachineMode.n(), new RVLW(HandleDeactivated));
            machine.WVf0(machine.e(), armed, Agmq.Hgm7(stateMachineMode.m(), new dVfz(IsHovering)), Agmq.UgmO(new RVLW(HandleActivated), new RVLW(Arm)));
            machine.WVf0(machine.e(), machine.e(), stateMachineMode.m(), new RVLW(HandleActivated));
            // A touch press skips armed and enters prepared directly, so ArmAndPrepare does both
            // steps at once.
            machine.WVf0(machine.e(), prepared, new dVfz(IsPressedTouch), new RVLW(ArmAndPrepare));
            machine.WVf0(machine.e(), armed, new dVfz(IsHovering), new RVLW(Arm));
            machine.WVf0(armed, prepared, new dVfz(IsPressed), new RVLW(Prepare));
            machine.WVf0(armed, prepared, new dVfz(IsPressedTouch), new RVLW(Prepare));
            // Hover, key events and stateMachineMode.KVjz keep armed without an action, so the
            // armed cursor stays in place.
            machine.OVfS(armed, armed, new dVfz(IsHovering));
            machine.OVfS(armed, armed, new dVfz(IsKeyEvent));
            machine.OVfS(armed, armed, new dVfz(stateMachineMode.KVjz));
            machine.WVf0(armed, machine.e(), RVdn.uVdu, new RVLW(Disarm));
            machine.WVf0(prepared, dragging, new dVfz(IsDragged), new RVLW(BeginMove));
            // A release before any drag returns to armed and calls no move method at all.
            machine.OVfS(prepared, armed, new dVfz(IsReleased));
            // Disabling and enabling snapping swap between dragging and snapping-off; drag, cancel
            // and release behave the same in both states.
            machine.WVf0(dragging, snappingOff, new dVfz(IsDisableSnapping), new RVLW(DisableSnapping));
            machine.WVf0(dragging, dragging, new dVfz(IsDragged), new RVLW(ContinueMove));
            machine.WVf0(dragging, machine.e(), new dVfz(IsCancel), new RVLW(CancelMove));
            machine.WVf0(dragging, armed, Agmq.Hgm7(new dVfz(IsReleased), new dVfz(IsHovering)), new RVLW(FinishAndArm));
            machine.WVf0(dragging, machine.e(), new dVfz(IsReleased), new RVLW(FinishAndDisarm));
            machine.WVf0(snappingOff, dragging, new dVfz(IsEnableSnapping), new RVLW(EnableSnapping));
            machine.WVf0(snappingOff, snappingOff, new dVfz(IsDragged), new RVLW(ContinueMove));
            machine.WVf0(snappingOff, machine.e(), new dVfz(IsCancel), new RVLW(CancelMove));
            machine.WVf0(snappingOff, armed, Agmq.Hgm7(new dVfz(IsReleased), new dVfz(IsHovering)), new RVLW(FinishAndArm));
            machine.WVf0(snappingOff, machine.e(), new dVfz(IsReleased), new RVLW(FinishAndDisarm));
            machine.WVf0(prepared, dragging, new dVfz(IsDraggedTouch), new RVLW(BeginMove));
            // A touch release before any drag goes straight to idle with no action.
            machine.OVfS(prepared, machine.e(), new dVfz(IsReleasedTouch));
            machine.WVf0(dragging, dragging, new dVfz(IsDraggedTouch), new RVLW(ContinueMove));
            machine.WVf0(dragging, machine.e(), new dVfz(IsReleasedTouch), new RVLW(FinishAndDisarm));
            // A touch drag in snappingOff stays there, like a mouse drag, so snapping comes back
            // only through the enable recognizer.
            machine.WVf0(snappingOff, snappingOff, new dVfz(IsDraggedTouch), new RVLW(ContinueMove));
            machine.WVf0(snappingOff, machine.e(), new dVfz(IsReleasedTouch), new RVLW(FinishAndDisarm));
        }

        private void HandleActivated(xV8z transition) {
            OnConcurrencyControllerActivated();
        }

        private void HandleDeactivated(xV8z a) {
            OnConcurrencyControllerDeactivated();
        }

        private bool IsKeyEvent(object a, EventArgs c) {
            return dgi9.vgiA.Invoke(a, c) || dgi9.CgiT.Invoke(a, c);
        }

        /// <summary>
        /// Arm sets the armed cursor and Prepare then overwrites it with the move cursor, so only
        /// the move cursor shows.
        /// </summary>
        private void ArmAndPrepare(xV8z a) {
            Arm(a);
            Prepare(a);
        }

        /// <summary>
        /// With an active snap context the items are moved again at once, so turning snapping on
        /// takes effect without waiting for the next pointer move.
        /// </summary>
        private void EnableSnapping(xV8z a) {
            snappingDisabled = false;
            if (snapContext != null && snapContext.Enabled) {
                ContinueMove(a);
            }
        }

        private void DisableSnapping(xV8z a) {
            snappingDisabled = true;
            if (snapContext != null && snapContext.Enabled) {
                ContinueMove(a);
            }
        }

        /// <summary>
        /// The handler field is cleared before CancelDrag runs, so IsDragging is already false
        /// inside it; the task is completed with null before OnCanceled and before the collector is
        /// cleared.
        /// </summary>
        private void CancelMove(xV8z transition) {
            OnDragCanceling(GetEventArgs());
            stateMachineMode.JV8S();
            Disarm(transition);
            Fx5n a = handler;
            handler = null;
            if (a != null) {
                a.CancelDrag(inputModeContext, startLocation);
            }

            if (snapContext != null) {
                snapContext.C0Z8();
                snapContext = null;
            }

            stateMachineMode.yV8b();
            OnDragCanceled(GetEventArgs());
            if (moveCompletionSource != null) {
                moveCompletionSource.pVya(null);
                moveCompletionSource = null;
            }

            OnCanceled();
            affectedItemsCollector.a().Clear();
        }

        /// <summary>
        /// The pointer location at press time becomes the start location, and the move cursor is
        /// shown only when a controller is present.
        /// </summary>
        private void Prepare(xV8z a) {
            snappingDisabled = false;
            startLocation = stateMachineMode.g();
            var controller = Controller;
            if (controller != null) {
                controller.JVaO = MoveCursor;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Fxfb]
        public ix1k HitTestable {
            get { return hitTestable; }
            set { hitTestable = value; }
        }

        [CanBeNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Fx5n PositionHandler {
            get { return positionHandler; }
            set { positionHandler = value; }
        }

        /// <summary>
        /// Needs stateMachineMode.ab() to be non-null and the current location from
        /// stateMachineMode.g() to pass the hit test.
        /// </summary>
        private bool IsHoveringOverItem(object a, EventArgs c) {
            return stateMachineMode.ab() != null && IsValidStartLocation(stateMachineMode.g());
        }

        /// <summary>
        /// The hit test runs with a fresh context from CreateHitTestContext on every call.
        /// </summary>
        protected virtual bool IsValidStartLocation(PointD a) {
            return hitTestable != null && hitTestable.IsHit(CreateHitTestContext(), a);
        }

        internal ex9E CreateHitTestContext() {
            return SVoF.MVoz(this, inputModeContext, hx8r.ix82);
        }

        /// <summary>
        /// Besides the touch recognizer, this needs both stateMachineMode.e() and
        /// stateMachineMode.ab() to be non-null, and the location of e() must pass the hit test.
        /// </summary>
        private bool IsPressedTouch(object a, EventArgs c) {
            if (PressedRecognizerTouch.Invoke(a, c)) {
                if (stateMachineMode.e() == null) {
                    return false;
                }

                if (stateMachineMode.ab() == null) {
                    return false;
                }

                return IsValidStartLocation(stateMachineMode.e().Location);
            }

            return false;
        }

        /// <summary>
        /// The controller cursor changes at once only while installed and armed; otherwise the
        /// value waits for the next OnArm.
        /// </summary>
        [CanBeNull]
        public Cursor ArmedCursor {
            get { return armedCursor; }
            set {
                var controller = Controller;
                if (controller != null) {
                    if (IsInArmedState()) {
                        controller.JVaO = value;
                    }
                }

                armedCursor = value;
            }
        }

        private bool IsInArmedState() {
            return stateMachineMode.r().a() == armedState;
        }

        [CanBeNull]
        public Cursor MoveCursor {
            get { return moveCursor; }
            set {
                var controller = Controller;
                if (controller != null) {
                    if (IsInMovingState()) {
                        controller.JVaO = value;
                    }
                }

                moveCursor = value;
            }
        }

        /// <summary>
        /// True for every state other than idle and armed, that is prepared, dragging and
        /// snapping-off.
        /// </summary>
        private bool IsInMovingState() {
            var machine = stateMachineMode.r();
            var current = machine.a();
            return current != machine.e() && current != armedState;
        }

        private void Arm(xV8z a) {
            OnArm();
        }

        /// <summary>
        /// Controller is read without a null check, so this expects an installed mode.
        /// </summary>
        protected virtual void OnArm() {
            Controller.JVaO = ArmedCursor;
        }

        private void Disarm(xV8z a) {
            OnDisarm();
        }

        protected virtual void OnDisarm() {
            Controller.JVaO = null;
        }

        /// <summary>
        /// The move is finished first and the cursor is changed after the handler has completed.
        /// </summary>
        private void FinishAndDisarm(xV8z transition) {
            FinishMove(transition);
            Disarm(transition);
        }

        private void FinishAndArm(xV8z transition) {
            FinishMove(transition);
            Arm(transition);
        }

        [CanBeNull]
        public NxC9 SnapContext {
            get { return configuredSnapContext; }
            set { configuredSnapContext = value; }
        }

        /// <summary>
        /// The snap context must be chosen before CreateChildContext, which wraps the child with
        /// it. eventArgs is reset before DragStarting so the new drag gets fresh args. The final
        /// ContinueMove applies the current pointer location at once.
        /// </summary>
        private void BeginMove(xV8z a) {
            stateMachineMode.y();
            snapContext = GetSnapContext();
            eventArgs = null;
            inputModeContext = CreateChildContext();
            OnDragStarting(GetEventArgs());
            if (snapContext != null) {
                snapContext.B0yT(inputModeContext, startLocation);
            }

            var args = new DSWa(inputModeContext, startLocation);
            OnQueryPositionHandler(args);
            // A QueryPositionHandler subscriber can supply a handler; that handler wins over
            // PositionHandler and the default.
            if (args.kSWr()) {
                handler = args.zSWL;
            }

            if (handler == null) {
                handler = positionHandler ?? new DefaultPositionHandler();
            }

            handler.InitializeDrag(inputModeContext);
            OnDragStarted(GetEventArgs());
            if (snapContext != null) {
                snapContext.s0yp();
            }

            ContinueMove(a);
        }

        protected virtual void OnQueryPositionHandler([Fxfb] DSWa args) {
            if (QueryPositionHandler != null) {
                QueryPositionHandler(this, args);
            }
        }

        /// <summary>
        /// A SnapContext that is set but disabled yields null even if the context would supply an
        /// enabled one; without a SnapContext, an uninstalled mode yields null.
        /// </summary>
        internal virtual NxC9 GetSnapContext() {
            NxC9 configured;
            NxC9 a = (configured = SnapContext) == null ? g0lH == null ? null : PxaH.TxaJ<NxC9>(g0lH) : configured;
            return !(a != null && a.Enabled) ? null : a;
        }

        public bool IsDragging {
            get { return handler != null; }
        }

        /// <summary>
        /// Clears the collector, then builds a child that answers Wx9c lookups through
        /// LookupCollector; a snap context, if present, wraps that child.
        /// </summary>
        [Fxfb]
        protected virtual ex9E CreateChildContext() {
            affectedItemsCollector.a().Clear();
            var a = SVoF.lV5W(this, g0lH, LookupCollector);
            return snapContext == null ? a : snapContext.L0ZV(a);
        }

        public PointD StartLocation {
            get { return startLocation; }
        }

        /// <summary>
        /// Example: with a press at (10,10), the pointer at (37,12) and a snap context that returns
        /// (40,10), the handler gets HandleMove(ctx, (10,10), (40,10)) and w0Za gets both (37,12)
        /// and the snapped result. Without a snap context the raw location is used unchanged.
        /// </summary>
        private void ContinueMove(xV8z a) {
            OnDragging(GetEventArgs());
            var snapped = new VVOM(stateMachineMode.g(), default(nx2X));
            if (snapContext != null) {
                snapped = snapContext.H0Zb(snapped.Location, snappingDisabled);
            }

            if (handler != null) {
                handler.HandleMove(inputModeContext, startLocation, snapped.Location);
            }

            if (snapContext != null) {
                snapContext.w0Za(stateMachineMode.g(), snapped);
            }

            stateMachineMode.yV8b();
            OnDragged(GetEventArgs());
        }

        /// <summary>
        /// The handler gets HandleMove and then DragFinished with the same final location. The task
        /// is completed before the collector is cleared, because AffectedItems copies from that
        /// collector.
        /// </summary>
        private void FinishMove(xV8z a) {
            OnDragFinishing(GetEventArgs());
            PointD location = stateMachineMode.g();
            if (snapContext != null) {
                location = snapContext.k0Zj(location, snappingDisabled).Location;
                snapContext = null;
            }

            Fx5n current = handler;
            if (current != null) {
                current.HandleMove(inputModeContext, startLocation, location);
                current.DragFinished(inputModeContext, startLocation, location);
                handler = null;
            }

            stateMachineMode.JV8S();
            OnDragFinished(GetEventArgs());
            if (moveCompletionSource != null) {
                moveCompletionSource.pVya(AffectedItems);
                moveCompletionSource = null;
            }

            affectedItemsCollector.a().Clear();
            stateMachineMode.yV8b();
        }

        /// <summary>
        /// Returns a read-only copy, so later clearing of the collector leaves results already
        /// handed out unchanged.
        /// </summary>
        [Fxfb]
        public IEnumerable<GxZi> AffectedItems {
            get { return affectedItemsCollector.a().ToList().AsReadOnly(); }
        }

        private vx7n GetEventArgs() {
            return eventArgs ?? 
                (eventArgs = new vx7n(SVoF.YVou(this)));
        }

        protected virtual void OnDragStarting([Fxfb] vx7n inputModeEventArgs) {
            if (DragStarting != null) {
                DragStarting(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragStarted([Fxfb] vx7n inputModeEventArgs) {
            if (DragStarted != null) {
                DragStarted(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragging([Fxfb] vx7n inputModeEventArgs) {
            if (Dragging != null) {
                Dragging(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragged([Fxfb] vx7n inputModeEventArgs) {
            if (Dragged != null) {
                Dragged(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragFinished([Fxfb] vx7n inputModeEventArgs) {
            if (DragFinished != null) {
                DragFinished(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragFinishing([Fxfb] vx7n inputModeEventArgs) {
            if (DragFinishing != null) {
                DragFinishing(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragCanceled([Fxfb] vx7n inputModeEventArgs) {
            if (DragCanceled != null) {
                DragCanceled(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragCanceling([Fxfb] vx7n inputModeEventArgs) {
            if (DragCanceling != null) {
                DragCanceling(this, inputModeEventArgs);
            }
        }

        /// <summary>
        /// Both checks throw InvalidOperationException. A synthetic long-press input event with no
        /// modifiers is fed in at location a, and the mode then runs ArmAndPrepare and BeginMove
        /// directly. The machine is finally set to draggingState, since its own transitions were
        /// bypassed. The handlers get a null transition, which none of them reads.
        /// </summary>
        [Fxfb]
        public virtual Task<IEnumerable<GxZi>> StartMove(PointD a) {
            if (inputModeContext == null || !Enabled) {
                throw new InvalidOperationException("Cannot start move in uninstalled or disabled mode!");
            }

            NS9s();
            if (!stateMachineMode.x()) {
                throw new InvalidOperationException("Cannot request mutex to start move!");
            }

            stateMachineMode.a(new T3y8(vVBK.LongPress, a, new oVMn(0, null),
                ModifierKeys.None, ModifierKeys.None));
            stateMachineMode.a(a);
            stateMachineMode.b(a);
            ArmAndPrepare(null);
            stateMachineMode.y();
            BeginMove(null);
            stateMachineMode.r().a(draggingState);
            moveCompletionSource = new TVyb<IEnumerable<GxZi>>();
            return moveCompletionSource.c();
        }

        /// <summary>
        /// Answers only requests for Wx9c, with the collector; every other type gets null.
        /// </summary>
        private object LookupCollector(object a, Type c) {
            return c == typeof(Wx9c) ? affectedItemsCollector : 
                null;
        }

        /// <summary>
        /// Moves a single point instead of items: every move and the finish write the new location
        /// into it, and a cancel writes back the start location.
        /// </summary>
        private sealed class DefaultPositionHandler : Fx5n, Gx5F {
            private readonly PxrR location = new PxrR();

            public jxy3 Location {
                get { return location; }
            }

            public void InitializeDrag(ex9E a) {
            }

            public void HandleMove(ex9E a, PointD c, PointD f) {
                cxou.Jxoz(location, f);
            }

            public void CancelDrag(ex9E a, PointD c) {
                cxou.Jxoz(location, c);
            }

            public void DragFinished(ex9E a, PointD c, PointD f) {
                cxou.Jxoz(location, f);
            }
        }
    }
}
