using System;
using System.ComponentModel;
using System.Windows.Input;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// This InputMode implements a general mechanism for moving some objects.
  /// The default input gestures are: Mouse drag and touch drag after a long press.
  /// </summary>
  public class MoveInputMode : StateMachineInputMode {

    private State defaultState;
    private State draggingState;

    // the PointD location at the start of the drag
    private PointD initialLocation;
    // the movable
    [CanBeNull]
    private IMovable movable;
    // the position Handler
    [CanBeNull]
    private IPositionHandle positionHandler;
    // the last processed location
    private PointD lastProcessedLocation;
    // the context of the current drag
    [CanBeNull]
    private IInputModeContext currentPositionContext;
    // the snap context that is active during the current drag
    [CanBeNull]
    private SnapContext activeSnapContext;

    /// <summary>
    /// This is true while the modifier is held. It is reset on every press, so each drag starts
    /// with snapping on.
    /// </summary>
    private bool snappingDisabled;
    private InputContextEventArgs cachedEventArgs;
    // the position handler that is used during the current drag
    private IPositionHandle currentPositionHandler;
    private SnapContext snapContext;
    private Cursor moveCursor = Cursors.SizeAll;
    private IHitTestable hitTester = HitTests.Never;

    public MoveInputMode() {
      PressedRecognizer = MouseRecognizers.MouseLeftPressed;
      DraggedRecognizer = MouseRecognizers.MouseDragged;
      // The drag is cancelled by Escape or when the mouse loses capture during the drag.
      CancelRecognizer = EventRecognizerExtensions.Or(InputGestures.EscapePressed, MouseRecognizers.MouseLostCaptureDuringDrag);
      ReleasedRecognizer = MouseRecognizers.MouseLeftReleased;
      HoverRecognizer = RecognizerFactory.Create(new EventFilterPredicate(IsHovering));

      PressedRecognizerTouch = TouchRecognizers.TouchLongPressedPrimary;
      DraggedRecognizerTouch = TouchRecognizers.TouchMovedPrimary;
      ReleasedRecognizerTouch = TouchRecognizers.TouchUpPrimary;
      // Holding Ctrl turns snapping off during a drag, and releasing Ctrl turns it back on.
      EnableSnappingRecognizer = InputGestures.CtrlUp;
      DisableSnappingRecognizer = InputGestures.CtrlDown;
    }

    /// <summary>
    /// Gets or sets the recognizer that disables snapping during a drag.
    /// </summary>
    [NotNull]
    public IEventFilter DisableSnappingRecognizer { get; set; }

    private bool IsDisableSnappingEvent(object sender, EventArgs args) {
      return DisableSnappingRecognizer.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the recognizer that enables snapping during a drag.
    /// </summary>
    [NotNull]
    public IEventFilter EnableSnappingRecognizer { get; set; }

    private bool IsEnableSnappingEvent(object sender, EventArgs args) {
      return EnableSnappingRecognizer.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the recognizer that arms a drag with the mouse.
    /// </summary>
    [NotNull]
    public IEventFilter PressedRecognizer { get; set; }

    private bool IsPressedEvent(object sender, EventArgs args) {
      return PressedRecognizer.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the recognizer that detects hovering over a movable item.
    /// </summary>
    [NotNull]
    public IEventFilter HoverRecognizer { get; set; }

    private bool IsHoverEvent(object sender, EventArgs args) {
      return HoverRecognizer.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the recognizer that detects mouse dragging.
    /// </summary>
    [NotNull]
    public IEventFilter DraggedRecognizer { get; set; }

    private bool IsDraggedEvent(object sender, EventArgs args) {
      return DraggedRecognizer.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the recognizer that cancels the drag.
    /// </summary>
    [NotNull]
    public IEventFilter CancelRecognizer { get; set; }

    private bool IsCancelEvent(object sender, EventArgs args) {
      return CancelRecognizer.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the recognizer that finishes a mouse drag.
    /// </summary>
    [NotNull]
    public IEventFilter ReleasedRecognizer { get; set; }

    private bool IsReleasedEvent(object sender, EventArgs args) {
      return ReleasedRecognizer.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the recognizer that arms a drag with touch.
    /// </summary>
    [NotNull]
    public IEventFilter PressedRecognizerTouch { get; set; }

    /// <summary>
    /// Gets or sets the recognizer that detects touch dragging.
    /// </summary>
    [NotNull]
    public IEventFilter DraggedRecognizerTouch { get; set; }

    private bool IsDraggedTouchEvent(object sender, EventArgs args) {
      return DraggedRecognizerTouch.Filter(sender, args);
    }

    /// <summary>
    /// Gets or sets the recognizer that finishes a touch drag.
    /// </summary>
    [NotNull]
    public IEventFilter ReleasedRecognizerTouch { get; set; }

    private bool IsReleasedTouchEvent(object sender, EventArgs args) {
      return ReleasedRecognizerTouch.Filter(sender, args);
    }

    protected override void ConfigureMachine(StateMachine machine, State startState, State canceledState, State stoppedState, State finishedState) {
      base.ConfigureMachine(machine, startState, canceledState, stoppedState, finishedState);
      defaultState = Machine.CreateState();
      draggingState = Machine.CreateState();
      State snappingDisabledState = Machine.CreateState();
      State pressedState = Machine.CreateState();

      // The mouse path only arms on hover. The move cursor is shown from the moment the pointer is
      // over a movable item.
      Machine.AddTransition(Machine.StartState, defaultState, new EventFilterPredicate(IsHoverEvent), new TransitionHandler(Arm));
      Machine.AddTransition(defaultState, pressedState, new EventFilterPredicate(IsPressedEvent), EventRecognizerExtensions.And(CreateInputFeedbackTransition(InputEventArgs.FeedbackType.ActionStarted, null), new TransitionHandler(OnPointerPressed)));
      Machine.AddTransition(defaultState, defaultState, new EventFilterPredicate(IsHoverEvent));
      Machine.AddTransition(defaultState, pressedState, new EventFilterPredicate(IsTouchPressed), EventRecognizerExtensions.And(CreateInputFeedbackTransition(InputEventArgs.FeedbackType.ActionStarted, null), new TransitionHandler(OnPointerPressed)));
      // This is registered after the other transitions of the default state and accepts any event.
      // Leaving the state resets the cursor.
      Machine.AddTransition(defaultState, Machine.StartState, RecognizerFactory.Always, new TransitionHandler(ResetCursor));

      Machine.AddTransition(pressedState, draggingState, new EventFilterPredicate(IsDraggedEvent), new TransitionHandler(StartDrag));
      // Releasing without a drag goes back to the armed state, so a plain click moves nothing.
      Machine.AddTransition(pressedState, defaultState, new EventFilterPredicate(IsReleasedEvent));

      Machine.AddTransition(draggingState, snappingDisabledState, new EventFilterPredicate(IsDisableSnappingEvent), new TransitionHandler(HandleDisableSnapping));
      Machine.AddTransition(draggingState, draggingState, new EventFilterPredicate(IsDraggedEvent), new TransitionHandler(UpdateDrag));
      Machine.AddTransition(draggingState, Machine.StartState, new EventFilterPredicate(IsCancelEvent), new TransitionHandler(CancelDrag));
      Machine.AddTransition(draggingState, Machine.StartState, CancelEventRecognizer, new TransitionHandler(CancelDrag));
      // A mouse release stays armed because the pointer is still over the item.
      Machine.AddTransition(draggingState, defaultState, new EventFilterPredicate(IsReleasedEvent), new TransitionHandler(FinishDrag));

      Machine.AddTransition(snappingDisabledState, draggingState, new EventFilterPredicate(IsEnableSnappingEvent), new TransitionHandler(HandleEnableSnapping));
      Machine.AddTransition(snappingDisabledState, snappingDisabledState, new EventFilterPredicate(IsDraggedEvent), new TransitionHandler(UpdateDrag));
      Machine.AddTransition(snappingDisabledState, Machine.StartState, new EventFilterPredicate(IsCancelEvent), new TransitionHandler(CancelDrag));
      Machine.AddTransition(snappingDisabledState, Machine.StartState, CancelEventRecognizer, new TransitionHandler(CancelDrag));
      Machine.AddTransition(snappingDisabledState, defaultState, new EventFilterPredicate(IsReleasedEvent), new TransitionHandler(FinishDrag));

      // Touch has no hover, so a long press on a hit item arms the mode and records the press in a
      // single step.
      Machine.AddTransition(Machine.StartState, pressedState, new EventFilterPredicate(IsTouchPressed), EventRecognizerExtensions.And(CreateInputFeedbackTransition(InputEventArgs.FeedbackType.ActionStarted, null), new TransitionHandler(ArmAndPress)));
      Machine.AddTransition(pressedState, draggingState, new EventFilterPredicate(IsDraggedTouchEvent), new TransitionHandler(StartDrag));
      Machine.AddTransition(pressedState, Machine.StartState, new EventFilterPredicate(IsReleasedTouchEvent));
      Machine.AddTransition(draggingState, draggingState, new EventFilterPredicate(IsDraggedTouchEvent), new TransitionHandler(UpdateDrag));
      // A touch release returns to the start state, because there is no hover that could keep the
      // mode armed.
      Machine.AddTransition(draggingState, Machine.StartState, new EventFilterPredicate(IsReleasedTouchEvent), new TransitionHandler(FinishDrag));
      Machine.AddTransition(snappingDisabledState, snappingDisabledState, new EventFilterPredicate(IsDraggedTouchEvent), new TransitionHandler(UpdateDrag));
      Machine.AddTransition(snappingDisabledState, Machine.StartState, new EventFilterPredicate(IsReleasedTouchEvent), new TransitionHandler(FinishDrag));
    }

    private void ArmAndPress(Transition t) {
      Arm(t);
      OnPointerPressed(t);
    }

    private void HandleEnableSnapping(Transition t) {
      // The current drag step is run again so the item jumps to its snapped location without
      // waiting for the pointer to move.
      snappingDisabled = false;
      if (activeSnapContext != null && activeSnapContext.Enabled) {
        UpdateDrag(t);
      }
    }

    private void HandleDisableSnapping(Transition t) {
      // The drag step is run again with snapping off, so the item goes straight back to the raw
      // pointer location.
      snappingDisabled = true;
      if (activeSnapContext != null && activeSnapContext.Enabled) {
        UpdateDrag(t);
      }
    }

    /// <summary>
    /// Abort the ongoing drag operation, e.g. by pressing <tt>Esc</tt>.
    /// </summary>
    /// <remarks>
    /// Cancels the drag started by <see cref="StartDrag"/> and restores
    /// the item's original location.
    /// </remarks>
    /// <seealso cref="StartDrag"/>
    /// <seealso cref="UpdateDrag"/>
    /// <seealso cref="FinishDrag"/>
    protected virtual void CancelDrag([CanBeNull]Transition t) {
      OnDragCanceling(InputModeEventArgs);
      ReleaseOwnership();
      ResetCursor(t);
      if (movable != null){
        // UpdateDrag moves the item by small steps, so moving it back by the total offset returns
        // it to its start. For example, a start of (10,10) and a last location of (40,25) give a
        // move of (-30,-15).
        movable.Move(initialLocation - lastProcessedLocation);
      }

      // The handler field is cleared before its CancelDrag is called, so IsDragging is already
      // false during that call.
      var dh = currentPositionHandler;
      currentPositionHandler = null;
      if (dh != null) {
        dh.CancelDrag(currentPositionContext, initialLocation);
      }

      if (activeSnapContext != null){
        activeSnapContext.CancelDrag();
        activeSnapContext = null;
      }

      Invalidate();
      OnDragCanceled(InputModeEventArgs);
      OnCanceled(InputModeEventArgs);
    }

    /// <summary>
    /// Implementation for default behavior when receiving a press event.
    /// </summary>
    private void OnPointerPressed([CanBeNull]Transition t) {
      snappingDisabled = false;
      // Both locations start at the press point, so the first step moves the item by how far the
      // pointer has gone since the press.
      initialLocation = lastProcessedLocation = LastEventLocation;
    }

    /// <summary>
    /// Gets or sets the hit test that determines whether this mode can start moving at a location.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [NotNull]
    public IHitTestable HitTester
    {
      get { return hitTester; }
      set { hitTester = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="IMovable"/> to move.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [CanBeNull]
    public IMovable Movable
    {
      get { return movable; }
      set { movable = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="IPositionHandle"/> that is used during the drag.
    /// </summary>
    /// <remarks>
    /// If none is set, a local handler is used.
    /// </remarks>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [CanBeNull]
    public IPositionHandle PositionHandler
    {
      get { return positionHandler; }
      set { positionHandler = value; }
    }

    protected virtual bool IsHovering(object sender, [CanBeNull]EventArgs args) {
      if (args is MouseInputEventArgs) {
        // Only mouse events are checked, and only once a mouse location and a canvas exist.
        // Everything else counts as not hovering.
        if (LastMouse2DEventArgs != null && Canvas != null) {
          return IsLocationHit(LastMouse2DEventArgs.Location);
        }
      }
      return false;
    }

    /// <summary>
    /// Checks if the point is hit by the <see cref="HitTester"/>. Returns false if no hit tester is set.
    /// </summary>
    /// <param name="location">A <see cref="PointD"/> to check.</param>
    protected virtual bool IsLocationHit(PointD location) {
      // The default hit tester never reports a hit, so no drag starts until a hit tester is set.
      return hitTester != null && hitTester.IsHit(location, GetCanvasContext());
    }

    protected virtual bool IsTouchPressed(object sender, [CanBeNull]EventArgs args) {
      if (PressedRecognizerTouch.Filter(sender, args)) {
        // The touch press must both match the recognizer and hit the item at the last touch
        // location.
        if (LastTouch2DEventArgs != null && Canvas != null) {
          return IsLocationHit(LastTouch2DEventArgs.Location);
        }
      }
      return false;
    }

    /// <summary>
    /// Gets or sets the cursor that is displayed while this mode is armed or dragging.
    /// </summary>
    public Cursor MoveCursor
    {
      get { return moveCursor; }
      set
      {
        moveCursor = value;
        // The cursor is replaced only while one is already shown, so changing it never arms the
        // mode.
        if (PreferredCursor != null) {
          PreferredCursor = moveCursor;
        }
      }
    }

    /// <summary>
    /// Arms this input mode by setting <see cref="PreferredCursor"/> to <see cref="MoveCursor"/>.
    /// </summary>
    protected virtual void Arm(Transition t) {
      PreferredCursor = moveCursor;
    }

    /// <summary>
    /// Sets the <see cref="PreferredCursor"/> of this input mode to <code>null</code>.
    /// </summary>
    protected virtual void ResetCursor(Transition t) {
      PreferredCursor = null;
    }

    /// <summary>
    /// Gets or sets the snap context that is used for snapping moved items.
    /// </summary>
    [CanBeNull]
    public SnapContext SnapContext
    {
      get { return snapContext; }
      set { snapContext = value; }
    }

    /// <summary>
    /// Starts the drag at the location of the initial press.
    /// </summary>
    /// <param name="t"></param>
    protected virtual void StartDrag(Transition t) {
      // Ownership is requested before any drag state is set up, so other modes cannot act on the
      // events of this drag.
      RequestOwnership();
      activeSnapContext = SnapContext.FindHandler(SnapContext, InputModeContext);
      // The cached event arguments are cleared here so the ones built next use this drag's
      // context, which is created on the next line.
      cachedEventArgs = null;

      currentPositionContext = CreateInputModeContext();
      OnDragStarting(InputModeEventArgs);
      // The snap context is set up with the press location, not the current one, because snapping
      // is measured from where the drag began.
      activeSnapContext.InitializeDrag(currentPositionContext, initialLocation);
      var handler = positionHandler;
      if (handler == null) {
        // use a dummy
        handler = new LocalPositionHandler();
      }
      currentPositionHandler = handler;
      if (currentPositionHandler != null) {
        currentPositionHandler.InitializeDrag(currentPositionContext);
      }
      OnDragStarted(InputModeEventArgs);
      // Snap setup is completed only after DragStarted, so listeners of that event can still
      // change it.
      activeSnapContext.FinishInitialization();
      // This applies the movement already made between the press and the first drag event.
      UpdateDrag(t);
    }

    /// <summary>
    /// This is true from StartDrag until the handler is cleared on finish or cancel.
    /// </summary>
    public bool IsDragging { get { return currentPositionHandler != null; } }

    /// <summary>
    /// Creates the context that is used during the drag.
    /// </summary>
    /// <remarks>
    /// If a snap context is active, the context is chained with it.
    /// </remarks>
    [NotNull]
    protected virtual IInputModeContext CreateInputModeContext() {
      // When snapping is active, the snap context wraps the base context, so code using the drag
      // context can reach the snap context.
      IInputModeContext context = InputModeContext2.Create(this);
      if (activeSnapContext != null) {
        return activeSnapContext.Chain(context);
      }
      return context;
    }

    /// <summary>
    /// Returns the location where the current or last drag started.
    /// </summary>
    public PointD InitialLocation
    {
      get { return initialLocation; }
    }

    /// <summary>
    /// Moves the item to the current location, snapping it unless snapping is disabled.
    /// </summary>
    /// <param name="t"/>
    /// <see cref="StartDrag"/>
    /// <see cref="FinishDrag"/>
    /// <see cref="CancelDrag"/>
    protected virtual void UpdateDrag(Transition t) {
      OnDragging(InputModeEventArgs);
      SnapState snapState = new SnapState(LastEventLocation);

      if (activeSnapContext != null) {
        if (!snappingDisabled) {
          // The snapped location takes the place of the raw pointer location for the item, the
          // handler and the stored last location.
          snapState = activeSnapContext.HandleMove(snapState.Location);
        } else {
          // With snapping off, old snap results are cleared so they do not stay visible while the
          // raw pointer location is used.
          activeSnapContext.ClearSnapResults();
        }
      }
      if (movable != null) {
        // The item is moved only by the change since the last processed location, not by the
        // distance from the start. For example, going from (40,25) to (42,30) moves it by (2,5).
        movable.Move(snapState.Location - lastProcessedLocation);
      }
      if (currentPositionHandler != null) {
        currentPositionHandler.HandleMove(currentPositionContext, initialLocation, snapState.Location);
      }
      // This is updated only after the item and the handler have moved, so the next step and a
      // cancel both measure from the location that was actually applied.
      lastProcessedLocation = snapState.Location;
      if (activeSnapContext != null) {
        // The raw pointer location and the snap result are both passed on, so the snap context
        // sees where the pointer really is as well as where the item went.
        activeSnapContext.Dragged(LastEventLocation, snapState);
      }

      Invalidate();
      OnDragged(InputModeEventArgs);
    }

    /// <summary>
    /// Completes the current drag operation normally.
    /// </summary>
    /// <param name="t"/>
    /// <see cref="StartDrag"/>
    /// <see cref="UpdateDrag"/>
    /// <see cref="CancelDrag"/>
    protected virtual void FinishDrag(Transition t) {
      OnDragFinishing(InputModeEventArgs);
      PointD newLocation = LastEventLocation;
      if (activeSnapContext != null) {
        // The final location is the result the snap context gives on finishing. The snap context
        // is dropped here because it belongs to this one drag.
        newLocation = activeSnapContext.DragFinished(newLocation).Location;
        activeSnapContext = null;
      }
      if (movable != null) {
        movable.Move(newLocation - lastProcessedLocation);
      }
      var handler = currentPositionHandler;
      if (handler != null) {
        // The handler gets one last move to the final location before DragFinished, so its
        // position matches the finished drag.
        handler.HandleMove(currentPositionContext, initialLocation, newLocation);
        handler.DragFinished(currentPositionContext, initialLocation, newLocation);
        currentPositionHandler = null;
      }
      lastProcessedLocation = newLocation;
      // After a mouse release the pointer is still over the item, so the move cursor stays shown.
      Arm(t);
      OnDragFinished(InputModeEventArgs);

      // Ownership is released only after DragFinished has been raised, so listeners still run
      // while this mode holds the input.
      ReleaseOwnership();
      Invalidate();
    }


    private InputContextEventArgs InputModeEventArgs {
      get {
        // One argument object is shared by all events of a drag. StartDrag clears it, so the next
        // use builds it around the context of the new drag.
        return cachedEventArgs ?? (cachedEventArgs = new InputContextEventArgs(currentPositionContext ?? InputModeContext2.Create(this)));
      }
    }

    /// <summary>
    /// Event that occurs when dragging is about to end but is not yet complete.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragFinishing;

    /// <summary>
    /// Event that occurs when dragging has finished normally.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragFinished;

    /// <summary>
    /// Event that occurs when dragging initiates.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragStarting;

    /// <summary>
    /// Event that occurs when dragging has begun.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragStarted;

    /// <summary>
    /// Event that occurs before every move during a drag.
    /// </summary>
    public event EventHandler<InputContextEventArgs> Dragging;

    /// <summary>
    /// Event that occurs after every move during a drag.
    /// </summary>
    public event EventHandler<InputContextEventArgs> Dragged;

    /// <summary>
    /// Event that occurs when dragging has been canceled.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragCanceled;

    /// <summary>
    /// Event that occurs when dragging is about to be canceled but has not yet been reverted.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragCanceling;
     
    /// <summary>
    /// Raises the <see cref="DragStarting"/> event.
    /// </summary>
    /// <remarks>
    /// Raises the event on which drag is about to start.
    /// </remarks>
    protected virtual void OnDragStarting([NotNull] InputContextEventArgs inputModeEventArgs) {
      var dragStarting = DragStarting;
      if (dragStarting != null) {
        dragStarting(this, inputModeEventArgs);
      }
    }

    /// <summary>
    /// Raises the <see cref="DragStarted"/> event.
    /// </summary>
    /// <remarks>
    /// Raises the event on the subsequent phases of a move interactions, this is the variant for the start.
    /// </remarks>
    protected virtual void OnDragStarted([NotNull] InputContextEventArgs inputModeEventArgs) {
      var dragStarted = DragStarted;
      if (dragStarted != null) {
        dragStarted(this, inputModeEventArgs);
      }
    }

    /// <summary>
    /// Raises the <see cref="Dragging"/> event.
    /// </summary>
    /// <remarks>
    /// Raises the event on the subsequent phases of a move interactions, this is the variant before the move.
    /// </remarks>
    protected virtual void OnDragging([NotNull] InputContextEventArgs inputModeEventArgs) {
      var dragging = Dragging;
      if (dragging != null) {
        dragging(this, inputModeEventArgs);
      }
    }

    /// <summary>
    /// Raises the <see cref="Dragged"/> event.
    /// </summary>
    /// <remarks>
    /// Raises the event on the subsequent phases of a move interactions, this is the variant after the move.
    /// </remarks>
    protected virtual void OnDragged([NotNull] InputContextEventArgs inputModeEventArgs) {
      var dragged = Dragged;
      if (dragged != null) {
        dragged(this, inputModeEventArgs);
      }
    }

    /// <summary>
    /// Raises the <see cref="DragFinished"/> event.
    /// </summary>
    /// <remarks>
    /// Raises the event on the subsequent phases of a move interactions, this is the variant for the last step.
    /// </remarks>
    protected virtual void OnDragFinished([NotNull] InputContextEventArgs inputModeEventArgs) {
      var dragFinished = DragFinished;
      if (dragFinished != null) {
        dragFinished(this, inputModeEventArgs);
      }
    }

    /// <summary>
    /// Raises the <see cref="DragFinishing"/> event.
    /// </summary>
    /// <remarks>
    /// Raises the event on the subsequent phases of a move interactions, this is the variant for the last-but-one step.
    /// </remarks>
    protected virtual void OnDragFinishing(InputContextEventArgs inputModeEventArgs) {
      var dragFinishing = DragFinishing;
      if (dragFinishing != null) {
        dragFinishing(this, inputModeEventArgs);
      }
    }

    /// <summary>
    /// Raises the <see cref="DragCanceled"/> event.
    /// </summary>
    /// <remarks>
    /// Raises the event on the subsequent phases of a move interactions, this is the variant for the cancellation.
    /// </remarks>
    protected virtual void OnDragCanceled([NotNull] InputContextEventArgs inputModeEventArgs) {
      var dragCanceled = DragCanceled;
      if (dragCanceled != null) {
        dragCanceled(this, inputModeEventArgs);
      }
    }

    /// <summary>
    /// Raises the <see cref="DragCanceling"/> event.
    /// </summary>
    /// <remarks>
    /// Raises the event on the subsequent phases of a move interactions, this is the variant for the cancellation.
    /// </remarks>
    protected virtual void OnDragCanceling(InputContextEventArgs inputModeEventArgs) {
      var dragCanceling = DragCanceling;
      if (dragCanceling != null) {
        dragCanceling(this, inputModeEventArgs);
      }
    }

    /// <summary>
    /// Starts moving at the given location.
    /// </summary>
    /// <remarks>
    /// Call this if you want to initiate a drag from code.
    /// </remarks>
    public virtual void StartMoveAt(PointD startLocation) {
      // A mode that is not installed or is disabled must not take over input, so this fails before
      // any state is changed.
      if (!Installed || !Enabled) {
        throw new InvalidOperationException("Cannot start move in uninstalled or disabled mode!");
      }
      RaiseReset();
      // Reset runs first, so the mode is back at its start state before it checks whether it may
      // stop and take over.
      if (!CanStop()) {
        throw new InvalidOperationException("Cannot request mutex to start move!");
      }

      // A long-press touch event is synthesized so that the last-event properties hold the start
      // location, as they would after a real touch press.
      lastEventArgs = new Touch2DEventArgs(PointerEventKind.LongPress, startLocation, new TouchContact(0, null));
      LastEventLocation = startLocation;
      LastPrimaryLocation = startLocation;
      // This sets the move cursor and makes the initial and last processed locations equal to the
      // start location, so the first update measures its move from there.
      ArmAndPress(null);
      RequestOwnership();
      StartDrag(null);
      // The state is set directly because no transition is taken here; later drag, release and
      // cancel events are then handled by the dragging transitions.
      Machine.CurrentState = draggingState;
    }

    /// <summary>
    /// A handler that only records the latest location. It leaves no other effect on the diagram.
    /// </summary>
    private sealed class LocalPositionHandler : IPositionHandle {
      private readonly zaldaNia.Canvas.Geometry.Point location = new zaldaNia.Canvas.Geometry.Point();

      public zaldaNia.Canvas.Geometry.IPoint Location {
        get { return location; }
      }

      public void InitializeDrag(IInputModeContext inputModeContext) {
      }

      public bool HandleMove(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {
        location.Set(newLocation);
        // Returning false reports that this handler did nothing apart from storing the location.
        return false;
      }

      public void CancelDrag(IInputModeContext inputModeContext, PointD originalLocation) {
        // On cancel the recorded location goes back to the start of the drag.
        location.Set(originalLocation);
      }

      public void DragFinished(IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation) {
        location.Set(newLocation);
      }

      public void SetPosition(PointD newLocation) {
        location.Set(newLocation);
      }
    }
  }
}
