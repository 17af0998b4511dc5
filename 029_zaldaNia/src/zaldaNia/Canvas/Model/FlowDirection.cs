namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// Describes the direction in which bridges are oriented.
  /// </summary>
  public enum FlowDirection {
    /// <summary>
    /// The directions in which a bridge can be oriented.
    /// </summary>
    FlowRight,
    FlowLeft,
    Positive,
    Negative,
    Left,
    Right,
    Up,
    Down
  }
}
