/*
 * Default node settings: a style with a clone method and a sharing flag, port and label defaults,
 * and a node size.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface INodeDefaults {
    [NotNull]
    INodeStyle Style { get; set; }

    [NotNull]
    INodeStyle CloneStyle();

    bool ShareStyleInstance { get; set; }

    [NotNull]
    IPortDefaults Ports { get; set; }

    [NotNull]
    ILabelDefaults Labels { get; set; }

    SizeD Size { get; set; }
  }
}
