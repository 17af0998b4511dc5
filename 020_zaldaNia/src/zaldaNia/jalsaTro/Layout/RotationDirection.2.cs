/*
 * Flags for the sense of rotation: Clockwise = 1, CounterClockwise = 2.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using System;

  [System.Flags]
  public enum RotationDirection : sbyte
  {
    Clockwise = 1,
    CounterClockwise = 2,
  }
}
