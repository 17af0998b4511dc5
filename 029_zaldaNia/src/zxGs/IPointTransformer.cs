/*
 * Transforms points forward and back, and projects them, on top of rxOl and VxaX.
 */
using zaldaNia.Geometry;

namespace zxGs
{
    public interface IPointTransformer : rxOl, VxaX
    {
        PointD TransformPoint(PointD point);
        PointD InverseTransformPoint(PointD point);
        PointD ProjectPoint(PointD point);
    }
}
