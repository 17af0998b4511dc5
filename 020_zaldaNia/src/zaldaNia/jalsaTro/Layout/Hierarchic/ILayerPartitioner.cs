namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Util;
	/// <summary>
	/// maxLayer bounds the layer ids that layerID may hold.
	/// </summary>
	public interface ILayerPartitioner {
		zaldaNia.jalsaTro.Algorithms.NodeList[] SplitIntoLayers(LayoutGraph g, zaldaNia.jalsaTro.Algorithms.INodeMap layerID, int maxLayer);
	}
}
