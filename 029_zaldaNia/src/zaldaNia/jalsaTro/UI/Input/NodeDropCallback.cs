using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
    /// <summary>
    ///   Callback for dragging a node when the drop target
    ///   changes dynamically during the drag process.
    /// </summary>
    /// <param name="context">
    /// the context the callback is invoked from
    /// </param>
    /// <param name="graph">
    ///   the graph
    /// </param>
    /// <param name="draggedNode">
    ///   the node that is dragged around
    /// </param>
    /// <param name="newNodeLayout">
    ///   the new position of the node
    /// </param>
    /// <returns>
    ///   the new parent node (i.e. new drop target)
    /// </returns>
    public delegate INode NodeDropCallback([NotNull] IInputModeContext context, [NotNull] IGraph graph, [NotNull] INode draggedNode, RectD newNodeLayout);
}
