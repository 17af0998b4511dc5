using zaldaNia.Algorithms;
using System;

namespace qAP9
{
    /// <summary>
    /// Can be used to solve the minimum cost flow problem
    /// for graphs with general edge capacities and integer costs.
    /// 
    /// Uses capacity scaling: within each scaling phase excess is sent
    /// along shortest paths of the residual network, which are computed
    /// by Dijkstra's algorithm on reduced costs using a binary heap.
    /// </summary>
    internal class MinCostFlow
    {
        //** local variables for this graph *
        Graph graph;

        // lower edge capacities 
        int[] lowerCapacity;

        // upper edge capacities and edge costs 
        int[] upperCapacity, cost;

        // supply of nodes 
        int[] supply;

        // distance of nodes from the current start node 
        int[] distance;

        // node potentials 
        int[] potential;

        // flow on edges (wrt. the lower capacities) 
        int[] flow;

        int edgeCount, nodeCount;
        // used instead of infinite capacities 
        int capacityBound;
        private RunStatistics statistics = new RunStatistics();            // records running time and # augmentations/scalings 
        private bool checkNegativeCycles = false;                     // indicates if the result is checked for negative cost cycles 

        private BinaryHeap queue;        //priority queue to select next node to extract 
        private QueueItem[] queueItems;        //corresponding array of queue objects 
        private int[] finishedNodes;            // used as temp array of length n 
        private int finishedCount;                // used as temporary counter within methods 

        /// <summary>
        /// Gets a string description of the statistics of the last run.
        /// </summary>
        public virtual string Description
        {
            get
            {
                return statistics.ToString();
            }
        }

        /// <summary>
        /// Sets the flag indicating whether the result should be
        /// checked for negative cost cycles in the residual network.
        /// </summary>
        public virtual bool CheckNegativeCycles
        {
            set
            {
                checkNegativeCycles = value;
            }
        }

