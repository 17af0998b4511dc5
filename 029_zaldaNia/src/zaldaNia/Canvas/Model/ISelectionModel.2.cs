using System.Collections.Generic;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// Manages the selection state of items.
  /// </summary>
  public interface ISelectionModel<T> : IEnumerable<T>
  {
    /// <summary>
    /// Returns whether the given item is selected.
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
    event SelectionChangedHandler<T> ItemSelected;

    /// <summary>
    /// Occurs when an item has been deselected.
    /// </summary>
    event SelectionChangedHandler<T> ItemDeselected;

    /// <summary>
    /// Deselects all items.
    /// </summary>
    void Clear();
  }

  /// <summary>
  /// A delegate for selection changes.
  /// </summary>
  public delegate void SelectionChangedHandler<T>(object source, ItemEventArgs<T> evt);
}
