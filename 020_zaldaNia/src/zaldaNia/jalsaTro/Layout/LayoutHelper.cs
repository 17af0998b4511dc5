/*
 * Static geometry helpers that read and rewrite node boxes, edge ports and bend lists on a
 * LayoutGraph. They detect a dominant flow direction and whether edges are axis-parallel or
 * diagonal, and measure, reset, shift, round, clip and reverse edge paths. They also build paths
 * for parallel edges, compute bounding boxes (optionally with labels), pack rectangles into grids
 * or rows, and align or spread nodes. Many methods take an INodeCursor or IEdgeCursor and advance
 * it to its end, so a cursor passed in cannot be reused without rewinding it. The static EmptyPath
 * and OriginPoint objects are shared by every reset.
 */
using System.Text;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
namespace zaldaNia.jalsaTro.Layout
{
/// <summary>
/// All members are static; the private constructor below only stops instances from being created.
/// </summary>
public class LayoutHelper
{
/// <summary>
/// Used by IsCollinear to snap coordinates to hundredths before the orientation test, e.g. 1.234
/// becomes Round(123.4) / 100 = 1.23.
/// </summary>
private const double RoundingFactor = 100.0;
/// <summary>
/// Tolerance for treating a segment delta as zero, for treating |dx| and |dy| as equal, and for
/// rejecting a near-zero two-point path in CreateParallelEdgeLayout.
/// </summary>
private const double Epsilon = 0.0001;
/// <summary>
/// Mode for CheckSegmentStyle: segments may be horizontal, vertical or at 45 degrees (|dx| equal to
/// |dy| within Epsilon).
/// </summary>
private const sbyte ModeOctilinear = 0;
/// <summary>
/// Mode for CheckSegmentStyle: only horizontal or vertical segments match.
/// </summary>
private const sbyte ModeOrthogonal = 1;
/// <summary>
/// Shared path object handed to SetPath by ResetPaths and ResetPath.
/// </summary>
private static readonly PointPath EmptyPath = new PointPath();
private static readonly Point2D OriginPoint = Point2D.Origin;
private LayoutHelper()
{
}
/// <summary>
/// Tallies the direction components of every segment of the considered edges (a null accessor means
/// all edges), then asks GetDominantDirection for the result. The value is -1 cast to
/// CompassDirection when no direction dominates.
/// </summary>
public static CompassDirection FindBalancedRoute(LayoutGraph graph, IDataAccessor considerEdges)
{
int segmentCount = 0;
int[] counts = new int[4];
IEdgeCursor ec = graph.CreateEdgeCursor();
while (ec.Ok)
{
Edge edge = ec.Edge;
if (considerEdges == null || considerEdges.GetBool(edge))
{
PointPath path = graph.GetPath(edge);
// Each path adds its Length() minus one to the segment total that GetDominantDirection uses as its
// 30% threshold.
segmentCount += path.Length() - 1;
ILineSegmentCursor lc = path.GetLineSegments();
while (lc.Ok)
{
LineSegment segment = lc.LineSegment;
CountDirections(segment, counts);
lc.Next();
}
}
ec.Next();
}
return (CompassDirection)GetDominantDirection(counts, segmentCount);
}
/// <summary>
/// Runs CheckSegmentStyle in orthogonal mode: edges match only if every segment is horizontal or
/// vertical.
/// </summary>
public static bool HasAlternatingEdges(LayoutGraph graph, IDataAccessor considerEdges)
{
return CheckSegmentStyle(graph, considerEdges, ModeOrthogonal);
}
/// <summary>
/// Runs CheckSegmentStyle in octilinear mode: 45-degree segments match as well as axis-parallel
/// ones.
/// </summary>
public static bool HasOppositeEdges(LayoutGraph graph, IDataAccessor considerEdges)
{
return CheckSegmentStyle(graph, considerEdges, ModeOctilinear);
}
/// <summary>
/// Counts the considered edges, the straight ones (paths of length 2) and the matching ones. A
/// matching edge is one whose segments all have a near-zero delta on one axis, or, in octilinear
/// mode, equal absolute deltas.
/// </summary>
private static bool CheckSegmentStyle(LayoutGraph graph, IDataAccessor considerEdges, sbyte mode)
{
int edgeCount = 0;
int matchingCount = 0;
int straightCount = 0;
IEdgeCursor ec = graph.CreateEdgeCursor();
while (ec.Ok)
{
Edge edge = ec.Edge;
if (considerEdges == null || considerEdges.GetBool(edge))
{
edgeCount++;
PointPath path = graph.GetPath(edge);
if (path.Length() == 2)
{
straightCount++;
}
bool matches = true;
ILineSegmentCursor lc = path.GetLineSegments();
while (lc.Ok)
{
LineSegment segment = lc.LineSegment;
double dx = System.Math.Abs(segment.DeltaX);
double dy = System.Math.Abs(segment.DeltaY);
// A segment fails once both deltas are non-zero and, in octilinear mode, they also differ by more
// than Epsilon. One failing segment disqualifies the whole edge.
if (dx > Epsilon && dy > Epsilon && (mode == ModeOrthogonal || System.Math.Abs(dx - dy) > Epsilon))
{
matches = false;
break;
}
lc.Next();
}
if (matches)
{
matchingCount++;
}
}
ec.Next();
}
// True when every considered edge matches, including when there are none (0 == 0). Otherwise the
// matching edges must outnumber the straight ones and be more than half. Example: 10 edges, 4
// straight, 6 matching gives 6 > 4 and 6 > 5, so true.
return matchingCount == edgeCount || (matchingCount > straightCount && matchingCount > 0.5 * edgeCount);
}
/// <summary>
/// Finds the least-used of the four slots, checking slot 2 first, then 0, 3 and 1 (ties keep the
/// earlier one). It returns the opposite slot (0 with 2, 1 with 3) when that slot holds more than
/// 30% of segmentCount and over five times the minimum; otherwise it returns -1. Example: counts
/// {12,2,0,3}, segmentCount 15 gives min = 2 and opposite 0; 12 &gt; 4.5 and 12 &gt; 0, so it
/// returns 0.
/// </summary>
private static sbyte GetDominantDirection(int[] counts, int segmentCount)
{
sbyte min = 2;
sbyte opposite = 0;
if (counts[min] > counts[0])
{
min = 0;
opposite = 2;
}
if (counts[min] > counts[3])
{
min = 3;
opposite = 1;
}
if (counts[min] > counts[1])
{
min = 1;
opposite = 3;
}
if (counts[opposite] > 0.3 * segmentCount && counts[opposite] > 5 * counts[min])
{
return opposite;
}
return -1;
}
/// <summary>
/// Increments slot 1 for increasing x, 3 for decreasing x, 0 for increasing y and 2 for decreasing
/// y. A diagonal segment counts in two slots and a zero-length one in none.
/// </summary>
private static void CountDirections(LineSegment segment, int[] counts)
{
Point2D first = segment.FirstEndPoint;
Point2D second = segment.SecondEndPoint;
if (first.XValue < second.XValue)
{
counts[1]++;
}
else if (first.XValue > second.XValue)
{
counts[3]++;
}
if (first.YValue < second.YValue)
{
counts[0]++;
}
else if (first.YValue > second.YValue)
{
counts[2]++;
}
}
/// <summary>
/// Euclidean distance between the two node centers, ignoring the edge between them.
/// </summary>
public static double GetNodeDistance(LayoutGraph graph, Node s, Node t)
{
double s_x = graph.GetCenterX(s);
double s_y = graph.GetCenterY(s);
double t_x = graph.GetCenterX(t);
double t_y = graph.GetCenterY(t);
return Point2D.Distance(s_x, s_y, t_x, t_y);
}
/// <summary>
/// Sums the segment lengths from the absolute source point through each bend to the absolute target
/// point. With no bends this is the straight port-to-port distance.
/// </summary>
public static double GetEdgePathLength(LayoutGraph graph, Edge e)
{
Point2D h = graph.GetAbsoluteSourcePoint(e);
double x1 = h.XValue, y1 = h.YValue;
IEdgeLayout l = graph.GetLayout(e);
double x2, y2, length = 0.0;
for (int i = 0; i < l.GetPointCount(); ++i)
{
h = l.GetPoint(i);
x2 = h.XValue;
y2 = h.YValue;
length += Point2D.Distance(x1, y1, x2, y2);
x1 = x2;
y1 = y2;
}
h = graph.GetAbsoluteTargetPoint(e);
x2 = h.XValue;
y2 = h.YValue;
length += Point2D.Distance(x1, y1, x2, y2);
return length;
}
/// <summary>
/// The bends are copied in reverse order into a temporary list before ClearPoints, since clearing
/// would otherwise discard them. The source and target points are then swapped so the path reads
/// from the other end.
/// </summary>
public static void ReverseEdgePath(IEdgeLayout el)
{
if (el.GetPointCount() > 0)
{
IList points = new ObjectList(el.GetPointCount());
int i = el.GetPointCount() - 1;
while (i >= 0)
{
points.Add(el.GetPoint(i));
i--;
}
el.ClearPoints();
for (int j = 0; j < points.Count; ++j)
{
Point2D p = (Point2D)points.Get(j);
el.AddPoint(p.X, p.Y);
}
}
Point2D x = el.SourcePoint;
el.SourcePoint = el.TargetPoint;
el.TargetPoint = x;
}
public static void ResetPaths(LayoutGraph gd)
{
ResetPaths(gd, true);
}
/// <summary>
/// With resetPorts both ports go to the origin as well as the path being emptied; without it only
/// the bends are cleared and the ports are left as they are.
/// </summary>
public static void ResetPaths(LayoutGraph gd, bool resetPorts)
{
if (resetPorts)
{
IEdgeCursor ct = gd.CreateEdgeCursor();
while (ct.Ok)
{
Edge edge = ct.Edge;
gd.SetSourcePoint(edge, OriginPoint);
gd.SetTargetPoint(edge, OriginPoint);
gd.SetPath(edge, EmptyPath);
ct.Next();
}
return;
}
IEdgeCursor it = gd.CreateEdgeCursor();
while (it.Ok)
{
gd.SetPath(it.Edge, EmptyPath);
it.Next();
}
}
public static void ResetPath(LayoutGraph gd, Edge edge)
{
ResetPath(gd, edge, true);
}
public static void ResetPath(LayoutGraph gd, Edge edge, bool resetPorts)
{
if (resetPorts)
{
gd.SetSourcePoint(edge, OriginPoint);
gd.SetTargetPoint(edge, OriginPoint);
}
gd.SetPath(edge, EmptyPath);
}
public static void RemoveDuplicateBends(LayoutGraph gd)
{
IEdgeCursor it = gd.CreateEdgeCursor();
while (it.Ok)
{
RemoveDuplicateBends(gd, it.Edge);
it.Next();
}
}
/// <summary>
/// First a cheap scan compares each bend with its predecessor, starting from the absolute source
/// point, and then compares the last bend with the absolute target point. Only when a repeat is
/// found is the full point list rebuilt with consecutive duplicates removed. Edges without bends
/// are left untouched.
/// </summary>
public static void RemoveDuplicateBends(LayoutGraph gd, Edge edge)
{
IEdgeLayout el = gd.GetEdgeLayout(edge);
bool foundDuplicate = false;
Point2D lastPoint = gd.GetAbsoluteSourcePoint(edge);
if (el.GetPointCount() > 0)
{
for (int i = 0; i < el.GetPointCount(); i++)
{
Point2D p = el.GetPoint(i);
if (lastPoint.Equals(p))
{
foundDuplicate = true;
break;
}
lastPoint = p;
}
if (foundDuplicate || lastPoint.Equals(gd.GetAbsoluteTargetPoint(edge)))
{
DoublyLinkedList bends = gd.GetFullPathPoints(edge);
Point2D previous = (Point2D)bends.FirstCell.Info;
// Steps with Previous(), which is how this file walks a DoublyLinkedList onward from FirstCell. A
// run of equal points collapses to its first point.
LinkedNode c = bends.FirstCell.Previous();
while (c != null)
{
if (c.Info.Equals(previous))
{
bends.RemoveCell(c);
}
previous = (Point2D)c.Info;
c = c.Previous();
}
gd.SetPath(edge, bends);
}
}
}
/// <summary>
/// Shifts only the bend points; the source and target points are not changed.
/// </summary>
public static void OffsetEdgeBends(LayoutGraph g, Edge edge, double dx, double dy)
{
IEdgeLayout el = g.GetEdgeLayout(edge);
for (int i = el.GetPointCount() - 1; i >= 0; i--)
{
Point2D p = el.GetPoint(i);
el.SetPoint(i, p.XValue + dx, p.YValue + dy);
}
}
/// <summary>
/// Same shift as OffsetEdgeBends for every edge of the cursor, which ends up exhausted.
/// </summary>
public static void OffsetEdges(LayoutGraph g, IEdgeCursor edges, double dx, double dy)
{
while (edges.Ok)
{
IEdgeLayout el = g.GetEdgeLayout(edges.Edge);
for (int i = el.GetPointCount() - 1; i >= 0; i--)
{
Point2D p = el.GetPoint(i);
el.SetPoint(i, p.XValue + dx, p.YValue + dy);
}
edges.Next();
}
}
public static void OffsetNode(LayoutGraph g, Node node, double dx, double dy)
{
INodeLayout l = g.GetNodeLayout(node);
l.SetLocation(l.X + dx, l.Y + dy);
}
public static void OffsetNodes(LayoutGraph g, INodeCursor nodes, double dx, double dy)
{
while (nodes.Ok)
{
INodeLayout l = g.GetNodeLayout(nodes.Node);
l.SetLocation(l.X + dx, l.Y + dy);
nodes.Next();
}
}
/// <summary>
/// Collects the end nodes in a set so that a node shared by several edges is moved only once. Each
/// edge's bends are shifted once for every time the edge appears in the cursor.
/// </summary>
public static void MoveSubgraph(LayoutGraph g, IEdgeCursor edges, double dx, double dy)
{
ISet nodeSet = new NodeSet();
while (edges.Ok)
{
Edge edge = edges.Edge;
nodeSet.Add(edge.Source);
nodeSet.Add(edge.Target);
OffsetEdgeBends(g, edge, dx, dy);
edges.Next();
}
IIterator iter = nodeSet.GetIterator();
while (iter.HasNext)
{
Node node = (Node)iter.Next();
OffsetNode(g, node, dx, dy);
}
}
/// <summary>
/// Moves every node in the cursor, then shifts the bends of edges whose two ends are both in the
/// set. Edges with one end outside keep their bends where they were.
/// </summary>
public static void MoveSubgraph(LayoutGraph g, INodeCursor nodes, double dx, double dy)
{
ISet nodeSet = new NodeSet();
while (nodes.Ok)
{
OffsetNode(g, nodes.Node, dx, dy);
nodeSet.Add(nodes.Node);
nodes.Next();
}
IEdgeCursor edges = g.CreateEdgeCursor();
while (edges.Ok)
{
Edge edge = edges.Edge;
if (nodeSet.Contains(edge.Source) && nodeSet.Contains(edge.Target))
{
OffsetEdgeBends(g, edge, dx, dy);
}
edges.Next();
}
}
/// <summary>
/// A width below zero is the empty-cursor marker returned by the overloads; if both are empty the
/// result keeps that marker.
/// </summary>
public static RectangleBase GetBoundingBox(LayoutGraph graph, INodeCursor nc, IEdgeCursor ec)
{
RectangleBase first = GetBoundingBox(graph, nc);
RectangleBase second = GetBoundingBox(graph, ec);
if (first.Width < 0)
{
return second;
}
if (second.Width < 0)
{
return first;
}
first.Add(second);
return first;
}
public static RectangleBase GetBoundingBox(LayoutGraph graph, Node n)
{
INodeLayout l = graph.GetLayout(n);
return new RectangleBase.Double(l.X, l.Y, l.Width, l.Height);
}
/// <summary>
/// For an empty cursor it returns the marker rectangle (0, 0, -1, -1); otherwise the union of the
/// node boxes. The cursor is advanced to its end.
/// </summary>
public static RectangleBase GetBoundingBox(LayoutGraph graph, INodeCursor nc)
{
if (!nc.Ok)
{
return new RectangleBase.Double(0, 0, -1, -1);
}
double minX, minY, maxX, maxY;
minX = minY = double.MaxValue;
maxX = maxY = double.MinValue;
do
{
INodeLayout l = graph.GetLayout(nc.Node);
minX = System.Math.Min(minX, l.X);
minY = System.Math.Min(minY, l.Y);
maxX = System.Math.Max(maxX, l.X + l.Width);
maxY = System.Math.Max(maxY, l.Y + l.Height);
nc.Next();
}
while (nc.Ok);
return new RectangleBase.Double(minX, minY, maxX - minX, maxY - minY);
}
/// <summary>
/// Box spanning the absolute source and target points and every bend of one edge.
/// </summary>
public static RectangleBase GetBoundingBox(LayoutGraph graph, Edge e)
{
Point2D h = graph.GetAbsoluteSourcePoint(e);
double minX = h.XValue, maxX = h.XValue, minY = h.YValue, maxY = h.YValue;
h = graph.GetAbsoluteTargetPoint(e);
minX = System.Math.Min(minX, h.XValue);
maxX = System.Math.Max(maxX, h.XValue);
minY = System.Math.Min(minY, h.YValue);
maxY = System.Math.Max(maxY, h.YValue);
IEdgeLayout el = graph.GetLayout(e);
for (int i = el.GetPointCount() - 1; i >= 0; i--)
{
h = el.GetPoint(i);
minX = System.Math.Min(minX, h.XValue);
maxX = System.Math.Max(maxX, h.XValue);
minY = System.Math.Min(minY, h.YValue);
maxY = System.Math.Max(maxY, h.YValue);
}
return new RectangleBase.Double(minX, minY, maxX - minX, maxY - minY);
}
/// <summary>
/// Starts the extents at the first edge's source point, then widens them by every edge's bends and
/// absolute ports; the cursor ends exhausted. An empty cursor gives the (0, 0, -1, -1) marker.
/// </summary>
public static RectangleBase GetBoundingBox(LayoutGraph graph, IEdgeCursor ec)
{
if (!ec.Ok)
{
return new RectangleBase.Double(0, 0, -1, -1);
}
Point2D h = graph.GetAbsoluteSourcePoint(ec.Edge);
double minX = h.XValue, maxX = h.XValue, minY = h.YValue, maxY = h.YValue;
while (ec.Ok)
{
Edge edge = ec.Edge;
IEdgeLayout el = graph.GetLayout(edge);
for (int i = el.GetPointCount() - 1; i >= 0; i--)
{
h = el.GetPoint(i);
minX = System.Math.Min(minX, h.XValue);
maxX = System.Math.Max(maxX, h.XValue);
minY = System.Math.Min(minY, h.YValue);
maxY = System.Math.Max(maxY, h.YValue);
}
h = graph.GetAbsoluteSourcePoint(edge);
minX = System.Math.Min(minX, h.XValue);
maxX = System.Math.Max(maxX, h.XValue);
minY = System.Math.Min(minY, h.YValue);
maxY = System.Math.Max(maxY, h.YValue);
h = graph.GetAbsoluteTargetPoint(edge);
minX = System.Math.Min(minX, h.XValue);
maxX = System.Math.Max(maxX, h.XValue);
minY = System.Math.Min(minY, h.YValue);
maxY = System.Math.Max(maxY, h.YValue);
ec.Next();
}
return new RectangleBase.Double(minX, minY, maxX - minX, maxY - minY);
}
/// <summary>
/// The combined call above leaves both cursors at their end, so Reset2 is called on each before the
/// label passes. Each label's box comes from its label model, and its two opposite corners are
/// added to the rectangle.
/// </summary>
public static RectangleBase GetBoundingBox(LayoutGraph graph, INodeCursor nc, IEdgeCursor ec, bool includeLabels)
{
RectangleBase rect = GetBoundingBox(graph, nc, ec);
if (includeLabels)
{
nc.Reset2();
while (nc.Ok)
{
INodeLabelLayout[] nodeLabels = graph.GetNodeLabelLayouts(nc.Node);
INodeLayout nodeLayout = graph.GetLayout(nc.Node);
if (nodeLabels != null && nodeLabels.Length > 0)
{
for (int i = 0; i < nodeLabels.Length; ++i)
{
INodeLabelModel lm = nodeLabels[i].LabelModel;
RectangleD box = lm.CalculateLabelBox(nodeLabels[i].OrientedBox.Size, nodeLayout, nodeLabels[i].UserData).BoundingBox;
rect.Add(box.originX, box.originY);
rect.Add(box.originX + box.WidthValue, box.originY + box.HeightValue);
}
}
nc.Next();
}
ec.Reset2();
while (ec.Ok)
{
IEdgeLabelLayout[] edgeLabels = graph.GetEdgeLabelLayouts(ec.Edge);
IEdgeLayout edgeLayout = graph.GetEdgeLayout(ec.Edge);
INodeLayout sourceLayout = graph.GetNodeLayout(ec.Edge.Source);
INodeLayout targetLayout = graph.GetNodeLayout(ec.Edge.Target);
if (edgeLabels != null && edgeLabels.Length > 0)
{
for (int i = 0; i < edgeLabels.Length; ++i)
{
IEdgeLabelModel lm = edgeLabels[i].LabelModel;
RectangleD box = lm.CalculateLabelBox(edgeLabels[i].OrientedBox.Size, edgeLayout, sourceLayout, targetLayout, edgeLabels[i].UserData).BoundingBox;
rect.Add(box.originX, box.originY);
rect.Add(box.originX + box.WidthValue, box.originY + box.HeightValue);
}
}
ec.Next();
}
}
return rect;
}
/// <summary>
/// Top-left corner of the label's bounding box as placed by the label model.
/// </summary>
public static Point2D GetLabelLocation(INodeLabelModel model, Dimension2D labelSize, INodeLayout nodeLayout, object param)
{
return model.CalculateLabelBox(labelSize, nodeLayout, param).BoundingBox.Location;
}
public static Point2D GetLabelLocation(IEdgeLabelModel model, Dimension2D labelSize, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, object param)
{
return model.CalculateLabelBox(labelSize, edgeLayout, sourceLayout, targetLayout, param).BoundingBox.Location;
}
/// <summary>
/// Moves both ports of every edge to the origin while keeping the bends.
/// </summary>
public static void ResetPorts(LayoutGraph gd)
{
Point2D origin = Point2D.Origin;
IEdgeCursor ec = gd.CreateEdgeCursor();
while (ec.Ok)
{
Edge e = ec.Edge;
gd.SetSourcePoint(e, origin);
gd.SetTargetPoint(e, origin);
ec.Next();
}
}
/// <summary>
/// Default inset of 0, so the node boxes themselves are used for clipping.
/// </summary>
public static PointPath ClipEdgePath(IEdgeLayout edge, INodeLayout sourceNode, INodeLayout targetNode)
{
return ClipEdgePath(edge, sourceNode, targetNode, 0.0);
}
public static PointPath ClipEdgePath(LayoutGraph gd, Edge edge)
{
return ClipEdgePath(gd.GetLayout(edge), gd.GetLayout(edge.Source), gd.GetLayout(edge.Target));
}
/// <summary>
/// Enlarges both node boxes by inset on each side; the centers stay the same. The ports are stored
/// relative to node centers, so each is turned into an absolute point first. Leading points inside
/// the source box and trailing points inside the target box are dropped, and border crossings are
/// put in their place. Example: source box (0,0,40,20) with port (0,0) gives first point (20,10);
/// the next point (100,10) lies outside, so the path starts at (40,10).
/// </summary>
public static PointPath ClipEdgePath(IEdgeLayout edge, INodeLayout sourceNode, INodeLayout targetNode, double inset)
{
Point2D sl = new Point2D(sourceNode.X - inset, sourceNode.Y - inset);
Dimension2D ss = new Dimension2D(sourceNode.Width + 2 * inset, sourceNode.Height + 2 * inset);
Point2D tl = new Point2D(targetNode.X - inset, targetNode.Y - inset);
Dimension2D ts = new Dimension2D(targetNode.Width + 2 * inset, targetNode.Height + 2 * inset);
ObjectList points = new ObjectList(edge.GetPointCount() + 2);
Point2D first = new Point2D(
edge.SourcePoint.X + sl.X + ss.Width / 2.0,
edge.SourcePoint.Y + sl.Y + ss.Height / 2.0
);
points.Add(first);
for (int i = 0; i < edge.GetPointCount(); ++i)
{
points.Add(edge.GetPoint(i));
}
Point2D last = new Point2D(
edge.TargetPoint.X + tl.X + ts.Width / 2.0,
edge.TargetPoint.Y + tl.Y + ts.Height / 2.0
);
points.Add(last);
ObjectList clipped = new ObjectList();
int start = 0;
while (IsInside(sl, ss, (Point2D)points.Get(start)))
{
start++;
if (start == points.Count)
{
// Every point lies inside the source box, so the result is an empty path.
return new PointPath();
}
}
if (start > 0)
{
clipped.Add(ClipToBox(sl, ss, (Point2D)points.Get(start - 1), (Point2D)points.Get(start)));
}
int end = points.Count - 1;
// The condition end >= start keeps points already kept after the source clip from being taken
// again at the target end.
while (end >= start && IsInside(tl, ts, (Point2D)points.Get(end)))
{
end--;
}
for (int i = start; i <= end; i++)
{
clipped.Add(points.Get(i));
}
// No point was inside the target box, so the path keeps its last point unchanged.
if (end == points.Count - 1)
{
return new PointPath(clipped);
}
if (!clipped.Empty)
{
// The border crossing on the segment from the first dropped point to the last kept point.
clipped.Add(ClipToBox(tl, ts, (Point2D)points.Get(end + 1), (Point2D)clipped.Get(clipped.Count - 1)));
}
else
{
// Reached only when nothing was dropped at the source and every point lies inside the target box;
// then the unclipped list is returned.
clipped = points;
}
return new PointPath(clipped);
}
public static bool IsPathOutsideNodes(LayoutGraph gd, Edge edge)
{
return IsPathOutsideNodes(gd.GetLayout(edge), gd.GetLayout(edge.Source), gd.GetLayout(edge.Target), 0.0);
}
/// <summary>
/// Builds the same absolute point list as ClipEdgePath. A node's center is added at the matching
/// end when the port lies outside that node. The result is true only if some point lies outside the
/// source box and some point, possibly another one, lies outside the target box.
/// </summary>
public static bool IsPathOutsideNodes(IEdgeLayout edge, INodeLayout sourceNode, INodeLayout targetNode, double inset)
{
Point2D sl = new Point2D(sourceNode.X - inset, sourceNode.Y - inset);
Dimension2D ss = new Dimension2D(sourceNode.Width + 2 * inset, sourceNode.Height + 2 * inset);
Point2D tl = new Point2D(targetNode.X - inset, targetNode.Y - inset);
Dimension2D ts = new Dimension2D(targetNode.Width + 2 * inset, targetNode.Height + 2 * inset);
ObjectList points = new ObjectList(edge.GetPointCount() + 2);
Point2D first = new Point2D(
edge.SourcePoint.X + sl.X + ss.Width / 2.0,
edge.SourcePoint.Y + sl.Y + ss.Height / 2.0
);
points.Add(first);
for (int i = 0; i < edge.GetPointCount(); ++i)
{
points.Add(edge.GetPoint(i));
}
Point2D last = new Point2D(
edge.TargetPoint.X + tl.X + ts.Width / 2.0,
edge.TargetPoint.Y + tl.Y + ts.Height / 2.0
);
points.Add(last);
Point2D firstp = (Point2D)points.Get(0);
Point2D lastp = (Point2D)points.Get(points.Count - 1);
if (!IsInside(sl, ss, firstp))
{
points.Add(0, new Point2D(sl.X + ss.Width / 2.0, sl.Y + ss.Height / 2.0));
}
if (!IsInside(tl, ts, lastp))
{
points.Add(new Point2D(tl.X + ts.Width / 2.0, tl.Y + ts.Height / 2.0));
}
bool outsideSource = false;
bool outsideTarget = false;
for (int i = 0; i < points.Count; i++)
{
Point2D p = (Point2D)points.Get(i);
if (!IsInside(sl, ss, p))
{
outsideSource = true;
}
if (!IsInside(tl, ts, p))
{
outsideTarget = true;
}
}
return outsideTarget && outsideSource;
}
public static void ApplyEdgePaths(LayoutGraph gd)
{
IEdgeCursor it = gd.CreateEdgeCursor();
while (it.Ok)
{
Edge edge = it.Edge;
ApplyEdgePath(gd, edge);
it.Next();
}
}
/// <summary>
/// Clips the path at the node borders, then writes its first and last points as the absolute ports
/// and the points between them as bends. An empty clip result leaves the edge unchanged.
/// </summary>
public static void ApplyEdgePath(LayoutGraph gd, Edge e)
{
PointPath path = ClipEdgePath(gd, e);
IList points = path.ToList();
if (!points.Empty)
{
gd.SetAbsoluteSourcePoint(e, (Point2D)points.Get(0));
gd.SetAbsoluteTargetPoint(e, (Point2D)points.Get(points.Count - 1));
points.Remove(points.Count - 1);
points.Remove(0);
gd.SetPath(e, new PointPath(points));
}
}
/// <summary>
/// One line per point of GetPath, in the form "X: ... Y: ...".
/// </summary>
public static string DumpBendPoints(LayoutGraph gd, Edge edge)
{
StringBuilder buf = new StringBuilder();
ICursor points = gd.GetPath(edge).Cursor();
while (points.Ok)
{
Point2D h = (Point2D)points.Current;
buf.Append("X: " + h.X + " Y: " + h.Y + "\n");
points.Next();
}
return buf.ToString();
}
/// <summary>
/// Rounds the node size and then its top-left corner to whole numbers with Round (half-up, e.g. 2.5
/// to 3, -2.5 to -2).
/// </summary>
public static void ApplyNodeSize(LayoutGraph gd, Node node)
{
Dimension2D dimension = gd.GetSize(node);
gd.SetSize(node, RoundSize(dimension));
Point2D location = gd.GetLocation(node);
gd.SetTopLeft(node, RoundPoint(location));
}
/// <summary>
/// Rounds every bend and both ports, as returned by GetSourcePoint and GetTargetPoint, to whole
/// numbers.
/// </summary>
public static void ApplyEdgeBends(LayoutGraph gd, Edge edge)
{
IList points = gd.GetPath(edge).ToList();
ObjectList xpoints = new ObjectList(points.Count);
for (int i = 0; i < points.Count; ++i)
{
xpoints.Add(RoundPoint((Point2D)points.Get(i)));
}
gd.SetPath(edge, new PointPath(xpoints));
gd.SetSourcePoint(edge, RoundPoint(gd.GetSourcePoint(edge)));
gd.SetTargetPoint(edge, RoundPoint(gd.GetTargetPoint(edge)));
}
/// <summary>
/// Rounds all edge geometry first, then all node sizes and positions.
/// </summary>
public static void ApplyLayoutToAll(LayoutGraph gd)
{
IEdgeCursor edges = gd.CreateEdgeCursor();
while (edges.Ok)
{
ApplyEdgeBends(gd, edges.Edge);
edges.Next();
}
INodeCursor nodes = gd.CreateNodeCursor();
while (nodes.Ok)
{
ApplyNodeSize(gd, nodes.Node);
nodes.Next();
}
}
public static void CreateParallelEdgeLayout(LayoutGraph gd, Edge e1, Edge e2, double lineDistance)
{
CreateParallelEdgeLayout(gd, e1, e2, lineDistance, false, 0, 0);
}
/// <summary>
/// Rebuilds e2 as a copy of e1's path shifted sideways by lineDistance; a negative distance shifts
/// it to the other side. Interior bends are the intersections of the offset lines of adjacent
/// segments. With joinEnds, e2's ports are set at e1's own end points, and the parallel run starts
/// and ends at extra bends placed part way along the first and last segments.
/// </summary>
public static void CreateParallelEdgeLayout(LayoutGraph gd, Edge e1, Edge e2, double lineDistance, bool joinEnds, double absJoinDist, double relJoinDist)
{
int pointCount = gd.GetPath(e1).Length();
Point2D[] points = new Point2D[pointCount];
Point2D startPoint, endPoint;
int i = 0;
ICursor it = gd.GetPath(e1).Cursor();
while (it.Ok)
{
Point2D p = (Point2D)it.Current;
// Skips repeated points. When three points in a row are collinear, the middle one is replaced by
// the new point, so straight runs become one segment.
if (i <= 0 || !p.Equals(points[i - 1]))
{
if (i > 1 && AngleConverter.AreCollinear(points[i - 2], points[i - 1], p))
{
points[i - 1] = new Point2D(p.X, p.Y);
}
else
{
points[i] = new Point2D(p.X, p.Y);
i++;
}
}
it.Next();
}
pointCount = i;
// With fewer than two distinct points, or two points closer than Epsilon, there is no direction to
// offset along, so e2's path is reset instead.
if (pointCount < 2 || (pointCount == 2 && Point2D.Distance(points[0], points[1]) < Epsilon))
{
ResetPath(gd, e2);
return;
}
DoublyLinkedList newPath = new DoublyLinkedList();
Vector2D firstSegment = new Vector2D(points[1], points[0]);
Vector2D firstNormal = Vector2D.Perpendicular(firstSegment);
firstNormal.Scale(lineDistance);
Point2D firstBend = Vector2D.Add(points[1], firstNormal);
if (joinEnds)
{
Vector2D startOffset = new Vector2D(firstSegment);
bool addStartPoint = true;
double firstLength = startOffset.Length();
// The join bend lies startFactor times the first segment vector from the start, plus the normal
// offset. Example: length 100, relJoinDist 0.1, absJoinDist 5 gives startFactor 0.15. On a
// two-point path the factor is capped at 0.5.
double startFactor = (relJoinDist * firstLength + absJoinDist) / firstLength;
if (pointCount == 2 && startFactor > 0.5)
{
startFactor = 0.5;
}
startOffset.Scale(startFactor);
startOffset.Add(firstNormal);
if (pointCount > 2)
{
LineEquation firstLine = new LineEquation(Vector2D.Add(points[1], firstNormal), Vector2D.Add(points[0], firstNormal));
Vector2D secondNormal = Vector2D.Perpendicular(new Vector2D(points[2], points[1]));
secondNormal.Scale(lineDistance);
LineEquation secondLine = new LineEquation(Vector2D.Add(points[2], secondNormal), Vector2D.Add(points[1], secondNormal));
Point2D intersection = LineEquation.Intersect(firstLine, secondLine);
if (intersection != null)
{
Vector2D toIntersection = new Vector2D(intersection, points[0]);
// If the join offset would reach past the corner where the first two offset lines meet, that
// corner replaces both the join bend and the first offset bend.
if (startOffset.Length() > toIntersection.Length())
{
addStartPoint = false;
firstBend = intersection;
}
}
}
if (addStartPoint)
{
newPath.Add(Vector2D.Add(points[0], startOffset));
}
startPoint = points[0];
}
else
{
startPoint = Vector2D.Add(points[0], firstNormal);
}
// With joinEnds, startPoint is e1's own start, so the first interior bend is intersected against
// the line from there to firstBend.
LineEquation line = new LineEquation(startPoint, firstBend);
for (int j = 1; j < pointCount - 1; j++)
{
LineEquation previousLine = line;
Vector2D normal = Vector2D.Perpendicular(new Vector2D(points[j + 1], points[j]));
normal.Scale(lineDistance);
Point2D from = Vector2D.Add(points[j], normal);
Point2D to = Vector2D.Add(points[j + 1], normal);
line = new LineEquation(from, to);
Point2D bend = LineEquation.Intersect(previousLine, line);
// A null intersection, meaning parallel offset lines, adds no bend.
if (bend != null)
{
newPath.Add(bend);
}
}
int last = pointCount - 1;
Vector2D lastSegment = new Vector2D(points[last], points[last - 1]);
Vector2D lastNormal = Vector2D.Perpendicular(lastSegment);
lastNormal.Scale(lineDistance);
if (joinEnds)
{
Vector2D endOffset = new Vector2D(lastSegment);
bool addEndPoint = true;
double lastLength = endOffset.Length();
double endFactor = (relJoinDist * lastLength + absJoinDist) / lastLength;
// On a two-point path the end join is capped at half the segment. It is then omitted, so that only
// the start join bend remains.
if (pointCount == 2 && endFactor > 0.5)
{
endFactor = 0.5;
addEndPoint = false;
}
endOffset.Scale(-endFactor);
endOffset.Add(lastNormal);
if (pointCount > 2)
{
Vector2D previousNormal = Vector2D.Perpendicular(new Vector2D(points[last - 1], points[last - 2]));
previousNormal.Scale(lineDistance);
LineEquation previousLastLine = new LineEquation(Vector2D.Add(points[last - 1], previousNormal), Vector2D.Add(points[last - 2], previousNormal));
LineEquation lastLine = new LineEquation(Vector2D.Add(points[last], lastNormal), Vector2D.Add(points[last - 1], lastNormal));
Point2D intersection = LineEquation.Intersect(previousLastLine, lastLine);
if (intersection != null)
{
Vector2D toIntersection = new Vector2D(intersection, points[last]);
// The end join bend is dropped if it would reach past the corner where the last two offset lines
// meet.
if (endOffset.Length() > toIntersection.Length())
{
addEndPoint = false;
}
}
}
if (addEndPoint)
{
newPath.Add(Vector2D.Add(points[last], endOffset));
}
endPoint = points[last];
}
else
{
endPoint = Vector2D.Add(points[last], lastNormal);
}
// If e2 starts where e1 starts, the path is used as built. Otherwise it is reversed and the ports
// are swapped so that e2 keeps its own direction.
if (e1.Source.Equals(e2.Source))
{
gd.SetPath(e2, newPath);
gd.SetAbsoluteSourcePoint(e2, startPoint);
gd.SetAbsoluteTargetPoint(e2, endPoint);
return;
}
newPath.Reverse();
gd.SetPath(e2, newPath);
gd.SetAbsoluteSourcePoint(e2, endPoint);
gd.SetAbsoluteTargetPoint(e2, startPoint);
}
public static void CreateParallelEdgeLayout(LayoutGraph gd, Edge e1, EdgeList list, double lineDistance)
{
CreateParallelEdgeLayout(gd, e1, list, lineDistance, false, false, 0, 0);
}
/// <summary>
/// Gives the listed edges the offsets d, -d, 2d, -2d, 3d and so on, alternating sides. With
/// adjustE1 and an odd count, every offset is moved by -d/2 and e1 itself is offset by -d/2.
/// Example with 3 edges: they get 0.5d, -1.5d and 1.5d and e1 gets -0.5d, so the lines are evenly
/// spaced. e1 is moved last because every call before it reads e1's path.
/// </summary>
public static void CreateParallelEdgeLayout(LayoutGraph gd, Edge e1, EdgeList list, double lineDistance,
bool adjustE1, bool joinEnds,
double absJoinDist, double relJoinDist)
{
double dist = lineDistance;
double adjust = 0;
if (adjustE1 && list.Count % 2 == 1)
{
adjust -= lineDistance * 0.5;
}
IEdgeCursor it = list.Edges();
while (it.Ok)
{
Edge edge = it.Edge;
CreateParallelEdgeLayout(gd, e1, edge, dist + adjust, joinEnds, absJoinDist, relJoinDist);
if (dist < 0.0)
{
dist -= lineDistance;
}
dist = -dist;
it.Next();
}
if (adjustE1 && list.Count % 2 == 1)
{
CreateParallelEdgeLayout(gd, e1, e1, -lineDistance * 0.5, joinEnds, absJoinDist, relJoinDist);
}
}
/// <summary>
/// Drops each middle point that is collinear with its neighbours after rounding to hundredths.
/// After a removal the anchor point stays in place, so long straight runs shrink to their two ends.
/// Lists with fewer than three points are returned unchanged; otherwise the list passed in is
/// edited and returned.
/// </summary>
internal static DoublyLinkedList RemoveCollinearBends(DoublyLinkedList points)
{
if (points.Count < 3)
{
return points;
}
LinkedNode cell1 = points.FirstCell;
Point2D firstPoint = (Point2D)cell1.Info;
LinkedNode cell2 = cell1.Previous();
Point2D middlePoint = (Point2D)cell2.Info;
LinkedNode cell3 = cell2.Previous();
while (cell3 != null)
{
Point2D point = (Point2D)cell3.Info;
if (IsCollinear(firstPoint, middlePoint, point))
{
points.RemoveCell(cell2);
}
else
{
firstPoint = middlePoint;
}
cell2 = cell3;
middlePoint = point;
cell3 = cell3.Previous();
}
return points;
}
/// <summary>
/// Snaps all six coordinates to hundredths first, so tiny floating-point deviations still count as
/// collinear.
/// </summary>
private static bool IsCollinear(Point2D first, Point2D second, Point2D third)
{
double x1 = Round(first.XValue * RoundingFactor) / RoundingFactor;
double y1 = Round(first.YValue * RoundingFactor) / RoundingFactor;
double x2 = Round(second.XValue * RoundingFactor) / RoundingFactor;
double y2 = Round(second.YValue * RoundingFactor) / RoundingFactor;
double x3 = Round(third.XValue * RoundingFactor) / RoundingFactor;
double y3 = Round(third.YValue * RoundingFactor) / RoundingFactor;
return AngleConverter.Orientation(x1, y1, x2, y2, x3, y3) == 0;
}
/// <summary>
/// Builds a fixed loop around the node's top-left corner, 20 units outside it. Both ports sit a
/// quarter of the size into the node. Example: a 40x40 node at (0,0) gets ports (10,10) and bends
/// (10,-20), (-20,-20), (-20,10).
/// </summary>
public static void CreateSelfLoop(LayoutGraph gd, Edge e)
{
ObjectList points = new ObjectList();
Point2D loc = gd.GetLocation(e.Source);
Dimension2D size = gd.GetSize(e.Source);
Point2D sp = new Point2D(loc.X + size.Width / 4.0, loc.Y + size.Height / 4.0);
points.Add(new Point2D(loc.X + size.Width / 4.0, loc.Y - 20.0));
points.Add(new Point2D(loc.X - 20.0, loc.Y - 20.0));
points.Add(new Point2D(loc.X - 20.0, loc.Y + size.Height / 4.0));
gd.SetPath(e, new PointPath(points));
gd.SetAbsoluteSourcePoint(e, sp);
gd.SetAbsoluteTargetPoint(e, sp);
}
/// <summary>
/// e1 gets e2's route reversed, with e2's target as its source and e2's source as its target, which
/// suits an e1 that runs the opposite way.
/// </summary>
public static void CopyEdgePath(LayoutGraph graph, Edge e1, Edge e2)
{
graph.SetAbsoluteSourcePoint(e1, graph.GetAbsoluteTargetPoint(e2));
graph.SetAbsoluteTargetPoint(e1, graph.GetAbsoluteSourcePoint(e2));
graph.SetPath(e1, graph.GetPath(e2).Reversed());
}
public static string DumpNodePositions(LayoutGraph gd)
{
StringBuilder buf = new StringBuilder("Node Positions:\n");
INodeCursor nodes = gd.CreateNodeCursor();
while (nodes.Ok)
{
buf.Append(nodes.Node + " " + gd.GetLocation(nodes.Node) + "\n");
nodes.Next();
}
return buf.ToString();
}
/// <summary>
/// Puts every node's top-left corner at the origin and resets all edge paths and ports.
/// </summary>
public static void ResetLayout(LayoutGraph gd)
{
INodeCursor nodes = gd.CreateNodeCursor();
while (nodes.Ok)
{
gd.SetTopLeft(nodes.Node, new Point2D(0.0d, 0.0d));
nodes.Next();
}
ResetPaths(gd);
}
/// <summary>
/// The test includes the border, so a point on the border counts as inside.
/// </summary>
private static bool IsInside(Point2D location, Dimension2D size, Point2D point)
{
return point.XValue >= location.XValue && point.YValue >= location.YValue && point.XValue <= location.XValue + size.Width && point.YValue <= location.YValue + size.Height;
}
private static Point2D ClipToBox(Point2D location, Dimension2D size, Point2D inside, Point2D outside)
{
AbstractPoint.Double p = ClipToBox(location.XValue, location.YValue, size.Width, size.Height, inside.XValue, inside.YValue, outside.XValue, outside.YValue, null);
return new Point2D(p.xCoord, p.yCoord);
}
/// <summary>
/// Returns the point where the ray from the inside point toward the outside point leaves the box.
/// If the inside point is not in the box it is returned unchanged. Vertical and horizontal
/// directions are handled first to avoid dividing by zero. Example: box (0,0,10,10), inside (5,5),
/// outside (20,8): slope 0.2, borderX 10, borderY 6, result (10,6).
/// </summary>
private static AbstractPoint.Double ClipToBox(double x, double y, double width, double height, double insideX, double insideY, double outsideX, double outsideY, AbstractPoint.Double result)
{
if (result == null)
{
result = new AbstractPoint.Double();
}
if (insideX >= x && insideY >= y && insideX <= x + width && insideY <= y + height)
{
double dx = outsideX - insideX;
double dy = outsideY - insideY;
if (dx == 0)
{
result.xCoord = insideX;
// When both deltas are zero this branch still applies and returns the border at y + height.
result.yCoord = dy < 0 ? y : y + height;
return result;
}
if (dy == 0)
{
result.xCoord = dx < 0 ? x : x + width;
result.yCoord = insideY;
return result;
}
double slope = dy / dx;
double borderX = dx > 0 ? x + width : x;
double borderY = insideY + slope * (borderX - insideX);
// The crossing with the vertical border lies beyond the box's y range, so the ray leaves through
// the horizontal border at y or y + height instead.
if (borderY < y)
{
result.xCoord = insideX + (y - insideY) / slope;
result.yCoord = y;
}
else if (borderY <= y + height)
{
result.xCoord = borderX;
result.yCoord = borderY;
}
else
{
result.xCoord = insideX + (y + height - insideY) / slope;
result.yCoord = y + height;
}
return result;
}
result.xCoord = insideX;
result.yCoord = insideY;
return result;
}
private static Point2D RoundPoint(Point2D point)
{
return new Point2D(Round(point.X), Round(point.Y));
}
private static Dimension2D RoundSize(Dimension2D size)
{
return new Dimension2D(Round(size.Width), Round(size.Height));
}
/// <summary>
/// Rounds half-up: 2.5 becomes 3 and -2.5 becomes -2.
/// </summary>
private static double Round(double value)
{
return System.Math.Floor(value + 0.5);
}
/// <summary>
/// Leading alignment, meaning rows are left as packed.
/// </summary>
public static int ArrangeRectangleRows(RectangleBase[] rects, RectangleBase finalRect, double viewRatio)
{
return ArrangeRectangleRows(rects, finalRect, viewRatio, TextAlignment.Leading);
}
/// <summary>
/// Treats every rectangle as a tile of the largest width and height and aims for an overall
/// width-to-height ratio of viewRatio. It tries the floor and ceiling of the ideal column count and
/// keeps whichever needs fewer cells, taking the ceiling on ties. Example: five 10x10 tiles with
/// viewRatio 1 give an ideal width of about 22.4, so 2 or 3 columns; both need 6 cells, so the
/// result is 3 columns and 2 rows. Results go into span[0] (rows) and span[1] (columns).
/// </summary>
internal static void ArrangeRectangleGrid(RectangleBase[] rects, RectangleBase finalRect, double viewRatio, int[] span)
{
if (rects == null || rects.Length < 1)
{
if (finalRect != null)
{
finalRect.SetFrame(0.0d, 0.0d, 0.0d, 0.0d);
}
span[0] = span[1] = 0;
return;
}
double tileWidth = 0, tileHeight = 0;
for (int i = 0; i < rects.Length; i++)
{
RectangleBase rect = rects[i];
tileWidth = System.Math.Max(tileWidth, rect.Width);
tileHeight = System.Math.Max(tileHeight, rect.Height);
}
double totalArea = tileWidth * tileHeight * rects.Length;
double length = System.Math.Sqrt(totalArea / viewRatio);
double width = totalArea / length;
int colsFloor = System.Math.Max(1, ArrayFactory.ToInt(System.Math.Floor(width / tileWidth)));
int colsCeil = ArrayFactory.ToInt(System.Math.Ceiling(width / tileWidth));
int rowsFloor = ArrayFactory.ToInt(System.Math.Ceiling((double)rects.Length / (double)colsFloor));
int rowsCeil = ArrayFactory.ToInt(System.Math.Ceiling((double)rects.Length / (double)colsCeil));
int cols, rows;
if (colsFloor * rowsFloor >= colsCeil * rowsCeil)
{
cols = colsCeil;
rows = rowsCeil;
}
else
{
cols = colsFloor;
rows = rowsFloor;
}
int row = 0;
int col = 0;
double bboxWidth = 0, bboxHeight = 0;
// Wide tiles are filled row by row using cols; other tiles are filled column by column using rows.
// Each rectangle keeps its own size at the top-left of its cell.
if (tileWidth > tileHeight)
{
for (int j = 0; j < rects.Length; j++)
{
rects[j].SetFrame(col * tileWidth, row * tileHeight, rects[j].Width, rects[j].Height);
bboxWidth = System.Math.Max(bboxWidth, rects[j].MaxX);
bboxHeight = System.Math.Max(bboxHeight, rects[j].MaxY);
col++;
if (col >= cols)
{
row++;
col = 0;
}
}
}
else
{
for (int j = 0; j < rects.Length; j++)
{
rects[j].SetFrame(col * tileWidth, row * tileHeight, rects[j].Width, rects[j].Height);
bboxWidth = System.Math.Max(bboxWidth, rects[j].MaxX);
bboxHeight = System.Math.Max(bboxHeight, rects[j].MaxY);
row++;
if (row >= rows)
{
col++;
row = 0;
}
}
}
if (finalRect != null)
{
finalRect.SetFrame(0.0d, 0.0d, bboxWidth, bboxHeight);
}
span[0] = rows;
span[1] = cols;
}
/// <summary>
/// Arranges the rectangles as a side effect and returns the row count as the first component and
/// the column count as the second.
/// </summary>
public static Dimension2D ComputeGridSize(RectangleBase[] rects, RectangleBase finalRect, double viewRatio)
{
int[] span = new int[2];
ArrangeRectangleGrid(rects, finalRect, viewRatio, span);
return new Dimension2D(span[0], span[1]);
}
/// <summary>
/// Packs rectangles into rows of varying width and returns the row count. An empty or null array
/// yields 0 and a zero finalRect.
/// </summary>
public static int ArrangeRectangleRows(RectangleBase[] rects, RectangleBase finalRect, double viewRatio, TextAlignment alignment)
{
if (rects == null || rects.Length < 1)
{
if (finalRect != null)
{
finalRect.SetFrame(0, 0, 0, 0);
}
return 0;
}
double minWidth = rects[0].Width;
double maxWidth = minWidth;
double minHeight = rects[0].Height;
double maxHeight = minHeight;
for (int i = 1; i < rects.Length; i++)
{
double rectWidth = rects[i].Width;
minWidth = System.Math.Min(minWidth, rectWidth);
maxWidth = System.Math.Max(maxWidth, rectWidth);
double rectHeight = rects[i].Height;
minHeight = System.Math.Min(minHeight, rectHeight);
maxHeight = System.Math.Max(maxHeight, rectHeight);
}
// When all widths and all heights are within 5% of their maximum, uniform grid tiles waste little
// space, so the grid layout is used.
if (minHeight / maxHeight > 0.95 && minWidth / maxWidth > 0.95)
{
int[] span = new int[2];
ArrangeRectangleGrid(rects, finalRect, viewRatio, span);
return span[0];
}
DoublyLinkedList sorted = new DoublyLinkedList();
double totalArea = 0;
for (int i = 0; i < rects.Length; i++)
{
RectangleBase figure = rects[i];
sorted.Add(rects[i]);
totalArea += figure.Width * figure.Height;
}
sorted.Sort(new RectSizeComparer());
double totalWidth = 0d;
double totalHeight = 0d;
// Initial row width limit: 90% of the width a square-packed area would need at viewRatio, but at
// least the narrowest rectangle.
double rowWidthLimit = System.Math.Max(minWidth, 0.9 * (viewRatio * System.Math.Sqrt(totalArea / viewRatio)));
double bestRatio = double.MaxValue;
DoublyLinkedList bestRows = null;
DoublyLinkedList rows = new DoublyLinkedList();
bool done = false;
int iterations = 0;
// Each pass fills rows greedily up to the limit and scores how far width/height is from viewRatio
// (max over min, so 1 is perfect). The best set of rows is kept. While the result is too tall and
// has more than one row, the limit widens to the smallest overflowing row width or by 10%,
// whichever is larger. The loop stops after at most 51 passes.
do
{
iterations++;
double nextLimit = double.MaxValue;
DoublyLinkedList currentRow = new DoublyLinkedList();
rows.Add(currentRow);
double maxRowWidth = 0d, sumHeight = 0d, rowWidth = 0d;
for (LinkedNode cell = sorted.FirstCell; cell != null; cell = cell.Previous())
{
RectangleBase figure = (RectangleBase)cell.Info;
if (rowWidth + figure.Width > rowWidthLimit && currentRow.Count > 0)
{
nextLimit = System.Math.Min(rowWidth + figure.Width, nextLimit);
maxRowWidth = System.Math.Max(maxRowWidth, rowWidth);
currentRow = new DoublyLinkedList();
currentRow.Add(figure);
rows.Add(currentRow);
rowWidth = figure.Width;
}
else
{
currentRow.Add(figure);
rowWidth += figure.Width;
}
if (currentRow.Count == 1)
{
// Rectangles are sorted tallest first, so a row's first rectangle gives its height.
sumHeight += ((RectangleBase)currentRow.First).Height;
}
maxRowWidth = System.Math.Max(maxRowWidth, rowWidth);
}
int rowCount = rows.Count;
double ratio = maxRowWidth / sumHeight;
if (ratio > 0d)
{
double deviation = System.Math.Max(ratio, viewRatio) / System.Math.Min(ratio, viewRatio);
if (deviation < bestRatio)
{
bestRatio = deviation;
bestRows = rows;
// The winning rows are kept, and a fresh list takes their place so the next pass cannot clear
// them.
rows = new DoublyLinkedList();
}
}
done = true;
if (viewRatio * sumHeight > maxRowWidth && rowCount > 1)
{
done = false;
rows.Clear();
if (nextLimit < double.MaxValue)
{
rowWidthLimit = System.Math.Max(1.1 * rowWidthLimit, nextLimit);
}
else
{
rowWidthLimit *= 1.1;
}
}
if (iterations > 50)
{
done = true;
}
}
while (!done);
// If no pass produced a positive ratio, the rows of the last pass are used.
if (bestRows != null)
{
rows = bestRows;
}
double y = 0d;
ICursor rowCursor = rows.Cursor();
while (rowCursor.Ok)
{
double x = 0d;
DoublyLinkedList row = (DoublyLinkedList)rowCursor.Current;
ICursor rectCursor = row.Cursor();
while (rectCursor.Ok)
{
RectangleBase figure = (RectangleBase)rectCursor.Current;
figure.SetFrame(x, y, figure.Width, figure.Height);
x += figure.Width;
rectCursor.Next();
}
totalWidth = System.Math.Max(totalWidth, x);
y += GetMaxHeight(row);
totalHeight = System.Math.Max(totalHeight, y);
rowCursor.Next();
}
// Rows start left-aligned. Justified spreads rows of more than one rectangle across the full
// width, Trailing shifts each row to the right edge, Center shifts by half the free space, and
// Leading changes nothing.
switch (alignment)
{
case TextAlignment.Justified:
{
ICursor it = rows.Cursor();
while (it.Ok)
{
double position = 0d;
DoublyLinkedList row = (DoublyLinkedList)it.Current;
if (row.Count > 1)
{
double spacing = (totalWidth - GetTotalWidth(row)) / (row.Count - 1);
for (LinkedNode cell = row.FirstCell; cell != null; cell = cell.Previous())
{
RectangleBase figure = (RectangleBase)cell.Info;
figure.SetFrame(position, figure.Y, figure.Width, figure.Height);
position += figure.Width + spacing;
}
}
it.Next();
}
break;
}
case TextAlignment.Trailing:
{
ICursor it = rows.Cursor();
while (it.Ok)
{
DoublyLinkedList row = (DoublyLinkedList)it.Current;
double shift = totalWidth - GetTotalWidth(row);
for (LinkedNode cell = row.FirstCell; cell != null; cell = cell.Previous())
{
RectangleBase figure = (RectangleBase)cell.Info;
figure.SetFrame(figure.X + shift, figure.Y, figure.Width, figure.Height);
}
it.Next();
}
break;
}
case TextAlignment.Center:
{
ICursor it = rows.Cursor();
while (it.Ok)
{
DoublyLinkedList row = (DoublyLinkedList)it.Current;
double shift = (totalWidth - GetTotalWidth(row)) / 2d;
for (LinkedNode cell = row.FirstCell; cell != null; cell = cell.Previous())
{
RectangleBase figure = (RectangleBase)cell.Info;
figure.SetFrame(figure.X + shift, figure.Y, figure.Width, figure.Height);
}
it.Next();
}
break;
}
}
if (finalRect != null)
{
finalRect.SetFrame(0d, 0d, totalWidth, totalHeight);
}
return rows.Count;
}
private static double GetMaxHeight(DoublyLinkedList row)
{
double h = 0;
LinkedNode m = row.FirstCell;
while (m != null)
{
h = System.Math.Max(((RectangleBase)m.Info).Height, h);
m = m.Previous();
}
return h;
}
private static double GetTotalWidth(DoublyLinkedList row)
{
double h = 0;
LinkedNode m = row.FirstCell;
while (m != null)
{
h += ((RectangleBase)m.Info).Width;
m = m.Previous();
}
return h;
}
/// <summary>
/// True as soon as any segment between consecutive path points intersects the rectangle, so a path
/// that only crosses it also counts. The point list returned by GetEdgePathPoints is consumed by
/// Pop.
/// </summary>
public static bool IsPathInsideRect(LayoutGraph graph, Edge e, RectangleBase rect)
{
Point2D currBendLoc;
DoublyLinkedList bends = graph.GetEdgePathPoints(e);
Point2D lastBendLoc = (Point2D)bends.Pop();
while (!bends.Empty)
{
currBendLoc = (Point2D)bends.Pop();
if (rect.IntersectsLine(lastBendLoc.XValue, lastBendLoc.YValue, currBendLoc.XValue, currBendLoc.YValue))
{
return true;
}
lastBendLoc = currBendLoc;
}
return false;
}
/// <summary>
/// Copies node boxes, edge ports and bends from the provider into the graph. Label UserData is
/// copied pairwise up to the shorter label array. Nodes and edges for which the provider gives no
/// layout keep their geometry.
/// </summary>
public static void CopyLayout(LayoutGraph graph, ILayoutDataProvider gl)
{
INodeCursor nodes = graph.CreateNodeCursor();
while (nodes.Ok)
{
Node node = nodes.Node;
INodeLayout nl = gl.GetNodeLayout(node);
if (nl != null)
{
graph.SetSize(node, nl.Width, nl.Height);
graph.SetTopLeft(node, nl.X, nl.Y);
}
INodeLabelLayout[] olabels = gl.GetNodeLabelLayouts(node);
INodeLabelLayout[] nlabels = graph.GetNodeLabelLayouts(node);
if (olabels != null && nlabels != null)
{
for (int i = 0; i < olabels.Length && i < nlabels.Length; ++i)
{
nlabels[i].UserData = olabels[i].UserData;
}
}
nodes.Next();
}
IEdgeCursor edges = graph.CreateEdgeCursor();
while (edges.Ok)
{
Edge edge = edges.Edge;
IEdgeLayout ppath = gl.GetEdgeLayout(edge);
if (ppath != null)
{
IEdgeLayout orip = graph.GetEdgeLayout(edge);
orip.SourcePoint = ppath.SourcePoint;
orip.TargetPoint = ppath.TargetPoint;
// If the bend counts differ, the bend list is rebuilt; otherwise the existing bends are
// overwritten in place.
if (orip.GetPointCount() != ppath.GetPointCount())
{
orip.ClearPoints();
for (int i = 0; i < ppath.GetPointCount(); ++i)
{
Point2D p = ppath.GetPoint(i);
orip.AddPoint(p.X, p.Y);
}
}
else
{
for (int i = 0; i < ppath.GetPointCount(); ++i)
{
Point2D p = ppath.GetPoint(i);
orip.SetPoint(i, p.X, p.Y);
}
}
}
IEdgeLabelLayout[] oldLabels = gl.GetEdgeLabelLayouts(edge);
IEdgeLabelLayout[] newLabels = graph.GetEdgeLabelLayouts(edge);
if (oldLabels != null && newLabels != null)
{
for (int i = 0; i < oldLabels.Length && i < newLabels.Length; ++i)
{
newLabels[i].UserData = oldLabels[i].UserData;
}
}
edges.Next();
}
}
/// <summary>
/// Works on y coordinates when vertical is true and on x otherwise; lists with fewer than two nodes
/// are left alone. Modes -1, 0 and 1 line up leading edges, centers or trailing edges with
/// referenceNode, or with the group's extent when referenceNode is null. Mode 2 ignores
/// referenceNode and distributes the nodes evenly. Any other mode changes nothing.
/// </summary>
public static void AlignNodes(LayoutGraph g, NodeList nodes, Node referenceNode, bool vertical, sbyte mode)
{
if (nodes.Count > 1)
{
double left = double.MaxValue;
double right = double.MinValue;
double totalSize = 0;
INodeCursor nc = nodes.Nodes();
while (nc.Ok)
{
INodeLayout nodeL = g.GetNodeLayout(nc.Node);
if (vertical)
{
totalSize += nodeL.Height;
left = System.Math.Min(left, nodeL.Y);
right = System.Math.Max(right, nodeL.Y + nodeL.Height);
}
else
{
totalSize += nodeL.Width;
left = System.Math.Min(left, nodeL.X);
right = System.Math.Max(right, nodeL.X + nodeL.Width);
}
nc.Next();
}
INodeLayout refl = referenceNode != null ? g.GetNodeLayout(referenceNode) : null;
switch (mode)
{
case -1:
{
double referenceX;
if (vertical)
{
referenceX = refl != null ? refl.Y : left;
}
else
{
referenceX = refl != null ? refl.X : left;
}
INodeCursor it = nodes.Nodes();
while (it.Ok)
{
INodeLayout nl = g.GetNodeLayout(it.Node);
if (vertical)
{
nl.SetLocation(nl.X, referenceX);
}
else
{
nl.SetLocation(referenceX, nl.Y);
}
it.Next();
}
break;
}
case 0:
{
double referenceX;
if (vertical)
{
referenceX = refl != null ? refl.Y + refl.Height * 0.5 : (left + right) * 0.5;
}
else
{
referenceX = refl != null ? refl.X + refl.Width * 0.5 : (left + right) * 0.5;
}
INodeCursor it = nodes.Nodes();
while (it.Ok)
{
INodeLayout nl = g.GetNodeLayout(it.Node);
if (vertical)
{
nl.SetLocation(nl.X, referenceX - nl.Height * 0.5);
}
else
{
nl.SetLocation(referenceX - nl.Width * 0.5, nl.Y);
}
it.Next();
}
break;
}
case 1:
{
double referenceX;
if (vertical)
{
referenceX = refl != null ? refl.Y + refl.Height : right;
}
else
{
referenceX = refl != null ? refl.X + refl.Width : right;
}
INodeCursor it = nodes.Nodes();
while (it.Ok)
{
INodeLayout nl = g.GetNodeLayout(it.Node);
if (vertical)
{
nl.SetLocation(nl.X, referenceX - nl.Height);
}
else
{
nl.SetLocation(referenceX - nl.Width, nl.Y);
}
it.Next();
}
break;
}
case 2:
{
// Sorts the given list by center. The first node keeps its position, and the rest follow with
// equal gaps of (extent - total size) / (count - 1), or zero gaps when the nodes overlap. Example:
// three nodes of width 10 spanning 0..50 give a gap of 10 and positions 0, 20 and 40.
nodes.Sort(new NodeCenterComparer(g, vertical));
double free = right - left - totalSize;
double spacer = free <= 0 ? 0 : free / (nodes.Count - 1);
double referenceX;
if (vertical)
{
referenceX = g.GetNodeLayout(nodes.FirstNode()).Y;
}
else
{
referenceX = g.GetNodeLayout(nodes.FirstNode()).X;
}
INodeCursor it = nodes.Nodes();
while (it.Ok)
{
INodeLayout nl = g.GetNodeLayout(it.Node);
if (vertical)
{
nl.SetLocation(nl.X, referenceX);
referenceX += nl.Height + spacer;
}
else
{
nl.SetLocation(referenceX, nl.Y);
referenceX += nl.Width + spacer;
}
it.Next();
}
break;
}
}
}
}
/// <summary>
/// True if any of the anchor, size or up-vector components is NaN.
/// </summary>
internal static bool HasNaNValues(OrientedRectangle rect)
{
return double.IsNaN(rect.AnchorX) || double.IsNaN(rect.AnchorY) ||
double.IsNaN(rect.Width) || double.IsNaN(rect.Height) ||
double.IsNaN(rect.UpX) || double.IsNaN(rect.UpY);
}
/// <summary>
/// When the up vector has a positive y, it is negated, which turns the rectangle by 180 degrees.
/// The center is then restored so the rectangle turns in place. Returns whether it was flipped.
/// </summary>
public static bool FlipRectUp(OrientedRectangle rect)
{
double y = rect.UpY;
if (y > 0)
{
Point2D pa = rect.Center;
rect.SetUpVector(-rect.UpX, -y);
rect.Center = pa;
return true;
}
return false;
}
/// <summary>
/// Orders rectangles by height, tallest first, with ties broken by width, widest first; both are
/// compared after ArrayFactory.ToInt.
/// </summary>
private sealed class RectSizeComparer : System.Collections.IComparer
{
public RectSizeComparer()
{
}
public int Compare(object a, object b)
{
RectangleBase first = (RectangleBase)a;
RectangleBase second = (RectangleBase)b;
int result = SortHelper.Compare(ArrayFactory.ToInt(second.Height), ArrayFactory.ToInt(first.Height));
if (result == 0)
{
return SortHelper.Compare(ArrayFactory.ToInt(second.Width), ArrayFactory.ToInt(first.Width));
}
return result;
}
}
/// <summary>
/// Orders nodes by the center coordinate on the chosen axis, y when vertical and x otherwise.
/// </summary>
private sealed class NodeCenterComparer : System.Collections.IComparer
{
private readonly LayoutGraph graph;
private readonly bool vertical;
public NodeCenterComparer(LayoutGraph graph, bool vertical)
{
this.graph = graph;
this.vertical = vertical;
}
public int Compare(object o1, object o2)
{
INodeLayout first = this.graph.GetNodeLayout(o1);
INodeLayout second = this.graph.GetNodeLayout(o2);
if (this.vertical)
{
return SortHelper.Compare(first.Y + first.Height * 0.5, second.Y + second.Height * 0.5);
}
return SortHelper.Compare(first.X + first.Width * 0.5, second.X + second.Width * 0.5);
}
}
}
}
