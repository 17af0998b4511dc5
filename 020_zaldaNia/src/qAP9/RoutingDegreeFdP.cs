/*
 * Holds routed edge paths as an ordered list of JleK points over partition-grid cells plus a cost,
 * and defines RlMN's keys for cell data. Paths come either from a step sequence, where each newly
 * entered cell adds one point linked to its predecessor with an overlap record, or from a(), which
 * splices the paths of an edge's segments into one. Where consecutive segment paths do not meet,
 * CreateConnection walks hop by hop through grid neighbours toward the next path's start, pricing
 * each hop with CalculateCost. Point costs accumulate along the path, so the last point's cost is
 * the path cost.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using qAP9;

namespace qAP9
{
	
	/// <summary>
	/// Fixed key objects for storing and looking up per-cell data through wlMu.IYlN; wlMu.a and
	/// wlMu.b read the lists kept under slM7 and plMk.
	/// </summary>
	public static class RlMN
	{
		[NotNull]
		public static readonly object slM7 = "y.layout.router.polyline.PartitionCellKeys.PARTITION_CELL_NODES_KEY";
		
		[NotNull]
		public static readonly object plMk = "y.layout.router.polyline.PartitionCellKeys.NODES_IN_NODE_TO_EDGE_DISTANCE_KEY";
		
		[NotNull]
		public static readonly object ElMc = "y.layout.router.polyline.PartitionCellKeys.NODE_LABEL_LAYOUTS_KEY";
		
		[NotNull]
		public static readonly object ylMd = "y.layout.router.polyline.PartitionCellKeys.NODE_LABEL_CROSSING_COST_FACTORS_KEY";
		
		[NotNull]
		public static readonly object rlMx = "y.layout.router.polyline.PartitionCellKeys.EDGE_LABEL_LAYOUTS_KEY";
		
		[NotNull]
		public static readonly object vlMg = "y.layout.router.polyline.PartitionCellKeys.EDGE_LABEL_CROSSING_COST_FACTORS_KEY";
		
		[NotNull]
		public static readonly object WlM5 = "y.layout.router.polyline.PartitionCellKeys.PARTITION_GRID_CELL_ID_KEY";
		
		[NotNull]
		public static readonly object klMo = "y.layout.router.polyline.PartitionCellKeys.PARTITION_GRID_ROW_INDEX_KEY";
		
		[NotNull]
		public static readonly object ElMW = "y.layout.router.polyline.PartitionCellKeys.PARTITION_GRID_COLUMN_INDEX_KEY";
	}
}

namespace zaldaNia.Layout.Router.Polyline
{
	public class Path
	{
		private readonly lqaY points;
		
		private readonly double cost;
		
		public Path(IList<object> points, double cost)
		{
			this.points = new lqaY((ICollection<object>) points);
			this.cost = cost;
		}
		
		internal Path(lqaY points, double cost)
		{
			// Keeps the caller's list instance itself, so a() can fill vPath first and hand it
			// over without copying.
			this.points = points;
			this.cost = cost;
		}
		
		internal Path(Edge edge, Lqf3 steps)
		{
			points = new lqaY(steps.Count);
			cost = 0;
			JleK fPath = null;
			wlMu previousPartitionCell = null;
			// po sums NYqv() of the overlap records made so far and is passed to each new record.
			int po = 0;
			// True until the first point is added; that point gets an interval built from its step
			// instead of a cell side.
			bool fPathSet = true;
			for (int i = 0; i < steps.Count; i++)
			{
				sl2H wpocs = (sl2H) steps[i];
				// A leading step whose interval length lj5o is below 1e-06 only seeds the
				// predecessor cell and point; it is not added to points itself.
				if (previousPartitionCell == null && wpocs.tYVU().lj5o < 1e-06)
				{
					previousPartitionCell = wpocs.HYAt;
					fPath = new JleK(previousPartitionCell);
					continue;
				}
				// Further steps in the same cell as the previous one add no point, so each cell
				// appears once per consecutive run.
				if (previousPartitionCell != null && wpocs.HYAt == previousPartitionCell)
				{
					continue;
				}
				previousPartitionCell = wpocs.HYAt;
				JleK lPath = new JleK(wpocs.HYAt);
				lPath.BYAa(fPath);
				hqSe p = wpocs.WjI7();
				lPath.aYAZ(p);
				if (fPathSet)
				{
					double cldFoot;
					// For Right or nqSg the second bound is fYlu() of the step interval, otherwise
					// BYlO().
					if (p == hqSe.Right || p == hqSe.nqSg)
					{
						cldFoot = wpocs.tYVU().fYlu();
					}
					else
					{
						cldFoot = wpocs.tYVU().BYlO();
					}
					lPath.EYAI(new QlMh(wpocs.dYVT(), cldFoot, p.Horizontal));
					fPathSet = false;
				}
				else
				{
					// Later points take the full side through which their cell was entered, the
					// side OlMB picks for direction p.
					wlMu.YlM6 cld = wlMu.YlM6.OlMB(p);
					QlMh wpld = wpocs.HYAt.zYlo(cld);
					lPath.EYAI(new QlMh(wpocs.dYVT(), wpld.NjDB, wpld.CYV2));
					// The flag read by LYVG stays set once set on a predecessor, and is also set
					// when the direction differs from the previous point's.
					lPath.AYVP(fPath.LYVG() || fPath.VYAw() != p);
					ulb3 wpfpfrm = new ulb3(edge, fPath.HYAt, fPath.PYA8(), lPath.PYA8(), fPath.VYAw(), lPath.VYAw(), po);
					lPath.rYVO(wpfpfrm);
					po += wpfpfrm.NYqv();
				}
				
				fPath = lPath;
				points.a(lPath);
			}
		}
		
		/// <summary>
		/// Joins the segment paths from edge.b() into one Path; returns null when mqf8.b holds for
		/// the list or any segment has no path, and returns a lone segment's path as is.
		/// </summary>
		internal static Path a(aACe edge, DlNB context, Plic grid)
		{
			IList<object> l_list = edge.b();
			
			if (mqf8.b<object>((ICollection<object>) l_list))
			{
				return null;
			}
			if (l_list.Count == 1)
			{
				return ((iACM) l_list[0]).wjkh();
			}
			
			// The summed point counts only size the result list; segment paths of 3 and 4 points
			// reserve 7 slots.
			int bend = 0;
			for (int j = 0; j < l_list.Count; j++)
			{
				Path subp = ((iACM) l_list[j]).wjkh();
				if (subp == null)
				{
					return null;
				}
				bend += subp.bjxM();
			}
			
			lqaY vPath = new lqaY(bend);
			JleK jlkej = null;
			// cc2d is the cost carried into the current segment, blen the overlap offset, and
			// retVal the sticky flag passed to every copied point.
			double cc2d = 0d;
			int blen = 0;
			bool retVal = false;
			for (int i = 0; i < l_list.Count; i++)
			{
				iACM se = (iACM) l_list[i];
				Path careMapPath = se.wjkh();
				int start = 0;
				ulb3 ovPPath = null;
				// Junction handling runs only from the second segment on, and only when the new
				// segment path has more than one point.
				if (jlkej != null && careMapPath.bjxM() > 1)
				{
					jlkej.EleD = true;
					JleK firstBp = careMapPath.nYlK(0);
					firstBp.EleD = true;
					// A first point without an overlap record is skipped, and the second point
					// serves as the junction.
					if (firstBp.sYAs() == null)
					{
						start++;
						firstBp = careMapPath.nYlK(1);
					}
					// When both sides meet at the same bend, the previous last point is dropped
					// from vPath so the bend is not doubled; jlkej still refers to it and becomes
					// the predecessor of the next copied point.
					if (IsSameBend(se, (iACM) l_list[i - 1], jlkej, firstBp))
					{
						vPath.b(vPath.b(vPath.a() - 1));
					}
					else
					{
						wlMu targetCell = firstBp.sYAs().HYAt;
						// Otherwise CreateConnection adds one point per hop until the cell of
						// firstBp's overlap record is reached; ovPPath then links that cell to
						// firstBp, and its cost and overlaps join the running totals.
						while (jlkej.HYAt != targetCell)
						{
							jlkej = CreateConnection(context, grid, edge, jlkej, targetCell);
							vPath.a(jlkej);
							blen = jlkej.sYV3().LYq7();
							cc2d = jlkej.lYAQ();
							retVal = jlkej.LYVG();
						}
						ovPPath = new ulb3(edge, targetCell, jlkej.PYA8(), firstBp.PYA8(), jlkej.VYAw(), firstBp.VYAw(), blen);
						blen = ovPPath.LYq7();
						cc2d += CalculateCost(context, edge, ovPPath);
						retVal |= ovPPath.NYqv() > 0;
					}
				}
				
				for (int j = start; j < careMapPath.bjxM(); j++)
				{
					JleK cmfBp = careMapPath.nYlK(j);
					
					// Segment points are copied, not reused: each copy's cost is shifted by cc2d
					// and its predecessor is the previous point of the joined path.
					JleK cpfBp = new JleK(cmfBp.HYAt);
					cpfBp.EYAI(cmfBp.PYA8());
					cpfBp.aYAZ(cmfBp.VYAw());
					cpfBp.DYAz(cc2d + cmfBp.lYAQ());
					retVal |= cmfBp.LYVG();
					cpfBp.AYVP(retVal);
					cpfBp.BYAa(jlkej);
					// The bridge record goes only to the first copied point; the others get their
					// record rebuilt with its KYqi() value raised by blen.
					if (ovPPath != null)
					{
						cpfBp.rYVO(ovPPath);
						ovPPath = null;
					}
					else
					{
						ulb3 cmfOverlaps = cmfBp.sYV3();
						if (cmfOverlaps != null)
						{
							cpfBp.rYVO(new ulb3(edge, cmfOverlaps.HYAt, cmfOverlaps.PYA8(), cmfOverlaps.vYqJ(), cmfOverlaps.VYAw(), cmfOverlaps.WYqC(), cmfOverlaps.KYqi() + blen));
						}
					}
					
					vPath.a(cpfBp);
					jlkej = cpfBp;
				}
				
				// After a segment its whole cost is added to cc2d, and blen is read from the last
				// point's overlap record.
				cc2d += careMapPath.EjIW();
				blen = jlkej.sYV3().LYq7();
			}
			
			// The cost is the accumulated cost of the last point, not a separate sum.
			return new Path(vPath, jlkej.lYAQ());
		}
		
		/// <summary>
		/// True only when the current segment's Target or the previous segment's Xj78 yields a
		/// SAXt.UAX8, and the two points share cell, an rYl0-matching interval and direction.
		/// </summary>
		private static bool IsSameBend(iACM segment, iACM previousSegment, JleK last, JleK first)
		{
			if (!(segment.Target.tYlv() is SAXt.UAX8) && !(previousSegment.Xj78.tYlv() is SAXt.UAX8))
			{
				return false;
			}
			if (first.HYAt != last.HYAt)
			{
				return false;
			}
			if (!first.PYA8().rYl0(last.PYA8()))
			{
				return false;
			}
			return first.VYAw().Equals(last.VYAw());
		}
		
		/// <summary>
		/// Returns the live list, not a copy; edits through it change this path.
		/// </summary>
		internal virtual lqaY uYlJ()
		{
			return points;
		}
		
		public virtual double EjIW()
		{
			return cost;
		}

		public virtual JleK nYlK(int index)
		{
			return (JleK) points.b(index);
		}

		public virtual void uYlC(int index, JleK point)
		{
			points.a(index, point);
		}

		public virtual int TYlr(JleK point)
		{
			return points.c(point);
		}

		public virtual int bjxM()
		{
			return points.a();
		}
		
		/// <summary>
		/// Takes one hop from last's cell toward targetCell and returns the new point, linked to
		/// last and carrying an accumulated cost and an overlap record.
		/// </summary>
		private static JleK CreateConnection(DlNB context, Plic grid, aACe edge, JleK last, wlMu targetCell)
		{
			wlMu cell = last.HYAt;
			hqSe direction = last.VYAw();
			QlMh interval = last.PYA8();
			bool ahead = false;
			bool toLeft = false;
			bool toRight = false;
			// Each branch tests, for the current direction and within 1e-06, whether targetCell
			// lies fully ahead or to either side; for cqSx, ahead means the cell's top Y is at or
			// past the target's bottom, so the target lies at smaller Y.
			if (direction == hqSe.cqSx)
			{
				ahead = cell.ojsB() >= targetCell.sjsb() - 1e-06;
				toLeft = cell.rjse() <= targetCell.Ajs6() + 1e-06;
				toRight = cell.Ajs6() >= targetCell.rjse() - 1e-06;
			}
			else if (direction == hqSe.Right)
			{
				ahead = cell.rjse() <= targetCell.Ajs6() + 1e-06;
				toLeft = cell.sjsb() <= targetCell.ojsB() + 1e-06;
				toRight = cell.ojsB() >= targetCell.sjsb() - 1e-06;
			}
			else if (direction == hqSe.nqSg)
			{
				ahead = cell.sjsb() <= targetCell.ojsB() + 1e-06;
				toLeft = cell.Ajs6() >= targetCell.rjse() - 1e-06;
				toRight = cell.rjse() <= targetCell.Ajs6() + 1e-06;
			}
			else if (direction == hqSe.Left)
			{
				ahead = cell.Ajs6() >= targetCell.rjse() - 1e-06;
				toLeft = cell.ojsB() >= targetCell.sjsb() - 1e-06;
				toRight = cell.sjsb() <= targetCell.ojsB() + 1e-06;
			}
			
			hqSe nextDirection;
			// The first test that holds picks the next direction: keep going, UqSi, iqSN, or else
			// HqSk.
			if (ahead)
			{
				nextDirection = direction;
			}
			else if (toLeft)
			{
				nextDirection = direction.UqSi;
			}
			else if (toRight)
			{
				nextDirection = direction.iqSN;
			}
			else
			{
				nextDirection = direction.HqSk;
			}
			
			wlMu.YlM6 exitSide = wlMu.YlM6.ElMv(nextDirection);
			wlMu.YlM6 entrySide = wlMu.YlM6.OlMB(nextDirection);
			QlMh exitInterval = cell.zYlo(exitSide);
			QlMh targetInterval = targetCell.zYlo(entrySide);
			// Without a change of axis, the exit side is combined with the current interval
			// through QlMh.tlMR.
			if (direction.Horizontal == nextDirection.Horizontal)
			{
				exitInterval = QlMh.tlMR(interval, exitInterval);
			}
			
			IList<object> neighbors = grid.tYqu(cell);
			QlMh bestInterval = null;
			double bestDistance = double.PositiveInfinity;
			wlMu bestCell = null;
			// Only neighbours lying in nextDirection whose entry side overlaps the exit interval
			// count; one that also overlaps the target's entry side wins by longest overlap,
			// otherwise the nearest end point is kept.
			for (int index = 0; index < neighbors.Count; index++)
			{
				wlMu neighbor = (wlMu) neighbors[index];
				if (nextDirection != vlMK.a(last, neighbor))
				{
					continue;
				}
				QlMh candidate = neighbor.zYlo(entrySide);
				if (!exitInterval.vjxN(candidate, 0d))
				{
					continue;
				}
				candidate = QlMh.tlMR(exitInterval, candidate);
				if (candidate.vjxN(targetInterval, 0d))
				{
					candidate = QlMh.tlMR(targetInterval, candidate);
					if (bestInterval == null || bestInterval.lj5o < candidate.lj5o)
					{
						bestCell = neighbor;
						bestInterval = candidate;
						bestDistance = 0d;
					}
					continue;
				}
				// A non-overlapping candidate collapses to one end: if its fYlu() is below the
				// target's, its BYlO() end is used, else its fYlu() end.
				double position = candidate.fYlu() < targetInterval.fYlu() ? candidate.BYlO() : candidate.fYlu();
				candidate = new QlMh(position, position, candidate.NjDB, candidate.CYV2);
				double distance = candidate.GYlp(targetInterval);
				// Point candidates have zero length, so they replace the best only while no
				// overlapping candidate has been found, and only if closer; a later overlapping
				// candidate of positive length still replaces them.
				if (bestInterval == null || (bestInterval.lj5o == 0d && bestDistance > distance))
				{
					bestCell = neighbor;
					bestInterval = candidate;
					bestDistance = distance;
				}
			}
			
			// Requires last to carry an overlap record; its LYq7() count seeds the new record.
			int overlapCount = last.sYV3().LYq7();
			ulb3 overlaps = new ulb3(edge, cell, last.PYA8(), bestInterval, last.VYAw(), nextDirection, overlapCount);
			JleK next = new JleK(bestCell);
			next.EYAI(bestInterval);
			next.aYAZ(nextDirection);
			next.DYAz(last.lYAQ() + CalculateCost(context, edge, overlaps));
			next.AYVP(last.LYVG() || overlaps.NYqv() > 0);
			next.BYAa(last);
			next.rYVO(overlaps);
			return next;
		}
		
		/// <summary>
		/// Cost of one hop: NYqv() times the bend penalty, plus the distance between start and end
		/// interval divided by context.TYhx() times the edge-length penalty; e.g. 2 × 3 + 40 / 10 ×
		/// 1 = 10.
		/// </summary>
		private static double CalculateCost(DlNB context, aACe edge, ulb3 overlaps)
		{
			PenaltySettings penalties = edge.lj74().xj7x;
			double overlapCost = overlaps.NYqv() * penalties.GetBendPenalty();
			double length = overlaps.PYA8().SYlb(overlaps.vYqJ());
			return overlapCost + length / context.TYhx() * penalties.GetEdgeLengthPenalty();
		}
	}
}
