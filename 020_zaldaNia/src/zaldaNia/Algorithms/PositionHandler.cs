/*
 * Chooses one shared port position for a group of edges at a node. determinePosition walks the
 * edges and returns early in two cases: an edge without port settings, which uses its current
 * route end, or an edge with a fixed or single XjIk candidate. Otherwise determineCommonPosition
 * counts which side each edge's route segment uses and picks the side offering most candidates,
 * possibly overridden by segment counts. calculateOffset then aims at the average opposite node
 * and shifts into a gap between ports of the node's other edges. Sides appear as bit values and as
 * indices 0 to 3 in north, east, south, west order.
 */
using System;
using System.Collections.Generic;

namespace zaldaNia.Algorithms {

	/// <summary>
	/// Determines where a group of edges connects to a node.
	/// </summary>
	internal class PositionHandler {
		/// <summary>
		/// Side bit values, cast to lqzF and tested with WjIM; asInt maps indices 0 to 3 onto them
		/// as north, east, south, west.
		/// </summary>
		private const int North = 1;
		private const int South = 2;
		private const int East = 4;
		private const int West = 8;

		private readonly bALm layoutStage;
		/// <summary>
		/// Only checked for a per-node entry; any non-null entry makes determineCommonPosition
		/// return null.
		/// </summary>
		private readonly IDataProvider assignSpacesContext;

		/// <summary>
		/// Instantiates a new position handler.
		/// </summary>
		/// <param name="layoutStage">The layout stage.</param>
		/// <param name="assignSpacesContext">Additional routing information.
		/// May be <c>null</c> if no such information is available.</param>
		internal PositionHandler(bALm layoutStage, IDataProvider assignSpacesContext) {
			this.layoutStage = layoutStage;
			this.assignSpacesContext = assignSpacesContext;
		}

		/// <summary>
		/// Determines the common port of a group of edges at a node.
		/// </summary>
		/// <param name="edges">The edges of the group.</param>
		/// <param name="node">The node the group connects to.</param>
		/// <param name="graph">The layout graph.</param>
		/// <param name="dataProvider">Provides port constraints, candidates and group ids of the edges.</param>
		/// <param name="groupId">The id of the group.</param>
		internal virtual LllN determinePosition(Phhn edges, rAp6 node, LqyC graph, eAsJ dataProvider, object groupId) {
			// The first decisive edge in cursor order wins, so an early edge without port settings
			// overrides every later edge.
			fqJR edgeCursor = edges.thhs();

			while (edgeCursor.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				// The source end is used only if the node is the source and the source-side group
				// id matches; otherwise the target end is used.
				bool atSource = edge.Source == node && groupId.Equals(dataProvider.d(edge, true));
				//  without port settings the current route decides
				if (!dataProvider.fjbI(edge)) {
					return candidateFromPath(edge, atSource, graph);
				}
				LllN placement = fixedCandidate(edge, atSource, dataProvider, graph);
				if (placement != null) {
					return placement;
				}
				//  a self-loop may also belong to the group at its target
				if (edge.gAy7() && atSource && groupId.Equals(dataProvider.d(edge, false))) {
					placement = fixedCandidate(edge, false, dataProvider, graph);
					if (placement != null) {
						return placement;
					}
				}
				edgeCursor.fj57();
			}

			// Reached only when every edge had port settings but none yielded a fixed candidate.
			return determineCommonPosition(edges, node, graph, dataProvider, groupId);
		}

		private static LllN candidateFromPath(zaldaNia.Algorithms.Edge edge, bool atSource, LqyC graph) {
			// The candidate sits at the edge end's current location, faces the side the path
			// leaves on, and costs 0.
			sbyte direction = pathDirection(edge, atSource, graph);
			fhpl location = atSource ? graph.Fja2(edge) : graph.Wjab(edge);
			return LllN.nllc(location.X, location.Y, (lqzF)direction, 0d);
		}

		/// <summary>
		/// The axis with the larger change wins and ties go vertical. Example: (0,0) to (10,3)
		/// gives East, (0,0) to (3,3) gives South.
		/// </summary>
		private static sbyte dominantDirection(fhpl from, fhpl to) {
			if (Math.Abs(from.Y - to.Y) < Math.Abs(from.X - to.X)) {
				return from.X < to.X ? (sbyte)East : (sbyte)West;
			}
			return from.Y < to.Y ? (sbyte)South : (sbyte)North;
		}

