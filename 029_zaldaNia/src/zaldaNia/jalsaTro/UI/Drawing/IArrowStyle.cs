using System.Reflection;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// An arrow at the end of an edge.
  /// </summary>
  public interface IArrowStyle
  {
    /// <summary>
    /// Gets the length of the arrow.
    /// </summary>
    double Length { get; }

    /// <summary>
    /// Gets the length by which the edge path is cropped.
    /// </summary>
    double CropLength { get; }

    /// <summary>
    /// Creates the visual of the arrow.
    /// </summary>
    [NotNull]
    IVisualCreator GetVisualCreator(IEdge edge, bool atSource, PointD anchor, PointD direction);

    /// <summary>
    /// Gets the provider of the bounds of the arrow.
    /// </summary>
    [NotNull]
    IBoundsProvider GetBoundsProvider(IEdge edge, bool atSource, PointD anchor, PointD direction);
  }
}
