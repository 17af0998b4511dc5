/*
 * Routes groups of edges that share a bus id as common orthogonal structures. DoLayout groups the
 * edges, per the scope, into Bus objects keyed by their BusDescriptor, and requires that the edges
 * whose descriptor is Fixed already have orthogonal paths. It then hides the remaining edges and
 * handles each bus in turn. For each bus it computes node slots (SlotAssigner), backbone
 * candidates (BackboneRouter) and a temporary bus structure (BusConnectionManager), turns that
 * structure into edge paths through BusRouter2.BuildBusEdges, and deletes the temporary nodes.
 * Edges left over, and buses made of one unfixed edge, go through the shared orthogonal edge
 * router. That router's Scope, SelectedEdgesDpKey and rig flag are changed for each call, and a
 * temporary edge map is registered under SimpleRoutingEdgeDpKeyTag while the call runs.
 */
namespace zaldaNia.jalsaTro.Layout.Router
{
	/// <summary> Routes the edges of each bus as a common set of orthogonal segments. </summary>
	public class BusRouter
	: LayoutStage
	{
		internal const bool UseRigFlag = false;
		internal const int MinimumSlotCount = 1;
		internal const int DefaultSlotCount = 3;

		/// <summary> Key of the data provider that maps each edge to its bus descriptor. </summary>
		public static readonly System.Object EdgeDescriptorDpKey = "y.layout.router.BusRouter.EDGE_DESCRIPTOR_DPKEY";
		
		/// <summary> Default key of the data provider that marks the edges to route when only selected edges are processed. </summary>
		public static readonly System.Object EdgeSubsetDpKey = "y.layout.router.BusRouter.EDGE_SUBSET_DPKEY";
		
		/// <summary>
		/// Key under which RouteSingleEdges and RouteBusEdges register their temporary edge map for
		/// the router's selected-edge scope; it is removed again right after the router runs.
		/// </summary>
		private static readonly string SimpleRoutingEdgeDpKeyTag = "y.layout.router.BusRouter.SIMPLE_ROUTING_EDGE_DPKEY";
		
		/// <summary>
		/// Bit values paired by index with the four sides from GetRectangleSides; AssignSlotsAtNode
		/// skips side i when NextPositions[i] is not set in the direction mask, and casts it to the
		/// direction of each slot it creates.
		/// </summary>
		private static readonly int[] NextPositions = new int[]{1, 4, 2, 8};

		/// <summary>
		/// GetDebugLevel reads the integer stored under "LEVEL" in the graph provider registered
		/// with this key, and returns 0 when there is none.
		/// </summary>
		internal static readonly string DebugInfoDpKey = "y.layout.router.BusRouter.DEBUG_INFO_DPKEY";

		/// <summary>
		/// Evaluates to 1e-4, the tolerance AlmostEqual uses for every orthogonality and grid
		/// comparison in this class.
		/// </summary>
		internal static readonly double Epsilon = System.Math.Pow(0.1, 4d);
		
		/// <summary>
		/// Produces the backbone candidates of a bus, either from fixed segment lists or from the
		/// bus nodes; its minimum segment length is copied into busSelector.
		/// </summary>
		private readonly BackboneRouter backboneSelector;
		
		private readonly OrthogonalEdgeRouter2 router;
		
		/// <summary>
		/// Stage chain wrapping router; it is what actually runs for RouteSingleEdges and
		/// RouteBusEdges, so router settings changed just before take effect through it.
		/// </summary>
		private readonly jiaikkgieral heuristicSelector;
		
		/// <summary>
		/// Turns backbone candidates into a temporary node structure whose out-edges RouteBus hands
		/// to BusRouter2.BuildBusEdges.
		/// </summary>
		private readonly BusConnectionManager busSelector;
		
		internal readonly SlotAssigner slotAssigner;
		private bool removeCollinearBends;

		/// <summary>
		/// 0 routes every edge and 1 only the edges selected through mSelectedEdgesDpKey;
		/// CollectBuses throws for any other value.
		/// </summary>
		private sbyte mScope;
		private System.Object mSelectedEdgesDpKey;
		private int previousNodeCount;
		/// <summary>
		/// When true, ComputeBusSegments widens the node distance and lengthens each segment by a
		/// buffer; set through the "EFB" option.
		/// </summary>
		private bool useSegmentBuffer;
		/// <summary>
		/// When true, RouteBus throws after routing a bus that left edges for the plain router; set
		/// through the "ReportAllErrors" option.
		/// </summary>
		private bool reportAllErrors;
		
		/// <summary> Creates a new instance of BusRouter with default settings. </summary>
		public BusRouter():base()
		{
			this.previousNodeCount = 0;
			this.removeCollinearBends = true;
			this.mScope = 0;
			this.mSelectedEdgesDpKey = EdgeSubsetDpKey;

			this.router = CreateEdgeRouter();
			this.heuristicSelector = new GroupNodeRouterStage((CoreLayouter2) new ActivationGatedRouter(new OrthogonalEdgeRouter(this.router)));
			
			backboneSelector = new BackboneRouter(this);
			// These settings back PreferredBackboneSegmentCount (the int overload, 2) and
			// MinimumBackboneSegmentLength (the double overload, 100).
			backboneSelector.a(100d);
			backboneSelector.a(2);
			backboneSelector.a(false);
			this.busSelector = new BusConnectionManager(this.heuristicSelector);
			// a(3) is the value MinimumBusConnectionsCount reads and writes. The last call copies
			// the backbone's minimum segment length, and the MinimumBackboneSegmentLength setter
			// repeats that copy so the two stay equal.
			busSelector.b(150d);
			busSelector.a(3);
			busSelector.a(backboneSelector.a());
			// Slot assignment reads MinimumDistanceToEdge, GridRouting, GridSpacing and the
			// router's grid origin through this owner reference.
			this.slotAssigner = new SlotAssigner(this);
			this.useSegmentBuffer = true;
			this.reportAllErrors = false;
		}
		
		
		/// <summary> Creates the orthogonal edge router used for the edges of the buses and initializes it with default settings. </summary>
		protected virtual OrthogonalEdgeRouter2 CreateEdgeRouter()
		{
			// Virtual so a subclass can supply other defaults. The values set here become the
			// initial values of the grid and distance properties below, since those only forward
			// to the router.
			OrthogonalEdgeRouter2 result = new OrthogonalEdgeRouter2();
			// Kept off by default; RouteSingleEdges turns it on only around its own router call
			// and back off afterwards.
			result.TrySetProperty("AllowRigModification", false);
			result.BendStrategy = RouteStrategy.Balanced;
			result.CoupledDistances = false;
			result.MinimumDistanceToNode = 10;
			result.MinimumDistance = 5;
			result.LocalCrossingMinimization = false;
			result.Rerouting = false;
			result.CrossingCost = 1;
			result.GridRouting = false;
			result.SetGridOrigin(0, 0);
			result.GridSpacing = 10;
			return result;
		}
		
		
		/// <summary>
		/// Builds the buses only to test them: layout is possible only when all Fixed bus paths are
		/// orthogonal and the inherited check ihqsjkirlrtej also passes.
		/// </summary>
		public override bool eatfoodem(LayoutGraph graph)
		{
			bool result = this.AreBusPathsAligned(this.CollectBuses(graph));
			return result && ihqsjkirlrtej(graph);
		}
		
		/// <summary>
		/// Each consecutive pair of points on the path of every active (Fixed) edge must share x or
		/// y within Epsilon. For example (0,0)→(5,0.00005) passes, but (0,0)→(5,3) makes the whole
		/// result false.
		/// </summary>
		private bool AreBusPathsAligned(Bus[] busStructures)
		{
            for (int i = 0; i < busStructures.Length; i++)
            {
                Bus bus = busStructures[i];
                Algorithms.catmolopqhi edges = bus.GetActiveEdges();
                while (edges.Ok)
                {
                    Algorithms.Geometry.Point2D[] path = bus.GetGraph().GetPath(edges.Edge).ToArray();
                    for (int j = 1; j < path.Length; j++)
                    {
                        Algorithms.Geometry.Point2D source = path[j - 1];
                        Algorithms.Geometry.Point2D target = path[j];
                        if (!AlmostEqual(source.XValue, target.XValue) && !AlmostEqual(source.YValue, target.YValue))
                            return false;
                    }
                    edges.Next();
                }
            }
            return true;
		}
		
		/// <summary> Main routine of this layout algorithm. </summary>
		public override void DoLayout(LayoutGraph graph)
		{
			// Runs before the buses are collected, so the buses see the graph state it leaves.
			mntkisgqscrq(graph);
			
			Bus[] busStructures = this.CollectBuses(graph);
			// Same test as eatfoodem, repeated here because DoLayout may be called without it; a
			// failure aborts before the graph is touched.
			if (!AreBusPathsAligned(busStructures))
			{
				throw new System.ArgumentException("Method canLayout() returned false. Please check the layout requirements.");
			}
			
			// All non-fixed edges of every bus are hidden up front. The hider is shared with
			// RouteBus and RouteSingleEdges, and its UnhideAll in the finally block restores
			// everything it hid.
			Algorithms.Util.GraphHider hider = new Algorithms.Util.GraphHider(graph);
			Algorithms.EdgeList fixedEdges = new Algorithms.EdgeList();
			for (int i = 0; i < busStructures.Length; i++)
			{
				fixedEdges.AddAll((Algorithms.keinrga) busStructures[i].GetFixedEdges());
			}
			hider.HideEdges(fixedEdges);
			Algorithms.EdgeList selectedEdges = new Algorithms.EdgeList();
			
			try
			{
				for (int i = 0; i < busStructures.Length; i++)
				{
					Bus bus = busStructures[i];
					// A bus whose ports all have fixed locations has nothing to place and is
					// skipped.
					if (bus.GetMovableEntries().Count == 0)
						continue;
					
					// Buses with several edges get slots and a bus structure. A single-edge bus
					// whose edge is non-fixed is routed later, together with the others of its
					// kind. A single fixed edge is left as it is.
					if (bus.GetEdges().Size != 1)
					{
						this.slotAssigner.AssignSlots(bus);
						this.RouteBus(bus, hider);
					}
					else if (bus.GetFixedEdges().Size == 1)
					{
						selectedEdges.Add(bus.GetEdges().Edge);
					}
				}
				// The single edges are routed in one router call after all multi-edge buses are
				// done.
				this.RouteSingleEdges(graph, selectedEdges, hider);
			}
			finally
			{
				// Runs even if routing throws, so the caller never gets a graph with edges still
				// hidden.
				hider.UnhideAll();
			}
			
			// Runs after unhiding, so the simplifier sees every edge that was routed.
			CleanUpBends(graph);
			
			previousNodeCount = 0;
		}
		
		/// <summary>
		/// Routes one bus: derives fixed segments when it has Fixed edges, computes backbone
		/// candidates and a bus structure, converts the structure into edge paths, deletes the
		/// temporary nodes and sends whatever BuildBusEdges returns to the plain router.
		/// </summary>
		private void RouteBus(Bus bus, Algorithms.Util.GraphHider maskManager)
		{
			LayoutGraph graph = bus.GetGraph();
			
			// Only a bus with Fixed edges uses their geometry as a basis for the backbone.
			bool isGroupLayout = bus.activeEdges.Count > 0;
			
			Util.IList[] segmentLists = new Util.IList[0];
			
			if (isGroupLayout)
			{
				segmentLists = this.ComputeBusSegments(bus);
				// If the fixed paths give no usable segment in either direction, ResetEntries
				// turns all edges back into movable ones and the bus is handled as if it had no
				// fixed geometry.
				if (segmentLists[0].Empty && segmentLists[1].Empty)
				{
					bus.ResetEntries();
					isGroupLayout = false;
					segmentLists = new Util.IList[0];
				}
			}
			
			/* segments that the bus lines have to respect */
			Util.ICollection haphazardEdges = new Algorithms.DoublyLinkedList();
			Util.IList heuristicCandidates;

			if (isGroupLayout)
			{
				heuristicCandidates = this.backboneSelector.b(graph, segmentLists);
				Algorithms.catmolopqhi activeEdges = bus.GetActiveEdges();
				while (activeEdges.Ok)
				{
                    // Rounded to three digits so these points compare equal to the ones produced
                    // by RoundPoint elsewhere.
                    Algorithms.Geometry.Point2D[] polyline = RoundPoints(graph.GetPath(activeEdges.Edge).ToArray());
                    for (int j = 1; j < polyline.Length; j++)
                    {
                        haphazardEdges.Add(new Algorithms.Geometry.LineSegment(polyline[j - 1], polyline[j]));
                    }
                    activeEdges.Next();
                }
				Util.IIterator connectors = heuristicCandidates.GetIterator();
				while (connectors.HasNext)
				{
                    // Each candidate's segment is also added as a line the bus paths must respect,
                    // converted from SegmentD into a LineSegment.
                    lr pair = (lr) connectors.Next();
                    SegmentD flow = pair.c();
                    haphazardEdges.Add(new Algorithms.Geometry.LineSegment(new Algorithms.Geometry.Point2D(flow.a(), flow.e()), new Algorithms.Geometry.Point2D(flow.c(), flow.g())));
                }
            }
            else
            {
				heuristicCandidates = this.backboneSelector.b(graph, bus.GetNodes());
            }

			// Fixed edges are hidden while the bus structure is built, and come back through the
			// hider's UnhideAll in DoLayout.
			maskManager.HideEdges(bus.GetActiveEdges());
			
			Algorithms.NodeList heuristicStructures;
			if (isGroupLayout)
			{
				// With fixed geometry the connection minimum is lowered to 1 only for this call
				// and then restored, so the user's MinimumBusConnectionsCount is kept for later
				// buses.
				int count = this.busSelector.b();
				this.busSelector.a(1);
				heuristicStructures = this.busSelector.b(bus, heuristicCandidates);
				this.busSelector.a(count);
			}
			else
			{
				heuristicStructures = this.busSelector.b(bus, heuristicCandidates);
			}
			
			/* collect the edges of the created bus structure */
			Algorithms.EdgeList busEdges = new Algorithms.EdgeList();
			// The out-edges of every structure node make up the temporary bus that BuildBusEdges
			// maps onto the real edges.
			Algorithms.INodeCursor groups = heuristicStructures.Nodes();
			while (groups.Ok)
			{
				for (Algorithms.Edge edge = groups.Node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					busEdges.Add(edge);
				}
				groups.Next();
			}
			
			maskManager.podibqakoct(new Algorithms.EdgeList(bus.GetEdges()));
			// The list returned here holds the edges that still need the plain router; when it is
			// empty the bus is done after cleanup.
			Algorithms.EdgeList remainingEdges = BusRouter2.BuildBusEdges(bus, busEdges, haphazardEdges);
			
			/* remove the temporary bus structure */
			Util.IIterator candidates = heuristicCandidates.GetIterator();
			while (candidates.HasNext)
			{
				graph.RemoveNode(((lr) candidates.Next()).d());
			}
			Algorithms.INodeCursor removableNodes = heuristicStructures.Nodes();
			while (removableNodes.Ok)
			{
                graph.RemoveNode(removableNodes.Node);
                removableNodes.Next();
            }
			
			if (remainingEdges.Empty)
				return;
			
			this.RouteBusEdges(bus, remainingEdges);
			// Even though the leftover edges have already been routed, this option turns their
			// existence into an error naming the first of them.
			if (this.reportAllErrors)
			{
				throw new System.InvalidOperationException("Invalid port for edge " + remainingEdges.ljqfhgaki());
			}
		}
		
		
		
		/// <summary>
		/// Routes the collected single-edge buses with the shared router, limited to those edges
		/// through a temporary boolean map.
		/// </summary>
		private void RouteSingleEdges(LayoutGraph graph, Algorithms.EdgeList edges, Algorithms.Util.GraphHider maskManager)
		{
			// An empty list skips the router call entirely.
			if (edges.Empty)
				return ;
			
			/* hide edges that are not contained in the edge subset */
			maskManager.podibqakoct(edges);
			
			// The map is created by the graph and filled with true for the given edges only; the
			// router reads it through SimpleRoutingEdgeDpKeyTag.
			Algorithms.IEdgeMap selectedEdges = graph.fofokjmrpfmkb();
			MarkEdgesTrue((Algorithms.DoubleDataProvider) selectedEdges, edges);
			this.router.TrySetProperty("AllowRigModification", true);
			this.router.Scope = RoutingScope.RouteSelectedEdges;
			this.router.SelectedEdgesDpKey = SimpleRoutingEdgeDpKeyTag;
			graph.jbdmqjojorqbgle(SimpleRoutingEdgeDpKeyTag, selectedEdges);
			
			this.heuristicSelector.mhsjtlmm(graph);
			
			/* remove temporarily used dp key data */
			graph.qnrdpottoepjanmomc(SimpleRoutingEdgeDpKeyTag);
			this.router.TrySetProperty("AllowRigModification", false);
			graph.kagbbnmlmefgkl(selectedEdges);
		}
		
		
		/// <summary>
		/// Routes the edges a bus structure could not absorb. This method hides the bus's own edges
		/// with its own hider, so the hider shared with DoLayout stays as it was.
		/// </summary>
		private void RouteBusEdges(Bus bus, Algorithms.EdgeList edges)
		{
			LayoutGraph graph = bus.GetGraph();
			
			Algorithms.IEdgeMap selectedEdges = graph.fofokjmrpfmkb();
			MarkEdgesTrue((Algorithms.DoubleDataProvider) selectedEdges, edges);
			
			/* hide the edges of the bus */
			Algorithms.Util.GraphHider maskManager = new Algorithms.Util.GraphHider(graph);
			maskManager.HideEdges(bus.GetEdges());
			maskManager.podibqakoct(edges);
			
			/* add dp key data for simple routing */
			this.router.Scope = RoutingScope.RouteSelectedEdges;
			this.router.SelectedEdgesDpKey = SimpleRoutingEdgeDpKeyTag;
			graph.jbdmqjojorqbgle(SimpleRoutingEdgeDpKeyTag, selectedEdges);
			
			this.heuristicSelector.mhsjtlmm(graph);
			
			/* remove temporarily used dp key data */
			graph.qnrdpottoepjanmomc(SimpleRoutingEdgeDpKeyTag);
			
			// Not in a finally block: if the router throws, these edges stay hidden until the
			// caller's own hider is unhidden.
			maskManager.UnhideAll();
			graph.kagbbnmlmefgkl(selectedEdges);
		}
		
		
		/// <summary>
		/// Removes bends that lie on straight lines in all routed paths, unless
		/// RemoveCollinearBends is false.
		/// </summary>
		private void CleanUpBends(LayoutGraph graph)
		{
			if (!this.removeCollinearBends)
				return ;
			
			Algorithms.Util.GraphHider maskManager = new Algorithms.Util.GraphHider(graph);
			// Self-loops are hidden so the simplifier leaves their bends alone.
			maskManager.HideSelfLoops();
			
			// remove bends between straight line segments
			PolylineSimplifier straightLineCleanup = new PolylineSimplifier();
			straightLineCleanup.RemoveStraightOnly = true;
			straightLineCleanup.PerformLayout(graph);
			
			maskManager.UnhideAll();
		}
		
		/// <summary>
		/// Returns the same instance that all properties forward to, so changes to it affect later
		/// routing.
		/// </summary>
		internal virtual OrthogonalEdgeRouter2 GetEdgeRouter()
		{
			return router;
		}

		/// <summary>
		/// Scope 0 builds buses from every edge and scope 1 only from edges selected through
		/// mSelectedEdgesDpKey. Both read the descriptors from EdgeDescriptorDpKey, and any other
		/// scope throws.
		/// </summary>
		private Bus[] CollectBuses(LayoutGraph graph)
		{
			if (this.mScope == 0)
			{
				return CreateBuses(graph, graph.ogaojdoselrcr(), graph.ibgjntbabpkspnk(EdgeDescriptorDpKey));
			}
			else if (1 == this.mScope)
			{
				Algorithms.EdgeList selectedEdges = new Algorithms.EdgeList(graph.ogaojdoselrcr(), graph.ibgjntbabpkspnk(mSelectedEdgesDpKey));
				return CreateBuses(graph, selectedEdges.Edges(), graph.ibgjntbabpkspnk(EdgeDescriptorDpKey));
			}
			throw new System.InvalidOperationException("Scope is not valid: " + this.mScope);
		}
		
		/// <summary>
		/// Builds orthogonal segment lists from the bus's fixed paths: index 0 holds chains for
		/// direction true and index 1 for direction false, each chain turned into a line segment
		/// extended by the buffer.
		/// </summary>
		private Util.IList[] ComputeBusSegments(Bus bus)
		{
			BusRouter2.OrthogonalSegmentBuilder placer = new BusRouter2.OrthogonalSegmentBuilder();
			
			// With defaults (edge distance 5) the buffer is max(2.5, 2.5) = 2.5; with edge
			// distance 8 it is 4. When the option is off the buffer is 0.
			double buffer = this.useSegmentBuffer ? System.Math.Max(0.5 * this.MinimumDistanceToEdge, 2.5) : 0d;
			
			// With the default node distance of 10 and buffer 2.5, each path is prepared with a
			// clearance of 12.5.
			double nodeDistance = this.MinimumDistanceToNode + buffer;
			
			LayoutGraph graph = bus.GetGraph();
			for (Algorithms.catmolopqhi edges = bus.GetActiveEdges(); edges.Ok; edges.Next())
			{
				Algorithms.Edge edge = edges.Edge;
				Algorithms.Geometry.Point2D[] path = tfbdsorste.cdrerckjfblctibgor(graph.krhslnorobgml(edge), graph.bmkfmoraoiatd(edge.Source), graph.bmkfmoraoiatd(edge.Target), nodeDistance).ToArray();
				placer.a(RoundPoints(path));
			}
			// Must run after all paths are added, because the chains read below come from the
			// routing graph this builds.
			placer.BuildSegments();
			
            bool[] directions = new bool[] {true, false};
			Util.IList[] segments = new Util.IList[directions.Length];
			
			for (int i = 0; i < directions.Length; i++)
			{
				
				Util.IList chains = placer.b(directions[i]);
				
				segments[i] = new ObjectList(chains.Count);
				Util.IIterator cursor = chains.GetIterator();

                while (cursor.HasNext)
                {
                    BusChain chain = (BusChain) cursor.Next();
                    Algorithms.Geometry.Point2D first = placer.GetRoutingGraph().pilmnjrqq(chain.GetFirstNode());
                    Algorithms.Geometry.Point2D last = placer.GetRoutingGraph().pilmnjrqq(chain.GetLastNode());
                    // For example a horizontal chain from x=10 to x=50 with buffer 2.5 becomes a
                    // segment from 7.5 to 52.5.
                    segments[i].Add(ExpandSegment(first, last, buffer));
                }
			}
			
			return segments;
		}
		
		/// <summary> Spacing of the grid used when grid routing is enabled. </summary>
		public virtual int GridSpacing
		{
			set
			{
				this.router.GridSpacing = value;
			}
			get
			{
				return this.router.GridSpacing;
			}
		}
		
		/// <summary> Whether the edges are routed on a grid. </summary>
		public virtual bool GridRouting
		{
			set
			{
				this.router.GridRouting = value;
			}
			get
			{
				return this.router.GridRouting;
			}
		}
		
		/// <summary> Minimum distance between edges and nodes. </summary>
		public virtual int MinimumDistanceToNode
		{
			set
			{
				this.router.MinimumDistanceToNode = value;
			}
			get
			{
				return this.router.MinimumDistanceToNode;
			}
		}
		
		/// <summary> Minimum distance between edges. </summary>
		public virtual int MinimumDistanceToEdge
		{
			set
			{
				this.router.MinimumDistance = value;
			}
			get
			{
				return this.router.MinimumDistance;
			}
		}
		
		/// <summary> Cost of an edge crossing used by the edge router. </summary>
		public virtual double CrossingCost
		{
			set
			{
				this.router.CrossingCost = value;
			}
			get
			{
				return this.router.CrossingCost;
			}
		}
		
		/// <summary> Whether rerouting is enabled for the edge router. </summary>
		public virtual bool Rerouting
		{
			set
			{
				this.router.Rerouting = value;
			}
			get
			{
				return this.router.Rerouting;
			}
		}
		
		/// <summary> Preferred number of backbone segments of a bus. </summary>
		/// <seealso cref="MinimumBackboneSegmentLength"/>
		public virtual int PreferredBackboneSegmentCount
		{
			set
			{
				backboneSelector.a(value);
			}
			get
			{
				return backboneSelector.c();
			}
		}
		
		
		/// <summary> Minimum length of the backbone segments. </summary>
		/// <seealso cref="PreferredBackboneSegmentCount"/>
		public virtual double MinimumBackboneSegmentLength
		{
			set
			{
				backboneSelector.a(value);
				busSelector.a(backboneSelector.a());
			}
			get
			{
				return backboneSelector.a();
			}
		}
		
		/// <summary> Minimum number of connections of a bus. </summary>
		public virtual int MinimumBusConnectionsCount
		{
			set
			{
				this.busSelector.a(value);
			}
			get
			{
				return this.busSelector.b();
			}
		}
		
		/// <summary> Sets whether collinear bends are removed after routing all edges. </summary>
		public virtual bool RemoveCollinearBends
		{
			set
			{
				this.removeCollinearBends = value;
			}
			get
			{
				return removeCollinearBends;
			}
		}
		
		
		
		/// <summary> Sets the data provider indicating which edges of the input graph buses
		/// should be built for.
		/// </summary>
		/// <seealso cref="Scope">
		/// </seealso>
		public virtual System.Object SelectedEdgesDpKey
		{
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("null");
				}
				this.mSelectedEdgesDpKey = value;
			}
			get
			{
				return this.mSelectedEdgesDpKey;
			}
		}
		
		/// <summary> Sets the subset of edges the layout is performed for.</summary>
		/// <seealso cref="SelectedEdgesDpKey">
		/// </seealso>
		public virtual Scope Scope
		{
			set
			{
				this.mScope = (sbyte) value;
			}
			get
			{
				return (Scope) this.mScope;
			}
		}
		
		
		/// <summary> Configures this layouter with an option.</summary>
		/// <param name="key">   the key describing which option item this option affects.
		/// </param>
		/// <param name="value"> the value to set the item to.
		/// </param>
		/// <returns> true iff the option item specified by key is known and the value has the expected type.
		/// </returns>
		public virtual bool TrySetOption(System.String key, System.Object value)
		{
			bool result = false;
			if ("CenterPC".Equals(key))
			{
				if (value is bool)
				{
					this.slotAssigner.distributeEvenly = ConvertUtil.i((System.IConvertible) value);
					result = true;
				}
			}
			else if ("EFB".Equals(key))
			{
				if (value is bool)
				{
					this.useSegmentBuffer = ConvertUtil.i((System.IConvertible) value);
					result = true;
				}
			}
			else if ("TLMultiplicity".Equals(key))
			{
				if (value is int)
				{
					// "TLMultiplicity" sets the factor by which the number of ports at a node is
					// multiplied to get the requested slot count.
					this.slotAssigner.spacingFactor = ConvertUtil.b((System.IConvertible) value);
					result = true;
				}
			}
            else if ("MinTLCount".Equals(key))
            {
                if (value is int)
                {
                    // "MinTLCount" sets maxSlots, the cap DistributeSlots applies to the slots of
                    // one side.
                    this.slotAssigner.maxSlots = ConvertUtil.b((System.IConvertible) value);
                    result = true;
                }
            }
            else if ("ReportAllErrors".Equals(key))
            {
                if (value is bool)
                {
                    this.reportAllErrors = ConvertUtil.i((System.IConvertible) value);
                    result = true;
                }
            }
			return result;
		}

        /// <summary>
        /// Groups edges by descriptor bus id; edges are grouped in cursor order, with a BusMap from
        /// id to Bus.
        /// </summary>
        internal static Bus[] CreateBuses(LayoutGraph graph, Algorithms.catmolopqhi edges, Algorithms.IDataAccessor descriptors)
        {
            Util.DataMap data = new BusMap();
            // The cursor is rewound first, so a cursor that was already advanced is still read
            // from the start.
            for (edges.Reset2(); edges.Ok; edges.Next())
            {
                Algorithms.Edge edge = edges.Edge;
                // An edge without a descriptor gets one whose id is a fresh object, so every such
                // edge forms its own single-edge bus.
                BusDescriptor s = (descriptors != null && descriptors.Get(edge) != null) ? (BusDescriptor) descriptors.Get(edge) : new BusDescriptor(new System.Object());
                Bus bus;
                if (data.ContainsKey(s.BusId))
                {
                    bus = (Bus) data.Get(s.BusId);
                }
                else
                {
                    bus = new Bus(graph, s.BusId);
                    data.Put(s.BusId, bus);
                }
                // Bus.AddEdge throws when the same edge is added twice to one bus.
                bus.AddEdge(edge, s);
            }

            Util.IList buses = new ObjectList(data.Values());
            PortCandidateSource.c(buses);
            // The array keeps the order the list has after PortCandidateSource.c has processed it.
            return (Bus[]) ((Util.ICollection) buses).ToArray(new Bus[buses.Count]);
        }
		
		internal static int GetDebugLevel(Algorithms.Graph graph)
		{
			if (graph.ibgjntbabpkspnk(DebugInfoDpKey) == null)
			{
				return 0;
			}
			
			return graph.ibgjntbabpkspnk(DebugInfoDpKey).GetInt("LEVEL");
		}

		/// <summary>
		/// A null array adds nothing; otherwise each collection is added in array order.
		/// </summary>
		internal static void AddAllCollections(Util.ICollection target, Util.ICollection[] sources)
		{
			if (sources != null)
			{
				for (int i = 0; i < sources.Length; i++)
				{
					target.AddAll(sources[i]);
				}
			}
		}

		/// <summary>
		/// Only the listed items are set to true; all others keep the provider's existing value.
		/// </summary>
		internal static void MarkEdgesTrue(Algorithms.DoubleDataProvider provider, Algorithms.DoublyLinkedList items)
		{
			Algorithms.keinrga cursor = items.Cursor();
			while (cursor.Ok)
			{
				provider.SetBool(cursor.Current, true);
				cursor.Next();
			}
		}

		/// <summary>
		/// Returns a new array and leaves the input as it is, e.g. [a,b,c] gives [c,b,a].
		/// </summary>
		internal static Algorithms.Geometry.Point2D[] ReversePath(Algorithms.Geometry.Point2D[] path)
		{
			Algorithms.Geometry.Point2D[] reversed = new Algorithms.Geometry.Point2D[path.Length];
			for (int i = 0; i < path.Length; i++)
			{
				reversed[path.Length - 1 - i] = path[i];
			}
			return reversed;
		}

		/// <summary>
		/// Same per-segment test as AreBusPathsAligned, but over every edge of the graph rather
		/// than only the Fixed bus edges.
		/// </summary>
		internal static bool AreAllPathsAligned(LayoutGraph graph)
		{
			for (Algorithms.catmolopqhi edges = graph.ogaojdoselrcr(); edges.Ok; edges.Next())
			{
				Algorithms.Geometry.Point2D[] polyline = graph.GetPath(edges.Edge).ToArray();
				for (int i = 1; i < polyline.Length; i++)
				{
					Algorithms.Geometry.Point2D source = polyline[i - 1];
					Algorithms.Geometry.Point2D target = polyline[i];
					if (!AlmostEqual(source.XValue, target.XValue) && !AlmostEqual(source.YValue, target.YValue))
						return false;
				}
			}
			return true;
		}
		
		/// <summary> Compares two doubles for equality within the precision <see cref="Epsilon"/> (10^-4).</summary>
		/// <returns> Returns true iff the difference of both doubles is smaller than the precision.
		/// </returns>
		internal static bool AlmostEqual(double first, double second)
		{
			return System.Math.Abs(first - second) < Epsilon;
		}
		
		/// <summary> Compares two doubles. </summary>
		internal static int CompareDoubles(double first, double second)
		{
			// Uses double.CompareTo, which orders NaN below every other value.
			return first.CompareTo(second);
		}

		/// <summary> Rounds the value up with one fractional digit. </summary>
		internal static double RoundCeil(double value)
		{
			return DoubleMath.c(value, 1);
		}
		
		/// <summary> Rounds the value down with one fractional digit. </summary>
		internal static double RoundFloor(double value)
		{
			return DoubleMath.b(value, 1);
		}
		
		/// <summary> Rounds the value to one fractional digit. </summary>
		internal static double RoundNearest(double value)
		{
			return DoubleMath.a(value, 1);
		}

		/// <summary> Rounds the value to three fractional digits. </summary>
		internal static double RoundPrecise(double value)
		{
			return DoubleMath.a(value, 3);
		}
		
		/// <summary> Returns a point with both coordinates rounded to three fractional digits. </summary>
		internal static Algorithms.Geometry.Point2D RoundPoint(Algorithms.Geometry.Point2D point)
		{
			return new Algorithms.Geometry.Point2D(RoundPrecise(point.XValue), RoundPrecise(point.YValue));
		}
		
		/// <summary>
		/// Rounds width and height to three digits, as RoundPoint does for coordinates.
		/// </summary>
		internal static Algorithms.Geometry.Dimension2D RoundSize(Algorithms.Geometry.Dimension2D size)
		{
			return new Algorithms.Geometry.Dimension2D(RoundPrecise(size.Width), RoundPrecise(size.Height));
		}
		
		/// <summary> Rounds all points of a polyline in place. </summary>
		internal static Algorithms.Geometry.Point2D[] RoundPoints(Algorithms.Geometry.Point2D[] path)
		{
			if (path == null)
				return null;
			for (int i = 0; i < path.Length; i++)
				path[i] = RoundPoint(path[i]);
			return path;
		}
		
		/// <summary>
		/// Rounds all four coordinates of the segment to three digits and returns a new segment.
		/// </summary>
		internal static SegmentD RoundSegment(SegmentD segment)
		{
			return new SegmentD(RoundPrecise(segment.a()), RoundPrecise(segment.e()), RoundPrecise(segment.c()), RoundPrecise(segment.g()));
		}
		
		/// <summary> Returns the first or last segment of a path if it is horizontal or vertical, otherwise null. </summary>
		internal static SegmentD GetEndSegment(Algorithms.Geometry.Point2D[] path, bool atStart)
		{
			// Needs at least two points. At the end, the segment starts at the last point, so it
			// always begins at the node. For (0,0),(0,10),(5,10) the start gives (0,0)-(0,10) and
			// the end gives (5,10)-(0,10).
			Algorithms.Geometry.Point2D first, second;
			if (atStart)
			{
				first = new Algorithms.Geometry.Point2D(path[0].X, path[0].Y);
				second = new Algorithms.Geometry.Point2D(path[1].X, path[1].Y);
			}
			else
			{
				first = new Algorithms.Geometry.Point2D(path[path.Length - 1].X, path[path.Length - 1].Y);
				second = new Algorithms.Geometry.Point2D(path[path.Length - 2].X, path[path.Length - 2].Y);
			}
			// Compares exactly, without Epsilon, so callers round afterwards or pass rounded
			// paths.
			if (first.X == second.X || first.Y == second.Y)
				return new SegmentD(first, second);
			return null;
		}

		/// <summary>
		/// Bounding box of the segment grown by margin on each side. With a()=10, c()=30, e()=g()=5
		/// and margin 2 it is at (8,3) with size 24 by 4.
		/// </summary>
		internal static Util.Geom.RectangleBase GetSegmentBounds(SegmentD segment, double margin)
		{
			return new Util.Geom.RectangleBase.Double((System.Math.Min(segment.a(), segment.c()) - margin), (System.Math.Min(segment.e(), segment.g()) - margin), (System.Math.Abs(segment.c() - segment.a()) + 2d * margin),
			                  (System.Math.Abs(segment.g() - segment.e()) + 2d * margin));
		}
		
		/// <summary>
		/// Grows the given rectangle by margin on every side, e.g. (0,0,10,10) with margin 1 gives
		/// (-1,-1,12,12).
		/// </summary>
		internal static Util.Geom.RectangleBase CreateRectangle(double x, double y, double width, double height, double margin)
		{
			return new Util.Geom.RectangleBase.Double(x - margin, y - margin, width + 2d * margin, height + 2d * margin);
		}

		/// <summary>
		/// Zero extension returns the points unchanged. Otherwise the result runs from the smaller
		/// to the larger coordinate. Equal Y within Epsilon counts as horizontal, and anything else
		/// is treated as vertical at start.X. For example (50,5),(10,5) with 2.5 gives
		/// (7.5,5)-(52.5,5).
		/// </summary>
		internal static Algorithms.Geometry.LineSegment ExpandSegment(Algorithms.Geometry.Point2D start, Algorithms.Geometry.Point2D end, double extension)
		{
			if (AlmostEqual(extension, 0))
			{
				return new Algorithms.Geometry.LineSegment(start, end);
			}
			if (AlmostEqual(start.Y, end.Y))
			{
				double minX = System.Math.Min(start.X, end.X);
				double maxX = System.Math.Max(start.X, end.X);
				return new Algorithms.Geometry.LineSegment(new Algorithms.Geometry.Point2D(minX - extension, start.Y), new Algorithms.Geometry.Point2D(maxX + extension, start.Y));
			}
			double minY = System.Math.Min(start.Y, end.Y);
			double maxY = System.Math.Max(start.Y, end.Y);
			return new Algorithms.Geometry.LineSegment(new Algorithms.Geometry.Point2D(start.X, minY - extension), new Algorithms.Geometry.Point2D(start.X, maxY + extension));
		}
		
		/// <summary>
		/// Returns null when first.a(second) is false. Otherwise it solves for the parameter along
		/// first at which the two lines meet. With first (0,0)-(10,0) and second (4,-5)-(4,5), det
		/// = -100 and scale = -40/-100 = 0.4, giving the point (4,0).
		/// </summary>
		internal static Util.Geom.AbstractPoint IntersectSegments(SegmentD first, SegmentD second, bool includeEnds)
		{
			if (!first.a(second))
				return null;
			
			double rX0 = first.c() - first.a();
			double rY0 = first.g() - first.e();
			double rX1 = second.c() - second.a();
			double rY1 = second.g() - second.e();
			
			double det = rX1 * rY0 - rY1 * rX0;
			// A zero determinant means parallel or collinear lines, which give no single crossing
			// point.
			if (det == 0)
				return null;
			
			double scale = (rX1 * (second.e() - first.e()) + rY1 * (first.a() - second.a())) / det;
			// Only first's endpoints are excluded, at scale near 0 or 1; where the point lies
			// along second is not checked here.
			if (!includeEnds)
			{
				if (AlmostEqual(scale, 0))
				{
					return null;
				}
				if (AlmostEqual(scale, 1))
				{
					return null;
				}
			}
			
			return new Util.Geom.AbstractPoint.Double(first.a() + scale * rX0, first.e() + scale * rY0);
		}
		
		/// <summary>
		/// Returns the coordinate along an orthogonal segment of each crossing with the
		/// perpendicular orthogonal lines, in the iteration order of lines. A non-orthogonal
		/// segment gets an empty array.
		/// </summary>
		internal static double[] GetCrossingPositions(SegmentD segment, Util.ICollection lines)
		{
			bool sameY = segment.e() == segment.g();
			bool sameX = segment.a() == segment.c();
			
			if (!sameY && !sameX)
			{
				return new double[0];
			}
			
			Util.IList coordinates = new ObjectList();
			Util.IIterator cursor = lines.GetIterator();

            while (cursor.HasNext)
            {
                SegmentD line = (SegmentD)cursor.Next();
                bool lineHorizontal = line.e() == line.g();
                bool lineVertical = line.a() == line.c();
                if (!lineHorizontal && !lineVertical)
                    continue;
                if (sameY && lineHorizontal) // parallel
                    continue;
                if (sameX && lineVertical) // parallel
                    continue;

                Util.Geom.AbstractPoint intersectionPoint = IntersectSegments(line, segment, true);
                if (intersectionPoint == null)
                    continue;

                // For a horizontal segment the crossing's X is stored, otherwise its Y.
                coordinates.Add(GetPointCoordinate(intersectionPoint, sameY));
            }
            return ToDoubleArray(coordinates);
		}

		/// <summary>
		/// Indices: 0 is the side at box.Y, 1 the side at X+Width, 2 the side at Y+Height and 3 the
		/// side at box.X. Each runs toward increasing coordinates, which matches NextPositions by
		/// index.
		/// </summary>
		internal static SegmentD[] GetRectangleSides(NodeBox box)
		{
			Algorithms.Geometry.Point2D nw = new Algorithms.Geometry.Point2D(box.X, box.Y);
			Algorithms.Geometry.Point2D ne = new Algorithms.Geometry.Point2D(box.X + box.Width, box.Y);
			Algorithms.Geometry.Point2D se = new Algorithms.Geometry.Point2D(box.X + box.Width, box.Y + box.Height);
			Algorithms.Geometry.Point2D sw = new Algorithms.Geometry.Point2D(box.X, box.Y + box.Height);

			SegmentD[] result = new SegmentD[4];
			result[0] = new SegmentD(nw, ne);
			result[1] = new SegmentD(ne, se);
			result[2] = new SegmentD(sw, se);
			result[3] = new SegmentD(nw, sw);
			return result;
		}
		
		/// <summary>
		/// Returns end when the line is no longer than distance. Otherwise the start-to-end vector
		/// is scaled by (length − distance)/length, e.g. 0.6 for length 10 and distance 4, and
		/// combined with end through mbrlotg.Add.
		/// </summary>
		internal static Algorithms.Geometry.Point2D ShortenLine(Algorithms.Geometry.Point2D start, Algorithms.Geometry.Point2D end, double distance)
		{
			Algorithms.Geometry.mbrlotg mbv = new Algorithms.Geometry.mbrlotg(start, end);
			if (mbv.Length() <= distance)
				return end;
			mbv.Scale((mbv.Length() - distance) / mbv.Length());
			return Algorithms.Geometry.mbrlotg.Add(end, mbv);
		}
		
		internal static double RoundToGrid(double value, int origin, int offset)
		{
			return RoundToGridCore(value, origin, offset, null);
		}
		
		internal static double RoundToGridSigned(double value, int origin, int offset, bool roundUp)
		{
			return RoundToGridCore(value, origin, offset, roundUp);
		}
		
		// return: grid point next to the value
		// param origin: first (smallest) coordinate of the grid
		// param offset: gap between two adjacent grid points
		// param roundUp: round up, round down, or round to the nearest grid point if null
		private static double RoundToGridCore(double value, int origin, int offset, bool? roundUp)
		{
			double originD = origin;
			double offsetD = offset;
			double floorCoord = System.Math.Floor((value - originD) / offsetD);
			// The grid point is rounded to a whole number by adding 0.5 before Math.Floor.
			double roundCoord = System.Math.Floor(0.5 + floorCoord * offsetD + originD);
			if (AlmostEqual(value, roundCoord))
			{
				return roundCoord;
			}
			if (!roundUp.HasValue)
			{
				if (System.Math.Abs(value - roundCoord) < 0.5 * offsetD)
				{
					return roundCoord;
				}
				return roundCoord + offsetD;
			}
			if (roundUp.Value)
			{
				return roundCoord + offsetD;
			}
			return roundCoord;
		}

        /// <summary>
        /// Takes the nearest grid point and moves it one step into [min, max]; NaN means no grid
        /// point fits. With offset 10, value 21 and range 22..38 it gives 30; with value 25 and
        /// range 22..28, 30 drops to 20, which is still below 22, so NaN.
        /// </summary>
        internal static double SnapToGridRange(double value, int origin, int offset, double min, double max)
        {
            double result = RoundToGrid(value, origin, offset);
            if (result < min)
                result += offset;
            if (result > max)
                result -= offset;
            if (result < min)
                return double.NaN;
            
            return result;
        }
		
		/// <summary>
		/// true selects X and false selects Y, as GetCoordinate does for Point2D.
		/// </summary>
		internal static double GetPointCoordinate(Util.Geom.AbstractPoint point, bool horizontal)
		{
			return (horizontal)?point.X:point.Y;
		}
		
		internal static double GetCoordinate(Algorithms.Geometry.Point2D point, bool horizontal)
		{
			return (horizontal)?point.X:point.Y;
		}
		
		/// <summary>
		/// The array has exactly values.Count entries, filled in iteration order.
		/// </summary>
		internal static double[] ToDoubleArray(Util.ICollection values)
		{
			double[] result = new double[values.Count];
			int i = 0;
			Util.IIterator cursor = values.GetIterator();
			while (cursor.HasNext)
			{
				result[i] = ConvertUtil.f((System.IConvertible) cursor.Next());
				i++;
			}
			return result;
		}
		
		/// <summary> Connection point of a bus at a node, identified by a group id. </summary>
		internal class BusPort
		{
			/// <summary>
			/// A port is shared by all bus edges that meet its node with the same group id (key).
			/// </summary>
			private readonly Algorithms.Node node;
			private readonly System.Object key;
			private readonly Algorithms.EdgeList incomingEdges;
			private readonly Algorithms.EdgeList outgoingEdges;
			internal readonly Algorithms.EdgeList routedEdges;
			internal Util.ICollection segments;
			/// <summary>
			/// Null until a Fixed edge ends at this port; Bus.ResetEntries clears it again.
			/// </summary>
			internal Algorithms.Geometry.Point2D location;

			internal BusPort(Algorithms.Node node, System.Object key)
			{
				this.node = node;
				this.key = key;
				this.routedEdges = new Algorithms.EdgeList();
				this.segments = null;
				this.location = null;
				this.incomingEdges = new Algorithms.EdgeList();
				this.outgoingEdges = new Algorithms.EdgeList();
			}

			internal virtual System.Object GetKey()
			{
				return this.key;
			}

			internal virtual Algorithms.Node GetNode()
			{
				return this.node;
			}

			internal virtual Algorithms.EdgeList GetRoutedEdges()
			{
				return this.routedEdges;
			}

			internal virtual Util.ICollection GetSegments()
			{
				return this.segments;
			}

			internal virtual Algorithms.Geometry.Point2D GetLocation2()
			{
				return this.location;
			}

			internal virtual void SetLocation(Algorithms.Geometry.Point2D location)
			{
				this.location = location;
			}

			internal virtual Algorithms.catmolopqhi GetIncomingEdges()
			{
				return this.incomingEdges.Edges();
			}

			internal virtual Algorithms.catmolopqhi GetOutgoingEdges()
			{
				return this.outgoingEdges.Edges();
			}

			internal virtual Algorithms.EdgeList GetOutgoingEdgeList()
			{
				return this.outgoingEdges;
			}

			internal virtual Algorithms.Edge GetFirstOutgoingEdge()
			{
				return this.outgoingEdges.ljqfhgaki();
			}

			internal virtual void SortEdges(System.Collections.IComparer comparer)
			{
				this.incomingEdges.Sort(comparer);
				this.outgoingEdges.Sort(comparer);
			}

			/// <summary>
			/// The edge goes into both lists, but the returned cell belongs only to the outgoing
			/// list, so RemoveEdge shrinks outgoingEdges while incomingEdges keeps every edge.
			/// </summary>
			internal virtual Algorithms.LinkedNode AddEdge(Algorithms.Edge edge)
			{
				this.incomingEdges.Add(edge);
				return this.outgoingEdges.AddLast(edge);
			}

			internal virtual void RemoveEdge(Algorithms.LinkedNode cell)
			{
				this.outgoingEdges.RemoveCell(cell);
			}

			/// <summary>
			/// True when every incoming edge, rounded to three digits, has the same point from
			/// graph.qhnipfhnthllolqhk as the first one; Bus.AddEndpoint uses that same accessor
			/// for target locations.
			/// </summary>
			internal virtual bool HasUniformPath()
			{
				LayoutGraph graph = (LayoutGraph)this.node.Graph;
				Algorithms.Geometry.Point2D pos = BusRouter.RoundPoint(graph.qhnipfhnthllolqhk(this.incomingEdges.ljqfhgaki()));
				for (Algorithms.catmolopqhi cursor = this.incomingEdges.Edges(); cursor.Ok; cursor.Next())
				{
					Algorithms.Geometry.Point2D newPos = BusRouter.RoundPoint(graph.qhnipfhnthllolqhk(cursor.Edge));
					if (!pos.Equals(newPos))
						return false;
				}
				return true;
			}

			public override System.String ToString()
			{
				return "[node=" + this.node + " id=" + this.key + "]";
			}
		}
		
		/// <summary> A bus: the edges with the same bus id together with their nodes and ports. </summary>
		internal class Bus : System.IComparable
		{
			private readonly LayoutGraph graph;
			private readonly System.Object busId;
			/// <summary>
			/// Sum of the converted X and Y of each node added, counted once per node; CompareTo
			/// uses it as a tie-breaker.
			/// </summary>
			private long locationSum;
			private readonly Algorithms.EdgeList edges;
			/// <summary>
			/// Edges whose descriptor is Fixed; their paths are taken as given and must be
			/// orthogonal.
			/// </summary>
			internal readonly Algorithms.EdgeList activeEdges;
			/// <summary>
			/// Edges whose descriptor is not Fixed; GetFixedEdges returns this list.
			/// </summary>
			private readonly Algorithms.EdgeList pendingEdges;
			private readonly Algorithms.NodeList nodes;
			/// <summary>
			/// Maps each bus node to a BusMap from group id to BusPort; a null entry means the node
			/// is not in the bus.
			/// </summary>
			private readonly Algorithms.INodeMap nodePorts;
			private readonly Algorithms.INodeMap nodeCounts;
			/// <summary>
			/// sourcePorts and targetPorts give each edge's port at its source and target;
			/// ContainsEdge relies on sourcePorts.
			/// </summary>
			private readonly Algorithms.IEdgeMap sourcePorts;
			private readonly Algorithms.IEdgeMap targetPorts;
			private readonly Algorithms.DoublyLinkedList ports;
			/// <summary>
			/// Ports with no fixed location yet; DoLayout skips a bus when this is empty.
			/// </summary>
			private readonly SnapshotList movablePorts;

			internal Bus(LayoutGraph graph, System.Object busId)
			{
                this.graph = graph;
                this.busId = busId;
                locationSum = 0;
                edges = new Algorithms.EdgeList();
                activeEdges = new Algorithms.EdgeList();
                pendingEdges = new Algorithms.EdgeList();
                nodes = new Algorithms.NodeList();
                nodePorts = Algorithms.Util.MapFactory.tomgbtboqdskobodhcc();
                nodeCounts = Algorithms.Util.MapFactory.tomgbtboqdskobodhcc();
                sourcePorts = Algorithms.Util.MapFactory.ljhoirlirpbgbomjnsm();
                targetPorts = Algorithms.Util.MapFactory.ljhoirlirpbgbomjnsm();
                movablePorts = new SnapshotList();
                ports = new Algorithms.DoublyLinkedList();
            }

            /// <summary>
            /// Throws on a duplicate edge. It then registers the source endpoint before the target,
            /// so a self-loop uses the target's settings last.
            /// </summary>
            internal virtual void AddEdge(Algorithms.Edge edge, BusDescriptor descriptor)
            {
                if (ContainsEdge(edge))
                {
                    throw new System.ArgumentException("Edge is already part of this bus: " + edge);
                }
                edges.Add(edge);

                if (!(descriptor.Fixed))
                    pendingEdges.Add(edge);
                else
                    activeEdges.Add(edge);

                AddEndpoint(edge, descriptor, true);

                AddEndpoint(edge, descriptor, false);
            }

            private void AddEndpoint(Algorithms.Edge edge, BusDescriptor descriptor, bool atSource)
            {
                Algorithms.Node node = (atSource) ? edge.Source : edge.Target;

                object identifier = (atSource) ? descriptor.SourceGroupId : descriptor.TargetGroupId;

                // Must come before GetEntry, which would dereference a missing node map.
                this.AddNode(node);

                BusPort port = this.GetEntry(node, identifier);
                if (port == null)
                {
                    port = new BusPort(node, identifier);
                    ((Util.DataMap) nodePorts.Get(node)).Put(identifier, port);
                    ports.Add(port);
                    movablePorts.Add(port);
                }

                // A Fixed edge pins its port: the port leaves the movable list and takes the
                // rounded location of the edge's end at this side. When several Fixed edges share
                // the port, the last one sets it.
                if (descriptor.Fixed)
                {
                    movablePorts.Remove(port);
                    port.location = (atSource)
                        ? BusRouter.RoundPoint(graph.oseimpqprtkiionla(edge))
                        : BusRouter.RoundPoint(graph.qhnipfhnthllolqhk(edge));
                }

                Algorithms.IEdgeMap incidentEdges = (atSource) ? sourcePorts : this.targetPorts;
                incidentEdges.Set(edge, port);

                port.routedEdges.Add(edge);

                Util.ICollection neighborLists = EdgePathCollector.a((Algorithms.Graph) graph, edge, atSource);
                neighborLists = EdgePathCollector.a(graph, edge, neighborLists, atSource);

                // The port's segments are replaced only when a non-empty collection comes back, so
                // an earlier non-empty result is kept otherwise.
                if (neighborLists == null)
                    return;
                if (!neighborLists.Empty)
                    port.segments = neighborLists;
            }

            private void AddNode(Algorithms.Node node)
            {
                // Throws for a node not in the bus's graph. A repeated node returns early, so it
                // is counted once in nodes and locationSum.
                if (!(graph.Contains(node)))
                {
                    throw new System.ArgumentException("This graph does not contain the node " + node.ToString());
                }
                if (ContainsNode(node))
                {
                    return ;
                }
                this.nodes.Add(node);
                this.nodePorts.Set(node, new BusMap());

                Algorithms.Geometry.Point2D position = ((LayoutGraph) node.Graph).GetLocation(node);
                this.locationSum += ConvertUtil.c(position.X) + ConvertUtil.c(position.Y);
            }

            /// <summary>
            /// Treats the bus as fully movable: all Fixed edges become pending, every port loses
            /// its location and goes back into the movable list.
            /// </summary>
            internal void ResetEntries()
            {
                this.pendingEdges.AddAll((Util.ICollection) this.activeEdges);
                this.activeEdges.Clear();
                
                Algorithms.keinrga cursor = ports.Cursor();
                while (cursor.Ok)
                {
                    BusPort port = (BusPort) cursor.Current;
                    port.SetLocation(null);
                    this.movablePorts.Add(port);
                    cursor.Next();
                }
            }

            internal virtual void SetNodeCounts(Algorithms.Node node, SlotCounts counts)
            {
                this.nodeCounts.Set(node, counts);
            }

            internal virtual Algorithms.INodeMap GetNodeCounts()
            {
                return this.nodeCounts;
            }

            internal virtual bool ContainsEdge(Algorithms.Edge edge)
            {
                return !(this.sourcePorts.Get(edge) == null);
            }

            internal virtual bool ContainsNode(Algorithms.Node node)
			{
				return !(this.nodePorts.Get(node) == null);
			}
			
			/// <summary>
			/// The node must belong to the bus; otherwise the map lookup is null and the call
			/// throws NullReferenceException, as does GetEntry.
			/// </summary>
			internal virtual Util.ICollection GetEntries(Algorithms.Node node)
			{
				return ((Util.DataMap) this.nodePorts.Get(node)).Values();
			}
			
			internal virtual BusPort GetEntry(Algorithms.Node node, System.Object key)
			{
				return (BusPort) ((Util.DataMap) this.nodePorts.Get(node)).Get(key);
			}
			
			internal virtual BusPort GetEdgeEntry(Algorithms.Edge edge)
			{
				return (BusPort) this.sourcePorts.Get(edge);
			}
			
			internal virtual BusPort GetReverseEdgeEntry(Algorithms.Edge edge)
			{
				return (BusPort) this.targetPorts.Get(edge);
			}

            internal virtual System.Object GetBusId()
            {
                return this.busId;
            }
			
			internal virtual LayoutGraph GetGraph()
			{
				return graph;
			}

			internal virtual Algorithms.catmolopqhi GetEdges()
			{
				return edges.Edges();
			}
			
			internal virtual Algorithms.catmolopqhi GetActiveEdges()
			{
				return activeEdges.Edges();
			}
			
			internal virtual Algorithms.catmolopqhi GetFixedEdges()
			{
				return pendingEdges.Edges();
			}
			
			internal virtual Algorithms.INodeCursor GetNodes()
			{
				return nodes.Nodes();
			}
			
			internal virtual Util.ICollection GetEntryList()
			{
				return PortCandidateSource.a((Util.ICollection) this.ports);
			}

			internal virtual Util.ICollection GetMovableEntries()
			{
				return PortCandidateSource.a((Util.ICollection) movablePorts);
			}
			
			/// <summary>
			/// Buses with more nodes sort first, because node counts are compared with the operands
			/// reversed. Ties go to the smaller locationSum, e.g. 100 before 250.
			/// </summary>
			public virtual int CompareTo(System.Object o)
			{
				Bus otherStructure = (Bus) o;
				
				// Nodes first !
				int diff = Algorithms.Util.SortHelper.Compare(otherStructure.nodes.Count, this.nodes.Count);
				if (diff != 0)
					return diff;
				if (this.locationSum < otherStructure.locationSum)
					return - 1;
				if (this.locationSum != otherStructure.locationSum)
					return 1;
				return 0;
			}
			
			public override System.String ToString()
			{
				return "[n=" + this.nodes.Count + " e=" + this.edges.Count + " movable=" + this.movablePorts.Count + "]";
			}
		}

        /// <summary>Chain of collinear edges in a routing graph.</summary>
        internal class BusChain
        {
            private readonly Algorithms.Node firstNode;
            private readonly Algorithms.Node lastNode;
            private readonly double length;
            private readonly Algorithms.EdgeList edges;

            /// <summary>Follows the horizontal or vertical grid line through the given node in increasing
            /// coordinate direction and returns the chain of edges found.</summary>
            internal static BusChain FindChain(LayoutGraph graph, Algorithms.Node start, bool horizontal)
            {
                Algorithms.EdgeList path = new Algorithms.EdgeList();
                Algorithms.Node current = start;
                // Only the first matching edge at each node is followed, in the node's edge cursor
                // order.
                Algorithms.Edge next = FindNextEdge(graph, current, horizontal);
                while (next != null)
                {
                    current = next.GetOpposite(current);
                    path.Add(next);
                    next = FindNextEdge(graph, current, horizontal);
                }
                if (path.Empty)
                {
                    return new BusChain();
                }
                
                // The length is the straight distance between the first and last node, not a sum
                // over the edges.
                return new BusChain(path, start, current,
                              graph.pilmnjrqq(start).DistanceTo(graph.pilmnjrqq(current)));
            }

            /// <summary>finds a successive edge on the horizontal or vertical grid line through
            /// the given node </summary>
            private static Algorithms.Edge FindNextEdge(LayoutGraph graph, Algorithms.Node node, bool horizontal)
            {
                Algorithms.Geometry.Point2D position = graph.pilmnjrqq(node);
                Algorithms.catmolopqhi cursor = node.CreateEdgeCursor();
                while (cursor.Ok)
                {
                    Algorithms.Geometry.Point2D pointOpposite = graph.pilmnjrqq(cursor.Edge.GetOpposite(node));
                    if ((horizontal)
                        ? (BusRouter.AlmostEqual(position.Y, pointOpposite.Y) && position.X < pointOpposite.X)
                        : (BusRouter.AlmostEqual(position.X, pointOpposite.X) && position.Y < pointOpposite.Y))
                    {
                        return cursor.Edge;
                    }
                    cursor.Next();
                }
                return null;
            }

            private BusChain()
            {
                this.edges = new Algorithms.EdgeList();
                this.firstNode = null;
                this.lastNode = null;
                // Negative infinity marks the empty chain, so it is shorter than any real one.
                this.length = System.Double.NegativeInfinity;
            }

            private BusChain(Algorithms.EdgeList edges, Algorithms.Node firstNode, Algorithms.Node lastNode, double length)
            {
                this.edges = edges;
                this.firstNode = firstNode;
                this.lastNode = lastNode;
                this.length = length;
            }

            internal virtual Algorithms.EdgeList GetEdges()
            {
                return this.edges;
            }

            internal virtual Algorithms.Node GetFirstNode()
            {
                return this.firstNode;
            }

            internal virtual Algorithms.Node GetLastNode()
            {
                return this.lastNode;
            }

            internal virtual double GetLength()
            {
                return this.length;
            }

            public override System.String ToString()
            {
                return "[first=" + this.firstNode + " last=" + this.lastNode + " length=" + this.length + "]";
            }
        }
		
		/// <summary>Computes the connection slots of bus nodes on the sides of the nodes.</summary>
		internal class SlotAssigner
		{
			/// <summary>
			/// When true, slots are placed from the middle outward and interval shares are made
			/// odd; set through "CenterPC".
			/// </summary>
			internal bool distributeEvenly;
			internal int maxSlots;
			internal int spacingFactor;
			private readonly BusRouter owner;

			internal SlotAssigner(BusRouter owner)
			{
                this.owner = owner;
                distributeEvenly = true;
                maxSlots = 20;

				this.spacingFactor = 3;
			}
			
			
			/// <summary>
			/// For each bus node, the number of ports there decides whether slots are generated:
			/// with more than one port the node gets slotCount = ports × spacingFactor, e.g. 2 × 3
			/// = 6. Every node gets a SlotCounts stored on the bus, possibly empty.
			/// </summary>
			internal virtual void AssignSlots(Bus bus)
			{
				Algorithms.IDataAccessor nodeInfos = bus.GetGraph().ibgjntbabpkspnk(SlotCounts.NodeDpKey);
				Algorithms.INodeCursor nodes = bus.GetNodes();
				
                while (nodes.Ok)
                {
                    Algorithms.Node current = nodes.Node;
                    int splits = bus.GetEntries(nodes.Node).Count;
                    int directions = 0;
                    SlotCounts restrictions = new SlotCounts();
                    if (nodeInfos != null && nodeInfos.Get(current) != null)
                    {
                        SlotCounts neighbor = (SlotCounts)nodeInfos.Get(current);
                        Util.IIterator restrictions_Enumeration = neighbor.Entries;
                        while (restrictions_Enumeration.HasNext)
                        {
                            rsifagflsroka restriction = ((SlotCounts.cdsdjf)restrictions_Enumeration.Next()).rsifagflsroka;
                            // Non-fixed given restrictions at a multi-port node only add their
                            // direction bits to the mask; all other given restrictions are copied
                            // unchanged into the result.
                            if (!restriction.Fixed && splits > 1)
                                directions |= (int) restriction.Direction;
                            else
                                restrictions.Add(restriction, 1);
                        }
                    }
                    else
                    {
                        // no candidates given: all sides are allowed
                        directions = 255;
                    }
                    if (splits > 1)
                    {
                        this.AssignSlotsAtNode(bus.GetGraph(), current, splits * this.spacingFactor, directions, restrictions);
                    }
                    bus.SetNodeCounts(current, restrictions);
                    
                    nodes.Next();
                }
			}
			
			/// <summary>
			/// Collects the orthogonal end segments of the edges at the node and, for each side
			/// allowed by the mask, places slots between the points where those segments cross the
			/// side, adding one restriction per slot.
			/// </summary>
			internal virtual void AssignSlotsAtNode(LayoutGraph graph, Algorithms.Node node, int slotCount, int directionMask, SlotCounts result)
			{
				Util.IList endSegments = new ObjectList();
				for (Algorithms.Edge edge = node.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
				{
					SegmentD segment = BusRouter.GetEndSegment(graph.GetPath(edge).ToArray(), true);
					if (segment != null)
					{
						endSegments.Add(BusRouter.RoundSegment(segment));
					}
				}
				for (Algorithms.Edge edge = node.FirstInEdge; edge != null; edge = edge.NextInEdge)
				{
					SegmentD segment = BusRouter.GetEndSegment(graph.GetPath(edge).ToArray(), false);
					if (segment != null)
					{
						endSegments.Add(BusRouter.RoundSegment(segment));
					}
				}

                NodeBox nodeBounds = graph.bmkfmoraoiatd(node);
                Algorithms.Geometry.Point2D actualLocation = graph.pilmnjrqq(node);
                SegmentD[] sides = BusRouter.GetRectangleSides(nodeBounds);
                for (int i = 0; i < sides.Length; i++)
                {
                    if ((BusRouter.NextPositions[i] & directionMask) == 0)
                        continue;
                    SegmentD side = BusRouter.RoundSegment(sides[i]);
                    // cross is true for a side whose two endpoint coordinates from e() and g() are
                    // equal, the same horizontal test GetCrossingPositions applies.
                    bool cross = (side.e() == side.g());
                    double fixedLocation = BusRouter.GetCoordinate(side.f(), !cross) - BusRouter.GetCoordinate(actualLocation, !cross);
                    double crossLocation = BusRouter.RoundPrecise(BusRouter.GetCoordinate(side.f(), cross));
                    double to = BusRouter.RoundPrecise(BusRouter.GetCoordinate(side.b(), cross));
                    // Makes the cost grow with the distance from the node point along the side:
                    // for a side 40 long and an offset of 10 the cost is 0.2 + 0.005 × 10 = 0.25.
                    double extension = 0.2 / (to - crossLocation);
                    double[] crossings = BusRouter.GetCrossingPositions(side, endSegments);
                    Util.ICollection available = this.DistributeSlots(slotCount, crossings, crossLocation, to, cross);
                    Util.IIterator is_Renamed = available.GetIterator();
                    while (is_Renamed.HasNext)
                    {
                        double offset = ConvertUtil.f((System.IConvertible) is_Renamed.Next()) - BusRouter.GetCoordinate(actualLocation, cross);
                        double cost = extension * System.Math.Abs(offset) + 0.2;
                        if (cross)
                        {
                            // The arguments swap with the side's orientation, so the slot offset
                            // always lands in the coordinate that runs along the side.
                            result.Add(rsifagflsroka.Create(offset, fixedLocation, (bfbjaisotglid) BusRouter.NextPositions[i], cost), 1);
                        }
                        else
                        {
                            result.Add(rsifagflsroka.Create(fixedLocation, offset, (bfbjaisotglid) BusRouter.NextPositions[i], cost), 1);
                        }
                    }
                }
            }
			
			/// <summary>
			/// Splits the slots of one side among the intervals between crossings, in proportion to
			/// how many slots each interval can hold, and keeps MinimumDistanceToEdge clear of each
			/// crossing.
			/// </summary>
			private ObjectList DistributeSlots(int count, double[] crossings, double start, double end, bool horizontal)
			{
				int[] edgesAtBendPoint = this.CountSlotsPerInterval(crossings, start, end, horizontal);
				
				int edgesAtEndpoint = 0;
				for (int i = 0; i < edgesAtBendPoint.Length; i++)
					edgesAtEndpoint += edgesAtBendPoint[i];
				
				// The total is capped by the capacity of all intervals, by maxSlots and by the
				// request, e.g. min(6, 20, 6) = 6.
				int size = System.Math.Min(edgesAtEndpoint, System.Math.Min(maxSlots, count));
                ObjectList result = new ObjectList(size);
                double reach = start;

                for (int i = 0; i < crossings.Length && edgesAtEndpoint > 0; i++)
                {
                    double ca = crossings[i];
                    // Each interval gets the ceiling of its share of what remains. With size 6 and
                    // capacities [2,4] the first gets ceil(12/6) = 2, raised to 3 when
                    // distributing evenly so a middle slot has a partner on each side.
                    int availableLines = ConvertUtil.a(System.Math.Ceiling((double)(size * edgesAtBendPoint[i]) / (double)edgesAtEndpoint));
                    if (distributeEvenly && (availableLines & 1) == 0)
                    {
                        availableLines++;
                    }
                    Util.ICollection available = this.ComputeSlotPositions(availableLines, reach, ca - owner.MinimumDistanceToEdge, horizontal);
                    result.AddAll(available);
                    size -= available.Count;
                    edgesAtEndpoint -= edgesAtBendPoint[i];
                    reach = ca + owner.MinimumDistanceToEdge;
                }
                result.AddAll(this.ComputeSlotPositions(size, reach, end, horizontal));
                return result;
			}

			/// <summary>
			/// Returns an empty list for an inverted range or a non-positive count. Without grid
			/// routing the range is first widened to one decimal.
			/// </summary>
			internal virtual ObjectList ComputeSlotPositions(int count, double start, double end, bool horizontal)
			{
				if (end < start || count <= 0)
					return new ObjectList(1);
                ObjectList result = new ObjectList(count);

                if (!owner.GridRouting)
                {
                    double jam = BusRouter.RoundFloor(start);
                    double jam2 = BusRouter.RoundCeil(end);

                    if (distributeEvenly)
                    {
                        // start in the middle and alternate to both sides
                        double rangeMiddle = 0.5 * (jam + jam2);
                        result.Add(BusRouter.RoundNearest(rangeMiddle));
                        // Evenly, from 0 to 40 with count 3 and edge distance 5: the middle is 20,
                        // the step is max(13, 5) = 13, giving 20, 33, 7. Steps stop once they pass
                        // half the range.
                        double leftDistance = System.Math.Max(System.Math.Floor((jam2 - jam) / count), (double)owner.MinimumDistanceToEdge);
                        double halfRange = 0.5 * (jam2 - jam);
                        for (double reach = leftDistance; result.Count < count && reach <= halfRange; reach += leftDistance)
                        {
                            result.Add(BusRouter.RoundNearest(rangeMiddle + reach));
                            if (result.Count < count)
                            {
                                result.Add(BusRouter.RoundNearest(rangeMiddle - reach));
                            }
                        }
                        return result;
                    }

                    // Otherwise from 0 to 40 with count 4: spacing floor(40/3) = 13 and remainder
                    // 1, so positions start at 0.5, giving 0.5, 13.5, 26.5, 39.5.
                    double spacing = (count == 1)
                        ? owner.MinimumDistanceToEdge
                        : System.Math.Max(System.Math.Floor((jam2 - jam) / (count - 1)), (double)owner.MinimumDistanceToEdge);
                    double margin = BusRouter.RoundNearest((jam2 - jam) % spacing);
                    for (double proximity = jam + 0.5 * margin; result.Count < count && proximity <= jam2; proximity += spacing)
                    {
                        result.Add(BusRouter.RoundNearest(proximity));
                    }
                    return result;
                }

                // With grid routing, positions come only from grid points inside [start, end]; the
                // step is a whole multiple of GridSpacing, spreading the slots over the available
                // grid lines.
                double originValue = horizontal ? owner.router.GridOrigin.X : owner.router.GridOrigin.Y;
                int origin = ConvertUtil.a(originValue);
                double[] range = this.GetGridRange(start, end, horizontal);
                double finite = range[0];
                double infinite = range[1];
                double finite2 = range[2];
                if (finite2 < infinite)
                {
                    return result;
                }

                int availableLines = this.CountSlots(start, end, horizontal);

                if (!distributeEvenly)
                {
                    double step = (count == 1)
                        ? finite
                        : finite * System.Math.Max(1d, System.Math.Floor((double)(availableLines - 1) / (double)(count - 1)));
                    for (double proximity = infinite; result.Count < count && proximity <= finite2; proximity += step)
                    {
                        result.Add(System.Math.Floor(proximity + 0.5));
                    }
                    return result;
                }

                // Evenly, the grid point nearest the middle of the range is placed first; if none
                // fits, the list stays empty.
                double originX = BusRouter.SnapToGridRange(0.5 * (start + end), origin, owner.GridSpacing, infinite, finite2);
                if (double.IsNaN(originX))
                {
                    return result;
                }
                result.Add(originX);

                double routerGridSpace = (count == 1)
                    ? finite
                    : finite * System.Math.Max(1d, System.Math.Floor(System.Math.Floor(0.5 * (availableLines - 1)) / System.Math.Ceiling(0.5 * (count - 1))));

                // Adds points below and above the middle alternately and stops once the count is
                // reached or both directions have left the range.
                for (int i = 1; result.Count < count; i++)
                {
                    double below = originX - routerGridSpace * i;
                    if (start <= below)
                    {
                        result.Add(System.Math.Floor(below + 0.5));
                    }
                    double above = originX + routerGridSpace * i;
                    if (above <= end && result.Count < count)
                    {
                        result.Add(System.Math.Floor(above + 0.5));
                    }
                    if (below < start && end < above)
                    {
                        break;
                    }
                }

                return result;
			}

			/// <summary>
			/// Returns one capacity per interval, crossings.Length + 1 in all. For 0..40 with a
			/// crossing at 20 and edge distance 5 (no grid, not even), the intervals 0..15 and
			/// 25..40 each hold 4.
			/// </summary>
			internal virtual int[] CountSlotsPerInterval(double[] crossings, double start, double end, bool horizontal)
			{
				double gap = System.Math.Max((double)owner.MinimumDistanceToEdge, 1d);
				int[] counts = new int[crossings.Length + 1];
				double reach = start;
				for (int i = 0; i < crossings.Length; i++)
				{
					double crossing = crossings[i];
					counts[i] += this.CountSlots(reach, crossing - gap, horizontal);
					reach = crossing + gap;
				}
				counts[counts.Length - 1] += this.CountSlots(reach, end, horizontal);
				return counts;
			}
			
			/// <summary>Returns the number of lines that fit between the two coordinates.</summary>
			internal virtual int CountSlots(double start, double end, bool horizontal)
			{
				if (end < start)
					return 0;
                if (!(owner.GridRouting))
                {
                    if (!distributeEvenly)
                    {
                        return 1 + ConvertUtil.a(System.Math.Floor((end - start) / owner.MinimumDistanceToEdge));
                    }
                    return 1 + 2 * ConvertUtil.a(System.Math.Floor(0.5 * (end - start) / owner.MinimumDistanceToEdge));
                }
                
                // On the grid, capacity counts grid points at multiples of the step between the
                // first and last grid point; evenly, points are counted on each side of the
                // snapped middle, and 0 when no middle fits.
                double[] grid = this.GetGridRange(start, end, horizontal);
                double offset = grid[0];
                double origin = grid[1];
                double range = grid[2];
                if (range < origin)
                    return 0;

                if (!distributeEvenly)
                {
                    return 1 + ConvertUtil.a(System.Math.Floor((range - origin) / offset));
                }
               
                double gridOrigin = horizontal ? owner.router.GridOrigin.X : owner.router.GridOrigin.Y;
                
                double displacement = BusRouter.SnapToGridRange(0.5 * (start + end), ConvertUtil.a(gridOrigin), owner.GridSpacing, origin, range);

                if (!(double.IsNaN(displacement)))
                {
                    return 1 + ConvertUtil.a(System.Math.Floor((range - displacement) / offset)) +
                           ConvertUtil.a(System.Math.Floor((displacement - origin) / offset));
                }
                return 0;
            }
			
			/// <summary>
			/// Returns the step max(1, ceil(MinimumDistanceToEdge / GridSpacing) × GridSpacing),
			/// then the first grid point at or above start and the last at or below end. With
			/// distance 5 and spacing 10 the step is 10; with distance 15 it is 20.
			/// </summary>
			private double[] GetGridRange(double start, double end, bool horizontal)
			{
				double J;
                if (horizontal)
                {
                    J = owner.router.GridOrigin.X;
                }
                else
                {
                    J = owner.router.GridOrigin.Y;
                }

				int origin = ConvertUtil.a(J);
				
				double[] result = new double[]{System.Math.Max(1d, System.Math.Ceiling((double) owner.MinimumDistanceToEdge / (double) owner.GridSpacing) * owner.GridSpacing),
				                               BusRouter.RoundToGridSigned(start, origin, owner.GridSpacing, true), BusRouter.RoundToGridSigned(end, origin, owner.GridSpacing, false)};
				return result;
			}
		}
	}
}
