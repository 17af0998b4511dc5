/*
 * Routes the edges of an EdgeLayout as orthogonal paths, and sends the edges that fail to a second
 * pass. CanLayout and DoLayout first check node sizes through RunLayout, unless a reader is
 * already registered under affectedEdgesKey. DoLayout then checks the selection reader that
 * edgeState requires and passes the graph to the CoreLayouter, if one is set. When there are
 * edges, it collects per-edge state, builds the grid, routes the edges, drains edgeQueue through
 * FallbackEdge and may run RouteEdgesOnGrid and rerouting. Edges left in edgeMarked go either to a
 * copy of this router with grid routing off or to a ChannelEdgeRouter. Per-run fields are restored
 * or set to null at the end, so one instance can run again.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	using System;
	using Graph = zaldaNia.jalsaTro.Algorithms.Graph;
	using EdgeList = zaldaNia.jalsaTro.Algorithms.EdgeList;
	using Point2D = zaldaNia.jalsaTro.Algorithms.Geometry.Point2D;
	using Node = zaldaNia.jalsaTro.Algorithms.Node;
	using Edge = zaldaNia.jalsaTro.Algorithms.Edge;
	using HashMap = zaldaNia.jalsaTro.Algorithms.Util.nfts.mscpfsacehjtielqhdoejfqg;
	using NodeStatusTable = zaldaNia.jalsaTro.Algorithms.Util.nfts.tlmfpbeaehbeqpmqnaqcs;
	using IDataMapReader = zaldaNia.jalsaTro.Algorithms.IDataMapReader;
	using IEdgeMap = zaldaNia.jalsaTro.Algorithms.IEdgeMap;
	using INodeMap = zaldaNia.jalsaTro.Algorithms.INodeMap;
	using IGraphDataProvider = zaldaNia.jalsaTro.Algorithms.IGraphDataProvider;
	using PointPath = zaldaNia.jalsaTro.Algorithms.PointPath;
	using ICursor = zaldaNia.jalsaTro.Algorithms.ICursor;
	using INodeCursor = zaldaNia.jalsaTro.Algorithms.INodeCursor;
	using IEdgeCursor = zaldaNia.jalsaTro.Algorithms.IEdgeCursor;
	using IIterator = zaldaNia.jalsaTro.Util.IIterator;
	using GroupingKeys = zaldaNia.jalsaTro.Layout.Grouping.GroupingKeys;
	using DataFactory = zaldaNia.jalsaTro.Algorithms.Util.nfts;
	using DpKey = zaldaNia.jalsaTro.Algorithms.Util.aeisclmcjdpng;
	using FreeNodePortHandler = zaldaNia.jalsaTro.Algorithms.Util.rraifosapk;
	/// <summary>
	/// Edge router that generates orthogonal edge paths.
	/// </summary>
	public partial class OrthogonalEdgeRouter : RouterBase
	{
		/// <summary>
		/// The constructor uses this for both bendPenalty and borderCapacity.
		/// </summary>
		private const double DefaultBendPenalty = 2;
		private const int DefaultStepCount = 2;
		/// <summary>
		/// Each High flag below is ten times its base flag, for example Flag8 8 and Flag8High 80.
		/// </summary>
		internal const sbyte Flag1 = 1;
		internal const sbyte Flag1High = 10;
		internal const sbyte Flag2 = 2;
		internal const sbyte Flag2High = 20;
		internal const sbyte Flag8 = 8;
		internal const sbyte Flag8High = 80;
		internal const sbyte Flag4 = 4;
		internal const sbyte Flag4High = 40;
		/// <summary>
		/// The combined modes are bitwise unions: ModeAC 0x90 is ModeA 0x10 | ModeC 0x80, and
		/// ModeBC 0xc0 is ModeB 0x40 | ModeC 0x80.
		/// </summary>
		private const int ModeNone = 0x0;
		private const int ModeA = 0x10;
		private const int ModeB = 0x40;
		private const int ModeC = 0x80;
		private const int ModeAC = 0x90;
		private const int ModeBC = 0xc0;
		private const double UnitValue = 1.0;
		private const double LargeValue = 100.0;
		private const double Epsilon = 0.01;
		
		/// <summary>
		/// The graph passed to DoLayout, set before CollectEdgeStates runs and read by all the
		/// helper methods in this file.
		/// </summary>
		private EdgeLayout graphData;
		/// <summary>
		/// DoLayout requires a selected-edges reader when this is 2 and a selected-nodes reader
		/// when it is 4. The value is also copied into the SettingsSnapshot.
		/// </summary>
		private sbyte edgeState;
		private bool gridRouting;
		private Point2D gridOrigin;
		/// <summary>
		/// The constructor sets this to 2 and copies it into currentStep. With grid routing and
		/// coupled distances, InitializeGrid passes half of it to a(), so 2 becomes 1.0.
		/// </summary>
		private int baseStep;
		private int currentStep;
		private double bendPenalty;
		private double borderCapacity;
		/// <summary>
		/// Read after routing for its N and E counts, and set to null at the end of each run that
		/// has edges.
		/// </summary>
		private Graph graph;
		/// <summary>
		/// Edges in this view count as affected in DoLayout. Every other edge of the graph gets
		/// SetPortSides.
		/// </summary>
		private EdgeList routingGraphView;
		private Node sourceNode;
		private Node targetNode;
		private Edge connectingEdge;
		private bool considerEdgeLabels;
		private IDataMapReader nodeInfoMap;
		/// <summary>
		/// Gives the EdgeInfo for each node in CollectNodeCandidates.
		/// </summary>
		private IDataMapReader groupMap;
		private HashMap costMap;
		private GridRoutingHelper gridRouter;
		private INodeMap edgeRouteSelection;
		private INodeMap nodeCoordinates;
		/// <summary>
		/// Holds one EdgeCandidate per edge, filled by CollectEdgeStates and read by CanRouteEdge.
		/// </summary>
		private IEdgeMap edgeData;
		private INodeMap nodeBoxes;
		private bool printStatistics;
		private bool printTiming;
		private int dijkstraRunCount;
		private int edgeCount;
		private int badEdgeCount;
		private int gridRows;
		private int initialRigEdgeCount;
		private int finalRigNodeCount;
		private int edgeCountAfterRouting;
		private PathBuilder nodeRouteMap;
		private PathBuilder rigPreparationTimer;
		private PathBuilder rigBuildTimer;
		private PathBuilder rigDecorationTimer;
		private PathBuilder sweeplineInstantiationTimer;
		private PathBuilder sweeplineRunTimer;
		private PathBuilder allEdgesTimer;
		private PathBuilder dijkstraTimer;
		private IEdgeMap spareEdgeMap;
		private IEdgeMap sourcePorts;
		private IEdgeMap targetPorts;
		private INodeMap nodeFlags;
		private bool skipRefinement;
		private bool badOrthogonalFlag;
		private bool uncoupledDistances;
		private int minimumNodeDistance;
		private bool useCustomBorderCapacity;
		private int customBorderCapacity;
		private bool ttOption;
		private bool useWeights;
		private bool useBends;
		private double centerToSpaceRatio;
		private sbyte preferenceValue;
		private bool isBalanced;
		private bool preferMiddleOfNode;
		private bool isPreferMiddle;
		private bool isPreferShortPath;
		private EdgeList edgeQueue;
		private EdgeRouteMap portRegistry;
		/// <summary>
		/// Backing sbyte for PathSearchMode. The value 3 satisfies both IsFirstModeSet and
		/// IsSecondModeSet, and any nonzero value satisfies IsAnyModeSet.
		/// </summary>
		private sbyte orientation;
		private bool isBlocked;
		private bool considerNodeLabels;
		private bool adjustPaths;
		internal Object selectedEdgesDpKey;
		internal Object selectedNodesDpKey;
		private bool preferStraight;
		private bool ignoreUnselectedEdges;
		/// <summary>
		/// Built by CollectNodeCandidates and maps each element of a node's paths to that node.
		/// </summary>
		internal zaldaNia.jalsaTro.Util.INodeMap nodeMap;
		private IEdgeMap edgeHasBend;
		/// <summary>
		/// Created again on each run. It is handed to the fallback passes as their edge selection
		/// and passed to melbhjfaikshsg at the end of the run.
		/// </summary>
		private IEdgeMap edgeMarked;
		/// <summary>
		/// Reset to 0 on each run. A positive value at the end triggers one of the two fallback
		/// routers.
		/// </summary>
		private int failedEdges;
		private double leftBound;
		private double maximumCost;
		private double minimumWidth;
		private double bottomBound;
		private double crossingPenalty;
		private int routeCounter;
		private bool reroutingEnabled;
		internal ChannelRouter splitter;
		internal INodeMap splitMap;
		private INodeMap predEdgeMap;
		private INodeMap succEdgeMap;
		private NodeStatusTable nodeStatus;
		private HashMap sourceDistances;
		private HashMap targetDistances;
		private HashMap edgeCosts;
		private Edge[] edgeBuffer;
		private bool localCrossingMinimizationEnabled;
		private bool innerPortsEnabled;
		private bool addSOption;
		private bool hasPenalties;
		private bool smallSprOption;
		private bool lessSprOption;
		/// <summary>
		/// When true, DoLayout calls CreateNodeSet before routing and ClearNodeSet after it.
		/// </summary>
		public virtual bool ConsiderNodeLabels
		{
			get
			{
				return considerNodeLabels;
			}
			
			set
			{
				considerNodeLabels = value;
			}
			
		}
		
		/// <summary>
		/// The enum value is stored as an sbyte in orientation, and DoLayout copies it to the
		/// channel path finder.
		/// </summary>
		public virtual RouteDirections PathSearchMode
		{
			get
			{
				return (RouteDirections) orientation;
			}
			
			set
			{
				orientation = (sbyte) value;
			}
			
		}
		
		public virtual bool EnforceMonotonicPathRestrictions
		{
			get
			{
				return isBlocked;
			}
			
			set
			{
				isBlocked = value;
			}
			
		}
		
		private bool IsFirstModeSet()
		{
			return orientation == 1 || orientation == 3;
		}
		
		private bool IsSecondModeSet()
		{
			return orientation == 2 || orientation == 3;
		}
		
		private bool IsAnyModeSet()
		{
			return orientation != 0;
		}
		
		/// <summary>
		/// The setter rejects null with an ArgumentException. The default comes from
		/// DataProviderKeys2.
		/// </summary>
		public virtual Object SelectedNodesDpKey
		{
			get
			{
				return selectedNodesDpKey;
			}
			
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("null");
				}
				selectedNodesDpKey = value;
			}
			
		}
		
		/// <summary>
		/// The setter rejects null. During the grid fallback, DoLayout temporarily puts edgeMarked
		/// under this key.
		/// </summary>
		public virtual Object SelectedEdgesDpKey
		{
			get
			{
				return selectedEdgesDpKey;
			}
			
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("null");
				}
				selectedEdgesDpKey = value;
			}
			
		}
		
		
		/// <summary>
		/// Instantiates a new orthogonal edge router.
		/// </summary>
		public OrthogonalEdgeRouter():this((CoreLayoutAlgorithm) null)
		{
		}
		
		/// <summary>
		/// Instantiates a new orthogonal edge router that works in the context of another
		/// core.
		/// </summary>
		/// <param name="core">
		///            the core context for this algorithm.
		/// </param>
		public OrthogonalEdgeRouter(CoreLayoutAlgorithm core):base()
		{
			// The parameterless constructor passes a null core, so CanLayout and DoLayout skip
			// every core call.
			this.portRegistry = new EdgeRouteMap();
			this.selectedEdgesDpKey = DataProviderKeys2.SelectedEdgesDpKey;
			this.selectedNodesDpKey = DataProviderKeys2.SelectedNodesDpKey;
			this.CoreLayouter = core;
			this.preferStraight = true;
			this.adjustPaths = true;
			this.ignoreUnselectedEdges = false;
			this.PortAssignment = RoutingAlgorithm.Balanced;
			this.preferMiddleOfNode = true;
			this.edgeState = (sbyte) 0;
			this.gridRouting = false;
			this.gridOrigin = new Point2D(0, 0);
			this.baseStep = 2;
			this.currentStep = this.baseStep;
			this.bendPenalty = DefaultBendPenalty;
			this.borderCapacity = this.bendPenalty;
			// While this is true, InitializeGrid fetches nodeBoxes. The "AMD" option of SetOption
			// sets it.
			this.skipRefinement = true;
			this.localCrossingMinimizationEnabled = true;
			this.ttOption = true;
			this.useWeights = true;
			this.useBends = true;
			this.centerToSpaceRatio = 0.5;
			this.printStatistics = false;
			this.printTiming = false;
			this.isPreferMiddle = true;
			this.badOrthogonalFlag = true;
			this.innerPortsEnabled = false;
			this.smallSprOption = true;
			this.lessSprOption = true;
		}
		
		/// <summary>
		/// When no reader is registered under affectedEdgesKey, the zero-size check in RunLayout
		/// runs, and its ArgumentException becomes false. Otherwise the result comes from the core,
		/// or is true without one.
		/// </summary>
		public override bool CanLayout(EdgeLayout graph)
		{
			if (graph.jhnrddgjtljrbas(affectedEdgesKey) == null)
			{
				try
				{
					RunLayout(graph);
				}
				catch (System.ArgumentException)
				{
					return false;
				}
			}
			return (CoreLayouter != null)?CoreLayouter.oqjornajt(graph):true;
		}
		
		public override void DoLayout(EdgeLayout graph)
		{
			// Set only when this call supplied the affectedEdgesKey reader itself, so
			// jnmkinoqrjhkagoqtf runs at the end only in that case. Unlike in CanLayout, a
			// zero-size node here is not caught and the ArgumentException propagates.
			bool isRequired = false;
			
			if (graph.jhnrddgjtljrbas(affectedEdgesKey) == null)
			{
				RunLayout(graph);
				graph.dfkdnmlkqegqlma(affectedEdgesKey, DpKey.shhrhmgqnnnbcgcnpdtfrrefjl(true));
				isRequired = true;
			}
			
			// This fails early, before any routing state is built, when the chosen scope lacks its
			// selection reader.
			switch (edgeState)
			{
				
				case 2: 
					IDataMapReader selectedEdges;
					selectedEdges = graph.jhnrddgjtljrbas(SelectedEdgesDpKey);
					if (selectedEdges == null)
						throw new System.InvalidOperationException("No DataProvider " + SelectedEdgesDpKey + " registered with graph!");
					break;
				
				
				case 4: 
					IDataMapReader selectedNodes;
					selectedNodes = graph.jhnrddgjtljrbas(SelectedNodesDpKey);
					if (selectedNodes == null)
						throw new System.InvalidOperationException("No DataProvider " + SelectedNodesDpKey + " registered with graph!");
					break;
				
				
				default: 
					
					break;
				
			}
			
			// The core layout runs before any edge is routed.
			if (this.CoreLayouter != null)
			{
				this.CoreLayouter.mtncnhar(graph);
			}
			
			// For a graph with no edges, only the checks and the core run.
			if (graph.EdgeCount > 0)
			{
				// The pass gets e() and c() here and d() only after all routing and cleanup.
				RoutingPass u = new RoutingPass(graph, this);
				u.e();
				u.c();
				
				nodeRouteMap = new PathBuilder();
				this.graphData = graph;
				edgeQueue = new EdgeList();
				
				edgeMarked = graph.oimdrdfneblet();
				
				this.failedEdges = 0;
				
				FreeNodeCollector labelCreator = new FreeNodeCollector(graph);
				
				if (ConsiderNodeLabels)
				{
					labelCreator.CreateNodeSet();
				}
				
				this.nodeFlags = DataFactory.sbeagdkoejkioooifkn();
				// Must come before RestoreGraphState, which hands back the three maps created
				// here.
				CollectEdgeStates();
				InitializeGrid();
				
				sourcePorts = DataFactory.lsmkgcijetgqblhncfr();
				targetPorts = DataFactory.lsmkgcijetgqblhncfr();
				IEdgeMap affectedEdges = DataFactory.lsmkgcijetgqblhncfr();
				
				// First every edge in the routing view is marked, so the next loop can give port
				// sides to the edges outside it.
				IEdgeCursor edgeCursor = this.routingGraphView.Edges();
				while (edgeCursor.IsValid)
				{
					affectedEdges.SetBool(edgeCursor.Edge, true);
					edgeCursor.Next();
				}
				
				for (IEdgeCursor ec = graph.qetabofqmmnpr(); ec.IsValid; ec.Next())
				{
					Edge edge = ec.Edge;
					if (!affectedEdges.GetBool(edge))
					{
						SetPortSides(edge, graph);
					}
				}
				
				i();
				
				// Edges queued during i() are taken one at a time and passed to FallbackEdge until
				// the queue is empty.
				while (!edgeQueue.Empty)
				{
					Edge e = edgeQueue.cglsefe();
					FallbackEdge(e);
				}
				
				// The counts are taken after fallback and before the grid pass.
				this.finalRigNodeCount = this.graph.N;
				this.edgeCountAfterRouting = this.graph.E;
				
				if (localCrossingMinimizationEnabled)
				{
					RouteEdgesOnGrid();
				}
				
				// Rerouting needs both the option and HasCrossingCost. RouteEdgesOnGrid runs again
				// afterwards because rerouting changes the paths.
				if (reroutingEnabled && HasCrossingCost())
				{
					RerouteSelectedEdges();
					if (localCrossingMinimizationEnabled)
					{
						RouteEdgesOnGrid();
					}
				}
				
				// The copy has GridRouting false, no core and RouteSelectedEdges scope. With
				// edgeMarked under the selection key, it reroutes just those edges, and the
				// earlier reader is put back afterwards if there was one.
				if (failedEdges > 0 && gridRouting)
				{
					OrthogonalEdgeRouter layouter = CloneSettings(this);
					layouter.GridRouting = false;
					layouter.CoreLayouter = null;
					layouter.RouteSelectionMode = RoutingScope.RouteSelectedEdges;
					Object selectionKey = SelectedEdgesDpKey;
					IDataMapReader oldSelection = graph.jhnrddgjtljrbas(selectionKey);
					graph.dfkdnmlkqegqlma(selectionKey, edgeMarked);
					layouter.DoLayout(graph);
					graph.jnmkinoqrjhkagoqtf(selectionKey);
					if (oldSelection != null)
					{
						graph.dfkdnmlkqegqlma(selectionKey, oldSelection);
					}
				}
				else if (failedEdges > 0 && badOrthogonalFlag)
				{
					ChannelEdgeRouter channelRouter = new ChannelEdgeRouter();
					// Each ChannelEdgeState found under this key is told through cq whether its
					// edge is in edgeMarked, before the channel router runs on the marked edges.
					IDataMapReader routedByChannel = graph.jhnrddgjtljrbas("edge2RoutedByChannelEdgeRouter");
					if (routedByChannel != null)
					{
						for (IEdgeCursor ec = graph.qetabofqmmnpr(); ec.IsValid; ec.Next())
						{
							Edge edge = ec.Edge;
							if (routedByChannel.Get(edge) is ChannelEdgeState)
							{
								ChannelEdgeState state = (ChannelEdgeState) routedByChannel.Get(edge);
								state.cq(edgeMarked.GetBool(edge));
							}
						}
					}
					graph.dfkdnmlkqegqlma(ChannelEdgeRouter.AffectedEdgesDpKey, edgeMarked);
					ChannelPathFinder pathFinder = new ChannelPathFinder();
					pathFinder.AffectedEdgesDpKey = ChannelEdgeRouter.AffectedEdgesDpKey;
					pathFinder.gmfirkhrgbidsncdsqqcggrs = this.PathSearchMode;
					channelRouter.PathFinderStrategy = pathFinder;
					channelRouter.mtncnhar(graph);
					graph.jnmkinoqrjhkagoqtf(ChannelEdgeRouter.AffectedEdgesDpKey);
				}
				
				// Runs before the fields are cleared, because it needs nodeCoordinates, edgeData
				// and edgeHasBend.
				RestoreGraphState();
				
				if (ConsiderNodeLabels)
				{
					labelCreator.ClearNodeSet();
				}
				
				graph.melbhjfaikshsg(edgeMarked);
				
				this.graph = null;
				this.routingGraphView = null;
				this.groupMap = null;
				this.nodeInfoMap = null;
				this.costMap = null;
				this.gridRouter = null;
				this.edgeRouteSelection = null;
				nodeCoordinates = null;
				edgeData = null;
				nodeBoxes = null;
				nodeRouteMap.e();
				
				// The report goes to standard output only when the "Stats" option is true.
				if (this.printStatistics)
				{
					System.Console.Out.Write(BuildReport());
				}
				
				u.d();
			}
			
			if (isRequired)
			{
				graph.jnmkinoqrjhkagoqtf(affectedEdgesKey);
			}
		}
		
		/// <summary>
		/// Copies the public properties listed here into a new router. Values set only through
		/// SetOption keep their constructor defaults in the copy.
		/// </summary>
		private OrthogonalEdgeRouter CloneSettings(OrthogonalEdgeRouter other)
		{
			OrthogonalEdgeRouter layouter = new OrthogonalEdgeRouter();
			
			layouter.CoreLayouter = other.CoreLayouter;
			layouter.ConsiderNodeLabels = other.ConsiderNodeLabels;
			layouter.MinimumDistanceToNode = other.MinimumDistanceToNode;
			layouter.BadOrthogonal = other.BadOrthogonal;
			layouter.CenterToSpaceRatio = other.CenterToSpaceRatio;
			layouter.CoupledDistances = other.CoupledDistances;
			layouter.CrossingCost = other.CrossingCost;
			layouter.CustomBorderCapacity = other.CustomBorderCapacity;
			layouter.UseCustomBorderCapacity = other.UseCustomBorderCapacity;
			
			layouter.EnforceMonotonicPathRestrictions = other.EnforceMonotonicPathRestrictions;
			layouter.SetGridOrigin(ConvertUtil.a(other.GridOrigin.a), ConvertUtil.a(other.GridOrigin.b));
			layouter.GridRouting = other.GridRouting;
			layouter.GridSpacing = other.GridSpacing;
			layouter.InnerPorts = other.InnerPorts;
			layouter.LocalCrossingMinimization = other.LocalCrossingMinimization;
			layouter.MinimumDistance = other.MinimumDistance;
			layouter.MinimumDistanceToNode = other.MinimumDistanceToNode;
			layouter.PathSearchMode = other.PathSearchMode;
			layouter.Rerouting = other.Rerouting;
			
			layouter.PortAssignment = other.PortAssignment;
			layouter.RouteSelectionMode = other.RouteSelectionMode;
			layouter.SelectedEdgesDpKey = other.SelectedEdgesDpKey;
			
			return layouter;
		}
		
		
		/// <summary>
		/// Only checks node sizes, using the same graph as both data provider and node-size layout.
		/// </summary>
		private void RunLayout(EdgeLayout layoutGraph)
		{
			EnsureNodeSizes(layoutGraph, layoutGraph);
		}
		
		/// <summary>
		/// Nodes that the group reader flags go to CheckGroupNodeSize and all others to
		/// CheckNodeSize. Without a group reader, the reader from
		/// DpKey.shhrhmgqnnnbcgcnpdtfrrefjl(false) is used.
		/// </summary>
		private void EnsureNodeSizes(IGraphDataProvider dataProvider, NodeSizeLayout layout)
		{
			IDataMapReader groupDP = dataProvider.jhnrddgjtljrbas(GroupingKeys.GroupDpKey);
			if (groupDP == null)
				groupDP = DpKey.shhrhmgqnnnbcgcnpdtfrrefjl(false);
			IIterator nc1 = dataProvider.tdbfjmnsien();
			while (nc1.HasNext)
			{
				Object node = nc1.Next();
				if (groupDP.GetBool(node))
				{
					// Found group node
					CheckGroupNodeSize(layout, node);
				}
				else
				{
					CheckNodeSize(layout, node);
				}
			}
		}
		
		/// <summary>
		/// Throws ArgumentException when the width or height is exactly 0.0, so a 30 by 0 node
		/// fails while any nonzero size passes. The method is virtual, so a subclass can change
		/// this check.
		/// </summary>
		protected virtual void CheckNodeSize(NodeSizeLayout layout, 
			Object node)
		{
			INodeLayout bounds = layout.kmdcffqhjgkpg(node);
			if (bounds.Width == 0.0 || bounds.Height == 0.0)
			{
				throw new System.ArgumentException("Graph contains nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
			}
		}
		
		/// <summary>
		/// The same exact-zero rule as CheckNodeSize, with a message about group nodes.
		/// </summary>
		protected virtual void CheckGroupNodeSize(NodeSizeLayout layout, 
			Object node)
		{
			INodeLayout bounds = layout.kmdcffqhjgkpg(node);
			if (bounds.Width == 0.0 || bounds.Height == 0.0)
			{
				throw new System.ArgumentException("Graph contains group nodes with zero width/height. Please enlarge those nodes manually or by using LayoutStage y.layout.MinNodeSizeStage.");
			}
		}
		
		/// <summary>
		/// Creates the coordinate and edge maps used during routing and stores a fresh
		/// EdgeCandidate for each edge of graphData.
		/// </summary>
		internal virtual void CollectEdgeStates()
		{
			nodeCoordinates = graphData.offdnherdbpbh();
			edgeData = graphData.oimdrdfneblet();
			edgeHasBend = graphData.oimdrdfneblet();
			
			IEdgeCursor ec = graphData.qetabofqmmnpr();
			while (ec.IsValid)
			{
				edgeData.Set(ec.Edge, new EdgeCandidate(ec.Edge));
				ec.Next();
			}
		}
		
		/// <summary>
		/// Hands the three maps from CollectEdgeStates back to graphData, so it must follow
		/// CollectEdgeStates in the same run.
		/// </summary>
		internal virtual void RestoreGraphState()
		{
			graphData.ffdasmrfprlscf(nodeCoordinates);
			graphData.melbhjfaikshsg(edgeData);
			graphData.melbhjfaikshsg(edgeHasBend);
		}
		
		/// <summary>
		/// Resets routeCounter, then builds the routing graph, bounds and node candidates in that
		/// order. After f(), a() gets minimumNodeDistance when distances are uncoupled, or half of
		/// baseStep with grid routing, or is not called at all.
		/// </summary>
		internal virtual void InitializeGrid()
		{
			this.routeCounter = 0;
			BuildRoutingGraph();
			UpdateBounds();
			CollectNodeCandidates();
			if (skipRefinement)
			{
				nodeBoxes = graph.offdnherdbpbh();
			}
			
			rigDecorationTimer = new PathBuilder();
			f();
			rigDecorationTimer.e();
			
			if (uncoupledDistances)
			{
				a((double) minimumNodeDistance);
			}
			else if (gridRouting)
			{
				a(0.5 * baseStep);
			}
		}
		
		/// <summary>
		/// For primary nodes, every element of dbv and dbx is flagged and mapped to the node, and
		/// for secondary nodes the same is done with dcb and dbz. A node can be both, and a later
		/// Put overwrites an earlier one for the same element.
		/// </summary>
		private void CollectNodeCandidates()
		{
			nodeMap = new EdgeRouteMap();
			INodeCursor nc = graphData.khrgpfroknjss();
			while (nc.IsValid)
			{
				Node v = nc.Node;
				EdgeInfo vAttr = (EdgeInfo) groupMap.Get(v);
				if (IsPrimaryNode(v))
				{
					MarkFixedEdges(vAttr.dbv);
					MarkFixedEdges(vAttr.dbx);
					
					ICursor vCursor;
					for (vCursor = vAttr.dbv.Cursor(); vCursor.IsValid; vCursor.Next())
					{
						nodeMap.Put(vCursor.Current, v);
					}
					for (vCursor = vAttr.dbx.Cursor(); vCursor.IsValid; vCursor.Next())
					{
						nodeMap.Put(vCursor.Current, v);
					}
				}
				
				if (IsSecondaryNode(v))
				{
					MarkFixedEdges(vAttr.dcb);
					MarkFixedEdges(vAttr.dbz);
					ICursor vCursor;
					for (vCursor = vAttr.dcb.Cursor(); vCursor.IsValid; vCursor.Next())
					{
						nodeMap.Put(vCursor.Current, v);
					}
					for (vCursor = vAttr.dbz.Cursor(); vCursor.IsValid; vCursor.Next())
					{
						nodeMap.Put(vCursor.Current, v);
					}
				}
				
				nc.Next();
			}
		}
		
		/// <summary>
		/// Sets f on each element of the path. Each element must be a NodeRouteInfo2, or the cast
		/// throws.
		/// </summary>
		private void MarkFixedEdges(PointPath path)
		{
			for (ICursor nc = path.Cursor(); nc.IsValid; nc.Next())
			{
				NodeRouteInfo2 pi = (NodeRouteInfo2) nc.Current;
				pi.f = true;
			}
		}
		
		/// <summary>
		/// Returns false when en.a(sourceSide) holds and jllpdeeereaf(edge) is not empty. Otherwise
		/// it returns true if en.d(sourceSide) holds, or if any candidate PortInfo is Fixed. A null
		/// or empty candidate collection gives false.
		/// </summary>
		private bool CanRouteEdge(Edge edge, bool sourceSide)
		{
			EdgeCandidate en = (EdgeCandidate) edgeData.Get(edge);
			bool isFree = !en.a(sourceSide) || graphData.jllpdeeereaf(edge).Empty;
			if (!isFree)
				return false;
			if (en.d(sourceSide))
				return true;
			zaldaNia.jalsaTro.Util.ICollection candidates = en.e(sourceSide);
			if (candidates == null || candidates.Empty)
				return false;
			for (IIterator npen = candidates.soshdlmf(); npen.HasNext; )
			{
				PortInfo npd = (PortInfo) npen.Next();
				if (npd.Fixed)
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Snapshots the routing settings for an EdgeSelectionRouter and swaps in port constraint
		/// providers built from this router, saving the earlier readers. Edges with a bend flag go
		/// to the FreeNodePortHandler first. A bool array sized to the edge count, filled by
		/// pebcjgiibpommjakq, selects the edges, and afterwards the saved readers are put back.
		/// </summary>
		internal virtual void RouteEdgesOnGrid()
		{
			SettingsSnapshot myAlgorithm = new SettingsSnapshot();
			
			myAlgorithm.am = SelectedEdgesDpKey;
			myAlgorithm.al = SelectedNodesDpKey;
			myAlgorithm.ak = edgeState;
			myAlgorithm.ad = addSOption;
			myAlgorithm.ae = ttOption;
			myAlgorithm.af = gridRouting;
			myAlgorithm.ag = gridOrigin;
			myAlgorithm.ah = baseStep;
			myAlgorithm.ai = currentStep;
			myAlgorithm.aj = bendPenalty;
			
			IDataMapReader portCandidates2nodeMap = new SourcePortConstraintProvider(this);
			
			IDataMapReader portCandidates2edgeMap = new TargetPortConstraintProvider(this);
			
			
			IDataMapReader old_sourcePortConstraint = graphData.jhnrddgjtljrbas(PortConstraintKeys.SourcePortConstraintDpKey);
			IDataMapReader old_targetPortConstraint = graphData.jhnrddgjtljrbas(PortConstraintKeys.TargetPortConstraintDpKey);
			graphData.dfkdnmlkqegqlma(PortConstraintKeys.SourcePortConstraintDpKey, portCandidates2nodeMap);
			graphData.dfkdnmlkqegqlma(PortConstraintKeys.TargetPortConstraintDpKey, portCandidates2edgeMap);
			
			FreeNodePortHandler freeNodePortHandler = new FreeNodePortHandler(graphData);
			
			
			for (IEdgeCursor ec = graphData.qetabofqmmnpr(); ec.IsValid; ec.Next())
			{
				if (edgeHasBend.GetBool(ec.Edge))
				{
					freeNodePortHandler.ihpc(ec.Edge);
				}
			}
			
			EdgeSelectionRouter algo2 = new EdgeSelectionRouter(myAlgorithm);
			
			IEdgeMap edgeMapTmp = DataFactory.rpjoijdgibrrtrrbta(new bool[graphData.E]);
			pebcjgiibpommjakq(edgeMapTmp);
			
			graphData.dfkdnmlkqegqlma(EdgeSelectionRouter.SelectedEdgesDpKey, DpKey.thcmtfkjlkbmdqqrkeeskglbb(edgeMapTmp));
			algo2.mtncnhar(graphData);
			graphData.jnmkinoqrjhkagoqtf(EdgeSelectionRouter.SelectedEdgesDpKey);
			
			freeNodePortHandler.dhddtjghd();
			graphData.jnmkinoqrjhkagoqtf(PortConstraintKeys.SourcePortConstraintDpKey);
			graphData.jnmkinoqrjhkagoqtf(PortConstraintKeys.TargetPortConstraintDpKey);
			
			if (old_sourcePortConstraint != null)
			{
				graphData.dfkdnmlkqegqlma(PortConstraintKeys.SourcePortConstraintDpKey, old_sourcePortConstraint);
			}
			
			if (old_targetPortConstraint != null)
			{
				graphData.dfkdnmlkqegqlma(PortConstraintKeys.TargetPortConstraintDpKey, old_targetPortConstraint);
			}
		}
		
		/// <summary>
		/// Returns true only when the key matches and the value is a Boolean; otherwise nothing
		/// changes. The first ten keys are compared with case-sensitive Equals, and the last three
		/// through ConvertUtil.b.
		/// </summary>
		public virtual bool SetOption(String key, Object value)
		{
			
			bool handled = false;
			if ("CD".Equals(key))
			{
				if (value is System.Boolean)
				{
					this.useWeights = ConvertUtil.h((bool) value);
					handled = true;
				}
			}
			else if ("SD".Equals(key))
			{
				if (value is System.Boolean)
				{
					useBends = ConvertUtil.h((bool) value);
					handled = true;
				}
			}
			else if ("AMD".Equals(key))
			{
				if (value is System.Boolean)
				{
					this.skipRefinement = ConvertUtil.h((bool) value);
					handled = true;
				}
			}
			else if ("Stats".Equals(key))
			{
				if (value is System.Boolean)
				{
					this.printStatistics = ConvertUtil.h((bool) value);
					handled = true;
				}
			}
			else if ("swStats".Equals(key))
			{
				if (value is System.Boolean)
				{
					this.printTiming = ConvertUtil.h((bool) value);
					handled = true;
				}
			}
			else if ("addS".Equals(key))
			{
				if (value is System.Boolean)
				{
					this.addSOption = ConvertUtil.h((bool) value);
					handled = true;
				}
			}
			else if ("smallSPR".Equals(key))
			{
				if (value is System.Boolean)
				{
					this.smallSprOption = ConvertUtil.h((bool) value);
					handled = true;
				}
			}
			else if ("lessSPR".Equals(key))
			{
				if (value is System.Boolean)
				{
					this.lessSprOption = ConvertUtil.h((bool) value);
					handled = true;
				}
			}
			else if ("TT".Equals(key))
			{
				if (value is System.Boolean)
				{
					ttOption = ConvertUtil.h((bool) value);
					handled = true;
				}
			}
			else if ("routingPreferMiddleOfNode".Equals(key))
			{
				if (value is System.Boolean)
				{
					preferMiddleOfNode = ConvertUtil.h((bool) value);
					handled = true;
				}
			}
			else if (ConvertUtil.b("AllowRigModification", key))
			{
				// The "AllowRigModification" key sets preferStraight.
				if (value is System.Boolean)
				{
					preferStraight = ConvertUtil.h((bool) value);
					handled = true;
				}
			}
			else if (ConvertUtil.b("IgnoreUnselectedEdges", key))
			{
				if (value is System.Boolean)
				{
					this.ignoreUnselectedEdges = ConvertUtil.h((bool) value);
					handled = true;
				}
			}
			else if (ConvertUtil.b("ObserveOccupiedPorts", key))
			{
				// The "ObserveOccupiedPorts" key sets adjustPaths.
				if (value is System.Boolean)
				{
					adjustPaths = ConvertUtil.h((bool) value);
					handled = true;
				}
			}
			return handled;
		}
	}
}
