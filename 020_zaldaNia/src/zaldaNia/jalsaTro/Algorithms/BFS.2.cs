/*
 * Static graph routines built on depth-first search, topological order and plain node and edge
 * cursors. They extract a path from a map of recorded edges, find the longest route through a DFS
 * tree, compute longest distances and reachability along a topological order, mark the edges lying
 * between two nodes, and split a graph into chains of chain nodes. The nested Dfs subclasses write
 * per-node data through their finrilrcatik override into storage the caller created, and the
 * calling method reads it after Start returns. Several methods get maps from graph.ekaggqcndrslh()
 * and pass them to olrqiaqbmqbflh before returning. FindMinimumCycle also adds two helper nodes,
 * which its finally block removes even when sorting throws.
 */
namespace zaldaNia.jalsaTro.Algorithms {

  public class BFS { 
  
    //finds a path from startNode to endNode in directed or undirected g
    public static EdgeList GetPath(Graph graph, Node startNode, Node endNode, bool directed)
    {
      // The result stays empty when no edge was recorded for endNode, or when tracing back from
      // endNode ends at some node other than startNode.
      EdgeList result = new EdgeList();

      INodeMap parentMap = graph.ekaggqcndrslh();
      // After the search, each reached node's entry holds the edge that EdgeRecordingDfs was
      // handed with it, so one lookup steps one edge back toward the start.
      Dfs dfs = new EdgeRecordingDfs(parentMap);
      dfs.DirectedMode = (directed);
      dfs.LookFurtherMode = (false);

      dfs.Start(graph, startNode);
      
      Edge pe = (Edge) parentMap.Get(endNode);
      
      if(pe != null)
      { 
          result.Push(pe);
          // Walks back one edge at a time and stops at the first node with no recorded edge.
          // Example: with s-a recorded for a and a-t recorded for t, it pushes a-t, moves to a,
          // pushes s-a, moves to s, then stops; s is startNode, so both edges are kept.
          Node curNode = pe.GetOpposite(endNode);
          while(parentMap.Get(curNode) != null)
          {
              pe = (Edge) parentMap.Get(curNode);
              curNode = pe.GetOpposite(curNode);
              result.Push(pe);
          }
          if(curNode != startNode)
          { //if the traced path does not lead back to startNode, return empty list
              result.Clear();
          }
      }

      // The map was taken from ekaggqcndrslh above and is passed here on both the found and the
      // empty path.
      graph.olrqiaqbmqbflh(parentMap);
      return result;
    }

    //finds the longest path through the depth first search tree
    public static EdgeList FindShortestPaths(Graph graph)
    {
        // One record per node, addressed by node.Index, so indices must lie below NodeCount. Fresh
        // records start with zero distances and null edges.
        NodeInfo[] infos = new NodeInfo[graph.NodeCount];

        for(int i = 0; i < infos.Length; ++i)
        {
            infos[i] = new NodeInfo();
        }

        Dfs dfs = new DistanceDfs(infos);
        dfs.DirectedMode = (false);
        // The search runs undirected, so edges in either direction can become tree edges.
        dfs.Start(graph);

        // The chosen center is the node whose two deepest branches add up to the most edges.
        // Example: FirstDistance 3 and SecondDistance 2 give a route of 5 edges through that node.
        int maxLength = -1;
        Node center = null;
        for(INodeCursor nc = graph.oqjttplshogij(); nc.Ok; nc.Next())
        {
            Node n = nc.Node;
            NodeInfo info = infos[n.Index];
            if(info.FirstDistance + info.SecondDistance > maxLength)
            {
                maxLength = info.FirstDistance + info.SecondDistance;
                center = n;
            }
        }

        EdgeList result = new EdgeList();

        Node node = center;
        // Follows the deepest branch down from the center. AddFirst reverses it, so the list runs
        // from that branch's leaf up to the center. A node with a null FirstEdge ends the walk.
        Edge edge = infos[node.Index].FirstEdge;
        while(edge != null)
        {
            result.AddFirst(edge);
            node = edge.GetOpposite(node);
            edge = infos[node.Index].FirstEdge;
        }

        node = center;
        // The second branch starts with the center's SecondEdge, then follows each child's
        // FirstEdge. Its edges are appended, so the list continues from the center down to the
        // other leaf.
        edge = infos[node.Index].SecondEdge;
        while(edge != null)
        {
            result.AddLast(edge);
            node = edge.GetOpposite(node);
            edge = infos[node.Index].FirstEdge;
        }

        return result;
    }

