namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// The shapes a bridge can have.
  /// </summary>
  public enum BridgeShape {
    /// <summary>
    /// The shapes a bridge can take, with Custom for a shape the style draws itself.
    /// </summary>
    Gap,
    Rectangle,
    RectangleScaled,
    TwoSides,
    TwoSidesScaled,
    Arc,
    ArcScaled,
    Custom
  }
}
