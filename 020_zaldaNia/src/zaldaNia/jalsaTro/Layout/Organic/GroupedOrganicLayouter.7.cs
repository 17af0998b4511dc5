/*
 * Lays out a graph by running a core layouter over it, then passing the same graph to a recursive
 * group layouter that holds that same core. Core and group-bounds settings are stored only in the
 * wrapped group layouter.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
    public class GroupedOrganicLayouter : LayouterBase
    {
        private zaldaNia.jalsaTro.Layout.Grouping.RecursiveGroupLayouter b;

        public GroupedOrganicLayouter()
            : this((ILayouter)new OrganicLayouter())
        {
        }

        public GroupedOrganicLayouter(ILayouter core)
        {
            // The group layouter must exist before CoreLayouter is set, because that setter writes
            // into it.
            this.b = new Layout.Grouping.RecursiveGroupLayouter();
            this.CoreLayouter = core;
        }

        public override bool CanLayout(LayoutGraph graph)
        {
            // A null graph or a null core gives false; otherwise the core's own answer is
            // returned.
            if (graph != null)
            {
                if (CoreLayouter != null)
                {
                    if (!CoreLayouter.CanLayout(graph))
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        public override void DoLayout(LayoutGraph graph)
        {
            ILayouter core = CoreLayouter;
            if (core != null)
            {
                // A null core skips this pass, but the group pass below still runs.
                core.DoLayout(graph);
            }
            this.b.DoLayout(graph);
        }

        public virtual zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator GroupBoundsCalculator
        {
            get
            {
                return this.b.GroupBoundsCalculator;
            }
            set
            {
                this.b.GroupBoundsCalculator = value;
            }
        }

        public virtual ILayouter CoreLayouter
        {
            get
            {
                return this.b.CoreLayouter;
            }
            set
            {
                this.b.CoreLayouter = value;
            }
        }
    }
}
