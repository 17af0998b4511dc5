using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// Interface for items that can be resized.
  /// </summary>
  public interface IResizable {
    /// <summary>
    /// Gets the <see cref="Bounds">bounds</see> of the item.
    /// </summary>
    IRectangle Bounds { get; }

    /// <summary>
    /// Called when the resize gesture is started.
    /// </summary>
    /// <param name="inputModeContext">The current mode context.</param>
    void InitializeResize([NotNull] IInputModeContext inputModeContext);

    /// <summary>
    /// Called when the item should be resized.
    /// </summary>
    /// <param name="inputModeContext">The current mode context.</param>
    /// <param name="originalBounds">The original bounds.</param>
    /// <param name="newBounds">The new bounds.</param>
    /// <returns>Whether the item has been resized.</returns>
    bool HandleResize([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);

    /// <summary>
    /// Cancels the resizing.
    /// </summary>
    /// <seealso cref="IDraggable.CancelDrag"/>
    /// <param name="inputModeContext">The current mode context.</param>
    /// <param name="originalBounds">The original bounds.</param>
    void CancelResize([NotNull] IInputModeContext inputModeContext, RectD originalBounds);

    /// <summary>
    /// Callback that is executed when the resizing has finished.
    /// </summary>
    /// <seealso cref="IDraggable.DragFinished"/>
    /// <param name="inputModeContext">The current mode context.</param>
    /// <param name="originalBounds">The original bounds.</param>
    /// <param name="newBounds">The new bounds.</param>
    void ResizeFinished([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);
  }
}
