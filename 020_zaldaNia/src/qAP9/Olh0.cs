/*
 * Places each edge end at a port candidate after a core layout has run, and can optionally route
 * edges out through a temporary border around each node. ApplyLayout builds a LayoutContext, which
 * puts its own providers under five graph data keys and records fixed end points; then Yji9 runs.
 * Next, each node's edges are walked in border order, a per-node CandidateSelector picks a
 * candidate for each end, and grouped ends are then made to share one candidate. Without
 * route-through, the candidates are written straight onto the edges. With it, CreateProxyEdges
 * adds border and port nodes, RouteProxyEdges runs the router on marked edges, and MergeProxyEdges
 * splices the proxy paths back into the original edges before slR2 runs. Restore runs last to give
 * back the swapped keys.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geometry;

namespace qAP9
{
	/// <summary>
	/// Olh0 extends nAvr; the optional core layouter is handed to the base constructor.
	/// </summary>
	public class Olh0 : nAvr
	{
		/// <summary>
		/// Side codes are distinct bits. They are cast to lqzF for candidates and compared as plain
		/// numbers by both comparers, so sorting puts North (1) before South (2), East (4) and West
		/// (8).
		/// </summary>
		private const int North = 1;

		private const int South = 2;

		private const int East = 4;

		private const int West = 8;

		/// <summary>
		/// Used only by GetFreeSpace to scale the free distance between two nodes.
		/// </summary>
		private static readonly double Sqrt2 = Math.Sqrt(2);

		/// <summary>
		/// Defaults to an xl03 instance; it is used only in RouteProxyEdges, which does nothing
		/// when this is null.
		/// </summary>
		private jAYF router;

		/// <summary>
		/// While the router runs, context.RoutedEdges is registered under this key, and the
		/// previous provider is put back afterwards.
		/// </summary>
		private object routedEdgesKey;

		/// <summary>
		/// Off by default, in which case ApplyLayout writes the chosen candidates directly onto
		/// edge ends and creates no proxies.
		/// </summary>
		private bool routeThroughBorders;

		public Olh0([CanBeNull] jAYF coreLayouter = null) : base(coreLayouter)
		{
			this.router = new xl03();
			this.routedEdgesKey = xl03.Ol0O;
			this.routeThroughBorders = false;
		}

		public virtual bool zjfH()
		{
			return this.routeThroughBorders;
		}

		public virtual void rjfA(bool value)
		{
			this.routeThroughBorders = value;
		}

		public override void ApplyLayout([NotNull] LqyC graph)
		{
			// When vAmy() is 0, or none of the seven candidate, constraint or group keys has a
			// provider, only Yji9 runs. No context is created, so nothing is swapped and nothing
			// needs restoring.
			if (graph.vAmy() == 0
				|| (graph.ijb7(eqUe.wqU2) == null
					&& graph.ijb7(LllN.dllK) == null
					&& graph.ijb7(LllN.sllC) == null
					&& graph.ijb7(Ulh1.Wlhm) == null
					&& graph.ijb7(Ulh1.Rlhp) == null
					&& graph.ijb7(Ulh1.RlhF) == null
					&& graph.ijb7(Ulh1.vlhT) == null))
			{
				this.Yji9(graph);
				return;
			}
			// The context is built before Yji9 for two reasons: fixed end points of VjIt
			// constraints are captured from the geometry as it was before the core layout, and the
			// substitute id, group, parent and candidate-list providers are already in place while
			// Yji9 runs.
			LayoutContext context = new LayoutContext(graph);
			this.Yji9(graph);
			// edgeGroups is created only when at least one group-id provider exists.
			// RegisterGroupedEdge returns before touching edgeGroups whenever its provider is
			// null, so it never sees a null map with a non-null provider.
			Bqwq edgeGroups = null;
			IDataProvider sourceGroupIds = graph.ijb7(Ulh1.RlhF);
			IDataProvider targetGroupIds = graph.ijb7(Ulh1.vlhT);
			if (sourceGroupIds != null || targetGroupIds != null)
			{
				edgeGroups = new Bqwq();
			}
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				// Nodes whose EApx() is 0 get no selector, and none of their edges receive a
				// candidate from this node's side.
				if (node.EApx() == 0)
				{
					continue;
				}
				// One selector serves all of this node's edges, so capacity used up by edges
				// earlier in the sorted order is gone for later ones. The border sort therefore
				// decides which edges get scarce cheap candidates.
				CandidateSelector selector = CreateSelector(graph.ijb7(eqUe.wqU2), node);
				for (fqJR edges = this.GetSortedEdges(node, graph).thhs(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					bool atSource = edge.Source == node;
					LllN candidate = SelectCandidate(edge, graph, selector, atSource, context);
					if (candidate != null)
					{
						if (atSource)
						{
							context.SetSourceCandidate(edge, candidate);
						}
						else
						{
							context.SetTargetCandidate(edge, candidate);
						}
					}
					// Group membership is recorded per edge end: the source group-id provider is
					// used when this node is the source, and the target provider otherwise.
					this.RegisterGroupedEdge(node, edge, edgeGroups, atSource ? sourceGroupIds : targetGroupIds);
					// When gAy7() holds, the atSource test above only filled the source end, so
					// the same selector is asked again for the target end.
					if (edge.gAy7())
					{
						LllN targetCandidate = SelectCandidate(edge, graph, selector, false, context);
						if (targetCandidate != null)
						{
							context.SetTargetCandidate(edge, targetCandidate);
						}
					}
				}
			}
			// Runs after every edge end has a pick, so a group can adopt any member's candidate,
			// preferring one with XjIk set.
			this.UnifyGroupCandidates(graph, context, edgeGroups);
			if (this.zjfH())
			{
				// The order matters: proxies must exist before routing, routing must finish before
				// the proxy paths are merged, and the merge deletes helper nodes before slR2 lays
				// out the graph.
				CreateProxyEdges(graph, context);
				this.RouteProxyEdges(graph, context);
				MergeProxyEdges(graph, context);
				new slR2().ApplyLayout(graph);
			}
			else
			{
				// Without route-through, each stored candidate is converted to an end offset
				// through ApplyCandidate; ends without a candidate are left as Yji9 placed them.
				for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					LllN sourceCandidate = context.GetSourceCandidate(edge);
					if (sourceCandidate != null)
					{
						ApplyCandidate(edge, edge.Source, sourceCandidate, graph, true);
					}
					LllN targetCandidate = context.GetTargetCandidate(edge);
					if (targetCandidate != null)
					{
						ApplyCandidate(edge, edge.Target, targetCandidate, graph, false);
					}
				}
			}
			// Puts the five swapped data keys back, or removes them if they had no provider
			// before.
			context.Restore();
		}

		/// <summary>
		/// Makes every edge in a group share one candidate at this node. If any member's pick has
		/// XjIk set, that pick is shared as is. Otherwise the first non-null pick keeps its
		/// direction but is pinned to the representative's current end point. If no member has a
		/// pick, a candidate is built from the side where the representative's path crosses the
		/// node border.
		/// </summary>
		private void UnifyGroupCandidates(LqyC graph, LayoutContext context, Bqwq edgeGroups)
		{
			if (edgeGroups == null || edgeGroups.r1())
			{
				return;
			}
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				EdgeGroups groups = (EdgeGroups)edgeGroups[node];
				if (groups == null)
				{
					continue;
				}
				IIterator groupIds = mqf8.c<object>(groups.EdgesByGroupId.Keys);
				while (groupIds.HasNext())
				{
					object groupId = groupIds.Next();
					Phhn groupEdges = (Phhn)groups.EdgesByGroupId[groupId];
					// A group with one edge has nothing to unify, so that edge keeps its own pick.
					if (groupEdges.Count <= 1)
					{
						continue;
					}
					zaldaNia.Algorithms.Edge representative = groupEdges.Vhha();
					LllN shared = null;
					for (fqJR edges = groupEdges.thhs(); edges.vj5N(); edges.fj57())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						LllN candidate = edge.Source == node ? context.GetSourceCandidate(edge) : context.GetTargetCandidate(edge);
						// Trace: picks (null, A, B with XjIk) give shared = null, then A, then B,
						// and the loop stops at B. Picks (null, null) leave representative as the
						// last edge and shared as null.
						if (shared == null || (candidate != null && candidate.XjIk))
						{
							representative = edge;
							shared = candidate;
						}
						if (shared != null && shared.XjIk)
						{
							break;
						}
					}
					if (shared != null)
					{
						// A non-XjIk shared candidate is replaced by one from nllc at the
						// representative's end point with the same WjI7 direction, so every member
						// ends at the same spot.
						if (!shared.XjIk)
						{
							fhpl endPoint = representative.Source == node ? graph.Fja2(representative) : graph.Wjab(representative);
							shared = LllN.nllc(endPoint.X, endPoint.Y, shared.WjI7(), 0.0);
						}
					}
					else
					{
						fhpl endPoint = representative.Source == node ? graph.Fja2(representative) : graph.Wjab(representative);
						fhpl crossing = GetBorderCrossing(representative, graph, representative.Source == node);
						// GetBorderSide maps the crossing to North, South, West or East of the
						// node's QjaU bounds; that side becomes the new candidate's direction.
						int side = GetBorderSide(graph.QjaU(node), crossing);
						shared = LllN.nllc(endPoint.X, endPoint.Y, (lqzF)side, 0.0);
					}
					for (fqJR edges = groupEdges.thhs(); edges.vj5N(); edges.fj57())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						// An edge whose source is this node gets the shared candidate at its
						// source end; every other edge gets it at its target end.
						if (edge.Source != node)
						{
							context.SetTargetCandidate(edge, shared);
						}
						else
						{
							context.SetSourceCandidate(edge, shared);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds the edge to a nested map, node → group id → edge list, creating the inner entries
		/// on first use. Edges without a group id are left out.
		/// </summary>
		private void RegisterGroupedEdge(rAp6 node, zaldaNia.Algorithms.Edge edge, Bqwq edgeGroups, IDataProvider groupIds)
		{
			if (groupIds == null)
			{
				return;
			}
			object groupId = groupIds.Get(edge);
			if (groupId == null)
			{
				return;
			}
			if (!edgeGroups.ContainsKey(node))
			{
				edgeGroups[node] = new EdgeGroups();
			}
			IDictionary<object, object> edgesByGroupId = ((EdgeGroups)edgeGroups[node]).EdgesByGroupId;
			if (!edgesByGroupId.ContainsKey(groupId))
			{
				edgesByGroupId[groupId] = new Phhn();
			}
			((Phhn)edgesByGroupId[groupId]).Add(edge);
		}

		private static void CreateProxyEdges(LqyC graph, LayoutContext context)
		{
			// Iterates over a snapshot because border and port nodes are added to the graph inside
			// this loop and must not be visited themselves.
			Cqsf nodes = new Cqsf(graph.Vjbm());
			for (gqJh nodeCursor = nodes.iqsw(); nodeCursor.vj5N(); nodeCursor.fj57())
			{
				rAp6 node = nodeCursor.qjnJ;
				// CreateBorderNode returns null when none of the node's edges has a candidate at
				// this node; such nodes get no proxies.
				rAp6 borderNode = context.CreateBorderNode(node, graph);
				if (borderNode == null)
				{
					continue;
				}
				eAYX borderLayout = graph.OjLx(borderNode);
				// The edge list is copied because CreateProxyEdge adds new edges at this node
				// while the loop is running.
				Phhn edges = new Phhn(node.QApv());
				for (fqJR edgeCursor = edges.thhs(); edgeCursor.vj5N(); edgeCursor.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
					// Edges where gAy7() holds, or where jAx2 holds for the two end nodes' bounds,
					// get no proxy; they are routed as whole edges instead.
					if (edge.gAy7() || vAxE.jAx2(graph.QjaU(edge.Source), graph.QjaU(edge.Target)))
					{
						context.MarkForRouting(edge);
						continue;
					}
					RAY7 edgeLayout = graph.OjLx(edge);
					// The IsMarkedForRouting check skips edges that CreateBorderNode found too
					// close to their other end, as well as edges already given up on.
					if (node.Equals(edge.Source) && context.HasSourceCandidate(edge) && !context.IsMarkedForRouting(edge))
					{
						// VlVT clips the edge path against the border node's layout. If the result
						// has points, UhpB is the spot where a 1×1 port node is placed on the
						// border.
						mhpm path = VlAI.VlVT(edgeLayout, borderLayout, graph.yj2l(edge.Target), 0.0);
						fhpl crossing = path.EhpF() > 0 ? path.UhpB : null;
						if (crossing != null)
						{
							rAp6 portNode = context.CreatePortNode(graph, crossing);
							context.CreateProxyEdge(edge, node, borderLayout, portNode, graph);
						}
						else
						{
							// With no crossing, the edge falls back to full routing, and any proxy
							// it was given earlier is discarded.
							context.MarkForRouting(edge);
							context.RemoveProxyEdge(edge, graph);
						}
					}
					else if (edge.Target.Equals(node) && context.HasTargetCandidate(edge) && !context.IsMarkedForRouting(edge))
					{
						// Mirror of the source case: the clip runs from the source node's layout
						// to the border, and ihpe gives the port location.
						mhpm path = VlAI.VlVT(edgeLayout, graph.yj2l(edge.Source), borderLayout, 0.0);
						fhpl crossing = path.EhpF() > 0 ? path.ihpe : null;
						if (crossing != null)
						{
							rAp6 portNode = context.CreatePortNode(graph, crossing);
							context.CreateProxyEdge(edge, node, borderLayout, portNode, graph);
						}
						else
						{
							context.MarkForRouting(edge);
							context.RemoveProxyEdge(edge, graph);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs the router with its key pointing at the context's routed-edge map. Edges not marked
		/// for routing are passed to hider.xjbP before routing, and hider.XY6N is called once the
		/// key has been restored.
		/// </summary>
		private void RouteProxyEdges(LqyC graph, LayoutContext context)
		{
			jAYF edgeRouter = this.GetRouter();
			if (edgeRouter == null)
			{
				return;
			}
			chOO hider = new chOO(graph);
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (!context.IsMarkedForRouting(edge))
				{
					hider.xjbP(edge);
				}
			}
			IDataProvider previousProvider = null;
			object key = this.GetRoutedEdgesKey();
			// The previous provider under the key is saved so that the caller's data is back in
			// place after routing; if there was none, the key is removed.
			if (key != null)
			{
				previousProvider = graph.ijb7(key);
				graph.ujeh(key, context.RoutedEdges);
			}
			edgeRouter.ApplyLayout(graph);
			if (previousProvider != null)
			{
				graph.ujeh(key, previousProvider);
			}
			else
			{
				graph.Ijbk(key);
			}
			hider.XY6N();
		}

		/// <summary>
		/// For each proxy, builds one point list for the original edge from its own points and the
		/// routed proxy points, then calls kjbl on the proxy. The helper border and port nodes are
		/// passed to ejbq only after every proxy has been handled.
		/// </summary>
		private static void MergeProxyEdges(LqyC graph, LayoutContext context)
		{
			for (fqJR proxies = context.ProxyEdges.thhs(); proxies.vj5N(); proxies.fj57())
			{
				zaldaNia.Algorithms.Edge proxy = proxies.SjnK;
				ProxyEdgeInfo info = context.GetProxyInfo(proxy);
				bool atSource = info.IsAtSource();
				zaldaNia.Algorithms.Edge original = info.GetOriginalEdge();
				qqOh originalPoints = graph.tja0(original);
				qqOh proxyPoints = graph.tja0(proxy);
				// The side comes from the candidate at the proxy's port end. That list is still
				// readable here because Restore has not yet run.
				int side = context.GetCandidateDirection(graph, proxy, atSource);
				// These maps are filled only in the context constructor for edges that existed
				// then; when they hold no point, the proxy's current wjaN and ajbS points are
				// used.
				fhpl fixedSource = (fhpl)context.fixedSourcePoints.Get(proxy);
				fhpl fixedTarget = (fhpl)context.fixedTargetPoints.Get(proxy);
				fhpl proxySource = fixedSource != null ? fixedSource : graph.wjaN(proxy);
				fhpl proxyTarget = fixedTarget != null ? fixedTarget : graph.ajbS(proxy);
				if (atSource)
				{
					// Points of the original edge that lie inside the border node's bounds are
					// collected and passed to pqOb before the join.
					IList<object> inside = GetPointsInside(graph, original, original.Source, context);
					originalPoints.pqOb(inside);
					fhpl originalTarget = graph.ajbS(original);
					// The source-side join works on the original's points, with ajbS of the
					// original as the fallback point on the far side.
					JoinPaths(proxySource, originalPoints, proxyPoints, originalTarget, side, true);
					proxyPoints.LqOx();
					IIterator points = proxyPoints.b();
					while (points.HasNext())
					{
						fhpl point = (fhpl)points.Next();
						originalPoints.Insert(0, point);
					}
					graph.hjaE(original, originalPoints);
					graph.Ija7(original, proxyTarget);
				}
				else
				{
					IList<object> inside = GetPointsInside(graph, original, original.Target, context);
					originalPoints.pqOb(inside);
					fhpl originalSource = graph.wjaN(original);
					JoinPaths(proxyTarget, originalPoints, proxyPoints, originalSource, side, false);
					originalPoints.WqOY(proxyPoints);
					graph.hjaE(original, originalPoints);
					graph.djak(original, proxySource);
				}
				graph.kjbl(proxy);
			}
			// Helper nodes are handled after all proxies, since each proxy ends at a port node and
			// starts or ends inside a border node.
			for (gqJh helperNodes = context.HelperNodes.iqsw(); helperNodes.vj5N(); helperNodes.fj57())
			{
				rAp6 helperNode = helperNodes.qjnJ;
				graph.ejbq(helperNode);
			}
		}

		/// <summary>
		/// Fja2 gives the source end and Wjab the target end; CandidateSelector and ApplyCandidate
		/// both rely on this choice.
		/// </summary>
		internal static fhpl GetEndPoint(zaldaNia.Algorithms.Edge edge, LqyC graph, bool atSource)
		{
			if (!atSource)
			{
				return graph.Wjab(edge);
			}
			return graph.Fja2(edge);
		}

		/// <summary>
		/// Joins an edge's own points to its routed proxy points at the border of side `side`. If
		/// the proxy has no points, only endPoint is added: at the front for a source end, at the
		/// back for a target end. Otherwise the proxy path is trimmed at the border, and the edge's
		/// points are adjusted so that no bend lies beyond the proxy's first point.
		/// </summary>
		private static void JoinPaths(fhpl endPoint, qqOh points, qqOh proxyPoints, fhpl oppositePoint, int side, bool atSource)
		{
			if (proxyPoints.kqOp())
			{
				if (!atSource)
				{
					points.Add(endPoint);
				}
				else
				{
					points.Insert(0, endPoint);
				}
				return;
			}
			// For a source end, LqOx is applied to both lists here and again at the end, which
			// brackets the shared join code below.
			if (atSource)
			{
				points.LqOx();
				proxyPoints.LqOx();
			}
			// endPoint acts as the border reference for trimming.
			TrimPath(endPoint, proxyPoints, side);
			fhpl first = (fhpl)proxyPoints.HqOL;
			fhpl last = points.kqOp() ? endPoint : (fhpl)points.AqOs;
			// When the proxy's first point is not outside endPoint for this side, endPoint is
			// simply appended and no intersection is needed.
			if (!IsOutside(first, endPoint, side))
			{
				points.Add(endPoint);
			}
			else if (!IsAligned(endPoint, first, last, side))
			{
				// The new crossings are collected and the points to drop are noted separately, and
				// both are applied after the walk, so the list is never changed while it is being
				// iterated.
				Lqf3 removed = new Lqf3();
				Lqf3 added = new Lqf3();
				// With no own points, last equals endPoint, and the segment from endPoint to
				// oppositePoint is cut at the border line through first.
				if (points.kqOp())
				{
					proxyPoints.Remove(first);
					fhpl crossing = IntersectWithBorder(first, last, oppositePoint, side);
					added.Add(crossing);
				}
				else
				{
					fhpl previous = null;
					IIterator cursor = points.b();
					while (cursor.HasNext())
					{
						fhpl point = (fhpl)cursor.Next();
						if (previous == null)
						{
							// The first point seeds previous only if it is already ahead of first;
							// otherwise oppositePoint is used as the start of the first segment.
							previous = IsAhead(point, first, side) ? point : oppositePoint;
						}
						else if (IsAhead(point, first, side))
						{
							// A point ahead of first replaces the previous one, so runs of points
							// that lie ahead keep only the last of them.
							removed.Add(previous);
							previous = point;
						}
						else if (IsBehind(point, first, side))
						{
							// A point behind first means the segment from previous crosses the
							// border; the crossing replaces the proxy's first point.
							proxyPoints.Remove(first);
							fhpl crossing = IntersectWithBorder(first, previous, point, side);
							added.Add(crossing);
							previous = point;
						}
					}
				}
				IIterator addedPoints = added.ri();
				while (addedPoints.HasNext())
				{
					fhpl point = (fhpl)addedPoints.Next();
					points.Add(point);
				}
				IIterator removedPoints = removed.ri();
				while (removedPoints.HasNext())
				{
					fhpl point = (fhpl)removedPoints.Next();
					points.Remove(point);
				}
			}
			if (atSource)
			{
				points.LqOx();
				proxyPoints.LqOx();
			}
		}

		/// <summary>
		/// Tests endPoint against the proxy's first point, using the smaller coordinate for North
		/// and West and the larger one for South and East. Example: reference (0,50) and point
		/// (0,40) on North give true. Any other side value gives false.
		/// </summary>
		private static bool IsOutside(fhpl reference, fhpl point, int side)
		{
			switch (side)
			{
				case North:
					return point.Y < reference.Y;
				case South:
					return point.Y > reference.Y;
				case East:
					return point.X > reference.X;
				case West:
					return point.X < reference.X;
				default:
					return false;
			}
		}

		/// <summary>
		/// True when all three points share X (for North or South) or share Y (for East or West).
		/// The comparison is exact, with no tolerance.
		/// </summary>
		private static bool IsAligned(fhpl first, fhpl second, fhpl third, int side)
		{
			switch (side)
			{
				case North:
				case South:
					return second.X == third.X && third.X == first.X;
				case East:
				case West:
					return second.Y == third.Y && third.Y == first.Y;
				default:
					return false;
			}
		}

		/// <summary>
		/// IsAhead and IsBehind are strict opposites for each known side, so a point level with the
		/// reference is neither. Example: North with reference Y 50 gives ahead for Y 40, behind
		/// for Y 60, and neither for Y 50.
		/// </summary>
		private static bool IsAhead(fhpl point, fhpl reference, int side)
		{
			switch (side)
			{
				case North:
					return point.Y < reference.Y;
				case South:
					return point.Y > reference.Y;
				case East:
					return point.X < reference.X;
				case West:
					return point.X > reference.X;
				default:
					return false;
			}
		}

		private static bool IsBehind(fhpl point, fhpl reference, int side)
		{
			switch (side)
			{
				case North:
					return point.Y > reference.Y;
				case South:
					return point.Y < reference.Y;
				case East:
					return point.X > reference.X;
				case West:
					return point.X < reference.X;
				default:
					return false;
			}
		}

		/// <summary>
		/// Intersects the line through `from` and `to` with the border line through `border`:
		/// horizontal for North and South, vertical for East and West.
		/// </summary>
		private static fhpl IntersectWithBorder(fhpl border, fhpl from, fhpl to, int side)
		{
			if (side == North || side == South)
			{
				if (to.X != from.X)
				{
					// Example: border Y 10, from (0,0), to (10,20): slope 2, x = (10 - 0 + 2·0) /
					// 2 = 5, so the result is (5,10). A vertical segment skips the slope and keeps
					// to.X.
					double slope = (to.Y - from.Y) / (to.X - from.X);
					return new fhpl((border.LhpO - from.LhpO + slope * from.rhp3) / slope, border.LhpO);
				}
				return new fhpl(to.X, border.LhpO);
			}
			if (to.Y == from.Y)
			{
				return new fhpl(border.rhp3, to.Y);
			}
			// Example: border X 5, from (0,0), to (10,20): gradient 2, y = 0 + 2·5 - 2·0 = 10, so
			// the result is (5,10).
			double gradient = (to.Y - from.Y) / (to.X - from.X);
			double y = from.LhpO + gradient * border.rhp3 - gradient * from.rhp3;
			return new fhpl(border.rhp3, y);
		}

		/// <summary>
		/// Finds the first point past the border for this side and puts a crossing point at the
		/// front of the list. Every point after that one is dropped; the point itself stays.
		/// </summary>
		private static void TrimPath(fhpl border, qqOh points, int side)
		{
			qqOh removed = new qqOh();
			fhpl crossing = null;
			bool crossed = false;
			for (HhGx cell = points.TqOI; cell != null; cell = cell.dhG5())
			{
				fhpl point = (fhpl)cell.AhGX;
				if (crossed)
				{
					removed.Add(point);
					continue;
				}
				// Example: North, border (10,50), points (0,20), (0,60), (0,80). The second point
				// has 60 > 50, so the crossing is (10,60), (0,80) is removed, and the list becomes
				// (10,60), (0,20), (0,60).
				if ((side == North && point.Y > border.Y) || (side == South && point.Y < border.Y))
				{
					crossing = new fhpl(border.rhp3, point.LhpO);
					crossed = true;
				}
				else if ((side == West && point.X > border.X) || (side == East && point.X < border.X))
				{
					crossing = new fhpl(point.rhp3, border.LhpO);
					crossed = true;
				}
			}
			// If no point passes the border, the list is left unchanged.
			if (crossed)
			{
				IIterator cursor = removed.b();
				while (cursor.HasNext())
				{
					fhpl point = (fhpl)cursor.Next();
					points.Remove(point);
				}
				points.Insert(0, crossing);
			}
		}

		/// <summary>
		/// Returns the edge's points for which SjbO holds on the node's border-node bounds; this
		/// needs a border node to exist for that node.
		/// </summary>
		private static IList<object> GetPointsInside(LqyC graph, zaldaNia.Algorithms.Edge edge, rAp6 node, LayoutContext context)
		{
			Lqf3 inside = new Lqf3();
			vAxE bounds = graph.QjaU(context.GetBorderNode(node));
			IIterator cursor = graph.tja0(edge).b();
			while (cursor.HasNext())
			{
				fhpl point = (fhpl)cursor.Next();
				if (bounds.SjbO(point))
				{
					inside.Add(point);
				}
			}
			return inside;
		}

		/// <summary>
		/// Halves vAxE.a's result for the two nodes' layouts and divides it by √2. For example, 40
		/// becomes 20 / 1.414, about 14.14.
		/// </summary>
		internal static double GetFreeSpace(LqyC graph, rAp6 node, rAp6 other)
		{
			eAYX first = graph.yj2l(node);
			eAYX second = graph.yj2l(other);
			return vAxE.a(first.X, first.Y, first.Aj2A, first.Vj2V, second.X, second.Y, second.Aj2A, second.Vj2V, false) * 0.5 / Sqrt2;
		}

		/// <summary>
		/// Builds a fallback candidate from a port constraint. Without VjIt, Olld wraps the
		/// constraint. With VjIt, the end is pinned at the recorded fixed point, or at the current
		/// end point if none was recorded, using the constraint's BjIn side.
		/// </summary>
		private static LllN CreateCandidateFromConstraint(Jlly constraint, LqyC graph, zaldaNia.Algorithms.Edge edge, bool atSource, LayoutContext context)
		{
			if (constraint == null)
			{
				return null;
			}
			if (!constraint.VjIt())
			{
				return LllN.Olld(constraint);
			}
			XqXT fixedPoints = atSource ? context.fixedSourcePoints : context.fixedTargetPoints;
			fhpl point;
			if (fixedPoints.Get(edge) != null)
			{
				point = (fhpl)fixedPoints.Get(edge);
			}
			else
			{
				point = atSource ? graph.Fja2(edge) : graph.Wjab(edge);
			}
			return LllN.nllc(point.X, point.Y, (lqzF)constraint.BjIn(), 0.0);
		}

		/// <summary>
		/// Orders the node's edges by where they leave its border: by side first, then along that
		/// side, using each edge's border crossing. When there is no crossing, the far end's point
		/// is used instead (ajbS for an edge leaving the node, wjaN otherwise).
		/// </summary>
		private Phhn GetSortedEdges(rAp6 node, LqyC graph)
		{
			XqXT portPoints = uhOT.ahOd();
			for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				fhpl point = GetBorderCrossing(edge, graph, edge.Source == node);
				if (point == null)
				{
					point = edge.Source == node ? graph.ajbS(edge) : graph.wjaN(edge);
				}
				portPoints.Set(edge, point);
			}
			Phhn sorted = new Phhn(node.QApv());
			// Crossings are computed once, up front, and stored in a map, so the comparer only
			// performs lookups.
			sorted.iqOg(new PortLocationComparer(graph.QjaU(node), portPoints));
			return sorted;
		}

		/// <summary>
		/// Walks the edge's path segments from this node's end and returns the first point where a
		/// segment meets a side of the slightly enlarged node box. Sides are tested in the order
		/// top, right, bottom, left; null is returned if no segment meets the box.
		/// </summary>
		private static fhpl GetBorderCrossing(zaldaNia.Algorithms.Edge edge, LqyC graph, bool atSource)
		{
			// For the target end, the path from hja6 is passed through AhpU before the segments
			// are read.
			mhpm path = atSource ? graph.hja6(edge) : graph.hja6(edge).AhpU();
			vAxE bounds = GetEnlargedBounds(graph, atSource ? edge.Source : edge.Target);
			fhpl topLeft = new fhpl(bounds.X, bounds.Y);
			fhpl topRight = new fhpl(bounds.X + bounds.Width, bounds.Y);
			fhpl bottomRight = new fhpl(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			fhpl bottomLeft = new fhpl(bounds.X, bounds.Y + bounds.Height);
			ohmq segments = path.ShpT();
			while (segments.vj5N())
			{
				AA4F segment = segments.xYv3;
				if (segment.vjxN(bounds))
				{
					fhpl crossing = IntersectSegments(segment, new AA4F(topLeft, topRight));
					if (crossing != null)
					{
						return crossing;
					}
					crossing = IntersectSegments(segment, new AA4F(topRight, bottomRight));
					if (crossing != null)
					{
						return crossing;
					}
					crossing = IntersectSegments(segment, new AA4F(bottomRight, bottomLeft));
					if (crossing != null)
					{
						return crossing;
					}
					crossing = IntersectSegments(segment, new AA4F(bottomLeft, topLeft));
					if (crossing != null)
					{
						return crossing;
					}
				}
				segments.fj57();
			}
			return null;
		}

		private static fhpl IntersectSegments(AA4F segment, AA4F border)
		{
			fhpl first = segment.mjxT;
			if (border.vjxN(first))
			{
				return first;
			}
			fhpl second = segment.djx6;
			if (border.vjxN(second))
			{
				return second;
			}
			return AA4F.NA4E(segment, border);
		}

		/// <summary>
		/// Grows the box by 0.001 on every side so that end points lying exactly on the border
		/// still register a hit. Example: (10,20,30,40) becomes (9.999,19.999,30.002,40.002).
		/// </summary>
		private static vAxE GetEnlargedBounds(LqyC graph, rAp6 node)
		{
			eAYX layout = graph.yj2l(node);
			return new vAxE(layout.X - 0.001, layout.Y - 0.001, layout.Aj2A + 0.002, layout.Vj2V + 0.002);
		}

		/// <summary>
		/// Picks the side within 0.001 of the point, checking top, then bottom, then left. A
		/// top-left corner is therefore North, and any point that is not near one of those three
		/// lines, interior points included, counts as East.
		/// </summary>
		internal static int GetBorderSide(vAxE bounds, fhpl point)
		{
			if (Math.Abs(bounds.Y - point.Y) < 0.001)
			{
				return North;
			}
			if (Math.Abs(bounds.Y + bounds.Height - point.Y) < 0.001)
			{
				return South;
			}
			if (Math.Abs(bounds.X - point.X) < 0.001)
			{
				return West;
			}
			return East;
		}

		private static LllN SelectCandidate(zaldaNia.Algorithms.Edge edge, LqyC graph, CandidateSelector selector, bool atSource, LayoutContext context)
		{
			return selector.Select(edge, atSource, graph, context);
		}

		/// <summary>
		/// Turns a candidate into an end offset. An XjIk candidate supplies its own Qjx2 and VjIx
		/// values. A side candidate keeps the current coordinate along that side and sets the other
		/// to half the node size. Example: a 60×40 node with North gives (x, -20).
		/// </summary>
		internal static void ApplyCandidate(zaldaNia.Algorithms.Edge edge, rAp6 node, LllN candidate, LqyC graph, bool atSource)
		{
			if (candidate == null)
			{
				return;
			}
			Bhm5 size = graph.Hja9(node);
			fhpl offset = GetEndPoint(edge, graph, atSource);
			if (candidate.XjIk)
			{
				offset = new fhpl(candidate.Qjx2(), candidate.VjIx());
			}
			else if (candidate.WjIM((lqzF)North))
			{
				offset = new fhpl(offset.X, -size.Height * 0.5);
			}
			else if (candidate.WjIM((lqzF)South))
			{
				offset = new fhpl(offset.X, size.Height * 0.5);
			}
			else if (candidate.WjIM((lqzF)West))
			{
				offset = new fhpl(-size.Width * 0.5, offset.Y);
			}
			else if (candidate.WjIM((lqzF)East))
			{
				offset = new fhpl(size.Width * 0.5, offset.Y);
			}
			if (atSource)
			{
				graph.sjai(edge, offset);
			}
			else
			{
				graph.PjaM(edge, offset);
			}
		}

		private jAYF GetRouter()
		{
			return this.router;
		}

		private object GetRoutedEdgesKey()
		{
			return this.routedEdgesKey;
		}

		/// <summary>
		/// A node without a candidate set gets an empty selector, which puts no capacity limits on
		/// picks and accepts whatever candidates GetCandidates finds.
		/// </summary>
		private static CandidateSelector CreateSelector(IDataProvider candidateSets, rAp6 node)
		{
			if (candidateSets != null)
			{
				eqUe candidateSet = (eqUe)candidateSets.Get(node);
				if (candidateSet != null)
				{
					return new CandidateSelector(candidateSet.PjL3);
				}
			}
			return new CandidateSelector();
		}

		/// <summary>
		/// Orders edges by the side their port point lies on, then clockwise-looking along each
		/// side: North by rising X, East by rising Y, South by falling X, and all other sides by
		/// falling Y.
		/// </summary>
		private class PortLocationComparer : IComparer<object>
		{
			private readonly vAxE bounds;

			private readonly IDataProvider portPoints;

			internal PortLocationComparer(vAxE bounds, IDataProvider portPoints)
			{
				this.bounds = bounds;
				this.portPoints = portPoints;
			}

			public virtual int Compare(object first, object second)
			{
				fhpl firstPoint = (fhpl)portPoints.Get(first);
				fhpl secondPoint = (fhpl)portPoints.Get(second);
				int firstSide = Olh0.GetBorderSide(bounds, firstPoint);
				int secondSide = Olh0.GetBorderSide(bounds, secondPoint);
				int result = aA0I.a(firstSide, secondSide);
				if (result != 0)
				{
					return result;
				}
				switch (firstSide)
				{
					case North:
						return aA0I.uA6H(firstPoint.X, secondPoint.X);
					case South:
						return aA0I.uA6H(secondPoint.X, firstPoint.X);
					case East:
						return aA0I.uA6H(firstPoint.Y, secondPoint.Y);
					default:
						return aA0I.uA6H(secondPoint.Y, firstPoint.Y);
				}
			}
		}

		/// <summary>
		/// Holds one node's candidate entries, sorted by CandidateComparer, and tracks each entry's
		/// remaining use count so that repeated picks spend capacity.
		/// </summary>
		private class CandidateSelector
		{
			private readonly qqOh entries;

			private readonly Bqwq entryByCandidate;

			public CandidateSelector() : this(null)
			{
			}

			internal CandidateSelector(IIterator candidateEntries)
			{
				entries = new qqOh();
				entryByCandidate = new Bqwq();
				if (candidateEntries != null)
				{
					while (candidateEntries.HasNext())
					{
						eqUe.zqUN entry = (eqUe.zqUN)candidateEntries.Next();
						CandidateEntry candidateEntry = new CandidateEntry(entry);
						entries.Add(candidateEntry);
						// Each entry is also indexed by its candidate so that PickBest can find
						// the capacity of any candidate it sees.
						entryByCandidate[entry.OjL9] = candidateEntry;
					}
					entries.iqOg(new CandidateComparer());
				}
			}

			/// <summary>
			/// Uses the edge's own candidates if it has any, otherwise the node's. If neither
			/// exists, the constraint supplies the candidate. Matching candidates are preferred; if
			/// none match, the first affordable available candidate is used, and failing that the
			/// constraint.
			/// </summary>
			internal LllN Select(zaldaNia.Algorithms.Edge edge, bool atSource, LqyC graph, LayoutContext context)
			{
				Jlly constraint = GetConstraint(edge, graph, atSource);
				object fixedPoint = atSource ? context.fixedSourcePoints.Get(edge) : context.fixedTargetPoints.Get(edge);
				fhpl point = (fhpl)fixedPoint;
				fhpl endPoint = point != null ? point : Olh0.GetEndPoint(edge, graph, atSource);
				ICollection<object> candidates = GetCandidates(edge, graph, atSource, context);
				// Without candidates the result depends only on the constraint, which may be null,
				// giving null.
				if (candidates == null || mqf8.b<object>(candidates))
				{
					return Olh0.CreateCandidateFromConstraint(constraint, graph, edge, atSource, context);
				}
				ICollection<object> matching = FilterMatching(candidates, constraint, endPoint);
				if (mqf8.b<object>(matching))
				{
					// When nothing fits the constraint, the constraint is ignored in favour of any
					// candidate that still has capacity.
					matching = FilterAvailable(candidates);
					LllN best = PickBest(matching);
					if (best != null)
					{
						return best;
					}
					return Olh0.CreateCandidateFromConstraint(constraint, graph, edge, atSource, context);
				}
				// When there is no constraint, every candidate matches. If the edge carries its
				// own candidates, they are first filtered to those in the node's set that still
				// have capacity, in the node's sorted order.
				if (constraint == null && context.HasCandidates(edge, atSource))
				{
					ICollection<object> available = FilterAvailable(candidates);
					LllN best = PickBest(available);
					if (best != null)
					{
						return best;
					}
				}
				return PickBest(matching);
			}

			/// <summary>
			/// The target end reads its constraint through QlhH and the source end through zllz.
			/// </summary>
			private static Jlly GetConstraint(zaldaNia.Algorithms.Edge edge, LqyC graph, bool atSource)
			{
				if (!atSource)
				{
					return Jlly.QlhH(graph, edge);
				}
				return Jlly.zllz(graph, edge);
			}

			/// <summary>
			/// A null constraint lets every candidate through.
			/// </summary>
			private ICollection<object> FilterMatching(ICollection<object> candidates, Jlly constraint, fhpl endPoint)
			{
				ICollection<object> matching = new Lqf3();
				IIterator cursor = mqf8.c<object>(candidates);
				while (cursor.HasNext())
				{
					LllN candidate = (LllN)cursor.Next();
					if (constraint == null || Matches(candidate, constraint, endPoint))
					{
						matching.Add(candidate);
					}
				}
				return matching;
			}

			/// <summary>
			/// Keeps the input candidates that are still among the node's live entries, in entry
			/// order. Exhausted entries are removed in PickBest, so they drop out here.
			/// </summary>
			private ICollection<object> FilterAvailable(ICollection<object> candidates)
			{
				Lqf3 available = new Lqf3();
				// With no live entries, the input is returned unfiltered.
				if (entries.kqOp())
				{
					return candidates;
				}
				oqwb candidateSet = new oqwb(candidates);
				IIterator cursor = entries.b();
				while (cursor.HasNext())
				{
					LllN candidate = ((CandidateEntry)cursor.Next()).candidate;
					if (candidateSet.Contains(candidate))
					{
						available.Add(candidate);
					}
				}
				return available;
			}

			/// <summary>
			/// Checks one candidate against a constraint. A VjIt constraint also requires an XjIk
			/// candidate whose offsets equal endPoint exactly. A vjIS constraint then accepts any
			/// side; otherwise the sides must be equal.
			/// </summary>
			private bool Matches(LllN candidate, Jlly constraint, fhpl endPoint)
			{
				YqQ4 orientation = (YqQ4)0;
				Wqzp mirror = (Wqzp)4;
				int side = (int)candidate.sjIX(orientation);
				double xOffset = candidate.XjIk ? candidate.hjIJ(orientation, mirror) : 0.0;
				double yOffset = candidate.XjIk ? candidate.mjIK(orientation, mirror) : 0.0;
				if (constraint.VjIt())
				{
					if (!candidate.XjIk || xOffset != endPoint.rhp3 || yOffset != endPoint.LhpO)
					{
						return false;
					}
				}
				if (constraint.vjIS())
				{
					return true;
				}
				return side == (int)constraint.BjIn();
			}

			/// <summary>
			/// Returns the candidate with the lowest EjIW cost, skipping entries with no uses left.
			/// Example: costs 3 and 1 give scores -3 and -1, so the cost-1 candidate wins. On equal
			/// cost the earlier one is kept, because the comparison is strict.
			/// </summary>
			private LllN PickBest(ICollection<object> candidates)
			{
				LllN best = null;
				double bestScore = double.MinValue;
				IIterator cursor = mqf8.c<object>(candidates);
				while (cursor.HasNext())
				{
					LllN candidate = (LllN)cursor.Next();
					CandidateEntry entry = (CandidateEntry)entryByCandidate[candidate];
					// Candidates with no entry in the node's set have no capacity limit.
					if (entry != null && entry.remaining <= 0)
					{
						continue;
					}
					double score = -candidate.EjIW();
					if (score > bestScore)
					{
						bestScore = score;
						best = candidate;
					}
				}
				// The winner's count is reduced. Example: a capacity of 2 is used up after two
				// picks, and the entry then leaves the live list.
				CandidateEntry chosen = (CandidateEntry)entryByCandidate[best];
				if (chosen != null)
				{
					chosen.remaining--;
					if (chosen.remaining <= 0)
					{
						entries.Remove(chosen);
					}
				}
				return best;
			}

			/// <summary>
			/// The edge's own list, from the provider that existed before the context replaced it,
			/// takes precedence when it is non-empty. Otherwise every candidate in the end node's
			/// set is collected; null is returned if the node has no set either.
			/// </summary>
			private static ICollection<object> GetCandidates(zaldaNia.Algorithms.Edge edge, LqyC graph, bool atSource, LayoutContext context)
			{
				IDataProvider provider = atSource ? context.OriginalSourceCandidates : context.OriginalTargetCandidates;
				ICollection<object> candidates = null;
				if (provider != null)
				{
					candidates = mqfE.b(provider.Get(edge));
				}
				if (candidates != null && !mqf8.b<object>(candidates))
				{
					return candidates;
				}
				rAp6 node = atSource ? edge.Source : edge.Target;
				eqUe candidateSet = GetCandidateSet(node, graph);
				if (candidateSet != null)
				{
					candidates = new Lqf3();
					IIterator entryCursor = candidateSet.PjL3;
					while (entryCursor.HasNext())
					{
						eqUe.zqUN entry = (eqUe.zqUN)entryCursor.Next();
						candidates.Add(entry.OjL9);
					}
				}
				return candidates;
			}

			private static eqUe GetCandidateSet(rAp6 node, LqyC graph)
			{
				IDataProvider provider = graph.ijb7(eqUe.wqU2);
				if (provider != null)
				{
					return (eqUe)provider.Get(node);
				}
				return null;
			}
		}

		/// <summary>
		/// Orders entries by cost first, then by direction value, then by position along the side
		/// in the same way as PortLocationComparer. This fixes the tie order for PickBest and the
		/// order used by FilterAvailable.
		/// </summary>
		private class CandidateComparer : IComparer<object>
		{
			public virtual int Compare(object first, object second)
			{
				CandidateEntry firstEntry = (CandidateEntry)first;
				CandidateEntry secondEntry = (CandidateEntry)second;
				LllN firstCandidate = firstEntry.FjLG();
				LllN secondCandidate = secondEntry.FjLG();
				int costResult = aA0I.uA6H(firstCandidate.EjIW(), secondCandidate.EjIW());
				if (costResult != 0)
				{
					return costResult;
				}
				int firstDirection = (int)firstCandidate.WjI7();
				int secondDirection = (int)secondCandidate.WjI7();
				int directionResult = aA0I.a(firstDirection, secondDirection);
				if (directionResult != 0)
				{
					return directionResult;
				}
				switch (firstDirection)
				{
					case North:
						return aA0I.uA6H(firstCandidate.Qjx2(), secondCandidate.Qjx2());
					case South:
						return aA0I.uA6H(secondCandidate.Qjx2(), firstCandidate.Qjx2());
					case East:
						return aA0I.uA6H(firstCandidate.VjIx(), secondCandidate.VjIx());
					default:
						return aA0I.uA6H(secondCandidate.VjIx(), firstCandidate.VjIx());
				}
			}
		}

		/// <summary>
		/// Wraps a node entry with a mutable remaining count, starting from djLR(). djLR() itself
		/// keeps returning the original capacity.
		/// </summary>
		private sealed class CandidateEntry : eqUe.zqUN
		{
			internal readonly LllN candidate;

			private readonly int capacity;

			/// <summary>
			/// Decremented by PickBest. The entry is removed from the selector's live list once
			/// this count reaches 0.
			/// </summary>
			internal int remaining;

			internal CandidateEntry(eqUe.zqUN entry)
			{
				candidate = entry.OjL9;
				remaining = entry.djLR();
				capacity = entry.djLR();
			}

			public int djLR()
			{
				return capacity;
			}

			public LllN FjLG()
			{
				return candidate;
			}
		}

		/// <summary>
		/// Records which end of the original edge a proxy replaces; MergeProxyEdges uses it to
		/// splice the proxy path back in.
		/// </summary>
		private class ProxyEdgeInfo
		{
			private readonly bool atSource;

			private readonly zaldaNia.Algorithms.Edge originalEdge;

			internal ProxyEdgeInfo(bool atSource, zaldaNia.Algorithms.Edge originalEdge)
			{
				this.atSource = atSource;
				this.originalEdge = originalEdge;
			}

			internal bool IsAtSource()
			{
				return atSource;
			}

			internal zaldaNia.Algorithms.Edge GetOriginalEdge()
			{
				return originalEdge;
			}
		}

		/// <summary>
		/// Holds all per-run state: the providers it has replaced and must give back, the chosen
		/// candidates per edge end, fixed points, helper nodes and proxies. It is valid from
		/// construction until Restore.
		/// </summary>
		private class LayoutContext
		{
			private readonly LqyC graph;

			/// <summary>
			/// The providers that were registered before construction. Restore puts them back, and
			/// the substitute providers fall back to them.
			/// </summary>
			private readonly IDataProvider originalNodeIds;

			private readonly IDataProvider originalGroupFlags;

			private readonly IDataProvider originalParentIds;

			private readonly IDataProvider originalSourceCandidates;

			private readonly IDataProvider originalTargetCandidates;

			private readonly Cqsf helperNodes;

			private readonly Phhn proxyEdges;

			private readonly XqXT proxyInfos;

			/// <summary>
			/// Maps each node to the border node created around it in CreateBorderNode.
			/// </summary>
			private readonly NqCc borderNodeMap;

			private readonly XqXT proxyByEdge;

			/// <summary>
			/// Registered as RoutedEdges for the router. Entries are set to true for proxies, for
			/// edges too close to their other end, and for edges that cannot use a proxy.
			/// </summary>
			private readonly XqXT edgesToRoute;

			private readonly XqXT sourceCandidates;

			private readonly XqXT targetCandidates;

			/// <summary>
			/// Filled in the constructor from each edge's pre-layout end point when its constraint
			/// has VjIt set, and set to null by Restore.
			/// </summary>
			internal XqXT fixedSourcePoints;

			internal XqXT fixedTargetPoints;

			/// <summary>
			/// Only border nodes get an entry here; GroupFlagProvider falls back to the original
			/// flags for every other node.
			/// </summary>
			private readonly NqCc borderGroupFlags;

			/// <summary>
			/// Maps a wrapped node to its border node's id, so that the node is reported as that
			/// border node's child.
			/// </summary>
			private readonly NqCc parentOverrides;

			private readonly IDataProvider nodeIdProvider;

			/// <summary>
			/// These lists are registered under the graph's source and target candidate keys for
			/// the whole run; SetSourceCandidate and CreateProxyEdge fill them.
			/// </summary>
			private readonly XqXT sourceCandidateLists;

			private readonly XqXT targetCandidateLists;

			internal LayoutContext(LqyC graph)
			{
				this.graph = graph;
				originalNodeIds = graph.ijb7(LlQv.QlQB);
				originalGroupFlags = graph.ijb7(LlQv.KlQe);
				originalParentIds = graph.ijb7(LlQv.ilQE);
				originalSourceCandidates = graph.ijb7(LllN.dllK);
				originalTargetCandidates = graph.ijb7(LllN.sllC);
				// The substitute id provider is created before any override, because
				// CreateBorderNode asks it for border-node ids.
				nodeIdProvider = new NodeIdProvider(this);
				graph.ujeh(LlQv.QlQB, nodeIdProvider);
				borderGroupFlags = uhOT.chOk();
				graph.ujeh(LlQv.KlQe, new GroupFlagProvider(this));
				parentOverrides = uhOT.chOk();
				graph.ujeh(LlQv.ilQE, new ParentIdProvider(this));
				sourceCandidateLists = uhOT.ahOd();
				targetCandidateLists = uhOT.ahOd();
				graph.ujeh(LllN.dllK, sourceCandidateLists);
				graph.ujeh(LllN.sllC, targetCandidateLists);
				helperNodes = new Cqsf();
				proxyEdges = new Phhn();
				proxyInfos = uhOT.ahOd();
				proxyByEdge = uhOT.ahOd();
				borderNodeMap = uhOT.chOk();
				edgesToRoute = uhOT.ahOd();
				sourceCandidates = uhOT.ahOd();
				targetCandidates = uhOT.ahOd();
				fixedSourcePoints = uhOT.ahOd();
				fixedTargetPoints = uhOT.ahOd();
				IDataProvider sourceConstraints = graph.ijb7(Ulh1.Wlhm);
				IDataProvider targetConstraints = graph.ijb7(Ulh1.Rlhp);
				// Captures fixed end points now, before Yji9 can move edge ends.
				for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (IsStrongConstraint(edge, sourceConstraints))
					{
						fixedSourcePoints.Set(edge, graph.Fja2(edge));
					}
					if (IsStrongConstraint(edge, targetConstraints))
					{
						fixedTargetPoints.Set(edge, graph.Wjab(edge));
					}
				}
			}

			public virtual XqXT RoutedEdges
			{
				get
				{
					return edgesToRoute;
				}
			}

			public virtual Phhn ProxyEdges
			{
				get
				{
					return proxyEdges;
				}
			}

			public virtual Cqsf HelperNodes
			{
				get
				{
					return helperNodes;
				}
			}

			public virtual IDataProvider OriginalSourceCandidates
			{
				get
				{
					return originalSourceCandidates;
				}
			}

			public virtual IDataProvider OriginalTargetCandidates
			{
				get
				{
					return originalTargetCandidates;
				}
			}

			/// <summary>
			/// Looks only at the edge's own candidates from the original provider and ignores the
			/// node's candidate set.
			/// </summary>
			internal bool HasCandidates(zaldaNia.Algorithms.Edge edge, bool atSource)
			{
				IDataProvider provider = atSource ? originalSourceCandidates : originalTargetCandidates;
				if (provider != null && provider.Get(edge) != null)
				{
					return !mqf8.a(mqfE.a(provider.Get(edge)));
				}
				return false;
			}

			private static bool IsStrongConstraint(zaldaNia.Algorithms.Edge edge, IDataProvider constraints)
			{
				if (constraints != null && constraints.Get(edge) != null)
				{
					return ((Jlly)constraints.Get(edge)).VjIt();
				}
				return false;
			}

			/// <summary>
			/// Creates a group-flagged node around `node` whose margin comes from the nearest
			/// neighbour reached by an edge with a candidate. Example: a single distance of 14.14
			/// gives a margin of 14.14 / 1.414 = 10, so a 30×40 node at (0,0) gets a 50×60 border
			/// node at (-10,-10).
			/// </summary>
			internal rAp6 CreateBorderNode(rAp6 node, LqyC layoutGraph)
			{
				// 50 is the upper bound on the margin before the √2 division; it remains in force
				// when no edge supplies a larger-than-0.001 distance.
				double space = 50.0;
				bool hasCandidates = false;
				for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (edge.Source.Equals(node))
					{
						if (sourceCandidates.Get(edge) == null)
						{
							continue;
						}
						hasCandidates = true;
						double distance = Olh0.GetFreeSpace(layoutGraph, node, edge.Target);
						if (distance > 0.001)
						{
							space = Math.Min(distance, space);
						}
						else
						{
							// A neighbour with no usable space leaves that edge to be routed as a
							// whole; CreateProxyEdges then skips it because it is marked.
							edgesToRoute.SetBool(edge, true);
						}
					}
					else
					{
						if (targetCandidates.Get(edge) == null)
						{
							continue;
						}
						hasCandidates = true;
						double distance = Olh0.GetFreeSpace(layoutGraph, node, edge.Source);
						if (distance > 0.001)
						{
							space = Math.Min(distance, space);
						}
						else
						{
							edgesToRoute.SetBool(edge, true);
						}
					}
				}
				if (!hasCandidates)
				{
					return null;
				}
				rAp6 borderNode = layoutGraph.tjbA();
				eAYX layout = layoutGraph.yj2l(node);
				space /= Math.Sqrt(2);
				layoutGraph.Mjem(borderNode, layout.Aj2A + 2.0 * space, layout.Vj2V + 2.0 * space);
				layoutGraph.Hje1(borderNode, layout.X - space, layout.Y - space);
				borderNodeMap.Set(node, borderNode);
				borderGroupFlags.SetBool(borderNode, true);
				// The node's parent id becomes the border node's id; since the border node is new,
				// NodeIdProvider returns the border node itself.
				parentOverrides.Set(node, nodeIdProvider.Get(borderNode));
				helperNodes.Add(borderNode);
				return borderNode;
			}

			public virtual void MarkForRouting(zaldaNia.Algorithms.Edge edge)
			{
				edgesToRoute.SetBool(edge, true);
			}

			public virtual bool IsMarkedForRouting(zaldaNia.Algorithms.Edge edge)
			{
				return edgesToRoute.Get(edge) != null;
			}

			public virtual bool HasSourceCandidate(zaldaNia.Algorithms.Edge edge)
			{
				return sourceCandidates.Get(edge) != null;
			}

			public virtual bool HasTargetCandidate(zaldaNia.Algorithms.Edge edge)
			{
				return targetCandidates.Get(edge) != null;
			}

			/// <summary>
			/// Discards the proxy recorded for the edge, if there is one, from the proxy list and
			/// passes it to kjbl.
			/// </summary>
			public virtual void RemoveProxyEdge(zaldaNia.Algorithms.Edge edge, LqyC layoutGraph)
			{
				zaldaNia.Algorithms.Edge proxy = (zaldaNia.Algorithms.Edge)proxyByEdge.Get(edge);
				if (proxy != null)
				{
					proxyEdges.Remove(proxy);
					layoutGraph.kjbl(proxy);
				}
			}

			/// <summary>
			/// Creates a 1×1 node at the given location and records it as a helper so that
			/// MergeProxyEdges can hand it to ejbq later.
			/// </summary>
			internal rAp6 CreatePortNode(LqyC layoutGraph, fhpl location)
			{
				rAp6 portNode = layoutGraph.tjbA();
				layoutGraph.Mjem(portNode, 1.0, 1.0);
				layoutGraph.djKu(portNode, location);
				helperNodes.Add(portNode);
				return portNode;
			}

			/// <summary>
			/// Links the node to its port with a proxy in the same direction as the original edge
			/// and marks the proxy for routing. At the node end, the proxy inherits the original
			/// end's candidate; at the port end, it gets the border-facing candidate.
			/// </summary>
			internal void CreateProxyEdge(zaldaNia.Algorithms.Edge edge, rAp6 node, eAYX borderLayout, rAp6 portNode, LqyC layoutGraph)
			{
				if (node.Equals(edge.Source))
				{
					zaldaNia.Algorithms.Edge proxy = layoutGraph.fjbV(node, portNode);
					fhpl portCenter = layoutGraph.JjK9(portNode);
					layoutGraph.djak(proxy, portCenter);
					MarkForRouting(proxy);
					proxyEdges.Add(proxy);
					proxyInfos.Set(proxy, new ProxyEdgeInfo(true, edge));
					proxyByEdge.Set(edge, proxy);
					Olh0.ApplyCandidate(proxy, node, (LllN)sourceCandidates.Get(edge), layoutGraph, true);
					Lqf3 candidates = new Lqf3();
					if (sourceCandidates.Get(edge) != null)
					{
						candidates.Add(sourceCandidates.Get(edge));
					}
					sourceCandidateLists.Set(proxy, candidates);
					// The port-end candidate list always holds exactly one entry, which
					// GetCandidateDirection later reads by index 0.
					targetCandidateLists.Set(proxy, CreateBorderCandidates(portCenter, borderLayout));
					return;
				}
				// Target case: the proxy runs from the port into the node, so it is the source end
				// that lies on the border.
				zaldaNia.Algorithms.Edge incomingProxy = layoutGraph.fjbV(portNode, node);
				fhpl center = layoutGraph.JjK9(portNode);
				layoutGraph.Ija7(incomingProxy, center);
				MarkForRouting(incomingProxy);
				proxyEdges.Add(incomingProxy);
				proxyInfos.Set(incomingProxy, new ProxyEdgeInfo(false, edge));
				proxyByEdge.Set(edge, incomingProxy);
				Olh0.ApplyCandidate(incomingProxy, node, (LllN)targetCandidates.Get(edge), layoutGraph, false);
				Lqf3 targetList = new Lqf3();
				if (targetCandidates.Get(edge) != null)
				{
					targetList.Add(targetCandidates.Get(edge));
				}
				sourceCandidateLists.Set(incomingProxy, CreateBorderCandidates(center, borderLayout));
				targetCandidateLists.Set(incomingProxy, targetList);
			}

			/// <summary>
			/// Gives the port a zero-offset candidate facing into the border node. Example with
			/// layout (0,0,100,80): a port at (0,30) gets East, (100,30) gets West, (40,0) gets
			/// South, and (40,80) gets North.
			/// </summary>
			private static ICollection<object> CreateBorderCandidates(fhpl point, eAYX layout)
			{
				double dx = point.X - layout.X - layout.Aj2A * 0.5;
				double dy = point.Y - layout.Y - layout.Vj2V * 0.5;
				Lqf3 candidates = new Lqf3();
				if (Math.Abs(dx + layout.Aj2A * 0.5) < 0.001)
				{
					candidates.Add(LllN.nllc(0.0, 0.0, (lqzF)East, 0.0));
				}
				else if (Math.Abs(dx - layout.Aj2A * 0.5) < 0.001)
				{
					candidates.Add(LllN.nllc(0.0, 0.0, (lqzF)West, 0.0));
				}
				else if (Math.Abs(dy + layout.Vj2V * 0.5) < 0.001)
				{
					candidates.Add(LllN.nllc(0.0, 0.0, (lqzF)South, 0.0));
				}
				else if (Math.Abs(dy - layout.Vj2V * 0.5) < 0.001)
				{
					candidates.Add(LllN.nllc(0.0, 0.0, (lqzF)North, 0.0));
				}
				else
				{
					// Throws if the port lies more than 0.001 away from every border line.
					throw new ArgumentException("The port is not on the group node border.");
				}
				return candidates;
			}

			/// <summary>
			/// Reads the direction at the proxy's opposite end: the target list for a source proxy
			/// and the source list otherwise. Both are the context's lists, so this is only valid
			/// before Restore.
			/// </summary>
			internal int GetCandidateDirection(LqyC layoutGraph, zaldaNia.Algorithms.Edge edge, bool atSource)
			{
				IDataProvider provider;
				if (atSource)
				{
					provider = layoutGraph.ijb7(LllN.sllC);
				}
				else
				{
					provider = layoutGraph.ijb7(LllN.dllK);
				}
				return (int)((LllN)((IList<object>)provider.Get(edge))[0]).WjI7();
			}

			public virtual ProxyEdgeInfo GetProxyInfo(zaldaNia.Algorithms.Edge edge)
			{
				return (ProxyEdgeInfo)proxyInfos.Get(edge);
			}

			public virtual rAp6 GetBorderNode(rAp6 node)
			{
				return (rAp6)borderNodeMap.Get(node);
			}

			/// <summary>
			/// Stores the pick twice: as a one-element list under the graph's source candidate key,
			/// and as a single value for the context's own lookups.
			/// </summary>
			public virtual void SetSourceCandidate(zaldaNia.Algorithms.Edge edge, LllN candidate)
			{
				IList<object> candidates = new Lqf3();
				candidates.Add(candidate);
				sourceCandidateLists.Set(edge, candidates);
				sourceCandidates.Set(edge, candidate);
			}

			public virtual void SetTargetCandidate(zaldaNia.Algorithms.Edge edge, LllN candidate)
			{
				IList<object> candidates = new Lqf3();
				candidates.Add(candidate);
				targetCandidateLists.Set(edge, candidates);
				targetCandidates.Set(edge, candidate);
			}

			public virtual LllN GetSourceCandidate(zaldaNia.Algorithms.Edge edge)
			{
				return (LllN)sourceCandidates.Get(edge);
			}

			public virtual LllN GetTargetCandidate(zaldaNia.Algorithms.Edge edge)
			{
				return (LllN)targetCandidates.Get(edge);
			}

			/// <summary>
			/// Each key either gets its original provider back or is removed when it had none. The
			/// fixed-point maps are cleared last.
			/// </summary>
			internal void Restore()
			{
				if (originalNodeIds == null)
				{
					graph.Ijbk(LlQv.QlQB);
				}
				else
				{
					graph.ujeh(LlQv.QlQB, originalNodeIds);
				}
				if (originalGroupFlags == null)
				{
					graph.Ijbk(LlQv.KlQe);
				}
				else
				{
					graph.ujeh(LlQv.KlQe, originalGroupFlags);
				}
				if (originalParentIds == null)
				{
					graph.Ijbk(LlQv.ilQE);
				}
				else
				{
					graph.ujeh(LlQv.ilQE, originalParentIds);
				}
				if (originalSourceCandidates == null)
				{
					graph.Ijbk(LllN.dllK);
				}
				else
				{
					graph.ujeh(LllN.dllK, originalSourceCandidates);
				}
				if (originalTargetCandidates == null)
				{
					graph.Ijbk(LllN.sllC);
				}
				else
				{
					graph.ujeh(LllN.sllC, originalTargetCandidates);
				}
				fixedSourcePoints = null;
				fixedTargetPoints = null;
			}

			private sealed class NodeIdProvider : DataProviderBase
			{
				private readonly LayoutContext context;

				public NodeIdProvider(LayoutContext context)
				{
					this.context = context;
				}

				/// <summary>
				/// Returns the original id when there is one; otherwise the item itself, which is
				/// what helper nodes get.
				/// </summary>
				public override object Get(object item)
				{
					if (context.originalNodeIds != null && context.originalNodeIds.Get(item) != null)
					{
						return context.originalNodeIds.Get(item);
					}
					return item;
				}
			}

			/// <summary>
			/// Border nodes read as groups through their own flag; all other items use the original
			/// flag, or false when there was no original provider.
			/// </summary>
			private sealed class GroupFlagProvider : DataProviderBase
			{
				private readonly LayoutContext context;

				public GroupFlagProvider(LayoutContext context)
				{
					this.context = context;
				}

				public override bool GetBool(object item)
				{
					if (context.borderGroupFlags.Get(item) != null)
					{
						return context.borderGroupFlags.GetBool(item);
					}
					if (context.originalGroupFlags == null)
					{
						return false;
					}
					return context.originalGroupFlags.GetBool(item);
				}
			}

			/// <summary>
			/// An override from CreateBorderNode takes priority; otherwise the original parent id
			/// is returned, or null when there was no original provider.
			/// </summary>
			private sealed class ParentIdProvider : DataProviderBase
			{
				private readonly LayoutContext context;

				public ParentIdProvider(LayoutContext context)
				{
					this.context = context;
				}

				public override object Get(object item)
				{
					if (context.parentOverrides.Get(item) != null)
					{
						return context.parentOverrides.Get(item);
					}
					if (context.originalParentIds == null)
					{
						return null;
					}
					return context.originalParentIds.Get(item);
				}
			}
		}

		/// <summary>
		/// Per-node map from group id to the list of this node's edge ends that carry that id.
		/// </summary>
		private class EdgeGroups
		{
			internal readonly IDictionary<object, object> EdgesByGroupId;

			internal EdgeGroups()
			{
				EdgesByGroupId = new Bqwq();
			}
		}
	}
}
