/*
 * Holds a mutable point, or vector, with double coordinates and does the vector math on it: sums,
 * differences, scaling, dot products, lengths and projections onto lines and segments. The
 * operators build new values and leave their operands unchanged, so the projection and distance
 * methods are built from them. Implicit conversions in both directions let a PointD stand in for a
 * WPF point and back. Equality compares both coordinates exactly.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace zaldaNia.Canvas.Geometry.Structs
{
  /// <summary>
  /// A point, or vector, with double precision coordinates.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public struct PointD : IPoint, IEquatable<PointD>
  {
    public static readonly PointD Origin = new PointD(0, 0);

    private double x;
    private double y;

    public PointD(double x, double y)
    {
      this.x = x;
      this.y = y;
    }

    /// <summary>
    /// Copies the two coordinates once; later changes to the source point do not reach this value.
    /// </summary>
    public PointD(IPoint point) : this(point.X, point.Y)
    {
    }

    public double X
    {
      get { return x; }
      set { x = value; }
    }

    public double Y
    {
      get { return y; }
      set { y = value; }
    }

    public double VectorLength
    {
      get { return Math.Sqrt(x * x + y * y); }
    }

    /// <summary>
    /// Lets callers compare lengths or divide by the squared length without a square root.
    /// </summary>
    public double SquaredVectorLength
    {
      get { return x * x + y * y; }
    }

    /// <summary>
    /// This vector scaled to length 1; the zero vector has no direction and gives (1, 0).
    /// </summary>
    public PointD Normalized
    {
      get
      {
        double length = VectorLength;
        return length > 0 ? new PointD(x / length, y / length) : new PointD(1, 0);
      }
    }

    public static PointD From(System.Windows.Point point)
    {
      return new PointD(point.X, point.Y);
    }

    public System.Windows.Point ToWindowsPoint()
    {
      return new System.Windows.Point(x, y);
    }

    /// <summary>
    /// Math.Round rounds halves to the even neighbour, so (2.5, 3.5) becomes (2, 4).
    /// </summary>
    public PointD Rounded()
    {
      return new PointD(Math.Round(x), Math.Round(y));
    }

    public double Dot(PointD other)
    {
      return x * other.x + y * other.y;
    }

    public double DistanceTo(PointD other)
    {
      return (other - this).VectorLength;
    }

    /// <summary>
    /// Checks each axis on its own, not the distance: (0, 0) and (0.9, 0.9) match for epsilon 1,
    /// although they lie about 1.27 apart.
    /// </summary>
    public bool IsApproximately(PointD other, double epsilon)
    {
      return Math.Abs(x - other.x) <= epsilon && Math.Abs(y - other.y) <= epsilon;
    }

    /// <summary>
    /// The point of the line through <paramref name="anchor"/> along <paramref name="direction"/>
    /// that is closest to this one.
    /// </summary>
    public PointD ClosestPointOnLine(PointD anchor, PointD direction)
    {
      double lengthSquared = direction.SquaredVectorLength;
      // A zero direction gives no line, and dividing by its length would give NaN, so the anchor
      // is returned.
      if (lengthSquared == 0)
      {
        return anchor;
      }
      // Projects onto the direction: anchor (0, 0), direction (2, 0) and point (3, 5) give 6 / 4 =
      // 1.5, so the result is (3, 0).
      return anchor + direction * ((this - anchor).Dot(direction) / lengthSquared);
    }

    /// <summary>
    /// The point of the segment from <paramref name="start"/> to <paramref name="end"/> that is
    /// closest to this one.
    /// </summary>
    public PointD ClosestPointOnSegment(PointD start, PointD end)
    {
      PointD direction = end - start;
      double lengthSquared = direction.SquaredVectorLength;
      if (lengthSquared == 0)
      {
        return start;
      }
      // t is the position along the segment, where 0 is start and 1 is end; start (0, 0), end (4,
      // 0) and point (6, 1) give 24 / 16 = 1.5, which is clamped to end.
      double t = (this - start).Dot(direction) / lengthSquared;
      if (t <= 0)
      {
        return start;
      }
      if (t >= 1)
      {
        return end;
      }
      return start + direction * t;
    }

    public double GetDistanceToSegment(PointD start, PointD end)
    {
      return DistanceTo(ClosestPointOnSegment(start, end));
    }

    public static PointD operator +(PointD point1, PointD point2)
    {
      return new PointD(point1.x + point2.x, point1.y + point2.y);
    }

    public static PointD operator -(PointD point1, PointD point2)
    {
      return new PointD(point1.x - point2.x, point1.y - point2.y);
    }

    public static PointD operator -(PointD point)
    {
      return new PointD(-point.x, -point.y);
    }

    public static PointD operator *(PointD point, double factor)
    {
      return new PointD(point.x * factor, point.y * factor);
    }

    public static PointD operator *(double factor, PointD point)
    {
      return new PointD(point.x * factor, point.y * factor);
    }

    public static PointD operator /(PointD point, double divisor)
    {
      return new PointD(point.x / divisor, point.y / divisor);
    }

    public static bool operator ==(PointD point1, PointD point2)
    {
      // Compares exactly, with no tolerance; a NaN coordinate makes a point unequal to every
      // point, itself included.
      return point1.x == point2.x && point1.y == point2.y;
    }

    public static bool operator !=(PointD point1, PointD point2)
    {
      return !(point1 == point2);
    }

    public static implicit operator System.Windows.Point(PointD point)
    {
      return new System.Windows.Point(point.x, point.y);
    }

    public static implicit operator PointD(System.Windows.Point point)
    {
      return new PointD(point.X, point.Y);
    }

    public bool Equals(PointD other)
    {
      return this == other;
    }

    public override bool Equals(object obj)
    {
      return obj is PointD && Equals((PointD)obj);
    }

    public override int GetHashCode()
    {
      return x.GetHashCode() * 397 ^ y.GetHashCode();
    }

    public override string ToString()
    {
      // Uses the invariant culture so that the text does not change with the current culture.
      return string.Format(CultureInfo.InvariantCulture, "X:{0} Y:{1}", x, y);
    }
  }
}
