using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic {
	/// <summary>
	/// Lays out grouped graphs by running a core layout algorithm and
	/// afterwards calculating the bounds of the group nodes.
	/// </summary>
	public class GroupingOrganicLayouter : ComposableLayouterBase {
		// group bounds calculation
		private GroupingLayouter groupingLayouter;

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupingOrganicLayouter"/> class.
		/// </summary>
		public GroupingOrganicLayouter() : this(new qhgnrfqphctcgbk()) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupingOrganicLayouter"/> class using
		/// the given core layouter.
		/// </summary>
		/// <param name="core">
		/// The core.
		/// </param>
		public GroupingOrganicLayouter(ieslcatjo core) {
			// This must come before the next line, because the DefaultCoreLayouter setter writes
			// into groupingLayouter and would fail on a null field.
			groupingLayouter = new GroupingLayouter();
			DefaultCoreLayouter = core;
		}

		public override bool sqtaprrna(LayoutGraph graph) {
			if(graph == null)
				return false;
			// A null CoreLayouter skips this check, and the result then depends only on
			// DefaultCoreLayouter.
			if(CoreLayouter != null && !CoreLayouter.sqtaprrna(graph))
				return false;
			// The graph is accepted only when a default core layouter is set, even if CoreLayouter
			// accepted it.
			return DefaultCoreLayouter != null;
		}

		#region Layout

		/// <summary>
		/// Runs the core layout algorithm, if any, and then calculates the group bounds.
		/// </summary>
		public override void DoLayout(LayoutGraph graph) {
			ieslcatjo core = CoreLayouter;
			if(core != null)
				core.DoLayout(graph);
			// Group bounds are calculated after the core layout so they fit the final node
			// positions. This step runs even when no core layouter is set.
			groupingLayouter.DoLayout(graph);
		}

		#endregion

		/// <summary>
		/// Gets or sets the group bounds calculator which is responsible for resizing group nodes to their optimal size.
		/// </summary>
		/// <value>The group bounds calculator used to calculate new group bounds during layout.</value>
		public virtual IGroupBoundsCalculator GroupBoundsCalculator {
			get { return groupingLayouter.GroupBoundsCalculator; }
			set { groupingLayouter.GroupBoundsCalculator = value; }
		}

		/// <summary>
		/// Gets or sets the core layout algorithm.
		/// </summary>
		public virtual ieslcatjo DefaultCoreLayouter {
			// The default core layouter is stored in the grouping layouter rather than in this
			// class.
			get { return groupingLayouter.CoreLayouter; }
			set {
				groupingLayouter.CoreLayouter = value;
			}
		}
	}
}
