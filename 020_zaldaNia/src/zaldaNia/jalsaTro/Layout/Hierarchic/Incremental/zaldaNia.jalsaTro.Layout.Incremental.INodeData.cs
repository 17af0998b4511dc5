/*
 * Per-node data for incremental hierarchic layout: node type, layer and position, the associated
 * node or edge, group membership and nested group layers, the head and count of the same-layer
 * edge list, and border lines per side.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    /// <summary>
    /// Interface for the layout data of a node.
    /// </summary>
    public interface INodeData {
        Node GroupNode { get; }

        BorderLine GetSideCell(int side);

        /// <summary>
        /// Takes a node layout to build the BorderLine for the given int side, which GetSideCell
        /// then reads back.
        /// </summary>
        BorderLine SetSideCell(int side, INodeLayout nl);

        ListCell FirstSameLayerEdgeCell { get; }

        int GetSameLayerEdgeCount();

        NodeDataType Type { get; }

        object GroupId { get; }

        Node AssociatedNode { get; }

        Edge AssociatedEdge { get; }

        int Layer { get; }

        int Position { get; }

        Node ParentGroupNode { get; }

        ILayerList GroupLayers { get; }

        GroupingSupport.GroupSequenceInfo GroupSequence { get; }

        GroupBoundsInfo GroupBounds { get; }

        GroupLabelInfo GroupLabel { get; }
    }
}
