/*
 * Declares the factory that layer assignment and later steps use to add and take back layer
 * content; an instance reaches ILayerAssigner.AssignLayers as its itemFactory. Create methods make
 * dummy, bend, bus, group, spare, edge-end and proxy nodes, and several of them have an overload
 * that also takes a LaneDescriptor. Release and Remove methods take back edges and dummy, label,
 * proxy and distance nodes. Redirect methods take an old edge and new source and target nodes and
 * return an Edge. Lookup methods return the IGroupCell, EdgePath or ILayerEdgeDescriptor tied to a
 * node or edge.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
		/// <summary>
		/// A component that populates layers with nodes and is able to create dummy nodes and edges.
		/// </summary>
		
		public interface ILayerItemFactory {
				
				ILayer GetSourceSideLayer(bool source, int index);
				
				ILayer GetTargetSideLayer(bool source, int index);
				
				void ProcessLayerEdges(ILayer layer, bool useInEdges);
				
				EdgePath GetEdgePathCell(Edge edge);
				
				void ReleaseEdge(Edge edge);
				
				void ReleaseDummyNode(Node dummyNode);
				
				void ReleaseLabelNode(Node labelNode);
				
				Node CreateDummyNode(Edge edge, bool source);
				
				Node CreateDummyNode(Edge edge, bool source, LaneDescriptor laneDescriptor);
				
				Edge GetProxyEdge(Node proxyNode);
				
				Node CreateEdgeNodeInLayer(ILayer inLayer, Node forNode, Edge edge);
				
				Node CreateEdgeNodeInLayer(ILayer inLayer, Node forNode, Edge edge, LaneDescriptor sld);
				
				void RemoveProxyNode(Node proxyNode);
				
				Node CreateGroupNode(ILayer layer, object groupId);
				
				Node CreateBendNode(ILayer layer, Edge edge);
				
				Node CreateBendNode(ILayer layer, Edge edge, LaneDescriptor laneDescriptor);
				
				/// <summary>
				/// Takes all bus edges at once as one Edge array, sized by the given
				/// Dimension2D.Double, unlike the single-edge create methods.
				/// </summary>
				Node CreateBusNode(ILayer layer, Dimension2D.Double size, Edge[] edges);
				
				void RemoveDistanceNode(Node distanceNode);
				
				/// <summary>
				/// The sourceEnd and targetEnd flags are separate, so any of the four combinations
				/// can be passed; RedirectEdgeAndKeep takes the same arguments.
				/// </summary>
				Edge RedirectEdge(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd);
				
				Edge RedirectEdgeAndKeep(Node newSource, Node newTarget, Edge oldEdge, bool sourceEnd, bool targetEnd);
				
				Edge CreateRepresentativeEdge(Node gn1, Node gn2, Edge representative);
				
				Edge CreateProxyEdge(ILayer layer, Edge edge, Node toProxy);
				
				Edge GetOppositeEdge(Edge edge);
				
				Node CreateEdgeEndNode(ILayer layer, Edge edge);
				
				Edge GetNodeEdge(Node node);
				
				IGroupCell GetNodeCell(Node node);
				
				IGroupCell CreateProxyCell(Node node, Node proxy, Edge edge);
				
				IGroupCell GetEdgeCell(Node node, Edge edge);
				
				IGroupCell GetEdgeCell(Node node, Edge edge, LaneDescriptor laneDescriptor);
				
				IGroupCell GetGroupCell(Node node, object groupId, bool source);
				
				/// <summary>
				/// The type arrives as a raw sbyte, whereas IGroupCell.Type exposes a
				/// LayerNodeType.
				/// </summary>
				Node CreateTypedGroupNode(Node groupNode, ILayer layer, sbyte type);
				
				Node CreateSpareNode();
				
				/// <summary>
				/// GetEdgeLayout, GetEdgePortLayout, GetEdgeBendLayout, ApplyPortConstraint and
				/// GetEdgeGroupLayout all return an ILayerEdgeDescriptor for the given edge.
				/// </summary>
				ILayerEdgeDescriptor GetEdgeLayout(Edge edge);
				
				ILayerEdgeDescriptor GetEdgePortLayout(Edge edge);
				
				ILayerEdgeDescriptor GetEdgeBendLayout(Edge edge);
				
				void ProcessSameLayerEdge(Edge sameLayerEdge);
				
				ILayerEdgeDescriptor ApplyPortConstraint(Edge edge, bool source, PortConstraint pc);
				
				ILayerEdgeDescriptor GetEdgeGroupLayout(Edge edge, object sgId, object tgId);
				
				Edge CreateEdgeBetween(Node source, Node target);
				
				Node CreateGroupedNode(Node groupNode, object groupId, ILayer layer, Edge e);
		}
}
