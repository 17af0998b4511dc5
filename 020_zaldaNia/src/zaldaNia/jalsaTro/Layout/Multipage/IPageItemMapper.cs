/*
 * Maps graph nodes and edges to page items, node label layouts to identified elements, and edge
 * label layouts to identified items.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IPageItemMapper
	{
		IPageNode MapNode(Node n);
		IPageEdge MapEdge(Edge e);
		IIdentifiedElement MapLabelItem(INodeLabelLayout nll);
		IIdentifiedItem MapGroupItem(IEdgeLabelLayout ell);
	}
}
