/*
 * Two cost stages derived from qAoN that price candidate intervals while a segment is extended.
 * PortSideCostStage does its work in VjNF: it fills per-candidate arrays for the target side,
 * source side, path and entry, then resets a counter. The following base.VjNF call leads to bjNT
 * calls, and each bjNT call reads the next index of those arrays. SjN0 stores per-segment history
 * in nle4, uleQ and hlez, which later VjNF and CalculatePathCosts calls read and gjNd clears.
 * NodeProximityCostStage builds ranges around the Xj78 rectangle in FjNU and charges violationCost
 * in bjNT when a candidate comes too close at the source or the target.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class PortSideCostStage : qAoN
	{
		/// <summary>
		/// Charged once for each candidate that fails the side check; when it is not positive, the
		/// stage stays disabled.
		/// </summary>
		private double violationCost;

		/// <summary>
		/// Holds one value: the cost of the current segment's source-side interval, added in bjNT
		/// for states 1 and 3.
		/// </summary>
		private double[] entryCosts;

		private double[] sourceCosts;

		private double[] targetCosts;

		/// <summary>
		/// Set by MarkPartitionCrossings; passed to the side checks and used to drop candidates
		/// from the path-cost pass.
		/// </summary>
		private bool[] excludedCandidates;

		/// <summary>
		/// bjNT takes the value at this index and then increments it, so the k-th call after VjNF
		/// reads slot k.
		/// </summary>
		private int candidateIndex;

		/// <summary>
		/// When false, SjN0 records no history and VjNF passes null segment lists to the side
		/// checks.
		/// </summary>
		private bool useSegmentHistory = true;

		private double[] pathCosts;

		private Lqf3 openIntervals;

		/// <summary>
		/// openIndices[k] is the position in intervals of openIntervals[k], used to scatter results
		/// back.
		/// </summary>
		private int[] openIndices;

		private double[] accumulatedCosts;

		private double[] segmentCosts;

		private bool enabled;

		private QlMh[] singleInterval;

		private lqaY combinedSegments;

		/// <summary>
		/// Arrays stored at the index equal to their length, created on first request by
		/// GetIntervalArray.
		/// </summary>
		private lqaY intervalArrayCache;

		public virtual bool UseSegmentHistory
		{
			get { return useSegmentHistory; }
			set { useSegmentHistory = value; }
		}

		protected internal override void Initialize(QlNU context)
		{
			base.Initialize(context);
			// Start capacity is 15. VjNF grows these buffers when more candidates arrive;
			// entryCosts and singleInterval always hold one slot.
			pathCosts = new double[15];
			entryCosts = new double[1];
			sourceCosts = new double[15];
			targetCosts = new double[15];
			excludedCandidates = new bool[15];
			singleInterval = new QlMh[1];
			combinedSegments = new lqaY(15);
			openIntervals = new Lqf3(15);
			openIndices = new int[15];
			accumulatedCosts = new double[15];
			segmentCosts = new double[15];
			intervalArrayCache = new lqaY(15);
		}

		protected internal override void FjNU(DlNB context)
		{
			base.FjNU(context);

			qAKz routingParameters = context.NYh0();
			violationCost = routingParameters.xj7x.GetBendsInNodeToEdgeDistancePenalty();
			bool flag = XjNv().AjcI.mjkI != null;
			
			// Example: violationCost 0 disables the stage even when mjkI is set; a positive cost
			// also needs KjNz() > 0 or mjkI present.
			enabled = violationCost > 0.0 && (routingParameters.KjNz() > 0.0 || flag);			
		}

		protected internal override void ajeM()
		{
			base.ajeM();
			// After this the buffers are null, so Initialize must run again before the next VjNF.
			pathCosts = null;
			entryCosts = null;
			sourceCosts = null;
			targetCosts = null;
			excludedCandidates = null;
			singleInterval = null;
			combinedSegments = null;
			openIntervals = null;
			openIndices = null;
			accumulatedCosts = null;
			segmentCosts = null;
			intervalArrayCache = null;
		}

		internal override void VjNF(JleK segment, wlMu target, QlMh[] intervals, ulb3[] entrances, double[] costs, double[] limits)
		{
			// When skipped, base.VjNF is not called either, so bjNT is not reached through this
			// call.
			if (enabled && segment.VYAw() != null)
			{
				if(intervals.Length > sourceCosts.Length)
				{
					// Growth example: capacity 15 and 20 intervals gives 25; capacity 15 and 40
					// intervals gives 40. Fresh arrays are already false, so only the reuse path
					// has to clear excludedCandidates.
					int num = System.Math.Max(sourceCosts.Length + 10, intervals.Length);
					sourceCosts = new double[num];
					targetCosts = new double[num];
					excludedCandidates = new bool[num];
					pathCosts = new double[num];
					openIntervals = new Lqf3(num);
					openIndices = new int[num];
					accumulatedCosts = new double[num];
					segmentCosts = new double[num];
				}
				else
					Mqfm.a(excludedCandidates, false);

				lqaY sourcePortSegments = null;
				lqaY targetPortSegments = null;
				if (useSegmentHistory && segment.nle4 != null)
				{
					// History lists are looked up by port owner in the uleQ map of the segment's
					// last change point, nle4.
					sourcePortSegments = (lqaY)segment.nle4.uleQ[segment.HYAt];
					targetPortSegments = (lqaY)segment.nle4.uleQ[target];
				}

				wlMu sourcePortOwner = segment.HYAt;
				// The state of the first entrance alone decides which costs are prepared for the
				// whole call.
				sbyte portCandidateState = (sbyte)entrances[0].Wjg7;
				MarkPartitionCrossings(segment, target, intervals, entrances, excludedCandidates);
				if (portCandidateState == 0 || portCandidateState == 1)
					CalculatePathCosts(segment, intervals, entrances, excludedCandidates, pathCosts);
				if (portCandidateState != 2)
				{
					// The side interval is picked using the orientation of intervals[0] and is
					// priced without an exclusion mask.
					singleInterval[0] = GetSideInterval(sourcePortOwner, intervals[0].CYV2);
					CalculateSideCosts(sourcePortOwner, singleInterval, sourcePortSegments, null, entryCosts);
				}

				if(portCandidateState == 3)
				{
					// For state 3 the source history is copied into a reused list and the
					// segment's own PYA8() is appended, so the stored history list stays
					// unchanged.
					combinedSegments.b();
					if(sourcePortSegments != null)
					{
						int count = sourcePortSegments.a();
						for(int i = 0; i < count; ++i)
							combinedSegments.a(sourcePortSegments.b(i));
					}
					combinedSegments.a(segment.PYA8());
					sourcePortSegments = combinedSegments;
				}

				CalculateSideCosts(sourcePortOwner, intervals, sourcePortSegments, excludedCandidates, sourceCosts);
				CalculateSideCosts(target, intervals, targetPortSegments, excludedCandidates, targetCosts);
				// Must be reset before the base call, because bjNT indexes every cost array by
				// this counter.
				candidateIndex = 0;
				base.VjNF(segment, target, intervals, entrances, costs, limits);
			}
		}

		/// <summary>
		/// Only sets flags and never clears them, so the caller must clear the array first. The
		/// first pass covers only state-0 entries on segments where LYVG() is false; the second
		/// pass covers every interval and ORs its result in.
		/// </summary>
		private void MarkPartitionCrossings(JleK segment, wlMu target, QlMh[] intervals, ulb3[] entrances, bool[] excluded)
		{
			FAwc partitionHandler = HjNB.gYh9().AjkV();
			if (!segment.LYVG() && partitionHandler.b(true).Count > 0)
			{
				for(int i = 0; i < intervals.Length; ++i)
				{
					if((sbyte)entrances[i].Wjg7 == 0)
					{
						int count = partitionHandler.b(partitionHandler.a(segment.HYAt, target, intervals[i], true)).Count;
						excluded[i] = count > 0;
					}
				}
			}
			if(partitionHandler.b(false).Count > 0)
			{
				for(int i = 0; i < intervals.Length; ++i)
				{
					int count = partitionHandler.b(partitionHandler.a(segment.HYAt, target, intervals[i], false)).Count;
					excluded[i] |= count > 0;
				}
			}
		}

		/// <summary>
		/// Prices each open candidate relative to the current interval. Open means state 0, not
		/// excluded, and lj5o below the current PYA8().lj5o. Candidates that are not open keep cost
		/// 0.
		/// </summary>
		private void CalculatePathCosts(JleK segment, QlMh[] intervals, ulb3[] entrances, bool[] excluded, double[] costs)
		{
			openIntervals.Clear();
			Mqfm.b(costs, 0.0);
			double num = segment.PYA8().lj5o;
			for (int i = 0; i < intervals.Length; i++)
			{
				if ((sbyte)entrances[i].Wjg7 == 0 && num > intervals[i].lj5o && !excluded[i])
				{
					openIndices[openIntervals.Count] = i;
					openIntervals.Add(intervals[i]);
				}
			}
			if (openIntervals.rr())
			{
				return;
			}
			int count = openIntervals.Count;
			// One slot more than the open count; the last slot holds the current segment's
			// interval as the reference.
			int num2 = count + 1;
			if (segmentCosts.Length < num2 || accumulatedCosts.Length < num2)
			{
				segmentCosts = new double[num2];
				accumulatedCosts = new double[num2];
			}
			Mqfm.b(accumulatedCosts, 0.0);
			// The array is used at its exact size, because CalculateSideCosts loops over
			// intervals.Length.
			QlMh[] array = GetIntervalArray(num2);
			for (int j = 0; j < count; j++)
			{
				array[j] = (QlMh)openIntervals[j];
			}
			array[count] = segment.PYA8();
			JleK current = segment;
			ulb3 entrance = current.sYV3();
			while (entrance != null)
			{
				Mqfm.b(segmentCosts, 0.0);
				// Walks back through earlier segments, each with its own history list hlez.
				// Example with count 2: segmentCosts [0, v, v] makes the reference v, so candidate
				// 0 gains -v and candidate 1 gains 0. Results can be negative.
				CalculateSideCosts(entrance.HYAt, array, current.hlez, null, segmentCosts);
				double num3 = segmentCosts[count];
				for (int k = 0; k < num2; k++)
				{
					accumulatedCosts[k] = accumulatedCosts[k] - num3 + segmentCosts[k];
				}
				// The entrance with a nonzero state is still counted; the walk stops after it.
				if ((sbyte)entrance.Wjg7 != 0)
				{
					break;
				}
				current = current.sYAs();
				entrance = current.sYV3();
			}
			for (int l = 0; l < count; l++)
			{
				costs[openIndices[l]] = accumulatedCosts[l];
			}
		}

		protected override double bjNT(JleK segment, wlMu owner, QlMh interval, ulb3 entrance, double maxCost)
		{
			int index = candidateIndex++;
			double num = targetCosts[index];
			// If the target cost alone is above maxCost, it is returned without the source parts.
			// For states outside 0–3 only the target cost counts.
			if (!(num > maxCost))
			{
				switch ((sbyte)entrance.Wjg7)
				{
				case 0:
					num += pathCosts[index];
					break;
				case 2:
					num += sourceCosts[index];
					break;
				case 1:
				case 3:
					num += sourceCosts[index];
					num += entryCosts[0];
					break;
				}
			}
			return num;
		}

		/// <summary>
		/// Writes 0 for each interval the sides check accepts and violationCost for the rest. costs
		/// must be at least intervals.Length long; the overload with history is used only for a
		/// non-empty list.
		/// </summary>
		protected virtual void CalculateSideCosts(wlMu owner, QlMh[] intervals, lqaY segments, bool[] excluded, double[] costs)
		{
			MAXY sides;

			sides = owner.sYlc();
			
			bool[] array2;
			if (segments == null || segments.d())
				array2 = sides.a(intervals, excluded);
			else
				array2 = sides.a(intervals, excluded, segments);

			double[] array = costs;
			for(int num = 0; num < intervals.Length; ++num)
			{
				double num3;
				if (array2[num])
				{
					num3 = 0.0;
				}
				else
				{
					num3 = violationCost;
				}
				var num2 = num;
				array[num2] = num3;
			}

		}

		/// <summary>
		/// Always returns 0 and works only through side effects. For states 0 and 1 the segment
		/// shares its predecessor's change point. For other states it becomes a new change point
		/// with its own map.
		/// </summary>
		protected internal override double SjN0(JleK segment)
		{
			if (enabled && useSegmentHistory && segment.sYV3() != null)
			{
				sbyte state = (sbyte)segment.sYV3().Wjg7;
				if (state == 0 || state == 1)
				{
					segment.nle4 = segment.sYAs().nle4;
					segment.hlez = CreateSegmentList(segment.sYV3(), segment.nle4);
				}
				else
				{
					JleK previousChange = segment.sYAs().nle4;
					// Copies the predecessor's change map, or starts an empty one, so earlier
					// change points keep their own maps.
					if (previousChange != null)
						segment.uleQ = new Bqwq((IDictionary<object, object>)previousChange.uleQ);
					else
						segment.uleQ = new Bqwq();

					segment.nle4 = segment;

					// Records the hlez of each segment back to the previous change point, keyed by
					// entrance owner.
					for (JleK temp = segment.sYAs(); !ReferenceEquals(temp, previousChange) && temp.sYV3() != null; temp = temp.sYAs())
					{
						segment.uleQ[temp.sYV3().HYAt] = temp.hlez;
					}

					segment.hlez = CreateSegmentList(segment.sYV3(), previousChange);
					segment.uleQ[segment.sYV3().HYAt] = segment.hlez;
				}
			}
			return 0.0;
		}

		/// <summary>
		/// Copies the owner's earlier list and then appends PYA8(). A nonzero state also appends
		/// vYqJ(), and states 1 and 3 also append the side interval. Example: 2 earlier items and
		/// state 1 give 5 items.
		/// </summary>
		private lqaY CreateSegmentList(ulb3 entrance, JleK change)
		{
			sbyte state = (sbyte)entrance.Wjg7;
			lqaY previous = null;
			if (change != null)
			{
				previous = (lqaY)change.uleQ[entrance.HYAt];
			}
			int count = previous != null ? previous.a() : 0;
			lqaY linkList = new lqaY(count + (state == 0 ? 1 : 3));
			if (previous != null)
			{
				for (int i = 0; i < previous.a(); i++)
				{
					linkList.a(previous.b(i));
				}
			}
			linkList.a(entrance.PYA8());
			if (state != 0)
			{
				linkList.a(entrance.vYqJ());
				if (state != 2)
				{
					linkList.a(GetSideInterval(entrance.HYAt, entrance.PYA8().CYV2));
				}
			}
			return linkList;
		}

		/// <summary>
		/// Clears the history fields on every JleK in each edge's path, so the next run starts
		/// without stale lists; fj57() moves to the next edge.
		/// </summary>
		protected internal override void gjNd(DlNB context)
		{
			fqJR edge = context.cjbJ();
			while(edge.vj5N())
			{
				zaldaNia.Layout.Router.Polyline.Path path = context.wYhY.oYly(edge.SjnK);
				if(path != null)
				{
					lqaY sublist = path.uYlJ();
					int count = sublist.a();
					for(int i = 0; i < count; i++)
					{
						JleK node = (JleK)sublist.b(i);
						node.uleQ = null;
						node.hlez = null;
						node.nle4 = null;
					}
				}
				edge.fj57();
			}
		}

		private QlMh GetSideInterval(wlMu owner, bool vertical)
		{
			// A true flag selects TlM2 and false selects JlMM on the owner.
			wlMu.YlM6 side = vertical ? wlMu.YlM6.TlM2 : wlMu.YlM6.JlMM;
			return owner.zYlo(side);
		}

		private QlMh[] GetIntervalArray(int size)
		{
			QlMh[] array;
			// Pads the cache with nulls up to index size. Example: 3 entries and size 5 add
			// entries 3, 4 and 5.
			for(int num = intervalArrayCache.a(); num <= size; ++num)
				intervalArrayCache.a((object)null);

			array = (QlMh[])intervalArrayCache.b(size);
			if (array == null)
			{
				array = new QlMh[size];
				intervalArrayCache.a(size, array);
			}

			return array;
		}

		/// <summary>
		/// Prices only the segment's own interval against its owner, without history or exclusions,
		/// so the result is 0 or violationCost.
		/// </summary>
		protected internal override double cjNi(JleK segment)
		{
			if (!enabled)
			{
				return 0.0;
			}
			var portCandidates = new QlMh[1] { segment.PYA8() };
			double[] array = new double[1];
			CalculateSideCosts(segment.HYAt, portCandidates, null, null, array);
			return array[0];
		}
	}

	internal class NodeProximityCostStage : qAoN, fADO, dAtN
	{
		private vAxE sourceBounds;

		/// <summary>
		/// The X span of the Xj78 rectangle widened by minimumDistance and the halo values plqu and
		/// ilqO. Example: X 10, Width 20, distance 5, plqu 2, ilqO 3 gives 3 to 38.
		/// </summary>
		private vliw horizontalRange;

		private vliw verticalRange;

		private double violationCost;

		private double minimumDistance;

		private double minimumSegmentLength;

		private bool sourceCheckActive;

		private bool enabled;

		private Wlql sourceHalo;

		private Wlql targetHalo;

		protected internal override void ajeM()
		{
			base.ajeM();
			sourceBounds = null;
			horizontalRange = null;
			verticalRange = null;
			sourceHalo = null;
			targetHalo = null;
		}

		protected internal override void EjN2(DlNB context)
		{
			base.EjN2(context);
			context.wYhY.mYlD(this);
		}

		protected internal override void FjNU(DlNB context)
		{
			base.FjNU(context);
			LqyC msf = XjNv().XjKM;
			iACM msa = context.gYh9();
			// Each halo is Alqj unless its side check applies.
			sourceHalo = msa.ljkR() ? Wlql.xlqR(msf, (rAp6)msa.Xj78.tYlv()) : Wlql.Alqj;
			targetHalo = msa.FjkG() ? Wlql.xlqR(msf, (rAp6)msa.Target.tYlv()) : Wlql.Alqj;
			qAKz spD = context.NYh0();
			violationCost = spD.xj7x.GetMonotonyViolationPenalty();
			minimumDistance = spD.ljNy();
			minimumSegmentLength = spD.ajN4();
			enabled = violationCost > 0.0 && (minimumSegmentLength > 0.0 || minimumDistance > 0.0 || !Wlql.Alqj.Equals(sourceHalo) || !Wlql.Alqj.Equals(targetHalo));
			// Ranges and bounds are built only when enabled and ljkR() holds, and only if a
			// distance or source halo is set.
			if (!enabled || !context.gYh9().ljkR())
			{
				return;
			}
			if (minimumDistance > 0.0 || !Wlql.Alqj.Equals(sourceHalo))
			{
				vAxE targetNodeRectangle = context.gYh9().Xj78.hj80();
				horizontalRange = new vliw(targetNodeRectangle.X - minimumDistance - sourceHalo.plqu, targetNodeRectangle.X + targetNodeRectangle.Width + minimumDistance + sourceHalo.ilqO);
				verticalRange = new vliw(targetNodeRectangle.Y - minimumDistance - sourceHalo.ilqY, targetNodeRectangle.Y + targetNodeRectangle.Height + minimumDistance + sourceHalo.Mlq3);
				sourceBounds = new vAxE(horizontalRange.fYlu(), verticalRange.fYlu(), horizontalRange.lj5o, verticalRange.lj5o);
			}
			context.wYhY.hYlf(this);
		}

		protected internal override void KjNN(DlNB context)
		{
			base.KjNN(context);
			if (enabled)
			{
				if (context.gYh9().ljkR())
					context.wYhY.RYlw(this);
			}
		}

		protected internal override void BjNk(DlNB context)
		{
			base.BjNk(context);
			context.wYhY.BYl8(this);
		}

		protected internal override void GjN7(zaldaNia.Layout.Router.Polyline.Path path)
		{
			base.GjN7(path);
			if (enabled)
			{
				if(HjNB.gYh9().ljkR())
					HjNB.wYhY.RYlw(this);
			}
		}

		protected internal override void QjNc(DlNB context)
		{
			base.QjNc(context);
			context.wYhY.BYl8(this);
		}

		internal override void VjNF(JleK segment, wlMu target, QlMh[] intervals, ulb3[] entrances, double[] costs, double[] limits)
		{
			if (enabled)
			{
				// Uses the same conditions that created sourceBounds, so the QlMh.b test never
				// sees it unset.
				sourceCheckActive = HjNB.gYh9().ljkR() && (minimumDistance > 0.0 || !Wlql.Alqj.Equals(sourceHalo)) && segment.PYA8() != null && !HasFixedPort(atSource: true) && !segment.LYVG() && QlMh.b(sourceBounds, segment.PYA8());
				base.VjNF(segment, target, intervals, entrances, costs, limits);
			}
		}

		/// <summary>
		/// The source part and the target part can both apply, giving up to twice violationCost.
		/// </summary>
		protected override double bjNT(JleK segment, wlMu owner, QlMh interval, ulb3 entrance, double maxCost)
		{
			double num = 0.0;
			if (sourceCheckActive)
			{
				sbyte state = (sbyte)entrance.Wjg7;
				if (state == 1)
				{
					// State 1 tests a point against the range of the interval's orientation; state
					// 2 tests overlap with the other range; state 3 requires both extents of the
					// source owner to lie inside.
					vliw range = interval.CYV2 ? horizontalRange : verticalRange;
					if (range.SjbO(interval.NjDB))
					{
						num = violationCost;
					}
				}
				else if (state == 2)
				{
					vliw range = interval.CYV2 ? verticalRange : horizontalRange;
					if (interval.wYlE.vjxN(range, 1E-06))
					{
						num = violationCost;
					}
				}
				else if (state == 3 && segment.PYA8() != null)
				{
					wlMu sourcePortOwner = segment.HYAt;
					bool inside;
					if (segment.PYA8().CYV2)
					{
						inside = horizontalRange.SjbO(sourcePortOwner.Ajs6()) && horizontalRange.SjbO(sourcePortOwner.rjse());
					}
					else
					{
						inside = verticalRange.SjbO(sourcePortOwner.ojsB()) && verticalRange.SjbO(sourcePortOwner.sjsb());
					}
					if (inside)
					{
						num = violationCost;
					}
				}
			}
			if (HjNB.gYh9().FjkG() && (minimumSegmentLength > 0.0 || !Wlql.Alqj.Equals(targetHalo)) && HjNB.yYhN(owner) && !HasFixedPort(atSource: false) && IsTooCloseToTarget(segment, entrance, interval))
			{
				num += violationCost;
			}
			return num;
		}

		/// <summary>
		/// Threshold is minimumSegmentLength plus the halo side chosen by the entrance's WYqC().
		/// Example: length 10, side cqSx, Mlq3 4 gives 14.
		/// </summary>
		private bool IsTooCloseToTarget(JleK segment, ulb3 entrance, QlMh interval)
		{
			hqSe portSide = entrance.WYqC();
			double num = minimumSegmentLength;
			if (hqSe.cqSx.Equals(portSide))
			{
				num += targetHalo.Mlq3;
			}
			else if (hqSe.Left.Equals(portSide))
			{
				num += targetHalo.ilqO;
			}
			else if (hqSe.nqSg.Equals(portSide))
			{
				num += targetHalo.ilqY;
			}
			else
			{
				num += targetHalo.plqu;
			}
			ulb3 currentEntrance = entrance;
			JleK currentSegment = segment;
			// Skips back over state-0 entrances. When the chain ends, the distance is measured to
			// the span of HjNB.wYh2() or of the last owner.
			while (currentSegment != null && currentEntrance != null && (sbyte)currentEntrance.Wjg7 == 0)
			{
				currentEntrance = currentSegment.sYV3();
				currentSegment = currentSegment.sYAs();
			}
			if (currentSegment == null || currentEntrance == null)
			{
				wlMu portOwner = currentSegment == null ? HjNB.wYh2() : currentSegment.HYAt;
				vliw ownerRange = interval.CYV2 ? new vliw(portOwner.Ajs6(), portOwner.rjse()) : new vliw(portOwner.ojsB(), portOwner.sjsb());
				return ownerRange.GYlp(interval.NjDB) < num;
			}
			switch ((sbyte)currentEntrance.Wjg7)
			{
			case 1:
			case 3:
			{
				wlMu segmentOwner = currentSegment.HYAt;
				vliw segmentRange = interval.CYV2 ? new vliw(segmentOwner.Ajs6(), segmentOwner.rjse()) : new vliw(segmentOwner.ojsB(), segmentOwner.sjsb());
				return segmentRange.GYlp(interval.NjDB) + segmentRange.lj5o < num;
			}
			case 2:
			{
				QlMh portCandidate2 = currentSegment.PYA8();
				return portCandidate2.wYlE.GYlp(interval.NjDB) + portCandidate2.lj5o < num;
			}
			// Any other state counts as too close.
			default:
				return true;
			}
		}

		private bool HasFixedPort(bool atSource)
		{
			iACM msa = HjNB.gYh9();
			// Returns AjkP() for the source side and Ljkj() for the target side.
			return atSource ? msa.AjkP() : msa.Ljkj();
		}

		/// <summary>
		/// Adds split intervals to targetList. When the crossing point from tlMR is null, it
		/// returns before the overhang step.
		/// </summary>
		public virtual void kjdG(JleK segment, wlMu portOwner, QlMh portCandidate, IList<object> targetList, DlNB stage)
		{
			if (!enabled)
			{
				return;
			}
			bool flag = !portCandidate.CYV2;
			QlMh prevSeg = segment.PYA8();
			if (segment.LYVG() || prevSeg == null)
			{
				return;
			}
			if (minimumDistance <= 0.0 && Wlql.Alqj.Equals(sourceHalo))
			{
				return;
			}
			if (ReferenceEquals(vlMK.a(segment, portOwner), segment.VYAw()))
			{
				vliw vlwPortCand = flag ? verticalRange : horizontalRange;
				if (vlwPortCand.SjbO(portCandidate.NjDB) && !portCandidate.wYlE.jYl9(prevSeg.wYlE, 1E-06))
				{
					QlMh pointInCommon = QlMh.tlMR(prevSeg, portCandidate);
					if (pointInCommon == null)
					{
						return;
					}
					targetList.Add(pointInCommon);
				}
			}
			// Runs only when the previous segment's orientation is opposite to the candidate's.
			if (prevSeg.CYV2 == flag)
			{
				vliw vliw3 = GetOverhang(portCandidate.wYlE, flag ? horizontalRange : verticalRange);
				if (vliw3 != null)
				{
					targetList.Add(new QlMh(vliw3.fYlu(), vliw3.BYlO(), portCandidate.NjDB, portCandidate.CYV2));
				}
			}
		}

		/// <summary>
		/// Returns null unless the ranges overlap within 1e-6 and jYl9 fails. Otherwise it returns
		/// the part of range outside other, on the side where range starts first.
		/// </summary>
		private vliw GetOverhang(vliw range, vliw other)
		{
			vliw uG = null;
			if (range.vjxN(other, 1E-06) && !range.jYl9(other, 1E-06))
			{
				if (range.fYlu() < other.fYlu())
				{
					uG = new vliw(range.fYlu(), other.fYlu());
				}
				else
				{
					uG = new vliw(other.BYlO(), range.BYlO());
				}
			}
			return uG;
		}

		/// <summary>
		/// Direction 0 leaves the segment untouched. A missing predecessor or predecessor interval
		/// sets false, and any listed mismatch sets true.
		/// </summary>
		public virtual void tjkm(JleK segment, DlNB context, lAtU direction)
		{
			if ((sbyte)direction == 0)
			{
				return;
			}
			JleK previousSegment = segment.sYAs();
			if (previousSegment == null || previousSegment.PYA8() == null)
			{
				segment.AYVP(false);
				return;
			}
			if (previousSegment.LYVG()
				|| !ReferenceEquals(previousSegment.VYAw(), segment.VYAw())
				|| !previousSegment.PYA8().vjxN(segment.PYA8(), 0.0)
				|| (previousSegment.sYV3() != null && previousSegment.sYV3().NYqv() > 0))
			{
				segment.AYVP(true);
				return;
			}
			segment.AYVP(false);
		}
	}
}
