namespace zaldaNia.jalsaTro.Layout.Organic
{
	using Grouping = zaldaNia.jalsaTro.Layout.Grouping;

	/// <summary>
	/// Runs the wrapped layouter, if any, then the grouping stage, which drives the organic core
	/// layouter and fits group boxes around members.
	/// </summary>
	public class GroupedOrganicLayouter : LayouterBase
	{
		private Grouping.mnjogpcsoaqfoirjppcolb groupingStage;

		/// <summary> 
		/// Constructor.
		/// Creates an instance of this class that uses a default organic core layouter
		/// and arranges the groups around their contents.
		/// </summary>
		public GroupedOrganicLayouter() : this(new ojafhajnarafddi())
		{
		}
		
		/// <summary> 
		/// Constructor.
		/// Creates an instance of this class that uses the given organic core layouter
		/// and arranges the groups around their contents.
		/// </summary>
		public GroupedOrganicLayouter(ICoreLayouter core)
		{
			groupingStage = new Grouping.mnjogpcsoaqfoirjppcolb();
			OrganicCoreLayouter = core;
		}

        public override bool CanLayout(zaldaNia.jalsaTro.Layout.mfflkapciee graph)
		{
			// A missing wrapped layouter does not block layout, but a missing organic core
			// layouter does.
			return graph != null && (CoreLayouter == null || CoreLayouter.CanLayout(graph)) && OrganicCoreLayouter != null;
		}
		
		public override void  chjmpemo(mfflkapciee graph)
		{
			ICoreLayouter llayouter = CoreLayouter;
			if (llayouter != null)
			{
				// Must run before the grouping stage so group boxes are fitted to the final member
				// positions.
				llayouter.chjmpemo(graph);
			}
			groupingStage.chjmpemo(graph);
		}
		
		/// <summary> 
		/// Gets or sets the group bounds calculator to use.
		/// </summary>
		public virtual Grouping.bbpnmaldqgkqnatqjgdepk GroupBoundsCalculator
		{
			get
			{
				return groupingStage.GroupBoundsCalculator;
			}
			
			set
			{
				groupingStage.GroupBoundsCalculator = value;
			}
			
		}
		/// <summary> 
		/// Gets or sets the organic core layouter that is wrapped by this layouter.
		/// </summary>
		public virtual ICoreLayouter OrganicCoreLayouter
		{
			get
			{
				// The organic core layouter is held only by the grouping stage; this class keeps
				// no copy.
				return groupingStage.CoreLayouter;
			}
			
			set
			{
				groupingStage.CoreLayouter = value;
			}
			
		}
		
	}
}
