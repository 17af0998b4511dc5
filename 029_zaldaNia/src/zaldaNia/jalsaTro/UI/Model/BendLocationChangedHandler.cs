using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Called when the location of a bend has changed.
  /// </summary>
  public delegate void BendLocationChangedHandler(IBend bend, PointD oldLocation);
}
