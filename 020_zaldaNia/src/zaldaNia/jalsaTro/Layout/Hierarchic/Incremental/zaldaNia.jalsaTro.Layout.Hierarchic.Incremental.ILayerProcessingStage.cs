/*
 * Contract for a stage whose Prepare and Finish hooks receive the same graph, layer list, data
 * provider and item factory.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerProcessingStage
	{
		void Prepare(LayoutGraph graph, ILayerList layers, 
			ILayoutDataProvider ldp, IItemFactory itemFactory);

		void Finish(LayoutGraph graph, ILayerList layers, 
			ILayoutDataProvider ldp, IItemFactory itemFactory);
	}
}
