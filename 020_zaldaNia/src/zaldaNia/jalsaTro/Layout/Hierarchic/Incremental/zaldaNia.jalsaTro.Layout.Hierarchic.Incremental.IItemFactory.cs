/*
 * Contract for creating, looking up and removing the helper nodes and edges a hierarchic layout
 * works with: dummy, proxy, side-proxy, group, reference and distance nodes, redirected, proxy and
 * copied edges, and the node infos and ILayoutItem descriptors tied to them. Most node creators
 * take the ghorrn layer the node goes into. Several come as overload pairs where the second adds a
 * LaneDescriptor. GetNodeInfo and GetEdgeDescriptor share their signatures with
 * ILayoutDataProvider.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IItemFactory
	{
		/// <summary>
		/// Layer lookup keyed by a source flag and an integer index; GetLastLayer takes the same
		/// arguments.
		/// </summary>
		ghorrn GetFirstLayer(bool source, int index);

		ghorrn GetLastLayer(bool source, int index);

		void RegisterLayer(ghorrn layer, bool useInEdges);

		zaldaNia.jalsaTro.Algorithms.fsjafsjc GetEdgeData(zaldaNia.jalsaTro.Algorithms.Edge edge);

		void DisposeEdge(zaldaNia.jalsaTro.Algorithms.Edge edge);

		void RemoveDummyNode(zaldaNia.jalsaTro.Algorithms.Node dummyNode);

		void RemoveLabelNode(zaldaNia.jalsaTro.Algorithms.Node labelNode);

		/// <summary>
		/// The source flag picks an end of the edge; the next overload also takes a LaneDescriptor.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Node GetProxyNode(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source);

		zaldaNia.jalsaTro.Algorithms.Node GetProxyNode(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source, 
			LaneDescriptor laneDescriptor);

		/// <summary>
		/// Goes from a proxy node back to an edge, the reverse direction of GetProxyNode.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Edge GetProxyOwnerEdge(zaldaNia.jalsaTro.Algorithms.Node proxyNode);

		/// <summary>
		/// Creates a node in inLayer for a given node and edge; the next overload adds a
		/// LaneDescriptor.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Node CreateDummyNode(ghorrn inLayer, zaldaNia.jalsaTro.Algorithms.Node forNode, 
			zaldaNia.jalsaTro.Algorithms.Edge edge);

		zaldaNia.jalsaTro.Algorithms.Node CreateDummyNode(ghorrn inLayer, zaldaNia.jalsaTro.Algorithms.Node forNode, 
			zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor sld);

		void RemoveProxyNode(zaldaNia.jalsaTro.Algorithms.Node proxyNode);

		zaldaNia.jalsaTro.Algorithms.Node CreateGroupNode(ghorrn layer, object groupId);

		zaldaNia.jalsaTro.Algorithms.Node CreateSideProxy(ghorrn layer, zaldaNia.jalsaTro.Algorithms.Edge edge);

		zaldaNia.jalsaTro.Algorithms.Node CreateSideProxy(ghorrn layer, zaldaNia.jalsaTro.Algorithms.Edge edge, 
			LaneDescriptor laneDescriptor);

		/// <summary>
		/// Creates one node for a whole array of edges, sized by the given GeomRect.Double.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Node CreateDummyForEdges(ghorrn layer, zaldaNia.jalsaTro.Util.Geom.GeomRect.Double size,
			zaldaNia.jalsaTro.Algorithms.Edge[] edges);

		void RemoveDistanceNode(zaldaNia.jalsaTro.Algorithms.Node distanceNode);

		/// <summary>
		/// Takes new source and target nodes, the old edge and two end flags, and returns an Edge;
		/// RedirectEdgeCopy has the same parameters.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Edge RedirectEdge(zaldaNia.jalsaTro.Algorithms.Node newSource, 
			zaldaNia.jalsaTro.Algorithms.Node newTarget, zaldaNia.jalsaTro.Algorithms.Edge oldEdge, 
			bool sourceEnd, bool targetEnd);

		zaldaNia.jalsaTro.Algorithms.Edge RedirectEdgeCopy(zaldaNia.jalsaTro.Algorithms.Node newSource, 
			zaldaNia.jalsaTro.Algorithms.Node newTarget, zaldaNia.jalsaTro.Algorithms.Edge oldEdge, 
			bool sourceEnd, bool targetEnd);

		zaldaNia.jalsaTro.Algorithms.Edge CreateRepresentativeEdge(
			zaldaNia.jalsaTro.Algorithms.Node gn1, zaldaNia.jalsaTro.Algorithms.Node gn2, 
			zaldaNia.jalsaTro.Algorithms.Edge representative);

		zaldaNia.jalsaTro.Algorithms.Edge CreateProxyEdge(ghorrn layer,
			zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.Node toProxy);

		zaldaNia.jalsaTro.Algorithms.Edge CreateEdgeCopy(zaldaNia.jalsaTro.Algorithms.Edge edge);

		zaldaNia.jalsaTro.Algorithms.Node CreateReferenceNode(ghorrn layer, zaldaNia.jalsaTro.Algorithms.Edge edge);

		zaldaNia.jalsaTro.Algorithms.Edge GetEdgeOfNode(zaldaNia.jalsaTro.Algorithms.Node node);

		IHierarchicNodeInfo GetNodeInfo(zaldaNia.jalsaTro.Algorithms.Node node);

		/// <summary>
		/// Each of the info adders returns an IHierarchicNodeInfo; AddSideProxyInfo also has a
		/// LaneDescriptor overload.
		/// </summary>
		IHierarchicNodeInfo AddProxyInfo(zaldaNia.jalsaTro.Algorithms.Node node,
			zaldaNia.jalsaTro.Algorithms.Node proxy, zaldaNia.jalsaTro.Algorithms.Edge edge);

		IHierarchicNodeInfo AddSideProxyInfo(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge);

		IHierarchicNodeInfo AddSideProxyInfo(zaldaNia.jalsaTro.Algorithms.Node node, 
			zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor laneDescriptor);

		IHierarchicNodeInfo AddGroupInfo(zaldaNia.jalsaTro.Algorithms.Node node, object groupId, bool source);

		/// <summary>
		/// The type is passed as a raw sbyte, the same underlying type HierarchicNodeType uses.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Node CreateTypedDummy(
			zaldaNia.jalsaTro.Algorithms.Node groupNode, ghorrn layer, sbyte type);

		zaldaNia.jalsaTro.Algorithms.Node CreatePlainNode();

		/// <summary>
		/// GetEdgeDescriptor, CreateEdgeDescriptor and GetEdgeDescriptorForLayer all map an edge to
		/// an ILayoutItem.
		/// </summary>
		ILayoutItem GetEdgeDescriptor(zaldaNia.jalsaTro.Algorithms.Edge edge);

		ILayoutItem CreateEdgeDescriptor(zaldaNia.jalsaTro.Algorithms.Edge edge);

		ILayoutItem GetEdgeDescriptorForLayer(zaldaNia.jalsaTro.Algorithms.Edge edge);

		void RemoveSameLayerEdge(zaldaNia.jalsaTro.Algorithms.Edge sameLayerEdge);

		/// <summary>
		/// Port constraint and group boundary data also come back as ILayoutItem, keyed by an edge
		/// plus either an end flag and constraint or two group ids.
		/// </summary>
		ILayoutItem GetPortConstraintInfo(
			zaldaNia.jalsaTro.Algorithms.Edge edge, bool source, PortConstraint pc);

		ILayoutItem GetGroupBoundaryInfo(
			zaldaNia.jalsaTro.Algorithms.Edge edge, object sgId, object tgId);

		zaldaNia.jalsaTro.Algorithms.Edge CreateEdge(
			zaldaNia.jalsaTro.Algorithms.Node source, zaldaNia.jalsaTro.Algorithms.Node target);

		zaldaNia.jalsaTro.Algorithms.Node CreateGroupEndNode(
			zaldaNia.jalsaTro.Algorithms.Node groupNode, object groupId, ghorrn layer, zaldaNia.jalsaTro.Algorithms.Edge e);
	}
}
