/*
 * Declares the factory that layered-graph code uses to make and remove helper items: proxy,
 * side-proxy, bend, group, multi-edge, boundary and typed nodes; redirected, merged and proxy
 * edges; and the IHierarchicNodeInfo or IIncrementalItem objects kept for nodes and edges. It also
 * answers lookups from a node or edge to related edges, and from a side and index to layers.
 * Several creators come in pairs whose second form adds a stgceihltmtbbcejeg argument.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  public interface IHierarchicItemFactory {
    ILayer GetSideLayer(bool source, int index);
    ILayer GetOppositeSideLayer(bool source, int index);
    void MarkLayerEdges(ILayer layer, bool useInEdges);
    ppahagme GetEdgePath(Edge edge);
    void PrepareEdge(Edge edge);

    void RegisterDummyNode(Node dummyNode);

    void RegisterLabelNode(Node labelNode);

    Node CreateProxyNode(Edge edge, bool source);
    /// <summary>
    /// Takes the same inputs as the overload above plus the descriptor, so a caller without a
    /// descriptor uses the shorter form.
    /// </summary>
    Node CreateProxyNode(Edge edge, bool source, stgceihltmtbbcejeg laneDescriptor);

    Edge GetProxiedEdge(Node proxyNode);

    Node CreateSideProxy(ILayer inLayer, Node forNode, Edge edge);
    Node CreateSideProxy(ILayer inLayer, Node forNode, Edge edge, stgceihltmtbbcejeg sld);
    void RemoveProxyNode(Node proxyNode);
    Node CreateGroupNode(ILayer layer, object groupId);
    Node CreateBendNode(ILayer layer, Edge edge);
    Node CreateBendNode(ILayer layer, Edge edge, stgceihltmtbbcejeg laneDescriptor);

    Node CreateMultiEdgeNode(ILayer layer, ndegocmqfas.Double size, Edge[] edges);

    void RemoveDistanceNode(Node distanceNode);
    /// <summary>
    /// sourceEnd and targetEnd are separate flags, one for each end of oldEdge; the Copy variant
    /// below takes exactly the same arguments.
    /// </summary>
    Edge CreateRedirectedEdge(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd);
    Edge CreateRedirectedEdgeCopy(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd);
    Edge MergeEdges(Node gn1, Node gn2, Edge representative);
    Edge CreateProxyEdge(ILayer layer, Edge edge, Node toProxy);

    Edge GetOriginalEdge(Edge edge);

    Node CreateEdgeProxyNode(ILayer layer, Edge edge);

    Edge GetNodeOwnerEdge(Node node);

    IHierarchicNodeInfo GetNodeInfo(Node node);
    IHierarchicNodeInfo AddProxyInfo(Node node, Node proxy, Edge edge);
    IHierarchicNodeInfo CreateEdgeInfo(Node node, Edge edge);
    IHierarchicNodeInfo CreateEdgeInfo(Node node, Edge edge, stgceihltmtbbcejeg laneDescriptor);
    IHierarchicNodeInfo AddGroupInfo(Node node, object groupId, bool source);

    /// <summary>
    /// The type is passed as a raw sbyte, the underlying type of HierarchicNodeType, so a caller
    /// casts it; for example, (sbyte)HierarchicNodeType.GroupBegin gives 12.
    /// </summary>
    Node CreateTypedNode(Node groupNode, ILayer layer, sbyte type);

    Node CreateNode();

    IIncrementalItem GetEdgeCellInfo(Edge edge);
    IIncrementalItem GetEdgeChainInfo(Edge edge);
    IIncrementalItem GetEdgeBendInfo(Edge edge);

    void RegisterSameLayerEdge(Edge sameLayerEdge);

    IIncrementalItem GetEdgePortInfo(Edge edge, bool source, PortConstraint pc);

    IIncrementalItem GetEdgeGroupInfo(Edge edge, object sgId, object tgId);
    Edge FindEdgeBetween(Node source, Node target);

    Node CreateGroupBoundaryNode(Node groupNode, object groupId, ILayer layer, Edge e);
  }
}
