using System;
using System.Globalization;
using System.Reflection;

namespace zaldaNia.Canvas.Geometry.Structs
{
  /// <summary>
  /// An axis-parallel rectangle with double precision coordinates; a negative width or
  /// height makes it empty.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public struct RectD : IRectangle, IEquatable<RectD>
  {
    public static readonly RectD Empty = new RectD(0, 0, -1, -1);

    public static readonly RectD Infinite = new RectD(double.NegativeInfinity, double.NegativeInfinity,
                                                      double.PositiveInfinity, double.PositiveInfinity);

    private double x;
    private double y;
    private double width;
    private double height;

    public RectD(double x, double y, double width, double height)
    {
      this.x = x;
      this.y = y;
      this.width = width;
      this.height = height;
    }

    public RectD(PointD topLeft, SizeD size) : this(topLeft.X, topLeft.Y, size.Width, size.Height)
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

    public double Width
    {
      get { return width; }
      set { width = value; }
    }

    public double Height
    {
      get { return height; }
      set { height = value; }
    }

    public double MinX
    {
      get { return x; }
    }

    public double MinY
    {
      get { return y; }
    }

    public double MaxX
    {
      get { return x + width; }
    }

    public double MaxY
    {
      get { return y + height; }
    }

    public double CenterX
    {
      get { return x + width * 0.5; }
    }

    public double CenterY
    {
      get { return y + height * 0.5; }
    }

    public PointD Center
    {
      get { return new PointD(CenterX, CenterY); }
    }

    public PointD TopLeft
    {
      get { return new PointD(x, y); }
    }

    public PointD BottomRight
    {
      get { return new PointD(MaxX, MaxY); }
    }

    public PointD TopRight
    {
      get { return new PointD(MaxX, y); }
    }

    public PointD BottomLeft
    {
      get { return new PointD(x, MaxY); }
    }

    public SizeD Size
    {
      get { return new SizeD(width, height); }
    }

    public bool IsEmpty
    {
      get { return width < 0 || height < 0; }
    }

    public bool IsFinite
    {
      get
      {
        return !double.IsInfinity(x) && !double.IsInfinity(y) && !double.IsInfinity(width) &&
               !double.IsInfinity(height);
      }
    }

    public static RectD FromRectangle(IRectangle rectangle)
    {
      return new RectD(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    public static RectD FromCenter(PointD center, SizeD size)
    {
      return new RectD(center.X - size.Width * 0.5, center.Y - size.Height * 0.5, size.Width, size.Height);
    }

    public static RectD FromWpfRect(System.Windows.Rect rect)
    {
      return rect.IsEmpty ? Empty : new RectD(rect.X, rect.Y, rect.Width, rect.Height);
    }

    public System.Windows.Rect ToWpfRect()
    {
      return IsEmpty ? System.Windows.Rect.Empty : new System.Windows.Rect(x, y, width, height);
    }

    public System.Windows.Rect ToRect()
    {
      return ToWpfRect();
    }

    /// <summary>
    /// This rectangle as a shared, read-only <see cref="IRectangle"/>.
    /// </summary>
    public IRectangle ToSharedRectInterface()
    {
      return this;
    }

    public bool Contains(PointD point)
    {
      return !IsEmpty && point.X >= x && point.Y >= y && point.X <= MaxX && point.Y <= MaxY;
    }

    /// <summary>
    /// Whether the point lies in the rectangle grown by the given distance on each side.
    /// </summary>
    public bool Contains(PointD point, double eps)
    {
      return !IsEmpty && point.X >= x - eps && point.Y >= y - eps && point.X <= MaxX + eps && point.Y <= MaxY + eps;
    }

    public bool Intersects(RectD other)
    {
      if (IsEmpty || other.IsEmpty)
      {
        return false;
      }
      return other.x <= MaxX && other.MaxX >= x && other.y <= MaxY && other.MaxY >= y;
    }

    /// <summary>
    /// Grows the rectangle by <paramref name="insets"/> on each side; negative values shrink it.
    /// </summary>
    public RectD Inflate(double insets)
    {
      if (IsEmpty)
      {
        return this;
      }
      return new RectD(x - insets, y - insets, width + 2 * insets, height + 2 * insets);
    }

    /// <summary>
    /// Whether the segment from <paramref name="start"/> to <paramref name="end"/> meets this rectangle.
    /// </summary>
    public bool IntersectsSegment(PointD start, PointD end)
    {
      if (IsEmpty)
      {
        return false;
      }
      // Clips the segment's parameter range against the four sides (Liang-Barsky).
      double t0 = 0, t1 = 1;
      double dx = end.X - start.X, dy = end.Y - start.Y;
      return Clip(-dx, start.X - x, ref t0, ref t1) && Clip(dx, MaxX - start.X, ref t0, ref t1) &&
             Clip(-dy, start.Y - y, ref t0, ref t1) && Clip(dy, MaxY - start.Y, ref t0, ref t1);
    }

    private static bool Clip(double p, double q, ref double t0, ref double t1)
    {
      if (p == 0)
      {
        return q >= 0;
      }
      double r = q / p;
      if (p < 0)
      {
        if (r > t1) return false;
        if (r > t0) t0 = r;
      }
      else
      {
        if (r < t0) return false;
        if (r < t1) t1 = r;
      }
      return true;
    }

    /// <summary>
    /// Whether the oriented rectangle, grown by <paramref name="epsilon"/>, meets this rectangle:
    /// no axis of either rectangle separates them.
    /// </summary>
    public bool IntersectsOriented(IOrientedAnchor oriented, double epsilon)
    {
      if (IsEmpty)
      {
        return false;
      }
      // The up vector points from the anchor (bottom left) to the top left corner; the right
      // vector is perpendicular to it.
      double upLength = Math.Sqrt(oriented.UpX * oriented.UpX + oriented.UpY * oriented.UpY);
      double ux = upLength > 0 ? oriented.UpX / upLength : 0, uy = upLength > 0 ? oriented.UpY / upLength : -1;
      double rx = -uy, ry = ux;
      PointD anchor = new PointD(oriented.AnchorX, oriented.AnchorY);
      PointD[] corners =
        {
          anchor, anchor + new PointD(rx, ry) * oriented.Width,
          anchor + new PointD(rx, ry) * oriented.Width + new PointD(ux, uy) * oriented.Height,
          anchor + new PointD(ux, uy) * oriented.Height
        };
      RectD box = Inflate(epsilon);
      double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
      foreach (PointD corner in corners)
      {
        minX = Math.Min(minX, corner.X);
        minY = Math.Min(minY, corner.Y);
        maxX = Math.Max(maxX, corner.X);
        maxY = Math.Max(maxY, corner.Y);
      }
      if (maxX < box.x || minX > box.MaxX || maxY < box.y || minY > box.MaxY)
      {
        return false;
      }
      PointD[] boxCorners = { box.TopLeft, new PointD(box.MaxX, box.y), box.BottomRight, new PointD(box.x, box.MaxY) };
      return Overlaps(boxCorners, anchor, new PointD(rx, ry), oriented.Width) &&
             Overlaps(boxCorners, anchor, new PointD(ux, uy), oriented.Height);
    }

    private static bool Overlaps(PointD[] corners, PointD origin, PointD axis, double length)
    {
      double min = double.MaxValue, max = double.MinValue;
      foreach (PointD corner in corners)
      {
        double projection = (corner - origin).Dot(axis);
        min = Math.Min(min, projection);
        max = Math.Max(max, projection);
      }
      return max >= 0 && min <= length;
    }

    /// <summary>
    /// The bounds of this rectangle's corners after the transformation.
    /// </summary>
    public RectD TransformBounds(Matrix2D transform)
    {
      if (IsEmpty)
      {
        return this;
      }
      PointD[] corners = { TopLeft, new PointD(MaxX, y), BottomRight, new PointD(x, MaxY) };
      double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
      foreach (PointD corner in corners)
      {
        PointD p = transform.Transform(corner);
        minX = Math.Min(minX, p.X);
        minY = Math.Min(minY, p.Y);
        maxX = Math.Max(maxX, p.X);
        maxY = Math.Max(maxY, p.Y);
      }
      return new RectD(minX, minY, maxX - minX, maxY - minY);
    }

    /// <summary>
    /// Where the segment from <paramref name="inner"/>, inside, to <paramref name="outer"/>, outside,
    /// leaves this rectangle; null if it doesn't.
    /// </summary>
    public PointD? FindBoundaryIntersection(PointD inner, PointD outer)
    {
      double dx = outer.X - inner.X, dy = outer.Y - inner.Y;
      double t = double.MaxValue;
      if (dx > 0) t = Math.Min(t, (MaxX - inner.X) / dx);
      if (dx < 0) t = Math.Min(t, (x - inner.X) / dx);
      if (dy > 0) t = Math.Min(t, (MaxY - inner.Y) / dy);
      if (dy < 0) t = Math.Min(t, (y - inner.Y) / dy);
      if (t < 0 || t > 1)
      {
        return null;
      }
      return new PointD(inner.X + dx * t, inner.Y + dy * t);
    }

    /// <summary>The rectangle moved by <paramref name="delta"/>, as a stripe's bounds are moved to its node.</summary>
    public RectD Translate(PointD delta)
    {
      return new RectD(x + delta.X, y + delta.Y, width, height);
    }

    /// <summary>The rectangle grown by the insets on each side (see the operator with insets).</summary>
    public RectD InflateByInsets(InsetsD insets)
    {
      return this + insets;
    }

    /// <summary>
    /// The smallest rectangle that holds the rectangle and the point; an empty rectangle gives a
    /// rectangle of no size at the point.
    /// </summary>
    public static RectD operator +(RectD rectangle, PointD point)
    {
      if (rectangle.width < 0 || rectangle.height < 0)
      {
        return new RectD(point.X, point.Y, 0, 0);
      }
      var x = Math.Min(rectangle.X, point.X);
      var y = Math.Min(rectangle.Y, point.Y);
      var x2 = Math.Max(rectangle.MaxX, point.X);
      var y2 = Math.Max(rectangle.MaxY, point.Y);
      return new RectD(x, y, x2 - x, y2 - y);
    }

    /// <summary>
    /// The rectangle grown by the insets on each side; an empty rectangle stays empty.
    /// </summary>
    public static RectD operator +(RectD rectangle, InsetsD inset)
    {
      if (rectangle.width < 0 || rectangle.height < 0)
      {
        return rectangle;
      }
      var left = rectangle.X - inset.Left;
      var top = rectangle.Y - inset.Top;
      var right = rectangle.MaxX + inset.Right;
      var bottom = rectangle.MaxY + inset.Bottom;
      return new RectD(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// The union of the two rectangles; an empty one adds nothing.
    /// </summary>
    public static RectD operator +(RectD first, RectD second)
    {
      if (first.width < 0 || first.height < 0)
      {
        return second;
      }
      if (second.width < 0 || second.height < 0)
      {
        return first;
      }
      var x = Math.Min(first.X, second.X);
      var y = Math.Min(first.Y, second.Y);
      var x2 = Math.Max(first.MaxX, second.MaxX);
      var y2 = Math.Max(first.MaxY, second.MaxY);
      return new RectD(x, y, x2 - x, y2 - y);
    }

    public static explicit operator RectD(System.Windows.Rect rectangle)
    {
      return FromWpfRect(rectangle);
    }

    public static bool operator ==(RectD rectangle1, RectD rectangle2)
    {
      return rectangle1.x == rectangle2.x && rectangle1.y == rectangle2.y && rectangle1.width == rectangle2.width &&
             rectangle1.height == rectangle2.height;
    }

    public static bool operator !=(RectD rectangle1, RectD rectangle2)
    {
      return !(rectangle1 == rectangle2);
    }

    public bool Equals(RectD other)
    {
      return this == other;
    }

    public override bool Equals(object obj)
    {
      return obj is RectD && Equals((RectD)obj);
    }

    public override int GetHashCode()
    {
      return ((x.GetHashCode() * 397 ^ y.GetHashCode()) * 397 ^ width.GetHashCode()) * 397 ^ height.GetHashCode();
    }

    public override string ToString()
    {
      return string.Format(CultureInfo.InvariantCulture, "X:{0} Y:{1} W:{2} H:{3}", x, y, width, height);
    }
  }
}