        /// <summary>
        /// Used to solve the integral minimum cost flow problem for g. </summary>
        /// <param name="g"> The graph on which to operate. </param>
        /// <param name="lower"> Edge map with nonnegative integer entries for
        /// lower edge capacities or null if lowerBound is desired to be 0
        /// for all edges. </param>
        /// <param name="upper"> Edge map with nonnegative integer entries for bounding
        /// edge capacities. </param>
        /// <param name="costs"> Edge map with integer entries for edge costs. </param>
        /// <param name="supplies"> Node map with integer entries indicating positive supply,
        /// negative demand or transit nodes. </param>
        /// <param name="flowMap"> Will be filled with feasible min cost flow values. </param>
        /// <param name="potentialMap"> Will be filled with the node potentials or null
        /// if these are not needed. </param>
        /// <returns> The cost of the minimum cost flow. </returns>
        public virtual int Solve(Graph g, IDataProvider lower, IDataProvider upper, IDataProvider costs, IDataProvider supplies, XqXT flowMap, NqCc potentialMap)
        {
            // init statistics logging 
            statistics.Reset();

            // initialize mincostflow 
            Initialize(g, lower, upper, costs, supplies);
            Edge edge;
            int i;

            int maxCost = 0;
            int maxCap = 0;

            // find maxCost and maxCap 
            fqJR ec = graph.Cjbp();
            while (ec.vj5N())
            {
                edge = ec.SjnK;
                i = edge.nAyb();
                int absCost = Math.Abs(cost[i]);
                if (absCost > maxCost)
                {
                    maxCost = absCost;
                }
                if (upperCapacity[i] > maxCap)
                {
                    maxCap = upperCapacity[i];
                }
                ec.fj57();
            }

            // ensure that the cost of the auxiliary edges does not overflow 
            if ((int.MaxValue - 1) / nodeCount < maxCost)
            {
                throw new Exception("Internal error: maxPathCost overflow!");
            }
            maxCost = maxCost * nodeCount + 1;

            // connect all nodes with the reference node in both directions
            Phhn auxiliaryEdges = new Phhn();
            rAp6 reference = graph.aApH;
            gqJh nc = graph.Vjbm();
            while (nc.vj5N())
            {
                rAp6 node = nc.qjnJ;
                if (node != reference)
                {
                    auxiliaryEdges.Add(graph.fjbV(node, reference));
                    auxiliaryEdges.Add(graph.fjbV(reference, node));
                }
                nc.fj57();
            }

            // now initialize node and edge arrays of residual graph
            edgeCount = graph.vAmy();
            potential = new int[nodeCount];
            flow = new int[edgeCount];
            int[] excess = new int[nodeCount];
            Edge[] pred = new Edge[nodeCount];
            int[] capacity = new int[edgeCount];
            int[] edgeCost = new int[edgeCount];
            int[] residual = new int[edgeCount];

            nc = graph.Vjbm();
            while (nc.vj5N())
            {
                int ni = nc.qjnJ.mApJ();
                int s = supply[ni];
                int absSupply = Math.Abs(s);
                if (absSupply > maxCap)
                {
                    maxCap = absSupply;
                }
                excess[ni] = s;
                nc.fj57();
            }

            // auxiliary edges have infinite capacity and high cost
            ec = auxiliaryEdges.thhs();
            while (ec.vj5N())
            {
                edge = ec.SjnK;
                i = edge.nAyb();
                capacity[i] = int.MaxValue;
                edgeCost[i] = maxCost;
                residual[i] = int.MaxValue;
                ec.fj57();
            }

            // remove lower capacities and reverse edges with negative costs
            Phhn reversedEdges = new Phhn();
            ec = graph.Cjbp();
            while (ec.vj5N())
            {
                edge = ec.SjnK;
                i = edge.nAyb();
                int si = edge.Source.mApJ();
                int ti = edge.Target.mApJ();
                if (capacity[i] != int.MaxValue)
                {
                    capacity[i] = upperCapacity[i];
                    edgeCost[i] = cost[i];
                    int lowerCap = lowerCapacity[i];
                    if (lowerCap != 0)
                    {
                        excess[si] -= lowerCap;
                        excess[ti] += lowerCap;
                        capacity[i] -= lowerCap;
                    }
                    residual[i] = capacity[i];
                    if (edgeCost[i] < 0)
                    {
                        reversedEdges.Add(edge);
                        excess[si] -= capacity[i];
                        excess[ti] += capacity[i];
                        edgeCost[i] = -edgeCost[i];
                        graph.ReverseEdge(edge);
                    }
                }
                ec.fj57();
            }

            // determine the initial scaling value
            int delta = 1;
            maxCap = maxCap * edgeCount / (nodeCount * nodeCount);
            while (maxCap >= delta)
            {
                delta *= 2;
            }

            while (delta > 0)
            {
                statistics.Scalings++;

                // saturate or empty edges with negative or positive reduced costs
                ec = graph.Cjbp();
                while (ec.vj5N())
                {
                    edge = ec.SjnK;
                    i = edge.nAyb();
                    int si = edge.Source.mApJ();
                    int ti = edge.Target.mApJ();
                    int reducedCost = edgeCost[i] + potential[si] - potential[ti];
                    if (residual[i] >= delta && reducedCost < 0)
                    {
                        excess[ti] += residual[i];
                        excess[si] -= residual[i];
                        flow[i] = capacity[i];
                        residual[i] = 0;
                    }
                    else if (flow[i] >= delta && reducedCost > 0)
                    {
                        excess[si] += flow[i];
                        excess[ti] -= flow[i];
                        flow[i] = 0;
                        residual[i] = capacity[i];
                    }
                    ec.fj57();
                }

                // send excess along shortest paths
                nc = graph.Vjbm();
                while (nc.vj5N())
                {
                    rAp6 start = nc.qjnJ;
                    int startIndex = start.mApJ();
                    while (excess[startIndex] >= delta)
                    {
                        statistics.Augmentations++;
                        rAp6 end = ShortestPath(start, delta, edgeCost, residual, flow, excess, pred);
                        if (end == null)
                        {
                            break;
                        }
                        int endIndex = end.mApJ();

                        // find the amount that can be sent along the path
                        int amount = excess[startIndex];
                        rAp6 node = end;
                        while (node != start)
                        {
                            edge = pred[node.mApJ()];
                            i = edge.nAyb();
                            int available;
                            if (node != edge.Target)
                            {
                                available = flow[i];
                                node = edge.Target;
                            }
                            else
                            {
                                available = residual[i];
                                node = edge.Source;
                            }
                            if (available < amount)
                            {
                                amount = available;
                            }
                        }
                        if (amount > -excess[endIndex])
                        {
                            amount = -excess[endIndex];
                        }

                        // augment along the path
                        node = end;
                        while (node != start)
                        {
                            edge = pred[node.mApJ()];
                            i = edge.nAyb();
                            if (node != edge.Target)
                            {
                                flow[i] -= amount;
                                residual[i] += amount;
                                node = edge.Target;
                            }
                            else
                            {
                                flow[i] += amount;
                                residual[i] -= amount;
                                node = edge.Source;
                            }
                        }
                        excess[startIndex] -= amount;
                        excess[endIndex] += amount;
                    }
                    nc.fj57();
                }

                delta /= 2;
            }

            // restore reversed edges
            ec = reversedEdges.thhs();
            while (ec.vj5N())
            {
                edge = ec.SjnK;
                i = edge.nAyb();
                flow[i] = capacity[i] - flow[i];
                graph.ReverseEdge(edge);
                ec.fj57();
            }

            // the flow is feasible if no auxiliary edge is used
            bool feasible = true;
            ec = auxiliaryEdges.thhs();
            while (ec.vj5N())
            {
                edge = ec.SjnK;
                if (flow[edge.nAyb()] != 0)
                {
                    feasible = false;
                }
                ec.fj57();
            }

            ec = auxiliaryEdges.thhs();
            while (ec.vj5N())
            {
                edge = ec.SjnK;
                graph.kjbl(edge);
                ec.fj57();
            }

            if (!feasible)
            {
                throw new Exception("Internal error: no feasible flow found!");
            }

            // write the flow and compute its cost
            int totalCost = 0;
            ec = graph.Cjbp();
            while (ec.vj5N())
            {
                edge = ec.SjnK;
                i = edge.nAyb();
                flow[i] += lowerCapacity[i];
                totalCost += flow[i] * cost[i];
                flowMap.SetInt(edge, flow[i]);
                ec.fj57();
            }

            // normalize potentials
            int minPotential = int.MaxValue;
            for (int n = 0; n < nodeCount; n++)
            {
                if (potential[n] < minPotential)
                {
                    minPotential = potential[n];
                }
            }

            if (potentialMap != null)
            {
                nc = graph.Vjbm();
                while (nc.vj5N())
                {
                    rAp6 node = nc.qjnJ;
                    potentialMap.SetInt(node, potential[node.mApJ()] - minPotential);
                    nc.fj57();
                }
            }

            if (checkNegativeCycles)
            {
                int[] reached = new int[nodeCount];
                for (int n = 0; n < nodeCount; n++)
                {
                    if (reached[n] == 0)
                    {
                        if (!IsFreeOfNegativeCycles(n, reached))
                        {
                            throw new Exception("Internal error: negative cost cycle found!");
                        }
                    }
                }
            }

            // postprocess for statistics
            statistics.Stop();
            return totalCost;
        }

