/*
 * Turns primary touch events on a canvas into Tapped and DoubleTapped events, driven by the state
 * machine that ConfigureMachine builds. A primary touch down on a location accepted by
 * ValidTapHitTestable runs Begin, which records tapStart. The touch up that follows moves the
 * machine to the firstDown state, and TapHandlingMode then decides which branch the first tap
 * takes. FireTap and FireDoubleTap report tapStart as the tap location, may request and release
 * input ownership, and call the handlers from the last one subscribed to the first, stopping once
 * one sets Handled. Canvas focus is fed into the same machine as one shared EventArgs instance, so
 * that a tap just after focus can be swallowed.
 */
using System;
using System.ComponentModel;
using System.Threading;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;

namespace zaldaNia.Canvas.Input
{
	public class TapRecognizer : StateMachineInputMode
	{
		/// <summary>
		/// Separates the double-tap timer from the focus timer, which ConfigureMachine starts with
		/// id 1.
		/// </summary>
		private const int DoubleTapTimerId = 2;
		/// <summary>
		/// The field is readonly, but Begin overwrites its coordinates with Set on each qualifying
		/// touch down; every fired tap reports this location.
		/// </summary>
		private readonly Point tapStart;
		/// <summary>
		/// Begin resets this to null, so until the next tap fires, GetTapLocation returns the
		/// origin.
		/// </summary>
		private zaldaNia.Canvas.Geometry.IPoint tapLocation;
		private EventHandler<InputLocationEventArgs> tapped;
		private EventHandler<InputLocationEventArgs> doubleTapped;
		private bool swallowFocusTap;
		private bool doubleTap;
		
		/// <summary>
		/// IsFocusTap compares by reference, so only focus events passed through OnCanvasGotFocus
		/// can match this instance.
		/// </summary>
		private static readonly EventArgs FocusEventArgs = new EventArgs();
		
		/// <summary>
		/// If set to null, every primary touch down counts as on a hit and none counts as outside
		/// one.
		/// </summary>
		private IHitTestable validTapHitTestable = zaldaNia.Canvas.Drawing.HitTests.Always;
		private bool requestMutexOnTap = true;
		private DoubleTapMode tapHandlingMode = DoubleTapMode.BothSingleTapsAndDoubleTap;

		/// <summary>
		/// Initializes a new instance of the <see cref="TapRecognizer"/> class.
		/// </summary>
		public TapRecognizer()
		{
			tapStart = new Point(0.0d, 0.0d);
		}

		/// <summary>
		/// Adds and removes without locking: the swap retries until no other thread has changed the
		/// delegate between the read and the CompareExchange.
		/// </summary>
		public event EventHandler<InputLocationEventArgs> Tapped
		{
			add
			{
				EventHandler<InputLocationEventArgs> _tapped;
				EventHandler<InputLocationEventArgs> newValue;
				do
				{
					_tapped = tapped;
					newValue = (EventHandler<InputLocationEventArgs>)Delegate.Combine(_tapped, value);
				} while (_tapped != Interlocked.CompareExchange(ref tapped, newValue, _tapped));
			}
			remove
			{
				EventHandler<InputLocationEventArgs> _tapped;
				EventHandler<InputLocationEventArgs> newValue;
				do
				{
					_tapped = tapped;
					newValue = (EventHandler<InputLocationEventArgs>)Delegate.Remove(_tapped, value);
				} while (_tapped != Interlocked.CompareExchange(ref tapped, newValue, _tapped));
			}
		  }
		public event EventHandler<InputLocationEventArgs> DoubleTapped
		{
			add
			{
				EventHandler<InputLocationEventArgs> _doubleTapped;
				EventHandler<InputLocationEventArgs> newValue;
				do
				{
					_doubleTapped = doubleTapped;
					newValue = (EventHandler<InputLocationEventArgs>)Delegate.Combine(_doubleTapped, value);
				} while (_doubleTapped != Interlocked.CompareExchange(ref doubleTapped, newValue, _doubleTapped));
			}
			remove
			{
				EventHandler<InputLocationEventArgs> _doubleTapped;
				EventHandler<InputLocationEventArgs> newValue;
				do
				{
					_doubleTapped = doubleTapped;
					newValue = (EventHandler<InputLocationEventArgs>)Delegate.Remove(_doubleTapped, value);
				} while (_doubleTapped != Interlocked.CompareExchange(ref doubleTapped, newValue, _doubleTapped));
			}
		  }
		  
