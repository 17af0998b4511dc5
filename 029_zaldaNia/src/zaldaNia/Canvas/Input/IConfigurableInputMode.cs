using System.Windows.Input;

using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// An input mode that can be enabled, disabled and given a controller.
  /// </summary>
  public interface IConfigurableInputMode : IInputMode {
    /// <summary>
    /// Gets or sets whether this mode is enabled.
    /// </summary>
    bool Enabled { get; set; }

    /// <summary>
    /// Gets the cursor this mode would like to show.
    /// </summary>
    [CanBeNull]
    Cursor PreferredCursor { get; }

    /// <summary>
    /// Sets the controller of this mode.
    /// </summary>
    InputModeController Controller { set; }
  }
}
