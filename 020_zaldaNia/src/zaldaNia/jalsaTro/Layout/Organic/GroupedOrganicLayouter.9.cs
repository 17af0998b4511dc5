using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic {
	/// <summary>
	/// This class contains the public interface of the grouped organic layout.
	/// It runs a core layouter and then a grouping layouter on the graph.
    /// </summary>
    /// <exclude/>
    public class GroupedOrganicLayouter : LayouterBase
    {
        /// <summary>
        /// The grouping layouter that holds the core layouter and the group bounds calculator.
        /// </summary>
        
        private zaldaNia.jalsaTro.Layout.Grouping.GroupingLayouter b;
        /// <summary>
        /// Constructs an instance and sets up some internal state.
        /// </summary>
        public GroupedOrganicLayouter() : this(core: new DefaultCoreLayouter()) {
        }
        /// <summary>
        /// Constructs an instance with the specified core instance. This constructor is used when the user
        /// wishes to use a customized core layout instead of
        /// the default one. 
        /// </summary>
        /// <param name="core"> the core layouter </param>
        public GroupedOrganicLayouter(ICoreLayouter core) {
            // The grouping layouter must exist before CoreLayouter is assigned, because that
            // setter writes through to it.
            this.b = new GroupingLayouter();
            this.CoreLayouter = core;
        }
        /// <summary>
        /// Returns whether the graph can be laid out, which requires a core layouter that accepts it.
        ///
        /// </summary>
        ///<param name="graph">The graph to test on</param>
        public override bool CanLayout(ILayoutGraph graph) {
            // A null graph or a missing core layouter reports false rather than throwing; the
            // core's own test decides the rest.
            if (graph != null && CoreLayouter != null && CoreLayouter.CanLayout(graph)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Applies this layout to the specified graph. Delegates to core layouter.
        ///
        /// </summary>
        ///<param name="graph">The input graph that needs to be layouted.</param>
        public override void DoLayout(ILayoutGraph graph) {
            // Read once into a local so the null check and the call use the same instance.
            ICoreLayouter organicLayouter = CoreLayouter;
            if (organicLayouter != null) {
              organicLayouter.DoLayout(graph);
            }
            // The grouping step runs even when no core layouter is set, and always after the core,
            // so group bounds follow the final node positions.
            b.DoLayout(graph);
        }
        /// <summary>
        /// Returns the <see cref="IGroupBoundsCalculator">GroupBoundsCalculator</see> that should
        /// be used to calculate the bounds of groups and folder nodes.
        /// </summary>
        public virtual zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator GroupBoundsCalculator {
            get {
                // No copy is kept here; the value lives only in the grouping layouter.
                return b.GroupBoundsCalculator;
            }
            set {
                this.b.GroupBoundsCalculator = value;
            }
        }

        /// <summary>
        /// Gets or sets the core layouter used by the grouping layouter.
        /// </summary>
        public virtual ICoreLayouter CoreLayouter {
            // Backed by the grouping layouter, so this and b always agree on the core in use.
            get { return b.CoreLayouter; }
            set {  this.b.CoreLayouter =value; }
        }


    }
}
