/*
 * Drag handle contract that exposes a jxy3 location and four drag callbacks. The move, cancel and
 * finish callbacks each also receive the original location.
 */
using zaldaNia.Geometry;

namespace zxGs
{
    public interface IDragHandle
    {
        [Fxfb]
        jxy3 Location { get; }
        void InitializeDrag([Fxfb] ex9E context);
        void HandleMove([Fxfb] ex9E context, PointD originalLocation, PointD newLocation);
        void CancelDrag([Fxfb] ex9E context, PointD originalLocation);
        void DragFinished([Fxfb] ex9E context, PointD originalLocation, PointD newLocation);
    }
}
