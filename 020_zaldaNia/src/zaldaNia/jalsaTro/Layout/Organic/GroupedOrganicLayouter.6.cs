/*
 * Lays out a graph by running the core layouter and then the grouping stage; the core layouter and
 * group bounds calculator are both stored in that stage.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
    using zaldaNia.jalsaTro.Layout.Grouping;

	public class GroupedOrganicLayouter : LayouterBase
	{
		private GroupingStage groupingStage;

		public GroupedOrganicLayouter()
			: this(new OrganicLayouter())
		{
		}

		public GroupedOrganicLayouter(ICoreLayouter core)
		{
			// The stage must exist before CoreLayouter is assigned, because that property's setter
			// writes into it.
			this.groupingStage = new GroupingStage();
			this.CoreLayouter = core;
		}

		public override bool CanLayout(LayoutGraph graph)
		{
			if (graph != null)
			{
				return CoreLayouter != null && this.CoreLayouter != null && CoreLayouter.CanLayout(graph);
			}
			return false;
		}

		public override void DoLayout(LayoutGraph graph)
		{
			ICoreLayouter core = CoreLayouter;
			if (core != null)
			{
				core.Layout(graph);
			}
			// Runs even when no core layouter is set.
			this.groupingStage.Layout(graph);
		}

		public virtual IGroupBoundsCalculator GroupBoundsCalculator
		{
			get
			{
				return this.groupingStage.GroupBoundsCalculator;
			}
			set
			{
				this.groupingStage.GroupBoundsCalculator = value;
			}
		}

		public virtual ICoreLayouter CoreLayouter
		{
			get
			{
				return this.groupingStage.CoreLayouter;
			}
			set
			{
				this.groupingStage.CoreLayouter = value;
			}
		}
	}
}
