using System;
using zaldaNia.Geometry;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Helper methods that append curved segments to a <see cref="GeneralPath"/>.
  /// </summary>
  internal class PathCurves
  {
    private PathCurves() {
    }

    /// <summary>
    /// Appends a cubic curve from the start point to the end point that rounds the corner between them.
    /// </summary>
    internal static void AppendRoundedCorner(GeneralPath path, double factor, double startX, double startY, double cornerX, double cornerY, double endX, double endY) {
      // Both vectors point toward the corner: one from the start and one from the end.
      double dx1 = cornerX - startX;
      double dy1 = cornerY - startY;
      double dx2 = cornerX - endX;
      double dy2 = cornerY - endY;
      double length1 = Math.Sqrt(dx1 * dx1 + dy1 * dy1);
      double length2 = Math.Sqrt(dx2 * dx2 + dy2 * dy2);
      // Zero-length legs divide by zero and give NaN control points.
      double angle = Math.Acos((dx1 * dx2 + dy1 * dy2) / (length1 * length2));
      if (angle > Math.PI / 2) {
        angle = Math.PI - angle;
      }
      // The handle is 4/3·tan(θ/4) times the factor, the usual cubic arc approximation; a 90°
      // corner gives about 0.552 times the factor.
      double tangent = Math.Tan(angle * 0.25);
      double handle = 4 * tangent / 3 * factor;
      path.CubicTo(startX + handle * dx1 / length1, startY + handle * dy1 / length1, endX + handle * dx2 / length2, endY + handle * dy2 / length2, endX, endY);
    }

    /// <summary>
    /// Appends a quarter circle arc from the start point to the end point.
    /// </summary>
    internal static void AppendQuarterArc(GeneralPath path, double startX, double startY, double endX, double endY) {
      double dx = endX - startX;
      double dy = endY - startY;
      // The chord of a quarter circle is r·√2, so the radius is the chord times 1/√2.
      double radius = Length(dx, dy) * 0.7071067811865475;
      double normalX = -dy;
      double normalY = dx;
      // The center is offset from the chord midpoint by half the left normal, which makes the arc
      // turn consistently to one side.
      double centerX = startX + 0.5 * (dx - normalX);
      double centerY = startY + 0.5 * (dy - normalY);
      double startDx = endX - centerX;
      double startDy = endY - centerY;
      double startScale = radius / Length(startDx, startDy);
      double endDx = startX - centerX;
      double endDy = startY - centerY;
      double endScale = radius / Length(endDx, endDy);
      // 0.5523 is the cubic control distance for a quarter circle, given as a fraction of the
      // radius.
      double control1X = startX + 0.552284749830794 * startScale * startDx;
      double control1Y = startY + 0.552284749830794 * startScale * startDy;
      double control2X = endX + 0.552284749830794 * endScale * endDx;
      double control2Y = endY + 0.552284749830794 * endScale * endDy;
      path.CubicTo(control1X, control1Y, control2X, control2Y, endX, endY);
    }

    private static double Length(double dx, double dy) {
      return Math.Sqrt(dx * dx + dy * dy);
    }
  }
}
