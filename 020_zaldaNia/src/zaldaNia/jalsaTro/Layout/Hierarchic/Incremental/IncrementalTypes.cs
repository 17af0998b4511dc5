/*
 * Contracts for incremental hierarchic layout. An IItemDataProvider maps each Node to an INodeInfo
 * and each Edge to an IEdgeData. Each phase receives this provider together with the LayoutGraph
 * and ILayerList objects: the layerer assigns layers, the connector merges a source list into a
 * target list, and the placers arrange layers and assign coordinates. An ILayerList is an indexed
 * sequence of ILayer rows that grows by Insert at a position and shrinks by Remove.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerConnector
	{
		void MergeLayers(LayoutGraph graph, IItemDataProvider ldp, ILayerList srcLayers, ILayerList targetLayers);
	}

	public interface IIncrementalLayerer
	{
		void AssignLayers(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp);
	}

	public interface IItemDataProvider
	{
		INodeInfo GetNodeData(Node node);
		IEdgeData GetEdgeData(Edge edge);
	}

	public interface ILayerList
	{
		int Size();
		ILayer GetRow(int i);
		ILayer Insert(LayerItemType type, int position);
		void Remove(int index);
		/// <summary>
		/// CreateInstance returns an ILayerList from an existing list, so callers can obtain a new
		/// list without naming a concrete type.
		/// </summary>
		ILayerList CreateInstance();
	}

	public interface ILayerPlacer
	{
		void ArrangeLayers(LayoutGraph graph, IItemDataProvider layoutDataProvider, ILayerList layers);
		/// <summary>
		/// Takes the same inputs as ArrangeLayers plus an ISequenceCostProvider that supplies
		/// drawing distances.
		/// </summary>
		void ArrangeNodesWithDistances(LayoutGraph graph, IItemDataProvider layoutDataProvider, ILayerList layers, ISequenceCostProvider drawingDistanceCalculator);
	}

	public interface ILayerItemPlacer
	{
		void AssignLayerCoordinates(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory);
	}

	public interface IEdgeData
	{
		EdgeKind Type { get; }
		Node AssociatedNode { get; }
		Edge AssociatedEdge { get; }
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
		/// FallbackUpperSameLayerEdge is the only settable member of IEdgeData; every other value
		/// is read-only through this interface.
		/// </summary>
		bool FallbackUpperSameLayerEdge { get; set; }
	}

	public interface INodeInfo
	{
		Node GroupNode { get; }
		PiecewiseLinearFunction FindSideBounds(int side);
		PiecewiseLinearFunction GetSideBounds(int side, NodeLayout nl);
		LinkedNode FirstSameLayerEdgeCell { get; }
		int CellCount();
		NodeKind Type { get; }
		object GroupId { get; }
		Node AssociatedNode { get; }
		Edge AssociatedEdge { get; }
		int Layer { get; }
		int Position { get; }
		Node ParentGroupNode { get; }
		/// <summary>
		/// GroupLayers returns its own ILayerList, so the info for a group node can carry a nested
		/// layer sequence.
		/// </summary>
		ILayerList GroupLayers { get; }
		GroupedIncrementalLayerer.HintEntry Alignment { get; }
		HierarchicLayoutSettings Owner { get; }
		LaneKey Context { get; }
	}
}
