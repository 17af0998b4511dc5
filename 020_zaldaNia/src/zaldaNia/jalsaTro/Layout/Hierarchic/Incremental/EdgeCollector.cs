namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Called by the run after port assignment (phase 1), layer arrangement (2) and node placement
	/// (3), each time with whether node labels count for that phase (self-loops, drawing, routing).
	/// It does nothing: the run reads nothing back from it. It is handed no layers and returns
	/// nothing; the node labels (put under <c>LabelLayoutKeys.NodeLabelLayoutDpKey</c> by the
	/// layerer's label layout translator) are read by no stage of the run, and the one outline a
	/// node's data holds (<c>INodeInfo.FindSideBounds</c>/<c>GetSideBounds</c>) is read by no
	/// stage either: the self-loop, placement, distance and routing stages read the node layouts
	/// alone. Changing those layouts here would outlast the run, which restores no size after the
	/// last phase (phase 3 is skipped when the run stops early).
	/// </summary>
	internal sealed class EdgeCollector
	{
		internal void Collect(LayoutGraph graph, IItemDataProvider ldp, sbyte phase, bool considerNodeLabels)
		{
		}
	}
}
