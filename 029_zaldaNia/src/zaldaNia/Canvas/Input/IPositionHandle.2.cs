using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// A draggable item whose position can be set directly.
  /// </summary>
  public interface IPositionHandle : IDraggable {
    /// <summary>
    /// Sets the position to the given location.
    /// </summary>
    /// <param name="location">The new location.</param>
    void SetPosition(PointD location);
  }
}
