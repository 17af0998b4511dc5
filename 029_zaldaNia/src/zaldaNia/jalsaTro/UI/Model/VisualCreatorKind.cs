namespace zaldaNia.jalsaTro.UI.Model {

  /// <summary>
  /// The kinds of visual creators that an <see cref="IVisualCreatorProvider"/> can provide.
  /// </summary>
  public enum VisualCreatorKind {
    /// <summary>
    /// The numeric values are explicit. Selection is 0, which makes it the default kind.
    /// </summary>
    Selection = 0,
    DragSource = 1,
    DropTarget = 2,
    /// <summary>
    /// Resize is the highest value, 3.
    /// </summary>
    Resize = 3
  }
}
