/*
 * Drives a multi-phase iterative layout that combines per-node position variables with constraints
 * solved between steps. The usual call order is: a(rVgS) stores the solver context and builds the
 * partition grid and fixed group boxes; a(qVtA) builds shape, cycle, chain and distance
 * constraints; then pjWu runs once per iteration while a(threshold, elapsed, limit) reports when
 * phase 4 is reached. pjWu moves through phase 0 (create variables), 1 (unconstrained steps),
 * optional 5 (sequence gaps ramped in), 2 (constraints with a weight rising from 0 to 1) and 3
 * (final strict solve and group fitting). The stored positions array from the context is shared
 * state throughout, always indexed by each node's mApJ(). Group boxes, grid forces and component
 * checks feed into the same step through overridden base hooks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace qAP9
{
    internal class nVxT : SVgm
    {
        /// <summary>
        /// Node to Bhm5 size map, read once per node when its QVgD is built; a missing entry
        /// becomes a zero size.
        /// </summary>
        private readonly NqCc nodeSizes;
        /// <summary>
        /// Node to vAxE bounds map, used only to derive each node's insets from the gap between its
        /// centred size rectangle and these bounds.
        /// </summary>
        private readonly NqCc nodeBounds;
        /// <summary>
        /// Boxes added by a(groupNode, …), Ojo4 and ljoz, in insertion order; each is also backed
        /// by a constraint in TVgp.
        /// </summary>
        private lqaY groupBoxes;
        /// <summary>
        /// Group node to box lookup, so FitGroupToContent can tell whether a group has a box and
        /// whether that box is still YVJh.
        /// </summary>
        private readonly Vqa3 groupBoxByNode;
        /// <summary>
        /// Counts pjWu calls; phase 0 leaves for phase 1 only once this is above zero, and
        /// convergence by stability is checked only after 200.
        /// </summary>
        private int iterationCount;
        /// <summary>
        /// One QVgD per entry of the positions array, filled in Initialize in array order; step
        /// history and step-size adaptation walk this list.
        /// </summary>
        private readonly lqaY nodeVariables;
        internal hVJs mVxt;
        /// <summary>
        /// Set by pjWA; once true, a converged phase 1 goes to phase 5 to ramp in sequence gaps
        /// before phase 2.
        /// </summary>
        private bool hasSequenceConstraints;
        /// <summary>
        /// Steps done in phase 5; above 300 the phase ends even without convergence, and
        /// SequenceConstraint uses it for its 30-step ramp.
        /// </summary>
        private int relaxIterations;
        /// <summary>
        /// Steps done in phase 2; drives the constraint weight ramp and the 30/60 exits to phase 3.
        /// </summary>
        private int constraintIterations;
        /// <summary>
        /// Raised by MarkConverged and consumed by the next UpdatePhase, which clears it again.
        /// </summary>
        private bool converged;
        /// <summary>
        /// Current phase: 0 initialize, 1 free steps, 5 sequence relax, 2 constraint ramp, 3
        /// finish, 4 done. Numeric order is not the run order.
        /// </summary>
        private sbyte phase;
        /// <summary>
        /// Created only in AssignNodesToCells, so grid filters and grid updates apply only after
        /// y() ran with a grid present.
        /// </summary>
        private sVKb gridHandler;
        /// <summary>
        /// Last 15 energy samples from the context; a full window whose range is below 20 counts as
        /// converged.
        /// </summary>
        private readonly SlidingWindow energyWindow;
        /// <summary>
        /// True when AssignComponents found more than one component; a(first, second) then limits
        /// interaction across components.
        /// </summary>
        private bool hasComponents;
        private bool strictSolve;
        private rVgS solverContext;
        private bool detectCycles;
        private bool straightenChains;
        /// <summary>
        /// Per-edge preferred lengths; edges with a positive value become distance constraints.
        /// </summary>
        private IDataProvider preferredEdgeLengths;
        /// <summary>
        /// Holds both AlignmentConstraint and MinimumDistanceConstraint objects, applied in
        /// SolveConstraints.
        /// </summary>
        private readonly lqaY alignmentConstraints;
        private readonly lqaY shapeConstraints;
        /// <summary>
        /// Node chains whose inner nodes may be pulled onto the line between their ends; filled
        /// only when straightenChains is set.
        /// </summary>
        private lqaY chainConstraints;
        private readonly kV5z.jVoV shapeContext;
        private wlg2 layoutData;
        /// <summary>
        /// Deduplicated distance constraints; from phase 2 on this is narrowed to pairs with at
        /// least one hVxR endpoint.
        /// </summary>
        private lqaY distanceConstraints;
        /// <summary>
        /// Sets the per-edge length map read by CollectDistanceConstraints; it must be set before
        /// a(qVtA) to have effect.
        /// </summary>
        internal virtual void @a(IDataProvider edgeLengths)
        {
            preferredEdgeLengths = edgeLengths;
        }

        /// <summary>
        /// Enables turning single-group cycles into extra shape constraints in
        /// CreateShapeConstraints.
        /// </summary>
        internal virtual void @a(bool enabled)
        {
            detectCycles = enabled;
        }

        /// <summary>
        /// Enables chain straightening; read only inside a(qVtA).
        /// </summary>
        internal virtual void @b(bool enabled)
        {
            straightenChains = enabled;
        }

        [SpecialName]
        public virtual void @a(wlg2 data)
        {
            layoutData = data;
        }

        [SpecialName]
        public virtual bool w()
        {
            return strictSolve;
        }

        [SpecialName]
        public virtual void @c(bool value)
        {
            strictSolve = value;
        }

        /// <summary>
        /// Scale for constraint strength: 0 in phases 0 and 1, rising by 1/30 per phase-2 step,
        /// then 1; phase 5 keeps the previous value.
        /// </summary>
        private double constraintWeight = 1d;
        /// <summary>
        /// Builds empty constraint and box collections; no variables exist until Initialize runs in
        /// the first pjWu.
        /// </summary>
        internal nVxT(LqyC graph, NqCc nodeMap, NqCc sizeMap, NqCc boundsMap, IDataProvider dataMap)
            : base(graph, nodeMap, dataMap)
        {
            groupBoxes = new lqaY();
            groupBoxByNode = new Vqa3();
            nodeVariables = new lqaY();
            energyWindow = new SlidingWindow(15);
            alignmentConstraints = new lqaY();
            shapeConstraints = new lqaY();
            chainConstraints = new lqaY();
            shapeContext = new ShapeContext(this);
            distanceConstraints = new lqaY();
            nodeSizes = sizeMap;
            nodeBounds = boundsMap;
        }

        /// <summary>
        /// Builds all constraint lists from the graph: base setup first, then shape and cycle
        /// constraints, distance constraints, and, if enabled, chains of length at least 1 trimmed
        /// to real straight-line candidates. The hierarchy is created here and TjeK is called on it
        /// before returning.
        /// </summary>
        internal virtual void @a(qVtA fixedNodes)
        {
            base.a((SVJe)layoutData.WYP9());
            klQi hierarchy = new klQi(SVg6);
            IDataProvider shapeMap = layoutData.WYP9().@a(SVg6);
            CreateShapeConstraints(fixedNodes, hierarchy, shapeMap);
            CollectDistanceConstraints();
            if (straightenChains)
            {
                ChainGroupMap groupMap = new ChainGroupMap(hierarchy, fixedNodes, shapeMap);
                chainConstraints = TrimChains(SVg6, hierarchy, FindChains(SVg6, groupMap, 1));
            }

            hierarchy.TjeK();
        }

        /// <summary>
        /// Steps along a two-edge node: takes its first edge, and if that edge leads back to
        /// previous, moves to the second edge, then returns the far end. It relies on QApv listing
        /// exactly the node's two edges.
        /// </summary>
        private rAp6 NextOnChain(rAp6 previous, rAp6 node)
        {
            fqJR edges = node.QApv();
            if (edges.SjnK.jAye(node) == previous)
                edges.@fj57();
            return ((zaldaNia.Algorithms.Edge)edges.sj55).jAye(node);
        }

        /// <summary>
        /// Grows maximal runs of two-edge nodes that share one group key from groupMap. Each start
        /// node is extended forward from its first edge (appending) and backward from its second
        /// edge (prepending), stopping at a visited node, a node without two edges, or a group
        /// change. Every node looked at is marked visited, so each node joins at most one chain.
        /// Example: A-B-C-D with only B and C two-edge and in one group gives the chain [B, C]; A
        /// and D end the walk.
        /// </summary>
        private lqaY FindChains(LqyC graph, IDataProvider groupMap, int minLength)
        {
            lqaY result = new lqaY();
            NqCc visited = uhOT.chOk();
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (!visited.GetBool(node) && groupMap.Get(node) != null)
                {
                    visited.SetBool(node, true);
                    if (node.EApx() == 2)
                    {
                        Cqsf chain = new Cqsf();
                        chain.Add(node);
                        fqJR edges = node.QApv();
                        rAp6 forward = edges.SjnK.jAye(node);
                        // Group comparison is against the current chain end, so a run stops as
                        // soon as the next node belongs to another group.
                        while (forward.EApx() == 2 && !visited.GetBool(forward) && groupMap.Get(forward) != null
                               && groupMap.Get(forward) == groupMap.Get(chain.mqsy()))
                        {
                            rAp6 next = NextOnChain(chain.mqsy(), forward);
                            chain.XqOG(forward);
                            visited.SetBool(forward, true);
                            forward = next;
                        }

                        // Moves the start node's edge cursor to its second edge so the backward
                        // walk leaves in the other direction.
                        edges.@fj57();
                        rAp6 backward = edges.SjnK.jAye(node);
                        while (backward.EApx() == 2 && !visited.GetBool(backward) && groupMap.Get(backward) != null
                               && groupMap.Get(backward) == groupMap.Get(chain.CqsZ()))
                        {
                            rAp6 next = NextOnChain(chain.CqsZ(), backward);
                            chain.bqOR(backward);
                            visited.SetBool(backward, true);
                            backward = next;
                        }

                        // With minLength 1 every seed that passed the two-edge test is kept; the
                        // real length filter is in TrimChains.
                        if (chain.Count >= minLength)
                            result.a(chain);
                    }
                }

                nodes.@fj57();
            }

            return result;
        }

        /// <summary>
        /// Extends each chain by one same-group neighbour at each end, then keeps it only if it has
        /// at least three nodes and its two ends are not directly joined, so there is a middle to
        /// straighten. A chain whose two extensions reach the same node is a loop and is dropped.
        /// Chains sharing end nodes are then removed by RemoveDuplicateChains.
        /// </summary>
        private static lqaY TrimChains(LqyC graph, klQi hierarchy, lqaY chains)
        {
            lqaY result = new lqaY();
            for (int index = 0; index < chains.a(); index++)
            {
                Cqsf chain = (Cqsf)chains.b(index);
                rAp6 first = FindEndNeighbour(hierarchy, chain, true);
                rAp6 last = FindEndNeighbour(hierarchy, chain, false);
                if (first != null && first.Equals(last))
                    continue;
                if (first != null)
                    chain.bqOR(first);
                if (last != null)
                    chain.Add(last);
                if (chain.Count < 3)
                    continue;
                // Both argument orders are tested, so an edge either way between the ends
                // disqualifies the chain.
                if (AreAdjacent(graph, chain.CqsZ(), chain.mqsy()))
                    continue;
                result.a(chain);
            }

            return RemoveDuplicateChains(result);
        }

        /// <summary>
        /// Two passes: the first finds every end-pair key seen more than once, the second drops all
        /// chains with such a key, not just the extra copies. Example: two chains both ending at
        /// nodes 4 and 9 share key "4;9" and both are removed.
        /// </summary>
        private static lqaY RemoveDuplicateChains(lqaY chains)
        {
            lqaY result = new lqaY();
            Iqap seen = new Iqap();
            Iqap duplicates = new Iqap();
            for (int index = 0; index < chains.a(); index++)
            {
                string key = ChainKey((Cqsf)chains.b(index));
                if (seen.c(key))
                    duplicates.b(key);
                else
                    seen.b(key);
            }

            for (int index = 0; index < chains.a(); index++)
            {
                Cqsf chain = (Cqsf)chains.b(index);
                if (duplicates.c(ChainKey(chain)))
                    continue;
                result.a(chain);
            }

            return result;
        }

        /// <summary>
        /// Order-free key of a chain's end indices, smaller first: ends 9 and 4 give "4;9" either
        /// way round.
        /// </summary>
        private static string ChainKey(Cqsf chain)
        {
            rAp6 first = chain.CqsZ();
            rAp6 last = chain.mqsy();
            if (first.mApJ() >= last.mApJ())
                return last.mApJ() + ";" + first.mApJ();
            return first.mApJ() + ";" + last.mApJ();
        }

        private static bool AreAdjacent(LqyC graph, rAp6 first, rAp6 second)
        {
            return graph.Djb1(first, second) || graph.Djb1(second, first);
        }

        /// <summary>
        /// Finds the outside neighbour to attach at one end of a chain. For a one-node chain it
        /// takes the first (start) or second (end) entry of HApe. Otherwise it skips the edge back
        /// to the chain's inner neighbour and tests only the first other edge. The result is null
        /// unless that neighbour is not already an end and has the same parent as the chain's first
        /// node.
        /// </summary>
        private static rAp6 FindEndNeighbour(klQi hierarchy, Cqsf chain, bool atStart)
        {
            rAp6 first = chain.CqsZ();
            rAp6 last = chain.mqsy();
            if (chain.Count == 1)
            {
                gqJh neighbours = first.HApe();
                if (!atStart)
                    neighbours.@fj57();
                if (IsInGroupOfChain(hierarchy, first, last, neighbours.qjnJ))
                    return neighbours.qjnJ;
                return null;
            }

            rAp6 end;
            object innerValue;
            if (atStart)
            {
                end = first;
                // The inner neighbour is the value in the list cell next to the end, so for a
                // two-node chain each end's inner neighbour is the other end.
                innerValue = chain.kqOD.ShGg().AhGX;
            }
            else
            {
                end = last;
                innerValue = chain.TqOI.dhG5().AhGX;
            }

            rAp6 inner = (rAp6)innerValue;
            fqJR edges = end.QApv();
            while (edges.vj5N())
            {
                rAp6 neighbour = edges.SjnK.jAye(end);
                if (neighbour == inner)
                {
                    edges.@fj57();
                    continue;
                }

                if (IsInGroupOfChain(hierarchy, first, last, neighbour))
                    return neighbour;
                // Only the first non-inner edge is considered; a node outside the group there ends
                // the search without trying further edges.
                return null;
            }

            return null;
        }

        /// <summary>
        /// Rejects the chain's own ends and accepts only nodes whose MYUt parent equals that of the
        /// chain's first node.
        /// </summary>
        private static bool IsInGroupOfChain(klQi hierarchy, rAp6 first, rAp6 last, rAp6 candidate)
        {
            if (candidate == first)
                return false;
            if (candidate == last)
                return false;
            return hierarchy.MYUt(candidate) == hierarchy.MYUt(first);
        }

        /// <summary>
        /// Accepts a cycle only if none of its nodes has a shape entry or is in fixedNodes, and all
        /// share one MYUt parent, with the first node's parent as reference.
        /// </summary>
        private bool IsCycleInSingleGroup(Cqsf cycle, IDataProvider shapeMap, klQi hierarchy, qVtA fixedNodes)
        {
            rAp6 group = null;
            bool groupKnown = false;
            gqJh nodes = cycle.iqsw();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (shapeMap != null && shapeMap.Get(node) != null)
                    return false;
                if (fixedNodes.a(node))
                    return false;
                rAp6 parent = hierarchy.MYUt(node);
                if (!groupKnown)
                {
                    groupKnown = true;
                    group = parent;
                }
                else if (parent != group)
                    return false;
                nodes.@fj57();
            }

            return true;
        }

        /// <summary>
        /// Groups shaped nodes so each distinct shape value gets one constraint holding all its
        /// nodes, lazily created on first sight. When cycle detection is on, every cycle that
        /// passes IsCycleInSingleGroup gets its own constraint built from kVKC.a(true, 1d). Both
        /// kinds go into shapeConstraints, applied from phase 2 when active.
        /// </summary>
        private void CreateShapeConstraints(qVtA fixedNodes, klQi hierarchy, IDataProvider shapeMap)
        {
            if (shapeMap != null)
            {
                Vqa3 constraintsByShape = new Vqa3();
                gqJh nodes = SVg6.Vjbm();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    kVKC shape = (kVKC)shapeMap.Get(node);
                    if (shape != null)
                    {
                        kV5z constraint = (kV5z)constraintsByShape.b(shape);
                        if (constraint == null)
                        {
                            constraint = CreateShapeConstraint(shape);
                            constraintsByShape.a(shape, constraint);
                        }

                        constraint.a(node);
                    }

                    nodes.@fj57();
                }

                // The constraints are read back from the map entries rather than collected during
                // the scan, so each shape contributes exactly one constraint.
                IIterator entries = constraintsByShape.c();
                while (entries.HasNext())
                    shapeConstraints.a(((YqwA)entries.Next()).r0());
            }

            if (detectCycles)
            {
                lqaY cycles = FindCycles();
                lqaY accepted = new lqaY();
                for (int index = 0; index < cycles.a(); index++)
                {
                    Cqsf cycle = (Cqsf)cycles.b(index);
                    if (IsCycleInSingleGroup(cycle, shapeMap, hierarchy, fixedNodes))
                        accepted.a(cycle);
                }

                for (int index = 0; index < accepted.a(); index++)
                {
                    Cqsf cycle = (Cqsf)accepted.b(index);
                    kV5z constraint = CreateShapeConstraint(kVKC.a(true, 1d));
                    gqJh cycleNodes = cycle.iqsw();
                    while (cycleNodes.vj5N())
                    {
                        rAp6 node = cycleNodes.qjnJ;
                        constraint.a(node);
                        cycleNodes.@fj57();
                    }

                    shapeConstraints.a(constraint);
                }
            }
        }

        /// <summary>
        /// Collects cycles from bhYQ.IhuV with parameter 5, keeping a result when its FhYs list is
        /// non-empty or its LhYr count equals SVg6.qAm8(). When AhRC.XhRr returns more than one
        /// node list, each list is also traced as a ring, and rings of at least five nodes are
        /// added.
        /// </summary>
        private lqaY FindCycles()
        {
            IList<object> cycleResults = bhYQ.IhuV(SVg6, 5, null, null);
            lqaY cycles = new lqaY();
            for (int index = 0; index < cycleResults.Count; index++)
            {
                thYK cycleResult = (thYK)cycleResults[index];
                if (cycleResult.FhYs.Count > 0 || cycleResult.LhYr.Count == SVg6.qAm8())
                    cycles.a(cycleResult.LhYr);
            }

            Cqsf[] components = AhRC.XhRr(SVg6);
            if (components.Length > 1)
            {
                for (int index = 0; index < components.Length; index++)
                {
                    Cqsf component = components[index];
                    Cqsf cycle = TraceCycle(component);
                    if (cycle != null && cycle.Count >= 5)
                        cycles.a(cycle);
                }
            }

            return cycles;
        }

        /// <summary>
        /// Walks a node list as a simple ring from its first node, taking at each node the edge it
        /// did not arrive by, until it returns to the start. Any node without exactly two edges
        /// makes the result null. Example: a six-node ring yields its six nodes in walk order.
        /// </summary>
        private Cqsf TraceCycle(Cqsf component)
        {
            if (component.CqsZ().EApx() != 2)
                return null;
            Cqsf cycle = new Cqsf();
            rAp6 node = component.CqsZ();
            zaldaNia.Algorithms.Edge edge = null;
            // The edge == null test lets the loop run its first pass although node starts equal to
            // the first node.
            while (node != component.CqsZ() || edge == null)
            {
                if (node.EApx() != 2)
                    return null;
                cycle.Add(node);
                edge = OtherEdge(node, edge);
                node = edge.jAye(node);
            }

            return cycle;
        }

        /// <summary>
        /// Returns the first edge of the node that differs from previous; with previous null this
        /// is the first edge. If every edge equals previous, it throws.
        /// </summary>
        private zaldaNia.Algorithms.Edge OtherEdge(rAp6 node, zaldaNia.Algorithms.Edge previous)
        {
            fqJR edges = node.QApv();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                if (previous == null || edge != previous)
                    return edge;
                edges.@fj57();
            }
            throw new InvalidOperationException("Node is not degree two");
        }

        /// <summary>
        /// Merges distance constraints from the layout data with one per edge of positive preferred
        /// length. The merged list is sorted by lower node index, then higher index, then distance
        /// in reverse order. Runs of equal endpoint pairs then keep only their first entry, since
        /// dV58.a compares endpoints only.
        /// </summary>
        private void CollectDistanceConstraints()
        {
            lqaY candidates = layoutData.WYP9().b(SVg6);
            if (preferredEdgeLengths != null)
            {
                fqJR edges = SVg6.Cjbp();
                while (edges.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    double length = preferredEdgeLengths.GetDouble(edge);
                    if (length > 0)
                    {
                        candidates.a(new dV58(edge.Source, edge.Target, length));
                    }

                    edges.@fj57();
                }
            }

            candidates.a((IComparer<object>)new DistanceConstraintComparer());
            dV58 previous = null;
            for (int index = 0; index < candidates.a(); index++)
            {
                dV58 constraint = (dV58)candidates.b(index);
                // previous is null for the first entry, and dV58.a(null) is false, so the first
                // constraint is always kept.
                if (constraint.a(previous))
                    continue;
                previous = constraint;
                distanceConstraints.a(previous);
            }
        }

        /// <summary>
        /// Keeps only constraints where at least one endpoint's position has FlgU.hVxR set; it is
        /// applied once per entry to phase 2.
        /// </summary>
        private lqaY FilterDistanceConstraints(lqaY constraints)
        {
            lqaY result = new lqaY();
            for (int index = 0; index < constraints.a(); index++)
            {
                dV58 constraint = (dV58)constraints.b(index);
                if (!IsAnyFixed(constraint.rV5I, constraint.DV5f))
                    continue;
                result.a(constraint);
            }

            return result;
        }

        private bool IsAnyFixed(rAp6 first, rAp6 second)
        {
            DldW.glxw[] positions = solverContext.SjWU();
            DldW.glxw firstPosition = positions[first.mApJ()];
            DldW.glxw secondPosition = positions[second.mApJ()];
            return firstPosition.FlgU.hVxR || secondPosition.FlgU.hVxR;
        }

        /// <summary>
        /// Maps the shape kind from d(): 0 or 1 builds a wVo8, 2 builds an eVKx, and any other
        /// value throws.
        /// </summary>
        private kV5z CreateShapeConstraint(kVKC shape)
        {
            if (shape.d() == 1 || shape.d() == 0)
                return new wVo8((kVKC.HVK8)shape, shapeContext);
            if (shape.d() == 2)
                return new eVKx((kVKC.HVK8)shape, shapeContext);
            throw new System.Exception("This given type of shape is not supported");
        }

        /// <summary>
        /// Runs on entry to phase 2: step sizes are reset, oVoI shape constraints are initialized,
        /// and distance constraints are narrowed, in that order.
        /// </summary>
        private void PrepareConstraintPhase()
        {
            ResetStepSizes(solverContext.SjWU());
            InitializeShapes();
            distanceConstraints = FilterDistanceConstraints(distanceConstraints);
        }

        /// <summary>
        /// Phase transitions, run at the start of each pjWu before the weight update. After the
        /// first call, 0 goes to 1. On convergence, 1 goes to 5 or 2, 5 goes to 2, and 2 goes to 3
        /// only after more than 30 steps. Without convergence, phase 5 ends after 300 steps and
        /// phase 2 after 60. Each transition clears the energy window so old energies cannot
        /// trigger convergence at once.
        /// </summary>
        private void UpdatePhase()
        {
            if (phase == 0 && iterationCount > 0)
            {
                phase = 1;
                energyWindow.Clear();
                converged = false;
                return;
            }

            if (converged)
            {
                if (phase == 1)
                {
                    if (hasSequenceConstraints)
                    {
                        phase = 5;
                        ResetStepSizes(solverContext.SjWU());
                    }
                    else
                    {
                        phase = 2;
                        PrepareConstraintPhase();
                    }
                }
                else if (phase == 5)
                {
                    phase = 2;
                    PrepareConstraintPhase();
                }
                else if (phase == 2 && constraintIterations > 30)
                {
                    phase = 3;
                }

                energyWindow.Clear();
                converged = false;
                return;
            }

            if (phase == 5 && relaxIterations > 300)
            {
                phase = 2;
                PrepareConstraintPhase();
                energyWindow.Clear();
                return;
            }

            if (phase == 2 && constraintIterations > 60)
            {
                phase = 3;
                energyWindow.Clear();
            }
        }

        /// <summary>
        /// Calls a() on every shape constraint that is a kV5z.oVoI; others need no setup.
        /// </summary>
        private void InitializeShapes()
        {
            for (int index = 0; index < shapeConstraints.a(); index++)
            {
                kV5z constraint = (kV5z)shapeConstraints.b(index);
                if (constraint is kV5z.oVoI)
                    ((kV5z.oVoI)constraint).a();
            }
        }

        /// <summary>
        /// One iteration: record energy, update phase and weight, run the phase's work, then count
        /// the step, call ojWF(true) and test for stability. Phase 4 does only the bookkeeping.
        /// Example: on the first phase-2 call constraintIterations is 0, so the step uses weight 0.
        /// </summary>
        public override void pjWu()
        {
            energyWindow.Add(solverContext.bjWB());
            UpdatePhase();
            UpdateConstraintWeight();
            if (phase == 0)
                Initialize();
            else if (phase == 1)
            {
                PerformStep();
            }
            else if (phase == 5)
            {
                PerformStep();
                relaxIterations++;
            }
            else if (phase == 2)
            {
                PerformStep();
                constraintIterations++;
            }
            else if (phase == 3)
            {
                Finish();
                phase = 4;
            }

            iterationCount++;
            solverContext.ojWF(true);
            CheckConvergence();
        }

        /// <summary>
        /// Stability convergence applies only in phase 1 and only after 200 iterations; later
        /// phases depend on a(threshold, elapsed, limit) or their step limits.
        /// </summary>
        private void CheckConvergence()
        {
            if (phase == 1 && iterationCount > 200 && ComputeStableRatio() >= 0.97)
                MarkConverged();
        }

        /// <summary>
        /// Jumps straight to phase 3, so the next pjWu runs Finish and the one after reaches phase
        /// 4.
        /// </summary>
        internal virtual void x()
        {
            phase = 3;
        }

        /// <summary>
        /// Builds one QVgD per position entry, movable unless LlgY is set, plus each box's c() and
        /// d() variables and its optional cVXw, and hands them all to the base with d(variables).
        /// With a grid handler, node variables and cell filters are registered. The first step is
        /// then taken at once, so phase 0 also moves nodes.
        /// </summary>
        private void Initialize()
        {
            DldW.glxw[] positions = solverContext.SjWU();
            lqaY variables = new lqaY();
            for (int index = 0; index < positions.Length; index++)
            {
                DldW.glxw position = positions[index];
                bool movable = !position.LlgY;
                QVgD variable = new QVgD(this, SVg6, position, position.ylxZ, movable);
                variables.a(variable);
                nodeVariables.a(variable);
            }

            for (int index = 0; index < groupBoxes.a(); index++)
            {
                XVXI box = (XVXI)groupBoxes.b(index);
                variables.a(box.c());
                variables.a(box.d());
                if (box.cVXw != null)
                    variables.a(box.cVXw);
            }

            d(variables);
            if (gridHandler != null)
            {
                gridHandler.a(nodeVariables);
                ((OVKq)gridHandler).a(new PartitionCellFilter(SVg6));
                a(new PartitionCellFilter(SVg6));
            }

            PerformStep();
        }

        /// <summary>
        /// One movement step. Group boxes are prepared and positions recorded before the move. In
        /// phase 2 the constraint solve runs before the base solver, and positions are recorded
        /// again after it. Each step therefore adds two samples to each QVgD history, which
        /// AdaptStepSizes reads right away.
        /// </summary>
        private void PerformStep()
        {
            DldW.glxw[] positions = solverContext.SjWU();
            PrepareGroupBoxes();
            RecordPositions(false, positions);
            if (phase == 2)
                SolveConstraints();
            XV51 solver = HjoZ();
            solver.f();
            // solver.d() is passed so each box can tell whether the solver reported success before
            // it releases its YVJh state.
            UpdateGroupBoxes(positions, solver.d());
            RecordPositions(true, positions);
            AdaptStepSizes();
            if (gridHandler != null)
                gridHandler.a(false);
        }

        /// <summary>
        /// Final pass: group node sizes are fitted to content, gVgT is set so the size adjuster may
        /// grow groups, and constraints are solved at full weight with phase 3 so the solver runs
        /// its final mode. Groups are then refitted bottom-up from the root's children, and the
        /// grid handler finishes with b().
        /// </summary>
        private void Finish()
        {
            DldW.glxw[] positions = solverContext.SjWU();
            phase = 3;
            UpdateGroupNodeBounds(positions);
            gVgT = true;
            SolveConstraints();
            HjoZ().f();
            AdaptStepSizes();
            klQi hierarchy = solverContext.YjW9();
            if (hierarchy != null)
            {
                gqJh nodes = hierarchy.aYUs(hierarchy.kYUL).iqsw();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    FitGroupToContent(hierarchy, node, positions);
                    nodes.@fj57();
                }
            }

            if (gridHandler != null)
                gridHandler.b();
        }

        /// <summary>
        /// Builds a separate solver over all variables (NVgF), after calling kj27 on each. It adds
        /// alignment, chain, active shape and distance constraints and solves once. It is called
        /// only in phase 2 and in Finish, so these constraints never act in phases 0, 1 and 5.
        /// </summary>
        private void SolveConstraints()
        {
            if (!HasConstraints())
                return;
            for (int index = 0; index < NVgF.a(); index++)
                ((mA3b)NVgF.b(index)).kj27();
            XV51 solver = new XV51(NVgF, khli.shl7(SVg6));
            if (gridHandler != null)
                solver.a(new PartitionCellFilter(SVg6));
            solver.a(phase == 3);
            for (int index = 0; index < alignmentConstraints.a(); index++)
                ((cVgr)alignmentConstraints.b(index)).UjWm(solver);
            // Passes true when weight is 0 or strictSolve is set; tuqA applies the same rule to
            // the base solver.
            bool relaxed = constraintWeight == 0d;
            if (strictSolve)
            {
                relaxed = true;
            }

            solver.b(relaxed);
            solver.a(constraintWeight);
            for (int index = 0; index < chainConstraints.a(); index++)
                AddChainConstraint(solver, (Cqsf)chainConstraints.b(index));
            for (int index = 0; index < shapeConstraints.a(); index++)
            {
                kV5z constraint = (kV5z)shapeConstraints.b(index);
                if (constraint.XjWc())
                    constraint.a(solver);
            }

            AddDistanceConstraints(solver);
            solver.f();
        }

        /// <summary>
        /// True if any of the four constraint lists is non-empty; box and sequence constraints in
        /// TVgp are not counted here.
        /// </summary>
        private bool HasConstraints()
        {
            return !alignmentConstraints.d() || !chainConstraints.d() || !shapeConstraints.d() || !distanceConstraints.d();
        }

        /// <summary>
        /// Turns each distance constraint into one x and one y separation between the two nodes.
        /// The target gap is OV5w × weight × 1.01. The centre vector is set by tYvc and EjfS from
        /// target + (centreDistance − boxGap), turning a gap between box edges into a centre
        /// distance. Example: centres 100 apart with a box gap of 60, target 50 at weight 1: 50.5 +
        /// 40 = 90.5. Skipped entirely when the weight is 0.
        /// </summary>
        private void AddDistanceConstraints(XV51 solver)
        {
            if (distanceConstraints.d() || constraintWeight == 0d)
                return;
            for (int index = 0; index < distanceConstraints.a(); index++)
            {
                dV58 constraint = (dV58)distanceConstraints.b(index);
                double distance = constraint.OV5w;
                distance *= constraintWeight;
                distance *= 1.01;
                rAp6 first = constraint.rV5I;
                rAp6 second = constraint.DV5f;
                DldW.glxw firstPosition = c(first);
                DldW.glxw secondPosition = c(second);
                fhpl firstMin = new fhpl(firstPosition.flgH - firstPosition.flgq * 0.5, firstPosition.SlgA - firstPosition.mlgl * 0.5);
                fhpl firstMax = new fhpl(firstPosition.flgH + firstPosition.flgq * 0.5, firstPosition.SlgA + firstPosition.mlgl * 0.5);
                fhpl secondMin = new fhpl(secondPosition.flgH - secondPosition.flgq * 0.5, secondPosition.SlgA - secondPosition.mlgl * 0.5);
                fhpl secondMax = new fhpl(secondPosition.flgH + secondPosition.flgq * 0.5, secondPosition.SlgA + secondPosition.mlgl * 0.5);
                double gap = BoxDistance(firstMin, firstMax, secondMin, secondMax);
                nhpx offset = new nhpx(new fhpl(secondPosition.flgH, secondPosition.SlgA), new fhpl(firstPosition.flgH, firstPosition.SlgA));
                double centerDistance = offset.bjxM();
                offset.tYvc();
                offset.EjfS(distance + (centerDistance - gap));
                double dx = offset.X;
                double dy = offset.Y;
                rAp6 horizontalFrom;
                rAp6 horizontalTo;
                // Node order follows the sign of the component, so the separation always goes from
                // the smaller-coordinate node to the larger by |dx|; the same applies to y below.
                if (dx > 0)
                {
                    horizontalFrom = first;
                    horizontalTo = second;
                }
                else
                {
                    horizontalFrom = second;
                    horizontalTo = first;
                }

                solver.a(a(horizontalFrom), a(horizontalTo), 0, Math.Abs(dx));
                rAp6 verticalFrom;
                rAp6 verticalTo;
                if (dy > 0)
                {
                    verticalFrom = first;
                    verticalTo = second;
                }
                else
                {
                    verticalFrom = second;
                    verticalTo = first;
                }

                solver.a(a(verticalFrom), a(verticalTo), 1, Math.Abs(dy));
            }
        }

        /// <summary>
        /// Signed distance between two boxes. On each axis it is the gap if separated, otherwise a
        /// negative overlap measured on the side chosen by comparing centres. If both axes overlap,
        /// the result is minus the length of the overlap vector. Otherwise overlaps are clamped to
        /// 0. Example: x ranges [0,10] and [4,20] overlap by 6 (centre 5 &lt; 12, so dx = 4 − 10);
        /// with y separated by 8 the result is 8.
        /// </summary>
        private static double BoxDistance(fhpl firstMin, fhpl firstMax, fhpl secondMin, fhpl secondMax)
        {
            double dx = 0d;
            bool overlapX = false;
            if (firstMax.X < secondMin.X)
            {
                dx += Math.Abs(secondMin.X - firstMax.X);
            }
            else if (firstMin.X > secondMax.X)
            {
                dx += Math.Abs(secondMax.X - firstMin.X);
            }
            else
            {
                overlapX = true;
                double firstCenterX = firstMin.X + (firstMax.X - firstMin.X) * 0.5;
                double secondCenterX = secondMin.X + (secondMax.X - secondMin.X) * 0.5;
                if (firstCenterX >= secondCenterX)
                    dx = firstMin.X - secondMax.X;
                else
                    dx = secondMin.X - firstMax.X;
            }

            double dy = 0d;
            bool overlapY = false;
            if (firstMax.Y < secondMin.Y)
            {
                dy += Math.Abs(secondMin.Y - firstMax.Y);
            }
            else if (firstMin.Y > secondMax.Y)
            {
                dy += Math.Abs(secondMax.Y - firstMin.Y);
            }
            else
            {
                overlapY = true;
                double firstCenterY = firstMin.Y + (firstMax.Y - firstMin.Y) * 0.5;
                double secondCenterY = secondMin.Y + (secondMax.Y - secondMin.Y) * 0.5;
                if (firstCenterY >= secondCenterY)
                    dy = firstMin.Y - secondMax.Y;
                else
                    dy = secondMin.Y - firstMax.Y;
            }

            if (overlapX && overlapY)
                return -Math.Sqrt(dx * dx + dy * dy);
            dx = Math.Max(0d, dx);
            dy = Math.Max(0d, dy);
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Position entry for a node, by its mApJ() index into the context's array.
        /// </summary>
        internal DldW.glxw c(rAp6 node)
        {
            return solverContext.SjWU()[node.mApJ()];
        }

        /// <summary>
        /// Pins a chain's inner nodes and end node to fixed offsets from its start, placing each on
        /// its projection onto the start-end line. The step is skipped if any projection lands
        /// exactly on an end point, if any node lies more than 20% of the end distance off the
        /// line, or if the inner nodes' diagonals add up to more than that distance. Example: ends
        /// 200 apart allow deviations up to 40 and at most 200 of summed diagonals.
        /// </summary>
        private void AddChainConstraint(XV51 solver, Cqsf chain)
        {
            DldW.glxw start = c(chain.CqsZ());
            DldW.glxw end = c(chain.mqsy());
            double maxDeviation = double.MinValue;
            double length = fhpl.Distance(start.flgH, start.SlgA, end.flgH, end.SlgA);
            double totalSize = 0d;
            lqaY projections = new lqaY();
            Cqsf inner = new Cqsf();
            gqJh nodes = chain.iqsw();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (node != chain.CqsZ() && node != chain.mqsy())
                {
                    DldW.glxw position = c(node);
                    fhpl projection = ih1s.Ph1z(position.flgH, position.SlgA, start.flgH, start.SlgA, end.flgH, end.SlgA);
                    projections.a(projection);
                    if (projection.rhp3 == start.flgH && projection.LhpO == start.SlgA)
                        return;
                    if (projection.rhp3 == end.flgH && projection.LhpO == end.SlgA)
                        return;

                    double deviation = projection.Ohph(position.flgH, position.SlgA);
                    totalSize += GetDiagonal(node);
                    maxDeviation = Math.Max(maxDeviation, deviation);
                    inner.Add(node);
                }

                nodes.@fj57();
            }

            if (maxDeviation > 0.2 * length)
                return;
            if (totalSize > length)
                return;
            // The end node is added last with its own position as projection, so the offset arrays
            // line up with inner including the end.
            inner.Add(chain.mqsy());
            projections.a(new fhpl(end.flgH, end.SlgA));
            double[] offsetsX = new double[inner.Count];
            double[] offsetsY = new double[inner.Count];
            for (int index = 0; index < projections.a(); index++)
            {
                fhpl projection = (fhpl)projections.b(index);
                offsetsX[index] = projection.rhp3 - start.flgH;
                offsetsY[index] = projection.LhpO - start.SlgA;
            }

            solver.a(a(chain.CqsZ()), d(inner), offsetsX, offsetsY);
        }

        /// <summary>
        /// Diagonal of a variable's Hj2B bounds widened by its side extensions Uj2i/Dj2b in x and
        /// Xj2N/aj2M in y.
        /// </summary>
        private double GetDiagonal(rAp6 node)
        {
            mA3b variable = a(node);
            vAxE bounds = variable.Hj2B();
            double width = variable.Uj2i() + bounds.EhmX + variable.Dj2b();
            double height = variable.Xj2N() + bounds.rhmJ + variable.aj2M();
            return Math.Sqrt(width * width + height * height);
        }

        private void MarkConverged()
        {
            converged = true;
        }

        /// <summary>
        /// After base setup, each box with members is linked to the QVgD that ij22() returns for
        /// its first member's variable: the box's d(), c() and optional cVXw variables all get it
        /// through a().
        /// </summary>
        protected override void ujW3(klQi hierarchy, LqyC graph)
        {
            base.ujW3(hierarchy, graph);
            for (int index = 0; index < groupBoxes.a(); index++)
            {
                XVXI box = (XVXI)groupBoxes.b(index);
                if (box.sVXZ.kqOp())
                    continue;
                rAp6 firstNode = box.sVXZ.CqsZ();
                QVgD variable = (QVgD)a(firstNode).ij22();
                if (variable != null)
                {
                    box.d().a(variable);
                    box.c().a(variable);
                    if (box.cVXw != null)
                        box.cVXw.a(variable);
                }
            }
        }

        /// <summary>
        /// After each step, a YVJh box whose a(weight, solved, positions) returns true leaves that
        /// state, and its group variable's c and d flags are cleared. Then the variable returned by
        /// c().ij22() is resized to the box plus insets, keeping the box's left/top edge. Example:
        /// box x 100, width 50, insets 5/5 gives width 60 and centre x 95 + 30 = 125.
        /// </summary>
        private void UpdateGroupBoxes(DldW.glxw[] positions, bool solved)
        {
            for (int index = 0; index < groupBoxes.a(); index++)
            {
                XVXI box = (XVXI)groupBoxes.b(index);
                if (box.YVJh && box.@a(constraintWeight, solved, positions))
                {
                    box.YVJh = false;
                    if (box.b() != null)
                    {
                        QVgD groupVariable = (QVgD)a(box.b());
                        groupVariable.c(false);
                        groupVariable.d(false);
                    }
                }

                QVgD variable = (QVgD)box.c().ij22();
                if (variable == null)
                    continue;

                Insets insets = variable.p2();
                DldW.glxw position = variable.HVgf;
                position.flgq = box.OVXS + insets.Left + insets.Right;
                position.mlgl = box.jVX4 + insets.Top + insets.Bottom;
                position.flgH = box.XVJV - insets.Left + position.flgq / 2;
                position.SlgA = box.iVJq - insets.Top + position.mlgl / 2;
            }
        }

        /// <summary>
        /// Fits every group variable (l() true) that is neither ja() nor iy() to its content before
        /// the final solve.
        /// </summary>
        private void UpdateGroupNodeBounds(DldW.glxw[] positions)
        {
            for (int index = 0; index < positions.Length; index++)
            {
                DldW.glxw position = positions[index];
                rAp6 node = position.ylxZ;
                FA3X variable = (FA3X)a(node);
                if (!variable.l())
                    continue;
                if (variable.ja())
                    continue;
                if (variable.iy())
                    continue;
                FitGroupNode(variable, position);
            }
        }

        /// <summary>
        /// Sets the group's position to the content bounds from djW1 expanded by insets. Example:
        /// content at x 20, width 100, insets 10/10 gives width 120 and centre x 10 + 60 = 70.
        /// </summary>
        private void FitGroupNode(FA3X variable, DldW.glxw position)
        {
            vAxE contentBounds = djW1(variable.bj2e());
            Insets insets = variable.p2();
            double x = contentBounds.BAxN - insets.Left;
            double y = contentBounds.cAx7 - insets.Top;
            position.flgq = contentBounds.EhmX + insets.Right + insets.Left;
            position.mlgl = contentBounds.rhmJ + insets.Bottom + insets.Top;
            position.flgH = x + position.flgq / 2;
            position.SlgA = y + position.mlgl / 2;
        }

        /// <summary>
        /// Pushes each QVgD's current position into its three-entry history. After the step, any
        /// position with FlgU.hVxR also has itself passed to FlgU.RVxq.a.
        /// </summary>
        private void RecordPositions(bool afterStep, DldW.glxw[] positions)
        {
            for (int index = 0; index < nodeVariables.a(); index++)
            {
                FA3X variable = (FA3X)nodeVariables.b(index);
                if (!(variable is QVgD))
                    continue;
                ((QVgD)variable).a();
                if (!afterStep)
                    continue;
                DldW.glxw position = positions[variable.i().mApJ()];
                if (position.FlgU.hVxR)
                {
                    position.FlgU.RVxq.a(position);
                }
            }
        }

        /// <summary>
        /// Runs the angle-based step-size update on every QVgD in nodeVariables.
        /// </summary>
        private void AdaptStepSizes()
        {
            for (int index = 0; index < nodeVariables.a(); index++)
            {
                if (nodeVariables.b(index) is QVgD)
                    ((QVgD)nodeVariables.b(index)).b();
            }
        }

        /// <summary>
        /// In phases 0 and 1, alignment-type constraints (types 5 and 11) are held back. Type 9
        /// constraints are never added through this hook. Phase 5 has value 5, so it is not held
        /// back.
        /// </summary>
        protected override void vjWO(XV51 solver, cVgr constraint)
        {
            if (phase < 2 && IsAlignment(constraint))
                return;
            if (constraint.@in() != 9)
                constraint.UjWm(solver);
        }

        /// <summary>
        /// Weight schedule. Example: after 15 phase-2 steps the weight is 15/30 = 0.5, and after 31
        /// it is 1. Phases 5 and 4 keep the previous value.
        /// </summary>
        private void UpdateConstraintWeight()
        {
            if (phase == 0)
                constraintWeight = 0d;
            else if (phase == 1)
                constraintWeight = 0d;
            else if (phase == 2)
            {
                if (constraintIterations > 30)
                    constraintWeight = 1d;
                else
                    constraintWeight = constraintIterations / 30d;
            }
            else if (phase == 3)
                constraintWeight = 1d;
        }

        /// <summary>
        /// Configures the base solver each step the same way as SolveConstraints, adds the group
        /// size adjuster, and enables final mode only once Finish has set gVgT in phase 3.
        /// </summary>
        protected override void tuqA(XV51 solver)
        {
            base.tuqA(solver);
            solver.b(strictSolve || constraintWeight == 0d);
            solver.a(constraintWeight);
            solver.a(new SizeAdjuster(this));
            solver.a(gVgT && phase == 3);
        }

        /// <summary>
        /// Called back by the solver through SizeAdjuster. A ja() group in final mode whose content
        /// is wider or taller than its inner area by more than 0.001 grows to fit, and its c and d
        /// flags are cleared. Example: width 100 with insets 10/10 leaves 80 inside; content 90
        /// wide gives width 110. Otherwise the requested size is returned unchanged.
        /// </summary>
        internal Bhm5 a(oVK7 variable, double width, double height, vAxE contentBounds)
        {
            if (variable.ja() && gVgT && contentBounds != null)
            {
                QVgD groupVariable = (QVgD)variable;
                Insets insets = variable.p2();
                double innerWidth = width - insets.Left - insets.Right;
                double innerHeight = height - insets.Top - insets.Bottom;
                if (contentBounds.EhmX > innerWidth + 0.001 || contentBounds.rhmJ > innerHeight + 0.001)
                {
                    groupVariable.c(false);
                    groupVariable.d(false);
                    innerWidth = Math.Max(innerWidth, contentBounds.EhmX);
                    innerHeight = Math.Max(innerHeight, contentBounds.rhmJ);
                    return new Bhm5(innerWidth + insets.Right + insets.Left, innerHeight + insets.Top + insets.Bottom);
                }
            }

            return new Bhm5(width, height);
        }

        /// <summary>
        /// Fraction of positions whose distance from the centroid has stopped drifting. The
        /// centroid is hjWp() divided by PjWT().Length. Each position keeps a 10-sample window of
        /// changes in that distance, created on first use. A position counts as stable when the
        /// window average is within ±10. With no positions the ratio is 0/0, NaN, which never
        /// passes the 0.97 test.
        /// </summary>
        private double ComputeStableRatio()
        {
            DldW.glxw[] positions = solverContext.SjWU();
            for (int index = 0; index < positions.Length; index++)
            {
                DldW.glxw position = positions[index];
                DldW.Tlxt center = solverContext.hjWp();
                double count = solverContext.PjWT().Length;
                double dx = position.flgH - center.klxL / count;
                double dy = position.SlgA - center.Tlxn / count;
                double distance = Math.Sqrt(dx * dx + dy * dy);
                if (position.FlgU.OVxY == null)
                    position.FlgU.OVxY = new SlidingWindow(10);
                double change = distance - position.FlgU.zVxj;
                position.FlgU.OVxY.Add(change);
                position.FlgU.zVxj = distance;
            }

            int stable = 0;
            for (int index = 0; index < positions.Length; index++)
            {
                if (Math.Abs(positions[index].FlgU.OVxY.Average()) <= 10)
                    stable++;
            }

            return (double)(stable) / (double)(positions.Length);
        }

        /// <summary>
        /// Types 5 and 11 count as alignment; MinimumDistanceConstraint also reports 11, so it is
        /// held back in phases 0 and 1 as well.
        /// </summary>
        private bool IsAlignment(cVgr constraint)
        {
            int type = constraint.@in();
            if (type == 5 || type == 11)
                return true;
            return false;
        }

        /// <summary>
        /// Union of QVgD extents using each variable's centre and SVgI size plus its side
        /// extensions; ap() variables and non-QVgD entries are skipped.
        /// </summary>
        internal vAxE c(lqaY variables)
        {
            double minX = Double.MaxValue;
            double maxX = Double.MinValue;
            double minY = Double.MaxValue;
            double maxY = Double.MinValue;
            for (int index = 0; index < variables.a(); index++)
            {
                if (!(variables.b(index) is QVgD))
                    continue;
                QVgD variable = (QVgD)variables.b(index);
                DldW.glxw position = variable.HVgf;
                if (variable.ap())
                    continue;
                minX = Math.Min(position.flgH - variable.SVgI.EhmX / 2 - variable.Uj2i(), minX);
                maxX = Math.Max(position.flgH + variable.SVgI.EhmX / 2 + variable.Dj2b(), maxX);
                minY = Math.Min(position.SlgA - variable.SVgI.rhmJ / 2 - variable.Xj2N(), minY);
                maxY = Math.Max(position.SlgA + variable.SVgI.rhmJ / 2 + variable.aj2M(), maxY);
            }

            double width = maxX - minX;
            double height = maxY - minY;
            return new vAxE(minX, minY, width, height);
        }

        /// <summary>
        /// Like c(lqaY), but built from each variable's Hj2B bounds instead of centre and SVgI.
        /// </summary>
        protected override vAxE djW1(lqaY variables)
        {
            double minX = Double.MaxValue;
            double maxX = Double.MinValue;
            double minY = Double.MaxValue;
            double maxY = Double.MinValue;
            for (int index = 0; index < variables.a(); index++)
            {
                if (!(variables.b(index) is QVgD))
                    continue;
                QVgD variable = (QVgD)variables.b(index);
                vAxE bounds = variable.Hj2B();
                if (variable.ap())
                    continue;
                minX = Math.Min(bounds.BAxN - variable.Uj2i(), minX);
                maxX = Math.Max(bounds.BAxN + bounds.Width + variable.Dj2b(), maxX);
                minY = Math.Min(bounds.cAx7 - variable.Xj2N(), minY);
                maxY = Math.Max(bounds.cAx7 + bounds.Height + variable.aj2M(), maxY);
            }

            double width = maxX - minX;
            double height = maxY - minY;
            return new vAxE(minX, minY, width, height);
        }

        private vAxE GetBounds(Cqsf nodes)
        {
            return c(d(nodes));
        }

        /// <summary>
        /// Queued here and applied only in SolveConstraints, so alignment starts in phase 2.
        /// </summary>
        public override void AjWY(Cqsf nodes, sbyte direction)
        {
            alignmentConstraints.a(new AlignmentConstraint(this, nodes, direction));
        }

        public override void ejWj(Cqsf nodes, sbyte direction, double distance)
        {
            alignmentConstraints.a(new MinimumDistanceConstraint(this, nodes, direction, distance));
        }

        /// <summary>
        /// Sequences of one node or none are ignored, since there is no gap to keep. Adding one
        /// routes a converged phase 1 through phase 5.
        /// </summary>
        public override void pjWA(Cqsf nodes, sbyte direction)
        {
            if (nodes.Count <= 1)
                return;
            TVgp.a(new SequenceConstraint(this, nodes, direction));
            hasSequenceConstraints = true;
        }

        /// <summary>
        /// Creates a box with an explicit rectangle, registers it for content fitting under
        /// groupNode, and queues its constraint. An empty node list adds nothing.
        /// </summary>
        public virtual void a(rAp6 groupNode, Cqsf nodes, double x, double y, double width, double height)
        {
            if (nodes.kqOp())
                return;
            XVXI box = new XVXI(groupNode, SVg6, nodes, x, y, width, height, true);
            box.b(x, y, width, height);
            groupBoxes.a(box);
            groupBoxByNode.a(groupNode, box);
            TVgp.a(new GroupBoxConstraint(this, box));
        }

        public override void Ojo4(Cqsf nodes, double x, double y, double width, double height)
        {
            a(null, nodes, x, y, width, height);
        }

        /// <summary>
        /// Size-only box with no position; it is not entered in groupBoxByNode, so
        /// FitGroupToContent ignores it.
        /// </summary>
        public override void ljoz(Cqsf nodes, double width, double height)
        {
            if (nodes.kqOp())
                return;
            XVXI box = new XVXI(SVg6, nodes, width, height);
            groupBoxes.a(box);
            TVgp.a(new SizedBoxConstraint(this, box));
        }

        public override void BjWh()
        {
        }

        /// <summary>
        /// Resizes a group around its children bottom-up, recursing into child groups first so
        /// their sizes are current. Groups without a box are resized only if their position has
        /// FlgU.hVxR; boxed groups only once YVJh is cleared. With cVXw the content rectangle is
        /// combined through tjsP with that variable's rectangle widened by the insets.
        /// </summary>
        private void FitGroupToContent(klQi hierarchy, rAp6 group, DldW.glxw[] positions)
        {
            Cqsf children = hierarchy.aYUs(group);
            if (children == null || children.kqOp())
            {
                return;
            }

            gqJh nodes = children.iqsw();
            while (nodes.vj5N())
            {
                rAp6 child = nodes.qjnJ;
                if (hierarchy.vYUD(child))
                    FitGroupToContent(hierarchy, child, positions);
                nodes.@fj57();
            }

            XVXI box = (XVXI)groupBoxByNode.b(group);
            if (box == null)
            {
                if (!positions[group.mApJ()].FlgU.hVxR)
                    return;
            }
            else if (box.YVJh)
                return;

            vAxE contentBounds = GetBounds(children);
            QVgD variable = (QVgD)a(group);
            Insets insets = variable.p2();
            DldW.glxw position = positions[group.mApJ()];
            double width = contentBounds.EhmX + insets.Left + insets.Right;
            double height = contentBounds.rhmJ + insets.Bottom + insets.Top;
            double x = contentBounds.X - insets.Left;
            double y = contentBounds.Y - insets.Top;
            DqDb bounds = new DqDb(x, y, width, height);
            if (box != null && box.cVXw != null)
                bounds = bounds.tjsP(new DqDb(box.cVXw.HVJ3.BAxN - insets.Left, box.cVXw.HVJ3.cAx7 - insets.Top, box.cVXw.HVJ3.EhmX + insets.Left + insets.Right, box.cVXw.HVJ3.rhmJ + insets.Top + insets.Bottom));
            variable.SVgI = new Bhm5(bounds.Aj2A, bounds.Vj2V);
            position.flgq = bounds.Aj2A;
            position.mlgl = bounds.Vj2V;
            position.flgH = bounds.X + position.flgq / 2;
            position.SlgA = bounds.Y + position.mlgl / 2;
        }

        /// <summary>
        /// Marks convergence on low energy, on timeout, or when the last 15 energies vary by less
        /// than 20. It returns true only in phase 4, so after convergence the caller must keep
        /// calling pjWu until the remaining phases finish.
        /// </summary>
        public virtual bool @a(double threshold, long elapsed, long limit)
        {
            if (solverContext.bjWB() <= threshold || elapsed >= limit)
                MarkConverged();
            if (energyWindow.IsFull() && energyWindow.Range() < 20)
                MarkConverged();
            return phase == 4;
        }

        /// <summary>
        /// Stores the context that every positions lookup goes through, so this must run before the
        /// other methods. Then it builds the grid and the fixed group boxes.
        /// </summary>
        public virtual void @a(rVgS context)
        {
            solverContext = context;
            InitializeGrid();
            InitializeGroupBoxes();
        }

        /// <summary>
        /// Force hook for the grid: with a partition grid present, cell borders and neighbouring
        /// cells add to force.
        /// </summary>
        internal virtual void b(DldW.glxw position, DldW.Tlxt force)
        {
            if (mVxt != null)
                AddGridForces(position, force);
        }

        /// <summary>
        /// The grid is built only when TlzK.qlzC returns a value and at least one node has a cell
        /// entry.
        /// </summary>
        private void InitializeGrid()
        {
            if (TlzK.qlzC(SVg6) == null)
                return;

            if (!HasPartitionCells())
                return;
            mVxt = hVJs.a(SVg6);
        }

        private bool HasPartitionCells()
        {
            IDataProvider cellMap = SVg6.ijb7(TlzK.slza);
            if (cellMap == null)
                return false;
            gqJh nodes = SVg6.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (cellMap.Get(node) != null)
                    return true;
                nodes.@fj57();
            }

            return false;
        }

        private void InitializeGroupBoxes()
        {
            CreateFixedGroupBoxes();
        }

        /// <summary>
        /// Creates a box for each group node that OjWv accepts with the QldK map, using the node's
        /// rectangle shrunk by its insets. Example: centre (100, 50), size 80×40, insets 10 on
        /// every side give a box at (70, 40) of size 60×20.
        /// </summary>
        private void CreateFixedGroupBoxes()
        {
            klQi hierarchy = new klQi(SVg6);
            IDataProvider fixedGroupMap = SVg6.ijb7(DldW.QldK);
            gqJh nodes = SVg6.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (hierarchy.vYUD(node) && solverContext.OjWv(node, fixedGroupMap))
                {
                    Insets insets = GetNodeInsets(node);
                    double width = SVg6.rjam(node);
                    double height = SVg6.Cjap(node);
                    double x = SVg6.ajKU(node) - width / 2;
                    double y = SVg6.EjKF(node) - height / 2;
                    Cqsf children = hierarchy.aYUs(node);
                    a(node, children, x + insets.Left, y + insets.Top, width - insets.Left - insets.Right, height - insets.Bottom - insets.Top);
                }

                nodes.@fj57();
            }

            hierarchy.TjeK();
        }

        /// <summary>
        /// With a grid, marks edges between cells and builds the grid handler; in every case it
        /// then initializes all group boxes from the current positions.
        /// </summary>
        internal virtual void y()
        {
            if (mVxt != null)
                MarkInterCellEdges();
            ApplyGroupBoxes();
        }

        /// <summary>
        /// Each box reads positions with a(positions); MVJl boxes then get a(positions, centroid
        /// sum) and the rest b(positions).
        /// </summary>
        private void ApplyGroupBoxes()
        {
            DldW.glxw[] positions = solverContext.SjWU();
            for (int index = 0; index < groupBoxes.a(); index++)
            {
                XVXI box = (XVXI)groupBoxes.b(index);
                box.@a(positions);
                if (box.MVJl)
                    box.a(positions, solverContext.hjWp());
                else
                    box.b(positions);
            }
        }

        /// <summary>
        /// Before each step only boxes without MVJl are updated from positions and the hjWp()
        /// value.
        /// </summary>
        private void PrepareGroupBoxes()
        {
            DldW.glxw[] positions = solverContext.SjWU();
            for (int index = 0; index < groupBoxes.a(); index++)
            {
                XVXI box = (XVXI)groupBoxes.b(index);
                if (box.MVJl)
                    continue;
                box.b(positions, solverContext.hjWp());
            }
        }

        /// <summary>
        /// Writes type 4 into the edge type array, indexed by nAyb(), for every edge whose
        /// endpoints differ in cell row (BVxl) or column (OVxh).
        /// </summary>
        private void MarkInterCellEdges()
        {
            sbyte[] edgeTypes = solverContext.FjW0();
            DldW.glxw[] positions = solverContext.SjWU();
            fqJR edges = SVg6.Cjbp();
            while (edges.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edges.SjnK;
                YVxA source = positions[edge.Source.mApJ()].FlgU;
                YVxA target = positions[edge.Target.mApJ()].FlgU;
                if (source.BVxl != target.BVxl || source.OVxh != target.OVxh)
                    edgeTypes[edge.nAyb()] = 4;

                edges.@fj57();
            }

            AssignNodesToCells(positions);
        }

        /// <summary>
        /// Creates the grid handler and lists each movable node that has a cell entry and is
        /// top-level, or lies in a graph with no hierarchy, in the cell at its row and column.
        /// </summary>
        private void AssignNodesToCells(DldW.glxw[] positions)
        {
            gridHandler = new sVKb(solverContext, this);
            gridHandler.i();
            IDataProvider cellMap = SVg6.ijb7(TlzK.slza);
            gqJh nodes = SVg6.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (!positions[node.mApJ()].LlgY && cellMap.Get(node) != null)
                {
                    DldW.glxw position = positions[node.mApJ()];
                    klQi hierarchy = solverContext.YjW9();
                    if (hierarchy == null || hierarchy.MYUt(position.ylxZ) == hierarchy.kYUL)
                        ((hVJs.FVKF)((OVKq)gridHandler).a(position.FlgU.BVxl, position.FlgU.OVxh)).a(position);
                }

                nodes.@fj57();
            }
        }

        /// <summary>
        /// Nodes placed in a cell are pushed inward from each border they come closer to than inset
        /// + half size. The push is |limit² − distance²|. Example: left inset 10, half width 15,
        /// node 5 from the left border: 625 − 25 = 600 added to x. A node missing a row or column
        /// is instead repelled by nodes in cells along its row or column borders.
        /// </summary>
        private void AddGridForces(DldW.glxw position, DldW.Tlxt force)
        {
            int column = position.FlgU.OVxh;
            int row = position.FlgU.BVxl;
            if (!position.LlgY && column != -1 && row != -1)
            {
                DldW.glxw left = mVxt.a(column);
                DldW.glxw right = mVxt.a(column + 1);
                DldW.glxw top = mVxt.b(row);
                DldW.glxw bottom = mVxt.b(row + 1);
                zhHu rowInfo = mVxt.eVJz[row];
                alzP columnInfo = mVxt.nVKH[column];
                double leftX = left.flgH;
                double rightX = right.flgH;
                double topY = top.SlgA;
                double bottomY = bottom.SlgA;
                double toLeft = position.flgH - leftX;
                double toTop = position.SlgA - topY;
                double toRight = rightX - position.flgH;
                double toBottom = bottomY - position.SlgA;
                double halfWidth = position.flgq / 2;
                double halfHeight = position.mlgl / 2;
                if (toLeft < columnInfo.sYF1() + halfWidth)
                {
                    double limit = (columnInfo.sYF1() + halfWidth) * (columnInfo.sYF1() + halfWidth);
                    force.klxL += Math.Abs(limit - toLeft * toLeft);
                }

                if (toRight < columnInfo.IYF9() + halfWidth)
                {
                    double limit = (columnInfo.IYF9() + halfWidth) * (columnInfo.IYF9() + halfWidth);
                    force.klxL -= Math.Abs(limit - toRight * toRight);
                }

                if (toTop < rowInfo.HYTq() + halfHeight)
                {
                    double limit = (rowInfo.HYTq() + halfHeight) * (rowInfo.HYTq() + halfHeight);
                    force.Tlxn += Math.Abs(limit - toTop * toTop);
                }

                if (toBottom < rowInfo.jYTR() + halfHeight)
                {
                    double limit = (rowInfo.jYTR() + halfHeight) * (rowInfo.jYTR() + halfHeight);
                    force.Tlxn -= Math.Abs(limit - toBottom * toBottom);
                }

                return;
            }

            // Scans every column of the cells on both sides of the row border: the row itself if
            // it is below SVJ4, and the row above if there is one.
            if (row != -1)
            {
                for (int cellColumn = 0; cellColumn < mVxt.tVJS; cellColumn++)
                {
                    if (row < mVxt.SVJ4)
                        AddRowRepulsion(position, mVxt.LVJZ[row][cellColumn], force, true);
                    if (row > 0)
                        AddRowRepulsion(position, mVxt.LVJZ[row - 1][cellColumn], force, false);
                }
            }

            if (column != -1)
            {
                for (int cellRow = 0; cellRow < mVxt.SVJ4; cellRow++)
                {
                    if (column < mVxt.tVJS)
                        AddColumnRepulsion(position, mVxt.LVJZ[cellRow][column], force, true);
                    if (column > 0)
                        AddColumnRepulsion(position, mVxt.LVJZ[cellRow][column - 1], force, false);
                }
            }
        }

        /// <summary>
        /// Border is the line of this node's row. Each node of the given cell that is closer to it
        /// than half its height plus its row inset adds distance² to the y force, with the sign set
        /// by below.
        /// </summary>
        private void AddRowRepulsion(DldW.glxw position, lqaY cellNodes, DldW.Tlxt force, bool below)
        {
            double border = mVxt.b(position.FlgU.BVxl).SlgA;
            for (int index = 0; index < cellNodes.a(); index++)
            {
                DldW.glxw other = (DldW.glxw)cellNodes.b(index);
                double halfHeight = other.mlgl / 2;
                double distance = below ? other.SlgA - border : border - other.SlgA;
                double inset = below ? mVxt.eVJz[other.FlgU.BVxl].HYTq() : mVxt.eVJz[other.FlgU.BVxl].jYTR();
                if (distance < halfHeight + inset)
                    force.Tlxn -= Math.Abs((distance) * (distance)) * (below ? 1 : -1);
            }
        }

        /// <summary>
        /// Column counterpart of AddRowRepulsion, using the column line and the column insets in x.
        /// </summary>
        private void AddColumnRepulsion(DldW.glxw position, lqaY cellNodes, DldW.Tlxt force, bool right)
        {
            double border = mVxt.a(position.FlgU.OVxh).flgH;
            for (int index = 0; index < cellNodes.a(); index++)
            {
                DldW.glxw other = (DldW.glxw)cellNodes.b(index);
                double halfWidth = other.flgq / 2;
                double distance = right ? other.flgH - border : border - other.flgH;
                double inset = right ? mVxt.nVKH[other.FlgU.OVxh].sYF1() : mVxt.nVKH[other.FlgU.OVxh].IYF9();
                if (distance < halfWidth + inset)
                    force.klxL -= Math.Abs((distance) * (distance)) * (right ? 1 : -1);
            }
        }

        /// <summary>
        /// Refreshes the grid from current positions and hierarchy when one exists, then recomputes
        /// components.
        /// </summary>
        internal virtual void sjo8()
        {
            DldW.glxw[] positions = solverContext.SjWU();
            if (mVxt != null)
                mVxt.a(positions, solverContext.TjW6(), solverContext.YjW9());
            AssignComponents(positions);
        }

        /// <summary>
        /// Stores each node's component number in hVxu only when AhRC.qhRt reports more than one;
        /// otherwise hasComponents stays false.
        /// </summary>
        private void AssignComponents(DldW.glxw[] positions)
        {
            NqCc componentMap = uhOT.chOk();
            double componentCount = AhRC.qhRt(SVg6, componentMap);
            if (componentCount > 1)
            {
                gqJh nodes = SVg6.Vjbm();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    positions[node.mApJ()].FlgU.hVxu = componentMap.GetInt(node);
                    nodes.@fj57();
                }

                hasComponents = true;
            }
        }

        internal virtual void ujoI()
        {
            if (mVxt != null)
                mVxt.d();
        }

        /// <summary>
        /// True only when a grid exists and its YVJw contains the node.
        /// </summary>
        internal virtual bool d(rAp6 node)
        {
            return mVxt != null && mVxt.YVJw.c(node);
        }

        /// <summary>
        /// Nodes in different components interact only when their boxes are close on both axes.
        /// Example: widths 30 and 30 give a limit of 60/1.5 = 40, so centres 50 apart in x return
        /// false. With no components, or the same component, it is always true.
        /// </summary>
        internal virtual bool a(DldW.glxw first, DldW.glxw second)
        {
            if (!hasComponents)
                return true;
            int firstComponent = first.FlgU.hVxu;
            int secondComponent = second.FlgU.hVxu;
            if (firstComponent == secondComponent)
                return true;
            if (Math.Abs(first.flgH - second.flgH) > (first.flgq + second.flgq) / 1.5)
                return false;
            if (Math.Abs(first.SlgA - second.SlgA) > (first.mlgl + second.mlgl) / 1.5)
                return false;
            return true;
        }

        /// <summary>
        /// Raises each step size to at least a quarter of FlgU.EVxG, reports the change through
        /// llgp and xlg9 in one ojWF(false) call, then zeroes both. Example: EVxG 8 and step 1 give
        /// step 2 and a change of 1.
        /// </summary>
        private void ResetStepSizes(DldW.glxw[] positions)
        {
            for (int index = 0; index < positions.Length; index++)
            {
                DldW.glxw position = positions[index];
                double step = Math.Max(position.FlgU.EVxG * 0.25, position.Ylxz);
                double change = step - position.Ylxz;
                position.llgp = change;
                position.xlg9 = change * change;
                position.Ylxz = step;
            }

            solverContext.ojWF(false);
            for (int index = 0; index < positions.Length; index++)
            {
                positions[index].llgp = 0;
                positions[index].xlg9 = 0;
            }
        }

        /// <summary>
        /// Insets from the graph's TlQ2 map when set for the node; otherwise a fresh copy of the
        /// DAvm default, so callers never share the default object.
        /// </summary>
        private Insets GetNodeInsets(rAp6 node)
        {
            DAvm defaults = new DAvm(LlQv.TlQ2, null);
            IDataProvider insetsMap = SVg6.ijb7(LlQv.TlQ2);
            Insets insets;
            if (insetsMap != null)
                insets = (Insets)insetsMap.Get(node);
            else
                insets = null;
            if (insets != null)
                return insets;
            Insets defaultInsets = defaults.ajMF;
            return new Insets(defaultInsets.Top, defaultInsets.Left, defaultInsets.Bottom, defaultInsets.Right);
        }

        internal static readonly string EVg1 = "y.layout.organic.ConstraintSolverProcess.FIXED_GROUP_NODE_DP_KEY";
        /// <summary>
        /// Orders by lower endpoint index, then higher endpoint index. Ties are ordered by distance
        /// with uA6H's arguments swapped, the reverse of the index order, so the dedupe keeps the
        /// entry that sorts first there.
        /// </summary>
        private sealed class DistanceConstraintComparer : IComparer<object>
        {
            public DistanceConstraintComparer()
            {
            }

            public int Compare(object first, object second)
            {
                dV58 firstConstraint = (dV58)first;
                dV58 secondConstraint = (dV58)second;
                int result = aA0I.@a(firstConstraint.rV5I.mApJ(), secondConstraint.rV5I.mApJ());
                if (result == 0)
                {
                    int targetResult = aA0I.@a(firstConstraint.DV5f.mApJ(), secondConstraint.DV5f.mApJ());
                    if (targetResult == 0)
                        return aA0I.uA6H(secondConstraint.OV5w, firstConstraint.OV5w);
                    return targetResult;
                }

                return result;
            }
        }

        private sealed class MinimumDistanceConstraint : cVgr
        {
            private readonly Cqsf nodes;
            private readonly sbyte direction;
            private readonly double distance;
            private readonly nVxT owner;
            public MinimumDistanceConstraint(nVxT owner, Cqsf nodes, sbyte direction, double distance)
            {
                this.owner = owner;
                this.nodes = nodes;
                this.direction = direction;
                this.distance = distance;
            }

            public void UjWm(XV51 solver)
            {
                solver.b(owner.d(nodes), direction, distance);
            }

            [SpecialName]
            public int @in()
            {
                return 11;
            }
        }

        /// <summary>
        /// Group key for chain finding. Group nodes, fixed nodes and shaped nodes get null and
        /// never join chains. Top-level nodes share one marker object per map instance; other nodes
        /// use their MYUt parent.
        /// </summary>
        private class ChainGroupMap : DataProviderBase
        {
            private readonly klQi hierarchy;
            private readonly qVtA fixedNodes;
            private readonly object rootMarker;
            private readonly IDataProvider shapeMap;
            public ChainGroupMap(klQi hierarchy, qVtA fixedNodes, IDataProvider shapeMap)
            {
                this.hierarchy = hierarchy;
                this.fixedNodes = fixedNodes;
                this.shapeMap = shapeMap;
                rootMarker = new object();
            }

            public override object Get(object key)
            {
                rAp6 node = (rAp6)key;
                if (hierarchy.vYUD(node))
                    return null;
                if (fixedNodes.a(node))
                    return null;
                if (shapeMap != null && shapeMap.Get(node) != null)
                    return null;
                rAp6 parent = hierarchy.MYUt(node);
                if (parent == null)
                    return rootMarker;
                return parent;
            }
        }

        /// <summary>
        /// Solver variable bound to one position entry. It keeps the node's original size, current
        /// size SVgI, insets and its last three positions. The history feeds its own angle-based
        /// step-size rule, and ej2E writes solver results back into the position.
        /// </summary>
        internal class QVgD : FA3X
        {
            private Bhm5 originalSize;
            internal Bhm5 SVgI;
            internal DldW.glxw HVgf;
            private readonly qqOh recentPositions;
            private readonly nVxT owner;
            private double lastCosine = Double.NaN;
            internal QVgD(nVxT owner, LqyC graph, DldW.glxw position, rAp6 node, bool movable)
                : base(graph, node, movable)
            {
                this.owner = owner;
                HVgf = position;
                recentPositions = new qqOh();
                originalSize = (Bhm5)this.owner.nodeSizes.Get(node);
                if (originalSize == null)
                    originalSize = new Bhm5(0d, 0d);
                SVgI = new Bhm5(originalSize.EhmX, originalSize.rhmJ);
                YA3t = ComputeInsets(node);
            }

            /// <summary>
            /// Insets are the gaps between the centred size rectangle and the node's bounds.
            /// Example: centre (50, 50), size 20×10, bounds at (30, 40) of 50×20 give left 10, top
            /// 5, right 20, bottom 5. Missing maps or entries give zeros.
            /// </summary>
            private Insets ComputeInsets(rAp6 node)
            {
                if (owner.nodeBounds == null)
                    return new Insets(0d, 0d, 0d, 0d);
                if (owner.nodeBounds.Get(node) == null)
                    return new Insets(0d, 0d, 0d, 0d);
                vAxE bounds = (vAxE)owner.nodeBounds.Get(node);
                fhpl center = (fhpl)owner.iVg0.Get(node);
                double top = center.LhpO - originalSize.Height / 2 - bounds.cAx7;
                double left = center.rhp3 - originalSize.Width / 2 - bounds.BAxN;
                double bottom = bounds.cAx7 + bounds.rhmJ - (center.LhpO + originalSize.Height / 2);
                double right = bounds.BAxN + bounds.EhmX - (center.rhp3 + originalSize.Width / 2);
                return new Insets(top, left, bottom, right);
            }

            [SpecialName]
            public override bool @as()
            {
                return HVgf.FlgU.hVxR;
            }

            [SpecialName]
            public override bool at()
            {
                return HVgf.a();
            }

            /// <summary>
            /// Bounds are computed once and cached in iA3K. Plain nodes and ja() groups use the
            /// original size around the centre. Other groups use content plus insets, but never
            /// smaller than the current size, centred if iy() and otherwise anchored at the
            /// content's top-left.
            /// </summary>
            public override vAxE Hj2B()
            {
                if (iA3K == null)
                {
                    if (!l() || ja())
                        iA3K = new vAxE(HVgf.flgH - originalSize.Width / 2, HVgf.SlgA - originalSize.Height / 2, originalSize.Width, originalSize.Height);
                    else
                    {
                        vAxE contentBounds = owner.c(bj2e());
                        Insets insets = p2();
                        double width = Math.Max(HVgf.flgq, contentBounds.EhmX + insets.Left + insets.Right);
                        double height = Math.Max(HVgf.mlgl, contentBounds.rhmJ + insets.Top + insets.Bottom);
                        if (iy())
                            iA3K = new vAxE(HVgf.flgH - width / 2, HVgf.SlgA - height / 2, width, height);
                        else
                            iA3K = new vAxE(contentBounds.X - insets.Left, contentBounds.Y - insets.Top, width, height);
                    }
                }

                return iA3K;
            }

            /// <summary>
            /// Applies solver bounds. Movement is reset, then set to the centre shift applied.
            /// Groups that are not ja() take the new size, and also move unless iy(). Other
            /// variables only move, unless iy() or ja(). New values pass through SVgm.a with 10000.
            /// </summary>
            public override void ej2E(vAxE bounds)
            {
                DldW.Tlxt movement = HVgf.FlgU.XVxP;
                movement.klxL = 0;
                movement.Tlxn = 0;
                if (l() && !ja())
                {
                    double width = SVgm.@a(bounds.EhmX, 10000);
                    double height = SVgm.@a(bounds.rhmJ, 10000);
                    SVgI = new Bhm5(width, height);
                    HVgf.flgq = width;
                    HVgf.mlgl = height;
                    if (!iy())
                    {
                        double centerX = bounds.BAxN + width / 2;
                        double centerY = bounds.cAx7 + height / 2;
                        movement.klxL = centerX - HVgf.flgH;
                        movement.Tlxn = centerY - HVgf.SlgA;
                        HVgf.flgH = SVgm.@a(centerX, 10000);
                        HVgf.SlgA = SVgm.@a(centerY, 10000);
                    }
                }
                else
                {
                    double centerX = bounds.BAxN + bounds.EhmX / 2;
                    double centerY = bounds.cAx7 + bounds.rhmJ / 2;
                    if (!iy() && !ja())
                    {
                        movement.klxL = centerX - HVgf.flgH;
                        movement.Tlxn = centerY - HVgf.SlgA;
                        HVgf.flgH = SVgm.@a(centerX, 10000);
                        HVgf.SlgA = SVgm.@a(centerY, 10000);
                    }
                }
            }

            internal virtual void @a()
            {
                recentPositions.Add(new fhpl(HVgf.flgH, HVgf.SlgA));
                if (recentPositions.Count > 3)
                    recentPositions.WqO9();
            }

            /// <summary>
            /// Adapts the step from the angle between the last two moves. Agreement in sign with
            /// the previous cosine adds 0.4·cos, otherwise 0.2·cos, clamped to [0.1, EVxG]. The
            /// first measured angle only seeds lastCosine. Example: step 1, cosine 0.5 after 0.8
            /// gives 1.2.
            /// </summary>
            internal virtual void b()
            {
                double minimumStep = 0.1;
                if (HVgf.FlgU.hVxR)
                {
                    HVgf.llgp = 0;
                    HVgf.xlg9 = 0;
                }

                if (recentPositions.Count != 3)
                    return;
                fhpl first = (fhpl)recentPositions[0];
                fhpl second = (fhpl)recentPositions[1];
                fhpl third = (fhpl)recentPositions[2];
                double dx1 = second.rhp3 - first.rhp3;
                double dy1 = second.LhpO - first.LhpO;
                double dx2 = third.rhp3 - second.rhp3;
                double dy2 = third.LhpO - second.LhpO;
                double norm = SVgm.@a(Math.Sqrt((dx1 * dx1 + dy1 * dy1) * (dx2 * dx2 + dy2 * dy2)), 1000);
                double cosine = (dx1 * dx2 + dy1 * dy2) / norm;
                if (!Double.IsNaN(lastCosine) && norm > 0)
                {
                    double step = HVgf.Ylxz;
                    if (cosine * lastCosine > 0)
                    {
                        step = step + 0.4 * cosine;
                    }
                    else
                    {
                        step = step + 0.2 * cosine;
                    }

                    step = Math.Max(minimumStep, Math.Min(step, HVgf.FlgU.EVxG));
                    HVgf.llgp += step - HVgf.Ylxz;
                    HVgf.xlg9 += (step - HVgf.Ylxz) * (step - HVgf.Ylxz);
                    HVgf.Ylxz = step;
                }

                lastCosine = cosine;
            }
        }

        /// <summary>
        /// Keeps the box's member variables between its top-left and bottom-right variables in both
        /// dimensions. A YVJh box fixes bottom-right at OVXS/jVX4 from c() through the offset form;
        /// otherwise those sizes are passed as a separation. A cVXw variable is linked to both
        /// corners.
        /// </summary>
        private class GroupBoxConstraint : cVgr
        {
            private readonly XVXI box;
            private readonly nVxT owner;
            internal GroupBoxConstraint(nVxT owner, XVXI box)
            {
                this.owner = owner;
                this.box = box;
            }

            public virtual void UjWm(XV51 solver)
            {
                lqaY topLeft = new lqaY();
                lqaY bottomRight = new lqaY();
                topLeft.a(box.c());
                bottomRight.a(box.d());
                lqaY members = owner.d(box.sVXZ);
                solver.a(topLeft, members, 0, 0);
                solver.a(members, bottomRight, 0, 0);
                solver.a(topLeft, members, 1, 0);
                solver.a(members, bottomRight, 1, 0);
                if (box.cVXw != null)
                {
                    solver.a(box.c(), box.d(), box.cVXw);
                }

                if (box.YVJh)
                {
                    solver.a(box.c(), bottomRight, new double[] { box.OVXS }, 0);
                    solver.a(box.c(), bottomRight, new double[] { box.jVX4 }, 1);
                }
                else
                {
                    solver.a(topLeft, bottomRight, 0, box.OVXS);
                    solver.a(topLeft, bottomRight, 1, box.jVX4);
                }
            }

            [SpecialName]
            public virtual int @in()
            {
                return 10;
            }
        }

        /// <summary>
        /// Same containment as GroupBoxConstraint without the cVXw link; reports type 1 instead of
        /// 10.
        /// </summary>
        private class SizedBoxConstraint : cVgr
        {
            private readonly XVXI box;
            private readonly nVxT owner;
            internal SizedBoxConstraint(nVxT owner, XVXI box)
            {
                this.owner = owner;
                this.box = box;
            }

            public virtual void UjWm(XV51 solver)
            {
                lqaY topLeft = new lqaY();
                lqaY bottomRight = new lqaY();
                topLeft.a(box.c());
                bottomRight.a(box.d());
                lqaY members = owner.d(box.sVXZ);
                solver.a(topLeft, members, 0, 0);
                solver.a(members, bottomRight, 0, 0);
                solver.a(topLeft, members, 1, 0);
                solver.a(members, bottomRight, 1, 0);
                if (box.YVJh)
                {
                    solver.a(box.c(), bottomRight, new double[] { box.OVXS }, 0);
                    solver.a(box.c(), bottomRight, new double[] { box.jVX4 }, 1);
                }
                else
                {
                    solver.a(topLeft, bottomRight, 0, box.OVXS);
                    solver.a(topLeft, bottomRight, 1, box.jVX4);
                }
            }

            [SpecialName]
            public virtual int @in()
            {
                return 1;
            }
        }

        /// <summary>
        /// Keeps the nodes in order along direction on every solve. In phase 5 it also enforces
        /// ramped gaps. On first use there, nodes are sorted by current coordinate and gaps are
        /// computed once, then reused even if sizes change later.
        /// </summary>
        private class SequenceConstraint : cVgr
        {
            private readonly Cqsf nodes;
            private readonly double[] gaps;
            private readonly sbyte direction;
            private bool gapsComputed;
            private readonly nVxT owner;
            internal SequenceConstraint(nVxT owner, Cqsf nodes, sbyte direction)
            {
                this.owner = owner;
                this.nodes = nodes;
                // pjWA rejects lists of one node or fewer, so there is at least one gap.
                gaps = new double[nodes.Count - 1];
                this.direction = direction;
            }

            public virtual void UjWm(XV51 solver)
            {
                solver.a(owner.d(nodes), direction);
                if (owner.phase == 5)
                {
                    if (gapsComputed)
                    {
                        AddGapConstraints(solver);
                    }
                    else
                    {
                        SortByCoordinate();
                        ComputeGaps();
                        gapsComputed = true;
                        AddGapConstraints(solver);
                    }
                }
            }

            private void SortByCoordinate()
            {
                DldW.glxw[] positions = owner.solverContext.SjWU();
                nodes.iqOg(new CoordinateComparer(this, positions));
            }

            /// <summary>
            /// Gap between neighbours is the previous node's half size plus its far-side extension,
            /// the next node's near-side extension plus half size, plus ab() or ac(). Example:
            /// widths 40 and 20, zero extensions, ab() 10 give 20 + 10 + 10 = 40. index starts at
            /// −1, so the second node fills gaps[0].
            /// </summary>
            private void ComputeGaps()
            {
                DldW.glxw[] positions = owner.solverContext.SjWU();
                rAp6 previous = null;
                int index = -1;
                gqJh cursor = nodes.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    if (previous != null)
                    {
                        DldW.glxw previousPosition = positions[previous.mApJ()];
                        QVgD previousVariable = (QVgD)owner.a(previous);
                        double previousInset = direction == 0 ? previousVariable.Dj2b() : previousVariable.aj2M();
                        double previousExtent = (direction == 0 ? previousPosition.flgq * 0.5 : previousPosition.mlgl * 0.5) + previousInset;
                        DldW.glxw position = positions[node.mApJ()];
                        QVgD variable = (QVgD)owner.a(node);
                        double inset = direction == 0 ? variable.Uj2i() : variable.Xj2N();
                        double halfSize = direction == 0 ? position.flgq * 0.5 : position.mlgl * 0.5;
                        double extent = inset + halfSize;
                        gaps[index] = previousExtent + extent + (direction == 0 ? owner.ab() : owner.ac());
                    }

                    previous = node;
                    cursor.@fj57();
                    index++;
                }
            }

            private void AddGapConstraints(XV51 solver)
            {
                rAp6 previous = null;
                int index = -1;
                // Ramp over phase-5 steps: (relaxIterations + 1)/30, capped at 1, so the first
                // step uses 1/30 of each gap.
                double ramp = Math.Min(1d, (owner.relaxIterations + 1d) / 30d);
                gqJh cursor = nodes.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    if (previous != null)
                    {
                        lqaY before = new lqaY();
                        before.a(owner.a(previous));
                        lqaY after = new lqaY();
                        after.a(owner.a(node));
                        solver.a(before, after, direction, ramp * gaps[index], 3, true);
                    }

                    previous = node;
                    cursor.@fj57();
                    index++;
                }
            }

            [SpecialName]
            public virtual int @in()
            {
                return 3;
            }

            private sealed class CoordinateComparer : IComparer<object>
            {
                private readonly DldW.glxw[] positions;
                private readonly SequenceConstraint constraint;
                public CoordinateComparer(SequenceConstraint constraint, DldW.glxw[] positions)
                {
                    this.constraint = constraint;
                    this.positions = positions;
                }

                public int Compare(object first, object second)
                {
                    DldW.glxw firstPosition = positions[((rAp6)first).mApJ()];
                    DldW.glxw secondPosition = positions[((rAp6)second).mApJ()];
                    double firstValue = constraint.direction == 0 ? firstPosition.flgH : firstPosition.SlgA;
                    double secondValue = constraint.direction == 0 ? secondPosition.flgH : secondPosition.SlgA;
                    return aA0I.uA6H(firstValue, secondValue);
                }
            }
        }

        private class SizeAdjuster : XV51.bV5L
        {
            private readonly nVxT owner;
            public virtual Bhm5 cjWE(oVK7 variable, double width, double height, vAxE contentBounds)
            {
                return owner.a(variable, width, height, contentBounds);
            }

            internal SizeAdjuster(nVxT owner)
            {
                this.owner = owner;
            }
        }

        private class AlignmentConstraint : cVgr
        {
            private readonly Cqsf nodes;
            private readonly sbyte direction;
            private readonly nVxT owner;
            internal AlignmentConstraint(nVxT owner, Cqsf nodes, sbyte direction)
            {
                this.owner = owner;
                this.nodes = nodes;
                this.direction = direction;
            }

            public virtual void UjWm(XV51 solver)
            {
                solver.c(owner.d(nodes), direction);
            }

            [SpecialName]
            public virtual int @in()
            {
                return 11;
            }
        }

        /// <summary>
        /// Distance constraint between two nodes, stored with the lower index first so both edge
        /// directions produce the same pair.
        /// </summary>
        internal class dV58
        {
            internal readonly rAp6 rV5I;
            internal readonly rAp6 DV5f;
            internal readonly double OV5w;
            internal dV58(rAp6 first, rAp6 second, double distance)
            {
                rV5I = first.mApJ() < second.mApJ() ? first : second;
                DV5f = first.mApJ() < second.mApJ() ? second : first;
                OV5w = distance;
            }

            /// <summary>
            /// Equality by endpoints only; the distance is ignored, which is what lets
            /// CollectDistanceConstraints drop duplicates of one pair.
            /// </summary>
            public virtual bool a(object obj)
            {
                if (this == obj)
                    return true;
                if (obj == null)
                    return false;
                if (GetType() != obj.GetType())
                    return false;
                dV58 other = (dV58)obj;
                bool sourceDiffers = rV5I != null ? !rV5I.Equals(other.rV5I) : other.rV5I != null;
                if (sourceDiffers)
                    return false;
                bool targetDiffers = DV5f != null ? !DV5f.Equals(other.DV5f) : other.DV5f != null;
                if (targetDiffers)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Allows a constraint only when all variables with a node and a cell share one cell. It
        /// allows everything when no cell map exists, for types 7 and 8, and for empty input.
        /// </summary>
        private class PartitionCellFilter : XV51.AV5S
        {
            private readonly IDataProvider cellMap;
            internal PartitionCellFilter(LqyC graph)
            {
                cellMap = graph.ijb7(TlzK.slza);
            }

            private bool IsIgnoredType(sbyte type)
            {
                if (7 <= type && type <= 8)
                    return true;
                return false;
            }

            public virtual bool tjWe(sbyte type, oVK7 first, oVK7 second)
            {
                if (cellMap == null)
                    return true;
                if (IsIgnoredType(type))
                    return true;
                return InSameCell(first, second);
            }

            public virtual bool sjW2(sbyte type, lqaY first, lqaY second)
            {
                if (first.d())
                    return true;
                if (cellMap == null)
                    return true;
                if (IsIgnoredType(type))
                    return true;
                oVK7 reference = (oVK7)first.b(0);
                if (!AllInSameCell(reference, first))
                    return false;
                return AllInSameCell(reference, second);
            }

            public virtual bool AjWb(sbyte type, lqaY variables)
            {
                if (variables.a() == 0)
                    return true;
                if (IsIgnoredType(type))
                    return true;
                if (cellMap == null)
                    return true;
                oVK7 reference = (oVK7)variables.b(0);
                return AllInSameCell(reference, variables);
            }

            public virtual bool fjWi(sbyte type, oVK7[] variables)
            {
                if (variables.Length == 0)
                    return true;
                if (cellMap == null)
                    return true;
                if (IsIgnoredType(type))
                    return true;
                oVK7 reference = variables[0];
                for (int index = 1; index < variables.Length; index++)
                    if (!InSameCell(reference, variables[index]))
                        return false;
                return true;
            }

            public virtual bool zjWM(sbyte type, oVK7 variable, lqaY variables)
            {
                if (cellMap == null)
                    return true;
                if (IsIgnoredType(type))
                    return true;
                return AllInSameCell(variable, variables);
            }

            private bool AllInSameCell(oVK7 reference, lqaY variables)
            {
                for (int index = 0; index < variables.a(); index++)
                {
                    oVK7 variable = (oVK7)variables.b(index);
                    if (variable == reference)
                        continue;
                    if (!InSameCell(reference, variable))
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Variables without a node, or nodes without a cell, count as being in the same cell,
            /// so they never block a constraint.
            /// </summary>
            private bool InSameCell(oVK7 first, oVK7 second)
            {
                object firstNode = first.iz();
                object secondNode = second.iz();
                if (firstNode != null && secondNode != null)
                {
                    ihHA firstCell = (ihHA)cellMap.Get(firstNode);
                    ihHA secondCell = (ihHA)cellMap.Get(secondNode);
                    if (firstCell != null && secondCell != null)
                        return firstCell.Equals(secondCell);
                }

                return true;
            }
        }

        /// <summary>
        /// Exposes a node's solver variable and position entry to shape constraints through the
        /// owner.
        /// </summary>
        private class ShapeContext : kV5z.jVoV
        {
            private readonly nVxT owner;
            public virtual oVK7 LjWN(rAp6 node)
            {
                return owner.a(node);
            }

            public virtual DldW.glxw GjW7(rAp6 node)
            {
                return owner.c(node);
            }

            internal ShapeContext(nVxT owner)
            {
                this.owner = owner;
            }
        }

        /// <summary>
        /// Context the solver is driven through: the positions array indexed by mApJ(), hierarchy,
        /// edge type array, energy (bjWB), ojWF after each step, and OjWv to test fixed groups.
        /// </summary>
        internal interface rVgS
        {
            DldW.Tlxt hjWp();
            klQi YjW9();
            DldW.glxw[] SjWU();
            void ojWF(bool p0);
            DldW.glxw[] PjWT();
            sbyte[] FjW0();
            hqDO TjW6();
            bool OjWv(rAp6 p0, IDataProvider p1);
            double bjWB();
        }

    }

}
