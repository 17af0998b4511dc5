using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// The layer distancer's extra distance between two neighbouring nodes of a layer, added on
	/// top of the node distance. It adds nothing: the distancer reads back only this number, and
	/// neither the distancer, its other calculators, the node data nor a key of the graph tells
	/// what the extra would be for (the other version's layer distance calculator names its
	/// counterpart, the adjacency distance calculator, and no file holds it either).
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
