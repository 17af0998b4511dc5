using System;

namespace qAP9
{
	// MelbeTra disable once InconsistentNaming
	/// <summary>
	/// Represents a vector in 3D.
	/// </summary>
	internal sealed class zVy9 : DVIV, iVIq
	{
		private double x;
		private double y;
		private double z;

		/// <summary>
		/// Creates a new vector and initializes it to the zero
		/// vector.
		/// </summary>
		public zVy9()
		{
		}

		/// <summary>
		/// Creates a new vector with the same coordinates as <paramref name="other"/>.
		/// <paramref name="other"/> must not be <code>null</code>.
		/// </summary>
		public zVy9(iVIq other) : this(other.l5(), other.l6(), other.l7())
		{
		}

		/// <summary>
		/// Creates a new vector with the given coordinates.
		/// </summary>
		public zVy9(double x, double y, double z)
		{
			m6(x);
			m7(y);
			m8(z);
		}

		public void MjJM()
		{
			x = 0.0;
			y = 0.0;
			z = 0.0;
		}

		/// <summary>
		/// Returns the length of this vector.
		/// </summary>
		public double GjJo()
		{
			return Math.Sqrt(x * x + y * y + z * z);
		}

		public DVIV OjJW(iVIq other, DVIV result)
		{
			result.m6(x - other.l5());
			result.m7(y - other.l6());
			result.m8(z - other.l7());
			return result;
		}

		public double jjJX(iVIq other)
		{
			return Math.Sqrt((x - other.l5()) * (x - other.l5()) + (y - other.l6()) * (y - other.l6()) + (z - other.l7()) * (z - other.l7()));
		}

		public double rjJJ(iVIq other)
		{
			return (x - other.l5()) * (x - other.l5()) + (y - other.l6()) * (y - other.l6()) + (z - other.l7()) * (z - other.l7());
		}

		public void SjJN(iVIq other)
		{
			if (other == null)
			{
				return;
			}
			x += other.l5();
			y += other.l6();
			z += other.l7();
		}

		public void VjJ7(double dx, double dy, double dz)
		{
			x += dx;
			y += dy;
			z += dz;
		}

		public void kjJk(iVIq other, double factor)
		{
			x += other.l5() * factor;
			y += other.l6() * factor;
			z += other.l7() * factor;
		}

		/// <summary>
		/// Returns the result of the dot product of this vector
		/// with the vector specified in <paramref name="other"/>.
		/// <paramref name="other"/> must not be <code>null</code>.
		/// </summary>
		public double MjJ5(iVIq other)
		{
			return x * other.l5() + y * other.l6() + z * other.l7();
		}

		/// <summary>
		/// Scales the vector by a factor of <paramref name="factor"/>.
		/// </summary>
		public void ejJg(double factor)
		{
			x *= factor;
			y *= factor;
			z *= factor;
		}

		public bool m3()
		{
			return x == 0.0 && y == 0.0 && z == 0.0;
		}

		public void tjJc()
		{
			pjJd(1.0);
		}

		public void pjJd(double length)
		{
			double current = GjJo();
			if (current == 0.0)
			{
				return;
			}
			double scale = length / current;
			x *= scale;
			y *= scale;
			z *= scale;
		}

		public double l5()
		{
			return x;
		}

		public void m6(double value)
		{
			x = value;
		}

		public double l6()
		{
			return y;
		}

		public void m7(double value)
		{
			y = value;
		}

		public double l7()
		{
			return z;
		}

		public void m8(double value)
		{
			z = value;
		}

		public void WjJx(double x, double y, double z)
		{
			m6(x);
			m7(y);
			m8(z);
		}

		/// <summary>
		/// Returns a string with the coordinates of this vector.
		/// </summary>
		public override string ToString()
		{
			return "Point3F{x=" + x + ", y=" + y + ", z=" + z + "}";
		}

		/// <summary>
		/// Returns <code>true</code> if the vectors are approximately equal.
		/// <paramref name="other"/> must not be <code>null</code>.
		/// </summary>
		public bool a(iVIq other)
		{
			if (Math.Abs(other.l5() - x) > 1E-05)
			{
				return false;
			}
			if (Math.Abs(other.l6() - y) > 1E-05)
			{
				return false;
			}
			return Math.Abs(other.l7() - z) <= 1E-05;
		}

		public static bool a(iVIq first, iVIq second)
		{
			if (Math.Abs(second.l5() - first.l5()) > 1E-05)
			{
				return false;
			}
			if (Math.Abs(second.l6() - first.l6()) > 1E-05)
			{
				return false;
			}
			return Math.Abs(second.l7() - first.l7()) <= 1E-05;
		}
	}

}
