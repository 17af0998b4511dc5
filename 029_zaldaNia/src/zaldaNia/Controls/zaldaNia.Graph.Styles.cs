using System.Windows;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Controls
{
  /// <summary>
  /// Specifies the policy that modifies the size of style decorations according to the current zoom level.
  /// </summary>
  public enum StyleDecorationZoomPolicy
  {
    /// <summary>
    /// Specifies that the size of graph decorations is set up relative to the view.
    /// </summary>
    ViewCoordinates,

    /// <summary>
    /// Specifies that the size of graph decorations is set up relative to the world.
    /// </summary>
    WorldCoordinates,

    /// <summary>
    /// Specifies that the size of graph decorations depends on a zoom level threshold.
    /// </summary>
    Mixed,

    /// <summary>
    /// Prevents the shrinking of decorations at low zoom levels.
    /// </summary>
    NoDownscaling
  }
}
