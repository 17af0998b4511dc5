using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Geom;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Tree;
using zaldaNia.jalsaTro.Layout.Grouping;

namespace zaldaNia.jalsaTro.Layout.Organic
{
	/// <summary>
	/// This class runs a core layout algorithm on the graph and then
	/// applies a grouping algorithm that arranges the group nodes.
	/// </summary>
	public class GroupingLayouter:DelegatingLayouter
	{
		GroupingAlgorithm groupingAlgorithm = new GroupingAlgorithm();
		
		///	<summary>
		///	Creates a new instance of this layout algorithm.
		///	</summary>
		public GroupingLayouter() : this(new IncrementalLayouter())
		{
		}
	
		///	<summary>
		///	Creates a new instance of this layout
		///	algorithm with the given core layout algorithm.
		///	</summary>
		///	<param name="core">The layout algorithm that should be used to layout the graph with the group nodes removed.</param>
		public GroupingLayouter(DefaultLayouter core)
		{
			this.CoreLayouter2 = core;
		}


		/// <summary>
		/// Returns true if the graph is given, the core layout algorithm
		/// (if any) can layout it and a core layout algorithm is set.
		/// </summary>
		public override bool CanLayout(LayoutGraph graph)
		{
			// CanLayout requires CoreLayouter2 to be set even though DoLayout never reads it
			// directly; the grouping algorithm holds it as its own core layouter.
			return (graph != null && (CoreLayouter == null || CoreLayouter.CanLayout(graph)) && CoreLayouter2 != null);
		}


		///	<summary>
		///	Layouts the specified graph instance.
		///	</summary>
		///	<param name="graph">The graph instance to be layouted</param>
		public override void DoLayout(LayoutGraph graph)
		{
			// Two core layouts can run: CoreLayouter (from the base class) first on the whole
			// graph, then whatever the grouping algorithm does with CoreLayouter2.
			DefaultLayouter core = CoreLayouter;
			if (core != null) core.DoLayout(graph);
			// Runs last so group bounds are fitted around member positions already placed by the
			// core layout.
			groupingAlgorithm.DoLayout(graph);
		}

		public virtual IGroupBoundsCalculator GroupBoundsCalculator
		{
			get
			{
				return groupingAlgorithm.GroupBoundsCalculator;
			}
			set
			{
				groupingAlgorithm.GroupBoundsCalculator = value;
			}
		}

		/// <summary>
		/// Stored only inside the grouping algorithm, not in this class.
		/// </summary>
		public virtual DefaultLayouter CoreLayouter2
		{
			get
			{
				return groupingAlgorithm.CoreLayouter;
			}
			set
			{
				groupingAlgorithm.CoreLayouter = value;
			}
		}
	}
}
