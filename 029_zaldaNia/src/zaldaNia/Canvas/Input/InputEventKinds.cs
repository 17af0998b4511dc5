using System;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// The kinds of mouse input events.
  /// </summary>
  public enum InputEventKind {
    /// <summary>No event.</summary>
    None = 0,
    /// <summary>The mouse has been moved.</summary>
    Moved = 1,
    /// <summary>The mouse has been dragged.</summary>
    Dragged = 2,
    /// <summary>A button has been pressed.</summary>
    Pressed = 3,
    /// <summary>A button has been released.</summary>
    Released = 4,
    /// <summary>The mouse has entered the control.</summary>
    Entered = 5,
    /// <summary>The mouse has exited the control.</summary>
    Exited = 6,
    /// <summary>The mouse wheel has been turned.</summary>
    WheelTurned = 7,
    /// <summary>A button has been clicked.</summary>
    Clicked = 8,
    /// <summary>The mouse capture has been lost.</summary>
    LostCapture = 9
  }

  /// <summary>
  /// The kinds of touch input events.
  /// </summary>
  public enum TouchInputKind {
    /// <summary>No event.</summary>
    None = 0,
    /// <summary>The touch point has been moved.</summary>
    Moved = 1,
    /// <summary>The touch point went down.</summary>
    Down = 2,
    /// <summary>The touch point went up.</summary>
    Up = 3,
    /// <summary>The touch point has entered the control.</summary>
    Entered = 4,
    /// <summary>The touch point has exited the control.</summary>
    Exited = 5,
    /// <summary>A tap has occurred.</summary>
    Tapped = 6,
    /// <summary>A long press has occurred.</summary>
    LongPress = 7,
    /// <summary>The touch capture has been lost.</summary>
    LostCapture = 8
  }

  /// <summary>
  /// The kinds of keyboard events.
  /// </summary>
  public enum KeyboardEventKind {
    /// <summary>No event.</summary>
    None = 0,
    /// <summary>A key has been pressed.</summary>
    Pressed = 1,
    /// <summary>A key has been typed.</summary>
    Typed = 2,
    /// <summary>A key has been released.</summary>
    Released = 3
  }

  /// <summary>
  /// The input devices for which a feature is available.
  /// </summary>
  [Flags]
  public enum InputDeviceKinds {
    /// <summary>No device.</summary>
    Never = 0,
    /// <summary>The mouse.</summary>
    Mouse = 1,
    /// <summary>Touch input.</summary>
    Touch = 2,
    /// <summary>All devices.</summary>
    Always = 3
  }

  /// <summary>
  /// Determines how taps are recognized.
  /// </summary>
  public enum TapRecognitionMode {
    /// <summary>Only double taps are recognized.</summary>
    DoubleTapOnly = 0,
    /// <summary>The initial single tap and the double tap are recognized.</summary>
    InitialSingleAndDoubleTap = 1,
    /// <summary>Both single taps and the double tap are recognized.</summary>
    BothSingleTapsAndDoubleTap = 2
  }
}
