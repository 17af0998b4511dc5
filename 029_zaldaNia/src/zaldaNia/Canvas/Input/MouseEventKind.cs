namespace zaldaNia.Canvas.Input 
{
  /// <summary>
  /// Enumeration type describing the kind of a mouse event.
  /// </summary>
  public enum MouseEventKind
  {
    /// <summary>
    /// No mouse event.
    /// </summary>
    None,
    /// <summary>
    /// A mouse moved event.
    /// </summary>
    Moved,
    /// <summary>
    /// A mouse dragged event.
    /// </summary>
    Dragged,
    /// <summary>
    /// A mouse pressed event.
    /// </summary>
    Pressed,
    /// <summary>
    /// A mouse released event.
    /// </summary>
    Released,
    /// <summary>
    /// A mouse enter event.
    /// </summary>
    Entered,
    /// <summary>
    /// A mouse exit event.
    /// </summary>
    Exited,
    /// <summary>
    /// A mouse wheel turned event.
    /// </summary>
    WheelTurned,
    /// <summary>
    /// A mouse click event.
    /// </summary>
    Clicked,
    /// <summary>
    /// A mouse lost capture event.
    /// </summary>
    LostCapture
  }
}
