using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Labeling {
    /// <summary>
    /// Solves the generalized maximum weight independent set problem on the conflict graph greedily.
    /// </summary>
    public class ConflictGraphLabeler : ConflictGraphLabeler2 {
        /// <summary>
        /// Threshold and offset of the queue priority: a conflicting node whose value drops below
        /// -100 is dropped, and priorities are stored as -100 minus the value so the lowest
        /// priority is the highest value.
        /// </summary>
        private const double INITIAL_VALUE_FROM_UNIFIED_PROFIT_MODEL = -100.0;

        private INodeMap nodeValues;

        /// <summary>Generic greedy algorithm for GMIS.</summary>
        private NodeList GeneralizedGreedyNodePlacements(LabelItem[] allLabelPlacementCandidates) {
            // Each node starts with its profit; conflicts with chosen nodes lower it later, so the
            // queue order changes as the result grows.
            nodeValues = conflictGraph.CreateNodeMap();
            INodeCursor allConflictGraphNodes = conflictGraph.GetNodeCursor();
            //set the initial value for each node
            while (allConflictGraphNodes.Ok) {
                PlacedLabel box = (PlacedLabel) nodesToBoxes.Get(allConflictGraphNodes.Node);
                nodeValues.SetDouble(allConflictGraphNodes.Node, ComputeProfit(box));
                allConflictGraphNodes.Next();
            }
            //the result set
            NodeList mis = new NodeList();
            // the labels that already received a candidate
            bool[] nodesThatcannotbeAddedAnymore = new bool[allLabelPlacementCandidates.Length];
            // The queue reads nodeValues when enqueueing, so the initial values must be set before
            // this line.
            NodeQueueBase nodeToValue = new NodeQueue(this);
            nodeToValue.EnqueueAll(new NodeList(conflictGraph.GetNodeCursor()));
            // the nodes that have been removed from the queue
            bool[] nodesNotToBeConsidered = new bool[conflictGraph.NodeCount];
            //greedily add the best remaining node while there are nodes left...
            while (!nodeToValue.IsEmpty()) {
                //the best node so far
                Node bestNode = nodeToValue.Dequeue();
                // Only one candidate per label: a later, lower-valued candidate of a label that
                // already has one is dequeued and skipped.
                if (!nodesThatcannotbeAddedAnymore[nodesToID.GetInt(bestNode)]) {
                    mis.Add(bestNode);
                    nodesThatcannotbeAddedAnymore[nodesToID.GetInt(bestNode)] = true;
                    IEdgeCursor adjacentNodes = bestNode.CreateEdgeCursor();
                    //decrease the value of all conflicting nodes
                    while (adjacentNodes.Ok) {
                        Edge connectingEdge = adjacentNodes.Edge;
                        Node oppositeNodeOfAdjacentNode = connectingEdge.GetOpposite(bestNode);
                        // Only nodes still in the queue are updated; calling SetValue or Remove on
                        // a dequeued or removed node would touch a heap entry that is gone.
                        if (!nodesNotToBeConsidered[oppositeNodeOfAdjacentNode.Index]
                            && !nodesThatcannotbeAddedAnymore[nodesToID.GetInt(oppositeNodeOfAdjacentNode)]) {
                            double val = nodeValues.GetDouble(oppositeNodeOfAdjacentNode);
                            // Each conflicting node loses edge cost times base cost, e.g. value
                            // 0.5 with edge cost 2 and base cost 60 drops to -119.5, below -100,
                            // so it is removed.
                            double newValue = val - EdgeCosts.GetDouble(connectingEdge) * GetBaseCost();
                            if (newValue < INITIAL_VALUE_FROM_UNIFIED_PROFIT_MODEL) {
                                // A node pushed below the threshold is dropped for good, so strong
                                // conflicts are never placed while weaker ones may still be.
                                nodeToValue.Remove(oppositeNodeOfAdjacentNode);
                                nodesNotToBeConsidered[oppositeNodeOfAdjacentNode.Index] = true;
                            } else {
                                // A lower value means a larger priority under the -100 minus value
                                // mapping, which is why an increase-priority call is used here.
                                nodeToValue.SetValue(oppositeNodeOfAdjacentNode, newValue);
                            }
                        }
                        adjacentNodes.Next();
                    }
                }
                // Marked after the neighbor loop so a dequeued node is never updated again,
                // whether it was added or skipped.
                nodesNotToBeConsidered[bestNode.Index] = true;
            }
            // nodeValues is disposed here, so it must not be read after this method returns.
            conflictGraph.DisposeNodeMap(nodeValues);
            return mis;
        }

        /// <summary>
        /// Without an overlap criterion, conflicts are hard: a sorted single pass is used and every
        /// neighbor of a chosen node is excluded outright.
        /// </summary>
        internal override NodeList SelectIndependentSet(LabelItem[] labels) {
            if (ModelSelection != OverlapCriterion.None) {
                return GeneralizedGreedyNodePlacements(labels);
            }
            // nodeValues must hold the profits before sorting, because ProfitComparer reads them.
            nodeValues = ComputeNodeProfits();
            NodeList sortedListOfCandidates = new NodeList(conflictGraph.GetNodeCursor());
            sortedListOfCandidates.Sort(new ProfitComparer(this, labels));
            NodeList res = new NodeList();
            //the labels that already received a candidate
            bool[] nodesThatcannotbeAddedAnymore = new bool[labels.Length];
            //the nodes that conflict with a node of the result set
            bool[] nodesNotToBeConsidered = new bool[conflictGraph.NodeCount];
            INodeCursor nodesInOrder = sortedListOfCandidates.Nodes();
            while (nodesInOrder.Ok) {
                Node node = nodesInOrder.Node;
                // A candidate that conflicts with an already chosen node is never placed in this
                // mode.
                if (nodesNotToBeConsidered[node.Index]) {
                    nodesInOrder.Next();
                    continue;
                }
                if (nodesThatcannotbeAddedAnymore[nodesToID.GetInt(node)]) {
                    nodesInOrder.Next();
                    continue;
                }
                res.Add(node);
                nodesThatcannotbeAddedAnymore[nodesToID.GetInt(node)] = true;
                INodeCursor neighbors = node.CreateNeighborCursor();
                while (neighbors.Ok) {
                    // All neighbors are excluded, including other candidates of the same label if
                    // they are linked, since a label's own candidates are also covered by the
                    // per-label flag.
                    nodesNotToBeConsidered[neighbors.Node.Index] = true;
                    neighbors.Next();
                }
                nodesInOrder.Next();
            }
            return res;
        }

        /// <summary>
        /// Orders prioritized labels first, then by descending node value; ties keep compare result
        /// 0.
        /// </summary>
        internal class ProfitComparer : IComparer {
            internal LabelItem[] labels;
            private readonly ConflictGraphLabeler labeler;

            internal ProfitComparer(ConflictGraphLabeler labeler, LabelItem[] labels) {
                this.labeler = labeler;
                this.labels = labels;
            }

            public virtual int Compare(object o1, object o2) {
                Node v = (Node) o1;
                Node w = (Node) o2;
                bool prioritized1 = this.labels[labeler.nodesToID.GetInt(v)].IsPrioritized();
                bool prioritized2 = this.labels[labeler.nodesToID.GetInt(w)].IsPrioritized();
                // Two prioritized labels are ordered by descending node value.
                if (prioritized1 && prioritized2) {
                    return labeler.nodeValues.GetDouble(w).CompareTo(labeler.nodeValues.GetDouble(v));
                }
                if (prioritized1) {
                    return -1;
                }
                if (prioritized2) {
                    return 1;
                }
                if (labeler.nodeValues.GetDouble(v) < labeler.nodeValues.GetDouble(w)) {
                    return 1;
                }
                if (labeler.nodeValues.GetDouble(w) < labeler.nodeValues.GetDouble(v)) {
                    return -1;
                }
                return 0;
            }

            public override bool Equals(object o) {
                if (this == o) {
                    return true;
                }
                if (!(o is ProfitComparer)) {
                    return false;
                }
                return this.labels == ((ProfitComparer) o).labels;
            }

            public override int GetHashCode() {
                if (this.labels == null) {
                    return 0;
                }
                return this.labels.GetHashCode();
            }
        }

        /// <summary>
        /// Max-queue on node values built on a priority queue by mapping each value v to -100 minus
        /// v.
        /// </summary>
        internal class NodeQueue : NodeQueueBase {
            internal DoubleNodePriorityQueue heap;
            private readonly ConflictGraphLabeler labeler;

            public NodeQueue(ConflictGraphLabeler misLayout) {
                this.labeler = misLayout;
                this.heap = new DoubleNodePriorityQueue(this.labeler.conflictGraph);
            }

            /// <summary>
            /// This method adds all nodes of a list to the queue.
            /// </summary>
            /// <param name="nodes">The nodes.</param>
            public virtual void EnqueueAll(NodeList nodes) {
                INodeCursor nc = nodes.Nodes();
                while (nc.Ok) {
                    Enqueue(nc.Node);
                    nc.Next();
                }
            }

            /// <summary>
            /// This method adds the node to the appropriate position in the queue.
            /// </summary>
            /// <param name="n">The node that is added.</param>
            public virtual void Enqueue(Node n) {
                // Requires nodeValues to be filled for n beforehand.
                heap.Add(n, INITIAL_VALUE_FROM_UNIFIED_PROFIT_MODEL - labeler.nodeValues.GetDouble(n));
            }

            /// <summary>
            /// Removes a node from the queue.
            /// </summary>
            /// <param name="n">The node to be removed.</param>
            public virtual void Remove(Node n) {
                heap.Remove(n);
            }

            /// <summary>
            /// Determines whether the queue is empty.
            /// </summary>
            /// <returns> <code>true</code> if the queue is empty, otherwise <code>false</code></returns>
            public virtual bool IsEmpty() {
                return heap.Empty;
            }

            /// <summary>
            /// Retrieves and removes the node with the highest value in the queue.
            /// </summary>
            /// <returns>the node with the highest value</returns>
            public virtual Node Dequeue() {
                return heap.RemoveMin();
            }

            /// <summary>
            /// Changes the value that is associated with a node.
            /// </summary>
            /// <param name="n">The node whose value is to be changed.</param>
            /// <param name="d">The value</param>
            public virtual void SetValue(Node n, double d) {
                // The stored value is updated together with the heap priority so both stay
                // consistent for later reads.
                labeler.nodeValues.SetDouble(n, d);
                heap.IncreasePriority(n, INITIAL_VALUE_FROM_UNIFIED_PROFIT_MODEL - d);
            }
        }

        /// <summary>
        /// Sorts nodes by descending value from nodeValues.
        /// </summary>
        internal class DoubleValueComparer : IComparer {
            private readonly ConflictGraphLabeler labeler;

            public virtual int Compare(object o1, object o2) {
                Node v = (Node) o1;
                Node w = (Node) o2;
                double d = labeler.nodeValues.GetDouble(v);
                double e = labeler.nodeValues.GetDouble(w);
                if (d > e) {
                    return -1;
                }
                if (d < e) {
                    return 1;
                }
                return 0;
            }

            internal DoubleValueComparer(ConflictGraphLabeler misLayout) {
                this.labeler = misLayout;
            }
        }
    }
}
