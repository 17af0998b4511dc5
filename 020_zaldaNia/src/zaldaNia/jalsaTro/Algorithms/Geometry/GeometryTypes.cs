/*
 * Typed ICursor variants for points and line segments, plus a bounding-box contract.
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
		RectangleD BoundingBox { get; }
	}
}
