using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;
namespace zaldaNia.jalsaTro.Layout.Organic {
    /// <summary>
    /// This layouter runs a core layouter together with a <see cref="GroupingLayouter" />
    /// that takes care of group nodes.
    /// </summary>
    public class GroupedOrganicLayouter : AbstractLayouter {
        private GroupingLayouter groupingLayouter;
        public GroupedOrganicLayouter() : this(new OrganicLayouter()) {
        }
        public GroupedOrganicLayouter(ICoreLayouter core) {
            this.groupingLayouter = new GroupingLayouter();
            // The core layouter is kept only inside the grouping layouter, so this must follow its
            // creation above.
            this.CoreLayouter = core;
        }
        /// <summary>
        /// Returns true if the graph is non null and the core layouter is set
        /// and can lay out the graph.
        /// </summary>
        public override bool CanLayout(Graph2 graph) {
            if (graph == null) {
                return false;
            }
            // A null core layouter reports false here, although DoLayout accepts it.
            if (CoreLayouter == null) {
                return false;
            }
            return CoreLayouter.CanLayout(graph);
        }
        /// <summary>
        /// Runs the core layouter, if any, and then the grouping layouter.
        /// </summary>
        public override void DoLayout(Graph2 graph) {
            // Reads the property once, so the null check and the call use the same instance.
            ICoreLayouter core = CoreLayouter;
            if (core != null) {
                core.DoLayout(graph);
            }
            // Runs even when no core layouter is set, so group bounds are still recalculated over
            // the unchanged node positions.
            this.groupingLayouter.DoLayout(graph);
        }
        /// <summary>
        /// Gets or sets the <see cref="IGroupBoundsCalculator" /> instance
        /// that is used to re-calculate
        /// the bounds of the groups after a layout run.
        /// </summary>
        public virtual IGroupBoundsCalculator GroupBoundsCalculator {
            get {
                return this.groupingLayouter.GroupBoundsCalculator;
            }
            set {
                this.groupingLayouter.GroupBoundsCalculator = value;
            }
        }
        /// <summary>
        /// Gets or sets the core layout algorithm used as the core layouter internally.
        /// </summary>
        /// <seealso cref="ICoreLayouter" />
        public virtual ICoreLayouter CoreLayouter {
            get {
                // Both properties forward to the wrapped grouping layouter, so a value set through
                // either one is the same object it uses.
                return this.groupingLayouter.CoreLayouter;
            }
            set {
                this.groupingLayouter.CoreLayouter = value;
            }
        }
    }
}
