using System;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// This enumeration defines, in which dimension a position have been snapped to something else than it's original
  /// place.
  /// </summary>
  [Flags]
  public enum SnapState {

    /// <summary>
    /// No position has been snapped.
    /// </summary>
    NotSnapped = 0,

    /// <summary>
    /// Position in first dimension has been snapped.
    /// </summary>
    SnappedX = 1,

    /// <summary>
    /// Position in second dimension has been snapped.
    /// </summary>
    SnappedY = 2,

    /// <summary>
    /// Position in both dimensions has been snapped.
    /// </summary>
    SnappedXY = 3
  }
}
