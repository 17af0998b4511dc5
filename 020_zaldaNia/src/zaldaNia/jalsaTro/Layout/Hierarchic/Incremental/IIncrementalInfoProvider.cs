/*
 * Looks up an IGroupInfo for a node and an ILayerItemData for an edge.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IIncrementalInfoProvider
	{
		IGroupInfo GetNodeInfo(Node node);

		ILayerItemData GetEdgeInfo(Edge edge);
	}
}
