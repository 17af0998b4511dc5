using System;
namespace qAP9
{
	/// <summary>
	/// Represents a simple dimension of geometric bodies.
	/// </summary>
	public class Bhm5:IComparable
	{
		/// <summary>
		/// Gets the width represented by this dimension.
		/// </summary>
		/// <value> The width represented by this dimension.</value>
		public double Width
		{
			get { return EhmX; }
		}

		/// <summary>
		/// Gets the height represented by this dimension.
		/// </summary>
		/// <value> The height represented by this dimension.</value>
		public double Height
		{
			get { return rhmJ; }
		}

		/// <summary>
		/// Tests whether the given object is a dimension with the same width and height.
		/// </summary>
		/// <param name="o">the other object to test.</param>
		/// <returns><code>true</code> if both dimensions are equal.</returns>
		public override bool Equals([CanBeNull] Object o)
		{
			if (this == o)
			{
				return true;
			}

			if (o is Bhm5)
			{
				Bhm5 d = (Bhm5) o;
				return d.EhmX == EhmX && d.rhmJ == rhmJ;
			}

			return false;
		}

		/// <summary>
		/// Calculates a hash code from the width and the height.
		/// </summary>
		/// <returns>the hash code of this dimension.</returns>
		public override int GetHashCode()
		{
			long f = gqw7.f(EhmX) << 1 ^ gqw7.f(rhmJ);
			return (int) (f ^ (f >> 32));
		}

		/// <summary> Calculates a <code>String</code> representing
		/// the parameter-state of this <code>Dimension</code> object.</summary>
		///  <returns>a dump of this class.</returns>
		[NotNull]
		public override System.String ToString()
		{
			return "W: " + EhmX + " H: " + rhmJ;
		}


		public Bhm5(double width, double height)
		{
			EhmX = width;
			rhmJ = height;
		}


		public virtual int CompareTo([NotNull] Object o)
		{
			Bhm5 other = (Bhm5) o;
			if (Equals(other))
			{
				return 0;
			}

			if (other.EhmX > EhmX)
			{
				return -1;
			}
			if (other.EhmX < EhmX)
			{
				return 1;
			}
			if (other.rhmJ > rhmJ)
			{
				return -1;
			}
			if (other.rhmJ < rhmJ)
			{
				return 1;
			}

			return 0;
		}


		internal readonly double EhmX;
		internal readonly double rhmJ;
	}
}
