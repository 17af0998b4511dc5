using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// A drag handle whose position can be set directly.
  /// </summary>
  public interface IPositionHandle : IDragHandle {
    /// <summary>
    /// Sets the location of this handle instance to a new value.
    /// </summary>
    /// <param name="location">The new location.</param>
    void SetPosition(PointD location);
  }
}
