using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Hierarchic;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The hierarchic layouter as the diagrams' wrapper configures it (bottom to top, orthogonal routing,
	/// automatic edge grouping, the simplex node placer). The layout graph checks the licence when it is
	/// made: without one it lists none of its nodes, so the run passes all its stages over an empty graph
	/// and leaves it as it is. The run starts behind the check and ends there.
	/// </summary>
	public class HierarchicLayouterTests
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
		}
	}
}
