/*
 * Chooses a port candidate for each edge end at each node of a layered drawing. The choice is
 * written as a side constraint and, for candidates with a fixed point, as the edge's end point.
 * HYmi runs first: for every node, PreassignPorts solves a small min-cost flow from edges to
 * candidates and stores the chosen list in assignments. The later per-node PYmM pass calls
 * AssignNodePorts, which spreads a stored list around the node's sides, applies single candidates
 * directly, or calls OptimizeNodePorts. That method builds a candidate-to-edge choice graph, takes
 * the cheapest arc per edge, then improves the result by annealing and pairwise swaps under the
 * time budget checked by MayContinue. The wqFz helper is enabled in HYmi and called around both
 * passes.
 */
using System;
using zaldaNia.Algorithms;
namespace qAP9
{
	/// <summary>
	/// State is shared across passes: assignments is filled by HYmi and read by AssignNodePorts,
	/// while startTime and withinTime are reset in the public PYmM and read by MayContinue.
	/// </summary>
	public class ulf5 : mlwq
	{
		/// <summary>
		/// IsSharedConstraint tests a constraint against these eight fields with ==, and
		/// GetSharedConstraint hands them out. ToConstraint instead calls Jlly.Create anew for each
		/// edge.
		/// </summary>
		private static readonly Jlly WeakSouth = Jlly.Create(Nqzi.South, false);
		private static readonly Jlly WeakNorth = Jlly.Create(Nqzi.North, false);
		private static readonly Jlly WeakWest = Jlly.Create(Nqzi.West, false);
		private static readonly Jlly WeakEast = Jlly.Create(Nqzi.East, false);
		private static readonly Jlly StrongSouth = Jlly.Create(Nqzi.South, true);
		private static readonly Jlly StrongNorth = Jlly.Create(Nqzi.North, true);
		private static readonly Jlly StrongWest = Jlly.Create(Nqzi.West, true);
		private static readonly Jlly StrongEast = Jlly.Create(Nqzi.East, true);
		/// <summary>
		/// Value of gqw7.d() taken when the public PYmM pass starts; MayContinue measures
		/// maxDuration against it.
		/// </summary>
		private long startTime;
		/// <summary>
		/// Once MayContinue sets this to false, later checks return false without reading the clock
		/// again. PYmM resets it to true before each pass.
		/// </summary>
		private bool withinTime;
		/// <summary>
		/// Weight that ComputeCost adds once per counted crossing pair; pYpj rejects negative
		/// values.
		/// </summary>
		private double crossingCost = 10.0;
		/// <summary>
		/// Scales the 6.0 * penaltyValue term that GetSideCost adds when a candidate misses the
		/// side mask; nYpR rejects negatives.
		/// </summary>
		private double penaltyValue = 1.0;
		/// <summary>
		/// ComputeCost charges this once per unit by which a candidate's usage exceeds its
		/// capacity; NYp3 rejects negatives.
		/// </summary>
		private double penaltyCost = 100.0;
		/// <summary>
		/// Number of annealing rounds used when MayContinue allows the full search. Anneal
		/// multiplies the temperature by 0.85 after each round.
		/// </summary>
		private int rounds = 20;
		/// <summary>
		/// Anneal runs stepsPerEdge * (choiceGraph.E - edge count) moves per round, so a value of 5
		/// with E - edges = 7 gives 35 moves.
		/// </summary>
		private int stepsPerEdge = 5;
		/// <summary>
		/// Per-node result of PreassignPorts: the list of candidates the flow picked, or null when
		/// some edge could not be served. AssignNodePorts uses it only for nodes whose edges report
		/// no candidates.
		/// </summary>
		private NqCc assignments;
		/// <summary>
		/// Time budget in gqw7.d() units. long.MaxValue turns the time check in MayContinue off.
		/// </summary>
		private long maxDuration = 9223372036854775807L;
		private bool deterministic = true;
		/// <summary>
		/// Companion object, called from BYp9 and both PYmM methods only while helperEnabled is
		/// true; KYpV and AYpq forward to it.
		/// </summary>
		private wqFz helper;
		/// <summary>
		/// Decided in HYmi by CanUseHelper and then helper.a; stays false if either check fails.
		/// </summary>
		private bool helperEnabled;
		private xqHP context;
		/// <summary>
		/// Built per node in OptimizeNodePorts before MayContinue first polls it, so MayContinue
		/// depends on OptimizeNodePorts having set it.
		/// </summary>
		private khli abortHandler;
		/// <summary>
		/// A budget other than long.MaxValue makes MayContinue compare elapsed time, but only for
		/// choice graphs with 10 or more arcs.
		/// </summary>
		internal virtual long tYpH()
		{
			return this.maxDuration;
		}
		internal virtual void fYpA(long e)
		{
			this.maxDuration = e;
		}
		/// <summary>
		/// Get and set a value that lives in the helper, not in this class.
		/// </summary>
		internal virtual double KYpV()
		{
			return this.helper.b();
		}
		internal virtual void AYpq(double e)
		{
			this.helper.a(e);
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool VYG4()
		{
			return this.deterministic;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void aYGQ(bool e)
		{
			this.deterministic = e;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double sYph()
		{
			return this.penaltyValue;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void nYpR(double e)
		{
			// Zero is accepted; only values below zero throw.
			if (e < 0.0)
			{
				throw new System.ArgumentException("Penalty value must be non-negative: " + e.ToString());
			}
			this.penaltyValue = e;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double xYpP()
		{
			return this.crossingCost;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void pYpj(double e)
		{
			if (e < 0.0)
			{
				throw new System.ArgumentException("Crossing penalty must be non-negative: " + e.ToString());
			}
			this.crossingCost = e;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual double yYpu()
		{
			return this.penaltyCost;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void NYp3(double e)
		{
			if (e < 0.0)
			{
				throw new System.ArgumentException("Penalty cost must be non-negative: " + e.ToString());
			}
			this.penaltyCost = e;
		}
		/// <summary>
		/// Round count for Anneal when time allows; xYp1 stores any value unchecked, and zero or
		/// less runs no rounds.
		/// </summary>
		internal virtual int zYpO()
		{
			return this.rounds;
		}
		internal virtual void xYp1(int e)
		{
			this.rounds = e;
		}
		/// <summary>
		/// Factor for Anneal's steps per round; iYpp stores any value unchecked.
		/// </summary>
		internal virtual int WYpm()
		{
			return this.stepsPerEdge;
		}
		internal virtual void iYpp(int e)
		{
			this.stepsPerEdge = e;
		}
		/// <summary>
		/// Only the helper is created here. assignments is built in HYmi, and abortHandler in
		/// OptimizeNodePorts.
		/// </summary>
		public ulf5()
		{
			this.helper = new wqFz();
		}
		/// <summary>
		/// Two ends without layer data both yield -1, so such an edge counts as same-partition.
		/// </summary>
		private static bool HasSamePartition(zaldaNia.Algorithms.Edge edge, pVhg layers)
		{
			return ulf5.GetPartitionId(edge.Source, layers) == ulf5.GetPartitionId(edge.Target, layers);
		}
		/// <summary>
		/// -1 stands for a node with no layer data in layers.
		/// </summary>
		private static int GetPartitionId(rAp6 node, pVhg layers)
		{
			oVhv data = layers.rjgw(node);
			if (data != null)
			{
				return data.JjgX();
			}
			return -1;
		}
		/// <summary>
		/// For orientations 0 and 2, only candidates matching North or South pass; for 1 and 3,
		/// only West or East. An Undefined side or any other orientation value fails.
		/// PreassignPorts applies this only to same-partition edges.
		/// </summary>
		private bool IsSideAllowed(LllN candidate)
		{
			if (candidate.WjI7() == lqzF.Undefined)
			{
				return false;
			}
			sbyte orientation = (sbyte)this.ojiL();
			if (orientation == 2 || orientation == 0)
			{
				if (candidate.WjIM(lqzF.North) || candidate.WjIM(lqzF.South))
				{
					return true;
				}
				return false;
			}
			if (orientation == 1 || orientation == 3)
			{
				return candidate.WjIM(lqzF.West) || candidate.WjIM(lqzF.East);
			}
			return false;
		}
		/// <summary>
		/// True when the candidate matches none of the bits in GetSideMask(!atSource), the mask of
		/// the other end role. GetSideCost charges that case most, and PreassignPorts takes it as a
		/// reason to write a constraint.
		/// </summary>
		private bool LacksSideMask(bool atSource, LllN candidate)
		{
			return !candidate.WjIM((lqzF)this.GetSideMask(!atSource));
		}
		/// <summary>
		/// Returns one side bit per orientation and end, and the two ends always get the two bits
		/// of one pair. For example, orientation 2 gives 1 at the source and 2 at the target, and
		/// orientation 1 gives 4 and 8.
		/// </summary>
		private static int GetFlowSide(sbyte orientation, bool atSource)
		{
			if (atSource)
			{
				switch (orientation)
				{
				case 2:
					return 1;
				case 1:
					return 4;
				case 3:
					return 8;
				default:
					return 2;
				}
			}
			switch (orientation)
			{
			case 3:
				return 4;
			case 1:
				return 8;
			case 2:
				return 2;
			default:
				return 1;
			}
		}
		/// <summary>
		/// Tests the candidate against the single bit GetFlowSide picks for the current orientation
		/// and end.
		/// </summary>
		private bool HasFlowSide(bool atSource, LllN candidate)
		{
			return candidate.WjIM((lqzF)ulf5.GetFlowSide((sbyte)this.ojiL(), atSource));
		}
		/// <summary>
		/// Walks the out-arcs of a flow-graph node. Arc targets with no candidate, such as the
		/// sink, are skipped, so zero or one candidate counts as uniform.
		/// </summary>
		private static bool HaveUniformSides(rAp6 node, IDataProvider candidateOf)
		{
			LllN first = null;
			for (fqJR cursor = node.BApE(null); cursor.vj5N(); cursor.fj57())
			{
				LllN candidate = (LllN)candidateOf.Get(cursor.SjnK.Target);
				if (candidate != null)
				{
					if (first != null && first.WjI7() != candidate.WjI7())
					{
						return false;
					}
					first = candidate;
				}
			}
			return true;
		}
		/// <summary>
		/// Returns true as soon as two distinct candidates have an oriented side sharing a bit with
		/// mask; zero or one match returns false.
		/// </summary>
		private bool HasSeveralMatching(rAp6 node, IDataProvider candidateOf, int mask)
		{
			System.Collections.Generic.ISet<object> matching = new oqwb(8);
			for (fqJR cursor = node.BApE(null); cursor.vj5N(); cursor.fj57())
			{
				LllN candidate = (LllN)candidateOf.Get(cursor.SjnK.Target);
				if (candidate != null)
				{
					int side = (int)candidate.sjIX(this.ojiL());
					if ((mask & side) != 0)
					{
						matching.Add(candidate);
					}
					if (matching.Count > 1)
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// True only for the four single-side values 1, 2, 4 and 8; combined sides and Undefined
		/// fail.
		/// </summary>
		private static bool HasFixedSide(LllN candidate)
		{
			int side = (int)candidate.WjI7();
			if (side == 4 || side == 8 || side == 1)
			{
				return true;
			}
			return side == 2;
		}
		private static bool IsWithoutLayerData(rAp6 node, pVhg layers)
		{
			return layers.rjgw(node) == null;
		}
		/// <summary>
		/// Point candidates (XjIk) start at 0.5, others at 0. Missing the side mask adds 3 for a
		/// reversed edge or 5 otherwise, plus 6 * penaltyValue. For example, a point candidate on a
		/// non-reversed edge with penaltyValue 1 costs 0.5 + 5 + 6 = 11.5. Otherwise, missing the
		/// flow side adds 1.
		/// </summary>
		private double GetSideCost(LllN candidate, zaldaNia.Algorithms.Edge edge, pVhg layers, bool atSource)
		{
			double cost;
			if (candidate.XjIk)
			{
				cost = 0.5;
			}
			else
			{
				cost = 0.0;
			}
			if (this.LacksSideMask(atSource, candidate))
			{
				bool reversed = layers.Ajgf(edge).njtM();
				int penalty;
				if (reversed)
				{
					penalty = 3;
				}
				else
				{
					penalty = 5;
				}
				return cost + penalty + 6.0 * this.sYph();
			}
			if (!this.HasFlowSide(atSource, candidate))
			{
				return cost + 1.0;
			}
			return cost;
		}
		/// <summary>
		/// Grouped dummy edges get their own scale. If the original edge spans adjacent layers and
		/// the candidate has a flow side at either end, the cost is 0.5. Otherwise it is 1 when the
		/// oriented candidate has the vertical side GetVerticalSide picks, else 0. All other edges
		/// fall through to GetSideCost.
		/// </summary>
		private double GetCandidateCost(LllN candidate, zaldaNia.Algorithms.Edge edge, pVhg layers, bool atSource)
		{
			if (ulf5.IsGroupedDummyEdge(edge, layers))
			{
				zaldaNia.Algorithms.Edge original = layers.Ajgf(edge).Yjgo();
				int sourceLayer = layers.rjgw(original.Source).GjgK();
				int targetLayer = layers.rjgw(original.Target).GjgK();
				if (System.Math.Abs(sourceLayer - targetLayer) == 1)
				{
					if (this.HasFlowSide(true, candidate) || this.HasFlowSide(false, candidate))
					{
						return 0.5;
					}
				}
				rAp6 end;
				// Whichever end of the dummy edge has layer data is taken as the real node end,
				// and fromSource records whether it is the original edge's source.
				if (ulf5.IsWithoutLayerData(edge.Source, layers))
				{
					end = edge.Target;
				}
				else
				{
					end = edge.Source;
				}
				bool fromSource = original.Source == end;
				int side = ulf5.GetVerticalSide(sourceLayer, targetLayer, fromSource);
				if (this.Transform(candidate, (sbyte)this.ojiL()).WjIM((lqzF)side))
				{
					return 1.0;
				}
				return 0.0;
			}
			return this.GetSideCost(candidate, edge, layers, atSource);
		}
		/// <summary>
		/// Returns 8 or 4 by layer order and end. For layers 2 and 5 the source gets 8 and the
		/// target 4; for equal layers or 5 and 2 it is the other way round.
		/// </summary>
		private static int GetVerticalSide(int firstLayer, int secondLayer, bool fromSource)
		{
			int result;
			if (firstLayer < secondLayer)
			{
				if (fromSource)
				{
					result = 8;
				}
				else
				{
					result = 4;
				}
			}
			else if (fromSource)
			{
				result = 4;
			}
			else
			{
				result = 8;
			}
			return result;
		}
		/// <summary>
		/// True only when layers maps the edge to an original edge (Yjgo) between two Normal nodes
		/// of the same partition, and at least one end of this edge has no layer data.
		/// </summary>
		private static bool IsGroupedDummyEdge(zaldaNia.Algorithms.Edge edge, pVhg layers)
		{
			zaldaNia.Algorithms.Edge original = layers.Ajgf(edge).Yjgo();
			if (original == null || !ulf5.IsNormalNode(original.Source, layers) || !ulf5.IsNormalNode(original.Target, layers))
			{
				return false;
			}
			if (!ulf5.IsWithoutLayerData(edge.Source, layers) && !ulf5.IsWithoutLayerData(edge.Target, layers))
			{
				return false;
			}
			return ulf5.GetPartitionId(original.Source, layers) == ulf5.GetPartitionId(original.Target, layers);
		}
		/// <summary>
		/// Reads rjgw(node) without a null check, so the node must have layer data.
		/// </summary>
		private static bool IsNormalNode(rAp6 node, pVhg layers)
		{
			return layers.rjgw(node).Wjg7 == HierarchicNodeType.Normal;
		}
		/// <summary>
		/// Edges across partitions use GetSideCost. Inside a partition, the base cost (0.5 for
		/// point candidates) gets +2 if the candidate has the flow side at the end chosen by
		/// !pjtc(), +4 at the other end, else +1 when the oriented candidate has the vertical side,
		/// else +0. For example, a non-point candidate with neither flow side but with the vertical
		/// side costs 1.
		/// </summary>
		private double GetAssignmentCost(LllN candidate, zaldaNia.Algorithms.Edge edge, pVhg layers, bool atSource)
		{
			double cost;
			if (candidate.XjIk)
			{
				cost = 0.5;
			}
			else
			{
				cost = 0.0;
			}
			if (!ulf5.HasSamePartition(edge, layers))
			{
				return this.GetSideCost(candidate, edge, layers, atSource);
			}
			bool reversed = layers.Ajgf(edge).pjtc();
			if (this.HasFlowSide(!reversed, candidate))
			{
				return cost + 2.0;
			}
			if (this.HasFlowSide(reversed, candidate))
			{
				return cost + 4.0;
			}
			int sourceLayer = layers.rjgw(edge.Source).GjgK();
			int targetLayer = layers.rjgw(edge.Target).GjgK();
			int side = ulf5.GetVerticalSide(sourceLayer, targetLayer, atSource);
			LllN transformed = this.Transform(candidate, (sbyte)this.ojiL());
			if (transformed.WjIM((lqzF)side))
			{
				return cost + 1.0;
			}
			return cost + 0.0;
		}
		/// <summary>
		/// Keeps the entries of a candidate set whose candidate passes MatchesConstraint, in
		/// iteration order.
		/// </summary>
		private System.Collections.Generic.ICollection<object> FilterCandidates(eqUe candidateSet, Jlly constraint, fhpl point)
		{
			Lqf3 result = new Lqf3();
			IIterator entries = candidateSet.PjL3;
			while (entries.HasNext())
			{
				LllN candidate = ((eqUe.zqUN)entries.Next()).OjL9;
				if (this.MatchesConstraint(candidate, constraint, point))
				{
					result.Add(candidate);
				}
			}
			return result;
		}
		/// <summary>
		/// Reads the current end point of the edge from graph.Pj2h at the requested end.
		/// </summary>
		private static fhpl GetEndPoint(zaldaNia.Algorithms.Edge edge, bool atSource, LqyC graph)
		{
			if (!atSource)
			{
				return graph.Pj2h(edge).TargetPoint;
			}
			return graph.Pj2h(edge).SourcePoint;
		}
		/// <summary>
		/// Point candidates are compared with the edge's current end point using exact double
		/// equality, so a point that differs by rounding fails.
		/// </summary>
		private bool MatchesConstraint(LllN candidate, Jlly constraint, fhpl point)
		{
			sbyte orientation = (sbyte)this.ojiL();
			int mirror = (int)this.rjNV();
			int side = (int)candidate.sjIX((YqQ4)orientation);
			double x;
			if (candidate.XjIk)
			{
				x = candidate.hjIJ((YqQ4)orientation, (Wqzp)mirror);
			}
			else
			{
				x = 0.0;
			}
			double y;
			if (candidate.XjIk)
			{
				y = candidate.mjIK((YqQ4)orientation, (Wqzp)mirror);
			}
			else
			{
				y = 0.0;
			}
			// When VjIt holds, only a point candidate sitting exactly on the end point survives.
			if (constraint.VjIt())
			{
				if (!candidate.XjIk || x != point.rhp3 || y != point.LhpO)
				{
					return false;
				}
			}
			// Once vjIS holds, any candidate that passed the point test matches; failing that, an
			// oriented side of 255 matches, and otherwise the side must equal BjIn.
			if (constraint.vjIS())
			{
				return true;
			}
			if (side == 255)
			{
				return true;
			}
			return side == (sbyte)constraint.BjIn();
		}
		/// <summary>
		/// Same filter over a plain collection, such as the edge's own list.
		/// </summary>
		private System.Collections.Generic.ICollection<object> FilterCandidates(System.Collections.Generic.ICollection<object> given, Jlly constraint, fhpl point)
		{
			Lqf3 result = new Lqf3();
			IIterator entries = mqf8.c<object>(given);
			while (entries.HasNext())
			{
				LllN candidate = (LllN)entries.Next();
				if (this.MatchesConstraint(candidate, constraint, point))
				{
					result.Add(candidate);
				}
			}
			return result;
		}
		/// <summary>
		/// Precedence: with no constraint at this end, the edge's own list is returned unfiltered,
		/// possibly null. With a constraint, the own list is filtered if present, else the node's
		/// candidate set, else null.
		/// </summary>
		private System.Collections.Generic.ICollection<object> GetCandidates(zaldaNia.Algorithms.Edge edge, bool atSource, pVhg layers, LqyC graph)
		{
			EqhX edgeData = layers.Ajgf(edge);
			Jlly constraint;
			if (atSource)
			{
				constraint = edgeData.yjt7();
			}
			else
			{
				constraint = edgeData.yjtk();
			}
			fhpl point = ulf5.GetEndPoint(edge, atSource, graph);
			System.Collections.Generic.ICollection<object> given;
			if (atSource)
			{
				given = edgeData.Oj7z();
			}
			else
			{
				given = edgeData.rjkA();
			}
			rAp6 end;
			if (atSource)
			{
				end = edge.Source;
			}
			else
			{
				end = edge.Target;
			}
			eqUe candidateSet = ulf5.GetCandidateSet(end, graph);
			if (constraint == null)
			{
				return given;
			}
			if (given != null)
			{
				return this.FilterCandidates(given, constraint, point);
			}
			if (candidateSet == null)
			{
				return null;
			}
			return this.FilterCandidates(candidateSet, constraint, point);
		}
		/// <summary>
		/// Returns null when the graph has no eqUe.wqU2 provider or it holds nothing for the node.
		/// </summary>
		private static eqUe GetCandidateSet(rAp6 node, LqyC graph)
		{
			IDataProvider sets = graph.ijb7(eqUe.wqU2);
			if (sets != null)
			{
				return (eqUe)sets.Get(node);
			}
			return null;
		}
		/// <summary>
		/// Returns null when no map is registered.
		/// </summary>
		private static zaldaNia.Algorithms.Edge GetMappedEdge(zaldaNia.Algorithms.Edge edge, IDataProvider map)
		{
			if (map != null)
			{
				return (zaldaNia.Algorithms.Edge)map.Get(edge);
			}
			return null;
		}
		/// <summary>
		/// Builds a min-cost flow from source through one node per edge end to candidate nodes and
		/// the sink, solves it, and keeps the chosen candidate per edge. Some choices are turned
		/// into shared side constraints at once. The collected list is stored in assignments only
		/// when every edge reached a real candidate.
		/// </summary>
		private void PreassignPorts(rAp6 node, LqyC graph, pVhg layers, Iqqv constraints, lqT7 sameLayerInfo)
		{
			zaldaNia.Algorithms.Graph flowGraph = new zaldaNia.Algorithms.Graph();
			rAp6 source = flowGraph.tjbA();
			rAp6 sink = flowGraph.tjbA();
			XqXT capacities = uhOT.ahOd();
			XqXT costs = uhOT.ahOd();
			NqCc candidateOf = uhOT.chOk();
			Cqsf sharedNodes = new Cqsf();
			// Each shared entry becomes a node whose arc to the sink carries the entry's djLR
			// capacity, limiting how many edges can use it. Its cost is 6 * (1 + EjIW) capped at
			// 1000, so EjIW 2 gives 18.
			eqUe candidateSet = ulf5.GetCandidateSet(node, graph);
			if (candidateSet != null)
			{
				IIterator entries = candidateSet.PjL3;
				while (entries.HasNext())
				{
					eqUe.zqUN entry = (eqUe.zqUN)entries.Next();
					rAp6 sharedNode = flowGraph.tjbA();
					candidateOf.Set(sharedNode, entry.OjL9);
					sharedNodes.Add(sharedNode);
					zaldaNia.Algorithms.Edge toSink = flowGraph.fjbV(sharedNode, sink);
					capacities.SetInt(toSink, entry.djLR());
					costs.SetDouble(toSink, System.Math.Min(1000.0, 6.0 * (1.0 + entry.OjL9.EjIW())));
				}
			}
			bool complete = true;
			bool checkSameLayer = false;
			if (sameLayerInfo != null)
			{
				checkSameLayer = sameLayerInfo.a();
			}
			IDataProvider sourceGroupEdges = graph.ijb7(HqUs.XqUa);
			IDataProvider targetGroupEdges = graph.ijb7(HqUs.nqUD);
			XqXT edgeNodes = uhOT.ahOd();
			XqXT grouped = uhOT.ahOd();
			// QApv iterates all edges at the node. Each edge is either skipped or given an edge
			// node.
			for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				EqhX edgeData = layers.Ajgf(edge);
				bool outgoing = edge.Source.Equals(node);
				IDataProvider groupEdges;
				if (outgoing)
				{
					groupEdges = sourceGroupEdges;
				}
				else
				{
					groupEdges = targetGroupEdges;
				}
				zaldaNia.Algorithms.Edge groupEdge = ulf5.GetMappedEdge(edge, groupEdges);
				// Edges mapped through the group-edge providers get no flow node here; only their
				// mapped edge is marked in grouped.
				if (groupEdge != null)
				{
					grouped.SetBool(groupEdge, true);
					continue;
				}
				// With same-layer information present, edges it reports (checked through their
				// original edge when there is one) are left out.
				if (checkSameLayer)
				{
					zaldaNia.Algorithms.Edge original;
					if (edgeData.Yjgo() != null)
					{
						original = edgeData.Yjgo();
					}
					else
					{
						original = edge;
					}
					if (sameLayerInfo.a(original))
					{
						continue;
					}
				}
				System.Collections.Generic.ICollection<object> given;
				if (outgoing)
				{
					given = edgeData.Oj7z();
				}
				else
				{
					given = edgeData.rjkA();
				}
				// When kqOp holds for the shared-node list and the edge has no own candidates, the
				// edge gets no flow node and does not affect complete.
				if (sharedNodes.kqOp() && (given == null || mqf8.b<object>(given)))
				{
					continue;
				}
				System.Collections.Generic.ICollection<object> candidates = this.GetCandidates(edge, outgoing, layers, graph);
				bool hasCandidates = candidates != null && !mqf8.b<object>(candidates);
				bool constrained;
				if (outgoing)
				{
					constrained = edgeData.yjt7() != null;
				}
				else
				{
					constrained = edgeData.yjtk() != null;
				}
				// A constrained end with no candidate left marks the node incomplete, so
				// assignments will hold null for it.
				if (constrained && !hasCandidates)
				{
					complete = false;
					continue;
				}
				rAp6 edgeNode = flowGraph.tjbA();
				edgeNodes.Set(edge, edgeNode);
				// Each edge node takes one unit from the source. Its overflow arc to the sink
				// costs 100000, so an edge without a usable candidate can still pass its unit. The
				// result loop below treats any arc costing 100000 or more as failure.
				zaldaNia.Algorithms.Edge supply = flowGraph.fjbV(source, edgeNode);
				capacities.SetInt(supply, 1);
				costs.SetDouble(supply, 0.0);
				zaldaNia.Algorithms.Edge overflow = flowGraph.fjbV(edgeNode, sink);
				capacities.SetInt(overflow, 1);
				costs.SetDouble(overflow, 100000.0);
				// NodeKey compares candidates by reference, so the same candidate object reached
				// from several edges shares one node, whose sink arc has capacity int.MaxValue.
				System.Collections.Generic.IDictionary<object, object> candidateNodes = new Bqwq();
				if (hasCandidates)
				{
					IIterator entries = mqf8.c<object>(candidates);
					while (entries.HasNext())
					{
						LllN candidate = (LllN)entries.Next();
						rAp6 candidateNode = (rAp6)candidateNodes[NodeKey.Of(candidate)];
						if (candidateNode == null)
						{
							candidateNode = flowGraph.tjbA();
							candidateNodes[NodeKey.Of(candidate)] = candidateNode;
							candidateOf.Set(candidateNode, candidate);
							zaldaNia.Algorithms.Edge toSink = flowGraph.fjbV(candidateNode, sink);
							capacities.SetInt(toSink, int.MaxValue);
							costs.SetDouble(toSink, System.Math.Min(1000.0, 6.0 * (1.0 + candidate.EjIW())));
						}
						zaldaNia.Algorithms.Edge choice = flowGraph.fjbV(edgeNode, candidateNode);
						capacities.SetInt(choice, 1);
						costs.SetDouble(choice, System.Math.Min(1000.0, this.GetAssignmentCost(candidate, edge, layers, outgoing)));
					}
				}
				// Links the edge to the shared nodes. If the edge has its own candidates, only
				// shared candidates also in that list are linked. A per-edge node duplicating a
				// shared candidate is passed to ejbq when SjbO reports it.
				if (!sharedNodes.kqOp())
				{
					for (gqJh shared = sharedNodes.iqsw(); shared.vj5N(); shared.fj57())
					{
						rAp6 sharedNode = shared.qjnJ;
						LllN sharedCandidate = (LllN)candidateOf.Get(sharedNode);
						rAp6 duplicate = (rAp6)candidateNodes[NodeKey.Of(sharedCandidate)];
						if (hasCandidates && duplicate == null)
						{
							continue;
						}
						zaldaNia.Algorithms.Edge choice = flowGraph.fjbV(edgeNode, sharedNode);
						capacities.SetInt(choice, 1);
						costs.SetDouble(choice, System.Math.Min(1000.0, this.GetAssignmentCost(sharedCandidate, edge, layers, outgoing)));
						if (duplicate != null && flowGraph.SjbO(duplicate))
						{
							flowGraph.ejbq(duplicate);
						}
					}
				}
			}
			Lqf3 assigned = new Lqf3();
			// phGr.chGn fills flow for the graph; with no arcs, nothing is solved and assigned
			// stays empty.
			if (flowGraph.vAmy() > 0)
			{
				XqXT flow = uhOT.ahOd();
				phGr.chGn(flowGraph, source, sink, capacities, costs, flow, null);
				sbyte orientation = (sbyte)this.ojiL();
				int mirror = (int)this.rjNV();
				for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					rAp6 edgeNode = (rAp6)edgeNodes.Get(edge);
					if (edgeNode == null)
					{
						continue;
					}
					bool outgoing = edge.Source.Equals(node);
					// The first out-arc of the edge node carrying flow is taken as the edge's
					// choice; the loop breaks after it.
					for (fqJR arcs = edgeNode.BApE(null); arcs.vj5N(); arcs.fj57())
					{
						if (flow.GetInt(arcs.SjnK) <= 0)
						{
							continue;
						}
						if (!(costs.GetDouble(arcs.SjnK) < 100000.0))
						{
							complete = false;
							break;
						}
						LllN candidate = (LllN)candidateOf.Get(arcs.SjnK.Target);
						assigned.Add(candidate);
						bool isGrouped = grouped.GetBool(edge);
						// A constraint is written only when one of these holds: the edge was
						// grouped, the candidate misses the side mask, it has a fixed side shared
						// by all of this edge's candidates, or a same-partition edge has an
						// allowed side.
						if (isGrouped || this.LacksSideMask(outgoing, candidate) || (ulf5.HasFixedSide(candidate) && ulf5.HaveUniformSides(edgeNode, (IDataProvider)candidateOf)) || (ulf5.HasSamePartition(edge, layers) && this.IsSideAllowed(candidate)))
						{
							int sideIndex = this.GetSideIndex(candidate, outgoing);
							// A strong constraint also fixes the end point. It needs a point
							// candidate that is grouped or has no rival candidate matching
							// sideIndex.
							bool strong = candidate.XjIk && (isGrouped || !this.HasSeveralMatching(edgeNode, (IDataProvider)candidateOf, sideIndex));
							if (strong)
							{
								double x = candidate.hjIJ((YqQ4)orientation, (Wqzp)mirror);
								double y = candidate.mjIK((YqQ4)orientation, (Wqzp)mirror);
								if (outgoing)
								{
									graph.sjai(edge, new fhpl(x, y));
								}
								else
								{
									graph.PjaM(edge, new fhpl(x, y));
								}
							}
							constraints.jjt3(edge, outgoing, this.GetSharedConstraint(strong, sideIndex));
						}
						break;
					}
				}
			}
			// A failed edge discards the whole node, storing null rather than a partial list.
			if (complete)
			{
				this.assignments.Set(node, assigned);
			}
			else
			{
				this.assignments.Set(node, null);
			}
		}
		/// <summary>
		/// First pass. A new assignments map is filled for every node before the helper decision,
		/// and the helper is used only if both CanUseHelper and helper.a agree.
		/// </summary>
		public override void HYmi(LqyC e, TVhJ f, pVhg g, Iqqv h)
		{
			this.assignments = uhOT.chOk();
			lqT7 sameLayerInfo = lqT7.a((zaldaNia.Algorithms.Graph)e);
			for (gqJh nodes = e.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				this.PreassignPorts(nodes.qjnJ, e, g, h, sameLayerInfo);
			}
			this.helperEnabled = ulf5.CanUseHelper(e, h);
			if (this.helperEnabled)
			{
				this.helperEnabled = this.helper.a(e, g, h);
			}
		}
		/// <summary>
		/// When constraints is an NqVt, its state object gets b(graph) before wqFz.a(graph) runs
		/// and a(graph, false) after, around the check.
		/// </summary>
		private static bool CanUseHelper(LqyC graph, Iqqv constraints)
		{
			Nq0S state = null;
			if (constraints is NqVt)
			{
				state = ((NqVt)constraints).a();
				state.b(graph);
			}
			bool result = wqFz.a(graph);
			if (state != null)
			{
				state.a(graph, false);
			}
			return result;
		}
		/// <summary>
		/// The helper sees the base result only when enabled; the result itself is returned as the
		/// base built it.
		/// </summary>
		protected override mlwq.alw9 BYp9(LqyC e, TVhJ f, pVhg g, Iqqv h)
		{
			mlwq.alw9 result = base.BYp9(e, f, g, h);
			if (this.helperEnabled)
			{
				this.helper.a(g, result);
			}
			return result;
		}
		/// <summary>
		/// Returns false for null and for any constraint other than these eight fields.
		/// </summary>
		internal static bool IsSharedConstraint(Jlly constraint)
		{
			if (constraint == null)
			{
				return false;
			}
			return constraint == ulf5.StrongNorth || constraint == ulf5.WeakNorth || constraint == ulf5.StrongSouth || constraint == ulf5.WeakSouth || constraint == ulf5.StrongWest || constraint == ulf5.WeakWest || constraint == ulf5.StrongEast || constraint == ulf5.WeakEast;
		}
		/// <summary>
		/// OptimizeNodePorts reads candidate sets through this virtual method, while the other
		/// methods call GetCandidateSet directly.
		/// </summary>
		protected virtual IDataProvider KYpU(LqyC e)
		{
			return e.ijb7(eqUe.wqU2);
		}
		/// <summary>
		/// Returns null when there is no provider or no set for the node.
		/// </summary>
		private static eqUe.Hlln GetSharedList(IDataProvider candidateSets, rAp6 node)
		{
			if (candidateSets == null)
			{
				return null;
			}
			eqUe candidateSet = (eqUe)candidateSets.Get(node);
			if (candidateSet == null)
			{
				return null;
			}
			return candidateSet.LjL1();
		}
		/// <summary>
		/// The clock and withinTime are reset before the base pass, so the time budget covers this
		/// pass only.
		/// </summary>
		public override void PYmM(LqyC e, TVhJ f, pVhg g, Iqqv h)
		{
			if (this.helperEnabled)
			{
				this.helper.b(e, g, h);
			}
			this.startTime = gqw7.d();
			this.withinTime = true;
			base.PYmM(e, f, g, h);
			if (this.helperEnabled)
			{
				this.helper.a(e, h);
			}
		}
		/// <summary>
		/// A chOO layout is built from the graph and handed to the helper both before and after
		/// AssignNodePorts, with the orientation set in between.
		/// </summary>
		protected override void PYmM(rAp6 e, System.Collections.Generic.IComparer<object> f, System.Collections.Generic.IComparer<object> g, LqyC h, pVhg i, Iqqv j)
		{
			chOO layout = new chOO(h);
			if (this.helperEnabled)
			{
				this.helper.a(e, layout);
			}
			this.AssignNodePorts(e, f, g, h, i, j);
			if (this.helperEnabled)
			{
				this.helper.a((sbyte)this.ojiL());
				this.helper.a(e, f, g, h, i, j, layout);
			}
		}
		/// <summary>
		/// Chooses one of three strategies per node. Nodes whose edges report no candidates replay
		/// the stored preassignment. Nodes with surplus or missing candidates go to
		/// OptimizeNodePorts. The rest apply the single candidate of each edge.
		/// </summary>
		private void AssignNodePorts(rAp6 node, System.Collections.Generic.IComparer<object> inComparer, System.Collections.Generic.IComparer<object> outComparer, LqyC graph, pVhg layers, Iqqv constraints)
		{
			// Nothing is done when EApx reports zero.
			if (node.EApx() == 0)
			{
				return;
			}
			// candidateCount sums all list sizes, and surplus counts entries beyond the first per
			// edge; lists of 3 and 1 give 4 and 2.
			int candidateCount = 0;
			int surplus = 0;
			for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				System.Collections.Generic.ICollection<object> candidates = this.GetCandidates(edge, edge.Source.Equals(node), layers, graph);
				if (candidates == null)
				{
					continue;
				}
				int count = candidates.Count;
				candidateCount += count;
				if (count > 1)
				{
					surplus += count - 1;
				}
			}
			// In-edges are sorted with inComparer. Out-edges are sorted with outComparer and then
			// passed to LqOx before being read back as an array.
			zaldaNia.Algorithms.Edge[] inEdges = new Phhn(node.mApB(null)).QhhI();
			Mqfm.a((System.Array)inEdges, inComparer);
			Phhn outList = new Phhn(node.BApE(null));
			outList.iqOg(outComparer);
			outList.LqOx();
			zaldaNia.Algorithms.Edge[] outEdges = outList.QhhI();
			// The replay requires a stored list whose size equals EApx; otherwise the method
			// returns without assigning anything.
			if (candidateCount == 0 && this.assignments != null && this.assignments.Get(node) != null)
			{
				Lqf3 assigned = (Lqf3)this.assignments.Get(node);
				if (assigned.get_Count() != node.EApx())
				{
					return;
				}
				// Assigned candidates with a single fixed side go into four buckets by
				// GetSideIndex; the rest go to unsided.
				Lqf3[] bySide = new Lqf3[4];
				for (int i = 0; i < 4; i++)
				{
					bySide[i] = new Lqf3();
				}
				qqOh unsided = new qqOh();
				IIterator entries = assigned.ri();
				while (entries.HasNext())
				{
					LllN candidate = (LllN)entries.Next();
					if (!ulf5.HasFixedSide(candidate))
					{
						unsided.Add(candidate);
					}
					else
					{
						int index = this.GetSideIndex(1, 2, 1, 4, 8, 2, candidate);
						bySide[index].Add(candidate);
					}
				}
				// lastGroupSize and secondGroupSize set where the in-edges split bucket 3 and
				// bucket 1.
				int lastGroupSize = bySide[3].get_Count();
				int secondGroupSize = bySide[1].get_Count();
				int missing = inEdges.Length - bySide[0].get_Count();
				// In-edges missing from bucket 0 are filled from unsided first. Once unsided is
				// empty, the larger of the two counters shrinks, with ties going to
				// secondGroupSize. Example: 3 in-edges, bucket 0 holding 1, buckets 1 and 3
				// holding 2 each: secondGroupSize drops to 1, then lastGroupSize to 1.
				while (missing > 0)
				{
					if (unsided.kqOp())
					{
						if (lastGroupSize <= secondGroupSize)
						{
							secondGroupSize--;
						}
						else
						{
							lastGroupSize--;
						}
					}
					else
					{
						bySide[0].Add(unsided.WqO9());
					}
					missing--;
				}
				// Unsided candidates not needed for in-edges join bucket 2.
				if (!unsided.kqOp())
				{
					bySide[2].ro(unsided);
				}
				// Each bucket is sorted by PositionComparer with its own bucket index.
				for (int i = 0; i < bySide.Length; i++)
				{
					Eqfc.a((System.Collections.Generic.IList<object>)bySide[i], new ulf5.PositionComparer(this, i));
				}
				// In-edges take the tail of bucket 3 from lastGroupSize on, then all of bucket 0,
				// then the head of bucket 1. Continuing the example: 1 + 1 + 1 edges.
				int nextIn = 0;
				for (int i = lastGroupSize; i < bySide[3].get_Count(); i++)
				{
					this.ApplyPort(graph, inEdges[nextIn++], (LllN)bySide[3].get_Item(i), false, constraints);
				}
				IIterator firstGroup = bySide[0].ri();
				while (firstGroup.HasNext())
				{
					this.ApplyPort(graph, inEdges[nextIn++], (LllN)firstGroup.Next(), false, constraints);
				}
				int taken = 0;
				while (nextIn < inEdges.Length)
				{
					this.ApplyPort(graph, inEdges[nextIn++], (LllN)bySide[1].get_Item(taken++), false, constraints);
				}
				// Out-edges take the rest of bucket 1, all of bucket 2, then bucket 3 from its
				// start until they run out.
				int nextOut = 0;
				for (int i = taken; i < bySide[1].get_Count(); i++)
				{
					this.ApplyPort(graph, outEdges[nextOut++], (LllN)bySide[1].get_Item(i), true, constraints);
				}
				IIterator thirdGroup = bySide[2].ri();
				while (thirdGroup.HasNext())
				{
					this.ApplyPort(graph, outEdges[nextOut++], (LllN)thirdGroup.Next(), true, constraints);
				}
				IIterator lastGroup = bySide[3].ri();
				while (lastGroup.HasNext() && nextOut < outEdges.Length)
				{
					this.ApplyPort(graph, outEdges[nextOut++], (LllN)lastGroup.Next(), true, constraints);
				}
				return;
			}
			// Any edge with several candidates, or a total different from EApx, needs the
			// optimiser.
			if (surplus > 0 || candidateCount != node.EApx())
			{
				this.OptimizeNodePorts(node, inEdges, outEdges, graph, layers, constraints);
				return;
			}
			if (candidateCount <= 0)
			{
				return;
			}
			// Here surplus is 0, so each list has at most one entry. An edge without a candidate
			// but with a constraint gets a candidate built from the constraint's mapped side,
			// placed at the transformed end point when VjIt holds.
			for (int i = 0; i < inEdges.Length; i++)
			{
				zaldaNia.Algorithms.Edge edge = inEdges[i];
				System.Collections.Generic.ICollection<object> candidates = this.GetCandidates(edge, false, layers, graph);
				if (candidates != null && candidates.Count > 0)
				{
					LllN first = (LllN)mqf8.c<object>(candidates).Next();
					this.ApplyPort(graph, edge, first, false, constraints);
					continue;
				}
				Jlly constraint = layers.Ajgf(edge).yjtk();
				if (constraint == null)
				{
					continue;
				}
				LllN fallback;
				if (!constraint.VjIt())
				{
					fallback = LllN.Cll7((lqzF)this.MapSide((sbyte)constraint.BjIn()));
				}
				else
				{
					fhpl point = this.TransformPoint(ulf5.GetEndPoint(edge, false, graph));
					fallback = LllN.nllc(point.rhp3, point.LhpO, (lqzF)this.MapSide((sbyte)constraint.BjIn()), 0.0);
				}
				this.ApplyPort(graph, edge, fallback, false, constraints);
			}
			for (int i = 0; i < outEdges.Length; i++)
			{
				zaldaNia.Algorithms.Edge edge = outEdges[i];
				System.Collections.Generic.ICollection<object> candidates = this.GetCandidates(edge, true, layers, graph);
				if (candidates != null && candidates.Count > 0)
				{
					LllN first = (LllN)mqf8.c<object>(candidates).Next();
					this.ApplyPort(graph, edge, first, true, constraints);
					continue;
				}
				Jlly constraint = layers.Ajgf(edge).yjt7();
				if (constraint == null)
				{
					continue;
				}
				LllN fallback;
				if (!constraint.VjIt())
				{
					fallback = LllN.Cll7((lqzF)this.MapSide((sbyte)constraint.BjIn()));
				}
				else
				{
					fhpl point = this.TransformPoint(ulf5.GetEndPoint(edge, true, graph));
					fallback = LllN.nllc(point.rhp3, point.LhpO, (lqzF)this.MapSide((sbyte)constraint.BjIn()), 0.0);
				}
				this.ApplyPort(graph, edge, fallback, true, constraints);
			}
		}
		/// <summary>
		/// Builds a choice graph with one node per distinct candidate and one per edge end, joined
		/// by arcs that carry costs. The cheapest arc per edge is the starting solution, which
		/// Anneal and ImproveBySwaps refine. ApplyAssignment writes the result.
		/// </summary>
		private void OptimizeNodePorts(rAp6 node, zaldaNia.Algorithms.Edge[] inEdges, zaldaNia.Algorithms.Edge[] outEdges, LqyC graph, pVhg layers, Iqqv constraints)
		{
			this.abortHandler = khli.shl7(graph);
			zaldaNia.Algorithms.Graph choiceGraph = new zaldaNia.Algorithms.Graph();
			// allEdges lists the sorted in-edges, then the out-edges; chosen, alternatives and
			// edgeNodes use the same index.
			zaldaNia.Algorithms.Edge[] allEdges = new zaldaNia.Algorithms.Edge[inEdges.Length + outEdges.Length];
			Array.Copy(inEdges, 0, allEdges, 0, inEdges.Length);
			Array.Copy(outEdges, 0, allEdges, inEdges.Length, outEdges.Length);
			int targetMask = this.GetSideMask(true);
			int sourceMask = this.GetSideMask(false);
			XqXT costs = choiceGraph.Cjb0();
			zaldaNia.Algorithms.Edge[] chosen = new zaldaNia.Algorithms.Edge[allEdges.Length];
			NqCc candidateOf = choiceGraph.IjbT();
			System.Collections.Generic.IDictionary<object, object> candidateNodes = new Bqwq();
			System.Collections.Generic.IList<object> sharedEntries = new Lqf3();
			System.Collections.Generic.IList<object> candidateNodeList = new Lqf3();
			IDataProvider candidateSets = this.KYpU(graph);
			// Shared entries are added first, one node each per distinct candidate object;
			// candidateOf holds the entry itself, not just its candidate.
			if (candidateSets != null)
			{
				eqUe candidateSet = (eqUe)candidateSets.Get(node);
				if (candidateSet != null)
				{
					IIterator entries = candidateSet.PjL3;
					while (entries.HasNext())
					{
						eqUe.zqUN entry = (eqUe.zqUN)entries.Next();
						if (candidateNodes[NodeKey.Of(entry.OjL9)] == null)
						{
							rAp6 sharedNode = choiceGraph.tjbA();
							candidateNodes[NodeKey.Of(entry.OjL9)] = sharedNode;
							candidateOf.Set(sharedNode, entry);
							candidateNodeList.Add(sharedNode);
							sharedEntries.Add(entry);
						}
					}
				}
			}
			// A Ulls list picks entries by matching; any other list is asked one entry per edge.
			eqUe.Hlln sharedList = ulf5.GetSharedList(candidateSets, node);
			if (sharedList != null)
			{
				if (sharedList is eqUe.Ulls)
				{
					this.AddSharedCandidates(node, graph, layers, choiceGraph, allEdges, targetMask, sourceMask, candidateOf, candidateNodes, sharedEntries, candidateNodeList, (eqUe.Ulls)sharedList);
				}
				else
				{
					this.AddSharedCandidates(node, graph, layers, choiceGraph, allEdges, targetMask, sourceMask, candidateOf, candidateNodes, sharedEntries, candidateNodeList, sharedList);
				}
			}
			XqXT fallbacks = uhOT.ahOd();
			// First pass, which only creates candidate nodes. The side is the mapped side of a
			// shared constraint at this end, or else the full target or source mask.
			for (int index = 0; index < allEdges.Length; index++)
			{
				zaldaNia.Algorithms.Edge edge = allEdges[index];
				bool atTarget = edge.Target.Equals(node);
				EqhX edgeData = layers.Ajgf(edge);
				int side;
				if (atTarget && ulf5.IsSharedConstraint(edgeData.yjtk()))
				{
					side = this.MapSide((sbyte)edgeData.yjtk().BjIn());
				}
				else if (!atTarget && ulf5.IsSharedConstraint(edgeData.yjt7()))
				{
					side = this.MapSide((sbyte)edgeData.yjt7().BjIn());
				}
				else if (atTarget)
				{
					side = targetMask;
				}
				else
				{
					side = sourceMask;
				}
				System.Collections.Generic.ICollection<object> candidates = this.GetCandidates(edge, !atTarget, layers, graph);
				bool undefined = false;
				// A lone candidate with an Undefined side under a constraint whose BjIn is
				// non-zero is ignored, so the edge falls back to a built candidate.
				if (candidates != null && candidates.Count == 1)
				{
					LllN single = (LllN)mqf8.c<object>(candidates).Next();
					Jlly constraint;
					if (atTarget)
					{
						constraint = edgeData.yjtk();
					}
					else
					{
						constraint = edgeData.yjt7();
					}
					if (constraint != null && (sbyte)constraint.BjIn() != 0 && single.WjI7() == lqzF.Undefined)
					{
						undefined = true;
					}
				}
				int matches = 0;
				if (candidates != null && candidates.Count > 0 && !undefined)
				{
					IIterator entries = mqf8.c<object>(candidates);
					while (entries.HasNext())
					{
						LllN candidate = (LllN)entries.Next();
						if (!candidate.WjIM((lqzF)side))
						{
							continue;
						}
						matches++;
						if (candidateNodes[NodeKey.Of(candidate)] == null)
						{
							rAp6 candidateNode = choiceGraph.tjbA();
							candidateNodes[NodeKey.Of(candidate)] = candidateNode;
							candidateOf.Set(candidateNode, candidate);
							candidateNodeList.Add(candidateNode);
						}
					}
				}
				// With no matching candidate, a fallback is built from the mask, the constraint's
				// side, or a point and side. Its node gets a zero-cost self-loop that stands as
				// the edge's initial choice.
				if (matches == 0)
				{
					rAp6 fallbackNode = choiceGraph.tjbA();
					Jlly constraint;
					if (atTarget)
					{
						constraint = edgeData.yjtk();
					}
					else
					{
						constraint = edgeData.yjt7();
					}
					LllN fallback;
					if (constraint == null)
					{
						int mask;
						if (atTarget)
						{
							mask = targetMask;
						}
						else
						{
							mask = sourceMask;
						}
						fallback = LllN.Cll7((lqzF)mask);
					}
					else if (!constraint.VjIt())
					{
						fallback = LllN.Cll7((lqzF)this.MapSide((sbyte)constraint.BjIn()));
					}
					else
					{
						fhpl point = this.TransformPoint(ulf5.GetEndPoint(edge, !atTarget, graph));
						fallback = LllN.nllc(point.rhp3, point.LhpO, (lqzF)this.MapSide((sbyte)constraint.BjIn()), 0.0);
					}
					fallbacks.Set(edge, fallback);
					candidateNodes[NodeKey.Of(fallback)] = fallbackNode;
					candidateOf.Set(fallbackNode, fallback);
					candidateNodeList.Add(fallbackNode);
					zaldaNia.Algorithms.Edge loop = choiceGraph.fjbV(fallbackNode, fallbackNode);
					costs.SetDouble(loop, 0.0);
					chosen[index] = loop;
				}
			}
			// The sorted position of each candidate node becomes its order value, which
			// ComputeCost uses to decide crossings.
			Eqfc.a(candidateNodeList, new ulf5.CandidateNodeComparer(this, candidateOf));
			rAp6[] candidateArray = new rAp6[candidateNodeList.Count];
			mqf8.a<object>((System.Collections.Generic.ICollection<object>)candidateNodeList, (System.Array)candidateArray);
			rAp6[] edgeNodes = new rAp6[allEdges.Length];
			int[] usage = new int[choiceGraph.qAm8()];
			double totalCost = 0.0;
			zaldaNia.Algorithms.Edge[][] alternatives = new zaldaNia.Algorithms.Edge[allEdges.Length][];
			// Second pass: one node per edge end, with arcs from every matching candidate node.
			for (int index = 0; index < allEdges.Length; index++)
			{
				zaldaNia.Algorithms.Edge edge = allEdges[index];
				bool atTarget = edge.Target.Equals(node);
				EqhX edgeData = layers.Ajgf(edge);
				int side;
				if (atTarget && ulf5.IsSharedConstraint(edgeData.yjtk()))
				{
					side = this.MapSide((sbyte)edgeData.yjtk().BjIn());
				}
				else if (!atTarget && ulf5.IsSharedConstraint(edgeData.yjt7()))
				{
					side = this.MapSide((sbyte)edgeData.yjt7().BjIn());
				}
				else if (atTarget)
				{
					side = targetMask;
				}
				else
				{
					side = sourceMask;
				}
				rAp6 edgeNode = choiceGraph.tjbA();
				edgeNodes[index] = edgeNode;
				double best = double.MaxValue;
				System.Collections.Generic.ICollection<object> candidates = this.GetCandidates(edge, !atTarget, layers, graph);
				bool linked = false;
				bool undefined = false;
				if (candidates != null && candidates.Count == 1)
				{
					LllN single = (LllN)mqf8.c<object>(candidates).Next();
					Jlly constraint;
					if (atTarget)
					{
						constraint = edgeData.yjtk();
					}
					else
					{
						constraint = edgeData.yjt7();
					}
					if (constraint != null && (sbyte)constraint.BjIn() != 0 && single.WjI7() == lqzF.Undefined)
					{
						undefined = true;
					}
				}
				if (candidates != null && candidates.Count > 0 && !undefined)
				{
					IIterator entries = mqf8.c<object>(candidates);
					while (entries.HasNext())
					{
						LllN candidate = (LllN)entries.Next();
						if (!candidate.WjIM((lqzF)side))
						{
							continue;
						}
						linked = true;
						rAp6 candidateNode = (rAp6)candidateNodes[NodeKey.Of(candidate)];
						zaldaNia.Algorithms.Edge arc = choiceGraph.fjbV(candidateNode, edgeNode);
						// Arc cost is 5 * EjIW plus GetCandidateCost; EjIW 1 with candidate cost
						// 0.5 gives 5.5.
						double cost = candidate.EjIW() * 5.0 + this.GetCandidateCost(candidate, edge, layers, !atTarget);
						costs.SetDouble(arc, cost);
						// Keeps the strictly cheapest arc as the choice and moves the usage count
						// from the previous choice's node to the new one.
						if (!(cost < best))
						{
							continue;
						}
						if (chosen[index] != null)
						{
							usage[chosen[index].Source.mApJ()]--;
						}
						chosen[index] = arc;
						best = cost;
						usage[candidateNode.mApJ()]++;
					}
				}
				else
				{
					// With no usable candidates but a constraint, the fallback from the first pass
					// is linked with its own cost.
					Jlly constraint;
					if (atTarget)
					{
						constraint = edgeData.yjtk();
					}
					else
					{
						constraint = edgeData.yjt7();
					}
					if (constraint != null)
					{
						LllN fallback = (LllN)fallbacks.Get(edge);
						if (fallback != null)
						{
							linked = true;
							rAp6 fallbackNode = (rAp6)candidateNodes[NodeKey.Of(fallback)];
							zaldaNia.Algorithms.Edge arc = choiceGraph.fjbV(fallbackNode, edgeNode);
							double cost = fallback.EjIW() * 5.0 + this.GetCandidateCost(fallback, edge, layers, !atTarget);
							costs.SetDouble(arc, cost);
						}
					}
				}
				// Still unlinked edges may use any shared entry whose candidate matches the side,
				// again keeping the cheapest.
				if (!linked)
				{
					for (int k = 0; k < sharedEntries.Count; k++)
					{
						LllN shared = ((eqUe.zqUN)sharedEntries[k]).OjL9;
						if (!shared.WjIM((lqzF)side))
						{
							continue;
						}
						linked = true;
						rAp6 sharedNode = (rAp6)candidateNodes[NodeKey.Of(shared)];
						zaldaNia.Algorithms.Edge arc = choiceGraph.fjbV(sharedNode, edgeNode);
						double cost = shared.EjIW() * 5.0 + this.GetCandidateCost(shared, edge, layers, !atTarget);
						costs.SetDouble(arc, cost);
						if (!(cost < best))
						{
							continue;
						}
						if (chosen[index] != null)
						{
							usage[chosen[index].Source.mApJ()]--;
						}
						chosen[index] = arc;
						best = cost;
						usage[sharedNode.mApJ()]++;
					}
					// Reached only when the first pass found no match, so chosen[index] is that
					// pass's self-loop. It is passed to xjbG with its node and this edge node, at
					// cost 0 and usage 1.
					if (!linked)
					{
						rAp6 loopNode = chosen[index].Source;
						zaldaNia.Algorithms.Edge loop = chosen[index];
						choiceGraph.xjbG(loop, loopNode, edgeNode);
						costs.SetDouble(loop, 0.0);
						best = 0.0;
						usage[loopNode.mApJ()] = 1;
					}
				}
				// alternatives holds every incoming arc of the edge node, in in-edge order;
				// TryRandomMove draws from this list.
				alternatives[index] = new zaldaNia.Algorithms.Edge[edgeNode.YAp5()];
				zaldaNia.Algorithms.Edge incoming = edgeNode.CApn;
				for (int k = 0; k < alternatives[index].Length; k++)
				{
					alternatives[index][k] = incoming;
					incoming = incoming.cAyg;
				}
				// totalCost sums the cheapest arc cost per edge; Anneal stops once the full cost
				// is no longer above it.
				totalCost += best;
			}
			NqCc sortedCandidates = uhOT.WhOe(new object[choiceGraph.yAmf()]);
			NqCc capacities = uhOT.lhOB(new int[choiceGraph.yAmf()]);
			NqCc order = uhOT.lhOB(new int[choiceGraph.yAmf()]);
			for (int index = 0; index < candidateArray.Length; index++)
			{
				rAp6 candidateNode = candidateArray[index];
				object value = candidateOf.Get(candidateNode);
				// Shared entries are stored oriented by Transform with their own capacity. Plain
				// candidates are stored as they are and are not capacity-limited.
				if (value is eqUe.zqUN)
				{
					eqUe.zqUN entry = (eqUe.zqUN)value;
					LllN transformed = this.Transform(entry.OjL9, (sbyte)this.ojiL());
					sortedCandidates.Set(candidateNode, transformed);
					capacities.SetInt(candidateNode, entry.djLR());
				}
				else
				{
					sortedCandidates.Set(candidateNode, value);
					capacities.SetInt(candidateNode, int.MaxValue);
				}
				order.SetInt(candidateArray[index], index);
			}
			// Arc costs are copied into an array-backed provider before the search.
			XqXT arcCosts = uhOT.hhOb(new double[choiceGraph.vAmy()]);
			for (fqJR arcs = choiceGraph.Cjbp(); arcs.vj5N(); arcs.fj57())
			{
				zaldaNia.Algorithms.Edge arc = arcs.SjnK;
				arcCosts.SetDouble(arc, costs.GetDouble(arc));
			}
			// If the budget is already used, Anneal still runs one round at one step per spare
			// arc, and swaps are skipped.
			if (!this.MayContinue(choiceGraph))
			{
				this.Anneal(node, choiceGraph, edgeNodes, candidateArray, allEdges, chosen, (IDataProvider)arcCosts, usage, (IDataProvider)capacities, (IDataProvider)sortedCandidates, (IDataProvider)order, totalCost, alternatives, 1, 1);
			}
			else
			{
				this.Anneal(node, choiceGraph, edgeNodes, candidateArray, allEdges, chosen, (IDataProvider)arcCosts, usage, (IDataProvider)capacities, (IDataProvider)sortedCandidates, (IDataProvider)order, totalCost, alternatives, this.rounds, this.stepsPerEdge);
				if (this.MayContinue(choiceGraph))
				{
					this.ImproveBySwaps(node, choiceGraph, edgeNodes, candidateArray, allEdges, chosen, (IDataProvider)arcCosts, usage, (IDataProvider)capacities, (IDataProvider)sortedCandidates, (IDataProvider)order);
				}
			}
			this.ApplyAssignment(node, allEdges, chosen, (IDataProvider)candidateOf, graph, constraints);
		}
		/// <summary>
		/// Edges are walked with shared-constrained ones first. For each edge that has candidates,
		/// sharedList.PjIC supplies one entry for its side. The entry gets a node unless its
		/// candidate object already has one.
		/// </summary>
		private void AddSharedCandidates(rAp6 node, LqyC graph, pVhg layers, zaldaNia.Algorithms.Graph choiceGraph, zaldaNia.Algorithms.Edge[] edges, int targetMask, int sourceMask, NqCc candidateOf, System.Collections.Generic.IDictionary<object, object> candidateNodes, System.Collections.Generic.IList<object> sharedEntries, System.Collections.Generic.IList<object> candidateNodeList, eqUe.Hlln sharedList)
		{
			Phhn sorted = new Phhn(edges);
			sorted.iqOg(new ulf5.ConstraintComparer(node, layers));
			for (fqJR cursor = sorted.thhs(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				bool atTarget = edge.Target.Equals(node);
				EqhX edgeData = layers.Ajgf(edge);
				System.Collections.Generic.ICollection<object> candidates = this.GetCandidates(edge, !atTarget, layers, graph);
				if (candidates == null || mqf8.b<object>(candidates))
				{
					continue;
				}
				int side;
				if (atTarget && ulf5.IsSharedConstraint(edgeData.yjtk()))
				{
					side = this.MapSide((sbyte)edgeData.yjtk().BjIn());
				}
				else if (!atTarget && ulf5.IsSharedConstraint(edgeData.yjt7()))
				{
					side = this.MapSide((sbyte)edgeData.yjt7().BjIn());
				}
				else if (atTarget)
				{
					side = targetMask;
				}
				else
				{
					side = sourceMask;
				}
				eqUe.zqUN entry = sharedList.PjIC(edge, !atTarget, (lqzF)side);
				if (candidateNodes[NodeKey.Of(entry.OjL9)] != null)
				{
					continue;
				}
				rAp6 sharedNode = choiceGraph.tjbA();
				candidateNodes[NodeKey.Of(entry.OjL9)] = sharedNode;
				candidateOf.Set(sharedNode, entry);
				candidateNodeList.Add(sharedNode);
				sharedEntries.Add(entry);
			}
		}
		/// <summary>
		/// Builds a flow graph with one unit per edge and djLR capacity per entry, with arcs from
		/// each edge to the entries matching its side. phGr.ahGs solves it, and each entry carrying
		/// flow is added once as a shared node.
		/// </summary>
		private void AddSharedCandidates(rAp6 node, LqyC graph, pVhg layers, zaldaNia.Algorithms.Graph choiceGraph, zaldaNia.Algorithms.Edge[] edges, int targetMask, int sourceMask, NqCc candidateOf, System.Collections.Generic.IDictionary<object, object> candidateNodes, System.Collections.Generic.IList<object> sharedEntries, System.Collections.Generic.IList<object> candidateNodeList, eqUe.Ulls sharedList)
		{
			Phhn sorted = new Phhn(edges);
			sorted.iqOg(new ulf5.ConstraintComparer(node, layers));
			zaldaNia.Algorithms.Graph matchGraph = new zaldaNia.Algorithms.Graph();
			rAp6 source = matchGraph.tjbA();
			rAp6 sink = matchGraph.tjbA();
			Bqwq nodeOf = new Bqwq();
			Bqwq entryOf = new Bqwq();
			XqXT capacities = uhOT.ahOd();
			eqUe candidateSet = ulf5.GetCandidateSet(node, graph);
			if (candidateSet != null)
			{
				IIterator entries = candidateSet.PjL3;
				while (entries.HasNext())
				{
					eqUe.zqUN entry = (eqUe.zqUN)entries.Next();
					rAp6 entryNode = matchGraph.tjbA();
					zaldaNia.Algorithms.Edge toSink = matchGraph.fjbV(entryNode, sink);
					capacities.SetInt(toSink, entry.djLR());
					nodeOf.set_Item(entry.OjL9, entryNode);
				}
			}
			for (fqJR cursor = sorted.thhs(); cursor.vj5N(); cursor.fj57())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				rAp6 edgeNode = matchGraph.tjbA();
				// Edges without candidates still get a source arc but no entry arcs.
				nodeOf.set_Item(edge, edgeNode);
				zaldaNia.Algorithms.Edge supply = matchGraph.fjbV(source, edgeNode);
				capacities.SetInt(supply, 1);
				bool atTarget = edge.Target.Equals(node);
				EqhX edgeData = layers.Ajgf(edge);
				System.Collections.Generic.ICollection<object> candidates = this.GetCandidates(edge, !atTarget, layers, graph);
				if (candidates == null || mqf8.b<object>(candidates))
				{
					continue;
				}
				int side;
				if (atTarget && ulf5.IsSharedConstraint(edgeData.yjtk()))
				{
					side = this.MapSide((sbyte)edgeData.yjtk().BjIn());
				}
				else if (!atTarget && ulf5.IsSharedConstraint(edgeData.yjt7()))
				{
					side = this.MapSide((sbyte)edgeData.yjt7().BjIn());
				}
				else if (atTarget)
				{
					side = targetMask;
				}
				else
				{
					side = sourceMask;
				}
				Lqf3 matching = sharedList.a(side);
				for (int i = 0; i < matching.get_Count(); i++)
				{
					eqUe.zqUN entry = (eqUe.zqUN)matching.get_Item(i);
					rAp6 entryNode = (rAp6)nodeOf.get_Item(entry.OjL9);
					// Entries not present in the node's candidate set have no flow node and are
					// skipped.
					if (entryNode == null)
					{
						continue;
					}
					zaldaNia.Algorithms.Edge choice = matchGraph.fjbV(edgeNode, entryNode);
					entryOf.set_Item(choice, entry);
				}
			}
			XqXT flow = uhOT.ahOd();
			phGr.ahGs(matchGraph, source, sink, capacities, flow);
			for (fqJR arcs = matchGraph.Cjbp(); arcs.vj5N(); arcs.fj57())
			{
				zaldaNia.Algorithms.Edge arc = arcs.SjnK;
				// Only edge-to-entry arcs with non-zero flow select entries; source and sink arcs
				// are ignored.
				if (arc.Source == source || arc.Target == sink)
				{
					continue;
				}
				if (flow.GetInt(arc) == 0)
				{
					continue;
				}
				eqUe.zqUN entry = (eqUe.zqUN)entryOf.get_Item(arc);
				if (candidateNodes[NodeKey.Of(entry.OjL9)] != null)
				{
					continue;
				}
				rAp6 sharedNode = choiceGraph.tjbA();
				candidateNodes[NodeKey.Of(entry.OjL9)] = sharedNode;
				candidateOf.Set(sharedNode, entry);
				candidateNodeList.Add(sharedNode);
				sharedEntries.Add(entry);
			}
		}
		/// <summary>
		/// Orientation 0 returns the same object. Otherwise a new candidate is built with the
		/// oriented side and the same EjIW, keeping coordinates only for point candidates.
		/// </summary>
		private LllN Transform(LllN candidate, sbyte orientation)
		{
			if (orientation == 0)
			{
				return candidate;
			}
			int side = (int)candidate.sjIX((YqQ4)orientation);
			if (!candidate.XjIk)
			{
				return LllN.wllk((lqzF)side, candidate.EjIW());
			}
			double x = candidate.hjIJ((YqQ4)orientation);
			double y = candidate.mjIK((YqQ4)orientation);
			return LllN.nllc(x, y, (lqzF)side, candidate.EjIW());
		}
		/// <summary>
		/// Returns false once the abort handler fires. Graphs with fewer than 10 arcs and an
		/// unlimited budget always continue. Otherwise the elapsed time since startTime must be
		/// below maxDuration, and a single failure stays latched.
		/// </summary>
		private bool MayContinue(zaldaNia.Algorithms.Graph choiceGraph)
		{
			if (this.abortHandler.nYq9())
			{
				return false;
			}
			if (choiceGraph.vAmy() < 10)
			{
				return true;
			}
			if (this.maxDuration == 9223372036854775807L)
			{
				return true;
			}
			if (!this.withinTime)
			{
				return false;
			}
			long now = gqw7.d();
			this.withinTime = this.maxDuration > now - this.startTime;
			return this.withinTime;
		}
		/// <summary>
		/// Tries every pair of edges whose choices differ and where each choice node also has an
		/// arc into the other edge's node. The two chosen arcs are exchanged, the swap is kept only
		/// if ComputeCost drops strictly, and otherwise it is undone. Usage counts are not touched,
		/// since each candidate still serves one edge of the pair.
		/// </summary>
		private void ImproveBySwaps(rAp6 node, zaldaNia.Algorithms.Graph choiceGraph, rAp6[] edgeNodes, rAp6[] candidateNodes, zaldaNia.Algorithms.Edge[] edges, zaldaNia.Algorithms.Edge[] chosen, IDataProvider arcCosts, int[] usage, IDataProvider capacities, IDataProvider candidates, IDataProvider order)
		{
			double cost = this.ComputeCost(node, edgeNodes, candidateNodes, edges, chosen, arcCosts, usage, capacities, candidates, order);
			for (int i = 0; i < edgeNodes.Length; i++)
			{
				rAp6 first = edgeNodes[i];
				rAp6 firstChoice = chosen[i].jAye(first);
				for (int j = i; j < edgeNodes.Length; j++)
				{
					rAp6 second = edgeNodes[j];
					rAp6 secondChoice = chosen[j].jAye(second);
					if (firstChoice == secondChoice)
					{
						continue;
					}
					if (!choiceGraph.Djb1(firstChoice, second) || !choiceGraph.Djb1(secondChoice, first))
					{
						continue;
					}
					zaldaNia.Algorithms.Edge swapped = chosen[i];
					chosen[i] = chosen[j];
					chosen[j] = swapped;
					double newCost = this.ComputeCost(node, edgeNodes, candidateNodes, edges, chosen, arcCosts, usage, capacities, candidates, order);
					if (newCost < cost)
					{
						cost = newCost;
						// After an accepted swap, edge i's choice node is now secondChoice, which
						// later pairs must compare against.
						firstChoice = secondChoice;
					}
					else
					{
						chosen[j] = chosen[i];
						chosen[i] = swapped;
					}
				}
			}
		}
		/// <summary>
		/// Rotates the point by orientation: 3 maps (x, y) to (-y, x), 2 to (-x, -y), and 1 to (y,
		/// -x). Orientation 0 returns the same object. Any other value returns null.
		/// </summary>
		private fhpl TransformPoint(fhpl point)
		{
			sbyte orientation = (sbyte)this.ojiL();
			if (!this.IsMirrored(orientation))
			{
				switch (orientation)
				{
				case 0:
					return point;
				case 3:
					return new fhpl(-point.Y, point.X);
				case 2:
					return new fhpl(-point.X, -point.Y);
				case 1:
					return new fhpl(point.Y, -point.X);
				default:
					return null;
				}
			}
			// Mirrored variants: 0 negates the first coordinate, 3 maps (x, y) to (y, x), 2 to (x,
			// -y), and 1 to (-y, -x).
			switch (orientation)
			{
			case 0:
				return new fhpl(-point.rhp3, point.LhpO);
			case 3:
				return new fhpl(point.Y, point.X);
			case 2:
				return new fhpl(point.X, -point.Y);
			case 1:
				return new fhpl(-point.Y, -point.X);
			default:
				return null;
			}
		}
		/// <summary>
		/// Each orientation tests its own bit of rjNV: 0 tests 1, 1 tests 8, 2 tests 4, and 3 tests
		/// 2.
		/// </summary>
		private bool IsMirrored(sbyte orientation)
		{
			int mirror = (int)this.rjNV();
			switch (orientation)
			{
			case 0:
				return (1 & mirror) != 0;
			case 1:
				return (8 & mirror) != 0;
			case 2:
				return (4 & mirror) != 0;
			case 3:
				return (2 & mirror) != 0;
			default:
				return false;
			}
		}
		/// <summary>
		/// Orientation 0 leaves the side as it is. Orientation 2 swaps 1 and 2, orientation 1 maps
		/// 1, 2, 4, 8 to 8, 4, 1, 2, and any other orientation maps them to 4, 8, 2, 1. Values
		/// other than single bits become 255, which MatchesConstraint and GetSideIndex treat
		/// separately.
		/// </summary>
		private int MapSide(int side)
		{
			sbyte orientation = (sbyte)this.ojiL();
			if (orientation == 0)
			{
				return side;
			}
			if (orientation == 2)
			{
				switch (side)
				{
				case 1:
					return 2;
				case 2:
					return 1;
				case 4:
					return 4;
				case 8:
					return 8;
				default:
					return 255;
				}
			}
			if (orientation == 1)
			{
				switch (side)
				{
				case 1:
					return 8;
				case 2:
					return 4;
				case 4:
					return 1;
				case 8:
					return 2;
				default:
					return 255;
				}
			}
			switch (side)
			{
			case 1:
				return 4;
			case 2:
				return 8;
			case 4:
				return 2;
			case 8:
				return 1;
			default:
				return 255;
			}
		}
		/// <summary>
		/// Returns a fixed mask per orientation, one set for target ends and one for source ends;
		/// ComputeCost, ApplyPort and OptimizeNodePorts compare candidates against these values.
		/// </summary>
		private int GetSideMask(bool atTarget)
		{
			if (atTarget)
			{
				switch ((sbyte)this.ojiL())
				{
				case 3:
					return 231;
				case 1:
					return 235;
				case 2:
					return 238;
				default:
					return 237;
				}
			}
			switch ((sbyte)this.ojiL())
			{
			case 2:
				return 221;
			case 1:
				return 215;
			case 3:
				return 219;
			default:
				return 222;
			}
		}
		/// <summary>
		/// Simulated annealing over chosen. Each step reassigns one edge to a random alternative
		/// and accepts a worse cost only with a probability that falls as the temperature cools.
		/// The best state seen is restored at the end. Search stops early once cost reaches
		/// lowerBound.
		/// </summary>
		private void Anneal(rAp6 node, zaldaNia.Algorithms.Graph choiceGraph, rAp6[] edgeNodes, rAp6[] candidateNodes, zaldaNia.Algorithms.Edge[] edges, zaldaNia.Algorithms.Edge[] chosen, IDataProvider arcCosts, int[] usage, IDataProvider capacities, IDataProvider candidates, IDataProvider order, double lowerBound, zaldaNia.Algorithms.Edge[][] alternatives, int roundCount, int stepFactor)
		{
			double cost = this.ComputeCost(node, edgeNodes, candidateNodes, edges, chosen, arcCosts, usage, capacities, candidates, order);
			double bestCost = cost;
			int[] bestUsage = new int[usage.Length];
			Array.Copy(usage, 0, bestUsage, 0, usage.Length);
			zaldaNia.Algorithms.Edge[] bestChosen = new zaldaNia.Algorithms.Edge[chosen.Length];
			Array.Copy(chosen, 0, bestChosen, 0, chosen.Length);
			int[] savedUsage = new int[usage.Length];
			zaldaNia.Algorithms.Edge[] savedChosen = new zaldaNia.Algorithms.Edge[chosen.Length];
			int[] indices = new int[alternatives.Length];
			int count = 0;
			// Only edges with more than one incoming arc can move; if there are none, chosen is
			// left as it is.
			for (int i = 0; i < alternatives.Length; i++)
			{
				if (alternatives[i].Length > 1)
				{
					indices[count++] = i;
				}
			}
			if (count == 0)
			{
				return;
			}
			int[] choices = new int[count];
			for (int i = 0; i < choices.Length; i++)
			{
				choices[i] = indices[i];
			}
			hqDO random;
			if (this.deterministic)
			{
				random = new hqDO(4242L);
			}
			else
			{
				random = new hqDO();
			}
			// The start temperature and the step count both use choiceGraph.E minus the edge
			// count. If that difference is 0, no steps run.
			double temperature = choiceGraph.E - edgeNodes.Length;
			int steps = stepFactor * (choiceGraph.E - edgeNodes.Length);
			for (int round = 0; round < roundCount; round++)
			{
				if (!(cost > lowerBound))
				{
					break;
				}
				bool moved = true;
				for (int step = steps; step > 0; step--)
				{
					if (!(cost > lowerBound))
					{
						break;
					}
					double previous = cost;
					// State is saved only after a real move. After a no-op or a rejected move, the
					// saved copy still equals the current state.
					if (moved)
					{
						Array.Copy(usage, 0, savedUsage, 0, usage.Length);
						Array.Copy(chosen, 0, savedChosen, 0, chosen.Length);
					}
					moved = ulf5.TryRandomMove(choices, chosen, alternatives, usage, random);
					if (moved)
					{
						cost = this.ComputeCost(node, edgeNodes, candidateNodes, edges, chosen, arcCosts, usage, capacities, candidates, order);
						double delta = cost - previous;
						// A worse move is undone when random.b() falls below 1 - exp(-delta /
						// temperature). With delta 10 and temperature 10 that threshold is about
						// 0.63; at temperature 0 it becomes 1.
						if (delta > 0.0)
						{
							double rejection = 1.0 - System.Math.Exp(-delta / temperature);
							if (random.b() < rejection)
							{
								Array.Copy(savedUsage, 0, usage, 0, usage.Length);
								Array.Copy(savedChosen, 0, chosen, 0, chosen.Length);
								cost = previous;
							}
						}
						if (cost < bestCost)
						{
							bestCost = cost;
							Array.Copy(usage, 0, bestUsage, 0, usage.Length);
							Array.Copy(chosen, 0, bestChosen, 0, chosen.Length);
						}
					}
				}
				// Cooling by 0.85 per round: 10 becomes 8.5, then 7.225.
				temperature *= 0.85;
				if (!this.MayContinue(choiceGraph))
				{
					break;
				}
			}
			// The current state is replaced only when it ends worse than the best seen.
			if (cost > bestCost)
			{
				Array.Copy(bestUsage, 0, usage, 0, usage.Length);
				Array.Copy(bestChosen, 0, chosen, 0, chosen.Length);
			}
		}
		/// <summary>
		/// Reads each edge's candidate from the source node of its chosen arc, unwrapping shared
		/// entries, and applies it at the end that touches node.
		/// </summary>
		private void ApplyAssignment(rAp6 node, zaldaNia.Algorithms.Edge[] edges, zaldaNia.Algorithms.Edge[] chosen, IDataProvider candidateOf, LqyC graph, Iqqv constraints)
		{
			for (int i = 0; i < edges.Length; i++)
			{
				zaldaNia.Algorithms.Edge edge = edges[i];
				zaldaNia.Algorithms.Edge arc = chosen[i];
				object value = candidateOf.Get(arc.Source);
				LllN candidate;
				if (value is eqUe.zqUN)
				{
					candidate = ((eqUe.zqUN)value).OjL9;
				}
				else
				{
					candidate = (LllN)value;
				}
				this.ApplyPort(graph, edge, candidate, edge.Source.Equals(node), constraints);
			}
		}
		/// <summary>
		/// Candidates without a point whose side equals the full mask for this end, or whose side
		/// is Undefined, write nothing. Other candidates write a side constraint, and point
		/// candidates also set the edge end point.
		/// </summary>
		private void ApplyPort(LqyC graph, zaldaNia.Algorithms.Edge edge, LllN candidate, bool atSource, Iqqv constraints)
		{
			if (ulf5.HasExactSide(candidate, this.GetSideMask(!atSource)))
			{
				return;
			}
			if (!candidate.XjIk && candidate.WjI7() == lqzF.Undefined)
			{
				return;
			}
			constraints.jjt3(edge, atSource, this.ToConstraint(candidate, atSource));
			if (!candidate.XjIk)
			{
				return;
			}
			fhpl point = new fhpl(candidate.hjIJ(this.ojiL(), this.rjNV()), candidate.mjIK(this.ojiL(), this.rjNV()));
			if (atSource)
			{
				graph.sjai(edge, point);
			}
			else
			{
				graph.PjaM(edge, point);
			}
		}
		/// <summary>
		/// Maps the side index to East (1), South (2), West (3) or North (anything else). The
		/// constraint is strong exactly when the candidate has a point.
		/// </summary>
		private Jlly ToConstraint(LllN candidate, bool atSource)
		{
			int index;
			if (atSource)
			{
				index = this.GetSideIndex(1, 2, 1, 8, 4, 2, candidate);
			}
			else
			{
				index = this.GetSideIndex(1, 1, 2, 8, 4, 1, candidate);
			}
			Jlly result;
			switch (index)
			{
			case 1:
				result = Jlly.Create(Nqzi.East, candidate.XjIk);
				break;
			case 2:
				result = Jlly.Create(Nqzi.South, candidate.XjIk);
				break;
			case 3:
				result = Jlly.Create(Nqzi.West, candidate.XjIk);
				break;
			default:
				result = Jlly.Create(Nqzi.North, candidate.XjIk);
				break;
			}
			return result;
		}
		/// <summary>
		/// Target ends remap sides 16 and 255 to 1 and side 32 to 2; source ends do the reverse.
		/// Both map 128 to 8 and 64 to 4.
		/// </summary>
		private int GetSideIndex(LllN candidate, bool atSource)
		{
			if (!atSource)
			{
				return this.GetSideIndex(1, 1, 2, 8, 4, 1, candidate);
			}
			return this.GetSideIndex(1, 2, 1, 8, 4, 2, candidate);
		}
		/// <summary>
		/// Same index mapping as ToConstraint, but returns the shared static instances so
		/// IsSharedConstraint can recognise them later.
		/// </summary>
		private Jlly GetSharedConstraint(bool strong, int index)
		{
			Jlly result;
			switch (index)
			{
			case 1:
				if (strong)
				{
					result = ulf5.StrongEast;
				}
				else
				{
					result = ulf5.WeakEast;
				}
				break;
			case 2:
				if (strong)
				{
					result = ulf5.StrongSouth;
				}
				else
				{
					result = ulf5.WeakSouth;
				}
				break;
			case 3:
				if (strong)
				{
					result = ulf5.StrongWest;
				}
				else
				{
					result = ulf5.WeakWest;
				}
				break;
			default:
				if (strong)
				{
					result = ulf5.StrongNorth;
				}
				else
				{
					result = ulf5.WeakNorth;
				}
				break;
			}
			return result;
		}
		/// <summary>
		/// Picks a movable edge and one of its alternatives through random.ejsh. If that is already
		/// the chosen arc, it returns false with nothing changed; otherwise it moves one usage
		/// count between the two source nodes.
		/// </summary>
		private static bool TryRandomMove(int[] choices, zaldaNia.Algorithms.Edge[] chosen, zaldaNia.Algorithms.Edge[][] alternatives, int[] usage, hqDO random)
		{
			int index = choices[random.ejsh(choices.Length)];
			int count = alternatives[index].Length;
			int pick = random.ejsh(count);
			zaldaNia.Algorithms.Edge replacement = alternatives[index][pick];
			zaldaNia.Algorithms.Edge current = chosen[index];
			bool result;
			if (current != replacement)
			{
				usage[current.Source.mApJ()]--;
				chosen[index] = replacement;
				usage[replacement.Source.mApJ()]++;
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Sums each edge's chosen arc cost, crossingCost per crossing pair, and penaltyCost per
		/// unit of usage above a candidate node's capacity.
		/// </summary>
		private double ComputeCost(rAp6 node, rAp6[] edgeNodes, rAp6[] candidateNodes, zaldaNia.Algorithms.Edge[] edges, zaldaNia.Algorithms.Edge[] chosen, IDataProvider arcCosts, int[] usage, IDataProvider capacities, IDataProvider candidates, IDataProvider order)
		{
			int targetMask = this.GetSideMask(true);
			int sourceMask = this.GetSideMask(false);
			double cost = 0.0;
			for (int i = 0; i < edgeNodes.Length; i++)
			{
				zaldaNia.Algorithms.Edge arc = chosen[i];
				cost += arcCosts.GetDouble(arc);
				bool atTarget = edges[i].Target == node;
				LllN candidate = (LllN)candidates.Get(arc.Source);
				// A candidate without a point whose side equals the full target mask is skipped as
				// the first edge of a pair; the second edge is skipped for the full source mask.
				if (ulf5.HasExactSide(candidate, targetMask))
				{
					continue;
				}
				int crossings = 0;
				for (int j = i + 1; j < edgeNodes.Length; j++)
				{
					bool otherAtTarget = edges[j].Target == node;
					LllN other = (LllN)candidates.Get(chosen[j].Source);
					if (ulf5.HasExactSide(other, sourceMask))
					{
						continue;
					}
					// Crossing is decided from the candidates' sorted order values. Two source
					// ends cross when the earlier edge's candidate comes later; mixed pairs use
					// the West bit of the candidates to flip the test.
					int comparison = aA0I.a(order.GetInt(arc.Source), order.GetInt(chosen[j].Source));
					bool crosses;
					if (!atTarget && !otherAtTarget)
					{
						crosses = comparison > 0;
					}
					else if (atTarget && !otherAtTarget)
					{
						if (candidate.WjIM(lqzF.West))
						{
							crosses = comparison < 0;
						}
						else
						{
							crosses = comparison > 0;
						}
					}
					else
					{
						bool candidateWest = candidate.WjIM(lqzF.West);
						bool otherWest = other.WjIM(lqzF.West);
						if (candidateWest == otherWest)
						{
							crosses = comparison > 0;
						}
						else
						{
							crosses = comparison < 0;
						}
					}
					if (crosses)
					{
						crossings++;
					}
				}
				cost += this.crossingCost * crossings;
			}
			// Example: capacity 2, usage 3 and penaltyCost 100 add 100; unlimited plain candidates
			// never add anything.
			for (int k = 0; k < candidateNodes.Length; k++)
			{
				rAp6 candidateNode = candidateNodes[k];
				int excess = usage[candidateNode.mApJ()] - capacities.GetInt(candidateNode);
				if (excess > 0)
				{
					cost += excess * this.penaltyCost;
				}
			}
			return cost;
		}
		/// <summary>
		/// True only for candidates without a point whose side value equals side exactly.
		/// </summary>
		private static bool HasExactSide(LllN candidate, int side)
		{
			return !candidate.XjIk && (int)candidate.WjI7() == side;
		}
		/// <summary>
		/// Turns the candidate's oriented side into an index: 1 gives 0, 4 gives 1, 2 gives 2 and 8
		/// gives 3. Sides 16, 32, 64, 128 and 255 are first replaced by the matching argument, and
		/// any other value gives 0. The reference side is mapped the same way and subtracted modulo
		/// 4. Example: side 64 with sideFor64 = 8 gives index 3.
		/// </summary>
		internal int GetSideIndex(int reference, int sideFor16, int sideFor32, int sideFor128, int sideFor64, int sideForUndefined, LllN candidate)
		{
			int index = 0;
			int side = (int)candidate.sjIX(this.ojiL());
			if (side > 32)
			{
				if (side == 64)
				{
					side = sideFor64;
				}
				else if (side == 128)
				{
					side = sideFor128;
				}
				else if (side == 255)
				{
					side = sideForUndefined;
				}
			}
			else if (side == 16)
			{
				side = sideFor16;
			}
			else if (side == 32)
			{
				side = sideFor32;
			}
			switch (side)
			{
			case 1:
				index = 0;
				break;
			case 2:
				index = 2;
				break;
			case 4:
				index = 1;
				break;
			case 8:
				index = 3;
				break;
			}
			// Every call here passes reference 1, which gives offset 0, so the result equals the
			// index.
			int offset = 0;
			int referenceSide = reference;
			if (referenceSide > 32)
			{
				if (referenceSide == 64)
				{
					referenceSide = sideFor64;
				}
				else if (referenceSide == 128)
				{
					referenceSide = sideFor128;
				}
				else if (referenceSide == 255)
				{
					referenceSide = sideForUndefined;
				}
			}
			else if (referenceSide == 16)
			{
				referenceSide = sideFor16;
			}
			else if (referenceSide == 32)
			{
				referenceSide = sideFor32;
			}
			switch (referenceSide)
			{
			case 1:
				offset = 0;
				break;
			case 2:
				offset = 2;
				break;
			case 4:
				offset = 1;
				break;
			case 8:
				offset = 3;
				break;
			}
			if (index < offset)
			{
				index += 4;
			}
			return index - offset;
		}
		/// <summary>
		/// Dictionary key that matches a candidate by reference, so two distinct but equal
		/// candidates get separate choice nodes.
		/// </summary>
		internal class NodeKey
		{
			internal readonly LllN Candidate;
			private NodeKey(LllN candidate)
			{
				this.Candidate = candidate;
			}
			public override bool Equals(object other)
			{
				if (object.ReferenceEquals(this, other))
				{
					return true;
				}
				if (other == null)
				{
					return false;
				}
				if (this.GetType() != other.GetType())
				{
					return false;
				}
				return object.ReferenceEquals(this.Candidate, ((ulf5.NodeKey)other).Candidate);
			}
			/// <summary>
			/// Uses the candidate's own hash; objects that are reference-equal always share it.
			/// </summary>
			public override int GetHashCode()
			{
				return this.Candidate.GetHashCode();
			}
			internal static ulf5.NodeKey Of(LllN candidate)
			{
				return new ulf5.NodeKey(candidate);
			}
		}
		/// <summary>
		/// Sorts edges whose constraint at node is one of the shared instances ahead of all others;
		/// every other pair compares equal.
		/// </summary>
		private class ConstraintComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly rAp6 node;
			private readonly pVhg layers;
			internal ConstraintComparer(rAp6 node, pVhg layers)
			{
				this.node = node;
				this.layers = layers;
			}
			public virtual int Compare(object first, object second)
			{
				zaldaNia.Algorithms.Edge firstEdge = (zaldaNia.Algorithms.Edge)first;
				EqhX firstData = this.layers.Ajgf(firstEdge);
				Jlly firstConstraint;
				if (firstEdge.Source.Equals(this.node))
				{
					firstConstraint = firstData.yjt7();
				}
				else
				{
					firstConstraint = firstData.yjtk();
				}
				bool firstShared = ulf5.IsSharedConstraint(firstConstraint);
				zaldaNia.Algorithms.Edge secondEdge = (zaldaNia.Algorithms.Edge)second;
				EqhX secondData = this.layers.Ajgf(secondEdge);
				Jlly secondConstraint;
				if (secondEdge.Source.Equals(this.node))
				{
					secondConstraint = secondData.yjt7();
				}
				else
				{
					secondConstraint = secondData.yjtk();
				}
				bool secondShared = ulf5.IsSharedConstraint(secondConstraint);
				if (firstShared && !secondShared)
				{
					return -1;
				}
				if (!firstShared && secondShared)
				{
					return 1;
				}
				return 0;
			}
		}
		/// <summary>
		/// Orders candidates within one side bucket, putting point candidates before plain ones.
		/// </summary>
		internal class PositionComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly int sideIndex;
			private readonly ulf5 owner;
			internal PositionComparer(ulf5 owner, int sideIndex)
			{
				this.owner = owner;
				this.sideIndex = sideIndex;
			}
			public virtual int Compare(object first, object second)
			{
				return this.ComparePositions((LllN)first, (LllN)second, this.sideIndex);
			}
			/// <summary>
			/// For two point candidates: index 0 sorts by ascending hjIJ, 1 by ascending mjIK, 3 by
			/// descending mjIK, and 2 or any other index by descending hjIJ. Two plain candidates
			/// compare equal.
			/// </summary>
			internal virtual int ComparePositions(LllN first, LllN second, int index)
			{
				if (first == second)
				{
					return 0;
				}
				if (first.XjIk && second.XjIk)
				{
					sbyte orientation = (sbyte)this.owner.ojiL();
					int mirror = (int)this.owner.rjNV();
					switch (index)
					{
					case 0:
						return aA0I.uA6H(first.hjIJ((YqQ4)orientation, (Wqzp)mirror), second.hjIJ((YqQ4)orientation, (Wqzp)mirror));
					case 1:
						return aA0I.uA6H(first.mjIK((YqQ4)orientation, (Wqzp)mirror), second.mjIK((YqQ4)orientation, (Wqzp)mirror));
					case 3:
						return aA0I.uA6H(second.mjIK((YqQ4)orientation, (Wqzp)mirror), first.mjIK((YqQ4)orientation, (Wqzp)mirror));
					default:
						return aA0I.uA6H(second.hjIJ((YqQ4)orientation, (Wqzp)mirror), first.hjIJ((YqQ4)orientation, (Wqzp)mirror));
					}
				}
				if (first.XjIk)
				{
					return -1;
				}
				if (second.XjIk)
				{
					return 1;
				}
				return 0;
			}
		}
		/// <summary>
		/// Orders choice-graph nodes by the side index of their candidate, unwrapping shared
		/// entries, then by position within the side.
		/// </summary>
		internal class CandidateNodeComparer : ulf5.PositionComparer
		{
			private readonly IDataProvider candidateOf;
			private readonly ulf5 owner;
			internal CandidateNodeComparer(ulf5 owner, IDataProvider candidateOf) : base(owner, 0)
			{
				this.owner = owner;
				this.candidateOf = candidateOf;
			}
			private LllN GetCandidate(rAp6 node)
			{
				object value = this.candidateOf.Get(node);
				if (value is eqUe.zqUN)
				{
					return ((eqUe.zqUN)value).OjL9;
				}
				return (LllN)value;
			}
			/// <summary>
			/// Different sides compare by index alone; only same-side candidates fall back to
			/// ComparePositions.
			/// </summary>
			public override int Compare(object first, object second)
			{
				LllN firstCandidate = this.GetCandidate((rAp6)first);
				LllN secondCandidate = this.GetCandidate((rAp6)second);
				if (firstCandidate == secondCandidate)
				{
					return 0;
				}
				int firstIndex = this.owner.GetSideIndex(1, 2, 1, 4, 8, 2, firstCandidate);
				int secondIndex = this.owner.GetSideIndex(1, 2, 1, 4, 8, 2, secondCandidate);
				if (firstIndex == secondIndex)
				{
					return this.ComparePositions(firstCandidate, secondCandidate, firstIndex);
				}
				return aA0I.a(firstIndex, secondIndex);
			}
		}
	}
}
