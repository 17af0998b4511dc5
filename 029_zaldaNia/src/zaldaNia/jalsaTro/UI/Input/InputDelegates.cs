using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Finds the node at the given location.
  /// </summary>
  [CanBeNull]
  public delegate INode NodeHitTester([NotNull] InputModeContext context, [NotNull] IGraph graph, PointD location);

  /// <summary>
  /// Creates an edge between two ports.
  /// </summary>
  [CanBeNull]
  public delegate IEdge EdgeCreationHandler([NotNull] InputModeContext ctx, [NotNull] IGraph graph, [NotNull] IPort sourcePort, [NotNull] IPort targetPort, [NotNull] IEdgeStyle style);

  /// <summary>
  /// Creates an edge between two nodes.
  /// </summary>
  [CanBeNull]
  public delegate IEdge EdgeCreatorBetweenNodes([NotNull] InputModeContext ctx, [NotNull] IGraph graph, [NotNull] INode sourceNode, [NotNull] INode targetNode, [NotNull] IEdgeStyle style);

  /// <summary>
  /// Finds the new parent of a dragged node.
  /// </summary>
  public delegate INode ParentNodeResolver([NotNull] InputModeContext context, [NotNull] IGraph graph, [NotNull] INode draggedNode, RectD newNodeLayout);
}
