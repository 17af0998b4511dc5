using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    /// Creates the node that results from dropping a dragged node onto the graph.
    /// </summary>
    public delegate INode NodeDropHandler([NotNull] IInputModeContext context, [NotNull] IGraph graph, [NotNull] INode draggedNode, RectD newNodeLayout);
}