    //computes for each node the maximal distance from startNode over edges with positive predicate
    public static void ComputeMaxDistances(Graph g, Node startNode, IEdgeMap dist, INodeMap maxDist, IEdgeMap predicate)
    {
        // SortNodes throws ArgumentException when g has a cycle. In the sorted order every node's
        // value is final before its out edges are read, so a single pass suffices.
        NodeList order = TopologicalSort.SortNodes(g);

        for(INodeCursor nc = order.Nodes(); nc.Ok; nc.Next())
        {
            // -100 serves as the mark for "not reached"; only startNode starts at 0.
            maxDist.SetDouble(nc.Node, -100d);
        }

        maxDist.SetDouble(startNode, 0d);

        for(INodeCursor nc = order.Nodes(); nc.Ok; nc.Next())
        {
            Node n = nc.Node;
            double d = maxDist.GetDouble(n);
            // Nodes that still carry the mark, including any placed before startNode in the order,
            // pass nothing on.
            if(d == -100d)
                continue;
            for(catmolopqhi ec = n.CreateOutEdgeCursor(); ec.Ok; ec.Next())
            {
                Edge e = ec.Edge;
                // Edges with a false predicate are ignored. Unreached nodes do not propagate.
                if(predicate.GetBool(e) && d + dist.GetDouble(e) > maxDist.GetDouble(e.Target))
                {
                    // Keeps the larger value. Example: d = 2 and an edge length of 1.5 raise a
                    // target holding 3 to 3.5; a target holding 4 is left unchanged.
                    maxDist.SetDouble(e.Target, d + dist.GetDouble(e));
                }
            }
        }
    }

    public static EdgeList FindMinimumCycle(Graph g)
    {
        // Every edge counts as 1, so the chosen route is the one with the most edges.
        IEdgeMap lengths = new UnitLengthProvider();
        return FindMinimumCycle(g, (IDataAccessor)lengths);
    }

    public static EdgeList FindMinimumCycle(Graph g, IDataAccessor edgeLength)
    {
        // A graph without edges returns an empty list before any helper node is created.
        if(g.EdgeCount == 0)
        {
            return new EdgeList();
        }

        // The two helper nodes exist only during this call and are removed in the finally block.
        Node source = g.agiigfnmdc();
        Node sink = g.agiigfnmdc();
        INodeMap parentEdge = g.ekaggqcndrslh();
        INodeMap distance = g.ekaggqcndrslh();
        // Lengths are copied into a map of their own, so the zero-length helper edges can be given
        // a length without writing to the caller's accessor.
        IEdgeMap length = g.fofokjmrpfmkb();

        for(catmolopqhi ec = g.ogaojdoselrcr(); ec.Ok; ec.Next())
        {
            length.SetInt(ec.Edge, edgeLength.GetInt(ec.Edge));
        }

        // Every node starts at -1 except source, whose distance is never set here.
        distance.SetInt(sink, -1);

        //connect all sources to source and all sinks to sink
        for(INodeCursor nc = g.oqjttplshogij(); nc.Ok; nc.Next())
        {
            Node n = nc.Node;
            // The helper nodes were created before this cursor, so it also visits them.
            if(n == source || n == sink)
                continue;

            distance.SetInt(n, -1);
            // A node without in edges gets an edge from source, and a node without out edges gets
            // one to sink. An isolated node gets both.
            if(n.InDegree == 0)
            {
                Edge e = g.CreateEdge(source, n);
                length.SetInt(e, 0);
            }
            if(n.OutDegree == 0)
            {
                Edge e = g.CreateEdge(n, sink);
                length.SetInt(e, 0);
            }
        }

        EdgeList result = new EdgeList();
        try
        {
        // SortNodes throws on a cycle; the finally block still removes the helper nodes and passes
        // the maps on.
        NodeList order = TopologicalSort.SortNodes(g);
        while(!order.Empty)
        {
            // Each pass takes one node off order until it is empty, so the nodes are handled in
            // topological order.
            Node n = order.ohnbgtn();
            int d = distance.GetInt(n);
            for(catmolopqhi ec = n.CreateOutEdgeCursor(); ec.Ok; ec.Next())
            {
                Edge e = ec.Edge;
                Node target = e.Target;
                // Longest-path relaxation. Example: d = 2 and an edge of length 1 raise a target
                // holding 1 to 3, and that edge becomes the target's parent.
                if(d + length.GetInt(e) > distance.GetInt(target))
                {
                    distance.SetInt(target, d + length.GetInt(e));
                    parentEdge.Set(target, e);
                }
            }
        }

        // Traces back from the last real node before sink. The edge into sink is never added, and
        // the check below drops the edge out of source, so only original edges remain, in
        // source-to-sink order.
        Node current = ((Edge) parentEdge.Get(sink)).Source;
        while(current != source)
        {
            Edge e = (Edge) parentEdge.Get(current);
            current = e.Source;
            if(current != source)
            {
                result.AddFirst(e);
            }
        }

        }
        finally
        {
        // Runs on success and on exception, so the caller's graph regains its original node set.
        g.RemoveNode(source);
        g.RemoveNode(sink);
        g.olrqiaqbmqbflh(distance);
        g.olrqiaqbmqbflh(parentEdge);
        g.kagbbnmlmefgkl(length);
        }
        return result;
    }

