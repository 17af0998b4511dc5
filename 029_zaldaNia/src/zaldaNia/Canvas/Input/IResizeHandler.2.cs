using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// Interface for objects that can be resized within a canvas.
  /// </summary>
  public interface IResizeHandler
  {
    /// <summary>
    /// Gets the bounds of this instance. 
    /// </summary>
    BoundsRect Bounds { get; }

    /// <summary>
    /// Initializes the resizing.
    /// </summary>
    /// <param name="inputModeContext">The current input mode context.</param>
    void InitializeResize([NotNull] IInputModeContext inputModeContext);

    /// <summary>
    /// Gets called when a resize should be handled.
    /// </summary>
    /// <param name="inputModeContext">The current input mode context.</param>
    /// <param name="originalBounds">The original bounds.</param>
    /// <param name="newBounds">The new bounds.</param>
    /// <returns><see langword="true" /> if the bounds were changed; <see langword="false" /> otherwise.</returns>
    bool HandleResize([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);

    /// <summary>
    /// Cancels the resizing and resets to the original bounds.
    /// </summary>
    /// <param name="inputModeContext">The current input mode context.</param>
    /// <param name="originalBounds">The original bounds.</param>
    void CancelResize([NotNull] IInputModeContext inputModeContext, RectD originalBounds);

    /// <summary>
    /// Finishes the resizing.
    /// </summary>
    /// <param name="inputModeContext">The current input mode context.</param>
    /// <param name="originalBounds">The bounds before the resizing started.</param>
    /// <param name="newBounds">The new bounds.</param>
    /// <seealso cref="HandleResize" />
    void ResizeFinished([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);

  }
}
