/*
 * Chooses one candidate node for each label group by simulated annealing, so that the chosen nodes
 * conflict as little as possible. MjCF collects each group's candidate nodes and picks a random
 * start. It computes the full cost once and then hands control to Anneal, which runs rounds of
 * random swaps through vYui at a falling temperature. Each swap updates the running totalCost, the
 * per-group overlapCosts and the per-node selected flags incrementally, and a rejected swap must
 * restore all three together. When ojCB() equals FlCn.None the cost counts conflicted groups;
 * otherwise it sums edge weights.
 */
namespace qAP9
{
	public class IlCw : TV4d
	{
		/// <summary>
		/// For each label group, the graph nodes of its candidates, in the order the group's
		/// collection yields them.
		/// </summary>
		private rAp6[][] candidates;

		/// <summary>
		/// The current pick for each group; it stays null for a group with no candidates.
		/// </summary>
		private rAp6[] selection;

		/// <summary>
		/// For each group: in unweighted mode the number of selected conflicting neighbors, in
		/// weighted mode the summed weight of its conflicting edges.
		/// </summary>
		private double[] overlapCosts;

		private hVSi[] labels;

		/// <summary>
		/// Indexed by node mApJ(); true for each node currently picked, so a conflict is found by
		/// checking a neighbor's flag.
		/// </summary>
		private bool[] selected;

		/// <summary>
		/// Anneal quarters this every round: 2.5, then 0.625, then about 0.156.
		/// </summary>
		private double initialTemperature = 2.5;

		private int minRounds = 3;

		private int maxRounds = 20;

		private int minMovesPerRound = 6;

		/// <summary>
		/// A round ends after at most movesPerLabel times the group count moves, e.g. 500 moves for
		/// 10 groups.
		/// </summary>
		private int movesPerLabel = 50;

		private bool deterministic = true;

		private bool secondaryEnabled = true;

		/// <summary>
		/// Kept in step with every accepted or rejected swap instead of being recomputed.
		/// </summary>
		private double totalCost;

		private hqDO random;

		private long startTime;

		private long timeLimit;

		private long maximumDuration = 2147483647L;

		/// <summary>
		/// Node count taken in ujCx, later used to scale the time budget.
		/// </summary>
		private int initialNodeCount;

		private khli abortHandler;

