using System.Windows.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using CanvasControl=zaldaNia.Canvas.CanvasControl;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// The basic interface for input modes. 
  /// </summary>
  public interface IInputMode
  {
    /// <summary>
    /// Installs this input mode into the given context.
    /// </summary>
    /// <param name="context">The current context.</param>
    void Install([NotNull] IInputModeContext context);

    /// <summary>
    /// Stops the current operation of this input mode.
    /// </summary>
    /// <returns><see langword="true" /> if the input mode could be stopped.</returns>
    bool Stop();

    /// <summary>
    /// Resets this input mode.
    /// </summary>
    void Reset();

    /// <summary>
    /// Uninstalls this input mode from the given context.
    /// </summary>
    /// <param name="context">The current context.</param>
    void Uninstall([NotNull] IInputModeContext context);
  }

  /// <summary>
  /// An input mode that can be enabled, disabled and driven by a controller.
  /// </summary>
  public interface IControllableInputMode : IInputMode
  {
    /// <summary>
    /// Indicates whether this input mode should receive events or not.
    /// </summary>
    bool Enabled { get; set; }

    /// <summary>
    /// Gets the preferred cursor for the current input mode.
    /// </summary>
    [CanBeNull]
    Cursor PreferredCursor { get; }

    /// <summary>
    /// Sets the controller of this input mode.
    /// </summary>
    InputController Controller { set; }
  }


  /// <summary>
  /// Extends <see cref="ILookup"/> with the context of an <see cref="IInputMode"/>.
  /// </summary>
  public interface IInputModeContext : ILookup
  {
    /// <summary>
    /// Returns the canvas associated with this input mode.
    /// </summary>
    [CanBeNull]
    CanvasControl CanvasControl { get; }

    /// <summary>
    /// Gets the input mode that installed this input mode
    /// </summary>
    [CanBeNull]
    IInputMode ParentInputMode { get; }
  }  
}
