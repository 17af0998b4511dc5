/*
 * Computes a YPoint from a node layout plus offset and delta values.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout {
	public interface IPointCalculator {
		YPoint CalculateOffsetPoint(INodeLayout nl, double xOffset, double yOffset, double dx, double dy);
	}
}
