/*
 * Declares a callback for node layout changes that receives the node and its bounds before the
 * change.
 */
namespace zaldaNia.jalsaTro.UI.Model
{
    public delegate void NodeLayoutChangedHandler(INode node, Canvas.Geometry.Structs.RectD oldLayout);
}
