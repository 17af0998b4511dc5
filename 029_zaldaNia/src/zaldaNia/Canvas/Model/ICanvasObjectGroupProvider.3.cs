namespace zaldaNia.Canvas.Model {
  /// <summary>
  /// Generic interface of objects that provide a <see cref="ICanvasObjectGroup"/> for a specific
  /// type of items.
  /// </summary>
  /// <typeparam name="T">The type of the items.</typeparam>
  /// <seealso cref="ICanvasObjectGroup"/>
  /// <seealso cref="CanvasControl"/>
  public interface ICanvasObjectGroupProvider<T> {
    /// <summary>
    /// Gets the canvas object group for an item.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="forItem">The item.</param>
    /// <returns>The canvas object group.</returns>
    ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem);
  }
}
