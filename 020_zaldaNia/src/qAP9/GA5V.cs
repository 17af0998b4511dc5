/*
 * Connects bus paths to knot nodes and knots to one another, then splits each knot into separate
 * connector nodes. The entry a(busModel, knots) first registers port candidates for every knot.
 * ConnectEdgesToKnots then routes a trial connector from each knot to each path and keeps the
 * cheapest viable ones. ConnectKnots links the knots with routed edges filtered through
 * ohYo.Minimum, after which knot edges are aligned and the knots are split. All routing goes
 * through the layouter given to the constructor and is limited to edges flagged under
 * BackboneSubgraphDpKey, with graph data providers swapped in and restored around each step.
 */
namespace qAP9 {
	using System;
	using System.Collections.Generic;
	using zaldaNia.Layout.Router;

	using Edge = zaldaNia.Algorithms.Edge;
	using Graph = zaldaNia.Algorithms.Graph;
	
	internal class GA5V {
		
		/// <summary>
		/// Bool-per-edge graph key handed to the router as its selection key; with
		/// Scope.RouteAffectedEdges set, each routing step routes the edges it flags under this
		/// key.
		/// </summary>
		private static readonly phhg<bool> BackboneSubgraphDpKey = new phhg<bool>(typeof(GA5V), "SingleBusRouter", "BackboneSubgraphDpKey");

		private readonly YA7V edgeRouter;
		private readonly mqZr layouter;

		/// <summary>
		/// Maps each knot's node to its knot. It is filled afresh by each call to a(busModel,
		/// knots) and read by GetEdgeCost, which casts the entry for an edge's source, so costed
		/// connectors need a knot node as source.
		/// </summary>
		private IDictionary<object, object> knotByNode;

		/// <summary>
		/// Weight multiplied by the count from Pj2h(edge).Jjep() in GetEdgeCost.
		/// </summary>
		private double bendCost;
		
		/// <summary>
		/// Number of paths a knot must serve as first choice to survive pruning in
		/// ConnectEdgesToKnots; the last remaining knot is kept even below it.
		/// </summary>
		private int minimumPathCount;
		
		/// <summary>
		/// Added to a connector's cost when its source knot's f() is true; not used for
		/// knot-to-knot edges.
		/// </summary>
		private double knotCost;
		
		/// <summary>
		/// Throws unless the layouter chain holds a YA7V, since every routing step configures that
		/// router.
		/// </summary>
		internal GA5V(mqZr layouter) {
			this.layouter = layouter;
			edgeRouter = a((jAYF)layouter);
			if (edgeRouter == null) {
				throw new ArgumentException("No OrthogonalEdgeRouter set as core layouter.");
			}
		}
		
		internal virtual double a() {
			return bendCost;
		}
		
		internal virtual void a(double value) {
			bendCost = value;
		}
		
		internal virtual int b() {
			return minimumPathCount;
		}
		
		internal virtual void a(int value) {
			minimumPathCount = value;
		}
		
		internal virtual double c() {
			return knotCost;
		}
		
		internal virtual void b(double value) {
			knotCost = value;
		}

		/// <summary>
		/// Order matters here. Candidates must be registered before connectors are routed, and the
		/// QlQB wrapper must be live during both routing steps. AlignKnotEdges must run while
		/// connectorInfos still exists, before it is disposed and the knots are split. The caller's
		/// knots list may lose entries.
		/// </summary>
		internal virtual Cqsf a(lAb4.CAip busModel, IList<object> knots) {
			edgeRouter.f(false);

			LqyC graph = busModel.d();

			knotByNode = new Bqwq();

			// During routing, a QlQB lookup that the old provider answers with null falls back to
			// the key itself, and the old provider is put back afterwards. With no old provider,
			// nothing is wrapped.
			IDataProvider oldProvider = graph.ijb7(LlQv.QlQB);
			if (oldProvider != null) {
				IDataProvider fallbackProvider = new IdentityFallbackProvider(oldProvider);
				graph.ujeh(LlQv.QlQB, fallbackProvider);
			}

			IDataProvider oldCandidates = graph.ijb7(eqUe.wqU2);
			NqCc candidates = busModel.b();
			graph.ujeh(eqUe.wqU2, candidates);

			// Every knot port candidate gets the same cost: the number of paths plus the number of
			// knots. For 5 paths and 3 knots, each candidate costs 8.
			int candidateCost = busModel.sj2T().Count + knots.Count;

			IIterator knotIter = mqf8.c(knots);
			while (knotIter.HasNext()) {
				kAbD knot = (kAbD)knotIter.Next();
				knotByNode[knot.Vjew()] = knot;
				candidates.Set(knot.Vjew(), a(knot, candidateCost));
			}

			// Created here and not inside ConnectEdgesToKnots because AlignKnotEdges later reads
			// these infos through UpdateTangent.
			XqXT connectorInfos = graph.Cjb0();
			ConnectEdgesToKnots(busModel, knots, connectorInfos);
			ConnectKnots(graph, knots);
			if (oldProvider != null) {
				graph.ujeh(LlQv.QlQB, oldProvider);
			}

			// Knot entries are cleared before the key is dropped, so busModel.b() keeps no knot
			// candidates.
			IIterator resetIter = mqf8.c(knots);
			while (resetIter.HasNext()) {
				kAbD knot = (kAbD)resetIter.Next();
				candidates.Set(knot.Vjew(), null);
			}

			graph.Ijbk(eqUe.wqU2);
			if (oldCandidates != null) {
				graph.ujeh(eqUe.wqU2, oldCandidates);
			}

			AlignKnotEdges(graph, knots, connectorInfos);
			graph.Fjbv(connectorInfos);

			return SplitKnots(graph, knots);
		}

