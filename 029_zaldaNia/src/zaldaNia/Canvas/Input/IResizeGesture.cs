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
  /// Every callback after InitializeResize receives the original bounds again, so an
  /// implementation does not have to keep them between calls.
  /// </summary>
  public interface IResizeGesture
  {
      global::zaldaNia.Canvas.Geometry.IRectangle Bounds { get; }
      void InitializeResize([NotNull] IInputModeContext inputModeContext);
      bool HandleResize([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);
      void CancelResize([NotNull] IInputModeContext inputModeContext, RectD originalBounds);
      void ResizeFinished([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);
  }
}
