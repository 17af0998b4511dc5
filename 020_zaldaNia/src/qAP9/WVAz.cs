/*
 * Compacts an existing layout by sliding parts of the graph toward the rest in the directions
 * listed in settings, keeping the best-scoring result and repeating while a round improves.
 * ApplyLayout prepares the graph (dummy nodes, groups, optional components, hiding or temporarily
 * rerouting straight non-orthogonal edges, layers), calls Optimize in a loop, then undoes the
 * preparation. Each Optimize round saves node centers in NodeInfo records and tries every
 * remaining direction from that same saved layout. It rejects trials that create overlaps absent
 * from the first saved layout and applies the best trial. The NodeInfo map and the rerouted-edge
 * maps are shared state, created lazily and released by the end of ApplyLayout.
 */
using System; 
using System.Collections.Generic; 
namespace qAP9 { 
	class WVAz: jAYF { 
		private readonly tlkJ settings; 
		/// <summary>
		/// Edge-to-Insets map filled by pVVU.a in ApplyLayout and read through GetEdgeInfo, which
		/// also copes with it being null.
		/// </summary>
		private XqXT edgeInfoMap; 
		/// <summary>
		/// Edges rerouted by PrepareEdges instead of hidden; null until the first such edge is
		/// found and set back to null by RestoreEdges; ReroutedEdgeFilter reads it while routing.
		/// </summary>
		private oqwb reroutedEdges; 
		/// <summary>
		/// Endpoints of each rerouted edge as they were before routing, written back by
		/// RestoreEdges.
		/// </summary>
		private XqXT sourcePoints; 
		private XqXT targetPoints; 
		/// <summary>
		/// One NodeInfo per node, created on the first Optimize call and kept across rounds so the
		/// initial overlap record survives; released and nulled at the end of ApplyLayout.
		/// </summary>
		private NqCc nodeInfoMap; 
		private qqOh nodeInfos; 
		internal WVAz(tlkJ settings) { 
			this.settings = settings; 
		} 
		public virtual void ApplyLayout(LqyC graph) { 
			NqCc dummyMap = uhOT.chOk(); 
			edgeInfoMap = uhOT.ahOd(); 
			NqCc groupMap = uhOT.chOk(); 
			pVVU.a(graph, (sbyte) settings.Njcn(), (System.Object) tlkJ.alkK, groupMap); 
			// The dummies are kept so each can be undone with Vjew after everything else has been
			// restored.
			pVVU.RVqH[] dummies = pVVU.a(graph, dummyMap, edgeInfoMap, settings.rjiP()); 
			bool useComponents = settings.njM3(); 
			pVVU.cVqO[] components; 
			// components stays null when disabled; the restore loop further down checks the same
			// flag before using it.
			if (useComponents) 
			{ 
				components = pVVU.b(graph); 
			} 
			else 
			{ 
				components = null; 
			} 
			chOO hider = new chOO (graph); 
			// Edges given to the hider here and by the group step below are all undone together by
			// hider.xY6i after optimization.
			PrepareEdges(graph, hider, groupMap); 
			pVVU.iVq9[] groups = pVVU.a(graph, components, groupMap); 
			for (int q = 0; q < groups.Length; q++)
			{ 
				// Groups for which pVVU.b holds are left alone; the others get one of two
				// treatments depending on pVVU.a.
				if (pVVU.b(groups[q]))
				{ 
					continue; 
				} 
				if (!pVVU.a(groups[q]))
				{ 
					groups[q].a(graph, hider, groupMap); 
				} 
				else
				{ 
					groups[q].a(groupMap); 
				} 
			} 
			rAp6[][] layers = pVVU.a(graph, edgeInfoMap, settings.rjiP()); 
			Cqsf addedNodes = pVVU.a(graph, edgeInfoMap, layers, settings.rjiP()); 
			Lqf3 directions = settings.dYRC(); 
			bool improved = true; 
			// Each successful round removes one direction from the list, so the loop runs at most
			// as many rounds as there are directions, or stops earlier when a round finds no
			// acceptable trial.
			while (improved && !directions.rr() && settings.qYRJ())
			{ 
				improved = Optimize(graph, directions, dummyMap, groupMap); 
			} 
			// Teardown runs roughly in reverse order of setup: added nodes, layers, hidden edges,
			// groups, rerouted edges, components, then dummies.
			for (gqJh cursor = addedNodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{ 
				graph.ejbq(cursor.qjnJ); 
			} 
			pVVU.b(layers, graph); 
			pVVU.a(layers, graph); 
			hider.xY6i(); 
			for (int s = 0; s < groups.Length; s++)
			{ 
				groups[s].b((NqCc) null); 
			} 
			RestoreEdges(graph); 
			if (useComponents)
			{ 
				for (int t = 0; t < components.Length; t++)
				{ 
					components[t].a(graph); 
				} 
			} 
			for (int u = 0; u < dummies.Length; u++)
			{ 
				dummies[u].Vjew(); 
			} 

			// The NodeInfo map is only allocated by Optimize, so it is still null when no round
			// ran.
			if (nodeInfoMap != null)
			{ 
				graph.Djb6(nodeInfoMap); 
				nodeInfoMap = null; 
				nodeInfos = null; 
			} 
		} 

		/// <summary>
		/// Tries every remaining direction from the positions saved by InitNodeInfos and commits
		/// the best overlap-free one. Returns false, with positions unchanged, when no trial moved
		/// anything or every trial that moved created a new overlap.
		/// </summary>
		private bool Optimize(LqyC graph, Lqf3 directions, NqCc dummyMap, NqCc groupMap) { 
			InitNodeInfos(graph); 
			// the node positions of the best result so far 
			NqCc bestPositions = null; 
			// the best score so far 
			double bestScore = double.MinValue; 
			// the direction used for the best result 
			hqSe bestDirection = null; 
			// the step size 
			double stepSize = settings.Xjgu(); 
			// Example: stepSize 2 and spacing 10 give baseDistance 10, and with factor 2
			// searchDistance is 20; the floor of 5 keeps the window from collapsing when both
			// settings are tiny.
			double baseDistance = System.Math.Max(5d, System.Math.Max(stepSize, settings.rjiP())); 
			int factor = settings.qYRJ() ? 2 : 5; 
			double searchDistance = baseDistance * factor; 
			IDataProvider fixedNodes = graph.ijb7(tlkJ.hlkC); 
			for (int index = 0; index < directions.get_Count(); index++)
			{ 
				hqSe direction = (hqSe) directions.get_Item(index); 
				// Right and nqSg count as positive; they flip the sign of each shift and the order
				// of the gap measurement.
				bool positive = hqSe.Right.Equals((object) direction) || hqSe.nqSg.Equals((object) direction); 
				// The moving set starts from fixed nodes and nodes lying wholly past the area on
				// the direction's side, expanded by pVVU.a using groupMap.
				Cqsf moved = pVVU.a(CollectFixedNodes(graph, direction, fixedNodes, dummyMap), graph, direction, (ISet<object>) null, (IDataProvider) groupMap); 
				ISet<object> movedSet = new oqwb((ICollection<object>) moved); 
				double totalShift = 0; 
				// Each pass pushes the moving set toward the rest as far as the gap allows, then
				// pulls in whatever lies within searchDistance of its border; passes stop once
				// every node is moving or blocking.kqOp() holds.
				while (moved.Count < graph.yAmf())
				{ 
					IList<object> obstacles = CollectObstacles(graph, moved, movedSet, direction); 
					zh1E border = CreateBorder(obstacles, direction.HqSk); 
					oqwb remainingSet = new oqwb(); 
					Cqsf remaining = CollectRemainingNodes(graph, movedSet, remainingSet); 
					// The rest of the graph gets its own border, built with the true flag, and the
					// gap is measured against it.
					zh1E remainingBorder = IAzI.a(CollectObstacles(graph, remaining, remainingSet, direction), direction, true); 
					double gap = positive ? remainingBorder.UYvP(border) : border.UYvP(remainingBorder); 
					// Spacing is subtracted from the gap before pVVU.b combines it with stepSize,
					// and only a positive result moves anything.
					double shift = pVVU.b(gap - settings.rjiP(), stepSize); 
					if (shift > 0)
					{ 
						// Example: direction Right with shift 30 gives delta -30, so the moving
						// nodes go 30 left and the border is moved by the same amount, keeping the
						// next blocking test in step with the new positions.
						double delta = positive ? -shift : shift; 
						totalShift += delta; 
						double dx = direction.Horizontal ? delta : 0; 
						double dy = direction.Horizontal ? 0 : delta; 
						pVVU.a(moved.iqsw(), graph, dx, dy); 
						border.pY68(delta); 
					} 
					Cqsf blocking = CollectBlockingNodes(movedSet, border, graph, direction.HqSk, searchDistance); 
					Cqsf added = pVVU.a(blocking, graph, direction, movedSet, (IDataProvider) groupMap); 
					moved.WqOY(added); 
					mqf8.b<object>((ICollection<object>) movedSet, (IEnumerable<object>) added); 
					if (blocking.kqOp())
					{ 
						break; 
					} 
				} 

				// Shifting every node back by the total keeps the moving set's net position and
				// moves all others the other way; in the example, totalShift -30 returns the
				// moving nodes and leaves nodes that joined later 30 further right.
				if (totalShift != 0)
				{ 
					if (direction.Horizontal)
					{ 
						pVVU.a(graph.Vjbm(), graph, -totalShift, 0); 
					} 
					else
					{ 
						pVVU.a(graph.Vjbm(), graph, 0, -totalShift); 
					} 
					// Trials that create an overlap not recorded when the NodeInfos were created
					// are discarded without scoring.
					if (!HasNewOverlaps(graph))
					{ 
						double score = Evaluate(graph, direction); 
						// bestScore starts at double.MinValue so the first accepted trial always
						// wins; later ones must beat it strictly, so ties keep the earlier
						// direction.
						if (score > bestScore)
						{ 
							bestScore = score; 
							bestDirection = direction; 
							if (bestPositions == null)
							{ 
								// The node map is allocated once, overwritten by each better trial
								// and released after being applied below.
								bestPositions = graph.IjbT(); 
							} 
							for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
							{ 
								bestPositions.Set(cursor.qjnJ, graph.JjK9(cursor.qjnJ)); 
							} 
						} 
					} 
				} 

				// Every trial, accepted or not, is reset to the saved centers so the next
				// direction starts from the same layout.
				for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
				{ 
					NodeInfo info = (NodeInfo) nodeInfoMap.Get(cursor.qjnJ); 
					graph.djKu(cursor.qjnJ, info.GetCenterX(), info.GetCenterY()); 
				} 
			} 

			if (bestDirection == null)
			{ 
				return false; 
			} 
			// Removing the winning direction is what lets the loop in ApplyLayout end.
			directions.Remove(bestDirection); 
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{ 
				graph.djKu(cursor.qjnJ, (fhpl) bestPositions.Get(cursor.qjnJ)); 
			} 
			graph.Djb6(bestPositions); 
			return true; 
		} 

		/// <summary>
		/// Refreshes every NodeInfo's bounds from the trial positions and reruns the sweep with a
		/// checking handler, which flags any reported pair not recorded when the infos were
		/// created.
		/// </summary>
		private bool HasNewOverlaps(LqyC graph) { 
			IIterator cursor = nodeInfos.b(); 
			while (cursor.HasNext())
			{ 
				NodeInfo info = (NodeInfo) cursor.Next(); 
				info.SetBounds(graph.QjaU(info.GetNode())); 
			} 
			OverlapHandler handler = new OverlapHandler(true); 
			lAu0.MAu6(nodeInfos, handler); 
			return handler.newOverlapFound; 
		} 

		/// <summary>
		/// On the first call builds one NodeInfo per node and records the pairs the lAu0.MAu6 sweep
		/// reports for the starting layout; later calls only refresh bounds and centers, so the
		/// overlap baseline stays that of the first round.
		/// </summary>
		private void InitNodeInfos(LqyC graph)
		{
			bool created = false;
			if (nodeInfoMap == null) { 
				nodeInfoMap = graph.IjbT(); 
				nodeInfos = new qqOh(); 
				created = true; 
			} 
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{ 
				rAp6 node = cursor.qjnJ; 
				NodeInfo info; 
				if (created)
				{ 
					info = new NodeInfo(node); 
					nodeInfoMap.Set(node, info); 
					nodeInfos.Add(info); 
				} 
				else
				{ 
					info = (NodeInfo) nodeInfoMap.Get(node); 
				} 
				vAxE bounds = graph.QjaU(node); 
				info.SetBounds(bounds); 
				// These centers are what Optimize passes to graph.djKu to reset each node after a
				// trial; e.g. X 10 and width 40 give centerX 30.
				info.SetCenterX(bounds.X + bounds.Width * 0.5); 
				info.SetCenterY(bounds.Y + bounds.Height * 0.5); 
			} 
			if (created)
			{ 
				lAu0.MAu6(nodeInfos, new OverlapHandler(false)); 
			} 
		} 

		/// <summary>
		/// Walks a copy of the edge list, since hider.xjbP is called inside the loop, and skips
		/// edges where gAy7 holds or that are not straight and non-orthogonal. Of the rest, edges
		/// whose endpoints do not share a group are rerouted when settings.QYRX exceeds 200; all
		/// others go to the hider.
		/// </summary>
		private void PrepareEdges(LqyC graph, chOO hider, NqCc groupMap) { 
			long limit = settings.QYRX(); 
			for (fqJR cursor = new Phhn (graph.Cjbp()).thhs(); cursor.vj5N(); cursor.fj57())
			{ 
				zaldaNia.Algorithms.Edge edge = cursor.SjnK; 
				if (edge.gAy7())
				{ 
					continue; 
				} 
				RAY7 edgeLayout = graph.Pj2h(edge); 
				if (!IsStraightNonOrthogonal(graph, edge, edgeLayout))
				{ 
					continue; 
				} 
				if (limit > 200 && !HaveSameGroup(edge, groupMap))
				{ 
					// The set and both point maps are created together on the first rerouted edge,
					// so RestoreEdges only needs to test the set.
					if (reroutedEdges == null)
					{ 
						reroutedEdges = new oqwb(); 
						sourcePoints = graph.Cjb0(); 
						targetPoints = graph.Cjb0(); 
					} 
					reroutedEdges.Add(edge); 
					// Endpoints are saved before routing changes the edge so RestoreEdges can put
					// them back.
					sourcePoints.Set(edge, edgeLayout.SourcePoint); 
					targetPoints.Set(edge, edgeLayout.TargetPoint); 
				} 
				else
				{ 
					hider.xjbP(edge); 
				} 
			} 

			if (reroutedEdges != null && !reroutedEdges.rr())
			{ 
				RouteEdges(graph); 
			} 
		} 
		private bool HaveSameGroup(zaldaNia.Algorithms.Edge edge, NqCc groupMap){ 
			System.Object sourceGroup = groupMap.Get(edge.Source); 
			System.Object targetGroup = groupMap.Get(edge.Target); 
			// Nodes without a group never count as sharing one, and groups are compared by
			// reference.
			return sourceGroup != null && sourceGroup == targetGroup; 
		} 
		private bool IsStraightNonOrthogonal(LqyC graph, zaldaNia.Algorithms.Edge edge, RAY7 edgeLayout){ 
			// Straight means Jjep reports zero for the layout; PVR1.a judges orthogonality from
			// the two endpoints.
			if (edgeLayout.Jjep() == 0 && !PVR1.a(graph.ajbS(edge), graph.wjaN(edge)))
			{ 
				return true; 
			} 
			return false; 
		} 
		/// <summary>
		/// Runs the bALm router with every listed penalty and limit set to zero, limited to edges
		/// that ReroutedEdgeFilter accepts, under a fresh key object registered on the graph before
		/// the call and removed after it.
		/// </summary>
		private void RouteEdges(LqyC graph){ 
			bALm router = new bALm(null); 
			router.wjkF(0L); 
			router.ijkS(0); 
			router.Djkx(false); 
			router.PjkT.xj7V(0); 
			router.PjkT.OjNS(0); 
			router.PjkT.IjNQ(0); 
			router.PjkT.xj7x.SetEdgeCrossingPenalty(0); 
			router.PjkT.xj7x.SetNodeCrossingPenalty(0); 
			router.PjkT.xj7x.SetGroupNodeCrossingPenalty(0); 
			router.PjkT.xj7x.SetMinimumNodeCornerDistancePenalty(0); 
			router.PjkT.xj7x.SetMinimumFirstSegmentLengthPenalty(0); 
			router.PjkT.xj7x.SetMinimumLastSegmentLengthPenalty(0); 
			router.PjkT.xj7x.SetPortViolationPenalty(0); 
			router.Qjkg = zaldaNia.Layout.Router.Scope.RouteAffectedEdges; 
			router.PjkK = new System.Object(); 
			graph.ujeh(router.PjkK, new ReroutedEdgeFilter(this)); 
			router.ApplyLayout(graph); 
			graph.Ijbk(router.PjkK); 
		} 

		/// <summary>
		/// Calls tjeT on each rerouted edge's layout and writes back the saved endpoints, then
		/// releases both point maps and clears the set so a second call does nothing.
		/// </summary>
		private void RestoreEdges(LqyC graph){ 
			if (reroutedEdges != null) { 
				IIterator cursor; 
				for (cursor = reroutedEdges.ri(); cursor.HasNext(); )
				{ 
					zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) cursor.Next(); 
					RAY7 edgeLayout = graph.Pj2h(edge); 
					edgeLayout.tjeT(); 
					edgeLayout.SourcePoint = (fhpl) sourcePoints.Get(edge); 
					edgeLayout.TargetPoint = (fhpl) targetPoints.Get(edge); 
				} 
				graph.Fjbv(sourcePoints); 
				graph.Fjbv(targetPoints); 
				reroutedEdges = null;
			} 
		} 

