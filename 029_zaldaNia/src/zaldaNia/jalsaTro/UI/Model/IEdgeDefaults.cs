/*
 * Holds the default ports, labels and style for edges, plus CloneStyle and a flag for sharing the
 * style instance.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface IEdgeDefaults {
    [NotNull]
    IPortDefaults Ports { get; set; }

    [NotNull]
    ILabelDefaults Labels { get; set; }

    [NotNull]
    IEdgeStyle Style { get; set; }

    [NotNull]
    IEdgeStyle CloneStyle();

    bool ShareStyleInstance { get; set; }
  }
}
