namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary> Layouter that lays out graphs with group nodes and node groups.
	/// 
	/// <p>The graph is first arranged by a core layouter. Afterwards a grouping
	/// layouter is run on the graph, which uses a <tt>GroupBoundsCalculator</tt>
	/// to compute the bounds of the group nodes.</p>
	/// 
	/// <p>
	/// This layouter accepts as input any <see cref="LayoutGraph">LayoutGraph</see>.
	/// </p>
	/// </summary>
	public class GroupedLayouter:LayoutStage
	{
		/// <summary> Gets or sets the GroupBoundsCalculator that determines the geometry of a group
		/// node which contains the bounding boxes of all of its child nodes.
		/// </summary>
		virtual public zaldaNia.jalsaTro.Layout.Grouping.IGroupBoundsCalculator GroupBoundsCalculator
		{
			get
			{
				// Both the bounds calculator and the core layouter live on groupLayouter, so the
				// grouping pass always sees the current values.
				return groupLayouter.GroupBoundsCalculator;
			}
			
			set
			{
				groupLayouter.GroupBoundsCalculator = value;
			}
			
		}
		/// <summary> Gets or sets the core layouter that is used to arrange the graph.
		/// </summary>
		virtual public ICoreLayouter CoreLayouter
		{
			get
			{
				return groupLayouter.CoreLayouter;
			}
			
			set
			{
				// Null is accepted here; CanLayout then reports false and DoLayout only runs the
				// grouping pass.
				groupLayouter.CoreLayouter = value;
			}
			
		}
		private ICoreLayouter core;
		private zaldaNia.jalsaTro.Layout.Grouping.RecursiveGroupLayouter groupLayouter;
		
		/// <summary> Initializes a new instance of the GroupedLayouter class.<p> Core layouter that renders the
		/// graph is a <see cref="DefaultCoreLayouter">DefaultCoreLayouter</see>.</p>
		/// 
		/// </summary>
		/// <seealso cref="DefaultCoreLayouter">
		/// </seealso>
		public GroupedLayouter():this(new DefaultCoreLayouter())
		{
		}
		
		/// <summary> Initializes a new instance of the GroupedLayouter class with the given
		/// core layouter.
		/// </summary>
		/// <param name="core">core layouter that will render the graph.
		/// </param>
		public GroupedLayouter(ICoreLayouter core)
		{
			// Must be created before CoreLayouter is assigned on the next line, because that
			// setter stores the value on groupLayouter.
			groupLayouter = new zaldaNia.jalsaTro.Layout.Grouping.RecursiveGroupLayouter();
			CoreLayouter = core;
		}
		
		/// <summary> Determines whether this layouter can layout the given graph.
		/// 
		/// <p>This layouter can layout any graph if a core layouter is set
		/// and if this core layouter
		/// is able to layout the graph.</p>
		/// </summary>
		/// <param name="graph">graph that will be tested.
		/// </param>
		/// <returns> <code>true</code> if it can layout the graph, 
		/// <code>false</code> otherwise.
		/// </returns>
		public  override bool CanLayout(LayoutGraph graph)
		{
			// A null graph or a missing core layouter yields false rather than an exception.
			return graph != null && CoreLayouter != null && CoreLayouter.CanLayout(graph);
		}
		
		/// <summary> Performs the layout for the given graph.
		/// </summary>
		/// <param name="graph">graph that will be arranged.
		/// </param>
		public  override void DoLayout(LayoutGraph graph)
		{
			// if a core layouter is set call it on the given graph
			ICoreLayouter circular = CoreLayouter;
			// With no core layouter the arrangement step is skipped, but the grouping pass below
			// still runs.
			if (circular != null)
			{
				// Runs before the grouping pass so that group bounds are computed from the
				// children's arranged positions.
				circular.DoLayout(graph);
			}
			
			// call the grouping framework on the graph
			groupLayouter.DoLayout(graph);
		}
	}
}
