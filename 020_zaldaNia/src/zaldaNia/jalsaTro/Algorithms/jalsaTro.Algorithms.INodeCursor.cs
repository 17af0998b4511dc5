using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// Interface for a cursor over the nodes of a graph.
	/// </summary>
	public interface INodeCursor : ICursor {
		/// <summary> The node the cursor actually points at. </summary>
		Node Node { get; }

		/// <summary> Moves the cursor to the previous node. </summary>
		void MoveToPrevious();

		/// <summary> Moves the cursor to the last node. </summary>
		void MoveToLast();
	}
}
