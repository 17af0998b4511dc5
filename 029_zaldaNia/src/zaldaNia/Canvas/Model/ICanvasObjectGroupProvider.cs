/*
 * Chooses the canvas object group for an item on a given canvas.
 */
namespace zaldaNia.Canvas.Model
{
    using zaldaNia.Canvas.Model;

    public interface ICanvasObjectGroupProvider<T>
    {
        CanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem);
    }
}
