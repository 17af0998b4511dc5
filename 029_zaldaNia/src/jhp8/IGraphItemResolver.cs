/*
 * Internal resolver that finds a label's owner, a port's owner, the port at an edge end, a bend's
 * edge and a node's parent. It also derives label and port location parameters against a graph,
 * resolves edges with options and returns a context.
 */
namespace jhp8
{
	internal interface IGraphItemResolver
	{
		ILabelOwner GetLabelOwner([Lh03] HhBW label);

		WhNV GetPortOwner([Lh03] IPort port);

		IPort GetPort([Lh03] Thdi edge, bool sourceEnd);

		Thdi GetBendEdge([Lh03] Thvs bend);

		zaldaNia.Graph.INode GetParent([Lh03] zaldaNia.Graph.INode node);

		[Lh03]
		JhF0 GetLabelParameter([Lh03] pR1Z source, [Lh03] IGraph graph, [Lh03] HhBW label, [Lh03] ILabelOwner owner);

		[Lh03]
		IPortLocationParameter GetPortLocationParameter([Lh03] pR1Z source, [Lh03] IGraph graph, [Lh03] IPort port, [Lh03] WhNV owner);

		Thdi ResolveEdge(Thdi edge, jhSa options);

		qhNH GetContext();
	}
}
