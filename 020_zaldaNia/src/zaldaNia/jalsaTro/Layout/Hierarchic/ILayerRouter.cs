/*
 * Declares a router that runs over a graph's layer lists with a layer ID provider; a dummy node
 * map and minimum node, edge, multi-edge and layer distances are write-only settings.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic{
	public interface ILayerRouter{
		void Route(Graph2 g,zaldaNia.jalsaTro.Algorithms.lftiekqb[] layerLists,zaldaNia.jalsaTro.Algorithms.IDataProvider layerID);
		zaldaNia.jalsaTro.Algorithms.INodeMap DummyMap{set;}
		double MinimalNodeDistance{set;}
		double MinimalEdgeDistance{set;}
		double MinimalMultiEdgeDistance{set;}
		double MinimalLayerDistance{set;}
	}
}
