/*
 * Recognizes clicks and double clicks by driving an SVjn state machine with press, release and
 * click predicates that subclasses can replace. Install stores the context, builds the transition
 * graph once and subscribes to the canvas GotFocus event; Uninstall reverses this, and Canvas is
 * only usable in between. After a release, sSw7 picks one of three paths: DelayedSingle holds the
 * click until a timer or another event decides, Both raises it at once and adds a double click on
 * a second click, and InitialSingle raises the first click and then only the double click. Clicked
 * and DoubleClicked handlers are added and removed without locks and raised last-subscribed first.
 * vSwl sets a flag that D0Tp consumes to suppress a pending double click.
 */
namespace zxGs
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using zaldaNia.Controls;
    using zaldaNia.Geometry;

    public class RSwb : qx6N
    {
        private readonly SVjn _machine;
        /// <summary>
        /// Canvas reads through this field, so Canvas and everything that uses it (IsPressFarAway,
        /// StartDoubleClickTimer, IsFocusClick) need Install to have run.
        /// </summary>
        private ex9E _context = null;
        private int _priority;

        [SpecialName]
        public int RSkr() => _priority;

        [SpecialName]
        public void XSwr(int c)
        {
            // VSwC is only notified when the value actually changes, and the null-conditional
            // skips the call while VSwC is null.
            if (_priority != c)
            {
                _priority = c;
                VSwC?.lVaL();
            }
        }

        /// <summary>
        /// Matched by reference in IsFocusClick, so only events that OnCanvasGotFocus forwards with
        /// this exact instance count as focus clicks.
        /// </summary>
        private static readonly EventArgs FocusMarker = new();
        private readonly PxrR _lastLocation;
        /// <summary>
        /// Null from each press until a click is raised; NSw1 reports PointD.Origin while it is
        /// null.
        /// </summary>
        private jxy3 _clickLocation;
        /// <summary>
        /// Cleared before each single click is raised; vSwl sets it and D0Tp reads and clears it.
        /// </summary>
        private bool _handled;
        private bool _exclusive = true;
        private EventHandler<rgFf> _clicked;
        private EventHandler<rgFf> _doubleClicked;
        /// <summary>
        /// Makes InitializeStateMachine run on the first Install only, so a later Install reuses
        /// the existing graph.
        /// </summary>
        private bool _initialized;
        private bool _swallowFocusClick;

        [SpecialName]
        public bool nSwo() => _exclusive;

        [SpecialName]
        public void YSw5(bool c)
        {
            if (_exclusive != c)
            {
                _exclusive = c;
                _machine.b(_exclusive);
            }
        }

        public RSwb()
        {
            SVjn machine = new SVjn();
            // The default (true) is handed to the machine before it is stored, so it starts in
            // step with _exclusive.
            machine.b(nSwo());
            _machine = machine;
            _lastLocation = new PxrR(0d, 0d);
        }

        [SpecialName]
        public void fSwA(EventHandler<rgFf> c)
        {
            // Lock-free add: combine with the current list and publish with CompareExchange; if
            // another thread changed the field in between, the exchange returns that newer list
            // and the loop retries against it.
            EventHandler<rgFf> eventHandler = _clicked;
            EventHandler<rgFf> comparand;
            do
            {
                comparand = eventHandler;
                EventHandler<rgFf> value = (EventHandler<rgFf>)Delegate.Combine(comparand, c);
                eventHandler = Interlocked.CompareExchange(ref _clicked, value, comparand);
            }
            while (eventHandler != comparand);
        }

        [SpecialName]
        public void MSwT(EventHandler<rgFf> c)
        {
            // Same retry loop as fSwA with Delegate.Remove; removing a handler that is not
            // subscribed leaves the list unchanged, and removing the last one leaves null.
            EventHandler<rgFf> eventHandler = _clicked;
            EventHandler<rgFf> comparand;
            do
            {
                comparand = eventHandler;
                EventHandler<rgFf> value = (EventHandler<rgFf>)Delegate.Remove(comparand, c);
                eventHandler = Interlocked.CompareExchange(ref _clicked, value, comparand);
            }
            while (eventHandler != comparand);
        }

        [SpecialName]
        public void LSwX(EventHandler<rgFf> c)
        {
            EventHandler<rgFf> eventHandler = _doubleClicked;
            EventHandler<rgFf> comparand;
            do
            {
                comparand = eventHandler;
                EventHandler<rgFf> value = (EventHandler<rgFf>)Delegate.Combine(comparand, c);
                eventHandler = Interlocked.CompareExchange(ref _doubleClicked, value, comparand);
            }
            while (eventHandler != comparand);
        }

        [SpecialName]
        public void cSwD(EventHandler<rgFf> c)
        {
            EventHandler<rgFf> eventHandler = _doubleClicked;
            EventHandler<rgFf> comparand;
            do
            {
                comparand = eventHandler;
                EventHandler<rgFf> value = (EventHandler<rgFf>)Delegate.Remove(comparand, c);
                eventHandler = Interlocked.CompareExchange(ref _doubleClicked, value, comparand);
            }
            while (eventHandler != comparand);
        }

        [DefaultValue(OSxg.Both)]
        public OSxg sSw7
        {
            get => _clickPolicy;
            set
            {
                if (_clickPolicy != value)
                {
                    _clickPolicy = value;
                    // Only a changed value reaches YSNQ, and only while _machine.aa() is true.
                    if (_machine.aa())
                    {
                        _machine.YSNQ();
                    }
                }
            }
        }

        private OSxg _clickPolicy = OSxg.Both;

        public ex9E g0lH => _context;

        /// <summary>
        /// Throws NullReferenceException while _context is null; can also be null while installed
        /// if the context has no Q0Zo.
        /// </summary>
        [CanBeNull]
        internal CanvasControl Canvas => _context.Q0Zo;

        public virtual bool g0l2()
        {
            // The S0vV hook runs only when DV83 returns true.
            bool result = _machine.DV83();
            if (result)
            {
                S0vV();
            }

            return result;
        }

        public virtual void NS9s() => _machine.QV8V();

        [Browsable(false)]
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Enabled
        {
            get => _machine.p();
            set => _machine.a(value);
        }

        [CanBeNull]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected CVaG VSwC => _machine.z();

        private void InitializeStateMachine()
        {
            // The idle and canceled states come from _machine; the pressed, released, waiting and
            // focus-click states are created here on the graph.
            EVfP machine = _machine.r();
            nVfk idleState = _machine.c();
            nVfk canceledState = _machine.j();
            nVfk pressedState = machine.uVf3();
            nVfk releasedState = machine.uVf3();
            nVfk waitingState = machine.uVf3();
            // The press, release and click predicates are fetched once here, so overrides of L0Tj,
            // z0TG and I0T1 take effect only through the first Install.
            dVfz press = L0Tj();
            dVfz release = z0TG();
            dVfz click = I0T1();
            nVfk focusClickState = machine.uVf3();

            // Self-loops on idle run the stop and start hooks without changing state.
            machine.WVf0(idleState, idleState, _machine.n(), new RVLW(HandleStopEvent));
            machine.WVf0(idleState, idleState, _machine.m(), new RVLW(HandleStartEvent));
            // A canvas focus event accepted by IsFocusClick enters focusClickState and runs the
            // action _machine.vVjF builds from 100 ms and slot 1; wVjY(1) on the next line leads
            // back out.
            machine.WVf0(machine.e(), focusClickState, new dVfz(IsFocusClick), _machine.vVjF(TimeSpan.FromMilliseconds(100d), 1));
            machine.WVf0(focusClickState, machine.e(), _machine.wVjY(1), null);
            machine.OVfS(focusClickState, machine.e(), pVd9.iVdq);

            // We can abort this state if the tool was cancelled
            machine.WVf0(focusClickState, canceledState, _machine.l(), new RVLW(HandleCanceled));

            // A press that passes C0T8, which includes the hit test, records its location before
            // entering pressedState.
            machine.WVf0(machine.e(), pressedState, press, new RVLW(RecordPress));
            machine.OVfS(pressedState, releasedState, release);

            // Another press occurred?
            machine.WVf0(pressedState, pressedState, press, new RVLW(RecordPress));
            machine.OVfS(pressedState, machine.e(), pVd9.iVdq);

            // DelayedSingle: the click is not raised yet; the slot 2 timer starts and the machine
            // waits for a second click.
            machine.WVf0(releasedState, waitingState,
                new dVfz((object source, EventArgs args) => click.Invoke(source, args) && sSw7 == OSxg.DelayedSingle),
                new RVLW(StartDoubleClickTimer));

            // The timer, iVdq, a press outside the double-tap tolerance and _machine.o() each stop
            // slot 2 and raise the delayed single click.
            machine.WVf0(waitingState, machine.e(), _machine.wVjY(2), new RVLW(StopTimerAndRaiseClick));
            machine.WVf0(waitingState, machine.e(), pVd9.iVdq, new RVLW(StopTimerAndRaiseClick));
            machine.WVf0(waitingState, machine.e(), new dVfz(IsPressFarAway), new RVLW(StopTimerAndRaiseClick));
            machine.WVf0(waitingState, machine.e(), _machine.o(), new RVLW(StopTimerAndRaiseClick));
            machine.WVf0(waitingState, canceledState, _machine.l(), new RVLW(HandleCanceled));
            // A second click while waiting raises only the double click; the held single click is
            // never raised.
            machine.WVf0(waitingState, machine.e(), click, new RVLW(RaiseDoubleClick));

            nVfk bothState = machine.uVf3();
            // Both: the first click is raised immediately on release.
            machine.WVf0(releasedState, bothState,
                new dVfz((object source, EventArgs args) => click.Invoke(source, args) && sSw7 == OSxg.Both),
                new RVLW(RaiseClick));
            nVfk initialSingleState = machine.uVf3();
            machine.WVf0(releasedState, initialSingleState,
                new dVfz((object source, EventArgs args) => click.Invoke(source, args) && sSw7 == OSxg.InitialSingle),
                new RVLW(RaiseClick));
            machine.WVf0(releasedState, pressedState, press, new RVLW(RecordPress));
            machine.OVfS(releasedState, machine.e(), pVd9.iVdq);

            // The D0Tp guard consumes the handled flag, so a vSwl call before this click makes the
            // machine skip this transition and its double click.
            machine.WVf0(bothState, idleState,
                new dVfz((object source, EventArgs args) => Agmq.Hgm7(click, pVd9.EVdv).Invoke(source, args) && !D0Tp()),
                new RVLW(RaiseClickAndDoubleClick));
            machine.WVf0(bothState, bothState, Agmq.Hgm7(click, pVd9.MVdi), new RVLW(RaiseClick));
            machine.WVf0(bothState, machine.e(), pVd9.iVdq, null);
            machine.WVf0(bothState, bothState, press, new RVLW(RecordPress));
            // A press that misses the hit test (v0Ta) returns to idle without raising anything.
            machine.WVf0(bothState, idleState, new dVfz(v0Ta), null);
            machine.WVf0(bothState, machine.e(), _machine.l(), new RVLW(HandleCanceled));
            machine.WVf0(bothState, machine.e(), _machine.o(), null);

            // InitialSingle: the first click was already raised, so the second qualifying click
            // raises only the double click.
            machine.WVf0(initialSingleState, idleState,
                new dVfz((object source, EventArgs args) => Agmq.Hgm7(click, pVd9.EVdv).Invoke(source, args) && !D0Tp()),
                new RVLW(RaiseDoubleClick));
            machine.WVf0(initialSingleState, initialSingleState, Agmq.Hgm7(click, pVd9.MVdi), new RVLW(RaiseClick));
            machine.WVf0(initialSingleState, machine.e(), pVd9.iVdq, null);
            machine.WVf0(initialSingleState, initialSingleState, press, new RVLW(RecordPress));
            machine.WVf0(initialSingleState, machine.e(), new dVfz(v0Ta), null);
            machine.WVf0(initialSingleState, machine.e(), _machine.l(), new RVLW(HandleCanceled));
            machine.WVf0(initialSingleState, machine.e(), _machine.o(), null);
        }

        private void HandleStartEvent(xV8z c) => t07S();

        private void HandleStopEvent(xV8z c) => L07g();

        private void HandleCanceled(xV8z c)
        {
            // Calls JV8S when yV8g is true before the OnCanceled hook runs; L07g does the same
            // check without the hook.
            if (_machine.yV8g())
            {
                _machine.JV8S();
            }
            OnCanceled();
        }

        protected virtual void t07S() { }

        protected virtual void S0vV() { }

        protected virtual void L07g()
        {
            if (_machine.yV8g())
            {
                _machine.JV8S();
            }
        }

        protected virtual void OnCanceled() { }

        [Fxfb]
        public ix1k oSwI
        {
            get => _validHitTestable;
            set => _validHitTestable = value;
        }

        [Fxfb]
        private ix1k _validHitTestable = Vxka.Uxkd;
        /// <summary>
        /// When true and _machine.x() holds, each raised click or double click first calls
        /// _machine.y() and JV8S.
        /// </summary>
        private bool _activateOnClick = true;

        [DefaultValue(true)]
        public bool wSwv { get => _activateOnClick; set => _activateOnClick = value; }

        [DefaultValue(false)]
        public bool oSwJ
        {
            get => _swallowFocusClick;
            set
            {
                _swallowFocusClick = value;
                // Only turning the option off reaches YSNQ, and only while _machine.aa() is true.
                if (!value && _machine.aa())
                {
                    _machine.YSNQ();
                }
            }
        }

        /// <summary>
        /// These factories return the predicates that InitializeStateMachine captures; the defaults
        /// wrap pVd9.MVdi, pVd9.pVdI and pVd9.fVdN.
        /// </summary>
        [Fxfb]
        protected virtual dVfz I0T1() => Q0Tk;

        protected virtual bool Q0Tk([Fxfb] object eventSource, [Fxfb] EventArgs eventArg)
            => pVd9.MVdi(eventSource, eventArg);

        [Fxfb]
        protected virtual dVfz z0TG() => v0TK;

        protected virtual bool v0TK([Fxfb] object eventSource, [Fxfb] EventArgs eventArg)
            => pVd9.pVdI(eventSource, eventArg);

        [Fxfb]
        protected virtual dVfz L0Tj() => C0T8;

        /// <summary>
        /// A press counts only when fVdN accepts the event and oSwJ... no: when oSwI's hit testable
        /// reports a hit at _machine.e().Location in a fresh child context; v0Ta below requires the
        /// same fVdN match but a miss.
        /// </summary>
        protected virtual bool C0T8([Fxfb] object eventSource, [Fxfb] EventArgs eventArg)
            => pVd9.fVdN(eventSource, eventArg) && _validHitTestable.IsHit(CreateChildContext(), _machine.e().Location);

        protected virtual bool v0Ta([Fxfb] object eventSource, [Fxfb] EventArgs eventArg)
            => pVd9.fVdN(eventSource, eventArg) && !_validHitTestable.IsHit(CreateChildContext(), _machine.e().Location);

        private bool IsPressFarAway(object c, EventArgs f)
        {
            // Only T3y8 arguments whose N3ya() is vVBK.Down are considered; any other event never
            // counts as far away.
            if (!(f is T3y8 inputArgs) || inputArgs.N3ya() != vVBK.Down)
            {
                return false;
            }
            PointD location = inputArgs.Location;
            PointD delta;
            // When OxIY is true both points go through ExNo before subtracting; otherwise the raw
            // delta is scaled by Zoom, or by 1 if Canvas is null.
            if (Canvas != null && Canvas.OxIY())
            {
                delta = Canvas.ExNo(location) - Canvas.ExNo(cxou.Ux5E(_lastLocation));
            }
            else
            {
                delta = (location - cxou.Ux5E(_lastLocation)) * (Canvas != null ? Canvas.Zoom : 1d);
            }
            // Each axis is checked on its own: with no canvas, a last press at (0,0) and a new one
            // at (12,3) give 12 > 10, so the press is far away and the waiting state raises the
            // held click.
            SizeD tolerance = Canvas != null ? Canvas.DoubleTapSize : new SizeD(10d, 10d);
            return Math.Abs(delta.X) > tolerance.Width || Math.Abs(delta.Y) > tolerance.Height;
        }

        private void StartDoubleClickTimer(xV8z c)
        {
            // The wait is the canvas DoubleTapTime, or 500 ms if Canvas is null; it runs in slot
            // 2, which StopTimerAndRaiseClick stops.
            TimeSpan delay = Canvas != null ? Canvas.DoubleTapTime : TimeSpan.FromMilliseconds(500d);
            _machine.vVjF(delay, 2).Invoke(c);
        }

        /// <summary>
        /// Requires oSwJ to be on, the sender to be the Canvas object itself and the arguments to
        /// be the FocusMarker instance.
        /// </summary>
        private bool IsFocusClick(object c, EventArgs f)
            => oSwJ && c == (object)Canvas && (object)f == FocusMarker;

        private void RecordPress(xV8z c)
        {
            // Clearing the click location makes NSw1 return the origin until the press turns into
            // a click.
            _clickLocation = null;
            cxou.Jxoz(_lastLocation, _machine.g());
        }

        [SpecialName]
        public PointD NSw1() => _clickLocation == null ? PointD.Origin : cxou.Ux5E(_clickLocation);

        private void StopTimerAndRaiseClick(xV8z c)
        {
            // Stops slot 2 before raising, so a later expiry cannot raise the same click a second
            // time.
            _machine.yVjh(2).Invoke(c);
            RaiseClick(c);
        }

        private void RaiseClick(xV8z c)
        {
            _clickLocation = _lastLocation;
            if (_activateOnClick && _machine.x())
            {
                _machine.y();
                _machine.JV8S();
            }
            // Cleared before the handlers run, so only a vSwl call from this click's handlers can
            // make D0Tp return true afterwards.
            _handled = false;
            b0TA(new rgFf(SVoF.sVoY(this, null), NSw1(), 1));
        }

        private void RaiseClickAndDoubleClick(xV8z c)
        {
            _clickLocation = _lastLocation;
            // Trace: if a Clicked handler calls vSwl, _handled becomes true, D0Tp returns true and
            // clears it, and no double click is raised.
            StopTimerAndRaiseClick(c);
            if (!D0Tp())
            {
                RaiseDoubleClick(c);
            }
        }

        private void RaiseDoubleClick(xV8z c)
        {
            _clickLocation = _lastLocation;
            if (_activateOnClick && _machine.x())
            {
                _machine.y();
                _machine.JV8S();
            }
            b0TT(new rgFf(SVoF.sVoY(this, null), NSw1(), 2));
        }

        protected virtual void b0TA([Fxfb] rgFf eventArgs)
        {
            if (_clicked != null)
            {
                // The invocation list is taken once, so handlers added or removed while raising do
                // not affect this pass; handlers run from last subscribed to first.
                Delegate[] handlers = _clicked.GetInvocationList();
                for (int i = handlers.Length - 1; i >= 0; i--)
                {
                    // Checked before every handler, so a handler that makes ngFL() true stops the
                    // rest.
                    if (eventArgs.ngFL())
                    {
                        return;
                    }
                    ((EventHandler<rgFf>)handlers[i]).Invoke(this, eventArgs);
                }
            }
        }

        protected virtual void b0TT([Fxfb] rgFf eventArgs)
        {
            if (_doubleClicked != null)
            {
                // Same reverse order and ngFL() early exit as b0TA.
                Delegate[] handlers = _doubleClicked.GetInvocationList();
                for (int i = handlers.Length - 1; i >= 0; i--)
                {
                    if (eventArgs.ngFL())
                    {
                        return;
                    }
                    ((EventHandler<rgFf>)handlers[i]).Invoke(this, eventArgs);
                }
            }
        }

        public void vSwl()
        {
            _handled = true;
        }

        /// <summary>
        /// Read-and-clear: after returning true once, a second call returns false until vSwl is
        /// called again.
        /// </summary>
        protected virtual bool D0Tp()
        {
            if (!_handled)
            {
                return false;
            }
            _handled = false;
            return true;
        }

        public virtual void Install(ex9E c, CVaG f)
        {
            // The context is stored before LV8c and the Canvas subscription, because Canvas reads
            // it.
            _context = c;
            if (!_initialized)
            {
                _initialized = true;
                InitializeStateMachine();
            }
            _machine.LV8c(c, f);
            Canvas.GotFocus += OnCanvasGotFocus;
        }

        [Fxfb]
        private ex9E CreateChildContext()
        {
            ex9E childContext = null;
            // The local function resolves qx6N to this instance and ex9E to the child context
            // itself; any other type yields null.
            object Lookup(object source, Type type)
            {
                if (type == typeof(qx6N))
                {
                    return this;
                }
                if (type == typeof(ex9E))
                {
                    return childContext;
                }
                return null;
            }
            // childContext is assigned only after nVot returns, so an ex9E lookup made during that
            // call would get null.
            childContext = SVoF.nVot(this, new a3rF(Lookup));
            return childContext;
        }

        /// <summary>
        /// Forwards with FocusMarker so that IsFocusClick can tell this event apart from real
        /// input.
        /// </summary>
        private void OnCanvasGotFocus(object c, EventArgs f) => _machine.NSrl(c, FocusMarker);

        public virtual void Uninstall(ex9E c)
        {
            _machine.qV8M(c);
            // Unsubscribing must come before clearing _context, since Canvas reads through it.
            Canvas.GotFocus -= OnCanvasGotFocus;
            _context = null;
        }
    }
}
