using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{  
  /// <summary>
  /// Interface for objects that can be dragged within a canvas.
  /// </summary>
  public interface IDragHandler
  {

    /// <summary>
    /// Gets the current location of this instance.
    /// </summary>
    [NotNull]
    IPoint Location { get; }

    /// <summary>
    /// Initializes the dragging of the handle.
    /// </summary>
    /// <param name="inputModeContext">The current input mode context.</param>
    void InitializeDrag([NotNull] IInputModeContext inputModeContext);
    
    /// <summary>
    /// Gets called when a drag should be handled.
    /// </summary>
    /// <param name="inputModeContext">The current input mode context.</param>
    /// <param name="originalLocation">The original location.</param>
    /// <param name="newLocation">The new location.</param>
    /// <returns><see langword="true" /> if the location was changed; <see langword="false" /> otherwise.</returns>
    /// <seealso cref="DragFinished" />
    bool HandleMove([NotNull] IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation);

    /// <summary>
    /// Cancels the dragging of the handle and resets its value to the original location.
    /// </summary>
    /// <param name="inputModeContext">The current context.</param>
    /// <param name="originalLocation">The start position of the handle.</param>
    void CancelDrag([NotNull] IInputModeContext inputModeContext, PointD originalLocation);

    /// <summary>
    /// Finishes the drag of the handle.
    /// </summary>
    /// <param name="inputModeContext">The current input mode context.</param>
    /// <param name="originalLocation">The original location.</param>
    /// <param name="newLocation">The new location.</param>
    /// <seealso cref="HandleMove" />
    void DragFinished([NotNull] IInputModeContext inputModeContext, PointD originalLocation, PointD newLocation);
  }

  /// <summary>
  /// A drag handler whose position can be set directly.
  /// </summary>
  public interface IPositionHandler : IDragHandler
  {
    /// <summary>
    /// Sets the position to the given location.
    /// </summary>
    void SetPosition(PointD location);
  }

}
