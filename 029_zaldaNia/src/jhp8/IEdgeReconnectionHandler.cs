/*
 * Supplies reconnection handles for an edge by index, decides whether an end may be reconnected
 * and whether the edge is editable, and applies the result to the graph.
 */
namespace jhp8
{
	public interface IEdgeReconnectionHandler
	{
		XhxZ GetHandle([Lh03] qhNH context, [Lh03] Thdi edge, int index);

		bool ShouldReconnect([Lh03] qhNH context, [Lh03] Thdi edge, bool sourceEnd);

		bool IsEditable([Lh03] qhNH context, [Lh03] Thdi edge);

		void Apply([Lh03] qhNH context, [Lh03] IGraph graph, [Lh03] Thdi edge);
	}
}
