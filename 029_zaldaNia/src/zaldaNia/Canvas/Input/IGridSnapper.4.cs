using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  ///   Provides information about the grid and snaps points to it.
  /// </summary>
  /// <typeparam name="T">The type of the item that is snapped.</typeparam>
  public interface IGridSnapper<T> 
  {
    /// <summary>
    /// Gets a value representing the horizontal grid width.
    /// </summary>
    /// <value>The width.</value>
    double HorizontalGridWidth { get; }

    /// <summary>
    /// Gets a value representing the vertical grid width.
    /// </summary>
    /// <value>The width.</value>
    double VerticalGridWidth { get; }

    /// <summary>
    /// Gets a value representing the origin point of the grid.
    /// </summary>
    /// <value>The origin point of the grid.</value>
    PointD GridOrigin { get; }

    /// <summary>
    /// Snaps the given point to to the grid according to the given snap policy.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="item">The item.</param>
    /// <param name="point">The point.</param>
    /// <param name="xSnapPolicy">The policy regarding the horizontal grid width.</param>
    /// <param name="ySnapPolicy">The policy regarding the vertical grid width.</param>
    /// <returns>Whether the point has been snapped.</returns>
    bool SnapToGrid([NotNull] IInputModeContext context, T item, [NotNull] MutablePointD point,
             SnapPolicy xSnapPolicy, SnapPolicy ySnapPolicy);
  }
}
