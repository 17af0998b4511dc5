using zaldaNia.jalsaTro.Layout.Grouping;
namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// Layout stage that combines a core layout style with group handling.
	/// This layouter determines group node boundaries using a
	/// <see cref="T:zaldaNia.jalsaTro.Layout.Grouping.GroupBoundsStrategy"/>.
	/// </summary>
	public class GroupedOrganicLayouter : LayoutStage
	{
		private GroupingLayouter proxy;

		/// <summary>
		/// Determines the a flag indicating if this layout style can be
		/// applied to the specified graph.
		/// </summary>
		/// <param name="graph">The graph to check.</param>
		/// <returns>
		/// true if the given graph is not null and if the core
		/// layout style can be applied, in all other cases false.
		/// </returns>
		public override bool CanLayout(LayoutGraph graph)
		{
			// A null graph or a missing core layouter yields false rather than an exception.
			return graph != null && CoreLayouter != null && CoreLayouter.CanLayout(graph);
		}

		/// <summary>
		/// Prepares the core layouter, if any, and then the grouping helper
		/// for the given graph.
		/// </summary>
		/// <param name="graph">The graph.</param>
		public override void PrepareLayout(LayoutGraph graph)
		{
			// The core layouter is prepared before the grouping helper, and skipped when null.
			CoreLayouter?.PrepareLayout(graph);
			proxy.PrepareLayout(graph);
		}

		/// <summary>
		/// Gets or sets the calculator that determines the size of the group nodes
		/// according to the layout of its child nodes.
		/// </summary>
		public virtual GroupBoundsStrategy GroupBoundsCalculator
		{
			get
			{
				return proxy.GroupBoundsCalculator;
			}
			set
			{
				// Null is passed through unchanged; no default is substituted here.
				proxy.GroupBoundsCalculator = value;
			}
		}

		/// <summary>
		/// Gets or sets the core layouter.
		/// </summary>
		public virtual ICoreLayouter CoreLayouter
		{
			get
			{
				return proxy.CoreLayouter;
			}
			set
			{
				// The core layouter is stored only in the proxy, so this stage and the grouping
				// helper always see the same instance.
				proxy.CoreLayouter = value;
			}
		}

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public GroupedOrganicLayouter()
			: this(new OrganicLayouter())
		{
		}

		/// <summary>
		/// Creates a new instance using the given core layout style.
		/// </summary>
		/// <param name="core">The core layout style.</param>
		public GroupedOrganicLayouter(ICoreLayouter core)
		{
			// The proxy must exist before CoreLayouter is assigned, because that setter forwards
			// to it; reversing these lines would throw a NullReferenceException.
			proxy = new GroupingLayouter();
			CoreLayouter = core;
		}
	}
}
