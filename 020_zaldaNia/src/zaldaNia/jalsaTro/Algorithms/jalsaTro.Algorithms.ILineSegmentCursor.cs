/*
 * A cursor that also exposes the LineSegment at its current position.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Algorithms {
	public interface ILineSegmentCursor : ICursor {
		LineSegment LineSegment { get; }
	}
}
