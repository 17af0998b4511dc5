using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;

/// <summary>
/// Backloop routing of the hierarchic core, under the name the core gives it: an edge that the
/// layering reversed (it points upward) leaves its source at the bottom and enters its target at
/// the top, so that it loops around instead of running against the flow. In the layers it runs
/// reversed, so its ends there take the opposite sides. Ends that have a port constraint keep it.
/// The layers run top to bottom here (orientation and mirroring are applied later), so the
/// orientation and mirror mask need no handling.
/// </summary>
internal static class BackloopRoutingSupport
{
	internal static void Apply(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory, sbyte layoutOrientation, int mirrorMask)
	{
		foreach (Edge edge in new EdgeList(graph.CreateEdgeCursor()).ToEdgeArray())
		{
			IEdgeData data = ldp.GetEdgeData(edge);
			if (data == null || !data.Reversed)
			{
				continue;
			}
			if (data.Spc == null)
			{
				itemFactory.SetPortConstraint(edge, true, PortConstraint.Create(SideDirection.North));
			}
			if (data.Tpc == null)
			{
				itemFactory.SetPortConstraint(edge, false, PortConstraint.Create(SideDirection.South));
			}
		}
	}
}
