/*
 * Signed-byte choice of how groups take part in layout; IgnoreGroups is zero.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public enum GroupLayoutMode : sbyte
  {
    IgnoreGroups = 0,
    OnlyGroups = 1,
    Mixed = 2,
  }
}
