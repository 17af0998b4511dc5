using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// A composite layout stage that combines layout stages to a series 
	/// of layout tasks.
	/// </summary>
	public class SequenceLayouter : ILayoutStage
	{
		private IList layoutStages;
		private ILayoutStage coreLayouter;
	  
		/// <summary>
		/// Initializes a new instance of the <see cref="SequenceLayouter"/> class with 
		/// the core layout algorithm for the layout sequence.
		/// </summary>
		/// <param name="stage">
		/// a layout stage which will be added to the sequential layout.
		/// </param>
		/// <param name="coreLayouter">the core layout algorithm that runs after the last stage.</param>
		public SequenceLayouter(ICoreLayoutStage stage, ILayoutStage coreLayouter) : base()
		{
			// The constructor's stage is prepended into an empty list, so it is the only stage
			// until more are added.
			layoutStages = new ObjectList();
			PrependStage(stage);
			this.coreLayouter = coreLayouter;
		}
	  

		/// <summary>
		/// Adds a layout stage to the front of the list of stages used in this sequential 
		/// layouter.
		/// </summary>
		/// <remarks>
		/// The core layout algorithm will be placed by the 
		/// <see cref="SequenceLayouter"/> after the last stage in the list.
		/// </remarks>
		/// <param name="stage">a layout stage which will be added to this sequential 
		/// layouter</param>
		public virtual void PrependStage(ICoreLayoutStage stage) {
			// Index 0 puts the stage in front, so it becomes the outermost stage and runs before
			// all stages added so far.
			layoutStages.Add(0,stage);
		}
		  
		/// <summary>
		/// Gets the list of layout stages that are combined
		/// by this instance.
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
		/// Adds a layout stage to be used in this sequential layouter.
		/// </summary>
		/// <remarks>
		/// This method adds a single layout stage to the end of the list of
		/// layout stages.
		/// 
		/// The core layout algorithm will be placed by the 
		/// <see cref="SequenceLayouter"/> after the last stage in the list.
		/// </remarks>
		/// <param name="stage">the stage to add</param>
		public virtual void AddStage(ICoreLayoutStage stage)
		{
			layoutStages.Add(stage);
		}
	  

		/// <summary>
		/// Chains the stages and asks the first stage whether it can lay out the given graph.
		/// </summary>
		/// <param name="graph">the graph that represents the given network of nodes
		/// and edges</param>
		/// <returns>the answer of the first stage</returns>
		public virtual bool CanLayout(LayoutGraph graph) {
			// The chain is rebuilt on every call, so stages added or prepended since the last call
			// are linked in before the first stage is asked.
			for (int i = 0; i < layoutStages.Count-1; i++) {
				// Each stage delegates to the one after it, so for stages A, B, C the calls run A,
				// then B, then C, then the core layouter.
				GetStage(i).CoreLayouter = GetStage(i+1);
			}

			// The last stage hands off to the core layout algorithm given to the constructor.
			GetStage(layoutStages.Count-1).CoreLayouter = coreLayouter;

			// Only the first stage is asked; whether later stages are consulted depends on how
			// that stage uses its core layouter.
			return GetStage(0).CanLayout(graph);
		}
	  
		/// <summary>
		/// Lays out the specified graph.
		/// </summary>
		/// <param name="graph">the graph that represents the given layout
		/// graph data holder</param>
		public virtual void PerformLayout(LayoutGraph graph) {
			// Links the stages again, as in CanLayout, so a layout run never depends on CanLayout
			// having been called first.
			for (int i = 0; i < layoutStages.Count-1; i++) {
				GetStage(i).CoreLayouter = GetStage(i+1);
			}

			GetStage(layoutStages.Count-1).CoreLayouter = coreLayouter;

			// Running the first stage starts the whole chain, because each stage calls its core
			// layouter in turn.
			GetStage(0).PerformLayout(graph);
		}

		/// <summary>
		/// Every entry is cast to ICoreLayoutStage; the add methods only accept that type, but
		/// entries added through the LayoutStages list itself must also be of that type.
		/// </summary>
		private ICoreLayoutStage GetStage(int index) {
			return (ICoreLayoutStage)layoutStages.Get(index);
		}
	}
}
