using System.Collections.Generic;

namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// Manages the selection state of items.
  /// </summary>
  public interface ISelectionModel<T> : IEnumerable<T> {
    /// <summary>
    /// Tells whether the item is currently selected.
    /// </summary>
    bool IsSelected(T o);
    /// <summary>
    /// Selects or deselects the item; ItemSelected and ItemDeselected report the changes.
    /// </summary>
    void SetSelected(T o, bool selected);
    int Count { get; }
    event SelectionChangedHandler<T> ItemSelected;
    event SelectionChangedHandler<T> ItemDeselected;
    void Clear();
  }
}
