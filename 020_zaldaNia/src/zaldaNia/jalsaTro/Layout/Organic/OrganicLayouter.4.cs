using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic {
	///<summary>
	///  Organic layout algorithm.
	///  </summary>
	public class OrganicLayouter : LayouterBase {
		private zaldaNia.jalsaTro.Layout.Grouping.GroupingStage groupingStage;
		///<summary>
		///  Instantiates algorithm with default values.
		///  </summary>
		public OrganicLayouter() : this(new OrganicCoreLayouter()) {
		}

		///<summary>
		///  Instantiates algorithm with the given core layouter.
		///  </summary>
		public OrganicLayouter(Layouter core) {
			// The grouping stage must exist before BasicLayouter is assigned, because that setter
			// writes straight into it.
			groupingStage = new GroupingStage();
			BasicLayouter = core;
		}

		///<summary>
		///	Returns true if and only if the core section of this layout 
		///	algorithm class can layout the given graph.
		///</summary>
		public override bool CanLayout(LayoutGraph graph) {
			// A null CoreLayouter still counts as arrangeable, but a null BasicLayouter does not.
			return (graph != null) && (CoreLayouter == null || CoreLayouter.CanLayout(graph)) && (BasicLayouter != null);
		}

		///<summary>
		///Performs the layout for the given input graph.
		///</summary>
		public override void DoLayout(LayoutGraph graph) {
			// CoreLayouter is a separate member from BasicLayouter; only the grouping stage holds
			// BasicLayouter.
			Layouter layouter = this.CoreLayouter;
			if (layouter != null) {
				layouter.DoLayout(graph);
			}
			// Runs last so group bounds are fitted around node positions after the core step has
			// moved them.
			groupingStage.DoLayout(graph);
		}

		///<summary>
		/// Gets or sets the strategy that is used to put bounds around the contents of 
		/// groups.
		/// </summary>
		public virtual zaldaNia.jalsaTro.Layout.Grouping.GroupBounds GroupBoundsCalculator {
			set {
				groupingStage.GroupBoundsCalculator = value;
			}
			get {
				return groupingStage.GroupBoundsCalculator;
			}
		}

		/// <summary>
		/// Gets or sets the core layouter that is used by the grouping stage.
		/// </summary>
		public virtual Layouter BasicLayouter {
			set {
				// No field of its own; the grouping stage owns the value.
				groupingStage.CoreLayouter = value;
			}
			get {
				return groupingStage.CoreLayouter;
			}
		}
	}
}
