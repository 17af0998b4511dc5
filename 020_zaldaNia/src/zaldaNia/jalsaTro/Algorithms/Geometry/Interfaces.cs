/*
 * Declares the contracts for objects that expose a bounding rectangle, and for cursors that yield
 * points or line segments.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
    public interface IBoundable
    {
        BoundingRectangle BoundingBox { get; }
    }

    public interface IPointCursor : ICursor
    {
        PointD Point { get; }
    }

    public interface ILineSegmentCursor : ICursor
    {
        LineSegment LineSegment { get; }
    }
}
