/*
 * Scores candidate path elements by how far their interval lies from the preferred end intervals
 * of the current request, scaled by the edge length penalty. Initialize takes the grid once, and
 * FjNU rebuilds the preferred intervals and the cost factor for each request. SjN0 uses those
 * intervals as a heuristic: the smallest distance to any of them. VjNF computes a base cost from
 * the start cell before delegating, and bjNT adds that base cost to the distance between the path
 * interval and the closest point on each given interval. Path intervals are cached on the path
 * elements and derived from their predecessors.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Layout.Router.Polyline;

namespace qAP9 {
	///<summary>
	/// Provides a cost function that penalizes the distance of a path to the preferred end intervals of the current request.
	/// The preferred intervals are taken from the target port candidates; if there are none, all sides of the target cell are preferred.
	///</summary>
	internal class RAC0 : qAoN {
		/// <summary>
		/// Reused across requests; a clears and refills it for each request.
		/// </summary>
		private lqaY preferredIntervals;
		private zaldaNia.Layout.Router.Polyline.Grid grid;
		/// <summary>
		/// Set by VjNF and read by bjNT, so it only holds for the call in progress.
		/// </summary>
		private double baseCost;
		private double costFactor;

		protected internal override void ajeM() {
			base.ajeM();
			preferredIntervals = null;
			// Without a grid, every snapping branch below is skipped until Initialize sets it
			// again.
			grid = null;
		}
		protected internal override void Initialize(QlNU context) {
			base.Initialize(context);
			grid = context.AjcI.mjkI;
			preferredIntervals = new lqaY();
		}
		protected internal override void FjNU(DlNB context) {
			base.FjNU(context);
			costFactor = context.NYh0().xj7x.GetEdgeLengthPenalty();
			a(context, preferredIntervals);
		}

		/// <summary> Collects the preferred end intervals for the current request.
		/// 
		/// </summary>
		internal static void a(DlNB context, lqaY intervals) {
			qAKz cache = context.NYh0();
			double margin = cache.wj7A();
			// Shrinking only applies when self crossings are penalized and there is a positive
			// margin to keep.
			bool shrink = cache.xj7x.GetSelfCrossingPenalty() > 0 && margin > 0;
			wlMu cell = context.pYhk();
			iACM request = context.gYh9();
			intervals.b();
			FAwc candidates = request.AjkV();
			IList<object> targetCandidates = candidates != null ? candidates.a(false) : null;
			if (targetCandidates != null && !mqf8.b<object>(targetCandidates)) {
				IIterator iterator = mqf8.c<object>(targetCandidates);
				while (iterator.HasNext()) {
					LllN candidate = (LllN) iterator.Next();
					// A single candidate with any direction lifts every restriction, so collected
					// intervals are discarded and the loop stops, leaving the empty list to the
					// fallback below.
					if (candidate.WjI7() == lqzF.Any) {
						// an unrestricted candidate: fall back to all sides
						intervals.b();
						break;
					}
					QlMh side = cell.zYlo(GetSide(candidate));
					// A fixed candidate gives a single point on its side: the Y coordinate when
					// the side's CYV2 flag is set, otherwise X.
					if (candidate.XjIk) {
						fhpl location = candidates.a(candidate, false);
						double coordinate = side.CYV2 ? location.Y : location.X;
						intervals.a(new QlMh(coordinate, coordinate, side.NjDB, side.CYV2));
					} else
						intervals.a(ShrinkInterval(side, shrink, margin));
				}
			}
			// Reached with no target candidates or after an Any candidate; the north, east, south
			// and west sides are added in that order.
			if (intervals.d()) {
				QlMh first = cell.zYlo(wlMu.YlM6.TlM2);
				QlMh second = cell.zYlo(wlMu.YlM6.IlMb);
				QlMh third = cell.zYlo(wlMu.YlM6.JlMM);
				QlMh fourth = cell.zYlo(wlMu.YlM6.QlMi);

				intervals.a(ShrinkInterval(first, shrink, margin));

				intervals.a(ShrinkInterval(second, shrink, margin));

				intervals.a(ShrinkInterval(fourth, shrink, margin));

				intervals.a(ShrinkInterval(third, shrink, margin));
			}
		}

		private static wlMu.YlM6 GetSide(LllN candidate) {
			// Plain and in-flow directions map to the same side, and the first matching check
			// wins.
			if (candidate.WjIM(lqzF.North)) {
				return wlMu.YlM6.TlM2;
			} else if (candidate.WjIM(lqzF.South)) {
				return wlMu.YlM6.QlMi;
			} else if (candidate.WjIM(lqzF.West)) {
				return wlMu.YlM6.JlMM;
			} else if (candidate.WjIM(lqzF.East)) {
				return wlMu.YlM6.IlMb;
			} else if (candidate.WjIM(lqzF.EastInFlow)) {
				return wlMu.YlM6.IlMb;
			} else if (candidate.WjIM(lqzF.NorthInFlow)) {
				return wlMu.YlM6.TlM2;
			} else if (candidate.WjIM(lqzF.SouthInFlow)) {
				return wlMu.YlM6.QlMi;
			} else if (candidate.WjIM(lqzF.WestInFlow)) {
				return wlMu.YlM6.JlMM;
			}
			return null;
		}

		///<summary>
		/// Narrows the interval by the margin on both ends if shrinking is enabled and the interval is wider than twice the margin.
		///</summary>
		private static QlMh ShrinkInterval(QlMh interval, bool shrink, double margin) {
			// Example: with margin 5, an interval from 0 to 30 becomes 5 to 25, while one of
			// length 8 (not above 10) is kept whole so it can never invert.
			return shrink ? interval.lj5o <= 2d * margin ? interval : new QlMh(interval.fYlu() + margin, interval.BYlO() - margin, interval.NjDB, interval.CYV2) : interval;
		}

		internal override void VjNF(JleK path, wlMu cell, QlMh[] intervals, ulb3[] infos, double[] costs, double[] heuristics) {
			// With no VYAw there is nothing to score, and the base computation is skipped
			// entirely.
			if (path.VYAw() == null) {
				return;
			}
			baseCost = 0;
			// Only for source routing: if the grid covers the start cell's north side (CYV2 set)
			// or west side, twice the grid value at the first interval's coordinate is added to
			// every cost of this call.
			if (grid != null && infos[0].Wjg7 == Olie.SourceRouting) {
				wlMu startCell = path.HYAt;
				QlMh side = GetCellSide(startCell, intervals[0].CYV2);
				if (grid.a(side))
					baseCost += grid.b(intervals[0].NjDB, side) * 2;
			}
			base.VjNF(path, cell, intervals, infos, costs, heuristics);
		}

		protected override double bjNT(JleK path, wlMu cell, QlMh interval, ulb3 info, double cost) {
			double result = baseCost;
			QlMh pathInterval = GetPathInterval(path);
			if (pathInterval != null) {
				QlMh closest = GetClosestInterval(interval, pathInterval);
				result += pathInterval.SYlb(closest);
			}
			// Example: base 0, distance 20 and factor 2 give 40 divided by HjNB.TYhx().
			return result / HjNB.TYhx() * costFactor;
		}

		private QlMh GetClosestInterval(QlMh interval, QlMh pathInterval) {
			// Parallel intervals are matched by range overlap; for crossing ones, the path's fixed
			// coordinate is projected onto the interval.
			return interval.CYV2 == pathInterval.CYV2 ? GetClosestParallelInterval(pathInterval, interval) : GetClosestCrossingInterval(pathInterval, interval);
		}

		// returns the cached interval of the path; computes and caches it if missing, falling back to the path's own interval
		private QlMh GetPathInterval(JleK path) {
			QlMh interval = path.TYVh();
			if (interval == null) {
				interval = ComputePathInterval(path);
				// Only computed intervals are cached; the fallback to the element's own interval
				// is not stored.
				if (interval != null)
					path.oYVR(interval);
				else
					interval = path.PYA8();
			}
			return interval;
		}

		// derives the interval from the previous path element, if there is one
		private QlMh ComputePathInterval(JleK path) {
			JleK previous = path.sYAs();
			QlMh previousInterval = previous != null ? GetPathInterval(previous) : null;
			if (previousInterval == null)
				return null;
			// Each element's own interval is narrowed toward its predecessor's, so the result
			// follows the path from its start; a cached predecessor ends the recursion early.
			return GetClosestInterval(path.PYA8(), previousInterval);
		}

		protected internal override double SjN0(JleK path) {
			double distance = 0;
			// With no preferred intervals the heuristic is zero; otherwise it is the minimum
			// distance over all of them.
			if (!preferredIntervals.d()) {
				distance = double.MaxValue;
				QlMh pathInterval = GetPathInterval(path);
				for (int i = 0; i < preferredIntervals.a(); i++) {
					QlMh preferred = (QlMh) preferredIntervals.b(i);
					double current = pathInterval.SYlb(preferred);
					if (current < distance)
						distance = current;
				}
			}
			return distance / HjNB.TYhx() * costFactor;
		}

		private QlMh GetClosestParallelInterval(QlMh interval, QlMh reference) {
			double coordinate = reference.NjDB;
			bool vertical = reference.CYV2;
			// A point interval is clamped into the reference range and snapped when the grid
			// covers the reference.
			if (interval.lj5o == 0) {
				double value = reference.wYlE.CYlU(interval.fYlu());
				if (grid != null && grid.a(reference))
					value = grid.a(value, reference);
				return new QlMh(value, value, coordinate, vertical);
			} else {
				// With overlapping ranges, a grid-snapped part of the overlap is preferred, then a
				// snapped start point, then the plain overlap.
				vliw overlap = vliw.YliZ(interval.wYlE, reference.wYlE);
				if (overlap != null) {
					if (grid != null) {
						vliw snapped = grid.b(overlap, !vertical);
						if (snapped != null)
							return new QlMh(snapped, coordinate, vertical);
						if (grid.a(reference)) {
							double snappedValue = grid.a(interval.fYlu(), reference);
							return new QlMh(snappedValue, snappedValue, coordinate, vertical);
						}
					}
					return new QlMh(overlap, coordinate, vertical);
				}
				double nearest;
				// Without overlap, the end facing the reference is clamped: for reference 0..10,
				// interval 15..20 gives 15 clamped to 10, and -8..-3 gives -3 clamped to 0.
				if (interval.fYlu() > reference.BYlO())
					nearest = interval.fYlu();
				else
					nearest = interval.BYlO();
				double clamped = reference.wYlE.CYlU(nearest);
				if (grid != null && grid.a(reference))
					clamped = grid.a(clamped, reference);
				return new QlMh(clamped, clamped, coordinate, vertical);
			}
		}

		private QlMh GetClosestCrossingInterval(QlMh interval, QlMh reference) {
			// The crossing interval's fixed coordinate is clamped into the reference range, giving
			// a point on the reference line.
			double value = reference.wYlE.CYlU(interval.NjDB);
			if (grid != null && grid.a(reference))
				value = grid.a(value, reference);
			return new QlMh(value, value, reference.NjDB, reference.CYV2);
		}

		private QlMh GetCellSide(wlMu cell, bool vertical) {
			// The CYV2 flag selects the north side, otherwise the west side, matching the mapping
			// in GetSide.
			wlMu.YlM6 side = vertical ? wlMu.YlM6.TlM2 : wlMu.YlM6.JlMM;
			return cell.zYlo(side);
		}
	}
}
