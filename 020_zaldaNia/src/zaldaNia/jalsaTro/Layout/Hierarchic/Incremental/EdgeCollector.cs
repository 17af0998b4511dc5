namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Called by the run after port assignment (phase 1), layer arrangement (2) and node placement
	/// (3), each time with whether node labels count for that phase (self-loops, drawing, routing).
	/// Node labels take part in the layout through the label layout translator's label nodes, so
	/// there is nothing left to collect for them here.
	/// </summary>
	internal sealed class EdgeCollector
	{
		internal void Collect(LayoutGraph graph, IItemDataProvider ldp, sbyte phase, bool considerNodeLabels)
		{
		}
	}
}
