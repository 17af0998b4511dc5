using System.Collections.Generic;

namespace zaldaNia.Canvas.Model {
  /// <summary>
  /// Represents the encapsulation of one item with the <see cref="ICanvasObject"/>s
  /// that have been installed for it.
  /// </summary>
  /// <typeparam name="T">The type of the item.</typeparam>
  public interface IItemCanvasObjects<T> {
    /// <summary>
    /// Gets the canvas objects installed for the item.
    /// </summary>
    /// <value>The canvas objects.</value>
    IList<ICanvasObject> CanvasObjects { get; }
    /// <summary>
    /// Gets the item that was used to construct this instance.
    /// </summary>
    T Item { get; }
  }
}
