using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {

  /// <summary>
  /// An edge that connects a source port with a target port.
  /// </summary>
  public interface IEdge : IPortOwner, ILabelOwner {

    /// <summary>
    /// Gets the bends of this edge.
    /// </summary>
    [NotNull]
    zaldaNia.Canvas.Model.IListEnumerable<IBend> Bends { get; }

    /// <summary>
    /// Gets the source port of this edge.
    /// </summary>
    IPort SourcePort { get; }

    /// <summary>
    /// Gets the target port of this edge.
    /// </summary>
    IPort TargetPort { get; }

    /// <summary>
    /// Gets the style of this edge.
    /// </summary>
    [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.IEdgeStyle Style { get; }
  }
}
