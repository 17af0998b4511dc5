using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary> Interface for Sequencer that sort nodes and bend points in a layered graph.</summary>
	public interface ILayoutStage
	{
		/// <summary>
		/// Performs sequence assignment within the layers of a given layered graph.
		/// </summary>
		/// <remarks>
		/// Calculates positions within layers for nodes and
		/// bends based on the positions provided in
		/// the array <code>layerLists</code> and the depth values
		/// passed in the data provider <code>layerID</code>.
		/// </remarks>
		/// <param name="g">the <code>LayoutGraph</code> to process</param>
		/// <param name="layerLists">the initial arrangement of nodes in layer structures</param>
		/// <param name="layerID">an accessor for retrieving a node's layer</param>
		void Apply(LayoutGraph g, NodeList[] layerLists, IDataProvider layerID);
		/// <summary>
		/// Sets an accessor for creating an internal representation of dummy node to layer mappings.
		/// </summary>
		INodeDataMap DummyMap
		{
			// Receives the mapping of dummy nodes to their layers.
			set;
		}

		/// <summary>Sets the minimal node distance.</summary>
		double MinimalNodeDistance
		{
			// Minimum node distance.
			set;
		}

		/// <summary>Sets the minimal edge distance.</summary>
		double MinimalEdgeDistance
		{
			set;
		}

		/// <summary>Sets the minimal multi-edge distance.</summary>
		double MinimalMultiEdgeDistance
		{
			// Minimum distance between multi-edges.
			set;
		}

		/// <summary>Sets the minimal layer distance.</summary>
		double MinimalLayerDistance
		{
			// Minimum distance between layers.
			set;
		}
	}
}
