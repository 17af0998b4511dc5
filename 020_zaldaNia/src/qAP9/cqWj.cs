using System;
using zaldaNia.Algorithms;

namespace qAP9
{
  public class cqWj<T>
  {
    private readonly int hashCode;

    private String qualifier;

    private Type declaringType;

    private string name;

    public cqWj([CanBeNull] Type declaringType, [CanBeNull] String name)
      :
                      this(declaringType, null, name)
    {
    }

    internal cqWj([CanBeNull] Type declaringType, String qualifier, [CanBeNull] String name)
    {
      this.qualifier = qualifier;
      this.mqWO = declaringType;
      Name = name;
      hashCode = (mqWO != null ? mqWO.GetHashCode() : 0)*397 ^ (Name != null ? Name.GetHashCode() : 0);
    }

    [CanBeNull]
    public Type mqWO
    {
      get { return declaringType; }
      private set { declaringType = value; }
    }

    [CanBeNull]
    public String Name
    {
      get { return name; }
      private set { name = value; }
    }

    protected bool DqWY([NotNull] cqWj<T> other)
    {
      return mqWO == other.mqWO && string.Equals(Name, other.Name);
    }

    public override bool Equals([CanBeNull] object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (!(obj.GetType() == GetType())) return false;
      return DqWY((cqWj<T>) obj);
    }

    public override int GetHashCode()
    {
      return hashCode;
    }
  }

  /// <summary>
  /// Assigns weights to the edges of a graph that are used to determine a tree decomposition.
  /// </summary>
  class TreeDecompositionWeighting
  {
    private class NodeInfo
    {
      // the node that corresponds to this class instance
      private readonly rAp6 node;

      // the edges to the predecessors of the node on shortest paths from the start node
      internal readonly Phhn predecessorEdges;

      // the accumulated weight of the paths that pass this node
      internal double dependency;

      // the number of shortest paths from the start node to this node
      internal double pathCount;

      // the distance from the start node
      // The node has not been reached yet iff distance == int.MinValue
      internal int distance;

      internal NodeInfo(rAp6 node)
      {
        this.node = node;
        dependency = 0;
        pathCount = 0;
        distance = Int32.MinValue;
        predecessorEdges = new Phhn();
      }

      // returns the node which corresponds to this instance of the class
      internal virtual rAp6 GetNode()
      {
        return node;
      }
    }

    // the maximum allowed path length
    private int maximumPathLength;

    // the search mode
    private int searchMode;

    // control variable if bends should be allowed
    private bool bendsAllowed;

    // the nodes that are considered; only nodes with a positive value are used
    private NqCc nodeFilter;

    /// <summary>
    /// Constructs a new <code>TreeDecompositionWeighting</code> instance using the default values.
    /// </summary>
    internal TreeDecompositionWeighting()
    {
      SetSearchMode(0);
      SetMaximumPathLength(10);
      SetBendsAllowed(false);
    }

    /// <summary>
    /// Assigns random weights to the edges that connect the given nodes.
    /// </summary>
    /// <param name="graph">the graph to be examined</param>
    /// <param name="nodes">the nodes whose edges get weights</param>
    /// <param name="weights">the edge weights</param>
    private void AssignRandomWeights(zaldaNia.Algorithms.Graph graph, Cqsf nodes, XqXT weights)
    {
      SqD1 randNumber = new SqD1(1234);

      NqCc visited = uhOT.EhOE(new bool[graph.qAm8()]);

      for (gqJh nc = nodes.iqsw(); nc.vj5N(); nc.fj57())
      {
        visited.SetBool(nc.qjnJ, true);
      }

      for (gqJh nc = nodes.iqsw(); nc.vj5N(); nc.fj57())
      {
        for (Edge e = nc.qjnJ.CApn; e != null; e = e.cAyg)
        {
          if (visited.GetBool(e.Source))
          {
            weights.SetDouble(e, randNumber.b());
          }
        }
        for (Edge e = nc.qjnJ.GApt; e != null; e = e.gAyd)
        {
          if (visited.GetBool(e.Target))
          {
            weights.SetDouble(e, randNumber.b());
          }
        }
      }
    }

