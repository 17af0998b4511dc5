namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// Provides the canvas object group for an item.
  /// </summary>
  public interface ICanvasObjectGroupProvider<T> {
    /// <summary>
    /// Returns the canvas object group in which the item's objects are placed.
    /// </summary>
    ICanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem);
  }
}
