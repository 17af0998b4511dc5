/*
 * Hands out the path of a gap for a given paint context. It is asked again with each context, so
 * its answer may change from one paint to the next. Only this one query is declared.
 */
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
  /// The returned path may be null; callers must check.
  /// </summary>
  public interface IGapPathProvider
  {
      [CanBeNull]
      GeometryPath GetGapPath(IPaintContext canvasContext);
  }
}
