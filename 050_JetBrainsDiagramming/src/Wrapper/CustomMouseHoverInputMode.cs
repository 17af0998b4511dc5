/*
 * Extends the canvas hover mode so a tooltip popup stays open while the pointer is over the popup
 * or over an extended node rectangle, and closes it otherwise. OnShow opens the popup at the hover
 * point, starts a stopwatch grace period and a 100 ms timer, and hooks canvas mouse events that
 * only record the pointer location. Timer ticks, popup mouse-leave and OnHide each check that
 * location against the popup area and the extended rectangle before calling ForceClose. ForceClose
 * stops the timer, closes the popup and terminates the popup lifetime, whose end resets the
 * per-popup state.
 */
using JetBrains.Annotations;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Geometry.Structs;
using Rect = System.Windows.Rect;
using System.Windows.Controls.Primitives;
using FrameworkElement = System.Windows.FrameworkElement;
using Thickness = System.Windows.Thickness;
using zaldaNia.Support.Extensions;
using Size = zaldaNia.Canvas.Geometry.Structs.SizeD;
using zaldaNia.Canvas.Geometry;

using System.Windows.Input;

using System.Diagnostics;
using System.Windows.Threading;
using JetBrains.DataFlow;
using JetBrains.Threading;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace JetBrains.Diagramming.Wrapper
{
	public class CustomMouseHoverInputMode : MouseHoverInputMode
	{
		public LifetimeDefinition CurrentPopupDefinition
		{
			set
			{
				myCurrentPopupDefinition = value;
				IsOurPopupShowing = true;
				// When the assigned lifetime ends, the timer is stopped, the stopwatch is dropped
				// and the extended rectangle is cleared. The grace period is also set to 200 ms,
				// whereas the first popup uses 500 ms.
				myCurrentPopupDefinition.Lifetime.AddAction(() =>
				{
					if (myTimer != null)
					{
						myTimer.IsEnabled = false;
						myTimer.Tick -= TimerOnTick;
					}

					if (myInitialTimer != null)
					{
						myInitialTimer.Reset();
					}
					myInitialTimer = null;
					myHoldOnStart = 200;
					myExtendedSize = null;
					IsOurPopupShowing = false;
				});
			}
		}

		public IRectangle CurrentNodeSizeD
		{
			set => myExtendedSize = value;
		}

		public int HoldOnStart
		{
			set => myHoldOnStart = value;
		}

		/// <summary>
		/// The popup is created once, on first access, with the lifetime definition held at that
		/// moment.
		/// </summary>
		public Popup Popup => myPopup ?? (myPopup = new MyPopup(myCurrentPopupDefinition));
		private int myHoldOnStart = 500;

		public bool IsOurPopupShowing { get; private set; }

		public CustomMouseHoverInputMode([NotNull] IUIApplication uiApplication)
		{
			if (uiApplication == null) throw new System.ArgumentNullException("uiApplication");
			myUIApplication = uiApplication;
		}

		#region Overrides
		protected override void OnShow(PointD location)
		{
			// Nothing is shown while the application is inactive or when the hover point has no
			// tooltip content.
			if (!myUIApplication.IsApplicationActive.Value)
				return;
			var content = GetToolTipContent(location);
			if (content == null)
				return;
			
			myInitialTimer = new Stopwatch();
			myInitialTimer.Start();
			myToolTipLocation = location;
			var viewPoint = Canvas.WorldToView(location);
			Popup.PlacementTarget = Canvas;
			Popup.PlacementRectangle = new Rect(viewPoint.X, viewPoint.Y, 4, 4);
			Popup.StaysOpen = true;
			Popup.IsOpen = true;
			if (myTimer == null)
			{
				myTimer = new DispatcherTimer {Interval = System.TimeSpan.FromMilliseconds(100)};
			}
			else
			{
				myTimer.IsEnabled = true;
			}
			// Unsubscribing first keeps repeated OnShow calls from attaching the same handlers
			// twice.
			Canvas.Mouse2DMoved -= MouseMoved;
			Canvas.Mouse2DExited -= MouseMoved;
			Canvas.Mouse2DClicked -= MouseMoved;
			Canvas.Mouse2DDragged -= MouseMoved;
			Canvas.Mouse2DPressed -= MouseMoved;
			Canvas.Mouse2DReleased -= MouseMoved;
			Canvas.Mouse2DLostCapture -= MouseMoved;
			Canvas.Mouse2DMoved += MouseMoved;
			Canvas.Mouse2DExited += MouseMoved;
			Canvas.Mouse2DClicked += MouseMoved;
			Canvas.Mouse2DDragged += MouseMoved;
			Canvas.Mouse2DPressed += MouseMoved;
			Canvas.Mouse2DReleased += MouseMoved;
			Canvas.Mouse2DLostCapture += MouseMoved;

			Canvas.LostMouseCapture -= Canvas_LostFocus;
			Canvas.LostMouseCapture += Canvas_LostFocus;
			myTimer.Tick -= TimerOnTick;
			myTimer.Tick += TimerOnTick;
			myTimer.Start();
			Popup.MouseLeave -= PopupOnMouseLeave;
			Popup.MouseLeave += PopupOnMouseLeave;
		}

		private void Canvas_LostFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			// The close is queued 100 ms later through the shell locks rather than run at once.
			myUIApplication.ShellLocks.QueueAt(EternalLifetime.Instance, "ForceClosePopup", System.TimeSpan.FromMilliseconds(100), () => { ForceClose(); });
		}

		private void TimerOnTick(object sender, System.EventArgs eventArgs)
		{

			Popup.IsOpen = true;
			Popup.StaysOpen = true;
			// A location of (0,0) counts as not yet recorded by any mouse event.
			if (myCurrentMousePointD.X == 0 && myCurrentMousePointD.Y == 0)
				return;

			// During the grace period the popup stays open. Example: with HoldOnStart at 500, a
			// tick at 300 ms after OnShow returns early.
			if (myInitialTimer != null && myInitialTimer.Elapsed <= System.TimeSpan.FromMilliseconds(myHoldOnStart))
				return;

			if (SureNotInPopup())
			{
				// The popup closes only when the pointer is outside both the popup area and the
				// extended node rectangle.
				if (myExtendedSize == null || !myExtendedSize.Contains(myCurrentMousePointD))
					ForceClose();
			}
		}

		private void PopupOnMouseLeave(object sender, MouseEventArgs mouseEventArgs)
		{
			if (myExtendedSize != null && myExtendedSize.Contains(myCurrentMousePointD))
				return;
			ForceClose();
		}

		protected override void OnHide()
		{
			if (myCurrentPopupDefinition == null || myCurrentPopupDefinition.IsTerminated)
				return;
			if (myInitialTimer != null && myInitialTimer.Elapsed <= System.TimeSpan.FromMilliseconds(myHoldOnStart))
				return;
			if (myExtendedSize != null && myExtendedSize.Contains(myCurrentMousePointD))
				return;

			// The popup closes when the pointer is outside it, or when no running timer remains to
			// close it later.
			if (SureNotInPopup() || myTimer == null || !myTimer.IsEnabled)
				ForceClose();
		}
		private void ForceClose()
		{
			if (myTimer != null)
			{
				myTimer.Tick -= TimerOnTick;
				myTimer.Stop();
			}
			Popup.IsOpen = false;
			if (myCurrentPopupDefinition != null)
				myCurrentPopupDefinition.Terminate();
		}

		private bool SureNotInPopup()
		{
			// A closed popup, or one without a FrameworkElement child, never counts as left.
			if (!Popup.IsOpen)
				return false;

			var child = Popup.Child as FrameworkElement;
			if (child == null)
				return false;

			// The popup area is taken as the child's desired size placed at the hover location.
			IRectangle toolTipRectangle = new Rectangle(myToolTipLocation, new Size(child.DesiredSize.Width, child.DesiredSize.Height));
			return !toolTipRectangle.Contains(myCurrentMousePointD);
		}

		#endregion

		private void MouseMoved(object sender, MouseInputEventArgs mouse2DEventArgs)
		{
			myCurrentMousePointD = mouse2DEventArgs.Location;
		}

		private PointD myCurrentMousePointD;
		private LifetimeDefinition myCurrentPopupDefinition;
		private readonly IUIApplication myUIApplication;
		[CanBeNull] private IRectangle myExtendedSize;
		private Stopwatch myInitialTimer;
		private Popup myPopup;
		private DispatcherTimer myTimer;
		private PointD myToolTipLocation;
	}
	internal class MyPopup : Popup
	{
		private readonly LifetimeDefinition myLifetimeDefinition;

		public MyPopup(LifetimeDefinition lifetimeDefinition)
		{
			myLifetimeDefinition = lifetimeDefinition;
			Margin = new Thickness(0, 0, 0, 0);
			AllowsTransparency = false;
			AllowDrop = false;
		}

		/// <summary>
		/// Closing the popup terminates the definition it was built with, unless that definition
		/// has already ended.
		/// </summary>
		protected override void OnClosed(System.EventArgs e)
		{
			base.OnClosed(e);
			if (myLifetimeDefinition != null && !myLifetimeDefinition.IsTerminated)
				myLifetimeDefinition.Terminate();
		}
	}
}
