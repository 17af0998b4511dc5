using System;
using zaldaNia.Geometry;

namespace zaldaNia.Internal
{
  /// <summary>
  /// Mutable double precision two dimensional point class.
  /// </summary>
  public sealed class MutablePoint : IMutablePoint, IPoint, ICloneable, IEquatable<MutablePoint>
  {
    /// <summary>
    /// Coordinates are mutable, so changing an instance used as a hash key changes its hash code
    /// and breaks lookups.
    /// </summary>
    private double x;
    private double y;

    public MutablePoint()
      : this(0.0, 0.0)
    {
    }

    public MutablePoint([NotNull] IPoint point)
      : this(point.X, point.Y)
    {
    }

    public MutablePoint(double x, double y)
    {
      this.x = x;
      this.y = y;
    }

    public double X
    {
      get
      {
        return this.x;
      }
      set
      {
        this.x = value;
      }
    }

    public double Y
    {
      get
      {
        return this.y;
      }
      set
      {
        this.y = value;
      }
    }

    /// <summary>
    /// Normalizes this point, seen as a vector, to unit length.
    /// </summary>
    public void Normalize()
    {
      // Normalizing relies on PointD.Normalized. This instance is then moved in place to the
      // result.
      PointExtensions.Relocate((MutablePoint) this, new PointD((IPoint) this).Normalized);
    }

    object ICloneable.Clone()
    {
      return this.MemberwiseClone();
    }

    /// <summary>
    /// A memberwise copy is a full copy here, because both fields are doubles.
    /// </summary>
    [NotNull]
    public MutablePoint Clone()
    {
      return (MutablePoint) this.MemberwiseClone();
    }

    /// <summary>
    /// Returns the current value as a string.
    /// </summary>
    /// <returns>The current value as a string</returns>
    public override string ToString()
    {
      return "Point[" + this.X.ToString() + ", " + this.Y.ToString() + "]";
    }

    /// <summary>
    /// Returns a <see cref="T:System.Windows.Point"/> representation of this <see cref="MutablePoint"/> instance.
    /// </summary>
    /// <returns>
    /// The <see cref="T:System.Windows.Point"/> representation of this instance.
    /// </returns>
    public System.Windows.Point ToPoint()
    {
      return new System.Windows.Point(this.X, this.Y);
    }

    /// <summary>
    /// Returns a <see cref="MutablePoint"/> representation of the specified <see cref="T:System.Windows.Point"/> instance.
    /// </summary>
    /// <param name="point">A point in 2-D space.</param>
    /// <returns>
    /// The <see cref="MutablePoint"/> representation of the specified point.
    /// </returns>
    public static explicit operator MutablePoint(System.Windows.Point point)
    {
      return new MutablePoint(point.X, point.Y);
    }

    /// <summary>
    /// Returns a <see cref="T:System.Windows.Point"/> representation of the specified <see cref="MutablePoint"/> instance.
    /// </summary>
    /// <returns>
    /// The <see cref="T:System.Windows.Point"/> representation of the specified point.
    /// </returns>
    public static explicit operator System.Windows.Point([NotNull] MutablePoint point)
    {
      return new System.Windows.Point(point.X, point.Y);
    }

    /// <summary>
    /// Adds the given offset to the coordinates of this point.
    /// </summary>
    /// <param name="offset">The <see cref="T:zaldaNia.Geometry.PointD"/> to add to this point.</param>
    public void Add(zaldaNia.Geometry.PointD offset)
    {
      this.x += offset.X;
      this.y += offset.Y;
    }

    /// <summary>Checks whether another <see cref="MutablePoint"/> equals this one.</summary>
    /// <param name="other">the other point or null</param>
    /// <returns>true if other is non null and its coordinates equal the coordinates of this instance</returns>
    public bool Equals(MutablePoint other)
    {
      // Plain == comparison, so NaN coordinates never compare equal, not even to the same
      // instance.
      if (other != null && (double) this.x == (double) other.X)
        return (double) this.y == (double) other.Y;
      return false;
    }

    /// <summary>
    /// Indicates whether another object is equal to this <see cref="MutablePoint"/>.
    /// </summary>
    /// <returns>
    /// true if the other object equals this instance; otherwise false.
    /// </returns>
    /// <param name="obj">Other object. </param>
    public override bool Equals(object obj)
    {
      return this.Equals(obj as MutablePoint);
    }

    /// <summary>Gets a hash code for this instance.</summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures such as a hash table.
    /// </returns>
    public override int GetHashCode()
    {
      // Multiplying by 397 before XOR keeps swapped coordinates such as (1,2) and (2,1) from
      // always colliding.
      return this.x.GetHashCode() * 397 ^ this.y.GetHashCode();
    }
  }
}
