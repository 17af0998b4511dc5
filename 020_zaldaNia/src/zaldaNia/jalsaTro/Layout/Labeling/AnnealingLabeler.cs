/*
 * Improves a label placement by simulated annealing on the conflict graph built by the base
 * labeler. In that graph each label picks one of its candidate nodes. SelectIndependentSet first
 * computes a time budget and maps each label's candidate boxes to graph nodes. It then chooses a
 * start selection, either randomly or from a greedy ConflictGraphLabeler run, and calls
 * PerformAnnealing, which runs TryAnnealStep in rounds of falling temperature. The arrays sol and
 * labelCandidateConflictWeights, the node map sta and currentValue are shared state that every
 * step updates incrementally and must keep consistent with each other. Lower values are better,
 * and a step that raises currentValue is undone with a probability that grows as the temperature
 * drops.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Labeling { 

	/// <summary>
	/// Solves the generalized maximum weight independent set problem on the conflict graph
	/// using a simulated annealing meta heuristic.
	/// </summary>
	public class AnnealingLabeler : ConflictGraphLabeler2 {

		/// <summary>
		/// Per label index, the conflict graph nodes of that label's candidates, in the order
		/// GetCandidates returns them; an empty row means the label has no candidate.
		/// </summary>
		private Node[][] uniqueCandidates;
		/// <summary>
		/// Current selection: for each label index, its chosen candidate node, or null when the
		/// label shows none.
		/// </summary>
		private Node[] sol;
		/// <summary>
		/// Per label index, the conflict load of its chosen candidate: a count of conflicting
		/// selected candidates when ModelSelection is None, otherwise the sum of edge cost times
		/// base cost over those conflicts.
		/// </summary>
		private double[] labelCandidateConflictWeights;
		private LabelItem[] all;
		/// <summary>
		/// Boolean flag per conflict graph node, true while that node is the chosen candidate of
		/// some label; steps test it to see which neighbours are currently selected.
		/// </summary>
		private INodeMap sta;
		/// <summary>
		/// Objective of the current selection, kept up to date by the anneal steps instead of being
		/// recomputed; smaller is better.
		/// </summary>
		private double currentValue;
		private bool deterministicMode;
		private ExtendedRandom random;
		private long startTime;
		private long allowedDuration;
		/// <summary>
		/// Conflict graph node count recorded when the graph is built, used as the base of the time
		/// budget ratio in SelectIndependentSet.
		/// </summary>
		private int originalNodeCount;

		/// <summary>
		/// Determines if the calculations performed by this algorithm need to be performed in
		/// a deterministic way, i.e., if the result of an identical operation on a graph has to be the same.
		/// <para>
		/// If enabled, the random number generator is created with a fixed seed.
		/// </para>
		/// </summary>
		public virtual bool DeterministicMode {
			get {
                return deterministicMode;
			}
			set {
                deterministicMode = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum duration in milliseconds that this labeling algorithm may take for
		/// optimization.
		/// </summary>
		public virtual long MaximalDuration {
			get {
				return maximalDuration;
			}
			set {
                maximalDuration = value;
			}
		}

		///<summary>Determines if the algorithm is still within its time limit.</summary>
		private bool IsWithinTimeLimit() {
            // Elapsed time since startTime, which SelectIndependentSet sets before any candidate
            // work, compared with the scaled budget.
            long currentDuration = Diagnostics.CurrentTimeMillis() - startTime;
            return currentDuration <= allowedDuration;
		}

		internal override void BuildConflictGraph(LabelItem[] labels) {
            base.BuildConflictGraph(labels);
            //the time limit is scaled by the size of the conflict graph when solving
            originalNodeCount = conflictGraph.NodeCount;
		}

		internal override NodeList SelectIndependentSet(LabelItem[] labels) {
			// int.MaxValue acts as no limit and is passed through unscaled. Otherwise the budget
			// is scaled by the ratio of current to recorded node count; for example,
			// maximalDuration 1000 with 100 of 200 nodes gives 500 ms.
			if(this.maximalDuration == int.MaxValue) {
				allowedDuration = int.MaxValue;
			} else {
				double mult = (double) conflictGraph.NodeCount / (double) originalNodeCount;
				allowedDuration = Diagnostics.Round(this.maximalDuration * mult);
			}
			//Get time for timeout check
            startTime = Diagnostics.CurrentTimeMillis();
			// The label array is kept in a field because the candidate setup, the start selection
			// and the steps all index it by label id.
			all = labels;
            DoInitializeCandidates();
            //The solution -> which candidate is it that each label displays (nulls for not displayed ones)
            sol = new Node[labels.Length];
            sta = this.conflictGraph.CreateNodeMap();
            // A fixed seed makes repeated runs on the same input pick the same random labels,
            // candidates and acceptances.
            if(DeterministicMode) {
				random = new ExtendedRandom(11L);
			} else {
				random = new ExtendedRandom();
			}
            bool noCandidates;
            if(randomStart) {
                noCandidates = ComputeCandidateSelectionRandom(sol);
            } else {
                noCandidates = ComputeCandidateSelectionGreedy(sol);
            }
			// With no candidate for any label there is nothing to anneal, and the node map sta is
			// disposed right away on this path.
			if(noCandidates) {
				conflictGraph.DisposeNodeMap(sta);
				return new NodeList();
			}
            // The weights array must exist before ComputeCandidateSelectionValue, which fills it
            // and derives the starting currentValue from it.
            labelCandidateConflictWeights = new double[labels.Length];
            currentValue = ComputeCandidateSelectionValue();
            PerformAnnealing(sol);
            NodeList res = new NodeList();
            // Labels left at null contribute nothing to the result list.
            for(int i = 0; i < sol.Length; i++) {
                if(sol[i] != null) {
                    res.Add(sol[i]);
                }
            }
            conflictGraph.DisposeNodeMap(sta);
            return res;
		}

        /// <summary>
        /// Initializer to avoid unnecessary calls per solution computation.
        /// </summary>
        private void DoInitializeCandidates() {
            uniqueCandidates = new Node[all.Length][];
            for(int i = 0; i < all.Length; i++) {
                LabelItem currentCandidates = all[i];
                DoublyLinkedList candidates = currentCandidates.GetCandidates();
                uniqueCandidates[i] = new Node[candidates.Count];
                int canIndex = 0;
                ICursor cursor = candidates.Cursor();
                while(cursor.Ok) {
                    LabelBox candidate = (LabelBox) cursor.Current;
                    //Map label representation to graph node for fast computation of conflicts with other labels
                    Node node = (Node) boxesToNodes.Get(candidate);
                    uniqueCandidates[i][canIndex++] = node;
                    cursor.Next();
                }
            }
        }

		/// <summary>Selects a random candidate for each label; returns <code>true</code> if no label has any candidate.</summary>
		private bool ComputeCandidateSelectionRandom(Node[] solution) {
			bool empty = true;
			//Walk label by label
            for(int i = 0; i < all.Length; i++) {
                // Labels without candidates stay null in the solution and do not make the
                // selection count as non-empty.
                if(uniqueCandidates[i].Length == 0) {
                    continue;
                }
                empty = false;
                //of all possible candidates for each label, select a random one
                int pick = random.NextInt(uniqueCandidates[i].Length);
                solution[i] = uniqueCandidates[i][pick];
                sta.SetBool(solution[i], true);
			}
			return empty;
		}

		/// <summary>Selects the candidates of a greedy labeling; returns <code>true</code> if no label has any candidate.</summary>
		private bool ComputeCandidateSelectionGreedy(Node[] solution) {
            // A plain greedy labeler is configured with this labeler's model, profit and overlap
            // settings, with postprocessing off, and run on the same graph and labels; its choice
            // is then read back per label through the Propagated flag.
            ConflictGraphLabeler slLayout = new ConflictGraphLabeler();
            slLayout.ApplyPostprocessing = false;
            slLayout.ModelSelection = this.ModelSelection;
            slLayout.PlaceEdgeLabels = PlaceEdgeLabels;
            slLayout.PlaceNodeLabels = PlaceNodeLabels;
            slLayout.ProfitModel  = ProfitModel;
            slLayout.RemoveEdgeOverlaps = RemoveEdgeOverlaps;
            slLayout.RemoveNodeOverlaps = RemoveNodeOverlaps;
            slLayout.SelectedLabelsDpKey  = SelectedLabelsDpKey;
            slLayout.Label(graph, all);
			bool empty = true;
            //Fetch solution candidates/graph nodes from the greedy solution
            for (int i = 0; i < all.Length; ++i) {
                LabelItem label = all[i];
                if(uniqueCandidates[i].Length == 0) {
                    continue;
                }
                empty = false;
				Node node = GetPropagatedCandidate(label);
                // A label without a propagated candidate still gets a random one, so every label
                // with candidates enters annealing with a selection.
                if(node == null) {
                    int pick = random.NextInt(uniqueCandidates[i].Length);
                    node = uniqueCandidates[i][pick];
                }
				solution[i] = node;
				//flag candidate as used
                sta.SetBool(solution[i], true);
			}
			return empty;
		}

		/// <summary>
		/// Returns the node of the first candidate of the label whose Propagated flag is set, or
		/// null if none is set.
		/// </summary>
		private Node GetPropagatedCandidate(LabelItem label) {
            LabelBox propagated = null;
            ICursor cursor = label.GetCandidates().Cursor();
            while(cursor.Ok) {
                LabelBox candidate = (LabelBox) cursor.Current;
                if(candidate.Propagated) {
                    propagated = candidate;
                    break;
                }
                cursor.Next();
            }
            if(propagated == null) {
                return null;
            }
            return (Node) boxesToNodes.Get(propagated);
		}

		/// <summary>
		/// Penalty for using a candidate on top of its conflicts: one minus its profit, plus 1.0
		/// when the box has a positive overlap penalty and ModelSelection is None. For example,
		/// profit 0.8 gives 0.2, or 1.2 with such an overlap penalty.
		/// </summary>
		private double GetDiscouragementFactor(Node node) {
            double factor = 0.0;
            LabelBox label = (LabelBox)nodesToBoxes.Get(node);
            if(label.OverlapPenalty > 0.0) {
                if(ModelSelection == OverlapCriterion.None) {
                    factor = 1.0;
                }
            }
            factor += 1.0 - ComputeProfit(label);
            return factor;
		}

		/// <summary>Computes the value of the current candidate selection.</summary>
		private double ComputeCandidateSelectionValue() {
            // Full recomputation, used once for the start selection. Without an overlap model the
            // value counts once each label having at least one conflict. With one, each
            // conflicting edge adds its weight from both of its ends, so a pair counts twice; this
            // is why the steps add and subtract 2.0 * weight. Every selected candidate also adds
            // its discouragement factor.
            double value = 0.0;
            for(int i = 0; i < all.Length; i++) {
                this.labelCandidateConflictWeights[i] = 0.0;
                Node node = this.sol[i];
                if(node == null) {
                    continue;
                }
                IEdgeCursor edges = node.CreateEdgeCursor();
                while(edges.Ok) {
                    Edge edge = edges.Edge;
                    Node otherNode = edge.GetOpposite(node);
                    // Only neighbours that are themselves selected form a conflict.
                    if(sta.GetBool(otherNode)) {
                        if(ModelSelection == OverlapCriterion.None) {
                            this.labelCandidateConflictWeights[i]++;
                        } else {
                            double weightContribution = EdgeCosts.GetDouble(edge) * GetBaseCost();
                            this.labelCandidateConflictWeights[i] += weightContribution;
                            value += weightContribution;
                        }
                    }
                    edges.Next();
                }
                if(this.labelCandidateConflictWeights[i] > 0.0) {
                    if(ModelSelection == OverlapCriterion.None) {
                        value++;
                    }
                }
                value += GetDiscouragementFactor(this.sol[i]);
            }
            return value;
		}

		/// <summary>
		/// Runs rounds until a round brings no improvement, maximumRounds are done, or the time
		/// budget is spent after at least minimumRounds. The temperature drops to a quarter each
		/// round: 2.5, 0.625, 0.15625 and so on.
		/// </summary>
		private void PerformAnnealing(Node[] solution) {
            double temperature = initialTemperature;
            int round = 0;
            bool improved = true;
            while(improved) {
                if(!IsWithinTimeLimit() && round >= minimumRounds) {
                    break;
                }
                improved = TryAnnealStep(solution, temperature, all.Length);
                temperature = 0.25 * temperature;
                round++;
                // At most maximumRounds rounds run.
                if(round >= maximumRounds) {
                    improved = false;
                }
            }
		}

		/// <summary>
		/// One round for an overlap model with edge costs. Each step picks a random label with at
		/// least two candidates and swaps in a random candidate, which may be the current one. It
		/// updates the weights and currentValue from the edges of the old and new candidate only. A
		/// round has stepsPerLabel * labelCount steps, for example 50 * 40 = 2000, and may stop
		/// early once time is up after minimumSteps.
		/// </summary>
		private bool TryWeightedAnnealStep(Node[] solution, double t, int labelCount) {
            int step = 0;
            bool improved = false;
            while(step < stepsPerLabel * labelCount) {
                if(!IsWithinTimeLimit() && step >= minimumSteps) {
                    break;
                }
                int labelId = random.NextInt(labelCount);
                if(uniqueCandidates[labelId].Length <= 1) {
                    step++;
                    continue;
                }
                int candidateIndex = random.NextInt(uniqueCandidates[labelId].Length);
                Node solutionEntry = solution[labelId];
                Node node = uniqueCandidates[labelId][candidateIndex];
                solution[labelId] = node;
                // The old entry is cleared before the new one is set, so if both are the same node
                // it stays flagged.
                sta.SetBool(solutionEntry, false);
                sta.SetBool(node, true);
                double oldValue = currentValue;
                double oldWeight = labelCandidateConflictWeights[labelId];
                currentValue = currentValue - GetDiscouragementFactor(solutionEntry) + GetDiscouragementFactor(node);
                //remove the conflicts of the previous candidate
                IEdgeCursor edges = solutionEntry.CreateEdgeCursor();
                while(edges.Ok) {
                    Edge edge = edges.Edge;
                    Node otherNode = edge.GetOpposite(solutionEntry);
                    if(sta.GetBool(otherNode)) {
                        // nodesToID gives the label index that owns a candidate node; edges to
                        // candidates of the same label are skipped.
                        int otherLabel = nodesToID.GetInt(otherNode);
                        if(otherLabel != labelId) {
                            double weight = EdgeCosts.GetDouble(edge) * GetBaseCost();
                            labelCandidateConflictWeights[otherLabel] -= weight;
                            labelCandidateConflictWeights[labelId] -= weight;
                            currentValue -= 2.0 * weight;
                        }
                    }
                    edges.Next();
                }
                //add the conflicts of the new candidate
                edges = node.CreateEdgeCursor();
                while(edges.Ok) {
                    Edge edge = edges.Edge;
                    Node otherNode = edge.GetOpposite(node);
                    if(sta.GetBool(otherNode)) {
                        int otherLabel = nodesToID.GetInt(otherNode);
                        if(otherLabel != labelId) {
                            double weight = EdgeCosts.GetDouble(edge) * GetBaseCost();
                            labelCandidateConflictWeights[otherLabel] += weight;
                            labelCandidateConflictWeights[labelId] += weight;
                            currentValue += 2.0 * weight;
                        }
                    }
                    edges.Next();
                }
                // A worse selection (delta above zero) is undone with probability 1 - exp(-delta /
                // t). With delta 1 this is about 0.33 at t 2.5 and about 0.998 at t 0.15625, so
                // late rounds keep few worse moves.
                double delta = currentValue - oldValue;
                if(delta > 0.0) {
                    double p = 1.0 - Math.Exp(-delta / t);
                    if(random.NextDouble() < p) {
                        //reject the worse selection and restore the previous state
                        currentValue = oldValue;
                        sta.SetBool(solutionEntry, true);
                        sta.SetBool(node, false);
                        solution[labelId] = solutionEntry;
                        labelCandidateConflictWeights[labelId] = oldWeight;
                        // The flags and the moved label's weight are already restored, so these
                        // loops fix the other labels' weights: the old candidate's conflicts are
                        // added back and the new candidate's are taken out again.
                        edges = solutionEntry.CreateEdgeCursor();
                        while(edges.Ok) {
                            Edge edge = edges.Edge;
                            Node otherNode = edge.GetOpposite(solutionEntry);
                            if(sta.GetBool(otherNode)) {
                                int otherLabel = nodesToID.GetInt(otherNode);
                                if(otherLabel != labelId) {
                                    labelCandidateConflictWeights[otherLabel] += EdgeCosts.GetDouble(edge) * GetBaseCost();
                                }
                            }
                            edges.Next();
                        }
                        edges = node.CreateEdgeCursor();
                        while(edges.Ok) {
                            Edge edge = edges.Edge;
                            Node otherNode = edge.GetOpposite(node);
                            if(sta.GetBool(otherNode)) {
                                int otherLabel = nodesToID.GetInt(otherNode);
                                if(otherLabel != labelId) {
                                    labelCandidateConflictWeights[otherLabel] -= EdgeCosts.GetDouble(edge) * GetBaseCost();
                                }
                            }
                            edges.Next();
                        }
                    }
                }
                // A round counts as improving if any single step lowered the value, even if later
                // steps raised it again.
                if(oldValue > currentValue) {
                    improved = true;
                }
                step++;
            }
            return improved;
		}

		/// <summary>
		/// Unit-weight round for ModelSelection None, where currentValue counts labels in conflict
		/// plus discouragement factors; weighted models go to TryWeightedAnnealStep. A label's
		/// conflict count changes the value only when it moves between 0 and 1. For example, if
		/// label A's single conflict is with the candidate being replaced, its count drops to 0 and
		/// currentValue falls by 1.
		/// </summary>
		internal virtual bool TryAnnealStep(Node[] solution, double t, int labelCount) {
            if(ModelSelection != OverlapCriterion.None) {
                return TryWeightedAnnealStep(solution, t, labelCount);
            }
            int step = 0;
            bool improved = false;
            while(step < stepsPerLabel * labelCount) {
                if(!IsWithinTimeLimit() && step >= minimumSteps) {
                    break;
                }
                int labelId = random.NextInt(labelCount);
                // Labels without candidates are drawn again without counting a step.
                if(uniqueCandidates[labelId].Length == 0) {
                    continue;
                }
                int candidateIndex = random.NextInt(uniqueCandidates[labelId].Length);
                // A label with a single candidate cannot change, so the step is counted and
                // nothing is touched.
                if(uniqueCandidates[labelId].Length == 1) {
                    step++;
                    continue;
                }
                Node solutionEntry = solution[labelId];
                Node node = uniqueCandidates[labelId][candidateIndex];
                solution[labelId] = node;
                sta.SetBool(solutionEntry, false);
                sta.SetBool(node, true);
                double oldValue = currentValue;
                double oldConflicts = labelCandidateConflictWeights[labelId];
                currentValue = currentValue - GetDiscouragementFactor(solutionEntry) + GetDiscouragementFactor(node);
                //remove the conflicts of the previous candidate
                INodeCursor neighbors = solutionEntry.GetNeighbors();
                while(neighbors.Ok) {
                    Node neighbor = neighbors.Node;
                    if(sta.GetBool(neighbor) && neighbor != solutionEntry) {
                        int otherLabel = nodesToID.GetInt(neighbor);
                        if(otherLabel != labelId) {
                            labelCandidateConflictWeights[otherLabel]--;
                            if(labelCandidateConflictWeights[otherLabel] == 0.0) {
                                currentValue--;
                            }
                        }
                    }
                    neighbors.Next();
                }
                //add the conflicts of the new candidate
                double conflicts = 0.0;
                neighbors = node.GetNeighbors();
                while(neighbors.Ok) {
                    Node neighbor = neighbors.Node;
                    if(sta.GetBool(neighbor) && neighbor != node) {
                        int otherLabel = nodesToID.GetInt(neighbor);
                        if(otherLabel != labelId) {
                            labelCandidateConflictWeights[otherLabel]++;
                            conflicts++;
                            if(labelCandidateConflictWeights[otherLabel] == 1.0) {
                                currentValue++;
                            }
                        }
                    }
                    neighbors.Next();
                }
                // The moved label's own count is rebuilt from its new neighbours. Its share of the
                // value changes only when it moves between conflict-free and conflicted.
                labelCandidateConflictWeights[labelId] = conflicts;
                if(oldConflicts == 0.0 && conflicts > 0.0) {
                    currentValue++;
                }
                if(oldConflicts > 0.0 && conflicts == 0.0) {
                    currentValue--;
                }
                double delta = currentValue - oldValue;
                if(delta > 0.0) {
                    // Same acceptance rule as the weighted round: a worse selection is rolled back
                    // with probability 1 - exp(-delta / t).
                    double p = 1.0 - Math.Exp(-delta / t);
                    if(random.NextDouble() < p) {
                        //reject the worse selection and restore the previous state
                        currentValue = oldValue;
                        sta.SetBool(solutionEntry, true);
                        sta.SetBool(node, false);
                        solution[labelId] = solutionEntry;
                        labelCandidateConflictWeights[labelId] = oldConflicts;
                        // The flags are back, so the neighbours' counts are undone: each selected
                        // neighbour of the old candidate regains one conflict, and each of the new
                        // candidate loses one.
                        neighbors = solutionEntry.GetNeighbors();
                        while(neighbors.Ok) {
                            Node neighbor = neighbors.Node;
                            int otherLabel = nodesToID.GetInt(neighbor);
                            if(otherLabel != labelId && sta.GetBool(neighbor)) {
                                labelCandidateConflictWeights[otherLabel]++;
                            }
                            neighbors.Next();
                        }
                        neighbors = node.GetNeighbors();
                        while(neighbors.Ok) {
                            Node neighbor = neighbors.Node;
                            int otherLabel = nodesToID.GetInt(neighbor);
                            if(otherLabel != labelId && sta.GetBool(neighbor)) {
                                labelCandidateConflictWeights[otherLabel]--;
                            }
                            neighbors.Next();
                        }
                    }
                }
                if(oldValue > currentValue) {
                    improved = true;
                }
                step++;
            }
            return improved;
		}

		/// <summary>
		/// Tuning defaults: starting temperature, round and step bounds, steps per label per round,
		/// random instead of greedy start, and no time limit, written as int.MaxValue.
		/// </summary>
		private double initialTemperature = 2.5;
		private int minimumRounds = 3;
		private int maximumRounds = 20;
		private int minimumSteps = 6;
		private int stepsPerLabel = 50;
		private bool randomStart = true;
		private long maximalDuration = int.MaxValue;
	}
}
