namespace zaldaNia.Canvas.Model {
	/// <summary>
	/// Determines how bridges should be painted where horizontal and vertical lines overlap.
	/// </summary>
	public enum BridgeOrientationPolicy {
    /// <summary>
    /// Horizontal lines are drawn over vertical lines.
    /// </summary>
    HorizontalBridgesVertical,
    /// <summary>
    /// Vertical lines are drawn over horizontal lines.
    /// </summary>
    VerticalBridgesHorizontal,
    /// <summary>
    /// Non vertical lines are drawn over vertical lines.
    /// </summary>
    MoreHorizontalBridgesLessHorizontal,
    /// <summary>
    /// Non horizontal lines are drawn over horizontal lines.
    /// </summary>
    MoreVerticalBridgesLessVertical
	}
}
