/*
 * Factory for the helper items of a layered graph: proxy, bend, label, group, side and connector
 * nodes, redirected and grouped edges, and the cell and routing records of nodes and edges.
 * ILayeringStage, ISequenceBuildingStage and IDualPhaseStage each receive it together with the
 * graph, the layer list and the data provider.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IHierarchicItemFactory
	{
		/// <summary>
		/// Both lookups take a source flag and an index and return a layer sequence; the target
		/// variant still takes the flag.
		/// </summary>
		ILayerSequence GetLayerAtSourceIndex(bool source, int index);
		ILayerSequence GetLayerAtTargetIndex(bool source, int index);
		void ApplyLayerEdgeMode(ILayerSequence layer, bool useInEdges);
		EdgeBendList GetEdgeBends(Edge edge);
		void RemoveEdgeDummies(Edge edge);
		void RemoveDummyNode(Node dummyNode);
		void RemoveLabelNode(Node labelNode);
		Node GetProxyNode(Edge edge, bool source);
		/// <summary>
		/// Each overload that takes a LaneDescriptor matches an overload without one, with the lane
		/// as an extra last argument.
		/// </summary>
		Node GetProxyNode(Edge edge, bool source, LaneDescriptor laneDescriptor);
		Edge GetProxyEdge(Node proxyNode);
		Node CreateProxyNode(ILayerSequence inLayer, Node forNode, Edge edge);
		Node CreateProxyNode(ILayerSequence inLayer, Node forNode, Edge edge, LaneDescriptor sld);
		void RemoveProxyNode(Node proxyNode);
		Node CreateGroupNode(ILayerSequence layer, object groupId);
		Node CreateBendNode(ILayerSequence layer, Edge edge);
		Node CreateBendNode(ILayerSequence layer, Edge edge, LaneDescriptor laneDescriptor);
		Node CreateLabelNode(ILayerSequence layer, Dimension2D.Double size, Edge[] edges);
		void RemoveDistanceNode(Node distanceNode);
		/// <summary>
		/// This method and its Copy variant take identical parameters and both return the resulting
		/// edge.
		/// </summary>
		Edge RedirectEdgeEndpoints(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd);
		Edge RedirectEdgeEndpointsCopy(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd);
		Edge CreateGroupedEdge(Node gn1, Node gn2, Edge representative);
		Edge CreateEdgeProxy(ILayerSequence layer, Edge edge, Node toProxy);
		Edge GetEdgeCounterpart(Edge edge);
		Node CreateSideProxy(ILayerSequence layer, Edge edge);
		Edge GetRepresentingEdge(Node node);
		IGroupCell GetNodeInfo(Node node);
		/// <summary>
		/// Unlike GetNodeInfo, this takes the proxy node and an edge and returns the resulting
		/// cell.
		/// </summary>
		IGroupCell SetNodeInfo(Node node, Node proxy, Edge edge);
		IGroupCell GetEdgeInfo(Node node, Edge edge);
		IGroupCell GetEdgeInfo(Node node, Edge edge, LaneDescriptor laneDescriptor);
		IGroupCell GetGroupInfo(Node node, object groupId, bool source);
		/// <summary>
		/// type is a raw sbyte rather than one of this namespace's sbyte enums, so the caller
		/// passes the number itself.
		/// </summary>
		Node CreateGroupProxy(Node groupNode, ILayerSequence layer, sbyte type);
		Node CreateNode();
		IEdgeRoutingInfo GetEdgeRoutingInfo(Edge edge);
		IEdgeRoutingInfo GetSameLayerEdgeInfo(Edge edge);
		IEdgeRoutingInfo GetReversedEdgeInfo(Edge edge);
		void RemoveSameLayerEdge(Edge sameLayerEdge);
		/// <summary>
		/// These two methods create routing records: one for an edge end with a port constraint,
		/// one for an edge between two group ids.
		/// </summary>
		IEdgeRoutingInfo CreatePortEdgeInfo(Edge edge, bool source, PortConstraint pc);
		IEdgeRoutingInfo CreateGroupEdgeInfo(Edge edge, object sgId, object tgId);
		Edge CreateEdge(Node source, Node target);
		Node CreateGroupConnectorNode(Node groupNode, object groupId, ILayerSequence layer, Edge e);
	}
}
