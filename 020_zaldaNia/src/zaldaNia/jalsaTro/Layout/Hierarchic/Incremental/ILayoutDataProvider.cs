/*
 * Looks up the cell record of a node and the routing record of an edge.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface ILayoutDataProvider
	{
		IGroupCell GetNodeData(Node node);
		IEdgeRoutingInfo GetEdgeData(Edge edge);
	}
}
