/*
 * Read access to a layout: the node and edge layouts, their label layouts, and the overall bounds.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
using Rectangle=zaldaNia.jalsaTro.Util.Geom.Rectangle;
namespace zaldaNia.jalsaTro.Layout
{
	public interface IGraphLayoutView
	{
		INodeLayout GetNodeLayout(object node);
		IEdgeLayout GetEdgeLayout(object edge);
		INodeLabel[] GetNodeLabelLayouts(object node);
		IEdgeLabel[] GetEdgeLabelLayouts(object edge);
		Rectangle GetBounds();
	}
}
