/*
 * One Process call receives two layer lists, one for sources and one for targets.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
	public interface ILayerPairProcessor {
		void Process(LayoutGraph graph, ILayoutDataProvider ldp, ILayerList srcLayers, ILayerList targetLayers);
	}
}
