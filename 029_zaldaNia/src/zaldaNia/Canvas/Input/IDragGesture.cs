/*
 * Contract for dragging something whose current location is exposed as a point; the move, cancel
 * and finish calls each also get the original location, so an implementation can work relative to
 * where the drag began.
 */
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support.Annotations;

using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Input
{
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
