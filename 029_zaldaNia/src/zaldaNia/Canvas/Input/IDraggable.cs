using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// Interface for items that can be dragged.
  /// </summary>
  public interface IDraggable {
    /// <summary>
    /// Gets the <see cref="Location">location</see> for further coordinate projection.
    /// </summary>
    [NotNull]
    IPoint Location { get; }

    /// <summary>
    /// Called when the user moves the item.
    /// </summary>
    /// <param name="inputModeContext">The mode context.</param>
    /// <param name="originalLocation">The center location before the move.</param>
    /// <param name="newLocation">The center location after the move.</param>
    /// <returns>true iff Dragging the items can continue.</returns>
    bool HandleMove([NotNull] IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation);

    /// <summary>
    /// Called when the user cancels a drag.
    /// </summary>
    /// <param name="inputModeContext">The mode context.</param>
    /// <param name="originalLocation">The center location before the move.</param>
    void CancelDrag([NotNull] IInputModeContext inputModeContext, PointD originalLocation);

    /// <summary>
    /// Callback that is executed when the drag has finished.
    /// </summary>
    /// <param name="inputModeContext">The mode context.</param>
    /// <param name="originalLocation">The center location before the move.</param>
    /// <param name="newLocation">The center location after the move.</param>
    void DragFinished([NotNull] IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation);

    /// <summary>
    /// Initializes dragging.
    /// </summary>
    void InitializeDrag([NotNull] IInputModeContext inputModeContext);
  }
}
