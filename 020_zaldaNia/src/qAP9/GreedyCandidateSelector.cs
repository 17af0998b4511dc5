/*
 * Picks at most one candidate per label from a graph of candidates, using one of two greedy passes
 * chosen by ojCB. With a non-None FlCn value, profits from PjEX feed a ProfitQueue, and each pick
 * lowers the profits of unfinished neighbors by edge penalty times VjCX, dropping any that fall
 * below -100. Otherwise candidates are sorted once by CandidateComparer, and each pick blocks all
 * of its graph neighbors outright. Both passes call the abort handler once per visited candidate.
 */
using System.Collections;
using System.Collections.Generic;

using zaldaNia.Algorithms;

using Edge = zaldaNia.Algorithms.Edge;

namespace qAP9
{
	internal class GreedyCandidateSelector : TV4d
	{
		/// <summary>
		/// Orders candidates whose label's c() is true ahead of the rest, and puts higher profit
		/// first within each group; for example, equal flags with profits 3 and 7 sort 7 first.
		/// </summary>
		internal sealed class CandidateComparer : IComparer<object>
		{
			private readonly hVSi[] labels;

			private readonly NqCc labelIndices;

			private readonly NqCc profits;

			internal CandidateComparer(hVSi[] labels, NqCc labelIndices, NqCc profits)
			{
				this.labels = labels;
				this.labelIndices = labelIndices;
				this.profits = profits;
			}

			public int Compare(object x, object y)
			{
				rAp6 first = (rAp6)x;
				rAp6 second = (rAp6)y;
				bool firstFlag = labels[labelIndices.GetInt(first)].c();
				bool secondFlag = labels[labelIndices.GetInt(second)].c();
				if (firstFlag && secondFlag)
				{
					return profits.GetDouble(second).CompareTo(profits.GetDouble(first));
				}
				if (firstFlag)
				{
					return -1;
				}
				if (secondFlag)
				{
					return 1;
				}
				if (profits.GetDouble(first) < profits.GetDouble(second))
				{
					return 1;
				}
				if (profits.GetDouble(second) < profits.GetDouble(first))
				{
					return -1;
				}
				return 0;
			}

			/// <summary>
			/// Equality and GetHashCode depend only on the labels array reference, not on the index
			/// or profit maps.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (this != obj)
				{
					if (!(obj is CandidateComparer))
					{
						return false;
					}
					return labels == ((CandidateComparer)obj).labels;
				}
				return true;
			}

			public override int GetHashCode()
			{
				if (labels == null)
				{
					return 0;
				}
				return labels.GetHashCode();
			}
		}

		/// <summary>
		/// Keys Xqs9 entries by -100 minus profit, so a larger profit gives a smaller key; profit 5
		/// gives -105. jjCf writes the new profit into the shared map before passing the new key to
		/// the queue, so later penalties build on it.
		/// </summary>
		internal sealed class ProfitQueue : jVQG
		{
			private readonly NqCc profits;

			private readonly Xqs9 queue;

			public ProfitQueue(Graph graph, NqCc profits)
			{
				this.profits = profits;
				queue = new Xqs9(graph);
			}

			public void qjCa(Cqsf candidates)
			{
				gqJh cursor = candidates.iqsw();
				while (true)
				{
					if (!cursor.vj5N())
					{
						break;
					}
					cjCD(cursor.qjnJ);
					cursor.fj57();
				}
			}

			public void cjCD(rAp6 candidate)
			{
				queue.a(candidate, -100.0 - profits.GetDouble(candidate));
			}

			public void QjC8(rAp6 candidate)
			{
				queue.c(candidate);
			}

			[System.Runtime.CompilerServices.SpecialName]
			public bool n0()
			{
				return queue.d();
			}

			public rAp6 yjCI()
			{
				return queue.a();
			}

			public void jjCf(rAp6 candidate, double profit)
			{
				profits.SetDouble(candidate, profit);
				queue.c(candidate, -100.0 - profit);
			}
		}

		public GreedyCandidateSelector()
		{
		}

