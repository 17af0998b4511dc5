/*
 * Packs a node's child subtrees left to right in out-edge order and places the node centred above
 * them. Each child's edge is routed up to a shared horizontal line halfway between the children
 * and the node, and then along it to the node's source point. The first loop positions subtrees
 * using a running right-hand border and records the topmost child edge. The root is positioned
 * only after that loop, and the second loop writes bends, which need the final root position.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Tree{
/// <summary>
/// Places the children of a node next to each other in a row below the node
/// and routes the edges over a common horizontal line between them.
/// </summary>
public class DefaultTreeLayerStyle : IOrderedSubtreePlacer
{
	public virtual double MinimumRootDistance{
		get {
			return minimumRootDistance;
		} set {
			this.minimumRootDistance=value;
		}
	}
	public virtual double MinimumSubtreeDistance{
		get {
			return minimumSubtreeDistance;
		} set {
			this.minimumSubtreeDistance=value;
		}
	}
	/// <summary>
	/// Every child gets the same connector value 0, whatever its position.
	/// </summary>
	public virtual void AssignConnectors(Node localRoot, DoubleDataProvider connectorMap){
    for (Edge edge=localRoot.FirstOutEdge; edge!=null; edge=edge.NextOutEdge) {
	Node child=edge.Target;
	connectorMap.SetInt(child, 0);
    }
	}
	public virtual IComparer CreateComparer(){
    return new EdgeTargetComparer();
	}
	public virtual GenericTreeLayouter.SubtreeShape LayoutSubtree(IDataAccessor nodeShapeProvider, IDataAccessor subtreeShapeProvider, LayoutGraph graph, Node localRoot, ConnectorSide parentConnectorDirection){
    GenericTreeLayouter.SubtreeShape shape=(GenericTreeLayouter.SubtreeShape) nodeShapeProvider.Get(localRoot);
    if (localRoot.OutDegree==0) {
	return shape;
    }
    PiecewiseLinearFunction topLine=new PiecewiseLinearFunction(0.0);
    PiecewiseLinearFunction rightLine=new PiecewiseLinearFunction(0.0);
    // The packing starts at this x offset, and the same value is the left end of the span the root
    // is centred over.
    double minXExtend=this.minimumSubtreeDistance;
    // This is always replaced, since the loop runs at least once for a non-leaf, and it ends as
    // the smallest child MinY.
    double localYExtend=double.MaxValue;
    // place the subtrees next to each other
    for (Edge edge=localRoot.FirstOutEdge; edge!=null; edge=edge.NextOutEdge) {
	Node child=edge.Target;
	// The edge's points are cleared here, and its bends are rebuilt in the routing loop.
	graph.SetPoints(edge, new DoublyLinkedList());
	GenericTreeLayouter.SubtreeShape childShape=(GenericTreeLayouter.SubtreeShape) subtreeShapeProvider.Get(child);
	double yDistance=childShape.GetBorderLine(2).MinimumDifferenceTo(topLine);
	childShape.Move(0.0, yDistance);
	double xDistance=rightLine.MinimumDifferenceTo(childShape.GetBorderLine(3));
	double connectorDistance=childShape.ConnectorX-rightLine.MaxValue;
	// Example: xDistance 50, connectorDistance 80, minXExtend 30; the subtree moves by -(50-30) =
	// -20. The smaller distance decides, so neither the border nor the previous connector comes
	// closer than minXExtend.
	childShape.Move(-(Math.Min(xDistance, connectorDistance)-minXExtend), 0.0);
	rightLine.ApplyMaximum(childShape.GetBorderLine(1));
	rightLine.ApplyMaximum(new PiecewiseLinearFunction(double.MinValue, 20.0, childShape.ConnectorX));
	localYExtend=Math.Min(localYExtend, childShape.MinY);
    }
    double maxXExtend=rightLine.MaxValue;
    // Example: minXExtend 30 and maxXExtend 230 give rootX 130; a root centred at 100 moves right
    // by 30.
    double rootX=(maxXExtend+minXExtend)*0.5;
    double rootCenterX=graph.GetCenterX(localRoot);
    double rootMaxY=shape.MaxY;
    // Example: topmost child at 200, root MaxY 50, distance 30; the root moves down 120, so its
    // bottom sits at 170.
    shape.Move(rootX-rootCenterX, localYExtend-rootMaxY-this.minimumRootDistance);
    // This puts the shared line halfway between the root bottom and the topmost child, at 185 in
    // the example above.
    double busY=localYExtend-this.minimumRootDistance*0.5;
    // route the edges over the common line
    for (Edge edge=localRoot.FirstOutEdge; edge!=null; edge=edge.NextOutEdge) {
	Node child=edge.Target;
	GenericTreeLayouter.SubtreeShape childShape=(GenericTreeLayouter.SubtreeShape) subtreeShapeProvider.Get(child);
	// Each segment is added to the child's borders before its bend, so the route counts as
	// occupied space: first straight up to the line, then along it to the root's source x.
	childShape.AddSegmentBorders(childShape.ConnectorX, childShape.ConnectorY, childShape.ConnectorX, busY);
	childShape.AddBendPoint(childShape.ConnectorX, busY);
	childShape.AddSegmentBorders(childShape.ConnectorX, childShape.ConnectorY, graph.GetAbsoluteSourcePoint(edge).XValue, busY);
	childShape.AddBendPoint(graph.GetAbsoluteSourcePoint(edge).XValue, busY);
	childShape.WriteBendPointsToPath(graph.GetLayout(edge));
	// The child's borders, now including its routing, are merged into the root's shape.
	shape.CopyBorderLinesFrom(childShape);
    }
    // Extra bends for the route to the parent are added only when the node has an incoming edge.
    // Any connector side other than the three listed adds none.
    if (localRoot.InDegree>0) {
	switch (parentConnectorDirection) {
	case ConnectorSide.West:
	    shape.AddBendPoint(shape.ConnectorX, shape.MinY-MinimumSubtreeDistance);
	    shape.AddBendPoint(shape.MinX, shape.ConnectorY);
	    shape.AddBendsToBorders();
	    break;
	case ConnectorSide.South:
	    shape.AddBendPoint(shape.ConnectorX, shape.MinY-MinimumSubtreeDistance);
	    shape.AddBendPoint(shape.MinX-MinimumSubtreeDistance, shape.ConnectorY);
	    shape.AddBendPoint(shape.ConnectorX, shape.MaxY);
	    shape.AddBendsToBorders();
	    break;
	case ConnectorSide.East:
	    shape.AddBendPoint(shape.ConnectorX, shape.MinY-MinimumSubtreeDistance);
	    shape.AddBendPoint(shape.MaxX, shape.ConnectorY);
	    shape.AddBendsToBorders();
	    break;
	default:
	    break;
	}
    }
    return shape;
	}
	public virtual ISubtreeLayoutStrategy CreateLayoutStrategy(GenericTreeLayouter layouter, LayoutGraph graph, Node currentRoot){
    return null;
	}
	public virtual IComparer GetChildComparer(){
    return CreateComparer();
	}
	/// <summary>
	/// Both gaps default to 30 and are read on each LayoutSubtree call, so changes apply to later
	/// layouts.
	/// </summary>
	private double minimumSubtreeDistance=30.0;
	private double minimumRootDistance=30.0;
	public DefaultTreeLayerStyle(){
	}
}
}
