using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// Renders bridges where paths cross.
  /// </summary>
  public interface IBridgeRenderer
  {
    /// <summary>
    /// Gets the shape of the bridges.
    /// </summary>
    BridgeShape GetBridgeShape(CanvasDrawingContext context);

    /// <summary>
    /// Gets the direction in which the bridges are drawn.
    /// </summary>
    FlowDirection GetBridgeDirection(CanvasDrawingContext context);

    /// <summary>
    /// Gets the width of a bridge.
    /// </summary>
    double GetBridgeWidth(CanvasDrawingContext context);

    /// <summary>
    /// Gets the height of a bridge.
    /// </summary>
    double GetBridgeHeight(CanvasDrawingContext context);

    /// <summary>
    /// Draws a bridge between the given points.
    /// </summary>
    void DrawBridge(CanvasDrawingContext context, DrawingVisual path, PointD startPoint, PointD endPoint, double gapLength);
  }

  /// <summary>
  /// Determines which paths bridge over which.
  /// </summary>
  public enum BridgeOrientation
  {
    /// <summary>
    /// The last two values pick the bridging path by comparing slopes, while the first two use
    /// fixed axes.
    /// </summary>
    HorizontalBridgesVertical = 0,
    VerticalBridgesHorizontal = 1,
    MoreHorizontalBridgesLessHorizontal = 2,
    MoreVerticalBridgesLessVertical = 3
  }

  /// <summary>
  /// The direction in which a bridge is drawn.
  /// </summary>
  public enum FlowDirection
  {
    /// <summary>
    /// A zero or default value means FlowRight.
    /// </summary>
    FlowRight = 0,
    FlowLeft = 1,
    Positive = 2,
    Negative = 3,
    Left = 4,
    Right = 5,
    Up = 6,
    Down = 7
  }

  /// <summary>
  /// The shape of a bridge.
  /// </summary>
  public enum BridgeShape
  {
    /// <summary>
    /// Each scaled variant directly follows its unscaled shape, except that Gap has no scaled form;
    /// Custom is last.
    /// </summary>
    Gap = 0,
    Rectangle = 1,
    RectangleScaled = 2,
    TwoSides = 3,
    TwoSidesScaled = 4,
    Arc = 5,
    ArcScaled = 6,
    Custom = 7
  }
}
