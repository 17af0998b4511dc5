namespace zaldaNia.jalsaTro.Algorithms
{
	/// <summary>
	/// The ranking that <see cref="NetworkSimplexRanking"/>'s Simple methods hand on: the given ranks, raised
	/// where an edge spans less than its minimum length, then shortened by the network simplex method
	/// with every edge weighing one. Written from its callers.
	/// </summary>
	internal sealed class SimpleRanker
	{
		/// <summary>Ranks the nodes in place (indexed by node index); returns the sum of the edges' spans.</summary>
		public int Rank(Graph g, int[] rank, int[] minLength, long maximalDuration)
		{
			int[] weights = new int[g.EdgeCount];
			for (int i = 0; i < weights.Length; i++)
			{
				weights[i] = 1;
			}
			SimplexSolver solver = new SimplexSolver();
			solver.RaiseGivenRanks = true;
			return solver.Solve(g, Util.MapFactory.CreateIndexNodeMap(rank), Util.MapFactory.CreateIndexEdgeMap(weights),
				Util.MapFactory.CreateIndexEdgeMap(minLength), null, null, false, maximalDuration);
		}
	}
}
