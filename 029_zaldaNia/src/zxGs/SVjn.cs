/*
 * Routes canvas mouse, touch and key events into a lazily built state machine (EVfP) and ties that
 * machine to a controller (CVaG). Every event passes through NSrl, which queues it and drains the
 * queue one event at a time. It records the latest mouse or touch event and location, then hands
 * each event to the machine's hVfe. Controller activation, deactivation, stop and cancel are
 * turned into private marker events that travel through the same queue. LV8c attaches the context,
 * the canvas listeners and the controller, and qV8M detaches them. Timers started by transition
 * actions are keyed by id, and the shared generation counter makes ticks from an earlier run do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using zaldaNia.Controls;
using zaldaNia.Geometry;

namespace zxGs
{
    internal class SVjn
    {
        /// <summary>
        /// Keeps an event's source together with its args, so events posted while a dispatch is
        /// running are replayed later in the order they arrived.
        /// </summary>
        private struct QueuedEvent
        {
            internal readonly object Source;

            internal readonly EventArgs Args;

            public QueuedEvent(object source, EventArgs args)
            {
                Source = source;
                Args = args;
            }
        }

        /// <summary>
        /// Marker events posted by this class itself. Only the private constructor creates
        /// instances, so there is exactly one instance per kind, and the predicates below match
        /// markers by GetKind().
        /// </summary>
        private sealed class StateMachineEventArgs : EventArgs
        {
            internal static readonly StateMachineEventArgs Done = new StateMachineEventArgs(EventKind.Done);

            internal static readonly StateMachineEventArgs Stop = new StateMachineEventArgs(EventKind.Stop);

            internal static readonly StateMachineEventArgs Cancel = new StateMachineEventArgs(EventKind.Cancel);

            internal static readonly StateMachineEventArgs Reset = new StateMachineEventArgs(EventKind.Reset);

            internal static readonly StateMachineEventArgs ControllerCanceled = new StateMachineEventArgs(EventKind.ControllerCanceled);

            internal static readonly StateMachineEventArgs ControllerStopped = new StateMachineEventArgs(EventKind.ControllerStopped);

            internal static readonly StateMachineEventArgs Activated = new StateMachineEventArgs(EventKind.Activated);

            internal static readonly StateMachineEventArgs Deactivated = new StateMachineEventArgs(EventKind.Deactivated);

            private readonly EventKind kind;

            private StateMachineEventArgs(EventKind kind)
            {
                this.kind = kind;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public EventKind GetKind()
            {
                return kind;
            }

            public override string ToString()
            {
                return "StateMachineEventArgs " + kind;
            }
        }
        private enum EventKind
        {
            Cancel,
            Stop,
            Done,
            Reset,
            ControllerCanceled,
            ControllerStopped,
            Activated,
            Deactivated
        }
        /// <summary>
        /// Owned by this instance. It receives the context in LV8c and null in qV8M, and its
        /// methods are called after a cancel and after a controller stop.
        /// </summary>
        private readonly rVKy helper = new rVKy();

        /// <summary>
        /// Set from every mouse or touch event that reaches NSrl, including events dropped because
        /// the controller is inactive.
        /// </summary>
        private PointD lastLocation = PointD.Origin;

        /// <summary>
        /// Starts with location (-1, -1) and None values, so d() returns an object rather than null
        /// before the first mouse event.
        /// </summary>
        private I3LX lastMouseEvent = new I3LX(bVdW.None, new PointD(-1.0, -1.0), WVdP.None, ModifierKeys.None, WVdP.None, ModifierKeys.None);

        private T3y8 lastTouchEvent = new T3y8(vVBK.None, new PointD(-1.0, -1.0), new oVMn(0, null), ModifierKeys.None, ModifierKeys.None);

        /// <summary>
        /// Holds whichever of the last mouse event or last touch event was stored most recently
        /// through the a setters.
        /// </summary>
        private EventArgs lastEvent = EventArgs.Empty;

        /// <summary>
        /// Processed first in, first out: index 0 is always the next event. It is emptied whenever
        /// a Cancel marker is posted.
        /// </summary>
        private readonly List<QueuedEvent> eventQueue = new List<QueuedEvent>();

        /// <summary>
        /// Holds at most one running timer per id. A timer removes its own entry when it ticks or
        /// is stopped through yVjh.
        /// </summary>
        private readonly Dictionary<int, DispatcherTimer> timers = new Dictionary<int, DispatcherTimer>();

        private CVaG controller;

        private EVfP stateMachine;

        private readonly EventHandler<I3LX> mouseHandler;

        private readonly EventHandler<T3y8> touchHandler;

        private readonly EventHandler<KVf4> keyHandler;

        /// <summary>
        /// Created lazily by c() and cached; later changes to the machine do not refresh it.
        /// </summary>
        private nVfk startState;

        private nVfk releaseState;

        private nVfk resetState;

        /// <summary>
        /// Makes sure r() attaches the entry handlers to the release and reset states only once.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Unlike lastLocation, this changes only when the event filter accepts a mouse or touch
        /// event.
        /// </summary>
        private PointD filteredLocation;

        private dVfz eventFilter;

        private bool helperEnabled = true;

        private bool enabled = true;

        private bool exclusive = true;

        /// <summary>
        /// While any listener is registered, mouse events go to the listeners instead of NSrl; the
        /// same holds for the touch and key listener fields.
        /// </summary>
        private EventHandler<I3LX> mouseListeners;

        private EventHandler<T3y8> touchListeners;

        private EventHandler<KVf4> keyListeners;

        /// <summary>
        /// The last modifier press that was let through. OnKey uses it to drop an identical repeat,
        /// and any other key event clears it.
        /// </summary>
        private KVf4 pendingKeyEvent;

        /// <summary>
        /// Reentrancy guard for NSrl: a nested call only enqueues, and the outer loop delivers the
        /// event.
        /// </summary>
        private bool dispatching;

        /// <summary>
        /// Set after each dispatched event when the controller is no longer active; from then on
        /// only marker events reach the machine.
        /// </summary>
        private bool stopDispatching;

        /// <summary>
        /// Incremented on reset, cancel, stop, release, reset-state entry and detach. A timer
        /// delivers its tick only if the value is unchanged since the timer started.
        /// </summary>
        private int generation = 0;

        private ex9E context;

        /// <summary>
        /// True only while OnActiveChanged handles a deactivation, so NSrl still queues the cancel,
        /// reset and deactivation markers although the controller is inactive.
        /// </summary>
        private bool cancelling = false;

        [System.Runtime.CompilerServices.SpecialName]
        public nVfk c()
        {
            if (startState == null)
            {
                startState = r().e();
            }
            return startState;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public I3LX d()
        {
            return lastMouseEvent;
        }

        /// <summary>
        /// Updates both lastMouseEvent and lastEvent in one assignment, so f() reflects the newest
        /// mouse event.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void a(I3LX value)
        {
            lastEvent = (lastMouseEvent = value);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public T3y8 e()
        {
            return lastTouchEvent;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void a(T3y8 value)
        {
            lastEvent = (lastTouchEvent = value);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public EventArgs f()
        {
            return lastEvent;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PointD g()
        {
            return lastLocation;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void a(PointD value)
        {
            lastLocation = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PointD h()
        {
            return filteredLocation;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void b(PointD value)
        {
            filteredLocation = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public dVfz i()
        {
            return eventFilter;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void a(dVfz value)
        {
            eventFilter = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public nVfk j()
        {
            if (releaseState == null)
            {
                nVfk state = r().uVf3();
                r().lVfg(state, c());
                releaseState = state;
            }
            return releaseState;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public nVfk k()
        {
            // Built the same way as the release state but kept separately. OnResetStateEntered is
            // attached to it.
            if (resetState == null)
            {
                nVfk state = r().uVf3();
                r().lVfg(state, c());
                resetState = state;
            }
            return resetState;
        }

        /// <summary>
        /// Stores the three handlers in fields so that the same delegate instances can be
        /// unsubscribed later. The default event filter is built by RVdn.vVdh from six predefined
        /// filters.
        /// </summary>
        public SVjn()
        {
            mouseHandler = OnMouse;
            touchHandler = OnTouch;
            keyHandler = OnKey;
            a(RVdn.vVdh(new dVfz[] { UVdE.UVdg, UVdE.fVdZ, pVd9.fVdN, pVd9.iVdq, pVd9.pVdI, pVd9.oVdH }));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public dVfz l()
        {
            // Returns the method d as a dVfz, so it matches Cancel markers; m, n and o likewise
            // match Activated, Deactivated and Stop.
            return this.d;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public dVfz m()
        {
            return this.xVjt;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public dVfz n()
        {
            return this.HVju;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public dVfz o()
        {
            return this.e;
        }

        [Fxfb]
        public RVLW vVjF(TimeSpan delay, int timerId)
        {
            return delegate(xV8z transition)
            {
                // Restarting an existing id stops its timer and replaces it with a new one, so at
                // most one timer per id is pending in the dictionary.
                if (timers.TryGetValue(timerId, out DispatcherTimer previous))
                {
                    previous.Stop();
                }
                DispatcherTimer timer = new DispatcherTimer
                {
                    Interval = delay
                };
                timers[timerId] = timer;
                // Example: the timer starts while generation is 3. If a reset raises generation to
                // 4 before the tick, the tick still removes the timer, but it posts nothing.
                int startGeneration = generation;
                // Each timer gets a single Tick handler holding its own generation snapshot; only
                // a handler whose snapshot still matches posts an event.
                timer.Tick += new EventHandler(delegate {
                    // Stopping makes the timer one-shot, and removing it keeps the dictionary to
                    // timers that are still pending.
                    timer.Stop();
                    timers.Remove(timerId);
                    if (startGeneration == generation)
                    {
                        // The KVab carries the timer id, so a condition from wVjY with the same id
                        // matches it.
                        KVab timerEvent = new KVab();
                        timerEvent.a(timerId);
                        NSrl(this, timerEvent);
                    }
                });
                timer.Start();
            };
        }

        [Fxfb]
        public RVLW yVjh(int timerId)
        {
            return delegate(xV8z transition)
            {
                if (timers.TryGetValue(timerId, out DispatcherTimer timer))
                {
                    timer.Stop();
                    timers.Remove(timerId);
                }
            };
        }

        [Fxfb]
        public dVfz wVjY(int timerId)
        {
            return (object source, EventArgs args) => source == this && args is KVab && ((KVab)args).a() == timerId;
        }

        /// <summary>
        /// Besides serving as a condition, NSrl uses this test to empty the queue before a Cancel
        /// marker is added.
        /// </summary>
        public bool d(object source, EventArgs args)
        {
            return args is StateMachineEventArgs && (args as StateMachineEventArgs).GetKind() == EventKind.Cancel;
        }

        public bool e(object source, EventArgs args)
        {
            return args is StateMachineEventArgs && (args as StateMachineEventArgs).GetKind() == EventKind.Stop;
        }

        public bool xVjt(object source, EventArgs args)
        {
            return args is StateMachineEventArgs && (args as StateMachineEventArgs).GetKind() == EventKind.Activated;
        }

        public bool HVju(object source, EventArgs args)
        {
            return args is StateMachineEventArgs && (args as StateMachineEventArgs).GetKind() == EventKind.Deactivated;
        }

        public bool KVjz(object source, EventArgs args)
        {
            return args is StateMachineEventArgs && (args as StateMachineEventArgs).GetKind() == EventKind.ControllerCanceled;
        }

        public bool i(object source, EventArgs args)
        {
            return args is StateMachineEventArgs && (args as StateMachineEventArgs).GetKind() == EventKind.ControllerStopped;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void a(EventHandler<I3LX> handler)
        {
            EventHandler<I3LX> eventHandler = mouseListeners;
            EventHandler<I3LX> previous;
            do
            {
                previous = eventHandler;
                EventHandler<I3LX> value = (EventHandler<I3LX>)Delegate.Combine(previous, handler);
                eventHandler = Interlocked.CompareExchange(ref mouseListeners, value, previous);
            }
            while (eventHandler != previous);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void b(EventHandler<I3LX> handler)
        {
            EventHandler<I3LX> eventHandler = mouseListeners;
            EventHandler<I3LX> previous;
            do
            {
                previous = eventHandler;
                EventHandler<I3LX> value = (EventHandler<I3LX>)Delegate.Remove(previous, handler);
                eventHandler = Interlocked.CompareExchange(ref mouseListeners, value, previous);
            }
            while (eventHandler != previous);
        }

        /// <summary>
        /// The event filter decides only whether filteredLocation moves. Registered listeners
        /// replace NSrl delivery completely; NSrl runs only when no listener is registered.
        /// </summary>
        private void OnMouse(object source, I3LX args)
        {
            if (i().Invoke(source, args))
            {
                b(args.Location);
            }
            if (mouseListeners != null)
            {
                mouseListeners(source, args);
                return;
            }
            NSrl(source, args);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void a(EventHandler<T3y8> handler)
        {
            EventHandler<T3y8> eventHandler = touchListeners;
            EventHandler<T3y8> previous;
            do
            {
                previous = eventHandler;
                EventHandler<T3y8> value = (EventHandler<T3y8>)Delegate.Combine(previous, handler);
                eventHandler = Interlocked.CompareExchange(ref touchListeners, value, previous);
            }
            while (eventHandler != previous);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void b(EventHandler<T3y8> handler)
        {
            EventHandler<T3y8> eventHandler = touchListeners;
            EventHandler<T3y8> previous;
            do
            {
                previous = eventHandler;
                EventHandler<T3y8> value = (EventHandler<T3y8>)Delegate.Remove(previous, handler);
                eventHandler = Interlocked.CompareExchange(ref touchListeners, value, previous);
            }
            while (eventHandler != previous);
        }

        /// <summary>
        /// Follows the same path as OnMouse, for touch events and touchListeners.
        /// </summary>
        private void OnTouch(object source, T3y8 args)
        {
            if (i().Invoke(source, args))
            {
                b(args.Location);
            }
            if (touchListeners != null)
            {
                touchListeners(source, args);
                return;
            }
            NSrl(source, args);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void a(EventHandler<KVf4> handler)
        {
            EventHandler<KVf4> eventHandler = keyListeners;
            EventHandler<KVf4> previous;
            do
            {
                previous = eventHandler;
                EventHandler<KVf4> value = (EventHandler<KVf4>)Delegate.Combine(previous, handler);
                eventHandler = Interlocked.CompareExchange(ref keyListeners, value, previous);
            }
            while (eventHandler != previous);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void b(EventHandler<KVf4> handler)
        {
            EventHandler<KVf4> eventHandler = keyListeners;
            EventHandler<KVf4> previous;
            do
            {
                previous = eventHandler;
                EventHandler<KVf4> value = (EventHandler<KVf4>)Delegate.Remove(previous, handler);
                eventHandler = Interlocked.CompareExchange(ref keyListeners, value, previous);
            }
            while (eventHandler != previous);
        }

        /// <summary>
        /// Listeners take over key events as they do for mouse events. Otherwise a press of Alt,
        /// Ctrl or Shift counts as a modifier press while the canvas's OxID() is false. Such a
        /// press is dropped if it repeats the pending one with the same key and the same dVfi
        /// value. For example, a second identical LeftCtrl press is swallowed, but a key release in
        /// between clears pendingKeyEvent and lets the next press through.
        /// </summary>
        private void OnKey(object source, KVf4 args)
        {
            if (keyListeners != null)
            {
                keyListeners(source, args);
                return;
            }
            bool isModifierPress = false;
            if (args.KVf9() == gVLP.Pressed && (args.cVf7() == Key.LeftAlt || args.cVf7() == Key.RightAlt || args.cVf7() == Key.LeftCtrl || args.cVf7() == Key.RightCtrl || args.cVf7() == Key.LeftShift || args.cVf7() == Key.RightShift))
            {
                isModifierPress = !ab().OxID();
            }
            if (!isModifierPress || pendingKeyEvent == null || args.cVf7() != pendingKeyEvent.cVf7() || pendingKeyEvent.dVfi() != args.dVfi())
            {
                NSrl(source, args);
            }
            pendingKeyEvent = isModifierPress ? args : null;
        }

        /// <summary>
        /// Returns at once without a controller. While the controller is inactive and no
        /// deactivation is running, or once stopDispatching is set, the event only updates the
        /// recorded mouse or touch state. Otherwise it is queued. If a dispatch is already running,
        /// for example when hVfe or a transition action posts another event, the outer loop
        /// delivers it after the current one.
        /// </summary>
        public virtual void NSrl(object source, EventArgs args)
        {
            if (controller == null)
            {
                return;
            }
            if (!(controller.Active || cancelling) || stopDispatching)
            {
                if (args is I3LX)
                {
                    a((I3LX)args);
                    a(d().Location);
                }
                if (args is T3y8)
                {
                    a((T3y8)args);
                    a(e().Location);
                }
                return;
            }
            // A Cancel marker throws away everything still queued, so the cancel is the next event
            // handled.
            if (d(source, args))
            {
                eventQueue.Clear();
            }
            eventQueue.Add(new QueuedEvent(source, args));
            if (dispatching)
            {
                return;
            }
            try
            {
                dispatching = true;
                while (controller != null && eventQueue.Count > 0)
                {
                    QueuedEvent queued = eventQueue[0];
                    eventQueue.RemoveAt(0);
                    EventArgs queuedArgs = queued.Args;
                    object queuedSource = queued.Source;
                    if (queuedArgs is I3LX)
                    {
                        a((I3LX)queuedArgs);
                        a(d().Location);
                    }
                    if (queuedArgs is T3y8)
                    {
                        a((T3y8)queuedArgs);
                        a(e().Location);
                    }
                    // A Reset marker never reaches hVfe. It calls HVfc only when the machine's a()
                    // differs from its e().
                    if (queuedArgs is StateMachineEventArgs && ((StateMachineEventArgs)queuedArgs).GetKind() == EventKind.Reset)
                    {
                        if (r().a() != r().e())
                        {
                            r().HVfc();
                        }
                    }
                    else if (!stopDispatching || queuedArgs is StateMachineEventArgs)
                    {
                        r().hVfe(queuedSource, queuedArgs);
                    }
                    // Re-evaluated after every event, because hVfe or a transition action may
                    // deactivate or detach the controller.
                    stopDispatching = controller != null && !controller.Active;
                }
            }
            finally
            {
                dispatching = false;
                stopDispatching = false;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool p()
        {
            return enabled;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void a(bool value)
        {
            if (enabled != value)
            {
                enabled = value;
                if (controller != null)
                {
                    controller.Enabled = context != null && value;
                }
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public bool q()
        {
            return exclusive;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void b(bool value)
        {
            if (exclusive != value)
            {
                exclusive = value;
                if (z() != null)
                {
                    z().pVa9(exclusive);
                }
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public EVfP r()
        {
            if (stateMachine == null)
            {
                stateMachine = new EVfP((RVLW)null, (lVLw)null);
            }
            if (!initialized)
            {
                initialized = true;
                j().a(OnReleaseStateEntered);
                k().a(OnResetStateEntered);
            }
            return stateMachine;
        }

        /// <summary>
        /// The context must be set first, because AddCanvasListeners reads the canvas from it and
        /// SetController uses it to compute Enabled.
        /// </summary>
        public void LV8c(ex9E s, CVaG t)
        {
            context = s;
            helper.a(s);
            AddCanvasListeners();
            SetController(t);
        }

        /// <summary>
        /// Does nothing unless the controller is active. Raising generation first makes ticks from
        /// timers started earlier post nothing.
        /// </summary>
        public virtual void YSNQ()
        {
            if (aa())
            {
                generation++;
                NSrl(this, StateMachineEventArgs.Reset);
            }
        }

        /// <summary>
        /// When the release state is entered during a dispatch, the Done marker is only queued and
        /// runs after the current event. Generation is raised after posting it, and then JV8S runs.
        /// </summary>
        private void OnReleaseStateEntered(nVfk source, nVfk target)
        {
            NSrl(this, StateMachineEventArgs.Done);
            generation++;
            JV8S();
        }

        /// <summary>
        /// Raises generation before posting Done, the reverse of the release handler's order.
        /// </summary>
        private void OnResetStateEntered(nVfk source, nVfk target)
        {
            generation++;
            NSrl(this, StateMachineEventArgs.Done);
        }

        /// <summary>
        /// Posts a Stop marker and reports whether the machine's a() equals c() afterwards. Only in
        /// that case are timers invalidated and JV8S called.
        /// </summary>
        public bool DV83()
        {
            NSrl(this, StateMachineEventArgs.Stop);
            bool stopped = r().a() == c();
            if (stopped)
            {
                generation++;
                JV8S();
            }
            return stopped;
        }

        /// <summary>
        /// Cancel empties the queue, and Reset then runs HVfc if needed. JV8S and the helper calls
        /// follow after both markers have been posted.
        /// </summary>
        public void QV8V()
        {
            generation++;
            NSrl(this, StateMachineEventArgs.Cancel);
            NSrl(this, StateMachineEventArgs.Reset);
            JV8S();
            helper.HVKl();
            helper.iVKr();
            helper.i();
        }

        public bool yV8g()
        {
            return controller != null && controller.GVaK();
        }

        /// <summary>
        /// Calls the controller's iVaa only when yV8g() is true, so nothing happens without a
        /// controller.
        /// </summary>
        public void JV8S()
        {
            if (yV8g())
            {
                controller.iVaa();
            }
        }

        /// <summary>
        /// Invalidates timers before posting the marker. The helper calls run only while
        /// helperEnabled is true, and nothing in this class sets it to false.
        /// </summary>
        private void OnControllerCanceled(object source, EventArgs args)
        {
            generation++;
            NSrl(this, StateMachineEventArgs.ControllerCanceled);
            if (helperEnabled)
            {
                helper.HVKl();
                helper.iVKr();
                helper.i();
            }
        }

        public bool x()
        {
            return controller != null && controller.wVaj();
        }

        public void y()
        {
            if (controller != null && !controller.GVaK())
            {
                controller.KVa8();
            }
        }

        /// <summary>
        /// Unlike the cancel handler, this does not change generation, so timers already started
        /// can still deliver their ticks.
        /// </summary>
        private void OnControllerStopped(object source, EventArgs args)
        {
            NSrl(this, StateMachineEventArgs.ControllerStopped);
            if (helperEnabled)
            {
                helper.d();
                helper.cVKZ();
                helper.e();
            }
        }

        /// <summary>
        /// The order matters: the controller is detached and disabled before the canvas listeners
        /// go, and the context is cleared last, because RemoveCanvasListeners reads the canvas
        /// through it.
        /// </summary>
        public void qV8M(ex9E s)
        {
            generation++;
            helper.a((ex9E)null);
            SetController(null);
            RemoveCanvasListeners();
            context = null;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public CVaG z()
        {
            return controller;
        }

        /// <summary>
        /// Assigning the current controller again does nothing. An old controller is disabled and
        /// its three handlers are removed. A new controller receives the same handlers, the
        /// exclusive flag and the enabled rule.
        /// </summary>
        private void SetController(CVaG value)
        {
            if (controller != value)
            {
                if (controller != null)
                {
                    controller.Enabled = false;
                    controller.JVa2(OnActiveChanged);
                    controller.FVaU(OnControllerStopped);
                    controller.JVai(OnControllerCanceled);
                }
                controller = value;
                if (controller != null)
                {
                    controller.VVav(OnActiveChanged);
                    controller.iVa7(OnControllerStopped);
                    controller.lVaI(OnControllerCanceled);
                    controller.pVa9(q());
                    controller.Enabled = context != null && p();
                }
            }
        }

        /// <summary>
        /// On activation, YSNQ posts a Reset before the Activated marker. On deactivation,
        /// cancelling lets the Cancel, Reset and Deactivated markers through NSrl's inactive check,
        /// and it is cleared afterwards.
        /// </summary>
        private void OnActiveChanged(object source, EventArgs args)
        {
            if (controller.Active)
            {
                YSNQ();
                NSrl(this, StateMachineEventArgs.Activated);
                return;
            }
            cancelling = true;
            QV8V();
            NSrl(this, StateMachineEventArgs.Deactivated);
            cancelling = false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool aa()
        {
            return z() != null && z().Active;
        }

        /// <summary>
        /// Returns null when no context is attached; AddCanvasListeners then subscribes nothing.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal CanvasControl ab()
        {
            return context?.Q0Zo;
        }

        public void yV8b()
        {
            if (ab() != null)
            {
                ab().rxNS();
            }
        }

        /// <summary>
        /// One handler per input kind is subscribed to every event of that kind, so they all reach
        /// NSrl by one path and the stored delegates can be removed as a set.
        /// </summary>
        private void AddCanvasListeners()
        {
            CanvasControl canvas = ab();
            if (canvas != null)
            {
                if (mouseHandler != null)
                {
                    canvas.Mouse2DClicked += mouseHandler;
                    canvas.Mouse2DDragged += mouseHandler;
                    canvas.Mouse2DMoved += mouseHandler;
                    canvas.Mouse2DPressed += mouseHandler;
                    canvas.Mouse2DReleased += mouseHandler;
                    canvas.Mouse2DLostCapture += mouseHandler;
                    canvas.Mouse2DEntered += mouseHandler;
                    canvas.Mouse2DExited += mouseHandler;
                }
                if (touchHandler != null)
                {
                    canvas.Touch2DDown += touchHandler;
                    canvas.Touch2DUp += touchHandler;
                    canvas.Touch2DMoved += touchHandler;
                    canvas.Touch2DTapped += touchHandler;
                    canvas.Touch2DLongPressed += touchHandler;
                    canvas.Touch2DLostCapture += touchHandler;
                    canvas.Touch2DEntered += touchHandler;
                    canvas.Touch2DExited += touchHandler;
                }
                if (keyHandler != null)
                {
                    canvas.CompoundKeyPressed += keyHandler;
                    canvas.CompoundKeyReleased += keyHandler;
                    canvas.CompoundKeyTyped += keyHandler;
                }
            }
        }

        /// <summary>
        /// Removes the same delegate instances AddCanvasListeners added, and the canvas is read
        /// through the context, so this must run before the context is cleared.
        /// </summary>
        private void RemoveCanvasListeners()
        {
            CanvasControl canvas = ab();
            if (mouseHandler != null)
            {
                canvas.Mouse2DClicked -= mouseHandler;
                canvas.Mouse2DDragged -= mouseHandler;
                canvas.Mouse2DMoved -= mouseHandler;
                canvas.Mouse2DPressed -= mouseHandler;
                canvas.Mouse2DReleased -= mouseHandler;
                canvas.Mouse2DLostCapture -= mouseHandler;
                canvas.Mouse2DEntered -= mouseHandler;
                canvas.Mouse2DExited -= mouseHandler;
            }
            if (touchHandler != null)
            {
                canvas.Touch2DDown -= touchHandler;
                canvas.Touch2DUp -= touchHandler;
                canvas.Touch2DMoved -= touchHandler;
                canvas.Touch2DTapped -= touchHandler;
                canvas.Touch2DLongPressed -= touchHandler;
                canvas.Touch2DLostCapture -= touchHandler;
                canvas.Touch2DEntered -= touchHandler;
                canvas.Touch2DExited -= touchHandler;
            }
            if (keyHandler != null)
            {
                canvas.CompoundKeyPressed -= keyHandler;
                canvas.CompoundKeyReleased -= keyHandler;
                canvas.CompoundKeyTyped -= keyHandler;
            }
        }
    }
}
