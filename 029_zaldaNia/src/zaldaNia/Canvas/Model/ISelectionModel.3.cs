using System.Collections.Generic;

namespace zaldaNia.Canvas.Model {
  /// <summary>
  /// Holds the selection state of items.
  /// </summary>
  /// <typeparam name="T">The type of the items.</typeparam>
  public interface ISelectionModel<T> : IEnumerable<T> {
    /// <summary>
    /// Determines whether the given item is selected.
    /// </summary>
    bool IsSelected(T o);

    /// <summary>
    /// Sets the selection state of the given item.
    /// </summary>
    void SetSelected(T o, bool selected);

    /// <summary>
    /// Gets the number of selected items.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Occurs when an item has been selected.
    /// </summary>
    event SelectionEventHandler<T> ItemSelected;

    /// <summary>
    /// Occurs when an item has been deselected.
    /// </summary>
    event SelectionEventHandler<T> ItemDeselected;

    /// <summary>
    /// Deselects all items.
    /// </summary>
    void Clear();
  }

  /// <summary>
  /// Handler for selection events.
  /// </summary>
  public delegate void SelectionEventHandler<T>(object source, ItemSelectionEventArgs<T> evt);
}
