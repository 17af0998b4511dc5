/*
 * Looks up layout data for a given node or edge.
 */
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface INodeInfoProvider
	{
		INodeCell GetNodeInfo(Node node);
		
		IEdgeInfo GetEdgeInfo(Edge edge);
	}
}
