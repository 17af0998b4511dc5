namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Describes the type of the visualization.
  /// </summary>
  public enum VisualRole
  {
    /// <summary>
    /// Represents the selection visualization for a table.
    /// </summary>
    Selection,
    /// <summary>
    /// Represents the visualization of a table that is dragged around.
    /// </summary>
    DragSource,
    /// <summary>
    /// Represents the visualization of a potential parent. 
    /// </summary>
    DropTarget,
    /// <summary>
    /// Represents the visualization during resize.
    /// </summary>
    Resize
  }
}
