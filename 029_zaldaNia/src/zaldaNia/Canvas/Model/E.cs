/*
 * Handler signature for selection changes of items of type T, taking the source and event
 * arguments.
 */
namespace zaldaNia.Canvas.Model
{
    public delegate void ItemSelectionChangedHandler<T>(object source, ItemSelectionEventArgs<T> evt);
}
