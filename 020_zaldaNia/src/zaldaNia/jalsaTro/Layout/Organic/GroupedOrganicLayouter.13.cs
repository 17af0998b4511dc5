using zaldaNia.jalsaTro.Layout.Grouping;
namespace zaldaNia.jalsaTro.Layout.Organic
{
    /// <summary>
    /// Layouter that applies its core layout and then lays out the contents of the groups recursively.
    /// By default, <see cref="ShuffleLayouter"/> is used for the group layout.
    /// </summary>
    public class GroupedOrganicLayouter : AbstractCoreLayouter
    {
        private RecursiveGroupLayouter groupLayouter;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupedOrganicLayouter"/> class;
        /// <see cref="ShuffleLayouter"/> is used for the coreLayouter.
        /// </summary>
        public GroupedOrganicLayouter()
            : this(new ShuffleLayouter())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupedOrganicLayouter"/> class.
        /// </summary>
        /// <param name="core">the core layouter</param>
        public GroupedOrganicLayouter(ILayouter core)
        {
            this.groupLayouter = new RecursiveGroupLayouter();
            // This assigns through the property declared below, so the layouter becomes the group
            // layouter's core and not the one held by the base class.
            this.CoreLayouter = core;
        }

        /// <summary>
        /// Returns true if the <see cref="CoreLayouter"/> is set.
        /// </summary>
        /// <param name="graph">the graph to check</param>
        /// <returns>true if all preconditions for this layouter are fulfilled</returns>
        public override bool CanLayout(LayoutGraph graph)
        {
            // Acceptance is checked against the base core, but the result below depends on the
            // group layouter's core.
            if (graph != null && (base.CoreLayouter == null || base.CoreLayouter.AcceptsGraph(graph)))
            {
                return CoreLayouter != null;
            }
            return false;
        }

        public override void DoLayout(LayoutGraph graph)
        {
            // This reads the base class's core, not the group layouter's. If it is null, only the
            // group layout runs.
            ILayouter core = base.CoreLayouter;
            if (core != null)
            {
                core.ApplyLayout(graph);
            }
            // This runs after the core layout, so the group contents are arranged within the
            // positions the core step produced.
            groupLayouter.ApplyLayout(graph);
        }

        /// <summary>
        /// Gets or sets the <see cref="IGroupBoundsCalculator"/> used to compute the graph bounds of groups.
        /// </summary>
        /// <value>
        /// 	<see cref="IGroupBoundsCalculator"/> implementation
        /// </value>
        /// <seealso cref="IGroupBoundsCalculator"/>
        public virtual IGroupBoundsCalculator GroupBoundsCalculator
        {
            get { return groupLayouter.GroupBoundsCalculator; }
            set { groupLayouter.GroupBoundsCalculator = value; }
        }

        /// <summary>
        /// Gets or sets the core layouter that is used to layout the groups.
        /// </summary>
        /// <value>
        /// The core layouter.
        /// </value>
        public new virtual ILayouter CoreLayouter
        {
            // This hides the base property. Reads and writes go to the group layouter, so
            // base.CoreLayouter is a separate value.
            get { return groupLayouter.CoreLayouter; }
            set { groupLayouter.CoreLayouter = value; }
        }
    }
}
