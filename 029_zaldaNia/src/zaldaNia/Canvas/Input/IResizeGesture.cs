/*
 * Contract for resizing something by its bounds; the resize, cancel and finish calls each also get
 * the original bounds, so an implementation can measure every change against the starting
 * rectangle.
 */
using System.Windows.Media;
using zaldaNia.Support.Annotations;

using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Input
{
  public interface IResizeGesture
  {
      global::zaldaNia.Canvas.Geometry.IRectangle Bounds { get; }
      void InitializeResize([NotNull] IInputModeContext inputModeContext);
      bool HandleResize([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);
      void CancelResize([NotNull] IInputModeContext inputModeContext, RectD originalBounds);
      void ResizeFinished([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);
  }
}
