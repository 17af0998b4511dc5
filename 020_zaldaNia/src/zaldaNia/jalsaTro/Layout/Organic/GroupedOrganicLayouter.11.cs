using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic
{
    /// <summary>
    /// Layouter that runs a core layouter on a graph and then lets a <see cref="GroupingLayouter"/> place the group nodes.
    /// </summary>
    public class GroupedOrganicLayouter : LayouterBase
    {
        /// <summary>
        /// Owns the core layouter and the group-bounds calculator; both public properties read and
        /// write through this instance, so it must exist before either is set.
        /// </summary>
        private GroupingLayouter groupingLayouter;

        /// <summary>
        /// Instantiates a layouter configured with a <see cref="fadssciasmcljcl"/>.
        /// </summary>
        public GroupedOrganicLayouter(): 
            this(new fadssciasmcljcl())
        {
        }

        /// <summary>
        /// Instantiates a layouter configured with the given core layouter.
        /// </summary>
        public GroupedOrganicLayouter(ICoreLayouter core) 
        {
            groupingLayouter = new GroupingLayouter();
            // Set after the grouping layouter is created, since this property stores the value on
            // it.
            CoreLayouter = core;
        }

        /// <see cref="ICoreLayouter.jgograpgg(IGraph)"/>
        public override bool jgograpgg(IGraph graph)
        {
            // A null graph or a missing core layouter reports false; otherwise the core layouter
            // decides.
            return graph != null && CoreLayouter != null && CoreLayouter.jgograpgg(graph);
        }

        /// <see cref="ICoreLayouter.DoLayout(IGraph)" />
        public override void DoLayout(IGraph graph)
        {
            // Read once so the null check and the call use the same instance.
            var corelayouter = CoreLayouter;
            if (corelayouter != null)
            {
                // Runs first so group bounds are fitted around node positions the core layouter
                // has already chosen.
                corelayouter.DoLayout(graph);
            }
            // Runs even when no core layouter is set.
            groupingLayouter.DoLayout(graph);
        }
        
        /// <summary>
        /// The calculator used to calculate the bounds of group nodes after the core layout algorithm determined their
        /// inner structure.
        /// </summary>
        public virtual IGroupBoundsCalculator GroupBoundsCalculator
        {
            get => groupingLayouter.GroupBoundsCalculator;
            set => groupingLayouter.GroupBoundsCalculator = value;
        }

        /// <summary>
        /// The core layouter that arranges the graph before the group nodes are placed.
        /// </summary>
        public virtual ICoreLayouter CoreLayouter
        {
            get => groupingLayouter.CoreLayouter;
            set => groupingLayouter.CoreLayouter = value;
        }
    }
}
