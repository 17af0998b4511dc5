/*
 * Declares how a multi-page layout creates its helper items: representative, reference and copied
 * nodes, and connector, reference and replacement edges. Each is built within an msqcjepcnggnm
 * context and tied to other items by id.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
  /// <summary>
  /// Creates the special nodes and edges of a multi-page layout.
  /// </summary>
  public interface IMultipageProxyFactory
  {
    Node CreateRepresentativeNode(msqcjepcnggnm context, ectbh edgesIds, object representedNodeId);

    Node CreateReferenceNode(msqcjepcnggnm context, object referringProxyId);

    Node CreateNodeCopy(msqcjepcnggnm context, object origNodeId);

    Edge CreateConnectorEdge(msqcjepcnggnm context, Node connector, Node opposite, object origEdgeId, bool atTarget);

    Edge CreateReferenceEdge(msqcjepcnggnm context, Node proxyReference, Node opposite, object referencingCopyId);

    Edge CreateReplacementEdge(msqcjepcnggnm context, Node proxyNode, Node opposite, object replacingEdgeId, object origNodeId);
  }
}
