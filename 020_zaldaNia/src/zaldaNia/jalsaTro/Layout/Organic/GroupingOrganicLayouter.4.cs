/*
 * Lays out a graph by running a core layout algorithm and then a grouping pass, both held by one
 * inner GroupingLayouter. The core and group-bounds settings live only in that inner object, so
 * setting them here changes what the grouping pass uses.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout.Grouping;
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public class GroupingOrganicLayouter : AbstractLayouter
	{
		private GroupingLayouter groupingLayouter;
		public GroupingOrganicLayouter() : this(new OrganicCoreLayouter())
		{
		}
		public GroupingOrganicLayouter(ILayoutAlgorithm core)
		{
			this.groupingLayouter = new GroupingLayouter();
			this.CoreLayouter = core;
		}
		/// <summary>
		/// Returns false for a null graph or when no core layouter is set.
		/// </summary>
		public override bool CanLayout(LayoutGraph graph)
		{
			return graph != null && CoreLayouter != null && CoreLayouter.CanLayout(graph);
		}
		/// <summary>
		/// The core layout runs first; with a null core, only the grouping pass runs.
		/// </summary>
		public override void DoLayout(LayoutGraph graph)
		{
			ILayoutAlgorithm coreLayouter = CoreLayouter;
            if (coreLayouter != null)
            {
                coreLayouter.DoLayout(graph);
            }
			this.groupingLayouter.DoLayout(graph);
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
		public virtual ILayoutAlgorithm CoreLayouter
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
