using System;
using NUnit.Framework;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The base of the layouters that run their core inside the stage pipeline: the outermost run checks the node
	/// sizes and marks the graph as checked while it lasts.
	/// </summary>
	public class MultiStageLayouterTests
	{
		private sealed class FailingCoreLayouter : MultiStageLayouter
		{
			public override void LayoutCore(LayoutGraph graph)
			{
				throw new InvalidOperationException("the core fails");
			}

			public override bool CanLayoutCore(LayoutGraph graph)
			{
				return true;
			}
		}

		[Test]
		public void ALayoutWhoseCoreFailsLeavesNoCheckedMarkOnTheGraph()
		{
			var layouter = new FailingCoreLayouter();
			layouter.DisableAllLayouters();
			var graph = new DefaultLayoutGraph();

			Assert.Throws<InvalidOperationException>(() => layouter.PerformLayout(graph));

			Assert.That(graph.DataProviderKeys, Is.Empty);
		}
	}
}
