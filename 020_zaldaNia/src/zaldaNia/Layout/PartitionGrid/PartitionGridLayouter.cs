/*
 * Lays out a graph by splitting it into partitions, laying out each partition separately, then
 * arranging the partitions and routing the edges between them. ApplyLayout gets a partition id for
 * every node from the finder and marks each edge whose end ids differ as an inter edge. It runs
 * the core layout with those edges hidden, then hands the id map and the inter-edge map to the
 * optional placer and router. The nested classes are the built-in strategies returned by the
 * static factory methods: a channel or orthogonal router, an edge-betweenness finder and a
 * component-based placer.
 */
using System;
using zaldaNia.Algorithms;
using zaldaNia.Annotations;
using zaldaNia.Collections;
using zaldaNia.Geometry;
using zaldaNia.Layout;
using zaldaNia.Layout.Router;

namespace zaldaNia.Layout.PartitionGrid {

  /// <summary>
  /// Layout stage that divides the graph into partitions, places the partitions and routes the edges
  /// that connect nodes of different partitions.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The partitions are determined by the <see cref="PartitionFinder"/>, which is mandatory.
  /// The core layout is applied to the graph without the edges between different partitions.
  /// Afterwards, the optional <see cref="PartitionPlacer"/> arranges the partitions and the optional
  /// <see cref="InterEdgeRouter"/> routes the edges.
  /// </para>
  /// </remarks>
  public class PartitionGridLayouter : AbstractLayoutStage {
    /// <summary>
    /// Required before ApplyLayout runs, which throws InvalidOperationException while it is null;
    /// the placer and router below may stay null and their steps are then skipped.
    /// </summary>
    internal IPartitionFinder partitionFinder;
    internal IPartitionPlacer partitionPlacer;
    internal IInterEdgeRouter interEdgeRouter;

    /// <summary>
    /// Creates an instance with default values.
    /// </summary>
    public PartitionGridLayouter() : base(null) {
    }

    /// <summary>
    /// Invokes the layouter by determining the partition structure and then laying out
    /// the graph's contents.
    /// </summary>
    /// <param name="graph">The graph to layout</param>
    public override void ApplyLayout([NotNull] LayoutGraph graph) {
      if (partitionFinder == null) {
        throw new InvalidOperationException("PartitionFinder must not be null");
      }
      // Filled by the finder with one int id per node; nodes with equal ids belong to the same
      // partition.
      INodeMap partitionIDMap = graph.CreateNodeMap();
      partitionFinder.FindPartitions(graph, partitionIDMap);

      IEdgeMap interEdgeMap = graph.CreateEdgeMap();
      IEdgeCursor ec = graph.GetEdgeCursor();
      while (ec.Ok) {
        Edge edge = ec.Edge;
        // True marks an inter edge: for example, ids 2 and 5 give true, and a self-loop always
        // gives false because both ends share one id.
        interEdgeMap.SetBool(edge, partitionIDMap.GetInt(edge.Source) != partitionIDMap.GetInt(edge.Target));
        ec.Next();
      }

      if (CoreLayout != null) {
        // Hiding the inter edges lets the core layout see only edges inside partitions; UnhideAll
        // must run before placement and routing because both need the inter edges back in the
        // graph.
        LayoutGraphHider hider = new LayoutGraphHider(graph);
        hider.Hide(new FilteredEdgeCursor(graph.GetEdgeCursor(), interEdgeMap));
        CoreLayout.ApplyLayout(graph);
        hider.UnhideAll();
      }

      // run partition placement and routing
      if (partitionPlacer != null) {
        // Without a placer, partitions stay where the core layout (or the input) left them.
        partitionPlacer.PlacePartitions(graph, partitionIDMap, interEdgeMap);
      }
      // Runs after placement so edges are routed between the final partition positions.
      if (interEdgeRouter != null) {
        interEdgeRouter.RouteInterEdges(graph, partitionIDMap, interEdgeMap);
      }

      // Both maps are shared with the placer and router, so they are released only after those
      // steps finish.
      graph.DisposeEdgeMap(interEdgeMap);
      graph.DisposeNodeMap(partitionIDMap);
    }

