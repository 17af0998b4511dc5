using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The grouped layerer's default sequencer (<c>CreateDefaultSequencer</c>), run after the
	/// configured sequencer and the incremental changes: the order within each layer is already
	/// final then, so it keeps it. It takes the layerer's properties and a time budget as the run
	/// hands them on.
	/// </summary>
	internal sealed class DefaultSequencerBuilder : ILayerItemPlacer
	{
		private DataMap properties;

		private long maximalDuration = long.MaxValue;

		internal void SetProperties(DataMap properties)
		{
			this.properties = properties;
		}

		internal void SetMaximalDuration(long duration)
		{
			maximalDuration = duration;
		}

		public void AssignLayerCoordinates(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory)
		{
		}
	}
}
