using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// A callback for eager layers incremental insertion of items.
	/// </summary>
	public interface IIncrementalPlacer
	{
		/// <summary>
		/// Places items. Takes no item factory.
		/// </summary>
		void Place(LayoutGraph graph, ILayerCollection layers, INodeInfoProvider ldp);
	}
}
