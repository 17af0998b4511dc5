/*
 * Snaps an edge's routed path onto horizontal and vertical lines and moves its ends onto the
 * borders of its nodes, writing every change back into the graph. FixNonOrthogonalPath may remove
 * short jogs, then straightens segments from the source end, and from the target end if that pass
 * stopped early. It then re-anchors both ends with AdjustEndToNode and reports whether any point
 * moved by more than context.EAeu. FixEndSegment reworks the segments next to one end in one of
 * two styles that context.FjMt picks, and it also finishes with AdjustEndToNode. IsEndFree decides
 * which ends may move, using the four port providers that the constructor reads from the graph
 * once.
 */
using System.Collections.Generic;

namespace qAP9 {
   using zaldaNia.Algorithms;

	internal class EdgePathCorrector {
		private readonly LqyC graph;
		/// <summary>
		/// Any of these providers may be null, and IsEndFree then treats that side as having no
		/// restriction.
		/// </summary>
		private readonly IDataProvider sourcePortConstraints;
		private readonly IDataProvider targetPortConstraints;
		private readonly IDataProvider sourcePortCandidates;
		private readonly IDataProvider targetPortCandidates;
		private readonly qAEz context;

		/// <summary>
		/// Reference vectors for the angle checks in IsAlmostVertical and IsAlmostHorizontal.
		/// </summary>
		private static readonly nhpx VerticalDirection = new nhpx(0.0d, 1.0d);
		private static readonly nhpx HorizontalDirection = new nhpx(1.0d, 0.0d);
		/// <summary>
		/// One million. Round multiplies by this, applies gqw7.e and divides back, so the
		/// collinearity test also compares values at six decimal places.
		/// </summary>
		private static readonly double RoundingFactor = System.Math.Pow(10.0d, 6.0d);

		internal EdgePathCorrector(LqyC graph, qAEz context) {
			this.graph = graph;
            sourcePortConstraints = graph.ijb7(Ulh1.Wlhm);
            targetPortConstraints = graph.ijb7(Ulh1.Rlhp);
            sourcePortCandidates = graph.ijb7(LllN.dllK);
            targetPortCandidates = graph.ijb7(LllN.sllC);
            this.context = context;
		}

