/*
 * Drag handler whose position can also be set directly to a given point.
 */
namespace zaldaNia.Canvas.Input
{
    using zaldaNia.Canvas.Geometry.Structs;

    public interface IPositionHandle : zaldaNia.Canvas.Input.IDragHandler
    {
        void SetPosition(PointD location);
    }
}
