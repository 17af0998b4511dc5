using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage {
	/// <summary>
	/// Every member takes the MultipageContext as its first argument.
	/// </summary>
	public interface IProxyFactory {
		/// <param name="context">the context of the multipage layout, including the graph</param>
		/// <param name="edgesIds">contains ids of original graph edges</param>
		/// <param name="representedNodeId">the original node corresponding to a proxy reference</param>
		Node CreateRepresentedNode(MultipageContext context, DataList edgesIds, object representedNodeId);

		/// <summary>
		/// Looks a node up by proxy id instead of creating one.
		/// </summary>
		Node FindReferencingNode(MultipageContext context, object referringProxyId);

		Node FindProxyNode(MultipageContext context, object origNodeId);

		/// <param name="context">the context of the multipage layout, including the graph</param>
		/// <param name="connector">the connector node of the edge</param>
		/// <param name="opposite">the node at the other end of the edge</param>
		/// <param name="origEdgeId">id of the edge the edge should correspond to</param>
		/// <param name="atTarget">if true, the edge is directed towards the connector</param>
		Edge CreateConnectorEdge(MultipageContext context, Node connector, Node opposite, object origEdgeId, bool atTarget);

		/// <summary>
		/// Follows the same end-node pattern as CreateConnectorEdge; the id names the referencing
		/// copy.
		/// </summary>
		Edge CreateReferenceEdge(MultipageContext context, Node proxyReference, Node opposite, object referencingCopyId);

		/// <summary>
		/// Takes two ids: the edge being replaced and the original node.
		/// </summary>
		Edge CreateReplacementEdge(MultipageContext context, Node proxyNode, Node opposite, object replacingEdgeId, object origNodeId);
	}
}
