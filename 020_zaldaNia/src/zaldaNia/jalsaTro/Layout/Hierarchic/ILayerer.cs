/*
 * Assigns layer ids into a node map, given a maximum layer, and returns the resulting layer lists.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public interface ILayerer
	{
		nntcqfst[] AssignLayers(rcfjphdgcmr g, INodeMap layerID, int maxLayer);
	}
}
