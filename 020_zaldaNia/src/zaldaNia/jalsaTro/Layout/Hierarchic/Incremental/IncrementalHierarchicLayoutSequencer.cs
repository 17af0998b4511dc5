using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// This interface is called to build the layers of nodes.
	/// </summary>
	public interface ILayeredItemFactory
	{
		/// <summary>
		/// Creates a new layer.
		/// </summary>
		/// <param name="source"> whether the source side is meant. </param>
		/// <param name="index"> the index where the new layer is inserted </param>
		/// <returns>a new layer </returns>
		ILayer CreateLayer(bool source, int index);


		/// <summary>
		/// Returns a layer.
		/// </summary>
		/// <param name="source"> whether the source side is meant. </param>
		/// <param name="index"> the index of the layer </param>
		/// <returns>the layer </returns>
		ILayer GetLayer(bool source, int index);


		/// <summary>
		/// Configures the given layer.
		/// </summary>
		/// <param name="layer"> The layer to be configured. </param>
		/// <param name="useInEdges"> whether the incoming edges are used. </param>
		void ConfigureLayer(ILayer layer, bool useInEdges);


		/// <summary>
		/// Returns the information stored for an edge.
		/// </summary>
		/// <param name="edge"> the edge beeing considered. </param>
		EdgeList GetEdgeInfo(Edge edge);


		/// <summary>
		/// Releases the information stored for an edge.
		/// </summary>
		/// <param name="edge"> the edge.</param>
		void ReleaseEdgeInfo(Edge edge);


		/// <summary>
		/// Removes a dummy node.
		/// </summary>
		/// <param name="dummyNode"> the dummy node </param>
		void RemoveDummyNode(Node dummyNode);


		/// <summary>
		/// Removes a label node.
		/// </summary>
		/// <param name="labelNode"> the label node </param>
		void RemoveLabelNode(Node labelNode);


		/// <summary>
		/// Given an edge this function returns the node that represents its source or target
		/// in the layering.
		/// </summary>
		/// <param name="edge"> the edge specifying the node
		/// </param>
		/// <param name="source">if the source or target node should be reported.
		/// </param>
		/// <returns> the representing node.
		/// </returns>
		Node GetEdgeProxy(Edge edge, bool source);


		/// <summary>
		/// Given an edge and the lane at the source or target node, this function returns the 
		/// node that represents its source or target in the layering.
		/// </summary>
		/// <param name="edge"> the edge specifying the node
		/// </param>
		/// <param name="source">if the source or target node should be reported.
		/// </param>
		/// <param name="laneDescriptor"> the lane at the source/target node.
		/// </param>
		/// <returns> the representing node.
		/// </returns>
		Node GetEdgeProxy(Edge edge, bool source, LaneKey laneDescriptor);


		/// <summary>
		/// Given a proxy node returns the edge it represents.
		/// </summary>
		/// <param name="proxyNode"> the node for which the proxied edge is to be retrieved.
		/// </param>
		/// <returns> the edge for the given proxy. </returns>
		Edge GetProxiedEdge(Node proxyNode);

		/// <summary>
		/// Inserts a new proxy node for a node into a specified layer.
		/// </summary>
		/// <returns> the new node on the inLayer layer. </returns>
		Node CreateProxy(ILayer inLayer, Node forNode, Edge edge);


		/// <summary>
		/// Inserts a new proxy node for a node into a specified layer.
		/// </summary>
		/// <returns> the new node on the inLayer layer. </returns>
		Node CreateProxy(ILayer inLayer, Node forNode,
										Edge edge, LaneKey sld);


		/// <summary>
		/// Removes a proxy node.
		/// </summary>
		/// <param name="proxyNode"> node to remove. </param>
		void RemoveProxy(Node proxyNode);


		/// <summary>
		/// Creates a group node in the given layer.
		/// </summary>
		/// <returns> a new group node </returns>
		Node CreateGroupNode(ILayer layer, object groupId);


		/// <summary>
		/// Creates a dummy node for an edge in the given layer.
		/// </summary>
		Node CreateDummyNode(ILayer layer, Edge edge);


		/// <summary>
		/// Creates a dummy node for an edge in the given layer.
		/// </summary>
		Node CreateDummyNode(ILayer layer, Edge edge, LaneKey laneDescriptor);



		/// <summary>
		/// Inserts a new node with the given size into the layer.
		/// </summary>
		/// <param name="layer"> the layer to insert the node into. </param>
		/// <param name="size"> the size of the node </param>
		/// <param name="edges"> the connected edges. </param>
		/// <returns> the node inserted. </returns>
		Node CreateSizedNode(ILayer layer, RectangleBase.Double size, Edge[] edges);


		/// <summary>
		/// Removes a distance node.
		/// </summary>
		/// <param name="distanceNode"> the node </param>
		void RemoveDistanceNode(Node distanceNode);


		/// <summary>
		/// Returns an edge with similar properties to the given one but
		/// new source and target.
		/// </summary>
		/// <param name="sourceEnd">
		///          indicates whether the source end of the edge is concerned. </param>
		/// <param name="targetEnd">
		///          indicates whether the target end of the edge is concerned. </param>
		Edge ReconnectEdge(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd);


		/// <summary>
		/// Returns an edge with similar properties to the given one but
		/// new source and target.
		/// </summary>
		/// <param name="sourceEnd">
		///          indicates whether the source end of the edge is concerned. </param>
		/// <param name="targetEnd">
		///          indicates whether the target end of the edge is concerned. </param>
		Edge RedirectEdge(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd);

		/// <summary>
		/// Creates an edge between the given nodes that replaces the representative.
		/// </summary>
		Edge CreateMergedEdge(Node gn1, Node gn2, Edge representative);


		/// <summary>
		/// Creates an edge that connects the edge to the given proxy node in the layer.
		/// </summary>
		Edge CreateProxyEdge(ILayer layer, Edge edge, Node toProxy);


		/// <summary>
		/// Returns the original edge for the given edge.
		/// </summary>
		Edge GetOriginalEdge(Edge edge);


		/// <summary>
		/// Creates a dummy node for the edge in the given layer.
		/// </summary>
		Node CreateEdgeDummy(ILayer layer, Edge edge);


		/// <summary>
		/// Returns the proxy edge of the node.
		/// </summary>
		Edge GetProxyEdge(Node node);

		/// <summary>
		/// Returns the information stored for a node.
		/// </summary>
		INodeInfo GetNodeInfo(Node node);


		/// <summary>
		/// Sets the information of a node.
		/// </summary>
		INodeInfo SetNodeInfo(Node node, Node proxy,
																  	Edge edge);


		/// <summary>
		/// Returns the port information for edge and node.
		/// </summary>
		INodeInfo GetPortInfo(Node node, Edge edge);


		/// <summary>
		/// Returns the port information for edge and node.
		/// </summary>
		INodeInfo GetPortInfo(Node node, Edge edge,
											LaneKey laneDescriptor);


		/// <summary>
		/// Returns the group information for the node.
		/// </summary>
		INodeInfo GetGroupInfo(Node node, object groupId, bool source);

		/// <summary>
		/// Creates a new node of the given type in the layer.
		/// </summary>
		/// <param name="groupNode"> the group node. </param>
		/// <param name="layer"> the layer to insert the node into. </param>
		/// <param name="type"> the type of the node. </param>
		Node CreateTypedNode(Node groupNode, ILayer layer, sbyte type);



		/// <summary>
		/// Creates a new node.
		/// </summary>
		Node CreateNode();


		/// <summary>
		/// Returns the layout data for the edge.
		/// </summary>
		/// <param name="edge"> the edge</param>
		IEdgeData GetEdgeLayoutInfo(Edge edge);


		/// <summary>
		/// Returns the label data for the edge.
		/// </summary>
		/// <param name="edge"> the edge</param>
		IEdgeData GetEdgeLabelInfo(Edge edge);


		/// <summary>
		/// Returns the routing data for the edge.
		/// </summary>
		/// <param name="edge">the edge to use</param>
		IEdgeData GetEdgeRoutingInfo(Edge edge);

		/// <summary>
		/// Removes an edge that connects two nodes of the same layer.
		/// </summary>
		/// <param name="sameLayerEdge">the edge to remove</param>
		void RemoveSameLayerEdge(Edge sameLayerEdge);


		/// <summary>
		/// Sets the port constraint of an edge.
		/// </summary>
		/// <param name="edge">the edge</param>
		/// <param name="source">whether we are at the source.</param>
		/// <param name="pc">the new port constraint for the edge.</param>
		IEdgeData SetPortConstraint(Edge edge, bool source, PortConstraint pc);


		/// <summary>
		/// Assigns an edge to new source and target groups.
		/// </summary>
		IEdgeData SetEdgeGroups(Edge edge, object sgId, object tgId);


		/// <summary>
		/// Creates an edge connecting the given nodes.
		/// </summary>
		/// <returns>
		/// the new edge.
		/// </returns>
		Edge CreateEdge(Node source, Node target);

		/// <summary>
		/// Creates a node for an edge that belongs to a group and inserts it into the specified layer.
		/// </summary>
		/// <param name="groupNode"> the group node the represented path is associated with </param>
		/// <param name="groupId"> the groupId of the new node </param>
		/// <param name="layer"> the layer to put the node into </param>
		/// <param name="e"> the edge </param>
		Node CreateGroupedEdgeNode(Node groupNode, object groupId,
						  ILayer layer, Edge e);
	}

	/// <summary>
	/// Positions at which labels can be added.
	/// </summary>
	public enum LabelAddPosition : sbyte {
		/// <summary>
		/// The values carry bits rather than a sequence. For example, 18 = 16 + 2 and 19 = 16 + 3,
		/// 34 = 32 + 2, and 66 = 64 + 2. The left variants are always one more than the matching
		/// right variant. Do not renumber a member by itself.
		/// </summary>
		AddBelow = 0,
		AddAbove = 1,
		/// <summary>
		/// The right and left groups share the upper bits 16, 32 and 64 and differ only in the low
		/// bits, 2 versus 3.
		/// </summary>
		AddRightTopAligned = 18,
		AddRightBottomAligned = 34,
		AddRightCenterAligned = 66,
		AddLeftTopAligned = 19,
		AddLeftBottomAligned = 35,
		AddLeftCenterAligned = 67
	}
}
