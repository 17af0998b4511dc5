/*
 * Gives each graph node an integer distance from a marked node subset and stores it in a node map
 * taken from the graph: 0 for subset members, -1 for unaffected nodes, and small positive values
 * for nearby nodes. Calculate chooses the method by scope. Scope 1 copies distances computed by
 * hhlL.ihla, scope 3 uses geometric nearness within each connected component, scope 2 records
 * membership only, and any other value throws. The query methods read this map afterwards. Release
 * hands the map back to the graph and clears the fields, after which IsInSubset reports every node
 * as a member.
 */
using System;

namespace qAP9
{
    internal class NodeSubsetCalculator
    {
        /// <summary>
        /// Used only to size the search margin: three times this value, clamped to the range 50 to
        /// 500.
        /// </summary>
        private double minimumDistance;
        /// <summary>
        /// Optional. It is fetched at construction and again in each Calculate call, and it
        /// receives true for each non-subset node that is given a distance.
        /// </summary>
        private IDataAcceptor testingAcceptor;
        /// <summary>
        /// Taken from the graph at construction and null after Release.
        /// </summary>
        private NqCc subsetDistances;

        private NodeSubsetCalculator(LqyC graph)
        {
            subsetDistances = graph.IjbT();
            IDataProvider acceptor = graph.ijb7("NodeSubsetCalculator.TESTING_ACCEPTOR_DPKEY");
            if (acceptor is IDataAcceptor)
            {
                testingAcceptor = (IDataAcceptor) acceptor;
            }
        }

        internal NodeSubsetCalculator(LqyC graph, wl5v layouter) : this(graph)
        {
            minimumDistance = System.Math.Max(layouter.ojcJ(), System.Math.Max(layouter.HYjJ(), layouter.VjKl()));
        }

        internal NodeSubsetCalculator(LqyC graph, DldW layouter) : this(graph)
        {
            minimumDistance = layouter.VjKl();
        }

        internal virtual void Calculate(LqyC graph, sbyte scope)
        {
            // When the graph has no provider under wl5v.Ql5s, the call returns and leaves the map
            // as it is.
            IDataProvider subset = graph.ijb7(wl5v.Ql5s);
            if (subset == null)
            {
                return;
            }
            IDataProvider acceptor = graph.ijb7("NodeSubsetCalculator.TESTING_ACCEPTOR_DPKEY");
            if (acceptor is IDataAcceptor)
            {
                testingAcceptor = (IDataAcceptor) acceptor;
            }
            if (scope == 1)
            {
                CalculateGraphDistances(graph, subsetDistances, subset);
            }
            else
            {
                if (scope == 3)
                {
                    CalculateGeometricDistances(graph, subsetDistances, subset);
                }
                else
                {
                    if (scope == 2)
                    {
                        gqJh nodes = graph.Vjbm();
                        while (nodes.vj5N())
                        {
                            rAp6 node = nodes.qjnJ;
                            if (subset.GetBool(node))
                            {
                                subsetDistances.SetInt(node, 0);
                            }
                            else
                            {
                                subsetDistances.SetInt(node, -1);
                            }
                            nodes.fj57();
                        }
                    }
                    else
                    {
                        // Any scope other than 1, 2 or 3 ends up here.
                        throw new System.ArgumentException("Should not call the calculator with scope ALL");
                    }
                }
            }
        }

        internal virtual void Release(LqyC graph)
        {
            graph.Djb6(subsetDistances);
            testingAcceptor = null;
            subsetDistances = null;
        }

        /// <summary>
        /// After Release, IsInSubset is true and IsNearSubset false for every node, so every node
        /// counts as affected.
        /// </summary>
        internal virtual bool IsAffected(object node)
        {
            return IsInSubset(node) || IsNearSubset(node);
        }

        internal virtual bool IsNearSubset(object node)
        {
            return subsetDistances != null && subsetDistances.GetInt(node) > 0;
        }

        internal virtual bool IsInSubset(object node)
        {
            return subsetDistances == null || subsetDistances.GetInt(node) == 0;
        }

        /// <summary>
        /// Throws once Release has run.
        /// </summary>
        internal virtual int GetSubsetDistance(object node)
        {
            if (subsetDistances == null)
            {
                throw new System.InvalidOperationException("Can not get mainly subset distance: no subset nodes defined!");
            }
            return subsetDistances.GetInt(node);
        }

        /// <summary>
        /// Every node starts at -1 and subset members get 0. Any other node keeps its hhlL.ihla
        /// value only when that value is between 0 and 4, and it is then reported to the testing
        /// acceptor. Example: 3 stays 3, while 7 leaves the node at -1.
        /// </summary>
        private void CalculateGraphDistances(LqyC graph, NqCc distances, IDataProvider subset)
        {
            NqCc hopDistances = uhOT.lhOB(new int[graph.qAm8()]);
            hhlL.ihla(graph, subset, hopDistances);
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                int distance = hopDistances.GetInt(node);
                distances.SetInt(node, -1);
                if (subset.GetBool(node))
                {
                    distances.SetInt(node, 0);
                }
                else
                {
                    if (distance >= 0 && distance < 5)
                    {
                        distances.SetInt(node, distance);
                        if (testingAcceptor != null)
                        {
                            testingAcceptor.SetBool(node, true);
                        }
                    }
                }
                nodes.fj57();
            }
        }

