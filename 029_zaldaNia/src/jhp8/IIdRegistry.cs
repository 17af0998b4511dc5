/*
 * Records string ids for a graph and its nodes, edges and ports, each against a given context.
 */
namespace jhp8
{
	public interface IIdRegistry
	{
		void RegisterId([Lh03] UhTa context, [Lh03] IGraph graph, [Lh03] string id);

		void RegisterId([Lh03] UhTa context, [Lh03] zaldaNia.Graph.INode node, [Lh03] string id);

		void RegisterId([Lh03] UhTa context, [Lh03] Thdi edge, [Lh03] string id);

		void RegisterId([Lh03] UhTa context, [Lh03] IPort port, [Lh03] string id);
	}
}
