/*
 * Drives one viewport transition from the canvas's zoom and view point to a target, for a progress
 * t from 0 to 1. Initialize must run first to capture the start state. Each Animate call
 * interpolates zoom geometrically through log2 exponents and moves the view point along an
 * exponential curve rather than linearly. If anything else changes the canvas zoom or view point
 * between frames, the animation cancels itself and resets the animator.
 */
using System;
using zaldaNia.Geometry;
using zaldaNia.Controls;

namespace zxGs
{
	internal sealed class ViewportAnimation : jVVj
	{
		private readonly ViewportAnimator animator;

		private double startZoom;

		private double startZoomLog;

		private double startZoomExponent;

		private double targetZoomLog;

		private double targetZoomExponent;

		private double curveStart;

		private double curveRange;

		private bool sameZoom;

		private bool cancelled;

		private static readonly double Log2 = Math.Log(2.0);

		private SizeD lastInnerSize;

		private PointD startViewPoint;

		private PointD? lastViewPoint;

		private double? lastZoom;

		private PointD targetViewPoint;

		private TimeSpan preferredDuration;

		private double targetZoom;

		public PointD GetTargetViewPoint()
		{
			return targetViewPoint;
		}

		public void SetTargetViewPoint(PointD viewPoint)
		{
			targetViewPoint = viewPoint;
		}

		public TimeSpan PreferredDuration
		{
			get
			{
				return preferredDuration;
			}
		}

		public void SetPreferredDuration(TimeSpan duration)
		{
			preferredDuration = duration;
		}

		public double GetTargetZoom()
		{
			return targetZoom;
		}

		public void SetTargetZoom(double zoom)
		{
			targetZoom = zoom;
		}

		public ViewportAnimation(ViewportAnimator animator, PointD viewPoint, double zoom, TimeSpan duration)
		{
			this.animator = animator;
			SetTargetViewPoint(viewPoint);
			SetTargetZoom(zoom);
			SetPreferredDuration(duration);
		}

		public void Initialize()
		{
			CanvasControl canvas = animator.canvas;
			startZoom = canvas.Zoom;
			startZoomLog = Math.Log(startZoom);
			startZoomExponent = startZoomLog / Log2;
			SizeD innerSize = canvas.InnerSize;
			UpdateTarget(innerSize);
			startViewPoint = canvas.ViewPoint;
		}

		/// <summary>
		/// This is rerun whenever InnerSize changes, so the curve is renormalized between its
		/// values at t = 0 and t = 1.
		/// </summary>
		private void UpdateTarget(SizeD innerSize)
		{
			double num = GetTargetZoom();
			targetZoomLog = Math.Log(num);
			targetZoomExponent = targetZoomLog / Log2;
			lastInnerSize = innerSize;
			curveStart = Curve(0.0);
			curveRange = Curve(1.0) - curveStart;
			sameZoom = Math.Abs(startZoom - num) < 1E-08;
		}

		private double Curve(double t)
		{
			// Animate uses only the normalized shape (Curve(t) - curveStart) / curveRange. Equal
			// zooms are routed past it via sameZoom, since the log difference in the divisor would
			// then be zero.
			return Math.Pow(2.0, (startZoomExponent - targetZoomExponent) * t - startZoomExponent) / (startZoomLog - targetZoomLog);
		}

		public void Animate(double t)
		{
			if (cancelled)
			{
				return;
			}
			CanvasControl canvas = animator.canvas;
			// A mismatch with what the previous frame wrote means some other change moved the
			// viewport, so the animation gives up.
			if (lastViewPoint.HasValue && lastViewPoint.Value != canvas.ViewPoint)
			{
				CleanUp();
				cancelled = true;
				return;
			}
			if (lastZoom.HasValue && lastZoom.Value != canvas.Zoom)
			{
				CleanUp();
				cancelled = true;
				return;
			}
			SizeD innerSize = canvas.InnerSize;
			if (lastInnerSize != innerSize)
			{
				UpdateTarget(innerSize);
			}
			double num2 = 1.0 - t;
			// The exponents are blended before the result is passed to canvas.i. For example,
			// going from zoom 1 to 4 (exponents 0 and 2) at t = 0.5 gives 2^1 = 2.
			double num = canvas.i(Math.Pow(2.0, num2 * startZoomExponent + t * targetZoomExponent));
			PointD point;
			if (sameZoom)
			{
				point = num2 * startViewPoint + t * GetTargetViewPoint();
			}
			else
			{
				double num3 = (Curve(t) - curveStart) / curveRange;
				point = (1.0 - num3) * startViewPoint + num3 * GetTargetViewPoint();
			}
			try
			{
				canvas.cxic = true;
				canvas.Zoom = num;
				canvas.ViewPoint = point;
			}
			finally
			{
				canvas.cxic = false;
				canvas.P0l3(CanvasControl.fx6Z);
				// The last frame also runs y0l9, the same call Cancel makes.
				if (t == 1.0)
				{
					canvas.y0l9();
				}
			}
			lastZoom = num;
			lastViewPoint = point;
		}

		public void Cancel()
		{
			cancelled = true;
			animator.canvas.y0l9();
		}

		public void CleanUp()
		{
			// Animate calls this before setting cancelled, so a self-cancel resets the animator
			// here. The animator's Stop calls Cancel first and resets its own fields.
			if (!cancelled)
			{
				animator.state = ViewportAnimator.IVSl.byM5;
				animator.currentAnimation = null;
			}
		}
	}
}
