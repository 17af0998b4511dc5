/*
 * Lays out a graph in two passes: the inherited CoreLayouter runs first if set, then an owned
 * GroupingLayouter. DefaultCoreLayouter and GroupBoundsCalculator only forward to that inner
 * layouter, so this class holds no field beyond it.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
    public class GroupedOrganicLayouter : AbstractLayouter
    {
        private Grouping.GroupingLayouter groupingLayouter;
        public GroupedOrganicLayouter()
            : this(new OrganicLayouter())
        {
        }
        public GroupedOrganicLayouter(ILayoutAlgorithm core)
        {
            this.groupingLayouter = new Grouping.GroupingLayouter();
            this.DefaultCoreLayouter = core;
        }

        public override bool CanLayout(LayoutGraph graph)
        {
            if (graph == null)
            {
                return false;
            }
            // Without an inherited core, only a default core is required; with one, that core must
            // also accept the graph.
            if (CoreLayouter == null)
            {
                return this.DefaultCoreLayouter != null;
            }
            return CoreLayouter.CanLayout(graph) && this.DefaultCoreLayouter != null;
        }

        public override void DoLayout(LayoutGraph graph)
        {
            var coreLayouter = CoreLayouter;
            // The inherited core runs before the grouping pass, so the grouping pass works on the
            // graph as the core left it.
            if(coreLayouter != null) coreLayouter.DoLayout(graph);
            groupingLayouter.DoLayout(graph);
        }

        public virtual Grouping.IGroupBoundsCalculator GroupBoundsCalculator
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

        public virtual ILayoutAlgorithm DefaultCoreLayouter
        {
            get { return this.groupingLayouter.CoreLayouter; }
            set { this.groupingLayouter.CoreLayouter = value; }
        }
    }
}
