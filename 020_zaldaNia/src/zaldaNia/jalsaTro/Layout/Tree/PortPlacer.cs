using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Tree{
/// <summary>
/// Places the ports of the edges at a node. Depending on the mode the ports are
/// located at the node's center, according to the edges' port constraints, or
/// distributed along one side of the node.
/// </summary>
public class PortPlacer : INodeProcessor
{
/// <summary>
/// Defaults to no port assignment and a ratio of 0.5, so every port is placed at the node's center
/// until a mode is chosen.
/// </summary>
public PortPlacer() : this(PortAssignmentMode.None, 0.5) {}
public PortPlacer(PortAssignmentMode mode) : this(mode, 0.5) {}
public PortPlacer(PortAssignmentMode mode, double ratio)
{
	this.mode=mode;
	this.ratio=ratio;
	this.reversed=false;
}
/// <summary>
/// Places the target port of the first incoming edge and the source ports
/// of all outgoing edges of the given node.
/// </summary>
public virtual void Process(LayoutGraph graph, Node node){
// Only the first incoming edge gets a target port; in a tree a node has at most one parent, so
// further incoming edges are left as they are.
if (node.FirstInEdge != null) {
    PlaceTargetPort(graph, node, node.FirstInEdge);
}
int outIndex = 0;
// The index counts edges in out-edge order, so reordering the node's outgoing edges moves their
// ports along the side.
for (Edge outEdge = node.FirstOutEdge;
	 outEdge != null;
	 outEdge = outEdge.NextOutEdge, outIndex++) {
	PlaceSourcePort(graph, node, outEdge, outIndex);
}
}
/// <summary>
/// Sets the target point of the given incoming edge.
/// </summary>
/// <param name="graph">the graph this routine works on</param>
/// <param name="node">node for which the target point is calculated</param>
/// <param name="edge">incoming edge</param>
protected virtual void PlaceTargetPort(LayoutGraph graph, Node node, Edge edge){
IEdgeLayout edgeLayout=graph.GetLayout(edge);
switch(this.mode){
case PortAssignmentMode.PortConstraint:
	{
	PortConstraint pc=GetTargetPortConstraint(graph, edge);
	// A strong constraint keeps the port the edge already has, so nothing is written.
	if (pc!=null && pc.Strong) {
	    return;
	}
	if (pc==null || pc.AtAnySide) {
	    edgeLayout.TargetPoint=Point2D.Origin;
	    return;
	}
	INodeLayout nodeLayout=graph.GetLayout(node);
	if (pc.AtNorth) {
	    edgeLayout.TargetPoint=new Point2D(0.0, -nodeLayout.Height*0.5);
	    return;
	} else {
	    if (pc.AtEast) {
		edgeLayout.TargetPoint=new Point2D(nodeLayout.Width*0.5,0.0);
		return;
	    } else {
		if (pc.AtSouth) {
		    edgeLayout.TargetPoint=new Point2D(0.0, nodeLayout.Height*0.5);
		    return;
		} else {
		    // Any side that is not north, east or south is treated as west.
		    edgeLayout.TargetPoint=new Point2D(-nodeLayout.Width*0.5, 0.0);
		    return;
		}
	    }
	}
	}
default:
	{
	edgeLayout.TargetPoint=Point2D.Origin;
	return;
	}
}
}
/// <summary>
/// Sets the source point of the given outgoing edge.
/// </summary>
/// <param name="graph">the graph this routine works on</param>
/// <param name="node">node for which the source point is calculated</param>
/// <param name="edge">outgoing edge</param>
/// <param name="index">index of the edge among the node's outgoing edges</param>
protected virtual void PlaceSourcePort(LayoutGraph graph, Node node, Edge edge, int index){
IEdgeLayout edgeLayout=graph.GetLayout(edge);
INodeLayout nodeLayout=graph.GetLayout(node);
double w=nodeLayout.Width;
double h=nodeLayout.Height;
int edgeCount=node.OutDegree;
// With reversed order the offsets are mirrored around the side's middle, so the first edge ends up
// at the far end.
int sign=reversed ? -1 : 1;
switch(this.mode){
case PortAssignmentMode.None:
	{
	edgeLayout.SourcePoint=Point2D.Origin;
	return;
	}
case PortAssignmentMode.PortConstraint:
	{
	PortConstraint pc=GetSourcePortConstraint(graph, edge, index);
	if (pc!=null && pc.Strong) {
	    return;
	}
	if (pc==null || pc.AtAnySide) {
	    edgeLayout.SourcePoint=Point2D.Origin;
	    return;
	}
	if (pc.AtNorth) {
	    edgeLayout.SourcePoint=new Point2D(0.0, -nodeLayout.Height*0.5);
	    return;
	} else {
	    if (pc.AtEast) {
		edgeLayout.SourcePoint=new Point2D(nodeLayout.Width*0.5,0.0);
		return;
	    } else {
		if (pc.AtSouth) {
		    edgeLayout.SourcePoint=new Point2D(0.0, nodeLayout.Height*0.5);
		    return;
		} else {
		    edgeLayout.SourcePoint=new Point2D(-nodeLayout.Width*0.5, 0.0);
		    return;
		}
	    }
	}
	}
case PortAssignmentMode.DistributedNorth:
	{
	double portGap=ComputePortOffset(w, edgeCount);
	double moveDistance=ComputePortSpacing(w, edgeCount, portGap);
	// Ports are relative to the node center; the offset is measured from the side's left corner
	// and then shifted by half the width. Example: width 100, three edges, ratio 0.5 give gap 25
	// and spacing 25, so x = -25, 0, 25.
	edgeLayout.SourcePoint=new Point2D(sign*(portGap+index*moveDistance-w/2.0), -h/2.0);
	return;
	}
case PortAssignmentMode.DistributedSouth:
	{
	double portGap=ComputePortOffset(w, edgeCount);
	double moveDistance=ComputePortSpacing(w, edgeCount, portGap);
	edgeLayout.SourcePoint=new Point2D(sign*(portGap+index*moveDistance-w/2.0), h/2.0);
	return;
	}
case PortAssignmentMode.DistributedEast:
	{
	double portGap=ComputePortOffset(h, edgeCount);
	double moveDistance=ComputePortSpacing(h, edgeCount, portGap);
	edgeLayout.SourcePoint=new Point2D(w/2.0, sign*(portGap+index*moveDistance-h/2.0));
	return;
	}
case PortAssignmentMode.DistributedWest:
	{
	double portGap=ComputePortOffset(h, edgeCount);
	double moveDistance=ComputePortSpacing(h, edgeCount, portGap);
	edgeLayout.SourcePoint=new Point2D(-w/2.0, sign*(portGap+index*moveDistance-h/2.0));
	return;
	}
}
}
/// <summary> 
/// Calculates the distance between the first port and the corner of the
/// node's side.
/// </summary>
/// <param name="sideLength">Length of the node's side, used for calculation.</param>
/// <param name="edgeCount">Number of outgoing edges.</param>
/// <returns>Distance of the first port from the side's corner</returns>
protected virtual double ComputePortOffset(double sideLength, int edgeCount){
// A single edge, or a node with no outgoing edges, puts the port at the middle of the side.
if (edgeCount<=1) {
    return sideLength*0.5;
} else {
    // The side is split into (edgeCount-1) port gaps plus two border gaps of ratio times a port
    // gap. Example: length 100, three edges, ratio 0.5 gives 0.5*100/3, about 16.7. A ratio of 0
    // puts the outer ports on the corners.
    return ratio*((sideLength)/((edgeCount-1)+(2.0*ratio)));
}
}
/// <summary> 
/// Calculates the distance from one port to the next.
/// </summary>
/// <param name="sideLength">Length of the node's side, used for calculation.</param>
/// <param name="edgeCount">Number of outgoing edges</param>
/// <param name="portBorderGap">
/// Distance of the first and the last port from the side's corners.
/// </param>
/// <returns>Distance from one port to the next.</returns>
protected virtual double ComputePortSpacing(double sideLength, int edgeCount, double portBorderGap){
if (edgeCount<=1) {
    return 0.0;
} else {
    // Whatever is left after both border gaps is shared evenly between the edgeCount-1 gaps.
    return (sideLength-2.0*portBorderGap)/(edgeCount-1);
}
}
/// <summary> 
/// Gets the port constraint for outgoing edges.
/// </summary>
protected virtual PortConstraint GetSourcePortConstraint(LayoutGraph graph, Edge edge, int index){
    return PortConstraint.GetSourcePortConstraint(graph, edge);
}
/// <summary> 
/// Gets the port constraint for incoming edges.
/// </summary>
protected virtual PortConstraint GetTargetPortConstraint(LayoutGraph graph, Edge edge){
    return PortConstraint.GetTargetPortConstraint(graph, edge);
}
public virtual PortAssignmentMode Mode {
	get {
		return mode;
	} set {
		this.mode=value;
	}
}
public virtual double BorderGapToPortGapRatio{
	get {
		return ratio;
	} set {
		this.ratio=value;
	}
}
public virtual bool ReversedPortOrder{
	get {
		return reversed;
	} set {
		this.reversed=value;
	}
}
private PortAssignmentMode mode;
private double ratio;
private bool reversed;
}
}
