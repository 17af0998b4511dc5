namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
	using System;

	/// <summary>
	/// This class holds the dimension of an element.
	/// It also provides some comparison methods.
	/// </summary>
	/// <seealso cref="zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle"/>
	public class Dimension2D : IComparable
	{
		
		internal readonly double WidthValue;
		
		internal readonly double HeightValue;

		/// <summary>
		/// Constructs a new instance with the specified width and height.
		/// </summary>
		/// <param name="width">The initial width of this instance.</param>
		/// <param name="height">The initial height of this instance.</param>
		public Dimension2D(double width, double height)
		{
			this.WidthValue = width;
			this.HeightValue = height;
		}

		/// <summary>
		/// Retrieves the width of the dimensioned space.
		/// </summary>
		/// <returns>The width of the dimensioned space.</returns>
		public double Width
		{
			get
			{
				return WidthValue;
			}
		}

		/// <summary>
		/// Retrieves the height of the dimensioned space.
		/// </summary>
		/// <returns> The height of the dimensioned space. </returns>
		public double Height
		{
			get
			{
				return HeightValue;
			}
		}

		/// <summary>
		/// Checks for a value transport equality, otherwise for a reference
		/// equality.
		/// </summary>
		/// <param name="o"> The object to test for equality. </param>
		/// <returns> True, if both dimension are equal in sise.
		/// </returns>
		/// <seealso cref="object.GetHashCode"/>
		public override bool Equals(object o)
		{
			if (this == o)
				return true;
			// Subclasses also pass this test, so equality only asks that the other object be some
			// Dimension2D.
			if (o == null || o is Dimension2D == false)
				return false;
			var d = (Dimension2D)o;
			if (d.WidthValue != WidthValue)
				return false;
			return d.HeightValue == HeightValue;
		}

		/// <summary>
		/// Calculates a hash code from the width and the height of this
		/// <see cref="Dimension2D">Dimension2D</see>.
		/// </summary>
		/// <returns> A hash code for the associated <see cref="Dimension2D">Dimension2D</see> object.
		/// </returns>
		/// <seealso cref="object.Equals(object)"/>
		public override int GetHashCode()
		{
			unchecked
			{
				// Mixes the two coordinate hashes the way Point2D does, so a point and a size with
				// equal values hash alike; shifting the width left keeps (w,h) and (h,w) from
				// always colliding.
				var h = zaldaNia.jalsaTro.Util.ArrayFactory.f(WidthValue) << 1 ^ zaldaNia.jalsaTro.Util.ArrayFactory.f(HeightValue);
				// Folds the high 32 bits onto the low 32 bits before the cast, so neither half is
				// simply dropped.
				return (int)((h >> 32) ^ h);
			}
		}

		/// <summary>
		/// Returns a string representation of this instance's value.
		/// </summary>
		/// <returns> A string that reflects the state of this instance. </returns>
		/// /// <seealso cref="object.ToString"/>
		public override string ToString()
		{
			return "W: " + WidthValue + " H: " + HeightValue;
		}

		/// <summary>
		/// Compares two dimensions by width first, then by height, and returns 1, 0 or -1.
		/// </summary>
		/// <param name="o"> Object to compare.
		/// </param>
		/// <returns> Is -1 if smaller, 0 if equal, +1 if bigger.
		/// </returns>
		public virtual int CompareTo(object o)
		{
			// first I have to compare the dimensions
			var d = (Dimension2D)o;
			// Equal sizes return 0 here; the later checks give -1 or +1 only when width differs,
			// else height.
			if (Equals(d))
				return 0;
			// Orders by width first; height is only looked at when the widths are equal, e.g.
			// (3,9) sorts before (4,1).
			if (d.WidthValue > WidthValue)
				return -1;
			if (d.WidthValue < WidthValue)
				return 1;
			if (d.HeightValue > HeightValue)
				return -1;
			if (d.HeightValue < HeightValue)
				return 1;
			return 0;
		}
	}
}
