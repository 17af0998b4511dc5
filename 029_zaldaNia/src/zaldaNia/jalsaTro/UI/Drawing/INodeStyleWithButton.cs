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
  /// A node style that wraps another one and adds a button.
  /// </summary>
  public interface INodeStyleWithButton : INodeStyle
  {
    /// <summary>
    /// Gets the wrapped style.
    /// </summary>
    [NotNull]
    INodeStyle Wrapped { get; }

    /// <summary>
    /// Gets the placement of the button.
    /// </summary>
    [NotNull]
    ILabelModelParameter ButtonLocationParameter { get; }

    /// <summary>
    /// Gets the insets.
    /// </summary>
    InsetsD Insets { get; }

    /// <summary>
    /// Gets the style of the button.
    /// </summary>
    [CanBeNull]
    Style ButtonStyle { get; }
  }
}
