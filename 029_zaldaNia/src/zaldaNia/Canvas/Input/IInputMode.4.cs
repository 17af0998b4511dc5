using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// An input mode that can be installed into a context.
  /// </summary>
  public interface IInputMode {
    /// <summary>
    /// Installs this mode into the given context.
    /// </summary>
    void Install([NotNull] IInputModeContext context);

    /// <summary>
    /// Tries to stop this mode.
    /// </summary>
    bool Stop();

    /// <summary>
    /// Cancels this mode.
    /// </summary>
    void Cancel();

    /// <summary>
    /// Uninstalls this mode from the given context.
    /// </summary>
    void Uninstall([NotNull] IInputModeContext context);
  }
}