        /// <summary>
        /// Used to solve the integral minimum cost flow problem for g
        /// with lower edge capacities of 0. </summary>
        /// <param name="g"> The graph on which to operate. </param>
        /// <param name="upper"> IDataProvider with nonnegative integer entries for bounding
        /// edge capacities. </param>
        /// <param name="costs"> IDataProvider with integer entries for edge costs. </param>
        /// <param name="supplies"> IDataProvider with integer entries indicating positive supply,
        /// negative demand or transit nodes. </param>
        /// <param name="flowMap"> Returned with feasible min cost flow values. </param>
        /// <param name="potentialMap"> Returned with the node potentials or null. </param>
        /// <returns> The cost of the minimum cost flow. </returns>
        public virtual int Solve(Graph g, IDataProvider upper, IDataProvider costs, IDataProvider supplies, XqXT flowMap, NqCc potentialMap)
        {
            // lower capacities are all zero 
            XqXT lower = g.Cjb0();

            int result;
            try
            {
                result = Solve(g, lower, upper, costs, supplies, flowMap, potentialMap);
            }
            finally
            {
                g.Fjbv(lower);
            }

            return result;
        }

        /// <summary>
        /// Used to solve the integral minimum cost flow problem for g. </summary>
        /// <param name="g"> The graph on which to operate. </param>
        /// <param name="source"> Node with supply. </param>
        /// <param name="target"> Node with demand. </param>
        /// <param name="upper"> Edge map with nonnegative integer entries for bounding
        /// edge capacities. </param>
        /// <param name="costs"> Edge map with integer entries for edge costs. </param>
        /// <param name="flowMap"> Returned with feasible min cost flow values. </param>
        /// <param name="potentialMap"> Returned with the node potentials or null. </param>
        /// <returns> The cost of the minimum cost flow. </returns>
        public virtual int Solve(Graph g, rAp6 source, rAp6 target, IDataProvider upper, IDataProvider costs, XqXT flowMap, NqCc potentialMap)
        {
            // determine supply of node 
            int supplyValue = phGr.ahGs(g, source, target, upper, flowMap);

            // create supply node map 
            NqCc supplyMap = g.IjbT();
            supplyMap.SetInt(source, supplyValue);
            supplyMap.SetInt(target, -supplyValue);

            // perform algorithm 
            int minCost = Solve(g, upper, costs, supplyMap, flowMap, potentialMap);

            // clean up 
            g.Djb6(supplyMap);

            return minCost;
        }

