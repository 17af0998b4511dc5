/*
 * A static front end for two layer-ranking routines. The Simplex overloads forward to
 * SimplexSolver.Solve and pass null tree, null root and false for validRanking when the caller
 * leaves them out. The Simple overloads forward to SimpleRanker.Rank with long.MaxValue as the
 * time limit when none is given. The map-based Simple copies ranks and minimum lengths into arrays
 * indexed by node and edge Index, then writes the ranks back.
 */
namespace zaldaNia.jalsaTro.Algorithms {

  public class NetworkSimplexRanking {

    public static int Simplex(Graph g, INodeMap layer, IDataAccessor w, IDataAccessor minLength) 
    {
        return Simplex(g, layer, w, minLength, null, null, false);
    }

    public static int Simplex(Graph g, INodeMap layer, IDataAccessor w, IDataAccessor minLength, long maximalDuration) 
    {
        return Simplex(g, layer, w, minLength, null, null, false, maximalDuration);
    }

    public static int Simplex(Graph g, INodeMap layer, IDataAccessor w, IDataAccessor minLength, IEdgeMap tree, Node _root, bool validRanking) 
    {
      SimplexSolver rankAlgo = new SimplexSolver();
      return rankAlgo.Solve(g, layer, w, minLength, tree, _root, validRanking);
    }

    public static int Simplex(Graph g, INodeMap layer, IDataAccessor w, IDataAccessor minLength, IEdgeMap tree, Node _root, bool validRanking, long maximalDuration) 
    {
      SimplexSolver rankAlgo = new SimplexSolver();
      return rankAlgo.Solve(g, layer, w, minLength, tree, _root, validRanking, maximalDuration);
    }

    public static int Simple(Graph g, INodeMap rank, IEdgeMap minLength)
    {
       return Simple(g, rank, minLength, long.MaxValue);
    }

    public static int Simple(Graph g, INodeMap rank, IEdgeMap minLength, long maximalDuration)
    {
        SimpleRanker ranker = new SimpleRanker();
        // Arrays are addressed by node.Index and edge.Index and sized by NodeCount and EdgeCount,
        // so indices must lie below those counts.
        int[] ranks = new int[g.NodeCount];
        
        for (INodeCursor nc = g.CreateNodeCursor(); nc.Ok; nc.Next())
        {
            Node n = nc.Node;
            ranks[n.Index] = rank.GetInt(n);
        }

        int[] lengths = new int[g.EdgeCount];
        for (IEdgeCursor ec = g.CreateEdgeCursor(); ec.Ok; ec.Next())
        {
            Edge e = ec.Edge;
            lengths[e.Index] = minLength.GetInt(e);
        }

        // The ranker changes ranks in place; the result is returned unchanged after the ranks are
        // copied back.
        int result = ranker.Rank(g, ranks, lengths, maximalDuration);

        for (INodeCursor nc = g.CreateNodeCursor(); nc.Ok; nc.Next())
        {
            Node n = nc.Node;
            rank.SetInt(n, ranks[n.Index]);
        }

        return result;
    }
    
    public static int Simple(Graph g, int[] rank, int[] minLength)
    {
      return Simple(g, rank, minLength, long.MaxValue);
    }

    public static int Simple(Graph g, int[] rank, int[] minLength, long maximalDuration)
    {
        SimpleRanker ranker = new SimpleRanker();
        return ranker.Rank(g, rank, minLength, maximalDuration);
    }
  }

}
