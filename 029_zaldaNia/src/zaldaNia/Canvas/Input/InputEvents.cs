using System;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// The phase of a key or button press.
  /// </summary>
  public enum PressPhase
  {
    /// <summary>
    /// None is zero, so a default-initialized phase reads as None.
    /// </summary>
    None = 0,
    Pressed = 1,
    Typed = 2,
    Released = 3
  }

  /// <summary>
  /// The input devices to which a feature applies.
  /// </summary>
  [Flags]
  public enum InputDevices
  {
    Never = 0,
    Mouse = 1,
    Touch = 2,
    /// <summary>
    /// Always is Mouse | Touch, so a flag test for either device succeeds against it; Never is zero
    /// and matches no device.
    /// </summary>
    Always = 3
  }

  /// <summary>
  /// The kinds of pointer events.
  /// </summary>
  public enum PointerEventKind
  {
    None = 0,
    Moved = 1,
    Down = 2,
    Up = 3,
    Entered = 4,
    Exited = 5,
    Tapped = 6,
    LongPress = 7,
    LostCapture = 8
  }

  /// <summary>
  /// The kinds of input events.
  /// </summary>
  public enum InputEventKind
  {
    /// <summary>
    /// These values differ from PointerEventKind for the same names, so the two enums must not be
    /// cast into each other.
    /// </summary>
    None = 0,
    Moved = 1,
    Dragged = 2,
    Pressed = 3,
    Released = 4,
    Entered = 5,
    Exited = 6,
    WheelTurned = 7,
    Clicked = 8,
    LostCapture = 9
  }

  /// <summary>
  /// Determines which clicks activate a feature.
  /// </summary>
  public enum ClickActivationPolicy
  {
    /// <summary>
    /// Zero is the default, so an unset policy activates on double clicks only.
    /// </summary>
    DoubleClickOnly = 0,
    InitialSingleAndDoubleClick = 1,
    BothSingleClicksAndDoubleClick = 2
  }

  /// <summary>
  /// Determines which taps activate a feature.
  /// </summary>
  public enum TapActivationPolicy
  {
    DoubleTapOnly = 0,
    InitialSingleAndDoubleTap = 1,
    BothSingleTapsAndDoubleTap = 2
  }

  /// <summary>
  /// Decides whether an event is accepted.
  /// </summary>
  public interface IEventFilter
  {
    /// <summary>
    /// Returns whether the given event is accepted.
    /// </summary>
    bool Filter( object eventSource, EventArgs eventArg );
  }

  /// <summary>
  /// A delegate for pointer events.
  /// </summary>
  public delegate void PointerEventHandler( object sender, MouseInputEventArgs me );

}
