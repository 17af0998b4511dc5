/*
 * Combinable direction bits; None is zero, meaning no direction bit is set.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using System;

  [System.Flags]
  public enum DirectionFlags
  {
    None = 0,
    TopToBottom = 1,
    RightToLeft = 2,
    BottomToTop = 4,
    LeftToRight = 8,
  }
}
