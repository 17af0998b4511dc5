/*
 * Every method takes the PageContext first and builds its node or edge from object ids. The edge
 * methods also take the two nodes the edge joins.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
	/// <summary>
	/// Creates the nodes and edges that connect the pages of a multi-page layout.
	/// </summary>
	public interface IPageProxyFactory
	{
		/// <summary>
		/// Takes an EdgeList of edge ids together with the id of the represented node.
		/// </summary>
		Node CreateRepresentedNode(PageContext context, EdgeList edgesIds, object representedNodeId);

		Node CreateReferencingNode(PageContext context, object referringProxyId);

		Node CreateOriginalNode(PageContext context, object origNodeId);

		Edge CreateConnectorEdge(PageContext context, Node connector, Node opposite, object origEdgeId, bool atTarget);

		Edge CreateReferenceEdge(PageContext context, Node proxyReference, Node opposite, object referencingCopyId );

		/// <summary>
		/// Needs both the id of the replacing edge and the id of the original node.
		/// </summary>
		Edge CreateReplacementEdge(PageContext context, Node proxyNode, Node opposite, object replacingEdgeId, object origNodeId);
	}
}
