namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// Enumeration type describing the kind of a touch event.
  /// </summary>
  public enum TouchEventKind {
    /// <summary>
    /// The kinds of touch event, with None for no event.
    /// </summary>
    None,
    Moved,
    Down,
    Up,
    Entered,
    Exited,
    Tapped,
    LongPress,
    LostCapture
  }
}
