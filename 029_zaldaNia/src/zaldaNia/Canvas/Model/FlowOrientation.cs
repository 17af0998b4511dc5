
/*
 * Names the flow direction that a path gap strategy reports for each paint.
 */
namespace zaldaNia.Canvas.Model
{
  public enum FlowOrientation
  {
      FlowRight = 0,
      FlowLeft = 1,
      Positive = 2,
      Negative = 3,
      Left = 4,
      Right = 5,
      Up = 6,
      Down = 7
  }
}
