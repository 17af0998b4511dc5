using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Defaults for an element that owns ports and labels.
  /// </summary>
  public interface IPortedElement
  {
    /// <summary>
    /// Ports that elements created from these defaults receive.
    /// </summary>
    [NotNull]
    IPortCollection Ports { get; set; }

    [NotNull]
    ILabelDefaults Labels { get; set; }

    [NotNull]
    IEdgeStyle Style { get; set; }

    /// <summary>
    /// Creates the style for a new element; with ShareStyleInstance the Style instance is reused
    /// instead.
    /// </summary>
    [NotNull]
    IEdgeStyle CreateStyle();

    /// <summary>
    /// When true, new elements share one style instance, so changing that instance affects all of
    /// them.
    /// </summary>
    bool ShareStyleInstance { get; set; }
  }
}