		/// <summary>
		/// Builds a trial connector from every knot to every path, routes and costs these
		/// connectors, and keeps a cost-sorted list for each path. It then drops knots that too few
		/// paths choose first and resolves paths whose first connectors end at the same point.
		/// Finally it removes all connector edges, plus any knot left with EApx() of zero.
		/// </summary>
		private void ConnectEdgesToKnots(lAb4.CAip busModel, IList<object> knots, XqXT connectorInfos) {
			if (knots.Count == 0) {
				return;
			}
			
			LqyC graph = busModel.d();

			IDataProvider oldEdgeGroups = graph.ijb7(LllN.sllC);

			XqXT edgeGroups = graph.Cjb0();
			graph.ujeh(LllN.sllC, edgeGroups);
			NqCc ranks = graph.IjbT();
			XqXT routedEdges = graph.Cjb0();
			
			Phhn knotEdges = new Phhn();
			Cqsf knotNodes = new Cqsf();
			int index = 0;
			
			IIterator knotIter = mqf8.c(knots);
			while (knotIter.HasNext()) {
				rAp6 knotNode = ((kAbD)knotIter.Next()).Vjew();
				// Ranks count down from the knot count, so with 3 knots the first gets 3 and the
				// last 1; both comparers use ranks to break ties.
				ranks.SetInt(knotNode, knots.Count - index);
				knotNodes.Add(knotNode);
				index++;
			}

			IIterator pathIter = mqf8.c(busModel.sj2T());
			while (pathIter.HasNext()) {
				lAb4.pAiP path = (lAb4.pAiP)pathIter.Next();
				gqJh nodeCursor = knotNodes.iqsw();
				while (nodeCursor.vj5N()) {
					rAp6 knotNode = nodeCursor.qjnJ;
					// One connector is made per knot and path pair, so k knots and p paths give
					// k*p edges. Each is flagged for routing and grouped by path.d().
					Edge edge = graph.fjbV(knotNode, path.b());
					knotEdges.Add(edge);
					ConnectorInfo info = new ConnectorInfo(edge, path, ranks.GetInt(knotNode));
					connectorInfos.Set(edge, info);
					routedEdges.SetBool(edge, true);
					edgeGroups.Set(edge, path.d());
					nodeCursor.fj57();
				}
			}

			edgeRouter.a(Scope.RouteAffectedEdges);
			edgeRouter.b(BackboneSubgraphDpKey);
			graph.ujeh(BackboneSubgraphDpKey, routedEdges);
			// The layouter runs once per knot node. gY6x is called on that node before the run and
			// xjbP after it, xjbP is first applied to all knot nodes, and xY6i ends the sequence.
			chOO hider = new chOO(graph);
			hider.xjbP(knotNodes.iqsw());
			gqJh knotCursor = knotNodes.iqsw();
			while (knotCursor.vj5N()) {
				rAp6 knotNode = knotCursor.qjnJ;
				hider.gY6x(knotNode, true);
				layouter.ApplyLayout(graph);
				hider.xjbP(knotNode);
				knotCursor.fj57();
			}

			hider.xY6i();
			graph.Fjbv(routedEdges);
			graph.Fjbv(edgeGroups);
			graph.Ijbk(BackboneSubgraphDpKey);
			graph.Ijbk(LllN.sllC);
			if (oldEdgeGroups != null) {
				graph.ujeh(LllN.sllC, oldEdgeGroups);
			}

			// Costs are taken only after routing because they read the routed edge.
			fqJR edgeCursor = knotEdges.thhs();
			while (edgeCursor.vj5N()) {
				Edge edge = edgeCursor.SjnK;
				((ConnectorInfo)connectorInfos.Get(edge)).Cost = GetEdgeCost(graph, edge, false);
				edgeCursor.fj57();
			}

			// Each path's list is sorted by connector cost, with ties going to Rank compared with
			// swapped arguments. Sorting can change which cell holds each edge, so every info's
			// Cell is re-read from the list for later use by info.a().
			IComparer<object> costComparer = new CostComparer(connectorInfos);
			IIterator sortIter = mqf8.c(busModel.sj2T());
			while (sortIter.HasNext()) {
				lAb4.pAiP path = (lAb4.pAiP)sortIter.Next();
				path.a(costComparer);
				HhGx cell = path.BjeZ().kqOD;
				while (cell != null) {
					((ConnectorInfo)connectorInfos.Get(cell.AhGX)).Cell = cell;
					cell = cell.ShGg();
				}
			}

			// Collects, for each knot node, the paths whose first connector after sorting,
			// path.i(), starts at it.
			NqCc pathsByKnot = graph.IjbT();
			IIterator sourceIter = mqf8.c(busModel.sj2T());
			while (sourceIter.HasNext()) {
				lAb4.pAiP path = (lAb4.pAiP)sourceIter.Next();
				rAp6 knotNode = path.i().Source;
				ISet<object> knotPaths = (ISet<object>)pathsByKnot.Get(knotNode);
				if (knotPaths == null) {
					knotPaths = new oqwb();
					pathsByKnot.Set(knotNode, knotPaths);
				}

				knotPaths.Add(path.b());
			}

			// Repeatedly takes the head knot under KnotCountComparer and stops once it serves at
			// least minimumPathCount paths. Otherwise its connectors are deleted, and a path that
			// lost its first connector is credited to the source knot of its new first connector
			// before re-sorting. The loop never removes the last knot node.
			IComparer<object> knotComparer = new KnotCountComparer(pathsByKnot, ranks);
			knotNodes.iqOg(knotComparer);
			while (knotNodes.Count > 1) {
				rAp6 knotNode = knotNodes.CqsZ();
				ISet<object> knotPaths = (ISet<object>)pathsByKnot.Get(knotNode);
				if (knotPaths != null && knotPaths.Count >= minimumPathCount) {
					break;
				}

				knotNodes.GqsS();
				if (knotPaths != null) {
					knotPaths.Clear();
				}

				fqJR connectorCursor = knotNode.BApE(null);
				while (connectorCursor.vj5N()) {
					Edge connector = connectorCursor.SjnK;
					ConnectorInfo info = (ConnectorInfo)connectorInfos.Get(connector);
					// Checked before the connector is dropped, because afterwards Owner.i()
					// already names the next connector.
					bool isFirst = connector.Equals(info.Owner.i());
					graph.kjbl(connector);
					info.a();
					if (isFirst) {
						rAp6 nextKnot = info.Owner.i().Source;
						ISet<object> nextPaths = (ISet<object>)pathsByKnot.Get(nextKnot);
						if (nextPaths == null) {
							nextPaths = new oqwb();
							pathsByKnot.Set(nextKnot, nextPaths);
						}

						nextPaths.Add(info.Owner.b());
					}

					connectorCursor.fj57();
				}

				knotNodes.iqOg(knotComparer);
			}

			// Keys each path by the wjaN point of its first connector. A second path with the same
			// point goes to ResolveSharedConnector, which may advance one of the two paths and
			// re-registers both.
			IDictionary<object, object> pathsByTarget = new Bqwq();
			IIterator mergeIter = mqf8.c(busModel.sj2T());
			while (mergeIter.HasNext()) {
				lAb4.pAiP path = (lAb4.pAiP)mergeIter.Next();
				fhpl target = lAb4.a(graph.wjaN(path.i()));
				if (!pathsByTarget.ContainsKey(target)) {
					pathsByTarget[target] = path;
				} else {
					ResolveSharedConnector(graph, new lAb4.pAiP[] {(lAb4.pAiP)pathsByTarget[target], path}, pathsByTarget, connectorInfos);
				}
			}

			graph.Djb6(ranks);
			graph.Djb6(pathsByKnot);
			// Each path takes the wjaN point of its first remaining connector through path.a, and
			// then all of its connector edges leave the graph.
			IIterator cleanupIter = mqf8.c(busModel.sj2T());
			while (cleanupIter.HasNext()) {
				lAb4.pAiP path = (lAb4.pAiP)cleanupIter.Next();
				Edge first = path.BjeZ().Ohh8();
				path.a(lAb4.a(graph.wjaN(first)));
				fqJR connectorCursor = path.Vjew();
				while (connectorCursor.vj5N()) {
					graph.kjbl(connectorCursor.SjnK);
					connectorCursor.fj57();
				}
			}

			// Knots whose node reports EApx() of zero are removed from knotByNode, from the graph
			// and from the caller's knots list.
			IIterator removeIter = mqf8.c(knots);
			while (removeIter.HasNext()) {
				kAbD knot = (kAbD)removeIter.Next();
				if (knot.Vjew().EApx() == 0) {
					knotByNode.Remove(knot.Vjew());
					graph.ejbq(knot.Vjew());
					removeIter.Remove();
				}
			}
		}
        
