using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// A callback for layers incremental insertion of items.
	/// </summary>
	public interface IPlacementStage
	{
		/// <summary>
		/// Item insertion step. Shares its signature with ILayerOrderStage.
		/// </summary>
		void Apply(LayoutGraph graph, ILayerCollection layers, INodeInfoProvider ldp, IItemFactory itemFactory);
	}
}
