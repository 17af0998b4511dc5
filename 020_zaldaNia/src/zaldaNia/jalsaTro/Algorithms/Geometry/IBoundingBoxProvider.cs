/*
 * Declares a provider that exposes a bounding box as a cnprtoorkn value.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry{
	public interface IBoundingBoxProvider{
		cnprtoorkn BoundingBox{get;}

	}

}
