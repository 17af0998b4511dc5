/*
 * Computes one spacing value per node in the layering and hands it out through QjrG. Initialize
 * allocates a per-node map and fills it, while TjeK clears it, so QjrG can be used only between
 * those two calls. The computation first links each edge on a chain of Bend nodes to the first
 * edge leaving, and the last edge entering, the non-bend nodes at its ends. It then checks each
 * pair of neighbours in a layer, and for two connector-like nodes stores a value on the earlier
 * one. This value comes from the Fja2 or Wjab values of their chain-end edges. Nodes that get no
 * value keep -1.
 */
namespace qAP9
{
    internal class NodeDistanceProvider : wqHl
    {
        internal double additionalDistance;

        /// <summary>
        /// Per-node map that is null before Initialize and after TjeK.
        /// </summary>
        private NqCc distances;

        public NodeDistanceProvider()
        {
        }

        public virtual void SetAdditionalDistance(double value)
        {
            this.additionalDistance = value;
        }

        public virtual void Initialize(LqyC graph, TVhJ layers, pVhg nodeData)
        {
            // Sized by graph.qAm8() and filled completely by CalculateDistances before QjrG can
            // read it.
            distances = uhOT.JhOv(new double[graph.qAm8()]);
            this.CalculateDistances(graph, layers, nodeData, distances);
        }

        public virtual void TjeK(LqyC graph, TVhJ layers, pVhg nodeData)
        {
            this.distances = null;
        }

        private void CalculateDistances(LqyC graph, TVhJ layers, pVhg nodeData, NqCc result)
        {
            // Both arrays are indexed by nAyb() and start with each edge mapped to itself, so an
            // edge that does not pass through bends resolves to itself.
            zaldaNia.Algorithms.Edge[] firstEdgeOfChain = new zaldaNia.Algorithms.Edge[graph.E];
            zaldaNia.Algorithms.Edge[] lastEdgeOfChain = new zaldaNia.Algorithms.Edge[graph.E];
            fqJR edges = graph.Cjbp();
            while (edges.vj5N())
            {
                firstEdgeOfChain[edges.SjnK.nAyb()] = edges.SjnK;
                lastEdgeOfChain[edges.SjnK.nAyb()] = edges.SjnK;
                edges.fj57();
            }

            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                for (HhGx cell = layers.Hjgy(layerIndex).fj5h.kqOD; cell != null; cell = cell.ShGg())
                {
                    rAp6 node = (rAp6)cell.AhGX;
                    // -1 marks a node for which no pair rule below stores a value.
                    result.SetDouble(node, -1.0);
                    // Bend nodes are skipped, so chains are traced only from real endpoints.
                    if (nodeData.rjgw(node).Wjg7 == HierarchicNodeType.Bend)
                    {
                        continue;
                    }

                    for (zaldaNia.Algorithms.Edge inEdge = node.CApn; inEdge != null; inEdge = inEdge.cAyg)
                    {
                        zaldaNia.Algorithms.Edge chainEdge = inEdge;
                        rAp6 source = chainEdge.Source;
                        // Walks back through the bend chain. For A→b1→b2→N with edges e1, e2 and
                        // e3, both e1 and e2 map to e3, the edge that finally enters N, while e3
                        // keeps mapping to itself.
                        while (nodeData.rjgw(source).Wjg7 == HierarchicNodeType.Bend)
                        {
                            chainEdge = source.CApn;
                            lastEdgeOfChain[chainEdge.nAyb()] = inEdge;
                            source = chainEdge.Source;
                        }
                    }

                    for (zaldaNia.Algorithms.Edge outEdge = node.GApt; outEdge != null; outEdge = outEdge.gAyd)
                    {
                        zaldaNia.Algorithms.Edge chainEdge = outEdge;
                        rAp6 target = chainEdge.Target;
                        // Forward mirror: for N→b1→b2→B with edges f1, f2 and f3, both f2 and f3
                        // map to f1, the edge that first leaves N.
                        while (nodeData.rjgw(target).Wjg7 == HierarchicNodeType.Bend)
                        {
                            chainEdge = target.GApt;
                            firstEdgeOfChain[chainEdge.nAyb()] = outEdge;
                            target = chainEdge.Target;
                        }
                    }
                }
            }

