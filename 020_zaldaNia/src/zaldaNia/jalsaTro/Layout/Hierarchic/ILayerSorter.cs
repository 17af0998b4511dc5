/*
 * Declares a sorter that orders a layer, given a layer node map and reversed edges, and returns an
 * int.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic{
	public interface ILayerSorter{
		int SortLayer(Graph2 g,zaldaNia.jalsaTro.Algorithms.INodeMap layer,zaldaNia.jalsaTro.Algorithms.apsnmpom reversedEdges);
	}
}
