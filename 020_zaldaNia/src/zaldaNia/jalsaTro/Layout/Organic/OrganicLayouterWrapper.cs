using System;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic
{
    /// <summary>
    /// Implementation of the <see cref="ICoreLayouter"/> interface that supports layouting of grouped graphs
    /// using an organic layout algorithm.
    /// </summary>
    public class OrganicLayouterWrapper : LayouterBase
    {
        private ICoreLayouter graphLayouter;
        private GroupingLayouter grouping;

        /// <summary>
        /// Creates a new instance of <t>OrganicLayouterWrapper</t>.
        /// </summary>
        public OrganicLayouterWrapper() : this(new msemfbqraihbjqe())
        {
        }

        /// <summary>
        /// Creates a new instance of <t>OrganicLayouterWrapper</t> with a specific core layouter instance to do the layout.
        /// </summary>
        /// <param name="core"></param>
        public OrganicLayouterWrapper(ICoreLayouter core)
        {
            // The grouping layouter must exist before CoreLayouter is assigned, because that
            // property forwards to it and would otherwise throw.
            grouping = new GroupingLayouter();
            this.CoreLayouter = core;
        }

        public override Boolean CanLayout(LayoutGraph graph)
        {
            // Reports false for a null graph or when no core layouter is set, even though DoLayout
            // still runs without one.
            return graph != null && CoreLayouter != null && CoreLayouter.CanLayout(graph);
        }

        public override void DoLayout(LayoutGraph graph)
        {
            // The wrapper's own layouter, not the grouping layouter's core (CoreLayouter), which
            // grouping.DoLayout runs with the groups handled.
            ICoreLayouter graphLayouter = this.graphLayouter;
            if (graphLayouter != null)
            {
                graphLayouter.DoLayout(graph);
            }
            // Runs the core layouter with the groups handled, so group nodes are resized around
            // their members' final positions; it also runs when no core layouter is set.
            grouping.DoLayout(graph);
        }

        /// <summary>
        /// Determines how to calculate the bounds of group nodes when the group nodes are being resized
        /// to fit their contents.
        /// </summary>
        public virtual hrqnfsdocdtlhqttnelaqk GroupBoundsCalculator
        {
            get { return grouping.GroupBoundsCalculator; }
            set { grouping.GroupBoundsCalculator = value; }
        }

        /// <summary>
        /// Gets or sets the organic layout algorithm used for the core layout.
        /// </summary>
        public virtual ICoreLayouter CoreLayouter
        {
            // Stored only in the grouping layouter, so both share one core instance.
            get { return grouping.CoreLayouter; }
            set { grouping.CoreLayouter = value; }
        }
    }
}
