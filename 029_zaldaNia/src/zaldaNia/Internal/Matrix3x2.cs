using System;
using System.Windows.Media;
using zaldaNia.Geometry;

namespace zaldaNia.Internal
{
  /// <summary>
  /// A 3x2 affine transformation matrix class.
  /// </summary>
  public sealed class Matrix3x2 : ICloneable, IEquatable<Matrix3x2>
  {
    private double m1;
    private double m2;
    private double dx;
    private double dy;
    private double m0 = 1d;
    private double m3 = 1d;
    /// <summary>
    /// Caches whether the matrix is the identity, so the Transform overloads can return early.
    /// Every mutator must refresh it, or transforms would silently skip.
    /// </summary>
    private bool isIdentity = true;

    public Matrix3x2()
    {
    }

    public Matrix3x2(double m0, double m1, double m2, double m3, double dx, double dy)
    {
      this.m0 = m0;
      this.m1 = m1;
      this.m2 = m2;
      this.m3 = m3;
      this.dx = dx;
      this.dy = dy;
      this.UpdateIsIdentity();
    }

    internal double M0
    {
      get { return this.m0; }
    }

    internal double M1
    {
      get { return this.m1; }
    }

    internal double M2
    {
      get { return this.m2; }
    }

    internal double M3
    {
      get { return this.m3; }
    }

    internal double Dx
    {
      get { return this.dx; }
    }

    internal double Dy
    {
      get { return this.dy; }
    }

    /// <summary>
    ///   <b>Internal use only</b>Returns an array containing the coefficients of the affine transformation.
    /// </summary>
    /// <remarks>The array composites the parameters of the transformation's matrix as follows:
    /// <pre>(m00, m10, m01, m11, m02, m12)</pre>
    /// </remarks>
    /// <returns>array containing the coefficients of the transformation in the form of
    /// (m00, m10, m01, m11, m02, m12)</returns>
    [NotNull]
    public double[] Elements
    {
      get
      {
        return new double[6]
        {
          this.m0,
          this.m1,
          this.m2,
          this.m3,
          this.dx,
          this.dy
        };
      }
    }

    /// <summary>
    /// Transforms the <paramref name="point"/> with this matrix.
    /// </summary>
    /// <param name="point">A point to the transformation.</param>
    /// <returns>A <see cref="T:zaldaNia.Geometry.PointD"/> object.</returns>
    public PointD Transform(PointD point)
    {
      if (this.isIdentity)
        return point;
      double x = point.X;
      double y = point.Y;
      // m0, m1 and dx form the x row. For example, with m0=2, m1=0, dx=5, x=3 gives 11.
      double dx = this.m0 * x + this.m1 * y + this.dx;
      double dy = this.m2 * x + this.m3 * y + this.dy;
      return new PointD(dx, dy);
    }

    /// <summary>
    /// Transforms the <paramref name="point"/> in place with this matrix.
    /// </summary>
    /// <param name="point">A point to the transformation.</param>
    /// <returns>The transformed <paramref name="point"/>.</returns>
    [NotNull]
    public T Transform<T>([NotNull] T point) where T : IMutablePoint
    {
      if (this.isIdentity)
        return point;
      double x = point.X;
      double y = point.Y;
      point.X = this.m0 * x + this.m1 * y + this.dx;
      point.Y = this.m2 * x + this.m3 * y + this.dy;
      return point;
    }

    /// <summary>
    /// Prepend applies the offset before the existing transform, so it passes through the linear
    /// part. Append adds the offset after it.
    /// </summary>
    public void Translate(PointD offset, MatrixOrder order = MatrixOrder.Prepend)
    {
      if (order == MatrixOrder.Append)
      {
        this.dx += offset.X;
        this.dy += offset.Y;
      }
      else
      {
        this.dx += offset.X * this.m0 + offset.Y * this.m1;
        this.dy += offset.X * this.m2 + offset.Y * this.m3;
      }
      this.UpdateIsIdentity();
    }

    public void Reset()
    {
      this.m0 = this.m3 = 1.0;
      this.m1 = this.m2 = this.dx = this.dy = 0.0;
      this.isIdentity = true;
    }

    public void Set(double m0, double m1, double m2, double m3, double dx, double dy)
    {
      this.m0 = m0;
      this.m1 = m1;
      this.m2 = m2;
      this.m3 = m3;
      this.dx = dx;
      this.dy = dy;
      this.UpdateIsIdentity();
    }

    /// <summary>Creates a copy of this Matrix.</summary>
    /// <returns>The Matrix clone.</returns>
    [NotNull]
    public Matrix3x2 Clone()
    {
      return (Matrix3x2) this.MemberwiseClone();
    }

    object ICloneable.Clone()
    {
      return this.MemberwiseClone();
    }

    public void Transform(ref System.Windows.Point point)
    {
      if (this.isIdentity)
        return;
      double x = point.X;
      double y = point.Y;
      point.X = this.m0 * x + this.m1 * y + this.dx;
      point.Y = this.m2 * x + this.m3 * y + this.dy;
    }

