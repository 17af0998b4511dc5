namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// Determines input signals this mode will recognize as double click events.
  /// </summary>
  public enum ClickRecognitionMode {
    /// <summary>
    /// Only double click events are recognized.
    /// </summary>
    DoubleClickOnly,
    /// <summary>
    /// Double click events and initial single click events of a double click action are recognized.
    /// </summary>
    InitialSingleAndDoubleClick,
    /// <summary>
    /// Double click events and all single click events are recognized.
    /// </summary>
    BothSingleClicksAndDoubleClick,
  }
}