		private static Cqsf SelectWithPenalties(hVSi[] labels, Graph graph, LqyC abortContext, NqCc labelIndices, XqXT edgePenalties, NqCc profits, double penaltyFactor)
		{
			Cqsf selected = new Cqsf();
			bool[] labelDone = new bool[labels.Length];
			jVQG queue = new ProfitQueue(graph, profits);
			queue.qjCa(new Cqsf(graph.Vjbm()));
			// Indexed by mApJ, this marks candidates already popped or dropped so their edges are
			// not revisited.
			bool[] candidateDone = new bool[graph.yAmf()];
			khli abortHandler = khli.shl7(abortContext);
			while (!queue.n0())
			{
				rAp6 candidate = queue.yjCI();
				abortHandler.nYq9();
				// A candidate whose label is already covered is discarded, which keeps one pick
				// per label.
				if (labelDone[labelIndices.GetInt(candidate)])
				{
					candidateDone[candidate.mApJ()] = true;
					continue;
				}
				selected.Add(candidate);
				labelDone[labelIndices.GetInt(candidate)] = true;
				fqJR edges = candidate.QApv();
				while (true)
				{
					if (!edges.vj5N())
					{
						break;
					}
					Edge edge = edges.SjnK;
					rAp6 neighbor = edge.jAye(candidate);
					if (candidateDone[neighbor.mApJ()])
					{
						edges.fj57();
						continue;
					}
					if (labelDone[labelIndices.GetInt(neighbor)])
					{
						edges.fj57();
						continue;
					}
					// Penalties accumulate because the lowered profit is stored. Example: profit
					// 2, edge penalty 40 and factor 3 give 2 - 120 = -118, which is below -100, so
					// the neighbor leaves the queue for good; a result of -10 would instead be
					// requeued with key -90.
					double profit = profits.GetDouble(neighbor) - edgePenalties.GetDouble(edge) * penaltyFactor;
					if (profit < -100.0)
					{
						queue.QjC8(neighbor);
						candidateDone[neighbor.mApJ()] = true;
					}
					else
					{
						queue.jjCf(neighbor, profit);
					}
					edges.fj57();
				}
				candidateDone[candidate.mApJ()] = true;
			}
			return selected;
		}

		internal override Cqsf MjCF(hVSi[] labels)
		{
			return SelectCandidates(labels, this);
		}

		internal static Cqsf SelectCandidates(hVSi[] labels, TV4d selector)
		{
			if (selector.ojCB() != FlCn.None)
			{
				NqCc profits = selector.VV4S.IjbT();
				gqJh cursor = selector.VV4S.Vjbm();
				while (cursor.vj5N())
				{
					// The cast throws if WV44 holds anything other than a dq4m for a candidate.
					dq4m candidateInfo = (dq4m)selector.WV44.Get(cursor.qjnJ);
					profits.SetDouble(cursor.qjnJ, selector.PjEX(candidateInfo));
					cursor.fj57();
				}
				// The profit map from IjbT is filled, used here and then passed to Djb6.
				Cqsf result = SelectWithPenalties(labels, selector.VV4S, selector.dV4y, selector.vV4z, selector.lV4x, profits, selector.VjCX());
				selector.VV4S.Djb6(profits);
				return result;
			}
			return SelectInSortedOrder(selector.VV4S, selector.dV4y, selector.vV4z, labels, selector.ijCW());
		}

		private static Cqsf SelectInSortedOrder(Graph graph, LqyC abortContext, NqCc labelIndices, hVSi[] labels, NqCc profits)
		{
			khli abortHandler = khli.shl7(abortContext);
			Cqsf sorted = new Cqsf(graph.Vjbm());
			IComparer<object> comparer = new CandidateComparer(labels, labelIndices, profits);
			sorted.iqOg(comparer);
			Cqsf selected = new Cqsf();
			bool[] labelDone = new bool[labels.Length];
			bool[] blocked = new bool[graph.yAmf()];
			gqJh cursor = sorted.iqsw();
			while (cursor.vj5N())
			{
				rAp6 candidate = cursor.qjnJ;
				abortHandler.nYq9();
				if (blocked[candidate.mApJ()] || labelDone[labelIndices.GetInt(candidate)])
				{
					cursor.fj57();
					continue;
				}
				selected.Add(candidate);
				labelDone[labelIndices.GetInt(candidate)] = true;
				// Unlike the penalty pass, every neighbor is blocked whatever its label. So if A
				// sorts before its neighbor B, B is never picked, even when it is the only
				// candidate for its label.
				gqJh neighbors = candidate.HApe();
				while (neighbors.vj5N())
				{
					blocked[neighbors.qjnJ.mApJ()] = true;
					neighbors.fj57();
				}
				cursor.fj57();
			}
			return selected;
		}
	}
}
