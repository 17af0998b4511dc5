using System.Reflection;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{





  /// <summary>
  /// Adjusts the path of an edge at one of its ends.
  /// </summary>
  public interface IEdgePathAdjuster
  {
    /// <summary>
    /// Adjusts the path of the given edge to the given arrow.
    /// </summary>
    void AdjustPath(IEdge edge, bool atSource, IArrowStyle arrow, ref GeometryPath edgePath);
  }

  /// <summary>
  /// An edge style that draws a smoothed path.
  /// </summary>
  public interface ISplineEdgeStyle : IEdgeStyle, IEdgeArrows
  {
    /// <summary>
    /// Gets the pen.
    /// </summary>
    Pen Pen { get; }

    /// <summary>
    /// Gets the smoothing.
    /// </summary>
    double Smoothing { get; }
  }

  /// <summary>
  /// An edge style that draws its path in segments.
  /// </summary>
  public interface ISegmentedEdgeStyle : IUIElementStyle<IEdge>, IEdgeStyle
  {
    /// <summary>
    /// Gets the style of the path.
    /// </summary>
    IEdgeStyle PathStyle { get; }

    /// <summary>
    /// Gets the width of the segments.
    /// </summary>
    double SegmentWidth { get; }
  }

  /// <summary>
  /// An edge style that displays its segments in controls.
  /// </summary>
  public interface IEdgeSegmentStyle : IVisualStyle<IEdge>, IEdgeStyle
  {
    /// <summary>
    /// Creates the control for the given edge.
    /// </summary>
    [NotNull]
    EdgeSegmentControl CreateControl([CanBeNull] IPaintContext ctx, [NotNull] IEdge edge);

    /// <summary>
    /// Gets the style of the path.
    /// </summary>
    [NotNull]
    IEdgeStyle PathStyle { get; }

    /// <summary>
    /// Gets the thickness of the segments.
    /// </summary>
    double SegmentThickness { get; }

    /// <summary>
    /// Gets whether the segments are flipped automatically.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    bool AutoFlip { get; }
  }

  /// <summary>
  /// An edge style that draws the edge as an arrow.
  /// </summary>
  public interface IArrowEdgeStyle : IEdgeStyle, IEdgeArrows
  {
    /// <summary>
    /// Gets the pen.
    /// </summary>
    Pen Pen { get; }

    /// <summary>
    /// Gets the height.
    /// </summary>
    double Height { get; }

    /// <summary>
    /// Gets the ratio.
    /// </summary>
    bool Ratio { get; }
  }
}
