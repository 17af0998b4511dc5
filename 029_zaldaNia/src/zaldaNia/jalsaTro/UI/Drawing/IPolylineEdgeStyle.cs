namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// The polyline edge style: a path through the bends, drawn by the <see cref="BendPathEdgeRenderer"/>.
  /// </summary>
  public interface IPolylineEdgeStyle : IBendPathEdgeStyle
  {
  }
}
