/*
 * Routes the edges of a graph as bent polylines that steer around circles placed over the nodes,
 * optionally after a core layouter has placed the nodes. DoLayout validates node sizes and may
 * merge nodes that share a position. It then builds a grid of node circles in Initialize. For each
 * selected edge, RouteEdge relaxes a chain of path points under spring, repulsion and jitter
 * forces, halving the working distance from round to round. Fields such as path, grid, stamp,
 * totalEnergy and the step limits are working state that is valid only between Initialize and
 * Cleanup, and RouteEdge temporarily overwrites minimalDistance. Afterwards merged nodes are
 * undone and self-loops are laid out separately.
 */
using System;
using System.Collections;
namespace zaldaNia.jalsaTro.Layout.Router
{
  public class OrganicEdgeRouter : IDelegatingLayouter
  {
    /// <summary>
    /// Scales the mean-energy threshold in RouteEdge's inner loop: iterations past the minimum
    /// continue while totalEnergy / path.Count is at least 1.2 * (scale + 2), e.g. 3.6 at scale 1.
    /// </summary>
    private const double StepThresholdFactor = 1.2;

    /// <summary>
    /// Spring constant pulling each inner path point toward both of its neighbours in ComputeForce.
    /// </summary>
    private const double SpringStiffness = 3;

    /// <summary>
    /// Optional layouter applied before routing; when null, CanLayout accepts any graph whose node
    /// sizes pass.
    /// </summary>
    private ILayouter coreLayouter;

    /// <summary>
    /// Graph being routed; set by Initialize and cleared by Cleanup.
    /// </summary>
    private LayoutGraph layoutGraph;

    /// <summary>
    /// Box of the graph taken in Initialize; its a and b fields offset every grid index
    /// computation, and c and d are divided among columns and rows.
    /// </summary>
    private zaldaNia.jalsaTro.Util.Geom.caclehkanbe.Double bounds;

    /// <summary>
    /// Kept equal to 2.4 plus the squared Step of every inner path point: ResetSteps sets it and
    /// UpdateStep swaps a point's old square for its new one, so RouteEdge can test the mean
    /// without walking the path.
    /// </summary>
    private double totalEnergy;

    /// <summary>
    /// Buckets of NodeCircle objects indexed [row][column]; a circle is listed in every cell its
    /// bounding square touches, so every scan must skip repeats using stamp.
    /// </summary>
    private ObjectList[][] grid;

    /// <summary>
    /// Working chain of PathPoint objects from the source end to the target end of the edge being
    /// routed; each point stores its own list cell in Cell.
    /// </summary>
    private zaldaNia.jalsaTro.Algorithms.PointPath path;

    /// <summary>
    /// Recycled PathPoint objects; CreatePoint takes from here before allocating.
    /// </summary>
    private zaldaNia.jalsaTro.Algorithms.PointPath pointPool;

    private double minDistanceSquared;

    private double maxDistanceSquared;

    private double cellWidth;

    private double cellHeight;

    private int columnCount;

    private int rowCount;

    /// <summary>
    /// Visit counter, bumped before each grid scan and written into NodeCircle.visitStamp so a
    /// circle listed in several cells is handled once per scan.
    /// </summary>
    private int stamp;

    /// <summary>
    /// Source of the per-axis jitter in ComputeForce, recreated in Initialize with the fixed value
    /// 42.
    /// </summary>
    private zaldaNia.jalsaTro.Algorithms.Util.fppctii random;

    private double initialStep;

    private double maxStep;

    private double minStep;

    /// <summary>
    /// Margin added around a segment's extent when choosing grid cells to scan; SetDistance makes
    /// it 2 * distance + 100.
    /// </summary>
    private double searchRadius;

    /// <summary>
    /// Indices of the current edge's end nodes; circles carrying these indices are never treated as
    /// obstacles.
    /// </summary>
    private int sourceIndex;

    private int targetIndex;

    /// <summary>
    /// Clearance added to node circles and also the working distance of the coarse-to-fine loop;
    /// RouteEdge scales it by powers of two and restores the configured value when an edge is done.
    /// </summary>
    private double minimalDistance;

    /// <summary>
    /// When false, each routed edge first goes through EdgePathHelper.mtrldekcp before RouteEdge
    /// reads its points as the starting path.
    /// </summary>
    private bool usingBends;

    /// <summary>
    /// When true, each selected edge is relaxed without first testing its current path against the
    /// circles.
    /// </summary>
    private bool routingAll;

    /// <summary>
    /// Every NodeCircle of the current layout in insertion order; ShrinkOverlappingCircles walks it
    /// pairwise.
    /// </summary>
    private ObjectList circles;

    /// <summary>
    /// Marks that node sizes have been validated; while it is registered, CanLayout and DoLayout
    /// skip the check.
    /// </summary>
    private static readonly string NodeSizeCheckedDpKey = "y.layout.router.ORGANIC_EDGE_ROUTER_NODE_SIZE_CHECKED_DPKEY";

    /// <summary>
    /// Optional per-edge boolean data; when registered, only edges reading true are routed, and a
    /// map derived from it is handed to the self-loop step.
    /// </summary>
    public static readonly object RouteEdgeDpKey = "y.layout.router.OrganicEdgeRouter.ROUTE_EDGE_DPKEY";

    public OrganicEdgeRouter() : this(10.0)
    {
    }

    /// <summary>
    /// Defaults to true; enables merging of coincident nodes, shrinking of overlapping circles and
    /// dropping of bends that lie close to the previously kept point.
    /// </summary>
    private bool edgeNodeOverlapAllowed = true;

    /// <summary>
    /// The value becomes the clearance around nodes; the parameterless constructor passes 10.
    /// </summary>
    public OrganicEdgeRouter(double minNodeDistance)
    {
      this.minimalDistance = minNodeDistance;
    }

    /// <summary>
    /// Runs the node size check unless the checked key is registered, turning the ArgumentException
    /// for a zero-sized node into false, then defers to the core layouter if one is set.
    /// </summary>
    public virtual bool CanLayout(LayoutGraph graph)
    {
      if (graph.jhnrddgjtljrbas(NodeSizeCheckedDpKey) == null)
      {
        try
        {
          this.CheckNodeSizes(graph);
        }
        catch (System.ArgumentException)
        {
          return false;
        }
      }
      if (coreLayouter == null)
      {
        return true;
      }
      return coreLayouter.AcceptsGraph(graph);
    }

    public virtual bool EdgeNodeOverlapAllowed
    {
      get
      {
        return this.edgeNodeOverlapAllowed;
      }
      set
      {
        this.edgeNodeOverlapAllowed = value;
      }
    }

