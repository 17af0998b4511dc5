using System;
using zaldaNia.Algorithms.Util;
using zaldaNia.Algorithms;

namespace zaldaNia.Algorithms
{
  /// <summary>
  ///  Solves the minimum cost flow problem with the capacity scaling variant of the successive shortest path algorithm.
  /// </summary>
  /// <remarks>
  /// The shortest paths are calculated on reduced costs by a Dijkstra search that uses a node priority queue with a decrease priority operation.
  /// </remarks>
  class MinCostFlow
  {
    // member variables necessary for flow
    private Graph G;
    int[] flow;
    int[] uCap;
    int[] lCap;
    int[] cost;
    int[] distance;
    int[] supply;
    int[] potential;
    int nn;
    int mm;
    int infiniteCapacity;
    Stats statistics;
    bool doCheckNegativeCycles = false;
    IIntNodePriorityQueue queue = null;
    bool useDefaultQueue = true;

    /// <summary> 
    ///   Creates a new instance that uses a default priority queue.
    /// </summary>
    public MinCostFlow()
    {
      statistics = new Stats();
      doCheckNegativeCycles = false;
      useDefaultQueue = true;
    }



    /// <summary> 
    ///   Sets the priority queue used by the shortest path search.
    /// </summary>
    public virtual IIntNodePriorityQueue PriorityQueue
    {
      set
      {
        useDefaultQueue = false;
        queue = value;
      }
    }

    /// <summary> 
    ///   Sets whether the calculated flow is checked for negative cost cycles.
    /// </summary>
    public virtual bool CheckNegativeCycles
    {
      set { this.doCheckNegativeCycles = value; }
    }

    /// <summary>Gets the statistics of the last MinCostFlow run.</summary>
    /// <returns>a string containing time, scalings, augmentations and extract-mins.</returns>
    public virtual string Statistics
    {
      get { return statistics.ToString(); }
    }

    private void Init(Graph graph,
                      IAccessor lowerMapper,
                      IAccessor upperMapper,
                      IAccessor costMapper,
                      IAccessor supplyMapper)
    {
      G = graph;
      mm = G.EdgeCount;
      nn = G.NodeCount;

      lCap = new int[mm];
      uCap = new int[mm];
      cost = new int[mm];
      supply = new int[nn];
      distance = new int[nn];

      if (useDefaultQueue)
      {
        queue = new ArrayIntNodePriorityQueue(G);
      }

      infiniteCapacity = 1;

      //initialize node variables
      for (INodeCursor nc = G.GetNodeCursor(); nc.Ok; nc.Next())
      {
        Node node = nc.Node;
        int nIndex = node.Index;
        supply[nIndex] = supplyMapper.GetInt(node);
        if (supply[nIndex] > 0)
          infiniteCapacity += supply[nIndex];
      }

      //initialize edge variables
      for (IEdgeCursor ec = G.GetEdgeCursor(); ec.Ok; ec.Next())
      {
        Edge edge = ec.Edge;
        int eIndex = edge.Index;

        cost[eIndex] = costMapper.GetInt(edge);
        if (lowerMapper != null)
          lCap[eIndex] = lowerMapper.GetInt(edge);
        uCap[eIndex] = upperMapper.GetInt(edge);

        if (lCap[eIndex] < 0 || uCap[eIndex] < 0)
        {
          throw new InvalidGraphStructureException("found negative capacity");
        }
        if (lCap[eIndex] > uCap[eIndex])
        {
          throw new InvalidGraphStructureException("found lCap > uCap");
        }
        if (uCap[eIndex] == Int32.MaxValue)
        {
          uCap[eIndex] = infiniteCapacity;
          if (lCap[eIndex] == Int32.MaxValue)
          {
            throw new InvalidGraphStructureException("found infinite lCap");
          }
        }
      }
    }