        // used to initialize the solution procedure
        // fills the instance variables with values that are needed
        // during the calculation
        private void Initialize(Graph g, IDataProvider lower, IDataProvider upper, IDataProvider costs, IDataProvider supplies)
        {
            this.graph = g;
            edgeCount = graph.vAmy();
            nodeCount = graph.yAmf();

            //------ fill node array ------
            // reset graph specific local variables 
            lowerCapacity = new int[edgeCount];
            upperCapacity = new int[edgeCount];
            cost = new int[edgeCount];

            supply = new int[nodeCount];
            distance = new int[nodeCount];

            // priority queue 
            queue = new BinaryHeap(nodeCount);
            queueItems = new QueueItem[nodeCount];
            finishedNodes = new int[nodeCount];

            this.capacityBound = 1;

            //------ fill arrays ------
            gqJh nc = graph.Vjbm();
            while (nc.vj5N())
            {
                rAp6 v = nc.qjnJ;
                int vIndex = v.mApJ();
                queueItems[vIndex] = new QueueItem(v, vIndex);
                this.supply[vIndex] = supplies.GetInt(v);
                if (this.supply[vIndex] > 0)
                {
                    capacityBound += this.supply[vIndex];
                }
                nc.fj57();
            }
            fqJR ec = graph.Cjbp();
            while (ec.vj5N())
            {
                Edge e = ec.SjnK;
                int i = e.nAyb();
                cost[i] = costs.GetInt(e);
                if (lower != null)
                {
                    lowerCapacity[i] = lower.GetInt(e);
                }
                upperCapacity[i] = upper.GetInt(e);
                if (lowerCapacity[i] < 0 || upperCapacity[i] < 0)
                {
                    throw new InvalidInputException("found negative capacity");
                }
                if (lowerCapacity[i] > upperCapacity[i])
                {
                    throw new InvalidInputException("found lCap > uCap");
                }
                if (upperCapacity[i] == int.MaxValue)
                {
                    upperCapacity[i] = capacityBound;
                    if (lowerCapacity[i] == int.MaxValue)
                    {
                        throw new InvalidInputException("found infinite lCap");
                    }
                }
                ec.fj57();
            }
        }

