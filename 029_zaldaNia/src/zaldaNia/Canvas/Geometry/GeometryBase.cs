namespace zaldaNia.Canvas.Geometry
{
  /// <summary>
  /// A rectangle whose position, size and bounds can be changed, such as a node's layout.
  /// </summary>
  public interface GeometryBase : IRectangle, IMutablePoint, IMutableSize, IRectangleSetter
  {
  }
}
