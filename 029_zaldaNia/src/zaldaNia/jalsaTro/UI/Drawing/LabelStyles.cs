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
  /// A label style that adds an icon to another style.
  /// </summary>
  public interface ILabelIconStyle : ILabelStyle
  {
    /// <summary>
    /// Gets the icon.
    /// </summary>
    [NotNull]
    ImageSource Icon { get; }

    /// <summary>
    /// Gets the size of the icon.
    /// </summary>
    SizeD IconSize { get; }

    /// <summary>
    /// Gets the placement of the icon.
    /// </summary>
    [NotNull]
    ILabelModelParameter IconPlacement { get; }

    /// <summary>
    /// Gets the wrapped style.
    /// </summary>
    [NotNull]
    ILabelStyle InnerStyle { get; }

    /// <summary>
    /// Gets the insets of the wrapped style.
    /// </summary>
    InsetsD InnerStyleInsets { get; }

    /// <summary>
    /// Gets whether the label is flipped automatically.
    /// </summary>
    bool AutoFlip { get; }
  }


  /// <summary>
  /// A label style that displays a label in a control.
  /// </summary>
  public interface ILabelVisualStyle : IVisualStyle<ILabel>, ILabelStyle
  {
    /// <summary>
    /// Creates the control for the given label.
    /// </summary>
    [NotNull]
    LabelControl CreateControl([CanBeNull] IPaintContext ctx, [NotNull] ILabel label);

    /// <summary>
    /// Gets the outline shape.
    /// </summary>
    [CanBeNull]
    Shape OutlineShape { get; }

    /// <summary>
    /// Gets whether the label is flipped automatically.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    bool AutoFlip { get; }
  }

  /// <summary>
  /// A label style that uses an outline shape.
  /// </summary>
  public interface ILabelOutlineStyle : IUIElementStyle<ILabel>, ILabelStyle
  {
    /// <summary>
    /// Gets whether the label is flipped automatically.
    /// </summary>
    bool AutoFlip { get; }

    /// <summary>
    /// Gets the outline shape.
    /// </summary>
    Shape OutlineShape { get; }
  }
}