        // Dijkstra's algorithm on reduced costs using a binary heap.
        // Searches a shortest path in the residual network from start
        // to a node whose excess is at most -delta, considering only
        // edges with residual capacity of at least delta.
        // Updates the potentials of all finished nodes and
        // returns the node found or null if there is none.
        private rAp6 ShortestPath(rAp6 start, int delta, int[] edgeCost, int[] residual, int[] edgeFlow, int[] excess, Edge[] pred)
        {
            for (int n = 0; n < nodeCount; n++)
            {
                distance[n] = int.MaxValue;
            }

            rAp6 found = null;
            int si = start.mApJ();
            // start is the only node with distance zero 
            distance[si] = 0;
            queue.Clear();
            queue.Insert(0, queueItems[si]);
            finishedCount = 0;     // reset temp variable to count processed nodes 

            while (!queue.IsEmpty)
            {
                statistics.ExtractMins++;
                // extract one node 
                QueueItem item = queue.Min();
                queue.Remove(item);
                rAp6 node = item.Node;
                int ui = item.Index;
                // mark as finished 
                finishedNodes[finishedCount++] = ui;

                // a node with sufficient demand ends the search
                if (excess[ui] <= -delta)
                {
                    found = node;
                    break;
                }

                int baseDistance = distance[ui] + potential[ui];
                //scan out edges of current node to update border
                Edge e = node.GApt;
                while (e != null)
                {
                    int ei = e.nAyb();
                    if (residual[ei] >= delta)
                    {
                        int wi = e.Target.mApJ();
                        int dist = baseDistance - potential[wi] + edgeCost[ei];
                        if (dist < distance[wi])
                        {
                            if (distance[wi] != int.MaxValue)
                            {
                                queue.DecreaseKey(queueItems[wi], dist);
                            }
                            else
                            {
                                queue.Insert(dist, queueItems[wi]);
                            }
                            distance[wi] = dist;            //set distance, 
                            pred[wi] = e;             //store path 
                        }
                    }
                    e = e.gAyd; // go to next edge 
                }
                //scan in edges of current node in reverse direction
                e = node.CApn;
                while (e != null)
                {
                    int ei = e.nAyb();
                    if (edgeFlow[ei] >= delta)
                    {
                        int wi = e.Source.mApJ();
                        int dist = baseDistance - potential[wi] - edgeCost[ei];
                        if (dist < distance[wi])
                        {
                            if (distance[wi] != int.MaxValue)
                            {
                                queue.DecreaseKey(queueItems[wi], dist);
                            }
                            else
                            {
                                queue.Insert(dist, queueItems[wi]);
                            }
                            distance[wi] = dist;            //set distance, 
                            pred[wi] = e;             //store path 
                        }
                    }
                    e = e.cAyg;
                }
            }

            //update potentials of finished nodes 
            if (found != null)
            {
                int foundDistance = distance[found.mApJ()];
                for (int j = finishedCount - 1; j >= 0; j--)
                {
                    int u = finishedNodes[j];
                    potential[u] += distance[u] - foundDistance;
                }
            }

            return found;
        }

        // Bellman-Ford search from the given node in the residual network.
        // Marks all reached nodes and returns false if a negative cost
        // cycle exists.
        private bool IsFreeOfNegativeCycles(int startIndex, int[] reached)
        {
            Graph g = graph;

            int i;
            for (i = 0; i < nodeCount; i++)
            {
                distance[i] = int.MaxValue;
            }

            distance[startIndex] = 0;
            reached[startIndex] = 1;

            for (i = 0; i <= graph.yAmf() - 1; i++)
            {
                fqJR ec = g.Cjbp();
                while (ec.vj5N())
                {
                    Edge e = ec.SjnK;
                    int ei = e.nAyb();
                    int vi = e.Source.mApJ();
                    int wi = e.Target.mApJ();

                    // check if edge is not saturated 
                    if (flow[ei] < upperCapacity[ei] && distance[vi] != int.MaxValue)
                    {
                        int dist = distance[vi] + cost[ei];
                        if (distance[wi] > dist)
                        {
                            distance[wi] = dist;
                            reached[wi] = 1;
                        }
                    }
                    // check if edge is not empty 
                    if (flow[ei] > lowerCapacity[ei] && distance[wi] != int.MaxValue)
                    {
                        int dist = distance[wi] - cost[ei];
                        if (distance[vi] > dist)
                        {
                            distance[vi] = dist;
                            reached[vi] = 1;
                        }
                    }
                    ec.fj57();
                }
            }

            fqJR check = g.Cjbp();
            while (check.vj5N())
            {
                Edge e = check.SjnK;
                int ei = e.nAyb();
                int vi = e.Source.mApJ();
                int wi = e.Target.mApJ();

                if (distance[vi] != int.MaxValue && flow[ei] < upperCapacity[ei])
                {
                    if (distance[wi] > distance[vi] + cost[ei])
                    {
                        return false;
                    }
                }
                if (distance[wi] != int.MaxValue && flow[ei] > lowerCapacity[ei])
                {
                    if (distance[vi] > distance[wi] - cost[ei])
                    {
                        return false;
                    }
                }
                check.fj57();
            }

            return true;
        }

