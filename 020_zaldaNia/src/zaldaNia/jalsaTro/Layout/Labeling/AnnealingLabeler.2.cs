/*
 * Chooses at most one candidate box per label by simulated annealing on the conflict graph that
 * the base class prepares. ChooseLabels builds a matrix of candidates per label and picks a
 * starting candidate for every label, either at random or guided by a greedy run. It then computes
 * a cost for that start and lets local_search run rounds of random single-label swaps at a falling
 * temperature. The fields solution, state, quality and curSolutionQuality are kept in step by
 * every swap and must be set up in that order before the search starts. Lower totals are better,
 * and the node map in state is disposed before each return.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Labeling
{
    public class AnnealingLabeler : LabelingAlgorithmBase
    {
        /// <summary>
        /// Row i holds the conflict-graph nodes of label i's candidates, in the order the label's
        /// candidate path lists them; createNodeMatrix fills it.
        /// </summary>
        private Node[][] candidateNodes;
        /// <summary>
        /// Entry i is the selected node of label i, or null when that label has no candidates.
        /// </summary>
        private Node[] solution;
        /// <summary>
        /// Cost per label: with LabelConflictKind.None it is the number of selected conflicting
        /// neighbours, otherwise the sum of their weighted overlaps.
        /// </summary>
        private double[] quality;
        /// <summary>
        /// Running total cost of the current solution, updated incrementally by each swap; smaller
        /// is better.
        /// </summary>
        private double curSolutionQuality;
        private LabelInfo[] labels;
        /// <summary>
        /// Selected flag for each conflict node; it is true exactly for the nodes in solution,
        /// which the neighbour scans rely on.
        /// </summary>
        private INodeMap state;
        private long beginning;
        private YRandom random;
        /// <summary>
        /// int.MaxValue here means there is no time limit; see ChooseLabels.
        /// </summary>
        private long maximalDuration = int.MaxValue;
        private int numberOfLabels;
        private bool deterministic;
        private long timeLimit;

        /// <summary> Whether the random choices start from a fixed seed.
        /// </summary>
        public virtual bool DeterministicMode
        {
            get { return deterministic; }
            set { this.deterministic = value; }
        }

        public virtual long MaximalDuration
        {
            get { return maximalDuration; }
            set { this.maximalDuration = value; }
        }

        /// <summary>
        /// Each round quarters it: 2.5, 0.625, 0.15625, and so on.
        /// </summary>
        double kp = 2.5; // initial temperature
        int kcmax = 3; // number of rounds that are made even after the time limit
        int iterc = 20; // maximal number of rounds
        int maxtries = 6; // number of tries that are made even after the time limit
        int noiterfactor = 50; // factor for the number of tries per label in a round
        bool randomInitialSolution = true; // whether the initial solution picks candidates at random

        /// <summary>
        /// True while the time elapsed since beginning is within timeLimit; the search loops treat
        /// false as time being up.
        /// </summary>
        private bool checkTime()
        {
            long durationSoFar = Clock.CurrentTimeMillis() - beginning;
            if (durationSoFar > timeLimit)
                return false;
            return true;
        }

        /// <summary> Initializes datastructures.</summary>
        internal override void Prepare(LabelInfo[] c)
        {
            base.Prepare(c);
            // Records the node count at preparation time, which ChooseLabels later divides into
            // the current count to scale the time limit.
            this.numberOfLabels = conflictGraph.NodeCount;
        }

        /// <summary> Returns a (close to) maximal independent set of the given conflict graph.</summary>
        internal override NodeList ChooseLabels(LabelInfo[] labels)
        {
            double timeLimitFactor;

            // The default maximalDuration disables the limit. Otherwise the limit scales with the
            // ratio of the current node count to the count recorded by Prepare, so equal counts
            // give a factor of 1 and timeLimit equals maximalDuration.
            if (maximalDuration == int.MaxValue)
            {
                timeLimit = int.MaxValue;
            }
            else
            {
                timeLimitFactor = (double)conflictGraph.NodeCount / (double)numberOfLabels;
                timeLimit = Clock.ToLong(maximalDuration * timeLimitFactor);
            }

            // Time is measured from here, so building the matrix and the initial solution both
            // count against the limit.
            beginning = Clock.CurrentTimeMillis();
            this.labels = labels;

            createNodeMatrix();

            solution = new Node[labels.Length];

            state = conflictGraph.CreateNodeMap();

            // A fixed seed of 11 makes repeated runs on the same input pick the same candidates.
            if (DeterministicMode)
                random = new YRandom(11L);
            else
                random = new YRandom();

            // randomInitialSolution is true by default, so calcOldSoln is the usual path; both
            // helpers fill solution and mark the chosen nodes in state.
            bool noCandidates;
            if (randomInitialSolution)
                noCandidates = calcOldSoln(solution);
            else
                noCandidates = nondeterminSol(solution);
            // If no label has any candidate there is nothing to search, and the map is released
            // before the early return.
            if (noCandidates)
            {
                conflictGraph.DisposeNodeMap(state);
                return new NodeList();
            }

            // quality must exist before getInitialSolutionQuality fills it, and both must be set
            // before local_search, which only adjusts them.
            curSolutionQuality = 0;
            quality = new double[labels.Length];
            curSolutionQuality = getInitialSolutionQuality();
            local_search(solution);

            NodeList result = new NodeList();

            // Labels without candidates keep a null entry and are left out of the result.
            for (int i = 0; i < solution.Length; i++)
                if (solution[i] != null)
                {
                    result.Add(solution[i]);
                }
            conflictGraph.DisposeNodeMap(state);
            return result;
        }

        /// <summary> Computes the 'nodeCandidates' matrix.</summary>
        private void createNodeMatrix()
        {
            // Each candidate box is mapped to its conflict node through boxesToNodes; a label with
            // an empty candidate path gets an empty row.
            candidateNodes = new Node[labels.Length][];
            for (int i = 0; i < labels.Length; i++)
            {
                LabelInfo c = labels[i];
                PointPath ch = c.getCandidates();
                candidateNodes[i] = new Node[ch.Count];
                int j = 0;
                ICursor cr = ch.Cursor();
                while (cr.IsValid)
                {
                    LabelBox m =
                            (LabelBox)cr.Current;
                    Node node = (Node)boxesToNodes.Get(m);
                    candidateNodes[i][j++] = node;
                    cr.Next();
                }
            }
        }

        /// <summary> Computes an initial solution that picks a random candidate for each label.
        /// </summary>
        /// <param name="solution">
        /// </param>
        /// <returns> Whether no label has any candidate.
        /// </returns>
        private bool calcOldSoln(Node[] solution)
        {
            // Stays true only if every row of candidateNodes is empty; any label with a candidate
            // clears it.
            bool success = true;
            for (int i = 0; i < solution.Length; i++)
            {
                if (candidateNodes[i].Length == 0)
                    continue;
                success = false;
                int pick = random.NextInt(candidateNodes[i].Length);
                solution[i] = candidateNodes[i][pick];
                state.SetBool(solution[i], true);
            }
            return success;
        }

        /// <summary> Computes an initial solution that prefers the candidates a greedy labeling selects.</summary>
        /// <param name="solution">
        /// </param>
        /// <returns> Whether no label has any candidate.
        /// </returns>
        private bool nondeterminSol(Node[] solution)
        {
            // The greedy labeler gets this labeler's settings, with postprocessing turned off. It
            // labels the same graph and labels before their Propagated flags are read below.
            GreedyLabeler greedy = new GreedyLabeler();
            greedy.ApplyPostprocessing = false;
            greedy.LabelConflictKind = LabelConflictKind;
            greedy.PlaceEdgeLabels = PlaceEdgeLabels;
            greedy.PlaceNodeLabels = PlaceNodeLabels;
            greedy.ProfitModel = ProfitModel;
            greedy.RemoveEdgeOverlaps = RemoveEdgeOverlaps;
            greedy.RemoveNodeOverlaps = RemoveNodeOverlaps;
            greedy.SelectedLabelsDpKey = SelectedLabelsDpKey;
            greedy.Label(graph, labels);

            bool success = true;
            for (int i = 0; i < solution.Length; i++)
            {
                LabelInfo tmpLabel = labels[i];
                if (candidateNodes[i].Length == 0) continue;
                success = false;
                Node node;
                // A label with no Propagated candidate falls back to a random candidate.
                node = getPropagatedLabelCandidate(tmpLabel);
                if (node == null)
                {
                    int pick = random.NextInt(candidateNodes[i].Length);
                    node = candidateNodes[i][pick];
                }
                solution[i] = node;
                state.SetBool(solution[i], true);
            }
            return success;
        }

        /// <summary>  Returns the node of the first propagated candidate
        /// of the specified label. Otherwise the method returns null.
        /// </summary>
        /// <param name="labelCandidate">A label.
        /// </param>
        /// <returns> The node of the first propagated candidate.
        /// </returns>
        private Node getPropagatedLabelCandidate(LabelInfo labelCandidate)
        {
            LabelBox mapping = null;
            PointPath choiceCandidate = labelCandidate.getCandidates();
            ICursor cr = choiceCandidate.Cursor();
            // Walks the candidate path until the first box with Propagated set; if the cursor runs
            // out first, null is returned.
            while (mapping == null)
            {
                if (!cr.IsValid)
                    return null;
                LabelBox nm =
                        (LabelBox)cr.Current;
                cr.Next();
                if (!nm.Propagated)
                    continue;
                mapping = nm;
            }
            return (Node)boxesToNodes.Get(mapping);
        }

        /// <summary> Computes the profit of a LabelNode
        /// without considering conflicts.
        /// </summary>
        /// <param name="node">LabelNode.
        /// </param>
        /// <returns> The profit of the LabelNode.
        /// </returns>
        private double getSelfProfit(Node node)
        {
            // Cost of selecting the node on its own: 1 minus the base class's node-overlap value,
            // plus an extra 1 when the box has an overlap penalty and no conflict kind is set. For
            // example, no penalty and an overlap value of 0.25 give 0.75.
            double profit = 0;
            LabelBox mapping = (LabelBox)nodesToBoxes.Get(node);
            if (mapping.OverlapPenalty > 0 && LabelConflictKind == LabelConflictKind.None)
                profit = 1;

            profit = profit + 1 - getNodeOverlapMapping(mapping);

            return profit;
        }

        /// <summary> Computes the quality of the initial solution and the quality of each of its labels.
        /// </summary>
        /// <returns> The quality of the initial solution.
        /// </returns>
        private double getInitialSolutionQuality()
        {
            // Builds the starting cost from scratch. With LabelConflictKind.None, a label adds 1
            // if any selected neighbour conflicts with it. Otherwise each weighted overlap is
            // added once from each endpoint, so a conflicting pair counts twice, matching the 2 *
            // overlap updates in perturbandsearch. Example with None: two selected, mutually
            // conflicting labels with self profit 0.75 each get quality 1 each, and the total is
            // 1.75 + 1.75 = 3.5.
            double quality = 0;

            for (int i = 0; i < labels.Length; i++)
            {
                this.quality[i] = 0;
                Node n1 = solution[i];
                if (n1 == null)
                    continue;
                IEdgeCursor ec = n1.GetEdgeCursor();
                while (ec.IsValid)
                {
                    Edge e = ec.Edge;
                    Node other = e.Opposite(n1);
                    if (state.GetBool(other))
                    {
                        if (LabelConflictKind == LabelConflictKind.None)
                        {
                            this.quality[i] = this.quality[i] + 1;
                        }
                        else
                        {
                            double overlap = edgeOverlaps.GetDouble(e) * getOverlapWeight();
                            this.quality[i] = this.quality[i] + overlap;
                            quality = quality + overlap;
                        }
                    }
                    ec.Next();
                }
                if (this.quality[i] > 0 && LabelConflictKind == LabelConflictKind.None)
                    quality = quality + 1;
                // Every selected node adds its self profit, whether or not it conflicts.
                quality = quality + getSelfProfit(solution[i]);
            }
            return quality;
        }

        /// <summary> Annealing with a falling temperature.</summary>
        /// <param name="solution">current solution
        /// </param>
        private void local_search(Node[] solution)
        {
            // Rounds continue while some swap in the previous round lowered the cost, up to iterc
            // rounds. T shrinks by a factor of 4 per round, so late rounds rarely keep worse
            // swaps.
            double T = kp;

            int n = 0;
            bool done = true;
            while (done)
            {
                // Checked before each round: n < kcmax forces the first rounds to run even after
                // the time limit.
                if (checkTime() || n < kcmax)
                {
                    done = TryPerturbSolution(solution, T, labels.Length);
                    T = 0.25 * T;
                    n++;
                    if (n >= iterc)
                        done = false;
                }
                else
                    done = false;
            }

        }

        /// <summary> Perturbates the current solution using the overlaps of the conflicts.
        /// </summary>
        /// <param name="solution">
        /// </param>
        private bool perturbandsearch(Node[] solution, double T, int labelCount)
        {
            // Each try moves one random label to a random candidate and updates the per-label and
            // total costs incrementally. It undoes the move if the move was worse and the
            // annealing test says so. Returns true if any try ended with a lower total than it
            // started with.
            int countList = 0;
            bool isBetter = false;
            // Up to noiterfactor * labelCount tries per round, e.g. 50 * 10 = 500 for ten labels;
            // after the time limit the round ends once maxtries tries have been made.
            while (countList < noiterfactor * labelCount)
            {
                if (!checkTime() && countList >= maxtries) break;
                // choose random label to update
                int label = random.NextInt(labelCount);

                // A label with zero or one candidate cannot change and still counts as a try.
                if (candidateNodes[label].Length <= 1)
                {
                    countList++;
                    continue;
                }

                Node node =
                        candidateNodes[label][random.NextInt(candidateNodes[label].Length)];

                Node oldNode = solution[label];
                Node newNode = node;
                solution[label] = node;
                // Flags are switched before the edge scans, so the old node no longer counts as
                // selected and the new node already does.
                state.SetBool(oldNode, false);
                state.SetBool(newNode, true);

                double curQuality = curSolutionQuality;
                double oldLabelQuality = quality[label];

                // Self profits are swapped first; the edge scans below then remove the old node's
                // overlaps and add the new node's.
                curSolutionQuality =
                        curSolutionQuality - getSelfProfit(oldNode) +
                                getSelfProfit(newNode);

                IEdgeCursor ec = oldNode.GetEdgeCursor();
                while (ec.IsValid)
                {
                    Edge e = ec.Edge;
                    Node n1 = e.Opposite(oldNode);
                    if (state.GetBool(n1))
                    {
                        // The label check skips candidates of the same label, such as the new node
                        // itself when it is adjacent to the old one.
                        int id = nodesToID.GetInt(n1);
                        if (id != label)
                        {
                            double overlap = edgeOverlaps.GetDouble(e) * getOverlapWeight();
                            quality[id] -= overlap;
                            quality[label] -= overlap;
                            // Twice the overlap, because the total counts each conflicting pair
                            // from both ends.
                            curSolutionQuality = curSolutionQuality - 2 * overlap;
                        }
                    }
                    ec.Next();
                }

                ec = newNode.GetEdgeCursor();
                while (ec.IsValid)
                {
                    Edge e = ec.Edge;
                    Node n1 = e.Opposite(newNode);
                    if (state.GetBool(n1))
                    {
                        int id = nodesToID.GetInt(n1);
                        if (id != label)
                        {
                            double overlap = edgeOverlaps.GetDouble(e) * getOverlapWeight();
                            quality[id] += overlap;
                            quality[label] += overlap;
                            curSolutionQuality = curSolutionQuality + 2 * overlap;
                        }
                    }
                    ec.Next();
                }

                double delta = curSolutionQuality - curQuality;
                double prob = 0;

                // Only a worse move is tested. It is undone with probability 1 - exp(-delta / T),
                // so it survives with probability exp(-delta / T). For delta 1 it survives about
                // 67% of the time at T 2.5 and about 20% at T 0.625; improvements and equal moves
                // are always kept.
                if (delta > 0)
                {
                    prob = 1 - System.Math.Exp(-delta / T);
                }

                if (delta > 0 && random.NextDouble() < prob)
                {
                    // The undo restores the total, the flags and the label's own cost from the
                    // saved values. It then re-adds the overlaps that the old node's neighbours
                    // lost and removes those that the new node's neighbours gained.
                    curSolutionQuality = curQuality;
                    state.SetBool(oldNode, true);
                    state.SetBool(newNode, false);
                    solution[label] = oldNode;
                    quality[label] = oldLabelQuality;

                    IEdgeCursor ecs = oldNode.GetEdgeCursor();
                    while (ecs.IsValid)
                    {
                        Edge e = ecs.Edge;
                        Node n1 = e.Opposite(oldNode);
                        if (state.GetBool(n1))
                        {
                            int id = nodesToID.GetInt(n1);
                            if (id != label)
                                quality[id] = quality[id] + edgeOverlaps.GetDouble(e) * getOverlapWeight();
                        }
                        ecs.Next();
                    }
                    ec = newNode.GetEdgeCursor();
                    while (ec.IsValid)
                    {
                        Edge e = ec.Edge;
                        Node n1 = e.Opposite(newNode);
                        if (state.GetBool(n1))
                        {
                            int id = nodesToID.GetInt(n1);
                            if (id != label)
                                quality[id] -= edgeOverlaps.GetDouble(e) * getOverlapWeight();
                        }
                        ec.Next();
                    }
                }
                // Only a kept move that lowered the total sets the flag, since an undone move
                // restores the starting total.
                if (curQuality > curSolutionQuality)
                    isBetter = true;
                countList++;
            }
            return isBetter;
        }

        /// <summary> Perturbates the current solution. Without overlap costs, the
        /// quality counts the conflicts of the selected candidates.
        /// </summary>
        /// <param name="solution"> current solution
        /// </param>
        internal virtual bool TryPerturbSolution(Node[] solution, double T, int labelCount)
        {
            // Applies when LabelConflictKind is None: a label's cost is its number of selected
            // conflicting neighbours, and the total adds 1 for each label with at least one.
            if (LabelConflictKind != LabelConflictKind.None)
                return perturbandsearch(solution, T, labelCount);

            int countList = 0;
            bool isBetter = false;
            while (countList < noiterfactor * labelCount)
            {
                if (!checkTime() && countList >= maxtries) break;
                // choose random label to update
                int label = random.NextInt(labelCount);
                // Labels without candidates are skipped without counting a try.
                if (candidateNodes[label].Length == 0)
                    continue;
                // The pick is drawn before the single-candidate check, so such labels still
                // consume a random number.
                int pick = random.NextInt(candidateNodes[label].Length);
                if (candidateNodes[label].Length == 1)
                {
                    countList++;
                    continue;
                }

                Node oldNode = solution[label];
                Node newNode = candidateNodes[label][pick];
                solution[label] = newNode;
                state.SetBool(oldNode, false);
                state.SetBool(newNode, true);
                double curQuality = curSolutionQuality;
                double oldLabelQuality = quality[label];

                double selfProfit;
                selfProfit = getSelfProfit(oldNode);
                curSolutionQuality = curSolutionQuality - selfProfit;
                selfProfit = getSelfProfit(newNode);
                curSolutionQuality = curSolutionQuality + selfProfit;

                // Removing the old node: a neighbouring label whose count drops from 1 to 0 is no
                // longer in conflict, so the total falls by 1.
                for (INodeCursor nc = oldNode.GetNeighborCursor(); nc.IsValid; nc.Next())
                {
                    Node n1 = nc.Node;
                    if (!state.GetBool(n1) || n1 == oldNode) continue;
                    int id = nodesToID.GetInt(n1);
                    if (id == label) continue;
                    quality[id]--;
                    if (quality[id] == 0)
                        curSolutionQuality--;
                }

                double newLabelQuality = 0;
                // Adding the new node: a neighbouring label whose count reaches 1 becomes
                // conflicted and adds 1, and newLabelQuality counts this label's own conflicts.
                for (INodeCursor nc = newNode.GetNeighborCursor(); nc.IsValid; nc.Next())
                {
                    Node n1 = nc.Node;
                    if (!state.GetBool(n1) || n1 == newNode) continue;
                    int id = nodesToID.GetInt(n1);
                    if (id == label) continue;
                    quality[id]++;
                    newLabelQuality++;
                    if (quality[id] == 1)
                        curSolutionQuality++;
                }
                quality[label] = newLabelQuality;
                // The moved label's own conflict status is adjusted in the same way, going from
                // oldLabelQuality to newLabelQuality.
                if (oldLabelQuality == 0 && newLabelQuality > 0)
                    curSolutionQuality++;
                if (oldLabelQuality > 0 && newLabelQuality == 0)
                    curSolutionQuality--;

                double delta = curSolutionQuality - curQuality;
                double prob = 0;

                if (delta > 0)
                {
                    prob = 1 - Math.Exp(-delta / T);
                }

                // Same acceptance rule as in perturbandsearch. On undo, the neighbour counts are
                // reversed by the loops, while the total and the label's own count come from the
                // saved values.
                if (delta > 0 && random.NextDouble() < prob)
                {
                    curSolutionQuality = curQuality;
                    state.SetBool(oldNode, true);
                    state.SetBool(newNode, false);
                    solution[label] = oldNode;
                    quality[label] = oldLabelQuality;
                    for (INodeCursor nc = oldNode.GetNeighborCursor(); nc.IsValid; nc.Next())
                    {
                        Node n1 = nc.Node;
                        int id = nodesToID.GetInt(n1);
                        if (id != label && state.GetBool(n1))
                            quality[id]++;
                    }
                    for (INodeCursor nc = newNode.GetNeighborCursor(); nc.IsValid; nc.Next())
                    {
                        Node n1 = nc.Node;
                        int id = nodesToID.GetInt(n1);
                        if (id != label && state.GetBool(n1))
                            quality[id]--;
                    }
                }
                if (curQuality > curSolutionQuality)
                    isBetter = true;
                countList++;
            }
            return isBetter;
        }
    }
}
