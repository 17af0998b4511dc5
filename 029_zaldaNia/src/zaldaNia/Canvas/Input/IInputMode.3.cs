using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// Interface for input modes that can be installed into a canvas.
  /// </summary>
  /// <remarks>
  /// The input mode handles occurring canvas events once it has been installed.
  /// </remarks>
  public interface IInputMode {
    /// <summary>
    /// Installs this mode using the given <see cref="IInputModeContext">mode context</see>.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    void Install([NotNull] IInputModeContext context);

    /// <summary>
    /// Stops the current editing of this mode.
    /// </summary>
    /// <returns>Whether the mode has been stopped.</returns>
    bool Stop();

    /// <summary>
    /// Resets this mode to its initial state.
    /// </summary>
    void Reset();

    /// <summary>
    /// Uninstalls this mode from the given context.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    void Uninstall([NotNull] IInputModeContext context);
  }
}