		private static sbyte pathDirection(zaldaNia.Algorithms.Edge edge, bool atSource, LqyC graph) {
			qqOh path = graph.njav(edge);
			fhpl first = (fhpl)(atSource ? path.WqO9() : path.NqOT());
			fhpl second = (fhpl)(atSource ? path.WqO9() : path.NqOT());
			return dominantDirection(first, second);
		}

		/// <summary>
		/// A constraint with VjIt set yields a candidate at the current end location. Otherwise a
		/// candidate is returned only when there is exactly one and XjIk is set on it. No
		/// candidates, several candidates, or one without XjIk give null.
		/// </summary>
		private static LllN fixedCandidate(zaldaNia.Algorithms.Edge edge, bool atSource, eAsJ dataProvider, LqyC graph) {
			Jlly constraint = dataProvider.b(edge, atSource);
			if (constraint != null && constraint.VjIt()) {
				fhpl location = atSource ? graph.Fja2(edge) : graph.Wjab(edge);
				return LllN.nllc(location.X, location.Y, (lqzF)constraint.BjIn(), 0d);
			}
			ICollection<object> candidates = dataProvider.a(edge, atSource);
			if (candidates == null || candidates.Count != 1) {
				return null;
			}
			LllN candidate = (LllN)mqf8.c<object>(candidates).Next();
			if (candidate.XjIk) {
				return candidate;
			}
			return null;
		}

		private bool hasRoutingInfo(rAp6 node) {
			return assignSpacesContext != null && assignSpacesContext.Get(node) != null;
		}

		private LllN determineCommonPosition(Phhn edges, rAp6 node, LqyC graph, eAsJ dataProvider, object groupId) {
			// Routing information for the node ends the search before any route is inspected.
			if (hasRoutingInfo(node)) {
				return null;
			}
			// Per side index, how many edges route their relevant segment to that side; read in
			// the same 0 to 3 order as candidatesPerSide.
			int[] segmentCounts = new int[4];
			vlMK routingData = layoutStage.ljcT();
			fqJR edgeCursor = edges.thhs();
			while (edgeCursor.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				bool atSource = edge.Source == node && groupId.Equals(dataProvider.d(edge, true));
				// Each edge gets its own route request. Edges with no route or no segment carrying
				// data add nothing.
				DlNB request = new DlNB(routingData, routingData.llMf);
				request.OYhm(edge);
				hqSe segment = getRelevantSegment(routingData.uYlt().a(request), atSource);
				if (segment != null) {
					segmentCounts[segment.xqS2()]++;
				}
				edgeCursor.fj57();
			}

			LllN candidate = selectCandidate(edges, node, graph, dataProvider, groupId, segmentCounts);
			if (candidate != null) {
				// A candidate with XjIk is returned unchanged. Others keep their side and cost but
				// get a location from calculateOffset.
				if (candidate.XjIk) {
					return candidate;
				}
				int direction = (int)candidate.WjI7();
				fhpl offset = calculateOffset(direction, node, edges, dataProvider, graph);
				return LllN.nllc(offset.X, offset.Y, (lqzF)direction, candidate.EjIW());
			}
			// Without any candidate, the side with most segments is used. All-zero counts give
			// North because ties keep the lowest index.
			int preferredDirection = directionOfMaximum(segmentCounts);
			fhpl location = calculateOffset(preferredDirection, node, edges, dataProvider, graph);
			return LllN.nllc(location.X, location.Y, (lqzF)preferredDirection, 0d);
		}

		private static hqSe getRelevantSegment(zaldaNia.Layout.Router.Polyline.Path route, bool atSource) {
			if (route == null) {
				return null;
			}
			lqaY segs = route.uYlJ();
			//  get the first/last segment that carries segment data
			int i;
			if (atSource) {
				i = 0;
			} else {
				i = segs.a() - 1;
			}
			while (i >= 0 && i < segs.a()) {
				JleK cur = (JleK)segs.b(i);
				if (cur.VYAw() != null) {
					if (atSource) {
						return cur.VYAw();
					}
					return cur.VYAw().HqSk;
				}
				if (atSource) {
					i++;
				} else {
					i--;
				}
			}

			return null;
		}

