/*
 * Routes the edges of a layout graph as orthogonal polylines, after running an optional wrapped
 * core layouter on the nodes. DoLayout first validates node sizes and checks that the selection
 * provider its scope needs is present. It then builds working maps (CreateMaps) and a routing
 * graph (PrepareRouting), computes port sides for edges outside that graph, and calls
 * RouteAllEdges. Edges queued for rerouting are marked unrouted, and optional reroute and
 * bend-cleanup passes follow. Edges that still failed go to a second router: a non-grid copy of
 * this router when grid routing is on, otherwise a channel router.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	/// <summary>
	/// A router that produces orthogonal polyline routes for the edges of a graph.
	/// </summary>
	public partial class OrthogonalEdgeRouter2 : LayoutStage {
		private const double DefaultSpacing = 2d;
		private const int DefaultGridSpacing = 2;
		/// <summary>
		/// Top 1, right 2, left 4 and bottom 8 are distinct single bits, so several sides can be
		/// combined in one sbyte.
		/// </summary>
		internal const sbyte SideTop = 1;
		internal const sbyte SideTopMask = 10;
		internal const sbyte SideRight = 2;
		internal const sbyte SideRightMask = 20;
		internal const sbyte SideBottom = 8;
		internal const sbyte SideBottomMask = 80;
		internal const sbyte SideLeft = 4;
		internal const sbyte SideLeftMask = 40;
		private const int StateNone = 0;
		private const int StateOpen = 16;
		private const int StateReached = 64;
		private const int StateDone = 128;
		/// <summary>
		/// StateOpenDone is StateOpen plus StateDone (16 + 128 = 144) and StateReachedDone is
		/// StateReached plus StateDone (64 + 128 = 192), so a node state can carry the done bit
		/// together with its open or reached bit.
		/// </summary>
		private const int StateOpenDone = 144;
		private const int StateReachedDone = 192;
		private const double UnitLength = 1d;
		private const double BendScale = 100d;
		private const double Epsilon = 0.01;
		/// <summary>
		/// Input graph of the current DoLayout run, set only when it has edges; CreateMaps,
		/// RestoreGraphMaps and RouteEdgesWithPorts all work on it.
		/// </summary>
		private LayoutGraph geometry;
		/// <summary>
		/// Scope code tested in DoLayout: 2 requires a selected-edges provider and 4 a
		/// selected-nodes provider. It is also passed to the bend hider as its Scope.
		/// </summary>
		private sbyte layoutMode2;
		private bool gridRouting;
		private zaldaNia.jalsaTro.Algorithms.Geometry.Point2D gridOffset;
		private int gridSpacing;
		private int bendLimit;
		private double baseSpacing;
		private double cornerDistance;
		/// <summary>
		/// Routing graph whose node and edge counts are recorded in rigFinalNodes and
		/// rigFinalEdges; DoLayout clears it to null when routing ends.
		/// </summary>
		private zaldaNia.jalsaTro.Algorithms.Graph graph;
		private zaldaNia.jalsaTro.Algorithms.EdgeList edgeGraph;
		private zaldaNia.jalsaTro.Algorithms.Node sourceNode;
		private zaldaNia.jalsaTro.Algorithms.Node targetNode;
		private zaldaNia.jalsaTro.Algorithms.Edge currentEdge;
		private bool isSourceRouting;
		private zaldaNia.jalsaTro.Algorithms.IDataAccessor nodePorts;
		private zaldaNia.jalsaTro.Algorithms.IDataAccessor nodeBoxes;
		private zaldaNia.jalsaTro.Algorithms.Util.MapFactory.EdgeDistanceMap edgeWeights;
		private DummyNodeMap nodeMap;
		private zaldaNia.jalsaTro.Algorithms.INodeMap infoMap;
		private zaldaNia.jalsaTro.Algorithms.INodeMap nodeDataMap;
		private zaldaNia.jalsaTro.Algorithms.IEdgeMap edgeDataMap;
		private zaldaNia.jalsaTro.Algorithms.INodeMap markedNodes;
		private bool printStatistics;
		private bool printSweeplineStatistics;
		/// <summary>
		/// Statistics counters and timers, printed with BuildStatisticsReport when printStatistics
		/// is on.
		/// </summary>
		private int dijkstraRunCount;
		private int horizontalCount;
		private int badEdgeCount;
		private int rigInitialNodes;
		private int rigInitialEdges;
		private int rigFinalNodes;
		private int rigFinalEdges;
		/// <summary>
		/// Created before routing starts in DoLayout and stopped after the routing fields are
		/// cleared.
		/// </summary>
		private RoutingBuffer totalRoutingTime;
		private RoutingBuffer rigPreparationTime;
		private RoutingBuffer rigBuildingTime;
		private RoutingBuffer rigDecoratingTime;
		private RoutingBuffer routingBuffer;
		private RoutingBuffer sweeplineRunningTime;
		private RoutingBuffer allEdgesTime;
		private RoutingBuffer conflictSegments;
		private zaldaNia.jalsaTro.Algorithms.IEdgeMap auxiliaryEdgeMap;
		private zaldaNia.jalsaTro.Algorithms.IEdgeMap edgeStartPorts;
		private zaldaNia.jalsaTro.Algorithms.IEdgeMap edgeEndPorts;
		private zaldaNia.jalsaTro.Algorithms.INodeMap nodePortData;
		private bool allowReroute;
		private bool badOrthogonalFlag;
		private bool coupledDistancesDisabled;
		private int minimumNodeDistance;
		private bool useCustomBorderCapacityFlag;
		private int customBorderCapacityValue;
		private bool preferMiddleOfNode;
		private bool useLengthCost;
		private bool useAngleCost;
		private double centerSpaceRatio;
		private sbyte bendStyle;
		private bool allowDirectRoutes;
		private bool preferNodeCenter;
		private bool isFixedOrientation;
		private bool isBalanced;
		private zaldaNia.jalsaTro.Algorithms.EdgeList reroutedEdges;
		private BusMap edgeOffsets;
		/// <summary>
		/// Numeric value behind PathRestriction: 0 means no restriction, 1 or 3 switch on
		/// UsesHorizontalPorts, and 2 or 3 switch on UsesVerticalPorts.
		/// </summary>
		private sbyte layoutMode;
		private bool enforceMonotonicPath;
		private bool considerNodeLabels;
		private bool markSplitEdges;
		internal object selectedEdgesKey;
		internal object selectedNodesKey;
		private bool useBackupPort;
		private bool emptyGraph;
		/// <summary>
		/// Filled by MapNodeOwners, mapping each item in a node's side lists back to that node.
		/// </summary>
		internal zaldaNia.jalsaTro.Util.DataMap originalNodeMap;
		private zaldaNia.jalsaTro.Algorithms.IEdgeMap edgeCostMap;
		/// <summary>
		/// Edge map on the input graph holding the edges that failed. It is lent to the fallback
		/// router as its selection or affected-edges provider, and disposed at the end of DoLayout.
		/// </summary>
		private zaldaNia.jalsaTro.Algorithms.IEdgeMap unroutedEdges;
		/// <summary>
		/// Reset to zero at the start of each routing run; a value above zero triggers the fallback
		/// routing.
		/// </summary>
		private int failureCount;
		private double minX;
		private double minY;
		private double maxX;
		private double maxY;
		private double crossingCostValue;
		private int edgeCounter;
		private bool reroutingEnabled;
		internal SplitNodeFactory splitNodeFactory;
		internal zaldaNia.jalsaTro.Algorithms.INodeMap splitMap;
		private zaldaNia.jalsaTro.Algorithms.INodeMap forwardPredecessorMap;
		private zaldaNia.jalsaTro.Algorithms.INodeMap backwardPredecessorMap;
		private zaldaNia.jalsaTro.Algorithms.Util.MapFactory.NodeStateMap nodeStates;
		private zaldaNia.jalsaTro.Algorithms.Util.MapFactory.EdgeDistanceMap forwardCost;
		private zaldaNia.jalsaTro.Algorithms.Util.MapFactory.EdgeDistanceMap backwardCost;
		private zaldaNia.jalsaTro.Algorithms.Util.MapFactory.EdgeDistanceMap edgeLength;
		private zaldaNia.jalsaTro.Algorithms.Edge[] edgeBuffer;
		private bool localCrossingMinimizationFlag;
		private bool innerPortsEnabled;
		private bool addSegments;
		private bool useBendPenalty;
		/// <summary>
		/// These two switches default to true, and in this code only TrySetProperty changes them.
		/// </summary>
		private bool compactLayout = true;
		private bool routeBothSides = true;
		
		/// <summary>
		/// Gets or sets the data provider key that marks the selected nodes.
		/// </summary>
		public virtual object SelectedNodesDpKey {
			get {
				return this.selectedNodesKey;
			}
			set {
				// A null key is rejected with ArgumentException, so DoLayout never looks up a
				// provider under a null key.
				if ((value == null)) {
					throw new System.ArgumentException("null");
				}
				this.selectedNodesKey = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the data provider key that marks the selected edges.
		/// </summary>
		public virtual object SelectedEdgesDpKey {
			get {
				return this.selectedEdgesKey;
			}
			set {
				// Null is rejected here as well, because DoLayout and the grid fallback both
				// register and look up providers under this key.
				if ((value == null)) {
					throw new System.ArgumentException("null");
				}
				this.selectedEdgesKey = value;
			}
		}
		
		/// <summary>
		/// Specifies whether node labels are taken into account during edge routing.
		/// </summary>
		public virtual bool ConsiderNodeLabels {
			get {
				return this.considerNodeLabels;
			}
			set {
				this.considerNodeLabels = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the path restriction used by the algorithm.
		/// </summary>
		public virtual AxisSelection PathRestriction {
			get {
				// The enum is stored as its sbyte value, so the private helpers below test its
				// numeric value directly.
				return ((AxisSelection)(this.layoutMode));
			}
			set {
				this.layoutMode = ((sbyte)(value));
			}
		}
		
		/// <summary>
		/// Gets or sets whether monotonic path restrictions are enforced.
		/// </summary>
		public virtual bool EnforceMonotonicPathRestrictions {
			get {
				return this.enforceMonotonicPath;
			}
			set {
				this.enforceMonotonicPath = value;
			}
		}
		
		/// <summary>
		/// True for values 1 and 3, so 3 counts as both horizontal and vertical (see
		/// UsesVerticalPorts).
		/// </summary>
		private bool UsesHorizontalPorts() {
			return ((this.layoutMode == 1) 
						|| (this.layoutMode == 3));
		}
		
		private bool UsesVerticalPorts() {
			return ((this.layoutMode == 2) 
						|| (this.layoutMode == 3));
		}
		
		private bool HasPathRestriction() {
			// Only 0 means unrestricted; any other value, including values the helpers do not
			// list, counts as a restriction.
			return (this.layoutMode != 0);
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="OrthogonalEdgeRouter2"/> class.
		/// </summary>
		public OrthogonalEdgeRouter2() : 
				this(null) {
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="OrthogonalEdgeRouter2"/> class.
		/// </summary>
		/// <param name="core">The core.</param>
		public OrthogonalEdgeRouter2(CoreLayouter2 core) {
			// The parameterless constructor passes null here, so no core layouter runs before
			// routing. Bus map that holds edge offsets.
			this.edgeOffsets = new BusMap();
			this.selectedEdgesKey = LayouterKeys.SelectedEdgesDpKey;
			this.selectedNodesKey = LayouterKeys.SelectedNodesDpKey;
			this.CoreLayouter = core;
			this.useBackupPort = true;
			this.markSplitEdges = true;
			this.emptyGraph = false;
			this.BendStrategy = RouteStrategy.Balanced;
			this.preferNodeCenter = true;
			this.layoutMode2 = ((sbyte)(0));
			this.gridRouting = false;
			this.gridOffset = new zaldaNia.jalsaTro.Algorithms.Geometry.Point2D(0, 0);
			this.gridSpacing = 2;
			// bendLimit and cornerDistance copy gridSpacing (2) and baseSpacing (2) once, at
			// construction time; this constructor does not link them to later changes.
			this.bendLimit = this.gridSpacing;
			this.baseSpacing = 2;
			this.cornerDistance = this.baseSpacing;
			this.allowReroute = true;
			this.localCrossingMinimizationFlag = true;
			this.preferMiddleOfNode = true;
			this.useLengthCost = true;
			this.useAngleCost = true;
			this.centerSpaceRatio = 0.5;
			this.printStatistics = false;
			this.printSweeplineStatistics = false;
			this.isFixedOrientation = true;
			this.badOrthogonalFlag = true;
			this.innerPortsEnabled = false;
		}
		
		/// <summary>
		/// Checks whether the graph is in the proper state to run this layout algorithm.
		/// </summary>
		/// <param name="graph">the topology of the diagram</param>
		/// <returns>
		/// The graph can be laid out with this layout algorithm.
		/// </returns>
		public override bool CanLayout(LayoutGraph graph) {
			// Validation only runs when no earlier stage has registered the size-checked marker.
			// Unlike DoLayout, this check does not register the marker afterwards.
			if ((graph.GetDataProvider(NodeSizeCheckedDpKey) == null)) {
				try {
					this.PrepareGraph(graph);
				}
				catch (System.ArgumentException ) {
					// A zero-width or zero-height node makes CheckNodeSize throw
					// ArgumentException, and that is reported here as "cannot lay out".
					return false;
				}
			}
			CoreLayouter2 core = this.CoreLayouter;
			if ((core != null)) {
				// With a core layouter, the answer is the core's answer; without one, a graph that
				// passes the size check is accepted.
				return core.CanLayout(graph);
			}
			return true;
		}
		
		/// <summary>
		/// Runs the algorithm.
		/// </summary>
		/// <param name="graph">the input graph and a layout description</param>
		public override void DoLayout(LayoutGraph graph) {
			// Records whether this run added the size-checked marker, so that only a marker added
			// here is removed at the end and a caller's marker stays in place.
			bool addedSizeCheck = false;
			if ((graph.GetDataProvider(NodeSizeCheckedDpKey) == null)) {
				this.PrepareGraph(graph);
				// Marks the graph as checked so nested runs, such as the grid fallback's copy,
				// skip validating again.
				graph.AddDataProvider(NodeSizeCheckedDpKey, zaldaNia.jalsaTro.Algorithms.Util.DataProviderFactory.CreateConstantDataProvider(true));
				addedSizeCheck = true;
			}
			// The scope checks run before the core layouter, so a missing provider aborts the run
			// before any node moves.
			if ((this.layoutMode2 == 2)) {
				object edgesKey = this.SelectedEdgesDpKey;
				zaldaNia.jalsaTro.Algorithms.IDataAccessor edgesProvider = graph.GetDataProvider(edgesKey);
				if ((edgesProvider == null)) {
					throw new System.InvalidOperationException((("No DataProvider " + edgesKey) 
								+ " registered with graph!"));
				}
			}
			else {
				if ((this.layoutMode2 == 4)) {
					object nodesKey = this.SelectedNodesDpKey;
					zaldaNia.jalsaTro.Algorithms.IDataAccessor nodesProvider = graph.GetDataProvider(nodesKey);
					if ((nodesProvider == null)) {
						throw new System.InvalidOperationException((("No DataProvider " + nodesKey) 
									+ " registered with graph!"));
					}
				}
			}
			CoreLayouter2 core = this.CoreLayouter;
			if ((core != null)) {
				// The core layouter runs first, so routing uses the node positions it produced.
				core.DoLayout(graph);
			}
			// A graph with no edges only gets the size check and the core layout.
			if ((graph.EdgeCount > 0)) {
				// Group handling is applied before routing and undone by Restore at the end of
				// this branch.
				EdgeGroupBuilder groupBuilder = new EdgeGroupBuilder(graph, this);
				groupBuilder.Initialize();
				groupBuilder.Apply();
				this.totalRoutingTime = new RoutingBuffer();
				this.geometry = graph;
				this.reroutedEdges = new zaldaNia.jalsaTro.Algorithms.EdgeList();
				this.unroutedEdges = graph.CreateEdgeMap();
				this.failureCount = 0;
				OrthogonalEdgeRouter2.DummyNodeSet dummyNodes = new OrthogonalEdgeRouter2.DummyNodeSet(graph);
				// Label dummy nodes exist only for the length of the routing and are removed after
				// the graph maps have been released.
				if (this.ConsiderNodeLabels) {
					dummyNodes.CreateDummyNodes();
				}
				this.nodePortData = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateHashedNodeMap();
				// CreateMaps must run after geometry is set, because it creates its maps on that
				// graph and gives every edge an EdgeRouteRequest.
				this.CreateMaps();
				this.PrepareRouting();
				this.edgeStartPorts = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateHashedEdgeMap();
				this.edgeEndPorts = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateHashedEdgeMap();
				zaldaNia.jalsaTro.Algorithms.IEdgeMap routedEdges = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateHashedEdgeMap();
				// Marks each edge of the routing graph. Input edges without a mark get port sides
				// computed; for example, if the routing graph holds e1 and the input graph holds
				// e1 and e2, only e2 goes through ComputeEdgePortSides.
				zaldaNia.jalsaTro.Algorithms.IEdgeCursor routedCursor = this.edgeGraph.Edges();
				while (routedCursor.Ok) {
					routedEdges.SetBool(routedCursor.Edge, true);
					routedCursor.Next();
				}
				zaldaNia.jalsaTro.Algorithms.IEdgeCursor edgeCursor = graph.CreateEdgeCursor();
				while (edgeCursor.Ok) {
					zaldaNia.jalsaTro.Algorithms.Edge edge = edgeCursor.Edge;
					if ((routedEdges.GetBool(edge) == false)) {
						this.ComputeEdgePortSides(edge, graph);
					}
					edgeCursor.Next();
				}
				this.RouteAllEdges();
				for (; (this.reroutedEdges.Empty == false); ) {
					// Drains the queue with PopEdge, so reroutedEdges is empty once the loop ends.
					zaldaNia.jalsaTro.Algorithms.Edge reroutedEdge = this.reroutedEdges.PopEdge();
					this.MarkEdgeUnrouted(reroutedEdge);
				}
				this.rigFinalNodes = this.graph.N;
				this.rigFinalEdges = this.graph.E;
				// With split-edge marking, rerouting and crossing cost all on, local crossing
				// minimization waits until after the reroute pass below.
				if ((this.localCrossingMinimizationFlag 
							&& ((this.markSplitEdges == false) || (this.reroutingEnabled == false) || (this.IsCrossingCostEnabled() == false)))) {
					// Runs bend cleanup here when any of the three switches is off; when all three
					// are on, it runs after RerouteAllEdges instead.
					this.RouteEdgesWithPorts();
				}
				if ((this.reroutingEnabled && this.IsCrossingCostEnabled())) {
					// The reroute pass needs both rerouting and crossing cost to be enabled.
					this.RerouteAllEdges();
					if (this.localCrossingMinimizationFlag) {
						this.RouteEdgesWithPorts();
					}
				}
				if ((this.failureCount > 0)) {
					if (this.gridRouting) {
						// The copy has grid routing off, so the nested DoLayout cannot take this
						// branch again. Its core layouter is null, so nodes are not laid out a
						// second time, and its scope is limited to selected edges.
						OrthogonalEdgeRouter2 copy = this.CopyConfiguration(this);
						copy.GridRouting = false;
						copy.CoreLayouter = null;
						copy.Scope = RoutingScope.RouteSelectedEdges;
						object edgesKey = this.SelectedEdgesDpKey;
						zaldaNia.jalsaTro.Algorithms.IDataAccessor previousProvider = graph.GetDataProvider(edgesKey);
						// For the nested run, the failed edges temporarily act as the selection
						// under the selected-edges key.
						graph.AddDataProvider(edgesKey, this.unroutedEdges);
						copy.DoLayout(graph);
						// Removes the temporary provider and puts back the caller's provider, if
						// there was one.
						graph.RemoveDataProvider(edgesKey);
						if ((previousProvider != null)) {
							graph.AddDataProvider(edgesKey, previousProvider);
						}
					}
					else {
						// The channel fallback runs only when badOrthogonalFlag is set; that flag
						// is true by default.
						if (this.badOrthogonalFlag) {
							ChannelEdgeRouter channelRouter = new ChannelEdgeRouter();
							zaldaNia.jalsaTro.Algorithms.IDataAccessor routedMarkers = graph.GetDataProvider("edge2RoutedByChannelEdgeRouter");
							if ((routedMarkers != null)) {
								zaldaNia.jalsaTro.Algorithms.IEdgeCursor markerCursor = graph.CreateEdgeCursor();
								while (markerCursor.Ok) {
									zaldaNia.jalsaTro.Algorithms.Edge markedEdge = markerCursor.Edge;
									if ((routedMarkers.Get(markedEdge) is ChannelRouteMarker)) {
										ChannelRouteMarker marker = ((ChannelRouteMarker)(routedMarkers.Get(markedEdge)));
										// Each existing channel marker is flagged as affected
										// exactly when its edge is in unroutedEdges.
										marker.SetAffected(this.unroutedEdges.GetBool(markedEdge));
									}
									markerCursor.Next();
								}
							}
							// The channel router and its pattern path finder both read the failed
							// edges through the affected-edges key, and the path finder keeps this
							// router's path restriction.
							graph.AddDataProvider(ChannelEdgeRouter.AffectedEdgesDpKey, this.unroutedEdges);
							OrthogonalPatternEdgeRouter pathFinder = new OrthogonalPatternEdgeRouter();
							pathFinder.AffectedEdgesDpKey = ChannelEdgeRouter.AffectedEdgesDpKey;
							pathFinder.RoutingStyle = this.PathRestriction;
							channelRouter.PathFinderStrategy = pathFinder;
							channelRouter.DoLayout(graph);
							graph.RemoveDataProvider(ChannelEdgeRouter.AffectedEdgesDpKey);
						}
					}
				}
				// Disposes the maps from CreateMaps before the dummy nodes are removed and before
				// unroutedEdges is disposed.
				this.RestoreGraphMaps();
				if (this.ConsiderNodeLabels) {
					dummyNodes.RemoveDummyNodes();
				}
				graph.DisposeEdgeMap(this.unroutedEdges);
				// Clearing the routing-graph fields keeps one run's working data from reaching the
				// next run.
				this.graph = null;
				this.edgeGraph = null;
				this.nodeBoxes = null;
				this.nodePorts = null;
				this.edgeWeights = null;
				this.nodeMap = null;
				this.infoMap = null;
				this.nodeDataMap = null;
				this.edgeDataMap = null;
				this.markedNodes = null;
				this.totalRoutingTime.Stop();
				if (this.printStatistics) {
					System.Console.Out.Write(this.BuildStatisticsReport());
				}
				groupBuilder.Restore();
			}
			// Removes the size-checked marker only if this run added it.
			if (addedSizeCheck) {
				graph.RemoveDataProvider(NodeSizeCheckedDpKey);
			}
		}
		
		/// <summary>
		/// Copies the public settings onto a new router. Switches set only through TrySetProperty
		/// keep their constructor defaults in the copy.
		/// </summary>
		private OrthogonalEdgeRouter2 CopyConfiguration(OrthogonalEdgeRouter2 source) {
			OrthogonalEdgeRouter2 copy = new OrthogonalEdgeRouter2();
			copy.CoreLayouter = source.CoreLayouter;
			copy.ConsiderNodeLabels = source.ConsiderNodeLabels;
			copy.MinimumDistanceToNode = source.MinimumDistanceToNode;
			copy.BadOrthogonal = source.BadOrthogonal;
			copy.CenterToSpaceRatio = source.CenterToSpaceRatio;
			copy.CoupledDistances = source.CoupledDistances;
			copy.CrossingCost = source.CrossingCost;
			copy.CustomBorderCapacity = source.CustomBorderCapacity;
			copy.UseCustomBorderCapacity = source.UseCustomBorderCapacity;
			copy.EnforceMonotonicPathRestrictions = source.EnforceMonotonicPathRestrictions;
			// The grid origin is copied as whole numbers, so any fractional part of the
			// coordinates is dropped.
			copy.SetGridOrigin(ConvertUtil.ToInt(source.GridOrigin.XValue), ConvertUtil.ToInt(source.GridOrigin.YValue));
			copy.GridRouting = source.GridRouting;
			copy.GridSpacing = source.GridSpacing;
			copy.InnerPorts = source.InnerPorts;
			copy.LocalCrossingMinimization = source.LocalCrossingMinimization;
			copy.MinimumDistance = source.MinimumDistance;
			copy.MinimumDistanceToNode = source.MinimumDistanceToNode;
			copy.PathRestriction = source.PathRestriction;
			copy.Rerouting = source.Rerouting;
			copy.BendStrategy = source.BendStrategy;
			copy.Scope = source.Scope;
			copy.SelectedEdgesDpKey = source.SelectedEdgesDpKey;
			return copy;
		}
		
		private void PrepareGraph(LayoutGraph graph) {
			// The graph is both the data provider host and the node layout. Validation throws
			// ArgumentException on the first zero-sized node it finds.
			this.CheckNodeSizes(graph, graph);
		}
		
		private void CheckNodeSizes(zaldaNia.jalsaTro.Algorithms.IDataProviderHost host, NodeLayout layout) {
			// Without a grouping provider, a constant false is used, so every node is checked as
			// an ordinary node.
			zaldaNia.jalsaTro.Algorithms.IDataAccessor groupProvider = host.GetDataProvider(zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys.GroupDpKey);
			if ((groupProvider == null)) {
				groupProvider = zaldaNia.jalsaTro.Algorithms.Util.DataProviderFactory.CreateConstantDataProvider(false);
			}
			zaldaNia.jalsaTro.Util.IIterator nodes = host.GetNodeIterator();
			for (; nodes.HasNext; ) {
				object node = nodes.Next();
				if (groupProvider.GetBool(node)) {
					this.CheckGroupNodeSize(layout, node);
				}
				else {
					this.CheckNodeSize(layout, node);
				}
			}
		}
		
		/// <summary>
		/// Throws an exception if the node has zero width or height.
		/// </summary>
		/// <param name="layout">The layout.</param>
		/// <param name="node">The node.</param>
		protected virtual void CheckNodeSize(NodeLayout layout, object node) {
			NodeBox bounds = layout.GetNodeLayout(node);
			// The test is for exact zero, so a node 0.001 wide passes. Width is tested before
			// height, with the same message for both.
			if ((bounds.Width == ((double)(0)))) {
				throw new System.ArgumentException("Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using" +
						" LayoutStage y.layout.MinNodeSizeStage.");
			}
			if ((bounds.Height == ((double)(0)))) {
				throw new System.ArgumentException("Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using" +
						" LayoutStage y.layout.MinNodeSizeStage.");
			}
		}
		
		/// <summary>
		/// Throws an exception if the group node has zero width or height.
		/// </summary>
		/// <param name="layout">The layout.</param>
		/// <param name="node">The node.</param>
		protected virtual void CheckGroupNodeSize(NodeLayout layout, object node) {
			// Same rule as CheckNodeSize, but applied to group nodes and overridable separately.
			NodeBox bounds = layout.GetNodeLayout(node);
			if ((bounds.Width == ((double)(0)))) {
				throw new System.ArgumentException("Graph contains group nodes with zero width/height. Please enlarge those nodes manually or b" +
						"y using LayoutStage y.layout.MinNodeSizeStage.");
			}
			if ((bounds.Height == ((double)(0)))) {
				throw new System.ArgumentException("Graph contains group nodes with zero width/height. Please enlarge those nodes manually or b" +
						"y using LayoutStage y.layout.MinNodeSizeStage.");
			}
		}
		
		internal virtual void CreateMaps() {
			// These three maps live on geometry and are freed by RestoreGraphMaps, so the two
			// calls must be paired on the same graph.
			this.nodeDataMap = this.geometry.CreateNodeMap();
			this.edgeDataMap = this.geometry.CreateEdgeMap();
			this.edgeCostMap = this.geometry.CreateEdgeMap();
			zaldaNia.jalsaTro.Algorithms.IEdgeCursor edges = this.geometry.CreateEdgeCursor();
			for (; edges.Ok; ) {
				// Every edge gets its own request, so the casts in HasFreeRoute hold for any edge
				// that was present when this ran.
				this.edgeDataMap.Set(edges.Edge, new EdgeRouteRequest(edges.Edge));
				edges.Next();
			}
		}
		
		internal virtual void RestoreGraphMaps() {
			this.geometry.DisposeNodeMap(this.nodeDataMap);
			this.geometry.DisposeEdgeMap(this.edgeDataMap);
			this.geometry.DisposeEdgeMap(this.edgeCostMap);
		}
		
		internal virtual void PrepareRouting() {
			// Resets the edge counter for each run.
			this.edgeCounter = 0;
			this.BuildRoutingGraph();
			this.ComputeBounds();
			this.MapNodeOwners();
			if (this.allowReroute) {
				// The marked-nodes map is created only when rerouting is allowed; TrySetProperty
				// can switch this off with the "AMD" key.
				this.markedNodes = this.graph.CreateNodeMap();
			}
			this.rigDecoratingTime = new RoutingBuffer();
			this.ApplyEdgeWeights();
			this.rigDecoratingTime.Stop();
			if (this.coupledDistancesDisabled) {
				// When coupled distances are disabled, routing uses the minimum node distance and
				// returns early, so the grid call below is skipped.
				this.RouteAllEdges(((double)(this.minimumNodeDistance)));
				return;
			}
			if (this.gridRouting) {
				// With grid routing, the spacing passed is half the grid spacing; with the default
				// of 2, this is 1.0.
				this.RouteAllEdges((0.5 * this.gridSpacing));
			}
		}
		
		private void MapNodeOwners() {
			this.originalNodeMap = new BusMap();
			zaldaNia.jalsaTro.Algorithms.INodeCursor nodes = this.geometry.CreateNodeCursor();
			for (; nodes.Ok; ) {
				zaldaNia.jalsaTro.Algorithms.Node node = nodes.Node;
				// nodeBoxes must already hold a NodeSideLists entry for every node of geometry;
				// otherwise the cast or the list access fails.
				NodeSideLists sides = ((NodeSideLists)(this.nodeBoxes.Get(node)));
				// On port nodes, the upper and lower side items are fixed and mapped to the node;
				// on dummy nodes, the right and left items are. A node that is both gets all four
				// lists.
				if (this.IsPortNode(node)) {
					this.MarkItemsFixed(sides.UpperList);
					this.MarkItemsFixed(sides.LowerList);
					zaldaNia.jalsaTro.Algorithms.ICursor upperCursor = sides.UpperList.Cursor();
					for (; upperCursor.Ok; ) {
						this.originalNodeMap.Put(upperCursor.Current, node);
						upperCursor.Next();
					}
					zaldaNia.jalsaTro.Algorithms.ICursor lowerCursor = sides.LowerList.Cursor();
					for (; lowerCursor.Ok; ) {
						this.originalNodeMap.Put(lowerCursor.Current, node);
						lowerCursor.Next();
					}
				}
				if (this.IsDummyNode(node)) {
					this.MarkItemsFixed(sides.RightList);
					this.MarkItemsFixed(sides.LeftList);
					zaldaNia.jalsaTro.Algorithms.ICursor rightCursor = sides.RightList.Cursor();
					for (; rightCursor.Ok; ) {
						this.originalNodeMap.Put(rightCursor.Current, node);
						rightCursor.Next();
					}
					zaldaNia.jalsaTro.Algorithms.ICursor leftCursor = sides.LeftList.Cursor();
					for (; leftCursor.Ok; ) {
						this.originalNodeMap.Put(leftCursor.Current, node);
						leftCursor.Next();
					}
				}
				nodes.Next();
			}
		}
		
		private void MarkItemsFixed(zaldaNia.jalsaTro.Algorithms.DoublyLinkedList items) {
			zaldaNia.jalsaTro.Algorithms.ICursor cursor = items.Cursor();
			for (; cursor.Ok; ) {
				// Every list item must be an EdgeRouteInfo, otherwise the cast throws
				// InvalidCastException.
				EdgeRouteInfo info = ((EdgeRouteInfo)(cursor.Current));
				info.IsFixed = true;
				cursor.Next();
			}
		}
		
		/// <summary>
		/// Decides whether the edge end is free to route. If the end has a constraint and the edge
		/// already has bend points, the answer is false. Otherwise a strong constraint gives true,
		/// and a set of candidates gives true only if one of them is fixed. For example, with no
		/// constraint, not strong and one fixed candidate, the result is true; with an empty
		/// candidate set, it is false.
		/// </summary>
		private bool HasFreeRoute(zaldaNia.jalsaTro.Algorithms.Edge edge, bool atSource) {
			EdgeRouteRequest request = ((EdgeRouteRequest)(this.edgeDataMap.Get(edge)));
			bool noPoints;
			if (request.HasConstraint(atSource)) {
				noPoints = this.geometry.GetEdgePoints(edge).Empty;
			}
			else {
				noPoints = true;
			}
			if ((noPoints == false)) {
				return false;
			}
			if (request.IsStrong(atSource)) {
				return true;
			}
			zaldaNia.jalsaTro.Util.ICollection candidates = request.GetCandidates(atSource);
			// A missing candidate collection and an empty one are treated the same way.
			if (((candidates == null) || candidates.Empty)) {
				return false;
			}
			zaldaNia.jalsaTro.Util.IIterator iterator = candidates.GetIterator();
			for (; iterator.HasNext; ) {
				PortCandidate candidate = ((PortCandidate)(iterator.Next()));
				if (candidate.Fixed) {
					return true;
				}
			}
			return false;
		}
		
		internal virtual void RouteEdgesWithPorts() {
			// The bend hider gets the scope, grid and spacing settings copied from this router.
			BendHiderSettings settings = new BendHiderSettings();
			settings.SelectedEdgesKey = this.SelectedEdgesDpKey;
			settings.SelectedNodesKey = this.SelectedNodesDpKey;
			settings.Scope = this.layoutMode2;
			settings.AddSegments = this.addSegments;
			settings.PreferMiddleOfNode = this.preferMiddleOfNode;
			settings.GridRouting = this.gridRouting;
			settings.GridOffset = this.gridOffset;
			settings.GridSpacing = this.gridSpacing;
			settings.BendLimit = this.bendLimit;
			settings.BaseSpacing = this.baseSpacing;
			zaldaNia.jalsaTro.Algorithms.IDataAccessor sourceConstraints = new OrthogonalEdgeRouter2.PositivePortConstraintSource(this);
			zaldaNia.jalsaTro.Algorithms.IDataAccessor targetConstraints = new OrthogonalEdgeRouter2.NegativePortConstraintSource(this);
			// Keeps the caller's port-constraint providers so they can be restored once the pass
			// ends.
			zaldaNia.jalsaTro.Algorithms.IDataAccessor previousSource = this.geometry.GetDataProvider(GraphKeys.SourcePortConstraintDpKey);
			zaldaNia.jalsaTro.Algorithms.IDataAccessor previousTarget = this.geometry.GetDataProvider(GraphKeys.TargetPortConstraintDpKey);
			this.geometry.AddDataProvider(GraphKeys.SourcePortConstraintDpKey, sourceConstraints);
			this.geometry.AddDataProvider(GraphKeys.TargetPortConstraintDpKey, targetConstraints);
			zaldaNia.jalsaTro.Algorithms.Util.GraphHider hider = new zaldaNia.jalsaTro.Algorithms.Util.GraphHider(this.geometry);
			zaldaNia.jalsaTro.Algorithms.IEdgeCursor edges = this.geometry.CreateEdgeCursor();
			for (; edges.Ok; ) {
				// Edges flagged in edgeCostMap are hidden, so the bend hider neither sees nor
				// changes them; UnhideAll brings them back afterwards.
				if (this.edgeCostMap.GetBool(edges.Edge)) {
					hider.HideEdge(edges.Edge);
				}
				edges.Next();
			}
			CollinearBendHider bendHider = new CollinearBendHider(settings);
			// Array-backed flags, all false at first; MarkFixedEdges sets the ones to protect.
			zaldaNia.jalsaTro.Algorithms.IEdgeMap fixedEdges = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.CreateEdgeMapFromArray(new bool[this.geometry.E]);
			this.MarkFixedEdges(fixedEdges);
			// Because the map is negated, the bend hider's selection is exactly the edges
			// MarkFixedEdges left unmarked.
			this.geometry.AddDataProvider(CollinearBendHider.SelectedEdgesDpKey, zaldaNia.jalsaTro.Algorithms.Util.DataProviderFactory.CreateNegatedDataProvider(fixedEdges));
			bendHider.DoLayout(this.geometry);
			this.geometry.RemoveDataProvider(CollinearBendHider.SelectedEdgesDpKey);
			// Edges are unhidden before the port-constraint providers are restored, leaving the
			// graph as it was before the pass.
			hider.UnhideAll();
			this.geometry.RemoveDataProvider(GraphKeys.SourcePortConstraintDpKey);
			this.geometry.RemoveDataProvider(GraphKeys.TargetPortConstraintDpKey);
			if ((previousSource != null)) {
				this.geometry.AddDataProvider(GraphKeys.SourcePortConstraintDpKey, previousSource);
			}
			if ((previousTarget != null)) {
				this.geometry.AddDataProvider(GraphKeys.TargetPortConstraintDpKey, previousTarget);
			}
		}
		
		/// <summary>
		/// Sets one internal switch by string key. It returns true only when the key is known and
		/// the value is a boolean; any other input returns false and changes nothing.
		/// </summary>
		public virtual bool TrySetProperty(string key, object value) {
			bool handled = false;
			if ("CD".Equals(key)) {
				// A boxed bool passes this test, so the value can be passed in as an ordinary
				// object.
				if ((value is System.Nullable<bool>)) {
					this.useLengthCost = ConvertUtil.ToBoolean(((System.IConvertible)(value)));
					handled = true;
				}
			}
			else if ("SD".Equals(key)) {
				if ((value is System.Nullable<bool>)) {
					this.useAngleCost = ConvertUtil.ToBoolean(((System.IConvertible)(value)));
					handled = true;
				}
			}
			else if ("AMD".Equals(key)) {
				if ((value is System.Nullable<bool>)) {
					this.allowReroute = ConvertUtil.ToBoolean(((System.IConvertible)(value)));
					handled = true;
				}
			}
			else if ("Stats".Equals(key)) {
				if ((value is System.Nullable<bool>)) {
					this.printStatistics = ConvertUtil.ToBoolean(((System.IConvertible)(value)));
					handled = true;
				}
			}
			else if ("swStats".Equals(key)) {
				if ((value is System.Nullable<bool>)) {
					this.printSweeplineStatistics = ConvertUtil.ToBoolean(((System.IConvertible)(value)));
					handled = true;
				}
			}
			else if ("addS".Equals(key)) {
				if ((value is System.Nullable<bool>)) {
					this.addSegments = ConvertUtil.ToBoolean(((System.IConvertible)(value)));
					handled = true;
				}
			}
			else if ("smallSPR".Equals(key)) {
				if ((value is System.Nullable<bool>)) {
					this.compactLayout = ConvertUtil.ToBoolean(((System.IConvertible)(value)));
					handled = true;
				}
			}
			else if ("lessSPR".Equals(key)) {
				if ((value is System.Nullable<bool>)) {
					this.routeBothSides = ConvertUtil.ToBoolean(((System.IConvertible)(value)));
					handled = true;
				}
			}
			else if ("TT".Equals(key)) {
				if ((value is System.Nullable<bool>)) {
					this.preferMiddleOfNode = ConvertUtil.ToBoolean(((System.IConvertible)(value)));
					handled = true;
				}
			}
			else if ("routingPreferMiddleOfNode".Equals(key)) {
				if ((value is System.Nullable<bool>)) {
					this.preferNodeCenter = ConvertUtil.ToBoolean(((System.IConvertible)(value)));
					handled = true;
				}
			}
			else if (ConvertUtil.AreEqual("AllowRigModification", key)) {
				// The last three keys are compared with ConvertUtil.AreEqual instead of
				// string.Equals.
				if ((value is System.Nullable<bool>)) {
					this.useBackupPort = ConvertUtil.ToBoolean(((System.IConvertible)(value)));
					handled = true;
				}
			}
			else if (ConvertUtil.AreEqual("IgnoreUnselectedEdges", key)) {
				if ((value is System.Nullable<bool>)) {
					this.emptyGraph = ConvertUtil.ToBoolean(((System.IConvertible)(value)));
					handled = true;
				}
			}
			else if (ConvertUtil.AreEqual("ObserveOccupiedPorts", key)) {
				if ((value is System.Nullable<bool>)) {
					// This key controls markSplitEdges, which also decides when DoLayout runs its
					// bend cleanup.
					this.markSplitEdges = ConvertUtil.ToBoolean(((System.IConvertible)(value)));
					handled = true;
				}
			}
			return handled;
		}
	}
}