    /// <summary>
    /// Gets or sets the strategy that assigns a partition id to each node.
    /// </summary>
    [CanBeNull]
    public virtual IPartitionFinder PartitionFinder {
      get { return partitionFinder; }
      set { partitionFinder = value; }
    }

    /// <summary>
    /// Gets or sets the strategy that arranges the partitions.
    /// </summary>
    [CanBeNull]
    public virtual IPartitionPlacer PartitionPlacer {
      get { return partitionPlacer; }
      set { partitionPlacer = value; }
    }

    /// <summary>
    /// Gets or sets the strategy that routes the edges between different partitions.
    /// </summary>
    [CanBeNull]
    public virtual IInterEdgeRouter InterEdgeRouter {
      get { return interEdgeRouter; }
      set { interEdgeRouter = value; }
    }

    /// <summary>
    /// Creates an edge router for edges between partitions that is based on the given channel edge router.
    /// </summary>
    [NotNull]
    public static IInterEdgeRouter CreateChannelInterEdgeRouter([CanBeNull] ChannelEdgeRouter router = null) {
      // A null router makes the wrapper build its own channel router with a balanced orthogonal
      // shortest-path finder.
      return new ChannelInterEdgeRouter(router);
    }

    /// <summary>
    /// Creates an edge router for edges between partitions that is based on the given orthogonal edge router.
    /// </summary>
    [NotNull]
    public static IInterEdgeRouter CreateOrthogonalInterEdgeRouter([CanBeNull] EdgeRouter router = null) {
      // A null router makes the wrapper build a default EdgeRouter.
      return new OrthogonalInterEdgeRouter(router);
    }

    /// <summary>
    /// Creates a partition finder that clusters the graph into the given range of partitions.
    /// </summary>
    [NotNull]
    public static IPartitionFinder CreateEdgeBetweennessPartitionFinder(int minimumPartitionCount = 0, int maximumPartitionCount = int.MaxValue) {
      // The defaults, 0 and int.MaxValue, place no practical limit on the partition count.
      return new EdgeBetweennessPartitionFinder(minimumPartitionCount, maximumPartitionCount);
    }

    /// <summary>
    /// Creates a partition placer that arranges the partitions with the given component layout.
    /// </summary>
    [NotNull]
    public static IPartitionPlacer CreateComponentPartitionPlacer([CanBeNull] ComponentLayout componentLayout = null) {
      // A null layout makes the placer build a ComponentLayout that packs the partitions into a
      // compact rectangle.
      return new ComponentPartitionPlacer(componentLayout);
    }

    /// <summary>
    /// Routes with a ChannelEdgeRouter, either only the inter edges or every edge, and can surround
    /// the drawing with a temporary frame of obstacle nodes that limits how far routes may stray.
    /// </summary>
    internal class ChannelInterEdgeRouter : IInterEdgeRouter {
      private ChannelEdgeRouter edgeRouter;
      private object affectedEdgesDpKey;
      private bool routeInterEdgesOnly;
      private double marginRatio;

      public ChannelInterEdgeRouter(ChannelEdgeRouter router = null) {
        if (router == null) {
          // Default path finder: balanced routing mode and a center-to-space ratio of 0.75.
          ChannelEdgeRouter.OrthogonalShortestPathPathFinder pathFinder = new ChannelEdgeRouter.OrthogonalShortestPathPathFinder();
          pathFinder.RoutingMode = PathFinderRoutingMode.Balanced;
          pathFinder.CenterToSpaceRatio = 0.75;
          edgeRouter = new ChannelEdgeRouter();
          edgeRouter.PathFinderStrategy = pathFinder;
        } else {
          edgeRouter = router;
        }
        affectedEdgesDpKey = LayoutKeys.AffectedEdgesDpKey;
        routeInterEdgesOnly = false;
        // With the default ratio of -1 both margins come out negative in RouteWithMargin, so no
        // frame nodes are created.
        marginRatio = -1d;
      }

