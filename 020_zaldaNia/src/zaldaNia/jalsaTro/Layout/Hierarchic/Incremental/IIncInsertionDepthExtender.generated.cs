/*
 * Declares a stage run in two passes, each taking the same graph, layer list, layout data and
 * IItemFactory arguments.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ITwoPassLayerStage
	{
		void ApplyFirstPass(LayoutGraph graph, LayerList layers, LayoutData ldp, IItemFactory itemFactory);
		void ApplySecondPass(LayoutGraph graph, LayerList layers, LayoutData ldp, IItemFactory itemFactory);
	}
}
