/*
 * Declares the factory that the layer stages in this namespace receive as their IItemFactory
 * argument (IHierarchicLayerStage.Apply, both ITwoPassLayerStage passes and
 * ILayeringStage.ApplyLayering). It looks up and creates ILayer instances, creates auxiliary nodes
 * and edges such as proxy, dummy, group, bundle and merged ones, redirects edges, and removes
 * auxiliary items again. Several creators and lookups come in pairs where the second overload adds
 * a LaneDescriptor. Per-item info objects come back as aromrddoi for nodes and as bobogbsnt for
 * edges.
 */
using System;

using zaldaNia.jalsaTro.Algorithms;


namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IItemFactory
	{
	
		/// <summary>
		/// GetLayer and GetOrCreateLayer share the same parameter shape, a bool flag followed by an
		/// int index.
		/// </summary>
		ILayer GetLayer(bool source, int index);
		ILayer GetOrCreateLayer(bool source, int index);
		/// <summary>
		/// AttachLayer takes an existing ILayer plus a flag instead of the bool and index key used
		/// by the two lookups above.
		/// </summary>
		void AttachLayer(ILayer layer, bool useInEdges);
		zaldaNia.jalsaTro.Algorithms.orlghpbj GetEdgeMapping(zaldaNia.jalsaTro.Algorithms.Edge edge);
		void RemoveDummyEdge(zaldaNia.jalsaTro.Algorithms.Edge edge);
		void RemoveDummyNode(zaldaNia.jalsaTro.Algorithms.Node dummyNode);
		void RemoveLabelNode(zaldaNia.jalsaTro.Algorithms.Node labelNode);
		zaldaNia.jalsaTro.Algorithms.Node GetEdgeEndNode(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source);
		/// <summary>
		/// This is the lane-aware overload of GetEdgeEndNode. CreateProxyNode, CreateDummyNode and
		/// GetNodeEdgeInfo follow the same pattern, adding a trailing LaneDescriptor to their
		/// shorter form.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Node GetEdgeEndNode(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source, LaneDescriptor laneDescriptor);
		zaldaNia.jalsaTro.Algorithms.Edge GetProxyEdge(zaldaNia.jalsaTro.Algorithms.Node proxyNode);
		/// <summary>
		/// The proxy, dummy, group and bundle creators all take the target ILayer as an argument,
		/// unlike CreateNode.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Node CreateProxyNode(ILayer inLayer, zaldaNia.jalsaTro.Algorithms.Node forNode, zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.Node CreateProxyNode(ILayer inLayer, zaldaNia.jalsaTro.Algorithms.Node forNode, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor sld);
		void RemoveProxyNode(zaldaNia.jalsaTro.Algorithms.Node proxyNode);
		zaldaNia.jalsaTro.Algorithms.Node CreateGroupNode(ILayer layer, object groupId);
		zaldaNia.jalsaTro.Algorithms.Node CreateDummyNode(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.Node CreateDummyNode(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor laneDescriptor);
		zaldaNia.jalsaTro.Algorithms.Node CreateEdgeBundleNode(ILayer layer, zaldaNia.jalsaTro.Util.Geom.obpjjadpkqi.Double size, zaldaNia.jalsaTro.Algorithms.Edge[] edges);
		void RemoveDistanceNode(zaldaNia.jalsaTro.Algorithms.Node distanceNode);
		/// <summary>
		/// RedirectEdge and RedirectEdgeEnds have identical parameters: the new source and target,
		/// the old edge, and one bool for each end. Both return an Edge.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Edge RedirectEdge(zaldaNia.jalsaTro.Algorithms.Node newSource, zaldaNia.jalsaTro.Algorithms.Node newTarget, zaldaNia.jalsaTro.Algorithms.Edge oldEdge, bool sourceEnd, bool targetEnd);
		zaldaNia.jalsaTro.Algorithms.Edge RedirectEdgeEnds(zaldaNia.jalsaTro.Algorithms.Node newSource, zaldaNia.jalsaTro.Algorithms.Node newTarget, zaldaNia.jalsaTro.Algorithms.Edge oldEdge, bool sourceEnd, bool targetEnd);
		zaldaNia.jalsaTro.Algorithms.Edge CreateMergedEdge(zaldaNia.jalsaTro.Algorithms.Node gn1, zaldaNia.jalsaTro.Algorithms.Node gn2, zaldaNia.jalsaTro.Algorithms.Edge representative);
		zaldaNia.jalsaTro.Algorithms.Edge CreateLayerEdge(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.Node toProxy);
		zaldaNia.jalsaTro.Algorithms.Edge GetOriginalEdge(zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.Node GetProxyNode(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.Edge GetNodeEdge(zaldaNia.jalsaTro.Algorithms.Node node);
		/// <summary>
		/// GetNodeInfo, AddNodeInfo, both GetNodeEdgeInfo overloads and AddGroupInfo all return
		/// aromrddoi.
		/// </summary>
		aromrddoi GetNodeInfo(zaldaNia.jalsaTro.Algorithms.Node node);
		aromrddoi AddNodeInfo(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Node proxy, zaldaNia.jalsaTro.Algorithms.Edge edge);
		aromrddoi GetNodeEdgeInfo(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge);
		aromrddoi GetNodeEdgeInfo(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor laneDescriptor);
		aromrddoi AddGroupInfo(zaldaNia.jalsaTro.Algorithms.Node node, object groupId, bool source);
		/// <summary>
		/// The type argument is a raw sbyte code rather than an enum value.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Node CreateGroupProxyNode(zaldaNia.jalsaTro.Algorithms.Node groupNode, ILayer layer, sbyte type);
		/// <summary>
		/// This is the only node creator that takes no arguments.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Node CreateNode();
		/// <summary>
		/// Five edge-keyed getters return bobogbsnt: this one, the next two, GetPortSideInfo and
		/// GetGroupEdgeInfo. GetPortSideInfo also takes an end flag and a PortConstraint, and
		/// GetGroupEdgeInfo also takes two group id objects.
		/// </summary>
		bobogbsnt GetEdgeSegmentInfo(zaldaNia.jalsaTro.Algorithms.Edge edge);
		bobogbsnt GetEdgePortInfo(zaldaNia.jalsaTro.Algorithms.Edge edge);
		bobogbsnt GetEdgeLayoutInfo(zaldaNia.jalsaTro.Algorithms.Edge edge);
		void RemoveSameLayerEdge(zaldaNia.jalsaTro.Algorithms.Edge sameLayerEdge);
		bobogbsnt GetPortSideInfo(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source, PortConstraint pc);
		bobogbsnt GetGroupEdgeInfo(zaldaNia.jalsaTro.Algorithms.Edge edge, object sgId, object tgId);
		/// <summary>
		/// Unlike the other edge creators, FindOrCreateEdge takes only the two end nodes and no
		/// existing edge.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Edge FindOrCreateEdge(zaldaNia.jalsaTro.Algorithms.Node source, zaldaNia.jalsaTro.Algorithms.Node target);
		zaldaNia.jalsaTro.Algorithms.Node CreateGroupedEdgeNode(zaldaNia.jalsaTro.Algorithms.Node groupNode, object groupId, ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge e);
	}
}