		/// <summary>
		/// When mqf8.b holds for the obstacles, the border is one line from double.MinValue to
		/// double.MaxValue at a side of settings.FYRe: X for Right, X + Width for Left, Y for nqSg,
		/// Y + Height for cqSx; any other direction throws. Otherwise IAzI.a builds it from the
		/// obstacles with the false flag.
		/// </summary>
		private zh1E CreateBorder(IList<object> obstacles, hqSe direction) { 
			if (mqf8.b<object>((ICollection<object>) obstacles))
			{ 
				vAxE area = settings.FYRe; 
				double coordinate; 
				if (hqSe.Right.Equals((System.Object) direction))
				{ 
					coordinate = area.X; 
				} 
				else if (hqSe.Left.Equals((System.Object) direction))
				{ 
					coordinate = area.X + area.Width; 
				} 
				else if (hqSe.nqSg.Equals((System.Object) direction))
				{ 
					coordinate = area.Y; 
				} 
				else if (hqSe.cqSx.Equals((System.Object) direction))
				{ 
					coordinate = area.Y + area.Height; 
				} 
				else
				{ 
					throw new System.ArgumentException(); 
				} 
				return new zh1E (double.MinValue, double.MaxValue, coordinate); 
			} 
			else
			{ 
				return IAzI.a(obstacles, direction, false); 
			} 
		} 

