/*
 * Lets an object report its bounds as an agfhklnqkd value.
 */
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
	public interface IBoundable
	{
		agfhklnqkd BoundingBox { get; }
	}
}