		/// <summary>
		/// Returns false when the end is not free, when it already lies within 0.51 of the border
		/// it faces, or when the SjbO test between the two boxes holds.
		/// </summary>
		internal virtual bool AdjustEndToNode(Edge edge, AA4F segment, bool atSource) {
			if (!IsEndFree(edge, atSource)) {
				return false;
			}

			if (IsEndOnNodeBorder(edge, segment, atSource)) {
				return false;
			}

			// Only the end being fixed gets its real node box from QjaU. The other side gets a
			// 0.001-wide box from CreatePointBox around the point that ajbS or wjaN returns, so
			// clipping trims against one node only.
			vAxE sourceBox = atSource ? graph.QjaU(edge.Source) : CreatePointBox(graph.ajbS(edge));
			vAxE targetBox = atSource ? CreatePointBox(graph.wjaN(edge)) : graph.QjaU(edge.Target);

			if (atSource ? sourceBox.SjbO(targetBox) : targetBox.SjbO(sourceBox)) {
				return false;
			}

			mhpm path = graph.hja6(edge);
			vAxE nodeBox = atSource ? sourceBox : targetBox;
			fhpl end = atSource ? graph.ajbS(edge) : graph.wjaN(edge);

			// A 1.02-wide square centred on the end (0.51 each way) is tested with vAxE.jAx2
			// against the node box. When that test fails, the end is projected straight onto a
			// border instead of clipping the path.
			if (!vAxE.jAx2(new vAxE(end.X - 0.51, end.Y - 0.51, 1.02, 1.02), nodeBox)) {
				fhpl next = atSource ? path.chp0(0).djx6 : path.chp0(path.Khp2() - 1).mjxT;
				fhpl newEnd = null;
				// In this case X is kept and Y moves to the nearer of the top and bottom borders,
				// but only if X lies within the box. For example, box Y 10, height 20 and end Y 12
				// give |10-12| = 2 < |30-12| = 18, so Y becomes 10.
				if (qAEz.b(end, next)) {
					if (end.X >= nodeBox.X && end.X <= nodeBox.X + nodeBox.Width) {
						if (System.Math.Abs(nodeBox.Y - end.Y) < System.Math.Abs(nodeBox.Y + nodeBox.Height - end.Y)) {
							newEnd = new fhpl(end.X, nodeBox.Y);
						}
						else {
							newEnd = new fhpl(end.X, nodeBox.Y + nodeBox.Height);
						}
					}
				}
				else if (qAEz.c(end, next) && end.Y >= nodeBox.Y && end.Y <= nodeBox.Y + nodeBox.Height) {
					if (System.Math.Abs(nodeBox.X - end.X) < System.Math.Abs(nodeBox.X + nodeBox.Width - end.X)) {
						newEnd = new fhpl(nodeBox.X, end.Y);
					}
					else {
						newEnd = new fhpl(nodeBox.X + nodeBox.Width, end.Y);
					}
				}

				// Ija7 stores a new source end and djak a new target end.
				if (newEnd != null) {
					if (atSource) {
						graph.Ija7(edge, newEnd);
					}
					else {
						graph.djak(edge, newEnd);
					}
				}

				return newEnd != null;
			}

			// The path is clipped against both boxes, and an empty result leaves the edge
			// unchanged.
			fhpl[] clipped = VlAI.xlV0(path, sourceBox, targetBox).Fhp9();

			if (clipped.Length == 0) {
				return false;
			}

			qqOh points = graph.njav(edge);
			// surplus + 1 points are dropped from the fixed end, and then the clipped end point is
			// added there. For example, 5 stored points and 4 clipped points drop 2 and add 1,
			// leaving 4. If there are more clipped points than stored ones, nothing is dropped.
			int surplus = points.Count - clipped.Length;
			for (int i = 0; i < surplus + 1; i++) {
				if (atSource) {
					points.WqO9();
				}
				else {
					points.NqOT();
				}
			}

			if (atSource) {
				points.bqOR(clipped[0]);
			}
			else {
				points.XqOG(clipped[clipped.Length - 1]);
			}

			graph.HjaB(edge, points);
			return true;
		}

