/*
 * Routes edges that carry bus descriptors (registered under XlTn) so that edges of one bus share
 * trunk lines, then routes the leftover edges with a rectilinear edge router. ApplyLayout first
 * swaps the paths of selected bus edges for substitute paths and hides the edges it cannot handle.
 * It then collects the bus descriptors, splits each one into parts whose segments touch, and hides
 * all bus edges. Each descriptor is either queued for simple routing or gets port candidates from
 * cl0G and is routed through busAggregator and connectionRouter. Afterwards the queued edges go
 * through edgeRouter, hidden edges are shown again, overlaps are reduced and the saved paths are
 * put back. routingConfig is shared by edgeRouter and the accessors below, and RouteSimpleEdges
 * changes it for the length of one call.
 */
using System;

namespace qAP9
{
	/// <summary>
	/// Routes bus edges in bundles and afterwards routes the remaining simple edges orthogonally.
	/// </summary>
	public class SlTt : nAvr
	{
		/// <summary>
		/// The internal router component used to aggregate routes of bus edges.
		/// </summary>
		private readonly DA2I busAggregator;

		/// <summary>
		/// The configuration of the router that routes simple edges.
		/// </summary>
		private readonly YA7V routingConfig;

		/// <summary>
		/// The router used to route simple edges.
		/// </summary>
		private readonly mqZr edgeRouter;

		/// <summary>
		/// The internal component used to route bus connections.
		/// </summary>
		private readonly GA5V connectionRouter;

		/// <summary>
		/// Computes the trunk line distribution for bus endpoints.
		/// </summary>
		internal readonly cl0G plTZ;

		/// <summary>
		/// Whether overlapping segments are separated after routing.
		/// </summary>
		private bool reconfigure = true;

		/// <summary>
		/// Only 0 or 1 is stored, as the Qjkg setter enforces. With 0 every edge is considered;
		/// with 1 only edges the PjkK provider marks true (see WjzD and CollectDescriptors).
		/// </summary>
		private sbyte scope = 0;

		/// <summary>
		/// The key of the selection of edges that are routed in the affected-edges scope.
		/// </summary>
		private object selectionKey = MlTs;

		private int morphPhase = 0;

		/// <summary>
		/// Whether bus endpoints are grouped with a tolerance derived from the minimum distance.
		/// </summary>
		private bool useEndpointTolerance = true;

		/// <summary>
		/// Whether edges that could not be routed cause an exception.
		/// </summary>
		private bool reportAllErrors = false;

		/// <summary>
		/// Key of the per-edge PlTG provider. Edges without a descriptor under this key are not
		/// treated as bus edges.
		/// </summary>
		[NotNull]
		public static readonly phhg<PlTG> XlTn = new phhg<PlTG>(typeof(SlTt), "BusRouter", "EdgeDescriptorDpKey");

		[NotNull]
		public static readonly phhg<bool> MlTs = new phhg<bool>(typeof(SlTt), "BusRouter", "DefaultAffectedEdgesDpKey");

		/// <summary>
		/// Registered on the graph only while edgeRouter runs inside RouteSimpleEdges, marking
		/// which edges that router may touch.
		/// </summary>
		[NotNull]
		private static readonly phhg<bool> SimpleRoutingEdgeDpKey = new phhg<bool>(typeof(SlTt), "BusRouter", "SimpleRoutingEdgeDpKey");

		/// <summary>
		/// Side bits in the order of the sides that lAb4.a returns for a node layout; cl0G tests
		/// them against a side mask, where 255 sets all four.
		/// </summary>
		private static readonly int[] PortSideMasks = new int[] { 1, 4, 2, 8 };

		/// <summary>
		/// The order matters: edgeRouter wraps routingConfig, and connectionRouter receives the
		/// minimum backbone length from busAggregator, which uYHR keeps mirrored later. plTZ is
		/// created last because it reads this router's settings.
		/// </summary>
		public SlTt() : base(null)
		{
			routingConfig = xjza();
			edgeRouter = new zAN5((jAYF)new wAgH(new GAxf(routingConfig)));
			busAggregator = new SAb2(this, 100d, 2);
			connectionRouter = new GA5V(edgeRouter);
			connectionRouter.a(150d);
			connectionRouter.a(3);
			connectionRouter.b(busAggregator.c());
			plTZ = new cl0G(this);
		}

		/// <summary>
		/// Virtual factory for the simple-edge router configuration. AllowRigModification starts as
		/// false and only RouteSimpleEdges(LqyC, ...) switches it on for its call.
		/// </summary>
		internal virtual YA7V xjza()
		{
			RectilinearRouter router = new RectilinearRouter();
			router.a("AllowRigModification", (object)false);
			router.a("UseEdgeRouterAsFallback", (object)true);
			router.a((nAN2)3);
			router.e(false);
			router.d(10);
			router.c(5);
			router.f(false);
			router.c(false);
			router.b(1d);
			router.d(false);
			router.a(0, 0);
			router.b(10);
			return router;
		}