    /// <summary>
    /// Adds to each edge the weight of the shortest paths between the considered nodes that pass it.
    /// </summary>
    /// <param name="graph">the graph to be examined</param>
    /// <param name="nodes">the nodes whose edges get weights</param>
    /// <param name="weights">the edge weights</param>
    private void AssignPathWeights(zaldaNia.Algorithms.Graph graph, Cqsf nodes, XqXT weights)
    {
      NodeInfo[] infos = new NodeInfo[graph.qAm8()];
      InitializeWeights(nodes, weights, 0d);
      khli progress = khli.shl7(graph);

      for (gqJh sc = SelectStartNodes(nodes).iqsw(); sc.vj5N(); sc.fj57())
      {
        progress.nYq9();
        rAp6 start = sc.qjnJ;
        if (!IsIncluded(start)) continue;

        Cqsf visitOrder = new Cqsf();
        for (gqJh nc = nodes.iqsw(); nc.vj5N(); nc.fj57())
        {
          rAp6 v = nc.qjnJ;
          infos[v.mApJ()] = new NodeInfo(v);
        }

        Cqsf queue = new Cqsf();
        queue.Add(start);
        NodeInfo startInfo = infos[start.mApJ()];
        startInfo.pathCount = 1d;
        startInfo.distance = 0;

        while (!queue.kqOp())
        {
          rAp6 u = queue.GqsS();
          visitOrder.bqOR(u);
          NodeInfo uInfo = infos[u.mApJ()];
          for (fqJR ec = u.QApv(); ec.vj5N(); ec.fj57())
          {
            Edge e = ec.SjnK;
            rAp6 w = e.jAye(u);
            if (!IsIncluded(w) || infos[w.mApJ()] == null) continue;
            NodeInfo wInfo = infos[w.mApJ()];
            if (wInfo.distance < 0)
            {
              wInfo.distance = uInfo.distance + 1;
              if (GetSearchMode() != 2 || wInfo.distance <= GetMaximumPathLength())
              {
                queue.Add(wInfo.GetNode());
              }
            }
            if (wInfo.distance == uInfo.distance + 1)
            {
              wInfo.pathCount += uInfo.pathCount;
              wInfo.predecessorEdges.Add(e);
            }
          }
        }

        while (!visitOrder.kqOp())
        {
          rAp6 w = visitOrder.GqsS();
          NodeInfo wInfo = infos[w.mApJ()];
          for (fqJR ec = wInfo.predecessorEdges.thhs(); ec.vj5N(); ec.fj57())
          {
            Edge e = ec.SjnK;
            NodeInfo vInfo = infos[e.jAye(w).mApJ()];
            if (AreBendsAllowed())
            {
              double share = wInfo.dependency + 1d;
              vInfo.dependency += share;
              weights.SetDouble(e, weights.GetDouble(e) + share * vInfo.pathCount);
            }
            else
            {
              double share = wInfo.pathCount > 0d ? (wInfo.dependency + 1d) * vInfo.pathCount / wInfo.pathCount : 0d;
              vInfo.dependency += share;
              weights.SetDouble(e, weights.GetDouble(e) + share);
            }
          }
        }
      }
    }

    /// <summary>
    /// Assigns weights to the edges of the graph using all nodes of the graph.
    /// </summary>
    internal virtual void AssignWeights(zaldaNia.Algorithms.Graph graph, XqXT weights)
    {
      AssignWeights(graph, new Cqsf(graph.Vjbm()), weights);
    }

    /// <summary>
    /// Assigns weights to the edges that connect the given nodes according to the search mode.
    /// </summary>
    internal virtual void AssignWeights(zaldaNia.Algorithms.Graph graph, Cqsf nodes, XqXT weights)
    {
      // return immediately if the graph is empty
      if (graph.vAmy() == 0) return;

      if (nodes.kqOp()) return;
      if (GetSearchMode() == 3)
      {
        AssignRandomWeights(graph, nodes, weights);
      }
      else
      {
        AssignPathWeights(graph, nodes, weights);
      }
    }

