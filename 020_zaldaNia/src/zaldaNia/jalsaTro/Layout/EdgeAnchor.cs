/*
 * Signed-byte anchor positions on an edge; Center is the zero default.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public enum EdgeAnchor : sbyte
  {
    Center = 0,
    Tail = 1,
    Head = 2,
    Left = 3,
    Right = 4,
  }
}