		/// <summary>
		/// Collects the bus edges whose paths are temporarily replaced for routing, and hides
		/// bus edges that cannot be handled.
		/// </summary>
		private Phhn CollectAffectedEdges(LqyC graph, chOO hider, XqXT originalPaths)
		{
			Phhn result = new Phhn();
			IDataProvider descriptors = graph.ijb7(XlTn);
			// Without a descriptor provider nothing is replaced or hidden, so ApplyLayout has no
			// paths to restore.
			if (descriptors == null)
			{
				return result;
			}
			IDataProvider selection = graph.ijb7(PjkK);
			for (fqJR cursor = graph.Cjbp(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				PlTG descriptor = (PlTG)descriptors.Get(edge);
				// Only descriptors with XjIk set take part; other bus edges keep their current
				// path here.
				if (descriptor == null || !descriptor.XjIk)
				{
					continue;
				}
				if (!WjzD(edge, selection))
				{
					continue;
				}
				qqOh path = graph.njav(edge);
				// A path for which lAb4.a already holds is left unchanged and is not saved.
				if (lAb4.a(path))
				{
					continue;
				}
				if (!lAb4.b(edge, graph))
				{
					// Edges hidden here stay hidden through all bus routing and are shown again
					// only by affectedHider.xY6i at the end of ApplyLayout.
					hider.xjbP(edge);
					continue;
				}
				qqOh replacement = lAb4.d(edge, graph);
				if (replacement == null || !lAb4.a(replacement))
				{
					hider.xjbP(edge);
					continue;
				}
				// The old path is saved before the replacement is applied, so ApplyLayout can
				// restore exactly this path for each edge in the returned set.
				originalPaths.Set(edge, path);
				graph.HjaB(edge, replacement);
				result.Add(edge);
			}
			return result;
		}

		/// <summary>
		/// Scope 0 accepts every edge. In scope 1 a missing selection provider rejects every edge,
		/// and otherwise the edge's boolean value decides.
		/// </summary>
		internal virtual bool WjzD(zaldaNia.Algorithms.Edge c, IDataProvider d)
		{
			if (scope != 0)
			{
				if (d == null)
				{
					return false;
				}
				return d.GetBool(c);
			}
			return true;
		}

		public override void ApplyLayout([NotNull] LqyC graph)
		{
			Yji9(graph);

			lA2q decorator = null;
			// The decorator exists only when descriptors are present; at the end it gets
			// decorator.fjMD and the same provider is registered under XlTn again.
			IDataProvider descriptors = graph.ijb7(XlTn);
			if (descriptors != null)
			{
				decorator = new lA2q(this);
				decorator.a(graph, descriptors);
			}

			// A separate hider keeps unhandled bus edges hidden until after the saved paths are
			// restored, independent of busHider, which is released earlier.
			chOO affectedHider = new chOO(graph);
			XqXT originalPaths = uhOT.ahOd();
			Phhn affectedEdges = CollectAffectedEdges(graph, affectedHider, originalPaths);

			lAb4.CAip[] busDescriptors = SplitDescriptors(CollectDescriptors(graph), descriptors);
			chOO busHider = new chOO(graph);
			Phhn busEdges = new Phhn();
			for (int i = 0; i < busDescriptors.Length; i++)
			{
				busEdges.LqOu(busDescriptors[i].Vjew());
			}
			// All bus edges are hidden before any descriptor is routed, so each bus is routed
			// without the others present; RouteBuses and RouteSimpleEdges pass their own edges to
			// the hider again.
			busHider.xjbP(busEdges);

			Phhn simpleEdges = new Phhn();
			for (int i = 0; i < busDescriptors.Length; i++)
			{
				lAb4.CAip descriptor = busDescriptors[i];
				// Decision per descriptor: no Vjew edges means nothing to do. A single e() edge is
				// queued only when Vjew has exactly one edge. A single BjeZ node sends all Vjew
				// edges to simple routing. Any other descriptor gets trunk port candidates and a
				// bus route. For example, BjeZ with 3 nodes and e() with 4 edges takes the last
				// branch.
				if (descriptor.Vjew().lj5o == 0)
				{
					continue;
				}
				if (descriptor.e().lj5o == 1)
				{
					if (descriptor.Vjew().lj5o == 1)
					{
						simpleEdges.Add(descriptor.e().SjnK);
					}
					continue;
				}
				if (descriptor.BjeZ().lj5o == 1)
				{
					if (descriptor.Vjew().lj5o > 0)
					{
						simpleEdges.LqOu(descriptor.Vjew());
					}
				}
				else
				{
					// Port candidates have to be stored on the descriptor before RouteBuses, which
					// builds trunks from it.
					plTZ.a(descriptor);
					RouteBuses(descriptor, busHider);
				}
			}
			// Queued edges are routed in one edgeRouter run after every bus has been routed.
			RouteSimpleEdges(graph, simpleEdges, busHider);

			// All bus edges are shown again before ReduceOverlaps, so the overlap step works on
			// the complete routing.
			busHider.xY6i();
			ReduceOverlaps(graph);

			// restore the original paths of the temporarily replaced edges
			for (fqJR cursor = affectedEdges.thhs(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				qqOh path = (qqOh)originalPaths.Get(edge);
				// Restoring must happen after ReduceOverlaps, otherwise the overlap step would
				// change the saved paths back.
				graph.HjaB(edge, path);
			}
			affectedHider.xY6i();

			if (decorator != null)
			{
				decorator.fjMD(graph);
				graph.ujeh(XlTn, descriptors);
			}
			// morphPhase is reset at the end of every call.
			morphPhase = 0;
		}

		/// <summary>
		/// Splits each bus descriptor into descriptors of its connected parts.
		/// </summary>
		private static lAb4.CAip[] SplitDescriptors(lAb4.CAip[] descriptors, IDataProvider edgeDescriptors)
		{
			// Without per-edge descriptors no PlTG can be copied to split parts, so the input
			// array is used unchanged.
			if (edgeDescriptors == null)
			{
				return descriptors;
			}
			System.Collections.Generic.IList<object> result = new Lqf3();
			bool split = false;
			for (int i = 0; i < descriptors.Length; i++)
			{
				lAb4.CAip descriptor = descriptors[i];
				// Only descriptors with entries in both pAi0 and uAi6 are split; others pass
				// through as they are.
				if (descriptor.pAi0.Count <= 0 || descriptor.uAi6.Count <= 0)
				{
					result.Add(descriptor);
					continue;
				}
				mqf8.b<object>(result, SplitDescriptor(descriptor, edgeDescriptors));
				split = true;
			}
			// The original array is returned when no descriptor went through SplitDescriptor.
			if (!split)
			{
				return descriptors;
			}
			return (lAb4.CAip[])mqf8.a<object>(result, new lAb4.CAip[result.Count]);
		}

		/// <summary>
		/// Splits the specified bus descriptor into one descriptor per group of edges whose
		/// segments touch each other.
		/// </summary>
		private static System.Collections.Generic.IList<object> SplitDescriptor(lAb4.CAip descriptor, IDataProvider edgeDescriptors)
		{
			// Builds a helper graph with one node per edge of descriptor.f() and a list of every
			// path segment tagged with that node. The paths come from VlAI.VlVT with offset 0.
			qqOh segments = new qqOh();
			zaldaNia.Algorithms.Graph helperGraph = new zaldaNia.Algorithms.Graph();
			NqCc nodeToEdge = helperGraph.IjbT();
			LqyC graph = descriptor.d();
			for (fqJR cursor = descriptor.f(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				rAp6 node = helperGraph.tjbA();
				nodeToEdge.Set(node, edge);
				fhpl[] points = lAb4.a(VlAI.VlVT(graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target), 0d).Fhp9());
				for (int i = 1; i < points.Length; i++)
				{
					AA4F segment = new AA4F(points[i - 1], points[i]);
					segments.Add(new SegmentEntry(segment, node));
				}
			}
			// lAu0.MAu6 reports pairs of segments to SegmentConnector, which links the nodes of
			// different edges; connected components of the helper graph become the split parts.
			lAu0.MAu6(segments, new SegmentConnector(helperGraph));

			System.Collections.Generic.IList<object> result = new Lqf3();
			Cqsf[] components = AhRC.XhRr(helperGraph);
			// With one component the descriptor is kept as it is, so its bus id does not change.
			if (components.Length <= 1)
			{
				result.Add(descriptor);
			}
			else
			{
				for (int i = 0; i < components.Length; i++)
				{
					Cqsf component = components[i];
					// The first component keeps the original bus id and all other components take
					// component.CqsZ(). For example, edges A and B touching and C apart gives two
					// parts, one of them with the original id.
					object busId = i == 0 ? descriptor.c() : component.CqsZ();
					lAb4.CAip part = new lAb4.CAip(graph, busId);
					result.Add(part);
					for (gqJh nodeCursor = component.iqsw(); nodeCursor.vj5N(); nodeCursor.fj57())
					{
						zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)nodeToEdge.Get(nodeCursor.qjnJ);
						PlTG oldDescriptor = (PlTG)edgeDescriptors.Get(edge);
						// Each edge gets a new PlTG with the part's bus id, copying the other
						// three values from its old descriptor.
						PlTG newDescriptor = new PlTG(busId, oldDescriptor.XjIk, oldDescriptor.QjzK, oldDescriptor.vjzt);
						part.a(edge, newDescriptor);
					}
					if (i == 0)
					{
						// Only the first part receives the descriptor's Vjew edges, with their
						// unchanged descriptors.
						for (fqJR cursor = descriptor.Vjew(); cursor.vj5N(); cursor.fj57())
						{
							zaldaNia.Algorithms.Edge edge = cursor.SjnK;
							PlTG edgeDescriptor = (PlTG)edgeDescriptors.Get(edge);
							part.a(edge, edgeDescriptor);
						}
					}
				}
			}
			// The node-to-edge map is handed back to the helper graph once all parts are built.
			helperGraph.Djb6(nodeToEdge);
			return result;
		}

		/// <summary>
		/// Routes the bus edges of the specified descriptor and afterwards the edges that
		/// could not be routed as part of the bus.
		/// </summary>
		private void RouteBuses(lAb4.CAip descriptor, chOO hider)
		{
			LqyC graph = descriptor.d();
			bool hasEndpoints = descriptor.pAi0.Count > 0;
			System.Collections.Generic.IList<object>[] endpointGroups = new System.Collections.Generic.IList<object>[0];
			if (hasEndpoints)
			{
				// Grouping tolerance is half of IjzQ() but at least 2.5 when enabled, otherwise 0.
				// For example IjzQ() 10 gives 5 and IjzQ() 3 gives 2.5; with sjzy() 10 the paths
				// are then computed at offset 15 or 12.5.
				double tolerance = useEndpointTolerance ? Math.Max(0.5 * IjzQ(), 2.5) : 0d;
				double offset = sjzy() + tolerance;
				System.Collections.Generic.IList<object> routes = new Lqf3();
				for (fqJR cursor = descriptor.f(); cursor.vj5N(); cursor.fj57())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					fhpl[] points = VlAI.VlVT(graph.Pj2h(edge), graph.yj2l(edge.Source), graph.yj2l(edge.Target), offset).Fhp9();
					routes.Add(points);
				}
				endpointGroups = lAb4.a(routes, tolerance);
				// When mqf8.b holds for both endpoint groups, descriptor.a() is called and the bus
				// is treated as one without endpoints.
				if (mqf8.b<object>(endpointGroups[0]) && mqf8.b<object>(endpointGroups[1]))
				{
					descriptor.a();
					hasEndpoints = false;
					endpointGroups = new System.Collections.Generic.IList<object>[0];
				}
			}

			// Obstacles are only filled when there are endpoints: every path segment of
			// descriptor.f() plus each trunk segment.
			System.Collections.Generic.ICollection<object> obstacles = new qqOh();
			System.Collections.Generic.IList<object> trunks;
			if (hasEndpoints)
			{
				trunks = busAggregator.b(graph, endpointGroups);
				for (fqJR cursor = descriptor.f(); cursor.vj5N(); cursor.fj57())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					fhpl[] points = lAb4.a(graph.hja6(edge).Fhp9());
					for (int i = 1; i < points.Length; i++)
					{
						obstacles.Add(new AA4F(points[i - 1], points[i]));
					}
				}
				IIterator trunkCursor = mqf8.c<object>(trunks);
				while (trunkCursor.HasNext())
				{
					PA5Z segment = ((kAbD)trunkCursor.Next()).b();
					obstacles.Add(new AA4F(new fhpl(segment.b(), segment.c()), new fhpl(segment.e(), segment.f())));
				}
			}
			else
			{
				trunks = busAggregator.b(graph, descriptor.BjeZ());
			}

