/*
 * Steers a displacement vector so that the layout's width-to-height ratio moves toward a target
 * ratio, which defaults to 0.2.
 */
namespace qAP9
{
	internal class PVs0 : XVsv
	{
		private double aspectRatio;

		internal PVs0(double ratio)
		{
			aspectRatio = ratio;
		}

		internal PVs0()
			: this(0.2)
		{
		}

		public virtual iVIq cjJl(XV8d element, fVsQ context, DVIV vector)
		{
			iVIq location = element.lj();
			double factor = a(context);
			if (double.IsNaN(factor) || double.IsInfinity(factor) || factor < 1E-07)
			{
				return vector;
			}
			location.OjJW(context.ne().k0(), vector);
			// Scales the x part of the vector that OjJW filled by f and the y part by 1/f, and
			// returns the change. Target 1 on a 200 by 50 area gives f = 0.5, so x 100 yields -50
			// and y 20 yields +20.
			vector.WjJx(vector.l5() * factor - vector.l5(), vector.l6() / factor - vector.l6(), 0.0);
			return vector;
		}

		public virtual double a()
		{
			return aspectRatio;
		}

		public virtual void a(double value)
		{
			aspectRatio = value;
		}

		internal virtual double a(fVsQ context)
		{
			double width = context.ne().kx();
			double height = context.ne().ky();
			double currentRatio = width / height;
			return System.Math.Sqrt(aspectRatio / currentRatio);
		}
	}
}
