/*
 * Makes a graph acyclic and then assigns its nodes to layers, one part at a time. The parts are
 * the ones numbered by AhRC.qhRt into componentIds, and each is shown alone through a GhOA hider.
 * For each part, njrP reverses edges to break cycles, either by accumulated edge weight or through
 * eYUO depending on nYUY. It then layers the part with qjrj and keeps the largest layer count.
 * Every reversed edge is appended to the caller's list. qjrj and qYU1 read hlSE, so they depend on
 * njrP having stored it first.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	public class hlS6 : MqA5, UqAo
	{
		/// <summary>
		/// Limit passed to ohYl.JhYh by qjrj; starts at long.MaxValue, and wjkF accepts zero but
		/// rejects negatives.
		/// </summary>
		private long maximumDuration;

		[CanBeNull]
		protected IDataProvider hlSE;

		[CanBeNull]
		protected object AlSe;

		/// <summary>
		/// Chooses BreakCyclesByWeight when true and eYUO when false; read through nYUY, so an
		/// override of nYUY also changes the choice.
		/// </summary>
		private bool weightedCycleRemoval;

		public hlS6([CanBeNull] object key = null)
		{
			maximumDuration = long.MaxValue;
			AlSe = key;
		}

		public virtual bool nYUY()
		{
			return weightedCycleRemoval;
		}

		public virtual void gYUu(bool c)
		{
			weightedCycleRemoval = c;
		}

		public virtual long WjkU()
		{
			return maximumDuration;
		}

		public virtual void wjkF(long c)
		{
			if (!(c < 0))
			{
				maximumDuration = c;
				return;
			}
			throw new ArgumentException("Maximum duration must be non-negative: " + c.ToString());
		}

		/// <summary>
		/// Without a key, null travels on as the weight provider, so qjrj and qYU1 later run with a
		/// null hlSE.
		/// </summary>
		internal virtual int njrP(LqyC graph, NqCc layerID, Phhn reversedEdges)
		{
			if (AlSe != null)
			{
				return njrP(graph, layerID, reversedEdges, graph.ijb7(AlSe));
			}
			return njrP(graph, layerID, reversedEdges, null);
		}

		int MqA5.njrP(LqyC graph, NqCc layerID, Phhn reversedEdges)
		{
			return njrP(graph, layerID, reversedEdges);
		}

		public virtual int njrP([NotNull] LqyC graph, [NotNull] NqCc layerID, [NotNull] Phhn reversedEdges, [NotNull] IDataProvider weight)
		{
			hlSE = weight;
			bool weighted = nYUY();
			// These two maps are created only in weighted mode and are shared by every part, so
			// representatives and accumulated weights from one part stay in them during the next.
			NqCc representatives = (weighted ? graph.IjbT() : null);
			XqXT edgeWeights = (weighted ? graph.Cjb0() : null);
			NqCc componentIds = graph.IjbT();
			int componentCount = AhRC.qhRt(graph, componentIds);
			GhOA componentHider = new GhOA(graph, componentIds);
			int layerCount = 0;
			for (int i = 0; i < componentCount; i++)
			{
				// Only part i is visible while its cycles are broken and it is layered. The result
				// is the maximum over all parts: parts giving 3 and 5 layers return 5, and a graph
				// with no parts returns 0.
				componentHider.OY6v(i);
				BreakCycles(graph, reversedEdges, representatives, edgeWeights);
				layerCount = Math.Max(layerCount, qjrj(graph, layerID));
			}
			// The hider is undone before the maps obtained from IjbT and Cjb0 are passed back
			// through Djb6 and Fjbv.
			componentHider.xY6i();
			graph.Djb6(componentIds);
			if (weighted)
			{
				graph.Fjbv(edgeWeights);
				graph.Djb6(representatives);
			}
			return layerCount;
		}

		private void BreakCycles(LqyC graph, Phhn reversedEdges, NqCc representatives, XqXT edgeWeights)
		{
			if (nYUY())
			{
				BreakCyclesByWeight(graph, reversedEdges, representatives, edgeWeights);
			}
			else
			{
				eYUO(graph, reversedEdges);
			}
		}

		private void BreakCyclesByWeight(LqyC graph, Phhn reversedEdges, NqCc representatives, XqXT edgeWeights)
		{
			// A part whose vAmy or yAmf count is below 2 gets no reversals.
			if (graph.vAmy() < 2 || graph.yAmf() < 2)
			{
				return;
			}
			chOO hider = new chOO(graph);
			// Folds parallel edges into one representative per source-target pair. The
			// representative carries the summed pYU3 weight and the duplicates are hidden.
			// Example: three edges A→B of weight 1 give one visible edge of weight 3.
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 source = nodes.qjnJ;
				for (fqJR edges = source.BApE(null); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					// gAy7 edges are hidden at once and take no part in the weight bookkeeping.
					if (edge.gAy7())
					{
						hider.xjbP(edge);
						continue;
					}
					zaldaNia.Algorithms.Edge representative = (zaldaNia.Algorithms.Edge)representatives.Get(edge.Target);
					// representatives is keyed by target and overwritten whenever another source
					// reaches that target. Because a source's out-edges are walked together, a
					// match with the same Source can only come from that same source.
					if (representative != null && representative.Source == source)
					{
						double weight = edgeWeights.GetDouble(representative);
						edgeWeights.SetDouble(representative, weight + pYU3(edge));
						// Maps the hidden duplicate to its representative so that, after unhiding,
						// it is reversed together with it.
						edgeWeights.Set(edge, representative);
						hider.xjbP(edge);
					}
					else
					{
						representatives.Set(edge.Target, edge);
						edgeWeights.SetDouble(edge, pYU3(edge));
					}
				}
			}
			Iqap reversed = new Iqap();
			// Up to 500 vAmy, cycles are broken in MarkCycleEdges here; larger parts go to
			// Hhhj.DhhY. Both write only booleans through the marker.
			if (graph.vAmy() <= 500)
			{
				MarkCycleEdges(graph, new ReversedEdgeMarker(reversed), edgeWeights);
			}
			else
			{
				Hhhj.DhhY(graph, new ReversedEdgeMarker(reversed), edgeWeights);
			}
			hider.xY6i();
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				// An edge is reversed if it was marked itself or if its representative was marked.
				if (reversed.c(edge) || reversed.c(edgeWeights.Get(edge)))
				{
					graph.ReverseEdge(edge);
					reversedEdges.Add(edge);
				}
			}
		}

		/// <summary>
		/// Greedy weighted cycle breaking. Each cycle found pays its lightest remaining weight from
		/// all of its edges, and edges that reach about zero are hidden. The hidden edges are then
		/// restored heaviest first, and any edge whose return makes fhRe fail is hidden again and
		/// marked reversed.
		/// </summary>
		private static void MarkCycleEdges(zaldaNia.Algorithms.Graph graph, XqXT reversed, IDataProvider weights)
		{
			if (ihRE.fhRe(graph))
			{
				return;
			}
			chOO hider = new chOO(graph);
			XqXT remainingWeights = uhOT.ahOd();
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				remainingWeights.SetDouble(edge, weights.GetDouble(edge));
				// Clears any earlier mark, so only this pass decides the result; gAy7 edges are
				// marked true straight away.
				reversed.SetBool(edge, false);
				if (edge.gAy7())
				{
					hider.xjbP(edge);
					reversed.SetBool(edge, true);
				}
			}
			Phhn removedEdges = new Phhn();
			Phhn cycle;
			// At least the lightest edge of each cycle drops to zero and gets hidden, so the
			// visible graph loses an edge on every pass. Example: cycle weights 3, 1 and 2 become
			// 2, 0 and 1, and the second edge is hidden.
			while (!(cycle = Hhhj.Hhh3(graph, true)).kqOp())
			{
				double minimumWeight = double.MaxValue;
				for (fqJR cycleEdges = cycle.thhs(); cycleEdges.vj5N(); cycleEdges.fj57())
				{
					double weight = remainingWeights.GetDouble(cycleEdges.SjnK);
					if (weight < minimumWeight)
					{
						minimumWeight = weight;
					}
				}
				for (fqJR cycleEdges = cycle.thhs(); cycleEdges.vj5N(); cycleEdges.fj57())
				{
					zaldaNia.Algorithms.Edge cycleEdge = cycleEdges.SjnK;
					double rest = remainingWeights.GetDouble(cycleEdge) - minimumWeight;
					remainingWeights.SetDouble(cycleEdge, rest);
					// The 0.001 tolerance keeps floating-point leftovers from leaving a paid-off
					// edge visible.
					if (rest < 0.001)
					{
						hider.xjbP(cycleEdge);
						removedEdges.Add(cycleEdge);
					}
				}
			}
			// Heavier edges get the first chance to stay unreversed.
			removedEdges.iqOg(new DescendingWeightComparer(weights));
			for (fqJR removed = removedEdges.thhs(); removed.vj5N(); removed.fj57())
			{
				zaldaNia.Algorithms.Edge removedEdge = removed.SjnK;
				hider.kY6d(removedEdge);
				if (!ihRE.fhRe(graph))
				{
					hider.xjbP(removedEdge);
					reversed.SetBool(removedEdge, true);
				}
			}
			hider.xY6i();
		}

		/// <summary>
		/// Default weight of 1 per edge, so folded parallel edges weigh their count; overrides can
		/// weight edges differently.
		/// </summary>
		protected virtual double pYU3([NotNull] zaldaNia.Algorithms.Edge edge)
		{
			return 1.0;
		}

		public virtual void eYUO([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] Phhn reversedEdges)
		{
			// Hhhj.Lhhu fills the boolean map; every edge flagged true is reversed in place and
			// recorded.
			XqXT reversedMap = uhOT.BhOM(new bool[graph.E]);
			Hhhj.Lhhu(graph, reversedMap);
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (reversedMap.GetBool(edge))
				{
					graph.ReverseEdge(edge);
					reversedEdges.Add(edge);
				}
			}
		}

		public virtual int qjrj([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] NqCc layerID)
		{
			return ohYl.JhYh(graph, layerID, hlSE, null, maximumDuration);
		}

		/// <summary>
		/// Longest-path layering. Every node starts at layer 0, and each edge pushes its target to
		/// at least the source layer plus the hlSE length of that edge. A target is final only if
		/// the order places every edge's source before it. Example: A→B of length 1 and B→C of
		/// length 2 give layers 0, 1 and 3, so the method returns 4. An empty graph returns 1.
		/// </summary>
		public virtual int qYU1([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] NqCc layerID)
		{
			Cqsf order = khjP.mhj3(graph);
			order.LqOx();
			for (gqJh nodes = order.iqsw(); nodes.vj5N(); nodes.fj57())
			{
				layerID.SetInt(nodes.qjnJ, 0);
			}
			int result = 0;
			for (gqJh nodes = order.iqsw(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				int layer = layerID.GetInt(node);
				for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (layer + hlSE.GetInt(edge) > layerID.GetInt(edge.Target))
					{
						layerID.SetInt(edge.Target, layer + hlSE.GetInt(edge));
					}
				}
				if (layer > result)
				{
					result = layer;
				}
			}
			return result + 1;
		}

		public virtual void qjrj([NotNull] LqyC graph, [NotNull] TVhJ layers, [NotNull] pVhg ldp)
		{
			new NqUY(this).qjrj(graph, layers, ldp);
		}

		private sealed class DescendingWeightComparer : IComparer<object>
		{
			private readonly IDataProvider weights;

			public DescendingWeightComparer(IDataProvider weights)
			{
				this.weights = weights;
			}

			/// <summary>
			/// Compares the negated weights, so under an ascending compare the heavier edge sorts
			/// first.
			/// </summary>
			public int Compare(object first, object second)
			{
				return aA0I.uA6H(-weights.GetDouble(first), -weights.GetDouble(second));
			}
		}

		/// <summary>
		/// Boolean-only view over an Iqap set: SetBool routes true and false to different set
		/// calls, GetBool reads membership back, and every other accessor throws
		/// NotSupportedException. Callers may therefore only use the bool accessors.
		/// </summary>
		private sealed class ReversedEdgeMarker : XqXT, IDataProvider, IDataAcceptor, CAMh
		{
			private readonly Iqap marked;

			internal ReversedEdgeMarker(Iqap marked)
			{
				this.marked = marked;
			}

			public object Get(object key)
			{
				throw new NotSupportedException();
			}

			public void Set(object key, object value)
			{
				throw new NotSupportedException();
			}

			public void SetBool(object key, bool value)
			{
				if (value)
				{
					marked.b(key);
					return;
				}
				marked.a(key);
			}

			public bool GetBool(object key)
			{
				return marked.c(key);
			}

			public void SetDouble(object key, double value)
			{
				throw new NotSupportedException();
			}

			public double GetDouble(object key)
			{
				throw new NotSupportedException();
			}

			public void SetInt(object key, int value)
			{
				throw new NotSupportedException();
			}

			public int GetInt(object key)
			{
				throw new NotSupportedException();
			}
		}
	}
}
