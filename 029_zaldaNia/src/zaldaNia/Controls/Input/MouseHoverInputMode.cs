/*
 * Shows a tooltip when the pointer rests on a canvas. Once installed, canvas mouse events restart
 * a hover timer whenever the pointer leaves a small box around the last hover point. The timer's
 * tick opens the tooltip at the current location if that spot passes the hit test. Content comes
 * either from the caller or from query handlers, which may return a task; a later show or a hide
 * makes the result of a pending task be dropped. An open tooltip closes after Duration, on the
 * next large move, or when the controller turns inactive.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using zaldaNia.Controls.Primitives;
using zaldaNia.Geometry;
using zxGs;

namespace zaldaNia.Controls.Input
{
	[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public class MouseHoverInputMode : qx6N
	{
		/// <summary>
		/// Set by Install and cleared at the end of Uninstall; Canvas is read through it, so
		/// everything that touches the canvas needs it set.
		/// </summary>
		private ex9E context;

		private CVaG controller;

		private int priority;

		private EventHandler<I3LX> mouseHandler;

		/// <summary>
		/// Anchor for the movement test; BSob sets it to double.MaxValue on both axes so that the
		/// next move counts as large and restarts the hover timer.
		/// </summary>
		private PointD lastHoverLocation;

		/// <summary>
		/// True from Show until the tooltip is hidden; the content callback checks it, so a result
		/// that arrives after hiding does not reopen the tooltip.
		/// </summary>
		private bool showing;

		private PointD currentLocation;

		private ToolTip toolTip;

		private TimeSpan? hoverDelay;

		/// <summary>
		/// The content task of the current show, if any; A0TJ clears it and each z0TI replaces it,
		/// which is how results of older tasks are recognized and ignored.
		/// </summary>
		private Task<object> pendingContent;

		private Cursor validHoverLocationCursor;

		private PointD toolTipOffset;

		private SizeD? hoverSize;

		private DispatcherTimer durationTimer;

		private EventHandler<Bgz3> queryToolTipHandler;

		public int RSkr()
		{
			return priority;
		}

		public void Fgz5(int c)
		{
			// The controller is notified only when the value actually changes.
			if (priority != c)
			{
				priority = c;
				if (Mgz7 != null)
				{
					Mgz7.lVaL();
				}
			}
		}

		public bool Dgz4()
		{
			return exclusive;
		}

		public void Mgz9(bool c)
		{
			if (exclusive != c)
			{
				exclusive = c;
				if (Mgz7 != null)
				{
					Mgz7.pVa9(exclusive);
				}
			}
		}

		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				if (enabled != value)
				{
					enabled = value;
					if (controller != null)
					{
						controller.Enabled = value;
					}
				}
			}
		}

		public virtual bool g0l2()
		{
			// Calls S0vV and returns true when there is no controller or its GVaK returns false;
			// otherwise nothing happens and the result is false.
			if (controller == null || !controller.GVaK())
			{
				S0vV();
				return true;
			}
			return false;
		}

		public virtual void NS9s()
		{
			// Toggling Enabled off and on resets the controller before OnCanceled runs; Mgz7 is
			// read without a null check, so this assumes the mode is installed.
			if (Mgz7.Enabled)
			{
				Mgz7.Enabled = false;
				Mgz7.Enabled = true;
				OnCanceled();
			}
		}

		public ex9E g0lH => context;

		[CanBeNull]
		internal CanvasControl Canvas
		{
			get
			{
				if (context == null)
				{
					return null;
				}
				return context.Q0Zo;
			}
		}

		[CanBeNull]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected CVaG Mgz7
		{
			get
			{
				return controller;
			}
			private set
			{
				// The old controller is disabled and unhooked before the new one is attached, and
				// the new one receives the current exclusive and enabled values so both stay in
				// sync.
				if (controller == value)
				{
					return;
				}
				if (controller != null)
				{
					controller.Enabled = false;
					controller.JVa2(OnControllerActiveChanged);
				}
				controller = value;
				if (controller != null)
				{
					controller.VVav(OnControllerActiveChanged);
					controller.pVa9(Dgz4());
					controller.Enabled = Enabled;
				}
			}
		}

		private void OnControllerActiveChanged(object sender, EventArgs e)
		{
			if (controller.Active)
			{
				t07S();
			}
			else
			{
				L07g();
			}
		}

		private ex9E CreateHitTestContext()
		{
			return SVoF.MVoz(this, context, hx8r.ix82);
		}

		protected virtual void t07S()
		{
		}

		/// <summary>
		/// Runs when the controller turns inactive: stops the hover timer, hides any tooltip and
		/// clears the cursor, so nothing pops up while the mode is inactive.
		/// </summary>
		protected virtual void L07g()
		{
			if (controller != null && controller.GVaK())
			{
				controller.iVaa();
			}
			hoverTimer.Stop();
			BSob();
			Mgz7.JVaO = null;
		}

		protected virtual void S0vV()
		{
		}

		protected virtual void OnCanceled()
		{
		}

		public MouseHoverInputMode()
			: this((ToolTip)null, (EventHandler<Bgz3>)null)
		{
		}

		private bool exclusive = true;

		private bool enabled = true;

		private readonly DispatcherTimer hoverTimer = new DispatcherTimer();

		private TimeSpan duration = TimeSpan.FromSeconds(3.0);

		private ix1k validHoverLocationHitTestable = Vxka.Uxkd;

		public MouseHoverInputMode([CanBeNull] ToolTip toolTip, [CanBeNull] EventHandler<Bgz3> textProvider)
		{
			hoverTimer.Tick += OnHoverTimerTick;
			if (textProvider != null)
			{
				RgzF(textProvider);
			}
			// The tooltip may be null here; the ToolTip getter then builds one lazily on first
			// use.
			ToolTip = toolTip;
		}

		private void OnHoverTimerTick(object sender, EventArgs e)
		{
			// One-shot: the timer turns itself off on every tick and is restarted only by a large
			// enough mouse move.
			hoverTimer.IsEnabled = false;
			if (!showing && Canvas != null && IsValidHoverLocation())
			{
				ugzH = true;
			}
		}

		private void StartDurationTimer()
		{
			StopDurationTimer();
			// A zero or negative Duration creates no timer, so the tooltip stays open until
			// something else hides it.
			if (duration.CompareTo(TimeSpan.FromMilliseconds(0.0)) > 0)
			{
				durationTimer = new DispatcherTimer(duration, DispatcherPriority.ContextIdle, OnDurationTimerTick, Dispatcher.CurrentDispatcher);
				durationTimer.Start();
			}
		}

		private void StopDurationTimer()
		{
			if (durationTimer != null)
			{
				durationTimer.Stop();
				durationTimer = null;
			}
		}

		[CanBeNull]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ix1k MgzI
		{
			get
			{
				return validHoverLocationHitTestable;
			}
			set
			{
				validHoverLocationHitTestable = value;
			}
		}

		private bool IsValidHoverLocation()
		{
			// With no hit-testable set, every location counts as valid.
			if (validHoverLocationHitTestable != null)
			{
				return validHoverLocationHitTestable.IsHit(CreateHitTestContext(), currentLocation);
			}
			return true;
		}

		[CanBeNull]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		public Cursor ValidHoverLocationCursor
		{
			get
			{
				return validHoverLocationCursor;
			}
			set
			{
				if (validHoverLocationCursor == value)
				{
					return;
				}
				validHoverLocationCursor = value;
				// The cursor is applied at once only when the pointer is already over a valid
				// location; otherwise OnMouseEvent sets it on the next move.
				if (Mgz7 != null && IsValidHoverLocation())
				{
					Mgz7.JVaO = validHoverLocationCursor;
				}
			}
		}

		[Fxfb]
		public ToolTip ToolTip
		{
			get
			{
				if (toolTip == null)
				{
					// Built through j0T6, which reads a resource from Canvas, so the first access
					// needs an installed mode.
					toolTip = j0T6();
				}
				return toolTip;
			}
			set
			{
				toolTip = value;
			}
		}

		[Fxfb]
		public virtual Task<bool> Show(PointD c, [CanBeNull] object content = null)
		{
			hoverTimer.IsEnabled = false;
			// A tooltip that is already open is hidden first, which also drops its pending content
			// task.
			if (showing)
			{
				A0TJ();
			}
			showing = true;
			// Anchors the movement test here, so small moves around the shown point keep the
			// tooltip open.
			lastHoverLocation = currentLocation;
			// OnShown receives the result and starts the duration timer only when it is true.
			return TVyb<bool>.iVyj<bool, bool>(z0TI(c, content), new Func<bool, bool>(OnShown)).c();
		}

		public virtual void BSob()
		{
			if (showing)
			{
				A0TJ();
				showing = false;
				lastHoverLocation = new PointD(double.MaxValue, double.MaxValue);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ugzH
		{
			get
			{
				return showing;
			}
			set
			{
				if (value)
				{
					Show(currentLocation, null);
				}
				else
				{
					BSob();
				}
			}
		}

		[Fxfb]
		protected virtual Task<bool> z0TI(PointD c, [CanBeNull] object content = null)
		{
			// Explicit content wins; when there is none, the query handlers are asked through
			// E0Tv.
			object content2 = content ?? E0Tv(c);
			Func<object, object, bool> inner = delegate(object obj, object task)
			{
				// Opens only for non-null content while still showing, and for a task result only
				// if that task is still pendingContent; if Show is called again before the first
				// task finishes, the first task fails this check and yields false.
				if (obj != null && showing && (task == null || task == pendingContent))
				{
					PointD pointD = F0Ti(c);
					ToolTip.PlacementTarget = Canvas;
					// A 1×1 rectangle at the converted point anchors the tooltip relative to the
					// canvas.
					ToolTip.PlacementRectangle = new Rect(pointD.X, pointD.Y, 1.0, 1.0);
					ToolTip.Content = obj;
					ToolTip.IsOpen = true;
					return true;
				}
				return false;
			};
			pendingContent = content2 as Task<object>;
			if (pendingContent != null)
			{
				// The tooltip opens in a continuation once the task completes, and the task itself
				// is passed along for the staleness check.
				return TVyb<object>.iVyj<object, bool>(pendingContent, result => inner(result, content2)).c();
			}
			if (content2 != null)
			{
				return TVyb<bool>.bVyR(inner(content2, null));
			}
			// With no content at all, nothing opens and the result is false.
			return TVyb<bool>.bVyR(false);
		}

		public PointD QgzJ()
		{
			return toolTipOffset;
		}

		public void egz1(PointD c)
		{
			toolTipOffset = c;
		}

		protected virtual PointD F0Ti(PointD c)
		{
			PointD pointD = Canvas.ExNo(c);
			// toolTipOffset is added after the conversion through ExNo, so the offset is in the
			// converted coordinates.
			return new PointD(pointD.X, pointD.Y) + QgzJ();
		}

		[DefaultValue(typeof(TimeSpan), "00:00:03.0")]
		public TimeSpan Duration
		{
			get
			{
				return duration;
			}
			set
			{
				duration = value;
			}
		}

		public TimeSpan ygzp()
		{
			// Falls back to the system hover time until KgzX sets a value.
			return hoverDelay ?? SystemParameters.MouseHoverTime;
		}

		public void KgzX(TimeSpan c)
		{
			hoverDelay = c;
		}

		public SizeD Rgzm()
		{
			// Falls back to the system hover width and height until Pgzs sets a value.
			return hoverSize ?? new SizeD(SystemParameters.MouseHoverWidth, SystemParameters.MouseHoverHeight);
		}

		public void Pgzs(SizeD c)
		{
			hoverSize = c;
		}

		[Fxfb]
		protected virtual ToolTip j0T6()
		{
			// A DataTemplate stored under iSWG whose root is a ToolTip replaces the default; any
			// other resource yields a plain ToolTip.
			if (Canvas.zxIV(iSWG) is DataTemplate template && template.LoadContent() is ToolTip result)
			{
				return result;
			}
			return new ToolTip();
		}

		[CanBeNull]
		protected virtual object E0Tv(PointD c)
		{
			Bgz3 bgz = new Bgz3(q0TH(), c);
			Q0T2(bgz);
			// Handlers mark the query handled by setting ToolTip or zgzB; ToolTip wins when both
			// are set, and an unhandled query yields null, so no tooltip opens.
			if (bgz.vgzb())
			{
				return bgz.ToolTip ?? bgz.zgzB;
			}
			return null;
		}

		protected virtual void Q0T2([Fxfb] Bgz3 args)
		{
			EventHandler<Bgz3> eventHandler = queryToolTipHandler;
			if (eventHandler != null)
			{
				eventHandler(this, args);
			}
		}

		[Fxfb]
		protected virtual ex9E q0TH()
		{
			return SVoF.sVoY(this, null);
		}

		public void RgzF(EventHandler<Bgz3> c)
		{
			EventHandler<Bgz3> eventHandler = queryToolTipHandler;
			EventHandler<Bgz3> eventHandler2;
			// Compare-and-swap loop: it retries when another thread changed the handler list
			// between the read and the write, so a concurrent add is not lost.
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<Bgz3> value = (EventHandler<Bgz3>)Delegate.Combine(eventHandler2, c);
				eventHandler = Interlocked.CompareExchange(ref queryToolTipHandler, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		public void ogzh(EventHandler<Bgz3> c)
		{
			EventHandler<Bgz3> eventHandler = queryToolTipHandler;
			EventHandler<Bgz3> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<Bgz3> value = (EventHandler<Bgz3>)Delegate.Remove(eventHandler2, c);
				eventHandler = Interlocked.CompareExchange(ref queryToolTipHandler, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}

		public virtual void Install(ex9E c, CVaG e)
		{
			context = c;
			mouseHandler = OnMouseEvent;
			CanvasControl canvas = Canvas;
			// One handler serves all seven events; OnMouseEvent tells them apart by event type.
			canvas.Mouse2DMoved += mouseHandler;
			canvas.Mouse2DExited += mouseHandler;
			canvas.Mouse2DClicked += mouseHandler;
			canvas.Mouse2DDragged += mouseHandler;
			canvas.Mouse2DPressed += mouseHandler;
			canvas.Mouse2DReleased += mouseHandler;
			canvas.Mouse2DLostCapture += mouseHandler;
			Mgz7 = e;
		}

		private void OnMouseEvent(object sender, I3LX e)
		{
			// Events are ignored while the controller is absent or inactive.
			if (Mgz7 == null || !Mgz7.Active)
			{
				return;
			}
			switch (e.H3LD())
			{
			case bVdW.Moved:
			case bVdW.Entered:
			case bVdW.Dragged:
			{
				currentLocation = e.Location;
				if (ValidHoverLocationCursor != null)
				{
					Mgz7.JVaO = IsValidHoverLocation() ? ValidHoverLocationCursor : null;
				}
				double dx;
				double dy;
				// Displacement is measured in view units, either by scaling with Zoom or, when
				// OxIY returns true, by converting both points through ExNo; e.g. zoom 2 and a
				// 3-unit move in x gives dx = 6.
				if (!Canvas.OxIY())
				{
					dx = (currentLocation.X - lastHoverLocation.X) * Canvas.Zoom;
					dy = (currentLocation.Y - lastHoverLocation.Y) * Canvas.Zoom;
				}
				else
				{
					PointD pointD = Canvas.ExNo(currentLocation) - Canvas.ExNo(lastHoverLocation);
					dx = pointD.X;
					dy = pointD.Y;
				}
				SizeD sizeD = Rgzm();
				// Only when either axis reaches the hover size does the timer restart; e.g. dx = 6
				// against a width of 4 restarts it, while small jitter keeps the timer running and
				// a shown tooltip open.
				if (!(Math.Abs(dx) < sizeD.Width) || !(Math.Abs(dy) < sizeD.Height))
				{
					if (showing)
					{
						A0TJ();
						showing = false;
					}
					lastHoverLocation = currentLocation;
					hoverTimer.Stop();
					hoverTimer.Interval = ygzp();
					hoverTimer.Start();
				}
				break;
			}
			default:
				// Any other event type stops the timer and clears the cursor; an open tooltip is
				// left to the duration timer or to the next large move.
				hoverTimer.Stop();
				Mgz7.JVaO = null;
				break;
			}
		}

		protected virtual void A0TJ()
		{
			ToolTip.IsOpen = false;
			// Clearing pendingContent makes the result of any outstanding task be ignored.
			pendingContent = null;
			StopDurationTimer();
		}

		public virtual void Uninstall(ex9E c)
		{
			// Order matters: the controller is released first and context is cleared last, because
			// Canvas is read through context to unsubscribe.
			Mgz7 = null;
			CanvasControl canvas = Canvas;
			canvas.Mouse2DMoved -= mouseHandler;
			canvas.Mouse2DExited -= mouseHandler;
			canvas.Mouse2DClicked -= mouseHandler;
			canvas.Mouse2DDragged -= mouseHandler;
			canvas.Mouse2DPressed -= mouseHandler;
			canvas.Mouse2DReleased -= mouseHandler;
			canvas.Mouse2DLostCapture -= mouseHandler;
			StopDurationTimer();
			// Reads the field, not the property, so uninstalling never creates a tooltip.
			if (toolTip != null)
			{
				toolTip.IsOpen = false;
			}
			context = null;
		}

		[Fxfb]
		public static readonly ResourceKey iSWG = new ComponentResourceKey(typeof(MouseHoverInputMode), "ToolTipTemplateKey");

		private void OnDurationTimerTick(object sender, EventArgs e)
		{
			A0TJ();
			((DispatcherTimer)sender).Stop();
		}

		private bool OnShown(bool shown)
		{
			// The auto-hide countdown starts only when the tooltip actually opened.
			if (shown)
			{
				StartDurationTimer();
			}
			return shown;
		}
	}
}
