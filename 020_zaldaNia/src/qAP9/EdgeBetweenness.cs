/*
 * Adds an edge betweenness score for every edge into the caller's centrality map by running one
 * single-source shortest-path pass from each node in nodes. Each pass has two phases. A forward
 * search records, per node, how many shortest paths reach it and the edges they arrive by. A
 * backward sweep then pops nodes in reverse visiting order and pushes each node's dependency back
 * along those edges. The two-argument overload collects the out-edges itself and runs the
 * unweighted pass with edges treated as undirected, while the six-argument overload uses per-edge
 * weights. Values already in centrality are added to, not replaced.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9 {
  #pragma warning disable 1591
  internal static class EdgeBetweenness
  #pragma warning restore 1591
  {
    /// <summary>
    /// Follows each node's GApt/gAyd chain, the same out-edge chain whose Target ends the searches
    /// below step to.
    /// </summary>
    private static Lqf3 CollectOutEdges(IList<object> nodes) {
      Lqf3 edges = new Lqf3();
      foreach (rAp6 node in nodes) {
        for (Edge edge = node.GApt; edge != null; edge = edge.gAyd) {
          edges.Add(edge);
        }
      }
      return edges;
    }

    #pragma warning disable 1591
    public static void Calculate(Graph graph, IList<object> nodes, XqXT centrality)
    #pragma warning restore 1591
    {
      // The directed flag is fixed to false, so incoming edges are also followed.
      Calculate(graph, nodes, (IList<object>) CollectOutEdges(nodes), centrality, false);
    }

    #pragma warning disable 1591
    public static void Calculate(Graph graph, IList<object> nodes, IList<object> edges, XqXT centrality, bool directed)
    #pragma warning restore 1591
    {
      // A graph without edges leaves centrality untouched.
      if (graph.vAmy() == 0)
        return;
      int numberOfNodes = graph.qAm8();
      // In this pass distance holds the number of shortest paths from the current source, not a
      // length: the source starts at 1 and each node adds the counts of the nodes it is reached
      // from.
      NqCc distance = uhOT.JhOv(new double[numberOfNodes]);
      // predecessor holds the search level, not a node: -1 means unreached, 0 is the source, and a
      // node found from level k gets k + 1.
      NqCc predecessor = uhOT.lhOB(new int[numberOfNodes]);
      // Per node, the edges over which a shortest path from the current source arrives; the
      // backward sweep walks these lists.
      NqCc followingPathEdges = uhOT.WhOe(new Lqf3[numberOfNodes]);
      XqXT edgeBc = uhOT.hhOb(new double[graph.vAmy()]);
      NqCc nodeBc = uhOT.JhOv(new double[numberOfNodes]);
      khli interruption = khli.shl7(graph);
      foreach (rAp6 v in nodes) {
        interruption.nYq9();
        Lqf3 stack = new Lqf3();
        // edgeBc holds only the current source's share of each edge; the running total lives in
        // centrality.
        foreach (object e in edges) {
          edgeBc.SetDouble(e, 0d);
        }

        foreach (rAp6 w1 in nodes) {
          followingPathEdges.Set(w1, new Lqf3());
          nodeBc.SetDouble(w1, 0d);
          if (w1 != v) {
            distance.SetDouble(w1, 0d);
            predecessor.SetInt(w1, -1);
          } else {
            distance.SetDouble(w1, 1.0);
            predecessor.SetInt(w1, 0);
          }
        }

        // Nodes are added to stack in the order they leave the queue, so popping it later visits
        // the farthest nodes first.
        pqnz queue = new pqnz(numberOfNodes);
        queue.a(v);
        while (!queue.g()) {
          rAp6 node = (rAp6) queue.c();
          stack.Add(node);
          for (Edge edge1 = node.GApt; edge1 != null; edge1 = edge1.gAyd) {
            rAp6 target = edge1.Target;
            // A node's level is fixed the first time it is seen, so later edges into it cannot
            // change it.
            if (predecessor.GetInt(target) < 0) {
              queue.a(target);
              predecessor.SetInt(target, predecessor.GetInt(node) + 1);
            }
            // Only an edge from level k to level k + 1 lies on a shortest path. Example: if target
            // sits at level 2 and is reached from two level-1 nodes with one path each, its count
            // becomes 1 + 1 = 2 and both edges go into its list.
            if (predecessor.GetInt(target) == predecessor.GetInt(node) + 1) {
              if ((distance.GetDouble(target) + distance.GetDouble(node)) > double.MaxValue) throw new ArithmeticException("Number of Paths between " + v + " and " + target + " overflows double");
              distance.SetDouble(target, distance.GetDouble(target) + distance.GetDouble(node));
              Lqf3 list = (Lqf3) (followingPathEdges.Get(target));
              list.Add(edge1);
              followingPathEdges.Set(target, list);
            }
          }
          // Undirected mode also walks the incoming chain (CApn/cAyg) and steps to each edge's
          // Source.
          if (!directed) {
            for (Edge edge2 = node.CApn; edge2 != null; edge2 = edge2.cAyg) {
              rAp6 source = edge2.Source;
              if (predecessor.GetInt(source) < 0) {
                queue.a(source);
                predecessor.SetInt(source, predecessor.GetInt(node) + 1);
              }
              if (predecessor.GetInt(source) == predecessor.GetInt(node) + 1) {
                if ((distance.GetDouble(source) + distance.GetDouble(node)) > double.MaxValue) throw new ArithmeticException("Number of Paths between " + v + " and " + source + " overflows double");
                distance.SetDouble(source, distance.GetDouble(source) + distance.GetDouble(node));
                Lqf3 list = (Lqf3) (followingPathEdges.Get(source));
                list.Add(edge2);
                followingPathEdges.Set(source, list);
              }
            }
          }
        }
        // Reverse order ensures a node's dependency is complete before it is spread to the nodes
        // it was reached from.
        while (!stack.rr()) {
          rAp6 node = (rAp6) stack.rm(stack.Count - 1);
          Lqf3 edgesOnShPath = (Lqf3) (followingPathEdges.Get(node));
          for (int l = edgesOnShPath.Count - 1; l >= 0; l--) {
            Edge edge = (Edge) edgesOnShPath[l];
            // adjacent is the end of the edge nearer to the source.
            rAp6 adjacent = edge.jAye(node);
            // Dependency rule: adjacent gains its share of node's paths times one plus node's own
            // dependency. Example: node has 2 paths, one via adjacent, and dependency 0, so
            // adjacent gains 1 * (0 + 1) / 2 = 0.5.
            nodeBc.SetDouble(adjacent, nodeBc.GetDouble(adjacent) + distance.GetDouble(adjacent) * (nodeBc.GetDouble(node) + 1) / distance.GetDouble(node));
            edgeBc.SetDouble(edge, distance.GetDouble(adjacent) * (nodeBc.GetDouble(node) + 1) / distance.GetDouble(node));
            centrality.SetDouble(edge, centrality.GetDouble(edge) + edgeBc.GetDouble(edge));
          }
        }
      }
      // The per-node and per-edge scratch maps are passed back to graph once every source has been
      // processed.
      graph.Djb6(distance);
      graph.Djb6(followingPathEdges);
      graph.Djb6(predecessor);
      graph.Fjbv(edgeBc);
      graph.Djb6(nodeBc);
    }

    internal static void Calculate(Graph graph, IList<object> nodes, IList<object> edges, XqXT centrality, bool directed, IDataProvider weights) {
      if (graph.vAmy() == 0)
        return;
      // Unlike the unweighted pass, the map size comes from yAmf().
      int numberOfNodes = graph.yAmf();
      // Two path lengths closer than 0.01 count as equal. For example, 0.1 + 0.2 and 0.3 are
      // treated as a tie, so the second edge is kept as another shortest-path edge.
      const double delta = 0.01;
      // distance receives a node's final length when it leaves the queue, while delta1 below holds
      // the tentative length until then.
      NqCc distance = uhOT.JhOv(new double[numberOfNodes]);
      NqCc numPaths = uhOT.JhOv(new double[numberOfNodes]);
      NqCc followingPathEdges = uhOT.WhOe(new Lqf3[numberOfNodes]);
      NqCc delta1 = uhOT.JhOv(new double[numberOfNodes]);
      // scanned marks nodes whose distance is final; those nodes are never relaxed again.
      NqCc scanned = uhOT.EhOE(new bool[numberOfNodes]);
      NqCc helpBC = uhOT.JhOv(new double[numberOfNodes]);
      XqXT edgeBc = uhOT.hhOb(new double[graph.vAmy()]);
      Xqs9 queue = new Xqs9(graph);
      khli interruption = khli.shl7(graph);
      foreach (rAp6 v in nodes) {
        interruption.nYq9();
        foreach (object e in edges) {
          edgeBc.SetDouble(e, 0d);
        }

        foreach (rAp6 w1 in nodes) {
          followingPathEdges.Set(w1, new Lqf3());
          helpBC.SetDouble(w1, 0d);
          if (w1 != v) {
            scanned.SetBool(w1, false);
            numPaths.SetDouble(w1, 0d);
            // double.MaxValue marks a node that has not been reached yet.
            distance.SetDouble(w1, double.MaxValue);
            delta1.SetDouble(w1, double.MaxValue);
          } else {
            numPaths.SetDouble(w1, 1.0);
            distance.SetDouble(w1, 0d);
            scanned.SetBool(w1, true);
          }
        }
        queue.f();
        // The source's direct neighbours are seeded with their edge weight as tentative distance
        // and the connecting edge as their first shortest-path edge.
        for (Edge edge1 = v.GApt; edge1 != null; edge1 = edge1.gAyd) {
          rAp6 target = edge1.Target;
          if (weights.GetDouble(edge1) == double.PositiveInfinity) throw new ArithmeticException("Edge weight between " + v + " and " + target + " overflows double");
          delta1.SetDouble(target, weights.GetDouble(edge1));
          if (!queue.a(target))
            queue.a(target, delta1.GetDouble(target));
          else
            queue.d(target, delta1.GetDouble(target));
          Lqf3 list = (Lqf3) (followingPathEdges.Get(target));
          list.Add(edge1);
          followingPathEdges.Set(target, list);
        }
        if (!directed) {
          for (Edge edge2 = v.CApn; edge2 != null; edge2 = edge2.cAyg) {
            rAp6 source = edge2.Source;
            delta1.SetDouble(source, weights.GetDouble(edge2));
            if (!queue.a(source))
              queue.a(source, delta1.GetDouble(source));
            else
              queue.d(source, delta1.GetDouble(source));
            Lqf3 list = (Lqf3) (followingPathEdges.Get(source));
            list.Add(edge2);
            followingPathEdges.Set(source, list);
          }
        }
        Lqf3 stack = new Lqf3();
        // The source is pushed first so it is the last node popped in the backward sweep.
        stack.Add(v);
        while (!queue.d()) {
          rAp6 sourceNode = queue.a();
          stack.Add(sourceNode);
          // A node's tentative distance becomes final when it is taken from the queue.
          distance.SetDouble(sourceNode, delta1.GetDouble(sourceNode));
          scanned.SetBool(sourceNode, true);

          Lqf3 edgesOnShPath = (Lqf3) (followingPathEdges.Get(sourceNode));
          // Its path count is the sum over its shortest-path edges of the counts at their other
          // ends. Example: two edges from nodes with 1 and 2 paths give 3.
          for (int l = edgesOnShPath.Count - 1; l >= 0; l--) {
            numPaths.SetDouble(sourceNode, numPaths.GetDouble(sourceNode) + numPaths.GetDouble(((Edge) edgesOnShPath[l]).jAye(sourceNode)));
          }
          if (numPaths.GetDouble(sourceNode) == double.PositiveInfinity) throw new ArithmeticException("Number of Paths between " + v + " and " + sourceNode + " overflows double");
         
          for (Edge edge1 = sourceNode.GApt; edge1 != null; edge1 = edge1.gAyd) {
            rAp6 target = edge1.Target;
            if (!scanned.GetBool(target)) {
              double newDistance = distance.GetDouble(sourceNode) + weights.GetDouble(edge1);
              double oldDistance = delta1.GetDouble(target);
              if (newDistance == double.PositiveInfinity) throw new ArithmeticException("Distance between " + v + " and " + sourceNode + " overflows double");
              // A tie adds the edge to the list. A strictly shorter distance lowers the tentative
              // value and replaces the list with this edge alone. A longer one is ignored.
              if (Math.Abs(newDistance - oldDistance) < delta) {
                Lqf3 list = (Lqf3) (followingPathEdges.Get(target));
                list.Add(edge1);
                followingPathEdges.Set(target, list);
              } else if (newDistance < oldDistance) {
                delta1.SetDouble(target, newDistance);
                if (!queue.a(target))
                  queue.a(target, delta1.GetDouble(target));
                else
                  queue.d(target, delta1.GetDouble(target));
                Lqf3 list = (Lqf3) (followingPathEdges.Get(target));
                list.Clear();
                list.Add(edge1);
                followingPathEdges.Set(target, list);
              }
            }
          }

          if (!directed) {
            for (Edge edge2 = sourceNode.CApn; edge2 != null; edge2 = edge2.cAyg) {
              rAp6 source = edge2.Source;
              if (!scanned.GetBool(source)) {
                double newDistance = distance.GetDouble(sourceNode) + weights.GetDouble(edge2);
                double oldDistance = delta1.GetDouble(source);
                if (newDistance == double.PositiveInfinity) throw new ArithmeticException("Distance between " + v + " and " + sourceNode + " overflows double");
                if (Math.Abs(newDistance - oldDistance) < delta) {
                  Lqf3 list = (Lqf3) (followingPathEdges.Get(source));
                  list.Add(edge2);
                  followingPathEdges.Set(source, list);
                } else if (newDistance < oldDistance) {
                  delta1.SetDouble(source, newDistance);
                  if (!queue.a(source))
                    queue.a(source, delta1.GetDouble(source));
                  else
                    queue.d(source, delta1.GetDouble(source));
                  Lqf3 list = (Lqf3) (followingPathEdges.Get(source));
                  list.Clear();
                  list.Add(edge2);
                  followingPathEdges.Set(source, list);
                }
              }
            }
          }
        }

        // Same backward sweep as the unweighted pass, using numPaths and helpBC.
        while (!stack.rr()) {
          rAp6 node = (rAp6) stack.rm(stack.Count - 1);
          Lqf3 edgesOnShPath = (Lqf3) (followingPathEdges.Get(node));
          for (int l = edgesOnShPath.Count - 1; l >= 0; l--) {
            Edge edge = (Edge) edgesOnShPath[l];
            rAp6 adjacent = edge.jAye(node);
            helpBC.SetDouble(adjacent, helpBC.GetDouble(adjacent) + numPaths.GetDouble(adjacent) * (helpBC.GetDouble(node) + 1) / numPaths.GetDouble(node));
            edgeBc.SetDouble(edge, numPaths.GetDouble(adjacent) * (helpBC.GetDouble(node) + 1) / numPaths.GetDouble(node));
            centrality.SetDouble(edge, centrality.GetDouble(edge) + edgeBc.GetDouble(edge));
          }
        }
      }
      // All scratch maps are passed back to graph after the last source.
      graph.Djb6(numPaths);
      graph.Djb6(followingPathEdges);
      graph.Djb6(delta1);
      graph.Djb6(distance);
      graph.Djb6(scanned);
      graph.Fjbv(edgeBc);
      graph.Djb6(helpBC);
    }
  }
}
