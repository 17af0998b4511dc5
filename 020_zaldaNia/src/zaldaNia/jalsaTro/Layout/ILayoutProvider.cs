/*
 * Supplies layout data per node and edge object, namely geometry and label layouts, plus the
 * overall bounds as a Rectangle.
 */
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout {
	public interface ILayoutProvider {
		INodeLayout GetNodeLayout(object node);

		IEdgeLayout GetEdgeLayout(object edge);

		INodeLabelLayout[] GetNodeLabels(object node);

		IEdgeLabelLayout[] GetEdgeLabels(object edge);

		Rectangle GetBounds();
	}
}
