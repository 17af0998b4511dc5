/*
 * Holds a lower and upper double bound, with inclusive overlap and containment tests and a factory
 * that projects a rectangle onto one axis.
 */
namespace qAP9
{
	/// <summary>
	/// Helper class to wrap together a min-max <see cref="System.Double"/> range.
	/// </summary>
	internal class NVqW
	{
		private double lower;

		private double upper;

		internal NVqW(double start, double end)
		{
			this.a(start);
			this.b(end);
		}

		internal virtual double a()
		{
			return lower;
		}

		internal virtual void a(double value)
		{
			lower = value;
		}

		internal virtual double b()
		{
			return upper;
		}

		internal virtual void b(double value)
		{
			upper = value;
		}

		internal virtual bool a(NVqW other)
		{
			// Closed-interval test: ranges that only touch, such as [0,5] and [5,9], count as
			// overlapping.
			return lower <= other.b() && upper >= other.a();
		}

		internal virtual bool c(double value)
		{
			return value >= lower && value <= upper;
		}

		/// <summary>
		/// Horizontal gives X to X+Width, otherwise Y to Y+Height.
		/// </summary>
		internal static NVqW a(vAxE bounds, bool horizontal)
		{
			if (horizontal)
			{
				return new NVqW(bounds.X, bounds.X + bounds.Width);
			}
			return new NVqW(bounds.Y, bounds.Y + bounds.Height);
		}
	}
}
