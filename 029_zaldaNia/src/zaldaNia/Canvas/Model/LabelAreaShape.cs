using zaldaNia.Canvas.Drawing;

namespace zaldaNia.Canvas.Model {
  /// <summary>
  /// An enumeration of possibilities of rendering a gap on a path.
  /// </summary>
  /// <seealso cref="IPathGapProvider.GetShape"/>
  public enum LabelAreaShape {
    /// <summary>
    /// Ignores the bend hop and results in a direction change.
    /// </summary>
    Gap,
    /// <summary>
    /// Creates a rectangle with no size variation available.
    /// </summary>
    Rectangle,
    /// <summary>
    /// Creates a rectangle with size variation available.
    /// </summary>
    RectangleScaled,
    /// <summary>
    /// Creates two relative sides with no size variation regarding the graph scaling.
    /// </summary>
    TwoSides,
    /// <summary>
    /// Creates two relative sides with size variation regarding the graph scaling.
    /// </summary>
    TwoSidesScaled,
    /// <summary>
    /// Creates a circular or elliptic visualization with no size effects according to the graph size.
    /// </summary>
    Arc,
    /// <summary>
    /// Creates a circular or elliptic visualization with size effects according to the graph size.
    /// </summary>
    ArcScaled,
    /// <summary>
    /// Uses user defined drawing code.
    /// </summary>
    Custom
  }

  /// <summary>
  /// The direction of the gap shapes.
  /// </summary>
  public enum DirectionKind {
    /// <summary>
    /// The direction of the bend flows from the source to the target of the path.
    /// </summary>
    FlowRight,
    /// <summary>
    /// The direction of the bend flows from the target to the source of the path.
    /// </summary>
    FlowLeft,
    /// <summary>
    /// The horizontal direction of the bend flows from left to right, even if the path's flow is right to left.
    /// </summary>
    Positive,
    /// <summary>
    /// The horizontal direction of the bend flows from right to left, even if the path's flow is right to left.
    /// </summary>
    Negative,
    /// <summary>
    /// The direction always is flowing from left to right.
    /// </summary>
    Left,
    /// <summary>
    /// The direction always is flowing from right to left.
    /// </summary>
    Right,
    /// <summary>
    /// The direction always is flowing from top to bottom.
    /// </summary>
    Up,
    /// <summary>
    /// The direction always is flowing from bottom to top.
    /// </summary>
    Down
  }
}
