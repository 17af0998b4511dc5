/*
 * Selection model for items of T that can be enumerated, counted, set per item or cleared, and
 * that raises selected and deselected events.
 */
namespace zaldaNia.Canvas.Model{using System.Collections.Generic;
public delegate void ItemSelectionEventHandler<T>(object source,ogmftstblbcsn<T> evt);public interface ISelectionModel<T>:System.Collections.Generic.IEnumerable<T>{bool IsSelected(T o);void SetSelected(T o,bool selected);int Count{get;}event ItemSelectionEventHandler<T> ItemSelected;event ItemSelectionEventHandler<T> ItemDeselected;void Clear();}}
