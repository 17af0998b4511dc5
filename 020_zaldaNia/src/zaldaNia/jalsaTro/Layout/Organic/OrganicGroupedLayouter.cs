/*
 * Lays out a graph by running an optional core layouter, then a GroupLayouter on the same graph;
 * the inner layouter and the group bounds calculator are stored on that GroupLayouter.
 */
namespace zaldaNia.jalsaTro.Layout.Organic {
	public class OrganicGroupedLayouter : LayouterBase {
		private zaldaNia.jalsaTro.Layout.Grouping.GroupLayouter grouping;
		
		public OrganicGroupedLayouter():this(new DefaultCoreLayouter()) {}
		
		public OrganicGroupedLayouter(ICoreLayouter core) {
			this.grouping = new zaldaNia.jalsaTro.Layout.Grouping.GroupLayouter();
			this.InnerLayouter = core;
		}
		
		public override bool CanLayout(LayoutGraph graph)
		{
			// The graph must be non-null and an inner layouter must be set, while a null
			// CoreLayouter is allowed.
			return graph != null && (CoreLayouter == null || CoreLayouter.CanLayout(graph)) && this.InnerLayouter != null;
		}
		
		public override void DoLayout(LayoutGraph graph) {
			ICoreLayouter core = CoreLayouter;
			if (core != null) {
				core.DoLayout(graph);
			}
			// Grouping always runs, after any core pass.
			this.grouping.DoLayout(graph);
		}
		
		public virtual zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator GroupBoundsCalculator
		{
			get { 
				return this.grouping.GroupBoundsCalculator;
			}
			set { this.grouping.GroupBoundsCalculator = value; }
		}
		
		public virtual ICoreLayouter InnerLayouter {
			get {
				return this.grouping.CoreLayouter;
			}
			set { this.grouping.CoreLayouter = value; }
		}
	}
}