    public void Transform([NotNull] System.Windows.Point[] point)
    {
      if (!this.isIdentity)
      {
        for (int index = 0; index < point.Length; ++index)
        {
          double x = point[index].X;
          double y = point[index].Y;
          point[index].X = this.m0 * x + this.m1 * y + this.dx;
          point[index].Y = this.m2 * x + this.m3 * y + this.dy;
        }
      }
    }

    public void Invert()
    {
      if (this.isIdentity)
        return;
      // Inversion is delegated to the WPF Matrix. A singular WPF Matrix throws
      // InvalidOperationException on Invert, and this matrix is then left unchanged.
      Matrix matrix = (Matrix) this;
      matrix.Invert();
      this.Set(matrix);
    }

    /// <summary>
    /// WPF Matrix is row-vector based, so M21 maps to m1 and M12 to m2. The explicit conversions
    /// below swap the same pair.
    /// </summary>
    public void Set(Matrix matrix)
    {
      this.m0 = matrix.M11;
      this.m1 = matrix.M21;
      this.m2 = matrix.M12;
      this.m3 = matrix.M22;
      this.dx = matrix.OffsetX;
      this.dy = matrix.OffsetY;
      this.isIdentity = matrix.IsIdentity;
    }

    public void Set([NotNull] Matrix3x2 matrix)
    {
      this.m0 = matrix.m0;
      this.m1 = matrix.m1;
      this.m2 = matrix.m2;
      this.m3 = matrix.m3;
      this.dx = matrix.dx;
      this.dy = matrix.dy;
      this.isIdentity = matrix.isIdentity;
    }

    /// <summary>
    /// Returns a <see cref="Matrix3x2"/> representation of the specified <see cref="T:System.Windows.Media.Matrix"/> instance.
    /// </summary>
    /// <returns>
    /// The <see cref="Matrix3x2"/> representation of the specified matrix.
    /// </returns>
    public static explicit operator Matrix3x2(Matrix matrix)
    {
      return new Matrix3x2(matrix.M11, matrix.M21, matrix.M12, matrix.M22, matrix.OffsetX, matrix.OffsetY);
    }

    /// <summary>
    /// Returns a <see cref="T:System.Windows.Media.Matrix"/> representation of the specified <see cref="Matrix3x2"/> instance.
    /// </summary>
    /// <returns>
    /// The <see cref="T:System.Windows.Media.Matrix"/> representation of the specified matrix.
    /// </returns>
    public static explicit operator Matrix([NotNull] Matrix3x2 m)
    {
      return new Matrix(m.m0, m.m2, m.m1, m.m3, m.dx, m.dy);
    }

    /// <summary>
    /// Scales this matrix by the given factors.
    /// </summary>
    /// <param name="scaleX">Scaling factor for the x-component.</param>
    /// <param name="scaleY">Scaling factor for the y-component.</param>
    /// <param name="order">Whether the scaling is prepended or appended.</param>
    public void Scale(double scaleX, double scaleY, MatrixOrder order = MatrixOrder.Prepend)
    {
      // Append scales the result, so dx and dy are scaled too. Prepend scales the input, so the
      // offset stays as it was.
      if (order == MatrixOrder.Append)
      {
        this.m0 *= scaleX;
        this.m2 *= scaleY;
        this.dx *= scaleX;
        this.m1 *= scaleX;
        this.m3 *= scaleY;
        this.dy *= scaleY;
      }
      else
      {
        this.m0 *= scaleX;
        this.m2 *= scaleX;
        this.m1 *= scaleY;
        this.m3 *= scaleY;
      }
      this.UpdateIsIdentity();
    }

    /// <summary>
    /// Creates a rotation matrix for the given angle.
    /// </summary>
    /// <param name="angle">The angle in radians.</param>
    /// <returns>The rotation matrix for the given angle.</returns>
    [NotNull]
    public static Matrix3x2 CreateRotateInstance(double angle)
    {
      double cos = Math.Cos(angle);
      double sin = Math.Sin(angle);
      return new Matrix3x2(cos, -sin, sin, cos, 0.0, 0.0);
    }

    /// <summary>
    /// Rotates the transform.
    /// </summary>
    /// <param name="angle">The angle.</param>
    public void Rotate(double angle)
    {
      this.Rotate(angle, MatrixOrder.Prepend);
      this.UpdateIsIdentity();
    }

    public static explicit operator Matrix3x2([NotNull] System.Windows.Media.Transform transform)
    {
      return (Matrix3x2) transform.Value;
    }

    /// <summary>
    /// Rotates the transform around the given center.
    /// </summary>
    /// <param name="angle">The angle.</param>
    /// <param name="center">The center of the rotation.</param>
    /// <param name="order">Whether the rotation is prepended or appended.</param>
    public void Rotate(double angle, zaldaNia.Geometry.PointD center, MatrixOrder order = MatrixOrder.Prepend)
    {
      // Rotating about a center moves the center to the origin, rotates, and moves it back. The
      // steps are mirrored for Prepend so the same sandwich results.
      if (order == MatrixOrder.Append)
      {
        this.Translate(-center, MatrixOrder.Append);
        this.Rotate(angle, MatrixOrder.Append);
        this.Translate(center, MatrixOrder.Append);
      }
      else
      {
        this.Translate(center);
        this.Rotate(angle, MatrixOrder.Prepend);
        this.Translate(-center);
      }
      this.UpdateIsIdentity();
    }

