/*
 * Computes a point from a node layout, an x and y offset, and a dx and dy.
 */
using Point=zaldaNia.jalsaTro.Algorithms.Geometry.Point2D;
namespace zaldaNia.jalsaTro.Layout
{
	public interface IOffsetCalculator
	{
		Point GetOffsetPoint(INodeLayout nl, double xOffset, double yOffset, double dx, double dy);
	}
}
