using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Transformer
{
	/// <summary>
	/// An affine transformation of the plane, as the graph transformer builds it: each of
	/// <see cref="Translate"/>, <see cref="Scale"/> and <see cref="Rotate"/> is joined to it so that it
	/// applies to a point before the ones given earlier, and <see cref="Transform"/> maps a point.
	/// </summary>
	public class TransformMatrix
	{
		private double m00 = 1, m01, m02, m10, m11 = 1, m12;

		public virtual void Translate(double dx, double dy)
		{
			Concatenate(1, 0, dx, 0, 1, dy);
		}

		public virtual void Scale(double sx, double sy)
		{
			Concatenate(sx, 0, 0, 0, sy, 0);
		}

		/// <summary>Rotates by the angle in radians (from the x axis towards the y axis).</summary>
		public virtual void Rotate(double theta)
		{
			double cos = System.Math.Cos(theta);
			double sin = System.Math.Sin(theta);
			Concatenate(cos, -sin, 0, sin, cos, 0);
		}

		/// <summary>Writes the image of the source point into the destination point (which may be the source).</summary>
		public virtual void Transform(AbstractPoint source, AbstractPoint destination)
		{
			double x = source.X;
			double y = source.Y;
			destination.SetLocation(m00 * x + m01 * y + m02, m10 * x + m11 * y + m12);
		}

		private void Concatenate(double a00, double a01, double a02, double a10, double a11, double a12)
		{
			double n00 = m00 * a00 + m01 * a10;
			double n01 = m00 * a01 + m01 * a11;
			double n02 = m00 * a02 + m01 * a12 + m02;
			double n10 = m10 * a00 + m11 * a10;
			double n11 = m10 * a01 + m11 * a11;
			double n12 = m10 * a02 + m11 * a12 + m12;
			m00 = n00; m01 = n01; m02 = n02; m10 = n10; m11 = n11; m12 = n12;
		}
	}
}
