/*
 * Scrolls a canvas while a pointer location sits inside the canvas's AutoDragInsets. Update stores
 * the latest location and starts or stops a 100 ms DispatcherTimer. Each tick pans by how far that
 * stored location lies inside an inset band, clamped per axis. The timer only reads the stored
 * value, so Update must keep being called as the pointer moves for the pan speed to follow it.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using zaldaNia.Geometry;
using zaldaNia.Controls;

namespace zxGs
{
	internal sealed class AutoDragTimer
	{
		private DispatcherTimer timer;

		private readonly hVSN owner;

		private PointD lastLocation;

		public AutoDragTimer(hVSN owner)
		{
			this.owner = owner;
		}

		internal void Start()
		{
			if ((object)timer == null)
			{
				timer = new DispatcherTimer();
				timer.Interval = TimeSpan.FromMilliseconds(100.0);
				timer.Tick += OnTick;
			}
			timer.IsEnabled = true;
		}

		internal void Stop()
		{
			if ((object)timer != null)
			{
				timer.IsEnabled = false;
				// Dropping the timer means the next Start builds a fresh one with OnTick attached
				// again.
				timer = null;
			}
		}

		private CanvasControl GetCanvas()
		{
			return owner.OVSu();
		}

		internal bool IsRunning()
		{
			return (object)timer != null && timer.IsEnabled;
		}

		private double GetWidth()
		{
			return owner.ActualWidth;
		}

		private double GetHeight()
		{
			return owner.ActualHeight;
		}

		private void OnTick(object sender, EventArgs args)
		{
			CanvasControl val = GetCanvas();
			if ((object)val == null)
			{
				Stop();
				return;
			}
			InsetsD autoDragInsets = val.AutoDragInsets;
			double width = GetWidth();
			double height = GetHeight();
			double num;
			// This is the signed distance into a band: negative at the left or top edge, positive
			// at the right or bottom. For example, with width 500, right inset 20 and X 495, the
			// result is 495 - 500 + 20 = 15.
			if (lastLocation.X < autoDragInsets.Left)
			{
				num = lastLocation.X - autoDragInsets.Left;
			}
			else if (lastLocation.X >= width - autoDragInsets.Right)
			{
				num = lastLocation.X - width + autoDragInsets.Right;
			}
			else
			{
				num = 0.0;
			}
			double y;
			if (lastLocation.Y < autoDragInsets.Top)
			{
				y = lastLocation.Y - autoDragInsets.Top;
			}
			else if (lastLocation.Y >= height - autoDragInsets.Bottom)
			{
				y = lastLocation.Y - height + autoDragInsets.Bottom;
			}
			else
			{
				y = 0.0;
			}
			// Nonzero steps are pushed into a magnitude of 5 to 60, so a point barely inside a
			// band still pans and one far outside does not jump. For example, 2 becomes 5 and -90
			// becomes -60.
			if (Math.Abs(num) > 60.0)
			{
				num = ((num > 0.0) ? 60.0 : (-60.0));
			}
			if (Math.Abs(num) < 5.0 && Math.Abs(num) > 0.0)
			{
				num = ((num > 0.0) ? 5.0 : (-5.0));
			}
			if (Math.Abs(y) < 5.0 && Math.Abs(y) > 0.0)
			{
				y = ((y > 0.0) ? 5.0 : (-5.0));
			}
			if (Math.Abs(y) > 60.0)
			{
				y = ((y > 0.0) ? 60.0 : (-60.0));
			}
			// In the inner area both steps are zero, so the tick pans nothing while the timer
			// keeps running.
			if (num == 0.0 && y == 0.0)
			{
				return;
			}
			bool animateViewportChanges = (val.AnimatedViewportChanges & vV0I.AutoDrag) == vV0I.AutoDrag;
			val.JxiE.Pan(num, y, animateViewportChanges, vV0I.AutoDrag);
		}

		public bool Update(PointD location)
		{
			lastLocation = location;
			CanvasControl val = GetCanvas();
			InsetsD autoDragInsets = val.AutoDragInsets;
			// A disabled canvas or one with AutoDrag off falls through and stops the timer.
			if (((UIElement)val).IsEnabled && val.AutoDrag)
			{
				if (location.X < autoDragInsets.Left || location.Y < autoDragInsets.Top || location.X >= GetWidth() - autoDragInsets.Right || location.Y >= GetHeight() - autoDragInsets.Bottom)
				{
					if (!IsRunning())
					{
						Start();
					}
					return true;
				}
			}
			if (IsRunning())
			{
				Stop();
			}
			return false;
		}
	}
}