		private static int noOfExpectedPartners(int n) {
			// Example: 10 slots give min(3, 10/4) = 2; 12 or more give 3.
			return Math.Min(3, n/4);
		}

		/// <summary>
		/// The result is relative to the node center. For north and south, y is half the box height
		/// and x is chosen along the width. East and west swap the roles, and any other direction
		/// gives (0,0).
		/// </summary>
		private static fhpl calculateOffset(int direction, rAp6 node, Phhn edges, eAsJ dataProvider, LqyC graph) {
			fhpl nodeCenter = graph.JjK9(node);
			vAxE box = graph.QjaU(node);
			double distance = maxDistance(edges, dataProvider);
			double spacing = maxSpacing(edges, dataProvider);
			fhpl opposite = averageOppositeLocation(node, edges, graph);

			if (direction == North || direction == South) {
				double y = (direction == North ? -0.5 : 0.5) * box.Height;
				// The largest descriptor distance is cut off both ends of the side.
				double min = box.X + distance;
				double max = box.X + box.Width - distance;
				double range = max - min;
				// Example: width 100, distance 10, spacing 20 give range 80, 5 slots, and reserved
				// min(3,1)*20 = 20.
				int slots = gqw7.a(Math.Floor(range / spacing)) + 1;
				double reserved = noOfExpectedPartners(slots) * spacing;
				double x;
				// The center is kept when there is no opposite node, the range is empty, fewer
				// than three slots fit, or EApx equals the group size and the range is under 50.
				// Otherwise the opposite coordinate is clamped into [min+reserved, max-reserved].
				if (opposite == null || min >= max || slots < 3 || (node.EApx() == edges.Count && range < 50d)) {
					x = nodeCenter.X;
				} else if (min + reserved >= opposite.X) {
					x = min + reserved;
				} else if (max - reserved <= opposite.X) {
					x = max - reserved;
				} else {
					x = opposite.X;
				}

				// visited is pre-seeded with the group, so only the node's other edges add
				// occupied points, each once. A self-loop also adds its target end.
				qqOh occupied = new qqOh();
				oqwb visited = new oqwb((ICollection<object>)edges);
				fqJR edgeCursor = node.QApv();
				while (edgeCursor.vj5N()) {
					zaldaNia.Algorithms.Edge other = edgeCursor.SjnK;
					if (visited.Add(other)) {
						occupied.sqOo(occupiedPoints(other, other.Source == node, dataProvider, graph, direction));
						if (other.gAy7()) {
							occupied.sqOo(occupiedPoints(other, false, dataProvider, graph, direction));
						}
					}
					edgeCursor.fj57();
				}
				double[] coordinates = occupiedCoordinates((IList<object>)occupied, direction);
				// findFreeCoordinate works in absolute coordinates, so the center is subtracted
				// here.
				return new fhpl(findFreeCoordinate(x, min, max, coordinates, spacing) - nodeCenter.X, y);
			}

			if (direction == East || direction == West) {
				// Mirrors the north/south branch with x and y swapped.
				double x = (direction == West ? -0.5 : 0.5) * box.Width;
				double min = box.Y + distance;
				double max = box.Y + box.Height - distance;
				double range = max - min;
				int slots = gqw7.a(Math.Floor(range / spacing)) + 1;
				double reserved = noOfExpectedPartners(slots) * spacing;
				double y;
				if (opposite == null || min >= max || slots < 3 || (node.EApx() == edges.Count && range < 50d)) {
					y = nodeCenter.Y;
				} else if (min + reserved >= opposite.Y) {
					y = min + reserved;
				} else if (max - reserved <= opposite.Y) {
					y = max - reserved;
				} else {
					y = opposite.Y;
				}

				qqOh occupied = new qqOh();
				oqwb visited = new oqwb((ICollection<object>)edges);
				fqJR edgeCursor = node.QApv();
				while (edgeCursor.vj5N()) {
					zaldaNia.Algorithms.Edge other = edgeCursor.SjnK;
					if (visited.Add(other)) {
						occupied.sqOo(occupiedPoints(other, other.Source == node, dataProvider, graph, direction));
						if (other.gAy7()) {
							occupied.sqOo(occupiedPoints(other, false, dataProvider, graph, direction));
						}
					}
					edgeCursor.fj57();
				}
				double[] coordinates = occupiedCoordinates((IList<object>)occupied, direction);
				return new fhpl(x, findFreeCoordinate(y, min, max, coordinates, spacing) - nodeCenter.Y);
			}

			return new fhpl(0d, 0d);
		}

