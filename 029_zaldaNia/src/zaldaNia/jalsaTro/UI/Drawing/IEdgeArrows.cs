using System.Reflection;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Provides the arrows at both ends of an edge.
  /// </summary>
  public interface IEdgeArrows
  {
    /// <summary>
    /// Gets the arrow at the source.
    /// </summary>
    [NotNull]
    IArrowStyle SourceArrow { get; }

    /// <summary>
    /// Gets the arrow at the target.
    /// </summary>
    [NotNull]
    IArrowStyle TargetArrow { get; }
  }
}
