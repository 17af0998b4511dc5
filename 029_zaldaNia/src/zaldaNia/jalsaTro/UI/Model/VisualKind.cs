namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Enumerates the kinds of visuals that can be requested for a table.
  /// </summary>
  public enum VisualKind
  {
    /// <summary>
    /// Selection visual.
    /// </summary>
    Selection,

    /// <summary>
    /// Drag source visual.
    /// </summary>
    DragSource,

    /// <summary>
    /// Drop target visual.
    /// </summary>
    DropTarget,

    /// <summary>
    /// Resize visual.
    /// </summary>
    Resize,
  }
}
