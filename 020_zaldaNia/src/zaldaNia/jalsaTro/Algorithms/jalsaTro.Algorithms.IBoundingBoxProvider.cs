/*
 * Exposes a single read-only bounding box as a YRectangle from the Geometry namespace.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Algorithms {
	public interface IBoundingBoxProvider {
		YRectangle BoundingBox { get; }
	}
}
