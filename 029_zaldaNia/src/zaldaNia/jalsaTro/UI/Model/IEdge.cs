/*
 * Declares an edge that owns ports and labels. It exposes a non-null bend list, its source and
 * target ports, and a non-null style, all as getters only.
 */
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// A <see cref="zaldaNia.jalsaTro.UI.Model.IGraph">graph</see> model edge.
  /// </summary>
  public interface IEdge : IPortOwner, ILabelOwner {
    [NotNull]
    IListEnumerable<IBend> Bends { get; }

    IPort SourcePort { get; }
    IPort TargetPort { get; }

    [NotNull]
    IEdgeStyle Style { get; }
  }
}
