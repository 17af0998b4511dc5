using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Input
{
    /// <summary>
    /// Input mode that recognizes single and double clicks.
    /// <seealso cref="ClickHandlingMode"/> can be used to enable and disable single and double click handling individually.
    /// Single and double clicks are reported to the listeners of the <see cref="Clicked"/> and the
    /// <see cref="DoubleClicked"/> events respectively.
    /// </summary>
    public class ClickRecognizer : StateMachineInputMode
    {
        /// <summary>
        /// Timer id for the double-click wait, started in StartMultiClick and stopped in End. It
        /// must differ from the id 1 used for the focus-click timer, or one timer would end the
        /// other.
        /// </summary>
        private const int INTERNAL_DOUBLE_CLICKED = 2;

        /// <summary>
        /// Readonly only fixes the reference. InitializeClick changes its coordinates in place with
        /// Set, and FireClicked stores this same instance in endLocation, so endLocation follows
        /// every later press until InitializeClick nulls it again.
        /// </summary>
        private readonly Point startLocation;
        private IPoint endLocation;
        private ModifierKeys endModifierState;

        private EventHandler<ClickEventArgs> clicked;
        private EventHandler<ClickEventArgs> doubleClicked;
        private bool swallowFocusClick;
        private bool legacyMode;
        /// <summary>
        /// Defaults to a hit testable that accepts every location. Setting it to null has the same
        /// effect, because IsPressOnTarget and IsPressOutsideTarget treat null as valid everywhere.
        /// </summary>
        private IHitTestable validClickHitTestable = HitTestability.Always;
        private static readonly EventArgs FOCUS_CLICK_EVENT_ARGS = new EventArgs();
        private bool leftClick = true;
        /// <summary>
        /// When false, clicks are reported without taking the mutex, so another mode may still be
        /// holding it while the handlers run.
        /// </summary>
        private bool requestMutexOnClick = true; // -> only set to false if it can be guaranteed that a click only starts when a drag is finished.
        private ClickHandlingMode clickHandlingMode = ClickHandlingMode.BothSingleClicksAndDoubleClick;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClickRecognizer"/> class.
        /// </summary>
        public ClickRecognizer()
        {
            startLocation = new Point(0, 0);
        }

        /// <summary>
        /// Occurs when the user clicks on an object.
        /// </summary>
        /// <remarks><seealso cref="LeftClick"/> <seealso cref="SwallowFocusClick"/> <seealso cref="ValidClickHitTestable"/> <seealso cref="RequestMutextOnClick"/> <seealso cref="HandlingMode"/></remarks>
        public event EventHandler<ClickEventArgs> Clicked
        {
            add
            {
                // Lock-free add. The loop retries until CompareExchange reports that no other
                // thread replaced the field between the read and the write. Delegate.Combine
                // ignores a null value, so adding null leaves the list unchanged.
                EventHandler<ClickEventArgs> handler = clicked;
                EventHandler<ClickEventArgs> previous;
                do
                {
                    previous = handler;
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<ClickEventArgs>>(ref clicked, (EventHandler<ClickEventArgs>)Delegate.Combine(previous, value), previous);
                } while (ReferenceEquals(handler, previous) == false);
            }
            remove
            {
                // Same retry loop as add. Delegate.Remove drops only the last occurrence of the
                // value and returns the list unchanged if the value is not present.
                EventHandler<ClickEventArgs> handler = clicked;
                EventHandler<ClickEventArgs> previous;
                do
                {
                    previous = handler;
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<ClickEventArgs>>(ref clicked, (EventHandler<ClickEventArgs>)Delegate.Remove(previous, value), previous);
                } while (ReferenceEquals(handler, previous) == false);
            }
        }

        /// <summary>
        /// Occurs when the user double clicks on an object.
        /// </summary>
        /// <remarks><seealso cref="LeftClick"/> <seealso cref="SwallowFocusClick"/> <seealso cref="ValidClickHitTestable"/> <seealso cref="RequestMutextOnClick"/> <seealso cref="HandlingMode"/></remarks>
        public event EventHandler<ClickEventArgs> DoubleClicked
        {
            add
            {
                EventHandler<ClickEventArgs> handler = doubleClicked;
                EventHandler<ClickEventArgs> previous;
                do
                {
                    previous = handler;
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<ClickEventArgs>>(ref doubleClicked, (EventHandler<ClickEventArgs>)Delegate.Combine(previous, value), previous);
                } while (ReferenceEquals(handler, previous) == false);
            }
            remove
            {
                EventHandler<ClickEventArgs> handler = doubleClicked;
                EventHandler<ClickEventArgs> previous;
                do
                {
                    previous = handler;
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<ClickEventArgs>>(ref doubleClicked, (EventHandler<ClickEventArgs>)Delegate.Remove(previous, value), previous);
                } while (ReferenceEquals(handler, previous) == false);
            }
        }

        /// <summary>
        /// Gets or sets whether single and double click events are sent to listeners.
        /// <seealso cref="DoubleClicked"/><seealso cref="Clicked"/>
        /// </summary>
        /// <value>
        /// The click handling mode.
        /// </value>
        [DefaultValue(ClickHandlingMode.BothSingleClicksAndDoubleClick)]
        public ClickHandlingMode HandlingMode
        {
            get
            {
                return clickHandlingMode;
            }
            set
            {
                // Resets only on a real change, because a reset cancels any click gesture that is
                // in progress.
                if (clickHandlingMode != value)
                {
                    clickHandlingMode = value;
                    // The transitions out of the released state check HandlingMode when the click
                    // arrives. A gesture that started under the old mode could otherwise finish in
                    // a state built for another mode.
                    RaiseReset();
                }
            }
        }


        /// <summary>
        /// Gets or sets the hit testable that determines whether a click counts as valid.
        /// </summary>
        /// <value>
        /// The <see cref="IHitTestable"/> instance to determine whether or not
        /// a click at a certain point counts as valid. If <see langword="null"/>, every location is valid.
        /// </value>
        public IHitTestable ValidClickHitTestable
        {
            get { return validClickHitTestable; }
            set { validClickHitTestable = value; }
        }

        /// <summary>
        /// Specifies whether left or right clicks result in <see cref="Clicked"/>
        /// notifications. If the value of this property is set to <see langword="true"/>
        /// (which is the default setting), then the event is fired for left clicks only,
        /// otherwise for right clicks only.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if only left clicks should be handled;
        /// otherwise, <c>false</c> if only right clicks should be handled.
        /// The default is <c>true</c>.
        /// </value>
        [DefaultValue(true)]
        public bool LeftClick
        {
            get { return leftClick; }
            set { leftClick = value; }
        }

        /// <summary>
        /// Specifies whether clicks are recognized from the double click events of the mouse
        /// instead of from the single click events.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if double click events should be recognized as clicks;
        /// otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        [Obsolete("Use ClickHandlingMode property and DoubleClicked event instead.")]
        public bool LegacyDoubleClick
        {
            get { return legacyMode; }
            set { legacyMode = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the mode requests the mutex before it raises a click event.
        /// </summary>
        /// <remarks>
        /// If it can be guaranteed that the click event is only raised after the complete gesture was performed,
        /// i.e. a possible drag is already finished and handled, this property can be set to <c>false</c>
        /// to avoid blocking other modes.
        /// </remarks>
        /// <value>
        /// 	<c>true</c> if the mode should request the mutex when a click has been recognized;
        /// otherwise, <c>false</c>.
        /// The default is <c>true</c>.
        /// </value>
        [DefaultValue(true)]
        public bool RequestMutextOnClick
        {
            get { return requestMutexOnClick; }
            set { requestMutexOnClick = value; }
        }

        /// <summary>
        /// The base class calls this overridable method from its constructor, so fields that have
        /// no initializer may not be set yet while it runs.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected override void ConfigureStateMachine(zaldaNia.Support.StateMachine machine, State startState,
                                                      State canceledState, State stoppedState,
                                                      State finishedState)
        {
            // Called first so that the start, canceled, stopped and finished states and their
            // transitions exist before the click states are added.
            base.ConfigureStateMachine(machine, startState, canceledState, stoppedState, finishedState);

            State pressed = Machine.CreateState();
            State released = Machine.CreateState();
            State waitingForDoubleClick = Machine.CreateState();

            // Each factory is virtual and is called once here. An override therefore affects every
            // transition that uses the recognizer it returns.
            IEventRecognizer pressRecognizer = CreatePressRecognizer();
            IEventRecognizer releaseRecognizer = CreateReleaseRecognizer();
            IEventRecognizer clickRecognizer = CreateClickRecognizer();

            State focusClicked = Machine.CreateState();
            // When focus clicks are swallowed, the synthetic focus event moves the machine out of
            // the start state for 100 ms. During that time a press cannot start a click, so the
            // click that focused the canvas is not reported.
            Machine.AddTransition(Machine.StartState, focusClicked, new EventPredicate(PossibleDoubleClick),
                CreateTimerStartTransition(TimeSpan.FromMilliseconds(100), 1));
            // The swallow window ends when timer 1 fires or the mouse moves, whichever comes
            // first.
            Machine.AddTransition(focusClicked, Machine.StartState, CreateTimerEventRecognizer(1), (InputAction)null);
            Machine.AddTransition(focusClicked, Machine.StartState, MouseEvents.MouseMovedOrDragged);
            Machine.AddTransition(focusClicked, canceledState, CancelEventRecognizer, new InputAction(Cancel));

            // Only a press of the configured button inside ValidClickHitTestable starts a gesture.
            // Every valid press, including repeated ones, re-anchors startLocation.
            Machine.AddTransition(Machine.StartState, pressed, pressRecognizer, new InputAction(InitializeClick));
            Machine.AddTransition(pressed, released, releaseRecognizer);
            Machine.AddTransition(pressed, pressed, pressRecognizer, new InputAction(InitializeClick));
            Machine.AddTransition(pressed, Machine.StartState, MouseEvents.MouseLostCaptureDuringDrag);
            // Any movement while the button is down turns the gesture into a drag, and no click is
            // reported.
            Machine.AddTransition(pressed, Machine.StartState, MouseEvents.MouseMovedOrDragged);

            // In DoubleClickOnly mode the first click is held back until the double-click time
            // runs out. Only then does End report it as a single click.
            Machine.AddTransition(released, waitingForDoubleClick,
                new EventPredicate((source, args) => clickRecognizer.IsOccurredIn(source, args)
                                                     && HandlingMode == ClickHandlingMode.DoubleClickOnly),
                new InputAction(StartMultiClick));
            Machine.AddTransition(waitingForDoubleClick, Machine.StartState,
                CreateTimerEventRecognizer(INTERNAL_DOUBLE_CLICKED), new InputAction(End));
            // If the second press arrives too late, too far away, or after a drag, the held-back
            // click is reported as a single click through End.
            Machine.AddTransition(waitingForDoubleClick, Machine.StartState, MouseEvents.MouseDragged, new InputAction(End));
            Machine.AddTransition(waitingForDoubleClick, Machine.StartState, new EventPredicate(IsPossibleMouseDown), new InputAction(End));
            Machine.AddTransition(waitingForDoubleClick, Machine.StartState, StopEventRecognizer, new InputAction(End));
            Machine.AddTransition(waitingForDoubleClick, canceledState, CancelEventRecognizer, new InputAction(Cancel));
            // A second click within the wait reports only DoubleClicked. The held-back single
            // click is dropped.
            Machine.AddTransition(waitingForDoubleClick, Machine.StartState, clickRecognizer, new InputAction(FireDoubleClicked));

            State clickedBoth = Machine.CreateState();
            // In BothSingleClicksAndDoubleClick mode the first click is reported at once. A double
            // click then raises both events; see FireClickedAndDoubleClicked.
            Machine.AddTransition(released, clickedBoth,
                new EventPredicate((source, args) => clickRecognizer.IsOccurredIn(source, args)
                                                     && HandlingMode == ClickHandlingMode.BothSingleClicksAndDoubleClick),
                new InputAction(FireClicked));

            State clickedInitialSingle = Machine.CreateState();
            // In InitialSingleAndDoubleClick mode the first click is reported at once. A following
            // multi-click raises only DoubleClicked.
            Machine.AddTransition(released, clickedInitialSingle,
                new EventPredicate((source, args) => clickRecognizer.IsOccurredIn(source, args)
                                                     && HandlingMode == ClickHandlingMode.InitialSingleAndDoubleClick),
                new InputAction(FireClicked));

            // Used to leave the clicked states when a press of the configured button lands outside
            // ValidClickHitTestable. With no hit testable set, it never matches.
            IEventRecognizer pressOutsideRecognizer = EventRecognizers.Create(new EventPredicate(IsPressOutsideTarget));
            Machine.AddTransition(released, pressed, pressRecognizer, new InputAction(InitializeClick));
            Machine.AddTransition(released, Machine.StartState, MouseEvents.MouseMovedOrDragged);

            // The multi-click transition is added before the plain click transition on the same
            // state. This order appears intended to make a double click take precedence over a
            // plain click when an event matches both.
            Machine.AddTransition(clickedBoth, startState, clickRecognizer.And(MouseEvents.MouseMultiClicked),
                                  new InputAction(FireClickedAndDoubleClicked));
            Machine.AddTransition(clickedBoth, clickedBoth, clickRecognizer.And(MouseEvents.MouseClicked),
                                  new InputAction(FireClicked));
            // Rows 262-266 are the exits from clickedBoth: a drag, a press outside the valid area,
            // cancel and stop return to the start state. Only cancel raises Canceled.
            Machine.AddTransition(clickedBoth, Machine.StartState, MouseEvents.MouseDragged, (InputAction)null);
            Machine.AddTransition(clickedBoth, clickedBoth, pressRecognizer, new InputAction(InitializeClick));
            Machine.AddTransition(clickedBoth, Machine.StartState, pressOutsideRecognizer, (InputAction)null);
            Machine.AddTransition(clickedBoth, Machine.StartState, CancelEventRecognizer, new InputAction(Cancel));
            Machine.AddTransition(clickedBoth, Machine.StartState, StopEventRecognizer, (InputAction)null);

            Machine.AddTransition(clickedInitialSingle, startState, clickRecognizer.And(MouseEvents.MouseMultiClicked),
                                  new InputAction(FireDoubleClicked));
            Machine.AddTransition(clickedInitialSingle, clickedInitialSingle, clickRecognizer.And(MouseEvents.MouseClicked),
                                  new InputAction(FireClicked));
            Machine.AddTransition(clickedInitialSingle, Machine.StartState, MouseEvents.MouseDragged, (InputAction)null);
            Machine.AddTransition(clickedInitialSingle, clickedInitialSingle, pressRecognizer, new InputAction(InitializeClick));
            Machine.AddTransition(clickedInitialSingle, Machine.StartState, pressOutsideRecognizer, (InputAction)null);
            Machine.AddTransition(clickedInitialSingle, Machine.StartState, CancelEventRecognizer, new InputAction(Cancel));
            Machine.AddTransition(clickedInitialSingle, Machine.StartState, StopEventRecognizer, (InputAction)null);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void Cancel(Transition t)
        {
            OnCanceled(CreateCanceledEventArgs());
        }

        /// <summary>
        /// Determines whether the mouse has moved farther from the press location than the double click size allows.
        /// </summary>
        /// <param name="target">The event source.</param>
        /// <param name="arg">The <see cref="EventArgs"/> instance containing the event data.</param>
        /// <returns><c>true</c> if the event is a mouse event outside the double click area.</returns>
        private bool IsPossibleMouseDown(object target, EventArgs arg)
        {
            var me = arg as Mouse2DEventArgs;
            if (me != null)
            {
                // The press-to-current offset is multiplied by the zoom before comparing, so the
                // limit applies in view units. Example: at zoom 2, moving 6 world units in X gives
                // 12. That exceeds a width of 10, so the mouse counts as having left the
                // double-click area.
                var location = me.Location - startLocation;
                double zoom = Canvas == null ? 1.0 : Canvas.Zoom;
                var diff = location * zoom;
                // Without a canvas, a 10x10 area is assumed.
                var size = Canvas == null ? new SizeD(10, 10) : Canvas.DoubleClickSize;
                return Math.Abs(diff.X) > size.Width || Math.Abs(diff.Y) > size.Height;
            }
            return false;
        }

        private void StartMultiClick(Transition t)
        {
            // Without a canvas, a 500 ms double-click time is assumed.
            var time = Canvas != null ? Canvas.DoubleClickTime : TimeSpan.FromMilliseconds(500);
            var check = CreateTimerStartTransition(time, INTERNAL_DOUBLE_CLICKED);
            check(t);
        }

        protected override void SubscribeCanvasEvents()
        {
            base.SubscribeCanvasEvents();
            // Focus events are turned into the special FOCUS_CLICK_EVENT_ARGS instance so that the
            // state machine can recognize them; see PossibleDoubleClick.
            Canvas.GotFocus += CanvasGotFocus;
        }

        private void CanvasGotFocus(object sender, EventArgs e)
        {
            Run(sender, FOCUS_CLICK_EVENT_ARGS);
        }

        protected override void UnsubscribeCanvasEvents()
        {
            Canvas.GotFocus -= CanvasGotFocus;
            base.UnsubscribeCanvasEvents();
        }

        // Recognizes the event that is sent when the canvas receives the focus,
        // provided that focus clicks are swallowed.
        private bool PossibleDoubleClick(object sender, EventArgs e)
        {
            if (SwallowFocusClick)
            {
                // Compares by reference. Only the shared static instance raised from
                // CanvasGotFocus matches, and only when the sender is this canvas.
                return e == FOCUS_CLICK_EVENT_ARGS && sender == Canvas;
            }
            return false;
        }

        /// <summary>
        /// Gets or sets whether a click that gives the focus to the canvas is swallowed.
        /// </summary>
        [DefaultValue(false)]
        public bool SwallowFocusClick
        {
            get { return swallowFocusClick; }
            set
            {
                swallowFocusClick = value;
                if (value == false)
                {
                    // Turning swallowing off resets the machine, which leaves a pending
                    // focusClicked state. Turning it on needs no reset.
                    RaiseReset();
                }
            }
        }

        /// <summary>
        /// Creates the <see cref="IEventRecognizer"/> instance that recognizes a click with the configured mouse button.
        /// </summary>
        /// <returns></returns>
        protected virtual IEventRecognizer CreateClickRecognizer()
        {
            return EventRecognizers.Create(new EventPredicate(ClickTypeRecognizer));
        }

        protected virtual IEventRecognizer CreateReleaseRecognizer()
        {
            return EventRecognizers.Create(new EventPredicate(MouseReleasedRecognizer));
        }

        protected virtual IEventRecognizer CreatePressRecognizer()
        {
            return EventRecognizers.Create(new EventPredicate(IsPressOnTarget));
        }

        /// <summary>
        /// Determines whether the configured mouse button has been pressed at a valid click location.
        /// </summary>
        /// <param name="eventSource">The event source.</param>
        /// <param name="eventArg">The event arg.</param>
        /// <returns>
        /// 	<c>true</c> if the left button (or the right button if <see cref="LeftClick"/> is <c>false</c>)
        /// has been pressed and <see cref="ValidClickHitTestable"/> is <c>null</c> or hit at the event location.
        /// </returns>
        protected virtual bool IsPressOnTarget(object eventSource, EventArgs eventArg)
        {
            bool leftButtonPress = leftClick ? MouseEvents.MouseLeftPressed.IsOccurredIn(eventSource, eventArg) :
                MouseEvents.MouseRightPressed.IsOccurredIn(eventSource, eventArg);
            // A hit test that reports a miss at the press location means no gesture starts. The
            // hit test uses LastEventLocation, not the location carried by the event args.
            return leftButtonPress && (ValidClickHitTestable == null
                                          || ValidClickHitTestable.IsHit(LastEventLocation, GetHitTestingSize()));
        }

        protected virtual bool IsPressOutsideTarget(object eventSource, EventArgs eventArg)
        {
            bool leftButtonPress = leftClick ? MouseEvents.MouseLeftPressed.IsOccurredIn(eventSource, eventArg) :
                MouseEvents.MouseRightPressed.IsOccurredIn(eventSource, eventArg);
            if (leftButtonPress)
            {
                // Assumes the last event was a mouse event. This holds here because the button
                // press was just recognized.
                var mouseArgs = LastMouse2DEventArgs;
                return ValidClickHitTestable != null
                           ? !ValidClickHitTestable.IsHit(mouseArgs.Location, GetHitTestingSize())
                           : false;
            }
            return false;
        }

        /// <summary>
        /// Remembers the location of the press that starts a click.
        /// </summary>
        /// <param name="t">The transition that triggered this handler.</param>
        protected virtual void InitializeClick(Transition t)
        {
            // Clears the previous click result, so GetClickPosition returns the origin until this
            // new click is reported.
            endLocation = null;
            endModifierState = ModifierKeys.None;
            startLocation.Set(LastEventLocation);
        }

        /// <summary>
        /// Gets the location of the last recognized click.
        /// </summary>
        /// <returns>
        /// The location of the last recognized click, or the origin if no click has been recognized.
        /// </returns>
        public PointD GetClickPosition()
        {
            // Returns the press location, not the release location. FireClicked and
            // FireDoubleClicked set endLocation to startLocation.
            return endLocation == null ? PointD.Origin : PointExtensions.ToPointD(endLocation);
        }

        /// <summary>
        /// Stops waiting for a double click and raises the <see cref="Clicked"/> event.
        /// </summary>
        /// <param name="t">The transition that triggered this handler.</param>
        protected virtual void End(Transition t)
        {
            // Stops the double-click timer before reporting, so the timer cannot fire End a second
            // time for the same click.
            var stopTimer = CreateTimerStopTransition(INTERNAL_DOUBLE_CLICKED);
            stopTimer(t);
            FireClicked(t);
        }

        private void FireClicked(Transition transition)
        {
            endLocation = startLocation;
            endModifierState = LastMouse2DEventArgs.ModifierState;
            // The mutex is requested only when the mode is allowed to take it. Otherwise the event
            // is still raised without the mutex.
            if (requestMutexOnClick && CanRequestMutex())
            {
                RequestMutex();
                EnsureMutex();
            }

            OnClicked(new ClickEventArgs(InputModeContextFactory.Create(this), GetClickPosition(),
                endModifierState));
        }

        private void FireClickedAndDoubleClicked(Transition transition)
        {
            endLocation = startLocation;
            endModifierState = LastMouse2DEventArgs.ModifierState;
            // End raises Clicked first and then DoubleClicked, so listeners always see the single
            // click before the double click.
            End(transition);
            FireDoubleClicked(transition);
        }

        private void FireDoubleClicked(Transition transition)
        {
            endLocation = startLocation;
            endModifierState = LastMouse2DEventArgs.ModifierState;
            if (requestMutexOnClick && CanRequestMutex())
            {
                RequestMutex();
                EnsureMutex();
            }

            OnDoubleClicked(new ClickEventArgs(InputModeContextFactory.Create(this), GetClickPosition(),
                endModifierState));
        }

        /// <summary>
        /// Gets the modifier keys that were pressed when the last click was recognized.
        /// </summary>
        /// <value>
        /// The modifier state.
        /// </value>
        public ModifierKeys ModifierState
        {
            get { return endModifierState; }
        }

        /// <summary>
        /// Raises the <see cref="Clicked"/> event.
        /// </summary>
        /// <param name="eventArgs">The <see cref="ClickEventArgs"/> instance containing the event data.</param>
        protected virtual void OnClicked(ClickEventArgs eventArgs)
        {
            var handler = clicked;
            if (handler != null)
            {
                var handlers = handler.GetInvocationList();
                // Handlers run in reverse order of subscription: the last one added runs first.
                // The loop stops as soon as any handler sets Handled, so earlier subscribers are
                // skipped.
                for (int i = handlers.Length - 1; i >= 0; --i)
                {
                    if(eventArgs.Handled)
                    {
                        break;
                    }
                    ((EventHandler<ClickEventArgs>)handlers[i])(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="DoubleClicked"/> event.
        /// </summary>
        /// <param name="eventArgs">The <see cref="ClickEventArgs"/> instance containing the event data.</param>
        protected virtual void OnDoubleClicked(ClickEventArgs eventArgs)
        {
            var handler = doubleClicked;
            if (handler != null)
            {
                var handlers = handler.GetInvocationList();
                // Same reverse order and Handled short-circuit as OnClicked.
                for (int i = handlers.Length - 1; i >= 0; --i)
                {
                    if (eventArgs.Handled)
                    {
                        break;
                    }
                    ((EventHandler<ClickEventArgs>)handlers[i])(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Determines whether this event is a click of the configured mouse button.
        /// The event can either be a single click, or a double click, depending on the
        /// setting of the legacy mode flag.
        /// </summary>
        /// <param name="A_0">The event source.</param>
        /// <param name="A_1">The event args.</param>
        /// <returns>
        /// <c>true</c> if the event is of the required type, depending on
        /// the legacy mode, i.e. the event is either a double click
        /// (and the legacy mode is in effect), or a click of the button selected by <see cref="LeftClick"/>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private bool ClickTypeRecognizer(object A_0, EventArgs A_1)
        {
            // In legacy mode the mouse's own double-click event counts as a click. The state
            // machine then reports it through Clicked as in the other modes.
            if (legacyMode)
            {
                return leftClick ? MouseEvents.MouseLeftDoubleClicked.IsOccurredIn(A_0, A_1) : MouseEvents.MouseRightDoubleClicked.IsOccurredIn(A_0, A_1);
            }
            return leftClick ? MouseEvents.MouseLeftClicked.IsOccurredIn(A_0, A_1) : MouseEvents.MouseRightClicked.IsOccurredIn(A_0, A_1);
        }

        /// <summary>
        /// Determines whether the configured mouse button has been released.
        /// </summary>
        /// <param name="A_0">The event source.</param>
        /// <param name="A_1">The event args.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private bool MouseReleasedRecognizer(object A_0, EventArgs A_1)
        {
            if (!leftClick)
            {
                return MouseEvents.MouseRightReleased.IsOccurredIn(A_0, A_1);
            }
            return MouseEvents.MouseLeftReleased.IsOccurredIn(A_0, A_1);
        }
    }

    public static class RecognizerExtensions
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Contracts", "Nonnull-108")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [NotNull]
        public static IEventRecognizer And([NotNull] this IEventRecognizer recognizer,
                                           [NotNull] IEventRecognizer other)
        {
            // Creates a composite recognizer from both recognizers; CreateAnd decides how they are
            // combined.
            return EventRecognizers.CreateAnd(new IEventRecognizer[]{recognizer, other});
        }

        /// <summary>
        /// Concatenates the two handlers, such that both are called.
        /// </summary>
        /// <param name="handler">An handler.</param>
        /// <param name="other">Another handler.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Contracts", "Nonnull-108")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public static InputAction And(this InputAction handler, InputAction other)
        {
            // The handler runs before other. If the handler throws, other is not called. A null
            // argument only fails when the transition fires, not here.
            return delegate(Transition transition)
                       {
                           handler(transition);
                           other(transition);
                       };
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Contracts", "Nonnull-117")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Contracts", "Nonnull-108")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [NotNull]
        public static IEventRecognizer Or([NotNull] this IEventRecognizer recognizer,
                                          [NotNull] IEventRecognizer other)
        {
            return EventRecognizers.CreateOr(new IEventRecognizer[]{recognizer, other});
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Contracts", "Nonnull-108")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [NotNull]
        public static IEventRecognizer And([NotNull] this IEventRecognizer recognizer, [NotNull] EventPredicate other)
        {
            return EventRecognizers.CreateAnd(new IEventRecognizer[]{recognizer, EventRecognizers.Create(other)});
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Contracts", "Nonnull-117")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Contracts", "Nonnull-108")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [NotNull]
        public static IEventRecognizer Or([NotNull] this IEventRecognizer recognizer, [NotNull] EventPredicate other)
        {
            return EventRecognizers.CreateOr(new IEventRecognizer[]{recognizer, EventRecognizers.Create(other)});
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Contracts", "Nonnull-117")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Contracts", "Nonnull-108")]
        [NotNull]
        public static IEventRecognizer Not([NotNull] this IEventRecognizer recognizer)
        {
            // Reports the opposite of the wrapped recognizer for every event, including non-mouse
            // events.
            return new NegatedRecognizer(recognizer);
        }

        [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
        private sealed class NegatedRecognizer : IEventRecognizer
        {
            private readonly IEventRecognizer recognizer;

            public NegatedRecognizer(IEventRecognizer recognizer)
            {
                this.recognizer = recognizer;
            }

            public bool IsOccurredIn(object eventSource, EventArgs eventArg)
            {
                return !recognizer.IsOccurredIn(eventSource, eventArg);
            }
        }
    }
}
