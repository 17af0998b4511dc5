using System.Collections.Generic;
using NUnit.Framework;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The sandwich layouter links its stages in list order, the last to its own core layouter, and
	/// starts the first: each stage runs around the ones after it and the core.
	/// </summary>
	public class LayoutStageChainTests
	{
		[Test]
		public void TheStagesRunAroundTheCoreInTheirOrder()
		{
			var log = new List<string>();
			var layouter = new SandwichLayouter(new LoggingStage("outer", log), new LoggingStage("inner", log));
			layouter.PrependStage(new LoggingStage("first", log));
			layouter.CoreLayouter = new LoggingStage("core", log);

			layouter.PerformLayout(new DefaultLayoutGraph());

			Assert.That(log, Is.EqualTo(new[] { "first>", "outer>", "inner>", "core>", "<core", "<inner", "<outer", "<first" }));
		}

		private sealed class LoggingStage : CoreDelegatingLayouter
		{
			private readonly string name;
			private readonly List<string> log;

			public LoggingStage(string name, List<string> log)
			{
				this.name = name;
				this.log = log;
			}

			public override bool CanLayout(LayoutGraph graph)
			{
				return true;
			}

			public override void PerformLayout(LayoutGraph graph)
			{
				log.Add(name + ">");
				ApplyCoreLayout(graph);
				log.Add("<" + name);
			}
		}
	}
}
