/*
 * Enumerable selection of T items with a per-item query and setter, a count, clearing, and
 * separate events for items that are selected and for items that are deselected.
 */
namespace zaldaNia.Canvas.Model
{
    using System.Collections.Generic;

    public interface ISelectionModel<T> : System.Collections.Generic.IEnumerable<T>
    {
        bool IsSelected(T o);

        void SetSelected(T o, bool selected);

        int Count { get; }

        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<T> ItemSelected;

        event zaldaNia.Canvas.Model.ItemSelectionChangedHandler<T> ItemDeselected;

        void Clear();
    }
}