		/// <summary>
		/// occupied is read as ascending. Gap 0 runs from min to occupied[0], gap i lies between
		/// occupied[i-1] and occupied[i], and the last gap ends at max. The first and last gaps
		/// need one spacing, inner gaps two, since those must clear neighbours on both sides.
		/// </summary>
		private static double findFreeCoordinate(double preferred, double min, double max, double[] occupied, double spacing) {
			if (occupied.Length == 0) {
				return preferred;
			}
			int blocked = -1;
			bool[] free = new bool[occupied.Length + 1];
			for (int i = 0; i < free.Length; i++) {
				double lower = i == 0 ? min : Math.Max(min, occupied[i - 1]);
				double upper = i < occupied.Length ? Math.Min(max, occupied[i]) : max;
				double required = i == 0 || i >= occupied.Length ? spacing : 2d * spacing;
				free[i] = fits(lower, upper, required);
				// The first gap reaching preferred decides. If it fits, preferred is clamped to
				// stay one spacing inside it; otherwise that gap becomes blocked. Example: min 0,
				// max 100, occupied {40}, spacing 10, preferred 45. Gap 0 ends at 40, so gap 1
				// (40..100) fits and 40+10 > 45 returns 50.
				if (upper >= preferred && blocked == -1) {
					if (free[i]) {
						if (lower + spacing > preferred) {
							return lower + spacing;
						}
						if (preferred > upper - spacing) {
							return upper - spacing;
						}
						return preferred;
					}
					blocked = i;
				}
			}

			// A free gap above or below the blocked one is represented by its middle, or by max or
			// min at the outer ends; double.MaxValue means none was found.
			double above = double.MaxValue;
			for (int i = blocked + 1; i < free.Length; i++) {
				if (free[i]) {
					above = i >= occupied.Length ? max : Math.Min(max, middle(occupied[i - 1], occupied[i]));
					break;
				}
			}
			double below = double.MaxValue;
			for (int i = blocked - 1; i >= 0; i--) {
				if (free[i]) {
					below = i == 0 ? min : Math.Max(min, middle(occupied[i - 1], occupied[i]));
					break;
				}
			}

			if (above == double.MaxValue) {
				if (below == double.MaxValue) {
					return preferred;
				}
				return below;
			}
			if (below == double.MaxValue) {
				return above;
			}
			// The closer of the two wins and equal distance prefers above. With neither found,
			// preferred is returned even though blocked.
			if (Math.Abs(below - preferred) < Math.Abs(above - preferred)) {
				return below;
			}
			return above;
		}

		private static double middle(double first, double second) {
			return (second + first) * 0.5;
		}

		private static bool fits(double lower, double upper, double required) {
			return upper - lower >= required;
		}

		/// <summary>
		/// Largest wj7A over the group's descriptors, or 0 when none has one.
		/// </summary>
		private static double maxDistance(Phhn edges, eAsJ dataProvider) {
			double result = 0d;
			fqJR edgeCursor = edges.thhs();
			while (edgeCursor.vj5N()) {
				qAKz descriptor = dataProvider.b(edgeCursor.SjnK);
				if (descriptor != null) {
					result = Math.Max(result, descriptor.wj7A());
				}
				edgeCursor.fj57();
			}
			return result;
		}

		private static double maxSpacing(Phhn edges, eAsJ dataProvider) {
			double result = 0d;
			fqJR edgeCursor = edges.thhs();
			while (edgeCursor.vj5N()) {
				qAKz descriptor = dataProvider.b(edgeCursor.SjnK);
				if (descriptor != null) {
					result = Math.Max(result, descriptor.KjNz());
				}
				edgeCursor.fj57();
			}
			return result;
		}

