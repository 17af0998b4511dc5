/*
 * Routes an edge through a grid of cells by a best-first search over segments, each segment being
 * a move from one cell into a neighboring cell, with an interval where the edge may lie. The entry
 * methods bind the router and penalty settings. RouteWithFallbacks then computes per-edge state
 * (end-box relations, enclosing nodes, insets, source bounds) and calls FindPath up to four times,
 * with each retry switching off more of the local-bus, node-crossing, blocking and port-candidate
 * options. FindPath seeds a priority queue from the source cells, prices each new segment with an
 * accumulated cost plus a heuristic, and stops when a segment into an end cell is popped. The
 * occupancy cache and the segment usage counts persist across calls on one instance, and a(DlNB,
 * Path) feeds an accepted path back into them.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class GACa
	{
		private DlNB router;
		private readonly QlNU context;
		private readonly Plic nodeItemMapping;
		/// <summary>
		/// When false, IsPortCandidateAllowed accepts every move and the post-routing call skips
		/// port assignment; RouteWithFallbacks resets it to true and clears it only in its last
		/// retry, so the post-routing call sees the value left by the most recent routing.
		/// </summary>
		private bool useLocalBusFromChain;
		/// <summary>
		/// Copied from Kj26() for each routing and cleared in the last retry; when true,
		/// InitializeQueue first tries to seed the queue from a single start segment shared with
		/// other edges.
		/// </summary>
		private bool liveSessionLocalGrouping;
		/// <summary>
		/// Set true for each routing and cleared in the third attempt; while false, IsBlocked
		/// reports nothing as blocked and ComputeEntryIntervals yields a single clipped interval.
		/// </summary>
		private bool linkBus;
		/// <summary>
		/// Recomputed by RouteWithFallbacks before every search, so a value set through b(bool) is
		/// overwritten before the search reads it.
		/// </summary>
		private bool localBusEnabled;
		private bool allowNodeCrossing;
		private bool drawNormalEdgesWithLB;
		private bool allowBusRealizerOutsideNodeBorders;
		/// <summary>
		/// Keyed by neighbor cell; each value lists PortCandidateEntry pairs of the cheapest XjIk
		/// candidate and its end cell. Both maps are rebuilt empty by every FindPath and are not
		/// cleared by Cleanup, because a(DlNB, Path) reads them after routing.
		/// </summary>
		private Bqwq sourceGroupMap;
		private Bqwq targetGroupMap;
		/// <summary>
		/// Filled by RAC0.a for each attempt; GetMinDistanceToBends measures against its entries
		/// for the distance heuristic and the stagnation check.
		/// </summary>
		private lqaY bendLocationList;
		/// <summary>
		/// Counts, per cell-pair key, how often accepted paths used that move; created lazily by
		/// a(DlNB, Path) and kept for the life of the instance.
		/// </summary>
		private CAMh segmentUsage;
		private PenaltySettings cfg;
		/// <summary>
		/// Caches GetCellPenalty results per cell and is replaced only when one of the three
		/// penalties feeding GetCellPenalty changes; otherwise old entries would keep the old
		/// values.
		/// </summary>
		private CAMh localBusOccupancyPenalty;
		/// <summary>
		/// Set per edge by ComputeEndBoxRelations; endBoxesOverlap turns both clearance checks off,
		/// and each containment flag lets the search enter cells it would otherwise skip.
		/// </summary>
		private bool targetContainsSource;
		private bool sourceContainsTarget;
		private bool endBoxesOverlap;
		private bool debugMode;
		private wlMu targetCell;
		private oqwb enclosingNodes;
		/// <summary>
		/// Insets and source bounds are recomputed per edge in RouteWithFallbacks and read by the
		/// clearance checks.
		/// </summary>
		private Wlql targetInsets;
		private Wlql sourceInsets;
		private eAYX sourceBounds;
		private IDataProvider nodeFilter;
		private JleK startSegment;
		/// <summary>
		/// Set by CollectTargetCells only when exactly one approach direction was counted;
		/// GetDirectionHeuristic compares directions against it, and null always selects the
		/// cheaper branch there.
		/// </summary>
		private hqSe lastLBDirection;
		/// <summary>
		/// Maps an approach cell to the end cell it leads into; written in CollectTargetCells and
		/// read when FindPath builds the final segment.
		/// </summary>
		private Bqwq endCellByApproachCell;
		/// <summary>
		/// Three scratch slots rewritten by ComputeEntryIntervals for every neighbor; FindPath must
		/// consume them before the next neighbor overwrites them, and it skips null slots.
		/// </summary>
		private readonly QlMh[] extraToBendLocations;

		internal GACa(QlNU layoutContext)
		{
			extraToBendLocations = new QlMh[3];
			context = layoutContext;
			nodeItemMapping = layoutContext.AjcI.ijcp;
			// The cache starts empty; HasConfigurationChanged returns false while cfg is still
			// null, so the first routing keeps this instance.
			localBusOccupancyPenalty = uhOT.ehOg();
		}

		internal virtual bool BjeZ()
		{
			return debugMode;
		}

		internal virtual void a(bool value)
		{
			debugMode = value;
		}

		internal virtual bool i()
		{
			return localBusEnabled;
		}

		/// <summary>
		/// Has no lasting effect on routing, because RouteWithFallbacks recomputes the flag before
		/// each search.
		/// </summary>
		internal virtual void b(bool value)
		{
			localBusEnabled = value;
		}

		internal virtual bool sj2T()
		{
			return allowNodeCrossing;
		}

		/// <summary>
		/// RouteWithFallbacks may clear this flag during retries, but it restores the value set
		/// here before returning.
		/// </summary>
		internal virtual void c(bool value)
		{
			allowNodeCrossing = value;
		}

		internal virtual bool Kj26()
		{
			return drawNormalEdgesWithLB;
		}

		/// <summary>
		/// Also seeds liveSessionLocalGrouping for each routing and switches the distance, crossing
		/// and bend factors below.
		/// </summary>
		internal virtual void d(bool value)
		{
			drawNormalEdgesWithLB = value;
		}

		/// <summary>
		/// Multiplies the length cost and the distance heuristic: 10 when Kj26() is true, 3
		/// otherwise. With edge-length penalty 2, distance 40 and TYhx() 10, the term is 40/10*2*3
		/// = 24, or 80 with factor 10.
		/// </summary>
		private double GetDistanceFactor()
		{
			int factor;
			if (Kj26())
			{
				factor = 10;
			}
			else
			{
				factor = 3;
			}
			return factor;
		}

		/// <summary>
		/// Halves the node-crossing penalties when Kj26() is true, so a penalty of 6 becomes 3.
		/// </summary>
		private double GetCrossingFactor()
		{
			if (!Kj26())
			{
				return 1d;
			}
			return 0.5;
		}

		/// <summary>
		/// Halves the bend and reentrance penalties when Kj26() is true, just as GetCrossingFactor
		/// does for crossings.
		/// </summary>
		private double GetPenaltyFactor()
		{
			if (!Kj26())
			{
				return 1d;
			}
			return 0.5;
		}

		internal virtual bool fjbI()
		{
			return allowBusRealizerOutsideNodeBorders;
		}

		internal virtual void e(bool value)
		{
			allowBusRealizerOutsideNodeBorders = value;
		}

		/// <summary>
		/// Routes each part of the chain from pYqn in order and leaves parts that already carry a
		/// path untouched. It returns null as soon as one part cannot be routed, so a partial
		/// failure yields no combined path.
		/// </summary>
		internal virtual zaldaNia.Layout.Router.Polyline.Path a(DlNB currentRouter)
		{
			router = currentRouter;
			nodeFilter = context.XjKM.ijb7(LlQv.KlQe);
			// cfg still holds the previous routing's settings at this point, so the comparison
			// runs before cfg is refreshed on the next line.
			if (HasConfigurationChanged())
			{
				localBusOccupancyPenalty = uhOT.ehOg();
			}
			cfg = router.NYh0().xj7x;
			aACe edges = currentRouter.pYqn(currentRouter.RYh1());
			PrepareEdgeList(edges);
			IList<object> parts = edges.b();
			hqSe entryDirection = null;
			for (int index = 0; index < parts.Count; index++)
			{
				iACM part = (iACM)parts[index];
				if (part.wjkh() != null)
				{
					continue;
				}
				currentRouter.gYhU(part);
				// For every part after the first, the direction obtained through VYAw().HqSk from
				// the last segment of the previous part's path is passed on; InitializeQueue then
				// skips any first move from a source cell in exactly that direction.
				if (index > 0)
				{
					zaldaNia.Layout.Router.Polyline.Path previous = ((iACM)parts[index - 1]).wjkh();
					entryDirection = previous.nYlK(previous.bjxM() - 1).VYAw().HqSk;
				}
				zaldaNia.Layout.Router.Polyline.Path path = RouteWithFallbacks(entryDirection);
				if (path == null)
				{
					return null;
				}
				part.gj7a(path);
			}
			return zaldaNia.Layout.Router.Polyline.Path.a(edges, currentRouter, nodeItemMapping);
		}

		/// <summary>
		/// With fewer than two parts nothing changes; otherwise the first and last parts are handed
		/// to edges.a and edges.b only when their Bjk3() is not null.
		/// </summary>
		private static void PrepareEdgeList(aACe edges)
		{
			if (edges.b().Count < 2)
			{
				return;
			}
			iACM first = edges.c();
			if (first.Bjk3() != null)
			{
				edges.a(first);
			}
			iACM last = edges.d();
			if (last.Bjk3() != null)
			{
				edges.b(last);
			}
		}

		/// <summary>
		/// Routes only the router's current edge, with the same cache check and settings refresh as
		/// the chain version, and takes the excluded start direction from the caller.
		/// </summary>
		internal virtual zaldaNia.Layout.Router.Polyline.Path a(DlNB currentRouter, hqSe entryDirection)
		{
			router = currentRouter;
			nodeFilter = context.XjKM.ijb7(LlQv.KlQe);
			if (HasConfigurationChanged())
			{
				localBusOccupancyPenalty = uhOT.ehOg();
			}
			cfg = router.NYh0().xj7x;
			return RouteWithFallbacks(entryDirection);
		}

		/// <summary>
		/// A node counts as filtered only when a filter provider exists and reports true for it.
		/// Filtered nodes add no occupancy penalty and are priced with the separate last-segment
		/// penalty in GetNodeCrossingCost.
		/// </summary>
		private bool IsFilteredNode(rAp6 node)
		{
			return nodeFilter != null && nodeFilter.GetBool(node);
		}

		/// <summary>
		/// Searches first with the current settings; then, only if local bus or node crossing was
		/// on, without both; then without blocking (linkBus); and finally without port-candidate
		/// filtering and start-segment seeding. Every attempt shares the per-edge state computed
		/// before the first one.
		/// </summary>
		private zaldaNia.Layout.Router.Polyline.Path RouteWithFallbacks(hqSe entryDirection)
		{
			linkBus = true;
			useLocalBusFromChain = true;
			liveSessionLocalGrouping = Kj26();
			// Local-bus pricing is switched on only when the Ojky() distance is positive and at
			// least one of the two penalties is positive; otherwise GetNodeCrossingCost and
			// GetSourceClearanceCost return 0.
			if (context.AjcI.Ojky() > 0.0)
			{
				localBusEnabled = cfg.GetMinimumFirstSegmentLengthPenalty() > 0.0 || cfg.GetMinimumLastSegmentLengthPenalty() > 0.0;
			}
			else
			{
				localBusEnabled = false;
			}
			// targetCell must be set before ComputeEndBoxRelations, which reads its box.
			targetCell = router.pYhk();
			iACM edge = router.gYh9();
			ComputeEndBoxRelations(edge);
			CollectEnclosingNodes(edge);
			// Only rAp6 ends get their own insets; any other end uses Wlql.Alqj in the clearance
			// limits.
			if (edge.Target.tYlv() is rAp6)
			{
				rAp6 targetNode = (rAp6)router.gYh9().Target.tYlv();
				targetInsets = Wlql.xlqR(context.XjKM, targetNode);
			}
			else
			{
				targetInsets = Wlql.Alqj;
			}
			if (edge.Xj78.tYlv() is rAp6)
			{
				rAp6 sourceNode = (rAp6)router.gYh9().Xj78.tYlv();
				sourceInsets = Wlql.xlqR(context.XjKM, sourceNode);
			}
			else
			{
				sourceInsets = Wlql.Alqj;
			}
			sourceBounds = router.XjNv().XjKM.yj2l(router.gYh9().Hj7Z());
			// The second attempt clears allowNodeCrossing, so it is saved here and restored
			// afterwards; the other flags are reset at the top of the next call.
			bool savedNodeCrossing = allowNodeCrossing;
			zaldaNia.Layout.Router.Polyline.Path path = FindPath(entryDirection);
			if (path == null && (localBusEnabled || allowNodeCrossing))
			{
				localBusEnabled = false;
				allowNodeCrossing = false;
				path = FindPath(entryDirection);
			}
			if (path == null)
			{
				linkBus = false;
				path = FindPath(entryDirection);
			}
			if (path == null)
			{
				useLocalBusFromChain = false;
				liveSessionLocalGrouping = false;
				path = FindPath(entryDirection);
			}
			allowNodeCrossing = savedNodeCrossing;
			Cleanup();
			return path;
		}

		/// <summary>
		/// Each queue entry is a JleK whose key is the move from its predecessor cell to its cell,
		/// so at most one live segment is kept per move, replaced only by a lower priority.
		/// Segments into approach cells spawn a final segment into the end cell, and popping one of
		/// those ends the search.
		/// </summary>
		private zaldaNia.Layout.Router.Polyline.Path FindPath(hqSe excludedDirection)
		{
			// Group maps, bend locations and approach cells are rebuilt because they depend on the
			// flags changed between attempts.
			startSegment = null;
			sourceGroupMap = new Bqwq();
			targetGroupMap = new Bqwq();
			bendLocationList = new lqaY();
			RAC0.a(router, bendLocationList);
			oqwb approachCells = CollectTargetCells();
			// Without approach cells no end cell can be reached, so the attempt fails at once.
			if (approachCells.rr())
			{
				return null;
			}
			Bqwq segmentsByKey = new Bqwq();
			CAMh keyAccessor = new QueueKeyAccessor();
			// The accessor lets the queue store its per-item value inside each JleK, which allows
			// a queued segment to be removed when a cheaper one for the same key appears.
			Lqs0 queue = new Lqs0(100, keyAccessor, keyAccessor);
			InitializeQueue(queue, segmentsByKey, excludedDirection);
			if (queue.d())
			{
				return null;
			}
			iACM edge = router.gYh9();
			int expandedCount = 0;
			int stagnationCount = 0;
			double bestDistance = double.MaxValue;
			oqwb finalSegments = new oqwb();
			bool leftBlockedArea = false;
			while (!queue.d())
			{
				JleK current = (JleK)queue.a();
				// The dYAS flag is set when a segment is queued and cleared when it is popped or
				// removed, so a cleared flag marks its move as expanded.
				current.dYAS(false);
				// The search may start inside blocked cells, but once a popped cell is not
				// blocked, blocked neighbors are pruned. A path can therefore leave a blocked area
				// but not re-enter it.
				if (!leftBlockedArea)
				{
					leftBlockedArea = !IsBlocked(current.HYAt);
				}
				// Final segments are never stored under a key, so membership in this set is what
				// identifies a completed path, and the result is what vlMK.a returns for that
				// segment.
				if (!finalSegments.rr() && finalSegments.Contains(current))
				{
					if (BjeZ())
					{
						_ = router.wYhY;
					}
					return vlMK.a(current);
				}
				TraceSegment(current, null);
				IList<object> neighbors = nodeItemMapping.tYqu(current.HYAt);
				for (int i = 0; i < neighbors.Count; i++)
				{
					wlMu neighbor = (wlMu)neighbors[i];
					string key = GetCellKey(current, neighbor);
					JleK existing = (JleK)segmentsByKey.get_Item(key);
					// A stored segment whose flag is cleared was already expanded, so its move is
					// closed.
					if (existing != null && !existing.NYAy())
					{
						continue;
					}
					router.wYhY.tlMs++;
					router.wYhY.TlMa++;
					expandedCount++;
					bool isApproachCell = approachCells.Contains(neighbor);
					// Approach cells bypass blocking and the wYhE and yYhN filters, so an end cell
					// stays reachable even when such tests would exclude its neighbors.
					if (!isApproachCell)
					{
						if (leftBlockedArea && IsBlocked(neighbor))
						{
							continue;
						}
						// Cells where wYhE holds are skipped unless the source box contains the
						// target box; cells where yYhN holds are skipped unless the target box
						// contains the source box.
						if (router.wYhE(neighbor) && !sourceContainsTarget)
						{
							continue;
						}
						if (router.yYhN(neighbor) && !targetContainsSource)
						{
							continue;
						}
					}
					QlMh interval = vlMK.b(current.HYAt, neighbor);
					// May split the entry interval into up to three parts, and each non-null slot
					// yields its own candidate segment for this neighbor.
					ComputeEntryIntervals(neighbor, current, interval);
					hqSe direction = vlMK.a(current.HYAt, neighbor);
					for (int j = 0; j < extraToBendLocations.Length; j++)
					{
						QlMh location = extraToBendLocations[j];
						if (location == null)
						{
							continue;
						}
						JleK segment = CreateSegment(neighbor, current, edge, location, direction);
						TraceSegment(current, segment);
						segment.DYAz(GetSegmentCost(segment, key));
						// The final segment is queued with its cost alone, without a heuristic,
						// and is kept out of segmentsByKey, so several final segments can compete
						// in the queue.
						if (isApproachCell)
						{
							wlMu endCell = (wlMu)endCellByApproachCell.get_Item(neighbor);
							lqaY candidates = (lqaY)targetGroupMap.get_Item(neighbor);
							fhpl portLocation = null;
							// Among the candidates recorded for this approach cell, the one whose
							// cell is this end cell fixes the port location; if several match, the
							// last one wins.
							if (candidates != null)
							{
								for (int c = 0; c < candidates.a(); c++)
								{
									PortCandidateEntry entry = (PortCandidateEntry)candidates.b(c);
									if ((object)entry.GetCell() == (object)endCell)
									{
										portLocation = router.gYh9().AjkV().a(entry.GetCandidate(), false);
									}
								}
							}
							// The last interval is narrowed to the approach segment's interval
							// when the move keeps going straight.
							QlMh finalInterval = ClipInterval(endCell, segment, vlMK.b(segment.HYAt, endCell));
							hqSe finalDirection = vlMK.a(segment.HYAt, endCell);
							JleK finalSegment = CreateSegment(endCell, segment, edge, finalInterval, finalDirection, portLocation);
							finalSegment.DYAz(GetSegmentCost(finalSegment, GetCellKey(segment, endCell)));
							finalSegments.Add(finalSegment);
							queue.a((object)finalSegment, finalSegment.lYAQ());
							continue;
						}
						segment.NYVV(GetHeuristic(segment));
						// Priority is lYAQ() plus UYVA(). A new segment replaces the stored one
						// for its key only when this sum is strictly lower, and the old one is
						// pulled from the queue if it is still flagged.
						double priority = segment.lYAQ() + segment.UYVA();
						JleK previous = (JleK)segmentsByKey.get_Item(key);
						if (previous == null || priority < previous.lYAQ() + previous.UYVA())
						{
							if (previous != null && previous.NYAy())
							{
								queue.c((object)previous);
								previous.dYAS(false);
							}
							queue.a((object)segment, priority);
							segmentsByKey.set_Item(key, segment);
							segment.dYAS(true);
						}
						if (BjeZ())
						{
							new ExpansionTrace().yjNe(router);
							segment.NYAy();
						}
					}
				}
				// With local bus or node crossing on, the attempt gives up after more than 10000
				// neighbor expansions, or after more than 500 consecutive pops that do not lower
				// the best bend distance. RouteWithFallbacks then retries with both options off.
				if (localBusEnabled || allowNodeCrossing)
				{
					if (expandedCount > 10000)
					{
						return null;
					}
					double distance = GetMinDistanceToBends(current);
					if (distance < bestDistance)
					{
						bestDistance = distance;
						stagnationCount = 0;
					}
					else
					{
						stagnationCount++;
					}
					if (stagnationCount > 500)
					{
						return null;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Joins the fjyZ values of the segment's cell and the next cell, so 12 and 13 give
		/// "12-13". Order matters, so the reverse move has its own key; segmentUsage uses the same
		/// format.
		/// </summary>
		private static string GetCellKey(JleK segment, wlMu cell)
		{
			return segment.HYAt.fjyZ.ToString() + "-" + cell.fjyZ.ToString();
		}

		/// <summary>
		/// When vlMK.a(segment, cell) equals the segment's VYAw() (no turn), the interval is
		/// narrowed to its YliZ overlap with the segment's current interval, keeping the new
		/// coordinate and CYV2 flag. On a turn, or with no overlap, the interval comes back
		/// unchanged.
		/// </summary>
		private QlMh ClipInterval(wlMu cell, JleK segment, QlMh interval)
		{
			QlMh current = segment.PYA8();
			if (current != null && vlMK.a(segment, cell).Equals((object)segment.VYAw()))
			{
				vliw overlap = vliw.YliZ(current.wYlE, interval.wYlE);
				if (overlap != null)
				{
					return new QlMh(overlap, interval.NjDB, interval.CYV2);
				}
			}
			return interval;
		}

		/// <summary>
		/// Without allowBusRealizerOutsideNodeBorders, or once linkBus is off, only the clipped
		/// interval is used. Otherwise a candidate that meets the current range (GYlp positive, or
		/// jYl9 within 1e-06) is kept whole. Any other candidate is split into the part before the
		/// widened range, the part after it and their YliZ overlap.
		/// </summary>
		private void ComputeEntryIntervals(wlMu cell, JleK segment, QlMh interval)
		{
			extraToBendLocations[0] = null;
			extraToBendLocations[1] = null;
			extraToBendLocations[2] = null;
			if (!allowBusRealizerOutsideNodeBorders || !linkBus)
			{
				extraToBendLocations[0] = ClipInterval(cell, segment, interval);
				return;
			}
			double coordinate = interval.NjDB;
			bool vertical = interval.CYV2;
			vliw current = segment.PYA8().wYlE;
			vliw widened = new vliw(current.fYlu() - 1e-06, current.BYlO() + 1e-06);
			vliw candidate = interval.wYlE;
			if (widened.GYlp(candidate) > 0.0 || candidate.jYl9(current, 1e-06))
			{
				extraToBendLocations[0] = interval;
			}
			else
			{
				if (candidate.fYlu() < widened.fYlu())
				{
					extraToBendLocations[0] = new QlMh(new vliw(candidate.fYlu(), widened.fYlu()), coordinate, vertical);
				}
				if (candidate.BYlO() > widened.BYlO())
				{
					extraToBendLocations[1] = new QlMh(new vliw(widened.BYlO(), candidate.BYlO()), coordinate, vertical);
				}
				vliw overlap = vliw.YliZ(current, candidate);
				if (overlap != null)
				{
					extraToBendLocations[2] = new QlMh(overlap, coordinate, vertical);
				}
			}
			// At least one slot is always filled, so every neighbor produces at least one
			// candidate segment.
			if (extraToBendLocations[0] == null && extraToBendLocations[1] == null && extraToBendLocations[2] == null)
			{
				extraToBendLocations[0] = interval;
			}
		}

		/// <summary>
		/// Clears only per-edge references; the group maps, the occupancy cache and segmentUsage
		/// survive for the post-routing call and for later edges.
		/// </summary>
		private void Cleanup()
		{
			targetCell = null;
			enclosingNodes = null;
			bendLocationList = null;
			targetInsets = null;
			startSegment = null;
			sourceInsets = null;
			sourceBounds = null;
			endCellByApproachCell = null;
			lastLBDirection = null;
		}

		/// <summary>
		/// Gathers nodes other than the edge's own ends that sit in cells of either end and whose
		/// bounds satisfy SjbO for the source or target box. GetNodeCrossingCost ignores these
		/// nodes, so ends nested inside them add no crossing cost.
		/// </summary>
		private void CollectEnclosingNodes(iACM edge)
		{
			enclosingNodes = new oqwb();
			Cl2s cellMapping = nodeItemMapping.Ujc9();
			LqyC layout = context.XjKM;
			YlMA source = edge.Xj78;
			YlMA target = edge.Target;
			AddEnclosingNodes(layout, source, target, cellMapping.kYqO(source));
			AddEnclosingNodes(layout, source, target, cellMapping.kYqO(target));
		}

		private void AddEnclosingNodes(LqyC layout, YlMA source, YlMA target, IList<object> cells)
		{
			for (int i = 0; i < cells.Count; i++)
			{
				IList<object> nodes = wlMu.a((wlMu)cells[i]);
				for (int j = 0; j < nodes.Count; j++)
				{
					rAp6 node = (rAp6)nodes[j];
					// A node listed in several cells is tested only once.
					if (enclosingNodes.Contains(node))
					{
						continue;
					}
					if ((object)node == source.tYlv() || (object)node == target.tYlv())
					{
						continue;
					}
					vAxE bounds = layout.QjaU(node);
					if (bounds.SjbO(source.hj80()) || bounds.SjbO(target.hj80()))
					{
						enclosingNodes.Add(node);
					}
				}
			}
		}

		/// <summary>
		/// Cost is cumulative: the predecessor's lYAQ() plus six terms for bends, length, target
		/// clearance, node crossing, source clearance and reuse. FindPath stores the result with
		/// DYAz.
		/// </summary>
		private double GetSegmentCost(JleK segment, string key)
		{
			double bendCost = GetBendCost(segment);
			double lengthCost = GetLengthCost(segment);
			double targetCost = GetTargetClearanceCost(segment);
			double crossingCost = GetNodeCrossingCost(segment);
			double sourceCost = GetSourceClearanceCost(segment);
			double reuseCost = GetReusePenalty(segment, key);
			double cost = segment.sYAs().lYAQ() + bendCost + lengthCost + targetCost + crossingCost + sourceCost + reuseCost;
			if (BjeZ())
			{
				new CostTrace().yjNe(router);
			}
			return cost;
		}

		/// <summary>
		/// Applies the bends-in-node penalty only when node crossing is allowed and the move's
		/// usage count times KjNz() exceeds the lj5o of the interval between the two cells. Usage 2
		/// with factor 5 gives 10, so an lj5o of 8 draws the full penalty and an lj5o of 12 draws
		/// nothing.
		/// </summary>
		private double GetReusePenalty(JleK segment, string key)
		{
			if (segmentUsage == null || !sj2T())
			{
				return 0.0;
			}
			double penalty = cfg.GetBendsInNodeToEdgeDistancePenalty();
			double factor = router.NYh0().KjNz();
			wlMu previousCell = segment.sYAs() != null ? segment.sYAs().HYAt : null;
			if (penalty == 0.0 || factor == 0.0 || previousCell == null)
			{
				return 0.0;
			}
			double usage = segmentUsage.GetDouble(key);
			if (!(usage > 0.0))
			{
				return 0.0;
			}
			if (usage * factor > vlMK.b(previousCell, segment.HYAt).lj5o)
			{
				return penalty;
			}
			return 0.0;
		}

		/// <summary>
		/// Initial segments are queued by this value alone; later ones add it to their cost.
		/// </summary>
		private double GetHeuristic(JleK segment)
		{
			double directionCost = GetDirectionHeuristic(segment);
			double distanceCost = GetDistanceHeuristic(segment);
			if (BjeZ())
			{
				new HeuristicTrace().yjNe(router);
			}
			return directionCost + distanceCost;
		}

		/// <summary>
		/// Returns a multiple of the scaled bend penalty: twice it when the target contains the
		/// source, 0 in yYhN cells, and otherwise 0 to 3 times it, depending on the XAo1 tests
		/// against the target cell and on whether the direction matches lastLBDirection. With
		/// penalty 4 and Kj26() on, a mismatch after XAo1.e costs 6.
		/// </summary>
		private double GetDirectionHeuristic(JleK segment)
		{
			double factor = cfg.GetBendPenalty() * GetPenaltyFactor();
			if (factor == 0.0)
			{
				return 0.0;
			}
			if (targetContainsSource)
			{
				return 2.0 * factor;
			}
			if (router.yYhN(segment.HYAt))
			{
				return 0.0;
			}
			if (XAo1.e(segment, targetCell))
			{
				if (lastLBDirection == null || segment.VYAw().HqSk.Equals((object)lastLBDirection))
				{
					return 2.0 * factor;
				}
				return 3.0 * factor;
			}
			if (XAo1.d(segment, targetCell))
			{
				if (lastLBDirection == null || lastLBDirection.Equals((object)segment.VYAw()))
				{
					return 0.0;
				}
				return factor;
			}
			if (lastLBDirection == null || segment.VYAw().UqSi.Equals((object)lastLBDirection) || segment.VYAw().iqSN.Equals((object)lastLBDirection))
			{
				return factor;
			}
			return 2.0 * factor;
		}

		/// <summary>
		/// Uses the same scaling as GetLengthCost, so the estimate and the accrued length are in
		/// the same units.
		/// </summary>
		private double GetDistanceHeuristic(JleK segment)
		{
			double penalty = cfg.GetEdgeLengthPenalty();
			if (penalty == 0.0)
			{
				return 0.0;
			}
			return GetMinDistanceToBends(segment) / router.TYhx() * penalty * GetDistanceFactor();
		}

		/// <summary>
		/// Returns 0 when bendLocationList.d() holds; otherwise it returns the smallest SYlb from
		/// the segment's location to any bend location.
		/// </summary>
		private double GetMinDistanceToBends(JleK segment)
		{
			double minDistance = 0.0;
			if (!bendLocationList.d())
			{
				minDistance = double.MaxValue;
				QlMh location = segment.PYA8();
				for (int i = 0; i < bendLocationList.a(); i++)
				{
					QlMh bendLocation = (QlMh)bendLocationList.b(i);
					double distance = location.SYlb(bendLocation);
					if (distance < minDistance)
					{
						minDistance = distance;
					}
				}
			}
			return minDistance;
		}

		/// <summary>
		/// Call only after a path has been accepted. While useLocalBusFromChain is still set from
		/// the last routing, it applies the chosen port candidates at both ends. It then counts
		/// every move of the path that has a predecessor in segmentUsage, which GetReusePenalty
		/// reads for later edges.
		/// </summary>
		internal virtual void a(DlNB currentRouter, zaldaNia.Layout.Router.Polyline.Path path)
		{
			if (useLocalBusFromChain)
			{
				FAwc portCandidates = currentRouter.pYqn(currentRouter.RYh1()).AjkV();
				AssignPortCandidate(currentRouter, portCandidates, true);
				AssignPortCandidate(currentRouter, portCandidates, false);
			}
			if (segmentUsage == null)
			{
				segmentUsage = uhOT.ehOg();
			}
			lqaY segments = path.uYlJ();
			for (int i = 0; i < segments.a(); i++)
			{
				JleK segment = (JleK)segments.b(i);
				if (segment.sYAs() != null)
				{
					string key = GetCellKey(segment.sYAs(), segment.HYAt);
					segmentUsage.SetDouble(key, segmentUsage.GetDouble(key) + 1.0);
				}
			}
		}

		/// <summary>
		/// Takes the first or last segment of the path stored for the edge, plus the inner
		/// neighbor: the second segment's cell at the source, or the last segment's predecessor
		/// cell at the target. The first entry under that neighbor whose cell is the end cell
		/// supplies the location; with no entry nothing changes.
		/// </summary>
		private void AssignPortCandidate(DlNB currentRouter, FAwc portCandidates, bool atSource)
		{
			zaldaNia.Algorithms.Edge edge = currentRouter.RYh1();
			zaldaNia.Layout.Router.Polyline.Path path = currentRouter.UYh5().hja6(edge);
			ElbN edgeData = currentRouter.UYh5().wYhr(edge);
			int index = atSource ? 0 : path.bjxM() - 1;
			JleK endSegment = path.nYlK(index);
			wlMu neighbor = atSource ? path.nYlK(1).HYAt : endSegment.sYAs().HYAt;
			Bqwq groupMap = atSource ? sourceGroupMap : targetGroupMap;
			lqaY entries = (lqaY)groupMap.get_Item(neighbor);
			if (entries == null)
			{
				return;
			}
			wlMu endCell = endSegment.HYAt;
			for (int i = 0; i < entries.a(); i++)
			{
				PortCandidateEntry entry = (PortCandidateEntry)entries.b(i);
				if ((object)entry.GetCell() != (object)endCell)
				{
					continue;
				}
				fhpl location = portCandidates.a(entry.GetCandidate(), atSource);
				if (atSource)
				{
					edgeData.IYqy(location);
				}
				else
				{
					edgeData.uYqQ(location);
				}
				return;
			}
		}

		/// <summary>
		/// With linkBus off nothing is blocked, and cells for which pj7n reports d or f are never
		/// blocked. Any other cell is blocked when its cached penalty is positive.
		/// </summary>
		private bool IsBlocked(wlMu cell)
		{
			if (!linkBus)
			{
				return false;
			}
			BAZ3 busCells = router.pj7n();
			if (busCells != null && (busCells.d(cell) || busCells.f(cell)))
			{
				return false;
			}
			return GetCellPenalty(router, context, cell, localBusOccupancyPenalty) > 0.0;
		}

		/// <summary>
		/// With liveSessionLocalGrouping a single copy of a shared start segment may replace all
		/// source moves; otherwise every allowed first move from every source cell is queued.
		/// </summary>
		private void InitializeQueue(Lqs0 queue, Bqwq segmentsByKey, hqSe excludedDirection)
		{
			if (liveSessionLocalGrouping)
			{
				ResolveStartSegment();
				if (SeedFromStartSegment(queue, segmentsByKey))
				{
					return;
				}
			}
			iACM edge = router.gYh9();
			for (int i = 0; i < router.qYh6(); i++)
			{
				wlMu sourceCell = router.YYhB(i);
				JleK origin = new JleK(sourceCell);
				IList<object> neighbors = nodeItemMapping.tYqu(sourceCell);
				for (int j = 0; j < neighbors.Count; j++)
				{
					wlMu neighbor = (wlMu)neighbors[j];
					if (router.wYhE(neighbor))
					{
						continue;
					}
					if (!IsPortCandidateAllowed(sourceCell, neighbor, true))
					{
						continue;
					}
					if ((object)excludedDirection == (object)vlMK.a(sourceCell, neighbor))
					{
						continue;
					}
					lqaY entries = (lqaY)sourceGroupMap.get_Item(neighbor);
					fhpl portLocation = null;
					if (entries != null)
					{
						for (int c = 0; c < entries.a(); c++)
						{
							PortCandidateEntry entry = (PortCandidateEntry)entries.b(c);
							if ((object)entry.GetCell() == (object)sourceCell)
							{
								portLocation = edge.AjkV().a(entry.GetCandidate(), true);
								break;
							}
						}
					}
					QlMh interval = vlMK.b(origin.HYAt, neighbor);
					hqSe direction = vlMK.a(origin.HYAt, neighbor);
					JleK segment = CreateSegment(neighbor, origin, edge, interval, direction, portLocation);
					segment.NYVV(GetHeuristic(segment));
					string key = GetCellKey(origin, neighbor);
					JleK existing = (JleK)segmentsByKey.get_Item(key);
					// Initial segments carry only a heuristic, so duplicates for one key are
					// compared by UYVA(). The new segment wins only if it is strictly lower, and
					// the older one is then removed from the queue.
					if (existing != null && !(segment.UYVA() < existing.UYVA()))
					{
						continue;
					}
					if (existing != null)
					{
						queue.c((object)existing);
						existing.dYAS(false);
					}
					// Without a start segment every allowed move is queued. With one, only the
					// move matching both its cell and its predecessor's cell is queued, as a copy
					// with a fresh heuristic.
					if (startSegment == null)
					{
						queue.a((object)segment, segment.UYVA());
						segment.dYAS(true);
						segmentsByKey.set_Item(key, segment);
					}
					else if ((object)startSegment.HYAt == (object)neighbor && (object)startSegment.sYAs().HYAt == (object)sourceCell)
					{
						JleK copy = new JleK(startSegment);
						copy.NYVV(GetHeuristic(copy));
						queue.a((object)copy, copy.UYVA());
						copy.dYAS(true);
						segmentsByKey.set_Item(key, copy);
					}
				}
			}
		}

		/// <summary>
		/// Queues a copy of the start segment when its predecessor's cell is a source cell and its
		/// cell is a neighbor of that cell, under the key a normal seed would use. It returns false
		/// otherwise, so InitializeQueue falls back to full seeding.
		/// </summary>
		private bool SeedFromStartSegment(Lqs0 queue, Bqwq segmentsByKey)
		{
			if (startSegment == null)
			{
				return false;
			}
			wlMu startCell = startSegment.sYAs().HYAt;
			for (int i = 0; i < router.qYh6(); i++)
			{
				wlMu sourceCell = router.YYhB(i);
				if ((object)sourceCell != (object)startCell)
				{
					continue;
				}
				JleK origin = new JleK(sourceCell);
				IList<object> neighbors = nodeItemMapping.tYqu(sourceCell);
				for (int j = 0; j < neighbors.Count; j++)
				{
					wlMu neighbor = (wlMu)neighbors[j];
					if ((object)startSegment.HYAt != (object)neighbor)
					{
						continue;
					}
					JleK copy = new JleK(startSegment);
					copy.NYVV(GetHeuristic(copy));
					queue.a((object)copy, copy.UYVA());
					copy.dYAS(true);
					segmentsByKey.set_Item(GetCellKey(origin, neighbor), copy);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Does nothing when no edge data exists or f() holds, and reuses i() when present.
		/// Otherwise it derives a segment from the first other edge whose path has more than two
		/// segments and stores it through a(); the scan stops at that edge even when the derived
		/// segment is null.
		/// </summary>
		private void ResolveStartSegment()
		{
			nAJd edgeData = context.Hjkq().i(router.RYh1());
			if (edgeData == null || edgeData.f())
			{
				return;
			}
			if (edgeData.i() != null)
			{
				startSegment = edgeData.i();
				return;
			}
			fqJR cursor = edgeData.d().thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge other = cursor.SjnK;
				if ((object)other != (object)router.RYh1())
				{
					zaldaNia.Layout.Router.Polyline.Path path = router.UYh5().hja6(other);
					if (path != null && path.bjxM() > 2)
					{
						startSegment = FindContinuationSegment(path, path.nYlK(1));
						edgeData.a(startSegment);
						return;
					}
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Walks the path from its third segment and uses the first bend whose type is not 4, or
		/// the last bend whatever its type. The result copies the given segment with its interval
		/// collapsed to that bend interval's NYl1, so an NYl1 of 42 gives 42..42; a segment without
		/// a bend returns null.
		/// </summary>
		private JleK FindContinuationSegment(zaldaNia.Layout.Router.Polyline.Path path, JleK segment)
		{
			for (int i = 2; i < path.bjxM(); i++)
			{
				ulb3 bend = path.nYlK(i).sYV3();
				if (bend == null)
				{
					return null;
				}
				int bendType = GetBendType(bend);
				if (bendType == 4 && i != path.bjxM() - 1)
				{
					continue;
				}
				JleK result = new JleK(segment);
				QlMh location = bendType == 4 ? bend.vYqJ() : bend.PYA8();
				double coordinate = location.wYlE.NYl1;
				result.EYAI(new QlMh(coordinate, coordinate, location.NjDB, location.CYV2));
				return result;
			}
			return null;
		}

		/// <summary>
		/// For each end cell, a neighbor becomes an approach cell when it is new, not a yYhN cell,
		/// passes the port check and is not blocked. If blocking leaves none, all port-allowed
		/// neighbors are used instead, so blocking alone cannot cut off the target. A blocked
		/// neighbor may be remapped to a later end cell.
		/// </summary>
		private oqwb CollectTargetCells()
		{
			lastLBDirection = null;
			endCellByApproachCell = new Bqwq();
			oqwb approachCells = new oqwb();
			oqwb directions = new oqwb();
			lqaY allowedCells = new lqaY();
			for (int i = 0; i < router.DYhb(); i++)
			{
				wlMu endCell = router.pYhM(i);
				IList<object> neighbors = nodeItemMapping.tYqu(endCell);
				for (int j = 0; j < neighbors.Count; j++)
				{
					wlMu neighbor = (wlMu)neighbors[j];
					if (approachCells.Contains(neighbor) || router.yYhN(neighbor))
					{
						continue;
					}
					if (!IsPortCandidateAllowed(endCell, neighbor, false))
					{
						continue;
					}
					allowedCells.a((object)neighbor);
					endCellByApproachCell.set_Item(neighbor, endCell);
					if (IsBlocked(neighbor))
					{
						continue;
					}
					approachCells.Add(neighbor);
					directions.Add(vlMK.a(neighbor, endCell));
				}
			}
			if (approachCells.rr() && !allowedCells.d())
			{
				for (int i = 0; i < allowedCells.a(); i++)
				{
					wlMu cell = (wlMu)allowedCells.b(i);
					approachCells.Add(cell);
					directions.Add(vlMK.a(cell, (wlMu)endCellByApproachCell.get_Item(cell)));
				}
			}
			// lastLBDirection is set only when the collected directions count exactly one;
			// otherwise it stays null.
			if (directions.get_Count() == 1)
			{
				lastLBDirection = (hqSe)directions.ri().Next();
			}
			return approachCells;
		}

		/// <summary>
		/// Returns true when chain filtering is off or no candidates exist. A matching candidate
		/// with XjIk false allows the move outright; one with XjIk true allows it only when its X
		/// or Y, picked by the interval's CYV2 flag, satisfies SjbO on the shared interval. The
		/// allowed XjIk candidate with the lowest EjIW() is recorded under the neighbor for this
		/// cell.
		/// </summary>
		private bool IsPortCandidateAllowed(wlMu cell, wlMu neighbor, bool atSource)
		{
			if (!useLocalBusFromChain)
			{
				return true;
			}
			FAwc portCandidates = router.gYh9().AjkV();
			IList<object> all = portCandidates.a(atSource);
			if (all == null || mqf8.b<object>((ICollection<object>)all))
			{
				return true;
			}
			// The cell arguments are swapped at the target end: the pair is passed as (cell,
			// neighbor) at the source and (neighbor, cell) at the target.
			IList<object> matching = portCandidates.a(all, atSource ? cell : neighbor, atSource ? neighbor : cell, atSource);
			bool allowed = false;
			if (!mqf8.b<object>((ICollection<object>)matching))
			{
				lqaY fixedCandidates = null;
				QlMh interval = vlMK.b(cell, neighbor);
				for (int i = 0; i < matching.Count; i++)
				{
					LllN candidate = (LllN)matching[i];
					if (candidate.XjIk)
					{
						fhpl location = portCandidates.a(candidate, atSource);
						double coordinate = interval.CYV2 ? location.Y : location.X;
						if (interval.wYlE.SjbO(coordinate))
						{
							if (fixedCandidates == null)
							{
								fixedCandidates = new lqaY(4);
							}
							allowed = true;
							fixedCandidates.a((object)candidate);
						}
					}
					else
					{
						allowed = true;
					}
				}
				if (fixedCandidates != null)
				{
					double bestCost = double.Epsilon;
					LllN best = null;
					for (int j = 0; j < fixedCandidates.a(); j++)
					{
						LllN candidate = (LllN)fixedCandidates.b(j);
						// The first candidate is always taken through the best == null test, and
						// later ones replace it only with a lower EjIW().
						if (candidate.EjIW() < bestCost || best == null)
						{
							best = candidate;
							bestCost = candidate.EjIW();
						}
					}
					Bqwq groupMap = atSource ? sourceGroupMap : targetGroupMap;
					lqaY entries = (lqaY)groupMap.get_Item(neighbor);
					if (entries == null)
					{
						entries = new lqaY();
						groupMap.set_Item(neighbor, entries);
					}
					entries.a((object)new PortCandidateEntry(best, cell));
				}
			}
			return allowed;
		}

		private void TraceSegment(JleK current, JleK next)
		{
			if (BjeZ())
			{
				_ = router.wYhY;
			}
		}

		/// <summary>
		/// Returns false before the first routing; afterwards it returns true when any of the three
		/// penalties read by GetCellPenalty differs between the stored and current settings.
		/// </summary>
		private bool HasConfigurationChanged()
		{
			if (cfg == null)
			{
				return false;
			}
			PenaltySettings current = router.NYh0().xj7x;
			return cfg.GetNodeLabelCrossingPenalty() != current.GetNodeLabelCrossingPenalty() || cfg.GetMinimumNodeToEdgeDistancePenalty() != current.GetMinimumNodeToEdgeDistancePenalty() || cfg.GetMinimumGroupNodeToEdgeDistancePenalty() != current.GetMinimumGroupNodeToEdgeDistancePenalty();
		}

		/// <summary>
		/// Returns 0 if either interval is missing and 1 if their CYV2 flags differ. It returns 2
		/// or 4 when VYAw() and WYqC() are the same object (4 when the later interval jYl9 the
		/// earlier with zero tolerance), and 3 otherwise.
		/// </summary>
		private int GetBendType(ulb3 bend)
		{
			if (bend.PYA8() == null || bend.vYqJ() == null)
			{
				return 0;
			}
			if (bend.PYA8().CYV2 != bend.vYqJ().CYV2)
			{
				return 1;
			}
			if ((object)bend.VYAw() == (object)bend.WYqC())
			{
				if (bend.vYqJ().wYlE.jYl9(bend.PYA8().wYlE, 0.0))
				{
					return 4;
				}
				return 2;
			}
			return 3;
		}

		/// <summary>
		/// Distance 25, TYhx() 5, penalty 1 and factor 3 give 25/5*1*3 = 15.
		/// </summary>
		private double GetLengthCost(JleK segment)
		{
			double penalty = cfg.GetEdgeLengthPenalty();
			if (penalty == 0.0)
			{
				return 0.0;
			}
			return segment.sYAs().PYA8().SYlb(segment.PYA8()) / router.TYhx() * penalty * GetDistanceFactor();
		}

		/// <summary>
		/// Bend penalty 4 with Kj26() on gives a scaled penalty of 2: a type 1 bend then costs 2,
		/// types 2 and 3 cost 4, and types 0 and 4 cost nothing.
		/// </summary>
		private double GetBendCost(JleK segment)
		{
			double penalty = cfg.GetBendPenalty() * GetPenaltyFactor();
			if (penalty == 0.0)
			{
				return 0.0;
			}
			switch (GetBendType(segment.sYV3()))
			{
			case 1:
				return penalty;
			case 2:
			case 3:
				return 2.0 * penalty;
			}
			return 0.0;
		}

		/// <summary>
		/// Charged only for segments in yYhN cells, using the distance from lj74().ajN4(), and only
		/// when ViolatesTargetClearance reports the turn out of range.
		/// </summary>
		private double GetTargetClearanceCost(JleK segment)
		{
			double penalty = cfg.GetMonotonyViolationPenalty();
			double distance = router.gYh9().lj74().ajN4();
			if (penalty == 0.0 || distance == 0.0)
			{
				return 0.0;
			}
			if (!router.yYhN(segment.HYAt))
			{
				return 0.0;
			}
			if (!ViolatesTargetClearance(segment, distance))
			{
				return 0.0;
			}
			return penalty;
		}

		/// <summary>
		/// Uses the Ojky() distance and requires localBusEnabled; the penalty is charged once,
		/// whether the target check in a yYhN cell or the source check fails.
		/// </summary>
		private double GetSourceClearanceCost(JleK segment)
		{
			double penalty = cfg.GetPartitionGridCellReentrancePenalty() * GetPenaltyFactor();
			double distance = context.AjcI.Ojky();
			if (penalty == 0.0 || distance == 0.0 || !localBusEnabled)
			{
				return 0.0;
			}
			if (router.yYhN(segment.HYAt) && ViolatesTargetClearance(segment, distance))
			{
				return penalty;
			}
			if (ViolatesSourceClearance(segment, distance))
			{
				return penalty;
			}
			return 0.0;
		}

		/// <summary>
		/// Scans the nodes wlMu.b lists for the segment's cell, ignoring the edge's endpoints and
		/// enclosing nodes. Unfiltered nodes are priced with the first-segment penalty and filtered
		/// ones with the last-segment penalty, each scaled by GetCrossingFactor, and the larger
		/// applies: penalties 3 and 5 with Kj26() on give max(1.5, 2.5) = 2.5.
		/// </summary>
		private double GetNodeCrossingCost(JleK segment)
		{
			if (!localBusEnabled)
			{
				return 0.0;
			}
			IList<object> nodes = wlMu.b(segment.HYAt);
			bool crossesNode = false;
			bool crossesFilteredNode = false;
			if (nodes != null)
			{
				zaldaNia.Algorithms.Edge edge = router.RYh1();
				for (int i = 0; i < nodes.Count; i++)
				{
					rAp6 node = (rAp6)nodes[i];
					if ((object)node == (object)edge.Source || (object)node == (object)edge.Target || enclosingNodes.Contains(node))
					{
						continue;
					}
					if (!IsFilteredNode(node))
					{
						crossesNode = true;
					}
					else
					{
						crossesFilteredNode = true;
					}
					// Once both kinds have been seen the result cannot change, so the scan stops.
					if (crossesNode && crossesFilteredNode)
					{
						break;
					}
				}
			}
			double nodeCost = crossesNode ? cfg.GetMinimumFirstSegmentLengthPenalty() * GetCrossingFactor() : 0.0;
			double filteredCost = crossesFilteredNode ? cfg.GetMinimumLastSegmentLengthPenalty() * GetCrossingFactor() : 0.0;
			if (filteredCost > nodeCost)
			{
				return filteredCost;
			}
			return nodeCost;
		}

		/// <summary>
		/// The turn range is the predecessor's interval for type 2, or for type 1 the predecessor
		/// cell's span on the axis picked by the segment's CYV2 flag. The limit is a side of the
		/// target cell moved out by the matching inset and distance, and the method returns true
		/// when SjbO fails for the limit. For nqSg with ojsB() 100, inset 5 and distance 10, the
		/// limit is 85.
		/// </summary>
		private bool ViolatesTargetClearance(JleK segment, double distance)
		{
			if (endBoxesOverlap)
			{
				return false;
			}
			JleK previous = segment.sYAs();
			if (previous == null)
			{
				return false;
			}
			int bendType = GetBendType(segment.sYV3());
			if (bendType != 1 && bendType != 2)
			{
				return false;
			}
			vliw range;
			if (bendType == 2)
			{
				range = previous.PYA8().wYlE;
			}
			else
			{
				wlMu previousCell = previous.HYAt;
				if (segment.PYA8().CYV2)
				{
					range = new vliw(previousCell.Ajs6(), previousCell.rjse());
				}
				else
				{
					range = new vliw(previousCell.ojsB(), previousCell.sjsb());
				}
			}
			// Ranges with lj5o above 0.5 are shrunk by 1e-06 at each end before the test; shorter
			// ones are tested as they are.
			if (range.lj5o > 0.5)
			{
				range = new vliw(range.fYlu() + 1e-06, range.BYlO() - 1e-06);
			}
			double limit;
			if ((object)segment.VYAw() == (object)hqSe.nqSg)
			{
				limit = targetCell.ojsB() - targetInsets.ilqY - distance;
			}
			else if ((object)segment.VYAw() == (object)hqSe.cqSx)
			{
				limit = targetCell.sjsb() + targetInsets.Mlq3 + distance;
			}
			else if ((object)segment.VYAw() == (object)hqSe.Right)
			{
				limit = targetCell.Ajs6() - targetInsets.plqu - distance;
			}
			else
			{
				limit = targetCell.rjse() + targetInsets.ilqO + distance;
			}
			return !range.SjbO(limit);
		}

		/// <summary>
		/// Builds the predecessor's horizontal and vertical spans, adding the segment's own
		/// interval for type 1. It reports a violation only when both overlap (jYl9 within 1e-06)
		/// the source box grown by insets and distance: Y 50, Vj2V 30, insets 2 and 3 and distance
		/// 10 give vertical bounds 38 to 93.
		/// </summary>
		private bool ViolatesSourceClearance(JleK segment, double distance)
		{
			if (endBoxesOverlap)
			{
				return false;
			}
			JleK previous = segment.sYAs();
			if (previous == null)
			{
				return false;
			}
			sbyte bendType = (sbyte)segment.sYV3().Wjg7;
			if (bendType == 2 || bendType == 1)
			{
				wlMu previousCell = previous.HYAt;
				vliw horizontal;
				vliw extraHorizontal = null;
				vliw vertical;
				vliw extraVertical = null;
				if (bendType == 2)
				{
					if (previous.PYA8().CYV2)
					{
						vertical = previous.PYA8().wYlE;
						horizontal = new vliw(previousCell.Ajs6(), previousCell.rjse());
					}
					else
					{
						vertical = new vliw(previousCell.ojsB(), previousCell.sjsb());
						horizontal = previous.PYA8().wYlE;
					}
				}
				else if (previous.PYA8().CYV2)
				{
					vertical = previous.PYA8().wYlE;
					extraVertical = segment.PYA8().wYlE;
					horizontal = new vliw(previousCell.Ajs6(), previousCell.rjse());
				}
				else
				{
					horizontal = previous.PYA8().wYlE;
					extraHorizontal = segment.PYA8().wYlE;
					vertical = new vliw(previousCell.ojsB(), previousCell.sjsb());
				}
				vliw verticalBounds = new vliw(sourceBounds.Y - sourceInsets.ilqY - distance, sourceBounds.Y + sourceBounds.Vj2V + sourceInsets.Mlq3 + distance);
				vliw horizontalBounds = new vliw(sourceBounds.X - sourceInsets.plqu - distance, sourceBounds.X + sourceBounds.Aj2A + sourceInsets.ilqO + distance);
				bool overlapsHorizontally = horizontal.jYl9(horizontalBounds, 1e-06) || extraHorizontal != null && extraHorizontal.jYl9(horizontalBounds, 1e-06);
				bool overlapsVertically = vertical.jYl9(verticalBounds, 1e-06) || extraVertical != null && extraVertical.jYl9(verticalBounds, 1e-06);
				if (overlapsHorizontally && overlapsVertically)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// When both ends are the same object, all three flags are false. Otherwise containment
		/// either way counts as overlap, and other boxes get the pairwise interval test on
		/// BAxN/EhmX and cAx7/rhmJ, widened by 1e-06 so that touching boxes count as overlapping.
		/// </summary>
		private void ComputeEndBoxRelations(iACM edge)
		{
			if ((object)edge.Xj78 == (object)edge.Target)
			{
				endBoxesOverlap = false;
				targetContainsSource = false;
				sourceContainsTarget = false;
				return;
			}
			vAxE sourceBox = router.wYh2().hj80();
			vAxE targetBox = targetCell.hj80();
			targetContainsSource = targetBox.SjbO(sourceBox);
			sourceContainsTarget = sourceBox.SjbO(targetBox);
			if (targetContainsSource || sourceContainsTarget)
			{
				endBoxesOverlap = true;
				return;
			}
			endBoxesOverlap = sourceBox.BAxN + sourceBox.EhmX > targetBox.BAxN - 1e-06 && sourceBox.cAx7 + sourceBox.rhmJ > targetBox.cAx7 - 1e-06 && sourceBox.BAxN < targetBox.BAxN + targetBox.EhmX + 1e-06 && sourceBox.cAx7 < targetBox.cAx7 + targetBox.rhmJ + 1e-06;
		}

		private static JleK CreateSegment(wlMu cell, JleK previous, iACM edge, QlMh location, hqSe direction)
		{
			return CreateSegment(cell, previous, edge, location, direction, null);
		}

		/// <summary>
		/// A port location replaces the interval with a zero-length one at the port; a bend object
		/// is attached only when the predecessor already has an interval.
		/// </summary>
		private static JleK CreateSegment(wlMu cell, JleK previous, iACM edge, QlMh location, hqSe direction, fhpl portLocation)
		{
			JleK segment = new JleK(cell);
			segment.BYAa(previous);
			segment.aYAZ(direction);
			wlMu previousCell = previous.HYAt;
			QlMh previousLocation = previous.PYA8();
			if (portLocation != null)
			{
				location = GetPortInterval(previousCell, cell, direction, portLocation);
			}
			segment.EYAI(location);
			if (previousLocation != null)
			{
				ulb3 bend = new ulb3(edge, previousCell, previousLocation, location, previous.VYAw(), direction, 0);
				segment.rYVO(bend);
			}
			return segment;
		}

		/// <summary>
		/// For nqSg or cqSx, the interval is the port's X placed at the smaller sjsb() of the two
		/// cells, with the CYV2 flag false; for Left or Right, it is the port's Y at the smaller
		/// rjse(), with the flag true. Port X 30 between cells with sjsb() 100 and 120 gives 30..30
		/// at 100.
		/// </summary>
		private static QlMh GetPortInterval(wlMu previousCell, wlMu cell, hqSe direction, fhpl portLocation)
		{
			if (hqSe.nqSg.Equals((object)direction) || hqSe.cqSx.Equals((object)direction))
			{
				double coordinate = Math.Min(previousCell.sjsb(), cell.sjsb());
				return new QlMh(new vliw(portLocation.X, portLocation.X), coordinate, false);
			}
			if (hqSe.Left.Equals((object)direction) || hqSe.Right.Equals((object)direction))
			{
				double coordinate = Math.Min(previousCell.rjse(), cell.rjse());
				return new QlMh(new vliw(portLocation.Y, portLocation.Y), coordinate, true);
			}
			throw new InvalidOperationException("Invalid enter direction");
		}

		/// <summary>
		/// Takes the largest applicable penalty over the items HYq3 lists for the cell: unfiltered
		/// rAp6 nodes give the first penalty, CA8V.wA8h items the second and VAKp.gAKv items the
		/// third, so items worth 5 and 2 give 5. When all three settings are 0 the scan is skipped,
		/// and every result is cached per cell.
		/// </summary>
		private double GetCellPenalty(DlNB currentRouter, QlNU layoutContext, wlMu cell, CAMh cache)
		{
			if (cache != null && cache.Get(cell) != null)
			{
				return cache.GetDouble(cell);
			}
			Plic mapping = layoutContext.AjcI.ijcp;
			PenaltySettings settings = currentRouter.NYh0().xj7x;
			double nodePenalty = settings.GetNodeLabelCrossingPenalty();
			double secondaryPenalty = settings.GetMinimumNodeToEdgeDistancePenalty();
			double tertiaryPenalty = settings.GetMinimumGroupNodeToEdgeDistancePenalty();
			if (nodePenalty == 0.0 && secondaryPenalty == 0.0 && tertiaryPenalty == 0.0)
			{
				if (cache != null)
				{
					cache.SetDouble(cell, 0.0);
				}
				return 0.0;
			}
			double penalty = 0.0;
			IList<object> items = mapping.HYq3(cell);
			for (int i = 0; i < items.Count; i++)
			{
				object item = ((YlMA)items[i]).tYlv();
				if (item is rAp6)
				{
					if (!IsFilteredNode((rAp6)item))
					{
						penalty = Math.Max(nodePenalty, penalty);
					}
				}
				else if (item is CA8V.wA8h)
				{
					penalty = Math.Max(secondaryPenalty, penalty);
				}
				else if (item is VAKp.gAKv)
				{
					penalty = Math.Max(tertiaryPenalty, penalty);
				}
			}
			if (cache != null)
			{
				cache.SetDouble(cell, penalty);
			}
			return penalty;
		}

		private sealed class ExpansionTrace : qAoN
		{
		}

		private sealed class CostTrace : qAoN
		{
		}

		private sealed class HeuristicTrace : qAoN
		{
		}

		/// <summary>
		/// Pairs a port candidate with the end cell it was chosen for; every lookup compares the
		/// cell by reference.
		/// </summary>
		private class PortCandidateEntry
		{
			private LllN candidate;
			private wlMu cell;

			internal PortCandidateEntry(LllN candidate, wlMu cell)
			{
				this.candidate = candidate;
				this.cell = cell;
			}

			internal virtual LllN GetCandidate()
			{
				return candidate;
			}

			internal virtual wlMu GetCell()
			{
				return cell;
			}
		}

		/// <summary>
		/// Lets the queue keep its per-item value inside each JleK through MYVY and qYVj. Only Set
		/// and Get work, and every typed accessor throws NotSupportedException.
		/// </summary>
		private class QueueKeyAccessor : CAMh, IDataProvider, IDataAcceptor
		{
			public virtual void Set(object item, object value)
			{
				((JleK)item).MYVY(value);
			}

			public virtual void SetInt(object item, int value)
			{
				throw new NotSupportedException();
			}

			public virtual void SetDouble(object item, double value)
			{
				throw new NotSupportedException();
			}

			public virtual void SetBool(object item, bool value)
			{
				throw new NotSupportedException();
			}

			public virtual object Get(object item)
			{
				return ((JleK)item).qYVj();
			}

			public virtual int GetInt(object item)
			{
				throw new NotSupportedException();
			}

			public virtual double GetDouble(object item)
			{
				throw new NotSupportedException();
			}

			public virtual bool GetBool(object item)
			{
				throw new NotSupportedException();
			}
		}
	}
}
