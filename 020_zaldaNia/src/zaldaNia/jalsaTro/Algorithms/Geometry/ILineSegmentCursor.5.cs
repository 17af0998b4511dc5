/*
 * Cursor over line segments that adds to the base cursor a typed accessor for the current element.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using Point=zaldaNia.jalsaTro.Algorithms.Geometry.Point2D;
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
	/// <summary>
	/// Enumerates LineSegment instances
	/// </summary>
	public interface ILineSegmentCursor: ICursor
	{
		LineSegment LineSegment
		{ get; }
	}
}