    public static NodeList GetPath(EdgeList path)
    {
        // An empty path gives an empty list. A single edge gives its Source and then its Target.
        NodeList result = new NodeList();

        if(!path.Empty)
        {
            LinkedNode ec = path.FirstCell;
            Edge e = (Edge) ec.Info;
            Node curNode;
           
            // The edge in the cell returned by Previous() decides which end of e is shared.
            // Example: e = (u,v) and ce = (w,u) share u, so v is added, then u, and walking ce
            // from u adds w next.
            if(path.Count > 1)
            {
                ec = ec.Previous();
                Edge ce = (Edge) ec.Info;

                //First node computed separately
                if(e.Source == ce.Source || e.Source == ce.Target)
                {
                    result.Add(e.Target);
                    result.Add(e.Source);
                    curNode = e.Source;
                }
                else
                {
                    result.Add(e.Source);
                    result.Add(e.Target);
                    curNode = e.Target;
                }

                // Each further cell adds the far end of its edge as seen from the node added last.
                while(ec != null)
                {
                    e = (Edge)ec.Info;
                    curNode = e.GetOpposite(curNode);
                    result.Add(curNode);
                    ec = ec.Previous(); 
                }
            }
            else
            {
                result.Add(e.Source);
                result.Add(e.Target);
            }
        }

        return result;
    }
 
    public static bool Reachable(Graph g, NodeList topSort, Node startNode, Node endNode, IEdgeMap predicate)
    {
        // Every node starts unreachable; only startNode is then set.
        INodeMap isReachable = g.ekaggqcndrslh();
        INodeCursor nc = g.oqjttplshogij();
        while(nc.Ok)
        {
            isReachable.SetBool(nc.Node, false);
            nc.Next();
        }

        isReachable.SetBool(startNode, true);

        // topSort must list g's nodes in topological order. Then every predecessor of a node is
        // handled before the node, and one pass propagates reachability completely.
        nc = topSort.Nodes();

        while(nc.Ok)
        {
            Node n = nc.Node;
            if(n.Equals(endNode)) break; //nodes after endNode in the order cannot reach it

            if(isReachable.GetBool(n) == true)
            {
                //propagate reachability status to succesors (over edges with positive predicate)
                catmolopqhi ec = n.CreateOutEdgeCursor();
                while(ec.Ok)
                {
                    Edge e = ec.Edge;
                    if(predicate.GetBool(e))
                        isReachable.SetBool(e.Target, true);
                    ec.Next();
                }
            }
            nc.Next();
        }
 
        bool result = isReachable.GetBool(endNode);
        g.olrqiaqbmqbflh(isReachable);
        return result;
    }
    
    //marks all edges that lie on a path from start to end
    public static void MarkPathEdges(Graph g, Node start, Node end, IEdgeMap pathEdges)
    {
        // Arrays are addressed by node.Index and sized by g.N.
        bool[] startBefore = new bool[g.N];
        // Visited marks every node that start reaches along out edges, and Visiting marks every
        // node that reaches end along in edges. An edge is marked exactly when its source is in
        // the first set and its target is in the second.
        Visited(start, startBefore);
        bool[] endAfter = new bool[g.N];
        Visiting(end, endAfter);

        catmolopqhi ec = g.ogaojdoselrcr();
        while(ec.Ok)
        {
            Edge e = ec.Edge;
            pathEdges.SetBool(e, 
                startBefore[e.Source.Index] &&
                endAfter[e.Target.Index]);
            
            ec.Next();
        }
    }


