using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Support for grouped graphs.
  /// </summary>
  public interface IGroupingSupport
  {
    /// <summary>
    /// Gets or sets whether the bounds of group nodes are adjusted automatically.
    /// </summary>
    bool AutoAdjustGroupNodeBounds { get; set; }

    /// <summary>
    /// Whether edges that cross the bounds of group nodes are flattened. This version's grouping
    /// flattens no edge: the value is kept for the callers that switch it.
    /// </summary>
    bool AutoFlatteningOfCrossingGroupEdges { get; set; }

    /// <summary>
    /// Gets the node hierarchy.
    /// </summary>
    [NotNull]
    IHierarchy<INode> Hierarchy { get; }

    /// <summary>
    /// Gets the graph.
    /// </summary>
    [NotNull]
    IGraph Graph { get; }

    /// <summary>
    /// Gets or sets the defaults for group nodes.
    /// </summary>
    [NotNull]
    INodeDefaults GroupNodeDefaults { get; set; }

    /// <summary>
    /// Sets the parent of a node.
    /// </summary>
    void SetParent([NotNull] INode node, INode parent);

    /// <summary>
    /// Creates a group node.
    /// </summary>
    [NotNull]
    INode CreateGroupNode(INode parent, RectD bounds, [NotNull] INodeStyle style, [CanBeNull] object tag);

    /// <summary>
    /// Creates a node as a child of the given parent.
    /// </summary>
    [NotNull]
    INode CreateNode([NotNull] INode parent, RectD bounds, [NotNull] INodeStyle style, object tag);
  }
}
