namespace zaldaNia.jalsaTro.Layout.Organic
{
	using zaldaNia.jalsaTro.Layout;
	using zaldaNia.jalsaTro.Layout.Grouping;

	/// <summary>
	/// Layout stage that arranges the group nodes of a given graph according to an
	/// <see cref="T:zaldaNia.jalsaTro.Layout.Organic.DefaultCoreLayouter">organic layout</see>
	/// calculated for the inner nodes and edges.
	/// </summary>
	public class OrganicLayouter
		: LayouterBase
	{
		private readonly GroupingLayouter _layouter;

		/// <summary>
		/// Instantiates a new instance of <see cref="T:zaldaNia.jalsaTro.Layout.Organic.OrganicLayouter"/>.
		/// </summary>
		public OrganicLayouter()
			: this(new DefaultCoreLayouter())
		{
		}

		/// <summary>
		/// Instantiates a new instance of <see cref="T:zaldaNia.jalsaTro.Layout.Organic.OrganicLayouter"/> which uses
		/// the given layouter as the core organic layout algorithm.
		/// </summary>
		/// <param name="core">the core organic layout algorithm</param>
		public OrganicLayouter(ICoreLayouter core)
		{
			_layouter = new GroupingLayouter();
			// The setter forwards the core to the grouping layouter, so it becomes the inner
			// layouter rather than a stored field.
			InnerLayouter = core;
		}


		/// <seealso cref="M:ICoreLayouter.CanLayout(LayoutGraph)"/>
		public override bool CanLayout(LayoutGraph graph)
		{
			// CanLayout requires an inner layouter, because DoLayout hands the grouping pass to it
			// for the inner graphs. The optional CoreLayouter is only consulted when set; a null
			// one is skipped here and in DoLayout.
			return graph != null && (CoreLayouter == null || CoreLayouter.CanLayout(graph)) && InnerLayouter != null;
		}

		/// <seealso cref="M:ICoreLayouter.DoLayout(LayoutGraph)"/>
		public override void DoLayout(LayoutGraph graph)
		{
			// The core layout runs on the whole graph before the grouping pass, so the grouping
			// pass works on positions the core layout has already placed.
			if (CoreLayouter != null) CoreLayouter.DoLayout(graph);
			_layouter.DoLayout(graph);
		}

		/// <summary>
		/// Specifies the calculator that is used to determine group bounds after
		/// the inner graphs are layouted.
		/// </summary>
		public virtual BoundsCalculator GroupBoundsCalculator
		{
			// Both properties read and write straight through to the grouping layouter, so a value
			// set here takes effect at its next DoLayout.
			get { return _layouter.GroupBoundsCalculator; }
			set { _layouter.GroupBoundsCalculator = value; }
		}

		/// <summary>
		/// Specifies the core <see cref="T:zaldaNia.jalsaTro.Layout.Organic.ICoreLayouter"/> instance that is used for the inner graphs.
		/// </summary>
		public virtual ICoreLayouter InnerLayouter
		{
			get { return _layouter.CoreLayouter; }
			set { _layouter.CoreLayouter = value; }
		}
	}
}
