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
  /// A node style that uses an outline shape.
  /// </summary>
  public interface INodeOutlineStyle : IUIElementStyle<INode>, INodeStyle
  {
    /// <summary>
    /// Gets the outline shape.
    /// </summary>
    Shape OutlineShape { get; }

    /// <summary>
    /// Gets the insets.
    /// </summary>
    InsetsD Insets { get; }
  }

  /// <summary>
  /// A node style that displays a table.
  /// </summary>
  public interface ITableNodeStyle : INodeStyle, INotifyPropertyChanged
  {
    /// <summary>
    /// Gets the style of the background.
    /// </summary>
    INodeStyle BackgroundStyle { get; }

    /// <summary>
    /// Gets the provider of the table.
    /// </summary>
    ITableProvider TableProvider { get; }
  }

  /// <summary>
  /// Reads and writes the table of a node.
  /// </summary>
  public interface ITableProvider
  {
    /// <summary>
    /// Gets the table of the given node.
    /// </summary>
    [CanBeNull]
    ITable GetTable(INode node, ILookupSource context);

    /// <summary>
    /// Sets the table of the given node.
    /// </summary>
    /// <returns>Whether the table has been set.</returns>
    bool SetTable(INode node, ITable table, ILookupSource context);
  }


  /// <summary>
  /// A node style that displays a node in a control.
  /// </summary>
  public interface INodeControlStyle : IVisualStyle<INode>, INodeStyle
  {
    /// <summary>
    /// Creates the control for the given node.
    /// </summary>
    [NotNull]
    NodeControl CreateControl([CanBeNull] IPaintContext ctx, [NotNull] INode node);

    /// <summary>
    /// Gets the insets.
    /// </summary>
    InsetsD Insets { get; }

    /// <summary>
    /// Gets the minimum size.
    /// </summary>
    SizeD MinimumSize { get; }

    /// <summary>
    /// Gets the outline shape.
    /// </summary>
    [CanBeNull]
    Shape OutlineShape { get; }
  }


  /// <summary>
  /// A node style that highlights the insets of a node.
  /// </summary>
  public interface IInsetsHighlightStyle : INodeStyle
  {
    /// <summary>
    /// Gets the insets.
    /// </summary>
    InsetsD Insets { get; }

    /// <summary>
    /// Gets the color.
    /// </summary>
    Color Color { get; }

    /// <summary>
    /// Gets the color of the label insets.
    /// </summary>
    Color LabelInsetsColor { get; }
  }

  /// <summary>
  /// A node style with rounded corners.
  /// </summary>
  public interface IRoundedNodeStyle : INodeStyle
  {
    /// <summary>
    /// Gets the inset.
    /// </summary>
    double Inset { get; }

    /// <summary>
    /// Gets the radius of the corners.
    /// </summary>
    double Radius { get; }

    /// <summary>
    /// Gets the color.
    /// </summary>
    Color Color { get; }

    /// <summary>
    /// Gets or sets whether a shadow is drawn.
    /// </summary>
    bool DrawShadow { get; set; }
  }


  /// <summary>
  /// A node style that is filled and stroked.
  /// </summary>
  public interface IStrokedNodeStyle : INodeStyle
  {
    /// <summary>
    /// Gets the insets.
    /// </summary>
    InsetsD Insets { get; }

    /// <summary>
    /// Gets the brush.
    /// </summary>
    Brush Brush { get; }

    /// <summary>
    /// Gets the pen.
    /// </summary>
    Pen Pen { get; }

    /// <summary>
    /// Gets the radius of the corners.
    /// </summary>
    double Radius { get; }

    /// <summary>
    /// Gets whether a shadow is drawn.
    /// </summary>
    bool DrawShadow { get; }
  }

  /// <summary>
  /// A node style that displays an image.
  /// </summary>
  public interface IImageNodeStyle : INodeStyle
  {
    /// <summary>
    /// Gets the image.
    /// </summary>
    ImageSource Image { get; }

    /// <summary>
    /// Gets the outline shape.
    /// </summary>
    Shape OutlineShape { get; }
  }
}
