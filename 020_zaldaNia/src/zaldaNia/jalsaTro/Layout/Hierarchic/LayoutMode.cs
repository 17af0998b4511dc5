/*
 * Chooses incremental or from-scratch layout; Incremental is the zero default.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  public enum LayoutMode : sbyte
  {
    Incremental = 0,
    FromScratch = 1,
  }
}
