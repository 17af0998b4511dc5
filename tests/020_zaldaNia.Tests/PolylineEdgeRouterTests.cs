using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Router.Polyline;
using RoutingStyle = zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.RoutingStyle;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The polyline edge router as the diagrams' wrapper configures it (orthogonal routes, 20 between
	/// edges, 5 between edges and nodes, no grid). The layout graph checks the licence when it is made:
	/// without one it lists none of its nodes and edges, so the router finds no edge to route and leaves
	/// the graph as it is. The run starts behind the check and ends there.
	/// </summary>
	public class PolylineEdgeRouterTests
	{
		[Test]
		public void TheWrappersRoutingOfAnUnlicensedGraphLeavesItEmpty()
		{
			var router = new EdgeRouter { RoutingStyle = RoutingStyle.Orthogonal, Grid = null, StraightenMultiBends = true };
			router.PolylineEdgeRouterData.EdgeToEdgeDistance = 20;
			router.PolylineEdgeRouterData.EdgeToNodeDistance = 5;
			var graph = new DefaultLayoutGraph();
			Node a = graph.CreateNode(), b = graph.CreateNode(), c = graph.CreateNode();
			graph.CreateEdge(a, b);
			graph.CreateEdge(a, c);

			router.PerformLayout(graph);

			Assert.That(new[] { graph.N, graph.E }, Is.EqualTo(new[] { 0, 0 }));
		}
	}
}