		/// <summary>
		/// Gathers obstacle shapes for a node set: each node's bounds (with labels when CjMj
		/// holds), plus one shape per edge from GetConnectingEdges, widened by its Insets through
		/// pVVU.a or else the bare segment.
		/// </summary>
		private IList<object> CollectObstacles(LqyC graph, Cqsf nodes, ISet<object> nodeSet, hqSe direction) { 
			bool considerLabels = settings.CjMj(); 
			IList<object> result = new Lqf3 (nodes.Count); 
			for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{ 
				vAxE bounds = pVVU.a(cursor.qjnJ, graph, considerLabels); 
				result.Add(IAzI.tAzZ.a(bounds)); 
			} 
			for (fqJR edges = GetConnectingEdges(nodes, nodeSet).thhs(); edges.vj5N(); edges.fj57())
			{ 
				zaldaNia.Algorithms.Edge edge = edges.SjnK; 
				Insets info = GetEdgeInfo(edge); 
				fhpl source = graph.ajbS(edge); 
				fhpl target = graph.wjaN(edge); 
				if (info != null)
				{ 
					vAxE bounds = pVVU.a(source, target, info, direction); 
					result.Add(IAzI.tAzZ.a(bounds)); 
				} 
				else
				{ 
					result.Add(IAzI.tAzZ.a(source, target)); 
				} 
			} 
			return result; 
		} 
		/// <summary>
		/// Falls back to pVVU.sVVB when the map is missing or has no entry for the edge.
		/// </summary>
		private Insets GetEdgeInfo(zaldaNia.Algorithms.Edge edge){ 
			Insets info = edgeInfoMap != null ? (Insets) edgeInfoMap.Get(edge) : null; 
			return info != null ? info : pVVU.sVVB; 
		} 
		/// <summary>
		/// Takes the edges BApE(null) yields for each node in nodes and keeps those whose target is
		/// in nodeSet; the source side is not checked against the set.
		/// </summary>
		private static Phhn GetConnectingEdges(Cqsf nodes, ISet<object> nodeSet){ 
			Phhn result = new Phhn (); 
			for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{ 
				for (fqJR edges = cursor.qjnJ.BApE(null); edges.vj5N(); edges.fj57())
				{ 
					zaldaNia.Algorithms.Edge edge = edges.SjnK; 
					if (nodeSet.Contains(edge.Target))
					{ 
						result.Add(edge); 
					} 
				} 
			} 
			return result; 
		} 
		/// <summary>
		/// Finds nodes outside the moving set that lie within searchDistance past the border. The
		/// border is queried over the node's extent across the direction, widened by spacing on
		/// both sides, so nodes beside the border's ends also count.
		/// </summary>
		private Cqsf CollectBlockingNodes(ISet<object> movedNodes, zh1E border, LqyC graph, hqSe direction, double searchDistance){ 
			double spacing = settings.rjiP(); 
			Cqsf result = new Cqsf (); 
			oqwb collected = new oqwb (); 
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{ 
				rAp6 node = nodes.qjnJ; 
				if (movedNodes.Contains(node) || collected.Contains(node))
				{ 
					continue; 
				} 
				vAxE bounds = pVVU.a(node, graph, settings.CjMj()); 
				double maxX = bounds.X + bounds.Width; 
				double maxY = bounds.Y + bounds.Height; 
				if (hqSe.Right.Equals((System.Object) direction))
				{ 
					double limit = border.GYvR(bounds.Y - spacing, maxY + spacing); 
					// Example for Right: limit 100 and searchDistance 20 collect a node starting
					// at X 115 but not one at 125; collected.Add also keeps a node from being
					// listed twice.
					if (bounds.X < limit + searchDistance && collected.Add(node))
					{ 
						result.Add(node); 
					} 
				} 
				else if (hqSe.Left.Equals((System.Object) direction))
				{ 
					double limit = border.IYvG(bounds.Y - spacing, maxY + spacing); 
					if (maxX > limit - searchDistance && collected.Add(node))
					{ 
						result.Add(node); 
					} 
				} 
				else if (hqSe.nqSg.Equals((System.Object) direction))
				{ 
					double limit = border.GYvR(bounds.X - spacing, maxX + spacing); 
					if (bounds.Y < limit + searchDistance && collected.Add(node))
					{ 
						result.Add(node); 
					} 
				} 
				else if (hqSe.cqSx.Equals((System.Object) direction))
				{ 
					double limit = border.IYvG(bounds.X - spacing, maxX + spacing); 
					if (maxY > limit - searchDistance && collected.Add(node))
					{ 
						result.Add(node); 
					} 
				} 
			} 
			// Edges with no moving endpoint are tested the same way on their Insets-widened
			// bounds; a hit hands the edge to pVVU.a along with result and collected.
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{ 
				zaldaNia.Algorithms.Edge edge = edges.SjnK; 
				if (movedNodes.Contains(edge.Source) || movedNodes.Contains(edge.Target))
				{ 
					continue; 
				} 
				vAxE bounds = pVVU.a(graph.ajbS(edge), graph.wjaN(edge), GetEdgeInfo(edge), direction.HqSk); 
				double maxX = bounds.X + bounds.Width; 
				double maxY = bounds.Y + bounds.Height; 
				if (hqSe.Right.Equals((System.Object) direction))
				{ 
					double limit = border.GYvR(bounds.Y - spacing, maxY + spacing); 
					if (bounds.X < limit + searchDistance)
					{ 
						pVVU.a(edge, result, (ISet<object>) collected); 
					} 
				} 
				else if (hqSe.Left.Equals((System.Object) direction))
				{ 
					double limit = border.IYvG(bounds.Y - spacing, maxY + spacing); 
					if (maxX > limit - searchDistance)
					{ 
						pVVU.a(edge, result, (ISet<object>) collected); 
					} 
				} 
				else if (hqSe.nqSg.Equals((System.Object) direction))
				{ 
					double limit = border.GYvR(bounds.X - spacing, maxX + spacing); 
					if (bounds.Y < limit + searchDistance)
					{ 
						pVVU.a(edge, result, (ISet<object>) collected); 
					} 
				} 
				else if (hqSe.cqSx.Equals((System.Object) direction))
				{ 
					double limit = border.IYvG(bounds.X - spacing, maxX + spacing); 
					if (maxY > limit - searchDistance)
					{ 
						pVVU.a(edge, result, (ISet<object>) collected); 
					} 
				} 
			} 
			return result; 
		} 
		/// <summary>
		/// A node passing the EhmX threshold and the jAx2 test against settings.FYRe adds the node
		/// count, an edge whose endpoint box passes jAx2 adds one, and the total is halved by axis
		/// and preference. Example: 10 nodes, 3 qualifying nodes and 4 qualifying edges give 34, or
		/// 17 for a horizontal trial with preference 1.
		/// </summary>
		private double Evaluate(LqyC graph, hqSe direction){ 
			double score = 0; 
			vAxE area = settings.FYRe; 
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{ 
				vAxE bounds = pVVU.a(nodes.qjnJ, graph, settings.CjMj()); 
				if (bounds.EhmX > pVVU.jVVv && vAxE.jAx2(area, bounds))
				{ 
					score += graph.yAmf(); 
				} 
			} 
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{ 
				zaldaNia.Algorithms.Edge edge = edges.SjnK; 
				if (vAxE.jAx2(new AA4F (graph.ajbS(edge), graph.wjaN(edge)).Oje4, area))
				{ 
					score++; 
				} 
			} 
			sbyte preference = settings.xYRK(); 
			if (direction.Horizontal && (preference == 1 || preference == 3))
			{ 
				score *= 0.5; 
			} 
			if (direction.Vertical && (preference == 2 || preference == 0))
			{ 
				score *= 0.5; 
			} 
			return score; 
		} 