		public DoubleTapMode TapHandlingMode
		  {
			get
			{
				return this.tapHandlingMode;
			}
			set
			{
				// Only a real change calls RaiseReset; the firstDown predicates read the mode each
				// time they are evaluated.
				if (this.tapHandlingMode != value)
				{
					this.tapHandlingMode = value;
					RaiseReset();
				}
			}
		}

		/// <summary>
		/// Filters which objects should be affected by tap gestures.
		/// </summary>
		public IHitTestable ValidTapHitTestable
		{
			get
			{
				return this.validTapHitTestable;
			}
			set
			{
				this.validTapHitTestable = value;
			}
		}

		/// <summary>
		/// When true, IsTap matches the touch double-tap event instead of the single-tap event, for
		/// every transition that uses the tap recognizer.
		/// </summary>
		[Obsolete("Use TapHandlingMode property and DoubleTapped event instead.", false), DefaultValue(false)]
		public bool DoubleTap
		{
			get
			{
				return this.doubleTap;
			}
			set
			{
				this.doubleTap = value;
			}
		}

		/// <summary>
		/// Gets or sets whether ownership of the input is requested and released before a tap event is raised.
		/// </summary>
		/// <value>
		/// The default is <c>true</c>.
		/// </value>
		[DefaultValue(true)]
		public bool RequestMutextOnTap
		{
			get
			{
				return this.requestMutexOnTap;
			}
			set
			{
				this.requestMutexOnTap = value;
			}
		}
		
