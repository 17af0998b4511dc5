/*
 * Lays out a graph in two stages: the inherited CoreLayouter first transforms the whole graph,
 * then a wrapped recursive group layouter runs with DefaultCoreLayouter as its core. The group
 * bounds and default core settings are forwarded to that wrapped layouter rather than kept here.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public class GroupedOrganicLayouter : GroupingLayouterBase
	{
		private zaldaNia.jalsaTro.Layout.Grouping.RecursiveGroupLayouter recursiveGroupLayouter;
		/// <summary>
		/// The parameterless form uses a new OrganicLayouter as the default core.
		/// </summary>
		public GroupedOrganicLayouter() : this(new OrganicLayouter())
		{
		}
		public GroupedOrganicLayouter(ICoreLayouter core)
		{
			this.recursiveGroupLayouter = new zaldaNia.jalsaTro.Layout.Grouping.RecursiveGroupLayouter();
			DefaultCoreLayouter = core;
		}
		public override bool CanLayout(LayoutGraph graph)
		{
			// Layout needs a non-null graph, an inherited core that is either unset or accepts the
			// graph, and a default core for the recursive pass.
			if (graph != null && (CoreLayouter == null || CoreLayouter.CanTransform(graph)))
			{
				return DefaultCoreLayouter != null;
			}
			return false;
		}
		public override void DoLayout(LayoutGraph graph)
		{
			ICoreLayouter d = CoreLayouter;
			if (d != null)
			{
				d.Transform(graph);
			}
			// Runs after the transform, so the recursive pass sees the transformed graph.
			this.recursiveGroupLayouter.DoLayout(graph);
		}
		public virtual zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator GroupBoundsCalculator
		{
			get
			{
				return this.recursiveGroupLayouter.GroupBoundsCalculator;
			}
			set
			{
				this.recursiveGroupLayouter.GroupBoundsCalculator = value;
			}
		}
		public virtual ICoreLayouter DefaultCoreLayouter
		{
			get
			{
				return this.recursiveGroupLayouter.CoreLayouter;
			}
			set
			{
				this.recursiveGroupLayouter.CoreLayouter = value;
			}
		}
	}
}
