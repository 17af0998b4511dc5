/*
 * A cursor that also exposes the YPoint at its current position.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Algorithms {
	public interface IPointCursor : ICursor {
		YPoint Point { get; }
	}
}
