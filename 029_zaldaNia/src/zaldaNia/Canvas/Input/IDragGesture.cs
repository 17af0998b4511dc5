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

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// As with resizing, each call after InitializeDrag carries the original location, so
  /// cancelling can restore it without cached state.
  /// </summary>
  public interface IDragGesture
  {
      [NotNull]
      IPoint Location { get; }
      void InitializeDrag([NotNull] IInputModeContext inputModeContext);
      bool HandleMove([NotNull] IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation);
      void CancelDrag([NotNull] IInputModeContext inputModeContext, PointD originalLocation);
      void DragFinished([NotNull] IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation);
  }
}
