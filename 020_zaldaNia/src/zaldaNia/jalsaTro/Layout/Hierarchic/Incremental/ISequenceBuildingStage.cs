/*
 * Builds the sequences of the given layers, with the data provider and item factory.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ISequenceBuildingStage
	{
		void BuildSequences(Graph2 graph, ILayerList layers, ILayoutDataProvider ldp, IHierarchicItemFactory itemFactory);
	}
}
