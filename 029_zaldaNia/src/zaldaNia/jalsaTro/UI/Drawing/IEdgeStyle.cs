using System.Reflection;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// The style of an edge.
  /// </summary>
  public interface IEdgeStyle : IStyle<IEdge>
  {
    /// <summary>
    /// Gets the renderer of this style.
    /// </summary>
    [NotNull]
    IEdgeStyleRenderer Renderer { get; }
  }
}
