using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// A callback for sequence incremental insertion of items.
	/// </summary>
	public interface ILayerOrderStage
	{
		/// <summary>
		/// Sequencing step. Same signature as IPlacementStage.
		/// </summary>
		void Apply(LayoutGraph graph, ILayerCollection layers, INodeInfoProvider ldp, IItemFactory itemFactory);
	}
}
