/*
 * Creates layers into the given list, with the data provider and item factory.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayeringStage
	{
		void CreateLayers(Graph2 graph, ILayerList layers, ILayoutDataProvider ldp, IHierarchicItemFactory itemFactory);
	}
}
