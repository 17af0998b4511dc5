/*
 * Routes groups of edges that meet at hub nodes as buses. CalculateBuses splits the edges into
 * buses, and RouteBusesWithLists replaces each bus with new edges that connect every pair of its
 * terminals. Each new edge gets a BusDescriptor and is traced through a tree graph built from the
 * hub geometry by CreateHubGraph, and the hub nodes are removed at the end. BuildBusEdges follows
 * a second path: OrthogonalSegmentBuilder turns edge paths into an orthogonal routing tree using
 * sweep events, intersection splitting, a minimum spanning tree and edge orientation, and
 * BusEdgeTracer then routes the bus's fixed edges through that tree. BusEdgeTracer keeps per-call
 * state in its fields, which Trace sets up and clears around each run.
 */
using System;

using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Router
{

	public partial class BusRouter2
	{

		/// <summary>
		/// Data provider keys that are looked up on the graph. Per-end ids are copied to newly
		/// created edges only when the providers under both keys are IDataWriter instances.
		/// </summary>
		public static readonly System.Object SourcePointIdDpKey = "y.layout.router.BusRepresentations.SOURCE_ID_DPKEY";
		public static readonly System.Object TargetPointIdDpKey = "y.layout.router.BusRepresentations.TARGET_ID_DPKEY";

		/// <summary>
		/// Only static members and nested types are used, and the private constructor stops the
		/// class from being instantiated from outside.
		/// </summary>
		private BusRouter2()
		{
		}

		/// <summary>
		/// Returns one EdgeList per bus. An edge with no hub end forms its own one-edge bus. Each
		/// connected group of hub nodes forms one bus that holds all edges between its hubs plus
		/// every edge from those hubs to non-hub nodes. Example: with hubs H1-H2 and terminals A-H1
		/// and B-H2, the result holds a list of three edges. Lists of non-hub edges come first, in
		/// edge cursor order, followed by the hub groups in node order.
		/// </summary>
		public static EdgeList[] CalculateBuses(Graph graph, IDataAccessor hubMarker)
		{
			IList edgeListList = new DoublyLinkedList();

			INodeMap visitedMarker = graph.CreateNodeMap();
			IEdgeCursor ec = graph.CreateEdgeCursor();
			while (ec.Ok)
			{
				Edge e = ec.Edge;
				// An edge touching any hub is left for the hub traversal below, so it never
				// appears twice.
				if (!hubMarker.GetBool(e.Source) && !hubMarker.GetBool(e.Target))
				{
					EdgeList el = new EdgeList();
					el.Add((System.Object) e);
					edgeListList.Add((System.Object) el);
				}
				ec.Next();
			}

			INodeCursor nc2 = graph.CreateNodeCursor();
			while (nc2.Ok)
			{
				Node node = nc2.Node;

				// Each hub that is not yet visited starts a new group, and the visited marker
				// makes sure every hub belongs to exactly one group.
				if (hubMarker.GetBool(node) && !visitedMarker.GetBool(node))
				{
					EdgeList edgeList = new EdgeList();

					NodeList helper = new NodeList();
					helper.Add((System.Object) node);

					while (!helper.Empty)
					{
						Node current = helper.PopNode();
						if (visitedMarker.GetBool(current))
						{
							continue;
						}
						visitedMarker.SetBool(current, true);
						IEdgeCursor ecCurr = current.CreateEdgeCursor();
						while (ecCurr.Ok)
						{
							Node target = ecCurr.Edge.GetOpposite(current);
							// A hub-to-hub edge is added only from the end that is processed
							// first, because by the time the other end is processed its neighbour
							// is already visited. Each such edge is therefore recorded once, and a
							// hub self-loop is never recorded.
							if (hubMarker.GetBool(target))
							{
								if (!visitedMarker.GetBool(target))
								{
									helper.AddLast(target);
									edgeList.Add((System.Object) ecCurr.Edge);
								}
							}
							else
							{
								// Edges to non-hub nodes are always added, so every terminal
								// attached to the group ends up in its bus.
								edgeList.Add((System.Object) ecCurr.Edge);
							}
							ecCurr.Next();
						}
					}

					// An isolated hub produces an empty list, and that list is dropped.
					if (!edgeList.Empty)
					{
						edgeListList.Add((System.Object) edgeList);
					}
				}
				nc2.Next();
			}

			graph.DisposeNodeMap(visitedMarker);

			// The edges stay in the input graph; only lists referring to them are returned.
			return (EdgeList[]) edgeListList.ToArray(new EdgeList[edgeListList.Count]);
		}

		/// <summary>
		/// Convenience form: it computes the buses from the hub marker and treats no edge as fixed
		/// by passing a provider that always returns false.
		/// </summary>
		public static EdgeList RouteBuses(LayoutGraph graph, IDataAccessor hubMarker, IDataWriter descriptorAcceptor)
		{
			return RouteBusesWithLists(graph, CalculateBuses(graph, hubMarker), hubMarker, DataProviderFactory.CreateConstantDataProvider((System.Object) false), descriptorAcceptor);
		}

		/// <summary>
		/// An empty bus array returns an empty list without firing graph events. Otherwise the work
		/// is bracketed by pre and post events, and the finally block fires the post event even
		/// when routing throws.
		/// </summary>
		public static EdgeList RouteBusesWithLists(LayoutGraph graph, EdgeList[] hubEdgesLists, IDataAccessor hubMarker, IDataAccessor fixedMarker, IDataWriter descriptorAcceptor)
		{
			if (hubEdgesLists.Length == 0)
			{
				return new EdgeList();
			}
			else
			{
				graph.FirePreEvent();
				try
				{
					return CalculateBusGraphStructureN(graph, hubEdgesLists, hubMarker, fixedMarker, descriptorAcceptor);
				}
				finally
				{
					graph.FirePostEvent();
				}
			}
		}

		/// <summary>
		/// Works through one bus at a time and relies on hiding: all edges are hidden first, and
		/// only the current bus's edges are unhidden, so node degrees count that bus alone.
		/// Terminal pairs of each bus get new direct edges, which are traced through a hub graph
		/// built from the original bus edges. The returned list holds the new edges plus
		/// single-edge buses kept as they are. All hub nodes are removed from the graph before
		/// returning.
		/// </summary>
		private static EdgeList CalculateBusGraphStructureN(LayoutGraph graph, EdgeList[] hubEdgesLists, IDataAccessor hubMarker, IDataAccessor fixedMarker, IDataWriter descriptorAcceptor)
		{
			IDataAccessor sourceIdProvider = graph.GetDataProvider(BusRouter2.SourcePointIdDpKey);
			IDataAccessor targetIdProvider = graph.GetDataProvider(BusRouter2.TargetPointIdDpKey);

			IDataWriter sourcePerEdge;
			IDataWriter targetPerEdge;
			// Ids are written only when both providers can be written. If either one is read-only,
			// both writers stay null and the id copying below is skipped.
			if (sourceIdProvider is IDataWriter && targetIdProvider is IDataWriter)
			{
				sourcePerEdge = (IDataWriter) sourceIdProvider;
				targetPerEdge = (IDataWriter) targetIdProvider;
			}
			else
			{
				sourcePerEdge = null;
				targetPerEdge = null;
			}

			IEdgeMap sourceEdgeMap = graph.CreateEdgeMap();
			IEdgeMap targetEdgeMap = graph.CreateEdgeMap();
			GraphHider hider = new GraphHider(graph);
			// Starts with every edge hidden. Each loop iteration unhides only its own bus and
			// hides everything again before the next one.
			hider.HideEdges();
			EdgeList result = new EdgeList();
			NodeList hubNodes = new NodeList();

			for (int i = 0; i < hubEdgesLists.Length; i++)
			{
				EdgeList current = hubEdgesLists[i];
				System.Object busId = i;

				// The bus index i becomes the bus id stored in every descriptor for this bus.
				hider.UnhideEdges(current);
				if (current.Empty)
					continue;

				NodeList busHubNodes = new NodeList();
				NodeList terminals = new NodeList();
				INodeCursor nc = graph.CreateNodeCursor();
				while (nc.Ok)
				{
					Node node = nc.Node;
					// Nodes with degree 0 do not touch the current bus, because all other edges
					// are hidden.
					if (node.Degree != 0)
					{
						if (hubMarker.GetBool(node))
						{
							busHubNodes.Add((System.Object) node);
						}
						else
						{
							terminals.Add((System.Object) node);
						}
					}
					nc.Next();
				}
				// Hubs are collected even when the bus is skipped below, so every hub is still
				// removed at the end.
				hubNodes.AddAll((ICollection) busHubNodes);

				// A bus with fewer than two terminals has no pair to connect. Its hubs are hidden
				// so they do not count as nodes of later buses.
				if (terminals.Count < 2)
				{
					hider.HideNodes(busHubNodes.Nodes());
					continue;
				}

				// A one-edge bus with at least two terminals is a direct terminal-to-terminal
				// edge. It is kept unchanged with end indexes 0 and 0.
				if (current.Count == 1)
				{
					Edge single = current.FirstEdge();
					result.Add((System.Object) single);
					descriptorAcceptor.Set(single, new BusDescriptor(busId, fixedMarker.GetBool(single), (System.Object) 0, (System.Object) 0));
					// This hide is needed because continue skips the hide-all at the end of the
					// iteration.
					hider.HideEdge(single);
					continue;
				}

				// Each terminal's incident edges are copied before any bus edge is created.
				// CreateEdge adds edges to the terminals, so the copies keep new bus edges from
				// being paired again.
				Node[] terminalArray = terminals.ToNodeArray();
				EdgeList[] terminalEdges = new EdgeList[terminalArray.Length];
				for (int j = 0; j < terminalArray.Length; j++)
				{
					terminalEdges[j] = new EdgeList(terminalArray[j].CreateEdgeCursor());
				}

				EdgeList busEdgeList = new EdgeList();
				// For every unordered terminal pair (p < k), one new edge is created for each
				// combination of their original edges. Example: terminals A, B and C with 1, 2 and
				// 1 edges give 2 edges for A-B, 1 for A-C and 2 for B-C, which is 5 in all.
				// sourceIndex and targetIndex are the positions of the paired edges in each
				// terminal's list.
				for (int p = 0; p < terminalArray.Length; p++)
				{
					Node sourceNode = terminalArray[p];
					int sourceIndex = 0;
					IEdgeCursor sourceCursor = terminalEdges[p].Edges();
					while (sourceCursor.Ok)
					{
						Edge sourceEdge = sourceCursor.Edge;
						// An original edge may reach the terminal at either of its ends. This flag
						// chooses which absolute port point becomes the end of the new edge.
						bool sourceAtSource = sourceNode.Equals(sourceEdge.Source);
						Point2D sourcePoint = sourceAtSource ? graph.GetSourcePointAbs(sourceEdge) : graph.GetTargetPointAbs(sourceEdge);

						for (int k = p + 1; k < terminalArray.Length; k++)
						{
							Node targetNode = terminalArray[k];
							int targetIndex = 0;
							IEdgeCursor targetCursor = terminalEdges[k].Edges();
							while (targetCursor.Ok)
							{
								Edge targetEdge = targetCursor.Edge;
								bool targetAtSource = targetNode.Equals(targetEdge.Source);
								Point2D targetPoint = targetAtSource ? graph.GetSourcePointAbs(targetEdge) : graph.GetTargetPointAbs(targetEdge);

								Edge busEdge = graph.CreateEdge(sourceNode, targetNode);
								graph.SetSourcePointAbs(busEdge, sourcePoint);
								graph.SetTargetPointAbs(busEdge, targetPoint);
								// A new edge counts as fixed only when both original edges it
								// joins are fixed.
								bool isFixed = fixedMarker.GetBool(sourceEdge) && fixedMarker.GetBool(targetEdge);
								descriptorAcceptor.Set(busEdge, new BusDescriptor(busId, isFixed, (System.Object) sourceIndex, (System.Object) targetIndex));
								// For now the maps point to the original edges. They are replaced
								// below by the matching edges of the hub graph.
								sourceEdgeMap.Set(busEdge, sourceEdge);
								targetEdgeMap.Set(busEdge, targetEdge);
								busEdgeList.Add((System.Object) busEdge);

								// The id stored for the end that touches the terminal moves to the
								// matching end of the new edge, whichever end of the original edge
								// that was.
								if (sourcePerEdge != null)
								{
									System.Object sourceId = sourceAtSource ? sourceIdProvider.Get(sourceEdge) : targetIdProvider.Get(sourceEdge);
									System.Object targetId = targetAtSource ? sourceIdProvider.Get(targetEdge) : targetIdProvider.Get(targetEdge);
									sourcePerEdge.Set(busEdge, sourceId);
									targetPerEdge.Set(busEdge, targetId);
								}

								targetCursor.Next();
								targetIndex++;
							}
						}

						sourceCursor.Next();
						sourceIndex++;
					}
				}

				result.AddAll((ICollection) busEdgeList);
				// New edges are hidden while the hub graph is built, so CreateHubGraph sees only
				// this bus's original edges. They are unhidden again afterwards.
				hider.HideEdges(busEdgeList);
				IEdgeMap hubEdgeMap = graph.CreateEdgeMap();
				LayoutGraph hubGraph = CreateHubGraph(graph, hubMarker, hubEdgeMap);
				hider.UnhideEdges(busEdgeList);

				IEdgeCursor bec = busEdgeList.Edges();
				while (bec.Ok)
				{
					Edge busEdge = bec.Edge;
					// CreateHubGraph maps each original edge that has a non-hub end to the
					// hub-graph edge whose target is that end's leaf node. The tracer starts from
					// that target. Hub-to-hub edges have no mapping.
					sourceEdgeMap.Set(busEdge, hubEdgeMap.Get(sourceEdgeMap.Get(busEdge)));
					targetEdgeMap.Set(busEdge, hubEdgeMap.Get(targetEdgeMap.Get(busEdge)));
					bec.Next();
				}

				BusEdgeTracer tracer = new BusEdgeTracer();
				// With the bus disabled, hub-graph edges left unused by the traced paths are not
				// attached as spurs.
				tracer.SetBusEnabled(false);
				tracer.Trace(busEdgeList.Edges(), hubGraph, sourceEdgeMap, targetEdgeMap);
				graph.DisposeEdgeMap(hubEdgeMap);
				// Hides this bus's hubs and all edges, including the new ones, so that the next
				// bus starts with nothing visible.
				hider.HideNodes(busHubNodes.Nodes());
				hider.HideEdges();
			}

			// After all buses are done everything is unhidden, and the collected hub nodes are
			// removed, leaving the new bus edges between terminals.
			hider.UnhideAll();
			INodeCursor hubCursor = hubNodes.Nodes();
			while (hubCursor.Ok)
			{
				graph.RemoveNode(hubCursor.Node);
				hubCursor.Next();
			}
			graph.DisposeEdgeMap(sourceEdgeMap);
			graph.DisposeEdgeMap(targetEdgeMap);
			return result;
		}

		/// <summary>
		/// Brackets the routing call with pre and post events. The finally block fires the post
		/// event even if the call throws.
		/// </summary>
		public static void ApplyBusRouting(LayoutGraph graph, IEdgeCursor edgeCursor, IDataAccessor descriptorProvider, IDataWriter busIDAcceptor)
		{
			graph.FirePreEvent();
			try
			{
				ApplyBusRoutingCore(graph, edgeCursor, descriptorProvider, busIDAcceptor);
			}
			finally
			{
				graph.FirePostEvent();
			}
		}

		/// <summary>
		/// Builds an orthogonal routing tree from the fixed segments, from the rounded paths of the
		/// given edges and from the entry points of the bus's fixed edges. It then traces every
		/// fixed edge whose two entry points became routing nodes. The fixed edges that could not
		/// be placed are returned.
		/// </summary>
		internal static EdgeList BuildBusEdges(BusRouter.Bus bus, EdgeList edges, ICollection fixedSegments)
		{
			LayoutGraph graph = bus.GetGraph();
			OrthogonalSegmentBuilder builder = new OrthogonalSegmentBuilder();
			// Fixed segments are added with the fixed flag set. This gives them zero cost in the
			// spanning tree, so they are kept.
			if (fixedSegments != null)
			{
				IIterator it = fixedSegments.GetIterator();
				while (it.HasNext)
				{
					LineSegment segment = (LineSegment) it.Next();
					builder.AddSegment(segment.FirstEndPoint, segment.SecondEndPoint, true);
				}
			}

			IEdgeCursor ec = edges.Edges();
			while (ec.Ok)
			{
				builder.AddPath(BusRouter.RoundPoints(graph.GetPath(ec.Edge).ToArray()));
				ec.Next();
			}

			// Entry points become fixed points. Collinear merging and dead-end pruning leave such
			// points in place, and they are never chosen as the root.
			IEdgeCursor fixedCursor = bus.GetFixedEdges();
			while (fixedCursor.Ok)
			{
				Edge edge = fixedCursor.Edge;
				builder.AddFixedPoint(bus.GetEdgeEntry(edge).GetPoint());
				builder.AddFixedPoint(bus.GetReverseEdgeEntry(edge).GetPoint());
				fixedCursor.Next();
			}

			// After BuildAndSplit the routing graph is a tree with edges pointing away from the
			// root. Every reached node except the root therefore has exactly one in-edge, which
			// the lookup below uses as its tracer start.
			builder.BuildAndSplit();
			IEdgeMap sourceMap = graph.CreateEdgeMap();
			IEdgeMap targetMap = graph.CreateEdgeMap();
			EdgeList unrouted = new EdgeList();
			EdgeList routable = new EdgeList();
			IEdgeCursor edgeCursor = bus.GetFixedEdges();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				Node sourceNode = (Node) builder.nodeByPoint.Get(bus.GetEdgeEntry(edge).GetPoint());
				Node targetNode = (Node) builder.nodeByPoint.Get(bus.GetReverseEdgeEntry(edge).GetPoint());
				// If an entry point has no routing node, or its node has no in-edge because it is
				// the root or was not reached by orientation, the edge is returned as unrouted
				// instead of traced.
				if (sourceNode == null || sourceNode.FirstInEdge == null || targetNode == null || targetNode.FirstInEdge == null)
				{
					unrouted.Add((System.Object) edge);
				}
				else
				{
					routable.Add((System.Object) edge);
					sourceMap.Set(edge, sourceNode.FirstInEdge);
					targetMap.Set(edge, targetNode.FirstInEdge);
				}
				edgeCursor.Next();
			}

			BusEdgeTracer tracer = new BusEdgeTracer();
			// Leftover tree edges are attached as spurs only when the bus has no active edges.
			tracer.SetBusEnabled(bus.GetActiveEdges().Size == 0);
			tracer.Trace(routable.Edges(), builder.routingGraph, sourceMap, targetMap);
			graph.DisposeEdgeMap(sourceMap);
			graph.DisposeEdgeMap(targetMap);
			return unrouted;
		}

		/// <summary>
		/// Maps the rounded source and target points of each edge to its end nodes. When two ends
		/// share a point, the later edge in cursor order wins. The cursor is rewound first, so a
		/// cursor that was already consumed can be passed in.
		/// </summary>
		private static DataMap CreatePointToNodeMap(LayoutGraph graph, IEdgeCursor edgeCursor)
		{
			DataMap map = new BusMap();
			edgeCursor.Reset2();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				map.Put(BusRouter.RoundPoint(graph.GetSourcePoint(edge)), edge.Source);
				map.Put(BusRouter.RoundPoint(graph.GetTargetPoint(edge)), edge.Target);
				edgeCursor.Next();
			}
			return map;
		}

		/// <summary>
		/// Builds a temporary graph in which each hub is copied with its size and location. Every
		/// non-hub end of every visible edge gets its own 10 by 10 leaf node, so a terminal with
		/// three edges yields three separate leaves. Each edge becomes a chain through one node per
		/// bend. The edge mapping receives the chain edge whose target is the edge's non-hub leaf.
		/// </summary>
		private static LayoutGraph CreateHubGraph(LayoutGraph graph, IDataAccessor hubMarker, IDataWriter edgeMapping)
		{
			LayoutGraph hubGraph = new TemporaryGraph();
			INodeMap nodeMapping = graph.CreateNodeMap();
			Dimension2D size = new Dimension2D(10d, 10d);

			INodeCursor nc = graph.CreateNodeCursor();
			while (nc.Ok)
			{
				Node node = nc.Node;
				if (hubMarker.GetBool(node))
				{
					// The hub copies are shared by all edges, which is what joins the chains into
					// one connected graph.
					Node copy = hubGraph.CreateNode();
					hubGraph.SetSize(copy, graph.GetSize(node));
					hubGraph.SetLocation(copy, graph.GetLocation(node));
					nodeMapping.Set(node, copy);
				}
				nc.Next();
			}

			IEdgeCursor ec = graph.CreateEdgeCursor();
			while (ec.Ok)
			{
				Edge edge = ec.Edge;

				Node source;
				if (hubMarker.GetBool(edge.Source))
				{
					source = (Node) nodeMapping.Get(edge.Source);
				}
				else
				{
					// A fresh node is created for each edge end rather than one per terminal. This
					// keeps every terminal end a degree-one leaf, which the tracer treats as a
					// path end.
					source = hubGraph.CreateNode();
					hubGraph.SetSize(source, size);
					hubGraph.SetCenter(source, BusRouter.RoundPoint(graph.GetSourcePoint(edge)));
				}

				Node target;
				if (hubMarker.GetBool(edge.Target))
				{
					target = (Node) nodeMapping.Get(edge.Target);
				}
				else
				{
					target = hubGraph.CreateNode();
					hubGraph.SetSize(target, size);
					hubGraph.SetCenter(target, BusRouter.RoundPoint(graph.GetTargetPoint(edge)));
				}

				Point2D[] path = graph.GetPath(edge).ToArray();
				EdgeList chain = new EdgeList();
				Node last = source;
				// Path indexes 0 and Length-1 are the end points, so only the inner indexes become
				// bend nodes. A straight two-point path produces a single chain edge.
				for (int i = 1; i < path.Length - 1; i++)
				{
					Node bend = hubGraph.CreateNode();
					hubGraph.SetSize(bend, size);
					hubGraph.SetCenter(bend, BusRouter.RoundPoint(path[i]));
					chain.Add((System.Object) hubGraph.CreateEdge(last, bend));
					last = bend;
				}
				chain.Add((System.Object) hubGraph.CreateEdge(last, target));

				// When the non-hub end is the target, the last chain edge already ends at its
				// leaf. When both ends are hubs, no mapping is written.
				if (hubMarker.GetBool(edge.Source))
				{
					if (!hubMarker.GetBool(edge.Target))
					{
						Edge lastEdge = chain.LastEdge();
						edgeMapping.Set(edge, lastEdge);
					}
				}
				else
				{
					// When the source is not a hub, the first chain edge runs from that leaf.
					// Reversing it makes the leaf its target, as the tracer expects. Example: for
					// a path a, b, h the edge na to nb becomes nb to na.
					Edge firstEdge = chain.FirstEdge();
					hubGraph.ReverseEdge(firstEdge);
					edgeMapping.Set(edge, firstEdge);
				}
				ec.Next();
			}
			graph.DisposeNodeMap(nodeMapping);
			return hubGraph;
		}

		/// <summary>
		/// Returns both points ordered by the coordinate BusRouter.GetCoordinate gives for the
		/// orientation. Equal coordinates return p2 first. Example: coordinates 5 and 3 give {p2,
		/// p1}.
		/// </summary>
		internal static Point2D[] OrderSegmentEnds(Point2D p1, Point2D p2, bool horizontal)
		{
			double c1 = BusRouter.GetCoordinate(p1, horizontal);
			double c2 = BusRouter.GetCoordinate(p2, horizontal);
			if (c1 < c2)
			{
				Point2D[] ordered = new Point2D[2];
				ordered[0] = p1;
				ordered[1] = p2;
				return ordered;
			}
			Point2D[] reversed = new Point2D[2];
			reversed[0] = p2;
			reversed[1] = p1;
			return reversed;
		}

		/// <summary>
		/// Copies the edges of a source graph into a target graph. Source nodes with equal centers
		/// merge into one target node. A degree-one source node whose center appears in the point
		/// map is replaced by the mapped existing node, and edge ends at such nodes get end points
		/// and optional ids. Other nodes at mapped points get a connector edge to the mapped node.
		/// </summary>
		private class BusNodeCopier
		{
			private LayoutGraph sourceGraph;
			private LayoutGraph targetGraph;
			private DataMap pointToNode;
			private readonly DataMap createdNodes;
			private INodeMap attachedMarker;
			private EdgeList edges;

			internal BusNodeCopier()
			{
				createdNodes = new BusMap();
			}

			/// <summary>
			/// Must run before any node is resolved. It binds both graphs and creates the marker of
			/// attached target nodes that is read while copying.
			/// </summary>
			private void Initialize(LayoutGraph target, LayoutGraph source, DataMap pointMap)
			{
				this.sourceGraph = source;
				this.targetGraph = target;
				this.pointToNode = pointMap;
				edges = new EdgeList();
				attachedMarker = target.CreateNodeMap();
			}

			/// <summary>
			/// Disposes the marker map and clears the position cache so the copier can be reused.
			/// The edge list is kept, because CopyBusEdges returns it.
			/// </summary>
			private void Cleanup()
			{
				createdNodes.Clear();
				targetGraph.DisposeNodeMap(attachedMarker);
				sourceGraph = null;
				targetGraph = null;
				pointToNode = null;
			}

			/// <summary>
			/// The returned list holds one copy of each source edge plus any connector edges that
			/// ResolveNode added.
			/// </summary>
			internal virtual EdgeList CopyBusEdges(LayoutGraph target, LayoutGraph source, DataMap pointMap, DataMap idMap)
			{
				this.Initialize(target, source, pointMap);

				IDataWriter idProvider;
				IDataWriter idProvider2;
				// Ids are written only when both providers on the target graph can be written, the
				// same rule the bus routing uses.
				if (targetGraph.GetDataProvider(BusRouter2.SourcePointIdDpKey) is IDataWriter
					&& targetGraph.GetDataProvider(BusRouter2.TargetPointIdDpKey) is IDataWriter)
				{
					idProvider = (IDataWriter) targetGraph.GetDataProvider(BusRouter2.SourcePointIdDpKey);
					idProvider2 = (IDataWriter) targetGraph.GetDataProvider(BusRouter2.TargetPointIdDpKey);
				}
				else
				{
					idProvider = null;
					idProvider2 = null;
				}

				IEdgeCursor ec = source.CreateEdgeCursor();
				while (ec.Ok)
				{
					Edge edge = ec.Edge;

					Node node = ResolveNode(edge.Source);
					Node node2 = ResolveNode(edge.Target);

					Edge edge2 = target.CreateEdge(node, node2);

					this.edges.Add((System.Object) edge2);
					// Only nodes taken from the point map are ever marked. An end there gets the
					// source node's center as its end point and the id stored for that center.
					if (this.attachedMarker.GetBool(node))
					{
						Point2D point = source.GetCenter(edge.Source);
						target.SetSourceEndPoint(edge2, point);
						if (idMap != null && idProvider != null)
						{
							idProvider.Set(edge2, idMap.Get(point));
						}
					}
					if (this.attachedMarker.GetBool(node2))
					{
						Point2D point = source.GetCenter(edge.Target);
						target.SetTargetEndPoint(edge2, point);
						if (idMap != null && idProvider2 != null)
						{
							idProvider2.Set(edge2, idMap.Get(point));
						}
					}
					ec.Next();
				}
				this.Cleanup();
				return this.edges;
			}

			/// <summary>
			/// Resolves a source node to the target node that the copied edge should use. Nodes
			/// whose center is not in the point map, or with no map at all, fall back to the shared
			/// position cache.
			/// </summary>
			private Node ResolveNode(Node node)
			{
				Point2D pos = sourceGraph.GetCenter(node);
				if (this.pointToNode != null)
				{
					if (this.pointToNode.ContainsKey(pos))
					{
						// A leaf at a mapped point is merged directly into the existing node.
						if (node.Degree == 1)
						{
							Node newnode = (Node) this.pointToNode.Get(pos);
							this.attachedMarker.SetBool(newnode, true);
							return newnode;
						}
						// The connector below is created only on the first visit to a position.
						// Later visits reuse the cached node without adding another connector.
						if (this.createdNodes.ContainsKey(pos))
						{
							return (Node) this.createdNodes.Get(pos);
						}
						// An inner node at a mapped point becomes a new node linked to the mapped
						// node by a connector edge ending at that position.
						Node source = this.GetOrCreateNode(node);
						Node target = (Node) this.pointToNode.Get(pos);
						Edge edge2 = this.targetGraph.CreateEdge(source, target);
						this.targetGraph.SetTargetEndPoint(edge2, pos);
						this.edges.Add((System.Object) edge2);
						return source;
					}
				}
				return this.GetOrCreateNode(node);
			}

			/// <summary>
			/// Nodes are keyed by center, so source nodes at the same point share one target node.
			/// </summary>
			private Node GetOrCreateNode(Node node)
			{
				Point2D pos = sourceGraph.GetCenter(node);
				if (this.createdNodes.ContainsKey(pos))
				{
					return (Node) this.createdNodes.Get(pos);
				}
				Node created = this.targetGraph.CreateNode();
				this.targetGraph.SetCenter(created, pos);
				this.createdNodes.Put(pos, created);
				return created;
			}
		}

		/// <summary>
		/// Routes edges of a layout graph through a tree-like template graph. Each edge runs from
		/// the target of its mapped source edge to the target of its mapped target edge, and the
		/// edge's path is set to the centers along that route. Template edges no path uses can
		/// afterwards be hung onto the routed paths as spurs. Every call to Trace sets up and
		/// clears the state held in the fields.
		/// </summary>
		internal class BusEdgeTracer
		{
			private LayoutGraph layoutGraph;
			private LayoutGraph templateGraph;
			private IDataAccessor leafProvider;
			private DataMap nodeByPoint;
			/// <summary>
			/// Maps each path point to an edge routed through it. Attach also adds the far points
			/// of spurs, so later spurs can hang from them.
			/// </summary>
			private DataMap edgeByPoint;
			/// <summary>
			/// Template edges not yet used by any path or spur. Paths and Attach remove entries
			/// from it.
			/// </summary>
			private ISet pendingEdges;
			/// <summary>
			/// Breadth-first level of each template node: 0 means unreached, and the leaf a search
			/// starts from has level 1.
			/// </summary>
			private INodeMap levels;
			private EdgeList failedEdges;
			private bool busEnabled;
			/// <summary>
			/// The edge by which each node was first reached from its start leaf. Following these
			/// edges always leads to a lower level.
			/// </summary>
			private INodeMap parentEdges;
			private IDataAccessor sourceEdges;
			private IDataAccessor targetEdges;

			internal BusEdgeTracer()
			{
				busEnabled = true;
			}

			internal virtual bool IsBusEnabled()
			{
				return busEnabled;
			}

			internal virtual void SetBusEnabled(bool enabled)
			{
				busEnabled = enabled;
			}

			/// <summary>
			/// Returns the edges for which RouteEdge caught an InvalidOperationException.
			/// </summary>
			internal virtual EdgeList GetResultEdges()
			{
				return failedEdges;
			}

			/// <summary>
			/// An empty cursor returns immediately. Otherwise the owning graph of the first edge
			/// must be a LayoutGraph. Levels are computed before any path is built, every template
			/// edge starts as pending, and spur parents are derived only after all paths are set.
			/// </summary>
			internal virtual void Trace(IEdgeCursor edges, LayoutGraph template, IDataAccessor sourceEdgeProvider, IDataAccessor targetEdgeProvider)
			{
				if (edges.Size == 0)
				{
					return;
				}
				edges.Reset2();
				if (!(edges.Edge.Graph is LayoutGraph))
				{
					throw new InvalidOperationException("Edges must be part of a LayoutGraph.");
				}
				this.layoutGraph = (LayoutGraph) edges.Edge.Graph;
				templateGraph = template;

				this.sourceEdges = sourceEdgeProvider;
				this.targetEdges = targetEdgeProvider;

				this.Init();
				this.ComputeLevels();

				IEdgeCursor templateCursor = template.CreateEdgeCursor();
				while (templateCursor.Ok)
				{
					// Every template edge starts as pending. Paths built by BuildPath and
					// BuildLoopPath remove the edges they use.
					this.pendingEdges.Add(templateCursor.Edge);
					templateCursor.Next();
				}

				edges.Reset2();
				while (edges.Ok)
				{
					this.RouteEdge(edges.Edge);
					edges.Next();
				}

				IDataAccessor parentProvider = this.BuildParentEdges(template, this.edgeByPoint);
				// Attach removes its edge on every branch, directly or through recursion, so this
				// loop ends once no pending edge is left.
				while (this.busEnabled && !this.pendingEdges.Empty)
				{
					Edge pending = (Edge) this.pendingEdges.GetIterator().Next();
					this.Attach(pending, this.edgeByPoint, parentProvider);
				}
				this.Cleanup();
			}

			/// <summary>
			/// Runs a layered breadth-first search from the first template node lying on a routed
			/// path. For each node it maps every edge leading to a higher layer onto the node's
			/// first edge leading back to a lower layer. If no node lies on a path, the map is
			/// empty.
			/// </summary>
			private IDataAccessor BuildParentEdges(LayoutGraph graph, DataMap pointMap)
			{
				IEdgeMap edgeToParent = MapFactory.CreateEdgeMap();
				INodeMap layerIds = MapFactory.CreateNodeMap();
				Node edgeStartNode = FindStartNode(graph, pointMap);
				if (edgeStartNode == null)
				{
					return edgeToParent;
				}
				// Layer 0 holds only the start node, so the loop starts at layer 1.
				NodeList[] layers = Bfs.ComputeLayers(graph, new NodeList(edgeStartNode), false, layerIds);
				for (int i = 1; i < layers.Length; i++)
				{
					INodeCursor nc = layers[i].Nodes();
					while (nc.Ok)
					{
						Node node = nc.Node;
						// A node without an edge to a lower layer maps none of its outgoing edges.
						Edge parent = FindLowerEdge(node, layerIds);
						if (parent != null)
						{
							IEdgeCursor ec = FindHigherEdges(node, layerIds).Edges();
							while (ec.Ok)
							{
								edgeToParent.Set(ec.Edge, parent);
								ec.Next();
							}
						}
						nc.Next();
					}
				}
				return edgeToParent;
			}

			/// <summary>
			/// Returns the first node in node order whose center has an entry in the point map, or
			/// null if none has.
			/// </summary>
			private static Node FindStartNode(LayoutGraph graph, DataMap pointMap)
			{
				INodeCursor nc = graph.CreateNodeCursor();
				while (nc.Ok)
				{
					Node node = nc.Node;
					if (pointMap.ContainsKey(graph.GetCenter(node)))
					{
						return node;
					}
					nc.Next();
				}
				return null;
			}

			/// <summary>
			/// Returns the first incident edge whose other end has a smaller layer id, or null.
			/// </summary>
			private static Edge FindLowerEdge(Node node, IDataAccessor layerIds)
			{
				int num = layerIds.GetInt(node);
				IEdgeCursor ec = node.CreateEdgeCursor();
				while (ec.Ok)
				{
					Edge edge2 = ec.Edge;
					int layer = layerIds.GetInt(edge2.GetOpposite(node));
					if (layer < num)
					{
						return edge2;
					}
					ec.Next();
				}
				return null;
			}

			/// <summary>
			/// Collects every incident edge whose other end has a larger layer id, so siblings and
			/// edges inside the same layer are excluded.
			/// </summary>
			private static EdgeList FindHigherEdges(Node node, IDataAccessor layerIds)
			{
				EdgeList edgeList = new EdgeList();
				int num = layerIds.GetInt(node);
				IEdgeCursor ec = node.CreateEdgeCursor();
				while (ec.Ok)
				{
					Edge edge2 = ec.Edge;
					int int2 = layerIds.GetInt(edge2.GetOpposite(node));
					if (int2 > num)
					{
						edgeList.Add((System.Object) edge2);
					}
					ec.Next();
				}
				return edgeList;
			}

			private void Init()
			{
				parentEdges = this.templateGraph.CreateNodeMap();
				this.levels = this.templateGraph.CreateNodeMap();
				nodeByPoint = new BusMap();
				this.edgeByPoint = new BusMap();
				pendingEdges = new SnapshotList();
				this.failedEdges = new EdgeList();
				this.leafProvider = new BusRouter2.BusEdgeTracer.LeafNodeProvider();
			}

			private void Cleanup()
			{
				this.templateGraph.DisposeNodeMap(levels);
				this.templateGraph.DisposeNodeMap(parentEdges);
				this.pendingEdges = null;
				this.edgeByPoint = null;
				sourceEdges = null;
				targetEdges = null;
				this.templateGraph = null;
			}

			/// <summary>
			/// The route runs between the targets of the two mapped edges. Each point of the path
			/// is recorded, overwriting an edge stored earlier for the same point. A path that
			/// reaches level 0 throws inside BuildPath and is caught below.
			/// </summary>
			private void RouteEdge(Edge edge)
			{
				try
				{
					Node node = ((Edge) sourceEdges.Get(edge)).Target;
					Node target = ((Edge) targetEdges.Get(edge)).Target;
					DoublyLinkedList path;
					if (node.Equals(target))
					{
						path = this.BuildLoopPath(node);
					}
					else
					{
						path = this.BuildPath(node, target);
					}
					this.layoutGraph.SetPath(edge, path);
					ICursor cursor = path.Cursor();
					while (cursor.Ok)
					{
						Point2D point = (Point2D) cursor.Current;
						this.edgeByPoint.Put(point, edge);
						cursor.Next();
					}
				}
				catch (InvalidOperationException)
				{
					// Failed edges keep their current path and can be read through GetResultEdges.
					this.failedEdges.Add((System.Object) edge);
				}
			}

			/// <summary>
			/// Hangs a pending template edge onto the routed paths. If neither end lies on a path,
			/// its parent edge is attached first and this edge is then tried again. An edge with no
			/// parent is dropped. Otherwise the path through the known end gets a spur out to the
			/// other end and back.
			/// </summary>
			private void Attach(Edge edge, DataMap pointMap, IDataAccessor parentProvider)
			{
				// The recursion moves toward the routed network, because each parent edge leads to
				// a lower layer of BuildParentEdges.
				if (!pointMap.ContainsKey(this.templateGraph.GetCenter(edge.Source)) && !pointMap.ContainsKey(this.templateGraph.GetCenter(edge.Target)))
				{
					Edge pathEdge = (Edge) parentProvider.Get(edge);
					if (pathEdge == null)
					{
						// Removing the edge without attaching it still shrinks the pending set, so
						// the loop in Trace moves on.
						this.pendingEdges.Remove(edge);
						return;
					}
					this.Attach(pathEdge, pointMap, parentProvider);
					this.Attach(edge, pointMap, parentProvider);
					return;
				}

				Point2D geometry;
				Point2D geometry2;
				if (pointMap.ContainsKey(this.templateGraph.GetCenter(edge.Source)))
				{
					geometry = this.templateGraph.GetCenter(edge.Source);
					geometry2 = this.templateGraph.GetCenter(edge.Target);
				}
				else
				{
					geometry = this.templateGraph.GetCenter(edge.Target);
					geometry2 = this.templateGraph.GetCenter(edge.Source);
				}
				// The spur's far end is now recorded as lying on the same edge, so edges hanging
				// off it can attach next.
				Edge edge2 = (Edge) pointMap.Get(geometry);
				pointMap.Put(geometry2, edge2);
				this.pendingEdges.Remove(edge);

				// The new path is copied up to the first occurrence of the known point, the known
				// and far points are inserted, and the rest is copied from the known point on.
				// Example: path a, g, c with a spur to q becomes a, g, q, g, c.
				Point2D[] array = BusRouter.RoundPoints(this.layoutGraph.GetPath(edge2).ToArray());
				Point2D[] array2 = new Point2D[array.Length + 2];
				int i = 0;
				while (!array[i].Equals(geometry))
				{
					array2[i] = array[i];
					i++;
				}
				array2[i] = geometry;
				array2[i + 1] = geometry2;
				for (; i < array.Length; i++)
				{
					array2[i + 2] = array[i];
				}
				this.layoutGraph.SetPath(edge2, new PointPath(array2));
			}

			/// <summary>
			/// Both ends are the same leaf, so the path goes out to the neighbour across the leaf's
			/// in-edge and back. That neighbour appears twice and the in-edge is marked used. The
			/// leaf must have an in-edge.
			/// </summary>
			private DoublyLinkedList BuildLoopPath(Node node)
			{
				DoublyLinkedList list = new DoublyLinkedList();
				list.Add((System.Object) templateGraph.GetCenter(node));
				list.Add((System.Object) templateGraph.GetCenter(node.FirstInEdge.Source));
				list.Add((System.Object) templateGraph.GetCenter(node.FirstInEdge.Source));
				list.Add((System.Object) templateGraph.GetCenter(node));
				this.pendingEdges.Remove(node.FirstInEdge);
				return list;
			}

			/// <summary>
			/// Climbs parent edges from the deeper end until both ends share a level, then climbs
			/// both ends together until they meet. Centers are prepended on the from side and
			/// appended on the to side, and every parent edge used leaves the pending set. Example:
			/// L2 at level 3, H at 2 and L1 at 1 give the path L2, H, L1.
			/// </summary>
			private DoublyLinkedList BuildPath(Node from, Node to)
			{
				int fromLevel = levels.GetInt(from);
				int toLevel = levels.GetInt(to);
				// Level 0 marks nodes that no leaf search reached. The exception is caught by
				// RouteEdge, which records the edge as failed.
				if (fromLevel == 0 || toLevel == 0)
				{
					throw new InvalidOperationException("Reached level '0' which is not used in the template graph.");
				}
				// The from end is deeper, so it steps up one level and its center is put at the
				// front.
				if (toLevel < fromLevel)
				{
					Edge parent = (Edge) this.parentEdges.Get(from);
					this.pendingEdges.Remove(parent);
					DoublyLinkedList path = this.BuildPath(parent.GetOpposite(from), to);
					path.AddFirst(templateGraph.GetCenter(from));
					return path;
				}
				if (fromLevel < toLevel)
				{
					Edge parent = (Edge) this.parentEdges.Get(to);
					this.pendingEdges.Remove(parent);
					DoublyLinkedList path = this.BuildPath(from, parent.GetOpposite(to));
					path.AddLast(templateGraph.GetCenter(to));
					return path;
				}
				// The climbs have met at a common node, which becomes the only point of the base
				// path.
				if (from.Equals(to))
				{
					DoublyLinkedList single = new DoublyLinkedList();
					single.Add((System.Object) templateGraph.GetCenter(from));
					return single;
				}
				// Same level but different nodes: both ends step up at once, so their levels stay
				// equal.
				Edge fromParent = (Edge) this.parentEdges.Get(from);
				this.pendingEdges.Remove(fromParent);
				Edge toParent = (Edge) this.parentEdges.Get(to);
				this.pendingEdges.Remove(toParent);
				DoublyLinkedList both = this.BuildPath(fromParent.GetOpposite(from), toParent.GetOpposite(to));
				both.AddFirst(templateGraph.GetCenter(from));
				both.AddLast(templateGraph.GetCenter(to));
				return both;
			}

			/// <summary>
			/// Starts a breadth-first search from every degree-one node that has no level yet. That
			/// leaf gets level 1, each newly reached node gets its predecessor's level plus one,
			/// and the edge it was reached by becomes its parent. Leaves that are reached get a
			/// level but are not expanded further.
			/// </summary>
			private void ComputeLevels()
			{
				NodeList queue = new NodeList();
				INodeCursor nc = templateGraph.CreateNodeCursor();
				while (nc.Ok)
				{
					Node node = nc.Node;
					// Leaves reached by an earlier search already have a level, so each component
					// is searched only from its first leaf in node order.
					if (levels.GetInt(node) <= 0 && leafProvider.GetBool(node))
					{
						levels.SetInt(node, 1);
						nodeByPoint.Put(templateGraph.GetCenter(node), node);
						queue.AddLast(node);
						while (!queue.Empty)
						{
							Node current = queue.PopNode();
							int level = levels.GetInt(current) + 1;
							IEdgeCursor ec = current.CreateEdgeCursor();
							while (ec.Ok)
							{
								Edge edge = ec.Edge;
								Node opposite = edge.GetOpposite(current);
								if (levels.GetInt(opposite) == 0)
								{
									this.parentEdges.Set(opposite, edge);
									levels.SetInt(opposite, level);
									nodeByPoint.Put(templateGraph.GetCenter(opposite), opposite);
									// Stopping at leaves keeps the search from passing through
									// path ends.
									if (!leafProvider.GetBool(opposite))
									{
										queue.AddLast(opposite);
									}
								}
								ec.Next();
							}
						}
					}
					nc.Next();
				}
			}

			/// <summary>
			/// Marks exactly the nodes of degree 1. Any other object reads as false.
			/// </summary>
			private sealed class LeafNodeProvider : DataAccessor
			{
				public LeafNodeProvider()
				{
				}

				public override System.Object Get(System.Object dataHolder)
				{
					return GetBool(dataHolder);
				}

				public override bool GetBool(System.Object dataHolder)
				{
					return dataHolder is Node && ((Node) dataHolder).Degree == 1;
				}
			}
		}

		/// <summary>
		/// Collects orthogonal segments as sweep events grouped by the line they lie on. It turns
		/// them into routing graph edges, splits the edges where they cross and merges collinear
		/// chains. BuildAndSplit then reduces the result to a tree that is oriented from a root.
		/// Fixed segments and fixed points change costs and block merging and pruning.
		/// </summary>
		internal class OrthogonalSegmentBuilder
		{
			internal readonly LayoutGraph routingGraph;
			internal readonly DataMap nodeByPoint;
			/// <summary>
			/// Events for horizontal lines, keyed by Y. Each value is the list of events on that
			/// line.
			/// </summary>
			private readonly DataMap horizontalEvents;
			private readonly DataMap verticalEvents;
			/// <summary>
			/// Marks routing edges that came from fixed segments. These get zero cost in the
			/// spanning tree.
			/// </summary>
			private readonly IEdgeMap fixedEdges;
			/// <summary>
			/// Points where collinear merging, dead-end pruning and root selection must not remove
			/// or use a node.
			/// </summary>
			private readonly ISet fixedPoints;

			internal OrthogonalSegmentBuilder()
			{
				routingGraph = new TemporaryGraph();
				horizontalEvents = new BusMap();
				verticalEvents = new BusMap();
				nodeByPoint = new BusMap();
				fixedEdges = MapFactory.CreateEdgeMap();
				fixedPoints = new SnapshotList();
			}

			/// <summary>
			/// Each event list for one line becomes a run of edges. Crossing segments are then
			/// split into separate edges, and finally straight degree-two nodes are merged away.
			/// </summary>
			internal virtual void BuildSegments()
			{
				IIterator horizontal = this.horizontalEvents.Values().GetIterator();
				while (horizontal.HasNext)
				{
					this.ProcessEvents((IList) horizontal.Next());
				}
				IIterator vertical = this.verticalEvents.Values().GetIterator();
				while (vertical.HasNext)
				{
					this.ProcessEvents((IList) vertical.Next());
				}
				this.SplitAtIntersections();
				this.MergeCollinear();
			}

			/// <summary>
			/// The order matters. Pruning needs the built graph, the central node needs at least
			/// one edge left, and OrientEdges needs an acyclic tree with a root of degree above
			/// one.
			/// </summary>
			internal virtual void BuildAndSplit()
			{
				this.BuildSegments();
				this.PruneToSpanningTree();
				this.RemoveIsolatedNodes();
				this.EnsureCentralNode();
				this.OrientEdges(1, null);
			}

			internal virtual LayoutGraph GetRoutingGraph()
			{
				return this.routingGraph;
			}

			internal virtual void AddFixedPoint(Point2D point)
			{
				this.fixedPoints.Add(point);
			}

			/// <summary>
			/// Adds a segment between each pair of consecutive points. A path with one point adds
			/// nothing.
			/// </summary>
			internal virtual void AddPath(Point2D[] points)
			{
				if (points.Length < 1)
				{
					return;
				}
				Point2D pos2 = points[0];
				for (int i = 1; i < points.Length; i++)
				{
					Point2D pos = points[i];
					this.AddSegment(pos2, pos);
					pos2 = points[i];
				}
			}

			internal virtual void AddSegment(Point2D p1, Point2D p2)
			{
				this.AddSegment(p1, p2, false);
			}

			/// <summary>
			/// A segment whose ends are equal on both axes is ignored. A diagonal segment throws an
			/// exception.
			/// </summary>
			internal virtual void AddSegment(Point2D p1, Point2D p2, bool isFixed)
			{
				bool flag = BusRouter.AlmostEqual(p1.Y, p2.Y);
				bool flag2 = BusRouter.AlmostEqual(p1.X, p2.X);
				if (flag && flag2)
				{
					return;
				}
				if (!flag && !flag2)
				{
					throw new InvalidOperationException("Segment is not orthogonal: " + p1 + " " + p2);
				}
				// Each segment adds four events. Two point events are placed on the crossing lines
				// at its ends, so runs on those lines break there. A start event and an end event
				// are placed on its own line.
				Point2D[] array = BusRouter2.OrderSegmentEnds(p1, p2, flag);
				this.AddEvent(new BusRouter2.SweepEvent(array[0], !flag));
				this.AddEvent(new BusRouter2.SweepEvent(array[1], !flag));
				this.AddEvent(new BusRouter2.SweepEvent(array[0], array[1], SweepEvent.StartEvent, flag, isFixed));
				this.AddEvent(new BusRouter2.SweepEvent(array[1], array[0], SweepEvent.EndEvent, flag, isFixed));
			}

			/// <summary>
			/// The key is the fixed coordinate of the event's line: Y for horizontal events and X
			/// for vertical ones.
			/// </summary>
			private void AddEvent(BusRouter2.SweepEvent sweepEvent)
			{
				double coordinate = sweepEvent.IsHorizontal() ? sweepEvent.GetPoint().Y : sweepEvent.GetPoint().X;
				double? key = new double?(coordinate);
				IList list;
				if (sweepEvent.IsHorizontal())
				{
					if (this.horizontalEvents.ContainsKey(key))
					{
						list = (IList) this.horizontalEvents.Get(key);
					}
					else
					{
						list = new DoublyLinkedList();
						this.horizontalEvents.Put(key, list);
					}
				}
				else
				{
					if (this.verticalEvents.ContainsKey(key))
					{
						list = (IList) this.verticalEvents.Get(key);
					}
					else
					{
						list = new DoublyLinkedList();
						this.verticalEvents.Put(key, list);
					}
				}
				list.Add((System.Object) sweepEvent);
			}

			private IList CollectChains()
			{
				IList iList = new DoublyLinkedList();
				iList.AddAll((ICollection) this.CollectChains(true));
				iList.AddAll((ICollection) this.CollectChains(false));
				return iList;
			}

			/// <summary>
			/// Visits routing nodes in sorted point order and finds the chain of the given
			/// orientation through each node that is not yet visited. Empty chains are dropped, and
			/// every node on a found chain is marked so that it does not start another chain.
			/// </summary>
			internal virtual IList CollectChains(bool horizontal)
			{
				IList points = new DoublyLinkedList();
				INodeCursor nodeCursor = this.routingGraph.CreateNodeCursor();
				while (nodeCursor.Ok)
				{
					points.Add((System.Object) routingGraph.GetCenter(nodeCursor.Node));
					nodeCursor.Next();
				}
				PortCandidateSource.Sort(points);
				IList chains = new DoublyLinkedList();
				INodeMap visited = routingGraph.CreateNodeMap();
				IIterator it = points.GetIterator();
				while (it.HasNext)
				{
					Node node = this.GetOrCreateNode((Point2D) it.Next());
					if (!visited.GetBool(node))
					{
						BusRouter.BusChain chain = BusRouter.BusChain.FindChain(this.routingGraph, node, horizontal);
						if (!chain.GetEdges().Empty)
						{
							chains.Add((System.Object) chain);
							IEdgeCursor edgeCursor = chain.GetEdges().Edges();
							while (edgeCursor.Ok)
							{
								visited.SetBool(edgeCursor.Edge.Source, true);
								visited.SetBool(edgeCursor.Edge.Target, true);
								edgeCursor.Next();
							}
						}
					}
				}
				routingGraph.DisposeNodeMap(visited);
				return chains;
			}

			/// <summary>
			/// Creates one edge between each pair of consecutive distinct nodes, reusing nodes by
			/// point. Fewer than two points produce no edge. Repeated consecutive points are
			/// skipped, so there can be fewer edges than points minus one.
			/// </summary>
			private Edge[] CreateEdgesAlong(IList points)
			{
				if (points.Count < 2)
				{
					return new Edge[0];
				}
				Node previous = null;
				IList list = new DoublyLinkedList();
				IIterator enumerator = points.GetIterator();
				while (enumerator.HasNext)
				{
					Node node = this.GetOrCreateNode((Point2D) enumerator.Next());
					if (previous != null && !node.Equals(previous))
					{
						list.Add((System.Object) this.routingGraph.CreateEdge(previous, node));
					}
					if (previous == null || !node.Equals(previous))
					{
						previous = node;
					}
				}
				return (Edge[]) list.ToArray(new Edge[list.Count]);
			}

			/// <summary>
			/// Nodes are shared by point, so segments that meet at a point meet at the same node.
			/// </summary>
			private Node GetOrCreateNode(Point2D point)
			{
				if (this.nodeByPoint.ContainsKey(point))
				{
					return (Node) this.nodeByPoint.Get(point);
				}
				Node node = routingGraph.CreateNode();
				routingGraph.SetSize(node, 10d, 10d);
				routingGraph.SetCenter(node, point.X, point.Y);
				this.nodeByPoint.Put(point, node);
				return node;
			}

			/// <summary>
			/// After sorting by position, with starts before point events before ends at equal
			/// positions, this tracks how many segments overlap (num) and how many fixed ones
			/// overlap (num2). The points of one continuous run are collected, and edges are
			/// created when the overlap drops back to 0. Example: [0,10] and [5,20] give points 0,
			/// 5, 10 and 20 and edges 0-5, 5-10 and 10-20. Touching segments [0,5] and [5,9] join
			/// into one run.
			/// </summary>
			private void ProcessEvents(IList events)
			{
				PortCandidateSource.Sort(events);
				int num = 0;
				int num2 = 0;
				DoublyLinkedList list2 = new DoublyLinkedList();
				DoublyLinkedList list3 = new DoublyLinkedList();
				IIterator enumerator = events.GetIterator();
				while (enumerator.HasNext)
				{
					BusRouter2.SweepEvent currentEvent = (BusRouter2.SweepEvent) enumerator.Next();
					switch (currentEvent.GetEventKind())
					{
						case SweepEvent.StartEvent:
							if (currentEvent.IsFixed())
							{
								num2++;
							}
							// Each new point records whether a fixed segment was open there. That
							// flag marks the edge starting at the point.
							if (list2.Empty || !currentEvent.GetPoint().Equals(list2.Last))
							{
								list2.Add((System.Object) currentEvent.GetPoint());
								list3.Add((System.Object) (num2 > 0));
							}
							else
							{
								// A start at an already recorded point ORs in the fixed state, so
								// a fixed segment starting there also fixes the next edge.
								bool? flag = (bool?) list3.Last;
								LinkedNode lastCell = list3.LastCell;
								lastCell.Info = (ConvertUtil.ToBool((System.IConvertible) flag) || num2 > 0);
							}
							num++;
							break;
						case SweepEvent.EndEvent:
							// The end point is added before num2 is lowered, so it still counts
							// the segment that is closing.
							if (list2.Empty || !currentEvent.GetPoint().Equals(list2.Last))
							{
								list2.Add((System.Object) currentEvent.GetPoint());
								list3.Add((System.Object) (num2 > 0));
							}
							num--;
							if (num == 0)
							{
								Edge[] array = this.CreateEdgesAlong(list2);
								int num3 = 0;
								// Edges are paired with flags by position, and the loop stops at
								// whichever list is shorter.
								for (ICursor enumerator2 = list3.Cursor(); enumerator2.Ok && num3 < array.Length; num3++)
								{
									bool? flag2 = (bool?) enumerator2.Current;
									fixedEdges.SetBool(array[num3], ConvertUtil.ToBool((System.IConvertible) flag2));
									enumerator2.Next();
								}
								list2.Clear();
								list3.Clear();
							}
							else if (num < 0)
							{
								throw new System.InvalidOperationException("Event list contains too many end events.");
							}
							if (currentEvent.IsFixed())
							{
								num2--;
							}
							break;
						default:
							// A point event breaks a run only while a run is open. Outside a run,
							// the list is empty and the event is ignored.
							if (!list2.Empty && !currentEvent.GetPoint().Equals(list2.Last))
							{
								list2.Add((System.Object) currentEvent.GetPoint());
								list3.Add((System.Object) (num2 > 0));
							}
							break;
					}
				}
				if (num > 0)
				{
					throw new System.InvalidOperationException("Event list contains too many start events.");
				}
			}

			/// <summary>
			/// Each routing edge must have a two-point path. Intersection points found for an
			/// edge's segment are added to its BusEdgePath. An edge with extra points is cut into
			/// pieces along its sorted points, and the original edge object is reused as the first
			/// piece.
			/// </summary>
			private void SplitAtIntersections()
			{
				DoublyLinkedList list = new DoublyLinkedList();
				IEdgeCursor edgeCursor = this.routingGraph.CreateEdgeCursor();
				while (edgeCursor.Ok)
				{
					list.Add((System.Object) new BusRouter2.BusEdgePath(edgeCursor.Edge));
					edgeCursor.Next();
				}
				// The handler adds every crossing point to both paths involved.
				IntersectionFinder.Intersect(list, new BusRouter2.OrthogonalSegmentBuilder.SegmentIntersectionHandler());
				ICursor cursor = list.Cursor();
				while (cursor.Ok)
				{
					BusRouter2.BusEdgePath path = (BusRouter2.BusEdgePath) cursor.Current;
					DoublyLinkedList points = path.GetPoints();
					// GetPoints always contains both end points, so a count above 2 means at least
					// one crossing lies on the edge. Example: (0,0)-(10,0) crossed at (4,0)
					// becomes (0,0)-(4,0) and (4,0)-(10,0).
					if (points.Count > 2)
					{
						Edge[] array = this.CreateEdgesAlong(points);
						if (this.fixedEdges.GetBool(path.GetEdge()))
						{
							for (int i = 0; i < array.Length; i++)
							{
								this.fixedEdges.SetBool(array[i], true);
							}
						}
						// The original edge is moved onto the first piece and the duplicate first
						// piece is removed. The edge keeps its fixed flag and any other map
						// entries.
						this.routingGraph.ChangeEdge(path.GetEdge(), array[0].Source, array[0].Target);
						this.routingGraph.RemoveEdge(array[0]);
					}
					cursor.Next();
				}
			}

			/// <summary>
			/// Removes each degree-two node that is not a fixed point and whose neighbours are
			/// collinear with it. The first edge is redirected to the far neighbour, and the second
			/// edge and the node are removed.
			/// </summary>
			private void MergeCollinear()
			{
				// Iterates over a copied node list because nodes are removed during the loop.
				INodeCursor nodeCursor = new NodeList(this.routingGraph.CreateNodeCursor()).Nodes();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					if (node.Degree != 2)
					{
						nodeCursor.Next();
						continue;
					}
					if (!this.fixedPoints.Contains(this.routingGraph.GetCenter(node)))
					{
						EdgeList edgeList = new EdgeList(node.CreateEdgeCursor());
						Edge edge = edgeList.FirstEdge();
						Edge edge2 = edgeList.LastEdge();
						if (AngleConverter.AreCollinear(this.routingGraph.GetCenter(edge.GetOpposite(node)), this.routingGraph.GetCenter(edge2.GetOpposite(node)), this.routingGraph.GetCenter(node)))
						{
							if (edge.Source.Equals(node))
							{
								this.routingGraph.ChangeEdge(edge, edgeList.LastEdge().GetOpposite(node), edge.Target);
							}
							else
							{
								this.routingGraph.ChangeEdge(edge, edge.Source, edgeList.LastEdge().GetOpposite(node));
							}
							this.routingGraph.RemoveEdge(edge2);
							this.routingGraph.RemoveNode(node);
							this.nodeByPoint.Remove(node);
						}
					}
					nodeCursor.Next();
				}
			}

			/// <summary>
			/// Collects degree-zero nodes first and removes them afterwards, so the graph's node
			/// cursor is never changed while it is read.
			/// </summary>
			private void RemoveIsolatedNodes()
			{
				NodeList list = new NodeList();
				INodeCursor nodeCursor = new NodeList(routingGraph.CreateNodeCursor()).Nodes();
				while (nodeCursor.Ok)
				{
					if (nodeCursor.Node.Degree == 0)
					{
						list.Add((System.Object) nodeCursor.Node);
					}
					nodeCursor.Next();
				}
				INodeCursor removeCursor = list.Nodes();
				while (removeCursor.Ok)
				{
					this.routingGraph.RemoveNode(removeCursor.Node);
					removeCursor.Next();
				}
			}

			/// <summary>
			/// With two or more edges nothing changes. A single edge is replaced by two edges from
			/// a new node at its midpoint, which gives a node of degree two that FindRootNode can
			/// pick. Example: (0,0)-(10,0) gets a node at (5,0).
			/// </summary>
			private void EnsureCentralNode()
			{
				if (this.routingGraph.E > 1)
				{
					return;
				}
				Edge edge = this.routingGraph.FirstEdge;
				this.routingGraph.RemoveEdge(edge);
				Node node = this.routingGraph.CreateNode();
				this.routingGraph.SetCenter(node, Point2D.Midpoint(this.routingGraph.GetCenter(edge.Source), this.routingGraph.GetCenter(edge.Target)));
				this.routingGraph.CreateEdge(node, edge.Source);
				this.routingGraph.CreateEdge(node, edge.Target);
			}

			/// <summary>
			/// Every edge on a chain gets that chain's length as its base cost. With skipFixed,
			/// fixed edges are stored as NaN, which the provider reads as 0. The shift turns longer
			/// chains into lower costs.
			/// </summary>
			private BusRouter2.ShiftedDoubleProvider CreateCostProvider(bool skipFixed)
			{
				BusRouter2.ShiftedDoubleProvider costs = new BusRouter2.ShiftedDoubleProvider(this.routingGraph.CreateEdgeMap(), 1d);
				IList chains = this.CollectChains();
				IIterator it = chains.GetIterator();
				while (it.HasNext)
				{
					BusRouter.BusChain chain = (BusRouter.BusChain) it.Next();
					IEdgeCursor ec = chain.GetEdges().Edges();
					while (ec.Ok)
					{
						if (skipFixed && this.fixedEdges.GetBool(ec.Edge))
						{
							costs.SetDouble(ec.Edge, double.NaN);
						}
						else
						{
							costs.SetDouble(ec.Edge, chain.GetLength());
						}
						ec.Next();
					}
				}
				return costs;
			}

			/// <summary>
			/// Keeps a minimum spanning tree under the shifted costs, so fixed edges and long
			/// straight chains are preferred. Non-tree edges are removed, and each end left with
			/// degree one that is not a fixed point has its last edge removed too. This peels dead
			/// ends repeatedly.
			/// </summary>
			private void PruneToSpanningTree()
			{
				BusRouter2.ShiftedDoubleProvider costs = this.CreateCostProvider(true);
				// Costs are read only after every value is set, so the shift uses the final
				// maximum.
				EdgeList treeEdges = SpanningTrees.MinimumSpanningTree(this.routingGraph, costs);
				IEdgeMap treeMarker = this.routingGraph.CreateEdgeMap();
				BusRouter.MarkEdgesTrue((DoubleDataProvider) treeMarker, (DoublyLinkedList) treeEdges);
				EdgeList removable = new EdgeList();
				IEdgeCursor edgeCursor = this.routingGraph.CreateEdgeCursor();
				while (edgeCursor.Ok)
				{
					if (!treeMarker.GetBool(edgeCursor.Edge))
					{
						removable.Add((System.Object) edgeCursor.Edge);
					}
					edgeCursor.Next();
				}
				while (!removable.Empty)
				{
					Edge edge = removable.PopEdge();
					this.routingGraph.RemoveEdge(edge);
					Node[] array = new Node[2];
					array[0] = edge.Source;
					array[1] = edge.Target;
					foreach (Node node2 in array)
					{
						// Only nodes touched by a removal are checked, so leaves that already
						// existed in the tree stay even if they are not fixed.
						if (node2.Degree == 1 && !this.fixedPoints.Contains(this.routingGraph.GetCenter(node2)))
						{
							removable.AddLast(node2.FirstInEdge != null ? node2.FirstInEdge : node2.FirstOutEdge);
						}
					}
				}
				this.routingGraph.DisposeEdgeMap((IEdgeMap) costs.GetBaseProvider());
			}

			/// <summary>
			/// Recursively makes every edge point away from the root. At each node, all in-edges
			/// except the one used to arrive are reversed, and then all out-edges are followed. On
			/// a tree this leaves every non-root node with exactly one in-edge. The recursion goes
			/// as deep as the tree is tall.
			/// </summary>
			private void OrientEdges(int depth, Edge incoming)
			{
				Node node2;
				if (incoming != null)
				{
					node2 = incoming.Target;
				}
				else
				{
					node2 = this.FindRootNode();
				}
				// The in-edges are copied before any reversal, because reversing changes the
				// node's edge lists.
				EdgeList edges = new EdgeList(node2.CreateInEdgeCursor());
				IEdgeCursor filter = edges.Edges();
				while (filter.Ok)
				{
					if (filter.Edge.Equals(incoming))
					{
						filter.Next();
						continue;
					}
					this.routingGraph.ReverseEdge(filter.Edge);
					filter.Next();
				}
				IEdgeCursor edgeCursor = node2.CreateOutEdgeCursor();
				while (edgeCursor.Ok)
				{
					this.OrientEdges(depth + 1, edgeCursor.Edge);
					edgeCursor.Next();
				}
			}

			/// <summary>
			/// Returns the last node in node order that has degree above one and is not a fixed
			/// point, or null if no node qualifies.
			/// </summary>
			private Node FindRootNode()
			{
				Node result = null;
				INodeCursor nodeCursor = routingGraph.CreateNodeCursor();
				while (nodeCursor.Ok)
				{
					Node node = nodeCursor.Node;
					if (node.Degree > 1 && !this.fixedPoints.Contains(this.routingGraph.GetCenter(node)))
					{
						result = node;
					}
					nodeCursor.Next();
				}
				return result;
			}

			/// <summary>
			/// Reports intersection points between pairs of segment paths. Both paths receive the
			/// point, so each of them is split there.
			/// </summary>
			private sealed class SegmentIntersectionHandler : IntersectionFinder.IntersectionCallback
			{
				public SegmentIntersectionHandler()
				{
				}

				public void TestIntersection(System.Object o1, System.Object o2)
				{
					BusRouter2.BusEdgePath f = (BusRouter2.BusEdgePath) o1;
					BusRouter2.BusEdgePath f2 = (BusRouter2.BusEdgePath) o2;
					AbstractPoint intersection = BusRouter.IntersectSegments(f.GetLineVector(), f2.GetLineVector(), true);
					if (intersection != null)
					{
						Point2D point = new Point2D(intersection.X, intersection.Y);
						f.AddPoint(point);
						f2.AddPoint(point);
					}
				}
			}
		}

		/// <summary>
		/// A start event, an end event or a point event on one line. At equal coordinates, events
		/// sort by kind value, which places starts before point events before ends.
		/// </summary>
		private class SweepEvent : System.IComparable
		{
			internal const int StartEvent = 0;
			internal const int PointEvent = 1;
			internal const int EndEvent = 2;
			private readonly int kind;
			private readonly Point2D point;
			private readonly Point2D otherPoint;
			private readonly bool horizontal;
			private readonly bool fixedFlag;

			internal SweepEvent(Point2D point, bool horizontal) : this(point, null, PointEvent, horizontal, false)
			{
			}

			internal SweepEvent(Point2D point, Point2D otherPoint, int kind, bool horizontal, bool fixedFlag)
			{
				this.otherPoint = otherPoint;
				this.kind = kind;
				this.point = point;
				this.horizontal = horizontal;
				this.fixedFlag = fixedFlag;
			}

			internal int GetEventKind()
			{
				return kind;
			}

			private double GetCoordinate()
			{
				return BusRouter.GetCoordinate(point, horizontal);
			}

			internal Point2D GetPoint()
			{
				return point;
			}

			internal bool IsHorizontal()
			{
				return horizontal;
			}

			public virtual bool IsFixed()
			{
				return this.fixedFlag;
			}

			/// <summary>
			/// Compares the coordinate of each event for its own orientation, then compares the
			/// kind, which breaks ties.
			/// </summary>
			public virtual int CompareTo(System.Object o)
			{
				BusRouter2.SweepEvent other = (BusRouter2.SweepEvent) o;
				int num = BusRouter.CompareDoubles(this.GetCoordinate(), other.GetCoordinate());
				if (num == 0)
				{
					return SortHelper.Compare(this.GetEventKind(), other.GetEventKind());
				}
				return num;
			}

			public override string ToString()
			{
				return "SweepEvent [" + KindName(kind) + ", horizontal=" + horizontal + ", fixed=" + fixedFlag + ", " + point + ']';
			}

			private static string KindName(int kind)
			{
				switch (kind)
				{
					case EndEvent:
						return "END";

					case StartEvent:
						return "START";

					case PointEvent:
						return "POINT";

					default:
						return "NONE";
				}
			}
		}

		/// <summary>
		/// Wraps a two-point routing edge for intersection tests. It keeps the edge's sorted
		/// segment and its bounding rectangle, and collects the crossing points reported for it.
		/// </summary>
		private class BusEdgePath : IBoundingBoxProvider
		{
			private readonly Edge edge;
			private readonly SegmentD line;
			private readonly RectangleD bounds;
			private readonly ISet points;

			internal BusEdgePath(Edge edge)
			{
				Point2D[] path = BusRouter.RoundPoints(((LayoutGraph) edge.Graph).GetPath(edge).ToArray());
				// Only single segments are supported. Edges are split into two-point paths before
				// they are wrapped.
				if (path.Length != 2)
				{
					throw new System.ArgumentException("Edge path length must be equal to 2.");
				}
				ArrayHelper.Sort((System.Array) path);
				this.edge = edge;
				line = new SegmentD(path[0].XValue, path[0].YValue, path[1].XValue, path[1].YValue);

				// Width and height come from the sorted ends. One of them is zero for an
				// orthogonal segment.
				bounds = new RectangleD(path[0].XValue, path[0].YValue, path[1].XValue - path[0].XValue, path[1].YValue - path[0].YValue);
				this.points = new SnapshotList();
			}

			public virtual RectangleD SweepLine
			{
				get
				{
					return bounds;
				}
			}

			internal virtual SegmentD GetLineVector()
			{
				return line;
			}

			internal virtual Edge GetEdge()
			{
				return edge;
			}

			internal virtual void AddPoint(Point2D point)
			{
				this.points.Add(point);
			}

			/// <summary>
			/// Returns the crossing points plus both rounded end points, added only when not
			/// already present, sorted so that consecutive points form the pieces of the edge.
			/// </summary>
			internal virtual DoublyLinkedList GetPoints()
			{
				DoublyLinkedList list = new DoublyLinkedList((ICollection) this.points);
				Point2D[] value = BusRouter.RoundPoints(((LayoutGraph) edge.Graph).GetPath(edge).ToArray());

				if (!this.points.Contains(value[0]))
				{
					list.Add((System.Object) value[0]);
				}
				if (!this.points.Contains(value[value.Length - 1]))
				{
					list.Add((System.Object) value[value.Length - 1]);
				}
				PortCandidateSource.Sort(list);
				return list;
			}
		}

		/// <summary>
		/// Stores raw values in a base provider and reads them as offset plus (maximum minus
		/// value), with negative differences clamped to 0. NaN and infinite values read as 0.
		/// Example: with offset 1 and maximum 30, a stored 10 reads as 21 and a stored 30 reads as
		/// 1. Only double access is supported.
		/// </summary>
		private class ShiftedDoubleProvider : DoubleDataProvider
		{
			private double maxValue;
			private readonly DoubleDataProvider baseProvider;
			private readonly double offset;

			internal ShiftedDoubleProvider(DoubleDataProvider baseProvider, double offset)
			{
				this.baseProvider = baseProvider;
				this.offset = offset;
				// MinValue means no finite value has been set yet. In that case every finite
				// stored value reads as just the offset.
				this.maxValue = double.MinValue;
			}

			public virtual DoubleDataProvider GetBaseProvider()
			{
				return baseProvider;
			}

			public virtual void Set(object dataHolder, object value)
			{
				if (value is double?)
				{
					this.SetDouble(dataHolder, ConvertUtil.ToDouble((System.IConvertible) value));
				}
			}

			/// <summary>
			/// The maximum tracks only finite values, so the NaN used for fixed edges does not
			/// affect the shift.
			/// </summary>
			public virtual void SetDouble(object dataHolder, double value)
			{
				this.baseProvider.SetDouble(dataHolder, value);
				if (!double.IsInfinity(value) && !double.IsNaN(value) && value > this.maxValue)
				{
					this.maxValue = value;
				}
			}

			public virtual object Get(object dataHolder)
			{
				return this.GetDouble(dataHolder);
			}

			public virtual double GetDouble(object dataHolder)
			{
				double num = this.baseProvider.GetDouble(dataHolder);
				if (double.IsNaN(num))
				{
					return 0.0;
				}
				if (double.IsInfinity(num))
				{
					return 0.0;
				}
				return this.offset + (
					    (this.maxValue - num >= 0.0)
						? this.maxValue - num
						: 0.0
					);
			}

			public virtual object GetBaseValue(object dataHolder)
			{
				return this.baseProvider.Get(dataHolder);
			}

			public virtual double GetBaseDouble(object dataHolder)
			{
				return this.baseProvider.GetDouble(dataHolder);
			}

			/// <summary>
			/// Integer and boolean access throws, because only double costs are supported.
			/// </summary>
			public virtual void SetInt(object dataHolder, int value)
			{
				throw new NotSupportedException();
			}

			public virtual void SetBool(object dataHolder, bool value)
			{
				throw new NotSupportedException();
			}

			public virtual int GetInt(object dataHolder)
			{
				throw new NotSupportedException();
			}

			public virtual bool GetBool(object dataHolder)
			{
				throw new NotSupportedException();
			}
		}
	}
}