    /// <summary> 
    ///   Calculates a minimum cost flow that satisfies the given supplies and the lower and upper edge bounds.
    /// </summary>
    /// <param name="graph">input graph</param>
    /// <param name="lower">Accessor for lower edge bounds, may be null</param>
    /// <param name="upper">Accessor for upper edge bounds</param>
    /// <param name="cost">Accessor for cost of edges</param>
    /// <param name="supply">Accessor for the supply of the nodes</param>
    /// <param name="flowMap">receives the flow of each edge</param>
    /// <param name="duals">receives the dual value of each node, may be null</param>
    /// <returns>the total cost of the flow</returns>
    public virtual int MinimalCostFlow([NotNull] Graph graph, [CanBeNull] IAccessor lower, [NotNull] IAccessor upper,
      [NotNull] IAccessor cost, [NotNull] IAccessor supply, [NotNull] IEdgeMap flowMap, [CanBeNull] INodeMap duals)
    {
      statistics.Start();
      Init(graph, lower, upper, cost, supply);

      int maxCost = 0;
      int maxCapacity = 0;
      for (IEdgeCursor ec = G.GetEdgeCursor(); ec.Ok; ec.Next())
      {
        int index = ec.Edge.Index;
        int absCost = Math.Abs(this.cost[index]);
        if (absCost > maxCost)
          maxCost = absCost;
        if (uCap[index] > maxCapacity)
          maxCapacity = uCap[index];
      }

      // calculate the maximal possible path cost
      if ((Int32.MaxValue - 1) / nn < maxCost)
      {
        throw new Exception("MinCostFlow Error: maxPathCost overflow!");
      }
      maxCost = maxCost * nn + 1;

      // connect every node with the first node in both directions
      EdgeList artificialEdges = new EdgeList();
      Node center = G.FirstNode;
      for (INodeCursor nc = G.GetNodeCursor(); nc.Ok; nc.Next())
      {
        Node node = nc.Node;
        if (node != center)
        {
          artificialEdges.Add(G.CreateEdge(node, center));
          artificialEdges.Add(G.CreateEdge(center, node));
        }
      }

      mm = G.EdgeCount;
      potential = new int[nn];
      flow = new int[mm];
      int[] excess = new int[nn];
      Edge[] pred = new Edge[nn];
      int[] capacity = new int[mm];
      int[] edgeCost = new int[mm];
      int[] residual = new int[mm];

      for (INodeCursor nc = G.GetNodeCursor(); nc.Ok; nc.Next())
      {
        int index = nc.Node.Index;
        int nodeSupply = this.supply[index];
        int absSupply = Math.Abs(nodeSupply);
        if (absSupply > maxCapacity)
          maxCapacity = absSupply;
        excess[index] = nodeSupply;
      }

      for (IEdgeCursor ec = artificialEdges.GetEdgeCursor(); ec.Ok; ec.Next())
      {
        int index = ec.Edge.Index;
        capacity[index] = Int32.MaxValue;
        edgeCost[index] = maxCost;
        residual[index] = Int32.MaxValue;
      }

      // remove lower bounds and reverse edges with negative cost
      EdgeList reversedEdges = new EdgeList();
      for (IEdgeCursor ec = G.GetEdgeCursor(); ec.Ok; ec.Next())
      {
        Edge edge = ec.Edge;
        int index = edge.Index;
        int sourceIndex = edge.Source.Index;
        int targetIndex = edge.Target.Index;
        if (capacity[index] == Int32.MaxValue)
          continue;

        capacity[index] = uCap[index];
        edgeCost[index] = this.cost[index];
        int lowerBound = lCap[index];
        if (lowerBound != 0)
        {
          excess[sourceIndex] -= lowerBound;
          excess[targetIndex] += lowerBound;
          capacity[index] -= lowerBound;
        }
        residual[index] = capacity[index];
        if (edgeCost[index] < 0)
        {
          reversedEdges.Add(edge);
          excess[sourceIndex] -= capacity[index];
          excess[targetIndex] += capacity[index];
          edgeCost[index] = -edgeCost[index];
          G.ReverseEdge(edge);
        }
      }

      int delta = 1;
      maxCapacity = maxCapacity * mm / (nn * nn);

      // pick commensurate values to capacities and supplies
      while (maxCapacity >= delta)
      {
        delta *= 2;
      }

      AbortHandler abortHandler = AbortHandler.GetFromGraph(graph);

      // Start phase loop
      try
      {
      while (delta > 0)
      {
        statistics.scalings++;

        // saturate edges with negative reduced cost, empty edges with positive reduced cost
        for (IEdgeCursor ec = G.GetEdgeCursor(); ec.Ok; ec.Next())
        {
          Edge edge = ec.Edge;
          int index = edge.Index;
          int sourceIndex = edge.Source.Index;
          int targetIndex = edge.Target.Index;
          int reducedCost = edgeCost[index] + potential[sourceIndex] - potential[targetIndex];
          if (residual[index] >= delta && reducedCost < 0)
          {
            excess[targetIndex] += residual[index];
            excess[sourceIndex] -= residual[index];
            flow[index] = capacity[index];
            residual[index] = 0;
          }
          else if (flow[index] >= delta && reducedCost > 0)
          {
            excess[sourceIndex] += flow[index];
            excess[targetIndex] -= flow[index];
            flow[index] = 0;
            residual[index] = capacity[index];
          }
        }

        // Shortest path iterations
        for (INodeCursor nc = G.GetNodeCursor(); nc.Ok; nc.Next())
        {
          Node node = nc.Node;
          int nodeIndex = node.Index;

          while (excess[nodeIndex] >= delta)
          {
            abortHandler.Check();
            statistics.augmentations++;
            Node lastScanned = Augmentation(node, delta, edgeCost, residual, flow, excess, pred);
            if (lastScanned == null)
              break;

            int target = lastScanned.Index;
            int amount = excess[nodeIndex];
            Node p = lastScanned;

            // find the bottleneck of the path
            while (p != node)
            {
              Edge edge = pred[p.Index];
              int index = edge.Index;
              int available;
              if (p != edge.Target)
              {
                available = flow[index];
                p = edge.Target;
              }
              else
              {
                available = residual[index];
                p = edge.Source;
              }
              if (available < amount)
                amount = available;
            }
            if (amount > -excess[target])
              amount = -excess[target];

            // augment along the path
            p = lastScanned;
            while (p != node)
            {
              Edge edge = pred[p.Index];
              int index = edge.Index;
              if (p != edge.Target)
              {
                flow[index] -= amount;
                residual[index] += amount;
                p = edge.Target;
              }
              else
              {
                flow[index] += amount;
                residual[index] -= amount;
                p = edge.Source;
              }
            }
            excess[nodeIndex] -= amount;
            excess[target] += amount;
          }
        }
        delta /= 2;
      }
      }
      catch
      {
        for (IEdgeCursor ec = reversedEdges.GetEdgeCursor(); ec.Ok; ec.Next())
        {
          G.ReverseEdge(ec.Edge);
        }
        for (IEdgeCursor ec = artificialEdges.GetEdgeCursor(); ec.Ok; ec.Next())
        {
          G.RemoveEdge(ec.Edge);
        }
        throw;
      }

      // restore reversed edges
      for (IEdgeCursor ec = reversedEdges.GetEdgeCursor(); ec.Ok; ec.Next())
      {
        Edge edge = ec.Edge;
        int index = edge.Index;
        flow[index] = capacity[index] - flow[index];
        G.ReverseEdge(edge);
      }

      bool found = true;
      for (IEdgeCursor ec = artificialEdges.GetEdgeCursor(); ec.Ok; ec.Next())
      {
        if (flow[ec.Edge.Index] != 0)
          found = false;
      }
      for (IEdgeCursor ec = artificialEdges.GetEdgeCursor(); ec.Ok; ec.Next())
      {
        G.RemoveEdge(ec.Edge);
      }
      if (!found)
      {
        throw new Exception("MinCostFlow Error: no feasible flow found!");
      }

      int totalCost = 0;
      for (IEdgeCursor ec = G.GetEdgeCursor(); ec.Ok; ec.Next())
      {
        Edge edge = ec.Edge;
        int index = edge.Index;
        flow[index] += lCap[index];
        totalCost += flow[index] * this.cost[index];
        flowMap.SetInt(edge, flow[index]);
      }

      int minPotential = Int32.MaxValue;
      for (int i = 0; i < nn; i++)
      {
        if (potential[i] < minPotential)
          minPotential = potential[i];
      }
      if (duals != null)
      {
        for (INodeCursor nc = G.GetNodeCursor(); nc.Ok; nc.Next())
        {
          Node node = nc.Node;
          duals.SetInt(node, potential[node.Index] - minPotential);
        }
      }

      if (doCheckNegativeCycles)
      {
        int[] visited = new int[nn];
        for (int i = 0; i < nn; i++)
        {
          if (visited[i] == 0 && !CheckNegativeCycle(i, visited))
          {
            throw new Exception("MinCostFlow check Error: found negative cost cycle!");
          }
        }
      }

      statistics.Stop();
      return totalCost;
    }

