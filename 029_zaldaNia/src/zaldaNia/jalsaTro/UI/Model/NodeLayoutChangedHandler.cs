using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Called when the layout of a node has changed.
  /// </summary>
  public delegate void NodeLayoutChangedHandler(INode node, RectD oldLayout);
}
