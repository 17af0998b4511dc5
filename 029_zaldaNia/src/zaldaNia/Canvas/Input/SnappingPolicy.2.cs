using System;

namespace zaldaNia.Canvas.Input
{
  ///<summary>
  /// Defines an enumeration of snapping policies when snapping to a grid.
  ///</summary>
  public enum SnapPolicy
  {
    /// <summary>
    /// Do not snap but keep as is.
    /// </summary>
    NoSnapping = 0,
    /// <summary>
    /// Snap to the nearest grid point.
    /// </summary>
    ToNearest = 1,
    /// <summary>
    /// Snap to the grid point with a greater value.
    /// </summary>
    ToGreater = 2,
    /// <summary>
    /// Snap to the grid point with a smaller value.
    /// </summary>
    ToSmaller = 3
  }

  ///<summary>
  /// Describes in which directions a point has been snapped.
  ///</summary>
  [Flags]
  public enum SnapDirections
  {
    /// <summary>
    /// SnappedXY is SnappedX | SnappedY, so it can be tested with a flag check for either axis;
    /// NotSnapped is zero.
    /// </summary>
    SnappedX = 1,
    SnappedY = 2,
    SnappedXY = 3,
    NotSnapped = 0
  }
}
