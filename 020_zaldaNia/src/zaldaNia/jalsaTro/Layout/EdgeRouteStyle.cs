/*
 * Two signed-byte edge routing styles, with Orthogonal as the zero default.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public enum EdgeRouteStyle : sbyte
  {
    Orthogonal = 0,
    Rounded = 1,
  }
}
