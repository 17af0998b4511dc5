using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// A label in a graph.
  /// </summary>
  public interface ILabel : IModelItem
  {
    /// <summary>
    /// Gets the layout of the label.
    /// </summary>
    [NotNull]
    IOrientedAnchor Layout { get; }

    /// <summary>
    /// Gets the style of the label.
    /// </summary>
    [NotNull]
    ILabelStyle Style { get; }

    /// <summary>
    /// Gets the preferred size of the label.
    /// </summary>
    SizeD PreferredSize { get; }

    /// <summary>
    /// Gets the owner of the label.
    /// </summary>
    ILabelOwner Owner { get; }

    /// <summary>
    /// Gets the text of the label.
    /// </summary>
    [NotNull]
    string Text { get; }

    /// <summary>
    /// Gets the model parameter of the label.
    /// </summary>
    [NotNull]
    ILabelModelParameter LabelModelParameter { get; }
  }
}