		/// <summary>
		/// Besides the base states, this builds a focus state, afterFocusReceived (touch is down),
		/// firstDown (touch has been released), release (double-tap wait) and two states that
		/// follow a tap that has fired.
		/// </summary>
		protected override void ConfigureMachine(StateMachine machine, State startState, State canceledState, State stoppedState, State finishedState)
		{
			base.ConfigureMachine(machine, startState, canceledState, stoppedState, finishedState);
			
			var afterFocusReceived = machine.CreateState();
			var firstDown = machine.CreateState();
			var release = machine.CreateState();

			var b_firstDown = CreateTouchDownRecognizer();
			var b_up = CreateTouchUpRecognizer();

			var tapRecognizer = CreateTapRecognizer();
			
			var focusState = machine.CreateState();
			// With SwallowFocusTap on, a focus event starts a 100 ms timer; focusState has no
			// touch-down transition, so a touch that begins inside that window does not start a
			// tap.
			machine.AddTransition(machine.StartState, focusState, new EventFilterPredicate(IsFocusTap), 
				                         CreateTimerStartTransition(TimeSpan.FromMilliseconds(100.0), 1));
			machine.AddTransition(focusState, machine.StartState, CreateTimerEventRecognizer(1), (TransitionHandler) null);
			machine.AddTransition(focusState, machine.StartState, TouchRecognizers.TouchMovedPrimary);
			machine.AddTransition(focusState, canceledState, CancelEventRecognizer, OnCancelRecognized);

			// A touch down on a valid hit calls Begin; a second touch down while still down calls
			// Begin again, and a move drops the gesture without any event.
			machine.AddTransition(machine.StartState, afterFocusReceived, b_firstDown, Begin);
			machine.AddTransition(afterFocusReceived, firstDown, b_up);
			machine.AddTransition(afterFocusReceived, afterFocusReceived, b_firstDown, Begin);
			machine.AddTransition(afterFocusReceived, machine.StartState, 
				                      TouchRecognizers.TouchMovedPrimary);
			
			// DoubleTapOnly: the first tap fires nothing yet and starts the double-tap timer.
			machine.AddTransition(firstDown, release, 
				                         new EventFilterPredicate((source, args) => tapRecognizer.Filter(source, args) && TapHandlingMode == DoubleTapMode.DoubleTapOnly), 
				                         StartDoubleTapTimer);
			// If the timer runs out, the touch moves or drifts beyond DoubleTapSize, or the mode
			// is stopped, End fires the delayed single tap.
			machine.AddTransition(release, machine.StartState, CreateTimerEventRecognizer(DoubleTapTimerId), End);
			machine.AddTransition(release, machine.StartState, TouchRecognizers.TouchMovedPrimary, End);
			machine.AddTransition(release, machine.StartState, new EventFilterPredicate(IsMovedBeyondDoubleTapSize), End);
			machine.AddTransition(release, machine.StartState, StopEventRecognizer, End);
			machine.AddTransition(release, canceledState, CancelEventRecognizer, OnCancelRecognized);
			
			// A second tap inside the wait fires only DoubleTapped.
			machine.AddTransition(release, machine.StartState, tapRecognizer, FireDoubleTap);
			var afterInitialMultiTap = machine.CreateState();
			// BothSingleTapsAndDoubleTap: the first tap fires at once, and a following multi-tap
			// fires Tapped again and then DoubleTapped.
			machine.AddTransition(firstDown, afterInitialMultiTap, 
				                         new EventFilterPredicate((source, args) => tapRecognizer.Filter(source, args) && TapHandlingMode == DoubleTapMode.BothSingleTapsAndDoubleTap), 
				                         FireTap);
			var afterTappedState = machine.CreateState();
			// InitialSingleAndDoubleTap: the first tap fires at once, but a following multi-tap
			// fires only DoubleTapped.
			machine.AddTransition(firstDown, afterTappedState, 
				                         new EventFilterPredicate((source, args) => tapRecognizer.Filter(source, args) && TapHandlingMode == DoubleTapMode.InitialSingleAndDoubleTap), 
				                         FireTap);
			
			// Matches a primary touch down outside ValidTapHitTestable; it ends the after-tap
			// states without raising an event.
			IEventFilter filter = RecognizerFactory.Create(new EventFilterPredicate(IsTouchDownOutsideHit));

			machine.AddTransition(firstDown, afterFocusReceived, b_firstDown, Begin);
			machine.AddTransition(firstDown, machine.StartState, TouchRecognizers.TouchMovedPrimary);
			
			machine.AddTransition(afterInitialMultiTap, startState, 
				                      EventRecognizerExtensions.And(tapRecognizer, 
				                                                   TouchRecognizers.TouchMultiTappedPrimary), 
				                      FireTapAndDoubleTap);
			machine.AddTransition(afterInitialMultiTap, afterInitialMultiTap, 
				                      EventRecognizerExtensions.And(tapRecognizer, TouchRecognizers.TouchTappedPrimary),
				                      FireTap);
			machine.AddTransition(afterInitialMultiTap, machine.StartState, 
			                          TouchRecognizers.TouchMovedPrimary, (TransitionHandler) null);
			machine.AddTransition(afterInitialMultiTap, afterInitialMultiTap, b_firstDown, Begin);
			
			machine.AddTransition(afterInitialMultiTap, startState, filter, (TransitionHandler) null);
			
			// Raises Canceled here but goes back to the start state, not to canceledState.
			machine.AddTransition(afterInitialMultiTap, machine.StartState, CancelEventRecognizer, 
				                      OnCancelRecognized);
			machine.AddTransition(afterInitialMultiTap, machine.StartState, StopEventRecognizer, (TransitionHandler) null);

			machine.AddTransition(afterTappedState, startState, 
				                      EventRecognizerExtensions.And(tapRecognizer, 
				                                                   TouchRecognizers.TouchMultiTappedPrimary), 
				                      FireDoubleTap);
			machine.AddTransition(afterTappedState,
				                      afterTappedState, 
				                      EventRecognizerExtensions.And(tapRecognizer, 
				                                                   TouchRecognizers.TouchTappedPrimary), 
				                      FireTap);
			machine.AddTransition(afterTappedState, machine.StartState, 
			                          TouchRecognizers.TouchMovedPrimary, (TransitionHandler) null);
			machine.AddTransition(afterTappedState, afterTappedState, b_firstDown, Begin);
			
			machine.AddTransition(afterTappedState, machine.StartState, filter, (TransitionHandler) null);
			
			machine.AddTransition(afterTappedState, machine.StartState, CancelEventRecognizer, OnCancelRecognized);
			machine.AddTransition(afterTappedState, machine.StartState, StopEventRecognizer, (TransitionHandler) null);
		}