    /// <summary> 
    ///   Calculates a minimum cost flow that satisfies the given supplies and upper edge bounds; all lower bounds are zero.
    /// </summary>
    /// <param name="graph">input graph</param>
    /// <param name="upper">Accessor for upper edge bounds</param>
    /// <param name="cost">Accessor for cost of edges</param>
    /// <param name="supply">Accessor for the supply of the nodes</param>
    /// <param name="flowMap">receives the flow of each edge</param>
    /// <param name="duals">receives the dual value of each node, may be null</param>
    /// <returns>the total cost of the flow</returns>
    public virtual int MinimalCostFlow([NotNull] Graph graph, [NotNull] IAccessor upper, [NotNull] IAccessor cost,
      [NotNull] IAccessor supply, [NotNull] IEdgeMap flowMap, [CanBeNull] INodeMap duals)
    {
      IEdgeMap lower = graph.CreateEdgeMap();
      try
      {
        return MinimalCostFlow(graph, (IAccessor) lower, upper, cost, supply, flowMap, duals);
      }
      finally
      {
        graph.DisposeEdgeMap(lower);
      }
    }

    /// <summary> 
    ///   Calculates a maximum flow from <code>source</code> to <code>sink</code> with minimum cost.
    /// </summary>
    /// <param name="graph">input graph</param>
    /// <param name="source">the source of the flow</param>
    /// <param name="sink">the sink of the flow</param>
    /// <param name="upper">Accessor for upper edge bounds</param>
    /// <param name="cost">Accessor for cost of edges</param>
    /// <param name="flowMap">receives the flow of each edge</param>
    /// <param name="duals">receives the dual value of each node, may be null</param>
    /// <returns>the total cost of the flow</returns>
    public virtual int MinimalCostFlow([NotNull] Graph graph, [NotNull] Node source, [NotNull] Node sink,
      [NotNull] IAccessor upper, [NotNull] IAccessor cost, [NotNull] IEdgeMap flowMap, [CanBeNull] INodeMap duals)
    {
      int maxFlow = new MaxFlow().Calculate(graph, source, sink, upper, flowMap);
      INodeMap supply = graph.CreateNodeMap();
      try
      {
        supply.SetInt(source, maxFlow);
        supply.SetInt(sink, -maxFlow);
        return MinimalCostFlow(graph, upper, cost, (IAccessor) supply, flowMap, duals);
      }
      finally
      {
        graph.DisposeNodeMap(supply);
      }
    }


