/*
 * Lays out a graph with a core layouter and then passes it to a grouping layouter. The grouping
 * layouter keeps the core layouter and group bounds calculator, and this class forwards both
 * properties to it.
 */
namespace zaldaNia.jalsaTro.Layout.Organic
{
	public class GroupedOrganicLayouter : LayouterBase
	{
		
		private zaldaNia.jalsaTro.Layout.Grouping.rdhpcdbgcdibdkphstrmks m_groupLayouter;

		
		public GroupedOrganicLayouter() : this(new ghdncmjimnpjeke())
		{
		}

		
		public GroupedOrganicLayouter(Layouter core)
		{
			// Must be created before CoreLayouter is assigned, since that setter writes into this
			// object and would fail on null.
			m_groupLayouter = new zaldaNia.jalsaTro.Layout.Grouping.rdhpcdbgcdibdkphstrmks();
			CoreLayouter = core;
		}

		
		public override bool CanLayout(LayoutGraph graph)
		{
			if (graph != null)
			{
				Layouter coreLayouter = CoreLayouter;
				if (coreLayouter != null && coreLayouter.CanLayout(graph))
				{
					return true;
				}
			}
			// A null graph or a missing core layouter gives false.
			return false;
		}

		
		public override void DoLayout(LayoutGraph graph)
		{
			Layouter coreLayouter = CoreLayouter;
			if (coreLayouter != null)
			{
				coreLayouter.DoLayout(graph);
			}
			// Runs even when no core layouter is set.
			m_groupLayouter.DoLayout(graph);
		}

		
		
		public virtual zaldaNia.jalsaTro.Layout.Grouping.ddmigqpoftbhnoohkfcjtn GroupBoundsCalculator
		{
			get
			{
				return m_groupLayouter.GroupBoundsCalculator;
			}
			set
			{
				m_groupLayouter.GroupBoundsCalculator = value;
			}
		}

		
		/// <summary>
		/// Kept only on the grouping layouter, so both share one core.
		/// </summary>
		public virtual Layouter CoreLayouter
		{
			get
			{
				return m_groupLayouter.CoreLayouter;
			}
			set
			{
				m_groupLayouter.CoreLayouter = value;
			}
		}
	}
}
