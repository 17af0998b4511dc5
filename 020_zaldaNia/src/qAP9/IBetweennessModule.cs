/*
 * Finds chains, which are paths walked from one end node to another, after temporarily hiding
 * every node and edge that may not lie inside one. Hidden are nodes whose EApx() value exceeds 2
 * or that are marked in the bhYQ.Thuh map, edges joining different groups, and some edges at nodes
 * with an EApx() value of 2 when edge weights are present. Negative-weight edges are reversed
 * during the search. The remaining components are searched one group at a time. Before the result
 * is returned, all hiding, filtering and reversal are undone in order, and each chain then gains
 * edges next to its end nodes. ChainFinderBase supplies the helpers.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9 {
  #pragma warning disable 1591
  internal class ChainFinder : ChainFinderBase {
    /// <summary>
    /// Graphs and components with fewer nodes than this yield no chains.
    /// </summary>
    private int minimumChainLength = 3;

    public virtual int MinimumChainLength {
      get { return this.minimumChainLength; }
      set { this.minimumChainLength = value; }
    }

    internal override IList<object> FindChains(Graph graph) {
      Lqf3 chains = new Lqf3();
      if (graph.yAmf() < this.minimumChainLength) {
        return chains;
      }

      IDataProvider markedNodes = graph.ijb7(bhYQ.Thuh);
      Cqsf hiddenNodes = new Cqsf();
      gqJh nodeCursor = graph.Vjbm();
      while (nodeCursor.vj5N()) {
        rAp6 node = nodeCursor.qjnJ;
        // These nodes cannot be inner chain nodes, so hiding them splits the graph into candidate
        // pieces.
        if (node.EApx() > 2 || (markedNodes != null && markedNodes.GetBool(node))) {
          hiddenNodes.Add(node);
        }
        nodeCursor.fj57();
      }

      chOO hider = new chOO(graph);
      hider.xjbP(hiddenNodes);
      IDataProvider groupIds = graph.ijb7(bhYQ.RhuR);
      if (groupIds != null) {
        fqJR edgeCursor = graph.Cjbp();
        while (edgeCursor.vj5N()) {
          Edge edge = edgeCursor.SjnK;
          // Edges between groups are hidden so that no chain crosses a group boundary.
          if (ConnectsDifferentGroups(edge, groupIds)) {
            hider.xjbP(edge);
          }
          edgeCursor.fj57();
        }
      }

      IDataProvider weights = graph.ijb7(bhYQ.yhul);
      Phhn reversedEdges = new Phhn();
      // Element 0 is true when there are no weights or all weights are zero, so this block runs
      // only with weights present and at least one nonzero. Negative edges are reversed in both
      // cases.
      if (!this.ReverseNegativeEdges(graph, weights, reversedEdges)[0]) {
        gqJh degreeCursor = graph.Vjbm();
        while (degreeCursor.vj5N()) {
          rAp6 node = degreeCursor.qjnJ;
          if (node.EApx() == 2) {
            fqJR incidentEdges = node.QApv();
            Edge firstEdge = incidentEdges.SjnK;
            // A weight of exactly zero counts as unweighted.
            bool firstWeighted = weights.GetDouble(firstEdge) != 0d;
            incidentEdges.fj57();
            Edge secondEdge = incidentEdges.SjnK;
            bool secondWeighted = weights.GetDouble(secondEdge) != 0d;
            if (firstWeighted != secondWeighted || (firstWeighted && (node.XApW() != 1 || node.YAp5() != 1))) {
              // Hiding the second edge cuts the chain at this node.
              hider.xjbP(secondEdge);
            }
          }
          degreeCursor.fj57();
        }
      }

      IList<object> groups = this.GetGroupIds(graph);
      GhOA groupFilter = null;
      // Without a group map GetGroupIds returns a single null entry, so the loop runs once with no
      // filter.
      if (groups.Count > 1) {
        groupFilter = new GhOA(graph, groupIds);
      }
      foreach (object group in groups) {
        if (groupFilter != null) {
          groupFilter.OY6v(group);
        }
        // Components are recomputed after each group filter step, so they reflect only the current
        // group.
        Cqsf[] components = AhRC.XhRr(graph);
        for (int i = 0; i < components.Length; i++) {
          Cqsf component = components[i];
          if (component.Count < this.minimumChainLength) {
            continue;
          }

          rAp6 firstEnd = null;
          rAp6 secondEnd = null;
          gqJh componentCursor = component.iqsw();
          while (componentCursor.vj5N()) {
            rAp6 node = componentCursor.qjnJ;
            // The first two nodes with an EApx() value of 1 become the chain's ends. A component
            // with fewer than two such nodes, such as a cycle, is skipped.
            if (node.EApx() == 1) {
              if (firstEnd != null) {
                secondEnd = node;
                break;
              }
              firstEnd = node;
            }
            componentCursor.fj57();
          }
          if (firstEnd == null || secondEnd == null) {
            continue;
          }

          Cqsf chainNodes = new Cqsf();
          Phhn chainEdges = new Phhn();
          chainNodes.Add(firstEnd);
          rAp6 current = firstEnd;
          Edge edge = firstEnd.QApv().SjnK;
          while (edge != null) {
            chainEdges.Add(edge);
            rAp6 adjacentNode = edge.jAye(current);
            chainNodes.Add(adjacentNode);
            current = adjacentNode;
            // The walk stops at the first node whose EApx() value is not 2. Example: for a-b-c
            // where a and c have value 1 and b has 2, it collects nodes a, b, c and edges a-b,
            // b-c.
            if (adjacentNode.EApx() != 2) {
              edge = null;
            } else {
              fqJR nextEdges = adjacentNode.QApv();
              while (nextEdges.vj5N()) {
                Edge candidate = nextEdges.SjnK;
                // Takes the incident edge that was not just crossed, so the walk never turns back.
                if (candidate != edge) {
                  edge = candidate;
                  break;
                }
                nextEdges.fj57();
              }
            }
          }
          chains.Add(new thYK((sbyte) 0, chainNodes, chainEdges));
        }
      }

      // The group filter is removed first, then the hider, then the edge reversals, so later steps
      // see the original graph.
      if (groupFilter != null) {
        groupFilter.xY6i();
      }
      hider.xY6i();
      this.ReverseEdges(graph, reversedEdges);
      foreach (thYK chain in chains) {
        // The set of edges already in the chain is passed to AddAdjacentEdges for both ends of the
        // chain's LhYr list.
        oqwb chainEdgeSet = new oqwb((ICollection<object>) chain.fhYL);
        this.AddAdjacentEdges(chain.LhYr.CqsZ(), chain, (ISet<object>) chainEdgeSet);
        this.AddAdjacentEdges(chain.LhYr.mqsy(), chain, (ISet<object>) chainEdgeSet);
      }
      return chains;
    }

    /// <summary>
    /// Two null group values or two equal ones give false; one null and one non-null gives true.
    /// </summary>
    private static bool ConnectsDifferentGroups(Edge edge, IDataProvider groupIds) {
      if (groupIds != null) {
        object tValue = groupIds.Get(edge.Source);
        object iValue = groupIds.Get(edge.Target);
        if (tValue != null) {
          if (tValue.Equals(iValue)) {
            return false;
          }
          else {
            return true;
          }           
        } else {
          return iValue != null;
        }
      } else {
        return false;
      }      
    }
  }

  #pragma warning disable 1591
  internal abstract class ChainFinderBase 
  #pragma warning restore 1591
  {
    #pragma warning disable 1591
    internal abstract IList<object> FindChains(Graph graph);
    #pragma warning restore 1591

    #pragma warning disable 1591
    /// <summary>
    /// Writes each node's EApx() value into degrees.
    /// </summary>
    protected virtual void StoreDegrees(Graph graph, NqCc degrees)
    #pragma warning restore 1591
    {
      gqJh nodeCursor = graph.Vjbm();
      while (nodeCursor.vj5N()) {
        rAp6 node = nodeCursor.qjnJ;
        degrees.SetInt(node, node.EApx());
        nodeCursor.fj57();
      }
    }

    #pragma warning disable 1591
    /// <summary>
    /// Hides every node whose value in the bhYQ.Thuh map is true; does nothing without that map.
    /// </summary>
    protected virtual void HideMarkedNodes(Graph graph, chOO hider)
    #pragma warning restore 1591
    {
      IDataProvider markedNodes = graph.ijb7(bhYQ.Thuh);
      if (markedNodes != null) {
        gqJh nodeCursor = graph.Vjbm();
        while (nodeCursor.vj5N()) {
          rAp6 node = nodeCursor.qjnJ;
          if (markedNodes.GetBool(node)) {
            hider.xjbP(node);
          }
          nodeCursor.fj57();
        }
      }
    }

    #pragma warning disable 1591
    /// <summary>
    /// Lists distinct group values in first-seen node order, or a single null entry when the graph
    /// has no bhYQ.RhuR map.
    /// </summary>
    protected virtual IList<object> GetGroupIds(Graph graph)
    #pragma warning restore 1591
    {
      IDataProvider groupIds = graph.ijb7(bhYQ.RhuR);
      Lqf3 list = new Lqf3();
      if (groupIds != null) {
        oqwb hashSet = new oqwb();
        gqJh nodeCursor = graph.Vjbm();
        while (nodeCursor.vj5N()) {
          object obj = groupIds.Get(nodeCursor.qjnJ);
          if (hashSet.Add(obj)) {
            list.Add(obj);
          }
          nodeCursor.fj57();
        }
      } else {
        list.Add(null);
      }
      return list;
    }

    #pragma warning disable 1591
    /// <summary>
    /// Adds to chain each edge at node that passes both the gAy7() and chainEdges tests.
    /// </summary>
    protected virtual void AddAdjacentEdges(rAp6 node, thYK chain, ISet<object> chainEdges)
    #pragma warning restore 1591
    {
      fqJR edgeCursor = node.QApv();
      while (edgeCursor.vj5N())
      {
        Edge innerEdge = edgeCursor.SjnK;
        if (!innerEdge.gAy7() && mqf8.a<object>(chainEdges, innerEdge))
          chain.a(innerEdge);
        edgeCursor.fj57();
      }
    }

    #pragma warning disable 1591
    /// <summary>
    /// Returns { all weights zero, some but not all zero }, giving { true, false } without weights.
    /// Example: weights 0 and 2 give { false, true }. Each negative edge is reversed and recorded
    /// so that ReverseEdges can restore it.
    /// </summary>
    protected virtual bool[] ReverseNegativeEdges(Graph graph, IDataProvider weights, Phhn reversedEdges)
    #pragma warning restore 1591
    {
      bool flag1 = true;
      bool flag2 = false;
      if (weights != null) {
        fqJR edgeCursor = graph.Cjbp();
        while (edgeCursor.vj5N()) {
          Edge edge = edgeCursor.SjnK;
          double d = weights.GetDouble(edge);
          if (d == 0.0)
            flag2 = true;
          if (d != 0.0)
            flag1 = false;
          if (d < 0.0) {
            graph.ReverseEdge(edge);
            reversedEdges.Add(edge);
          }
          edgeCursor.fj57();
        }
        flag2 = flag2 && !flag1;
      }
      return new bool[2] { flag1, flag2 };
    }

    #pragma warning disable 1591
    /// <summary>
    /// Reverses every recorded edge again, which undoes ReverseNegativeEdges.
    /// </summary>
    protected virtual void ReverseEdges(Graph graph, Phhn edges)
    #pragma warning restore 1591
    {
      fqJR edgeEnumerator = edges.thhs();
      while (edgeEnumerator.vj5N()) {
        graph.ReverseEdge(edgeEnumerator.SjnK);
        edgeEnumerator.fj57();
      }
    }
  }
}
