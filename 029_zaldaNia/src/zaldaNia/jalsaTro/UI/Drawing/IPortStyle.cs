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
  /// The style of a port.
  /// </summary>
  public interface IPortStyle : IStyle<IPort>
  {
    /// <summary>
    /// Gets the renderer of this style.
    /// </summary>
    [NotNull]
    IPortStyleRenderer Renderer { get; }
  }
}