		/// <summary>
		/// Self-loops are skipped. Null results when no edge is left, which keeps calculateOffset
		/// at the node center.
		/// </summary>
		private static fhpl averageOppositeLocation(rAp6 node, Phhn edges, LqyC graph) {
			double sumX = 0d;
			double sumY = 0d;
			int count = 0;
			fqJR edgeCursor = edges.thhs();
			while (edgeCursor.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				if (!edge.gAy7()) {
					rAp6 opposite = edge.jAye(node);
					sumX += graph.ajKU(opposite);
					sumY += graph.EjKF(opposite);
					count++;
				}
				edgeCursor.fj57();
			}
			if (count == 0) {
				return null;
			}
			return new fhpl(sumX / count, sumY / count);
		}

		/// <summary>
		/// Each edge's lowest-cost candidates are counted for every side they allow. The side with
		/// most entries wins, ties going to the lower index, and its cheapest candidate is taken.
		/// </summary>
		private static LllN selectCandidate(Phhn edges, rAp6 node, LqyC graph, eAsJ dataProvider, object groupId, int[] segmentCounts) {
			IList<object>[] candidatesPerSide = new IList<object>[4];
			for (int i = 0; i < candidatesPerSide.Length; i++) {
				candidatesPerSide[i] = new Lqf3();
			}
			fqJR edgeCursor = edges.thhs();
			while (edgeCursor.vj5N()) {
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				bool atSource = edge.Source == node && groupId.Equals(dataProvider.d(edge, true));
				IIterator iterator = mqf8.c<object>(bestCandidates(edge, atSource, dataProvider, graph));
				while (iterator.HasNext()) {
					LllN candidate = (LllN)iterator.Next();
					if (candidate.WjIM((lqzF)North)) {
						candidatesPerSide[0].Add(candidate);
					}
					if (candidate.WjIM((lqzF)East)) {
						candidatesPerSide[1].Add(candidate);
					}
					if (candidate.WjIM((lqzF)South)) {
						candidatesPerSide[2].Add(candidate);
					}
					if (candidate.WjIM((lqzF)West)) {
						candidatesPerSide[3].Add(candidate);
					}
				}
				edgeCursor.fj57();
			}

			int side = indexOfLargest(candidatesPerSide);
			LllN best = cheapest(candidatesPerSide[side]);
			if (best == null) {
				return null;
			}
			// A side with more segments takes over if its surplus covers the cost gap. Example:
			// chosen north has 1 segment and cost 2, east has 4 segments; the surplus is 3, so an
			// east candidate costing up to 5 replaces it.
			int mostSegments = indexOfMaximum(segmentCounts);
			int surplus = segmentCounts[mostSegments] - segmentCounts[side];
			if (surplus > 0) {
				LllN alternative = cheapest(candidatesPerSide[mostSegments]);
				if (alternative != null && alternative.EjIW() <= best.EjIW() + surplus) {
					best = alternative;
					side = mostSegments;
				}
			}

			int direction = asInt(side);
			// A candidate facing another side is rebuilt for the chosen side. XjIk decides whether
			// its location is kept.
			if ((int)best.WjI7() == direction) {
				return best;
			}
			if (!best.XjIk) {
				return LllN.wllk((lqzF)direction, best.EjIW());
			}
			return LllN.nllc(best.Qjx2(), best.VjIx(), (lqzF)direction, best.EjIW());
		}

		private static LllN cheapest(IList<object> candidates) {
			LllN result = null;
			IIterator iterator = mqf8.c<object>(candidates);
			while (iterator.HasNext()) {
				LllN candidate = (LllN)iterator.Next();
				// The lowest cost wins. On equal cost, a later candidate with XjIk replaces the
				// current one; an empty list gives null.
				if (result == null || result.EjIW() > candidate.EjIW()) {
					result = candidate;
				} else if (result.EjIW() == candidate.EjIW() && candidate.XjIk) {
					result = candidate;
				}
			}
			return result;
		}

		private static double[] occupiedCoordinates(IList<object> points, int direction) {
			if (mqf8.b<object>((ICollection<object>)points)) {
				return new double[0];
			}
			// x is projected for north/south and y for east/west; the array then goes through
			// Mqfm.a.
			bool horizontalSide = direction == North || direction == South;
			double[] coordinates = new double[points.Count];
			int index = 0;
			IIterator iterator = mqf8.c<object>(points);
			while (iterator.HasNext()) {
				fhpl point = (fhpl)iterator.Next();
				coordinates[index++] = horizontalSide ? point.X : point.Y;
			}
			Mqfm.a(coordinates);
			return coordinates;
		}

