/*
 * Declares a partitioner that splits a graph into layer lists from a node-to-layer map and a
 * maximum layer.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic{
	public interface ILayerPartitioner{
		zaldaNia.jalsaTro.Algorithms.lftiekqb[] PartitionLayers(Graph2 g,zaldaNia.jalsaTro.Algorithms.INodeMap layerID,int maxLayer);
	}
}
