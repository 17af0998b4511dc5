using System;

namespace zaldaNia.Canvas
{
  /// <summary>
  /// The styles of a grid.
  /// </summary>
  [Flags]
  public enum GridStyles {
    /// <summary>
    /// Lines (3) equals HorizontalLines | VerticalLines, and All (7) sets all three bits. Test
    /// combined values with a bit mask rather than with equality.
    /// </summary>
    None = 0,
    HorizontalLines = 1,
    VerticalLines = 2,
    Lines = 3,
    GridPoints = 4,
    All = 7
  }
}
