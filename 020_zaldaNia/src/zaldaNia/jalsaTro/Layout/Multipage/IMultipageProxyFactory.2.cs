/*
 * Creates or fetches nodes and builds three kinds of edges: connector, reference and replacement.
 * Every method takes the same context object first. Original nodes, edges and copies are
 * identified by plain object ids, not by Node or Edge references. Connector edges also take a flag
 * for the target end.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IMultipageProxyFactory
	{
		Node CreateProxyNode(gijrtbtrhfigl context, qjfcc edgesIds, object representedNodeId);

		Node GetProxyNode(gijrtbtrhfigl context, object referringProxyId);

		Node GetOriginalNode(gijrtbtrhfigl context, object origNodeId);

		Edge CreateConnectorEdge(gijrtbtrhfigl context, Node connector, Node opposite, object origEdgeId, bool atTarget);

		Edge CreateReferenceEdge(gijrtbtrhfigl context, Node proxyReference, Node opposite, object referencingCopyId);

		Edge CreateReplacementEdge(gijrtbtrhfigl context, Node proxyNode, Node opposite, object replacingEdgeId, object origNodeId);
	}
}
