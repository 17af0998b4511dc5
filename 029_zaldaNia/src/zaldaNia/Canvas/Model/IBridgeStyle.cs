/*
 * Lets callers query a bridge's shape, direction, width and height for a canvas context, and then
 * draw the bridge into a path.
 */
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// Describes how bridges are drawn.
  /// </summary>
  public interface IBridgeStyle {
    /// <summary>
    /// Every query takes the current canvas context, so an implementation can answer differently
    /// for each context.
    /// </summary>
    BridgeShape GetBridgeShape(ICanvasContext context);
    FlowDirection GetBridgeDirection(ICanvasContext context);
    double GetBridgeWidth(ICanvasContext context);
    double GetBridgeHeight(ICanvasContext context);
    void DrawBridge(ICanvasContext context, GeneralPath path, PointD startPoint, PointD endPoint, double gapLength);
  }
}
