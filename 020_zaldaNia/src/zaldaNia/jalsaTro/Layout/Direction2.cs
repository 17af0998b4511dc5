/*
 * Four directions numbered 0 to 3 (Down, Right, Up, Left), with None = -1 outside that range.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public enum Direction2 : sbyte
  {
    Up = 2,
    Down = 0,
    Left = 3,
    Right = 1,
    None = -1,
  }
}
