/*
 * Builds a canvas path for a canvas context; the result may be null.
 */
namespace zaldaNia.Canvas.Model
{
    using zaldaNia.Support.Annotations;
    using zaldaNia.Canvas.Drawing;

    public interface IVisualCreator
    {
        [CanBeNull]
        CanvasPath CreateVisual(CanvasContext canvasContext);
    }
}
