/*
 * Signed-byte style choice for circular layout; Cycle is the zero default.
 */
namespace zaldaNia.jalsaTro.Layout.Circular
{
  public enum CircularLayoutStyle : sbyte
  {
    Cycle = 0,
    Disk = 1,
    Organic = 2,
  }
}
