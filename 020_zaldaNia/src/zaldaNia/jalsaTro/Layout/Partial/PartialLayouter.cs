/*
 * Places a marked subset of nodes (the partial nodes) into a drawing whose other nodes keep their
 * positions, then routes the edges that touch them. PerformLayout first records the center of a
 * reference node and settles the flow direction. It then runs an orientation stage whose core step
 * is LayoutPartialGraph. That step splits the partial nodes into components, lays out each one
 * alone with the core layouter and orders them through a constraint graph and priority queue. It
 * then positions each component with the arranger and routes partial and inter edges. Finally the
 * whole graph is shifted so the reference node's center is back where it was. Most working state
 * lives in fields that Prepare fills and later steps read, so the steps must run in this order
 * within one call.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Hierarchic;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.Layout.Organic;
using zaldaNia.jalsaTro.Layout.Orthogonal;
using zaldaNia.jalsaTro.Layout.Router;
using zaldaNia.jalsaTro.Layout.Router.Polyline;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Partial
{
	/// <summary>
	/// The PartialLayouter allows you to place a subgraph (a so-called partial graph) of the whole graph.
	/// The positions of the remaining (fixed) nodes are not changed; the partial nodes are placed
	/// into the existing drawing and the edges connecting them are routed afterwards.
	/// </summary>
	public class PartialLayouter : CoreDelegatingLayouter
	{
		/// <summary>
		/// Tolerance used by HasMostlyOctilinearEdges: a segment counts as octilinear when one of
		/// its deltas is at most this, or when both deltas differ by at most this.
		/// </summary>
		private const double Epsilon = 0.001;
		/// <summary>
		/// A mix of edges only counts as mostly octilinear when the octilinear edges are more than
		/// this fraction of the counted edges.
		/// </summary>
		private const double HalfRatio = 0.5;
		internal const double DefaultSpacing = 500d;

		/// <summary>
		/// DataProvider that marks the partial nodes.
		/// </summary>
		public static readonly object PartialNodesDpKey = "y.layout.partial.PartialLayouter.PARTIAL_NODES_DPKEY";
		/// <summary>
		/// DataProvider that marks the partial edges.
		/// </summary>
		public static readonly object PartialEdgesDpKey = "y.layout.partial.PartialLayouter.PARTIAL_EDGES_DPKEY";
		/// <summary>
		/// Specifies the key that is used to mark the edges that have to be routed.
		/// </summary>
		public static readonly string RouteEdgeDpKey = "y.layout.partial.PartialLayouter.ROUTE_EDGE_DPKEY";
		/// <summary>
		/// DataProvider that provides the assignment of nodes to components.
		/// </summary>
		public static readonly object ComponentAssignmentDpKey = "y.layout.PartialLayouter.COMPONENT_ASSIGNMENT_DPKEY";
		/// <summary>
		/// Value that ComputeComponents stores in componentIds for every node outside all
		/// components, which means every fixed node.
		/// </summary>
		internal static readonly string RemainMarker = "remain";
		/// <summary>
		/// Prefix for component ids: component i gets this prefix followed by i. All nodes of one
		/// component hold the same string instance, so the reference comparisons with != elsewhere
		/// tell components apart.
		/// </summary>
		internal static readonly string ComponentMarker = "component";

		/// <summary>
		/// Returned by GetInsets when there is no insets provider or it yields no insets for a
		/// group, so callers can always add the sides.
		/// </summary>
		private static readonly Insets ZeroInsets = new Insets(0d, 0d, 0d, 0d);

		private ILayoutStage coreLayouter;
		/// <summary>
		/// Filled by CollectNodes: nodes marked by the partial-node provider go here, and all
		/// others go to fixedNodes. With no provider, every node is fixed.
		/// </summary>
		private NodeList partialNodes;
		private NodeList fixedNodes;
		/// <summary>
		/// Edges whose two ends lie in different components, or with one end fixed. Collected after
		/// componentIds exists, and routed at the end unless routing happens right after each
		/// placement.
		/// </summary>
		private EdgeList interEdges;
		private EdgeList partialEdges;
		/// <summary>
		/// One node list per component. OrderComponents replaces the array with the same lists in
		/// placement order.
		/// </summary>
		private NodeList[] subgraphComponents;
		/// <summary>
		/// Size each partial group should get, and the union of its fixed and nested content. Both
		/// maps are rebuilt by ComputePartialGroupSizes on every ArrangeComponents call.
		/// </summary>
		private INodeMap groupSizes;
		private INodeMap groupContentBounds;
		private bool fixedGroupResizingEnabled;
		/// <summary>
		/// Group nodes not marked partial. BuildConstraintGraph fills this list, and
		/// CreatePlacement reads it to add obstacles.
		/// </summary>
		private NodeList fixedGroupNodes;
		/// <summary>
		/// Start of the run in milliseconds, the base from which the remaining MaximalDuration
		/// budget is computed.
		/// </summary>
		private long startTime;
		/// <summary>
		/// Codes of the public enums, kept as sbyte. The routing, partition and positioning code
		/// compares them against literal numbers.
		/// </summary>
		private sbyte edgeRoutingStrategy;
		private sbyte partitionMode;
		private sbyte positioningStrategy;
		/// <summary>
		/// Maps every node to RemainMarker or to the id string of its component.
		/// </summary>
		private INodeMap componentIds;
		/// <summary>
		/// Keyed by component id string: the fixed or earlier-ordered nodes a component connects
		/// to, and the edges to them. OrderComponents extends both lists as components are ordered.
		/// </summary>
		private DataMap componentNeighbors;
		private DataMap componentFixedEdges;
		/// <summary>
		/// Maps a group node to the list of components whose first node is one of its children.
		/// </summary>
		private INodeMap groupComponents;
		private DataMap nodeComponents;
		/// <summary>
		/// Maps a component to the RouteResult from ComputeComponentPosition. The arranger receives
		/// it, or null when no placer ran.
		/// </summary>
		private DataMap componentRoutes;
		/// <summary>
		/// Keyed by component node list. Outer edges leave the component, including those to fixed
		/// nodes. Inner edges have both ends inside it and are recorded once, from the source side.
		/// </summary>
		private DataMap componentOuterEdges;
		private DataMap componentInnerEdges;
		private INodeMap partialGroupNodes;
		/// <summary>
		/// Created in Prepare and disposed at the end of LayoutPartialGraph. Every hierarchy query
		/// has to happen inside that window.
		/// </summary>
		private GroupHierarchy hierarchy;
		/// <summary>
		/// Node whose center PerformLayout restores at the end. GetReferenceCenter chooses it.
		/// </summary>
		private Node referenceNode;
		private ComponentArranger arranger;
		private bool considerDirection;
		private bool considerNodeAlignment;
		private bool applyGroupNodeSizes = true;
		private double minimumGroupHeight;
		private double componentDistance;
		private int minimalNodeDistance;
		private ILayoutStage edgeRouter;
		private bool customEdgeRouter;
		/// <summary>
		/// Fallback target when a component has no placed neighbours at all. CollectNodes seeds it
		/// with the first fixed node's location only while it is null, and each
		/// ComputeComponentPosition call overwrites it.
		/// </summary>
		private Point2D lastPosition;
		private bool optimizeLayoutOrientation;
		private bool allowMirroring;
		private bool routeInterEdgesImmediately;
		/// <summary>
		/// Created only for a set flow direction with partition mode 0. Its partition index raises
		/// priorities and its free areas restrict placements.
		/// </summary>
		private InterEdgeRouter2 partitionRouter;
		/// <summary>
		/// A code of -1 means no direction. PerformLayout then uses orientation 0 and turns off
		/// considerDirection.
		/// </summary>
		private sbyte flowDirection = -1;
		/// <summary>
		/// The exact value int.MaxValue means no limit. Any other value is a budget counted from
		/// startTime.
		/// </summary>
		private long maximalDuration = int.MaxValue;
		private bool packComponents = true;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public PartialLayouter()
		{
			// Partial group nodes are recorded in this map in CollectNodes.
			partialGroupNodes = MapFactory.CreateHashedNodeMap();
			coreLayouter = null;
			// Positioning code 2 is one of the two codes PlaceSubgraphs acts on. Code 3 is the
			// polar variant.
			positioningStrategy = 2;
			this.partitionMode = 0;
			this.flowDirection = -1;
			this.minimalNodeDistance = 15;
			// Spacing for component distances and hierarchic layer distance, always five more than
			// the node distance: 15 gives 20 here.
			this.componentDistance = this.minimalNodeDistance + 5;
			this.arranger = new ComponentArranger();
			this.considerDirection = false;
			this.allowMirroring = false;
			this.optimizeLayoutOrientation = false;
			// Setting the property rather than the field also builds the matching default router
			// and clears customEdgeRouter.
			this.EdgeRoutingStrategy = LayoutStyle.Straightline;
		}

		/// <summary>
		/// Class constructor. Additionally sets layout algorithm responsible for the subgraph.
		/// </summary>
		/// <param name="subgraphLayouter">algorithm responsible for laying out the subgraph</param>
		public PartialLayouter(ILayoutStage subgraphLayouter) : this()
		{
			// The chained constructor has already set every default, so only the core layouter is
			// added.
			coreLayouter = subgraphLayouter;
		}

		public override ILayoutStage CoreLayouter
		{
			get
			{
				// The base class's CoreLayouter is overridden to read and write this class's own
				// field, which LayoutComponents, LayoutSubgraph and CanLayout use.
				return coreLayouter;
			}
			set
			{
				coreLayouter = value;
			}
		}

		/// <summary>
		/// Specifies the maximum duration in milliseconds the placement of the subgraph is allowed to take.
		/// By default, the maximal duration is int.MaxValue.
		/// </summary>
		public virtual long MaximalDuration
		{
			get
			{
				return this.maximalDuration;
			}
			set
			{
				// Any value other than int.MaxValue is passed on as what is left of it. For
				// example, 1000 with 300 ms already spent gives the arranger 700.
				this.maximalDuration = value;
			}
		}

		/// <summary>
		/// Specifies whether or not the edges which connect new with old nodes (so-called <em>inter edges</em>) are routed
		/// immediately after placing each component. By default, this option is disabled.
		/// </summary>
		public virtual bool RouteInterEdgesImmediately
		{
			get
			{
				return routeInterEdgesImmediately;
			}
			set
			{
				// When true, PlaceComponents routes each component's connecting edges right after
				// placing it, and LayoutPartialGraph skips the final inter-edge pass.
				routeInterEdgesImmediately = value;
			}
		}

		/// <summary>
		/// Enables/disables component packing.
		/// </summary>
		/// <remarks>
		/// By default this flag is set to true.
		/// </remarks>
		public virtual bool PackComponents
		{
			get
			{
				return packComponents;
			}
			set
			{
				// Passed to the arranger in ConfigureArranger before each placement run.
				packComponents = value;
			}
		}

		/// <summary>
		/// Specifies whether fixed group nodes may be resized to make room for the placed subgraph.
		/// By default, this option is disabled.
		/// </summary>
		public virtual bool FixedGroupResizingEnabled
		{
			get
			{
				return this.fixedGroupResizingEnabled;
			}
			set
			{
				// Also enables resizing of enclosing groups after placement, obstacle rectangles
				// for other fixed groups, and the extra ordering edges in BuildConstraintGraph.
				this.fixedGroupResizingEnabled = value;
			}
		}

		/// <summary>
		/// Gets or sets the strategy how to place subgraph
		/// </summary>
		public virtual OrderingMode PositioningStrategy
		{
			get
			{
				return (OrderingMode)positioningStrategy;
			}
			set
			{
				// PlaceSubgraphs reacts only to codes 2 and 3. Any other code leaves components
				// where LayoutComponents put them.
				positioningStrategy = (sbyte)value;
			}
		}

		/// <summary>
		/// Specifies the minimal distance that is kept between two nodes, in particular between those nodes
		/// which form the subgraph and those of the fixed graph.
		/// </summary>
		public virtual int MinimalNodeDistance
		{
			get
			{
				return this.minimalNodeDistance;
			}
			set
			{
				this.minimalNodeDistance = value;
				// Keeps componentDistance five above the node distance. For example, 30 gives 35.
				this.componentDistance = value + 5;
			}
		}

		/// <summary>
		/// Specifies whether or not the placed nodes are aligned with their already placed neighbours.
		/// By default, this option is disabled.
		/// </summary>
		public virtual bool ConsiderNodeAlignment
		{
			get
			{
				return this.considerNodeAlignment;
			}
			set
			{
				// Applies to non-group components only. PlaceComponents switches alignment off for
				// partial group components and restores it for the next ordinary component.
				this.considerNodeAlignment = value;
			}
		}

		/// <summary>
		/// Specifies whether the partial group nodes get the sizes computed for their content, and are fitted to their
		/// children after the placement. When disabled, they keep their current sizes. By default, this option is enabled.
		/// </summary>
		public virtual bool ApplyGroupNodeSizes
		{
			get
			{
				return this.applyGroupNodeSizes;
			}
			set
			{
				// When false, ComputePartialGroupSize keeps current group bounds and
				// AdjustPartialGroupBounds skips fitting.
				this.applyGroupNodeSizes = value;
			}
		}

		/// <summary>
		/// Specifies the least height of a group node that the layouter sizes. By default, it is 0.
		/// </summary>
		public virtual double MinimumGroupHeight
		{
			get
			{
				return this.minimumGroupHeight;
			}
			set
			{
				// Applied both to computed group sizes and when fitting groups to their children,
				// growing the height evenly above and below.
				this.minimumGroupHeight = value;
			}
		}

		public override bool CanLayout(LayoutGraph graph)
		{
			// With no core layouter, components keep their current internal arrangement, so any
			// graph is accepted.
			return coreLayouter == null || coreLayouter.CanLayout(graph);
		}

		/// <summary>
		/// Specifies how the partial nodes are divided into the components that are placed one by one.
		/// </summary>
		public virtual PartitionMode SubgraphPartitionMode
		{
			get
			{
				return (PartitionMode)this.partitionMode;
			}
			set
			{
				// Codes: 0 makes each partial node its own component, 1 uses connectivity among
				// partial nodes, 2 uses clustering, and any other code groups nodes by parent and
				// assigned component id.
				this.partitionMode = (sbyte)value;
			}
		}

		/// <summary>
		/// Specifies whether or not to optimize the orientation of the placed components depending on their connections.
		/// </summary>
		/// <remarks>
		/// By default, this option is disabled.
		/// </remarks>
		public virtual bool OptimizeLayoutOrientation
		{
			get
			{
				return this.optimizeLayoutOrientation;
			}
			set
			{
				// Enables ReplaceUpwardComponents after the first placement pass.
				this.optimizeLayoutOrientation = value;
			}
		}

		/// <summary>
		/// Gets or sets the router that routes the partial and new inter edges.
		/// </summary>
		public virtual ILayoutStage EdgeRouter
		{
			get
			{
				return this.edgeRouter;
			}
			set
			{
				this.edgeRouter = value;
				// A custom router is used as given. ConfigureEdgeRouter leaves it untouched, and
				// RouteEdges calls it for every routing strategy.
				customEdgeRouter = true;
			}
		}

		/// <summary>
		/// Specifies the routing style how to route inter edges. By default, straight line is the routing style.
		/// </summary>
		public virtual LayoutStyle EdgeRoutingStrategy
		{
			get
			{
				return (LayoutStyle)this.edgeRoutingStrategy;
			}
			set
			{
				this.edgeRoutingStrategy = (sbyte)value;
				// Choosing a strategy drops any custom router. Whichever of EdgeRouter and
				// EdgeRoutingStrategy was set last decides routing.
				customEdgeRouter = false;
				this.CreateDefaultEdgeRouter(this.edgeRoutingStrategy);
			}
		}

		/// <summary>
		/// Specifies the main direction in which the subgraph is placed.
		/// </summary>
		public virtual FlowDirection SubgraphFlowDirection
		{
			get
			{
				return (FlowDirection)this.flowDirection;
			}
			set
			{
				this.flowDirection = (sbyte)value;
				// PerformLayout may later override considerDirection when the direction is
				// automatic or unset.
				this.considerDirection = !(value == zaldaNia.jalsaTro.Layout.Partial.FlowDirection.None);
			}
		}

		/// <summary>
		/// Specifies whether or not horizontal/vertical mirroring of the subgraph is enabled.
		/// By default, this option is disabled.
		/// </summary>
		public virtual bool AllowMirroring
		{
			get
			{
				return this.allowMirroring;
			}
			set
			{
				this.allowMirroring = value;
			}
		}

		public override void PerformLayout(LayoutGraph graph)
		{
			// A null or empty graph is left as it is.
			if (graph == null || graph.NodeCount <= 0)
			{
				return;
			}
			// Without any partial marks there is nothing to insert, so the whole graph goes to the
			// core layouter when one is set.
			if (graph.GetDataProvider(PartialNodesDpKey) == null && graph.GetDataProvider(PartialEdgesDpKey) == null)
			{
				if (coreLayouter != null)
				{
					coreLayouter.PerformLayout(graph);
				}
				return;
			}
			this.startTime = MathUtils.CurrentTimeMillis();
			// Restores each column's and row's computed geometry to its original values, so
			// GetPartitionCellBounds measures cells as they were before this run.
			PartitionGrid grid = PartitionGrid.GetPartitionGrid(graph);
			if (grid != null)
			{
				ICursor columns = grid.Columns.Cursor();
				while (columns.Ok)
				{
					IncrementalNodeInfo column = (IncrementalNodeInfo)columns.Current;
					column.ComputedPosition = column.OriginalPosition;
					column.ComputedWidth = column.OriginalWidth;
					columns.Next();
				}
				ICursor rows = grid.Rows.Cursor();
				while (rows.Ok)
				{
					LayerRow row = (LayerRow)rows.Current;
					row.ComputedPosition = row.OriginalPosition;
					row.ComputedHeight = row.OriginalHeight;
					rows.Next();
				}
			}
			// Captured before anything moves so RestoreReferencePosition can undo any overall
			// shift the orientation stage causes.
			Point2D referenceCenter = this.GetReferenceCenter(graph);
			sbyte direction = (sbyte)this.SubgraphFlowDirection;
			// Code 5 asks for a direction derived from the fixed part only: edges touching partial
			// nodes and partial edges are filtered out. A result of -1 switches direction handling
			// off.
			if (direction == 5)
			{
				IDataAccessor partialNodeProvider = graph.GetDataProvider(PartialNodesDpKey);
				IDataAccessor partialEdgeProvider = graph.GetDataProvider(PartialEdgesDpKey);
				IDataAccessor fixedEdges = new NonPartialEdgeFilter(partialNodeProvider, partialEdgeProvider);
				direction = (sbyte)LayoutHelper.FindBalancedRoute(graph, fixedEdges);
				this.considerDirection = !(direction == -1);
			}
			if (direction == -1)
			{
				direction = 0;
				this.considerDirection = false;
			}
			// The stage receives this layouter as its core. Its ApplyCoreLayout override calls
			// LayoutPartialGraph, so placement runs in the stage's oriented coordinates.
			PartitionOrientationLayouter stage = new PartialLayoutStage(this, this);
			stage.Orientation = (LayoutOrientation)direction;
			// PortSides is the stage's mirror mask; the built direction enum has no None, mask 0 mirrors none.
			stage.PortSides = (zaldaNia.jalsaTro.Layout.FlowDirection)0;
			stage.PerformLayout(graph);
			// Translates every node so the reference node's center equals its center before the
			// layout. This keeps the fixed drawing in place in absolute coordinates.
			this.RestoreReferencePosition(graph, referenceCenter);
		}

		private void CreateDefaultEdgeRouter(sbyte strategy)
		{
			// Codes 0 and 4 share one polyline router; ConfigureEdgeRouter later enables polyline
			// routing only for code 4. Code 2 leaves no router because RouteAutomatic builds one
			// per call. An unknown code keeps the previous router.
			switch (strategy)
			{
				case 4:
				case 0:
					Router.Polyline.EdgeRouter polylineRouter = new Router.Polyline.EdgeRouter();
					polylineRouter.SelectedEdgesDpKey = RouteEdgeDpKey;
					this.edgeRouter = polylineRouter;
					break;
				case 1:
					SelectedEdgesRouter straightRouter = new SelectedEdgesRouter();
					straightRouter.SelectedEdgesDpKey = RouteEdgeDpKey;
					this.edgeRouter = straightRouter;
					break;
				case 2:
					this.edgeRouter = null;
					break;
				case 3:
					this.edgeRouter = new OrganicEdgeRouter();
					break;
			}
		}

		/// <summary>
		/// Settings shared by every placement: respect fixed nodes, incremental mode and no
		/// iteration cap. The polar variant samples 200 candidate positions instead of 500.
		/// </summary>
		private void ConfigureArranger(bool polar)
		{
			this.arranger.SetMinimalNodeDistance(this.minimalNodeDistance);
			this.arranger.SetConsiderNodeAlignment(this.considerNodeAlignment);
			this.arranger.SetIncremental(true);
			this.arranger.SetPackComponents(packComponents);
			this.arranger.SetRespectFixedNodes(true);
			this.arranger.SetMaximalIterations(int.MaxValue);
			if (polar)
			{
				this.arranger.SetSampleCount(200);
				return;
			}
			this.arranger.SetSampleCount(500);
		}

		/// <summary>
		/// Uses the first node in cursor order that is not partial. If all nodes are partial, the
		/// first node is used instead. Null only results for an empty graph, which PerformLayout
		/// has already excluded.
		/// </summary>
		private Point2D GetReferenceCenter(LayoutGraph graph)
		{
			IDataAccessor partialNodeProvider = graph.GetDataProvider(PartialNodesDpKey);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			referenceNode = null;
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				if (partialNodeProvider == null || !partialNodeProvider.GetBool(node))
				{
					referenceNode = node;
					break;
				}
				nodeCursor.Next();
			}
			if (referenceNode == null && graph.FirstNode != null)
			{
				referenceNode = graph.FirstNode;
			}
			if (referenceNode == null)
			{
				return null;
			}
			return graph.GetCenter(referenceNode);
		}

		/// <summary>
		/// Runs the partial layout in a fixed order: preparation, routing of partial edges,
		/// separate layout of each component, placement, and finally inter-edge routing. Overriding
		/// subclasses reach it through the orientation stage created in PerformLayout.
		/// </summary>
		public virtual void LayoutPartialGraph(LayoutGraph graph)
		{
			this.Prepare(graph);
			if (!partialEdges.Empty)
			{
				// Partial edges connect fixed nodes only. They are routed while all partial nodes
				// are hidden, so the router sees just the fixed drawing.
				GraphHider hider = new GraphHider(graph);
				hider.HideNodes(partialNodes);
				RoutePartialEdges(graph, partialEdges);
				hider.UnhideAll();
			}
			this.LayoutComponents(graph);
			PlaceSubgraphs(graph, subgraphComponents);
			if (!routeInterEdgesImmediately)
			{
				RouteInterEdges(graph, interEdges);
			}
			// The hierarchy is no longer valid after this. Nothing after placement may query group
			// structure.
			this.hierarchy.Dispose();
		}

		/// <summary>
		/// The partition router exists only when a flow direction is set and every partial node
		/// forms its own component.
		/// </summary>
		private void InitializePartitionRouter(LayoutGraph graph)
		{
			if (this.flowDirection != -1)
			{
				if (this.partitionMode == 0)
				{
					partitionRouter = new InterEdgeRouter2(this.minimalNodeDistance);
					partitionRouter.Initialize(graph, this.hierarchy);
				}
			}
		}

		/// <summary>
		/// CollectNodes needs the hierarchy to detect groups. ComputeComponents needs the node
		/// lists, and its ordering step reads partitionRouter. Edge collection needs componentIds,
		/// so these calls cannot be reordered.
		/// </summary>
		private void Prepare(LayoutGraph graph)
		{
			this.hierarchy = new GroupHierarchy(graph);
			CollectNodes(graph);
			this.InitializePartitionRouter(graph);
			ComputeComponents(graph);
			this.CollectInterEdges(graph);
			this.CollectPartialEdges(graph);
			IEdgeCursor edgeCursor = interEdges.Edges();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				// Old paths of inter edges are dropped, because their ends will move. Only ports
				// without a port constraint are reset; constrained ports keep their points.
				LayoutHelper.ResetPath(graph, edge, false);
				if (!PortConstraint.HasSourcePortConstraint(graph, edge))
				{
					graph.SetSourcePoint(edge, Point2D.Origin);
				}
				if (!PortConstraint.HasTargetPortConstraint(graph, edge))
				{
					graph.SetTargetPoint(edge, Point2D.Origin);
				}
				edgeCursor.Next();
			}
		}

		private void CollectNodes(LayoutGraph graph)
		{
			partialNodes = new NodeList();
			fixedNodes = new NodeList();
			IDataAccessor partialNodeProvider = graph.GetDataProvider(PartialNodesDpKey);
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				// A node counts as fixed when the provider is absent or returns false for it.
				if (partialNodeProvider == null || !partialNodeProvider.GetBool(node))
				{
					fixedNodes.Add(node);
					if (lastPosition == null)
					{
						// Seeds the fallback position only once, so it ends up at the first fixed
						// node in cursor order.
						lastPosition = graph.GetLocation(node);
					}
				}
				else
				{
					partialNodes.Add(node);
					if (this.hierarchy.IsGroupNode(node))
					{
						// Partial group nodes are placed as a whole later. PlaceComponents,
						// CreatePlacement and the constraint graph treat them differently from
						// fixed groups.
						partialGroupNodes.SetBool(node, true);
					}
				}
				nodeCursor.Next();
			}
		}

		private void CollectInterEdges(Graph graph)
		{
			interEdges = new EdgeList();
			if (partialNodes != null && !partialNodes.Empty)
			{
				INodeCursor nodeCursor = partialNodes.Nodes();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					IEdgeCursor edgeCursor = node.CreateEdgeCursor();
					while (edgeCursor.Ok)
					{
						Edge edge = edgeCursor.Edge;
						// A reference comparison is enough because all nodes of a component share
						// one id instance and all fixed nodes share RemainMarker. An edge from a
						// partial node to a fixed node always qualifies.
						if (this.componentIds.Get(edge.Source) != this.componentIds.Get(edge.Target))
						{
							interEdges.Add(edge);
						}
						edgeCursor.Next();
					}
					nodeCursor.Next();
				}
			}
		}

		private void CollectPartialEdges(Graph graph)
		{
			partialEdges = new EdgeList();
			IDataAccessor partialEdgeProvider = graph.GetDataProvider(PartialEdgesDpKey);
			if (partialEdgeProvider != null)
			{
				IDataAccessor partialNodeProvider = graph.GetDataProvider(PartialNodesDpKey);
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					if (partialEdgeProvider.GetBool(edge))
					{
						// Only partial edges whose two ends are both fixed are kept. Edges
						// touching partial nodes are handled as inter edges or as edges inside a
						// component.
						if (partialNodeProvider == null
							|| (!partialNodeProvider.GetBool(edge.Source) && !partialNodeProvider.GetBool(edge.Target)))
						{
							partialEdges.Add(edge);
						}
					}
					edgeCursor.Next();
				}
			}
		}

		private void ComputeComponents(LayoutGraph graph)
		{
			// Mode 0 gives one single-node list per partial node. For example, three partial nodes
			// become three components.
			if (this.partitionMode == 0)
			{
				NodeList[] singleNodes = new NodeList[partialNodes.Count];
				int index = 0;
				INodeCursor nodeCursor = partialNodes.Nodes();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					singleNodes[index] = new NodeList();
					singleNodes[index].Add(node);
					index++;
					nodeCursor.Next();
				}
				subgraphComponents = singleNodes;
			}
			else if (this.partitionMode == 1)
			{
				// Mode 1 hides group-related edges, edges between different partition cells, and
				// all fixed nodes, then takes the connected components of what remains.
				GraphHider hider = new GraphHider(graph);
				this.HideGroupEdges(graph, hider);
				this.HideCrossCellEdges(graph, hider);
				hider.HideNodes(fixedNodes);
				subgraphComponents = ConnectivityAlgorithms.ConnectedComponents(graph);
				hider.UnhideAll();
			}
			else if (this.partitionMode == 2)
			{
				// Mode 2 hides the same edges but keeps fixed nodes, so clustering sees the whole
				// graph. ClusterNodes then keeps only the partial nodes.
				GraphHider hider = new GraphHider(graph);
				this.HideGroupEdges(graph, hider);
				this.HideCrossCellEdges(graph, hider);
				subgraphComponents = ClusterNodes(graph, partialNodes);
				hider.UnhideAll();
			}
			else
			{
				// Other modes hide fixed nodes and every edge. Temporary edges then join each
				// non-group node to the first node seen with the same parent and assigned id, so
				// connected components are exactly these groups.
				GraphHider hider = new GraphHider(graph);
				hider.HideNodes(fixedNodes);
				hider.HideEdges();
				IDataAccessor assignment = graph.GetDataProvider(ComponentAssignmentDpKey);
				EdgeList helperEdges = new EdgeList();
				HashMapping representatives = new HashMapping();
				INodeCursor nodeCursor = graph.GetNodeCursor();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					// Group nodes get no helper edge, so each partial group node becomes a
					// component of its own.
					if (!this.hierarchy.IsGroupNode(node))
					{
						object componentId;
						if (assignment != null)
						{
							componentId = assignment.Get(node);
						}
						else
						{
							componentId = null;
						}
						object parent = this.hierarchy.GetParent(node);
						// Without an assignment provider the id is null, so all partial non-group
						// nodes with the same parent end up in one component.
						ParentKeyPair key = new ParentKeyPair(this, parent, componentId);
						if (!representatives.ContainsKey(key))
						{
							representatives.Put(key, node);
						}
						else
						{
							Edge helperEdge = graph.CreateEdge((Node)representatives.Get(key), node);
							helperEdges.Add(helperEdge);
						}
					}
					nodeCursor.Next();
				}
				subgraphComponents = ConnectivityAlgorithms.ConnectedComponents(graph);
				IEdgeCursor helperCursor = helperEdges.Edges();
				while (helperCursor.Ok)
				{
					// The helper edges are removed before unhiding, so the graph keeps only its
					// own edges.
					graph.RemoveEdge(helperCursor.Edge);
					helperCursor.Next();
				}
				hider.UnhideAll();
			}

			this.componentIds = MapFactory.CreateHashedNodeMap();
			INodeCursor allNodes = graph.GetNodeCursor();
			while (allNodes.Ok)
			{
				Node node = allNodes.Node;
				// Every node starts as RemainMarker. The loop below overwrites the ids of
				// component members, so any node left over counts as fixed.
				this.componentIds.Set(node, RemainMarker);
				allNodes.Next();
			}

			int componentCount = subgraphComponents.Length;
			string[] ids = new string[componentCount];
			this.nodeComponents = new HashMapping();
			this.groupComponents = MapFactory.CreateHashedNodeMap();
			for (int i = 0; i < componentCount; i++)
			{
				ids[i] = ComponentMarker + System.Convert.ToString(i);
				NodeList component = subgraphComponents[i];
				INodeCursor componentCursor = component.Nodes();
				while (componentCursor.Ok)
				{
					Node node = componentCursor.Node;
					this.componentIds.Set(node, ids[i]);
					this.nodeComponents.Put(node, component);
					componentCursor.Next();
				}
				// A component is filed under the parent of its first node. Top-level components,
				// with no parent, are not filed.
				Node parent = this.hierarchy.GetParent(component.FirstNode());
				if (parent != null)
				{
					DoublyLinkedList components = (DoublyLinkedList)this.groupComponents.Get(parent);
					if (components == null)
					{
						components = new DoublyLinkedList();
						components.Add(component);
						this.groupComponents.Set(parent, components);
					}
					else
					{
						components.Add(component);
					}
				}
			}

			this.componentNeighbors = new HashMapping();
			componentFixedEdges = new HashMapping();
			this.componentOuterEdges = new HashMapping();
			componentInnerEdges = new HashMapping();
			for (int i = 0; i < componentCount; i++)
			{
				NodeList component = subgraphComponents[i];
				string componentId = (string)this.componentIds.Get(component.FirstNode());
				NodeList neighbors = new NodeList();
				EdgeList fixedEdges = new EdgeList();
				EdgeList outerEdges = new EdgeList();
				EdgeList innerEdges = new EdgeList();
				INodeCursor nodeCursor = component.Nodes();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					IEdgeCursor edgeCursor = node.CreateEdgeCursor();
					while (edgeCursor.Ok)
					{
						Edge edge = edgeCursor.Edge;
						Node opposite = edge.GetOpposite(node);
						string oppositeId = (string)this.componentIds.Get(opposite);
						// An edge to a fixed node also counts as an outer edge below, because the
						// ids differ.
						if (oppositeId.Equals(RemainMarker))
						{
							neighbors.Add(opposite);
							fixedEdges.Add(edge);
						}
						if (oppositeId.Equals(componentId))
						{
							// Edges inside the component are visited from both ends. They are
							// recorded only from the source side, so each is stored once.
							if (edge.Source == node)
							{
								innerEdges.Add(edge);
							}
						}
						else
						{
							outerEdges.Add(edge);
						}
						edgeCursor.Next();
					}
					nodeCursor.Next();
				}
				componentFixedEdges.Put(componentId, fixedEdges);
				this.componentNeighbors.Put(componentId, neighbors);
				this.componentOuterEdges.Put(component, outerEdges);
				componentInnerEdges.Put(component, innerEdges);
			}
			// Ordering needs the neighbour and fixed-edge lists built above, so it runs last.
			this.OrderComponents(graph);
		}

		private void LayoutComponents(LayoutGraph graph)
		{
			// Skipped without a core layouter, and components then keep their current internal
			// arrangement. The known layouter types get this class's spacing before each use.
			if (CoreLayouter != null && subgraphComponents != null)
			{
				if (coreLayouter is IncrementalHierarchicLayouter)
				{
					((IncrementalHierarchicLayouter)coreLayouter).MinimumLayerDistance = this.componentDistance;
					((IncrementalHierarchicLayouter)coreLayouter).NodeToNodeDistance = this.minimalNodeDistance;
				}
				if (coreLayouter is SmartOrganicLayouter)
				{
					((SmartOrganicLayouter)coreLayouter).MinimalNodeDistance = this.minimalNodeDistance;
				}
				if (coreLayouter is OrthogonalLayouter)
				{
					((OrthogonalLayouter)coreLayouter).Grid = this.minimalNodeDistance;
				}
				int count = subgraphComponents.Length;
				GraphHider hider = new GraphHider(graph);
				for (int i = 0; i < count; i++)
				{
					NodeList component = subgraphComponents[i];
					// Remembers where the component sits now, as the average of its node centers,
					// so it can be moved back after its own layout.
					Point2D oldCenter = this.GetAverageCenter(graph, component);
					// Hides every node, then unhides the component, so the core layouter sees only
					// this component.
					hider.HideNodes();
					hider.UnhideNodes(component, true);
					LayoutSubgraph(graph);
					RectangleBase bounds = this.GetBoundingBox(graph, component);
					Point2D newCenter = new Point2D(bounds.X + bounds.Width / 2d, bounds.Y + bounds.Height / 2d);
					// Moves the laid-out component so its bounding-box center equals the old
					// average center. For example, an old average of (50,0) and a new center of
					// (200,300) give a move of (-150,-300).
					LayoutHelper.MoveSubgraph(graph, component.Nodes(), oldCenter.XValue - newCenter.XValue, oldCenter.YValue - newCenter.YValue);
					hider.UnhideAll();
				}
			}
		}

		/// <summary>
		/// Overridable hook that lays out the visible component. The core layouter is wrapped in a
		/// DelegatingLayouter for this call.
		/// </summary>
		protected virtual void LayoutSubgraph(LayoutGraph subGraph)
		{
			new DelegatingLayouter(coreLayouter).PerformLayout(subGraph);
		}

		private Point2D GetAverageCenter(LayoutGraph graph, NodeList nodes)
		{
			double sumX = 0d;
			double sumY = 0d;
			INodeCursor nodeCursor = nodes.Nodes();
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				sumX += graph.GetCenterX(node);
				sumY += graph.GetCenterY(node);
				nodeCursor.Next();
			}
			// With an empty list both divisions are 0/0, which is NaN for doubles.
			return new Point2D(sumX / nodes.Count, sumY / nodes.Count);
		}

		protected virtual void PlaceSubgraphs(LayoutGraph graph, NodeList[] subgraphComponents)
		{
			// Routes from the previous positioning pass are discarded, so the arranger only gets
			// routes from this pass.
			this.componentRoutes = new HashMapping();
			// Code 3 configures the arranger for polar placement with fewer samples.
			this.ConfigureArranger(positioningStrategy == 3);
			if (positioningStrategy == 2)
			{
				this.ArrangeComponents(graph, subgraphComponents, false);
				this.AdjustPartialGroupBounds(graph);
				// After mirroring, components are arranged again and groups refitted, because
				// mirroring changes where inter edges pull.
				if (this.allowMirroring)
				{
					OptimizeMirroring(graph);
					this.ArrangeComponents(graph, subgraphComponents, false);
					this.AdjustPartialGroupBounds(graph);
				}
			}
			else if (positioningStrategy == 3)
			{
				this.ArrangeComponents(graph, subgraphComponents, true);
			}
		}

		/// <summary>
		/// Grows the stacked child size by half in each direction, takes at least the content
		/// bounds, adds the group's insets, and enforces any minimum size and MinimumGroupHeight.
		/// For example, 100x40 gives 150x60, or 170x80 with insets of 10 on each side.
		/// </summary>
		private Dimension2D ComputeGroupSize(Node group, RectangleD contentBounds, double width, double height, LayoutGraph graph)
		{
			double groupWidth = width * 1.5;
			double groupHeight = height * 1.5;
			if (contentBounds != null)
			{
				groupWidth = Math.Max(groupWidth, contentBounds.WidthValue);
				groupHeight = Math.Max(groupHeight, contentBounds.HeightValue);
			}
			Insets insets = this.GetInsets(group, graph);
			groupWidth += insets.left + insets.right;
			groupHeight += insets.top + insets.bottom;
			IDataAccessor minimumSizes = graph.GetDataProvider(GroupingKeys.MinimumNodeSizeDpKey);
			if (minimumSizes != null)
			{
				Dimension2D minimumSize = (Dimension2D)minimumSizes.Get(group);
				if (minimumSize != null)
				{
					groupWidth = Math.Max(groupWidth, minimumSize.WidthValue);
					groupHeight = Math.Max(groupHeight, minimumSize.HeightValue);
				}
			}
			return new Dimension2D(groupWidth, Math.Max(groupHeight, this.minimumGroupHeight));
		}

		/// <summary>
		/// Returns null for a null or empty list. Otherwise it returns the smallest rectangle
		/// covering all rectangles: (0,0,10,10) and (20,5,10,10) give (0,0,30,15).
		/// </summary>
		private RectangleD GetUnion(DoublyLinkedList rectangles)
		{
			if (rectangles == null || rectangles.Empty)
			{
				return null;
			}
			double minX = double.MaxValue;
			double maxX = double.MinValue;
			double minY = double.MaxValue;
			double maxY = double.MinValue;
			ICursor cursor = rectangles.Cursor();
			while (cursor.Ok)
			{
				RectangleD rectangle = (RectangleD)cursor.Current;
				minX = Math.Min(minX, rectangle.X);
				maxX = Math.Max(maxX, rectangle.X + rectangle.Width);
				minY = Math.Min(minY, rectangle.Y);
				maxY = Math.Max(maxY, rectangle.Y + rectangle.Height);
				cursor.Next();
			}
			return new RectangleD(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// A null argument means no restriction, so the other rectangle is returned. Disjoint
		/// rectangles give a negative width or height: (0,0,10,10) and (20,0,10,10) give width -10.
		/// </summary>
		private static RectangleD Intersect(RectangleD first, RectangleD second)
		{
			if (first == null)
			{
				return second;
			}
			if (second == null)
			{
				return first;
			}
			double minX = Math.Max(first.X, second.X);
			double minY = Math.Max(first.Y, second.Y);
			double maxX = Math.Min(first.X + first.Width, second.X + second.Width);
			double maxY = Math.Min(first.Y + first.Height, second.Y + second.Height);
			return new RectangleD(minX, minY, maxX - minX, maxY - minY);
		}

		private void AdjustPartialGroupBounds(LayoutGraph graph)
		{
			// Walked in reverse order. With a top-down listing, nested groups are fitted before
			// the groups that contain them, so outer groups see the final bounds of inner ones.
			NodeList descendants = this.hierarchy.GetDescendants(this.hierarchy.Root);
			descendants.Reverse();
			INodeCursor nodeCursor = descendants.Nodes();
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				if (this.applyGroupNodeSizes && partialGroupNodes.GetBool(node))
				{
					this.FitGroupToChildren(node, graph);
				}
				nodeCursor.Next();
			}
		}

		/// <summary>
		/// Sets the group's bounds to the union of its children, widened by its insets. The bounds
		/// then grow evenly on both sides to meet a minimum node size and MinimumGroupHeight. A
		/// group without children keeps its bounds.
		/// </summary>
		private void FitGroupToChildren(Node group, LayoutGraph graph)
		{
			double minX = double.MaxValue;
			double maxX = double.MinValue;
			double minY = double.MaxValue;
			double maxY = double.MinValue;
			NodeList children = this.hierarchy.GetChildren(group);
			if (children.Count > 0)
			{
				INodeCursor childCursor = children.Nodes();
				while (childCursor.Ok)
				{
					RectangleD childBounds = graph.GetBounds(childCursor.Node);
					minX = Math.Min(minX, childBounds.X);
					maxX = Math.Max(maxX, childBounds.X + childBounds.Width);
					minY = Math.Min(minY, childBounds.Y);
					maxY = Math.Max(maxY, childBounds.Y + childBounds.Height);
					childCursor.Next();
				}
				IDataAccessor insetsProvider = graph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
				if (insetsProvider != null)
				{
					Insets insets = MathUtils.AsInsets(insetsProvider.Get(group));
					if (insets != null)
					{
						minX -= insets.left;
						maxX += insets.right;
						minY -= insets.top;
						maxY += insets.bottom;
					}
				}
				IDataAccessor minimumSizes = graph.GetDataProvider(GroupingKeys.MinimumNodeSizeDpKey);
				if (minimumSizes != null)
				{
					Dimension2D minimumSize = (Dimension2D)minimumSizes.Get(group);
					if (minimumSize != null)
					{
						// The shortfall is split evenly. For example, children spanning 80 against
						// a minimum width of 100 widen the group by 10 on each side.
						double missingWidth = minimumSize.WidthValue - maxX + minX;
						double missingHeight = minimumSize.HeightValue - maxY + minY;
						if (missingWidth > 0d)
						{
							minX -= missingWidth * 0.5;
							maxX += missingWidth * 0.5;
						}
						if (missingHeight > 0d)
						{
							minY -= missingHeight * 0.5;
							maxY += missingHeight * 0.5;
						}
					}
				}
				double missingGroupHeight = this.minimumGroupHeight - maxY + minY;
				if (missingGroupHeight > 0d)
				{
					minY -= missingGroupHeight * 0.5;
					maxY += missingGroupHeight * 0.5;
				}
				graph.SetSize(group, maxX - minX, maxY - minY);
				graph.SetTopLeft(group, minX, minY);
			}
		}

		/// <summary>
		/// Grows a fixed group so it covers its placed children and its fixed group children plus
		/// insets. Combining with the old bounds means it never shrinks. Returns true when the
		/// bounds changed, which makes PlaceComponents go on to the next ancestor.
		/// </summary>
		private bool ResizeFixedGroup(Node group, LayoutGraph graph, INodeMap placedNodes)
		{
			double minX = double.MaxValue;
			double maxX = double.MinValue;
			double minY = double.MaxValue;
			double maxY = double.MinValue;
			INodeCursor childCursor = this.hierarchy.GetChildren(group).Nodes();
			while (childCursor.Ok)
			{
				Node child = childCursor.Node;
				// Only placed nodes and fixed groups count. Partial groups are ignored until they
				// are placed themselves.
				if (placedNodes.GetBool(child)
					|| (this.hierarchy.IsGroupNode(child) && !partialGroupNodes.GetBool(child)))
				{
					RectangleD childBounds = graph.GetBounds(childCursor.Node);
					minX = Math.Min(minX, childBounds.X);
					maxX = Math.Max(maxX, childBounds.X + childBounds.Width);
					minY = Math.Min(minY, childBounds.Y);
					maxY = Math.Max(maxY, childBounds.Y + childBounds.Height);
				}
				childCursor.Next();
			}
			IDataAccessor insetsProvider = graph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
			if (insetsProvider != null)
			{
				Insets insets = MathUtils.AsInsets(insetsProvider.Get(group));
				if (insets != null)
				{
					minX -= insets.left;
					maxX += insets.right;
					minY -= insets.top;
					maxY += insets.bottom;
				}
			}
			// If no child counted, the extremes are still the sentinel values, and the union below
			// simply yields the old bounds, so the result is false.
			RectangleD oldBounds = graph.GetBounds(group);
			minX = Math.Min(minX, oldBounds.originX);
			minY = Math.Min(minY, oldBounds.originY);
			maxX = Math.Max(maxX, oldBounds.originX + oldBounds.WidthValue);
			maxY = Math.Max(maxY, oldBounds.originY + oldBounds.HeightValue);
			graph.SetSize(group, maxX - minX, maxY - minY);
			graph.SetTopLeft(group, minX, minY);
			return !graph.GetBounds(group).Equals(oldBounds);
		}

		private Insets GetInsets(Node group, Graph graph)
		{
			IDataAccessor insetsProvider = graph.GetDataProvider(GroupingKeys.GroupNodeInsetsDpKey);
			if (insetsProvider != null)
			{
				Insets insets = MathUtils.AsInsets(insetsProvider.Get(group));
				if (insets != null)
				{
					return insets;
				}
			}
			return ZeroInsets;
		}

		/// <summary>
		/// Builds the area and obstacles for one component. The area is the inner area of the
		/// parent group, narrowed by allowedArea, the partition cell and possibly the partition
		/// router's free area. Top-level components without a cell start with no area.
		/// </summary>
		private ComponentPlacement CreatePlacement(NodeList component, LayoutGraph graph, INodeMap placedNodes, RectangleD allowedArea)
		{
			ComponentPlacement placement = new ComponentPlacement();
			Node firstNode = component.FirstNode();
			Node parent = this.hierarchy.GetParent(firstNode);
			RectangleD parentBounds;
			Insets parentInsets;
			if (parent != null)
			{
				parentBounds = graph.GetBounds(parent);
				parentInsets = this.GetInsets(parent, graph);
				placement.Area = new RectangleD(parentBounds.originX + parentInsets.left, parentBounds.originY + parentInsets.top, parentBounds.WidthValue - parentInsets.left - parentInsets.right, parentBounds.HeightValue - parentInsets.top - parentInsets.bottom);
				// Resizing applies to components in a fixed parent group when
				// FixedGroupResizingEnabled is set, or whenever the arranger allows it. Partial
				// parents are resized by recomputation instead.
				placement.AllowGroupResizing = !partialGroupNodes.GetBool(parent) && this.fixedGroupResizingEnabled || this.arranger.IsGroupResizingAllowed();
			}
			if (allowedArea != null)
			{
				placement.Area = Intersect(placement.Area, allowedArea);
			}
			RectangleD firstBounds;
			INodeCursor groupCursor;
			Node fixedGroup;
			RectangleD groupBounds, obstacle;
			if (placement.AllowGroupResizing)
			{
				firstBounds = graph.GetBounds(firstNode);
				groupCursor = fixedGroupNodes.Nodes();
				while (groupCursor.Ok)
				{
					fixedGroup = groupCursor.Node;
					groupBounds = graph.GetBounds(fixedGroup);
					// Other fixed groups that neither contain the first node's bounds nor lie
					// within them become obstacles, enlarged by the node distance on each side.
					// For example, (0,0,100,50) with distance 15 becomes (-15,-15,130,80).
					if (fixedGroup != parent && !groupBounds.Contains(firstBounds) && !firstBounds.Contains(groupBounds))
					{
						obstacle = new RectangleD(groupBounds.originX - this.minimalNodeDistance, groupBounds.originY - this.minimalNodeDistance, groupBounds.Width + 2 * this.minimalNodeDistance, groupBounds.Height + 2 * this.minimalNodeDistance);
						placement.Obstacles.Add(obstacle);
					}
					groupCursor.Next();
				}
			}
			INodeCursor siblingCursor = this.hierarchy.GetChildren(parent).Nodes();
			Node sibling;
			RectangleD siblingBounds, siblingObstacle;
			while (siblingCursor.Ok)
			{
				sibling = siblingCursor.Node;
				if (this.hierarchy.IsGroupNode(sibling))
				{
					// Sibling groups count as obstacles once they are placed, or when they are
					// fixed. Unplaced partial sibling groups do not count yet.
					if (placedNodes.GetBool(sibling) || !partialGroupNodes.GetBool(sibling))
					{
						siblingBounds = graph.GetBounds(sibling);
						siblingObstacle = new RectangleD(siblingBounds.originX - this.minimalNodeDistance, siblingBounds.originY - this.minimalNodeDistance, siblingBounds.Width + 2 * this.minimalNodeDistance, siblingBounds.Height + 2 * this.minimalNodeDistance);
						placement.Obstacles.Add(siblingObstacle);
					}
				}
				siblingCursor.Next();
			}
			RectangleD cellBounds = this.GetPartitionCellBounds(graph, firstNode);
			if (cellBounds != null)
			{
				placement.Area = Intersect(placement.Area, cellBounds);
			}
			// The free area from the partition router is used only when nothing else restricted
			// the area. A degenerate result, with zero or negative size, is ignored.
			if (partitionRouter != null && placement.Area == null)
			{
				RectangleD freeArea = partitionRouter.GetFreeArea(firstNode, graph, placedNodes);
				if (freeArea != null)
				{
					RectangleD restricted = Intersect(placement.Area, freeArea);
					if (restricted.WidthValue > 0d && restricted.HeightValue > 0d)
					{
						placement.Area = restricted;
					}
				}
			}
			return placement;
		}

		/// <summary>
		/// Climbs past partial groups to the nearest fixed ancestor and returns its bounds as a
		/// size. Without one the size is 0x0.
		/// </summary>
		private Dimension2D GetEnclosingFixedGroupBounds(LayoutGraph graph, Node node)
		{
			Node parent = this.hierarchy.GetParent(node);
			while (parent != null && partialGroupNodes.GetBool(parent))
			{
				parent = this.hierarchy.GetParent(parent);
			}
			if (parent == null)
			{
				return new Dimension2D(0d, 0d);
			}
			return graph.GetBounds(parent);
		}

		/// <summary>
		/// For flow codes 2 and 3 the computed position marks the far end of the column, so the
		/// width is subtracted to get the start.
		/// </summary>
		private double GetColumnStart(IncrementalNodeInfo column)
		{
			if (this.flowDirection == 2)
			{
				return column.ComputedPosition - column.ComputedWidth;
			}
			if (this.flowDirection == 1)
			{
				return column.ComputedPosition;
			}
			if (this.flowDirection == 3)
			{
				return column.ComputedPosition - column.ComputedWidth;
			}
			return column.ComputedPosition;
		}

		/// <summary>
		/// For flow codes 1 and 2 the row position marks the far end, so the height is subtracted.
		/// </summary>
		private double GetRowStart(LayerRow row)
		{
			if (this.flowDirection == 2 || this.flowDirection == 1)
			{
				return row.ComputedPosition - row.ComputedHeight;
			}
			return row.ComputedPosition;
		}

		/// <summary>
		/// Returns the union of all cells the node's spanning cell covers, shrunk by column and row
		/// insets, or null when the node has no cell. For flow codes 1 and 3 the row and column
		/// extents swap axes in the result.
		/// </summary>
		private RectangleD GetPartitionCellBounds(LayoutGraph graph, Node node)
		{
			IDataAccessor cells = graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
			if (cells == null || cells.Get(node) == null)
			{
				return null;
			}
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			SpanningCell cell = (SpanningCell)cells.Get(node);
			IIterator iterator = cell.Cells.GetIterator();
			while (iterator.HasNext)
			{
				SpanningCell.Pair pair = (SpanningCell.Pair)iterator.Next();
				IncrementalNodeInfo column = pair.Column;
				minX = Math.Min(minX, this.GetColumnStart(column) + column.LeftInset);
				maxX = Math.Max(maxX, this.GetColumnStart(column) + column.ComputedWidth - column.RightInset);
				LayerRow row = pair.Row;
				minY = Math.Min(minY, this.GetRowStart(row) + row.TopInset);
				maxY = Math.Max(maxY, this.GetRowStart(row) + row.ComputedHeight - row.BottomInset);
			}
			if (this.flowDirection == 1 || this.flowDirection == 3)
			{
				return new RectangleD(minY, minX, maxY - minY, maxX - minX);
			}
			return new RectangleD(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Estimates a partial group's size by stacking its fixed children and its components. It
		/// also stores the union of their content, then stores and compares the new size. It
		/// returns true only when a previously stored size changed, and that result drives resizing
		/// of ancestors.
		/// </summary>
		private bool ComputePartialGroupSize(LayoutGraph graph, Node group, bool polar, INodeMap fixedContent)
		{
			// Spacing between stacked items. It equals componentDistance, for example 20 with the
			// default node distance of 15.
			double spacing = 5 + this.minimalNodeDistance;
			DoublyLinkedList contentRectangles = new DoublyLinkedList();
			Dimension2D enclosingBounds = this.GetEnclosingFixedGroupBounds(graph, group);
			Dimension2D cellBounds = this.GetPartitionCellBounds(graph, group);
			Dimension2D available;
			if (cellBounds == null)
			{
				available = enclosingBounds;
			}
			else
			{
				available = new Dimension2D(Math.Min(enclosingBounds.WidthValue, cellBounds.WidthValue), Math.Min(enclosingBounds.HeightValue, cellBounds.HeightValue));
			}
			double width = 0d;
			double height = 0d;
			INodeCursor childCursor = this.hierarchy.GetChildren(group).Nodes();
			while (childCursor.Ok)
			{
				Node child = childCursor.Node;
				if (fixedContent.GetBool(child))
				{
					contentRectangles.Add(graph.GetBounds(child));
					// Each item goes on the side with more room left. With 200x100 available and a
					// 40x30 child, 70 is not greater than 160, so the item goes sideways: width 60
					// (40 plus 20 spacing) and height 30.
					if (available.Height - (height + graph.GetHeight(child)) > available.Width - (width + graph.GetWidth(child)))
					{
						height += graph.GetHeight(child) + spacing;
						width = Math.Max(width, graph.GetWidth(child));
					}
					else
					{
						height = Math.Max(height, graph.GetHeight(child));
						width += graph.GetWidth(child) + spacing;
					}
				}
				childCursor.Next();
			}
			DoublyLinkedList components = (DoublyLinkedList)this.groupComponents.Get(group);
			if (components != null)
			{
				ICursor componentCursor = components.Cursor();
				while (componentCursor.Ok)
				{
					NodeList component = (NodeList)componentCursor.Current;
					Node firstNode = component.FirstNode();
					if (this.hierarchy.IsGroupNode(firstNode))
					{
						// Nested partial groups must already have a size in groupSizes. The
						// bottom-up walk in ComputePartialGroupSizes and the placement order
						// provide that.
						Dimension2D childSize = (Dimension2D)groupSizes.Get(firstNode);
						if (available.Height - (height + childSize.Height) > available.Width - (width + childSize.Width))
						{
							height += childSize.Height + spacing;
							width = Math.Max(width, childSize.Width);
						}
						else
						{
							height = Math.Max(height, childSize.Height);
							width += childSize.Width + spacing;
						}
						RectangleD childContent = (RectangleD)groupContentBounds.Get(firstNode);
						if (childContent != null)
						{
							Insets insets = this.GetInsets(firstNode, graph);
							// A nested group's content is widened by that group's insets before
							// joining this group's content union.
							contentRectangles.Add(new RectangleD(childContent.originX - insets.left, childContent.originY - insets.top, childContent.WidthValue + insets.left + insets.right, childContent.HeightValue + insets.top + insets.bottom));
						}
					}
					else
					{
						RectangleBase componentBounds = this.GetBoundingBox(graph, component);
						if (available.Height - (height + componentBounds.Height) > available.Width - (width + componentBounds.Width))
						{
							height += componentBounds.Height + spacing;
							width = Math.Max(width, componentBounds.Width);
						}
						else
						{
							height = Math.Max(height, componentBounds.Height);
							width += componentBounds.Width + spacing;
						}
					}
					componentCursor.Next();
				}
			}
			RectangleD content = this.GetUnion(contentRectangles);
			groupContentBounds.Set(group, content);
			// In polar mode, when group sizes are not applied, and for groups with no children, the
			// size is kept at the current bounds and the group is reported as unchanged.
			if (polar || !this.applyGroupNodeSizes)
			{
				groupSizes.Set(group, graph.GetBounds(group));
				return false;
			}
			if (this.hierarchy.GetChildren(group).Count <= 0)
			{
				groupSizes.Set(group, graph.GetBounds(group));
				return false;
			}
			Dimension2D oldSize = (Dimension2D)groupSizes.Get(group);
			Dimension2D newSize = this.ComputeGroupSize(group, content, width, height, graph);
			groupSizes.Set(group, newSize);
			// The first computation after the maps are rebuilt has nothing to compare with, so it
			// reports no change.
			if (oldSize == null)
			{
				return false;
			}
			return !oldSize.Equals(newSize);
		}

		private void ComputePartialGroupSizes(LayoutGraph graph, bool polar, INodeMap fixedContent)
		{
			// Fresh maps on every call, so sizes from an earlier arrangement pass do not carry
			// over.
			groupSizes = MapFactory.CreateHashedNodeMap();
			groupContentBounds = MapFactory.CreateHashedNodeMap();
			NodeList descendants = this.hierarchy.GetDescendants(this.hierarchy.Root);
			descendants.Reverse();
			INodeCursor nodeCursor = descendants.Nodes();
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				if (partialGroupNodes.GetBool(node))
				{
					this.ComputePartialGroupSize(graph, node, polar, fixedContent);
				}
				nodeCursor.Next();
			}
		}

		private void ArrangeComponents(LayoutGraph graph, NodeList[] components, bool polar)
		{
			// Fixed nodes start out placed and count as fixed content. Partial nodes become placed
			// as PlaceComponents handles their components.
			INodeMap placedNodes = MapFactory.CreateHashedNodeMap();
			INodeMap fixedContent = MapFactory.CreateHashedNodeMap();
			INodeCursor fixedCursor = fixedNodes.Nodes();
			while (fixedCursor.Ok)
			{
				placedNodes.SetBool(fixedCursor.Node, true);
				fixedContent.SetBool(fixedCursor.Node, true);
				fixedCursor.Next();
			}
			// Obstacles are placed non-group nodes. The filter reads placedNodes live, so each
			// newly placed component becomes an obstacle for later ones.
			IDataAccessor obstacleNodes = new NonGroupNodeFilter(this, placedNodes);
			IEdgeMap innerEdgeMap = MapFactory.CreateHashedEdgeMap();
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				// True for edges inside one component and for edges between two fixed nodes, since
				// both ends then hold the same RemainMarker instance.
				innerEdgeMap.SetBool(edge, this.componentIds.Get(edge.Source) == this.componentIds.Get(edge.Target));
				edgeCursor.Next();
			}
			// Group sizes must exist before placement, because group components are resized to
			// them first.
			this.ComputePartialGroupSizes(graph, polar, fixedContent);
			this.PlaceComponents(graph, components, fixedNodes, polar, placedNodes, fixedContent, innerEdgeMap, obstacleNodes);
			if (this.optimizeLayoutOrientation)
			{
				this.ReplaceUpwardComponents(graph, polar, placedNodes, fixedContent, innerEdgeMap, obstacleNodes);
			}
		}

		/// <summary>
		/// Finds components with an edge whose target center is not below its source center, then
		/// places each such component again with all other placed nodes as context. The same test
		/// is applied to out-edges and in-edges.
		/// </summary>
		private void ReplaceUpwardComponents(LayoutGraph graph, bool polar, INodeMap placedNodes, INodeMap fixedContent, IEdgeMap innerEdgeMap, IDataAccessor obstacleNodes)
		{
			for (int i = 0; i < subgraphComponents.Length; i++)
			{
				NodeList component = subgraphComponents[i];
				bool upward = false;
				INodeCursor nodeCursor = component.Nodes();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					IEdgeCursor outEdges = node.CreateOutEdgeCursor();
					while (outEdges.Ok)
					{
						Edge edge = outEdges.Edge;
						if (graph.GetCenterY(edge.Target) <= graph.GetCenterY(edge.Source))
						{
							upward = true;
							break;
						}
						outEdges.Next();
					}
					if (upward)
					{
						break;
					}
					IEdgeCursor inEdges = node.CreateInEdgeCursor();
					while (inEdges.Ok)
					{
						Edge edge = inEdges.Edge;
						if (graph.GetCenterY(edge.Target) <= graph.GetCenterY(edge.Source))
						{
							upward = true;
							break;
						}
						inEdges.Next();
					}
					if (upward)
					{
						break;
					}
					nodeCursor.Next();
				}
				if (upward)
				{
					INodeCursor componentCursor = component.Nodes();
					while (componentCursor.Ok)
					{
						// The component is unmarked so it no longer counts as an obstacle or a
						// placed neighbour during its own placement.
						placedNodes.SetBool(componentCursor.Node, false);
						componentCursor.Next();
					}
					INodeCursor allNodes = graph.GetNodeCursor();
					while (allNodes.Ok)
					{
						Node node = allNodes.Node;
						IEdgeCursor edgeCursor = node.CreateEdgeCursor();
						while (edgeCursor.Ok)
						{
							Edge edge = edgeCursor.Edge;
							// Edges between placed nodes and nodes of other components are marked
							// as not inner again, including edges marked after immediate routing.
							if (placedNodes.GetBool(edge.GetOpposite(node))
								&& this.componentIds.Get(edge.Source) != this.componentIds.Get(edge.Target))
							{
								innerEdgeMap.SetBool(edge, false);
							}
							edgeCursor.Next();
						}
						allNodes.Next();
					}
					NodeList[] single = new NodeList[1];
					single[0] = component;
					NodeList placed = new NodeList();
					// An empty already-placed list is passed, so only placedNodes tells the placer
					// what is in place.
					this.PlaceComponents(graph, single, placed, polar, placedNodes, fixedContent, innerEdgeMap, obstacleNodes);
					upward = false;
				}
			}
		}

		/// <summary>
		/// Positions components in the given order. For each one it picks a target center, lets the
		/// arranger settle it, and marks it placed. It then grows enclosing groups and, if enabled,
		/// routes its connecting edges right away. placedList starts as a copy so the caller's list
		/// stays untouched.
		/// </summary>
		private void PlaceComponents(LayoutGraph graph, NodeList[] components, NodeList alreadyPlaced, bool polar, INodeMap placedNodes, INodeMap fixedContent, IEdgeMap innerEdgeMap, IDataAccessor obstacleNodes)
		{
			NodeList placedList = new NodeList(alreadyPlaced);
			for (int i = 0; i < components.Length; i++)
			{
				NodeList component = components[i];
				if (component != null && component.Count > 0)
				{
					if (partialGroupNodes.GetBool(component.FirstNode()))
					{
						Node group = component.FirstNode();
						string componentId = (string)this.componentIds.Get(group);
						NodeList neighbors = (NodeList)this.componentNeighbors.Get(componentId);
						// Already placed endpoints of the group's inner and outer edges join the
						// component's neighbour list, so its position is the average of their
						// centers.
						IEdgeCursor innerCursor = this.hierarchy.GetInnerEdges(group).Edges();
						while (innerCursor.Ok)
						{
							Edge edge = innerCursor.Edge;
							if (placedNodes.GetBool(edge.Source))
							{
								neighbors.Add(edge.Source);
							}
							innerCursor.Next();
						}
						IEdgeCursor outerCursor = this.hierarchy.GetOuterEdges(group).Edges();
						while (outerCursor.Ok)
						{
							Edge edge = outerCursor.Edge;
							if (placedNodes.GetBool(edge.Target))
							{
								neighbors.Add(edge.Target);
							}
							outerCursor.Next();
						}
						Dimension2D groupSize = (Dimension2D)groupSizes.Get(group);
						graph.SetSize(group, groupSize);
						RectangleD allowedArea = null;
						RectangleD content = (RectangleD)groupContentBounds.Get(group);
						if (content != null)
						{
							double extraWidth = groupSize.WidthValue - content.WidthValue;
							double extraHeight = groupSize.HeightValue - content.HeightValue;
							// The group may move within its content widened by the extra size on
							// every side. For example, a 150x80 group around 100x50 content gets
							// (x-50, y-30, 200, 110).
							allowedArea = new RectangleD(content.originX - extraWidth, content.originY - extraHeight, content.WidthValue + 2d * extraWidth, content.HeightValue + 2d * extraHeight);
						}
						ComponentPlacement placement = this.CreatePlacement(component, graph, placedNodes, allowedArea);
						Point2D position = this.ComputeComponentPosition(graph, placedList, placedNodes, component, placement, !polar, groupSizes);
						graph.SetCenter(group, position);
						// Alignment is off for group placement. The ordinary branch sets it back
						// from the property.
						this.arranger.SetConsiderNodeAlignment(false);
						this.arranger.SetMaximalDuration(this.maximalDuration == int.MaxValue ? int.MaxValue : this.maximalDuration - MathUtils.CurrentTimeMillis() + this.startTime);
						// The group's own descendants are excluded, so its content does not block
						// the group.
						IDataAccessor groupObstacles = new GroupExclusionFilter(this, group, obstacleNodes);
						this.arranger.PlaceComponent(graph, groupObstacles, innerEdgeMap, component, placement, (RouteResult)this.componentRoutes.Get(component), this.considerDirection);
						// Only the group node itself is marked placed; its descendants are not.
						// Group components are not added to placedList.
						placedNodes.SetBool(group, true);
					}
					else
					{
						ComponentPlacement placement = this.CreatePlacement(component, graph, placedNodes, null);
						Point2D position = this.ComputeComponentPosition(graph, placedList, placedNodes, component, placement, !polar, groupSizes);
						RectangleBase bounds = this.GetBoundingBox(graph, component);
						// Moves the component so its bounding-box center sits on the chosen
						// position before the arranger refines it.
						double dx = -(bounds.CenterX - position.XValue);
						double dy = -(bounds.CenterY - position.YValue);
						LayoutHelper.MoveSubgraph(graph, component.Nodes(), dx, dy);
						this.arranger.SetConsiderNodeAlignment(ConsiderNodeAlignment);
						this.arranger.SetMaximalDuration(this.maximalDuration == int.MaxValue ? int.MaxValue : this.maximalDuration - MathUtils.CurrentTimeMillis() + this.startTime);
						this.arranger.PlaceComponent(graph, obstacleNodes, innerEdgeMap, component, placement, (RouteResult)this.componentRoutes.Get(component), this.considerDirection);
						INodeCursor nodeCursor = component.Nodes();
						while (nodeCursor.Ok)
						{
							placedNodes.SetBool(nodeCursor.Node, true);
							nodeCursor.Next();
						}
						placedList.AddAll(component);
					}
					Node parent = this.hierarchy.GetParent(component.FirstNode());
					// Climbs the hierarchy only while each step reports a change. Partial groups
					// are recomputed and fixed groups are grown.
					if (this.fixedGroupResizingEnabled || this.arranger.IsGroupResizingAllowed())
					{
						if (parent != null)
						{
							bool changed;
							if (partialGroupNodes.GetBool(parent))
							{
								changed = this.ComputePartialGroupSize(graph, parent, polar, fixedContent);
							}
							else
							{
								changed = this.ResizeFixedGroup(parent, graph, placedNodes);
							}
							Node ancestor = this.hierarchy.GetParent(parent);
							while (changed && ancestor != null)
							{
								if (partialGroupNodes.GetBool(ancestor))
								{
									changed = this.ComputePartialGroupSize(graph, ancestor, polar, fixedContent);
								}
								else
								{
									changed = this.ResizeFixedGroup(ancestor, graph, placedNodes);
								}
								ancestor = this.hierarchy.GetParent(ancestor);
							}
						}
					}
					if (routeInterEdgesImmediately)
					{
						GraphHider hider = new GraphHider(graph);
						INodeCursor allNodes = graph.GetNodeCursor();
						Node node;
						while (allNodes.Ok)
						{
							node = allNodes.Node;
							// Nodes not yet placed are hidden, so the router sees only the drawing
							// as it stands after this placement.
							if (!placedNodes.GetBool(node))
							{
								hider.HideNode(node);
							}
							allNodes.Next();
						}
						EdgeList connectingEdges = new EdgeList();
						INodeCursor componentCursor = component.Nodes();
						while (componentCursor.Ok)
						{
							Node componentNode = componentCursor.Node;
							IEdgeCursor edgeCursor = componentNode.CreateEdgeCursor();
							while (edgeCursor.Ok)
							{
								Edge edge = edgeCursor.Edge;
								if (this.componentIds.Get(edge.Source) != this.componentIds.Get(edge.Target))
								{
									connectingEdges.Add(edge);
								}
								edgeCursor.Next();
							}
							componentCursor.Next();
						}
						if (!connectingEdges.Empty)
						{
							RouteInterEdges(graph, connectingEdges);
							IEdgeCursor routedCursor = connectingEdges.Edges();
							while (routedCursor.Ok)
							{
								// Routed edges are marked inner, so later placements pass them to
								// the arranger as part of the settled drawing.
								innerEdgeMap.SetBool(routedCursor.Edge, true);
								routedCursor.Next();
							}
						}
						hider.UnhideAll();
					}
				}
			}
		}

		/// <summary>
		/// For each component, tries mirrored states and keeps the one with the shortest total
		/// outer-edge length; on a tie the earlier state wins. With considerDirection, only the
		/// horizontal mirror is tried.
		/// </summary>
		private void OptimizeMirroring(LayoutGraph graph)
		{
			for (int i = 0; i < subgraphComponents.Length; i++)
			{
				NodeList component = subgraphComponents[i];
				double bestLength = this.GetInterEdgeLength(graph, component);
				sbyte bestState = 0;
				this.MirrorComponent(graph, component, true);
				double length = this.GetInterEdgeLength(graph, component);
				if (length < bestLength)
				{
					bestLength = length;
					bestState = 1;
				}
				// Trace: original (0), then H (1), then H+V (2), then V alone (3), then V undone
				// back to the original. With direction, the second H simply undoes the first.
				if (this.considerDirection)
				{
					this.MirrorComponent(graph, component, true);
				}
				else
				{
					this.MirrorComponent(graph, component, false);
					length = this.GetInterEdgeLength(graph, component);
					if (length < bestLength)
					{
						bestLength = length;
						bestState = 2;
					}
					this.MirrorComponent(graph, component, true);
					length = this.GetInterEdgeLength(graph, component);
					if (length < bestLength)
					{
						bestLength = length;
						bestState = 3;
					}
					this.MirrorComponent(graph, component, false);
				}
				// The graph is back in its original state here, so the chosen state is rebuilt.
				// Case 3 applies H, V, H, which leaves only V.
				switch (bestState)
				{
					case 1:
						this.MirrorComponent(graph, component, true);
						break;
					case 2:
						this.MirrorComponent(graph, component, true);
						this.MirrorComponent(graph, component, false);
						break;
					case 3:
						this.MirrorComponent(graph, component, true);
						this.MirrorComponent(graph, component, false);
						this.MirrorComponent(graph, component, true);
						break;
				}
			}
		}

		/// <summary>
		/// Sums node-to-node distances over the component's outer edges, which include edges to
		/// fixed nodes and to other components.
		/// </summary>
		private double GetInterEdgeLength(LayoutGraph graph, NodeList component)
		{
			double length = 0d;
			EdgeList outerEdges = (EdgeList)this.componentOuterEdges.Get(component);
			IEdgeCursor edgeCursor = outerEdges.Edges();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				length += LayoutHelper.GetNodeDistance(graph, edge.Source, edge.Target);
				edgeCursor.Next();
			}
			return length;
		}

		/// <summary>
		/// Mirrors a component in place: its bounding-box center moves to the origin, one
		/// coordinate of nodes and inner-edge points is negated, and it moves back. The box is
		/// symmetric about its center, so that center is unchanged. Outer edges are not changed
		/// here.
		/// </summary>
		private void MirrorComponent(LayoutGraph graph, NodeList component, bool horizontal)
		{
			EdgeList innerEdges = (EdgeList)componentInnerEdges.Get(component);
			RectangleBase bounds = LayoutHelper.GetBoundingBox(graph, component.Nodes());
			double dx = 0d - bounds.CenterX;
			double dy = 0d - bounds.CenterY;
			LayoutHelper.MoveSubgraph(graph, component.Nodes(), dx, dy);
			if (horizontal)
			{
				INodeCursor nodeCursor = component.Nodes();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					graph.SetCenter(node, -graph.GetCenterX(node), graph.GetCenterY(node));
					nodeCursor.Next();
				}
				IEdgeCursor edgeCursor = innerEdges.Edges();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					PointPath path = graph.GetEdgePath(edge);
					ObjectList points = new ObjectList();
					IPointCursor pointCursor = path.Points();
					while (pointCursor.Ok)
					{
						Point2D point = pointCursor.Point;
						points.Add(new Point2D(-point.X, point.Y));
						pointCursor.Next();
					}
					PointPath mirroredPath = new PointPath(points);
					graph.SetEdgeBends(edge, mirroredPath);
					Point2D sourcePoint = graph.GetSourcePoint(edge);
					Point2D mirroredSource = new Point2D(-sourcePoint.X, sourcePoint.Y);
					graph.SetSourcePoint(edge, mirroredSource);
					Point2D targetPoint = graph.GetTargetPoint(edge);
					Point2D mirroredTarget = new Point2D(-targetPoint.X, targetPoint.Y);
					graph.SetTargetPoint(edge, mirroredTarget);
					edgeCursor.Next();
				}
			}
			else
			{
				INodeCursor nodeCursor = component.Nodes();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					graph.SetCenter(node, graph.GetCenterX(node), -graph.GetCenterY(node));
					nodeCursor.Next();
				}
				IEdgeCursor edgeCursor = innerEdges.Edges();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					PointPath path = graph.GetEdgePath(edge);
					ObjectList points = new ObjectList();
					IPointCursor pointCursor = path.Points();
					while (pointCursor.Ok)
					{
						Point2D point = pointCursor.Point;
						points.Add(new Point2D(point.X, -point.Y));
						pointCursor.Next();
					}
					PointPath mirroredPath = new PointPath(points);
					graph.SetEdgeBends(edge, mirroredPath);
					Point2D sourcePoint = graph.GetSourcePoint(edge);
					Point2D mirroredSource = new Point2D(sourcePoint.X, -sourcePoint.Y);
					graph.SetSourcePoint(edge, mirroredSource);
					Point2D targetPoint = graph.GetTargetPoint(edge);
					Point2D mirroredTarget = new Point2D(targetPoint.X, -targetPoint.Y);
					graph.SetTargetPoint(edge, mirroredTarget);
					edgeCursor.Next();
				}
			}
			dx = bounds.CenterX;
			dy = bounds.CenterY;
			LayoutHelper.MoveSubgraph(graph, component.Nodes(), dx, dy);
		}

		/// <summary>
		/// Marks every group that has a fixed child or an already marked child. Walked bottom-up, a
		/// group is marked when any descendant is fixed: if A contains B and B contains fixed f, B
		/// is marked, then A.
		/// </summary>
		private void MarkGroupsWithFixedContent(INodeMap marked)
		{
			INodeMap fixedMap = MapFactory.CreateHashedNodeMap();
			INodeCursor fixedCursor = fixedNodes.Nodes();
			while (fixedCursor.Ok)
			{
				fixedMap.SetBool(fixedCursor.Node, true);
				fixedCursor.Next();
			}
			NodeList descendants = this.hierarchy.GetDescendants(this.hierarchy.Root);
			descendants.Reverse();
			INodeCursor nodeCursor = descendants.Nodes();
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				if (this.hierarchy.IsGroupNode(node))
				{
					INodeCursor childCursor = this.hierarchy.GetChildren(node).Nodes();
					while (childCursor.Ok)
					{
						Node child = childCursor.Node;
						if (fixedMap.GetBool(child) || marked.GetBool(child))
						{
							marked.SetBool(node, true);
							break;
						}
						childCursor.Next();
					}
				}
				nodeCursor.Next();
			}
		}

		/// <summary>
		/// Builds the graph of ordering constraints between component placements. Each group has a
		/// start node, which doubles as the component node of a partial group, and an end node; the
		/// root has its own pair. orderedNodes lists the bookkeeping nodes that NodePriorityQueue
		/// releases once their in-degree drops to zero.
		/// </summary>
		private Graph BuildConstraintGraph(LayoutGraph graph, INodeMap constraintNodes, NodeList orderedNodes)
		{
			Graph constraintGraph = new Graph();
			INodeMap groupEndNodes = MapFactory.CreateHashedNodeMap();
			fixedGroupNodes = new NodeList();
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				if (this.hierarchy.IsGroupNode(node))
				{
					Node groupStart = constraintGraph.CreateNode();
					constraintNodes.Set(node, groupStart);
					if (!partialGroupNodes.GetBool(node))
					{
						// Only fixed groups get their start node listed for release. A partial
						// group's start node is its component node and is removed when that
						// component is taken from the queue.
						orderedNodes.Add(groupStart);
						fixedGroupNodes.Add(node);
					}
					Node groupEnd = constraintGraph.CreateNode();
					orderedNodes.Add(groupEnd);
					groupEndNodes.Set(node, groupEnd);
				}
				nodeCursor.Next();
			}
			Node rootStart = constraintGraph.CreateNode();
			orderedNodes.Add(rootStart);
			Node rootEnd = constraintGraph.CreateNode();
			orderedNodes.Add(rootEnd);
			for (int i = 0; i < subgraphComponents.Length; i++)
			{
				NodeList component = subgraphComponents[i];
				Node firstNode = component.FirstNode();
				Node parent = this.hierarchy.GetParent(firstNode);
				Node parentStart;
				if (parent != null)
				{
					parentStart = (Node)constraintNodes.Get(parent);
				}
				else
				{
					parentStart = rootStart;
				}
				Node componentNode;
				if (!this.hierarchy.IsGroupNode(firstNode))
				{
					componentNode = constraintGraph.CreateNode();
					constraintNodes.Set(firstNode, componentNode);
				}
				else
				{
					componentNode = (Node)constraintNodes.Get(firstNode);
				}
				// A component can only be taken once its parent's start node is gone. Nested
				// partial components therefore wait for their enclosing partial group to be
				// placed.
				constraintGraph.CreateEdge(parentStart, componentNode);
			}
			// With resizing, a fixed group's start and every component inside it, including those
			// reached through nested partial groups, must be released before the start of the
			// nearest fixed ancestor.
			if (this.fixedGroupResizingEnabled || this.arranger.IsGroupResizingAllowed())
			{
				INodeCursor groupCursor = fixedGroupNodes.Nodes();
				while (groupCursor.Ok)
				{
					Node group = groupCursor.Node;
					Node groupStart = (Node)constraintNodes.Get(group);
					Node ancestor = this.hierarchy.GetParent(group);
					while (ancestor != null && partialGroupNodes.GetBool(ancestor))
					{
						ancestor = this.hierarchy.GetParent(ancestor);
					}
					Node ancestorStart;
					if (ancestor != null)
					{
						ancestorStart = (Node)constraintNodes.Get(ancestor);
					}
					else
					{
						ancestorStart = rootStart;
					}
					constraintGraph.CreateEdge(groupStart, ancestorStart);
					DoublyLinkedList pending = (DoublyLinkedList)this.groupComponents.Get(group);
					if (pending != null)
					{
						while (!pending.Empty)
						{
							NodeList component = (NodeList)pending.Pop();
							Node firstNode = component.FirstNode();
							Node componentNode = (Node)constraintNodes.Get(firstNode);
							constraintGraph.CreateEdge(componentNode, ancestorStart);
							if (partialGroupNodes.GetBool(firstNode) && this.groupComponents.Get(firstNode) != null)
							{
								pending.AddAll((DoublyLinkedList)this.groupComponents.Get(firstNode));
							}
						}
					}
					groupCursor.Next();
				}
			}
			INodeMap groupsWithFixedContent = MapFactory.CreateHashedNodeMap();
			this.MarkGroupsWithFixedContent(groupsWithFixedContent);
			for (int i = 0; i < subgraphComponents.Length; i++)
			{
				NodeList component = subgraphComponents[i];
				Node firstNode = component.FirstNode();
				Node componentNode = (Node)constraintNodes.Get(firstNode);
				Node parent = this.hierarchy.GetParent(firstNode);
				Node parentEnd;
				if (parent != null)
				{
					parentEnd = (Node)groupEndNodes.Get(parent);
				}
				else
				{
					parentEnd = rootEnd;
				}
				// Components without fixed descendants wait for the parent's end node. Components
				// holding fixed content must go before it, so in one group these are placed first.
				if (!groupsWithFixedContent.GetBool(firstNode))
				{
					constraintGraph.CreateEdge(parentEnd, componentNode);
				}
				else
				{
					constraintGraph.CreateEdge(componentNode, parentEnd);
				}
			}
			// A cycle would stall the queue, so it is rejected here.
			if (GraphPredicates.HasCycle(constraintGraph))
			{
				throw new Exception("constraint graph is cyclic!");
			}
			return constraintGraph;
		}

		/// <summary>
		/// Orders components greedily. The component with the lowest priority that the constraint
		/// graph allows comes next, and each choice lowers the priority of unplaced components
		/// connected to it. The new order replaces subgraphComponents.
		/// </summary>
		private void OrderComponents(LayoutGraph graph)
		{
			INodeMap constraintNodes = MapFactory.CreateHashedNodeMap();
			NodeList orderedNodes = new NodeList();
			Graph constraintGraph = this.BuildConstraintGraph(graph, constraintNodes, orderedNodes);
			NodePriorityQueue queue = new NodePriorityQueue(graph, constraintGraph, constraintNodes, orderedNodes);
			int componentCount = subgraphComponents.Length;
			for (int i = 0; i < componentCount; i++)
			{
				NodeList component = subgraphComponents[i];
				string componentId = (string)this.componentIds.Get(component.FirstNode());
				NodeList neighbors = (NodeList)this.componentNeighbors.Get(componentId);
				int priority = this.ComputePriority(component.FirstNode(), graph, neighbors);
				queue.Add(component.FirstNode(), priority);
			}
			ObjectList placedIds = new ObjectList();
			NodeList[] ordered = new NodeList[componentCount];
			int orderIndex = 0;
			while (!queue.Empty)
			{
				Node next = queue.RemoveMin();
				NodeList component = (NodeList)this.nodeComponents.Get(next);
				ordered[orderIndex] = component;
				orderIndex++;
				string componentId = (string)this.componentIds.Get(next);
				placedIds.Add(componentId);
				INodeCursor nodeCursor = component.Nodes();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					IEdgeCursor edgeCursor = node.CreateEdgeCursor();
					while (edgeCursor.Ok)
					{
						Edge edge = edgeCursor.Edge;
						Node opposite = edge.GetOpposite(node);
						string oppositeId = (string)this.componentIds.Get(opposite);
						NodeList oppositeComponent = (NodeList)this.nodeComponents.Get(opposite);
						// Only components still queued gain the node as a neighbour and the edge
						// as a fixed edge. Later barycenter and average placement then also pull
						// toward components placed before them.
						if (!oppositeId.Equals(RemainMarker) && !placedIds.Contains(oppositeId) && queue.Contains(oppositeComponent.FirstNode()))
						{
							NodeList neighbors = (NodeList)this.componentNeighbors.Get(oppositeId);
							neighbors.Add(node);
							EdgeList fixedEdges = (EdgeList)componentFixedEdges.Get(oppositeId);
							fixedEdges.Add(edge);
							int priority = this.ComputePriority(oppositeComponent.FirstNode(), graph, neighbors);
							queue.DecreasePriority(oppositeComponent.FirstNode(), priority);
						}
						edgeCursor.Next();
					}
					nodeCursor.Next();
				}
			}
			subgraphComponents = ordered;
		}

		/// <summary>
		/// Priority is factor times edge count minus neighbour count, so more placed neighbours
		/// mean earlier placement. With 10 edges and 3 neighbours: factor 1 gives 7, and partition
		/// index 1 gives factor 3, so 27.
		/// </summary>
		private int ComputePriority(Node node, LayoutGraph graph, NodeList neighbors)
		{
			int factor;
			if (partitionRouter != null)
			{
				factor = partitionRouter.GetPartitionIndex(node) + 2;
			}
			else
			{
				factor = 1;
			}
			return factor * graph.EdgeCount - neighbors.Count;
		}

		/// <summary>
		/// Shrinks the area by half the component size on each side and pulls the center onto the
		/// nearest point of that smaller box. For area (0,0,100,100) and a 20x10 component, the box
		/// is (10,5,80,90), and (-5,200) becomes (10,95).
		/// </summary>
		private Point2D ClampToArea(double x, double y, RectangleBase componentBounds, RectangleD area)
		{
			RectangleD centerArea = new RectangleD(area.X + componentBounds.Width / 2d, area.Y + componentBounds.Height / 2d, area.Width - componentBounds.Width, area.Height - componentBounds.Height);
			double minX = centerArea.X;
			double minY = centerArea.Y;
			double width = centerArea.Width;
			double height = centerArea.Height;
			if (!centerArea.Contains(x, y))
			{
				if (x <= minX)
				{
					if (y <= minY)
					{
						x = minX;
						y = minY;
					}
					else if (y <= minY + height)
					{
						x = minX;
					}
					else if (y > minY + height)
					{
						x = minX;
						y = minY + height;
					}
				}
				else if (x <= minX + width)
				{
					if (y <= minY)
					{
						y = minY;
					}
					else if (y > minY + height)
					{
						y = minY + height;
					}
				}
				else if (x > minX + width)
				{
					if (y <= minY)
					{
						x = minX + width;
						y = minY;
					}
					else if (y <= minY + height)
					{
						x = minX + width;
					}
					else if (y > minY + height)
					{
						x = minX + width;
						y = minY + height;
					}
				}
			}
			return new Point2D(x, y);
		}

		/// <summary>
		/// Walks BFS layers outward from the component, skipping layer 0, which holds the component
		/// itself. It returns the placed nodes of the first layer that has any, or an empty list if
		/// none is reachable.
		/// </summary>
		private static NodeList FindNearestPlacedNodes(LayoutGraph graph, NodeList component, INodeMap placedNodes)
		{
			NodeList nearest = new NodeList();
			NodeList[] layers = Bfs.ComputeLayers(graph, component);
			for (int i = 1; i < layers.Length; i++)
			{
				if (!nearest.Empty)
				{
					break;
				}
				INodeCursor nodeCursor = layers[i].Nodes();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					if (placedNodes.GetBool(node))
					{
						nearest.Add(node);
					}
					nodeCursor.Next();
				}
			}
			return nearest;
		}

		/// <summary>
		/// Chooses the cheapest candidate. On equal cost it switches from a fixed candidate to a
		/// free one, and from a directed one to an any-direction one. It returns null when the
		/// winner is a free any-direction candidate, which callers treat as the node center.
		/// </summary>
		private static PortCandidate GetBestPortCandidate(Edge edge, bool source, LayoutGraph graph)
		{
			IDataAccessor candidates;
			if (source)
			{
				candidates = graph.GetDataProvider(PortCandidate.SourcePcListDpKey);
			}
			else
			{
				candidates = graph.GetDataProvider(PortCandidate.TargetPcListDpKey);
			}
			if (candidates == null)
			{
				return null;
			}
			ICollection candidateList = (ICollection)candidates.Get(edge);
			if (candidateList == null || candidateList.Empty)
			{
				return null;
			}
			IIterator iterator = candidateList.GetIterator();
			// The list was checked to be non-empty above, so the first Next call yields a
			// candidate.
			PortCandidate best = (PortCandidate)iterator.Next();
			double bestCost = best.Cost;
			while (iterator.HasNext)
			{
				PortCandidate candidate = (PortCandidate)iterator.Next();
				double cost = candidate.Cost;
				if (cost < bestCost
					|| (cost == bestCost && best.Fixed && !candidate.Fixed)
					|| (cost == bestCost && !best.HasDirection(PortDirections.Any) && candidate.HasDirection(PortDirections.Any)))
				{
					best = candidate;
					bestCost = cost;
				}
			}
			if (!best.HasDirection(PortDirections.Any) || best.Fixed)
			{
				return best;
			}
			return null;
		}

		/// <summary>
		/// Estimates where an edge leaves or enters a node. A strong constraint gives the current
		/// absolute port. A side constraint gives the midpoint of that side, for example (20,0) for
		/// north on a (0,0,40,20) node. Candidates come next, and the center is the fallback.
		/// </summary>
		private static Point2D GetPortLocation(Edge edge, bool source, LayoutGraph graph)
		{
			Node node;
			if (source)
			{
				node = edge.Source;
			}
			else
			{
				node = edge.Target;
			}
			PortConstraint constraint;
			if (source)
			{
				constraint = PortConstraint.GetSourcePortConstraint(graph, edge);
			}
			else
			{
				constraint = PortConstraint.GetTargetPortConstraint(graph, edge);
			}
			if (constraint != null)
			{
				if (constraint.Strong)
				{
					if (source)
					{
						return graph.GetAbsoluteSourcePoint(edge);
					}
					return graph.GetAbsoluteTargetPoint(edge);
				}
				if (!constraint.AtAnySide)
				{
					RectangleD bounds = graph.GetBounds(node);
					if (constraint.AtNorth)
					{
						return new Point2D(bounds.X + bounds.Width * 0.5, bounds.Y);
					}
					if (constraint.AtSouth)
					{
						return new Point2D(bounds.X + bounds.Width * 0.5, bounds.Y + bounds.Height);
					}
					if (constraint.AtWest)
					{
						return new Point2D(bounds.X, bounds.Y + bounds.Height * 0.5);
					}
					if (constraint.AtEast)
					{
						return new Point2D(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.5);
					}
				}
			}
			PortCandidate candidate = GetBestPortCandidate(edge, source, graph);
			if (candidate == null)
			{
				return graph.GetCenter(node);
			}
			if (candidate.Fixed)
			{
				Point2D center = graph.GetCenter(node);
				return new Point2D(center.X + candidate.XOffset, center.Y + candidate.YOffset);
			}
			if (candidate.HasDirection(PortDirections.Any))
			{
				return graph.GetCenter(node);
			}
			RectangleD nodeBounds = graph.GetBounds(node);
			if (candidate.Direction == PortDirections.North)
			{
				return new Point2D(nodeBounds.X + nodeBounds.Width * 0.5, nodeBounds.Y);
			}
			if (candidate.Direction == PortDirections.South)
			{
				return new Point2D(nodeBounds.X + nodeBounds.Width * 0.5, nodeBounds.Y + nodeBounds.Height);
			}
			if (candidate.Direction == PortDirections.West)
			{
				return new Point2D(nodeBounds.X, nodeBounds.Y + nodeBounds.Height * 0.5);
			}
			if (candidate.Direction == PortDirections.East)
			{
				return new Point2D(nodeBounds.X + nodeBounds.Width, nodeBounds.Y + nodeBounds.Height * 0.5);
			}
			return graph.GetCenter(node);
		}

		/// <summary>
		/// Averages, over the given edges, the current component center moved by the vector from
		/// this component's port to the other end's port. For example, center (50,50), source port
		/// (60,50) and target port (200,80) give (190,80). An empty list divides by zero.
		/// </summary>
		private Point2D ComputeBarycenter(NodeList component, EdgeList connectingEdges, Point2D componentCenter, LayoutGraph graph)
		{
			string componentId = (string)this.componentIds.Get(component.FirstNode());
			double sumX = 0d;
			double sumY = 0d;
			IEdgeCursor edgeCursor = connectingEdges.Edges();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				Point2D sourcePort = GetPortLocation(edge, true, graph);
				Point2D targetPort = GetPortLocation(edge, false, graph);
				// The offset always points from this component's port toward the other end, so
				// edges in either direction pull the same way.
				bool outgoing = componentId.Equals(this.componentIds.Get(edge.Source));
				double offsetX;
				if (outgoing)
				{
					offsetX = targetPort.XValue - sourcePort.XValue;
				}
				else
				{
					offsetX = sourcePort.XValue - targetPort.XValue;
				}
				double offsetY;
				if (outgoing)
				{
					offsetY = targetPort.YValue - sourcePort.YValue;
				}
				else
				{
					offsetY = sourcePort.YValue - targetPort.YValue;
				}
				sumX += componentCenter.X + offsetX;
				sumY += componentCenter.Y + offsetY;
				edgeCursor.Next();
			}
			int count = connectingEdges.Count;
			return new Point2D(sumX / count, sumY / count);
		}

		/// <summary>
		/// Chooses the center for a component. In polar mode it keeps the current center. Partial
		/// groups use the average of their neighbours and other components the port barycenter.
		/// Without neighbours it uses the nearest placed nodes, then the last position. It clamps
		/// to the placement area and may refine with a directed or aligned placer.
		/// </summary>
		private Point2D ComputeComponentPosition(LayoutGraph graph, NodeList placedList, INodeMap placedNodes, NodeList component, ComponentPlacement placement, bool useNeighbors, INodeMap sizes)
		{
			string componentId = (string)this.componentIds.Get(component.FirstNode());
			NodeList neighbors = (NodeList)this.componentNeighbors.Get(componentId);
			RectangleBase bounds = this.GetBoundingBox(graph, component);
			Point2D center = new Point2D(bounds.CenterX, bounds.CenterY);
			double x = 0d;
			double y = 0d;
			if (!useNeighbors)
			{
				x = bounds.CenterX;
				y = bounds.CenterY;
			}
			else if (neighbors.Count > 0)
			{
				bool isGroup = partialGroupNodes.GetBool(component.FirstNode());
				if (isGroup)
				{
					INodeCursor nodeCursor = neighbors.Nodes();
					while (nodeCursor.Ok)
					{
						Node neighbor = nodeCursor.Node;
						x += graph.GetCenterX(neighbor);
						y += graph.GetCenterY(neighbor);
						nodeCursor.Next();
					}
					x /= neighbors.Count;
					y /= neighbors.Count;
				}
				else
				{
					// The fixed-edge list grows with the neighbour list both here and in
					// OrderComponents, so it is non-empty whenever neighbours exist.
					EdgeList fixedEdges = (EdgeList)componentFixedEdges.Get(componentId);
					Point2D barycenter = this.ComputeBarycenter(component, fixedEdges, center, graph);
					x = barycenter.X;
					y = barycenter.Y;
				}
			}
			else
			{
				NodeList nearest = FindNearestPlacedNodes(graph, component, placedNodes);
				if (!nearest.Empty)
				{
					INodeCursor nodeCursor = nearest.Nodes();
					while (nodeCursor.Ok)
					{
						Node nearNode = nodeCursor.Node;
						x += graph.GetCenterX(nearNode);
						y += graph.GetCenterY(nearNode);
						nodeCursor.Next();
					}
					x /= nearest.Count;
					y /= nearest.Count;
				}
				else
				{
					double lastX;
					if (lastPosition != null)
					{
						lastX = lastPosition.XValue;
					}
					else
					{
						lastX = 0d;
					}
					x = lastX;
					double lastY;
					if (lastPosition != null)
					{
						lastY = lastPosition.YValue;
					}
					else
					{
						lastY = 0d;
					}
					y = lastY;
				}
			}
			if (placement != null && placement.Area != null)
			{
				Point2D clamped = this.ClampToArea(x, y, bounds, placement.Area);
				x = clamped.X;
				y = clamped.Y;
			}
			if (this.considerDirection)
			{
				// Directed placement takes only its vertical result: y comes from the first route
				// segment and x is kept. It is clamped again so the component stays inside the
				// area vertically.
				DirectedComponentPlacer placer = new DirectedComponentPlacer();
				placer.SetDistance(this.componentDistance);
				RouteResult result = placer.Place(graph, component, placedList, placedNodes, this.componentOuterEdges, new Point2D(x, y), ConsiderNodeAlignment, placement, partialGroupNodes, sizes);
				this.componentRoutes.Put(component, result);
				if (result.Count > 0)
				{
					LineSegment segment = (LineSegment)result.GetIterator().Next();
					if (segment != null)
					{
						y = segment.FirstEndPoint.Y;
						if (placement != null && placement.Area != null)
						{
							double minY = placement.Area.originY + bounds.Height / 2d;
							double maxY = placement.Area.originY + placement.Area.HeightValue - bounds.Height / 2d;
							if (minY > y)
							{
								y = minY;
							}
							else if (maxY < y)
							{
								y = maxY;
							}
						}
					}
				}
			}
			else if (ConsiderNodeAlignment)
			{
				Point2D desired = new Point2D(x, y);
				DirectedComponentPlacer.PlacementArea area = null;
				if (placement != null && placement.Area != null)
				{
					area = new DirectedComponentPlacer.PlacementArea(placement.Area.X, placement.Area.Y, placement.Area.Width, placement.Area.Height, desired);
				}
				else
				{
					// With no area, alignment searches a large box: x and y from -10000 to 20000.
					area = new DirectedComponentPlacer.PlacementArea(-10000d, -10000d, 30000d, 30000d, desired);
				}
				RouteResult result = AlignedComponentPlacer.Place(graph, placedList, component, area, desired, false, Math.Max((double)this.minimalNodeDistance, this.componentDistance));
				this.componentRoutes.Put(component, result);
			}
			// Stored as the fallback for later components that have no placed neighbours.
			lastPosition = new Point2D(x, y);
			return lastPosition;
		}

		/// <summary>
		/// Returns the empty vertical distance between the two end nodes, or 0 when their vertical
		/// ranges touch or overlap. For example, a source spanning y 0..40 and a target spanning y
		/// 100..130 give 60.
		/// </summary>
		private static double GetVerticalGap(Edge edge, LayoutGraph graph)
		{
			RectangleD sourceBounds = graph.GetBounds(edge.Source);
			RectangleD targetBounds = graph.GetBounds(edge.Target);
			if (sourceBounds.Y + sourceBounds.Height < targetBounds.Y)
			{
				return targetBounds.Y - (sourceBounds.Y + sourceBounds.Height);
			}
			if (targetBounds.Y + targetBounds.Height < sourceBounds.Y)
			{
				return sourceBounds.Y - (targetBounds.Y + targetBounds.Height);
			}
			return 0d;
		}

		/// <summary>
		/// Overridable hook for inter-edge routing. It is called once at the end, or per component
		/// when immediate routing is on.
		/// </summary>
		protected virtual void RouteInterEdges(LayoutGraph graph, EdgeList interEdges)
		{
			this.RouteEdges(graph, interEdges.Edges());
		}

		protected virtual void RoutePartialEdges(LayoutGraph graph, EdgeList partialEdges)
		{
			this.RouteEdges(graph, partialEdges.Edges());
		}

		/// <summary>
		/// Registers a temporary selection under RouteEdgeDpKey, where the default routers look,
		/// and calls the router chosen by the strategy. Afterwards it puts back any provider that
		/// was there before and disposes the map.
		/// </summary>
		private void RouteEdges(LayoutGraph graph, IEdgeCursor edges)
		{
			IEdgeMap selection = graph.CreateEdgeMap();
			while (edges.Ok)
			{
				selection.SetBool(edges.Edge, true);
				edges.Next();
			}
			object key = RouteEdgeDpKey;
			IDataAccessor previous = graph.GetDataProvider(key);
			graph.AddDataProvider(key, selection);
			if (customEdgeRouter)
			{
				this.RouteWithEdgeRouter(graph);
			}
			else if (this.edgeRoutingStrategy == 0 || this.edgeRoutingStrategy == 4)
			{
				this.RouteOrthogonal(graph, selection);
			}
			else if (this.edgeRoutingStrategy == 1)
			{
				this.RouteStraightLine(graph);
			}
			else if (this.edgeRoutingStrategy == 2)
			{
				this.RouteAutomatic(graph, selection);
			}
			else if (this.edgeRoutingStrategy == 3)
			{
				this.RouteOrganic(graph, selection);
			}
			graph.RemoveDataProvider(key);
			if (previous != null)
			{
				graph.AddDataProvider(key, previous);
			}
			graph.DisposeEdgeMap(selection);
		}

		/// <summary>
		/// Counts the considered edges (fixed ones, or all when no filter is given), the two-point
		/// edges, and the edges whose every segment is horizontal, vertical or diagonal. True when
		/// all are octilinear, including when there are none. Otherwise true only when octilinear
		/// edges outnumber two-point edges and make up more than half.
		/// </summary>
		private static bool HasMostlyOctilinearEdges(LayoutGraph graph, IDataAccessor fixedEdges)
		{
			int edgeCount = 0;
			int octilinearCount = 0;
			int straightCount = 0;
			IEdgeCursor edgeCursor = graph.GetEdgeCursor();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				if (fixedEdges == null || fixedEdges.GetBool(edge))
				{
					edgeCount++;
					PointPath path = graph.GetPath(edge);
					if (path.Length() == 2)
					{
						straightCount++;
					}
					bool octilinear = true;
					ILineSegmentCursor segmentCursor = path.GetLineSegments();
					while (segmentCursor.Ok)
					{
						LineSegment segment = segmentCursor.LineSegment;
						double deltaX = Math.Abs(segment.DeltaX);
						double deltaY = Math.Abs(segment.DeltaY);
						if (deltaX > Epsilon && deltaY > Epsilon && Math.Abs(deltaX - deltaY) > Epsilon)
						{
							octilinear = false;
							break;
						}
						segmentCursor.Next();
					}
					if (octilinear)
					{
						octilinearCount++;
					}
				}
				edgeCursor.Next();
			}
			// For example, 10 edges with 6 octilinear and 3 straight gives true, since 6 exceeds 3
			// and also exceeds 5.
			if (octilinearCount == edgeCount)
			{
				return true;
			}
			if (octilinearCount <= straightCount)
			{
				return false;
			}
			if (!(octilinearCount > HalfRatio * edgeCount))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Picks a router per call based on the fixed edges. Alternating or mostly octilinear fixed
		/// edges get a polyline router; otherwise paths are reset straight. The configured router,
		/// null for this strategy, is restored afterwards.
		/// </summary>
		private void RouteAutomatic(LayoutGraph graph, IEdgeMap selection)
		{
			ILayoutStage configuredRouter = this.edgeRouter;
			IDataAccessor partialNodeProvider = graph.GetDataProvider(PartialNodesDpKey);
			IDataAccessor partialEdgeProvider = graph.GetDataProvider(PartialEdgesDpKey);
			IDataAccessor fixedEdges = new NonPartialEdgeSelector(partialNodeProvider, partialEdgeProvider);
			bool orthogonal = LayoutHelper.HasAlternatingEdges(graph, fixedEdges);
			if (orthogonal || HasMostlyOctilinearEdges(graph, fixedEdges))
			{
				Router.Polyline.EdgeRouter polylineRouter = new Router.Polyline.EdgeRouter();
				polylineRouter.SelectedEdgesDpKey = RouteEdgeDpKey;
				polylineRouter.PolylineRouting = !orthogonal;
				this.edgeRouter = polylineRouter;
				this.RouteOrthogonal(graph, selection);
			}
			else
			{
				SelectedEdgesRouter straightRouter = new SelectedEdgesRouter();
				straightRouter.SelectedEdgesDpKey = RouteEdgeDpKey;
				this.edgeRouter = straightRouter;
				this.RouteStraightLine(graph);
			}
			this.edgeRouter = configuredRouter;
		}

		/// <summary>
		/// Runs the polyline router on the selected edges. With a flow direction, selected edges
		/// separated by a large enough vertical gap get temporary south-to-north or north-to-south
		/// port constraints. Other edges get none while routing runs. The original constraint
		/// providers are restored afterwards.
		/// </summary>
		private void RouteOrthogonal(LayoutGraph graph, IEdgeMap selection)
		{
			ConfigureEdgeRouter(this.edgeRouter);
			IDataAccessor sourceConstraints = graph.GetDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
			IDataAccessor targetConstraints = graph.GetDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
			if (this.considerDirection)
			{
				INodeMap newSourceConstraints = MapFactory.CreateHashedNodeMap();
				INodeMap newTargetConstraints = MapFactory.CreateHashedNodeMap();
				graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, newSourceConstraints);
				graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, newTargetConstraints);
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					PolylineRouterSettings settings = ((Router.Polyline.EdgeRouter)this.edgeRouter).DefaultEdgeLayoutDescriptor;
					// An edge needs room for both minimal end segments plus 5. For example, two
					// minimal lengths of 10 require a vertical gap of at least 25.
					double minimalGap = settings.MinimalFirstSegmentLength + settings.MinimalLastSegmentLength + 5d;
					if (selection.GetBool(edge) && GetVerticalGap(edge, graph) >= minimalGap)
					{
						if (graph.GetCenterY(edge.Source) < graph.GetCenterY(edge.Target))
						{
							newSourceConstraints.Set(edge, PortConstraint.Create(SideDirection.South));
							newTargetConstraints.Set(edge, PortConstraint.Create(SideDirection.North));
						}
						else
						{
							newSourceConstraints.Set(edge, PortConstraint.Create(SideDirection.North));
							newTargetConstraints.Set(edge, PortConstraint.Create(SideDirection.South));
						}
					}
					edgeCursor.Next();
				}
			}
			((Router.Polyline.EdgeRouter)this.edgeRouter).Scope = RoutingScope.RouteSelectedEdges;
			// The polyline router is cast above, so this path requires the current router to be a
			// polyline router.
			this.edgeRouter.PerformLayout(graph);
			if (this.considerDirection)
			{
				graph.RemoveDataProvider(PortConstraintKeys.SourcePortConstraintDpKey);
				if (sourceConstraints != null)
				{
					graph.AddDataProvider(PortConstraintKeys.SourcePortConstraintDpKey, sourceConstraints);
				}
				graph.RemoveDataProvider(PortConstraintKeys.TargetPortConstraintDpKey);
				if (targetConstraints != null)
				{
					graph.AddDataProvider(PortConstraintKeys.TargetPortConstraintDpKey, targetConstraints);
				}
			}
		}

		/// <summary>
		/// A custom router is run as set. ConfigureEdgeRouter returns early for it.
		/// </summary>
		private void RouteWithEdgeRouter(LayoutGraph graph)
		{
			ConfigureEdgeRouter(this.edgeRouter);
			this.edgeRouter.PerformLayout(graph);
		}

		private void RouteStraightLine(LayoutGraph graph)
		{
			ConfigureEdgeRouter(this.edgeRouter);
			this.edgeRouter.PerformLayout(graph);
		}

		/// <summary>
		/// The organic router reads its own key, so the selection is registered there too. Any
		/// previous provider is restored afterwards.
		/// </summary>
		private void RouteOrganic(LayoutGraph graph, IDataAccessor selection)
		{
			IDataAccessor previous = graph.GetDataProvider(OrganicEdgeRouter.RouteEdgeDpKey);
			graph.AddDataProvider(OrganicEdgeRouter.RouteEdgeDpKey, selection);
			ConfigureEdgeRouter(this.edgeRouter);
			this.edgeRouter.PerformLayout(graph);
			graph.RemoveDataProvider(OrganicEdgeRouter.RouteEdgeDpKey);
			if (previous != null)
			{
				graph.AddDataProvider(OrganicEdgeRouter.RouteEdgeDpKey, previous);
			}
		}

		/// <summary>
		/// Leaves custom routers alone. A default polyline router gets fixed spacings of 4 between
		/// nodes and edges and 5 between edges, polyline segments only for code 4, and a vertical
		/// axis preference when a direction is set.
		/// </summary>
		protected virtual void ConfigureEdgeRouter(ILayoutStage edgeRouter)
		{
			if (customEdgeRouter)
			{
				return;
			}
			if (edgeRouter is Router.Polyline.EdgeRouter)
			{
				Router.Polyline.EdgeRouter polylineRouter = (Router.Polyline.EdgeRouter)edgeRouter;
				polylineRouter.MinimalNodeToEdgeDistance = 4d;
				polylineRouter.PolylineRouting = this.edgeRoutingStrategy == 4;
				PolylineRouterSettings settings = polylineRouter.DefaultEdgeLayoutDescriptor;
				settings.MinimalEdgeToEdgeDistance = 5d;
				RoutingAxes axis;
				if (this.considerDirection)
				{
					axis = RoutingAxes.Vertical;
				}
				else
				{
					axis = RoutingAxes.None;
				}
				settings.AxisSelection = axis;
			}
		}

		private RectangleBase GetBoundingBox(LayoutGraph graph, NodeList nodes)
		{
			return LayoutHelper.GetBoundingBox(graph, nodes.Nodes());
		}

		/// <summary>
		/// Hides edges whose two ends lie in different partition cells. Connected components and
		/// clusters then never span cells. Edges with an end outside any cell stay visible.
		/// </summary>
		private void HideCrossCellEdges(LayoutGraph graph, GraphHider hider)
		{
			IDataAccessor cells = graph.GetDataProvider(PartitionGrid.PartitionCellDpKey);
			if (cells != null)
			{
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					SpanningCell sourceCell = (SpanningCell)cells.Get(edge.Source);
					SpanningCell targetCell = (SpanningCell)cells.Get(edge.Target);
					if (sourceCell != null && targetCell != null && !sourceCell.Equals(targetCell))
					{
						hider.HideEdge(edge);
					}
					edgeCursor.Next();
				}
			}
		}

		/// <summary>
		/// Hides every edge at a group node, plus the group's inner and outer edges, so grouping
		/// does not join components. Edges whose Graph is null are skipped, so an edge reached
		/// through several groups is hidden only once.
		/// </summary>
		private void HideGroupEdges(LayoutGraph graph, GraphHider hider)
		{
			INodeCursor nodeCursor = graph.GetNodeCursor();
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				if (this.hierarchy.IsGroupNode(node))
				{
					IEdgeCursor innerCursor = this.hierarchy.GetInnerEdges(node).Edges();
					while (innerCursor.Ok)
					{
						Edge edge = innerCursor.Edge;
						if (edge.Graph != null)
						{
							hider.HideEdge(edge);
						}
						innerCursor.Next();
					}
					IEdgeCursor outerCursor = this.hierarchy.GetOuterEdges(node).Edges();
					while (outerCursor.Ok)
					{
						Edge edge = outerCursor.Edge;
						if (edge.Graph != null)
						{
							hider.HideEdge(edge);
						}
						outerCursor.Next();
					}
					IEdgeCursor adjacentCursor = node.CreateEdgeCursor();
					while (adjacentCursor.Ok)
					{
						Edge edge = adjacentCursor.Edge;
						if (edge.Graph != null)
						{
							hider.HideEdge(edge);
						}
						adjacentCursor.Next();
					}
				}
				nodeCursor.Next();
			}
		}

		/// <summary>
		/// Moves every node by the reference node's displacement reversed. For example, a move from
		/// (100,100) to (130,90) shifts all nodes by (-30,+10).
		/// </summary>
		private void RestoreReferencePosition(LayoutGraph graph, Point2D originalCenter)
		{
			if (referenceNode != null && originalCenter != null)
			{
				Point2D currentCenter = graph.GetCenter(referenceNode);
				if (currentCenter.X != originalCenter.X || currentCenter.Y != originalCenter.Y)
				{
					double dx = -(currentCenter.X - originalCenter.X);
					double dy = -(currentCenter.Y - originalCenter.Y);
					LayoutHelper.MoveSubgraph(graph, graph.GetNodeCursor(), dx, dy);
				}
			}
		}

		/// <summary>
		/// Clusters the whole graph into between 1 and NodeCount clusters, keeps only the given
		/// nodes, and renumbers their cluster ids densely from 0. For example, ids 7, 3, 9, 7 sort
		/// to 3, 7, 7, 9 and become 0, 1, 1, 2, giving three lists.
		/// </summary>
		private static NodeList[] ClusterNodes(Graph graph, NodeList nodes)
		{
			if (nodes == null || nodes.Empty)
			{
				return new NodeList[0];
			}
			INodeMap clusterIds = graph.CreateNodeMap();
			Clustering.PartitionGraphByCount(graph, clusterIds, false, 1, graph.NodeCount, null);
			Node[] nodeArray = nodes.ToNodeArray();
			ArrayHelper.Sort(nodeArray, SortHelper.CreateIntComparer(clusterIds));
			int currentId = clusterIds.GetInt(nodeArray[0]);
			int clusterIndex = 0;
			for (int i = 0; i < nodeArray.Length; i++)
			{
				Node node = nodeArray[i];
				int id = clusterIds.GetInt(node);
				if (id != currentId)
				{
					currentId = id;
					clusterIndex++;
				}
				// Each node's old id is read before it is overwritten, and every node is visited
				// once, so renumbering in place is consistent.
				clusterIds.SetInt(node, clusterIndex);
			}
			NodeList[] clusters = new NodeList[clusterIndex + 1];
			for (int i = 0; i < clusters.Length; i++)
			{
				clusters[i] = new NodeList();
			}
			for (int i = 0; i < nodeArray.Length; i++)
			{
				Node node = nodeArray[i];
				clusters[clusterIds.GetInt(node)].Add(node);
			}
			graph.DisposeNodeMap(clusterIds);
			return clusters;
		}

		/// <summary>
		/// Accepts only edges that touch no partial node and are not marked partial. PerformLayout
		/// uses it to derive the balanced direction from the fixed drawing alone.
		/// </summary>
		private sealed class NonPartialEdgeFilter : DataAccessor
		{
			private readonly IDataAccessor partialNodes;
			private readonly IDataAccessor partialEdges;

			public NonPartialEdgeFilter(IDataAccessor partialNodes, IDataAccessor partialEdges)
			{
				this.partialNodes = partialNodes;
				this.partialEdges = partialEdges;
			}

			public override bool GetBool(object dataHolder)
			{
				Edge edge = (Edge)dataHolder;
				if (this.partialNodes != null && (this.partialNodes.GetBool(edge.Source) || this.partialNodes.GetBool(edge.Target)))
				{
					return false;
				}
				if (this.partialEdges != null && this.partialEdges.GetBool(edge))
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Orientation stage whose core step is LayoutPartialGraph. Going through the owner's
		/// PerformLayout instead would build yet another stage.
		/// </summary>
		private sealed class PartialLayoutStage : PartitionOrientationLayouter
		{
			private readonly PartialLayouter owner;

			public PartialLayoutStage(PartialLayouter owner, PartialLayouter coreLayouter) : base(coreLayouter)
			{
				this.owner = owner;
			}

			protected internal override void ApplyCoreLayout(LayoutGraph graph)
			{
				this.owner.LayoutPartialGraph(graph);
			}
		}

		/// <summary>
		/// Hash key for grouping by parent and assigned component id, with null-safe equality on
		/// both parts. Two nodes in the same group with no assignment produce equal keys and are
		/// joined into one component.
		/// </summary>
		private class ParentKeyPair
		{
			private readonly object parent;
			private readonly object componentId;
			private readonly PartialLayouter owner;

			internal ParentKeyPair(PartialLayouter owner, object parent, object componentId)
			{
				this.owner = owner;
				this.parent = parent;
				this.componentId = componentId;
			}

			public override bool Equals(object o)
			{
				if (this == o)
				{
					return true;
				}
				if (o == null || GetType() != o.GetType())
				{
					return false;
				}
				ParentKeyPair other = (ParentKeyPair)o;
				bool differentId;
				if (this.componentId != null)
				{
					differentId = !this.componentId.Equals(other.componentId);
				}
				else
				{
					differentId = !(other.componentId == null);
				}
				if (differentId)
				{
					return false;
				}
				bool differentParent;
				if (this.parent != null)
				{
					differentParent = !this.parent.Equals(other.parent);
				}
				else
				{
					differentParent = !(other.parent == null);
				}
				if (differentParent)
				{
					return false;
				}
				return true;
			}

			public override int GetHashCode()
			{
				int hash = this.parent != null ? this.parent.GetHashCode() : 0;
				// Combines both parts as 31 times the parent hash plus the id hash. Null parts
				// count as 0, which matches the null handling in Equals.
				hash = 31 * hash + (this.componentId != null ? this.componentId.GetHashCode() : 0);
				return hash;
			}
		}

		/// <summary>
		/// Obstacle filter for placing a partial group: it keeps whatever the base filter accepts
		/// except the group's own descendants, which are collected once when the filter is built.
		/// </summary>
		internal class GroupExclusionFilter : DataAccessor
		{
			private INodeMap groupDescendants;
			private IDataAccessor baseFilter;
			private readonly PartialLayouter owner;

			internal GroupExclusionFilter(PartialLayouter owner, Node group, IDataAccessor baseFilter)
			{
				this.owner = owner;
				this.baseFilter = baseFilter;
				this.groupDescendants = MapFactory.CreateHashedNodeMap();
				INodeCursor nodeCursor = this.owner.hierarchy.GetDescendants(group).Nodes();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					this.groupDescendants.SetBool(node, true);
					nodeCursor.Next();
				}
			}

			public override bool GetBool(object dataHolder)
			{
				return this.baseFilter.GetBool(dataHolder) && !this.groupDescendants.GetBool(dataHolder);
			}
		}

		/// <summary>
		/// Accepts placed nodes that are not groups. It reads the live placed map, so obstacles
		/// grow as placement goes on.
		/// </summary>
		private sealed class NonGroupNodeFilter : DataAccessor
		{
			private readonly INodeMap nodes;
			private readonly PartialLayouter owner;

			public NonGroupNodeFilter(PartialLayouter owner, INodeMap nodes)
			{
				this.owner = owner;
				this.nodes = nodes;
			}

			public override bool GetBool(object dataHolder)
			{
				return this.nodes.GetBool(dataHolder) && !this.owner.hierarchy.IsGroupNode((Node)dataHolder);
			}
		}

		/// <summary>
		/// Orders constraint-graph nodes by topological rank and refuses cyclic graphs. Ranks are
		/// indexed by node index, so only nodes of the graph given at construction can be compared.
		/// </summary>
		internal class TopologicalOrderComparer : System.Collections.IComparer
		{
			internal int[] order;

			internal TopologicalOrderComparer(Graph graph)
			{
				if (GraphPredicates.HasCycle(graph))
				{
					throw new Exception("Found cycle in constraint graph!");
				}
				this.order = new int[graph.N];
				TopologicalSort.IsAcyclic(graph, this.order);
			}

			public virtual int Compare(object o1, object o2)
			{
				Node first = (Node)o1;
				Node second = (Node)o2;
				return SortHelper.Compare(this.order[first.Index], this.order[second.Index]);
			}
		}

		/// <summary>
		/// Priority queue over component first nodes, held as a plain list and scanned linearly.
		/// Availability comes from the constraint graph: a node may be chosen only when its
		/// constraint node has no incoming edges left.
		/// </summary>
		internal class NodePriorityQueue : IIntPriorityQueue
		{
			private LayoutGraph layoutGraph;
			private Graph constraintGraph;
			private NodeList queuedNodes;
			private INodeMap priorities;
			private INodeMap constraintNodes;
			private NodeList pendingConstraintNodes;

			internal NodePriorityQueue(LayoutGraph layoutGraph, Graph constraintGraph, INodeMap constraintNodes, NodeList orderedConstraintNodes)
			{
				this.layoutGraph = layoutGraph;
				this.constraintGraph = constraintGraph;
				this.constraintNodes = constraintNodes;
				this.queuedNodes = new NodeList();
				priorities = MapFactory.CreateHashedNodeMap();
				this.pendingConstraintNodes = orderedConstraintNodes;
				// Sorted topologically, so releasing nodes in one pass through this list can
				// cascade: releasing a node can free later nodes in the same pass.
				orderedConstraintNodes.Sort(new TopologicalOrderComparer(constraintGraph));
			}

			public virtual bool Empty
			{
				get
				{
					return this.queuedNodes.Empty;
				}
			}

			public virtual bool Contains(Node n)
			{
				return this.queuedNodes.Contains(n);
			}

			public virtual void Add(Node n, int priority)
			{
				this.queuedNodes.Add(n);
				priorities.SetInt(n, priority);
			}

			public virtual Node Min
			{
				get
				{
					if (Empty)
					{
						return null;
					}
					// Releases every bookkeeping node whose predecessors are gone by removing it
					// from the constraint graph. This is a side effect of reading Min.
					INodeCursor pendingCursor = this.pendingConstraintNodes.Nodes();
					while (pendingCursor.Ok)
					{
						Node constraintNode = pendingCursor.Node;
						if (constraintNode.InDegree == 0)
						{
							this.pendingConstraintNodes.RemoveAt(pendingCursor);
							this.constraintGraph.RemoveNode(constraintNode);
						}
						pendingCursor.Next();
					}
					int bestPriority = int.MaxValue;
					Node best = null;
					double bestArea = 0d;
					INodeCursor nodeCursor = this.queuedNodes.Nodes();
					while (nodeCursor.Ok)
					{
						Node node = nodeCursor.Node;
						double area = this.layoutGraph.GetWidth(node) * this.layoutGraph.GetHeight(node);
						int priority = GetPriority(node);
						Node constraintNode = (Node)this.constraintNodes.Get(node);
						if (constraintNode == null || constraintNode.InDegree == 0)
						{
							// Lowest priority wins. On a tie the node with the larger width times
							// height wins.
							if (bestPriority > priority || (bestPriority == priority && area > bestArea))
							{
								bestPriority = priority;
								best = node;
								bestArea = area;
							}
						}
						nodeCursor.Next();
					}
					if (best != null)
					{
						return best;
					}
					// Queued nodes remain but none is free, so the constraints cannot be met.
					throw new Exception("Found no valid element!");
				}
			}

			public virtual Node RemoveMin()
			{
				Node min = Min;
				this.queuedNodes.Remove(min);
				Node constraintNode = (Node)this.constraintNodes.Get(min);
				// Removing the chosen component's constraint node releases everything that waited
				// on it.
				this.constraintGraph.RemoveNode(constraintNode);
				return min;
			}

			public virtual void DecreasePriority(Node n, int priority)
			{
				// The new value simply replaces the old one; it is not checked to be lower.
				priorities.SetInt(n, priority);
			}

			public virtual void Clear()
			{
				this.queuedNodes.Clear();
				priorities = MapFactory.CreateHashedNodeMap();
			}

			public virtual int GetPriority(Node n)
			{
				return priorities.GetInt(n);
			}

			public virtual void Dispose()
			{
				Clear();
			}
		}

		/// <summary>
		/// Same test as NonPartialEdgeFilter, used by RouteAutomatic to judge the style of the
		/// fixed edges.
		/// </summary>
		private sealed class NonPartialEdgeSelector : DataAccessor
		{
			private readonly IDataAccessor partialNodes;
			private readonly IDataAccessor partialEdges;

			public NonPartialEdgeSelector(IDataAccessor partialNodes, IDataAccessor partialEdges)
			{
				this.partialNodes = partialNodes;
				this.partialEdges = partialEdges;
			}

			public override bool GetBool(object dataHolder)
			{
				Edge edge = (Edge)dataHolder;
				if (this.partialNodes != null && (this.partialNodes.GetBool(edge.Source) || this.partialNodes.GetBool(edge.Target)))
				{
					return false;
				}
				if (this.partialEdges != null && this.partialEdges.GetBool(edge))
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Minimal router that resets the paths of selected edges, clearing their bends. With no
		/// provider under its key, every edge is reset.
		/// </summary>
		public class SelectedEdgesRouter : ILayoutStage
		{
			internal object selectedEdgesDpKey;

			public SelectedEdgesRouter()
			{
				this.selectedEdgesDpKey = LayouterKeys.SelectedEdgesDpKey;
			}

			public virtual object SelectedEdgesDpKey
			{
				get
				{
					return this.selectedEdgesDpKey;
				}
				set
				{
					// A null key is rejected, so PerformLayout always has a key to look up.
					if (value == null)
					{
						throw new ArgumentException("null");
					}
					this.selectedEdgesDpKey = value;
				}
			}

			public virtual bool CanLayout(LayoutGraph graph)
			{
				return true;
			}

			public virtual void PerformLayout(LayoutGraph graph)
			{
				IDataAccessor selection = graph.GetDataProvider(SelectedEdgesDpKey);
				IEdgeCursor edgeCursor = graph.GetEdgeCursor();
				while (edgeCursor.Ok)
				{
					Edge edge = edgeCursor.Edge;
					if (selection == null || selection.GetBool(edge))
					{
						LayoutHelper.ResetPath(graph, edge);
					}
					edgeCursor.Next();
				}
			}
		}
	}
}
