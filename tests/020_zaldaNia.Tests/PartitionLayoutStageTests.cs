/*
 * Tests that a run of PartitionLayoutStage leaves the caller's selected-edges provider registered
 * under its key.
 */
using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The partition layout stage: it finds partitions, places them and routes the edges between them.
	/// </summary>
	public class PartitionLayoutStageTests
	{
		[Test]
		public void RoutingOnlyTheInterEdgesKeepsTheSelectedEdgesThatTheUserRegistered()
		{
			// RouteInterEdgesOnly makes the router route only the edges between partitions.
			var stage = new PartitionLayoutStage
			{
				PartitionFinder = new PartitionLayoutStage.PartitionCountFinder(),
				InterEdgeRouter = new PartitionLayoutStage.PolylineInterEdgeRouter { RouteInterEdgesOnly = true }
			};
			var graph = new DefaultLayoutGraph();
			graph.CreateEdge(graph.CreateNode(), graph.CreateNode());
			IEdgeMap selected = MapFactory.CreateHashedEdgeMap();
			// The caller's own map is registered under the key, so the stage's run has to leave it
			// there.
			graph.AddDataProvider(LayouterKeys.SelectedEdgesDpKey, selected);

			stage.PerformLayout(graph);

			// The same map must be registered after the run, not one put there by the stage.
			Assert.That(graph.GetDataProvider(LayouterKeys.SelectedEdgesDpKey), Is.SameAs(selected));
		}
	}
}
