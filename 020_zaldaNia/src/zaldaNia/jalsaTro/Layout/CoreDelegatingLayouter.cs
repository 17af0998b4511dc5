namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Base class for layout algorithms that can delegate to an optional core layouter.
	/// </summary>
	public abstract class CoreDelegatingLayouter : ICoreLayoutStage
	{
		/// <summary>
		/// Optional; null means the layouter runs only its own steps with no preceding core step.
		/// </summary>
		private ILayoutStage coreLayouter;

		/// <summary>
		/// Checks whether this layouter can be applied on the given graph.
		/// </summary>
		public abstract bool CanLayout(LayoutGraph graph);

		/// <summary>
		/// Processes the layout algorithm for the given graph.
		/// </summary>
		/// <param name="graph"> Layout graph instance to process. </param>
		public abstract void PerformLayout(LayoutGraph graph);

		/// <summary>
		/// Creates a new instance without a core layouter.
		/// </summary>
		public CoreDelegatingLayouter() : this(null)
		{
		}

		/// <summary>
		/// Creates a new instance that delegates to the given core layouter.
		/// </summary>
		public CoreDelegatingLayouter(ILayoutStage core)
		{
			this.coreLayouter = core;
		}

		/// <summary>
		/// The core layouter, may be <see langword="null"/>.
		/// </summary>
		public virtual ILayoutStage CoreLayouter
		{
			get { return coreLayouter; }
			set { coreLayouter = value; }
		}

		/// <summary>
		/// Invokes the core layouter on the given graph, if there is one.
		/// </summary>
		protected internal virtual void ApplyCoreLayout(LayoutGraph graph)
		{
			// With no core layouter this does nothing, so subclasses can call it unconditionally
			// before their own steps.
			if (coreLayouter != null)
			{
				coreLayouter.PerformLayout(graph);
			}
		}

		/// <summary>
		/// Returns true if there is no core layouter or if the core layouter can handle the given graph.
		/// </summary>
		protected virtual bool CanApplyCoreLayout(LayoutGraph graph)
		{
			// A missing core layouter counts as able to handle any graph, so only a present one
			// can veto the layout.
			return coreLayouter == null || coreLayouter.CanLayout(graph);
		}
	}
}
