/*
 * Factory for multipage helper elements, each call receiving the MultipageContext. Three methods
 * build nodes: representative, reference and proxy. Three methods build edges between a given node
 * and its opposite: connector, reference and replacement. Ids are passed as plain objects.
 * Connector edges also take an atTarget flag, and replacement edges take both the replaced edge id
 * and the original node id.
 */
using System;using zaldaNia.jalsaTro.Algorithms;namespace zaldaNia.jalsaTro.Layout.Multipage {
    public interface IMultipageProxyFactory{ Node CreateRepresentativeNode(MultipageContext context, ItemList edgesIds, Object representedNodeId); Node CreateReferenceNode(MultipageContext context, Object referringProxyId); Node CreateNodeProxy(MultipageContext context, Object origNodeId); Edge CreateConnectorEdge(MultipageContext context, Node connector, Node opposite, object origEdgeId, bool atTarget); Edge CreateReferenceEdge(MultipageContext context, Node proxyReference, Node opposite, Object referencingCopyId); Edge CreateReplacementEdge(MultipageContext context, Node proxyNode, Node opposite, Object replacingEdgeId, Object origNodeId); }
}
