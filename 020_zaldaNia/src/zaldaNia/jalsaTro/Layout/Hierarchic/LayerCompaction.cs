/*
 * Signed-byte compaction choice for layers; Compact is the zero default.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  public enum LayerCompaction : sbyte
  {
    Compact = 0,
    Topmost = 1,
  }
}
