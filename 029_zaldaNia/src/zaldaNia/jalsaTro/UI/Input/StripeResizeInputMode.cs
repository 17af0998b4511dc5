/*
 * Lets the user drag the border of a table row or column that sits inside a node to resize that
 * stripe. A state machine moves from start to hover while the pointer is over a stripe border, to
 * a pressed state on press, and to a dragging state on the first drag. Every later move goes
 * through MoveHandle into a private drag gesture, and the machine returns to hover on release or
 * to start on cancel. The nested StripeResizeHandler turns the pointer offset into resize handles
 * on the stripe and, optionally, on its neighbor; it also moves the content of the following
 * stripes, resizes the owning node and records all of it as one undoable edit. The fields
 * hitStripe, currentNode, dragStart, dragGesture and originalHandleLocation are shared between
 * transitions: PrepareDrag and BeginDrag must fill them before any move is applied, and FinishDrag
 * or CancelDrag clear them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
using PointD = zaldaNia.Canvas.Geometry.Structs.PointD;
using Rectangle = zaldaNia.Canvas.Geometry.Rectangle;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// An input mode that resizes the rows and columns of a table by dragging their borders.
    /// </summary>
    /// <remarks>
    /// The <see cref="ResizeNeighborsRecognizer"/> lets a resize change the neighboring row or column
    /// in the opposite direction, and the <see cref="IgnoreContentRecognizer"/> lets a resize ignore
    /// the nodes that lie inside the rows or columns.
    /// </remarks>
    public class StripeResizeInputMode : StateMachineInputMode
    {
        // the stripe border that was hit when the gesture started
        private LabelStripeBinding hitStripe;
        /// <summary>
        /// The active resize gesture. It is non-null only between BeginDrag and FinishDrag or
        /// CancelDrag, and MoveHandle does nothing while it is null.
        /// </summary>
        private IDragGesture dragGesture;
        /// <summary>
        /// Handle location captured right after the gesture was initialized. Each move places the
        /// handle at this point plus the pointer offset from dragStart. Example: handle at
        /// (100,50), dragStart (102,48), pointer at (130,48) gives (128,50).
        /// </summary>
        private PointD originalHandleLocation;
        /// <summary>
        /// Pointer position recorded by PrepareDrag at the press, not at the first drag event, so
        /// the offset also counts any movement made before the drag was recognized.
        /// </summary>
        private PointD dragStart;
        /// <summary>
        /// Context created in BeginDrag and passed to every gesture call; GetEventArgs prefers it
        /// over a fresh context.
        /// </summary>
        private IInputModeContext dragContext;
        /// <summary>
        /// Canvas object of the resize feedback visual; ShowPreview adds it, and RemovePreview
        /// removes it on finish, cancel or uninstall.
        /// </summary>
        private ICanvasObject previewItem;
        // the node that owns the table of the hit stripe
        private INode currentNode;
        /// <summary>
        /// Cached by GetEventArgs so that all events of one gesture share one args instance;
        /// BeginDrag clears it so that each new gesture gets new args.
        /// </summary>
        private InputContextEventArgs eventArgs;
        private IEventFilter _pressedRecognizer;
        private IEventFilter _releasedRecognizer;

        /// <summary>
        /// Initializes a new instance of the <see cref="StripeResizeInputMode"/> class.
        /// </summary>
        public StripeResizeInputMode()
        {
            // Mouse and touch use parallel recognizer sets; Shift and Control are read only once,
            // when the gesture is created, to choose neighbor resizing and content ignoring.
            ReleasedRecognizer = MouseRecognizers.MouseLeftReleased;
            CancelRecognizer = EventRecognizerExtensions.Or(InputGestures.EscapePressed, MouseRecognizers.MouseLostCaptureDuringDrag);
            DraggedRecognizer = MouseRecognizers.MouseDragged;
            PressedRecognizer = MouseRecognizers.MouseLeftPressed;
            ResizeNeighborsRecognizer = InputGestures.ShiftPressed;
            IgnoreContentRecognizer = InputGestures.ControlPressed;
            PressedRecognizerTouch = TouchRecognizers.TouchLongPressedPrimary;
            DraggedRecognizerTouch = TouchRecognizers.TouchMovedPrimary;
            ReleasedRecognizerTouch = TouchRecognizers.TouchUpPrimary;
        }

        /// <summary>
        /// Touch counterpart of PressedRecognizer; it drives the transitions into
        /// touchPressedState.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public IEventFilter PressedRecognizerTouch { get; set; }

        /// <summary>
        /// Reads the property on every event, so replacing the filter after the machine is
        /// configured still takes effect.
        /// </summary>
        private bool IsPressedTouch(object sender, EventArgs args)
        {
            return PressedRecognizerTouch.Filter(sender, args);
        }

        /// <summary>
        /// Touch counterpart of DraggedRecognizer; it moves into and stays in touchDraggingState.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public IEventFilter DraggedRecognizerTouch { get; set; }

        private bool IsDraggedTouch(object sender, EventArgs args)
        {
            return DraggedRecognizerTouch.Filter(sender, args);
        }

        /// <summary>
        /// Touch counterpart of ReleasedRecognizer; it finishes a touch drag or abandons a touch
        /// press.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public IEventFilter ReleasedRecognizerTouch { get; set; }

        private bool IsReleasedTouch(object sender, EventArgs args)
        {
            return ReleasedRecognizerTouch.Filter(sender, args);
        }

        /// <summary>
        /// Gets or sets a predicate that decides whether a press event starts the resizing gesture.
        /// </summary>
        /// <value>The default value is mouse left pressed.</value>
        [NotNull]
        public IEventFilter PressedRecognizer
        {
            get => _pressedRecognizer;
            set => _pressedRecognizer = value;
        }

        /// <summary>
        /// Wraps the property as a predicate for the machine; a null PressedRecognizer would throw
        /// here on the first hover event.
        /// </summary>
        private bool IsPressed(object sender, EventArgs args)
        {
            return PressedRecognizer.Filter(sender, args);
        }

        /// <summary>
        /// Gets or sets a predicate that decides whether a drag event is handled.
        /// </summary>
        /// <value>The default value is mouse dragged.</value>
        [NotNull]
        public IEventFilter DraggedRecognizer { get; set; }

        private bool IsDragged(object sender, EventArgs args)
        {
            return DraggedRecognizer.Filter(sender, args);
        }

        /// <summary>
        /// Gets or sets a predicate that decides whether a cancel event stops the resizing gesture.
        /// </summary>
        /// <value>
        /// The default value is "Escape key pressed" or "mouse lost capture during drag".
        /// </value>
        [NotNull]
        public IEventFilter CancelRecognizer { get; set; }

        /// <summary>
        /// Shared by the pressed, touch-pressed and both dragging states; each of those transitions
        /// runs CancelDrag and returns to start.
        /// </summary>
        private bool IsCanceled(object sender, EventArgs args)
        {
            return CancelRecognizer.Filter(sender, args);
        }

        /// <summary>
        /// Gets or sets a predicate that decides whether a release event finishes the resizing gesture.
        /// </summary>
        /// <value>The default value is mouse left released.</value>
        [NotNull]
        public IEventFilter ReleasedRecognizer
        {
            get => _releasedRecognizer;
            set => _releasedRecognizer = value;
        }

        private bool IsReleased(object sender, EventArgs args)
        {
            return ReleasedRecognizer.Filter(sender, args);
        }

        /// <summary>
        /// Gets or sets a predicate that decides whether a resize also resizes the neighboring row or column simultaneously.
        /// </summary>
        /// <value>The default value is shift key pressed.</value>
        [NotNull]
        public IEventFilter ResizeNeighborsRecognizer { get; set; }

        /// <summary>
        /// Gets or sets a predicate that decides whether a resize ignores the content of the rows or columns.
        /// </summary>
        /// <value>The default value is ctrl key pressed.</value>
        [NotNull]
        public IEventFilter IgnoreContentRecognizer { get; set; }

        /// <summary>
        /// Adds five states to the base states. Mouse input runs start, hover, pressed, dragging;
        /// touch input runs start or hover, touch-pressed, touch-dragging. Both dragging states go
        /// back to hover on release and to start on cancel.
        /// </summary>
        protected override void ConfigureMachine(
            StateMachine machine, State startState, State canceledState, State stoppedState,
            State finishedState)
        {
            // Hover means the pointer is over a stripe border; while in hover the resize cursor is
            // updated on every matching event.
            var hoverState = machine.CreateState();

            // Entering start clears the preferred cursor, so any path back to start, including
            // cancel, restores the normal cursor.
            startState.StateEntered += OnStartStateEntered;

            var draggingState = machine.CreateState();
            var pressedState = machine.CreateState();
            var touchPressedState = machine.CreateState();
            var touchDraggingState = machine.CreateState();

            // Combined filter built from the touch press recognizer and the stripe hit test; it
            // lets a touch press start from the start state without a prior hover.
            IEventFilter enterTouch = RecognizerFactory.AnyOf(new IEventFilter[]
            {
                RecognizerFactory.Create(new EventFilterPredicate(IsPressedTouch)),
                RecognizerFactory.Create(new EventFilterPredicate(HasStripeUnderCursor))
            });

            // PrepareTouchDrag sets the cursor and records the drag data in one step, because this
            // path skips the hover state where UpdateCursor would run.
            machine.AddTransition(startState, touchPressedState, enterTouch, PrepareTouchDrag);
            machine.AddTransition(startState, hoverState, HasStripeUnderCursor, UpdateCursor);

            machine.AddTransition(hoverState, pressedState, IsPressed, PrepareDrag);
            machine.AddTransition(hoverState, touchPressedState, IsPressedTouch, PrepareDrag);
            machine.AddTransition(hoverState, hoverState, HasStripeUnderCursor, UpdateCursor);
            // Unconditional transition back to start; entering start resets the cursor through
            // OnStartStateEntered.
            machine.AddTransition(hoverState, startState, RecognizerFactory.Always);

            // Two cancel sources: the user-configurable CancelRecognizer and the base mode's own
            // CancelEventRecognizer; both roll back through CancelDrag.
            machine.AddTransition(pressedState, startState, IsCanceled, CancelDrag);
            machine.AddTransition(pressedState, startState, CancelEventRecognizer, CancelDrag);
            machine.AddTransition(pressedState, draggingState, IsDragged, BeginDrag);
            // A release before any drag still runs CancelDrag. dragGesture is null at that point,
            // so only the cancel events fire and the hit data is cleared; the model does not
            // change.
            machine.AddTransition(pressedState, hoverState, IsReleased, CancelDrag);

            machine.AddTransition(touchPressedState, startState, IsReleasedTouch, CancelDrag);
            machine.AddTransition(touchPressedState, startState, IsCanceled, CancelDrag);
            machine.AddTransition(touchPressedState, touchDraggingState, IsDraggedTouch, BeginDrag);
            machine.AddTransition(touchPressedState, startState, CancelEventRecognizer, CancelDrag);

            machine.AddTransition(draggingState, startState, IsCanceled, CancelDrag);
            machine.AddTransition(draggingState, startState, CancelEventRecognizer, CancelDrag);
            machine.AddTransition(draggingState, draggingState, IsDragged, ContinueDrag);
            // A release commits the resize and returns to hover rather than start, since the
            // pointer is normally still on the border.
            machine.AddTransition(draggingState, hoverState, IsReleased, FinishDrag);

            machine.AddTransition(touchDraggingState, startState, IsCanceled, CancelDrag);
            machine.AddTransition(touchDraggingState, startState, CancelEventRecognizer, CancelDrag);
            machine.AddTransition(touchDraggingState, touchDraggingState, IsDraggedTouch, ContinueDrag);
            machine.AddTransition(touchDraggingState, hoverState, IsReleasedTouch, FinishDrag);
        }

        /// <summary>
        /// Applies the final pointer position first, so the last move is shown before DragFinishing
        /// fires. It then commits with the same computed location, removes the preview, releases
        /// ownership and asks the canvas to refit its content rectangle to the changed node size.
        /// </summary>
        private void FinishDrag(Transition transition)
        {
            MoveHandle();
            var args = GetEventArgs();
            OnDragFinishing(args);
            // The field is cleared before DragFinished runs, so no later MoveHandle call on this
            // mode reaches a finished gesture.
            var finishDrag = dragGesture;
            if (finishDrag != null)
            {
                dragGesture = null;
                PointD location = LastEventLocation;
                PointD newLocation = originalHandleLocation + (location - dragStart);
                finishDrag.DragFinished(dragContext, originalHandleLocation, newLocation);
            }
            RemovePreview();
            OnDragFinished(args);
            hitStripe = null;
            currentNode = null;
            ReleaseOwnership();
            // The content rectangle update is skipped when the command cannot execute; the resize
            // itself is already committed at this point.
            if (CanvasControl.UpdateContentRectCommand.CanExecute(null, Canvas))
            {
                CanvasControl.UpdateContentRectCommand.Execute(null, Canvas);
            }
        }

        /// <summary>
        /// Ownership is released first, then the gesture rolls the model back to the original
        /// handle location. When the press never turned into a drag, no gesture exists and only the
        /// events fire. OnCanceled of the base mode runs last, after the hit data is cleared.
        /// </summary>
        private void CancelDrag(Transition transition)
        {
            var inputModeEventArgs = GetEventArgs();
            OnDragCanceling(inputModeEventArgs);
            ReleaseOwnership();
            var cancelDrag = dragGesture;
            dragGesture = null;
            if (cancelDrag != null) {
                cancelDrag.CancelDrag(dragContext, originalHandleLocation);
                Invalidate();
            }
            RemovePreview();
            OnDragCanceled(inputModeEventArgs);
            hitStripe = null;
            currentNode = null;
            OnCanceled(inputModeEventArgs);
        }

        /// <summary>
        /// Virtual hover test; it is used as a hover transition condition and inside the touch
        /// entry filter, and it performs a full hit test each time.
        /// </summary>
        protected virtual bool HasStripeUnderCursor(object source, EventArgs args)
        {
            return FindStripeHit(LastEventLocation) != null;
        }

        // if we are over the border of a stripe, return it.
        [CanBeNull]
        private LabelStripeBinding FindStripeHit(PointD worldPoint)
        {
            // Finds the node under the point and asks its TableHitTester for stripe hits. Only the
            // first hit on a near or far border counts; a point with no node, no hit tester or
            // only interior hits yields null.
            INode node = FindNode(worldPoint);
            if (node != null)
            {
                var hitTester = LookupExtensions.Get<TableHitTester>(node);
                ICanvasContext canvasContext;
                // Falls back to the default hit test context when the mode has no canvas control.
                if (InputModeContext.CanvasControl != null)
                    canvasContext = InputModeContext.CanvasControl.Context;
                else
                    canvasContext = HitTestContext.Default;
                if (hitTester != null)
                {
                    IList<LabelStripeBinding> hits = new List<LabelStripeBinding>(hitTester.EnumerateHits(canvasContext, worldPoint, node));
                    return hits.FirstOrDefault(IsBorderHit);
                }
            }
            return null;
        }

        private void UpdateCursor(Transition transition)
        {
            // Columns get the horizontal resize cursor and every other stripe the vertical one;
            // without a hit the cursor keeps its value.
            var hit = FindStripeHit(LastEventLocation);
            if (hit != null)
            {
                PreferredCursor = hit.Stripe is TableColumn ? Cursors.SizeWE : Cursors.SizeNS;
            }
        }

        // reset cursor when we enter the start state
        private void OnStartStateEntered(State source, State target)
        {
            // Null lets the canvas use its default cursor again.
            PreferredCursor = null;
        }

        private void PrepareDrag(Transition transition)
        {
            // dragStart is recorded even when no stripe is hit; the following early returns leave
            // hitStripe or currentNode null, and BeginDrag then refuses to start.
            PointD location = LastEventLocation;
            dragStart = location;
            hitStripe = FindStripeHit(location);
            if (hitStripe == null)
            {
                return;
            }
            ITable table = hitStripe.Stripe.Table;
            if (table == null)
            {
                return;
            }
            // Searches every node of the graph for the one whose ITable lookup is the hit stripe's
            // table; if none matches, currentNode is null and no drag begins.
            currentNode = GraphExtensions.GetGraph(InputModeContext).Nodes
                .FirstOrDefault(n => LookupExtensions.Get<ITable>(n) == table);
        }

        private void BeginDrag(Transition transition)
        {
            // A press that missed a stripe border, or whose table belongs to no node, ends here;
            // dragGesture stays null, so later moves and the release change nothing.
            if (hitStripe == null || currentNode == null)
            {
                return;
            }
            RequestOwnership();
            IStripe stripe = hitStripe.Stripe;
            // Cleared before the new context exists, so GetEventArgs builds args around this
            // gesture's dragContext.
            eventArgs = null;
            dragContext = CreateDragContext();
            var args = GetEventArgs();
            OnDragStarting(args);
            // The preview is shown before the gesture is created; CreateFeedbackVisual reads
            // currentNode, which PrepareDrag has already set.
            ShowPreview(stripe, dragContext);
            // The modifier keys are sampled here, so Shift and Control as held at drag start
            // decide the behavior for the whole drag.
            IDragGesture gesture = CreateDragGesture(stripe, currentNode);
            dragGesture = gesture;
            dragGesture.InitializeDrag(dragContext);
            // Read after InitializeDrag, because the handler reports a zero point until its
            // handles exist.
            originalHandleLocation = PointExtensions.ToPointD(dragGesture.Location);
            OnDragStarted(args);
            // Applies the offset already gathered between the press and the first drag event.
            MoveHandle();
        }

        private INode FindNode(PointD worldPoint)
        {
            // Uses the same node lookup as StripeSelectionInputMode, so both modes agree on which
            // node is under the point.
            return StripeSelectionInputMode.FindNodeAt(Canvas, InputModeContext, worldPoint);
        }

        private IDragGesture CreateDragGesture(IStripe stripe, INode node)
        {
            StripeHitParts hitPart = hitStripe.Subregion;
            // Both filters are given the canvas and the last mouse event, so touch drags also read
            // the modifier state from the last mouse event.
            bool resizeNeighbors = ResizeNeighborsRecognizer.Filter(Canvas, LastMouse2DEventArgs);
            ContentPolicy contentPolicy = IgnoreContentRecognizer.Filter(Canvas, LastMouse2DEventArgs)
                ? ContentPolicy.Ignore
                : ContentPolicy.Include;
            return new StripeResizeHandler(stripe, node, hitPart, resizeNeighbors, contentPolicy);
        }

        private void ContinueDrag(Transition transition)
        {
            // Each move raises Dragging, applies the handle move, then raises Dragged, all with
            // the same cached args.
            var args = GetEventArgs();
            OnDragging(args);
            MoveHandle();
            OnDragged(args);
        }

        private InputContextEventArgs GetEventArgs()
        {
            // Creates args lazily. Before BeginDrag, for example when a press is cancelled,
            // dragContext is null and a context built on this mode is used instead. The instance
            // is reused until the next BeginDrag clears it.
            return eventArgs ?? (eventArgs = new InputContextEventArgs(dragContext ?? InputModeContext2.Create((IInputModeOwner) this)));
        }

        /// <summary>
        /// Event order for one gesture: DragStarting, DragStarted, then Dragging and Dragged on
        /// each move, and finally either DragFinishing and DragFinished or DragCanceling and
        /// DragCanceled.
        /// </summary>
        public event EventHandler<InputContextEventArgs> DragFinishing;

        public event EventHandler<InputContextEventArgs> DragFinished;

        public event EventHandler<InputContextEventArgs> DragStarting;

        public event EventHandler<InputContextEventArgs> DragStarted;

        public event EventHandler<InputContextEventArgs> Dragging;

        public event EventHandler<InputContextEventArgs> Dragged;

        public event EventHandler<InputContextEventArgs> DragCanceled;

        public event EventHandler<InputContextEventArgs> DragCanceling;

        /// <summary>
        /// Each raiser copies the delegate to a local first, so an unsubscribe from another thread
        /// between the null check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnDragStarting([NotNull] InputContextEventArgs inputModeEventArgs)
        {
            var handler = DragStarting;
            if (handler != null)
            {
                handler(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragStarted([NotNull] InputContextEventArgs inputModeEventArgs)
        {
            var handler = DragStarted;
            if (handler != null)
            {
                handler(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragging([NotNull] InputContextEventArgs inputModeEventArgs)
        {
            var handler = Dragging;
            if (handler != null)
            {
                handler(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragged([NotNull] InputContextEventArgs inputModeEventArgs)
        {
            var handler = Dragged;
            if (handler != null)
            {
                handler(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragFinished([NotNull] InputContextEventArgs inputModeEventArgs)
        {
            var handler = DragFinished;
            if (handler != null)
            {
                handler(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragFinishing(InputContextEventArgs inputModeEventArgs)
        {
            var handler = DragFinishing;
            if (handler != null)
            {
                handler(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragCanceled([NotNull] InputContextEventArgs inputModeEventArgs)
        {
            var handler = DragCanceled;
            if (handler != null)
            {
                handler(this, inputModeEventArgs);
            }
        }

        protected virtual void OnDragCanceling(InputContextEventArgs inputModeEventArgs)
        {
            var handler = DragCanceling;
            if (handler != null)
            {
                handler(this, inputModeEventArgs);
            }
        }

        /// <summary>
        /// Computes the target handle location from the pointer offset and passes it with the
        /// original location. Clamping and constraints are left to the gesture, and the canvas is
        /// redrawn after each applied move.
        /// </summary>
        private void MoveHandle()
        {
            PointD location = LastEventLocation;
            var gesture = dragGesture;
            if (gesture != null)
            {
                PointD newLocation = originalHandleLocation + (location - dragStart);
                gesture.HandleMove(dragContext, originalHandleLocation, newLocation);
                Invalidate();
            }
        }

        private IInputModeContext CreateDragContext()
        {
            // Builds a context whose parent mode is this mode; the same context is reused for all
            // calls of one gesture.
            return InputModeContext2.Create((IInputModeOwner) this);
        }

        /// <summary>
        /// Removes the feedback visual first, so uninstalling in the middle of a drag leaves no
        /// preview on the canvas.
        /// </summary>
        public override void Uninstall(IInputModeContext context)
        {
            RemovePreview();
            base.Uninstall(context);
        }

        /// <summary>
        /// The visual goes into the canvas group that StripeSelectionInputMode gives for input mode
        /// feedback; BeginDrag passes dragContext for both parameters.
        /// </summary>
        private void ShowPreview(IStripe stripe, IInputModeContext context)
        {
            IVisualCreator visualCreator = CreateFeedbackVisual(stripe, context);
            var group = StripeSelectionInputMode.GetInputModeGroup(dragContext);
            previewItem = context.CanvasControl.Add(visualCreator, CanvasStyleDescriptor.Instance, group);
            previewItem.Visible = true;
        }

        /// <summary>
        /// Virtual hook for the resize feedback. It asks the ITableVisualProvider found on the
        /// stripe for the resize visual of currentNode; a stripe without such a provider would
        /// throw here.
        /// </summary>
        protected virtual IVisualCreator CreateFeedbackVisual(IStripe tableItem, IInputModeContext ctx)
        {
            var provider = LookupExtensions.Get<ITableVisualProvider>(tableItem);
            return provider.GetVisualCreator(ctx, currentNode, VisualRole.Resize);
        }

        private void RemovePreview()
        {
            // Can be called more than once; the null check makes later calls no-ops.
            if (previewItem != null)
            {
                previewItem.Remove();
                previewItem = null;
            }
        }

        private void PrepareTouchDrag(Transition transition)
        {
            // The cursor is set before the drag data is recorded; both steps hit test the same
            // LastEventLocation.
            UpdateCursor(transition);
            PrepareDrag(transition);
        }

        private static bool IsBorderHit(LabelStripeBinding hit)
        {
            // Only the two border subregions start a resize; hits on any other part of a stripe
            // are ignored.
            return hit.Subregion == StripeHitParts.FarBorder || hit.Subregion == StripeHitParts.NearBorder;
        }

        /// <summary>
        /// Drag gesture that resizes one leaf stripe through a ResizeHandle. When neighbors are
        /// resized it drives a second handle on the adjacent leaf; otherwise it moves the nodes and
        /// bends of the following stripes, bounded by moveLimits. In both modes it resizes the
        /// owning node by the table's size change and brackets everything in an UndoableStripeEdit.
        /// </summary>
        private class StripeResizeHandler : IDragGesture
        {
            /// <summary>
            /// Stripe bounds are inflated by this amount before testing child edges, so a node
            /// lying exactly on a border still counts despite rounding.
            /// </summary>
            private const double BoundsTolerance = 0.001;
            private readonly bool resizeNeighbors;
            private readonly ContentPolicy contentPolicy;
            private readonly IStripe stripe;
            private readonly IStripe neighborStripe;
            private readonly INode node;
            private readonly StripeHitParts hitPart;
            private ResizeHandle stripeHandle;
            private ResizeHandle neighborHandle;
            /// <summary>
            /// Vector from the stripe handle to the neighbor handle, so one pointer delta can drive
            /// both handles.
            /// </summary>
            private PointD neighborOffset;
            private IResizeGesture nodeResizeGesture;
            /// <summary>
            /// Node bounds taken when the node resize began; every resize step is computed from
            /// these bounds rather than added step by step.
            /// </summary>
            private RectD originalNodeBounds;
            private ITable table;
            /// <summary>
            /// Table size at drag start; the node is resized by the table's change against this
            /// size.
            /// </summary>
            private SizeD originalTableSize;
            private HandlePositions handlePosition;
            private IDragGesture contentHandler;
            private UndoableStripeEdit undoEdit;
            private DragSimulator dragSimulator;
            /// <summary>
            /// How far the border may move on each side before it would cut into the node's
            /// remaining children. Top and Left cap positive deltas, Right and Bottom cap negative
            /// ones.
            /// </summary>
            private InsetsD moveLimits;
            /// <summary>
            /// False when the stripe or its neighbor has no IRectangleSetter; then InitializeDrag,
            /// HandleMove, CancelDrag and DragFinished all return at once.
            /// </summary>
            private readonly bool canResize;

            public StripeResizeHandler(IStripe stripe, INode node, StripeHitParts hitPart,
                bool resizeNeighbors, ContentPolicy contentPolicy)
            {
                this.resizeNeighbors = resizeNeighbors;
                this.contentPolicy = contentPolicy;
                // The hit stripe is replaced by its outermost leaf on the hit side. Example: a
                // column with children A, B and C hit on its far border resizes C, or C's own last
                // leaf if C has children.
                this.stripe = GetOuterLeaf(stripe, hitPart);
                canResize = LookupExtensions.Get<IRectangleSetter>(this.stripe) != null;

                // A neighbor is looked up only when neighbor resizing is requested; otherwise
                // neighborStripe stays null.
                neighborStripe = resizeNeighbors ? GetNeighbor(this.stripe, hitPart) : null;
                if (neighborStripe != null)
                {
                    canResize &= LookupExtensions.Get<IRectangleSetter>(neighborStripe) != null;
                }

                this.node = node;
                this.hitPart = hitPart;
            }

            public zaldaNia.Canvas.Geometry.IPoint Location
            {
                get
                {
                    // Before InitializeHandles has run, or when canResize is false, the location
                    // is a zero point.
                    if (stripeHandle == null)
                    {
                        return new zaldaNia.Canvas.Geometry.Point();
                    }
                    return stripeHandle.Location;
                }
            }

            public void InitializeDrag(IInputModeContext inputModeContext)
            {
                // Sets up, in order: unbounded move limits, the following stripes and their
                // content, move limits from the remaining children, the handles, the undo edit,
                // the content handler and the node resize.
                if (!canResize)
                    return;
                undoEdit = new UndoableStripeEdit("Resize Stripe", "Resize Stripe");
                dragSimulator = new DragSimulator();
                table = stripe.Table;
                nodeResizeGesture = LookupExtensions.Get<IResizeGesture>(node);
                var movedNodes = new System.Collections.Generic.HashSet<INode>();
                var movedBends = new System.Collections.Generic.HashSet<IBend>();
                var followingStripes = new System.Collections.Generic.HashSet<IStripe>();
                var childContext = CreateChildContext(inputModeContext);
                // Max(0, MaxValue) is MaxValue and Min(0, MinValue) is MinValue, so no side is
                // clamped unless the grouping block below replaces these limits.
                moveLimits = new InsetsD(Math.Max(0d, double.MaxValue), Math.Max(0d, double.MaxValue),
                    Math.Min(0d, double.MinValue), Math.Min(0d, double.MinValue));

                if (!resizeNeighbors)
                {
                    // Only without neighbor resizing do the stripes beyond the dragged border
                    // shift, and their content must shift with them.
                    CollectFollowingStripes(stripe, followingStripes);
                    if (contentPolicy == ContentPolicy.Include)
                    {
                        // With ContentPolicy.Ignore nothing is collected, movedNodes stays empty,
                        // and every descendant then counts as remaining content for the limits
                        // below.
                        StripeExtensions.CollectIntersectingItems(childContext, followingStripes, movedNodes, movedBends, node);
                    }

                    bool hasRemainingChildren = false;
                    var grouping = GroupNodeExtensions.GetGroupedGraph(childContext);
                    if (grouping != null)
                    {
                        var childBounds = new Rectangle(RectD.Empty);
                        var insetsProvider = LookupExtensions.Get<IInsetsProvider<INode>>(node);
                        var hierarchy = grouping.Hierarchy;
                        // Unions the layouts of all descendants that will not move with the
                        // border; hasRemainingChildren records whether there was any.
                        foreach (INode child in HierarchyExtensions.GetDescendants(hierarchy, node))
                        {
                            if (movedNodes.Contains(child))
                                continue;
                            hasRemainingChildren = true;
                            RectangleExtensions.SetToUnion(childBounds, childBounds, child.Layout);
                        }

                        RectD contentBounds = RectangleExtensions.ToRectD(childBounds);
                        if (insetsProvider != null)
                        {
                            // Expands the content by the node's insets, so the limits keep the
                            // insets free around the children.
                            contentBounds = contentBounds.InflateByInsets(insetsProvider.GetInsets(node));
                        }

                        RectD nodeBounds = RectangleExtensions.ToRectD(node.Layout);
                        InsetsD limits;
                        if (hasRemainingChildren)
                        {
                            // Example: node X range 0 to 200 and content 40 to 150 give Left = 40
                            // and Right = -50, so a west border may move right by 40 and an east
                            // border left by 50.
                            limits = new InsetsD(Math.Max(0d, contentBounds.MinX - nodeBounds.MinX),
                                Math.Max(0d, contentBounds.MinY - nodeBounds.MinY),
                                Math.Min(0d, contentBounds.MaxX - nodeBounds.MaxX),
                                Math.Min(0d, contentBounds.MaxY - nodeBounds.MaxY));
                        }
                        else
                        {
                            // Without remaining children, the same unbounded limits as the initial
                            // value apply.
                            limits = new InsetsD(Math.Max(0d, double.MaxValue), Math.Max(0d, double.MaxValue),
                                Math.Min(0d, double.MinValue), Math.Min(0d, double.MinValue));
                        }
                        moveLimits = limits;
                    }
                }

                InitializeHandles(inputModeContext, stripe is TableRow);
                // Taken before any move, as the base for the table size change that drives the
                // node resize.
                originalTableSize = RectangleExtensions.GetSize(table.Layout);
                stripeHandle.InitializeDrag(childContext);
                if (neighborHandle != null)
                {
                    // Example: stripe handle at (200,0) and neighbor handle at (200,0) give a zero
                    // offset, so both handles get identical locations.
                    neighborOffset = PointExtensions.ToPointD(neighborHandle.Location) - PointExtensions.ToPointD(Location);
                    neighborHandle.InitializeDrag(childContext);
                }

                // Started before any handle or content move, so all model changes of this drag are
                // undone or committed together.
                undoEdit.Start(childContext);
                if (!resizeNeighbors)
                {
                    // One position handler per moved node and bend, so a single HandleMove call
                    // shifts all of them by the same delta.
                    var compositeHandler = new CompositePositionHandler<IModelItem>();
                    foreach (INode movedNode in movedNodes)
                    {
                        compositeHandler.AddPositionHandler(node, movedNode);
                    }
                    foreach (IBend movedBend in movedBends)
                    {
                        compositeHandler.AddPositionHandler(node, movedBend);
                    }
                    contentHandler = compositeHandler;
                    // The simulator brackets the content handler's initialization; CancelDrag and
                    // DragFinished end it with Cancel or Finish.
                    dragSimulator.Prepare(childContext);
                    contentHandler.InitializeDrag(childContext);
                    dragSimulator.Initialize(childContext);
                }

                // The owning node is resized together with the table when it offers an
                // IResizeGesture; its original bounds are taken right after InitializeResize.
                if (nodeResizeGesture != null)
                {
                    nodeResizeGesture.InitializeResize(childContext);
                    originalNodeBounds = RectangleExtensions.ToRectD(nodeResizeGesture.Bounds);
                }
            }

            // collects the stripes that follow the given stripe on the dragged side, up to the root
            private void CollectFollowingStripes(IStripe capturedStripe, System.Collections.Generic.HashSet<IStripe> stripes)
            {
                // For a far border, adds the children of capturedStripe from the last one
                // backwards, stopping at capturedStripe itself. It then repeats the same step on
                // the parent, climbing until the parent is the root stripe.
                if (hitPart == StripeHitParts.FarBorder)
                {
                    foreach (IStripe sibling in StripeExtensions.GetDirectChildren(capturedStripe).Reverse()
                        .TakeWhile(s => s != capturedStripe))
                    {
                        stripes.Add(sibling);
                    }
                    IStripe parent = StripeExtensions.GetParent(capturedStripe);
                    if (!StripeExtensions.IsRootStripe(parent))
                    {
                        CollectFollowingStripes(parent, stripes);
                    }
                }
                // Same walk for a near border, taking the children in their normal order.
                if (hitPart == StripeHitParts.NearBorder)
                {
                    foreach (IStripe sibling in StripeExtensions.GetDirectChildren(capturedStripe)
                        .TakeWhile(s => s != capturedStripe))
                    {
                        stripes.Add(sibling);
                    }
                    IStripe parent = StripeExtensions.GetParent(capturedStripe);
                    if (!StripeExtensions.IsRootStripe(parent))
                    {
                        CollectFollowingStripes(parent, stripes);
                    }
                }
            }

            /// <summary>
            /// Clamps the target against moveLimits and moves the stripe handle, then the neighbor
            /// handle shifted by neighborOffset. It moves the content to where the stripe handle
            /// actually ended up and resizes the node by the table's size change, returning true if
            /// any step reported a change.
            /// </summary>
            public bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation)
            {
                if (!canResize)
                    return false;
                if (!resizeNeighbors)
                {
                    // Example for a west border with Left = 40: original X 100 and new X 160 give
                    // a delta of 60 > 40, so X is clamped to 140. East and south clamp negative
                    // deltas against Right and Bottom.
                    switch (handlePosition)
                    {
                        case HandlePositions.North:
                            if (newLocation.Y - originalLocation.Y > moveLimits.Top)
                                newLocation = new PointD(newLocation.X, originalLocation.Y + moveLimits.Top);
                            break;
                        case HandlePositions.West:
                            if (newLocation.X - originalLocation.X > moveLimits.Left)
                                newLocation = new PointD(originalLocation.X + moveLimits.Left, newLocation.Y);
                            break;
                        case HandlePositions.East:
                            if (newLocation.X - originalLocation.X < moveLimits.Right)
                                newLocation = new PointD(originalLocation.X + moveLimits.Right, newLocation.Y);
                            break;
                        case HandlePositions.South:
                            if (newLocation.Y - originalLocation.Y < moveLimits.Bottom)
                                newLocation = new PointD(newLocation.X, originalLocation.Y + moveLimits.Bottom);
                            break;
                    }
                }

                IInputModeContext context = CreateChildContext(inputModeContext);
                bool handled = stripeHandle.HandleMove(context, originalLocation, newLocation);
                if (handled && neighborHandle != null && resizeNeighbors)
                {
                    // The neighbor handle moves only after the stripe handle accepted the move,
                    // using the same delta applied at the neighbor's own location.
                    handled |= neighborHandle.HandleMove(context, originalLocation + neighborOffset, newLocation + neighborOffset);
                }
                if (!resizeNeighbors && contentHandler != null)
                {
                    // The content follows the stripe handle's actual location, not newLocation, so
                    // nodes move only as far as the handle's minimum and maximum sizes allowed.
                    handled |= contentHandler.HandleMove(context, originalLocation, PointExtensions.ToPointD(stripeHandle.Location));
                }
                if (nodeResizeGesture != null)
                {
                    // Example: an east drag widening the table from 300 to 340 gives right insets
                    // of 40, so the node's original bounds are widened by 40 on the right.
                    SizeD size = RectangleExtensions.GetSize(table.Layout);
                    double deltaWidth = size.Width - originalTableSize.Width;
                    double deltaHeight = size.Height - originalTableSize.Height;
                    InsetsD deltaInsets = CalculateInsets(deltaWidth, deltaHeight);
                    handled |= nodeResizeGesture.HandleResize(context, originalNodeBounds, originalNodeBounds.InflateByInsets(deltaInsets));
                }
                return handled;
            }

            private InsetsD CalculateInsets(double deltaWidth, double deltaHeight)
            {
                // Only the dragged side gets the table delta; an unexpected handle position yields
                // zero insets.
                switch (handlePosition)
                {
                    case HandlePositions.North:
                        return new InsetsD(0.0, deltaHeight, 0.0, 0.0);
                    case HandlePositions.West:
                        return new InsetsD(deltaWidth, 0.0, 0.0, 0.0);
                    case HandlePositions.East:
                        return new InsetsD(0.0, 0.0, deltaWidth, 0.0);
                    case HandlePositions.South:
                        return new InsetsD(0.0, 0.0, 0.0, deltaHeight);
                }
                return default(InsetsD);
            }

            /// <summary>
            /// Rolls back in order: stripe handle, neighbor handle, content and simulator, undo
            /// edit, node resize. All per-drag helpers are then dropped, so the handler cannot be
            /// cancelled or finished twice.
            /// </summary>
            public void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation)
            {
                if (!canResize)
                    return;
                IInputModeContext context = CreateChildContext(inputModeContext);
                stripeHandle.CancelDrag(context, originalLocation);
                if (neighborHandle != null && resizeNeighbors)
                {
                    // The neighbor handle is cancelled with the stripe's original location, not
                    // shifted by neighborOffset.
                    neighborHandle.CancelDrag(context, originalLocation);
                }
                if (!resizeNeighbors && contentHandler != null)
                {
                    contentHandler.CancelDrag(context, originalLocation);
                    dragSimulator.Cancel(context);
                }
                undoEdit.Cancel(context);
                contentHandler = null;
                undoEdit = null;
                dragSimulator = null;
                if (nodeResizeGesture != null)
                {
                    nodeResizeGesture.CancelResize(context, originalNodeBounds);
                }
                nodeResizeGesture = null;
            }

            public void DragFinished(IInputModeContext inputModeContext, PointD originalLocation,
                PointD newLocation)
            {
                if (!canResize)
                    return;
                // Applies the same clamping as HandleMove, so the committed location matches the
                // last preview.
                if (!resizeNeighbors)
                {
                    switch (handlePosition)
                    {
                        case HandlePositions.North:
                            if (newLocation.Y - originalLocation.Y > moveLimits.Top)
                                newLocation = new PointD(newLocation.X, originalLocation.Y + moveLimits.Top);
                            break;
                        case HandlePositions.West:
                            if (newLocation.X - originalLocation.X > moveLimits.Left)
                                newLocation = new PointD(originalLocation.X + moveLimits.Left, newLocation.Y);
                            break;
                        case HandlePositions.East:
                            if (newLocation.X - originalLocation.X < moveLimits.Right)
                                newLocation = new PointD(originalLocation.X + moveLimits.Right, newLocation.Y);
                            break;
                        case HandlePositions.South:
                            if (newLocation.Y - originalLocation.Y < moveLimits.Bottom)
                                newLocation = new PointD(newLocation.X, originalLocation.Y + moveLimits.Bottom);
                            break;
                    }
                }

                IInputModeContext context = CreateChildContext(inputModeContext);
                stripeHandle.DragFinished(context, originalLocation, newLocation);
                if (neighborHandle != null && resizeNeighbors)
                {
                    neighborHandle.DragFinished(context, originalLocation + neighborOffset, newLocation + neighborOffset);
                }
                if (!resizeNeighbors && contentHandler != null)
                {
                    // As in HandleMove, the content is committed at the stripe handle's final
                    // location after its constraints.
                    contentHandler.DragFinished(context, originalLocation, PointExtensions.ToPointD(stripeHandle.Location));
                    dragSimulator.Finish(context);
                }
                // undoEdit is committed after all handles and content are finished, so the one
                // undo unit holds the complete resize.
                if (undoEdit != null)
                {
                    undoEdit.Commit(context);
                }
                contentHandler = null;
                undoEdit = null;
                dragSimulator = null;
                if (nodeResizeGesture != null)
                {
                    SizeD size = RectangleExtensions.GetSize(table.Layout);
                    double deltaWidth = size.Width - originalTableSize.Width;
                    double deltaHeight = size.Height - originalTableSize.Height;
                    InsetsD deltaInsets = CalculateInsets(deltaWidth, deltaHeight);
                    // The node's final bounds are recomputed from the finished table size, so they
                    // match the committed stripes.
                    nodeResizeGesture.ResizeFinished(context, originalNodeBounds, originalNodeBounds.InflateByInsets(deltaInsets));
                }
                nodeResizeGesture = null;
            }

            private static IInputModeContext CreateChildContext(IInputModeContext context)
            {
                // Child context whose lookup answers only TableResizeHandler.MarkerKey with its
                // shared instance and returns null for every other type.
                return InputModeContext2.Create(context.ParentInputMode, context, LookupMarker);
            }

            private void InitializeHandles(IInputModeContext context, bool isRow)
            {
                // Rows resize at North for a near border and South for a far one; columns at West
                // and East. The neighbor gets the opposite side of the shared border.
                if (isRow)
                {
                    handlePosition = hitPart == StripeHitParts.NearBorder ? HandlePositions.North : HandlePositions.South;
                }
                else
                {
                    handlePosition = hitPart == StripeHitParts.NearBorder ? HandlePositions.West : HandlePositions.East;
                }

                HandlePositions neighborPosition = isRow
                    ? (hitPart == StripeHitParts.NearBorder ? HandlePositions.South : HandlePositions.North)
                    : (hitPart == StripeHitParts.NearBorder ? HandlePositions.East : HandlePositions.West);

                IList<INode> stripeContent = new List<INode>();
                // Unless content is ignored, the nodes at the dragged border of the stripe bound
                // its minimum area, so the stripe cannot shrink past them.
                if (contentPolicy != ContentPolicy.Ignore)
                {
                    CollectNodesInStripe(stripe, stripeContent, context, handlePosition, node);
                }
                var stripeContentBounds = new Rectangle();
                foreach (INode contentNode in stripeContent)
                {
                    RectangleExtensions.SetToUnion(stripeContentBounds, stripeContentBounds, contentNode.Layout);
                }

                IList<INode> neighborContent = new List<INode>();
                if (neighborStripe != null && contentPolicy != ContentPolicy.Ignore)
                {
                    CollectNodesInStripe(neighborStripe, neighborContent, context, neighborPosition, node);
                }
                var neighborContentBounds = new Rectangle();
                foreach (INode contentNode in neighborContent)
                {
                    RectangleExtensions.SetToUnion(neighborContentBounds, neighborContentBounds, contentNode.Layout);
                }
                if (neighborStripe != null)
                {
                    // The neighbor's content area is widened by the neighbor's insets, so those
                    // insets stay free when the neighbor shrinks.
                    neighborContentBounds = Rectangle.Create(RectangleExtensions.ToRectD(neighborContentBounds).InflateByInsets(neighborStripe.Insets));
                }

                // How far the stripe itself could shrink. This call also overwrites
                // stripeContentBounds with its union, and that rectangle becomes
                // MinimumEnclosedArea next.
                double stripeSlack = isRow
                    ? GetShrinkableSize((TableRow) stripe, context, stripeContentBounds, false)
                    : GetShrinkableSize((TableColumn) stripe, context, stripeContentBounds, false);
                stripeHandle = CreateHandle(handlePosition, stripe, context);
                stripeHandle.MinimumEnclosedArea = stripeContentBounds;

                if (neighborStripe != null)
                {
                    neighborHandle = CreateHandle(neighborPosition, neighborStripe, context);
                    // Each stripe may grow at most by what the other can give up. Example:
                    // required size 80 plus 30 of neighbor slack caps the stripe at 110.
                    if (resizeNeighbors)
                    {
                        double neighborSlack = isRow
                            ? GetShrinkableSize((TableRow) neighborStripe, context, neighborContentBounds, true)
                            : GetShrinkableSize((TableColumn) neighborStripe, context, neighborContentBounds, true);
                        stripeHandle.MaximumSize = isRow
                            ? new SizeD(SizeD.Infinite.Width, StripeExtensions.GetRequiredSize(stripe) + neighborSlack)
                            : new SizeD(StripeExtensions.GetRequiredSize(stripe) + neighborSlack, SizeD.Infinite.Height);
                        neighborHandle.MinimumEnclosedArea = neighborContentBounds;
                        neighborHandle.MaximumSize = isRow
                            ? new SizeD(SizeD.Infinite.Width, StripeExtensions.GetRequiredSize(neighborStripe) + stripeSlack)
                            : new SizeD(StripeExtensions.GetRequiredSize(neighborStripe) + stripeSlack, SizeD.Infinite.Height);
                        return;
                    }

                    double minimumSize = isRow
                        ? Math.Max(StripeExtensions.GetEffectiveMinimumSize(neighborStripe), neighborContentBounds.Height + neighborStripe.Insets.VerticalInsets)
                        : Math.Max(StripeExtensions.GetEffectiveMinimumSize(neighborStripe), neighborContentBounds.Width + neighborStripe.Insets.HorizontalInsets);
                    neighborHandle.MinimumSize = isRow
                        ? new SizeD(0d, minimumSize)
                        : new SizeD(minimumSize, 0d);
                    neighborHandle.MaximumSize = SizeD.Infinite;
                    stripeHandle.MaximumSize = SizeD.Infinite;
                    return;
                }

                // Without a neighbor the stripe may grow without limit; growth is absorbed by the
                // node resize.
                stripeHandle.MaximumSize = SizeD.Infinite;
            }

            private ResizeHandle CreateHandle(HandlePositions position, IStripe handleStripe, IInputModeContext context)
            {
                // The handle works on an adapter of the stripe's bounds, so setting its bounds
                // resizes the stripe.
                return ResizeHandle.Create(position, CreateStripeBounds(handleStripe, context));
            }

            // collects the children of the node that touch the dragged border of the stripe
            private static void CollectNodesInStripe(IStripe stripe, ICollection<INode> nodes,
                IInputModeContext context, HandlePositions position, INode node)
            {
                // Without a grouped graph there are no descendants, and the stripe gets no content
                // constraint.
                var grouping = GroupNodeExtensions.GetGroupedGraph(context);
                if (grouping == null)
                {
                    return;
                }
                RectD stripeBounds = StripeExtensions.GetBoundsRelativeTo(stripe, node, context);
                RectD bounds = stripeBounds.Inflate(BoundsTolerance);
                // Tests only the edge of each descendant that faces the handle. Example for North:
                // stripe band Y 100 to 200 (inflated by the tolerance) includes a child whose top
                // lies at 150, whatever its height.
                foreach (INode child in HierarchyExtensions.GetDescendants(grouping.Hierarchy, node))
                {
                    bool inside = false;
                    switch (position)
                    {
                        case HandlePositions.North:
                            inside = bounds.Y <= child.Layout.Y
                                     && RectangleExtensions.GetBottom(bounds) >= child.Layout.Y;
                            break;
                        case HandlePositions.West:
                            inside = bounds.X <= child.Layout.X
                                     && RectangleExtensions.GetRight(bounds) >= child.Layout.X;
                            break;
                        case HandlePositions.East:
                            inside = bounds.X <= RectangleExtensions.GetRight(child.Layout)
                                     && RectangleExtensions.GetRight(bounds) >= RectangleExtensions.GetRight(child.Layout);
                            break;
                        case HandlePositions.South:
                            inside = bounds.Y <= RectangleExtensions.GetBottom(child.Layout)
                                     && RectangleExtensions.GetBottom(bounds) >= RectangleExtensions.GetBottom(child.Layout);
                            break;
                    }
                    if (inside)
                    {
                        nodes.Add(child);
                    }
                }
            }

            /// <summary>
            /// Returns how much of the row's height could be removed without cutting into its
            /// content, its kept insets or its effective minimum size. Example: bounds Y 100 to
            /// 200, minimum 30, far border, content 120 to 160, insets 10 and 10. The content grows
            /// to 110 to 170, its union with 100 to 130 is 100 to 170, and the result is 200 - 170
            /// = 30.
            /// </summary>
            private double GetShrinkableSize(TableRow row, IInputModeContext context, Rectangle contentBounds, bool isNeighbor)
            {
                RectD boundsOfStripe = StripeExtensions.GetBoundsRelativeTo(row, node, context);
                double height = boundsOfStripe.Height - StripeExtensions.GetEffectiveMinimumSize(row);
                // The row keeps its minimum height at the edge that does not move: the top for a
                // far border, and for a neighbor the side away from the shared border.
                Rectangle minimumBounds = hitPart == (isNeighbor ? StripeHitParts.NearBorder : StripeHitParts.FarBorder)
                    ? new Rectangle(boundsOfStripe.X, boundsOfStripe.Y, boundsOfStripe.Width, boundsOfStripe.Height - height)
                    : new Rectangle(boundsOfStripe.X, boundsOfStripe.Y + height, boundsOfStripe.Width, boundsOfStripe.Height - height);
                double deltaTop = Math.Max(0d, contentBounds.Y - boundsOfStripe.Y);
                double deltaBottom = Math.Max(0d, boundsOfStripe.MaxY - RectangleExtensions.GetBottom(contentBounds));

                InsetsD insetsDelta;
                if (!isNeighbor)
                {
                    // Only the insets that still fit between content and border are kept; for a
                    // neighbor, insetsDelta is zero because its insets were already added by the
                    // caller.
                    insetsDelta = new InsetsD(0d, Math.Min(row.Insets.Top, deltaTop), 0d, Math.Min(deltaBottom, row.Insets.Bottom));
                }
                else
                {
                    insetsDelta = default(InsetsD);
                }

                RectD inflated = RectangleExtensions.ToRectD(contentBounds).InflateByInsets(insetsDelta);
                // The union is written into contentBounds, the caller's rectangle, which
                // InitializeHandles uses afterwards.
                RectangleExtensions.SetToUnion(contentBounds, inflated, minimumBounds);
                double distance;
                // The distance is measured at the edge that moves: the bottom unless this is a
                // near-border stripe or a far-border neighbor, in which case it is the top.
                if (hitPart != (isNeighbor ? StripeHitParts.FarBorder : StripeHitParts.NearBorder))
                {
                    distance = boundsOfStripe.BottomRight.Y - RectangleExtensions.GetBottomRight(contentBounds).Y;
                }
                else
                {
                    distance = boundsOfStripe.Y - contentBounds.Y;
                }
                height = Math.Abs(distance);
                return height;
            }

            /// <summary>
            /// Column version of the row method above, working on X and width instead of Y and
            /// height, with the same choice of fixed and moving edges.
            /// </summary>
            private double GetShrinkableSize(TableColumn column, IInputModeContext context, Rectangle contentBounds, bool isNeighbor)
            {
                RectD boundsOfStripe = StripeExtensions.GetBoundsRelativeTo(column, node, context);
                double width = boundsOfStripe.Width - StripeExtensions.GetEffectiveMinimumSize(column);
                Rectangle minimumBounds = hitPart == (isNeighbor ? StripeHitParts.NearBorder : StripeHitParts.FarBorder)
                    ? new Rectangle(boundsOfStripe.X, boundsOfStripe.Y, boundsOfStripe.Width - width, boundsOfStripe.Height)
                    : new Rectangle(boundsOfStripe.X + width, boundsOfStripe.Y, boundsOfStripe.Width - width, boundsOfStripe.Height);
                double deltaLeft = Math.Max(0d, contentBounds.X - boundsOfStripe.X);
                double deltaRight = Math.Max(0d, boundsOfStripe.MaxX - RectangleExtensions.GetRight(contentBounds));

                InsetsD insetsDelta;
                if (!isNeighbor)
                {
                    insetsDelta = new InsetsD(Math.Min(column.Insets.Left, deltaLeft), 0d, Math.Min(deltaRight, column.Insets.Right), 0d);
                }
                else
                {
                    insetsDelta = default(InsetsD);
                }

                RectD inflated = RectangleExtensions.ToRectD(contentBounds).InflateByInsets(insetsDelta);
                RectangleExtensions.SetToUnion(contentBounds, inflated, minimumBounds);
                double distance;
                if (hitPart != (isNeighbor ? StripeHitParts.FarBorder : StripeHitParts.NearBorder))
                {
                    distance = boundsOfStripe.BottomRight.X - RectangleExtensions.GetBottomRight(contentBounds).X;
                }
                else
                {
                    distance = boundsOfStripe.X - contentBounds.X;
                }
                width = Math.Abs(distance);
                return width;
            }

            private GeometryBase CreateStripeBounds(IStripe boundsStripe, IInputModeContext context)
            {
                // Bounds are relative to the owning node and fixed when the handle is created.
                return new StripeBoundsAdapter(context, boundsStripe, node);
            }

            private static IStripe GetOuterLeaf(IStripe stripe, StripeHitParts hitPart)
            {
                var children = StripeExtensions.GetChildren(stripe);
                // Checks for at least one child without counting; a leaf returns itself.
                if (children.GetEnumerator().MoveNext())
                {
                    if (hitPart == StripeHitParts.NearBorder)
                        return GetOuterLeaf(children.First(), hitPart);
                    return GetOuterLeaf(children.Last(), hitPart);
                }

                return stripe;
            }

            private static IStripe GetNeighbor(IStripe stripe, StripeHitParts hitPart)
            {
                // Neighbors are taken from the root's leaves in order: the previous leaf for a
                // near border and the next leaf for a far border, or null at either end.
                List<IStripe> list = new List<IStripe>(StripeExtensions.GetRootLeaves(stripe));
                if (hitPart == StripeHitParts.NearBorder)
                {
                    int index1 = list.IndexOf(stripe);
                    if (index1 != 0)
                        return list[index1 - 1];
                    return null;
                }

                if (hitPart != StripeHitParts.FarBorder)
                    return null;
                int index2 = list.IndexOf(stripe);
                if (index2 == list.Count - 1)
                    return null;
                return list[index2 + 1];
            }

            private static object LookupMarker(object item, Type type)
            {
                // Lookup callback for the child contexts; it only answers the marker key type.
                if (!(type == typeof (TableResizeHandler.MarkerKey)))
                    return null;
                return TableResizeHandler.MarkerKey.Instance;
            }
        }

        /// <summary>
        /// Mutable geometry over a stripe for ResizeHandle. The properties read and write a
        /// snapshot of the stripe's bounds relative to the node, and only SetBounds writes through
        /// to the stripe.
        /// </summary>
        private class StripeBoundsAdapter : GeometryBase
        {
            private readonly IStripe stripe;
            private RectD bounds;

            public StripeBoundsAdapter(IInputModeContext context, IStripe stripe, INode node)
            {
                this.stripe = stripe;
                // Snapshot taken once; later changes made to the stripe by other code are not
                // reflected here.
                bounds = StripeExtensions.GetBoundsRelativeTo(stripe, node, context);
            }

            public double Width
            {
                get { return bounds.Width; }
                set { bounds.Width = value; }
            }

            public double Height
            {
                get { return bounds.Height; }
                set { bounds.Height = value; }
            }

            public double X
            {
                get { return bounds.X; }
                set { bounds.X = value; }
            }

            public double Y
            {
                get { return bounds.Y; }
                set { bounds.Y = value; }
            }

            public void SetBounds(double x, double y, double w, double h)
            {
                // With a null stripe nothing changes, not even the snapshot; without an
                // IRectangleSetter only the snapshot is updated.
                if (stripe != null)
                {
                    var setter = LookupExtensions.Get<IRectangleSetter>(stripe);
                    if (setter != null)
                    {
                        setter.SetBounds(x, y, w, h);
                    }
                    bounds.X = x;
                    bounds.Y = y;
                    bounds.Width = w;
                    bounds.Height = h;
                }
            }
        }

        /// <summary>
        /// Include lets nodes at the dragged border limit the stripe's size and moves the content
        /// of the following stripes; Ignore skips both collections.
        /// </summary>
        internal enum ContentPolicy
        {
            Include = 0,
            Ignore = 1,
        }
    }
}
