using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// A label style renderer that also provides the preferred size of a label.
  /// </summary>
  public interface ILabelStyleRenderer : IStyleRenderer<ILabel, ILabelStyle>
  {
    /// <summary>
    /// Gets the preferred size of the given label.
    /// </summary>
    SizeD GetPreferredSize(ILabel label, ILabelStyle style);
  }
}
