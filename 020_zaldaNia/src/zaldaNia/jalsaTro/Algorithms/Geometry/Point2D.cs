namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
	using System;

	/// <summary>
	/// Immutable wrapper class for two doubles.
	/// </summary>
	public sealed class Point2D : IComparable
	{
		/// <summary>
		///  Returns a <see cref="Point2D">Point</see>
		/// object initialized with the default
		/// value (0, 0).
		/// </summary>
		/// <returns> The origin for the coordinate system. </returns>
		public static readonly Point2D Origin = new Point2D(0, 0);

		internal readonly double XValue;


		internal readonly double YValue;

		/// <summary> Constructs and initializes a <see cref="Point2D">Point</see>
		/// object with coordinates (0,0).
		/// </summary>
		public Point2D()
		{
			XValue = 0;
			YValue = 0;
		}

		/// <summary> Constructs and initializes a <see cref="Point2D">Point</see>
		/// object at the specified
		/// (x,y) location. </summary>
		/// <param name="x">The x coordinate of the point.
		/// </param>
		/// <param name="y">The y coordinate of the point.
		/// </param>
		public Point2D(double x, double y)
		{
			XValue = x;
			YValue = y;
		}

		/// <summary>
		/// Returns the x coordinate.
		/// </summary>
		/// <returns>
		/// The x coordinate.
		/// </returns>
		public double X
		{
			get
			{
				return XValue;
			}
		}

		/// <summary>
		/// Returns the y coordinate.
		/// </summary>
		/// <returns>
		/// The y coordinate.
		/// </returns>
		public double Y
		{
			get
			{
				return YValue;
			}
		}

		/// <summary>
		/// Calculates the euklidian distance to the specified point.
		/// </summary>
		/// <returns>
		/// The euklidian distance between this and the specified point.
		/// </returns>
		public double DistanceTo(double x, double y)
		{
			// Reuses the parameters as the difference vector; the caller's values are not changed.
			x -= XValue;
			y -= YValue;
			return System.Math.Sqrt(x * x + y * y);
		}

		/// <summary>
		/// Calculates the euklidian distance to the specified point.
		/// </summary>
		/// <param name="p">Another point</param>
		/// <returns>The euklidian distance between this and the specified point.</returns>
		public double DistanceTo(Point2D p)
		{
			var dx = XValue - p.XValue;
			var dy = YValue - p.YValue;
			return System.Math.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>
		/// Calculates the euklidian distance between two points.
		/// </summary>
		/// <param name="p1">one of the two points</param>
		/// <param name="p2">the other point</param>
		/// <returns>the euklidian distance between the two points</returns>
		public static double Distance(Point2D p1, Point2D p2)
		{
			return System.Math.Sqrt((p1.XValue - p2.XValue) * (p1.XValue - p2.XValue) + (p1.YValue - p2.YValue) * (p1.YValue - p2.YValue));
		}
		/// <summary>
		/// Calculates the euklidian distance between two points.
		/// </summary>
		/// <param name="x1">The x coordinate of one of the two points.</param>
		/// <param name="y1">The y coordinate of one of the two points.</param>
		/// <param name="x2">The x coordinate of the other point.</param>
		/// <param name="y2">The y coordinate of the other point.</param>
		/// <returns>The euklidian distance between the two points.</returns>
		public static double Distance(double x1, double y1, double x2, double y2)
		{
			x1 -= x2;
			y1 -= y2;
			return System.Math.Sqrt(x1 * x1 + y1 * y1);
		}
		/// <summary>
		/// Calculates the coordinate-wise sum of the given points.
		/// </summary>
		/// <param name="p1">first point</param>
		/// <param name="p2">second point</param>
		/// <returns>the sum of the two points</returns>
		public static Point2D Add(Point2D p1, Point2D p2)
		{
			return new Point2D(p1.XValue + p2.XValue, p1.YValue + p2.YValue);
		}
		/// <summary>
		/// Calculates the coordinate-wise difference of the given points.
		/// </summary>
		/// <param name="p1">first point</param>
		/// <param name="p2">second point</param>
		/// <returns>the difference of the two points</returns>
		public static Point2D Subtract(Point2D p1, Point2D p2)
		{
			return new Point2D(p1.XValue - p2.XValue, p1.YValue - p2.YValue);
		}
		/// <summary>
		/// Calculates the coordinate-wise average of the given points.
		/// </summary>
		/// <param name="p1">first point</param>
		/// <param name="p2">second point</param>
		/// <returns>average of the two points</returns>
		public static Point2D Midpoint(Point2D p1, Point2D p2)
		{
			// Sums first, then halves, so very large coordinates can overflow to infinity.
			return new Point2D((p1.XValue + p2.XValue) / 2, (p1.YValue + p2.YValue) / 2);
		}

		/// <summary>
		/// Swaps x and y values of the given point.
		/// </summary>
		/// <returns> a new point with x and y coordinates of the given point swapped </returns>
		/// <param name="p">the point whose x and y coordinates will be swapped</param>
		public static Point2D Transpose(Point2D p)
		{
			return new Point2D(p.YValue, p.XValue);
		}
		/// <summary>
		/// Returns a new point whose x and y coordinate values are those of this point
		/// increased by the specified x and y values.
		/// </summary>
		/// <returns> a new point where the x and y values of this are increased by x and y
		/// </returns>
		/// <param name="x">the x value to add
		/// </param>
		/// <param name="y">the y value to add
		/// </param>
		public Point2D Translate(double x, double y)
		{
			return new Point2D(XValue + x, YValue + y);
		}


		/// <summary>
		/// Checks for a value transport equality, otherwise for a reference equality.
		/// </summary>
		/// <param name="o">Object to test for equality.</param>
		/// <returns>
		/// True, if both points are equal in sise.
		/// </returns>
		/// <seealso cref="object.GetHashCode"/>
		public override bool Equals(object o)
		{

			if (this == o)
				return true;
			// Reference identity above is only a shortcut; otherwise coordinates are compared
			// exactly, so tiny float differences make points unequal.
			if (o == null || o is Point2D == false)
				return false;
			var p = (Point2D)o;
			if (p.XValue != XValue)
				return false;
			return p.YValue == YValue;

		}

		/// <summary>
		/// Calculates a hash code from both coordinates of this <see cref="Point2D"/>.
		/// </summary>
		/// <returns>
		/// A hash code for the associated <see cref="Point2D"/> object.
		/// </returns>
		/// <seealso cref="object.Equals(object)"/>
		public override int GetHashCode()
		{

			unchecked
			{
				// Same mixing as Dimension2D: shifting x left keeps (a,b) and (b,a) from always
				// hashing alike.
				var h = zaldaNia.jalsaTro.Util.ArrayFactory.f(XValue) << 1 ^ zaldaNia.jalsaTro.Util.ArrayFactory.f(YValue);
				// Folds the high word onto the low word so both halves of the 64-bit value count.
				return (int)((h >> 32) ^ h);
			}
		}
		/// <summary>
		/// Returns a string representation of this instance's value.
		/// </summary>
		/// <returns>
		/// A string that reflects the state of this instance.
		/// </returns>
		/// <seealso cref="object.ToString"/>
		public override string ToString()
		{
			return "X: " + XValue + " Y: " + YValue;
		}
		/// <summary>
		/// Compares two points to get an order of the points according to their
		/// x value first and their y value second.
		/// </summary>
		/// <param name="o">Object to compare.</param>
		/// <returns>-1 if smaller, 0 if equal, +1 if bigger.</returns>
		public int CompareTo(object o)
		{

			// Throws on a non-Point2D argument because of the cast; equal coordinates yield 0.
			if (this == o)
				return 0;

			var p = (Point2D)o;
			// compare x coordinate first
			if (XValue < p.XValue)
				return -1;
			if (XValue > p.XValue)
				return 1;

			// Ties on x are broken by y, e.g. (1,2) sorts before (1,3).
			if (YValue > p.YValue)
				return 1;
			// YValue < p.YValue
			return YValue < p.YValue ? -1 : 0;
		}

	}
}
