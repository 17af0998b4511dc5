/*
 * Places a layered graph with a tree layouter when the graph passes the tree checks below, and
 * otherwise hands the whole layout to an alternative drawer, by default a
 * BrandesKopfCoordinateAssigner. The graph counts as a tree when the first layer has exactly one
 * node, no node has more than one in-edge, and it is non-empty and an undirected tree. For a tree,
 * layer positions are computed first, then GenericTreeLayouter runs with ShapeTreeLayouter as node
 * placer. The distance setters forward each value to the alternative drawer as well, so both paths
 * use the same spacing.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Tree;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  /// <summary>
  /// Drawer that places a layered graph with a tree layouter if the graph is a tree and otherwise delegates
  /// to an alternative drawer.
  /// </summary>
  public class TreeDrawer : HierarchicStrategy {
    /// <summary>
    /// Replaced by the AlternativeDrawer setter; the distance setters push values into whichever
    /// drawer is stored when they run.
    /// </summary>
    private DrawingStrategy alternativeDrawer;

    /// <summary>
    /// Default constructor.
    /// </summary>
    public TreeDrawer() {
      alternativeDrawer = new BrandesKopfCoordinateAssigner();
    }

    /// <summary>
    /// Sets the minimal distance between edges.
    /// </summary>
    public override double MinimalEdgeDistance {
      set {
        base.MinimalEdgeDistance = value;
        alternativeDrawer.MinimalEdgeDistance = value;
      }
    }

    /// <summary>
    /// Sets the minimal distance between multiple edges.
    /// </summary>
    public override double MinimalMultiEdgeDistance {
      set {
        base.MinimalMultiEdgeDistance = value;
        alternativeDrawer.MinimalMultiEdgeDistance = value;
      }
    }

    /// <summary>
    /// Sets the minimal distance between nodes.
    /// </summary>
    public override double MinimalNodeDistance {
      set {
        minimalNodeDistance = value;
        alternativeDrawer.MinimalNodeDistance = value;
      }
    }

    /// <summary>
    /// Sets the minimal distance between layers.
    /// </summary>
    public override double MinimalLayerDistance {
      set {
        minimalLayerDistance = value;
        alternativeDrawer.MinimalLayerDistance = value;
      }
    }

    /// <summary>
    /// Sets the alternative drawer.
    /// </summary>
    public virtual DrawingStrategy AlternativeDrawer {
      set { alternativeDrawer = value; }
    }

    protected override void PositionLayers(NodeList[] layerLists, IDataAccessor layerID) {
      LayoutGraph layoutGraph = graph;
      DrawingStrategy drawer = alternativeDrawer;
      // The delegate receives the current dummy map whenever both are set.
      if (drawer != null && dummyMap != null) {
        drawer.DummyMap = dummyMap;
      }
      // Cheap checks run first: a tree needs a single root in the first layer and no node with
      // more than one incoming edge.
      if (layerLists[0].Count != 1) {
        Logger.Log(this, "Treedrawer: Not a tree !");
        drawer.DoLayout(layoutGraph, layerLists, layerID);
        return;
      }
      for (INodeCursor nc = layoutGraph.CreateNodeCursor(); nc.Ok; nc.Next()) {
        if (nc.Node.InDegree > 1) {
          Logger.Log(this, "Treedrawer: Not a tree !");
          drawer.DoLayout(layoutGraph, layerLists, layerID);
          return;
        }
      }
      if (graph.Empty || !TreeAlgorithms.IsUndirectedTree(layoutGraph)) {
        Logger.Log(this, "Treedrawer: Not a valid tree !");
        drawer.DoLayout(layoutGraph, layerLists, layerID);
        return;
      }
      Logger.Log(this, "Treedrawer: It's a tree !");
      // One cursor per layer is handed to ComputeLayerPositions, which runs before the tree
      // layouter.
      INodeCursor[] nl = new INodeCursor[layerLists.Length];
      for (int i = 0; i < layerLists.Length; i++) {
        nl[i] = layerLists[i].Nodes();
      }
      ComputeLayerPositions(layoutGraph, nl);
      GenericTreeLayouter treeLayouter = new GenericTreeLayouter();
      treeLayouter.DefaultNodePlacer = new ShapeTreeLayouter(MinimalNodeDistance);
      // Process does nothing, so the tree layouter's port assignment step changes no ports.
      INodeProcessor portAssignment = new NoOpNodeVisitor();
      treeLayouter.DefaultPortAssignment = portAssignment;
      treeLayouter.InitializeLayout();
      treeLayouter.DoLayout(layoutGraph);
    }

    private sealed class NoOpNodeVisitor : INodeProcessor {
      public NoOpNodeVisitor() {
      }

      public void Process(LayoutGraph graph, Node node) {
      }
    }

    /// <summary>
    /// A subtree placer that moves the shape of a local root to the center of its middle children.
    /// <para>
    /// The orientation of the layout is assumed to be top-down.
    /// </para>
    /// </summary>
    public class ShapeTreeLayouter : AbstractTreeLayouter {
      /// <summary>
      /// Horizontal gap kept between neighbouring child subtrees.
      /// </summary>
      private readonly double minimalNodeDistance;

      public ShapeTreeLayouter(double minimalNodeDistance) {
        this.minimalNodeDistance = minimalNodeDistance;
      }

      protected override sbyte ComputeChildRank(Node child) {
        // Every child gets the same connector value, -2.
        return -2;
      }

      protected override GenericTreeLayouter.SubtreeShape LayoutSubtree(Node localRoot, ConnectorSide parentConnectorDirection) {
        // A leaf's subtree shape is just its own node shape.
        if (localRoot.OutDegree == 0) {
          return GetNodeInfo(localRoot);
        }
        GenericTreeLayouter.SubtreeShape gsn = null;
        GenericTreeLayouter.SubtreeShape sn = GetNodeInfo(localRoot);
        RectangleBase treeBounds = sn.Bounds;
        PiecewiseLinearFunction freeSlot = null;
        double shift = 0;
        int i = 0;
        for (Edge e = localRoot.FirstOutEdge; e != null; e = e.NextOutEdge, i++) {
          GenericTreeLayouter.SubtreeShape cn = GetSubtreeInfo(e.Target);
          // Adds a border segment from the child's connector point to y 0.
          cn.AddSegmentBorders(cn.ConnectorX, cn.ConnectorY, cn.ConnectorX, 0);
          if (freeSlot != null) {
            cn.Move(-freeSlot.MinimumDifferenceTo(cn.GetBorderLine(3)) + minimalNodeDistance, 0.0D);
            freeSlot.ApplyMaximum(cn.GetBorderLine(1));
          } else {
            freeSlot = cn.GetBorderLine(1);
          }

          if (gsn != null) {
            gsn.CopyBorderLinesFrom(cn);
          } else {
            gsn = cn;
          }

          int rim;
          // rim is the index of the middle child, or of the left of the two middle ones: 5
          // children give 2, 4 children give 1.
          if ((localRoot.OutDegree % 2) == 1) {
            rim = (localRoot.OutDegree - 1) / 2;
          } else {
            rim = (localRoot.OutDegree / 2 - 1);
          }

          // With 4 children and connector X values 40 and 60 at indices 1 and 2, shift becomes 40
          // and then (40 + 60) / 2 = 50.
          if (i == rim) {
            shift = cn.ConnectorX;
          } else if (localRoot.OutDegree % 2 == 0 && i == rim + 1) {
            shift += cn.ConnectorX;
            shift *= 0.5;
          }
        }
        // Moves the root so the center of its bounds sits at shift, e.g. a center of 10 and shift
        // 50 move it by 40. Then the children's border lines are merged into the root's shape.
        sn.Move(shift - treeBounds.CenterX, 0);
        sn.CopyBorderLinesFrom(gsn);
        return sn;
      }
    }
  }
}
