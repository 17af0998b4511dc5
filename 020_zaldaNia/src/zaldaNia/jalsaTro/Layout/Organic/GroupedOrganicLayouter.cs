#region using directives

using zaldaNia.jalsaTro.Layout.Grouping;
#endregion

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// A layouter that runs its core layouter and then an empty group remover that shares this core layouter.
	/// </summary>
	public class GroupedOrganicLayouter : ILayoutStage
	{
		/// <summary>
		/// Never assigned; the core layouter is held by the empty group remover, so reading this
		/// field instead of CoreLayouter would always give null.
		/// </summary>
		private ILayoutStage core;
		EmptyGroupRemover subgraphConnector = new EmptyGroupRemover();

		/// <summary>
		/// Initializes a new instance of the GroupedOrganicLayouter class.
		/// </summary>
		public GroupedOrganicLayouter()
			: this(new ShuffleLayouter())
		{
		}

		/// <summary>
		/// Initializes a new instance of the GroupedOrganicLayouter class.
		/// </summary>
		public GroupedOrganicLayouter(ILayoutStage core)
		{
			CoreLayouter = core;
		}

		/// <inheritdoc />
		public virtual bool CanLayout(LayoutGraph graph)
		{
			// A null core layouter or null graph reports false, even though PerformLayout tolerates a
			// null core.
			return graph != null && CoreLayouter != null && CoreLayouter.CanLayout(graph);
		}

		/// <inheritdoc />
		public virtual void PerformLayout(LayoutGraph graph)
		{
			if (CoreLayouter != null)
			{
				// The core layouter may be null; the empty group remover then still runs on the
				// unarranged graph.
				CoreLayouter.PerformLayout(graph);
			}
			subgraphConnector.PerformLayout(graph);
		}

		/// <summary>
		/// Gets or sets the strategy for calculating the bounds of groups.
		/// </summary>
		/// <seealso cref="IGroupBoundsCalculator" />
		public virtual IGroupBoundsCalculator GroupBoundsCalculator
		{
			get { return subgraphConnector.GroupBoundsCalculator; }
			set { subgraphConnector.GroupBoundsCalculator = value; }
		}

		/// <summary>
		/// Gets or sets the controlled layout algorithm.
		/// </summary>
		public virtual ILayoutStage CoreLayouter
		{
			// The core layouter lives only in the empty group remover, so both steps always share
			// the same instance.
			get { return subgraphConnector.CoreLayouter; }
			set { subgraphConnector.CoreLayouter = value; }
		}
	}
}
