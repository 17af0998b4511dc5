using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// Defines the ability to query grid information and to snap a point to the grid.
  /// </summary>
  public interface IGridSnapper<T>
  {
    /// <summary>
    /// Gets the horizontal grid width.
    /// </summary>
    double HorizontalGridWidth { get; }

    /// <summary>
    /// Gets the vertical grid width.
    /// </summary>
    double VerticalGridWidth { get; }

    /// <summary>
    /// Gets the grid origin.
    /// </summary>
    /// <value>The grid origin.</value>
    PointD GridOrigin { get; }

    /// <summary>
    /// Snaps the given <paramref name="point"/> to the grid using the given snapping policies.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    /// <param name="item">The item to snap.</param>
    /// <param name="point">The point to snap.</param>
    /// <param name="xSnapPolicy">The snapping policy for the x coordinate.</param>
    /// <param name="ySnapPolicy">The snapping policy for the y coordinate.</param>
    bool SnapToGrid([NotNull] IInputModeContext context, T item, [NotNull] IMutablePoint point, SnapPolicy xSnapPolicy, SnapPolicy ySnapPolicy);
  }
}
