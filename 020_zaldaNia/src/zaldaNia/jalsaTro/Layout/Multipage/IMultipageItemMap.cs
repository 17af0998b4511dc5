/*
 * Looks up multipage proxy and identity objects for nodes, edges, node labels and edge labels.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IMultipageItemMap
	{
		IPageNodeProxy GetProxy(zaldaNia.jalsaTro.Algorithms.Node n);

		IPageEdgeProxy GetEdgeProxy(zaldaNia.jalsaTro.Algorithms.Edge e);

		IPageNodeIdentity GetNodeIdentity(INodeLabelLayout nll);

		IPageItemIdentity GetItemIdentity(IEdgeLabelLayout ell);
	}
}
