/*
 * Lays out a graph with a core layouter and then a grouping pass, keeping the core and the group
 * bounds calculator in a wrapped GroupingLayouter instead of its own fields.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
    public class OrganicGroupingLayouter : LayouterBase
    {

        zaldaNia.jalsaTro.Layout.Grouping.GroupingLayouter groupingLayouter;

        public OrganicGroupingLayouter()
            : this(new onrflfjmoofikes())
        {
        }

        public OrganicGroupingLayouter(ICoreLayouter core)
        {
            // Must exist before CoreLayouter is assigned, because that setter writes into this
            // instance.
            this.groupingLayouter = new zaldaNia.jalsaTro.Layout.Grouping.GroupingLayouter();
            this.CoreLayouter = core;
        }

        public override bool CanLayout(LayoutGraph graph)
        {
            // False for a null graph or unset core; otherwise the core decides.
            return (graph != null && CoreLayouter != null && CoreLayouter.CanLayout(graph));
        }

        public override void DoLayout(LayoutGraph graph)
        {
            ICoreLayouter core = CoreLayouter;
            if (core != null)
            {
                // A null core is skipped, but the grouping pass still runs.
                core.DoLayout(graph);
            }

            this.groupingLayouter.DoLayout(graph);
        }

        public virtual zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator GroupBoundsCalculator
        {
            get { return this.groupingLayouter.GroupBoundsCalculator; }
            set { this.groupingLayouter.GroupBoundsCalculator = value; }
        }

        public virtual ICoreLayouter CoreLayouter
        {
            get { return this.groupingLayouter.CoreLayouter; }
            set { this.groupingLayouter.CoreLayouter = value; }
        }
    }
}
