using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// Every value is queried with the paint context, so gap shape, direction, offset and spacing
  /// may differ from one paint to the next.
  /// </summary>
  public interface IPathGapStrategy
  {
      GapShape GetGapShape(IPaintContext context);
      FlowOrientation GetFlowDirection(IPaintContext context);
      double GetGapOffset(IPaintContext context);
      double GetGapSpacing(IPaintContext context);
      void ApplyGap(IPaintContext context, GeometryPath path, PointD startPoint, PointD endPoint, double gapLength);
  }
}
