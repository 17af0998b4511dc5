/*
 * Gathers the graph-editing operations used while layers are built. It finds or creates layers by
 * a source flag and an index, and creates and removes helper nodes of several kinds: dummy, bend,
 * label, merged, proxy, group marker and group segment. It also rewires edges and queries per-node
 * group info and per-edge layer data. Every Create method returns the new Node or Edge. Most of
 * them also take the ILayer the new item belongs in, so callers have to resolve the layer first,
 * for example through GetLayerAt.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerGraphOperations
	{
		ILayer GetLayerAt(bool source, int index);

		ILayer FindLayerAt(bool source, int index);

		void RegisterLayerEdges(ILayer layer, bool useInEdges);

		kpqgfnrt GetEdgeCell(Edge edge);

		void UnregisterEdge(Edge edge);

		void RemoveDummyNode(Node dummyNode);

		void RemoveLabelNode(Node labelNode);

		/// <summary>
		/// The two overloads differ only by the trailing lane descriptor. The source flag selects
		/// which end of the edge is meant.
		/// </summary>
		Node GetEdgeProxy(Edge edge, bool source);

		Node GetEdgeProxy(Edge edge, bool source, pafkhkjjphdhtiigti laneDescriptor);

		Edge GetProxyEdge(Node proxyNode);

		Node CreateDummyNode(ILayer inLayer, Node forNode, Edge edge);

		Node CreateDummyNode(ILayer inLayer, Node forNode, Edge edge, pafkhkjjphdhtiigti sld);

		void RemoveProxyNode(Node proxyNode);

		Node GetOrCreateGroupNode(ILayer layer, object groupId);

		Node CreateBendNode(ILayer layer, Edge edge);

		Node CreateBendNode(ILayer layer, Edge edge, pafkhkjjphdhtiigti laneDescriptor);

		Node CreateMergedNode(ILayer layer, ilehkobbtkt.Double size, Edge[] edges);

		void RemoveDistanceNode(Node distanceNode);

		/// <summary>
		/// ReplaceEdgeEnds and ReattachEdge below have exactly the same parameter list, so the
		/// method name alone selects the behaviour. Both return an Edge and take one flag for each
		/// end.
		/// </summary>
		Edge ReplaceEdgeEnds(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd);

		Edge ReattachEdge(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd);

		Edge CreateParallelEdge(Node gn1, Node gn2, Edge representative);

		Edge CreateProxyEdge(ILayer layer, Edge edge, Node toProxy);

		Edge CreateReversedEdge(Edge edge);

		Node CreateLabelNode(ILayer layer, Edge edge);

		Edge GetAssociatedEdge(Node node);

		/// <summary>
		/// Four lookups return IGroupInfo: by node, by node and edge with or without a lane
		/// descriptor, and by group id with a source flag.
		/// </summary>
		IGroupInfo GetGroupInfo(Node node);

		IGroupInfo RegisterGroupProxy(Node node, Node proxy, Edge edge);

		IGroupInfo FindGroupInfo(Node node, Edge edge);

		IGroupInfo FindGroupInfo(Node node, Edge edge, pafkhkjjphdhtiigti laneDescriptor);

		IGroupInfo FindGroupInfoById(Node node, object groupId, bool source);

		Node CreateGroupMarker(Node groupNode, ILayer layer, sbyte type);

		Node CreateNode();

		/// <summary>
		/// Span, source-end and target-end data for an edge all come back as ILayerItemData, the
		/// same type that IIncrementalInfoProvider.GetEdgeInfo returns.
		/// </summary>
		ILayerItemData GetEdgeSpan(Edge edge);

		ILayerItemData GetEdgeSourceInfo(Edge edge);

		ILayerItemData GetEdgeTargetInfo(Edge edge);

		void RemoveSameLayerEdge(Edge sameLayerEdge);

		ILayerItemData GetPortInfo(Edge edge, bool source, PortConstraint pc);

		ILayerItemData GetGroupEndInfo(Edge edge, object sgId, object tgId);

		Edge FindEdgeBetween(Node source, Node target);

		Node CreateGroupSegmentNode(Node groupNode, object groupId, ILayer layer, Edge e);
	}
}
