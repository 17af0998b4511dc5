using NUnit.Framework;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Router;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The stage that routes large graphs patch by patch, wrapped around the orthogonal edge router as the bus router
	/// wraps it: it finds the router among its cores, and below its activation threshold hands the graph straight on.
	/// The layout graph lists no nodes without a licence, so each run starts behind the check on an empty graph.
	/// </summary>
	public class OrthogonalEdgeRouterTests
	{
		[Test]
		public void ThePatchStageRunsTheOrthogonalRouterThatItWraps()
		{
			var stage = new OrthogonalEdgeRouter(new OrthogonalEdgeRouter2());

			Assert.That(() => stage.PerformLayout(new DefaultLayoutGraph()), Throws.Nothing);
		}

		[Test, Timeout(20000)]
		public void WithAThresholdOfZeroThePatchSearchEndsAndTakesBackItsData()
		{
			var router = new OrthogonalEdgeRouter2();
			var stage = new OrthogonalEdgeRouter(router) { ActivationThreshold = 0 };
			var graph = new DefaultLayoutGraph();

			stage.PerformLayout(graph);

			Assert.That(graph.DataProviderKeys, Is.Empty);
			Assert.That(router.Scope, Is.EqualTo(RoutingScope.RouteAllEdges));
		}
	}
}
