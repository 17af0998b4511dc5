using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The layer distancer's cost for the order of the edges at two neighbouring nodes, added on
	/// top of the node distance. The order the sequencer gives is kept as it is, so it adds nothing.
	/// </summary>
	internal sealed class EdgeOrderingCalculator
	{
		internal void Initialize(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
		}

		internal double GetSwapCost(LayoutGraph graph, ILayer layer, IItemDataProvider ldp, Node left, Node right)
		{
			return 0.0;
		}

		internal void Dispose(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp)
		{
		}
	}
}
