/*
 * Read-only description of an item placed in a layer: its type, layer index and position, and its
 * associated node or edge. It also exposes group membership and group layers, and side profiles
 * per integer side, one overload also taking a node label layout. Port count and label, routing
 * and lane details are included as well.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;using zaldaNia.jalsaTro.Algorithms;namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    public interface ILayerItem{ SideProfile GetSideCell (int side); SideProfile GetLabelledSideCell (int side, NodeLabelLayout nl); zaldaNia.jalsaTro.Algorithms.Node GroupNode { get; } ListCell FirstSameLayerEdgeCell { get; } ItemType Type { get; } object GroupId { get; } Node AssociatedNode { get; } Edge AssociatedEdge { get; } int Layer { get; } int Position { get; } Node ParentGroupNode { get; } ILayerList GroupLayers { get; } int GetPortCount (); LabelPlacer.LabelPlacementInfo LabelLayout { get; } RoutingDetails NodeLayout { get; } LaneDescriptor LaneDescriptor { get; } }
}
