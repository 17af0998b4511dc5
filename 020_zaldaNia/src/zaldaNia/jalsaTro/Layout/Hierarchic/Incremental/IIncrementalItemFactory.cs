/*
 * Factory contract for the incremental hierarchic layout. It creates, registers and removes helper
 * nodes: dummy, proxy, group, connector, spacer, block and label nodes. It creates, redirects,
 * replaces and removes edges, including proxy and representative edges. It maps helpers back to
 * the edges they stand for and hands out group cells and edge layout descriptors for placements.
 * Layers are addressed by a source flag and an index.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	public interface IIncrementalItemFactory {
		ILayer GetLayer(bool source, int index);

		ILayer GetOppositeLayer(bool source, int index);

		void SetLayerEdgeUsage(ILayer layer, bool useInEdges);

		EdgeDescriptor GetEdgeDescriptor(Edge edge);

		void RemoveEdgeFromLayers(Edge edge);

		void RegisterDummyNode(Node dummyNode);

		void RegisterLabelNode(Node labelNode);

		Node CreateEndDummyNode(Edge edge, bool source);

		/// <summary>
		/// This overload matches the one above with an extra LaneDescriptor; CreateProxyNode,
		/// CreateDummyNode and GetEdgePlacement are paired the same way.
		/// </summary>
		Node CreateEndDummyNode(Edge edge, bool source, LaneDescriptor laneDescriptor);

		Edge GetEdgeOfProxy(Node proxyNode);

		Node CreateProxyNode(ILayer inLayer, Node forNode, Edge edge);

		Node CreateProxyNode(ILayer inLayer, Node forNode, Edge edge, LaneDescriptor sld);

		void RemoveProxyNode(Node proxyNode);

		Node CreateGroupNode(ILayer layer, object groupId);

		Node CreateDummyNode(ILayer layer, Edge edge);

		Node CreateDummyNode(ILayer layer, Edge edge, LaneDescriptor laneDescriptor);

		Node CreateBlockNode(ILayer layer, zaldaNia.jalsaTro.Util.Geom.Dimension2D.Double size, Edge[] edges);

		void RegisterDistanceNode(Node distanceNode);

		/// <summary>
		/// RedirectEdge and ReplaceEdge share one signature: the new end nodes, the old edge, and
		/// one flag for each end.
		/// </summary>
		Edge RedirectEdge(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd);

		Edge ReplaceEdge(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd);

		Edge CreateRepresentativeEdge(Node gn1, Node gn2, Edge representative);

		Edge CreateProxyEdge(ILayer layer, Edge edge, Node toProxy);

		Edge GetOriginalEdge(Edge edge);

		Node GetDummyNode(ILayer layer, Edge edge);

		Edge GetEdgeOfNode(Node node);

		IGroupCell GetNodePlacement(Node node);

		IGroupCell AssignPlacement(Node node, Node proxy, Edge edge);

		IGroupCell GetEdgePlacement(Node node, Edge edge);

		IGroupCell GetEdgePlacement(Node node, Edge edge, LaneDescriptor laneDescriptor);

		IGroupCell GetGroupPlacement(Node node, object groupId, bool source);

		/// <summary>
		/// The connector type is passed as a raw sbyte, not as an enum value.
		/// </summary>
		Node CreateConnectorNode(Node groupNode, ILayer layer, sbyte type);

		Node CreateSpacerNode();

		IEdgeLayoutInfo GetSourcePlacement(Edge edge);

		IEdgeLayoutInfo GetTargetPlacement(Edge edge);

		IEdgeLayoutInfo GetLabelPlacement(Edge edge);

		void RegisterSameLayerEdge(Edge sameLayerEdge);

		/// <summary>
		/// Unlike the separate source and target placement getters, this one selects the end by a
		/// flag and also takes a port constraint.
		/// </summary>
		IEdgeLayoutInfo GetPortPlacement(Edge edge, bool source, PortConstraint pc);

		IEdgeLayoutInfo GetGroupEndPlacement(Edge edge, object sgId, object tgId);

		Edge FindEdgeBetween(Node source, Node target);

		Node CreateInterconnectorProxy(Node groupNode, object groupId, ILayer layer, Edge e);
	}
}
