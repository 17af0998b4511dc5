using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Organic;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The organic layouter that the partial layouter can run as its core: a run raises the component spacing to the
	/// minimal node distance and marks given components for itself, and takes both back afterwards. The layout graph
	/// lists no nodes without a licence, so each run starts behind the check on an empty graph.
	/// </summary>
	public class SmartOrganicLayouterTests
	{
		[Test]
		public void ARunOnASubsetPutsBackTheComponentSpacingThatTheCallerSet()
		{
			var layouter = new SmartOrganicLayouter { SmartComponentLayout = true, Scope = Scope.Subset, MinimalNodeDistance = 25 };
			var components = (ComponentLayouter)layouter.ComponentStage;
			components.ComponentSpacing = 10;

			layouter.PerformLayout(new DefaultLayoutGraph());

			Assert.That(components.ComponentSpacing, Is.EqualTo(10));
		}

		[Test]
		public void ARunOnAllNodesLeavesTheCallersGivenComponentsInPlace()
		{
			var layouter = new SmartOrganicLayouter { SmartComponentLayout = true };
			var graph = new DefaultLayoutGraph();
			IDataAccessor given = DataProviderFactory.CreateConstantDataProvider("component");
			graph.AddDataProvider(ComponentLayouter.GivenComponentDpKey, given);

			layouter.PerformLayout(graph);

			Assert.That(graph.GetDataProvider(ComponentLayouter.GivenComponentDpKey), Is.SameAs(given));
		}
	}
}
