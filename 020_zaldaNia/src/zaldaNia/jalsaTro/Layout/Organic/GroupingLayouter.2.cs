using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic
{
    /// <summary>
    /// This layout algorithm can be used to perform drawings for layout problems with groups.
    /// By default it makes use of the <see cref = "OrganicLayouter" />.
    /// </summary>
    public class GroupingLayouter : LayoutStageBase
    {
        private ICoreLayouter coreLayouter;
        private GroupingStage groupingStage;

        /// <summary>
        /// Creates a new instance of this layout algorithm that uses a default <see cref = "OrganicLayouter" />
        ///  internally.
        /// </summary>
        public GroupingLayouter()
            : this(new OrganicLayouter())
        {
        }

        /// <summary>
        /// Creates a new instance of this layout algorithm that uses the given core layouter.
        /// </summary>
        /// <param name="core"></param>
        public GroupingLayouter(ICoreLayouter core)
        {
            // The stage must exist before the next line, because the DefaultCoreLayouter setter
            // writes straight into it; swapping the two lines would throw a
            // NullReferenceException.
            groupingStage = new GroupingStage();
            DefaultCoreLayouter = core;
        }


        /// <summary>
        /// Returns whether or not the given <see cref = "LayoutGraph" />
        ///  is suited for layout by this algorithm.
        /// </summary>
        /// <returns>
        /// <see langword = "true" /> if the graph is given, an assigned core layouter accepts it and a default core layouter
        /// is registered; <see langword = "false" /> otherwise.
        /// </returns>
        public override bool CanLayout(LayoutGraph graph)
        {
            // A missing CoreLayouter is accepted because DoLayout then skips that step, but a null
            // DefaultCoreLayouter always makes the graph unsuitable. A null graph returns false
            // before any layouter is asked.
            return graph != null && (CoreLayouter == null || CoreLayouter.CanLayout(graph)) && DefaultCoreLayouter != null;
        }

        /// <summary>
        /// Runs the assigned core layouter, if any, on the given graph and then the grouping stage.
        /// </summary>
        /// <param name = "graph">
        /// The <see cref = "LayoutGraph" /> to lay out.
        /// </param>
        public override void DoLayout(LayoutGraph graph)
        {
            #pragma warning disable 618

            // Warning 618 is suppressed around this block because the CoreLayouter member used
            // here is marked obsolete.
            ICoreLayouter org = this.CoreLayouter;
            if (org != null)
            {
                // This runs before the grouping stage so that the groups are worked out around
                // node positions that are already placed.
                org.DoLayout(graph);
            }
            
            #pragma warning restore 618
            
            // This runs even when no CoreLayouter is assigned. The stage then relies on its own
            // core layouter, which is DefaultCoreLayouter.
            groupingStage.DoLayout(graph);
        }

        /// <summary>
        /// Gets or sets the custom implementation of the interface
        ///  <see cref = "IGroupBoundsCalculator" />.
        /// </summary>
        public virtual IGroupBoundsCalculator GroupBoundsCalculator
        {
            get
            {
                // No value is stored here; this passes straight through to the grouping stage.
                return groupingStage.GroupBoundsCalculator;
            }
            set
            {
                groupingStage.GroupBoundsCalculator = value;
            }
        }

        #region Configuration
        /// <value>A <see cref="ICoreLayouter"/> instance.</value>
        /// <summary>
        /// Gets or sets the core layouter that is used by the internal grouping stage.
        /// </summary> 
        public virtual ICoreLayouter DefaultCoreLayouter
        {
            get
            {
                // This is the same object the grouping stage uses. It is separate from
                // CoreLayouter, which DoLayout runs first.
                return groupingStage.CoreLayouter;
            }
            set
            {
                groupingStage.CoreLayouter = value;
            }

        }
        #endregion
        
    }
}
