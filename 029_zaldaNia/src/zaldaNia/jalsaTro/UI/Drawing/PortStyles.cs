using System.Reflection;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{

  /// <summary>
  /// A port style that fills the port.
  /// </summary>
  public interface IBrushStyle : IPortStyle
  {
    /// <summary>
    /// Gets the brush.
    /// </summary>
    Brush Brush { get; }
  }

  /// <summary>
  /// A port style that is drawn in a fixed size.
  /// </summary>
  public interface IPortRenderSizeStyle : IUIElementStyle<IPort>, IPortStyle
  {
    /// <summary>
    /// Gets the size in which the port is drawn.
    /// </summary>
    System.Windows.Size RenderSize { get; }
  }

  /// <summary>
  /// A port style that displays a port in a control.
  /// </summary>
  public interface IPortVisualStyle : IVisualStyle<IPort>, IPortStyle
  {
    /// <summary>
    /// Creates the control for the given port.
    /// </summary>
    [NotNull]
    PortControl CreateControl([CanBeNull] IPaintContext ctx, [NotNull] IPort port);

    /// <summary>
    /// Gets the outline shape.
    /// </summary>
    [CanBeNull]
    Shape OutlineShape { get; }

    /// <summary>
    /// Gets or sets the size in which the port is drawn.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    SizeD RenderSize { get; set; }
  }
}
