namespace zaldaNia.jalsaTro.Layout.Organic
{
    using System.CodeDom.Compiler;

    /// <summary>
    /// Layout algorithm for grouped graphs that combines a core <see cref="ILayoutAlgorithm"></see>
    /// with a grouping stage.
    /// </summary>
    /// <remarks>
    /// <p>
    /// The core layout algorithm is run first. Then the
    /// <see cref="zaldaNia.jalsaTro.Layout.Grouping.GroupingLayouter"></see> stage is run on the same graph.
    /// </p>
    /// </remarks>
    public class OrganicGroupLayouter : LayoutAlgorithmBase
    {
        private zaldaNia.jalsaTro.Layout.Grouping.GroupingLayouter groupingLayouter;

        /// <summary>
        /// Creates a new instance that uses a default core layout algorithm.
        /// </summary>
        /// <remarks>
        /// Initializes a new instance of the <see cref="OrganicGroupLayouter"/> class.
        /// </remarks>
        public OrganicGroupLayouter()
            : this((ILayoutAlgorithm)new OrganicLayouter())
        {
        }

        /// <summary>
        /// Creates a new instance with a specific <see cref="ILayoutAlgorithm"></see> as core layout algorithm.
        /// </summary>
        /// <param name="core">The core layout algorithm.</param>
        /// <remarks>
        /// Initializes a new <see cref="OrganicGroupLayouter"/> based on the supplied parameter.
        /// </remarks>
        public OrganicGroupLayouter(ILayoutAlgorithm core)
        {
            // The grouping stage must exist before the core is assigned, because the CoreLayouter
            // setter writes straight into it and would throw a NullReferenceException otherwise.
            this.groupingLayouter = new zaldaNia.jalsaTro.Layout.Grouping.GroupingLayouter();
            // CoreLayouter is virtual, so an override in a derived class runs here before that
            // class's constructor body has run.
            this.CoreLayouter = core;
        }

        /// <summary>
        /// Checks whether the layout algorithm can be executed.
        /// </summary>
        /// <param name="graph">The graph.</param>
        /// <returns>
        /// true if the graph is not null and the core layout algorithm is set and can lay out the graph
        /// </returns>
        /// <remarks>
        /// An instance can be executed if a <see cref="ILayoutAlgorithm"></see> is available
        /// </remarks>
        public override bool CanLayout(LayoutGraph graph)
        {
            // A null graph or a missing core yields false rather than an exception, even though
            // DoLayout itself tolerates a null core.
            return (graph != null) && ((CoreLayouter != null) && CoreLayouter.CanLayout(graph));
        }

        /// <summary>
        /// Runs the core layout algorithm, if any, and then the grouping stage on the given graph.
        /// </summary>
        /// <param name="graph">The graph</param>
        public override void DoLayout(LayoutGraph graph)
        {
            ILayoutAlgorithm coreLayouter;
            // The property is read once so that the null check and the call use the same instance,
            // even if an override returns different values.
            coreLayouter = CoreLayouter;
            if (coreLayouter != null)
            {
                coreLayouter.DoLayout(graph);
            }

            // The grouping stage always runs, also when no core is set, so group bounds are
            // computed on whatever positions the graph already has.
            groupingLayouter.DoLayout(graph);
        }

        #region Properties

        /// <summary>
        /// Gets or sets the <see cref="GroupBoundsCalculator"></see> instance 
        /// for this algorithm.
        /// </summary>
        public virtual zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsProvider GroupBoundsCalculator
        {
            get
            {
                return groupingLayouter.GroupBoundsCalculator;
            }
            set
            {
                groupingLayouter.GroupBoundsCalculator = value;
            }
        }


        /// <summary>
        /// Gets or sets the core layout algorithm
        /// for this algorithm.
        /// </summary>
        public virtual ILayoutAlgorithm CoreLayouter
        {
            get
            {
                // The core is kept only on the grouping stage; this class holds no copy, so both
                // always refer to the same instance.
                return groupingLayouter.CoreLayouter;
            }
            set
            {
                groupingLayouter.CoreLayouter = value;
            }
        }

        #endregion
    }
}