            // Second pass: each node is compared with the one before it in its layer, and any
            // value is stored on the earlier node.
            for (int layerIndex = 0; layerIndex < layers.Size(); layerIndex++)
            {
                HhGx cell = layers.Hjgy(layerIndex).fj5h.kqOD;
                if (cell == null)
                {
                    continue;
                }

                rAp6 previous = (rAp6)cell.AhGX;
                oVhv previousData = nodeData.rjgw(previous);
                for (cell = cell.ShGg(); cell != null; cell = cell.ShGg())
                {
                    rAp6 current = (rAp6)cell.AhGX;
                    oVhv currentData = nodeData.rjgw(current);
                    if (this.AreBothConnectorTypes(currentData, previousData))
                    {
                        double minimumDistance = GetMinimumDistance(previous, previousData, nodeData) + GetMinimumDistance(current, currentData, nodeData);
                        bool distanceSet = false;
                        // When YAp5 is 1 for both nodes, each CApn edge is mapped to its chain's
                        // first edge. If both chains start at the same source, the gap is the
                        // absolute difference of their Fja2 rhp3 values. For example, 10 and 25
                        // give 15, which plus a minimum of 4 gives 19. Equal values give 0, and
                        // the minimum is not added.
                        if (current.YAp5() == 1 && previous.YAp5() == 1)
                        {
                            zaldaNia.Algorithms.Edge first = firstEdgeOfChain[previous.CApn.nAyb()];
                            zaldaNia.Algorithms.Edge second = firstEdgeOfChain[current.CApn.nAyb()];
                            if (first.Source == second.Source)
                            {
                                double distance = System.Math.Abs(graph.Fja2(first).rhp3 - graph.Fja2(second).rhp3);
                                if (distance > 0.0)
                                {
                                    distance += minimumDistance;
                                }

                                result.SetDouble(previous, distance);
                                distanceSet = true;
                            }
                        }

                        // Same rule on the GApt side, using the last edges of the chains and Wjab.
                        // When both rules apply, the larger value wins.
                        if (current.XApW() == 1 && previous.XApW() == 1)
                        {
                            zaldaNia.Algorithms.Edge first = lastEdgeOfChain[previous.GApt.nAyb()];
                            zaldaNia.Algorithms.Edge second = lastEdgeOfChain[current.GApt.nAyb()];
                            if (first.Target == second.Target)
                            {
                                double distance = System.Math.Abs(graph.Wjab(first).rhp3 - graph.Wjab(second).rhp3);
                                if (distance > 0.0)
                                {
                                    distance += minimumDistance;
                                }

                                if (!distanceSet)
                                {
                                    result.SetDouble(previous, distance);
                                }
                                else
                                {
                                    result.SetDouble(previous, System.Math.Max(distance, result.GetDouble(previous)));
                                }
                            }
                        }
                    }

                    previous = current;
                    previousData = currentData;
                }
            }
        }

        /// <summary>
        /// True only when both nodes are among the five bend, group or connector types; the order
        /// of the arguments does not matter.
        /// </summary>
        private bool AreBothConnectorTypes(oVhv first, oVhv second)
        {
            switch (first.Wjg7)
            {
                case HierarchicNodeType.Bend:
                case HierarchicNodeType.SourceGroup:
                case HierarchicNodeType.TargetGroup:
                case HierarchicNodeType.SourceConnector:
                case HierarchicNodeType.TargetConnector:
                    switch (second.Wjg7)
                    {
                        case HierarchicNodeType.Bend:
                        case HierarchicNodeType.SourceGroup:
                        case HierarchicNodeType.TargetGroup:
                        case HierarchicNodeType.SourceConnector:
                        case HierarchicNodeType.TargetConnector:
                            return true;
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// Returns 0 when either node is null. Otherwise the neighbour is not used: the value is
        /// the one stored for node against the node after it in its layer, or -1 when none was
        /// stored.
        /// </summary>
        public virtual double QjrG(LqyC graph, UVhs layer, pVhg nodeData, rAp6 node, rAp6 neighbor)
        {
            if (node == null)
            {
                return 0.0;
            }

            if (neighbor == null)
            {
                return 0.0;
            }

            return this.distances.GetDouble(node);
        }

        /// <summary>
        /// Delegates to Rl8D.a; the two nodes' results are summed and added to any nonzero gap.
        /// </summary>
        private static double GetMinimumDistance(rAp6 node, oVhv data, pVhg nodeData)
        {
            return Rl8D.a(node, data, nodeData);
        }
    }
}
