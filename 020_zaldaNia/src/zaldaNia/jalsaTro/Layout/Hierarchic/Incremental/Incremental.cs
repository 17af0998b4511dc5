/*
 * Declares the contracts for the incremental hierarchic layout: the layering, sequencing and
 * placement stages, which work on an ILayers collection with an ILayoutInfoProvider. It also
 * declares item, editor and constraint interfaces and the node and edge type enums. Layers are
 * read by index through ILayers and inserted or removed by position. The sequence editor and the
 * placement constraints each expose a Memento and a Dispose.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
    using System;
    using zaldaNia.jalsaTro.Algorithms;

    public enum HierarchicEdgeType : sbyte
    {
        Normal = 0,
        SourceGroupNodeConnector = 1,
        TargetGroupNodeConnector = 2,
        GroupNodeInterconnector = 3,
        DirectSameLayerEdge = 4,
        NonDirectSameLayerEdge = 5,
        BorderEdge = 6,
    }

    /// <summary>
    /// Orthogonal is 0, so it is what remains when neither the Octilinear bit (1) nor the Polyline
    /// bit (2) is set.
    /// </summary>
    [Flags]
    public enum EdgeRouteStyle : sbyte
    {
        Orthogonal = 0,
        Octilinear = 1,
        Polyline = 2,
    }

    public interface IIncrementalPlacer
    {
        void PlaceIncrementally(LayoutGraph graph, ILayers layers, ILayoutInfoProvider ldp, IItemFactory itemFactory);
        void PlaceExact(LayoutGraph graph, ILayers layers, ILayoutInfoProvider ldp, IItemFactory itemFactory);
    }

    /// <summary>
    /// None is -1, and the exact-placement values 4 to 6 sit apart from the two incremental values
    /// 0 and 1; 5 and 6 are 4 plus 1 and 4 plus 2.
    /// </summary>
    public enum IncrementalPlacementMode : sbyte
    {
        None = -1,
        LayerIncrementally = 0,
        SequenceIncrementally = 1,
        PlaceUsingExactCoordinates = 4,
        PlaceUsingExactSequenceCoordinates = 5,
        PlaceUsingExactLayerCoordinates = 6,
    }

    public interface IIncrementalLayering
    {
        void LayerIncrementally(LayoutGraph graph, ILayoutInfoProvider layoutDataProvider, ILayers layers);
        void LayerWithDistances(LayoutGraph graph, ILayoutInfoProvider layoutDataProvider, ILayers layers, IDrawingDistanceCalculator drawingDistanceCalculator);
    }

    /// <summary>
    /// All three methods take the graph and the ILayoutInfoProvider, and only Reverse names a
    /// single edge.
    /// </summary>
    public interface IEdgeReversalHandler
    {
        void PrepareReversals(LayoutGraph graph, ILayoutInfoProvider ldp);
        void Reverse(LayoutGraph graph, ILayoutInfoProvider ldp, Edge edge);
        void RestoreReversals(LayoutGraph graph, ILayoutInfoProvider ldp);
    }

    public interface IIncrementalIdProvider
    {
        object GetNodeLeftId(object forNodeId);
        object GetItemNodeId(object forItemId);
        object GetNodeRightId(object forNodeId);
        object GetNodeGroupId(object forNodeId);
        object GetNodeMarkerId(object forNodeId);
    }

    public interface IDrawingDistanceCalculator
    {
        void Initialize(LayoutGraph graph, ILayers layers, ILayoutInfoProvider ldp);
        double CalculateDistance(LayoutGraph graph, ILayer layer, ILayoutInfoProvider ldp, Node left, Node right);
        void Dispose(LayoutGraph graph, ILayers layers, ILayoutInfoProvider ldp);
    }

    public interface IIncrementalSequencing
    {
        void ApplySequencing(LayoutGraph graph, ILayers layers, ILayoutInfoProvider ldp, IItemFactory itemFactory);
    }

    /// <summary>
    /// Insert creates a layer of the given NodeKind at a position and returns it, Remove works by
    /// index, and CreateInstance returns another ILayers object.
    /// </summary>
    public interface ILayers
    {
        int Size();
        ILayer GetLayer(int i);
        ILayer Insert(NodeKind type, int position);
        void Remove(int index);
        ILayers CreateInstance();
    }

    /// <summary>
    /// Every member is read-only except FallbackUpperSameLayerEdge, and the source and target ends
    /// each pair a PortConstraint with a collection of candidates.
    /// </summary>
    public interface IIncrementalItem
    {
        HierarchicEdgeType Type { get; }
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
        LayerItem ParentLayer { get; }
        bool FallbackUpperSameLayerEdge { get; set; }
    }

    /// <summary>
    /// Reorders nodes by id, either relative to a reference id or to the top or bottom, and exposes
    /// a Memento and a Dispose like IPlacementConstraints.
    /// </summary>
    public interface ISequenceEditor
    {
        object Memento { get; }
        void Dispose();
        void PlaceBefore(object referenceId, object beforeId);
        void PlaceAfter(object referenceId, object afterId);
        void MoveToTop(object nodeId);
        void MoveToBottom(object nodeId);
    }

    /// <summary>
    /// Each Add method returns an IPrioritized handle for the new constraint. The below and above
    /// overloads can also take an int minimum distance and then a weight. RemoveConstraints removes
    /// a node's constraints by its id.
    /// </summary>
    public interface IPlacementConstraints
    {
        object Memento { get; }
        void Dispose();
        IPrioritized AddPlaceNodeBelowConstraint(object referenceId, object belowId);
        IPrioritized AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance);
        IPrioritized AddPlaceNodeBelowConstraint(object referenceId, object belowId, int minDistance, int weight);
        IPrioritized AddPlaceNodeAboveConstraint(object referenceId, object aboveId);
        IPrioritized AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance);
        IPrioritized AddPlaceNodeAboveConstraint(object referenceId, object aboveId, int minDistance, int weight);
        IPrioritized AddPlaceNodeInSameLayerConstraint(object referenceId, object sameLayerId);
        IPrioritized AddPlaceNodeAtTopConstraint(object nodeId);
        IPrioritized AddPlaceNodeAtBottomConstraint(object nodeId);
        void RemoveConstraints(object nodeId);
    }

    public interface ILayerSequencer
    {
        void SequenceLayers(LayoutGraph graph, ILayers layers, ILayoutInfoProvider ldp);
    }

    /// <summary>
    /// The values run contiguously from 0 to 15.
    /// </summary>
    public enum HierarchicNodeType : sbyte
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
}
