/*
 * Text alignment choice, from Leading = 1 through Center = 4.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public enum TextAlignment
  {
    Leading = 1,
    Trailing = 2,
    Justified = 3,
    Center = 4,
  }
}