    //decomposes the graph into maximal chains of chain nodes
    public static EdgeList[] DecomposeIntoPaths(Graph graph, bool directed)
    {
      // Collects one EdgeList per chain found.
      DoublyLinkedList b = new DoublyLinkedList();

      // Visited flags are held by node over a new all-false bool array. Only chain nodes are ever
      // marked.
      INodeMap visited = zaldaNia.jalsaTro.Algorithms.Util.MapFactory.psrleddtfjntnehiad(new bool[graph.N]);

      for (INodeCursor nc1 = graph.oqjttplshogij(); nc1.Ok; nc1.Next())
      {
          Node  n1 = nc1.Node;

          if(visited.GetBool(n1) == true)
            continue; 

          EdgeList l = new EdgeList();

          // A node that is not a chain node leaves l empty, so nothing is added for it.
          if(IsChainNode(n1, directed))
          {
            visited.SetBool(n1, true);
            
            // A self-loop ends the work for n1: the node stays marked and no list is produced.
            Edge e = GetOtherEdge(n1, null);
            if(e.SelfLoop)
            {
              continue;
            }

            // The second edge of n1 is extended in the other direction by the loop that follows.
            Edge other = GetOtherEdge(n1, e);

            //write to start of edgelist
            l.AddFirst(e);
            Node e1Node = e.GetOpposite(n1);
            // Extends the front until it reaches a node that is not a chain node; that node
            // becomes an end of the chain. The visited check stops the walk when it comes back
            // around a cycle of chain nodes.
            while(IsChainNode(e1Node, directed))
            {
              if(visited.GetBool(e1Node) == true)
                break; //entire cycle is already visited
              visited.SetBool(e1Node, true);

              e = GetOtherEdge(e1Node, e);
              l.AddFirst(e);
              e1Node = e.GetOpposite(e1Node);
            }
            
            //write to end of edgelist
            l.AddLast(other);
            // Mirror of the front walk, appending edges at the back of the same list.
            Node e2Node = other.GetOpposite(n1);
            while(IsChainNode(e2Node, directed))
            {
              if(visited.GetBool(e2Node) == true)
                break; //entire cycle is already visited 
              visited.SetBool(e2Node, true);
            
              other = GetOtherEdge(e2Node, other);
              l.AddLast(other);
              e2Node = other.GetOpposite(e2Node);
            }
          }

          if(l.Count > 0)
            b.Add(l);
      }

      // Lists come out in the order their starting nodes appear in the node cursor.
      return (EdgeList[])b.ToArray(new EdgeList[b.Count]);
    }

    //used by DecomposeIntoPaths
    internal static bool IsChainNode(Node n, bool directed)
    {
        // Directed mode asks for exactly one in edge and one out edge. Undirected mode only asks
        // for two edges, whatever their direction.
        if(directed)
        {
            if(n.InDegree != 1) return false;
            return n.OutDegree == 1;
        }
        return n.Degree == 2;
    }

    ///returns an edge of n that differs from other
    internal static Edge GetOtherEdge(Node n, Edge other)
    {
        // Checks the first in edge, first out edge, last out edge and last in edge in that order,
        // and returns the first that is non-null and differs from other. With other null this is
        // the node's first existing edge; for a two-edge node given one edge, it is the other.
        Edge result = n.FirstInEdge;

        if(result != null && result != other)
        {
            return result;
        }

        result = n.FirstOutEdge;

        if(result != null && result != other)
        {
            return result;
        }
        
        result = n.LastOutEdge;

        if(result != null && result != other)
        {
            return result;
        }

        result = n.LastInEdge;

        if(result != null && result != other)
        {
            return result;
        }
      
        //otherEdge not contained in n, or n has just one edge
        throw new System.InvalidOperationException("otherEdge failed");
    }

    //used by MarkPathEdges
    private static void Visited(Node n, bool[] visited)
    {
       // Recursive depth-first marking along out edges; recursion depth grows with the longest
       // chain of newly visited nodes.
       visited[n.Index] = true;
       Node nn;

       for (Edge e = n.FirstOutEdge; e != null; e = e.NextOutEdge)
       {
          if(visited[(nn = e.Target).Index] == false)
            Visited(nn, visited);
       }
    }
    
    //used by MarkPathEdges
    private static void Visiting(Node n, bool[] visiting)
    {
       // Same marking along in edges, so it collects every node from which n can be reached.
       visiting[n.Index] = true;
       Node nn;

       for (Edge e = n.FirstInEdge; e != null; e = e.NextInEdge)
       {
          if(visiting[(nn = e.Source).Index] == false)
            Visiting(nn, visiting);
       }
    }

