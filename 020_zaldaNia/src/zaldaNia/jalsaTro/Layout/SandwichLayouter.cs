using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Standard combination of layout stages.
	/// </summary>
	/// <remarks>
	/// This implementation may be used to combine stages of any kind.
	/// Each stage is set to be the core layouter of the stage before it in the list,
	/// whereas the core layouter of the last stage will be the core layouter of
	/// this <see cref="SandwichLayouter"/> instance.
	/// </remarks>
	/// <seealso cref="SequenceLayouter"/>
	public class SandwichLayouter : CoreDelegatingLayouter
	{
		private IList layoutStages;
		/// <summary>
		/// Initializes a new instance of the <see cref="SandwichLayouter"/> class without stages.
		/// </summary>
		/// <remarks>
		/// Stages must be added using <see cref="PrependStage"/> or <see cref="AddStage"/>.
		/// </remarks>
		/// <seealso cref="PrependStage"/>
		public SandwichLayouter() : base()
		{
			layoutStages = new ObjectList();
		}
		  
		/// <summary>
		/// Initializes a new instance of the <see cref="SandwichLayouter"/> class with
		/// two stages.
		/// </summary>
		public SandwichLayouter(ICoreLayoutStage outerStage, ICoreLayoutStage innerStage) : this()
		{
			// The outer stage is stored first, so it runs first and delegates to the inner stage.
			layoutStages.Add(outerStage);
			layoutStages.Add(innerStage);
		}


		/// <summary>
		/// Adds a layout stage to be used in this layouter. 
		/// </summary>
		/// <remarks>
		/// The added stage will be placed before all stages added so far.
		/// </remarks>
		/// <param name="stage">a stage which will be added to this sequential layouter</param>
		public virtual void PrependStage(ICoreLayoutStage stage)
		{
			layoutStages.Add(0, stage);
		}
		  
		/// <summary>
		/// Gets the list of layout stages that are combined by this instance.
		/// </summary>
		/// <value>The layout stages.</value>
		public virtual IList LayoutStages
		{
			get
			{
				return layoutStages;
			}
		}

		/// <summary>
		/// Adds a stage to be used in this layouter. 
		/// </summary>
		/// <remarks>
		/// The added stages will be placed after the last stage in the list of stages
		/// to be combined. As a result, the order of calls is the same order as
		/// the order of layout stages to be called.
		/// </remarks>
		/// <param name="stage">a stage which will be added to this layouter</param>
		public virtual void AddStage(ICoreLayoutStage stage)
		{
			layoutStages.Add(stage);
		}
	  
		/// <summary>
		/// Always returns <see langword="true"/>.
		/// </summary>
		/// <returns><see langword="true"/></returns>
		/// <param name="graph">the graph that represents the given network of nodes
		/// and edges</param>
		public override bool CanLayout(LayoutGraph graph)
		{
			// This layouter accepts every graph and does not consult its stages.
			return true;
		}
	  
		/// <summary> 
		/// Chains the stages of this layouter and runs the first one.
		/// </summary>
		/// <param name="graph">the given layout graph data structure
		/// object</param>
		public override void PerformLayout(LayoutGraph graph) {
			// Links each stage to the next one in list order; this is redone on every layout run
			// so stages added later are included.
			for (int i = 0; i < layoutStages.Count-1; i++) {
				GetStage(i).CoreLayouter = GetStage(i+1);
			}
			// The last stage delegates to this layouter's own core layouter, so the whole sandwich
			// wraps that algorithm.
			GetStage(layoutStages.Count-1).CoreLayouter = this.CoreLayouter;

			// Starting the first stage runs the whole chain, since each stage calls its core
			// layouter.
			GetStage(0).PerformLayout(graph);
		}

		/// <summary>
		/// Entries are cast to ICoreLayoutStage, so anything placed in LayoutStages directly must
		/// be of that type.
		/// </summary>
		private ICoreLayoutStage GetStage(int index) {
			return (ICoreLayoutStage)layoutStages.Get(index);
		}
	}
}
