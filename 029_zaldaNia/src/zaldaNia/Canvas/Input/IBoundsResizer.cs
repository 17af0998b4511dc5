using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// Performs interactive resizing of bounds.
  /// </summary>
  public interface IBoundsResizer
  {
    /// <summary>
    /// Gets the bounds that are resized.
    /// </summary>
    BoundingBox Bounds { get; }

    /// <summary>
    /// Called when a resize operation starts.
    /// </summary>
    void InitializeResize([NotNull] IInputModeContext inputModeContext);

    /// <summary>
    /// Called for each step of the resize operation.
    /// </summary>
    bool HandleResize([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);

    /// <summary>
    /// Called when the resize operation is cancelled.
    /// </summary>
    void CancelResize([NotNull] IInputModeContext inputModeContext, RectD originalBounds);

    /// <summary>
    /// Called when the resize operation has finished.
    /// </summary>
    void ResizeFinished([NotNull] IInputModeContext inputModeContext, RectD originalBounds, RectD newBounds);
  }
}
