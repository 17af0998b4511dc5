using System;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// Handler for mouse input events.
  /// </summary>
  public delegate void InputEventHandler(object sender, CanvasMouseEventArgs te);

  /// <summary>
  /// Handler for input mode events.
  /// </summary>
  public delegate void InputModeEventHandler(object sender, InputModeEventArgs args);

  /// <summary>
  /// Handler for gesture events.
  /// </summary>
  public delegate void GestureEventHandler(object sender, CanvasGestureEventArgs me);

}
