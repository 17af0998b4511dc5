using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// The context in which an input mode works.
  /// </summary>
  public interface IInputModeContext : ILookupProvider {
    /// <summary>
    /// Gets the canvas control.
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
