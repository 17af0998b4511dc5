/*
 * Keeps at most one active constraint and forwards cjJl to it. Each of the four setters
 * reconfigures its own shared inner constraint, wraps it in a new nVyo and replaces whatever was
 * active, so only the most recent call takes effect. a() clears it, after which vectors pass
 * through unchanged.
 */
using System;

namespace qAP9
{
	internal class AVsX : XVsv
	{
		private XVsv activeConstraint;

		private PVs0 aspectRatioConstraint = new PVs0(1.0);

		private NVsL rectangleConstraint = new NVsL(0.0, 0.0, 500.0, 500.0, 50.0);

		private AVDA ellipseConstraint = new AVDA();

		private rVsZ circleConstraint = new rVsZ();

		public AVsX()
		{
		}

		public virtual void a(double aspectRatio)
		{
			aspectRatioConstraint.a(aspectRatio);
			nVyo constraint = new nVyo(aspectRatioConstraint, nVyo.aVyW, 0.0, 1000.0);
			constraint.c(0.1);
			activeConstraint = constraint;
		}

		public virtual void a(double x, double y, double width, double height)
		{
			if (width <= 0.0)
			{
				throw new ArgumentException("Width and height must be > 0");
			}
			if (height <= 0.0)
			{
				throw new ArgumentException("Width and height must be > 0");
			}
			// The margin is a third of the shorter side, clamped to [10, 50]. A 60 by 90 box gives
			// 20, so the inner rectangle becomes (x-20, y-20, 100, 130); a side of 15 gives 10,
			// and a side of 300 gives 50.
			double margin = System.Math.Max(10.0, System.Math.Min(50.0, System.Math.Min(width, height) / 3.0));
			rectangleConstraint.a(x - margin, y - margin, width + 2.0 * margin, height + 2.0 * margin);
			rectangleConstraint.a(margin);
			nVyo constraint = new nVyo(rectangleConstraint, nVyo.zVyK, 0.0, 1.0);
			constraint.c(1.0);
			activeConstraint = constraint;
		}

		public virtual void a(double x, double y, double radius)
		{
			if (radius <= 0.0)
			{
				throw new ArgumentException("Radius must be > 0");
			}
			// The same clamp is applied to the radius, so radius 90 gives margin 30 and an outer
			// radius of 120.
			double margin = System.Math.Max(10.0, System.Math.Min(50.0, radius / 3.0));
			circleConstraint.a(new zVy9(x, y, 0.0));
			circleConstraint.b(radius + margin);
			circleConstraint.a(margin);
			nVyo constraint = new nVyo(circleConstraint, nVyo.zVyK, 0.0, 1.0);
			constraint.c(1.0);
			activeConstraint = constraint;
		}

		public virtual void a()
		{
			activeConstraint = null;
		}

		public virtual iVIq cjJl(XV8d element, fVsQ context, DVIV vector)
		{
			if (activeConstraint != null)
			{
				return activeConstraint.cjJl(element, context, vector);
			}
			return vector;
		}

		public virtual void b(double x, double y, double width, double height)
		{
			if (width <= 0.0)
			{
				throw new ArgumentException("width and height must be > 0");
			}
			if (height <= 0.0)
			{
				throw new ArgumentException("width and height must be > 0");
			}
			double margin = System.Math.Max(10.0, System.Math.Min(50.0, System.Math.Min(width / 3.0, height / 3.0)));
			ellipseConstraint.a(margin);
			// The centre is the box's middle, and the semi-axes are half the width and half the
			// height plus the margin. A 120 by 60 box at (0,0) gives margin 20, centre (60,30) and
			// axes 80 and 50.
			ellipseConstraint.a(new zVy9(x + width * 0.5, y + height * 0.5, 0.0));
			ellipseConstraint.b(width * 0.5 + margin);
			ellipseConstraint.c(height * 0.5 + margin);
			nVyo constraint = new nVyo(ellipseConstraint, nVyo.zVyK, 0.0, 1.0);
			constraint.c(1.0);
			activeConstraint = constraint;
		}
	}
}
