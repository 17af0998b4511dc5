using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// Interface for the generation of initial layouts.
	/// </summary>
	/// <remarks>
	/// Each entry in the returned array represents a layer in the graph.
	/// </remarks>
	public interface ILayerListsProvider
	{
		/// <summary>
		/// One NodeList per layer. maxLayer is given to the provider.
		/// </summary>
		NodeList[] ComputeLayers(LayoutGraph g, INodeDataMap layerID, int maxLayer);
	}
}
