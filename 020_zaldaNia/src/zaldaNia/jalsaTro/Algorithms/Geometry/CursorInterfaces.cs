/*
 * Cursor interfaces that expose the current element as a Point2D or a LineSegment, and a provider
 * of a BoundingRect.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
  public interface IPointCursor : ICursor
  {
    Point2D Point { get; }
  }

  public interface ILineSegmentCursor : ICursor
  {
    LineSegment LineSegment { get; }
  }

  public interface IBoundingBoxProvider
  {
    BoundingRect BoundingBox { get; }
  }
}
