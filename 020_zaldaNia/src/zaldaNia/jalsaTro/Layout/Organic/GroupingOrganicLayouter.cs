/*
 * Runs a core layouter on a graph and then a GroupingLayouter on the same graph. The core layouter
 * is stored in that GroupingLayouter, so both properties read and write it.
 */
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	public class GroupingOrganicLayouter : LayouterBase
	{
		public GroupingOrganicLayouter() : this(new OrganicCoreLayouter())
		{
		}

		public GroupingOrganicLayouter(ICoreLayouter core)
		{
			// Must come before setting CoreLayouter, whose setter writes through this field.
			this.groupingLayouter = new GroupingLayouter();
			CoreLayouter = core;
		}

		public override bool CanLayout(LayoutGraph graph)
		{
			return graph != null && CoreLayouter != null && CoreLayouter.CanLayout(graph);
		}

		public override void cairsoen(LayoutGraph graph)
		{
			// With no core layouter, the core step is skipped but grouping still runs.
			ICoreLayouter coreLayouter = CoreLayouter;
			if (coreLayouter != null)
			{
				coreLayouter.cairsoen(graph);
			}
			// Runs after the core layouter.
			this.groupingLayouter.cairsoen(graph);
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

		public virtual ICoreLayouter CoreLayouter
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

		private GroupingLayouter groupingLayouter;
	}
}
