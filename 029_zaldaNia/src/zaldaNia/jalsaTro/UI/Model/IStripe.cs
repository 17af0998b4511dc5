/*
 * Declares a table stripe as a label owner with insets, a layout rectangle, a style, a size, a
 * minimum size and an owning table that may be null.
 */
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface IStripe : ILabelOwner {
    InsetsD Insets { get; }

    [NotNull]
    IRectangle Layout { get; }

    [NotNull]
    INodeStyle Style { get; }

    double Size { get; }
    double MinimumSize { get; }

    [CanBeNull]
    ITable Table { get; }
  }
}