    /// <summary>
    /// Order matters here: sizes are validated before the core layouter runs, coincident nodes are
    /// merged before Initialize builds circles, edges are routed only after Initialize, and merged
    /// nodes are restored before edgeMap goes to graph.melbhjfaikshsg and self-loops are handled.
    /// </summary>
    public virtual void DoLayout(LayoutGraph graph)
    {
      // Records whether this call registered the checked key, so only a key added here is removed
      // at the end.
      bool nodeSizeCheckAdded = false;
      if (graph.jhnrddgjtljrbas(NodeSizeCheckedDpKey) == null)
      {
        this.CheckNodeSizes(graph);
        // While registered, later CanLayout calls during this layout skip the size check.
        graph.dfkdnmlkqegqlma(NodeSizeCheckedDpKey, zaldaNia.jalsaTro.Algorithms.Util.aeisclmcjdpng.shhrhmgqnnnbcgcnpdtfrrefjl(true));
        nodeSizeCheckAdded = true;
      }
      if (coreLayouter != null)
      {
        coreLayouter.ApplyLayout(graph);
      }
      // edgeMap maps each replacement edge that MergeNodes creates to the original edge it stands
      // for; hider receives those originals and the merged members.
      zaldaNia.jalsaTro.Algorithms.Util.rraifosapk hider = new zaldaNia.jalsaTro.Algorithms.Util.rraifosapk(graph);
      zaldaNia.jalsaTro.Algorithms.IEdgeMap edgeMap = graph.oimdrdfneblet();
      zaldaNia.jalsaTro.Algorithms.rejiofas mergedNodes = null;
      if (this.edgeNodeOverlapAllowed)
      {
        mergedNodes = this.MergeCoincidentNodes(graph, edgeMap, hider);
      }
      // Built fresh for each layout; Initialize fills it through AddNodeCircle.
      circles = new ObjectList(graph.NodeCount);
      zaldaNia.jalsaTro.Algorithms.IDataMapReader routeEdges = null;
      if (this.Initialize(graph))
      {
        routeEdges = graph.jhnrddgjtljrbas(RouteEdgeDpKey);
        for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor cursor = graph.qetabofqmmnpr(); cursor.IsValid; cursor.Next())
        {
          zaldaNia.jalsaTro.Algorithms.Edge edge = cursor.Edge;
          // A missing route map means every edge is routed.
          if (routeEdges == null || routeEdges.GetBool(edge))
          {
            if (!this.usingBends)
            {
              EdgePathHelper.mtrldekcp(graph, edge);
            }
            this.RouteEdge(edge);
            // If the relaxed route turns back by more than a right angle at any bend,
            // EdgePathHelper.mtrldekcp is applied to the edge again.
            if (this.HasBackwardTurn(graph.GetPath(edge)))
            {
              EdgePathHelper.mtrldekcp(graph, edge);
            }
          }
        }
        // Drops the graph, path, grid and pool references; circles stays until the next DoLayout
        // replaces it.
        this.Cleanup();
      }
      if (this.edgeNodeOverlapAllowed)
      {
        this.RestoreMergedNodes(mergedNodes, graph, edgeMap, hider);
      }
      graph.melbhjfaikshsg(edgeMap);
      // Self-loops get rounded routes from a separate layouter; with a route map, a map derived
      // from it sits under KeepSelfLoopLayoutDpKey only for the duration of that call.
      SelfLoopLayouter selfLoopLayouter = new SelfLoopLayouter();
      selfLoopLayouter.LoopStyle = EdgeStyle.Rounded;
      if (routeEdges != null)
      {
        graph.dfkdnmlkqegqlma(SelfLoopLayouter.KeepSelfLoopLayoutDpKey, zaldaNia.jalsaTro.Algorithms.Util.aeisclmcjdpng.thcmtfkjlkbmdqqrkeeskglbb(routeEdges));
      }
      selfLoopLayouter.DoLayout(graph);
      if (routeEdges != null)
      {
        graph.jnmkinoqrjhkagoqtf(SelfLoopLayouter.KeepSelfLoopLayoutDpKey);
      }
      if (nodeSizeCheckAdded)
      {
        graph.jnmkinoqrjhkagoqtf(NodeSizeCheckedDpKey);
      }
    }

    /// <summary>
    /// Scans consecutive point triples and converts the Vector2D.tdclm result for the two segment
    /// vectors from radians to degrees; a value strictly between 90 and 270 counts as a backward
    /// turn. Paths of two or fewer points never qualify.
    /// </summary>
    private bool HasBackwardTurn(zaldaNia.jalsaTro.Algorithms.Geometry.Polyline polyline)
    {
      bool result = false;
      zaldaNia.jalsaTro.Algorithms.Geometry.Point2D[] points = polyline.ToArray();
      if (points.Length > 2)
      {
        for (int index = 0; index < points.Length - 2; index++)
        {
          zaldaNia.jalsaTro.Algorithms.Geometry.Point2D first = points[index];
          zaldaNia.jalsaTro.Algorithms.Geometry.Point2D second = points[index + 1];
          zaldaNia.jalsaTro.Algorithms.Geometry.Point2D third = points[index + 2];
          zaldaNia.jalsaTro.Algorithms.Geometry.Vector2D firstVector = new zaldaNia.jalsaTro.Algorithms.Geometry.Vector2D(first, second);
          zaldaNia.jalsaTro.Algorithms.Geometry.Vector2D secondVector = new zaldaNia.jalsaTro.Algorithms.Geometry.Vector2D(second, third);
          double angle = zaldaNia.jalsaTro.Algorithms.Geometry.Vector2D.tdclm(firstVector, secondVector);
          double degrees = angle * 180 / 3.141592653589793;
          if (degrees > 90 && degrees < 270)
          {
            result = true;
            break;
          }
        }
      }
      return result;
    }

    private void CheckNodeSizes(LayoutGraph graph)
    {
      this.CheckNodeSizes(graph, graph);
    }

    /// <summary>
    /// Nodes flagged in the group map go to ValidateGroupNodeSize and all others to
    /// ValidateNodeSize; the first failure throws and ends the scan. Without a group map, a reader
    /// built from false takes its place.
    /// </summary>
    private void CheckNodeSizes(zaldaNia.jalsaTro.Algorithms.IGraphDataProvider dataProvider, ILayoutDataProvider layout)
    {
      zaldaNia.jalsaTro.Algorithms.IDataMapReader groupMap = dataProvider.jhnrddgjtljrbas(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.GroupDpKey);
      if (groupMap == null)
      {
        groupMap = zaldaNia.jalsaTro.Algorithms.Util.aeisclmcjdpng.shhrhmgqnnnbcgcnpdtfrrefjl(false);
      }
      zaldaNia.jalsaTro.Util.IIterator iterator = dataProvider.tdbfjmnsien();
      while (iterator.HasNext)
      {
        object node = iterator.Next();
        if (groupMap.GetBool(node))
        {
          ValidateGroupNodeSize(layout, node);
        }
        else
        {
          ValidateNodeSize(layout, node);
        }
      }
    }

    /// <summary>
    /// Only an exact zero width or height fails; negative or tiny sizes pass.
    /// </summary>
    protected virtual void ValidateNodeSize(ILayoutDataProvider layout, object node)
    {
      INodeLayout nodeLayout = layout.kmdcffqhjgkpg(node);
      if (nodeLayout.Width == 0 || nodeLayout.Height == 0)
      {
        throw new System.ArgumentException("Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
      }
    }

    /// <summary>
    /// Same rule as ValidateNodeSize, kept separate so group nodes can be judged differently by an
    /// override.
    /// </summary>
    protected virtual void ValidateGroupNodeSize(ILayoutDataProvider layout, object node)
    {
      INodeLayout nodeLayout = layout.kmdcffqhjgkpg(node);
      if (nodeLayout.Width == 0 || nodeLayout.Height == 0)
      {
        throw new System.ArgumentException("Graph contains group nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
      }
    }

    /// <summary>
    /// Null means merging was off. After hider.dhddtjghd, the route of every edge at each merged
    /// node is copied onto the original edge stored in edgeMap, and the merged node is then passed
    /// to graph.omatgrfkgg.
    /// </summary>
    private void RestoreMergedNodes(zaldaNia.jalsaTro.Algorithms.rejiofas mergedNodes, LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.IEdgeMap edgeMap, zaldaNia.jalsaTro.Algorithms.Util.rraifosapk hider)
    {
      if (mergedNodes == null)
      {
        return;
      }
      hider.dhddtjghd();
      for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = mergedNodes.Nodes(); nodeCursor.IsValid; nodeCursor.Next())
      {
        zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
        for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = node.qetabofqmmnpr(); edgeCursor.IsValid; edgeCursor.Next())
        {
          zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
          zaldaNia.jalsaTro.Algorithms.Geometry.Polyline edgePath = graph.GetPath(edge);
          zaldaNia.jalsaTro.Algorithms.Edge originalEdge = (zaldaNia.jalsaTro.Algorithms.Edge)edgeMap.Get(edge);
          graph.peifhji(originalEdge, edgePath);
        }
        graph.omatgrfkgg(node);
      }
    }

