/*
 * Lists the eight gap shapes that a path gap strategy can report for each paint.
 */
using zaldaNia.Canvas.Geometry;

namespace zaldaNia.Canvas.Model
{
  public enum GapShape
  {
      Gap = 0,
      Rectangle = 1,
      RectangleScaled = 2,
      TwoSides = 3,
      TwoSidesScaled = 4,
      Arc = 5,
      ArcScaled = 6,
      Custom = 7
  }
}
