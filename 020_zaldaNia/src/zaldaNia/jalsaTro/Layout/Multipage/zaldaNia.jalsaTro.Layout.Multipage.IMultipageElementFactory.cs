/*
 * Contract for building the nodes and edges of multipage output from a MultipageContext and id
 * objects of original items. It covers proxy nodes, proxy references and original nodes, plus
 * connector, reference and replacing edges that join one of those nodes to an opposite node.
 */
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IMultipageElementFactory
	{
		zaldaNia.jalsaTro.Algorithms.Node CreateProxyNode(MultipageContext context, 
			zaldaNia.jalsaTro.Algorithms.EdgeList edgesIds, object representedNodeId);

		zaldaNia.jalsaTro.Algorithms.Node CreateProxyReference(
			MultipageContext context, object referringProxyId);

		zaldaNia.jalsaTro.Algorithms.Node CreateOriginalNode(
			MultipageContext context, object origNodeId);

		zaldaNia.jalsaTro.Algorithms.Edge CreateConnectorEdge(
			MultipageContext context, zaldaNia.jalsaTro.Algorithms.Node connector, 
			zaldaNia.jalsaTro.Algorithms.Node opposite, object origEdgeId, bool atTarget);

		zaldaNia.jalsaTro.Algorithms.Edge CreateReferenceEdge(
			MultipageContext context, zaldaNia.jalsaTro.Algorithms.Node proxyReference,
			zaldaNia.jalsaTro.Algorithms.Node opposite, object referencingCopyId);

		/// <summary>
		/// Takes both the replacing edge's id and the original node's id.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Edge CreateReplacingEdge(
			MultipageContext context, zaldaNia.jalsaTro.Algorithms.Node proxyNode, 
			zaldaNia.jalsaTro.Algorithms.Node opposite, object replacingEdgeId, object origNodeId);
	}
}
