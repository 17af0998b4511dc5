/*
 * Drives a StateMachine from canvas input. The constructor stores handlers that Install subscribes
 * to the canvas's mouse, touch, key and editable-changed events, and each handler funnels into
 * Run, which queues events and feeds them one at a time to the machine. The machine and its start,
 * canceled and stopped states are created lazily on first access and configured once through the
 * overridable ConfigureMachine. Internal StateMachineEventArgs singletons carry cancel, stop,
 * reset, mutex and enable notifications through the same queue, and the recognizer properties let
 * transitions match them. A generation counter, bumped on reset, cancel, stop, uninstall and
 * ownership loss, voids pending timer ticks started by timer transitions.
 */
namespace zaldaNia.Canvas.Input
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Threading;
    using zaldaNia.Canvas.Geometry.Structs;
    using zaldaNia.Support;
    using zaldaNia.Support.Annotations;

    /// <summary>
    /// A template <see cref="InputMode"/> to handle input for one specific purpose.
    /// </summary>
    /// <remarks>
    /// It supplies a state machine and pre-configured input event recognizers to base subsequent recognizers on.
    /// It handles queued input events and cursor changes automatically.
    /// </remarks>
    public class StateMachineInputMode : InputModeBase
    {
        #region Additional Events

        /// <summary>
        /// Raised by RaiseRun after each queued event has been handled in Run, including reset
        /// events, with the event's original source and arguments.
        /// </summary>
        public event EventHandler RunHandler;
        #endregion

        #region Arc 3

        /// <summary>
        /// Resolved lazily: a start state passed to the constructor is kept, otherwise
        /// CreateStartState is asked, which by default returns the machine's own start state.
        /// Reading it goes through Machine, so first access also triggers machine configuration.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public State StartState
        {
            get
            {
                if (startState == null)
                {
                    // Evaluating Machine can configure the machine, and configuration itself reads
                    // StartState; the machineConfigured flag keeps that nested read from
                    // recursing.
                    startState = CreateStartState(Machine);
                }
                return startState;
            }
        }

        /// <summary>
        /// The last mouse event that has been processed.
        /// </summary>
        public MouseInputEventArgs LastMouse2DEventArgs
        {
            get
            {
                return lastMouse2DEventArgs;
            }
        }

        /// <summary>
        /// The last touch event that has been processed.
        /// </summary>
        public Touch2DEventArgs LastTouch2DEventArgs
        {
            get
            {
                return lastTouch2DEventArgs;
            }
        }

        /// <summary>
        /// The global Location of the last received event.
        /// If the last event was of type MouseInputEventArgs/Touch2DEventArgs this property returns the value of the events Location Property.
        /// In all other cases, the default is the last recorded one.
        /// </summary>
        public PointD LastEventLocation
        {
            get
            {
                return lastEventLocation;
            }
            // Derived types may set it directly, but Run overwrites it for each mouse or touch
            // event it dequeues, so a set value lasts only until the next such event.
            protected set
            {
                lastEventLocation = value;
            }
        }

        /// <summary>
        /// The last recorded position considered primary input.
        /// </summary>
        /// <remarks>
        /// This can be the last mouse or touch event position.
        /// It is updated for events that are recognized by <see cref="PrimaryMoveEventRecognizer"/>.
        /// </remarks>
        public PointD LastPrimaryLocation
        {
            get
            {
                return lastPrimaryLocation;
            }
            // The mouse and touch handlers also assign this before calling Run, so when the
            // machine processes a mouse move or primary touch event it already holds that event's
            // location.
            set
            {
                lastPrimaryLocation = value;
            }
        }

        /// <summary>
        /// Recognizer that determines which mouse and touch events update <see cref="LastPrimaryLocation"/>.
        /// </summary>
        public IEventFilter PrimaryMoveEventRecognizer
        {
            get
            {
                return primaryMoveEventRecognizer;
            }
            // Consulted by the mouse and touch handlers for every canvas event; they call Filter
            // on it without a null check, so it must not be null while canvas events are
            // registered.
            set
            {
                primaryMoveEventRecognizer = value;
            }
        }
        #endregion

        #region Arc 4

        /// <summary>
        /// Lazily created by CreateCanceledState; the Machine getter subscribes
        /// OnCanceledStateEntered to its StateEntered event during configuration.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public State CanceledState
        {
            get
            {
                if (canceledState == null)
                {
                    canceledState = CreateCanceledState(Machine);
                }
                return canceledState;
            }
        }

        /// <summary>
        /// Lazily created by CreateStoppedState; the Machine getter subscribes
        /// OnStoppedStateEntered to its StateEntered event during configuration.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public State StoppedState
        {
            get
            {
                if (stoppedState == null)
                {
                    stoppedState = CreateStoppedState(Machine);
                }
                return stoppedState;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Uses the given machine and lets the start, canceled and stopped states be created lazily
        /// from it.
        /// </summary>
        public StateMachineInputMode(StateMachine sm)
            : this(sm, null, null, null)
        {
        }

        /// <summary>
        /// Leaves everything to be created lazily, starting with CreateMachine on first access to
        /// Machine.
        /// </summary>
        public StateMachineInputMode()
            : this(null, null, null, null)
        {
        }
        #endregion

        #region Additional Methods

        /// <summary>
        /// Creates an action that sets the preferred cursor when the transition is fired.
        /// </summary>
        /// <param name="cursor">
        /// The cursor to set when the transition is fired
        /// </param>
        /// <returns>The action for the transition</returns>
        protected TransitionHandler CreatePreferredCursorTransition(System.Windows.Input.Cursor cursor)
        {
            // The lambda captures the cursor, so each call returns a handler that sets that
            // particular cursor whenever its transition fires.
            return new TransitionHandler(transition => { PreferredCursor = cursor; });
        }

        /// <summary>
        /// Each access returns a new delegate; the handler clears PreferredCursor when its
        /// transition fires.
        /// </summary>
        protected TransitionHandler ResetPreferredCursorTransition
        {
            get
            {
                return new TransitionHandler(OnResetPreferredCursor);
            }
        }

        /// <summary>
        /// This and the request and release properties below each wrap one capture or release call
        /// of the base class in a new TransitionHandler, so a transition can grab or let go of
        /// mouse, keyboard or touch input as it fires.
        /// </summary>
        protected TransitionHandler RequestMouseTransition
        {
            get
            {
                return new TransitionHandler(OnRequestMouse);
            }
        }

        protected TransitionHandler RequestKeyboardTransition
        {
            get
            {
                return new TransitionHandler(OnRequestKeyboard);
            }
        }

        protected TransitionHandler RequestTouchTransition
        {
            get
            {
                return new TransitionHandler(OnRequestTouch);
            }
        }

        protected TransitionHandler ReleaseMouseTransition
        {
            get
            {
                return new TransitionHandler(OnReleaseMouse);
            }
        }

        protected TransitionHandler ReleaseKeyboardTransition
        {
            get
            {
                return new TransitionHandler(OnReleaseKeyboard);
            }
        }

        protected TransitionHandler ReleaseTouchTransition
        {
            get
            {
                return new TransitionHandler(OnReleaseTouch);
            }
        }

        /// <summary>
        /// Defaults to true. While set, gaining ownership captures keyboard and mouse input and
        /// losing it releases them.
        /// </summary>
        [DefaultValue(true)]
        public bool CaptureInputWithMutex
        {
            get
            {
                return captureInputWithMutex;
            }
            set
            {
                if (captureInputWithMutex != value)
                {
                    captureInputWithMutex = value;
                    // Turning it off releases keyboard and mouse input at once; touch capture is
                    // left as it is.
                    if (!value)
                    {
                        ReleaseMouseInput();
                        ReleaseKeyboardInput();
                    }
                }
            }
        }

        private void OnResetPreferredCursor(Transition transition)
        {
            PreferredCursor = null;
        }

        /// <summary>
        /// Ignores its arguments and asks CanStop, so the mutex counts as requestable exactly when
        /// this mode could currently stop.
        /// </summary>
        private bool IsMutexRequestable(object source, EventArgs eventArgs)
        {
            return CanStop();
        }

        private void OnRequestMutex(Transition transition)
        {
            RequestOwnership();
        }

        private void OnReleaseMutex(Transition transition)
        {
            ReleaseOwnership();
        }

        private void OnRequestMouse(Transition transition)
        {
            CaptureMouseInput();
        }

        private void OnRequestKeyboard(Transition transition)
        {
            CaptureKeyboardInput();
        }

        private void OnRequestTouch(Transition transition)
        {
            CaptureTouchInput();
        }

        private void OnReleaseMouse(Transition transition)
        {
            ReleaseMouseInput();
        }

        private void OnReleaseKeyboard(Transition transition)
        {
            ReleaseKeyboardInput();
        }

        private void OnReleaseTouch(Transition transition)
        {
            ReleaseTouchInput();
        }
        #endregion

        #region Arc 3

        /// <summary>
        /// Called once by the Machine getter when no machine was passed in; returning null here
        /// makes that getter throw ArgumentException.
        /// </summary>
        protected virtual StateMachine CreateMachine()
        {
            return new StateMachine(null, null);
        }

        /// <summary>
        /// Creation method for the actual start state of the given state machine.
        /// </summary>
        protected virtual State CreateStartState(StateMachine machine)
        {
            // The default hands back the machine's built-in start state instead of creating a new
            // one.
            return machine.StartState;
        }

        /// <summary>
        /// Creation-method for the actual stopped state of the given state machine.
        /// </summary>
        protected virtual State CreateStoppedState(StateMachine machine)
        {
            // A fresh state with a transition to StartState; StartState is read through the
            // property, which may itself resolve lazily.
            State u = machine.CreateState();
            machine.AddTransition(u, StartState);
            return u;
        }

        /// <summary>
        /// Creation-method for the actual canceled state of the given state machine.
        /// </summary>
        protected virtual State CreateCanceledState(StateMachine machine)
        {
            // Built the same way as the stopped state, as a separate state object with its own
            // transition to StartState.
            State u = machine.CreateState();
            machine.AddTransition(u, StartState);
            return u;
        }

        /// <summary>
        /// This and the recognizer properties below each wrap a predicate in a new
        /// EventFilterPredicate per access; the state-machine ones match only the internal
        /// StateMachineEventArgs singletons by kind, so ordinary canvas events never satisfy them.
        /// </summary>
        protected EventFilterPredicate CancelEventRecognizer
        {
            get
            {
                return new EventFilterPredicate(IsCancelEvent);
            }
        }

        protected EventFilterPredicate EnabledEventRecognizer
        {
            get
            {
                return new EventFilterPredicate(IsEnabledEvent);
            }
        }

        protected EventFilterPredicate DisabledEventRecognizer
        {
            get
            {
                return new EventFilterPredicate(IsDisabledEvent);
            }
        }

        protected EventFilterPredicate StopEventRecognizer
        {
            get
            {
                return new EventFilterPredicate(IsStopEvent);
            }
        }

        /// <summary>
        /// Matches any event while CanStop returns true, regardless of its source or arguments.
        /// </summary>
        protected EventFilterPredicate CanRequestMutexRecognizer
        {
            get
            {
                return new EventFilterPredicate(IsMutexRequestable);
            }
        }

        protected EventFilterPredicate MutexLostRecognizer
        {
            get
            {
                return new EventFilterPredicate(IsMutexLostEvent);
            }
        }

        protected EventFilterPredicate MutexAcquiredRecognizer
        {
            get
            {
                return new EventFilterPredicate(IsMutexAcquiredEvent);
            }
        }

        protected EventFilterPredicate CanvasEditableEnabledRecognizer
        {
            get
            {
                return new EventFilterPredicate(IsCanvasEditableEnabled);
            }
        }

        protected EventFilterPredicate CanvasEditableDisabledRecognizer
        {
            get
            {
                return new EventFilterPredicate(IsCanvasEditableDisabled);
            }
        }

        /// <summary>
        /// True only for an EditableChanged routed event raised by this mode's own canvas while the
        /// canvas is editable; it reads Canvas.Editable rather than the event's new value, so it
        /// reflects the state when the queued event is processed.
        /// </summary>
        private bool IsCanvasEditableEnabled(object source, EventArgs eventArgs)
        {
            if (source == Canvas)
            {
                if (eventArgs is RoutedPropertyChangedEventArgs<bool>)
                {
                    if (((RoutedPropertyChangedEventArgs<bool>)eventArgs).RoutedEvent == CanvasControl.EditableChangedEvent)
                    {
                        return Canvas.Editable;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of IsCanvasEditableEnabled: same source and routed-event checks, but true only
        /// while the canvas is not editable.
        /// </summary>
        private bool IsCanvasEditableDisabled(object source, EventArgs eventArgs)
        {
            if (source == Canvas)
            {
                if (eventArgs is RoutedPropertyChangedEventArgs<bool>)
                {
                    if (((RoutedPropertyChangedEventArgs<bool>)eventArgs).RoutedEvent == CanvasControl.EditableChangedEvent)
                    {
                        return !Canvas.Editable;
                    }
                }
            }
            return false;
        }

        protected TransitionHandler RequestMutexTransition
        {
            get
            {
                return new TransitionHandler(OnRequestMutex);
            }
        }

        protected TransitionHandler ReleaseMutexTransition
        {
            get
            {
                return new TransitionHandler(OnReleaseMutex);
            }
        }

        /// <summary>
        /// The command is executed with the canvas as target and LastEventLocation read when the
        /// transition fires, so the feedback location is that of the most recent mouse or touch
        /// event Run dequeued.
        /// </summary>
        public TransitionHandler CreateInputFeedbackTransition(InputEventArgs.FeedbackType actionType, object tag)
        {
            return new TransitionHandler(
                transition =>
                    {
                        CanvasControl.InputFeedbackCommand.Execute(new InputEventArgs(InputModeContext,
                                                                                                      actionType,
                                                                                                      LastEventLocation,
                                                                                                      tag),
                                                                            Canvas);
                    });
        }

        [NotNull]
        protected TransitionHandler CreateTimerStartTransition(TimeSpan ellapseDuration, int timerId)
        {
            return new TransitionHandler(
                transition =>
                    {
                        // Starting a timer again with the same id stops the existing DispatcherTimer
                        // and replaces it, so only one tick handler per id is pending.
                        if (timers.ContainsKey(timerId))
                        {
                            timers[timerId].Stop();
                        }
                        DispatcherTimer timer = new DispatcherTimer { Interval = ellapseDuration };
                        timers[timerId] = timer;
                        // Snapshot of the generation at start. Reset, cancel, stop, uninstall and
                        // ownership loss all increment generation, so a tick arriving after any of
                        // them is dropped; e.g. started at generation 3, a Cancel moves it to 4
                        // and the tick finds 3 != 4 and runs nothing.
                        int currentGeneration = generation;
                        timer.Tick += (source, ea) =>
                                          {
                                              // Stopping on the first tick makes the
                                              // DispatcherTimer fire only once; the entry is
                                              // removed even for a stale tick so the dictionary
                                              // doesn't keep dead timers.
                                              timer.Stop();
                                              timers.Remove(timerId);
                                              if (currentGeneration == generation)
                                              {
                                                  TimerEventArgs timerEventArgs = new TimerEventArgs();
                                                  timerEventArgs.SetTimerId(timerId);
                                                  Run(this, timerEventArgs);
                                              }
                                          };
                        timer.Start();
                    });
        }

        [NotNull]
        protected TransitionHandler CreateTimerStopTransition(int timerId)
        {
            return new TransitionHandler(transition =>
                    {
                        DispatcherTimer timer;
                        if (timers.TryGetValue(timerId, out timer))
                        {
                            timer.Stop();
                            timers.Remove(timerId);
                        }
                    });
        }

        [NotNull]
        protected EventFilterPredicate CreateTimerEventRecognizer(int timerId)
        {
            return new EventFilterPredicate((source, ea) =>
                                                   {
                                                       if (source == this)
                                                       {
                                                           if (ea is TimerEventArgs)
                                                           {
                                                               return ((TimerEventArgs)ea).GetTimerId() == timerId;
                                                           }
                                                       }
                                                       return false;
                                                   });
        }

        /// <summary>
        /// These predicates are virtual so derived modes can widen what counts as a cancel, stop,
        /// enabled, disabled or mutex event; the defaults compare the kind of an internal
        /// StateMachineEventArgs and ignore the source.
        /// </summary>
        protected virtual bool IsCancelEvent(object source, EventArgs ea)
        {
            return ea is StateMachineEventArgs && ((StateMachineEventArgs)ea).GetKind() == StateMachineEventKind.Cancel;
        }

        protected virtual bool IsStopEvent(object source, EventArgs ea)
        {
            // The kind matched here is the one carried by StopEvent, which Stop feeds into Run.
            return ea is StateMachineEventArgs && ((StateMachineEventArgs)ea).GetKind() == StateMachineEventKind.Stop2;
        }

        protected virtual bool IsEnabledEvent(object source, EventArgs ea)
        {
            return ea is StateMachineEventArgs && ((StateMachineEventArgs)ea).GetKind() == StateMachineEventKind.Enabled;
        }

        protected virtual bool IsDisabledEvent(object source, EventArgs ea)
        {
            return ea is StateMachineEventArgs && ((StateMachineEventArgs)ea).GetKind() == StateMachineEventKind.Disabled;
        }

        protected virtual bool IsMutexLostEvent(object eventSource, EventArgs ea)
        {
            return ea is StateMachineEventArgs && ((StateMachineEventArgs)ea).GetKind() == StateMachineEventKind.MutexLost;
        }

        protected virtual bool IsMutexAcquiredEvent(object eventSource, EventArgs ea)
        {
            return ea is StateMachineEventArgs && ((StateMachineEventArgs)ea).GetKind() == StateMachineEventKind.MutexAcquired;
        }

        /// <summary>
        /// Empty by default. Called once, from the Machine getter, with the start state also passed
        /// as the finished state; overrides add states and transitions, and StateEntered handlers
        /// for the canceled and stopped states are attached right after it returns.
        /// </summary>
        protected virtual void ConfigureMachine(StateMachine machine, State startState, State canceledState, State stoppedState, State finishedState)
        {
        }

        /// <summary>
        /// Updates LastPrimaryLocation before queuing, so an event accepted by
        /// PrimaryMoveEventRecognizer is already recorded when the machine sees it;
        /// LastEventLocation is instead updated when Run dequeues the event.
        /// </summary>
        private void OnMouse2DEvent(object source, MouseInputEventArgs eventArgs)
        {
            if (PrimaryMoveEventRecognizer.Filter(source, eventArgs))
            {
                LastPrimaryLocation = eventArgs.Location;
            }
            Run(source, eventArgs);
        }

        /// <summary>
        /// Same as the mouse handler for touch events; with the default recognizer, only
        /// primary-contact down, move, up and enter events update LastPrimaryLocation.
        /// </summary>
        private void OnTouch2DEvent(object source, Touch2DEventArgs eventArgs)
        {
            if (PrimaryMoveEventRecognizer.Filter(source, eventArgs))
            {
                LastPrimaryLocation = eventArgs.Location;
            }
            Run(source, eventArgs);
        }

        /// <summary>
        /// Key events go straight to Run; no location is tracked for them.
        /// </summary>
        private void OnCompoundKeyEvent(object source, CanvasKeyEventArgs eventArgs)
        {
            Run(source, eventArgs);
        }

        /// <summary>
        /// Run drops events while Enabled is false, so the disabled event only reaches the machine
        /// if this is called while Enabled still reads true.
        /// </summary>
        protected virtual void RaiseDisabled()
        {
            Run(this, StateMachineEventArgs.DisabledEvent);
        }

        /// <summary>
        /// After the enabled event, RaiseReset bumps the generation and returns the machine to its
        /// start state.
        /// </summary>
        protected virtual void RaiseEnabled()
        {
            Run(this, StateMachineEventArgs.EnabledEvent);
            RaiseReset();
        }

        protected override void OnOwnershipChanged()
        {
            base.OnOwnershipChanged();
            // MutexAcquired is fed only if ownership is actually held after the change; the
            // keyboard and mouse captures that follow depend solely on CaptureInputWithMutex.
            if (IsOwnershipHeld())
            {
                Run(this, StateMachineEventArgs.MutexAcquiredEvent);
            }
            if (captureInputWithMutex)
            {
                CaptureKeyboardInput();
                CaptureMouseInput();
            }
        }

        protected override void OnOwnershipReleased()
        {
            base.OnOwnershipReleased();
            // Bumped before the MutexLost event runs, so timers started before the loss never
            // deliver their ticks.
            generation++;
            Run(this, StateMachineEventArgs.MutexLostEvent);
            if (captureInputWithMutex)
            {
                ReleaseKeyboardInput();
                ReleaseMouseInput();
            }
        }
        #endregion


        #region Arc 11

        #region Constructors

        /// <summary>
        /// Machine and the three states start from the constructor arguments and are filled lazily;
        /// machineConfigured guards one-time configuration; running marks an active drain loop in
        /// Run so nested calls only enqueue; generation invalidates pending timers.
        /// </summary>
        private StateMachine machine;
        private State startState;
        private State canceledState;
        private State stoppedState;
        private bool machineConfigured;
        private bool running;
        private int generation;
        private PointD lastPrimaryLocation;
        private IEventFilter primaryMoveEventRecognizer;

        /// <summary>
        /// Starts at the origin and keeps the last mouse or touch location; other event kinds leave
        /// it unchanged.
        /// </summary>
        private PointD lastEventLocation = PointD.Origin;

        /// <summary>
        /// Before any mouse event arrives, this holds a None-kind event at (-1, -1) rather than
        /// null.
        /// </summary>
        [Obsolete("Use corresponding property instead")]
        protected MouseInputEventArgs lastMouse2DEventArgs = new MouseInputEventArgs(MouseEventKind.None, new PointD(-1, -1), MouseButtonFlags.None, System.Windows.Input.ModifierKeys.None, MouseButtonFlags.None, System.Windows.Input.ModifierKeys.None);

        /// <summary>
        /// Likewise a None-kind touch event at (-1, -1), so LastTouch2DEventArgs does not return
        /// null before the first touch.
        /// </summary>
        private Touch2DEventArgs lastTouch2DEventArgs = new Touch2DEventArgs(PointerEventKind.None, new PointD(-1, -1), new TouchContact(0, null));
        /// <summary>
        /// Overwritten with every dequeued event in Run, whatever its type.
        /// </summary>
        [Obsolete]
        protected System.EventArgs lastEventArgs = new MouseInputEventArgs(MouseEventKind.None, new PointD(-1, -1), MouseButtonFlags.None, System.Windows.Input.ModifierKeys.None, MouseButtonFlags.None, System.Windows.Input.ModifierKeys.None);
        /// <summary>
        /// FIFO queue of events waiting for Run's drain loop; a cancel event clears it before being
        /// added, and it is cleared after any event that leaves the mode disabled.
        /// </summary>
        private readonly List<PendingEvent> eventQueue = new List<PendingEvent>();
        /// <summary>
        /// At most one pending timer per id; starting again with the same id stops and replaces the
        /// old one.
        /// </summary>
        private readonly Dictionary<int, DispatcherTimer> timers = new Dictionary<int, DispatcherTimer>();
        private bool captureInputWithMutex = true;

        /// <summary>
        /// Creates a new instance of StateMachineInputMode.
        /// </summary>
        public StateMachineInputMode(StateMachine stateMachine, State startState, State canceledState, State stoppedState)
        {
            // Any of these may be null; null fields are filled lazily by the Machine, StartState,
            // CanceledState and StoppedState getters.
            machine = stateMachine;
            this.startState = startState;
            this.canceledState = canceledState;
            this.stoppedState = stoppedState;
            // Handlers are stored once here so RegisterCanvasEvents and UnregisterCanvasEvents add
            // and remove the same delegate instances.
            mouseHandler = OnMouse2DEvent;
            touchHandler = OnTouch2DEvent;
            keyHandler = OnCompoundKeyEvent;
            editableChangedHandler = OnEditableChanged;
            // By default, mouse moves and primary touch down, move, up and enter events count as
            // primary input.
            PrimaryMoveEventRecognizer =
                RecognizerFactory.AnyOf(new IEventFilter[] { MouseRecognizers.MouseMoved, TouchRecognizers.TouchDownPrimary,
                                                                TouchRecognizers.TouchMovedPrimary,
                                                                TouchRecognizers.TouchUpPrimary,
                                                                TouchRecognizers.TouchEnteredPrimary });
        }

        #endregion

        /// <summary>
        /// Queues the given event and feeds all queued events to the state machine.
        /// </summary>
        public virtual void Run(object source, EventArgs e)
        {
            // Everything, including cancel and reset, is ignored while the mode is disabled.
            if (Enabled)
            {
                // A cancel discards all events still waiting, so it is processed next rather than
                // after stale input.
                if (IsCancelEvent(source, e))
                {
                    eventQueue.Clear();
                }
                eventQueue.Add(new PendingEvent(source, e));
                // Re-entrant calls from transition handlers, state-entered handlers or RunHandler
                // subscribers find running set, only enqueue, and are drained by the outer loop in
                // order; e.g. a StateChanged queued while the machine handles a mouse press is
                // processed right after that press.
                if (!running)
                {
                    try
                    {
                        running = true;
                        while (eventQueue.Count > 0)
                        {
                            // Events are taken from the front, so processing follows the order in
                            // which Run received them.
                            PendingEvent pair = eventQueue[0];
                            eventQueue.RemoveAt(0);

                            EventArgs ea = pair.eventArgs;
                            Object eventSource = pair.source;

                            MouseInputEventArgs me2da = ea as MouseInputEventArgs;
                            if (me2da != null)
                            {
                                lastMouse2DEventArgs = me2da;
                                lastEventLocation = lastMouse2DEventArgs.Location;
                            }
                            Touch2DEventArgs te2da = ea as Touch2DEventArgs;
                            if (te2da != null)
                            {
                                lastTouch2DEventArgs = te2da;
                                lastEventLocation = lastTouch2DEventArgs.Location;
                            }
                            lastEventArgs = ea;

                            // Reset events never reach Machine.Run; they reset the machine only if
                            // it has left its start state, so a reset at the start state leaves
                            // the cursor untouched too.
                            if (ea is StateMachineEventArgs &&
                                ((StateMachineEventArgs)ea).GetKind() == StateMachineEventKind.Reset)
                            {
                                if (Machine.CurrentState != Machine.StartState)
                                {
                                    Machine.Reset();
                                    ResetPreferredCursor();
                                }
                            }
                            else
                            {
                                Machine.Run(eventSource, ea);
                            }

                            // RunHandler sees every dequeued event, including resets that were not
                            // passed to the machine.
                            RaiseRun(eventSource, ea);
                            // If handling the event disabled the mode, the remaining queued events
                            // are discarded instead of being fed to the machine.
                            if (!Enabled)
                            {
                                eventQueue.Clear();
                            }
                        }
                    }
                    finally
                    {
                        // Cleared even if the machine or a handler throws, so later calls can
                        // start a new drain loop; events still queued then wait for the next Run.
                        running = false;
                    }
                }
            }
        }

        /// <summary>
        /// Raises <see cref="RunHandler"/> after an event has been processed in <see cref="Run"/>.
        /// </summary>
        protected virtual void RaiseRun(object source, EventArgs e)
        {
            // Subscribers run inside Run's loop, so any Run they call is queued behind the current
            // event.
            if (RunHandler != null)
            {
                RunHandler(source, e);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public StateMachine Machine
        {
            get
            {
                // First access with no machine creates one via CreateMachine and throws
                // ArgumentException if that returns null.
                if (machine == null)
                {
                    machine = CreateMachine();
                    if (machine == null)
                    {
                        throw new ArgumentException("Machine Creation failed.");
                    }
                }
                if (!machineConfigured)
                {
                    // Set before ConfigureMachine and before the states are read, because
                    // StartState, CanceledState and StoppedState themselves read Machine; the flag
                    // makes those nested reads return the machine instead of configuring again and
                    // recursing.
                    machineConfigured = true;
                    ConfigureMachine(machine, StartState, CanceledState, StoppedState, StartState);
                    // Attached once, after configuration, so entering the canceled or stopped
                    // state bumps the generation and queues a StateChanged event.
                    CanceledState.StateEntered += OnCanceledStateEntered;
                    StoppedState.StateEntered += OnStoppedStateEntered;
                }
                return machine;
            }
        }
        #endregion

        #region Arc 12

        private readonly PointerEventHandler mouseHandler;
        private readonly TapEventHandler touchHandler;
        private readonly CanvasInputEventHandler keyHandler;
        private readonly RoutedPropertyChangedEventHandler<bool> editableChangedHandler;

        /// <summary>
        /// Binds this input mode to its canvas.
        /// </summary>
        public override void Install(IInputModeContext context)
        {
            // Registers the canvas handlers after base installation; Uninstall removes them before
            // the base uninstall.
            base.Install(context);
            RegisterCanvasEvents();
        }

        /// <summary>
        /// Resets the state machine by queuing a reset event.
        /// </summary>
        public virtual void RaiseReset()
        {
            // Bumping the generation first voids any pending timer before the reset event is
            // queued.
            generation++;
            Run(this, StateMachineEventArgs.ResetEvent);
        }

        protected virtual void ResetPreferredCursor()
        {
            PreferredCursor = null;
        }

        /// <summary>
        /// When entered during Machine.Run, running is set, so the StateChanged event is queued
        /// behind the current one; then pending timers are voided, the cursor cleared and ownership
        /// released.
        /// </summary>
        protected virtual void OnCanceledStateEntered(State newState, State oldState)
        {
            Run(this, StateMachineEventArgs.StateChangedEvent);
            generation++;
            PreferredCursor = null;
            ReleaseOwnership();
        }

        /// <summary>
        /// Unlike the canceled case, the cursor and ownership are left as they are.
        /// </summary>
        protected virtual void OnStoppedStateEntered(State newState, State oldState)
        {
            generation++;
            Run(this, StateMachineEventArgs.StateChangedEvent);
        }

        /// <summary>
        /// Ends handling of input events.
        /// </summary>
        public override bool Stop()
        {
            // The stop event goes through the queue first, giving the machine a chance to move
            // back to its start state.
            Run(this, StateMachineEventArgs.StopEvent);
            // Stopping counts as successful only if the machine is at its start state afterwards;
            // then pending timers are voided and ownership released.
            bool u = Machine.CurrentState == StartState;
            if (u)
            {
                generation++;
                ReleaseOwnership();
            }
            // The non-short-circuit & always calls base.Stop(), even when the machine did not
            // return to its start state.
            return u & base.Stop();
        }

        /// <summary>
        /// Cancels the current input handling and releases the mutex and all input captures.
        /// </summary>
        public override void Cancel()
        {
            // Order matters: the generation bump voids timers, the cancel event clears anything
            // still queued before it is handled, and the reset that follows returns the machine to
            // its start state before ownership and captures are released.
            generation++;
            Run(this, StateMachineEventArgs.CancelEvent);
            Run(this, StateMachineEventArgs.ResetEvent);
            ReleaseOwnership();
            ReleaseKeyboardInput();
            ReleaseMouseInput();
            ReleaseTouchInput();
            base.Cancel();
        }

        /// <summary>
        /// Unbinds this input mode from its current canvas.
        /// </summary>
        public override void Uninstall(IInputModeContext context)
        {
            // Voids pending timers before detaching, so no tick is processed after the mode has
            // left its canvas.
            generation++;
            UnregisterCanvasEvents();
            base.Uninstall(context);
        }

        protected virtual void RegisterCanvasEvents()
        {
            // Subscribes each non-null handler to every event of its group; UnregisterCanvasEvents
            // mirrors this list exactly so nothing stays attached.
            CanvasControl u = Canvas;
            if (mouseHandler != null)
            {
                u.Mouse2DClicked += mouseHandler;
                u.Mouse2DDragged += mouseHandler;
                u.Mouse2DMoved += mouseHandler;
                u.Mouse2DPressed += mouseHandler;
                u.Mouse2DReleased += mouseHandler;
                u.Mouse2DLostCapture += mouseHandler;
                u.Mouse2DEntered += mouseHandler;
                u.Mouse2DExited += mouseHandler;
            }
            if (touchHandler != null)
            {
                u.Touch2DDown += touchHandler;
                u.Touch2DUp += touchHandler;
                u.Touch2DMoved += touchHandler;
                u.Touch2DTapped += touchHandler;
                u.Touch2DLongPressed += touchHandler;
                u.Touch2DEntered += touchHandler;
                u.Touch2DExited += touchHandler;
            }
            if (editableChangedHandler != null)
            {
                u.EditableChanged += editableChangedHandler;
            }
            if (keyHandler != null)
            {
                u.CompoundKeyPressed += keyHandler;
                u.CompoundKeyReleased += keyHandler;
                u.CompoundKeyTyped += keyHandler;
            }
        }

        /// <summary>
        /// Editable changes are queued like any other input, for CanvasEditableEnabledRecognizer
        /// and CanvasEditableDisabledRecognizer to match.
        /// </summary>
        private void OnEditableChanged(object source, RoutedPropertyChangedEventArgs<bool> eventArgs)
        {
            Run(source, eventArgs);
        }

        protected virtual void UnregisterCanvasEvents()
        {
            // Removes exactly the subscriptions RegisterCanvasEvents added, using the same stored
            // delegates.
            CanvasControl u = Canvas;
            if (mouseHandler != null)
            {
                u.Mouse2DClicked -= mouseHandler;
                u.Mouse2DDragged -= mouseHandler;
                u.Mouse2DMoved -= mouseHandler;
                u.Mouse2DPressed -= mouseHandler;
                u.Mouse2DReleased -= mouseHandler;
                u.Mouse2DLostCapture -= mouseHandler;
                u.Mouse2DEntered -= mouseHandler;
                u.Mouse2DExited -= mouseHandler;
            }
            if (touchHandler != null)
            {
                u.Touch2DDown -= touchHandler;
                u.Touch2DUp -= touchHandler;
                u.Touch2DMoved -= touchHandler;
                u.Touch2DTapped -= touchHandler;
                u.Touch2DLongPressed -= touchHandler;
                u.Touch2DEntered -= touchHandler;
                u.Touch2DExited -= touchHandler;
            }
            if (editableChangedHandler != null)
            {
                u.EditableChanged -= editableChangedHandler;
            }
            if (keyHandler != null)
            {
                u.CompoundKeyPressed -= keyHandler;
                u.CompoundKeyReleased -= keyHandler;
                u.CompoundKeyTyped -= keyHandler;
            }
        }
        #endregion

        #region Nested Types

        /// <summary>
        /// Pairs an event with its source while it waits in Run's queue.
        /// </summary>
        private struct PendingEvent
        {
            internal readonly object source;
            internal readonly EventArgs eventArgs;

            public PendingEvent(Object source, EventArgs eventArgs)
            {
                this.source = source;
                this.eventArgs = eventArgs;
            }
        }

        /// <summary>
        /// The kinds of events this input mode queues for its state machine.
        /// </summary>
        private enum StateMachineEventKind
        {
            /// <summary>
            /// Each value is carried by one shared StateMachineEventArgs instance below;
            /// StateChanged and Reset have no recognizer predicate here, and Run handles Reset
            /// itself.
            /// </summary>
            Cancel = 0,
            Stop2 = 1,
            StateChanged = 2,
            Reset = 3,
            MutexLost = 4,
            MutexAcquired = 5,
            Enabled = 6,
            Disabled = 7
        }

        /// <summary>
        /// Custom EventArgs type to distinguish calls from this input recognizer from calls from other sources. (e.g. LostCapture)
        /// </summary>
        private sealed class StateMachineEventArgs : EventArgs
        {
            /// <summary>
            /// Instances are created only for the static fields below, so the kind is what tells
            /// these events apart.
            /// </summary>
            private readonly StateMachineEventKind kind;
            internal static readonly StateMachineEventArgs StateChangedEvent = new StateMachineEventArgs(StateMachineEventKind.StateChanged);
            internal static readonly StateMachineEventArgs StopEvent = new StateMachineEventArgs(StateMachineEventKind.Stop2);
            internal static readonly StateMachineEventArgs CancelEvent = new StateMachineEventArgs(StateMachineEventKind.Cancel);
            internal static readonly StateMachineEventArgs ResetEvent = new StateMachineEventArgs(StateMachineEventKind.Reset);
            internal static readonly StateMachineEventArgs MutexLostEvent = new StateMachineEventArgs(StateMachineEventKind.MutexLost);
            internal static readonly StateMachineEventArgs MutexAcquiredEvent = new StateMachineEventArgs(StateMachineEventKind.MutexAcquired);
            internal static readonly StateMachineEventArgs EnabledEvent = new StateMachineEventArgs(StateMachineEventKind.Enabled);
            internal static readonly StateMachineEventArgs DisabledEvent = new StateMachineEventArgs(StateMachineEventKind.Disabled);

            public StateMachineEventKind GetKind()
            {
                return kind;
            }

            internal StateMachineEventArgs(StateMachineEventKind kind)
            {
                this.kind = kind;
            }

            public override String ToString()
            {
                // Appends the kind's name to the fixed prefix.
                return "StateMachineEventArgs " + kind;
            }
        }
        #endregion
    }
}
