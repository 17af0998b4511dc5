using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Defaults for group nodes.
  /// </summary>
  public interface IGroupNodeDefaults
  {
    /// <summary>
    /// Gets or sets the insets.
    /// </summary>
    InsetsD Insets { get; set; }

    /// <summary>
    /// Gets or sets the size.
    /// </summary>
    double Size { get; set; }

    /// <summary>
    /// Gets or sets the minimum size.
    /// </summary>
    double MinimumSize { get; set; }

    /// <summary>
    /// Gets or sets the label defaults.
    /// </summary>
    [NotNull]
    ILabelDefaults Labels { get; set; }

    /// <summary>
    /// Gets or sets the style.
    /// </summary>
    [NotNull]
    INodeStyle Style { get; set; }

    /// <summary>
    /// Gets or sets whether the style instance is shared.
    /// </summary>
    bool ShareStyleInstance { get; set; }

    /// <summary>
    /// Creates the style.
    /// </summary>
    [NotNull]
    INodeStyle CreateStyle();
  }
}