        /// <summary>
        /// A path counts as stuck when sj2T() is true or none of its connectors leads to a free
        /// point. If both paths are stuck, nothing changes; if only one is, the other is pruned.
        /// Otherwise the path that loses less by moving to its second connector is pruned: costs 10
        /// then 12 give a difference of 2, costs 10 then 30 give 20, so the first path moves.
        /// </summary>
        private static void ResolveSharedConnector(
            LqyC graph,
			lAb4.pAiP[] paths,
            IDictionary<object, object> pathsByTarget,
			XqXT connectorInfos) {

			bool[] shared = new bool[2];
			shared[0] = paths[0].sj2T() ? true : AllConnectorsShared(graph, pathsByTarget, paths[0]);
			shared[1] = paths[1].sj2T() ? true : AllConnectorsShared(graph, pathsByTarget, paths[1]);
			if (!shared[0] || !shared[1]) {
				if (shared[0]) {
					PruneConnectors(graph, pathsByTarget, paths[1]);
				} else if (shared[1]) {
					PruneConnectors(graph, pathsByTarget, paths[0]);
				} else if (GetCostDifference(paths[0], connectorInfos) < GetCostDifference(paths[1], connectorInfos)) {
					PruneConnectors(graph, pathsByTarget, paths[0]);
				} else {
					PruneConnectors(graph, pathsByTarget, paths[1]);
				}
			}

			// Both paths are re-registered under their current first point, so the one that moved
			// claims its new point.
			for (int i = 0; i < paths.Length; ++i) {
				lAb4.pAiP path = paths[i];
				pathsByTarget[lAb4.a(graph.wjaN(path.i()))] = path;
			}
		}

