/*
 * Lays out a graph with a core layouter, then runs an inner grouping layouter over the same graph.
 * Both properties read and write that inner layouter, so it holds the only copy of the core
 * layouter and bounds calculator.
 */
namespace zaldaNia.jalsaTro.Layout.Organic {
	public class GroupedOrganicLayouter : LayouterBase {
		private zaldaNia.jalsaTro.Layout.Grouping.GroupingLayouter groupingLayouter;
		public GroupedOrganicLayouter() : this(new DefaultCoreLayouter()) {
		}

		public GroupedOrganicLayouter(ICoreLayouter core) {
			// Created before the next line because the CoreLayouter setter writes into this
			// instance and would fail on null.
			groupingLayouter = new zaldaNia.jalsaTro.Layout.Grouping.GroupingLayouter();
			this.CoreLayouter = core;
		}

		public override bool CanLayout(LayoutGraph graph) {
			return graph != null && CoreLayouter != null && CoreLayouter.CanLayout(graph) && this.CoreLayouter
				!= null;
		}

		public override void DoLayout(LayoutGraph graph) {
			ICoreLayouter coreLayouter = CoreLayouter;
			// With no core layouter set, the core step is skipped but the grouping pass still
			// runs.
			if (coreLayouter != null) {
				coreLayouter.DoLayout(graph);
			}
			this.groupingLayouter.DoLayout(graph);
		}

		/// <summary>
		/// Gets/Sets the <see cref="zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator"/> to use in this
		/// class.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator GroupBoundsCalculator {
			get { return groupingLayouter.GroupBoundsCalculator; }
			set { groupingLayouter.GroupBoundsCalculator = value; }
		}

		/// <summary>
		/// Gets/Sets the core layouter to use in this class.
		/// </summary>
		public virtual ICoreLayouter CoreLayouter {
			get { return groupingLayouter.CoreLayouter; }
			set { groupingLayouter.CoreLayouter = value; }
		}
	}
}
