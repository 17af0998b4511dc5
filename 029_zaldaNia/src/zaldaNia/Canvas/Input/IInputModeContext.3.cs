using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// The context in which an input mode is installed.
  /// </summary>
  public interface IInputModeContext : ILookup {
    /// <summary>
    /// Gets the canvas control the mode works on.
    /// </summary>
    [CanBeNull]
    CanvasControl CanvasControl { get; }

    /// <summary>
    /// Gets the parent input mode.
    /// </summary>
    [CanBeNull]
    IInputMode ParentInputMode { get; }
  }
}