    /// <summary>
    /// Append also rotates the offset vector. Prepend leaves dx and dy alone, because it only
    /// rotates the input.
    /// </summary>
    public void Rotate(double angle, MatrixOrder order)
    {
      double cos = Math.Cos(angle);
      double sin = Math.Sin(angle);
      if (order == MatrixOrder.Append)
      {
        double newM0 = this.m0 * cos + this.m2 * -sin;
        double newM1 = this.m1 * cos + this.m3 * -sin;
        double newM2 = this.m0 * sin + this.m2 * cos;
        double newM3 = this.m1 * sin + this.m3 * cos;
        this.m0 = newM0;
        this.m1 = newM1;
        this.m2 = newM2;
        this.m3 = newM3;
        double newDx = this.dx * cos + -sin * this.dy;
        double newDy = this.dx * sin + cos * this.dy;
        this.dx = newDx;
        this.dy = newDy;
      }
      else
      {
        double newM0 = this.m0 * cos + this.m1 * sin;
        double newM1 = this.m0 * -sin + this.m1 * cos;
        double newM2 = this.m2 * cos + this.m3 * sin;
        double newM3 = this.m2 * -sin + this.m3 * cos;
        this.m0 = newM0;
        this.m1 = newM1;
        this.m2 = newM2;
        this.m3 = newM3;
      }
      this.UpdateIsIdentity();
    }

    public void Multiply([NotNull] Matrix3x2 matrix, MatrixOrder order)
    {
      if (order == MatrixOrder.Append)
      {
        // Append computes matrix * this, so the other matrix acts after this one and its offset is
        // added last.
        double newM0 = matrix.m0 * this.m0 + matrix.m1 * this.m2;
        double newM1 = matrix.m0 * this.m1 + matrix.m1 * this.m3;
        double newM2 = matrix.m2 * this.m0 + matrix.m3 * this.m2;
        double newM3 = matrix.m2 * this.m1 + matrix.m3 * this.m3;
        double newDx = matrix.m0 * this.dx + matrix.m1 * this.dy + matrix.dx;
        double newDy = matrix.m2 * this.dx + matrix.m3 * this.dy + matrix.dy;
        this.m0 = newM0;
        this.m1 = newM1;
        this.m2 = newM2;
        this.m3 = newM3;
        this.dx = newDx;
        this.dy = newDy;
      }
      else
      {
        // Prepend computes this * matrix, so the other matrix acts first and its offset passes
        // through this linear part.
        double newM0 = this.m0 * matrix.m0 + this.m1 * matrix.m2;
        double newM1 = this.m0 * matrix.m1 + this.m1 * matrix.m3;
        double newM2 = this.m2 * matrix.m0 + this.m3 * matrix.m2;
        double newM3 = this.m2 * matrix.m1 + this.m3 * matrix.m3;
        double newDx = this.m0 * matrix.dx + this.m1 * matrix.dy + this.dx;
        double newDy = this.m2 * matrix.dx + this.m3 * matrix.dy + this.dy;
        this.m0 = newM0;
        this.m1 = newM1;
        this.m2 = newM2;
        this.m3 = newM3;
        this.dx = newDx;
        this.dy = newDy;
      }
      this.UpdateIsIdentity();
    }

    /// <summary>
    /// Uses exact float comparison, so values only close to the identity still take the full
    /// transform path.
    /// </summary>
    private void UpdateIsIdentity()
    {
      this.isIdentity = this.dx == 0.0 && this.m0 == 1.0 && (this.dy == 0.0 && this.m3 == 1.0) && this.m1 == 0.0 && this.m2 == 0.0;
    }

    public bool Equals(Matrix3x2 other)
    {
      if (other == null)
        return false;
      if (other == this)
        return true;
      if (this.m0 == other.m0 && this.m1 == other.m1 && this.m2 == other.m2)
        return this.m3 == other.m3 && this.dx == other.dx && this.dy == other.dy;
      return false;
    }

    /// <summary>
    /// Indicates whether this instance of <see cref="Matrix3x2"/> and a specified object are equal.
    /// </summary>
    /// <returns>
    /// true if <paramref name="obj"/> and this instance are the same type and represent the same value; otherwise, false.
    /// </returns>
    /// <param name="obj">Another object to compare to. </param>
    public override bool Equals(object obj)
    {
      return this.Equals(obj as Matrix3x2);
    }

    /// <summary>
    /// Gets a hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures such as a hash table.
    /// </returns>
    public override int GetHashCode()
    {
      // Hashes the same six fields that Equals compares, so equal matrices share a hash code.
      int hash = this.m0.GetHashCode();
      hash = 29 * hash + this.m1.GetHashCode();
      hash = 29 * hash + this.m2.GetHashCode();
      hash = 29 * hash + this.m3.GetHashCode();
      hash = 29 * hash + this.dx.GetHashCode();
      return 29 * hash + this.dy.GetHashCode();
    }
  }
}
