/*
 * Decides whether a gesture reparents a node, whether it should, and whether a new parent is
 * valid, then performs the reparenting; newParent may be null.
 */
namespace jhp8
{
	public interface IReparentHandler
	{
		bool IsReparentGesture([Lh03] qhNH context, [Lh03] zaldaNia.Graph.INode node);

		bool ShouldReparent([Lh03] qhNH context, [Lh03] zaldaNia.Graph.INode node);

		bool IsValidParent([Lh03] qhNH context, [Lh03] zaldaNia.Graph.INode node, [CanBeNull] zaldaNia.Graph.INode newParent);

		void Reparent([Lh03] qhNH context, [Lh03] zaldaNia.Graph.INode node, [CanBeNull] zaldaNia.Graph.INode newParent);
	}
}
