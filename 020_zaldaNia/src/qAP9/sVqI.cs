/*
 * Moves nodes, and in some modes edge paths, out of a rectangle taken from settings.FYRe in a
 * graph that already has a layout, then hands the affected edges to settings.XYRW() for new
 * routes. ApplyLayout drives the work. It checks whether anything meets the area, hides edges of a
 * group node's path, installs margins that keep routes near their ports, and calls ClearArea once
 * for the area and then once per node on the group path. ClearArea tries to push separate
 * components apart via TryMoveComponents; otherwise it scores one Candidate per allowed direction
 * with GetCost and applies the cheapest. Per-call state lives in fields that Cleanup resets at the
 * end.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class sVqI : jAYF
	{
		/// <summary>
		/// graph, clearArea, originalArea, overlappingNodes, groupDescendants, ignoredNodes and
		/// both margin providers are set during ApplyLayout and nulled by Cleanup; settings,
		/// strategy, grouping and stateHelper keep their last values between calls.
		/// </summary>
		private LqyC graph;

		private sbyte strategy;

		/// <summary>
		/// Starts equal to originalArea, but ProcessGroupPath points it at each path node's bounds
		/// in turn; edge and label crossing tests in ComputeCandidate and the area passed to
		/// routing keep using originalArea.
		/// </summary>
		private vAxE clearArea;

		private vAxE originalArea;

		private klQi grouping;

		private Cqsf overlappingNodes;

		private dl7s settings;

		private bVqe stateHelper;

		/// <summary>
		/// Filled by ClearArea from grouping.aYUs when a group node is set; ProcessGroupPath adds
		/// it to ignoredNodes, which ComputeCandidate skips, so later passes do not move these
		/// nodes.
		/// </summary>
		private Cqsf groupDescendants;

		private oqwb ignoredNodes;

		/// <summary>
		/// Whatever the graph had under Wlql.LlqP before the call; RouteEdges reinstates it while
		/// routing, and Cleanup restores or removes it at the end.
		/// </summary>
		private IDataProvider originalMarginProvider;

		private IDataProvider marginProvider;

        internal sVqI(dl7s g)
		{
			// The field is assigned before the null check, and a null argument throws
			// ArgumentException.
			settings = g;
			if (g == null)
			{
				throw new ArgumentException();
			}
		}

        public virtual void ApplyLayout(LqyC g)
		{
			graph = g;
			// strategy picks the directions GetDirections offers; both area fields start from the
			// same settings rectangle.
			strategy = settings.xYRK();
			clearArea = settings.FYRe;
			originalArea = settings.FYRe;
			// Returns before any node or edge is touched when nothing meets the area.
			if (IsAreaFree())
			{
				return;
			}
			settings.XYRW().a(1.0);
			Cqsf groupPath = null;
			Lqf3 groupEdges = new Lqf3();
			oqwb seenEdges = new oqwb();
			if (settings.mYRg() != null)
			{
				ignoredNodes = new oqwb();
				groupPath = new Cqsf(settings.mYRg());
				grouping = new klQi(g);
				// Each MYUt result is appended until it yields null, so groupPath holds the group
				// node first and then every node reached by that walk.
				rAp6 parent = grouping.MYUt(settings.mYRg());
				while (parent != null)
				{
					groupPath.Add(parent);
					parent = grouping.MYUt(parent);
				}
				oqwb groupSet = new oqwb((ICollection<object>)groupPath);
				PVR1 router = settings.XYRW();
				for (gqJh nodes = groupPath.iqsw(); nodes.vj5N(); nodes.fj57())
				{
					for (fqJR edges = nodes.qjnJ.QApv(); edges.vj5N(); edges.fj57())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						// An edge touching two path nodes is reached twice; seenEdges keeps it to
						// a single entry in groupEdges.
						if (!seenEdges.Add(edge))
						{
							continue;
						}
						XVRR info = router.a(edge);
						// An edge with both ends on the path receives both info.a(true) and
						// info.a(false).
						if (groupSet.Contains(edge.Source))
						{
							info.a(true);
						}
						if (groupSet.Contains(edge.Target))
						{
							info.a(false);
						}
						groupEdges.Add(info);
					}
				}
				grouping.TjeK();
				// The collected edges go through g.xjbP before any clearing and come back through
				// g.Ajbj only after ProcessGroupPath, so the passes run without them and they are
				// routed once at the end.
				IIterator hidden = groupEdges.ri();
				while (hidden.HasNext())
				{
					g.xjbP(((XVRR)hidden.Next()).a());
				}
			}
			// The original provider is saved first because a(...) registers its own provider under
			// the same key.
			originalMarginProvider = g.ijb7(Wlql.LlqP);
			marginProvider = a(g, originalMarginProvider, null);
			// stateHelper.i() runs before the first ClearArea and stateHelper.sj2T() after all
			// group passes, bracketing every change made here.
			stateHelper = new bVqe(g);
			stateHelper.i();
			ClearArea();
			if (groupPath != null)
			{
				// Each path node gets its own pass with clearArea set to its bounds; groupPath's
				// own edges are then restored and routed together.
				ProcessGroupPath(groupPath.Mqs4());
				IIterator restored = groupEdges.ri();
				while (restored.HasNext())
				{
					g.Ajbj(((XVRR)restored.Next()).a());
				}
				RouteEdges(groupEdges);
				settings.BYRo(groupPath.CqsZ());
			}
			stateHelper.sj2T();
			// With both flags set, every edge that still has a segment meeting clearArea is added
			// once to settings.DYRd(); the break stops after the first hit.
			if (settings.NYRk() && settings.EjzV())
			{
				for (fqJR edges = g.Cjbp(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					for (ohmq segments = g.hja6(edge).ShpT(); segments.vj5N(); segments.fj57())
					{
						AA4F segment = segments.xYv3;
						if (AA4F.tA46(clearArea, segment.mjxT, segment.djx6))
						{
							settings.DYRd().Add(settings.XYRW().a(edge));
							break;
						}
					}
				}
			}
			Cleanup();
		}

		/// <summary>
		/// Checks in order: true if graph.fAm4() holds; false if a group node is set or
		/// settings.pYRc() holds; false if any node's bounds, without the spacing margin, meet
		/// clearArea. Then, only if flag EjzV (segments) or njM3 (labels) is on, it returns false
		/// when an enabled segment or label test meets originalArea.
		/// </summary>
		private bool IsAreaFree()
		{
			if (graph.fAm4())
			{
				return true;
			}
			if (settings.mYRg() != null)
			{
				return false;
			}
			if (settings.pYRc())
			{
				return false;
			}
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				if (vAxE.jAx2(GetNodeBounds(nodes.qjnJ, graph, false), clearArea))
				{
					return false;
				}
			}
			if (!settings.EjzV() && !settings.njM3())
			{
				return true;
			}
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (settings.EjzV())
				{
					for (ohmq segments = graph.hja6(edge).ShpT(); segments.vj5N(); segments.fj57())
					{
						if (vAxE.jAx2(segments.xYv3.Oje4, originalArea))
						{
							return false;
						}
					}
				}
				if (!settings.njM3())
				{
					continue;
				}
				PAYe[] labels = graph.tj2G(edge);
				if (labels == null)
				{
					continue;
				}
				RAY7 edgeLayout = graph.Pj2h(edge);
				eAYX sourceLayout = graph.yj2l(edge.Source);
				eAYX targetLayout = graph.yj2l(edge.Target);
				for (int i = 0; i < labels.Length; i++)
				{
					if (vAxE.jAx2(pVVU.a(labels[i], edgeLayout, sourceLayout, targetLayout).Oje4, originalArea))
					{
						return false;
					}
				}
			}
			return true;
		}

		internal static IDataProvider a(LqyC A_0, IDataProvider A_1, IDataProvider A_2)
		{
			// Uses 10.0 as the cap on port clearance.
			return a(A_0, A_1, A_2, 10.0);
		}

		/// <summary>
		/// Registers under Wlql.LlqP a provider whose per-node margins cover the first leg of each
		/// attached edge. Per side it takes the shortest first or last segment, capped at A_3, and
		/// keeps the larger of that and the inset A_1 reports. Returns null and registers nothing
		/// when A_0.vAmy() is 0.
		/// </summary>
		internal static IDataProvider a(LqyC A_0, IDataProvider A_1, IDataProvider A_2, double A_3)
		{
			if (A_0.vAmy() == 0)
			{
				return null;
			}
			NqCc margins = uhOT.chOk();
			DataProviderBase provider = new CombinedMarginProvider(margins, A_1);
			A_0.ujeh(Wlql.LlqP, provider);
			for (gqJh nodes = A_0.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				// Nodes with EApx() of 0 get no computed margin and fall through to A_1.
				if (node.EApx() == 0)
				{
					continue;
				}
				vAxE bounds = A_0.QjaU(node);
				double[] distances = new double[9];
				for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					// A_2, when given, marks edges whose ports should not widen the margin.
					if (A_2 != null && A_2.GetBool(edge))
					{
						continue;
					}
					bool atSource = edge.Source == node;
					fhpl[] points = A_0.hja6(edge).Fhp9();
					// The node is the edge's source when it matches edge.Source, so the port is
					// the path's first point; otherwise it is the last point. next is the
					// neighbouring bend on the same leg.
					fhpl port = atSource ? points[0] : points[points.Length - 1];
					fhpl next = atSource ? points[1] : points[points.Length - 2];
					int side = GetSideIndex(a(bounds, port));
					double distance = port.XhpR(next);
					// A zero slot means no edge seen yet, so it is seeded with the cap before
					// taking the minimum. With A_3 10 and legs of 4 and 15 on one side, the slot
					// goes 0→10→4, then stays at min(4,15)=4.
					if (distances[side] == 0.0)
					{
						distances[side] = A_3;
					}
					distances[side] = Math.Min(distances[side], distance);
				}
				Wlql insets = A_1 != null ? (Wlql)A_1.Get(node) : null;
				if (insets == null)
				{
					insets = Wlql.Alqj;
				}
				// Slots map back to sides as 0 for code 1, 3 for code 8, 2 for code 2 and 1 for
				// code 4, feeding ilqY, plqu, Mlq3 and ilqO in that order.
				Wlql value = Wlql.Create(Math.Max(insets.ilqY, distances[GetSideIndex(1)]), Math.Max(insets.plqu, distances[GetSideIndex(8)]), Math.Max(insets.Mlq3, distances[GetSideIndex(2)]), Math.Max(insets.ilqO, distances[GetSideIndex(4)]));
				// Only margins differing from Wlql.Alqj are stored; other nodes are answered by
				// CombinedMarginProvider's fallback.
				if (!value.Equals(Wlql.Alqj))
				{
					margins.Set(node, value);
				}
			}
			return provider;
		}

		/// <summary>
		/// Clears the area of each path node in turn. Before each pass, the nodes found inside the
		/// group in the previous pass and the node itself are added to ignoredNodes, so nothing
		/// inside the group is moved.
		/// </summary>
		private void ProcessGroupPath(rAp6[] A_0)
		{
			settings.RYRx().nYq9();
			fhpl[] locations = new fhpl[A_0.Length];
			Bhm5[] sizes = new Bhm5[A_0.Length];
			for (int i = 0; i < A_0.Length; i++)
			{
				rAp6 node = A_0[i];
				rAp6 next = i == A_0.Length - 1 ? null : A_0[i + 1];
				// Every step names the following path node; the last step passes null.
				settings.BYRo(next);
				clearArea = graph.QjaU(node);
				ignoredNodes.ro(groupDescendants);
				ignoredNodes.Add(node);
				// Location and size are captured just before this node's pass.
				locations[i] = graph.Oja1(node);
				sizes[i] = graph.Hja9(node);
				ClearArea();
				// After each pass, the current node and every inner path node get their captured
				// geometry back, so later passes cannot resize or move them.
				for (int j = i; j >= 0; j--)
				{
					eAYX layout = graph.yj2l(A_0[j]);
					layout.Mjem(sizes[j].Width, sizes[j].Height);
					layout.Hje1(locations[j].X, locations[j].Y);
				}
			}
		}

		/// <summary>
		/// One clearing pass over clearArea. TryMoveComponents is tried first; if it declines, the
		/// cheapest candidate over the allowed directions is applied with routing.
		/// </summary>
		private void ClearArea()
		{
			CollectOverlappingNodes();
			Lqf3 directions = GetDirections();
			// A fresh klQi is built each pass and released by TjeK at the end of the pass.
			grouping = new klQi(graph);
			if (!TryMoveComponents(graph, directions))
			{
				Candidate best = FindBestCandidate(directions);
				hqSe direction = best.direction;
				ApplyCandidate(best, true);
				// When stateHelper.b() is non-null, a second candidate is applied along the
				// perpendicular axis, e.g. nqSg or cqSx after a horizontal move.
				if (stateHelper.b() != null)
				{
					bool horizontal = direction.Horizontal;
					Lqf3 crossDirections = new Lqf3(2)
					{
						horizontal ? hqSe.nqSg : hqSe.Right,
						horizontal ? hqSe.cqSx : hqSe.Left
					};
					ApplyCandidate(FindBestCandidate(crossDirections), true);
				}
			}
			if (settings.njM3())
			{
				PlaceLabels();
			}
			if (settings.mYRg() != null)
			{
				// Read by ProcessGroupPath before the next pass adds to ignoredNodes.
				groupDescendants = grouping.aYUs(settings.mYRg());
			}
			grouping.TjeK();
		}

		/// <summary>
		/// Pushes separate connected components apart: earlier components in axis order move
		/// backward and later ones forward, on one axis only. Returns false, undoing any backward
		/// move, when the two moves would push the same node.
		/// </summary>
		private bool TryMoveComponents(LqyC A_0, Lqf3 A_1)
		{
			// Declines when settings.RYRx().nYq9() holds, stateHelper.b() is non-null,
			// overlappingNodes.kqOp() holds, or fewer than two directions are allowed.
			if (settings.RYRx().nYq9())
			{
				return false;
			}
			if (stateHelper.b() != null)
			{
				return false;
			}
			if (overlappingNodes.kqOp())
			{
				return false;
			}
			if (A_1.get_Count() < 2)
			{
				return false;
			}
			bool moved = false;
			chOO hider = new chOO(A_0);
			hider.bY6B();
			hider.vY6M(overlappingNodes, true);
			ComponentSplitter splitter = new ComponentSplitter();
			// componentIds is a node map from the graph, released with Djb6 on both exit paths
			// below.
			NqCc componentIds = A_0.IjbT();
			int count = splitter.ujxQ(A_0, componentIds);
			if (count > 1)
			{
				Cqsf[] componentNodes = new Cqsf[count];
				// Only nodes from overlappingNodes are bucketed, indexed by their component id.
				for (gqJh nodes = overlappingNodes.iqsw(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					int id = componentIds.GetInt(node);
					if (componentNodes[id] == null)
					{
						componentNodes[id] = new Cqsf();
					}
					componentNodes[id].Add(node);
				}
				Component[] components = new Component[count];
				for (int i = 0; i < componentNodes.Length; i++)
				{
					Cqsf nodes = componentNodes[i];
					hider.bY6B();
					hider.vY6M(nodes, true);
					// Each component's bounds are measured with VlAI.tlVm while hider is set up
					// for that component's nodes.
					DqDb bounds = VlAI.tlVm(A_0, A_0.Vjbm(), A_0.Cjbp(), true, true, true);
					hider.xY6i();
					components[i] = new Component(i, nodes, bounds);
				}
				if (!ComponentsOverlap(components))
				{
					// The axis is chosen by majority vote, and directions on the other axis are
					// removed from A_1.
					bool horizontal = PreferHorizontal(components, hider, A_1);
					IIterator directions = A_1.ri();
					while (directions.HasNext())
					{
						if (((hqSe)directions.Next()).Horizontal != horizontal)
						{
							directions.Remove();
						}
					}
					// Sorting along the chosen axis makes the forward/backward split below a
					// single cut point.
					Mqfm.a((Array)components, (IComparer<object>)new ComponentBoundsComparer(horizontal));
					hider.xjbP(overlappingNodes);
					// Index of the first sorted component whose own best direction is Right or
					// nqSg. For three components with Left, Right, Left, the value is 1: component
					// 0 moves backward, components 1 and 2 move forward.
					int firstForward = count;
					for (int i = 0; i < count; i++)
					{
						hider.vY6M(components[i].nodes, true);
						if (a(FindBestCandidate(A_1).direction))
						{
							firstForward = Math.Min(firstForward, i);
						}
						hider.xjbP(components[i].nodes);
					}
					hider.xY6i();
					for (int i = firstForward; i < count; i++)
					{
						hider.xjbP(components[i].nodes);
					}
					Candidate backward = null;
					oqwb handledEdges = new oqwb();
					Lqf3 reroutedEdges = new Lqf3();
					IList<object> mementos = null;
					if (firstForward > 0)
					{
						backward = FindBestCandidate(SingleDirection(horizontal ? hqSe.Left : hqSe.cqSx));
						// Applied without routing; its mementos allow an undo, and its rerouted
						// edges are marked handled.
						mementos = ApplyCandidate(backward, false);
						reroutedEdges = backward.reroutedEdges;
						IIterator rerouted = reroutedEdges.ri();
						while (rerouted.HasNext())
						{
							handledEdges.Add(((XVRR)rerouted.Next()).a());
						}
					}
					if (firstForward < count)
					{
						if (backward != null)
						{
							// Edges from forward-moving nodes to nodes the backward move already
							// shifted must also be rerouted.
							for (int i = firstForward; i < count; i++)
							{
								for (gqJh nodes = components[i].nodes.iqsw(); nodes.vj5N(); nodes.fj57())
								{
									rAp6 node = nodes.qjnJ;
									hider.gY6x(node, true);
									for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
									{
										zaldaNia.Algorithms.Edge edge = edges.SjnK;
										if (handledEdges.Add(edge) && backward.movedNodeSet.Contains(edge.jAye(node)))
										{
											reroutedEdges.Add(settings.XYRW().a(edge));
										}
									}
								}
							}
						}
						hider.xY6i();
						IIterator hidden = reroutedEdges.ri();
						while (hidden.HasNext())
						{
							hider.xjbP(((XVRR)hidden.Next()).a());
						}
						Candidate forward = FindBestCandidate(SingleDirection(horizontal ? hqSe.Right : hqSe.nqSg));
						// If the forward candidate would also move a node the backward move
						// shifted, the backward move is undone and the method returns false.
						if (backward != null)
						{
							for (gqJh nodes = forward.movedNodes.iqsw(); nodes.vj5N(); nodes.fj57())
							{
								if (backward.movedNodeSet.Contains(nodes.qjnJ))
								{
									hider.xY6i();
									A_0.Djb6(componentIds);
									// Each memento restores the geometry recorded before the
									// backward move.
									IIterator undo = mqf8.c<object>(mementos);
									while (undo.HasNext())
									{
										((IRestorable)undo.Next()).Restore(A_0);
									}
									return false;
								}
							}
						}
						ApplyCandidate(forward, false);
						reroutedEdges.ro(forward.reroutedEdges);
					}
					hider.xY6i();
					// All edges rerouted by both moves are routed in a single call.
					RouteEdges(reroutedEdges);
					moved = true;
				}
			}
			hider.xY6i();
			A_0.Djb6(componentIds);
			return moved;
		}

		/// <summary>
		/// Counts, per component, whether the best direction is horizontal after passing that
		/// component's nodes to A_1.xjbP. Ties go to horizontal, so one vote each returns true.
		/// </summary>
		private bool PreferHorizontal(Component[] A_0, chOO A_1, Lqf3 A_2)
		{
			int horizontalCount = 0;
			int verticalCount = 0;
			for (int i = 0; i < A_0.Length; i++)
			{
				A_1.xjbP(A_0[i].nodes);
				if (FindBestCandidate(A_2).direction.Horizontal)
				{
					horizontalCount++;
				}
				else
				{
					verticalCount++;
				}
				A_1.xY6i();
			}
			return horizontalCount >= verticalCount;
		}

		/// <summary>
		/// Feeds each component's bounds to lAu0.MAu6. The one-element array is the only channel
		/// back from OverlapListener, and any reported pair sets it.
		/// </summary>
		private bool ComponentsOverlap(Component[] A_0)
		{
			qqOh rectangles = new qqOh();
			for (int i = 0; i < A_0.Length; i++)
			{
				DqDb bounds = A_0[i].bounds;
				rectangles.Add(new vAxE(bounds.X, bounds.Y, bounds.Aj2A, bounds.Vj2V));
			}
			bool[] overlap = new bool[1];
			lAu0.MAu6(rectangles, new OverlapListener(overlap));
			return overlap[0];
		}

		/// <summary>
		/// Puts the pre-call margin provider back, or removes the key if there was none, and drops
		/// the per-call references.
		/// </summary>
		private void Cleanup()
		{
			if (originalMarginProvider == null)
			{
				graph.Ijbk(Wlql.LlqP);
			}
			else
			{
				graph.ujeh(Wlql.LlqP, originalMarginProvider);
			}
			marginProvider = null;
			graph = null;
			overlappingNodes = null;
			clearArea = null;
			originalArea = null;
			groupDescendants = null;
			ignoredNodes = null;
		}

		private Lqf3 SingleDirection(hqSe A_0)
		{
			return new Lqf3(1)
			{
				A_0
			};
		}

		/// <summary>
		/// Computes candidates in A_0's order and returns the first one that needs no change or
		/// only reroutes edges, so list order decides early wins. Otherwise, with more than one
		/// candidate, it returns the lowest GetCost; on a tie the earlier one is kept.
		/// </summary>
		private Candidate FindBestCandidate(Lqf3 A_0)
		{
			Candidate[] candidates = new Candidate[A_0.get_Count()];
			for (int i = 0; i < candidates.Length; i++)
			{
				settings.RYRx().nYq9();
				candidates[i] = ComputeCandidate((hqSe)A_0.get_Item(i));
				if (!candidates[i].needsChange || candidates[i].edgesOnly)
				{
					return candidates[i];
				}
			}
			if (candidates.Length == 1)
			{
				return candidates[0];
			}
			double bestCost = GetCost(candidates[0]);
			Candidate result = candidates[0];
			for (int j = 1; j < candidates.Length; j++)
			{
				double cost = GetCost(candidates[j]);
				if (cost < bestCost)
				{
					bestCost = cost;
					result = candidates[j];
				}
			}
			return result;
		}

		/// <summary>
		/// Uses bounds enlarged by half of settings.rjiP(), so nodes just outside the area but
		/// within spacing also count.
		/// </summary>
		private void CollectOverlappingNodes()
		{
			overlappingNodes = new Cqsf();
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				if (vAxE.jAx2(GetNodeBounds(node, graph, true), clearArea))
				{
					overlappingNodes.Add(node);
				}
			}
		}

		/// <summary>
		/// Scores 1 per moved node, 1 per moved edge, 3 per rerouted edge and 0.2 per unit moved.
		/// Two nodes, one edge, two reroutes and a shift of 30 give 2 + 1 + 6 + 6 = 15.
		/// </summary>
		private double GetCost(Candidate A_0)
		{
			double nodeWeight = 1.0;
			double edgeWeight = 1.0;
			double rerouteWeight = 3.0;
			double distanceWeight = 0.2;
			// With tYRE the common shift counts once; otherwise each node's own shift is summed.
			double distance = settings.tYRE() ? Math.Abs(A_0.shift) : 0.0;
			if (!settings.tYRE())
			{
				for (gqJh nodes = A_0.movedNodes.iqsw(); nodes.vj5N(); nodes.fj57())
				{
					distance += Math.Abs(A_0.nodeShifts.GetDouble(nodes.qjnJ));
				}
			}
			return nodeWeight * A_0.movedNodes.Count + edgeWeight * A_0.movedEdges.Count + rerouteWeight * A_0.reroutedEdges.get_Count() + distanceWeight * distance;
		}

		/// <summary>
		/// Gathers every node, segment and label on the direction's side of clearArea and records
		/// whether nodes block the area or only edges cross originalArea. For blocking nodes it
		/// collects what must move and what must be rerouted.
		/// </summary>
		private Candidate ComputeCandidate(hqSe A_0)
		{
			Candidate candidate = new Candidate(A_0);
			if (A_0.Horizontal)
			{
				// Enters the stateHelper mode for the axis; the matching f() call sits at the end.
				stateHelper.Vjew();
			}
			else
			{
				stateHelper.e();
			}
			Phhn crossingEdges = new Phhn();
			oqwb handledEdges = new oqwb();
			bool nodesBlocked = false;
			Lqf3 items = new Lqf3();
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				vAxE bounds = GetNodeBounds(node, graph, true);
				if (IsIgnored(node))
				{
					continue;
				}
				if (!IsInDirection(clearArea, bounds, A_0))
				{
					continue;
				}
				items.Add(new zVhq(node, bounds));
				if (!vAxE.jAx2(bounds, clearArea))
				{
					continue;
				}
				// Nodes for which grouping.vYUD holds are dropped from items, so they neither
				// block nor get pushed.
				if (grouping.vYUD(node))
				{
					items.rm(items.get_Count() - 1);
				}
				else
				{
					nodesBlocked = true;
					// Only non-group nodes inside the area grow the candidate's shift.
					UpdateShift(clearArea, A_0, bounds, candidate);
				}
			}
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				bool crossing = false;
				for (ohmq segments = graph.hja6(edge).ShpT(); segments.vj5N(); segments.fj57())
				{
					AA4F segment = segments.xYv3;
					if (!IsInDirection(clearArea, segment.Oje4, A_0))
					{
						continue;
					}
					items.Add(new EdgeItem(edge, segment));
					// crossing makes each edge enter crossingEdges at most once, whether through a
					// segment or a label.
					if (settings.EjzV() && !crossing && vAxE.jAx2(segment.Oje4, originalArea))
					{
						crossingEdges.Add(edge);
						crossing = true;
					}
				}
				if (!settings.njM3())
				{
					continue;
				}
				PAYe[] labels = graph.tj2G(edge);
				if (labels == null)
				{
					continue;
				}
				RAY7 edgeLayout = graph.Pj2h(edge);
				eAYX sourceLayout = graph.yj2l(edge.Source);
				eAYX targetLayout = graph.yj2l(edge.Target);
				for (int i = 0; i < labels.Length; i++)
				{
					vAxE labelBounds = pVVU.a(labels[i], edgeLayout, sourceLayout, targetLayout).Oje4;
					if (!IsInDirection(clearArea, labelBounds, A_0))
					{
						continue;
					}
					items.Add(new EdgeItem(edge, labelBounds));
					if (!crossing && vAxE.jAx2(labelBounds, originalArea))
					{
						crossingEdges.Add(edge);
						crossing = true;
					}
				}
			}
			// Blocking nodes mean a real move; only crossing edges mean an edge-only fix; neither
			// means no change is needed.
			if (nodesBlocked)
			{
				candidate.needsChange = true;
				candidate.edgesOnly = false;
			}
			else if (!crossingEdges.kqOp())
			{
				candidate.needsChange = true;
				candidate.edgesOnly = true;
			}
			else
			{
				candidate.needsChange = false;
				candidate.edgesOnly = false;
			}
			if (candidate.needsChange)
			{
				if (nodesBlocked)
				{
					// The range spans clearArea on the axis perpendicular to the move and widens
					// as elements join.
					NVqW range = NVqW.a(clearArea, !A_0.Horizontal);
					CollectMovedElements(items, candidate, range, handledEdges);
					// Every edge at a moved node is rerouted unless CollectMovedElements already
					// moved or rerouted it.
					for (gqJh nodes = candidate.movedNodes.iqsw(); nodes.vj5N(); nodes.fj57())
					{
						for (fqJR edges = nodes.qjnJ.QApv(); edges.vj5N(); edges.fj57())
						{
							zaldaNia.Algorithms.Edge edge = edges.SjnK;
							if (handledEdges.Add(edge))
							{
								candidate.reroutedEdges.Add(settings.XYRW().a(edge));
							}
						}
					}
				}
				for (fqJR edges = crossingEdges.thhs(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (handledEdges.Add(edge))
					{
						candidate.reroutedEdges.Add(settings.XYRW().a(edge));
					}
				}
			}
			stateHelper.f();
			return candidate;
		}

		private bool IsIgnored(rAp6 A_0)
		{
			return ignoredNodes != null && ignoredNodes.Contains(A_0);
		}

		/// <summary>
		/// With A_2, the bounds from pVVU.a grow by half of settings.rjiP() on every side.
		/// </summary>
		private vAxE GetNodeBounds(rAp6 A_0, LqyC A_1, bool A_2)
		{
			vAxE bounds = pVVU.a(A_0, A_1, settings.CjMj());
			if (A_2)
			{
				return a(bounds, settings.rjiP() * 0.5);
			}
			return bounds;
		}

		/// <summary>
		/// Grows the rectangle by A_1 on all four sides: 10×20 at (5,5) grown by 2 becomes 14×24 at
		/// (3,3).
		/// </summary>
		internal static vAxE a(vAxE A_0, double A_1)
		{
			fhpl location = A_0.Location;
			return new vAxE(location.X - A_1, location.Y - A_1, A_0.Width + 2.0 * A_1, A_0.Height + 2.0 * A_1);
		}

		/// <summary>
		/// Moves the candidate's nodes, and in tYRE mode its edges, recording a memento before each
		/// change. It routes reroutedEdges only when A_1 is true and returns the mementos so
		/// TryMoveComponents can undo.
		/// </summary>
		private IList<object> ApplyCandidate(Candidate A_0, bool A_1)
		{
			Lqf3 mementos = new Lqf3();
			if (!A_0.needsChange)
			{
				UpdateGroupNode(mementos);
				return mementos;
			}
			double shift = A_0.shift;
			Lqf3 rerouted = A_0.reroutedEdges;
			// When settings.Xjgu() is 0 and tYRE holds, 20 extra units are added to the shift,
			// signed to match the direction.
			if (settings.Xjgu() == 0.0 && settings.tYRE() && !rerouted.rr())
			{
				double extraSpace = 20.0;
				if (a(A_0.direction))
				{
					shift += extraSpace;
				}
				else
				{
					shift -= extraSpace;
				}
			}
			bool horizontal = A_0.direction.Horizontal;
			double dx = horizontal ? shift : 0.0;
			double dy = horizontal ? 0.0 : shift;
			for (gqJh nodes = A_0.movedNodes.iqsw(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				mementos.Add(new NodeMemento(node, graph));
				if (settings.tYRE())
				{
					// tYRE moves every node by the same dx/dy; otherwise each node uses its own
					// entry in nodeShifts.
					VlAI.HlVh(graph, node, dx, dy);
				}
				else
				{
					double nodeShift = A_0.nodeShifts.GetDouble(node);
					VlAI.HlVh(graph, node, horizontal ? nodeShift : 0.0, horizontal ? 0.0 : nodeShift);
				}
			}
			if (settings.tYRE())
			{
				for (fqJR edges = A_0.movedEdges.thhs(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					mementos.Add(new EdgeMemento(edge, graph));
					VlAI.SlVq(graph, edge, dx, dy);
					for (ohmq segments = graph.hja6(edge).ShpT(); segments.vj5N(); segments.fj57())
					{
						AA4F segment = segments.xYv3;
						// A moved edge that still meets clearArea is added to reroutedEdges.
						if (AA4F.tA46(clearArea, segment.mjxT, segment.djx6))
						{
							A_0.reroutedEdges.Add(settings.XYRW().a(edge));
							break;
						}
					}
				}
			}
			// TryMoveComponents passes false so it can route the edges of both moves in one call.
			if (A_1 && !rerouted.rr())
			{
				RouteEdges(A_0.reroutedEdges);
			}
			UpdateGroupNode(mementos);
			if (stateHelper.b() != null)
			{
				if (A_0.direction.Horizontal)
				{
					stateHelper.fjbI();
				}
				else
				{
					stateHelper.Kj26();
				}
			}
			return mementos;
		}

		/// <summary>
		/// With a group node set, a temporary node covering clearArea is given the group node's id
		/// as its parent through DelegatingDataProvider, and a Qlmf pass runs. The parent provider
		/// is restored and the temporary node removed afterward; every node the pass hands to
		/// RecordingNodeHandler leaves a memento in A_0.
		/// </summary>
		private void UpdateGroupNode(IList<object> A_0)
		{
			rAp6 groupNode = settings.mYRg();
			if (groupNode != null)
			{
				rAp6 dummy = graph.tjbA();
				graph.Mjem(dummy, (Bhm5)clearArea);
				graph.Hje1(dummy, clearArea.Location);
				IDataProvider nodeIds = graph.ijb7(LlQv.QlQB);
				IDataProvider parentIds = graph.ijb7(LlQv.ilQE);
				graph.ujeh(LlQv.ilQE, new DelegatingDataProvider(dummy, nodeIds, groupNode, parentIds));
				chOO hider = new chOO(graph);
				hider.uY6E();
				RecordingNodeHandler recorder = new RecordingNodeHandler(A_0);
				Hlxf handler = recorder;
				new Qlmf(Qlmf.WlpH, handler).ApplyLayout(graph);
				hider.xY6i();
				graph.ujeh(LlQv.ilQE, parentIds);
				graph.ejbq(dummy);
			}
		}

		/// <summary>
		/// Collects edge labels that meet clearArea per nhmK.YhmL, then calls PVR1.a on them while
		/// a temporary node covering clearArea is in the graph.
		/// </summary>
		private void PlaceLabels()
		{
			oqwb labels = new oqwb();
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				PAYe[] edgeLabels = graph.tj2G(edge);
				if (edgeLabels == null)
				{
					continue;
				}
				RAY7 edgeLayout = graph.Pj2h(edge);
				eAYX sourceLayout = graph.yj2l(edge.Source);
				eAYX targetLayout = graph.yj2l(edge.Target);
				for (int i = 0; i < edgeLabels.Length; i++)
				{
					if (nhmK.YhmL(pVVU.a(edgeLabels[i], edgeLayout, sourceLayout, targetLayout), clearArea, 0.0))
					{
						labels.Add(edgeLabels[i]);
					}
				}
			}
			if (!labels.rr())
			{
				rAp6 dummy = graph.tjbA();
				graph.Mjem(dummy, (Bhm5)clearArea);
				graph.Hje1(dummy, clearArea.Location);
				PVR1.a(graph, (ISet<object>)labels);
				graph.ejbq(dummy);
			}
		}

		/// <summary>
		/// Only acts in tYRE mode, keeping the largest needed push in the direction's sign. With
		/// clearArea at X 100–150 and a node at X 120, width 40: Right gives Snap(30), Left gives
		/// -Snap(60).
		/// </summary>
		private void UpdateShift(vAxE A_0, hqSe A_1, vAxE A_2, Candidate A_3)
		{
			if (settings.tYRE())
			{
				double overlap = Math.Abs(GetOverlap(A_0, A_1, A_2));
				if (a(A_1))
				{
					A_3.shift = Math.Max(A_3.shift, Snap(overlap));
					return;
				}
				A_3.shift = Math.Min(A_3.shift, -Snap(overlap));
			}
		}

		/// <summary>
		/// Positive for Right and nqSg (area far edge minus element start), negative for the other
		/// two (element far edge minus area start, negated).
		/// </summary>
		private static double GetOverlap(vAxE A_0, hqSe A_1, vAxE A_2)
		{
			if (A_1.Horizontal)
			{
				if (hqSe.Right == A_1)
				{
					return A_0.X + A_0.Width - A_2.X;
				}
				return -(A_2.X + A_2.Width - A_0.X);
			}
			if (hqSe.nqSg == A_1)
			{
				return A_0.Y + A_0.Height - A_2.Y;
			}
			return -(A_2.Y + A_2.Height - A_0.Y);
		}

		/// <summary>
		/// Walks the sorted items on a copy of the range. Each accepted node takes the range to the
		/// smaller a() and larger b() of both extents, so nodes reached only through earlier ones
		/// join too. Edge items are skipped.
		/// </summary>
		private static oqwb CollectNodesInRange(Lqf3 A_0, NVqW A_1, hqSe A_2)
		{
			oqwb result = new oqwb();
			NVqW range = new NVqW(A_1.a(), A_1.b());
			IIterator items = A_0.ri();
			while (items.HasNext())
			{
				pAuO item = (pAuO)items.Next();
				if (!(item is zVhq))
				{
					continue;
				}
				NVqW extent = NVqW.a(item.Oje4, !A_2.Horizontal);
				if (!range.a(extent))
				{
					continue;
				}
				rAp6 node = ((zVhq)item).a();
				if (!result.Add(node))
				{
					continue;
				}
				range.a(Math.Min(range.a(), extent.a()));
				range.b(Math.Max(range.b(), extent.b()));
			}
			return result;
		}

		/// <summary>
		/// Walks items sorted by yVRn, adds nodes that pass the range check and FitsProfile, and
		/// widens the range with each one. Edge items not yet handled either move with the nodes,
		/// when tYRE holds and both ends are reachable, or are rerouted.
		/// </summary>
		private void CollectMovedElements(Lqf3 A_0, Candidate A_1, NVqW A_2, oqwb A_3)
		{
			hqSe direction = A_1.direction;
			Eqfc.a((IList<object>)A_0, (IComparer<object>)new yVRn(direction));
			oqwb reachableNodes = null;
			if (settings.tYRE())
			{
				reachableNodes = CollectNodesInRange(A_0, A_2, direction);
			}
			// tYRE uses one common shift and the reachable node set; otherwise a profile starting
			// at clearArea tracks how far each band along the axis is already occupied.
			zh1E profile = settings.tYRE() ? null : IAzI.a(clearArea, direction);
			bool nodeSeen = false;
			IIterator items = A_0.ri();
			while (items.HasNext())
			{
				pAuO item = (pAuO)items.Next();
				vAxE bounds = item.Oje4;
				NVqW extent = NVqW.a(bounds, !direction.Horizontal);
				if (!A_2.a(extent))
				{
					continue;
				}
				if (item is zVhq)
				{
					rAp6 node = ((zVhq)item).a();
					nodeSeen = true;
					if (A_1.movedNodeSet.Contains(node))
					{
						continue;
					}
					if (!FitsProfile(node, bounds, profile, A_1, true))
					{
						continue;
					}
					A_1.AddNode(node);
					A_2.a(Math.Min(A_2.a(), extent.a()));
					A_2.b(Math.Max(A_2.b(), extent.b()));
					continue;
				}
				EdgeItem edgeItem = (EdgeItem)item;
				zaldaNia.Algorithms.Edge edge = edgeItem.GetEdge();
				if (A_3.Contains(edge))
				{
					continue;
				}
				if (reachableNodes != null && reachableNodes.Contains(edge.Source) && reachableNodes.Contains(edge.Target))
				{
					A_1.movedEdges.Add(edge);
					A_3.Add(edge);
					for (ohmq segments = graph.hja6(edge).ShpT(); segments.vj5N(); segments.fj57())
					{
						ExtendRange(A_1, A_2, segments.xYv3.Oje4);
					}
					if (!settings.njM3())
					{
						continue;
					}
					PAYe[] labels = graph.tj2G(edge);
					if (labels == null)
					{
						continue;
					}
					RAY7 edgeLayout = graph.Pj2h(edge);
					eAYX sourceLayout = graph.yj2l(edge.Source);
					eAYX targetLayout = graph.yj2l(edge.Target);
					for (int i = 0; i < labels.Length; i++)
					{
						ExtendRange(A_1, A_2, pVVU.a(labels[i], edgeLayout, sourceLayout, targetLayout).Oje4);
					}
					continue;
				}
				// Before any node has been seen, plain segments are left alone unless EjzV holds;
				// labels are still considered.
				if (!nodeSeen && !settings.EjzV() && !edgeItem.IsLabel())
				{
					continue;
				}
				if (!FitsProfile(edge, bounds, profile, A_1, false))
				{
					continue;
				}
				A_1.reroutedEdges.Add(settings.XYRW().a(edge));
				A_3.Add(edge);
			}
		}

		/// <summary>
		/// An element inside clearArea increases the shift; every element widens the range.
		/// </summary>
		private void ExtendRange(Candidate A_0, NVqW A_1, vAxE A_2)
		{
			if (vAxE.jAx2(clearArea, A_2))
			{
				UpdateShift(clearArea, A_0.direction, A_2, A_0);
			}
			NVqW extent = NVqW.a(A_2, !A_0.direction.Horizontal);
			A_1.a(Math.Min(A_1.a(), extent.a()));
			A_1.b(Math.Max(A_1.b(), extent.b()));
		}

		/// <summary>
		/// Always true in tYRE mode. Otherwise, an element whose start lies beyond the profile
		/// border (positive directions), or whose far end lies before it (negative), needs no move
		/// and is rejected. For nodes, the shift is recorded and the profile is advanced past the
		/// node's new position.
		/// </summary>
		private bool FitsProfile(object A_0, vAxE A_1, zh1E A_2, Candidate A_3, bool A_4)
		{
			if (settings.tYRE())
			{
				return true;
			}
			hqSe direction = A_3.direction;
			bool horizontal = direction.Horizontal;
			bool positive = a(direction);
			double from = horizontal ? A_1.Y : A_1.X;
			double to = horizontal ? A_1.Y + A_1.Height : A_1.X + A_1.Width;
			double border = positive ? A_2.GYvR(from, to) : A_2.IYvG(from, to);
			double start = horizontal ? A_1.X : A_1.Y;
			double length = horizontal ? A_1.Width : A_1.Height;
			if (positive)
			{
				if (border < start)
				{
					return false;
				}
			}
			else if (border > start + length)
			{
				return false;
			}
			if (!A_4)
			{
				return true;
			}
			if (positive)
			{
				// Border 150, node at 120 with length 40: shift Snap(30), and the profile moves to
				// 120 + shift + 40.
				double shift = Snap(border - start);
				A_3.nodeShifts.SetDouble(A_0, shift);
				A_2.QY6n(from, to, start + shift + length);
			}
			else
			{
				// Border 100, node at 80 with length 40: 80 - (100 - 40) = 20, so the shift is
				// -Snap(20) and the profile is set at the new start.
				double shift = -Snap(start - (border - length));
				A_3.nodeShifts.SetDouble(A_0, shift);
				A_2.zY6L(from, to, start + shift);
			}
			return true;
		}

		private double Snap(double A_0)
		{
			return pVVU.a(A_0, settings.Xjgu());
		}

		/// <summary>
		/// True when the element reaches the area's near side for that direction. With the area at
		/// X 100, width 50, an element at X 20, width 30 ends at 50: false for Right and true for
		/// Left.
		/// </summary>
		private static bool IsInDirection(vAxE A_0, vAxE A_1, hqSe A_2)
		{
			if (A_2 == hqSe.Right)
			{
				return A_1.X + A_1.Width >= A_0.X;
			}
			if (A_2 == hqSe.Left)
			{
				return A_1.X <= A_0.X + A_0.Width;
			}
			if (A_2 == hqSe.nqSg)
			{
				return A_1.Y + A_1.Height >= A_0.Y;
			}
			if (A_2 == hqSe.cqSx)
			{
				return A_1.Y <= A_0.Y + A_0.Height;
			}
			string text = "Unknown direction: ";
			throw new ArgumentException(text + A_2?.ToString());
		}

		/// <summary>
		/// Routes the list with the original margins active, then puts the computed provider back.
		/// stateHelper is reset around the call and re-entered in whichever axis modes were on
		/// before.
		/// </summary>
		private void RouteEdges(Lqf3 A_0)
		{
			if (A_0 == null || A_0.rr())
			{
				return;
			}
			bool horizontalMode = stateHelper.d();
			bool verticalMode = stateHelper.c();
			stateHelper.BjeZ();
			if (marginProvider != null)
			{
				if (originalMarginProvider != null)
				{
					graph.ujeh(Wlql.LlqP, originalMarginProvider);
				}
				else
				{
					graph.Ijbk(Wlql.LlqP);
				}
			}
			settings.XYRW().a(A_0, settings, originalArea, dl7s.a(strategy));
			if (marginProvider != null)
			{
				graph.ujeh(Wlql.LlqP, marginProvider);
			}
			stateHelper.f();
			if (horizontalMode)
			{
				stateHelper.Vjew();
			}
			if (verticalMode)
			{
				stateHelper.e();
			}
		}

		/// <summary>
		/// Strategy 0 or 2 allows Right and Left, 1 or 3 allows nqSg and cqSx, and any other value
		/// allows all four. The order matters because FindBestCandidate returns early and keeps the
		/// earlier direction on ties.
		/// </summary>
		private Lqf3 GetDirections()
		{
			Lqf3 directions = new Lqf3();
			if (strategy == 0 || strategy == 2)
			{
				directions.Add(hqSe.Right);
				directions.Add(hqSe.Left);
			}
			else if (strategy != 1)
			{
				if (strategy == 3)
				{
					directions.Add(hqSe.nqSg);
					directions.Add(hqSe.cqSx);
				}
				else
				{
					directions.Add(hqSe.Right);
					directions.Add(hqSe.Left);
					directions.Add(hqSe.nqSg);
					directions.Add(hqSe.cqSx);
				}
			}
			else
			{
				directions.Add(hqSe.nqSg);
				directions.Add(hqSe.cqSx);
			}
			return directions;
		}

		/// <summary>
		/// Returns a side code for a port point using a 0.001 tolerance. Top and bottom (1, 2) are
		/// tested before left and right (8, 4), so a corner counts as top or bottom, and 255 means
		/// on no side. For a box at (0,0) of size 50×30, the point (50,0) yields 1.
		/// </summary>
		internal static int a(vAxE A_0, fhpl A_1)
		{
			double epsilon = 0.001;
			if (A_1.Y - epsilon <= A_0.Y)
			{
				return 1;
			}
			if (A_1.Y + epsilon >= A_0.Y + A_0.Height)
			{
				return 2;
			}
			if (A_1.X - epsilon <= A_0.X)
			{
				return 8;
			}
			if (A_1.X + epsilon >= A_0.X + A_0.Width)
			{
				return 4;
			}
			return 255;
		}

		/// <summary>
		/// Maps side codes 1, 4, 2, 8 to slots 0–3; every other code, including 255, maps to 4.
		/// </summary>
		private static int GetSideIndex(int A_0)
		{
			if (A_0 == 1)
			{
				return 0;
			}
			if (A_0 == 4)
			{
				return 1;
			}
			if (A_0 == 2)
			{
				return 2;
			}
			if (A_0 == 8)
			{
				return 3;
			}
			return 4;
		}

		/// <summary>
		/// True for the directions whose shifts are positive: nqSg and Right.
		/// </summary>
		internal static bool a(hqSe A_0)
		{
			if (A_0 != hqSe.nqSg)
			{
				return A_0 == hqSe.Right;
			}
			return true;
		}

		/// <summary>
		/// Bounding box of a segment, padded by 0.05 on each side along any axis where it has no
		/// extent. (10,5)–(10,25) becomes X 9.95, width 0.1, Y 5, height 20.
		/// </summary>
		internal static vAxE a(AA4F A_0)
		{
			fhpl start = A_0.mjxT;
			fhpl end = A_0.djx6;
			double minX;
			double maxX;
			if (start.rhp3 >= end.rhp3)
			{
				minX = end.rhp3;
				maxX = start.rhp3;
			}
			else
			{
				minX = start.rhp3;
				maxX = end.rhp3;
			}
			double minY;
			double maxY;
			if (start.LhpO >= end.LhpO)
			{
				minY = end.LhpO;
				maxY = start.LhpO;
			}
			else
			{
				minY = start.LhpO;
				maxY = end.LhpO;
			}
			if (minX == maxX)
			{
				minX -= 0.05;
				maxX += 0.05;
			}
			if (minY == maxY)
			{
				minY -= 0.05;
				maxY += 0.05;
			}
			return new vAxE(minX, minY, maxX - minX, maxY - minY);
		}

		private sealed class CombinedMarginProvider : DataProviderBase
		{
			private readonly NqCc margins;

			private readonly IDataProvider fallback;

			public CombinedMarginProvider(NqCc g, IDataProvider h)
			{
				margins = g;
				fallback = h;
			}

			/// <summary>
			/// The computed margin wins; the fallback is asked only when none was stored, and null
			/// results when there is no fallback.
			/// </summary>
			public override object Get(object g)
			{
				object value = margins.Get(g);
				if (value != null)
				{
					return value;
				}
				if (fallback == null)
				{
					return null;
				}
				return fallback.Get(g);
			}
		}

		private sealed class ComponentBoundsComparer : IComparer<object>
		{
			private readonly bool horizontal;

			public ComponentBoundsComparer(bool g)
			{
				horizontal = g;
			}

			/// <summary>
			/// Orders components by Ajs6 of their bounds when horizontal and by ojsB otherwise,
			/// compared with aA0I.uA6H.
			/// </summary>
			public int Compare(object g, object h)
			{
				DqDb first = ((Component)g).bounds;
				DqDb second = ((Component)h).bounds;
				return aA0I.uA6H(horizontal ? first.Ajs6() : first.ojsB(), horizontal ? second.Ajs6() : second.ojsB());
			}
		}

		private sealed class OverlapListener : lAu0.wAuB
		{
			private readonly bool[] overlap;

			public OverlapListener(bool[] g)
			{
				overlap = g;
			}

			public void Ej2q(object g, object h)
			{
				overlap[0] = true;
			}
		}

		private class NodeMemento : IRestorable
		{
			private readonly rAp6 node;

			private readonly vAxE bounds;

			/// <summary>
			/// Bounds are captured at construction; Restore applies size before location.
			/// </summary>
			internal NodeMemento(rAp6 g, LqyC h)
			{
				node = g;
				bounds = h.QjaU(g);
			}

			public virtual void Restore(LqyC g)
			{
				g.Mjem(node, (Bhm5)bounds);
				g.Hje1(node, bounds.Location);
			}
		}

		private class EdgeMemento : IRestorable
		{
			private readonly zaldaNia.Algorithms.Edge edge;

			private readonly qqOh path;

			internal EdgeMemento(zaldaNia.Algorithms.Edge g, LqyC h)
			{
				edge = g;
				// The path is captured at construction and written back by Restore.
				path = h.tja0(g);
			}

			public virtual void Restore(LqyC g)
			{
				g.hjaE(edge, path);
			}
		}

		private class RecordingNodeHandler : dVl0
		{
			private readonly IList<object> mementos;

			internal RecordingNodeHandler(IList<object> g)
			{
				mementos = g;
			}

			public override DqDb mjMG(LqyC g, rAp6 h, Cqsf i)
			{
				// Records the node's geometry before the base handler changes it, so the change
				// can be undone.
				mementos.Add(new NodeMemento(h, g));
				return base.mjMG(g, h, i);
			}
		}

		private sealed class DelegatingDataProvider : DataProviderBase
		{
			private readonly rAp6 dummyNode;

			private readonly IDataProvider idProvider;

			private readonly rAp6 groupNode;

			private readonly IDataProvider fallback;

			public DelegatingDataProvider(rAp6 g, IDataProvider h, rAp6 i, IDataProvider j)
			{
				dummyNode = g;
				idProvider = h;
				groupNode = i;
				fallback = j;
			}

			/// <summary>
			/// Only the temporary node is redirected to the group node's id; every other key goes
			/// to the original provider.
			/// </summary>
			public override object Get(object g)
			{
				if (g == dummyNode)
				{
					return idProvider.Get(groupNode);
				}
				return fallback.Get(g);
			}
		}

		private class EdgeItem : pAuO
		{
			private zaldaNia.Algorithms.Edge edge;

			private AA4F segment;

			private vAxE bounds;

			private bool isLabel;

			internal EdgeItem(zaldaNia.Algorithms.Edge g, AA4F h)
			{
				edge = g;
				segment = h;
			}

			/// <summary>
			/// Label items carry ready bounds and set isLabel; segment items compute bounds on
			/// first read.
			/// </summary>
			internal EdgeItem(zaldaNia.Algorithms.Edge g, vAxE h)
			{
				edge = g;
				bounds = h;
				isLabel = true;
			}

			internal virtual zaldaNia.Algorithms.Edge GetEdge()
			{
				return edge;
			}

			internal virtual bool IsLabel()
			{
				return isLabel;
			}

			public virtual vAxE Oje4
			{
				get
				{
					// Computed once from the segment via sVqI.a(AA4F) and reused.
					if (bounds == null)
					{
						bounds = sVqI.a(segment);
					}
					return bounds;
				}
			}
		}

		private class Candidate
		{
			/// <summary>
			/// needsChange and edgesOnly together record which of the three outcomes
			/// ComputeCandidate found; FindBestCandidate returns early on all but the first.
			/// </summary>
			internal bool needsChange;

			internal bool edgesOnly;

			internal hqSe direction;

			/// <summary>
			/// Used only in tYRE mode: the signed push that grows through UpdateShift, starting at
			/// 0.
			/// </summary>
			internal double shift;

			internal Cqsf movedNodes;

			internal oqwb movedNodeSet;

			internal Phhn movedEdges;

			internal Lqf3 reroutedEdges;

			/// <summary>
			/// Per-node shifts written by FitsProfile outside tYRE mode.
			/// </summary>
			internal CAMh nodeShifts;

            internal Candidate(hqSe g)
			{
				movedNodes = new Cqsf();
				movedNodeSet = new oqwb();
				movedEdges = new Phhn();
				reroutedEdges = new Lqf3();
				nodeShifts = uhOT.ehOg();
				direction = g;
				needsChange = true;
			}

			internal virtual void AddNode(rAp6 A_0)
			{
				// movedNodeSet keeps movedNodes free of duplicates while movedNodes keeps
				// insertion order.
				if (movedNodeSet.Add(A_0))
				{
					movedNodes.Add(A_0);
				}
			}
		}

		private class ComponentSplitter : KVln
		{
			/// <summary>
			/// Data registered under KVln.CVla is removed while the base count runs and registered
			/// again afterward if there was any.
			/// </summary>
			protected internal override int ujxQ(LqyC g, NqCc h)
			{
				IDataProvider provider = g.ijb7(KVln.CVla);
				g.Ijbk(KVln.CVla);
				int result = base.ujxQ(g, h);
				if (provider != null)
				{
					g.ujeh(KVln.CVla, provider);
				}
				return result;
			}

			public ComponentSplitter() : base(null)
			{
			}
		}

		private class Component
		{
			internal int index;

			internal Cqsf nodes;

			internal DqDb bounds;

            internal Component(int g, Cqsf h, DqDb i)
			{
				index = g;
				nodes = h;
				bounds = i;
			}
		}

		private interface IRestorable
		{
			void Restore(LqyC p0);
		}
	}
}