		/// <summary>
		/// Cost of the second list entry minus that of the first, so the list must hold at least
		/// two connectors.
		/// </summary>
		private static double GetCostDifference(lAb4.pAiP path, XqXT connectorInfos) {
			Edge keyBegin = path.i();
			Edge keyEnd = (Edge)path.BjeZ()[1];
			double offset = ((ConnectorInfo)connectorInfos.Get(keyEnd)).Cost - ((ConnectorInfo)connectorInfos.Get(keyBegin)).Cost;
			return offset;
		}

		/// <summary>
		/// Drops leading connectors whose point is the path's own or already taken, stopping at the
		/// first free one, which then leads the list. The final entry is never removed. For
		/// example, points K (own), T (taken) and F (free) leave F first.
		/// </summary>
		private static void PruneConnectors(LqyC graph, IDictionary<object, object> pathsByTarget, lAb4.pAiP path) {
			fhpl key = lAb4.a(graph.wjaN(path.i()));
			IIterator connectorIter = path.BjeZ().b();
			while (connectorIter.HasNext()) {
				Edge edge = (Edge)connectorIter.Next();
				fhpl edgeKey = lAb4.a(graph.wjaN(edge));
				if (!key.Equals(edgeKey) && !pathsByTarget.ContainsKey(edgeKey)) {
					return;
				}

				if (connectorIter.HasNext()) {
					connectorIter.Remove();
				}
			}
		}

