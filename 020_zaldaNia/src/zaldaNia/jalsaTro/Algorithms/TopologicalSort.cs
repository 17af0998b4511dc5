/*
 * Orders the nodes of a graph. TrySort repeatedly removes nodes without incoming edges, and a
 * cycle makes it report failure. TopologicalOrderer instead runs an iterative depth-first search
 * that numbers or lists a node only after all its successors. The Order helpers turn a node list
 * into per-node positions, stored either in an int array indexed by node.Index or in a node map.
 */
namespace zaldaNia.jalsaTro.Algorithms {
  using System;

  public class TopologicalSort
  {
      /// <summary>
      /// Fills order as a side effect even when it returns false; nodes left on a cycle keep -1.
      /// </summary>
      public static bool IsAcyclic(Graph graph, int[] order)
      {
          return TrySort(graph, order);
      }

      public static NodeList SortNodes(Graph graph)
      {
          int[] order = new int[graph.N];
          if(!IsAcyclic(graph, order))
          {
              // Thrown when some node never reached in-degree 0.
              throw new System.ArgumentException("Graph is not acyclic");
          }
          return NodesInOrder(graph,order);
      }

      public static void ComputeOrder(Graph graph, int[] order)
      {
          // Post-order numbering: sinks get the smallest numbers, and the source of an edge is
          // numbered after its target, so sources end up with larger numbers.
          TopologicalOrderer go = new TopologicalOrderer();
          go.VisitAll(graph, order);
      }

      public static NodeList ComputeOrder(Graph graph)
      {
          TopologicalOrderer go = new TopologicalOrderer();
          return go.Sort(graph);
      }
      public static void DepthFirstOrder(Graph graph, int[] stOrder)
      {
          StartEdgeOrderer stOrderAlgo = new StartEdgeOrderer(graph);
          // The returned list is turned into positions indexed by node.Index.
          NodeList tsort = stOrderAlgo.a();
          Order(tsort, stOrder);
      }

      public static void DepthFirstOrder(Graph graph, int[] stOrder, Edge stEdge)
      {
          StartEdgeOrderer stOrderAlgo = new StartEdgeOrderer(graph);
          NodeList tsort = stOrderAlgo.a(stEdge);
          Order(tsort, stOrder);
      }
      public static NodeList DepthFirstOrder(Graph graph)
      {
          StartEdgeOrderer stOrderAlgo = new StartEdgeOrderer(graph);
          return stOrderAlgo.a();
      }

      public static NodeList NodesInOrder(Graph graph, int[] order)
      {
          // Places each node at slot order[node.Index], so order must be a permutation of
          // 0..NodeCount-1.
          Node[] result = new Node[graph.NodeCount];
          for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
          {
              Node node = nc.Node;
              int nr = node.Index;
              result[order[nr]] = node;
          }
          return new NodeList(result);
      }

      public static void Order(Graph graph, int[] order, INodeMap result)
      {
          // Values are taken by cursor position i, not by node.Index.
          int i = 0;
          INodeCursor nc = graph.CreateNodeCursor();
          while (nc.Ok)
          {
              result.SetInt(nc.Node, order[i]);
              nc.Next();
              i++;
          }
      }

      /// <summary>
      /// Stores each node's 0-based position in the list.
      /// </summary>
      public static void Order(NodeList order, INodeMap result)
      {
          int i = 0;
          INodeCursor nc = order.Nodes();
          while (nc.Ok)
          {
              result.SetInt(nc.Node, i);
              nc.Next();
              i++;
          }
      }

      private static void Order(NodeList tsort, int[] order)
      {
          int i = 0;
          INodeCursor nc = tsort.Nodes();
          while(nc.Ok)
          {
              order[nc.Node.Index] = i;
              nc.Next();
              i++;
          }
      }

      //sorts the nodes by repeatedly removing nodes without incoming edges
      private static bool TrySort(Graph graph, int[] order)
      {
          // Example: with edges a→b, a→c and b→c, the in-degrees are 0, 1 and 2. a gets 0 and
          // frees b, b gets 1 and frees c, c gets 2, and the count of 3 matches NodeCount.
          int[] inDegree = new int[graph.NodeCount];
          System.Collections.Generic.Queue<Node> queue = new System.Collections.Generic.Queue<Node>(graph.NodeCount);
          int count = 0;

          for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
          {
              Node n = nc.Node;
              int idx = n.Index;
              if((inDegree[idx] = n.InDegree) == 0)
              {
                  queue.Enqueue(n);
              }
              // -1 remains only on nodes that were never dequeued.
              order[idx] = -1;
          }

          while(queue.Count > 0)
          {
              Node n = queue.Dequeue();
              order[n.Index] = count++;
              for (Edge e = n.FirstOutEdge; e != null; e = e.NextOutEdge)
              {
                  if(--inDegree[e.Target.Index] == 0)
                  {
                      queue.Enqueue(e.Target);
                  }
              }
          }

          // True only when every node was numbered, which fails exactly when some node lies on or
          // behind a cycle.
          return count == graph.NodeCount;
      }

