using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IRankable
	{
		/// <summary>
		/// Implementers must provide a readable and writable int value together with a binding
		/// check.
		/// </summary>
		int Value { get; set; }
		bool IsBound();
	}

	public interface ILayerConnector
	{
		void MergeLayers(HierarchicGraph graph, IItemDataProvider ldp, ILayerList srcLayers, ILayerList targetLayers);
	}

	public interface IIncrementalLayerer
	{
		void AssignLayers(HierarchicGraph graph, ILayerList layers, IItemDataProvider ldp);
	}

	public interface IItemDataProvider
	{
		INodeInfo GetNodeData(Node node);
		IEdgeData GetEdgeData(Edge edge);
	}

	public enum PlacementMode : sbyte
	{
		/// <summary>
		/// None is -1. The values skip 2 and 3, so they cannot be used as a contiguous index.
		/// </summary>
		None = -1,
		LayerIncrementally = 0,
		SequenceIncrementally = 1,
		PlaceUsingExactCoordinates = 4,
		PlaceUsingExactSequenceCoordinates = 5,
		PlaceUsingExactLayerCoordinates = 6,
	}

	public interface ILayerList
	{
		/// <summary>
		/// Layers are addressed by index from 0 to Size() - 1 through GetRow.
		/// </summary>
		int Size();
		ILayer GetRow(int i);
		/// <summary>
		/// The layer is inserted at the given position and returned to the caller.
		/// </summary>
		ILayer Insert(LayerItemType type, int position);
		void Remove(int index);
		/// <summary>
		/// Creates a new list of the same kind, not a copy of this one.
		/// </summary>
		ILayerList CreateInstance();
	}

	public interface ILayerPlacer
	{
		void ArrangeLayers(HierarchicGraph graph, IItemDataProvider layoutDataProvider, ILayerList layers);
		/// <summary>
		/// Unlike ArrangeLayers, this also receives a sequence cost provider for node distances.
		/// </summary>
		void ArrangeNodesWithDistances(HierarchicGraph graph, IItemDataProvider layoutDataProvider, ILayerList layers, ISequenceCostProvider drawingDistanceCalculator);
	}

	public interface ILayerItemPlacer
	{
		void AssignLayerCoordinates(HierarchicGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory);
	}

	public enum NodeKind : sbyte
	{
		Normal = 0,
		Bend = 1,
		SideProxy = 2,
		SameLayerSideProxy = 3,
		Label = 4,
		Group = 5,
		SourceGroupNode = 6,
		TargetGroupNode = 7,
		SourceBackloopProxy = 8,
		TargetBackloopProxy = 9,
		SameLayerCenterNode = 10,
		DistanceNode = 11,
		GroupBegin = 12,
		GroupEnd = 13,
		GroupLayerDummy = 14,
		ProxyForEdgeAtGroup = 15,
	}

	public interface IPriorityConstraint
	{
		int Priority { get; set; }
	}

	public interface IPlacementConstraintFactory
	{
		object Memento { get; }
		void Dispose();
		/// <summary>
		/// The overloads add an optional minimum distance and weight. Each returns a constraint
		/// whose Priority can be changed afterwards.
		/// </summary>
		IPriorityConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId);
		IPriorityConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance);
		IPriorityConstraint AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance, int weight);
		IPriorityConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId);
		IPriorityConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance);
		IPriorityConstraint AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance, int weight);
		IPriorityConstraint AddPlaceNodeInSameLayerConstraint(object referenceId, object sameLayerId);
		IPriorityConstraint AddPlaceNodeAtTopConstraint(object nodeId);
		IPriorityConstraint AddPlaceNodeAtBottomConstraint(object nodeId);
		/// <summary>
		/// Removes every constraint that involves the given node id.
		/// </summary>
		void RemoveConstraints(object nodeId);
	}

	public enum EdgeKind : sbyte
	{
		Normal = 0,
		SourceGroupNodeConnector = 1,
		TargetGroupNodeConnector = 2,
		GroupNodeInterconnector = 3,
		DirectSameLayerEdge = 4,
		NonDirectSameLayerEdge = 5,
		BorderEdge = 6,
	}

	public interface IIdentityProvider
	{
		/// <summary>
		/// Each method derives a new id from an existing node or item id for a helper element.
		/// </summary>
		object CreateProxyId(object forNodeId);
		object CreateLabelId(object forItemId);
		object CreateGroupBeginId(object forNodeId);
		object CreateGroupEndId(object forNodeId);
		object CreateGroupLayerDummyId(object forNodeId);
	}

	public interface IEdgeData
	{
		/// <summary>
		/// Type tells which of the other members apply to a given edge.
		/// </summary>
		EdgeKind Type { get; }
		Node AssociatedNode { get; }
		Edge AssociatedEdge { get; }
		/// <summary>
		/// Spc and Tpc hold the source and target port constraints, paired with SourceCandidates
		/// and TargetCandidates.
		/// </summary>
		PortConstraint Spc { get; }
		zaldaNia.jalsaTro.Util.ICollection SourceCandidates { get; }
		PortConstraint Tpc { get; }
		zaldaNia.jalsaTro.Util.ICollection TargetCandidates { get; }
		object SourceGroup { get; }
		object TargetGroup { get; }
		object Group { get; }
		bool Reversed { get; }
		bool UpperSameLayerEdge { get; }
		HierarchicIncrementalSettings Layers { get; }
		/// <summary>
		/// The only settable member, so this flag can change after the edge data is created.
		/// </summary>
		bool FallbackUpperSameLayerEdge { get; set; }
	}

	public enum LayerItemType : sbyte
	{
		Normal = 0,
		Label = 1,
		SourceGroupNodes = 2,
		TargetGroupNodes = 3,
	}

	public interface INodeInfo
	{
		Node GroupNode { get; }
		/// <summary>
		/// The side is passed as an int, not as an enum.
		/// </summary>
		PiecewiseLinearFunction FindSideBounds(int side);
		/// <summary>
		/// Unlike FindSideBounds, this also takes a node layout.
		/// </summary>
		PiecewiseLinearFunction GetSideBounds(int side, NodeLayout nl);
		LinkedNode FirstSameLayerEdgeCell { get; }
		int CellCount();
		NodeKind Type { get; }
		object GroupId { get; }
		Node AssociatedNode { get; }
		Edge AssociatedEdge { get; }
		/// <summary>
		/// Layer and Position give this node's place within the layer list.
		/// </summary>
		int Layer { get; }
		int Position { get; }
		Node ParentGroupNode { get; }
		ILayerList GroupLayers { get; }
		GroupedIncrementalLayerer.HintEntry Alignment { get; }
		HierarchicLayoutSettings Owner { get; }
		LaneKey Context { get; }
	}
}
