using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Hierarchic;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;
using zaldaNia.jalsaTro.Layout.Partial;
using zaldaNia.jalsaTro.Layout.Router.Polyline;
using RoutingStyle = zaldaNia.jalsaTro.Layout.Hierarchic.Incremental.RoutingStyle;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The layouters as the diagrams' wrapper configures them: the hierarchic layouter (bottom to top, orthogonal
	/// routing, automatic edge grouping, the simplex node placer), the partial layouter that lays out marked nodes and
	/// their edges into the drawing, and the polyline edge router. The layout graph checks the licence when it is made:
	/// without one it lists none of its nodes and edges, so each run starts behind the check and leaves the graph empty;
	/// the hierarchic run passes all its stages, which take back the data providers they registered.
	/// </summary>
	public class WrapperLayoutersTests
	{
		[Test]
		public void TheWrappersHierarchicLayoutOfAnUnlicensedGraphLeavesItEmpty()
		{
			var layouter = new IncrementalHierarchicLayouter
			{
				Orientation = LayoutOrientation.BottomToTop,
				OrthogonalRouting = true,
				AutomaticEdgeGrouping = true,
				OrthogonalEdgeRouter = { MinimumFirstSegmentLength = 40, MinimumLastSegmentLength = 10 },
				NodeToNodeDistance = 20,
				NodePlacer = new SimplexNodePlacer { BaryCenterMode = true, StraightenEdges = true }
			};
			var graph = new DefaultLayoutGraph();
			Node a = graph.CreateNode(), b = graph.CreateNode();
			graph.CreateEdge(a, b);

			layouter.PerformLayout(graph);

			Assert.That(new[] { graph.N, graph.E }, Is.EqualTo(new[] { 0, 0 }));
			Assert.That(graph.DataProviderKeys, Is.Empty);
		}

		[Test]
		public void AHierarchicRunKeepsThePortConstraintOptimizerThatTheUserSetAfterAnEarlierRun()
		{
			var layouter = new IncrementalHierarchicLayouter();
			layouter.PerformLayout(new DefaultLayoutGraph());
			var optimizer = new PortConstraintAssigner();
			layouter.Layouter.PortConstraintOptimizer = optimizer;

			layouter.PerformLayout(new DefaultLayoutGraph());

			Assert.That(layouter.Layouter.PortConstraintOptimizer, Is.SameAs(optimizer));
		}

		[Test]
		public void TheWrappersPartialLayoutOfAnUnlicensedGraphLeavesItEmpty()
		{
			var layouter = new PartialLayouter
			{
				ConsiderNodeAlignment = true,
				ApplyGroupNodeSizes = true,
				MinimumGroupHeight = 10,
				SubgraphPartitionMode = PartitionMode.Single,
				SubgraphFlowDirection = zaldaNia.jalsaTro.Layout.Partial.FlowDirection.TopToBottom
			};
			var graph = new DefaultLayoutGraph();
			Node placed = graph.CreateNode(), added = graph.CreateNode();
			Edge edge = graph.CreateEdge(placed, added);
			INodeMap partialNodes = MapFactory.CreateHashedNodeMap();
			partialNodes.SetBool(added, true);
			IEdgeMap partialEdges = MapFactory.CreateHashedEdgeMap();
			partialEdges.SetBool(edge, true);
			graph.AddDataProvider(PartialLayouter.PartialNodesDpKey, partialNodes);
			graph.AddDataProvider(PartialLayouter.PartialEdgesDpKey, partialEdges);

			layouter.PerformLayout(graph);

			Assert.That(new[] { graph.N, graph.E }, Is.EqualTo(new[] { 0, 0 }));
		}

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
