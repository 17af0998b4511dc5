using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// Strategy interface that returns a complete list of layers, in the correct order.
	/// </summary>
	public interface ILayerAssigner
	{
		/// <summary>
		/// Get an ordered list of layers.
		/// </summary>
		/// <param name="g">the directed graph used in the layering process. </param>
		/// <param name="layerID">
		/// an integer keyed node map, containing the layer id of each node.
		/// </param>
		/// <param name="maxLayer">the maximum layer index in <code>layerID</code>. </param>
		/// <returns>an array of lists of nodes, one for each layer.</returns>
		NodeList[] AssignLayers(LayoutGraph g, INodeMap layerID, int maxLayer);
	}
}