        /// <summary>
        /// AhRC.qhRt fills componentIds and returns the count. The GhOA helper is switched to each
        /// component in turn with OY6v before the per-component pass runs, xY6i is called once at
        /// the end, and the component map is handed back to the graph.
        /// </summary>
        private void CalculateGeometricDistances(LqyC graph, NqCc distances, IDataProvider subset)
        {
            NqCc componentIds = graph.IjbT();
            int componentCount = AhRC.qhRt(graph, componentIds);
            GhOA hider = new GhOA(graph, componentIds);
            for (int component = 0; component < componentCount; component++)
            {
                hider.OY6v(component);
                this.CalculateGeometricDistancesInComponent(graph, distances, subset);
            }
            hider.xY6i();
            graph.Djb6(componentIds);
        }

        /// <summary>
        /// Sets subset nodes to 0 and all others to -1, and counts each subset node's neighbors
        /// that lie outside the subset. When the subset is empty or no member has an outside
        /// neighbor, only these marks remain. Otherwise it temporarily moves the subset nodes,
        /// scores non-subset nodes whose boxes overlap the enlarged subset boxes, and finally
        /// restores the moved nodes.
        /// </summary>
        private void CalculateGeometricDistancesInComponent(LqyC graph, NqCc distances, IDataProvider subset)
        {
            Cqsf subsetNodes = new Cqsf();
            bool hasOutsideNeighbors = false;
            NqCc outsideNeighborCounts = uhOT.chOk();
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                if (subset.GetBool(node))
                {
                    distances.SetInt(node, 0);
                    subsetNodes.Add(node);
                    int count = 0;
                    gqJh neighbors = node.HApe();
                    while (neighbors.vj5N())
                    {
                        if (!subset.GetBool(neighbors.qjnJ))
                        {
                            count++;
                        }
                        neighbors.fj57();
                    }
                    if (count > 0)
                    {
                        hasOutsideNeighbors = true;
                        outsideNeighborCounts.SetInt(node, count);
                    }
                }
                else
                {
                    distances.SetInt(node, -1);
                }
                nodes.fj57();
            }
            if (subsetNodes.kqOp() || !hasOutsideNeighbors)
            {
                return;
            }
            // Each subset node enters the queue keyed by the negative of its outside-neighbor
            // count, and its original position is saved before any move.
            WqaV queue = new WqaV(graph);
            NqCc originalPositions = graph.IjbT();
            gqJh subsetCursor = subsetNodes.iqsw();
            while (subsetCursor.vj5N())
            {
                rAp6 node = subsetCursor.qjnJ;
                originalPositions.Set(node, graph.JjK9(node));
                queue.BjnI(node, -outsideNeighborCounts.GetInt(node));
                subsetCursor.fj57();
            }
            // After each dequeued node is moved, each of its neighbors for which vjn8 holds has
            // its key lowered by 1.
            while (!queue.dr())
            {
                rAp6 next = queue.ojnw();
                MoveToNeighborCenter(graph, next, subset, queue);
                gqJh neighbors = next.HApe();
                while (neighbors.vj5N())
                {
                    rAp6 neighbor = neighbors.qjnJ;
                    if (queue.vjn8(neighbor))
                    {
                        queue.Yjnf(neighbor, queue.BjnZ(neighbor) - 1);
                    }
                    neighbors.fj57();
                }
            }
            // Example: a minimumDistance of 30 gives 90, 10 gives 30 which rises to 50, and 200
            // gives 600 which drops to 500.
            double margin = this.GetSearchMargin();
            qqOh boxes = new qqOh();
            gqJh allNodes = graph.Vjbm();
            while (allNodes.vj5N())
            {
                rAp6 node = allNodes.qjnJ;
                eAYX layout = graph.yj2l(node);
                if (subset.GetBool(node))
                {
                    // Subset boxes are taken at their moved positions and grown by the margin on
                    // every side; other nodes keep their layout boxes.
                    vAxE enlarged = new vAxE(layout.X - margin, layout.Y - margin, layout.Aj2A + margin * 2, layout.Vj2V + margin * 2);
                    boxes.Add(new NodeSubsetCalculator.NodeBox(enlarged, true, node));
                }
                else
                {
                    vAxE box = new vAxE(layout.X, layout.Y, layout.Aj2A, layout.Vj2V);
                    boxes.Add(new NodeSubsetCalculator.NodeBox(box, false, node));
                }
                allNodes.fj57();
            }
            lAu0.MAu6(boxes, new NodeSubsetCalculator.OverlapDistanceHandler(this, graph, margin, distances));
            // Only nodes with a saved position, meaning this component's subset nodes, are moved
            // back.
            gqJh restoreCursor = graph.Vjbm();
            while (restoreCursor.vj5N())
            {
                rAp6 node = restoreCursor.qjnJ;
                if (originalPositions.Get(node) != null)
                {
                    graph.djKu(node, (fhpl) originalPositions.Get(node));
                }
                restoreCursor.fj57();
            }
            graph.Djb6(originalPositions);
        }

        /// <summary>
        /// Moves the node to the mean position of the neighbors that are outside the subset or for
        /// which queue.vjn8 is false. If no neighbor qualifies, the node stays where it is.
        /// </summary>
        private static void MoveToNeighborCenter(LqyC graph, rAp6 node, IDataProvider subset, WqaV queue)
        {
            double sumX = 0d;
            double sumY = 0d;
            int count = 0;
            gqJh neighbors = node.HApe();
            while (neighbors.vj5N())
            {
                rAp6 neighbor = neighbors.qjnJ;
                if (!subset.GetBool(neighbor) || !queue.vjn8(neighbor))
                {
                    fhpl position = graph.JjK9(neighbor);
                    sumX += position.X;
                    sumY += position.Y;
                    count++;
                }
                neighbors.fj57();
            }
            if (count > 0)
            {
                sumX /= count;
                sumY /= count;
                graph.djKu(node, sumX, sumY);
            }
        }

        private double GetSearchMargin()
        {
            int minimum = 50;
            int maximum = 500;
            return System.Math.Max((double) minimum, System.Math.Min((double) maximum, minimumDistance * 3));
        }

        /// <summary>
        /// Only mixed pairs, one enlarged box and one plain box, are used; the plain box's node
        /// receives the distance. The distance is counted in steps of margin / 5 and kept only when
        /// it is 5 or fewer steps. When the node already has a value, the smaller one wins.
        /// </summary>
        private class OverlapDistanceHandler : lAu0.wAuB
        {
            private readonly NqCc distances;
            private readonly LqyC graph;
            private readonly double stepSize;
            private readonly NodeSubsetCalculator calculator;

            internal OverlapDistanceHandler(NodeSubsetCalculator calculator, LqyC graph, double margin, NqCc distances)
            {
                this.calculator = calculator;
                stepSize = margin / 5;
                this.distances = distances;
                this.graph = graph;
            }

            public virtual void Ej2q(object first, object second)
            {
                NodeSubsetCalculator.NodeBox firstBox = (NodeSubsetCalculator.NodeBox) first;
                NodeSubsetCalculator.NodeBox secondBox = (NodeSubsetCalculator.NodeBox) second;
                if (firstBox.isEnlarged != secondBox.isEnlarged)
                {
                    NodeSubsetCalculator.NodeBox outside;
                    if (firstBox.isEnlarged)
                    {
                        outside = secondBox;
                    }
                    else
                    {
                        outside = firstBox;
                    }
                    rAp6 node = outside.node;
                    double distance = GetDistance(firstBox, secondBox);
                    // Example: a margin of 100 gives a step of 20. A distance of 45 rounds up to 3
                    // steps, a distance of 0 still counts as 1, and a distance of 130 gives 7
                    // steps and is ignored.
                    double steps = System.Math.Max(1, System.Math.Ceiling(distance / stepSize));
                    if (steps <= 5)
                    {
                        if (distances.GetInt(node) == -1)
                        {
                            distances.SetInt(node, gqw7.a(steps));
                        }
                        else
                        {
                            distances.SetInt(node, System.Math.Min(distances.GetInt(node), gqw7.a(steps)));
                        }
                        if (calculator.testingAcceptor != null)
                        {
                            calculator.testingAcceptor.SetBool(node, true);
                        }
                    }
                }
            }

            /// <summary>
            /// For an enlarged box, the rectangle from graph.QjaU is used instead of the
            /// margin-grown box.
            /// </summary>
            private double GetDistance(NodeSubsetCalculator.NodeBox first, NodeSubsetCalculator.NodeBox second)
            {
                vAxE firstBounds = first.isEnlarged ? graph.QjaU(first.node) : first.box;
                vAxE secondBounds = second.isEnlarged ? graph.QjaU(second.node) : second.box;
                return firstBounds.GjNp(secondBounds);
            }
        }

        /// <summary>
        /// Rectangle wrapper for the overlap search, in which isEnlarged marks subset nodes.
        /// </summary>
        private sealed class NodeBox : pAuO
        {
            internal readonly vAxE box;

            internal readonly bool isEnlarged;

            internal readonly rAp6 node;

            internal NodeBox(vAxE box, bool isEnlarged, rAp6 node)
            {
                this.box = box;
                this.isEnlarged = isEnlarged;
                this.node = node;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public vAxE sjev()
            {
                return box;
            }
        }
    }
}
