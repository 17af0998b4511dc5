namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Util;
	/// <summary>
	/// Configure takes the layer lists plus the layer ids; the distance setters are write-only.
	/// </summary>
	public interface NodesInLayer {
		void Configure(LayoutGraph g, zaldaNia.jalsaTro.Algorithms.NodeList[] layerLists, zaldaNia.jalsaTro.Algorithms.IDataProvider layerID);
		zaldaNia.jalsaTro.Algorithms.INodeMap DummyMap { set; }
		double MinimalNodeDistance { set; }
		double MinimalEdgeDistance { set; }
		double MinimalMultiEdgeDistance { set; }
		double MinimalLayerDistance { set; }
	}
}
