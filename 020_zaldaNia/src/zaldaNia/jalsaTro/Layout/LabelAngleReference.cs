/*
 * Flags choosing what label angles refer to: the edge flow or one of two absolute orientations.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using System;

  [System.Flags]
  public enum LabelAngleReference : sbyte
  {
    RelativeToEdgeFlow = 1,
    AbsoluteWithLeftInNorth = 2,
    AbsoluteWithRightInNorth = 4,
  }
}
