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
  /// A label style that draws text.
  /// </summary>
  public interface ITextLabelStyle : ILabelStyle
  {
    /// <summary>
    /// Gets the typeface.
    /// </summary>
    Typeface Typeface { get; }

    /// <summary>
    /// Gets the brush of the text.
    /// </summary>
    Brush TextBrush { get; }

    /// <summary>
    /// Gets whether the label is flipped automatically.
    /// </summary>
    bool AutoFlip { get; }

    /// <summary>
    /// Gets the pen of the background.
    /// </summary>
    Pen BackgroundPen { get; }

    /// <summary>
    /// Gets the brush of the background.
    /// </summary>
    Brush BackgroundBrush { get; }

    /// <summary>
    /// Gets the vertical alignment of the text.
    /// </summary>
    VerticalAlignment VerticalTextAlignment { get; }

    /// <summary>
    /// Gets the format of the typeface.
    /// </summary>
    TypefaceFormat TypefaceFormat { get; }

    /// <summary>
    /// Gets whether the text is clipped.
    /// </summary>
    bool ClipText { get; }
  }
}
