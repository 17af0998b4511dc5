using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// Applies a core layout algorithm to a graph and then runs a grouping layout on the result.
	/// </summary>
	public class OrganicGroupingLayouter : LayouterBase
	{
		private GroupingLayouter eg;
		
		/// <summary>
		/// Initializes a new OrganicGroupingLayouter instance. A DefaultCoreLayouter will be used by default.
		/// </summary>
		public OrganicGroupingLayouter() : this(new DefaultCoreLayouter())
		{
		}
		/// <summary>
		/// Initializes a new OrganicGroupingLayouter instance using the given layout algorithm.
		/// </summary>
		/// <param name="core"> the layouter that performs the actual layout calculations</param>
		public OrganicGroupingLayouter(ICoreLayouter core)
		{
			// eg must exist before CoreLayouter is assigned, because the setter writes through to
			// it.
			this.eg = new GroupingLayouter();
			this.CoreLayouter = core;
		}
		
		/// <summary>
		/// This method returns true iff this layout algorithm can be applied to the given graph.
		/// </summary>
		public override bool CanLayout(ILayoutGraph graph)
		{
			// Null graph or core layouter yields false.
			return (graph != null && CoreLayouter != null && CoreLayouter.CanLayout(graph));
		}
		
		/// <summary>
		/// This method applies the core layout algorithm to the given graph and then groups it.
		/// </summary>
		public override void Layout(ILayoutGraph graph)
		{
			// The property is read once into a local so the null check and the call use the same
			// instance, even if an override of CoreLayouter returns different values.
			ICoreLayouter core = CoreLayouter;
			if (core != null)
			   core.Layout(graph);
			// The grouping step always runs, even when no core layouter is set.
			eg.Layout(graph);
		}

		/// <summary>
		/// Gets or sets the group bounds calculator used by the grouping step.
		/// </summary>
		public virtual IGroupBoundsCalculator GroupBoundsCalculator
		{
			get
			{
				return eg.GroupBoundsCalculator;
			}
			
			set
			{
				eg.GroupBoundsCalculator = value;
			}
		}

		/// <summary>
		/// Returns the core layout algorithm applied by this layout stage.
		/// The core layout algorithm is applied right before the grouping.
		/// </summary>
		/// <returns>the core layout algorithm</returns>
		public virtual ICoreLayouter CoreLayouter
		{
			get
			{
				// The core layouter is stored on the grouping layouter, not on this class, so
				// setting it here also changes eg.
				return eg.CoreLayouter;
			}
			
			set
			{
				eg.CoreLayouter = value;
			}
		}
		
	}
}
