using System;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms.IO;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using System.Security;
using zaldaNia.Geometry;
using zaldaNia.Collections;
using zaldaNia.jalsaTro.Layout.Labeling;
using zaldaNia.jalsaTro.Layout.Multipage;
using zaldaNia.jalsaTro.Layout.Orthogonal;
using zaldaNia.jalsaTro.Layout.Router;
using zaldaNia.jalsaTro.Layout.Router.Polyline;
using zaldaNia.jalsaTro.Layout.Tree;
using zaldaNia.jalsaTro.Layout.Transformer;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Exposes a layer as a node list plus a separate same-layer edge list. SetSameLayerEdges takes
	/// a whole EdgeList while AddEdge takes a single edge, and Index has only a getter, so callers
	/// cannot renumber a layer through this contract.
	/// </summary>
	public interface ILayer
	{
#pragma warning disable 1591,1572,1573
		void Add(zaldaNia.jalsaTro.Algorithms.Node node);
		void AddEdge(zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.EdgeList SameLayerEdges { get; }
		void Remove(zaldaNia.jalsaTro.Algorithms.Node node);
		/// <summary>
		/// Differs from Remove(Node) only in having no argument, so overload resolution picks it
		/// whenever no node is passed.
		/// </summary>
		void Remove();
		zaldaNia.jalsaTro.Algorithms.NodeList List { get; }
		void SetSameLayerEdges(zaldaNia.jalsaTro.Algorithms.EdgeList list);
		NodeKind Type { get;}
		int Index { get; }
		/// <summary>
		/// Row is the only settable property here, so a layer's row can be reassigned after
		/// creation while Index and Type stay read-only.
		/// </summary>
		LayerRow Row { get; set; }
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Two lookups keyed by graph element. IItemFactory declares a GetNodeInfo with the identical
	/// signature, so one class can satisfy both interfaces with a single method.
	/// </summary>
	public interface ILayoutInfoProvider
	{
#pragma warning disable 1591,1572,1573
		INodeInfo GetNodeInfo(zaldaNia.jalsaTro.Algorithms.Node node);
		IIncrementalItem GetEdgeInfo(zaldaNia.jalsaTro.Algorithms.Edge edge);
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerAssignment
	{
#pragma warning disable 1591,1572,1573
		/// <summary>
		/// Returns void, so any layering it produces has to be recorded through the layers, info
		/// provider or factory passed in, or in the graph itself.
		/// </summary>
		void AssignLayers(LayoutGraph graph, ILayers layers, ILayoutInfoProvider ldp, IItemFactory itemFactory);
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Values are bit patterns, not a sequence. Each Left value is its Right counterpart plus one
	/// (18 to 19, 34 to 35, 66 to 67), and the top, bottom and center variants differ in the 16, 32
	/// and 64 bits, as 18 = 16 + 2, 34 = 32 + 2 and 66 = 64 + 2. AddBelow and AddAbove use only 0
	/// and 1. The largest value, 67, fits the sbyte range, which ends at 127, so a further 128 bit
	/// would not fit.
	/// </summary>
	public enum LayerInsertionMode : sbyte
	{
#pragma warning disable 1591,1572,1573
		AddBelow = 0,
		AddAbove = 1,
		AddRightTopAligned = 18,
		AddRightBottomAligned = 34,
		AddRightCenterAligned = 66,
		AddLeftTopAligned = 19,
		AddLeftBottomAligned = 35,
		AddLeftCenterAligned = 67
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IPrioritized
	{
#pragma warning disable 1591,1572,1573
		int Priority { get; set; }
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Pairs an int with an IsValid check, so validity is reported separately from the number
	/// itself.
	/// </summary>
	public interface IValueCarrier
	{
#pragma warning disable 1591,1572,1573
		int Value { get; set; }
		bool IsValid();
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerConnector
	{
#pragma warning disable 1591,1572,1573
		/// <summary>
		/// Takes separate source and target ILayers, so a connection can span two distinct layer
		/// collections over the same graph.
		/// </summary>
		void ConnectLayers(LayoutGraph graph, ILayoutInfoProvider ldp, ILayers srcLayers, ILayers targetLayers);
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Numbered 0 to 3 in declaration order, so Normal is what a default-initialized NodeKind
	/// holds. ILayer.Type reports a layer's kind with this enum.
	/// </summary>
	public enum NodeKind : sbyte
	{
#pragma warning disable 1591,1572,1573
		Normal,
		Label,
		SourceGroupNodes,
		TargetGroupNodes
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Several members come in pairs whose longer overload adds a LaneDescriptor: GetProxyNode,
	/// CreateProxyNode, CreateEdgeDummy and CreateInfoForEdge. Every creation method returns the
	/// new Node, Edge or INodeInfo to the caller.
	/// </summary>
	public interface IItemFactory
	{
#pragma warning disable 1591,1572,1573
		/// <summary>
		/// GetLayerAt and GetLayerAtTarget take the same parameters, a side flag and an index, and
		/// differ only by name.
		/// </summary>
		ILayer GetLayerAt(bool source, int index);
		ILayer GetLayerAtTarget(bool source, int index);
		void RegisterLayerEdges(ILayer layer, bool useInEdges);
		zaldaNia.jalsaTro.Algorithms.EdgeSegmentInfo GetEdgeDescriptor(zaldaNia.jalsaTro.Algorithms.Edge edge);
		void DisposeEdgeInfo(zaldaNia.jalsaTro.Algorithms.Edge edge);
		void RemoveDummyNode(zaldaNia.jalsaTro.Algorithms.Node dummyNode);
		void RemoveLabelNode(zaldaNia.jalsaTro.Algorithms.Node labelNode);
		zaldaNia.jalsaTro.Algorithms.Node GetProxyNode(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source);
		zaldaNia.jalsaTro.Algorithms.Node GetProxyNode(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source, LaneDescriptor laneDescriptor);
		zaldaNia.jalsaTro.Algorithms.Edge GetProxyEdge(zaldaNia.jalsaTro.Algorithms.Node proxyNode);
		zaldaNia.jalsaTro.Algorithms.Node CreateProxyNode(ILayer inLayer, zaldaNia.jalsaTro.Algorithms.Node forNode, zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.Node CreateProxyNode(ILayer inLayer, zaldaNia.jalsaTro.Algorithms.Node forNode, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor sld);
		void RemoveProxyNode(zaldaNia.jalsaTro.Algorithms.Node proxyNode);
		zaldaNia.jalsaTro.Algorithms.Node CreateGroupNode(ILayer layer, object groupId);
		zaldaNia.jalsaTro.Algorithms.Node CreateEdgeDummy(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.Node CreateEdgeDummy(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor laneDescriptor);
		zaldaNia.jalsaTro.Algorithms.Node CreateBusDummy(ILayer layer, zaldaNia.jalsaTro.Util.Geom.GroupBounds.Double size, zaldaNia.jalsaTro.Algorithms.Edge[] edges);
		void RemoveDistanceNode(zaldaNia.jalsaTro.Algorithms.Node distanceNode);
		/// <summary>
		/// RedirectEdge and RedirectEdgeCopy share one signature: the new endpoints, the old edge
		/// and a flag for each of its ends. Each returns the resulting Edge.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Edge RedirectEdge(zaldaNia.jalsaTro.Algorithms.Node newSource, zaldaNia.jalsaTro.Algorithms.Node newTarget, zaldaNia.jalsaTro.Algorithms.Edge oldEdge, bool sourceEnd, bool targetEnd);
		zaldaNia.jalsaTro.Algorithms.Edge RedirectEdgeCopy(zaldaNia.jalsaTro.Algorithms.Node newSource, zaldaNia.jalsaTro.Algorithms.Node newTarget, zaldaNia.jalsaTro.Algorithms.Edge oldEdge, bool sourceEnd, bool targetEnd);
		zaldaNia.jalsaTro.Algorithms.Edge CreateMergedEdge(zaldaNia.jalsaTro.Algorithms.Node gn1, zaldaNia.jalsaTro.Algorithms.Node gn2, zaldaNia.jalsaTro.Algorithms.Edge representative);
		zaldaNia.jalsaTro.Algorithms.Edge CreateProxyEdge(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.Node toProxy);
		zaldaNia.jalsaTro.Algorithms.Edge GetSourceEdge(zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.Node GetDummyNodeInLayer(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge);
		zaldaNia.jalsaTro.Algorithms.Edge GetRepresentedEdge(zaldaNia.jalsaTro.Algorithms.Node node);
		INodeInfo GetNodeInfo(zaldaNia.jalsaTro.Algorithms.Node node);
		INodeInfo CreateInfoForProxy(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Node proxy, zaldaNia.jalsaTro.Algorithms.Edge edge);
		INodeInfo CreateInfoForEdge(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge);
		INodeInfo CreateInfoForEdge(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor laneDescriptor);
		INodeInfo CreateGroupInfo(zaldaNia.jalsaTro.Algorithms.Node node, object groupId, bool source);
		/// <summary>
		/// type is a raw sbyte rather than an enum, so passing one of the sbyte-backed enums here
		/// needs an explicit cast.
		/// </summary>
		zaldaNia.jalsaTro.Algorithms.Node CreateTypedNode(zaldaNia.jalsaTro.Algorithms.Node groupNode, ILayer layer, sbyte type);
		zaldaNia.jalsaTro.Algorithms.Node CreateNode();
		IIncrementalItem GetEdgeDataInfo(zaldaNia.jalsaTro.Algorithms.Edge edge);
		IIncrementalItem GetEdgeLayerInfo(zaldaNia.jalsaTro.Algorithms.Edge edge);
		IIncrementalItem GetEdgeRouteInfo(zaldaNia.jalsaTro.Algorithms.Edge edge);
		void RemoveSameLayerEdge(zaldaNia.jalsaTro.Algorithms.Edge sameLayerEdge);
		IIncrementalItem GetPortConstraintInfo(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source, PortConstraint pc);
		IIncrementalItem GetGroupEdgeInfo(zaldaNia.jalsaTro.Algorithms.Edge edge, object sgId, object tgId);
		zaldaNia.jalsaTro.Algorithms.Edge CreateEdge(zaldaNia.jalsaTro.Algorithms.Node source, zaldaNia.jalsaTro.Algorithms.Node target);
		zaldaNia.jalsaTro.Algorithms.Node CreateGroupEdgeNode(zaldaNia.jalsaTro.Algorithms.Node groupNode, object groupId, ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge e);
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Never is 0 and therefore the default; the other members take 1 to 3 in declaration order.
	/// </summary>
	public enum EdgeConsideration : sbyte
	{
#pragma warning disable 1591,1572,1573
		Never,
		ConsiderForSelfLoops,
		ConsiderForDrawing,
		ConsiderForRouting
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// A read-only view in which every member is a getter or a query. GetSidePortsOf also takes an
	/// INodeLayout, while GetSidePorts works from the side number alone.
	/// </summary>
	public interface INodeInfo
	{
#pragma warning disable 1591,1572,1573
		zaldaNia.jalsaTro.Algorithms.Node GroupNode { get; }
		zaldaNia.jalsaTro.Algorithms.Geometry.SidePortRange GetSidePorts(int side);
		zaldaNia.jalsaTro.Algorithms.Geometry.SidePortRange GetSidePortsOf(int side, INodeLayout nl);
		zaldaNia.jalsaTro.Algorithms.EdgeCell FirstSameLayerEdgeCell { get; }
		int GetCellCount();
		HierarchicNodeType Type { get; }
		object GroupId { get; }
		zaldaNia.jalsaTro.Algorithms.Node AssociatedNode { get; }
		zaldaNia.jalsaTro.Algorithms.Edge AssociatedEdge { get; }
		int Layer { get; }
		int Position { get; }
		zaldaNia.jalsaTro.Algorithms.Node ParentGroupNode { get;}
		ILayers GroupLayers { get; }
		PortPlacement.Assignment PortAssignment { get; }
		NodeRoutingInfo RoutingInfo { get; }
		LaneDescriptor LaneDescriptor { get; }
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Backed by int, unlike most enums here; None is 0 and so the default.
	/// </summary>
	public enum MaximalMode
	{
#pragma warning disable 1591,1572,1573
		None,
		Maximal
		#pragma warning restore 1591,1572,1573
	}
}



namespace zaldaNia.jalsaTro.Layout.Labeling
{
	/// <summary>
	/// None is declared last and has the value 4, so a zero-initialized OverlapResolution is
	/// Balanced, not None.
	/// </summary>
	public enum OverlapResolution : sbyte
	{
#pragma warning disable 1591,1572,1573
		Balanced,
		NodeOverlap,
		LabelOverlap,
		EdgeOverlap,
		None
		#pragma warning restore 1591,1572,1573
	}
}

namespace zaldaNia.jalsaTro.Layout.Multipage
{
	/// <summary>
	/// Every method takes the MultipageContext first and identifies original elements by plain
	/// object ids rather than by graph elements.
	/// </summary>
	public interface IElementFactory
	{
#pragma warning disable 1591,1572,1573
		zaldaNia.jalsaTro.Algorithms.Node CreateRepresentativeNode(MultipageContext context, zaldaNia.jalsaTro.Algorithms.EdgeList edgesIds, object representedNodeId);
		zaldaNia.jalsaTro.Algorithms.Node CreateProxyReferenceNode(MultipageContext context, object referringProxyId);
		zaldaNia.jalsaTro.Algorithms.Node GetProxyNode(MultipageContext context, object origNodeId);
		zaldaNia.jalsaTro.Algorithms.Edge CreateConnectorEdge(MultipageContext context, zaldaNia.jalsaTro.Algorithms.Node connector, zaldaNia.jalsaTro.Algorithms.Node opposite, object origEdgeId, bool atTarget);
		zaldaNia.jalsaTro.Algorithms.Edge CreateProxyReferenceEdge(MultipageContext context, zaldaNia.jalsaTro.Algorithms.Node proxyReference, zaldaNia.jalsaTro.Algorithms.Node opposite, object referencingCopyId);
		zaldaNia.jalsaTro.Algorithms.Edge CreateReplacingEdge(MultipageContext context, zaldaNia.jalsaTro.Algorithms.Node proxyNode, zaldaNia.jalsaTro.Algorithms.Node opposite, object replacingEdgeId, object origNodeId);			
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public enum NodeGroupingMode : sbyte
	{
#pragma warning disable 1591,1572,1573
		Ignore,
		OriginalNodesOnly,
		AllNodes
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	/// <summary>
	/// Id has the same signature as IIdentified.Id, but this interface does not extend IIdentified,
	/// so an implementer must list both to be usable as IIdentified.
	/// </summary>
	public interface IRepresentedEdge
	{
#pragma warning disable 1591,1572,1573
		object Id { get; }
		PageNodeType Type { get; }
		zaldaNia.jalsaTro.Algorithms.Edge RepresentedEdge { get; }
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public enum PageNodeType : sbyte
	{
#pragma warning disable 1591,1572,1573
		Normal,
		Connector,
		ProxyReference,
		Proxy
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IResultHandler
	{
#pragma warning disable 1591,1572,1573
		void HandleResult(MultipageLayoutResult result);
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	/// <summary>
	/// Marked as flags with one bit per option, so options combine with |. For example,
	/// DistinguishMultiEdges | DistinguishTypes is 1 + 4 = 5, and all three together make 7. No
	/// member is 0, so an empty combination has no name.
	/// </summary>
	[System.FlagsAttribute]
	public enum EdgeDistinction : sbyte
	{
#pragma warning disable 1591,1572,1573
		DistinguishMultiEdges = 1,
		DistinguishDirections = 2,
		DistinguishTypes = 4
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IIdentified
	{
#pragma warning disable 1591,1572,1573
		object Id { get; }
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	/// <summary>
	/// Maps nodes and edges to page wrappers, and label layouts to id wrappers: node labels go
	/// through IGroupIdentity and edge labels through IIdentified.
	/// </summary>
	public interface IMultipageInfoProvider
	{
#pragma warning disable 1591,1572,1573
		IPageNode GetPageNode(zaldaNia.jalsaTro.Algorithms.Node n);
		IRepresentedEdge GetPageEdge(zaldaNia.jalsaTro.Algorithms.Edge e);
		IGroupIdentity GetGroupId(INodeLabelLayout nll);
		IIdentified GetElementId(IEdgeLabelLayout ell);
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	public interface IGroupIdentity
	{
#pragma warning disable 1591,1572,1573
		object Id { get; }
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Multipage
{
	/// <summary>
	/// Every member is read-only. PageNo is a plain int, and RepresentedNode and ReferencingNode
	/// return the linked graph nodes.
	/// </summary>
	public interface IPageNode
	{
#pragma warning disable 1591,1572,1573
		zaldaNia.jalsaTro.Algorithms.Node RepresentedNode { get; }
		int PageNo { get; }
		NodeType Type { get; }
		object Id { get; }
		zaldaNia.jalsaTro.Algorithms.Node ReferencingNode { get; }
		#pragma warning restore 1591,1572,1573
	}
}


namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum NodeMobility : sbyte
	{
#pragma warning disable 1591,1572,1573
		Layout,
		Fixed,
		Ignore
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// Random is 0, so it is the value a freshly initialized field holds.
	/// </summary>
	public enum InitialPlacement : sbyte
	{
#pragma warning disable 1591,1572,1573
		Random,
		Zero,
		AsIs
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum EdgeEndpointMode : sbyte
	{
#pragma warning disable 1591,1572,1573
		IntersectionBox,
		NodeCenter,
		LessMovement
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public enum SelectionScope : sbyte
	{
#pragma warning disable 1591,1572,1573
		All,
		MainlySelection,
		OnlySelection
		#pragma warning restore 1591,1572,1573
	}
}


namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
	/// <summary>
	/// Seven styles numbered 0 to 6 in declaration order, with Normal as the default.
	/// </summary>
	public enum OrthogonalStyle : sbyte
	{
#pragma warning disable 1591,1572,1573
		Normal,
		Uniform,
		Box,
		Mixed,
		NormalTree,
		FixedMixed,
		FixedBox
		#pragma warning restore 1591,1572,1573
	}
}


namespace zaldaNia.jalsaTro.Layout.Partial
{
	/// <summary>
	/// The four directions use 0 to 3 but are not declared in numeric order: TopToBottom 0,
	/// LeftToRight 1, BottomToTop 2, RightToLeft 3, so opposite directions differ by 2. AutoDetect
	/// is 5, which leaves 4 unnamed, and None is -1, which sbyte can hold.
	/// </summary>
	public enum PartialLayoutDirection : sbyte
	{
#pragma warning disable 1591,1572,1573
		TopToBottom = 0,
		BottomToTop = 2,
		LeftToRight = 1,
		RightToLeft = 3,
		AutoDetect = 5,
		None = -1
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum PartialEdgeStyle : sbyte
	{
#pragma warning disable 1591,1572,1573
		Orthogonal,
		Straightline,
		Automatic,
		Organic,
		Octilinear
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Partial
{
	public enum PartialSelectionMode : sbyte
	{
#pragma warning disable 1591,1572,1573
		Single,
		Connected,
		Clustering,
		Customized
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Partial
{
	/// <summary>
	/// Starts at 2, so 0 and 1 are not members, and a default-initialized SequenceMode holds 0.
	/// </summary>
	public enum SequenceMode : sbyte
	{
#pragma warning disable 1591,1572,1573
		Barycenter = 2,
		FromSketch = 3
		#pragma warning restore 1591,1572,1573
	}
}

namespace zaldaNia.jalsaTro.Layout.Router
{
	/// <summary>
	/// Vertical (1) and Horizontal (2) combine bitwise to 3, the value of Both, even though the
	/// enum carries no flags attribute. None is 0.
	/// </summary>
	public enum RouteAxes : sbyte
	{
#pragma warning disable 1591,1572,1573
		None,
		Vertical,
		Horizontal,
		Both
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Router
{
	public enum RoutingStrategy : sbyte
	{
#pragma warning disable 1591,1572,1573
		Adhoc, 
		Shortpath, 
		Prefermiddle, 
		Balanced 
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Router
{
	/// <summary>
	/// Vertical is 0 here but 1 in RouteAxes, so casting the number does not convert between these
	/// two enums.
	/// </summary>
	public enum Orientation : sbyte
	{
#pragma warning disable 1591,1572,1573
		Vertical,
		Horizontal
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Router
{
	/// <summary>
	/// Uses only even values, 0, 2 and 4. RouteAllEdges is the default.
	/// </summary>
	public enum RoutingScope : sbyte
	{
#pragma warning disable 1591,1572,1573
		RouteAllEdges = 0,
		RouteSelectedEdges = 2,
		RouteEdgesAtSelectedNodes = 4
		#pragma warning restore 1591,1572,1573
	}
}


namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Numbered by sign, so numeric order runs Min -1 &lt; Any 0 &lt; Max 1, and Any is the
	/// default.
	/// </summary>
	public enum IntervalBound : sbyte
	{
#pragma warning disable 1591,1572,1573
		Min = -1, 
		Max = 1,
		Any = 0
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public enum TurnType : sbyte
	{
#pragma warning disable 1591,1572,1573
		Straight, 
		StraightBending,
		Bending, 
		UTurn,
		End
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// One callback per entrance. It receives the entrance, the entered cell, the shared interval,
	/// a list of all entry intervals and the routing context.
	/// </summary>
	public interface IEntranceVisitor
	{
#pragma warning disable 1591,1572,1573
		void ProcessEntrance(CellEntrance currentEntrance, RoutingCell enteredCell, CellInterval commonInterval, zaldaNia.jalsaTro.Util.IList allEnterIntervals, RoutingContext context);
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// A stage is also a cell listener, so it must implement the three cell callbacks as well as
	/// Initialize and Run. Run has no parameters; the configuration and partition reach a stage
	/// only through Initialize.
	/// </summary>
	public interface IPolylineRouterStage : CellEvents.ICellListener
	{
#pragma warning disable 1591,1572,1573
		void Initialize(RouterConfiguration configuration, GraphPartition graphPartition);
		void Run();
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Obstacles can be queried per routing cell or per rectangle, and Bounds gives the extent of
	/// the whole space.
	/// </summary>
	public interface IObstacleSpace
	{
#pragma warning disable 1591,1572,1573
		zaldaNia.jalsaTro.Util.IList GetCellObstacles(RoutingCell cell);
		zaldaNia.jalsaTro.Util.IList GetObstaclesInRect(zaldaNia.jalsaTro.Algorithms.Geometry.BoundingRectangle rect);
		zaldaNia.jalsaTro.Algorithms.Geometry.BoundingRectangle Bounds { get; }
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Adds mutation and a second GetObstaclesInRect that takes an Obstacle instead of a
	/// BoundingRectangle, so the compile-time argument type decides which query runs.
	/// </summary>
	public interface IMutableObstacleSpace : zaldaNia.jalsaTro.Layout.Router.Polyline.IObstacleSpace
	{
#pragma warning disable 1591,1572,1573
		void AddObstacles(zaldaNia.jalsaTro.Util.IList obstacles, zaldaNia.jalsaTro.Algorithms.Geometry.BoundingRectangle bounds);
		zaldaNia.jalsaTro.Util.IList CollectCellObstacles(RoutingCell cell);
		zaldaNia.jalsaTro.Util.IList GetObstaclesInRect(Obstacle obstacle);
		void Clear();
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// A static class with no members of its own. It only scopes the listener interface, which is
	/// therefore referenced as CellEvents.ICellListener.
	/// </summary>
	public static class CellEvents
	{

		public interface ICellListener
		{
#pragma warning disable 1591,1572,1573
			void OnCellCreated(RoutingCell createdCell);
			void OnCellSplit(RoutingCell cell, zaldaNia.jalsaTro.Util.IList subCells);
			void OnCellFinalized(RoutingCell finalizedCell);
			#pragma warning restore 1591,1572,1573
		}
	}
}
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	/// <summary>
	/// Registration is symmetric: a listener added with AddListener is withdrawn by passing the
	/// same reference to RemoveListener.
	/// </summary>
	public interface ICellListenerRegistry
	{
#pragma warning disable 1591,1572,1573
		void AddListener(CellEvents.ICellListener listener);
		void RemoveListener(CellEvents.ICellListener listener);
		#pragma warning restore 1591,1572,1573
	}
}


namespace zaldaNia.jalsaTro.Layout.Transformer
{
	/// <summary>
	/// Backed by int, with the five kinds numbered 0 to 4 in declaration order.
	/// </summary>
	public enum TransformKind
	{
#pragma warning disable 1591,1572,1573
		MirrorXaxis,
		MirrorYaxis,
		Rotate,
		Scale,
		Translate
		#pragma warning restore 1591,1572,1573
	}
}


namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum LayoutStyle
	{
#pragma warning disable 1591,1572,1573
		Plain,
		Orthogonal
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public interface ITreeNodeProcessor
	{
#pragma warning disable 1591,1572,1573
		void ProcessNode(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node node);
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// All three steps take the tree's root or local root node. AssignConnectors takes a
	/// DataProvider map, CalculateSubtreeLayout takes two shape accessors and the parent connector
	/// direction and returns a NodeLayoutResult, and CreateLayoutContext builds an
	/// ITreeLayoutContext for the given layouter and root.
	/// </summary>
	public interface ITreeLayoutStrategy
	{
#pragma warning disable 1591,1572,1573
		void AssignConnectors(zaldaNia.jalsaTro.Algorithms.Node localRoot, zaldaNia.jalsaTro.Algorithms.DataProvider connectorMap);
		TreeLayouter.NodeLayoutResult CalculateSubtreeLayout(zaldaNia.jalsaTro.Algorithms.IDataAccessor nodeShapeProvider, zaldaNia.jalsaTro.Algorithms.IDataAccessor subtreeShapeProvider, LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node localRoot, PortDirection parentConnectorDirection);
		zaldaNia.jalsaTro.Layout.Tree.ITreeLayoutContext CreateLayoutContext(TreeLayouter layouter, LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node currentRoot);
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// None is declared last but is 0. PortConstraint is 1, and the following members count on from
	/// it: DistributedNorth 2, DistributedSouth 3, DistributedEast 4, DistributedWest 5.
	/// </summary>
	public enum ParentPortMode : sbyte
	{
#pragma warning disable 1591,1572,1573
		PortConstraint = 1,
		DistributedNorth,
		DistributedSouth,
		DistributedEast,
		DistributedWest,
		None = 0
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// CreateChildComparer returns a non-generic IComparer, which compares two objects and returns
	/// a negative, zero or positive int.
	/// </summary>
	public interface ITreeComparerStrategy : zaldaNia.jalsaTro.Layout.Tree.ITreeLayoutStrategy
	{
#pragma warning disable 1591,1572,1573
		global::System.Collections.IComparer CreateChildComparer();
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// Starts at Fork = 1, so ForkAtRoot is 2, Straight 3 and PolyLine 4, and 0 is not a member.
	/// </summary>
	public enum BranchStyle : sbyte
	{
#pragma warning disable 1591,1572,1573
		Fork = 1, 
		ForkAtRoot, 
		Straight, 
		PolyLine
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// Initialize receives three DataProviders: node placers, port assignments and child comparers.
	/// Complete takes no arguments.
	/// </summary>
	public interface ITreeLayoutContext
	{
#pragma warning disable 1591,1572,1573
		void Initialize(zaldaNia.jalsaTro.Algorithms.DataProvider nodePlacerDataProvider, zaldaNia.jalsaTro.Algorithms.DataProvider portAssignmentDataProvider, zaldaNia.jalsaTro.Algorithms.DataProvider childComparatorProvider);
		void Complete();
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// Backed by int, with North 0, East 1, South 2 and West 3, the same numbers PortDirection
	/// gives these sides.
	/// </summary>
	public enum CompassDirection
	{
#pragma warning disable 1591,1572,1573
		North,
		East,
		South,
		West
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// Powers of two, so sides combine with |, as in North | South = 5. Without a flags attribute,
	/// ToString on such a combination prints the number rather than the member names.
	/// </summary>
	public enum PortSideFlags : sbyte
	{
#pragma warning disable 1591,1572,1573
		North = 1,
		East = 2,
		South = 4,
		West = 8
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum LeafArrangement : sbyte
	{
#pragma warning disable 1591,1572,1573
		LeavesStacked,
		LeavesStackedLeft,
		LeavesStackedRight,
		LeavesStackedLeftAndRight,
		AllLeavesOnSameLayer,
		SiblingsOnSameLayer
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum ConnectorStyle
	{
#pragma warning disable 1591,1572,1573
		Plain,
		Orthogonal
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum CompactionMode : sbyte
	{
#pragma warning disable 1591,1572,1573
		Compact, 
		Symmetric
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// Horizontal modes take the even values (Downward 0, Upward 2) and vertical modes the odd ones
	/// (ToLeft 1, ToRight 3), so value % 2 separates the two groups. HorizontalDownward is the
	/// default.
	/// </summary>
	public enum EdgeRoutingDirection : sbyte
	{
#pragma warning disable 1591,1572,1573
		VerticalToLeft = 1, 
		VerticalToRight = 3, 
		HorizontalUpward = 2, 
		HorizontalDownward = 0
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	public enum RootSelection : sbyte
	{
#pragma warning disable 1591,1572,1573
		DirectedRoot,
		CenterRoot,
		WeightedCenterRoot
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// Eight alignments numbered 0 to 7 in declaration order; LeadingOffset is the default.
	/// </summary>
	public enum PortAlignment : sbyte
	{
#pragma warning disable 1591,1572,1573
		LeadingOffset,
		Leading,
		Center,
		Median,
		Trailing,
		TrailingOffset,
		TrailingOnBus,
		LeadingOnBus
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// None is -2 and the implicit numbering continues from it, so Any is -1 and North, East, South
	/// and West are 0 to 3.
	/// </summary>
	public enum PortDirection : sbyte
	{
#pragma warning disable 1591,1572,1573
		None = -2,
		Any,
		North,
		East,
		South,
		West
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Layout.Tree
{
	/// <summary>
	/// Declaration order differs from numeric order: Leading 1, Trailing 2, Justify 3, Centered 4.
	/// Zero is not a member.
	/// </summary>
	public enum LabelAlignment : sbyte
	{
#pragma warning disable 1591,1572,1573
		Leading = 1 ,
		Centered = 4,
		Justify = 3,
		Trailing = 2
		#pragma warning restore 1591,1572,1573
	}
}



namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// Next returns object, so callers cast each element. HasNext is a property, not a method.
	/// </summary>
	public interface IIterator
	{
#pragma warning disable 1591,1572,1573
		bool HasNext { get; }
		object Next();
		void Remove();
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// Extends forward iteration with backward movement, index queries on both sides of the cursor,
	/// and in-place Add and Set.
	/// </summary>
	public interface IListIterator : zaldaNia.jalsaTro.Util.IIterator
	{
#pragma warning disable 1591,1572,1573
		void Add(object o);
		bool HasPrevious { get; }
		int NextIndex();
		object Previous();
		int PreviousIndex();
		void Set(object o);
		#pragma warning restore 1591,1572,1573
	}
}
namespace zaldaNia.jalsaTro.Util
{
	/// <summary>
	/// Key and Value are read-only properties. A value is changed only through SetValue, which also
	/// returns an object.
	/// </summary>
	public interface IMapEntry
	{
#pragma warning disable 1591,1572,1573
		object Key { get; }
		object Value { get; }
		object SetValue(object value);
		#pragma warning restore 1591,1572,1573
	}
}
