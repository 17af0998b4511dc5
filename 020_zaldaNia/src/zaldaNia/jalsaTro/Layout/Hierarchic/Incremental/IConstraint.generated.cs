/*
 * Declares a single-call layer stage taking the graph, layer list, layout data and an
 * IItemFactory.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IHierarchicLayerStage
	{
		void Apply(LayoutGraph graph, LayerList layers, LayoutData ldp, IItemFactory itemFactory);
	}
}
