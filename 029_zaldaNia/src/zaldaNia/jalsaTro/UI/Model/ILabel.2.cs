/*
 * Declares two contracts for newly created nodes: defaults that hold insets, a size, a minimum
 * size, label defaults and a style, and a template that also carries ports.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Defaults for newly created nodes.
  /// </summary>
  public interface INodeDefaults
  {
    InsetsD Insets { get; set; }

    /// <summary>
    /// Size is a single double here, while INodeTemplate below uses a SizeD with a separate width
    /// and height.
    /// </summary>
    double Size { get; set; }

    double MinimumSize { get; set; }

    [NotNull]
    ILabelDefaults Labels { get; set; }

    [NotNull]
    INodeStyle Style { get; set; }

    bool ShareStyleInstance { get; set; }

    [NotNull]
    INodeStyle CreateStyle();
  }

  /// <summary>
  /// A template for newly created nodes.
  /// </summary>
  public interface INodeTemplate
  {
    [NotNull]
    INodeStyle Style { get; set; }

    [NotNull]
    INodeStyle CreateStyle();

    bool ShareStyleInstance { get; set; }

    [NotNull]
    IPortCollection Ports { get; set; }

    [NotNull]
    ILabelDefaults Labels { get; set; }

    SizeD Size { get; set; }
  }
}
