using System;

namespace zaldaNia.Canvas.Input
{

  /// <summary>
  /// The kind of a pointer event.
  /// </summary>
  public enum PointerEventKind
  {
    /// <summary>
    /// No event.
    /// </summary>
    None,

    /// <summary>
    /// The pointer has been moved.
    /// </summary>
    Moved,

    /// <summary>
    /// This is the mouse down event.
    /// </summary>
    Down,

    /// <summary>
    /// This event indicates a mouse button release.
    /// </summary>
    Up,

    /// <summary>
    /// The pointer has entered the control.
    /// </summary>
    Entered,

    /// <summary>
    /// The pointer has exited the control.
    /// </summary>
    Exited,

    /// <summary>
    /// This event indicates a tap.
    /// </summary>
    Tapped,

    /// <summary>
    /// This event indicates a long press.
    /// </summary>
    LongPress,

    /// <summary>
    /// This event indicates that the control lost its capture.
    /// </summary>
    LostCapture
  }


  /// <summary>
  /// Interface for components that handle events.
  /// </summary>
  public interface IInputHandler
  {

    /// <summary>
    /// Handles the given event.
    /// </summary>
    /// <param name="eventSource">The source of the event.</param>
    /// <param name="eventArg">The arguments of the event.</param>
    bool HandleEvent(Object eventSource, EventArgs eventArg);
  }
}
