/*
 * Assigns port constraints, and for fixed candidates also port locations, to the edge ends of a
 * layered graph, choosing from the port candidates given per edge end and per node. PlaceItems
 * runs AssignCandidates for every node: it builds a small flow graph of edge ends and candidates,
 * sets constraints where the chosen candidate pins a side, and records the chosen candidates in
 * assignedCandidates. OrderNode then takes one of two routes. If the node's edges carry no
 * candidate lists, it places the recorded candidates around the node following the given in-edge
 * and out-edge orders. Otherwise it builds an assignment graph, improves a cheapest-first choice
 * by simulated annealing and pairwise swaps scored by ComputeCost, and applies the result.
 * ComputeCost adds candidate costs, crossings judged from the sorted candidate order and over-use
 * of limited candidates, weighted by the penalty properties.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
    public class PortConstraintAssigner : SameLayerOrderingStage {
        /// <summary>
        /// Cost of the fallback edge from an edge end straight to the sink in AssignCandidates. Any
        /// route through a candidate costs at most 1000 + 1000 = 2000 after capping, far below this
        /// value. When the flow is read back, a used edge costing this much or more marks the
        /// node's assignment as incomplete.
        /// </summary>
        private const double PATTERN_SYMETRY_COST_CROSSINGS = 100000;
        /// <summary>
        /// Upper cap on every candidate-related edge cost in the flow graph of AssignCandidates, so
        /// no single candidate can reach the fallback cost.
        /// </summary>
        private const double PATTERN_DISTANCE_COST_CROSSINGS = 1000;
        private const double COST_FOR_SPOT_USAGE = 5;
        /// <summary>
        /// Tolerance used by MatchesConstraint when it compares a candidate location with a center
        /// coordinate.
        /// </summary>
        private const double FEASIBLE_TREE_THRESHOLD = 0.01;
        private const bool DEBUG_FEASIBLE_TREE = false;

        /// <summary>
        /// Holds for each node the port candidates that were chosen for its edges,
        /// or <c>null</c> if not every edge could be assigned.
        /// </summary>
        private INodeMap assignedCandidates;

        ///<summary>
        /// Gets or sets whether this algorithm should behave deterministically.
        ///</summary>
        public virtual bool Deterministic {
            // When true, Anneal seeds its random generator with a fixed value, so repeated runs on
            // the same input make the same random choices.
            set { this.deterministic = value; }
            get { return deterministic; }
        }

        /// <summary>
        /// Gets or sets the backloop penalty.
        /// </summary>
        public virtual double BackloopPenalty {
            // WeightFor multiplies this by 6 for candidates that would produce a backloop, so the
            // default of 1 adds 6 to such a candidate.
            set { backloopPenalty = value; }
            get { return backloopPenalty; }
        }
        /// <summary>
        /// Gets or sets the crossing penalty.
        /// </summary>
        public virtual double CrossingPenalty {
            // ComputeCost adds this once for each pair of edge ends it counts as crossing.
            set { crossingPenalty = value; }
            get { return crossingPenalty; }
        }
        /// <summary>
        /// Gets or sets the over usage penalty.
        /// </summary>
        public virtual double OverUsagePenalty {
            // ComputeCost adds this for each use of a candidate beyond its capacity.
            set { overUsagePenalty = value; }
            get { return overUsagePenalty; }
        }

        /// <summary>
        /// With these defaults one use over capacity (100) outweighs up to ten crossings (10 each)
        /// in ComputeCost.
        /// </summary>
        private double crossingPenalty = 10;
        private double backloopPenalty = 1;
        private double overUsagePenalty = 100;
        private bool deterministic = true;

        /// <summary>
        /// IsPredefinedConstraint compares against these eight instances by reference, and the
        /// three-argument GetConstraint returns them. The _FX variants are created with the second
        /// argument true, which GetConstraint uses for strong constraints.
        /// </summary>
        private static readonly PortConstraint NORTH = new PortConstraint(SideDirection.North, false);
        private static readonly PortConstraint SOUTH = new PortConstraint(SideDirection.South, false);
        private static readonly PortConstraint EAST = new PortConstraint(SideDirection.East, false);
        private static readonly PortConstraint WEST = new PortConstraint(SideDirection.West, false);
        private static readonly PortConstraint NORTH_FX = new PortConstraint(SideDirection.North, true);
        private static readonly PortConstraint SOUTH_FX = new PortConstraint(SideDirection.South, true);
        private static readonly PortConstraint EAST_FX = new PortConstraint(SideDirection.East, true);
        private static readonly PortConstraint WEST_FX = new PortConstraint(SideDirection.West, true);

        private static bool IsReversed(Edge edge, IItemDataProvider ldp) {
            // Reads the reversal flag that the layering data keeps for the edge.
            return ldp.GetEdgeData(edge).Reversed;
        }

        private static bool IsSameLayerEdge(Edge edge, IItemDataProvider layers) {
            // Two ends count as same-layer when the layer data gives both nodes the same layer
            // number.
            return layers.GetNodeData(edge.Source).Layer == layers.GetNodeData(edge.Target).Layer;
        }

        /// <summary>
        /// Checks whether the candidate allows a side that faces one of the adjacent layers.
        /// </summary>
        private bool AllowsLayerSide(PortCandidate rsi) {
            // For vertical orientations a candidate qualifies if it allows North or South, for
            // horizontal ones if it allows West or East. Any orientation not listed gives false.
            switch (this.Placement) {
                case LayoutOrientation.TopToBottom:
                case LayoutOrientation.BottomToTop:
                    return rsi.HasDirection(PortDirections.North) || rsi.HasDirection(PortDirections.South);
                case LayoutOrientation.LeftToRight:
                case LayoutOrientation.RightToLeft:
                    return rsi.HasDirection(PortDirections.West) || rsi.HasDirection(PortDirections.East);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks whether the candidate allows no direction other than the one pointing
        /// against the flow at the given end of the edge.
        /// </summary>
        private bool HasNoTarget(bool source, PortCandidate rsi) {
            // GetAllowedMask takes an atTarget flag, so !source selects the mask for this end. The
            // result is true when HasDirection reports nothing for that mask.
            return !rsi.HasDirection((PortDirections)this.GetAllowedMask(!source));
        }

        /// <summary>
        /// Returns the side that points along the flow at the given end of an edge
        /// for the given layout orientation.
        /// </summary>
        private static int GetSpot(sbyte spotEnc, bool source) {
            // Maps the orientation encoding to a direction value, with a separate table for each
            // end. For example, encoding 1 gives 4 at a source end and 8 at a target end. Encoding
            // 0 at a source end falls to the default and gives 2.
            if (source) {
                switch (spotEnc) {
                    default:
                        return 2;
                    case 1:
                        return 4;
                    case 2:
                        return 1;
                    case 3:
                        return 8;
                }
            } else {
                switch (spotEnc) {
                    case 0:
                    default:
                        return 1;
                    case 2:
                        return 2;
                    case 1:
                        return 8;
                    case 3:
                        return 4;
                }
            }
        }

        /// <summary>
        /// Checks whether the candidate allows the side that points along the flow
        /// at the given end of an edge.
        /// </summary>
        private bool IsSpotOK(bool source, PortCandidate rsi) {
            // The orientation is cast to sbyte to select the row in GetSpot. The resulting
            // direction value is then tested on the candidate.
            return rsi.HasDirection((PortDirections)PortConstraintAssigner.GetSpot((sbyte)this.Placement, source));
        }

        /// <summary>
        /// Checks whether all candidates reached by the outgoing edges of the given node
        /// have the same direction.
        /// </summary>
        private static bool HaveSameDirection(Node node, IDataAccessor candidates) {
            // In AssignCandidates the node passed here is an edge node of the flow graph. Its
            // out-edges lead to that end's candidate nodes and to the sink, and the sink has no
            // candidate, so it is skipped. Directions are compared for exact equality. With no
            // candidates at all the result is true.
            PortCandidate previous = null;
            for (IEdgeCursor nodeEdges = node.CreateOutEdgeCursor(); nodeEdges.Ok; nodeEdges.Next()) {
                PortCandidate current = (PortCandidate)candidates.Get(nodeEdges.Edge.Target);
                if (current != null) {
                    if (previous != null && previous.Direction != current.Direction) {
                        return false;
                    }
                    previous = current;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks whether the outgoing edges of the given node reach more than one
        /// candidate whose oriented direction lies in the given mask.
        /// </summary>
        private bool HasAlternativeCandidates(Node node, IDataAccessor candidates, int eligibleSides) {
            // The set holds each candidate once, so two flow edges to the same candidate count as
            // one. Only candidates whose oriented direction shares a bit with eligibleSides are
            // collected.
            ISet others = new NodeSet(8);
            for (IEdgeCursor nodeEdges = node.CreateOutEdgeCursor(); nodeEdges.Ok; nodeEdges.Next()) {
                PortCandidate current = (PortCandidate)candidates.Get(nodeEdges.Edge.Target);
                if (current != null) {
                    int mask = (int)current.GetOrientedDirection(this.Placement);
                    if ((eligibleSides & mask) != 0) {
                        others.Add(current);
                    }
                    // Returns as soon as a second distinct qualifying candidate appears, without
                    // scanning the rest.
                    if (others.Count > 1) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if the candidate is restricted to exactly one side.
        /// </summary>
        private static bool IsSingleDirection(PortCandidate rsi) {
            // Exact comparison, so a combined direction such as North plus South gives false and
            // the candidate is treated as flexible.
            PortDirections rsiDir = rsi.Direction;
            return rsiDir == PortDirections.East || rsiDir == PortDirections.West || rsiDir == PortDirections.North || rsiDir == PortDirections.South;
        }

        /// <summary>
        /// Determines the cost of using the given candidate for an edge end.
        /// </summary>
        private double WeightFor(PortCandidate rsi, bool source, bool reversed, bool sameLayer, bool upperSameLayer) {
            // Fixed candidates start 0.5 dearer than free ones, so free candidates win ties in the
            // flow. For example, a fixed candidate on a normal edge that allows the flow spot
            // costs 0.5, and the same candidate missing the spot costs 1.5.
            double len = (rsi.Fixed ? 0.5 : 0.0);
            if (sameLayer) {
                // Same-layer ends prefer the spot of the end opposite to upperSameLayer. For
                // example, a fixed candidate with upperSameLayer false that allows the source spot
                // costs 0.5 + 2 = 2.5. If it only allows the target spot, it costs 0.5 + 4 = 4.5.
                if (this.IsSpotOK(!upperSameLayer, rsi)) {
                    return len + 2;
                } else if (this.IsSpotOK(upperSameLayer, rsi)) {
                    return len + 4;
                }
                return len;
            }
            // candidates that only point against the flow produce backloops
            if (this.HasNoTarget(source, rsi)) {
                // With the default BackloopPenalty of 1, a free candidate costs 5 + 6 = 11 on a
                // normal edge and 3 + 6 = 9 on a reversed one. Reversed edges are therefore
                // charged less for the same backloop.
                return len + (reversed ? 3 : 5) + 6 * this.BackloopPenalty;
            }
            // The candidate avoids a backloop but misses the preferred spot, which costs one unit
            // more than hitting it.
            if (!this.IsSpotOK(source, rsi)) {
                return len + 1;
            }
            return len;
        }

        /// <summary>
        /// Checks whether the candidate fits the side and, for strong constraints,
        /// the location of the given port constraint.
        /// </summary>
        private bool MatchesConstraint(PortCandidate rsi, PortConstraint tpc, Point2D center) {
            // An AtAnySide constraint skips the side test. Otherwise the candidate's oriented
            // direction is compared numerically with the side value.
            if (!tpc.AtAnySide && (int)rsi.GetOrientedDirection(this.Placement) != (int)tpc.Side) {
                return false;
            }
            if (!tpc.Strong) {
                return true;
            }
            // Strong constraints also require the mirrored location to stay within
            // FEASIBLE_TREE_THRESHOLD of the center, checked separately for each coordinate.
            return rsi.GetMirroredX(this.Placement, this.Ordering) - center.X < FEASIBLE_TREE_THRESHOLD
                && rsi.GetMirroredY(this.Placement, this.Ordering) - center.Y < FEASIBLE_TREE_THRESHOLD;
        }

        /// <summary>
        /// Chooses candidates for the edges of the given node by a minimum cost flow and
        /// assigns the resulting port constraints.
        /// </summary>
        private void AssignCandidates(Node node, LayoutGraph graph, IItemDataProvider ldp, ILayeredItemFactory itemFactory) {
            // The flow graph has a source and a sink. Each edge end gets a node fed from the
            // source with capacity 1. That node links to the sink through the fallback edge and to
            // its candidate nodes at WeightFor cost. Each candidate node links to the sink at a
            // cost derived from the candidate's own cost. Capacities and costs live in hashed maps
            // keyed by these flow edges.
            Graph feasibleTreeGraph = new Graph();
            Node sourceNode = feasibleTreeGraph.CreateNode();
            Node targetNode = feasibleTreeGraph.CreateNode();
            IEdgeMap capacity = MapFactory.CreateHashedEdgeMap();
            IEdgeMap cost = MapFactory.CreateHashedEdgeMap();
            INodeMap candidates = MapFactory.CreateHashedNodeMap();
            IDataAccessor candidateSets = graph.GetDataProvider(PortCandidateSet.NodeDpKey);
            NodeList sharedNodes = new NodeList();

            // candidates shared by all edges of the node
            if (candidateSets != null && candidateSets.Get(node) != null) {
                PortCandidateSet candidateSet = (PortCandidateSet)candidateSets.Get(node);
                for (IIterator it = candidateSet.Entries; it.HasNext; ) {
                    PortCandidateSet.IPortCandidateEntry entry = (PortCandidateSet.IPortCandidateEntry)it.Next();
                    Node entryNode = feasibleTreeGraph.CreateNode();
                    candidates.Set(entryNode, entry.PortCandidate);
                    sharedNodes.Add(entryNode);
                    Edge sinkEdge = feasibleTreeGraph.CreateEdge(entryNode, targetNode);
                    capacity.SetInt(sinkEdge, entry.Connections);
                    // The sink cost is 6 × (1 + Cost), capped at 1000. For example, a candidate
                    // cost of 0 gives 6, and a cost of 200 gives 1206, which is capped to 1000.
                    cost.SetDouble(sinkEdge, Math.Min(PATTERN_DISTANCE_COST_CROSSINGS, 6 * (1 + entry.PortCandidate.Cost)));
                }
            }

            IEdgeMap edgeNodes = MapFactory.CreateHashedEdgeMap();
            for (IEdgeCursor incidentEdges = node.CreateEdgeCursor(); incidentEdges.Ok; incidentEdges.Next()) {
                Edge edge = incidentEdges.Edge;
                IEdgeData edgeInfos = ldp.GetEdgeData(edge);
                bool isReversed = IsReversed(edge, ldp);
                // Decides which candidate list of the edge applies: the source list when this node
                // is the edge's source, otherwise the target list.
                bool isSourceNode = edge.Source.Equals(node);
                bool isSameLayerEdge = IsSameLayerEdge(edge, ldp);
                bool sameLayerEdgeIsFallbackUpper = ldp.GetEdgeData(edge).FallbackUpperSameLayerEdge;
                ICollection edgeCandidates = isSourceNode ? edgeInfos.SourceCandidates : edgeInfos.TargetCandidates;
                bool hasOwnCandidates = edgeCandidates != null && !edgeCandidates.Empty;
                // Ends with neither own candidates nor shared ones get no edge node. They are
                // skipped when the flow is read back and add nothing to the recorded collection.
                if (!hasOwnCandidates && sharedNodes.Empty) {
                    continue;
                }

                Node edgeNode = feasibleTreeGraph.CreateNode();
                edgeNodes.Set(edge, edgeNode);
                // Every edge end sends exactly one unit of flow, so it ends up with either one
                // candidate or the fallback.
                Edge flowEdge = feasibleTreeGraph.CreateEdge(sourceNode, edgeNode);
                capacity.SetInt(flowEdge, 1);
                cost.SetDouble(flowEdge, 0);
                // fallback if no candidate can be used
                flowEdge = feasibleTreeGraph.CreateEdge(edgeNode, targetNode);
                capacity.SetInt(flowEdge, 1);
                cost.SetDouble(flowEdge, PATTERN_SYMETRY_COST_CROSSINGS);

                // ownNodes is rebuilt for each edge, so every edge end gets its own candidate
                // nodes. Repeats of the same instance within one list share a node through the
                // reference-based key.
                DataMap ownNodes = new HashMapping();
                if (hasOwnCandidates) {
                    for (IIterator it = edgeCandidates.GetIterator(); it.HasNext; ) {
                        PortCandidate candidate = (PortCandidate)it.Next();
                        Node candidateNode = (Node)ownNodes.Get(PortCandidateKey.Create(candidate));
                        if (candidateNode == null) {
                            candidateNode = feasibleTreeGraph.CreateNode();
                            ownNodes.Put(PortCandidateKey.Create(candidate), candidateNode);
                            candidates.Set(candidateNode, candidate);
                            flowEdge = feasibleTreeGraph.CreateEdge(candidateNode, targetNode);
                            // Own candidates have unlimited sink capacity, so any number of this
                            // edge's options may reach them; only the per-end capacity of 1 limits
                            // use.
                            capacity.SetInt(flowEdge, int.MaxValue);
                            cost.SetDouble(flowEdge, Math.Min(PATTERN_DISTANCE_COST_CROSSINGS, 6 * (1 + candidate.Cost)));
                        }
                        flowEdge = feasibleTreeGraph.CreateEdge(edgeNode, candidateNode);
                        capacity.SetInt(flowEdge, 1);
                        cost.SetDouble(flowEdge, Math.Min(PATTERN_DISTANCE_COST_CROSSINGS, WeightFor(candidate, isSourceNode, isReversed, isSameLayerEdge, sameLayerEdgeIsFallbackUpper)));
                    }
                }

                if (!sharedNodes.Empty) {
                    for (INodeCursor candidateNodes = sharedNodes.Nodes(); candidateNodes.Ok; candidateNodes.Next()) {
                        Node sharedNode = candidateNodes.Node;
                        PortCandidate candidate = (PortCandidate)candidates.Get(sharedNode);
                        Node ownNode = (Node)ownNodes.Get(PortCandidateKey.Create(candidate));
                        // When the end has own candidates, a shared entry is offered only if that
                        // same instance is in its own list. Ends without own candidates are
                        // offered every shared entry.
                        if (hasOwnCandidates && ownNode == null) {
                            continue;
                        }
                        flowEdge = feasibleTreeGraph.CreateEdge(edgeNode, sharedNode);
                        capacity.SetInt(flowEdge, 1);
                        cost.SetDouble(flowEdge, Math.Min(PATTERN_DISTANCE_COST_CROSSINGS, WeightFor(candidate, isSourceNode, isReversed, isSameLayerEdge, sameLayerEdgeIsFallbackUpper)));
                        // Removing the own duplicate also removes its flow edges. The end can then
                        // reach that candidate only through the shared node, whose sink capacity
                        // enforces Connections.
                        if (ownNode != null && feasibleTreeGraph.Contains(ownNode)) {
                            feasibleTreeGraph.RemoveNode(ownNode);
                        }
                    }
                }
            }

            IEdgeMap flow = MapFactory.CreateHashedEdgeMap();
            // The solver receives both capacities and costs. The amounts it chooses are written
            // into flow, one integer per flow edge.
            FlowAlgorithms.FindFeasibleFlowBetween(feasibleTreeGraph, sourceNode, targetNode, capacity, cost, flow, null);

            bool complete = true;
            ICollection assigned = new ObjectList();
            // Visits the node's edges again in the same cursor order, so each edge is matched with
            // the edge node created for it above.
            for (IEdgeCursor incidentEdges = node.CreateEdgeCursor(); incidentEdges.Ok; incidentEdges.Next()) {
                Edge edge = incidentEdges.Edge;
                Node edgeNode = (Node)edgeNodes.Get(edge);
                if (edgeNode == null) {
                    continue;
                }
                bool isSourceNode = edge.Source.Equals(node);
                for (IEdgeCursor usedEdges = edgeNode.CreateOutEdgeCursor(); usedEdges.Ok; usedEdges.Next()) {
                    // Edges that carry no flow are not chosen and are passed over.
                    if (flow.GetInt(usedEdges.Edge) <= 0) {
                        continue;
                    }
                    // A used edge at or above the fallback cost means the end got no candidate.
                    // Only this end's scan stops; the remaining edges are still read and their
                    // candidates still collected.
                    if (!(cost.GetDouble(usedEdges.Edge) < PATTERN_SYMETRY_COST_CROSSINGS)) {
                        complete = false;
                        break;
                    }
                    // Reads the candidate from the flow node; for a shared node this is the
                    // entry's candidate.
                    PortCandidate candidate = (PortCandidate)candidates.Get(usedEdges.Edge.Target);
                    assigned.Add(candidate);
                    // A constraint is written only when the candidate would produce a backloop,
                    // when it is single-direction and all options of this end share its direction,
                    // or when a same-layer edge uses a layer-facing side. Other ends keep whatever
                    // constraint they already had.
                    if (this.HasNoTarget(isSourceNode, candidate)
                        || (IsSingleDirection(candidate) && HaveSameDirection(edgeNode, candidates))
                        || (IsSameLayerEdge(edge, ldp) && this.AllowsLayerSide(candidate))) {
                        // Strong means the candidate is fixed and no other option of this end
                        // overlaps its side. Only then is the exact point written and a _FX
                        // constraint chosen.
                        bool strong = candidate.Fixed
                            && !this.HasAlternativeCandidates(edgeNode, candidates, (int)candidate.GetOrientedDirection(this.Placement));
                        if (strong) {
                            Point2D point = new Point2D(candidate.GetMirroredX(this.Placement, this.Ordering), candidate.GetMirroredY(this.Placement, this.Ordering));
                            if (isSourceNode) {
                                graph.SetSourcePoint(edge, point);
                            } else {
                                graph.SetTargetPoint(edge, point);
                            }
                        }
                        itemFactory.SetPortConstraint(edge, isSourceNode, this.GetConstraint(candidate, isSourceNode, strong));
                    }
                    // Each end carries one unit, so after the first used edge nothing else can
                    // carry flow.
                    break;
                }
            }
            // Stores null whenever any end fell back. OrderNode then skips the assigned-candidate
            // route for this node.
            assignedCandidates.Set(node, complete ? assigned : null);
        }

        public override void PlaceItems(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory) {
            // A fresh map on every call means OrderNode only sees results of the latest placement.
            assignedCandidates = MapFactory.CreateHashedNodeMap();
            for (INodeCursor nodes = graph.CreateNodeCursor(); nodes.Ok; nodes.Next()) {
                this.AssignCandidates(nodes.Node, graph, ldp, itemFactory);
            }
        }

        /// <summary>
        /// Checks whether the given constraint is one of the predefined side constraints of this class.
        /// </summary>
        internal static bool IsPredefinedConstraint(PortConstraint constraint) {
            if (constraint == null) {
                return false;
            }
            // Only the eight static instances pass. An equal but separately created constraint
            // does not.
            return ReferenceEquals(constraint, NORTH_FX) || ReferenceEquals(constraint, SOUTH)
                || ReferenceEquals(constraint, SOUTH_FX) || ReferenceEquals(constraint, NORTH)
                || ReferenceEquals(constraint, WEST_FX) || ReferenceEquals(constraint, WEST)
                || ReferenceEquals(constraint, EAST_FX) || ReferenceEquals(constraint, EAST);
        }

        protected virtual IDataAccessor GetNodeDpMap(LayoutGraph graph) {
            // OptimizeCandidates reads candidate sets through this method, so an override changes
            // what it sees. AssignCandidates reads the provider with the same key directly.
            return graph.GetDataProvider(PortCandidateSet.NodeDpKey);
        }

        private static PortCandidateSet.IPortCandidateIterator CreateCandidateIterator(IDataAccessor candidateSets, Node node) {
            // A null result tells OptimizeCandidates to skip the phase that asks the set's
            // iterator for candidates.
            if (candidateSets == null) {
                return null;
            }
            PortCandidateSet candidateSet = (PortCandidateSet)candidateSets.Get(node);
            if (candidateSet == null) {
                return null;
            }
            return candidateSet.CreateIterator();
        }

        protected override void OrderNode(Node node, System.Collections.IComparer inEdgeOrder, System.Collections.IComparer outEdgeOrder, LayoutGraph graph, IItemDataProvider ldp, ILayeredItemFactory itemFactory) {
            // Nodes without edges have nothing to assign.
            if (node.Degree == 0) {
                return;
            }
            int candidateCount = 0;
            int surplus = 0;
            // candidateCount totals the list sizes over all edge ends. surplus counts entries
            // beyond the first in each list. For example, lists of sizes 3, 1 and 0 give
            // candidateCount 4 and surplus 2.
            for (IEdgeCursor edges = node.CreateEdgeCursor(); edges.Ok; edges.Next()) {
                Edge edge = edges.Edge;
                ICollection edgeCandidates = edge.Target.Equals(node)
                    ? ldp.GetEdgeData(edge).TargetCandidates
                    : ldp.GetEdgeData(edge).SourceCandidates;
                if (edgeCandidates != null) {
                    int count = edgeCandidates.Count;
                    candidateCount += count;
                    if (count > 1) {
                        surplus += count - 1;
                    }
                }
            }

            // In-edges keep the ascending order of inEdgeOrder, while out-edges are sorted and
            // then reversed. The placement loops below walk both arrays from index 0.
            Edge[] inEdges = new EdgeList(node.CreateInEdgeCursor()).ToEdgeArray();
            SortHelper.Sort(inEdges, inEdgeOrder);
            EdgeList outEdgeList = new EdgeList(node.CreateOutEdgeCursor());
            outEdgeList.Sort(outEdgeOrder);
            outEdgeList.Reverse();
            Edge[] outEdges = outEdgeList.ToEdgeArray();

            // Taken only when no edge end has its own list and PlaceItems recorded a complete
            // assignment for this node.
            if (candidateCount == 0 && assignedCandidates != null && assignedCandidates.Get(node) != null) {
                ICollection assigned = (ICollection)assignedCandidates.Get(node);
                // A count that differs from the degree means some ends were skipped in
                // AssignCandidates, so this node gets no ordering here.
                if (assigned.Count != node.Degree) {
                    return;
                }
                // distribute the chosen candidates to the four sides
                ObjectList[] sides = new ObjectList[4];
                for (int i = 0; i < 4; i++) {
                    sides[i] = new ObjectList();
                }
                DoublyLinkedList flexible = new DoublyLinkedList();
                for (IIterator it = assigned.GetIterator(); it.HasNext; ) {
                    PortCandidate candidate = (PortCandidate)it.Next();
                    if (IsSingleDirection(candidate)) {
                        sides[this.GetSideCost(1, 2, 1, 4, 8, 2, candidate)].Add(candidate);
                    } else {
                        flexible.Add(candidate);
                    }
                }
                // These counts record how many west and east candidates remain for out-edges after
                // the in-edges have borrowed what they lack.
                int westCount = sides[3].Count;
                int eastCount = sides[1].Count;
                // Without enough non-south candidates for the in-edges, nothing is ordered.
                if (sides[2].Count > outEdges.Length) {
                    return;
                }
                // Worked example: 3 in-edges, one candidate in list 0, no flexible ones, 2 west
                // and 1 east gives missing = 2. First pass: 2 <= 1 is false, so west drops to 1.
                // Second pass: 1 <= 1, so east drops to 0. The in-edges then take one west, one
                // from list 0 and one east.
                int missing = inEdges.Length - sides[0].Count;
                while (missing > 0) {
                    if (!flexible.Empty) {
                        sides[0].Add(flexible.Pop());
                    } else if (westCount <= eastCount) {
                        eastCount--;
                    } else {
                        westCount--;
                    }
                    missing--;
                }
                if (!flexible.Empty) {
                    // Flexible candidates the in-edges did not need go to list 2, which feeds the
                    // out-edges.
                    sides[2].AddAll(flexible);
                }
                for (int side = 0; side < sides.Length; side++) {
                    // Each list is sorted with its own side index, so fixed candidates come first,
                    // ordered along that side, and flexible ones follow.
                    ListSorter.Sort(sides[side], new CandidateComparer(this, side));
                }

                // In-edges take the borrowed tail of the west list, starting at westCount, then
                // list 0, then east candidates from the front until every in-edge has one.
                int inIndex = 0;
                for (int i = westCount; i < sides[3].Count; i++) {
                    this.ApplyCandidate(graph, inEdges[inIndex++], (PortCandidate)sides[3].Get(i), false, itemFactory);
                }
                for (IIterator it = sides[0].GetIterator(); it.HasNext; ) {
                    this.ApplyCandidate(graph, inEdges[inIndex++], (PortCandidate)it.Next(), false, itemFactory);
                }
                int eastIndex = 0;
                while (inIndex < inEdges.Length) {
                    this.ApplyCandidate(graph, inEdges[inIndex++], (PortCandidate)sides[1].Get(eastIndex++), false, itemFactory);
                }
                // Out-edges take the east candidates the in-edges left over, then list 2, then the
                // west list from its start. The last loop also stops when the out-edges run out.
                int outIndex = 0;
                for (int i = eastIndex; i < sides[1].Count; i++) {
                    this.ApplyCandidate(graph, outEdges[outIndex++], (PortCandidate)sides[1].Get(i), true, itemFactory);
                }
                for (IIterator it = sides[2].GetIterator(); it.HasNext; ) {
                    this.ApplyCandidate(graph, outEdges[outIndex++], (PortCandidate)it.Next(), true, itemFactory);
                }
                for (IIterator it = sides[3].GetIterator(); it.HasNext && outIndex < outEdges.Length; ) {
                    this.ApplyCandidate(graph, outEdges[outIndex++], (PortCandidate)it.Next(), true, itemFactory);
                }
                return;
            }

            // Taken when some end has more than one candidate or some end has no list at all,
            // because a fixed pairing is then not possible.
            if (surplus > 0 || candidateCount != node.Degree) {
                this.OptimizeCandidates(node, inEdges, outEdges, graph, ldp, itemFactory);
                return;
            }

            // each edge end has exactly one candidate
            if (candidateCount > 0) {
                for (int i = 0; i < inEdges.Length; i++) {
                    Edge edge = inEdges[i];
                    // With every list holding exactly one element, the first element is that end's
                    // candidate.
                    ObjectList targetCandidates = (ObjectList)ldp.GetEdgeData(edge).TargetCandidates;
                    if (targetCandidates != null && targetCandidates.Count > 0) {
                        this.ApplyCandidate(graph, edge, (PortCandidate)targetCandidates.Get(0), false, itemFactory);
                    }
                }
                for (int i = 0; i < outEdges.Length; i++) {
                    Edge edge = outEdges[i];
                    ObjectList sourceCandidates = (ObjectList)ldp.GetEdgeData(edge).SourceCandidates;
                    if (sourceCandidates != null && sourceCandidates.Count > 0) {
                        this.ApplyCandidate(graph, edge, (PortCandidate)sourceCandidates.Get(0), true, itemFactory);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a bipartite graph of candidates and edge ends, chooses a cheap initial
        /// assignment and improves it before applying it.
        /// </summary>
        private void OptimizeCandidates(Node node, Edge[] inEdges, Edge[] outEdges, LayoutGraph graph, IItemDataProvider ldp, ILayeredItemFactory itemFactory) {
            // Candidate nodes are created first and edge nodes later, so usage can be sized to
            // cover just the candidate nodes. Option edges run from a candidate node to an edge
            // node. The edges array lists the sorted in-edges before the sorted out-edges, and
            // every per-edge array below uses that index.
            Graph assignmentGraph = new Graph();
            Edge[] edges = new Edge[inEdges.Length + outEdges.Length];
            Array.Copy(inEdges, 0, edges, 0, inEdges.Length);
            Array.Copy(outEdges, 0, edges, inEdges.Length, outEdges.Length);
            // The variable names swap relative to the parameter: targetMask comes from the
            // atTarget=true branch and sourceMask from the false branch, which matches how they
            // are applied below.
            int targetMask = this.GetAllowedMask(true);
            int sourceMask = this.GetAllowedMask(false);
            IEdgeMap costs = assignmentGraph.CreateEdgeMap();
            Edge[] assignment = new Edge[edges.Length];
            INodeMap nodeItems = assignmentGraph.CreateNodeMap();
            DataMap keyToNode = new HashMapping();
            IList entries = new ObjectList();
            IList candidateNodes = new ObjectList();

            IDataAccessor candidateSets = this.GetNodeDpMap(graph);
            if (candidateSets != null) {
                PortCandidateSet candidateSet = (PortCandidateSet)candidateSets.Get(node);
                if (candidateSet != null) {
                    // Every shared entry becomes a node whose item is the entry itself, so its
                    // Connections later becomes the node's capacity. Repeated instances are
                    // skipped through the reference key.
                    for (IIterator it = candidateSet.Entries; it.HasNext; ) {
                        PortCandidateSet.IPortCandidateEntry entry = (PortCandidateSet.IPortCandidateEntry)it.Next();
                        if (keyToNode.Get(PortCandidateKey.Create(entry.PortCandidate)) != null) {
                            continue;
                        }
                        Node entryNode = assignmentGraph.CreateNode();
                        keyToNode.Put(PortCandidateKey.Create(entry.PortCandidate), entryNode);
                        nodeItems.Set(entryNode, entry);
                        candidateNodes.Add(entryNode);
                        entries.Add(entry);
                    }
                }
            }

            PortCandidateSet.IPortCandidateIterator candidateIterator = CreateCandidateIterator(candidateSets, node);
            if (candidateIterator != null) {
                EdgeList sortedEdges = new EdgeList(edges);
                // Ends with a predefined side constraint at this node are sorted to the front, so
                // they ask the iterator for a candidate before the others do.
                sortedEdges.Sort(new EdgeSideComparer(node, ldp));
                for (IEdgeCursor ec = sortedEdges.Edges(); ec.Ok; ec.Next()) {
                    Edge edge = ec.Edge;
                    bool atTarget = edge.Target.Equals(node);
                    IEdgeData edgeData = ldp.GetEdgeData(edge);
                    ICollection edgeCandidates = atTarget ? edgeData.TargetCandidates : edgeData.SourceCandidates;
                    if (edgeCandidates == null || edgeCandidates.Empty) {
                        continue;
                    }
                    int direction;
                    // An end with a predefined constraint is searched only in the direction for
                    // that side. Other ends use the general mask for their end of the edge.
                    if (atTarget && IsPredefinedConstraint(edgeData.Tpc)) {
                        direction = this.GetDirectionForSide((int)edgeData.Tpc.Side);
                    } else if (!atTarget && IsPredefinedConstraint(edgeData.Spc)) {
                        direction = this.GetDirectionForSide((int)edgeData.Spc.Side);
                    } else {
                        direction = atTarget ? targetMask : sourceMask;
                    }
                    // The iterator's suggestion is added like a shared entry, so it also lands in
                    // entries and counts in HasMatchingEntry and in the entry fallback below.
                    PortCandidateSet.IPortCandidateEntry next = candidateIterator.NextCandidate(edge, !atTarget, direction);
                    if (keyToNode.Get(PortCandidateKey.Create(next.PortCandidate)) != null) {
                        continue;
                    }
                    Node entryNode = assignmentGraph.CreateNode();
                    keyToNode.Put(PortCandidateKey.Create(next.PortCandidate), entryNode);
                    nodeItems.Set(entryNode, next);
                    candidateNodes.Add(entryNode);
                    entries.Add(next);
                }
            }

            // Adds a node for every own candidate that allows the end's direction. matching counts
            // these matches even when the node already exists.
            for (int i = 0; i < edges.Length; i++) {
                Edge edge = edges[i];
                bool atTarget = edge.Target.Equals(node);
                IEdgeData edgeData = ldp.GetEdgeData(edge);
                int direction;
                if (atTarget && IsPredefinedConstraint(edgeData.Tpc)) {
                    direction = this.GetDirectionForSide((int)edgeData.Tpc.Side);
                } else if (!atTarget && IsPredefinedConstraint(edgeData.Spc)) {
                    direction = this.GetDirectionForSide((int)edgeData.Spc.Side);
                } else {
                    direction = atTarget ? targetMask : sourceMask;
                }
                ICollection edgeCandidates = atTarget ? edgeData.TargetCandidates : edgeData.SourceCandidates;
                int matching = 0;
                if (edgeCandidates != null && edgeCandidates.Count > 0) {
                    for (IIterator it = edgeCandidates.GetIterator(); it.HasNext; ) {
                        PortCandidate candidate = (PortCandidate)it.Next();
                        if (!candidate.HasDirection((PortDirections)direction)) {
                            continue;
                        }
                        matching++;
                        if (keyToNode.Get(PortCandidateKey.Create(candidate)) != null) {
                            continue;
                        }
                        Node candidateNode = assignmentGraph.CreateNode();
                        keyToNode.Put(PortCandidateKey.Create(candidate), candidateNode);
                        nodeItems.Set(candidateNode, candidate);
                        candidateNodes.Add(candidateNode);
                    }
                }
                // A placeholder is only needed when the edge has no matching own candidate and no
                // shared entry of the node allows the direction. Its self-loop is reattached to the
                // edge node later.
                if (matching == 0 && !HasMatchingEntry(entries, direction)) {
                    // no candidate at all: use a free candidate as placeholder
                    Node dummyNode = assignmentGraph.CreateNode();
                    PortCandidate dummy = PortCandidate.Create((PortDirections)(atTarget ? targetMask : sourceMask));
                    keyToNode.Put(PortCandidateKey.Create(dummy), dummyNode);
                    nodeItems.Set(dummyNode, dummy);
                    candidateNodes.Add(dummyNode);
                    // The self-loop is a temporary option edge costing 0, since the edge node does
                    // not exist yet; the entry fallback loop reattaches it to the edge node.
                    Edge dummyEdge = assignmentGraph.CreateEdge(dummyNode, dummyNode);
                    costs.SetDouble(dummyEdge, 0);
                    assignment[i] = dummyEdge;
                }
            }

            // The position in this sorted order becomes each candidate's index, and ComputeCost
            // compares those indices to detect crossings.
            ListSorter.Sort(candidateNodes, new NodeCandidateComparer(this, nodeItems));
            Node[] sortedCandidateNodes = new Node[candidateNodes.Count];
            candidateNodes.ToArray(sortedCandidateNodes);
            Node[] edgeNodes = new Node[edges.Length];
            // Sized before any edge node exists, so exactly the candidate nodes, which are the
            // only option sources, fall inside it.
            int[] usage = new int[assignmentGraph.N];
            double initialCost = 0;
            Edge[][] options = new Edge[edges.Length][];

            for (int i = 0; i < edges.Length; i++) {
                Edge edge = edges[i];
                bool atTarget = edge.Target.Equals(node);
                IEdgeData edgeData = ldp.GetEdgeData(edge);
                int direction;
                if (atTarget && IsPredefinedConstraint(edgeData.Tpc)) {
                    direction = this.GetDirectionForSide((int)edgeData.Tpc.Side);
                } else if (!atTarget && IsPredefinedConstraint(edgeData.Spc)) {
                    direction = this.GetDirectionForSide((int)edgeData.Spc.Side);
                } else {
                    direction = atTarget ? targetMask : sourceMask;
                }
                Node edgeNode = assignmentGraph.CreateNode();
                edgeNodes[i] = edgeNode;
                // The initial choice for each end is its cheapest matching option, and usage
                // counts each choice against its candidate node.
                double bestCost = double.MaxValue;
                ICollection edgeCandidates = atTarget ? edgeData.TargetCandidates : edgeData.SourceCandidates;
                bool found = false;
                if (edgeCandidates != null && edgeCandidates.Count > 0) {
                    for (IIterator it = edgeCandidates.GetIterator(); it.HasNext; ) {
                        PortCandidate candidate = (PortCandidate)it.Next();
                        if (!candidate.HasDirection((PortDirections)direction)) {
                            continue;
                        }
                        found = true;
                        Node candidateNode = (Node)keyToNode.Get(PortCandidateKey.Create(candidate));
                        Edge optionEdge = assignmentGraph.CreateEdge(candidateNode, edgeNode);
                        double optionCost = candidate.Cost;
                        costs.SetDouble(optionEdge, optionCost);
                        // A strict comparison keeps the first of several equally cheap options.
                        if (optionCost < bestCost) {
                            if (assignment[i] != null) {
                                usage[assignment[i].Source.Index]--;
                            }
                            assignment[i] = optionEdge;
                            bestCost = optionCost;
                            usage[candidateNode.Index]++;
                        }
                    }
                }
                if (!found) {
                    // Shared and iterator entries are tried only when no own candidate matched the
                    // direction.
                    for (int j = 0; j < entries.Count; j++) {
                        PortCandidate candidate = ((PortCandidateSet.IPortCandidateEntry)entries.Get(j)).PortCandidate;
                        if (!candidate.HasDirection((PortDirections)direction)) {
                            continue;
                        }
                        found = true;
                        Node candidateNode = (Node)keyToNode.Get(PortCandidateKey.Create(candidate));
                        Edge optionEdge = assignmentGraph.CreateEdge(candidateNode, edgeNode);
                        double optionCost = candidate.Cost;
                        costs.SetDouble(optionEdge, optionCost);
                        if (optionCost < bestCost) {
                            if (assignment[i] != null) {
                                usage[assignment[i].Source.Index]--;
                            }
                            assignment[i] = optionEdge;
                            bestCost = optionCost;
                            usage[candidateNode.Index]++;
                        }
                    }
                    if (!found) {
                        // Only here is assignment[i] already set, by the placeholder step above.
                        // That step runs exactly when no own candidate matched and no entry
                        // matches, so no option could be found either.
                        Node dummyNode = assignment[i].Source;
                        Edge dummyEdge = assignment[i];
                        assignmentGraph.ChangeEdge(dummyEdge, dummyNode, edgeNode);
                        costs.SetDouble(dummyEdge, 0);
                        bestCost = 0;
                        // The placeholder is this end's only option and is used exactly once.
                        usage[dummyNode.Index] = 1;
                    }
                }
                // Every in-edge of the edge node is an option, including the reattached
                // placeholder, and MutateAssignment picks among them.
                options[i] = new Edge[edgeNode.InDegree];
                Edge option = edgeNode.FirstInEdge;
                for (int k = 0; k < options[i].Length; k++) {
                    options[i][k] = option;
                    option = option.NextInEdge;
                }
                // initialCost sums the cheapest option of every end. No assignment can have a
                // lower option sum, so with non-negative penalties it is a lower bound on
                // ComputeCost and lets Anneal stop early.
                initialCost += bestCost;
            }

            INodeMap nodeCandidates = MapFactory.CreateNodeMap(new object[assignmentGraph.NodeCount]);
            INodeMap capacities = MapFactory.CreateNodeMap(new int[assignmentGraph.NodeCount]);
            INodeMap indices = MapFactory.CreateNodeMap(new int[assignmentGraph.NodeCount]);
            for (int i = 0; i < sortedCandidateNodes.Length; i++) {
                Node candidateNode = sortedCandidateNodes[i];
                object item = nodeItems.Get(candidateNode);
                if (item is PortCandidateSet.IPortCandidateEntry) {
                    PortCandidateSet.IPortCandidateEntry entry = (PortCandidateSet.IPortCandidateEntry)item;
                    nodeCandidates.Set(candidateNode, entry.PortCandidate);
                    // Shared entries are limited to Connections uses, while own candidates and
                    // placeholders get int.MaxValue and never count as over-used.
                    capacities.SetInt(candidateNode, entry.Connections);
                } else {
                    nodeCandidates.Set(candidateNode, item);
                    capacities.SetInt(candidateNode, int.MaxValue);
                }
                indices.SetInt(sortedCandidateNodes[i], i);
            }

            // Copies the costs into an array-backed map sized to the final edge count, which is
            // the map the optimizers read.
            IEdgeMap edgeCosts = MapFactory.CreateEdgeMap(new double[assignmentGraph.EdgeCount]);
            for (IEdgeCursor ec = assignmentGraph.CreateEdgeCursor(); ec.Ok; ec.Next()) {
                Edge e = ec.Edge;
                edgeCosts.SetDouble(e, costs.GetDouble(e));
            }

            // Annealing runs first, then swapping refines its result, and the final assignment is
            // applied. The two optimizers change assignment and usage in place.
            this.Anneal(node, assignmentGraph, edgeNodes, sortedCandidateNodes, edges, assignment, edgeCosts, usage, capacities, nodeCandidates, indices, initialCost, options);
            this.ImproveBySwapping(node, assignmentGraph, edgeNodes, sortedCandidateNodes, edges, assignment, edgeCosts, usage, capacities, nodeCandidates, indices);
            this.ApplyAssignment(node, edges, assignment, nodeItems, graph, itemFactory);
        }

        /// <summary>
        /// Swaps the candidates of pairs of edges as long as this lowers the cost.
        /// </summary>
        private void ImproveBySwapping(Node node, Graph assignmentGraph, Node[] edgeNodes, Node[] candidateNodes, Edge[] edges, Edge[] assignment, IDataAccessor edgeCosts, int[] usage, IDataAccessor capacities, IDataAccessor nodeCandidates, IDataAccessor indices) {
            // Starts from the cost of the current assignment, and a swap is kept only when it
            // strictly lowers that cost.
            double cost = this.ComputeCost(node, edgeNodes, candidateNodes, edges, assignment, edgeCosts, usage, capacities, nodeCandidates, indices);
            for (int i = 0; i < edgeNodes.Length; i++) {
                Node firstEdgeNode = edgeNodes[i];
                Node firstCandidate = assignment[i].GetOpposite(firstEdgeNode);
                for (int j = i; j < edgeNodes.Length; j++) {
                    Node secondEdgeNode = edgeNodes[j];
                    Node secondCandidate = assignment[j].GetOpposite(secondEdgeNode);
                    // A pair is tried only if the two chosen candidates differ and each candidate
                    // also has an option edge to the other end; j == i always fails the first
                    // test.
                    if (firstCandidate == secondCandidate
                        || !assignmentGraph.ContainsEdge(firstCandidate, secondEdgeNode)
                        || !assignmentGraph.ContainsEdge(secondCandidate, firstEdgeNode)) {
                        continue;
                    }
                    // The chosen option edges themselves trade places, so the multiset of sources,
                    // and thus usage, stays unchanged.
                    Edge swap = assignment[i];
                    assignment[i] = assignment[j];
                    assignment[j] = swap;
                    double swappedCost = this.ComputeCost(node, edgeNodes, candidateNodes, edges, assignment, edgeCosts, usage, capacities, nodeCandidates, indices);
                    if (swappedCost < cost) {
                        cost = swappedCost;
                        // After an accepted swap, edge i's candidate is the former second one, and
                        // later pairs for i are tested against it.
                        firstCandidate = secondCandidate;
                    } else {
                        assignment[j] = assignment[i];
                        assignment[i] = swap;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the direction mask that excludes the side pointing against the expected
        /// direction at the given end of an edge.
        /// </summary>
        private int GetAllowedMask(bool atTarget) {
            // The masks are fixed values per orientation and end. TopToBottom and any unlisted
            // orientation take the default branch.
            if (atTarget) {
                switch (this.Placement) {
                    case LayoutOrientation.RightToLeft:
                        return 231;
                    case LayoutOrientation.LeftToRight:
                        return 235;
                    case LayoutOrientation.BottomToTop:
                        return 238;
                    default:
                        return 237;
                }
            }
            switch (this.Placement) {
                case LayoutOrientation.BottomToTop:
                    return 221;
                case LayoutOrientation.LeftToRight:
                    return 215;
                case LayoutOrientation.RightToLeft:
                    return 219;
                default:
                    return 222;
            }
        }

        /// <summary>
        /// Converts the side of a port constraint into the candidate direction for the
        /// current layout orientation.
        /// </summary>
        private int GetDirectionForSide(int side) {
            // For TopToBottom the side value is returned unchanged. The other orientations permute
            // the four values 1, 2, 4 and 8, for example LeftToRight maps 1 to 8 and 4 to 1. Any
            // other value gives 255.
            switch (this.Placement) {
                case LayoutOrientation.TopToBottom:
                    return side;
                case LayoutOrientation.BottomToTop:
                    switch (side) {
                        case 1:
                            return 2;
                        case 2:
                            return 1;
                        case 8:
                            return 8;
                        case 4:
                            return 4;
                        default:
                            return 255;
                    }
                case LayoutOrientation.LeftToRight:
                    switch (side) {
                        case 1:
                            return 8;
                        case 2:
                            return 4;
                        case 8:
                            return 2;
                        case 4:
                            return 1;
                        default:
                            return 255;
                    }
                default:
                    switch (side) {
                        case 1:
                            return 4;
                        case 2:
                            return 8;
                        case 8:
                            return 1;
                        case 4:
                            return 2;
                        default:
                            return 255;
                    }
            }
        }

        /// <summary>
        /// Simulated annealing that changes the candidates of single edges and keeps
        /// the best assignment found.
        /// </summary>
        private void Anneal(Node node, Graph assignmentGraph, Node[] edgeNodes, Node[] candidateNodes, Edge[] edges, Edge[] assignment, IDataAccessor edgeCosts, int[] usage, IDataAccessor capacities, IDataAccessor nodeCandidates, IDataAccessor indices, double lowerBound, Edge[][] options) {
            // Tracks the best assignment and usage seen so far in separate copies, since accepted
            // worse moves may leave the current state worse than earlier ones.
            double cost = this.ComputeCost(node, edgeNodes, candidateNodes, edges, assignment, edgeCosts, usage, capacities, nodeCandidates, indices);
            double bestCost = cost;
            int[] bestUsage = new int[usage.Length];
            Array.Copy(usage, 0, bestUsage, 0, usage.Length);
            Edge[] bestAssignment = new Edge[assignment.Length];
            Array.Copy(assignment, 0, bestAssignment, 0, assignment.Length);
            int[] previousUsage = new int[usage.Length];
            Edge[] previousAssignment = new Edge[assignment.Length];
            // The fixed seed makes the sequence of mutations and acceptances repeat for the same
            // input.
            ExtendedRandom random = this.deterministic ? new ExtendedRandom(4242L) : new ExtendedRandom();
            // The start temperature is the assignment graph's edge count, so larger graphs accept
            // worse moves more often at first.
            double temperature = assignmentGraph.E;

            // Both loops stop once the cost reaches the lower bound. For example, 12 edges allow
            // 20 rounds of 240 steps, at most 4800 steps in all.
            for (int round = 0; round < 20 && cost > lowerBound; round++) {
                bool changed = true;
                for (int steps = 20 * assignmentGraph.E; steps > 0 && cost > lowerBound; steps--) {
                    double previousCost = cost;
                    // The snapshot is skipped after a step that changed nothing, because the
                    // stored copy still matches the current state.
                    if (changed) {
                        Array.Copy(usage, 0, previousUsage, 0, usage.Length);
                        Array.Copy(assignment, 0, previousAssignment, 0, assignment.Length);
                    }
                    changed = MutateAssignment(edgeNodes, assignment, options, usage, random);
                    if (!changed) {
                        continue;
                    }
                    cost = this.ComputeCost(node, edgeNodes, candidateNodes, edges, assignment, edgeCosts, usage, capacities, nodeCandidates, indices);
                    double delta = cost - previousCost;
                    if (delta > 0) {
                        // For example, a loss of one crossing (delta 10) at temperature 10 is
                        // rejected with probability 1 − e^(−1) ≈ 0.63. Moves that do not raise the
                        // cost are always kept.
                        double rejectProbability = 1 - Math.Exp(-delta / temperature);
                        if (random.NextDouble() < rejectProbability) {
                            Array.Copy(previousUsage, 0, usage, 0, usage.Length);
                            Array.Copy(previousAssignment, 0, assignment, 0, assignment.Length);
                            cost = previousCost;
                        }
                    }
                    if (cost < bestCost) {
                        bestCost = cost;
                        Array.Copy(usage, 0, bestUsage, 0, usage.Length);
                        Array.Copy(assignment, 0, bestAssignment, 0, assignment.Length);
                    }
                }
                // After 20 rounds the temperature has fallen to about 0.85^20 ≈ 4% of its start,
                // so late rounds rarely accept a worse move.
                temperature *= 0.85;
            }

            // Restores the best snapshot if the walk ended worse than it.
            if (cost > bestCost) {
                Array.Copy(bestUsage, 0, usage, 0, usage.Length);
                Array.Copy(bestAssignment, 0, assignment, 0, assignment.Length);
            }
        }

        /// <summary>
        /// Applies the chosen candidates to the edges of the node.
        /// </summary>
        private void ApplyAssignment(Node node, Edge[] edges, Edge[] assignment, IDataAccessor nodeItems, LayoutGraph graph, ILayeredItemFactory itemFactory) {
            for (int i = 0; i < edges.Length; i++) {
                Edge edge = edges[i];
                // The chosen option's source holds either a shared entry or a plain candidate, and
                // both are reduced to the candidate.
                object item = nodeItems.Get(assignment[i].Source);
                PortCandidate candidate;
                if (item is PortCandidateSet.IPortCandidateEntry) {
                    candidate = ((PortCandidateSet.IPortCandidateEntry)item).PortCandidate;
                } else {
                    candidate = (PortCandidate)item;
                }
                this.ApplyCandidate(graph, edge, candidate, edge.Source.Equals(node), itemFactory);
            }
        }

        /// <summary>
        /// Sets the port constraint and, for fixed candidates, the port location of an edge end.
        /// </summary>
        private void ApplyCandidate(LayoutGraph graph, Edge edge, PortCandidate candidate, bool source, ILayeredItemFactory itemFactory) {
            // A free candidate whose direction equals the end's general mask adds nothing, so
            // nothing is written for it.
            if (IsUnfixedWithMask(candidate, this.GetAllowedMask(!source))) {
                return;
            }
            // Free candidates open to any direction are also left without a constraint.
            if (!candidate.Fixed && candidate.Direction == PortDirections.Any) {
                return;
            }
            // Uses the two-argument GetConstraint, which creates a new constraint rather than
            // returning one of the static instances.
            itemFactory.SetPortConstraint(edge, source, this.GetConstraint(candidate, source));
            if (!candidate.Fixed) {
                return;
            }
            Point2D point = new Point2D(candidate.GetMirroredX(this.Placement, this.Ordering), candidate.GetMirroredY(this.Placement, this.Ordering));
            if (source) {
                graph.SetSourcePoint(edge, point);
            } else {
                graph.SetTargetPoint(edge, point);
            }
        }

        /// <summary>
        /// Computes the <see cref="PortConstraint"/> for a candidate.
        /// </summary>
        private PortConstraint GetConstraint(PortCandidate rsi, bool source) {
            // Source and target ends resolve flow-related directions differently. For example, an
            // oriented direction of 16 resolves to 2 at a source end, which is index 2 (South),
            // but to 1 at a target end, which is index 0 (North). An any direction gives South at
            // a source end and North at a target end.
            int side = source ? this.GetSideCost(1, 2, 1, 8, 4, 2, rsi) : this.GetSideCost(1, 1, 2, 8, 4, 1, rsi);
            switch (side) {
                case 1:
                    return PortConstraint.Create(SideDirection.East, rsi.Fixed);
                case 2:
                    return PortConstraint.Create(SideDirection.South, rsi.Fixed);
                case 3:
                    return PortConstraint.Create(SideDirection.West, rsi.Fixed);
                default:
                    return PortConstraint.Create(SideDirection.North, rsi.Fixed);
            }
        }

        /// <summary>
        /// Returns the predefined side constraint for a candidate.
        /// </summary>
        private PortConstraint GetConstraint(PortCandidate rsi, bool source, bool strong) {
            // Uses the same side table as the two-argument overload. The strong flag picks the _FX
            // instance.
            int side = source ? this.GetSideCost(1, 2, 1, 8, 4, 2, rsi) : this.GetSideCost(1, 1, 2, 8, 4, 1, rsi);
            switch (side) {
                case 1:
                    return strong ? EAST_FX : EAST;
                case 2:
                    return strong ? SOUTH_FX : SOUTH;
                case 3:
                    return strong ? WEST_FX : WEST;
                default:
                    return strong ? NORTH_FX : NORTH;
            }
        }

        /// <summary>
        /// Picks a random candidate for each edge end that has more than one option.
        /// </summary>
        private static bool MutateAssignment(Node[] edgeNodes, Edge[] assignment, Edge[][] options, int[] usage, ExtendedRandom random) {
            bool changed = false;
            // Every end with more than one option is redrawn in the same step, so one mutation can
            // change many ends at once.
            for (int i = 0; i < edgeNodes.Length; i++) {
                int count = options[i].Length;
                if (count <= 1) {
                    continue;
                }
                // A draw that returns the current option leaves that end and its usage unchanged.
                Edge option = options[i][random.NextInt(count)];
                Edge current = assignment[i];
                if (current == option) {
                    continue;
                }
                changed = true;
                // Moves one use from the old candidate node to the new one, so usage stays in step
                // with the assignment.
                usage[current.Source.Index]--;
                assignment[i] = option;
                usage[option.Source.Index]++;
            }
            return changed;
        }

        /// <summary>
        /// Computes the cost of an assignment from the candidate costs, the crossings
        /// between the edge ends and the over usage of candidates.
        /// </summary>
        private double ComputeCost(Node node, Node[] edgeNodes, Node[] candidateNodes, Edge[] edges, Edge[] assignment, IDataAccessor edgeCosts, int[] usage, IDataAccessor capacities, IDataAccessor nodeCandidates, IDataAccessor indices) {
            // The result sums the chosen option costs, plus crossingPenalty per counted crossing,
            // plus overUsagePenalty per use over capacity.
            int targetMask = this.GetAllowedMask(true);
            int sourceMask = this.GetAllowedMask(false);
            double total = 0;
            for (int i = 0; i < edgeNodes.Length; i++) {
                Edge chosen = assignment[i];
                total += edgeCosts.GetDouble(chosen);
                bool firstAtTarget = edges[i].Target == node;
                PortCandidate first = (PortCandidate)nodeCandidates.Get(chosen.Source);
                // An end whose free candidate equals the target mask is left out as the first
                // member of a pair.
                if (IsUnfixedWithMask(first, targetMask)) {
                    continue;
                }
                int crossings = 0;
                for (int j = i + 1; j < edgeNodes.Length; j++) {
                    bool secondAtTarget = edges[j].Target == node;
                    PortCandidate second = (PortCandidate)nodeCandidates.Get(assignment[j].Source);
                    // A second member whose free candidate equals the source mask is skipped.
                    if (IsUnfixedWithMask(second, sourceMask)) {
                        continue;
                    }
                    // order compares the sorted positions of the two chosen candidates; a positive
                    // value means the first sorts after the second.
                    int order = SortHelper.Compare(indices.GetInt(chosen.Source), indices.GetInt(assignment[j].Source));
                    // Both ends are out-edges: since the edges array is ordered, a later candidate
                    // for the earlier edge counts as a crossing. At default penalty each one adds
                    // 10.
                    if (!firstAtTarget && !secondAtTarget) {
                        if (order > 0) {
                            crossings++;
                        }
                    } else if (firstAtTarget && !secondAtTarget) {
                        // An in-edge paired with an out-edge: the rule flips when the first
                        // candidate allows West.
                        if (first.HasDirection(PortDirections.West) ? order < 0 : order > 0) {
                            crossings++;
                        }
                    } else {
                        bool firstWest = first.HasDirection(PortDirections.West);
                        bool secondWest = second.HasDirection(PortDirections.West);
                        // The remaining pairs cross when order is positive and both candidates
                        // agree on allowing West, or when order is negative and they disagree.
                        if (firstWest == secondWest ? order > 0 : order < 0) {
                            crossings++;
                        }
                    }
                }
                total += this.crossingPenalty * crossings;
            }
            for (int i = 0; i < candidateNodes.Length; i++) {
                Node candidateNode = candidateNodes[i];
                // For example, an entry with Connections 2 used 3 times adds 1 × 100 at default
                // penalty.
                int overUsage = usage[candidateNode.Index] - capacities.GetInt(candidateNode);
                if (overUsage > 0) {
                    total += overUsage * this.overUsagePenalty;
                }
            }
            return total;
        }

        private static bool HasMatchingEntry(IList entries, int direction) {
            // Returns on the first entry whose candidate allows the direction; an empty list gives
            // false.
            for (int j = 0; j < entries.Count; j++) {
                if (((PortCandidateSet.IPortCandidateEntry)entries.Get(j)).PortCandidate.HasDirection((PortDirections)direction)) {
                    return true;
                }
            }
            return false;
        }

        private static bool IsUnfixedWithMask(PortCandidate rsi, int mask) {
            // True only for a free candidate whose direction equals the mask exactly.
            return !rsi.Fixed && (int)rsi.Direction == mask;
        }

        /// <summary>
        /// Returns the clockwise side index (0 to 3) of the candidate relative to the side
        /// of the reference direction. Flow related directions are replaced by the given values.
        /// </summary>
        internal int GetSideCost(int reference, int withFlow, int againstFlow, int rightInFlow, int leftInFlow, int any, PortCandidate rsi) {
            // Every call in this file passes reference 1, which resolves to index 0, so the result
            // is the candidate's own index. With another reference, for example index 2 against a
            // candidate at index 1, the result is 1 + 4 − 2 = 3.
            int direction = ResolveDirection((int)rsi.GetOrientedDirection(this.Placement), withFlow, againstFlow, rightInFlow, leftInFlow, any);
            int side = ToSideIndex(direction);
            int referenceSide = ToSideIndex(ResolveDirection(reference, withFlow, againstFlow, rightInFlow, leftInFlow, any));
            if (side < referenceSide) {
                side += 4;
            }
            return side - referenceSide;
        }

        private static int ResolveDirection(int direction, int withFlow, int againstFlow, int rightInFlow, int leftInFlow, int any) {
            // The values 16, 32, 64, 128 and 255 are replaced by the caller's substitutes. Any
            // other value passes through unchanged.
            switch (direction) {
                case 16:
                    return withFlow;
                case 32:
                    return againstFlow;
                case 64:
                    return leftInFlow;
                case 128:
                    return rightInFlow;
                case 255:
                    return any;
                default:
                    return direction;
            }
        }

        private static int ToSideIndex(int direction) {
            // Only 4, 2 and 8 get indices 1, 2 and 3. Every other value, including unresolved
            // combinations, becomes 0.
            switch (direction) {
                case 4:
                    return 1;
                case 2:
                    return 2;
                case 8:
                    return 3;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Key that identifies a candidate by reference.
        /// </summary>
        internal class PortCandidateKey {
            /// <summary>
            /// Equality is by reference, so two distinct candidates with equal contents get
            /// separate nodes in the maps keyed by this class.
            /// </summary>
            internal readonly PortCandidate candidate;

            private PortCandidateKey(PortCandidate candidate) {
                this.candidate = candidate;
            }

            public override bool Equals(object o) {
                if (this == o) return true;
                if (o == null || GetType() != o.GetType()) return false;

                return ReferenceEquals(this.candidate, ((PortCandidateKey)o).candidate);
            }

            public override int GetHashCode() {
                // Uses the candidate's own hash code, and reference-equal candidates always share
                // it.
                return candidate.GetHashCode();
            }

            internal static PortCandidateKey Create(PortCandidate candidate) {
                return new PortCandidateKey(candidate);
            }
        }

        /// <summary>
        /// Orders edges whose end at the node has a predefined side constraint before all others.
        /// </summary>
        private class EdgeSideComparer : System.Collections.IComparer {
            private readonly Node node;
            private readonly IItemDataProvider ldp;

            internal EdgeSideComparer(Node node, IItemDataProvider ldp) {
                this.node = node;
                this.ldp = ldp;
            }

            public virtual int Compare(object o1, object o2) {
                Edge edge1 = (Edge)o1;
                IEdgeData info1 = this.ldp.GetEdgeData(edge1);
                PortConstraint pc1 = edge1.Source.Equals(this.node) ? info1.Spc : info1.Tpc;
                bool predefined1 = IsPredefinedConstraint(pc1);

                Edge edge2 = (Edge)o2;
                IEdgeData info2 = this.ldp.GetEdgeData(edge2);
                PortConstraint pc2 = edge2.Source.Equals(this.node) ? info2.Spc : info2.Tpc;
                bool predefined2 = IsPredefinedConstraint(pc2);

                // Returns 0 for any two edges in the same group, so order within each group is
                // left to the sort.
                if (predefined1 == predefined2) {
                    return 0;
                } else if (predefined1) {
                    return -1;
                }
                return 1;
            }
        }

        /// <summary>
        /// Orders fixed candidates before flexible ones; fixed candidates on the same side
        /// are ordered by their location along that side.
        /// </summary>
        internal class CandidateComparer : System.Collections.IComparer {
            private readonly int side;
            private readonly PortConstraintAssigner assigner;

            internal CandidateComparer(PortConstraintAssigner assigner, int side) {
                this.assigner = assigner;
                this.side = side;
            }

            public virtual int Compare(object o1, object o2) {
                return CompareCandidates((PortCandidate)o1, (PortCandidate)o2, side);
            }

            internal virtual int CompareCandidates(PortCandidate rsi1, PortCandidate rsi2, int candidateSide) {
                // The same instance compares equal before its fixed flag is examined.
                if (ReferenceEquals(rsi1, rsi2)) return 0;

                // Two fixed candidates compare by location along the side: ascending X for side 0,
                // ascending Y for side 1, descending Y for side 3, and descending X for any other
                // side.
                if (rsi1.Fixed && rsi2.Fixed) {
                    switch (candidateSide) {
                        case 0:
                            return SortHelper.Compare(rsi1.GetMirroredX(assigner.Placement, assigner.Ordering), rsi2.GetMirroredX(assigner.Placement, assigner.Ordering));
                        case 1:
                            return SortHelper.Compare(rsi1.GetMirroredY(assigner.Placement, assigner.Ordering), rsi2.GetMirroredY(assigner.Placement, assigner.Ordering));
                        case 3:
                            return SortHelper.Compare(rsi2.GetMirroredY(assigner.Placement, assigner.Ordering), rsi1.GetMirroredY(assigner.Placement, assigner.Ordering));
                        default:
                            return SortHelper.Compare(rsi2.GetMirroredX(assigner.Placement, assigner.Ordering), rsi1.GetMirroredX(assigner.Placement, assigner.Ordering));
                    }
                }
                // A fixed candidate sorts before a free one. Two free candidates compare equal.
                if (rsi1.Fixed) return -1;
                if (rsi2.Fixed) return 1;
                return 0;
            }
        }

        /// <summary>
        /// Orders the candidate nodes of the assignment graph by side and then by location.
        /// </summary>
        internal class NodeCandidateComparer : CandidateComparer {
            private readonly IDataAccessor nodeItems;
            private readonly PortConstraintAssigner assigner;

            internal NodeCandidateComparer(PortConstraintAssigner assigner, IDataAccessor nodeItems) : base(assigner, 0) {
                this.assigner = assigner;
                this.nodeItems = nodeItems;
            }

            /// <summary>
            /// Nodes may hold shared entries or plain candidates, and both are reduced to the
            /// candidate.
            /// </summary>
            private PortCandidate GetCandidate(Node node) {
                object item = nodeItems.Get(node);
                if (item is PortCandidateSet.IPortCandidateEntry) {
                    return ((PortCandidateSet.IPortCandidateEntry)item).PortCandidate;
                }
                return (PortCandidate)item;
            }

            public override int Compare(object o1, object o2) {
                PortCandidate rsi1 = GetCandidate((Node)o1);
                PortCandidate rsi2 = GetCandidate((Node)o2);
                if (ReferenceEquals(rsi1, rsi2)) {
                    return 0;
                }
                // Uses the same side table as OrderNode, so candidates are grouped by side index
                // first. Within a side, CompareCandidates orders them by location.
                int side1 = assigner.GetSideCost(1, 2, 1, 4, 8, 2, rsi1);
                int side2 = assigner.GetSideCost(1, 2, 1, 4, 8, 2, rsi2);
                if (side1 == side2) {
                    return CompareCandidates(rsi1, rsi2, side1);
                }
                return SortHelper.Compare(side1, side2);
            }
        }
    }
}
