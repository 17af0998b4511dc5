using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Represents an edge in a graph.
  /// </summary>
  public interface IEdge : IPortOwner, ILabelOwner
  {
    /// <summary>
    /// Gets the bends of the edge.
    /// </summary>
    [NotNull]
    IListEnumerable<IBend> Bends { get; }

    /// <summary>
    /// Gets the source port of the edge.
    /// </summary>
    IPort SourcePort { get; }

    /// <summary>
    /// Gets the target port of the edge.
    /// </summary>
    IPort TargetPort { get; }

    /// <summary>
    /// Gets the style for the edge.
    /// </summary>
    [NotNull]
    IEdgeStyle Style { get; }
  }
}
