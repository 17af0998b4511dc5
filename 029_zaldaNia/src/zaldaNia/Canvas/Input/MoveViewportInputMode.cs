using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Threading;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Animation;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// An input mode that moves the viewport of a canvas using mouse drags, touch drags and pinch gestures.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class MoveViewportInputMode : StateMachineInputMode
  {
    private PointD moveStart;
    private bool inControlledDrag;

    #region hacks2D

    #region Code concerning panning and zooming

    private bool autoDrag;
    private bool autoDragChanged;
    private PointD primaryLocation;
    private PointD secondaryLocation;
    private PointD secondaryStartDevice;
    private PointD primaryStartDevice;
    private PointD primaryDevice;
    private PointD secondaryDevice;
    private PointD lastVelocity;
    private PointD lastCanvasViewPoint;
    private DateTime lastTime;
    private AnimationController inertiaAnimator;
    private double velocityCurrentZoom = 1;
    /// <summary>
    /// Defaults to never firing, so a touch sequence is not aborted before scrolling unless another
    /// recognizer is set.
    /// </summary>
    private IEventFilter cancelTouchStartRecognizer = RecognizerFactory.Create(RecognizerFactory.Never);

    /// <summary>
    /// Gets or sets the primary down recognizer.
    /// <para>
    /// Defaults to <see cref="TouchRecognizers.TouchDownPrimary"/> which means that any primary touch down input
    /// starts a touch sequence.
    /// </para>
    /// </summary>
    public IEventFilter PrimaryDownRecognizer { get; set; }

    private bool PrimaryDownRecognized(object sender, EventArgs e)
    {
      return PrimaryDownRecognizer.Filter(sender, e);
    }

    /// <summary>
    /// Gets or sets the primary move recognizer.
    /// <para>
    /// Defaults to <see cref="TouchRecognizers.TouchMovedPrimary"/> which means that any primary touch move input
    /// will move the viewport.
    /// </para>
    /// </summary>
    public IEventFilter PrimaryMoveRecognizer { get; set; }

    private bool PrimaryMoveRecognized(object sender, EventArgs e)
    {
      return PrimaryMoveRecognizer.Filter(sender, e);
    }

    /// <summary>
    /// Gets or sets the primary up recognizer.
    /// <para>
    /// Defaults to <see cref="TouchRecognizers.TouchUpPrimary"/> which means that the panning or zooming by primary touch input will end
    /// when any primary up event occurs.
    /// </para>
    /// </summary>
    public IEventFilter PrimaryUpRecognizer { get; set; }

    private bool PrimaryUpRecognized(object sender, EventArgs e)
    {
      return PrimaryUpRecognizer.Filter(sender, e);
    }

    /// <summary>
    /// Gets or sets the secondary down recognizer.
    /// <para>
    /// Defaults to <see cref="TouchRecognizers.TouchDownSecondary"/> which means that any secondary touch input will
    /// make the current touch sequence a multi-touch sequence which enables zooming.
    /// </para>
    /// </summary>
    public IEventFilter SecondaryDownRecognizer { get; set; }

    private bool SecondaryDownRecognized(object sender, EventArgs e)
    {
      return SecondaryDownRecognizer.Filter(sender, e);
    }

    /// <summary>
    /// Gets or sets the secondary move recognizer.
    /// <para>
    /// Defaults to <see cref="TouchRecognizers.TouchMovedSecondary"/> which means that any secondary touch move input
    /// will affect the current pinch zoom.
    /// </para>
    /// </summary>
    public IEventFilter SecondaryMoveRecognizer { get; set; }

    private bool SecondaryMoveRecognized(object sender, EventArgs e)
    {
      return SecondaryMoveRecognizer.Filter(sender, e);
    }

    /// <summary>
    /// Gets or sets the secondary up recognizer.
    /// <para>
    /// Defaults to <see cref="TouchRecognizers.TouchUpSecondary"/> which means that zooming will end when any secondary up event occurs.
    /// </para>
    /// </summary>
    public IEventFilter SecondaryUpRecognizer { get; set; }

    private bool SecondaryUpRecognized(object sender, EventArgs e)
    {
      return SecondaryUpRecognizer.Filter(sender, e);
    }

    /// <summary>
    /// Gets or sets the weight that is used for smoothing the measured velocity of the viewport.
    /// </summary>
    [DefaultValue(0.02d)]
    public double InertiaFactor { get; set; }

    /// <summary>
    /// Gets or sets the velocity in view coordinates per second below which the inertia movement stops.
    /// </summary>
    public double InertiaThreshold { get; set; }

    /// <summary>
    /// Gets or sets the damping of the inertia movement (how fast the movement decelerates).
    /// </summary>
    public double InertiaDamping { get; set; }

    /// <summary>
    /// Determines the conditions under which panning will be performed with inertia.
    /// </summary>
    public AutoScrollInputKinds Inertia { get; set; }

    /// <summary>
    /// Determines whether this input mode will zoom if the user performs a touch pinch gesture.
    /// </summary>
    [DefaultValue(true)]
    public bool AllowPinchZoom { get; set; }

    #endregion

    /// <summary>
    /// Creates a new MoveViewportInputMode
    /// </summary>
    public MoveViewportInputMode()
    {
      DragCursor = Cursors.Hand;
      // A lost capture during a drag counts as a release, so the drag ends instead of getting
      // stuck.
      ReleasedRecognizer = EventRecognizerExtensions.Or(
        MouseRecognizers.MouseLeftReleased,
        MouseRecognizers.MouseLostCaptureDuringDrag);
      DraggedRecognizer = MouseRecognizers.MouseDragged;
      PressedRecognizer = MouseRecognizers.MouseLeftPressed;

      // Defaults: 15% of the velocity remains after one second of glide; the glide stops below 30
      // view units per second; smoothing weight 0.02.
      InertiaDamping = 0.15;
      InertiaThreshold = 30;
      InertiaFactor = 0.02;

      SecondaryUpRecognizer = TouchRecognizers.TouchUpSecondary;
      SecondaryMoveRecognizer = TouchRecognizers.TouchMovedSecondary;
      SecondaryDownRecognizer = TouchRecognizers.TouchDownSecondary;
      PrimaryUpRecognizer = TouchRecognizers.TouchUpPrimary;
      PrimaryMoveRecognizer = TouchRecognizers.TouchMovedPrimary;
      PrimaryDownRecognizer = TouchRecognizers.TouchDownPrimary;
      AllowPinchZoom = true;
      // By default only touch drags glide after release; mouse drags stop at once.
      Inertia = AutoScrollInputKinds.Touch;
    }
    #endregion

    #region properties

    /// <summary>
    /// Gets or sets the cursor that is shown while dragging.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public Cursor DragCursor { get; set; }

    /// <summary>
    /// Gets or sets the pressed recognizer.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public IEventFilter PressedRecognizer { get; set; }

    private bool PressedRecognized(object sender, EventArgs e)
    {
      return PressedRecognizer.Filter(sender, e);
    }

    /// <summary>
    /// Gets or sets the dragged recognizer.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public IEventFilter DraggedRecognizer { get; set; }

    private bool DraggedRecognized(object sender, EventArgs e)
    {
      return DraggedRecognizer.Filter(sender, e);
    }

    /// <summary>
    /// Gets or sets the released recognizer.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public IEventFilter ReleasedRecognizer { get; set; }

    private bool ReleasedRecognized(object sender, EventArgs e)
    {
      return ReleasedRecognizer.Filter(sender, e);
    }
    #endregion

    #region Control Flow

    /// <summary>
    /// Initializes the transitions for the state machine.
    /// </summary>
    protected override void ConfigureMachine(StateMachine machine, State startState, State canceledState,
                                             State stoppedState, State finishedState)
    {
      //call base
      base.ConfigureMachine(machine, startState, canceledState, stoppedState, finishedState);

      State touch0 = Machine.CreateState();
      State touch1 = Machine.CreateState();
      State secondaryMove = Machine.CreateState();
      State touch2 = Machine.CreateState();
      State inertia = Machine.CreateState();
      State mouse = Machine.CreateState();
      State primaryMove = Machine.CreateState();


      #region Mouse drag

      Machine.AddTransition(
        Machine.StartState,
        mouse,
        PressedRecognized,
        BeginMouseDrag);

      Machine.AddTransition(
        mouse,
        primaryMove,
        DraggedRecognized,
        Begin);

      Machine.AddTransition(
        mouse,
        Machine.StartState,
        ReleasedRecognized,
        EndClick);

      Machine.AddTransition(
        mouse,
        Machine.StartState,
        CancelEventRecognizer);

      Machine.AddTransition(
        primaryMove,
        primaryMove,
        DraggedRecognized,
        ContinueDrag);

      Machine.AddTransition(
        primaryMove,
        Machine.StartState,
        ReleaseOrReset,
        End);

      Machine.AddTransition(
        primaryMove,
        inertia,
        ReleasedRecognized,
        StartInertia);

      Machine.AddTransition(
        primaryMove,
        Machine.StartState,
        CancelEventRecognizer,
        Canceled);

      Machine.AddTransition(
        primaryMove,
        Machine.StartState,
        StopEventRecognizer,
        End);

      #endregion

      #region Touch drag or pinch with two fingers

      // wait for touch down
      /////////////////////////
      Machine.AddTransition(
        Machine.StartState,
        touch0,
        PrimaryDownRecognized,
        SaveTouchPointInitialState);

      Machine.AddTransition(
        touch0,
        StartState,
        CancelEventRecognizer);

      Machine.AddTransition(
        touch0,
        StartState,
        CancelTouchStartRecognizer);

      Machine.AddTransition(
        touch0,
        touch1,
        PrimaryMoveRecognized,
        TouchScrollStart2);

      Machine.AddTransition(
        touch0,
        Machine.StartState,
        PrimaryUpRecognized);

      Machine.AddTransition(
        touch0,
        touch2,
        SecondaryDownRecognized,
        TouchScrollSecondaryDragStart);

      Machine.AddTransition(
        Machine.StartState,
        touch0,
        PrimaryDownRecognized,
        SaveTouchPointInitialState);

      Machine.AddTransition(
        touch0,
        StartState,
        CancelEventRecognizer);

      Machine.AddTransition(
        touch0,
        StartState,
        CancelTouchStartRecognizer);

      Machine.AddTransition(
        touch0,
        touch1,
        PrimaryMoveRecognized,
        TouchScrollStart2);

      Machine.AddTransition(
        touch0,
        Machine.StartState,
        PrimaryUpRecognized);

      Machine.AddTransition(
        touch0,
        touch2,
        SecondaryDownRecognized,
        TouchScrollSecondaryDragStart);

      /////////////////////////
      Machine.AddTransition(
        touch1,
        StartState,
        CancelEventRecognizer,
        Canceled);

      Machine.AddTransition(
        touch1,
        startState,
        PrimaryReleasedOrReset,
        DoubleTouchScroll_mouse);

      Machine.AddTransition(
        touch1,
        inertia,
        PrimaryUpRecognized,
        StartInertia);

      Machine.AddTransition(
        touch1,
        touch1,
        PrimaryMoveRecognized,
        DoubleTouchScroll);

      Machine.AddTransition(
        touch1,
        touch2,
        SecondaryDownRecognized,
        TouchScrollSecondaryDragStart);

      Machine.AddTransition(
        touch1,
        Machine.StartState,
        StopEventRecognizer,
        DoubleTouchScroll_mouse);

      /////////////////////////
      Machine.AddTransition(
        secondaryMove,
        StartState,
        CancelEventRecognizer,
        Canceled);

      Machine.AddTransition(
        secondaryMove,
        startState,
        SecondaryReleaseOrReset,
        DoubleTouchScroll2_mouse);

      Machine.AddTransition(
        secondaryMove,
        inertia,
        SecondaryUpRecognized,
        StartInertia);

      Machine.AddTransition(
        secondaryMove,
        secondaryMove,
        SecondaryMoveRecognized,
        DoubleTouchScroll2);

      Machine.AddTransition(
        secondaryMove,
        touch2,
        PrimaryDownRecognized,
        TouchScrollSecondaryStart);

      Machine.AddTransition(
        secondaryMove,
        Machine.StartState,
        StopEventRecognizer,
        DoubleTouchScroll2_mouse);

      /////////////////////////
      Machine.AddTransition(
        inertia,
        startState,
        CancelEventRecognizer,
        InertiaCanceled);

      Machine.AddTransition(
        inertia,
        startState,
        StopEventRecognizer,
        EndInertia);

      // Pressing the mouse during a glide stops it and starts a new mouse drag.
      Machine.AddTransition(
        inertia,
        mouse,
        PressedRecognized,
        MouseDragStart_mouse);

      Machine.AddTransition(
        inertia,
        touch1,
        PrimaryDownRecognized,
        TouchScrollStart_mouse);

      Machine.AddTransition(
        inertia,
        secondaryMove,
        SecondaryDownRecognized,
        TouchScrollSecondaryStart_mouse);

      // Ends the glide as soon as the velocity is at or below the threshold.
      Machine.AddTransition(
        inertia,
        startState,
        RecognizerFactory.Create(new EventFilterPredicate(IsInertiaThresholdCrossed)),
        EndInertia);

      /////////////////////////
      Machine.AddTransition(
        touch2,
        StartState,
        CancelEventRecognizer,
        Canceled);

      Machine.AddTransition(
        touch2,
        touch2,
        PrimaryMoveRecognized,
        TouchScrollSecondaryDrag);

      Machine.AddTransition(
        touch2,
        touch2,
        SecondaryMoveRecognized,
        TouchScrollSecondaryDrag2);

      Machine.AddTransition(
        touch2,
        touch1,
        SecondaryUpRecognized,
        SecondaryDragFinish);

      Machine.AddTransition(
        touch2,
        secondaryMove,
        PrimaryUpRecognized,
        TouchScrollSecondaryDragFinish);

      Machine.AddTransition(
        touch2,
        Machine.StartState,
        StopEventRecognizer,
        End);
      #endregion
    }

    private void Canceled(Transition transition)
    {
      OnDragCanceling(CreateEventArgs());
      OnCleanUp();
      OnDragCanceled(CreateEventArgs());
    }

    private void EndClick(Transition transition)
    {
      OnCleanUp();
    }

    private void InertiaCanceled(Transition transition)
    {
      // A cancelled glide is ended like a normal drag first, then the canceled event is raised.
      EndInertia(transition);
      OnCanceled(CreateEventArgs());
    }

    /// <summary>
    /// Gets or sets the recognizer that aborts a touch sequence before any scroll has started.
    /// </summary>
    internal IEventFilter CancelTouchStartRecognizer
    {
      get { return cancelTouchStartRecognizer; }
      set { cancelTouchStartRecognizer = value; }
    }

    /// <summary>
    /// Takes a mouse release when mouse inertia is off, or when the velocity is already at or below
    /// the threshold. It is registered before the release-to-inertia transition, which receives the
    /// other releases.
    /// </summary>
    private bool ReleaseOrReset(object sender, EventArgs e)
    {
      if (ReleasedRecognizer.Filter(sender, e))
      {
        if ((Inertia & AutoScrollInputKinds.Mouse) == 0)
        {
          return true;
        }
        return IsInertiaThresholdCrossed(sender, e);
      }
      return false;
    }

    /// <summary>
    /// Same rule as ReleaseOrReset, but for the primary touch and touch inertia.
    /// </summary>
    private bool PrimaryReleasedOrReset(object sender, EventArgs e)
    {
      if (PrimaryUpRecognizer.Filter(sender, e))
      {
        if ((Inertia & AutoScrollInputKinds.Touch) == 0)
        {
          return true;
        }
        return IsInertiaThresholdCrossed(sender, e);
      }
      return false;
    }

    /// <summary>
    /// Same rule as ReleaseOrReset, but for the secondary touch and touch inertia.
    /// </summary>
    private bool SecondaryReleaseOrReset(object sender, EventArgs e)
    {
      if (SecondaryUpRecognizer.Filter(sender, e))
      {
        if ((Inertia & AutoScrollInputKinds.Touch) == 0)
        {
          return true;
        }
        return IsInertiaThresholdCrossed(sender, e);
      }
      return false;
    }

    #region Hacks for the pinch zoom

    private void SaveTouchPointInitialState(Transition transition)
    {
      // Location is the world point, and Device.LastViewCoordinate is the view point. The pinch
      // needs both: world points to keep under the fingers and view points to measure the finger
      // spacing.
      var touch2DEventArgs = LastTouch2DEventArgs;
      primaryLocation = touch2DEventArgs.Location;
      primaryDevice = touch2DEventArgs.Device.LastViewCoordinate;
      primaryStartDevice = LastTouch2DEventArgs.Device.LastViewCoordinate;
      // Starting a new touch discards any velocity left from a previous gesture.
      ResetInertia();
    }

    private void SaveSecondTouchPointInitialState()
    {
      var touch2DEventArgs = LastTouch2DEventArgs;
      secondaryLocation = touch2DEventArgs.Location;
      secondaryDevice = touch2DEventArgs.Device.LastViewCoordinate;
      secondaryStartDevice = LastTouch2DEventArgs.Device.LastViewCoordinate;
      ResetInertia();
    }

    private void ResetInertia()
    {
      lastVelocity = new PointD(0, 0);
      // The velocity is measured from this view point and time, so both are reset together.
      lastCanvasViewPoint = Canvas.ViewPoint;
      lastTime = DateTime.Now;
    }

    private void TouchScrollStart2(Transition transition)
    {
      // The first primary move both starts the drag (events, ownership, AutoDrag off) and applies
      // that move.
      Begin(transition);
      DoubleTouchScroll(transition);
    }

    private void DoubleTouchScroll(Transition transition)
    {
      var touch2DEventArgs = LastTouch2DEventArgs;
      primaryDevice = touch2DEventArgs.Device.LastViewCoordinate;
      // This is the world offset between the press point and the finger's current world point.
      // Moving by it keeps the touched point under the finger.
      UpdateViewport(primaryLocation - touch2DEventArgs.Location);
      ComputeInertia();
    }

    private void DoubleTouchScroll2(Transition transition)
    {
      var touch2DEventArgs = LastTouch2DEventArgs;
      secondaryDevice = touch2DEventArgs.Device.LastViewCoordinate;
      UpdateViewport(secondaryLocation - touch2DEventArgs.Location);
      ComputeInertia();
    }

    private void DoubleTouchScroll_mouse(Transition transition)
    {
      DoubleTouchScroll(transition);
      // Ends a touch drag without inertia. The last move is applied before the drag is ended.
      End(transition);
    }

    private void DoubleTouchScroll2_mouse(Transition transition)
    {
      DoubleTouchScroll2(transition);
      // Ends the remaining finger's drag without inertia, as DoubleTouchScroll_mouse does.
      End(transition);
    }

    private void TouchScrollSecondaryStart(Transition transition)
    {
      primaryLocation = LastTouch2DEventArgs.Location;
      // The primary finger came down again while the secondary was held. Both start points are
      // re-based here so the zoom ratio starts at 1 from the current zoom.
      primaryStartDevice = primaryDevice = LastTouch2DEventArgs.Device.LastViewCoordinate;
      secondaryStartDevice = secondaryDevice;
      // The pinch scales from the zoom at the start of this two-finger phase, not from the zoom at
      // each step.
      velocityCurrentZoom = Canvas.Zoom;
    }

    private void TouchScrollSecondaryDragStart(Transition transition)
    {
      // The second finger joins: its start point and the primary's current point form the
      // reference spacing for the ratio.
      secondaryStartDevice = secondaryDevice = LastTouch2DEventArgs.Device.LastViewCoordinate;
      secondaryLocation = LastTouch2DEventArgs.Location;
      primaryStartDevice = primaryDevice;
      velocityCurrentZoom = Canvas.Zoom;
    }

    private void TouchScrollSecondaryDrag(Transition transition)
    {
      // The primary finger moved; its view position is stored and the secondary finger's last
      // known position is used.
      Zoom(primaryDevice = LastTouch2DEventArgs.Device.LastViewCoordinate, secondaryDevice);
    }

    private void TouchScrollSecondaryDrag2(Transition transition)
    {
      Zoom(primaryDevice, secondaryDevice = LastTouch2DEventArgs.Device.LastViewCoordinate);
    }

    private void TouchScrollSecondaryDragFinish(Transition transition)
    {
    }

    private void SecondaryDragFinish(Transition transition)
    {
    }

    private void StartInertia(Transition transition)
    {
      // Only one animator may run; any earlier glide is cancelled before a new one starts.
      StopInertia();
      inertiaAnimator = new AnimationController(Canvas) { UseWaitInputMode = false, AnimationPriority = DispatcherPriority.Input };
      // The glide runs for at most 10 seconds; ApplyInertia normally ends it earlier once the
      // velocity is below the threshold.
      inertiaAnimator.Animate(new AnimationStepHandler(ApplyInertia), TimeSpan.FromSeconds(10));
    }

    private void ApplyInertia(double durationInSeconds)
    {
      NextInertiaStep();
      // stop once the velocity has dropped below the inertia threshold
      if (IsInertiaThresholdCrossed(null, null))
      {
        // If the machine cannot stop normally, the glide is cancelled so the animator does not
        // keep the mode alive.
        if (!Stop()) Cancel();
      }
    }

    private void EndInertia(Transition transition)
    {
      End(transition);
    }

    private void TouchScrollStart_mouse(Transition transition)
    {
      // A touch during a glide stops the glide and continues straight into a touch drag.
      StopInertia();
      SaveTouchPointInitialState(transition);
    }

    private void MouseDragStart_mouse(Transition transition)
    {
      StopInertia();
      BeginMouseDrag(transition);
    }

    private void StopInertia()
    {
      if (inertiaAnimator != null)
      {
        inertiaAnimator.CancelAll();
        inertiaAnimator = null;
      }
    }

    private void TouchScrollSecondaryStart_mouse(Transition transition)
    {
      StopInertia();
      SaveSecondTouchPointInitialState();
    }
    #endregion

    private void NextInertiaStep()
    {
      DateTime now = DateTime.Now;
      TimeSpan timeSpan = now.Subtract(lastTime);
      // Same 1 ms floor as in ComputeInertia, so a frame with no elapsed time still advances a
      // little.
      double seconds = Math.Max(0.001, timeSpan.TotalSeconds);

      PointD distanceSinceLastTest = lastVelocity*seconds;
      UpdateViewport(distanceSinceLastTest);
      // InertiaDamping is the fraction of velocity left after one second. With 0.15, half a second
      // leaves about 0.39 and a full second leaves 0.15, whatever the frame rate.
      lastVelocity *= Math.Pow(InertiaDamping, seconds);
      lastTime = now;
    }

    private bool IsInertiaThresholdCrossed(object sender, EventArgs e)
    {
      // InertiaThreshold is in view units per second and the velocity is in world units, so the
      // threshold is divided by the zoom. For example, 30 at zoom 2 means the glide stops at or
      // below 15 world units per second. The sender and event arguments are not used, so the
      // animation step calls this with nulls.
      return lastVelocity.VectorLength <= InertiaThreshold / Canvas.Zoom;
    }

    public override void Run(object source, EventArgs e)
    {
      // While this mode is changing the viewport itself, mouse and touch events are swallowed so a
      // viewport change cannot re-enter the drag or pinch logic. Other events still reach the
      // state machine.
      if (!(inControlledDrag && (e is MouseInputEventArgs || e is Touch2DEventArgs)))
      {
        base.Run(source, e);
      }
    }

    private void UpdateViewport(PointD distanceSinceLastTest)
    {
      // Re-entrancy guard; the flag is cleared in finally so an exception from the canvas cannot
      // leave the mode muted.
      if (inControlledDrag)
        return;
      inControlledDrag = true;
      try
      {
        // The distance is in world units; multiplying by the zoom gives view pixels. Moves of one
        // pixel or less on both axes are ignored. For example, at zoom 2 a shift of 0.4 world
        // units is 0.8 px and is skipped.
        if (Math.Abs(distanceSinceLastTest.X * Canvas.Zoom) > 1 || Math.Abs(distanceSinceLastTest.Y * Canvas.Zoom) > 1)
        {
          RectD newViewport = Canvas.Viewport;
          newViewport.X += distanceSinceLastTest.X;
          newViewport.Y += distanceSinceLastTest.Y;
          // If the constraint changed the viewport, the clamped rectangle is applied; otherwise
          // the plain view point shift is used.
          RectD appliedViewport = Canvas.Limiter.FitViewport(Canvas, newViewport);
          if (appliedViewport != newViewport)
            Canvas.ZoomToRectangle(appliedViewport);
          else
            Canvas.ViewPoint += distanceSinceLastTest;
        }
      }
      finally
      {
        inControlledDrag = false;
      }
    }

    private void Zoom(PointD primaryLocationDevice, PointD secondaryLocationDevice)
    {
      if (inControlledDrag)
        return;

      PointD primaryStart = primaryStartDevice;
      PointD secondaryStart = secondaryStartDevice;
      // primaryLocation and secondaryLocation are world coordinates saved when each finger went
      // down; the view coordinates (the *Device fields) are what the fingers report now.
      PointD primaryWorld = primaryLocation;
      PointD secondaryWorld = secondaryLocation;
      PointD newOffset = secondaryLocationDevice - primaryLocationDevice;
      PointD oldOffset = secondaryStart - primaryStart;
      // Ratio of the current finger spacing to the spacing when the pinch began, both in view
      // coordinates. For example, a spacing of 100 that grows to 150 gives 1.5, and a start zoom
      // of 2 becomes 3. If both start points coincide, the divisor is zero and the ratio is not a
      // finite number.
      double zoomRatio = newOffset.VectorLength / oldOffset.VectorLength;

      // the desired zoom value is scaled relatively to the zoom value when the fingers first got to the screen
      double newZoom = AllowPinchZoom ? velocityCurrentZoom * zoomRatio : Canvas.Zoom;
      try
      {
        // Set before the zoom changes so that mouse or touch events raised meanwhile are dropped
        // by Run and not fed back into the state machine.
        inControlledDrag = true;
        Canvas.Zoom = newZoom;

        // calculate the necessary view point change ...
        PointD currentPrimaryWorld = Canvas.ViewToWorld(primaryLocationDevice);
        PointD currentSecondaryWorld = Canvas.ViewToWorld(secondaryLocationDevice);

        // ... so that the world locations first touched stay under the fingers
        PointD primaryCorrection = primaryWorld - currentPrimaryWorld;
        PointD secondaryCorrection = secondaryWorld - currentSecondaryWorld;

        double mergeFactor;
        double primaryDistance = (primaryStart - primaryLocationDevice).VectorLength;
        double secondaryDistance = (secondaryStart - secondaryLocationDevice).VectorLength;
        if (primaryDistance == 0)
        {
          // the primary touch has not moved, so its world location is kept
          mergeFactor = 1d;
        }
        else
        {
          // The finger that moved less gets the larger weight, so it stays anchored. For example,
          // primary moved 30 and secondary 10: the factor is 10/40 = 0.25, so 25% of the primary
          // correction and 75% of the secondary correction are applied. If only the secondary has
          // not moved, the factor is 0 and the secondary world point is kept exactly.
          mergeFactor = secondaryDistance / (secondaryDistance + primaryDistance);
        }
        PointD distanceFinal = primaryCorrection * mergeFactor + (1 - mergeFactor) * secondaryCorrection;
        RectD newViewport = new RectD(Canvas.ViewPoint + distanceFinal, Canvas.Viewport.Size);
        // The constraining strategy may clamp the viewport. A clamped result is applied whole;
        // otherwise only the view point shifts, which keeps the new zoom.
        RectD appliedViewport = Canvas.Limiter.FitViewport(Canvas, newViewport);
        if (appliedViewport != newViewport)
          Canvas.ZoomToRectangle(appliedViewport);
        else
          Canvas.ViewPoint += distanceFinal;
      }
      finally
      {
        inControlledDrag = false;
      }
    }

    /// <summary>
    /// Updates the velocity estimate from the change of the view point since the last call.
    /// </summary>
    private void ComputeInertia()
    {
      if (inControlledDrag)
      {
        return;
      }

      PointD now = Canvas.ViewPoint;

      // With inertia disabled the velocity stays zero, so the threshold check always reports that
      // it has been crossed.
      if (Inertia == AutoScrollInputKinds.Never)
      {
        lastVelocity.X = 0;
        lastVelocity.Y = 0;
        return;
      }
      // as this method may be called everytime an event occurs,  
      // velocity details are usually updated in very small time intervals.
      // thus, it may happen that consecutive calls have identical timestamps.
      // it usually only occurs in tests and is very unlikely in a real world setting
      DateTime oldTime = lastTime;
      DateTime newTime = lastTime = DateTime.Now;
      PointD oldLocation = lastCanvasViewPoint;
      TimeSpan timeSpan = newTime.Subtract(oldTime);
      // Clamped to 1 ms so that equal timestamps cannot divide by zero.
      double seconds = Math.Max(0.001, timeSpan.TotalSeconds);
      // Velocity is in world units per second, measured from the view point change since the
      // previous sample.
      PointD currentVelocity = new PointD((now - oldLocation) / seconds);

      // Exponential smoothing that does not depend on the event rate: the old velocity keeps the
      // weight InertiaFactor^seconds. With the default 0.02 and 0.1 s between events, 0.02^0.1 ≈
      // 0.68, so the new estimate is 68% old velocity plus 32% measured velocity.
      double currentWeight = Math.Pow(InertiaFactor, seconds);
      lastVelocity = lastVelocity * currentWeight + (1 - currentWeight) * currentVelocity;
      lastCanvasViewPoint = now;
    }

    public override void Cancel()
    {
      // Cleanup runs before the base cancel so that the cursor, ownership, animator and AutoDrag
      // are reset whatever state the machine was in.
      OnCleanUp();
      base.Cancel();
    }

    private void OnCleanUp()
    {
      // Restores AutoDrag exactly once per drag.
      if (autoDragChanged)
      {
        Canvas.AutoDrag = autoDrag;
        autoDragChanged = false;
      }

      StopInertia();
      PreferredCursor = null;
      ReleaseOwnership();
    }

    /// <summary>
    /// AutoDrag is turned off for the duration of the drag and its previous value is remembered;
    /// OnCleanUp restores it only when this flag is set, so a cleanup without a drag leaves the
    /// canvas setting alone.
    /// </summary>
    private void DragStart()
    {
      OnDragStarting(CreateEventArgs());
      RequestOwnership();
      autoDrag = Canvas.AutoDrag;
      autoDragChanged = true;
      Canvas.AutoDrag = false;
      OnDragStarted(CreateEventArgs());
    }

    private void SetDragCursor()
    {
      PreferredCursor = DragCursor;
    }

    /// <summary>
    /// Remembers the mouse location where the drag starts and shows the drag cursor.
    /// </summary>
    protected virtual void BeginMouseDrag(Transition transition)
    {
      // Only the press location is stored; the drag itself begins on the first dragged event, so a
      // plain click raises no drag events.
      moveStart = LastMouse2DEventArgs.Location;
      SetDragCursor();
    }

    /// <summary>
    /// Starts the drag operation.
    /// </summary>
    protected virtual void Begin(Transition transition)
    {
      DragStart();
      // The velocity measurement starts from the point where the drag began.
      ResetInertia();
    }

    /// <summary>
    /// Moves the viewport while the mouse is dragged.
    /// </summary>
    protected virtual void ContinueDrag(Transition transition)
    {
      OnDragging(CreateEventArgs());
      DragByMouse();
      ComputeInertia();
      OnDragged(CreateEventArgs());
    }
    #endregion

    #region Events

    /// <summary>
    /// Raises the <see cref="Dragged"/> event.
    /// </summary>
    /// <param name="inputModeEventArgs">Gives additional information regarding this event.</param>
    protected virtual void OnDragged([NotNull] InputContextEventArgs inputModeEventArgs)
    {
      if (Dragged != null) Dragged(this, inputModeEventArgs);
    }

    /// <summary>
    /// Raises the <see cref="Dragging"/> event.
    /// </summary>
    /// <param name="inputModeEventArgs">Gives additional information regarding this event.</param>
    protected virtual void OnDragging([NotNull] InputContextEventArgs inputModeEventArgs)
    {
      if (Dragging != null) Dragging(this, inputModeEventArgs);
    }

    /// <summary>
    /// Occurs before the viewport is moved during a drag.
    /// </summary>
    public event EventHandler<InputContextEventArgs> Dragging;

    /// <summary>
    /// Occurs after the viewport has been moved during a drag.
    /// </summary>
    public event EventHandler<InputContextEventArgs> Dragged;

    /// <summary>
    /// Occurs when a drag operation is about to end.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragFinishing;

    /// <summary>
    /// Occurs when a drag operation has ended.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragFinished;

    /// <summary>
    /// Occurs when a drag operation is about to start.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragStarting;

    /// <summary>
    /// Occurs when a drag operation has started.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragStarted;

    /// <summary>
    /// Occurs when a drag operation has been canceled.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragCanceled;

    /// <summary>
    /// Occurs immediately before a drag operation is canceled.
    /// </summary>
    public event EventHandler<InputContextEventArgs> DragCanceling;

    /// <summary>
    /// Raises the <see cref="DragStarting"/> event.
    /// </summary>
    /// <param name="inputModeEventArgs">Gives additional information regarding this event.</param>
    protected virtual void OnDragStarting([NotNull] InputContextEventArgs inputModeEventArgs)
    {
      if (DragStarting != null) DragStarting(this, inputModeEventArgs);
    }

    /// <summary>
    /// Raises the <see cref="DragStarted"/> event.
    /// </summary>
    /// <param name="inputModeEventArgs">Gives additional information regarding this event.</param>
    protected virtual void OnDragStarted([NotNull] InputContextEventArgs inputModeEventArgs)
    {
      if (DragStarted != null) DragStarted(this, inputModeEventArgs);
    }

    /// <summary>
    /// Raises the <see cref="DragFinished"/> event.
    /// </summary>
    /// <param name="inputModeEventArgs">Gives additional information regarding this event.</param>
    protected virtual void OnDragFinished([NotNull] InputContextEventArgs inputModeEventArgs)
    {
      if (DragFinished != null) DragFinished(this, inputModeEventArgs);
    }

    /// <summary>
    /// Raises the <see cref="DragFinishing"/> event.
    /// </summary>
    /// <param name="inputModeEventArgs">Gives additional information regarding this event.</param>
    protected virtual void OnDragFinishing(InputContextEventArgs inputModeEventArgs)
    {
      if (DragFinishing != null) DragFinishing(this, inputModeEventArgs);
    }

    /// <summary>
    /// Raises the <see cref="DragCanceled"/> event.
    /// </summary>
    /// <param name="inputModeEventArgs">Gives additional information regarding this event.</param>
    protected virtual void OnDragCanceled([NotNull] InputContextEventArgs inputModeEventArgs)
    {
      if (DragCanceled != null) DragCanceled(this, inputModeEventArgs);
    }

    /// <summary>
    /// Raises the <see cref="DragCanceling"/> event.
    /// </summary>
    /// <param name="inputModeEventArgs">Gives additional information regarding this event.</param>
    protected virtual void OnDragCanceling(InputContextEventArgs inputModeEventArgs)
    {
      if (DragCanceling != null) DragCanceling(this, inputModeEventArgs);
    }

    private void DragByMouse()
    {
      if (!inControlledDrag)
      {
        // moveStart is the world point under the cursor at press time. Shifting the view by its
        // difference to the current world location puts that point back under the cursor, so the
        // offset is always measured from the fixed start and never accumulates.
        PointD viewPointOffset = moveStart - LastMouse2DEventArgs.Location;
        UpdateViewport(viewPointOffset);
      }
    }

    /// <summary>
    /// Ends the drag operation.
    /// </summary>
    protected virtual void End(Transition transition)
    {
      // The order is Finishing event, then cleanup (cursor, ownership, glide, AutoDrag), then
      // Finished.
      OnDragFinishing(CreateEventArgs());
      OnCleanUp();
      OnDragFinished(CreateEventArgs());
    }

    /// <summary>
    /// Installs this mode and remembers the auto drag setting of the canvas.
    /// </summary>
    public override void Install(IInputModeContext context)
    {
      base.Install(context);
      // The canvas AutoDrag value is captured at install so it is known before any drag.
      autoDrag = context.CanvasControl.AutoDrag;
    }
    #endregion
  }
}
