/*
 * Declares cursors over points and over line segments, both extending ICursor, and an interface
 * for objects that expose a bounding rectangle.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry {
    public interface IBoundable {
        BoundingRectangle BoundingBox {
            get;
        }
    }
    
    public interface IPointCursor : ICursor {
        Point2D Point {
            get;
        }
    }

    public interface ILineSegmentCursor : ICursor {
        LineSegment LineSegment {
            get;
        }
    }
}
