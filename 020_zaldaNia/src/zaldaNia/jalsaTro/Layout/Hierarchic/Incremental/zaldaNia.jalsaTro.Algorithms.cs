/*
 * Declares the shared enums and interfaces for several layout modules: incremental hierarchic
 * layering, labeling, multipage splitting, organic, orthogonal, partial, routing, transformation
 * and tree layout, plus iterator and sorted-collection contracts. No method bodies appear; every
 * interface only fixes signatures. Each enum states its underlying type and explicit numeric
 * values, so any code that compares, casts or stores these members depends on those numbers rather
 * than on declaration order. Where a zero value is absent, default(T) of that enum names no
 * member.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
  /// <summary>
  /// Four layer kinds numbered 0 to 3 without gaps; Normal is 0 and so is the default value.
  /// </summary>
  public enum LayerKind : sbyte {
    Normal = 0,
    Label = 1,
    SourceGroupNodes = 2,
    TargetGroupNodes = 3,
  }
  /// <summary>
  /// A layer keeps two collections. Nodes are added and removed one at a time. Same-layer edges are
  /// either appended one at a time through AddSameLayerEdge or replaced wholesale through
  /// SetSameLayerEdges. Row is the only property with a setter.
  /// </summary>
  public interface ILayer {
    void Add(zaldaNia.jalsaTro.Algorithms.Node node);
    void AddSameLayerEdge(zaldaNia.jalsaTro.Algorithms.Edge edge);
    zaldaNia.jalsaTro.Algorithms.jrhbe SameLayerEdges { get; }
    void Remove(zaldaNia.jalsaTro.Algorithms.Node node);
    void Remove();
    zaldaNia.jalsaTro.Algorithms.ophsqjlo List { get; }
    void SetSameLayerEdges(zaldaNia.jalsaTro.Algorithms.jrhbe list);
    LayerKind Type { get; }
    int Index { get; }
    oggpcfoipidba Row { get; set; }
  }
  /// <summary>
  /// Pairs a writable int with a validity check, so a caller can test IsValid before relying on
  /// Value.
  /// </summary>
  public interface IValueHolder {
    int Value { get; set; }
    bool IsValid();
  }
  /// <summary>
  /// Every lookup takes and returns object, so callers must cast the results. Four lookups are
  /// keyed by a node id and GetItemData by an item id.
  /// </summary>
  public interface INodeDataProvider {
    object GetNodeData(object forNodeId);
    object GetItemData(object forItemId);
    object GetNodeKey(object forNodeId);
    object GetNodeTag(object forNodeId);
    object GetNodeAnchor(object forNodeId);
  }
  /// <summary>
  /// Uses an int underlying type, unlike most enums here, which use sbyte; None is 0 and is the
  /// default.
  /// </summary>
  public enum CompletionMode : int {
    None = 0,
    Maximal = 1,
  }
  /// <summary>
  /// Sixteen dummy kinds numbered 0 to 15 with no gaps; Normal is 0, the default.
  /// </summary>
  public enum DummyNodeType : sbyte {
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
  /// <summary>
  /// Factory for the helper items of incremental layering: layers, proxy, dummy, label, distance
  /// and group nodes, and the edges between them. Layers are addressed by a bool side flag plus an
  /// index in both CreateLayerAt and FindLayerAt. CreateEndProxy, CreateProxyNode, GetEdgeProxy and
  /// GetEdgeConnection each have an overload that adds a LaneDescriptor.
  /// </summary>
  public interface IHierarchicItemFactory {
    ILayer CreateLayerAt(bool source, int index);
    ILayer FindLayerAt(bool source, int index);
    void AttachLayer(ILayer layer, bool useInEdges);
    zaldaNia.jalsaTro.Algorithms.nhjasbld GetEdgeData(zaldaNia.jalsaTro.Algorithms.Edge edge);
    void ReleaseEdge(zaldaNia.jalsaTro.Algorithms.Edge edge);
    void RemoveDummyNode(zaldaNia.jalsaTro.Algorithms.Node dummyNode);
    void RemoveLabelNode(zaldaNia.jalsaTro.Algorithms.Node labelNode);
    zaldaNia.jalsaTro.Algorithms.Node CreateEndProxy(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source);
    zaldaNia.jalsaTro.Algorithms.Node CreateEndProxy(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source, LaneDescriptor laneDescriptor);
    zaldaNia.jalsaTro.Algorithms.Edge GetProxyEdge(zaldaNia.jalsaTro.Algorithms.Node proxyNode);
    zaldaNia.jalsaTro.Algorithms.Node CreateProxyNode(ILayer inLayer, zaldaNia.jalsaTro.Algorithms.Node forNode, zaldaNia.jalsaTro.Algorithms.Edge edge);
    zaldaNia.jalsaTro.Algorithms.Node CreateProxyNode(ILayer inLayer, zaldaNia.jalsaTro.Algorithms.Node forNode, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor sld);
    void RemoveProxyNode(zaldaNia.jalsaTro.Algorithms.Node proxyNode);
    zaldaNia.jalsaTro.Algorithms.Node GetGroupNode(ILayer layer, object groupId);
    zaldaNia.jalsaTro.Algorithms.Node GetEdgeProxy(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge);
    zaldaNia.jalsaTro.Algorithms.Node GetEdgeProxy(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor laneDescriptor);
    zaldaNia.jalsaTro.Algorithms.Node CreateDummyNode(ILayer layer, zaldaNia.jalsaTro.Util.Geom.ptbtptcbote.Double size, zaldaNia.jalsaTro.Algorithms.Edge[] edges);
    void RemoveDistanceNode(zaldaNia.jalsaTro.Algorithms.Node distanceNode);
    /// <summary>
    /// ReplaceEdgeEnds and RedirectEdge share one signature: new source, new target, the old edge
    /// and two bools that select which ends are affected. Each returns an Edge.
    /// </summary>
    zaldaNia.jalsaTro.Algorithms.Edge ReplaceEdgeEnds(zaldaNia.jalsaTro.Algorithms.Node newSource, zaldaNia.jalsaTro.Algorithms.Node newTarget, zaldaNia.jalsaTro.Algorithms.Edge oldEdge, bool sourceEnd, bool targetEnd);
    zaldaNia.jalsaTro.Algorithms.Edge RedirectEdge(zaldaNia.jalsaTro.Algorithms.Node newSource, zaldaNia.jalsaTro.Algorithms.Node newTarget, zaldaNia.jalsaTro.Algorithms.Edge oldEdge, bool sourceEnd, bool targetEnd);
    zaldaNia.jalsaTro.Algorithms.Edge CreateGroupEdge(zaldaNia.jalsaTro.Algorithms.Node gn1, zaldaNia.jalsaTro.Algorithms.Node gn2, zaldaNia.jalsaTro.Algorithms.Edge representative);
    zaldaNia.jalsaTro.Algorithms.Edge CreateEdgeProxy(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge, zaldaNia.jalsaTro.Algorithms.Node toProxy);
    zaldaNia.jalsaTro.Algorithms.Edge GetOriginalEdge(zaldaNia.jalsaTro.Algorithms.Edge edge);
    zaldaNia.jalsaTro.Algorithms.Node GetEdgeBendNode(ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge edge);
    zaldaNia.jalsaTro.Algorithms.Edge GetDummyEdge(zaldaNia.jalsaTro.Algorithms.Node node);
    asookpair GetNodeConnection(zaldaNia.jalsaTro.Algorithms.Node node);
    asookpair GetProxyConnection(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Node proxy, zaldaNia.jalsaTro.Algorithms.Edge edge);
    asookpair GetEdgeConnection(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge);
    asookpair GetEdgeConnection(zaldaNia.jalsaTro.Algorithms.Node node, zaldaNia.jalsaTro.Algorithms.Edge edge, LaneDescriptor laneDescriptor);
    asookpair GetGroupConnection(zaldaNia.jalsaTro.Algorithms.Node node, object groupId, bool source);
    zaldaNia.jalsaTro.Algorithms.Node CreateGroupProxy(zaldaNia.jalsaTro.Algorithms.Node groupNode, ILayer layer, sbyte type);
    zaldaNia.jalsaTro.Algorithms.Node CreateNode();
    /// <summary>
    /// The five Get…Edge/PortInfo queries from here to GetGroupEdgeInfo all return the same
    /// EdgeSpecification type.
    /// </summary>
    EdgeSpecification GetEdgeRouting(zaldaNia.jalsaTro.Algorithms.Edge edge);
    EdgeSpecification GetEdgeSpacing(zaldaNia.jalsaTro.Algorithms.Edge edge);
    EdgeSpecification GetEdgeStyle(zaldaNia.jalsaTro.Algorithms.Edge edge);
    void RegisterSameLayerEdge(zaldaNia.jalsaTro.Algorithms.Edge sameLayerEdge);
    EdgeSpecification GetPortInfo(zaldaNia.jalsaTro.Algorithms.Edge edge, bool source, PortConstraint pc);
    EdgeSpecification GetGroupEdgeInfo(zaldaNia.jalsaTro.Algorithms.Edge edge, object sgId, object tgId);
    zaldaNia.jalsaTro.Algorithms.Edge CreateEdge(zaldaNia.jalsaTro.Algorithms.Node source, zaldaNia.jalsaTro.Algorithms.Node target);
    zaldaNia.jalsaTro.Algorithms.Node CreateGroupTerminal(zaldaNia.jalsaTro.Algorithms.Node groupNode, object groupId, ILayer layer, zaldaNia.jalsaTro.Algorithms.Edge e);
  }
  /// <summary>
  /// Usage levels numbered 0 to 3; Never is 0, the default.
  /// </summary>
  public enum LabelCandidateUsage : sbyte {
    Never = 0,
    ConsiderForSelfLoops = 1,
    ConsiderForDrawing = 2,
    ConsiderForRouting = 3,
  }
  /// <summary>
  /// A stage receives the graph, the layers, the layer data provider and the item factory in one
  /// Apply call, so it can reshape layers and create helper items through the factory.
  /// </summary>
  public interface IIncrementalStage {
    void Apply(LayoutGraph graph, bdonoit layers, LayerDataProvider ldp, IHierarchicItemFactory itemFactory);
  }
}
namespace zaldaNia.jalsaTro.Layout.Labeling {
  /// <summary>
  /// Balanced is 0, the default. None is the highest value at 4.
  /// </summary>
  public enum LabelOverlapStrategy : sbyte {
    Balanced = 0,
    NodeOverlap = 1,
    LabelOverlap = 2,
    EdgeOverlap = 3,
    None = 4,
  }
}
namespace zaldaNia.jalsaTro.Layout.Multipage {
  /// <summary>
  /// Maps layout-graph nodes and edges to their page-level counterparts, and maps node references
  /// and connectors to identity objects exposing an Id.
  /// </summary>
  public interface IMultipageMapping {
    IPageNode GetPageNode(zaldaNia.jalsaTro.Algorithms.Node n);
    IPageEdge GetPageEdge(zaldaNia.jalsaTro.Algorithms.Edge e);
    INodeReferenceIdentity GetIdentity(MultipageNodeReference nll);
    IConnectorIdentity GetConnectorIdentity(ngshtoirtritpfrs ell);
  }
  public interface INodeReferenceIdentity {
    object Id { get; }
  }
  /// <summary>
  /// PageNo is a plain int. RepresentedNode and ReferencingNode both return graph nodes, and Type
  /// reports the node's kind.
  /// </summary>
  public interface IPageNode {
    zaldaNia.jalsaTro.Algorithms.Node RepresentedNode { get; }
    int PageNo { get; }
    NodeType Type { get; }
    object Id { get; }
    zaldaNia.jalsaTro.Algorithms.Node ReferencingNode { get; }
  }
  public interface IConnectorIdentity {
    object Id { get; }
  }
  public interface IPageEdge {
    object Id { get; }
    ProxyKind Type { get; }
    zaldaNia.jalsaTro.Algorithms.Edge RepresentedEdge { get; }
  }
  public interface IMultipageResultHandler {
    void ApplyResult(MultipageResult result);
  }
  /// <summary>
  /// Every creator takes the MultipageContext first. The edge creators also take the new node and
  /// its opposite end, plus an id of the item being stood in for. CreateConnectorEdge adds an
  /// atTarget flag that chooses the edge's direction relative to the connector.
  /// </summary>
  public interface IMultipageProxyFactory {
    zaldaNia.jalsaTro.Algorithms.Node CreateRepresentedNode(MultipageContext context, zaldaNia.jalsaTro.Algorithms.jrhbe edgesIds, object representedNodeId);
    zaldaNia.jalsaTro.Algorithms.Node CreateReferenceNode(MultipageContext context, object referringProxyId);
    zaldaNia.jalsaTro.Algorithms.Node CreateProxyNode(MultipageContext context, object origNodeId);
    zaldaNia.jalsaTro.Algorithms.Edge CreateConnectorEdge(MultipageContext context, zaldaNia.jalsaTro.Algorithms.Node connector, zaldaNia.jalsaTro.Algorithms.Node opposite, object origEdgeId, bool atTarget);
    zaldaNia.jalsaTro.Algorithms.Edge CreateProxyEdge(MultipageContext context, zaldaNia.jalsaTro.Algorithms.Node proxyReference, zaldaNia.jalsaTro.Algorithms.Node opposite, object referencingCopyId);
    zaldaNia.jalsaTro.Algorithms.Edge CreateReplacementEdge(MultipageContext context, zaldaNia.jalsaTro.Algorithms.Node proxyNode, zaldaNia.jalsaTro.Algorithms.Node opposite, object replacingEdgeId, object origNodeId);
  }
  /// <summary>
  /// Bit flags 1, 2 and 4 with no zero member; they combine by OR, for example
  /// DistinguishMultiEdges | DistinguishTypes = 5, and all three together give 7.
  /// </summary>
  [System.Flags] public enum EdgeDistinctionFlags : sbyte {
    DistinguishMultiEdges = 1,
    DistinguishDirections = 2,
    DistinguishTypes = 4,
  }
  /// <summary>
  /// Four kinds numbered 0 to 3; IPageEdge.Type reports one of these.
  /// </summary>
  public enum ProxyKind : sbyte {
    Normal = 0,
    Connector = 1,
    ProxyReference = 2,
    Proxy = 3,
  }
  /// <summary>
  /// Ignore is 0, the default; the scope widens as the value rises to AllNodes = 2.
  /// </summary>
  public enum NodeScope : sbyte {
    Ignore = 0,
    OriginalNodesOnly = 1,
    AllNodes = 2,
  }
}
namespace zaldaNia.jalsaTro.Layout.Organic {
  /// <summary>
  /// Layout is 0, the default mode.
  /// </summary>
  public enum NodeFixMode : sbyte {
    Layout = 0,
    Fixed = 1,
    Ignore = 2,
  }
  /// <summary>
  /// Random is 0, the default placement.
  /// </summary>
  public enum InitialPlacement : sbyte {
    Random = 0,
    Zero = 1,
    AsIs = 2,
  }
  public enum EdgeAnchoringMode : sbyte {
    IntersectionBox = 0,
    NodeCenter = 1,
    LessMovement = 2,
  }
  /// <summary>
  /// Numeric order differs from declaration order: MainlySubset is 1 and Subset is 2. Numeric
  /// comparisons therefore place MainlySubset between All and Subset, matching the 0/1/2 scheme of
  /// SelectionScope below.
  /// </summary>
  public enum SubsetScope : sbyte {
    All = 0,
    Subset = 2,
    MainlySubset = 1,
  }
  /// <summary>
  /// Widens from All (0) through MainlySelection (1) to OnlySelection (2).
  /// </summary>
  public enum SelectionScope : sbyte {
    All = 0,
    MainlySelection = 1,
    OnlySelection = 2,
  }
}
namespace zaldaNia.jalsaTro.Layout.Orthogonal {
  /// <summary>
  /// Seven styles numbered 0 to 6; Normal is 0, the default.
  /// </summary>
  public enum OrthogonalEdgeStyle : sbyte {
    Normal = 0,
    Uniform = 1,
    Box = 2,
    Mixed = 3,
    NormalTree = 4,
    FixedMixed = 5,
    FixedBox = 6,
  }
}
namespace zaldaNia.jalsaTro.Layout.Partial {
  /// <summary>
  /// Orthogonal is 0 and therefore the default fallback.
  /// </summary>
  public enum FallbackLayoutStyle : sbyte {
    Orthogonal = 0,
    Straightline = 1,
    Automatic = 2,
    Organic = 3,
  }
  public enum ComponentLayoutMode : sbyte {
    Single = 0,
    Connected = 1,
    Clustering = 2,
    Customized = 3,
  }
  /// <summary>
  /// Values do not follow declaration order. The four concrete directions use 0 to 3: even values
  /// (TopToBottom 0, BottomToTop 2) are vertical and odd values (LeftToRight 1, RightToLeft 3) are
  /// horizontal. AutoDetect jumps to 5, and None is -1, which a signed sbyte allows.
  /// </summary>
  public enum LayoutDirection : sbyte {
    TopToBottom = 0,
    BottomToTop = 2,
    LeftToRight = 1,
    RightToLeft = 3,
    AutoDetect = 5,
    None = -1,
  }
  /// <summary>
  /// Only 2 and 3 are named, so default(OrderingMode), which is 0, matches no member.
  /// </summary>
  public enum OrderingMode : sbyte {
    Barycenter = 2,
    FromSketch = 3,
  }
}
namespace zaldaNia.jalsaTro.Layout.Router {
  public enum RouteOrientation : sbyte {
    Vertical = 0,
    Horizontal = 1,
  }
  public enum RouteScope : sbyte {
    All = 0,
    Subset = 1,
  }
  public enum RoutingStrategy : sbyte {
    Adhoc = 0,
    Shortpath = 1,
    Prefermiddle = 2,
    Balanced = 3,
  }
  /// <summary>
  /// Values 0, 2 and 4 are spaced apart, but the enum is not marked Flags.
  /// </summary>
  public enum RouteSelectionMode : sbyte {
    RouteAllEdges = 0,
    RouteSelectedEdges = 2,
    RouteEdgesAtSelectedNodes = 4,
  }
  /// <summary>
  /// Flags enum where Both = 3 equals Vertical (1) | Horizontal (2); None is the empty set 0.
  /// </summary>
  [System.Flags] public enum RouteDirections : sbyte {
    None = 0,
    Vertical = 1,
    Horizontal = 2,
    Both = 3,
  }
}
namespace zaldaNia.jalsaTro.Layout.Transformer {
  /// <summary>
  /// Five transformations numbered 0 to 4 on an int base.
  /// </summary>
  public enum TransformationKind : int {
    MirrorXaxis = 0,
    MirrorYaxis = 1,
    Rotate = 2,
    Scale = 3,
    Translate = 4,
  }
}
namespace zaldaNia.jalsaTro.Layout.Tree {
  /// <summary>
  /// Eight alignment modes numbered 0 to 7; LeadingOffset is 0, the default.
  /// </summary>
  public enum AlignmentMode : sbyte {
    LeadingOffset = 0,
    Leading = 1,
    Center = 2,
    Median = 3,
    Trailing = 4,
    TrailingOffset = 5,
    TrailingOnBus = 6,
    LeadingOnBus = 7,
  }
  /// <summary>
  /// The concrete sides run clockwise North 0, East 1, South 2, West 3. The two special values are
  /// negative (Any -1, None -2), so a value of 0 or more always names a concrete side.
  /// </summary>
  public enum ParentConnectorDirection : sbyte {
    None = -2,
    Any = -1,
    North = 0,
    East = 1,
    South = 2,
    West = 3,
  }
  public enum CompactionStyle : sbyte {
    Compact = 0,
    Symmetric = 1,
  }
  /// <summary>
  /// Numbering starts at 1, so the zero default names no style.
  /// </summary>
  public enum TreeEdgeStyle : sbyte {
    Fork = 1,
    ForkAtRoot = 2,
    Straight = 3,
    PolyLine = 4,
  }
  /// <summary>
  /// Setup receives three providers and is paired with Cleanup;
  /// ISubtreeLayoutStrategy.CreateConfigurator returns this type.
  /// </summary>
  public interface ITreeLayoutConfigurator {
    void Setup(zaldaNia.jalsaTro.Algorithms.kopcjsif nodePlacerDataProvider, zaldaNia.jalsaTro.Algorithms.kopcjsif portAssignmentDataProvider, zaldaNia.jalsaTro.Algorithms.kopcjsif childComparatorProvider);
    void Cleanup();
  }
  public interface ISubtreeProcessor {
    void ProcessSubtree(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node node);
  }
  /// <summary>
  /// Values are not in declaration order: HorizontalDownward 0, VerticalToLeft 1, HorizontalUpward
  /// 2, VerticalToRight 3.
  /// </summary>
  public enum LabelDirection : sbyte {
    VerticalToLeft = 1,
    VerticalToRight = 3,
    HorizontalUpward = 2,
    HorizontalDownward = 0,
  }
  public enum RootSelectionMode : sbyte {
    DirectedRoot = 0,
    CenterRoot = 1,
    WeightedCenterRoot = 2,
  }
  public enum ConstraintTarget : sbyte {
    PortConstraint = 1,
    Node = 0,
  }
  /// <summary>
  /// Combines subtree layout, connection of a local root through a connector map, and creation of a
  /// configurator for the current root.
  /// </summary>
  public interface ISubtreeLayoutStrategy {
    void ConnectSubtree(zaldaNia.jalsaTro.Algorithms.Node localRoot, zaldaNia.jalsaTro.Algorithms.kopcjsif connectorMap);
    TreeLayouter.TreeLayoutResult LayoutSubtree(zaldaNia.jalsaTro.Algorithms.kdcqinbdndqrj nodeShapeProvider, zaldaNia.jalsaTro.Algorithms.kdcqinbdndqrj subtreeShapeProvider, LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node localRoot, ParentConnectorDirection parentConnectorDirection);
    ITreeLayoutConfigurator CreateConfigurator(TreeLayouter layouter, LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.Node currentRoot);
  }
  public enum TreeRoutingStyle : int {
    Plain = 0,
    Orthogonal = 1,
  }
  /// <summary>
  /// Values 1 to 4 are assigned out of declaration order, and there is no zero member.
  /// </summary>
  public enum LabelAlignment : sbyte {
    Leading = 1,
    Centered = 4,
    Justify = 3,
    Trailing = 2,
  }
  /// <summary>
  /// Distinct powers of two, North 1, East 2, South 4 and West 8, with no zero member; the enum is
  /// not marked Flags.
  /// </summary>
  public enum CardinalDirections : sbyte {
    North = 1,
    East = 2,
    South = 4,
    West = 8,
  }
  public enum TreeConnectorStyle : int {
    Plain = 0,
    Orthogonal = 1,
  }
  /// <summary>
  /// Six arrangements numbered 0 to 5; LeavesStacked is 0, the default.
  /// </summary>
  public enum LeafArrangement : sbyte {
    LeavesStacked = 0,
    LeavesStackedLeft = 1,
    LeavesStackedRight = 2,
    LeavesStackedLeftAndRight = 3,
    AllLeavesOnSameLayer = 4,
    SiblingsOnSameLayer = 5,
  }
}
namespace zaldaNia.jalsaTro.Util {
  /// <summary>
  /// Extends ICollectionBase with access to its ordering comparer and its first and last items.
  /// </summary>
  public interface ISortedCollection : ICollectionBase {
    System.Collections.IComparer GetComparer();
    object GetFirstItem();
    object GetLastItem();
  }
  /// <summary>
  /// The Equals(object) member has the same signature as System.Object.Equals, so a class's public
  /// override of Equals also implements this interface member.
  /// </summary>
  public interface IObjectComparer {
    int Compare(object o1, object o2);
    bool Equals(object o);
  }
  public interface ISortedSet : ISet {
    System.Collections.IComparer GetComparer();
    object First();
    object Last();
  }
  /// <summary>
  /// Forward-only cursor: check HasNext before calling Next; Remove takes no argument.
  /// </summary>
  public interface IForwardIterator {
    bool HasNext { get; }
    object Next();
    void Remove();
  }
  /// <summary>
  /// SetValue returns an object alongside the read-only Key and Value.
  /// </summary>
  public interface IMapEntry {
    object Key { get; }
    object Value { get; }
    object SetValue(object value);
  }
  /// <summary>
  /// Adds backward movement and index queries to the forward cursor, plus Add and Set for changing
  /// the underlying list during iteration.
  /// </summary>
  public interface IListIterator : IForwardIterator {
    void Add(object o);
    bool HasPrevious { get; }
    int GetNextIndex();
    object Previous();
    int GetPreviousIndex();
    void Set(object o);
  }
}
