using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// An element that can be dragged interactively.
  /// </summary>
  public interface IDragHandle {
    /// <summary>
    /// Gets the current location of this handle.
    /// </summary>
    [NotNull]
    HandleLocation Location { get; }

    /// <summary>
    /// Called when a drag starts.
    /// </summary>
    void InitializeDrag([NotNull] IInputModeContext inputModeContext);

    /// <summary>
    /// Called for each step of the drag.
    /// </summary>
    bool HandleMove([NotNull] IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation);

    /// <summary>
    /// Called when the drag is cancelled.
    /// </summary>
    void CancelDrag([NotNull] IInputModeContext inputModeContext, PointD originalLocation);

    /// <summary>
    /// Called when the drag has finished.
    /// </summary>
    void DragFinished([NotNull] IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation);
  }
}
