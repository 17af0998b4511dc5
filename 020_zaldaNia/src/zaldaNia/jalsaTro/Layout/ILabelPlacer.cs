/*
 * Computes an hjblml label position for a node layout from an x offset, a y offset, and dx and dy
 * values.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
	public interface ILabelPlacer
	{
		hjblml PlaceLabel(INodeLayout nl, double xOffset, double yOffset, double dx, double dy);
	}
}