      public virtual bool RouteInterEdgesOnly {
        get { return routeInterEdgesOnly; }
        set { routeInterEdgesOnly = value; }
      }

      public virtual object AffectedEdgesDpKey {
        get { return affectedEdgesDpKey; }
        set { affectedEdgesDpKey = value; }
      }

      public virtual ChannelEdgeRouter EdgeRouter {
        get { return edgeRouter; }
        set { edgeRouter = value; }
      }

      public virtual double MarginRatio {
        get { return marginRatio; }
        set { marginRatio = value; }
      }

      public virtual void RouteInterEdges(LayoutGraph graph, IDataProvider partitionIDDP, IDataProvider interEdgeDP) {
        if (routeInterEdgesOnly) {
          // RouteAffectedEdges restricts routing to the inter edges, while RouteAllEdges reroutes
          // everything but pins the ports of edges inside partitions.
          RouteAffectedEdges(graph, interEdgeDP);
          return;
        }
        RouteAllEdges(graph, interEdgeDP);
      }

      private void RouteAffectedEdges(LayoutGraph graph, IDataProvider interEdgeDP) {
        IDataProvider previousProvider = graph.GetDataProvider(affectedEdgesDpKey);
        // The inter-edge map temporarily replaces any provider already registered under the key;
        // it is restored after routing.
        graph.AddDataProvider(affectedEdgesDpKey, interEdgeDP);
        ILayoutAlgorithm strategy = edgeRouter.PathFinderStrategy;
        // The key is pushed into the known path-finder and distribution strategies so they read
        // the same affected-edges provider; other strategy types are left unchanged.
        if (strategy is ChannelEdgeRouter.OrthogonalShortestPathPathFinder) {
          ((ChannelEdgeRouter.OrthogonalShortestPathPathFinder) strategy).AffectedEdgesDpKey = affectedEdgesDpKey;
        } else if (strategy is OrthogonalPatternEdgeRouter) {
          ((OrthogonalPatternEdgeRouter) strategy).AffectedEdgesDpKey = affectedEdgesDpKey;
        }
        strategy = edgeRouter.EdgeDistributionStrategy;
        if (strategy is OrthogonalSegmentDistributionStage) {
          ((OrthogonalSegmentDistributionStage) strategy).AffectedEdgesDpKey = affectedEdgesDpKey;
        }
        RouteWithMargin(graph);
        // The temporary provider is removed, and the previous one, if any, is registered again, so
        // the graph's registrations match their state before the call.
        graph.RemoveDataProvider(affectedEdgesDpKey);
        if (previousProvider != null) {
          graph.AddDataProvider(affectedEdgesDpKey, previousProvider);
        }
      }

