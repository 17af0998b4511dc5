/*
 * Declares creation callbacks for represented, referencing and proxy nodes and for connector,
 * reference and replacing edges. Every method takes a ProxyContext first and returns the new Node
 * or Edge. The original nodes and edges are passed as object ids, not as graph objects, while the
 * connecting end nodes are passed as Node instances.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IProxyFactory
	{
		zaldaNia.jalsaTro.Algorithms.Node CreateRepresentedNode(ProxyContext context, zaldaNia.jalsaTro.Algorithms.hrfbp edgesIds, object representedNodeId);
		zaldaNia.jalsaTro.Algorithms.Node CreateReferencingNode(ProxyContext context, object referringProxyId);
		zaldaNia.jalsaTro.Algorithms.Node CreateProxyNode(ProxyContext context, object origNodeId);
		zaldaNia.jalsaTro.Algorithms.Edge CreateConnectorEdge(ProxyContext context, zaldaNia.jalsaTro.Algorithms.Node connector, zaldaNia.jalsaTro.Algorithms.Node opposite, object origEdgeId, bool atTarget);
		zaldaNia.jalsaTro.Algorithms.Edge CreateReferenceEdge(ProxyContext context, zaldaNia.jalsaTro.Algorithms.Node proxyReference, zaldaNia.jalsaTro.Algorithms.Node opposite, object referencingCopyId);
		zaldaNia.jalsaTro.Algorithms.Edge CreateReplacingEdge(ProxyContext context, zaldaNia.jalsaTro.Algorithms.Node proxyNode, zaldaNia.jalsaTro.Algorithms.Node opposite, object replacingEdgeId, object origNodeId);
	}
}