    public static EdgeList[] FindAllPaths(Graph graph, Node startNode, Node endNode, bool directed)
    {
        // A null filter is passed when the caller gives none.
        return PathSearch.a(graph, startNode, endNode, directed, (IPathFilter)null);
    }

    public static keinrga FindPathCollection(Graph graph, Node startNode, Node endNode, bool directed)
    {
        return PathSearch.b(graph, startNode, endNode, directed);
    }

    /// <summary>Returns the paths from startNode to endNode in the graph.</summary>
    /// <param name="graph">The graph that is to be examined.</param>
    /// <param name="startNode">The first node of the paths.</param>
    /// <param name="endNode">The last node of the paths.</param>
    /// <param name="directed">Indicates whether paths in directed mode will be returned.</param>
    /// <param name="filter">An additional filter for the paths.</param>
    public static EdgeList[] FindAllPaths(Graph graph, Node startNode, Node endNode, bool directed, System.Predicate<EdgeList> filter)
    {
        // A null predicate stays null; any other is wrapped so PathSearch can call it through
        // IPathFilter.
        return PathSearch.a(graph, startNode, endNode, directed, 
            filter == null ? (IPathFilter)null : new PredicateFilter<EdgeList>(filter));
    }

    /// <summary>
    /// Stores edge/node pairs from the search into a map that the caller owns and reads afterwards.
    /// </summary>
    private sealed class EdgeRecordingDfs : Dfs
    {
        private readonly INodeMap parentMap;

        public EdgeRecordingDfs(INodeMap parentMap)
        {
            this.parentMap = parentMap;
        }

        protected override void finrilrcatik(Edge e, Node v)
        {
            // Overwrites any earlier entry, so a node keeps the last edge passed with it.
            this.parentMap.Set(v, e);
        }
    }

    /// <summary>
    /// For each node, keeps the two deepest child branches together with the tree edge leading into
    /// each.
    /// </summary>
    private sealed class DistanceDfs : Dfs
    {
        private readonly NodeInfo[] infos;

        public DistanceDfs(NodeInfo[] infos)
        {
            this.infos = infos;
        }

        /// <summary>
        /// The child's FirstDistance must already hold its own depth when this runs, so the totals
        /// depend on being called once w's subtree is done. Example: a parent holding First 2 via
        /// edge a meets a child with depth 2; 3 &gt; 2, so Second becomes 2 via a, and First
        /// becomes 3 via edge.
        /// </summary>
        protected override void finrilrcatik(Edge edge, Node w)
        {
            Node parent = edge.GetOpposite(w);
            NodeInfo parentInfo = this.infos[parent.Index];
            NodeInfo childInfo = this.infos[w.Index];

            if(childInfo.FirstDistance + 1 > parentInfo.FirstDistance)
            {
                parentInfo.SecondDistance = parentInfo.FirstDistance;
                parentInfo.SecondEdge = parentInfo.FirstEdge;
                parentInfo.FirstDistance = childInfo.FirstDistance + 1;
                parentInfo.FirstEdge = edge;
            }
            else if(childInfo.FirstDistance + 1 > parentInfo.SecondDistance)
            {
                parentInfo.SecondDistance = childInfo.FirstDistance + 1;
                parentInfo.SecondEdge = edge;
            }
        }
    }

    /// <summary>
    /// FirstEdge and FirstDistance describe the deepest branch below a node; SecondEdge and
    /// SecondDistance describe the next deepest branch through a different child.
    /// </summary>
    private class NodeInfo
    {
        internal Edge FirstEdge;
        internal Edge SecondEdge;
        internal int FirstDistance;
        internal int SecondDistance;
    }

    /// <summary>
    /// Reports length 1 for any edge; every other accessor keeps the base class defaults.
    /// </summary>
    private sealed class UnitLengthProvider : zaldaNia.jalsaTro.Algorithms.Util.DataProviderBase
    {
        public override int GetInt(object edge)
        {
            return 1;
        }
    }

    /// <summary>
    /// Adapts a typed Predicate to IPathFilter.
    /// </summary>
    private sealed class PredicateFilter<T> : IPathFilter where T : class
    {
        private readonly System.Predicate<T> predicate;

        public PredicateFilter(System.Predicate<T> predicate)
        {
            this.predicate = predicate;
        }

        public bool Accept(object item)
        {
            // The cast throws InvalidCastException for an item that is not a T.
            return this.predicate((T)item);
        }
    }
  }
}
