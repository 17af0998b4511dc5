/*
 * Declares one read-only YRectangle property named BoundingBox for implementers.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry {
	public interface IBoundable {
		YRectangle BoundingBox {get;}
	}
}