		/// <summary>
		/// Searches path.f() for the first edge whose point is neither the path's own nor taken. It
		/// passes that edge to bqOR on the path's list and registers it under its point, and
		/// returns false when no such edge exists.
		/// </summary>
		private static bool ReplaceConnector(LqyC graph, IDictionary<object, object> pathsByTarget,
			lAb4.pAiP path) {
			fhpl key = lAb4.a(graph.wjaN(path.i()));
			Edge selfEdge = null;
			fqJR targetEdges = path.f();
			while (targetEdges.vj5N()) {
				Edge targetEdge = targetEdges.SjnK;
				fhpl targetKey = lAb4.a(graph.wjaN(targetEdge));
				if (!key.Equals(targetKey) && !pathsByTarget.ContainsKey(targetKey)) {
					selfEdge = targetEdge;
					break;
				}

				targetEdges.fj57();
			}

            if (selfEdge == null)
            {
                return false;
            }
            path.BjeZ().bqOR(selfEdge);
            pathsByTarget[lAb4.a(graph.wjaN(selfEdge))] = path;
            return true;
		}

		/// <summary>
		/// True when every connector from path.Vjew() ends at the path's own point or at one
		/// already in pathsByTarget, so the path has no free alternative.
		/// </summary>
		private static bool AllConnectorsShared(LqyC graph, IDictionary<object, object> pathsByTarget, lAb4.pAiP path) {
			fqJR connectorsIter = path.Vjew();
			fhpl key = lAb4.a(graph.wjaN(path.i()));
			while (connectorsIter.vj5N()) {
				fhpl connKey = lAb4.a(graph.wjaN(connectorsIter.SjnK));
				if (!connKey.Equals(key) && !pathsByTarget.ContainsKey(connKey)) {
					return false;
				}

				connectorsIter.fj57();
			}

			return true;
		}

        /// <summary>
        /// Adds an edge between every pair of knots, n(n-1)/2 in all (6 for 4 knots), mirrored in a
        /// separate knotGraph. Pairs whose b() values overlap get both ends set to the overlap
        /// point and are not routed. After routing, each knotGraph edge takes its twin's cost, and
        /// every twin whose knotGraph edge is missing from ohYo.Minimum's result is removed.
        /// </summary>
        private void ConnectKnots(LqyC graph, ICollection<object> knots) {
			if (knots.Count < 2) {
				return;
			}

			XqXT routedEdges = graph.Cjb0();
			Graph knotGraph = new Graph();
			IDictionary<object, object> originalEdges = new Bqwq();
			kAbD[] knotArray = new kAbD[knots.Count];
			mqf8.a(knots, knotArray);

			rAp6[] knotGraphNodes = new rAp6[knotArray.Length];
			for (int i = 0; i < knotArray.Length; i++) {
				knotGraphNodes[i] = knotGraph.tjbA();
				for (int j = 0; j < i; j++) {
					Edge edge = graph.fjbV(knotArray[j].Vjew(), knotArray[i].Vjew());

					fl0g overlap = lAb4.a(knotArray[i].b(), knotArray[j].b(), true);
                    if (overlap == null)
                    {
                        routedEdges.SetBool(edge, true);
                    }
                    else
                    {
                        fhpl point = new fhpl(overlap.X, overlap.Y);
                        graph.Ija7(edge, point);
                        graph.djak(edge, point);
                    }
					// Lets costs and removals cross between knotGraph and the layout graph.
					originalEdges[knotGraph.fjbV(knotGraphNodes[j], knotGraphNodes[i])] = edge;
				}
			}

			edgeRouter.a(Scope.RouteAffectedEdges);
			edgeRouter.b(BackboneSubgraphDpKey);
			graph.ujeh(BackboneSubgraphDpKey, routedEdges);
			layouter.ApplyLayout(graph);
			graph.Ijbk(BackboneSubgraphDpKey);
			graph.Fjbv(routedEdges);

			XqXT costs = knotGraph.Cjb0();
			fqJR edgeCursor = knotGraph.Cjbp();
			while (edgeCursor.vj5N()) {
				Edge edge = edgeCursor.SjnK;
				costs.SetDouble(edge, GetEdgeCost(graph, (Edge)originalEdges[edge], true));
				edgeCursor.fj57();
			}

			Phhn treeEdges = ohYo.Minimum(knotGraph, costs);
			XqXT inTree = knotGraph.Cjb0();
			lAb4.a((CAMh)inTree, (qqOh)treeEdges);
			fqJR treeCursor = knotGraph.Cjbp();
			while (treeCursor.vj5N()) {
				Edge edge = treeCursor.SjnK;
				if (!inTree.GetBool(edge)) {
					graph.kjbl((Edge)originalEdges[edge]);
				}

				treeCursor.fj57();
			}

			knotGraph.Fjbv(costs);
			knotGraph.Fjbv(inTree);
		}
        