        /// <summary>
        /// Used to store nodes within the priority queue.
        /// </summary>
        internal class QueueItem
        {
            internal int Key;
            internal rAp6 Node;
            internal int Index;
            internal int Position;

            internal QueueItem(rAp6 node, int index)
            {
                Node = node;
                Index = index;
            }
        }


        /// <summary>
        /// Binary heap of queue items ordered by their keys. </summary>
        internal class BinaryHeap
        {
            //The heap items, starting at position 1.
            private QueueItem[] items;

            // length of the priority queue 
            private int size;

            // constructor
            internal BinaryHeap(int capacity)
            {
                items = new QueueItem[capacity + 2];
                size = 0;
            }

            //Inserts one element into the queue with the given key.
            public virtual void Insert(int key, QueueItem item)
            {
                ++size;

                // initialize element member variables 
                item.Key = key;
                item.Position = size;

                SiftUp(size, item);
            }

            //Clears all entries from the queue.
            public virtual void Clear()
            {
                for (var i = 1; i <= size; i++)
                {
                    items[i] = null;
                }

                size = 0;
            }


            // Inserts an element at the given position and 
            // moves it up into its adequate
            // position in the queue. Does not increase the size of the queue.
            public virtual void SiftUp(int position, QueueItem item)
            {
                items[0] = item;
                var parent = position / 2;
                var t = items[parent];

                while (t.Key > item.Key)
                {
                    items[position] = t;
                    t.Position = position;
                    position = parent;
                    parent = parent >> 1;
                    t = items[parent];
                }

                items[position] = item;
                item.Position = position;
            }

            // Inserts an element at the given position and 
            // moves it down into its adequate
            // position in the queue.
            // Does not increase the size of the queue.
            public virtual void SiftDown(int position, QueueItem item)
            {
                var child = position << 1;

                items[size + 1] = items[size];

                while (child <= size)
                {
                    var t = items[child];
                    if (child < size && items[child + 1].Key < t.Key)
                    {
                        t = items[++child];
                    }
                    if (item.Key <= t.Key)
                    {
                        break;
                    }
                    items[position] = t;
                    t.Position = position;
                    position = child;
                    child = child << 1;
                }
                items[position] = item;
                item.Position = position;
            }

            //Removes an element from the priority queue.
            public virtual void Remove(QueueItem item)
            {
                var last = items[size];
                items[size] = null;
                --size;

                if (item != last)
                {
                    if (last.Key <= item.Key)
                    {
                        SiftUp(item.Position, last);
                    }
                    else
                    {
                        SiftDown(item.Position, last);
                    }
                }
            }

            //Decreases the key of the item to newKey.
            public virtual void DecreaseKey(QueueItem item, int newKey)
            {
                item.Key = newKey;
                SiftUp(item.Position, item);
            }

            //Returns the first element in the priority queue without 
            //removing it (runtime O(1)).
            public virtual QueueItem Min()
            {
                return items[1];
            }

            public virtual bool IsEmpty
            {
                get
                {
                    return (size == 0);
                }
            }

            public virtual int Count()
            {
                return size;
            }

        }

        /// <summary>
        /// Used to record some statistics. </summary>
        private class RunStatistics
        {
            private string time;
            private nqat timer;

            internal int Scalings;
            internal int Augmentations;
            internal int ExtractMins;

            internal RunStatistics()
            {
                timer = new nqat();
            }

            public virtual void Reset()
            {
                Scalings = 0;
                Augmentations = 0;
                ExtractMins = 0;
                time = "0";
                timer.b();
                timer.fqaL();
            }

            public virtual void Stop()
            {
                time = timer.ToString();
            }

            public override string ToString()
            {
                return "\nMinCostFlow-Statistics:" + "\n   Time: " + time + "\n   Scalings: " + Scalings + "\n   Augmentations : " + Augmentations + "\n   ExtractMins: " + ExtractMins;
            }
        }
    }
}
