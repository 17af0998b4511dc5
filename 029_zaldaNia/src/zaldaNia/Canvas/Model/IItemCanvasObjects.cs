/*
 * Pairs an item with the list of canvas objects kept for it.
 */
namespace zaldaNia.Canvas.Model
{
    public interface IItemCanvasObjects<T>
    {
        T Item { get; }

        System.Collections.Generic.IList<zaldaNia.Canvas.Model.CanvasObject> CanvasObjects { get; }
    }
}