		/// <summary>
		/// Keeps one component of the owner path's e() and sets the other to coordinate: the LhpO
		/// part when horizontal, the rhp3 part otherwise. A null info or owner leaves the path
		/// untouched.
		/// </summary>
		private static void UpdateTangent(ConnectorInfo info, bool horizontal, double coordinate) {
			if (info == null) {
				return;
			}

			lAb4.pAiP edgeModel = info.Owner;
			if (edgeModel == null) {
				return;
			}
				
			fhpl srcTang = edgeModel.e();
			fhpl tangent = horizontal ? 
				new fhpl(srcTang.rhp3, coordinate) 
				: new fhpl(coordinate, srcTang.LhpO);
			edgeModel.a(tangent);
		}

		/// <summary>
		/// Snaps the knot-side segment of each edge to the knot's e(). A segment is horizontal when
		/// it changes less in LhpO than in rhp3. When this agrees with knot.a(), both segment
		/// points get the coordinate; when they disagree, only one component of the knot-side port
		/// offset is zeroed. Example: with knot.a() true, coordinate 8 and points (0,5), (40,6)
		/// (rhp3 first), LhpO changes by 1 and rhp3 by 40, so the segment becomes (0,8), (40,8).
		/// </summary>
		private void AlignKnotEdges(LqyC graph, ICollection<object> knots, IDataProvider connectorInfos) {
			IIterator knotIter = mqf8.c(knots);
			while (knotIter.HasNext()) {
				kAbD knot = (kAbD)knotIter.Next();
				double coordinate = knot.e();
				fqJR outEdges = knot.Vjew().BApE(null);
				while (outEdges.vj5N()) {
					Edge edge = outEdges.SjnK;
					ConnectorInfo info = (ConnectorInfo)connectorInfos.Get(edge);
					fhpl[] points = graph.hja6(edge).Fhp9();
					bool horizontal = Math.Abs(points[0].LhpO - points[1].LhpO) < Math.Abs(points[0].rhp3 - points[1].rhp3);
					if (knot.a() & horizontal) {
						points[0] = new fhpl(points[0].rhp3, coordinate);
						points[1] = new fhpl(points[1].rhp3, coordinate);
						graph.HjaB(edge, new mhpm(points));
						// The tangent is updated only for edges of exactly one segment, where this
						// segment is the whole edge.
						if (info != null && points.Length == 2) {
							UpdateTangent(info, true, coordinate);
						}
					} else if (knot.a() || horizontal) {
						if (knot.a()) {
							fhpl sourcePoint = graph.Fja2(edge);
							graph.sjai(edge, new fhpl(sourcePoint.rhp3, 0d));
						} else {
							fhpl sourcePoint = graph.Fja2(edge);
							graph.sjai(edge, new fhpl(0d, sourcePoint.LhpO));
						}
					} else {
						points[0] = new fhpl(coordinate, points[0].LhpO);
						points[1] = new fhpl(coordinate, points[1].LhpO);
						graph.HjaB(edge, new mhpm(points));
						if (info != null && points.Length == 2) {
							UpdateTangent(info, false, coordinate);
						}
					}

					outEdges.fj57();
				}

				// In-edges are treated the same way on their last segment and target port, without
				// updating tangents.
				fqJR inEdges = knot.Vjew().mApB(null);
				while (inEdges.vj5N()) {
					Edge edge = inEdges.SjnK;
					fhpl[] routing = graph.hja6(edge).Fhp9();
					int last = routing.Length - 1;
					bool horizontal = Math.Abs(routing[last - 1].LhpO - routing[last].LhpO) < Math.Abs(routing[last - 1].rhp3 - routing[last].rhp3);
					if (knot.a() & horizontal) {
						routing[last] = new fhpl(routing[last].rhp3, coordinate);
						routing[last - 1] = new fhpl(routing[last - 1].rhp3, coordinate);
						graph.HjaB(edge, new mhpm(routing));
					} else if (knot.a() || horizontal) {
						if (knot.a()) {
							fhpl targetPoint = graph.Wjab(edge);
							graph.PjaM(edge, new fhpl(targetPoint.rhp3, 0d));
						} else {
							fhpl targetPoint = graph.Wjab(edge);
							graph.PjaM(edge, new fhpl(0d, targetPoint.LhpO));
						}
					} else {
						routing[last] = new fhpl(coordinate, routing[last].LhpO);
						routing[last - 1] = new fhpl(coordinate, routing[last - 1].LhpO);
						graph.HjaB(edge, new mhpm(routing));
					}

					inEdges.fj57();
				}
			}
		}
        
