using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// The style of a node.
  /// </summary>
  public interface INodeStyle : IStyle<INode>
  {
    /// <summary>
    /// Gets the renderer of this style.
    /// </summary>
    [NotNull]
    INodeStyleRenderer Renderer { get; }
  }
}
