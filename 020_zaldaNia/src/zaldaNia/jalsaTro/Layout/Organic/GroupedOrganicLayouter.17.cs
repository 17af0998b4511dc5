using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// Lays out a graph with an inner <see cref="ILayoutAlgorithm"/> and then processes its groups.
	/// </summary>
	public class GroupedOrganicLayouter : LayouterBase
	{
		/// <summary>
		/// Holds no value that is read here; the inner algorithm is stored on the grouping layouter
		/// and reached through InnerLayouter.
		/// </summary>
		private ILayoutAlgorithm coreLayouter;
		
		/// <summary>
		/// Used for managing groups.
		/// </summary>
		private GroupingLayouter groupingLayouter;
		
		/// <summary>
		/// Create a new instance of the group layout.
		/// This uses a <see cref="DefaultOrganicLayouter"/> as its core.
		/// </summary>
		public GroupedOrganicLayouter() : this(new DefaultOrganicLayouter()) {}
		
		/// <summary>
		/// Create a new instance of the group layout using the specified core layout.
		/// </summary>
		/// <param name="core">A core layout algorithm that handles the layout of the graph</param>
		public GroupedOrganicLayouter(ILayoutAlgorithm core) 
		{
			// Must run before InnerLayouter is assigned, since that setter writes into this
			// instance.
			groupingLayouter = new GroupingLayouter();
			InnerLayouter = core;
		}

		/// <inheritdoc />
		public override bool CanLayout(Graph graph) 
		{
			// A null graph or a missing inner algorithm reports false instead of throwing.
			return  graph != null && InnerLayouter != null &&
				InnerLayouter.CanLayout(graph);
		}
		
		/// <inheritdoc />
		public override void DoLayout(Graph graph) 
		{
			// Read once so the null check and the call use the same instance. With no inner
			// algorithm, only the group step runs.
			ILayoutAlgorithm core = InnerLayouter;
			if (core != null) 
			{
				core.DoLayout(graph);
			}
			// Runs after the inner layout so groups are handled on the final node positions.
			groupingLayouter.DoLayout(graph);
		}
		
		/// <summary>
		/// Gets or sets the <see cref="IGroupBoundsCalculator"/> instance that will be used to determine the bounds of a 
		/// group that has no fixed size.
		/// </summary>
		public virtual IGroupBoundsCalculator GroupBoundsCalculator 
		{
			get { return groupingLayouter.GroupBoundsCalculator; }
			set { groupingLayouter.GroupBoundsCalculator = value; }
		}
		
		/// <summary>
		/// Gets or sets the core layout algorithm that is used to layout the graph.
		/// </summary>
		public virtual ILayoutAlgorithm InnerLayouter 
		{
			get { return groupingLayouter.CoreLayouter; }
			set { groupingLayouter.CoreLayouter = value; }
		}
	}
}
