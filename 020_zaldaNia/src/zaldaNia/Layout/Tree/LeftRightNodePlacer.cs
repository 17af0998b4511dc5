/*
 * Arranges the children of a node in two columns on either side of a vertical bus under the
 * parent, and can place the last child beneath both columns. DetermineChildConnectors fixes each
 * child's connector direction: Right for the left column, Left for the right column and Up for the
 * bottom child. PlaceSubtree must follow the same rules when it stacks the child shapes, keeping a
 * separate bottom border per column. When BranchCount is above 1, CreateProcessor records the root
 * in splitRoots and returns a BranchProcessor. That processor hangs the children under dummy
 * branch nodes, which PlaceBus lays out side by side; PostProcess reconnects the children to the
 * root and deletes the dummies.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace zaldaNia.Layout.Tree
{
  /// <summary>
  /// Helper class that arranges the nodes of each subtree of a parent node in one left and one right 
  /// column of children. 
  /// </summary>
  public class LeftRightNodePlacer : SubtreePlacer {

    // minimum distance between the parent and the first row of children
    private double minimumFirstRowDistance;

    // minimum horizontal distance between the children and the bus
    private double busDistance;

    // indicates a bus-style layout: no alternating of the children occurs
    private bool busStyle;

    // roots whose children are distributed among dummy branch nodes
    private NodeSet splitRoots;

    /// <summary>
    /// Read by both DetermineChildConnectors and PlaceSubtree, so both pick the same bottom child.
    /// Bus style ignores it.
    /// </summary>
    private bool placeLastOnBottom = true;

    // minimum allowed horizontal distance between two children
    private double minHorizontalChildDistance = 20;

    // minimum allowed vertical distance between two children
    private double minVerticalChildDistance = 20;

    /// <summary>
    /// Values above 1 make CreateProcessor split the children; the number of branches used is
    /// capped by the child count.
    /// </summary>
    private int branchCount = 1;

    // data provider key that marks the children to be placed in the left column
    [NotNull]
    public static readonly YMemberInfo<bool> LeftRightDpKey = new YMemberInfo<bool>(typeof(LeftRightNodePlacer), "LeftRightNodePlacer", "LeftRightDpKey");

    /// <summary>
    /// Initializes a new instance of the LeftRightNodePlacer class with the default
    /// modification matrix.
    /// </summary>
    public LeftRightNodePlacer() : this(Modifications.Default) { }

    /// <summary> 
    /// Initializes a new instance of the LeftRightNodePlacer class with the passed
    /// modification matrix.
    /// </summary>
    public LeftRightNodePlacer([NotNull] Modifications modificationMatrix) : base(modificationMatrix) {
    }

    /// <summary>
    /// Gets the minimum allowed distance to subtree roots on the same level within
    /// a parent/child relationship.
    /// </summary>
    /// <value> 
    /// Default value is 20.
    /// </value>
    public virtual double MinHorizontalChildDistance {
      get {
        return minHorizontalChildDistance;
      }
      set {
        // Negative distances are rejected; zero is allowed.
        if (value < 0) throw new ArgumentException();
        minHorizontalChildDistance = value;
      }
    }

    /// <summary>
    /// Gets the minimum allowed distance between adjacent children of a single node.
    /// </summary>
    /// <value> 
    /// Default value is 20.
    /// </value>
    public virtual double MinVerticalChildDistance {
      get {
        return minVerticalChildDistance;
      }
      set {
        if (value < 0) throw new ArgumentException();
        minVerticalChildDistance = value;
      }
    }

    /// <summary>
    /// Sets the spacing together with the horizontal and vertical child distances.
    /// </summary>
    public override double Spacing {
      // Each write also overwrites both child distances, so setting Spacing after
      // MinHorizontalChildDistance discards the earlier value.
      set {
        base.Spacing = value;
        MinHorizontalChildDistance = value;
        MinVerticalChildDistance = value;
      }
    }

    /// <summary>
    /// Gets or sets the number of branches among which the children of a node are distributed.
    /// </summary>
    /// <remarks>
    /// The value must not be smaller than 1.
    /// </remarks>
    public virtual int BranchCount {
      get {
        return this.branchCount;
      }
      set {
        if (value < 1) throw new ArgumentException("Branch count must not be smaller than 1.");
        branchCount = value;
      }
    }

    /// <summary>
    /// PlaceSubtree adds only the amount by which this exceeds minVerticalChildDistance below the
    /// root.
    /// </summary>
    internal virtual void SetMinimumFirstRowDistance(double distance) {
      this.minimumFirstRowDistance = distance;
    }

    /// <summary>
    /// Used as a lower bound for the horizontal gap between a column and its bus line.
    /// </summary>
    internal virtual void SetBusDistance(double distance) {
      this.busDistance = distance;
    }

    /// <summary>
    /// Assigns the connector direction of each child of the given node.
    /// </summary>
    public override void DetermineChildConnectors([NotNull] Node localRoot, [NotNull] INodeMap connectorMap) {
      // The graph field is set only for this loop and cleared in finally, even if the loop throws.
      graph = (LayoutGraph) localRoot.Graph;
      try {
        int lastIndex = localRoot.OutDegree - 1;
        int childIndex = 0;
        // Without a provider the children alternate, starting left. With four children and
        // PlaceLastOnBottom the directions are Right, Left, Right, Up. In bus style left starts
        // and stays false, so every child gets Left.
        bool left = !busStyle;
        IDataProvider leftRightProvider = graph.GetDataProvider(LeftRightDpKey);
        for (Edge edge = localRoot.FirstOutEdge; edge != null; edge = edge.NextOutEdge) {
          Node child = edge.Target;
          // When present, the provider decides each child afresh; the flip below then only matters
          // without it.
          if (leftRightProvider != null && !busStyle) {
            left = leftRightProvider.GetBool(child);
          }
          ConnectorDirection direction;
          // The bottom rule is checked before the left flag, so the last child gets Up even if the
          // provider marks it left.
          if (placeLastOnBottom && childIndex == lastIndex && !busStyle) {
            direction = ConnectorDirection.Up;
          } else if (left) {
            direction = ConnectorDirection.Right;
          } else {
            direction = ConnectorDirection.Left;
          }
          left = busStyle ? false : !left;
          connectorMap.Set(child, CreateConnector(direction));
          childIndex++;
        }
      } finally {
        graph = null;
      }
    }

    protected override ConnectorDirection DetermineChildConnector([NotNull] Node child) {
      // DetermineChildConnectors is overridden to assign all connectors in one pass, so this
      // per-child hook throws if reached.
      throw new InvalidOperationException("Should not be called");
    }

    [NotNull]
    protected override RotatedSubtreeShape PlaceSubtree([NotNull] Node localRoot, ConnectorDirection parentConnectorDirection) {
      // Roots split by BranchProcessor are laid out with the shared bus instead of columns.
      if (splitRoots != null && splitRoots.Contains(localRoot)) {
        return PlaceBus(localRoot, parentConnectorDirection);
      }

      // Two shapes are made: subtreeShape collects the children, while rootShape only supplies the
      // root's bottom for the starting borders.
      RotatedSubtreeShape subtreeShape = CreateRootNodeShape(localRoot);
      RotatedSubtreeShape rootShape = CreateRootNodeShape(localRoot);

      // A node without children gets only its parent connector.
      if (localRoot.OutDegree == 0) {
        AddParentConnector(localRoot, parentConnectorDirection, subtreeShape);
        return subtreeShape;
      }

      // True when the parent is a split root, i.e. this node is a dummy branch node. The first
      // child of each column then uses a halved gap: 20 becomes 20 * 0.5 - 0.5 = 9.5.
      bool halveFirstDistance = localRoot.InDegree > 0 && splitRoots != null && splitRoots.Contains(localRoot.FirstInEdge.Source);

      Edge firstEdge = localRoot.FirstOutEdge;
      IDataProvider leftRightProvider = graph.GetDataProvider(LeftRightDpKey);
      double maxY = double.NegativeInfinity;
      double minY = double.PositiveInfinity;
      double minX = double.PositiveInfinity;
      double maxX = double.NegativeInfinity;

      // minX and maxX become the x positions of the left and right bus lines; minY is the top of
      // the added bounds. maxY is left for the children loop.
      for (Edge edge = firstEdge; edge != null; edge = edge.NextOutEdge) {
        YVector point = GetSourcePoint(edge);
        if (minY > point.Y) minY = point.Y;
        if (minX > point.X) minX = point.X;
        if (maxX < point.X) maxX = point.X;
      }

      // Example: a first-row distance of 30 and a vertical distance of 20 add 10 below the root.
      // If the first-row distance is 20 or less, nothing is added.
      double extraDistance = minimumFirstRowDistance > minVerticalChildDistance ? minimumFirstRowDistance - minVerticalChildDistance : 0;
      // Each column starts at the root's bottom plus the extra distance. Every placed child is
      // added to its column's border, so the next child in that column lands below it.
      BorderLine leftBottom = new BorderLine(double.MinValue, double.MaxValue, rootShape.GetMaxY() + extraDistance);
      BorderLine rightBottom = new BorderLine(double.MinValue, double.MaxValue, rootShape.GetMaxY() + extraDistance);
      BorderLine leftBus = new BorderLine(double.MinValue, double.MaxValue, minX);
      BorderLine rightBus = new BorderLine(double.MinValue, double.MaxValue, maxX);

      int rightCount = 0;
      int leftCount = 0;
      // Starts in the left column and alternates, unless the provider overrides it.
      bool left = true;
      int lastIndex = localRoot.OutDegree - 1;
      int childIndex = 0;

      IEdgeCursor cursor = localRoot.GetOutEdgeCursor(null);
      while (cursor.Ok) {
        Edge edge = cursor.Edge;
        Node child = edge.Target;
        if (leftRightProvider != null) {
          left = leftRightProvider.GetBool(child);
        }
        RotatedSubtreeShape childShape = GetSubtreeShape(child);
        double verticalDistance = minVerticalChildDistance;

        // Must match the Up choice in DetermineChildConnectors. The child is shifted so its
        // connector x equals the edge's source x. It is then moved up by the smaller of its
        // distances to the two grown column borders, less the vertical gap.
        if (placeLastOnBottom && childIndex == lastIndex && !busStyle) {
          double dx = GetSourcePoint(edge).X - childShape.GetConnectorX();
          childShape.MoveX(dx);
          if (halveFirstDistance && childIndex == 0) {
            verticalDistance = verticalDistance * 0.5 - 0.5;
          }
          BorderLine rightLimit = rightBottom.Copy(false, false);
          // Growing by the horizontal distance makes the borders also enforce horizontal clearance
          // against neighbouring children.
          rightLimit.Grow(minHorizontalChildDistance, minHorizontalChildDistance, true);
          BorderLine leftLimit = leftBottom.Copy(false, false);
          leftLimit.Grow(minHorizontalChildDistance, minHorizontalChildDistance, true);
          double leftDistance = childShape.GetDistanceTo(0, leftLimit);
          double rightDistance = childShape.GetDistanceTo(0, rightLimit);
          double moveUp = Math.Min(leftDistance, rightDistance) - verticalDistance;
          childShape.MoveUp(moveUp);
          ConnectorRouting.ChildRoute route = CreateChildRoute(edge, childShape);
          childShape.UpdateConnectorShape();
          route.Apply();
        } else if (left && !busStyle) {
          // The gap to the bus is the larger of the two settings; for example, 20 and 30 give 30.
          // The route then ends with a straight step right toward the bus.
          double distance = Math.Max(minHorizontalChildDistance, busDistance);
          childShape.PlaceLeftOf(leftBus, distance);
          ConnectorRouting.ChildRoute route = CreateChildRoute(edge, childShape);
          route.Right(0);
          if (halveFirstDistance && leftCount == 0) {
            verticalDistance = verticalDistance * 0.5 - 0.5;
          }
          childShape.UpdateConnectorShape();
          BorderLine limit = leftBottom.Copy(false, false);
          limit.Grow(minHorizontalChildDistance, minHorizontalChildDistance, true);
          childShape.PlaceBelow(limit, verticalDistance);
          route.Apply();
          // Without this update the next left child would overlap this one.
          childShape.AddBottomTo(leftBottom);
          left = !left;
          leftCount++;
        } else {
          double distance = Math.Max(minHorizontalChildDistance, busDistance);
          childShape.PlaceRightOf(rightBus, distance);
          ConnectorRouting.ChildRoute route = CreateChildRoute(edge, childShape);
          route.Left(0);
          if (halveFirstDistance && rightCount == 0) {
            verticalDistance = verticalDistance * 0.5 - 0.5;
          }
          childShape.UpdateConnectorShape();
          BorderLine limit = rightBottom.Copy(false, false);
          limit.Grow(minHorizontalChildDistance, minHorizontalChildDistance, true);
          childShape.PlaceBelow(limit, verticalDistance);
          route.Apply();
          childShape.AddBottomTo(rightBottom);
          left = !left;
          rightCount++;
        }

        // The deepest child bottom determines the height of the bounds added below.
        maxY = Math.Max(maxY, childShape.GetBoundsMaxY());
        subtreeShape.Merge(childShape);
        childIndex++;
        cursor.Next();
      }

      // The bounds span the x range of the source points and run from the topmost source point
      // down to the deepest child.
      subtreeShape.AddBounds(minX, minY, maxX - minX, maxY - minY);
      AddParentConnector(localRoot, parentConnectorDirection, subtreeShape);
      return subtreeShape;
    }

    // places the children of a split root next to each other below a common bus
    private RotatedSubtreeShape PlaceBus(Node localRoot, ConnectorDirection parentConnectorDirection) {
      // Example: with a vertical distance of 20, the root's bottom ends up at y = -10.5, just
      // above the bus line at y = 0.
      RotatedSubtreeShape rootShape = CreateRootNodeShape(localRoot);
      rootShape.MoveY(-rootShape.GetMaxY() - minVerticalChildDistance * 0.5 - 0.5);
      BorderLine rightBorder = new BorderLine(double.MinValue, double.MaxValue, 0);
      BorderLine topBorder = new BorderLine(double.MinValue, double.MaxValue, 0);
      RotatedSubtreeShape childrenShape = null;

      // The children here are the dummy branch nodes. Each is placed below y = 0 and packed to the
      // right of the previous ones, at least spacing apart.
      for (IEdgeCursor cursor = localRoot.GetOutEdgeCursor(null); cursor.Ok; cursor.Next()) {
        RotatedSubtreeShape childShape = GetSubtreeShape(cursor.Edge.Target);
        childShape.PlaceBelow(topBorder);
        childShape.GetBorder(3).AddSegment(0, childShape.GetBoundsMaxY(), childShape.GetConnectorX());
        BorderLine limit = rightBorder.Copy(false, false);
        limit.Grow(spacing, spacing, true);
        childShape.PlaceRightOf(limit, spacing);
        // The connector x is merged into the right border, so the next child keeps its distance
        // from this child's connector line as well as its outline.
        rightBorder.MergeSegment(0, childShape.GetBoundsMaxY(), childShape.GetConnectorX());
        childShape.AddRightBorderTo(rightBorder);
        childShape.UpdateBounds();
        // CreateProcessor splits only when at least two branches result, so this loop always runs
        // at least twice and childrenShape is set.
        if (childrenShape == null) {
          childrenShape = childShape;
        } else {
          childrenShape.Merge(childShape);
        }
      }

      // Centres the root above the row of branch nodes.
      RootAlignment.Center.PlaceParent(rootShape, childrenShape, spacing, IsFromSketchMode(), graph);
      rootShape.UpdateBounds();
      topBorder.Reset(double.MinValue, double.MaxValue, 0);
      // One shared bus point at y = 0 is added to every child route, so all routes meet on the
      // same horizontal line.
      ConnectorRouting.RoutePoint busPoint = new ConnectorRouting.RoutePoint(new YVector(0, topBorder.GetValue()));

      for (IEdgeCursor cursor = localRoot.GetOutEdgeCursor(null); cursor.Ok; cursor.Next()) {
        Edge edge = cursor.Edge;
        RotatedSubtreeShape childShape = GetSubtreeShape(edge.Target);
        ConnectorRouting.ChildRoute route = CreateChildRoute(edge, childShape);
        route.AddPoint(busPoint);
        route.Up(1);
        route.Left(0);
        route.Close();
      }

      // The returned shape is the root's shape with the whole row merged in.
      rootShape.Merge(childrenShape);
      AddParentConnector(localRoot, parentConnectorDirection, rootShape);
      return rootShape;
    }

    // adds the connector to the parent, respecting the port constraint of the incoming edge
    private void AddParentConnector(Node localRoot, ConnectorDirection parentConnectorDirection, RotatedSubtreeShape shape) {
      // A root without an incoming edge gets no connector.
      if (localRoot.FirstInEdge == null) {
        return;
      }
      PortConstraint portConstraint = GetPortConstraint(localRoot);
      ConnectorRouting.ParentRoute route = CreateParentRoute(localRoot, shape);
      PortSide side = portConstraint.Side;
      // Only bends are added here, with no final straight step. For Down, an East or Any port
      // takes the default TurnRight(1).
      switch (parentConnectorDirection) {
        case ConnectorDirection.Up:
          switch (side) {
            case PortSide.South:
              route.TurnDown(0, true);
              route.TurnRight(0, true);
              break;
            case PortSide.East:
              route.TurnRight(0, true);
              break;
            case PortSide.West:
              route.TurnLeft(0, true);
              break;
          }
          break;
        case ConnectorDirection.Right:
          switch (side) {
            case PortSide.North:
              route.TurnUp(0, true);
              break;
            case PortSide.South:
              route.TurnDown(0, true);
              break;
            case PortSide.West:
              route.TurnLeft(0, true);
              route.TurnUp(1, true);
              break;
          }
          break;
        case ConnectorDirection.Down:
          switch (side) {
            case PortSide.North:
              route.TurnUp(0, true);
              route.TurnLeft(1, true);
              break;
            case PortSide.South:
              route.TurnDown(0, true);
              route.TurnRight(1, true);
              break;
            case PortSide.West:
              route.TurnLeft(1, true);
              break;
            default:
              route.TurnRight(1, true);
              break;
          }
          break;
        case ConnectorDirection.Left:
          switch (side) {
            case PortSide.North:
              route.TurnUp(0, true);
              break;
            case PortSide.South:
              route.TurnDown(0, true);
              break;
            case PortSide.East:
              route.TurnRight(0, true);
              route.TurnUp(0, true);
              break;
          }
          break;
      }
      shape.UpdateConnectorShape();
    }

    /// <summary>
    /// Gets or sets whether the last child is placed below both columns.
    /// </summary>
    /// <value>
    /// Default value is <c>true</c>.
    /// </value>
    public virtual bool PlaceLastOnBottom {
      get {
        return placeLastOnBottom;
      }
      set {
        placeLastOnBottom = value;
      }
    }

    /// <summary>
    /// Creates the comparer that orders the outgoing edges of a node by the vertical
    /// position of their targets.
    /// </summary>
    [CanBeNull]
    public override IComparer<object> CreateComparer() {
      // Consumed wherever the layouter sorts child edges; the ordering depends on this placer's
      // modification matrix.
      return new OrderingComparer(this);
    }

    /// <summary>
    /// Creates a processor that distributes the children of the given node among
    /// <see cref="BranchCount"/> dummy branch nodes.
    /// </summary>
    /// <returns>
    /// The processor, or <c>null</c> if no splitting is needed.
    /// </returns>
    [CanBeNull]
    public override IProcessor CreateProcessor([NotNull] GenericTreeLayouter layouter, [NotNull] LayoutGraph graph, [NotNull] Node currentRoot) {
      // A node whose parent is a split root is a dummy branch node and is never split again. The
      // set is created on first use.
      if (splitRoots != null) {
        if (currentRoot.InDegree > 0 && splitRoots.Contains(currentRoot.FirstInEdge.Source)) {
          return null;
        }
      } else {
        splitRoots = new NodeSet();
      }

      // Example: BranchCount 3 with two children gives 2 branches. BranchCount 1, or a single
      // child, gives no processor.
      int nodeCount = Math.Min(BranchCount, currentRoot.OutDegree);
      if (nodeCount <= 1) return null;
      splitRoots.Add(currentRoot);

      return new BranchProcessor(this, graph, currentRoot, nodeCount, layouter);
    }

    internal virtual void SetBusStyle(bool busStyle) {
      this.busStyle = busStyle;
    }

    internal virtual bool IsBusStyle() {
      return this.busStyle;
    }

    /// <summary>
    /// Creates a data provider that marks a node as a left child if its parent lies to its right,
    /// as seen in the orientation of the parent's placer.
    /// </summary>
    /// <param name="nodePlacerMap">
    /// A data provider that returns the placer of each node.
    /// </param>
    [NotNull]
    public static IDataProvider CreateLeftRightDataProvider([NotNull] IDataProvider nodePlacerMap) {
      return new LeftRightDataProvider(nodePlacerMap);
    }

    private sealed class OrderingComparer : IComparer<object> {
      private readonly LeftRightNodePlacer owner;
      
      public OrderingComparer(LeftRightNodePlacer owner) {
        this.owner = owner;
      }
      
      /// <summary>
      /// Example: centre y of n1 is 10 and of n2 is 50. After translation delta.Y is 40, so the
      /// result is -1 and n1 comes first. Children are thus ordered top to bottom in the placer's
      /// frame; equal heights compare as 0.
      /// </summary>
      public int Compare(object o1, object o2) {
        Node n1 = ((Edge)o1).Target;
        Node n2 = ((Edge)o2).Target;
        
        LayoutGraph localGraph = (LayoutGraph) n1.Graph;
        YVector delta = new YVector(localGraph.GetCenterX(n2) - localGraph.GetCenterX(n1), localGraph.GetCenterY(n2) - localGraph.GetCenterY(n1));
        
        delta = Translate(owner.modificationMatrix, delta);
        if (delta.Y == 0.0)
          return 0;

        if (delta.Y > 0.0)
          return -1;
        
        return 1;
      }
    }

    private sealed class LeftRightDataProvider : DataProviderAdapter {
      
      // returns the placer of each node
      private IDataProvider nodePlacerMap;
      
      public LeftRightDataProvider([NotNull] IDataProvider nodePlacerMap) {
        this.nodePlacerMap = nodePlacerMap;
      }
      
      /// <summary>
      /// The node must have an incoming edge, since its first source is read. The vector runs from
      /// child to parent and is translated by the parent placer's matrix. Example: child x 0,
      /// parent x 100 gives delta.X 100, so the child is marked left. Parents whose placer is not a
      /// SubtreePlacer always yield false.
      /// </summary>
      public override bool GetBool(object dataHolder) {
        Node n = (Node) dataHolder;
        Node source = n.FirstInEdge.Source;
        LayoutGraph localGraph = (LayoutGraph) n.Graph;
        YPoint nLocation = localGraph.GetCenter(n);
        YPoint sLocation = localGraph.GetCenter(source);
        
        YVector delta = new YVector(sLocation.X - nLocation.X, sLocation.Y - nLocation.Y);
        object placer = nodePlacerMap.Get(source);
        if (placer is SubtreePlacer) {
          delta = Translate(((SubtreePlacer) placer).ModificationMatrix, delta);
          return delta.X > 0;
        }
        return false;
      }
    }

    // distributes the children of a root among dummy branch nodes and removes them afterwards
    private class BranchProcessor : IProcessor {
      private readonly LayoutGraph graph;
      private readonly Node rootNode;
      private readonly int branchCount;
      private readonly GenericTreeLayouter layouter;
      private readonly LeftRightNodePlacer owner;
      
      internal BranchProcessor(LeftRightNodePlacer owner, LayoutGraph graph, Node currentRoot, int branchCount, GenericTreeLayouter layouter) {
        this.owner = owner;
        this.graph = graph;
        this.rootNode = currentRoot;
        this.branchCount = branchCount;
        this.layouter = layouter;
      }

      public virtual void PreProcess(INodeMap nodePlacerMap, INodeMap connectorMap, INodeMap alignmentMap) {
        // Child counts are dealt round-robin: 7 children over 3 branches give 3, 2, 2. The edges
        // are then assigned in consecutive blocks.
        int[] childCounts = new int[branchCount];
        int branch = 0;
        for (int i = 0; i < rootNode.OutDegree; i++) {
          childCounts[branch]++;
          branch = (branch + 1) % branchCount;
        }

        EdgeList edges = new EdgeList(rootNode.GetOutEdgeCursor(null));
        // The edges are sorted first, so each block holds neighbouring children in the layouter's
        // order.
        layouter.SortChildEdges(rootNode, edges, (IComparer<object>) null);
        IEdgeCursor cursor = edges.Edges();

        for (int j = 0; j < branchCount; j++) {
          Node branchNode = graph.CreateNode();
          // The dummy has size 1x1, so its own shape adds almost nothing to the layout.
          graph.SetSize(branchNode, 1, 1);
          graph.CreateEdge(rootNode, branchNode);
          for (int k = 0; k < childCounts[j]; k++) {
            Edge edge = cursor.Edge;
            graph.ChangeEdge(edge, branchNode, edge.Target);
            // Each branch node copies the root's placer, connector and alignment, so its children
            // are laid out like the root's.
            nodePlacerMap.Set(branchNode, nodePlacerMap.Get(rootNode));
            connectorMap.Set(branchNode, connectorMap.Get(rootNode));
            alignmentMap.Set(branchNode, alignmentMap.Get(rootNode));
            cursor.Next();
          }
        }
      }

      /// <summary>
      /// The set is dropped once empty, and the next CreateProcessor call creates a fresh one.
      /// </summary>
      public virtual void PostProcess() {
        owner.splitRoots.Remove(rootNode);
        if (owner.splitRoots.IsEmpty()) {
          owner.splitRoots = null;
        }

        // Iterates over copied edge lists because the loop reassigns edges and removes nodes while
        // it runs.
        for (IEdgeCursor cursor = new EdgeList(rootNode.GetOutEdgeCursor(null)).Edges(); cursor.Ok; cursor.Next()) {
          Edge branchEdge = cursor.Edge;
          Node branchNode = branchEdge.Target;
          YList branchPoints = graph.GetPointList(branchEdge);
          for (IEdgeCursor childCursor = new EdgeList(branchNode.GetOutEdgeCursor(null)).Edges(); childCursor.Ok; childCursor.Next()) {
            Edge childEdge = childCursor.Edge;
            // The branch edge's points are followed by the child edge's points, after Pop removes
            // one of them. The reattached child edge thus follows the path root, bus, child.
            YList points = new YList(branchPoints);
            YList childPoints = graph.GetPointList(childEdge);
            childPoints.Pop();
            points.Splice(childPoints);
            graph.ChangeEdge(childEdge, rootNode, childEdge.Target);
            graph.SetPoints(childEdge, points);
          }
          // Removing the branch node also removes the root-to-branch edge.
          graph.RemoveNode(branchNode);
        }
      }
    }
  }
}
