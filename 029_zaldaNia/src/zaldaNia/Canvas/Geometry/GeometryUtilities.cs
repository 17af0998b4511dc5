using System;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Geometry
{
  /// <summary>
  /// Hit tests, intersections and outlines of the ellipse and the rounded rectangle, as the shape
  /// node style draws them.
  /// </summary>
  public static class GeometryUtilities
  {
    /// <summary>
    /// Whether the point lies in the ellipse that fills the rectangle, grown by <paramref name="eps"/>.
    /// </summary>
    public static bool IsPointInEllipse(RectD bounds, PointD point, double eps)
    {
      double a = bounds.Width * 0.5 + eps;
      double b = bounds.Height * 0.5 + eps;
      if (a <= 0 || b <= 0)
      {
        return false;
      }
      double dx = (point.X - bounds.CenterX) / a;
      double dy = (point.Y - bounds.CenterY) / b;
      return dx * dx + dy * dy <= 1;
    }

    public static bool IsPointInRoundRect(PointD point, IRectangle bounds, double arcRadius)
    {
      return IsPointInRoundRect(point, bounds, arcRadius, 0);
    }

    /// <summary>
    /// Whether the point lies in the rectangle with corners rounded by <paramref name="arcRadius"/>,
    /// grown by <paramref name="eps"/>.
    /// </summary>
    public static bool IsPointInRoundRect(PointD point, IRectangle bounds, double arcRadius, double eps)
    {
      if (point.X < bounds.X - eps || point.Y < bounds.Y - eps ||
          point.X > bounds.X + bounds.Width + eps || point.Y > bounds.Y + bounds.Height + eps)
      {
        return false;
      }
      double r = CornerRadius(bounds, arcRadius);
      double cx = Math.Min(Math.Max(point.X, bounds.X + r), bounds.X + bounds.Width - r);
      double cy = Math.Min(Math.Max(point.Y, bounds.Y + r), bounds.Y + bounds.Height - r);
      if (cx == point.X || cy == point.Y)
      {
        return true;
      }
      double dx = point.X - cx;
      double dy = point.Y - cy;
      return dx * dx + dy * dy <= (r + eps) * (r + eps);
    }

    /// <summary>
    /// Where the segment from the inner to the outer point leaves the ellipse that fills the
    /// rectangle; null if it does not.
    /// </summary>
    public static PointD? GetEllipseIntersection(RectD bounds, PointD inner, PointD outer)
    {
      double a = bounds.Width * 0.5;
      double b = bounds.Height * 0.5;
      if (a <= 0 || b <= 0)
      {
        return null;
      }
      return LeaveEllipse(bounds.CenterX, bounds.CenterY, a, b, inner, outer);
    }

    /// <summary>
    /// Where the segment from the inner to the outer point leaves the rounded rectangle; null if it
    /// does not.
    /// </summary>
    public static PointD? GetRoundRectIntersection(PointD inner, PointD outer, IRectangle bounds, double arcRadius)
    {
      RectD rect = new RectD(bounds.X, bounds.Y, bounds.Width, bounds.Height);
      PointD? onRect = rect.FindBoundaryIntersection(inner, outer);
      if (onRect == null)
      {
        return null;
      }
      double r = CornerRadius(bounds, arcRadius);
      PointD p = onRect.Value;
      double cx = Math.Min(Math.Max(p.X, rect.X + r), rect.MaxX - r);
      double cy = Math.Min(Math.Max(p.Y, rect.Y + r), rect.MaxY - r);
      if (cx == p.X || cy == p.Y || r <= 0)
      {
        return p;
      }
      return LeaveEllipse(cx, cy, r, r, inner, outer);
    }

    /// <summary>
    /// The outline of the rectangle with corners rounded by <paramref name="arcRadius"/>, clockwise
    /// from the top left.
    /// </summary>
    public static GeometryPath CreateRoundedRectPath(double x, double y, double width, double height, double arcRadius)
    {
      double r = Math.Max(0, Math.Min(arcRadius, Math.Min(width, height) * 0.5));
      GeometryPath path = new GeometryPath(10);
      path.MoveTo(x + r, y);
      path.LineTo(x + width - r, y);
      path.QuadTo(x + width, y, x + width, y + r);
      path.LineTo(x + width, y + height - r);
      path.QuadTo(x + width, y + height, x + width - r, y + height);
      path.LineTo(x + r, y + height);
      path.QuadTo(x, y + height, x, y + height - r);
      path.LineTo(x, y + r);
      path.QuadTo(x, y, x + r, y);
      path.Close();
      return path;
    }

    private static double CornerRadius(IRectangle bounds, double arcRadius)
    {
      return Math.Max(0, Math.Min(arcRadius, Math.Min(bounds.Width, bounds.Height) * 0.5));
    }

    /// <summary>
    /// The last point of the segment on the ellipse around (cx, cy) with half axes a and b.
    /// </summary>
    private static PointD? LeaveEllipse(double cx, double cy, double a, double b, PointD inner, PointD outer)
    {
      double dx = outer.X - inner.X;
      double dy = outer.Y - inner.Y;
      double ix = inner.X - cx;
      double iy = inner.Y - cy;
      double qa = dx * dx / (a * a) + dy * dy / (b * b);
      double qb = 2 * (ix * dx / (a * a) + iy * dy / (b * b));
      double qc = ix * ix / (a * a) + iy * iy / (b * b) - 1;
      double disc = qb * qb - 4 * qa * qc;
      if (qa == 0 || disc < 0)
      {
        return null;
      }
      double t = (-qb + Math.Sqrt(disc)) / (2 * qa);
      if (t < 0 || t > 1)
      {
        return null;
      }
      return new PointD(inner.X + dx * t, inner.Y + dy * t);
    }
  }
}