    /// <summary>
    /// Assigns weights to the edges that connect the given nodes, considering only
    /// nodes that have a positive value in the given node map.
    /// </summary>
    internal virtual void AssignWeights(zaldaNia.Algorithms.Graph graph, Cqsf nodes, NqCc filter, XqXT weights)
    {
      // return immediately if the graph is empty
      if (graph.E == 0) return;

      if (nodes.kqOp()) return;
      nodeFilter = filter;
      AssignWeights(graph, nodes, weights);
      nodeFilter = null;
    }

    /// <summary>
    /// Defines the search mode. Mode 3 assigns random weights, mode 2 limits the
    /// search to the maximum path length and mode 1 uses a sample of the start nodes.
    /// </summary>
    internal virtual void SetSearchMode(int mode)
    {
      searchMode = mode;
    }

    internal virtual int GetSearchMode()
    {
      return searchMode;
    }

    /// <summary>
    /// Retrieve the maximum allowed length of a path before splitting occurs.
    /// </summary>
    /// <returns>The maximum allowed path length before split.</returns>
    internal virtual int GetMaximumPathLength()
    {
      return maximumPathLength;
    }

    /// <summary>
    /// Define the maximum allowed length of a path before splitting occurs.
    /// </summary>
    /// <param name="maxPathLength">The maximum allowed path length</param>
    internal virtual void SetMaximumPathLength(int maxPathLength)
    {
      if (maxPathLength > 1)
      {
        maximumPathLength = maxPathLength;
      }
      else
      {
        throw new ArgumentException("Maximum path length must be greater than 1.");
      }
    }

    /// <summary>
    /// Returns whether the edge grouping is allowed to contain bends
    /// </summary>
    /// <returns>whether bends are allowed</returns>
    internal virtual bool AreBendsAllowed()
    {
      return bendsAllowed;
    }

    internal virtual void SetBendsAllowed(bool allowed)
    {
      bendsAllowed = allowed;
    }

    protected virtual void InitializeWeights(Cqsf nodes, XqXT weights, double value)
    {
      for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
      {
        rAp6 v = cursor.qjnJ;
        if (!IsIncluded(v)) continue;
        for (Edge e = v.CApn; e != null; e = e.cAyg)
        {
          if (IsIncluded(e.jAye(v))) weights.SetDouble(e, value);
        }
        for (Edge e = v.GApt; e != null; e = e.gAyd)
        {
          if (IsIncluded(e.jAye(v)))
          {
            weights.SetDouble(e, value);
          }
        }
      }
    }

    protected virtual bool IsIncluded(rAp6 node)
    {
      return nodeFilter == null || nodeFilter.GetInt(node) > 0;
    }

    protected virtual Cqsf SelectStartNodes(Cqsf nodes)
    {
      if (GetSearchMode() == 1)
      {
        SqD1 sqD1 = new SqD1(1234);
        Cqsf cqsf = new Cqsf();
        Lqf3 lqf3 = new Lqf3(nodes);
        int qMax = Math.Min(nodes.Count, (int)gqw7.d(Math.Log(nodes.Count) / Math.Log(2) * 10));
        for (int i = 0; i < qMax; i++)
        {
          // need a random permutation to be sure that no candidate
          // is chosen twice
          int nextIndex = sqD1.ejsh(lqf3.get_Count());
          cqsf.Add(lqf3.get_Item(nextIndex));
          if (nextIndex != lqf3.get_Count() - 1)
          {
            lqf3.set_Item(nextIndex, lqf3.rm(lqf3.get_Count() - 1));
          }
          else
          {
            lqf3.rm(lqf3.get_Count() - 1);
          }
        }
        return cqsf;
      }
      else
        return nodes;
    }
  }

}
