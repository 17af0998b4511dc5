using System.Reflection;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// An edge style renderer that also provides the path geometry of an edge.
  /// </summary>
  public interface IEdgeStyleRenderer : IStyleRenderer<IEdge, IEdgeStyle>
  {
    /// <summary>
    /// Creates the path geometry of the given edge.
    /// </summary>
    [NotNull]
    IPathMeasure CreatePathMeasure(IEdge edge, IEdgeStyle style);
  }
}
