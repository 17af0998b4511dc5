using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic{
	/// <summary>
	/// Implementations are expected to position each node within a layer.
	/// </summary>
	public interface IDrawer
	{
		/// <summary>
		/// Orders each layer's nodes; layerID gives the layer of each node.
		/// </summary>
		void SequenceLayers(
			LayoutGraph g,
			NodeList[] layerLists,
			IDataProvider layerID);

		/// <summary>
		/// The spacing setters below have no getters and must be set before the layout runs.
		/// </summary>
		INodeMap DummyMap{
			set;
		}

		double MinimalNodeDistance{
			set;
		}

		double MinimalEdgeDistance{
			set;
		}

		double MinimalMultiEdgeDistance{
			set;
		}

		double MinimalLayerDistance{
			set;
		}
	}
}