    /// <summary>
    /// Checks with the Bellman-Ford algorithm whether a negative cost cycle can be reached from a node in the residual network.
    /// </summary>
    /// <param name="source">the index of the start node</param>
    /// <param name="visited">marks every node that has been reached</param>
    /// <returns>true if no negative cost cycle was found, false otherwise</returns>
    private bool CheckNegativeCycle(int source, int[] visited)
    {
      // STATION 1 - Set distance labels to infinite for all
      // the nodes in the graph except the source node.

      for (int i = 0; i < nn; ++i)
      {
        distance[i] = Int32.MaxValue;
      }

      // set first node
      distance[source] = 0;
      visited[source] = 1;

      for (int scan = 0; scan <= G.NodeCount - 1; scan++)
      {
        for (IEdgeCursor ec = G.GetEdgeCursor(); ec.Ok; ec.Next())
        {
          Edge edge = ec.Edge;
          int index = edge.Index;
          int n_ind = edge.Source.Index;
          int m_ind = edge.Target.Index;

          // if edge (i,j) has residual capacity
          if (flow[index] < uCap[index] && distance[n_ind] != Int32.MaxValue)
          {
            int newDistance = distance[n_ind] + cost[index];
            if (distance[m_ind] > newDistance)
            {
              distance[m_ind] = newDistance;
              visited[m_ind] = 1;
            }
          }
          // if edge (j,i) can be traversed backwards
          if (flow[index] > lCap[index] && distance[m_ind] != Int32.MaxValue)
          {
            int newDistance = distance[m_ind] - cost[index];
            if (distance[n_ind] > newDistance)
            {
              distance[n_ind] = newDistance;
              visited[n_ind] = 1;
            }
          }
        }
      }

      for (IEdgeCursor ec = G.GetEdgeCursor(); ec.Ok; ec.Next())
      {
        Edge edge = ec.Edge;
        int index = edge.Index;
        int n_ind = edge.Source.Index;
        int m_ind = edge.Target.Index;

        if (distance[n_ind] != Int32.MaxValue && flow[index] < uCap[index]
            && distance[m_ind] > distance[n_ind] + cost[index])
          return false;
        if (distance[m_ind] != Int32.MaxValue && flow[index] > lCap[index]
            && distance[n_ind] > distance[m_ind] - cost[index])
          return false;
      }
      return true;
    }

