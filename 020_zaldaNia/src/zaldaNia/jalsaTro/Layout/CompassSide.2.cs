/*
 * Compass sides use the distinct bits 1, 2, 4 and 8, and Any is zero.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public enum CompassSide : sbyte
  {
    Any = 0,
    North = 1,
    South = 2,
    East = 4,
    West = 8,
  }
}
