/*
 * Turns pan, zoom and viewport requests into either an immediate canvas update or a
 * ViewportAnimation run on a TVRP runner. Each request computes a target, fits it through
 * canvas.oxIf.Q06p when canvas.OxIY() is false, and stops any running animation. It animates only
 * when asked and s0ZD returns a positive duration. The state field records the running kind, so
 * repeated Pan or Zoom calls accumulate onto the stored target rather than the live canvas value.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using zaldaNia.Geometry;
using zaldaNia.Controls;

namespace zxGs
{
	internal partial class ViewportAnimator
	{
		internal readonly CanvasControl canvas;

		private readonly TVRP animationRunner;

		internal ViewportAnimation currentAnimation;

		internal IVSl state;

		/// <summary>
		/// Start hands the runner 1 - ease as the upper bound; the constructor sets 0.5.
		/// </summary>
		private double ease;

		private PointD targetViewPoint;

		private double targetZoom;

		internal double GetEase()
		{
			return ease;
		}

		internal void SetEase(double value)
		{
			ease = value;
		}

		public ViewportAnimator([Fxfb] CanvasControl canvasControl)
		{
			canvas = canvasControl;
			TVRP obj = new TVRP(canvasControl);
			obj.mVRe(true);
			animationRunner = obj;
			SetEase(0.5);
		}

		public PointD GetTargetViewPoint()
		{
			return targetViewPoint;
		}

		public void SetTargetViewPoint(PointD viewPoint)
		{
			targetViewPoint = viewPoint;
		}

		public double GetTargetZoom()
		{
			return targetZoom;
		}

		public void SetTargetZoom(double zoom)
		{
			targetZoom = zoom;
		}

		public void Pan(double dx, double dy, bool animate, vV0I source)
		{
			// During a byM2 animation the delta adds to the pending target. Two quick pans of 10
			// therefore total 20 instead of restarting from the mid-animation position.
			if (state != IVSl.byM2)
			{
				SetTargetViewPoint(canvas.ViewPoint);
			}
			// Subtracting the converted origin leaves only the offset part of the kxNa conversion.
			SetTargetViewPoint(GetTargetViewPoint() + (canvas.kxNa(new PointD(dx, dy)) - canvas.kxNa(PointD.Origin)));
			if (source == vV0I.ScrollBar)
			{
				RectD rxIu = canvas.RxIu;
				double zoom = canvas.Zoom;
				double num = canvas.nxUF() / zoom;
				double num2 = canvas.HxUh() / zoom;
				// For scroll-bar pans, the target goes through gxyy against RxIu shrunk by nxUF()
				// and HxUh() divided by zoom. It is replaced only when that changes it, mapping
				// through rxIj and d when OxIY() is true.
				RectD rect2 = new RectD(rxIu.X, rxIu.Y, rxIu.Width - num, rxIu.Height - num2);
				PointD pointD2 = GetTargetViewPoint();
				if (canvas.OxIY())
				{
					pointD2 = canvas.rxIj(pointD2);
				}
				PointD val3 = pointD2.gxyy(rect2);
				if (val3 != pointD2)
				{
					if (canvas.OxIY())
					{
						SetTargetViewPoint(canvas.d(val3));
					}
					else
					{
						SetTargetViewPoint(val3);
					}
				}
			}
			if (!canvas.OxIY())
			{
				PointD pointD = GetTargetViewPoint();
				RectD viewport = canvas.Viewport;
				RectD rect = new RectD(pointD, viewport.Size);
				RectD val = canvas.oxIf.Q06p(canvas, rect, false);
				// The target is shifted by the same center correction that Q06p applied to the
				// rectangle.
				PointD val2 = val.Center - rect.Center;
				SetTargetViewPoint(GetTargetViewPoint() + val2);
			}
			Stop();
			if (animate)
			{
				TimeSpan duration = canvas.s0ZD(canvas.Center + GetTargetViewPoint() - canvas.ViewPoint, canvas.Zoom, source);
				if (duration > TimeSpan.Zero)
				{
					ViewportAnimation animation = new ViewportAnimation(this, GetTargetViewPoint(), canvas.Zoom, duration);
					Start(animation, IVSl.byM2);
					return;
				}
			}
			canvas.ViewPoint = GetTargetViewPoint();
		}

		public void Zoom(PointD location, double factor, bool animate, vV0I source)
		{
			if (state != IVSl.byM3)
			{
				SetTargetZoom(canvas.Zoom);
			}
			// During a byM3 animation the factors multiply the pending target, then clamp to
			// MinimumZoom..MaximumZoom. For example, factors 2 then 2 from zoom 1 give 4.
			SetTargetZoom(Math.Max(canvas.MinimumZoom, Math.Min(canvas.MaximumZoom, GetTargetZoom() * factor)));
			PointD val2 = canvas.kxNa(location) - canvas.CxNy(location, PointD.Origin, GetTargetZoom());
			RectD val = new RectD(canvas.kxNa(location) - location / GetTargetZoom(), canvas.InnerSize * (1.0 / GetTargetZoom()));
			if (!canvas.OxIY())
			{
				val = canvas.oxIf.Q06p(canvas, val, false);
				val2 = val.TopLeft;
				SetTargetZoom(Math.Min(canvas.nxUF() / val.Width, canvas.HxUh() / val.Height));
			}
			// Size differences under one unit at the current zoom count as no change. A zoom
			// already at a limit returns here without stopping the running animation.
			if (IsSameSize(canvas.Viewport, val))
			{
				return;
			}
			Stop();
			if (animate)
			{
				TimeSpan val3 = canvas.s0ZD(canvas.Center + val2 - canvas.ViewPoint, GetTargetZoom(), source);
				if (val3 > TimeSpan.Zero)
				{
					ViewportAnimation animation = new ViewportAnimation(this, val2, GetTargetZoom(), val3);
					Start(animation, IVSl.byM3);
					return;
				}
			}
			PointD point = canvas.CxNy(new PointD(canvas.nxUF() / 2.0, canvas.HxUh() / 2.0), val2, GetTargetZoom());
			canvas.d0lO(point, GetTargetZoom());
		}

		private bool IsSameSize(RectD first, RectD second)
		{
			SizeD size = first.Size;
			SizeD size2 = second.Size;
			if (size == size2)
			{
				return true;
			}
			if (Math.Abs(size.Width - size2.Width) * canvas.Zoom > 1.0)
			{
				return false;
			}
			if (Math.Abs(size.Height - size2.Height) * canvas.Zoom > 1.0)
			{
				return false;
			}
			return true;
		}

		internal Task AnimateViewport(PointD viewPoint, double zoom, vV0I source)
		{
			Stop();
			// Unlike SetViewport, this always starts an animation, even with zero duration, and
			// returns the runner's Task.
			TimeSpan duration = canvas.s0ZD(canvas.Center + viewPoint - canvas.ViewPoint, zoom, source);
			ViewportAnimation animation = new ViewportAnimation(this, viewPoint, zoom, duration);
			return Start(animation, IVSl.byM1);
		}

		internal void SetViewport(PointD viewPoint, double zoom, vV0I source, bool animate = false, bool constrain = true)
		{
			Stop();
			// When constrained, the rectangle is fitted by Q06p. Zoom then becomes the smaller of
			// nxUF() and HxUh() divided by the fitted width and height.
			if (!canvas.OxIY() & constrain)
			{
				RectD rect = new RectD(viewPoint, canvas.InnerSize / zoom);
				RectD val = canvas.oxIf.Q06p(canvas, rect, false);
				viewPoint = val.TopLeft;
				zoom = Math.Min(canvas.nxUF() / val.Width, canvas.HxUh() / val.Height);
			}
			TimeSpan duration = canvas.s0ZD(canvas.Center + viewPoint - canvas.ViewPoint, zoom, source);
			if (animate)
			{
				if (duration > TimeSpan.Zero)
				{
					ViewportAnimation animation = new ViewportAnimation(this, viewPoint, zoom, duration);
					Start(animation, IVSl.byM1);
					return;
				}
			}
			PointD point = viewPoint + canvas.CxNy(new PointD(canvas.nxUF() / 2.0, canvas.HxUh() / 2.0), default(PointD?), zoom) - canvas.CxNy(PointD.Origin, default(PointD?), zoom);
			canvas.d0lO(point, zoom);
		}

		private Task Start(ViewportAnimation animation, IVSl newState)
		{
			state = newState;
			currentAnimation = animation;
			return animationRunner.OVRc(iVRF.eVRh(animation, 0.0, 1.0 - GetEase()), default(CancellationToken));
		}

		internal event EventHandler AnimationStopped;

		/// <summary>
		/// Cancel makes the old animation's later Animate calls return early. AnimationStopped is
		/// raised on every call, even when nothing was running.
		/// </summary>
		private void Stop()
		{
			if (currentAnimation != null)
			{
				currentAnimation.Cancel();
			}
			state = IVSl.byM5;
			currentAnimation = null;
			if (AnimationStopped != null)
			{
				AnimationStopped(this, EventArgs.Empty);
			}
		}
	}
}
