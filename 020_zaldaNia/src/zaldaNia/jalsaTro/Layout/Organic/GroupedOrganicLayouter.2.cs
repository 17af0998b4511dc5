using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic {
    /// <summary>
    /// This layout style lays out a grouped graph with an organic layout style.
    /// </summary>
    public class GroupedOrganicLayouter : LayouterBase {
        GroupingLayouter groupingLayouter;
        /// <summary>
        /// Creates an instance that uses the default core layout algorithm.
        /// </summary>
        public GroupedOrganicLayouter()
            : this(new DefaultCoreLayoutAlgorithm()) {
        }

        /// <summary>
        /// Creates an instance that uses the given core layout algorithm.
        /// </summary>
        public GroupedOrganicLayouter(CoreLayoutAlgorithm core) {
            // Create the grouping stage before assigning CoreLayout, because that setter writes
            // through to it and would throw a NullReferenceException otherwise.
            this.groupingLayouter = new GroupingLayouter();
            this.CoreLayout = core;
        }

        /// <summary> 
        /// Specifies whether this instance can layout a certain <paramref name="graph"/>.
        /// </summary>
        /// <param name="graph">Graph to check.</param>  
        /// <returns></returns>
        public override bool CanLayout(IGraph graph) {
            // A null graph gives false. The preliminary CoreLayouter is optional and only checked
            // when set, but CoreLayout must be set because the grouping stage applies it.
            return graph != null &&
                   (CoreLayouter == null || CoreLayouter.CanLayout(graph)) &&
                   CoreLayout != null;
        }

        /// <summary>
        /// 	<para>
        /// Performs the layout for a given graph. The results are given in the <paramref name="graph"/>.
        /// </para>
        /// </summary>
        /// <param name="graph">Input graph.</param>
        public override void DoLayout(IGraph graph) {
            // Read once into a local so the null check and the call use the same instance.
            CoreLayoutAlgorithm coreLayouter = CoreLayouter;
            if (coreLayouter != null) coreLayouter.DoLayout(graph);
            // The grouping stage runs last, so its positions override anything the preliminary
            // step produced.
            groupingLayouter.DoLayout(graph);
        }

        /// <summary>
        /// Gets or sets the group bounds calculator used by the grouping stage.
        /// </summary>
        public virtual zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator GroupBoundsCalculator
        {
            get
            {
                // No state is kept here; the value lives only in the grouping stage.
                return groupingLayouter.GroupBoundsCalculator;
            }
            set
            {
                groupingLayouter.GroupBoundsCalculator = value;
            }
        }

        /// <summary>
        /// Gets or sets the core layouter of this instance.
        /// </summary>
        /// <remarks>
        /// The default core layouter is a <see cref="DefaultCoreLayoutAlgorithm"/>.
        /// </remarks>
        /// <seealso cref="DefaultCoreLayoutAlgorithm"/>
        public virtual CoreLayoutAlgorithm CoreLayout
        {
            // Forwards to the grouping stage, so a null value makes CanLayout return false.
            get { return groupingLayouter.CoreLayouter; }
            set { groupingLayouter.CoreLayouter = value; }
        }
    }
}