        /// <summary>
        /// Gives each edge at a knot a new node placed at the edge's knot-side endpoint and
        /// re-attaches the edge to it with a zero port offset; the knot node itself stays. The new
        /// nodes with the smallest and largest lAb4.a position along the knot's axis are joined by
        /// one edge, so endpoints at 10, 30 and 20 join the nodes at 10 and 30. Returns all new
        /// nodes.
        /// </summary>
        private Cqsf SplitKnots(LqyC graph, ICollection<object> knots) {
			Cqsf connectorNodes = new Cqsf();

			IIterator knotIter = mqf8.c(knots);
			while (knotIter.HasNext()) {
				kAbD knot = (kAbD)knotIter.Next();
				rAp6 knotNode = knot.Vjew();
				if (knotNode.XApW() == 0) {
					continue;
				}

				// The extreme start values make the first endpoint set both the minimum and the
				// maximum.
				fhpl minPoint = new fhpl(double.MaxValue, double.MaxValue);
				fhpl maxPoint = new fhpl(double.MinValue, double.MinValue);
				rAp6 minNode = null;
				rAp6 maxNode = null;
				// The edges are copied first because xjbG moves them off the knot node during the
				// loop.
				Phhn knotEdges = new Phhn(knotNode.QApv());
				fqJR edgeCursor = knotEdges.thhs();
				while (edgeCursor.vj5N()) {
					Edge edge = edgeCursor.SjnK;
					rAp6 opposite = edge.jAye(knotNode);
					fhpl point;
					if (edge.Source.Equals(knotNode)) {
						point = lAb4.a(graph.ajbS(edge));
					} else {
						point = lAb4.a(graph.wjaN(edge));
					}

					rAp6 connectorNode = graph.tjbA();
					connectorNodes.Add(connectorNode);
					graph.djKu(connectorNode, point);
					if (!edge.Source.Equals(knotNode)) {
						graph.xjbG(edge, opposite, connectorNode);
						graph.PjaM(edge, new fhpl(0d, 0d));
					} else {
						graph.xjbG(edge, connectorNode, opposite);
						graph.sjai(edge, new fhpl(0d, 0d));
					}

					double position = lAb4.a(point, knot.a());
					if (position < lAb4.a(minPoint, knot.a())) {
						minPoint = point;
						minNode = connectorNode;
					}

					if (position > lAb4.a(maxPoint, knot.a())) {
						maxPoint = point;
						maxNode = connectorNode;
					}

					edgeCursor.fj57();
				}

				// A single edge, or edges all at one position, leave min and max on the same node,
				// so no edge is added.
				if (minNode == null || minNode.Equals(maxNode)) {
					continue;
				}

				graph.fjbV(minNode, maxNode);
			}

			return connectorNodes;
		}

		/// <summary>
		/// Sum of hja6(edge).Ahp6(), Pj2h(edge).Jjep() times bendCost, and knotCost when it is not
		/// ignored and the source knot's f() is true. Example: 100 and 2 with bendCost 5 and
		/// knotCost 10 applied give 120.
		/// </summary>
		private double GetEdgeCost(LqyC graph, Edge edge, bool ignoreKnotCost) {
			double penalty;
			if (ignoreKnotCost) {
				penalty = 0d;
			} else if (((kAbD)knotByNode[edge.Source]).f()) {
				penalty = knotCost;
			} else {
				penalty = 0d;
			}

			double bends = graph.Pj2h(edge).Jjep() * bendCost;
			return graph.hja6(edge).Ahp6() + bends + penalty;
		}
		