		/// <summary>
		/// An end is free unless its constraint reports VjIt() or any of its candidate entries has
		/// XjIk set. Missing providers, values or collections leave the end free.
		/// </summary>
		internal virtual bool IsEndFree(Edge edge, bool atSource) {
			IDataProvider constraints = atSource ? sourcePortConstraints : targetPortConstraints;
			if (constraints != null) {
				Jlly constraint = (Jlly) constraints.Get(edge);
				if (constraint != null && constraint.VjIt()) {
					return false;
				}
			}

			IDataProvider candidates = atSource ? sourcePortCandidates : targetPortCandidates;
			if (candidates != null) {
				ICollection<object> collection = mqfE.b(candidates.Get(edge));
				if (collection != null) {
					IIterator iterator = mqf8.c<object>(collection);
					while (iterator.HasNext()) {
						if (((LllN) iterator.Next()).XjIk) {
							return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Slides a window of four points along the path. A middle pair closer than 6.0 that fails
		/// qAEz.a, between outer pairs that both pass qAEz.b or both pass qAEz.c, is removed.
		/// Returns false for fewer than 4 points.
		/// </summary>
		private bool RemoveShortJogs(Edge edge, fhpl[] points) {
			if (points.Length < 4) {
				return false;
			}

			bool changed = false;
			for (int i = 0; i < points.Length - 3; i++) {
				fhpl first = points[i];
				fhpl second = points[i + 1];
				fhpl third = points[i + 2];
				fhpl fourth = points[i + 3];
				if (!qAEz.a(second, third) && second.XhpR(third) < 6.0d) {
					bool vertical = qAEz.b(first, second) && qAEz.b(third, fourth);
					bool horizontal = qAEz.c(first, second) && qAEz.c(third, fourth);
					if (vertical || horizontal) {
						// Only the first window touches the source end and only the window at
						// Length - 4 touches the target end, so IsEndFree is consulted only there.
						bool isFirst = i == 0;
						bool isLast = i == points.Length - 4;
						bool canMoveFirst = !isFirst || IsEndFree(edge, true);
						bool canMoveLast = !isLast || IsEndFree(edge, false);
						if (canMoveFirst && canMoveLast) {
							// When both outer points may move, they meet at the mean coordinate.
							// For example, first.X 10 and fourth.X 14 both become 12, and the two
							// middle points are dropped.
							double coordinate = vertical ? (first.X + fourth.X) / 2.0d : (first.Y + fourth.Y) / 2.0d;
							points[i] = new fhpl(vertical ? coordinate : first.X, vertical ? first.Y : coordinate);
							points[i + 1] = null;
							points[i + 2] = null;
							points[i + 3] = new fhpl(vertical ? coordinate : fourth.X, vertical ? fourth.Y : coordinate);
							changed = true;
							// Together with the loop increment, the next window starts after the
							// old fourth point, so no later window reads the nulls just written.
							i += 3;
						}
						else if (canMoveFirst) {
							double coordinate = vertical ? fourth.X : fourth.Y;
							points[i] = new fhpl(vertical ? coordinate : first.X, vertical ? first.Y : coordinate);
							points[i + 1] = null;
							points[i + 2] = null;
							changed = true;
							i += 3;
						}
						else if (canMoveLast) {
							double coordinate = vertical ? first.X : first.Y;
							points[i + 1] = null;
							points[i + 2] = null;
							points[i + 3] = new fhpl(vertical ? coordinate : fourth.X, vertical ? fourth.Y : coordinate);
							changed = true;
							i += 3;
						}
					}
				}
			}

			// The array was edited in place with nulls as gaps. Only non-null points go into the
			// list written through HjaB.
			if (changed) {
				qqOh result = new qqOh();
				for (int i = 0; i < points.Length; i++) {
					fhpl point = points[i];
					if (point != null) {
						result.Add(point);
					}
				}

				graph.HjaB(edge, result);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns false when there are fewer than 3 points or every consecutive pair already
		/// passes qAEz.a. Otherwise returns true if the final path differs from the points array in
		/// count, or in any point by more than context.EAeu.
		/// </summary>
		internal virtual bool FixNonOrthogonalPath(Edge edge, HAED endChecker) {
			fhpl[] points = graph.hja6(edge).Fhp9();
			if (points.Length < 3 || AreAllSegmentsOrthogonal(points)) {
				return false;
			}

			AAEX descriptor = context.PjMr(edge);
			// Jog removal runs only when twice descriptor.b8() exceeds descriptor.b9().
			if (descriptor.b8() * 2.0d > descriptor.b9()) {
				RemoveShortJogs(edge, points);
			}

			// The pass from the source returns false once it meets a segment it cannot snap. Only
			// then is a pass from the target run, so that the far part of the path is straightened
			// too.
			if (!StraightenSegments(edge, graph, true, endChecker)) {
				StraightenSegments(edge, graph, false, endChecker);
			}

			// The path is read again because the steps above replaced it in the graph.
			fhpl[] newPoints = graph.hja6(edge).Fhp9();
			AdjustEndToNode(edge, new AA4F(newPoints[0], newPoints[1]), true);
			AdjustEndToNode(edge, new AA4F(newPoints[newPoints.Length - 2], newPoints[newPoints.Length - 1]), false);
			return !AreSimilar(points, graph.hja6(edge).Fhp9(), context.EAeu);
		}

		private static bool AreAllSegmentsOrthogonal(fhpl[] points) {
			for (int i = 0; i < points.Length - 1; i++) {
				if (!qAEz.a(points[i], points[i + 1])) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Two paths are similar only if they have the same length and each pair of points lies
		/// within epsilon.
		/// </summary>
		private static bool AreSimilar(fhpl[] points, fhpl[] otherPoints, double epsilon) {
			if (points.Length != otherPoints.Length) {
				return false;
			}

			for (int i = 0; i < points.Length; i++) {
				if (fhpl.Distance(points[i], otherPoints[i]) > epsilon) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Each next point is snapped to share X (nearly vertical) or Y (nearly horizontal) with
		/// the previous snapped point. After the first segment that is neither, the remaining
		/// points are copied unchanged. Returns whether every segment was snapped.
		/// </summary>
		private bool StraightenSegments(Edge edge, LqyC layoutGraph, bool fromSource, HAED endChecker) {
			mhpm path = layoutGraph.hja6(edge);
			fhpl[] points = path.Fhp9();
			qqOh result = new qqOh();
			bool straight = true;
			if (fromSource) {
				result.Add(points[0]);
				fhpl previous = points[0];
				for (int i = 1; i < points.Length; i++) {
					fhpl current;
					if (!straight) {
						current = points[i];
					}
					else if (IsAlmostVertical(previous, points[i], edge)) {
						current = new fhpl(previous.X, points[i].Y);
					}
					else if (IsAlmostHorizontal(previous, points[i], edge)) {
						current = new fhpl(points[i].X, previous.Y);
					}
					else {
						straight = false;
						current = points[i];
					}

					previous = current;
					result.Add(current);
				}

				// Snapping can shift the far end. It is put back at its original spot when the
				// shift is at least EAeu and either endChecker.b holds or HAED.a fails for the
				// target node's box and the shifted point.
				fhpl last = (fhpl) result.AqOs;
				fhpl end = points[points.Length - 1];
				if (fhpl.Distance(end, last) >= context.EAeu &&
				    (endChecker.b(edge, layoutGraph, path, false) || !HAED.a(layoutGraph.QjaU(edge.Target), last))) {
					result.NqOT();
					result.XqOG(end);
				}
			}
			else {
				result.Add(points[points.Length - 1]);
				fhpl previous = points[points.Length - 1];
				for (int i = points.Length - 2; i >= 0; i--) {
					fhpl current;
					if (!straight) {
						current = points[i];
					}
					else if (IsAlmostVertical(points[i], previous, edge)) {
						current = new fhpl(previous.X, points[i].Y);
					}
					else if (IsAlmostHorizontal(points[i], previous, edge)) {
						current = new fhpl(points[i].X, previous.Y);
					}
					else {
						straight = false;
						current = points[i];
					}

					previous = current;
					result.bqOR(current);
				}

				fhpl first = (fhpl) result.HqOL;
				fhpl start = points[0];
				// Mirror of the source-side rule: the start point is restored when the shift is
				// large and the same checks fail at the source node.
				if (fhpl.Distance(start, first) >= context.EAeu &&
				    (endChecker.b(edge, layoutGraph, path, true) || !HAED.a(layoutGraph.QjaU(edge.Source), first))) {
					result.a(0);
					result.bqOR(start);
				}
			}

			RemoveCollinearPoints(result);
			layoutGraph.HjaB(edge, result);
			return straight;
		}

		/// <summary>
		/// Returns a tolerance that grows linearly from 0.1 (value 0) to 0.5 (at 22.5 and above),
		/// using the value from b9(). For example, 11.25 gives ratio 0.5 and a tolerance of 0.3.
		/// </summary>
		private double GetAngleTolerance(Edge edge) {
			double length = context.PjMr(edge).b9();
			const double unit = 5.0;
			if (length == 0.0) {
				return 0.1;
			}

			if (length > 4.5 * unit) {
				return 0.5;
			}

			double ratio = length / (4.5 * unit);
			return 0.1 + 0.4 * ratio;
		}

		private bool IsAlmostVertical(fhpl from, fhpl to, Edge edge) {
			if (qAEz.b(from, to)) {
				return true;
			}

			nhpx direction = new nhpx(to, from);
			double angle = nhpx.Angle(VerticalDirection, direction);
			double tolerance = GetAngleTolerance(edge);
			// An angle near 0, pi or 2pi against the reference vector is accepted, so the segment
			// counts whichever way it points.
			if (System.Math.Abs(angle) < tolerance || System.Math.Abs(angle - 3.1415926535897931d) < tolerance ||
			    System.Math.Abs(angle - 6.2831853071795862d) < tolerance) {
				return true;
			}

			return false;
		}

		private bool IsAlmostHorizontal(fhpl from, fhpl to, Edge edge) {
			if (qAEz.c(from, to)) {
				return true;
			}

			nhpx direction = new nhpx(to, from);
			double angle = nhpx.Angle(HorizontalDirection, direction);
			double tolerance = GetAngleTolerance(edge);
			if (System.Math.Abs(angle) < tolerance || System.Math.Abs(angle - 3.1415926535897931d) < tolerance ||
			    System.Math.Abs(angle - 6.2831853071795862d) < tolerance) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns false for fewer than 3 points or when edge.gAy7() holds. Style 0 and style 1
		/// pick a repair, and any other style does nothing.
		/// </summary>
		internal virtual bool FixEndSegment(Edge edge, bool atSource) {
			fhpl[] points = graph.hja6(edge).Fhp9();
			if (points.Length < 3) {
				return false;
			}

			if (edge.gAy7()) {
				return false;
			}

			int style = context.FjMt(edge);
			if (style == 0) {
				return FixEndSegmentSimple(edge, atSource, points);
			}

			if (style == 1) {
				return FixEndSegmentWithShift(edge, atSource, points);
			}

			return false;
		}

		/// <summary>
		/// newPoint lines up with end on one axis and with second on the other, so the end segment
		/// runs straight out of the side that GetPortSide reports. For example, end (5,0) on the
		/// top side with second at (7,-10) gives newPoint (5,-10).
		/// </summary>
		private bool FixEndSegmentSimple(Edge edge, bool atSource, fhpl[] points) {
			fhpl end = atSource ? points[0] : points[points.Length - 1];
			fhpl second = atSource ? points[1] : points[points.Length - 2];
			fhpl third = atSource ? points[2] : points[points.Length - 3];
			fhpl newPoint = null;
			if (qAEz.c(second, third)) {
				int side = GetPortSide(graph.yj2l(atSource ? edge.Source : edge.Target), end);
				if (side == 1 || side == 2) {
					newPoint = new fhpl(end.X, second.Y);
				}
			}
			else if (qAEz.b(second, third)) {
				int side = GetPortSide(graph.yj2l(atSource ? edge.Source : edge.Target), end);
				if (side == 4 || side == 8) {
					newPoint = new fhpl(second.X, end.Y);
				}
			}

			if (newPoint != null) {
				qqOh path = graph.tja0(edge);
				if (atSource) {
					path.WqO9();
					path.bqOR(newPoint);
				}
				else {
					path.NqOT();
					path.Add(newPoint);
				}

				RemoveCollinearPoints(path);
				graph.hjaE(edge, path);
				// The segment passed in is ordered from the source side to the target side,
				// matching what IsEndOnNodeBorder expects.
				AdjustEndToNode(edge, new AA4F(atSource ? end : newPoint, atSource ? newPoint : end), atSource);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Needs at least 4 points, with second-third passing neither qAEz.b nor qAEz.c and
		/// third-fourth passing one of them. The two points after the end are then replaced.
		/// </summary>
		private bool FixEndSegmentWithShift(Edge edge, bool atSource, fhpl[] points) {
			if (points.Length < 4) {
				return false;
			}

			fhpl end = atSource ? points[0] : points[points.Length - 1];
			fhpl second = atSource ? points[1] : points[points.Length - 2];
			fhpl third = atSource ? points[2] : points[points.Length - 3];
			fhpl fourth = atSource ? points[3] : points[points.Length - 4];
			if (qAEz.b(second, third) || qAEz.c(second, third)) {
				return false;
			}

			bool horizontal = qAEz.c(third, fourth);
			bool vertical = qAEz.b(third, fourth);
			if (!horizontal && !vertical) {
				return false;
			}

			AAEX descriptor = context.PjMr(edge);
			double minLength = atSource ? descriptor.bw() : descriptor.bx();
			int side = GetPortSide(graph.yj2l(atSource ? edge.Source : edge.Target), end);
			fhpl[] replacement = new fhpl[2];
			if (horizontal) {
				ShiftForHorizontalSegment(end, side, second, third, fourth, replacement);
			}
			else {
				ShiftForVerticalSegment(end, side, second, third, fourth, replacement);
			}

			// If the shift was rejected, this falls back to intersecting a ray out of the port
			// side with a ray through third and second. The result is accepted only if it lies
			// farther from end than minLength - 1, where minLength comes from bw() or bx().
			if (replacement[0] == null || replacement[1] == null) {
				AA4F portRay = CreatePortRay(end, side);
				AA4F segmentRay = CreateRay(third, second);
				fhpl intersection = AA4F.NA4E(portRay, segmentRay);
				if (intersection != null && intersection.XhpR(end) > minLength - 1.0d) {
					replacement[0] = intersection;
					replacement[1] = third;
				}
			}

			if (replacement[0] != null && replacement[1] != null) {
				qqOh path = graph.tja0(edge);
				if (atSource) {
					path.WqO9();
					path.WqO9();
					path.bqOR(replacement[1]);
					path.bqOR(replacement[0]);
				}
				else {
					path.NqOT();
					path.NqOT();
					path.Add(replacement[1]);
					path.Add(replacement[0]);
				}

				RemoveCollinearPoints(path);
				graph.hjaE(edge, path);
				AdjustEndToNode(edge, new AA4F(atSource ? end : (fhpl) path.AqOs, atSource ? (fhpl) path.HqOL : end), atSource);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Walks the linked nodes, removing each middle point collinear with its neighbours. first
		/// stays put after a removal, so a whole collinear run collapses to its two outer points.
		/// next is read before removal.
		/// </summary>
		private static void RemoveCollinearPoints(qqOh points) {
			if (points.Count < 3) {
				return;
			}

			HhGx first = points.kqOD;
			HhGx middle = first.ShGg();
			HhGx last = middle.ShGg();
			while (last != null) {
				HhGx next = last.ShGg();
				if (AreCollinear((fhpl) first.AhGX, (fhpl) middle.AhGX, (fhpl) last.AhGX)) {
					points.WqOM(middle);
				}
				else {
					first = middle;
				}

				middle = last;
				last = next;
			}
		}

		/// <summary>
		/// Points count as collinear if ih1s.Orientation is zero either on the raw coordinates or
		/// after Round.
		/// </summary>
		private static bool AreCollinear(fhpl first, fhpl second, fhpl third) {
			return ih1s.Orientation(first.rhp3, first.LhpO, second.rhp3, second.LhpO, third.rhp3, third.LhpO) == 0 ||
			       ih1s.Orientation(Round(first.rhp3), Round(first.LhpO), Round(second.rhp3), Round(second.LhpO), Round(third.rhp3), Round(third.LhpO)) == 0;
		}

		private static double Round(double value) {
			return gqw7.e(value * RoundingFactor) / RoundingFactor;
		}

		/// <summary>
		/// Side codes match GetPortSide: 1 is top, 2 is bottom, 4 is right and 8 is left. The ray
		/// starts one unit beside the port, and any other code throws.
		/// </summary>
		private static AA4F CreatePortRay(fhpl port, int side) {
			if (side == 1) {
				return CreateRay(port, new fhpl(port.X, port.Y - 1.0d));
			}

			if (side == 2) {
				return CreateRay(port, new fhpl(port.X, port.Y + 1.0d));
			}

			if (side == 4) {
				return CreateRay(port, new fhpl(port.X + 1.0d, port.Y));
			}

			if (side == 8) {
				return CreateRay(port, new fhpl(port.X - 1.0d, port.Y));
			}

			throw new System.InvalidOperationException("Illegal port side: " + side);
		}

		/// <summary>
		/// Only for ports not on top or bottom. third moves by end.Y - second.Y so that second can
		/// take end's Y. The shift is kept only if the direction from third toward fourth stays the
		/// same, meaning third has not been pushed past fourth.
		/// </summary>
		private void ShiftForVerticalSegment(fhpl end, int side, fhpl second, fhpl third, fhpl fourth, fhpl[] result) {
			if (side != 1 && side != 2) {
				double offset = end.Y - second.Y;
				fhpl shifted = new fhpl(third.X, third.Y + offset);
				if (GetDirection(third, fourth).Equals(GetDirection(shifted, fourth))) {
					result[0] = new fhpl(second.X, end.Y);
					result[1] = shifted;
				}
			}
		}

		/// <summary>
		/// Mirror for ports not on left or right, shifting along X instead.
		/// </summary>
		private void ShiftForHorizontalSegment(fhpl end, int side, fhpl second, fhpl third, fhpl fourth, fhpl[] result) {
			if (side != 4 && side != 8) {
				double offset = end.X - second.X;
				fhpl shifted = new fhpl(third.X + offset, third.Y);
				if (GetDirection(third, fourth).Equals(GetDirection(shifted, fourth))) {
					result[0] = new fhpl(end.X, second.Y);
					result[1] = shifted;
				}
			}
		}

		/// <summary>
		/// Builds a segment from origin, using the vector that nhpx forms from the two points after
		/// tYvc and EjfS(10000.0). Its length lets AA4F.NA4E treat it as a ray.
		/// </summary>
		private static AA4F CreateRay(fhpl reference, fhpl origin) {
			nhpx direction = new nhpx(origin, reference);
			direction.tYvc();
			direction.EjfS(10000.0d);
			fhpl target = nhpx.Add(origin, direction);
			return new AA4F(origin, target);
		}

		/// <summary>
		/// Throws for a pair that passes neither qAEz.c nor qAEz.b.
		/// </summary>
		private static hqSe GetDirection(fhpl from, fhpl to) {
			if (qAEz.c(from, to)) {
				if (from.X < to.X) {
					return hqSe.Right;
				}

				return hqSe.Left;
			}
			else {
				if (!qAEz.b(from, to)) {
					throw new System.InvalidOperationException(
						"Segment direction can only be computed for horizontal or vertical segments");
				}

				if (from.Y < to.Y) {
					return hqSe.nqSg;
				}

				return hqSe.cqSx;
			}
		}

		/// <summary>
		/// The segment's direction picks which border to test. For example, with node X 0 and Aj2A
		/// 40, a source segment from (40.3,5) to (80,5) is rightward and tests the right border:
		/// |40.3-40| = 0.3 &lt; 0.51 gives true.
		/// </summary>
		internal virtual bool IsEndOnNodeBorder(Edge edge, AA4F segment, bool atSource) {
			LqyC layoutGraph = graph;
			rAp6 node;
			if (atSource) {
				node = edge.Source;
			}
			else {
				node = edge.Target;
			}

			eAYX layout = layoutGraph.yj2l(node);

			fhpl end;
			if (atSource) {
				end = segment.mjxT;
			}
			else {
				end = segment.djx6;
			}

			if (!qAEz.b(segment.mjxT, segment.djx6)) {
				bool rightward = segment.mjxT.X < segment.djx6.X;
				if (rightward == atSource) {
					return System.Math.Abs(end.X - (layout.X + layout.Aj2A)) < 0.51;
				}

				return System.Math.Abs(end.X - layout.X) < 0.51;
			}

			bool downward = segment.mjxT.Y < segment.djx6.Y;
			if (downward == atSource) {
				return System.Math.Abs(end.Y - (layout.Y + layout.Vj2V)) < 0.51;
			}

			return System.Math.Abs(end.Y - layout.Y) < 0.51;
		}


		/// <summary>
		/// A 0.001-wide square centred on the point.
		/// </summary>
		private static vAxE CreatePointBox(fhpl point) {
			const double size = 0.001d;
			return new vAxE(point.X - size * 0.5d, point.Y - size * 0.5d, size, size);
		}

		/// <summary>
		/// Exact border matches are checked in the order top, right, bottom, left. Otherwise the
		/// nearest border wins, and ties keep the earlier side in that order. For example, in a
		/// 40x20 node at the origin, point (38,9) has distances 9, 2, 11 and 38, so the result is
		/// 4.
		/// </summary>
		private static int GetPortSide(eAYX layout, fhpl point) {
			double left = layout.X;
			double right = layout.X + layout.Aj2A;
			double top = layout.Y;
			double bottom = layout.Y + layout.Vj2V;
			if (point.Y == top) {
				return 1;
			}

			if (point.X == right) {
				return 4;
			}

			if (point.Y == bottom) {
				return 2;
			}

			if (point.X == left) {
				return 8;
			}

			int side = 1;
			double minDistance = System.Math.Abs(top - point.Y);
			double rightDistance = System.Math.Abs(right - point.X);
			if (rightDistance < minDistance) {
				side = 4;
				minDistance = rightDistance;
			}

			double bottomDistance = System.Math.Abs(bottom - point.Y);
			if (bottomDistance < minDistance) {
				side = 2;
				minDistance = bottomDistance;
			}

			double leftDistance = System.Math.Abs(left - point.X);
			if (leftDistance < minDistance) {
				side = 8;
			}

			return side;
		}
	}
}