      private void RouteAllEdges(LayoutGraph graph, IDataProvider interEdgeDP) {
        // Existing port constraints are read first so they can be copied into the temporary maps
        // and registered again afterwards.
        IDataProvider targetPortConstraintDP = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
        IDataProvider sourcePortConstraintDP = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
        IEdgeMap sourcePortConstraintMap = graph.CreateEdgeMap();
        IEdgeMap targetPortConstraintMap = graph.CreateEdgeMap();
        PortConstraintConfigurator configurator = new PortConstraintConfigurator();
        for (IEdgeCursor ec = graph.GetEdgeCursor(); ec.Ok; ec.Next()) {
          Edge edge = ec.Edge;
          bool interEdge = interEdgeDP.GetBool(edge);

          object sourcePortConstraint = sourcePortConstraintDP != null ? sourcePortConstraintDP.Get(edge) : null;
          // An existing constraint is always kept, for inter edges too.
          if (sourcePortConstraint != null) {
            sourcePortConstraintMap.Set(edge, sourcePortConstraint);
          } else if (!interEdge) {
            sourcePortConstraintMap.Set(edge, configurator.CreatePortConstraintFromSketch(graph, edge, true, false));
          }

          object targetPortConstraint = targetPortConstraintDP != null ? targetPortConstraintDP.Get(edge) : null;
          if (targetPortConstraint != null) {
            targetPortConstraintMap.Set(edge, targetPortConstraint);
          } else if (!interEdge) {
            targetPortConstraintMap.Set(edge, configurator.CreatePortConstraintFromSketch(graph, edge, false, false));
          }
        }

        // The temporary maps replace the original providers only while routing runs.
        graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, sourcePortConstraintMap);
        graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, targetPortConstraintMap);
        RouteWithMargin(graph);
        graph.RemoveDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
        graph.RemoveDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
        graph.DisposeEdgeMap(targetPortConstraintMap);
        graph.DisposeEdgeMap(sourcePortConstraintMap);
        // Re-registers the original providers after the temporary maps are removed and disposed; a
        // key that had no provider stays unregistered.
        if (sourcePortConstraintDP != null) {
          graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, sourcePortConstraintDP);
        }
        if (targetPortConstraintDP != null) {
          graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, targetPortConstraintDP);
        }
      }

      /// <summary>
      /// Adds four thin nodes forming a frame around the current bounding box as obstacles, routes,
      /// then removes them. The margins keep the frame's aspect ratio equal to the drawing's.
      /// Example: width 200, height 100, ratio 0.1 give aspect 2, vertical margin 10 and horizontal
      /// margin ((20+100)*2-200)/2 = 20, so the frame's inner area is 240 by 120.
      /// </summary>
      private void RouteWithMargin(LayoutGraph graph) {
        RectD bounds = graph.GetBoundingBox();
        double width = bounds.Width;
        double height = bounds.Height;
        // A zero height is treated as aspect 1 so the division cannot fail; the else branch then
        // divides by 1.
        double aspectRatio = height != 0d ? width / height : 1d;

        double horizontalMargin;
        double verticalMargin;
        // The ratio applies to the shorter side: for wide drawings to the height, otherwise to the
        // width, and the other margin is derived from it.
        if (aspectRatio > 1d) {
          verticalMargin = height * marginRatio;
          horizontalMargin = ((2d * verticalMargin + height) * aspectRatio - width) / 2d;
        } else {
          horizontalMargin = width * marginRatio;
          verticalMargin = ((2d * horizontalMargin + width) / aspectRatio - height) / 2d;
        }

        // Frame nodes are 10 units thick and sit just outside the margins.
        double thickness = 10d;
        Node top = null;
        Node left = null;
        Node bottom = null;
        Node right = null;
        // The top and bottom bars span the full width plus both horizontal margins and
        // thicknesses, so they reach over the side bars; a negative horizontal margin counts as 0
        // here.
        if (verticalMargin >= 0d) {
          double margin = Math.Max(horizontalMargin, 0d);
          top = graph.CreateNode();
          graph.SetSize(top, width + 2d * margin + 2d * thickness, thickness);
          graph.SetLocation(top, bounds.X - margin - thickness, bounds.Y - verticalMargin - thickness);
          bottom = graph.CreateNode();
          graph.SetSize(bottom, width + 2d * margin + 2d * thickness, thickness);
          graph.SetLocation(bottom, bounds.X - margin - thickness, bounds.Y + height + verticalMargin);
        }
        // The side bars span the height plus both vertical margins and sit between the top and
        // bottom bars; each pair is created only when its own margin is not negative.
        if (horizontalMargin >= 0d) {
          double margin = Math.Max(verticalMargin, 0d);
          left = graph.CreateNode();
          graph.SetSize(left, thickness, height + 2d * margin);
          graph.SetLocation(left, bounds.X - horizontalMargin - thickness, bounds.Y - margin);
          right = graph.CreateNode();
          graph.SetSize(right, thickness, height + 2d * margin);
          graph.SetLocation(right, bounds.X + width + horizontalMargin, bounds.Y - margin);
        }

        IDataProvider nodeIdDP = graph.GetDataProvider(LayoutKeys.NodeIdDpKey);
        if (nodeIdDP != null) {
          // While the router runs, nodes for which the original id provider returns null get the
          // node object itself as id; the original provider is registered again afterwards.
          graph.AddDataProvider(LayoutKeys.NodeIdDpKey, new NodeIdFallbackProvider(nodeIdDP));
        }
        edgeRouter.ApplyLayout(graph);
        if (nodeIdDP != null) {
          graph.AddDataProvider(LayoutKeys.NodeIdDpKey, nodeIdDP);
        }

        // The frame nodes are removed after routing so they never remain in the result.
        if (right != null) {
          graph.RemoveNode(right);
        }
        if (left != null) {
          graph.RemoveNode(left);
        }
        if (bottom != null) {
          graph.RemoveNode(bottom);
        }
        if (top != null) {
          graph.RemoveNode(top);
        }
      }

      private sealed class NodeIdFallbackProvider : DataProviderAdapter {
        private readonly IDataProvider nodeIdProvider;

        public NodeIdFallbackProvider(IDataProvider provider) {
          nodeIdProvider = provider;
        }

        /// <summary>
        /// Returns the wrapped id if it is not null, otherwise the queried key itself.
        /// </summary>
        public override object Get(object key) {
          object id = nodeIdProvider.Get(key);
          if (id != null) {
            return id;
          }
          return key;
        }
      }
    }

    /// <summary>
    /// Routes with an EdgeRouter, switching its scope between affected edges only and all edges.
    /// </summary>
    internal class OrthogonalInterEdgeRouter : IInterEdgeRouter {
      internal EdgeRouter edgeRouter;
      private bool routeInterEdgesOnly;

      public OrthogonalInterEdgeRouter(EdgeRouter router = null) {
        edgeRouter = router ?? new EdgeRouter(null);
      }

      public virtual object AffectedEdgesDpKey {
        // Reads and writes the key on the wrapped router, so it follows any router later set via
        // EdgeRouter.
        get { return edgeRouter.AffectedEdgesDpKey; }
        set { edgeRouter.AffectedEdgesDpKey = value; }
      }

      public virtual bool RouteInterEdgesOnly {
        get { return routeInterEdgesOnly; }
        set { routeInterEdgesOnly = value; }
      }

      public virtual void RouteInterEdges(LayoutGraph graph, IDataProvider partitionIDDP, IDataProvider interEdgeDP) {
        object affectedEdgesKey = AffectedEdgesDpKey;
        // The provider read here is put back after routing, when only the inter edges were routed.
        IDataProvider previousProvider = graph.GetDataProvider(affectedEdgesKey);
        if (routeInterEdgesOnly) {
          // The inter-edge map is registered under the affected-edges key, so with
          // RouteAffectedEdges scope only edges marked true are rerouted.
          graph.AddDataProvider(affectedEdgesKey, interEdgeDP);
          edgeRouter.AffectedEdgesDpKey = affectedEdgesKey;
          edgeRouter.Scope = Scope.RouteAffectedEdges;
        } else {
          edgeRouter.Scope = Scope.RouteAllEdges;
        }
        edgeRouter.ApplyLayout(graph);
        // Nothing was registered in the all-edges case, so only the affected-only case needs
        // cleanup.
        if (routeInterEdgesOnly) {
          graph.RemoveDataProvider(affectedEdgesKey);
          if (previousProvider != null) {
            graph.AddDataProvider(affectedEdgesKey, previousProvider);
          }
        }
      }

      public virtual EdgeRouter EdgeRouter {
        get { return edgeRouter; }
        set { edgeRouter = value; }
      }
    }

    /// <summary>
    /// Finds partitions by edge-betweenness clustering within a minimum and maximum cluster count.
    /// </summary>
    internal class EdgeBetweennessPartitionFinder : IPartitionFinder {
      internal int minimumPartitionCount;
      internal int maximumPartitionCount = int.MaxValue;

      public EdgeBetweennessPartitionFinder(int minimumPartitionCount = 0, int maximumPartitionCount = int.MaxValue) {
        this.minimumPartitionCount = minimumPartitionCount;
        this.maximumPartitionCount = maximumPartitionCount;
      }

      public virtual void FindPartitions(LayoutGraph graph, INodeMap partitionIDMap) {
        // Each extra connected component raises the maximum: a maximum of 3 with 4 components
        // allows 3 + 3 = 6 clusters.
        int componentCount = GraphConnectivity.ConnectedComponents(graph).Length;
        int maximum = maximumPartitionCount;
        if (componentCount > 1) {
          maximum += componentCount - 1;
          // Catches int overflow: int.MaxValue plus 3 wraps to a negative value, so the unadjusted
          // maximum is used instead.
          if (maximum <= 0) {
            maximum = maximumPartitionCount;
          }
        }
        Groups.EdgeBetweennessClustering(graph, partitionIDMap, false,
            Math.Min(minimumPartitionCount, graph.N), maximum, null);
      }

      public virtual int MaximumPartitionCount {
        get { return maximumPartitionCount; }
        set {
          if (value < 0) {
            throw new ArgumentException("Negative maximum partition count: " + value.ToString());
          }
          maximumPartitionCount = value;
        }
      }

      public virtual int MinimumPartitionCount {
        get { return minimumPartitionCount; }
        set {
          if (value < 0) {
            throw new ArgumentException("Negative minimum partition count: " + value.ToString());
          }
          minimumPartitionCount = value;
        }
      }
    }

    internal class ComponentPartitionPlacer : IPartitionPlacer {
      internal ComponentLayout componentLayout;

      /// <summary>
      /// A given layout is used as is; otherwise a default ComponentLayout is built.
      /// </summary>
      public ComponentPartitionPlacer(ComponentLayout layout = null) {
        if (layout != null) {
          componentLayout = layout;
          return;
        }
        componentLayout = new ComponentLayout(null);
        // Packs the partitions into a compact rectangle.
        componentLayout.Style = ComponentArrangementStyles.PackedCompactRectangle;
      }

      public virtual void PlacePartitions(LayoutGraph graph, IDataProvider partitionIDDP, IDataProvider interEdgeDP) {
        LayoutGraphHider hider = new LayoutGraphHider(graph);
        // With inter edges hidden, the connected pieces seen by the component layout never span
        // two partitions, so each is moved as one block.
        hider.Hide(new FilteredEdgeCursor(graph.GetEdgeCursor(), interEdgeDP));
        componentLayout.ApplyLayout(graph);
        hider.UnhideAll();
      }

      public virtual ComponentLayout ComponentLayout {
        get { return componentLayout; }
        set { componentLayout = value; }
      }
    }

    /// <summary>
    /// Assigns a partition id to each node of the graph.
    /// </summary>
    public interface IPartitionFinder {
      /// <summary>
      /// Implementations must store an int id for every node, since ApplyLayout reads it with
      /// GetInt.
      /// </summary>
      void FindPartitions([NotNull] LayoutGraph graph, [NotNull] INodeMap partitionIDMap);
    }

    /// <summary>
    /// Routes the edges between nodes of different partitions.
    /// </summary>
    public interface IInterEdgeRouter {
      /// <summary>
      /// The inter-edge provider returns true for edges whose ends lie in different partitions.
      /// </summary>
      void RouteInterEdges([NotNull] LayoutGraph graph, [NotNull] IDataProvider partitionIDDP, [NotNull] IDataProvider interEdgeDP);

      /// <summary>
      /// When true, only inter edges are rerouted; otherwise all edges are routed.
      /// </summary>
      bool RouteInterEdgesOnly { get; set; }
    }

    /// <summary>
    /// Arranges the partitions of the graph.
    /// </summary>
    public interface IPartitionPlacer {
      /// <summary>
      /// Receives the same id and inter-edge maps that ApplyLayout passes to the router afterwards.
      /// </summary>
      void PlacePartitions([NotNull] LayoutGraph graph, [NotNull] IDataProvider partitionIDDP, [NotNull] IDataProvider interEdgeDP);
    }
  }
}