    /// <summary>
    /// This method searches a shortest path on reduced costs from a node to a node with enough negative excess
    /// and updates the potentials of all scanned nodes.
    /// </summary>
    /// <param name="source">first node to perform augmentation</param>
    /// <param name="delta">scaling factor</param>
    /// <param name="edgeCost">costs of edges</param>
    /// <param name="residual">residual capacities of edges</param>
    /// <param name="flow">current flow of edges</param>
    /// <param name="excess">excess of nodes</param>
    /// <param name="pred">predecessor array</param>
    /// <returns>the node with enough negative excess that ends the path, or null if none was reached</returns>
    Node Augmentation(Node source, int delta, int[] edgeCost, int[] residual, int[] flow, int[] excess,
                      Edge[] pred)
    {
      queue.Clear();

      for (int j = 0; j < nn; j++)
      {
        distance[j] = Int32.MaxValue;
      }

      Node lastScanned = null;
      ObjectList scannedNodes = new ObjectList(200);
      distance[source.Index] = 0;
      queue.Add(source, 0);

      // MAIN PICKING LOOP:
      // take out nodes from candidates and scan all edges for residual capacity
      while (!queue.IsEmpty)
      {
        statistics.extractMins++;
        Node n = queue.RemoveMin();
        int n_index = n.Index;
        scannedNodes.Add(n);

        // check whether visited node has enough negative excess
        if (excess[n_index] <= -delta)
        {
          lastScanned = n;
          break;
        }

        int pathCost = distance[n_index] + potential[n_index];

        // edges which can be traversed forward with enough residual capacity
        for (Edge edge = n.FirstOutEdge; edge != null; edge = edge.NextOutEdge)
        {
          int e_index = edge.Index;
          if (residual[e_index] < delta)
            continue;

          Node m = edge.Target;
          int m_index = m.Index;
          int newDistance = pathCost - potential[m_index] + edgeCost[e_index];
          if (newDistance < distance[m_index])
          {
            if (distance[m_index] != Int32.MaxValue)
              queue.DecreasePriority(m, newDistance);
            else
              queue.Add(m, newDistance);
            distance[m_index] = newDistance;
            pred[m_index] = edge;
          }
        }

        // edges which can be traversed backwards with enough flow
        for (Edge edge = n.FirstInEdge; edge != null; edge = edge.NextInEdge)
        {
          int e_index = edge.Index;
          if (flow[e_index] < delta)
            continue;

          Node m = edge.Source;
          int m_index = m.Index;
          int newDistance = pathCost - potential[m_index] - edgeCost[e_index];
          if (newDistance < distance[m_index])
          {
            if (distance[m_index] != Int32.MaxValue)
              queue.DecreasePriority(m, newDistance);
            else
              queue.Add(m, newDistance);
            distance[m_index] = newDistance;
            pred[m_index] = edge;
          }
        }
      }

      if (lastScanned != null)
      {
        int lastDistance = distance[lastScanned.Index];
        for (int i = 0; i < scannedNodes.Count; i++)
        {
          int index = ((Node) scannedNodes[i]).Index;
          potential[index] += distance[index] - lastDistance;
        }
      }
      return lastScanned;
    }

    private class Stats
    {
      private string time;
      private Timer timer;
      internal int scalings;
      internal int augmentations;
      internal int extractMins;

      internal Stats()
      {
        timer = new Timer();
      }

      public virtual void Start()
      {
        scalings = 0;
        augmentations = 0;
        extractMins = 0;
        time = "0";
        timer.Reset();
        timer.Start();
      }

      public virtual void Stop()
      {
        time = timer.ToString();
      }

      public override string ToString()
      {
        return "\nMinCostFlow-Statistics:\n   Time: " + time + "\n   Scalings: " + scalings
          + "\n   Augmentations : " + augmentations + "\n   ExtractMins: " + extractMins;
      }
    }
  }
}
