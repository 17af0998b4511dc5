namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// Organic Group Layout.
	/// </summary>
	/// <remarks>
	/// <p>
	/// Runs the <see cref="CoreLayouter">core layouter</see> on the graph and
	/// afterwards lets an inner group layouter arrange the group nodes, whose
	/// bounds are determined by the <see cref="GroupBoundsCalculator"/>.
	/// </p>
	/// </remarks>
    public class OrganicGroupLayouter : LayouterBase
    {
        /// <summary>
        /// Initializes a new <c>OrganicGroupLayouter</c> instance.
        /// </summary>
        public OrganicGroupLayouter() : this(new cchapiohiipfitp())
        {   		
        }

        /// <summary>
        /// Initializes a new <c>OrganicGroupLayouter</c> instance.
        /// </summary>
        /// <param name="core"></param>
        public OrganicGroupLayouter(ICoreLayouter core)
        {
            // The group layouter has to exist before CoreLayouter is assigned, because the
            // property setter writes straight into it; swapping these two lines would dereference
            // null.
            this.groupLayouter = new zaldaNia.jalsaTro.Layout.Grouping.GroupLayouter();
            CoreLayouter = core;
        }

        /// <summary>
        /// Determines whether the layout of the given graph can be calculated
        /// </summary>
        /// <param name="graph"></param>
        /// <returns><c>true</c> iff the layout could be calculated in <c>graph</c></returns>
        public override bool CanLayout(LayoutGraph graph)
        {
            if (graph == null || CoreLayouter == null)
            {
                return false;
            }
            return CoreLayouter.CanLayout(graph);
        }

        /// <summary>
        /// Performs the layout of the given graph
        /// </summary>
        /// <param name="graph"></param>
        public override void DoLayout(LayoutGraph graph)
        {
            // A null core layouter is skipped rather than rejected, so group bounds are still
            // fitted even though CanLayout reports false in that case.
            if (CoreLayouter != null)
            {
                CoreLayouter.DoLayout(graph);
            }
            // Runs after the core layout so that group bounds are fitted around the positions the
            // core layouter has just produced.
            groupLayouter.DoLayout(graph);
        }

        /// <summary>
        /// Gets or sets the inner layout.
        /// </summary>
        public virtual ICoreLayouter CoreLayouter
        {
            // The core layouter is held only by groupLayouter, so this property and the one it
            // wraps always refer to the same instance.
            get { return groupLayouter.CoreLayouter; }
            set { groupLayouter.CoreLayouter = value; }
        }

        public virtual zaldaNia.jalsaTro.Layout.Grouping.GroupBoundsStrategy GroupBoundsCalculator {
            get {
                return groupLayouter.GroupBoundsCalculator;
            }
            set {
                groupLayouter.GroupBoundsCalculator = value;
            }
        }

        private zaldaNia.jalsaTro.Layout.Grouping.GroupLayouter groupLayouter;
    }
}