			// The bus edges are hidden before connectionRouter runs; the e() edges are passed to
			// hider.XY6N only after the bus graph is built.
			hider.xjbP(descriptor.f());
			Cqsf busGraph;
			if (hasEndpoints)
			{
				// With endpoints the connection count is set to 1 for this call only and restored
				// right after, so qYHj's value applies to later buses.
				int connectionCount = connectionRouter.b();
				connectionRouter.a(1);
				busGraph = connectionRouter.a(descriptor, trunks);
				connectionRouter.a(connectionCount);
			}
			else
			{
				busGraph = connectionRouter.a(descriptor, trunks);
			}

			Phhn busEdges = new Phhn();
			// Every out-edge of a bus-graph node is collected as a bus edge for vlT1.a.
			for (gqJh nodeCursor = busGraph.iqsw(); nodeCursor.vj5N(); nodeCursor.fj57())
			{
				for (zaldaNia.Algorithms.Edge edge = nodeCursor.qjnJ.GApt; edge != null; edge = edge.gAyd)
				{
					busEdges.Add(edge);
				}
			}

			hider.XY6N(new Phhn(descriptor.e()));
			// vlT1.a returns the edges it could not route as part of the bus, which are used
			// below.
			Phhn unroutedEdges = vlT1.a(descriptor, busEdges, obstacles);

