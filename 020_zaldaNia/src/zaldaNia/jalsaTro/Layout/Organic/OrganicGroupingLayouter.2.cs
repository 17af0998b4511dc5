/*
 * Wraps a GroupingLayouter so that a core layout runs first and the grouping pass follows on the
 * same graph. The core layouter and group bounds calculator are not stored here but forwarded to
 * the wrapped GroupingLayouter, so both passes share one configuration.
 */
using zaldaNia.jalsaTro.Layout.Grouping;
using zaldaNia.jalsaTro.Layout.Organic;

namespace zaldaNia.jalsaTro.Layout.Organic
{
    public class OrganicGroupingLayouter : LayoutAlgorithmBase
	{
		/// <summary>
		/// Without an argument, a DefaultCoreLayout serves as the core.
		/// </summary>
		public OrganicGroupingLayouter():this(new DefaultCoreLayout())
		{
		}

		public OrganicGroupingLayouter(Layouter core)
		{
            // The grouping layouter must exist before CoreLayouter is assigned, because that
            // setter writes through to it and would otherwise dereference null.
            groupingLayouter = new GroupingLayouter();
			CoreLayouter = core;
		}

        #region Public properties

        public virtual Layouter CoreLayouter
        {
            get
            {
                return groupingLayouter.CoreLayouter;
            }
            set
            {
                groupingLayouter.CoreLayouter = value;
            }
        }

        public virtual IGroupBoundsCalculator GroupBoundsCalculator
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

        #endregion

        private GroupingLayouter groupingLayouter;

        #region Layout members

        /// <summary>
        /// Determines whether the graph can be layouted with this layout as its core.
        /// </summary>
        public override bool CanLayout(LayoutGraph graph)
		{
			// True only when the graph and core layouter are both non-null and the core accepts
			// the graph; the grouping pass is not consulted.
			return graph != null && CoreLayouter != null ? CoreLayouter.CanLayout(graph) && CoreLayouter != null : false;
		}

        /// <summary>
        /// Calls the core layouter's DoLayout(LayoutGraph) method, then the grouping layouter's.
        /// </summary>
        public override void DoLayout(LayoutGraph graph)
		{
			// Read once into a local so the null check and the call use the same instance.
			Layouter o_core = CoreLayouter;
			if (o_core != null)
				o_core.DoLayout(graph);

            // This runs whether or not a core layouter is set.
            groupingLayouter.DoLayout(graph);			
		}
        #endregion
	}
}