		private void OnCancelRecognized(Transition transition)
		{
			OnCanceled(CreateEventArgs());
		}

		/// <summary>
		/// Worked example: with tapStart (10,10), a touch at (14,10) and zoom 2, the view offset is
		/// 8, which is not beyond the default 10; at zoom 3 it is 12, which is beyond it. Any args
		/// that are not Touch2DEventArgs return false.
		/// </summary>
		private bool IsMovedBeyondDoubleTapSize(object source, EventArgs args)
		{
			if (args is Touch2DEventArgs)
			{
				var lastTouch2DEventArgs = (Touch2DEventArgs) args;
				var offset = lastTouch2DEventArgs.Location - this.tapStart.ToPointD();
				var maxOffset = this.Canvas != null ? this.Canvas.DoubleTapSize : new SizeD(10, 10);
				var zoom = this.Canvas != null ? this.Canvas.Zoom : 1.0d;
				var viewOffset = offset*zoom;
				return Math.Abs(viewOffset.X) > maxOffset.Width || Math.Abs(viewOffset.Y) > maxOffset.Height;
			}
			return false;
		}

		private void StartDoubleTapTimer(Transition transition)
		{
			// 500 ms is used only when no canvas is attached.
			var timeSpan = this.Canvas != null ? this.Canvas.DoubleTapTime : TimeSpan.FromMilliseconds(500.0);
			TransitionHandler timerStart = CreateTimerStartTransition(timeSpan, DoubleTapTimerId);
			timerStart(transition);
		}
		
		protected override void RegisterCanvasEvents()
		{
			base.RegisterCanvasEvents();
			// Focus events go through Run so the machine can evaluate them like any input event.
			this.Canvas.GotFocus += OnCanvasGotFocus;
		}

		private void OnCanvasGotFocus(object source, EventArgs args)
		{
			Run(source, FocusEventArgs);
		}

		protected override void UnregisterCanvasEvents()
		{
			this.Canvas.GotFocus -= OnCanvasGotFocus;
			base.UnregisterCanvasEvents();
		}

		private bool IsFocusTap(object source, EventArgs args)
		{
			// All three must hold: the option is on, the sender is this canvas, and the args are
			// the shared focus instance.
			return SwallowFocusTap && source == (object) Canvas && args == FocusEventArgs;
		}
		
		/// <summary>
		/// Whether to swallow the first tap after the canvas has received the focus.
		/// </summary>
		/// <value>The default is <c>false</c>.</value>
		[DefaultValue(false)]
		public bool SwallowFocusTap
		{
			get
			{
				return this.swallowFocusTap;
			}
			set
			{
				this.swallowFocusTap = value;
				// Turning the option on returns early; only turning it off calls RaiseReset.
				if (value)
				{
					return;
				}
				this.RaiseReset();
			}
		}

		protected virtual IEventFilter CreateTapRecognizer()
		{
			return RecognizerFactory.Create(new EventFilterPredicate(IsTap));
		}

		protected virtual bool IsTap(object eventSource, EventArgs eventArg)
		{
			// The obsolete DoubleTap flag selects which touch event counts as a tap.
			return doubleTap ? TouchRecognizers.TouchDoubleTappedPrimary.Filter(eventSource, eventArg) : 
				    TouchRecognizers.TouchTappedPrimary.Filter(eventSource, eventArg);
		}

		protected virtual IEventFilter CreateTouchUpRecognizer()
		{
			return RecognizerFactory.Create(new EventFilterPredicate(IsTouchUp));
		}

		protected virtual bool IsTouchUp(object eventSource, EventArgs eventArg)
		{
			return TouchRecognizers.TouchUpPrimary.Filter(eventSource, eventArg);
		}

		protected virtual IEventFilter CreateTouchDownRecognizer()
		{
			return RecognizerFactory.Create(new EventFilterPredicate(IsTouchDownOnHit));
		}

