/*
 * Per paint context, describes how gaps along a path look, where they start and how far apart they
 * are, and applies a gap of a given length between two points to a geometry path.
 */
using zaldaNia.Canvas.Drawing;

using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Model
{
  public interface IPathGapStrategy
  {
      GapShape GetGapShape(IPaintContext context);
      FlowOrientation GetFlowDirection(IPaintContext context);
      double GetGapOffset(IPaintContext context);
      double GetGapSpacing(IPaintContext context);
      void ApplyGap(IPaintContext context, GeometryPath path, PointD startPoint, PointD endPoint, double gapLength);
  }
}
