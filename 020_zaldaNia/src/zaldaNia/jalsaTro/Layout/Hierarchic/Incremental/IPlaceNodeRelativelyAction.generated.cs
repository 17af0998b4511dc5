/*
 * Declares a single-call layering stage with the same parameters as IHierarchicLayerStage.Apply.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayeringStage
	{
		void ApplyLayering(LayoutGraph graph, LayerList layers, LayoutData ldp, IItemFactory itemFactory);
	}
}
