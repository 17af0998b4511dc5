/*
 * Node label model: it computes bounds from a label size, node layout and parameter, turns bounds
 * back into a parameter, and lists placements.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout {
	public interface INodeLabelModel {
		object DefaultParameter { get; }

		YOrientedRectangle CalculateLabelBounds(YDimension labelSize, INodeLayout nodeLayout, object param);

		YList CalculateLabelPlacement(INodeLabelLayout nl, INodeLayout nodeLayout);

		object CalculateLabelPosition(YOrientedRectangle labelBounds, INodeLayout nodeLayout);
	}
}