		public IlCw()
		{
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public virtual bool VYG4()
		{
			return deterministic;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public virtual void aYGQ(bool value)
		{
			deterministic = value;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public virtual long WjkU()
		{
			return maximumDuration;
		}

		/// <summary>
		/// Zero makes MjCF skip annealing entirely; 2147483647 turns the time limit off.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		public virtual void wjkF(long value)
		{
			if (value < 0L)
			{
				throw new global::System.ArgumentException("Maximum duration may not be negative: " + value.ToString());
			}
			maximumDuration = value;
		}

		/// <summary>
		/// Work stops once the elapsed time passes timeLimit or the abort handler reports nYq9().
		/// </summary>
		private bool CanContinue()
		{
			if (gqw7.d() - startTime <= timeLimit && !abortHandler.nYq9())
			{
				return true;
			}
			return false;
		}

		internal override void ujCx(hVSi[] labelGroups)
		{
			base.ujCx(labelGroups);
			// Recorded before MjCF runs so the time budget can follow later changes in node count.
			initialNodeCount = VV4S.yAmf();
		}

		internal override Cqsf MjCF(hVSi[] labelGroups)
		{
			if (maximumDuration <= 0L)
			{
				return TV4k.a(labelGroups, this);
			}
			if (maximumDuration == 2147483647L)
			{
				timeLimit = 2147483647L;
			}
			else
			{
				// The budget scales with the node count: a maximum of 1000 with 200 nodes at ujCx
				// and 100 nodes now gives gqw7.c(500).
				double scale = (double)VV4S.yAmf() / (double)initialNodeCount;
				timeLimit = gqw7.c((double)maximumDuration * scale);
			}
			startTime = gqw7.d();
			abortHandler = khli.shl7(dV4y);
			labels = labelGroups;
			CollectCandidates();
			selection = new rAp6[labelGroups.Length];
			selected = new bool[VV4S.yAmf()];
			// The fixed seed 11 makes repeated runs make the same choices.
			random = VYG4() ? new hqDO(11L) : new hqDO();
			// SelectInitialCandidates returns true only when every group has no candidates, and in
			// that case an empty result is returned.
			if (!SelectInitialCandidates(selection))
			{
				totalCost = 0.0;
				overlapCosts = new double[labelGroups.Length];
				// overlapCosts must be allocated before ComputeTotalCost fills it.
				totalCost = ComputeTotalCost();
				Anneal(selection);
				Cqsf result = new Cqsf();
				for (int i = 0; i < selection.Length; i++)
				{
					// Groups without candidates keep null and are left out of the result.
					if (selection[i] != null)
					{
						result.Add(selection[i]);
					}
				}
				return result;
			}
			return new Cqsf();
		}

		private void CollectCandidates()
		{
			candidates = new rAp6[labels.Length][];
			for (int i = 0; i < labels.Length; i++)
			{
				qqOh labelCandidates = labels[i].b();
				candidates[i] = new rAp6[labelCandidates.Count];
				int count = 0;
				WVYw cursor = labelCandidates.Cursor();
				while (cursor.vj5N())
				{
					dq4m candidate = (dq4m)cursor.sj55;
					// PV4Q maps each candidate to its graph node.
					rAp6 node = (rAp6)PV4Q[candidate];
					candidates[i][count++] = node;
					cursor.fj57();
				}
			}
		}

		private bool SelectInitialCandidates(rAp6[] current)
		{
			bool allEmpty = true;
			for (int i = 0; i < labels.Length; i++)
			{
				if (candidates[i].Length != 0)
				{
					allEmpty = false;
					int index = random.ejsh(candidates[i].Length);
					current[i] = candidates[i][index];
					selected[current[i].mApJ()] = true;
				}
			}
			return allEmpty;
		}

		/// <summary>
		/// Returns the node of the first candidate whose TjDW() is true, or null when there is no
		/// such candidate.
		/// </summary>
		private rAp6 FindFirstCandidate(hVSi label)
		{
			dq4m found = null;
			WVYw cursor = label.b().Cursor();
			while (cursor.vj5N())
			{
				dq4m candidate = (dq4m)cursor.sj55;
				if (!candidate.TjDW())
				{
					cursor.fj57();
					continue;
				}
				found = candidate;
				break;
			}
			if (found == null)
			{
				return null;
			}
			return (rAp6)PV4Q[found];
		}

		/// <summary>
		/// 1 minus PjEX of the node's candidate, plus 1 in unweighted mode when MjD5() is positive;
		/// PjEX 0.8 gives 0.2, or 1.2 with the penalty.
		/// </summary>
		private double NodeCost(rAp6 node)
		{
			double cost = 0.0;
			dq4m candidate = (dq4m)WV44.Get(node);
			if (candidate.MjD5() > 0.0 && ojCB() == FlCn.None)
			{
				cost = 1.0;
			}
			return cost + (1.0 - PjEX(candidate));
		}

		/// <summary>
		/// In weighted mode each conflicting edge is met once from each end, so its weight enters
		/// the total twice; the swap updates rely on this by adding or removing twice the weight.
		/// </summary>
		private double ComputeTotalCost()
		{
			double cost = 0.0;
			for (int i = 0; i < labels.Length; i++)
			{
				overlapCosts[i] = 0.0;
				rAp6 node = selection[i];
				if (node == null)
				{
					continue;
				}
				for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					rAp6 other = edge.jAye(node);
					if (!selected[other.mApJ()])
					{
						continue;
					}
					if (ojCB() == FlCn.None)
					{
						overlapCosts[i]++;
					}
					else
					{
						double weight = lV4x.GetDouble(edge) * VjCX();
						overlapCosts[i] += weight;
						cost += weight;
					}
				}
				// Unweighted mode adds 1 for each group with any conflict, not 1 for each
				// conflict.
				if (overlapCosts[i] > 0.0 && ojCB() == FlCn.None)
				{
					cost++;
				}
				cost += NodeCost(selection[i]);
			}
			return cost;
		}

		/// <summary>
		/// Stops after a round with no improvement, after 20 rounds, or when time is up once at
		/// least 3 rounds have run.
		/// </summary>
		private void Anneal(rAp6[] current)
		{
			double temperature = initialTemperature;
			int round = 0;
			bool improved = true;
			while (improved)
			{
				if (!CanContinue() && round >= minRounds)
				{
					break;
				}
				improved = vYui(current, temperature, labels.Length);
				temperature = 0.25 * temperature;
				round++;
				if (round >= maxRounds)
				{
					improved = false;
				}
			}
		}

		/// <summary>
		/// One round of weighted swaps. A group with at most one candidate still counts as a move,
		/// so the round moves on.
		/// </summary>
		private bool AnnealRoundWeighted(rAp6[] current, double temperature, int labelCount)
		{
			int moves = 0;
			int checkCountdown = 50;
			bool improved = false;
			int maxMoves = movesPerLabel * labelCount;
			// CanContinue is only asked when the countdown reaches zero, about once every 51
			// moves, and never before minMovesPerRound moves are done.
			while (moves < minMovesPerRound || (moves < maxMoves && (checkCountdown-- != 0 || CanContinue())))
			{
				// The post-decrement leaves -1 after a check, so the countdown restarts here.
				if (checkCountdown < 0)
				{
					checkCountdown = 50;
				}
				int label = random.ejsh(labelCount);
				if (candidates[label].Length <= 1)
				{
					moves++;
					continue;
				}
				int index = random.ejsh(candidates[label].Length);
				rAp6 oldCandidate = current[label];
				rAp6 newCandidate = candidates[label][index];
				current[label] = newCandidate;
				selected[oldCandidate.mApJ()] = false;
				selected[newCandidate.mApJ()] = true;
				double oldTotal = totalCost;
				double oldLabelCost = overlapCosts[label];
				totalCost = totalCost - NodeCost(oldCandidate) + NodeCost(newCandidate);
				for (fqJR edges = oldCandidate.QApv(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					rAp6 other = edge.jAye(oldCandidate);
					if (!selected[other.mApJ()])
					{
						continue;
					}
					int otherLabel = vV4z.GetInt(other);
					if (otherLabel == label)
					{
						continue;
					}
					double weight = lV4x.GetDouble(edge) * VjCX();
					// Removing a conflict lowers both groups' sums, and the total by twice the
					// weight, matching how ComputeTotalCost counted it.
					overlapCosts[otherLabel] -= weight;
					overlapCosts[label] -= weight;
					totalCost -= 2.0 * weight;
				}
				for (fqJR edges = newCandidate.QApv(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					rAp6 other = edge.jAye(newCandidate);
					if (!selected[other.mApJ()])
					{
						continue;
					}
					int otherLabel = vV4z.GetInt(other);
					if (otherLabel == label)
					{
						continue;
					}
					double weight = lV4x.GetDouble(edge) * VjCX();
					overlapCosts[otherLabel] += weight;
					overlapCosts[label] += weight;
					totalCost += 2.0 * weight;
				}
				double delta = totalCost - oldTotal;
				// A worse swap is undone with probability 1 - exp(-delta/T): delta 1 at T 2.5 is
				// rejected about 33% of the time, and at T 0.156 almost always. Improvements and
				// ties are always kept.
				if (delta > 0.0 && random.b() < 1.0 - global::System.Math.Exp(-delta / temperature))
				{
					totalCost = oldTotal;
					selected[oldCandidate.mApJ()] = true;
					selected[newCandidate.mApJ()] = false;
					current[label] = oldCandidate;
					// The own group's sum is restored directly; the other groups' sums are
					// reversed by replaying both edge loops after the original flags are back.
					overlapCosts[label] = oldLabelCost;
					for (fqJR edges = oldCandidate.QApv(); edges.vj5N(); edges.fj57())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						rAp6 other = edge.jAye(oldCandidate);
						if (!selected[other.mApJ()])
						{
							continue;
						}
						int otherLabel = vV4z.GetInt(other);
						if (otherLabel != label)
						{
							overlapCosts[otherLabel] += lV4x.GetDouble(edge) * VjCX();
						}
					}
					for (fqJR edges = newCandidate.QApv(); edges.vj5N(); edges.fj57())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						rAp6 other = edge.jAye(newCandidate);
						if (!selected[other.mApJ()])
						{
							continue;
						}
						int otherLabel = vV4z.GetInt(other);
						if (otherLabel != label)
						{
							overlapCosts[otherLabel] -= lV4x.GetDouble(edge) * VjCX();
						}
					}
				}
				// Compares against the total before this move, so an accepted worse move does not
				// count as an improvement.
				if (oldTotal > totalCost)
				{
					improved = true;
				}
				moves++;
			}
			return improved;
		}

		/// <summary>
		/// Unweighted round; weighted modes go to AnnealRoundWeighted. Here totalCost counts each
		/// group with at least one conflict once, plus the node costs.
		/// </summary>
		internal virtual bool vYui(rAp6[] current, double temperature, int labelCount)
		{
			if (ojCB() != FlCn.None)
			{
				return AnnealRoundWeighted(current, temperature, labelCount);
			}
			int moves = 0;
			int checkCountdown = 50;
			bool improved = false;
			int maxMoves = movesPerLabel * labelCount;
			while (moves < minMovesPerRound || (moves < maxMoves && (checkCountdown-- != 0 || CanContinue())))
			{
				if (checkCountdown < 0)
				{
					checkCountdown = 50;
				}
				int label = random.ejsh(labelCount);
				// An empty group is skipped without counting a move.
				if (candidates[label].Length == 0)
				{
					continue;
				}
				int index = random.ejsh(candidates[label].Length);
				if (candidates[label].Length == 1)
				{
					moves++;
					continue;
				}
				rAp6 oldCandidate = current[label];
				rAp6 newCandidate = candidates[label][index];
				current[label] = newCandidate;
				selected[oldCandidate.mApJ()] = false;
				selected[newCandidate.mApJ()] = true;
				double oldTotal = totalCost;
				double oldLabelCost = overlapCosts[label];
				totalCost = totalCost - NodeCost(oldCandidate) + NodeCost(newCandidate);
				for (gqJh neighbors = oldCandidate.HApe(); neighbors.vj5N(); neighbors.fj57())
				{
					rAp6 neighbor = neighbors.qjnJ;
					if (!selected[neighbor.mApJ()] || object.ReferenceEquals(neighbor, oldCandidate))
					{
						continue;
					}
					int otherLabel = vV4z.GetInt(neighbor);
					if (otherLabel == label)
					{
						continue;
					}
					// A group whose last conflict disappears with the old node stops adding 1 to
					// the total.
					overlapCosts[otherLabel]--;
					if (overlapCosts[otherLabel] == 0.0)
					{
						totalCost--;
					}
				}
				double newOverlaps = 0.0;
				for (gqJh neighbors = newCandidate.HApe(); neighbors.vj5N(); neighbors.fj57())
				{
					rAp6 neighbor = neighbors.qjnJ;
					if (!selected[neighbor.mApJ()] || object.ReferenceEquals(neighbor, newCandidate))
					{
						continue;
					}
					int otherLabel = vV4z.GetInt(neighbor);
					if (otherLabel == label)
					{
						continue;
					}
					overlapCosts[otherLabel]++;
					newOverlaps++;
					// A group gaining its first conflict adds 1 to the total.
					if (overlapCosts[otherLabel] == 1.0)
					{
						totalCost++;
					}
				}
				// The own group's count is rebuilt from the new node's neighbors alone.
				overlapCosts[label] = newOverlaps;
				// The own group adds or drops its 1 when it enters or leaves conflict.
				if (oldLabelCost == 0.0 && newOverlaps > 0.0)
				{
					totalCost++;
				}
				if (oldLabelCost > 0.0 && newOverlaps == 0.0)
				{
					totalCost--;
				}
				double delta = totalCost - oldTotal;
				if (delta > 0.0 && random.b() < 1.0 - global::System.Math.Exp(-delta / temperature))
				{
					totalCost = oldTotal;
					selected[oldCandidate.mApJ()] = true;
					selected[newCandidate.mApJ()] = false;
					current[label] = oldCandidate;
					overlapCosts[label] = oldLabelCost;
					// The old node is selected again here, so its other-group neighbors get their
					// counts back, and the new node's neighbors lose the counts they gained.
					for (gqJh neighbors = oldCandidate.HApe(); neighbors.vj5N(); neighbors.fj57())
					{
						rAp6 neighbor = neighbors.qjnJ;
						int otherLabel = vV4z.GetInt(neighbor);
						if (otherLabel != label && selected[neighbor.mApJ()])
						{
							overlapCosts[otherLabel]++;
						}
					}
					for (gqJh neighbors = newCandidate.HApe(); neighbors.vj5N(); neighbors.fj57())
					{
						rAp6 neighbor = neighbors.qjnJ;
						int otherLabel = vV4z.GetInt(neighbor);
						if (otherLabel != label && selected[neighbor.mApJ()])
						{
							overlapCosts[otherLabel]--;
						}
					}
				}
				if (oldTotal > totalCost)
				{
					improved = true;
				}
				moves++;
			}
			return improved;
		}
	}
}
