using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary> Performs the <tt>OrganicLayouter</tt> layout
	/// algorithm with consideration for grouping and group nodes.
	/// 
	/// </summary>
    public class OrganicLayouter : LayouterBase
    {
        private jdmspshdgffessaggpncsp grouper;

        /// <summary> The constructor for the <tt>OrganicLayouter</tt>
        /// which uses the <tt>CoreLayouter</tt> core instance
        /// to perform the actual layout.
        /// </summary>
        public OrganicLayouter()
            : this(new DefaultCoreLayouter())
        {
        }

        /// <summary> The constructor for the <tt>OrganicLayouter</tt>
        /// which uses the specified <tt>CoreLayouter</tt> core instance
        /// to perform the actual layout.
        /// </summary>
        /// <param name="core">the core layouter to use
        /// </param>
        public OrganicLayouter(ICoreLayouter core)
            : base()
        {
            // The grouper must exist before the next line, since the CoreLayouter setter stores
            // the core in it.
            grouper = new jdmspshdgffessaggpncsp();

            CoreLayouter = core;
        }

        /// <summary>
        /// Returns false for a null graph, a missing core, or a graph the core rejects.
        /// </summary>
        public override bool CanLayout(LayoutGraph graph)
        {
            return graph != null && CoreLayouter != null && CoreLayouter.CanLayout(graph);
        }

        public override void DoLayout(LayoutGraph graph)
        {
            ICoreLayouter core = CoreLayouter;
            if (core != null)
            {
                core.DoLayout(graph);
            }
            // The grouper runs after the core so group bounds are fitted around members at their
            // final positions; it runs even when no core is set.
            grouper.DoLayout(graph);
        }

        public virtual nkqdeamfqhfnnfigopheeq GroupBoundsCalculator
        {
            get { return grouper.GroupBoundsCalculator; }
            set { grouper.GroupBoundsCalculator = value; }
        }

        /// <summary>
        /// The core is held only by the grouper, so this property and the grouper always agree.
        /// </summary>
        public virtual ICoreLayouter CoreLayouter
        {
            get { return grouper.CoreLayouter; }
            set { grouper.CoreLayouter = value; }
        }
    }
}
