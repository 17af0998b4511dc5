using System.Windows.Media;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// An edge style whose path runs from the source port through the bends to the target port, as the
  /// <see cref="BendPathEdgeRenderer"/> draws it: with a pen, smoothed corners and an arrow at each end.
  /// </summary>
  public interface IBendPathEdgeStyle : IEdgeStyle, IEdgeArrows
  {
    /// <summary>The pen the path is drawn with; null draws no line.</summary>
    Pen Pen { get; }

    /// <summary>How far the corners at the bends are rounded; 0 keeps sharp corners.</summary>
    double Smoothing { get; }
  }
}
