using System;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// Determines how a coordinate is snapped to the grid.
  /// </summary>
  public enum SnapPolicy {
    /// <summary>No snapping.</summary>
    NoSnapping = 0,
    /// <summary>Snaps to the nearest grid line.</summary>
    ToNearest = 1,
    /// <summary>Snaps to the next greater grid line.</summary>
    ToGreater = 2,
    /// <summary>Snaps to the next smaller grid line.</summary>
    ToSmaller = 3
  }

  /// <summary>
  /// Describes which coordinates have been snapped.
  /// </summary>
  [Flags]
  public enum SnapTypes {
    /// <summary>The x coordinate has been snapped.</summary>
    SnappedX = 1,
    /// <summary>The y coordinate has been snapped.</summary>
    SnappedY = 2,
    /// <summary>Both coordinates have been snapped.</summary>
    SnappedXY = 3,
    /// <summary>Nothing has been snapped.</summary>
    NotSnapped = 0
  }
}
