/*
 * Contract for assigning graph nodes to layers in the given layer list.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerer
	{
		void Layer(LayoutGraph graph, ILayerList layers, 
			ILayoutDataProvider ldp, IItemFactory itemFactory);
	}
}
