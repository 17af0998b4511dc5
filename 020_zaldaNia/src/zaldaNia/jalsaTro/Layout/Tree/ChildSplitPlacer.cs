/*
 * Lays out a node's children as two groups, one on each side of the node. The leading group is the
 * first OutDegree/2 children in out-edge order. The trailing group is the rest, taken from the
 * last out edge backwards. ChildPlacement, created per root by CreateLayoutStrategy, puts two
 * dummy nodes with the root's size and location between the root and these groups. Each dummy is
 * given one of the two placers, and Restore reattaches the children afterwards. LayoutSubtree
 * lines each group up against the root's own box: with the first group flush to the top or left
 * edge, and the second flush to the bottom or right edge.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree{
/// <summary>
/// Splits the children of a node into two halves. The leading half is arranged
/// by the upper left placer, the trailing half by the lower right placer.
/// </summary>
public class ChildSplitPlacer : NodePlacerBase
{
    /// <summary>
    /// ChildPlacement.Configure gives this placer to the dummy that takes the leading children;
    /// LayoutSubtree never calls it.
    /// </summary>
    private readonly ISubtreePlacer placerUpperLeft;
    private readonly ISubtreePlacer placerLowerRight;
    /// <summary>
    /// Any value other than Horizontal takes the vertical branch in LayoutSubtree: children are
    /// centred horizontally and flush to the top or bottom edge.
    /// </summary>
    private Orientation orientation;

    public ChildSplitPlacer(NodePlacerBase.Matrix modificationMatrix, ISubtreePlacer placerUpperLeft, ISubtreePlacer placerLowerRight) : base(modificationMatrix)
    {
	this.placerUpperLeft=placerUpperLeft;
	this.placerLowerRight=placerLowerRight;
    }

    public override ISubtreeLayoutStrategy CreateLayoutStrategy(GenericTreeLayouter layouter, LayoutGraph graph, Node currentRoot)
    {
	return new ChildPlacement(this, graph, currentRoot);
    }

    public override void AssignConnectors(Node localRoot, DoubleDataProvider connectorMap)
    {
    }

    public override GenericTreeLayouter.SubtreeShape LayoutSubtree(IDataAccessor nodeShapeProvider, IDataAccessor subtreeShapeProvider, LayoutGraph graph, Node localRoot, ConnectorSide parentConnectorDirection)
    {
	// A leaf keeps its plain node shape, and none of the per-call state below is touched.
	if (localRoot.OutDegree == 0)
	{
		return (GenericTreeLayouter.SubtreeShape)nodeShapeProvider.Get(localRoot);
	}
	// These are stored on the instance before the first CreateNodeShape or CreateSubtreeShape call
	// below, and createdChildren starts empty on every call.
	this.nodeShapeProvider=nodeShapeProvider;
	this.subtreeShapeProvider=subtreeShapeProvider;
	this.graph=graph;
	createdChildren=new ObjectList();
	// The root's bounds go into locals before any child is added, so every child is aligned
	// against the root node's box alone.
	TransformableShape rootShape=CreateNodeShape(localRoot);
	double minX=rootShape.GetMinX();
	double minY=rootShape.GetMinY();
	double maxX=rootShape.GetMaxX();
	double maxY=rootShape.GetMaxY();
	double centerX=rootShape.GetCenterX();
	double centerY=rootShape.GetCenterY();
	NodeList leadingChildren=GetLeadingChildren(localRoot);
	NodeList trailingChildren=GetTrailingChildren(localRoot);
	for (int i=0; i<leadingChildren.Count; i++)
	{
		Node child=(Node)leadingChildren.Get(i);
		TransformableShape subtreeShape=CreateSubtreeShape(child);
		TransformableShape childShape=CreateNodeShape(child);
		// Example: root centre x 50 and top 0, child centre x 10 and top 40; the subtree moves +40
		// horizontally and -40 vertically, sharing the root's centre line and top edge.
		if (orientation != Orientation.Horizontal)
		{
			subtreeShape.MoveHorizontally(-childShape.GetCenterX()+centerX);
			subtreeShape.MoveVertically(-childShape.GetMinY()+minY);
		}
		else
		{
			subtreeShape.MoveHorizontally(-childShape.GetMinX()+minX);
			subtreeShape.MoveVertically(-childShape.GetCenterY()+centerY);
		}
		rootShape.AddChild(subtreeShape);
	}
	for (int i=0; i<trailingChildren.Count; i++)
	{
		Node child=(Node)trailingChildren.Get(i);
		TransformableShape subtreeShape=CreateSubtreeShape(child);
		TransformableShape childShape=CreateNodeShape(child);
		// This mirrors the leading loop, but the child's bottom (or right) edge is matched to the
		// root's bottom (or right) edge.
		if (orientation != Orientation.Horizontal)
		{
			subtreeShape.MoveHorizontally(-childShape.GetCenterX()+centerX);
			subtreeShape.MoveVertically(-childShape.GetMaxY()+maxY);
		}
		else
		{
			subtreeShape.MoveHorizontally(-childShape.GetMaxX()+maxX);
			subtreeShape.MoveVertically(-childShape.GetCenterY()+centerY);
		}
		rootShape.AddChild(subtreeShape);
	}
	rootShape.ApplyModification();
	return rootShape.ToSubtreeShape();
    }

    /// <summary>
    /// Returns the children of the second half, starting with the last child.
    /// </summary>
    protected internal virtual NodeList GetTrailingChildren(Node localRoot)
    {
	NodeList result=new NodeList();
	// Example: with 5 children, leadingCount is 2 and trailingCount is 3. The trailing list is
	// children 5, 4, 3 in that order, and a single child falls entirely into this half.
	int leadingCount=localRoot.OutDegree/2;
	int trailingCount=localRoot.OutDegree-leadingCount;
	int count=0;
	// This walks backwards from the last out edge, so the list order is reversed relative to edge
	// order.
	for (Edge edge=localRoot.LastOutEdge; edge!=null && count<trailingCount; edge=edge.PrevOutEdge)
	{
		result.Add(edge.Target);
		count++;
	}
	return result;
    }

    /// <summary>
    /// Returns the children of the first half.
    /// </summary>
    protected internal virtual NodeList GetLeadingChildren(Node localRoot)
    {
	NodeList result=new NodeList();
	// Integer division rounds down, so with an odd count the leading half is the smaller one, and
	// with one child it is empty.
	int leadingCount=localRoot.OutDegree/2;
	int count=0;
	for (Edge edge=localRoot.FirstOutEdge; edge!=null && count<leadingCount; edge=edge.NextOutEdge)
	{
		result.Add(edge.Target);
		count++;
	}
	return result;
    }

    protected override ConnectorSide GetChildConnectorDirection(Node child)
    {
	throw new ArgumentException("Should not reach");
    }

    protected override TransformableShape CreateRootShape(Node localRoot, ConnectorSide parentConnectorDirection)
    {
	throw new ArgumentException("Should not reach");
    }

    public virtual Orientation Orientation
    {
	get
	    {
		return orientation;
	    }
	set
	    {
		this.orientation=value;
	    }
    }

    public virtual ISubtreePlacer PlacerLowerRight
    {
	get
	    {
		return placerLowerRight;
	    }
    }

    public virtual ISubtreePlacer PlacerUpperLeft
    {
	get
	    {
		return placerUpperLeft;
	    }
    }

    /// <summary>
    /// Temporarily inserts two dummy nodes between the root and its children,
    /// one for each half, and removes them again afterwards.
    /// </summary>
    private class ChildPlacement : ISubtreeLayoutStrategy
    {
	private LayoutGraph graph;
	private Node root;
	/// <summary>
	/// This is null until Configure runs, so Restore must only follow Configure on the same
	/// instance.
	/// </summary>
	private Node upperLeftNode;
	private Node lowerRightNode;
	private readonly ChildSplitPlacer placer;

	internal ChildPlacement(ChildSplitPlacer placer, LayoutGraph graph, Node root)
	{
		this.placer=placer;
		this.graph=graph;
		this.root=root;
	}

	public virtual void Configure(DoubleDataProvider nodePlacerDataProvider, DoubleDataProvider portAssignmentDataProvider, DoubleDataProvider childComparatorProvider)
	{
		// The dummies copy the root's size and location, so layouts computed for them start from
		// the root's own box.
		INodeLayout rootLayout=graph.GetLayout(root);
		upperLeftNode=graph.CreateNode();
		INodeLayout upperLeftLayout=graph.GetNodeLayout(upperLeftNode);
		upperLeftLayout.SetSize(rootLayout.Width, rootLayout.Height);
		upperLeftLayout.SetLocation(rootLayout.X, rootLayout.Y);
		nodePlacerDataProvider.Set(upperLeftNode, placer.placerUpperLeft);
		lowerRightNode=graph.CreateNode();
		INodeLayout lowerRightLayout=graph.GetNodeLayout(lowerRightNode);
		lowerRightLayout.SetSize(rootLayout.Width, rootLayout.Height);
		lowerRightLayout.SetLocation(rootLayout.X, rootLayout.Y);
		nodePlacerDataProvider.Set(lowerRightNode, placer.placerLowerRight);
		// Both halves are read before any edge is moved. Rewiring changes the root's out edges,
		// and reading the halves afterwards would give different results.
		NodeList leadingChildren=placer.GetLeadingChildren(root);
		NodeList trailingChildren=placer.GetTrailingChildren(root);
		for (INodeCursor cursor=leadingChildren.Nodes(); cursor.Ok; cursor.Next())
		{
			Node child=cursor.Node;
			// The edge keeps its target and only its source changes to the dummy, so the child's
			// subtree is carried along unchanged.
			Edge edge=root.FindEdgeBetween(child);
			graph.ChangeEdge(edge, upperLeftNode, edge.Target);
		}
		for (INodeCursor cursor=trailingChildren.Nodes(); cursor.Ok; cursor.Next())
		{
			Node child=cursor.Node;
			Edge edge=root.FindEdgeBetween(child);
			graph.ChangeEdge(edge, lowerRightNode, edge.Target);
		}
		// After this, the root's only out edges are these two, so its own split yields one dummy
		// per half.
		graph.CreateEdge(root, upperLeftNode);
		graph.CreateEdge(root, lowerRightNode);
	}

	public virtual void Restore()
	{
		// The successor is taken before the edge is moved, because once moved the edge belongs to
		// the root's out list.
		Edge edge=upperLeftNode.FirstOutEdge;
		while (edge!=null)
		{
			Edge next=edge.NextOutEdge;
			graph.ChangeEdge(edge, root, edge.Target);
			edge=next;
		}
		graph.RemoveNode(upperLeftNode);
		edge=lowerRightNode.FirstOutEdge;
		while (edge!=null)
		{
			Edge next=edge.NextOutEdge;
			graph.ChangeEdge(edge, root, edge.Target);
			edge=next;
		}
		graph.RemoveNode(lowerRightNode);
	}
    }
}
}
