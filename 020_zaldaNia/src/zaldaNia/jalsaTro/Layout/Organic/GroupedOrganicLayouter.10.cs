/*
 * Runs a core layouter on a graph, then a grouping pass on the same graph. Both the core layouter
 * and the group bounds calculator are stored in one GroupingLayouter.
 */
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	public class GroupedOrganicLayouter : LayouterBase
	{
		private GroupingLayouter groupingLayouter;

		public GroupedOrganicLayouter() : this(new OrganicLayouter())
		{
		}

		public GroupedOrganicLayouter(ILayouter core)
		{
			this.groupingLayouter = new GroupingLayouter();
			// The CoreLayouter setter writes into groupingLayouter, so that object must already
			// exist when this line runs.
			this.CoreLayouter = core;
		}

		public override bool CanLayout(LayoutGraph graph)
		{
			if (graph == null)
			{
				return false;
			}
			if (this.CoreLayouter != null && !this.CoreLayouter.CanLayout(graph))
			{
				return false;
			}
			// Reached only when the core is null or accepts the graph, so a null core gives false.
			return this.CoreLayouter != null;
		}

		public override void ApplyLayout(LayoutGraph graph)
		{
			ILayouter coreLayouter = this.CoreLayouter;
			if (coreLayouter != null)
			{
				coreLayouter.ApplyLayout(graph);
			}
			// The grouping pass runs even when no core is set.
			this.groupingLayouter.ApplyLayout(graph);
		}

		public virtual IGroupBoundsCalculator GroupBoundsCalculator
		{
			get
			{
				return this.groupingLayouter.GroupBoundsCalculator;
			}
			set
			{
				this.groupingLayouter.GroupBoundsCalculator = value;
			}
		}

		public virtual ILayouter CoreLayouter
		{
			get
			{
				return this.groupingLayouter.CoreLayouter;
			}
			set
			{
				this.groupingLayouter.CoreLayouter = value;
			}
		}
	}
}
