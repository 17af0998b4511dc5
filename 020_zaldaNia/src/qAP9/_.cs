/*
 * Checks the routed edges of a laid-out graph and decides which of them, or which of their
 * segments, are marked. Each edge path is split into one box per segment, and node boxes and label
 * boxes are added. A sweep over all these boxes reports overlapping pairs to a handler, and the
 * handler marks segments or flags edges. The marks are then spread to neighbouring segments, to
 * edge groups and to scope data, and the selected edges that end up marked are returned as a
 * boolean map. `a` must run before `fjMD`, because `fjMD` gives the edge info map back to the
 * graph and drops the per-run state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Algorithms;
namespace qAP9
{
/// <summary>
/// Subclasses supply the acceptance test (`vjML`), the node margin (`br`), the edge info factory
/// (`BjMa`), the group test (`ejMs`) and the post-step `tjMn`; the marking rules stay in this
/// class.
/// </summary>
abstract class qAEz
{
/// <summary>
/// When false, node labels become boxes in the sweep.
/// </summary>
protected bool aAeG;
/// <summary>
/// When false, edge labels are boxed, tied to their closest segment and checked for overlaps.
/// </summary>
protected bool dAeP;
/// <summary>
/// Passed to `CheckEnds` as `checkPorts`; when true, non-orthogonal first and last segments are
/// sent to `CheckPort`.
/// </summary>
protected bool KAej;
/// <summary>
/// When true, an overlapping edge label is flagged through `info.a(index, true)` and `xAem` is set,
/// instead of marking a segment.
/// </summary>
protected bool HAeY;
/// <summary>
/// When true, `CheckEdge` returns at once, so no port, orthogonality or end checks run.
/// </summary>
protected bool GAe3;
/// <summary>
/// Grid origin; the distances used by `IsOnGridX` and `IsOnGridY` are measured from this point.
/// </summary>
protected fhpl SAeO;
/// <summary>
/// Grid spacing; a value of zero or less turns `CheckGrid` off.
/// </summary>
protected double xAe1;
/// <summary>
/// Set whenever a label is flagged; `fjMD` resets it.
/// </summary>
protected bool xAem;
/// <summary>
/// One segment array per edge, indexed by `edge.nAyb()`; `CreateSegments` rebuilds an entry, and
/// that drops any marks held by the old entry.
/// </summary>
YAef[][] segments;
XqXT edgeInfoMap;
EAgV endHelper;
/// <summary>
/// Non-null only when the graph's scope provider also accepts writes; `scopeProvider` then refers
/// to the same object.
/// </summary>
IDataAcceptor scopeMap;
IDataProvider scopeProvider;
IDataProvider sourceGroupMap;
IDataProvider targetGroupMap;
IDataProvider sourcePortGroupMap;
IDataProvider targetPortGroupMap;
private static readonly object ScopeInfoKey = "AUTO_SCOPE_INFO_DPKEY";
/// <summary>
/// Returning false makes `a` return null before any field is set.
/// </summary>
protected abstract bool vjML(LqyC p0, jAYF p1, IDataProvider p2);
/// <summary>
/// Tolerance used by the grid checks, by the box shrink in `Intersects` and by `IntersectsLabel`.
/// </summary>
protected internal double EAeu = 1e-06;
protected abstract double br{ get; }
protected abstract void tjMn(LqyC p0);
protected abstract bool ejMs(Edge p0, Edge p1);
protected abstract AAEX BjMa(IDataProvider p0, Edge p1);
/// <summary>
/// Returns null until `a` fetches the map, and again after `fjMD` releases it.
/// </summary>
protected internal virtual AAEX PjMr(Edge g)
{
if (edgeInfoMap != null)
{
return (AAEX) edgeInfoMap.Get(g);
}
return null;
}
/// <summary>
/// Edge type switch: 0, 1 and 2 choose the branches in `CheckEdge`, and type 2 also changes
/// `MarkFixedGroupEdges` and `CrossesNode`.
/// </summary>
protected internal virtual int FjMt(Edge g)
{
return 0;
}
public virtual IDataProvider a(LqyC graph, jAYF data, IDataProvider selection)
{
// On rejection, nothing is allocated and no map is borrowed, so calling `fjMD` after this return
// is harmless.
if (!vjML(graph, data, selection))
{
return null;
}
// Allocated before the edge loop, because `CreateSegments` writes into it.
segments = new YAef[graph.vAmy()][];
endHelper = new EAgV(graph, this);
edgeInfoMap = graph.Cjb0();
IDataProvider scopeData = graph.ijb7(ScopeInfoKey);
// Scope data is recorded only when the provider can also be written to; otherwise both fields are
// cleared, so `GetScopeInfo` returns null.
if (scopeData is IDataAcceptor)
{
scopeProvider = scopeData;
scopeMap = (IDataAcceptor) scopeData;
}
else
{
scopeProvider = null;
scopeMap = null;
}
qqOh boxes = new qqOh();
bool hasSegments = false, hasLabels = false;
HAED checker = new HAED(graph);
fqJR edges = graph.Cjbp();
while (edges.vj5N())
{
Edge edge = edges.SjnK;
int index = edge.nAyb();
// Info is created only when missing, so an entry that is already in the map is kept as it is.
if (PjMr(edge) == null)
{
edgeInfoMap.Set(edge, BjMa(selection, edge));
}
AAEX info = PjMr(edge);
// Needs the info first: the segments copy `info.b()` as their flag and `info.by()` as their box
// margin.
CreateSegments(graph, edge);
if (!dAeP)
{
PAYe[] labels = graph.tj2G(edge);
if (labels.Length != 0)
{
RAY7 path = graph.Pj2h(edge);
eAYX sourceLayout = graph.yj2l(edge.Source), targetLayout = graph.yj2l(edge.Target);
Lqf3 labelBoxes = new Lqf3(labels.Length);
// Each label box goes into the shared sweep list and also into the per-edge list that is stored on
// the info.
for (int labelIndex = 0; labelIndex < labels.Length; labelIndex++)
{
Bhm5 size = labels[labelIndex].CjeS.lj5o;
nhmK box = labels[labelIndex].hjez.HjEM(size, path, sourceLayout, targetLayout, labels[labelIndex].djeQ);
EdgeLabelBox labelBox = new EdgeLabelBox(edge, labels[labelIndex], box.Oje4, box, labelIndex);
boxes.Add(labelBox);
labelBoxes.Add(labelBox);
}
info.b(labelBoxes);
hasLabels = true;
// Remembers, for each label, the index of its nearest segment; later steps read it back through
// `info.c(labelIndex)`.
for (int labelIndex = 0; labelIndex < labelBoxes.get_Count(); labelIndex++)
{
EdgeLabelBox labelBox = (EdgeLabelBox) labelBoxes.get_Item(labelIndex);
info.a(labelIndex, FindClosestSegment(labelBox.GetBox(), segments[index]));
}
}
}
// The port, type and grid checks run only for edges whose info has `b()` set, which is the same
// flag the segments copy.
if (info.b())
{
CheckEdge(graph, edge, checker);
CheckGrid(edge, graph, checker);
}
// Segments enter the sweep only when `info.c()` is false, so those edges take no part in any
// overlap tests.
if (!info.c())
{
for (int segmentIndex = 0; segmentIndex < segments[index].Length; segmentIndex++)
{
boxes.Add(segments[index][segmentIndex]);
}
hasSegments = true;
}
edges.fj57();
}
// Kept in fields so that `ShareGroup` can read them during the sweep.
sourceGroupMap = graph.ijb7(Ulh1.ylh9);
targetGroupMap = graph.ijb7(Ulh1.qlhU);
sourcePortGroupMap = graph.ijb7(Ulh1.RlhF);
targetPortGroupMap = graph.ijb7(Ulh1.vlhT);
IDataProvider markedNodes = graph.ijb7(LlQv.KlQe), insets = graph.ijb7(Wlql.LlqP);
gqJh nodes = graph.Vjbm();
while (nodes.vj5N())
{
rAp6 node = nodes.qjnJ;
bool marked = markedNodes != null && markedNodes.GetBool(node);
// The outer box grows by `br - 0.51` when `br` is above 0.51; for example, `br` = 2 gives a margin
// of 1.49 on each side. The inner box gets no margin.
vAxE outer = GetNodeBounds(graph, node, insets, br > 0.51 ? br - 0.51 : 0d), inner = GetNodeBounds(graph, node, insets, 0d);
boxes.Add(new NodeBox(node, outer, inner, marked));
// Any node sets this, so the sweep runs as soon as at least one edge contributed segments.
hasLabels = true;
if (!aAeG)
{
eAYX nodeLayout = graph.yj2l(node);
foreach (gAYd label in graph.Ej2R(node))
{
nhmK box = label.hjez.HjEM(label.CjeS.lj5o, nodeLayout, label.djeQ);
boxes.Add(new NodeLabelBox(box));
hasLabels = true;
}
}
nodes.fj57();
}
OverlapHandler handler = new OverlapHandler(this);
if (hasLabels & hasSegments)
{
lAu0.MAu6(boxes, handler);
}
// A label box may be listed more than once; clearing its overlaps after the first pass makes later
// visits see null and skip it.
if (!handler.GetLabelBoxes().rr())
{
IIterator candidates = handler.GetLabelBoxes().ri();
while (candidates.HasNext())
{
EdgeLabelBox labelBox = (EdgeLabelBox) candidates.Next();
Lqf3 overlaps = labelBox.GetOverlaps();
if (overlaps != null)
{
Edge edge = labelBox.GetEdge();
AAEX info = PjMr(edge);
int segmentIndex = info.c(labelBox.GetIndex());
// Labels whose nearest segment is already marked, or whose edge has `info.c()` set, need no more
// work.
if (!this.c(segments[edge.nAyb()][segmentIndex]))
{
IIterator others = overlaps.ri();
while (others.HasNext())
{
pAuO other = (pAuO) others.Next();
if (LabelOverlaps(labelBox, other))
{
if (HAeY)
{
info.a(labelBox.GetIndex(), true);
xAem = true;
break;
}
if (!(other is YAef))
{
break;
}
this.b((YAef) other);
break;
}
}
labelBox.ClearOverlaps();
}
}
}
}
checker.a(graph, this);
ApplySegmentChanges(graph);
d(graph);
tjMn(graph);
MarkFixedGroupEdges(graph);
XqXT result;
fqJR allEdges = graph.Cjbp();
// Copies segment marks into the label states, then drops the per-edge label lists.
while (allEdges.vj5N())
{
UpdateLabelStates(allEdges.SjnK);
allEdges.fj57();
}
result = uhOT.ahOd();
fqJR selectedEdges = graph.Cjbp();
while (selectedEdges.vj5N())
{
Edge edge = selectedEdges.SjnK;
// Only edges that are selected can appear in the result, and only when their info has `c()` set or
// a non-null `d()`.
if (selection.GetBool(edge))
{
AAEX info = PjMr(edge);
if (info.c() || info.d() != null)
{
result.SetBool(edge, true);
}
}
selectedEdges.fj57();
}
StoreScopeInfo(graph);
return result;
}
/// <summary>
/// True when overlapping labels are flagged or edge labels are processed; when true, rebuilding an
/// edge's ends also moves its labels.
/// </summary>
bool AdjustsLabels()
{
return HAeY || !dAeP;
}
/// <summary>
/// Returns the info map to the graph and clears the per-run state; afterwards `PjMr` returns null.
/// </summary>
public virtual void fjMD(LqyC g)
{
if (edgeInfoMap != null)
{
g.Fjbv(edgeInfoMap);
edgeInfoMap = null;
}
segments = null;
endHelper = null;
xAem = false;
}
/// <summary>
/// For type 2 edges, an info with `c()` or a non-null `d()` also gets `a(true)`.
/// </summary>
void MarkFixedGroupEdges(LqyC graph)
{
fqJR edges = graph.Cjbp();
while (edges.vj5N())
{
Edge edge = edges.SjnK;
if (FjMt(edge) == 2)
{
AAEX info = PjMr(edge);
if (info.c() || info.d() != null)
{
info.a(true);
}
}
edges.fj57();
}
}
/// <summary>
/// Source keys are merged with source-port keys, and target keys with target-port keys; the first
/// map wins when both give a key.
/// </summary>
protected virtual void d(LqyC graph)
{
IDataProvider sourceGroups = Combine(graph.ijb7(Ulh1.ylh9), graph.ijb7(Ulh1.RlhF)), targetGroups = Combine(graph.ijb7(Ulh1.qlhU), graph.ijb7(Ulh1.vlhT));
if (sourceGroups == null && targetGroups == null)
{
return;
}
gqJh nodes = graph.Vjbm();
while (nodes.vj5N())
{
// Only groups with at least two ends are returned, so single edges never reach `CheckEdgeGroup`.
IList<object>[] groups = GetEdgeGroups(nodes.qjnJ, sourceGroups, targetGroups);
for (int k = 0; k < groups.Length; k++)
{
IList<object> open = new Lqf3();
IIterator ends = mqf8.c<object>(groups[k]);
while (ends.HasNext())
{
EdgeEnd end = (EdgeEnd) ends.Next();
AAEX info = PjMr(end.edge);
// Ends whose edge is already marked are flagged whole; the rest stay open for the connectivity
// check.
if (info.c() || info.d() != null)
{
info.a(true);
}
else
{
open.Add(end);
}
}
if (open.Count > 1)
{
CheckEdgeGroup(graph, open);
}
}
nodes.fj57();
}
}
/// <summary>
/// Builds a helper graph with one node per open end, using that end's first or last path line. The
/// sweep links two ends when their lines overlap and are both vertical or both horizontal. The
/// largest part is kept; edges in every other part whose info has `b()` set get `a(true)`.
/// </summary>
void CheckEdgeGroup(LqyC graph, IList<object> group)
{
qqOh boxes = new qqOh();
zaldaNia.Algorithms.Graph components = new zaldaNia.Algorithms.Graph();
NqCc nodeMap = components.IjbT();
IIterator ends = mqf8.c<object>(group);
while (ends.HasNext())
{
EdgeEnd end = (EdgeEnd) ends.Next();
mhpm path = graph.hja6(end.edge);
AA4F line = end.atSource ? path.chp0(0) : path.chp0(path.Khp2() - 1);
AAEX info = PjMr(end.edge);
// An end line that is neither horizontal nor vertical within 0.51 flags its edge at once and is
// left out of the helper graph.
if (info.b() && !a(line) && !b(line))
{
info.a(true);
continue;
}
rAp6 node = components.tjbA();
nodeMap.Set(node, end);
boxes.Add(new YAef(end.edge, line, node));
}
lAu0.MAu6(boxes, new ComponentConnector(components));
Cqsf[] parts = AhRC.XhRr(components);
if (parts.Length <= 1)
{
return;
}
int largest = 0;
// Strict comparison keeps the first part on ties; for example, sizes 2, 3, 3 keep index 1.
for (int r = 1; r < parts.Length; r++)
{
if (parts[r].Count > parts[largest].Count)
{
largest = r;
}
}
for (int s = 0; s < parts.Length; s++)
{
if (s == largest)
{
continue;
}
gqJh members = parts[s].iqsw();
while (members.vj5N())
{
EdgeEnd member = (EdgeEnd) nodeMap.Get(members.qjnJ);
AAEX memberInfo = PjMr(member.edge);
if (memberInfo.b())
{
memberInfo.a(true);
}
members.fj57();
}
}
}
/// <summary>
/// Outgoing edges are keyed by source group and incoming edges by target group, in one shared
/// dictionary, so equal keys from both sides form one group. A list is added to the result when it
/// reaches two members, so each returned group has two or more ends and appears once. Later ends
/// still land in the same list object.
/// </summary>
static IList<object>[] GetEdgeGroups(rAp6 node, IDataProvider sourceGroups, IDataProvider targetGroups)
{
Lqf3 result = new Lqf3();
Bqwq groups = new Bqwq();
fqJR outEdges = node.BApE(null);
while (outEdges.vj5N())
{
Edge edge = outEdges.SjnK;
object key = sourceGroups == null ? null : sourceGroups.Get(edge);
if (key != null)
{
if (!groups.ContainsKey(key))
{
groups.set_Item(key, new Lqf3());
}
IList<object> group = (IList<object>) groups.get_Item(key);
group.Add(new EdgeEnd(edge, true));
if (group.Count == 2)
{
result.Add(group);
}
}
outEdges.fj57();
}
fqJR inEdges = node.mApB(null);
while (inEdges.vj5N())
{
Edge edge = inEdges.SjnK;
object key = targetGroups == null ? null : targetGroups.Get(edge);
if (key != null)
{
if (!groups.ContainsKey(key))
{
groups.set_Item(key, new Lqf3());
}
IList<object> group = (IList<object>) groups.get_Item(key);
group.Add(new EdgeEnd(edge, false));
if (group.Count == 2)
{
result.Add(group);
}
}
inEdges.fj57();
}
return (IList<object>[]) result.ru(new IList<object>[result.get_Count()]);
}
private sealed class ComponentConnector : lAu0.wAuB
{
private readonly zaldaNia.Algorithms.Graph graph;
public ComponentConnector(zaldaNia.Algorithms.Graph g)
{
graph = g;
}
/// <summary>
/// Links the helper nodes held in `eAeQ` only when the two lines have the same orientation.
/// </summary>
public void Ej2q(object g, object h)
{
YAef i = (YAef) g;
YAef j = (YAef) h;
if (i.a(j))
{
graph.fjbV((rAp6) i.eAeQ, (rAp6) j.eAeQ);
}
}
}
private class EdgeEnd
{
internal readonly Edge edge;
internal readonly bool atSource;
internal EdgeEnd(Edge g, bool h)
{
edge = g;
atSource = h;
}
}
private class OverlapConnector : lAu0.wAuB
{
private readonly zaldaNia.Algorithms.Graph graph;
internal OverlapConnector(zaldaNia.Algorithms.Graph g)
{
graph = g;
}
/// <summary>
/// Links the two helper nodes only when the segments belong to different owners, so an edge never
/// links to itself.
/// </summary>
public virtual void Ej2q(object g, object h)
{
YAef i = (YAef) g;
YAef j = (YAef) h;
if (i.b(j))
{
graph.fjbV((rAp6) i.eAeQ, (rAp6) j.eAeQ);
}
}
}
/// <summary>
/// Returns whichever map is non-null, or null when both are null.
/// </summary>
static IDataProvider Combine(IDataProvider first, IDataProvider second)
{
if (first == null)
{
return second;
}
if (second == null)
{
return first;
}
return new CombinedMap(first, second);
}
private sealed class CombinedMap : DataProviderBase
{
private readonly IDataProvider first;
private readonly IDataProvider second;
public CombinedMap(IDataProvider g, IDataProvider h)
{
first = g;
second = h;
}
/// <summary>
/// The first map's non-null value wins; the second map is asked only when the first gives null.
/// </summary>
public override object Get(object g)
{
object h = first.Get(g);
if (h != null)
{
return h;
}
return second.Get(g);
}
}
/// <summary>
/// Grows the layout rectangle by the node's insets (falling back to `Wlql.Alqj`) and by `margin` on
/// every side. `plqu` and `ilqY` move the origin, and `ilqO` and `Mlq3` only widen the box. For
/// example, X = 10, left inset 2 and margin 1 give a left edge at 7.
/// </summary>
static vAxE GetNodeBounds(LqyC graph, rAp6 node, IDataProvider insetsMap, double margin)
{
eAYX g = graph.yj2l(node);
Wlql h = insetsMap == null || insetsMap.Get(node) == null ? Wlql.Alqj : (Wlql) insetsMap.Get(node);
return new vAxE(g.X - h.plqu - margin, g.Y - h.ilqY - margin, g.Aj2A + h.plqu + h.ilqO + margin * 2d,
g.Vj2V + h.ilqY + h.Mlq3 + margin * 2d);
}
/// <summary>
/// Checks each segment's start point against the grid: Y when `KjxF` holds, X when `njx9` holds.
/// The first or last segment is skipped when `checker.b` accepts that end. Checking stops after the
/// first mark unless `kjMC()` is true.
/// </summary>
private void CheckGrid(Edge edge, LqyC graph, HAED checker)
{
if (xAe1 <= 0d)
{
return;
}
bool continueAfterMark = PjMr(edge).kjMC();
mhpm path = graph.hja6(edge);
YAef[] edgeSegments = f(edge);
for (int j = 0; j < edgeSegments.Length; j++)
{
YAef segment = edgeSegments[j];
AA4F line = segment.YAew;
if (j == 0 && checker.b(edge, graph, path, true))
{
continue;
}
if (j == edgeSegments.Length - 1 && checker.b(edge, graph, path, false))
{
continue;
}
if ((line.KjxF() && !IsOnGridY(line.mjxT)) || (line.njx9() && !IsOnGridX(line.mjxT)))
{
this.b(segment);
if (!continueAfterMark)
{
return;
}
}
}
}
/// <summary>
/// For example, with origin X = 0 and spacing 10, X = 30 gives 3.0 and is on the grid, while X = 35
/// gives 3.5 and is not.
/// </summary>
private bool IsOnGridX(fhpl point)
{
double g = Math.Abs(point.X - SAeO.X) / xAe1;
return Math.Abs(g - Math.Round(g)) < EAeu;
}
private bool IsOnGridY(fhpl point)
{
double g = Math.Abs(point.Y - SAeO.Y) / xAe1;
return Math.Abs(g - Math.Round(g)) < EAeu;
}
private void UpdateLabelStates(Edge edge)
{
AAEX info = PjMr(edge);
YAef[] edgeSegments = f(edge);
Lqf3 labelBoxes = info.e();
if (labelBoxes != null && !labelBoxes.rr())
{
for (int j = 0; j < labelBoxes.get_Count(); j++)
{
// Each label follows the segment stored for it: if that segment is marked, or its edge has
// `info.c()` set, the label state is set and it is also flagged.
bool marked = this.c(edgeSegments[info.c(j)]);
info.b(j, marked);
if (marked)
{
info.a(j, true);
}
}
}
// The label list is dropped after use, so later calls see null.
info.b((Lqf3) null);
}
/// <summary>
/// Rebuilds the edge's segment array from its current path, one box per line, each grown by
/// `info.by()`.
/// </summary>
private void CreateSegments(LqyC graph, Edge edge)
{
int index = edge.nAyb();
mhpm path = graph.hja6(edge);
AAEX info = PjMr(edge);
bool flag = info.b();
segments[index] = new YAef[path.Khp2()];
int j = 0;
double margin = info.by();
ohmq lines = path.ShpT();
while (lines.vj5N())
{
segments[index][j] = new YAef(edge, lines.xYv3, flag, j, margin);
lines.fj57();
j++;
}
}
/// <summary>
/// For each marked edge, writes to slot 1 a pair: (0, 0) when no indices were recorded; otherwise
/// the smallest index and the distance of the largest index from `EhpF() - 2`. For example,
/// `EhpF()` = 6 with indices {1, 3} gives (1, 1).
/// </summary>
private void StoreScopeInfo(LqyC graph)
{
if (scopeMap == null)
{
return;
}
fqJR edges = graph.Cjbp();
while (edges.vj5N())
{
Edge edge = edges.SjnK;
AAEX info = PjMr(edge);
if (info.c() || info.d() != null)
{
object[] scopeInfo = GetScopeInfo(edge);
if (scopeInfo != null)
{
Lqf3 indices = info.d();
if (indices == null || indices.rr())
{
scopeInfo[1] = Cons.Create((object) 0, (object) 0);
}
else
{
int lastIndex = graph.hja6(edge).EhpF() - 2;
int? min = null, max = null;
IIterator values = indices.ri();
while (values.HasNext())
{
int? value = (int?) values.Next();
if (!min.HasValue || gqw7.b((IConvertible) value) < gqw7.b((IConvertible) min))
{
min = value;
}
if (!max.HasValue || gqw7.b((IConvertible) value) > gqw7.b((IConvertible) max))
{
max = value;
}
}
scopeInfo[1] = Cons.Create((object) min, (object) (lastIndex - gqw7.b((IConvertible) max)));
}
}
}
edges.fj57();
}
}
/// <summary>
/// Creates the two-slot array on first use and stores it in the scope map. Slot 0 is set by
/// `SetScopeFlag` and slot 1 by `StoreScopeInfo`.
/// </summary>
object[] GetScopeInfo(Edge edge)
{
if (scopeMap != null)
{
if (scopeProvider.Get(edge) != null)
{
return (object[]) scopeProvider.Get(edge);
}
object[] g = new object[2];
scopeMap.Set(edge, g);
return g;
}
else
{
return null;
}
}
/// <summary>
/// Label against label: a label on another edge whose segment is already marked is ignored. Label
/// against segment: a segment of the same edge, a marked segment, or a segment in a shared group
/// never counts. Label against marked node: the node is skipped when `IgnoresNode` says so.
/// Everything else is tested with the label shrunk by 0.51.
/// </summary>
bool LabelOverlaps(EdgeLabelBox labelBox, pAuO other)
{
if (other is EdgeLabelBox)
{
EdgeLabelBox otherLabel = (EdgeLabelBox) other;
Edge otherEdge = otherLabel.GetEdge();
if (otherEdge != labelBox.GetEdge())
{
int segmentIndex = PjMr(otherEdge).c(otherLabel.GetIndex());
if (this.c(f(otherEdge)[segmentIndex]))
{
return false;
}
}
return Intersects(ShrinkLabelBox(labelBox), otherLabel.GetBox());
}
if (other is YAef)
{
YAef segment = (YAef) other;
if (segment.d() == labelBox.GetEdge())
{
return false;
}
if (!this.c(segment))
{
if (ShareGroup(segment.d(), labelBox.GetEdge()))
{
return false;
}
return nhmK.dhmD(labelBox.GetBox(), segment.f(), -0.51);
}
}
else if (other is NodeBox)
{
if (((NodeBox) other).marked && IgnoresNode(labelBox, (NodeBox) other))
{
return false;
}
}
return nhmK.YhmL(ShrinkLabelBox(labelBox), other.Oje4, 0d);
}
/// <summary>
/// Equal boxes always count as intersecting. Otherwise the first box is shrunk by `2 * EAeu`, and
/// the test passes when either box holds all corners of the other or when a side of the second box
/// meets the shrunk box.
/// </summary>
private bool Intersects(nhmK first, nhmK second)
{
if (!first.Equals(second))
{
var shrunk = new nhmK(0d, 0d, first.Aj2A - 2 * EAeu, first.Vj2V - 2 * EAeu, first.BYvb(), first.lYvM());
shrunk.NYl1 = first.NYl1;
var shrunkCorners = nhmK.uhmC(shrunk);
var corners = nhmK.uhmC(second);
if (ContainsAllCorners(shrunk, corners))
{
return true;
}
if (ContainsAllCorners(second, shrunkCorners))
{
return true;
}
if (nhmK.Shm8(shrunk, corners[0], corners[1], 0d))
{
return true;
}
if (nhmK.Shm8(shrunk, corners[1], corners[2], 0d))
{
return true;
}
if (nhmK.Shm8(shrunk, corners[2], corners[3], 0d))
{
return true;
}
if (nhmK.Shm8(shrunk, corners[3], corners[0], 0d))
{
return true;
}
return false;
}
else
{
return true;
}
}
private static bool ContainsAllCorners(nhmK box, fhpl[] corners)
{
return nhmK.Yhmn(box, corners[0], 0d) && nhmK.Yhmn(box, corners[1], 0d) && nhmK.Yhmn(box, corners[2], 0d) &&
nhmK.Yhmn(box, corners[3], 0d);
}
/// <summary>
/// Without a positive `b7()`, the node never counts. An edge that starts and ends at this node
/// always counts. An edge with one end here is ignored when the point of the opposite node lies
/// inside the inner bounds. An edge touching neither end is ignored unless both of its ends lie
/// outside.
/// </summary>
bool IgnoresNode(EdgeLabelBox labelBox, NodeBox nodeBox)
{
Edge edge = labelBox.GetEdge();
if (!(PjMr(edge).b7() > 0d))
{
return true;
}
vAxE bounds = nodeBox.GetInnerBounds();
bool atSource = edge.Source == nodeBox.node, atTarget = edge.Target == nodeBox.node;
if (atSource & atTarget)
{
return false;
}
if (atSource | atTarget)
{
rAp6 opposite = atSource ? edge.Target : edge.Source;
return this.a(opposite, bounds);
}
else
{
return !(this.a(edge, bounds) == 2);
}
}
/// <summary>
/// Edges sharing an end node are grouped when the group or port-group keys at the shared ends are
/// equal and non-null. Otherwise the subclass's `ejMs` decides.
/// </summary>
private bool ShareGroup(Edge first, Edge second)
{
if (first.Source.Equals(second.Source))
{
if (sourceGroupMap != null && sourceGroupMap.Get(first) != null && sourceGroupMap.Get(first).Equals(sourceGroupMap.Get(second)))
{
return true;
}
if (sourcePortGroupMap != null && sourcePortGroupMap.Get(first) != null && sourcePortGroupMap.Get(first).Equals(sourcePortGroupMap.Get(second)))
{
return true;
}
}
if (first.Target.Equals(second.Target))
{
if (targetGroupMap != null && targetGroupMap.Get(first) != null && targetGroupMap.Get(first).Equals(targetGroupMap.Get(second)))
{
return true;
}
if (targetPortGroupMap != null && targetPortGroupMap.Get(first) != null && targetPortGroupMap.Get(first).Equals(targetPortGroupMap.Get(second)))
{
return true;
}
}
if (first.Source.Equals(second.Target))
{
if (sourceGroupMap != null && targetGroupMap != null && sourceGroupMap.Get(first) != null && sourceGroupMap.Get(first).Equals(targetGroupMap.Get(second)))
{
return true;
}
if (sourcePortGroupMap != null && targetPortGroupMap != null && sourcePortGroupMap.Get(first) != null && sourcePortGroupMap.Get(first).Equals(targetPortGroupMap.Get(second)))
{
return true;
}
}
if (first.Target.Equals(second.Source))
{
if (sourceGroupMap != null && targetGroupMap != null && targetGroupMap.Get(first) != null && targetGroupMap.Get(first).Equals(sourceGroupMap.Get(second)))
{
return true;
}
if (sourcePortGroupMap != null && targetPortGroupMap != null && targetPortGroupMap.Get(first) != null && targetPortGroupMap.Get(first).Equals(sourcePortGroupMap.Get(second)))
{
return true;
}
}
if (!this.ejMs(first, second))
{
return false;
}
return true;
}
/// <summary>
/// Tests whether two segments of different routes lie too close. At least one info must have a
/// positive `bz()`, both segments must be orthogonal with overlapping extents, and they must not
/// share a group. The required gap is the larger `by()` among infos with a positive `b1()`. It
/// drops to zero when two different edges meet at a shared end segment.
/// </summary>
internal bool c(YAef first, YAef second)
{
var firstInfo = PjMr(first.d());
var secondInfo = PjMr(second.d());
if (firstInfo.bz() <= 0d && secondInfo.bz() <= 0d)
{
return false;
}
if (!IsOrthogonal(first) || !IsOrthogonal(second))
{
return false;
}
if (!RangesOverlap(first, second))
{
return false;
}
if (ShareGroup(first.d(), second.d()))
{
return false;
}
double firstDistance = firstInfo.b1() > 0d ? firstInfo.by() : 0d;
double secondDistance = secondInfo.b1() > 0d ? secondInfo.by() : 0d;
double minDistance = Math.Max(firstDistance, secondDistance);
if (first.d() != second.d() && AreAtSharedEnd(first, second))
{
minDistance = 0d;
}
return SegmentsTooClose(first.f(), second.f(), minDistance);
}
/// <summary>
/// Touching counts as overlap; for example, X ranges [0, 10] and [10, 20] overlap. Mixed
/// orientations never overlap.
/// </summary>
private bool RangesOverlap(YAef first, YAef second)
{
var g = first.f();
var h = second.f();
if (a(g) && a(h))
{
double i = Math.Min(g.mjxT.X, g.djx6.X);
double j = Math.Min(h.mjxT.X, h.djx6.X);
double k = Math.Max(g.mjxT.X, g.djx6.X), l = Math.Max(h.mjxT.X, h.djx6.X);
if (i <= l)
{
return k >= j;
}
else
{
return false;
}
}
if (b(g) && b(h))
{
double i = Math.Min(g.mjxT.Y, g.djx6.Y);
double j = Math.Min(h.mjxT.Y, h.djx6.Y);
double k = Math.Max(g.mjxT.Y, g.djx6.Y), l = Math.Max(h.mjxT.Y, h.djx6.Y);
if (i <= l)
{
return k >= j;
}
else
{
return false;
}
}
return false;
}
/// <summary>
/// `e` means first segment and `d` means last segment, so only end segments attached to the same
/// node count.
/// </summary>
private bool AreAtSharedEnd(YAef first, YAef second)
{
var firstSource = first.d().Source;
var firstTarget = first.d().Target;
var secondSource = second.d().Source;
var secondTarget = second.d().Target;
var shared = false;
if (firstSource == secondSource && e(first) && e(second))
{
shared = true;
}
if (firstSource == secondTarget && e(first) && d(second))
{
shared = true;
}
if (firstTarget == secondSource && d(first) && e(second))
{
shared = true;
}
if (firstTarget == secondTarget && d(first) && d(second))
{
shared = true;
}
return shared;
}
private static bool SegmentsTooClose(AA4F first, AA4F second, double minDistance)
{
var g = first.mjxT;
var h = first.djx6;
var i = second.mjxT;
var j = second.djx6;
// Crossing segments are left to the other checks and are not reported as too close here.
if (ih1s.Xh1Q(g.X, g.Y, h.X, h.Y, i.X, i.Y, j.X, j.Y))
{
return false;
}
double k = nhpx.Angle(first.Bjx7(), second.Bjx7());
// Parallel means an angle within 0.01 of 0, π or 2π.
bool parallel = (k < 0.01 && k > -0.01) || (k < 6.293185307179586 && k > 6.2731853071795864) ||
(k < 3.151592653589793 && k > 3.1315926535897933);
if (!parallel)
{
return false;
}
// Segments joined end to start are consecutive pieces, not neighbours.
if (g.Equals(j))
{
return false;
}
if (h.Equals(i))
{
return false;
}
double l = SegmentDistance(g, h, i, j, false);
// A distance of zero, such as collinear overlapping segments, is too close whatever the minimum
// is.
if (l == 0d)
{
return true;
}
return l < minDistance;
}
/// <summary>
/// Shrinks width and height by 0.51 so that labels that only touch do not count as overlapping.
/// </summary>
private static nhmK ShrinkLabelBox(EdgeLabelBox labelBox)
{
nhmK g = labelBox.GetBox();
return new nhmK(0d, 0d, g.Aj2A - 0.51, g.Vj2V - 0.51, g.BYvb(), g.lYvM()){NYl1 = g.NYl1};
}
/// <summary>
/// For each edge with `kjMC()` true and `info.c()` false, marks every segment from the first marked
/// to the last, plus one neighbour on each side. If a neighbour is not orthogonal, the next one is
/// marked too. For example, with six segments and marks on 2 and 4, segments 1, 3 and 5 are marked
/// as well. The marked indices and the path are then stored on the info.
/// </summary>
void ApplySegmentChanges(LqyC graph)
{
for (int g = 0; g < segments.Length; g++)
{
YAef[] edgeSegments = segments[g];
// Reads segment 0 to find the edge, so every entry needs at least one segment.
Edge edge = edgeSegments[0].d();
AAEX info = PjMr(edge);
if (!info.kjMC() || info.c())
{
continue;
}
int first = int.MaxValue, last = -1;
for (int n = 0; n < edgeSegments.Length; n++)
{
if (edgeSegments[n].b())
{
if (n < first)
{
first = n;
}
last = n;
}
}
if (first < int.MaxValue)
{
if (first > 0)
{
YAef before = edgeSegments[first - 1];
before.a();
if (IsOrthogonal(before))
{
AddDirection(before, info);
}
else if (first > 1)
{
YAef beforeNext = edgeSegments[first - 2];
beforeNext.a();
if (IsOrthogonal(beforeNext))
{
AddDirection(beforeNext, info);
}
}
}
if (last < edgeSegments.Length - 1)
{
YAef after = edgeSegments[last + 1];
after.a();
if (IsOrthogonal(after))
{
AddDirection(after, info);
}
else if (last < edgeSegments.Length - 2)
{
YAef afterNext = edgeSegments[last + 2];
afterNext.a();
if (IsOrthogonal(afterNext))
{
AddDirection(afterNext, info);
}
}
}
for (int s = first + 1; s < last; s++)
{
edgeSegments[s].a();
}
}
Lqf3 marked = new Lqf3();
for (int t = 0; t < edgeSegments.Length; t++)
{
if (edgeSegments[t].b())
{
marked.Add(edgeSegments[t]);
}
}
if (marked.rr())
{
continue;
}
Lqf3 indices = new Lqf3(marked.get_Count());
for (int w = 0; w < marked.get_Count(); w++)
{
indices.Add(((YAef) marked.get_Item(w)).e());
}
info.a(indices);
info.a(graph.hja6(edge));
}
}
static void AddDirection(YAef segment, AAEX info)
{
// Directions are recorded only for segments whose `bjxM()` exceeds 30.
if (segment.YAew.bjxM() <= 30)
{
return;
}
info.a(segment.e(), segment.g());
}
private class NodeBox : pAuO
{
internal readonly rAp6 node;
private readonly vAxE innerBounds;
private readonly vAxE bounds;
internal readonly bool marked;
/// <summary>
/// Analysis form: the box is the line's extent grown by `margin` on all sides. For example,
/// (0,0)–(10,0) with margin 2 gives the rectangle (-2, -2, 14, 4).
/// </summary>
internal NodeBox(rAp6 g, vAxE h, vAxE i, bool j)
{
node = g;
innerBounds = i;
bounds = h;
marked = j;
}
public virtual vAxE GetInnerBounds()
{
return innerBounds;
}
public virtual vAxE sjev()
{
return bounds;
}
public virtual rAp6 GetNode()
{
return node;
}
}
private class NodeLabelBox : pAuO
{
private readonly nhmK label;
private readonly vAxE bounds;
internal NodeLabelBox(nhmK g)
{
label = g;
bounds = g.Oje4;
}
public virtual vAxE sjev()
{
return bounds;
}
public virtual nhmK GetLabel()
{
return label;
}
}
private class EdgeLabelBox : pAuO
{
private readonly Edge edge;
private readonly PAYe label;
private readonly vAxE bounds;
private readonly nhmK box;
private readonly int index;
private Lqf3 overlaps;
internal EdgeLabelBox(Edge g, PAYe h, vAxE i, nhmK j, int k)
{
edge = g;
label = h;
bounds = i;
box = j;
index = k;
}
internal virtual Edge GetEdge()
{
return edge;
}
internal virtual PAYe GetLabel()
{
return label;
}
internal virtual nhmK GetBox()
{
return box;
}
internal virtual int GetIndex()
{
return index;
}
internal virtual void AddOverlap(pAuO other)
{
if (overlaps == null)
{
overlaps = new Lqf3();
}
overlaps.Add(other);
}
internal virtual void ClearOverlaps()
{
overlaps = null;
}
internal virtual Lqf3 GetOverlaps()
{
return overlaps;
}
public virtual vAxE sjev()
{
return bounds;
}
}
internal class YAef : pAuO
{
internal readonly AA4F YAew;
private readonly vAxE bounds;
private readonly Edge edge;
private bool flagged;
internal int KAe4;
internal object eAeQ;
private bool marked;
internal YAef(Edge edge, AA4F line, bool flag, int index, double margin)
{
this.edge = edge;
flagged = flag;
YAew = line;
KAe4 = index;
fhpl start = line.mjxT, end = line.djx6;
double minX = Math.Min(start.rhp3, end.rhp3) - margin, minY = Math.Min(start.LhpO, end.LhpO) - margin, maxX = Math.Max(start.rhp3, end.rhp3) + margin, maxY = Math.Max(start.LhpO, end.LhpO) + margin;
bounds = new vAxE(minX, minY, maxX - minX, maxY - minY);
}
/// <summary>
/// Helper-graph form: `eAeQ` holds the helper node, and the box is the line's own bounds.
/// </summary>
internal YAef(Edge edge, AA4F line, object owner)
{
this.edge = edge;
YAew = line;
eAeQ = owner;
bounds = line.Oje4;
}
internal virtual void a()
{
marked = true;
}
internal virtual bool b()
{
return marked;
}
internal virtual bool c()
{
return flagged;
}
internal virtual Edge d()
{
return edge;
}
internal virtual int e()
{
return KAe4;
}
public virtual vAxE sjev()
{
return bounds;
}
internal virtual AA4F f()
{
return YAew;
}
/// <summary>
/// Allows 0.51 of drift across the main axis; any other segment throws, so call this only on
/// orthogonal segments.
/// </summary>
internal virtual hqSe g()
{
fhpl start = YAew.mjxT, end = YAew.djx6;
if (start.X < end.X && Math.Abs(start.Y - end.Y) < 0.51)
{
return hqSe.Right;
}
if (start.Y < end.Y && Math.Abs(start.X - end.X) < 0.51)
{
return hqSe.nqSg;
}
if (end.X < start.X && Math.Abs(start.Y - end.Y) < 0.51)
{
return hqSe.Left;
}
if (end.Y < start.Y && Math.Abs(start.X - end.X) < 0.51)
{
return hqSe.cqSx;
}
throw new System.ArgumentException("Can not compute Direction of non-orthogonal segment");
}
/// <summary>
/// True when both lines are vertical, or both are horizontal, within 0.51.
/// </summary>
internal virtual bool a(YAef other)
{
if (qAEz.b(YAew) && qAEz.b(other.YAew))
{
return true;
}
if (qAEz.a(YAew))
{
return qAEz.a(other.YAew);
}
return false;
}
internal virtual bool b(YAef other)
{
return !eAeQ.Equals(other.eAeQ);
}
}
internal virtual YAef[] f(Edge edge)
{
return segments[edge.nAyb()];
}
/// <summary>
/// Checks both port ends first, then applies the check chosen by the edge type. Type 2 edges that
/// pass the end check, are fully orthogonal, or have a single segment get `a(true)`.
/// </summary>
private void CheckEdge(LqyC graph, Edge edge, HAED checker)
{
if (GAe3)
{
return;
}
CheckPortSegments(graph, edge, true);
CheckPortSegments(graph, edge, false);
int type = FjMt(edge);
if (type == 0)
{
if (!IsOrthogonal(edge))
{
CheckEnds(graph, edge, KAej, checker);
MarkFirstNonOrthogonal(edge);
}
}
else if (type == 1)
{
CheckEnds(graph, edge, KAej, checker);
CheckEndSegments(edge, false);
}
else if (type == 2)
{
if (CheckEndSegments(edge, true) || IsOrthogonal(edge) || f(edge).Length == 1)
{
PjMr(edge).a(true);
}
}
}
/// <summary>
/// Marks non-orthogonal segments, stopping after the first unless `kjMC()` is true.
/// </summary>
private void MarkFirstNonOrthogonal(Edge edge)
{
YAef[] g = f(edge);
for (int h = 0; h < g.Length; ++h)
{
YAef segment = g[h];
if (a(segment.f().mjxT, segment.f().djx6))
{
continue;
}
this.b(segment);
if (PjMr(edge).kjMC())
{
continue;
}
return;
}
}
/// <summary>
/// In check-only mode, returns false at the first fault without marking anything. Non-orthogonal
/// end segments, slanted segments that are not 45°, and bends other than 90°, 135°, 180° or 360°
/// (within 0.01) are faults. Segments shorter than 0.01 on both axes are skipped.
/// </summary>
private bool CheckEndSegments(Edge edge, bool checkOnly)
{
YAef[] g = f(edge);
bool continueAfterMark = PjMr(edge).kjMC();
if (!IsOrthogonal(g[0]))
{
if (checkOnly)
{
return false;
}
this.b(g[0]);
if (!continueAfterMark)
{
return false;
}
}
if (!IsOrthogonal(g[g.Length - 1]))
{
if (checkOnly)
{
return false;
}
this.b(g[g.Length - 1]);
if (!continueAfterMark)
{
return false;
}
}
nhpx previous = new nhpx(g[0].f().djx6, g[0].f().mjxT);
for (int j = 1; j < g.Length; j++)
{
YAef segment = g[j];
AA4F line = segment.f();
double dx = Math.Abs(line.mjxT.X - line.djx6.X);
double dy = Math.Abs(line.mjxT.Y - line.djx6.Y);
bool orthogonal = dx < 0.01 || dy < 0.01;
if (!(dx > 0.01) && !(dy > 0.01))
{
continue;
}
if (!orthogonal && Math.Abs(dx - dy) > 0.01)
{
if (checkOnly)
{
return false;
}
this.b(segment);
if (!continueAfterMark)
{
return false;
}
}
nhpx direction = new nhpx(line.djx6, line.mjxT);
double angle = nhpx.Angle(direction, new nhpx(-previous.X, -previous.Y));
// Folds the angle into [0, π] so that left and right bends compare alike.
if (angle > Math.PI)
{
angle = 2 * Math.PI - angle;
}
if (Math.Abs(angle - Math.PI / 2) >= 0.01 && Math.Abs(angle - 2.356194490192345) >= 0.01 &&
Math.Abs(angle - Math.PI) >= 0.01 && Math.Abs(angle - 2 * Math.PI) >= 0.01)
{
if (checkOnly)
{
return false;
}
this.b(segment);
if (!continueAfterMark)
{
return false;
}
}
previous = direction;
}
return true;
}
private void CheckEnds(LqyC graph, Edge edge, bool checkPorts, HAED checker)
{
YAef[] edgeSegments = f(edge);
YAef first = edgeSegments[0];
if (checkPorts && !IsOrthogonal(first))
{
CheckPort(graph, edge, true);
}
YAef last = edgeSegments[edgeSegments.Length - 1];
if (checkPorts && !IsOrthogonal(last))
{
CheckPort(graph, edge, false);
}
// Only type 0 edges are handed to `endHelper`, and only when their labels need no moving; a true
// result rebuilds the segments and sets the scope flag.
if (FjMt(edge) == 0 && (!AdjustsLabels() || graph.tj2G(edge).Length == 0) && endHelper.a(edge, checker))
{
CreateSegments(graph, edge);
SetScopeFlag(edge);
}
}
private void CheckPort(LqyC graph, Edge edge, bool atSource)
{
if (endHelper.b(edge, atSource))
{
// The index is taken from the old array before `CreateSegments` replaces it; for the target end,
// it is the last index.
int from = atSource ? 0 : f(edge).Length - 1;
int to = atSource ? 0 : f(edge).Length - 1;
CreateSegments(graph, edge);
SetScopeFlag(edge);
if (AdjustsLabels())
{
UpdateLabels(graph, edge, from, to);
}
}
}
private void CheckPortSegments(LqyC graph, Edge edge, bool atSource)
{
YAef[] g = f(edge);
YAef segment = g[atSource ? 0 : g.Length - 1];
// Only an orthogonal end segment that `endHelper` accepts leads to a rebuild.
if (!IsOrthogonal(segment) || !endHelper.a(edge, segment.f(), atSource))
{
return;
}
int from = atSource ? 0 : f(edge).Length - 1;
int to = atSource ? 0 : f(edge).Length - 1;
CreateSegments(graph, edge);
SetScopeFlag(edge);
if (AdjustsLabels())
{
UpdateLabels(graph, edge, from, to);
}
}
/// <summary>
/// Labels tied to segments in `from..to` are flagged when `HAeY` is set; every other label has its
/// parameter recomputed from its current box. All labels are then reattached to the closest segment
/// of the rebuilt array.
/// </summary>
private void UpdateLabels(LqyC graph, Edge edge, int from, int to)
{
AAEX g = PjMr(edge);
Lqf3 h = g.e();
if (h != null)
{
for (int i = 0; i < h.get_Count(); i++)
{
EdgeLabelBox j = (EdgeLabelBox) h.get_Item(i);
int k = g.c(i);
if (HAeY && k >= from && k <= to)
{
g.a(i, true);
xAem = true;
}
else
{
nhmK l = j.GetBox();
object m = j.GetLabel().hjez.GjEb(l, graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target));
j.GetLabel().djeQ = m;
j.GetLabel().CjeS.cY6s(l);
}
g.a(i, FindClosestSegment(j.GetBox(), f(edge)));
}
}
}
private void SetScopeFlag(Edge edge)
{
object[] g = GetScopeInfo(edge);
if (g != null)
{
g[0] = true;
}
}
/// <summary>
/// Returns null whenever `first.kqOp()` or `second.kqOp()` is true. When only `first.kqOp()` is
/// true, edges of `second` outside the largest connected part get `a(true)`. When both are false,
/// the edges of `first` that get split off are returned, and the part of `second` that holds a
/// surviving node of `first` is kept.
/// </summary>
protected oqwb a(LqyC graph, Phhn first, Phhn second)
{
zaldaNia.Algorithms.Graph components = new zaldaNia.Algorithms.Graph();
NqCc segmentMap = components.IjbT();
oqwb result = null;
if (first.kqOp())
{
oqwb removed = CollectEdges(graph, second, components, segmentMap);
CollectDisconnected(components, segmentMap, null, removed);
if (!removed.rr())
{
fqJR edges = second.thhs();
while (edges.vj5N())
{
Edge edge = edges.SjnK;
if (removed.Contains(edge))
{
PjMr(edge).a(true);
}
edges.fj57();
}
}
}
else if (!second.kqOp())
{
result = CollectEdges(graph, first, components, segmentMap);
CollectDisconnected(components, segmentMap, null, result);
oqwb firstNodes = new oqwb((ICollection<object>) new Cqsf(components.Vjbm()));
oqwb removed = CollectEdges(graph, second, components, segmentMap);
CollectDisconnected(components, segmentMap, firstNodes, removed);
if (!removed.rr())
{
fqJR edges = second.thhs();
while (edges.vj5N())
{
Edge edge = edges.SjnK;
if (removed.Contains(edge))
{
PjMr(edge).a(true);
}
edges.fj57();
}
}
}
// Releases the helper map created at the start.
components.Djb6(segmentMap);
return result;
}
/// <summary>
/// Orthogonal edges use their own points; other edges use `lAb4.d` when they pass the end check,
/// and are rejected otherwise. Each accepted edge becomes one helper node. The sweep covers the
/// segments of every node in `components`, including those from earlier calls, so a second call
/// links the new edges to the old ones.
/// </summary>
private oqwb CollectEdges(LqyC graph, Phhn edges, zaldaNia.Algorithms.Graph components, NqCc segmentMap)
{
oqwb rejected = new oqwb();
fqJR cursor = edges.thhs();
while (cursor.vj5N())
{
Edge edge = cursor.SjnK;
qqOh points = null;
if (IsOrthogonal(edge))
{
points = graph.njav(edge);
}
else if (CheckEndSegments(edge, true))
{
points = lAb4.d(edge, graph);
}
else
{
rejected.Add(edge);
}
if (points != null)
{
rAp6 node = components.tjbA();
YAef[] pathSegments = new YAef[points.Count - 1];
fhpl previous = null;
int count = 0;
IIterator pointCursor = points.b();
while (pointCursor.HasNext())
{
fhpl point = (fhpl) pointCursor.Next();
if (previous != null)
{
pathSegments[count++] = new YAef(edge, new AA4F(previous, point), node);
}
previous = point;
}
segmentMap.Set(node, pathSegments);
}
cursor.fj57();
}
qqOh boxes = new qqOh();
gqJh nodes = components.Vjbm();
while (nodes.vj5N())
{
YAef[] nodeSegments = (YAef[]) segmentMap.Get(nodes.qjnJ);
for (int u = 0; u < nodeSegments.Length; u++)
{
boxes.Add(nodeSegments[u]);
}
nodes.fj57();
}
lAu0.MAu6(boxes, new OverlapConnector(components));
return rejected;
}
/// <summary>
/// Keeps the first part whose `CqsZ()` is in `preferred`, or the largest part, with the first one
/// winning ties. Every other part's edges are added to `result`, and its nodes are removed so that
/// later calls do not see them.
/// </summary>
private void CollectDisconnected(zaldaNia.Algorithms.Graph components, NqCc segmentMap, oqwb preferred, oqwb result)
{
Cqsf[] parts = AhRC.XhRr(components);
if (parts.Length <= 1)
{
return;
}
int kept = -1;
if (preferred != null && !preferred.rr())
{
for (int i = 0; i < parts.Length; i++)
{
if (preferred.Contains(parts[i].CqsZ()))
{
kept = i;
break;
}
}
}
if (kept < 0)
{
kept = 0;
for (int j = 1; j < parts.Length; j++)
{
if (parts[j].Count > parts[kept].Count)
{
kept = j;
}
}
}
for (int k = 0; k < parts.Length; k++)
{
if (k == kept)
{
continue;
}
gqJh nodes = parts[k].iqsw();
while (nodes.vj5N())
{
result.Add(((YAef[]) segmentMap.Get(nodes.qjnJ))[0].d());
components.ejbq(nodes.qjnJ);
nodes.fj57();
}
}
}
/// <summary>
/// Vertical: the X values differ by less than 0.51.
/// </summary>
internal static bool b(AA4F A_0)
{
return b(A_0.mjxT, A_0.djx6);
}
/// <summary>
/// Horizontal: the Y values differ by less than 0.51.
/// </summary>
internal static bool a(AA4F A_0)
{
return c(A_0.mjxT, A_0.djx6);
}
internal static bool c(fhpl A_0, fhpl A_1)
{
return System.Math.Abs(A_0.Y - A_1.Y) < 0.51;
}
internal static bool b(fhpl A_0, fhpl A_1)
{
return System.Math.Abs(A_0.X - A_1.X) < 0.51;
}
internal static bool a(fhpl A_0, fhpl A_1)
{
if (c(A_0, A_1))
{
return true;
}
if (b(A_0, A_1))
{
return true;
}
return false;
}
private static bool IsOrthogonal(YAef segment)
{
return a(segment.f().mjxT, segment.f().djx6);
}
private bool IsOrthogonal(Edge edge)
{
YAef[] g = f(edge);
for (int h = 0; h < g.Length; ++h)
{
if (!IsOrthogonal(g[h]))
{
return false;
}
}
return true;
}
/// <summary>
/// The first segment wins ties, and an empty array yields 0.
/// </summary>
private static int FindClosestSegment(nhmK box, YAef[] edgeSegments)
{
int g = 0;
double h = double.MaxValue;
for (int i = 0; i < edgeSegments.Length; ++i)
{
AA4F j = edgeSegments[i].f();
double k = Distance(box, j);
if (!(k < h))
{
continue;
}
h = k;
g = i;
}
return g;
}
/// <summary>
/// The smallest distance from any of the four box sides to the line, stopping early at zero.
/// </summary>
private static double Distance(nhmK box, AA4F line)
{
fhpl[] g = nhmK.uhmC(box);
fhpl h = line.mjxT;
fhpl i = line.djx6;
double j = SegmentDistance(g[0], g[1], h, i, true);
if (j == 0)
{
return 0;
}
j = Math.Min(j, SegmentDistance(g[1], g[2], h, i, true));
if (j == 0)
{
return 0;
}
j = Math.Min(j, SegmentDistance(g[2], g[3], h, i, true));
if (j == 0)
{
return 0;
}
j = Math.Min(j, SegmentDistance(g[3], g[0], h, i, true));
return j;
}
/// <summary>
/// When `A_4` is set, crossing segments give 0. Otherwise the result is the smallest of the four
/// `ThmH` values, each pairing an endpoint of one segment with the other segment.
/// </summary>
private static double SegmentDistance(fhpl A_0, fhpl A_1, fhpl A_2, fhpl A_3, bool A_4)
{
double g;
if (A_4)
{
if (ih1s.Xh1Q(A_0.X, A_0.Y, A_1.X, A_1.Y, A_2.X, A_2.Y, A_3.X, A_3.Y))
{
return 0;
}
}
g = ih1s.ThmH(A_0.X, A_0.Y, A_2.X, A_2.Y, A_3.X, A_3.Y);
if (g == 0)
{
return 0;
}
g = Math.Min(g, ih1s.ThmH(A_1.X, A_1.Y, A_2.X, A_2.Y, A_3.X, A_3.Y));
if (g == 0)
{
return 0;
}
g = Math.Min(g, ih1s.ThmH(A_2.X, A_2.Y, A_0.X, A_0.Y, A_1.X, A_1.Y));
if (g == 0)
{
return 0;
}
g = Math.Min(g, ih1s.ThmH(A_3.X, A_3.Y, A_0.X, A_0.Y, A_1.X, A_1.Y));
return g;
}
/// <summary>
/// Marks the segment; the whole edge gets `a(true)` only when its info's `kjMC()` is false.
/// </summary>
internal void b(YAef segment)
{
AAEX g = PjMr(segment.d());
if (!g.kjMC())
{
g.a(true);
}
segment.a();
}
/// <summary>
/// A segment counts as marked when it was marked itself or when its edge's info has `c()` set.
/// </summary>
internal bool c(YAef segment)
{
AAEX g = PjMr(segment.d());
return g.c() || segment.b();
}
internal bool d(YAef segment)
{
return (f(segment.d()).Length - 1 == segment.e());
}
internal bool e(YAef segment)
{
return (segment.e() == 0);
}
internal bool d(fhpl first, fhpl second)
{
return (fhpl.Distance(first, second) < 0.51);
}
internal bool a(vAxE bounds, YAef segment)
{
AA4F g = segment.YAew;
return bounds.SjbO(g.mjxT) && bounds.SjbO(g.djx6);
}
internal bool a(rAp6 node, vAxE bounds)
{
var g = (LqyC) node.Graph;
var h = g.QjaU(node);
return bounds.SjbO(h);
}
/// <summary>
/// Counts how many of the edge's two end nodes lie outside `bounds`, from 0 to 2.
/// </summary>
internal int a(Edge edge, vAxE bounds)
{
var g = 0;
if (!this.a(edge.Source, bounds))
{
g++;
}
if (!this.a(edge.Target, bounds))
{
g++;
}
return g;
}
private class OverlapHandler : lAu0.wAuB
{
private readonly Lqf3 labelBoxes;
private readonly qAEz owner;
internal virtual Lqf3 GetLabelBoxes()
{
return labelBoxes;
}
/// <summary>
/// Called by the sweep for each overlapping pair. With two segments on the same edge, the edge is
/// flagged when they cross inside. With two segments on different edges that are too close, the
/// flagged one is marked; if both are flagged, the one on the edge with fewer or equal segments is
/// marked, so 3 against 5 marks the first. A flagged segment against a node or node label may be
/// marked, and any edge label involved records the overlap for the label pass.
/// </summary>
public virtual void Ej2q(object first, object second)
{
YAef segment = null;
YAef otherSegment = null;
pAuO other = null;
if (first is YAef)
{
segment = (YAef) first;
if (second is YAef)
{
otherSegment = (YAef) second;
}
else
{
other = (pAuO) second;
}
}
else if (second is YAef)
{
segment = (YAef) second;
other = (pAuO) first;
}
if (segment != null && otherSegment != null)
{
if (owner.c(segment) || owner.c(otherSegment))
{
return;
}
if (!segment.c() && !otherSegment.c())
{
return;
}
if (segment.d() == otherSegment.d())
{
AAEX edgeInfo = owner.PjMr(segment.d());
if (edgeInfo.b3() > 0d && CrossesAtInterior(segment, otherSegment))
{
edgeInfo.a(true);
}
return;
}
if (!owner.c(segment, otherSegment))
{
return;
}
if (!otherSegment.c())
{
owner.b(segment);
return;
}
if (!segment.c())
{
owner.b(otherSegment);
return;
}
// Ties mark `segment`, the one on the first route.
if (owner.f(segment.d()).Length <= owner.f(otherSegment.d()).Length)
{
owner.b(segment);
}
else
{
owner.b(otherSegment);
}
return;
}
if (segment != null && other != null)
{
if (!segment.c() || owner.c(segment))
{
return;
}
AAEX info = owner.PjMr(segment.d());
if (other is NodeBox)
{
NodeBox nodeBox = (NodeBox) other;
Edge edge = segment.d();
if (nodeBox.marked)
{
bool checkNodes = info.b7() > 0d;
vAxE bounds = nodeBox.GetInnerBounds();
bool atSource = edge.Source == nodeBox.node, atTarget = edge.Target == nodeBox.node;
if (atSource & atTarget)
{
if (checkNodes && CrossesNode(segment, nodeBox, false))
{
owner.b(segment);
}
}
else if (atSource | atTarget)
{
if (!checkNodes)
{
return;
}
rAp6 opposite = atSource ? edge.Target : edge.Source;
if (owner.a(opposite, bounds))
{
if (info.cb() && !owner.a(bounds, segment))
{
owner.b(segment);
}
}
else if (CrossesNode(segment, nodeBox, false))
{
owner.b(segment);
}
}
else
{
int outside = owner.a(edge, bounds);
if (outside == 0)
{
if (checkNodes && !owner.a(bounds, segment))
{
owner.b(segment);
}
}
else if (outside == 2)
{
if ((checkNodes && CrossesNode(segment, nodeBox, false)) || (info.b0() > 0d && CrossesNode(segment, nodeBox, true)))
{
owner.b(segment);
}
}
}
}
else if ((info.b5() > 0d && CrossesNode(segment, nodeBox, false)) || (info.b1() > 0d && CrossesNode(segment, nodeBox, true)))
{
owner.b(segment);
}
}
else if (other is EdgeLabelBox)
{
if (info.b4() > 0d)
{
labelBoxes.Add(other);
((EdgeLabelBox) other).AddOverlap(segment);
}
}
else if (other is NodeLabelBox)
{
if (info.b6() > 0d && IntersectsLabel(segment, (NodeLabelBox) other))
{
owner.b(segment);
}
}
return;
}
if (first is EdgeLabelBox)
{
labelBoxes.Add(first);
((EdgeLabelBox) first).AddOverlap((pAuO) second);
}
if (second is EdgeLabelBox)
{
labelBoxes.Add(second);
((EdgeLabelBox) second).AddOverlap((pAuO) first);
}
}
/// <summary>
/// Consecutive segments always meet at a bend, so they are excluded.
/// </summary>
private bool AreAdjacent(YAef first, YAef second)
{
return (System.Math.Abs(first.KAe4 - second.KAe4) <= 1);
}
/// <summary>
/// A crossing counts only when it lies more than 0.51 from all four endpoints.
/// </summary>
private bool CrossesAtInterior(YAef first, YAef second)
{
if (AreAdjacent(first, second))
{
return false;
}
AA4F g = first.YAew, h = second.YAew;
fhpl i = AA4F.NA4E(g, h);
if (i == null)
{
return false;
}
else if (owner.d(i, g.mjxT))
{
return false;
}
else if (owner.d(i, g.djx6))
{
return false;
}
else if (owner.d(i, h.mjxT))
{
return false;
}
return !owner.d(i, h.djx6);
}
/// <summary>
/// The end segment at the edge's own source or target defers to `endHelper`. Other segments cross
/// when they cut the inner bounds. The outer bounds count only when `useOuterBounds` is set, and
/// type 2 edges ignore them at their own end nodes.
/// </summary>
private bool CrossesNode(YAef segment, NodeBox nodeBox, bool useOuterBounds)
{
zaldaNia.Algorithms.Edge edge = segment.d();
rAp6 node = nodeBox.GetNode();
AA4F line = segment.f();
if (owner.e(segment) && node == edge.Source)
{
return !owner.endHelper.b(edge, line, true) && owner.endHelper.a(edge, true);
}
if (owner.d(segment) && node == edge.Target)
{
return !owner.endHelper.b(edge, line, false) && owner.endHelper.a(edge, false);
}
if (line.vjxN(nodeBox.GetInnerBounds()))
{
return true;
}
if (!useOuterBounds || !line.vjxN(nodeBox.sjev()))
{
return false;
}
if (owner.FjMt(edge) != 2)
{
return true;
}
return node != edge.Source && node != edge.Target;
}
private bool IntersectsLabel(YAef segment, NodeLabelBox labelBox)
{
return nhmK.dhmD(labelBox.GetLabel(), segment.f(), owner.EAeu);
}
public OverlapHandler(qAEz g)
{
owner = g;
labelBoxes = new Lqf3();
}
}
}
}
