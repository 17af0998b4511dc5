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
  /// A node style that draws a shape.
  /// </summary>
  public interface IShapeNodeStyle : INodeStyle
  {
    /// <summary>
    /// Gets the pen.
    /// </summary>
    Pen Pen { get; }

    /// <summary>
    /// Gets the brush.
    /// </summary>
    Brush Brush { get; }

    /// <summary>
    /// Gets the shape.
    /// </summary>
    ShapeNodeShape Shape { get; }
  }
}
