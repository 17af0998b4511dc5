using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.UI.Model
{
    /// <summary>
    /// Handles a change of a node's layout; receives the layout before the change.
    /// </summary>
    public delegate void NodeLayoutChangedHandler(INode node, RectD oldLayout);
}
