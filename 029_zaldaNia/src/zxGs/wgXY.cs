using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using zaldaNia.Controls;
using zaldaNia.Geometry;

namespace zxGs {
	/// <summary>
	/// Input mode that recognizes clicks and double clicks on the canvas and reports them to registered handlers.
	/// </summary>
	/// <remarks>
	/// How a double click relates to the single clicks before it is controlled by <see cref="FgDo"/>.
	/// Handlers are called from last to first until the event arguments are handled.
	/// </remarks>
	public class wgXY : qx6N {
		private readonly SVjn _helper;
		private ex9E _canvas;
		private int _level;
		private readonly PxrR _pressLocation;
		private jxy3 _gestureLocation;
		private ModifierKeys _modifiers;
		private bool _skipNext;
		private Cursor _previousCursor;
		private Cursor _hoverCursor;
		private bool _hoverCursorShown;
		private EventHandler<f3bg> _clicked;
		private EventHandler<f3bg> _leftClicked;
		private EventHandler<f3bg> _rightClicked;
		private EventHandler<f3bg> _doubleClicked;
		private EventHandler<f3bg> _leftDoubleClicked;
		private EventHandler<f3bg> _rightDoubleClicked;
		private bool _initialized;
		private bool _pauseAfterFocus;
		private bool _handleRightButtonUp;

		public int RSkr() {
			return _level;
		}

		public void FgD8(int value) {
			if (_level != value) {
				_level = value;
				if (bgDZ != null) bgDZ.lVaL();
			}
		}

		public bool jgDa() {
			return _helperOption;
		}

		public void AgDf(bool value) {
			if (_helperOption != value) {
				_helperOption = value;
				_helper.b(_helperOption);
			}
		}

		///<summary>
		/// Asks the helper whether this mode may become active and, if so, calls <see cref="S0vV"/>.
		///</summary>
		///<returns><see langword="true"/> if the mode became active.</returns>
		public virtual bool g0l2() {
			// S0vV runs only if the helper allowed the mode to become active.
			bool r = _helper.DV83();
			if (r) S0vV();
			return r;
		}

		/// <summary>
		/// Cancels the mode through its helper.
		/// </summary>
		public virtual void NS9s() {
			_helper.QV8V();
		}

		/// <summary>
		/// Gets or sets a value indicating whether this mode handles events.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Obfuscation(Exclude=true, StripAfterObfuscation=false)]
		public virtual bool Enabled {
			get { return _helper.p(); }
			set { _helper.a(value); }
		}

		/// <summary>
		/// Gets the context this mode is installed in.
		/// </summary>
		public ex9E g0lH {
			get { return _canvas; }
		}

