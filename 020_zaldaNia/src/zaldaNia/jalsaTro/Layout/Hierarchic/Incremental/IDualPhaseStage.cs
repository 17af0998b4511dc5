/*
 * Stage with two passes. Both passes take the same graph, layer list, data provider and item
 * factory, and the interface fixes no order.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IDualPhaseStage
	{
		void ApplyFirstPhase(Graph2 graph, ILayerList layers, ILayoutDataProvider ldp, IHierarchicItemFactory itemFactory);
		void ApplySecondPhase(Graph2 graph, ILayerList layers, ILayoutDataProvider ldp, IHierarchicItemFactory itemFactory);
	}
}
