using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// Creates handles for a set of positions.
  /// </summary>
  public interface IHandleFactory {
    /// <summary>
    /// Gets the positions for which handles are available.
    /// </summary>
    HandlePositions GetHandlePositions(IInputModeContext inputModeContext);

    /// <summary>
    /// Creates the handle for the given position.
    /// </summary>
    [NotNull]
    IHandle CreateHandle(IInputModeContext inputModeContext, HandlePositions position);
  }
}
