/*
 * Finds groups of edges that form chains or cycles of nodes with two incident edges, one graph
 * component at a time. A helper records flags and fills removedEdges. Nodes whose EApx value
 * differs from the value recorded in degrees get a temporary dummy neighbor. If every node then
 * has EApx 2, the whole component is walked as one cycle. Otherwise chains are walked from each
 * node with EApx 3, and a chain is kept only if it returns to its start. Dummies are deleted per
 * component, and the hiders and the degrees map are handled once at the end.
 */
using System;
using System.Collections.Generic;

using zaldaNia.Algorithms;

namespace qAP9
{
  /// <summary>
  /// Determines groupings of edges that form chains or cycles of nodes with two incident edges.
  /// If the whole graph forms one cycle, this cycle is a grouping. Otherwise, closed chains that
  /// start and end at a node with three incident edges are grouped if they hold enough nodes.
  /// </summary>
  class ChainEdgeGroupingStrategy : Wqoo
  {
    internal override IList<Object> Gjn0(Graph graph)
    {
      IList<Object> res = new Lqf3();
      // Either graph measure below minimumSize (3 by default) returns the empty list before any
      // maps are created, so no cleanup is needed here.
      if (graph.yAmf() < minimumSize || graph.vAmy() < minimumSize) return res;

      NqCc degrees = graph.IjbT();
      a(graph, degrees);
      chOO hider = new chOO(graph);
      a(graph, hider);
      IDataProvider weights = graph.ijb7(bhYQ.yhul);
      IList<object> components = a(graph);
      GhOA componentHider = null;
      // A single component needs no hiding; componentHider stays null, and the null checks inside
      // and after the loop skip it.
      if (components.Count > 1)
      {
        IDataProvider componentIds = graph.ijb7(bhYQ.RhuR);
        componentHider = new GhOA(graph, componentIds);
      }

      for (IIterator i = mqf8.c<object>(components); i.HasNext(); )
      {
        object component = i.Next();
        if (componentHider != null)
        {
          componentHider.OY6v(component);
        }

        Phhn removedEdges = new Phhn();
        bool[] flags = a(graph, weights, removedEdges);
        bool ignoreWeights = flags[0];
        bool skipCycleTest = flags[1];

        Cqsf dummies = new Cqsf();
        rAp6[] nodes = graph.DAmL();
        for (int n = 0; n < nodes.Length; n++)
        {
          rAp6 node = nodes[n];
          // The new edge from node to its dummy changes node's EApx value, so the degree tests
          // below no longer see node as it currently stands.
          if (node.EApx() != degrees.GetInt(node))
          {
            rAp6 dummy = graph.tjbA();
            graph.fjbV(node, dummy);
            dummies.Add(dummy);
          }
        }

        Cqsf branchNodes = new Cqsf();
        bool allDegreeTwo = true;
        for (gqJh p = graph.Vjbm(); p.vj5N(); p.fj57())
        {
          rAp6 v = p.qjnJ;
          if (v.EApx() != 2)
          {
            allDegreeTwo = false;
          }
          if (v.EApx() == 3)
          {
            branchNodes.Add(v);
          }
        }

        if (allDegreeTwo && graph.yAmf() >= minimumSize && !skipCycleTest)
        {
          // When weights are ignored the cycle is accepted as is; otherwise every node must have
          // nonzero YAp5 and XApW.
          bool closedCycle = ignoreWeights;
          if (!closedCycle)
          {
            closedCycle = true;
            for (gqJh p = graph.Vjbm(); p.vj5N(); p.fj57())
            {
              rAp6 v = p.qjnJ;
              if (v.YAp5() == 0 || v.XApW() == 0)
              {
                closedCycle = false;
                break;
              }
            }
          }
          a(graph, removedEdges);

          if (closedCycle)
          {
            Cqsf cycleNodes = new Cqsf();
            Phhn cycleEdges = new Phhn();
            rAp6 start = graph.aApH;
            Edge firstEdge = start.QApv().SjnK;
            cycleNodes.Add(start);
            cycleEdges.Add(firstEdge);
            rAp6 previous = start;
            // The walk leaves each node by an edge whose other end is not previous. This can only
            // come back to start because every node has EApx 2 here.
            rAp6 current = firstEdge.Source == start ? firstEdge.Target : firstEdge.Source;
            while (current != start)
            {
              cycleNodes.Add(current);
              fqJR ec = current.QApv();
              Edge next = ec.SjnK;
              if (next.jAye(current) == previous)
              {
                ec.fj57();
                next = ec.SjnK;
              }
              cycleEdges.Add(next);
              rAp6 following = next.jAye(current);
              previous = current;
              current = following;
            }
            res.Add(new thYK(1, cycleNodes, cycleEdges));
          }
        }
        else
        {
          for (gqJh p = branchNodes.iqsw(); p.vj5N(); p.fj57())
          {
            rAp6 center = p.qjnJ;
            Edge[] edges = new Phhn(center.QApv()).QhhI();
            // At most the first two incident edges of a branch node are tried as chain starts.
            for (int k = 0; k < edges.Length && k < 2; k++)
            {
              Edge first = edges[k];
              Cqsf chainNodes = new Cqsf(center);
              Phhn chainEdges = new Phhn(first);
              bool closed = false;
              rAp6 previous = center;
              Edge previousEdge = first;
              rAp6 current = first.Source == center ? first.Target : first.Source;
              // The first edge fixes the mode for the whole chain. With zero weight, the walk goes
              // through EApx-2 nodes over zero-weight edges. Otherwise it goes through nodes with
              // YAp5 and XApW both 1, over nonzero-weight edges.
              bool zeroWeights = ignoreWeights || weights.GetDouble(first) == 0d;

              while (zeroWeights ? current.EApx() == 2 : current.YAp5() == 1 && current.XApW() == 1)
              {
                chainNodes.Add(current);
                fqJR ec = current.QApv();
                Edge next = ec.SjnK;
                if (next == previousEdge)
                {
                  ec.fj57();
                  next = ec.SjnK;
                }
                rAp6 following = next.jAye(current);
                // Getting back to the node just left means the chain doubles back rather than
                // closing.
                if (following == previous) break;
                if (zeroWeights ? weights != null && weights.GetDouble(next) != 0d : weights.GetDouble(next) == 0d) break;
                chainEdges.Add(next);
                if (following == center)
                {
                  closed = true;
                  break;
                }
                previous = current;
                current = following;
                previousEdge = next;
              }

              // chainNodes includes center. For example, center plus two chain nodes gives 3,
              // which meets the default minimumSize.
              if (closed && chainNodes.Count >= minimumSize)
              {
                thYK grouping = new thYK(1, chainNodes, chainEdges);
                a(center, grouping, new oqwb((ICollection<object>)chainEdges));
                res.Add(grouping);
                // After the first accepted chain, the remaining edges of this center are not
                // tried.
                break;
              }
            }
          }
          a(graph, removedEdges);
        }

        // Dummies are deleted per component, after the grouping walks that relied on them.
        for (gqJh p = dummies.iqsw(); p.vj5N(); p.fj57())
        {
          graph.ejbq(p.qjnJ);
        }
      }

      // The two hiders get xY6i in reverse order of creation, then degrees is passed to Djb6.
      if (componentHider != null)
      {
        componentHider.xY6i();
      }
      hider.xY6i();
      graph.Djb6(degrees);
      return res;
    }

    /// <summary>
    /// Read by a() and set by a(int). The setter does no range check.
    /// </summary>
    private int minimumSize = 3;

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int a()
    {
      return minimumSize;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void a(int value)
    {
      this.minimumSize = value;
    }

  }
}