      /// <summary>
      /// The search runs with an explicit edge stack, so deep graphs do not deepen the call stack.
      /// </summary>
      private class TopologicalOrderer
      {
          /// <summary>
          /// UNPLACED is 0, the default of a new sbyte array, so Sort needs no setup loop.
          /// </summary>
          private const sbyte UNPLACED = 0;
          private const sbyte VISITING = -1;
          private const sbyte PLACED = -2;
          private const int NOT_IN_ORDER = -1;
          private const int NEEDS_REVERSAL = -2;

          /// <summary>
          /// The next number to hand out; shared across all Visit calls from one VisitAll.
          /// </summary>
          private int smallestIdx;

          //sorts the nodes of graph into the array order
          internal void VisitAll(Graph graph, int[] order)
          {
              // NOT_IN_ORDER marks unvisited nodes; NEEDS_REVERSAL marks nodes whose edges are
              // still on the stack.
              for (int i = graph.N - 1; i >= 0; --i)
              {
                  order[i] = NOT_IN_ORDER;
              }

              // edgeNext[sp] holds the edge being scanned at stack depth sp. Each node is pushed
              // at most once, so N slots suffice.
              Edge[] edgeNext = new Edge[graph.N];
              smallestIdx = 0;

              //start with the first source
              for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
              {
                  Node n = nc.Node;
                  // Starts from the first node without in edges; the second loop picks up
                  // everything that search missed.
                  if(n.InDegree == 0)
                  {
                      Visit(n, edgeNext, order);
                      break;
                  }
              }

              //visit all remaining nodes
              for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
              {
                  Node n = nc.Node;
                  if(order[n.Index] == NOT_IN_ORDER)
                  {
                      Visit(n, edgeNext, order);
                  }
              }
          }

          //sorts the nodes of graph into returned topsort order
          internal NodeList Sort(Graph graph)
          {
              NodeList result = new NodeList();
              sbyte[] placed = new sbyte[graph.N];
              Edge[] edgeNext = new Edge[graph.N];

              //start with the first source
              for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
              {
                  Node n = nc.Node;
                  if(n.InDegree == 0)
                  {
                      Visit(n, edgeNext, placed, result);
                      break;
                  }
              }

              //visit all remaining nodes
              for (INodeCursor nc = graph.CreateNodeCursor(); nc.Ok; nc.Next())
              {
                  Node n = nc.Node;
                  if(placed[n.Index] == UNPLACED)
                  {
                      Visit(n, edgeNext, placed, result);
                  }
              }
              return result;
          }

          //DFS visitor
          private void Visit(Node startNode,
                             Edge[] edgeNext, int[] order)
          {
              // A sink is numbered at once, since the loop below needs an out edge to start from.
              if(startNode.OutDegree == 0)
              {
                  //sink
                  order[startNode.Index] = smallestIdx++;
                  return;
              }

              int sp = 0;
              order[startNode.Index] = NEEDS_REVERSAL;
              edgeNext[sp] = startNode.FirstOutEdge;

              while(sp >= 0)
              {
                  Edge e = edgeNext[sp];
                  Node n = e.Target;
                  int idx = n.Index;

                  // An unvisited target with out edges is pushed. The same stack slot is examined
                  // again after it finishes, and the target then counts as visited.
                  if(order[idx] == NOT_IN_ORDER)
                  {
                      if(n.OutDegree != 0)
                      {
                          order[idx] = NEEDS_REVERSAL;
                          edgeNext[++sp] = n.FirstOutEdge;
                      }
                      else
                      {//sink
                          order[idx] = smallestIdx++;
                      }
                      continue; //go DFS
                  }

                  // A target that is visited or still on the stack is passed over. This lets a
                  // cyclic graph still receive a full numbering instead of failing.
                  Edge next = e.NextOutEdge;
                  if(next == null)
                  {
                      //the source of e has no more out edges, so it is ordered
                      order[e.Source.Index] = smallestIdx++;
                      --sp;
                  }
                  else
                  {//try again with next edge
                      edgeNext[sp] = next;
                  }
              }
          }

          //DFS visitor
          private void Visit(Node startNode, Edge[] edgeNext,
                             sbyte[] placed,
                             NodeList result)
          {
              if(startNode.OutDegree == 0)
              {
                  //sink
                  placed[startNode.Index] = PLACED;
                  result.Add(startNode);
                  return;
              }

              // Same search as the numbering Visit, but it appends each node to result when it is
              // finished, so successors come before their sources.
              int sp = 0;
              placed[startNode.Index] = VISITING;
              edgeNext[sp] = startNode.FirstOutEdge;

              while(sp >= 0)
              {
                  Edge e = edgeNext[sp];
                  Node w = e.Target;
                  int idx = w.Index;

                  if(placed[idx] == UNPLACED)
                  {
                      if(w.OutDegree != 0)
                      {
                          placed[idx] = VISITING;
                          edgeNext[++sp] = w.FirstOutEdge;
                      }
                      else
                      {//sink
                          placed[idx] = PLACED;
                          result.Add(w);
                      }
                      continue; //go DFS
                  }

                  Edge next = e.NextOutEdge;
                  if(next == null)
                  {
                      //the source of e has no more out edges, so it is placed
                      placed[e.Source.Index] = PLACED;
                      result.Add(e.Source);
                      --sp;
                  }
                  else
                  {//try again with next edge
                      edgeNext[sp] = next;
                  }
              }
          }
      }
  }
}