		private static qqOh occupiedPoints(zaldaNia.Algorithms.Edge edge, bool atSource, eAsJ dataProvider, LqyC graph, int direction) {
			qqOh points = new qqOh();
			// With port settings, the absolute positions of best candidates on this side are
			// collected. Any matching candidate without XjIk makes the edge report nothing.
			if (dataProvider.fjbI(edge)) {
				IList<object> candidates = bestCandidates(edge, atSource, dataProvider, graph);
				rAp6 endNode = atSource ? edge.Source : edge.Target;
				fhpl nodeCenter = graph.JjK9(endNode);
				IIterator iterator = mqf8.c<object>(candidates);
				while (iterator.HasNext()) {
					LllN candidate = (LllN)iterator.Next();
					if (candidate.WjIM((lqzF)direction)) {
						if (!candidate.XjIk) {
							points.Clear();
							return points;
						}
						points.Add(new fhpl(nodeCenter.X + candidate.Qjx2(), nodeCenter.Y + candidate.VjIx()));
					}
				}
				return points;
			}

			// Without port settings, the current end counts only if the path leaves it toward this
			// side.
			qqOh path = graph.njav(edge);
			fhpl first = (fhpl)(atSource ? path.WqO9() : path.NqOT());
			fhpl second = (fhpl)(atSource ? path.WqO9() : path.NqOT());
			if (axisDirection(first, second) == direction) {
				points.Add(new fhpl(first.X, first.Y));
			}
			return points;
		}

		private static int axisDirection(fhpl from, fhpl to) {
			// Unlike dominantDirection, an x change below 1e-06 counts as vertical and anything
			// else as horizontal.
			if (Math.Abs(from.X - to.X) < 1e-06) {
				return from.Y < to.Y ? South : North;
			}
			return from.X < to.X ? East : West;
		}

		/// <summary>
		/// A constraint takes precedence: without VjIt it gives one Cll7 candidate for its side,
		/// and with VjIt one at the current end. Otherwise all candidates sharing the lowest cost
		/// are kept, and null candidates give an empty list.
		/// </summary>
		private static IList<object> bestCandidates(zaldaNia.Algorithms.Edge edge, bool atSource, eAsJ dataProvider, LqyC graph) {
			Lqf3 result = new Lqf3();
			Jlly constraint = dataProvider.b(edge, atSource);
			if (constraint != null) {
				if (!constraint.VjIt()) {
					result.Add(LllN.Cll7((lqzF)constraint.BjIn()));
					return result;
				}
				fhpl location = atSource ? graph.Fja2(edge) : graph.Wjab(edge);
				result.Add(LllN.nllc(location.X, location.Y, (lqzF)constraint.BjIn(), 0d));
				return result;
			}

			ICollection<object> candidates = dataProvider.a(edge, atSource);
			if (candidates != null) {
				double lowestCost = double.MaxValue;
				IIterator iterator = mqf8.c<object>(candidates);
				while (iterator.HasNext()) {
					LllN candidate = (LllN)iterator.Next();
					if (candidate.EjIW() < lowestCost) {
						result.Clear();
						lowestCost = candidate.EjIW();
					}
					if (candidate.EjIW() <= lowestCost) {
						result.Add(candidate);
					}
				}
			}
			return result;
		}

		private static int indexOfLargest(IList<object>[] lists) {
			int[] sizes = new int[4];
			for (int i = 0; i < sizes.Length; i++) {
				sizes[i] = lists[i].Count;
			}
			return indexOfMaximum(sizes);
		}

		private static int directionOfMaximum(int[] counts) {
			return asInt(indexOfMaximum(counts));
		}

		/// <summary>
		/// Ties keep the earliest index, so equal values favour north, then east, then south.
		/// </summary>
		private static int indexOfMaximum(int[] values) {
			int result = 0;
			for (int i = 1; i < values.Length; i++) {
				if (values[i] > values[result]) {
					result = i;
				}
			}
			return result;
		}

		private static int asInt(int index) {
			switch (index) {
				case 0:
					return North;
				case 1:
					return East;
				case 2:
					return South;
				case 3:
					return West;
			}
			// Only indices 0 to 3 are valid.
			throw new InvalidOperationException("Unknown direction integer value.");
		}
	}
}
