using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Model {
  /// <summary>
  /// Provider interface for determining how gaps on a path should be rendered.
  /// </summary>
  public interface IPathGapProvider {
    /// <summary>
    /// Gets the shape which should be used for a gap.
    /// </summary>
    /// <param name="context">The canvas context.</param>
    /// <returns>The shape to use.</returns>
    LabelAreaShape GetShape(ICanvasContext context);

    /// <summary>
    /// Gets the direction which should be used for a gap.
    /// </summary>
    /// <param name="context">The canvas context.</param>
    DirectionKind GetDirection(ICanvasContext context);

    /// <summary>
    /// Gets the offset of a gap.
    /// </summary>
    /// <param name="context">The canvas context.</param>
    double GetGapOffset(ICanvasContext context);

    /// <summary>
    /// Gets the length of a gap.
    /// </summary>
    /// <param name="context">The canvas context.</param>
    double GetGapLength(ICanvasContext context);

    /// <summary>
    /// Adds a gap between the given points to the path.
    /// </summary>
    /// <param name="context">The canvas context.</param>
    /// <param name="path">The path to modify.</param>
    /// <param name="startPoint">The start point of the gap.</param>
    /// <param name="endPoint">The end point of the gap.</param>
    /// <param name="gapLength">The length of the gap.</param>
    void ApplyGap(ICanvasContext context, GeneralPath path, PointD startPoint, PointD endPoint, double gapLength);
  }
}
