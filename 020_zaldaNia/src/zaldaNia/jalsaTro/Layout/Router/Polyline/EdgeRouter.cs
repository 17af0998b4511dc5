using zaldaNia.jalsaTro.Util;
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;

using IList = zaldaNia.jalsaTro.Util.IList;
using IIterator = zaldaNia.jalsaTro.Util.IIterator;


namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
  /// <summary>
  /// Routes edges as orthogonal or polyline paths that avoid obstacles.
  /// </summary>
  /// <remarks>
  /// <p>
  /// Edges are routed bundle by bundle with a path search. Edges that cannot be routed
  /// are passed to a channel edge router.
  /// </p>
  /// <p>
  /// The time used for the routing is limited by the property <see cref="MaximumDuration" />.
  /// The maximum duration is only a guideline, the actual running time may vary depending on the layout size and geometry.
  /// </p>
  /// </remarks>
  public class EdgeRouter : CoreDelegatingLayouter
  {
    internal const double Tolerance = 1e-06;
    internal const bool AllowEdgeOverlap = false;
    internal const bool PreferOrthogonal = false;
    internal const bool UseLabelCost = false;
    internal const bool ReverseRouting = false;
    private const int MinimumEdgeDuration = 100;
    /// <summary>
    /// The partition of edges associated with this edge router instance.
    /// </summary>
    private GraphPartition partition;
    /// <summary>
    /// The obstacle decomposition associated with this edge router instance.
    /// </summary>
    private IObstacleIndex decomposition;
    private PathSearch pathSearch;
    private PolylineChannelRouter routeOptimizer;
    private PolylineRouterSettings defaultEdgeLayoutDescriptor;
    /// <summary>
    /// Specifies for which edges routes should be computed.
    /// </summary>
    private RoutingScope scope;
    /// <summary>
    /// The key of the selected edges.
    /// </summary>
    /// <seealso cref="SelectedEdgesDpKey" />
    private object selectedEdgesDpKey;
    /// <summary>
    /// The key of the selected nodes.
    /// </summary>
    /// <seealso cref="SelectedNodesDpKey" />
    private object selectedNodesDpKey;
    /// <summary>
    /// Specifies whether node labels are considered during the routing.
    /// </summary>
    private bool considerNodeLabels;
    /// <summary>
    /// Specifies whether edge labels are considered during the routing.
    /// </summary>
    private bool considerEdgeLabels;
    /// <summary>
    /// Specifies the grid which the edges are aligned to.
    /// </summary>
    private Grid grid;
    private bool rerouting;
    /// <summary>
    /// The maximum running time of the layout in milliseconds.
    /// </summary>
    private long maximumDuration = long.MaxValue;

    /// <summary>
    /// Specifies whether to create polyline edges or to orthogonally route them.
    /// </summary>
    private bool polylineRouting;
    internal static readonly object EdgeBundleIdDpKey = "EdgeRouter.EDGE_BUNDLE_ID";
    internal static readonly object RegisteredEdgeInfoDpKey = "EdgeRouter.REGISTERED_EDGE_INFO_KEY";
    private IList partitionExtensions;
    private IList pathSearchExtensions;
    private double preferredPolylineSegmentLength = 30;
    private double maximumPolylineSegmentRatio = 0.3;
    private PolylineEdgeRouterData polylineEdgeRouterData;

    /// <summary>
    /// The minimal distance between edges and node bounds.
    /// </summary>
    private double minimalNodeToEdgeDistance = 10.0d;

    /// <summary>
    /// The registry key for the edge layout descriptor instance or <c>null</c> for each edge.
    /// </summary>
    public static readonly string EdgeLayoutDescriptorDpKey =
      "y.layout.router.polyline.EdgeRouter.EDGE_LAYOUT_DESCRIPTOR_DPKEY";


    /// <summary>
    /// Creates a new instance of the edge router.
    /// </summary>
    public EdgeRouter( ILayoutStage core )
      : base( core )
    {
      this.selectedEdgesDpKey = LayouterKeys.SelectedEdgesDpKey;
      this.selectedNodesDpKey = LayouterKeys.SelectedNodesDpKey;
      defaultEdgeLayoutDescriptor = new PolylineRouterSettings();
    }

    /// <summary>
    /// Creates a new instance of the <see cref="EdgeRouter" /> class.
    /// </summary>
    public EdgeRouter()
      : this( null )
    {
    }

    /// <summary>
    /// Specifies the maximum running time of the layout in milliseconds.
    /// The default value is <see cref="long.MaxValue" />,
    /// i.e., unlimited time.
    /// </summary>
    /// <value>
    /// Negative values are treated as 0.
    /// </value>
    public virtual long MaximumDuration
    {
      get { return this.maximumDuration; }
      // Negative durations are clamped to 0. Zero then gives each edge the 100 ms minimum.
      set { this.maximumDuration = Math.Max( 0L, value ); }
    }

    /// <summary>
    /// Gets the edge layout descriptor that is used for a specific edge only if no
    /// instance is registered for this graph as the value of <see cref="EdgeLayoutDescriptorDpKey" />.
    /// </summary>
    /// <value>A default value.</value>
    public virtual PolylineRouterSettings DefaultEdgeLayoutDescriptor
    {
      get { return defaultEdgeLayoutDescriptor; }
    }

    /// <summary>
    /// Returns the edge layout descriptor of the specified edge.
    /// </summary>
    /// <param name="edge"></param>
    protected internal virtual PolylineRouterSettings GetEdgeLayoutDescriptor( Edge edge )
    {
      // A descriptor for the edge in the graph's data provider takes precedence. A missing
      // provider or a null entry falls back to the default.
      IDataAccessor dp = edge.Graph.GetDataProvider( EdgeLayoutDescriptorDpKey );
      if (dp != null)
      {
        PolylineRouterSettings descriptor;
        if ((descriptor = (PolylineRouterSettings) dp.Get( edge )) != null)
          return descriptor;
      }

      return defaultEdgeLayoutDescriptor;
    }

    /// <summary>
    /// Specifies whether the edges are orthogonally or polyline routed.
    /// </summary>
    /// <value>The default value is false, i.e., the edges are orthogonally routed.</value>
    public virtual bool PolylineRouting
    {
      get { return polylineRouting; }
      set { polylineRouting = value; }
    }

    /// <summary>
    /// The routing style: orthogonal, or polyline (<see cref="PolylineRouting"/>); octilinear routes
    /// are polyline routes too.
    /// </summary>
    public virtual Hierarchic.Incremental.RoutingStyle RoutingStyle
    {
      get { return polylineRouting ? Hierarchic.Incremental.RoutingStyle.Polyline : Hierarchic.Incremental.RoutingStyle.Orthogonal; }
      set { polylineRouting = value != Hierarchic.Incremental.RoutingStyle.Orthogonal; }
    }

    /// <summary>
    /// The router's distances in one place (see <see cref="Polyline.PolylineEdgeRouterData"/>).
    /// </summary>
    public virtual PolylineEdgeRouterData PolylineEdgeRouterData
    {
      get { return polylineEdgeRouterData ?? (polylineEdgeRouterData = new PolylineEdgeRouterData( this )); }
    }

    /// <summary>
    /// Kept only: the routes of parallel edges are kept apart by the edge to edge distance.
    /// </summary>
    public virtual double MinimumDistanceForParallelEdges { get; set; }

    /// <summary>
    /// Kept only: this router places no labels.
    /// </summary>
    public virtual bool DisconnectedEdgeLabelingEnabled { get; set; }

    /// <summary>
    /// Kept only: the cleanup after the routing always drops the bends at which a route does not turn.
    /// </summary>
    public virtual bool StraightenMultiBends { get; set; }

    /// <summary>
    /// Kept only: the path search lowers its penalties by its own steps when a search runs out of time.
    /// </summary>
    public virtual int PenaltyThreshold { get; set; }

    /// <summary>
    /// The length of the polyline segments approximately corresponds to the specified value.
    /// </summary>
    /// <value>The default value is 30.</value>
    /// <see cref="MaximumPolylineSegmentRatio" />
    public virtual double PreferredPolylineSegmentLength
    {
      get { return preferredPolylineSegmentLength; }
      set { preferredPolylineSegmentLength = value; }
    }

    /// <summary>
    /// Returns the maximum ratio of a segment that may be not horizontal or vertical.
    /// </summary>
    /// <value>The default value is 0.3.</value>
    /// <see cref="PreferredPolylineSegmentLength" />
    public virtual double MaximumPolylineSegmentRatio
    {
      get { return maximumPolylineSegmentRatio; }
      set { maximumPolylineSegmentRatio = value; }
    }

    /// <summary>
    /// Specifies whether overlapping routes are rerouted.
    /// </summary>
    /// <value>The default value is <c>false</c>.</value>
    public virtual bool Rerouting
    {
      get { return rerouting; }
      set { rerouting = value; }
    }

    /// <summary>
    /// Specifies which edges should be routed.
    /// </summary>
    /// <value>The default value is <see cref="RoutingScope.RouteAllEdges" />.</value>
    public virtual RoutingScope Scope
    {
      get { return this.scope; }
      set
      {
        switch (value)
        {
          case RoutingScope.RouteAllEdges:
          case RoutingScope.RouteSelectedEdges:
          case RoutingScope.RouteEdgesAtSelectedNodes:
            this.scope = value;
            return;
        }
        // Only the three defined scopes are accepted. Any other cast value throws an exception.
        throw new ArgumentException( "Argument '" + (sbyte) value + "' not allowed." );
      }
    }

    /// <summary>
    /// The key to provide the selected nodes to the layout algorithm.
    /// </summary>
    /// <value>The value must not be null.</value>
    /// <see cref="SelectedEdgesDpKey" />
    /// <see cref="Scope" />
    public virtual object SelectedNodesDpKey
    {
      get { return this.selectedNodesDpKey; }
      set
      {
        if (value == null)
        {
          throw new ArgumentException( "null" );
        }
        this.selectedNodesDpKey = value;
      }
    }

    /// <summary>
    /// The key to provide the selected edges to the layout algorithm.
    /// Unless all edges are routed, only the selected edges are routed
    /// (dependent on the <see cref="Scope" />).
    /// </summary>
    /// <value>The default value is <see cref="LayouterKeys.SelectedEdgesDpKey" />.</value>
    /// <remarks>
    /// The value must not be <c>null</c>.
    /// </remarks>
    /// <see cref="Scope" />
    /// <see cref="SelectedNodesDpKey" />
    public virtual object SelectedEdgesDpKey
    {
      get { return this.selectedEdgesDpKey; }
      set
      {
        if (value == null)
        {
          throw new ArgumentException( "null" );
        }
        this.selectedEdgesDpKey = value;
      }
    }

    public override bool CanLayout( LayoutGraph graph )
    {
      return true;
    }

    #region Edge Info helper methods

    /// <summary>
    /// The selected-edges key is read only when not all edges are routed. RouteEdgesAtSelectedNodes
    /// also goes through this edge key, so the node key is not read here.
    /// </summary>
    internal virtual bool IsSelected( Edge e, Graph graph )
    {
      if (this.Scope == RoutingScope.RouteAllEdges)
      {
        return true;
      }
      IDataAccessor dp = graph.GetDataProvider( SelectedEdgesDpKey );
      return dp != null && dp.GetBool( e );
    }

    /// <summary>
    /// Returns true when every pair of consecutive points shares x or y within Tolerance. A path
    /// with fewer than two points is treated as orthogonal.
    /// </summary>
    internal static bool IsOrthogonalRoute( Edge edge, LayoutGraph graph )
    {
      PointPath path = graph.GetPath( edge );
      Point2D previous = null;
      IPointCursor points = path.Points();
      while (points.Ok)
      {
        Point2D point = points.Point;
        if (previous != null)
        {
          if (Math.Abs( previous.XValue - point.XValue ) > Tolerance
              && Math.Abs( previous.YValue - point.YValue ) > Tolerance)
            return false;
        }
        previous = point;
        points.Next();
      }
      return true;
    }


    /// <summary>
    /// Returns true when, after the first segment, every segment is axis-parallel or at ±1 slope
    /// and no diagonal segment reverses direction against the segment before it. A first segment
    /// that is not axis-parallel makes the result false right away.
    /// </summary>
    internal static bool IsOverlappingPath( Edge edge, LayoutGraph graph )
    {
      PointPath path = graph.GetPath( edge );
      for (int i = 0; i < path.Length() - 1; ++i)
      {
        LineSegment segment = path.GetLineSegment( i );
        double segmentScope = segment.Scope;

        if (i == 0)
        {
          if (segment.IsHorizontal || segment.IsVertical)
            continue;
          return false;
        }

        // A slope within 1e-6 of +1 or -1 counts as a 45° diagonal.
        bool diagonal = (0.999999d < segmentScope && segmentScope < 1.000001d)
                        || (-1.000001d < segmentScope && segmentScope < -0.999999d);
        if (!diagonal)
        {
          if (segment.IsHorizontal || segment.IsVertical)
            continue;
          return false;
        }

        LineSegment previous = path.GetLineSegment( i - 1 );
        double x1 = previous.FirstEndPoint.X;
        double x2 = previous.SecondEndPoint.X;
        double x3 = segment.FirstEndPoint.X;
        double x4 = segment.SecondEndPoint.X;
        // A diagonal that moves against the x direction of the previous segment means the route
        // turns back, so it is not counted as overlapping.
        if (previous.IsHorizontal && x1 < x2 && x3 > x4)
          return false;
        if (x1 > x2 && x3 < x4)
          return false;

        double y1 = previous.FirstEndPoint.Y;
        double y2 = previous.SecondEndPoint.Y;
        double y3 = segment.FirstEndPoint.Y;
        double y4 = segment.SecondEndPoint.Y;
        if (previous.IsVertical && y1 < y2 && y3 > y4)
          return false;
        if (y1 > y2 && y3 < y4)
          return false;
      }

      return true;
    }

    /// <summary>
    /// Null or empty input gives an empty array. Segments no longer than Tolerance are left out.
    /// </summary>
    private static LineSegment[] RemoveDegenerateSegments( IList segments )
    {
      if (segments == null || segments.Count == 0)
      {
        return new LineSegment[0];
      }
      ObjectList result = new ObjectList();
      IIterator it = segments.GetIterator();
      while (it.HasNext)
      {
        LineSegment lineSegment = (LineSegment) it.Next();
        if (lineSegment.Length() > Tolerance)
        {
          result.Add( lineSegment );
        }
      }
      return (LineSegment[]) result.ToArray( new LineSegment[result.Count] );
    }

    /// <summary>
    /// Only consecutive equal points are removed. The same point can still appear again later in
    /// the path, and paths of length 0 or 1 are returned as they are.
    /// </summary>
    private static PointPath RemoveDuplicatePoints( PointPath path )
    {
      if (path == null)
      {
        return path;
      }
      if (path.Length() <= 1)
      {
        return path;
      }
      ObjectList points = new ObjectList( path.Length() );
      Point2D previous = null;
      IPointCursor cursor = path.Points();
      while (cursor.Ok)
      {
        Point2D point = cursor.Point;
        if (previous == null)
        {
          points.Add( point );
        }
        else if (!previous.Equals( point ))
        {
          points.Add( point );
        }
        previous = point;
        cursor.Next();
      }
      return new PointPath( points );
    }

    /// <summary>
    /// Turns a path into alternating horizontal and vertical runs. A diagonal segment is split at a
    /// corner that continues the current direction first. Example: going vertical from (0,0), a
    /// diagonal to (5,5) gives the corner (0,5).
    /// </summary>
    internal static LineSegment[] ComputeOrthogonalSegments( Edge edge, LayoutGraph graph )
    {
      IList list = new ObjectList();
      bool vertical = false;
      Point2D start = null;
      LineSegment segment = null;
      PointPath path = RemoveDuplicatePoints( graph.GetPath( edge ) );
      if (path.Length() > 1)
      {
        ILineSegmentCursor cursor = path.GetLineSegments();
        while (cursor.Ok)
        {
          segment = (LineSegment) cursor.Current;
          if (start == null)
          {
            start = segment.FirstEndPoint;
            vertical = segment.IsVertical;
          }
          else if ((segment.IsVertical && !vertical) || (segment.IsHorizontal && vertical))
          {
            list.Add( new LineSegment( start, segment.FirstEndPoint ) );
            start = segment.FirstEndPoint;
            vertical = !vertical;
          }
          else if (!segment.IsHorizontal && !segment.IsVertical)
          {
            Point2D end = segment.SecondEndPoint;
            Point2D corner = vertical
                ? new Point2D( start.X, end.Y )
                : new Point2D( end.X, start.Y );
            list.Add( new LineSegment( start, corner ) );
            start = corner;
            vertical = !vertical;
          }

          cursor.Next();
        }
        // Closes the last run at the end point of the final segment. This relies on at least one
        // segment having been visited.
        list.Add( new LineSegment( start, segment.SecondEndPoint ) );
      }
      else
      {
        return new LineSegment[0];
      }
      // Zero-length runs, which appear when consecutive directions merge, are dropped.
      return RemoveDegenerateSegments( list );
    }
    #endregion

    #region For Phase 1
    /// <summary>
    /// Specifies whether node labels are considered during the routing.
    /// </summary>
    /// <value>The default value is <c>false</c>.</value>
    public virtual bool ConsiderNodeLabels
    {
      get { return considerNodeLabels; }
      set { considerNodeLabels = value; }
    }

    /// <summary>
    /// Specifies whether edge labels are considered during the routing.
    /// </summary>
    /// <value>The default value is <c>false</c>.</value>
    public virtual bool ConsiderEdgeLabels
    {
      get { return considerEdgeLabels; }
      set { considerEdgeLabels = value; }
    }

    /// <summary>
    /// Returns the grid that the layout is aligned to.
    /// </summary>
    /// <value>The default value is <c>null</c>.</value>
    public virtual Grid Grid
    {
      get { return grid; }
      set { grid = value; }
    }

    /// <summary>
    /// The minimal distance between edges and node bounds.
    /// </summary>
    /// <value>The default value is 10.</value>
    public virtual double MinimalNodeToEdgeDistance
    {
      get { return minimalNodeToEdgeDistance; }
      set { minimalNodeToEdgeDistance = value; }
    }

    /// <summary>
    /// Creates a partition for the given decomposition of the graph.
    /// </summary>
    /// <param name="decomposition">The graph decomposition.</param>
    /// <returns>
    /// A partition for the given decomposition.
    /// </returns>
    protected virtual GraphPartition CreatePartition(
      IObstacleIndex decomposition )
    {
      return new GraphPartition( decomposition );
    }

    /// <summary>
    /// Registers the partition extensions in the given partition so that these extensions
    /// may hook into the initialization phase of the edge router.
    /// </summary>
    /// <param name="partition">The partition to register the extensions at.</param>
    /// <see cref="RegisteredPartitionExtensions" />
    protected virtual void InitializePartitionExtensions( GraphPartition partition )
    {
      // Each extension listens to the partition, so it must be registered before Initialize is
      // called on it.
      IList partitionExtensions = RegisteredPartitionExtensions;
      IIterator it = partitionExtensions.GetIterator();
      while (it.HasNext)
      {
        IPolylineRouter extension = (IPolylineRouter) it.Next();
        partition.AddListener( extension );
      }
    }

    /// <summary>
    /// Finishes and unregisters the partition extensions in the given partition so that these extensions
    /// will not participate in the edge router's run anymore.
    /// </summary>
    /// <param name="partition">This partition may contain registered partition extensions.</param>
    /// <see cref="RegisteredPartitionExtensions" />
    protected virtual void FinalizePartition( GraphPartition partition )
    {
      IList partitionExtensions = RegisteredPartitionExtensions;
      IIterator it = partitionExtensions.GetIterator();
      while (it.HasNext)
      {
        IPolylineRouter extension = (IPolylineRouter) it.Next();
        extension.Finish();
        partition.RemoveListener( extension );
      }
      // This clears the instance field, not the parameter, and sets it to null, so Partition
      // returns null once a run has finished.
      this.partition.Clear();
      this.partition = null;
    }

    /// <summary>
    /// Returns the registered partition extensions.
    /// All extensions in this list are registered at the partition.
    /// </summary>
    /// <value>A default list of registered extensions.</value>
    public virtual IList RegisteredPartitionExtensions
    {
      // The default list is created once when first read, and later changes to it stay in place
      // for this router.
      get
      {
        if (null == partitionExtensions)
        {
          partitionExtensions = new ObjectList();
          partitionExtensions.Add( new GroupObstacleFilter() );
          partitionExtensions.Add( new CellObstacleFilter() );
          partitionExtensions.Add( new NodeObstacleFilter() );
          partitionExtensions.Add( new NodeLabelObstacleFilter() );
          partitionExtensions.Add( new EdgeLabelObstacleFilter() );
          partitionExtensions.Add( new GridObstacleFilter() );
          partitionExtensions.Add( new PortObstacleFilter() );
        }
        return partitionExtensions;
      }
    }
    #endregion

    #region For Phase 3

    /// <summary>
    /// Creates the path search.
    /// </summary>
    /// <returns>A new path search instance.</returns>
    protected virtual PathSearch CreatePathSearch()
    {
      return new PathSearch();
    }

    /// <summary>
    /// Registers the path search extensions in the given path search so that these extensions
    /// may hook into the path search phase of the edge router.
    /// </summary>
    /// <param name="pathSearch">The path search to register the extensions at.</param>
    /// <see cref="RegisteredPathSearchExtensions" />
    protected virtual void InitializePathSearch( PathSearch pathSearch )
    {
      IList pathSearchExtensions = RegisteredPathSearchExtensions;
      IIterator it = pathSearchExtensions.GetIterator();
      while (it.HasNext)
      {
        PathSearchPolicy policy = (PathSearchPolicy) it.Next();
        pathSearch.AddExtension( policy );
      }
    }

    /// <summary>
    /// Returns the registered path search extensions.
    /// All extensions in this list are registered at the path search instance.
    /// </summary>
    /// <value>A default list of registered extensions.</value>
    public virtual IList RegisteredPathSearchExtensions
    {
      // The path search policies are created once when first read. Every policy in this list is
      // added to the path search before it is initialized.
      get
      {
        if (null == pathSearchExtensions)
        {
          pathSearchExtensions = new ObjectList();
          pathSearchExtensions.Add( new PathLengthPolicy() );
          pathSearchExtensions.Add( new BendCostPolicy() );
          pathSearchExtensions.Add( new NodeCrossingPolicy() );
          pathSearchExtensions.Add( new GroupCrossingPolicy() );
          pathSearchExtensions.Add( new EdgeCrossingPolicy() );
          pathSearchExtensions.Add( new LabelCrossingPolicy() );
          pathSearchExtensions.Add( new PortCandidatePolicy() );
          pathSearchExtensions.Add( new GridPolicy() );
          pathSearchExtensions.Add( new MinimumDistancePolicy() );
          pathSearchExtensions.Add( new FirstSegmentPolicy() );
          pathSearchExtensions.Add( new LastSegmentPolicy() );
          pathSearchExtensions.Add( new MonotonicPathPolicy() );
          pathSearchExtensions.Add( new PartitionGridPolicy() );
          pathSearchExtensions.Add( new EdgeGroupPolicy() );
          pathSearchExtensions.Add( new SourceGroupPolicy() );
          pathSearchExtensions.Add( new TargetGroupPolicy() );
          pathSearchExtensions.Add( new DirectionPolicy() );
          pathSearchExtensions.Add( new OverlapPolicy() );
        }
        return pathSearchExtensions;
      }
    }

    /// <summary>
    /// Creates the optimizer that places the segments of the found routes.
    /// </summary>
    /// <returns>A new route optimizer.</returns>
    protected virtual PolylineChannelRouter CreateRouteOptimizer()
    {
      return new PolylineChannelRouter();
    }

    /// <summary>
    /// Creates the obstacle decomposition of the graph.
    /// </summary>
    /// <returns>A new obstacle decomposition.</returns>
    protected virtual ObstacleCellPartitioner CreateDecomposition()
    {
      return new ObstacleCellPartitioner();
    }

    /// <summary>
    /// Creates a new routing context for the specified path search instance and
    /// router configuration.
    /// </summary>
    /// <param name="pathSearch">The path search instance to use.</param>
    /// <param name="configuration">The configuration to use.</param>
    /// <returns>A new routing context.</returns>
    protected virtual EdgeRoutingContext CreatePathSearchRunner(
      PathSearch pathSearch, PolylineRoutingContext configuration )
    {
      return new EdgeRoutingContext( pathSearch, configuration );
    }
    #endregion

    #region Phase 1 & 2 & 3 Helper methods

    /// <summary>
    /// Creates and initializes a configuration for the given graph and grouping.
    /// </summary>
    /// <param name="graph">The graph that the layout is applied to.</param>
    /// <param name="grouping">The group hierarchy of the graph.</param>
    /// <returns>An initialized configuration.</returns>
    protected virtual PolylineRoutingContext CreateRoutingContext(
      LayoutGraph graph, GroupHierarchy grouping )
    {
      return new PolylineRoutingContext( graph, grouping, this );
    }
    #endregion

    #region Main Layout

    public override void PerformLayout( LayoutGraph graph )
    {
      // The core layouter runs first, so routing works on its final node positions.
      if (this.CoreLayouter != null)
      {
        CoreLayouter.PerformLayout( graph );
      }
      // A graph without edges returns before the preprocessor runs, so Restore is never needed for
      // it.
      if (graph.EdgeCount == 0)
      {
        return;
      }
      EdgePreprocessor preprocessor = new EdgePreprocessor( graph, this );
      preprocessor.Prepare();
      preprocessor.Apply();
      bool hasSelectedEdges = false;
      {
        IEdgeCursor c = graph.GetEdgeCursor();
        while (c.Ok)
        {
          if (this.IsSelected( c.Edge, graph ))
          {
            hasSelectedEdges = true;
            break;
          }
          c.Next();
        }
      }
      // This return happens after preprocessor.Apply, and preprocessor.Restore is not reached on
      // this path.
      if (!hasSelectedEdges)
      {
        return;
      }

      long startTime = MathUtils.CurrentTimeMillis();
      // The cell id counter is reset so cell ids start fresh on each run.
      PartitionCell.ResetIdCounter();
      GroupHierarchy groupingSupport =
          new GroupHierarchy( graph );
      // Phase 1: Partition the graph
      this.partition = CreatePartition( this.GetDecomposition() );
      InitializePartitionExtensions( this.partition );
      PolylineRoutingContext configuration =
          CreateRoutingContext( graph, groupingSupport );
      configuration.SetStartTime( startTime );
      this.partition.Initialize( configuration );
      this.pathSearch = GetPathSearch();
      InitializePathSearch( this.pathSearch );
      this.pathSearch.Initialize( configuration );
      this.routeOptimizer = this.GetRouteOptimizer();

      // The registered-info map must exist before any path search or rerouting reads it. The
      // finally block removes it again.
      graph.AddDataProvider( RegisteredEdgeInfoDpKey, MapFactory.CreateHashedEdgeMap() );
      // Shorter edges are routed first
      graph.SortEdges( new EdgeDistanceComparer( graph ) );

      try
      {
        // long.MaxValue is the default and means no limit. In that case the per-edge and
        // per-bundle budgets are set to long.MaxValue and the selected edges are not counted.
        bool unlimitedDuration = MaximumDuration == long.MaxValue;
        int numberOfRoutedEdges = 0;
        // The edge count is needed only to split a finite budget across edges.
        if (!unlimitedDuration)
        {
          IEdgeCursor c = graph.GetEdgeCursor();
          while (c.Ok)
          {
            if (this.IsSelected( (Edge) c.Current, graph ))
            {
              ++numberOfRoutedEdges;
            }
            c.Next();
          }
        }

        EdgeList edgesWithoutRoute = new EdgeList();
        EdgeRoutingContext routingContext = CreatePathSearchRunner( this.pathSearch, configuration );
        if (!unlimitedDuration)
        {
          // Each edge gets an equal share of the budget. Example: a budget of 5000 ms over 20
          // selected edges gives 250 ms per edge. The divisor is at least 1, so no selected edges
          // cannot divide by zero.
          long sliceDuration = MaximumDuration / Math.Max( 1, numberOfRoutedEdges );
          // The share never drops below MinimumEdgeDuration (100 ms). With a large edge count the
          // total can therefore run past MaximumDuration, which is why that limit is only a
          // guideline.
          long effectiveTimeConstraint = Math.Max( MinimumEdgeDuration, sliceDuration );
          routingContext.SetMinimalDurationPerEdge( effectiveTimeConstraint );
        }
        else
        {
          routingContext.SetMinimalDurationPerEdge( long.MaxValue );
        }

        // Phase 2: Find a path for each bundle of edges
        IEdgeMap isEdgeRouted = MapFactory.CreateHashedEdgeMap();
        EdgeList routedEdges = new EdgeList();
        IIterator bundlesIt = new EdgeBundleEnumerator( graph );
        while (bundlesIt.HasNext)
        {
          EdgeList list = (EdgeList) bundlesIt.Next();
          EdgeList selectedList = new EdgeList();
          IEdgeCursor ec = list.Edges();
          while (ec.Ok)
          {
            Edge edge = ec.Edge;
            if (IsSelected( edge, graph ))
            {
              selectedList.Add( edge );
            }
            ec.Next();
          }
          routingContext.SetEdges( selectedList );

          if (!unlimitedDuration)
          {
            // routedEdges counts only successes, so edges that failed in earlier bundles are still
            // counted here. This makes the remaining count larger than the edges actually left.
            int remainingEdges = numberOfRoutedEdges - routedEdges.Count;
            double ratio;
            if (remainingEdges > 0)
            {
              // A bundle gets time in proportion to its share of the remaining edges. Example: a
              // bundle of 2 edges with 8 remaining and 4000 ms left gets 0.25 × 4000 = 1000 ms.
              ratio = (double) selectedList.Count / (double) remainingEdges;
            }
            else
            {
              // When no edges are counted as remaining, the whole rest of the time goes to this
              // bundle, so the division never has a zero divisor.
              ratio = 1d;
            }
            routingContext.SetMaximumDurationForEdges(
                MathUtils.ToLong( ratio * configuration.RestOfComputingTime ) );
          }
          else
          {
            routingContext.SetMaximumDurationForEdges( long.MaxValue );
          }

          this.pathSearch.FindPaths( routingContext );
          PathInfoCache pathInfos = routingContext.PathInfos;
          IIterator edgesIt = selectedList.GetIterator();
          while (edgesIt.HasNext)
          {
            Edge edge = (Edge) edgesIt.Next();
            if (pathInfos.GetPath( edge ) != null)
            {
              isEdgeRouted.SetBool( edge, true );
              routedEdges.Add( edge );
            }
            else
            {
              isEdgeRouted.SetBool( edge, false );
              edgesWithoutRoute.Add( edge );
            }
          }
        }

        // Phase 3: Place the segments of the found paths
        bool hasOverlaps = false;
        PolylineChannelRouter optimizer = this.GetRouteOptimizer();
        optimizer.Initialize( configuration );
        if (!routedEdges.Empty)
        {
          optimizer.RouteEdges( routedEdges, routingContext.PathInfos );
          hasOverlaps = routingContext.PathInfos.HasOverlappingSegments();
        }

        // Edges without a path are handed to the channel router after the found routes are placed,
        // so those routes are already in the graph.
        this.RouteEdgesWithoutRoute( graph, edgesWithoutRoute );

        // Rerouting runs at most two rounds, and each round needs time left. The overlaps are
        // measured again before the second round, because the first round moves routes.
        if (Rerouting && configuration.RestOfComputingTime > 0L)
        {
          EdgeList overlappingEdges = this.GetOverlappingEdges( graph, routedEdges, isEdgeRouted, 0.1 );
          this.RerouteEdges( overlappingEdges, routingContext, configuration );
          hasOverlaps |= routingContext.PathInfos.HasOverlappingSegments();
          if (configuration.RestOfComputingTime > 0L)
          {
            overlappingEdges = this.GetOverlappingEdges( graph, routedEdges, isEdgeRouted, 0.1 );
            this.RerouteEdges( overlappingEdges, routingContext, configuration );
            hasOverlaps |= routingContext.PathInfos.HasOverlappingSegments();
          }
        }

        if (PolylineRouting)
        {
          SegmentPostProcessor postProcessor = new SegmentPostProcessor();
          // The segment post-processor needs complete, overlap-free path infos. Otherwise the
          // whole graph is routed again by a separate polyline router that uses the same scope and
          // keys.
          if (!hasOverlaps && edgesWithoutRoute.Empty)
          {
            postProcessor.SetPreferredPolylineSegmentLength( this.preferredPolylineSegmentLength );
            postProcessor.SetMaximumNonOrthogonalSegmentRatio( this.maximumPolylineSegmentRatio );
            postProcessor.Process( routedEdges, routingContext.PathInfos, configuration );
          }
          else
          {
            PolylineRouter polylineRouter = new PolylineRouter( null );
            polylineRouter.PreferredPolylineSegmentLength = this.preferredPolylineSegmentLength;
            polylineRouter.MaximumNonOrthogonalSegmentRatio = this.maximumPolylineSegmentRatio;
            polylineRouter.MinimalNodeToEdgeDistance = configuration.Edgerouter.MinimalNodeToEdgeDistance;
            polylineRouter.SelectedEdgesDpKey = SelectedEdgesDpKey;
            polylineRouter.SelectedNodesDpKey = SelectedNodesDpKey;
            // The scope is mapped one to one. Any value other than the first two becomes
            // RouteEdgesAtSelectedNodes.
            RoutingScope mode;
            if (this.Scope == RoutingScope.RouteAllEdges)
            {
              mode = RoutingScope.RouteAllEdges;
            }
            else if (this.Scope == RoutingScope.RouteSelectedEdges)
            {
              mode = RoutingScope.RouteSelectedEdges;
            }
            else
            {
              mode = RoutingScope.RouteEdgesAtSelectedNodes;
            }
            polylineRouter.RoutingMode = mode;
            polylineRouter.PerformLayout( graph );
          }
        }

        // Self-loops are hidden during cleanup and shown again afterwards, so the cleanup stage
        // never changes them.
        this.CleanUpRoutes( graph );
      }
      finally
      {
        // This cleanup runs even when routing throws, so the partition, path search, optimizer
        // state and temporary key do not outlast the run.
        FinalizePartition( this.partition );
        this.pathSearch.Clear();
        this.routeOptimizer.Reset();
        graph.RemoveDataProvider( RegisteredEdgeInfoDpKey );
        groupingSupport.Dispose();
      }

      try
      {
        // The finalization stage reads the descriptors for each edge through this provider, which
        // falls back to the default descriptor.
        graph.AddDataProvider( RouteFinalizationStage.DescriptorDpKey, new EdgeLayoutDescriptorProvider( this ) );
        new RouteFinalizationStage( PolylineRouting ).PerformLayout( graph );
      }
      finally
      {
        graph.RemoveDataProvider( RouteFinalizationStage.DescriptorDpKey );
      }
      // Restore runs only when there is no exception. An exception in the finalization stage skips
      // it.
      preprocessor.Restore();
    }

    #endregion

    #region Private Methods

    private void CleanUpRoutes( LayoutGraph graph )
    {
      GraphHider hider = new GraphHider( graph );
      hider.HideSelfLoops();
      PolylineSimplifier cleanupStage = new PolylineSimplifier();
      cleanupStage.PerformLayout( graph );
      hider.UnhideAll();
    }

    /// <summary>
    /// Returns whether the edge belongs to a source group.
    /// </summary>
    /// <param name="edge"></param>
    /// <returns></returns>
    private bool BelongsToEdgeGroup( Edge edge )
    {
      IDataAccessor dp = edge.Graph.GetDataProvider( PortConstraintKeys.SourceGroupIdDpKey );
      return dp != null && dp.Get( edge ) != null;
    }

    /// <summary>
    /// Determines edges whose routes overlap other routes.
    /// </summary>
    /// <param name="graph">The graph that the edges belong to.</param>
    /// <param name="edges">The edges of which the routes should be examined for overlaps.</param>
    /// <param name="isEdgeRouted">Marks the edges that have been routed.</param>
    /// <param name="overlapRatio">The desired portion of edges that are involved in an overlap.</param>
    /// <returns>The overlapping edges in random order.</returns>
    private EdgeList GetOverlappingEdges( LayoutGraph graph,
        EdgeList edges, IEdgeMap isEdgeRouted, double overlapRatio )
    {
      if (overlapRatio >= 1d)
      {
        return edges;
      }
      EdgeList result = new EdgeList();
      IEdgeMap isInResult = MapFactory.CreateHashedEdgeMap();
      IEdgeMap pointCounts = MapFactory.CreateHashedEdgeMap();
      IEdgeMap intersectionCounts = MapFactory.CreateHashedEdgeMap();
      DoublyLinkedList segments = new DoublyLinkedList();
      IEdgeCursor ec = graph.GetEdgeCursor();
      while (ec.Ok)
      {
        Edge edge = ec.Edge;
        pointCounts.SetInt( edge, graph.GetEdgePathPoints( edge ).Count );
        if (IsOverlappingPath( edge, graph ))
        {
          ILineSegmentCursor segmentCursor = graph.GetPath( edge ).GetLineSegments();
          while (segmentCursor.Ok)
          {
            segments.Add( new EdgeSegment( edge, segmentCursor.LineSegment ) );
            segmentCursor.Next();
          }
        }
        ec.Next();
      }

      IntersectionFinder.Intersect( segments,
          new IntersectionHandler( this, intersectionCounts, isEdgeRouted, isInResult, result ) );
      // The edges are sorted by bend points plus intersections, in descending order, so the most
      // costly routes become the reroute candidates first.
      edges.Sort( new EdgeCostComparer( pointCounts, intersectionCounts ) );
      // At most three edges are picked by cost, and fewer when ratio × count rounds up to less.
      // Example: 12 edges with a ratio of 0.1 gives ceil(1.2) = 2. Edges added by
      // IntersectionHandler are already in result and count against this limit.
      int maxCount = Math.Min( 3, MathUtils.ToInt( Math.Ceiling( edges.Count * overlapRatio ) ) );
      IEdgeCursor candidates = edges.Edges();
      while (candidates.Ok)
      {
        if (result.Count >= maxCount)
        {
          break;
        }
        Edge edge = candidates.Edge;
        if (!this.BelongsToEdgeGroup( edge ) && !isInResult.GetBool( edge ))
        {
          isInResult.SetBool( edge, true );
          result.Add( edge );
        }
        candidates.Next();
      }
      // The seed is fixed, so the reroute order is mixed but the same on every run.
      Shuffle( result );
      return result;
    }

    private static void Shuffle( DoublyLinkedList list )
    {
      // The constant seed keeps layouts reproducible for the same input.
      ExtendedRandom random = new ExtendedRandom( 42L );
      object[] items = list.ToArray();
      random.Shuffle( items );
      list.Clear();
      for (int i = 0; i < items.Length; i++)
      {
        list.Add( items[i] );
      }
    }

    private void RerouteEdges( EdgeList edges, EdgeRoutingContext routingContext,
        PolylineRoutingContext configuration )
    {
      LayoutGraph graph = configuration.Graph;
      PathInfoCache pathInfos = routingContext.PathInfos;
      // The lists of cell entries for each edge live in this map. It is removed in ApplyLayout's
      // finally block, so it exists only while routing runs.
      IEdgeMap registeredInfos = (IEdgeMap) graph.GetDataProvider( RegisteredEdgeInfoDpKey );
      IEdgeCursor ec = graph.GetEdgeCursor();
      // Each route is pinned to its current location intervals before any edge is unregistered, so
      // the kept routes stay where the optimizer placed them.
      while (ec.Ok)
      {
        Edge edge = ec.Edge;
        if (pathInfos.GetPath( edge ) != null)
        {
          PolylineEdgeRoute2 route = pathInfos.GetPathInfo( edge );
          route.ApplyLocationIntervals();
        }
        ec.Next();
      }

      EdgeList reroutedEdges = new EdgeList();
      IIterator bundlesIt = new BundleSegmentEnumerator( edges, graph );
      while (bundlesIt.HasNext)
      {
        EdgeList bundle = (EdgeList) bundlesIt.Next();
        IEdgeMap savedInfos = MapFactory.CreateHashedEdgeMap();
        IEdgeCursor bundleCursor = bundle.Edges();
        while (bundleCursor.Ok)
        {
          Edge edge = bundleCursor.Edge;
          // The old path and cell registrations are dropped so the new search does not see this
          // bundle as its own obstacle. The infos are kept in savedInfos so they can be restored
          // if the search fails.
          routingContext.PathSearch.SetPath( edge, null );
          DoublyLinkedList infos = (DoublyLinkedList) registeredInfos.Get( edge );
          savedInfos.Set( edge, infos );
          registeredInfos.Set( edge, null );
          ICursor infoCursor = infos.Cursor();
          while (infoCursor.Ok)
          {
            ((CellEdgeSegmentManager.CellEntry) infoCursor.Current).Unregister();
            infoCursor.Next();
          }
          bundleCursor.Next();
        }

        routingContext.SetEdges( bundle );
        GetPathSearch().FindPaths( routingContext );
        // A bundle is rerouted all or nothing. If any of its edges finds no path, the old cell
        // registrations of the whole bundle are registered again.
        bool failed = false;
        IEdgeCursor resultCursor = bundle.Edges();
        while (resultCursor.Ok)
        {
          if (pathInfos.GetPath( resultCursor.Edge ) == null)
          {
            failed = true;
            break;
          }
          resultCursor.Next();
        }

        if (!failed)
        {
          reroutedEdges.AddAll( bundle );
        }
        else
        {
          // Only the cell registrations are restored here. The paths set to null above are not put
          // back in this method.
          IEdgeCursor restoreCursor = bundle.Edges();
          while (restoreCursor.Ok)
          {
            DoublyLinkedList infos = (DoublyLinkedList) savedInfos.Get( restoreCursor.Edge );
            ICursor infoCursor = infos.Cursor();
            while (infoCursor.Ok)
            {
              ((CellEdgeSegmentManager.CellEntry) infoCursor.Current).Register();
              infoCursor.Next();
            }
            restoreCursor.Next();
          }
        }
      }

      if (!reroutedEdges.Empty)
      {
        // Only bundles that succeeded go through segment placement again. The other routes keep
        // their placement.
        this.GetRouteOptimizer().RouteEdges( reroutedEdges, pathInfos );
      }
    }

    private void RouteEdgesWithoutRoute( LayoutGraph graph,
        EdgeList edges )
    {
      if (!edges.Empty)
      {
        // The map stays on the graph until the preprocessor's Restore takes it away.
        string key = "EDGES_WITHOUT_ROUTE_DPKEY";
        IEdgeMap edgesWithoutRoute = graph.CreateEdgeMap();
        IEdgeCursor ec = edges.Edges();
        while (ec.Ok)
        {
          edgesWithoutRoute.SetBool( ec.Edge, true );
          ec.Next();
        }
        graph.AddDataProvider( key, edgesWithoutRoute );
        ChannelEdgeRouter channelEdgeRouter = new ChannelEdgeRouter();
        NodeSet affectedEdges = new NodeSet( edges );
        // Only the edges without a route are handed to the channel router. The filter key is
        // removed right afterwards.
        graph.AddDataProvider( ChannelEdgeRouter.AffectedEdgesDpKey, new AffectedEdgeFilter( affectedEdges ) );
        channelEdgeRouter.PerformLayout( graph );
        // The affected-edge filter is taken off as soon as the channel router finishes.
        graph.RemoveDataProvider( ChannelEdgeRouter.AffectedEdgesDpKey );
      }
    }
    #endregion

    #region Getters of graph structures

    /// <summary>
    /// Returns the partition that is used to compute the layout.
    /// </summary>
    /// <value>The partition of the current layout calculation.</value>
    public virtual GraphPartition Partition
    {
      get { return this.partition; }
    }

    private IObstacleIndex GetDecomposition()
    {
      if (this.decomposition == null)
      {
        this.decomposition = CreateDecomposition();
      }
      return this.decomposition;
    }

    /// <summary>
    /// Returns the path search instance, creating it if necessary.
    /// </summary>
    /// <returns>The path search instance.</returns>
    internal virtual PathSearch GetPathSearch()
    {
      if (this.pathSearch == null)
      {
        this.pathSearch = CreatePathSearch();
      }
      return this.pathSearch;
    }

    private PolylineChannelRouter GetRouteOptimizer()
    {
      if (this.routeOptimizer == null)
      {
        this.routeOptimizer = CreateRouteOptimizer();
      }
      return this.routeOptimizer;
    }
    #endregion

    /// <summary>
    /// Iterates over the bundles of the edges of a graph.
    /// Edges with the same bundle id form one bundle, every other edge forms a bundle of its own.
    /// </summary>
    internal class EdgeBundleEnumerator : IIterator
    {
      private readonly ICursor cursor;
      private readonly DoublyLinkedList bundles;

      /// <summary>
      /// Creates a new enumerator over the edge bundles of the given graph.
      /// </summary>
      /// <param name="graph">The graph to iterate over.</param>
      internal EdgeBundleEnumerator(
        LayoutGraph graph )
      {
        // Edges with the same non-null bundle id share one list. Each bundle is placed at the
        // position of its first edge in graph order.
        this.bundles = new DoublyLinkedList();
        IDataAccessor bundleIds = graph.GetDataProvider( EdgeBundleIdDpKey );
        HashMapping bundleMap = new HashMapping();
        IEdgeCursor edges = graph.GetEdgeCursor();
        while (edges.Ok)
        {
          Edge e = edges.Edge;
          // Without a bundle-id provider, every edge forms a bundle of its own.
          object key = bundleIds != null ? bundleIds.Get( e ) : null;
          if (key != null)
          {
            EdgeList lst = (EdgeList) bundleMap.Get( key );
            if (lst != null)
            {
              lst.Add( e );
            }
            else
            {
              lst = new EdgeList( e );
              bundleMap.Put( key, lst );
              this.bundles.Add( lst );
            }
          }
          else
          {
            this.bundles.Add( new EdgeList( e ) );
          }
          edges.Next();
        }

        this.cursor = this.bundles.Cursor();
      }

      public virtual bool HasNext
      {
        get { return this.cursor.Ok; }
      }

      public virtual object Next()
      {
        if (!this.cursor.Ok)
        {
          return null;
        }

        object ret = this.cursor.Current;

        this.cursor.Next();

        return ret;
      }


      public virtual void Remove()
      {
        throw new NotSupportedException();
      }
    }

    private sealed class EdgeDistanceComparer : System.Collections.IComparer
    {
      private readonly LayoutGraph graph;

      public EdgeDistanceComparer(
        LayoutGraph graph )
      {
        this.graph = graph;
      }

      public int Compare( object o1, object o2 )
      {
        Edge edge1 = (Edge) o1;
        double distance1 = Point2D.Distance( this.graph.GetCenter( edge1.Source ),
            this.graph.GetCenter( edge1.Target ) );
        Edge edge2 = (Edge) o2;
        double distance2 = Point2D.Distance( this.graph.GetCenter( edge2.Source ),
            this.graph.GetCenter( edge2.Target ) );

        // The order goes by the distance between the source and target centers, from short to
        // long.
        if (distance1 < distance2)
          return -1;
        return distance2 < distance1 ? 1 : 0;
      }
    }

    private sealed class EdgeLayoutDescriptorProvider : DataAccessor
    {
      private readonly EdgeRouter router;

      public EdgeLayoutDescriptorProvider( EdgeRouter router )
      {
        this.router = router;
      }

      public override object Get( object dataHolder )
      {
        return this.router.GetEdgeLayoutDescriptor( (Edge) dataHolder );
      }
    }

    private sealed class IntersectionHandler : IntersectionFinder.IntersectionCallback
    {
      private readonly IEdgeMap intersectionCounts;
      private readonly IEdgeMap isEdgeRouted;
      private readonly IEdgeMap isInResult;
      private readonly EdgeList result;
      private readonly EdgeRouter router;

      public IntersectionHandler(
          EdgeRouter router,
          IEdgeMap intersectionCounts, IEdgeMap isEdgeRouted, IEdgeMap isInResult, EdgeList result )
      {
        this.router = router;
        this.intersectionCounts = intersectionCounts;
        this.isEdgeRouted = isEdgeRouted;
        this.isInResult = isInResult;
        this.result = result;
      }

      public void TestIntersection( object first, object second )
      {
        EdgeSegment firstSegment = (EdgeSegment) first;
        EdgeSegment secondSegment = (EdgeSegment) second;
        if (LineSegment.GetIntersection( firstSegment.segment, secondSegment.segment ) != null)
        {
          // A segment that intersects one from the same edge marks a self-overlapping route. If
          // the edge was routed by the path search and is not in a source group, it goes straight
          // into result.
          if (firstSegment.edge == secondSegment.edge)
          {
            this.intersectionCounts.SetInt( firstSegment.edge, this.intersectionCounts.GetInt( firstSegment.edge ) + 1 );
            if (this.isEdgeRouted.GetBool( firstSegment.edge ))
            {
              if (router.BelongsToEdgeGroup( firstSegment.edge ))
                return;
              if (!this.isInResult.GetBool( firstSegment.edge ))
              {
                this.result.Add( firstSegment.edge );
                this.isInResult.SetBool( firstSegment.edge, true );
              }
            }
          }
          else
          {
            // Intersections between different edges only raise the cost of both. They do not
            // select either edge by themselves.
            this.intersectionCounts.SetInt( firstSegment.edge, this.intersectionCounts.GetInt( firstSegment.edge ) + 1 );
            this.intersectionCounts.SetInt( secondSegment.edge, this.intersectionCounts.GetInt( secondSegment.edge ) + 1 );
          }
        }
      }
    }

    private class EdgeCostComparer : System.Collections.IComparer
    {
      private IDataAccessor pointCounts;
      private IDataAccessor intersectionCounts;

      internal EdgeCostComparer(
        IDataAccessor pointCounts,
        IDataAccessor intersectionCounts )
      {
        this.pointCounts = pointCounts;
        this.intersectionCounts = intersectionCounts;
      }

      public virtual int Compare( object o1, object o2 )
      {
        // The cost is bend points plus intersections. Edges without an entry read as 0 from the
        // edge maps.
        int o1Val = this.pointCounts.GetInt( o1 ) +
                    this.intersectionCounts.GetInt(
                        o1 );
        int o2Val = this.pointCounts.GetInt( o2 ) + this.intersectionCounts.GetInt( o2 );
        // Higher cost sorts first. The order is reversed because -1 is returned when o1 is larger.
        return o1Val >= o2Val ? o1Val > o2Val ? -1 : 0 : 1;
      }
    }

    private class EdgeSegment : IBoundingBoxProvider
    {
      internal readonly LineSegment segment;
      internal readonly Edge edge;

      internal EdgeSegment(
        Edge edge, LineSegment segment )
      {
        this.edge = edge;
        this.segment = segment;
      }

      public virtual RectangleD BoundingBox
      {
        get { return this.segment.BoundingBox; }
      }
    }

    /// <summary>
    /// Iterates over the bundles of the given edges.
    /// </summary>
    private class BundleSegmentEnumerator : IIterator
    {
      private readonly ICursor cursor;
      private readonly DoublyLinkedList bundles;

      /// <summary>
      /// Creates a new enumerator over the bundles of the given edges.
      /// </summary>
      /// <param name="edges">The edges to group.</param>
      /// <param name="graph">The graph that the edges belong to.</param>
      internal BundleSegmentEnumerator(
        EdgeList edges, LayoutGraph graph )
      {
        // This does the same grouping as EdgeBundleEnumerator, but only over the given edges and
        // in their list order.
        this.bundles = new DoublyLinkedList();

        IDataAccessor bundleIds = graph.GetDataProvider( EdgeBundleIdDpKey );
        HashMapping bundleHash = new HashMapping();
        IEdgeCursor ec = edges.Edges();
        while (ec.Ok)
        {
          Edge e = ec.Edge;
          object key = bundleIds != null ? bundleIds.Get( e ) : null;
          if (key != null)
          {
            EdgeList oldGroup =
                (EdgeList) bundleHash.Get( key );
            if (oldGroup != null)
            {
              oldGroup.Add( e );
            }
            else
            {
              EdgeList list = new EdgeList( e );
              bundleHash.Put( key, list );
              this.bundles.Add( list );
            }
          }
          else
          {
            this.bundles.Add( new EdgeList( e ) );
          }
          ec.Next();
        }

        this.cursor = this.bundles.Cursor();
      }

      /// <summary>
      /// Returns <em>true</em> if the enumerator has another bundle.
      /// </summary>
      public virtual bool HasNext
      {
        get { return this.cursor.Ok; }
      }

      /// <summary>
      /// Returns the next bundle of this enumerator.
      /// </summary>
      public virtual object Next()
      {
        if (!this.cursor.Ok)
        {
          return null;
        }
        object ret = this.cursor.Current;
        this.cursor.Next();
        return ret;
      }

      public virtual void Remove()
      {
        throw new NotSupportedException();
      }
    }

    private sealed class AffectedEdgeFilter : DataAccessor
    {
      private readonly NodeSet edges;

      public AffectedEdgeFilter(
        NodeSet edges )
      {
        this.edges = edges;
      }

      public override bool GetBool( object dataHolder )
      {
        return this.edges.Contains( dataHolder );
      }
    }
  }
}
