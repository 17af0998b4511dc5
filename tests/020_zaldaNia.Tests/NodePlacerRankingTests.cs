using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The hierarchic node placer ranks the nodes of its constraint graph with the network simplex method,
	/// on a graph it makes itself; that graph checks the licence when it is made. Without a licence the
	/// graph lists none of its nodes and edges, so the ranking has nothing to rank: the run starts behind
	/// the check and ends there.
	/// </summary>
	public class NodePlacerRankingTests
	{
		[Test]
		public void TheNetworkSimplexRankingOfAnUnlicensedConstraintGraphRanksNoNode()
		{
			var graph = new Graph();
			Node a = graph.CreateNode(), b = graph.CreateNode();
			graph.CreateEdge(a, b);
			int[] ranks = { 0, 0 };

			int cost = NetworkSimplexRanking.Simplex(graph, MapFactory.CreateIndexNodeMap(ranks),
				MapFactory.CreateIndexEdgeMap(new[] { 1 }), MapFactory.CreateIndexEdgeMap(new[] { 3 }), long.MaxValue);

			Assert.That(cost, Is.EqualTo(0));
			Assert.That(ranks, Is.EqualTo(new[] { 0, 0 }));
		}
	}
}
