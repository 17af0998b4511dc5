/*
 * Prices routed segments by bends: VjNF and bjNT charge each turn as a multiple of penaltyUnit,
 * and SjN0 estimates the bends still needed to reach targetBox, or returns a border penalty near
 * the target instead. FjNU reads the penalty settings, the target box and the resolver's port list
 * from its DlNB provider, and builds the port candidates, side ranges, openSides and sidePorts
 * that the later cost calls read. FjNU must therefore run before those calls, and ajeM clears that
 * state again. Initialize supplies the grid, whose grid.a results refine the Estimate* counts;
 * with no grid they fall back to fixed counts.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class XAo1 : qAoN
	{
		/// <summary>
		/// Side flags are single bits (1, 2, 4, 8), so WjIM can test each one on a port; AnySide is
		/// 255, every bit set.
		/// </summary>
		private const lqzF NorthSide = (lqzF)1;

		private const lqzF SouthSide = (lqzF)2;

		private const lqzF EastSide = (lqzF)4;

		private const lqzF WestSide = (lqzF)8;

		private const lqzF AnySide = (lqzF)255;

		/// <summary>
		/// Values compared with ulb3.Wjg7; CountBends counts Turn as one bend and UTurn or
		/// DoubleTurn as two.
		/// </summary>
		private const Olie UTurn = (Olie)1;

		private const Olie Turn = (Olie)2;

		private const Olie DoubleTurn = (Olie)3;

		private readonly LAsi segmentData;

		/// <summary>
		/// Null when there are no ports or some non-fixed port allows AnySide; otherwise one
		/// PortCandidate per port, tried by MinBendsToPorts.
		/// </summary>
		private Lqf3 portCandidates;

		private wlMu targetBox;

		private zaldaNia.Layout.Router.Polyline.Grid grid;

		private double penaltyUnit;

		private double extraPenalty;

		/// <summary>
		/// Set in FjNU when both resolver port lists hold a port restricted to something other than
		/// AnySide; IsSelfLoopReversal then returns false.
		/// </summary>
		private bool constrainedAtBothEnds;

		/// <summary>
		/// Gates the whole border check in SjN0; the ranges, penalties and side arrays below are
		/// only allocated when it is true.
		/// </summary>
		private bool hasBorderArea;

		/// <summary>
		/// Target bounds widened on each side by the label distance plus that side's inset; xRange
		/// and yRange hold the unwidened bounds.
		/// </summary>
		private vliw outerXRange;

		private vliw outerYRange;

		private vliw xRange;

		private vliw yRange;

		/// <summary>
		/// Indexed by hqSe.xqS2(): a side is open when a non-fixed port maps to it, and sidePorts
		/// collects the fixed ports per side for HasPortInRange.
		/// </summary>
		private bool[] openSides;

		private Lqf3[] sidePorts;

		private double borderPenalty;

		/// <summary>
		/// Min of borderPenalty and 2 * penaltyUnit, e.g. 10 and 3 give 6.
		/// </summary>
		private double reducedBorderPenalty;

		/// <summary>
		/// Precomputes for one port a segment and matching direction per allowed side, so
		/// MinBendsToPorts can try each side separately.
		/// </summary>
		private class PortCandidate
		{
			internal readonly QlMh[] Segments;

			internal readonly hqSe[] Directions;

			private readonly XAo1 owner;

			internal PortCandidate(XAo1 owner, LllN port, FAwc resolver)
			{
				this.owner = owner;
				// Only fixed ports (XjIk) get a resolved location; non-fixed ports use a whole
				// side of the target box.
				fhpl location = port.XjIk ? resolver.a(port, false) : null;
				int count = XAo1.a(port);
				// A count of 0 or 1 yields one entry built from WjI7() and the direction from
				// ijIg().BjIn(), mapped by XAo1.a(int).
				if (count <= 1)
				{
					Segments = new QlMh[]
					{
						CreateSegment(port.WjI7(), port.XjIk, location)
					};
					Directions = new hqSe[]
					{
						XAo1.a((int)port.ijIg().BjIn())
					};
					return;
				}
				Segments = new QlMh[count];
				Directions = new hqSe[count];
				// Count equals the number of set side bits, so filling in the order North, South,
				// East, West exactly fills both arrays.
				int index = 0;
				if (port.WjIM(NorthSide))
				{
					Segments[index] = CreateSegment(NorthSide, port.XjIk, location);
					Directions[index++] = hqSe.nqSg;
				}
				if (port.WjIM(SouthSide))
				{
					Segments[index] = CreateSegment(SouthSide, port.XjIk, location);
					Directions[index++] = hqSe.cqSx;
				}
				if (port.WjIM(EastSide))
				{
					Segments[index] = CreateSegment(EastSide, port.XjIk, location);
					Directions[index++] = hqSe.Left;
				}
				if (port.WjIM(WestSide))
				{
					Segments[index] = CreateSegment(WestSide, port.XjIk, location);
					Directions[index++] = hqSe.Right;
				}
			}

			/// <summary>
			/// Fixed ports give a zero-length QlMh at the port's X or Y, placed at the matching box
			/// edge coordinate; non-fixed ports get the box side from zYlo. A side value other than
			/// the four flags returns null.
			/// </summary>
			private QlMh CreateSegment(lqzF side, bool isFixed, fhpl location)
			{
				if (isFixed)
				{
					if (side == NorthSide)
					{
						return new QlMh(location.X, location.X, owner.targetBox.ojsB(), false);
					}
					if (side == SouthSide)
					{
						return new QlMh(location.X, location.X, owner.targetBox.sjsb(), false);
					}
					if (side == EastSide)
					{
						return new QlMh(location.Y, location.Y, owner.targetBox.rjse(), true);
					}
					if (side == WestSide)
					{
						return new QlMh(location.Y, location.Y, owner.targetBox.Ajs6(), true);
					}
					return null;
				}
				if (side == NorthSide)
				{
					return owner.targetBox.zYlo(wlMu.YlM6.TlM2);
				}
				if (side == SouthSide)
				{
					return owner.targetBox.zYlo(wlMu.YlM6.IlMb);
				}
				if (side == EastSide)
				{
					return owner.targetBox.zYlo(wlMu.YlM6.QlMi);
				}
				if (side == WestSide)
				{
					return owner.targetBox.zYlo(wlMu.YlM6.JlMM);
				}
				return null;
			}
		}

		internal XAo1(LAsi segmentData)
		{
			this.segmentData = segmentData;
		}

		/// <summary>
		/// Calls base first, then drops every per-run reference so a later run cannot see stale
		/// ports, ranges or grid.
		/// </summary>
		protected internal override void ajeM()
		{
			base.ajeM();
			this.portCandidates = null;
			this.targetBox = null;
			this.grid = null;
			this.xRange = null;
			this.yRange = null;
			this.outerXRange = null;
			this.outerYRange = null;
			this.openSides = null;
			this.sidePorts = null;
		}

		protected internal override void Initialize(QlNU factory)
		{
			base.Initialize(factory);
			this.grid = factory.AjcI.mjkI;
		}

		/// <summary>
		/// Reads the bend penalty as penaltyUnit and the adjacent-edges crossing penalty as
		/// extraPenalty, then rebuilds portCandidates and the border data.
		/// </summary>
		protected internal override void FjNU(DlNB provider)
		{
			base.FjNU(provider);
			qAKz layout = provider.NYh0();
			PenaltySettings settings = layout.xj7x;
			this.penaltyUnit = settings.GetBendPenalty();
			this.extraPenalty = settings.GetAdjacentEdgesCrossingPenalty();
			this.targetBox = provider.pYhk();
			this.constrainedAtBothEnds = false;
			FAwc resolver = provider.gYh9().AjkV();
			IList<object> ports;
			if (resolver != null)
			{
				ports = resolver.a(false);
				// Both ends are checked: the list from resolver.a(false) and the one from
				// resolver.a(true).
				if (XAo1.HasSideConstraint(ports) && XAo1.HasSideConstraint(resolver.a(true)))
				{
					this.constrainedAtBothEnds = true;
				}
			}
			else
			{
				ports = null;
			}
			this.portCandidates = null;
			// One non-fixed AnySide port is enough to leave portCandidates null, so SjN0 falls
			// back to the box-based estimates.
			if (ports != null && !mqf8.b<object>(ports))
			{
				bool unconstrained = false;
				IIterator iterator = mqf8.c<object>(ports);
				while (iterator.HasNext())
				{
					LllN port = (LllN)iterator.Next();
					if (!port.XjIk && port.WjI7() == AnySide)
					{
						unconstrained = true;
						break;
					}
				}
				if (!unconstrained)
				{
					this.portCandidates = new Lqf3(ports.Count);
					IIterator candidates = mqf8.c<object>(ports);
					while (candidates.HasNext())
					{
						LllN port = (LllN)candidates.Next();
						this.portCandidates.Add(new PortCandidate(this, port, resolver));
					}
				}
			}
			LqyC graph = provider.XjNv().XjKM;
			YlMA target = provider.gYh9().Target;
			// Insets come from Wlql.xlqR only when the target's tYlv() is an rAp6; otherwise
			// Wlql.Alqj is used.
			Wlql insets = (target.tYlv() is rAp6) ? Wlql.xlqR(graph, (rAp6)target.tYlv()) : Wlql.Alqj;
			double labelDistance = layout.ajN4();
			// Needs a positive monotony-violation penalty and either a positive label distance or
			// insets that differ from Wlql.Alqj.
			this.hasBorderArea = (settings.GetMonotonyViolationPenalty() > 0.0 && (labelDistance > 0.0 || !Wlql.Alqj.Equals(insets)));
			if (this.hasBorderArea)
			{
				vAxE bounds = target.hj80();
				this.xRange = new vliw(bounds.X, bounds.X + bounds.Width);
				this.yRange = new vliw(bounds.Y, bounds.Y + bounds.Height);
				// Example: bounds.X 100, Width 50, labelDistance 5, plqu 2, ilqO 3 give an outer X
				// range of 93 to 158.
				this.outerXRange = new vliw(bounds.X - labelDistance - insets.plqu, bounds.X + bounds.Width + labelDistance + insets.ilqO);
				this.outerYRange = new vliw(bounds.Y - labelDistance - insets.ilqY, bounds.Y + bounds.Height + labelDistance + insets.Mlq3);
				this.borderPenalty = settings.GetMonotonyViolationPenalty();
				this.reducedBorderPenalty = Math.Min(this.borderPenalty, 2.0 * this.penaltyUnit);
				this.openSides = new bool[4];
				this.sidePorts = new Lqf3[4];
				// Without ports every side counts as open.
				if (ports == null || mqf8.b<object>(ports))
				{
					Mqfm.a(this.openSides, true);
					return;
				}
				IIterator iterator = mqf8.c<object>(ports);
				while (iterator.HasNext())
				{
					LllN port = (LllN)iterator.Next();
					// A single AnySide port opens all four sides and stops the scan, leaving
					// sidePorts partly filled.
					if (port.WjI7() == AnySide)
					{
						Mqfm.a(this.openSides, true);
						return;
					}
					// ToDirection returns null for values other than the four single side flags;
					// such ports are skipped.
					hqSe direction = XAo1.ToDirection(port.WjI7());
					if (direction != null)
					{
						if (!port.XjIk)
						{
							this.openSides[direction.xqS2()] = true;
						}
						else
						{
							Lqf3 fixedPorts = this.sidePorts[direction.xqS2()];
							if (fixedPorts == null)
							{
								fixedPorts = new Lqf3(4);
								this.sidePorts[direction.xqS2()] = fixedPorts;
							}
							fixedPorts.Add(port);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds the cost of turning from segment's direction into bends[0]'s direction; a zero
		/// penaltyUnit or a null direction adds nothing.
		/// </summary>
		internal override void VjNF(JleK segment, wlMu box, QlMh[] channels, ulb3[] bends, double[] costs, double[] extraCosts)
		{
			if (this.penaltyUnit == 0.0)
			{
				return;
			}
			hqSe direction = segment.VYAw();
			if (direction == null)
			{
				return;
			}
			hqSe bendDirection = bends[0].WYqC();
			// No turn: the base class handles the straight case.
			if (direction == bendDirection)
			{
				base.VjNF(segment, box, channels, bends, costs, extraCosts);
				return;
			}
			// Factor 2 when the bend goes in direction.HqSk, otherwise 1; with penaltyUnit 3 that
			// is 6 or 3, plus extraPenalty for a self-loop reversal.
			double factor = (direction.HqSk == bendDirection) ? 2.0 : 1.0;
			double penalty = factor * this.penaltyUnit;
			if (this.IsSelfLoopReversal(segment, box, bends[0]))
			{
				penalty += this.extraPenalty;
			}
			if (penalty > 0.0)
			{
				Mqfm.b(costs, penalty);
			}
		}

		/// <summary>
		/// Applies only when gYh9().Xj78 equals Target, the ends are not both side-constrained, and
		/// HjNB.yYhN(box) holds.
		/// </summary>
		private bool IsSelfLoopReversal(JleK segment, wlMu box, ulb3 bend)
		{
			if (this.HjNB.gYh9().Xj78 != this.HjNB.gYh9().Target)
			{
				return false;
			}
			if (this.constrainedAtBothEnds)
			{
				return false;
			}
			if (!this.HjNB.yYhN(box))
			{
				return false;
			}
			JleK current = segment;
			JleK previous = null;
			// Walks sYAs links to the end of the chain; previous ends as the element just before
			// the last one, and stays null when segment has no sYAs.
			while (current.sYAs() != null)
			{
				previous = current;
				current = current.sYAs();
			}
			if (previous == null)
			{
				return false;
			}
			QlMh bendChannel = bend.vYqJ();
			QlMh previousChannel = previous.PYA8();
			// The bend must lie on a channel of the same orientation (CYV2) as previous, at zYli
			// distance below 1E-06, and turn into previous's HqSk direction.
			if (previousChannel.CYV2 != bendChannel.CYV2)
			{
				return false;
			}
			if (!(previousChannel.zYli(bendChannel) < 1E-06))
			{
				return false;
			}
			return bend.WYqC() == previous.VYAw().HqSk;
		}

		protected override double bjNT(JleK segment, wlMu box, QlMh channel, ulb3 bend, double cost)
		{
			// Only UTurn costs here, at 2 * penaltyUnit; any other kind costs 0 before the
			// reversal surcharge.
			double factor = (bend.Wjg7 == UTurn) ? 2.0 : 0.0;
			double penalty = factor * this.penaltyUnit;
			if (this.IsSelfLoopReversal(segment, box, bend))
			{
				penalty += this.extraPenalty;
			}
			return penalty;
		}

		/// <summary>
		/// Checks the border first, so a positive border penalty replaces the bend estimate
		/// entirely.
		/// </summary>
		protected internal override double SjN0(JleK segment)
		{
			bool skip = this.HjNB.yYhN(segment.HYAt);
			if (this.IsNearBorder(segment, skip))
			{
				vliw range = segment.VYAw().Horizontal ? this.yRange : this.xRange;
				vliw overlap = vliw.YliZ(segment.PYA8().wYlE, range);
				bool hasPort = false;
				if (overlap != null && overlap.lj5o > 0.0 && this.HasPortInRange(segment, overlap))
				{
					hasPort = true;
				}
				if (!hasPort)
				{
					double penalty = this.GetBorderPenalty(segment, range, overlap);
					if (penalty > 0.0)
					{
						return penalty;
					}
				}
			}
			if (this.penaltyUnit == 0.0)
			{
				return 0.0;
			}
			// Segments flagged by segmentData.c cost a flat 2 * penaltyUnit.
			if (this.segmentData != null && this.segmentData.c(segment))
			{
				return 2.0 * this.penaltyUnit;
			}
			if (skip)
			{
				return 0.0;
			}
			int bends;
			bool targetBehind = e(segment, this.targetBox);
			bool targetAligned = d(segment, this.targetBox);
			if (this.portCandidates != null)
			{
				// The initial value (2 behind, 1 beside, 0 aligned) is the limit at which
				// MinBendsToPorts may stop early.
				bends = targetBehind ? 2 : (!targetAligned ? 1 : 0);
				bends = this.MinBendsToPorts(segment, bends);
			}
			else if (targetBehind)
			{
				bends = (this.grid == null) ? 2 : this.EstimateBendsWhenBehind(segment, this.targetBox);
			}
			else if (targetAligned)
			{
				bends = (this.grid == null) ? 0 : this.EstimateBendsWhenAligned(segment, this.targetBox);
			}
			else
			{
				bends = (this.grid == null) ? 1 : this.EstimateBendsWhenBeside(segment, this.targetBox);
			}
			double extra = 0.0;
			// When Xj78 equals Target, a nonzero estimate is raised to 3 - existingBends; e.g.
			// bends 1 with no existing bends becomes 3. A zero estimate with fewer than 3 existing
			// bends instead adds min(extraPenalty, 2 * penaltyUnit).
			if (this.HjNB.gYh9().Xj78 == this.HjNB.gYh9().Target)
			{
				int existingBends = XAo1.CountBends(segment);
				if (bends != 0)
				{
					bends = Math.Max(bends, 3 - existingBends);
				}
				else if (existingBends < 3)
				{
					extra = Math.Min(this.extraPenalty, 2.0 * this.penaltyUnit);
				}
			}
			// Example: bends 2, penaltyUnit 3, extra 0 returns 6.
			return extra + bends * this.penaltyUnit;
		}

		/// <summary>
		/// True only with border data set up, skip false, Ljkj() false, FjkG() true, a segment not
		/// past the target range, and a channel overlapping the outer range.
		/// </summary>
		private bool IsNearBorder(JleK segment, bool skip)
		{
			iACM context = this.HjNB.gYh9();
			if (this.hasBorderArea && !skip && !context.Ljkj() && context.FjkG() && this.IsBeforeRangeEnd(segment))
			{
				return this.OverlapsOuterRange(segment);
			}
			return false;
		}

		/// <summary>
		/// Starts from borderPenalty when the channel overlaps the target range and sits in the
		/// outer range of a side with fixed ports, else 0. Passing beyond the range on a side that
		/// is open or has ports sets reducedBorderPenalty instead, even when the start was 0.
		/// </summary>
		private double GetBorderPenalty(JleK segment, vliw range, vliw overlap)
		{
			hqSe direction = segment.VYAw();
			QlMh channel = segment.PYA8();
			double penalty = 0.0;
			if (overlap != null && overlap.lj5o > 0.0 && this.IsInOuterRangeWithPorts(segment))
			{
				penalty = this.borderPenalty;
			}
			// Right and cqSx are the directions whose coordinates grow; they decide which range
			// end lies ahead (UqSi side) and which behind (iqSN side).
			bool increasing = direction == hqSe.Right || direction == hqSe.cqSx;
			bool beforeStart = channel.fYlu() < range.fYlu();
			bool afterEnd = channel.BYlO() > range.BYlO();
			if (increasing ? beforeStart : afterEnd)
			{
				int side = direction.UqSi.xqS2();
				if (this.openSides[side] || this.sidePorts[side] != null)
				{
					penalty = this.reducedBorderPenalty;
				}
			}
			if (increasing ? afterEnd : beforeStart)
			{
				int side = direction.iqSN.xqS2();
				if (this.openSides[side] || this.sidePorts[side] != null)
				{
					penalty = this.reducedBorderPenalty;
				}
			}
			return penalty;
		}

		/// <summary>
		/// For Right and nqSg the segment's NjDB must not exceed the range end; for other
		/// directions it must not be below the range start.
		/// </summary>
		private bool IsBeforeRangeEnd(JleK segment)
		{
			hqSe direction = segment.VYAw();
			vliw range;
			if (direction.Horizontal)
			{
				range = this.xRange;
			}
			else
			{
				range = this.yRange;
			}
			if (direction == hqSe.Right || direction == hqSe.nqSg)
			{
				return segment.PYA8().NjDB <= range.BYlO();
			}
			return segment.PYA8().NjDB >= range.fYlu();
		}

		private bool OverlapsOuterRange(JleK segment)
		{
			vliw range;
			if (!segment.VYAw().Horizontal)
			{
				range = this.outerXRange;
			}
			else
			{
				range = this.outerYRange;
			}
			return segment.PYA8().wYlE.jYl9(range, 1E-06);
		}

		/// <summary>
		/// True for an open side, or when a fixed port on the segment's side has its X (vertical
		/// segment) or Y (otherwise) inside range. Port locations are resolved again on each call.
		/// </summary>
		private bool HasPortInRange(JleK segment, vliw range)
		{
			int side = segment.VYAw().xqS2();
			if (this.openSides[side])
			{
				return true;
			}
			Lqf3 fixedPorts = this.sidePorts[side];
			if (fixedPorts != null)
			{
				FAwc resolver = this.HjNB.gYh9().AjkV();
				int index = 0;
				while (index < fixedPorts.Count)
				{
					LllN port = (LllN)fixedPorts[index];
					fhpl location = resolver.a(port, false);
					double value = (segment.VYAw().Vertical ? location.X : location.Y);
					if (range.SjbO(value))
					{
						return true;
					}
					index++;
				}
			}
			return false;
		}

		private bool IsInOuterRangeWithPorts(JleK segment)
		{
			int side = segment.VYAw().xqS2();
			if (this.sidePorts[side] == null)
			{
				return false;
			}
			vliw range;
			if (!segment.VYAw().Horizontal)
			{
				range = this.outerYRange;
			}
			else
			{
				range = this.outerXRange;
			}
			return range.SjbO(segment.PYA8().NjDB);
		}

		/// <summary>
		/// Note the crossed mapping: EastSide gives hqSe.Left and WestSide gives hqSe.Right, the
		/// same pairing PortCandidate uses.
		/// </summary>
		private static hqSe ToDirection(lqzF side)
		{
			if (side == NorthSide)
			{
				return hqSe.nqSg;
			}
			if (side == EastSide)
			{
				return hqSe.Left;
			}
			if (side == SouthSide)
			{
				return hqSe.cqSx;
			}
			if (side == WestSide)
			{
				return hqSe.Right;
			}
			return null;
		}

		/// <summary>
		/// Compares box edges with the segment's HYAt along its direction; any direction other than
		/// Right, Left or cqSx uses the last test. SjN0 prices a true result as 2 bends.
		/// </summary>
		internal static bool e(JleK segment, wlMu box)
		{
			hqSe direction = segment.VYAw();
			wlMu geometry = segment.HYAt;
			if (direction == hqSe.Right)
			{
				return box.rjse() <= geometry.Ajs6();
			}
			if (direction == hqSe.Left)
			{
				return geometry.rjse() <= box.Ajs6();
			}
			if (direction == hqSe.cqSx)
			{
				return geometry.sjsb() <= box.ojsB();
			}
			return box.sjsb() <= geometry.ojsB();
		}

		internal static bool d(JleK segment, wlMu box)
		{
			double low;
			double high;
			if (segment.VYAw().Horizontal)
			{
				low = box.ojsB();
				high = box.sjsb();
			}
			else
			{
				low = box.Ajs6();
				high = box.rjse();
			}
			// Requires overlap by more than the tolerance at each end: with box 10..20, a channel
			// 19.95..30 fails since 19.95 + 0.1 > 20.
			double tolerance = 0.1;
			return segment.PYA8().fYlu() + tolerance <= high && segment.PYA8().BYlO() - tolerance >= low;
		}

		/// <summary>
		/// Returns 3 when grid.a is false for the far box side and true for the cross side,
		/// otherwise 2.
		/// </summary>
		private int EstimateBendsWhenBehind(JleK segment, wlMu box)
		{
			hqSe direction = segment.VYAw();
			QlMh farSide = this.GetFarSide(box, direction);
			QlMh crossSide = this.GetCrossSide(box, direction);
			if (!this.grid.a(farSide) && this.grid.a(crossSide))
			{
				return 3;
			}
			return 2;
		}

		private int EstimateBendsWhenAligned(JleK segment, wlMu box)
		{
			hqSe direction = segment.VYAw();
			QlMh facingSide = this.GetFacingSide(box, direction);
			QlMh crossSide = this.GetCrossSide(box, direction);
			QlMh channel = segment.PYA8();
			// A true grid.a on the tlMR(channel, facingSide) segment means 0 bends; the connector
			// runs perpendicular from the channel's position to the facing side's position.
			QlMh approach = QlMh.tlMR(channel, facingSide);
			QlMh connector = new QlMh(channel.NjDB, facingSide.NjDB, 0.0, !channel.CYV2);
			if (this.grid.a(approach))
			{
				return 0;
			}
			bool facingBlocked = this.grid.a(facingSide);
			bool crossBlocked = this.grid.a(crossSide);
			bool channelBlocked = this.grid.a(channel);
			bool connectorBlocked = this.grid.a(connector);
			if (channelBlocked)
			{
				if (crossBlocked)
				{
					return 1;
				}
				return facingBlocked ? 2 : 1;
			}
			if (!channel.jYl9(facingSide))
			{
				if (!crossBlocked && facingBlocked && connectorBlocked)
				{
					return 2;
				}
				return 1;
			}
			if (!facingBlocked && !crossBlocked)
			{
				return 0;
			}
			if (!connectorBlocked)
			{
				return 0;
			}
			return facingBlocked ? 2 : 3;
		}

		/// <summary>
		/// Builds a segment along the cross side from the channel position to its far end in the
		/// travel direction; 2 bends when grid.a is false for it and true for the far side, else 1.
		/// </summary>
		private int EstimateBendsWhenBeside(JleK segment, wlMu box)
		{
			hqSe direction = segment.VYAw();
			QlMh farSide = this.GetFarSide(box, direction);
			QlMh crossSide = this.GetCrossSide(box, direction);
			double position = segment.PYA8().NjDB;
			double bound;
			if (direction == hqSe.Right || direction == hqSe.nqSg)
			{
				bound = crossSide.BYlO();
			}
			else
			{
				bound = crossSide.fYlu();
			}
			QlMh approach = new QlMh(position, bound, crossSide.NjDB, crossSide.CYV2);
			if (!this.grid.a(approach) && this.grid.a(farSide))
			{
				return 2;
			}
			return 1;
		}

		/// <summary>
		/// Null or any direction outside the four handled ones throws ArgumentException, as in
		/// GetFarSide and GetCrossSide.
		/// </summary>
		private QlMh GetFacingSide(wlMu box, hqSe direction)
		{
			if (direction == hqSe.Right)
			{
				return box.zYlo(wlMu.YlM6.JlMM);
			}
			if (direction == hqSe.Left)
			{
				return box.zYlo(wlMu.YlM6.QlMi);
			}
			if (direction == hqSe.nqSg)
			{
				return box.zYlo(wlMu.YlM6.TlM2);
			}
			if (direction == hqSe.cqSx)
			{
				return box.zYlo(wlMu.YlM6.IlMb);
			}
			string text = "Unknown direction: ";
			string str = (direction != null) ? direction.ToString() : null;
			throw new ArgumentException(text + str);
		}

		private QlMh GetFarSide(wlMu box, hqSe direction)
		{
			if (direction == hqSe.Right)
			{
				return box.zYlo(wlMu.YlM6.QlMi);
			}
			if (direction == hqSe.Left)
			{
				return box.zYlo(wlMu.YlM6.JlMM);
			}
			if (direction == hqSe.nqSg)
			{
				return box.zYlo(wlMu.YlM6.IlMb);
			}
			if (direction == hqSe.cqSx)
			{
				return box.zYlo(wlMu.YlM6.TlM2);
			}
			string text = "Unknown direction: ";
			string str = (direction != null) ? direction.ToString() : null;
			throw new ArgumentException(text + str);
		}

		/// <summary>
		/// Right and Left share the TlM2 side; nqSg and cqSx share JlMM.
		/// </summary>
		private QlMh GetCrossSide(wlMu box, hqSe direction)
		{
			if (direction == hqSe.Right || direction == hqSe.Left)
			{
				return box.zYlo(wlMu.YlM6.TlM2);
			}
			if (direction == hqSe.nqSg || direction == hqSe.cqSx)
			{
				return box.zYlo(wlMu.YlM6.JlMM);
			}
			string text = "Unknown direction: ";
			string str = (direction != null) ? direction.ToString() : null;
			throw new ArgumentException(text + str);
		}

		/// <summary>
		/// Returns the first per-side estimate at or below limit; an empty candidate list returns
		/// limit unchanged.
		/// </summary>
		private int MinBendsToPorts(JleK segment, int limit)
		{
			int bends = int.MaxValue;
			if (this.portCandidates == null || this.portCandidates.rr())
			{
				return limit;
			}
			IIterator iterator = this.portCandidates.ri();
			while (iterator.HasNext())
			{
				PortCandidate candidate = (PortCandidate)iterator.Next();
				int index = 0;
				while (index < candidate.Segments.Length)
				{
					bends = Math.Min(bends, this.EstimateBendsToPort(segment, candidate.Segments[index], candidate.Directions[index]));
					if (bends <= limit)
					{
						return bends;
					}
					index++;
				}
			}
			return bends;
		}

		/// <summary>
		/// Same direction: 4 if the port is behind, 0 if overlapping (tolerance 0.1 for
		/// non-degenerate ports) unless the grid check yields 2, else 2. Opposite direction: 4 or 2
		/// by the box side. Perpendicular: 1, or 3 when a detour or approach is needed.
		/// </summary>
		private int EstimateBendsToPort(JleK segment, QlMh port, hqSe portDirection)
		{
			QlMh channel = segment.PYA8();
			hqSe direction = segment.VYAw();
			if (direction == portDirection)
			{
				if (!XAo1.IsAhead(channel.NjDB, port.NjDB, direction))
				{
					return 4;
				}
				if (channel.vjxN(port, (port.lj5o > 0.0) ? 0.1 : 0.0))
				{
					if (port.lj5o > 0.0 && this.grid != null && !this.grid.a(QlMh.tlMR(channel, port)))
					{
						if (this.grid.a(channel) || this.grid.a(port))
						{
							return 2;
						}
					}
					return 0;
				}
				return 2;
			}
			if (direction.HqSk == portDirection)
			{
				QlMh side = this.targetBox.zYlo(wlMu.YlM6.ElMv(portDirection));
				return (XAo1.IsAhead(channel.NjDB, side.NjDB, direction) && channel.jYl9(side)) ? 4 : 2;
			}
			bool needsDetour = (XAo1.IsAhead(port.NjDB, channel.fYlu(), portDirection) && XAo1.IsAhead(port.NjDB, channel.BYlO(), portDirection)) || (this.grid != null && this.IsDetourBlocked(channel, port, portDirection));
			bool needsApproach = (!XAo1.IsAhead(channel.NjDB, port.fYlu(), direction) && !XAo1.IsAhead(channel.NjDB, port.BYlO(), direction)) || (this.grid != null && this.IsApproachBlocked(channel, port, direction));
			if (!(needsDetour | needsApproach))
			{
				return 1;
			}
			return 3;
		}

		/// <summary>
		/// Only applies when the port position lies within the channel's range; connectors from
		/// both channel ends to the port position are ordered by direction. A true grid.a on the
		/// first means false; otherwise the second decides.
		/// </summary>
		private bool IsDetourBlocked(QlMh channel, QlMh port, hqSe direction)
		{
			if (!channel.wYlE.SjbO(port.NjDB))
			{
				return false;
			}
			QlMh first;
			QlMh second;
			if (direction == hqSe.Right || direction == hqSe.nqSg)
			{
				first = new QlMh(channel.fYlu(), port.NjDB, 0.0, channel.CYV2);
				second = new QlMh(channel.BYlO(), port.NjDB, 0.0, channel.CYV2);
			}
			else
			{
				first = new QlMh(channel.BYlO(), port.NjDB, 0.0, channel.CYV2);
				second = new QlMh(channel.fYlu(), port.NjDB, 0.0, channel.CYV2);
			}
			if (this.grid.a(first))
			{
				return false;
			}
			return this.grid.a(second);
		}

		private static bool HasSideConstraint(IList<object> ports)
		{
			if (ports == null || mqf8.b<object>(ports))
			{
				return false;
			}
			IIterator iterator = mqf8.c<object>(ports);
			while (iterator.HasNext())
			{
				if (((LllN)iterator.Next()).WjI7() != AnySide)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Walks sYAs links, reading each sYV3 bend and stopping at a null bend; e.g. a Turn then a
		/// UTurn count 3.
		/// </summary>
		private static int CountBends(JleK segment)
		{
			int count = 0;
			JleK current = segment;
			while (current.sYAs() != null)
			{
				ulb3 bend = current.sYV3();
				if (bend == null)
				{
					break;
				}
				current = current.sYAs();
				Olie kind = bend.Wjg7;
				if (kind == Turn)
				{
					count++;
				}
				else if (kind == UTurn || kind == DoubleTurn)
				{
					count += 2;
				}
			}
			return count;
		}

		private bool IsApproachBlocked(QlMh channel, QlMh port, hqSe direction)
		{
			if (!port.wYlE.SjbO(channel.NjDB))
			{
				return false;
			}
			QlMh first;
			QlMh second;
			if (direction == hqSe.Right || direction == hqSe.nqSg)
			{
				first = new QlMh(port.BYlO(), channel.NjDB, 0.0, port.CYV2);
				second = new QlMh(port.fYlu(), channel.NjDB, 0.0, port.CYV2);
			}
			else
			{
				first = new QlMh(port.fYlu(), channel.NjDB, 0.0, port.CYV2);
				second = new QlMh(port.BYlO(), channel.NjDB, 0.0, port.CYV2);
			}
			if (this.grid.a(first))
			{
				return false;
			}
			return this.grid.a(second);
		}

		/// <summary>
		/// Inclusive comparison: equal coordinates count as ahead in every direction.
		/// </summary>
		private static bool IsAhead(double from, double to, hqSe direction)
		{
			if (hqSe.Right == direction || hqSe.nqSg == direction)
			{
				return to >= from;
			}
			return to <= from;
		}

		/// <summary>
		/// Side value 4 gives Left, 2 cqSx, 8 Right; 1 and any other value give nqSg.
		/// </summary>
		internal static hqSe a(int side)
		{
			switch (side)
			{
			case 4:
				return hqSe.Left;
			case 2:
				return hqSe.cqSx;
			case 8:
				return hqSe.Right;
			default:
				return hqSe.nqSg;
			}
		}

		/// <summary>
		/// Counts the set side bits of a port; an AnySide port counts as 4.
		/// </summary>
		internal static int a(LllN port)
		{
			if (port.WjI7() != AnySide)
			{
				int count = 0;
				if (port.WjIM(NorthSide))
				{
					count++;
				}
				if (port.WjIM(SouthSide))
				{
					count++;
				}
				if (port.WjIM(EastSide))
				{
					count++;
				}
				if (port.WjIM(WestSide))
				{
					count++;
				}
				return count;
			}
			return 4;
		}
	}
}