		/// <summary>
		/// Returns every node not in excluded and fills remainingSet with the same nodes, so the
		/// caller gets both a list and a set.
		/// </summary>
		private static Cqsf CollectRemainingNodes(LqyC graph, ISet<object> excluded, ISet<object> remainingSet){ 
			Cqsf result = new Cqsf (); 
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{ 
				rAp6 node = cursor.qjnJ; 
				if (!excluded.Contains(node))
				{ 
					result.Add(node); 
					remainingSet.Add(node); 
				} 
			} 
			return result; 
		} 
		/// <summary>
		/// Seeds the moving set: nodes marked by fixedNodes, nodes whose dummy's a() is marked, and
		/// nodes lying wholly past settings.FYRe on the direction's side, e.g. for Right, X greater
		/// than area.X + area.Width.
		/// </summary>
		private Cqsf CollectFixedNodes(LqyC graph, hqSe direction, IDataProvider fixedNodes, NqCc dummyMap){ 
			vAxE area = settings.FYRe; 
			Cqsf result = new Cqsf (); 
			for (gqJh cursor = graph.Vjbm(); cursor.vj5N(); cursor.fj57())
			{ 
				rAp6 node = cursor.qjnJ; 
				if (fixedNodes != null && fixedNodes.GetBool(node))
				{ 
					result.Add(node); 
					continue; 
				} 
				pVVU.RVqH dummy = (pVVU.RVqH) dummyMap.Get(node); 
				if (dummy != null && fixedNodes != null && fixedNodes.GetBool(dummy.a()))
				{ 
					result.Add(node); 
					continue; 
				} 
				vAxE bounds = pVVU.a(node, graph, settings.CjMj()); 
				if (hqSe.Right.Equals((System.Object) direction))
				{ 
					if (bounds.X > area.X + area.Width)
					{ 
						result.Add(node); 
					} 
				} 
				else if (hqSe.Left.Equals((System.Object) direction))
				{ 
					if (bounds.X + bounds.Width < area.X)
					{ 
						result.Add(node); 
					} 
				} 
				else if (hqSe.nqSg.Equals((System.Object) direction))
				{ 
					if (bounds.Y > area.Y + area.Height)
					{ 
						result.Add(node); 
					} 
				} 
				else if (hqSe.cqSx.Equals((System.Object) direction))
				{ 
					if (bounds.Y + bounds.Height < area.Y)
					{ 
						result.Add(node); 
					} 
				} 
			} 
			return result; 
		} 
		/// <summary>
		/// Answers from the stage's live reroutedEdges set, which is non-null whenever RouteEdges
		/// runs.
		/// </summary>
		private sealed class ReroutedEdgeFilter: DataProviderBase { 
			private readonly WVAz stage; 
			public ReroutedEdgeFilter(WVAz stage) { 
				this.stage = stage; 
			} 
			public override bool GetBool(System.Object edge){ 
				return stage.reroutedEdges.Contains(edge); 
			} 
		} 
		/// <summary>
		/// Per-node record holding the center saved for resets, the current bounds handed to the
		/// sweep through sjev, and the nodes it overlapped at initialization.
		/// </summary>
		private sealed class NodeInfo: pAuO { 
			private rAp6 node; 
			// the nodes whose bounds overlapped this node initially 
			private oqwb overlapping; 
			private double centerX; 
			private double centerY; 
			private vAxE bounds; 
			internal NodeInfo(rAp6 node) { 
				this.node = node; 
			} 
			internal rAp6 GetNode() { 
				return node; 
			} 
			internal double GetCenterX() { 
				return centerX; 
			} 
			internal void SetCenterX(double value) { 
				centerX = value; 
			} 
			internal double GetCenterY() { 
				return centerY; 
			} 
			internal void SetCenterY(double value) { 
				centerY = value; 
			} 
			internal vAxE GetBounds() { 
				return bounds; 
			} 
			internal void SetBounds(vAxE value) { 
				bounds = value; 
			} 
			/// <summary>
			/// Records the pair on both sides, so Overlaps gives the same answer whichever info it
			/// is called on.
			/// </summary>
			internal void AddOverlap(NodeInfo other){ 
				if (overlapping == null)
				{ 
					overlapping = new oqwb (); 
				} 
				overlapping.Add(other.node); 
				if (other.overlapping == null)
				{ 
					other.overlapping = new oqwb (); 
				} 
				other.overlapping.Add(node); 
			} 
			internal bool Overlaps(NodeInfo other){ 
				return overlapping != null && overlapping.Contains(other.node); 
			} 
			public vAxE sjev(){ 
				return GetBounds(); 
			} 
		} 
		/// <summary>
		/// Receives pairs from lAu0.MAu6: in recording mode it stores each pair, in check mode it
		/// sets newOverlapFound at the first pair not stored.
		/// </summary>
		private class OverlapHandler: lAu0.wAuB { 
			internal bool newOverlapFound; 
			private bool checkMode; 
			internal OverlapHandler(bool checkMode) { 
				this.checkMode = checkMode; 
			} 
			public virtual void Ej2q(System.Object first, System.Object second){ 
				NodeInfo firstInfo = (NodeInfo) first; 
				NodeInfo secondInfo = (NodeInfo) second; 
				if (checkMode)
				{ 
					if (!newOverlapFound && !firstInfo.Overlaps(secondInfo))
					{ 
						newOverlapFound = true; 
					} 
				} 
				else
				{ 
					firstInfo.AddOverlap(secondInfo); 
				} 
			} 
		} 
	} 
} 
