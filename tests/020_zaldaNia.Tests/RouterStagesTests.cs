using System;
using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Router;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The stages that the channel edge router and the orthogonal router are wrapped in: asked whether they can
	/// lay out a graph, the group node stage and the partition grid stage put a probe in place of their core
	/// layouter, run once, and ask the real core layouter; the channel edge router marks a graph's node sizes as
	/// checked for the length of its run.
	/// </summary>
	public class RouterStagesTests
	{
		[Test]
		public void TheGroupNodeStageAsksItsCoreLayouterAndPutsItBack()
		{
			var core = new ChannelEdgeRouter();
			var stage = new GroupNodeRouterStage(core);

			Assert.That(stage.CanLayout(new DefaultLayoutGraph()), Is.True);
			Assert.That(stage.CoreLayouter, Is.SameAs(core));
		}

		[Test]
		public void ThePartitionGridStageAsksItsCoreLayouterAndPutsItBack()
		{
			var core = new ChannelEdgeRouter();
			var stage = new HierarchicEdgeRouter(core);

			Assert.That(stage.CanLayout(new DefaultLayoutGraph()), Is.True);
			Assert.That(stage.CoreLayouter, Is.SameAs(core));
		}

		[Test]
		public void ThePartitionGridStageWithoutACoreLayouterLeavesAGraphWithoutAGridAsItIs()
		{
			var graph = new DefaultLayoutGraph();

			Assert.DoesNotThrow(() => new HierarchicEdgeRouter().PerformLayout(graph));
			Assert.That(graph.DataProviderKeys, Is.Empty);
		}

		[Test]
		public void AChannelRoutingThatFailsTakesBackItsNodeSizeMark()
		{
			var router = new ChannelEdgeRouter { CoreLayouter = new FailingStage() };
			var graph = new DefaultLayoutGraph();

			Assert.Throws<InvalidOperationException>(() => router.PerformLayout(graph));
			Assert.That(graph.DataProviderKeys, Is.Empty);
		}

		private sealed class FailingStage : ILayoutStage
		{
			public bool CanLayout(LayoutGraph graph)
			{
				return true;
			}

			public void PerformLayout(LayoutGraph graph)
			{
				throw new InvalidOperationException();
			}
		}
	}
}
