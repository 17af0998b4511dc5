/*
 * Contract for transferring layering from a source layer list into a target layer list.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayerTransferStage
	{
		void Transfer(LayoutGraph graph, 
			ILayoutDataProvider ldp, ILayerList srcLayers, ILayerList targetLayers);
	}
}
