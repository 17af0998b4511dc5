/*
 * Gives per-item access to layout data: node and edge layouts and arrays of node and edge label
 * layouts, each looked up by its item object, plus the graph's bounding Rectangle.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
	public interface ILayoutDataProvider
	{
		INodeLayout GetNodeLayout(object node);

		IEdgeLayout GetEdgeLayout(object edge);

		INodeLabelLayout[] GetNodeLabelLayouts(object node);

		IEdgeLabelLayout[] GetEdgeLabelLayouts(object edge);

		Rectangle GetGraphBounds();
	}
}
