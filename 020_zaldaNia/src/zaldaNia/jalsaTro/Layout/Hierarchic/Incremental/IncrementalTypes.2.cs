/*
 * Contracts and enums for incremental hierarchic layout. Steps are called with a LayoutGraph and
 * an ILayoutDataProvider, and layer assignment and layer building work on an ILayerList. Layers
 * hold nodes and same-layer edges, and layout items tie a node or edge to port constraints,
 * candidate collections, groups and a hint. IDataIdentifierProvider returns an object key for a
 * node or item ID from five separate methods.
 */
using System;

using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  public interface IIncrementalHierarchyStep
  {
    void Prepare(LayoutGraph graph, ILayoutDataProvider ldp);
    void Reverse(LayoutGraph graph, ILayoutDataProvider ldp, Edge edge);
    void Complete(LayoutGraph graph, ILayoutDataProvider ldp);
  }

  public interface IDataIdentifierProvider
  {
    object GetNodeKey(object forNodeId);
    object GetItemKey(object forItemId);
    object GetNodeLayer(object forNodeId);
    object GetNodeGroup(object forNodeId);
    object GetNodeCoordinate(object forNodeId);
  }

  public interface IPrioritized
  {
    int Priority { get; set; }
  }

  public interface ILayerAssigner
  {
    void AssignLayers(LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp);
  }

  public enum LayoutNodeType : sbyte
  {
    Normal = 0,
    Label = 1,
    SourceGroupNodes = 2,
    TargetGroupNodes = 3
  }

  public enum ExtentMode : int
  {
    None = 0,
    Maximal = 1
  }

  public enum LayoutEdgeType : sbyte
  {
    Normal = 0,
    SourceGroupNodeConnector = 1,
    TargetGroupNodeConnector = 2,
    GroupNodeInterconnector = 3,
    DirectSameLayerEdge = 4,
    NonDirectSameLayerEdge = 5,
    BorderEdge = 6
  }

  /// <summary>
  /// Orthogonal is 0 and the other two members are single bits, so Orthogonal is the value when
  /// neither Octilinear nor Polyline is set.
  /// </summary>
  [Flags]
  public enum RoutingStyle : sbyte
  {
    Orthogonal = 0,
    Octilinear = 1,
    Polyline = 2
  }

  public enum RowInsertion : sbyte
  {
    AddBelow = 0,
    AddAbove = 1,
    /// <summary>
    /// The right-aligned values equal PortAlignment's Top (18), Bottom (34) and Center (66). Each
    /// left-aligned value is one more, for example 19 = 18 + 1, so the lowest bit separates left
    /// from right.
    /// </summary>
    AddRightTopAligned = 18,
    AddRightBottomAligned = 34,
    AddRightCenterAligned = 66,
    AddLeftTopAligned = 19,
    AddLeftBottomAligned = 35,
    AddLeftCenterAligned = 67
  }

  public interface ILayer
  {
    void Add(Node node);
    void AddEdge(Edge edge);
    EdgeList SameLayerEdges { get; }
    void Remove(Node node);
    void Remove();
    NodeList List { get; }
    void SetSameLayerEdges(EdgeList list);
    LayoutNodeType Type { get; }
    int Index { get; }
    LayerRow Row { get; set; }
  }

  public interface ILayoutItem
  {
    LayoutEdgeType Type { get; }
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
    LayoutHint Hint { get; }
    /// <summary>
    /// This is the only settable member of ILayoutItem; every other property is read-only.
    /// </summary>
    bool FallbackUpperSameLayerEdge { get; set; }
  }

  public interface ILayerBuilder
  {
    void Build(LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp, IItemFactory itemFactory);
  }
}
