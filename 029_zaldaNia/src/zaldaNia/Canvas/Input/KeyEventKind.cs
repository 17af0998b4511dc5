namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// Enumeration type describing the kind of a key event.
  /// </summary>
  public enum KeyEventKind {
    /// <summary>
    /// The kinds of key event, with None for no event.
    /// </summary>
    None,
    Pressed,
    Typed,
    Released
  }
}
