/*
 * The callback that creates an edge between two nodes with a given style; it may return null.
 */
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  [CanBeNull]
  public delegate IEdge EdgeCreator([NotNull] IInputModeContext ctx, [NotNull] IGraph graph, 
    [NotNull] INode sourceNode, [NotNull] INode targetNode, [NotNull] IEdgeStyle style);
}
