/*
 * Improves the order and positions of the parallel segments of one edge. A greedy pass walks the
 * segments in index order and puts each at the lowest position that meets as many goals as its
 * interval allows, recording a bit-coded state and a score per segment. Optimize repeats that pass
 * while reordering the segment list, and keeps a reorder only if the new Solution is better.
 * DistributeSegments turns the greedy result into lower and upper bounds, then places segments one
 * at a time from a size-ordered queue, tightening the neighbours' bounds after each placement.
 * CorrectOverlaps is a separate static pass that pushes segments apart by their minimum distances.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{

	/// <summary>
	/// Optimizes the order of the segments of an edge and distributes the segments so that <i>empty space is used more efficiently</i>.
	/// </summary>
	internal class SegmentOptimizer
	{

		/// <summary>
		/// The edge's segments; they are addressed by index, and a segment's index is its slot in
		/// every array below.
		/// </summary>
		private readonly sl2m segments;
		private readonly bool horizontal;
		/// <summary>
		/// May be null; every grid step checks for null or only runs when a state already carries
		/// the grid-aligned bit, which is only set when a grid was passed in.
		/// </summary>
		private readonly zaldaNia.Layout.Router.Polyline.Grid grid;

		/// <summary>
		/// One node per segment index, with edges between segments whose envelopes are close; it is
		/// rebuilt by DetectCrossings on each greedy optimization.
		/// </summary>
		private SegmentNode[] crossingNodes;
		private readonly QlNU graph;
		/// <summary>
		/// Spacing per segment index from kYRl, refreshed together with crossingNodes.
		/// </summary>
		private double[] spacings;

		private readonly SegmentOrder identityOrder;
		/// <summary>
		/// A single reusable rotated order; Swap must be called before each use, because it keeps
		/// only the last rotation.
		/// </summary>
		private readonly SwappedSegmentOrder swappedOrder;

		private readonly khli deadline;
		/// <summary>
		/// Crossed flag of the most recent Store call; BuildOperation reads it right after the
		/// OptimizeSegment call that set it.
		/// </summary>
		private bool lastCrossed;
		/// <summary>
		/// When set, FindNewPosition adds half a layer at each open end of a free block, so
		/// segments keep a margin from the block edges.
		/// </summary>
		private bool interiorCrossingReduction = true;

		/// <summary>
		/// Creates a new instance for the given edge of the given graph.
		/// </summary>
		/// <param name="segments"> The segments of the edge to be optimized. </param>
		/// <param name="graph"> The graph the edge belongs to. </param>
		internal SegmentOptimizer(sl2m segments, QlNU graph)
		{
			this.segments = segments;
			this.graph = graph;
			horizontal = segments.CYV2;
			grid = graph.AjcI.mjkI;
			identityOrder = new SegmentOrder(this);
			swappedOrder = new SwappedSegmentOrder(this);
			// Deadline derived from the graph's XjKM; the loops break when nYq9 returns true.
			deadline = khli.shl7(graph.XjKM);
		}


		/// <summary>
		/// Gets or sets if the number of interior crossings should also be considered as a primary objective.
		/// </summary>
		/// <returns> <code>true</code> if interior crossings should also be minimized, otherwise <code>false</code> </returns>
		public virtual bool InteriorCrossingReduction
		{
			get
			{
				return interiorCrossingReduction;
			}
			set
			{
				this.interiorCrossingReduction = value;
			}
		}


		/// <summary>
		/// Starts the optimization process for the edge given as constructor parameter until either no improvement is
		/// possible or a deadline has passed.
		/// </summary>
		public virtual Solution Optimize()
		{
			// The greedy passes address segments through `segments`, so reordering this list
			// changes what the next GreedyOptimization sees.
			lqaY segmentList = segments.lYVo();

			Solution currentSolution = GreedyOptimization(false);
			bool improved = true;
			// Hill climbing: each round tries the valid operations of the current best solution
			// and restarts as soon as one of them improves it. The loop ends when no operation
			// helps, none is valid, or the deadline passes.
			while (currentSolution.HasValidOperation() & improved)
			{
				if (deadline.nYq9() || graph.iYhj() == 0L)
				{
					break;
				}
				improved = false;

				lqaY operations = currentSolution.Operations;
				int checkedOperations = 0;
				for (int k = 0; k < operations.a(); k++)
				{
					SwapOperation operation = (SwapOperation)operations.b(k);
					if (!operation.IsValid())
					{
						continue;
					}

					// The deadline is checked on every second valid operation because each trial
					// runs a full greedy optimization.
					checkedOperations++;
					if ((checkedOperations % 2) == 0)
					{
						if (deadline.nYq9() || graph.iYhj() == 0L)
						{
							break;
						}
					}

					// An operation with StartTarget set moves Start. Otherwise it moves Segment.
					// If StartTarget is set but not above Start, both indexes stay 0.
					int replacedSegment = 0, newSegment = 0;
					if (operation.StartTarget >= 0)
					{
						if (operation.Start < operation.StartTarget)
						{
							replacedSegment = operation.Start;
							newSegment = operation.StartTarget;
						}
					}
					else
					{
						replacedSegment = operation.Segment;
						newSegment = operation.SegmentTarget;
					}
					// Moves one entry of the list with a and b, and the reverse pair below undoes
					// it when the trial is not better.
					ql7P replaced = (ql7P)segmentList.a(replacedSegment);
					segmentList.b(newSegment, replaced);

					// The whole greedy pipeline is rerun on the changed list; only a strict
					// improvement by IsBetterThan is kept.
					Solution newSolution = GreedyOptimization(false);
					if (newSolution.IsBetterThan(currentSolution))
					{
						currentSolution = newSolution;
						improved = true;
						break;
					}

					ql7P restored = (ql7P)segmentList.a(newSegment);
					segmentList.b(replacedSegment, restored);
				}
			}
			return currentSolution;
		}

		private Solution GreedyOptimization(bool optimizeInteriorCrossings)
		{
			// Both are rebuilt before any pass because OptimizeSegment, the orders and the bound
			// limits read crossingNodes and spacings by index.
			DetectCrossings();
			InitSpacings();
			// Pass 1 checks only the intervals. When its Operations.a() is nonzero, the later
			// passes are skipped and the range-only result is returned.
			Solution currentSolution = OptimizeGreedily(null, false, false);
			if (currentSolution.Operations.a() != 0)
			{
				return currentSolution;
			}

			// Pass 2 adds crossing avoidance with the fixed 2.5 gap. If it leaves overlaps,
			// interior-crossing mode falls back to the range-only result.
			Solution crossingSolution = OptimizeGreedily(null, false, true);
			if (crossingSolution.HasOverlaps)
			{
				if (optimizeInteriorCrossings)
				{
					return currentSolution;
				}
				return crossingSolution;
			}

			// Pass 3 uses per-segment spacings. A grid pass follows only when a grid exists and
			// spacing caused no overlap. In interior-crossing mode a result with overlaps is
			// replaced by the previous pass's.
			Solution spacingSolution = OptimizeGreedily(null, true, true);
			if (grid != null && !spacingSolution.HasOverlaps)
			{
				Solution gridSolution = OptimizeGreedily(grid, true, true);
				if (!optimizeInteriorCrossings || !gridSolution.HasOverlaps)
				{
					return gridSolution;
				}
				return spacingSolution;
			}
			if (!optimizeInteriorCrossings || !spacingSolution.HasOverlaps)
			{
				return spacingSolution;
			}
			return crossingSolution;
		}

		/// <summary>
		/// Places every segment in index order with the identity order and stores its state.
		/// Overlap flags and scores are summed over all segments, and a SwapOperation is built for
		/// each segment that NeedsOperation selects.
		/// </summary>
		private Solution OptimizeGreedily(zaldaNia.Layout.Router.Polyline.Grid grid, bool considerSpacing, bool considerCrossings)
		{
			SegmentState[] states = new SegmentState[segments.SegmentCount()];

			int score = 0;
			bool hasOverlaps = false;

			lqaY operations = new lqaY();
			for (int i = 0; i < segments.SegmentCount(); i++)
			{
				deadline.nYq9();
				int segmentScore = OptimizeSegment(i, states, true, false, grid, considerSpacing, considerCrossings, identityOrder);
				score += segmentScore;
				if (states[i].IsOverlapping())
				{
					hasOverlaps = true;
				}
				// BuildOperation runs before later segments are stored, so it only sees states
				// 0..i, which are exactly the positions its range scoring reaches.
				if (NeedsOperation(states[i], grid, considerSpacing, considerCrossings))
				{
					operations.a(BuildOperation(i, states, grid, considerSpacing, considerCrossings, segmentScore));
				}
			}
			// Quality grades the kind of pass: 0 range only, 1 crossings, 2 grid, 3 spacing
			// without grid; IsBetterThan compares it before the score.
			int quality;
			if (!considerCrossings)
			{
				quality = 0;
			}
			else if (!considerSpacing)
			{
				quality = 1;
			}
			else if (grid != null)
			{
				quality = 2;
			}
			else
			{
				quality = 3;
			}
			return new Solution(states, quality, score, hasOverlaps, operations);
		}


		/// <summary>
		/// Overlaps always need an operation; grid-aligned states never do; spaced states need none
		/// when no grid applies or the segment is fixed; crossing-free states need none in a pass
		/// without spacing; otherwise out-of-range states, or any state in a crossing pass,
		/// qualify.
		/// </summary>
		private bool NeedsOperation(SegmentState state, zaldaNia.Layout.Router.Polyline.Grid grid, bool considerSpacing, bool considerCrossings)
		{
			if (state.IsOverlapping())
			{
				return true;
			}
			if (state.IsGridAligned())
			{
				return false;
			}
			if (state.IsSpaced() && (grid == null || state.IsFixed()))
			{
				return false;
			}
			if (state.IsCrossingFree() && !considerSpacing)
			{
				return false;
			}
			return !state.IsInRange() || considerCrossings;
		}

		/// <summary>
		/// Builds the reorder candidates for one segment. It first finds a window start where
		/// putting the segment earlier scores better. SegmentTarget is the first slot in [start,
		/// candidate] where rotating the segment there raises the range score, and StartTarget is
		/// the first slot in (start, segment] where rotating the start segment raises it; -1 means
		/// none found.
		/// </summary>
		private SwapOperation BuildOperation(int segment, SegmentState[] states, zaldaNia.Layout.Router.Polyline.Grid grid, bool considerSpacing, bool considerCrossings, int segmentScore)
		{
			vliw currentInterval = segments.XYVW(segment).dYVT();
			// top is the first earlier position already stored at or above this segment's interval
			// upper bound, or the segment itself if there is none.
			int top = segment;
			for (int line = 0; line < segment; line++)
			{
				if (states[line].Position >= currentInterval.BYlO())
				{
					top = line;
					break;
				}
			}

			int start = 0;
			int candidate = top;
			// Walks down from top and stops at the first candidate slot where the rotated segment
			// would score above its current score. If none does, the loop ends with candidate 0
			// and start 0.
			for (; candidate >= 1; candidate--)
			{
				swappedOrder.Swap(segment, candidate);
				if (OptimizeSegment(candidate, states, false, false, grid, considerSpacing, considerCrossings, swappedOrder) <= segmentScore)
				{
					continue;
				}

				start = candidate;
				// Unless the trial placement was itself crossed, the window is widened down to the
				// nearest earlier crossed state, or to 0 if there is none.
				if (!lastCrossed)
				{
					for (int i = candidate - 1; i >= 0; i--)
					{
						start = i;
						if (states[i].Crossed)
						{
							break;
						}
					}
				}
				break;
			}

			int segmentTarget = start;
			for (; segmentTarget <= candidate; segmentTarget++)
			{
				deadline.nYq9();
				swappedOrder.Swap(segment, segmentTarget);
				if (ScoreRange(states, segmentTarget, segment, grid, considerSpacing, considerCrossings, swappedOrder) > ScoreRange(states, segmentTarget, segment, grid, considerSpacing, considerCrossings, identityOrder))
				{
					break;
				}
			}
			if (segmentTarget > candidate)
			{
				segmentTarget = -1;
			}

			// Reference score of the unchanged order over the same window, which each StartTarget
			// trial must beat.
			int baseScore = ScoreRange(states, start, segment, grid, considerSpacing, considerCrossings, identityOrder);
			int startTarget = start + 1;
			for (; startTarget <= segment; startTarget++)
			{
				swappedOrder.Swap(start, startTarget);
				if (ScoreRange(states, start, segment, grid, considerSpacing, considerCrossings, swappedOrder) > baseScore)
				{
					break;
				}
			}
			if (startTarget > segment)
			{
				startTarget = -1;
			}
			return new SwapOperation(segment, segmentTarget, start, startTarget);
		}

		/// <summary>
		/// Scores positions firstChange..lastChange in the given order without touching committed
		/// positions. Earlier positions copy Position into TemporaryPosition, so the chain of
		/// previous and predecessor positions stays consistent, and each scored slot overwrites
		/// only its TemporaryPosition.
		/// </summary>
		private int ScoreRange(SegmentState[] states, int firstChange, int lastChange, zaldaNia.Layout.Router.Polyline.Grid grid, bool considerSpacing, bool considerCrossings, SegmentOrder order)
		{
			for (int segment = 0; segment < firstChange; segment++)
			{
				states[segment].TemporaryPosition = states[segment].Position;
			}
			int sum = 0;
			for (int segment = firstChange; segment <= lastChange; segment++)
			{
				sum += OptimizeSegment(segment, states, true, true, grid, considerSpacing, considerCrossings, order);
			}
			return sum;
		}


		/// <summary>
		/// Puts the segment at a position and returns its score. Goals are added in order (in
		/// range, crossing-free, spaced, grid-aligned), and the method stops at the first goal that
		/// would push it past its interval max, keeping the bits earned so far. Example with
		/// crossings only, min 10, max 20, previous 12 and a predecessor at 14: crossing-free
		/// position is max(12, 14 + 2.5) = 16.5, which is within range, so it stores 16.5 with bits
		/// 2|4 and scores 10.
		/// </summary>
		private int OptimizeSegment(int segmentIndex, SegmentState[] states, bool store, bool temporary, zaldaNia.Layout.Router.Polyline.Grid grid, bool considerSpacing, bool considerCrossings, SegmentOrder order)
		{
			// The order maps the slot to a logical segment; intervals and spacings are taken from
			// the logical segment, while states stay indexed by slot.
			int logicalSegment = order.GetSegment(segmentIndex);
			ql7P segment = segments.XYVW(logicalSegment);
			bool segmentFixed = IsFixed(segment);

			sbyte state = (sbyte)(segmentFixed ? 1 : 0);
			// Without per-segment spacings, crossing passes use the fixed 2.5 gap and range-only
			// passes use 0.
			double spacing = considerSpacing ? spacings[logicalSegment] : considerCrossings ? 2.5 : 0;
			double min = segment.dYVT().fYlu();
			double max = segment.dYVT().BYlO();

			double previousPosition;
			// The first slot has no predecessor, so the minimum double makes the overlap test
			// below always fail for it.
			if (segmentIndex > 0)
			{
				previousPosition = temporary ? states[segmentIndex - 1].TemporaryPosition : states[segmentIndex - 1].Position;
			}
			else
			{
				previousPosition = double.MinValue;
			}

			// The previous slot already lies beyond this interval: the segment is stored
			// overlapping at the previous position, unless it is fixed and the excess is under
			// 1e-06, in which case it is snapped to max and counts as in range.
			if (previousPosition > max)
			{
				if (segmentFixed && previousPosition < max + 1e-06)
				{
					return Store(segmentIndex, states, store, temporary, (sbyte)(state | 2), max, false);
				}
				return Store(segmentIndex, states, store, temporary, (sbyte)(state | 32), previousPosition, false);
			}
			state |= 2;

			if (!considerCrossings)
			{
				bool movedToMin = min > previousPosition;
				return Store(segmentIndex, states, store, temporary, state, movedToMin ? min : previousPosition, movedToMin);
			}

			// Predecessors are crossing-graph neighbours earlier in the given order; a missing
			// state counts as position 0.
			double position = Math.Max(previousPosition, min);
			double maxPredecessorPosition = double.MinValue;
			double maxSpacedPosition = double.MinValue;
			IntList predecessors = order.GetPredecessors(segmentIndex);
			if (predecessors != null && predecessors.Count > 0)
			{
				for (int i = 0; i < predecessors.Count; i++)
				{
					int predecessor = predecessors.Values[i];
					int predecessorIndex = order.GetPosition(predecessor);
					double predecessorPosition = 0;
					if (states[predecessorIndex] != null)
					{
						predecessorPosition = temporary ? states[predecessorIndex].TemporaryPosition : states[predecessorIndex].Position;
					}
					if (predecessorPosition > maxPredecessorPosition)
					{
						maxPredecessorPosition = predecessorPosition;
					}
					double predecessorSpacing = considerSpacing ? spacings[predecessor] : 2.5;
					double candidatePosition = predecessorPosition + Math.Max(predecessorSpacing, spacing);
					if (candidatePosition > maxSpacedPosition)
					{
						maxSpacedPosition = candidatePosition;
					}
				}
			}

			// Crossing-free means at least 2.5 above every crossing predecessor and not below the
			// previous slot.
			double crossingFreePosition = Math.Max(previousPosition, maxPredecessorPosition + 2.5);
			if (crossingFreePosition > max)
			{
				return Store(segmentIndex, states, store, temporary, state, position, false);
			}
			state |= 4;

			// Crossed records whether the interval minimum, not the neighbours, decided the
			// position.
			if (!considerSpacing)
			{
				return Store(segmentIndex, states, store, temporary, state, Math.Max(min, crossingFreePosition), min > crossingFreePosition);
			}

			position = Math.Max(crossingFreePosition, position);
			// Each spaced candidate uses the larger of the two segments' spacings; e.g. a
			// predecessor at 30 with spacings 3 and 4 gives 34.
			double spacedPosition = Math.Max(previousPosition, maxSpacedPosition);
			if (spacedPosition > max)
			{
				return Store(segmentIndex, states, store, temporary, state, position, false);
			}
			bool crossed = min > spacedPosition;
			state |= 8;

			// Fixed segments and grid-free passes stop at the spaced position, so the grid bit is
			// never set for them.
			if (grid == null | segmentFixed)
			{
				return Store(segmentIndex, states, store, temporary, state, crossed ? min : spacedPosition, crossed);
			}

			position = Math.Max(spacedPosition, position);
			// Grid position searched from the current position upward, with the axis given by
			// horizontal.
			double gridPosition = grid.a(position, new vliw(position, double.MaxValue), horizontal);
			if (gridPosition > max)
			{
				return Store(segmentIndex, states, store, temporary, state, position, crossed);
			}
			state |= 16;
			return Store(segmentIndex, states, store, temporary, state, gridPosition, crossed);
		}

		/// <summary>
		/// Converts the state bits to a score. With store set it writes either a new committed
		/// SegmentState or only the slot's TemporaryPosition; the temporary variant needs an
		/// existing state at that slot.
		/// </summary>
		private int Store(int segmentIndex, SegmentState[] states, bool store, bool temporary, sbyte state, double position, bool crossed)
		{
			int score = SegmentState.GetScore(state);
			if (store)
			{
				if (!temporary)
				{
					states[segmentIndex] = new SegmentState(position, state, crossed, score);
				}
				else
				{
					states[segmentIndex].TemporaryPosition = position;
				}
			}
			// Updated even when nothing is stored, so the trial calls in BuildOperation can read
			// it.
			lastCrossed = crossed;
			return score;
		}

		/// <summary>
		/// Builds a fresh crossing graph: each pair of segments whose envelopes' GYlp value is
		/// below 2.5 is linked from the lower index j to the higher index i. Pairs where both
		/// segments report XjIk are not linked.
		/// </summary>
		private void DetectCrossings()
		{
			CrossingGraph crossingGraph = new CrossingGraph();
			crossingNodes = new SegmentNode[segments.SegmentCount()];
			for (int j = 0; j < segments.SegmentCount(); j++)
			{
				SegmentNode newNode = crossingGraph.CreateSegmentNode();
				crossingNodes[j] = newNode;
				newNode.Index = j;
			}
			vliw[] envelopes = new vliw[segments.SegmentCount()];
			for (int i = 0; i < segments.SegmentCount(); i++)
			{
				ql7P e = segments.XYVW(i);
				vliw envelope = e.tYVU();
				envelopes[i] = envelope;
				SegmentNode n = crossingNodes[i];
				for (int j = 0; j < i; j++)
				{
					if (envelope.GYlp(envelopes[j]) < 2.5)
					{
						if (e.XjIk && segments.XYVW(j).XjIk)
						{
							continue;
						}
						crossingGraph.fjbV(crossingNodes[j], n);
					}
				}
			}
		}

		/// <summary>
		/// Distributes the segments of the edge within the space available to them.
		/// </summary>
		public virtual void DistributeSegments()
		{
			// Runs the greedy pipeline in interior-crossing mode; its stored positions become the
			// lower bounds and the derived limits the upper bounds.
			Solution sol = GreedyOptimization(true);
			deadline.nYq9();
			double[] lowerBounds = GetPositions(sol);
			double[] upperBounds = GetUpperBounds(sol);
			double[] sizes = new double[segments.SegmentCount()];
			for (int i = 0; i < segments.SegmentCount(); i++)
			{
				double size = upperBounds[i] - lowerBounds[i];
				if (size < 0)
				{
					// A negative size within 1e-06 is treated as zero slack. A larger inversion
					// drops the derived bounds and falls back to the segment's whole interval.
					if (-size < 1e-06)
					{
						upperBounds[i] = lowerBounds[i];
						size = 0;
					}
					else
					{
						vliw interval = segments.XYVW(i).dYVT();
						lowerBounds[i] = interval.fYlu();
						upperBounds[i] = interval.BYlO();
						size = upperBounds[i] - lowerBounds[i];
					}
				}
				sizes[i] = Math.Max(0, size);
			}
			deadline.nYq9();

			// references keeps each segment's queue entry so entries can be re-passed to q.b after
			// their size changes; null marks a segment as placed.
			TAoI.KAoS[] references = new TAoI.KAoS[segments.SegmentCount()];
			TAoI q = CreateQueue(sizes, references);
			while (!q.d())
			{
				TAoI.KAoS current = q.c();
				q.a(current);

				int line = gqw7.b((int?)current.b());
				references[line] = null;

				// Target from the layered spread of the free block, then adjusted to spacing and
				// grid limits.
				double newScanline = FindNewPosition(line, lowerBounds, upperBounds, sizes);
				ql7P segment = segments.XYVW(line);
				double position = AdjustPosition(line, newScanline, lowerBounds, upperBounds, sol);
				vliw envelope = segment.dYVT();
				// If the adjusted position leaves the segment's interval by more than 1e-06, it
				// falls back to the envelope's NYl1 value.
				if (envelope.fYlu() > position + 1e-06 || envelope.BYlO() + 1e-06 < position)
				{
					position = envelope.NYl1;
				}

				// The placed segment's bounds collapse to its position, so later FindNewPosition
				// calls treat it as a block boundary.
				segments.kYVL(segment, position);
				lowerBounds[line] = upperBounds[line] = position;
				sizes[line] = 0;

				// New bounds are computed in a copy and only tighter values are taken over, so a
				// placement can shrink but never widen the slack of the other segments.
				double[] newUpperBounds = new double[segments.SegmentCount()];
				for (int i = 0; i < segments.SegmentCount(); i++)
				{
					newUpperBounds[i] = upperBounds[i];
				}
				if (line > 0)
				{
					// Recomputes from line - 1 downward; the first step reads the placed segment's
					// collapsed upper bound as its neighbour limit.
					UpdateUpperBounds(newUpperBounds, line - 1, sol);
					for (int i = 0; i < line; i++)
					{
						if (newUpperBounds[i] < upperBounds[i])
						{
							upperBounds[i] = newUpperBounds[i];
							sizes[i] = upperBounds[i] - lowerBounds[i];
							if (references[i] != null)
							{
								q.b(references[i], i);
							}
						}
					}
				}

				// Same for the segments above: lower bounds are only raised, starting from the
				// placed segment's position.
				double[] newLowerBounds = new double[segments.SegmentCount()];
				for (int i = 0; i < segments.SegmentCount(); i++)
				{
					newLowerBounds[i] = lowerBounds[i];
				}
				if (line < segments.SegmentCount() - 1)
				{
					UpdateLowerBounds(newLowerBounds, line + 1, sol);
					for (int i = line + 1; i < segments.SegmentCount(); i++)
					{
						if (newLowerBounds[i] > lowerBounds[i])
						{
							lowerBounds[i] = newLowerBounds[i];
							sizes[i] = upperBounds[i] - lowerBounds[i];
							if (references[i] != null)
							{
								q.b(references[i], i);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Must run before any spacing pass, since OptimizeSegment and both Limit methods index
		/// this array.
		/// </summary>
		private void InitSpacings()
		{
			spacings = new double[segments.SegmentCount()];
			for (int i = 0; i < segments.SegmentCount(); i++)
			{
				spacings[i] = segments.XYVW(i).kYRl();
			}
		}

		/// <summary>
		/// Fixed means XjIk or PYRG; fixed segments skip grid snapping and, in the bound updates,
		/// keep their plain interval bound.
		/// </summary>
		private static bool IsFixed(ql7P segment)
		{
			return segment.XjIk || segment.PYRG();
		}

		private double[] GetPositions(Solution sol)
		{
			double[] positions = new double[segments.SegmentCount()];

			for (int i = 0; i < segments.SegmentCount(); i++)
			{
				positions[i] = sol.States[i].Position;
			}

			return positions;
		}

		/// <summary>
		/// Computes all upper bounds from the last segment down; the last one starts from the
		/// maximum double, so its bound is just its interval maximum.
		/// </summary>
		private double[] GetUpperBounds(Solution sol)
		{
			double[] upperBounds = new double[segments.SegmentCount()];
			UpdateUpperBounds(upperBounds, upperBounds.Length - 1, sol);

			return upperBounds;
		}

		/// <summary>
		/// Walks downward so each segment's bound is taken from the already computed bound of the
		/// next segment, reduced by the successor spacing limits and capped by its own interval.
		/// Grid-aligned segments are snapped down onto the grid below that bound.
		/// </summary>
		private void UpdateUpperBounds(double[] upperBounds, int firstChange, Solution sol)
		{
			for (int i = firstChange; i >= 0; i--)
			{
				SegmentState si = sol.States[i];
				if (si.IsFixed())
				{
					upperBounds[i] = segments.XYVW(i).dYVT().BYlO();
				}
				else
				{
					double bound = double.MaxValue;
					if (i < segments.SegmentCount() - 1)
					{
						bound = upperBounds[i + 1];
						bound = LimitUpperBound(i, bound, upperBounds, sol);
					}
					bound = Math.Min(bound, segments.XYVW(i).dYVT().BYlO());
					if (si.IsGridAligned())
					{
						bound = grid.a(bound, new vliw(double.MinValue, bound), horizontal);
					}
					upperBounds[i] = bound;
				}
			}
		}

		/// <summary>
		/// Mirror of UpdateUpperBounds: walks upward, starting from the previous segment's bound,
		/// raising it by the predecessor spacings and by the interval minimum, and snapping
		/// grid-aligned segments upward.
		/// </summary>
		private void UpdateLowerBounds(double[] lowerBounds, int firstChange, Solution sol)
		{
			for (int i = firstChange; i < segments.SegmentCount(); i++)
			{
				SegmentState si = sol.States[i];
				if (si.IsFixed())
				{
					lowerBounds[i] = segments.XYVW(i).dYVT().fYlu();
				}
				else
				{
					double bound = double.MinValue;
					if (i > 0)
					{
						bound = lowerBounds[i - 1];
						bound = LimitLowerBound(i, bound, lowerBounds, sol);
					}
					bound = Math.Max(bound, segments.XYVW(i).dYVT().fYlu());
					if (si.IsGridAligned())
					{
						bound = grid.a(bound, new vliw(bound, double.MaxValue), horizontal);
					}
					lowerBounds[i] = bound;
				}
			}
		}

		/// <summary>
		/// Only segments whose greedy state was spaced are pushed above their crossing
		/// predecessors. Example: a predecessor bound of 20 with spacings 3 and 5 gives at least
		/// 25.
		/// </summary>
		private double LimitLowerBound(int segment, double currentBound, double[] lowerBounds, Solution sol)
		{
			if (sol.States[segment].IsSpaced())
			{
				double size = spacings[segment];
				IntList predecessors = identityOrder.GetPredecessors(segment);
				if (predecessors == null)
				{
					return currentBound;
				}
				for (int i = 0; i < predecessors.Count; i++)
				{
					int predecessor = predecessors.Values[i];
					double bound = lowerBounds[predecessor] + Math.Max(size, spacings[predecessor]);
					currentBound = Math.Max(currentBound, bound);
				}
			}
			return currentBound;
		}

		/// <summary>
		/// Lowers the bound below each crossing successor whose greedy state was spaced. Example: a
		/// successor upper bound of 50 with spacings 3 and 4 gives at most 46.
		/// </summary>
		private double LimitUpperBound(int segment, double currentBound, double[] upperBounds, Solution sol)
		{
			double size = spacings[segment];
			IntList successors = identityOrder.GetSuccessors(segment);
			if (successors != null)
			{
				for (int i = 0; i < successors.Count; i++)
				{
					int successor = successors.Values[i];
					if (sol.States[successor].IsSpaced())
					{
						double bound = upperBounds[successor] - Math.Max(size, spacings[successor]);
						currentBound = Math.Min(currentBound, bound);
					}
				}
			}
			return currentBound;
		}

		/// <summary>
		/// Every segment is enqueued once with its index as key, ordered through SizeComparer by
		/// the live sizes array.
		/// </summary>
		private TAoI CreateQueue(double[] sizes, TAoI.KAoS[] references)
		{
			TAoI q = new TAoI(segments.SegmentCount(), new SizeComparer(sizes));
			for (int i = 0; i < segments.SegmentCount(); i++)
			{
				references[i] = q.a(i, segments.XYVW(i));
			}

			return q;
		}

		/// <summary>
		/// Grows a block around the segment over neighbours with size above 1e-06; the block ends
		/// at, and includes, the first neighbour without slack. The segment is then placed
		/// proportionally to its crossing layer between the block's outer bounds.
		/// </summary>
		private double FindNewPosition(int segment, double[] lowerBounds, double[] upperBounds, double[] sizes)
		{
			double minBound = lowerBounds[segment];
			int firstSegment = segment;
			int lowerSegment = segment - 1;
			for (; lowerSegment >= 0; lowerSegment--)
			{
				minBound = lowerBounds[lowerSegment];
				firstSegment = lowerSegment;
				if (!(sizes[lowerSegment] > 1e-06))
				{
					break;
				}
			}
			// True when every earlier segment still has slack, so the block is open at the low
			// end.
			bool isFirstSegment = lowerSegment == -1;

			double maxBound = upperBounds[segment];
			int lastSegment = segment;
			int upperSegment = segment + 1;
			for (; upperSegment < segments.SegmentCount(); upperSegment++)
			{
				maxBound = upperBounds[upperSegment];
				lastSegment = upperSegment;
				if (!(sizes[upperSegment] > 1e-06))
				{
					break;
				}
			}
			bool isLastSegment = upperSegment == segments.SegmentCount();

			int[] topological = new int[segments.SegmentCount()];

			// Layer of each segment in the block: one above each linked source inside the block,
			// and never below the previous segment's layer.
			for (int i = firstSegment; i <= lastSegment; i++)
			{
				for (zaldaNia.Algorithms.Edge o = crossingNodes[i].CApn; o != null; o = o.cAyg)
				{
					int source = ((SegmentNode)o.Source).Index;
					if (source >= firstSegment)
					{
						topological[i] = Math.Max(topological[i], topological[source] + 1);
					}
				}
				if (i > 0)
				{
					topological[i] = Math.Max(topological[i], topological[i - 1]);
				}
			}
			int maxTopological = topological[lastSegment];
			int optTopological = topological[segment];
			double maxTopologicalNormalized = maxTopological;
			double optTopologicalNormalized = optTopological;
			// Example: bounds 0 to 30, segment layer 1, maximum layer 2, open low end. That gives
			// 2.5 and 1.5, placement 30 / 2.5 = 12, position 18; without this mode it is 15 * 1 =
			// 15.
			if (interiorCrossingReduction)
			{
				maxTopologicalNormalized += isFirstSegment ? 0.5 : 0;
				maxTopologicalNormalized += isLastSegment ? 0.5 : 0;
				optTopologicalNormalized += isFirstSegment ? 0.5 : 0;
			}

			double newScanline;
			// All segments of the block are in layer 0, so the block midpoint is used.
			if (maxTopologicalNormalized == 0)
			{
				newScanline = minBound + (maxBound - minBound) / 2;
			}
			else
			{
				double segmentPlacement = (maxBound - minBound) / maxTopologicalNormalized;
				newScanline = minBound + segmentPlacement * optTopologicalNormalized;
			}

			return newScanline;
		}

		/// <summary>
		/// Fits a proposed position into the segment's current bounds. Grid-aligned segments are
		/// only snapped. Others also apply spacing limits when they do not contradict each other,
		/// and then snap to the grid only when a grid line is reported for the envelope.
		/// </summary>
		private double AdjustPosition(int segment, double position, double[] lowerBounds, double[] upperBounds, Solution sol)
		{
			SegmentState solution = sol.States[segment];
			vliw envelope = new vliw(lowerBounds[segment], upperBounds[segment]);

			if (solution.IsGridAligned())
			{
				return grid.a(position, envelope, horizontal);
			}

			double newPosition = envelope.CYlU(position);
			double lowerBound = LimitLowerBound(segment, newPosition, lowerBounds, sol);
			double upperBound = LimitUpperBound(segment, newPosition, upperBounds, sol);
			if (upperBound >= lowerBound)
			{
				envelope = new vliw(lowerBound, upperBound);
				newPosition = envelope.CYlU(newPosition);
			}

			if (grid == null || solution.IsFixed())
			{
				return newPosition;
			}
			// A negative grid line means none was found in the envelope, so the unsnapped position
			// is kept.
			int gridLine = grid.a(envelope, horizontal, 2);
			if (gridLine < 0)
			{
				return newPosition;
			}
			return grid.a(newPosition, envelope, horizontal, gridLine);
		}


		/// <summary>
		/// Corrects the current layout of the given edge in the given graph so that no segment of the graph overlaps
		/// another one.
		/// </summary>
		/// <param name="segments"> The segments of the edge in <code>graph</code> which is to be corrected. </param>
		/// <param name="graph"> The graph the edge belongs to. </param>
		public static void CorrectOverlaps(sl2m segments, QlNU graph)
		{
			bool horizontal = segments.CYV2;
			zaldaNia.Layout.Router.Polyline.Grid grid = graph.AjcI.mjkI;
			int segmentCount = segments.SegmentCount();
			// Positive segments are processed from the highest index down, so each later segment
			// is already final when an earlier one measures against it. They only ever move up.
			for (int index = segmentCount - 1; index >= 0; index--)
			{
				ql7P segment = segments.XYVW(index);
				if (segment.NYVv() != rli6.Positive)
				{
					continue;
				}

				double bound = segment.dYVT().BYlO();
				double distance = GetMinDistance(segment, graph);
				for (int next = index + 1; next < segmentCount; next++)
				{
					ql7P other = segments.XYVW(next);
					double otherDistance = GetMinDistance(other, graph);
					double minDistance = Math.Max(distance, otherDistance);
					// Example: another segment at 40, minimum distance 5, interval upper 50 gives
					// bound 35; a segment at 30 then moves to 35.
					if (segment.tYVU().GYlp(other.tYVU()) < minDistance)
					{
						bound = Math.Min(bound, segments.dYVt(other) - minDistance);
					}
				}

				double position = segments.dYVt(segment);
				double newPosition;
				// With a grid, the segment snaps inside [position, bound] only when grid.a reports
				// that range as usable; otherwise it stays.
				if (grid == null || IsFixed(segment))
				{
					newPosition = bound;
				}
				else if (grid.a(new vliw(position, bound), horizontal))
				{
					newPosition = grid.a(bound, new vliw(position, bound), horizontal);
				}
				else
				{
					newPosition = position;
				}
				if (newPosition > position)
				{
					segments.kYVL(segment, newPosition);
				}
			}

			// Mirror sweep for Negative segments, from the lowest index up, which only ever move
			// down.
			for (int index = 0; index < segmentCount; index++)
			{
				ql7P segment = segments.XYVW(index);
				if (segment.NYVv() != rli6.Negative)
				{
					continue;
				}

				double bound = segment.dYVT().fYlu();
				double distance = GetMinDistance(segment, graph);
				for (int previous = index - 1; previous >= 0; previous--)
				{
					ql7P other = segments.XYVW(previous);
					double otherDistance = GetMinDistance(other, graph);
					double minDistance = Math.Max(distance, otherDistance);
					if (segment.tYVU().GYlp(other.tYVU()) < minDistance)
					{
						bound = Math.Max(bound, segments.dYVt(other) + minDistance);
					}
				}

				double position = segments.dYVt(segment);
				double newPosition;
				if (grid == null || IsFixed(segment))
				{
					newPosition = bound;
				}
				else if (grid.a(new vliw(position, bound), horizontal))
				{
					newPosition = grid.a(bound, new vliw(position, bound), horizontal);
				}
				else
				{
					newPosition = position;
				}
				if (newPosition < position)
				{
					segments.kYVL(segment, newPosition);
				}
			}
		}

		/// <summary>
		/// Uses the segment's own descriptor when SjnK is set; otherwise uses the largest
		/// descriptor value found under LYVk.
		/// </summary>
		private static double GetMinDistance(ql7P segment, QlNU graph)
		{
			bALm descriptors = graph.AjcI;
			if (segment.SjnK == null)
			{
				return GetMinDistance(segment.LYVk(), graph);
			}
			return descriptors.Ljk0(segment.SjnK).KjNz();
		}

		/// <summary>
		/// Depth-first walk with an explicit stack that returns the largest KjNz over child
		/// segments with SjnK set. Children without one are expanded through their own LYVk, unless
		/// that points back to the node being expanded; a null node gives 0.
		/// </summary>
		private static double GetMinDistance(Ul7q node, QlNU graph)
		{
			if (node == null)
			{
				return 0;
			}

			double distance = 0;
			bALm descriptors = graph.AjcI;
			Lqf3 pending = new Lqf3();
			pending.Add(node);
			while (!pending.rr())
			{
				Ul7q current = (Ul7q)pending.rm(pending.Count - 1);
				IIterator children = mqf8.c<object>(current.JYhS());
				while (children.HasNext())
				{
					ql7P child = (ql7P)children.Next();
					if (child.SjnK != null)
					{
						distance = Math.Max(distance, descriptors.Ljk0(child.SjnK).KjNz());
					}
					else if (child.LYVk() != null && !ReferenceEquals(child.LYVk(), current))
					{
						pending.Add(child.LYVk());
					}
				}
			}
			return distance;
		}

		/// <summary>
		/// Orders queue keys by the sizes array at compare time, so later edits to sizes take
		/// effect when entries are re-passed to q.b.
		/// </summary>
		private sealed class SizeComparer : IComparer<object>
		{
			private readonly double[] sizes;

			public SizeComparer(double[] sizes)
			{
				this.sizes = sizes;
			}

			public int Compare(object one, object other)
			{
				int oneIndex = gqw7.b((int?)one);
				int otherIndex = gqw7.b((int?)other);
				double g = sizes[oneIndex];
				double h = sizes[otherIndex];
				return g < h ? -1 : g > h ? 1 : 0;
			}
		}

		/// <summary>
		/// Result of one greedy pass: the stored states, the pass quality, the summed score,
		/// whether any segment overlaps and the proposed swap operations.
		/// </summary>
		internal sealed class Solution
		{
			internal readonly bool HasOverlaps;
			internal readonly int Score;
			internal readonly int Quality;
			internal readonly lqaY Operations;
			internal readonly SegmentState[] States;
			internal Solution(SegmentState[] states, int quality, int score, bool hasOverlaps, lqaY operations)
			{
				States = states;
				Score = score;
				HasOverlaps = hasOverlaps;
				Operations = operations;
				Quality = quality;
			}

			/// <summary>
			/// Higher quality wins, then higher score, then the solution whose Operations.a() is
			/// smaller.
			/// </summary>
			public bool IsBetterThan(Solution other)
			{
				if (Quality > other.Quality)
				{
					return true;
				}
				if (Quality < other.Quality)
				{
					return false;
				}
				if (Score > other.Score)
				{
					return true;
				}
				if (Score < other.Score)
				{
					return false;
				}
				return Operations.a() < other.Operations.a();
			}

			public bool HasValidOperation()
			{
				for (int i = 0; i < Operations.a(); i++)
				{
					if (((SwapOperation)Operations.b(i)).IsValid())
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Per-slot greedy result. State bits: 1 fixed, 2 in range, 4 crossing-free, 8 spaced, 16
		/// grid-aligned, 32 overlapping. TemporaryPosition is the only mutable field and is scratch
		/// for range scoring.
		/// </summary>
		internal sealed class SegmentState
		{

			internal readonly double Position;
			internal readonly sbyte State;
			internal readonly int Score;
			internal readonly bool Crossed;
			internal double TemporaryPosition;
			internal SegmentState(double position, sbyte state, bool crossed, int score)
			{
				this.Position = position;
				this.State = state;
				this.Score = score;
				this.Crossed = crossed;
			}

			/// <summary>
			/// Only the highest goal reached counts: overlap -1000, grid 16, spaced 15,
			/// crossing-free 10. A segment that is only in range scores 0.
			/// </summary>
			public static int GetScore(sbyte state)
			{
				if (IsOverlapping(state))
				{
					return -1000;
				}
				if (IsGridAligned(state))
				{
					return 16;
				}
				if (IsSpaced(state))
				{
					return 15;
				}
				if (IsCrossingFree(state))
				{
					return 10;
				}
				return 0;
			}

			public bool IsOverlapping()
			{
				return IsOverlapping(State);
			}

			public static bool IsOverlapping(sbyte state)
			{
				return (state & 32) != 0;
			}

			public bool IsFixed()
			{
				return (State & 1) != 0;
			}

			public bool IsInRange()
			{
				return (State & 2) != 0;
			}

			public bool IsCrossingFree()
			{
				return IsCrossingFree(State);
			}

			public static bool IsCrossingFree(sbyte state)
			{
				return (state & 4) != 0;
			}

			public bool IsSpaced()
			{
				return IsSpaced(State);
			}

			public static bool IsSpaced(sbyte state)
			{
				return (state & 8) != 0;
			}

			public bool IsGridAligned()
			{
				return IsGridAligned(State);
			}

			public static bool IsGridAligned(sbyte state)
			{
				return (state & 16) != 0;
			}
		}

		/// <summary>
		/// Answers predecessor and successor queries over the crossing graph.
		/// </summary>
		internal class SegmentOrder
		{
			/// <summary>
			/// Shared result list; each query clears and refills it, so a returned list is valid
			/// only until the next query on the same order.
			/// </summary>
			private readonly IntList buffer;
			private readonly SegmentOptimizer optimizer;

			public virtual int GetSegment(int position)
			{
				return position;
			}

			public virtual int GetPosition(int segment)
			{
				return segment;
			}

			public virtual IntList GetPredecessors(int position)
			{
				return Collect(position, true);
			}

			public virtual IntList GetSuccessors(int position)
			{
				return Collect(position, false);
			}

			/// <summary>
			/// Collects crossing-graph neighbours of the segment at this slot, reading sources
			/// along the CApn chain and targets along the GApt chain, keeps those on the requested
			/// side in this order and returns logical indices. It returns null when there are none.
			/// </summary>
			private IntList Collect(int position, bool predecessors)
			{
				IntList result = null;
				int logicalSegment = GetSegment(position);
				SegmentNode node = optimizer.crossingNodes[logicalSegment];
				for (zaldaNia.Algorithms.Edge edge = node.CApn; edge != null; edge = edge.cAyg)
				{
					int source = ((SegmentNode)edge.Source).Index;
					int sourcePos = GetPosition(source);
					if (predecessors ? sourcePos < position : sourcePos > position)
					{
						if (result == null)
						{
							result = buffer;
							result.Clear();
						}
						result.Add(source);
					}
				}
				for (zaldaNia.Algorithms.Edge edge = node.GApt; edge != null; edge = edge.gAyd)
				{
					int target = ((SegmentNode)edge.Target).Index;
					int targetPos = GetPosition(target);
					if (predecessors ? targetPos < position : targetPos > position)
					{
						if (result == null)
						{
							result = buffer;
							result.Clear();
						}
						result.Add(target);
					}
				}
				return result;
			}

			public SegmentOrder(SegmentOptimizer optimizer)
			{
				this.optimizer = optimizer;
				buffer = new IntList(this.optimizer.segments.SegmentCount() * 5);
			}
		}

		/// <summary>
		/// A growable list of integers that is reused for the results of crossing graph queries.
		/// </summary>
		internal sealed class IntList
		{
			internal int Count;
			internal int[] Values;

			internal IntList(int initialCapacity)
			{
				Values = new int[initialCapacity];
			}

			/// <summary>
			/// Doubles the array when full and copies the old entries over.
			/// </summary>
			internal void Add(int entry)
			{
				if (Count == Values.Length)
				{
					int[] newValues = new int[Count * 2];
					Array.Copy(Values, 0, newValues, 0, Values.Length);
					Values = newValues;
				}

				Values[Count] = entry;
				Count++;
			}

			internal void Clear()
			{
				Count = 0;
			}
		}

		/// <summary>
		/// Directed graph to store crossings.
		/// </summary>
		internal sealed class CrossingGraph : zaldaNia.Algorithms.Graph
		{
			internal SegmentNode CreateSegmentNode()
			{
				return new SegmentNode(this);
			}
		}

		/// <summary>
		/// A segment in a crossing graph.
		/// </summary>
		internal sealed class SegmentNode : rAp6
		{
			internal int Index;

			internal SegmentNode(zaldaNia.Algorithms.Graph graph) : base(graph)
			{
			}
		}

		/// <summary>
		/// Order in which one segment is rotated to another slot and the segments between them
		/// shift by one. Example with five segments, Swap(3, 1): segmentAt becomes [0,3,1,2,4] and
		/// positionOf [0,2,3,1,4].
		/// </summary>
		internal class SwappedSegmentOrder : SegmentOrder
		{
			private readonly int[] segmentAt;
			private readonly int[] positionOf;
			private readonly SegmentOptimizer optimizer;

			internal SwappedSegmentOrder(SegmentOptimizer optimizer) : base(optimizer)
			{
				this.optimizer = optimizer;
				segmentAt = new int[this.optimizer.segments.SegmentCount()];
				positionOf = new int[this.optimizer.segments.SegmentCount()];
			}

			/// <summary>
			/// Rebuilds both arrays from scratch, so only the latest rotation is ever active.
			/// </summary>
			public virtual void Swap(int segment, int target)
			{
				bool movesDown = segment > target;

				for (int segmentIndex = 0; segmentIndex < optimizer.segments.SegmentCount(); segmentIndex++)
				{
					if (segmentIndex < segment && segmentIndex < target || segmentIndex > segment && segmentIndex > target)
					{
						segmentAt[segmentIndex] = segmentIndex;
						positionOf[segmentIndex] = segmentIndex;
					}
					else if (segmentIndex != segment && segmentIndex != target)
					{
						segmentAt[segmentIndex] = movesDown ? segmentIndex - 1 : segmentIndex + 1;
						positionOf[segmentIndex] = movesDown ? segmentIndex + 1 : segmentIndex - 1;
					}
				}

				segmentAt[segment] = movesDown ? segment - 1 : segment + 1;
				positionOf[segment] = target;

				segmentAt[target] = segment;
				positionOf[target] = movesDown ? target + 1 : target - 1;
			}

			public override int GetSegment(int position)
			{
				return segmentAt[position];
			}

			public override int GetPosition(int segment)
			{
				return positionOf[segment];
			}
		}

		/// <summary>
		/// Reorder candidate for Optimize: move Segment to SegmentTarget, or Start to StartTarget;
		/// -1 marks a missing target.
		/// </summary>
		internal class SwapOperation
		{
			internal int Segment;
			internal int SegmentTarget;
			internal int Start;
			internal int StartTarget;

			internal SwapOperation(int segment, int segmentTarget, int start, int startTarget)
			{
				this.Segment = segment;
				this.SegmentTarget = segmentTarget;
				this.Start = start;
				this.StartTarget = startTarget;
			}

			internal virtual bool IsValid()
			{
				return SegmentTarget != -1 || StartTarget != -1;
			}
		}
	}

}
