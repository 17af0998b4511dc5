/*
 * Lays out a graph by running a core layouter and then a grouping stage on the same graph. The
 * core layouter and the group bounds calculator are stored only inside that stage.
 */
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Logic;
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Organic;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Geometry;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public class GroupingOrganicLayouter : breknilakltlolejnti
	{
		private cphccfqskholnbtflhranr groupingStage;
		public GroupingOrganicLayouter() : this(new DefaultCoreLayouter())
		{
		}
		public GroupingOrganicLayouter(ICoreLayouter core)
		{
			// The stage must exist before CoreLayouter is assigned, because that setter writes
			// into it.
			groupingStage = new cphccfqskholnbtflhranr();
			this.CoreLayouter=(core);
		}
		public override bool CanLayout(LayoutGraph graph)
		{
			// Returns false for a null graph or when no core layouter is set.
			return (graph!=null&&CoreLayouter!=null&&CoreLayouter.CanLayout(graph));
		}
		public override void DoLayout(LayoutGraph graph)
		{
			ICoreLayouter core = CoreLayouter;
			// With no core layouter, only the grouping stage runs.
			if (core != null)
			{
				core.DoLayout(graph);
			}
			groupingStage.DoLayout(graph);
		}
		public virtual lkdnpiapftbokniklaqrhb GroupBoundsCalculator
		{
			get
			{
				return groupingStage.GroupBoundsCalculator;
			}
			set
			{
				groupingStage.GroupBoundsCalculator=value;
			}
		}
		public virtual ICoreLayouter CoreLayouter
		{
			get
			{
				return groupingStage.CoreLayouter;
			}
			set
			{
				groupingStage.CoreLayouter=value;
			}
		}
	}
}
