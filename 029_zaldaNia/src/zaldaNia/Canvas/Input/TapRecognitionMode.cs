namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// Determines input signals this mode will recognize as double tap events.
  /// </summary>
  public enum TapRecognitionMode {
    /// <summary>
    /// Only double tap events are recognized.
    /// </summary>
    DoubleTapOnly,
    /// <summary>
    /// Double tap events and initial single tap events of a double tap action are recognized.
    /// </summary>
    InitialSingleAndDoubleTap,
    /// <summary>
    /// Double tap events and all single tap events are recognized.
    /// </summary>
    BothSingleTapsAndDoubleTap,
  }
}
