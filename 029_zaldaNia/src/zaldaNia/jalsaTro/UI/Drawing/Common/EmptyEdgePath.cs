/*
 * A path measure for an edge path that has no segments, shared through one static instance: every
 * query fails with fixed fallback values, reports zero segments and gives a null path.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Windows;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing.Common
{
  /// <summary>
  /// Represents an empty edge path without any segments.
  /// </summary>
  [zaldaNia.jalsaTro.GraphML.Writer.SingletonSerialization]
  public sealed class EmptyEdgePath : IPathMeasure
  {
      // singleton instance
      public static readonly IPathMeasure Instance = new EmptyEdgePath();

      //the instance constructor is private to enforce singleton semantics
      private EmptyEdgePath() { }

      bool IPathMeasure.GetTangent(double ratio, out PointD p, out PointD tangent)
      {
          p = PointD.Origin;
          // Even on failure the tangent is a unit vector along the x axis rather than a zero
          // vector.
          tangent = new PointD(1, 0);
          return false;
      }

      bool IPathMeasure.GetTangent(int segmentIndex, double ratio, out PointD p, out PointD tangent)
      {
          p = PointD.Origin;
          tangent = new PointD(1, 0);
          return false;
      }

      int IPathMeasure.GetSegmentCount()
      {
          // With zero segments there is no real segment for any index, so the indexed GetTangent
          // fails whatever index it gets.
          return 0;
      }

      GeometryPath IPathMeasure.GetPath()
      {
          // Null, which the interface marks as allowed, stands for the missing path.
          return null;
      }
  }
}
