/*
 * Maps between parameters and geometry for edge labels: it computes bounds from a label size, the
 * edge and end-node layouts and a parameter, turns bounds back into a parameter, and lists
 * candidate placements in a YList.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout {
	public interface IEdgeLabelModel {
		object DefaultParameter { get; }

		YOrientedRectangle CalculateLabelBounds(YDimension labelSize, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, object param);

		YList CalculateLabelPlacement(IEdgeLabelLayout labelLayout, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);

		object CalculateLabelPosition(YOrientedRectangle labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
	}
}