		[CanBeNull]
		internal CanvasControl Canvas { get { return _canvas.Q0Zo; } }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false), CanBeNull]
		protected CVaG bgDZ { get { return _helper.z(); } }

		/// <summary>
		/// Creates the context that is used for hit tests, resolving this mode and the context itself.
		/// </summary>
		[Fxfb]
		private ex9E CreateHitTestContext() {
			ex9E context = null;
			// The resolver reads the local variable at the time it is called, so it returns the
			// context only after nVot has returned and the variable has been assigned.
			context = SVoF.nVot(this, new a3rF((source, type) => {
				if (type == typeof(qx6N))
					return this;
				return type == typeof(ex9E)
					? context
					: null;
			}));
			return context;
		}

		/// <summary>
		/// Called after the mode has become active.
		/// </summary>
		protected virtual void S0vV() {
		}

		/// <summary>
		/// Called when the current gesture has been canceled.
		/// </summary>
		protected virtual void OnCanceled() {
		}

		/// <summary>
		/// Defaults to true, and the constructor passes this value to the helper.
		/// </summary>
		private bool _helperOption = true;
		[Fxfb]
		private ix1k _hitTestable = Vxka.Uxkd;
		private bool _resetConcurrent = true;
		private ugXs _clickPolicy = ugXs.AllClicks;
		private readonly List<PendingClick> _pendingClicks = new List<PendingClick>();
		private WVdP _buttons = WVdP.Left;

		/// <summary>
		/// Initializes a new instance of the <see cref="wgXY"/> class.
		/// </summary>
		public wgXY() {
			_pressLocation = new PxrR(0, 0);
			_helper = new SVjn();
			_helper.b(jgDa());
		}

		/// <summary>
		/// Adds a handler that is called for every reported click.
		/// </summary>
		public void FgDA(EventHandler<f3bg> handler) {
			_clicked += handler;
		}

		/// <summary>
		/// Removes a handler that is called for every reported click.
		/// </summary>
		public void DgDT(EventHandler<f3bg> handler) {
			_clicked -= handler;
		}

		/// <summary>
		/// Adds a handler that is called for reported left clicks.
		/// </summary>
		public void CgDX(EventHandler<f3bg> handler) {
			_leftClicked += handler;
		}

		/// <summary>
		/// Removes a handler that is called for reported left clicks.
		/// </summary>
		public void egDD(EventHandler<f3bg> handler) {
			_leftClicked -= handler;
		}

		/// <summary>
		/// Adds a handler that is called for reported right clicks.
		/// </summary>
		public void bgDs(EventHandler<f3bg> handler) {
			_rightClicked += handler;
		}

		/// <summary>
		/// Removes a handler that is called for reported right clicks.
		/// </summary>
		public void vgDn(EventHandler<f3bg> handler) {
			_rightClicked -= handler;
		}

		/// <summary>
		/// Adds a handler that is called for every reported double click.
		/// </summary>
		public void egDh(EventHandler<f3bg> handler) {
			_doubleClicked += handler;
		}

		/// <summary>
		/// Removes a handler that is called for every reported double click.
		/// </summary>
		public void tgDY(EventHandler<f3bg> handler) {
			_doubleClicked -= handler;
		}

		/// <summary>
		/// Adds a handler that is called for reported left double clicks.
		/// </summary>
		public void pgDu(EventHandler<f3bg> handler) {
			_leftDoubleClicked += handler;
		}

		/// <summary>
		/// Removes a handler that is called for reported left double clicks.
		/// </summary>
		public void VgDz(EventHandler<f3bg> handler) {
			_leftDoubleClicked -= handler;
		}

		/// <summary>
		/// Adds a handler that is called for reported right double clicks.
		/// </summary>
		public void KgmP(EventHandler<f3bg> handler) {
			_rightDoubleClicked += handler;
		}

		/// <summary>
		/// Removes a handler that is called for reported right double clicks.
		/// </summary>
		public void vgmE(EventHandler<f3bg> handler) {
			_rightDoubleClicked -= handler;
		}

		/// <summary>
		/// Gets or sets the policy that determines how single clicks are reported around a double click.
		/// </summary>
		/// <value>The default value is <see cref="ugXs.AllClicks"/>.</value>
		[DefaultValue(ugXs.AllClicks)]
		public ugXs FgDo {
			get { return _clickPolicy; }
			set {
				if (_clickPolicy != value) {
					_clickPolicy = value;
					// The transitions read FgDo while they run, so a gesture that is in progress
					// is reset rather than allowed to continue under mixed policies.
					if (_helper.aa()) _helper.YSNQ();
				}
			}
		}

		/// <summary>
		/// Gets or sets the hit testable that determines if the location of an event may trigger a click.
		/// </summary>
		/// <value>
		/// The default value is <see cref="Vxka.Uxkd" />.
		/// </value>
		[Fxfb]
		public ix1k rgD9 {
			get { return _hitTestable; }
			set { _hitTestable = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the helper's concurrent state is reset when a click is reported.
		/// </summary>
		/// <value>The default value is <c>true</c>.</value>
		[DefaultValue(true)]
		public bool ngDq {
			get { return _resetConcurrent; }
			set { _resetConcurrent = value; }
		}

		/// <summary>
		/// Gets or sets the hover cursor.
		/// </summary>
		[CanBeNull]
		public Cursor agDU {
			get { return _hoverCursor; }
			set {
				CVaG g = bgDZ;
				// Only updates the shown cursor while the hover cursor is displayed; otherwise the
				// new cursor appears on the next hit.
				if (g != null && _hoverCursorShown) {
					// if we're currently displaying a hover cursor, also display the new one.
					g.JVaO = value;
				}
				_hoverCursor = value;
			}
		}

		/// <summary>
		/// Gets or sets the mouse buttons that are recognized for clicks.
		/// </summary>
		[DefaultValue(WVdP.Left)]
		public WVdP HgDi { 
			get { return _buttons; }
			set { _buttons = value; }
		}

		private void OnCanvasMouseRightButtonUp(object sender, MouseButtonEventArgs e) {
			if ((_buttons & WVdP.Right) == WVdP.Right) {
				// Consumes the flag so that only the first right-button-up after a handled right
				// click is marked handled.
				e.Handled = _handleRightButtonUp;
				_handleRightButtonUp = false;
			}
		}

		private void BuildStateMachine() {
			EVfP machine = _helper.r();
			nVfk end = _helper.j();
			nVfk start = _helper.c();
			nVfk pressed = machine.uVf3();
			nVfk released = machine.uVf3();
			nVfk pending = machine.uVf3();
			dVfz press = L0Tj();
			dVfz release = z0TG();
			dVfz click = A0Tb();
			dVfz sameButtonClick = CreateSameButtonClickPredicate();
			dVfz otherButtonClick = CreateOtherButtonClickPredicate();
			nVfk focusPause = machine.uVf3();
			machine.WVf0(start, start, _helper.n(), new RVLW(OnResetTransition));
			machine.WVf0(start, start, _helper.m(), new RVLW(OnHoverTransition));
			// After a focus event the mode waits 100 ms in focusPause on timer 1, so the click
			// that gave the canvas focus is not taken as the start of a gesture.
			machine.WVf0(start, focusPause, new dVfz(IsFocusEvent), _helper.vVjF(TimeSpan.FromMilliseconds(100), 1));
			machine.WVf0(focusPause, start, _helper.wVjY(1), null);
			machine.OVfS(focusPause, start, UVdE.jVdS);
			machine.WVf0(focusPause, end, _helper.l(), new RVLW(OnCancelTransition));
			machine.WVf0(start, pressed, press, new RVLW(OnPress));
			machine.OVfS(pressed, released, release);
			machine.WVf0(pressed, pressed, press, new RVLW(OnPress));
			machine.OVfS(pressed, start, UVdE.uVdM);
			machine.OVfS(pressed, start, UVdE.jVdS);
			// With the delayed policy the first click is held back instead of reported. It is
			// reported later by the timer, a drag, or another button; a second click with the same
			// button discards it in favour of a double click.
			machine.WVf0(released, pending, new dVfz((source, args) => click(source, args) && FgDo == ugXs.DelayedSingleClick), new RVLW(QueueFirstClick));
			machine.WVf0(pending, start, _helper.wVjY(2), new RVLW(FlushPendingClick));
			machine.WVf0(pending, start, UVdE.fVdZ, new RVLW(FlushPendingClick));
			machine.WVf0(pending, start, new dVfz(IsDragBeyondThreshold), new RVLW(FlushPendingClick));
			machine.WVf0(pending, start, _helper.o(), new RVLW(FlushPendingClick));
			machine.WVf0(pending, pending, otherButtonClick, new RVLW(FlushAndQueueClick));
			machine.WVf0(pending, end, _helper.l(), new RVLW(DropPendingClick));
			machine.WVf0(pending, start, sameButtonClick, new RVLW(DropPendingAndRaiseDoubleClick));
			nVfk clicked = machine.uVf3();
			// With the all-clicks policy every click is reported at once, and a following double
			// click is reported in addition to it.
			machine.WVf0(released, clicked, new dVfz((source, args) => click(source, args) && FgDo == ugXs.AllClicks), new RVLW(RaiseClick));
			nVfk clickedOnce = machine.uVf3();
			// With the single-and-double policy the first click is reported at once, and the next
			// qualifying click is reported only as a double click, not as a second single click.
			machine.WVf0(released, clickedOnce, new dVfz((source, args) => click(source, args) && FgDo == ugXs.SingleAndDoubleClick), new RVLW(RaiseClick));
			machine.WVf0(released, pressed, press, new RVLW(OnPress));
			machine.OVfS(released, start, UVdE.jVdS);
			// The predicate itself calls O0Tl, which consumes a pending skip request. Evaluating
			// it therefore has a side effect even when the transition is not taken.
			machine.WVf0(clicked, _helper.c(), new dVfz((source, args) => Agmq.Hgm7(click, UVdE.PVdR)(source, args) && !O0Tl()), new RVLW(RaiseClickThenDoubleClick));
			machine.WVf0(clicked, focusPause, new dVfz(IsFocusEvent), _helper.vVjF(TimeSpan.FromMilliseconds(100), 1));
			nVfk clickedPressed = machine.uVf3();
			machine.WVf0(clicked, clickedPressed, press, new RVLW(OnPress));
			machine.WVf0(clicked, start, release, new RVLW(OnCancelTransition));
			machine.WVf0(clicked, clicked, Agmq.Hgm7(click, UVdE.yVdb), new RVLW(RaiseClick));
			machine.WVf0(clicked, start, UVdE.fVdZ, null);
			machine.WVf0(clicked, start, new dVfz(v0Ta), null);
			machine.WVf0(clicked, start, _helper.l(), new RVLW(OnCancelTransition));
			machine.WVf0(clicked, start, _helper.o(), null);
			machine.OVfS(clickedPressed, clicked, release);
			machine.WVf0(clickedPressed, clickedPressed, press, new RVLW(OnPress));
			machine.OVfS(clickedPressed, start, UVdE.uVdM);
			machine.OVfS(clickedPressed, start, UVdE.jVdS);
			machine.WVf0(clickedPressed, start, _helper.l(), new RVLW(OnCancelTransition));
			// Same as the all-clicks case, but only the double click is reported, so the second
			// press does not produce another single click.
			machine.WVf0(clickedOnce, _helper.c(), new dVfz((source, args) => Agmq.Hgm7(click, UVdE.PVdR)(source, args) && !O0Tl()), new RVLW(RaiseDoubleClicked));
			machine.WVf0(clickedOnce, focusPause, new dVfz(IsFocusEvent), _helper.vVjF(TimeSpan.FromMilliseconds(100), 1));
			machine.WVf0(clickedOnce, clickedOnce, Agmq.Hgm7(click, UVdE.yVdb), new RVLW(RaiseClick));
			nVfk clickedOncePressed = machine.uVf3();
			machine.WVf0(clickedOnce, clickedOncePressed, press, new RVLW(OnPress));
			machine.WVf0(clickedOnce, start, release, new RVLW(OnCancelTransition));
			machine.WVf0(clickedOnce, start, UVdE.fVdZ, null);
			machine.WVf0(clickedOnce, clickedOnce, press, new RVLW(OnPress));
			machine.WVf0(clickedOnce, start, new dVfz(v0Ta), null);
			machine.WVf0(clickedOnce, start, _helper.l(), new RVLW(OnCancelTransition));
			machine.WVf0(clickedOnce, start, _helper.o(), null);
			machine.OVfS(clickedOncePressed, clickedOnce, release);
			machine.WVf0(clickedOncePressed, clickedOncePressed, press, new RVLW(OnPress));
			machine.OVfS(clickedOncePressed, start, UVdE.uVdM);
			machine.OVfS(clickedOncePressed, start, UVdE.jVdS);
			machine.WVf0(clickedOncePressed, start, _helper.l(), new RVLW(OnCancelTransition));
		}

		private void OnHoverTransition(xV8z transition) {
			t07S();
		}

		private void OnResetTransition(xV8z transition) {
			L07g();
		}

		/// <summary>
		/// Updates the hover cursor for the current mouse location of the canvas.
		/// </summary>
		protected virtual void t07S() {
			if (Canvas != null) UpdateHoverCursor(Canvas.WxI7);
		}

		/// <summary>
		/// Removes the hover cursor.
		/// </summary>
		protected virtual void L07g() {
			bgDZ.JVaO = null;
			_hoverCursorShown = false;
		}

		private void OnCancelTransition(xV8z transition) {
			OnCanceled();
		}

		private bool IsDragBeyondThreshold(object source, EventArgs e) {
			if (!(e is I3LX)) return false;
			PointD location = ((I3LX) e).Location;
			PointD delta;
			// Both branches compare the same kind of distance against DoubleClickSize: either the
			// canvas converts both points, or the world difference is scaled by the zoom. For
			// example, a difference of 4 at zoom 3 gives 12.
			if (Canvas != null && Canvas.OxIY()) {
				delta = Canvas.ExNo(location) - Canvas.ExNo(cxou.Ux5E(_pressLocation));
			} else {
				PointD difference = location - cxou.Ux5E(_pressLocation);
				double zoom = Canvas != null ? Canvas.Zoom : 1d;
				delta = difference * zoom;
			}
			// Without a canvas a move counts as a drag once it exceeds 10 units on either axis.
			// For example, a delta of (11, 3) is a drag and (10, 10) is not.
			SizeD size = Canvas != null ? Canvas.DoubleClickSize : new SizeD(10d, 10d);
			return Math.Abs(delta.X) > size.Width || Math.Abs(delta.Y) > size.Height;
		}

		private void QueueFirstClick(xV8z transition) {
			_pendingClicks.Clear();
			QueueClick(transition);
		}

		private void QueueClick(xV8z transition) {
			_gestureLocation = _pressLocation;
			// Newest pending click goes to index 0, and every flush or drop works on index 0.
			_pendingClicks.Insert(0, new PendingClick(_helper.d(), vgDH()));
			// Starts timer 2 for the double click window. Without a canvas the window defaults to
			// 500 ms, and expiry of this timer flushes the pending click.
			_helper.vVjF(Canvas != null ? Canvas.DoubleClickTime : TimeSpan.FromMilliseconds(500), 2)(transition);
		}

		private void FlushPendingClick(xV8z transition) {
			// Stops timer 2 first, so the pending click cannot be reported a second time when the
			// timer fires later.
			_helper.yVjh(2)(transition);
			if (_pendingClicks.Count > 0) {
				PendingClick pending = _pendingClicks[0];
				RaiseClicked(pending.Location, pending.Event);
				_pendingClicks.RemoveAt(0);
			}
		}

		private void FlushAndQueueClick(xV8z transition) {
			// Stops the running window before reporting the old click; QueueClick below then
			// starts a new window for the click of the other button.
			_helper.yVjh(2)(transition);
			if (_pendingClicks.Count > 0) {
				PendingClick pending = _pendingClicks[0];
				RaiseClicked(pending.Location, pending.Event);
				_pendingClicks.RemoveAt(0);
			}
			QueueClick(transition);
		}

		private void DropPendingClick(xV8z transition) {
			if (_pendingClicks.Count > 0) _pendingClicks.RemoveAt(0);
			OnCancelTransition(transition);
		}

		/// <summary>
		/// Installs this mode into the given context.
		/// </summary>
		/// <param name="context">The context to install into.</param>
		/// <param name="parent">The object passed on to the helper.</param>
		public virtual void Install(ex9E context, CVaG parent) {
			_canvas = context;
			// The state machine is built only on the first install. Reinstalling reuses it, so the
			// predicates created there keep the overrides that were in effect at that time.
			if (!_initialized) {
				_initialized = true;
				BuildStateMachine();
			}

			_helper.LV8c(context, parent);
			// Canvas events are subscribed only when a canvas exists; Uninstall removes the same
			// three handlers.
			if (Canvas != null) {
				Canvas.GotFocus += OnCanvasGotFocus;
				Canvas.MouseRightButtonUp += OnCanvasMouseRightButtonUp;
				Canvas.Mouse2DMoved += OnCanvasMouseMoved;
			}
		}

		private void OnCanvasGotFocus(object sender, EventArgs e) {
			_helper.NSrl(sender, FocusEvent);
		}

		/// <summary>
		/// Uninstalls this mode from the given context.
		/// </summary>
		/// <param name="context">The context to uninstall from.</param>
		public virtual void Uninstall(ex9E context) {
			if (Canvas != null) {
				Canvas.GotFocus -= OnCanvasGotFocus;
				Canvas.MouseRightButtonUp -= OnCanvasMouseRightButtonUp;
				Canvas.Mouse2DMoved -= OnCanvasMouseMoved;
			}

			_helper.qV8M(context);
			// Cleared after the helper is uninstalled, because Canvas is read through it above.
			_canvas = null;
		}

		private void OnCanvasMouseMoved(object sender, I3LX e) {
			UpdateHoverCursor(e.Location);
		}

		/// <summary>
		/// Shows the hover cursor while the location hits, and restores the previous cursor otherwise.
		/// </summary>
		private void UpdateHoverCursor(PointD location) {
			if (agDU != null && rgD9 != null) {
				if (rgD9.IsHit(CreateHitTestContext(), location)) {
					if (!_hoverCursorShown) {
						// The previous cursor is captured only on the transition into the hover
						// state, so repeated hits do not overwrite it with the hover cursor.
						_previousCursor = bgDZ.JVaO;
						bgDZ.JVaO = agDU;
						_hoverCursorShown = true;
					}
				} else if (_hoverCursorShown) {
					bgDZ.JVaO = _previousCursor;
					_hoverCursorShown = false;
				}
			}
		}

		private bool IsFocusEvent(object source, EventArgs arg) {
			// Matches only while the pause is enabled and the event comes from the canvas itself.
			if (qgD2 && source == Canvas) return ReferenceEquals(arg, FocusEvent);
			return false;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the mode pauses briefly after the canvas has received the focus.
		/// </summary>
		/// <value>The default value is <c>false</c>.</value>
		[DefaultValue(false)]
		public bool qgD2 {
			get { return _pauseAfterFocus; }
			set {
				_pauseAfterFocus = value;
				// Turning the pause off resets an active helper, so it cannot stay in focusPause
				// waiting for a check that no longer matches.
				if (!value && _helper.aa()) _helper.YSNQ();
			}
		}

		/// <summary>
		/// Gets a predicate that recognizes a click.
		/// </summary>
		/// <returns>The returned instance is never <see langword="null"/>.</returns>
		/// <seealso cref="s0TR"/>
		[Fxfb]
		protected virtual dVfz A0Tb() {
			return new dVfz(s0TR);
		}

		/// <summary>
		/// Determines whether the given event is a click with one of the buttons of <see cref="HgDi"/>.
		/// </summary>
		/// <param name="src">The source of the event.</param>
		/// <param name="arg">The event arguments.</param>
		/// <returns><see langword="true" /> if the predicate matches the given arguments.</returns>
		protected virtual bool s0TR([Fxfb] object src, [Fxfb] EventArgs arg) {
			return IsMouseEvent(arg, bVdW.Clicked, HgDi);
		}

		private dVfz CreateSameButtonClickPredicate() {
			return new dVfz(IsSameButtonClick);
		}

		private dVfz CreateOtherButtonClickPredicate() {
			return new dVfz(IsOtherButtonClick);
		}

		/// <summary>
		/// Gets a predicate that recognizes a release.
		/// </summary>
		/// <returns>The returned instance is never <see langword="null"/>.</returns>
		/// <seealso cref="v0TK"/>
		[Fxfb]
		protected virtual dVfz z0TG() {
			return new dVfz(v0TK);
		}

		/// <summary>
		/// Determines whether the given event is a release of one of the buttons of <see cref="HgDi"/>.
		/// </summary>
		/// <param name="src">The source of the event.</param>
		/// <param name="arg">The event arguments.</param>
		/// <returns><see langword="true" /> if the predicate matches the given arguments.</returns>
		protected virtual bool v0TK([Fxfb] object src, [Fxfb] EventArgs arg) {
			return IsMouseEvent(arg, bVdW.Released, HgDi);
		}

		/// <summary>
		/// Gets a predicate that recognizes a press that starts a click.
		/// </summary>
		/// <returns>The returned instance is never <see langword="null"/>.</returns>
		/// <seealso cref="C0T8"/>
		[Fxfb]
		protected virtual dVfz L0Tj() {
			return new dVfz(C0T8);
		}

		/// <summary>
		/// Determines whether the given event is a press of one of the buttons of <see cref="HgDi"/>
		/// at a location that hits.
		/// </summary>
		/// <param name="eventSource">The source of the event.</param>
		/// <param name="eventArg">The event arguments.</param>
		/// <returns><see langword="true" /> if the predicate matches the given arguments.</returns>
		protected virtual bool C0T8([Fxfb] object eventSource, [Fxfb] EventArgs eventArg) {
			// A press starts a click only where rgD9 reports a hit.
			return IsMouseEvent(eventArg, bVdW.Pressed, HgDi) && _hitTestable.IsHit(CreateHitTestContext(), _helper.g());
		}

		/// <summary>
		/// Determines whether the given event is a press of one of the buttons of <see cref="HgDi"/>
		/// at a location that does not hit.
		/// </summary>
		/// <param name="eventSource">The source of the event.</param>
		/// <param name="eventArg">The event arguments.</param>
		/// <returns><see langword="true" /> if the predicate matches the given arguments.</returns>
		protected virtual bool v0Ta([Fxfb] object eventSource, [Fxfb] EventArgs eventArg) {
			// Uses the location of the helper's d() event, unlike C0T8, which hit tests at g(). A
			// press where nothing hits ends the click sequence.
			return IsMouseEvent(eventArg, bVdW.Pressed, HgDi) && !_hitTestable.IsHit(CreateHitTestContext(), _helper.d().Location);
		}

		private void OnPress(xV8z transition) {
			// A new press starts a new gesture: any click still pending is dropped, and the
			// location and modifiers are cleared before the press location is stored.
			_gestureLocation = null;
			_handleRightButtonUp = false;
			_pendingClicks.Clear();
			_modifiers = ModifierKeys.None;
			// Writes into the readonly point instance, which is why _pressLocation can stay
			// readonly while its value changes.
			cxou.Jxoz(_pressLocation, _helper.g());
		}

		/// <summary>
		/// Retrieves the location where the current click gesture started, or the origin if there is none.
		/// </summary>
		public PointD vgDH() {
			// Returns the origin until a click has been reported or queued for the current
			// gesture.
			return _gestureLocation != null ? cxou.Ux5E(_gestureLocation) : PointD.Origin;
		}

		private void CancelTimerAndRaiseClick(xV8z transition) {
			_helper.yVjh(2)(transition);
			RaiseClick(transition);
		}

		private void RaiseClick(xV8z transition) {
			_gestureLocation = _pressLocation;
			RaiseClicked(vgDH(), _helper.d());
		}

		/// <summary>
		/// Reports a click at the given location.
		/// </summary>
		private void RaiseClicked(PointD location, I3LX mouseEvent) {
			_modifiers = mouseEvent.A3yx();

			// Resets concurrent modes only when the helper reports x(), before any handler runs.
			if (_resetConcurrent) {
				if (_helper.x()) {
					_helper.y();
					_helper.JV8S();
				}
			}
			// Click count 1; RaiseDoubleClicked uses 2 for the same argument type.
			f3bg e = new f3bg(SVoF.sVoY(this, null), location, _modifiers, mouseEvent.P3yc(), 1);
			// A skip request made before this click is discarded here. NgDG only takes effect if
			// it is called while the click is being reported, before the double click follows.
			_skipNext = false;
			// The button-specific handlers run before the general ones and can stop them by
			// marking the arguments handled.
			if ((e.w3bR() & WVdP.Left) == WVdP.Left) {
				Q0Tf(e);
			} else if ((e.w3bR() & WVdP.Right) == WVdP.Right) {
				r0Td(e);
			}
			y0Hi(e);
			if ((mouseEvent.P3yc() & WVdP.Right) == WVdP.Right) {
				// Remembers whether a right click was handled. The WPF right-button-up event that
				// follows is then marked handled too, which keeps the canvas from acting on the
				// same release again.
				_handleRightButtonUp = e.u3bM();
			} else _handleRightButtonUp = false;
		}

		private void RaiseClickThenDoubleClick(xV8z transition) {
			_gestureLocation = _pressLocation;
			_modifiers = _helper.d().A3yx();
			CancelTimerAndRaiseClick(transition);
			// CancelTimerAndRaiseClick resets the skip flag before the click handlers run. So only
			// a call to NgDG made by one of those handlers can suppress this double click.
			if (!O0Tl()) RaiseDoubleClicked(transition);
		}

		private void DropPendingAndRaiseDoubleClick(xV8z transition) {
			if (_pendingClicks.Count > 0) {
				_pendingClicks.RemoveAt(0);
			}
			RaiseDoubleClicked(transition);
		}

		private void RaiseDoubleClicked(xV8z transition) {
			_gestureLocation = _pressLocation;
			_modifiers = _helper.d().A3yx();
			if (_resetConcurrent && _helper.x()) {
				_helper.y();
				_helper.JV8S();
			}
			I3LX mouseEvent = _helper.d();
			f3bg e = new f3bg(SVoF.sVoY(this, null), vgDH(), _modifiers, _helper.d().P3yc(), 2);
			// As with single clicks, the button-specific double click handlers run before the
			// general ones.
			if ((e.w3bR() & WVdP.Left) == WVdP.Left) r0Ty(e);
			else if ((e.w3bR() & WVdP.Right) == WVdP.Right) a0TZ(e);
			Y0TL(e);
			if ((mouseEvent.P3yc() & WVdP.Right) == WVdP.Right) {
				_handleRightButtonUp = e.u3bM();
			} else _handleRightButtonUp = false;
		}

		///<summary>
		/// Retrieves the modifier keys that were held down when the recent click was reported.
		///</summary>
		///<returns>The keys that were held down for the recent click.</returns>
		public ModifierKeys ngD1() {
			return _modifiers;
		}

		/// <summary>
		/// Reports a click of any button.
		/// </summary>
		/// <remarks>
		/// Calls the handlers added by <see cref="FgDA"/> from last to first
		/// until no more handlers remain or the event arguments were handled.
		/// </remarks>
		protected virtual void y0Hi([Fxfb] f3bg eventArgs) {
			if (_clicked == null) return;
			Delegate[] handlers = _clicked.GetInvocationList();
			// Handlers run newest first, and the loop stops as soon as the arguments are marked
			// handled. A handler added later can therefore keep earlier handlers from ever
			// running.
			for (int i = handlers.Length - 1; i >= 0 && !eventArgs.u3bM(); i--) {
				((EventHandler<f3bg>) handlers[i])(this, eventArgs);
			}
		}

		/// <summary>
		/// Reports a left click.
		/// </summary>
		/// <remarks>
		/// Calls the handlers added by <see cref="CgDX"/> from last to first
		/// until no more handlers remain or the event arguments were handled.
		/// </remarks>
		protected virtual void Q0Tf([Fxfb] f3bg eventArgs) {
			if (_leftClicked == null) return;
			Delegate[] handlers = _leftClicked.GetInvocationList();
			for (int i = handlers.Length - 1; i >= 0 && !eventArgs.u3bM(); i--) {
				((EventHandler<f3bg>) handlers[i])(this, eventArgs);
			}
		}

		/// <summary>
		/// Reports a right click.
		/// </summary>
		/// <remarks>
		/// Calls the handlers added by <see cref="bgDs"/> from last to first
		/// until no more handlers remain or the event arguments were handled.
		/// </remarks>
		protected virtual void r0Td([Fxfb] f3bg eventArgs) {
			if (_rightClicked == null) return;
			Delegate[] handlers = _rightClicked.GetInvocationList();
			for (int i = handlers.Length - 1; i >= 0 && !eventArgs.u3bM(); i--) {
				((EventHandler<f3bg>) handlers[i])(this, eventArgs);
			}
		}

		/// <summary>
		/// Reports a double click of any button.
		/// </summary>
		/// <remarks>
		/// Calls the handlers added by <see cref="egDh"/> from last to first
		/// until no more handlers remain or the event arguments were handled.
		/// </remarks>
		protected virtual void Y0TL([Fxfb] f3bg eventArgs) {
			if (_doubleClicked == null) return;
			Delegate[] handlers = _doubleClicked.GetInvocationList();
			for (int i = handlers.Length - 1; i >= 0 && !eventArgs.u3bM(); i--) {
				((EventHandler<f3bg>) handlers[i])(this, eventArgs);
			}
		}

		/// <summary>
		/// Reports a left double click.
		/// </summary>
		/// <remarks>
		/// Calls the handlers added by <see cref="pgDu"/> from last to first
		/// until no more handlers remain or the event arguments were handled.
		/// </remarks>
		protected virtual void r0Ty([Fxfb] f3bg eventArgs) {
			if (_leftDoubleClicked == null) return;
			Delegate[] handlers = _leftDoubleClicked.GetInvocationList();
			for (int i = handlers.Length - 1; i >= 0 && !eventArgs.u3bM(); i--) {
				((EventHandler<f3bg>) handlers[i])(this, eventArgs);
			}
		}

		/// <summary>
		/// Reports a right double click.
		/// </summary>
		/// <remarks>
		/// Calls the handlers added by <see cref="KgmP"/> from last to first
		/// until no more handlers remain or the event arguments were handled.
		/// </remarks>
		protected virtual void a0TZ([Fxfb] f3bg eventArgs) {
			if (_rightDoubleClicked == null) return;
			Delegate[] handlers = _rightDoubleClicked.GetInvocationList();
			for (int i = handlers.Length - 1; i >= 0 && !eventArgs.u3bM(); i--) {
				((EventHandler<f3bg>) handlers[i])(this, eventArgs);
			}
		}

		/// <summary>
		/// Used by triggers to check if the given args are a mouse event of the desired kind with one of the buttons.
		/// </summary>
		private static bool IsMouseEvent(EventArgs arg, bVdW desiredAction, WVdP buttons) {
			I3LX me = arg as I3LX;
			return me != null && me.H3LD() == desiredAction && (me.P3yc() & buttons) != 0;
		}

		/// <summary>
		/// Instructs this input mode to skip the next double click report once.
		/// </summary>
		public void NgDG() {
			_skipNext = true;
		}

		/// <summary>
		/// Returns whether the next report is to be skipped, and resets that request.
		/// </summary>
		protected virtual bool O0Tl() {
			if (_skipNext) {
				_skipNext = false;
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// A single shared instance; IsFocusEvent recognizes it by reference, so no other EventArgs
		/// can match.
		/// </summary>
		private static readonly EventArgs FocusEvent = new EventArgs();

		private bool IsSameButtonClick(object source, EventArgs arg) {
			if (_pendingClicks.Count > 0) {
				// While a click is pending, only the same button may complete the double click,
				// even if HgDi lists more buttons.
				return IsMouseEvent(arg, bVdW.Clicked, _pendingClicks[0].Event.P3yc());
			}
			return IsMouseEvent(arg, bVdW.Clicked, HgDi);
		}

		private bool IsOtherButtonClick(object source, EventArgs arg) {
			// Complementing the pending click's buttons matches a click with any button of HgDi
			// except the one that is waiting.
			return _pendingClicks.Count > 0 && IsMouseEvent(arg, bVdW.Clicked, ~_pendingClicks[0].Event.P3yc() & HgDi);
		}

		private struct PendingClick {
			public readonly I3LX Event;
			public readonly PointD Location;

			public PendingClick(I3LX mouseEvent, PointD location) {
				Event = mouseEvent;
				Location = location;
			}
		}
	}
}
