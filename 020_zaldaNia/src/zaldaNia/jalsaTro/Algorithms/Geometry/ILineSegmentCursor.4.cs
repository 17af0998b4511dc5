/*
 * Declares a cursor whose current element is exposed as a LineSegment.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry{
	public interface ILineSegmentCursor:ICursor{
		LineSegment LineSegment{get;}

	}

}