		/// <summary>
		/// Builds four port candidates, one per side, all with the given cost. When knot.a() is
		/// true, East and West are shifted by plus and minus half of knot.d() in the first offset
		/// component; otherwise South and North are shifted in the second. A d() of 40 gives shifts
		/// of 20 and -20.
		/// </summary>
		internal static eqUe a(kAbD knot, int cost) {
			eqUe candidates = new eqUe();
			if (knot.a()) {
				candidates.Add(LllN.nllc(0.5 * knot.d(), 0d, lqzF.East, 0d), cost);
				candidates.Add(LllN.Cll7(lqzF.South), cost);
				candidates.Add(LllN.nllc(-0.5 * knot.d(), 0d, lqzF.West, 0d), cost);
				candidates.Add(LllN.Cll7(lqzF.North), cost);
			} else {
				candidates.Add(LllN.Cll7(lqzF.East), cost);
				candidates.Add(LllN.nllc(0d, 0.5 * knot.d(), lqzF.South, 0d), cost);
				candidates.Add(LllN.Cll7(lqzF.West), cost);
				candidates.Add(LllN.nllc(0d, -0.5 * knot.d(), lqzF.North, 0d), cost);
			}

			return candidates;
		}

		/// <summary>
		/// Walks the chain through fjMc as long as the current layouter is an mqZr and returns the
		/// first YA7V it meets, or null if the chain ends without one.
		/// </summary>
		internal static YA7V a(jAYF layouter)
        {
            jAYF instance = layouter;
            while (instance is mqZr)
            {
                if (instance is YA7V)
                {
                    return (YA7V) instance;
                }

                instance = ((mqZr) instance).fjMc;
            }

            return null;
		}

		/// <summary>
		/// Answers a lookup with the key itself whenever the wrapped provider returns null.
		/// </summary>
		private sealed class IdentityFallbackProvider : DataProviderBase {
			public IdentityFallbackProvider(IDataProvider inner) {
				this.inner = inner;
			}

			private readonly IDataProvider inner;

			public override object Get(object key) {
				object o;
    			return ((o = inner.Get(key)) == null) ? key : o;
			}
		}

		/// <summary>
		/// Orders connector edges by their infos' Cost through lAb4.a; equal costs fall back to
		/// comparing Rank with the arguments swapped.
		/// </summary>
		private sealed class CostComparer : IComparer<object> {
			internal CostComparer(XqXT infos) {
				this.infos = infos;
			}

			public int Compare(object first, object second) {
				ConnectorInfo info1 = (ConnectorInfo) infos.Get(first);
				ConnectorInfo info2 = (ConnectorInfo) infos.Get(second);
				int num = lAb4.a(info1.Cost, info2.Cost);
				if (num != 0)
					return num;
				else
					return aA0I.a(info2.Rank, info1.Rank);
			}

			private readonly XqXT infos;
		}

		/// <summary>
		/// Orders knot nodes by their path sets: a node without a set comes before one with a set,
		/// then set sizes decide, then ranks. The head of this order is the knot that gets pruned
		/// next.
		/// </summary>
		private sealed class KnotCountComparer : IComparer<object> {
			public KnotCountComparer(NqCc knotsByNode, NqCc ranks) {
				this.knotsByNode = knotsByNode;
				this.ranks = ranks;
			}

			public int Compare(object first, object second) {
				ISet<object>
					knotsOfNodeA = (ISet<object>) this.knotsByNode.Get(first);
				ISet<object>
					knotsOfNodeB = (ISet<object>) this.knotsByNode.Get(second);
				if (knotsOfNodeA == null && knotsOfNodeB != null
				                         || knotsOfNodeA != null && knotsOfNodeB == null) {
					return knotsOfNodeA == null ? -1 : 1;
				}

				int value = 0;
				if (knotsOfNodeA != null) {
					value = aA0I.a(knotsOfNodeA.Count, knotsOfNodeB.Count);
				}

				return value == 0
					? aA0I.a(this.ranks.GetInt(first), this.ranks.GetInt(second))
					: value;
			}

			private readonly NqCc knotsByNode;
			private readonly NqCc ranks;
		}

		/// <summary>
		/// Per-connector record holding the owning path, its knot's rank, the list cell holding the
		/// connector and the connector's cost.
		/// </summary>
		private class ConnectorInfo {
			internal ConnectorInfo(Edge edge, lAb4.pAiP owner, int rank) {
				Owner = owner;
				Rank = rank;
				Cell = owner.a(edge);
			}

			internal readonly lAb4.pAiP Owner;
			internal readonly int Rank;

			/// <summary>
			/// Reassigned after each path's list is sorted, so it is current when a() runs.
			/// </summary>
			internal HhGx Cell;

			internal double Cost;

			/// <summary>
			/// Passes Cell to Owner.a; ConnectEdgesToKnots then reads Owner.i() as the path's next
			/// first connector.
			/// </summary>
			internal void a() {
				this.Owner.a(this.Cell);
			}
		}
	}
}
