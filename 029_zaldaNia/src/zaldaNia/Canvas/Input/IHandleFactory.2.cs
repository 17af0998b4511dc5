using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// Creates handles for given positions.
  /// </summary>
  public interface IHandleFactory {
    /// <summary>
    /// Gets the positions for which handles are available.
    /// </summary>
    /// <param name="inputModeContext">Input mode context.</param>
    HandlePositions GetHandlePositions(IInputModeContext inputModeContext);

    /// <summary>
    /// Gets the handle for the given position.
    /// </summary>
    /// <param name="inputModeContext">Input mode context.</param>
    /// <param name="position">The position of the handle.</param>
    [NotNull]
    IHandle GetHandle(IInputModeContext inputModeContext, HandlePositions position);
  }
}
