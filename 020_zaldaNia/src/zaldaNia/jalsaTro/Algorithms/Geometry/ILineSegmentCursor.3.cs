/*
 * Extends the cursor contract so that each step also yields the current LineSegment.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
	public interface ILineSegmentCursor : ICursor
	{
		LineSegment LineSegment { get; }
	}
}
