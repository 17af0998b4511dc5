namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Represents the kind of a change.
  /// </summary>
  public enum ChangeKind
  {
    /// <summary>
    /// Items have been added.
    /// </summary>
    Added,
    /// <summary>
    /// Items have been moved.
    /// </summary>
    Moved,
    /// <summary>
    /// Items have been removed.
    /// </summary>
    Removed,
    /// <summary>
    /// Items have been changed.
    /// </summary>
    Changed
  }
}
