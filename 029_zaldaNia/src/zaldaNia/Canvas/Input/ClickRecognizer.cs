using System;
using System.Collections.Generic;
using System.Windows.Input;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Dispatches single and double click events for mouse clicks.
    /// </summary>
    public class ClickRecognizer : StateMachineInputMode
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="ClickRecognizer"/> class.
        ///</summary>
        public ClickRecognizer()
        {
            heapPosition = new Point(0, 0);
        }

        /// <summary>
        /// Occurs if a left (or the active) button was clicked resp. double clicked which results in a click event (any mouse
        /// button was released and the click point remained nearly unchanged).
        /// Depending on <see cref="ClickHandling"/> setting, either a single or both single and double click events 
        /// will be raised.
        /// If this event handler calls <code>args.Handled = true</code> the event will not be offered to other buttons.
        /// Note that this is <b>not the same</b> completely as <see cref="DoubleClicked"/> event!
        /// </summary>
        /// <description>
        /// This event combines left, right (and all other mouse buttons) event notifications.
        /// </description>
        public event EventHandler<MouseInputEventArgs2> Clicked;

        /// <summary>
        /// Occurs if a left button was clicked resp. double clicked which results in a click event (left mouse
        /// button was released and the click point remained nearly unchanged).
        /// Depending on <see cref="ClickHandling"/> setting, either a single or both single and double click events 
        /// will be raised.
        /// If this event handler calls <code>args.Handled = true</code> the event will not be offered to other buttons.
        /// Note that this is <b>not the same</b> completely as <see cref="DoubleClicked"/> event!
        /// </summary>
        /// <description>
        /// This event is raised in addition to <see ref="Clicked"/> event.
        /// </description>
        public event EventHandler<MouseInputEventArgs2> LeftClicked;

        /// <summary>
        /// Occurs if a right button was clicked resp. double clicked which results in a click event (right mouse
        /// button was released and the click point remained nearly unchanged).
        /// Depending on <see cref="ClickHandling"/> setting, either a single or both single and double click events 
        /// will be raised.
        /// If this event handler calls <code>args.Handled = true</code> the event will not be offered to other buttons.
        /// Note that this is <b>not the same</b> completely as <see cref="DoubleClicked"/> event!
        /// </summary>
        /// <description>
        /// This event is raised in addition to <see ref="Clicked"/> event.
        /// </description>
        public event EventHandler<MouseInputEventArgs2> RightClicked;

        /// <summary>
        /// Occurs if a left (or the active) button was double clicked and the second mouse down click was released and the
        /// click point remained nearly unchanged.
        /// If this event handler calls <code>args.Handled = true</code> the event will not be offered to other buttons.
        /// Note that this is <b>not the same</b> completely as <see cref="Clicked"/> event!
        /// </summary>
        /// <description>
        /// This event combines left, right (and all other mouse buttons) event notifications.
        /// </description>
        public event EventHandler<MouseInputEventArgs2> DoubleClicked;

        /// <summary>
        /// Occurs if a left button was double clicked and the second mouse click was released and the
        /// click point remained nearly unchanged.
        /// If this event handler calls <code>args.Handled = true</code> the event will not be offered to other buttons.
        /// Note that this is <b>not the same</b> completely as <see cref="LeftClicked"/> event!
        /// </summary>
        /// <description>
        /// This event is raised in addition to <see ref="DoubleClicked"/> event.
        /// </description>
        public event EventHandler<MouseInputEventArgs2> LeftDoubleClicked;

        /// <summary>
        /// Occurs if a right button was double clicked and the second mouse click was released and the
        /// click point remained nearly unchanged.
        /// If this event handler calls <code>args.Handled = true</code> the event will not be offered to other buttons.
        /// Note that this is <b>not the same</b> completely as <see cref="RightClicked"/> event!
        /// </summary>
        /// <description>
        /// This event is raised in addition to <see ref="DoubleClicked"/> event.
        /// </description>
        public event EventHandler<MouseInputEventArgs2> RightDoubleClicked;

        /// <summary>
        /// Gets/Sets how single and double click events are dispatched.
        /// </summary>
        public DoubleClickMode ClickHandling
        {
            get { return clickHandlingMode; }
            set
            {
                if (clickHandlingMode != value)
                {
                    clickHandlingMode = value;
                    // Restarting drops any half recognized click, because the new mode needs
                    // different states.
                    RaiseReset();
                }
            }
        }

        /// <summary>
        /// Get/Sets a <see cref="IHitTestable"/> that defines locations where clicks may start.
        /// If no hit testable is given, a click may start everywhere.
        /// </summary>
        public IHitTestable ValidClickHitTestable
        {
            get { return validClickHitTestable; }
            set { validClickHitTestable = value; }
        }

        /// <summary>
        /// Gets or sets if the mode listens for left clicks.
        /// </summary>
        /// <remarks>If <see cref="ActiveButtons"/> contains <see cref="MouseButtonFlags.Left"/>, this property returns
        /// <c>true</c> on read. On write access the ActiveButtons are set to the left button or, for <c>false</c>,
        /// to the right button.</remarks>
        [System.ComponentModel.DefaultValue(true)]
        public bool LeftClick
        {
            get { return (ActiveButtons & MouseButtonFlags.Left) == MouseButtonFlags.Left; }
            set { ActiveButtons = value ? MouseButtonFlags.Left : MouseButtonFlags.Right; }
        }

        ///<summary>
        /// Gets or sets if clicks are recognized by the double click recognizer of the mouse recognizers.
        ///</summary>
        /// <remarks>
        /// This property is deprecated. Register to the <see cref="Clicked"/> event to handle all clicks and
        /// <see cref="ClickHandling"/> to specify what mode of clicks you are interested in: single, double or both types.
        /// </remarks>
        [Obsolete("Use ClickHandlingMode property and DoubleClicked event instead.")]
        [System.ComponentModel.DefaultValue(false)]
        public bool LegacyClickMode
        {
            get { return legacyClickMode; }
            set { legacyClickMode = value; }
        }

        /// <summary>
        /// Determines if ownership of the input mutex is requested and released again before a click is dispatched.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool RequestMutextOnClick
        {
            get { return requestMutextOnClick; }
            set { requestMutextOnClick = value; }
        }

        /// <summary>
        /// Gets or sets the buttons that are currently active to be further processed by subclasses.
        /// Subclasses should only work for the currently active buttons.
        /// </summary>
        public MouseButtonFlags ActiveButtons
        {
            get { return activeButtons; }
            set { activeButtons = value; }
        }

        /// <summary>
        /// Configures the states and transitions that recognize single and double clicks.
        /// </summary>
        /// <param name="machine">The associated state machine.</param>
        /// <param name="startState">The state of the machine before any transition</param>
        /// <param name="canceledState">The outgoing state upon cancel events</param>
        /// <param name="stoppedState">The outgoing state upon stop events</param>
        /// <param name="finishedState">The top level finish state</param>
        protected override void ConfigureMachine(
            StateMachine machine,
            State startState,
            State canceledState,
            State stoppedState,
            State finishedState)
        {
            base.ConfigureMachine(machine, startState, canceledState, stoppedState, finishedState);

            // Three extra states: pressed (button down, no release yet), released (button up,
            // click not yet classified) and waitingForDoubleClick (single click held back until
            // the double click timer fires).
            State pressed = Machine.CreateState();
            State released = Machine.CreateState();
            State waitingForDoubleClick = Machine.CreateState();

            IEventFilter btnDown = CreatePressRecognizer();
            IEventFilter btnUp = CreateReleaseRecognizer();
            IEventFilter click = CreateClickRecognizer();
            IEventFilter sameButtonClick = CreateSameButtonClickRecognizer();
            IEventFilter otherButtonClick = CreateOtherButtonClickRecognizer();

            State focusClick = Machine.CreateState();
            // With SwallowFocusClick on, the synthetic focus event moves to focusClick and starts
            // timer 1 for 100 ms; no press transition leaves focusClick, so the click that gave
            // the focus is not recognized.
            Machine.AddTransition(Machine.StartState, focusClick,
                new EventFilterPredicate(CanvasHandleGotFocus), CreateTimerStartTransition(TimeSpan.FromMilliseconds(100), 1));
            // Timer 1 firing, or any mouse move, ends the swallow window and recognition resumes
            // from the start state.
            Machine.AddTransition(focusClick, Machine.StartState,
                CreateTimerEventRecognizer(1), (TransitionHandler)null);
            Machine.AddTransition(focusClick, Machine.StartState, MouseRecognizers.MouseMovedOrDragged);
            Machine.AddTransition(focusClick, canceledState, CancelEventRecognizer, new TransitionHandler(Cancel));

            // A click only counts if its press is accepted by IsPressedOnValidTarget; presses
            // elsewhere leave the machine in the start state.
            Machine.AddTransition(Machine.StartState, pressed, btnDown, new TransitionHandler(Begin));

            Machine.AddTransition(pressed, released, btnUp);
            // A second press before the release restarts the click at the new location, because
            // Begin resets the stored position and pending clicks.
            Machine.AddTransition(pressed, pressed, btnDown, new TransitionHandler(Begin));
            Machine.AddTransition(pressed, Machine.StartState, MouseRecognizers.MouseLostCaptureDuringDrag);
            // Moving or dragging while pressed drops the click; it is treated as a drag, not a
            // click.
            Machine.AddTransition(pressed, Machine.StartState, MouseRecognizers.MouseMovedOrDragged);

            // DoubleClickOnly mode: a single click is not raised right away but stored in
            // touchedPoints, and timer 2 is started.
            Machine.AddTransition(released, waitingForDoubleClick,
                new EventFilterPredicate((src, e) => click.Filter(src, e) && ClickHandling == DoubleClickMode.DoubleClickOnly),
                new TransitionHandler(StartDoubleClickTimer));

            // Each of these exits (timer 2 firing, a drag, moving too far, a stop event) raises
            // the held-back single click, because no second click of the same button can follow
            // any more.
            Machine.AddTransition(waitingForDoubleClick, Machine.StartState, CreateTimerEventRecognizer(2),
                new TransitionHandler(DoubleClickScheduled));
            Machine.AddTransition(waitingForDoubleClick, Machine.StartState, MouseRecognizers.MouseDragged,
                new TransitionHandler(DoubleClickScheduled));
            Machine.AddTransition(waitingForDoubleClick, Machine.StartState, new EventFilterPredicate(TouchIsOutOfTouchSensitiveArea),
                new TransitionHandler(DoubleClickScheduled));
            Machine.AddTransition(waitingForDoubleClick, Machine.StartState, StopEventRecognizer,
                new TransitionHandler(DoubleClickScheduled));
            // A click of another button raises the pending click of the first button and then
            // holds back the new click with a fresh timer, so the state loops on itself.
            Machine.AddTransition(waitingForDoubleClick, waitingForDoubleClick, otherButtonClick, new TransitionHandler(DoubleClickFinished));
            // A cancel drops the pending click without raising it.
            Machine.AddTransition(waitingForDoubleClick, canceledState, CancelEventRecognizer,
                new TransitionHandler(DoubleClickMoved));
            // A second click of the same button turns the pending click into a double click: the
            // single click is discarded and only the double click is raised.
            Machine.AddTransition(waitingForDoubleClick, Machine.StartState, sameButtonClick, new TransitionHandler(InvokePendingDoubleClicked));

            State bothClicks = Machine.CreateState();
            // BothSingleClicksAndDoubleClick mode raises the first click at once, and later both
            // the second single click and the double click.
            Machine.AddTransition(released, bothClicks,
                new EventFilterPredicate((src, e) => click.Filter(src, e) && ClickHandling == DoubleClickMode.BothSingleClicksAndDoubleClick),
                new TransitionHandler(InvokeClicked));

            State initialSingleClick = Machine.CreateState();
            // InitialSingleAndDoubleClick mode raises the first click at once, but for the second
            // click only the double click.
            Machine.AddTransition(released, initialSingleClick,
                new EventFilterPredicate((src, e) => click.Filter(src, e) && ClickHandling == DoubleClickMode.InitialSingleAndDoubleClick),
                new TransitionHandler(InvokeClicked));

            // Built here because only the bothClicks and initialSingleClick states use it, to
            // abort when a new press lands outside ValidClickHitTestable.
            IEventFilter pressedOutside = RecognizerFactory.Create(new EventFilterPredicate(IsPressedOutsideValidTarget));

            Machine.AddTransition(released, pressed, btnDown, new TransitionHandler(Begin));
            Machine.AddTransition(released, Machine.StartState, MouseRecognizers.MouseMovedOrDragged);

            // A multi click is raised as Clicked (through End) and then as DoubleClicked, so in
            // this mode the second click fires both events.
            Machine.AddTransition(bothClicks, startState, EventRecognizerExtensions.And(click, MouseRecognizers.MouseMultiClicked), new TransitionHandler(EndAndInvokeDoubleClicked));
            Machine.AddTransition(bothClicks, focusClick, new EventFilterPredicate(CanvasHandleGotFocus), CreateTimerStartTransition(TimeSpan.FromMilliseconds(100), 1));
            // Order matters: the multi click transition is added first and should match before
            // this plain click transition for the same event.
            Machine.AddTransition(bothClicks, bothClicks, EventRecognizerExtensions.And(click, MouseRecognizers.MouseClicked), new TransitionHandler(InvokeClicked));
            Machine.AddTransition(bothClicks, Machine.StartState, MouseRecognizers.MouseDragged, (TransitionHandler)null);
            Machine.AddTransition(bothClicks, bothClicks, btnDown, new TransitionHandler(Begin));
            Machine.AddTransition(bothClicks, Machine.StartState, pressedOutside, (TransitionHandler)null);
            Machine.AddTransition(bothClicks, Machine.StartState, CancelEventRecognizer, new TransitionHandler(Cancel));
            Machine.AddTransition(bothClicks, Machine.StartState, StopEventRecognizer, (TransitionHandler)null);

            // In this mode the second click of a multi click raises only DoubleClicked, not
            // another Clicked.
            Machine.AddTransition(initialSingleClick, startState, EventRecognizerExtensions.And(click, MouseRecognizers.MouseMultiClicked), new TransitionHandler(InvokeDoubleClicked));
            Machine.AddTransition(initialSingleClick, focusClick, new EventFilterPredicate(CanvasHandleGotFocus), CreateTimerStartTransition(TimeSpan.FromMilliseconds(100), 1));
            Machine.AddTransition(initialSingleClick, initialSingleClick, EventRecognizerExtensions.And(click, MouseRecognizers.MouseClicked), new TransitionHandler(InvokeClicked));
            Machine.AddTransition(initialSingleClick, Machine.StartState, MouseRecognizers.MouseDragged, (TransitionHandler)null);
            Machine.AddTransition(initialSingleClick, initialSingleClick, btnDown, new TransitionHandler(Begin));
            Machine.AddTransition(initialSingleClick, Machine.StartState, pressedOutside, (TransitionHandler)null);
            Machine.AddTransition(initialSingleClick, Machine.StartState, CancelEventRecognizer, new TransitionHandler(Cancel));
            Machine.AddTransition(initialSingleClick, Machine.StartState, StopEventRecognizer, (TransitionHandler)null);
        }

        /// <summary>
        /// Cancels the click recognition.
        /// </summary>
        /// <param name="o">The current transition.</param>
        private void Cancel(Transition o)
        {
            OnCanceled(CreateEventArgs());
        }

        private bool TouchIsOutOfTouchSensitiveArea(object src, EventArgs args)
        {
            if (args is MouseInputEventArgs)
            {
                // Offset between the event location and the press location. Scaling by zoom turns
                // it into view units before comparing with DoubleClickSize. Example: an offset of
                // 4 at zoom 3 gives 12, which is more than the default limit of 10.
                PointD offset = ((MouseInputEventArgs)args).Location - heapPosition.ToPointD();

                // Without a canvas the zoom is 1 and the limit is 10 by 10.
                double zoom = Canvas == null ? 1d : Canvas.Zoom;
                offset = offset * zoom;
                SizeD s = Canvas == null ? new SizeD(10d, 10d) : Canvas.DoubleClickSize;
                if (Math.Abs(offset.X) > s.Width || Math.Abs(offset.Y) > s.Height)
                {
                    return true;
                }
            }

            return false;
        }
        #region double click implementation

        void StartDoubleClickTimer(Transition o)
        {
            // A fresh wait begins with no pending clicks. DoubleClickFinished calls
            // AlsoStartDoubleClickTimer directly to keep the list it is working on.
            touchedPoints.Clear();
            AlsoStartDoubleClickTimer(o);
        }

        void AlsoStartDoubleClickTimer(Transition o)
        {
            startPoint = heapPosition;

            // The newest pending click goes to index 0, and every consumer reads and removes index
            // 0.
            touchedPoints.Insert(0, new PendingClick { Args = LastMouse2DEventArgs, Location = GetClickLocation() });

            // The canvas double click time is used; without a canvas the timeout is 500 ms.
            TimeSpan timeout = this.Canvas != null ? this.Canvas.DoubleClickTime : TimeSpan.FromMilliseconds(500);
            TransitionHandler handler = CreateTimerStartTransition(timeout, 2);
            handler(o);
        }

        void DoubleClickScheduled(Transition o)
        {
            // Timer 2 is stopped first so that it cannot fire again for a click that has already
            // been handled.
            TransitionHandler handler = CreateTimerStopTransition(2);
            handler(o);

            // The list can be empty after a Begin or a cancel, so it is checked before reading.
            if (touchedPoints.Count > 0)
            {
                PendingClick pending = touchedPoints[0];
                InvokeClicked(pending.Location, pending.Args);
                touchedPoints.RemoveAt(0);
            }
        }

        void DoubleClickFinished(Transition o)
        {
            TransitionHandler handler = CreateTimerStopTransition(2);
            handler(o);

            if (touchedPoints.Count > 0)
            {
                PendingClick pending = touchedPoints[0];
                InvokeClicked(pending.Location, pending.Args);
                touchedPoints.RemoveAt(0);
            }

            // The other button's click becomes the new pending click, with its own timeout.
            AlsoStartDoubleClickTimer(o);
        }

        void DoubleClickMoved(Transition o)
        {
            if (touchedPoints.Count > 0)
            {
                touchedPoints.RemoveAt(0);
            }

            Cancel(o);
        }

        #endregion

        ///<summary>
        /// Registers the focus handler at the canvas in addition to the base registrations.
        ///</summary>
        protected override void RegisterCanvasEvents()
        {
            base.RegisterCanvasEvents();
            // The focus event is fed to the state machine as emptyEventArgs, so
            // CanvasHandleGotFocus can tell it apart from real mouse events by reference.
            Canvas.GotFocus += CanvasGotFocus;
        }

        void CanvasGotFocus(object sender, EventArgs e)
        {
            Run(sender, emptyEventArgs);
        }

        ///<summary>
        /// Removes the focus handler from the canvas in addition to the base deregistrations.
        ///</summary>
        protected override void UnregisterCanvasEvents()
        {
            // Unregistered before the base, the reverse of the order used in RegisterCanvasEvents.
            Canvas.GotFocus -= CanvasGotFocus;
            base.UnregisterCanvasEvents();
        }

        private bool CanvasHandleGotFocus(object sender, EventArgs e)
        {
            // Matches only the synthetic focus event of this canvas, and only while swallowing is
            // enabled.
            return SwallowFocusClick &&
                sender == Canvas && e == emptyEventArgs;
        }

        /// <summary>
        /// Gets/sets if a click that gives the canvas the focus is swallowed instead of being reported as a click.
        /// </summary>
        /// <remarks>
        /// If the flag is set, a focus change of the canvas briefly suspends click recognition, so that the click
        /// which caused the focus change does not raise a click event.
        /// </remarks>
        [System.ComponentModel.DefaultValue(false)]
        public bool SwallowFocusClick
        {
            get { return swallowFocusClick; }
            set
            {
                swallowFocusClick = value;
                // When swallowing is turned off, the machine is restarted so it does not stay in
                // focusClick.
                if (!value)
                {
                    RaiseReset();
                }
            }
        }

        ///<summary>
        /// Creates the recognizer for clicks.
        /// Derived classed may override this method to implement specialized filtering.
        ///</summary>
        ///<returns>A new instance of a suitable recognizer.</returns>
        protected virtual IEventFilter CreateClickRecognizer()
        {
            return RecognizerFactory.Create(new EventFilterPredicate(IsClickRecognized));
        }

        /// <summary>
        /// Determines whether the event is a click of one of the <see cref="ActiveButtons"/>.
        /// </summary>
        protected virtual bool IsClickRecognized(object src, EventArgs arg)
        {
            // Legacy mode matches through the double click recognizer instead of plain click
            // events.
            if (legacyClickMode)
                return new MouseRecognizers.DoubleClickRecognizer(ActiveButtons).Filter(src, arg);
            return ConsumeMouseEvent(arg, MouseEventKind.Clicked, ActiveButtons);
        }

        private IEventFilter CreateSameButtonClickRecognizer()
        {
            return RecognizerFactory.Create(new EventFilterPredicate(IsSameButtonClicked));
        }

        private IEventFilter CreateOtherButtonClickRecognizer()
        {
            return RecognizerFactory.Create(new EventFilterPredicate(IsOtherButtonClicked));
        }

        /// <summary>
        /// Creates the recognizer for released mouse buttons.
        /// </summary>
        protected virtual IEventFilter CreateReleaseRecognizer()
        {
            return RecognizerFactory.Create(new EventFilterPredicate(IsReleased));
        }

        /// <summary>
        /// Determines whether the event is a release of one of the <see cref="ActiveButtons"/>.
        /// </summary>
        protected virtual bool IsReleased(object src, EventArgs arg)
        {
            return ConsumeMouseEvent(arg, MouseEventKind.Released, ActiveButtons);
        }

        /// <summary>
        /// Creates the recognizer for pressed mouse buttons.
        /// </summary>
        protected virtual IEventFilter CreatePressRecognizer()
        {
            return RecognizerFactory.Create(new EventFilterPredicate(IsPressedOnValidTarget));
        }

        /// <summary>
        /// Determines whether one of the <see cref="ActiveButtons"/> was pressed at a location
        /// accepted by <see cref="ValidClickHitTestable"/>.
        /// </summary>
        protected virtual bool IsPressedOnValidTarget(object eventSource, EventArgs eventArg)
        {
            bool pressedButton = ConsumeMouseEvent(eventArg, MouseEventKind.Pressed, ActiveButtons);
            if (pressedButton)
            {
                // A null hit testable accepts every location. The default is HitTests.Always, not
                // null.
                if (validClickHitTestable == null)
                {
                    return true;
                }
                // Checked at LastEventLocation, while the opposite check uses
                // LastMouse2DEventArgs.Location.
                return validClickHitTestable.IsHit(LastEventLocation, GetCanvasContext());
            }
            return false;
        }

        /// <summary>
        /// Determines whether one of the <see cref="ActiveButtons"/> was pressed at a location
        /// not accepted by <see cref="ValidClickHitTestable"/>.
        /// </summary>
        protected virtual bool IsPressedOutsideValidTarget(object eventSource, EventArgs eventArg)
        {
            bool pressedButton = ConsumeMouseEvent(eventArg, MouseEventKind.Pressed, ActiveButtons);
            if (pressedButton)
            {
                if (validClickHitTestable == null)
                {
                    // With no hit testable, nothing counts as outside, which keeps this method the
                    // complement of IsPressedOnValidTarget.
                    return false;
                }
                return !validClickHitTestable.IsHit(LastMouse2DEventArgs.Location, GetCanvasContext());
            }
            return false;
        }

        /// <summary>
        /// Called when an active button has been pressed.
        /// </summary>
        /// <param name="t">The state transition.</param>
        protected virtual void Begin(Transition t)
        {
            // Clearing startPoint makes GetClickLocation return the origin until a click is
            // actually raised.
            startPoint = null;
            touchedPoints.Clear();
            modifierState = ModifierKeys.None;
            // The press location is copied into the shared heapPosition, which is kept and filled
            // in place rather than replaced.
            heapPosition.Set(LastEventLocation);
        }

        ///<summary>
        /// Gets the current click location in world coordinates.
        ///</summary>
        public PointD GetClickLocation()
        {
            if (startPoint == null)
            {
                // No click has been recorded since the last press.
                return PointD.Origin;
            }
            return startPoint.ToPointD();
        }

        /// <summary>
        /// Stops the double click timer and raises the click events.
        /// </summary>
        /// <param name="t">The state transition</param>
        protected virtual void End(Transition t)
        {
            TransitionHandler handler = CreateTimerStopTransition(2);
            handler(t);
            InvokeClicked(t);
        }

        void InvokeClicked(Transition o)
        {
            // The click location is the press location, not the release location.
            startPoint = heapPosition;

            InvokeClicked(GetClickLocation(), LastMouse2DEventArgs);
        }

        void InvokeClicked(PointD location, MouseInputEventArgs args)
        {
            modifierState = args.ModifierState;

            // Briefly taking and giving back the input mutex lets other modes that can be stopped
            // give up their interaction before the click is raised.
            if (requestMutextOnClick && CanStop())
            {
                RequestOwnership();
                ReleaseOwnership();
            }

            // The trailing 1 is the click count; InvokeDoubleClicked passes 2.
            OnClicked(new MouseInputEventArgs2(InputModeContext2.Create(this), location, modifierState, args.ChangedButtons, 1));
        }

        void EndAndInvokeDoubleClicked(Transition o)
        {
            startPoint = heapPosition;
            modifierState = LastMouse2DEventArgs.ModifierState;

            End(o);

            InvokeDoubleClicked(o);
        }

        void InvokePendingDoubleClicked(Transition o)
        {
            if (touchedPoints.Count > 0)
            {
                touchedPoints.RemoveAt(0);
            }

            InvokeDoubleClicked(o);
        }

        void InvokeDoubleClicked(Transition o)
        {
            startPoint = heapPosition;
            modifierState = LastMouse2DEventArgs.ModifierState;

            if (requestMutextOnClick && CanStop())
            {
                RequestOwnership();
                ReleaseOwnership();
            }

            OnDoubleClicked(new MouseInputEventArgs2(InputModeContext2.Create(this), GetClickLocation(), modifierState, LastMouse2DEventArgs.ChangedButtons, 2));
        }

        /// <summary>
        /// Gets the modifier keys that were pressed during the last click.
        /// </summary>
        public ModifierKeys ModifierState
        {
            get { return modifierState; }
        }

        /// <summary>
        /// Raises the <see cref="Clicked"/> event.
        /// </summary>
        /// <param name="eventArgs">The event args instance containing the event data.</param>
        protected virtual void OnClicked(MouseInputEventArgs2 eventArgs)
        {
            if (Clicked != null)
            {
                // Handlers are called from the most recently added one back to the first. Handled
                // stops the remaining handlers and also the left or right specific event.
                Delegate[] dele = Clicked.GetInvocationList();
                for (int i = dele.Length - 1; i >= 0; i--)
                {
                    if (eventArgs.Handled)
                    {
                        return;
                    }
                    ((EventHandler<MouseInputEventArgs2>)dele[i])(this, eventArgs);
                }
            }

            // Left takes precedence, so a change of both buttons at once raises only LeftClicked.
            if ((eventArgs.MouseButton & MouseButtonFlags.Left) == MouseButtonFlags.Left)
            {
                OnLeftClicked(eventArgs);
            }
            else if ((eventArgs.MouseButton & MouseButtonFlags.Right) == MouseButtonFlags.Right)
            {
                OnRightClicked(eventArgs);
            }
        }

        /// <summary>
        /// Raises the <see cref="LeftClicked"/> event.
        /// </summary>
        /// <param name="eventArgs">The event args instance containing the event data.</param>
        protected virtual void OnLeftClicked(MouseInputEventArgs2 eventArgs)
        {
            if (LeftClicked != null)
            {
                Delegate[] dele = LeftClicked.GetInvocationList();
                for (int i = dele.Length - 1; i >= 0 && !eventArgs.Handled; i--)
                {
                    ((EventHandler<MouseInputEventArgs2>)dele[i])(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="RightClicked"/> event.
        /// </summary>
        /// <param name="eventArgs">The event args instance containing the event data.</param>
        protected virtual void OnRightClicked(MouseInputEventArgs2 eventArgs)
        {
            if (RightClicked != null)
            {
                Delegate[] dele = RightClicked.GetInvocationList();
                for (int i = dele.Length - 1; i >= 0 && !eventArgs.Handled; i--)
                {
                    ((EventHandler<MouseInputEventArgs2>)dele[i])(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="DoubleClicked"/> event.
        /// </summary>
        /// <param name="eventArgs">The event args instance containing the event data.</param>
        protected virtual void OnDoubleClicked(MouseInputEventArgs2 eventArgs)
        {
            if (DoubleClicked != null)
            {
                Delegate[] dele = DoubleClicked.GetInvocationList();
                // Same order and Handled rule as OnClicked.
                for (int i = dele.Length - 1; i >= 0; i--)
                {
                    if (eventArgs.Handled)
                    {
                        return;
                    }
                    ((EventHandler<MouseInputEventArgs2>)dele[i])(this, eventArgs);
                }
            }

            if ((eventArgs.MouseButton & MouseButtonFlags.Left) == MouseButtonFlags.Left)
            {
                OnLeftDoubleClicked(eventArgs);
            }
            else if ((eventArgs.MouseButton & MouseButtonFlags.Right) == MouseButtonFlags.Right)
            {
                OnRightDoubleClicked(eventArgs);
            }
        }

        /// <summary>
        /// Raises the <see cref="LeftDoubleClicked"/> event.
        /// </summary>
        /// <param name="eventArgs">The event args instance containing the event data.</param>
        protected virtual void OnLeftDoubleClicked(MouseInputEventArgs2 eventArgs)
        {
            if (LeftDoubleClicked != null)
            {
                Delegate[] dele = LeftDoubleClicked.GetInvocationList();
                for (int i = dele.Length - 1; i >= 0 && !eventArgs.Handled; i--)
                {
                    ((EventHandler<MouseInputEventArgs2>)dele[i])(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="RightDoubleClicked"/> event.
        /// </summary>
        /// <param name="eventArgs">The event args instance containing the event data.</param>
        protected virtual void OnRightDoubleClicked(MouseInputEventArgs2 eventArgs)
        {
            if (RightDoubleClicked != null)
            {
                Delegate[] dele = RightDoubleClicked.GetInvocationList();
                for (int i = dele.Length - 1; i >= 0 && !eventArgs.Handled; i--)
                {
                    ((EventHandler<MouseInputEventArgs2>)dele[i])(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Returns if the <paramref name="arg"/> indicates the required button event.
        /// </summary>
        /// <param name="arg">The Event args from which some notification is seeked.</param>
        /// <param name="et">Filters for events of the given <see cref="MouseEventKind"/>.</param>
        /// <param name="buttons">Filters for specific mouse buttons; at least one of them must have changed.</param>
        /// <returns>Returns if the given button event has been true.</returns>
        private static bool ConsumeMouseEvent(EventArgs arg, MouseEventKind et, MouseButtonFlags buttons)
        {
            MouseInputEventArgs m2dArgs = arg as MouseInputEventArgs;
            if (m2dArgs != null && m2dArgs.EventType == et)
            {
                // Any overlap is enough; a button mask with several buttons matches a change of
                // any one of them.
                if ((m2dArgs.ChangedButtons & buttons) != 0)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsSameButtonClicked(object src, EventArgs args)
        {
            if (touchedPoints.Count > 0)
            {
                // Only the button of the pending click counts as the same button.
                if (legacyClickMode)
                    return new MouseRecognizers.DoubleClickRecognizer(touchedPoints[0].Args.ChangedButtons).Filter(src, args);
                return ConsumeMouseEvent(args, MouseEventKind.Clicked, touchedPoints[0].Args.ChangedButtons);
            }
            // With nothing pending, any active button counts.
            return ConsumeMouseEvent(args, MouseEventKind.Clicked, ActiveButtons);
        }

        private bool IsOtherButtonClicked(object src, EventArgs args)
        {
            if (touchedPoints.Count > 0)
            {
                if (legacyClickMode)
                    return new MouseRecognizers.DoubleClickRecognizer(~touchedPoints[0].Args.ChangedButtons & ActiveButtons).Filter(src, args);
                // The complement mask matches every active button except the pending one; with
                // nothing pending, no click counts as another button.
                return ConsumeMouseEvent(args, MouseEventKind.Clicked, ~touchedPoints[0].Args.ChangedButtons & ActiveButtons);
            }
            return false;
        }

        private struct PendingClick
        {
            public MouseInputEventArgs Args;
            public PointD Location;
        }

        private readonly List<PendingClick> touchedPoints = new List<PendingClick>();
        private DoubleClickMode clickHandlingMode = DoubleClickMode.BothSingleClicksAndDoubleClick;
        private bool legacyClickMode;
        /// <summary>
        /// Not used by the code shown here.
        /// </summary>
        private const int DefaultDoubleClicksNecessary = 2;
        private readonly Point heapPosition;
        private IHitTestable validClickHitTestable = HitTests.Always;
        private zaldaNia.Canvas.Geometry.IPoint startPoint;
        private bool requestMutextOnClick = true;
        private static readonly EventArgs emptyEventArgs = new EventArgs();
        private ModifierKeys modifierState;
        private bool swallowFocusClick;
        private MouseButtonFlags activeButtons = MouseButtonFlags.Left;
    }
}
