/*
 * Pans and pinch-zooms a canvas viewport from mouse drags and from one- or two-finger touch, and
 * can keep the view gliding with decaying inertia after release. A state machine, built once on
 * the first Install, sends each mouse or touch event through recognizers to transition handlers.
 * Its states cover a valid begin, mouse press and drag, one finger down or dragging, two-finger
 * pinching, and running inertia. The handlers share reference and current finger positions,
 * movement histories used for smoothing and velocity, and axis-lock flags. Viewport changes go
 * through MoveViewport or UpdatePinchZoom, and canvas AutoDrag is switched off while a gesture
 * runs and restored when it ends.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using zaldaNia.Annotations;
using zaldaNia.Geometry;
namespace zaldaNia.Controls.Input;
/// <summary>
/// Input mode that moves the viewport. Property values are read on each event, except
/// AbortDragRecognizer, which is taken once when the state machine is built.
/// </summary>
[System.Reflection.Obfuscation(ApplyToMembers = false, Exclude = true, StripAfterObfuscation = false)]
public class MoveViewportInputMode : IInputMode
{
	/// <summary>
	/// Owns the state machine, the enabled and exclusive flags, the concurrency controller and the
	/// mutex, and receives the raw mouse and touch events.
	/// </summary>
	private readonly StateMachineInputModeHelper helper;
	private IInputModeContext inputModeContext;
	/// <summary>
	/// Created on first use and reused for every event this mode raises.
	/// </summary>
	private InputModeEventArgs eventArgs;
	private int priority;
	/// <summary>
	/// World location of the mouse press. Each drag step moves the viewport by this minus the
	/// current world location, which brings the anchor back under the cursor.
	/// </summary>
	private PointD mouseAnchor;
	/// <summary>
	/// Reentrancy guard set while the viewport is being changed. Mouse and touch events,
	/// MoveViewport, UpdatePinchZoom and RecordLocation all do nothing while it is set.
	/// </summary>
	private bool updatingViewport;
	/// <summary>
	/// True while this mode has forced canvas AutoDrag off. savedAutoDrag then holds the value to
	/// restore.
	/// </summary>
	private bool autoDragDisabled;
	private bool savedAutoDrag;
	/// <summary>
	/// Reference points are the world and view positions each finger grabbed. A pan step moves the
	/// viewport by reference minus current world position, so the grabbed world point ends up under
	/// the finger again.
	/// </summary>
	private PointD primaryReferenceWorld;
	private PointD secondaryReferenceWorld;
	private PointD secondaryReferenceView;
	private PointD primaryReferenceView;
	private PointD primaryView;
	private PointD secondaryView;
	private PointD primaryWorld;
	private PointD secondaryWorld;
	private bool stateMachineInitialized;
	/// <summary>
	/// Set when a second finger lands. It keeps the first pan/zoom mode switch from rebasing the
	/// pinch references.
	/// </summary>
	private bool pinchJustStarted;
	/// <summary>
	/// Inertia velocity in world units per second, recomputed each animation step.
	/// </summary>
	private PointD velocity;
	private DateTime lastInertiaTime;
	private Animator inertiaAnimator;
	/// <summary>
	/// Set by MoveViewport when a requested shift is at most 0.1 view pixels on both axes; the
	/// inertia state leaves on it.
	/// </summary>
	private bool movementNegligible;
	private State validBeginState;
	private Cursor validBeginCursor;
	private Cursor dragCursor;
	private EventRecognizer primaryDownRecognizer;
	private EventRecognizer primaryMoveRecognizer;
	private EventRecognizer primaryUpRecognizer;
	private EventRecognizer secondaryDownRecognizer;
	private EventRecognizer secondaryMoveRecognizer;
	private EventRecognizer secondaryUpRecognizer;
	private TimeSpan inertiaDuration;
	private InertiaPolicies inertia;
	private bool allowPinchZoom;
	private bool allowSingleFingerPanning;
	private AxisConstraints axisConstraint;
	private int axisConstraintTolerance;
	private int pinchZoomThreshold;
	private int pinchZoomReleaseThreshold;
	private EventRecognizer validBeginRecognizer;
	private EventRecognizer pressedRecognizer;
	private EventRecognizer draggedRecognizer;
	private EventRecognizer releasedRecognizer;
	/// <summary>
	/// At most one lock is set by UpdateAxisLocks, since their angle ranges do not overlap.
	/// axisDecided stops a new decision until the gesture ends.
	/// </summary>
	private bool horizontalLock;
	private bool verticalLock;
	private bool axisDecided;
	/// <summary>
	/// 5 ms timers that pair moves of the two fingers: a move waits briefly so that a move of the
	/// other finger can be handled with it.
	/// </summary>
	private DispatcherTimer primaryMoveTimer;
	private DispatcherTimer secondaryMoveTimer;
	/// <summary>
	/// Time the last finger left during a pinch. Single-finger drag steps in the next 50 ms are
	/// ignored.
	/// </summary>
	private DateTime lastFingerUpTime;
	private bool exclusive = true;
	private double pinchStartZoom = 1.0;
	private EventRecognizer abortDragRecognizer = EventRecognizers.Never;
	/// <summary>
	/// True while a two-finger gesture pans, false while it pinch-zooms. UpdatePinchMode flips it.
	/// </summary>
	private bool twoFingerPanMode = true;
	/// <summary>
	/// View positions of the first finger, or of the mouse, feeding smoothing and inertia velocity.
	/// </summary>
	private readonly MovementHistory primaryHistory = new MovementHistory(40);
	private readonly MovementHistory secondaryHistory = new MovementHistory(40);
	/// <summary>
	/// Holds the view vector from the first to the second finger. Its rate of change tells panning
	/// from zooming.
	/// </summary>
	private readonly MovementHistory distanceHistory = new MovementHistory(120);
	public event EventHandler<InputModeEventArgs> Dragging;
	public event EventHandler<InputModeEventArgs> Dragged;
	public event EventHandler<InputModeEventArgs> DragFinishing;
	public event EventHandler<InputModeEventArgs> DragFinished;
	public event EventHandler<InputModeEventArgs> DragStarting;
	public event EventHandler<InputModeEventArgs> DragStarted;
	public event EventHandler<InputModeEventArgs> DragCanceled;
	public event EventHandler<InputModeEventArgs> DragCanceling;
	public int Priority
	{
		get
		{
			return priority;
		}
		set
		{
			// The controller is asked to re-sort only on a real change and only once installed.
			if (priority != value)
			{
				priority = value;
				if (Controller != null)
				{
					Controller.UpdatePriorities();
				}
			}
		}
	}
	public bool Exclusive
	{
		get
		{
			return exclusive;
		}
		set
		{
			if (exclusive != value)
			{
				exclusive = value;
				helper.SetExclusive(exclusive);
			}
		}
	}
	/// <summary>
	/// OnStopped runs only when the helper agrees to stop; otherwise the gesture continues and
	/// false is returned.
	/// </summary>
	public virtual bool TryStop()
	{
		bool stopped = helper.TryStop();
		if (stopped)
		{
			OnStopped();
		}
		return stopped;
	}
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
	[Browsable(false)]
	public virtual bool Enabled
	{
		get
		{
			return helper.IsEnabled();
		}
		set
		{
			helper.SetEnabled(value);
		}
	}
	public IInputModeContext InputModeContext => inputModeContext;
	[CanBeNull]
	internal CanvasControl Canvas => inputModeContext.CanvasControl;
	[CanBeNull]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	protected ConcurrencyController Controller => helper.GetController();
	[NotNull]
	private InputModeEventArgs GetEventArgs()
	{
		return eventArgs ?? (eventArgs = new InputModeEventArgs(InputModeContexts.Create(this)));
	}
	protected virtual void OnConcurrencyControllerActivated()
	{
	}
	/// <summary>
	/// Drops any cursor this mode requested once it is deactivated.
	/// </summary>
	protected virtual void OnConcurrencyControllerDeactivated()
	{
		Controller.PreferredCursor = null;
	}
	protected virtual void OnStopped()
	{
	}
	protected virtual void OnCanceled()
	{
	}
	[NotNull]
	public EventRecognizer PrimaryDownRecognizer
	{
		get
		{
			return primaryDownRecognizer;
		}
		set
		{
			primaryDownRecognizer = value;
		}
	}
	private bool IsPrimaryDown(object sender, EventArgs e)
	{
		return PrimaryDownRecognizer.Invoke(sender, e);
	}
	[NotNull]
	public EventRecognizer PrimaryMoveRecognizer
	{
		get
		{
			return primaryMoveRecognizer;
		}
		set
		{
			primaryMoveRecognizer = value;
		}
	}
	private bool IsPrimaryMove(object sender, EventArgs e)
	{
		return PrimaryMoveRecognizer.Invoke(sender, e);
	}
	/// <summary>
	/// Starts a one-finger pan on the first move after touch down, only when single-finger panning
	/// is allowed.
	/// </summary>
	private bool IsSingleFingerPanStart(object sender, EventArgs e)
	{
		return AllowSingleFingerPanning && IsPrimaryMove(sender, e);
	}
	[NotNull]
	public EventRecognizer PrimaryUpRecognizer
	{
		get
		{
			return primaryUpRecognizer;
		}
		set
		{
			primaryUpRecognizer = value;
		}
	}
	private bool IsPrimaryUp(object sender, EventArgs e)
	{
		return PrimaryUpRecognizer.Invoke(sender, e);
	}
	[NotNull]
	public EventRecognizer SecondaryDownRecognizer
	{
		get
		{
			return secondaryDownRecognizer;
		}
		set
		{
			secondaryDownRecognizer = value;
		}
	}
	private bool IsSecondaryDown(object sender, EventArgs e)
	{
		return SecondaryDownRecognizer.Invoke(sender, e);
	}
	[NotNull]
	public EventRecognizer SecondaryMoveRecognizer
	{
		get
		{
			return secondaryMoveRecognizer;
		}
		set
		{
			secondaryMoveRecognizer = value;
		}
	}
	private bool IsSecondaryMove(object sender, EventArgs e)
	{
		return SecondaryMoveRecognizer.Invoke(sender, e);
	}
	[NotNull]
	public EventRecognizer SecondaryUpRecognizer
	{
		get
		{
			return secondaryUpRecognizer;
		}
		set
		{
			secondaryUpRecognizer = value;
		}
	}
	private bool IsSecondaryUp(object sender, EventArgs e)
	{
		return SecondaryUpRecognizer.Invoke(sender, e);
	}
	public TimeSpan InertiaDuration
	{
		get
		{
			return inertiaDuration;
		}
		set
		{
			inertiaDuration = value;
		}
	}
	/// <summary>
	/// Flags: the Mouse bit enables inertia after mouse drags, the Touch bit after finger drags,
	/// and None also stops recording movement history.
	/// </summary>
	[DefaultValue(InertiaPolicies.Touch)]
	public InertiaPolicies Inertia
	{
		get
		{
			return inertia;
		}
		set
		{
			inertia = value;
		}
	}
	[DefaultValue(true)]
	public bool AllowPinchZoom
	{
		get
		{
			return allowPinchZoom;
		}
		set
		{
			allowPinchZoom = value;
		}
	}
	[DefaultValue(true)]
	public bool AllowSingleFingerPanning
	{
		get
		{
			return allowSingleFingerPanning;
		}
		set
		{
			allowSingleFingerPanning = value;
		}
	}
	[DefaultValue(AxisConstraints.None)]
	public AxisConstraints AxisConstraint
	{
		get
		{
			return axisConstraint;
		}
		set
		{
			axisConstraint = value;
		}
	}
	/// <summary>
	/// View-pixel distance a locked drag may stray across the locked axis before the lock is
	/// dropped.
	/// </summary>
	[DefaultValue(100)]
	public int AxisConstraintTolerance
	{
		get
		{
			return axisConstraintTolerance;
		}
		set
		{
			axisConstraintTolerance = value;
		}
	}
	/// <summary>
	/// Distance-change speed rule: a two-finger pan turns into a zoom when half the speed exceeds
	/// this value. With 50 that means a speed above 100.
	/// </summary>
	[DefaultValue(50)]
	public int PinchZoomThreshold
	{
		get
		{
			return pinchZoomThreshold;
		}
		set
		{
			pinchZoomThreshold = value;
		}
	}
	/// <summary>
	/// A zoom turns back into a pan when a fifth of the distance-change speed drops below this
	/// value. With 5 that means a speed below 25, giving a dead band between 25 and 100.
	/// </summary>
	[DefaultValue(5)]
	public int PinchZoomReleaseThreshold
	{
		get
		{
			return pinchZoomReleaseThreshold;
		}
		set
		{
			pinchZoomReleaseThreshold = value;
		}
	}
	public MoveViewportInputMode()
	{
		StateMachineInputModeHelper newHelper = new StateMachineInputModeHelper();
		// Passes the field's initial true, since the property reads only the field at this point.
		newHelper.SetExclusive(Exclusive);
		helper = newHelper;
		helper.SetMouseEventHandler(OnMouseEvent);
		helper.SetTouchEventHandler(OnTouchEvent);
		DragCursor = Cursors.Hand;
		ValidBeginRecognizer = EventRecognizers.Always;
		// Lost capture also counts as a release, so a mouse drag ends when capture goes away.
		ReleasedRecognizer = EventRecognizerExtensions.Or(MouseEventRecognizers.Released, MouseEventRecognizers.LostCapture);
		DraggedRecognizer = MouseEventRecognizers.Dragged;
		PressedRecognizer = MouseEventRecognizers.Pressed;
		Inertia = InertiaPolicies.Touch;
		InertiaDuration = TimeSpan.FromSeconds(1.5);
		SecondaryUpRecognizer = EventRecognizerExtensions.Or(TouchEventRecognizers.SecondaryUp, TouchEventRecognizers.SecondaryLostCapture);
		SecondaryMoveRecognizer = TouchEventRecognizers.SecondaryMoved;
		SecondaryDownRecognizer = TouchEventRecognizers.SecondaryDown;
		PrimaryUpRecognizer = EventRecognizerExtensions.Or(TouchEventRecognizers.PrimaryUp, TouchEventRecognizers.PrimaryLostCapture);
		PrimaryMoveRecognizer = TouchEventRecognizers.PrimaryMoved;
		PrimaryDownRecognizer = TouchEventRecognizers.PrimaryDown;
		AllowPinchZoom = true;
		AllowSingleFingerPanning = true;
		AxisConstraint = AxisConstraints.None;
		AxisConstraintTolerance = 100;
		PinchZoomThreshold = 50;
		PinchZoomReleaseThreshold = 5;
	}
	[CanBeNull]
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
	public Cursor ValidBeginCursor
	{
		get
		{
			return validBeginCursor;
		}
		// The new cursor is shown right away only while the valid-begin state is active; otherwise
		// it is applied on the next entry into that state.
		set
		{
			validBeginCursor = value;
			if (Controller != null && IsInState(validBeginState))
			{
				Controller.PreferredCursor = validBeginCursor;
			}
		}
	}
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
	[CanBeNull]
	public Cursor DragCursor
	{
		get
		{
			return dragCursor;
		}
		// Shown right away only when a gesture is under way, that is, in any state other than
		// start and valid begin.
		set
		{
			dragCursor = value;
			State currentState = helper.GetStateMachine().GetCurrentState();
			if (Controller != null && currentState != null && currentState != helper.GetStartState() && currentState != validBeginState)
			{
				Controller.PreferredCursor = dragCursor;
			}
		}
	}
	private bool IsInState(State state)
	{
		return state != null && helper.GetStateMachine().GetCurrentState() == state;
	}
	[NotNull]
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
	public EventRecognizer ValidBeginRecognizer
	{
		get
		{
			return validBeginRecognizer;
		}
		set
		{
			validBeginRecognizer = value;
		}
	}
	private bool IsValidBegin(object sender, EventArgs e)
	{
		return ValidBeginRecognizer.Invoke(sender, e);
	}
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
	[NotNull]
	public EventRecognizer PressedRecognizer
	{
		get
		{
			return pressedRecognizer;
		}
		set
		{
			pressedRecognizer = value;
		}
	}
	private bool IsPressed(object sender, EventArgs e)
	{
		return PressedRecognizer.Invoke(sender, e);
	}
	[NotNull]
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
	public EventRecognizer DraggedRecognizer
	{
		get
		{
			return draggedRecognizer;
		}
		set
		{
			draggedRecognizer = value;
		}
	}
	private bool IsDragged(object sender, EventArgs e)
	{
		return DraggedRecognizer.Invoke(sender, e);
	}
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
	[NotNull]
	public EventRecognizer ReleasedRecognizer
	{
		get
		{
			return releasedRecognizer;
		}
		set
		{
			releasedRecognizer = value;
		}
	}
	private bool IsReleased(object sender, EventArgs e)
	{
		return ReleasedRecognizer.Invoke(sender, e);
	}
	/// <summary>
	/// Builds every state and transition. Several source states have two transitions that can both
	/// match one event, such as IsReleasedWithoutInertia and IsReleased; the narrower one is always
	/// registered first.
	/// </summary>
	private void InitializeStateMachine()
	{
		StateMachine machine = helper.GetStateMachine();
		State start = helper.GetStartState();
		validBeginState = machine.CreateState();
		State primaryDown = machine.CreateState();
		State primaryDragging = machine.CreateState();
		State secondaryDragging = machine.CreateState();
		State pinching = machine.CreateState();
		State inertiaRunning = machine.CreateState();
		State mousePressed = machine.CreateState();
		State mouseDragging = machine.CreateState();
		machine.CreateTransition(start, start, helper.GetDeactivatedRecognizer(), OnDeactivatedTransition);
		machine.CreateTransition(start, start, helper.GetActivatedRecognizer(), OnActivatedTransition);
		// The valid-begin state sets the begin cursor. Any event it does not otherwise handle
		// returns it to start and clears the cursor.
		machine.CreateTransition(start, validBeginState, IsValidBegin, OnEnterValidBegin);
		machine.CreateTransition(validBeginState, mousePressed, IsPressed, OnPressed);
		machine.CreateTransition(validBeginState, primaryDown, IsPrimaryDown, OnPrimaryDown);
		machine.CreateTransition(validBeginState, validBeginState, IsValidBegin);
		machine.CreateTransition(validBeginState, start, EventRecognizers.Always, OnExitValidBegin);
		machine.CreateTransition(mousePressed, mouseDragging, IsDragged, OnDragStart);
		machine.CreateTransition(mousePressed, start, IsReleased, OnReleased);
		machine.CreateTransition(mousePressed, start, helper.GetCancelRecognizer(), OnCancelPressed);
		machine.CreateTransition(mouseDragging, mouseDragging, IsDragged, OnMouseDrag);
		// A mouse release either ends the drag at once or, if fast enough and the Mouse inertia
		// flag is set, starts inertia.
		machine.CreateTransition(mouseDragging, start, IsReleasedWithoutInertia, FinishDrag);
		machine.CreateTransition(mouseDragging, inertiaRunning, IsReleased, OnMouseReleasedWithInertia);
		machine.CreateTransition(mouseDragging, start, helper.GetCancelRecognizer(), OnCancelDrag);
		machine.CreateTransition(mouseDragging, start, helper.GetStopRecognizer(), FinishDrag);
		machine.CreateTransition(primaryDown, start, helper.GetCancelRecognizer(), OnCancelPressed);
		// The recognizer value present at this moment is stored in the transition, so assigning
		// AbortDragRecognizer after the first Install has no effect here.
		machine.CreateTransition(primaryDown, start, AbortDragRecognizer);
		machine.CreateTransition(primaryDown, primaryDragging, IsSingleFingerPanStart, OnPrimaryDragStart);
		// Lifting the finger before it moves returns to start without any drag events, since no
		// drag has begun.
		machine.CreateTransition(primaryDown, start, IsPrimaryUp);
		// A second finger landing before the first moves starts the drag directly as a pinch.
		machine.CreateTransition(primaryDown, pinching, IsSecondaryDown, OnPinchStart);
		machine.CreateTransition(primaryDragging, start, helper.GetCancelRecognizer(), OnCancelDrag);
		machine.CreateTransition(primaryDragging, start, IsPrimaryUpWithoutInertia, OnPrimaryDragFinished);
		machine.CreateTransition(primaryDragging, inertiaRunning, IsPrimaryUp, OnPrimaryUpWithInertia);
		machine.CreateTransition(primaryDragging, primaryDragging, IsPrimaryMove, OnPrimaryDrag);
		machine.CreateTransition(primaryDragging, pinching, IsSecondaryDown, OnSecondaryDownWhileDragging);
		machine.CreateTransition(primaryDragging, start, helper.GetStopRecognizer(), OnPrimaryDragFinished);
		machine.CreateTransition(secondaryDragging, start, helper.GetCancelRecognizer(), OnCancelDrag);
		machine.CreateTransition(secondaryDragging, start, IsSecondaryUpWithoutInertia, OnSecondaryDragFinished);
		machine.CreateTransition(secondaryDragging, inertiaRunning, IsSecondaryUp, OnSecondaryUpWithInertia);
		machine.CreateTransition(secondaryDragging, secondaryDragging, IsSecondaryMove, OnSecondaryDrag);
		machine.CreateTransition(secondaryDragging, pinching, IsPrimaryDown, OnPrimaryDownWhileSecondary);
		machine.CreateTransition(secondaryDragging, start, helper.GetStopRecognizer(), OnSecondaryDragFinished);
		machine.CreateTransition(inertiaRunning, start, helper.GetCancelRecognizer(), OnCancelInertia);
		machine.CreateTransition(inertiaRunning, start, helper.GetStopRecognizer(), OnInertiaFinished);
		// New presses or touches during inertia stop the animation and begin a new gesture at
		// once.
		machine.CreateTransition(inertiaRunning, mousePressed, IsPressed, OnPressedDuringInertia);
		machine.CreateTransition(inertiaRunning, primaryDown, IsPrimaryDown, OnPrimaryDownDuringInertia);
		machine.CreateTransition(inertiaRunning, start, IsSecondaryDown, OnInertiaFinished);
		// Inertia ends once a step moves the view by at most 0.1 pixels.
		machine.CreateTransition(inertiaRunning, start, IsMovementNegligible, OnInertiaFinished);
		machine.CreateTransition(pinching, start, helper.GetCancelRecognizer(), OnCancelDrag);
		machine.CreateTransition(pinching, pinching, IsPrimaryMove, OnPinchPrimaryMove);
		machine.CreateTransition(pinching, pinching, IsSecondaryMove, OnPinchSecondaryMove);
		// When one finger of a pinch lifts, the other finger continues as a one-finger drag.
		machine.CreateTransition(pinching, primaryDragging, IsSecondaryUp, OnPinchSecondaryUp);
		machine.CreateTransition(pinching, secondaryDragging, IsPrimaryUp, OnPinchPrimaryUp);
		machine.CreateTransition(pinching, start, helper.GetStopRecognizer(), FinishDrag);
	}
	private void OnActivatedTransition(Transition transition)
	{
		OnConcurrencyControllerActivated();
	}
	private void OnDeactivatedTransition(Transition transition)
	{
		OnConcurrencyControllerDeactivated();
	}
	private void OnEnterValidBegin(Transition transition)
	{
		Controller.PreferredCursor = ValidBeginCursor;
	}
	private void OnExitValidBegin(Transition transition)
	{
		Controller.PreferredCursor = null;
	}
	private void OnCancelDrag(Transition transition)
	{
		OnDragCanceling(GetEventArgs());
		CancelDrag();
		OnDragCanceled(GetEventArgs());
	}
	/// <summary>
	/// Raises the finish events first, then resets again and calls OnCanceled. ResetState tolerates
	/// running twice because each step checks its own condition.
	/// </summary>
	private void OnCancelInertia(Transition transition)
	{
		OnInertiaFinished(transition);
		CancelDrag();
	}
	private void OnCancelPressed(Transition transition)
	{
		CancelDrag();
	}
	private void CancelDrag()
	{
		ResetState();
		OnCanceled();
	}
	internal EventRecognizer AbortDragRecognizer
	{
		get
		{
			return abortDragRecognizer;
		}
		set
		{
			abortDragRecognizer = value;
		}
	}
	private bool IsReleasedWithoutInertia(object sender, EventArgs e)
	{
		return IsReleased(sender, e) && ((Inertia & InertiaPolicies.Mouse) == 0 || IsTooSlowForInertia(true, false, true));
	}
	private bool IsPrimaryUpWithoutInertia(object sender, EventArgs e)
	{
		return IsPrimaryUp(sender, e) && ((Inertia & InertiaPolicies.Touch) == 0 || IsTooSlowForInertia(true, false, false));
	}
	private bool IsSecondaryUpWithoutInertia(object sender, EventArgs e)
	{
		return IsSecondaryUp(sender, e) && ((Inertia & InertiaPolicies.Touch) == 0 || IsTooSlowForInertia(false, true, false));
	}
	/// <summary>
	/// Rebases both reference points on the touch. It clears axisDecided but keeps the lock flags,
	/// and seeds the history with this first point.
	/// </summary>
	private void OnPrimaryDown(Transition transition)
	{
		Touch2DEventArgs touchEvent = helper.GetLastTouchEvent();
		primaryWorld = primaryReferenceWorld = touchEvent.Location;
		primaryView = primaryReferenceView = touchEvent.ViewLocation.ToPointD();
		axisDecided = false;
		ResetTracking();
		RecordLocation(1);
	}
	/// <summary>
	/// Clears velocity and both histories so no velocity from an earlier gesture leaks in. It also
	/// restarts the inertia clock.
	/// </summary>
	private void ResetTracking()
	{
		velocity = PointD.Origin;
		primaryHistory.Clear();
		secondaryHistory.Clear();
		lastInertiaTime = TimeSource.Now();
	}
	private void OnPrimaryDragStart(Transition transition)
	{
		OnDragStart(transition);
		OnPrimaryDrag(transition);
	}
	private bool IsJustAfterFingerUp()
	{
		return (TimeSource.Now() - lastFingerUpTime).TotalMilliseconds < 50.0;
	}
	/// <summary>
	/// Dragging is raised before the checks below, so the early returns for axis decision and lost
	/// locks produce Dragging without Dragged. Example with a vertical lock and tolerance 100: the
	/// finger drifts 120 px sideways from its reference X, so both locks clear, the reference is
	/// rebased and that event moves nothing.
	/// </summary>
	private void OnPrimaryDrag(Transition transition)
	{
		if (IsJustAfterFingerUp())
		{
			return;
		}
		OnDragging(GetEventArgs());
		Touch2DEventArgs touchEvent = helper.GetLastTouchEvent();
		primaryView = touchEvent.ViewLocation.ToPointD();
		primaryWorld = touchEvent.Location;
		RecordLocation(1);
		PointD delta = primaryReferenceWorld - primaryWorld;
		PointD viewDelta = Canvas.ToViewCoordinates(primaryReferenceWorld) - Canvas.ToViewCoordinates(primaryWorld);
		// Until the finger has moved 30 view pixels, nothing pans. After that one step decides the
		// lock from the projected direction and rebases the reference, and panning starts on the
		// next move.
		if (AxisConstraint != AxisConstraints.None && !axisDecided)
		{
			if (viewDelta.VectorLength < 30.0)
			{
				return;
			}
			Point projected = Canvas.Projection.Transform((Point)delta);
			DecideAxisLock((PointD)projected);
			primaryReferenceWorld = primaryWorld;
			primaryReferenceView = primaryView;
			return;
		}
		if (horizontalLock || verticalLock)
		{
			if (verticalLock && IsWithinTolerance(primaryView.X, primaryReferenceView.X))
			{
				if (!Canvas.HasProjection())
				{
					delta = new PointD(0.0, delta.Y);
				}
				else
				{
					// With a projection, the reference and current view Y values are mapped back
					// to world points on the view's left edge. Their difference gives a delta that
					// follows only the vertical view axis.
					PointD referenceView = Canvas.ToViewCoordinates(primaryReferenceWorld);
					PointD currentView = Canvas.ToViewCoordinates(primaryWorld);
					PointD currentWorld = Canvas.ToWorldCoordinates(new PointD(0.0, currentView.Y));
					PointD lockedDelta = Canvas.ToWorldCoordinates(new PointD(0.0, referenceView.Y)) - currentWorld;
					delta = new PointD(lockedDelta.X, lockedDelta.Y);
				}
			}
			else if (horizontalLock && IsWithinTolerance(primaryView.Y, primaryReferenceView.Y))
			{
				if (!Canvas.HasProjection())
				{
					delta = new PointD(delta.X, 0.0);
				}
				else
				{
					PointD referenceView = Canvas.ToViewCoordinates(primaryReferenceWorld);
					PointD currentView = Canvas.ToViewCoordinates(primaryWorld);
					PointD currentWorld = Canvas.ToWorldCoordinates(new PointD(currentView.X, 0.0));
					PointD lockedDelta = Canvas.ToWorldCoordinates(new PointD(referenceView.X, 0.0)) - currentWorld;
					delta = new PointD(lockedDelta.X, lockedDelta.Y);
				}
			}
			else
			{
				primaryReferenceWorld = primaryWorld;
				primaryReferenceView = primaryView;
				horizontalLock = verticalLock = false;
				return;
			}
		}
		MoveViewport(delta);
		OnDragged(GetEventArgs());
	}
	/// <summary>
	/// Same flow as OnPrimaryDrag for the second finger, used after the first finger lifts from a
	/// pinch.
	/// </summary>
	private void OnSecondaryDrag(Transition transition)
	{
		if (IsJustAfterFingerUp())
		{
			return;
		}
		OnDragging(GetEventArgs());
		Touch2DEventArgs touchEvent = helper.GetLastTouchEvent();
		secondaryView = touchEvent.ViewLocation.ToPointD();
		secondaryWorld = touchEvent.Location;
		RecordLocation(2);
		PointD delta = secondaryReferenceWorld - touchEvent.Location;
		PointD viewDelta = Canvas.ToViewCoordinates(secondaryReferenceWorld) - Canvas.ToViewCoordinates(secondaryWorld);
		if (AxisConstraint != AxisConstraints.None && !axisDecided)
		{
			if (viewDelta.VectorLength < 30.0)
			{
				return;
			}
			DecideAxisLock(delta);
			secondaryReferenceWorld = secondaryWorld;
			secondaryReferenceView = secondaryView;
			return;
		}
		if (horizontalLock || verticalLock)
		{
			if (horizontalLock && IsWithinTolerance(secondaryView.Y, secondaryReferenceView.Y))
			{
				// The projection branches here match the ones in OnPrimaryDrag: the
				// simple axis zeroing runs when no projection is present.
				if (!Canvas.HasProjection())
				{
					delta = new PointD(delta.X, 0.0);
				}
				else
				{
					PointD referenceView = Canvas.ToViewCoordinates(secondaryReferenceWorld);
					PointD currentView = Canvas.ToViewCoordinates(secondaryWorld);
					PointD currentWorld = Canvas.ToWorldCoordinates(new PointD(currentView.X, 0.0));
					PointD lockedDelta = Canvas.ToWorldCoordinates(new PointD(referenceView.X, 0.0)) - currentWorld;
					delta = new PointD(lockedDelta.X, lockedDelta.Y);
				}
			}
			else if (verticalLock && IsWithinTolerance(secondaryView.X, secondaryReferenceView.X))
			{
				if (!Canvas.HasProjection())
				{
					delta = new PointD(0.0, delta.Y);
				}
				else
				{
					PointD referenceView = Canvas.ToViewCoordinates(secondaryReferenceWorld);
					PointD currentView = Canvas.ToViewCoordinates(secondaryWorld);
					PointD currentWorld = Canvas.ToWorldCoordinates(new PointD(0.0, currentView.Y));
					PointD lockedDelta = Canvas.ToWorldCoordinates(new PointD(0.0, referenceView.Y)) - currentWorld;
					delta = new PointD(lockedDelta.X, lockedDelta.Y);
				}
			}
			else
			{
				secondaryReferenceWorld = secondaryWorld;
				secondaryReferenceView = secondaryView;
				horizontalLock = verticalLock = false;
				return;
			}
		}
		MoveViewport(delta);
		OnDragged(GetEventArgs());
	}
	/// <summary>
	/// Locks are cleared first so the last move applies without axis restriction, then the drag
	/// ends.
	/// </summary>
	private void OnPrimaryDragFinished(Transition transition)
	{
		axisDecided = false;
		horizontalLock = false;
		verticalLock = false;
		OnPrimaryDrag(transition);
		FinishDrag(transition);
	}
	private void OnSecondaryDragFinished(Transition transition)
	{
		axisDecided = false;
		horizontalLock = false;
		verticalLock = false;
		OnSecondaryDrag(transition);
		FinishDrag(transition);
	}
	private void DecideAxisLock(PointD delta)
	{
		UpdateAxisLocks(delta);
		axisDecided = true;
	}
	private void UpdateAxisLocks(PointD delta)
	{
		// Folds the direction angle into 0 to 180 degrees. Example: delta (10, -1) gives about
		// -5.7, then 354.3, then 174.3, which is at least 160, so horizontal. Delta (1, 10) gives
		// 84.3, inside 70 to 110, so vertical. Each lock also needs its bit in AxisConstraint.
		double angle = (Math.Atan2(delta.Y, delta.X) * 180.0 / Math.PI + 360.0) % 180.0;
		horizontalLock = (AxisConstraint & AxisConstraints.Horizontal) == AxisConstraints.Horizontal && (angle <= 20.0 || angle >= 160.0);
		verticalLock = (AxisConstraint & AxisConstraints.Vertical) == AxisConstraints.Vertical && angle >= 70.0 && angle <= 110.0;
	}
	private bool IsWithinTolerance(double value, double reference)
	{
		// Strict comparison in view pixels: with tolerance 100, a drift of exactly 100 already
		// breaks the lock.
		return Math.Abs(value - reference) < AxisConstraintTolerance;
	}
	/// <summary>
	/// The returning finger joins the remaining one. The pinch starts in pan mode with the distance
	/// history seeded by the current finger vector.
	/// </summary>
	private void OnPrimaryDownWhileSecondary(Transition transition)
	{
		twoFingerPanMode = true;
		pinchJustStarted = true;
		primaryReferenceView = primaryView = helper.GetLastTouchEvent().ViewLocation.ToPointD();
		primaryReferenceWorld = primaryWorld = helper.GetLastTouchEvent().Location;
		secondaryReferenceView = secondaryView;
		distanceHistory.Clear();
		distanceHistory.Add(secondaryView - primaryView);
		RecordLocation(1);
		pinchStartZoom = Canvas.Zoom;
		// AutoDrag is saved only if this mode has not already turned it off, so a false set by
		// this mode is never saved as the value to restore.
		if (!autoDragDisabled)
		{
			savedAutoDrag = Canvas.AutoDrag;
		}
		Canvas.AutoDrag = false;
		autoDragDisabled = true;
	}
	/// <summary>
	/// Reached from the finger-down state, where no drag has started yet. It requests the mutex and
	/// brackets the pinch setup with DragStarting and DragStarted.
	/// </summary>
	private void OnPinchStart(Transition transition)
	{
		twoFingerPanMode = true;
		ResetTracking();
		OnDragStarting(GetEventArgs());
		helper.RequestMutex();
		OnSecondaryDownWhileDragging(transition);
		OnDragStarted(GetEventArgs());
	}
	private void OnSecondaryDownWhileDragging(Transition transition)
	{
		pinchJustStarted = true;
		secondaryReferenceView = secondaryView = helper.GetLastTouchEvent().ViewLocation.ToPointD();
		secondaryReferenceWorld = secondaryWorld = helper.GetLastTouchEvent().Location;
		primaryReferenceView = primaryView;
		distanceHistory.Clear();
		distanceHistory.Add(secondaryView - primaryView);
		RecordLocation(2);
		pinchStartZoom = Canvas.Zoom;
		if (!autoDragDisabled)
		{
			savedAutoDrag = Canvas.AutoDrag;
		}
		Canvas.AutoDrag = false;
		autoDragDisabled = true;
	}
	/// <summary>
	/// If the second finger's timer is pending, both fingers have now moved, so the pending update
	/// runs at once. Otherwise this move waits up to 5 ms for a partner. The timer is created on
	/// first use and reused.
	/// </summary>
	private void OnPinchPrimaryMove(Transition transition)
	{
		primaryView = helper.GetLastTouchEvent().ViewLocation.ToPointD();
		primaryWorld = helper.GetLastTouchEvent().Location;
		RecordLocation(1);
		if (secondaryMoveTimer != null && secondaryMoveTimer.IsEnabled)
		{
			secondaryMoveTimer.Stop();
			UpdatePinchMode();
			UpdatePinchAfterPrimaryMove();
			return;
		}
		if (primaryMoveTimer == null)
		{
			primaryMoveTimer = new DispatcherTimer
			{
				Interval = TimeSpan.FromMilliseconds(5.0)
			};
			primaryMoveTimer.Tick += OnPrimaryMoveTimerTick;
		}
		if (!primaryMoveTimer.IsEnabled)
		{
			primaryMoveTimer.Start();
		}
	}
	/// <summary>
	/// Panning moves the midpoint; zooming clears the axis locks so the zoom step is not
	/// constrained.
	/// </summary>
	private void UpdatePinchAfterPrimaryMove()
	{
		pinchJustStarted = false;
		if (twoFingerPanMode)
		{
			PanWithTwoFingers();
			return;
		}
		horizontalLock = false;
		verticalLock = false;
		UpdatePinchZoom();
	}
	private void OnPinchSecondaryMove(Transition transition)
	{
		secondaryView = helper.GetLastTouchEvent().ViewLocation.ToPointD();
		secondaryWorld = helper.GetLastTouchEvent().Location;
		RecordLocation(2);
		if (primaryMoveTimer != null && primaryMoveTimer.IsEnabled)
		{
			primaryMoveTimer.Stop();
			UpdatePinchMode();
			UpdatePinchAfterSecondaryMove();
			return;
		}
		if (secondaryMoveTimer == null)
		{
			secondaryMoveTimer = new DispatcherTimer
			{
				Interval = TimeSpan.FromMilliseconds(5.0)
			};
			secondaryMoveTimer.Tick += OnSecondaryMoveTimerTick;
		}
		if (!secondaryMoveTimer.IsEnabled)
		{
			secondaryMoveTimer.Start();
		}
	}
	private void UpdatePinchAfterSecondaryMove()
	{
		pinchJustStarted = false;
		if (twoFingerPanMode)
		{
			PanWithTwoFingers();
			return;
		}
		horizontalLock = false;
		verticalLock = false;
		UpdatePinchZoom();
	}
	/// <summary>
	/// Index 1 of an estimate is used as the rate of change of the finger vector. If the windowed
	/// estimate is missing or has zero rate, the full history is tried, and 0 is returned when
	/// nothing is available.
	/// </summary>
	private double GetDistanceChangeSpeed()
	{
		PointD[] estimate = distanceHistory.Estimate(0.2, 0.4);
		if (estimate == null || estimate[1] == PointD.Origin)
		{
			estimate = distanceHistory.EstimateAll();
		}
		if (estimate != null)
		{
			return estimate[1].VectorLength;
		}
		return 0.0;
	}
	/// <summary>
	/// Adds the current finger vector and applies the hysteresis. Example with the default
	/// thresholds: a speed of 120 switches pan to zoom (60 &gt; 50), and a speed of 20 switches
	/// zoom to pan (4 &lt; 5). pinchStartZoom is reset on every switch so later scaling starts from
	/// the present zoom.
	/// </summary>
	private void UpdatePinchMode()
	{
		distanceHistory.Add(secondaryView - primaryView);
		double speed = GetDistanceChangeSpeed();
		bool switchMode = false;
		if (twoFingerPanMode)
		{
			if (speed * 0.5 > PinchZoomThreshold)
			{
				switchMode = true;
			}
		}
		else if (speed * 0.2 < PinchZoomReleaseThreshold)
		{
			switchMode = true;
		}
		if (switchMode)
		{
			twoFingerPanMode = !twoFingerPanMode;
			if (!pinchJustStarted)
			{
				ResetPinchReferences();
			}
			pinchStartZoom = Canvas.Zoom;
		}
	}
	/// <summary>
	/// Rebases both fingers on their smoothed view positions and converts them with the current
	/// view transform.
	/// </summary>
	private void ResetPinchReferences()
	{
		PointD[] locations = GetFilteredViewLocations();
		primaryReferenceView = locations[0];
		secondaryReferenceView = locations[1];
		primaryReferenceWorld = Canvas.ToWorldCoordinates(primaryReferenceView);
		secondaryReferenceWorld = Canvas.ToWorldCoordinates(secondaryReferenceView);
	}
	/// <summary>
	/// Moves the viewport so the world midpoint of the reference points returns under the smoothed
	/// midpoint of the fingers. Dragging and Dragged are not raised here. The axis decision
	/// measures the first finger's view movement but locks on the midpoint's direction.
	/// </summary>
	private void PanWithTwoFingers()
	{
		PointD referenceCenter = (primaryReferenceWorld + secondaryReferenceWorld) * 0.5;
		PointD[] locations = GetFilteredViewLocations();
		PointD primary = locations[0];
		PointD secondary = locations[1];
		PointD currentCenter = Canvas.ToWorldCoordinates((primary + secondary) * 0.5);
		PointD delta = referenceCenter - currentCenter;
		if (AxisConstraint != AxisConstraints.None && !axisDecided)
		{
			PointD viewDelta = Canvas.ToViewCoordinates(primaryReferenceWorld) - Canvas.ToViewCoordinates(primaryWorld);
			if (viewDelta.VectorLength < 30.0)
			{
				return;
			}
			Point projected = Canvas.Projection.Transform((Point)delta);
			DecideAxisLock((PointD)projected);
			ResetPinchReferences();
			return;
		}
		if (horizontalLock || verticalLock)
		{
			// Lock tolerance is checked on the midpoint in view coordinates. The projected locked
			// delta is built from the first finger, as in OnPrimaryDrag.
			PointD referenceCenterView = InputModeContext.CanvasControl.ToViewCoordinates(referenceCenter);
			PointD currentCenterView = InputModeContext.CanvasControl.ToViewCoordinates(currentCenter);
			if (horizontalLock && IsWithinTolerance(currentCenterView.Y, referenceCenterView.Y))
			{
				if (!Canvas.HasProjection())
				{
					delta = new PointD(delta.X, 0.0);
				}
				else
				{
					PointD referenceView = Canvas.ToViewCoordinates(primaryReferenceWorld);
					PointD currentView = Canvas.ToViewCoordinates(primaryWorld);
					PointD currentWorld = Canvas.ToWorldCoordinates(new PointD(currentView.X, 0.0));
					PointD lockedDelta = Canvas.ToWorldCoordinates(new PointD(referenceView.X, 0.0)) - currentWorld;
					delta = new PointD(lockedDelta.X, lockedDelta.Y);
				}
			}
			else if (verticalLock && IsWithinTolerance(currentCenterView.X, referenceCenterView.X))
			{
				if (!Canvas.HasProjection())
				{
					delta = new PointD(0.0, delta.Y);
				}
				else
				{
					PointD referenceView = Canvas.ToViewCoordinates(primaryReferenceWorld);
					PointD currentView = Canvas.ToViewCoordinates(primaryWorld);
					PointD currentWorld = Canvas.ToWorldCoordinates(new PointD(0.0, currentView.Y));
					PointD lockedDelta = Canvas.ToWorldCoordinates(new PointD(0.0, referenceView.Y)) - currentWorld;
					delta = new PointD(lockedDelta.X, lockedDelta.Y);
				}
			}
			else
			{
				ResetPinchReferences();
				horizontalLock = verticalLock = false;
				return;
			}
		}
		MoveViewport(delta);
	}
	/// <summary>
	/// The remaining finger is rebased on where it is now, and the lift time starts the 50 ms quiet
	/// period for single-finger drags.
	/// </summary>
	private void OnPinchPrimaryUp(Transition transition)
	{
		StopPinch();
		secondaryReferenceView = secondaryView;
		secondaryReferenceWorld = secondaryWorld;
		lastFingerUpTime = TimeSource.Now();
	}
	private void OnPinchSecondaryUp(Transition transition)
	{
		StopPinch();
		primaryReferenceView = primaryView;
		primaryReferenceWorld = primaryWorld;
		lastFingerUpTime = TimeSource.Now();
	}
	/// <summary>
	/// Pending pinch timers are stopped so no late update runs after the pinch, and AutoDrag is
	/// restored.
	/// </summary>
	private void StopPinch()
	{
		if (primaryMoveTimer != null && primaryMoveTimer.IsEnabled)
		{
			primaryMoveTimer.Stop();
		}
		if (secondaryMoveTimer != null && secondaryMoveTimer.IsEnabled)
		{
			secondaryMoveTimer.Stop();
		}
		if (autoDragDisabled)
		{
			Canvas.AutoDrag = savedAutoDrag;
			autoDragDisabled = false;
		}
	}
	/// <summary>
	/// Velocity is taken before the old animator is destroyed. Each frame applies one step; once
	/// movement is negligible the mode tries to stop, and if the helper refuses it cancels instead.
	/// The animation runs at most InertiaDuration.
	/// </summary>
	private void StartInertia(bool primary, bool secondary)
	{
		velocity = GetInertiaVelocity(primary, secondary);
		movementNegligible = false;
		StopInertia();
		CanvasControl canvas = Canvas;
		if (canvas == null)
		{
			return;
		}
		PointD startVelocity = velocity;
		DateTime startTime = TimeSource.Now();
		Animator animator = new Animator(canvas);
		animator.AllowUserInteraction = true;
		animator.Priority = DispatcherPriority.Input;
		animator.AutoInvalidation = true;
		inertiaAnimator = animator;
		lastInertiaTime = startTime;
		inertiaAnimator.Animate(time =>
		{
			ApplyInertia(startVelocity, startTime);
			if (IsMovementNegligible(null, null) && !TryStop())
			{
				Cancel();
			}
		}, InertiaDuration, default(CancellationToken));
	}
	private void OnInertiaFinished(Transition transition)
	{
		FinishDrag(transition);
	}
	/// <summary>
	/// The previous drag is finished before the new touch starts, so listeners see DragFinished
	/// before the next drag.
	/// </summary>
	private void OnPrimaryDownDuringInertia(Transition transition)
	{
		StopInertia();
		FinishDrag(transition);
		OnPrimaryDown(transition);
	}
	private void OnPressedDuringInertia(Transition transition)
	{
		OnDragCanceling(GetEventArgs());
		StopInertia();
		OnDragCanceled(GetEventArgs());
		OnPressed(transition);
	}
	private void StopInertia()
	{
		if (inertiaAnimator != null)
		{
			inertiaAnimator.Destroy();
			inertiaAnimator = null;
		}
	}
	/// <summary>
	/// Frames less than 5 ms after the last step are skipped. Otherwise the viewport moves by
	/// velocity times elapsed time, and velocity is recomputed from the start velocity and the
	/// total time elapsed.
	/// </summary>
	private void ApplyInertia(PointD startVelocity, DateTime startTime)
	{
		DateTime now = TimeSource.Now();
		TimeSpan elapsed = now.Subtract(lastInertiaTime);
		if (elapsed.TotalMilliseconds < 5.0)
		{
			return;
		}
		PointD delta = velocity * elapsed.TotalSeconds;
		MoveViewport(delta);
		double time = now.Subtract(startTime).TotalSeconds;
		PointD newVelocity = new PointD(EaseOut(time, InertiaDuration.TotalSeconds, startVelocity.X), EaseOut(time, InertiaDuration.TotalSeconds, startVelocity.Y));
		velocity = newVelocity;
		lastInertiaTime = now;
	}
	/// <summary>
	/// Simplifies to value times (1 - time/duration) cubed. Example: start velocity 600 gives 600
	/// at time 0, 75 at half the duration and 0 at the end.
	/// </summary>
	private static double EaseOut(double time, double duration, double value)
	{
		double negated = -value;
		double progress = time / duration - 1.0;
		return negated * (progress * progress * progress + 1.0) + value;
	}
	private bool IsMovementNegligible(object sender, EventArgs e)
	{
		return movementNegligible;
	}
	/// <summary>
	/// Too slow if the history shows the pointer resting at its current view location since 0.1 s
	/// ago, or if the world velocity is at most 3 times the zoom. Example: at zoom 2 a world speed
	/// of 6 or less gives no inertia.
	/// </summary>
	private bool IsTooSlowForInertia(bool primary, bool secondary, bool mouse)
	{
		double since = TimeSource.Seconds() - 0.1;
		PointD location = mouse ? Canvas.ToViewCoordinates(Canvas.LastMouseEvent.Location) : helper.GetLastTouchEvent().ViewLocation.ToPointD();
		if ((secondary ? secondaryHistory : primaryHistory).IsStationarySince(since, location))
		{
			return true;
		}
		return GetInertiaVelocity(primary, secondary).VectorLength <= 3.0 * (Canvas != null ? Canvas.Zoom : 1.0);
	}
	/// <summary>
	/// Events raised while this mode changes the viewport are dropped, so a viewport change never
	/// feeds back into the state machine.
	/// </summary>
	private void OnMouseEvent(object sender, Mouse2DEventArgs e)
	{
		if (!updatingViewport)
		{
			helper.HandleEvent(sender, e);
		}
	}
	private void OnTouchEvent(object sender, Touch2DEventArgs e)
	{
		if (!updatingViewport)
		{
			helper.HandleEvent(sender, e);
		}
	}
	/// <summary>
	/// Estimates the view-pixel shift first: via the projection, or as delta times zoom without
	/// one. Example: delta (0.04, 0) at zoom 2 is 0.08 px, so nothing moves and movementNegligible
	/// is set. Without a projection, the viewport limiter may replace the shifted rectangle, in
	/// which case the limited viewport is set instead of moving ViewPoint.
	/// </summary>
	private void MoveViewport(PointD delta)
	{
		if (!updatingViewport)
		{
			updatingViewport = true;
			try
			{
				PointD viewDelta = Canvas.HasProjection() ? Canvas.ToViewCoordinates(PointD.Origin) - Canvas.ToViewCoordinates(delta) : delta * Canvas.Zoom;
				if (Math.Abs(viewDelta.X) > 0.1 || Math.Abs(viewDelta.Y) > 0.1)
				{
					movementNegligible = false;
					if (Canvas.HasProjection())
					{
						Canvas.ViewPoint += delta;
						return;
					}
					RectD viewport = Canvas.Viewport;
					viewport = viewport.GetTranslated(delta);
					RectD limited = Canvas.ViewportLimiter.LimitViewport(Canvas, viewport, false);
					if (limited != viewport)
					{
						Canvas.SetViewport(limited);
						return;
					}
					Canvas.ViewPoint += delta;
					return;
				}
				movementNegligible = true;
			}
			finally
			{
				updatingViewport = false;
			}
		}
	}
	/// <summary>
	/// Index 0 of each history estimate is used as the smoothed position; the last raw view
	/// position is used when there is no estimate.
	/// </summary>
	private PointD[] GetFilteredViewLocations()
	{
		PointD[] primaryEstimate = primaryHistory.Estimate(0.05, 0.2);
		PointD[] secondaryEstimate = secondaryHistory.Estimate(0.05, 0.2);
		PointD primary = primaryView;
		if (primaryEstimate != null)
		{
			primary = primaryEstimate[0];
		}
		PointD secondary = secondaryView;
		if (secondaryEstimate != null)
		{
			secondary = secondaryEstimate[0];
		}
		return new PointD[2] { primary, secondary };
	}
	/// <summary>
	/// Zoom is the pinch start zoom times the ratio of the current finger distance to the reference
	/// distance. Example: references 100 px apart, fingers now 150 px apart, start zoom 2, gives
	/// zoom 3. With AllowPinchZoom off, the zoom stays as it is but the view still shifts.
	/// </summary>
	private void UpdatePinchZoom()
	{
		if (updatingViewport)
		{
			return;
		}
		PointD primaryRefView = primaryReferenceView;
		PointD secondaryRefView = secondaryReferenceView;
		PointD primaryRefWorld = primaryReferenceWorld;
		PointD secondaryRefWorld = secondaryReferenceWorld;
		PointD[] distanceEstimate = distanceHistory.Estimate(0.05, 0.2) ?? distanceHistory.EstimateAll();
		PointD[] locations = GetFilteredViewLocations();
		PointD primary = locations[0];
		PointD secondary = locations[1];
		PointD currentDistance = distanceEstimate == null ? secondary - primary : distanceEstimate[0];
		PointD referenceDistance = secondaryRefView - primaryRefView;
		double scale = currentDistance.VectorLength / referenceDistance.VectorLength;
		double zoom;
		if (AllowPinchZoom)
		{
			zoom = pinchStartZoom * scale;
		}
		else
		{
			zoom = Canvas.Zoom;
		}
		OnDragging(GetEventArgs());
		try
		{
			// The zoom is set under the guard, so no event it triggers re-enters the state
			// machine. Dragged is raised in finally, on every path out.
			updatingViewport = true;
			Canvas.Zoom = zoom;
			PointD primaryNow = Canvas.ToWorldCoordinates(primary);
			PointD secondaryNow = Canvas.ToWorldCoordinates(secondary);
			PointD primaryDelta = primaryRefWorld - primaryNow;
			PointD secondaryDelta = secondaryRefWorld - secondaryNow;
			double primaryShift = (primaryRefView - primary).VectorLength;
			double secondaryShift = (secondaryRefView - secondary).VectorLength;
			// Weights the first finger's correction by how little it moved. Example: first finger
			// moved 10 px and second 30 px gives weight 0.75 for the first finger's world delta
			// and 0.25 for the second. A first finger that has not moved gets full weight, which
			// also avoids 0/0 when neither moved.
			double weight;
			if (primaryShift == 0.0)
			{
				weight = 1.0;
			}
			else
			{
				weight = secondaryShift / (secondaryShift + primaryShift);
			}
			PointD delta = primaryDelta * weight + (1.0 - weight) * secondaryDelta;
			if (Canvas.HasProjection())
			{
				Canvas.ViewPoint += delta;
				return;
			}
			RectD viewport = new RectD(Canvas.ViewPoint + delta, Canvas.Viewport.Size);
			RectD limited = Canvas.ViewportLimiter.LimitViewport(Canvas, viewport, false);
			if (limited != viewport)
			{
				Canvas.SetViewport(limited);
				return;
			}
			Canvas.ViewPoint += delta;
		}
		finally
		{
			updatingViewport = false;
			OnDragged(GetEventArgs());
		}
	}
	/// <summary>
	/// Pointer 1 and 2 record the fingers' view positions, and any other value records the last
	/// mouse location converted to view coordinates into the first history.
	/// </summary>
	private void RecordLocation(int pointer)
	{
		if (updatingViewport || Inertia == InertiaPolicies.None)
		{
			return;
		}
		switch (pointer)
		{
		case 1:
			primaryHistory.Add(primaryView);
			break;
		case 2:
			secondaryHistory.Add(secondaryView);
			break;
		default:
			primaryHistory.Add(Canvas.ToViewCoordinates(Canvas.LastMouseEvent.Location));
			break;
		}
	}
	/// <summary>
	/// Averages view velocity when both fingers count and adds them otherwise. It gives zero during
	/// an active zoom, clamps speed to 3000 and gives zero at or below 50. Example: view velocity
	/// (4000, 0) at zoom 2 is clamped to (3000, 0) and becomes world (-1500, 0). It also sets the
	/// axis locks from this direction.
	/// </summary>
	private PointD GetInertiaVelocity(bool primary, bool secondary)
	{
		PointD[] primaryEstimate = primaryHistory.Estimate(0.1, 0.3);
		PointD[] secondaryEstimate = secondaryHistory.Estimate(0.1, 0.3);
		PointD primaryVelocity = primary && primaryEstimate != null ? primaryEstimate[1] : PointD.Origin;
		PointD secondaryVelocity = secondary && secondaryEstimate != null ? secondaryEstimate[1] : PointD.Origin;
		PointD[] distanceEstimate = distanceHistory.Estimate(0.3, 0.6);
		if (!twoFingerPanMode && distanceEstimate != null && distanceEstimate[1].VectorLength > PinchZoomThreshold)
		{
			return PointD.Origin;
		}
		PointD viewVelocity = primary && secondary ? (primaryVelocity + secondaryVelocity) * 0.5 : primaryVelocity + secondaryVelocity;
		double speed = viewVelocity.VectorLength;
		double zoom = Canvas != null ? Canvas.Zoom : 1.0;
		if (speed > 50.0)
		{
			if (speed > 3000.0)
			{
				viewVelocity *= 3000.0 / speed;
			}
			PointD worldVelocity = viewVelocity * (-1.0 / zoom);
			UpdateAxisLocks(worldVelocity);
			if (horizontalLock)
			{
				worldVelocity = new PointD(worldVelocity.X, 0.0);
			}
			if (verticalLock)
			{
				worldVelocity = new PointD(0.0, worldVelocity.Y);
			}
			return worldVelocity;
		}
		return PointD.Origin;
	}
	/// <summary>
	/// Goes through the helper, which fires the cancel transitions of the current state.
	/// </summary>
	public virtual void Cancel()
	{
		helper.Cancel();
	}
	/// <summary>
	/// Common teardown for finishing, cancelling and plain releases: it restores AutoDrag, stops
	/// inertia, clears the cursor and releases the mutex only when it is held.
	/// </summary>
	private void ResetState()
	{
		if (autoDragDisabled)
		{
			Canvas.AutoDrag = savedAutoDrag;
			autoDragDisabled = false;
		}
		StopInertia();
		ResetCursor();
		if (helper.HasMutex())
		{
			helper.ReleaseMutex();
		}
	}
	/// <summary>
	/// Mouse drag start: it clears the pinch distance history and takes the mutex before switching
	/// AutoDrag off.
	/// </summary>
	private void BeginDrag()
	{
		OnDragStarting(GetEventArgs());
		distanceHistory.Clear();
		helper.RequestMutex();
		if (!autoDragDisabled)
		{
			savedAutoDrag = Canvas.AutoDrag;
		}
		autoDragDisabled = true;
		Canvas.AutoDrag = false;
		OnDragStarted(GetEventArgs());
	}
	/// <summary>
	/// The drag cursor is shown on the press itself, before any movement.
	/// </summary>
	private void OnPressed(Transition transition)
	{
		mouseAnchor = helper.GetLastMouseEvent().Location;
		SetDragCursor();
	}
	protected virtual void SetDragCursor()
	{
		Controller.PreferredCursor = DragCursor;
	}
	protected virtual void ResetCursor()
	{
		Controller.PreferredCursor = null;
	}
	private void OnDragStart(Transition transition)
	{
		BeginDrag();
		ResetTracking();
	}
	private void OnMouseDrag(Transition transition)
	{
		OnDragging(GetEventArgs());
		RecordLocation(0);
		PanWithMouse();
		OnDragged(GetEventArgs());
	}
	protected virtual void OnDragged([NotNull] InputModeEventArgs inputModeEventArgs)
	{
		Dragged?.Invoke(this, inputModeEventArgs);
	}
	protected virtual void OnDragging([NotNull] InputModeEventArgs inputModeEventArgs)
	{
		Dragging?.Invoke(this, inputModeEventArgs);
	}
	protected virtual void OnDragStarting([NotNull] InputModeEventArgs inputModeEventArgs)
	{
		DragStarting?.Invoke(this, inputModeEventArgs);
	}
	protected virtual void OnDragStarted([NotNull] InputModeEventArgs inputModeEventArgs)
	{
		DragStarted?.Invoke(this, inputModeEventArgs);
	}
	protected virtual void OnDragFinished([NotNull] InputModeEventArgs inputModeEventArgs)
	{
		DragFinished?.Invoke(this, inputModeEventArgs);
	}
	protected virtual void OnDragFinishing([NotNull] InputModeEventArgs inputModeEventArgs)
	{
		DragFinishing?.Invoke(this, inputModeEventArgs);
	}
	protected virtual void OnDragCanceled([NotNull] InputModeEventArgs inputModeEventArgs)
	{
		DragCanceled?.Invoke(this, inputModeEventArgs);
	}
	protected virtual void OnDragCanceling([NotNull] InputModeEventArgs inputModeEventArgs)
	{
		DragCanceling?.Invoke(this, inputModeEventArgs);
	}
	private void PanWithMouse()
	{
		if (!updatingViewport)
		{
			PointD delta = mouseAnchor - helper.GetLastMouseEvent().Location;
			MoveViewport(delta);
		}
	}
	/// <summary>
	/// A press released without dragging raises no drag events; ResetState only undoes the cursor
	/// and any state left over.
	/// </summary>
	private void OnReleased(Transition transition)
	{
		ResetState();
	}
	private void FinishDrag(Transition transition)
	{
		OnDragFinishing(GetEventArgs());
		ResetState();
		OnDragFinished(GetEventArgs());
	}
	/// <summary>
	/// AutoDrag is snapped from the canvas on every install, but the state machine is built only
	/// the first time. Canvas interactions from elsewhere stop running inertia.
	/// </summary>
	public virtual void Install(IInputModeContext context, ConcurrencyController controller)
	{
		inputModeContext = context;
		savedAutoDrag = context.CanvasControl.AutoDrag;
		if (!stateMachineInitialized)
		{
			stateMachineInitialized = true;
			InitializeStateMachine();
		}
		helper.Install(context, controller);
		if (context.CanvasControl != null)
		{
			context.CanvasControl.InteractionStarted.Add(OnCanvasInteraction);
		}
	}
	public virtual void Uninstall(IInputModeContext context)
	{
		if (context.CanvasControl != null)
		{
			context.CanvasControl.InteractionStarted.Remove(OnCanvasInteraction);
		}
		helper.Uninstall(context);
		inputModeContext = null;
	}
	/// <summary>
	/// Destroys only the animator; the state machine stays in the inertia state until its next
	/// transition.
	/// </summary>
	private void OnCanvasInteraction(object sender, EventArgs e)
	{
		StopInertia();
	}
	private void OnMouseReleasedWithInertia(Transition transition)
	{
		StartInertia(true, false);
	}
	private void OnPrimaryUpWithInertia(Transition transition)
	{
		StartInertia(true, false);
	}
	private void OnSecondaryUpWithInertia(Transition transition)
	{
		StartInertia(false, true);
	}
	/// <summary>
	/// A lone finger move waited the full 5 ms with no partner move. The mode is re-evaluated and
	/// the pinch updated for this finger alone.
	/// </summary>
	private void OnPrimaryMoveTimerTick(object sender, EventArgs e)
	{
		UpdatePinchMode();
		primaryMoveTimer.Stop();
		UpdatePinchAfterPrimaryMove();
	}
	private void OnSecondaryMoveTimerTick(object sender, EventArgs e)
	{
		UpdatePinchMode();
		UpdatePinchAfterSecondaryMove();
		secondaryMoveTimer.Stop();
	}
}
