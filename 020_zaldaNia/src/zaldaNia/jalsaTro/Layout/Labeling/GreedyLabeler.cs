/*
 * Picks candidate boxes greedily from the conflict graph, at most one per label. Without a
 * conflict kind, ChooseLabels sorts all nodes with preferred labels first and then by profit. It
 * takes each node whose label is still open and which is not a neighbour of an earlier pick. With
 * a conflict kind, computeLocalSolution repeatedly takes the highest-profit node from a priority
 * queue and lowers its neighbours' profits by the weighted overlap instead of excluding them. The
 * comparers and the queue adapter read the shared profits map, so it must be filled before they
 * are used.
 */
using System;
using System.Collections;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Labeling
{
    public class GreedyLabeler : LabelingAlgorithmBase
    {

        // the minimum 'distance' from zero for solutions
        private const double MIN_SOLUTION = -100;

        /// <summary>
        /// Profit of each conflict node, set by ChooseLabels or computeLocalSolution before sorting
        /// or queueing.
        /// </summary>
        private INodeMap profits;

        // computes a greedy solution that lowers the profits of conflicting candidates
        private NodeList computeLocalSolution(LabelInfo[] labels)
        {
            // The starting profit of each node is the base class's node-overlap value for its box.
            profits = conflictGraph.CreateNodeMap();
            for (INodeCursor nc = conflictGraph.GetNodeCursor(); nc.IsValid; nc.Next())
            {
                LabelBox m = (LabelBox)nodesToBoxes.Get(nc.Node);
                profits.SetDouble(nc.Node, getNodeOverlapMapping(m));
            }
            NodeList resultNodeList = new NodeList();
            bool[] resultSet = new bool[labels.Length];
            // The adapter keys nodes by MIN_SOLUTION - profit, so the minimum, which is taken
            // first, is the highest profit.
            NodePriorityQueueAdapter queue = new NodePriorityQueueAdapter(this);
            queue.AddAllNodes(new NodeList(conflictGraph.GetNodeCursor()));
            bool[] visitedNodes = new bool[conflictGraph.NodeCount];
            // Nodes of an already chosen label are dequeued and skipped; a conflicting neighbour
            // is not excluded, only made less profitable.
            while (!queue.IsEmpty())
            {
                Node node = queue.Dequeue();
                if (!resultSet[nodesToID.GetInt(node)])
                {
                    resultNodeList.Add(node);
                    resultSet[nodesToID.GetInt(node)] = true;
                    for (IEdgeCursor ec = node.GetEdgeCursor(); ec.IsValid; ec.Next())
                    {
                        Edge e = ec.Edge;
                        Node n = e.Opposite(node);
                        // Nodes already dequeued or removed, and nodes of labels already chosen,
                        // keep their profit.
                        if (visitedNodes[n.Index] || resultSet[nodesToID.GetInt(n)])
                            continue;
                        double weight = profits.GetDouble(n);
                        double profit = weight - edgeOverlaps.GetDouble(e) * getOverlapWeight();
                        // Overlaps accumulate over chosen neighbours. Profit 0.5 with two weighted
                        // overlaps of 60 falls to -59.5 and then to -119.5, which is below -100,
                        // so the node is dropped and marked visited.
                        if (profit < MIN_SOLUTION)
                        {
                            queue.RemoveNode(n);
                            visitedNodes[n.Index] = true;
                        }
                        else
                        {
                            queue.UpdateNodeCost(n, profit);
                        }
                    }
                }
                // Marking after processing keeps later updates away from nodes that have left the
                // queue.
                visitedNodes[node.Index] = true;
            }
            conflictGraph.DisposeNodeMap(profits);
            return resultNodeList;
        }

        internal override NodeList ChooseLabels(LabelInfo[] labels)
        {
            if (LabelConflictKind != LabelConflictKind.None)
                return computeLocalSolution(labels);

            // computeProfits fills the shared map before the comparer reads it.
            profits = computeProfits();
            NodeList nodes = new NodeList(conflictGraph.GetNodeCursor());
            nodes.Sort(new NodeProfitComparer(this, labels));
            NodeList resultNodeList = new NodeList();
            bool[] resultSet = new bool[labels.Length];
            bool[] visitedNodes = new bool[conflictGraph.NodeCount];
            for (INodeCursor nc = nodes.Nodes(); nc.IsValid; nc.Next())
            {
                Node node = nc.Node;
                // A node adjacent to an earlier pick is skipped even if its label is still open;
                // that label may still get another candidate later in the order.
                if (visitedNodes[node.Index])
                    continue;
                if (resultSet[nodesToID.GetInt(node)])
                    continue;
                resultNodeList.Add(node);
                resultSet[nodesToID.GetInt(node)] = true;
                for (INodeCursor neighbors = node.GetNeighborCursor(); neighbors.IsValid; neighbors.Next())
                {
                    visitedNodes[neighbors.Node.Index] = true;
                }
            }
            return resultNodeList;
        }



        internal class NodeProfitComparer : IComparer
        {
            internal LabelInfo[] labels;
            private readonly GreedyLabeler outer;

            internal NodeProfitComparer(GreedyLabeler outer, LabelInfo[] labels)
            {
                this.outer = outer;
                this.labels = labels;
            }

            /// <summary>
            /// Preferred candidates sort first; among the preferred and among the rest, higher profit
            /// sorts first.
            /// </summary>
            public virtual int Compare(Object o1, Object o2)
            {
                Node n1 = (Node)o1;
                Node n2 = (Node)o2;

                bool weight1 = labels[outer.nodesToID.GetInt(n1)].isPreferred();
                bool weight2 = labels[outer.nodesToID.GetInt(n2)].isPreferred();

                // When both labels are preferred, the reversed CompareTo puts the higher profit
                // first.
                if (weight1 && weight2) return outer.profits.GetDouble(n2).CompareTo(outer.profits.GetDouble(n1));
                if (weight1) return -1;
                if (weight2) return 1;
                // For example, profits 1 and 3 return 1, so the node with 3 sorts ahead.
                if (outer.profits.GetDouble(n1) < outer.profits.GetDouble(n2)) return 1;
                if (outer.profits.GetDouble(n2) < outer.profits.GetDouble(n1)) return -1;
                return 0;
            }

            /// <summary>
            /// Two comparers are equal when they hold the same labels array reference, and
            /// GetHashCode uses that array so equal comparers hash alike.
            /// </summary>
            public override bool Equals(Object o)
            {
                if (this == o)
                    return true;

                if (!(o is NodeProfitComparer))
                    return false;
                return this.labels == ((NodeProfitComparer)o).labels;

            }
            public override int GetHashCode()
            {
                if (labels == null) return 0;
                return labels.GetHashCode();
            }
        }

        internal class NodePriorityQueueAdapter : LabelQueueBase
        {
            internal NodePriorityQueue queue;
            private readonly GreedyLabeler outer;

            public NodePriorityQueueAdapter(GreedyLabeler outer)
            {
                this.outer = outer;
                this.queue = new NodePriorityQueue(outer.conflictGraph);
            }

            public virtual void AddAllNodes(NodeList nodes)
            {
                for (INodeCursor nc = nodes.Nodes(); nc.IsValid; nc.Next())
                {
                    AddNode(nc.Node);
                }
            }

            public virtual void AddNode(Node node)
            {
                // Priority is MIN_SOLUTION - profit: profit 3 gives -103 and profit 1 gives -101,
                // so RemoveMin yields the profit-3 node first.
                queue.Add(node, MIN_SOLUTION - outer.profits.GetDouble(node));
            }

            public virtual void RemoveNode(Node node)
            {
                queue.Remove(node);
            }

            public virtual bool IsEmpty()
            {
                return queue.Empty;
            }

            public virtual Node Dequeue()
            {
                return queue.RemoveMin();
            }

            public virtual void UpdateNodeCost(Node node, double cost)
            {
                // The new profit is also stored, so the next overlap subtraction starts from it.
                outer.profits.SetDouble(node, cost);
                queue.ChangePriority(node, MIN_SOLUTION - cost);
            }
        }

        internal class SlackComparer : IComparer
        {
            private readonly GreedyLabeler outer;

            internal SlackComparer(GreedyLabeler outer)
            {
                this.outer = outer;
            }

            /// <summary>
            /// Sorts nodes by descending profit from the shared map, like the non-preferred part of
            /// NodeProfitComparer.
            /// </summary>
            public virtual int Compare(Object o1, Object o2)
            {
                double profit1 = outer.profits.GetDouble((Node)o1);
                double profit2 = outer.profits.GetDouble((Node)o2);
                if (profit1 > profit2) return -1;
                if (profit1 < profit2) return 1;
                return 0;
            }
        }
    } 
}
