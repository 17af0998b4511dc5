/*
 * Splits a laid-out graph into page graphs no larger than MaxPageSize and hands them back as a
 * PageGraphs result. BuildLayoutResult drives the run. Every non-group node is copied onto a page
 * of its own, with connector nodes standing in for edges that leave the page. Pages that overflow
 * are split with proxy and proxy-reference nodes, then pages are combined, merged, joined side by
 * side, and connector pairs that end up on one page are turned back into edges. A shared
 * MultipageContext keeps a NodeRecord or EdgeRecord and a registered id for every page element, so
 * each copy, merge and disposal must keep those records in step.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Labeling;
using zaldaNia.jalsaTro.Layout.Partial;
using zaldaNia.jalsaTro.Layout.Router;
using zaldaNia.jalsaTro.Layout.Router.Polyline;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Multipage {

  /// <summary>
  /// A layout algorithm that distributes a graph over several pages of a given maximum size.
  /// Parts of the graph that do not fit on a single page are split using proxy and connector
  /// nodes; small pages are combined afterwards while the preferred maximal duration allows it.
  /// </summary>
  public class MultiPageLayouter : LayouterBase {

    /// <summary>
    /// Key for the DataProvider that registers the id of the cluster each node belongs to.
    /// </summary>
    public static readonly Object NodeClusterIdDpKey;

    /// <summary>
    /// Key for the DataProvider that registers the original node id for every node.
    /// </summary>
    public static readonly Object NodeIdDpKey;

    /// <summary>
    /// Key for the DataProvider that registers the original edge id for every edge.
    /// </summary>
    public static readonly Object EdgeIdDpKey;

    /// <summary>
    /// Key for the DataProvider that registers the original label id for every edge label.
    /// </summary>
    public static readonly Object EdgeLabelIdDpKey;

    /// <summary>
    /// Key for the DataProvider that registers the original label id for every node label.
    /// </summary>
    public static readonly Object NodeLabelIdDpKey;

    /// <summary>
    /// Key for the DataProvider that registers the type of an edge.
    /// </summary>
    public static readonly Object EdgeTypeDpKey;

    /// <summary>
    /// Gap left between two pages that Join places side by side or stacks; TryJoin adds it to the
    /// summed extent, so two 450-wide pages need 950 of a 1000-wide page.
    /// </summary>
    private const double PAGE_OFFSET = 50.0;

    /// <summary>
    /// Scales the connection share in ComputeBunchWeight; a page-graph edge gets NODE_BUNCH_WEIGHT
    /// minus that weight and the group bonus as priority, so more shared connectors give a lower
    /// priority value.
    /// </summary>
    private const int EDGE_BUNCH_WEIGHT = 100;

    /// <summary>
    /// Cap for GetGroupBonus, reached with four shared group ids at 25 each.
    /// </summary>
    private const int GROUP_BUNCH_WEIGHT = 100;

    /// <summary>
    /// Base from which bond weights are subtracted to form page-graph edge priorities; a bond
    /// weight of 60 plus a group bonus of 50 gives priority 90.
    /// </summary>
    private const int NODE_BUNCH_WEIGHT = 200;

    /// <summary>
    /// Provider keys that BeforeCopy does not wrap and CopyData does not copy: the grouping keys,
    /// which CreateGroupNodes and CopyGroupInformation rebuild per page, and this class's own keys.
    /// </summary>
    static readonly NodeSet DP_KEYS_TO_IGNORE;

    /// <summary>
    /// The key values are assigned before the ignore set is filled, because the set is built from
    /// those very values.
    /// </summary>
    static MultiPageLayouter() {
      NodeClusterIdDpKey = "y.layout.multipage.MultiPageLayouter.NODE_CLUSTER_ID_DPKEY";
      NodeIdDpKey = "y.layout.multipage.MultiPageLayouter.NODE_ID_DPKEY";
      EdgeIdDpKey = "y.layout.multipage.MultiPageLayouter.EDGE_ID_DPKEY";
      EdgeLabelIdDpKey = "y.layout.multipage.MultiPageLayouter.EDGE_LABEL_ID_DPKEY";
      NodeLabelIdDpKey = "y.layout.multipage.MultiPageLayouter.NODE_LABEL_ID_DPKEY";
      EdgeTypeDpKey = "y.layout.multipage.MultiPageLayouter.EDGE_TYPE_DPKEY";
      DP_KEYS_TO_IGNORE = new NodeSet();
      DP_KEYS_TO_IGNORE.Add(GroupingKeys.GroupDpKey);
      DP_KEYS_TO_IGNORE.Add(GroupingKeys.ParentNodeIdDpKey);
      DP_KEYS_TO_IGNORE.Add(GroupingKeys.NodeIdDpKey);
      DP_KEYS_TO_IGNORE.Add(GroupingKeys.GroupNodeInsetsDpKey);
      DP_KEYS_TO_IGNORE.Add(GroupingKeys.MinimumNodeSizeDpKey);
      DP_KEYS_TO_IGNORE.Add(NodeClusterIdDpKey);
      DP_KEYS_TO_IGNORE.Add(NodeIdDpKey);
      DP_KEYS_TO_IGNORE.Add(EdgeIdDpKey);
      DP_KEYS_TO_IGNORE.Add(EdgeLabelIdDpKey);
      DP_KEYS_TO_IGNORE.Add(NodeLabelIdDpKey);
      DP_KEYS_TO_IGNORE.Add(EdgeTypeDpKey);
    }
    
    private Dimension2D maxPageSize;
    
    /// <summary>
    /// Milliseconds, counted from initialLayoutStart; long.MaxValue makes RemainingTime report
    /// long.MaxValue as well.
    /// </summary>
    private long preferredMaximalDuration;
    
    /// <summary>
    /// Ignore switches off all group handling in InitGroupInformation; any value other than
    /// AllNodes keeps connectors, proxies and references out of group nodes in CreateGroupNodes.
    /// </summary>
    private NodeScope groupMode;
    
    /// <summary>
    /// When set, the pages produced by a split get a second, incremental CombinePages pass in
    /// CreateInitialPages.
    /// </summary>
    private bool newConnectedComponentsCalled;
    
    /// <summary>
    /// Bits tested by EdgeKey: DistinguishEdges (1), DistinguishDirections (2) and DistinguishTypes
    /// (4). EdgeKey reads the field on every Equals and GetHashCode call, so changing it while keys
    /// sit in maps breaks their lookups.
    /// </summary>
    private int edgeBundleModeMask;
    
    private bool useLabelLayouter;
    
    private ILabelLayouter labelLayouter;
    
    /// <summary>
    /// Selects the node-queue way of growing clusters in PageLayoutBuilder; the constructor sets it
    /// and no other member of this class writes it.
    /// </summary>
    private bool algorithmReturnsValue;
    
    /// <summary>
    /// Filled on first read of ElementFactory.
    /// </summary>
    private IMultipageFactory cachedElementFactory;

    private IResultApplier layoutCallback;

    /// <summary>
    /// Timestamp taken in Initialize, against which RemainingTime and HasTimeLeft measure the whole
    /// run.
    /// </summary>
    private long initialLayoutStart;

    /// <summary>
    /// Working set of pages; CombinePages, JoinPages and MergeSmallPages replace entries in it, and
    /// AssignPageIndices swaps in the final list.
    /// </summary>
    private ElementList pages;
    /// <summary>
    /// The input graph; CreateInitialPages builds one page per node of it.
    /// </summary>
    private LayoutGraph workingGraph;
    private MultipageContext context;
    /// <summary>
    /// Maps each page to the set of group ids present on it; null when grouping is off, which
    /// ShareGroups and GetGroupBonus treat as no shared groups.
    /// </summary>
    private DataMap groupNodeSets;
    /// <summary>
    /// Pages built by joining or merging, whose layouts AssignPageIndices recomputes on a copy.
    /// </summary>
    private NodeSet modifiedPages;
    /// <summary>
    /// Cache of page bounding boxes filled by FitsOnPage, GetBounds and Join; DisposePage drops the
    /// entry of a page it clears.
    /// </summary>
    private DataMap pageBounds;
    /// <summary>
    /// Input node id to parent group id, null for top-level nodes. The whole map is null when
    /// grouping is off, and that null is the switch every group method tests.
    /// </summary>
    private DataMap parentIds;
    /// <summary>
    /// Parent group id to that group's insets, handed to page group nodes by CreateGroupNodes.
    /// </summary>
    private DataMap groupInsets;
    
    /// <summary>
    /// Creates a multipage layout algorithm that uses the given core layouter.
    /// </summary>
    /// <param name="core">the core layouter used in the multipage layout</param>      
    public MultiPageLayouter(LayoutCore core) : base(core) {
      // Defaults: a conflict-graph labeler that leaves node labels alone, 1000x1000 pages, no time
      // limit and group handling for all nodes.
      this.labelLayouter = new ConflictGraphLabeler();
      ((ConflictGraphLabeler)labelLayouter).PlaceNodeLabels = false;
      this.maxPageSize = new Dimension2D(1000, 1000);
      this.preferredMaximalDuration = long.MaxValue;
      this.groupMode = NodeScope.AllNodes;
      this.algorithmReturnsValue = true;
    }

    /// <summary>
    /// Whether the label layouter should be used to lay out the pages.
    /// </summary>
    /// <seealso cref="LabelLayouter"/>
    public virtual bool LabelLayouterEnabled {
      get { return useLabelLayouter; }
      set { useLabelLayouter = value; }
    }

    /// <summary>
    /// Creates the default element factory that is used in this class. Subclasses may overwrite this
    /// method to create a different element factory. 
    /// </summary>
    /// <returns>the default element factory that is used in this class</returns>
    protected virtual IMultipageFactory CreateElementFactory() {
      return new MultipageProxyFactory();
    }

    /// <summary>
    /// The element factory used in the layout process to create new nodes and edges.
    /// </summary>
    public virtual IMultipageFactory ElementFactory {
      get {
        // Created on first read, so a subclass override of CreateElementFactory takes effect
        // unless a factory was assigned first.
        if (cachedElementFactory == null) {
          cachedElementFactory = CreateElementFactory();
        }
        return cachedElementFactory;
      }
      set {
        cachedElementFactory = value;
      }
    }

    /// <summary>
    /// Callback that receives the result of the layout.
    /// </summary>
    public virtual IResultApplier LayoutCallback {
      get { return layoutCallback; }
      set {
        layoutCallback = value;
      }
    }

    /// <summary>
    /// Determines which edges between the same pair of nodes are distinguished when connectors are created.
    /// </summary>
    public virtual EdgeDistinction EdgeBundleModeMask {
      // The enum goes through sbyte on the way in, and the stored bits are what EdgeKey tests.
      get { return (EdgeDistinction)edgeBundleModeMask; }
      set {
        edgeBundleModeMask = (sbyte)value;
      }
    }

    /// <summary>
    /// Determines which nodes keep their group information on the pages.
    /// </summary>
    public virtual NodeScope GroupMode {
      get {
        return groupMode;
      }
      set {
        groupMode = value;
      }
    }
    
    /// <summary>
    /// The maximum timespan the algorithm should run.
    /// </summary>
    public virtual long PreferredMaximalDuration {
      get { return preferredMaximalDuration; }
      set {
        preferredMaximalDuration = value;
      }
    }

    /// <summary>
    /// The label layouter used when <see cref="LabelLayouterEnabled"/> is set.
    /// </summary>
    public virtual ILabelLayouter LabelLayouter {
      get { return labelLayouter; }
      set {
        labelLayouter = value;
      }
    }

    /// <summary>
    /// The maximum size of a page.
    /// </summary>
    /// <value>By default this is 1000x1000.</value>
    public virtual Dimension2D MaxPageSize {
      get { return maxPageSize; }
      set {
        maxPageSize = value;
      }
    }

    /// <summary>
    /// Must run before any page work: it fixes the time origin, creates the context that every
    /// record lookup uses and resets the per-run maps. InitGroupInformation comes last because it
    /// needs the context to resolve ids.
    /// </summary>
    private void Initialize(LayoutGraph graph) {
      initialLayoutStart = MathUtils.CurrentTimeMillis();
      workingGraph = graph;
      context = new MultipageContext(graph, this);
      modifiedPages = new NodeSet();
      pages = new ElementList();
      pageBounds = new DataMap();
      InitGroupInformation();
    }

    /// <summary>
    /// Two passes share what is left of the budget: CombinePages may use 70% of it, in clusters of
    /// up to two pages with large pages dropped, then MergeSmallPages gets half of what then
    /// remains for pages of at most six nodes. With 10 seconds left the first pass gets 7; if it
    /// uses 4, the second gets 3.
    /// </summary>
    private void OptimizePages() {
      if (HasTimeLeft()) {
        CombinePages(pages, MathUtils.ToLong(RemainingTime() * 0.7), false, true, 2);
      }
      if (HasTimeLeft()) {
        MergeSmallPages(6, MathUtils.ToLong(RemainingTime() * 0.5));
      }
    }

    /// <summary>
    /// Each step runs only while the overall budget lasts: pages linked by connectors are placed
    /// next to each other, then remaining small pages are packed together, and last, connector
    /// pairs now on one page become direct edges.
    /// </summary>
    private void FinalizePages() {
      if (HasTimeLeft()) {
        JoinNeighborPages(true, pages);
      }
      if (HasTimeLeft()) {
        JoinSmallPages(pages);
      }
      if (HasTimeLeft()) {
        RouteInnerConnectors(pages, RemainingTime());
      }
    }

    /// <summary>
    /// The record keeps the edge itself as id and the input edge's id as represented id, which
    /// GetRepresentedEdgeIds and ReplaceConnectors read back. atTarget tells the factory whether
    /// the page node was the input edge's target.
    /// </summary>
    private Edge CreateConnectorEdge(LayoutGraph graph, Node source, Node target, Edge originalEdge, bool atTarget) {
      context.SetGraph(graph);
      object id = context.GetEdgePageInfo(originalEdge).Id;
      Edge edge = ElementFactory.CreateConnectorEdge(context, source, target, id, atTarget);
      context.SetInfo(edge, new EdgeRecord(edge, edge, id, context));
      context.RegisterElement(edge, edge);
      return edge;
    }

    /// <summary>
    /// All edges in the list share one EdgeKey, so the first edge's key stands for the bundle and
    /// becomes the connector's groupKey, which LinkConnectors and MergePages match to pair it with
    /// its counterpart. The connector is its own id, and its originalId is the id of the node
    /// across the cut.
    /// </summary>
    private Node CreateConnectorNode(LayoutGraph graph, EdgeList edges, Node node) {
      context.SetGraph(graph);
      object id = context.GetId(node);
      Node connector = ElementFactory.CreateConnector(context, GetEdgeIds(edges), id);
      EdgeKey key = new EdgeKey(this, edges.FirstEdge());
      context.SetInfo(connector, new NodeRecord(connector, connector, key, id, context));
      context.RegisterElement(connector, connector);
      return connector;
    }

    /// <summary>
    /// One id per edge, in list order, as the factory receives them for a connector.
    /// </summary>
    private DoublyLinkedList GetEdgeIds(EdgeList edges) {
      DoublyLinkedList ids = new DoublyLinkedList();
      for (IEdgeCursor ec = edges.Edges(); ec.Ok; ec.Next()) {
        IEdgePageInfo info = context.GetEdgePageInfo(ec.Edge);
        ids.Add(info.Id);
      }
      return ids;
    }

    /// <summary>
    /// A proxy of a Normal node takes that node's id as originalId, while a proxy of a proxy takes
    /// the stored originalId, so a chain of proxies points at the same node. The proxy is its own
    /// id; its referenceId is set later by CreateProxyReferenceNode.
    /// </summary>
    private Node CreateProxyNode(LayoutGraph graph, Node node) {
      context.SetGraph(graph);
      NodeRecord info = (NodeRecord)context.GetNodePageInfo(node);
      Node proxy = ElementFactory.CreateProxy(context, info.originalId);
      object id = info.Type == NodeType.Normal ? info.Id : info.originalId;
      NodeRecord record = new NodeRecord(proxy, proxy, null, id, NodeType.Proxy, context);
      context.SetInfo(proxy, record);
      context.RegisterElement(proxy, proxy);
      return proxy;
    }

    /// <summary>
    /// Group nodes are made directly on the graph, not through the factory, with a 30x30
    /// placeholder size. Their originalId is the input group node's id, which CreateGroupNodes uses
    /// to walk further up the hierarchy.
    /// </summary>
    private Node CreateGroupNode(LayoutGraph graph, Node originalNode) {
      Node groupNode = graph.CreateNode();
      graph.SetSize(groupNode, 30, 30);
      object id = context.GetId(originalNode);
      context.SetInfo(groupNode, new NodeRecord(groupNode, groupNode, id, context));
      context.RegisterElement(groupNode, groupNode);
      return groupNode;
    }

    /// <summary>
    /// The record keeps the edge as its id and marks it as a proxy reference edge; the referenced
    /// node's id goes only to the factory.
    /// </summary>
    private Edge CreateReferenceEdge(LayoutGraph graph, Node source, Node target, Node referencedNode) {
      context.SetGraph(graph);
      object id = context.GetId(referencedNode);
      Edge edge = ElementFactory.CreateReferenceEdge(context, source, target, id);
      context.SetInfo(edge, new EdgeRecord(edge, edge, EdgeType.ProxyReference, context));
      context.RegisterElement(edge, edge);
      return edge;
    }

    /// <summary>
    /// The copying EdgeRecord constructor gives the replacement the replaced edge's id, type and
    /// represented id, so it answers for the same input edge.
    /// </summary>
    private Edge CreateReplacementEdge(LayoutGraph graph, Node source, Node target, Edge edge, Node replacedNode) {
      context.SetGraph(graph);
      IEdgePageInfo info = context.GetEdgePageInfo(edge);
      object id = context.GetId(replacedNode);
      Edge replacement = ElementFactory.CreateReplacementEdge(context, source, target, info.Id, id);
      context.SetInfo(replacement, new EdgeRecord(replacement, info));
      context.RegisterElement(replacement, replacement);
      return replacement;
    }

    /// <summary>
    /// Links both ways: the reference's referenceId is the proxy's id, and the proxy's record gets
    /// the reference node as referenceId. MergePages follows that link to delete the reference when
    /// it drops the proxy.
    /// </summary>
    private Node CreateProxyReferenceNode(LayoutGraph graph, Node proxy) {
      context.SetGraph(graph);
      object id = context.GetId(proxy);
      Node reference = ElementFactory.CreateProxyReference(context, id);
      context.SetInfo(reference, new NodeRecord(reference, reference, id, NodeType.ProxyReference, context));
      context.RegisterElement(reference, reference);
      NodeRecord proxyInfo = (NodeRecord)context.GetNodePageInfo(proxy);
      proxyInfo.referenceId = reference;
      return reference;
    }

    /// <summary>
    /// Labels are rebuilt as PlacementLabel objects carrying box, user data, model and settings of
    /// the source labels; a label that has no edge key in the context is still added, only without
    /// a key record.
    /// </summary>
    internal static void CopyEdgeLabels(Edge source, Edge target, MultipageContext context) {
      ILabelLayout[] labels = ((LayoutGraph)source.Graph).GetEdgeLabelLayout(source);
      if (labels == null || labels.Length == 0) {
        return;
      }
      for (int i = 0; i < labels.Length; i++) {
        PlacementLabel label = new PlacementLabel();
        label.OrientedBox = labels[i].OrientedBox;
        label.UserData = labels[i].UserData;
        label.EdgeLabelModel = labels[i].LabelModel;
        label.PlacementSettings = labels[i].PlacementSettings;
        IEdgeKey key = context.GetEdgeKey(labels[i]);
        if (key != null) {
          context.SetInfo((ILabelLayout)label, new EdgeLabelKey(label, key));
        }
        context.AddEdgeLabel(label, target);
      }
    }

    /// <summary>
    /// Nothing is written back into graph here; the pages reach the caller only through
    /// LayoutCallback.
    /// </summary>
    public override void PerformLayout(LayoutGraph graph) {
      PageGraphs result = BuildLayoutResult(graph);
      IResultApplier callback = LayoutCallback;
      if (callback != null) {
        callback.Apply(result);
      }
    }

    /// <summary>
    /// The four id providers are required, while the cluster-id and edge-type providers are
    /// optional. An empty graph returns an empty result before Initialize runs. The order of steps
    /// matters: AssignPageIndices must come last, because it drops the group and bounds maps the
    /// earlier steps read.
    /// </summary>
    public virtual PageGraphs BuildLayoutResult(LayoutGraph graph) {
      if (graph.GetDataProvider(NodeIdDpKey) == null)
        throw new ArgumentException("DataProvider NODE_ID_DPKEY is not registered!");
      if (graph.GetDataProvider(EdgeIdDpKey) == null)
        throw new ArgumentException("DataProvider EDGE_ID_DPKEY is not registered!");
      if (graph.GetDataProvider(NodeLabelIdDpKey) == null)
        throw new ArgumentException("DataProvider NODE_LABEL_ID_DPKEY is not registered!");
      if (graph.GetDataProvider(EdgeLabelIdDpKey) == null)
        throw new ArgumentException("DataProvider EDGE_LABEL_ID_DPKEY is not registered!");
      if (graph.Empty) {
        return new PageGraphs();
      }
      Initialize(graph);
      CreateInitialPages();
      OptimizePages();
      FinalizePages();
      AssignPageIndices();
      PageGraphs result = new PageGraphs(pages, (IMultipageInfoProvider)context);
      // Wrapped data providers on the result pages keep their own reference to the context.
      // release references to layout data
      pages = null;
      context = null;
      return result;
    }

    /// <summary>
    /// Every node's pageIndex becomes the position of its page in the final list. Unmodified pages
    /// are kept as they are; a joined or merged page is copied without id registration, given its
    /// group data and laid out again, and the copy replaces it only if it still fits.
    /// </summary>
    private void AssignPageIndices() {
      ElementList result = new ElementList();
      for (int i = 0; i < pages.Count; i++) {
        LayoutGraph page = (LayoutGraph)pages.Get(i);
        if (!modifiedPages.Contains(page)) {
          result.Add(page);
          for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
            NodeRecord info = (NodeRecord)context.GetNodePageInfo(nc.Node);
            info.pageIndex = i;
          }
          continue;
        }
        LayoutGraph copy = CopyGraph(page);
        CopyGroupInformation(page, copy);
        LayoutPage(copy);
        // When the copy fits, every node and edge id is registered on the copy so lookups reach
        // it; otherwise the page as built by the join or merge is kept.
        if (FitsOnPage(copy)) {
          result.Add(copy);
          for (INodeCursor nc = copy.CreateNodeCursor(); nc.Ok; nc.Next()) {
            NodeRecord info = (NodeRecord)context.GetNodePageInfo(nc.Node);
            context.RegisterElement(info.node, info.Id);
            info.pageIndex = i;
          }
          for (IEdgeCursor ec = copy.CreateEdgeCursor(); ec.Ok; ec.Next()) {
            EdgeRecord info = (EdgeRecord)context.GetEdgePageInfo(ec.Edge);
            context.RegisterElement(info.edge, info.Id);
          }
        } else {
          result.Add(page);
          for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
            NodeRecord info = (NodeRecord)context.GetNodePageInfo(nc.Node);
            info.pageIndex = i;
          }
        }
      }
      // The helper maps are released here, so no method reading them may run after this point.
      pages = result;
      groupNodeSets = null;
      modifiedPages = null;
      pageBounds = null;
      parentIds = null;
      groupInsets = null;
    }

    /// <summary>
    /// Run after connector pairs were replaced, when a group can have lost its last member; a page
    /// without grouping data is left as it is.
    /// </summary>
    private void RemoveEmptyGroupNodes(LayoutGraph graph) {
      if (GroupHierarchy.HasGroupingData(graph)) {
        GroupHierarchy hierarchy = new GroupHierarchy(graph);
        for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next()) {
          Node node = nc.Node;
          if (hierarchy.IsGroupNode(node) && hierarchy.GetChildren(node).Empty) {
            graph.RemoveNode(node);
          }
        }
        hierarchy.Dispose();
      }
    }

    /// <summary>
    /// pageIndexMap marks each visited connector with its page index plus one, keeping marks
    /// distinct from zero. A connector whose counterpart already carries the current page's mark
    /// has its partner on the same page, so the pair becomes direct edges and the page is flagged
    /// as modified.
    /// </summary>
    private void RouteInnerConnectors(ElementList pageList, long timeLimit) {
      long start = MathUtils.CurrentTimeMillis();
      INodeMap pageIndexMap = MapFactory.CreateNodeMap();
      for (int i = 0; i < pageList.Count; i++) {
        LayoutGraph page = (LayoutGraph)pageList.Get(i);
        bool changed = false;
        // The nodes are read into a NodeList first because RouteConnectors removes both connectors
        // from the page while this loop runs.
        for (INodeCursor nc = new NodeList(page.CreateNodeCursor()).Nodes(); nc.Ok; nc.Next()) {
          Node node = nc.Node;
          NodeRecord info = (NodeRecord)context.GetNodePageInfo(node);
          if (info.Type != NodeType.Connector) {
            continue;
          }
          Node opposite = context.GetNode(info.referenceId);
          if (pageIndexMap.GetInt(opposite) == i + 1) {
            context.SetGraph(page);
            if (RouteConnectors(opposite, node, GetRepresentedEdgeIds(node), context)) {
              modifiedPages.Add(page);
              changed = true;
            }
          }
          pageIndexMap.SetInt(node, i + 1);
          // timeLimit counts from this method's own start; when it runs out, the page in progress
          // still has its empty groups removed, and the later pages are left untouched.
          if (!HasTimeLeft(start, timeLimit)) {
            if (changed) {
              RemoveEmptyGroupNodes(page);
            }
            return;
          }
        }
        if (changed) {
          RemoveEmptyGroupNodes(page);
        }
      }
    }

    /// <summary>
    /// Reads representedId from each edge at the connector, which yields the input edge ids the
    /// connector stands for.
    /// </summary>
    private DoublyLinkedList GetRepresentedEdgeIds(Node connector) {
      DoublyLinkedList ids = new DoublyLinkedList();
      for (IEdgeCursor ec = connector.CreateEdgeCursor(); ec.Ok; ec.Next()) {
        EdgeRecord info = (EdgeRecord)context.GetEdgePageInfo(ec.Edge);
        ids.Add(info.representedId);
      }
      return ids;
    }

    /// <summary>
    /// Replaces the connector pair with direct edges and routes only those inside a page-sized area
    /// centered on the rest of the page. The bounds leave the new edges out, so with content
    /// spanning x 0 to 400 and a 1000-wide page the area runs from -300 to 700. This implementation
    /// returns true.
    /// </summary>
    protected virtual bool RouteConnectors(Node connector1, Node connector2, DoublyLinkedList originalEdgeIds, MultipageContext context) {
      LayoutGraph graph = context.Graph;
      EdgeList edges = ReplaceConnectors(connector1, connector2, graph, true);
      NodeSet edgeSet = new NodeSet((ICollection)edges);
      RectangleBase bounds = GetBounds(graph, null, new GroupNodeFilter(edgeSet));
      Point2D center = new Point2D(bounds.CenterX, bounds.CenterY);
      RectangleD area = new RectangleD(center.XValue - maxPageSize.WidthValue * 0.5, center.YValue - maxPageSize.HeightValue * 0.5, maxPageSize.WidthValue, maxPageSize.HeightValue);
      IDataAccessor selectedEdges = new ProxyNodeFilter(edgeSet);
      this.context.SetGraph(graph);
      RouteSelectedEdges(graph, selectedEdges, area);
      return true;
    }

    /// <summary>
    /// Very small pages fit without measuring: at most two non-group nodes, or exactly three when
    /// one of them is a proxy reference. Counting stops at four, enough to rule out both cases.
    /// Otherwise the bounding box is cached and compared with MaxPageSize, so a 1200x800 box fails
    /// a 1000x1000 page on width.
    /// </summary>
    private bool FitsOnPage(LayoutGraph page) {
      int nodeCount = 0;
      int referenceCount = 0;
      for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok && nodeCount <= 3; nc.Next()) {
        INodePageInfo info = context.GetNodePageInfo(nc.Node);
        if (info.Type == NodeType.Group) {
          continue;
        }
        nodeCount++;
        if (info.Type == NodeType.ProxyReference) {
          referenceCount++;
        }
      }
      if (nodeCount <= 2 || (nodeCount == 3 && referenceCount > 0)) {
        return true;
      }
      RectangleBase bounds = LayoutTool.GetBoundingBox(page, page.CreateNodeCursor(), page.CreateEdgeCursor(), true);
      pageBounds.Put(page, bounds);
      // Written as a negated comparison, so a NaN width fails as well.
      if (!(bounds.Width <= maxPageSize.WidthValue)) {
        return false;
      }
      return bounds.Height <= maxPageSize.HeightValue;
    }

    /// <summary>
    /// Four rounds, vertical before horizontal in each pair: the first two require the cross
    /// extents to be within 80% of each other, the last two accept any ratio. Only pages below 80%
    /// of the page extent in the joining direction take part.
    /// </summary>
    private void JoinSmallPages(ElementList pageList) {
      JoinPages(false, 0.8, 0.8, pageList);
      JoinPages(true, 0.8, 0.8, pageList);
      JoinPages(false, 0.8, 0, pageList);
      JoinPages(true, 0.8, 0, pageList);
    }

    /// <summary>
    /// A vertical round, then a horizontal one; the minimum ratio of 0 puts no limit on the cross
    /// extent.
    /// </summary>
    private void JoinNeighborPages(bool connectorsOnly, ElementList pageList) {
      JoinNeighborPages(false, 0.8, 0, connectorsOnly, pageList);
      JoinNeighborPages(true, 0.8, 0, connectorsOnly, pageList);
    }

    /// <summary>
    /// Pairs a small page only with small pages it links to through GetNeighborPages. After each
    /// join the candidate list is rebuilt from pageList and the scan starts over; the loop ends
    /// when a full scan joins nothing. The last candidate is only reached as a neighbor, since i
    /// stops one short.
    /// </summary>
    private void JoinNeighborPages(bool horizontal, double maxRatio, double minRatio, bool connectorsOnly, ElementList pageList) {
      ElementList candidates = GetSmallPages(horizontal, maxRatio, pageList);
      NodeSet candidateSet = new NodeSet((ICollection)candidates);
      bool changed = true;
      while (changed && !candidates.Empty) {
        changed = false;
        for (int i = 0; !changed && i < candidates.Count - 1; i++) {
          LayoutGraph page = (LayoutGraph)candidates.Get(i);
          ElementList neighbors = GetNeighborPages(page, horizontal, candidateSet, connectorsOnly);
          for (int j = 0; !changed && j < neighbors.Count; j++) {
            LayoutGraph neighbor = (LayoutGraph)neighbors.Get(j);
            LayoutGraph joined = TryJoin(page, neighbor, horizontal, minRatio);
            if (joined != null) {
              // Both sources are disposed before the joined page is added, so their elements lose
              // their records while the copies in the joined page keep theirs.
              DisposePage(page, pageList);
              DisposePage(neighbor, pageList);
              pageList.Add(joined);
              modifiedPages.Add(joined);
              changed = true;
            }
          }
        }
        candidates = GetSmallPages(horizontal, maxRatio, pageList);
        candidateSet = new NodeSet((ICollection)candidates);
      }
    }

    /// <summary>
    /// Clears the context records of every node, edge and label of the page, takes it out of
    /// pageList when one is given, out of modifiedPages, the bounds cache and the group sets, and
    /// empties the graph. Callers must copy what they keep beforehand.
    /// </summary>
    private void DisposePage(LayoutGraph page, ElementList pageList) {
      for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        context.SetInfo(node, (INodePageInfo)null);
        INodeWithLabels[] labels = page.GetNodeLabelLayout(node);
        for (int i = 0; i < labels.Length; i++) {
          context.SetInfo(labels[i], (INodeKey)null);
        }
      }
      for (IEdgeCursor ec = page.CreateEdgeCursor(); ec.Ok; ec.Next()) {
        Edge edge = ec.Edge;
        context.SetInfo(edge, (IEdgePageInfo)null);
        ILabelLayout[] labels = page.GetEdgeLabelLayout(edge);
        for (int i = 0; i < labels.Length; i++) {
          context.SetInfo(labels[i], (IEdgeKey)null);
        }
      }
      if (pageList != null) {
        pageList.Remove(page);
      }
      modifiedPages.Remove(page);
      pageBounds.Remove(page);
      if (groupNodeSets != null) {
        groupNodeSets.Remove(page);
      }
      page.Clear();
    }

    /// <summary>
    /// Like JoinNeighborPages, but any two small pages may pair, each candidate being tried against
    /// those after it in size order.
    /// </summary>
    private void JoinPages(bool horizontal, double maxRatio, double minRatio, ElementList pageList) {
      ElementList candidates = GetSmallPages(horizontal, maxRatio, pageList);
      bool changed = true;
      while (changed && !candidates.Empty) {
        changed = false;
        for (int i = 0; !changed && i < candidates.Count - 1; i++) {
          LayoutGraph page = (LayoutGraph)candidates.Get(i);
          for (int j = i + 1; !changed && j < candidates.Count; j++) {
            LayoutGraph other = (LayoutGraph)candidates.Get(j);
            LayoutGraph joined = TryJoin(page, other, horizontal, minRatio);
            if (joined != null) {
              DisposePage(page, pageList);
              DisposePage(other, pageList);
              pageList.Add(joined);
              modifiedPages.Add(joined);
              changed = true;
            }
          }
        }
        candidates = GetSmallPages(horizontal, maxRatio, pageList);
      }
    }

    /// <summary>
    /// Side by side needs both widths plus PAGE_OFFSET to fit the page width, and the lower height
    /// divided by the higher to reach minRatio; stacking swaps the roles. On a 1000-wide page,
    /// widths 400 and 500 give 950 and pass; heights 300 and 600 give 0.5, rejected at 0.8 and
    /// accepted at 0. Two zero heights give NaN and are rejected.
    /// </summary>
    private LayoutGraph TryJoin(LayoutGraph page1, LayoutGraph page2, bool horizontal, double minRatio) {
      if (horizontal) {
        double width = GetWidth(page1) + GetWidth(page2) + PAGE_OFFSET;
        if (!(width <= maxPageSize.WidthValue)) {
          return null;
        }
        double ratio = GetHeight(page1) < GetHeight(page2)
            ? GetHeight(page1) / GetHeight(page2)
            : GetHeight(page2) / GetHeight(page1);
        if (!(ratio >= minRatio)) {
          return null;
        }
        return Join(page1, page2, horizontal);
      } else {
        double height = GetHeight(page1) + GetHeight(page2) + PAGE_OFFSET;
        if (!(height <= maxPageSize.HeightValue)) {
          return null;
        }
        double ratio = GetWidth(page1) < GetWidth(page2)
            ? GetWidth(page1) / GetWidth(page2)
            : GetWidth(page2) / GetWidth(page1);
        if (!(ratio >= minRatio)) {
          return null;
        }
        return Join(page1, page2, horizontal);
      }
    }

    /// <summary>
    /// Moves page1 so its bounding box starts at the origin and copies it, then moves page2 to
    /// start PAGE_OFFSET past page1 and copies it too; both sources are moved in place. Offsets are
    /// rounded up, so with page1 300.4 wide page2 starts at x 351. The joined box goes into
    /// pageBounds, rounded up likewise, so GetBounds does not recompute it.
    /// </summary>
    private LayoutGraph Join(LayoutGraph page1, LayoutGraph page2, bool horizontal) {
      LayoutGraph joined = new EmptyLayoutGraph();
      GraphCopier copier = new GraphCopier(new PageGraphCopier(this, true));
      Point2D location1 = GetLocation(page1);
      LayoutTool.MoveNodes(page1, page1.CreateNodeCursor(), -location1.XValue, -location1.YValue);
      copier.Copy(page1, joined);
      Point2D location2 = GetLocation(page2);
      Point2D offset;
      Rectangle bounds;
      if (horizontal) {
        offset = new Point2D(Math.Ceiling(GetWidth(page1) + PAGE_OFFSET), 0);
        bounds = new Rectangle(0, 0,
            MathUtils.ToInt(Math.Ceiling(GetWidth(page1) + GetWidth(page2) + PAGE_OFFSET)),
            MathUtils.ToInt(Math.Ceiling(Math.Max(GetHeight(page1), GetHeight(page2)))));
      } else {
        offset = new Point2D(0, Math.Ceiling(GetHeight(page1) + PAGE_OFFSET));
        bounds = new Rectangle(0, 0,
            MathUtils.ToInt(Math.Ceiling(Math.Max(GetWidth(page1), GetWidth(page2)))),
            MathUtils.ToInt(Math.Ceiling(GetHeight(page1) + GetHeight(page2) + PAGE_OFFSET)));
      }
      LayoutTool.MoveNodes(page2, page2.CreateNodeCursor(), offset.XValue - location2.XValue, offset.YValue - location2.YValue);
      copier.Copy(page2, joined);
      CopyGroupInformation(joined, page1, page2);
      pageBounds.Put(joined, bounds);
      return joined;
    }

    /// <summary>
    /// Returns the cached box when there is one; otherwise computes and caches it, which keeps
    /// repeated GetWidth and GetHeight calls cheap.
    /// </summary>
    private RectangleBase GetBounds(LayoutGraph page) {
      RectangleBase bounds = (RectangleBase)pageBounds.Get(page);
      if (bounds == null) {
        bounds = LayoutTool.GetBoundingBox(page, page.CreateNodeCursor(), page.CreateEdgeCursor(), true);
        pageBounds.Put(page, bounds);
      }
      return bounds;
    }

    private Point2D GetLocation(LayoutGraph page) {
      RectangleBase bounds = GetBounds(page);
      return new Point2D(bounds.X, bounds.Y);
    }

    private double GetWidth(LayoutGraph page) {
      return GetBounds(page).Width;
    }

    private double GetHeight(LayoutGraph page) {
      return GetBounds(page).Height;
    }

    /// <summary>
    /// Horizontal selects pages narrower than maxRatio of the page width, vertical those lower than
    /// maxRatio of the page height. With horizontal true the result is sorted by height, otherwise
    /// by width, largest first.
    /// </summary>
    private ElementList GetSmallPages(bool horizontal, double maxRatio, ElementList pageList) {
      ElementList result = new ElementList();
      for (int i = 0; i < pageList.Count; i++) {
        LayoutGraph page = (LayoutGraph)pageList.Get(i);
        if (horizontal) {
          if (GetWidth(page) / maxPageSize.WidthValue < maxRatio) {
            result.Add(page);
          }
        } else {
          if (GetHeight(page) / maxPageSize.HeightValue < maxRatio) {
            result.Add(page);
          }
        }
      }
      ListSorter.Sort(result, new PageSizeComparer(this, horizontal));
      return result;
    }

    /// <summary>
    /// Follows each node's referenceId to the page of the referenced node and collects that page
    /// once, if it is a candidate and not this page. With connectorsOnly only connector links
    /// count; otherwise proxy and reference links count as well. Nodes whose reference resolves to
    /// no node are skipped.
    /// </summary>
    private ElementList GetNeighborPages(LayoutGraph page, bool horizontal, NodeSet candidates, bool connectorsOnly) {
      NodeSet seen = new NodeSet();
      ElementList result = new ElementList();
      for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        NodeRecord info = (NodeRecord)context.GetNodePageInfo(node);
        Node opposite = context.GetNode(info.referenceId);
        if (opposite == null) {
          continue;
        }
        if (connectorsOnly && info.Type != NodeType.Connector) {
          continue;
        }
        Graph other = opposite.Graph;
        if ((object)other == (object)page || !candidates.Contains(other) || seen.Contains(other)) {
          continue;
        }
        result.Add(other);
        seen.Add(other);
      }
      ListSorter.Sort(result, new PageSizeOrderComparer(this, horizontal));
      return result;
    }

    /// <summary>
    /// For each non-group node of the input, a page is made with the node, its connectors and group
    /// nodes, and laid out. A page that fits goes to pages, or to its cluster's list when the node
    /// has a cluster id. A page that does not fit is split, and the split pages are combined while
    /// time allows.
    /// </summary>
    private void CreateInitialPages() {
      // Cluster ids in first-seen order; clusterPages maps each id to the pages of that cluster.
      DoublyLinkedList clusterIds = new DoublyLinkedList();
      DataMap clusterPages = new DataMap();
      GraphCopier copier = new GraphCopier(new PageGraphCopier(this, true));
      // Collects every page made here so that LinkConnectors can pair connectors across all of
      // them.
      ElementList allPages = new ElementList();
      for (INodeCursor nc = workingGraph.CreateNodeCursor(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        NodeRecord info = (NodeRecord)context.GetNodePageInfo(node);
        if (info.Type == NodeType.Group) {
          continue;
        }
        // The copier registers ids, so the node's id is now registered on its copy on this page.
        LayoutGraph page = CopySingleNode(node, copier);
        CreateConnectors(page);
        CreateGroupNodes(page);
        LayoutPage(page);
        if (FitsOnPage(page)) {
          if (info.clusterId == null) {
            pages.Add(page);
          } else {
            if (!clusterPages.ContainsKey(info.clusterId)) {
              clusterPages.Put(info.clusterId, new ElementList());
              clusterIds.Add(info.clusterId);
            }
            ((ElementList)clusterPages.Get(info.clusterId)).Add(page);
          }
          allPages.Add(page);
          continue;
        }
        // info.Id leads to the copy on the new page; its distance of 0 lets it win over every
        // proxy that stands for it in MergePages.
        Node original = context.GetNode(info.Id);
        NodeRecord originalInfo = (NodeRecord)context.GetNodePageInfo(original);
        originalInfo.distance = 0;
        // After SplitAtProxy the page keeps the node and a proxy reference, while the returned
        // proxy sits on a separate page with all connectors.
        Node proxy = SplitAtProxy(page, original);
        ElementList splitPages = new ElementList();
        splitPages.AddAll(SplitPage((LayoutGraph)proxy.Graph, original, context.GetId(proxy)));
        // SplitAtProxy removed this page's group nodes and moved nodes away, so groups are rebuilt
        // and the page laid out again before it is checked.
        CreateGroupNodes(page);
        LayoutPage(page);
        splitPages.AddAll(SplitPage(page, info.Id));
        // A clustered node's own page goes into its cluster's list instead of the split list; the
        // proxy pages split off it stay outside the cluster.
        if (info.clusterId != null) {
          LayoutGraph originalPage = (LayoutGraph)context.GetNode(info.Id).Graph;
          allPages.Add(originalPage);
          splitPages.Remove(originalPage);
          if (!clusterPages.ContainsKey(info.clusterId)) {
            clusterPages.Put(info.clusterId, new ElementList());
            clusterIds.Add(info.clusterId);
          }
          ((ElementList)clusterPages.Get(info.clusterId)).Add(originalPage);
        }
        // long.MaxValue as limit leaves only the overall budget, tested by the HasTimeLeft guard,
        // in charge.
        if (HasTimeLeft()) {
          CombinePages(splitPages, long.MaxValue, false, false, 2);
        }
        if (newConnectedComponentsCalled && HasTimeLeft()) {
          CombinePages(splitPages, long.MaxValue, true, false, 2);
        }
        pages.AddAll(splitPages);
        allPages.AddAll(splitPages);
      }
      // Connectors can only be paired once the pages of both ends exist, so linking waits until
      // every node has its page.
      LinkConnectors(allPages);
      // Each cluster's pages are optimised on their own before joining pages: combined in groups
      // of up to four, then pairs, then incremental pairs, then joined, with inner connectors
      // routed. All steps run against the overall remaining time, and a negative remaining time
      // stops each step at its first time check.
      for (IIterator it = clusterIds.GetIterator(); it.HasNext;) {
        ElementList clusterList = (ElementList)clusterPages.Get(it.Next());
        CombinePages(clusterList, RemainingTime(), false, false, 4);
        CombinePages(clusterList, RemainingTime(), false, false, 2);
        CombinePages(clusterList, RemainingTime(), true, false, 2);
        JoinNeighborPages(false, clusterList);
        JoinSmallPages(clusterList);
        RouteInnerConnectors(clusterList, RemainingTime());
        pages.AddAll(clusterList);
      }
    }

    /// <summary>
    /// Deals nodes in turn into two lists, nodes with incoming edges first and then the rest,
    /// starting at index 1 so the first node lands in result[1]. With in-edge nodes A, B, C and
    /// others D, E, result[1] gets A, C, E and result[0] gets B, D.
    /// </summary>
    private NodeList[] SplitAlternating(NodeList nodes) {
      NodeList[] result = new NodeList[2];
      result[0] = new NodeList();
      result[1] = new NodeList();
      NodeList withIncoming = new NodeList();
      NodeList withoutIncoming = new NodeList();
      for (INodeCursor nc = nodes.Nodes(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        if (node.InDegree <= 0) {
          withoutIncoming.Add(node);
        } else {
          withIncoming.Add(node);
        }
      }
      int index = 1;
      for (INodeCursor nc = withIncoming.Nodes(); nc.Ok; nc.Next()) {
        result[index % 2].Add(nc.Node);
        index++;
      }
      for (INodeCursor nc = withoutIncoming.Nodes(); nc.Ok; nc.Next()) {
        result[index % 2].Add(nc.Node);
        index++;
      }
      return result;
    }

    /// <summary>
    /// Moves everything but node to a new page behind a proxy: each edge of the other nodes is
    /// duplicated as an edge from the proxy, a proxy reference on this page is tied to node by a
    /// reference edge, and the others plus the proxy are copied, laid out and removed from this
    /// page. Group nodes go first so only real nodes move.
    /// </summary>
    private Node SplitAtProxy(LayoutGraph page, Node node) {
      RemoveGroupNodes(page);
      NodeList others = new NodeList();
      for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
        Node other = nc.Node;
        if (other != node) {
          others.Add(other);
        }
      }
      Node proxy = CreateProxyNode(page, node);
      Node reference = CreateProxyReferenceNode(page, proxy);
      for (INodeCursor nc = others.Nodes(); nc.Ok; nc.Next()) {
        Node other = nc.Node;
        // The edge list is a snapshot because CreateReplacementEdge adds edges at other while the
        // loop runs.
        for (IEdgeCursor ec = new EdgeList(other.CreateEdgeCursor()).Edges(); ec.Ok; ec.Next()) {
          CreateReplacementEdge(page, proxy, other, ec.Edge, node);
        }
      }
      others.Add(proxy);
      CreateReferenceEdge(page, reference, node, proxy);
      LayoutGraph proxyPage = CopyPage(page, others, true);
      CreateGroupNodes(proxyPage);
      LayoutPage(proxyPage);
      for (INodeCursor nc = others.Nodes(); nc.Ok; nc.Next()) {
        page.RemoveNode(nc.Node);
      }
      // CopyPage registered the proxy's id on its copy, so this lookup yields the proxy on the new
      // page.
      return context.GetNode(proxy);
    }

    /// <summary>
    /// Splits an overflowing proxy page: its connectors are dealt into two halves, the first stays
    /// with the existing proxy, the second goes behind a new proxy whose reference is placed next
    /// to node on node's page. Both halves are copied to new pages, laid out and split again until
    /// FitsOnPage accepts them.
    /// </summary>
    private ElementList SplitPage(LayoutGraph page, Node node, object id) {
      if (FitsOnPage(page)) {
        ElementList single = new ElementList();
        single.Add(page);
        return single;
      }
      RemoveGroupNodes(page);
      NodeList connectors = new NodeList();
      for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
        NodeRecord info = (NodeRecord)context.GetNodePageInfo(nc.Node);
        if (info.Type == NodeType.Connector) {
          connectors.Add(info.node);
        }
      }
      // nodePage is the page of the split node; every new proxy reference is placed there, so that
      // page gathers one reference per proxy page.
      LayoutGraph nodePage = (LayoutGraph)node.Graph;
      Node referenced = context.GetNode(id);
      Node proxy = CreateProxyNode(page, referenced);
      Node reference = CreateProxyReferenceNode(nodePage, proxy);
      NodeList[] parts = SplitAlternating(connectors);
      parts[0].Add(referenced);
      for (INodeCursor nc = parts[1].Nodes(); nc.Ok; nc.Next()) {
        Node other = nc.Node;
        for (IEdgeCursor ec = new EdgeList(other.CreateEdgeCursor()).Edges(); ec.Ok; ec.Next()) {
          CreateReplacementEdge(page, proxy, other, ec.Edge, referenced);
        }
      }
      parts[1].Add(proxy);
      CreateReferenceEdge(nodePage, reference, node, proxy);
      ElementList result = new ElementList();
      LayoutGraph first = CopyPage(page, parts[0], true);
      CreateGroupNodes(first);
      LayoutPage(first);
      result.AddAll(SplitPage(first, node, id));
      LayoutGraph second = CopyPage(page, parts[1], true);
      CreateGroupNodes(second);
      LayoutPage(second);
      // The second half recurses with the new proxy as the node that half keeps.
      result.AddAll(SplitPage(second, node, proxy));
      return result;
    }

    /// <summary>
    /// Splits the page that holds the node itself; connectors and proxy references may both move.
    /// The new proxy and its reference are created on this page, and the proxy's distance is one
    /// more than the referenced node's: 0 for the node gives 1, and a proxy of that proxy gets 2.
    /// </summary>
    private ElementList SplitPage(LayoutGraph page, object id) {
      if (FitsOnPage(page)) {
        ElementList single = new ElementList();
        single.Add(page);
        return single;
      }
      RemoveGroupNodes(page);
      NodeList connectors = new NodeList();
      for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        INodePageInfo info = context.GetNodePageInfo(node);
        if (info.Type == NodeType.Connector || info.Type == NodeType.ProxyReference) {
          connectors.Add(node);
        }
      }
      Node referenced = context.GetNode(id);
      Node proxy = CreateProxyNode(page, referenced);
      Node reference = CreateProxyReferenceNode(page, proxy);
      int distance = ((NodeRecord)context.GetNodePageInfo(referenced)).distance;
      ((NodeRecord)context.GetNodePageInfo(proxy)).distance = distance + 1;
      NodeList[] parts = SplitAlternating(connectors);
      // The first half keeps the referenced node and the new reference, so both land on the same
      // page after copying.
      parts[0].Add(referenced);
      parts[0].Add(reference);
      for (INodeCursor nc = parts[1].Nodes(); nc.Ok; nc.Next()) {
        Node other = nc.Node;
        for (IEdgeCursor ec = new EdgeList(other.CreateEdgeCursor()).Edges(); ec.Ok; ec.Next()) {
          CreateReplacementEdge(page, proxy, other, ec.Edge, referenced);
        }
      }
      parts[1].Add(proxy);
      CreateReferenceEdge(page, reference, referenced, proxy);
      ElementList result = new ElementList();
      LayoutGraph first = CopyPage(page, parts[0], true);
      CreateGroupNodes(first);
      LayoutPage(first);
      result.AddAll(SplitPage(first, id));
      LayoutGraph second = CopyPage(page, parts[1], true);
      CreateGroupNodes(second);
      LayoutPage(second);
      result.AddAll(SplitPage(second, proxy));
      return result;
    }

    /// <summary>
    /// Connectors for the same edge bundle, made on the pages of its two ends, have equal EdgeKeys.
    /// The first one seen is stored, and the next one sets each one's referenceId to the other's
    /// id; GetNeighborPages, RouteInnerConnectors and MergeSmallPages follow that link.
    /// </summary>
    private void LinkConnectors(ElementList pageList) {
      DataMap connectorByKey = new DataMap();
      for (int i = 0; i < pageList.Count; i++) {
        LayoutGraph page = (LayoutGraph)pageList.Get(i);
        for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
          NodeRecord info = (NodeRecord)context.GetNodePageInfo(nc.Node);
          if (info.Type != NodeType.Connector) {
            continue;
          }
          Node other = (Node)connectorByKey.Get(info.groupKey);
          if (other == null) {
            connectorByKey.Put(info.groupKey, info.node);
          } else {
            NodeRecord otherInfo = (NodeRecord)context.GetNodePageInfo(other);
            otherInfo.referenceId = info.Id;
            info.referenceId = otherInfo.Id;
          }
        }
      }
    }

    /// <summary>
    /// Checks the same required providers as BuildLayoutResult, so a true result rules out its
    /// missing-provider exceptions.
    /// </summary>
    public override bool CanLayout(LayoutGraph graph) {
      if (graph.GetDataProvider(NodeIdDpKey) == null || graph.GetDataProvider(EdgeIdDpKey) == null
          || graph.GetDataProvider(NodeLabelIdDpKey) == null || graph.GetDataProvider(EdgeLabelIdDpKey) == null) {
        return false;
      }
      return CanApplyCoreLayout(graph);
    }

    /// <summary>
    /// A graph that has grouping providers but no node flagged as group counts as ungrouped.
    /// </summary>
    private bool ContainsGroupNodes(LayoutGraph graph) {
      if (!GroupHierarchy.HasGroupingData(graph)) {
        return false;
      }
      IDataAccessor groupDp = graph.GetDataProvider(GroupingKeys.GroupDpKey);
      for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next()) {
        if (groupDp.GetBool(nc.Node)) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Reads the input hierarchy once, keyed by ids, so pages can rebuild their groups later from
    /// ids alone. Insets are stored once per parent id; without an insets provider the stored value
    /// is null.
    /// </summary>
    private void InitGroupInformation() {
      if (groupMode != NodeScope.Ignore && ContainsGroupNodes(workingGraph)) {
        parentIds = new DataMap();
        groupInsets = new DataMap();
        groupNodeSets = new DataMap();
        GroupHierarchy hierarchy = new GroupHierarchy(workingGraph);
        IDataAccessor insetsDp = workingGraph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
        for (INodeCursor nc = workingGraph.CreateNodeCursor(); nc.Ok; nc.Next()) {
          Node node = nc.Node;
          object id = context.GetId(node);
          Node parent = hierarchy.GetParent(node);
          object parentId = parent == null ? null : context.GetId(parent);
          parentIds.Put(id, parentId);
          if (parentId != null) {
            Insets insets = insetsDp == null ? null : (Insets)insetsDp.Get(parent);
            groupInsets.Put(parentId, insets);
          }
        }
        hierarchy.Dispose();
        return;
      }
      parentIds = null;
      groupInsets = null;
      groupNodeSets = null;
    }

    /// <summary>
    /// Turns negative once the budget is spent: with a 5000 ms limit and 6000 ms elapsed it returns
    /// -1000, which fails HasTimeLeft for any limit taken from it.
    /// </summary>
    private long RemainingTime() {
      if (preferredMaximalDuration == long.MaxValue) {
        return long.MaxValue;
      }
      return preferredMaximalDuration - (MathUtils.CurrentTimeMillis() - initialLayoutStart);
    }

    private bool HasTimeLeft() {
      return HasTimeLeft(initialLayoutStart, preferredMaximalDuration);
    }

    /// <summary>
    /// Strictly less, so a limit of 0 or below counts as already used up.
    /// </summary>
    private bool HasTimeLeft(long start, long timeLimit) {
      long elapsed = MathUtils.CurrentTimeMillis() - start;
      return elapsed < timeLimit;
    }

    /// <summary>
    /// Counts links leaving the page: the degree of each connector and proxy, and for a proxy
    /// reference the degree of the proxy it refers to. The sum is the page's node weight in
    /// PageLayoutBuilder.
    /// </summary>
    internal int CountConnectorDegrees(LayoutGraph page) {
      int degree = 0;
      for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        NodeRecord info = (NodeRecord)context.GetNodePageInfo(node);
        if (info.Type == NodeType.Connector || info.Type == NodeType.Proxy) {
          degree += node.Degree;
        } else if (info.Type == NodeType.ProxyReference) {
          Node referenced = context.GetNode(info.referenceId);
          degree += referenced.Degree;
        }
      }
      return degree;
    }

    /// <summary>
    /// 25 per group id found on both pages, capped at maxBonus: three shared ids give 75, five give
    /// 100 under a cap of 100. The smaller set is iterated; both pages need an entry in
    /// groupNodeSets.
    /// </summary>
    internal int GetGroupBonus(Graph page1, Graph page2, int maxBonus) {
      if (groupNodeSets == null) {
        return 0;
      }
      NodeSet groups1 = (NodeSet)groupNodeSets.Get(page1);
      NodeSet groups2 = (NodeSet)groupNodeSets.Get(page2);
      NodeSet smaller = groups1.Count < groups2.Count ? groups1 : groups2;
      NodeSet larger = groups1.Count < groups2.Count ? groups2 : groups1;
      int shared = 0;
      for (IIterator it = smaller.GetIterator(); it.HasNext;) {
        if (larger.Contains(it.Next())) {
          shared++;
        }
      }
      return Math.Min(maxBonus, shared * 25);
    }

    /// <summary>
    /// Rounds up weight times the share of both pages' outside links that join them: 3 connections
    /// with degrees 4 and 6 give ceil(100 * 2 * 3 / 10) = 60.
    /// </summary>
    internal static int ComputeBunchWeight(int connections, int degreeSum, int weight) {
      return MathUtils.ToInt(Math.Ceiling(weight * 2.0 * connections / degreeSum));
    }

    /// <summary>
    /// Queues pages of at most maxNodeCount nodes and tries to fold each into a page it has a
    /// connector to. The small page's nodes are placed incrementally into the neighbor's layout,
    /// and the merge is kept only if the result fits and none of those nodes comes within 5 of
    /// another node. A kept merge replaces both pages and is queued again while it stays small.
    /// </summary>
    private void MergeSmallPages(int maxNodeCount, long timeLimit) {
      long start = MathUtils.CurrentTimeMillis();
      DoublyLinkedList queue = new DoublyLinkedList();
      for (IIterator it = pages.GetIterator(); it.HasNext;) {
        LayoutGraph page = (LayoutGraph)it.Next();
        if (page.NodeCount <= maxNodeCount) {
          queue.Add(page);
        }
      }
      // queued tracks pages still alive; a disposed page stays in queue but is skipped when
      // popped.
      NodeSet queued = new NodeSet((ICollection)queue);
      while (!queue.Empty && HasTimeLeft(start, timeLimit)) {
        LayoutGraph page = (LayoutGraph)queue.Pop();
        if (!queued.Contains(page)) {
          continue;
        }
        DoublyLinkedList neighbors = new DoublyLinkedList();
        NodeSet pageNodes = new NodeSet();
        for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
          NodeRecord info = (NodeRecord)context.GetNodePageInfo(nc.Node);
          if (info.Type == NodeType.Connector) {
            Node opposite = context.GetNode(info.referenceId);
            neighbors.Add(opposite.Graph);
          }
          // The set holds the small page's nodes; MergePages adds their copies to it, which is how
          // the filter finds them in the merged page.
          pageNodes.Add(info.node);
        }
        for (IIterator it = neighbors.GetIterator(); it.HasNext;) {
          LayoutGraph neighbor = (LayoutGraph)it.Next();
          if (ShareGroups(neighbor, page)) {
            continue;
          }
          NodeList removed = new NodeList();
          LayoutGraph merged = MergePages(neighbor, page, pageNodes, removed);
          context.SetGraph(merged);
          LayoutIncrementalNodes(merged, new RoutingNodeFilter(pageNodes), context);
          if (!FitsOnPage(merged) || HasOverlaps(merged, pageNodes, 5)) {
            continue;
          }
          DisposePage(neighbor, pages);
          queued.Remove(neighbor);
          DisposePage(page, pages);
          queued.Remove(page);
          pages.Add(merged);
          modifiedPages.Add(merged);
          if (merged.NodeCount <= maxNodeCount) {
            queue.Add(merged);
            queued.Add(merged);
          }
          // Ids are registered on the merged elements only after the merge is accepted, so a
          // rejected merge leaves lookups on the old pages.
          RegisterElements(merged);
          // Proxy references that MergePages found on other pages are deleted last, once the merge
          // is committed.
          for (INodeCursor nc = removed.Nodes(); nc.Ok; nc.Next()) {
            Node node = nc.Node;
            node.Graph.RemoveNode(node);
          }
          // One merge per popped page; a merged page that is still small comes back through the
          // queue.
          break;
        }
      }
    }

    /// <summary>
    /// Hook for subclasses; by default the flagged nodes are placed with LayoutPartially.
    /// </summary>
    protected virtual void LayoutIncrementalNodes(LayoutGraph graph, IDataAccessor incrementalNodesDP, MultipageContext context) {
      LayoutPartially(graph, incrementalNodesDP, null);
    }

    /// <summary>
    /// Registers every node and edge id of the page on this page's element, so id lookups reach it
    /// after a merge.
    /// </summary>
    private void RegisterElements(LayoutGraph page) {
      for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
        NodeRecord info = (NodeRecord)context.GetNodePageInfo(nc.Node);
        context.RegisterElement(info.node, info.id);
      }
      for (IEdgeCursor ec = page.CreateEdgeCursor(); ec.Ok; ec.Next()) {
        EdgeRecord info = (EdgeRecord)context.GetEdgePageInfo(ec.Edge);
        context.RegisterElement(info.edge, info.Id);
      }
    }

    /// <summary>
    /// Box of the nodes not excluded and of the edges that are neither excluded nor attached to an
    /// excluded node; a null filter excludes nothing.
    /// </summary>
    private RectangleBase GetBounds(LayoutGraph graph, IDataAccessor excludedNodes, IDataAccessor excludedEdges) {
      NodeList nodes = new NodeList();
      for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        if (excludedNodes == null || !excludedNodes.GetBool(node)) {
          nodes.Add(node);
        }
      }
      EdgeList edges = new EdgeList();
      for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next()) {
        Edge edge = ec.Edge;
        if (excludedEdges != null && excludedEdges.GetBool(edge)) {
          continue;
        }
        if (excludedNodes != null && (excludedNodes.GetBool(edge.Source) || excludedNodes.GetBool(edge.Target))) {
          continue;
        }
        edges.Add(edge);
      }
      return LayoutTool.GetBoundingBox(graph, nodes.Nodes(), edges.Edges(), true);
    }

    /// <summary>
    /// Runs PartialLayouter with a temporary node sized to MaxPageSize and centered on the fixed
    /// part. The wrapped grouping providers make that node a group and the parent of every
    /// top-level node, so the partial layout is held to one page-sized group. Afterwards the
    /// original providers are put back, or removed if there were none, and the node is deleted.
    /// </summary>
    private void LayoutPartially(LayoutGraph graph, IDataAccessor partialNodes, IDataAccessor partialEdges) {
      // The bounds leave out the nodes and edges to be placed, so the center follows the part that
      // stays put.
      RectangleBase bounds = GetBounds(graph, partialNodes, partialEdges);
      Point2D center = new Point2D(bounds.CenterX, bounds.CenterY);
      Node pageNode = graph.CreateNode();
      graph.SetSize(pageNode, maxPageSize);
      graph.SetCenter(pageNode, center);
      IDataAccessor parentDp = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
      IDataAccessor groupDp = graph.GetDataProvider(GroupingKeys.GroupDpKey);
      IDataAccessor nodeIdDp = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
      graph.AddDataProvider(GroupingKeys.GroupDpKey, new GroupMap(pageNode, groupDp));
      graph.AddDataProvider(GroupingKeys.NodeIdDpKey, new NodeIdMap(pageNode, nodeIdDp));
      graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, new ParentNodeMap(pageNode, parentDp));
      PartialLayouter partialLayouter = new PartialLayouter();
      partialLayouter.MinimalNodeDistance = 10;
      partialLayouter.ConsiderNodeAlignment = true;
      partialLayouter.PartitionMode = PartitionMode.Connected;
      partialLayouter.LayoutStyle = LayoutStyle.Automatic;
      LayoutOrientation orientation;
      if (CoreLayouter is MultiStageLayouter) {
        orientation = ((MultiStageLayouter)CoreLayouter).Orientation;
      } else {
        orientation = LayoutOrientation.None;
      }
      // The orientation value is converted to a flow direction by its numeric value.
      partialLayouter.FlowDirection = (FlowDirection)(sbyte)orientation;
      if (partialNodes != null) {
        graph.AddDataProvider(PartialLayouter.PartialNodesDpKey, partialNodes);
      } else {
        // A constant false provider marks no element as partial.
        graph.AddDataProvider(PartialLayouter.PartialNodesDpKey, DataProviderFactory.CreateConstantDataProvider(false));
      }
      if (partialEdges != null) {
        graph.AddDataProvider(PartialLayouter.PartialEdgesDpKey, partialEdges);
      } else {
        graph.AddDataProvider(PartialLayouter.PartialEdgesDpKey, DataProviderFactory.CreateConstantDataProvider(false));
      }
      partialLayouter.PerformLayout(graph);
      if (groupDp != null) {
        graph.AddDataProvider(GroupingKeys.GroupDpKey, groupDp);
      } else {
        graph.RemoveDataProvider(GroupingKeys.GroupDpKey);
      }
      if (nodeIdDp != null) {
        graph.AddDataProvider(GroupingKeys.NodeIdDpKey, nodeIdDp);
      } else {
        graph.RemoveDataProvider(GroupingKeys.NodeIdDpKey);
      }
      if (parentDp != null) {
        graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, parentDp);
      } else {
        graph.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
      }
      graph.RemoveDataProvider(PartialLayouter.PartialNodesDpKey);
      graph.RemoveDataProvider(PartialLayouter.PartialEdgesDpKey);
      graph.RemoveNode(pageNode);
    }

    /// <summary>
    /// Unselected edges count as fixed. When LayoutTool reports alternating or opposite edges among
    /// them, an EdgeRouter routes only the selected edges, polyline unless alternating, with four
    /// 30-thick blocker nodes framing boundingRectangle; blockers and the temporary provider are
    /// removed again. Otherwise the selected edges only get their paths reset.
    /// </summary>
    protected virtual void RouteSelectedEdges(LayoutGraph graph, IDataAccessor selectedEdgesDP, RectangleD boundingRectangle) {
      IDataAccessor fixedEdges = DataProviderFactory.CreateNegatedDataProvider(selectedEdgesDP);
      bool alternating = LayoutTool.HasAlternatingEdges(graph, fixedEdges);
      if (alternating || LayoutTool.HasOppositeEdges(graph, fixedEdges)) {
        EdgeRouter router = new EdgeRouter();
        router.ConsiderNodeLabels = true;
        router.Scope = RoutingScope.RouteSelectedEdges;
        object selectedKey = "selectedEdges";
        router.SelectedEdgesDpKey = selectedKey;
        router.PolylineRouting = !alternating;
        Node top = graph.CreateNode();
        graph.SetSize(top, boundingRectangle.WidthValue, 30);
        graph.SetLocation(top, boundingRectangle.X, boundingRectangle.Y - 30);
        Node bottom = graph.CreateNode();
        graph.SetSize(bottom, boundingRectangle.WidthValue, 30);
        graph.SetLocation(bottom, boundingRectangle.X, boundingRectangle.Y + boundingRectangle.Height);
        Node left = graph.CreateNode();
        graph.SetSize(left, 30, boundingRectangle.HeightValue);
        graph.SetLocation(left, boundingRectangle.X - 30, boundingRectangle.Y);
        Node right = graph.CreateNode();
        graph.SetSize(right, 30, boundingRectangle.HeightValue);
        graph.SetLocation(right, boundingRectangle.X + boundingRectangle.Width, boundingRectangle.Y);
        graph.AddDataProvider(selectedKey, selectedEdgesDP);
        router.ApplyLayout(graph);
        graph.RemoveDataProvider(selectedKey);
        graph.RemoveNode(top);
        graph.RemoveNode(bottom);
        graph.RemoveNode(left);
        graph.RemoveNode(right);
        return;
      }
      for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next()) {
        Edge edge = ec.Edge;
        if (selectedEdgesDP.GetBool(edge)) {
          LayoutTool.ResetPath(graph, edge);
        }
      }
    }

    /// <summary>
    /// A node counts as overlapping when any other node touches its rectangle grown by distance on
    /// all sides. With distance 5, a 20x20 node at (0,0) is checked against (-5,-5, 30x30). The
    /// check runs over every pair of nodes, fixed and other, except a node and the group nodes
    /// that enclose it.
    /// </summary>
    private bool HasOverlaps(LayoutGraph graph, NodeSet nodes, double distance) {
      IDataAccessor parents = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
      for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        if (!nodes.Contains(node)) {
          continue;
        }
        RectangleD rect = graph.GetRectangle(node);
        RectangleD enlarged = new RectangleD(rect.originX - distance, rect.originY - distance,
            rect.WidthValue + 2 * distance, rect.HeightValue + 2 * distance);
        for (INodeCursor other = graph.CreateNodeCursor(); other.Ok; other.Next()) {
          Node otherNode = other.Node;
          if (otherNode == node || Encloses(parents, otherNode, node)) {
            continue;
          }
          if (RectangleD.Intersects(graph.GetRectangle(otherNode), enlarged)) {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Walks up the parent chain of node and is true when group is one of its ancestors; without a
    /// parent provider no node encloses another.
    /// </summary>
    private static bool Encloses(IDataAccessor parents, Node group, Node node) {
      for (object parent = parents == null ? null : parents.Get(node); parent != null; parent = parents.Get(parent)) {
        if (parent == group) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// A common group id keeps two pages apart in MergeSmallPages and in incremental CombinePages.
    /// With grouping on, both pages need an entry in groupNodeSets.
    /// </summary>
    private bool ShareGroups(LayoutGraph page1, LayoutGraph page2) {
      if (groupNodeSets == null) {
        return false;
      }
      NodeSet groups1 = (NodeSet)groupNodeSets.Get(page1);
      NodeSet groups2 = (NodeSet)groupNodeSets.Get(page2);
      for (IIterator it = groups1.GetIterator(); it.HasNext;) {
        if (groups2.Contains(it.Next())) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// The label layouter is given the current core layouter before each run.
    /// </summary>
    private void LayoutPage(LayoutGraph page) {
      if (useLabelLayouter) {
        LabelLayouter.CoreLayouter = CoreLayouter;
        LabelLayouter.PerformLayout(page);
        return;
      }
      CoreLayouter.PerformLayout(page);
    }

    /// <summary>
    /// PageLayoutBuilder proposes clusters of pages; each is merged and laid out, fully or, when
    /// incremental, by placing the smaller page's nodes into the other's layout. A result that
    /// overflows, or overlaps when incremental, goes back through ReleaseCluster. pageList is
    /// emptied first and refilled from remaining, so merged pages come last.
    /// </summary>
    private void CombinePages(ElementList pageList, long timeLimit, bool incremental, bool removeLargePages, int maxCount) {
      long start = MathUtils.CurrentTimeMillis();
      DoublyLinkedList remaining = new DoublyLinkedList((ICollection)pageList);
      DataMap cellMap = new DataMap();
      // The list links its cells tail-ward through Previous(), so the walk from FirstCell puts a
      // cell for every page in cellMap, as RemoveCell below needs.
      for (LinkedNode cell = remaining.FirstCell; cell != null; cell = cell.Previous()) {
        LayoutGraph page = (LayoutGraph)cell.Info;
        cellMap.Put(page, cell);
      }
      pageList.Clear();
      // Incremental merging handles exactly two pages, so maxCount is forced to 2.
      PageLayoutBuilder builder = new PageLayoutBuilder(this, remaining, removeLargePages, incremental ? 2 : maxCount);
      PageCluster cluster;
      while (HasTimeLeft(start, timeLimit) && (cluster = builder.GetPageCluster()) != null) {
        ElementList clusterPages = cluster.GetNodeValues();
        NodeList removed = new NodeList();
        LayoutGraph merged;
        NodeSet fixedNodes = null;
        if (incremental) {
          LayoutGraph page1 = (LayoutGraph)clusterPages.Get(0);
          LayoutGraph page2 = (LayoutGraph)clusterPages.Get(1);
          if (ShareGroups(page1, page2)) {
            continue;
          }
          // Smaller by node count; its nodes, and through the copier their copies, are the ones
          // placed anew and later checked for overlaps.
          LayoutGraph smaller = page1.N < page2.N ? page1 : page2;
          fixedNodes = new NodeSet((ICollection)new NodeList(smaller.CreateNodeCursor()));
          merged = MergePages(clusterPages, fixedNodes, removed);
          LayoutPartially(merged, new ConnectorNodeFilter(fixedNodes), null);
        } else {
          merged = MergePages(clusterPages, null, removed);
          LayoutPage(merged);
        }
        if (!FitsOnPage(merged) || (incremental && HasOverlaps(merged, fixedNodes, 5))) {
          builder.ReleaseCluster(cluster);
          continue;
        }
        builder.MergeCluster(cluster, merged);
        RegisterElements(merged);
        for (INodeCursor nc = removed.Nodes(); nc.Ok; nc.Next()) {
          Node node = nc.Node;
          node.Graph.RemoveNode(node);
        }
        for (IIterator it = clusterPages.GetIterator(); it.HasNext;) {
          LayoutGraph old = (LayoutGraph)it.Next();
          LinkedNode oldCell = (LinkedNode)cellMap.Get(old);
          remaining.RemoveCell(oldCell);
          // DisposePage gets no list here because remaining is maintained through its cells.
          DisposePage(old, null);
        }
        LinkedNode newCell = remaining.AddLast(merged);
        cellMap.Put(merged, newCell);
      }
      for (IIterator it = remaining.GetIterator(); it.HasNext;) {
        LayoutGraph page = (LayoutGraph)it.Next();
        pageList.Add(page);
      }
    }

    /// <summary>
    /// Large means more than 70% of the page area, or more than 90% of the page width or height:
    /// 800x800 on 1000x1000 covers 64% and is not large, while 950x300 is large by width.
    /// </summary>
    internal bool IsLargePage(LayoutGraph page) {
      double width = GetWidth(page);
      double height = GetHeight(page);
      double area = height * width;
      double pageArea = maxPageSize.WidthValue * maxPageSize.HeightValue;
      if (area / pageArea > 0.7) {
        return true;
      }
      if (width / maxPageSize.WidthValue > 0.9) {
        return true;
      }
      return height / maxPageSize.HeightValue > 0.9;
    }

    /// <summary>
    /// registerIds decides whether element ids are registered on the copies; splitting registers
    /// them, AssignPageIndices waits until a copy is accepted.
    /// </summary>
    private LayoutGraph CopyPage(LayoutGraph graph, NodeList nodes, bool registerIds) {
      GraphCopier copier = new GraphCopier(new PageGraphCopier(this, registerIds));
      LayoutGraph copy = (LayoutGraph)copier.Copy(graph, nodes.Nodes());
      return copy;
    }

    private LayoutGraph CopyGraph(LayoutGraph graph) {
      GraphCopier copier = new GraphCopier(new PageGraphCopier(this, false));
      LayoutGraph copy = (LayoutGraph)copier.Copy(graph);
      return copy;
    }

    private LayoutGraph CopySingleNode(Node node, GraphCopier copier) {
      return (LayoutGraph)copier.Copy(node.Graph, new NodeList(node).Nodes());
    }

    /// <summary>
    /// Group nodes stay out of merges because CreateGroupNodes rebuilds them on the merged page;
    /// without grouping every node is returned.
    /// </summary>
    private INodeCursor GetNonGroupNodes(LayoutGraph graph) {
      if (parentIds == null) {
        return graph.CreateNodeCursor();
      }
      NodeList nodes = new NodeList();
      GroupHierarchy hierarchy = new GroupHierarchy(graph);
      for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        if (!hierarchy.IsGroupNode(node)) {
          nodes.Add(node);
        }
      }
      hierarchy.Dispose();
      return nodes.Nodes();
    }

    private LayoutGraph MergePages(LayoutGraph page1, LayoutGraph page2, NodeSet fixedNodes, NodeList removed) {
      ElementList pageList = new ElementList();
      pageList.Add(page1);
      pageList.Add(page2);
      return MergePages(pageList, fixedNodes, removed);
    }

    /// <summary>
    /// Each connector is taken to hang off one node, its first neighbor. For each edge at
    /// connector2 a direct edge joins the two neighbors: an edge ending at connector2 yields
    /// neighbor2 to neighbor1, any other neighbor1 to neighbor2. The new edge gets a Normal record
    /// under the represented input edge id and the labels of the old edge; both connectors are then
    /// removed.
    /// </summary>
    private EdgeList ReplaceConnectors(Node connector1, Node connector2, LayoutGraph graph, bool registerIds) {
      Node neighbor1 = connector1.GetNeighbors().Node;
      Node neighbor2 = connector2.GetNeighbors().Node;
      EdgeList result = new EdgeList();
      for (IEdgeCursor ec = connector2.CreateEdgeCursor(); ec.Ok; ec.Next()) {
        Edge edge = ec.Edge;
        Edge newEdge;
        if (edge.Target == connector2) {
          newEdge = graph.CreateEdge(neighbor2, neighbor1);
        } else {
          newEdge = graph.CreateEdge(neighbor1, neighbor2);
        }
        object id = ((EdgeRecord)context.GetEdgePageInfo(edge)).representedId;
        context.SetInfo(newEdge, new EdgeRecord(newEdge, id, EdgeType.Normal, context));
        if (registerIds) {
          context.RegisterElement(newEdge, id);
        }
        result.Add(newEdge);
        context.SetGraph(graph);
        CopyEdgeLabels(edge, newEdge, context);
      }
      graph.RemoveNode(connector1);
      graph.RemoveNode(connector2);
      return result;
    }

    /// <summary>
    /// Copies the non-group nodes of all pages into one graph and turns connector pairs that now
    /// share it into direct edges. Nodes standing for one input node are folded into the one with
    /// the lowest distance, which takes over their edges. Each dropped proxy's reference is removed
    /// from the merged graph, or listed in removed when it lives elsewhere. An empty list yields
    /// null.
    /// </summary>
    private LayoutGraph MergePages(ElementList pageList, NodeSet fixedNodes, NodeList removed) {
      if (pageList.Empty) {
        return null;
      }
      GraphCopier copier = new GraphCopier(new PageGraphCopier(this, false, fixedNodes));
      LayoutGraph first = (LayoutGraph)pageList.Get(0);
      LayoutGraph merged = (LayoutGraph)copier.Copy(first, GetNonGroupNodes(first));
      for (int i = 1; i < pageList.Count; i++) {
        LayoutGraph page = (LayoutGraph)pageList.Get(i);
        copier.Copy(page, GetNonGroupNodes(page), merged);
      }
      DataMap connectorByKey = new DataMap();
      Node[] nodes = merged.GetNodeArray();
      DoublyLinkedList proxyIds = new DoublyLinkedList();
      DataMap proxiesById = new DataMap();
      DataMap nodeById = new DataMap();
      for (int i = 0; i < nodes.Length; i++) {
        Node node = nodes[i];
        NodeRecord info = (NodeRecord)context.GetNodePageInfo(node);
        nodeById.Put(info.Id, node);
        if (info.Type == NodeType.Proxy || info.Type == NodeType.Normal) {
          if (proxiesById.ContainsKey(info.originalId)) {
            ((NodeList)proxiesById.Get(info.originalId)).Add(node);
          } else {
            proxiesById.Put(info.originalId, new NodeList(node));
            proxyIds.Add(info.originalId);
          }
        } else if (info.Type == NodeType.Connector) {
          object key = info.groupKey;
          Node other = (Node)connectorByKey.Get(key);
          if (other == null) {
            connectorByKey.Put(key, node);
          } else {
            // Pairs found here are joined without registering ids, since the merge may still be
            // rejected.
            ReplaceConnectors(other, node, merged, false);
          }
        }
      }
      for (IIterator it = proxyIds.GetIterator(); it.HasNext;) {
        NodeList group = (NodeList)proxiesById.Get(it.Next());
        if (group.Count < 2) {
          continue;
        }
        NodeRecord best = (NodeRecord)context.GetNodePageInfo(group.FirstNode());
        for (INodeCursor nc = group.Nodes(); nc.Ok; nc.Next()) {
          NodeRecord candidate = (NodeRecord)context.GetNodePageInfo(nc.Node);
          // Strictly lower wins, so among equal distances the first node of the group stays. A
          // node split in CreateInitialPages has distance 0 and beats its proxies, which SplitPage
          // gives one more than the node they stand for.
          if (candidate.distance < best.distance) {
            best = candidate;
          }
        }
        Node kept = best.node;
        for (INodeCursor nc = group.Nodes(); nc.Ok; nc.Next()) {
          Node node = nc.Node;
          if (node == kept) {
            continue;
          }
          for (IEdgeCursor ec = new EdgeList(node.CreateInEdgeCursor()).Edges(); ec.Ok; ec.Next()) {
            Edge edge = ec.Edge;
            // In-edges coming from kept itself stay on node and vanish with it, so no self-loop is
            // made; the out-edge loop below treats edges into kept the same way.
            if (edge.Source != kept) {
              merged.ChangeEdge(edge, edge.Source, kept);
            }
          }
          for (IEdgeCursor ec = new EdgeList(node.CreateOutEdgeCursor()).Edges(); ec.Ok; ec.Next()) {
            Edge edge = ec.Edge;
            if (edge.Target != kept) {
              merged.ChangeEdge(edge, kept, edge.Target);
            }
          }
          merged.RemoveNode(node);
          NodeRecord removedInfo = (NodeRecord)context.GetNodePageInfo(node);
          // A dropped proxy's referenceId names its proxy reference node.
          Node reference = (Node)nodeById.Get(removedInfo.referenceId);
          if (reference == null) {
            Node outside = context.GetNode(removedInfo.referenceId);
            removed.Add(outside);
          } else {
            merged.RemoveNode(reference);
          }
        }
      }
      CreateGroupNodes(merged);
      return merged;
    }

    /// <summary>
    /// Installs fresh grouping providers and one group node per parent id met. Each node finds its
    /// parent by originalId; the group node is created once per id, flagged with its insets and
    /// queued so its own parent follows. A node in group G inside H gets page groups for G and H,
    /// with H as G's parent. The page's id set records each group added.
    /// </summary>
    private void CreateGroupNodes(LayoutGraph page) {
      if (parentIds == null) {
        return;
      }
      INodeMap groupMap = MapFactory.CreateNodeMap();
      page.AddDataProvider(GroupingKeys.GroupDpKey, groupMap);
      INodeMap parentMap = MapFactory.CreateNodeMap();
      page.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, parentMap);
      INodeMap insetsMap = MapFactory.CreateNodeMap();
      page.AddDataProvider(GroupingKeys.GroupNodeInsetsDpKey, insetsMap);
      // On a page, each node serves as its own node id.
      page.AddDataProvider(GroupingKeys.NodeIdDpKey, new IdentityDataMap());
      DataMap groupNodeById = new DataMap();
      NodeSet groupIds = new NodeSet();
      groupNodeSets.Put(page, groupIds);
      NodeList queue = new NodeList(page.CreateNodeCursor());
      while (!queue.Empty) {
        Node node = queue.Pop();
        NodeRecord info = (NodeRecord)context.GetNodePageInfo(node);
        // Outside AllNodes mode only Normal and Group nodes are put into groups; connectors,
        // proxies and references stay at top level.
        if (groupMode != NodeScope.AllNodes && info.Type != NodeType.Normal && info.Type != NodeType.Group) {
          continue;
        }
        object parentId = parentIds.Get(info.originalId);
        if (parentId == null) {
          continue;
        }
        Node groupNode = (Node)groupNodeById.Get(parentId);
        if (groupNode == null) {
          groupNode = CreateGroupNode(page, context.GetOriginalNode(parentId));
          groupIds.Add(parentId);
          groupNodeById.Put(parentId, groupNode);
          insetsMap.Set(groupNode, groupInsets.Get(parentId));
          groupMap.SetBool(groupNode, true);
        }
        parentMap.Set(node, groupNode);
        queue.Add(groupNode);
      }
    }

    private void CopyGroupInformation(LayoutGraph target, LayoutGraph source1, LayoutGraph source2) {
      CopyGroupInformation(source1, target);
      CopyGroupInformation(source2, target);
    }

    /// <summary>
    /// Reproduces the group flags, insets and parent links of source on their copies in target,
    /// matching elements through record ids. Target providers are reused when present and created
    /// otherwise; target's group id set becomes source's set or is extended by it.
    /// </summary>
    private void CopyGroupInformation(LayoutGraph source, LayoutGraph target) {
      if (parentIds == null || !GroupHierarchy.HasGroupingData(source)) {
        return;
      }
      bool hasGroups = GroupHierarchy.HasGroupingData(target);
      INodeMap groupMap;
      INodeMap parentMap;
      INodeMap insetsMap;
      if (hasGroups) {
        groupMap = (INodeMap)target.GetDataProvider(GroupingKeys.GroupDpKey);
        parentMap = (INodeMap)target.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
        insetsMap = (INodeMap)target.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
      } else {
        groupMap = MapFactory.CreateNodeMap();
        target.AddDataProvider(GroupingKeys.GroupDpKey, groupMap);
        parentMap = MapFactory.CreateNodeMap();
        target.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, parentMap);
        insetsMap = MapFactory.CreateNodeMap();
        target.AddDataProvider(GroupingKeys.GroupNodeInsetsDpKey, insetsMap);
        target.AddDataProvider(GroupingKeys.NodeIdDpKey, new PassThroughDataMap());
      }
      NodeSet groupIds = (NodeSet)groupNodeSets.Get(source);
      if (!groupNodeSets.ContainsKey(target)) {
        groupNodeSets.Put(target, groupIds);
      } else {
        ((NodeSet)groupNodeSets.Get(target)).AddAll(groupIds);
      }
      DataMap nodeById = new DataMap();
      for (INodeCursor nc = target.CreateNodeCursor(); nc.Ok; nc.Next()) {
        NodeRecord info = (NodeRecord)context.GetNodePageInfo(nc.Node);
        nodeById.Put(info.Id, info.node);
      }
      IDataAccessor sourceGroupDp = source.GetDataProvider(GroupingKeys.GroupDpKey);
      IDataAccessor sourceParentDp = source.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
      IDataAccessor sourceInsetsDp = source.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
      for (INodeCursor nc = source.CreateNodeCursor(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        INodePageInfo info = context.GetNodePageInfo(node);
        // Relies on every source node having a copy in target with the same record id.
        Node copy = (Node)nodeById.Get(info.Id);
        bool isGroup = sourceGroupDp.GetBool(node);
        groupMap.SetBool(copy, isGroup);
        if (isGroup && sourceInsetsDp != null) {
          insetsMap.Set(copy, sourceInsetsDp.Get(node));
        }
        Node parent = (Node)sourceParentDp.Get(node);
        if (parent != null) {
          INodePageInfo parentInfo = context.GetNodePageInfo(parent);
          Node parentCopy = (Node)nodeById.Get(parentInfo.Id);
          parentMap.Set(copy, parentCopy);
        }
      }
    }

    /// <summary>
    /// Strips group nodes and the four grouping providers before a page is split, so only real
    /// nodes move; CreateGroupNodes puts groups back on each resulting page.
    /// </summary>
    private void RemoveGroupNodes(LayoutGraph page) {
      if (parentIds == null) {
        return;
      }
      GroupHierarchy hierarchy = new GroupHierarchy(page);
      for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        if (hierarchy.IsGroupNode(node)) {
          page.RemoveNode(node);
        }
      }
      hierarchy.Dispose();
      page.RemoveDataProvider(GroupingKeys.GroupDpKey);
      page.RemoveDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
      page.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
      page.RemoveDataProvider(GroupingKeys.NodeIdDpKey);
    }

    /// <summary>
    /// For each page node with an input counterpart, its input edges whose other end is not on this
    /// page are bundled by EdgeKey in first-seen order; each bundle gets one connector and one
    /// connector edge per input edge. With mask 0, edges u to v and v to u form one bundle; with
    /// the direction bit set they form two.
    /// </summary>
    private void CreateConnectors(LayoutGraph page) {
      NodeSet pageIds = new NodeSet();
      for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
        object id = context.GetId(nc.Node);
        if (id != null) {
          pageIds.Add(id);
        }
      }
      for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
        NodeRecord info = (NodeRecord)context.GetNodePageInfo(nc.Node);
        Node original = context.GetOriginalNode(info.Id);
        if (original == null) {
          continue;
        }
        DoublyLinkedList keys = new DoublyLinkedList();
        DataMap edgesByKey = new DataMap();
        for (IEdgeCursor ec = original.CreateEdgeCursor(); ec.Ok; ec.Next()) {
          Edge edge = ec.Edge;
          object oppositeId = context.GetId(edge.GetOpposite(original));
          if (pageIds.Contains(oppositeId)) {
            continue;
          }
          EdgeKey key = new EdgeKey(this, edge);
          if (!edgesByKey.ContainsKey(key)) {
            keys.Add(key);
            edgesByKey.Put(key, new EdgeList());
          }
          ((EdgeList)edgesByKey.Get(key)).Add(edge);
        }
        for (IIterator it = keys.GetIterator(); it.HasNext;) {
          EdgeList edges = (EdgeList)edgesByKey.Get(it.Next());
          Edge firstEdge = edges.FirstEdge();
          Node opposite = firstEdge.Target == original ? firstEdge.Source : firstEdge.Target;
          Node connector = CreateConnectorNode(page, edges, opposite);
          for (IEdgeCursor ec = edges.Edges(); ec.Ok; ec.Next()) {
            Edge edge = ec.Edge;
            CreateConnectorEdge(page, connector, info.node, edge, edge.Target == original);
          }
        }
      }
    }

    /// <summary>
    /// Same contributions as CountConnectorDegrees, split by the page on the other side of each
    /// link; a proxy reference adds its proxy's degree under the proxy's page. PageLayoutBuilder
    /// reads each entry as the connection count to that page.
    /// </summary>
    internal DataMap CountConnectionDegrees(Graph page) {
      DataMap result = new DataMap();
      for (INodeCursor nc = page.CreateNodeCursor(); nc.Ok; nc.Next()) {
        Node node = nc.Node;
        NodeRecord info = (NodeRecord)context.GetNodePageInfo(node);
        Node opposite = context.GetNode(info.referenceId);
        if (opposite == null) {
          continue;
        }
        Graph otherPage = opposite.Graph;
        int degree = result.ContainsKey(otherPage) ? MathUtils.ToInt((IConvertible)result.Get(otherPage)) : 0;
        if (info.Type == NodeType.Connector || info.Type == NodeType.Proxy) {
          degree += node.Degree;
        } else if (info.Type == NodeType.ProxyReference) {
          degree += opposite.Degree;
        }
        result.Put(otherPage, degree);
      }
      return result;
    }

    /// <summary>
    /// For every wrapped provider of the original's graph, copies a local value set on original
    /// onto copy through the same key on copy's graph. That provider must already be a
    /// GraphDataMap, which BeforeCopy sets up for every key not ignored; values held only by the
    /// wrapped provider stay reachable through the id lookup.
    /// </summary>
    internal static void CopyData(object original, object copy) {
      object[] keys = GetGraph(original).DataProviderKeys;
      for (int i = 0; i < keys.Length; i++) {
        if (DP_KEYS_TO_IGNORE.Contains(keys[i])) {
          continue;
        }
        IDataAccessor dataProvider = GetGraph(original).GetDataProvider(keys[i]);
        if (!(dataProvider is GraphDataMap)) {
          continue;
        }
        object value = ((GraphDataMap)dataProvider).GetNodeValue(original);
        if (value == null) {
          continue;
        }
        ((GraphDataMap)GetGraph(copy).GetDataProvider(keys[i])).Set(copy, value);
      }
    }

    private static Graph GetGraph(object element) {
      if (element is Node) {
        return ((Node)element).Graph;
      }
      if (element is Edge) {
        return ((Edge)element).Graph;
      }
      return null;
    }

    /// <summary>
    /// Provider on a page that first answers from values written on the page and otherwise maps the
    /// page element back: its id, the context's representative id when there is one, then the input
    /// edge or, failing that, the input node with that id.
    /// </summary>
    internal class GraphDataMap : IDataAccessor, IDataWriter {
      private DoubleDataProvider localValues;
      private readonly IDataAccessor original;
      private readonly MultiPageLayouter layouter;
      private readonly MultipageContext context;

      internal GraphDataMap(MultiPageLayouter layouter, IDataAccessor original) {
        this.layouter = layouter;
        this.context = layouter.context;
        // Wrapping a GraphDataMap wraps its inner provider instead, so repeated copying stays one
        // level deep; local values of the wrapped map are carried per element by CopyData.
        if (original is GraphDataMap) {
          this.original = ((GraphDataMap)original).original;
          return;
        }
        this.original = original;
        localValues = null;
      }

      internal virtual object GetNodeValue(object dataHolder) {
        if (localValues == null) {
          return null;
        }
        return localValues.Get(dataHolder);
      }

      public virtual void SetBool(object dataHolder, bool value) {
        if (localValues == null) {
          localValues = MapFactory.CreateDataMap();
        }
        localValues.SetBool(dataHolder, value);
      }

      public virtual void SetInt(object dataHolder, int value) {
        if (localValues == null) {
          localValues = MapFactory.CreateDataMap();
        }
        localValues.SetInt(dataHolder, value);
      }

      public virtual void SetDouble(object dataHolder, double value) {
        if (localValues == null) {
          localValues = MapFactory.CreateDataMap();
        }
        localValues.SetDouble(dataHolder, value);
      }

      public virtual void Set(object dataHolder, object value) {
        if (localValues == null) {
          localValues = MapFactory.CreateDataMap();
        }
        localValues.Set(dataHolder, value);
      }

      public virtual object Get(object dataHolder) {
        if (HasLocalValue(dataHolder)) {
          return localValues.Get(dataHolder);
        }
        return original.Get(ResolveKey(dataHolder));
      }

      private bool HasLocalValue(object dataHolder) {
        // A stored null counts as no local value and falls through to the original provider.
        return localValues != null && localValues.Get(dataHolder) != null;
      }

      protected virtual object MapToOriginalKey(object id) {
        object key = context.GetOriginalEdge(id);
        if (key == null) {
          key = context.GetOriginalNode(id);
        }
        return key;
      }

      protected virtual object GetElementId(object element) {
        if (element is Node) {
          return context.GetId((Node)element);
        }
        if (element is Edge) {
          return context.GetEdgePageInfo((Edge)element).Id;
        }
        return null;
      }

      public virtual int GetInt(object dataHolder) {
        if (HasLocalValue(dataHolder)) {
          return localValues.GetInt(dataHolder);
        }
        return original.GetInt(ResolveKey(dataHolder));
      }

      public virtual double GetDouble(object dataHolder) {
        if (HasLocalValue(dataHolder)) {
          return localValues.GetDouble(dataHolder);
        }
        return original.GetDouble(ResolveKey(dataHolder));
      }

      public virtual bool GetBool(object dataHolder) {
        if (HasLocalValue(dataHolder)) {
          return localValues.GetBool(dataHolder);
        }
        return original.GetBool(ResolveKey(dataHolder));
      }

      private object ResolveKey(object element) {
        object id = GetElementId(element);
        if (context.GetRepresentativeId(id) != null) {
          id = context.GetRepresentativeId(id);
        }
        return MapToOriginalKey(id);
      }
    }

    /// <summary>
    /// Equality key for bundling edges into one connector; the layouter's mask decides at each call
    /// whether direction, edge type and edge identity count besides the end nodes.
    /// </summary>
    private class EdgeKey {
      private const int DistinguishEdges = 1;
      private const int DistinguishDirections = 2;
      private const int DistinguishTypes = 4;

      private object type;
      private Edge edge;
      private readonly MultiPageLayouter layouter;

      public EdgeKey(MultiPageLayouter layouter, Edge edge) {
        this.layouter = layouter;
        this.edge = edge;
        IDataAccessor typeDp = edge.Graph.GetDataProvider(MultiPageLayouter.EdgeTypeDpKey);
        this.type = typeDp == null ? null : typeDp.Get(edge);
      }

      public override bool Equals(object o) {
        if (this == o) {
          return true;
        }
        if (o == null || GetType() != o.GetType()) {
          return false;
        }
        EdgeKey other = (EdgeKey)o;
        Node source = other.edge.Source;
        Node target = other.edge.Target;
        int mask = layouter.edgeBundleModeMask;
        bool sameEnds;
        // Without the direction bit, u to v and v to u count as the same ends.
        if ((mask & DistinguishDirections) != 0) {
          sameEnds = source == edge.Source && target == edge.Target;
        } else {
          sameEnds = (source == edge.Source && target == edge.Target)
              || (source == edge.Target && target == edge.Source);
        }
        if (!sameEnds) {
          return false;
        }
        if ((mask & DistinguishTypes) != 0) {
          // Types come from the edge-type provider at construction; two null types are equal.
          bool differentType = type != null ? !type.Equals(other.type) : other.type != null;
          if (differentType) {
            return false;
          }
        }
        // With bit 1 set every edge is its own key, so no two edges share a connector.
        if ((mask & DistinguishEdges) != 0) {
          bool differentEdge = edge != null ? !edge.Equals(other.edge) : other.edge != null;
          if (differentEdge) {
            return false;
          }
        }
        return true;
      }

      /// <summary>
      /// Mirrors Equals: without the direction bit the ends are hashed in node index order so both
      /// directions hash alike; type and edge count only when their bits are set.
      /// </summary>
      public override int GetHashCode() {
        int mask = layouter.edgeBundleModeMask;
        int hash;
        if ((mask & DistinguishDirections) != 0) {
          hash = edge.Source.GetHashCode();
          hash = 31 * hash + edge.Target.GetHashCode();
        } else {
          bool sourceFirst = edge.Source.Index < edge.Target.Index;
          hash = sourceFirst ? edge.Source.GetHashCode() : edge.Target.GetHashCode();
          hash = 31 * hash + (sourceFirst ? edge.Target.GetHashCode() : edge.Source.GetHashCode());
        }
        hash = 31 * hash + (type != null && (mask & DistinguishTypes) != 0 ? type.GetHashCode() : 0);
        hash = 31 * hash + (edge != null && (mask & DistinguishEdges) != 0 ? edge.GetHashCode() : 0);
        return hash;
      }
    }

    /// <summary>
    /// Set membership filter; RouteConnectors uses it to leave the new edges out of the bounds.
    /// </summary>
    private sealed class GroupNodeFilter : DataAccessor {
      private readonly NodeSet elements;

      public GroupNodeFilter(NodeSet elements) {
        this.elements = elements;
      }

      public override bool GetBool(object dataHolder) {
        return elements.Contains(dataHolder);
      }
    }

    /// <summary>
    /// Set membership filter that selects the edges RouteSelectedEdges routes.
    /// </summary>
    private sealed class ProxyNodeFilter : DataAccessor {
      private readonly NodeSet elements;

      public ProxyNodeFilter(NodeSet elements) {
        this.elements = elements;
      }

      public override bool GetBool(object dataHolder) {
        return elements.Contains(dataHolder);
      }
    }

    /// <summary>
    /// Sorts pages by decreasing height or width.
    /// </summary>
    private sealed class PageSizeComparer : System.Collections.IComparer {
      private readonly bool byHeight;
      private readonly MultiPageLayouter outerInstance;

      public PageSizeComparer(MultiPageLayouter outer, bool byHeight) {
        this.outerInstance = outer;
        this.byHeight = byHeight;
      }

      public int Compare(Object o1, Object o2) {
        LayoutGraph g1 = (LayoutGraph)o1;
        LayoutGraph g2 = (LayoutGraph)o2;
        if (byHeight) {
          // Passing g2 before g1 is what puts larger values first.
          return SortHelper.Compare(outerInstance.GetHeight(g2), outerInstance.GetHeight(g1));
        }
        return SortHelper.Compare(outerInstance.GetWidth(g2), outerInstance.GetWidth(g1));
      }
    }

    /// <summary>
    /// Sorts pages by decreasing height or width.
    /// </summary>
    private sealed class PageSizeOrderComparer : System.Collections.IComparer {
      private readonly bool byHeight;
      private readonly MultiPageLayouter outerInstance;

      public PageSizeOrderComparer(MultiPageLayouter outer, bool byHeight) {
        this.outerInstance = outer;
        this.byHeight = byHeight;
      }

      public int Compare(Object o1, Object o2) {
        LayoutGraph g1 = (LayoutGraph)o1;
        LayoutGraph g2 = (LayoutGraph)o2;
        if (byHeight) {
          return SortHelper.Compare(outerInstance.GetHeight(g2), outerInstance.GetHeight(g1));
        }
        return SortHelper.Compare(outerInstance.GetWidth(g2), outerInstance.GetWidth(g1));
      }
    }

    internal class EdgeLabelKey : IEdgeKey {
      private ILabelLayout label;
      private object id;

      internal EdgeLabelKey(ILabelLayout label, object id) {
        this.label = label;
        this.id = id;
      }

      internal EdgeLabelKey(ILabelLayout label, IEdgeKey key) {
        this.id = key.Id;
        this.label = label;
      }

      public virtual object Id {
        get { return id; }
      }
    }

    internal class NodeLabelKey : INodeKey {
      private readonly INodeWithLabels label;
      private readonly object id;

      internal NodeLabelKey(INodeWithLabels label, object id) {
        this.label = label;
        this.id = id;
      }

      internal NodeLabelKey(INodeWithLabels label, INodeKey key) : this(label, key.Id) {
      }

      public virtual object Id {
        get { return id; }
      }
    }

    /// <summary>
    /// Page-side record of an edge: id is what the context registers it under, representedId the
    /// input edge id a connector or replacement edge stands for.
    /// </summary>
    internal class EdgeRecord : IEdgePageInfo {
      internal Edge edge;
      private object id;
      internal object representedId;
      private EdgeType type;
      private MultipageContext context;

      internal EdgeRecord(Edge edge, object id, EdgeType type, MultipageContext context) {
        this.edge = edge;
        this.id = id;
        this.type = type;
        this.context = context;
      }

      internal EdgeRecord(Edge edge, object id, object representedId, MultipageContext context) {
        this.edge = edge;
        this.id = id;
        this.representedId = representedId;
        this.context = context;
        this.type = EdgeType.Connector;
      }

      /// <summary>
      /// Copies every field of another record except the edge, so a copy answers for the same ids.
      /// </summary>
      internal EdgeRecord(Edge edge, IEdgePageInfo info) {
        EdgeRecord other = (EdgeRecord)info;
        this.edge = edge;
        this.id = other.id;
        this.type = other.type;
        this.context = other.context;
        this.representedId = other.representedId;
      }

      public virtual EdgeType Type {
        get { return type; }
      }

      public virtual object Id {
        get { return id; }
      }

      public virtual Edge RepresentedEdge {
        get { return context.GetOriginalEdge(representedId); }
      }
    }

    /// <summary>
    /// Page-side record of a node; which fields are filled depends on the constructor and thus on
    /// the node type.
    /// </summary>
    internal class NodeRecord : INodePageInfo {
      private NodeType type;
      internal Node node;
      /// <summary>
      /// For a proxy its reference node, for a proxy reference its proxy's id, for a connector the
      /// paired connector's id once LinkConnectors ran.
      /// </summary>
      internal object referenceId;
      internal object id;
      /// <summary>
      /// Id of the input node this element stands for; MergePages groups nodes by it and
      /// CreateGroupNodes looks parents up with it.
      /// </summary>
      internal object originalId;
      /// <summary>
      /// EdgeKey of the bundle a connector represents.
      /// </summary>
      internal object groupKey;
      /// <summary>
      /// Set by the isGroup constructor and carried over by the copying one.
      /// </summary>
      internal object clusterId;
      private MultipageContext context;
      /// <summary>
      /// Stays -1 until AssignPageIndices.
      /// </summary>
      internal int pageIndex = -1;
      /// <summary>
      /// Rank used by MergePages, where the lowest distance wins.
      /// </summary>
      internal int distance = int.MaxValue;

      internal NodeRecord(Node node, object id, object referenceId, NodeType type, MultipageContext context) {
        this.node = node;
        this.id = id;
        this.referenceId = referenceId;
        this.type = type;
        this.context = context;
      }

      internal NodeRecord(Node node, object id, object referenceId, object originalId, NodeType type, MultipageContext context) {
        this.node = node;
        this.id = id;
        this.referenceId = referenceId;
        this.originalId = originalId;
        this.type = type;
        this.context = context;
      }

      internal NodeRecord(Node node, object id, object groupKey, object originalId, MultipageContext context) {
        this.node = node;
        this.id = id;
        this.groupKey = groupKey;
        this.originalId = originalId;
        this.type = NodeType.Connector;
        this.context = context;
      }

      /// <summary>
      /// Type is Group or Normal by the flag, and originalId equals id.
      /// </summary>
      internal NodeRecord(Node node, object id, bool isGroup, object clusterId, MultipageContext context) {
        this.node = node;
        this.id = id;
        this.originalId = id;
        this.clusterId = clusterId;
        this.context = context;
        this.type = isGroup ? NodeType.Group : NodeType.Normal;
      }

      /// <summary>
      /// Records made here are always of type Group.
      /// </summary>
      internal NodeRecord(Node node, object id, object originalId, MultipageContext context) {
        this.node = node;
        this.id = id;
        this.originalId = originalId;
        this.type = NodeType.Group;
        this.context = context;
      }

      internal NodeRecord(Node node, INodePageInfo info) {
        NodeRecord other = (NodeRecord)info;
        this.node = node;
        this.id = other.id;
        this.clusterId = other.clusterId;
        this.type = other.type;
        this.groupKey = other.groupKey;
        this.referenceId = other.referenceId;
        this.pageIndex = other.pageIndex;
        this.distance = other.distance;
        this.originalId = other.originalId;
        this.context = other.context;
      }

      /// <summary>
      /// Resolves originalId to the input node through the context.
      /// </summary>
      public virtual Node ProxyNode {
        get { return context.GetOriginalNode(originalId); }
      }

      public virtual int LayerIndex {
        get { return pageIndex; }
      }

      public virtual NodeType Type {
        get { return type; }
      }

      public virtual object Id {
        get { return id; }
      }

      /// <summary>
      /// Resolves referenceId to a page node through the context.
      /// </summary>
      public virtual Node OriginalNode {
        get { return context.GetNode(referenceId); }
      }
    }

    private sealed class RoutingNodeFilter : DataAccessor {
      private readonly NodeSet nodes;

      public RoutingNodeFilter(NodeSet nodes) {
        this.nodes = nodes;
      }

      public override bool GetBool(object dataHolder) {
        return nodes.Contains(dataHolder);
      }
    }

    /// <summary>
    /// Flags the temporary node of LayoutPartially as a group and defers to the original provider,
    /// or answers false, for every other node.
    /// </summary>
    private sealed class GroupMap : DataAccessor {
      private readonly Node pageNode;
      private readonly IDataAccessor original;

      public GroupMap(Node pageNode, IDataAccessor original) {
        this.pageNode = pageNode;
        this.original = original;
      }

      public override bool GetBool(object dataHolder) {
        if (dataHolder == (object)pageNode) {
          return true;
        }
        if (original == null) {
          return false;
        }
        return original.GetBool(dataHolder);
      }
    }

    /// <summary>
    /// Gives the temporary node itself as id; other nodes are their own id when no original
    /// provider exists.
    /// </summary>
    private sealed class NodeIdMap : DataAccessor {
      private readonly Node pageNode;
      private readonly IDataAccessor original;

      public NodeIdMap(Node pageNode, IDataAccessor original) {
        this.pageNode = pageNode;
        this.original = original;
      }

      public override object Get(object dataHolder) {
        if (dataHolder == (object)pageNode) {
          return pageNode;
        }
        if (original == null) {
          return dataHolder;
        }
        return original.Get(dataHolder);
      }
    }

    /// <summary>
    /// Makes the temporary node the parent of every node without a parent, and gives it none
    /// itself, so all content sits inside it.
    /// </summary>
    private sealed class ParentNodeMap : DataAccessor {
      private readonly Node pageNode;
      private readonly IDataAccessor original;

      public ParentNodeMap(Node pageNode, IDataAccessor original) {
        this.pageNode = pageNode;
        this.original = original;
      }

      public override object Get(object dataHolder) {
        if (dataHolder == (object)pageNode) {
          return null;
        }
        if (original != null) {
          object parent = original.Get(dataHolder);
          if (parent == null) {
            return pageNode;
          }
          return parent;
        }
        return pageNode;
      }
    }

    /// <summary>
    /// Page-graph nodes chosen together by PageLayoutBuilder; pageMap turns them back into pages.
    /// </summary>
    private class PageCluster {
      private readonly NodeList nodes;
      private readonly IDataAccessor pageMap;
      private readonly NodeSet nodeSet;
      private readonly MultiPageLayouter layouter;
      /// <summary>
      /// Edges taken out of the page graph while the cluster grew; GetWeight still counts them.
      /// </summary>
      internal EdgeList removedEdges = new EdgeList();

      internal PageCluster(MultiPageLayouter layouter, Edge edge, IDataAccessor pageMap) {
        this.layouter = layouter;
        this.pageMap = pageMap;
        nodes = new NodeList(edge.Source);
        nodes.Add(edge.Target);
        nodeSet = new NodeSet((ICollection)nodes);
      }

      internal PageCluster(MultiPageLayouter layouter, NodeList nodes, NodeSet nodeSet, IDataAccessor pageMap) {
        this.layouter = layouter;
        this.pageMap = pageMap;
        this.nodes = nodes;
        this.nodeSet = nodeSet;
      }

      internal bool ContainsNode(Node node) {
        return nodeSet.Contains(node);
      }

      internal ElementList GetNodeValues() {
        ElementList values = new ElementList();
        for (INodeCursor nc = nodes.Nodes(); nc.Ok; nc.Next()) {
          values.Add(pageMap.Get(nc.Node));
        }
        return values;
      }

      internal NodeList GetNodes() {
        return nodes;
      }

      /// <summary>
      /// The removed edges plus edges still in the graph with both ends in the cluster, each found
      /// once through its source's out-edges.
      /// </summary>
      private EdgeList GetInnerEdges() {
        EdgeList edges = new EdgeList(removedEdges.Edges());
        for (INodeCursor nc = nodes.Nodes(); nc.Ok; nc.Next()) {
          for (IEdgeCursor ec = nc.Node.CreateOutEdgeCursor(); ec.Ok; ec.Next()) {
            Edge edge = ec.Edge;
            if (nodeSet.Contains(edge.Target)) {
              edges.Add(edge);
            }
          }
        }
        return edges;
      }

      /// <summary>
      /// Counts only edges whose source and target both lie in the cluster: those taken out while
      /// the cluster formed, and each remaining one once through the out-edge cursors.
      /// </summary>
      internal int GetWeight(INodeMap nodeWeights, IEdgeMap edgeWeights) {
        int weight = 0;
        for (INodeCursor nc = nodes.Nodes(); nc.Ok; nc.Next()) {
          weight += nodeWeights.GetInt(nc.Node);
        }
        for (IEdgeCursor ec = GetInnerEdges().Edges(); ec.Ok; ec.Next()) {
          // Each inner connection was counted in both pages' degrees, hence subtracted twice:
          // degrees 4 and 6 with 3 connections give 4.
          weight -= 2 * edgeWeights.GetInt(ec.Edge);
        }
        return weight;
      }
    }

    /// <summary>
    /// Greedy clustering over a graph with one node per page and one edge per pair of pages that
    /// share connections or groups. Priorities are NODE_BUNCH_WEIGHT minus bond weight, so strong
    /// bonds have low values. Clusters grow from a low-degree page along its edges up to maxCount
    /// pages, and merged clusters become re-weighted nodes.
    /// </summary>
    private class PageLayoutBuilder {
      private readonly ObjectPriorityQueue edgeQueue;
      private readonly Graph pageGraph;
      private readonly bool removeLargePages;
      private readonly int maxCount;
      private INodeMap pageMap;
      private INodeMap degreeMap;
      private ObjectPriorityQueue nodeQueue;
      private Node current;
      private IEdgeMap connectionMap;
      private readonly MultiPageLayouter layouter;

      internal PageLayoutBuilder(MultiPageLayouter layouter, DoublyLinkedList pages, bool removeLargePages, int maxCount) {
        this.layouter = layouter;
        IEdgeMap priorities = MapFactory.CreateEdgeMap();
        // Capacity of pages squared bounds the number of page pairs.
        edgeQueue = new ObjectPriorityQueue(pages.Count * pages.Count, priorities, priorities);
        this.removeLargePages = removeLargePages;
        pageGraph = BuildPageGraph(pages);
        this.maxCount = maxCount;
        if (layouter.algorithmReturnsValue) {
          INodeMap nodePriorities = MapFactory.CreateNodeMap();
          nodeQueue = new ObjectPriorityQueue(pageGraph.N, nodePriorities, nodePriorities);
          for (INodeCursor nc = pageGraph.CreateNodeCursor(); nc.Ok; nc.Next()) {
            Node node = nc.Node;
            // Pages with the fewest links are dequeued first.
            nodeQueue.Add(node, node.Degree);
          }
          current = (Node)nodeQueue.Dequeue();
        }
      }

      public virtual int PageIndex {
        get { return maxCount; }
      }

      /// <summary>
      /// Checks every pair once, i before j. Pages with connector degrees 4 and 6, 3 connections
      /// and no shared groups get weight 60 and priority 140.
      /// </summary>
      private Graph BuildPageGraph(DoublyLinkedList pages) {
        Graph graph = new Graph();
        pageMap = MapFactory.CreateNodeMap();
        degreeMap = MapFactory.CreateNodeMap();
        for (ICursor cursor = pages.Cursor(); cursor.Ok; cursor.Next()) {
          LayoutGraph page = (LayoutGraph)cursor.Current;
          Node node = graph.CreateNode();
          pageMap.Set(node, page);
          degreeMap.SetInt(node, layouter.CountConnectorDegrees(page));
        }
        Node[] nodes = graph.GetNodeArray();
        connectionMap = MapFactory.CreateEdgeMap();
        for (int i = 0; i < nodes.Length - 1; i++) {
          Graph page = (Graph)pageMap.Get(nodes[i]);
          DataMap degrees = layouter.CountConnectionDegrees(page);
          for (int j = i + 1; j < nodes.Length; j++) {
            Graph other = (Graph)pageMap.Get(nodes[j]);
            // connections is counted from page i's side, through CountConnectionDegrees of page i.
            int connections = degrees.ContainsKey(other) ? MathUtils.ToInt((IConvertible)degrees.Get(other)) : 0;
            int groupBonus = layouter.GetGroupBonus(page, other, GROUP_BUNCH_WEIGHT);
            if (connections > 0 || groupBonus > 0) {
              Edge edge = graph.CreateEdge(nodes[i], nodes[j]);
              connectionMap.SetInt(edge, connections);
              int degreeSum = degreeMap.GetInt(edge.Source) + degreeMap.GetInt(edge.Target);
              int weight = ComputeBunchWeight(connections, degreeSum, EDGE_BUNCH_WEIGHT) + groupBonus;
              SetPriority(edge, NODE_BUNCH_WEIGHT - weight);
            }
          }
        }
        return graph;
      }

      /// <summary>
      /// After a rejected merge, large pages leave the page graph when removeLargePages is set, and
      /// the others get their priority reset to their current degree. Edges removed while the
      /// cluster grew are not put back, so that pairing is not proposed again.
      /// </summary>
      public virtual void ReleaseCluster(PageCluster cluster) {
        for (INodeCursor nc = cluster.GetNodes().Nodes(); nc.Ok; nc.Next()) {
          Node node = nc.Node;
          LayoutGraph page = (LayoutGraph)pageMap.Get(node);
          if (removeLargePages && layouter.IsLargePage(page)) {
            RemoveNode(node);
          } else if (nodeQueue.Contains(node)) {
            nodeQueue.ChangePriority(node, node.Degree);
          }
        }
      }

      public virtual void SetPriority(Edge edge, int priority) {
        if (edgeQueue.Contains(edge)) {
          edgeQueue.ChangePriority(edge, priority);
          return;
        }
        edgeQueue.Add(edge, priority);
      }

      /// <summary>
      /// Returns null once no page-graph edges are left, which ends CombinePages. Without the node
      /// queue the strongest edge's two pages form the cluster. Otherwise removed or isolated nodes
      /// are dropped until current is usable, and the cluster grows breadth-first, strongest edges
      /// first, each used edge leaving graph and queue.
      /// </summary>
      public virtual PageCluster GetPageCluster() {
        if (pageGraph.EdgeCount == 0) {
          return null;
        }
        if (!layouter.algorithmReturnsValue) {
          Edge edge = (Edge)edgeQueue.Dequeue();
          return new PageCluster(layouter, edge, pageMap);
        }
        while (!pageGraph.Contains(current) || current.Degree == 0) {
          if (nodeQueue.Contains(current)) {
            pageGraph.RemoveNode(current);
            nodeQueue.Remove(current);
          }
          current = (Node)nodeQueue.Dequeue();
        }
        NodeList clusterNodes = new NodeList();
        NodeSet clusterSet = new NodeSet();
        clusterNodes.Add(current);
        clusterSet.Add(current);
        int count = 1;
        NodeList frontier = new NodeList();
        EdgeList removedEdges = new EdgeList();
        while (count < maxCount) {
          EdgeList edges = GetSortedEdges(current);
          for (IEdgeCursor ec = edges.Edges(); ec.Ok && count < maxCount; ec.Next()) {
            Edge edge = ec.Edge;
            Node added = null;
            if (!clusterSet.Contains(edge.Source)) {
              added = edge.Source;
            } else if (!clusterSet.Contains(edge.Target)) {
              added = edge.Target;
            }
            if (added != null) {
              count++;
              clusterNodes.Add(added);
              clusterSet.Add(added);
              frontier.Add(added);
              edgeQueue.Remove(edge);
              pageGraph.RemoveEdge(edge);
              removedEdges.Add(edge);
            }
          }
          // Stops at maxCount pages or when the frontier is exhausted; with maxCount 2 it stops
          // after the first added page.
          if (count >= maxCount || frontier.Empty) {
            break;
          }
          current = frontier.Pop();
        }
        PageCluster cluster = new PageCluster(layouter, clusterNodes, clusterSet, pageMap);
        cluster.removedEdges = removedEdges;
        return cluster;
      }

      private EdgeList GetSortedEdges(Node node) {
        EdgeList edges = new EdgeList(node.CreateEdgeCursor());
        edges.Sort(new DegreeComparer(this));
        return edges;
      }

      /// <summary>
      /// Adds a node for the merged page weighted by its members' degrees minus inner connections,
      /// re-attaches each outside edge to it with a new priority, folding edges to the same
      /// neighbor by adding their connection counts, and removes the old nodes. The merged node
      /// becomes current, so the next cluster grows from it.
      /// </summary>
      public virtual Node MergeCluster(PageCluster cluster, LayoutGraph page) {
        Node merged = pageGraph.CreateNode();
        pageMap.Set(merged, page);
        int weight = cluster.GetWeight(degreeMap, connectionMap);
        degreeMap.SetInt(merged, weight);
        for (INodeCursor nc = cluster.GetNodes().Nodes(); nc.Ok; nc.Next()) {
          Node node = nc.Node;
          EdgeList edges = new EdgeList(node.CreateEdgeCursor());
          for (IEdgeCursor ec = edges.Edges(); ec.Ok; ec.Next()) {
            Edge edge = ec.Edge;
            Node opposite = edge.GetOpposite(node);
            if (cluster.ContainsNode(opposite)) {
              continue;
            }
            Graph oppositePage = (Graph)pageMap.Get(opposite);
            Edge existing = merged.FindEdgeBetween(opposite);
            // Degree of the neighbor plus that of the merged page, the denominator of the new bond
            // weight.
            int degreeSum = degreeMap.GetInt(opposite) + weight;
            if (existing == null) {
              int edgeWeight = ComputeBunchWeight(connectionMap.GetInt(edge), degreeSum, EDGE_BUNCH_WEIGHT)
                  + layouter.GetGroupBonus(page, oppositePage, GROUP_BUNCH_WEIGHT);
              SetPriority(edge, NODE_BUNCH_WEIGHT - edgeWeight);
              pageGraph.ChangeEdge(edge, opposite, merged);
            } else {
              int connections = connectionMap.GetInt(edge) + connectionMap.GetInt(existing);
              connectionMap.SetInt(existing, connections);
              int edgeWeight = ComputeBunchWeight(connections, degreeSum, EDGE_BUNCH_WEIGHT)
                  + layouter.GetGroupBonus(page, oppositePage, GROUP_BUNCH_WEIGHT);
              SetPriority(existing, NODE_BUNCH_WEIGHT - edgeWeight);
            }
          }
          RemoveNode(node);
        }
        current = merged;
        return merged;
      }

      /// <summary>
      /// Edges leave the queue before the node leaves the graph.
      /// </summary>
      private void RemoveNode(Node node) {
        for (IEdgeCursor ec = node.CreateEdgeCursor(); ec.Ok; ec.Next()) {
          edgeQueue.Remove(ec.Edge);
        }
        if (layouter.algorithmReturnsValue && nodeQueue.Contains(node)) {
          nodeQueue.Remove(node);
        }
        pageGraph.RemoveNode(node);
      }

      /// <summary>
      /// Orders a node's edges by their priority in the edge queue.
      /// </summary>
      private sealed class DegreeComparer : System.Collections.IComparer {
        private readonly PageLayoutBuilder builder;

        public DegreeComparer(PageLayoutBuilder builder) {
          this.builder = builder;
        }

        public int Compare(object o1, object o2) {
          int priority1 = builder.edgeQueue.GetPriority(o1);
          int priority2 = builder.edgeQueue.GetPriority(o2);
          // Ascending priority value, so the strongest bonds come first.
          return SortHelper.Compare(priority1, priority2);
        }
      }
    }

    /// <summary>
    /// Marks the nodes to be placed in an incremental CombinePages merge.
    /// </summary>
    private sealed class ConnectorNodeFilter : DataAccessor {
      private readonly NodeSet nodes;

      public ConnectorNodeFilter(NodeSet nodes) {
        this.nodes = nodes;
      }

      public override bool GetBool(object dataHolder) {
        return nodes.Contains(dataHolder);
      }
    }

    /// <summary>
    /// Each node serves as its own id.
    /// </summary>
    private sealed class IdentityDataMap : DataAccessor {
      public IdentityDataMap() {
      }

      public override object Get(object dataHolder) {
        return dataHolder;
      }
    }

    /// <summary>
    /// Each node serves as its own id on a page built by CopyGroupInformation.
    /// </summary>
    private sealed class PassThroughDataMap : DataAccessor {
      public PassThroughDataMap() {
      }

      public override object Get(object dataHolder) {
        return dataHolder;
      }
    }

    /// <summary>
    /// Copy hooks that keep the context in step: each node and edge copy gets a record cloned from
    /// its original's, optionally has the original's id registered on it, and receives the
    /// original's local provider values; label copies get their keys. BeforeCopy wraps the source's
    /// providers on the target first, which CopyData depends on.
    /// </summary>
    private class PageGraphCopier : GraphCopyFactory {
      private bool registerIds;
      private NodeSet copiedNodes;
      private readonly MultiPageLayouter layouter;

      public PageGraphCopier(MultiPageLayouter layouter, bool registerIds) : this(layouter, registerIds, null) {
      }

      public PageGraphCopier(MultiPageLayouter layouter, bool registerIds, NodeSet copiedNodes) {
        this.layouter = layouter;
        this.registerIds = registerIds;
        this.copiedNodes = copiedNodes;
      }

      public override Node CreateNode(Graph targetGraph, Node origNode) {
        Node copy = base.CreateNode(targetGraph, origNode);
        // Lets a caller's node set follow into the copy, as MergePages uses for the nodes to be
        // placed.
        if (copiedNodes != null && copiedNodes.Contains(origNode)) {
          copiedNodes.Add(copy);
        }
        INodePageInfo info = layouter.context.GetNodePageInfo(origNode);
        layouter.context.SetInfo(copy, new NodeRecord(copy, info));
        if (registerIds) {
          layouter.context.RegisterElement(copy, info.Id);
        }
        CopyData(origNode, copy);
        return copy;
      }

      protected override INodeWithLabels CloneNodeLabel(INodeWithLabels nodeLabelLayout) {
        INodeWithLabels copy = base.CloneNodeLabel(nodeLabelLayout);
        INodeKey key = layouter.context.GetNodeKey(nodeLabelLayout);
        layouter.context.SetInfo(copy, new NodeLabelKey(copy, key));
        return copy;
      }

      protected override ILabelLayout CloneEdgeLabel(ILabelLayout edgeLabelLayout) {
        ILabelLayout copy = base.CloneEdgeLabel(edgeLabelLayout);
        IEdgeKey key = layouter.context.GetEdgeKey(edgeLabelLayout);
        layouter.context.SetInfo(copy, new EdgeLabelKey(copy, key));
        return copy;
      }

      public override Edge CreateEdge2(Graph targetGraph, Node newSource, Node newTarget, Edge originalEdge) {
        Edge copy = base.CreateEdge2(targetGraph, newSource, newTarget, originalEdge);
        IEdgePageInfo info = layouter.context.GetEdgePageInfo(originalEdge);
        layouter.context.SetInfo(copy, new EdgeRecord(copy, info));
        if (registerIds) {
          layouter.context.RegisterElement(copy, info.Id);
        }
        CopyData(originalEdge, copy);
        return copy;
      }

      public override void BeforeCopy(Graph sourceGraph, Graph targetGraph) {
        base.BeforeCopy(sourceGraph, targetGraph);
        object[] keys = sourceGraph.DataProviderKeys;
        for (int i = 0; i < keys.Length; i++) {
          if (DP_KEYS_TO_IGNORE.Contains(keys[i])) {
            continue;
          }
          IDataAccessor dataProvider = sourceGraph.GetDataProvider(keys[i]);
          targetGraph.AddDataProvider(keys[i], new GraphDataMap(layouter, dataProvider));
        }
      }
    }
  }
}