			IIterator trunkIterator = mqf8.c<object>(trunks);
			while (trunkIterator.HasNext())
			{
				// Trunk nodes and bus-graph nodes are passed to graph.ejbq after vlT1.a has used
				// them.
				graph.ejbq(((kAbD)trunkIterator.Next()).Vjew());
			}
			for (gqJh nodeCursor = busGraph.iqsw(); nodeCursor.vj5N(); nodeCursor.fj57())
			{
				graph.ejbq(nodeCursor.qjnJ);
			}

			// When kqOp() holds for the returned set, no fallback routing is done and no exception
			// is thrown.
			if (unroutedEdges.kqOp())
			{
				return;
			}
			RouteSimpleEdges(descriptor, unroutedEdges);
			// The exception comes after the fallback routing, so those edges already have routes
			// when it is thrown.
			if (reportAllErrors)
			{
				throw new InvalidOperationException("Invalid port for edge " + unroutedEdges.Vhha());
			}
		}

		/// <summary>
		/// Routes the specified non-bus edges with the simple edge router.
		/// </summary>
		private void RouteSimpleEdges(LqyC graph, Phhn edges, chOO hider)
		{
			// When kqOp() holds for edges, routingConfig and the graph are left untouched.
			if (edges.kqOp())
			{
				return;
			}
			hider.XY6N(edges);
			// A temporary edge map, filled by lAb4.a from the given edges, is registered under
			// SimpleRoutingEdgeDpKey so that RouteAffectedEdges limits edgeRouter to these edges.
			XqXT c = graph.Cjb0();
			lAb4.a((CAMh)c, (qqOh)edges);
			// Rig modification is allowed only for this run and reset to false afterwards. Scope
			// and selection key stay set, and each call sets them again before routing.
			routingConfig.a("AllowRigModification", (object)true);
			routingConfig.a(zaldaNia.Layout.Router.Scope.RouteAffectedEdges);
			routingConfig.b((object)SimpleRoutingEdgeDpKey);
			graph.ujeh(SimpleRoutingEdgeDpKey, c);
			edgeRouter.ApplyLayout(graph);
			// The provider is removed before the map is released with Fjbv, so the graph never
			// keeps a key to a released map.
			graph.Ijbk(SimpleRoutingEdgeDpKey);
			routingConfig.a("AllowRigModification", (object)false);
			graph.Fjbv(c);
		}

		/// <summary>
		/// Routes the specified edges of a bus that could not be routed as part of the bus.
		/// </summary>
		private void RouteSimpleEdges(lAb4.CAip descriptor, Phhn edges)
		{
			// Same selection mechanism as the other overload, but descriptor.e() edges are hidden
			// through a local hider and AllowRigModification is left at its current value.
			LqyC c = descriptor.d();
			XqXT d = c.Cjb0();
			lAb4.a((CAMh)d, (qqOh)edges);
			chOO e = new chOO(c);
			e.xjbP(descriptor.e());
			e.XY6N(edges);
			routingConfig.a(zaldaNia.Layout.Router.Scope.RouteAffectedEdges);
			routingConfig.b((object)SimpleRoutingEdgeDpKey);
			c.ujeh(SimpleRoutingEdgeDpKey, d);
			edgeRouter.ApplyLayout(c);
			c.Ijbk(SimpleRoutingEdgeDpKey);
			e.xY6i();
			c.Fjbv(d);
		}

		/// <summary>
		/// Removes overlaps between edge segments.
		/// </summary>
		private void ReduceOverlaps(LqyC graph)
		{
			// When VYH3 turned this off, paths stay as the routers left them.
			if (!reconfigure)
			{
				return;
			}

			// c.UY6e() is called before slR2 runs with FjwA(true), and c.xY6i() after it, on the
			// whole graph.
			chOO c = new chOO(graph);
			c.UY6e();
			slR2 d = new slR2();
			d.FjwA(true);
			d.ApplyLayout(graph);
			c.xY6i();
		}

		internal virtual YA7V ojz8()
		{
			return routingConfig;
		}

