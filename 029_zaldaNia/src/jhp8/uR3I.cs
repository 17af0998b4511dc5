/*
 * Two callbacks with the same signature that receive the state, the folding view, the view node
 * and the master node.
 */
using zaldaNia.Graph;

namespace jhp8
{
	public interface uR3I
	{
		void wYcu([Lh03] xRjc state, [Lh03] nRAD foldingView, [Lh03] INode viewNode, [Lh03] INode masterNode);

		void MYc3([Lh03] xRjc state, [Lh03] nRAD foldingView, [Lh03] INode viewNode, [Lh03] INode masterNode);
	}
}
