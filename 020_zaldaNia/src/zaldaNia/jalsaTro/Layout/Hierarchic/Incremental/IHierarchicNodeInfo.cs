/*
 * Declares what the layered graph keeps for one node: its HierarchicNodeType, layer and position,
 * group and parent group, associated node or edge, and port, label and lane data.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  /// <summary>
  /// Information about a node in the layered graph.
  /// </summary>
  public interface IHierarchicNodeInfo
  {
    Node GroupNode { get; }

    padsoadtnt GetSideCell(int side);

    /// <summary>
    /// Unlike GetSideCell, it also takes an INodeLayout, and it returns the same padsoadtnt type.
    /// </summary>
    padsoadtnt SetSideCell(int side, INodeLayout nl);

    ebcnisdc FirstSameLayerEdgeCell { get; }

    int GetEdgeCount();

    HierarchicNodeType Type { get; }

    object GroupId { get; }

    Node AssociatedNode { get; }

    Edge AssociatedEdge { get; }

    int Layer { get; }

    int Position { get; }

    Node ParentGroupNode { get; }

    ILayerList GroupLayers { get; }

    jlbsesqgqpegajkskl.bggddlqtfpddiko PortInfo { get; }

    fpcnskirqrgergcqasaa LabelInfo { get; }

    stgceihltmtbbcejeg LaneDescriptor { get; }
  }
}