		protected virtual bool IsTouchDownOnHit(object eventSource, EventArgs eventArg)
		{
			var isPrimaryTouchDown = TouchRecognizers.TouchDownPrimary.Filter(eventSource, eventArg);
			if (isPrimaryTouchDown)
			{
				if (this.validTapHitTestable == null)
				{
					return true;
				}
				// The location is tested from LastTouch2DEventArgs, not from eventArg.
				return this.validTapHitTestable.IsHit(LastTouch2DEventArgs.Location, this.GetCanvasContext());
			}
			return false;
		}

		protected virtual bool IsTouchDownOutsideHit(object eventSource, EventArgs eventArg)
		{
			var isPrimaryTouchDown = TouchRecognizers.TouchDownPrimary.Filter(eventSource, eventArg);
			if (isPrimaryTouchDown)
			{
				if (this.validTapHitTestable == null)
				{
					return false;
				}
				// Unlike IsTouchDownOnHit, a null hit testable makes this false, so a touch down
				// never leaves the tap states for being outside.
				return !this.validTapHitTestable.IsHit(LastTouch2DEventArgs.Location, this.GetCanvasContext());
			}
			return false;
		}

		protected virtual void Begin(Transition t)
		{
			this.tapLocation = null;
			// Clearing tapLocation stops a stale location from being reported before this gesture
			// fires.
			this.tapStart.Set(LastEventLocation);
		}

		public PointD GetTapLocation()
		{
			if (this.tapLocation == null)
			{
				return PointD.Origin;
			}
			var fPoint = this.tapLocation;
			return fPoint.ToPointD();
		}

		protected virtual void End(Transition t)
		{
			// Stops the double-tap timer before firing the single tap; a stop for a timer that was
			// never started happens on the FireTapAndDoubleTap path.
			TransitionHandler stopTimer = CreateTimerStopTransition(DoubleTapTimerId);
			stopTimer(t);
			this.FireTap(t);
		}

		private void FireTap(Transition transition)
		{
			// When allowed and CanStop is true, ownership is requested and released again right
			// away, before the handlers run.
			tapLocation = tapStart;
			if (requestMutexOnTap && CanStop())
			{
				RequestOwnership();
				ReleaseOwnership();
			}
			this.OnTapped(new InputLocationEventArgs(InputModeContext2.Create(this), this.GetTapLocation()));
		}

		private void FireTapAndDoubleTap(Transition transition)
		{
			// End fires Tapped and then FireDoubleTap fires DoubleTapped, both with the same tap
			// location.
			tapLocation = tapStart;
			this.End(transition);
			this.FireDoubleTap(transition);
		}

		private void FireDoubleTap(Transition transition)
		{
			tapLocation = tapStart;
			if (requestMutexOnTap && CanStop())
			{
				RequestOwnership();
				ReleaseOwnership();
			}
			this.OnDoubleTapped(new InputLocationEventArgs(InputModeContext2.Create(this), this.GetTapLocation()));
		}

		protected virtual void OnTapped(InputLocationEventArgs eventArgs)
		{
			if (tapped == null)
			{
				return;
			}
			// Handlers run from the last subscribed to the first: with A then B subscribed, B runs
			// first, and if B sets Handled, A is not called.
			var invocationList = tapped.GetInvocationList();
			var length = invocationList.Length - 1;
			while (length >= 0)
			{
				((EventHandler<InputLocationEventArgs>)invocationList[length])(this, eventArgs);
				if (eventArgs.Handled)
				{
					return;
				}
				length--;
			}
		}

		protected virtual void OnDoubleTapped(InputLocationEventArgs eventArgs)
		{
			if (this.doubleTapped == null)
			{
				return;
			}
			// Runs in the same newest-first order as OnTapped, and also stops at Handled.
			var invocationList = this.doubleTapped.GetInvocationList();
			var length = invocationList.Length - 1;
			while (length >= 0)
			{
				((EventHandler<InputLocationEventArgs>)invocationList[length])(this, eventArgs);
				if (eventArgs.Handled)
				{
					return;
				}
				length--;
			}
		}
	}
}
