using System.Collections.Generic;

namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// Associates an item with its canvas objects.
  /// </summary>
  public interface IItemCanvasObjects<T> {
    /// <summary>
    /// The item and the canvas objects that belong to it.
    /// </summary>
    T Item { get; }
    IList<ICanvasObject> CanvasObjects { get; }
  }
}