    /// <summary>
    /// Creates one new node for a group that shares a position. Its size is the largest width and
    /// largest height among members, e.g. 30x20 and 10x40 give 30x40, and it takes the first
    /// member's position. Every edge at a member is recreated with the merged node in that member's
    /// place, keeping its path and mapped back in edgeMap. The original edge and the member are
    /// passed to hider. Groups of fewer than two nodes return null.
    /// </summary>
    private zaldaNia.jalsaTro.Algorithms.Node MergeNodes(zaldaNia.jalsaTro.Algorithms.rejiofas group, LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.IEdgeMap edgeMap, zaldaNia.jalsaTro.Algorithms.Util.rraifosapk hider)
    {
      if (group.Count < 2)
      {
        return null;
      }
      zaldaNia.jalsaTro.Algorithms.Node mergedNode = graph.tpeofjrqdn();
      double width = 0;
      double height = 0;
      for (zaldaNia.jalsaTro.Algorithms.INodeCursor sizeCursor = group.Nodes(); sizeCursor.IsValid; sizeCursor.Next())
      {
        zaldaNia.jalsaTro.Algorithms.Node groupNode = sizeCursor.Node;
        width = System.Math.Max(width, graph.aqqlphgj(groupNode));
        height = System.Math.Max(height, graph.lksofokrf(groupNode));
      }
      graph.ngffehq(mergedNode, width, height);
      graph.qdmskahie(mergedNode, graph.llidgjmdj(group.FirstNode()));
      for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = group.Nodes(); nodeCursor.IsValid; nodeCursor.Next())
      {
        zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
        for (zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = node.qetabofqmmnpr(); edgeCursor.IsValid; edgeCursor.Next())
        {
          zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
          zaldaNia.jalsaTro.Algorithms.Geometry.Polyline edgePath = graph.GetPath(edge);
          zaldaNia.jalsaTro.Algorithms.Edge replacement;
          if (edge.Source == node)
          {
            replacement = graph.CreateEdge(mergedNode, edge.Target);
          }
          else
          {
            replacement = graph.CreateEdge(edge.Source, mergedNode);
          }
          graph.peifhji(replacement, edgePath);
          edgeMap.Set(replacement, edge);
          hider.ihpc(edge);
        }
        hider.ihpc(node);
      }
      return mergedNode;
    }

    /// <summary>
    /// Sorting by X and then Y puts nodes with equal positions next to each other, so one sweep
    /// finds each run and merges runs of two or more. E.g. positions (0,0), (0,0), (5,1) give one
    /// merged pair and a single node. The result holds the merged nodes and is empty for graphs
    /// with fewer than two nodes.
    /// </summary>
    private zaldaNia.jalsaTro.Algorithms.rejiofas MergeCoincidentNodes(LayoutGraph graph, zaldaNia.jalsaTro.Algorithms.IEdgeMap edgeMap, zaldaNia.jalsaTro.Algorithms.Util.rraifosapk hider)
    {
      zaldaNia.jalsaTro.Algorithms.rejiofas mergedNodes = new zaldaNia.jalsaTro.Algorithms.rejiofas();
      if (graph.NodeCount < 2)
      {
        return mergedNodes;
      }
      zaldaNia.jalsaTro.Algorithms.Node[] nodes = graph.elcdqkjaafif();
      zaldaNia.jalsaTro.Algorithms.Util.jomflltdoib.Sort(nodes, new OrganicEdgeRouter.PositionComparer(graph));
      zaldaNia.jalsaTro.Algorithms.Geometry.Point2D groupPosition = graph.llidgjmdj(nodes[0]);
      zaldaNia.jalsaTro.Algorithms.rejiofas group = new zaldaNia.jalsaTro.Algorithms.rejiofas(nodes[0]);
      for (int index = 1; index < nodes.Length; index++)
      {
        zaldaNia.jalsaTro.Algorithms.Node node = nodes[index];
        zaldaNia.jalsaTro.Algorithms.Geometry.Point2D position = graph.llidgjmdj(node);
        // Equality is exact, so nodes a fraction apart stay separate.
        if (groupPosition.Equals(position))
        {
          group.Add(node);
        }
        else
        {
          if (group.Count > 1)
          {
            zaldaNia.jalsaTro.Algorithms.Node mergedNode = this.MergeNodes(group, graph, edgeMap, hider);
            mergedNodes.Add(mergedNode);
          }
          groupPosition = position;
          group.Clear();
          group.Add(node);
        }
      }
      // Flushes the run still open after the last node.
      if (group.Count > 1)
      {
        mergedNodes.Add(this.MergeNodes(group, graph, edgeMap, hider));
      }
      return mergedNodes;
    }

    /// <summary>
    /// Builds a uniform grid of about 1 + N cells over the graph's box, shaped by the ratio of
    /// bounds.c to bounds.d. It then places a circle over each node and sets the distance-dependent
    /// step parameters. Must run before RouteEdge.
    /// </summary>
    private bool Initialize(LayoutGraph graph)
    {
      this.layoutGraph = graph;
      this.path = new zaldaNia.jalsaTro.Algorithms.PointPath();
      this.pointPool = new zaldaNia.jalsaTro.Algorithms.PointPath();
      this.bounds = new zaldaNia.jalsaTro.Util.Geom.caclehkanbe.Double();
      zaldaNia.jalsaTro.Util.Geom.Rectangle box = graph.afsnfmjapbjckg();
      this.bounds.liqfokri(box.a, box.b, box.d, box.c);
      this.random = new zaldaNia.jalsaTro.Algorithms.Util.fppctii(42L);
      // Columns come from the ceiling of sqrt(1 + N) * c / d, and rows from the ceiling of
      // cellCount / columns, each at least 1; e.g. 8 nodes with equal c and d give a ceiling of 3
      // for columns, then 9 / 3 = 3 for rows.
      int cellCount = 1 + graph.N;
      this.columnCount = System.Math.Max(1, DoubleUtil.a(System.Math.Ceiling(System.Math.Sqrt((double)cellCount) * this.bounds.c / this.bounds.d)));
      this.rowCount = System.Math.Max(1, DoubleUtil.a(System.Math.Ceiling((double)cellCount / (double)this.columnCount)));
      this.cellWidth = this.bounds.c / this.columnCount;
      this.cellHeight = this.bounds.d / this.rowCount;
      this.grid = (ObjectList[][])DoubleUtil.a(typeof(ObjectList), this.rowCount, this.columnCount);
      // Starting capacity per cell uses integer division, e.g. 100 nodes on a 3 by 4 grid give 5 +
      // 100 / 48 = 7.
      int capacity = 5 + graph.N / (4 * this.rowCount * this.columnCount);
      for (int row = this.rowCount - 1; row >= 0; row--)
      {
        ObjectList[] cells = this.grid[row];
        for (int column = this.columnCount - 1; column >= 0; column--)
        {
          cells[column] = new ObjectList(capacity);
        }
      }
      for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
      {
        zaldaNia.jalsaTro.Algorithms.Node node = nodeCursor.Node;
        INodeLayout nodeLayout = graph.kmdcffqhjgkpg(node);
        this.AddNodeCircle(node.Index, nodeLayout.X, nodeLayout.Y, nodeLayout.Width, nodeLayout.Height, this.minimalDistance);
      }
      // Shrinking runs after all circles are in the grid, so each circle stays listed in the cells
      // of its larger starting radius and scans still find it.
      if (this.edgeNodeOverlapAllowed)
      {
        this.ShrinkOverlappingCircles();
      }
      this.SetDistance(this.minimalDistance);
      this.stamp = 0;
      return graph != null;
    }

    /// <summary>
    /// For every pair whose centers are closer than their starting radii plus 3, both starting
    /// radii are scaled by distance / required, and each circle keeps the smaller of its current
    /// and scaled radius, so the tightest neighbour wins. E.g. radii 35 and 25 with centers 50
    /// apart give factor 50/63, about 27.8 and 19.8. Coincident centers shrink both radii to 0.
    /// </summary>
    private void ShrinkOverlappingCircles()
    {
      for (int first = 0; first < circles.Count; first++)
      {
        OrganicEdgeRouter.NodeCircle firstCircle = (OrganicEdgeRouter.NodeCircle)circles.Get(first);
        for (int second = first + 1; second < circles.Count; second++)
        {
          OrganicEdgeRouter.NodeCircle secondCircle = (OrganicEdgeRouter.NodeCircle)circles.Get(second);
          double distance = zaldaNia.jalsaTro.Algorithms.Geometry.Point2D.fannjaeq(firstCircle.CenterX, firstCircle.CenterY, secondCircle.CenterX, secondCircle.CenterY);
          double requiredDistance = firstCircle.previousRadius + secondCircle.previousRadius + 3;
          if (distance < requiredDistance)
          {
            double factor = distance / requiredDistance;
            double firstRadius = firstCircle.previousRadius * factor;
            double secondRadius = secondCircle.previousRadius * factor;
            firstCircle.Radius = System.Math.Min(firstCircle.Radius, firstRadius);
            secondCircle.Radius = System.Math.Min(secondCircle.Radius, secondRadius);
          }
        }
      }
    }

    /// <summary>
    /// The radius is half the node's diagonal plus the clearance, centered on the node, with mass
    /// 2; e.g. a 30 by 40 node with distance 10 gives radius 35.
    /// </summary>
    private void AddNodeCircle(int index, double x, double y, double width, double height, double distance)
    {
      double radius = System.Math.Sqrt(width * width + height * height) * 0.5 + distance;
      OrganicEdgeRouter.NodeCircle circle = new OrganicEdgeRouter.NodeCircle(index, x + width / 2, y + height / 2, radius, 2);
      this.circles.Add(circle);
      this.AddToGrid(circle);
    }

    /// <summary>
    /// Lists the circle in every cell overlapped by its bounding square, with indices clamped to
    /// the grid.
    /// </summary>
    private void AddToGrid(OrganicEdgeRouter.NodeCircle circle)
    {
      int minColumn = System.Math.Max(0, DoubleUtil.a((circle.CenterX - circle.Radius - this.bounds.a) / this.cellWidth));
      int minRow = System.Math.Max(0, DoubleUtil.a((circle.CenterY - circle.Radius - this.bounds.b) / this.cellHeight));
      int maxColumn = System.Math.Min(this.columnCount - 1, DoubleUtil.a((circle.CenterX + circle.Radius - this.bounds.a) / this.cellWidth));
      int maxRow = System.Math.Min(this.rowCount - 1, DoubleUtil.a((circle.CenterY + circle.Radius - this.bounds.b) / this.cellHeight));
      for (int row = minRow; row <= maxRow; row++)
      {
        ObjectList[] cells = this.grid[row];
        for (int column = minColumn; column <= maxColumn; column++)
        {
          cells[column].Add(circle);
        }
      }
    }

    /// <summary>
    /// Scans the cells around the segment, widened by searchRadius, and reports whether any circle
    /// other than those of the end nodes contains an endpoint or lies across the segment's
    /// interior. E.g. for segment (0,0)-(100,0) and a circle at (50,10) with radius 15, the
    /// projection is 50 and the perpendicular distance 10 &lt; 15, so the result is true.
    /// </summary>
    private bool IntersectsObstacle(double x1, double y1, double x2, double y2, int sourceId, int targetId)
    {
      double dx = x2 - x1;
      double dy = y2 - y1;
      double length = System.Math.Sqrt(dx * dx + dy * dy);
      int minColumn = DoubleUtil.a(System.Math.Floor((System.Math.Min(x1, x2) - this.bounds.a - this.searchRadius) / this.cellWidth));
      int minRow = DoubleUtil.a(System.Math.Floor((System.Math.Min(y1, y2) - this.bounds.b - this.searchRadius) / this.cellHeight));
      // The + 1 lets the exclusive upper bound cover the last touched cell; all four bounds are
      // then clamped to the grid.
      int maxColumn = DoubleUtil.a(System.Math.Floor((System.Math.Max(x1, x2) - this.bounds.a + this.searchRadius) / this.cellWidth)) + 1;
      int maxRow = DoubleUtil.a(System.Math.Floor((System.Math.Max(y1, y2) - this.bounds.b + this.searchRadius) / this.cellHeight)) + 1;
      minColumn = System.Math.Max(0, minColumn);
      minRow = System.Math.Max(0, minRow);
      maxColumn = System.Math.Min(maxColumn, this.grid[0].Length);
      maxRow = System.Math.Min(maxRow, this.grid.Length);
      // A new stamp makes circles listed in several cells get tested once.
      this.stamp++;
      for (int row = minRow; row < maxRow; row++)
      {
        ObjectList[] cells = this.grid[row];
        for (int column = minColumn; column < maxColumn; column++)
        {
          ObjectList cell = cells[column];
          for (int index = cell.Count - 1; index >= 0; index--)
          {
            OrganicEdgeRouter.NodeCircle circle = (OrganicEdgeRouter.NodeCircle)cell.Get(index);
            if (circle.visitStamp == this.stamp)
            {
              continue;
            }
            circle.visitStamp = this.stamp;
            if (circle.Index == sourceId || circle.Index == targetId)
            {
              continue;
            }
            double relativeX = circle.CenterX - x1;
            double relativeY = circle.CenterY - y1;
            // projection is the distance along the segment from (x1,y1) to the foot of the
            // perpendicular from the center; offset is the vector from that foot to the center.
            double projection = (relativeX * dx + relativeY * dy) / length;
            double factor = -projection / length;
            double offsetX = relativeX + factor * dx;
            double offsetY = relativeY + factor * dy;
            double distance = System.Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
            // A center farther than the radius from the infinite line cannot touch the segment.
            if (distance > circle.Radius)
            {
              continue;
            }
            double startDistance = System.Math.Sqrt(relativeX * relativeX + relativeY * relativeY);
            if (startDistance < circle.Radius)
            {
              return true;
            }
            double endX = circle.CenterX - x2;
            double endY = circle.CenterY - y2;
            double endDistance = System.Math.Sqrt(endX * endX + endY * endY);
            if (endDistance < circle.Radius)
            {
              return true;
            }
            if (projection >= 0 && projection < length && distance < circle.Radius)
            {
              return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Derives step sizes and the search radius from one distance and overwrites minimalDistance;
    /// e.g. 10 gives initialStep 2, maxStep 6 and searchRadius 120.
    /// </summary>
    private void SetDistance(double distance)
    {
      this.initialStep = 1.5 + distance * 0.05;
      this.minimalDistance = distance;
      this.maxStep = distance * 0.6;
      this.minStep = 0.1;
      this.maxDistanceSquared = 2 * distance;
      this.maxDistanceSquared = this.maxDistanceSquared * this.maxDistanceSquared;
      this.minDistanceSquared = 0.5 * distance;
      this.minDistanceSquared = this.minDistanceSquared * this.minDistanceSquared;
      this.searchRadius = 2 * distance + 100;
    }

    private void Cleanup()
    {
      this.layoutGraph = null;
      this.path = null;
      this.grid = null;
      this.pointPool = null;
    }

    /// <summary>
    /// Builds the start path target-first, from source point through kept bends to target point,
    /// and relaxes it only if routingAll is set or a segment hits a circle. Relaxation starts at 64
    /// times the clearance and subdivides until the path has at least 8 points or the factor
    /// reaches 1. It then runs rounds that halve the distance again, moving only inner points,
    /// which finally become the edge's bends.
    /// </summary>
    private void RouteEdge(zaldaNia.jalsaTro.Algorithms.Edge edge)
    {
      zaldaNia.jalsaTro.Algorithms.Node source = edge.Source;
      zaldaNia.jalsaTro.Algorithms.Node target = edge.Target;
      this.sourceIndex = source.Index;
      this.targetIndex = target.Index;
      IEdgeLayout edgeLayout = this.layoutGraph.sahfrgpdbngso(edge);
      this.path.Clear();
      zaldaNia.jalsaTro.Algorithms.Geometry.Point2D offset = edgeLayout.TargetPoint;
      INodeLayout nodeLayout = this.layoutGraph.kmdcffqhjgkpg(target);
      // End points are node centers shifted by the offsets stored in the edge layout.
      zaldaNia.jalsaTro.Algorithms.Geometry.Point2D targetPoint = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(nodeLayout.X + nodeLayout.Width * 0.5 + offset.a, nodeLayout.Y + nodeLayout.Height * 0.5 + offset.b);
      offset = edgeLayout.SourcePoint;
      nodeLayout = this.layoutGraph.kmdcffqhjgkpg(source);
      zaldaNia.jalsaTro.Algorithms.Geometry.Point2D sourcePoint = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(nodeLayout.X + nodeLayout.Width * 0.5 + offset.a, nodeLayout.Y + nodeLayout.Height * 0.5 + offset.b);
      int level = 6;
      double baseDistance = this.minimalDistance;
      // Starts coarse at 2^6 = 64 times the clearance, e.g. 640 for clearance 10.
      this.minimalDistance = baseDistance * (1 << level);
      this.SetDistance(this.minimalDistance);
      this.totalEnergy = 0;
      OrganicEdgeRouter.PathPoint point = this.CreatePoint(targetPoint.a, targetPoint.b);
      point.Cell = this.path.AddLast(point);
      if (edgeLayout.PointCount() > 0)
      {
        zaldaNia.jalsaTro.Algorithms.Geometry.Point2D lastAdded = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(targetPoint.a, targetPoint.b);
        for (int index = edgeLayout.PointCount() - 1; index >= 0; index--)
        {
          zaldaNia.jalsaTro.Algorithms.Geometry.Point2D bend = edgeLayout.GetPoint(index);
          // Bends are visited from the target end; with overlap allowed, a bend closer than
          // baseDistance + 20 to the last kept point is dropped, e.g. within 30 for clearance 10.
          if (!this.edgeNodeOverlapAllowed || zaldaNia.jalsaTro.Algorithms.Geometry.Point2D.fannjaeq(lastAdded, bend) >= baseDistance + 20)
          {
            point = this.CreatePoint(bend.a, bend.b);
            point.Cell = this.path.AddFirst(point);
            lastAdded = bend;
          }
        }
      }
      point = this.CreatePoint(sourcePoint.a, sourcePoint.b);
      point.Cell = this.path.AddFirst(point);
      bool needsRouting = false;
      if (this.routingAll)
      {
        needsRouting = true;
      }
      else
      {
        zaldaNia.jalsaTro.Algorithms.CellCursor lastCell = this.path.LastCell;
        for (zaldaNia.jalsaTro.Algorithms.CellCursor cell = this.path.FirstCell; cell != lastCell; cell = cell.qnng())
        {
          OrganicEdgeRouter.PathPoint start = (OrganicEdgeRouter.PathPoint)cell.Info;
          OrganicEdgeRouter.PathPoint end = (OrganicEdgeRouter.PathPoint)cell.qnng().Info;
          needsRouting = this.IntersectsObstacle(start.X, start.Y, end.X, end.Y, this.sourceIndex, this.targetIndex);
          if (needsRouting)
          {
            break;
          }
        }
      }
      if (needsRouting)
      {
        // Halves the distance and subdivides until at least 8 points exist; e.g. a single 300-long
        // segment with clearance 10 gets 1 point at 160, 2 more at 80 and 4 more at 40, stopping
        // at level 2 with 9 points.
        while (this.path.Count < 8 && level > 0)
        {
          level--;
          this.minimalDistance = baseDistance * (1 << level);
          this.SetDistance(this.minimalDistance);
          this.Subdivide(this.minimalDistance);
        }
        OrganicEdgeRouter.Force force = new OrganicEdgeRouter.Force();
        this.ResetSteps(this.initialStep);
        // scale starts at the level reached, at least 1, and rounds continue while baseDistance *
        // 2^scale exceeds max(10, 0.2 * baseDistance); continuing the example, level 2 gives
        // rounds at distance 40 and then 20, and stops since 10 is not above 10.
        int scale = System.Math.Max(level, 1);
        bool firstRound = true;
        double minimalScale = System.Math.Max(10, baseDistance * 0.2);
        while (baseDistance * (1 << scale) > minimalScale && scale >= 0)
        {
          // The first round reuses the distance and subdivision reached above; each later round
          // refines at the current scale before it is decremented.
          if (!firstRound)
          {
            this.minimalDistance = baseDistance * (1 << scale);
            this.SetDistance(this.minimalDistance);
            this.Subdivide(this.minimalDistance);
            this.ResetSteps(this.initialStep);
          }
          firstRound = false;
          scale--;
          int maxIterations = 150 - scale * 20;
          int minIterations = 30;
          // Short-circuit evaluation makes the first 30 iterations always run without consuming
          // maxIterations; after that, up to 150 - 20 * scale more run while the mean energy per
          // point stays at or above 1.2 * (scale + 2).
          while (minIterations-- > 0 || (maxIterations-- > 0 && this.totalEnergy / this.path.Count >= StepThresholdFactor * (scale + 2)))
          {
            if (this.path.Count > 2)
            {
              zaldaNia.jalsaTro.Algorithms.CellCursor lastCell = this.path.LastCell;
              OrganicEdgeRouter.PathPoint firstPoint = (OrganicEdgeRouter.PathPoint)this.path.FirstCell.Info;
              // The first point only receives repulsion through the += in the second point's
              // ComputeRepulsion, so it must be zeroed here. Every later point is overwritten by
              // its own call before the next point adds to it, which is why the calls go forward.
              firstPoint.ForceX = firstPoint.ForceY = firstPoint.Drag = 0;
              for (zaldaNia.jalsaTro.Algorithms.CellCursor cell = this.path.FirstCell.qnng(); cell != null; cell = cell.qnng())
              {
                OrganicEdgeRouter.PathPoint current = (OrganicEdgeRouter.PathPoint)cell.Info;
                this.ComputeRepulsion(current);
              }
              // All forces and step sizes are computed before any point moves, so every point sees
              // the same positions; the two end points never move.
              for (zaldaNia.jalsaTro.Algorithms.CellCursor cell = this.path.FirstCell.qnng(); cell != lastCell; cell = cell.qnng())
              {
                OrganicEdgeRouter.PathPoint current = (OrganicEdgeRouter.PathPoint)cell.Info;
                double magnitude = this.ComputeForce(current, force);
                this.UpdateStep(current, force, magnitude);
              }
              for (zaldaNia.jalsaTro.Algorithms.CellCursor cell = this.path.FirstCell.qnng(); cell != lastCell; cell = cell.qnng())
              {
                OrganicEdgeRouter.PathPoint current = (OrganicEdgeRouter.PathPoint)cell.Info;
                this.MovePoint(current);
              }
            }
            // With only end points there is nothing to move, so the round ends once the minimum
            // iterations pass.
            if (this.path.Count < 3)
            {
              maxIterations = 0;
            }
          }
        }
      }
      // Only inner points become bends; the end points come from the node layouts and offsets.
      edgeLayout.ClearPoints();
      if (this.path.Count > 2)
      {
        this.RemoveCollinearPoints();
        zaldaNia.jalsaTro.Algorithms.CellCursor lastCell = this.path.LastCell;
        for (zaldaNia.jalsaTro.Algorithms.CellCursor cell = this.path.FirstCell.qnng(); cell != lastCell; cell = cell.qnng())
        {
          OrganicEdgeRouter.PathPoint bendPoint = (OrganicEdgeRouter.PathPoint)cell.Info;
          edgeLayout.AddPoint(bendPoint.X, bendPoint.Y);
        }
      }
      this.ReleasePoints();
      // Undoes the scaling that SetDistance left behind, so the configured clearance is back in
      // place for the next edge.
      this.minimalDistance = baseDistance;
    }

    /// <summary>
    /// Walks triples (first, middle, next) and removes middle when next lies within sqrt(0.25) =
    /// 0.5 of the line through first and middle; after a removal first stays as the anchor, so long
    /// straight runs collapse into one segment. E.g. for (0,0), (10,0), (20,0.3) the squared offset
    /// is 0.09, so (10,0) goes. The end points are never removed.
    /// </summary>
    private void RemoveCollinearPoints()
    {
      double tolerance = 0.25;
      if (this.path.Count < 3)
      {
        return;
      }
      zaldaNia.jalsaTro.Algorithms.CellCursor cell = this.path.FirstCell;
      OrganicEdgeRouter.PathPoint point = (OrganicEdgeRouter.PathPoint)cell.Info;
      double firstX = point.X;
      double firstY = point.Y;
      cell = cell.qnng();
      point = (OrganicEdgeRouter.PathPoint)cell.Info;
      double middleX = point.X;
      double middleY = point.Y;
      cell = cell.qnng();
      while (cell != null)
      {
        point = (OrganicEdgeRouter.PathPoint)cell.Info;
        double directionX = middleX - firstX;
        double directionY = middleY - firstY;
        double nextX = point.X;
        double nextY = point.Y;
        double relativeX = nextX - firstX;
        double relativeY = nextY - firstY;
        double factor = -(relativeX * directionX + relativeY * directionY) / (directionX * directionX + directionY * directionY);
        double offsetX = relativeX + factor * directionX;
        double offsetY = relativeY + factor * directionY;
        if (offsetX * offsetX + offsetY * offsetY < tolerance)
        {
          // The cell before the current one holds middle; its point returns to the pool.
          this.ReleasePoint((OrganicEdgeRouter.PathPoint)this.path.RemoveCell(cell.tapt()));
          middleX = nextX;
          middleY = nextY;
        }
        else
        {
          firstX = middleX;
          firstY = middleY;
          middleX = nextX;
          middleY = nextY;
        }
        cell = cell.qnng();
      }
    }

    /// <summary>
    /// Reuses a pooled point after Reset; the caller must set Cell after inserting the point into
    /// path.
    /// </summary>
    private OrganicEdgeRouter.PathPoint CreatePoint(double x, double y)
    {
      if (this.pointPool.Count > 0)
      {
        OrganicEdgeRouter.PathPoint point = (OrganicEdgeRouter.PathPoint)this.pointPool.Pop();
        point.Reset();
        point.X = x;
        point.Y = y;
        return point;
      }
      return new OrganicEdgeRouter.PathPoint(x, y);
    }

    private void ReleasePoint(OrganicEdgeRouter.PathPoint point)
    {
      this.pointPool.Push(point);
    }

    /// <summary>
    /// Hands every point still on the path to pointPool through idfpaf once an edge is finished.
    /// </summary>
    private void ReleasePoints()
    {
      this.pointPool.idfpaf(this.path);
    }

    /// <summary>
    /// Gives every inner point a fresh state with a common step and resets totalEnergy to match;
    /// e.g. 9 points with step 2 give 2.4 + 7 * 4 = 30.4, a mean of about 3.4.
    /// </summary>
    private void ResetSteps(double step)
    {
      zaldaNia.jalsaTro.Algorithms.CellCursor lastCell = this.path.LastCell;
      zaldaNia.jalsaTro.Algorithms.CellCursor cell = this.path.FirstCell.qnng();
      while (cell != lastCell)
      {
        OrganicEdgeRouter.PathPoint point = (OrganicEdgeRouter.PathPoint)cell.Info;
        point.Reset();
        point.Step = step;
        cell = cell.qnng();
      }
      this.totalEnergy = 2.4 + (this.path.Count - 2) * (step * step);
    }

    /// <summary>
    /// Splits each segment longer than maxLength; new points go before the current cell, so the
    /// walk continues from the original next cell and never revisits them.
    /// </summary>
    private void Subdivide(double maxLength)
    {
      zaldaNia.jalsaTro.Algorithms.CellCursor cell = this.path.FirstCell.qnng();
      while (cell != null)
      {
        this.SubdivideSegment((OrganicEdgeRouter.PathPoint)cell.tapt().Info, (OrganicEdgeRouter.PathPoint)cell.Info, maxLength);
        cell = cell.qnng();
      }
    }

    /// <summary>
    /// Inserts ceil(length / maxLength) - 1 evenly spaced points, at most 10; e.g. length 75 and
    /// maxLength 20 give 3 points 18.75 apart. Beyond 11 * maxLength the pieces stay longer than
    /// maxLength.
    /// </summary>
    private void SubdivideSegment(OrganicEdgeRouter.PathPoint start, OrganicEdgeRouter.PathPoint end, double maxLength)
    {
      double dx = end.X - start.X;
      double dy = end.Y - start.Y;
      double length = System.Math.Sqrt(dx * dx + dy * dy);
      if (length > maxLength)
      {
        int count = System.Math.Min(10, DoubleUtil.a(System.Math.Ceiling(length / maxLength)) - 1);
        double stepX = dx / (count + 1);
        double stepY = dy / (count + 1);
        double x = start.X + stepX;
        double y = start.Y + stepY;
        for (int index = 0; index < count; index++)
        {
          OrganicEdgeRouter.PathPoint point = this.CreatePoint(x, y);
          point.Cell = this.path.InsertBefore(point, end.Cell);
          x += stepX;
          y += stepY;
        }
      }
    }

    /// <summary>
    /// Computes the push of nearby circles on the segment from the previous point to this one. The
    /// total is assigned to this point and added to the previous point, so each inner point ends up
    /// with the sum over its two segments. A segment shorter than 1e-6 contributes nothing and
    /// leaves this point's force at zero.
    /// </summary>
    private void ComputeRepulsion(OrganicEdgeRouter.PathPoint point)
    {
      this.stamp++;
      OrganicEdgeRouter.PathPoint previous = (OrganicEdgeRouter.PathPoint)point.Cell.tapt().Info;
      double forceX, forceY;
      forceX = forceY = 0;
      double segmentX = point.X - previous.X;
      double segmentY = point.Y - previous.Y;
      double length = System.Math.Sqrt(segmentX * segmentX + segmentY * segmentY);
      if (length > 1e-006)
      {
        double inverseLength = 1 / length;
        double directionX = segmentX * inverseLength;
        double directionY = segmentY * inverseLength;
        int minColumn = DoubleUtil.a(System.Math.Floor((System.Math.Min(point.X, previous.X) - this.bounds.a - this.searchRadius) / this.cellWidth));
        int minRow = DoubleUtil.a(System.Math.Floor((System.Math.Min(point.Y, previous.Y) - this.bounds.b - this.searchRadius) / this.cellHeight));
        int maxColumn = DoubleUtil.a(System.Math.Floor((System.Math.Max(point.X, previous.X) - this.bounds.a + this.searchRadius) / this.cellWidth)) + 1;
        int maxRow = DoubleUtil.a(System.Math.Floor((System.Math.Max(point.Y, previous.Y) - this.bounds.b + this.searchRadius) / this.cellHeight)) + 1;
        minColumn = System.Math.Max(0, minColumn);
        minRow = System.Math.Max(0, minRow);
        maxColumn = System.Math.Min(maxColumn, this.grid[0].Length);
        maxRow = System.Math.Min(maxRow, this.grid.Length);
        for (int row = minRow; row < maxRow; row++)
        {
          ObjectList[] cells = this.grid[row];
          for (int column = minColumn; column < maxColumn; column++)
          {
            ObjectList gridCell = cells[column];
            for (int index = gridCell.Count - 1; index >= 0; index--)
            {
              OrganicEdgeRouter.NodeCircle circle = (OrganicEdgeRouter.NodeCircle)gridCell.Get(index);
              if (circle.visitStamp == this.stamp)
              {
                continue;
              }
              circle.visitStamp = this.stamp;
              if (circle.Index == this.sourceIndex || circle.Index == this.targetIndex)
              {
                continue;
              }
              double fromPreviousX = circle.CenterX - previous.X;
              double fromPreviousY = circle.CenterY - previous.Y;
              double previousDistance = System.Math.Sqrt(fromPreviousX * fromPreviousX + fromPreviousY * fromPreviousY);
              double fromPointX = circle.CenterX - point.X;
              double fromPointY = circle.CenterY - point.Y;
              double pointDistance = System.Math.Sqrt(fromPointX * fromPointX + fromPointY * fromPointY);
              // Skips circles clearly out of reach of a short segment; long segments test every
              // circle in range.
              if (length < this.searchRadius && previousDistance > this.searchRadius + circle.Radius && pointDistance > this.searchRadius + circle.Radius)
              {
                continue;
              }
              // projection is measured from previous along the segment, offset runs from its foot
              // to the center, and normal points from the center toward the line, falling back to
              // the segment's perpendicular when the center lies on the line.
              double projection = (fromPreviousX * segmentX + fromPreviousY * segmentY) / length;
              double factor = -projection / length;
              double offsetX = fromPreviousX + factor * segmentX;
              double offsetY = fromPreviousY + factor * segmentY;
              double distance = System.Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
              double normalX, normalY;
              if (distance != 0)
              {
                double scale = -1 / distance;
                normalX = offsetX * scale;
                normalY = offsetY * scale;
              }
              else
              {
                normalX = directionY;
                normalY = -directionX;
                distance = 1e-005;
              }
              double shrink = 0.999999;
              double start;
              if (!(distance > 0))
              {
                distance = 1e-007 * (distance + circle.Radius);
                start = -projection;
              }
              else if (projection < 0)
              {
                // Beyond an end, the coordinates of that end relative to the center are scaled by
                // 1 - radius / distance, which measures from the circle's nearest rim point;
                // inside the circle a factor of 1e-6 remains instead, giving a very strong push.
                if (circle.Radius < previousDistance)
                {
                  start = -projection + projection * circle.Radius / previousDistance;
                  distance *= 1 - circle.Radius / previousDistance;
                }
                else
                {
                  start = -projection + projection * shrink;
                  distance *= 1 - shrink;
                }
              }
              else if (projection > length)
              {
                if (circle.Radius < pointDistance)
                {
                  start = -projection + (projection - length) * circle.Radius / pointDistance;
                  distance *= 1 - circle.Radius / pointDistance;
                }
                else
                {
                  start = -projection + (projection - length) * shrink;
                  distance *= 1 - shrink;
                }
              }
              else
              {
                // Beside the segment, the perpendicular gap is measured from the rim, or shrunk to
                // a millionth when the line crosses the circle.
                start = -projection;
                if (circle.Radius < distance)
                {
                  distance -= circle.Radius;
                }
                else
                {
                  distance *= 1 - shrink;
                }
              }
              double end = start + length;
              double distanceSquared = distance * distance;
              double startSquared = start * start;
              double endSquared = end * end;
              double startDistance = System.Math.Sqrt(startSquared + distanceSquared);
              double endDistance = System.Math.Sqrt(endSquared + distanceSquared);
              // These are the closed-form integrals of an inverse-square push of strength Mass
              // along the segment, with s = start and e = end as along-segment coordinates and h =
              // distance: tangential Mass * (1/sqrt(s*s+h*h) - 1/sqrt(e*e+h*h)) and normal Mass *
              // (e/(h*sqrt(e*e+h*h)) - s/(h*sqrt(s*s+h*h))). Since e > s, the normal part is
              // positive and points away from the circle.
              double tangentialForce = circle.Mass * (1 / startDistance - 1 / endDistance);
              double normalForce = circle.Mass * (distance * (end / (distanceSquared * endDistance) - start / (distanceSquared * startDistance)));
              forceX += directionX * tangentialForce + normalX * normalForce;
              forceY += directionY * tangentialForce + normalY * normalForce;
            }
          }
        }
        previous.ForceX += forceX;
        previous.ForceY += forceY;
      }
      point.ForceX = forceX;
      point.ForceY = forceY;
    }

    /// <summary>
    /// Sums springs of stiffness 3 toward both neighbours, the repulsion stored on the point and
    /// per-axis jitter from random.pmbsrjfqok(-0.5, 0.5). It writes the result into the shared
    /// force object and returns its length. E.g. neighbours (0,0) and (20,0) around (10,5) give a
    /// spring force of (0,-30).
    /// </summary>
    private double ComputeForce(OrganicEdgeRouter.PathPoint point, OrganicEdgeRouter.Force force)
    {
      double forceX;
      double forceY;
      OrganicEdgeRouter.PathPoint previous = (OrganicEdgeRouter.PathPoint)point.Cell.tapt().Info;
      double toPreviousX = previous.X - point.X;
      double toPreviousY = previous.Y - point.Y;
      double previousStiffness = SpringStiffness;
      forceX = toPreviousX * previousStiffness;
      forceY = toPreviousY * previousStiffness;
      OrganicEdgeRouter.PathPoint next = (OrganicEdgeRouter.PathPoint)point.Cell.qnng().Info;
      double toNextX = next.X - point.X;
      double toNextY = next.Y - point.Y;
      double nextStiffness = SpringStiffness;
      forceX += toNextX * nextStiffness;
      forceY += toNextY * nextStiffness;
      forceX += point.ForceX;
      forceY += point.ForceY;
      forceX += this.random.pmbsrjfqok(-0.5, 0.5);
      forceY += this.random.pmbsrjfqok(-0.5, 0.5);
      force.ForceX = forceX;
      force.ForceY = forceY;
      return System.Math.Sqrt(forceX * forceX + forceY * forceY);
    }

    /// <summary>
    /// Adapts the step from the cosine between this force and the previous one: when the cosine has
    /// the same sign as the previous cosine kept in Stiffness, the step changes by 0.45 * cosine,
    /// otherwise by 0.15 * cosine. It is then clamped to [minStep, maxStep]. E.g. a steady
    /// direction grows the step by 0.45, a first reversal shrinks it by 0.15 and repeated reversals
    /// shrink it by 0.45. Forces of 1e-5 or less change nothing.
    /// </summary>
    private void UpdateStep(OrganicEdgeRouter.PathPoint point, OrganicEdgeRouter.Force force, double magnitude)
    {
      if (magnitude > 1e-005)
      {
        point.PrevLength = point.Length;
        point.PrevDirX = point.DirX;
        point.PrevDirY = point.DirY;
        point.DirX = force.ForceX;
        point.DirY = force.ForceY;
        point.Length = magnitude;
        double dot = point.DirX * point.PrevDirX + point.DirY * point.PrevDirY;
        // Right after Reset the previous direction is (0, 1e-6) with length 1e-6, so the first
        // cosine is the force's y share and no division by zero occurs.
        double cosine = dot / (point.Length * point.PrevLength);
        totalEnergy -= point.Step * point.Step;
        if (point.Stiffness * cosine > 0)
        {
          point.Step += cosine * 0.45;
        }
        else
        {
          point.Step += cosine * 0.15;
        }
        if (point.Step > maxStep)
        {
          point.Step = maxStep;
        }
        else if (point.Step < this.minStep)
        {
          point.Step = this.minStep;
        }
        totalEnergy += point.Step * point.Step;
        point.Stiffness = cosine;
      }
    }

    /// <summary>
    /// Moves the point Step units along the unit direction (DirX, DirY) / Length; if the last force
    /// was too small to update, the older direction is used again.
    /// </summary>
    private void MovePoint(OrganicEdgeRouter.PathPoint point)
    {
      if (point.Length > 0)
      {
        double factor = point.Step / point.Length;
        if (factor > 0)
        {
          point.X += factor * point.DirX;
          point.Y += factor * point.DirY;
        }
      }
    }

    /// <summary>
    /// Layouter applied at the start of DoLayout; CanLayout also requires it to accept the graph.
    /// </summary>
    public virtual ILayouter CoreLayouter
    {
      get
      {
        return coreLayouter;
      }
      set
      {
        coreLayouter = value;
      }
    }

    /// <summary>
    /// Clearance around nodes; StageWrapper also reads it for its node margin.
    /// </summary>
    public virtual double MinimalDistance
    {
      get
      {
        return this.minimalDistance;
      }
      set
      {
        this.minimalDistance = value;
      }
    }

    /// <summary>
    /// When true, the existing bends seed the starting path as they are.
    /// </summary>
    public virtual bool UsingBends
    {
      get
      {
        return this.usingBends;
      }
      set
      {
        this.usingBends = value;
      }
    }

    /// <summary>
    /// Routes every selected edge even when its current path already clears all circles.
    /// </summary>
    public virtual bool RoutingAll
    {
      get
      {
        return routingAll;
      }
      set
      {
        routingAll = value;
      }
    }

    /// <summary>
    /// Returns a stage bound to this router, which reads the router's clearance at layout time.
    /// </summary>
    public virtual IDelegatingLayouter CreateStage()
    {
      return new OrganicEdgeRouter.StageWrapper(this);
    }

    /// <summary>
    /// Orders nodes by ascending X, then Y, of the position llidgjmdj returns, so equal positions
    /// end up adjacent.
    /// </summary>
    internal class PositionComparer : System.Collections.IComparer
    {
      private LayoutGraph graph;

      internal PositionComparer(LayoutGraph graph)
      {
        this.graph = graph;
      }

      public virtual int Compare(object o1, object o2)
      {
        zaldaNia.jalsaTro.Algorithms.Node first = (zaldaNia.jalsaTro.Algorithms.Node)o1;
        zaldaNia.jalsaTro.Algorithms.Node second = (zaldaNia.jalsaTro.Algorithms.Node)o2;
        zaldaNia.jalsaTro.Algorithms.Geometry.Point2D firstPosition = this.graph.llidgjmdj(first);
        zaldaNia.jalsaTro.Algorithms.Geometry.Point2D secondPosition = this.graph.llidgjmdj(second);
        if (firstPosition.X < secondPosition.X)
        {
          return -1;
        }
        if (firstPosition.X > secondPosition.X)
        {
          return 1;
        }
        if (firstPosition.Y < secondPosition.Y)
        {
          return -1;
        }
        if (firstPosition.Y > secondPosition.Y)
        {
          return 1;
        }
        return 0;
      }
    }

    /// <summary>
    /// Orders circles by descending Radius.
    /// </summary>
    internal class RadiusComparer : System.Collections.IComparer
    {
      public virtual int Compare(object o1, object o2)
      {
        OrganicEdgeRouter.NodeCircle first = (OrganicEdgeRouter.NodeCircle)o1;
        OrganicEdgeRouter.NodeCircle second = (OrganicEdgeRouter.NodeCircle)o2;
        if (first.Radius < second.Radius)
        {
          return 1;
        }
        if (first.Radius > second.Radius)
        {
          return -1;
        }
        return 0;
      }

      public RadiusComparer()
      {
      }
    }

    /// <summary>
    /// Round obstacle for one node: Radius may shrink while previousRadius keeps the starting
    /// value, and visitStamp starts at -1, so it never matches a stamp taken after the counter is
    /// bumped.
    /// </summary>
    internal class NodeCircle
    {
      public double CenterX;

      public double CenterY;

      public double Padding;

      public double Weight;

      public int visitStamp;

      public double Radius;

      public double previousRadius;

      public double Mass;

      public int Index;

      public NodeCircle(int index, double centerX, double centerY, double radius, double mass)
      {
        this.CenterX = centerX;
        this.CenterY = centerY;
        this.Index = index;
        this.Radius = radius;
        this.previousRadius = radius;
        this.Mass = mass;
        this.visitStamp = -1;
      }
    }

    /// <summary>
    /// One point of the path being relaxed: Dir and Length hold the latest force vector and its
    /// size, the Prev fields hold the one before, Stiffness holds the previous cosine from
    /// UpdateStep, the Force fields hold accumulated repulsion, and Cell holds its own list cell.
    /// </summary>
    internal class PathPoint
    {
      public double Step;

      public double X;

      public double Y;

      public double DirX;

      public double DirY;

      public double Length;

      public double PrevLength;

      public double Stiffness;

      public zaldaNia.jalsaTro.Algorithms.CellCursor Cell;

      public double PrevDirX;

      public double PrevDirY;

      public double ForceX;

      public double ForceY;

      public double Drag;

      public PathPoint(double x, double y)
      {
        this.Reset();
        this.X = x;
        this.Y = y;
      }

      /// <summary>
      /// The tiny nonzero lengths and y direction keep UpdateStep's first cosine free of division
      /// by zero; Stiffness 0.1 counts as a positive previous cosine.
      /// </summary>
      public virtual void Reset()
      {
        this.PrevLength = 1e-006;
        this.Stiffness = 0.1;
        this.Length = 1e-006;
        this.Drag = this.ForceY = this.ForceX = 0;
        this.DirX = this.DirY = 0;
        this.DirY = 1e-006;
        this.Step = 0;
        this.PrevDirX = 0;
        this.PrevDirY = 1e-006;
      }
    }

    /// <summary>
    /// Reusable holder for one point's total force between ComputeForce and UpdateStep.
    /// </summary>
    internal class Force
    {
      public double ForceX;

      public double ForceY;

      public Force()
      {
      }
    }

    /// <summary>
    /// Stage that runs a wrapped layouter on nodes temporarily turned into squares whose side is
    /// their diagonal plus 2.5 times the router's clearance, then puts the original sizes back
    /// around the new centers.
    /// </summary>
    private sealed class StageWrapper : IDelegatingLayouter
    {
      private ILayouter wrappedLayouter;

      private readonly OrganicEdgeRouter router;

      public bool CanLayout(LayoutGraph graph)
      {
        return this.wrappedLayouter == null || this.wrappedLayouter.AcceptsGraph(graph);
      }

      /// <summary>
      /// Does nothing without a wrapped layouter. Original sizes are stored at 2 * Index and 2 *
      /// Index + 1, so node indices must stay below N. E.g. a 30 by 40 node with clearance 10
      /// becomes a 75 square through ngffehq and is placed by pbqnkeekajm at the corner that keeps
      /// its center.
      /// </summary>
      public void DoLayout(LayoutGraph graph)
      {
        ILayouter layouter = this.WrappedLayouter;
        if (layouter != null)
        {
          double[] sizes = new double[graph.N * 2];
          for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
          {
            int index = nodeCursor.Node.Index << 1;
            INodeLayout nodeLayout = graph.kmdcffqhjgkpg(nodeCursor.Node);
            sizes[index++] = nodeLayout.Width;
            sizes[index] = nodeLayout.Height;
            double size = System.Math.Sqrt(nodeLayout.Width * nodeLayout.Width + nodeLayout.Height * nodeLayout.Height) + this.router.minimalDistance * 2.5;
            double centerX = nodeLayout.X + nodeLayout.Width * 0.5;
            double centerY = nodeLayout.Y + nodeLayout.Height * 0.5;
            nodeLayout.ngffehq(size, size);
            nodeLayout.pbqnkeekajm(centerX - size * 0.5, centerY - size * 0.5);
          }
          layouter.ApplyLayout(graph);
          // Each restored node keeps the center the layouter gave its enlarged square.
          for (zaldaNia.jalsaTro.Algorithms.INodeCursor nodeCursor = graph.khrgpfroknjss(); nodeCursor.IsValid; nodeCursor.Next())
          {
            int index = nodeCursor.Node.Index << 1;
            INodeLayout nodeLayout = graph.kmdcffqhjgkpg(nodeCursor.Node);
            double centerX = nodeLayout.X + nodeLayout.Width * 0.5;
            double centerY = nodeLayout.Y + nodeLayout.Height * 0.5;
            nodeLayout.ngffehq(sizes[index], sizes[index + 1]);
            nodeLayout.pbqnkeekajm(centerX - sizes[index] * 0.5, centerY - sizes[index + 1] * 0.5);
          }
        }
      }

      public ILayouter WrappedLayouter
      {
        get
        {
          return this.wrappedLayouter;
        }
        set
        {
          this.wrappedLayouter = value;
        }
      }

      internal StageWrapper(OrganicEdgeRouter router)
      {
        this.router = router;
      }
    }
  }
}
