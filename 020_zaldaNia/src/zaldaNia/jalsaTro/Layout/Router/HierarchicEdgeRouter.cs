/*
 * Routes the edges of a graph that has a partition grid while keeping the grid's columns and rows
 * at their original places. PerformLayout finds an OrthogonalEdgeRouter2 in the chain of core
 * stages and builds temporary helper nodes and edges that frame the grid and trace every column
 * and row border. It hides spanning group nodes, swaps in SelectedEdgeFilter as the router's
 * selected-edges provider, and runs the core. Afterwards it removes the helpers, restores the
 * router's scope and provider, and copies the original positions back into the grid. CanLayout
 * uses CoreLayouterSwap to ask the core about the graph as PerformLayout would prepare it.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
#pragma warning disable 618

namespace zaldaNia.jalsaTro.Layout.Router
{
public class HierarchicEdgeRouter:CoreDelegatingLayouter
{
public HierarchicEdgeRouter()
{
}
public HierarchicEdgeRouter(ILayoutStage coreLayouter):base(coreLayouter)
{
}

/// <summary>
/// With no core layouter set, any graph is accepted.
/// </summary>
public override bool CanLayout(LayoutGraph graph)
{
if (CoreLayouter==null)
{
return true;
}
// The swap puts itself in as the core layouter. The PerformLayout call that follows then only asks the
// real core whether it can lay out the prepared graph, and the swap's CanLayout puts the previous
// core back and reports that answer.
HierarchicEdgeRouter.CoreLayouterSwap coreLayouterSwap=new HierarchicEdgeRouter.CoreLayouterSwap(this);
PerformLayout(graph);
return coreLayouterSwap.CanLayout(graph);
}
/// <summary>
/// Places the node by its top-left corner, so the frame strips built from it lie just outside or
/// along the grid bounds.
/// </summary>
private zaldaNia.jalsaTro.Algorithms.Node CreateHelperNode(zaldaNia.jalsaTro.Algorithms.Geometry.Point2D location,double width,double height,zaldaNia.jalsaTro.Algorithms.INodeMap helperNodes,LayoutGraph graph)
{
zaldaNia.jalsaTro.Algorithms.Node node=graph.CreateNode();
helperNodes.SetBool(node,true);
graph.SetSize(node,width,height);
graph.SetTopLeft(node,location);
return node;
}
/// <summary>
/// A node already stored for an equal location is reused, so a corner shared by two adjacent
/// columns, or by a column and a row, gets one node. New nodes are centred on the location, so a
/// spacing-by-spacing square sits on the grid corner.
/// </summary>
private zaldaNia.jalsaTro.Algorithms.Node GetOrCreateHelperNode(zaldaNia.jalsaTro.Algorithms.Geometry.Point2D location,zaldaNia.jalsaTro.Util.HashMapping nodesByLocation,double width,double height,zaldaNia.jalsaTro.Algorithms.INodeMap helperNodes,LayoutGraph graph)
{
zaldaNia.jalsaTro.Algorithms.Node node=(zaldaNia.jalsaTro.Algorithms.Node)nodesByLocation.Get(location);
if (node!=null)
{
return node;
}
node=graph.CreateNode();
helperNodes.SetBool(node,true);
graph.SetSize(node,width,height);
graph.SetCenter(node,location.X,location.Y);
nodesByLocation.Put(location,node);
return node;
}

public override void PerformLayout(LayoutGraph graph)
{
OrthogonalEdgeRouter2 router=FindHierarchicLayouter();
PartitionGrid grid=PartitionGrid.GetPartitionGrid(graph);
if (grid!=null && router!=null)
{
double minX;
double minY;
double maxX;
double maxY;
double spacing;
zaldaNia.jalsaTro.Algorithms.INodeMap helperNodes=graph.CreateNodeMap();
minX=double.MaxValue;
minY=double.MaxValue;
maxX=double.MinValue;
maxY=double.MinValue;
ICursor cursor=grid.Columns.Cursor();
while (cursor.Ok)
{
IncrementalNodeInfo column=(IncrementalNodeInfo)cursor.Current;
minX=Math.Min(minX,column.OriginalPosition);
maxX=Math.Max(maxX,column.OriginalPosition+column.OriginalWidth);
cursor.Next();
}
cursor=grid.Rows.Cursor();
while (cursor.Ok)
{
LayerRow row=(LayerRow)cursor.Current;
minY=Math.Min(minY,row.OriginalPosition);
maxY=Math.Max(maxY,row.OriginalPosition+row.OriginalHeight);
cursor.Next();
}
// Four frame strips, each spacing thick. For example, with minX=0, maxX=300, minY=0, maxY=200 and
// spacing=10: left strip at (-10,0) sized 10×200, right at (300,0) sized 10×200, top at (0,-10)
// sized 300×10, bottom at (0,200) sized 300×10.
spacing=router.MinimumDistance;
Point2D p=new Point2D(minX-spacing,minY);
CreateHelperNode(p,spacing,maxY-minY,helperNodes,graph);
Point2D p2=new Point2D(maxX,minY);
CreateHelperNode(p2,spacing,maxY-minY,helperNodes,graph);
Point2D p3=new Point2D(minX,minY-spacing);
CreateHelperNode(p3,maxX-minX,spacing,helperNodes,graph);
Point2D p4=new Point2D(minX,maxY);
CreateHelperNode(p4,maxX-minX,spacing,helperNodes,graph);
zaldaNia.jalsaTro.Util.HashMapping nodesByLocation=new zaldaNia.jalsaTro.Util.HashMapping();
// Each column gets corner nodes at its left and right edges on the top and bottom grid lines.
// Edges join them along the top and bottom, and vertically along both column borders. The
// ContainsEdge checks skip a vertical edge that a neighbouring column with the same border x has
// already added.
cursor=grid.Columns.Cursor();
while (cursor.Ok)
{
IncrementalNodeInfo column2=(IncrementalNodeInfo)cursor.Current;
Point2D p5=new Point2D(column2.OriginalPosition,minY);
zaldaNia.jalsaTro.Algorithms.Node node=GetOrCreateHelperNode(p5,nodesByLocation,spacing,spacing,helperNodes,graph);
Point2D p6=new Point2D(column2.OriginalPosition+column2.OriginalWidth,minY);
zaldaNia.jalsaTro.Algorithms.Node node2=GetOrCreateHelperNode(p6,nodesByLocation,spacing,spacing,helperNodes,graph);
Point2D p7=new Point2D(column2.OriginalPosition,maxY);
zaldaNia.jalsaTro.Algorithms.Node node3=GetOrCreateHelperNode(p7,nodesByLocation,spacing,spacing,helperNodes,graph);
Point2D p8=new Point2D(column2.OriginalPosition+column2.OriginalWidth,maxY);
zaldaNia.jalsaTro.Algorithms.Node node4=GetOrCreateHelperNode(p8,nodesByLocation,spacing,spacing,helperNodes,graph);
graph.CreateEdge(node,node2);
graph.CreateEdge(node3,node4);
if (!graph.ContainsEdge(node,node3))
{
graph.CreateEdge(node,node3);
}
if (!graph.ContainsEdge(node2,node4))
{
graph.CreateEdge(node2,node4);
}
cursor.Next();
}
// Each row adds horizontal edges across the full grid width at its top and bottom, and vertical
// edges on the left and right grid borders. Corners at minX or maxX reuse nodes made by the column
// loop.
cursor=grid.Rows.Cursor();
while (cursor.Ok)
{
LayerRow row2=(LayerRow)cursor.Current;
Point2D p9=new Point2D(minX,row2.OriginalPosition);
zaldaNia.jalsaTro.Algorithms.Node node5=GetOrCreateHelperNode(p9,nodesByLocation,spacing,spacing,helperNodes,graph);
Point2D p10=new Point2D(maxX,row2.OriginalPosition);
zaldaNia.jalsaTro.Algorithms.Node node6=GetOrCreateHelperNode(p10,nodesByLocation,spacing,spacing,helperNodes,graph);
Point2D p11=new Point2D(minX,row2.OriginalPosition+row2.OriginalHeight);
zaldaNia.jalsaTro.Algorithms.Node node7=GetOrCreateHelperNode(p11,nodesByLocation,spacing,spacing,helperNodes,graph);
Point2D p12=new Point2D(maxX,row2.OriginalPosition+row2.OriginalHeight);
zaldaNia.jalsaTro.Algorithms.Node node8=GetOrCreateHelperNode(p12,nodesByLocation,spacing,spacing,helperNodes,graph);
if (!graph.ContainsEdge(node5,node6))
{
graph.CreateEdge(node5,node6);
}
if (!graph.ContainsEdge(node7,node8))
{
graph.CreateEdge(node7,node8);
}
if (!graph.ContainsEdge(node5,node7))
{
graph.CreateEdge(node5,node7);
}
if (!graph.ContainsEdge(node6,node8))
{
graph.CreateEdge(node6,node8);
}
cursor.Next();
}
// Spanning nodes stay hidden only while the core runs and are brought back by UnhideAll below.
GraphHider graphHider=new GraphHider(graph);
NodeList spanningNodes=CollectSpanningNodes(graph);
if (!spanningNodes.Empty)
{
graphHider.HideNodes(spanningNodes);
}
// The original provider and scope are saved before being replaced. Forcing RouteSelectedEdges
// makes the router ask the filter about every edge, while the filter applies the saved scope
// itself.
object selectedEdgesDpKey=router.SelectedEdgesDpKey;
IDataAccessor selectedEdges=graph.GetDataProvider(selectedEdgesDpKey);
IDataAccessor selectedNodes=graph.GetDataProvider(router.SelectedNodesDpKey);
RoutingScope scope=router.Scope;
IDataAccessor edgeFilter=new SelectedEdgeFilter(scope,selectedEdges,selectedNodes,helperNodes);
router.Scope=RoutingScope.RouteSelectedEdges;
graph.AddDataProvider(selectedEdgesDpKey,edgeFilter);
CoreLayouter.PerformLayout(graph);
// Hidden nodes are restored before the helper nodes are removed, so the graph is whole again
// before cleanup.
graphHider.UnhideAll();
INodeCursor nodeCursor=graph.GetNodeCursor();
while (nodeCursor.Ok)
{
if (helperNodes.GetBool(nodeCursor.Node))
{
graph.RemoveNode(nodeCursor.Node);
}
nodeCursor.Next();
}
// If no selected-edges provider existed before, the key is left without any provider.
router.Scope=scope;
graph.RemoveDataProvider(selectedEdgesDpKey);
if (selectedEdges!=null)
{
graph.AddDataProvider(selectedEdgesDpKey,selectedEdges);
}
graph.DisposeNodeMap(helperNodes);
// Reported column and row geometry is reset to the original values, which are the ones the helper
// frame was built from.
cursor=grid.Columns.Cursor();
while (cursor.Ok)
{
IncrementalNodeInfo column3=(IncrementalNodeInfo)cursor.Current;
column3.ComputedPosition=column3.OriginalPosition;
column3.ComputedWidth=column3.OriginalWidth;
cursor.Next();
}
cursor=grid.Rows.Cursor();
while (cursor.Ok)
{
LayerRow row3=(LayerRow)cursor.Current;
row3.ComputedPosition=row3.OriginalPosition;
row3.ComputedHeight=row3.OriginalHeight;
cursor.Next();
}
}
else
{
ApplyCoreLayout(graph);
}
}
/// <summary>
/// Returns an empty list unless the graph has grouping data and a partition-cell provider.
/// Otherwise it lists each node whose cell is spanning.
/// </summary>
private NodeList CollectSpanningNodes(LayoutGraph graph)
{
NodeList nodeList=new NodeList();
IDataAccessor partitionCells=graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
if (GroupHierarchy.HasGroupingData(graph))
{
if (partitionCells==null)
{
return nodeList;
}
INodeCursor nodeCursor=graph.GetNodeCursor();
while (nodeCursor.Ok)
{
SpanningCell spanningCell=(SpanningCell)partitionCells.Get(nodeCursor.Node);
if (spanningCell!=null && spanningCell.IsSpanning)
{
nodeList.Add(nodeCursor.Node);
}
nodeCursor.Next();
}
}
return nodeList;
}

/// <summary>
/// Walks the chain of core stages and returns the first OrthogonalEdgeRouter2. The loop test comes
/// first, so a router that is not itself an ICoreLayoutStage is not found.
/// </summary>
internal virtual OrthogonalEdgeRouter2 FindHierarchicLayouter()
{
ILayoutStage layouter=CoreLayouter;
while (layouter is ICoreLayoutStage)
{
if (layouter is OrthogonalEdgeRouter2)
{
return (OrthogonalEdgeRouter2)layouter;
}
layouter=((ICoreLayoutStage)layouter).CoreLayouter;
}
return null;
}

/// <summary>
/// The constructor places the swap between the owner and the owner's previous core. CanLayout must
/// be called once afterwards to undo that. Succeeded starts true, so if PerformLayout never reaches
/// the swap, the answer is true.
/// </summary>
internal class CoreLayouterSwap:CoreDelegatingLayouter
{
internal ILayoutStage PreviousLayouter;
internal ICoreLayoutStage Owner;
internal bool Succeeded=true;
internal CoreLayouterSwap(ICoreLayoutStage owner)
{
PreviousLayouter=owner.CoreLayouter;
CoreLayouter=PreviousLayouter;
owner.CoreLayouter=this;
Owner=owner;
}

/// <summary>
/// Performs no layout. It only records whether the previous core accepts the graph it is given.
/// </summary>
public override void PerformLayout(LayoutGraph graph)
{
if (!CoreLayouter.CanLayout(graph))
{
Succeeded=false;
}
}

public override bool CanLayout(LayoutGraph graph)
{
Owner.CoreLayouter=PreviousLayouter;
return Succeeded;
}
}

private sealed class SelectedEdgeFilter:DataAccessor
{
private readonly RoutingScope scope;
private readonly IDataAccessor selectedEdges;
private readonly IDataAccessor selectedNodes;
private readonly INodeMap helperNodes;
public SelectedEdgeFilter(RoutingScope scope,IDataAccessor selectedEdges,IDataAccessor selectedNodes,INodeMap helperNodes)
{
this.scope=scope;
this.selectedEdges=selectedEdges;
this.selectedNodes=selectedNodes;
this.helperNodes=helperNodes;
}

/// <summary>
/// In RouteSelectedEdges scope, unselected edges are rejected first. In RouteEdgesAtSelectedNodes
/// scope, an edge counts if either end is selected. In all other cases an edge counts unless its
/// source is a helper node. Testing only the source is enough because every helper edge connects
/// two helper nodes.
/// </summary>
public override bool GetBool(object o)
{
zaldaNia.jalsaTro.Algorithms.Edge edge=(zaldaNia.jalsaTro.Algorithms.Edge)o;
if (scope==RoutingScope.RouteSelectedEdges && !selectedEdges.GetBool(edge))
{
return false;
}
if (scope==RoutingScope.RouteEdgesAtSelectedNodes)
{
return selectedNodes.GetBool(edge.Source) || selectedNodes.GetBool(edge.Target);
}
return !helperNodes.GetBool(edge.Source);
}
}
}
}
