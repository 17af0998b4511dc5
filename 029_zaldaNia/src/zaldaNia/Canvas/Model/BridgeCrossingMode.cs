namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// Determines which crossing segments get bridges.
  /// </summary>
  public enum BridgeCrossingMode {
    /// <summary>
    /// Decides which of two crossing segments draws the bridge over the other.
    /// </summary>
    HorizontalBridgesVertical,
    VerticalBridgesHorizontal,
    MoreHorizontalBridgesLessHorizontal,
    MoreVerticalBridgesLessVertical
  }
}
