using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// Defines a grid snapper which can be looked up.
  /// Additionally, this interface defines properties related to the grid origin and the grid nodes.
  /// </summary>
  /// <typeparam name="T">The type of the items that get snapped.</typeparam>
  public interface IGridSnapper<T> {
    /// <summary>
    /// Gets the default horizontal grid width.
    /// </summary>
    double HorizontalGridWidth { get; }
    /// <summary>
    /// Gets the default vertical grid width.
    /// </summary>
    double VerticalGridWidth { get; }
    /// <summary>
    /// Gets the grid origin providing the origin of the grid.
    /// </summary>
    PointD GridOrigin { get; }
    /// <summary>
    /// Calculates the snap result for a given location.
    /// </summary>
    /// <param name="context">The input mode context.</param>
    /// <param name="item">The item that gets snapped.</param>
    /// <param name="point">The point providing the location that should be snapped. The value will be modified to
    /// match the snapped location.</param>
    /// <param name="xSnapPolicy">The snap policy to apply for the x coordinate.</param>
    /// <param name="ySnapPolicy">The snap policy to apply for the y coordinate.</param>
    /// <returns>Returns whether a snapping occured.</returns>
    bool SnapToGrid([NotNull] IInputModeContext context, T item, [NotNull] IMutablePoint point, SnapPolicy xSnapPolicy, SnapPolicy ySnapPolicy);
  }
}
