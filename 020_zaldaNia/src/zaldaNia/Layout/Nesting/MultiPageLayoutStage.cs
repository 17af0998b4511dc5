/*
 * Unless TrivialPagePartitioner supplies the pages, splits a LayoutGraph into page graphs meant to
 * fit MaximumPageSize, starting with one page per non-group node whose edges to other nodes end at
 * connector nodes; pages laid out too large are split by moving neighbors behind proxy nodes.
 * Pages are then merged through a weighted priority queue, by absorbing tiny pages, by placing
 * small pages side by side and by turning connector pairs on one page back into edges. The shared
 * LayoutContext keeps an info per page item and maps ids to current page items, so every copy must
 * carry infos and remap ids. FinishPages lays out merged pages again and numbers all pages.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geometry;
using zaldaNia.Algorithms.Util;
using zaldaNia.Layout;
using zaldaNia.Layout.Grouping;
using zaldaNia.Layout.Labeling;
using zaldaNia.Layout.Partial;
using zaldaNia.Layout.Router;

namespace zaldaNia.Layout.Nesting {

	/// <summary>
	/// Layout stage that distributes a graph over several pages of limited size.
	/// </summary>
	public class MultiPageLayoutStage : LayoutStageBase {

		/// <summary>
		/// Keys under which the caller supplies data for this stage. CalculateLayout throws unless
		/// the node, edge, node label and edge label id keys have providers; the edge type key is
		/// read by EdgeBundleKey when bundling by type. All six are in ExcludedKeys, so page copies
		/// never wrap them.
		/// </summary>
		[NotNull]
		public static readonly NodeDpKey<object> NodeClusterIdDpKey;
		[NotNull]
		public static readonly NodeDpKey<object> NodeIdDpKey;
		[NotNull]
		public static readonly EdgeDpKey<object> EdgeIdDpKey;
		[NotNull]
		public static readonly EdgeLabelLayoutDpKey<object> EdgeLabelIdDpKey;
		[NotNull]
		public static readonly NodeLabelLayoutDpKey<object> NodeLabelIdDpKey;
		[NotNull]
		public static readonly EdgeDpKey<object> EdgeTypeDpKey;

		/// <summary>
		/// Keys skipped when data providers are carried over to page copies, in CopyData and
		/// PostCopyGraphData. The grouping keys are among them because AddGroupNodes and
		/// CopyGroupData install their own grouping providers on each page.
		/// </summary>
		private static readonly ObjectHashSet ExcludedKeys;

		private bool strictClusterSeparation;
		private YDimension maximumPageSize;
		private long maximumDuration;
		/// <summary>
		/// Holds a GroupingPolicy value; the GroupMode setter admits only three policies.
		/// </summary>
		private sbyte groupMode;
		/// <summary>
		/// Bit flags read on every EdgeBundleKey comparison: 1 gives each edge its own bundle, 2
		/// keeps opposite directions apart, 4 separates edges whose EdgeTypeDpKey values differ.
		/// </summary>
		private int edgeBundleModeMask;
		private bool labelLayouterEnabled;
		private ILayoutStage labelLayouter;
		private IElementFactory elementFactory;
		private ILayoutCallback layoutCallback;
		/// <summary>
		/// Set by Initialize; GetRemainingTime and the parameterless HasTimeLeft measure the whole
		/// budget from here.
		/// </summary>
		private long startTime;
		/// <summary>
		/// Working list of page graphs; FinishPages replaces it, and it is set to null once the
		/// result is built.
		/// </summary>
		private ObjectArrayList pages;
		private LayoutGraph originalGraph;
		private LayoutContext context;
		/// <summary>
		/// For each page, the set of original group ids whose group nodes sit on it; read by
		/// ShareGroups and GetSharedGroupWeight. Null when grouping is off.
		/// </summary>
		private ObjectHashMap pageGroupIds;
		/// <summary>
		/// Pages created by merges; FinishPages lays exactly these out again before numbering.
		/// </summary>
		private ObjectHashSet changedPages;
		/// <summary>
		/// Cache of page bounding boxes keyed by page graph, see GetPageBounds.
		/// </summary>
		private ObjectHashMap pageBounds;
		/// <summary>
		/// Maps each original node id to the id of its parent group, or to null for top-level
		/// nodes. Being non-null is what switches on all group handling in AddGroupNodes,
		/// RemoveGroupNodes, HideGroupNodes, CopyGroupData and GetNonGroupNodes.
		/// </summary>
		private ObjectHashMap parentIds;
		/// <summary>
		/// Insets of original groups keyed by group id, filled only when the input graph has a
		/// group insets provider.
		/// </summary>
		private ObjectHashMap groupInsets;
		/// <summary>
		/// Only stored and range-checked in this class.
		/// </summary>
		private int additionalParentCount;

		/// <summary>
		/// Creates the public keys and fills ExcludedKeys before any instance can copy pages.
		/// </summary>
		static MultiPageLayoutStage() {
			NodeClusterIdDpKey = new NodeDpKey<object>(typeof(MultiPageLayoutStage), "MultiPageLayout", "NodeClusterIdDpKey");
			NodeIdDpKey = new NodeDpKey<object>(typeof(MultiPageLayoutStage), "MultiPageLayout", "NodeIdDpKey");
			EdgeIdDpKey = new EdgeDpKey<object>(typeof(MultiPageLayoutStage), "MultiPageLayout", "EdgeIdDpKey");
			EdgeLabelIdDpKey = new EdgeLabelLayoutDpKey<object>(typeof(MultiPageLayoutStage), "MultiPageLayout", "EdgeLabelIdDpKey");
			NodeLabelIdDpKey = new NodeLabelLayoutDpKey<object>(typeof(MultiPageLayoutStage), "MultiPageLayout", "NodeLabelIdDpKey");
			EdgeTypeDpKey = new EdgeDpKey<object>(typeof(MultiPageLayoutStage), "MultiPageLayout", "EdgeTypeDpKey");
			ExcludedKeys = new ObjectHashSet();
			ExcludedKeys.Add(GroupingKeys.GroupDpKey);
			ExcludedKeys.Add(GroupingKeys.ParentNodeIdDpKey);
			ExcludedKeys.Add(GroupingKeys.NodeIdDpKey);
			ExcludedKeys.Add(GroupingKeys.GroupNodeInsetsDpKey);
			ExcludedKeys.Add(GroupingKeys.MinimumNodeSizeDpKey);
			ExcludedKeys.Add(NodeClusterIdDpKey);
			ExcludedKeys.Add(NodeIdDpKey);
			ExcludedKeys.Add(EdgeIdDpKey);
			ExcludedKeys.Add(EdgeLabelIdDpKey);
			ExcludedKeys.Add(NodeLabelIdDpKey);
			ExcludedKeys.Add(EdgeTypeDpKey);
		}

		private bool combinePagesEnabled = true;
		private bool createProxyReferenceNodes = true;

		/// <summary>
		/// The default label layouter is a GenericLabeling with flipping off and a one millisecond
		/// limit; it only runs when LabelLayouterEnabled is set. Pages default to 1000 by 1000, the
		/// duration to long.MaxValue, which GetRemainingTime treats as unlimited, and grouping to
		/// AllNodes.
		/// </summary>
		public MultiPageLayoutStage([CanBeNull] ILayoutAlgorithm core) : base(core) {
			labelLayouter = new GenericLabeling();
			((GenericLabeling)labelLayouter).AutoFlipping = false;
			((GenericLabeling)labelLayouter).MaximumDuration = 1L;
			maximumPageSize = new YDimension(1000d, 1000d);
			maximumDuration = long.MaxValue;
			groupMode = (sbyte)GroupingPolicy.AllNodes;
		}

		/// <summary>
		/// When true, each proxy gets a reference node on the page of the node it stands for,
		/// joined to that node by a proxy reference edge; when false the proxy's referencingNodeId
		/// holds the node's id instead, and MergePages then has no reference node to remove for it.
		/// </summary>
		public virtual bool CreateProxyReferenceNodes {
			get { return createProxyReferenceNodes; }
			set { createProxyReferenceNodes = value; }
		}

		/// <summary>
		/// When true, two pages whose cluster ids are both non-null and unequal are never merged;
		/// see AreClustersCompatible.
		/// </summary>
		public virtual bool StrictClusterSeparation {
			get { return strictClusterSeparation; }
			set { strictClusterSeparation = value; }
		}

		/// <summary>
		/// When true, ApplyCoreLayout runs LabelLayouter with the core layout as its core instead
		/// of the core layout alone.
		/// </summary>
		public virtual bool LabelLayouterEnabled {
			get { return labelLayouterEnabled; }
			set { labelLayouterEnabled = value; }
		}

		[NotNull]
		protected virtual IElementFactory CreateElementFactory() {
			return new DefaultElementFactory();
		}

		[NotNull]
		public virtual IElementFactory ElementFactory {
			get {
				if (elementFactory == null) {
					elementFactory = CreateElementFactory();
				}
				return elementFactory;
			}
			set {
				elementFactory = value;
			}
		}

		[CanBeNull]
		public virtual ILayoutCallback LayoutCallback {
			get {
				return layoutCallback;
			}
			set {
				layoutCallback = value;
			}
		}

		/// <summary>
		/// Zero is allowed; negative values throw and leave the count unchanged.
		/// </summary>
		public virtual int AdditionalParentCount {
			get { return additionalParentCount; }
			set {
				if (value < 0) {
					throw new ArgumentException("Additional parent count must not be negative.");
				}
				additionalParentCount = value;
			}
		}

		/// <summary>
		/// Both directions pass through sbyte, so only the low eight bits of the flags are kept.
		/// </summary>
		public virtual EdgeBundleModes EdgeBundleModeMask {
			get { return (EdgeBundleModes)(sbyte)edgeBundleModeMask; }
			set { edgeBundleModeMask = (sbyte)value; }
		}

		/// <summary>
		/// Accepts only AllNodes, OriginalNodesOnly and IgnoreGroups; any other value throws and
		/// leaves the mode unchanged.
		/// </summary>
		public virtual GroupingPolicy GroupMode {
			get { return (GroupingPolicy)groupMode; }
			set {
				if (value != GroupingPolicy.AllNodes && value != GroupingPolicy.OriginalNodesOnly && value != GroupingPolicy.IgnoreGroups) {
					throw new ArgumentException("Invalid group mode " + ((sbyte)value).ToString());
				}
				groupMode = (sbyte)value;
			}
		}

		/// <summary>
		/// Milliseconds, compared with TimeUtil.CurrentTimeMillis. Zero is allowed and makes every
		/// HasTimeLeft check fail, so every step guarded by it is skipped; negative values throw.
		/// </summary>
		public virtual long MaximumDuration {
			get { return maximumDuration; }
			set {
				if (value < 0L) {
					throw new ArgumentException("Invalid duration " + value.ToString());
				}
				maximumDuration = value;
			}
		}

		/// <summary>
		/// Used only by ApplyCoreLayout when LabelLayouterEnabled is set; its CoreLayout is
		/// overwritten with this stage's core layout on each use.
		/// </summary>
		[NotNull]
		public virtual ILayoutStage LabelLayouter {
			get {
				return labelLayouter;
			}
			set {
				labelLayouter = value;
			}
		}

		/// <summary>
		/// Switches the size-based side-by-side combining in CombineAndCleanUpPages; CreatePages
		/// still combines cluster pages that way regardless.
		/// </summary>
		public virtual bool PageCombinationEnabled {
			get { return combinePagesEnabled; }
			set { combinePagesEnabled = value; }
		}

		internal virtual LayoutContext GetContext() {
			return context;
		}

		/// <summary>
		/// Must run before any page is built: it starts the clock, creates the LayoutContext over
		/// the input graph and prepares the grouping maps, which need the context to read node ids.
		/// </summary>
		private void Initialize(LayoutGraph graph) {
			startTime = TimeUtil.CurrentTimeMillis();
			originalGraph = graph;
			context = new LayoutContext(graph, this);
			changedPages = new ObjectHashSet();
			pages = new ObjectArrayList();
			pageBounds = new ObjectHashMap();
			InitGrouping();
		}

		/// <summary>
		/// Spends 70 percent of the remaining time merging pairs of pages by full relayout,
		/// dropping well-filled pages after a rejection, then half of what is then left on
		/// absorbing pages of at most six nodes. Example: 1000 ms left gives the queue 700 ms; if
		/// it uses them all, MergeTinyPages gets 150 ms.
		/// </summary>
		private void ReducePageCount() {
			if (HasTimeLeft()) {
				CombinePagesByQueue(pages, (long)(GetRemainingTime() * 0.7), false, true, 2);
			}
			if (HasTimeLeft()) {
				MergeTinyPages(6, (long)(GetRemainingTime() * 0.5));
			}
		}

		/// <summary>
		/// Order matters: pages linked by connectors are joined first, then merely small pages if
		/// PageCombinationEnabled, and only then are connector pairs that ended up on one page
		/// replaced by direct edges. Each step is skipped once the budget is spent.
		/// </summary>
		private void CombineAndCleanUpPages() {
			if (HasTimeLeft()) {
				CombineConnectedPages(true, pages);
			}
			if (HasTimeLeft() && PageCombinationEnabled) {
				CombinePages(pages);
			}
			if (HasTimeLeft()) {
				RemoveConnectorPairs(pages, GetRemainingTime());
			}
		}

		/// <summary>
		/// Binds an info to its page node and maps the info's id to that node, so later id lookups
		/// find this page item.
		/// </summary>
		internal virtual void AssignNodeInfo(Node node, INodeInfo info) {
			((NodeInfo)info).pageNode = node;
			context.SetInfo(node, info);
			context.MapItem(node, info.Id);
		}

		/// <summary>
		/// The new edge has itself as id and carries the represented edge's id; the EdgeInfo
		/// constructor used here marks it as a connector edge.
		/// </summary>
		internal virtual Edge CreateConnectorEdge(LayoutGraph graph, Node source, Node target, Edge representedEdge, bool targetConnector) {
			context.SetPageGraph(graph);
			object representedEdgeId = context.GetEdgeInfo(representedEdge).Id;
			Edge edge = ElementFactory.CreateConnectorEdge(context, source, target, representedEdgeId, targetConnector);
			context.SetInfo(edge, (IEdgeInfo)new EdgeInfo(edge, edge, representedEdgeId, context));
			context.MapItem(edge, edge);
			return edge;
		}

		/// <summary>
		/// A connector stands for the original node at the far end of a bundle: a normal node
		/// stands for itself, any other node for the node it represents. Its bundle key comes from
		/// the bundle's first edge, which lets LinkConnectors and MergePages pair it with the
		/// connector for the same bundle on another page.
		/// </summary>
		internal virtual Node CreateConnectorNode(LayoutGraph graph, EdgeList edges, Node node) {
			context.SetPageGraph(graph);
			NodeInfo info = (NodeInfo)context.GetNodeInfo(node);
			object representedNodeId = info.Type != NodeType.Normal ? info.representedNodeId : info.Id;
			Node connector = ElementFactory.CreateConnectorNode(context, GetEdgeIds(edges), representedNodeId);
			EdgeBundleKey bundleKey = new EdgeBundleKey(this, edges.FirstEdge());
			context.SetInfo(connector, (INodeInfo)new NodeInfo(connector, connector, bundleKey, representedNodeId, context));
			context.MapItem(connector, connector);
			return connector;
		}

		/// <summary>
		/// Collects the ids of the bundle's edges in list order for the element factory.
		/// </summary>
		private YList GetEdgeIds(EdgeList edges) {
			YList ids = new YList();
			for (IEdgeCursor ec = edges.Edges(); ec.Ok; ec.Next()) {
				IEdgeInfo info = context.GetEdgeInfo(ec.Edge);
				ids.Add(info.Id);
			}
			return ids;
		}

		/// <summary>
		/// Lets other classes link an info to another item's id.
		/// </summary>
		internal virtual void SetReferencingNodeId(INodeInfo info, object id) {
			((NodeInfo)info).referencingNodeId = id;
		}

		/// <summary>
		/// The proxy's id is the proxy node itself; it keeps the cluster of the node it stands in
		/// for and has no referencing node yet, which SeparateNode and SplitPage set afterwards.
		/// Its proxyLevel stays at the NodeInfo default unless the caller sets it.
		/// </summary>
		private Node CreateProxyNode(LayoutGraph graph, Node node) {
			context.SetPageGraph(graph);
			NodeInfo info = (NodeInfo)context.GetNodeInfo(node);
			Node proxy = ElementFactory.CreateProxyNode(context, info.representedNodeId);
			object representedNodeId = info.Type != NodeType.Normal ? info.representedNodeId : info.Id;
			NodeInfo proxyInfo = new NodeInfo(proxy, proxy, null, representedNodeId, (sbyte)NodeType.Proxy, info.ClusterId, context);
			context.SetInfo(proxy, (INodeInfo)proxyInfo);
			context.MapItem(proxy, proxy);
			return proxy;
		}

		/// <summary>
		/// Builds the same info as CreateProxyNode, but for a proxy created elsewhere and with
		/// referencingNodeId already set to the represented node's id.
		/// </summary>
		internal virtual void AssignProxyInfo(Node proxy, Node node) {
			NodeInfo info = (NodeInfo)context.GetNodeInfo(node);
			object representedNodeId = info.Type != NodeType.Normal ? info.representedNodeId : info.Id;
			INodeInfo proxyInfo = new NodeInfo(proxy, proxy, representedNodeId, representedNodeId, (sbyte)NodeType.Proxy, info.ClusterId, context);
			context.SetInfo(proxy, proxyInfo);
			context.MapItem(proxy, proxy);
		}

		/// <summary>
		/// Placeholder 30 by 30 group node; the info built here has the node as its id and the
		/// original group's id as represented id, which is what AddGroupNodes looks up in parentIds
		/// to climb the hierarchy.
		/// </summary>
		private Node CreateGroupNode(LayoutGraph graph, Node originalGroup) {
			Node group = graph.CreateNode();
			graph.SetSize(group, 30d, 30d);
			object id = context.GetNodeId(originalGroup);
			context.SetInfo(group, (INodeInfo)new NodeInfo(group, group, id, context));
			context.MapItem(group, group);
			return group;
		}

		/// <summary>
		/// Joins a reference node to the node it points at; typed ProxyReference, so FinishPages
		/// leaves its type alone.
		/// </summary>
		internal virtual Edge CreateProxyReferenceEdge(LayoutGraph graph, Node source, Node target, Node proxy) {
			context.SetPageGraph(graph);
			object proxyId = context.GetNodeId(proxy);
			Edge edge = ElementFactory.CreateProxyReferenceEdge(context, source, target, proxyId);
			context.SetInfo(edge, (IEdgeInfo)new EdgeInfo(edge, edge, (sbyte)EdgeType.ProxyReference, context));
			context.MapItem(edge, edge);
			return edge;
		}

		/// <summary>
		/// The proxy edge copies the whole info of the edge it replaces, so it keeps that edge's
		/// id, type and represented edge id while ending at the proxy.
		/// </summary>
		private Edge CreateProxyEdge(LayoutGraph graph, Node source, Node target, Edge representedEdge, Node proxy) {
			context.SetPageGraph(graph);
			IEdgeInfo edgeInfo = context.GetEdgeInfo(representedEdge);
			object proxyId = context.GetNodeId(proxy);
			Edge edge = ElementFactory.CreateProxyEdge(context, source, target, edgeInfo.Id, proxyId);
			context.SetInfo(edge, (IEdgeInfo)new EdgeInfo(edge, edgeInfo));
			context.MapItem(edge, edge);
			return edge;
		}

		/// <summary>
		/// Links the pair both ways: the reference node's referencingNodeId is the proxy's id, and
		/// the proxy's referencingNodeId becomes the reference node itself, which works as an id
		/// because the node was mapped to itself.
		/// </summary>
		internal virtual Node CreateProxyReferenceNode(LayoutGraph graph, Node proxy) {
			context.SetPageGraph(graph);
			object proxyId = context.GetNodeId(proxy);
			Node referenceNode = ElementFactory.CreateProxyReferenceNode(context, proxyId);
			context.SetInfo(referenceNode, (INodeInfo)new NodeInfo(referenceNode, referenceNode, proxyId, (sbyte)NodeType.ProxyReference, context));
			context.MapItem(referenceNode, referenceNode);
			((NodeInfo)context.GetNodeInfo(proxy)).referencingNodeId = referenceNode;
			return referenceNode;
		}

		/// <summary>
		/// Copies model, model parameter, box and preferred placement of each label of source onto
		/// target. The label info, and with it the label id, is carried over only when the source
		/// label has one. A source without labels leaves target unchanged.
		/// </summary>
		internal static void CopyEdgeLabels(Edge source, Edge target, LayoutContext layoutContext) {
			IEdgeLabelLayout[] labels = ((LayoutGraph)source.Graph).GetEdgeLabelLayout(source);
			if (labels == null || labels.Length == 0) {
				return;
			}
			for (int i = 0; i < labels.Length; i++) {
				EdgeLabelLayout copy = new EdgeLabelLayout();
				copy.LabelModel = labels[i].LabelModel;
				copy.ModelParameter = labels[i].ModelParameter;
				copy.SetBox(labels[i].Box);
				copy.SetPreferredPlacementDescriptor(labels[i].PreferredPlacementDescriptor);
				IEdgeLabelInfo labelInfo = layoutContext.GetEdgeLabelInfo(labels[i]);
				if (labelInfo != null) {
					layoutContext.SetInfo((IEdgeLabelLayout)copy, (IEdgeLabelInfo)new EdgeLabelInfo(copy, labelInfo));
				}
				layoutContext.AddEdgeLabel(copy, target);
			}
		}

		/// <summary>
		/// Runs CalculateLayout and hands the result to LayoutCallback if one is set.
		/// </summary>
		public override void ApplyLayout([NotNull] LayoutGraph graph) {
			MultiPageLayoutResult result = CalculateLayout(graph);
			ILayoutCallback callback = LayoutCallback;
			if (callback != null) {
				callback.PageLayoutDone(result);
			}
		}

		/// <summary>
		/// Temporarily replaces the caller's group provider with one that is true only for nodes
		/// that are groups in the grouping hierarchy; CalculateLayout puts the caller's provider
		/// back at the end.
		/// </summary>
		private void ReplaceGroupDpData(LayoutGraph graph) {
			INodeMap groupMap = Maps.CreateHashedNodeMap();
			GraphGrouping grouping = new GraphGrouping(graph);
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				groupMap.SetBool(node, grouping.IsGroupNodeInHierarchy(node));
			}
			grouping.Dispose();
			graph.AddDataProvider(GroupingKeys.GroupDpKey, groupMap);
		}

		[NotNull]
		public virtual MultiPageLayoutResult CalculateLayout([NotNull] LayoutGraph graph) {
			if (graph.GetDataProvider(NodeIdDpKey) == null) {
				throw new ArgumentException("DataProvider NODE_ID_DPKEY is not registered!");
			}
			if (graph.GetDataProvider(EdgeIdDpKey) == null) {
				throw new ArgumentException("DataProvider EDGE_ID_DPKEY is not registered!");
			}
			if (graph.GetDataProvider(NodeLabelIdDpKey) == null) {
				throw new ArgumentException("DataProvider NODE_LABEL_ID_DPKEY is not registered!");
			}
			if (graph.GetDataProvider(EdgeLabelIdDpKey) == null) {
				throw new ArgumentException("DataProvider EDGE_LABEL_ID_DPKEY is not registered!");
			}
			if (graph.IsEmpty()) {
				return new MultiPageLayoutResult();
			}
			IDataProvider groupDp = graph.GetDataProvider(GroupingKeys.GroupDpKey);
			if (groupDp != null) {
				ReplaceGroupDpData(graph);
			}
			Initialize(graph);
			TrivialPagePartitioner partitioner = new TrivialPagePartitioner(this);
			if (!partitioner.IsApplicable(originalGraph)) {
				CreatePages();
				ReducePageCount();
				CombineAndCleanUpPages();
			} else {
				pages = partitioner.CalculatePages(originalGraph);
			}
			FinishPages();
			MultiPageLayoutResult result = new MultiPageLayoutResult(pages, context);
			pages = null;
			context = null;
			if (groupDp != null) {
				graph.AddDataProvider(GroupingKeys.GroupDpKey, groupDp);
			}
			return result;
		}

		/// <summary>
		/// Pages untouched by merges keep their layout. A changed page is copied without remapping
		/// ids, given its group data and laid out again; the copy replaces the page only if it
		/// fits, and only then are ids remapped to the copy's items. Page numbers are positions in
		/// the final list. Edges touching a proxy, other than connector and reference edges, are
		/// then typed as proxy edges, and all merge-time state is cleared.
		/// </summary>
		private void FinishPages() {
			ObjectArrayList result = new ObjectArrayList();
			for (int pageNo = 0; pageNo < pages.Count; pageNo++) {
				LayoutGraph page = (LayoutGraph)pages[pageNo];
				if (!changedPages.Contains(page)) {
					result.Add(page);
					for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
						((NodeInfo)context.GetNodeInfo(nc.Node)).pageNo = pageNo;
					}
				} else {
					LayoutGraph copy = CopyGraph(page);
					CopyGroupData(page, copy);
					ApplyCoreLayout(copy);
					if (!FitsOnPage(copy)) {
						result.Add(page);
						for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
							((NodeInfo)context.GetNodeInfo(nc.Node)).pageNo = pageNo;
						}
					} else {
						page = copy;
						result.Add(page);
						for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
							NodeInfo nodeInfo = (NodeInfo)context.GetNodeInfo(nc.Node);
							context.MapItem(nodeInfo.pageNode, nodeInfo.Id);
							nodeInfo.pageNo = pageNo;
						}
						for (IEdgeCursor ec = page.GetEdgeCursor(); ec.Ok; ec.Next()) {
							EdgeInfo edgeInfo = (EdgeInfo)context.GetEdgeInfo(ec.Edge);
							context.MapItem(edgeInfo.pageEdge, edgeInfo.Id);
						}
					}
				}
				for (IEdgeCursor ec = page.GetEdgeCursor(); ec.Ok; ec.Next()) {
					Edge edge = ec.Edge;
					EdgeInfo edgeInfo = (EdgeInfo)context.GetEdgeInfo(edge);
					INodeInfo sourceInfo = context.GetNodeInfo(edge.Source);
					INodeInfo targetInfo = context.GetNodeInfo(edge.Target);
					if ((sourceInfo.Type == NodeType.Proxy || targetInfo.Type == NodeType.Proxy)
						&& edgeInfo.Type != EdgeType.Connector && edgeInfo.Type != EdgeType.ProxyReference) {
						edgeInfo.type = (sbyte)EdgeType.Proxy;
					}
				}
			}
			pages = result;
			pageGroupIds = null;
			changedPages = null;
			pageBounds = null;
			parentIds = null;
			groupInsets = null;
		}

		/// <summary>
		/// Deletes groups without children bottom-up: counts each group's children, removes every
		/// empty one, and when that leaves its parent with zero children the parent joins the work
		/// list. Example: group A holding only the empty group B has count 1; removing B drops A to
		/// 0, so A is removed too.
		/// </summary>
		internal virtual void RemoveEmptyGroupNodes(LayoutGraph graph) {
			if (graph.IsEmpty() || !GraphGrouping.IsGrouped(graph)) {
				return;
			}
			GraphGrouping grouping = new GraphGrouping(graph);
			NodeList emptyGroups = new NodeList();
			INodeMap childCounts = Maps.CreateHashedNodeMap();
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				if (!grouping.IsGroupNode(node)) {
					continue;
				}
				int childCount = grouping.GetChildren(node).Count;
				childCounts.SetInt(node, childCount);
				if (childCount == 0) {
					emptyGroups.Add(node);
				}
			}
			while (!emptyGroups.IsEmpty()) {
				Node group = emptyGroups.PopNode();
				Node parent = grouping.GetParent(group);
				if (parent != null) {
					int remaining = childCounts.GetInt(parent) - 1;
					childCounts.SetInt(parent, remaining);
					if (remaining == 0) {
						emptyGroups.Add(parent);
					}
				}
				graph.RemoveNode(group);
			}
			grouping.Dispose();
		}

		/// <summary>
		/// Finds both connectors of one bundle on the same page and joins them into direct edges.
		/// The visited map stores page index plus one for each connector, so a partner holding that
		/// value was seen earlier on this very page, while 0 means unseen. The node list is copied
		/// because CombineConnectors removes nodes. Time is checked after each connector; on
		/// timeout, empty groups of the current page are still removed before returning.
		/// </summary>
		private void RemoveConnectorPairs(ObjectArrayList pageList, long duration) {
			long start = TimeUtil.CurrentTimeMillis();
			INodeMap visited = Maps.CreateHashedNodeMap();
			for (int i = 0; i < pageList.Count; i++) {
				LayoutGraph page = (LayoutGraph)pageList[i];
				bool changed = false;
				for (INodeCursor nc = new NodeList(page.GetNodeCursor()).Nodes(); nc.Ok; nc.Next()) {
					Node node = nc.Node;
					NodeInfo info = (NodeInfo)context.GetNodeInfo(node);
					if (info.Type != NodeType.Connector) {
						continue;
					}
					Node partner = context.GetPageNode(info.referencingNodeId);
					if (visited.GetInt(partner) == i + 1) {
						context.SetPageGraph(page);
						if (CombineConnectors(partner, node, GetRepresentedEdgeIds(node), context)) {
							changedPages.Add(page);
							changed = true;
						}
					}
					visited.SetInt(node, i + 1);
					if (!HasTimeLeft(start, duration)) {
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
		/// The represented edge ids of all edges at a connector, that is, of the original edges its
		/// bundle carries.
		/// </summary>
		private YList GetRepresentedEdgeIds(Node connector) {
			YList ids = new YList();
			for (IEdgeCursor ec = connector.Edges(); ec.Ok; ec.Next()) {
				EdgeInfo info = (EdgeInfo)context.GetEdgeInfo(ec.Edge);
				ids.Add(info.representedEdgeId);
			}
			return ids;
		}

		/// <summary>
		/// Replaces the two connectors by direct edges between their neighbors and routes only
		/// those new edges inside a page-sized rectangle centred on the rest of the page. Example:
		/// the rest centred at (400, 300) with a 1000 by 1000 page gives an area from (-100, -200)
		/// of size 1000 by 1000. Overrides return whether the page changed.
		/// </summary>
		protected virtual bool CombineConnectors([NotNull] Node connector1, [NotNull] Node connector2, [NotNull] YList originalEdgeIds, [NotNull] LayoutContext context) {
			LayoutGraph graph = context.Graph;
			ObjectHashSet newEdges = new ObjectHashSet((ICollection<object>)ReplaceConnectors(connector1, connector2, graph, true));
			Rectangle2D bounds = GetBounds(graph, (IDataProvider)null, (IDataProvider)new ContainedEdgesProvider(newEdges));
			YPoint center = new YPoint(bounds.CenterX, bounds.CenterY);
			YRectangle area = new YRectangle(center.X - maximumPageSize.Width * 0.5, center.Y - maximumPageSize.Height * 0.5, maximumPageSize.Width, maximumPageSize.Height);
			IDataProvider edgesToRoute = new EdgesToRouteProvider(newEdges);
			this.context.SetPageGraph(graph);
			RouteEdges(graph, edgesToRoute, area);
			return true;
		}

		/// <summary>
		/// Pages with at most two non-group nodes, or three of which one is a proxy reference, fit
		/// regardless of size, which is what ends the recursive splitting; counting stops after
		/// four nodes. Larger pages fit when their bounding box is within the maximum size in both
		/// dimensions, and that box is cached in pageBounds as a side effect.
		/// </summary>
		internal virtual bool FitsOnPage(LayoutGraph page) {
			int nodeCount = 0;
			int proxyReferenceCount = 0;
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok && nodeCount <= 3; nc.Next()) {
				INodeInfo info = context.GetNodeInfo(nc.Node);
				if (info.Type == NodeType.Group) {
					continue;
				}
				nodeCount++;
				if (info.Type == NodeType.ProxyReference) {
					proxyReferenceCount++;
				}
			}
			if (nodeCount <= 2 || (nodeCount == 3 && proxyReferenceCount > 0)) {
				return true;
			}
			Rectangle2D bounds = LayoutGraphUtilities.GetBoundingBox(page, page.GetNodeCursor(), page.GetEdgeCursor(), true);
			pageBounds[page] = bounds;
			return bounds.Width <= maximumPageSize.Width && bounds.Height <= maximumPageSize.Height;
		}

		/// <summary>
		/// Four passes, each merging only pages under 80 percent filled along the joining
		/// direction: stacked, then side by side, both requiring the shorter cross extent to be at
		/// least 80 percent of the longer one, then both again with no such ratio.
		/// </summary>
		internal virtual void CombinePages(ObjectArrayList pageList) {
			CombinePages(false, 0.8, 0.8, pageList);
			CombinePages(true, 0.8, 0.8, pageList);
			CombinePages(false, 0.8, 0d, pageList);
			CombinePages(true, 0.8, 0d, pageList);
		}

		/// <summary>
		/// Joins small pages linked through connectors, stacked first, then side by side, with no
		/// side ratio required.
		/// </summary>
		private void CombineConnectedPages(bool connectorsOnly, ObjectArrayList pageList) {
			CombineConnectedPages(false, 0.8, 0d, connectorsOnly, pageList);
			CombineConnectedPages(true, 0.8, 0d, connectorsOnly, pageList);
		}

		/// <summary>
		/// Candidates are pages below maxFill in the joining direction, largest first in the other
		/// dimension. Each candidate but the last is tried against the candidate pages it links to,
		/// through connectors only when connectorsOnly is set; the first merge that fits restarts
		/// the search on a freshly computed candidate list, and the loop ends after a pass without
		/// a merge. Cluster ids are recorded only under strict separation; otherwise lookups give
		/// null and every pair is compatible.
		/// </summary>
		private void CombineConnectedPages(bool horizontal, double maxFill, double minRatio, bool connectorsOnly, ObjectArrayList pageList) {
			ObjectArrayList candidates = GetSmallPages(horizontal, maxFill, pageList);
			ObjectHashMap clusterIds = new ObjectHashMap();
			if (strictClusterSeparation) {
				for (IIterator it = candidates.Iterator(); it.HasNext();) {
					LayoutGraph page = (LayoutGraph)it.Next();
					clusterIds[page] = GetClusterId(page);
				}
			}
			ObjectHashSet candidateSet = new ObjectHashSet((ICollection<object>)candidates);
			bool merged = true;
			while (merged && !candidates.IsEmpty()) {
				merged = false;
				for (int m = 0; !merged && m < candidates.Count - 1; m++) {
					LayoutGraph page = (LayoutGraph)candidates[m];
					ObjectArrayList connected = GetConnectedPages(page, horizontal, candidateSet, connectorsOnly);
					object clusterId = clusterIds[page];
					for (int q = 0; !merged && q < connected.Count; q++) {
						LayoutGraph other = (LayoutGraph)connected[q];
						object otherClusterId = clusterIds[other];
						if (!AreClustersCompatible(clusterId, otherClusterId)) {
							continue;
						}
						LayoutGraph mergedPage = TryMerge(page, other, horizontal, minRatio);
						if (mergedPage == null) {
							continue;
						}
						DisposePage(page, pageList);
						DisposePage(other, pageList);
						pageList.Add(mergedPage);
						changedPages.Add(mergedPage);
						merged = true;
						if (strictClusterSeparation) {
							// The merged page takes the first non-null of the two cluster ids, so
							// later passes still compare it.
							clusterIds[mergedPage] = clusterId != null ? clusterId : otherClusterId;
						}
					}
				}
				candidates = GetSmallPages(horizontal, maxFill, pageList);
				candidateSet = new ObjectHashSet((ICollection<object>)candidates);
			}
		}

		/// <summary>
		/// Clears the infos of all nodes, edges and their labels, drops the page from the given
		/// list, changedPages, the bounds cache and the group ids, and empties the graph. Pass null
		/// as list when the caller keeps its own page collection, as CombinePagesByQueue does.
		/// </summary>
		private void DisposePage(LayoutGraph page, ObjectArrayList pageList) {
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				context.SetInfo(nc.Node, (INodeInfo)null);
				INodeLabelLayout[] labels = page.GetNodeLabelLayout(node);
				for (int i = 0; i < labels.Length; i++) {
					context.SetInfo(labels[i], (INodeLabelInfo)null);
				}
			}
			for (IEdgeCursor ec = page.GetEdgeCursor(); ec.Ok; ec.Next()) {
				Edge edge = ec.Edge;
				context.SetInfo(edge, (IEdgeInfo)null);
				IEdgeLabelLayout[] labels = page.GetEdgeLabelLayout(edge);
				for (int i = 0; i < labels.Length; i++) {
					context.SetInfo(labels[i], (IEdgeLabelInfo)null);
				}
			}
			if (pageList != null) {
				pageList.Remove(page);
			}
			changedPages.Remove(page);
			pageBounds.Remove(page);
			if (pageGroupIds != null) {
				pageGroupIds.Remove(page);
			}
			page.Clear();
		}

		/// <summary>
		/// Same loop as CombineConnectedPages, but every later candidate is a partner for an
		/// earlier one, whether the two pages are linked or not.
		/// </summary>
		private void CombinePages(bool horizontal, double maxFill, double minRatio, ObjectArrayList pageList) {
			ObjectArrayList candidates = GetSmallPages(horizontal, maxFill, pageList);
			ObjectHashMap clusterIds = new ObjectHashMap();
			if (strictClusterSeparation) {
				for (IIterator it = candidates.Iterator(); it.HasNext();) {
					LayoutGraph page = (LayoutGraph)it.Next();
					clusterIds[page] = GetClusterId(page);
				}
			}
			bool merged = true;
			while (merged && !candidates.IsEmpty()) {
				merged = false;
				for (int l = 0; !merged && l < candidates.Count - 1; l++) {
					LayoutGraph page = (LayoutGraph)candidates[l];
					object clusterId = clusterIds[page];
					for (int o = l + 1; !merged && o < candidates.Count; o++) {
						LayoutGraph other = (LayoutGraph)candidates[o];
						object otherClusterId = clusterIds[other];
						if (!AreClustersCompatible(clusterId, otherClusterId)) {
							continue;
						}
						LayoutGraph mergedPage = TryMerge(page, other, horizontal, minRatio);
						if (mergedPage == null) {
							continue;
						}
						DisposePage(page, pageList);
						DisposePage(other, pageList);
						pageList.Add(mergedPage);
						changedPages.Add(mergedPage);
						merged = true;
						if (strictClusterSeparation) {
							clusterIds[mergedPage] = clusterId != null ? clusterId : otherClusterId;
						}
					}
				}
				candidates = GetSmallPages(horizontal, maxFill, pageList);
			}
		}

		/// <summary>
		/// Rejects the pair when the joined extent plus a 50 unit gap exceeds the page, or when the
		/// shorter cross extent divided by the longer is below minRatio. Example: widths 400 and
		/// 500 on a 1000 wide page give 950 and pass; heights 300 and 500 give 0.6, rejected at
		/// minRatio 0.8 but accepted at 0. Two zero extents give NaN, which the negated tests
		/// reject at any ratio.
		/// </summary>
		private LayoutGraph TryMerge(LayoutGraph page1, LayoutGraph page2, bool horizontal, double minRatio) {
			double ratio;
			if (horizontal) {
				if (!(GetWidth(page1) + GetWidth(page2) + 50d <= maximumPageSize.Width)) {
					return null;
				}
				if (GetHeight(page1) < GetHeight(page2)) {
					ratio = GetHeight(page1) / GetHeight(page2);
				} else {
					ratio = GetHeight(page2) / GetHeight(page1);
				}
			} else {
				if (!(GetHeight(page1) + GetHeight(page2) + 50d <= maximumPageSize.Height)) {
					return null;
				}
				if (GetWidth(page1) < GetWidth(page2)) {
					ratio = GetWidth(page1) / GetWidth(page2);
				} else {
					ratio = GetWidth(page2) / GetWidth(page1);
				}
			}
			if (!(ratio >= minRatio)) {
				return null;
			}
			return MergePages(page1, page2, horizontal);
		}

		/// <summary>
		/// Moves page1 so its box starts at the origin and copies it, then moves page2 past page1
		/// by its extent plus 50, rounded up, and copies it into the same graph; the copier maps
		/// ids to the copies. Both sources stay moved, and the callers dispose them. The cached
		/// bounds of the result are the integer box covering both. Example: page1 400.2 wide joined
		/// sideways puts page2 at x 451.
		/// </summary>
		private LayoutGraph MergePages(LayoutGraph page1, LayoutGraph page2, bool horizontal) {
			LayoutGraph merged = new DefaultLayoutGraph();
			GraphCopier copier = new GraphCopier(new PageCopyFactory(this, true));
			YPoint location1 = GetLocation(page1);
			LayoutGraphUtilities.MoveSubgraph(page1, page1.GetNodeCursor(), -location1.X, -location1.Y);
			copier.Copy((Graph)page1, (Graph)merged);
			YPoint location2 = GetLocation(page2);
			YPoint offset;
			Rectangle bounds;
			if (horizontal) {
				offset = new YPoint(Math.Ceiling(GetWidth(page1) + 50d), 0d);
				bounds = new Rectangle(0, 0, (int)Math.Ceiling(GetWidth(page1) + GetWidth(page2) + 50d), (int)Math.Ceiling(Math.Max(GetHeight(page1), GetHeight(page2))));
			} else {
				offset = new YPoint(0d, Math.Ceiling(GetHeight(page1) + 50d));
				bounds = new Rectangle(0, 0, (int)Math.Ceiling(Math.Max(GetWidth(page1), GetWidth(page2))), (int)Math.Ceiling(GetHeight(page1) + GetHeight(page2) + 50d));
			}
			LayoutGraphUtilities.MoveSubgraph(page2, page2.GetNodeCursor(), offset.X - location2.X, offset.Y - location2.Y);
			copier.Copy((Graph)page2, (Graph)merged);
			MergeGroupData(merged, page1, page2);
			pageBounds[merged] = bounds;
			return merged;
		}

		/// <summary>
		/// Bounds are computed once per page and reused; FitsOnPage overwrites the entry,
		/// MergePages stores it for new pages and DisposePage removes it.
		/// </summary>
		private Rectangle2D GetPageBounds(LayoutGraph page) {
			Rectangle2D bounds = (Rectangle2D)pageBounds[page];
			if (bounds == null) {
				bounds = LayoutGraphUtilities.GetBoundingBox(page, page.GetNodeCursor(), page.GetEdgeCursor(), true);
				pageBounds[page] = bounds;
			}
			return bounds;
		}

		private YPoint GetLocation(LayoutGraph page) {
			Rectangle2D bounds = GetPageBounds(page);
			return new YPoint(bounds.X, bounds.Y);
		}

		private double GetWidth(LayoutGraph page) {
			return GetPageBounds(page).Width;
		}

		private double GetHeight(LayoutGraph page) {
			return GetPageBounds(page).Height;
		}

		/// <summary>
		/// A page qualifies when its extent along the joining direction divided by the page's is
		/// below maxFill. Example: with maxFill 0.8 on a 1000 wide page, a page 790 wide qualifies
		/// and one 800 wide does not. The result is sorted by decreasing extent in the other
		/// dimension.
		/// </summary>
		private ObjectArrayList GetSmallPages(bool horizontal, double maxFill, ObjectArrayList pageList) {
			ObjectArrayList result = new ObjectArrayList();
			for (int i = 0; i < pageList.Count; i++) {
				LayoutGraph page = (LayoutGraph)pageList[i];
				if (horizontal) {
					if (GetWidth(page) / maximumPageSize.Width < maxFill) {
						result.Add(page);
					}
				} else if (GetHeight(page) / maximumPageSize.Height < maxFill) {
					result.Add(page);
				}
			}
			ListUtil.Sort((IList<object>)result, (IComparer<object>)new PageSizeComparer(this, horizontal));
			return result;
		}

		/// <summary>
		/// Follows the referencingNodeId of every node, or of connectors only when connectorsOnly
		/// is set, and collects each other page once if it is among the candidates; sorted like
		/// GetSmallPages.
		/// </summary>
		private ObjectArrayList GetConnectedPages(LayoutGraph page, bool horizontal, ObjectHashSet candidates, bool connectorsOnly) {
			ObjectHashSet seen = new ObjectHashSet();
			ObjectArrayList result = new ObjectArrayList();
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				NodeInfo info = (NodeInfo)context.GetNodeInfo(nc.Node);
				Node referencingNode = context.GetPageNode(info.referencingNodeId);
				if (referencingNode == null) {
					continue;
				}
				if (connectorsOnly && info.Type != NodeType.Connector) {
					continue;
				}
				Graph other = referencingNode.Graph;
				if ((object)other == (object)page || !candidates.Contains(other) || seen.Contains(other)) {
					continue;
				}
				result.Add(other);
				seen.Add(other);
			}
			ListUtil.Sort((IList<object>)result, (IComparer<object>)new ConnectedPageSizeComparer(this, horizontal));
			return result;
		}

		/// <summary>
		/// For every non-group original node, builds its own page with connectors for the edges
		/// leaving it and its group nodes, and lays it out. A page that fits is kept, in its
		/// cluster's list when the node has a cluster id. Otherwise the node's neighbors move to a
		/// proxy page and both pages are split until they fit. After all pages exist their
		/// connectors are paired, and each cluster's pages are combined among themselves before
		/// joining the page list.
		/// </summary>
		private void CreatePages() {
			YList clusterIds = new YList();
			ObjectHashMap clusterPages = new ObjectHashMap();
			GraphCopier copier = new GraphCopier(new PageCopyFactory(this, true));
			ObjectArrayList allPages = new ObjectArrayList();
			for (INodeCursor nc = originalGraph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				NodeInfo info = (NodeInfo)context.GetNodeInfo(node);
				if (info.Type == NodeType.Group) {
					continue;
				}
				LayoutGraph page = CreatePageForNode(node, copier);
				CreateConnectors(page);
				AddGroupNodes(page);
				ApplyCoreLayout(page);
				if (FitsOnPage(page)) {
					if (info.clusterId == null) {
						pages.Add(page);
					} else {
						if (!clusterPages.ContainsKey(info.clusterId)) {
							clusterPages[info.clusterId] = new ObjectArrayList();
							clusterIds.Add(info.clusterId);
						}
						((ObjectArrayList)clusterPages[info.clusterId]).Add(page);
					}
					allPages.Add(page);
				} else {
					// Level 0 marks the node itself as the preferred copy when MergePages later
					// finds several nodes standing for it.
					Node pageNode = context.GetPageNode(info.Id);
					((NodeInfo)context.GetNodeInfo(pageNode)).proxyLevel = 0;
					Node proxy = SeparateNode(page, pageNode);
					ObjectArrayList splitPages = new ObjectArrayList();
					splitPages.AddAll(SplitPage((LayoutGraph)proxy.Graph, pageNode, context.GetNodeId(proxy)));
					AddGroupNodes(page);
					ApplyCoreLayout(page);
					splitPages.AddAll(SplitPage(page, info.Id));
					// For a clustered node only its own page goes to the cluster list; the other
					// split pages are combined here with no own time limit and added to the
					// general list.
					if (info.clusterId != null) {
						LayoutGraph nodePage = (LayoutGraph)context.GetPageNode(info.Id).Graph;
						allPages.Add(nodePage);
						splitPages.Remove(nodePage);
						if (!clusterPages.ContainsKey(info.clusterId)) {
							clusterPages[info.clusterId] = new ObjectArrayList();
							clusterIds.Add(info.clusterId);
						}
						((ObjectArrayList)clusterPages[info.clusterId]).Add(nodePage);
					}
					if (HasTimeLeft()) {
						CombinePagesByQueue(splitPages, long.MaxValue, false, false, 2);
					}
					pages.AddAll(splitPages);
					allPages.AddAll(splitPages);
				}
			}
			// Pairing waits until every page exists, because the two connectors of a bundle are
			// created on different pages.
			LinkConnectors(allPages);
			// Cluster pages are merged in groups of four, then two, then pairwise with incremental
			// placement, then by links and by size, and finally connector pairs are removed, all
			// without leaving the cluster.
			for (IIterator it = clusterIds.Iterator(); it.HasNext();) {
				ObjectArrayList clusterPageList = (ObjectArrayList)clusterPages[it.Next()];
				CombinePagesByQueue(clusterPageList, GetRemainingTime(), false, false, 4);
				CombinePagesByQueue(clusterPageList, GetRemainingTime(), false, false, 2);
				CombinePagesByQueue(clusterPageList, GetRemainingTime(), true, false, 2);
				CombineConnectedPages(false, clusterPageList);
				CombinePages(clusterPageList);
				RemoveConnectorPairs(clusterPageList, GetRemainingTime());
				pages.AddAll(clusterPageList);
			}
		}

		/// <summary>
		/// Splits nodes into two halves, alternating, taking nodes with incoming edges first; the
		/// counter starts at 1, so the first node goes to the second half. Example: in-edge nodes
		/// a, b, c and source d give second half a, c and first half b, d.
		/// </summary>
		private NodeList[] SplitNodes(NodeList nodes) {
			NodeList[] result = new NodeList[2];
			result[0] = new NodeList();
			result[1] = new NodeList();
			NodeList withInEdges = new NodeList();
			NodeList withoutInEdges = new NodeList();
			for (INodeCursor nc = nodes.Nodes(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				if (node.InDegree() <= 0) {
					withoutInEdges.Add(node);
				} else {
					withInEdges.Add(node);
				}
			}
			int index = 1;
			for (INodeCursor nc = withInEdges.Nodes(); nc.Ok; nc.Next()) {
				result[index % 2].Add(nc.Node);
				index++;
			}
			for (INodeCursor nc = withoutInEdges.Nodes(); nc.Ok; nc.Next()) {
				result[index % 2].Add(nc.Node);
				index++;
			}
			return result;
		}

		/// <summary>
		/// Moves every node other than node to a new page where a proxy takes node's place: each of
		/// their edges gets a proxy edge to the proxy, the new page gets group nodes and is laid
		/// out, and the moved nodes are removed from page. With reference nodes on, page keeps node
		/// plus a reference node tied to it. The returned node is the proxy's copy on the new page.
		/// </summary>
		private Node SeparateNode(LayoutGraph page, Node node) {
			RemoveGroupNodes(page);
			NodeList others = new NodeList();
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				if ((object)nc.Node != (object)node) {
					others.Add(nc.Node);
				}
			}
			Node proxy = CreateProxyNode(page, node);
			Node referenceNode;
			if (CreateProxyReferenceNodes) {
				referenceNode = CreateProxyReferenceNode(page, proxy);
			} else {
				referenceNode = null;
				INodeInfo info = context.GetNodeInfo(node);
				((NodeInfo)context.GetNodeInfo(proxy)).referencingNodeId = info.Id;
			}
			for (INodeCursor nc = others.Nodes(); nc.Ok; nc.Next()) {
				Node other = nc.Node;
				// Edges are listed first because new proxy edges are added to these nodes during
				// the loop.
				for (IEdgeCursor ec = new EdgeList(other.Edges()).Edges(); ec.Ok; ec.Next()) {
					CreateProxyEdge(page, proxy, other, ec.Edge, node);
				}
			}
			others.Add(proxy);
			if (referenceNode != null) {
				CreateProxyReferenceEdge(page, referenceNode, node, proxy);
			}
			LayoutGraph subgraph = CreateSubgraph(page, others, true);
			AddGroupNodes(subgraph);
			ApplyCoreLayout(subgraph);
			for (INodeCursor nc = others.Nodes(); nc.Ok; nc.Next()) {
				page.RemoveNode(nc.Node);
			}
			return context.GetPageNode(proxy);
		}

		private ObjectArrayList SplitPage(LayoutGraph page, Node node, object id) {
			if (FitsOnPage(page)) {
				return new ObjectArrayList() { page };
			}
			RemoveGroupNodes(page);
			NodeList connectors = new NodeList();
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				NodeInfo info = (NodeInfo)context.GetNodeInfo(nc.Node);
				if (info.Type == NodeType.Connector) {
					connectors.Add(info.pageNode);
				}
			}
			LayoutGraph nodePage = (LayoutGraph)node.Graph;
			Node idNode = context.GetPageNode(id);
			Node proxy = CreateProxyNode(page, idNode);
			Node referenceNode;
			if (CreateProxyReferenceNodes) {
				referenceNode = CreateProxyReferenceNode(nodePage, proxy);
			} else {
				referenceNode = null;
				NodeInfo nodeInfo = (NodeInfo)context.GetNodeInfo(node);
				((NodeInfo)context.GetNodeInfo(proxy)).referencingNodeId = nodeInfo.Id;
			}
			NodeList[] parts = SplitNodes(connectors);
			parts[0].Add(idNode);
			for (INodeCursor nc = parts[1].Nodes(); nc.Ok; nc.Next()) {
				Node partNode = nc.Node;
				for (IEdgeCursor ec = new EdgeList(partNode.Edges()).Edges(); ec.Ok; ec.Next()) {
					CreateProxyEdge(page, proxy, partNode, ec.Edge, idNode);
				}
			}
			parts[1].Add(proxy);
			if (referenceNode != null) {
				CreateProxyReferenceEdge(nodePage, referenceNode, node, proxy);
			}
			ObjectArrayList result = new ObjectArrayList();
			LayoutGraph first = CreateSubgraph(page, parts[0], true);
			AddGroupNodes(first);
			ApplyCoreLayout(first);
			result.AddAll(SplitPage(first, node, id));
			LayoutGraph second = CreateSubgraph(page, parts[1], true);
			AddGroupNodes(second);
			ApplyCoreLayout(second);
			result.AddAll(SplitPage(second, node, (object)proxy));
			return result;
		}

		private ObjectArrayList SplitPage(LayoutGraph page, object id) {
			if (FitsOnPage(page)) {
				return new ObjectArrayList() { page };
			}
			RemoveGroupNodes(page);
			NodeList connectors = new NodeList();
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				INodeInfo info = context.GetNodeInfo(node);
				if (info.Type == NodeType.Connector || info.Type == NodeType.ProxyReference) {
					connectors.Add(node);
				}
			}
			Node idNode = context.GetPageNode(id);
			Node proxy = CreateProxyNode(page, idNode);
			Node referenceNode;
			if (CreateProxyReferenceNodes) {
				referenceNode = CreateProxyReferenceNode(page, proxy);
			} else {
				referenceNode = null;
				((NodeInfo)context.GetNodeInfo(proxy)).referencingNodeId = id;
			}
			int proxyLevel = ((NodeInfo)context.GetNodeInfo(idNode)).proxyLevel;
			((NodeInfo)context.GetNodeInfo(proxy)).proxyLevel = proxyLevel + 1;
			NodeList[] parts = SplitNodes(connectors);
			parts[0].Add(idNode);
			if (referenceNode != null) {
				parts[0].Add(referenceNode);
			}
			for (INodeCursor nc = parts[1].Nodes(); nc.Ok; nc.Next()) {
				Node partNode = nc.Node;
				for (IEdgeCursor ec = new EdgeList(partNode.Edges()).Edges(); ec.Ok; ec.Next()) {
					CreateProxyEdge(page, proxy, partNode, ec.Edge, idNode);
				}
			}
			parts[1].Add(proxy);
			if (referenceNode != null) {
				CreateProxyReferenceEdge(page, referenceNode, idNode, proxy);
			}
			ObjectArrayList result = new ObjectArrayList();
			LayoutGraph first = CreateSubgraph(page, parts[0], true);
			AddGroupNodes(first);
			ApplyCoreLayout(first);
			result.AddAll(SplitPage(first, id));
			LayoutGraph second = CreateSubgraph(page, parts[1], true);
			AddGroupNodes(second);
			ApplyCoreLayout(second);
			result.AddAll(SplitPage(second, (object)proxy));
			return result;
		}

		/// <summary>
		/// Pairs connectors with equal bundle keys across all pages and points each one's
		/// referencingNodeId at the other's id.
		/// </summary>
		private void LinkConnectors(ObjectArrayList pageList) {
			ObjectHashMap connectorsByBundle = new ObjectHashMap();
			for (int i = 0; i < pageList.Count; i++) {
				for (INodeCursor nc = ((LayoutGraph)pageList[i]).GetNodeCursor(); nc.Ok; nc.Next()) {
					NodeInfo info = (NodeInfo)context.GetNodeInfo(nc.Node);
					if (info.Type != NodeType.Connector) {
						continue;
					}
					Node partner = (Node)connectorsByBundle[info.bundleKey];
					if (partner == null) {
						connectorsByBundle[info.bundleKey] = info.pageNode;
					} else {
						NodeInfo partnerInfo = (NodeInfo)context.GetNodeInfo(partner);
						partnerInfo.referencingNodeId = info.Id;
						info.referencingNodeId = partnerInfo.Id;
					}
				}
			}
		}

		[NotNull]
		public virtual YDimension MaximumPageSize {
			get {
				return maximumPageSize;
			}
			set {
				if (value == null || value.Width <= 0d || value.Height <= 0d) {
					throw new ArgumentException("Invalid maximum page size: " + value);
				}
				maximumPageSize = value;
			}
		}

		/// <summary>
		/// True only when the graph is grouped and at least one node is marked as a group.
		/// </summary>
		private bool HasGroupNodes(LayoutGraph graph) {
			if (!GraphGrouping.IsGrouped(graph)) {
				return false;
			}
			IDataProvider groupDp = graph.GetDataProvider(GroupingKeys.GroupDpKey);
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				if (groupDp.GetBool(nc.Node)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Grouping is switched on only if the mode is not IgnoreGroups and the input has a group
		/// node. Then every original node id is recorded with its parent group id, and insets are
		/// stored for each parent when a provider exists. Otherwise the three maps are null, which
		/// turns all group handling off.
		/// </summary>
		private void InitGrouping() {
			if (groupMode != (sbyte)GroupingPolicy.IgnoreGroups && HasGroupNodes(originalGraph)) {
				parentIds = new ObjectHashMap();
				groupInsets = new ObjectHashMap();
				pageGroupIds = new ObjectHashMap();
				GraphGrouping grouping = new GraphGrouping(originalGraph);
				IDataProvider insetsDp = originalGraph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
				for (INodeCursor nc = originalGraph.GetNodeCursor(); nc.Ok; nc.Next()) {
					Node node = nc.Node;
					object id = context.GetNodeId(node);
					Node parent = grouping.GetParent(node);
					object parentId = parent != null ? context.GetNodeId(parent) : null;
					parentIds[id] = parentId;
					if (parentId != null && insetsDp != null) {
						groupInsets[parentId] = (Insets)insetsDp.Get(parent);
					}
				}
				grouping.Dispose();
				return;
			}
			parentIds = null;
			groupInsets = null;
			pageGroupIds = null;
		}

		/// <summary>
		/// Goes negative once the budget is exceeded; long.MaxValue is returned as is so that
		/// unlimited stays unlimited.
		/// </summary>
		private long GetRemainingTime() {
			if (maximumDuration == long.MaxValue) {
				return long.MaxValue;
			}
			return maximumDuration - (TimeUtil.CurrentTimeMillis() - startTime);
		}

		private bool HasTimeLeft() {
			return HasTimeLeft(startTime, maximumDuration);
		}

		/// <summary>
		/// Strictly less, so a duration of zero allows nothing.
		/// </summary>
		private bool HasTimeLeft(long start, long duration) {
			return TimeUtil.CurrentTimeMillis() - start < duration;
		}

		/// <summary>
		/// Counts edge ends leaving the page: connectors and proxies add their own degree, and a
		/// proxy reference adds the degree of the proxy it points to. MergeQueue uses this as node
		/// weight.
		/// </summary>
		internal int CountExternalEdges(LayoutGraph page) {
			int count = 0;
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				NodeInfo info = (NodeInfo)context.GetNodeInfo(node);
				if (info.Type == NodeType.Connector || info.Type == NodeType.Proxy) {
					count += node.Degree();
				} else if (info.Type == NodeType.ProxyReference) {
					Node referencingNode = context.GetPageNode(info.referencingNodeId);
					count += referencingNode.Degree();
				}
			}
			return count;
		}

		/// <summary>
		/// 25 points per original group present on both pages, capped at maximum. Example: three
		/// shared groups and maximum 100 give 75; five give 100. Zero when grouping is off.
		/// </summary>
		internal int GetSharedGroupWeight(Graph page1, Graph page2, int maximum) {
			if (pageGroupIds == null) {
				return 0;
			}
			ObjectHashSet groups1 = (ObjectHashSet)pageGroupIds[page1];
			ObjectHashSet groups2 = (ObjectHashSet)pageGroupIds[page2];
			ObjectHashSet smaller = groups1.Count < groups2.Count ? groups1 : groups2;
			ObjectHashSet larger = groups1.Count >= groups2.Count ? groups1 : groups2;
			int shared = 0;
			for (IIterator it = smaller.Iterator(); it.HasNext();) {
				if (larger.Contains(it.Next())) {
					shared++;
				}
			}
			return Math.Min(maximum, shared * 25);
		}

		/// <summary>
		/// Twice value's share of total, times scale, rounded up. Example: value 3, total 10, scale
		/// 100 gives 60.
		/// </summary>
		internal static int ScaledWeight(int value, int total, int scale) {
			return (int)Math.Ceiling(scale * 2d * value / total);
		}

		/// <summary>
		/// Tries to fold each page of at most maximumSize nodes into a page it has connectors to.
		/// The tiny page's nodes, and their copies, are placed incrementally into the neighbor's
		/// layout, and new edges not touching them are routed. The merge is kept only if it fits
		/// and those nodes keep 5 units from other nodes. Pages merged away are skipped through
		/// queued, a result that is still tiny is queued again, and after one successful merge no
		/// further neighbor is tried.
		/// </summary>
		private void MergeTinyPages(int maximumSize, long duration) {
			long start = TimeUtil.CurrentTimeMillis();
			YList queue = new YList();
			for (IIterator it = pages.Iterator(); it.HasNext();) {
				LayoutGraph page = (LayoutGraph)it.Next();
				if (page.N() <= maximumSize) {
					queue.Add(page);
				}
			}
			ObjectHashSet queued = new ObjectHashSet((ICollection<object>)queue);
			while (!queue.IsEmpty() && HasTimeLeft(start, duration)) {
				LayoutGraph page = (LayoutGraph)queue.Pop();
				object clusterId = strictClusterSeparation ? GetClusterId(page) : null;
				if (!queued.Contains(page)) {
					continue;
				}
				YList neighbors = new YList();
				ObjectHashSet pageNodes = new ObjectHashSet();
				for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
					NodeInfo info = (NodeInfo)context.GetNodeInfo(nc.Node);
					if (info.Type == NodeType.Connector) {
						Node partner = context.GetPageNode(info.referencingNodeId);
						neighbors.Add(partner.Graph);
					}
					pageNodes.Add(info.pageNode);
				}
				for (IIterator it = neighbors.Iterator(); it.HasNext();) {
					LayoutGraph neighbor = (LayoutGraph)it.Next();
					object neighborClusterId = strictClusterSeparation ? GetClusterId(neighbor) : null;
					if (!AreClustersCompatible(clusterId, neighborClusterId) || ShareGroups(neighbor, page)) {
						continue;
					}
					NodeList removedNodes = new NodeList();
					EdgeList newEdges = new EdgeList();
					LayoutGraph merged = MergePages(neighbor, page, pageNodes, newEdges, removedNodes);
					context.SetPageGraph(merged);
					RouteNewEdges(newEdges, merged, pageNodes);
					LayoutIncrementally(merged, new IncrementalNodesProvider(pageNodes), context);
					if (!FitsOnPage(merged) || Overlaps(merged, pageNodes, 5d)) {
						continue;
					}
					DisposePage(neighbor, pages);
					queued.Remove(neighbor);
					DisposePage(page, pages);
					queued.Remove(page);
					pages.Add(merged);
					changedPages.Add(merged);
					if (merged.N() <= maximumSize) {
						queue.Add(merged);
						queued.Add(merged);
					}
					// Copies were made without remapping ids, so ids are bound to the merged
					// page's items only after acceptance; removedNodes are reference nodes on
					// other pages whose proxies merged away.
					RestoreIds(merged);
					for (INodeCursor nc = removedNodes.Nodes(); nc.Ok; nc.Next()) {
						Node removed = nc.Node;
						removed.Graph.RemoveNode(removed);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Only new edges with no end in fixedNodes are routed, inside the page's current bounding
		/// box; edges touching those nodes are not routed here.
		/// </summary>
		private void RouteNewEdges(EdgeList edges, LayoutGraph page, ObjectHashSet fixedNodes) {
			bool route = false;
			IEdgeMap edgesToRoute = Maps.CreateHashedEdgeMap();
			for (IEdgeCursor ec = edges.Edges(); ec.Ok; ec.Next()) {
				Edge edge = ec.Edge;
				if (fixedNodes.Contains(edge.Source) || fixedNodes.Contains(edge.Target)) {
					continue;
				}
				route = true;
				edgesToRoute.SetBool(edge, true);
			}
			if (route) {
				Rectangle2D box = page.GetBoundingBox();
				YRectangle area = new YRectangle(box.X, box.Y, box.Width, box.Height);
				RouteEdges(page, edgesToRoute, area);
			}
		}

		/// <summary>
		/// Override point for placing the nodes marked by incrementalNodesDP into an existing page
		/// layout; the default uses PlaceIncrementally and marks no edges.
		/// </summary>
		protected virtual void LayoutIncrementally([NotNull] LayoutGraph graph, [NotNull] IDataProvider incrementalNodesDP, [NotNull] LayoutContext context) {
			PlaceIncrementally(graph, incrementalNodesDP, (IDataProvider)null);
		}

		/// <summary>
		/// Binds every info id on this page to its page item here, which copying without id mapping
		/// had left on the old items.
		/// </summary>
		internal virtual void RestoreIds(LayoutGraph page) {
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				NodeInfo info = (NodeInfo)context.GetNodeInfo(nc.Node);
				context.MapItem(info.pageNode, info.id);
			}
			for (IEdgeCursor ec = page.GetEdgeCursor(); ec.Ok; ec.Next()) {
				EdgeInfo info = (EdgeInfo)context.GetEdgeInfo(ec.Edge);
				context.MapItem(info.pageEdge, info.Id);
			}
		}

		/// <summary>
		/// A node is left out if excludedNodes marks it; an edge if excludedEdges marks it or
		/// either end is left out. Null providers exclude nothing.
		/// </summary>
		private Rectangle2D GetBounds(LayoutGraph graph, IDataProvider excludedNodes, IDataProvider excludedEdges) {
			NodeList nodes = new NodeList();
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				if (excludedNodes == null || !excludedNodes.GetBool(node)) {
					nodes.Add(node);
				}
			}
			EdgeList edges = new EdgeList();
			for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next()) {
				Edge edge = ec.Edge;
				if (excludedEdges != null && excludedEdges.GetBool(edge)) {
					continue;
				}
				if (excludedNodes != null && (excludedNodes.GetBool(edge.Source) || excludedNodes.GetBool(edge.Target))) {
					continue;
				}
				edges.Add(edge);
			}
			return LayoutGraphUtilities.GetBoundingBox(graph, nodes.Nodes(), edges.Edges(), true);
		}

		/// <summary>
		/// Computes the bounds of the part that stays and adds a temporary node of page size
		/// centred there. Wrapped grouping providers make that node a group and the parent of every
		/// top-level node, so PartialLayout sees the page area as one enclosing group. The
		/// orientation follows the core layout when it is oriented. Afterwards the original
		/// providers are restored or removed and the temporary node is deleted.
		/// </summary>
		private void PlaceIncrementally(LayoutGraph graph, IDataProvider incrementalNodes, IDataProvider incrementalEdges) {
			Rectangle2D bounds = GetBounds(graph, incrementalNodes, incrementalEdges);
			YPoint center = new YPoint(bounds.CenterX, bounds.CenterY);
			Node pageNode = graph.CreateNode();
			graph.SetSize(pageNode, maximumPageSize);
			graph.SetCenter(pageNode, center);
			IDataProvider parentIdDp = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
			IDataProvider groupDp = graph.GetDataProvider(GroupingKeys.GroupDpKey);
			IDataProvider nodeIdDp = graph.GetDataProvider(GroupingKeys.NodeIdDpKey);
			graph.AddDataProvider(GroupingKeys.GroupDpKey, new GroupDpWrapper(pageNode, groupDp));
			graph.AddDataProvider(GroupingKeys.NodeIdDpKey, new NodeIdDpWrapper(pageNode, nodeIdDp));
			graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, new ParentIdDpWrapper(pageNode, parentIdDp));
			PartialLayout partialLayout = new PartialLayout(null);
			partialLayout.MinimumNodeDistance = 10;
			partialLayout.ConsiderNodeAlignment = true;
			partialLayout.SubgraphPlacement = SubgraphPlacement.Barycenter;
			partialLayout.ComponentAssignmentStrategy = ComponentAssignmentStrategy.Clustering;
			int orientation;
			if (!(CoreLayout is IOrientedLayout)) {
				orientation = -1;
			} else {
				orientation = (sbyte)((IOrientedLayout)CoreLayout).LayoutOrientation;
			}
			sbyte layoutOrientation = (sbyte)orientation;
			partialLayout.LayoutOrientation = (PartialLayoutOrientation)layoutOrientation;
			if (incrementalNodes != null) {
				graph.AddDataProvider(PartialLayout.AffectedNodesDpKey, incrementalNodes);
			} else {
				graph.AddDataProvider(PartialLayout.AffectedNodesDpKey, DataProviders.CreateConstantDataProvider((object)false));
			}
			if (incrementalEdges != null) {
				graph.AddDataProvider(PartialLayout.AffectedEdgesDpKey, incrementalEdges);
			} else {
				graph.AddDataProvider(PartialLayout.AffectedEdgesDpKey, DataProviders.CreateConstantDataProvider((object)false));
			}
			partialLayout.ApplyLayout(graph);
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
			if (parentIdDp != null) {
				graph.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, parentIdDp);
			} else {
				graph.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
			}
			graph.RemoveDataProvider(PartialLayout.AffectedNodesDpKey);
			graph.RemoveDataProvider(PartialLayout.AffectedEdgesDpKey);
			graph.RemoveNode(pageNode);
		}

		/// <summary>
		/// An edge matches if every segment is axis-parallel, or, for style 0 only, also diagonal
		/// with equal horizontal and vertical change, all within 0.51. True if every considered
		/// edge matches, including when there are none; otherwise matching edges must outnumber
		/// single-segment ones and be more than half. Example: 10 edges, 6 matching, 3
		/// single-segment gives true.
		/// </summary>
		private static bool HasRoutingStyle(LayoutGraph graph, IDataProvider edges, sbyte style) {
			int edgeCount = 0;
			int matchingCount = 0;
			int straightCount = 0;
			for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next()) {
				Edge edge = ec.Edge;
				if (edges != null && !edges.GetBool(edge)) {
					continue;
				}
				edgeCount++;
				YPointPath path = graph.GetPath(edge);
				if (path.Length() == 2) {
					straightCount++;
				}
				bool matches = true;
				for (ILineSegmentCursor sc = path.Lines(); sc.Ok; sc.Next()) {
					LineSegment segment = sc.LineSegment;
					double dx = Math.Abs(segment.DeltaX());
					double dy = Math.Abs(segment.DeltaY());
					if (dx > 0.51 && dy > 0.51 && (style == 1 || Math.Abs(dx - dy) > 0.51)) {
						matches = false;
						break;
					}
				}
				if (matches) {
					matchingCount++;
				}
			}
			if (matchingCount == edgeCount) {
				return true;
			}
			return matchingCount > straightCount && matchingCount > 0.5 * edgeCount;
		}

		/// <summary>
		/// The style comes from the edges not being routed: orthogonal if they mostly are, else
		/// octilinear if they mostly are, and then only the selected edges are rerouted. Four 30
		/// unit bars around boundingRectangle are added as obstacles and removed afterwards. If
		/// neither style fits, the selected edges have their paths reset.
		/// </summary>
		protected virtual void RouteEdges([NotNull] LayoutGraph graph, [NotNull] IDataProvider selectedEdgesDP, [NotNull] YRectangle boundingRectangle) {
			IDataProvider otherEdges = DataProviders.CreateNegatedDataProvider(selectedEdgesDP);
			bool orthogonal = HasRoutingStyle(graph, otherEdges, (sbyte)1);
			if (orthogonal || HasRoutingStyle(graph, otherEdges, (sbyte)0)) {
				EdgeRouter router = new EdgeRouter(null);
				router.ReroutingEnabled = true;
				router.Scope = Scope.RouteAffectedEdges;
				object selectedEdgesKey = "selectedEdges";
				router.AffectedEdgesDpKey = selectedEdgesKey;
				if (orthogonal) {
					router.DefaultEdgeLayoutDescriptor.RoutingStyle = EdgeRoutingStyle.Orthogonal;
				} else {
					router.DefaultEdgeLayoutDescriptor.RoutingStyle = EdgeRoutingStyle.Octilinear;
				}
				Node top = graph.CreateNode();
				graph.SetSize(top, boundingRectangle.Width, 30d);
				graph.SetLocation(top, boundingRectangle.X, boundingRectangle.Y - 30d);
				Node bottom = graph.CreateNode();
				graph.SetSize(bottom, boundingRectangle.Width, 30d);
				graph.SetLocation(bottom, boundingRectangle.X, boundingRectangle.Y + boundingRectangle.Height);
				Node left = graph.CreateNode();
				graph.SetSize(left, 30d, boundingRectangle.Height);
				graph.SetLocation(left, boundingRectangle.X - 30d, boundingRectangle.Y);
				Node right = graph.CreateNode();
				graph.SetSize(right, 30d, boundingRectangle.Height);
				graph.SetLocation(right, boundingRectangle.X + boundingRectangle.Width, boundingRectangle.Y);
				graph.AddDataProvider(selectedEdgesKey, selectedEdgesDP);
				router.ApplyLayout(graph);
				graph.RemoveDataProvider(selectedEdgesKey);
				graph.RemoveNode(top);
				graph.RemoveNode(bottom);
				graph.RemoveNode(left);
				graph.RemoveNode(right);
				return;
			}
			for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next()) {
				Edge edge = ec.Edge;
				if (selectedEdgesDP.GetBool(edge)) {
					LayoutGraphUtilities.ResetPath(graph, edge, true);
				}
			}
		}

		/// <summary>
		/// Enlarges each node in the set by distance on every side and reports any other node
		/// touching that rectangle, except the groups that contain it.
		/// </summary>
		private bool Overlaps(LayoutGraph graph, ObjectHashSet nodes, double distance) {
			IDataProvider parents = graph.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
			for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				if (!nodes.Contains(node)) {
					continue;
				}
				YRectangle rectangle = graph.GetRectangle(node);
				YRectangle enlarged = new YRectangle(rectangle.X - distance, rectangle.Y - distance, rectangle.Width + 2d * distance, rectangle.Height + 2d * distance);
				for (INodeCursor other = graph.GetNodeCursor(); other.Ok; other.Next()) {
					Node otherNode = other.Node;
					if ((object)otherNode == (object)node || Encloses(parents, otherNode, node)) {
						continue;
					}
					if (YRectangle.Intersects(graph.GetRectangle(otherNode), enlarged)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Walks the parent chain of node through the parent provider, whose values are nodes, and
		/// reports whether group is on it; false when there is no provider.
		/// </summary>
		private static bool Encloses(IDataProvider parents, Node group, Node node) {
			for (object parent = parents == null ? null : parents.Get(node); parent != null; parent = parents.Get(parent)) {
				if (parent == (object)group) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Null on either side means compatible, and without strict separation every pair is.
		/// </summary>
		internal bool AreClustersCompatible(object clusterId1, object clusterId2) {
			if (strictClusterSeparation && clusterId1 != null && clusterId2 != null) {
				return clusterId1.Equals(clusterId2);
			}
			return true;
		}

		/// <summary>
		/// The first normal or proxy node with a cluster id decides, in node order; null if there
		/// is none.
		/// </summary>
		internal object GetClusterId(LayoutGraph page) {
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				NodeInfo info = (NodeInfo)context.GetNodeInfo(nc.Node);
				NodeType type = info.Type;
				if ((type == NodeType.Normal || type == NodeType.Proxy) && info.ClusterId != null) {
					return info.ClusterId;
				}
			}
			return null;
		}

		/// <summary>
		/// True when both pages hold a group node for the same original group; false when grouping
		/// is off.
		/// </summary>
		private bool ShareGroups(LayoutGraph page1, LayoutGraph page2) {
			if (pageGroupIds == null) {
				return false;
			}
			ObjectHashSet groups1 = (ObjectHashSet)pageGroupIds[page1];
			ObjectHashSet groups2 = (ObjectHashSet)pageGroupIds[page2];
			for (IIterator it = groups1.Iterator(); it.HasNext();) {
				if (groups2.Contains(it.Next())) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The core is reassigned on every call, so the current core layout is always the one
		/// wrapped.
		/// </summary>
		internal virtual void ApplyCoreLayout(LayoutGraph page) {
			if (labelLayouterEnabled) {
				LabelLayouter.CoreLayout = CoreLayout;
				LabelLayouter.ApplyLayout(page);
				return;
			}
			CoreLayout.ApplyLayout(page);
		}

		/// <summary>
		/// Lets MergeQueue propose groups of pages, merges each group into one page and keeps it if
		/// it fits, until the queue is exhausted or time runs out. Without pairwise the group is
		/// copied into one graph and laid out from scratch; with pairwise, pairs sharing groups are
		/// skipped, and the smaller page's nodes are placed incrementally into the larger page's
		/// layout and must not overlap. pageList is emptied and refilled with all remaining pages,
		/// merged or not; the cell map allows removal from the remaining list.
		/// </summary>
		private void CombinePagesByQueue(ObjectArrayList pageList, long duration, bool pairwise, bool checkFill, int groupSize) {
			long start = TimeUtil.CurrentTimeMillis();
			YList remaining = new YList((IEnumerable<object>)pageList);
			ObjectHashMap cells = new ObjectHashMap();
			for (ListCell cell = remaining.FirstCell; cell != null; cell = cell.Succ()) {
				LayoutGraph page = (LayoutGraph)cell.Info;
				cells[page] = cell;
			}
			pageList.Clear();
			MergeQueue queue = new MergeQueue(this, remaining, checkFill, pairwise ? 2 : groupSize);
			MergeCandidate candidate;
			while (HasTimeLeft(start, duration) && (candidate = queue.Next()) != null) {
				ObjectArrayList candidatePages = candidate.GetPages();
				NodeList removedNodes = new NodeList();
				ObjectHashSet fixedNodes;
				LayoutGraph merged;
				if (!pairwise) {
					fixedNodes = null;
					merged = MergePages(candidatePages, (ObjectHashSet)null, (EdgeList)null, removedNodes);
					ApplyCoreLayout(merged);
				} else {
					LayoutGraph first = (LayoutGraph)candidatePages[0];
					LayoutGraph second = (LayoutGraph)candidatePages[1];
					if (ShareGroups(first, second)) {
						// A skipped pair is not rejected; Next already took its queue edges out,
						// so the pair is not offered again.
						continue;
					}
					// On equal node counts the second page's nodes are the ones placed.
					LayoutGraph smaller = first.NodeCount() >= second.NodeCount() ? second : first;
					fixedNodes = new ObjectHashSet((ICollection<object>)new NodeList(smaller.GetNodeCursor()));
					EdgeList newEdges = new EdgeList();
					merged = MergePages(candidatePages, fixedNodes, newEdges, removedNodes);
					RouteNewEdges(newEdges, merged, fixedNodes);
					PlaceIncrementally(merged, (IDataProvider)new FixedNodesProvider(fixedNodes), (IDataProvider)null);
				}
				// Rejection keeps both pages unchanged; the queue edges between them are already
				// gone, so the group is not offered again.
				if (!FitsOnPage(merged) || (pairwise && Overlaps(merged, fixedNodes, 5d))) {
					queue.Reject(candidate);
					continue;
				}
				queue.Accept(candidate, merged);
				// Ids go to the merged page's items only now that the merge is kept.
				RestoreIds(merged);
				// Reference nodes on pages outside the group whose proxies merged away; they are
				// removed only once the merge is accepted.
				for (INodeCursor nc = removedNodes.Nodes(); nc.Ok; nc.Next()) {
					Node removed = nc.Node;
					removed.Graph.RemoveNode(removed);
				}
				for (IIterator it = candidatePages.Iterator(); it.HasNext();) {
					LayoutGraph page = (LayoutGraph)it.Next();
					ListCell cell = (ListCell)cells[page];
					remaining.RemoveCell(cell);
					DisposePage(page, (ObjectArrayList)null);
				}
				ListCell mergedCell = remaining.AddLast(merged);
				cells[merged] = mergedCell;
			}
			for (IIterator it = remaining.Iterator(); it.HasNext();) {
				LayoutGraph page = (LayoutGraph)it.Next();
				pageList.Add(page);
			}
		}

		/// <summary>
		/// Well filled means more than 70 percent of the page area, or more than 90 percent of
		/// either side. Example on a 1000 by 1000 page: 800 by 900 covers 72 percent; 950 by 100
		/// exceeds 90 percent of the width.
		/// </summary>
		internal bool IsWellFilled(LayoutGraph page) {
			double width = GetWidth(page);
			double height = GetHeight(page);
			double area = height * width;
			double pageArea = maximumPageSize.Width * maximumPageSize.Height;
			return area / pageArea > 0.7 || width / maximumPageSize.Width > 0.9 || height / maximumPageSize.Height > 0.9;
		}

		/// <summary>
		/// Copies the listed nodes into a new page; with mapIds the context's ids then point to the
		/// copies.
		/// </summary>
		private LayoutGraph CreateSubgraph(LayoutGraph graph, NodeList nodes, bool mapIds) {
			return (LayoutGraph)new GraphCopier(new PageCopyFactory(this, mapIds)).Copy((Graph)graph, nodes.Nodes());
		}

		/// <summary>
		/// Copies without remapping ids, so FinishPages can discard the copy without touching the
		/// ids.
		/// </summary>
		private LayoutGraph CopyGraph(LayoutGraph graph) {
			return (LayoutGraph)new GraphCopier(new PageCopyFactory(this, false)).Copy((Graph)graph);
		}

		private LayoutGraph CreatePageForNode(Node node, GraphCopier copier) {
			return (LayoutGraph)copier.Copy(node.Graph, new NodeList(node).Nodes());
		}

		/// <summary>
		/// Group nodes are left out so MergePages can rebuild the groups for the merged page;
		/// without grouping every node is returned.
		/// </summary>
		private INodeCursor GetNonGroupNodes(LayoutGraph page) {
			if (parentIds == null) {
				return page.GetNodeCursor();
			}
			NodeList nodes = new NodeList();
			GraphGrouping grouping = new GraphGrouping(page);
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				if (!grouping.IsGroupNode(node)) {
					nodes.Add(node);
				}
			}
			grouping.Dispose();
			return nodes.Nodes();
		}

		private LayoutGraph MergePages(LayoutGraph page1, LayoutGraph page2, ObjectHashSet fixedNodes, EdgeList newEdges, NodeList removedNodes) {
			ObjectArrayList pageList = new ObjectArrayList();
			pageList.Add(page1);
			pageList.Add(page2);
			return MergePages(pageList, fixedNodes, newEdges, removedNodes);
		}

		/// <summary>
		/// Each connector has one neighbor. For every edge at connector2, a direct edge joins the
		/// two neighbors, pointing from neighbor2 to neighbor1 when the edge ended at connector2.
		/// The new edge is a normal edge whose id is the represented original edge id, takes the
		/// labels of connector2's edge and is mapped to that id if mapIds is set. Both connectors
		/// are then removed.
		/// </summary>
		private EdgeList ReplaceConnectors(Node connector1, Node connector2, LayoutGraph graph, bool mapIds) {
			Node neighbor1 = connector1.GetNeighbors().Node;
			Node neighbor2 = connector2.GetNeighbors().Node;
			EdgeList result = new EdgeList();
			for (IEdgeCursor ec = connector2.Edges(); ec.Ok; ec.Next()) {
				Edge edge = ec.Edge;
				Edge newEdge;
				if ((object)edge.Target == (object)connector2) {
					newEdge = graph.CreateEdge(neighbor2, neighbor1);
				} else {
					newEdge = graph.CreateEdge(neighbor1, neighbor2);
				}
				object representedEdgeId = ((EdgeInfo)context.GetEdgeInfo(edge)).representedEdgeId;
				context.SetInfo(newEdge, (IEdgeInfo)new EdgeInfo(newEdge, representedEdgeId, (sbyte)EdgeType.Normal, context));
				if (mapIds) {
					context.MapItem(newEdge, representedEdgeId);
				}
				result.Add(newEdge);
				context.SetPageGraph(graph);
				CopyEdgeLabels(edge, newEdge, context);
			}
			graph.RemoveNode(connector1);
			graph.RemoveNode(connector2);
			return result;
		}

		/// <summary>
		/// Copies the non-group nodes of all pages into one graph, then repairs duplicates.
		/// Connector pairs of one bundle become direct edges. Normal nodes and proxies standing for
		/// the same original node collapse onto the copy with the lowest proxyLevel, ties going to
		/// the first: the others' edges move to it unless already joined to it, the others are
		/// removed, and so are their reference nodes, directly when inside the merged graph,
		/// otherwise via removedNodes for the caller. Group nodes are rebuilt last. An empty list
		/// gives null.
		/// </summary>
		private LayoutGraph MergePages(ObjectArrayList pageList, ObjectHashSet fixedNodes, EdgeList newEdges, NodeList removedNodes) {
			if (pageList.IsEmpty()) {
				return null;
			}
			GraphCopier copier = new GraphCopier(new PageCopyFactory(this, false, fixedNodes));
			LayoutGraph page = (LayoutGraph)pageList[0];
			LayoutGraph merged = (LayoutGraph)copier.Copy((Graph)page, GetNonGroupNodes(page));
			for (int o = 1; o < pageList.Count; o++) {
				page = (LayoutGraph)pageList[o];
				copier.Copy((Graph)page, GetNonGroupNodes(page), (Graph)merged);
			}
			ObjectHashMap connectorsByBundle = new ObjectHashMap();
			Node[] nodes = merged.GetNodeArray();
			YList representedIds = new YList();
			ObjectHashMap nodesByRepresentedId = new ObjectHashMap();
			ObjectHashMap nodesById = new ObjectHashMap();
			for (int p = 0; p < nodes.Length; p++) {
				Node node = nodes[p];
				NodeInfo info = (NodeInfo)context.GetNodeInfo(node);
				nodesById[info.Id] = node;
				if (info.Type == NodeType.Proxy || info.Type == NodeType.Normal) {
					if (!nodesByRepresentedId.ContainsKey(info.representedNodeId)) {
						nodesByRepresentedId[info.representedNodeId] = new NodeList(node);
						representedIds.Add(info.representedNodeId);
					} else {
						((NodeList)nodesByRepresentedId[info.representedNodeId]).Add(node);
					}
				} else if (info.Type == NodeType.Connector) {
					object bundleKey = info.bundleKey;
					Node partner = (Node)connectorsByBundle[bundleKey];
					if (partner == null) {
						connectorsByBundle[bundleKey] = node;
					} else {
						EdgeList replacingEdges = ReplaceConnectors(partner, node, merged, false);
						if (newEdges != null && replacingEdges != null) {
							newEdges.Splice(replacingEdges);
						}
					}
				}
			}
			for (IIterator it = representedIds.Iterator(); it.HasNext();) {
				NodeList copies = (NodeList)nodesByRepresentedId[it.Next()];
				if (copies.Count < 2) {
					continue;
				}
				NodeInfo keptInfo = (NodeInfo)context.GetNodeInfo(copies.FirstNode());
				for (INodeCursor nc = copies.Nodes(); nc.Ok; nc.Next()) {
					NodeInfo copyInfo = (NodeInfo)context.GetNodeInfo(nc.Node);
					if (copyInfo.proxyLevel < keptInfo.proxyLevel) {
						keptInfo = copyInfo;
					}
				}
				Node kept = keptInfo.pageNode;
				for (INodeCursor nc = copies.Nodes(); nc.Ok; nc.Next()) {
					Node copy = nc.Node;
					if ((object)copy == (object)kept) {
						continue;
					}
					for (IEdgeCursor ec = new EdgeList(copy.GetInEdges(null)).Edges(); ec.Ok; ec.Next()) {
						Edge edge = ec.Edge;
						if ((object)edge.Source == (object)kept) {
							continue;
						}
						merged.ChangeEdge(edge, edge.Source, kept);
						if (newEdges != null) {
							newEdges.Add(edge);
						}
					}
					for (IEdgeCursor ec = new EdgeList(copy.GetOutEdges(null)).Edges(); ec.Ok; ec.Next()) {
						Edge edge = ec.Edge;
						if ((object)edge.Target == (object)kept) {
							continue;
						}
						merged.ChangeEdge(edge, kept, edge.Target);
						if (newEdges != null) {
							newEdges.Add(edge);
						}
					}
					merged.RemoveNode(copy);
					NodeInfo removedInfo = (NodeInfo)context.GetNodeInfo(copy);
					// Without reference nodes a proxy has no reference node to clean up.
					if (!CreateProxyReferenceNodes && removedInfo.Type == NodeType.Proxy) {
						continue;
					}
					Node referencingNode = (Node)nodesById[removedInfo.referencingNodeId];
					if (referencingNode == null) {
						removedNodes.Add(context.GetPageNode(removedInfo.referencingNodeId));
					} else {
						merged.RemoveNode(referencingNode);
					}
				}
			}
			AddGroupNodes(merged);
			return merged;
		}

		/// <summary>
		/// Hides every node whose info is typed as group; does nothing when grouping is off.
		/// </summary>
		internal virtual void HideGroupNodes(LayoutGraph page, IGraphHider hider) {
			if (parentIds == null) {
				return;
			}
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				if (((NodeInfo)context.GetNodeInfo(node)).Type == NodeType.Group) {
					hider.Hide(node);
				}
			}
		}

		/// <summary>
		/// Installs fresh grouping providers, with nodes as their own ids, then climbs from every
		/// node to its original parent group, creating one group node per group id on this page and
		/// queueing it so its own parent is added too. Under OriginalNodesOnly, connectors, proxies
		/// and reference nodes stay outside groups. Example: node n in group G inside group H
		/// creates G, then H, then stops. The page's group ids are recorded in pageGroupIds.
		/// </summary>
		internal virtual void AddGroupNodes(LayoutGraph page) {
			if (parentIds == null) {
				return;
			}
			INodeMap groupMap = Maps.CreateHashedNodeMap();
			page.AddDataProvider(GroupingKeys.GroupDpKey, groupMap);
			INodeMap parentMap = Maps.CreateHashedNodeMap();
			page.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, parentMap);
			INodeMap insetsMap = Maps.CreateHashedNodeMap();
			page.AddDataProvider(GroupingKeys.GroupNodeInsetsDpKey, insetsMap);
			page.AddDataProvider(GroupingKeys.NodeIdDpKey, new IdentityProvider());
			ObjectHashMap groupNodes = new ObjectHashMap();
			ObjectHashSet groupIds = new ObjectHashSet();
			pageGroupIds[page] = groupIds;
			NodeList queue = new NodeList(page.GetNodeCursor());
			while (!queue.IsEmpty()) {
				Node node = queue.PopNode();
				NodeInfo info = (NodeInfo)context.GetNodeInfo(node);
				if (groupMode != (sbyte)GroupingPolicy.AllNodes && info.Type != NodeType.Normal && info.Type != NodeType.Group) {
					continue;
				}
				object parentId = parentIds[info.representedNodeId];
				if (parentId == null) {
					continue;
				}
				Node groupNode = (Node)groupNodes[parentId];
				if (groupNode == null) {
					groupNode = CreateGroupNode(page, context.GetOriginalNode(parentId));
					groupIds.Add(parentId);
					groupNodes[parentId] = groupNode;
					insetsMap.Set(groupNode, groupInsets[parentId]);
					groupMap.SetBool(groupNode, true);
				}
				parentMap.Set(node, groupNode);
				queue.Add(groupNode);
			}
		}

		internal virtual Insets GetGroupInsets(object groupId) {
			if (groupInsets == null) {
				return null;
			}
			return (Insets)groupInsets[groupId];
		}

		/// <summary>
		/// Both sources must already be copied into target, since items are matched by id.
		/// </summary>
		private void MergeGroupData(LayoutGraph target, LayoutGraph page1, LayoutGraph page2) {
			CopyGroupData(page1, target);
			CopyGroupData(page2, target);
		}

		/// <summary>
		/// Carries group marks, insets and parent links from source to its copies in target,
		/// matching nodes by info id, which a copy shares with its source. Grouping providers are
		/// created on target if it is not grouped yet, and the source's group ids are recorded for
		/// target. Does nothing when grouping is off or source is not grouped.
		/// </summary>
		private void CopyGroupData(LayoutGraph source, LayoutGraph target) {
			if (parentIds == null || !GraphGrouping.IsGrouped(source)) {
				return;
			}
			INodeMap groupMap;
			INodeMap parentMap;
			INodeMap insetsMap;
			if (!GraphGrouping.IsGrouped(target)) {
				groupMap = Maps.CreateHashedNodeMap();
				target.AddDataProvider(GroupingKeys.GroupDpKey, groupMap);
				parentMap = Maps.CreateHashedNodeMap();
				target.AddDataProvider(GroupingKeys.ParentNodeIdDpKey, parentMap);
				insetsMap = Maps.CreateHashedNodeMap();
				target.AddDataProvider(GroupingKeys.GroupNodeInsetsDpKey, insetsMap);
				target.AddDataProvider(GroupingKeys.NodeIdDpKey, new TargetIdentityProvider());
			} else {
				groupMap = (INodeMap)target.GetDataProvider(GroupingKeys.GroupDpKey);
				parentMap = (INodeMap)target.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
				insetsMap = (INodeMap)target.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
			}
			ObjectHashSet sourceGroupIds = (ObjectHashSet)pageGroupIds[source];
			if (!pageGroupIds.ContainsKey(target)) {
				pageGroupIds[target] = sourceGroupIds;
			} else {
				((ObjectHashSet)pageGroupIds[target]).AddAll(sourceGroupIds);
			}
			ObjectHashMap targetNodes = new ObjectHashMap();
			for (INodeCursor nc = target.GetNodeCursor(); nc.Ok; nc.Next()) {
				NodeInfo info = (NodeInfo)context.GetNodeInfo(nc.Node);
				targetNodes[info.Id] = info.pageNode;
			}
			IDataProvider sourceGroupDp = source.GetDataProvider(GroupingKeys.GroupDpKey);
			IDataProvider sourceParentDp = source.GetDataProvider(GroupingKeys.ParentNodeIdDpKey);
			IDataProvider sourceInsetsDp = source.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
			for (INodeCursor nc = source.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				INodeInfo info = context.GetNodeInfo(node);
				Node targetNode = (Node)targetNodes[info.Id];
				bool isGroup = sourceGroupDp.GetBool(node);
				groupMap.SetBool(targetNode, isGroup);
				if (isGroup && sourceInsetsDp != null) {
					insetsMap.Set(targetNode, sourceInsetsDp.Get(node));
				}
				Node parent = (Node)sourceParentDp.Get(node);
				if (parent != null) {
					INodeInfo parentInfo = context.GetNodeInfo(parent);
					Node targetParent = (Node)targetNodes[parentInfo.Id];
					parentMap.Set(targetNode, targetParent);
				}
			}
		}

		/// <summary>
		/// Deletes the group nodes and the four grouping providers, so the page can be split and
		/// each part given fresh groups by AddGroupNodes.
		/// </summary>
		internal virtual void RemoveGroupNodes(LayoutGraph page) {
			if (parentIds == null) {
				return;
			}
			GraphGrouping grouping = new GraphGrouping(page);
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				if (grouping.IsGroupNode(node)) {
					page.RemoveNode(node);
				}
			}
			grouping.Dispose();
			page.RemoveDataProvider(GroupingKeys.GroupDpKey);
			page.RemoveDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
			page.RemoveDataProvider(GroupingKeys.ParentNodeIdDpKey);
			page.RemoveDataProvider(GroupingKeys.NodeIdDpKey);
		}

		/// <summary>
		/// For every page node that stands for an original node, bundles its original edges whose
		/// other end is not on this page by EdgeBundleKey, in first-seen order, and gives each
		/// bundle one connector standing for the far node, with one connector edge per original
		/// edge. Example: original edges v→a, a→v and v→b with mask 0 give two connectors, one with
		/// two edges; with bit 2 set, three connectors.
		/// </summary>
		private void CreateConnectors(LayoutGraph page) {
			ObjectHashSet pageIds = new ObjectHashSet();
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				object id = context.GetNodeId(nc.Node);
				if (id != null) {
					pageIds.Add(id);
				}
			}
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				NodeInfo info = (NodeInfo)context.GetNodeInfo(nc.Node);
				Node original = context.GetOriginalNode(info.Id);
				if (original == null) {
					continue;
				}
				YList bundleKeys = new YList();
				ObjectHashMap bundles = new ObjectHashMap();
				for (IEdgeCursor ec = original.Edges(); ec.Ok; ec.Next()) {
					Edge edge = ec.Edge;
					object oppositeId = context.GetNodeId(edge.Opposite(original));
					if (pageIds.Contains(oppositeId)) {
						continue;
					}
					EdgeBundleKey key = new EdgeBundleKey(this, edge);
					if (!bundles.ContainsKey(key)) {
						bundleKeys.Add(key);
						bundles[key] = new EdgeList();
					}
					((EdgeList)bundles[key]).Add(edge);
				}
				for (IIterator it = bundleKeys.Iterator(); it.HasNext();) {
					EdgeList bundle = (EdgeList)bundles[it.Next()];
					Edge first = bundle.FirstEdge();
					Node opposite = (object)first.Target == (object)original ? first.Source : first.Target;
					Node connector = CreateConnectorNode(page, bundle, opposite);
					for (IEdgeCursor ec = bundle.Edges(); ec.Ok; ec.Next()) {
						Edge edge = ec.Edge;
						// The flag tells whether the original edge ends at this page's node.
						CreateConnectorEdge(page, connector, info.pageNode, edge, (object)edge.Target == (object)original);
					}
				}
			}
		}

		/// <summary>
		/// Sums, per other page, the edge ends leading there, counted like CountExternalEdges.
		/// Example: a connector with three edges whose partner lies on page P adds 3 for P.
		/// </summary>
		internal ObjectHashMap CountEdgesToPages(Graph page) {
			ObjectHashMap result = new ObjectHashMap();
			for (INodeCursor nc = page.GetNodeCursor(); nc.Ok; nc.Next()) {
				Node node = nc.Node;
				NodeInfo info = (NodeInfo)context.GetNodeInfo(node);
				Node referencingNode = context.GetPageNode(info.referencingNodeId);
				if (referencingNode == null) {
					continue;
				}
				Graph otherPage = referencingNode.Graph;
				int count = result.ContainsKey(otherPage) ? (int)result[otherPage] : 0;
				if (info.Type == NodeType.Connector || info.Type == NodeType.Proxy) {
					count += node.Degree();
				} else if (info.Type == NodeType.ProxyReference) {
					count += referencingNode.Degree();
				}
				result[otherPage] = (object)count;
			}
			return result;
		}

		/// <summary>
		/// Moves per-item values set on page items to their copies: only wrapped providers are
		/// considered, and only values stored locally, since values read through to the original
		/// graph need no copying. The target graph must have a wrapper under each such key.
		/// </summary>
		internal static void CopyData(object source, object target) {
			object[] keys = GetGraph(source).DataProviderKeys;
			for (int i = 0; i < keys.Length; i++) {
				if (ExcludedKeys.Contains(keys[i])) {
					continue;
				}
				IDataProvider provider = GetGraph(source).GetDataProvider(keys[i]);
				if (!(provider is DataProviderWrapper)) {
					continue;
				}
				object value = ((DataProviderWrapper)provider).GetLocalValue(source);
				if (value == null) {
					continue;
				}
				((DataProviderWrapper)GetGraph(target).GetDataProvider(keys[i])).Set(target, value);
			}
		}

		/// <summary>
		/// Null for anything but nodes and edges.
		/// </summary>
		private static Graph GetGraph(object item) {
			if (item is Node) {
				return ((Node)item).Graph;
			}
			if (item is Edge) {
				return ((Edge)item).Graph;
			}
			return null;
		}

		internal virtual LayoutGraphCopyFactory CreateCopyFactory(bool mapIds) {
			return new PageCopyFactory(this, mapIds);
		}

		/// <summary>
		/// Stands on page graphs in place of each provider of the copied graph. Writes go only to a
		/// local map; reads use a local value if present, otherwise translate the page item to its
		/// original item by id and ask the wrapped provider. Wrapping a wrapper wraps its inner
		/// provider instead, so chains never grow, and local values are not inherited.
		/// </summary>
		internal class DataProviderWrapper : IDataProvider, IDataAcceptor {
			private IDataMap localValues;
			private readonly IDataProvider inner;
			private readonly MultiPageLayoutStage layout;
			private readonly LayoutContext context;

			internal DataProviderWrapper(MultiPageLayoutStage layout, IDataProvider provider) {
				this.layout = layout;
				this.context = layout.context;
				if (provider is DataProviderWrapper) {
					inner = ((DataProviderWrapper)provider).inner;
					return;
				}
				inner = provider;
				localValues = null;
			}

			internal virtual object GetLocalValue(object item) {
				if (localValues == null) {
					return null;
				}
				return localValues.Get(item);
			}

			public virtual void SetBool(object item, bool value) {
				if (localValues == null) {
					localValues = Maps.CreateHashMap();
				}
				localValues.SetBool(item, value);
			}

			public virtual void SetInt(object item, int value) {
				if (localValues == null) {
					localValues = Maps.CreateHashMap();
				}
				localValues.SetInt(item, value);
			}

			public virtual void SetDouble(object item, double value) {
				if (localValues == null) {
					localValues = Maps.CreateHashMap();
				}
				localValues.SetDouble(item, value);
			}

			public virtual void Set(object item, object value) {
				if (localValues == null) {
					localValues = Maps.CreateHashMap();
				}
				localValues.Set(item, value);
			}

			public virtual object Get(object item) {
				if (HasLocalValue(item)) {
					return localValues.Get(item);
				}
				return inner.Get(ResolveOriginal(item));
			}

			/// <summary>
			/// A stored null counts as no local value.
			/// </summary>
			private bool HasLocalValue(object item) {
				return localValues != null && localValues.Get(item) != null;
			}

			/// <summary>
			/// Ids are tried as edge ids first, then as node ids.
			/// </summary>
			protected virtual object GetOriginalItem(object id) {
				object original = context.GetOriginalEdge(id);
				if (original == null) {
					original = context.GetOriginalNode(id);
				}
				return original;
			}

			protected virtual object GetId(object item) {
				if (item is Node) {
					return context.GetNodeId((Node)item);
				}
				if (item is Edge) {
					IEdgeInfo info = context.GetEdgeInfo((Edge)item);
					if (info == null) {
						return null;
					}
					return info.Id;
				}
				return null;
			}

			public virtual int GetInt(object item) {
				if (HasLocalValue(item)) {
					return localValues.GetInt(item);
				}
				return inner.GetInt(ResolveOriginal(item));
			}

			public virtual double GetDouble(object item) {
				if (HasLocalValue(item)) {
					return localValues.GetDouble(item);
				}
				return inner.GetDouble(ResolveOriginal(item));
			}

			public virtual bool GetBool(object item) {
				if (HasLocalValue(item)) {
					return localValues.GetBool(item);
				}
				return inner.GetBool(ResolveOriginal(item));
			}

			/// <summary>
			/// The graph itself resolves to the original graph. For other items the id is replaced
			/// by the context's mapped id when there is one.
			/// </summary>
			private object ResolveOriginal(object item) {
				if (item is Graph) {
					return layout.originalGraph;
				}
				object id = GetId(item);
				if (context.GetMappedId(id) != null) {
					id = context.GetMappedId(id);
				}
				return GetOriginalItem(id);
			}
		}

		/// <summary>
		/// Equality of edges for bundling, by their end nodes, under the stage's current mask.
		/// Without bit 2, u→v and v→u are equal, and GetHashCode orders ends by index so both hash
		/// alike; with bit 2 they differ. Bit 4 adds the edge type, bit 1 makes each edge unique.
		/// The mask is read on every call, so keys held in a hash map must not outlive a mask
		/// change.
		/// </summary>
		private class EdgeBundleKey {
			private object edgeType;
			private Edge edge;
			private readonly MultiPageLayoutStage layout;

			public EdgeBundleKey(MultiPageLayoutStage layout, Edge edge) {
				this.layout = layout;
				this.edge = edge;
				IDataProvider edgeTypeDp = edge.Graph.GetDataProvider(MultiPageLayoutStage.EdgeTypeDpKey);
				edgeType = edgeTypeDp != null ? edgeTypeDp.Get(edge) : null;
			}

			public override bool Equals(object obj) {
				if ((object)this == obj) {
					return true;
				}
				if (obj == null || GetType() != obj.GetType()) {
					return false;
				}
				EdgeBundleKey other = (EdgeBundleKey)obj;
				Node otherSource = other.edge.Source;
				Node otherTarget = other.edge.Target;
				bool sameDirection = (object)otherSource == (object)edge.Source && (object)otherTarget == (object)edge.Target;
				bool sameEnds;
				if ((layout.edgeBundleModeMask & 2) != 0) {
					sameEnds = sameDirection;
				} else {
					sameEnds = sameDirection || ((object)otherSource == (object)edge.Target && (object)otherTarget == (object)edge.Source);
				}
				if (!sameEnds) {
					return false;
				}
				if ((layout.edgeBundleModeMask & 4) != 0) {
					bool differentType = edgeType != null ? !edgeType.Equals(other.edgeType) : other.edgeType != null;
					if (differentType) {
						return false;
					}
				}
				if ((layout.edgeBundleModeMask & 1) != 0) {
					bool differentEdge = edge != null ? !edge.Equals((object)other.edge) : other.edge != null;
					if (differentEdge) {
						return false;
					}
				}
				return true;
			}

			public override int GetHashCode() {
				int hash;
				if ((layout.edgeBundleModeMask & 2) != 0) {
					hash = edge.Source.GetHashCode();
					hash = 31 * hash + edge.Target.GetHashCode();
				} else {
					bool sourceFirst = edge.Source.Index() < edge.Target.Index();
					hash = sourceFirst ? edge.Source.GetHashCode() : edge.Target.GetHashCode();
					hash = 31 * hash + (sourceFirst ? edge.Target.GetHashCode() : edge.Source.GetHashCode());
				}
				hash = 31 * hash + (edgeType != null && (layout.edgeBundleModeMask & 4) != 0 ? edgeType.GetHashCode() : 0);
				hash = 31 * hash + (edge != null && (layout.edgeBundleModeMask & 1) != 0 ? edge.GetHashCode() : 0);
				return hash;
			}
		}

		/// <summary>
		/// Marks the edges in the set; CombineConnectors uses it to leave the new edges out of the
		/// bounds.
		/// </summary>
		private sealed class ContainedEdgesProvider : DataProviderAdapter {
			private readonly ObjectHashSet edges;

			public ContainedEdgesProvider(ObjectHashSet edges) {
				this.edges = edges;
			}

			public override bool GetBool(object item) {
				return edges.Contains(item);
			}
		}

		/// <summary>
		/// Marks the edges in the set as the ones to route.
		/// </summary>
		private sealed class EdgesToRouteProvider : DataProviderAdapter {
			private readonly ObjectHashSet edges;

			public EdgesToRouteProvider(ObjectHashSet edges) {
				this.edges = edges;
			}

			public override bool GetBool(object item) {
				return edges.Contains(item);
			}
		}

		/// <summary>
		/// Orders pages by decreasing height when joining side by side, by decreasing width
		/// otherwise.
		/// </summary>
		private sealed class PageSizeComparer : IComparer<object> {
			private readonly bool horizontal;
			private readonly MultiPageLayoutStage layout;

			public PageSizeComparer(MultiPageLayoutStage layout, bool horizontal) {
				this.layout = layout;
				this.horizontal = horizontal;
			}

			public int Compare(object x, object y) {
				LayoutGraph page1 = (LayoutGraph)x;
				LayoutGraph page2 = (LayoutGraph)y;
				if (horizontal) {
					return Comparers.Compare(layout.GetHeight(page2), layout.GetHeight(page1));
				}
				return Comparers.Compare(layout.GetWidth(page2), layout.GetWidth(page1));
			}
		}

		/// <summary>
		/// Same order as PageSizeComparer, for pages linked to a candidate.
		/// </summary>
		private sealed class ConnectedPageSizeComparer : IComparer<object> {
			private readonly bool horizontal;
			private readonly MultiPageLayoutStage layout;

			public ConnectedPageSizeComparer(MultiPageLayoutStage layout, bool horizontal) {
				this.layout = layout;
				this.horizontal = horizontal;
			}

			public int Compare(object x, object y) {
				LayoutGraph page1 = (LayoutGraph)x;
				LayoutGraph page2 = (LayoutGraph)y;
				if (horizontal) {
					return Comparers.Compare(layout.GetHeight(page2), layout.GetHeight(page1));
				}
				return Comparers.Compare(layout.GetWidth(page2), layout.GetWidth(page1));
			}
		}

		/// <summary>
		/// Carries a label's id to its copies; the second constructor takes the id from another
		/// label's info.
		/// </summary>
		internal class EdgeLabelInfo : IEdgeLabelInfo {
			private IEdgeLabelLayout label;
			private object id;

			internal EdgeLabelInfo(IEdgeLabelLayout label, object id) {
				this.label = label;
				this.id = id;
			}

			internal EdgeLabelInfo(IEdgeLabelLayout label, IEdgeLabelInfo info) {
				id = info.Id;
				this.label = label;
			}

			public virtual object Id {
				get { return id; }
			}
		}

		/// <summary>
		/// Node label counterpart of EdgeLabelInfo.
		/// </summary>
		internal class NodeLabelInfo : INodeLabelInfo {
			private readonly INodeLabelLayout label;
			private readonly object id;

			internal NodeLabelInfo(INodeLabelLayout label, object id) {
				this.label = label;
				this.id = id;
			}

			internal NodeLabelInfo(INodeLabelLayout label, INodeLabelInfo info) : this(label, info.Id) {
			}

			public virtual object Id {
				get { return id; }
			}
		}

		/// <summary>
		/// Per page edge: the edge itself, its id, the original edge id for edges standing in for
		/// one, and its type, which FinishPages may change later.
		/// </summary>
		internal class EdgeInfo : IEdgeInfo {
			internal Edge pageEdge;
			private object id;
			internal object representedEdgeId;
			internal sbyte type;
			private LayoutContext context;

			internal EdgeInfo(Edge edge, object id, sbyte type, LayoutContext context) {
				representedEdgeId = null;
				pageEdge = edge;
				this.id = id;
				this.type = type;
				this.context = context;
			}

			internal EdgeInfo(Edge edge, object id, object representedEdgeId, LayoutContext context) {
				this.representedEdgeId = null;
				pageEdge = edge;
				this.id = id;
				this.representedEdgeId = representedEdgeId;
				this.context = context;
				type = (sbyte)EdgeType.Connector;
			}

			internal EdgeInfo(Edge edge, IEdgeInfo info) {
				representedEdgeId = null;
				EdgeInfo other = (EdgeInfo)info;
				pageEdge = edge;
				id = other.id;
				type = other.type;
				context = other.context;
				representedEdgeId = other.representedEdgeId;
			}

			public virtual EdgeType Type {
				get { return (EdgeType)type; }
			}

			public virtual object Id {
				get { return id; }
			}

			public virtual Edge RepresentedEdge {
				get { return context.GetOriginalEdge(representedEdgeId); }
			}
		}

		/// <summary>
		/// Per page node: the node, its id, the original node it represents, the partner item
		/// reached through referencingNodeId, the bundle key of connectors, the cluster id, the
		/// page number, which stays -1 until FinishPages, and proxyLevel, where int.MaxValue means
		/// unset and loses to any set level in MergePages.
		/// </summary>
		internal class NodeInfo : INodeInfo {
			private sbyte type;
			internal Node pageNode;
			internal object referencingNodeId;
			internal object id;
			internal object representedNodeId;
			internal object bundleKey;
			internal object clusterId;
			private LayoutContext context;
			internal int pageNo = -1;
			internal int proxyLevel = 2147483647;

			/// <summary>
			/// Used for proxy reference nodes: type and referenced id are given, with no
			/// represented node.
			/// </summary>
			internal NodeInfo(Node node, object id, object referencingNodeId, sbyte type, LayoutContext context) {
				this.referencingNodeId = null;
				representedNodeId = null;
				bundleKey = null;
				clusterId = null;
				pageNode = node;
				this.id = id;
				this.referencingNodeId = referencingNodeId;
				this.type = type;
				this.context = context;
			}

			/// <summary>
			/// Used for proxies, with every field given.
			/// </summary>
			internal NodeInfo(Node node, object id, object referencingNodeId, object representedNodeId, sbyte type, object clusterId, LayoutContext context) {
				this.referencingNodeId = null;
				this.representedNodeId = null;
				bundleKey = null;
				this.clusterId = null;
				pageNode = node;
				this.id = id;
				this.clusterId = clusterId;
				this.referencingNodeId = referencingNodeId;
				this.representedNodeId = representedNodeId;
				this.type = type;
				this.context = context;
			}

			/// <summary>
			/// Connector info: bundle key and represented node are given, and the type is always
			/// Connector.
			/// </summary>
			internal NodeInfo(Node node, object id, object bundleKey, object representedNodeId, LayoutContext context) {
				referencingNodeId = null;
				this.representedNodeId = null;
				this.bundleKey = null;
				clusterId = null;
				pageNode = node;
				this.id = id;
				this.bundleKey = bundleKey;
				this.representedNodeId = representedNodeId;
				type = (sbyte)NodeType.Connector;
				this.context = context;
			}

			/// <summary>
			/// Normal or group node standing for itself, so the represented id equals the id.
			/// </summary>
			internal NodeInfo(Node node, object id, bool isGroup, object clusterId, LayoutContext context) {
				referencingNodeId = null;
				representedNodeId = null;
				bundleKey = null;
				this.clusterId = null;
				pageNode = node;
				this.id = id;
				representedNodeId = id;
				this.clusterId = clusterId;
				this.context = context;
				if (isGroup) {
					type = (sbyte)NodeType.Group;
					return;
				}
				type = (sbyte)NodeType.Normal;
			}

			/// <summary>
			/// Group node placed on a page: its id differs from the original group's id, which is
			/// kept as represented id.
			/// </summary>
			internal NodeInfo(Node node, object id, object representedNodeId, LayoutContext context) {
				referencingNodeId = null;
				this.representedNodeId = null;
				bundleKey = null;
				clusterId = null;
				pageNode = node;
				this.id = id;
				this.representedNodeId = representedNodeId;
				type = (sbyte)NodeType.Group;
				this.context = context;
			}

			/// <summary>
			/// Info for a copied node: every field but the page node is taken over.
			/// </summary>
			internal NodeInfo(Node node, INodeInfo info) {
				referencingNodeId = null;
				representedNodeId = null;
				bundleKey = null;
				clusterId = null;
				NodeInfo other = (NodeInfo)info;
				pageNode = node;
				id = other.id;
				clusterId = other.clusterId;
				type = other.type;
				bundleKey = other.bundleKey;
				referencingNodeId = other.referencingNodeId;
				pageNo = other.pageNo;
				proxyLevel = other.proxyLevel;
				representedNodeId = other.representedNodeId;
				context = other.context;
			}

			public virtual object ClusterId {
				get { return clusterId; }
			}

			public virtual Node RepresentedNode {
				get { return context.GetOriginalNode(representedNodeId); }
			}

			public virtual int PageNo {
				get { return pageNo; }
			}

			public virtual NodeType Type {
				get { return (NodeType)type; }
			}

			public virtual object Id {
				get { return id; }
			}

			public virtual Node ReferencingNode {
				get { return context.GetPageNode(referencingNodeId); }
			}
		}

		/// <summary>
		/// Marks the nodes in the set for incremental placement.
		/// </summary>
		private sealed class IncrementalNodesProvider : DataProviderAdapter {
			private readonly ObjectHashSet nodes;

			public IncrementalNodesProvider(ObjectHashSet nodes) {
				this.nodes = nodes;
			}

			public override bool GetBool(object item) {
				return nodes.Contains(item);
			}
		}

		/// <summary>
		/// Reports the temporary page node as a group; other nodes ask the wrapped provider, or are
		/// no group without one.
		/// </summary>
		private sealed class GroupDpWrapper : DataProviderAdapter {
			private readonly Node pageNode;
			private readonly IDataProvider inner;

			public GroupDpWrapper(Node pageNode, IDataProvider inner) {
				this.pageNode = pageNode;
				this.inner = inner;
			}

			public override bool GetBool(object item) {
				if (item == (object)pageNode) {
					return true;
				}
				if (inner == null) {
					return false;
				}
				return inner.GetBool(item);
			}
		}

		/// <summary>
		/// The temporary page node is its own id; other nodes use the wrapped provider or, without
		/// one, are their own ids.
		/// </summary>
		private sealed class NodeIdDpWrapper : DataProviderAdapter {
			private readonly Node pageNode;
			private readonly IDataProvider inner;

			public NodeIdDpWrapper(Node pageNode, IDataProvider inner) {
				this.pageNode = pageNode;
				this.inner = inner;
			}

			public override object Get(object item) {
				if (item == (object)pageNode) {
					return pageNode;
				}
				if (inner == null) {
					return item;
				}
				return inner.Get(item);
			}
		}

		/// <summary>
		/// The temporary page node has no parent; every node without a parent, or every node when
		/// there is no wrapped provider, gets it as parent.
		/// </summary>
		private sealed class ParentIdDpWrapper : DataProviderAdapter {
			private readonly Node pageNode;
			private readonly IDataProvider inner;

			public ParentIdDpWrapper(Node pageNode, IDataProvider inner) {
				this.pageNode = pageNode;
				this.inner = inner;
			}

			public override object Get(object item) {
				if (item == (object)pageNode) {
					return null;
				}
				if (inner == null) {
					return pageNode;
				}
				object parent = inner.Get(item);
				if (parent == null) {
					return pageNode;
				}
				return parent;
			}
		}

		/// <summary>
		/// Nodes of the MergeQueue graph, one per page, chosen to merge together. removedEdges
		/// holds queue edges between them that Next already removed from the graph, so GetWeight
		/// still counts them.
		/// </summary>
		private class MergeCandidate {
			private readonly NodeList nodes;
			private readonly IDataProvider pageProvider;
			private readonly ObjectHashSet nodeSet;
			private readonly MultiPageLayoutStage layout;
			internal EdgeList removedEdges = new EdgeList();

			internal MergeCandidate(MultiPageLayoutStage layout, Edge edge, IDataProvider pageProvider) {
				this.layout = layout;
				this.pageProvider = pageProvider;
				nodes = new NodeList(edge.Source);
				nodes.Add(edge.Target);
				nodeSet = new ObjectHashSet((ICollection<object>)nodes);
			}

			internal MergeCandidate(MultiPageLayoutStage layout, NodeList nodes, ObjectHashSet nodeSet, IDataProvider pageProvider) {
				this.layout = layout;
				this.pageProvider = pageProvider;
				this.nodes = nodes;
				this.nodeSet = nodeSet;
			}

			internal bool Contains(Node node) {
				return nodeSet.Contains(node);
			}

			internal ObjectArrayList GetPages() {
				ObjectArrayList result = new ObjectArrayList();
				for (INodeCursor nc = nodes.Nodes(); nc.Ok; nc.Next()) {
					result.Add(pageProvider.Get(nc.Node));
				}
				return result;
			}

			internal NodeList Nodes() {
				return nodes;
			}

			private EdgeList GetInnerEdges() {
				EdgeList result = new EdgeList(removedEdges.Edges());
				for (INodeCursor nc = nodes.Nodes(); nc.Ok; nc.Next()) {
					for (IEdgeCursor ec = nc.Node.GetOutEdges(null); ec.Ok; ec.Next()) {
						Edge edge = ec.Edge;
						if (nodeSet.Contains(edge.Target)) {
							result.Add(edge);
						}
					}
				}
				return result;
			}

			/// <summary>
			/// The sum of the member pages' external edge counts, minus twice each inner edge
			/// weight, since such an edge was counted at both ends. Example: pages with 5 and 7
			/// external edge ends and 3 edges between them give 12 − 6 = 6.
			/// </summary>
			internal int GetWeight(INodeMap nodeWeights, IEdgeMap edgeWeights) {
				int weight = 0;
				for (INodeCursor nc = nodes.Nodes(); nc.Ok; nc.Next()) {
					weight += nodeWeights.GetInt(nc.Node);
				}
				for (IEdgeCursor ec = GetInnerEdges().Edges(); ec.Ok; ec.Next()) {
					weight -= 2 * edgeWeights.GetInt(ec.Edge);
				}
				return weight;
			}
		}

		/// <summary>
		/// Works on a graph with one node per page and an edge between pages that are linked or
		/// share groups and are cluster compatible. Edge priority is 200 minus the link weight, so
		/// the strongest links leave the min queue first. Nodes are queued by degree, and groups
		/// grow from the node of least degree.
		/// </summary>
		private class MergeQueue {
			private readonly ObjectPriorityQueue edgeQueue;
			private readonly Graph graph;
			private readonly bool checkFill;
			private readonly int groupSize;
			private INodeMap pageMap;
			private INodeMap weightMap;
			private INodeMap clusterMap;
			private ObjectPriorityQueue nodeQueue;
			private Node current;
			private IEdgeMap edgeWeights;
			private readonly MultiPageLayoutStage layout;

			internal MergeQueue(MultiPageLayoutStage layout, YList pages, bool checkFill, int groupSize) {
				this.layout = layout;
				IEdgeMap edgeMap = Maps.CreateHashedEdgeMap();
				edgeQueue = new ObjectPriorityQueue(pages.Count * pages.Count, edgeMap, edgeMap);
				this.checkFill = checkFill;
				graph = BuildGraph(pages);
				this.groupSize = groupSize;
				INodeMap nodeMap = Maps.CreateHashedNodeMap();
				nodeQueue = new ObjectPriorityQueue(graph.NodeCount(), nodeMap, nodeMap);
				for (INodeCursor nc = graph.GetNodeCursor(); nc.Ok; nc.Next()) {
					Node node = nc.Node;
					nodeQueue.Add((object)node, node.Degree());
				}
				current = (Node)nodeQueue.GetMin();
			}

			public virtual int GroupSize {
				get { return groupSize; }
			}

			/// <summary>
			/// Node weight is the page's external edge count. For each pair only the earlier page's
			/// counted edges toward the later page are used. Example: weights 4 and 6, 3 edges
			/// between and one shared group give 60 + 25 = 85, so priority 115.
			/// </summary>
			private Graph BuildGraph(YList pages) {
				Graph result = new Graph();
				pageMap = Maps.CreateHashedNodeMap();
				weightMap = Maps.CreateHashedNodeMap();
				clusterMap = Maps.CreateHashedNodeMap();
				for (ICursor cursor = pages.Cursor(); cursor.Ok; cursor.Next()) {
					LayoutGraph page = (LayoutGraph)cursor.Current;
					Node node = result.CreateNode();
					pageMap.Set(node, page);
					weightMap.SetInt(node, layout.CountExternalEdges(page));
					if (layout.strictClusterSeparation) {
						clusterMap.Set(node, layout.GetClusterId(page));
					}
				}
				Node[] nodes = result.GetNodeArray();
				edgeWeights = Maps.CreateHashedEdgeMap();
				for (int l = 0; l < nodes.Length - 1; l++) {
					Graph page = (Graph)pageMap.Get(nodes[l]);
					object clusterId = clusterMap.Get(nodes[l]);
					ObjectHashMap edgesToPages = layout.CountEdgesToPages(page);
					for (int p = l + 1; p < nodes.Length; p++) {
						Graph otherPage = (Graph)pageMap.Get(nodes[p]);
						object otherClusterId = clusterMap.Get(nodes[p]);
						if (!layout.AreClustersCompatible(clusterId, otherClusterId)) {
							continue;
						}
						int edgeCount = edgesToPages.ContainsKey(otherPage) ? (int)edgesToPages[otherPage] : 0;
						int groupWeight = layout.GetSharedGroupWeight(page, otherPage, 100);
						if (edgeCount <= 0 && groupWeight <= 0) {
							continue;
						}
						Edge edge = result.CreateEdge(nodes[l], nodes[p]);
						edgeWeights.SetInt(edge, edgeCount);
						int totalWeight = weightMap.GetInt(edge.Source) + weightMap.GetInt(edge.Target);
						int weight = MultiPageLayoutStage.ScaledWeight(edgeCount, totalWeight, 100) + groupWeight;
						UpdatePriority(edge, 200 - weight);
					}
				}
				return result;
			}

			/// <summary>
			/// Under checkFill a well-filled page leaves the queue graph for good; any other
			/// member's node priority is reset to its current degree, which dropped when Next took
			/// out the group's edges.
			/// </summary>
			public virtual void Reject(MergeCandidate candidate) {
				for (INodeCursor nc = candidate.Nodes().Nodes(); nc.Ok; nc.Next()) {
					Node node = nc.Node;
					LayoutGraph page = (LayoutGraph)pageMap.Get(node);
					if (checkFill && layout.IsWellFilled(page)) {
						RemoveNode(node);
					} else if (nodeQueue.Contains((object)node)) {
						nodeQueue.ChangePriority((object)node, node.Degree());
					}
				}
			}

			/// <summary>
			/// Adds the edge, or changes its priority if it is already queued.
			/// </summary>
			public virtual void UpdatePriority(Edge edge, int priority) {
				if (edgeQueue.Contains((object)edge)) {
					edgeQueue.ChangePriority((object)edge, priority);
					return;
				}
				edgeQueue.Add((object)edge, priority);
			}

			/// <summary>
			/// Returns null once the graph has no edges. Isolated nodes are removed on the way to
			/// the next start node. From the start node, the lowest-priority edges to nodes not yet
			/// chosen are taken and removed from the graph, growing from the added nodes in turn
			/// until groupSize nodes are chosen or none is left to grow from. Example: groupSize 4,
			/// start A with edges to B and C, then B with an edge to D, chooses A, B, C, D.
			/// </summary>
			public virtual MergeCandidate Next() {
				if (graph.EdgeCount() == 0) {
					return null;
				}
				while (!graph.Contains(current) || current.Degree() == 0) {
					if (nodeQueue.Contains((object)current)) {
						graph.RemoveNode(current);
						nodeQueue.Remove((object)current);
					}
					current = (Node)nodeQueue.GetMin();
				}
				NodeList nodes = new NodeList();
				ObjectHashSet nodeSet = new ObjectHashSet();
				nodes.Add(current);
				nodeSet.Add(current);
				int count = 1;
				NodeList pending = new NodeList();
				EdgeList removedEdges = new EdgeList();
				while (count < groupSize) {
					for (IEdgeCursor ec = GetSortedEdges(current).Edges(); ec.Ok && count < groupSize; ec.Next()) {
						Edge edge = ec.Edge;
						Node added;
						if (!nodeSet.Contains(edge.Source)) {
							added = edge.Source;
						} else if (!nodeSet.Contains(edge.Target)) {
							added = edge.Target;
						} else {
							continue;
						}
						count++;
						nodes.Add(added);
						nodeSet.Add(added);
						pending.Add(added);
						edgeQueue.Remove((object)edge);
						graph.RemoveEdge(edge);
						removedEdges.Add(edge);
					}
					if (count >= groupSize || pending.IsEmpty()) {
						break;
					}
					current = pending.PopNode();
				}
				MergeCandidate candidate = new MergeCandidate(layout, nodes, nodeSet, (IDataProvider)pageMap);
				candidate.removedEdges = removedEdges;
				return candidate;
			}

			/// <summary>
			/// The node's edges sorted by ascending queue priority.
			/// </summary>
			private EdgeList GetSortedEdges(Node node) {
				EdgeList edges = new EdgeList(node.Edges());
				edges.Sort(new EdgePriorityComparer(this));
				return edges;
			}

			/// <summary>
			/// Adds a node for the merged page with the candidate's combined weight. Each edge from
			/// a member to a compatible outside page is reattached to the merged node with a new
			/// priority or, when GetEdgeTo finds an edge from the merged node to that page, its
			/// weight is added there and that edge's priority updated. Members are then removed
			/// with their remaining edges, and the next group starts from the merged node.
			/// </summary>
			public virtual Node Accept(MergeCandidate candidate, LayoutGraph mergedPage) {
				Node mergedNode = graph.CreateNode();
				pageMap.Set(mergedNode, mergedPage);
				if (layout.strictClusterSeparation) {
					clusterMap.Set(mergedNode, layout.GetClusterId(mergedPage));
				}
				int weight = candidate.GetWeight(weightMap, edgeWeights);
				weightMap.SetInt(mergedNode, weight);
				object clusterId = clusterMap.Get(mergedNode);
				for (INodeCursor nc = candidate.Nodes().Nodes(); nc.Ok; nc.Next()) {
					Node node = nc.Node;
					for (IEdgeCursor ec = new EdgeList(node.Edges()).Edges(); ec.Ok; ec.Next()) {
						Edge edge = ec.Edge;
						Node opposite = edge.Opposite(node);
						object oppositeClusterId = clusterMap.Get(opposite);
						if (candidate.Contains(opposite) || !layout.AreClustersCompatible(clusterId, oppositeClusterId)) {
							continue;
						}
						Graph oppositePage = (Graph)pageMap.Get(opposite);
						Edge existing = mergedNode.GetEdgeTo(opposite);
						int totalWeight = weightMap.GetInt(opposite) + weight;
						if (existing == null) {
							int edgeWeight = MultiPageLayoutStage.ScaledWeight(edgeWeights.GetInt(edge), totalWeight, 100) + layout.GetSharedGroupWeight((Graph)mergedPage, oppositePage, 100);
							UpdatePriority(edge, 200 - edgeWeight);
							graph.ChangeEdge(edge, opposite, mergedNode);
						} else {
							int combined = edgeWeights.GetInt(edge) + edgeWeights.GetInt(existing);
							edgeWeights.SetInt(existing, combined);
							int edgeWeight = MultiPageLayoutStage.ScaledWeight(combined, totalWeight, 100) + layout.GetSharedGroupWeight((Graph)mergedPage, oppositePage, 100);
							UpdatePriority(existing, 200 - edgeWeight);
						}
					}
					RemoveNode(node);
				}
				current = mergedNode;
				return mergedNode;
			}

			/// <summary>
			/// Takes the node's edges out of the edge queue before deleting it, so queue and graph
			/// stay in step.
			/// </summary>
			private void RemoveNode(Node node) {
				for (IEdgeCursor ec = node.Edges(); ec.Ok; ec.Next()) {
					edgeQueue.Remove((object)ec.Edge);
				}
				if (nodeQueue.Contains((object)node)) {
					nodeQueue.Remove((object)node);
				}
				graph.RemoveNode(node);
			}

			/// <summary>
			/// Compares edges by their current priority in the edge queue.
			/// </summary>
			private sealed class EdgePriorityComparer : IComparer<object> {
				private readonly MergeQueue queue;

				public EdgePriorityComparer(MergeQueue queue) {
					this.queue = queue;
				}

				public int Compare(object x, object y) {
					int priority = queue.edgeQueue.GetPriority(x);
					return Comparers.Compare(priority, queue.edgeQueue.GetPriority(y));
				}
			}
		}

		/// <summary>
		/// Marks the nodes in the set; PlaceIncrementally receives it as the nodes to place.
		/// </summary>
		private sealed class FixedNodesProvider : DataProviderAdapter {
			private readonly ObjectHashSet nodes;

			public FixedNodesProvider(ObjectHashSet nodes) {
				this.nodes = nodes;
			}

			public override bool GetBool(object item) {
				return nodes.Contains(item);
			}
		}

		/// <summary>
		/// Node ids equal the nodes, so the parent values set by AddGroupNodes are nodes.
		/// </summary>
		private sealed class IdentityProvider : DataProviderAdapter {
			public IdentityProvider() {
			}

			public override object Get(object item) {
				return item;
			}
		}

		/// <summary>
		/// Same identity ids for group data copied by CopyGroupData.
		/// </summary>
		private sealed class TargetIdentityProvider : DataProviderAdapter {
			public TargetIdentityProvider() {
			}

			public override object Get(object item) {
				return item;
			}
		}

		/// <summary>
		/// Gives each copied node, edge and label a copy of its info bound to the copy, and with
		/// mapIds also binds the id to the copy. Nodes copied from a member of copiedNodes are
		/// added to that set, so the caller's set covers old and new nodes. Per-item provider
		/// values are carried by CopyData, and PostCopyGraphData wraps every non-excluded provider
		/// of the source graph on the copy.
		/// </summary>
		private class PageCopyFactory : LayoutGraphCopyFactory {
			private bool mapIds;
			private ObjectHashSet copiedNodes;
			private readonly MultiPageLayoutStage layout;

			public PageCopyFactory(MultiPageLayoutStage layout, bool mapIds) : this(layout, mapIds, (ObjectHashSet)null) {
			}

			public PageCopyFactory(MultiPageLayoutStage layout, bool mapIds, ObjectHashSet copiedNodes) {
				this.layout = layout;
				this.mapIds = mapIds;
				this.copiedNodes = copiedNodes;
			}

			public override Node CopyNode(Graph targetGraph, Node node) {
				Node copy = base.CopyNode(targetGraph, node);
				if (copiedNodes != null && copiedNodes.Contains(node)) {
					copiedNodes.Add(copy);
				}
				INodeInfo info = layout.context.GetNodeInfo(node);
				layout.context.SetInfo(copy, (INodeInfo)new NodeInfo(copy, info));
				if (mapIds) {
					layout.context.MapItem(copy, info.Id);
				}
				MultiPageLayoutStage.CopyData((object)node, (object)copy);
				return copy;
			}

			protected override INodeLabelLayout CopyNodeLabelLayout(INodeLabelLayout label) {
				INodeLabelLayout copy = base.CopyNodeLabelLayout(label);
				INodeLabelInfo info = layout.context.GetNodeLabelInfo(label);
				layout.context.SetInfo(copy, (INodeLabelInfo)new NodeLabelInfo(copy, info));
				return copy;
			}

			protected override IEdgeLabelLayout CopyEdgeLabelLayout(IEdgeLabelLayout label) {
				IEdgeLabelLayout copy = base.CopyEdgeLabelLayout(label);
				IEdgeLabelInfo info = layout.context.GetEdgeLabelInfo(label);
				layout.context.SetInfo(copy, (IEdgeLabelInfo)new EdgeLabelInfo(copy, info));
				return copy;
			}

			public override Edge CopyEdge(Graph targetGraph, Node source, Node target, Edge edge) {
				Edge copy = base.CopyEdge(targetGraph, source, target, edge);
				IEdgeInfo info = layout.context.GetEdgeInfo(edge);
				layout.context.SetInfo(copy, (IEdgeInfo)new EdgeInfo(copy, info));
				if (mapIds) {
					layout.context.MapItem(copy, info.Id);
				}
				MultiPageLayoutStage.CopyData((object)edge, (object)copy);
				return copy;
			}

			public override void PostCopyGraphData(Graph sourceGraph, Graph targetGraph) {
				base.PostCopyGraphData(sourceGraph, targetGraph);
				object[] keys = sourceGraph.DataProviderKeys;
				for (int i = 0; i < keys.Length; i++) {
					if (MultiPageLayoutStage.ExcludedKeys.Contains(keys[i])) {
						continue;
					}
					IDataProvider provider = sourceGraph.GetDataProvider(keys[i]);
					targetGraph.AddDataProvider(keys[i], new DataProviderWrapper(layout, provider));
				}
			}
		}
	}
}