		/// <summary>
		/// Collects the bus descriptors of the edges in the current scope.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// if the scope of this layout is not valid
		/// </exception>
		private lAb4.CAip[] CollectDescriptors(LqyC graph)
		{
			// Scope 0 takes every graph edge. Scope 1 takes the edges marked by the PjkK provider,
			// or none when it is missing. Any other value throws, which the Qjkg setter prevents.
			if (scope == 0)
			{
				return lAb4.a(graph, graph.Cjbp(), graph.ijb7(XlTn));
			}
			else if (1 == scope)
			{
				IDataProvider selection = graph.ijb7(PjkK);
				Phhn edges;
				if (selection != null)
				{
					edges = new Phhn(graph.Cjbp(), selection);
				}
				else
				{
					edges = new Phhn();
				}
				return lAb4.a(graph, edges.thhs(), graph.ijb7(XlTn));
			}
			else
			{
				throw new InvalidOperationException("Scope is not valid: " + scope);
			}
		}

		/// <summary>
		/// The following accessors read and write routingConfig directly, so values set here are
		/// what edgeRouter and cl0G see on the next run.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual int Xjgu()
		{
			return routingConfig.ah();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void djg3(int c)
		{
			routingConfig.b(c);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool Mjzf()
		{
			return routingConfig.af();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void rjzw(bool c)
		{
			routingConfig.d(c);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int sjzy()
		{
			return routingConfig.ak();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void kjzS(int c)
		{
			routingConfig.d(c);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int IjzQ()
		{
			return routingConfig.ai();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void ljzz(int c)
		{
			routingConfig.c(c);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double bjtB()
		{
			return routingConfig.z();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void RYHH(double c)
		{
			// Zero is accepted; only negative values are rejected before reaching routingConfig.
			if (c < 0)
			{
				throw new ArgumentException("Negative crossing cost value: " + c);
			}
			routingConfig.b(c);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool Pjkd()
		{
			return routingConfig.aa();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Djkx(bool c)
		{
			routingConfig.c(c);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int kYHV()
		{
			return busAggregator.b();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void pYHq(int c)
		{
			if (c < 1)
			{
				throw new ArgumentException("Invalid preferred backbone segment count: " + c);
			}
			busAggregator.a(c);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double BYHh()
		{
			return busAggregator.c();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void uYHR(double c)
		{
			// The new length is copied into connectionRouter as well, so both components keep the
			// same minimum.
			if (c < 1)
			{
				throw new ArgumentException("Invalid minimum backbone segment length: " + c);
			}
			busAggregator.a(c);
			connectionRouter.b(busAggregator.c());
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int nYHP()
		{
			return connectionRouter.b();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void qYHj(int c)
		{
			if (c < 1)
			{
				throw new ArgumentException("Invalid minimum bus connection count: " + c);
			}
			connectionRouter.a(c);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool UYHu()
		{
			return reconfigure;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void VYH3(bool c)
		{
			reconfigure = c;
		}

		[NotNull]
		public virtual object PjkK
		{
			get
			{
				return selectionKey;
			}
			set
			{
				// Null is rejected because WjzD and CollectDescriptors look the provider up under
				// this key.
				if (value == null)
				{
					throw new ArgumentException("Edge selection key must not be null!");
				}
				selectionKey = value;
			}
		}

		public virtual zaldaNia.Layout.Router.Scope Qjkg
		{
			get
			{
				return (zaldaNia.Layout.Router.Scope)scope;
			}
			set
			{
				sbyte c = (sbyte)value;
				// Only 0 and 1 are stored; any other scope throws and the old value stays.
				if (c == 0 || c == 1)
				{
					scope = c;
				}
				else
				{
					throw new ArgumentException("Unknown scope: " + c);
				}
			}
		}

		internal virtual bool sYHO(string c, object d)
		{
			// Returns true only for a known key whose value has the expected type. For example
			// ("MinTLCount", 5) sets Nl0j, while ("MinTLCount", true) changes nothing and returns
			// false.
			bool e = false;
			switch (c)
			{
				case "CenterPC":
					if (d is bool)
					{
						plTZ.Fl0P = gqw7.Vqwk((IConvertible)d);
						e = true;
					}
					break;
				case "EFB":
					if (d is bool)
					{
						useEndpointTolerance = gqw7.Vqwk((IConvertible)d);
						e = true;
					}
					break;
				case "MinTLCount":
					if (d is int)
					{
						plTZ.Nl0j = gqw7.b((IConvertible)d);
						e = true;
					}
					break;
				case "ReportAllErrors":
					if (d is bool)
					{
						reportAllErrors = gqw7.Vqwk((IConvertible)d);
						e = true;
					}
					break;
				case "TLMultiplicity":
					if (d is int)
					{
						plTZ.Ql0Y = gqw7.b((IConvertible)d);
						e = true;
					}
					break;
			}
			return e;
		}

		/// <summary>
		/// Edge router that makes the routes of edges in its scope rectilinear.
		/// </summary>
		private class RectilinearRouter : YA7V
		{
			public override void ApplyLayout(LqyC j)
			{
				// Routes first, then post-processes the edges in scope: all edges for
				// RouteAllEdges, otherwise those the provider under r() marks true.
				base.ApplyLayout(j);

				IDataProvider k = j.ijb7(r());
				for (fqJR l = j.Cjbp(); l.vj5N(); l.fj57())
				{
					zaldaNia.Algorithms.Edge m = l.SjnK;
					if (ae() == zaldaNia.Layout.Router.Scope.RouteAllEdges || (k != null && k.GetBool(m)))
					{
						// rectilinearize routes of replaced edges
						Rectilinearize(j, m);
					}
				}
			}

			/// <summary>
			/// Whether the segment between the two points is horizontal or vertical.
			/// </summary>
			private static bool IsRectilinear(fhpl first, fhpl second)
			{
				return first.X == second.X || first.Y == second.Y;
			}

			/// <summary>
			/// Walks the path from its first cell. For each segment that is neither horizontal nor
			/// vertical one bend is added at the following cell, and the next check then finds the
			/// new segment axis-aligned. The path is written back only when a bend was added.
			/// </summary>
			private static void Rectilinearize(LqyC graph, zaldaNia.Algorithms.Edge edge)
			{
				qqOh path = graph.njav(edge);
				bool changed = false;
				for (HhGx cell = path.kqOD; cell.ShGg() != null; cell = cell.ShGg())
				{
					fhpl first = (fhpl)cell.AhGX;
					fhpl second = (fhpl)cell.ShGg().AhGX;
					if (IsRectilinear(first, second))
					{
						continue;
					}
					fhpl bend = CreateBend(first, second);
					path.oqO2(cell.ShGg(), bend);
					changed = true;
				}
				if (changed)
				{
					graph.HjaB(edge, path);
				}
			}

			private static fhpl CreateBend(fhpl first, fhpl second)
			{
				// The longer leg comes first. From (0,0) to (3,10) the bend is (0,10); from (0,0)
				// to (10,3) it is (10,0). Equal differences also take the second branch.
				if (Math.Abs(first.X - second.X) < Math.Abs(first.Y - second.Y))
				{
					return new fhpl(first.X, second.Y);
				}
				else
				{
					return new fhpl(second.X, first.Y);
				}
			}

			public RectilinearRouter()
			{
			}
		}

		/// <summary>
		/// Connects the helper nodes of two touching segments that belong to different edges.
		/// </summary>
		private sealed class SegmentConnector : lAu0.wAuB
		{
			private readonly zaldaNia.Algorithms.Graph graph;

			public SegmentConnector(zaldaNia.Algorithms.Graph c)
			{
				graph = c;
			}

			public void Ej2q(object c, object d)
			{
				SegmentEntry e = (SegmentEntry)c;
				SegmentEntry f = (SegmentEntry)d;
				// Segments of the same edge share a node and are not connected, so the helper
				// graph gets no self-loops.
				if (!ReferenceEquals(e.c(), f.c()))
				{
					graph.fjbV(e.c(), f.c());
				}
			}
		}

		/// <summary>
		/// A segment together with the helper node of the edge it belongs to.
		/// </summary>
		private class SegmentEntry : pAuO
		{
			private readonly AA4F segment;
			private readonly rAp6 node;

			internal SegmentEntry(AA4F d, rAp6 e)
			{
				segment = d;
				node = e;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual vAxE sjev()
			{
				return segment.Oje4;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual bool a()
			{
				return segment.njx9();
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual AA4F b()
			{
				return segment;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual rAp6 c()
			{
				return node;
			}
		}

		/// <summary>
		/// Computes how the trunk lines of a bus are distributed along the sides of its end nodes.
		/// </summary>
		internal class cl0G
		{
			/// <summary>
			/// Whether the trunk lines are distributed around the center of an interval.
			/// </summary>
			internal bool Fl0P;

			/// <summary>
			/// The maximal number of trunk lines per side.
			/// </summary>
			internal int Nl0j;

			/// <summary>
			/// The number of trunk lines per connected bus edge.
			/// </summary>
			internal int Ql0Y;

			private readonly SlTt owner;

			/// <summary>
			/// Defaults are centered distribution, at most 20 trunk lines per side and 3 lines per
			/// bus edge; sYHO can change all three.
			/// </summary>
			internal cl0G(SlTt c)
			{
				owner = c;
				Fl0P = true;
				Nl0j = 20;
				Ql0Y = 3;
			}

			/// <summary>
			/// Computes the port candidates of each end node of the specified bus.
			/// </summary>
			internal virtual void a(lAb4.CAip A_0)
			{
				// For each end node the candidates are built from its existing ones. Those with
				// XjIk, or all of them when the node has at most one bus edge, are kept. Otherwise
				// their sides are OR-ed into a mask, and a node with no candidates allows every
				// side (255).
				IDataProvider candidateProvider = A_0.d().ijb7(eqUe.wqU2);
				for (gqJh cursor = A_0.BjeZ(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 node = cursor.qjnJ;
					int edgeCount = A_0.c(cursor.qjnJ).Count;
					int sides = 0;
					eqUe candidates = new eqUe();
					if (candidateProvider == null || candidateProvider.Get(node) == null)
					{
						sides = 255;
					}
					else
					{
						IIterator candidateCursor = ((eqUe)candidateProvider.Get(node)).PjL3;
						while (candidateCursor.HasNext())
						{
							LllN candidate = ((eqUe.zqUN)candidateCursor.Next()).OjL9;
							if (candidate.XjIk || edgeCount <= 1)
							{
								candidates.Add(candidate, 1);
							}
							else
							{
								sides |= (int)candidate.WjI7();
							}
						}
					}
					if (edgeCount > 1)
					{
						// Trunk lines are requested as edge count times Ql0Y, for example 4 edges
						// times 3 gives 12 positions per allowed side, before the per-side limits
						// in DistributeLines apply.
						a(A_0.d(), node, edgeCount * Ql0Y, sides, candidates);
					}
					// The candidate set is stored even when it is empty.
					A_0.a(node, candidates);
				}
			}

			/// <summary>
			/// Adds port candidates for the trunk lines on each allowed side of the specified node.
			/// </summary>
			internal virtual void a(LqyC A_0, rAp6 A_1, int A_2, int A_3, eqUe A_4)
			{
				System.Collections.Generic.IList<object> blockedSegments = new Lqf3();
				// The end segments of every out-edge and in-edge path of the node are collected so
				// that lines are kept away from them.
				for (zaldaNia.Algorithms.Edge edge = A_1.GApt; edge != null; edge = edge.gAyd)
				{
					PA5Z segment = lAb4.a(A_0.hja6(edge).Fhp9(), true);
					if (segment != null)
					{
						blockedSegments.Add(lAb4.a(segment));
					}
				}
				for (zaldaNia.Algorithms.Edge edge = A_1.CApn; edge != null; edge = edge.cAyg)
				{
					PA5Z segment = lAb4.a(A_0.hja6(edge).Fhp9(), false);
					if (segment != null)
					{
						blockedSegments.Add(lAb4.a(segment));
					}
				}
				eAYX layout = A_0.yj2l(A_1);
				fhpl center = A_0.JjK9(A_1);
				PA5Z[] sides = lAb4.a(layout);
				for (int i = 0; i < sides.Length; i++)
				{
					if ((PortSideMasks[i] & A_3) == 0)
					{
						continue;
					}
					PA5Z side = lAb4.a(sides[i]);
					// The flag from side.c() == side.f() chooses which coordinate receives the
					// line position and which one gets the fixed offset from the center.
					bool vertical = side.c() == side.f();
					double fixedOffset = lAb4.a(side.a(), !vertical) - lAb4.a(center, !vertical);
					double min = lAb4.a(lAb4.a(side.a(), vertical));
					double max = lAb4.a(lAb4.a(side.d(), vertical));
					// Cost grows with distance from the center. For a side from 0 to 100, an
					// offset of 0 costs 0.2 and an offset of 50 costs 0.3.
					double costFactor = 0.2 / (max - min);
					double[] blocked = lAb4.a(side, blockedSegments);
					IIterator lineCursor = mqf8.c<object>(DistributeLines(A_2, blocked, min, max, vertical));
					while (lineCursor.HasNext())
					{
						double offset = gqw7.f((IConvertible)lineCursor.Next()) - lAb4.a(center, vertical);
						double cost = costFactor * Math.Abs(offset) + 0.2;
						if (vertical)
						{
							A_4.Add(LllN.nllc(offset, fixedOffset, (lqzF)PortSideMasks[i], cost), 1);
						}
						else
						{
							A_4.Add(LllN.nllc(fixedOffset, offset, (lqzF)PortSideMasks[i], cost), 1);
						}
					}
				}
			}

			/// <summary>
			/// Distributes the trunk lines over the free subintervals between the blocked positions.
			/// </summary>
			private Lqf3 DistributeLines(int lineCount, double[] blocked, double min, double max, bool vertical)
			{
				int[] capacities = a(blocked, min, max, vertical);
				int totalCapacity = 0;
				for (int i = 0; i < capacities.Length; i++)
				{
					totalCapacity += capacities[i];
				}
				// The total placed is at most the free capacity, Nl0j and the requested count. For
				// example blocked [50] with capacities [3,5], 12 requested and Nl0j 20 gives 8;
				// the first gap gets ceil(8*3/8) = 3 and the last gap gets what is left.
				int remaining = Math.Min(totalCapacity, Math.Min(Nl0j, lineCount));
				Lqf3 result = new Lqf3(remaining);
				double start = min;
				for (int i = 0; i < blocked.Length && totalCapacity > 0; i++)
				{
					double position = blocked[i];
					int count = gqw7.a(Math.Ceiling((double)(remaining * capacities[i]) / (double)totalCapacity));
					// With centered distribution an even share is raised by one so a line can sit
					// at the gap's center.
					if (Fl0P && (count & 1) == 0)
					{
						count++;
					}
					// Each gap ends IjzQ() before the blocked position, and the next gap starts
					// IjzQ() after it.
					System.Collections.Generic.ICollection<object> lines = a(count, start, position - owner.IjzQ(), vertical);
					result.ro(lines);
					remaining -= lines.Count;
					totalCapacity -= capacities[i];
					start = position + owner.IjzQ();
				}
				// The last gap after the final blocked position receives all remaining lines.
				result.ro(a(remaining, start, max, vertical));
				return result;
			}

			/// <summary>
			/// Places up to <paramref name="A_0"/> trunk lines in the interval
			/// [<paramref name="A_1"/>, <paramref name="A_2"/>].
			/// </summary>
			internal virtual Lqf3 a(int A_0, double A_1, double A_2, bool A_3)
			{
				// An inverted interval or a non-positive count gives an empty list.
				if (A_2 < A_1 || A_0 <= 0)
				{
					return new Lqf3(1);
				}
				Lqf3 c = new Lqf3(A_0);
				if (!owner.Mjzf())
				{
					double start = lAb4.c(A_1);
					double end = lAb4.d(A_2);
					if (Fl0P)
					{
						double r = 0.5 * (start + end);
						c.Add((object)lAb4.b(r));
						// Centered without grid: the midpoint is added first, then pairs at
						// increasing distance. For start 0, end 100, 3 lines and IjzQ() 10, the
						// step is max(33, 10) = 33 and the values given to lAb4.b are 50, 83 and
						// 17.
						double s = Math.Max(Math.Floor((end - start) / A_0), (double)owner.IjzQ());
						double t = 0.5 * (end - start);
						double u = s;
						while (c.get_Count() < A_0 && u <= t)
						{
							c.Add((object)lAb4.b(r + u));
							if (c.get_Count() < A_0)
							{
								c.Add((object)lAb4.b(r - u));
							}
							u += s;
						}
					}
					else
					{
						double v;
						if (A_0 == 1)
						{
							v = owner.IjzQ();
						}
						else
						{
							// Tiled without grid, one line uses IjzQ() as step. For 0 to 100 with
							// 3 lines the step is max(50, 10) = 50, the remainder is 0, and lines
							// go at 0, 50 and 100.
							v = Math.Max(Math.Floor((end - start) / (A_0 - 1)), (double)owner.IjzQ());
						}
						// tile distribution of trunk lines
						double w = lAb4.b((end - start) % v);
						double x = start + 0.5 * w;
						while (c.get_Count() < A_0 && x <= end)
						{
							c.Add((object)lAb4.b(x));
							x += v;
						}
					}
					return c;
				}
				double ab;
				if (A_3)
				{
					ab = owner.routingConfig.ag().X;
				}
				else
				{
					ab = owner.routingConfig.ag().Y;
				}
				int d = gqw7.a(ab);
				double[] ac = ComputeRange(A_1, A_2, A_3);
				double e = ac[0];
				double f = ac[1];
				double g = ac[2];
				// When no grid position lies inside the interval, no line is placed.
				if (g < f)
				{
					return c;
				}
				int h = b(A_1, A_2, A_3);
				if (Fl0P)
				{
					double i = lAb4.a(0.5 * (A_1 + A_2), d, (double)owner.Xjgu(), f, g);
					if (double.IsNaN(i))
					{
						// layout is degenerate
						return c;
					}
					c.Add((object)i);
					double y;
					if (A_0 == 1)
					{
						y = e;
					}
					else
					{
						// Centered on the grid, the spacing spreads the lines over the h positions
						// that fit. With h 9 and 3 lines it is e * max(1, floor(4 / 1)) = 4e,
						// giving i, i - 4e and i + 4e, each rounded with Math.Floor(x + 0.5).
						y = e * Math.Max(1d, Math.Floor(Math.Floor(0.5 * (h - 1)) / Math.Ceiling(0.5 * (A_0 - 1))));
					}
					double j = y;
					for (int k = 1; c.get_Count() < A_0; k++)
					{
						double l = i - j * k;
						if (A_1 <= l)
						{
							c.Add((object)Math.Floor(l + 0.5));
						}
						double m = i + j * k;
						if (m <= A_2 && c.get_Count() < A_0)
						{
							c.Add((object)Math.Floor(m + 0.5));
						}
						// The loop stops only when both sides are outside the interval, so one
						// side may keep adding after the other has run out.
						if (l < A_1 && A_2 < m)
						{
							break;
						}
					}
				}
				else
				{
					double z;
					if (A_0 == 1)
					{
						z = e;
					}
					else
					{
						// Tiled on the grid, the step is a multiple of e. With h 9 and 3 lines it
						// is 4e, placing lines at f, f + 4e and f + 8e.
						z = e * Math.Max(1d, Math.Floor((double)(h - 1) / (double)(A_0 - 1)));
					}
					double o = f;
					while (c.get_Count() < A_0 && o <= g)
					{
						c.Add((object)Math.Floor(o + 0.5));
						o += z;
					}
				}
				return c;
			}

			/// <summary>
			/// Computes the number of trunk lines that fit into each free subinterval between the
			/// specified blocked positions.
			/// </summary>
			internal virtual int[] a(double[] A_0, double A_1, double A_2, bool A_3)
			{
				// The clearance around each blocked position is IjzQ() but at least 1. For min 0,
				// max 100, blocked [50] and IjzQ() 10, the gaps are [0, 40] and [60, 100], each
				// fitting 5 lines without grid.
				double c = Math.Max((double)owner.IjzQ(), 1d);
				int[] d = new int[A_0.Length + 1];
				double e = A_1;
				for (int f = 0; f < A_0.Length; f++)
				{
					double g = A_0[f];
					d[f] += b(e, g - c, A_3);
					e = g + c;
				}
				d[d.Length - 1] += b(e, A_2, A_3);
				return d;
			}

			/// <summary>
			/// Determines the number of trunk lines that fit into the specified interval.
			/// </summary>
			internal virtual int b(double A_0, double A_1, bool A_2)
			{
				// Counts the positions that a(int, ...) can use in the interval. Without grid,
				// centered mode counts symmetric pairs: a length of 35 with IjzQ() 10 gives 1 + 2
				// * 1 = 3, while tiled mode gives 1 + 3 = 4.
				if (A_1 < A_0)
				{
					return 0;
				}
				if (!owner.Mjzf())
				{
					if (Fl0P)
					{
						return 1 + 2 * gqw7.a(Math.Floor(0.5 * (A_1 - A_0) / owner.IjzQ()));
					}
					return 1 + gqw7.a(Math.Floor((A_1 - A_0) / owner.IjzQ()));
				}
				double[] h = ComputeRange(A_0, A_1, A_2);
				double c = h[0];
				double d = h[1];
				double e = h[2];
				if (e < d)
				{
					return 0;
				}
				if (!Fl0P)
				{
					return 1 + gqw7.a(Math.Floor((e - d) / c));
				}
				double i;
				if (A_2)
				{
					i = owner.routingConfig.ag().X;
				}
				else
				{
					i = owner.routingConfig.ag().Y;
				}
				int f = gqw7.a(i);
				double g = lAb4.a(0.5 * (A_0 + A_1), f, (double)owner.Xjgu(), d, e);
				// A midpoint that cannot be snapped to the grid yields no capacity.
				if (double.IsNaN(g))
				{
					return 0;
				}
				return 1 + gqw7.a(Math.Floor((e - g) / c)) + gqw7.a(Math.Floor((g - d) / c));
			}

			/// <summary>
			/// Computes the grid step and the first and last grid position inside the specified interval.
			/// </summary>
			private double[] ComputeRange(double A_0, double A_1, bool A_2)
			{
				double d;
				if (A_2)
				{
					d = owner.routingConfig.ag().X;
				}
				else
				{
					d = owner.routingConfig.ag().Y;
				}
				int c = gqw7.a(d);
				// The step is IjzQ() rounded up to a multiple of Xjgu(), at least 1. For IjzQ() 5
				// and Xjgu() 2 this gives ceil(2.5) * 2 = 6; the bounds come from lAb4.a with true
				// for the first position and false for the last.
				return new double[] {Math.Max(1d, Math.Ceiling((double)owner.IjzQ() / (double)owner.Xjgu()) * owner.Xjgu()), lAb4.a(A_0, c, (double)owner.Xjgu(), true), lAb4.a(A_1, c, (double)owner.Xjgu(), false)};
			}
		}
	}
}
