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
  /// A node style renderer that also provides the shape geometry of a node.
  /// </summary>
  public interface INodeStyleRenderer : IStyleRenderer<INode, INodeStyle>
  {
    /// <summary>
    /// Gets the shape geometry of the given node.
    /// </summary>
    [NotNull]
    IShapeGeometry GetShapeGeometry([NotNull] INode node, [NotNull] INodeStyle style);
  }
}
