/*
 * Lists four kinds of change: added, moved, removed or changed.
 */
namespace zaldaNia.jalsaTro.UI.Model {
  public enum ChangeType
  {
    Added,
    Moved,
    Removed,
    Changed
  }
}
