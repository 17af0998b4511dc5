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
  /// A node style that draws a path.
  /// </summary>
  public interface IPathNodeStyle : INodeStyle
  {
    /// <summary>
    /// Gets the path.
    /// </summary>
    GeometryPath Path { get; }

    /// <summary>
    /// Gets the brush.
    /// </summary>
    Brush Brush { get; }

    /// <summary>
    /// Gets the pen.
    /// </summary>
    Pen Pen { get; }
  }
}
