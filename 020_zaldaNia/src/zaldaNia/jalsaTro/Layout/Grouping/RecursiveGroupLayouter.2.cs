/*
 * Lays out a grouped graph from the inside out. Each group node with its own layouter has its
 * content laid out first, in the reverse order of the descendant list of the root. The group is
 * then sized by the bounds calculator and its location is recorded, and last the core layouter
 * arranges the top level. During each pass, edges that cross into an independently laid-out group
 * are reattached to the group node, with port candidates derived from the inner end positions.
 * RestoreEdges reattaches them afterwards and records where each path leaves its node, so later
 * passes can price candidates. MoveChildren then shifts nested content by how far each group
 * moved. All temporarily replaced data map entries are put back before inter-pass edges with
 * detached ends are rerouted.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util.Geom;
namespace zaldaNia.jalsaTro.Layout.Grouping {
public class RecursiveGroupLayouter : AbstractCoreLayouter {
private const double DefaultCandidateCost = 1.0; // cost of an automatically created port candidate
private const double CandidatePenalty = 10.0; // extra cost of a candidate close to an existing crossing
/// <summary>
/// IsInside widens node bounds by this amount on each side, so an end point lying on the border
/// still counts as inside.
/// </summary>
private const double BoundsTolerance = 0.1; // a round tolerance
/// <summary>
/// IsClose treats two values as close when they differ by less than this, and the crossing cursors
/// in the Create*Candidates methods skip crossings lying more than this below the current position.
/// </summary>
private const double MinPointDistance = 2.0; // a min distance threshold between two points
/// <summary>
/// Set at the start of ApplyLayout; every private helper reads it, so they only work while a layout
/// is running.
/// </summary>
private LayoutGraph layoutGraph;
// group node to the layouter of its content
private IDataMapReader groupNodeLayouters;
/// <summary>
/// When true, node centers are stored before any pass and written back before each pass, so every
/// inner layouter starts from the sketch.
/// </summary>
private bool considerSketch;
/// <summary>
/// When null, a group is only passed to spkrag after its pass and keeps its size.
/// </summary>
private IGroupBoundsCalculator groupBoundsCalculator;
// group node to its location before its content was laid out
private INodeMap oldGroupLocations;
// edges that were already moved with their group
private IEdgeMap movedEdges;
// node to SideCandidates
private INodeMap sideCandidateMap;
/// <summary>
/// When true, an edge end without port candidates gets generated candidates on all four sides
/// instead of none.
/// </summary>
private bool autoAssignPortCandidates;
// node to its center in the sketch
private INodeMap sketchCenters;
/// <summary>
/// Taken from GroupingKeys.NodeIdDpKey in BackupGroupingKeys; PublishGroupingKeys and
/// NodeIdDataProvider read ids through it while that key is replaced.
/// </summary>
private IDataMapReader nodeIds;
private IDataMapReader parentNodeIds;
private IDataMapReader groupMarkers;
// originalEdge.Source
private zaldaNia.jalsaTro.Util.INodeMap originalSources;
// originalEdge.Target
private zaldaNia.jalsaTro.Util.INodeMap originalTargets;
// OriginalEdgeStart
private zaldaNia.jalsaTro.Util.INodeMap originalSourcePorts;
// OriginalEdgeEnd
private zaldaNia.jalsaTro.Util.INodeMap originalTargetPorts;
// original port constraints of the edges
private IDataMapReader sourcePortConstraints;
private IDataMapReader targetPortConstraints;
// original port candidates of the edges
private IDataMapReader sourcePortCandidates;
private IDataMapReader targetPortCandidates;
// edge = source port candidate list.
private IEdgeMap sourceCandidates;
// edge = target port candidate list.
private IEdgeMap targetCandidates;
// edge = modified source port candidate list.
private IEdgeMap modifiedSourceCandidates;
// edge = modified target port candidate list.
private IEdgeMap modifiedTargetCandidates;
// node to degree
private INodeMap nodeDegrees;
// node to CombinedCandidates.
private INodeMap combinedCandidateMap;
// node to PortEntries.
private INodeMap nodePortEntries;
/// <summary>
/// Both shorter constructors use a DefaultGroupBoundsCalculator; the first leaves CoreLayouter
/// null, so only groups mapped to their own layouter are arranged.
/// </summary>
public RecursiveGroupLayouter() : this(null, new DefaultGroupBoundsCalculator()) {}
public RecursiveGroupLayouter(ILayouter core) : this(core, new DefaultGroupBoundsCalculator()) {}
/// <summary>
/// With the default true, every group node counts as a group; when false, IsEffectiveGroup also
/// requires hmrbfmokase to hold for the node.
/// </summary>
private bool considerEmptyGroups = true;
/// <summary>
/// Passing null as gbc makes each group keep its size after its pass.
/// </summary>
public RecursiveGroupLayouter(ILayouter core, IGroupBoundsCalculator gbc) {
this.CoreLayouter = core;
this.groupBoundsCalculator = gbc;
}
public virtual bool ConsiderSketch {
get { return this.considerSketch; }
set { this.considerSketch = value; }
}
public virtual bool AutoAssignPortCandidates {
get { return this.autoAssignPortCandidates; }
set { this.autoAssignPortCandidates = value; }
}
public virtual bool ConsiderEmptyGroups {
get { return this.considerEmptyGroups; }
set { this.considerEmptyGroups = value; }
}
/// <summary>
/// Any non-null graph is accepted, with or without groups.
/// </summary>
public override bool AcceptsGraph(LayoutGraph graph) {
return graph != null;
}
/// <summary>
/// Without a registered map every node counts as having a layouter, so each effective group gets
/// its own pass using CoreLayouter. With a map, a group whose entry is null has its content laid
/// out inside the pass of the nearest enclosing group that has one.
/// </summary>
internal bool HasNodeLayouter(Node node) {
// check if node can be laid out by GroupNodeLayouter stored in DataMap (or CoreLayoutr)
return this.groupNodeLayouters == null || this.groupNodeLayouters.Get(node) != null;
}
/// <summary>
/// Writes the stored sketch centers back for the content of one pass. It descends into effective
/// groups without their own layouter, because their children belong to the same pass. Nodes with no
/// stored center, because ConsiderSketch was off when centers were stored, are skipped.
/// </summary>
private void RestoreSketchCenters(Node group, GroupHierarchy hierarchy) {
rejiofas cycle = new rejiofas(hierarchy.GetChildren(group));
while (!cycle.Empty) {
Node node = cycle.PopNode();
if (this.IsEffectiveGroup(node, hierarchy) && !this.HasNodeLayouter(node)) {
cycle.drngaj((zaldaNia.jalsaTro.Util.ICollection)hierarchy.GetChildren(node));
}
Point2D center = (Point2D)this.sketchCenters.Get(node);
if (center == null) {
continue;
}
this.layoutGraph.qdmskahie(node, center);
}
}
internal bool IsEffectiveGroup(Node node, GroupHierarchy hierarchy) {
return hierarchy.IsGroupNode(node) && (this.ConsiderEmptyGroups || hierarchy.hmrbfmokase(node));
}
/// <summary>
/// Gives each node the context of the pass that lays it out, either the nearest enclosing group
/// with its own layouter or the root context. Example: in Root &gt; A (own layouter) &gt; B (no
/// layouter) &gt; c, node A gets the root context, while B and c both get A. FindInterGroupEdges
/// compares these contexts.
/// </summary>
private void AssignLayoutContexts(Node parent, object context, INodeMap contexts, GroupHierarchy hierarchy) {
rejiofas children = hierarchy.GetChildren(parent);
var nodes = children.Nodes();
while (nodes.IsValid) {
Node child = nodes.Node;
contexts.Set(child, context);
if (this.IsEffectiveGroup(child, hierarchy)) {
if (this.HasNodeLayouter(child)) {
this.AssignLayoutContexts(child, child, contexts, hierarchy);
} else {
this.AssignLayoutContexts(child, context, contexts, hierarchy);
}
}
nodes.Next();
}
}
/// <summary>
/// A null node stands for the top level and always maps to CoreLayouter. With a map, a group can
/// map to null, in which case its content is not rearranged but it is still resized.
/// </summary>
private ILayouter GetLayouter(Node node) {
if (this.groupNodeLayouters == null) {
return this.CoreLayouter;
}
if (node == null) {
return this.CoreLayouter;
}
var layouter = (ILayouter)this.groupNodeLayouters.Get(node);
return layouter;
}
/// <summary>
/// Builds the per-edge candidate lists once, before any pass. The modified maps hold the raw lists,
/// which may be null, and are published under the candidate keys. sourceCandidates and
/// targetCandidates keep PointPath copies, only for non-null lists, which GetCandidates reads as
/// the unshifted originals.
/// </summary>
private void PreparePortCandidates() {
this.sourceCandidates = this.layoutGraph.oimdrdfneblet();
this.targetCandidates = this.layoutGraph.oimdrdfneblet();
this.modifiedSourceCandidates = this.layoutGraph.oimdrdfneblet();
this.modifiedTargetCandidates = this.layoutGraph.oimdrdfneblet();
var edges = this.layoutGraph.qetabofqmmnpr();
while (edges.IsValid) {
var edge = edges.Edge;
zaldaNia.jalsaTro.Util.ICollection sourceList = EdgePortCandidates.a((Graph)this.layoutGraph, edge, true);
sourceList = EdgePortCandidates.a(this.layoutGraph, edge, sourceList, true);
zaldaNia.jalsaTro.Util.ICollection targetList = EdgePortCandidates.a((Graph)this.layoutGraph, edge, false);
targetList = EdgePortCandidates.a(this.layoutGraph, edge, targetList, false);
// Self-loops get empty lists instead of null, so the four-argument EdgePortCandidates call always
// receives two lists.
if (edge.SelfLoop) {
if (sourceList == null || sourceList.Empty) {
sourceList = new ObjectList(1);
}
if (targetList == null || targetList.Empty) {
targetList = new ObjectList(1);
}
EdgePortCandidates.a(this.layoutGraph, edge, sourceList, targetList);
}
this.modifiedSourceCandidates.Set(edge, sourceList);
this.modifiedTargetCandidates.Set(edge, targetList);
if (sourceList != null) {
this.sourceCandidates.Set(edge, new PointPath(sourceList));
}
if (targetList != null) {
this.targetCandidates.Set(edge, new PointPath(targetList));
}
edges.Next();
}
// The candidate lists replace the user's port candidates for the inner layouters, and the port
// constraint keys are withdrawn while they are in place; RestorePortCandidates undoes both.
this.layoutGraph.dfkdnmlkqegqlma(EdgeTag.SourcePcListDpKey, this.modifiedSourceCandidates);
this.layoutGraph.dfkdnmlkqegqlma(EdgeTag.TargetPcListDpKey, this.modifiedTargetCandidates);
if (this.sourcePortConstraints != null) {
this.layoutGraph.jnmkinoqrjhkagoqtf(PortAndGroupDataKeys.SourcePortConstraintDpKey);
}
if (this.targetPortConstraints != null) {
this.layoutGraph.jnmkinoqrjhkagoqtf(PortAndGroupDataKeys.TargetPortConstraintDpKey);
}
}
/// <summary>
/// Puts back the candidate maps read in InitPortData, or removes the keys if the graph had none. It
/// then releases the four edge maps created in PreparePortCandidates through melbhjfaikshsg, so it
/// must run once, after the last pass.
/// </summary>
private void RestorePortCandidates() {
if (this.sourcePortCandidates != null) {
this.layoutGraph.dfkdnmlkqegqlma(EdgeTag.SourcePcListDpKey, this.sourcePortCandidates);
} else {
this.layoutGraph.jnmkinoqrjhkagoqtf(EdgeTag.SourcePcListDpKey);
}
this.layoutGraph.melbhjfaikshsg(this.modifiedSourceCandidates);
if (this.targetPortCandidates != null) {
this.layoutGraph.dfkdnmlkqegqlma(EdgeTag.TargetPcListDpKey, this.targetPortCandidates);
} else {
this.layoutGraph.jnmkinoqrjhkagoqtf(EdgeTag.TargetPcListDpKey);
}
this.layoutGraph.melbhjfaikshsg(this.modifiedTargetCandidates);
if (this.sourcePortConstraints != null) {
this.layoutGraph.dfkdnmlkqegqlma(PortAndGroupDataKeys.SourcePortConstraintDpKey, this.sourcePortConstraints);
}
if (this.targetPortConstraints != null) {
this.layoutGraph.dfkdnmlkqegqlma(PortAndGroupDataKeys.TargetPortConstraintDpKey, this.targetPortConstraints);
}
this.layoutGraph.melbhjfaikshsg(this.sourceCandidates);
this.layoutGraph.melbhjfaikshsg(this.targetCandidates);
}
public override void ApplyLayout(LayoutGraph graph) {
this.layoutGraph = graph;
if (GroupHierarchy.qbtkjmsnm(graph)) {
// layout of group nodes is determined by a DataMap (or CoreLayouter for 'normal' nodes)
this.groupNodeLayouters = graph.jhnrddgjtljrbas(GroupNodeLayouterDpKey);
if (this.groupNodeLayouters != null) {
graph.jnmkinoqrjhkagoqtf(GroupNodeLayouterDpKey);
}
// Every node gets an empty SideCandidates before any pass, because RecordPathExit and
// TranslateCandidate cast the entry without a null check.
this.sideCandidateMap = graph.offdnherdbpbh();
var nodes = graph.khrgpfroknjss();
while (nodes.IsValid) {
this.sideCandidateMap.Set(nodes.Node, new SideCandidates());
nodes.Next();
}
GroupHierarchy hierarchy = new GroupHierarchy(graph);
// Must run before StorePortOffsets and PreparePortCandidates, which read the constraint maps it
// fetches.
this.InitPortData();
this.oldGroupLocations = graph.offdnherdbpbh();
INodeMap layoutContexts = graph.offdnherdbpbh();
// A fresh object that equals no node, so all nodes laid out at the top level share one context.
object rootContext = new object();
this.AssignLayoutContexts(hierarchy.Root, rootContext, layoutContexts, hierarchy);
var collector = new GroupNodeCollector(this, graph, hierarchy);
this.sketchCenters = graph.offdnherdbpbh();
if (this.considerSketch) {
this.StoreSketchCenters();
}
// The user's grouping keys are saved and removed before any pass, so that each pass only sees the
// keys PublishGroupingKeys creates for it.
this.BackupGroupingKeys();
this.StorePortOffsets();
this.PreparePortCandidates();
this.nodeDegrees = graph.offdnherdbpbh();
this.combinedCandidateMap = graph.offdnherdbpbh();
// Degrees are stored before any edge is reattached to a group node, so candidate counts in the
// Create*Candidates methods use the input degrees.
var nodeIterator = graph.khrgpfroknjss();
while (nodeIterator.IsValid) {
Node node = nodeIterator.Node;
this.nodeDegrees.SetInt(node, node.Degree);
this.combinedCandidateMap.Set(node, new CombinedCandidates());
nodeIterator.Next();
}
this.nodePortEntries = graph.offdnherdbpbh();
// Only when the graph has no port entries of its own is the internal map published, and it is
// removed again at the end in that case only.
IDataMapReader originalPortEntries = graph.jhnrddgjtljrbas(PortEntries.NodeDpKey);
if (originalPortEntries == null) {
graph.dfkdnmlkqegqlma(PortEntries.NodeDpKey, this.nodePortEntries);
}
this.movedEdges = graph.oimdrdfneblet();
var descendants = hierarchy.atjcjdnffqjjaj(hierarchy.Root);
CellCursor cell = descendants.LastCell;
while (cell != null) {
Node group = (Node)cell.Info;
// Groups without their own layouter get no pass here; their content is collected into the
// enclosing pass.
if (this.IsEffectiveGroup(group, hierarchy) && this.HasNodeLayouter(group)) {
ILayouter layouter = this.GetLayouter(group);
collector.CollectChildren(group);
if (layouter != null) {
// The order matters: edges are redirected first, then sketch centers restored, grouping keys
// published, the layouter run, and its keys removed before the next pass publishes its own.
this.RedirectGroupEdges(hierarchy);
if (this.considerSketch) {
this.RestoreSketchCenters(group, hierarchy);
}
this.PublishGroupingKeys(hierarchy);
layouter.ApplyLayout(graph);
this.RemoveGroupingKeys();
}
if (this.groupBoundsCalculator != null) {
// Bounds come from the group's children after their pass; size is applied before location.
var bounds = this.groupBoundsCalculator.toajhmgsaktcmir(graph, group, hierarchy.GetChildren(group));
graph.spkrag(group);
graph.ngffehq(group, bounds.Width, bounds.Height);
graph.pbqnkeekajm(group, bounds.X, bounds.Y);
} else {
graph.spkrag(group);
}
// The location is recorded after sizing, so MoveChildren later shifts the content by however far
// the outer pass moves the group. Because it equals the current location at this point,
// RestoreEdges sees a zero offset for this group.
if (layouter != null) {
INodeLayout groupLayout = graph.kmdcffqhjgkpg(group);
this.oldGroupLocations.Set(group, new jtgcdqf.Double(groupLayout.X, groupLayout.Y));
this.RestoreEdges(hierarchy);
}
}
cell = cell.tapt();
}
ILayouter core = this.GetLayouter(null);
// The top-level pass works like a group pass, but uses the core layouter and the root's children.
collector.CollectChildren(hierarchy.Root);
if (core != null) {
this.RedirectGroupEdges(hierarchy);
if (this.considerSketch) {
this.RestoreSketchCenters(hierarchy.Root, hierarchy);
}
this.PublishGroupingKeys(hierarchy);
core.ApplyLayout(graph);
this.RemoveGroupingKeys();
this.RestoreEdges(hierarchy);
}
collector.FlushCollector();
if (core != null) {
// Starting at the root with no shift leaves top-level nodes in place and moves the nested content
// of each group by its own displacement.
this.MoveChildren(hierarchy, hierarchy.Root, 0, 0);
}
// restore
graph.melbhjfaikshsg(this.movedEdges);
this.movedEdges = null;
this.RestorePortCandidates();
this.RestorePortOffsets();
this.RestoreGroupingKeys();
// Inter-pass edges are found only after all keys and offsets are back, so rerouting works on the
// final geometry.
EdgeList interEdges = this.FindInterGroupEdges((IDataMapReader)layoutContexts);
this.RouteInterGroupEdges(graph, interEdges);
if (originalPortEntries == null) {
graph.jnmkinoqrjhkagoqtf(PortEntries.NodeDpKey);
}
if (this.groupNodeLayouters != null) {
graph.dfkdnmlkqegqlma(GroupNodeLayouterDpKey, this.groupNodeLayouters);
}
graph.ffdasmrfprlscf(this.sketchCenters);
graph.ffdasmrfprlscf(this.nodeDegrees);
graph.ffdasmrfprlscf(this.combinedCandidateMap);
graph.ffdasmrfprlscf(this.nodePortEntries);
graph.ffdasmrfprlscf(layoutContexts);
graph.ffdasmrfprlscf(this.sideCandidateMap);
graph.ffdasmrfprlscf(this.oldGroupLocations);
this.oldGroupLocations = null;
hierarchy.Dispose();
} else {
// layout normal graph
var core = this.CoreLayouter;
if (core != null) {
core.ApplyLayout(graph);
}
}
}
/// <summary>
/// Collects edges whose ends were laid out in different passes. Example: an edge from c inside A to
/// a top-level node d is taken, since c has context A and d has the root context.
/// </summary>
private EdgeList FindInterGroupEdges(IDataMapReader contexts) {
var interEdges = new EdgeList();
var edges = this.layoutGraph.qetabofqmmnpr();
while (edges.IsValid) {
Edge edge = edges.Edge;
if (contexts.Get(edge.Source) == contexts.Get(edge.Target)) {
edges.Next();
continue;
}
interEdges.Add(edge);
edges.Next();
}
return interEdges;
}
/// <summary>
/// An inter-pass edge is rerouted through EdgePathHelper only when the source point is outside the
/// source node's box or the target point is outside the target node's box. Edges whose ends still
/// touch their nodes keep their path.
/// </summary>
protected virtual void RouteInterGroupEdges(LayoutGraph graph, EdgeList interEdges) {
var it = interEdges.Edges();
while (it.IsValid) {
var edge = it.Edge;
var source = graph.kmdcffqhjgkpg(edge.Source);
var target = graph.kmdcffqhjgkpg(edge.Target);
if (!IsInside(source, graph.heilddfhheishihtq(edge)) || !IsInside(target, graph.jitkhgmpcaojqaeeq(edge))) {
EdgePathHelper.mtrldekcp(graph, edge);
}
it.Next();
}
}
/// <summary>
/// The comparisons are strict on a box widened by BoundsTolerance. Example: a node at X 0 with
/// width 10 accepts x values strictly between -0.1 and 10.1.
/// </summary>
private static bool IsInside(INodeLayout layout, Point2D point) {
return layout.X - BoundsTolerance < point.a && layout.X + layout.Width + BoundsTolerance > point.a
&& layout.Y - BoundsTolerance < point.b && layout.Y + layout.Height + BoundsTolerance > point.b;
}
/// <summary>
/// Shifts every child of parent by (dx, dy) and moves the edges that travel with it. movedEdges
/// ensures an edge reached from both ends, or from several groups, is shifted only once.
/// </summary>
private void MoveChildren(GroupHierarchy hierarchy, Node parent, double dx, double dy) {
var childs = hierarchy.GetChildren(parent).FirstCell;
while (childs != null) {
Node node = (Node)childs.Info;
var nodeRect = this.layoutGraph.kmdcffqhjgkpg(node);
nodeRect.pbqnkeekajm(nodeRect.X + dx, nodeRect.Y + dy);
var edges = node.qetabofqmmnpr();
while (edges.IsValid) {
Edge edge = edges.Edge;
if (!this.movedEdges.GetBool(edge)) {
Node opposite = edge.ronektcm(node);
// An edge moves along when its other end is a sibling, or when the other end has a representative
// under this child's parent, meaning both ends lie in the same shifted region.
if (hierarchy.GetParent(opposite) == parent || hierarchy.rddgkpekmktpjlgba(opposite, hierarchy.GetParent(node)) != null) {
this.MoveEdge(edge, dx, dy);
this.movedEdges.SetBool(edge, true);
}
}
edges.Next();
}
// Edges in the group's two edge lists move with the group only if neither end has a representative
// under the other end's parent.
if (this.IsEffectiveGroup(node, hierarchy)) {
var groupEdges = hierarchy.llkplsrtjibfpmo(node).Edges();
while (groupEdges.IsValid) {
Edge edge = groupEdges.Edge;
if (!this.movedEdges.GetBool(edge)) {
Node source = edge.Source;
Node target = edge.Target;
if (hierarchy.rddgkpekmktpjlgba(source, hierarchy.GetParent(target)) == null
&& hierarchy.rddgkpekmktpjlgba(target, hierarchy.GetParent(source)) == null) {
this.MoveEdge(edge, dx, dy);
this.movedEdges.SetBool(edge, true);
}
}
groupEdges.Next();
}
var otherGroupEdges = hierarchy.lobrgsftscqaneqq(node).Edges();
while (otherGroupEdges.IsValid) {
Edge edge = otherGroupEdges.Edge;
if (!this.movedEdges.GetBool(edge)) {
Node source = edge.Source;
Node target = edge.Target;
if (hierarchy.rddgkpekmktpjlgba(source, hierarchy.GetParent(target)) == null
&& hierarchy.rddgkpekmktpjlgba(target, hierarchy.GetParent(source)) == null) {
this.MoveEdge(edge, dx, dy);
this.movedEdges.SetBool(edge, true);
}
}
otherGroupEdges.Next();
}
// A group with a recorded location passes on its own displacement. Example: recorded at (100, 50)
// after its pass and now at (300, 80) after the shift above, its children move by (200, 30).
// Clearing the entry keeps GetNodeOffset from applying it again.
var oldLocation = (jtgcdqf.Double)this.oldGroupLocations.Get(node);
if (oldLocation != null) {
this.MoveChildren(hierarchy, node, nodeRect.X - oldLocation.a, nodeRect.Y - oldLocation.b);
} else {
this.MoveChildren(hierarchy, node, dx, dy);
}
this.oldGroupLocations.Set(node, null);
}
childs = childs.qnng();
}
}
/// <summary>
/// Moves every point of the edge layout by the same amount, so the path keeps its shape relative to
/// the moved nodes.
/// </summary>
private void MoveEdge(Edge edge, double dx, double dy) {
IEdgeLayout linkagePoints = this.layoutGraph.sahfrgpdbngso(edge);
for (int i = 0; i < linkagePoints.PointCount(); i++) {
Point2D hlp = linkagePoints.GetPoint(i);
linkagePoints.SetPoint(i, hlp.a + dx, hlp.b + dy);
}
}
public virtual IGroupBoundsCalculator GroupBoundsCalculator {
get { return this.groupBoundsCalculator; }
set { this.groupBoundsCalculator = value; }
}
/// <summary>
/// The centers stored here are what RestoreSketchCenters writes back before each pass.
/// </summary>
private void StoreSketchCenters() {
var nodeIt = this.layoutGraph.khrgpfroknjss();
while (nodeIt.IsValid) {
Node node = nodeIt.Node;
var center = this.layoutGraph.llidgjmdj(node);
this.sketchCenters.Set(node, center);
nodeIt.Next();
}
}
/// <summary>
/// Keeps references to the user's maps and removes the keys, so the passes start without the
/// original grouping; RestoreGroupingKeys registers them again, even when a reference is null.
/// </summary>
private void BackupGroupingKeys() {
this.groupMarkers = this.layoutGraph.jhnrddgjtljrbas(GroupingKeys.GroupDpKey);
this.nodeIds = this.layoutGraph.jhnrddgjtljrbas(GroupingKeys.NodeIdDpKey);
this.parentNodeIds = this.layoutGraph.jhnrddgjtljrbas(GroupingKeys.ParentNodeIdDpKey);
this.layoutGraph.jnmkinoqrjhkagoqtf(GroupingKeys.GroupDpKey);
this.layoutGraph.jnmkinoqrjhkagoqtf(GroupingKeys.NodeIdDpKey);
this.layoutGraph.jnmkinoqrjhkagoqtf(GroupingKeys.ParentNodeIdDpKey);
}
/// <summary>
/// PublishGroupingKeys registers all three keys together, so checking the group key alone is
/// enough.
/// </summary>
private void RemoveGroupingKeys() {
if (this.layoutGraph.jhnrddgjtljrbas(GroupingKeys.GroupDpKey) != null) {
this.layoutGraph.jnmkinoqrjhkagoqtf(GroupingKeys.GroupDpKey);
this.layoutGraph.jnmkinoqrjhkagoqtf(GroupingKeys.NodeIdDpKey);
this.layoutGraph.jnmkinoqrjhkagoqtf(GroupingKeys.ParentNodeIdDpKey);
}
}
/// <summary>
/// Marks as groups, for the current pass, exactly the effective groups without their own layouter,
/// since their content is laid out together with them. Each of their children is given the group's
/// id as its parent id. The keys are registered only if such a group exists.
/// </summary>
private void PublishGroupingKeys(GroupHierarchy hierarchy) {
var groupMap = nfts.sbeagdkoejkioooifkn();
var parentNodeIdMap = nfts.sbeagdkoejkioooifkn();
bool add = false;
var iter = this.layoutGraph.khrgpfroknjss();
while (iter.IsValid) {
Node node = iter.Node;
if (this.IsEffectiveGroup(node, hierarchy) && !this.HasNodeLayouter(node)) {
add = true;
groupMap.SetBool(node, true);
var childs = hierarchy.GetChildren(node).Nodes();
while (childs.IsValid) {
Node child = childs.Node;
parentNodeIdMap.Set(child, this.nodeIds.Get(node));
childs.Next();
}
}
iter.Next();
}
if (add) {
this.layoutGraph.dfkdnmlkqegqlma(GroupingKeys.GroupDpKey, groupMap);
this.layoutGraph.dfkdnmlkqegqlma(GroupingKeys.ParentNodeIdDpKey, parentNodeIdMap);
// Ids are read through the saved user map, because the user's key is not registered during passes.
this.layoutGraph.dfkdnmlkqegqlma(GroupingKeys.NodeIdDpKey, new NodeIdDataProvider(this));
}
}
private void RestoreGroupingKeys() {
this.layoutGraph.dfkdnmlkqegqlma(GroupingKeys.GroupDpKey, this.groupMarkers);
this.layoutGraph.dfkdnmlkqegqlma(GroupingKeys.NodeIdDpKey, this.nodeIds);
this.layoutGraph.dfkdnmlkqegqlma(GroupingKeys.ParentNodeIdDpKey, this.parentNodeIds);
}
/// <summary>
/// Only ends with a strong port constraint have their point saved, so only those are forced back
/// after layout.
/// </summary>
private void StorePortOffsets() {
var edges = this.layoutGraph.qetabofqmmnpr();
while (edges.IsValid) {
Edge edge = edges.Edge;
if (this.sourcePortConstraints != null && this.IsStrongConstraint(edge, this.sourcePortConstraints)) {
this.originalSourcePorts.Put(edge, this.layoutGraph.qppdscgepjppnihrn(edge));
}
if (this.targetPortConstraints != null && this.IsStrongConstraint(edge, this.targetPortConstraints)) {
this.originalTargetPorts.Put(edge, this.layoutGraph.ooccpssjjeqsqpcih(edge));
}
edges.Next();
}
}
/// <summary>
/// A saved point is written back only when it differs from the current one, as judged by CompareTo.
/// </summary>
private void RestorePortOffsets() {
var edges = this.layoutGraph.qetabofqmmnpr();
while (edges.IsValid) {
Edge edge = edges.Edge;
var sourcePort = (Point2D)this.originalSourcePorts.Get(edge);
if (sourcePort != null && this.layoutGraph.qppdscgepjppnihrn(edge).CompareTo(sourcePort) != 0) {
this.layoutGraph.idjjllrpporsjqqta(edge, sourcePort);
}
var targetPort = (Point2D)this.originalTargetPorts.Get(edge);
if (targetPort != null && this.layoutGraph.ooccpssjjeqsqpcih(edge).CompareTo(targetPort) != 0) {
this.layoutGraph.gojrirrojskngbaon(edge, targetPort);
}
edges.Next();
}
}
private void InitPortData() {
this.originalSources = new EdgeDataMap();
this.originalTargets = new EdgeDataMap();
this.originalSourcePorts = new EdgeDataMap();
this.originalTargetPorts = new EdgeDataMap();
this.sourcePortConstraints = this.layoutGraph.jhnrddgjtljrbas(PortAndGroupDataKeys.SourcePortConstraintDpKey);
this.targetPortConstraints = this.layoutGraph.jhnrddgjtljrbas(PortAndGroupDataKeys.TargetPortConstraintDpKey);
this.sourcePortCandidates = this.layoutGraph.jhnrddgjtljrbas(EdgeTag.SourcePcListDpKey);
this.targetPortCandidates = this.layoutGraph.jhnrddgjtljrbas(EdgeTag.TargetPcListDpKey);
}
/// <summary>
/// A fixed candidate is copied with its offsets shifted into the group's frame, keeping its
/// direction and saan. A free candidate becomes a generated row for each side its direction flags
/// allow, priced against the recorded exits of the edge's node and using saan as base cost.
/// </summary>
private PointPath TranslateCandidate(EdgeTag candidate, Point2D offset, Edge edge, bool atSource) {
var modifiedPortList = new PointPath();
if (candidate.Fixed) {
modifiedPortList.Add(EdgeTag.intrsksftkscatd(candidate.XOffset + offset.a, candidate.YOffset + offset.b, candidate.Direction, candidate.saan));
} else {
var sides = (SideCandidates)this.sideCandidateMap.Get(atSource ? edge.Source : edge.Target);
if (candidate.frjgclngtaiho(CompassFlags.North)) {
modifiedPortList.drngaj((zaldaNia.jalsaTro.Util.ICollection)this.CreateNorthCandidates(edge, atSource, offset, candidate.saan, sides.NorthCandidates));
}
if (candidate.frjgclngtaiho(CompassFlags.South)) {
modifiedPortList.drngaj((zaldaNia.jalsaTro.Util.ICollection)this.CreateSouthCandidates(edge, atSource, offset, candidate.saan, sides.SouthCandidates));
}
if (candidate.frjgclngtaiho(CompassFlags.West)) {
modifiedPortList.drngaj((zaldaNia.jalsaTro.Util.ICollection)this.CreateWestCandidates(edge, atSource, offset, candidate.saan, sides.WestCandidates));
}
if (candidate.frjgclngtaiho(CompassFlags.East)) {
modifiedPortList.drngaj((zaldaNia.jalsaTro.Util.ICollection)this.CreateEastCandidates(edge, atSource, offset, candidate.saan, sides.EastCandidates));
}
}
return modifiedPortList;
}
/// <summary>
/// Returns candidates for the end of edge at node, shifted by offset into the group's frame. A
/// self-loop is handled as a target end. Without stored candidates, it falls back to candidates on
/// all sides only when AutoAssignPortCandidates is set. It returns null when node is neither end.
/// </summary>
private PointPath GetCandidates(Node node, Edge edge, Point2D offset) {
if (edge.Target != node) {
if (edge.Source != node) {
return null;
}
var modifiedSourcePortList = (PointPath)this.sourceCandidates.Get(edge);
if (modifiedSourcePortList != null && !modifiedSourcePortList.Empty) {
var target = new PointPath();
var modifiedPortIter = modifiedSourcePortList.Cursor();
while (modifiedPortIter.IsValid) {
var modifiedPort = (EdgeTag)modifiedPortIter.Current;
target.idfpaf(this.TranslateCandidate(modifiedPort, offset, edge, true));
modifiedPortIter.Next();
}
return target;
}
if (!this.autoAssignPortCandidates) {
return null;
}
return this.CreateAllCandidates(edge, true, offset, DefaultCandidateCost);
}
var modifiedTargetPortList = (PointPath)this.targetCandidates.Get(edge);
if (modifiedTargetPortList != null && !modifiedTargetPortList.Empty) {
var result = new PointPath();
var modifiedPortIter = modifiedTargetPortList.Cursor();
while (modifiedPortIter.IsValid) {
var modifiedPort = (EdgeTag)modifiedPortIter.Current;
result.idfpaf(this.TranslateCandidate(modifiedPort, offset, edge, false));
modifiedPortIter.Next();
}
return result;
}
if (!this.autoAssignPortCandidates) {
return null;
}
return this.CreateAllCandidates(edge, false, offset, DefaultCandidateCost);
}
/// <summary>
/// Example: point (25, 5) with origin (20, 10) gives (5, -5).
/// </summary>
private static Point2D Subtract(Point2D point, Point2D origin) {
return new Point2D(point.X - origin.X, point.Y - origin.Y);
}
/// <summary>
/// Finds where a path leaves the bounds and adds that point, relative to the node center, to the
/// side list it leaves through. It walks to the first segment not fully inside, stopping at the
/// last segment. If that segment starts inside, the first crossing with the top, bottom, left or
/// right border wins, in that order. Otherwise the start point is classified by which border it
/// lies beyond.
/// </summary>
private void ClassifyPathExit(RectD bounds, Polyline path, SideCandidates candidates) {
int index = 0;
LineSegment line = path.rhljgkfptnreir(index);
while (index < path.Length() - 1 && bounds.Contains(line.FirstEndPoint) && bounds.Contains(line.SecondEndPoint)) {
index++;
line = path.rhljgkfptnreir(index);
}
if (line == null) {
return;
}
Point2D start = line.FirstEndPoint;
Point2D topLeft = bounds.Location;
var center = new Point2D(topLeft.X + bounds.Width * 0.5, topLeft.Y + bounds.Height * 0.5);
// Example: bounds at (0, 0) sized 40 by 20 have center (20, 10); a segment from (20, 10) to (20,
// -30) crosses the top at (20, 0) and is stored as a north crossing (0, -10).
if (bounds.Contains(start)) {
var top = new LineSegment(topLeft, new Point2D(topLeft.a + bounds.Width, topLeft.b));
Point2D crossing = LineSegment.GetIntersection(line, top);
if (crossing != null) {
candidates.NorthCandidates.Add(Subtract(crossing, center));
return;
}
var bottom = new LineSegment(new Point2D(topLeft.a, topLeft.b + bounds.Height), new Point2D(topLeft.a + bounds.Width, topLeft.b + bounds.Height));
crossing = LineSegment.GetIntersection(line, bottom);
if (crossing != null) {
candidates.SouthCandidates.Add(Subtract(crossing, center));
return;
}
var left = new LineSegment(new Point2D(topLeft.a, topLeft.b), new Point2D(topLeft.a, topLeft.b + bounds.Height));
crossing = LineSegment.GetIntersection(line, left);
if (crossing != null) {
candidates.WestCandidates.Add(Subtract(crossing, center));
return;
}
var right = new LineSegment(new Point2D(topLeft.a + bounds.Width, topLeft.b), new Point2D(topLeft.a + bounds.Width, topLeft.b + bounds.Height));
crossing = LineSegment.GetIntersection(line, right);
if (crossing != null) {
candidates.EastCandidates.Add(Subtract(crossing, center));
return;
}
}
// A start outside the box is matched against top, bottom, left and right in that order, so a
// corner point counts as north or south.
if (start.Y <= topLeft.Y) {
candidates.NorthCandidates.Add(Subtract(start, center));
return;
}
if (start.Y >= topLeft.Y + bounds.Height) {
candidates.SouthCandidates.Add(Subtract(start, center));
return;
}
if (start.X <= topLeft.X) {
candidates.WestCandidates.Add(Subtract(start, center));
return;
}
if (start.X >= topLeft.X + bounds.Width) {
candidates.EastCandidates.Add(Subtract(start, center));
}
}
/// <summary>
/// Exits are recorded on the node at the given end, with bounds from aiqrjaqhajtn. For a target
/// end, the path is first replaced by the result of ddjfjjdlfejik, since ClassifyPathExit always
/// walks from the first segment.
/// </summary>
private void RecordPathExit(Edge edge, bool atSource, Polyline path) {
Node node = atSource ? edge.Source : edge.Target;
var info = (SideCandidates)this.sideCandidateMap.Get(node);
var rectd = this.layoutGraph.aiqrjaqhajtn(node);
if (!atSource) {
path = path.ddjfjjdlfejik();
}
this.ClassifyPathExit(rectd, path, info);
}
/// <summary>
/// Open interval of MinPointDistance on both sides. Example: with reference 11.5, the value 10 is
/// close and 9.5 is not.
/// </summary>
private bool IsClose(double value, double reference) {
return value + MinPointDistance > reference && value - MinPointDistance < reference;
}
/// <summary>
/// Spreads an odd number of candidates, at least the node degree, evenly along the top side,
/// relative to the center and then shifted by offset. The middle candidate costs cost, the others
/// cost plus one, and any within MinPointDistance of a recorded north crossing cost ten more.
/// Example: width 60 and degree 2 give three candidates at x -15, 0 and 15, costing 2, 1 and 2; a
/// crossing at x 1 raises the middle one to 11.
/// </summary>
private PointPath CreateNorthCandidates(Edge edge, bool atSource, Point2D offset, double cost, PointPath crossings) {
var info = atSource ? (CombinedCandidates)this.combinedCandidateMap.Get(edge.Source) : (CombinedCandidates)this.combinedCandidateMap.Get(edge.Target);
var pointList = new PointPath();
int degree = atSource ? this.nodeDegrees.GetInt(edge.Source) : this.nodeDegrees.GetInt(edge.Target);
int cnt = degree % 2 == 0 ? degree + 1 : degree;
var size = atSource ? this.layoutGraph.dnkrasl(edge.Source) : this.layoutGraph.dnkrasl(edge.Target);
var path = crossings.Cursor();
double xc = path.IsValid ? ((Point2D)path.Current).X : double.MaxValue;
// calculate the minimal port distance an iterate over all possible port positions
double pdy = size.Height / 2;
double pdx = size.Width / 2;
double portDistance = size.Width / (cnt + 1);
int middle = (cnt - 1) / 2;
for (int i = 0; i < cnt; i++) {
double x = -pdx + portDistance * (i + 1);
// The crossing cursor only moves forward, so crossings are compared in list order as x grows; once
// it runs out, xc becomes double.MaxValue and no candidate is penalized.
while (x > xc + MinPointDistance) {
path.Next();
xc = path.IsValid ? ((Point2D)path.Current).X : double.MaxValue;
}
double candidateCost = cost;
if (i != middle) {
candidateCost++;
}
if (this.IsClose(x, xc)) {
candidateCost += CandidatePenalty;
}
pointList.Add(EdgeTag.intrsksftkscatd(x + offset.a, -pdy + offset.b, CompassFlags.North, candidateCost));
}
// The list is kept as the node's latest north row, so CreateAllCandidates can merge it.
if (info != null) {
info.NorthCandidates = pointList;
}
return pointList;
}
/// <summary>
/// Same as the north side, but along the bottom, at y plus half the height.
/// </summary>
private PointPath CreateSouthCandidates(Edge edge, bool atSource, Point2D offset, double cost, PointPath crossings) {
var info = atSource ? (CombinedCandidates)this.combinedCandidateMap.Get(edge.Source) : (CombinedCandidates)this.combinedCandidateMap.Get(edge.Target);
var pointList = new PointPath();
int degree = atSource ? this.nodeDegrees.GetInt(edge.Source) : this.nodeDegrees.GetInt(edge.Target);
int cnt = degree % 2 == 0 ? degree + 1 : degree;
var size = atSource ? this.layoutGraph.dnkrasl(edge.Source) : this.layoutGraph.dnkrasl(edge.Target);
var path = crossings.Cursor();
double xc = path.IsValid ? ((Point2D)path.Current).X : double.MaxValue;
// calculate the minimal port distance an iterate over all possible port positions
double pdy = size.Height / 2;
double pdx = size.Width / 2;
double portDistance = size.Width / (cnt + 1);
int middle = (cnt - 1) / 2;
for (int i = 0; i < cnt; i++) {
double x = -pdx + portDistance * (i + 1);
while (x > xc + MinPointDistance) {
path.Next();
xc = path.IsValid ? ((Point2D)path.Current).X : double.MaxValue;
}
double candidateCost = cost;
if (i != middle) {
candidateCost++;
}
if (this.IsClose(x, xc)) {
candidateCost += CandidatePenalty;
}
pointList.Add(EdgeTag.intrsksftkscatd(x + offset.a, pdy + offset.b, CompassFlags.South, candidateCost));
}
if (info != null) {
info.SouthCandidates = pointList;
}
return pointList;
}
/// <summary>
/// Same scheme along the left side: positions run over the height, are compared with the y of
/// recorded west crossings, and x is minus half the width.
/// </summary>
private PointPath CreateWestCandidates(Edge edge, bool atSource, Point2D offset, double cost, PointPath crossings) {
var info = atSource ? (CombinedCandidates)this.combinedCandidateMap.Get(edge.Source) : (CombinedCandidates)this.combinedCandidateMap.Get(edge.Target);
var pointList = new PointPath();
int degree = atSource ? this.nodeDegrees.GetInt(edge.Source) : this.nodeDegrees.GetInt(edge.Target);
int cnt = degree % 2 == 0 ? degree + 1 : degree;
var size = atSource ? this.layoutGraph.dnkrasl(edge.Source) : this.layoutGraph.dnkrasl(edge.Target);
var path = crossings.Cursor();
double yc = path.IsValid ? ((Point2D)path.Current).Y : double.MaxValue;
// calculate the minimal port distance an iterate over all possible port positions
double pdy = size.Height / 2;
double pdx = size.Width / 2;
double portDistance = size.Height / (cnt + 1);
int middle = (cnt - 1) / 2;
for (int i = 0; i < cnt; i++) {
double y = -pdy + portDistance * (i + 1);
while (y > yc + MinPointDistance) {
path.Next();
yc = path.IsValid ? ((Point2D)path.Current).Y : double.MaxValue;
}
double candidateCost = cost;
if (i != middle) {
candidateCost++;
}
if (this.IsClose(y, yc)) {
candidateCost += CandidatePenalty;
}
pointList.Add(EdgeTag.intrsksftkscatd(-pdx + offset.a, y + offset.b, CompassFlags.West, candidateCost));
}
if (info != null) {
info.WestCandidates = pointList;
}
return pointList;
}
/// <summary>
/// Same as the west side, but along the right side, at plus half the width.
/// </summary>
private PointPath CreateEastCandidates(Edge edge, bool atSource, Point2D offset, double cost, PointPath crossings) {
var info = atSource ? (CombinedCandidates)this.combinedCandidateMap.Get(edge.Source) : (CombinedCandidates)this.combinedCandidateMap.Get(edge.Target);
var pointList = new PointPath();
int degree = atSource ? this.nodeDegrees.GetInt(edge.Source) : this.nodeDegrees.GetInt(edge.Target);
int cnt = degree % 2 == 0 ? degree + 1 : degree;
var size = atSource ? this.layoutGraph.dnkrasl(edge.Source) : this.layoutGraph.dnkrasl(edge.Target);
var path = crossings.Cursor();
double yc = path.IsValid ? ((Point2D)path.Current).Y : double.MaxValue;
// calculate the minimal port distance an iterate over all possible port positions
double pdy = size.Height / 2;
double pdx = size.Width / 2;
double portDistance = size.Height / (cnt + 1);
int middle = (cnt - 1) / 2;
for (int i = 0; i < cnt; i++) {
double y = -pdy + portDistance * (i + 1);
while (y > yc + MinPointDistance) {
path.Next();
yc = path.IsValid ? ((Point2D)path.Current).Y : double.MaxValue;
}
double candidateCost = cost;
if (i != middle) {
candidateCost++;
}
if (this.IsClose(y, yc)) {
candidateCost += CandidatePenalty;
}
pointList.Add(EdgeTag.intrsksftkscatd(pdx + offset.a, y + offset.b, CompassFlags.East, candidateCost));
}
// Assigns and returns the same list, as the other three sides do in two steps.
if (info != null) {
return info.EastCandidates = pointList;
}
return pointList;
}
/// <summary>
/// Builds all four side rows for the end, each stored in the node's CombinedCandidates, and returns
/// them merged north, south, west, east. Without CombinedCandidates for the node it returns null.
/// </summary>
private PointPath CreateAllCandidates(Edge edge, bool atSource, Point2D offset, double cost) {
CombinedCandidates info = atSource ? (CombinedCandidates)this.combinedCandidateMap.Get(edge.Source) : (CombinedCandidates)this.combinedCandidateMap.Get(edge.Target);
Node node = atSource ? edge.Source : edge.Target;
SideCandidates sides = (SideCandidates)this.sideCandidateMap.Get(node);
this.CreateNorthCandidates(edge, atSource, offset, cost, sides.NorthCandidates);
this.CreateSouthCandidates(edge, atSource, offset, cost, sides.SouthCandidates);
this.CreateWestCandidates(edge, atSource, offset, cost, sides.WestCandidates);
this.CreateEastCandidates(edge, atSource, offset, cost, sides.EastCandidates);
if (info == null) {
return null;
}
return info.MergeCandidates();
}
/// <summary>
/// Builds the generic grid of port entries for a group node. An odd count, at least edgeCount, is
/// placed on each side, at the node center frame and without an offset. Example: edgeCount 2 gives
/// 3 per side, so 12 entries.
/// </summary>
private PortEntries CreatePortEntries(Node node, int edgeCount) {
var newModPointList = new PortEntries();
var size = this.layoutGraph.dnkrasl(node);
int cnt = edgeCount % 2 == 0 ? edgeCount + 1 : edgeCount;
// calculate the minimal port distance an iterate over all possible port positions
double pdy = size.Height / 2;
double pdx = size.Width / 2;
double portDistance = size.Width / (cnt + 1);
for (int i = 0; i < cnt; i++) {
double o = -pdx + portDistance * (i + 1);
newModPointList.Add(EdgeTag.intrsksftkscatd(o, -pdy, CompassFlags.North));
newModPointList.Add(EdgeTag.intrsksftkscatd(o, pdy, CompassFlags.South));
}
portDistance = size.Height / (cnt + 1);
for (int i = 0; i < cnt; i++) {
double o = -pdy + portDistance * (i + 1);
newModPointList.Add(EdgeTag.intrsksftkscatd(-pdx, o, CompassFlags.West));
newModPointList.Add(EdgeTag.intrsksftkscatd(pdx, o, CompassFlags.East));
}
return newModPointList;
}
/// <summary>
/// For every effective group with its own layouter, reattaches the listed edges to the group node.
/// Each edge's inner end node is saved in originalTargets or originalSources. Its candidates are
/// shifted by the accumulated offset plus the inner node's center relative to the group. Its end
/// point is shifted by the accumulated offset. The group's port entries are the generic grid plus
/// all these candidates.
/// </summary>
private void RedirectGroupEdges(GroupHierarchy hierarchy) {
var nodeIt = this.layoutGraph.khrgpfroknjss();
while (nodeIt.IsValid) {
Node node = nodeIt.Node;
var candidates = new PointPath();
if (this.IsEffectiveGroup(node, hierarchy) && this.HasNodeLayouter(node)) {
Point2D center = this.layoutGraph.llidgjmdj(node);
int edgeCount = 0;
// move the targets of these edges to the group node
var edges = hierarchy.llkplsrtjibfpmo(node).Edges();
while (edges.IsValid) {
Edge edge = edges.Edge;
// edgeCount counts every listed edge, including those that already end at the group, and sizes the
// generic grid.
edgeCount++;
if (edge.Target != node) {
Point2D targetCenter = this.layoutGraph.llidgjmdj(edge.Target);
var relative = new Point2D(targetCenter.a - center.a, targetCenter.b - center.b);
if (edge.Source.Graph != null) {
this.originalTargets.Put(edge, edge.Target);
Point2D targetPort = this.layoutGraph.jitkhgmpcaojqaeeq(edge);
Point2D targetOffset = this.GetAccumulatedOffset(hierarchy, edge.Target, node);
var modifiedPortList = this.GetCandidates(edge.Target, edge, Point2D.Add(targetOffset, relative));
if (modifiedPortList != null) {
this.modifiedTargetCandidates.Set(edge, modifiedPortList);
candidates.drngaj((zaldaNia.jalsaTro.Util.ICollection)modifiedPortList);
}
this.ChangeEdge(edge, edge.Source, node);
this.layoutGraph.mmpdafdqidsfsllol(edge, new Point2D(targetPort.a + targetOffset.a, targetPort.b + targetOffset.b));
if (edge.Graph == null) {
this.layoutGraph.spkrag(edge);
}
} else {
// When the source's Graph is null, the edge is redirected only if the source has a representative
// under the group's parent whose Graph is non-null.
Node representative = hierarchy.rddgkpekmktpjlgba(edge.Source, hierarchy.GetParent(node));
if (representative != null && representative.Graph != null) {
this.originalTargets.Put(edge, edge.Target);
Point2D targetPort = this.layoutGraph.jitkhgmpcaojqaeeq(edge);
Point2D targetOffset = this.GetAccumulatedOffset(hierarchy, edge.Target, node);
var modifiedPortList = this.GetCandidates(edge.Target, edge, Point2D.Add(targetOffset, relative));
if (modifiedPortList != null) {
this.modifiedTargetCandidates.Set(edge, modifiedPortList);
candidates.drngaj((zaldaNia.jalsaTro.Util.ICollection)modifiedPortList);
}
this.ChangeEdge(edge, edge.Source, node);
this.layoutGraph.mmpdafdqidsfsllol(edge, new Point2D(targetPort.a + targetOffset.a, targetPort.b + targetOffset.b));
}
}
}
edges.Next();
}
// move the sources of these edges to the group node
edges = hierarchy.lobrgsftscqaneqq(node).Edges();
while (edges.IsValid) {
Edge edge = edges.Edge;
edgeCount++;
if (edge.Source != node) {
Point2D sourceCenter = this.layoutGraph.llidgjmdj(edge.Source);
var relative = new Point2D(sourceCenter.a - center.a, sourceCenter.b - center.b);
if (edge.Target.Graph != null) {
this.originalSources.Put(edge, edge.Source);
Point2D sourcePort = this.layoutGraph.heilddfhheishihtq(edge);
Point2D sourceOffset = this.GetAccumulatedOffset(hierarchy, edge.Source, node);
var modifiedPortList = this.GetCandidates(edge.Source, edge, Point2D.Add(sourceOffset, relative));
if (modifiedPortList != null) {
this.modifiedSourceCandidates.Set(edge, modifiedPortList);
candidates.drngaj((zaldaNia.jalsaTro.Util.ICollection)modifiedPortList);
}
this.ChangeEdge(edge, node, edge.Target);
this.layoutGraph.qmlqdlekbaqqjkdok(edge, new Point2D(sourcePort.a + sourceOffset.a, sourcePort.b + sourceOffset.b));
if (edge.Graph == null) {
this.layoutGraph.spkrag(edge);
}
} else {
Node representative = hierarchy.rddgkpekmktpjlgba(edge.Target, hierarchy.GetParent(node));
if (representative != null && representative.Graph != null) {
this.originalSources.Put(edge, edge.Source);
Point2D sourcePort = this.layoutGraph.heilddfhheishihtq(edge);
Point2D sourceOffset = this.GetAccumulatedOffset(hierarchy, edge.Source, node);
var modifiedPortList = this.GetCandidates(edge.Source, edge, Point2D.Add(sourceOffset, relative));
if (modifiedPortList != null) {
this.modifiedSourceCandidates.Set(edge, modifiedPortList);
candidates.drngaj((zaldaNia.jalsaTro.Util.ICollection)modifiedPortList);
}
this.ChangeEdge(edge, node, edge.Target);
this.layoutGraph.qmlqdlekbaqqjkdok(edge, new Point2D(sourcePort.a + sourceOffset.a, sourcePort.b + sourceOffset.b));
}
}
}
edges.Next();
}
// Only groups that got at least one candidate receive port entries.
if (!candidates.Empty) {
var entries = this.CreatePortEntries(node, edgeCount);
var candidateIt = candidates.Cursor();
while (candidateIt.IsValid) {
entries.Add((EdgeTag)candidateIt.Current);
candidateIt.Next();
}
this.nodePortEntries.Set(node, entries);
}
}
nodeIt.Next();
}
}
/// <summary>
/// Calls spkrag on the ends and the edge when their Graph is null, so brdnslefpq can act on them,
/// and calls ihpc afterwards on exactly those elements.
/// </summary>
private void ChangeEdge(Edge edge, Node newSource, Node newTarget) {
bool sourceReinserted = false;
Node source = edge.Source;
if (source.Graph == null) {
this.layoutGraph.spkrag(source);
sourceReinserted = true;
}
bool targetReinserted = false;
Node target = edge.Target;
if (target.Graph == null) {
this.layoutGraph.spkrag(target);
targetReinserted = true;
}
bool edgeReinserted = false;
if (edge.Graph == null) {
this.layoutGraph.spkrag(edge);
edgeReinserted = true;
}
this.layoutGraph.brdnslefpq(edge, newSource, newTarget);
if (edgeReinserted) {
this.layoutGraph.ihpc(edge);
}
if (sourceReinserted) {
this.layoutGraph.ihpc(source);
}
if (targetReinserted) {
this.layoutGraph.ihpc(target);
}
}
/// <summary>
/// Returns a new polyline with origin subtracted from every point; a null origin gives an unshifted
/// copy.
/// </summary>
private static Polyline TranslatePath(Polyline path, Point2D origin) {
if (origin == null) {
origin = new Point2D(0, 0);
}
int pointIndex = 0;
Point2D[] path2 = new Point2D[path.Length()];
var points = path.Points();
while (points.IsValid) {
Point2D point = points.Point;
path2[pointIndex++] = new Point2D(point.a - origin.a, point.b - origin.b);
points.Next();
}
return new Polyline(path2);
}
/// <summary>
/// Takes a snapshot of the edges first, because reattaching them changes the graph's edge list.
/// Sources are restored in the first loop and targets in the second, so an edge redirected at both
/// ends gets both ends back. Every edge also has its exits recorded at its current end nodes, which
/// feeds the crossing penalties of later passes.
/// </summary>
private void RestoreEdges(GroupHierarchy hierarchy) {
var linkageEdges = new EdgeList(this.layoutGraph.qetabofqmmnpr());
var linkageEdgeIt = linkageEdges.Edges();
while (linkageEdgeIt.IsValid) {
Edge linkageEdge = linkageEdgeIt.Edge;
var originalSource = (Node)this.originalSources.Get(linkageEdge);
if (originalSource != null) {
var allPort = this.layoutGraph.heilddfhheishihtq(linkageEdge);
// Subtracting the offset accumulated between the original end and the group converts path and end
// point back into the frame of the inner node.
var parentPort = this.GetAccumulatedOffset(hierarchy, originalSource, hierarchy.GetParent(linkageEdge.Source));
var restPath = TranslatePath(this.layoutGraph.GetPath(linkageEdge), parentPort);
this.ChangeEdge(linkageEdge, originalSource, linkageEdge.Target);
this.layoutGraph.qmlqdlekbaqqjkdok(linkageEdge, new Point2D(allPort.a - parentPort.a, allPort.b - parentPort.b));
this.RecordPathExit(linkageEdge, true, restPath);
if (linkageEdge.Graph != null) {
this.layoutGraph.ihpc(linkageEdge);
}
} else {
this.RecordPathExit(linkageEdge, true, TranslatePath(this.layoutGraph.GetPath(linkageEdge), null));
}
linkageEdgeIt.Next();
}
linkageEdgeIt = linkageEdges.Edges();
while (linkageEdgeIt.IsValid) {
Edge edge = linkageEdgeIt.Edge;
var originalTarget = (Node)this.originalTargets.Get(edge);
if (originalTarget != null) {
var allPort = this.layoutGraph.jitkhgmpcaojqaeeq(edge);
var parentPort = this.GetAccumulatedOffset(hierarchy, originalTarget, hierarchy.GetParent(edge.Target));
var restPath = TranslatePath(this.layoutGraph.GetPath(edge), parentPort);
this.ChangeEdge(edge, edge.Source, originalTarget);
this.layoutGraph.mmpdafdqidsfsllol(edge, new Point2D(allPort.a - parentPort.a, allPort.b - parentPort.b));
this.RecordPathExit(edge, false, restPath);
if (edge.Graph != null) {
this.layoutGraph.ihpc(edge);
}
} else {
this.RecordPathExit(edge, false, TranslatePath(this.layoutGraph.GetPath(edge), null));
}
linkageEdgeIt.Next();
}
}
/// <summary>
/// A missing constraint counts as not strong.
/// </summary>
private bool IsStrongConstraint(Edge edge, IDataMapReader constraints) {
PortConstraint portConstraint = (PortConstraint)constraints.Get(edge);
if (portConstraint == null) {
return false;
}
return portConstraint.Strong;
}
/// <summary>
/// A node's offset is its current position minus the location recorded after its own pass. Nodes
/// with no record, or a record cleared by MoveChildren, have a zero offset.
/// </summary>
private Point2D GetNodeOffset(Node node) {
Point2D offset = null;
var rectd = this.layoutGraph.kmdcffqhjgkpg(node);
if (this.oldGroupLocations != null) {
var oldLocation = (jtgcdqf.Double)this.oldGroupLocations.Get(node);
if (oldLocation != null) {
offset = new Point2D(rectd.X - oldLocation.a, rectd.Y - oldLocation.b);
}
}
if (offset == null) {
return new Point2D();
} else {
return offset;
}
}
/// <summary>
/// Sums the offsets of the ancestors of start strictly below stop. Example: for start in G1 inside
/// G2 with stop G2, only G1's offset counts. If stop is not an ancestor, the sum runs up to the
/// top.
/// </summary>
private Point2D GetAccumulatedOffset(GroupHierarchy hierarchy, Node start, Node stop) {
var offset = new Point2D();
if (this.oldGroupLocations != null) {
for (Node node = hierarchy.GetParent(start); node != null && node != stop; node = hierarchy.GetParent(node)) {
offset = Point2D.Add(offset, this.GetNodeOffset(node));
}
}
return offset;
}
/// <summary>
/// Register a map from group node to ILayouter under this key to choose each group's layouter;
/// ApplyLayout takes it off the graph for the run and registers it again at the end.
/// </summary>
public static readonly object GroupNodeLayouterDpKey = "y.layout.grouping.RecursiveGroupLayouter.GROUP_NODE_LAYOUTER_DPKEY";
/// <summary>
/// Mapping a group to this layouter gives it its own pass that does nothing, so its content keeps
/// its arrangement and only the group is resized. A null entry instead merges the content into the
/// enclosing pass.
/// </summary>
public static readonly ILayouter NullLayouterField0 = new NullLayouter();
private class NullLayouter : ILayouter {
public virtual bool AcceptsGraph(LayoutGraph graph) {
return true;
}
public virtual void ApplyLayout(LayoutGraph graph) {
}
}
/// <summary>
/// Hands the content of one pass to its rraifosapk, and FlushCollector ends that state once all
/// passes are done.
/// </summary>
internal class GroupNodeCollector {
private GroupHierarchy hierarchy;
private rraifosapk hider;
private readonly RecursiveGroupLayouter owner;
internal GroupNodeCollector(RecursiveGroupLayouter owner, Graph graph, GroupHierarchy hierarchy) {
this.owner = owner;
this.hierarchy = hierarchy;
this.hider = new rraifosapk(graph);
}
/// <summary>
/// The content is the group's children plus, transitively, the children of effective groups without
/// their own layouter, matching AssignLayoutContexts. For a group without its own layouter, only
/// djthmjqkjo is called.
/// </summary>
public virtual void CollectChildren(Node group) {
this.hider.tfstohf();
if (group != null && !this.owner.HasNodeLayouter(group)) {
this.hider.djthmjqkjo(group, false);
return;
}
var collected = new rejiofas();
var children = new rejiofas(this.hierarchy.GetChildren(group));
while (!children.Empty) {
Node node = children.PopNode();
collected.Add(node);
if (this.owner.IsEffectiveGroup(node, this.hierarchy) && !this.owner.HasNodeLayouter(node)) {
children.drngaj((zaldaNia.jalsaTro.Util.ICollection)this.hierarchy.GetChildren(node));
}
}
this.hider.ntmmplrkhbl(collected, true);
}
public virtual void FlushCollector() {
this.hider.dhddtjghd();
}
}
/// <summary>
/// Serves node ids from the saved user map while the user's key is replaced.
/// </summary>
private sealed class NodeIdDataProvider : DataProvider {
private readonly RecursiveGroupLayouter owner;
public NodeIdDataProvider(RecursiveGroupLayouter owner) {
this.owner = owner;
}
public override object Get(object dataHolder) {
return this.owner.nodeIds.Get(dataHolder);
}
}
/// <summary>
/// Per node: the points, relative to the node center, where laid-out paths leave each side;
/// ClassifyPathExit fills them and the Create*Candidates methods read them as crossings.
/// </summary>
internal class SideCandidates {
internal PointPath NorthCandidates;
internal PointPath SouthCandidates;
internal PointPath WestCandidates;
internal PointPath EastCandidates;
internal SideCandidates() {
this.NorthCandidates = new PointPath();
this.SouthCandidates = new PointPath();
this.WestCandidates = new PointPath();
this.EastCandidates = new PointPath();
}
}
/// <summary>
/// Per node: the last candidate row created for each side, null until the matching
/// Create*Candidates method runs.
/// </summary>
internal class CombinedCandidates {
internal PointPath NorthCandidates;
internal PointPath SouthCandidates;
internal PointPath WestCandidates;
internal PointPath EastCandidates;
public CombinedCandidates() {
this.NorthCandidates = null;
this.SouthCandidates = null;
this.WestCandidates = null;
this.EastCandidates = null;
}
/// <summary>
/// Concatenates the rows north, south, west, east, skipping sides without a row; with no rows it
/// returns an empty list.
/// </summary>
public virtual PointPath MergeCandidates() {
var list = new PointPath();
if (this.NorthCandidates != null) {
list.drngaj((zaldaNia.jalsaTro.Util.ICollection)this.NorthCandidates);
}
if (this.SouthCandidates != null) {
list.drngaj((zaldaNia.jalsaTro.Util.ICollection)this.SouthCandidates);
}
if (this.WestCandidates != null) {
list.drngaj((zaldaNia.jalsaTro.Util.ICollection)this.WestCandidates);
}
if (this.EastCandidates != null) {
list.drngaj((zaldaNia.jalsaTro.Util.ICollection)this.EastCandidates);
}
return list;
}
}
}
}
